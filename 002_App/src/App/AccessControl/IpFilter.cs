using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace App.AccessControl
{
	/// <summary>
	/// The allowed client addresses: the items of the allowedHosts section of the program's
	/// config file. An empty list allows every address.
	/// </summary>
	public sealed class IpFilter
	{
		private static IpFilter s_aInstance = null;

		private static readonly object s_aLock = new object();

		private readonly List<IPAddress> m_aHosts = new List<IPAddress>();

		private IpFilter()
		{
			XmlDocument document = new XmlDocument();
			document.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			foreach (XmlElement item in document.SelectNodes("/configuration/allowedHosts/add"))
			{
				this.m_aHosts.Add(IPAddress.Parse(item.GetAttribute("value")));
			}
		}

		public static IpFilter GetInstance()
		{
			lock (IpFilter.s_aLock)
			{
				if (IpFilter.s_aInstance == null)
				{
					IpFilter.s_aInstance = new IpFilter();
				}
				return IpFilter.s_aInstance;
			}
		}

		/// <summary>Whether a host list is set.</summary>
		public bool HasHosts()
		{
			return this.m_aHosts.Count > 0;
		}

		/// <summary>Whether the address is in the host list.</summary>
		public bool IsAllowed(byte[] address)
		{
			return this.m_aHosts.Exists(host => host.Equals(new IPAddress(address)));
		}
	}
}
