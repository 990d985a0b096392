-- Schema of the stand-in's database (see OemClient.cs). Declared types INT, SMALLINT, BOOL, DATETIME
-- and BLOB come back typed as Int32, Int16, Boolean, DateTime and Byte[]; INTEGER keys as Int32.
CREATE TABLE DatabaseVersion (Version TEXT NOT NULL);
CREATE TABLE Options (Name TEXT PRIMARY KEY, Value TEXT NOT NULL);
CREATE TABLE Operators (OperatorID INT PRIMARY KEY, Name TEXT NOT NULL, Password TEXT NOT NULL, Level INT NOT NULL);
CREATE TABLE Departments (DepartmentID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE AccessLevels (AccessLevelID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE AccessLevelDetails (AccessLevelDetailID INTEGER PRIMARY KEY, AccessLevelID INT NOT NULL, DoorID INT NOT NULL, TimezoneID INT NOT NULL);
CREATE TABLE Timezones (TimezoneID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
-- Times of day on 1899-12-30; Days is a bit set (bit 0 Monday ... bit 6 Sunday).
CREATE TABLE Timeslots (TimeslotID INTEGER PRIMARY KEY, TimezoneID INT NOT NULL, StartTime DATETIME NOT NULL, EndTime DATETIME NOT NULL, Days SMALLINT NOT NULL);
CREATE TABLE Users (UserID INTEGER PRIMARY KEY, FirstName TEXT NOT NULL, MiddleName TEXT NOT NULL DEFAULT '', Surname TEXT NOT NULL,
    Telephone TEXT NOT NULL DEFAULT '', Extension TEXT NOT NULL DEFAULT '', Fax TEXT NOT NULL DEFAULT '', PIN TEXT NOT NULL DEFAULT '',
    AccessLevelID INT NOT NULL DEFAULT 0, DepartmentID INT NOT NULL DEFAULT 0, AntiPassback BOOL NOT NULL DEFAULT 0,
    AlarmUser BOOL NOT NULL DEFAULT 0, Active BOOL NOT NULL DEFAULT 1, ActivationDate DATETIME NOT NULL, ExpiryDate DATETIME NOT NULL, Notes TEXT);
CREATE TABLE Cards (CardNumber INT PRIMARY KEY, UserID INT NOT NULL, CardType INT NOT NULL, Active BOOL NOT NULL);
CREATE TABLE VehicleRegistrations (RegistrationID INTEGER PRIMARY KEY, UserID INT NOT NULL, Registration TEXT NOT NULL UNIQUE);
-- Status bit 0x10: the door has an alarm register. OpenTime 0: normal, else the open time last commanded.
CREATE TABLE Doors (DoorID INT PRIMARY KEY, Address INT NOT NULL, Name TEXT NOT NULL, Status INT NOT NULL DEFAULT 0,
    Mode INT NOT NULL DEFAULT 0, OpenTime INT NOT NULL DEFAULT 0, Monitored BOOL NOT NULL DEFAULT 0);
CREATE TABLE Cameras (CameraID INTEGER PRIMARY KEY, DoorID INT NOT NULL, Url TEXT NOT NULL);
CREATE TABLE DeviceCommands (CommandID INTEGER PRIMARY KEY, IssuedAt DATETIME NOT NULL, Device TEXT NOT NULL, DeviceID INT NOT NULL, Setting INT NOT NULL, Value INT NOT NULL);
CREATE TABLE IoBoards (IoBoardID INT PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE IoBoardInputs (IoBoardID INT NOT NULL, InputID INT NOT NULL, InputName TEXT, InputActive BOOL NOT NULL DEFAULT 0, PRIMARY KEY (IoBoardID, InputID));
CREATE TABLE IoBoardOutputs (IoBoardID INT NOT NULL, OutputID INT NOT NULL, OutputName TEXT, OutputActive BOOL NOT NULL DEFAULT 0, RelayIndex INT NOT NULL, PRIMARY KEY (IoBoardID, OutputID));
-- ListType 10: event types of someone coming in, 11: of someone going out (presence).
CREATE TABLE EventTypes (EventType INT PRIMARY KEY, Description TEXT NOT NULL, ListType INT NOT NULL DEFAULT 0);
CREATE TABLE Events (EventID INTEGER PRIMARY KEY, EventDate DATETIME NOT NULL, EventType INT NOT NULL, EventSubType INT NOT NULL DEFAULT 0,
    DoorID INT NOT NULL DEFAULT 0, UserID INT NOT NULL DEFAULT 0, CardNumber INT NOT NULL DEFAULT 0, Details TEXT,
    Alarm BOOL NOT NULL DEFAULT 0, Silenced BOOL NOT NULL DEFAULT 0);
CREATE TABLE SiteGraphics (GraphicID INTEGER PRIMARY KEY, Name TEXT NOT NULL, ImageName TEXT NOT NULL);
CREATE TABLE SiteGraphicIcons (IconID INTEGER PRIMARY KEY, GraphicID INT NOT NULL, DoorID INT NOT NULL, X INT NOT NULL, Y INT NOT NULL, ImageName TEXT NOT NULL);
CREATE TABLE Images (ImageName TEXT PRIMARY KEY, Data BLOB NOT NULL);
CREATE VIEW UsersView AS SELECT u.*, a.Name AS AccessLevelName, d.Name AS DepartmentName FROM Users u
    LEFT JOIN AccessLevels a ON a.AccessLevelID = u.AccessLevelID LEFT JOIN Departments d ON d.DepartmentID = u.DepartmentID;
CREATE VIEW EventsView AS SELECT e.*, t.Description AS EventDescription, d.Name AS DoorName, u.FirstName AS FirstName, u.Surname AS Surname
    FROM Events e LEFT JOIN EventTypes t ON t.EventType = e.EventType LEFT JOIN Doors d ON d.DoorID = e.DoorID LEFT JOIN Users u ON u.UserID = e.UserID;
