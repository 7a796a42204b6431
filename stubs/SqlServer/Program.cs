// Stand-in for Microsoft SQL Server, used because no SQL Server can run on these machines.
// It listens on 127.0.0.1 at the port given on its command line, speaks the part of TDS 7.4 that
// System.Data.SqlClient uses (PRELOGIN without encryption, LOGIN7 with a SQL login or integrated
// security, SQL batches and RPC sp_executesql) and hands each batch to TSql, which runs it on
// SQLite databases built at start from seed/catalog.sql and seed/<database>.sql.
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

static class Program
{
    static string dataDir;

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        dataDir = Path.Combine(Path.GetTempPath(), "sqlserver-stub-" + port);
        // Every start deletes and rebuilds the databases from the seed scripts, so nothing written
        // through the stub outlives its process, unlike SQL Server, which keeps its data files.
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        Directory.CreateDirectory(dataDir);
        string seed = Path.Combine(AppContext.BaseDirectory, "seed");
        string catalog = File.ReadAllText(Path.Combine(seed, "catalog.sql"));
        foreach (string file in Directory.GetFiles(seed, "*.sql").Where(f => Path.GetFileName(f) != "catalog.sql"))
        {
            using var db = new SqliteConnection("Data Source=" + Path.Combine(dataDir, Path.GetFileNameWithoutExtension(file) + ".db"));
            db.Open();
            using var cmd = db.CreateCommand();
            cmd.CommandText = catalog + File.ReadAllText(file);
            cmd.ExecuteNonQuery();
        }
        using (var db = Open("master"))
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = "INSERT INTO sys_dm_exec_connections (local_net_address, local_tcp_port) VALUES ('127.0.0.1', @port)";
            cmd.Parameters.AddWithValue("@port", port);
            cmd.ExecuteNonQuery();
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    // Opens a database by name, case-insensitively, with master attached so that server-wide
    // tables resolve from any database; null when there is no such database.
    static SqliteConnection Open(string name)
    {
        string file = DatabaseFile(name);
        if (file == null) return null;
        var db = new SqliteConnection("Pooling=False;Data Source=" + file);
        db.Open();
        using var cmd = db.CreateCommand();
        cmd.CommandText = "ATTACH DATABASE @file AS master";
        cmd.Parameters.AddWithValue("@file", Path.Combine(dataDir, "master.db"));
        cmd.ExecuteNonQuery();
        return db;
    }

    // A database's file, found by its name case-insensitively; null when there is none.
    public static string DatabaseFile(string name) => Directory.GetFiles(dataDir, "*.db").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));

    static void Serve(TcpClient client)
    {
        SqliteConnection db = null;
        string login = null;
        try
        {
            using var s = client.GetStream();
            while (true)
            {
                var body = Read(s, out byte type);
                var o = new Tds { Proc = type == 3 };
                if (type == 0x12) o.PreLogin();
                else if (type == 0x10) db = Login(body, o, s, out login);
                else if (type == 6) o.Done(0xFD, 0x20, 0, 0);
                else Run(type, body, db, login, o);
                o.Send(s);
            }
        }
        catch (IOException) { }
        finally { db?.Dispose(); client.Dispose(); }
    }

    // One message: the bodies of its packets, joined.
    static byte[] Read(Stream s, out byte type)
    {
        var head = new byte[8];
        s.ReadExactly(head);
        type = head[0];
        var body = new MemoryStream();
        for (var h = head; ; s.ReadExactly(h))
        {
            var part = new byte[(h[2] << 8 | h[3]) - 8];
            s.ReadExactly(part);
            body.Write(part);
            if ((h[1] & 1) != 0) return body.ToArray();
        }
    }

    static SqliteConnection Login(byte[] b, Tds o, Stream s, out string user)
    {
        string Field(int at) => Encoding.Unicode.GetString(b, BitConverter.ToUInt16(b, at), BitConverter.ToUInt16(b, at + 2) * 2);
        user = Field(40);
        // LOGIN7 scrambles the password: each byte has its nibbles swapped and is XORed with 0xA5.
        var pwd = new byte[BitConverter.ToUInt16(b, 46) * 2];
        for (int i = 0; i < pwd.Length; i++)
        {
            int x = b[BitConverter.ToUInt16(b, 44) + i] ^ 0xA5;
            pwd[i] = (byte)(x >> 4 | x << 4);
        }
        string database = Field(68);
        if (database == "") database = "master";
        object password = Encoding.Unicode.GetString(pwd);
        if ((b[25] & 0x80) != 0)
        {
            // Integrated security: the client's SSPI blobs go to NegotiateAuthentication, each answer
            // back in an SSPI token, until it names the Windows user, who has no password.
            using var sspi = new NegotiateAuthentication(new NegotiateAuthenticationServerOptions());
            var blob = b.AsSpan(BitConverter.ToUInt16(b, 78), BitConverter.ToUInt16(b, 80)).ToArray();
            NegotiateAuthenticationStatusCode status;
            while ((blob = sspi.GetOutgoingBlob(blob, out status)) != null && status == NegotiateAuthenticationStatusCode.ContinueNeeded)
            {
                var t = new Tds();
                t.Sspi(blob);
                t.Send(s);
                blob = Read(s, out _);
            }
            if (status != NegotiateAuthenticationStatusCode.Completed)
                return o.LoginFailed(18452, "Login failed. The login is from an untrusted domain and cannot be used with Integrated authentication.");
            user = sspi.RemoteIdentity.Name;
            password = DBNull.Value;
        }
        using (var master = Open("master"))
        using (var cmd = master.CreateCommand())
        {
            // A login is just a row of sys_server_principals whose password equals the sent text,
            // and an integrated login needs a NULL password there; SQL Server stores only password
            // hashes.
            cmd.CommandText = "SELECT count(*) FROM sys_server_principals WHERE name = @name AND password IS @password";
            cmd.Parameters.AddWithValue("@name", user);
            cmd.Parameters.AddWithValue("@password", password);
            if ((long)cmd.ExecuteScalar() == 0) return o.LoginFailed(18456, $"Login failed for user '{user}'.");
        }
        var db = Open(database);
        if (db == null)
        {
            o.Error(4060, 11, $"Cannot open database \"{database}\" requested by the login. The login failed.");
            return o.LoginFailed(18456, $"Login failed for user '{user}'.");
        }
        o.LoginAck(database);
        return db;
    }

    static void Run(byte type, byte[] b, SqliteConnection db, string login, Tds o)
    {
        var vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { ["@__login"] = login, ["@__db"] = Path.GetFileNameWithoutExtension(db.DataSource) };
        bool error = false;
        try
        {
            int p = BitConverter.ToInt32(b, 0);
            string sql = type == 1 ? Encoding.Unicode.GetString(b, p, b.Length - p) : Rpc(b, p, vars);
            new TSql(db, vars, o).Run(sql);
        }
        catch (Exception e)
        {
            // Errors from SQLite itself, and any other exception, reach the client as error 50000
            // with severity 16 and SQLite's message, not as the numbers SQL Server would raise.
            o.Error(e is TSqlError t ? t.Number : 50000, 16, e.Message);
            error = true;
        }
        if (o.Proc) { o.B(0x79); o.I32(0); }
        o.Done(o.Proc ? 0xFE : 0xFD, error ? 2 : 0, 0, 0);
    }

    // sp_executesql: the statement, the parameter declarations, then one value a parameter.
    static string Rpc(byte[] b, int p, Dictionary<string, object> vars)
    {
        if (BitConverter.ToUInt16(b, p) != 0xFFFF || BitConverter.ToUInt16(b, p + 2) != 10)
            throw new TSqlError(2812, "Only sp_executesql is supported by this stand-in.");
        var values = new List<object>();
        for (p += 6; p < b.Length;)
        {
            string name = Encoding.Unicode.GetString(b, p + 1, b[p] * 2);
            p += b[p] * 2 + 2;
            values.Add(Value(b, ref p));
            // The parameter declarations and each parameter's status byte are never used, so
            // parameters are untyped and an OUTPUT parameter of sp_executesql is not sent back,
            // unlike SQL Server.
            if (values.Count > 2) vars[name] = values[^1];
        }
        return (string)values[0];
    }

    static object Value(byte[] b, ref int p)
    {
        byte type = b[p++];
        if (type == 0xE7)
        {
            int max = BitConverter.ToUInt16(b, p);
            p += 7;
            if (max != 0xFFFF)
            {
                int n = BitConverter.ToUInt16(b, p);
                p += 2 + (n == 0xFFFF ? 0 : n);
                return n == 0xFFFF ? null : Encoding.Unicode.GetString(b, p - n, n);
            }
            long total = BitConverter.ToInt64(b, p);
            p += 8;
            if (total == -1) return null;
            var text = new StringBuilder();
            for (int n; (n = BitConverter.ToInt32(b, p)) != 0; p += n) text.Append(Encoding.Unicode.GetString(b, p += 4, n));
            p += 4;
            return text.ToString();
        }
        if (type == 0x63)
        {
            int n = BitConverter.ToInt32(b, p + 9);
            p += 13 + Math.Max(n, 0);
            return n < 0 ? null : Encoding.Unicode.GetString(b, p - n, n);
        }
        throw new TSqlError(8016, $"Parameter type 0x{type:X2} is not supported by this stand-in.");
    }
}

// A TDS response under construction: tokens written little-endian, sent as packets of type 4.
class Tds
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    static readonly Regex DateLike = new(@"^\d{4}-\d\d-\d\d( \d\d:\d\d(:\d\d(\.\d+)?)?)?$");
    readonly MemoryStream m = new();
    public bool Proc;

    public void B(int v) => m.WriteByte((byte)v);
    public void U16(int v) { B(v); B(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    void Bytes(byte[] v) => m.Write(v);
    void BVar(string v) { B(v.Length); Bytes(Encoding.Unicode.GetBytes(v)); }

    // A token with a two-byte length before its body.
    void Token(int token, Action<Tds> body)
    {
        var t = new Tds();
        body(t);
        B(token);
        U16((int)t.m.Length);
        Bytes(t.m.ToArray());
    }

    public void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID (empty), MARS, then their data.
        byte[] options = { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF };
        Bytes(options);
        Bytes(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
    }

    public void LoginAck(string database)
    {
        Token(0xE3, t => { t.B(1); t.BVar(database); t.BVar("master"); });
        Token(0xE3, t => { t.B(7); t.B(5); t.Bytes(Collation); t.B(0); });
        Token(0xAD, t => { t.B(1); t.Bytes(new byte[] { 0x74, 0, 0, 4 }); t.BVar("Microsoft SQL Server"); t.Bytes(new byte[] { 15, 0, 0x07, 0xD0 }); });
        Done(0xFD, 0, 0, 0);
    }

    public void Sspi(byte[] blob) { B(0xED); U16(blob.Length); Bytes(blob); }

    public SqliteConnection LoginFailed(int number, string message)
    {
        Error(number, 14, message);
        Done(0xFD, 2, 0, 0);
        return null;
    }

    public void Error(int number, int severity, string message) => Token(0xAA, t =>
    {
        t.I32(number); t.B(1); t.B(severity);
        t.U16(message.Length); t.Bytes(Encoding.Unicode.GetBytes(message));
        t.BVar("localhost"); t.BVar(""); t.I32(1);
    });

    public void Done(int token, int status, int command, long rows) { B(token); U16(status); U16(command); I64(rows); }

    // One result set; a column's type follows its values: bigint, float, datetime or nvarchar(max).
    public void Result(SqliteDataReader r)
    {
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[r.FieldCount];
            r.GetValues(row);
            rows.Add(row);
        }
        var types = new byte[r.FieldCount];
        B(0x81);
        U16(r.FieldCount);
        for (int c = 0; c < r.FieldCount; c++)
        {
            var values = rows.Select(x => x[c]).Where(x => x is not DBNull).ToList();
            // Column types come from the values sent, not from a declared schema as in SQL Server:
            // an int column arrives as bigint, text shaped like a date arrives as datetime, and a
            // column with only NULLs, or with no rows, arrives as nvarchar(max).
            types[c] = values.Count == 0 ? (byte)0xE7 : values.All(x => x is long) ? (byte)0x26 : values.All(x => x is long or double) ? (byte)0x6D
                : values.All(x => x is string s && DateLike.IsMatch(s)) ? (byte)0x6F : (byte)0xE7;
            I32(0); U16(1); B(types[c]);
            if (types[c] == 0xE7) { U16(0xFFFF); Bytes(Collation); } else B(8);
            string name = r.GetName(c);
            BVar(name.Length > 128 ? name[..128] : name);
        }
        foreach (var row in rows)
        {
            B(0xD1);
            for (int c = 0; c < row.Length; c++)
            {
                object v = row[c];
                if (types[c] == 0xE7)
                {
                    if (v is DBNull) { I64(-1); continue; }
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    I64(text.Length);
                    if (text.Length > 0) { I32(text.Length); Bytes(text); }
                    I32(0);
                }
                else if (v is DBNull) B(0);
                else if (types[c] == 0x26) { B(8); I64((long)v); }
                else if (types[c] == 0x6D) { B(8); I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v))); }
                else
                {
                    var d = DateTime.Parse((string)v, CultureInfo.InvariantCulture);
                    B(8); I32((d.Date - new DateTime(1900, 1, 1)).Days); I32((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                }
            }
        }
        Done(Proc ? 0xFF : 0xFD, 0x11, 0xC1, rows.Count);
    }

    public void Send(Stream s)
    {
        var body = m.ToArray();
        int off = 0;
        for (byte id = 1; off < body.Length || id == 1; id++)
        {
            int n = Math.Min(4088, body.Length - off);
            s.Write(new byte[] { 4, (byte)(off + n == body.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id, 0 });
            s.Write(body, off, n);
            off += n;
        }
    }
}
