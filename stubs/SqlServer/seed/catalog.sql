-- SQL Server stand-in: the per-database catalog, run first in every database. Each sys.X view
-- that the window reads is the plain table sys_X.
CREATE TABLE sys_objects (object_id INTEGER PRIMARY KEY, name TEXT COLLATE NOCASE, type TEXT);
CREATE TABLE sys_tables (object_id INTEGER PRIMARY KEY, name TEXT COLLATE NOCASE, is_ms_shipped INTEGER DEFAULT 0);
CREATE TABLE sys_indexes (object_id INTEGER, index_id INTEGER, name TEXT COLLATE NOCASE, type_desc TEXT, is_primary_key INTEGER DEFAULT 0);
CREATE TABLE sys_sysindexes (id INTEGER, indid INTEGER, rows INTEGER, dpages INTEGER);
CREATE TABLE sys_dm_db_partition_stats (object_id INTEGER, index_id INTEGER, row_count INTEGER);
CREATE TABLE sys_triggers (name TEXT COLLATE NOCASE, is_disabled INTEGER DEFAULT 0, parent_class INTEGER DEFAULT 0);
