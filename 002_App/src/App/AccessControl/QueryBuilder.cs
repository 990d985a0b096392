using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace App.AccessControl
{
	public static class QueryBuilder
	{
		/// <summary>A comma-separated list of ids; an empty text gives no ids.</summary>
		public static int[] ParseIds(string text)
		{
			List<int> ids = new List<int>();
			foreach (string part in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				if (!int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
				{
					throw new DataAccessException(string.Format("\"{0}\" is not an id.", part));
				}
				ids.Add(id);
			}
			return ids.ToArray();
		}

		/// <summary>A time of day ("08:30") on the day the server keeps time slots on.</summary>
		public static DateTime ParseTime(string text)
		{
			return new DateTime(1899, 12, 30).Add(TimeSpan.Parse(text.Trim(), CultureInfo.InvariantCulture));
		}

		/// <summary>The text as an SQL string literal, in single quotes.</summary>
		public static string Quote(string text)
		{
			return "'" + text.Replace("'", "''") + "'";
		}

		public static bool IsNumeric(string text)
		{
			long value;
			return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>The rights as a table with one row per right.</summary>
		public static DataSet Build(IEnumerable<EntryKind> entries)
		{
			DataSet dataSet = new DataSet();
			DataTable table = dataSet.Tables.Add();
			table.Columns.Add("Right", typeof(int));
			foreach (EntryKind entry in entries)
			{
				table.Rows.Add((int)entry);
			}
			return dataSet;
		}
	}
}
