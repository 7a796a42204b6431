// Part of the SQL Server stand-in (see Program.cs): runs one T-SQL batch on SQLite. Control flow
// (IF/ELSE, BEGIN/END), variables, EXEC, DBCC and DISABLE/ENABLE TRIGGER run here; every other
// statement is rewritten into SQLite's dialect and run by SQLite. A sys.X view is the table sys_X,
// a table-valued sys function is that table filtered on its first columns (NULL meaning any), an
// extended procedure is a table of the same name, and @@X is a row of the serverproperty table.
// In database.sys.X, the table is that database's, attached under its name.
using System.Text;
using Microsoft.Data.Sqlite;

class TSqlError : Exception
{
    public readonly int Number;
    public TSqlError(int number, string message) : base(message) => Number = number;
}

class TSql
{
    /// <summary>
    /// Only these words end a statement, so two statements beginning with other words, such as
    /// INSERT then UPDATE, must be split by a semicolon, where SQL Server needs none.
    /// </summary>
    static readonly string[] Starts = { "SELECT", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END", "EXEC", "EXECUTE", "DBCC", "DISABLE", "ENABLE", ";" };
    readonly SqliteConnection db;
    readonly Dictionary<string, object> vars;
    readonly Tds o;
    List<string> t;
    int p;

    public TSql(SqliteConnection db, Dictionary<string, object> vars, Tds o) { this.db = db; this.vars = vars; this.o = o; }

    public void Run(string sql)
    {
        t = Lex(sql);
        for (p = 0; p < t.Count;) Statement(true);
    }

    static List<string> Lex(string s)
    {
        var r = new List<string>();
        for (int i = 0, j; i < s.Length; i = j)
        {
            char c = s[i];
            j = i + 1;
            if (char.IsWhiteSpace(c)) continue;
            if (c == '-' && j < s.Length && s[j] == '-') { j = s.IndexOf('\n', i) < 0 ? s.Length : s.IndexOf('\n', i); continue; }
            if (c == '/' && j < s.Length && s[j] == '*') { j = s.IndexOf("*/", i) < 0 ? s.Length : s.IndexOf("*/", i) + 2; continue; }
            if ((c == 'N' || c == 'n') && j < s.Length && s[j] == '\'') c = s[i = j++];
            if (c == '\'' || c == '"' || c == '[')
            {
                char q = c == '[' ? ']' : c;
                for (; j < s.Length; j++)
                    if (s[j] == q) { if (q != ']' && j + 1 < s.Length && s[j + 1] == q) j++; else break; }
                j = Math.Min(j + 1, s.Length);
            }
            else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
                while (j < s.Length && (char.IsLetterOrDigit(s[j]) || "_@#$.".Contains(s[j]) && (s[j] != '.' || char.IsDigit(c)))) j++;
            else if (j < s.Length && new[] { "<>", "!=", "<=", ">=", "||" }.Contains(s.Substring(i, 2))) j++;
            r.Add(s[i..j]);
        }
        return r;
    }

    static string Up(string s) => s.ToUpperInvariant();
    string T(int i) => i < t.Count ? t[i] : "";

    // The end of the simple statement that starts at i: the next statement keyword outside
    // parentheses and CASE ... END.
    int End(int i)
    {
        int depth = 0;
        for (i++; i < t.Count; i++)
        {
            string u = Up(t[i]);
            if (u == "(" || u == "CASE") depth++;
            else if (u == ")" || u == "END" && depth > 0) depth--;
            else if (depth == 0 && Starts.Contains(u) && !(u == "SELECT" && Up(t[i - 1]) is "UNION" or "ALL" or "EXCEPT" or "INTERSECT")) break;
        }
        return i;
    }

    int Close(int open)
    {
        for (int i = open, depth = 0; i < t.Count; i++)
            if (t[i] == "(") depth++;
            else if (t[i] == ")" && --depth == 0) return i;
        throw new TSqlError(102, "Incorrect syntax near '('.");
    }

    // Ranges of the comma-separated items in [a, b), outside parentheses.
    List<(int s, int e)> Split(int a, int b)
    {
        var r = new List<(int, int)>();
        for (int i = a, s = a, depth = 0; i <= b && a < b; i++)
            if (i == b || depth == 0 && t[i] == ",") { r.Add((s, i)); s = i + 1; }
            else if (t[i] == "(") depth++;
            else if (t[i] == ")") depth--;
        return r;
    }

    void Statement(bool run)
    {
        string u = Up(t[p]);
        if (u == ";") { p++; return; }
        if (u == "BEGIN")
        {
            for (p++; p < t.Count && Up(t[p]) != "END";) Statement(run);
            p++;
            return;
        }
        int e = End(p);
        if (u == "IF")
        {
            bool c = run && Scalar("SELECT CASE WHEN " + Sql(p + 1, e) + " THEN 1 ELSE 0 END") is long l && l == 1;
            p = e;
            Statement(run && c);
            if (Up(T(p)) == "ELSE") { p++; Statement(run && !c); }
            return;
        }
        if (run) Simple(u, p, e);
        p = e;
    }

    /// <summary>
    /// Unlike SQL Server, SET options such as NOCOUNT do nothing here. EXEC of a string runs it
    /// with this batch's variables shared both ways, where SQL Server keeps the caller's variables
    /// out of its scope. Any DBCC command but FREEPROCCACHE only returns the rows of the table
    /// named dbcc_ plus the command's name, and its arguments are ignored.
    /// </summary>
    void Simple(string u, int a, int e)
    {
        if (u == "DECLARE")
        {
            int set = t.IndexOf("=", a, e - a);
            for (int i = a + 1; i < (set > 0 ? set : e); i++) if (t[i].StartsWith('@')) vars[t[i]] = null;
            if (set > 0) vars[t[a + 1]] = Scalar("SELECT " + Sql(set + 1, e));
        }
        else if (u is "SET" or "SELECT" && T(a + 1).StartsWith('@') && !T(a + 1).StartsWith("@@") && T(a + 2) == "=") vars[t[a + 1]] = Scalar("SELECT " + Sql(a + 3, e));
        else if (u == "SET") { }
        else if (u is "EXEC" or "EXECUTE" && T(a + 1) == "(") new TSql(db, vars, o).Run((string)Scalar("SELECT " + Sql(a + 1, e)));
        else if (u is "EXEC" or "EXECUTE") Exec(a + 1, e);
        else if (u == "DBCC" && Up(T(a + 1)) == "FREEPROCCACHE") Query("DELETE FROM sys_dm_exec_query_stats; DELETE FROM sys_dm_exec_cached_plans; DELETE FROM sys_dm_exec_plan_attributes");
        else if (u == "DBCC") Query("SELECT * FROM dbcc_" + T(a + 1));
        else if (u is "DISABLE" or "ENABLE" && Up(T(a + 1)) == "TRIGGER")
        {
            vars["@__trigger"] = T(a + 2).Trim('[', ']', '"');
            vars["@__disabled"] = u == "DISABLE" ? 1 : 0;
            if (Query($"UPDATE {(Up(t[e - 1]) == "SERVER" ? "sys_server_triggers" : "sys_triggers")} SET is_disabled = @__disabled WHERE name = @__trigger") == 0)
                throw new TSqlError(1088, $"Cannot find the object \"{vars["@__trigger"]}\" because it does not exist or you do not have permissions.");
        }
        else Query(Sql(a, e));
    }

    // EXEC proc @name = value, ..., @name = @variable OUTPUT: the procedure's table filtered on the
    // input names; output variables take the first row's columns, or NULL when there is none.
    void Exec(int a, int e)
    {
        var where = new List<string>();
        var outputs = new List<(string column, string variable)>();
        foreach (var (s, f) in Split(a + 1, e))
            if (t[s].StartsWith('@') && T(s + 1) == "=")
                if (Up(t[f - 1]) is "OUTPUT" or "OUT") outputs.Add(("\"" + t[s][1..] + "\"", t[s + 2]));
                else where.Add($"\"{t[s][1..]}\" = {Sql(s + 2, f)}");
        string from = " FROM " + t[a] + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "");
        if (outputs.Count == 0) { Query("SELECT *" + from); return; }
        using var r = Command("SELECT " + string.Join(", ", outputs.Select(x => x.column)) + from).ExecuteReader();
        bool found = r.Read();
        for (int i = 0; i < outputs.Count; i++) vars[outputs[i].variable] = found && !r.IsDBNull(i) ? r.GetValue(i) : null;
    }

    SqliteCommand Command(string sql)
    {
        var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        foreach (var v in vars) cmd.Parameters.AddWithValue(v.Key, v.Value ?? DBNull.Value);
        return cmd;
    }

    object Scalar(string sql)
    {
        using var cmd = Command(sql);
        object v = cmd.ExecuteScalar();
        return v is DBNull ? null : v;
    }

    // Runs SQLite SQL, sends a result set when it returns columns, and gives the rows changed.
    int Query(string sql)
    {
        using var cmd = Command(sql);
        using var r = cmd.ExecuteReader();
        if (r.FieldCount > 0) o.Result(r);
        return r.RecordsAffected;
    }

    bool IsText(string token) => token.StartsWith('\'') || vars.TryGetValue(token, out var v) && v is string;

    // Rewrites the T-SQL in tokens [a, b) as SQLite SQL.
    string Sql(int a, int b)
    {
        var o = new StringBuilder();
        string limit = null;
        bool orderBy = false;
        Aliases(a, b);
        for (int i = a; i < b; i++)
        {
            string w = t[i], u = Up(w), next = i + 1 < b ? Up(t[i + 1]) : "", prev = i > a ? Up(t[i - 1]) : "";
            if (u == "TOP" && prev is "SELECT" or "DISTINCT") { limit = t[++i]; continue; }
            // Table hints such as WITH (NOLOCK) and dbo. prefixes are dropped, so hints have no
            // effect here.
            if (u == "WITH" && next == "(" || u == "DBO" && next == ".") { i = u == "DBO" ? i + 1 : Close(i + 1); continue; }
            if (u == "ORDER" && next == "BY") orderBy = true;
            if (w == "(" && next == "SELECT") { int c = Close(i); w = "(" + Sql(i + 1, c) + ")"; i = c; }
            else if (orderBy && w.StartsWith('\'')) throw new TSqlError(408, "A constant expression was encountered in the ORDER BY list, position 1.");
            else if (w == "+" && (IsText(t[i - 1]) || IsText(T(i + 1)))) w = "||";
            else if (w.StartsWith("@@")) w = $"(SELECT value FROM serverproperty WHERE name = '{w}')";
            else if (u == "CROSS" && next == "APPLY")
            {
                // CROSS APPLY sys.f(args) alias: a join on the function's parameter columns.
                int c = Close(i + 5), k = Up(T(c + 1)) == "AS" ? c + 2 : c + 1;
                w = $"JOIN sys_{t[i + 4]} {t[k]} ON {Filter("sys_" + t[i + 4], i + 5, c, t[k] + ".")}";
                i = k;
            }
            else if (u == "SYS" && next == ".")
            {
                if (prev == ".") Attach(t[i - 2].Trim('[', ']'));
                w = "sys_" + t[i += 2];
                if (T(i + 1) == "(") { int c = Close(i + 1); w = $"(SELECT * FROM {w} WHERE {Filter(w, i + 1, c, "")})"; i = c; }
            }
            else if (next == "(" && Function(u, i) is (string f, int c)) { w = f; i = c; }
            o.Append(o.Length == 0 || w == "." || o[^1] == '.' ? "" : " ").Append(w);
        }
        return limit == null ? o.ToString() : o + " LIMIT " + limit;
    }

    // A SELECT's "alias = expression" items become "expression AS alias".
    void Aliases(int a, int b)
    {
        if (Up(t[a]) != "SELECT") return;
        for (int i = a + 1, start = a + 1, depth = 0; i <= b; i++)
        {
            string u = i < b ? Up(t[i]) : "FROM";
            if (u == "(") depth++;
            else if (u == ")") depth--;
            else if (depth == 0 && u is "," or "FROM")
            {
                if (i - start > 2 && t[start + 1] == "=" && !t[start].StartsWith('@'))
                {
                    t.Insert(i, t[start]);
                    t.Insert(i, "AS");
                    t.RemoveRange(start, 2);
                }
                if (u == "FROM") break;
                start = i + 1;
            }
        }
    }

    // database.sys.X reads that database: its file is attached under its name, once a connection.
    void Attach(string name)
    {
        vars["@__attach"] = name;
        if ((long)Scalar("SELECT count(*) FROM pragma_database_list WHERE name = @__attach COLLATE NOCASE") > 0) return;
        vars["@__file"] = Program.DatabaseFile(name) ?? throw new TSqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        Query("ATTACH DATABASE @__file AS @__attach");
    }

    // Conditions that match a table-valued function's arguments in (open, close) to the first
    // columns of its table; a NULL argument matches any row.
    string Filter(string table, int open, int close, string prefix)
    {
        var columns = new List<string>();
        using (var cmd = db.CreateCommand())
        {
            cmd.CommandText = $"SELECT * FROM {table} LIMIT 0";
            using var r = cmd.ExecuteReader();
            for (int i = 0; i < r.FieldCount; i++) columns.Add(r.GetName(i));
        }
        var conditions = Split(open + 1, close).Select((x, k) => $"({Sql(x.s, x.e)} IS NULL OR {prefix}{columns[k]} = {Sql(x.s, x.e)})");
        return string.Join(" AND ", conditions.DefaultIfEmpty("1"));
    }

    (string, int)? Function(string name, int i)
    {
        int c = Close(i + 1);
        var args = Split(i + 2, c);
        string A(int k) => Sql(args[k].s, args[k].e);
        // DATEADD hands its datepart word to SQLite's datetime as a modifier, so only parts SQLite
        // knows by that word, such as day or month, work, and abbreviations like dd that SQL
        // Server accepts do not. GETDATE gives local time as text.
        string f = name switch
        {
            "ISNULL" => $"ifnull({A(0)}, {A(1)})",
            "GETDATE" => "datetime('now', 'localtime')",
            "DATEADD" => $"datetime({A(2)}, ({A(1)}) || ' {t[args[0].s]}')",
            "CONVERT" => Convert(Up(t[args[0].s]), args[0].e - args[0].s > 4 ? t[args[0].s + 4] : "0", A(1)),
            "SERVERPROPERTY" => $"(SELECT value FROM serverproperty WHERE name = {A(0)})",
            "IS_SRVROLEMEMBER" => $"(SELECT count(*) FROM sys_server_role_members WHERE role = {A(0)} AND member = @__login)",
            "DB_ID" => $"(SELECT database_id FROM sys_databases WHERE name = {(args.Count > 0 ? A(0) : "@__db")})",
            "DB_NAME" => args.Count > 0 ? $"(SELECT name FROM sys_databases WHERE database_id = {A(0)})" : "@__db",
            "OBJECT_NAME" => $"(SELECT name FROM sys_objects WHERE object_id = {A(0)})",
            "QUOTENAME" => $"('[' || replace({A(0)}, ']', ']]') || ']')",
            "CHARINDEX" => $"instr({A(1)}, {A(0)})",
            "SUBSTRING" => $"substr({A(0)}, {A(1)}, {A(2)})",
            _ => null
        };
        // With null, Sql keeps the name and its arguments as written, so a T-SQL function not
        // listed here reaches SQLite unchanged and, where SQLite lacks it, fails as error 50000
        // instead of running as in SQL Server.
        return f == null ? null : (f, c);
    }

    /// <summary>
    /// No CONVERT style reaches this method, so a date converted with a style comes back as
    /// SQLite's stored text rather than being formatted as SQL Server would format it.
    /// </summary>
    static string Convert(string type, string scale, string value) =>
        type.Contains("INT") ? $"CAST({value} AS INTEGER)"
        : type is "DECIMAL" or "NUMERIC" ? $"round({value}, {scale})"
        : type is "FLOAT" or "REAL" ? $"CAST({value} AS REAL)"
        : $"CAST({value} AS TEXT)";
}
