/*
 * Starts and stops a local HTTP server that works against one shared Net2Client. Start connects
 * the client with a decrypted password and checks that the configured port is allowed. It then
 * opens the HttpListener, sets the evaluation licence flag and runs Listen on its own thread.
 * Finally it attaches the client to DataSyncManager and schedules a reload every 10 seconds.
 * Listen hands each incoming request to a new thread. Stop undoes these steps in order, and
 * closing the listener is what ends Listen, so Start must have run first.
 */
using log4net;
using System;
using System.Net;
using System.Reflection;
using System.Threading;

namespace App.AccessControl
{
	public class ConsoleMonitor
	{
		/// <summary>
		/// Runs Listen; Stop joins it after closing the listener.
		/// </summary>
		private Thread m_aListenerThread;

		private HttpListener m_aListener;

		private static readonly log4net.ILog s_aLog = LogManager.GetLogger(Strings.Messages.LoggerName());

		private Net2Client m_aClient;

		private TimerScheduler m_aScheduler;

		/// <summary>
		/// Set while a timer-driven reload runs, so a later tick can see it and skip.
		/// </summary>
		private bool m_bReloading;

		public void Listen()
		{
			ConsoleMonitor.s_aLog.Debug(Strings.Messages.ListeningMessage());
			// The loop has no exit condition; the exception GetContext throws once Stop closes the
			// listener is what ends it, and the empty catch turns that into a normal return.
			try
			{
				while (true)
				{
					HttpListenerContext context = this.m_aListener.GetContext();
					// One thread per request, and every handler gets the same Net2Client instance,
					// so concurrent requests share one connection.
					new Thread(new ThreadStart(new RequestHandler(context, this.m_aClient).ProcessRequest)).Start();
				}
			}
			catch
			{
			}
			ConsoleMonitor.s_aLog.Debug(Strings.Messages.StoppedListeningMessage());
		}

		private string GetVersionText()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		private void LogOperatingSystem()
		{
			OsInfo osInfo = new OsInfo();
			ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.OsInfoFormat(), osInfo));
			string osName = osInfo.GetName();
			// Only a warning: any OS name other than the four compared here is logged and startup
			// carries on.
			if (osName != Strings.Messages.OsWinXP() && osName != Strings.Messages.OsWin7() && osName != Strings.Messages.OsWin8() && osName != Strings.Messages.OsWin81())
			{
				ConsoleMonitor.s_aLog.Warn(string.Format(Strings.Messages.OsCompatibilityWarningFormat(), osInfo));
			}
		}

		private void OnReloadTimer(object p_oState)
		{
			// Repeating timer callbacks can overlap when a reload outlasts the 10 s interval, so a
			// tick that finds one running just returns; finally clears the flag even if Reload
			// throws.
			if (this.m_bReloading)
			{
				return;
			}
			try
			{
				this.m_bReloading = true;
				DataSyncManager.GetInstance().Reload();
			}
			finally
			{
				this.m_bReloading = false;
			}
		}

		public bool Start()
		{
			ServerHelper.Initialise();
			EvaluationTimer instance = EvaluationTimer.GetInstance();
			ConsoleMonitor.s_aLog.Debug(string.Format(Strings.Messages.InitialisingFormat(), this.GetVersionText()));
			// Any exception below is logged and makes Start return false, but parts already
			// started are left running; Stop null-checks each member, so it can still be called.
			bool failed = false;
			try
			{
				ServerSettings settings = ServerSettings.GetInstance();
				Crypto crypto = new Crypto(Strings.Messages.MachineKey());
				this.LogOperatingSystem();
				foreach (System.Collections.DictionaryEntry dictionaryEntry in Environment.GetEnvironmentVariables())
				{
					ConsoleMonitor.s_aLog.Debug(string.Format(Strings.Messages.EnvironmentVariableFormat(), dictionaryEntry.Key, dictionaryEntry.Value));
				}
				UrlCutterSettings urlCutters = UrlCutterSettings.GetInstance();
				if (urlCutters.IsEnabled())
				{
					foreach (string cutter in urlCutters.GetCutters())
					{
						ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.UrlCutterFormat(), cutter));
					}
				}
				else
				{
					ConsoleMonitor.s_aLog.Info(Strings.Messages.NoUrlCutterMessage());
				}
				ConsoleMonitor.s_aLog.Info(Strings.Messages.InitialisingDatabaseMessage());
				this.m_aClient = new Net2Client(settings.GetNet2Server(), settings.GetNet2Port());
				string password = crypto.Decrypt(settings.GetEncryptedPassword());
				this.m_aClient.Connect(settings.GetOperatorId(), password);
				this.m_aClient.CheckCompatibility();
				ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.LibraryVersionFormat(), this.m_aClient.GetLibraryVersionText()));
				ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.PanelVersionFormat(), this.m_aClient.GetPanelVersionText()));
				SharedGateway.GetInstance().SetTimeout(settings.GetQueryOptimization());
				ServerCache.Initialise();
				// Checked before the listener is created, so a disallowed port never gets bound;
				// the exception lands in the general catch below.
				if (!ServerHelper.IsPortAllowed(settings.GetPort()))
				{
					throw new PortNotAuthorisedException(string.Format(Strings.Messages.PortNotAuthorisedFormat(), settings.GetPort()));
				}
				this.m_aListener = new HttpListener();
				this.m_aListener.Prefixes.Add(string.Format(Strings.Messages.ListenerPrefixFormat(), settings.GetProtocol(), settings.GetHost(), settings.GetPort()));
				this.m_aListener.Start();
				ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.ModeFormat(), settings.GetMode()));
				ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.InitialisedFormat(), settings.GetProtocol(), settings.GetHost(), settings.GetPort()));
				ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.QueryOptimizationFormat(), settings.GetQueryOptimization()));
				instance.SetLicensed(new Crypto(Strings.Messages.MachineKey()).ValidateLicense(settings.GetLicenseKey())); // set the license flag if license validates
				if (instance.IsLicensed())
				{
					ConsoleMonitor.s_aLog.Info(Strings.Messages.LicensedToPrefix() + settings.GetLicenseKey());
				}
				else
				{
					ConsoleMonitor.s_aLog.Warn(string.Format(Strings.Messages.EvaluationWarningFormat(), ServerHelper.FormatDuration(instance.GetRemaining())));
				}
				// Started only after the listener is running, because Listen calls GetContext on
				// it right away.
				this.m_aListenerThread = new Thread(new ThreadStart(this.Listen));
				this.m_aListenerThread.Start();
				DataSyncManager.GetInstance().Attach(this.m_aClient);
				ConsoleMonitor.s_aLog.Info(Strings.Messages.InitialisingSyncMessage());
				this.m_aScheduler = new TimerScheduler();
				// 10000.0 ms gives a reload every 10 s, scheduled only after the client is
				// attached to DataSyncManager.
				this.m_aScheduler.ScheduleRepeating(10000.0, new TimerScheduler.ScheduledCallback(this.OnReloadTimer), null);
			}
			catch (ThreadAbortException)
			{
				ConsoleMonitor.s_aLog.Info(Strings.Messages.ForcedShutdownMessage());
				failed = true;
			}
			catch (Exception ex)
			{
				ConsoleMonitor.s_aLog.Fatal(ex.Message, ex);
				failed = true;
			}
			ConsoleMonitor.s_aLog.Debug(Strings.Messages.InitialisationCompleteMessage());
			return !failed;
		}

		public void Stop()
		{
			ConsoleMonitor.s_aLog.Debug(Strings.Messages.TerminatingMessage());
			// The scheduler goes first so no reload starts while the client is being closed below.
			if (this.m_aScheduler != null)
			{
				ConsoleMonitor.s_aLog.Info(Strings.Messages.DisposingSchedulerMessage());
				this.m_aScheduler.StopAll();
			}
			EvaluationTimer instance = EvaluationTimer.GetInstance();
			if (instance != null)
			{
				// Persists the evaluation time used so far; Save writes nothing when licensed.
				instance.Save();
				ConsoleMonitor.s_aLog.Info(string.Format(Strings.Messages.UptimeFormat(), ServerHelper.FormatDuration(instance.GetUptime())));
			}
			if (this.m_aListenerThread != null && this.m_aListenerThread.IsAlive)
			{
				ConsoleMonitor.s_aLog.Debug(Strings.Messages.ClosingListenerMessage());
				// Closing makes the blocked GetContext in Listen throw, which lets the Join below
				// return.
				this.m_aListener.Close();
				ConsoleMonitor.s_aLog.Debug(Strings.Messages.WaitingForThreadMessage());
				this.m_aListenerThread.Join();
			}
			if (this.m_aClient != null)
			{
				this.m_aClient.CloseClient(); // release database resources
			}
			ConsoleMonitor.s_aLog.Debug(Strings.Messages.TerminatedMessage());
		}
	}
}
