/*
 * Reads Environment.OSVersion once, in the constructor, and turns it into a name, a service pack
 * string and a bit count. The platform, major and minor version pick a name from Strings.Messages;
 * any combination not matched keeps the unknown name. The service pack is kept only when the name
 * is known. The bit count comes from an environment variable. ToString joins these parts with
 * separators and leaves out whichever parts are empty or unknown.
 */
using System;
using System.Text;

namespace App.AccessControl
{
	public class OsInfo
	{
		public const string Unknown = "Unknown";

		public const string Windows95 = "95";

		public const string Windows98 = "98";

		public const string Windows98SE = "98SE";

		public const string WindowsMe = "Me";

		public const string WindowsNT351 = "NT 3.51";

		public const string WindowsNT40 = "NT 4.0";

		public const string Windows2000 = "2000";

		public const string Windows2003 = "2003/2003R2/XP64";

		public const string WindowsXP = "XP";

		public const string WindowsVista = "Vista/2008";

		public const string Windows7 = "7/2008R2";

		public const string Windows8 = "8/2012";

		public const string Windows81 = "8.1/2012R2";

		private string m_sName = Strings.Messages.OsUnknown();

		private string m_sServicePack = Strings.Messages.Empty();

		private int m_iBits = 0;

		public OsInfo()
		{
			OperatingSystem oSVersion = Environment.OSVersion;
			Version version = oSVersion.Version;
			if (oSVersion.Platform == PlatformID.Win32Windows)
			{
				// Win32Windows: minor 0 gives 95, minor 10 gives 98 or 98SE depending on the
				// revision, and minor 90 gives Me; any other minor stays unknown.
				int minor = version.Minor;
				if (minor <= 50)
				{
					if (minor != 0)
					{
						if (minor == 10)
						{
							if (version.Revision.ToString() == Strings.Messages.Win98SERevision())
							{
								this.m_sName = Strings.Messages.OsWin98SE();
							}
							else
							{
								this.m_sName = Strings.Messages.OsWin98();
							}
						}
					}
					else
					{
						this.m_sName = Strings.Messages.OsWin95();
					}
				}
				else if (minor == 90)
				{
					this.m_sName = Strings.Messages.OsWinMe();
				}
			}
			else if (oSVersion.Platform == PlatformID.Win32NT)
			{
				// Win32NT: major 3 and 4 map directly; major 5 maps minor 0, 1 and 2, and major 6
				// maps minor 0 to 3. A major such as 10 falls through and stays unknown.
				int major = version.Major;
				if (major != 3)
				{
					if (major != 4)
					{
						if (major == 5)
						{
							int minor2 = version.Minor;
							if (minor2 != 0)
							{
								if (minor2 != 1)
								{
									if (minor2 == 2)
									{
										this.m_sName = Strings.Messages.OsWin2003();
									}
								}
								else
								{
									this.m_sName = Strings.Messages.OsWinXP();
								}
							}
							else
							{
								this.m_sName = Strings.Messages.OsWin2000();
							}
						}
						else if (major == 6)
						{
							int minor3 = version.Minor;
							if (minor3 != 0)
							{
								if (minor3 != 1)
								{
									if (minor3 != 2)
									{
										if (minor3 == 3)
										{
											this.m_sName = Strings.Messages.OsWin81();
										}
									}
									else
									{
										this.m_sName = Strings.Messages.OsWin8();
									}
								}
								else
								{
									this.m_sName = Strings.Messages.OsWin7();
								}
							}
							else
							{
								this.m_sName = Strings.Messages.OsWinVista();
							}
						}
					}
					else
					{
						this.m_sName = Strings.Messages.OsWinNT4();
					}
				}
				else
				{
					this.m_sName = Strings.Messages.OsWinNT351();
				}
			}
			// The service pack stays empty for an unknown OS, even if Windows reports one.
			if (!(this.m_sName == Strings.Messages.OsUnknown()) && !(oSVersion.ServicePack == Strings.Messages.Empty()))
			{
				this.m_sServicePack = oSVersion.ServicePack;
			}
			string environmentVariable = Environment.GetEnvironmentVariable(Strings.Messages.ProcessorArchitectureVariable());
			if (!string.IsNullOrEmpty(environmentVariable))
			{
				// The first three characters are compared with X86Prefix, ignoring case; a match
				// gives 32 and any other non-empty value gives 64. An unset or empty variable
				// leaves 0, which ToString omits.
				this.m_iBits = ((!(string.Compare(environmentVariable, 0, Strings.Messages.X86Prefix(), 0, 3, true) == 0)) ? 64 : 32);
			}
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(Strings.Messages.OsPrefix());
			stringBuilder.Append(Strings.Messages.Separator()).Append(this.m_sName);
			// A known name with an empty service pack and 64 bits prints as prefix, separator,
			// name, separator, "64" and the suffix; an unknown name stops after the name.
			if (this.m_sName != Strings.Messages.OsUnknown())
			{
				if (this.m_sServicePack.Length > 0)
				{
					stringBuilder.Append(Strings.Messages.Separator()).Append(this.m_sServicePack);
				}
				if (this.m_iBits > 0)
				{
					stringBuilder.Append(Strings.Messages.Separator()).Append(this.m_iBits.ToString()).Append(Strings.Messages.BitSuffix());
				}
			}
			return stringBuilder.ToString();
		}

		public string GetName()
		{
			return this.m_sName;
		}

		public string GetServicePack()
		{
			return this.m_sServicePack;
		}

		public int GetBits()
		{
			return this.m_iBits;
		}
	}
}
