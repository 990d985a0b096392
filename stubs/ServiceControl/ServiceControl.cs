// Stand-in for the operating system's service-control tool (sc.exe) that the gateway runs to manage its
// service; this machine has no service manager. Installed services are kept in a text file, one
// "name|program" line each, named by the environment variable SERVICE_STATE (default services.txt beside
// this program); a started service runs under mono-service, whose lock file NAME.lock beside that file
// holds its process id (it runs in a session of its own, apart from the caller's terminal):
//   create NAME binPath= PROGRAM start= auto    installs        delete NAME    uninstalls
//   start NAME    runs PROGRAM under mono-service, first removing a lock that no live process holds
//   stop NAME     ends it
//   query NAME    prints the state (RUNNING or STOPPED); exit code 1060 when NAME is not installed
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ServiceControl
{
    static class Program
    {
        static int Main(string[] args)
        {
            string file = Environment.GetEnvironmentVariable("SERVICE_STATE")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "services.txt");
            string name = args[1];
            string lockFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), name + ".lock");
            List<string> services = new List<string>(File.Exists(file) ? File.ReadAllLines(file) : new string[0]);
            string service = services.Find(line => line.StartsWith(name + "|"));
            if (args[0] == "create")
            {
                if (service != null)
                    return Fail(1073, "The service " + name + " already exists.");
                services.Add(name + "|" + args[Array.IndexOf(args, "binPath=") + 1]);
                File.WriteAllLines(file, services);
                return Done("CreateService SUCCESS");
            }
            if (service == null)
                return Fail(1060, "The service " + name + " is not installed.");
            int pid = Running(lockFile);
            switch (args[0])
            {
                case "query":
                    return Done("SERVICE_NAME: " + name + "\n        STATE              : " + (pid > 0 ? "4  RUNNING" : "1  STOPPED"));
                case "delete":
                    services.Remove(service);
                    File.WriteAllLines(file, services);
                    return Done("DeleteService SUCCESS");
                case "start":
                    if (pid > 0)
                        return Fail(1056, "The service " + name + " is already running.");
                    File.Delete(lockFile);
                    string program = service.Substring(name.Length + 1);
                    Process.Start("setsid", "mono-service -l:" + lockFile + " -d:" + Path.GetDirectoryName(program) + " " + program).WaitForExit();
                    return WaitFor(lockFile, true) ? Done("START_PENDING") : Fail(1053, "The service " + name + " did not start.");
                case "stop":
                    if (pid <= 0)
                        return Fail(1062, "The service " + name + " has not been started.");
                    Process.Start("kill", pid.ToString()).WaitForExit();
                    if (!WaitFor(lockFile, false))
                        return Fail(1053, "The service " + name + " did not stop.");
                    File.Delete(lockFile);
                    return Done("STOP_PENDING");
            }
            return Fail(87, "Unknown command " + args[0] + ".");
        }

        // The process id in the lock file when that process is alive (neither gone nor ended awaiting its parent), else 0.
        static int Running(string lockFile)
        {
            int pid;
            if (!File.Exists(lockFile) || !int.TryParse(File.ReadAllText(lockFile).Trim(), out pid))
                return 0;
            try
            {
                return File.ReadAllText("/proc/" + pid + "/stat").Contains(") Z ") ? 0 : pid;
            }
            catch (IOException)
            {
                return 0;
            }
        }

        // Waits up to 10 s for the service to be running (or not); whether it is.
        static bool WaitFor(string lockFile, bool running)
        {
            for (int i = 0; i < 100 && (Running(lockFile) > 0) != running; i++)
                Thread.Sleep(100);
            return (Running(lockFile) > 0) == running;
        }

        static int Done(string text)
        {
            Console.WriteLine(text);
            return 0;
        }

        static int Fail(int code, string text)
        {
            Console.WriteLine("[SC] FAILED " + code + ": " + text);
            return code;
        }
    }
}
