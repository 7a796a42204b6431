/*
 * Checks the Query tab. Run types SQL into the input box, presses Run Query and returns the result
 * box. Export CSV is checked by the new file it leaves in the Logs folder. All tests share one
 * stub server through the class fixture.
 */
using System.IO;
using System.Linq;
using Xunit;

public class QueryTests : IClassFixture<SqlServerStub>
{
    readonly int port;
    public QueryTests(SqlServerStub server) { port = server.Port; }

    static string Run(TorlaTix.TorlaTix window, string sql)
    {
        window.Set("txtSQLInput", sql);
        window.Press("btnRunQuery_Click");
        return window.TextOf("txtSQLResult");
    }

    [Fact]
    public void RunQueryShowsEachRowAsCommaJoinedValues()
    {
        // Each row prints its values wrapped in spaces, joined by commas and ended by CRLF. The
        // left join and count give 0 for the customer with no orders.
        using (var window = Ui.Connect(port))
            Assert.Equal(" 1 , Acme Corp , 2 \r\n 3 , Cobalt Ltd , 0 \r\n",
                Run(window, "select c.id, c.name, count(o.id) from Customers c left join Orders o on o.customer_id = c.id where c.city = 'Springfield' group by c.id, c.name order by c.id"));
    }

    [Fact]
    public void RunQueryRefusesAllButSelectsAndShowsEmptyResultsAndServerErrors()
    {
        using (var window = Ui.Connect(port))
        {
            Assert.Equal("Zero Rows were returned.", Run(window, "select id from Customers where id = 99"));
            // Any statement other than a select is refused, even when it follows a select in the
            // same batch.
            Assert.Equal("Only Select Querys can be run from this tool.", Run(window, "UPDATE Customers SET city = 'Nowhere'"));
            Assert.Equal("Only Select Querys can be run from this tool.", Run(window, "select id from Customers DELETE FROM Customers"));
            // A count of zero still returns one row, unlike the empty result above.
            Assert.Equal(" 0 \r\n", Run(window, "select count(*) from Customers where city = 'Nowhere'"));
            Assert.Contains("no such column: nosuch", Run(window, "select nosuch from Customers"));
        }
    }

    [Fact]
    public void ExportCsvWritesOneFilePerNonEmptyResultSet()
    {
        using (var window = Ui.Connect(port))
        {
            string logs = Path.Combine(Ui.AppFolder, "Logs");
            // Files already in Logs are recorded first, so the new export is the one file not in
            // that list.
            var before = Directory.GetFiles(logs, "*.csv");
            window.Set("txtSQLInput", "select id, name, code from Customers order by id select id from Orders where id = 0");
            window.Press("btnExportCSV_Click");
            Assert.Equal("Done", window.TextOf("txtSQLResult"));
            var file = Assert.Single(Directory.GetFiles(logs, "*.csv").Except(before));
            // Only the first, non-empty result set is written. A value containing a comma is
            // quoted, and the codes with leading zeros get a leading apostrophe while B-77 does
            // not.
            Assert.Equal(new[] { "id,name,code", "1,Acme Corp,'00123", "2,\"Bolt, Nut & Co\",B-77", "3,Cobalt Ltd,'00456" }, File.ReadAllLines(file));
            File.Delete(file);
            window.Set("txtSQLInput", "select nosuch from Customers");
            window.Press("btnExportCSV_Click");
            Assert.Contains("no such column: nosuch", window.TextOf("txtSQLResult"));
        }
    }
}
