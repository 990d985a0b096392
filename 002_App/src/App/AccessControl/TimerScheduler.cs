/*
 * Runs callbacks on System.Timers.Timer instances, one timer per schedule call. The callback and
 * state are stored in a dictionary keyed by that timer, guarded by m_aLock. The Elapsed handlers
 * look up the entry under the lock and then run the callback outside it, through Invoke, which
 * logs any exception. Repeating timers stay registered until StopAll disposes them. One-shot
 * timers dispose of themselves and remove their entry after firing. Elapsed is raised on
 * thread-pool threads, so a callback that runs longer than its interval can overlap with the next
 * call.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Timers;

namespace App.AccessControl
{
	public class TimerScheduler
	{
		private class TimerEntry
		{
			private TimerScheduler.ScheduledCallback m_aCallback;

			private object m_oState;

			public TimerScheduler.ScheduledCallback GetCallback()
			{
				return this.m_aCallback;
			}

			public object GetState()
			{
				return this.m_oState;
			}

			public TimerEntry(TimerScheduler.ScheduledCallback p_aDelegate, object p_oState)
			{
				this.m_aCallback = p_aDelegate;
				this.m_oState = p_oState;
			}
		}

		public delegate void ScheduledCallback(object p_oState);

		private static readonly log4net.ILog s_aLog = LogManager.GetLogger(typeof(TimerScheduler));

		private object m_aLock;

		private Dictionary<System.Timers.Timer, TimerScheduler.TimerEntry> m_aRepeating;

		private Dictionary<System.Timers.Timer, TimerScheduler.TimerEntry> m_aOnce;

		public TimerScheduler()
		{
			this.m_aLock = new object();
			this.m_aRepeating = new Dictionary<System.Timers.Timer, TimerScheduler.TimerEntry>();
			this.m_aOnce = new Dictionary<System.Timers.Timer, TimerScheduler.TimerEntry>();
		}

		public void ScheduleRepeating(double p_fInterval, TimerScheduler.ScheduledCallback p_aDelegate, object p_oState)
		{
			// A zero or negative interval is ignored, and nothing is scheduled.
			if (p_fInterval > 0.0)
			{
				lock (this.m_aLock)
				{
					System.Timers.Timer timer = new System.Timers.Timer(p_fInterval);
					timer.Elapsed += new ElapsedEventHandler(this.OnRepeatingElapsed);
					this.m_aRepeating.Add(timer, new TimerScheduler.TimerEntry(p_aDelegate, p_oState));
					timer.Enabled = true;
				}
			}
		}

		public void ScheduleOnce(double p_fInterval, TimerScheduler.ScheduledCallback p_aDelegate, object p_oState)
		{
			// A zero or negative delay runs the callback at once on the caller's thread instead of
			// using a timer.
			if (p_fInterval <= 0.0)
			{
				this.Invoke(p_aDelegate, p_oState);
				return;
			}
			lock (this.m_aLock)
			{
				System.Timers.Timer timer = new System.Timers.Timer(p_fInterval);
				// AutoReset false makes the timer fire a single time.
				timer.AutoReset = false;
				timer.Elapsed += new ElapsedEventHandler(this.OnOnceElapsed);
				this.m_aOnce.Add(timer, new TimerScheduler.TimerEntry(p_aDelegate, p_oState));
				timer.Enabled = true;
			}
		}

		public void ScheduleAt(DateTime p_dExpire, TimerScheduler.ScheduledCallback p_aDelegate, object p_oState)
		{
			// A time already in the past gives a negative delay and runs the callback now: 500 ms
			// ago becomes -500, which ScheduleOnce invokes directly.
			TimeSpan timeSpan = p_dExpire.Subtract(DateTime.Now);
			this.ScheduleOnce(timeSpan.TotalMilliseconds, p_aDelegate, p_oState);
		}

		public void ScheduleAtUtc(DateTime p_dExpire, TimerScheduler.ScheduledCallback p_aDelegate, object p_oState)
		{
			// The argument is compared with the current UTC time, so it must be a UTC value;
			// Subtract does not look at DateTimeKind.
			TimeSpan timeSpan = p_dExpire.Subtract(DateTime.Now.ToUniversalTime());
			this.ScheduleOnce(timeSpan.TotalMilliseconds, p_aDelegate, p_oState);
		}

		public void StopAll()
		{
			lock (this.m_aLock)
			{
				// Timers are disabled and disposed, but the dictionary entries are kept.
				foreach (System.Timers.Timer timer in this.m_aRepeating.Keys)
				{
					timer.Enabled = false;
					timer.Dispose();
				}
				foreach (System.Timers.Timer timer in this.m_aOnce.Keys)
				{
					timer.Enabled = false;
					timer.Dispose();
				}
			}
		}

		private void Invoke(TimerScheduler.ScheduledCallback p_aDelegate, object p_oState)
		{
			try
			{
				// Catches and logs every exception, so a failing callback never escapes into the
				// timer thread and a repeating timer keeps firing.
				p_aDelegate(p_oState);
			}
			catch (Exception ex)
			{
				TimerScheduler.s_aLog.Error(Strings.Messages.DelegateErrorPrefix() + ex.ToString());
			}
		}

		private void OnRepeatingElapsed(object p_oSender, ElapsedEventArgs p_aParameters)
		{
			System.Timers.Timer timer = (System.Timers.Timer)p_oSender;
			TimerScheduler.TimerEntry entry;
			lock (this.m_aLock)
			{
				entry = this.m_aRepeating[timer];
			}
			if (entry != null && entry.GetCallback() != null)
			{
				this.Invoke(entry.GetCallback(), entry.GetState());
			}
		}

		private void OnOnceElapsed(object p_oSender, ElapsedEventArgs p_aParameters)
		{
			System.Timers.Timer timer = (System.Timers.Timer)p_oSender;
			TimerScheduler.TimerEntry entry;
			lock (this.m_aLock)
			{
				entry = this.m_aOnce[timer];
			}
			if (entry != null && entry.GetCallback() != null)
			{
				this.Invoke(entry.GetCallback(), entry.GetState());
			}
			// Disposal and removal happen only after the callback returns, so the entry is still
			// there while the callback runs.
			timer.Dispose();
			lock (this.m_aLock)
			{
				this.m_aOnce.Remove(timer);
			}
		}
	}
}
