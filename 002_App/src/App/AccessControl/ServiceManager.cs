/*
 * Drives the service through an external tool run as a child process. Run starts the tool with a
 * command line and returns its exit code and standard output. Act turns a nonzero exit code into
 * an exception carrying that output. The query, install, remove, start and stop methods each build
 * their command around the assembly name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace App.AccessControl
{
	/// <summary>
	/// Installs, removes, starts, stops and queries the gateway's service through the operating
	/// system's service-control tool.
	/// </summary>
	public static class ServiceManager
	{
		internal static string Name()
		{
			return Assembly.GetExecutingAssembly().GetName().Name;
		}

		private static int Run(string command, out string output)
		{
			string folder = Environment.SystemDirectory;
			// Uses the tool in the system directory when the file is there; otherwise the bare
			// name is passed and Process.Start locates it.
			string tool = Path.Combine(folder.Length > 0 ? folder : AppDomain.CurrentDomain.BaseDirectory, Strings.Messages.ServiceTool());
			ProcessStartInfo info = new ProcessStartInfo(File.Exists(tool) ? tool : Strings.Messages.ServiceTool(), command);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.CreateNoWindow = true;
			using (Process process = Process.Start(info))
			{
				// Output is read to its end before waiting, so a child that fills its output pipe
				// cannot block while this waits for it to exit.
				output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		private static void Act(string command)
		{
			string output;
			if (Run(command, out output) != 0)
			{
				throw new Exception(output.Trim());
			}
		}

		/// <summary>Whether the service is installed.</summary>
		public static bool IsInstalled()
		{
			string output;
			return Run("query " + Name(), out output) == 0;
		}

		/// <summary>Whether the service is running.</summary>
		public static bool IsRunning()
		{
			string output;
			// A service that exists but is stopped gives a zero exit code with no RUNNING in its
			// output, so this returns false.
			return Run("query " + Name(), out output) == 0 && output.Contains("RUNNING");
		}

		public static void Install()
		{
			Act("create " + Name() + " binPath= \"" + Assembly.GetExecutingAssembly().Location + "\" start= auto");
		}

		public static void Uninstall()
		{
			if (IsRunning())
			{
				Stop();
			}
			Act("delete " + Name());
		}

		public static void Start()
		{
			Act("start " + Name());
		}

		public static void Stop()
		{
			Act("stop " + Name());
		}
	}
}
