/*
 * Drives the gateway's /net2html pages over HTTP as a browser would, using GET to open a page and
 * POST to submit a form, and compares the HTML with the rows the seeded database holds. PageSite
 * keeps one GatewayHost for the whole class through IClassFixture, so every test shares its cookie
 * jar and session, and each test logs on first through LogOn. Several tests read or change tables
 * directly with CommandTests.Db to show that a page's confirm step, and not its first submit,
 * writes the change. EvaluationPageTests runs its own gateway instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests
{
    // One gateway for the page tests of a class; each test logs on through the log-on page itself.
    public sealed class PageSite : IDisposable
    {
        /// <summary>
        /// xUnit creates the fixture once before the first test of the class and disposes it after
        /// the last, so this host and its cookies outlive each test.
        /// </summary>
        internal readonly GatewayHost Gateway = new GatewayHost();

        public void Dispose()
        {
            Gateway.Dispose();
        }
    }

    // The HTML pages under /net2html, opened and submitted as a browser does, checked against the seeded database.
    public class PageTests : IClassFixture<PageSite>
    {
        readonly GatewayHost gateway;

        public PageTests(PageSite site)
        {
            gateway = site.Gateway;
        }

        // The page's status and body; the Location header of a redirect in location.
        HttpStatusCode Open(string page, string form, out string body, out string location)
        {
            // A null form means GET; any other form, even an empty string, means POST with that
            // body, which is how the list pages are asked to show their tables.
            HttpWebResponse response = gateway.Send(form == null ? "GET" : "POST", "/net2html/" + page, form, out body);
            location = response.Headers["Location"];
            return response.StatusCode;
        }

        string Page(string page, string form = null)
        {
            string body, location;
            // Only a 200 passes, so a redirect or an error fails the calling test at this point.
            Assert.Equal(HttpStatusCode.OK, Open(page, form, out body, out location));
            return body;
        }

        string LogOn(string name = "Reception", string password = "desk")
        {
            string body, location;
            // Name and password go into the body unencoded, so they must not contain & or =. A
            // correct log-on answers 302 Found, and the Location header is the page the browser
            // would open next.
            Assert.Equal(HttpStatusCode.Found, Open("logon.html", "p1=" + name + "&p2=" + password, out body, out location));
            return location;
        }

        static double Seconds(Stopwatch watch)
        {
            return watch.Elapsed.TotalSeconds;
        }

        [Fact]
        public void LogOnListsTheOperatorsAndLogsOnToTheMenuOfTheUsersPages()
        {
            string logon = Page("logon.html");
            Assert.Contains(">Engineer (1)</option>", logon);
            Assert.Contains("<input type=\"password\" name=\"p2\">", logon);
            Assert.EndsWith("menu.html", LogOn());
            // The session cookie sethro is now in the shared jar, and it goes with every later
            // request of any test in this class.
            Assert.NotNull(gateway.Cookies.GetCookies(new Uri(gateway.Url("/")))["sethro"]);
            string menu = Page("menu.html");
            foreach (string page in new[] { "accesslevels", "doors", "ioboards", "events", "presence", "timezones", "departments" })
                Assert.Contains("<a href=\"" + page + ".html\">", menu);
        }

        [Fact]
        public void AFailedLogOnWaitsThenShowsTheNotFoundPage()
        {
            string body, location;
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal(HttpStatusCode.Found, Open("logon.html", "p1=Reception&p2=wrong", out body, out location));
            // The limit of 2.9 instead of 3 leaves slack for timing while still showing that the
            // refused log-on was held back for close to three seconds.
            Assert.True(Seconds(watch) >= 2.9);
            Assert.EndsWith("version.html", location);
            Assert.Contains("<h1>Not found</h1>", Page("version.html"));
        }

        [Fact]
        public void LogOffAsksThenEndsTheSessionAndPagesWithoutOneRedirectToLogOnAfterAWait()
        {
            LogOn();
            string confirm = Page("logoff.html");
            Assert.Contains("<form method=\"post\" action=\"logoff.html\">", confirm);
            Assert.Contains("<a href=\"menu.html\">No</a>", confirm);
            string body, location;
            // The post carries both the button name and confirm=1, which is the second step after
            // the confirm page; the session ends and the answer redirects to logon.html.
            Assert.Equal(HttpStatusCode.Found, Open("logoff.html", "logoff.html=1&confirm=1", out body, out location));
            Assert.EndsWith("logon.html", location);
            Stopwatch watch = Stopwatch.StartNew();
            // With no session left, the page is not served: the answer is delayed like a failed
            // log-on and then redirects to the log-on page.
            Assert.Equal(HttpStatusCode.Found, Open("departments.html", null, out body, out location));
            Assert.True(Seconds(watch) >= 2.9);
            Assert.EndsWith("/net2html/logon.html", location);
        }

        [Fact]
        public void EventsOfferTheLastDayAndFilterByDateDoorAndUser()
        {
            LogOn();
            string form = Page("events.html");
            // The date field defaults to yesterday in local time as yyyy-MM-dd, which matches what
            // DateTime.Now.AddDays(-1) computes here.
            Assert.Contains("name=\"p1\" value=\"" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), form);
            Assert.Contains("<option value=\"3\">Yard gate</option>", form);
            Assert.Contains("<option value=\"4\">Holm, Greta</option>", form);
            // p1 is the start date and time with + standing for the space, p2=1 picks the Front
            // door, and the empty p3 means no user filter, so only Front door rows may appear.
            string report = Page("events.html", "p1=2024-05-02+08:00:00&p2=1&p3=");
            Assert.Contains("<td>Front door</td><td>Dunn, Carl</td><td>4</td>", report);
            Assert.Contains("<td>Front door</td><td>Dunn, Carl</td><td>2</td>", report);
            Assert.DoesNotContain("<td>Berg, Anna</td>", report);
            Assert.DoesNotContain("<td>Workshop door</td>", report);
        }

        [Fact]
        public void PresenceShowsWhoCameInAndWentOut()
        {
            LogOn();
            Assert.DoesNotContain("<table", Page("presence.html"));
            // Without show=1 the page holds only its form; p1=all together with show=1 produces
            // the table rows.
            string shown = Page("presence.html?p1=all&show=1");
            Assert.Contains("<td>1</td><td>Anna</td><td>Berg</td><td>Office</td><td>1</td><td>Front door</td>", shown);
            Assert.Contains("<td>3</td><td>Erik</td><td>Falk</td><td>Workshop</td><td>3</td><td>Workshop door</td>", shown);
        }

        [Fact]
        public void DoorsListTheDoorsWithLinksToEachDoor()
        {
            LogOn();
            Assert.DoesNotContain("<table", Page("doors.html"));
            // An empty-body POST asks for the list, while the GET above returns only the form.
            string doors = Page("doors.html", "");
            Assert.Contains("<a href=\"door.html?p1=3\">Yard gate</a>", doors);
            Assert.Contains("<td>1002</td><td><a href=\"door.html?p1=2\">Workshop door</a></td>", doors);
        }

        [Fact]
        public void ADoorOpensClosesAndGoesNormalEachAfterItsConfirmAndSilencesItsAlarms()
        {
            LogOn();
            string door = Page("door.html?p1=3");
            Assert.Contains("<h1>Yard gate</h1>", door);
            Assert.Contains("name=\"silence\"", door);
            // Each pair holds the form button and the value its command stores; for example, close
            // is expected as 2 in both DeviceCommands.Value and Doors.OpenTime.
            foreach (string[] mode in new[] { new[] { "open", "1" }, new[] { "close", "2" }, new[] { "normal", "0" } })
            {
                string confirm = Page("door.html", "p1=3&" + mode[0] + "=1");
                Assert.Contains("<input type=\"hidden\" name=\"p1\" value=\"3\">", confirm);
                Assert.Contains("<input type=\"hidden\" name=\"" + mode[0] + "\" value=\"1\">", confirm);
                // No command with this value may exist before the confirm, so the first submit
                // only shows the confirm page, with the door and the button carried in hidden
                // fields.
                Assert.Equal("0", CommandTests.Db(gateway, "SELECT COUNT(*) FROM DeviceCommands WHERE Device = 'Door' AND Value = @p0", mode[1]));
                Assert.Contains("<h1>Yard gate</h1>", Page("door.html", "p1=3&" + mode[0] + "=1&confirm=1"));
                Assert.Equal(mode[1], CommandTests.Db(gateway, "SELECT OpenTime FROM Doors WHERE DoorID = 3"));
            }
            // This count is taken after the loop, so it covers all three confirmed commands.
            Assert.Equal("2", CommandTests.Db(gateway, "SELECT COUNT(*) FROM Events WHERE EventType = 20 AND DoorID = 3"));
            Assert.Equal("False", CommandTests.Db(gateway, "SELECT Silenced FROM Events WHERE EventID = 6"));
            // Silencing has no confirm step: a single post flips Silenced of event 6 from False to
            // True.
            Page("door.html", "p1=3&silence=1");
            Assert.Equal("True", CommandTests.Db(gateway, "SELECT Silenced FROM Events WHERE EventID = 6"));
        }

        [Fact]
        public void IoBoardsListTheBoardsWithLinksToTheirRelays()
        {
            LogOn();
            Assert.DoesNotContain("<table", Page("ioboards.html"));
            // In the link the query separator is HTML-escaped as &amp; and the space in the board
            // name is encoded as +.
            Assert.Contains("<a href=\"relays.html?p1=1&amp;p2=Plant+room+board\">Plant room board</a></td><td>1</td><td>True</td>", Page("ioboards.html", ""));
        }

        [Fact]
        public void ARelaySwitchesAfterItsConfirm()
        {
            LogOn();
            string relays = Page("relays.html?p1=1&p2=Plant+room+board");
            Assert.Contains("<td>Fire panel</td><td>False</td><td>1</td><td>Siren</td><td>False</td><td>0</td>", relays);
            Assert.Contains("<button type=\"submit\" name=\"switch0\" value=\"1\">Switch on</button>", relays);
            // Form fields are numbered by slot: slot 0 carries board 1, the board name, the relay
            // name, relay index 0, its current state and the switch button.
            string fields = "board0=1&name0=Plant+room+board&relayname0=Siren&relay0=0&on0=true&switch0=1";
            string confirm = Page("relays.html", fields);
            Assert.Contains("<input type=\"hidden\" name=\"switch0\" value=\"1\">", confirm);
            // The first post only asks for confirmation, so the relay is still recorded as off.
            Assert.Equal("False", CommandTests.Db(gateway, "SELECT OutputActive FROM IoBoardOutputs WHERE RelayIndex = 0"));
            Assert.Contains("<td>Siren</td><td>True</td>", Page("relays.html", fields + "&confirm=1"));
            Assert.Equal("True", CommandTests.Db(gateway, "SELECT OutputActive FROM IoBoardOutputs WHERE RelayIndex = 0"));
            // The confirm step names the form's slot, not the relay it switches.
            Assert.Contains("<input type=\"hidden\" name=\"switch0\" value=\"1\">",
                Page("relays.html", "board0=1&name0=Plant+room+board&relayname0=Yard+lights&relay0=1&on0=false&switch0=1"));
        }

        [Fact]
        public void TimeZonesListTheirSlotsAndOneZoneShowsItsOwn()
        {
            LogOn();
            string zones = Page("timezones.html");
            Assert.Contains("<a href=\"timezone.html?p1=2\">Working hours</a>", zones);
            // Each slot is shown as start-end followed by a bracketed value, and every slot ends
            // with a space, including the last.
            Assert.Contains("<td>08:00-12:30 (31) 13:00-18:00 (31) </td>", zones);
            string zone = Page("timezone.html?p1=2");
            Assert.Contains("<h1>Working hours</h1>", zone);
            Assert.Contains("<td>3</td><td>2</td><td>13:00:00</td><td>18:00:00</td><td>31</td>", zone);
        }

        [Fact]
        public void AccessLevelsLinkToTheirDoorsAndTimeZones()
        {
            LogOn();
            Assert.Contains("<td>2</td><td><a href=\"accesslevel.html?p1=2\">Front door, working hours</a></td>", Page("accesslevels.html"));
            string level = Page("accesslevel.html?p1=2");
            Assert.Contains("<h1>Front door, working hours</h1>", level);
            Assert.Contains("<a href=\"door.html?p1=1\">Front door</a></td><td>2</td><td>Working hours</td>", level);
        }

        [Fact]
        public void DepartmentsListTheirUsersAndEachUsersRecord()
        {
            LogOn();
            Assert.Contains("<a href=\"department.html?p1=2\">Workshop</a>", Page("departments.html"));
            string department = Page("department.html?p1=2");
            Assert.Contains("<h1>Workshop</h1>", department);
            Assert.Contains("<td>3</td><td>Erik</td><td></td><td><a href=\"user.html?p1=3\">Falk</a></td>", department);
            Assert.Contains("<a href=\"user.html?p1=4\">Holm</a>", department);
            string user = Page("user.html?p1=2");
            Assert.Contains("<h1>Carl Dunn</h1>", user);
            Assert.Contains("<th>Notes</th><td>Part time</td>", user);
        }

        [Fact]
        public void AUsersRecordShowsWhatTheDatabaseHoldsEscapedInAPageThatDeclaresUtf8()
        {
            LogOn();
            // Db binds the extra arguments to @p0 and @p1, so the accented name and the note with
            // <, >, & and quotes reach the table unchanged and only the page escapes them.
            CommandTests.Db(gateway, "INSERT INTO Users (UserID, FirstName, Surname, DepartmentID, ActivationDate, ExpiryDate, Notes) " +
                "VALUES (90, @p0, 'Berg', 2, '2024-01-01 00:00:00', '2030-12-31 00:00:00', @p1)", "\u00c5sa", "Key <safe> & \"code\"");
            string user = Page("user.html?p1=90");
            Assert.Contains("<meta charset=\"utf-8\">", user);
            // U+00C5 is 197 in decimal, so the page writes that letter as a numeric character
            // reference even though it declares utf-8.
            Assert.Contains("<h1>&#197;sa Berg</h1>", user);
            Assert.Contains("<th>Notes</th><td>Key &lt;safe&gt; &amp; &quot;code&quot;</td>", user);
        }

        [Fact]
        public void APostFromAnotherAddressThanTheLogOnsIsRefused()
        {
            LogOn();
            // The cookie value is copied by hand because the raw socket request below does not use
            // the host's cookie jar.
            string hash = gateway.Cookies.GetCookies(new Uri(gateway.Url("/")))["sethro"].Value;
            // The same machine through another address of the loopback range.
            using (TcpClient client = new TcpClient(new IPEndPoint(new IPAddress(new byte[] { 127, 0, 0, 2 }), 0)))
            {
                client.Connect(IPAddress.Loopback, gateway.Port);
                // An HTTP/1.0 request lets the server close the connection after answering, and
                // that close is what lets ReadToEnd below return.
                byte[] request = Encoding.ASCII.GetBytes("POST /net2html/doors.html HTTP/1.0\r\nHost: localhost:" + gateway.Port +
                    "\r\nCookie: sethro=" + hash + "\r\nContent-Length: 0\r\n\r\n");
                client.GetStream().Write(request, 0, request.Length);
                string answer = new StreamReader(client.GetStream()).ReadToEnd();
                Assert.StartsWith("HTTP/1.1 403", answer);
                Assert.Contains("403 Forbidden: Request from another client address", answer);
            }
        }

        [Fact]
        public void APageBeyondTheOperatorsRightsShowsWhyAndAFailingOneAnswers500()
        {
            LogOn("Engineer", "secret");
            Assert.Contains("<li>doors.html (disabled)</li>", Page("menu.html"));
            Assert.Contains("<p>You may not view doors.</p>", Page("doors.html"));
            string body, location;
            // Department 99 makes the page fail; the answer is a bare body with exactly this text
            // and not an HTML page.
            Assert.Equal(HttpStatusCode.InternalServerError, Open("department.html?p1=99", null, out body, out location));
            Assert.Equal("500 Internal server error", body);
        }
    }

    /// <summary>
    /// This class has no PageSite, because its test needs its own gateway started in a chosen time
    /// zone with a prepared evaluation file.
    /// </summary>
    public class EvaluationPageTests
    {
        [Fact]
        public void PagesAreRefusedOnceTheEvaluationPeriodIsOver()
        {
            using (GatewayHost gateway = new GatewayHost(start: false))
            {
                // The evaluation counts within a day, so the gateway runs in a time zone where it is noon, and
                // the evaluation file (in the gateway's TMPDIR) says 3 h 1 min of it have gone.
                int offset = 12 - DateTime.UtcNow.Hour;
                // 3.0167 h is 10,860,120 ms, a little over 3 h 1 min, and BitConverter writes it
                // as the eight bytes of a double.
                File.WriteAllBytes(Path.Combine(gateway.Dir, "gateway-evaluation.dat"), BitConverter.GetBytes(3.0167 * 3600000));
                // The offset makes local time noon. At 09 UTC the offset is 3 and the zone is
                // Etc/GMT-3, and because tz names of this kind have an inverted sign, that zone is
                // UTC+3. At 20 UTC the offset is -8 and the zone is Etc/GMT+8, which is UTC-8.
                Process process = gateway.Start("-console", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
                try
                {
                    gateway.WaitForPort();
                    string body;
                    Assert.Equal(HttpStatusCode.Forbidden, gateway.Send("GET", "/net2html/logon.html", null, out body).StatusCode);
                    Assert.Contains("the evaluation period of 3:00:00 is over", body);
                }
                finally
                {
                    // Console mode stops on q, and the 20-second limit keeps a gateway that fails
                    // to stop from holding up the run.
                    process.StandardInput.Write("q");
                    process.WaitForExit(20000);
                }
            }
        }
    }
}
