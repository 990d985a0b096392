/*
 * Runs as a Windows service when launched with no arguments, and otherwise acts as a console tool
 * chosen by the first argument. That argument is matched against command strings from
 * Strings.Messages. The branches print name, version and text lines, run a ConsoleMonitor until Q
 * is pressed, or install, uninstall, start, stop or report the service through ServiceManager.
 * Each service command checks the installed and running state first and calls ServiceManager only
 * when that state allows the action. Failures are written to the console rather than thrown, so
 * the process ends normally.
 */
using log4net;
using System;
using System.ServiceProcess;
namespace App.AccessControl
{
    internal class Program
    {
        private static readonly ILog Log = LogManager.GetLogger(Strings.Messages.Eq());
        /// <summary>
        /// The entry point of the application.
        /// </summary>
        public static void Main(string[] args)
        {
            // Only args[0] is read and any further arguments are ignored; == is an ordinal,
            // case-sensitive match, so a command typed in a different case falls through to the
            // unknown-command branch.
            if (args.Length > 0)
            {
                // This outer handler catches anything the inner handlers do not, such as a failure
                // inside ServiceManager.IsInstalled or ConsoleMonitor, and prints it after the EQ
                // prefix.
                try
                {
                    if (args[0] == Strings.Messages.dz())
                    {
                        // Prints the name and version, then six fixed lines.
                        Console.WriteLine(MainService.GetNameAndVersion());
                        Console.WriteLine(Strings.Messages.EA());
                        Console.WriteLine(Strings.Messages.Ea());
                        Console.WriteLine(Strings.Messages.EB());
                        Console.WriteLine(Strings.Messages.Eb());
                        Console.WriteLine(Strings.Messages.EC());
                        Console.WriteLine(Strings.Messages.Ec());
                    }
                    else if (args[0] == Strings.Messages.ED())
                    {
                        Console.WriteLine(Strings.Messages.Ed());
                        ConsoleMonitor monitor = new ConsoleMonitor();
                        // When Start returns false the key loop is skipped, but Stop below still
                        // runs.
                        if (monitor.Start())
                        {
                            while (true)
                            {
                                // Polling every 250 ms with KeyAvailable keeps ReadKey from
                                // blocking; ReadKey(true) does not echo the key, and every key
                                // except q or Q is read and discarded.
                                System.Threading.Thread.Sleep(250);
                                if (Console.KeyAvailable)
                                {
                                    char key = Console.ReadKey(true).KeyChar;
                                    if (key == 'q' || key == 'Q') break;
                                }
                            }
                        }
                        // Runs after Q is pressed or after a failed Start, so the monitor is
                        // stopped on both paths.
                        monitor.Stop();
                    }
                    else if (args[0] == Strings.Messages.EE())
                    {
                        Console.WriteLine(Strings.Messages.Ee());
                        // Install is attempted only when the service is not installed; otherwise
                        // EF is printed and nothing changes.
                        if (ServiceManager.IsInstalled())
                        {
                            Console.WriteLine(Strings.Messages.EF());
                        }
                        else
                        {
                            try
                            {
                                // An install error is reported as the Ef prefix followed by the
                                // exception message.
                                ServiceManager.Install();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(Strings.Messages.Ef() + ex.Message);
                            }
                        }
                    }
                    else if (args[0] == Strings.Messages.EG())
                    {
                        Console.WriteLine(Strings.Messages.Eg());
                        // This mirrors the install branch: Uninstall is called only when the
                        // service is installed.
                        if (!ServiceManager.IsInstalled())
                        {
                            Console.WriteLine(Strings.Messages.EH());
                        }
                        else
                        {
                            try
                            {
                                ServiceManager.Uninstall();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(Strings.Messages.Eh() + ex.Message);
                            }
                        }
                    }
                    else if (args[0] == Strings.Messages.EI())
                    {
                        Console.WriteLine(Strings.Messages.Ei());
                        // Start needs both checks to pass, in this order: installed, then not
                        // already running.
                        if (!ServiceManager.IsInstalled())
                        {
                            Console.WriteLine(Strings.Messages.EJ());
                        }
                        else if (ServiceManager.IsRunning())
                        {
                            Console.WriteLine(Strings.Messages.Ej());
                        }
                        else
                        {
                            try
                            {
                                ServiceManager.Start();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(Strings.Messages.EK() + ex.Message);
                            }
                        }
                    }
                    else if (args[0] == Strings.Messages.Ek())
                    {
                        Console.WriteLine(Strings.Messages.EL());
                        // The not-installed case prints the same EJ message as the start branch;
                        // Stop is called only when the service is installed and running.
                        if (!ServiceManager.IsInstalled())
                        {
                            Console.WriteLine(Strings.Messages.EJ());
                        }
                        else if (!ServiceManager.IsRunning())
                        {
                            Console.WriteLine(Strings.Messages.El());
                        }
                        else
                        {
                            try
                            {
                                ServiceManager.Stop();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(Strings.Messages.EM() + ex.Message);
                            }
                        }
                    }
                    else if (args[0] == Strings.Messages.Em())
                    {
                        Console.WriteLine(Strings.Messages.EN());
                        // Exactly one of three texts is chosen, checking installation before
                        // running state; for example, an installed but stopped service yields EO,
                        // which is then placed into the EP format string.
                        string status;
                        if (!ServiceManager.IsInstalled())
                        {
                            status = Strings.Messages.En();
                        }
                        else if (!ServiceManager.IsRunning())
                        {
                            status = Strings.Messages.EO();
                        }
                        else
                        {
                            status = Strings.Messages.Eo();
                        }
                        Console.WriteLine(string.Format(Strings.Messages.EP(), status));
                    }
                    else { Console.WriteLine(string.Format(Strings.Messages.Ep(), args[0])); }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(Strings.Messages.EQ() + ex.Message);
                }
            }
            else
            {
                // With no arguments, a single MainService is handed to ServiceBase.Run, which
                // blocks until the service stops.
                ServiceBase.Run(new ServiceBase[] { new MainService() });
            }
        }
    }
}
