namespace Strings
{
    /// <summary>The gateway's data texts: SQL for the stand-in's database, column names and the server client's lines.</summary>
    public static partial class Messages
    {
        public static string aK() { return "Gateway.ServerClient"; }
        public static string AlreadyAttached() { return "The presence tracker is already attached to a server connection."; }
        public static string b() { return "UserID"; }
        public static string cA() { return "Time zone {0} is used by {1} access level(s)."; }
        public static string ca() { return "SELECT UserID FROM VehicleRegistrations WHERE Registration = '{0}'"; }
        public static string cB() { return "SELECT UserID FROM Cards WHERE CardNumber = '{0}'"; }
        public static string cb() { return "Vehicle registration"; }
        public static string Cc() { return "Not connected to the access-control server."; }
        public static string cC() { return "Card"; }
        public static string cc() { return "{0} {1} is already given to user {2}."; }
        public static string CD() { return "Operator {0} could not log on to the access-control server: {1}"; }
        public static string Cd() { return "Logged on to the access-control server."; }
        public static string cD() { return "SELECT UserID, Registration, RegistrationID, 7 AS CardType FROM VehicleRegistrations WHERE Registration = '{0}'"; }
        public static string cd() { return "Registration"; }
        public static string CE() { return "SELECT OperatorID FROM Operators WHERE Name = '{0}' COLLATE NOCASE"; }
        public static string Ce() { return "SELECT OperatorID, Name FROM Operators ORDER BY Name"; }
        public static string cE() { return "RegistrationID"; }
        public static string ce() { return "CardType"; }
        public static string CF() { return "The log-on list could not be read from the access-control server."; }
        public static string Cf() { return "SELECT Version FROM DatabaseVersion"; }
        public static string cF() { return "CardNumber"; }
        public static string cf() { return "Active"; }
        public static string CG() { return "Version"; }
        public static string Cg() { return "The database version could not be read."; }
        public static string cG() { return "CardType"; }
        public static string cg() { return "SELECT UserID, CardNumber, Active, CardType FROM Cards"; }
        public static string CH() { return "The database version is not of the form major.minor: "; }
        public static string Ch() { return "The database version is not a number."; }
        public static string cH() { return "{0} WHERE UserID = {1}"; }
        public static string ch() { return "SELECT UserID, Registration FROM VehicleRegistrations"; }
        public static string ChildIdColumn() { return "AccessLevelID"; }
        public static string ChildNameColumn() { return "AccessLevelName"; }
        public static string ChildValueColumn() { return "TimezoneID"; }
        public static string CI() { return "The database version must be {0} or later; the server has {1}."; }
        public static string Ci() { return "The client library version {0} is newer than the database version {1}."; }
        public static string cI() { return "{0} WHERE UserID = {1}"; }
        public static string ci() { return "SELECT Value FROM Options WHERE Name = 'CardTypes'"; }
        public static string CJ() { return "{0}.{1}"; }
        public static string Cj() { return "DoorID"; }
        public static string cJ() { return "Extended"; }
        public static string cj() { return "Proximity card"; }
        public static string CK() { return "Address"; }
        public static string Ck() { return "The door list has no id or address column."; }
        public static string cK() { return "Proximity key fob"; }
        public static string ck() { return "Magnetic stripe card"; }
        public static string CL() { return "There is no door with the id "; }
        public static string Cl() { return "The server did not take the command for door "; }
        public static string cL() { return "Smart card"; }
        public static string cl() { return "Smart key fob"; }
        public static string CM() { return "Name"; }
        public static string Cm() { return "IoBoards"; }
        public static string cM() { return "PIN only"; }
        public static string cm() { return "Long-range tag"; }
        public static string CN() { return "IoBoardID"; }
        public static string Cn() { return "Active"; }
        public static string cN() { return "Vehicle registration"; }
        public static string cn() { return "Mobile credential"; }
        public static string CO() { return "IoBoardID"; }
        public static string Co() { return "InputActive"; }
        public static string cO() { return "Biometric template"; }
        public static string co() { return "Card"; }
        public static string CountMismatch() { return "The number of tracked users changed; reading them again."; }
        public static string CountQuery() { return "SELECT COUNT(*) FROM Users WHERE Active = 1"; }
        public static string CountQueryFailed() { return "The number of tracked users could not be read."; }
        public static string CP() { return "OutputActive"; }
        public static string Cp() { return "SELECT Name FROM Departments WHERE DepartmentID = {0}"; }
        public static string cP() { return "Key fob"; }
        public static string cp() { return "Magnetic stripe card"; }
        public static string CQ() { return "There is no department with the id {0}."; }
        public static string Cq() { return "UserID = "; }
        public static string cQ() { return "Token"; }
        public static string cq() { return "Sticker"; }
        public static string CR() { return "SELECT Name FROM AccessLevels WHERE AccessLevelID = {0}"; }
        public static string Cr() { return "There is no access level with the id {0}."; }
        public static string cR() { return "Wristband"; }
        public static string cr() { return "Vehicle registration"; }
        public static string CS() { return "TimezoneID"; }
        public static string Cs() { return "AccessLevelID = {0}"; }
        public static string cS() { return "Visitor card"; }
        public static string cs() { return "Other"; }
        public static string CT() { return "Access level {0} is given to {1} user(s)."; }
        public static string Ct() { return "The connection to the access-control server was lost."; }
        public static string CU() { return "The access-control server asks for a new log-on; logging on again."; }
        public static string Cu() { return "({0})"; }
        public static string CV() { return "The events could not be read from the access-control server."; }
        public static string Cv() { return "SELECT EventType FROM EventTypes WHERE ListType = {0}"; }
        public static string CW() { return "The presence event types could not be read from the access-control server."; }
        public static string Cw() { return "{0}, {1}"; }
        public static string CX() { return "DepartmentID = {0}"; }
        public static string Cx() { return "Surname, FirstName"; }
        public static string CY() { return "UserID = {0}"; }
        public static string Cy() { return "StartTime"; }
        public static string CZ() { return "EndTime"; }
        public static string Cz() { return "SELECT DISTINCT AccessLevelID FROM AccessLevelDetails WHERE TimezoneID = {0}"; }
        public static string DataRangePrefix() { return " LIMIT "; }
        public static string DataRangeSeparator() { return ", "; }
        public static string DetailConditionFormat() { return "a.DoorID = {0}"; }
        public static string DetailOrderBy() { return "AccessLevelName"; }
        public static string DetailQuery() { return "SELECT a.AccessLevelID AS AccessLevelID, a.TimezoneID AS TimezoneID, l.Name AS AccessLevelName FROM AccessLevelDetails a JOIN AccessLevels l ON l.AccessLevelID = a.AccessLevelID"; }
        public static string dS() { return "SELECT Data FROM Images WHERE ImageName = '{0}'"; }
        public static string dT() { return "Data"; }
        public static string EmptyResultMessage() { return "The query gave no result."; }
        public static string Es() { return "StartTime"; }
        public static string Et() { return "DoorName"; }
        public static string EW() { return "Status"; }
        public static string eZ() { return "Surname"; }
        public static string FilterConditionFormat() { return "Name LIKE {0}"; }
        public static string FilteredDataQuery() { return "SELECT * FROM Doors"; }
        public static string FirstNumberConditionFormat() { return "UserID = {0}"; }
        public static string fK() { return "SELECT * FROM SiteGraphics; SELECT * FROM SiteGraphicIcons"; }
        public static string fk() { return "imagename"; }
        public static string FourthTextConditionFormat() { return "Surname LIKE {0}"; }
        public static string GuardedDataQuery() { return "SELECT * FROM UsersView"; }
        public static string IdColumn() { return "Id"; }
        public static string IgnoredIdFormat() { return "User {0} is not tracked; their events are ignored."; }
        public static string ItemAddedFormat() { return "Tracking {2} {1} ({0}), user {3}."; }
        public static string ItemIdColumn() { return "UserID"; }
        public static string ItemRemovedFormat() { return "No longer tracking {2} {1} ({0}), user {3}."; }
        public static string ItemsQuery() { return "SELECT UserID AS Id, FirstName, Surname, DepartmentName FROM UsersView WHERE Active = 1"; }
        public static string ItemsQueryFailed() { return "The tracked users could not be read."; }
        public static string j() { return "EventDate DESC, EventID DESC"; }
        public static string KindColumn() { return "EventType"; }
        public static string LabelColumn() { return "DoorName"; }
        public static string LoginIdParamFormat() { return "OperatorID = {0}"; }
        public static string NoListIds() { return "No event types are marked as coming in or going out; presence stays unknown."; }
        public static string p() { return ""; }
        public static string ParamSeparator() { return "AND "; }
        public static string ParamsPrefix() { return " WHERE "; }
        public static string ParentIdColumn() { return "DoorID"; }
        public static string ParentKeyColumn() { return "DoorID"; }
        public static string ParentLinkColumn() { return "DoorID"; }
        public static string PermissionsParamFormat() { return "Level >= '{0}'"; }
        public static string PermissionsProcName() { return "SELECT OperatorID FROM Operators"; }
        public static string PrimaryIdColumn() { return "InID"; }
        public static string PrimaryLabelColumn() { return "FirstName"; }
        public static string PrimaryListIdFormat() { return "Event type {0} counts as coming in."; }
        public static string PrimaryTimeColumn() { return "InTime"; }
        public static string QuantityColumn() { return "EventID"; }
        public static string RecordsQuery() { return "SELECT EventType, EventDate, UserID AS Id, EventID, DoorName FROM EventsView WHERE EventID IN (SELECT MAX(EventID) FROM Events WHERE EventType IN (SELECT EventType FROM EventTypes WHERE ListType IN (10, 11)) GROUP BY UserID)"; }
        public static string RecordsQueryFailed() { return "The latest access events could not be read."; }
        public static string RemoteDataQuery() { return "SELECT c.CameraID AS CameraID, c.DoorID AS DoorID, d.Name AS DoorName, c.Url AS Url FROM Cameras c JOIN Doors d ON d.DoorID = c.DoorID"; }
        public static string SearchOrderBy() { return "EventDate DESC, EventID DESC"; }
        public static string SearchQuery() { return "SELECT * FROM EventsView"; }
        public static string SecondaryIdColumn() { return "OutID"; }
        public static string SecondaryLabelColumn() { return "Surname"; }
        public static string SecondaryListIdFormat() { return "Event type {0} counts as going out."; }
        public static string SecondaryTimeColumn() { return "OutTime"; }
        public static string SecondNumberConditionFormat() { return "DoorID = {0}"; }
        public static string Separator() { return " "; }
        public static string SourceColumn() { return "DoorName"; }
        public static string SourceValueColumn() { return "TimezoneID"; }
        public static string SystemDataQuery() { return "SELECT * FROM SiteGraphics"; }
        public static string TertiaryLabelColumn() { return "DepartmentName"; }
        public static string ThirdTextConditionFormat() { return "EventDate >= {0}"; }
        public static string TimestampColumn() { return "EventDate"; }
    }
}
