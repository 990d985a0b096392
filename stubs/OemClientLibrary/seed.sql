-- Sample data for the stand-in's database: run after schema.sql (README).
INSERT INTO Operators VALUES (1, 'System engineer', 'secret', 40);
INSERT INTO Operators VALUES (2, 'Reception', 'desk', 10);
