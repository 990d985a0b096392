/*
 * Packs a result code and its message arguments into a DataSet with two tables. The first table
 * holds one row with the code and the format string. The second table has a single string column
 * with one row per message argument, in argument order. The DataSet is built once in the
 * constructor, and GetDataSet returns that same instance each time.
 */
using System.Data;

namespace App.AccessControl
{
	public class ResultBuilder
	{
		private DataSet m_aDataSet = new DataSet();

		public DataSet GetDataSet()
		{
			return this.m_aDataSet;
		}

		public const int Code0 = 0;

		public const int Code100 = 100;

		public const int Code101 = 101;

		public const int Code102 = 102;

		public const int Code103 = 103;

		public const int Code104 = 104;

		public const int Code105 = 105;

		public const int Code106 = 106;

		public const int Code107 = 107;

		public const int Code1000 = 1000;

		public const int Code1001 = 1001;

		public const int Code1002 = 1002;

		public const int Code1003 = 1003;

		public const int Code1010 = 1010;

		public const int Code1011 = 1011;

		public const int Code1012 = 1012;

		public const int Code1013 = 1013;

		public const int Code1020 = 1020;

		public const int Code1021 = 1021;

		public const int Code1022 = 1022;

		public const int Code1030 = 1030;

		public const int Code1031 = 1031;

		public const int Code1032 = 1032;

		public const int Code1033 = 1033;

		public const int Code1040 = 1040;

		public const int Code1041 = 1041;

		public const int Code1042 = 1042;

		public const int Code1043 = 1043;

		public const int Code1050 = 1050;

		public ResultBuilder(int p_iCode, string p_sFormatString, params object[] p_arrMessageParams)
		{
			DataTable dataTable = this.m_aDataSet.Tables.Add();
			dataTable.Columns.Add(Strings.Messages.CodeColumn(), typeof(int));
			dataTable.Columns.Add(Strings.Messages.FormatColumn(), typeof(string));
			dataTable.Rows.Add(new object[]
			{
				p_iCode,
				p_sFormatString
			});
			DataTable dataTable2 = this.m_aDataSet.Tables.Add();
			dataTable2.Columns.Add(Strings.Messages.MessageColumn(), typeof(string));
			// ToString is called on each argument, so a null argument throws
			// NullReferenceException before the builder is complete.
			foreach (object obj in p_arrMessageParams)
			{
				dataTable2.Rows.Add(new object[]
				{
					obj.ToString()
				});
			}
		}

		/// <summary>
		/// Code-only form: the format string is empty, and the second table has its column but no
		/// rows.
		/// </summary>
		public ResultBuilder(int p_iCode) : this(p_iCode, Strings.Messages.Empty(), new object[0] { })
		{
		}
	}
}
