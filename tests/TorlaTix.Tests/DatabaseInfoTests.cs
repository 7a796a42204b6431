/*
 * Checks the Database Info tab of the TorlaTix window against the shared SQL Server stub. Each
 * test connects through Ui.Connect, which fills the connection fields and presses the Test
 * Conection handler. The test then reads the server-info label, the database list and which
 * buttons became enabled. xUnit creates the stub fixture once per class and passes its port in
 * through the constructor, so every window in these tests talks to the same server process.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class DatabaseInfoTests : IClassFixture<SqlServerStub>
{
    readonly int port;
    public DatabaseInfoTests(SqlServerStub server) { port = server.Port; }

    /// <summary>
    /// Reads the Enabled flag of the four buttons that a good connection to a named database turns
    /// on, in a fixed order, so Assert.All can check that they are all true or all false.
    /// </summary>
    static bool[] DatabaseButtons(Form window) =>
        new[] { "btnRunQuery", "btnExportCSV", "btnClearProc", "btnSendInfo" }.Select(b => window.Get<Button>(b).Enabled).ToArray();

    [Fact]
    public void TestConectionListsTheSettingsAndDatabasesAndEnablesTheDatabaseButtons()
    {
        using (var window = Ui.Connect(port))
        {
            string info = window.TextOf("lblSQLServerInfo");
            // Each expected line is matched as a substring of the label, with the exact spaces and
            // dashes the window writes. The port line depends on the fixture's free port, so it is
            // built at run time.
            foreach (var line in new[] { " Is Sysadmin  - Yes ", " Database SalesDemo  - exists ", " SQL Version  - 15.0.2000.5 ", " SQL Language  - us_english ",
                " SQL PORT  - " + port + " ", " quoted_identifier  - SET ", " Server Trigger   - trg_audit_logins ", " QUOTED_IDENTIFIER  - is on ",
                " recovery model for   - SalesDemo  - FULL ", " C  - 51200 ", " Database    - SalesDemo  -  is   - 120  -  MB ",
                " Data Path =   - C:\\SQLData\\  - Log Path =   - D:\\SQLLogs\\ " })
                Assert.Contains(line, info);
            // The database box holds the server's user databases in name order, compared as
            // strings.
            Assert.Equal(new[] { "HRDemo", "SalesDemo" }, window.Get<ComboBox>("txtDatabase").Items.Cast<string>());
            Assert.All(DatabaseButtons(window), Assert.True);
        }
    }

    [Fact]
    public void TestConectionReportsAnUnknownDatabaseAWrongLoginAndBadInput()
    {
        // A database name the server lacks still connects but is reported as missing, and the
        // database buttons stay off.
        using (var window = Ui.Connect(port, database: "NoSuchDb"))
        {
            Assert.Contains(" Database NoSuchDb  - does not exist ", window.TextOf("lblSQLServerInfo"));
            Assert.All(DatabaseButtons(window), Assert.False);
        }
        // A wrong password puts the server's login error in the label rather than raising a
        // dialog.
        using (var window = Ui.Connect(port, password: "wrong"))
            Assert.Contains("Login failed for user 'sa'.", window.TextOf("lblSQLServerInfo"));
        // A blank password and one holding a semicolon are both refused before connecting, each
        // with exactly one message box. Answering clicks OK so the call returns, and the window is
        // disposed at once.
        foreach (var password in new[] { "", "Stub#Admin1;" })
        {
            var dialogs = Ui.Answering("OK", () => Ui.Connect(port, password: password).Dispose());
            Assert.Equal("MessageBoxForm: Password must not be blank or contain a semi-colon \";\"", Assert.Single(dialogs));
        }
        // A fresh window has neither authentication radio button checked, so the test handler
        // stops with a dialog and leaves the label empty.
        using (var window = new TorlaTix.TorlaTix())
        {
            var dialogs = Ui.Answering("OK", () => window.Press("btnTestSQLConnection_Click"));
            Assert.Equal("MessageBoxForm: Please select a connection type, SQL or Windows", Assert.Single(dialogs));
            Assert.Equal("", window.TextOf("lblSQLServerInfo"));
        }
    }

    [Fact]
    public void WindowsAuthenticationRunsAsTheCurrentWindowsLoginAndFailsForOneTheServerDoesNotAccept()
    {
        // Passing null login and password selects Windows Authentication, so the stub sees the
        // login of the user running the tests.
        using (var window = Ui.Connect(port, null, null))
        {
            Assert.Contains(" Is Sysadmin  - Yes ", window.TextOf("lblSQLServerInfo"));
            Assert.Contains(" Database SalesDemo  - exists ", window.TextOf("lblSQLServerInfo"));
            Assert.All(DatabaseButtons(window), Assert.True);
            // Runs a real query to show that the Windows connection reaches the server, not just
            // the info query. Rows come back one per line, with each value wrapped in spaces.
            window.Set("txtSQLInput", "select name from sys.databases where database_id > 4 order by name");
            window.Press("btnRunQuery_Click");
            Assert.Equal(" HRDemo \r\n SalesDemo \r\n", window.TextOf("txtSQLResult"));
        }
        // A second stub started with its own login file refuses the same Windows login with Login
        // failed. The temp file is deleted after both are disposed.
        string otherPassword = Path.GetTempFileName();
        File.WriteAllText(otherPassword, "SQLSTUB:operator:Other#Windows1\n");
        using (var other = SqlServerStub.WithWindowsLogins(otherPassword))
        using (var window = Ui.Connect(other.Port, null, null))
            Assert.Contains("Login failed", window.TextOf("lblSQLServerInfo"));
        File.Delete(otherPassword);
    }

    [Fact]
    public void TheTriggerButtonDisablesAndEnablesTheTriggersForASysadminOnly()
    {
        // An empty database name still connects and leaves the trigger button usable. The query
        // reads database and server triggers in one batch, so one run shows both.
        using (var window = Ui.Connect(port, database: ""))
        {
            var button = window.Get<Button>("btnDisableTriggers");
            window.Set("txtSQLInput", "select name, is_disabled from sys.triggers select name, is_disabled from sys.server_triggers");
            Assert.True(button.Enabled);
            // The button text names what the next press does. Each press flips is_disabled on both
            // triggers: 1 after the first press and 0 after the second.
            window.Press("btnDisableTriggers_Click");
            Assert.Equal("ENABLE TRIGGER", button.Text);
            window.Press("btnRunQuery_Click");
            Assert.Equal(" trg_ddl_guard , 1 \r\n trg_audit_logins , 1 \r\n", window.TextOf("txtSQLResult"));
            window.Press("btnDisableTriggers_Click");
            Assert.Equal("DISABLE TRIGGER", button.Text);
            window.Press("btnRunQuery_Click");
            Assert.Equal(" trg_ddl_guard , 0 \r\n trg_audit_logins , 0 \r\n", window.TextOf("txtSQLResult"));
        }
        using (var window = Ui.Connect(port))
        {
            // With a database chosen, the label lists that database's trigger, and the button
            // disables it there, as the database's sys.triggers then shows.
            Assert.Contains(" Database Trigger   - trg_sales_schema ", window.TextOf("lblSQLServerInfo"));
            window.Press("btnDisableTriggers_Click");
            Assert.Equal("ENABLE TRIGGER", window.Get<Button>("btnDisableTriggers").Text);
            window.Set("txtSQLInput", "select name, is_disabled from sys.triggers");
            window.Press("btnRunQuery_Click");
            Assert.Equal(" trg_sales_schema , 1 \r\n", window.TextOf("txtSQLResult"));
        }
        // A login that is not sysadmin never gets the trigger button enabled.
        using (var window = Ui.Connect(port, "reader", "Stub#Reader1", ""))
            Assert.False(window.Get<Button>("btnDisableTriggers").Enabled);
    }
}
