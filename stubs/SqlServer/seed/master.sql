-- SQL Server stand-in: master, with the server-wide views, logins, settings and statistics.
CREATE TABLE serverproperty (name TEXT COLLATE NOCASE PRIMARY KEY, value);
INSERT INTO serverproperty VALUES
  ('productversion', '15.0.2000.5'), ('edition', 'Developer Edition (64-bit)'), ('collation', 'SQL_Latin1_General_CP1_CI_AS'),
  ('@@language', 'us_english'), ('@@servername', 'SQLSTUB'), ('@@options', 5496),
  ('@@version', 'Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (X64) stand-in on SQLite');

-- Logins: SQL logins with their passwords, and the Windows login of ../windows-login, which has none.
CREATE TABLE sys_server_principals (name TEXT COLLATE NOCASE PRIMARY KEY, password TEXT);
INSERT INTO sys_server_principals VALUES ('sa', 'Stub#Admin1'), ('reader', 'Stub#Reader1'), ('SQLSTUB\operator', NULL);
CREATE TABLE sys_server_role_members (role TEXT COLLATE NOCASE, member TEXT COLLATE NOCASE);
INSERT INTO sys_server_role_members VALUES ('sysadmin', 'sa'), ('sysadmin', 'SQLSTUB\operator');

CREATE TABLE sys_databases (database_id INTEGER PRIMARY KEY, name TEXT COLLATE NOCASE, recovery_model_desc TEXT, compatibility_level INTEGER,
  collation_name TEXT, snapshot_isolation_state INTEGER, user_access_desc TEXT, state_desc TEXT, is_parameterization_forced INTEGER,
  is_published INTEGER, is_subscribed INTEGER);
INSERT INTO sys_databases VALUES
  (1, 'master', 'SIMPLE', 150, 'SQL_Latin1_General_CP1_CI_AS', 1, 'MULTI_USER', 'ONLINE', 0, 0, 0),
  (2, 'tempdb', 'SIMPLE', 150, 'SQL_Latin1_General_CP1_CI_AS', 1, 'MULTI_USER', 'ONLINE', 0, 0, 0),
  (3, 'model', 'FULL', 150, 'SQL_Latin1_General_CP1_CI_AS', 0, 'MULTI_USER', 'ONLINE', 0, 0, 0),
  (4, 'msdb', 'SIMPLE', 150, 'SQL_Latin1_General_CP1_CI_AS', 1, 'MULTI_USER', 'ONLINE', 0, 0, 0),
  (5, 'SalesDemo', 'FULL', 150, 'SQL_Latin1_General_CP1_CI_AS', 0, 'MULTI_USER', 'ONLINE', 0, 0, 0),
  (6, 'HRDemo', 'SIMPLE', 140, 'Latin1_General_CI_AS', 0, 'MULTI_USER', 'ONLINE', 0, 0, 0);
CREATE TABLE sys_master_files (database_id INTEGER, file_id INTEGER, physical_name TEXT, size INTEGER);
INSERT INTO sys_master_files VALUES
  (1, 1, 'C:\SQLData\master.mdf', 640), (1, 2, 'C:\SQLData\mastlog.ldf', 256), (2, 1, 'C:\SQLData\tempdb.mdf', 1024),
  (3, 1, 'C:\SQLData\model.mdf', 512), (4, 1, 'C:\SQLData\MSDBData.mdf', 2048),
  (5, 1, 'C:\SQLData\SalesDemo.mdf', 12800), (5, 2, 'C:\SQLData\SalesDemo_log.ldf', 2560), (6, 1, 'C:\SQLData\HRDemo.mdf', 1280);

CREATE TABLE sys_server_triggers (name TEXT COLLATE NOCASE, is_disabled INTEGER DEFAULT 0);
INSERT INTO sys_server_triggers (name) VALUES ('trg_audit_logins');
INSERT INTO sys_triggers (name) VALUES ('trg_ddl_guard');
CREATE TABLE sys_dm_exec_connections (local_net_address TEXT, local_tcp_port INTEGER);

CREATE TABLE dbcc_useroptions ("Set Option" TEXT, Value TEXT);
INSERT INTO dbcc_useroptions VALUES ('textsize', '2147483647'), ('language', 'us_english'), ('dateformat', 'mdy'), ('datefirst', '7'),
  ('lock_timeout', '-1'), ('quoted_identifier', 'SET'), ('arithabort', 'SET'), ('ansi_null_dflt_on', 'SET'), ('ansi_warnings', 'SET'),
  ('ansi_padding', 'SET'), ('ansi_nulls', 'SET'), ('concat_null_yields_null', 'SET'), ('isolation level', 'read committed');
CREATE TABLE xp_fixeddrives (drive TEXT, "MB free" INTEGER);
INSERT INTO xp_fixeddrives VALUES ('C', 51200), ('D', 204800);
CREATE TABLE xp_instance_regread (rootkey TEXT, key TEXT, value_name TEXT, value TEXT);
INSERT INTO xp_instance_regread VALUES ('HKEY_LOCAL_MACHINE', 'Software\Microsoft\MSSQLServer\MSSQLServer', 'DefaultLog', 'D:\SQLLogs\');

-- Plan cache and query statistics of SalesDemo (database_id 5).
CREATE TABLE sys_dm_exec_query_stats (plan_handle TEXT, execution_count INTEGER, min_elapsed_time INTEGER, max_elapsed_time INTEGER,
  last_elapsed_time INTEGER, total_elapsed_time INTEGER, total_worker_time INTEGER, last_worker_time INTEGER, min_worker_time INTEGER,
  max_worker_time INTEGER, total_physical_reads INTEGER, last_physical_reads INTEGER, min_physical_reads INTEGER, max_physical_reads INTEGER,
  total_logical_writes INTEGER, last_logical_writes INTEGER, min_logical_writes INTEGER, max_logical_writes INTEGER, total_logical_reads INTEGER,
  last_logical_reads INTEGER, min_logical_reads INTEGER, max_logical_reads INTEGER, creation_time TEXT, last_execution_time TEXT);
INSERT INTO sys_dm_exec_query_stats VALUES
  ('0x0601', 250, 120, 9800, 310, 182000, 95000, 280, 90, 4100, 40, 0, 0, 12, 0, 0, 0, 0, 845000, 3380, 3300, 3500, datetime('now', 'localtime', '-5 days'), datetime('now', 'localtime', '-1 hours')),
  ('0x0602', 42, 900, 45000, 1200, 610000, 520000, 11000, 800, 44000, 300, 2, 0, 40, 12, 0, 0, 1, 120000, 2900, 2800, 3100, datetime('now', 'localtime', '-3 days'), datetime('now', 'localtime', '-6 hours')),
  ('0x0603', 15, 50, 600, 70, 2100, 1500, 90, 40, 200, 0, 0, 0, 0, 0, 0, 0, 0, 3000, 200, 190, 210, datetime('now', 'localtime', '-2 days'), datetime('now', 'localtime', '-1 days'));
CREATE TABLE sys_dm_exec_sql_text (plan_handle TEXT, dbid INTEGER, text TEXT);
INSERT INTO sys_dm_exec_sql_text VALUES
  ('0x0601', 5, 'SELECT o.id, o.amount FROM Orders o WHERE o.order_date > @from'),
  ('0x0602', 5, 'SELECT c.name, SUM(o.amount) FROM Customers c JOIN Orders o ON o.customer_id = c.id GROUP BY c.name'),
  ('0x0603', 5, 'SELECT * FROM Customers WHERE city = @city');
CREATE TABLE sys_dm_exec_query_plan (plan_handle TEXT, dbid INTEGER, query_plan TEXT);
INSERT INTO sys_dm_exec_query_plan VALUES
  ('0x0601', 5, '<ShowPlanXML xmlns="http://schemas.microsoft.com/sqlserver/2004/07/showplan" Version="1.5"><BatchSequence><Batch><Statements><StmtSimple StatementText="SELECT o.id, o.amount FROM Orders o" StatementType="SELECT"><QueryPlan><RelOp PhysicalOp="Index Seek" LogicalOp="Index Seek"><IndexScan><Object Table="[Orders]" Index="[IX_Orders_Date]" /></IndexScan></RelOp></QueryPlan></StmtSimple></Statements></Batch></BatchSequence></ShowPlanXML>'),
  ('0x0602', 5, '<ShowPlanXML xmlns="http://schemas.microsoft.com/sqlserver/2004/07/showplan" Version="1.5"><BatchSequence><Batch><Statements><StmtSimple StatementText="SELECT c.name, SUM(o.amount)" StatementType="SELECT"><QueryPlan><RelOp PhysicalOp="Hash Match" LogicalOp="Aggregate"><RelOp PhysicalOp="Clustered Index Scan" LogicalOp="Clustered Index Scan"><IndexScan><Object Table="[Orders]" Index="[PK_Orders]" /></IndexScan></RelOp></RelOp></QueryPlan></StmtSimple></Statements></Batch></BatchSequence></ShowPlanXML>'),
  ('0x0603', 5, '<ShowPlanXML xmlns="http://schemas.microsoft.com/sqlserver/2004/07/showplan" Version="1.5"><BatchSequence><Batch><Statements><StmtSimple StatementText="SELECT * FROM Customers" StatementType="SELECT"><QueryPlan><RelOp PhysicalOp="Clustered Index Scan" LogicalOp="Clustered Index Scan"><IndexScan><Object Table="[Customers]" Index="[PK_Customers]" /></IndexScan></RelOp></QueryPlan></StmtSimple></Statements></Batch></BatchSequence></ShowPlanXML>');
CREATE TABLE sys_dm_exec_cached_plans (plan_handle TEXT);
INSERT INTO sys_dm_exec_cached_plans VALUES ('0x0601'), ('0x0602'), ('0x0603');
CREATE TABLE sys_dm_exec_plan_attributes (plan_handle TEXT, attribute TEXT, value);
INSERT INTO sys_dm_exec_plan_attributes VALUES ('0x0601', 'dbid', 5), ('0x0602', 'dbid', 5), ('0x0603', 'dbid', 5);

-- Index statistics of SalesDemo; a table-valued function's parameters are its first columns.
CREATE TABLE sys_dm_db_index_physical_stats (database_id INTEGER, object_id INTEGER, index_id INTEGER, partition_number INTEGER, mode TEXT,
  avg_fragmentation_in_percent REAL, record_count INTEGER, page_count INTEGER);
INSERT INTO sys_dm_db_index_physical_stats VALUES
  (5, 1001, 1, 1, 'DETAILED', 12.5, 1500, 40), (5, 1002, 1, 1, 'DETAILED', 45.2, 25000, 900),
  (5, 1002, 2, 1, 'DETAILED', 8.75, 25000, 1280), (5, 1002, 3, 1, 'DETAILED', 36.0, 25000, 640);
CREATE TABLE sys_dm_db_index_usage_stats (database_id INTEGER, object_id INTEGER, index_id INTEGER, user_seeks INTEGER, user_scans INTEGER);
INSERT INTO sys_dm_db_index_usage_stats VALUES (5, 1001, 1, 10, 5), (5, 1002, 1, 120, 3), (5, 1002, 2, 0, 0);
