using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace App.AccessControl
{
	public static class ServerHelper
	{
		/// <summary>Configures logging from the log4net section of the program's config file.</summary>
		public static void Initialise()
		{
			log4net.Config.XmlConfigurator.Configure(new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
		}

		/// <summary>Whether this process may listen on the port: a valid port that it can bind.</summary>
		public static bool IsPortAllowed(int port)
		{
			if (port <= IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
			{
				return false;
			}
			TcpListener listener = new TcpListener(IPAddress.Any, port);
			try
			{
				listener.Start();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
			finally
			{
				listener.Stop();
			}
		}

		/// <summary>A duration in milliseconds as hours:minutes:seconds.</summary>
		public static string FormatDuration(double milliseconds)
		{
			TimeSpan span = TimeSpan.FromMilliseconds(milliseconds);
			return string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
		}
	}
}
