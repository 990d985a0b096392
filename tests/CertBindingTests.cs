/*
 * Runs the certificate tool end to end in a private copy of the program folder and checks what it
 * leaves in the certificate store and in the port bindings, then drives the settings class
 * directly. Stage builds a fresh folder; Run launches a command under xvfb-run inside new user and
 * mount namespaces, with TMPDIR and SSL_BINDINGS pointing into that folder; Query reads the
 * binding for *:8443 back through HttpCfg.exe. Each tool test stages its own folder and deletes it
 * at the end, so the tests share no state. The settings test writes Gateway.exe.config beside the
 * assembly that holds AppSettings before it calls GetInstance.
 */
extern alias certbinding;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Xunit;
using AppSettings = certbinding::CertBinding.AppSettings;
using Crypto = certbinding::App.AccessControl.Crypto;
using StringTable = certbinding::CertBinding.Resources.StringTable;

namespace Tests
{
    public class CertBindingTests
    {
        // The gateway's settings file as the certificate tool finds it beside itself.
        const string Config = "<configuration><configSections/><appSettings><add key='Host' value='localhost'/>"
            + "<add key='Port' value='8443'/></appSettings><log4net><appender name='ErrorLog'/><appender name='AccessLog'/></log4net></configuration>";

        // A copy of bin/ with that settings file, its own temp folder, bindings file and Mono machine store
        // (store/, mounted over /usr/share/.mono for each run so the machine's store is left alone), in a
        // folder named like the tool, as an install folder may be.
        static string Stage()
        {
            // The random suffix keeps tests that run at the same time from sharing a folder.
            string dir = Path.Combine(Path.GetTempPath(), "CertBinding-" + Guid.NewGuid().ToString("N"));
            GatewayHost.Copy(StandIn.Bin, dir);
            // store/ must exist before Run, because it is the source of the bind mount; the tool's
            // personal certificates then appear under store/certs/My.
            Directory.CreateDirectory(Path.Combine(dir, "store"));
            // WriteAllText replaces any file of this name that the copy brought along, so every
            // run starts from the same Host and Port settings.
            File.WriteAllText(Path.Combine(dir, "Gateway.exe.config"), Config);
            return dir;
        }

        static int Run(string dir, string command, out string output)
        {
            // unshare -r makes the caller root in a new user namespace and -m gives it a private
            // mount namespace, so the bind mount is seen only by this shell and its mono child and
            // is gone when they exit; exec hands the shell's process to mono, so the exit code is
            // the tool's own.
            ProcessStartInfo start = new ProcessStartInfo("xvfb-run", "-a unshare -rm sh -c \"mount --bind store /usr/share/.mono && exec mono " + command + "\"");
            start.WorkingDirectory = dir;
            start.EnvironmentVariables["TMPDIR"] = dir;
            // Names the file that holds the port bindings, which the first test seeds before
            // running the tool.
            start.EnvironmentVariables["SSL_BINDINGS"] = Path.Combine(dir, "bindings.txt");
            int exitCode;
            output = StandIn.Run(start, out exitCode);
            return exitCode;
        }

        static string Query(string dir)
        {
            string output;
            // The exit code is ignored; only the printed text matters, and empty text means the
            // port has no binding.
            Run(dir, "HttpCfg.exe query ssl -i '*:8443'", out output);
            return output;
        }

        [Fact]
        public void BindsThePortToTheCurrentCertificateReplacingAStaleBinding()
        {
            string dir = Stage(), output;
            // Seeds a binding whose hash matches no certificate, so the test proves that the tool
            // replaces it rather than keeping it.
            File.WriteAllText(Path.Combine(dir, "bindings.txt"), "*:8443 00AA\n");

            Assert.Equal(0, Run(dir, "CertBinding.exe", out output));

            // Single throws unless exactly one certificate in the staged store has the subject
            // CN=localhost, which is the Host value in Config.
            X509Certificate2 server = Directory.GetFiles(Path.Combine(dir, "store", "certs", "My"))
                .Select(file => new X509Certificate2(file)).Single(certificate => certificate.Subject == "CN=localhost");
            Assert.Equal("CN=" + StringTable.GetString287(), server.Issuer);
            string query = Query(dir);
            Assert.StartsWith(string.Format(StringTable.GetString308(), 8443), query);
            // The trailing space makes the whole hash match, not just the start of a longer
            // string.
            Assert.Contains(StringTable.GetString310() + server.GetCertHashString() + " ", query);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OneArgumentUnbindsThePortAndRemovesTheCertificates()
        {
            string dir = Stage(), output;
            // The first run without arguments creates the certificate and the binding; the remove
            // run must then undo both.
            Run(dir, "CertBinding.exe", out output);

            Assert.Equal(0, Run(dir, "CertBinding.exe remove", out output));

            Assert.Equal("", Query(dir));
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "store", "certs", "My")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SettingsAreSavedToTheGatewaysConfigAndReadBack()
        {
            // AppSettings finds the file beside its own assembly, so the config is written there
            // before GetInstance rather than into a staged folder.
            string file = Path.Combine(Path.GetDirectoryName(typeof(AppSettings).Assembly.Location), "Gateway.exe.config");
            File.WriteAllText(file, Config);
            AppSettings settings = AppSettings.GetInstance();
            settings.SetHostName("gate.local");
            settings.SetPort(8444);
            settings.SetDefaultAddress("server.local");
            settings.SetAdminPort(8026);
            settings.SetMaxConnections(600);
            settings.SetLogPath("log");
            settings.SetLogFileName("gate.log");
            settings.SetEnabled(true);
            settings.SetSiteDirectory("www");
            settings.SetRootDirectory("img");
            settings.SetPassword("s3cret word");
            settings.SetServiceInstalled(true);
            settings.SetErrorLogFile("log/error.log");
            settings.SetAccessLogFile("log/access.log");
            settings.SetHostList(new List<string> { "127.0.0.1", "::1" });
            settings.SaveDocument();

            XmlDocument saved = new XmlDocument();
            saved.Load(file);
            // The password is stored encrypted, so it is checked by decrypting it with
            // Crypto("Gateway") rather than by comparing it with fixed ciphertext.
            string password = saved.SelectSingleNode("/configuration/appSettings/add[@key='OperatorPassword']/@value").Value;
            Assert.Equal("s3cret word", new Crypto("Gateway").Decrypt(password));
            // Saving a host list must also declare the allowedHosts section; the two hosts become
            // two add elements.
            Assert.NotNull(saved.SelectSingleNode("/configuration/configSections/section[@name='allowedHosts']"));
            Assert.Equal(2, saved.SelectNodes("/configuration/allowedHosts/add").Count);
            Assert.Equal(new[] { "gate.local", "8444", "server.local", "8026", "600", "log", "gate.log", "www", "img", "s3cret word", "log/error.log", "log/access.log" },
                new[] { settings.GetHostName(), settings.GetPort().ToString(), settings.GetDefaultAddress(), settings.GetAdminPort().ToString(),
                    settings.GetMaxConnections().ToString(), settings.GetLogPath(), settings.GetLogFileName(), settings.GetSiteDirectory(),
                    settings.GetRootDirectory(), settings.GetPassword(), settings.GetErrorLogFile(), settings.GetAccessLogFile() });
            Assert.True(settings.IsEnabled() && settings.IsServiceInstalled());
            // A setter takes effect at once, with no SaveDocument needed before the getter reads
            // it back.
            settings.SetServiceInstalled(false);
            Assert.False(settings.IsServiceInstalled());
            Assert.Equal(new[] { "127.0.0.1", "::1" }, settings.GetHostList());
        }
    }
}
