-- Sample data for the stand-in's database: run after schema.sql (README).
INSERT INTO DatabaseVersion VALUES ('5.3');
INSERT INTO Options VALUES ('CardTypes', 'Extended');
INSERT INTO Operators VALUES (1, 'Engineer', 'secret', 40);
INSERT INTO Operators VALUES (2, 'Reception', 'desk', 10);
INSERT INTO Operators VALUES (3, 'Reception', 'night', 20);
INSERT INTO Departments VALUES (1, 'Office'), (2, 'Workshop');
INSERT INTO AccessLevels VALUES (1, 'All doors, always'), (2, 'Front door, working hours');
INSERT INTO Timezones VALUES (1, 'Always'), (2, 'Working hours');
INSERT INTO Timeslots VALUES (1, 1, '1899-12-30 00:00:00', '1899-12-30 23:59:59', 127),
    (2, 2, '1899-12-30 08:00:00', '1899-12-30 12:30:00', 31), (3, 2, '1899-12-30 13:00:00', '1899-12-30 18:00:00', 31);
INSERT INTO Doors VALUES (1, 1001, 'Front door', 16, 0, 0, 0), (2, 1002, 'Workshop door', 0, 0, 0, 0), (3, 1003, 'Yard gate', 16, 0, 0, 0);
INSERT INTO AccessLevelDetails VALUES (1, 1, 1, 1), (2, 1, 2, 1), (3, 1, 3, 1), (4, 2, 1, 2);
INSERT INTO Users (UserID, FirstName, Surname, Telephone, PIN, AccessLevelID, DepartmentID, ActivationDate, ExpiryDate, Notes) VALUES
    (1, 'Anna', 'Berg', '0100 200', '1234', 1, 1, '2024-01-01 00:00:00', '2030-12-31 00:00:00', NULL),
    (2, 'Carl', 'Dunn', '0100 201', '2345', 2, 1, '2024-01-01 00:00:00', '2030-12-31 00:00:00', 'Part time'),
    (3, 'Erik', 'Falk', '', '3456', 1, 2, '2024-03-01 00:00:00', '2030-12-31 00:00:00', NULL),
    (4, 'Greta', 'Holm', '', '4567', 2, 2, '2024-03-01 00:00:00', '2030-12-31 00:00:00', NULL);
INSERT INTO Cards VALUES (100001, 1, 0, 1), (100002, 2, 0, 1), (100003, 3, 1, 1), (100004, 4, 0, 0);
INSERT INTO VehicleRegistrations VALUES (1, 3, 'AB12 CDE');
INSERT INTO Cameras VALUES (1, 1, 'http://localhost:8081/cameras/front'), (2, 3, 'http://localhost:8081/cameras/yard');
INSERT INTO IoBoards VALUES (1, 'Plant room board');
INSERT INTO IoBoardInputs VALUES (1, 1, 'Fire panel', 0), (1, 2, NULL, 1);
INSERT INTO IoBoardOutputs VALUES (1, 1, 'Siren', 0, 0), (1, 2, 'Yard lights', 1, 1);
INSERT INTO EventTypes VALUES (20, 'Door opened', 0), (30, 'Access granted, coming in', 10), (31, 'Access granted, going out', 11),
    (40, 'Access denied', 0), (50, 'Door forced open', 0);
INSERT INTO Events (EventID, EventDate, EventType, DoorID, UserID, CardNumber, Alarm) VALUES
    (1, '2024-05-02 07:58:10', 30, 1, 1, 100001, 0), (2, '2024-05-02 08:05:42', 30, 1, 2, 100002, 0),
    (3, '2024-05-02 08:20:03', 30, 2, 3, 100003, 0), (4, '2024-05-02 12:31:17', 31, 1, 2, 100002, 0),
    (5, '2024-05-02 13:02:55', 40, 2, 4, 100004, 0), (6, '2024-05-02 22:14:09', 50, 3, 0, 0, 1);
INSERT INTO SiteGraphics VALUES (1, 'Ground floor', 'ground-floor.png');
INSERT INTO SiteGraphicIcons VALUES (1, 1, 1, 40, 60, 'door.png'), (2, 1, 3, 120, 20, 'door.png');
INSERT INTO Images VALUES ('ground-floor.png', X'89504E470D0A1A0A0000000D4948445200000002000000020802000000FDD49A730000000E49444154789C633801060C100A0041AE096103A79DC30000000049454E44AE426082'),
    ('door.png', X'89504E470D0A1A0A0000000D4948445200000001000000010802000000907753DE0000000C49444154789C6360686000000104008170F6C7A50000000049454E44AE426082');
