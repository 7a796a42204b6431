/*
 * Drives the window against the shared SQL Server stub: clearing the procedure cache must ask
 * first, must change nothing when refused, and once confirmed must leave no cached query in the
 * HTML report.
 */
using System.IO;
using Xunit;

public class ClearProcedureCacheTests : IClassFixture<SqlServerStub>
{
    readonly int port;
    public ClearProcedureCacheTests(SqlServerStub server) { port = server.Port; }

    [Fact]
    public void ClearProcedureCacheEmptiesTheCacheOnlyAfterYes()
    {
        using (var window = Ui.Connect(port))
        {
            window.Set("txtSQLInput", "select count(*) from sys.dm_exec_query_stats");
            var dialogs = Ui.Answering("No", () => window.Press("btnClearProc_Click"));
            Assert.Equal("MessageBoxForm: Are You sure?  This will affect all databases on the SQL Server.", Assert.Single(dialogs));
            Assert.Equal("", window.TextOf("txtResultInfo"));
            window.Press("btnRunQuery_Click");
            // Refusing must leave sys.dm_exec_query_stats as it was, so the count is still 3.
            Assert.Equal(" 3 \r\n", window.TextOf("txtSQLResult"));

            Ui.Answering("Yes", () => window.Press("btnClearProc_Click"));
            Assert.StartsWith("Procedure Cache has been cleared ", window.TextOf("txtResultInfo"));
            Ui.Remove("*.html");
            window.Press("btnSendInfo_Click");
            string report = File.ReadAllText(Assert.Single(Ui.Files("*.html")));
            Ui.Remove("*.html");
            Assert.Contains("Procedure Cache for database SalesDemo", report);
            // After the confirmed clear, the report may still name the database but must list no
            // statement reading the Orders table.
            Assert.DoesNotContain("FROM Orders", report);
        }
    }
}
