/*
 * Starts the built gateway through GatewayHost and checks its command line: the help text, console
 * mode answering commands and stopping, a start refused by a bad operator password, and the
 * service cycle of install, start, status, stop and uninstall. Several steps cut each Run answer
 * at the length of an earlier answer, so each check looks only at text that the latest command
 * added. The extern alias reaches the Crypto class of the certbinding assembly, which encodes the
 * OperatorPassword setting that one test writes into the configuration.
 */
extern alias certbinding;
using System.Diagnostics;
using System.IO;
using System.Net;
using Xunit;
using Crypto = certbinding::App.AccessControl.Crypto;

namespace Tests
{
    public class GatewayStartTests
    {
        [Fact]
        public void HelpPrintsTheVersionAndUsageAndAnUnknownOptionIsNamed()
        {
            using (GatewayHost gateway = new GatewayHost(start: false))
            {
                // The help text is kept whole so the second Run's answer can be cut at its length
                // and leave only what "-bogus" added.
                string help = gateway.Run("-help");
                Assert.Contains("Gateway 0.0.0.0", help);
                foreach (string option in new[] { "-console", "-install", "-uninstall", "-start", "-stop", "-status" })
                    Assert.Contains(option, help);
                Assert.Contains("-bogus", gateway.Run("-bogus").Substring(help.Length));
            }
        }

        [Fact]
        public void ConsoleModeAnswersCommandsThenStopsOnQ()
        {
            GatewayHost gateway = new GatewayHost();
            using (gateway)
            {
                // A code of 0 from Logon is the successful answer, and the department query then
                // runs under that log-on.
                Assert.Equal(0, GatewayHost.Code(gateway.Logon("Reception", "desk")));
                Assert.Equal("Office", (string)GatewayHost.Rows(gateway.Command("net2.getdepartments"))[0]["Name"]);
                Assert.Contains("evaluation", gateway.Output);
            }
            // This is checked after the using block has disposed the host, so the captured output
            // includes the shutdown.
            Assert.Contains("Stopped", gateway.Output);
        }

        [Fact]
        public void AWrongOperatorPasswordStopsTheStart()
        {
            // The setting holds the Crypto encryption of "wrong", so it decodes but does not
            // match; the output must show FATAL and never reach Listening.
            string encoded = new Crypto("Gateway").Encrypt("wrong");
            GatewayHost gateway = new GatewayHost(config => GatewayHost.Setting(config, "OperatorPassword", encoded));
            gateway.Dispose();
            Assert.Contains("FATAL", gateway.Output);
            Assert.DoesNotContain("Listening", gateway.Output);
        }

        [Fact]
        public void TheServiceIsInstalledStartedStoppedAndUninstalled()
        {
            using (GatewayHost gateway = new GatewayHost(start: false))
            {
                // Each status answer is cut at the length of the answer before it, so installed,
                // running and afterStop hold only the newest status text.
                string before = gateway.Run("-install");
                string installed = gateway.Run("-status").Substring(before.Length);
                string started = gateway.Run("-start");
                gateway.WaitForPort();
                string body;
                // A GET of a missing page proves that the started service answers; its 404 body is
                // checked below.
                gateway.Send("GET", "/missing.html", null, out body);
                string running = gateway.Run("-status").Substring(started.Length);
                string stopped = gateway.Run("-stop");
                string afterStop = gateway.Run("-status").Substring(stopped.Length);
                string removed = gateway.Run("-uninstall");

                Assert.Contains("stopped", installed);
                Assert.Contains("404", body);
                Assert.Contains("running", running);
                Assert.Contains("stopped", afterStop);
                Assert.Contains("not installed", gateway.Run("-status").Substring(removed.Length));

                // A service whose process died without its clean-up starts again; removing a running one stops it.
                gateway.Run("-install");
                gateway.Run("-start");
                gateway.WaitForPort();
                // The service's process id is read from Gateway.lock in the gateway folder, and
                // the process is killed, which leaves the lock file behind; the next -start must
                // still bring the port up.
                using (Process service = Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(gateway.Dir, "Gateway.lock")))))
                {
                    service.Kill();
                    service.WaitForExit();
                }
                gateway.Run("-start");
                gateway.WaitForPort();
                gateway.Send("GET", "/missing.html", null, out body);
                Assert.Contains("404", body);
                gateway.Run("-uninstall");
                // Send returned the 404s above without throwing, so a WebException here means that
                // nothing answers once the running service is uninstalled.
                Assert.Throws<WebException>(() => gateway.Send("GET", "/", null, out body));
            }
        }
    }
}
