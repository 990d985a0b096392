// Stand-in for the outside client library: doors, I/O boards, events and alarms.
using System;
using System.Data;

namespace Paxton.Net2.OemClientLibrary
{
    public partial class OemClient
    {
        public DoorsView ViewDoors()
        {
            return ViewDoors("SELECT * FROM Doors");
        }

        public DoorsView ViewDoors(int doorId)
        {
            return ViewDoors("SELECT * FROM Doors WHERE DoorID = @p0", doorId);
        }

        private DoorsView ViewDoors(string sql, params object[] values)
        {
            DoorsSet doors = new DoorsSet();
            doors.Merge(Read("Doors", sql, values));
            return new DoorsView { DoorsDataSource = doors };
        }

        // Sets the door's mode and open time (0: back to normal) and records the command.
        public bool ControlDoorEx(int doorId, byte mode, byte openTime, uint doorAddress, byte reserved)
        {
            // This stub only updates the door's row and records the command, while the real
            // library has the Net2 server act on the door itself.
            return Atomic(() => Change(string.Format("Door {0} at address {1} is unknown", doorId, doorAddress),
                "UPDATE Doors SET Mode = @p1, OpenTime = @p2 WHERE DoorID = @p0 AND Address = @p3", doorId, mode, openTime, doorAddress)
                && Record("Door", doorId, mode, openTime));
        }

        // Records that the door controller at the address is monitored.
        public bool MonitorAcu(int address)
        {
            return Change(string.Format("No door controller at address {0}", address), "UPDATE Doors SET Monitored = 1 WHERE Address = @p0", address);
        }

        public IoBoardsView ViewIoBoards()
        {
            return new IoBoardsView { IOBoardsDataSource = Read("IoBoards", "SELECT IoBoardID, Name FROM IoBoards") };
        }

        public IoBoardInputsView ViewIoBoardInputs(int ioBoardId)
        {
            return new IoBoardInputsView { IoBoardInputsDataSource = Read("IoBoardInputs",
                "SELECT InputID, InputName, InputActive FROM IoBoardInputs WHERE IoBoardID = @p0 ORDER BY InputID", ioBoardId) };
        }

        public IoBoardOutputsView ViewIoBoardOutputs(int ioBoardId)
        {
            return new IoBoardOutputsView { IoBoardOutputsDataSource = Read("IoBoardOutputs",
                "SELECT OutputID, OutputName, OutputActive, RelayIndex FROM IoBoardOutputs WHERE IoBoardID = @p0 ORDER BY RelayIndex", ioBoardId) };
        }

        // Switches each relay named by the settings and records the command.
        public bool ActivateIoBoardRelays(int ioBoardId, IoBoardRelaySetting[] settings)
        {
            // Only the output rows change in this stub, while the real library has the Net2 server
            // switch the board's relays.
            return Atomic(() =>
            {
                foreach (IoBoardRelaySetting setting in settings)
                {
                    bool on = setting.RelaySetting == IoBoardRelaySetting.IoBoardSettingStates.RelayOnline;
                    if (!Change(string.Format("Relay {0} of I/O board {1} is unknown", setting.RelayIndex, ioBoardId),
                        "UPDATE IoBoardOutputs SET OutputActive = @p2 WHERE IoBoardID = @p0 AND RelayIndex = @p1", ioBoardId, setting.RelayIndex, on)
                        || !Record("Relay", ioBoardId, setting.RelayIndex, on ? 1 : 0))
                        return false;
                }
                return true;
            });
        }

        private bool Record(string device, int deviceId, int setting, int value)
        {
            return Execute("INSERT INTO DeviceCommands (IssuedAt, Device, DeviceID, Setting, Value) VALUES (@p0, @p1, @p2, @p3, @p4)",
                DateTime.Now, device, deviceId, setting, value) > 0;
        }

        // The condition and order are SQL over the columns of EventsView; null (and LastErrorMessage) on failure.
        public IEvents ViewEvents(int maxRows, string whereCondition, string orderBy)
        {
            DataSet events = Fill("SELECT * FROM EventsView WHERE " + whereCondition + " ORDER BY " + orderBy + " LIMIT @p0", maxRows);
            if (events == null)
                return null;
            events.Tables[0].TableName = "Events";
            return new EventRecords { EventsDataSource = events };
        }

        public bool AddEventRecord(EventViewEnums.Net2EventTypes eventType, EventViewEnums.Net2EventSubTypes eventSubType, int doorId,
            short reader, string details, int userId, string userName, int cardNumber, int ioBoardId, int input, int alarm)
        {
            if (Execute("INSERT INTO Events (EventDate, EventType, EventSubType, DoorID, UserID, CardNumber, Details, Alarm) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                DateTime.Now, (int)eventType, (int)eventSubType, doorId, userId, cardNumber, details, alarm != 0) < 0)
                return false;
            if (Net2AccessEvent != null)
                Net2AccessEvent(this, EventArgs.Empty);
            return true;
        }

        // Silences the unsilenced alarms raised at the given doors.
        public bool SilenceAlarm(int[] doorIds)
        {
            if (doorIds == null || doorIds.Length == 0)
            {
                LastErrorMessage = "No door given";
                return false;
            }
            string[] names = new string[doorIds.Length];
            object[] values = new object[doorIds.Length];
            for (int i = 0; i < doorIds.Length; i++)
            {
                names[i] = "@p" + i;
                values[i] = doorIds[i];
            }
            return Execute("UPDATE Events SET Silenced = 1 WHERE Alarm = 1 AND Silenced = 0 AND DoorID IN (" + string.Join(", ", names) + ")", values) >= 0;
        }
    }
}
