/*
 * Reads named appSettings values of the running program's config file through one shared instance,
 * which GetInstance creates under a lock. Each getter calls Get, which reads
 * ConfigurationManager.AppSettings on every call and throws ConfigurationErrorsException when the
 * key is absent. GetInt then parses the text with the invariant culture, and GetFolder joins it to
 * the program's base directory.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;

namespace App.AccessControl
{
	/// <summary>
	/// The gateway's settings: the appSettings of its own .exe.config file.
	/// </summary>
	public sealed class ServerSettings
	{
		private static ServerSettings s_aInstance = null;

		private static readonly object s_aLock = new object();

		public static ServerSettings GetInstance()
		{
			lock (ServerSettings.s_aLock)
			{
				if (ServerSettings.s_aInstance == null)
				{
					ServerSettings.s_aInstance = new ServerSettings();
				}
				return ServerSettings.s_aInstance;
			}
		}

		private string Get(string key)
		{
			string value = ConfigurationManager.AppSettings[key];
			// An empty value is returned as is; only an absent key throws.
			if (value == null)
			{
				throw new ConfigurationErrorsException(string.Format("The setting {0} is missing.", key));
			}
			return value;
		}

		private int GetInt(string key)
		{
			// int.Parse throws FormatException for text such as "abc" and OverflowException for a
			// value past the int range.
			return int.Parse(this.Get(key), CultureInfo.InvariantCulture);
		}

		private string GetFolder(string key)
		{
			// Path.Combine returns the setting unchanged when it is already a rooted path, so only
			// relative folders end up under the base directory.
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.Get(key));
		}

		public string GetNet2Server()
		{
			return this.Get("ServerHost");
		}

		public int GetNet2Port()
		{
			return this.GetInt("ServerPort");
		}

		public int GetOperatorId()
		{
			return this.GetInt("OperatorId");
		}

		public string GetEncryptedPassword()
		{
			return this.Get("OperatorPassword");
		}

		public string GetProtocol()
		{
			return this.Get("Protocol");
		}

		public string GetHost()
		{
			return this.Get("Host");
		}

		public int GetPort()
		{
			return this.GetInt("Port");
		}

		public string GetMode()
		{
			return this.Get("Mode");
		}

		/// <summary>The session timeout in seconds.</summary>
		public int GetQueryOptimization()
		{
			return this.GetInt("SessionTimeout");
		}

		public string GetLicenseKey()
		{
			return this.Get("LicenseKey");
		}

		public string GetHtmlPath()
		{
			return this.GetFolder("HtmlPath");
		}

		public string GetImagePath()
		{
			return this.GetFolder("ImagePath");
		}

		public string GetMobilePath()
		{
			return this.GetFolder("MobilePath");
		}

		public string GetUrlCutters()
		{
			return this.Get("UrlCutters");
		}
	}
}
