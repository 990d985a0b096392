using System.Data;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace App.AccessControl
{
	public static class JsonHelper
	{
		/// <summary>The DataSet as JSON: an object with one array of row objects per table.</summary>
		public static string Serialize(DataSet dataSet)
		{
			return JsonConvert.SerializeObject(dataSet);
		}

		public static string FormatDuration(double milliseconds)
		{
			return ServerHelper.FormatDuration(milliseconds);
		}

		/// <summary>The MD5 hash of the text as 32 hexadecimal digits.</summary>
		public static string Md5Hex(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder hex = new StringBuilder();
				foreach (byte value in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
				{
					hex.Append(value.ToString("x2"));
				}
				return hex.ToString();
			}
		}
	}
}
