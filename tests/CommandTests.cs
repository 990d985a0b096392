/*
 * Posts JSON commands to a gateway started for each test with a freshly seeded database, and
 * checks both the answers and the rows those commands change. Each test holds its GatewayHost in a
 * using block, so the process, folder and database are removed when the test ends, and most tests
 * log on as Reception with the password desk first. Answers are read with Rows (the first table)
 * and Code (the Code of its first row: 0 on success, other numbers for particular refusals). Db
 * reads the database file directly to check effects or to insert data. Every expected value comes
 * from the seed data: three operators, four users, three doors and six events, among others.
 */
using System;
using System.Linq;
using System.Threading;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.GatewayHost;

namespace Tests
{
    // The gateway's JSON commands posted to a running gateway, checked against its database.
    public class CommandTests
    {
        // One value read from (or a statement run on) the gateway's database.
        internal static string Db(GatewayHost gateway, string sql, params object[] values)
        {
            // Each call opens its own connection to the same database file the running gateway
            // uses, so writes made here can be seen by the gateway.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + gateway.Database))
            {
                connection.Open();
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                {
                    // Values are bound by position as @p0, @p1 and so on; for example, Db(gateway,
                    // "... WHERE UserID = @p0", id) binds id to @p0.
                    for (int i = 0; i < values.Length; i++)
                        command.Parameters.AddWithValue("@p" + i, values[i]);
                    // ExecuteScalar gives the first column of the first row, and Convert.ToString
                    // turns a null or DBNull result into "", so an INSERT returns "" and COUNT(*)
                    // returns text such as "2".
                    return Convert.ToString(command.ExecuteScalar());
                }
            }
        }

        static string[] Column(JArray rows, string name)
        {
            // The string cast yields null for a null value, as the unnamed input shows, and turns
            // numbers and booleans into text such as "6" or "False".
            return rows.Select(row => (string)row[name]).ToArray();
        }

        [Fact]
        public void LogOnPicksTheIdWhosePasswordFitsLogOffEndsTheSessionAndThreeFailuresBlockTheAddress()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                // The seed has two operators named Reception, so the name alone cannot choose one;
                // the password decides.
                Assert.Equal(new[] { "Engineer", "Reception", "Reception" }, Column(GatewayHost.Rows(gateway.Command("net2.getoperators")), "Name"));

                // The second operator named Reception, level 20: may create users, not departments.
                Assert.Equal(0, Code(gateway.Logon("Reception", "night")));
                // A successful log on sets the sethro cookie as well as returning the session
                // value that Logon stores.
                Assert.NotNull(gateway.Cookies.GetCookies(new Uri(gateway.Url("/")))["sethro"]);
                // Right 19 is granted and right 23 is not; the department command is refused with
                // 107 and the department count stays at the seeded 2.
                int[] rights = GatewayHost.Rows(gateway.Command("crc.getuserrights")).Select(row => (int)row["Right"]).ToArray();
                Assert.Contains(19, rights);
                Assert.DoesNotContain(23, rights);
                Assert.Equal(107, Code(gateway.Command("net2.createdepartment", "Stores")));
                Assert.Equal("2", Db(gateway, "SELECT COUNT(*) FROM Departments"));

                // After log off, a command that needs a session is answered with 102.
                Assert.Equal(0, Code(gateway.Command("crc.logoff")));
                Assert.Equal(102, Code(gateway.Command("net2.getdepartments")));

                // Three wrong passwords each get 103. After that even the correct password and an
                // unrelated command get 103, so the block applies to the address and not only to
                // log on.
                for (int i = 0; i < 3; i++)
                    Assert.Equal(103, Code(gateway.Command("crc.logon", "Engineer", "wrong")));
                Assert.Equal(103, Code(gateway.Command("crc.logon", "Engineer", "secret")));
                Assert.Equal(103, Code(gateway.Command("net2.getoperators")));
            }
        }

        [Fact]
        public void UsersAreListedCreatedWithAFreePinModifiedAndDeleted()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                // With no argument all four users are listed; with "Berg" only Anna is returned.
                Assert.Equal(4, GatewayHost.Rows(gateway.Command("net2.getusers")).Count);
                Assert.Equal(new[] { "Anna" }, Column(GatewayHost.Rows(gateway.Command("net2.getusers", "Berg")), "FirstName"));

                // The values are positional and user[9] is the PIN; "1234" already belongs to a
                // seeded user, so the first create is refused.
                string[] user = { "2", "1", "false", "true", "Ivan", "", "Lund", "0100 300", "12", "1234", "2024-06-01", "true", "", "2031-01-01", "Temp" };
                JObject taken = gateway.Command("net2.createuser", user);
                Assert.Equal(1043, Code(taken));
                // The refusal returns the PIN that clashed as the Message of Table2's first row.
                Assert.Equal("1234", (string)taken["Table2"][0]["Message"]);
                user[9] = "9999";
                Assert.Equal(0, Code(gateway.Command("net2.createuser", user)));
                // The new row is found by values the create must have stored, which also checks
                // that they were saved.
                string id = Db(gateway, "SELECT UserID FROM Users WHERE Surname = 'Lund' AND PIN = '9999' AND AccessLevelID = 2 AND Notes = 'Temp'");

                // PIN 2345 is taken, so the change is refused with 1043; 8888 is free, so the
                // change is accepted.
                Assert.Equal(1043, Code(gateway.Command("net2.modifyuser", id, "1", "2", "true", "false", "Ivan", "K", "Lund", "", "", "2345", "2024-06-01", "true", "", "2032-01-01", "")));
                Assert.Equal(0, Code(gateway.Command("net2.modifyuser", id, "1", "2", "true", "false", "Ivan", "K", "Lund", "", "", "8888", "2024-06-01", "true", "", "2032-01-01", "")));
                // Notes keeps 'Temp' from the create although the modify sends an empty last
                // value.
                Assert.Equal("K|8888|1|2|Temp", Db(gateway, "SELECT MiddleName || '|' || PIN || '|' || AccessLevelID || '|' || DepartmentID || '|' || Notes FROM Users WHERE UserID = @p0", id));

                Assert.Equal(0, Code(gateway.Command("net2.deleteuser", id)));
                // Delete keeps the row but sets Active and AccessLevelID to 0, empties the PIN and
                // clears the department; the row is not removed.
                Assert.Equal("0|0||0", Db(gateway, "SELECT Active || '|' || AccessLevelID || '|' || PIN || '|' || DepartmentID FROM Users WHERE UserID = @p0", id));
            }
        }

        [Fact]
        public void CardsAndVehicleRegistrationsAreListedCreatedModifiedAndDeleted()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                // User 3 has a card and a vehicle registration; the registration is listed among
                // the cards as CardType 7, which is the entry at index 7 of getcardtypes.
                JArray cards = GatewayHost.Rows(gateway.Command("net2.getcards", "3"));
                Assert.Equal(new[] { "100003", "AB12 CDE" }, Column(cards, "CardNumber"));
                Assert.Equal(7, (int)cards[1]["CardType"]);
                Assert.Equal("Vehicle registration", (string)GatewayHost.Rows(gateway.Command("net2.getcardtypes"))[7]["Name"]);

                // createcard takes number, user and type; card 555 is stored for user 1 with type
                // 2 and is active.
                Assert.Equal(0, Code(gateway.Command("net2.createcard", "555", "1", "2")));
                Assert.Equal("1|2|1", Db(gateway, "SELECT UserID || '|' || CardType || '|' || Active FROM Cards WHERE CardNumber = 555"));
                // 100002 is already issued, so the create is refused with 1013 and the clashing
                // number appears in the Format text.
                JObject given = gateway.Command("net2.createcard", "100002", "1", "0");
                Assert.Equal(1013, Code(given));
                Assert.Contains("100002", (string)given["Table1"][0]["Format"]);
                // Type 7 is stored in VehicleRegistrations rather than in Cards; a registration
                // already on file gets the same 1013 as a card.
                Assert.Equal(0, Code(gateway.Command("net2.createcard", "XY99 ZZZ", "2", "7")));
                Assert.Equal("2", Db(gateway, "SELECT UserID FROM VehicleRegistrations WHERE Registration = 'XY99 ZZZ'"));
                Assert.Equal(1013, Code(gateway.Command("net2.createcard", "AB12 CDE", "2", "7")));

                // modifycard takes number, type, user and active, in a different order from
                // createcard: "3", "4" gives type 3 and user 4, read back as "4|3|0".
                Assert.Equal(0, Code(gateway.Command("net2.modifycard", "555", "3", "4", "false")));
                Assert.Equal("4|3|0", Db(gateway, "SELECT UserID || '|' || CardType || '|' || Active FROM Cards WHERE CardNumber = 555"));
                // A vehicle registration cannot be changed this way and gets 104.
                Assert.Equal(104, Code(gateway.Command("net2.modifycard", "XY99 ZZZ", "7", "2", "false")));

                Assert.Equal(0, Code(gateway.Command("net2.deletecard", "555")));
                Assert.Equal(0, Code(gateway.Command("net2.deletecard", "XY99 ZZZ")));
                Assert.Equal("0", Db(gateway, "SELECT (SELECT COUNT(*) FROM Cards WHERE CardNumber = 555) + (SELECT COUNT(*) FROM VehicleRegistrations WHERE UserID = 2)"));
                // A second delete of the same card finds nothing and gets 1012.
                Assert.Equal(1012, Code(gateway.Command("net2.deletecard", "555")));
            }
        }

        [Fact]
        public void DepartmentsAreListedCreatedRenamedAndDeleted()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                Assert.Equal(0, Code(gateway.Command("net2.createdepartment", "Stores")));
                // The id comes from the database, because the create answer is read only for its
                // code.
                string id = Db(gateway, "SELECT DepartmentID FROM Departments WHERE Name = 'Stores'");
                Assert.Equal(0, Code(gateway.Command("net2.modifydepartment", id, "Goods in")));
                // The list comes back in name order, with the renamed department first.
                Assert.Equal(new[] { "Goods in", "Office", "Workshop" }, Column(GatewayHost.Rows(gateway.Command("net2.getdepartments")), "Name"));
                Assert.Equal(0, Code(gateway.Command("net2.deletedepartment", id)));
                // Deleting an id that is already gone gets 1022.
                Assert.Equal(1022, Code(gateway.Command("net2.deletedepartment", id)));
                Assert.Equal(2, GatewayHost.Rows(gateway.Command("net2.getdepartments")).Count);
            }
        }

        [Fact]
        public void AccessLevelsAreMadeFromDoorAndTimeZonePairsAndNotDeletedWhileGiven()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                Assert.Equal(new[] { "All doors, always", "Front door, working hours" }, Column(GatewayHost.Rows(gateway.Command("net2.getaccesslevels")), "Name"));
                // Level 1's details list one row per door, here all three doors.
                Assert.Equal(new[] { "Front door", "Workshop door", "Yard gate" }, Column(GatewayHost.Rows(gateway.Command("net2.getaccessleveldetail", "1")), "DoorName"));

                // Each detail must be a "door,timezone" pair; "3;1" cannot be parsed that way and
                // is refused with 100.
                Assert.Equal(100, Code(gateway.Command("net2.createaccesslevel", "Yard", "3;1")));
                // Two pairs give two detail rows; ordered by door they read "1:2,3:1", that is
                // door 1 with zone 2 and door 3 with zone 1.
                Assert.Equal(0, Code(gateway.Command("net2.createaccesslevel", "Yard", "3,1", "1,2")));
                string id = Db(gateway, "SELECT AccessLevelID FROM AccessLevels WHERE Name = 'Yard'");
                Assert.Equal("1:2,3:1", Db(gateway, "SELECT group_concat(DoorID || ':' || TimezoneID) FROM (SELECT * FROM AccessLevelDetails WHERE AccessLevelID = @p0 ORDER BY DoorID)", id));

                // The modify replaces every pair rather than adding to them, so only door 3, Yard
                // gate, is left.
                Assert.Equal(0, Code(gateway.Command("net2.modifyaccesslevel", id, "Yard only", "3,2")));
                Assert.Equal(new[] { "Yard gate" }, Column(GatewayHost.Rows(gateway.Command("net2.getaccessleveldetail", id)), "DoorName"));
                Assert.Equal("Yard only", Db(gateway, "SELECT Name FROM AccessLevels WHERE AccessLevelID = @p0", id));

                // Level 1 is in use and is refused with 1003; the new level is deleted together
                // with its detail rows.
                Assert.Equal(1003, Code(gateway.Command("net2.deleteaccesslevel", "1")));
                Assert.Equal(0, Code(gateway.Command("net2.deleteaccesslevel", id)));
                Assert.Equal("0", Db(gateway, "SELECT COUNT(*) FROM AccessLevelDetails WHERE AccessLevelID = @p0", id));
                Assert.Equal(2, GatewayHost.Rows(gateway.Command("net2.getaccesslevels")).Count);
            }
        }

        [Fact]
        public void TimeZonesAreMadeFromSlotTriplesAndNotDeletedWhileUsed()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                JObject zones = gateway.Command("net2.gettimezones");
                // One answer carries two tables, Timezones and Timeslots, so they are read by name
                // rather than through Rows.
                Assert.Equal(new[] { "Always", "Working hours" }, Column((JArray)zones["Timezones"], "Name"));
                Assert.Equal(3, ((JArray)zones["Timeslots"]).Count);

                // Each slot is a "days,start,end" triple; a triple with no end is refused with
                // 100.
                Assert.Equal(100, Code(gateway.Command("net2.createtimezone", "Night", "127,22:00")));
                Assert.Equal(0, Code(gateway.Command("net2.createtimezone", "Night", "127,22:00,23:59", "127,00:00,06:00")));
                string id = Db(gateway, "SELECT TimezoneID FROM Timezones WHERE Name = 'Night'");
                Assert.Equal("2", Db(gateway, "SELECT COUNT(*) FROM Timeslots WHERE TimezoneID = @p0 AND Days = 127", id));

                // The modify replaces both slots with a single one, so group_concat gives just
                // "31" next to the new name.
                Assert.Equal(0, Code(gateway.Command("net2.modifytimezone", id, "Late", "31,21:00,23:00")));
                Assert.Equal("Late|31", Db(gateway, "SELECT z.Name || '|' || group_concat(s.Days) FROM Timezones z JOIN Timeslots s ON s.TimezoneID = z.TimezoneID WHERE z.TimezoneID = @p0", id));

                // Zone 2 is in use and is refused with 1033; the new zone is deleted.
                Assert.Equal(1033, Code(gateway.Command("net2.deletetimezone", "2")));
                Assert.Equal(0, Code(gateway.Command("net2.deletetimezone", id)));
                Assert.Equal(2, ((JArray)gateway.Command("net2.gettimezones")["Timezones"]).Count);
            }
        }

        [Fact]
        public void DoorsAreListedWithDetailsAndCamerasAndADoorOpenedIsRecorded()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                Assert.Equal(3, GatewayHost.Rows(gateway.Command("net2.getdevices")).Count);
                // The argument is a LIKE pattern on the door name.
                Assert.Equal(new[] { "Yard gate" }, Column(GatewayHost.Rows(gateway.Command("net2.getdevices", "Yard%")), "Name"));
                JArray details = (JArray)gateway.Command("net2.getdevicesex")["Table1"];
                // getdevicesex puts door and access level pairs in Table1; door 1 appears in both
                // seeded levels.
                Assert.Equal(new[] { "All doors, always", "Front door, working hours" }, Column(new JArray(details.Where(row => (int)row["DoorID"] == 1)), "AccessLevelName"));
                // Only doors that have a camera are listed, two of the three.
                Assert.Equal(new[] { "Front door", "Yard gate" }, Column(GatewayHost.Rows(gateway.Command("net2.getcameraurls")), "DoorName"));

                // Opening door 2 for 5 stores 5 as its OpenTime and records one event of type 20;
                // the unknown door 9 gets 100.
                Assert.Equal(0, Code(gateway.Command("net2.controldoor", "2", "5")));
                Assert.Equal("5", Db(gateway, "SELECT OpenTime FROM Doors WHERE DoorID = 2"));
                Assert.Equal("1", Db(gateway, "SELECT COUNT(*) FROM Events WHERE EventType = 20 AND DoorID = 2"));
                Assert.Equal(100, Code(gateway.Command("net2.controldoor", "9", "5")));
            }
        }

        [Fact]
        public void IoBoardsAreListedWithTheirInputsAndOutputsAndRelaysAreSet()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                Assert.Equal("Plant room board", (string)GatewayHost.Rows(gateway.Command("net2.getioboards"))[0]["Name"]);
                JObject board = gateway.Command("net2.getioboardstatus", "1", "Plant room");
                Assert.Equal("Plant room", (string)board["Table1"][0]["Name"]);
                // The board's second input has no name and is read as null.
                Assert.Equal(new[] { "Fire panel", null }, Column((JArray)board["IoBoardInputs"], "InputName"));
                Assert.Equal(new[] { "False", "True" }, Column((JArray)board["IoBoardOutputs"], "OutputActive"));

                // Each argument is an "output,state" pair; the two pairs swap the outputs from
                // False, True to True, False and queue one Relay row each.
                Assert.Equal(0, Code(gateway.Command("net2.setioboardstatus", "1", "0,1", "1,0")));
                Assert.Equal(new[] { "True", "False" }, Column((JArray)gateway.Command("net2.getioboardstatus", "1")["IoBoardOutputs"], "OutputActive"));
                Assert.Equal("2", Db(gateway, "SELECT COUNT(*) FROM DeviceCommands WHERE Device = 'Relay'"));
                // The board has only two outputs, so output 5 is refused with 1050.
                Assert.Equal(1050, Code(gateway.Command("net2.setioboardstatus", "1", "5,1")));
            }
        }

        [Fact]
        public void EventsAreSearchedNewestFirstAndAlarmsSilenced()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                // With no filters, all six events come back newest first.
                Assert.Equal(new[] { "6", "5", "4", "3", "2", "1" }, Column(GatewayHost.Rows(gateway.Command("net2.getevents")), "EventID"));
                Assert.Equal(new[] { "4", "2" }, Column(GatewayHost.Rows(gateway.Command("net2.getevents", "2", "1")), "EventID"));
                // Filters are positional; empty strings leave the earlier ones unset, and the
                // third argument keeps events at or after the given time.
                Assert.Equal(new[] { "6", "5" }, Column(GatewayHost.Rows(gateway.Command("net2.getevents", "", "", "2024-05-02 13:00")), "EventID"));
                // The fourth argument is a LIKE pattern; "12a" is not a number and is refused with
                // 100.
                Assert.Equal(new[] { "5" }, Column(GatewayHost.Rows(gateway.Command("net2.getevents", "", "", "", "Ho%")), "EventID"));
                Assert.Equal(100, Code(gateway.Command("net2.getevents", "12a")));

                Assert.Equal(0, Code(gateway.Command("net2.silencealarm", "3")));
                // Db reads the stored value through Convert.ToString, so a boolean true reads back
                // as "True".
                Assert.Equal("True", Db(gateway, "SELECT Silenced FROM Events WHERE EventID = 6"));
            }
        }

        [Fact]
        public void PresenceIsFullFirstThenOnlyWhatChanged()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                // The first call lists all four people; a second call at once returns nothing,
                // because nothing has changed since the last answer.
                JArray first = GatewayHost.Rows(gateway.Command("crc.getemployeepresence"));
                Assert.Equal(new[] { "Anna", "Carl", "Erik", "Greta" }, Column(first, "FirstName"));
                Assert.Empty(GatewayHost.Rows(gateway.Command("crc.getemployeepresence")));

                // Anna goes out; the gateway reads new events every 10 s.
                Db(gateway, "INSERT INTO Events (EventDate, EventType, DoorID, UserID) VALUES ('2024-05-03 17:00:00', 31, 1, 1)");
                JArray changed = null;
                // Up to 80 polls 500 ms apart, 40 s in all, stopping at the first non-empty
                // answer; this covers the 10 s read cycle.
                for (int i = 0; i < 80 && (changed == null || changed.Count == 0); i++)
                {
                    Thread.Sleep(500);
                    changed = GatewayHost.Rows(gateway.Command("crc.getemployeepresence"));
                }
                Assert.Equal(new[] { "Anna" }, Column(changed, "FirstName"));
                // OutTime is the time of the inserted event.
                Assert.Equal(new DateTime(2024, 5, 3, 17, 0, 0), (DateTime)changed[0]["OutTime"]);
                // "all" asks for the full list again, whatever was sent before.
                Assert.Equal(4, GatewayHost.Rows(gateway.Command("crc.getemployeepresence", "all")).Count);
            }
        }

        [Fact]
        public void SiteGraphicsAndIconsComeWithImageUrlsAndARawQueryRuns()
        {
            using (GatewayHost gateway = new GatewayHost())
            {
                gateway.Logon("Reception", "desk");
                Assert.Equal("ground-floor.png", (string)GatewayHost.Rows(gateway.Command("crc.getsitegraphics"))[0]["ImageName"]);
                JObject icons = gateway.Command("net2.getsitegraphicicons");
                // Icon image names come back as absolute URLs under /net2images/ on the gateway's
                // own port, while the site graphics keep bare file names.
                Assert.Equal(gateway.Url("/net2images/ground-floor.png"), (string)GatewayHost.Rows(icons)[0]["ImageName"]);
                string url = (string)icons["Table1"][0]["ImageName"];
                Assert.Equal(gateway.Url("/net2images/door.png"), url);
                string body;
                // Only the path of the URL is sent, because Send builds the URL from its own port.
                Assert.Equal(200, (int)gateway.Send("GET", new Uri(url).AbsolutePath, null, out body).StatusCode);

                // querydb runs the SQL as given; SQL that fails is answered with 100.
                Assert.Equal("Workshop door", (string)GatewayHost.Rows(gateway.Command("net2.querydb", "SELECT Name FROM Doors WHERE DoorID = 2"))[0]["Name"]);
                Assert.Equal(100, Code(gateway.Command("net2.querydb", "SELECT Nothing FROM Nowhere")));
            }
        }
    }
}
