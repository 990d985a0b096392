// Stand-in for the outside client library: users, departments, access levels, time zones, cards and operators.
using System;
using System.Data;

namespace Paxton.Net2.OemClientLibrary
{
    public partial class OemClient
    {
        public IOperators GetListOfOperators()
        {
            DataTable operators = Query("SELECT OperatorID, Name FROM Operators");
            return operators == null ? null : new OperatorRecords(operators);
        }

        public IUsers ViewUserRecords()
        {
            return new UserRecords(Read("Users", "SELECT * FROM UsersView"));
        }

        // The filter is a condition over the columns of UsersView.
        public IUsers ViewUserRecords(string whereFilter)
        {
            return new UserRecords(Read("Users", "SELECT * FROM UsersView WHERE " + whereFilter));
        }

        public bool AddUserRecord(int accessLevelId, int departmentId, bool antiPassback, bool alarmUser, string firstName,
            string middleName, string surname, string telephone, string extension, string pin, object picture,
            DateTime activationDate, int reserved1, int reserved2, bool active, string fax, DateTime expiryDate, string[] customFields)
        {
            // Of the custom fields, this stub keeps only the fifteenth, as the user's notes, and
            // ignores the picture; the real library saves the picture and the other custom fields
            // too.
            return Execute("INSERT INTO Users (AccessLevelID, DepartmentID, AntiPassback, AlarmUser, FirstName, MiddleName, Surname, " +
                "Telephone, Extension, PIN, ActivationDate, Active, Fax, ExpiryDate, Notes) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)",
                accessLevelId, departmentId, antiPassback, alarmUser, firstName, middleName, surname, telephone, extension, pin,
                activationDate, active, fax, expiryDate, customFields == null ? null : customFields[14]) > 0;
        }

        // Custom fields left null keep the stored notes.
        public bool UpdateUserRecord(int userId, int accessLevelId, int departmentId, bool antiPassback, bool alarmUser,
            string firstName, string middleName, string surname, string telephone, string extension, string pin, object picture,
            DateTime activationDate, bool active, string fax, DateTime expiryDate, string[] customFields)
        {
            // As in AddUserRecord, the picture and every custom field but the fifteenth are
            // ignored here, though the real library saves them.
            return Change(string.Format("User {0} is unknown", userId),
                "UPDATE Users SET AccessLevelID = @p1, DepartmentID = @p2, AntiPassback = @p3, AlarmUser = @p4, FirstName = @p5, " +
                "MiddleName = @p6, Surname = @p7, Telephone = @p8, Extension = @p9, PIN = @p10, ActivationDate = @p11, Active = @p12, " +
                "Fax = @p13, ExpiryDate = @p14, Notes = COALESCE(@p15, Notes) WHERE UserID = @p0",
                userId, accessLevelId, departmentId, antiPassback, alarmUser, firstName, middleName, surname, telephone, extension, pin,
                activationDate, active, fax, expiryDate, customFields == null ? null : customFields[14]);
        }

        public bool PurgeUser(int userId)
        {
            return Delete("User {0} is unknown", "DELETE FROM Users WHERE UserID = @p0",
                "DELETE FROM Cards WHERE UserID = @p0; DELETE FROM VehicleRegistrations WHERE UserID = @p0", userId);
        }

        public DepartmentsView ViewDepartments()
        {
            return new DepartmentsView { DepartmentsDataSource = Read("Departments", "SELECT DepartmentID, Name FROM Departments") };
        }

        public bool AddDepartment(string name)
        {
            return Execute("INSERT INTO Departments (Name) VALUES (@p0)", name) > 0;
        }

        public bool UpdateDepartment(int departmentId, string name)
        {
            return Change(string.Format("Department {0} is unknown", departmentId),
                "UPDATE Departments SET Name = @p1 WHERE DepartmentID = @p0", departmentId, name);
        }

        // The department's users are left in no department.
        public bool DeleteDepartment(int departmentId)
        {
            return Delete("Department {0} is unknown", "DELETE FROM Departments WHERE DepartmentID = @p0",
                "UPDATE Users SET DepartmentID = 0 WHERE DepartmentID = @p0", departmentId);
        }

        public AccessLevelsView ViewAccessLevels()
        {
            return new AccessLevelsView { AccessLevelsDataSource = Read("AccessLevels", "SELECT AccessLevelID, Name FROM AccessLevels") };
        }

        public AccessLevelDetailView ViewAccessLevelDetail(int accessLevelId)
        {
            AccessLevelDetailSet details = new AccessLevelDetailSet();
            details.Merge(Read("AccessLevelDetail",
                "SELECT a.AccessLevelDetailID, a.DoorID, d.Name AS DoorName, a.TimezoneID, t.Name AS TimezoneName, a.AccessLevelID, " +
                "d.Address AS DoorAddress, d.Status AS DoorStatus FROM AccessLevelDetails a LEFT JOIN Doors d ON d.DoorID = a.DoorID " +
                "LEFT JOIN Timezones t ON t.TimezoneID = a.TimezoneID WHERE a.AccessLevelID = @p0", accessLevelId));
            return new AccessLevelDetailView { AccessLevelDetailsDataSource = details };
        }

        public bool AddAccessLevel(string name, AccessLevelDetailSet details)
        {
            return Atomic(() =>
            {
                int accessLevelId = Insert("INSERT INTO AccessLevels (Name) VALUES (@p0)", name);
                return accessLevelId > 0 && SaveDetails(accessLevelId, details);
            });
        }

        // A null name keeps the level's name; the details replace the level's details.
        public bool UpdateAccessLevel(int accessLevelId, string name, AccessLevelDetailSet details)
        {
            return Atomic(() => Change(string.Format("Access level {0} is unknown", accessLevelId),
                "UPDATE AccessLevels SET Name = COALESCE(@p1, Name) WHERE AccessLevelID = @p0", accessLevelId, name)
                && SaveDetails(accessLevelId, details));
        }

        public bool DeleteAccessLevel(int accessLevelId)
        {
            return Delete("Access level {0} is unknown", "DELETE FROM AccessLevels WHERE AccessLevelID = @p0",
                "DELETE FROM AccessLevelDetails WHERE AccessLevelID = @p0", accessLevelId);
        }

        // Rows with time zone 0 open nothing and are not kept.
        private bool SaveDetails(int accessLevelId, AccessLevelDetailSet details)
        {
            if (Execute("DELETE FROM AccessLevelDetails WHERE AccessLevelID = @p0", accessLevelId) < 0)
                return false;
            foreach (DataRow row in details.Tables[0].Rows)
            {
                int doorId = (int)row["DoorID"], timezoneId = (int)row["TimezoneID"];
                if (timezoneId != 0 && !Change(string.Format("Door {0} or time zone {1} is unknown", doorId, timezoneId),
                    "INSERT INTO AccessLevelDetails (AccessLevelID, DoorID, TimezoneID) SELECT @p0, DoorID, @p2 FROM Doors " +
                    "WHERE DoorID = @p1 AND EXISTS (SELECT 1 FROM Timezones WHERE TimezoneID = @p2)", accessLevelId, doorId, timezoneId))
                    return false;
            }
            return true;
        }

        public TimezonesView ViewTimezones()
        {
            return ViewTimezones("SELECT TimezoneID, Name FROM Timezones", "SELECT * FROM Timeslots ORDER BY TimezoneID, StartTime");
        }

        public TimezonesView ViewTimezones(int timezoneId, bool withEmptySlots)
        {
            return ViewTimezones("SELECT TimezoneID, Name FROM Timezones WHERE TimezoneID = @p0",
                "SELECT * FROM Timeslots WHERE TimezoneID = @p0 AND (@p1 OR StartTime <> EndTime) ORDER BY StartTime", timezoneId, withEmptySlots);
        }

        private TimezonesView ViewTimezones(string timezones, string timeslots, params object[] values)
        {
            TimezonesSet set = new TimezonesSet();
            set.Merge(Read("Timezones", timezones, values));
            set.Merge(Read("Timeslots", timeslots, values));
            return new TimezonesView { TimezonesDataSource = set };
        }

        public bool AddTimezone(string name, TimezonesSet.TimeslotsRow[] slots)
        {
            return Atomic(() =>
            {
                int timezoneId = Insert("INSERT INTO Timezones (Name) VALUES (@p0)", name);
                return timezoneId > 0 && SaveSlots(timezoneId, slots);
            });
        }

        public bool UpdateTimezone(int timezoneId, string name, TimezonesSet.TimeslotsRow[] slots)
        {
            return Atomic(() => Change(string.Format("Time zone {0} is unknown", timezoneId),
                "UPDATE Timezones SET Name = COALESCE(@p1, Name) WHERE TimezoneID = @p0", timezoneId, name)
                && SaveSlots(timezoneId, slots));
        }

        public bool UpdateTimezone(int timezoneId, TimezonesSet.TimeslotsRow[] slots)
        {
            return UpdateTimezone(timezoneId, null, slots);
        }

        public bool DeleteTimezone(int timezoneId)
        {
            return Delete("Time zone {0} is unknown", "DELETE FROM Timezones WHERE TimezoneID = @p0", "DELETE FROM Timeslots WHERE TimezoneID = @p0", timezoneId);
        }

        // The slots replace the time zone's slots.
        private bool SaveSlots(int timezoneId, TimezonesSet.TimeslotsRow[] slots)
        {
            if (Execute("DELETE FROM Timeslots WHERE TimezoneID = @p0", timezoneId) < 0)
                return false;
            foreach (TimezonesSet.TimeslotsRow slot in slots)
                if (Execute("INSERT INTO Timeslots (TimezoneID, StartTime, EndTime, Days) VALUES (@p0, @p1, @p2, @p3)",
                    timezoneId, slot["StartTime"], slot["EndTime"], slot["Days"]) < 0)
                    return false;
            return true;
        }

        public bool AddCard(int cardNumber, int cardType, int userId)
        {
            return Change(string.Format("User {0} is unknown", userId),
                "INSERT INTO Cards (CardNumber, UserID, CardType, Active) SELECT @p0, UserID, @p1, 1 FROM Users WHERE UserID = @p2",
                cardNumber, cardType, userId);
        }

        public bool UpdateCard(CardsSet.CardRow card)
        {
            return Change(string.Format("Card {0} is unknown", card["CardNumber"]),
                "UPDATE Cards SET UserID = @p1, Active = @p2, CardType = @p3 WHERE CardNumber = @p0",
                card["CardNumber"], card["UserID"], card["Active"], card["CardType"]);
        }

        public bool DeleteCard(int cardNumber)
        {
            return Change(string.Format("Card {0} is unknown", cardNumber), "DELETE FROM Cards WHERE CardNumber = @p0", cardNumber);
        }

        public bool AddVehicleRegistration(int userId, string registration)
        {
            return Change(string.Format("User {0} is unknown", userId),
                "INSERT INTO VehicleRegistrations (UserID, Registration) SELECT UserID, @p1 FROM Users WHERE UserID = @p0", userId, registration);
        }

        public bool DeleteVehicleRegistration(int userId, string registration)
        {
            return Change(string.Format("Registration {0} of user {1} is unknown", registration, userId),
                "DELETE FROM VehicleRegistrations WHERE UserID = @p0 AND Registration = @p1", userId, registration);
        }
    }
}
