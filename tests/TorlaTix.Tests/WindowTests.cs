/*
 * Checks the window itself without a server: how Main opens it, the About dialog, resizing limits
 * and anchoring, and how the authentication and show boxes change other controls. Each test builds
 * its own TorlaTix window, or lets Main build one, and reads its private controls through Ui.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class WindowTests
{
    [Fact]
    public void MainOpensTheWindowWithItsIconTabsAndDisabledButtons()
    {
        TorlaTix.TorlaTix window = null;
        string[] tabs = null;
        // Main runs the message loop and blocks until the window closes. A timer tick inside that
        // loop inspects the window and closes it, and the results are asserted after Main returns.
        using (var timer = new Timer { Interval = 200 })
        {
            timer.Tick += (s, e) =>
            {
                window = Application.OpenForms.OfType<TorlaTix.TorlaTix>().First();
                tabs = window.Get<TabControl>("tabMain").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
                // The query, export and trigger buttons all start disabled.
                Assert.False(window.Get<Button>("btnRunQuery").Enabled || window.Get<Button>("btnExportCSV").Enabled || window.Get<Button>("btnDisableTriggers").Enabled);
                window.Close();
            };
            timer.Start();
            // The entry point takes no arguments, so Invoke gets null for both its target and its
            // argument list.
            typeof(TorlaTix.TorlaTix).Assembly.EntryPoint.Invoke(null, null);
        }
        Assert.Equal("IXRORIO Simple SQL Query", window.Text);
        Assert.NotNull(window.Icon);
        Assert.Equal(new[] { "Database Info", "Query", "Send Info" }, tabs);
    }

    [Fact]
    public void AboutOpensTheAboutDialogAndItsButtonClosesIt()
    {
        using (var window = new TorlaTix.TorlaTix())
        {
            var dialogs = Ui.Answering("OK", () => window.Press("aboutToolStripMenuItem_Click"));
            Assert.StartsWith("PCSSQLAbout: IXRORIO Simple SQL Query Version ", Assert.Single(dialogs));
            // After OK is clicked, no About form is left open.
            Assert.Empty(Application.OpenForms.OfType<TorlaTix.PCSSQLAbout>());
        }
    }

    [Fact]
    public void TheWindowKeepsItsMinimumSizeAndItsControlsFollowIt()
    {
        using (var window = new TorlaTix.TorlaTix())
        {
            var tab = window.Get<TabControl>("tabMain");
            var run = window.Get<Button>("btnRunQuery");
            int fromBottom = tab.Height - run.Top, fromRight = tab.Width - run.Left;
            // A size below the minimum is raised to 875 by 650.
            window.Size = new Size(500, 400);
            Assert.Equal(new Size(875, 650), window.Size);
            window.Size = new Size(1100, 800);
            // The tab control grows with the window, staying 32 px narrower and 70 px shorter. The
            // Run Query button keeps the distance from the tab's right and bottom edges that was
            // measured before the resize.
            Assert.Equal(new Size(1100 - 32, 800 - 70), tab.Size);
            Assert.Equal(new Point(tab.Width - fromRight, tab.Height - fromBottom), run.Location);
        }
    }

    [Fact]
    public void WindowsAuthenticationClearsAndDisablesTheLoginAndSqlAuthenticationEnablesIt()
    {
        using (var window = new TorlaTix.TorlaTix())
        {
            window.Set("txtSQLLogin", "sa");
            window.Set("txtSQLPassword", "secret");
            // Checking Windows Authentication empties both boxes and disables them, and choosing
            // SQL Authentication enables them again.
            window.Get<RadioButton>("rdoWindowsAuthentication").Checked = true;
            Assert.Equal("", window.TextOf("txtSQLLogin") + window.TextOf("txtSQLPassword"));
            Assert.False(window.Get<TextBox>("txtSQLLogin").Enabled || window.Get<TextBox>("txtSQLPassword").Enabled);
            window.Get<RadioButton>("rdoSQLAuthentication").Checked = true;
            Assert.True(window.Get<TextBox>("txtSQLLogin").Enabled && window.Get<TextBox>("txtSQLPassword").Enabled);
        }
    }

    [Theory]
    [InlineData("chkShowUSER", "txtSMTPUserID")]
    [InlineData("chkShowPassword", "txtSMTPPassword")]
    public void EachShowBoxUnmasksItsFieldWhileChecked(string box, string field)
    {
        using (var window = new TorlaTix.TorlaTix())
        {
            var text = window.Get<TextBox>(field);
            // Fields start masked. Checking the box turns masking off with no fallback
            // PasswordChar, and unchecking it restores masking.
            Assert.True(text.UseSystemPasswordChar);
            window.Get<CheckBox>(box).Checked = true;
            Assert.False(text.UseSystemPasswordChar);
            Assert.Equal('\0', text.PasswordChar);
            window.Get<CheckBox>(box).Checked = false;
            Assert.True(text.UseSystemPasswordChar);
        }
    }
}
