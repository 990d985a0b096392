/*
 * Process-wide singleton that measures evaluation time in milliseconds and compares it with
 * EvaluationPeriod. The time used is stored as a double in a file, so restarts on the same day
 * resume the count. UpdateClock runs before each expiry check and each save. It keeps the count
 * across backward clock changes and restarts it when the day changes. A licensed instance never
 * expires and never writes the file. The constructor finds the file path first, because
 * LoadElapsed reads from it.
 */
using log4net;
using log4net.Appender;
using log4net.Repository;
using System;
using System.IO;

namespace App.AccessControl
{
	public sealed class EvaluationTimer
	{
		private DateTime m_dStarted = new DateTime(0L);

		/// <summary>
		/// Compared with millisecond values, so 1.08E+07 is 10,800,000 ms, or three hours.
		/// </summary>
		public const double EvaluationPeriod = 1.08E+07;

		/// <summary>
		/// MaxValue means counting has not started; GetElapsed returns 0 and UpdateClock starts the
		/// count.
		/// </summary>
		private DateTime m_dCountingSince = DateTime.MaxValue;

		private DateTime m_dLastCheck = DateTime.MinValue;

		private bool m_bLicensed = false;

		private string m_sFilePath = Strings.Messages.Empty();

		private static EvaluationTimer s_aInstance = null;

		private static readonly object s_aLock = new object();

		[System.Runtime.CompilerServices.SpecialName]
		public static EvaluationTimer GetInstance()
		{
			object obj = EvaluationTimer.s_aLock;
			EvaluationTimer result;
			lock (obj)
			{
				if (EvaluationTimer.s_aInstance == null)
				{
					EvaluationTimer.s_aInstance = new EvaluationTimer();
				}
				result = EvaluationTimer.s_aInstance;
			}
			return result;
		}

		private EvaluationTimer()
		{
			this.m_dStarted = DateTime.Now;
			this.FindFilePath();
			this.LoadElapsed();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetUptime()
		{
			TimeSpan timeSpan = DateTime.Now.Subtract(this.m_dStarted);
			return timeSpan.TotalMilliseconds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetElapsed()
		{
			if (this.m_dCountingSince == DateTime.MaxValue)
			{
				return 0.0;
			}
			TimeSpan timeSpan = DateTime.Now.Subtract(this.m_dCountingSince);
			return timeSpan.TotalMilliseconds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsLicensed()
		{
			return this.m_bLicensed;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLicensed(bool p_bLicensed)
		{
			this.m_bLicensed = p_bLicensed;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetRemaining()
		{
			// Clamped at zero: with 11,000,000 ms elapsed, 10,800,000 minus 11,000,000 gives
			// -200,000, so 0 is returned.
			double num = EvaluationTimer.EvaluationPeriod - this.GetElapsed();
			if (num < 0.0)
			{
				return 0.0;
			}
			return num;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsExpired()
		{
			if (this.m_bLicensed)
			{
				return false;
			}
			this.UpdateClock();
			return this.GetRemaining() <= 0.0;
		}

		/// <summary>
		/// Tests writability by writing a probe file; finally always tries to delete it, and any
		/// failure gives false.
		/// </summary>
		private bool CanWrite(string p_sPath)
		{
			if (!Directory.Exists(p_sPath))
			{
				return false;
			}
			string text = p_sPath + Path.DirectorySeparatorChar + Strings.Messages.ProbeFileName();
			try
			{
				byte[] bytes = BitConverter.GetBytes(123456);
				File.WriteAllBytes(text, bytes);
				return true;
			}
			catch
			{
			}
			finally
			{
				try
				{
					File.Delete(text);
				}
				catch
				{
				}
			}
			return false;
		}

		/// <summary>
		/// Tries the temp folder first, then the folder of the first log4net FileAppender that
		/// accepts a write; if neither works, the path stays empty and Load and Save do nothing.
		/// </summary>
		private void FindFilePath()
		{
			if (this.CanWrite(Path.GetTempPath()))
			{
				this.m_sFilePath = Path.GetTempPath() + Path.DirectorySeparatorChar + Strings.Messages.EvaluationFileName();
				return;
			}
			foreach (ILoggerRepository loggerRepository in LogManager.GetAllRepositories())
			{
				foreach (IAppender appender in loggerRepository.GetAppenders())
				{
					if (appender is FileAppender)
					{
						FileAppender fileAppender = (FileAppender)appender;
						FileInfo fileInfo = new FileInfo(fileAppender.File);
						if (this.CanWrite(fileInfo.DirectoryName))
						{
							// The file sits beside the log file, named as the log's full path with
							// '#' appended.
							this.m_sFilePath = fileInfo.FullName + '#';
							return;
						}
					}
				}
			}
		}

		private void LoadElapsed()
		{
			if (this.m_sFilePath.Length > 0)
			{
				try
				{
					if (File.Exists(this.m_sFilePath))
					{
						FileInfo fileInfo = new FileInfo(this.m_sFilePath);
						// Only a file written since midnight today is used, so an earlier day's
						// count is discarded.
						if (fileInfo.LastWriteTime > DateTime.Today)
						{
							byte[] bytes = File.ReadAllBytes(this.m_sFilePath);
							double num = BitConverter.ToDouble(bytes, 0);
							if (num >= 0.0)
							{
								// Backdates the start by the stored count: a stored 3,600,000 sets
								// counting to one hour before now; negative values and any read
								// error leave counting unstarted.
								this.m_dCountingSince = DateTime.Now.AddMilliseconds(-1.0 * num);
							}
						}
					}
				}
				catch
				{
				}
			}
		}

		public void Save()
		{
			if (this.m_bLicensed) // if licensed then don't write anything
			{
				return;
			}
			if (this.m_sFilePath.Length > 0)
			{
				try
				{
					if (File.Exists(this.m_sFilePath))
					{
						// Clears the ReadOnly attribute set by the previous save; otherwise
						// WriteAllBytes would fail and the catch would skip the save.
						File.SetAttributes(this.m_sFilePath, FileAttributes.Normal);
					}
					this.UpdateClock();
					File.WriteAllBytes(this.m_sFilePath, BitConverter.GetBytes(this.GetElapsed()));
					File.SetAttributes(this.m_sFilePath, FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
				}
				catch
				{
				}
			}
		}

		private void UpdateClock()
		{
			DateTime now = DateTime.Now;
			DateTime dateTime = this.m_dLastCheck;
			this.m_dLastCheck = now;
			if (this.m_dCountingSince == DateTime.MaxValue)
			{
				this.m_dCountingSince = now; // first time, just assume that they haven't been tampering
				return;
			}
			// The clock moved backwards, so the elapsed time measured up to the last check is
			// kept: counting since 10:00, last check 11:00, now 09:30 keeps 1 h and moves the
			// start to 08:30.
			if (now < dateTime)
			{
				TimeSpan timeSpan = dateTime.Subtract(this.m_dCountingSince);
				this.m_dCountingSince = now.AddMilliseconds(-1.0 * timeSpan.TotalMilliseconds);
				return;
			}
			// Only the day-of-month is compared: counting since 23:00 on the 5th and checked at
			// 00:10 on the 6th resets the count to zero.
			if (this.m_dCountingSince.Day != now.Day)
			{
				this.m_dCountingSince = now;
			}
		}
	}
}
