using System;
using System.Collections.Generic;
using System.Reflection;
using Strings;
using Paxton.Net2.OemClientLibrary;
using System.Data;
using log4net;


namespace App.AccessControl
{
    using Messages = Strings.Messages;

    public class Net2Client
    {
        public const int MinimumVersionCode = 501;

        public const int StatusNone = 0;
        public const int StatusOne = 1;
        public const int StatusTwo = 2;
        const int PrimaryListType = 10;
        const int SecondaryListType = 11;
        public const int ExtendedLevel = 14;
        const int VehicleCredentialType = 7;


        private static readonly ILog Log = LogManager.GetLogger(Messages.aK());

        public delegate void ReadyHandler();


        private ReadyHandler readyHandler;

        // The following fields are used to store startup parameters we're connecting to the database
        private OemClient client;       
        private string host;         
        private int port;               
        private int userId;              
        private string password;          
        // The following field keeps track of the actual connection.
        private bool connected;            

        private int databaseVersion;                
        private int libraryVersion;             


        // sink data

        private OemClient.Net2AcuEventHandler accessEventHandler;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host">Name or IP address of the server</param>
        /// <param name="port">Port number the server is listening on</param>
        public Net2Client(string host, int port)
        {
            this.host = host;
            this.port = port;
        }


        public void AddReadyHandler(ReadyHandler handler)
        {
            readyHandler += handler;
        }


        public void RemoveReadyHandler(ReadyHandler handler)
        {
            readyHandler -= handler;
        }


        /// <summary>
        /// Call event
        /// </summary>
        private void RaiseReady()
        {
            if (readyHandler != null)
                readyHandler();
        }
           

        /// <summary>
        /// This function is used as a common method for checking the connection before attempting to perform any
        /// database actions.  If the connection is invalid, a meaningful error message is returned.
        /// </summary>
        private void EnsureConnected()
        {
            if (!connected)
                throw new Gateway.Requests.NotConnectedException(Messages.Cc());
        }


        /// <summary>
        /// This procedure is used to simply authenticate a login to the server
        /// </summary>
        public void Connect(int operatorId, string operatorPassword)
        {
            userId = operatorId;
            password = operatorPassword;

            // Dispose of any existing connection
            connected = false;
            CloseClient();

            client = new OemClient(host, port);


            // Create a user to represent the calling user, and attempt an authentication
            if (client.AuthenticateUser(operatorId, operatorPassword) == null)
                throw new ServerException(string.Format(Messages.CD(), operatorId, GetLastError()));

            Log.Debug(Messages.Cd());

            client.Net2ServerReconnected += new OemClient.Net2ServerReconnectedHandler(OnReconnected);
            client.Net2ServerDisconnected += new OemClient.Net2ServerDisconnectedHandler(OnDisconnected);

            connected = true;
            RaiseReady();
        }

        public int GetOperatorLevel(int operatorId)
        {
            EnsureConnected();
            return client.GetOperatorLevel(operatorId);
        }

        /// <summary>
        /// This method will return the integer ids of a given name.
        /// </summary>
        /// <param name="name">Name being searched on</param>
        /// <returns></returns>
        public List<int> QueryIntColumn(string name)
        {
            // You can submit pure SQL queries via the database connection.
            string query = string.Format(Messages.CE(), EscapeSql(name));
            DataSet result = client.QueryDb(query);
            if (result == null || result.Tables.Count <= 0)
                return null;

            List<int> ids = new List<int>();
            foreach (DataRow row in result.Tables[0].Rows)
            {
                ids.Add(((int)row[0]));
            }

            return ids;
        }


        public DataSet QueryDefaultTable()
        {
            string query = Messages.Ce();
            DataSet result = client.QueryDb(query);
            if (result == null || result.Tables.Count <= 0)
                throw new Exception(Messages.CF());

            return result;
        }



        /// <summary>
        /// This function is used to get a standard version number interpretted from
        /// a string in the database.
        /// </summary>
		private int ReadDatabaseVersion()
        {
            DataSet result = client.QueryDb(Messages.Cf());
            if (result == null || result.Tables.Count <= 0 || !result.Tables[0].Columns.Contains(Messages.CG()))
                throw new ServerException(Messages.Cg());

            DataRow row = result.Tables[0].Rows[0];
            DataColumn column = result.Tables[0].Columns[0];

            string versionText = row[column].ToString();
            string[] parts = versionText.Split(new char[] { '.' });

            if (parts.Length < 2)
                throw new ServerException(Messages.CH() + versionText);

            int versionCode;
            try
            {
                versionCode = int.Parse(parts[0]) * 100 + int.Parse(parts[1]);
            }
            catch
            {
                throw new ServerException(Messages.Ch());
            }

            return versionCode;
        }

        /// <summary>
        /// This procedure performs the mandated version check.
        /// </summary>
        public void CheckCompatibility()
        {
            // First, get the database schema version.
            databaseVersion = ReadDatabaseVersion();
            if (databaseVersion < MinimumVersionCode)
                throw new ServerException(string.Format(Messages.CI(), FormatVersion(MinimumVersionCode), GetPanelVersionText()));
        
            // Also, check our dll number
            Assembly assembly = Assembly.GetAssembly(client.GetType());
            if (assembly != null)
            {
                libraryVersion = ToVersionCode(assembly.GetName().Version);
                if (libraryVersion > databaseVersion)
                    throw new ServerException(string.Format(Messages.Ci(), GetLibraryVersionText(), GetPanelVersionText()));

            }
        } 


        public bool ActivateBoardRelays(int boardId, List<IoBoardRelaySetting> settings)
        {
            EnsureConnected();
            return client.ActivateIoBoardRelays(boardId, settings.ToArray());
        }


        public int GetPanelVersion()
        {
            return databaseVersion;
        }

        public int GetLibraryVersion()
        {
            return libraryVersion;
        }

        /// <summary>
        /// This method just converts a version to a string.
        /// </summary>
		public static string FormatVersion(int versionCode)
        {
            int major = versionCode / 100;
            int minor = versionCode - major * 100;
            return string.Format(Messages.CJ(), major, minor);
        }



        public string GetPanelVersionText()
        {
            return FormatVersion(databaseVersion);
        }

        public string GetLibraryVersionText()
        {
            return FormatVersion(libraryVersion);
        }

        /// <summary>
        /// This method just converts a version to a number.
        /// </summary>
		public static int ToVersionCode(Version version)
        {
            return version.Major * 100 + version.Minor;
        }



        /// <summary>
        /// This public procedure checks the given credentials against those the
        /// connection was made with.
        /// </summary>
        public bool VerifyCredentials(string userName, string userPassword)
        {
            try
            {
                // Get the current user
                EnsureConnected();
                IOperators operators = client.GetListOfOperators();
                if (operators != null && operators.UsersDictionary()[userId] == userName && password == userPassword)
                    return true;
            }
            catch
            {
            }

            return false;
        }



        /// <summary>
        /// This public procedure returns a datset containing the results of the SQL command
        /// provided to it by the caller.
        /// </summary>
        public DataSet QueryDb(string query)
        {
            EnsureConnected();
            return client.QueryDb(query);
        }


        public void ControlDoor(int doorId, byte openTime)
        {
            EnsureConnected();

            // We need to know whether this door is set for
            // free access/
            Paxton.Net2.OemClientLibrary.DoorsSet doors = client.ViewDoors().DoorsDataSource;
            if (doors.Tables.Count < 1 ||
                !doors.Tables[0].Columns.Contains(Messages.Cj()) ||
                !doors.Tables[0].Columns.Contains(Messages.CK()))
            {
                throw new ServerException(Messages.Ck());
            }

            int doorAddress = 0;
            foreach(DataRow row in doors.Tables[0].Rows)
            {
                if ((int)row[Messages.Cj()] == doorId)
                {
                    doorAddress = (int)row[Messages.CK()];
                    break;
                }
            }

            if (doorAddress <= 0)
                throw new ServerException(Messages.CL() + doorId);


            // Try to control the door.
            if (!client.ControlDoorEx(doorId, (byte)Net2AcuDoorModes.DoorNormal, openTime, (uint)doorAddress, (byte) 0))
                throw new ServerException(Messages.Cl() + doorId);

            // Add door opened event; this event is always generated in Net2.
            if (openTime > 0)
                AddEvent(doorId, EventViewEnums.Net2EventTypes.Net2DoorOpened);
        }

        /// <summary>
        /// This method allows you add a manual entry in the event history.
        /// </summary>
        private void AddEvent(int doorId, EventViewEnums.Net2EventTypes eventType)
        {
            EnsureConnected();

            client.AddEventRecord(eventType,
                EventViewEnums.Net2EventSubTypes.XwinRequest,
                doorId, (short)0, null, 0, null,
                0, 0, 0, 0);
        }

        /// <summary>
        /// This method allows you to silence unsilenced alarms in the database.
        /// </summary>
        public bool SilenceAlarms(int[] alarmIds)
        {
            EnsureConnected();
            return client.SilenceAlarm(alarmIds);
        }


        /// <summary>
        /// This method allows you to fetch department information in a form
        /// that can be put directly into a datagrid.  It fetches all the 
        /// information.
        /// </summary>
        public DataSet GetDepartments()
        {
            // This method will return you a datset containing departments -- it's that simple man.
            EnsureConnected();

            DataSet departments = client.ViewDepartments().DepartmentsDataSource;
            DataView view = new DataView(departments.Tables[0]);
            view.Sort = Messages.CM();

            DataSet result = new DataSet();
            result.Tables.Add(view.ToTable());

            return result;
        }


        /// <summary>
        /// This method is used to get a list of all the IO Boards.
        /// </summary>
        public DataSet GetIoBoards()
        {
            EnsureConnected();
            return client.ViewIoBoards().IOBoardsDataSource;
        }


        public DataSet GetIoBoardsWithState()
        {          
            DataSet boards = GetIoBoards();
            if (boards != null && boards.Tables.Count == 1 && boards.Tables[0].Rows.Count > 0)
            {
                DataSet result = new DataSet();

                DataTable table = new DataTable(Messages.Cm());
                table.Columns.Add(Messages.CM(), typeof(string));
                table.Columns.Add(Messages.CN(), typeof(int));
                table.Columns.Add(Messages.Cn(), typeof(bool));


                foreach (DataRow boardRow in boards.Tables[0].Rows)
                {                   
                    DataRow newRow = table.NewRow();                 
                    newRow[0] = (string)boardRow[Messages.CM()];
                    int boardId = (int)boardRow[Messages.CO()];
                    newRow[1] = boardId;
                    newRow[2] = IsIoBoardActive(boardId);
                    table.Rows.Add(newRow);
                }

                result.Tables.Add(table);

                return result;
            }
            return boards;
        }

        private bool IsIoBoardActive(int boardId)
        {
            DataSet data = GetIoBoardInputs(boardId);
            if (data != null && data.Tables.Count == 1 && data.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow inputRow in data.Tables[0].Rows)
                {
                    if ((bool)inputRow[Messages.Co()])
                        return true;
                }
            }
            data = GetIoBoardOutputs(boardId);
            if (data != null && data.Tables.Count == 1 && data.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow outputRow in data.Tables[0].Rows)
                {
                    if ((bool)outputRow[Messages.CP()])
                        return true;
                }
            }
            return false;
        }

        public DataSet GetIoBoardInputs(int boardId)
        {
            EnsureConnected();
            return client.ViewIoBoardInputs(boardId).IoBoardInputsDataSource;
        }


        public DataSet GetIoBoardOutputs(int boardId)
        {
            EnsureConnected();
            return client.ViewIoBoardOutputs(boardId).IoBoardOutputsDataSource;
        }


        public List<IoBoardRelaySetting> GetRelaySettings(int boardId)
        {
            List<IoBoardRelaySetting> settings = new List<IoBoardRelaySetting>();
            DataSet outputs = GetIoBoardOutputs(boardId);
            if (outputs != null && outputs.Tables.Count == 1 && outputs.Tables[0].Rows.Count > 0)
            {
                short relayIndex = 0;
                foreach (DataRow row in outputs.Tables[0].Rows)
                {
                    IoBoardRelaySetting setting = new IoBoardRelaySetting();
                    setting.RelaySetting = (bool)row[Messages.CP()] ? IoBoardRelaySetting.IoBoardSettingStates.RelayOnline : IoBoardRelaySetting.IoBoardSettingStates.RelayOffline;
                    setting.RelayIndex = relayIndex++;
                    setting.RelayOpenDuration = -1;
                    settings.Add(setting);
                }
            }
            return settings;            
        }


        public bool AddDepartment(string name)
        {
            EnsureConnected();
            return client.AddDepartment(name);
        }


        /// <summary>
        /// This method fetches the name of a given department via it's
        /// department number.
        /// </summary>
        public string GetDepartmentName(int departmentId)
        {     
            // The only way to do this is to use the SQL query interface.
            string query = string.Format(Messages.Cp(), departmentId);
            DataSet result = QueryDb(query);
            if (result == null || result.Tables.Count < 1 || result.Tables[0].Rows.Count < 1)
                throw new ServerException(string.Format(Messages.CQ(), departmentId));

            return (string)result.Tables[0].Rows[0][0];
        }


        /// <summary>
        /// This procedure adds new users.
        /// </summary>
		public bool AddUser(int accessLevelId, int departmentId, bool antiPassback, bool alarmUser, string firstName,
            string middleName, string surname, string telephone, string extension, string pin,
            DateTime activationDate,
            bool active, string fax, DateTime expiryDate, string customField = null)
        {
            // Add a new user onto the DB
            EnsureConnected();

            string[] customFields = null;
            if (customField != null)
            {
                customFields = new String[15];
                customFields[14] = customField;
            }

            return client.AddUserRecord(accessLevelId, departmentId, antiPassback, alarmUser, firstName, middleName, surname, telephone, extension, pin,
                null, activationDate, 0, 0, active, fax, expiryDate, customFields);
        }


        public bool DeleteDepartment(int departmentId)
        {
            EnsureConnected();
            return client.DeleteDepartment(departmentId);
        }


        public bool PurgeUser(int id)
        {
            EnsureConnected();
            return client.PurgeUser(id);
        }


        /// <summary>
        /// This method will clear down all any access levels pertaining to
        /// a given user.
        /// </summary>
        public bool ReAddUser(int id)
        {
            EnsureConnected();

            IDictionary<int, IUserView> users = client.ViewUserRecords(Messages.Cq() + id).UsersList();
            if (users.Count != 1 || !users.ContainsKey(id))
                return false;

            IUserView user = users[id];
            return UpdateUser(
                user.UserId, 0, 0,
                user.AntiPassbackUser, user.AlarmUser,
                user.FirstName, user.MiddleName, user.Surname,
                user.Telephone, user.Extension,
                Messages.p(),
                user.ActivationDate,
                false,
                user.Fax,
                user.ExpiryDate);
        }


        /// <summary>
        /// This method allows you to fetch the access levels currently configured in the
        /// database.
        /// </summary>
        public DataSet GetAccessLevels()
        {
            EnsureConnected();

            DataSet levels = client.ViewAccessLevels().AccessLevelsDataSource;
            DataView view = new DataView(levels.Tables[0]);
            view.Sort = Messages.CM();

            DataSet result = new DataSet();
            result.Tables.Add(view.ToTable());

            return result;
        }



        /// <summary>
        /// This method will fetch you a name of an access level given a
        /// level ID.
        /// </summary>
        public string GetAccessLevelName(int levelId)
        {
            string query = string.Format(Messages.CR(), levelId);
            DataSet result = QueryDb(query);
            if (result == null || result.Tables.Count < 1 || result.Tables[0].Rows.Count < 1)
                throw new ServerException(string.Format(Messages.Cr(), levelId));

            return (string)result.Tables[0].Rows[0][0];
        }


        public DataSet GetAccessLevelDetails(int levelId)
        {
            EnsureConnected();
            return client.ViewAccessLevelDetail(levelId).AccessLevelDetailsDataSource;
        }


        /// <summary>
        /// This private procedure translates a set of auth_id's to an
        /// access level detail row
        /// </summary>
        private AccessLevelDetailSet BuildAccessLevelDetails(Extent[] extents)
        {
            AccessLevelDetailSet details = new AccessLevelDetailSet();

            foreach(Extent extent in extents)
                details.AccessLevelDetail.AddAccessLevelDetailRow(null, extent.Start, null, extent.End, null, -1, -1, -1);

            return details;
        }


        /// <summary>
        /// This procedure adds an access level built from the given details.
        /// </summary>
        public bool AddAccessLevel(string name, Extent[] extents)
        {
            EnsureConnected();

            // Create a new detail record
            AccessLevelDetailSet details = BuildAccessLevelDetails(extents);
            return client.AddAccessLevel(name, details);
        }



        /// <summary>
        /// This method is used to update access levels.  Either to add or remove ID's.
        /// </summary>
        public bool UpdateAccessLevel(int levelId, string name, Extent[] extents)
        {
            EnsureConnected();

            AccessLevelDetailSet details;

            // If we didn't get passed any auth's then we want to fetch the detail set and
            // kill it.
            if (extents.Length > 0)
            {
                details = BuildAccessLevelDetails(extents);
            }
            else
            {
                details = client.ViewAccessLevelDetail(levelId).AccessLevelDetailsDataSource;
                foreach (DataRow row in details.Tables[0].Rows)
                    row[Messages.CS()] = 0;
            }

            if (name.Trim().Length > 0)
                return client.UpdateAccessLevel(levelId, name, details);
            
            return client.UpdateAccessLevel(levelId, null, details);
        }



        /// <summary>
        /// This procedure simply deletes an access level from the database.
        /// </summary>
        public bool DeleteAccessLevel(int levelId)
        {
            EnsureConnected();
            return client.DeleteAccessLevel(levelId);
        }


        /// <summary>
        /// This method allows you check to see if any DB records exist against
        /// a given department.
        /// </summary>
        public string GetUserCountText(int accessLevelId)
        {
            EnsureConnected();

            // Simply run a query and see if we return status_id fields against the access
            // level.
		    string filter = string.Format(Messages.Cs(), accessLevelId);

		    DataSet users = client.ViewUserRecords(filter).UsersDataSource;
		    if (users != null && users.Tables.Count > 0 && users.Tables[0].Rows.Count > 0)
			    return string.Format(Messages.CT(), accessLevelId, users.Tables[0].Rows.Count);

		    return Messages.p();
        }


        public bool UpdateDepartment(int departmentId, string name)
        {
            EnsureConnected();
            return client.UpdateDepartment(departmentId, name);
        }


        /// <summary>
        /// This method allows you to update a user record... quite simply.
        /// </summary>
        public bool UpdateUser(int id, int accessLevelId, int departmentId, bool antiPassback, bool alarmUser,
            string firstName, string middleName, string surname, string telephone, string extension,
            string pin,
            DateTime activationDate, bool active, string fax, DateTime expiryDate, string customField = null)
        {
            EnsureConnected();

            string[] customFields = null;
            if (customField != null)
            {
                customFields = new String[15];
                customFields[14] = customField;
            }

            return client.UpdateUserRecord(
                id, accessLevelId, departmentId, antiPassback, alarmUser, firstName, middleName, surname, telephone, extension,
                pin, null, activationDate, active, fax, expiryDate,
                customFields);
        }



        /// <summary>
        /// This method allows you to get the current error message
        /// </summary>
        public string GetLastError()
        {
            return client.LastErrorMessage;
        }


        /// <summary>
        /// Clean up the connection
        /// </summary>
        public void CloseClient()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }

        // The following procedure is called when the connection is lost
        public void OnDisconnected(object sender, Net2OemDisconnectedEventArgs e)
        {
            Log.Warn(Messages.Ct());

            connected = false;
        }

        public void OnReconnected(object sender, Net2OemReconnectedEventArgs e)
        {
            if (e.ReAuthenticationRequired)
            {
                Log.Warn(Messages.CU());

                try
                {
                    Connect(userId, password);
                    connected = true;
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message, ex);
                }
            }
            else
            {
                connected = true;
            }
        }


        /// <summary>
        /// This method gets all users in the system.
        /// </summary>
        public IUsers GetUserRecords()
        {
            EnsureConnected();
            return client.ViewUserRecords();
        }


        /// <summary>
        /// This procedure fetches events from the recents DB viewer.
        /// </summary>
        public IEvents GetEvents(string filter)
        {
            EnsureConnected();
            // First, add in a filter that allows the permissions 
            string condition = string.Format(Messages.Cu(), filter);

            IEvents events = client.ViewEvents(100000, condition, Messages.j());
            if (events == null)
            {
                Log.Debug(GetLastError());
                throw new ServerException(Messages.CV());
            }

            return events;
        }



        public List<int> GetPrimaryListIds()
        {
            return GetListIds(PrimaryListType);
        }


        public List<int> GetSecondaryListIds()
        {
            return GetListIds(SecondaryListType);
        }



        private List<int> GetListIds(int listType)
        {
            // Query the database
            EnsureConnected();

            DataSet result = client.QueryDb(string.Format(Messages.Cv(), listType));
            if (result == null || result.Tables.Count < 1)
                throw new ServerException(Messages.CW());

            List<int> ids = new List<int>();
            DataColumn column = result.Tables[0].Columns[0];
            foreach (DataRow row in result.Tables[0].Rows)
            {
                ids.Add((int)row[column]);
            }

            return ids;
        }


        /// <summary>
        /// This is the real time event grabber.
        /// </summary>
        public void SetAccessEventHandler(OemClient.Net2AcuEventHandler handler)
        {
            EnsureConnected();

            if (accessEventHandler != null)
            {
                try
                {
                    client.Net2AccessEvent -= accessEventHandler;
                }
                catch
                {
                }
            }

            accessEventHandler = handler;
            client.Net2AccessEvent += handler;
        }


        public void RegisterReadyCallback(ReadyHandler callback)
        {
            EnsureConnected();
            AddReadyHandler(callback);
        }


        public bool MonitorAcu(int acuId)
        {
            EnsureConnected();
            return client.MonitorAcu(acuId);
        }



        public DataSet GetDoors(int doorId)
        {
            EnsureConnected();
            DataSet doors;
            if (doorId >= 0)
                doors = client.ViewDoors(doorId).DoorsDataSource;
            else
                doors = client.ViewDoors().DoorsDataSource;

            DataView view = new DataView(doors.Tables[0]);
            view.Sort = Messages.CM();

            DataSet result = new DataSet();
            result.Tables.Add(view.ToTable());

            return result;
        }


        /// <summary>
        /// This method allows you to fetch Door details.
        /// </summary>
        public DataSet GetAllDoors()
        {
            return GetDoors(-1);
        }


        /// <summary>
        /// This fetches the door id's and names in a database.
        /// mapped out.
        /// </summary>
        public Dictionary<int, string> GetDoorNames()
        {
            EnsureConnected();
            Dictionary<int, string> names = new Dictionary<int, string>();

            foreach (IDoorView door in client.ViewDoors().DoorsList())
                names.Add(door.Id, door.Name);

            return names;
        }

        /// <summary>
        /// This methods gets a map of all the users in the database.
        /// </summary>
        public Dictionary<int, string> GetUserNames()
        {
            EnsureConnected();
            Dictionary<int, string> names = new Dictionary<int, string>();

            foreach (IUserView user in client.ViewUserRecords().UsersList().Values)
            {
                // only take active users
                if (user.Active)
                {
                    names[user.UserId] = string.Format(
                        Messages.Cw(),
                        user.Surname, user.FirstName);
                }
            }

            return names;
        }



        /// <summary>
        /// This method returns a dataset of users in a dept.
        /// </summary>
        public DataSet GetUsersSorted(int departmentId)
        {
            EnsureConnected();

            string filter = string.Format(Messages.CX(), departmentId);
            DataSet users = client.ViewUserRecords(filter).UsersDataSource;

            DataView view = new DataView(users.Tables[0]);
            view.Sort = Messages.Cx();

            DataSet result = new DataSet();
            result.Tables.Add(view.ToTable());
            return result;
        }


        /// <summary>
        /// This method returns you a dataset of usersview objects. which
        /// mean you can get things like name, known as, and authentication ID's.
        /// </summary>
        public DataSet GetUsersFiltered(int id)
        {
            EnsureConnected();

            string filter = string.Format(Messages.CY(), id);
            return client.ViewUserRecords(filter).UsersDataSource;
        }


        /// <summary>
        /// This method returns you a sorted dataset of db view users.
        /// </summary>
        public DataSet GetAllUsers()
        {
            EnsureConnected();

            DataSet users = client.ViewUserRecords().UsersDataSource;
            DataView view = new DataView(users.Tables[0]);
            view.Sort = Messages.Cx();

            DataSet result = new DataSet();
            result.Tables.Add(view.ToTable());

            return result;
        }


        /// <summary>
        /// This private method cleans up duplicate timezone entries and indicators.
        /// </summary>
        private void CleanTimeslots(DataSet timezones)
        {
            if (timezones == null || timezones.Tables.Count < 2)
                return;

            List<DataRow> emptyRows = new List<DataRow>();

            foreach (DataRow row in timezones.Tables[1].Rows)
            {
                DateTime start = (DateTime)row[Messages.Cy()];
                if (start.Year == 1899 && start.Month == 12 && start.Day == 31 && start.Hour == 0 &&
                    start.Minute == 0 && start.Second == 0)
                {
                    row[Messages.Cy()] = new DateTime(1899, 12, 30, 23, 59, 59, 999);
                }

                DateTime end = (DateTime)row[Messages.CZ()];
                if (start == end)
                    emptyRows.Add(row);
            }

            foreach (DataRow emptyRow in emptyRows)
                timezones.Tables[1].Rows.Remove(emptyRow);
        }


        /// <summary>
        /// This method fetches a list of timezones.
        /// </summary>
        public DataSet GetTimezones()
        {
            EnsureConnected();

            Paxton.Net2.OemClientLibrary.TimezonesSet timezones = client.ViewTimezones().TimezonesDataSource;
            CleanTimeslots(timezones);

            DataView view = new DataView(timezones.Tables[0]);
            view.Sort = Messages.CM();

            DataSet result = new DataSet();
            result.Tables.Add(view.ToTable());

            DataView slotView = new DataView(timezones.Tables[1]);

            result.Tables.Add(slotView.ToTable());

            return result;
        }


        /// <summary>
        /// This method allows you to see specific timezone requests.
        /// </summary>
        public DataSet GetTimezoneSlots(int timezoneId)
        {
            EnsureConnected();

            Paxton.Net2.OemClientLibrary.TimezonesSet timezones = client.ViewTimezones(timezoneId, false).TimezonesDataSource;
            CleanTimeslots(timezones);

            return timezones;
        }

        /// <summary>
        /// This method returns you an array of timeslots.
        /// </summary>
        private Paxton.Net2.OemClientLibrary.TimezonesSet.TimeslotsRow[] BuildTimeslots(Interval[] intervals, bool addEmptySlot)
        {
            Paxton.Net2.OemClientLibrary.TimezonesSet.TimeslotsDataTable table = new Paxton.Net2.OemClientLibrary.TimezonesSet.TimeslotsDataTable();

            // Check the count
            if (intervals.Length < 1 && addEmptySlot != false)
            {
                DateTime emptyTime = new DateTime(1899, 12, 30, 23, 59, 59, 999);
                table.AddTimeslotsRow(0, 0, emptyTime, emptyTime, 0);
            }
            else
            {
                foreach (Interval interval in intervals)
                    table.AddTimeslotsRow(0, 0, interval.Created, interval.Updated, interval.Flags);
            }

            Paxton.Net2.OemClientLibrary.TimezonesSet.TimeslotsRow[] rows = (Paxton.Net2.OemClientLibrary.TimezonesSet.TimeslotsRow[])table.Select();
            table.Dispose();

            return rows;
        }


        /// <summary>
        /// This procedure allows you to add timezone entries on the database.
        /// </summary>
        public bool AddTimezone(string name, Interval[] intervals)
        {
            EnsureConnected();
            Paxton.Net2.OemClientLibrary.TimezonesSet.TimeslotsRow[] slots = BuildTimeslots(intervals, false);
            return client.AddTimezone(name, slots);
        }


        /// <summary>
        /// This procedure updates a timezone in the database.
        /// </summary>
        public bool UpdateTimezone(int timezoneId, string name, Interval[] intervals)
        {
            EnsureConnected();
            Paxton.Net2.OemClientLibrary.TimezonesSet.TimeslotsRow[] slots = BuildTimeslots(intervals, true);
            if (name.Trim().Length > 0)
                return client.UpdateTimezone(timezoneId, name, slots);

            return client.UpdateTimezone(timezoneId, slots);
        }



        /// <summary>
        /// This procedure deletes an item from the database.
        /// </summary>
        public bool DeleteTimezone(int timezoneId)
        {
            EnsureConnected();
            return client.DeleteTimezone(timezoneId);
        }



        public string GetTimezoneSummary(int timezoneId)
        {
            EnsureConnected();

            string query = string.Format(Messages.Cz(), timezoneId);

            DataSet result = QueryDb(query);
            if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                return string.Format(Messages.cA(), timezoneId, result.Tables[0].Rows.Count);

            return Messages.p();
        }


        /// <summary>
        /// This method allows you to see if a card or registration has been used already.
        /// </summary>
        public string GetCardDescription(string credential, int credentialType)
        {
            EnsureConnected();

            string query;
            if (credentialType == VehicleCredentialType)
                query = string.Format(Messages.ca(), EscapeSql(credential));
            else
                query = string.Format(Messages.cB(), EscapeSql(credential));

            DataSet result = QueryDb(query);
            if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
            {
                string typeName;
                if (credentialType == VehicleCredentialType)
                    typeName = Messages.cb();
                else
                    typeName = Messages.cC();

                return string.Format(Messages.cc(), typeName, credential, result.Tables[0].Rows[0][0]);
            }

            return Messages.p();
        }


        public bool AddCard(string credential, int credentialType, int id)
        {
            EnsureConnected();
            if (credentialType == VehicleCredentialType)
                return client.AddVehicleRegistration(id, credential);

            int cardNumber;
            try
            {
                cardNumber = int.Parse(credential);
            }
            catch
            {
                return false;
            }

            return client.AddCard(cardNumber, credentialType, id);
        }

        public bool UpdateCard(string credential, int id, int credentialType, bool cardFlag)
        {
            EnsureConnected();

            // Don't do cars
            if (credentialType == VehicleCredentialType)
                return false;



            // So we can access the card and not the items seperately.
            int cardNumber;
            try
            {
                cardNumber = int.Parse(credential);
            }
            catch
            {
                return false;
            }

            Paxton.Net2.OemClientLibrary.CardsSet cards = new Paxton.Net2.OemClientLibrary.CardsSet();

            Paxton.Net2.OemClientLibrary.CardsSet.CardRow cardRow =
                cards.Card.AddCardRow(id, cardNumber, cardFlag, DateTime.MinValue, credentialType, DateTime.MinValue,
                    null,
                    null);

            return client.UpdateCard(cardRow);
        }


        /// <summary>
        /// This procedure fetches the details of a given credentials ID.
        /// </summary>
        private bool TryGetVehicleRecord(string registration, ref Record record)
        {
            EnsureConnected();
            // So we can access the card and not the items seperately.
            string query = string.Format(Messages.cD(), EscapeSql(registration));
            DataSet result = QueryDb(query);

            if (result == null || result.Tables.Count != 1 || result.Tables[0].Rows.Count < 1)
                return false;

            DataRow row = result.Tables[0].Rows[0];

            record.Index = (int)row[Messages.b()];
            record.Label = (string)row[Messages.cd()];
            record.Rank = (int)row[Messages.cE()];
            record.Weight = (int)row[Messages.ce()];
            return true;
        }


        /// <summary>
        /// This method allows you to delete a card registration.
        /// </summary>
        public bool DeleteCard(string credential)
        {
            EnsureConnected();

            // Find out what the registration number is
            Record record = new Record();
            if (TryGetVehicleRecord(credential, ref record))
                return client.DeleteVehicleRegistration(record.Index, credential);

            int cardNumber;
            try
            {
                cardNumber = int.Parse(credential);
            }
            catch
            {
                return false;
            }

            // Get the Auth, and delete that
            return client.DeleteCard(cardNumber);
        }


        /// <summary>
        /// This method returns to you a list of cards, which can be used to validate an existing
        /// secondary user.
        /// </summary>
        public DataSet GetCardsForUser(int id)
        {
            EnsureConnected();

            DataSet result = new DataSet();
            DataTable table = result.Tables.Add();
            table.Columns.Add(Messages.b(), typeof(int));
            table.Columns.Add(Messages.cF(), typeof(string));
            table.Columns.Add(Messages.cf(), typeof(bool));
            table.Columns.Add(Messages.cG(), typeof(short));


            // First fetch all the cards

            string query = Messages.cg();
            if (id >= 0)
                query = string.Format(Messages.cH(), query, id);

            DataSet cards = QueryDb(query);
            if (cards != null && cards.Tables.Count > 0)
            {
                foreach (DataRow cardRow in cards.Tables[0].Rows)
                {
                    table.Rows.Add(cardRow[Messages.b()], cardRow[Messages.cF()], cardRow[Messages.cf()], cardRow[Messages.cG()]);
                }
            }


            // Vehicles
            query = Messages.ch();
            if (id >= 0)
                query = string.Format(Messages.cI(), query, id);

            DataSet vehicles = QueryDb(query);
            if (vehicles != null && vehicles.Tables.Count > 0)
            {
                foreach (DataRow vehicleRow in vehicles.Tables[0].Rows)
                {
                    table.Rows.Add(vehicleRow[Messages.b()], vehicleRow[Messages.cd()], false,
                        VehicleCredentialType);
                }
            }


            return result;
        }


        /// <summary>
        /// This method fetches a dataset containing credentials.
        /// </summary>
        public DataSet GetAllCards()
        {
            return GetCardsForUser(-1);
        }




        /// <summary>
        /// This function is used to determine the version of net2 database this is being run against.
        /// </summary>
        private FlagState GetSchemaState()
        {
            EnsureConnected();

            string query = Messages.ci();
            DataSet result = QueryDb(query);
            if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0 &&
                (string)result.Tables[0].Rows[0][0] == Messages.cJ())
                return FlagState.Enabled;

            return FlagState.Disabled;
        }
     

        /// <summary>
        /// This method returns a table of option values for the current database schema.
        /// </summary>
        public DataSet GetOptionTable()
        {
            Dictionary<Priority, string> options;

            if (GetSchemaState() == FlagState.Enabled)
            {
                options = new Dictionary<Priority, string>();
                options.Add(Priority.Level0, Messages.cj());
                options.Add(Priority.Level1, Messages.cK());
                options.Add(Priority.Level2, Messages.ck());
                options.Add(Priority.Level3, Messages.cL());
                options.Add(Priority.Level4, Messages.cl());
                options.Add(Priority.Level5, Messages.cM());
                options.Add(Priority.Level6, Messages.cm());
                options.Add(Priority.Level7, Messages.cN());
                options.Add(Priority.Level8, Messages.cn());
                options.Add(Priority.Level9, Messages.cO());
            }
            else
            {
                options = new Dictionary<Priority, string>();
                options.Add(Priority.Level0, Messages.co());
                options.Add(Priority.Level1, Messages.cP());
                options.Add(Priority.Level2, Messages.cp());
                options.Add(Priority.Level3, Messages.cQ());
                options.Add(Priority.Level4, Messages.cq());
                options.Add(Priority.Level5, Messages.cM());
                options.Add(Priority.Level6, Messages.cR());
                options.Add(Priority.Level7, Messages.cr());
                options.Add(Priority.Level8, Messages.cS());
                options.Add(Priority.Level9, Messages.cs());
            }


            // We need to create a dataset that can be used to view details about the
            // schema differences.

            DataSet result = new DataSet();
            DataTable table = result.Tables.Add();
            table.Columns.Add(Messages.cG(), typeof(short));
            table.Columns.Add(Messages.CM(), typeof(string));

            foreach (KeyValuePair<Priority, string> option in options)
                table.Rows.Add(option.Key, option.Value);

            return result;
        }


        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
