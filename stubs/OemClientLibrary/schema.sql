-- Schema of the stand-in's database (see OemClient.cs). Declared types INT, BOOL, DATETIME
-- and BLOB come back typed as Int32, Boolean, DateTime and Byte[].
CREATE TABLE Operators (OperatorID INT PRIMARY KEY, Name TEXT NOT NULL, Password TEXT NOT NULL, Level INT NOT NULL);
