/*
 * Collects a request's parameters into one name-to-value dictionary when the object is built. It
 * reads the URL query string first. If the request has a body, it then reads that body when its
 * content type is urlencoded form data or is absent. Both sources go through Parse, so a body
 * parameter replaces a query parameter of the same name. The typed getters all read through
 * GetString, which throws DataAccessException for a missing name; when the text does not parse,
 * they throw the DataAccessException that Invalid builds. The session token is held apart from the
 * parameters and stays empty until SetSessionToken is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace App.AccessControl
{
	/// <summary>
	/// The parameters of one request: its query string and its urlencoded form body, and the
	/// session token that goes with it.
	/// </summary>
	public class IDataRepository
	{
		private HttpListenerContext context;

		private Dictionary<string, string> values = new Dictionary<string, string>();

		/// <summary>
		/// Starts true and is only cleared when a body arrives with a content type other than
		/// urlencoded form data.
		/// </summary>
		private bool valid = true;

		private string token = string.Empty;

		public IDataRepository(HttpListenerContext context)
		{
			this.context = context;
			// TrimStart drops the leading '?' that Uri.Query includes; an empty query gives an
			// empty string, whose single empty pair Parse skips.
			this.Parse(context.Request.Url.Query.TrimStart('?'));
			if (context.Request.HasEntityBody)
			{
				string type = context.Request.ContentType;
				// A missing content type counts as form data. The test is a case-insensitive
				// prefix match, so a trailing charset parameter still matches.
				this.valid = type == null || type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase);
				// The body is read to its end even when it will not be parsed, so the input stream
				// is consumed either way.
				using (StreamReader reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
				{
					string body = reader.ReadToEnd();
					if (this.valid)
					{
						this.Parse(body);
					}
				}
			}
		}

		/// <summary>
		/// Splits on '&amp;' and each pair at its first '='. A pair with no '=' becomes a name with
		/// an empty value, and empty pairs are skipped. Example: "a=1=2&amp;b&amp;&amp;c=x%20y+z"
		/// gives a as "1=2", b as empty and c as "x y z". A repeated name keeps its last value.
		/// </summary>
		private void Parse(string text)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int index = pair.IndexOf('=');
				string name = index < 0 ? pair : pair.Substring(0, index);
				string value = index < 0 ? string.Empty : pair.Substring(index + 1);
				this.values[Decode(name)] = Decode(value);
			}
		}

		/// <summary>
		/// Turns '+' into a space before unescaping, so an escaped %2B still ends up as a literal
		/// plus sign.
		/// </summary>
		private static string Decode(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		/// <summary>Whether the request's parameters could be read.</summary>
		public bool IsValid()
		{
			return this.valid;
		}

		/// <summary>All parameters as one line, for the log.</summary>
		public string ToLogString()
		{
			// Writes the decoded names and values without encoding them again, in the dictionary's
			// enumeration order.
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in this.values)
			{
				pairs.Add(pair.Key + "=" + pair.Value);
			}
			return string.Join("&", pairs.ToArray());
		}

		/// <summary>
		/// Returns the dictionary itself, so a caller's changes are seen by every getter.
		/// </summary>
		public Dictionary<string, string> GetAll()
		{
			return this.values;
		}

		public bool Has(string name)
		{
			return this.values.ContainsKey(name);
		}

		public string GetString(string name)
		{
			string value;
			if (!this.values.TryGetValue(name, out value))
			{
				throw new DataAccessException(string.Format("The parameter {0} is missing.", name));
			}
			return value;
		}

		/// <summary>
		/// A missing name gives the default instead of an exception; a present but empty value
		/// comes back as the empty string.
		/// </summary>
		public string GetParameterOrDefault(string name, string defaultValue)
		{
			string value;
			return this.values.TryGetValue(name, out value) ? value : defaultValue;
		}

		/// <summary>
		/// Invariant culture with NumberStyles.Integer allows a sign and surrounding white space
		/// but no group separators, so "1,000" throws.
		/// </summary>
		public int GetInt(string name)
		{
			int value;
			if (!int.TryParse(this.GetString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				throw Invalid(name, "a number");
			}
			return value;
		}

		/// <summary>
		/// Example: "300" is out of range and "-1" cannot be a byte, so both throw the 0-to-255
		/// message.
		/// </summary>
		public byte GetByte(string name)
		{
			byte value;
			if (!byte.TryParse(this.GetString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				throw Invalid(name, "a number from 0 to 255");
			}
			return value;
		}

		/// <summary>
		/// bool.TryParse accepts "true" or "false" in any letter case; "1" or "yes" throw.
		/// </summary>
		public bool GetBool(string name)
		{
			string text = this.GetString(name);
			bool value;
			if (bool.TryParse(text, out value))
			{
				return value;
			}
			throw Invalid(name, "true or false");
		}

		public DateTime GetDate(string name)
		{
			DateTime value;
			if (!DateTime.TryParse(this.GetString(name), CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
			{
				throw Invalid(name, "a date");
			}
			return value;
		}

		/// <summary>
		/// Only reached after GetString has found the name, so the indexer here finds it; the
		/// message quotes the text that failed.
		/// </summary>
		private DataAccessException Invalid(string name, string kind)
		{
			return new DataAccessException(string.Format("The parameter {0} (\"{1}\") must be {2}.", name, this.values[name], kind));
		}

		public HttpListenerContext GetContext()
		{
			return this.context;
		}

		/// <summary>The request's HTTP method in capitals.</summary>
		public string GetHttpMethod()
		{
			return this.context.Request.HttpMethod.ToUpperInvariant();
		}

		/// <summary>The session token.</summary>
		public string GetSessionToken()
		{
			return this.token;
		}

		/// <summary>
		/// Kept apart from the parameters, so a parameter with the same name does not change
		/// GetSessionToken.
		/// </summary>
		public void SetSessionToken(string sessionToken)
		{
			this.token = sessionToken;
		}
	}
}
