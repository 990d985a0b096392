using System;
using System.Reflection;
using System.ServiceProcess;

namespace App.AccessControl
{
	/// <summary>
	/// The gateway as a service: start and stop drive the same ConsoleMonitor as console mode.
	/// </summary>
	public class MainService : ServiceBase
	{
		private ConsoleMonitor m_aMonitor;

		public MainService()
		{
			this.ServiceName = ServiceManager.Name();
		}

		/// <summary>The program's name and version.</summary>
		public static string GetNameAndVersion()
		{
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			return name.Name + " " + name.Version;
		}

		protected override void OnStart(string[] args)
		{
			this.m_aMonitor = new ConsoleMonitor();
			if (!this.m_aMonitor.Start())
			{
				this.m_aMonitor.Stop();
				throw new InvalidOperationException("The service did not start; see the log.");
			}
		}

		protected override void OnStop()
		{
			this.m_aMonitor.Stop();
		}
	}
}
