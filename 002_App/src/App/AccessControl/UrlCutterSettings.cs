/*
 * Splits the UrlCutters setting once, on the first GetInstance call, into trimmed non-empty names.
 * IsEnabled is true when at least one name remains.
 */
using System;
using System.Collections.Generic;

namespace App.AccessControl
{
	/// <summary>
	/// The URL cutters named in the settings (UrlCutters, separated by commas).
	/// </summary>
	public sealed class UrlCutterSettings
	{
		private static UrlCutterSettings s_aInstance = null;

		private readonly List<string> m_aCutters = new List<string>();

		private UrlCutterSettings()
		{
			// Example: " a, ,b " gives a and b; an empty setting gives none.
			foreach (string cutter in ServerSettings.GetInstance().GetUrlCutters().Split(','))
			{
				if (cutter.Trim().Length > 0)
				{
					this.m_aCutters.Add(cutter.Trim());
				}
			}
		}

		public static UrlCutterSettings GetInstance()
		{
			if (UrlCutterSettings.s_aInstance == null)
			{
				UrlCutterSettings.s_aInstance = new UrlCutterSettings();
			}
			return UrlCutterSettings.s_aInstance;
		}

		public bool IsEnabled()
		{
			return this.m_aCutters.Count > 0;
		}

		public IEnumerable<string> GetCutters()
		{
			return this.m_aCutters;
		}
	}
}
