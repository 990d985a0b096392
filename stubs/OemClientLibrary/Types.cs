// Stand-in for the outside client library: the views, typed DataSets, enums and event args its members use.
using System;
using System.Collections.Generic;
using System.Data;

namespace Paxton.Net2.OemClientLibrary
{
    public class Net2OemReconnectedEventArgs : EventArgs
    {
        public bool ReAuthenticationRequired { get; private set; }
    }

    public class Net2OemDisconnectedEventArgs : EventArgs
    {
    }

    public enum Net2AcuDoorModes
    {
        DoorNormal = 0
    }

    public static class EventViewEnums
    {
        // Codes of the EventTypes table.
        public enum Net2EventTypes
        {
            Net2DoorOpened = 20
        }

        public enum Net2EventSubTypes
        {
            XwinRequest = 1
        }
    }

    public class IoBoardRelaySetting
    {
        public enum IoBoardSettingStates
        {
            RelayOnline = 0,
            RELAY_ON = 0,
            RelayOffline = 1,
            RELAY_OFF = 1
        }

        public IoBoardSettingStates RelaySetting { get; set; }
        public short RelayIndex { get; set; }
        public int RelayOpenDuration { get; set; }
    }

    public interface IDoorView
    {
        int Id { get; }
        string Name { get; }
    }

    public interface IUserView
    {
        int UserId { get; }
        bool AntiPassbackUser { get; }
        bool AlarmUser { get; }
        string FirstName { get; }
        string MiddleName { get; }
        string Surname { get; }
        string Telephone { get; }
        string Extension { get; }
        DateTime ActivationDate { get; }
        string Fax { get; }
        DateTime ExpiryDate { get; }
        bool Active { get; }
    }

    public interface IUsers
    {
        DataSet UsersDataSource { get; }
        IDictionary<int, IUserView> UsersList();
    }

    public interface IOperators
    {
        IDictionary<int, string> UsersDictionary();
    }

    public interface IEvents
    {
        DataSet EventsDataSource { get; }
    }

    public class DoorsView
    {
        public DoorsSet DoorsDataSource { get; internal set; }

        public IEnumerable<IDoorView> DoorsList()
        {
            foreach (DataRow row in DoorsDataSource.Tables[0].Rows)
                yield return new DoorRecord((int)row["DoorID"], (string)row["Name"]);
        }

        private class DoorRecord : IDoorView
        {
            public DoorRecord(int id, string name)
            {
                Id = id;
                Name = name;
            }

            public int Id { get; private set; }
            public string Name { get; private set; }
        }
    }

    public class DepartmentsView
    {
        public DataSet DepartmentsDataSource { get; internal set; }
    }

    public class AccessLevelsView
    {
        public DataSet AccessLevelsDataSource { get; internal set; }
    }

    public class AccessLevelDetailView
    {
        public AccessLevelDetailSet AccessLevelDetailsDataSource { get; internal set; }
    }

    public class TimezonesView
    {
        public TimezonesSet TimezonesDataSource { get; internal set; }
    }

    public class IoBoardsView
    {
        public DataSet IOBoardsDataSource { get; internal set; }
    }

    public class IoBoardInputsView
    {
        public DataSet IoBoardInputsDataSource { get; internal set; }
    }

    public class IoBoardOutputsView
    {
        public DataSet IoBoardOutputsDataSource { get; internal set; }
    }

    internal class EventRecords : IEvents
    {
        public DataSet EventsDataSource { get; internal set; }
    }

    internal class OperatorRecords : IOperators
    {
        private readonly IDictionary<int, string> names = new Dictionary<int, string>();

        internal OperatorRecords(DataTable operators)
        {
            foreach (DataRow row in operators.Rows)
                names[(int)row["OperatorID"]] = (string)row["Name"];
        }

        public IDictionary<int, string> UsersDictionary()
        {
            return names;
        }
    }

    internal class UserRecords : IUsers
    {
        internal UserRecords(DataSet users)
        {
            UsersDataSource = users;
        }

        public DataSet UsersDataSource { get; private set; }

        public IDictionary<int, IUserView> UsersList()
        {
            Dictionary<int, IUserView> users = new Dictionary<int, IUserView>();
            foreach (DataRow row in UsersDataSource.Tables[0].Rows)
                users[(int)row["UserID"]] = new UserRecord(row);
            return users;
        }

        private class UserRecord : IUserView
        {
            private readonly DataRow row;

            public UserRecord(DataRow row)
            {
                this.row = row;
            }

            public int UserId { get { return (int)row["UserID"]; } }
            public bool AntiPassbackUser { get { return (bool)row["AntiPassback"]; } }
            public bool AlarmUser { get { return (bool)row["AlarmUser"]; } }
            public string FirstName { get { return (string)row["FirstName"]; } }
            public string MiddleName { get { return (string)row["MiddleName"]; } }
            public string Surname { get { return (string)row["Surname"]; } }
            public string Telephone { get { return (string)row["Telephone"]; } }
            public string Extension { get { return (string)row["Extension"]; } }
            public DateTime ActivationDate { get { return (DateTime)row["ActivationDate"]; } }
            public string Fax { get { return (string)row["Fax"]; } }
            public DateTime ExpiryDate { get { return (DateTime)row["ExpiryDate"]; } }
            public bool Active { get { return (bool)row["Active"]; } }
        }
    }

    public class DoorsSet : DataSet
    {
    }

    public class TimezonesSet : DataSet
    {
        public class TimeslotsDataTable : DataTable
        {
            public TimeslotsDataTable() : base("Timeslots")
            {
                Columns.Add("TimeslotID", typeof(int));
                Columns.Add("TimezoneID", typeof(int));
                Columns.Add("StartTime", typeof(DateTime));
                Columns.Add("EndTime", typeof(DateTime));
                Columns.Add("Days", typeof(short));
            }

            public TimeslotsRow AddTimeslotsRow(int timeslotId, int timezoneId, DateTime startTime, DateTime endTime, short days)
            {
                return (TimeslotsRow)Rows.Add(timeslotId, timezoneId, startTime, endTime, days);
            }

            protected override Type GetRowType()
            {
                return typeof(TimeslotsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TimeslotsRow(builder);
            }
        }

        public class TimeslotsRow : DataRow
        {
            internal TimeslotsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }

    public class CardsSet : DataSet
    {
        public CardsSet()
        {
            Tables.Add(Card = new CardDataTable());
        }

        public CardDataTable Card { get; private set; }

        public class CardDataTable : DataTable
        {
            public CardDataTable() : base("Card")
            {
                Columns.Add("UserID", typeof(int));
                Columns.Add("CardNumber", typeof(int));
                Columns.Add("Active", typeof(bool));
                Columns.Add("ActivationDate", typeof(DateTime));
                Columns.Add("CardType", typeof(int));
                Columns.Add("ExpiryDate", typeof(DateTime));
                Columns.Add("FirstName", typeof(string));
                Columns.Add("Surname", typeof(string));
            }

            public CardRow AddCardRow(int userId, int cardNumber, bool active, DateTime activationDate, int cardType, DateTime expiryDate, string firstName, string surname)
            {
                return (CardRow)Rows.Add(userId, cardNumber, active, activationDate, cardType, expiryDate, firstName, surname);
            }

            protected override Type GetRowType()
            {
                return typeof(CardRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CardRow(builder);
            }
        }

        public class CardRow : DataRow
        {
            internal CardRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }

    public class AccessLevelDetailSet : DataSet
    {
        public AccessLevelDetailSet()
        {
            Tables.Add(AccessLevelDetail = new AccessLevelDetailDataTable());
        }

        public AccessLevelDetailDataTable AccessLevelDetail { get; private set; }

        // One row a door opened by the level during a time zone; the names, address and status come from the view.
        public class AccessLevelDetailDataTable : DataTable
        {
            public AccessLevelDetailDataTable() : base("AccessLevelDetail")
            {
                Columns.Add("AccessLevelDetailID", typeof(int));
                Columns.Add("DoorID", typeof(int));
                Columns.Add("DoorName", typeof(string));
                Columns.Add("TimezoneID", typeof(int));
                Columns.Add("TimezoneName", typeof(string));
                Columns.Add("AccessLevelID", typeof(int));
                Columns.Add("DoorAddress", typeof(int));
                Columns.Add("DoorStatus", typeof(int));
            }

            public DataRow AddAccessLevelDetailRow(object detailId, int doorId, string doorName, int timezoneId, string timezoneName, int accessLevelId, int doorAddress, int doorStatus)
            {
                return Rows.Add(detailId, doorId, doorName, timezoneId, timezoneName, accessLevelId, doorAddress, doorStatus);
            }
        }
    }
}
