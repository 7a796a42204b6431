-- SQL Server stand-in: the user database SalesDemo, with its tables and catalog rows.
CREATE TABLE Customers (id INTEGER PRIMARY KEY, name TEXT, code TEXT, city TEXT, balance REAL);
INSERT INTO Customers VALUES (1, 'Acme Corp', '00123', 'Springfield', 1500.5), (2, 'Bolt, "Nut" & Co', 'B-77', 'Shelbyville', 250.0),
  (3, 'Cobalt Ltd', '00456', 'Springfield', 0.0);
CREATE TABLE Orders (id INTEGER PRIMARY KEY, customer_id INTEGER, amount REAL, order_date TEXT);
INSERT INTO Orders VALUES (10, 1, 99.95, '2026-11-02 10:15:00'), (11, 1, 150.0, '2026-11-20 14:00:00'), (12, 2, 42.5, '2026-12-01 09:30:00');

INSERT INTO sys_objects VALUES (1001, 'Customers', 'U'), (1002, 'Orders', 'U');
INSERT INTO sys_tables (object_id, name) VALUES (1001, 'Customers'), (1002, 'Orders');
INSERT INTO sys_indexes VALUES (1001, 1, 'PK_Customers', 'CLUSTERED', 1), (1002, 1, 'PK_Orders', 'CLUSTERED', 1),
  (1002, 2, 'IX_Orders_Date', 'NONCLUSTERED', 0), (1002, 3, 'IX_Orders_Amount', 'NONCLUSTERED', 0);
INSERT INTO sys_sysindexes VALUES (1001, 1, 1500, 40), (1002, 1, 25000, 900);
INSERT INTO sys_dm_db_partition_stats VALUES (1001, 1, 1500), (1002, 1, 25000), (1002, 2, 25000), (1002, 3, 25000);
INSERT INTO sys_triggers (name) VALUES ('trg_sales_schema');
