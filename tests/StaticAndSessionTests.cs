/*
 * Starts gateways with edited configuration and checks what each path serves: files from the
 * gateway folder, images from the Images table, and files under mobile only when a session exists.
 * The same tests cover the allowedHosts filter and the session timeout. Each test builds its own
 * GatewayHost with a configuration callback, so no setting carries over to another test. Hosts and
 * Setting edit the XML passed to that callback, and Until paces the timeout test against a single
 * stopwatch.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Xunit;
using static Tests.GatewayHost;

namespace Tests
{
    // Static files, images and mobile files, the address filter and session expiry of a running gateway.
    public class StaticAndSessionTests
    {
        static void Hosts(XmlDocument config, params string[] addresses)
        {
            // SelectSingleNode returns null if the configuration has no allowedHosts element, and
            // AppendChild would then throw. Each address becomes its own add element with a value
            // attribute.
            XmlNode hosts = config.SelectSingleNode("/configuration/allowedHosts");
            foreach (string address in addresses)
            {
                XmlElement add = config.CreateElement("add");
                add.SetAttribute("value", address);
                hosts.AppendChild(add);
            }
        }

        static HttpStatusCode Get(GatewayHost gateway, string path, out string body)
        {
            return gateway.Send("GET", path, null, out body).StatusCode;
        }

        static void Until(Stopwatch watch, double seconds)
        {
            // Sleeps only for the time left until the stopwatch reaches the given seconds;
            // Math.Max keeps the span from going negative when that moment has already passed,
            // which Thread.Sleep would reject.
            Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, seconds - watch.Elapsed.TotalSeconds)));
        }

        [Fact]
        public void FilesComeFromTheHtmlFolderImagesFromTheDatabaseAndMobileFilesOnlyWithASession()
        {
            // Both loopback forms are allowed, so the test's own requests pass the filter
            // whichever address the client uses.
            using (GatewayHost gateway = new GatewayHost(config => Hosts(config, "127.0.0.1", "::1")))
            {
                Directory.CreateDirectory(Path.Combine(gateway.Dir, "mobile"));
                File.WriteAllText(Path.Combine(gateway.Dir, "mobile", "app.js"), "var app = 1;");
                File.WriteAllText(Path.Combine(gateway.Dir, "mobile", "app.css"), "p {}");
                // The image row is set to five known bytes so that the served length can be
                // checked as 5.
                CommandTests.Db(gateway, "UPDATE Images SET Data = X'0102030405' WHERE ImageName = 'ground-floor.png'");
                string body;

                Assert.Equal(HttpStatusCode.OK, Get(gateway, "/", out body));
                Assert.Contains("/net2html/logon.html", body);
                Assert.Equal(HttpStatusCode.NotFound, Get(gateway, "/missing.css", out body));
                Assert.Contains("/missing.css", body);
                // Before log-on, both the mobile file and the image answer 404, as if they were
                // absent.
                Assert.Equal(HttpStatusCode.NotFound, Get(gateway, "/mobile/app.js", out body));
                Assert.Equal(HttpStatusCode.NotFound, Get(gateway, "/net2images/ground-floor.png", out body));

                gateway.Logon("Reception", "desk");
                Assert.Equal(HttpStatusCode.OK, Get(gateway, "/mobile/app.js", out body));
                Assert.Equal("var app = 1;", body);
                // Even with a session, app.css is not served although it exists; only app.js is.
                Assert.Equal(HttpStatusCode.NotFound, Get(gateway, "/mobile/app.css", out body));
                HttpWebResponse image = gateway.Send("GET", "/net2images/ground-floor.png", null, out body);
                Assert.Equal(HttpStatusCode.OK, image.StatusCode);
                Assert.Equal(5, image.ContentLength);
            }
        }

        [Fact]
        public void AnAddressOutsideTheHostListIsRefused()
        {
            using (GatewayHost gateway = new GatewayHost(config => Hosts(config, "127.0.0.2")))
            {
                string body;
                Assert.Equal(HttpStatusCode.Forbidden, Get(gateway, "/", out body));
                Assert.Contains("is not allowed", body);
                Assert.Equal(HttpStatusCode.Forbidden, gateway.Send("POST", "/", "command=net2.getoperators&target=t", out body).StatusCode);
            }
        }

        [Fact]
        public void SessionsExpireAfterTheTimeoutLogOffClearsTheCookieAndThePolledDevicesLeaveTheExpiry()
        {
            // The timeout is 8 seconds, as the timings below assume.
            using (GatewayHost gateway = new GatewayHost(config => GatewayHost.Setting(config, "SessionTimeout", "8")))
            {
                Uri site = new Uri(gateway.Url("/"));
                gateway.Logon("Reception", "desk");
                Assert.NotNull(gateway.Cookies.GetCookies(site)["sethro"]);
                gateway.Command("crc.logoff");
                Assert.Null(gateway.Cookies.GetCookies(site)["sethro"]);

                // Polling the devices does not keep the session.
                gateway.Logon("Reception", "desk");
                Stopwatch watch = Stopwatch.StartNew();
                Thread.Sleep(3000);
                // At 3 s the session still holds, so the poll returns no error code.
                Assert.Null(Code(gateway.Command("net2.getdevices")));
                Until(watch, 8.5);
                // At 8.5 s the session has expired in spite of the poll at 3 s, so getdevices now
                // answers with code 102.
                Assert.Equal(102, Code(gateway.Command("net2.getdevices")));

                // Any other request does.
                gateway.Logon("Reception", "desk");
                watch.Restart();
                Thread.Sleep(4000);
                Assert.Null(Code(gateway.Command("net2.getdepartments")));
                Until(watch, 9.5);
                // The request at 4 s restarted the 8-second timeout, so at 9.5 s the session still
                // holds, and it lasts until about 12 s.
                Assert.Null(Code(gateway.Command("net2.getdepartments")));
            }
        }
    }
}
