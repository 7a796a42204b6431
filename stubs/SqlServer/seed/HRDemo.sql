-- SQL Server stand-in: the user database HRDemo, with its tables and catalog rows.
CREATE TABLE Employees (id INTEGER PRIMARY KEY, name TEXT, title TEXT, hired TEXT);
INSERT INTO Employees VALUES (1, 'Ada Park', 'DBA', '2019-04-01'), (2, 'Ben Ortiz', 'Developer', '2021-09-15');

INSERT INTO sys_objects VALUES (2001, 'Employees', 'U');
INSERT INTO sys_tables (object_id, name) VALUES (2001, 'Employees');
INSERT INTO sys_indexes VALUES (2001, 1, 'PK_Employees', 'CLUSTERED', 1);
INSERT INTO sys_sysindexes VALUES (2001, 1, 2, 1);
INSERT INTO sys_dm_db_partition_stats VALUES (2001, 1, 2);
