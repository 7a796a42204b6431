/*
 * Checks the Send Info tab, which gathers server diagnostics into an HTML report in the app
 * folder, can write execution plan files, and can mail them through SMTP. Every test deletes
 * report and plan files at the start and at the end, so the file lookups see only what the current
 * press produced. Report presses Send Info, requires the completion message, reads the single
 * report and then cleans up again.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

public class SendInfoTests : IClassFixture<SqlServerStub>, IDisposable
{
    readonly int port;
    public SendInfoTests(SqlServerStub server) { port = server.Port; Clean(); }
    public void Dispose() => Clean();

    static void Clean() { Ui.Remove("*.html"); Ui.Remove("*.sqlplan"); }

    static string Report(TorlaTix.TorlaTix window)
    {
        window.Press("btnSendInfo_Click");
        Assert.StartsWith("Gather Info has completed ", window.TextOf("txtResultInfo"));
        // Assert.Single fails if a stale or second report is present.
        var report = File.ReadAllText(Assert.Single(Ui.Files("*_SimpleQ_Output_HTML.html")));
        Clean();
        return report;
    }

    [Fact]
    public void SendInfoWritesTheReportWithEverySection()
    {
        using (var window = Ui.Connect(port))
        {
            string report = Report(window);
            foreach (var part in new[] { "Top 10 Worst performing I/O bound queries", "Top 10 Worst performing CPU bound queries", "Procedure Cache for database SalesDemo",
                "WHERE o.order_date &gt; @from", "&lt;ShowPlanXML", "<td class=\"CELCLR Ten rgt\">845,000</td>", "<td class=\"CELCLR Ten rgt\">250</td>",
                "<td class=\"CELCLR ThirtyThree lft\">Orders</td>", "that should be re-organized", "IX_Orders_Date", "that should be re-built", "IX_Orders_Amount",
                "Inused Indexes in database SalesDemo  From Statistics", "NOT From Statistics", "<td class=\"lft CELCLR\">us_english</td>" })
                Assert.Contains(part, report);
            // The procedure cache table alone must hold exactly three textarea blocks. Later
            // sections are cut off at that table's first closing tag.
            string cache = report.Substring(report.IndexOf("Procedure Cache for database"));
            Assert.Equal(3, Regex.Matches(cache.Substring(0, cache.IndexOf("</table>")), "<textarea").Count);

            // A failed query, and a report file that cannot be written, are shown, not overwritten.
            var blocked = Enumerable.Range(0, 10).Select(s => Path.Combine(Ui.AppFolder, DateTime.Now.AddSeconds(s).ToString("yyyyMMdd_yyyyMMdd_HHmmss") + "_SimpleQ_Output_HTML.html")).ToList();
            blocked.ForEach(d => Directory.CreateDirectory(d));
            // The directories are removed even if the press throws.
            try { window.Press("btnSendInfo_Click"); }
            finally { blocked.ForEach(d => Directory.Delete(d)); }
            Assert.Contains("is denied", window.TextOf("txtResultInfo"));
            // After the failure the button is enabled again, and a wrong password then shows the
            // login error in the result box.
            Assert.True(window.Get<Button>("btnSendInfo").Enabled);
            window.Set("txtSQLPassword", "wrong");
            window.Press("btnSendInfo_Click");
            Assert.StartsWith("Login failed for user 'sa'.", window.TextOf("txtResultInfo"));
            Clean();
        }
        // A new window with no connection type shows one dialog, writes no report, and copies the
        // message into the result box.
        using (var window = new TorlaTix.TorlaTix())
        {
            var dialogs = Ui.Answering("OK", () => window.Press("btnSendInfo_Click"));
            Assert.Equal("MessageBoxForm: Please select a connection type, SQL or Windows", Assert.Single(dialogs));
            Assert.Empty(Ui.Files("*.html"));
            Assert.Equal("Please select a connection type, SQL or Windows", window.TextOf("txtResultInfo"));
        }
    }

    [Fact]
    public void CaptureSqlExecutionPlanWritesOnePlanFilePerTopTenRow()
    {
        using (var window = Ui.Connect(port))
        {
            // With plan capture on, six plan files are written, one per row of the Top 10 tables,
            // and each is a ShowPlanXML document.
            window.Get<CheckBox>("chkCaptureSQLPlan").Checked = true;
            window.Press("btnSendInfo_Click");
            var plans = Ui.Files("*.sqlplan").Select(File.ReadAllText).ToArray();
            Assert.Equal(6, plans.Length);
            Assert.Equal(2, plans.Count(p => p.Contains("Index=\"[IX_Orders_Date]\"")));
            Assert.All(plans, p => Assert.StartsWith("<ShowPlanXML", p));
        }
    }

    [Fact]
    public void SendInfoMailsTheReportAndPlansThroughTheSmtpServer()
    {
        string maildir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Runs a python3 SMTP server on a free port that stores each received message as a file
        // under maildir/new.
        using (var smtp = new Host("/usr/bin/python3", p => $"-m aiosmtpd -n -l 127.0.0.1:{p} -c aiosmtpd.handlers.Mailbox {maildir}"))
        using (var window = Ui.Connect(port))
        {
            window.Get<CheckBox>("chkCaptureSQLPlan").Checked = true;
            window.Set("txtSMTPServer", "127.0.0.1");
            window.Set("txtSMTPPort", smtp.Port.ToString());
            window.Set("txtToEmail", "a@example.com;b@example.com;c@example.com");
            // An invalid sender address makes sending fail with a single message box, and no mail
            // is delivered.
            window.Set("txtFromEmail", "not an address");
            var dialogs = Ui.Answering("OK", () => window.Press("btnSendInfo_Click"));
            Assert.StartsWith("MessageBoxForm: Unable To Send Test Email.", Assert.Single(dialogs));
            Assert.Empty(Directory.GetFiles(Path.Combine(maildir, "new")));

            window.Set("txtFromEmail", "dba@example.com");
            Assert.Equal(new[] { "MessageBoxForm: Email has been sent." }, Ui.Answering("OK", () => window.Press("btnSendInfo_Click")));
            string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(maildir, "new"))));
            Assert.Contains("From: dba@example.com", mail);
            // Only the first two addresses appear in the To header. The envelope recipients add a
            // fixed support address, so the header and envelope lists differ.
            Assert.Contains("To: a@example.com, b@example.com\n", mail.Replace("\r", ""));
            Assert.Contains("X-RcptTo: a@example.com, b@example.com, support@vendor.example", mail);
            Assert.Contains("Subject: Database Info Request from SimpleQ", mail);
            var files = Ui.Files("*.html").Concat(Ui.Files("*.sqlplan")).ToArray();
            // Splitting on the attachment header gives one more piece than there are attachments.
            // That count must equal the report and plan files on disk, and each file name must
            // also appear in the message.
            Assert.Equal(files.Length, mail.ToLowerInvariant().Split(new[] { "content-disposition: attachment" }, StringSplitOptions.None).Length - 1);
            Assert.All(files, file => Assert.Contains(Path.GetFileName(file), mail));
        }
    }
}
