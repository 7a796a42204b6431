using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data.OleDb;

namespace TorlaTix
{
    /// <summary>
    /// A single form holds all UI and connection state. Every database call creates, opens and
    /// disposes its own SqlConnection inside a using block, so no connection outlives the method
    /// that opened it.
    /// </summary>
    public class TorlaTix : Form
    {
        /// <summary>
        /// Connection string for the chosen database, with Windows or SQL credentials appended.
        /// GatherInfoToSend, sExportQuery, sRunQuery and sRunUpdate each overwrite it just before
        /// use, and sRunUpdate points it at master when no database is typed, so its value reflects
        /// only the most recent of those calls.
        /// </summary>
        private string sConnectionString = "";
        /// <summary>
        /// Connection string to the master database. Only sTestConnection sets it, and
        /// sTestConnection and bDBExists read it. It stays empty until sTestConnection first gets
        /// past its connection-type check.
        /// </summary>
        private string sMasterConnectionString = "";

        private IContainer components;
        private TabPage tabQuery;
        private TabPage tabDatabaseInfo;
        private GroupBox grpSQLServer;
        private Button btnTestSQLConnection;
        private TextBox txtSQLPassword;
        private TextBox txtSQLLogin;
        private Label lblSQLPassword;
        private Label lblSQLLogin;
        private RadioButton rdoWindowsAuthentication;
        private RadioButton rdoSQLAuthentication;
        private Label lblDatabase;
        private TextBox txtSQLServer;
        private Label lblSQLServer;
        private TabControl tabMain;
        private MenuStrip TraverseSyncMenu;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private GroupBox grpServerInfo;
        private TextBox lblSQLServerInfo;
        private TextBox txtSQLResult;
        private TextBox txtSQLInput;
        private Button btnRunQuery;
        private Button btnDisableTriggers;
        /// <summary>
        /// Holds the statement verb for the next trigger pass, either DISABLE TRIGGER or ENABLE
        /// TRIGGER, and is also the trigger button's caption. btnDisableTriggers_Click swaps it
        /// only after every statement in a pass succeeds, so a failed pass keeps the same verb for
        /// a retry.
        /// </summary>
        private String sDisableEnaableToggle = "DISABLE TRIGGER";
        /// <summary>
        /// Rows from the last connection test whose combined text contains " Trigger ". Each entry
        /// has the form " Server Trigger   - name " or " Database Trigger   - name ", which
        /// btnDisableTriggers_Click splits on the dash. sTestConnection clears the list at the
        /// start of every test.
        /// </summary>
        private List<String> lTriggerList = new List<string>();
        private Button btnExportCSV;
        /// <summary>
        /// The five offsets are taken once in the constructor as distances from tabMain's bottom or
        /// right edge. Both resize handlers subtract them from the new tabMain size, which keeps
        /// the buttons pinned to the bottom right and lets the result box stretch. At the designer
        /// sizes (tabMain 843 by 580, btnRunQuery at 700, 515), iSQLBtnTop is 580 - 515 = 65 and
        /// iSQLBtnLeft is 843 - 700 = 143.
        /// </summary>
        private long iSQLBtnTop;
        private long iSQLBtnLeft;
        private long iSQLResultHeight;
        private long iEXPBtnTop;
        private long iEXPBtnLeft;
        private ComboBox txtDatabase;
        private TabPage tabSendInfo;
        private Button btnSendInfo;
        private Button btnClearProc;
        /// <summary>
        /// HTML rows of server and database facts, built by the last connection test that returned
        /// any result set. GatherInfoToSend appends it to the report, so a report made before any
        /// test lacks that block.
        /// </summary>
        private StringBuilder sTestConnectionHTML = new StringBuilder();
        /// <summary>
        /// Folder of the executable with a trailing backslash, set in the constructor.
        /// GetAttachments, GatherInfoToSend and GetWorstPerformingHTML recompute the same folder
        /// from Application.ExecutablePath, but without the backslash.
        /// </summary>
        private String sAppPath = "";
        /// <summary>
        /// The Logs folder under sAppPath, where sExportQuery writes its CSV files.
        /// </summary>
        private String sLogPath = "";
        private System.Windows.Forms.CheckBox chkISSSL;
        private System.Windows.Forms.CheckBox chkShowPassword;
        private System.Windows.Forms.CheckBox chkShowUSER;
        private System.Windows.Forms.TextBox txtToEmail;
        private System.Windows.Forms.Label lblToEmail;
        private System.Windows.Forms.TextBox txtFromEmail;
        private System.Windows.Forms.Label lblFromEmail;
        private System.Windows.Forms.TextBox txtSMTPPassword;
        private System.Windows.Forms.Label lblSMTPPassword;
        private System.Windows.Forms.TextBox txtSMTPUserID;
        private System.Windows.Forms.Label lblSMTPUID;
        private System.Windows.Forms.TextBox txtSMTPPort;
        private System.Windows.Forms.Label lblSMTPPort;
        private System.Windows.Forms.TextBox txtSMTPServer;
        private System.Windows.Forms.Label lblSMTPServer;
        private TextBox txtResultInfo;
        private CheckBox chkCaptureSQLPlan;

        /// <summary>
        /// Lays out the form, records the resize offsets from the designer positions, hooks both
        /// resize events and creates the Logs folder.
        /// </summary>
        public TorlaTix()
        {
            Show();
            InitializeComponent();

            // Query, export and trigger buttons start disabled. A connection test that finds the
            // typed database enables the first two; the trigger button also needs a sysadmin login
            // and at least one trigger found. Clear Procedure Cache and Send Info keep the
            // designer's enabled state until the first test.
            btnRunQuery.Enabled = false;
            btnExportCSV.Enabled = false;
            btnDisableTriggers.Enabled = false;
            // Replaces the designer caption so that the button names the statement verb the next
            // click will run.
            btnDisableTriggers.Text = sDisableEnaableToggle;
            // Resize handles live dragging; ResizeEnd repeats the layout once dragging stops.
            Resize += new System.EventHandler(TorlaTix_Resize);
            this.ResizeEnd += new System.EventHandler(TorlaTix_ResizeEnd);

            // The offsets are read after InitializeComponent, so they come from the designer
            // layout rather than from any later resize.
            iSQLBtnTop = tabMain.Height - btnRunQuery.Top;
            iSQLBtnLeft = tabMain.Width - btnRunQuery.Left;

            // With btnExportCSV at 560, 515, iEXPBtnTop is 580 - 515 = 65 and iEXPBtnLeft is 843 -
            // 560 = 283.
            iEXPBtnTop = tabMain.Height - btnExportCSV.Top;
            iEXPBtnLeft = tabMain.Width - btnExportCSV.Left;

            // txtSQLResult's designer height of 355 gives iSQLResultHeight = 580 - 355 = 225, the
            // vertical space kept above and below the result box.
            iSQLResultHeight = tabMain.Height - txtSQLResult.Height;


            try
            {

                // Normalises slashes and cuts at the last backslash to get the folder. For
                // example, C:\Tools\app.exe gives C:\Tools; a backslash is then appended, giving
                // C:\Tools\ and a log folder of C:\Tools\Logs.
                sAppPath = Application.ExecutablePath.ToString().Replace("/", "\\");
                sAppPath = sAppPath.Substring(0, sAppPath.LastIndexOf("\\"));

                if (!sAppPath.Trim().EndsWith("\\"))
                {
                    sAppPath = sAppPath + "\\";
                }

                sLogPath = sAppPath + "Logs";
                // If creating the folder fails, the empty catch swallows the error. A later CSV
                // export then fails on the missing folder and shows that error in txtSQLResult.
                if (!System.IO.Directory.Exists(sLogPath))
                {
                    System.IO.Directory.CreateDirectory(sLogPath);
                }

            }
            catch { }
        }
       
        /// <summary>
        /// Enforces a minimum window of 875 by 650, then sizes the tab control, its pages and the
        /// wide controls from the window size. With a 1000 by 800 window, tabMain becomes 968 by
        /// 730. btnRunQuery then moves to top 730 - 65 = 665 and left 968 - 143 = 825, and
        /// txtSQLResult gets height 730 - 225 = 505.
        /// </summary>
        private void TorlaTix_ResizeEnd(Object sender, EventArgs e)
        {
             // Raising Height or Width here raises Resize again, which runs TorlaTix_Resize with
             // the corrected size.
             if (this.Height < 650) { this.Height = 650; }

             if (this.Width < 875) { this.Width = 875; }

             tabMain.Width = this.Width - 32;
             tabMain.Height = this.Height - 70;

             tabDatabaseInfo.Width = this.Width - 32;
             tabDatabaseInfo.Height = this.Height - 70;

             tabQuery.Width = this.Width - 32;
             tabQuery.Height = this.Height - 70;

             tabSendInfo.Width = this.Width - 32;
             tabSendInfo.Height = this.Height - 70;

             grpServerInfo.Width = this.Width - 78;
             grpSQLServer.Width = this.Width - 78;
             grpServerInfo.Height = tabMain.Height - 200;

             txtSQLInput.Width = this.Width - 78;
             txtSQLResult.Width = this.Width - 78;

             txtSQLResult.Height = tabMain.Height - 217;

             lblSQLServerInfo.Width = this.Width - 81;
             lblSQLServerInfo.Height = tabMain.Height - 220;

             // These fixed positions, and the fixed result height above, are replaced a few lines
             // below by the offset-based values, so the stored offsets decide the final layout.
             btnRunQuery.Top = tabMain.Height - 55;
             btnRunQuery.Left = tabMain.Width - 150;

             btnExportCSV.Top = tabMain.Height - 55;
             btnExportCSV.Left = tabMain.Width - 450;

             btnRunQuery.Top = tabMain.Height - (int)iSQLBtnTop;
             btnRunQuery.Left = tabMain.Width - (int)iSQLBtnLeft;

             btnExportCSV.Top = tabMain.Height - (int)iEXPBtnTop;
             btnExportCSV.Left = tabMain.Width - (int)iEXPBtnLeft;

             txtSQLResult.Height = tabMain.Height - (int)iSQLResultHeight;


        }

        private void TorlaTix_Resize(Object sender, EventArgs e)
        {
            // This does the same work as TorlaTix_ResizeEnd, but runs on every Resize event while
            // the window is being dragged.
            if (this.Height < 650) { this.Height = 650; }

            if (this.Width < 875) { this.Width = 875; }

            tabMain.Width = this.Width - 32;
            tabMain.Height = this.Height - 70;

            // Unlike TorlaTix_ResizeEnd, this handler does not resize tabDatabaseInfo; that page
            // catches up when dragging ends.
            tabQuery.Width = this.Width - 32;
            tabQuery.Height = this.Height - 70;

            tabSendInfo.Width = this.Width - 32;
            tabSendInfo.Height = this.Height - 70;

            grpServerInfo.Width = this.Width - 78;
            grpSQLServer.Width = this.Width - 78;
            grpServerInfo.Height = tabMain.Height - 200;

            txtSQLInput.Width = this.Width - 78;
            txtSQLResult.Width = this.Width - 78;

            lblSQLServerInfo.Width = this.Width - 81;
            lblSQLServerInfo.Height = tabMain.Height - 220;

            txtSQLResult.Height = tabMain.Height - 217;

            // The offset-based assignments below take precedence over this fixed position.
            btnRunQuery.Top = tabMain.Height - 55;
            btnRunQuery.Left = tabMain.Width - 170;

            btnRunQuery.Top = tabMain.Height - (int)iSQLBtnTop;
            btnRunQuery.Left = tabMain.Width - (int)iSQLBtnLeft;

            btnExportCSV.Top = tabMain.Height - (int)iEXPBtnTop;
            btnExportCSV.Left = tabMain.Width - (int)iEXPBtnLeft;

            txtSQLResult.Height = tabMain.Height - (int)iSQLResultHeight;

        }

        /// <summary>
        /// Opens the about box modally; the main form does not respond until it closes.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PCSSQLAbout oAbout = new PCSSQLAbout();
            oAbout.ShowDialog();
        }

        /// <summary>
        /// Runs the connection test, then checks the typed database name against master. Query,
        /// export, clear cache and send are enabled only when the name exists; a blank name or a
        /// failed check disables them. bDBExists runs even when sTestConnection stopped early,
        /// using whatever master connection string is stored at that moment.
        /// </summary>
        private void btnTestSQLConnection_Click(object sender, EventArgs e)
        {
            sTestConnection();

            if (bDBExists())
            {

                btnRunQuery.Enabled = true;
                btnExportCSV.Enabled = true;
                btnClearProc.Enabled = true;
                btnSendInfo.Enabled = true;
            }
            else
            {
                btnRunQuery.Enabled = false;
                btnExportCSV.Enabled = false;
                btnClearProc.Enabled = false;
                btnSendInfo.Enabled = false;
            }
        }

        /// <summary>
        /// Sends the report mail. From comes from txtFromEmail and recipients from txtToEmail;
        /// server, port, SSL and optional credentials come from the Send Info tab, and every file
        /// from GetAttachments is attached. Any failure, such as a bad address, an unreachable
        /// server or an unreadable attachment, is shown in a message box and is not rethrown, so
        /// the caller carries on normally.
        /// </summary>
        private void sSendEmail()
        {

            String sBodyMsg = "";
            // Counts every piece of the recipient text, blanks included; it limits how many
            // recipients can be added.
            int iCounter = 0;

            try
            {
                SmtpClient oSmtpClient = new SmtpClient();

                String[] ToEmails = null;

                // Recipients are split on semicolons, and only the first two pieces can be added.
                // For the text "A;;B" the pieces are "A", "" and "B": the first is added, the
                // blank is skipped, and the third is dropped because iCounter has reached 2.
                if(txtToEmail.Text.Contains(";")) {

                    ToEmails = txtToEmail.Text.Split(Char.Parse(";"));
                }
                else {
                    // Without a semicolon the whole field is one recipient. If it is blank, the
                    // trim check below leaves To empty.
                    ToEmails = new List<String>() { txtToEmail.Text}.ToArray();
                
                }


                sBodyMsg = String.Format("" +
    "Greetings,\r\n\r\n" +
    "Please find the attached HTML file(s).  They contain Procedure Cache information to be analyzed.\r\n\r\n" +
    "Sincerely,\r\n\r\n" +
    " Your Friends At\r\n" +
    "Sample Data Services.\r\n\r\n" +
    " Please visit our web site at http://www.vendor.example\r\n\r\n" +
    "You may be interrested in our Database Health Tools."
    );

                // Disposing the MailMessage also disposes its attachments, which releases the
                // report and plan files opened for sending.
                using (oSmtpClient)
                using (MailMessage msg = new MailMessage())
                {
                    // MailAddress throws on an empty or malformed address, so a blank From field
                    // goes straight to the failure message before anything is sent.
                    msg.From = new MailAddress(txtFromEmail.Text);
                    
                    foreach (String sEmail in ToEmails) {

                        if ((iCounter < 2) && !sEmail.Trim().Equals(String.Empty))
                        {
                            msg.To.Add(new MailAddress(sEmail));
                        }

                        iCounter++;
                    }

                    
                    // Every message also carries one fixed blind-copy recipient, added whatever
                    // the To field holds.
                    msg.Bcc.Add(new MailAddress("support@vendor.example"));

                    msg.Subject = "Database Info Request from SimpleQ";
                    msg.Body = sBodyMsg;

                    oSmtpClient.Host = txtSMTPServer.Text;

                    // When the port text does not parse, TryParse leaves iSMTPPort at 0 and Port
                    // is not set, so SmtpClient keeps its own default. "587" sets 587, while "" or
                    // "abc" change nothing.
                    int iSMTPPort = 25;
                    if (int.TryParse(txtSMTPPort.Text, out iSMTPPort)) {
                        oSmtpClient.Port = iSMTPPort;
                    }

                    // Attaches every matching file in the executable's folder, including reports
                    // and plans left by earlier runs, so the attachment count grows with each run
                    // until the folder is cleared.
                    foreach (String sAttachment in GetAttachments()) {
                        msg.Attachments.Add(new Attachment(sAttachment));
                    }

                    // SSL follows the checkbox on every send; there is no fallback to a plain
                    // connection.
                    oSmtpClient.EnableSsl = chkISSSL.Checked;

                    // Credentials are set only when a user ID is given; the password may still be
                    // blank.
                    if (!txtSMTPUserID.Text.Trim().Equals(String.Empty))
                    {

                        oSmtpClient.Credentials = new System.Net.NetworkCredential(txtSMTPUserID.Text, txtSMTPPassword.Text);
                    }
                    
                    // Send is synchronous, so the form stays unresponsive until the server accepts
                    // the message or the call fails.
                    oSmtpClient.Send(msg);
                    MessageBox.Show(this, "Email has been sent.", "Email", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (Exception oEx)
            {

                // The caption and text say test email for every failure, including real report
                // mails.
                MessageBox.Show(
                    this,
                    String.Format("Unable To Send Test Email.\r\n{0}", oEx.Message),
                    "Send Email Failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }


        }

        /// <summary>
        /// Lists the .html files and then the .sqlplan files in the executable's folder. A
        /// directory error is shown in a message box, and whatever was gathered before it, possibly
        /// nothing, is returned.
        /// </summary>
        private String[] GetAttachments() {

            String sAppPath = Application.ExecutablePath.ToString().Replace("/", "\\");
            sAppPath = sAppPath.Substring(0, sAppPath.LastIndexOf("\\"));

            List<string> sFiles = new List<String>();

            try {


                String[] sHTMLList = Directory.GetFiles(sAppPath, "*.html");

                foreach (string sHTML in sHTMLList)
                {
                    sFiles.Add(sHTML);
                }

                String[] sPlanList = Directory.GetFiles(sAppPath, "*.sqlplan");

                foreach (string sPlan in sPlanList)
                {
                    sFiles.Add(sPlan);
                }
            }
            catch (Exception oEx) {
                MessageBox.Show(this, oEx.Message.ToString());
            }
        


            return sFiles.ToArray();
        
        }

        /// <summary>
        /// Builds the HTML performance report for the chosen database, writes it next to the
        /// executable, and emails it when an SMTP server is filled in. Query errors go to
        /// txtResultInfo, and the file is still written with whatever sections succeeded. An
        /// error writing the file goes there too.
        /// </summary>
        private void GatherInfoToSend()
        {
            String sSQLQuery = "";
                        
            StringBuilder oSB = new StringBuilder();
            StringBuilder sHTML = new StringBuilder();
            
            DataSet oDS = new DataSet();
                      


            // Time key made of the four-digit year, two-digit month and day, an underscore, then
            // the two-digit 24-hour hour, minute and second.
            String sUniqueKey = String.Format("{0:0000}{1:00}{2:00}_{3:00}{4:00}{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

            String sAppPath = Application.ExecutablePath.ToString().Replace("/", "\\");

            // The name puts the date as yyyyMMdd, then the key, then a fixed suffix, inside the
            // executable's folder. A second run within the same second produces the same name and
            // overwrites the earlier report.
            String sOutFile = String.Format(@"{0}\{1:yyyyMMdd}_{2}_SimpleQ_Output_HTML.html", sAppPath.Substring(0, sAppPath.LastIndexOf("\\")), DateTime.Now, sUniqueKey);

            
            
            // Create and assign Styles
            sHTML.Append(@"<!DOCTYPE html ><html lang=""en-US""><head><title>IXRORIO SimpleQ SQL Info</title><meta charset=""utf-8"" />");
            // Styles used by the section builders: CELCLR and CELACLR give the alternating row
            // colours, TableHead styles the header cells, and the width classes set column widths.
            sHTML.Append(@"<style>");
            sHTML.Append(@"body{background-color: #F8F8FF; color: black; font-family: Verdana, Arial, Helvetica, Sans-Serif; height: 100%; width:100%; font-size:1em; font-weight:500; line-height: 1.5; margin-top:0px; margin-bottom:0px; margin-left:0px; margin-right:0px; overflow-x: hidden; }");
            sHTML.Append(@"h1 {color: #483D8B; font-family: Arial, Helvetica, sans-serif; font-size: 130%;  font-weight: bold;} ");
            sHTML.Append(@"h2 {color: #2F4F4F; font-family: Arial, Helvetica, sans-serif; font-size: 120%;  font-weight: bold;} ");
            sHTML.Append(@"h3 {color: #5F9EA0; font-family: Arial, Helvetica, sans-serif; font-size: 110%;  font-weight: bold;}");
            sHTML.Append(@".Div1 {width: 100%; vertical-align: middle ; text-align:center; display:inline; float:left; }");
            sHTML.Append(@".Div2 {width: 100%; vertical-align: middle ; text-align:center; display:block; float:none; }");
            sHTML.Append(@".ERRCLR {background-color: red; color:white;}");
            sHTML.Append(@".INFCLR {background-color: green; color:white; }");
            sHTML.Append(@".CELCLR {background-color: #F8F8FF; color:black;}");
            sHTML.Append(@".CELACLR {background-color: #DCDCDC; color:black; }");
            sHTML.Append(@".TableHead {background-color: #5F9EA0; color:black; font-weight: bold; text-align:center; }");
            sHTML.Append(@".ThinCel {width:2%;}");
            sHTML.Append(@".WideCel {width:96%; }");
            sHTML.Append(@".Thirty {width:30%; border: 1px solid gray; }");
            sHTML.Append(@".ThirtyThree {width:33%; border: 1px solid gray; }");
            sHTML.Append(@".Twenty {width:20%; border: 1px solid gray; }");
            sHTML.Append(@".TwentyFive {width:25%; border: 1px solid gray; }");
            sHTML.Append(@".Fifty {width:50%; border: 1px solid gray; }");
            sHTML.Append(@".Sixty {width:60%; border: 1px solid gray; }");
            sHTML.Append(@".Ten {width:10%; border: 1px solid gray; }");
            sHTML.Append(@".FullCel {width:100% ;}");
            sHTML.Append(@".ctr {text-align:center;}");
            sHTML.Append(@".lft {text-align:left;}");
            sHTML.Append(@".rgt {text-align:right;}");
            
            sHTML.Append(@"</style>");

            // Script that expands the Query text on click to full height and full width, clicking again reduces the size.
            sHTML.Append(@"<script> ");
            // expander enlarges a clicked textarea. It sets the height in pixels and turns on word
            // wrap, sets the width to 65 percent of a window up to 1280 pixels wide or 75 percent
            // above that, and swaps the click handler to reducer. A 1920-pixel window gives 1440
            // pixels.
            sHTML.Append(@"function expander(id, maxheight, time) {");
            sHTML.Append(@" var slice = document.getElementById(id);");
            sHTML.Append(@" slice.style.height = maxheight + 'px';");
            sHTML.Append(@" slice.onclick= function() { reducer(id, 18, 10); }; ");
            sHTML.Append(@" slice.style.wordWrap=""break-word"";");
            sHTML.Append(@" var width = (window.innerWidth > 0) ? window.innerWidth : screen.width;");
            sHTML.Append(@" if (width <= 1280) { width=width*.65; } else { width=width *.75; } ");
            sHTML.Append(@" slice.style.width=width + 'px';");
            sHTML.Append(@"}");
            // reducer returns the textarea to 18 pixels high and full cell width. It swaps the
            // click handler back to expander with a 500-pixel height, so clicks alternate between
            // the two states.
            sHTML.Append(@"function reducer(id, minHeight, time) {");
            sHTML.Append(@" var slice = document.getElementById(id);");
            sHTML.Append(@" slice.style.height = minHeight + 'px';");
            sHTML.Append(@" slice.onclick= function() { expander(id, 500, 10); }; ");
            sHTML.Append(@" slice.style.wordWrap=""normal"";");
            sHTML.Append(@" slice.style.width='100%';");
            sHTML.Append(@"}");
            sHTML.Append(@"</script>");
           
            sHTML.Append(@"</head><body>");

           
            // Page Header
            sHTML.Append(@" <div class=""Div1"" >");
            // Report time in the current culture's short date and short time pattern.
            sHTML.Append(String.Format(@"<br><span>{0:g}</span><br>", DateTime.Now));
            sHTML.Append(@"<h1>IXRORIO SimpleQ output Procedure Cache and other performance related database information</h1>");

            // Returns before any file is written or any mail is sent. The message stays in
            // txtResultInfo in place of the completion message.
            if (!(rdoSQLAuthentication.Checked || rdoWindowsAuthentication.Checked))
            {
                MessageBox.Show(this, "Please select a connection type, SQL or Windows", "Select Type", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtResultInfo.Text = "Please select a connection type, SQL or Windows";
                return;
            }

            // The connection targets the trimmed database name, while the @DatabaseName parameter
            // below gets the untrimmed text.
            sConnectionString = String.Format("Data Source={0}; Initial Catalog={1}; Connection Timeout=30", txtSQLServer.Text, txtDatabase.Text.Trim());

           if (rdoSQLAuthentication.Checked)
            {
                sConnectionString = sConnectionString + String.Format("; uid={0}; password={1};", txtSQLLogin.Text, txtSQLPassword.Text);
            }
            else
            {
                sConnectionString = sConnectionString + @"; Integrated Security=SSPI;";
            }


            // The batch holds eight result-producing statements, and their order must match the
            // switch below.
            sSQLQuery = sGatherInfoToSend();

            try
            {
                using (SqlConnection oCNN = new SqlConnection(sConnectionString))
                {
                    // A newly created SqlConnection is closed, so this check always leads to Open.
                    if (!oCNN.State.Equals(ConnectionState.Open))
                    {
                        oCNN.Open();
                    }

                    using (SqlDataAdapter oDA = new SqlDataAdapter(sSQLQuery, oCNN))
                    {
                        // @DatabaseName is read by the procedure cache and fragmentation
                        // statements. The table list and unused index statements work on the
                        // connection's own database instead.
                        oDA.SelectCommand.Parameters.AddWithValue("@DatabaseName", txtDatabase.Text);

                        try
                        {
                            // Fill adds one DataTable per result set in statement order, so a
                            // table's position identifies the statement that produced it.
                            oDA.Fill(oDS);
                        }
                        catch (SqlException oEx)
                        {
                            txtResultInfo.Text = oEx.Message.ToString();

                        }
                        catch (Exception oEx)
                        {
                            txtResultInfo.Text = oEx.Message.ToString();
                        }
                        oCNN.Close();
                    }

                    // Sections are chosen by position: 0 and 1 are the I/O and CPU lists, 2 is the
                    // procedure cache, 3 the table sizes, 4 and 5 the fragmented indexes, and 6
                    // and 7 the unused indexes. Adding, removing or reordering a statement in
                    // sGatherInfoToSend moves every later result set onto the wrong builder.
                    if ((oDS != null) && (oDS.Tables.Count > 0))
                    {
                        int iTableCounter = 0;

                        foreach (DataTable oDT in oDS.Tables)
                        {




                            switch (iTableCounter)
                            {
                                case 0:

                                    sHTML.Append(GetWorstPerformingHTML(oDT, "Top 10 Worst performing I/O bound queries", "total_logical_reads"));

                                    break;

                                case 1:

                                    sHTML.Append(GetWorstPerformingHTML(oDT, "Top 10 Worst performing CPU bound queries", "total_worker_time"));

                                    break;

                                // The top-10 lists and the procedure cache section are added even
                                // when they have no rows, giving a heading over an empty table.
                                case 2:

                                    sHTML.Append(GetProcCacheHTML(oDT));

                                    break;

                                case 3:

                                    // Sections 3 to 7 are left out entirely when they have no
                                    // rows.
                                    if (oDT.Rows.Count > 0)
                                        sHTML.Append(GetTablesHTML(oDT));

                                    break;

                                case 4:

                                    if (oDT.Rows.Count > 0)
                                        sHTML.Append(GetFragIndexesHTML(oDT, "re-organized"));

                                    break;

                                case 5:

                                    if (oDT.Rows.Count > 0)
                                        sHTML.Append(GetFragIndexesHTML(oDT, "re-built"));

                                    break;

                                case 6:

                                    if (oDT.Rows.Count > 0)
                                        sHTML.Append(GetUnusedIndexesHTML(oDT, " From Statistics"));

                                    break;

                                case 7:

                                    if (oDT.Rows.Count > 0)
                                        sHTML.Append(GetUnusedIndexesHTML(oDT, " NOT From Statistics"));

                                    break;


                                default:
                                    break;
                            }


                            iTableCounter++;
                        }




                    }

                }
            }
            catch (Exception oEx)
            {
                // Catches a connection failure or an error thrown while building a section, such
                // as a plan file that cannot be written. The remaining sections are skipped, the
                // message goes to txtResultInfo, and the report is still written with the sections
                // already appended.
                txtResultInfo.Text = oEx.Message.ToString();
            }


            sHTML.Append(oSB.ToString());
           
            // Add information gathered in sTestConnection method.
            sHTML.Append(sTestConnectionHTML.ToString());
             



            // Add Footer and close
            sHTML.Append(@"</table></div><br /><br />");
            sHTML.Append(@"<table style=""width: 100%; color: #000000; background-color: #FFFFFF; text-align:center; "">");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center;  width: 80%; "" ><span style=""background-color: white;  font-weight: 500; font-size: 80%; ""></span></td><td  style=""width: 10%;""></td></tr>");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center; width:80%;"" ><span style=""background-color: white; color: #00008B;  font-weight: 500; font-size: 80%; "">Sample Data Services, Corp. </span></td><td  style=""width: 10%;""></td></tr>");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center;  width:80%;"" ><span style=""background-color: white; color: #00008B;  font-weight: 500; font-size: 80%;"">100 Example Street</span></td><td  style=""width: 10%;""></td></tr>");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center; width:80%; "" ><span style=""background-color: white; color: #00008B;  font-weight: 500; font-size: 80%; "">Suite 100</span></td><td  style=""width: 10%;""></td></tr>");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center;  width:80%; "" ><span style=""background-color: white; color: #00008B;  font-weight: 500; font-size: 80%; "">Springfield, Example State 00000</span></td><td  style=""width: 10%;""></td></tr>");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center; width:80%; "" ><span style=""background-color: white; color: #00008B;  font-weight: 500; font-size: 80%;"">(555)-555-0100</span></td><td  style=""width: 10%;""></td></tr>");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center; width:80%; "" ><span style=""background-color: white; color: #00008B;  font-weight: 500; font-size: 80%;""><a href=""http://www.vendor.example"" onclick=""window.open(this.href); return false;"" onkeypress=""window.open(this.href); return false;"" >www.vendor.example</a></span></td><td  style=""width: 10%;""></td></tr>");
            sHTML.Append(@"<tr><td  style=""width: 10%;""></td><td style=""background-color: white; text-align:center;  width:80%;"" ><span style=""background-color: white; color: #00008B;  font-weight: 500; font-size: 80%; ""></span></td><td  style=""width: 10%;""></td></tr></table>");

            // Closes the Div1 block opened in the page header, then the document.
            sHTML.Append(@" </div> </body></html> ");

            // WriteOutput overwrites the file when the name already exists. An error writing it
            // is shown in txtResultInfo.
            try
            {
                WriteOutput(sHTML.ToString(), sOutFile);
            }
            catch (Exception oEx)
            {
                txtResultInfo.Text = oEx.Message.ToString();
                return;
            }

            // Mail goes out only once the report file is written, and only when an SMTP server is
            // given.
            if (!String.IsNullOrEmpty(txtSMTPServer.Text))
            {
                sSendEmail();
            }

        }

        /// <summary>
        /// Writes the text plus a line break to the path in UTF-8, creating the file or replacing
        /// one of the same name. Errors propagate to the caller.
        /// </summary>
        public void WriteOutput(String sHTML, String sOutFile)
        {

            using (TextWriter sw = new StreamWriter(sOutFile))
            {
                sw.WriteLine(sHTML);
                sw.Close();
            }


        }

        /// <summary>
        /// Returns the report batch as eight statements separated by newlines. Both the statement
        /// order and the column order inside each statement matter, because the HTML builders read
        /// columns by index rather than by name.
        /// </summary>
        private String sGatherInfoToSend()
        {
            StringBuilder oSB = new StringBuilder();

            // Top 10 Worst performing I/O bound queries
            oSB.Append("SELECT TOP 10 ");
                       // Columns, in order: statement text, plan as XML, execution count, total
                       // logical reads, last execution time and database name;
                       // GetWorstPerformingHTML reads them as indexes 0 to 5.
                       oSB.Append(" st.text, ");
                       oSB.Append(" convert(XML, convert(nvarchar(max),qp.query_plan) , 1), ");
                       oSB.Append(" qs.execution_count,  ");
                       oSB.Append(" qs.total_logical_reads, ");
                       oSB.Append(" qs.last_execution_time, ");
                       oSB.Append(" db_name(st.dbid ) DBName ");
                   oSB.Append(" FROM sys.dm_exec_query_stats qs ");
                       oSB.Append(" CROSS APPLY sys.dm_exec_sql_text(qs.plan_handle) st ");
                       oSB.Append(" CROSS APPLY sys.dm_exec_query_plan(qs.plan_handle) qp ");
                   // A dbid above 4 leaves out the four system databases, and rows whose dbid is
                   // NULL fail the comparison and drop out as well. Only plans run more than 10
                   // times and last run within the past two days qualify, and the top 10 by total
                   // logical reads are taken.
                   oSB.Append(" where st.dbid > 4 ");
                   oSB.Append(" and qs.execution_count > 10 ");
                   oSB.Append(" and qs.last_execution_time >  DATEADD(day, -2, GETDATE()) ");
                oSB.Append(" ORDER BY total_logical_reads DESC ");


            oSB.Append(Environment.NewLine);

            // Top 10 Worst performing CPU bound queries
            oSB.Append("SELECT TOP 10 ");
                       oSB.Append(" st.text, ");
                       oSB.Append(" convert(XML, convert(nvarchar(max),qp.query_plan) , 1), ");
                       oSB.Append(" qs.execution_count,  ");
                       // Same shape and filters as the I/O statement, with total worker time in
                       // the fourth column and as the sort key.
                       oSB.Append(" qs.total_worker_time, ");
                       oSB.Append(" qs.last_execution_time, ");
                       oSB.Append(" db_name(st.dbid ) DBName ");
                   oSB.Append(" FROM sys.dm_exec_query_stats qs ");
                       oSB.Append(" CROSS APPLY sys.dm_exec_sql_text(qs.plan_handle) st ");
                       oSB.Append(" CROSS APPLY sys.dm_exec_query_plan(qs.plan_handle) qp ");
                   oSB.Append(" where st.dbid > 4 ");
                   oSB.Append(" and qs.execution_count > 10 ");
                   oSB.Append(" and qs.last_execution_time >  DATEADD(day, -2, GETDATE()) ");
            oSB.Append(" ORDER BY total_worker_time DESC ");


            oSB.Append(Environment.NewLine);

            // Procedure Cache
            oSB.Append("Select  db.name, '\"' + replace(replace(replace(ob.text, char(13),''), char(10), ''), char(34), '') + '\"' as SQL, pl.execution_count,pl.min_elapsed_time,pl.max_elapsed_time,pl.last_elapsed_time,pl.total_elapsed_time,pl.total_worker_time,");
            oSB.Append(" pl.last_worker_time,pl.min_worker_time,pl.max_worker_time,pl.total_physical_reads,pl.last_physical_reads,pl.min_physical_reads,");
            oSB.Append(" pl.max_physical_reads,pl.total_logical_writes,pl.last_logical_writes,pl.min_logical_writes,pl.max_logical_writes,pl.total_logical_reads,");
            oSB.Append(" pl.last_logical_reads,pl.min_logical_reads,pl.max_logical_reads,pl.creation_time,pl.last_execution_time");
            oSB.Append(" from sys.dm_exec_query_stats pl");
                oSB.Append(" join sys.dm_exec_cached_plans ph on pl.plan_handle = ph.plan_handle");
                // Each plan's own text, and the database it was compiled in (its dbid attribute).
                oSB.Append(" cross apply sys.dm_exec_sql_text(pl.plan_handle) ob");
                oSB.Append(" cross apply sys.dm_exec_plan_attributes(pl.plan_handle) pa");
                // Each plan is matched to a database through its dbid plan attribute, converted to
                // int before it is compared with database_id.
                oSB.Append(" join sys.databases db on pa.attribute = 'dbid' and convert(int, pa.value) = db.database_id");
            // Leaves out any cached statement whose text contains pl.execution_count, which
            // includes this statement itself once it has been cached.
            oSB.Append(" where ob.text not like '%pl.execution_count%'");
            // Limits rows to the database named by @DatabaseName. A name that matches nothing
            // makes the subquery NULL, which gives no rows. The most executed statements come
            // first.
            oSB.Append("and db.database_id = (select database_id from sys.databases where name = @DatabaseName)");
            oSB.Append(" order by pl.execution_count desc");


            oSB.Append(Environment.NewLine);

            // Tables
            oSB.Append("select m.name 'Table Name' , isnull(im.rows, 0) 'DB count', (convert(bigint, im.dpages) * 8192) 'Bytes Used'");
            oSB.Append(" from sys.tables m ");
            oSB.Append(" INNER JOIN  sys.sysindexes im ON (m.object_id = im.id AND im.indid < 2)  ");
            oSB.Append(" order by im.rows desc, m.name");


            oSB.Append(Environment.NewLine);

            // Fragmented Indexes needing re-org
            oSB.Append("select ST.name 'TableName', SI.Name 'IndexName' ");
            // DETAILED returns one row per index level and partition, so the same index can appear
            // more than once. Only user tables, named indexes and rows with more than 1000 records
            // are kept.
            oSB.Append(" from  sys.dm_db_index_physical_stats(db_id(@DatabaseName), NULL, NULL, NULL , 'DETAILED') IFrag");
            oSB.Append(" JOIN sys.tables ST WITH (nolock) ON IFrag.object_id = ST.object_id ");
            oSB.Append(" JOIN sys.indexes SI WITH (nolock) ON IFrag.object_id = SI.object_id AND IFrag.index_id = SI.index_id  ");
            oSB.Append(" WHERE ST.is_ms_shipped = 0 ");
            // Fragmentation above 5 and up to 30 percent lands here: 12 percent and exactly 30
            // percent both count, while 45 percent goes to the next statement.
            oSB.Append(" and (IFrag.avg_fragmentation_in_Percent > 5 and IFrag.avg_fragmentation_in_Percent <= 30 ) ");
            oSB.Append(" and SI.Name is not null ");
            oSB.Append(" and record_count > 1000 ");
            oSB.Append(" order by ST.name, SI.Name ");
            
            
            oSB.Append(Environment.NewLine);

            // Fragmented Indexes needing re-build
            oSB.Append("select ST.name 'TableName', SI.Name 'IndexName' ");
            oSB.Append(" from  sys.dm_db_index_physical_stats(db_id(@DatabaseName), NULL, NULL, NULL , 'DETAILED') IFrag");
            oSB.Append(" JOIN sys.tables ST WITH (nolock) ON IFrag.object_id = ST.object_id ");
            oSB.Append(" JOIN sys.indexes SI WITH (nolock) ON IFrag.object_id = SI.object_id AND IFrag.index_id = SI.index_id  ");
            oSB.Append(" WHERE ST.is_ms_shipped = 0 ");
            // Above 30 percent counts as needing a rebuild; this range and the previous one never
            // overlap.
            oSB.Append(" and IFrag.avg_fragmentation_in_Percent > 30 ");
            oSB.Append(" and SI.Name is not null ");
            oSB.Append(" and record_count > 1000 ");
            oSB.Append(" order by ST.name, SI.Name ");

            oSB.Append(Environment.NewLine);

            // Unused Indexes From Statistics 
            oSB.Append(" DECLARE @MinimumPageCount int  "); 
            // At 8 KB per page, 500 pages is just under 4 MB, so smaller indexes are not reported.
            // Size in MB is page_count times 8 divided by 1024, so 1280 pages gives 10.00.
            oSB.Append(" SET @MinimumPageCount = 500 ");  
            oSB.Append(" SELECT  ");
            oSB.Append(" object_name(Indexes.object_id) AS [Table], ");
            oSB.Append(" Indexes.name AS [Index], ");
            oSB.Append(" CONVERT(decimal(18,2), PhysicalStats.page_count * 8 / 1024.0) AS [Total Size (MB)],  ");
            oSB.Append(" CONVERT(decimal(18,2), PhysicalStats.avg_fragmentation_in_percent) AS [Frag %],  ");
            oSB.Append(" ParititionStats.row_count AS [Row Count]  ");  
            oSB.Append(" FROM sys.dm_db_index_usage_stats UsageStats  ");  
            oSB.Append(" INNER JOIN sys.indexes Indexes  ");  
            oSB.Append(" ON Indexes.index_id = UsageStats.index_id  ");  
            oSB.Append(" AND Indexes.object_id = UsageStats.object_id  ");  
            oSB.Append(" INNER JOIN SYS.databases Databases  ");  
            oSB.Append(" ON Databases.database_id = UsageStats.database_id  ");  
            // Called with DB_ID(), so sizes and fragmentation come from the connection's current
            // database, not from @DatabaseName.
            oSB.Append(" INNER JOIN sys.dm_db_index_physical_stats (DB_ID(),NULL,NULL,NULL,NULL)  ");  
            oSB.Append(" AS PhysicalStats  ");  
            oSB.Append(" ON PhysicalStats.index_id = UsageStats.Index_id  ");  
            oSB.Append(" and PhysicalStats.object_id = UsageStats.object_id  ");  
            oSB.Append(" INNER JOIN SYS.dm_db_partition_stats ParititionStats  ");  
            oSB.Append(" ON ParititionStats.index_id = UsageStats.index_id  ");  
            oSB.Append(" and ParititionStats.object_id = UsageStats.object_id  ");  
            // An index counts as unused when the current database's usage statistics show no user
            // scans and no user seeks. Clustered indexes are excluded.
            oSB.Append(" WHERE UsageStats.user_scans = 0  ");  
            oSB.Append(" AND UsageStats.user_seeks = 0  ");  
            oSB.Append(" AND UsageStats.database_id = DB_ID()  ");
            oSB.Append(" AND PhysicalStats.page_count > @MinimumPageCount  ");  
            oSB.Append(" AND Indexes.type_desc != 'CLUSTERED'  ");  
            oSB.Append(" ORDER BY [Page_Count] DESC");

            oSB.Append(Environment.NewLine);

            // Unused Indexes not found in the usage statistics
            oSB.Append(" DECLARE @dbid INT  ");
            oSB.Append(" SELECT @dbid = DB_ID(DB_NAME()) ");
            oSB.Append(" SELECT ");
            oSB.Append(" Objects.NAME AS [Table],  ");
            oSB.Append(" Indexes.NAME AS [Index],  ");
            oSB.Append(" CONVERT(decimal(18,2), PhysicalStats.page_count * 8 / 1024.0) AS [Total Index Size (MB)],  ");
            oSB.Append(" CONVERT(decimal(18,2), PhysicalStats.avg_fragmentation_in_percent) AS [Fragmentation (%)], 0 AS [Row Count]");
                oSB.Append(" FROM SYS.INDEXES Indexes  ");  
            oSB.Append(" INNER JOIN SYS.OBJECTS Objects ON Indexes.OBJECT_ID = Objects.OBJECT_ID  ");  
            oSB.Append(" LEFT JOIN sys.dm_db_index_physical_stats(@dbid, null, null, null, null) PhysicalStats  ");  
            oSB.Append(" ON PhysicalStats.object_id = Indexes.object_id  ");  
            oSB.Append(" AND PhysicalStats.index_id = indexes.index_id  ");  
            oSB.Append(" INNER JOIN sys.databases Databases  ");  
            oSB.Append(" ON Databases.database_id = PhysicalStats.database_id  ");  
            oSB.Append(" WHERE Objects.type = 'U'  ");  
            oSB.Append(" AND Indexes.is_primary_key = 0  ");  
            oSB.Append(" AND Indexes.INDEX_ID NOT IN (  ");  
                          oSB.Append(" SELECT UsageStats.INDEX_ID  ");  
                          oSB.Append(" FROM SYS.DM_DB_INDEX_USAGE_STATS UsageStats  ");  
                           oSB.Append(" WHERE UsageStats.OBJECT_ID = Indexes.OBJECT_ID  ");  
                           oSB.Append(" AND Indexes.INDEX_ID = UsageStats.INDEX_ID  ");  
                           oSB.Append(" AND DATABASE_ID = @dbid)  ");  
            // Largest indexes first, then by table name, index id and index name.
            oSB.Append(" ORDER BY PhysicalStats.page_count DESC,  ");  
            oSB.Append(" Objects.NAME,  ");  
            oSB.Append(" Indexes.INDEX_ID,  ");  
            oSB.Append(" Indexes.NAME ASC");  


            return oSB.ToString();
        }
  


#region Output_Creation_information

        /// <summary>
        /// Builds one of the two top-10 sections. Columns are read by index: 5 database, 2
        /// execution count, 3 the measured total, 4 last execution time, 1 plan and 0 statement
        /// text. The &lt; and &gt; characters in the text and plan are escaped so the content
        /// displays inside its textarea instead of closing it. sPerfString serves as both the
        /// column heading and the textarea id prefix.
        /// </summary>
        private String GetWorstPerformingHTML(DataTable oDT, String sTitle, String sPerfString)
        {
            StringBuilder sHTML = new StringBuilder();

            sHTML.Append(String.Format(@"<h2>{0} on the SQL Server</h2><br />",sTitle));
            
            sHTML.Append(String.Format(@"<h3>All Time is Micro Seconds = 10<sup>-6</sup></h3><br />"));
            sHTML.Append(@"<table style=""width: 100%; color: #000000; background-color: #FFFFFF; text-align:center; border: 1px solid gray; "" >");
            sHTML.Append(String.Format(@"<tr><th class=""TableHead Ten"">Database</th> <th class=""TableHead Ten"">Execution Count</th> <th class=""TableHead Ten"">{0}</th> <th class=""TableHead Ten"">Last Execution Time</th> <th class=""TableHead TwentyFive"">Query Plan</th><th class=""TableHead TwentyFive"">SQL</th></tr>", sPerfString));


            // Textarea ids join sPerfString and a counter: statement ids count up from 0 and plan
            // ids from 99. For ten rows of the I/O section, the ids run from total_logical_reads_0
            // to _9 and from total_logical_reads_99 to _108, and the CPU section uses its own
            // prefix, so ids on the page stay distinct.
            long lRowCounter = 0;
            long lTextArea = 99;

            foreach (DataRow oDR in oDT.Rows)
            {

                // Even rows use CELCLR and odd rows CELACLR; the two appends differ only in that
                // class. The format ###,###,##0 groups thousands, so 1234567 shows as 1,234,567
                // and 0 shows as 0.
                if (lRowCounter % 2 == 0)
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{5} Ten lft"">{9}</td> <td class=""{5} Ten rgt"">{1:###,###,##0}</td> <td class=""{5} Ten rgt"">{2:###,###,##0}</td> <td class=""{5} Ten rgt"">{3:MM/dd/yyyy H:mm:ss zzz}</td>  <td class=""{5} TwentyFive lft""> <textarea readonly rows=""1""  id=""{8}_{7}"" onclick=""expander(this.id, 500, 10);"" class=""FullCel {5} "" > {4} </textarea></td><td class=""{5} TwentyFive lft""> <textarea readonly rows=""1""  id=""{8}_{6}"" onclick=""expander(this.id, 500, 10);"" class=""FullCel {5} "" > {0} </textarea> </td> </tr>", oDR[0].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Trim(), oDR[2], oDR[3], oDR[4], oDR[1].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Trim(), "CELCLR", lRowCounter, lTextArea, sPerfString, oDR[5].ToString()));


                }
                else
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{5} Ten lft"">{9}</td> <td class=""{5} Ten rgt"">{1:###,###,##0}</td> <td class=""{5} Ten rgt"">{2:###,###,##0}</td> <td class=""{5} Ten rgt"">{3:MM/dd/yyyy H:mm:ss zzz}</td>  <td class=""{5} TwentyFive lft""> <textarea readonly rows=""1""  id=""{8}_{7}"" onclick=""expander(this.id, 500, 10);"" class=""FullCel {5} "" > {4} </textarea></td><td class=""{5} TwentyFive lft""> <textarea readonly rows=""1""  id=""{8}_{6}"" onclick=""expander(this.id, 500, 10);"" class=""FullCel {5} "" > {0} </textarea> </td> </tr>", oDR[0].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Trim(), oDR[2], oDR[3], oDR[4], oDR[1].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Trim(), "CELACLR", lRowCounter, lTextArea, sPerfString, oDR[5].ToString()));

                }

                lRowCounter++;
                lTextArea++;

                // With plan capture on, each row's raw plan XML is written to its own .sqlplan
                // file beside the executable, and GetAttachments later mails it. The key ends in
                // the row number taken after the increment, two digits wide, so rows are numbered
                // 01 to 10. sPerfString in the name keeps the I/O and CPU files apart within the
                // same second.
                if (chkCaptureSQLPlan.Checked)
                {

                    String sUniqueKey = String.Format("{0:0000}{1:00}{2:00}_{3:00}{4:00}{5:00}{6:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, lRowCounter);

                    String sAppPath = Application.ExecutablePath.ToString().Replace("/", "\\");

                    String sPlanFile = String.Format(@"{0}\{1:yyyyMMdd}_{2}_SimpleQ_{3}_Output_sqlplan.sqlplan", sAppPath.Substring(0, sAppPath.LastIndexOf("\\")), DateTime.Now, sUniqueKey, sPerfString);

                    // A write failure here is not caught locally. It propagates to
                    // GatherInfoToSend's outer catch, which stops adding sections and shows the
                    // message.
                    WriteOutput(oDR[1].ToString(), sPlanFile);
                }
            }
            
            sHTML.Append(@"</table>");

            return sHTML.ToString();
        }

        /// <summary>
        /// Procedure cache section for the typed database. It shows execution count from column 2;
        /// minimum, maximum and total elapsed time from columns 3, 4 and 6; and the quoted
        /// statement text from column 1 with &lt; and &gt; escaped. Textarea ids are the bare row
        /// numbers 0, 1, 2 and so on, so they do not clash with the prefixed ids of the top-10
        /// sections.
        /// </summary>
        private String GetProcCacheHTML(DataTable oDT)
        {
            StringBuilder sHTML = new StringBuilder();

            sHTML.Append(String.Format(@"<h2>Procedure Cache for database {0}</h2><br />",txtDatabase.Text));

            sHTML.Append(String.Format(@"<h3>All Time is Micro Seconds = 10<sup>-6</sup></h3><br />"));
            sHTML.Append(@"<table style=""width: 100%; color: #000000; background-color: #FFFFFF; text-align:center; border: 1px solid gray; "" >");
            sHTML.Append(@"<tr><th class=""TableHead Ten"">Execution Count</th> <th class=""TableHead Ten"">Min Time</th> <th class=""TableHead Ten"">Max Time</th> <th class=""TableHead Ten"">Total Time</th><th class=""TableHead Sixty"">SQL</th></tr>"); 


            long lRowCounter = 0;

            foreach (DataRow oDR in oDT.Rows)
            {

                if (lRowCounter % 2 == 0) 
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{5} Ten rgt"">{1:###,###,##0}</td> <td class=""{5} Ten rgt"">{2:###,###,##0}</td> <td class=""{5} Ten rgt"">{3:###,###,##0}</td>  <td class=""{5} Ten rgt"">{4:###,###,##0}</td><td class=""{5} Sixty lft""> <textarea readonly rows=""1""  id=""{6}"" onclick=""expander(this.id, 500, 10);"" class=""FullCel {5} "" > {0} </textarea> </td> </tr>", oDR[1].ToString().Replace("<", "&lt;").Replace(">", "&gt;"), oDR[2], oDR[3], oDR[4], oDR[6], "CELCLR", lRowCounter)); 
                    

                
                }
                else
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{5} Ten rgt"">{1:###,###,##0}</td> <td class=""{5} Ten rgt"">{2:###,###,##0}</td> <td class=""{5} Ten rgt"">{3:###,###,##0}</td>  <td class=""{5} Ten rgt"">{4:###,###,##0}</td><td class=""{5} Sixty lft""> <textarea readonly rows=""1""  id=""{6}"" onclick=""expander(this.id, 500, 10);"" class=""FullCel {5} "" > {0} </textarea> </td> </tr>", oDR[1].ToString().Replace("<", "&lt;").Replace(">", "&gt;"), oDR[2], oDR[3], oDR[4], oDR[6], "CELACLR", lRowCounter)); 
                }

                lRowCounter++;

                
                 
            }


            sHTML.Append(@"</table>");

            return sHTML.ToString();
        }

        /// <summary>
        /// Table size section, with the name from column 0, row count from 1 and bytes from 2.
        /// Although the format ####,####,###0 places its commas unevenly, .NET takes the group size
        /// from the culture rather than from where the commas sit, so in a culture grouping by
        /// threes 2457600000 shows as 2,457,600,000.
        /// </summary>
        private String GetTablesHTML(DataTable oDT)
        {
            StringBuilder sHTML = new StringBuilder();

            sHTML.Append(String.Format(@"<br /><h2>List of all Tables in database {0} and their respective sizes</h2><br />",txtDatabase.Text));
            sHTML.Append(@"<table style=""width: 100%; color: #000000; background-color: #FFFFFF; text-align:center;border: 1px solid gray; "" >");
            sHTML.Append(@"<tr><th class=""TableHead ThirtyThree"">Table Name</th><th class=""TableHead ThirtyThree"">Number of Rows</th><th class=""TableHead ThirtyThree"">Bytes Used</th> </tr>");
            long lRowCounter = 0;

            foreach (DataRow oDR in oDT.Rows)
            {

                if (lRowCounter % 2 == 0)
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{3} ThirtyThree lft"">{0}</td> <td class=""{3} ThirtyThree rgt"">{1:####,####,###0}</td> <td class=""{3} ThirtyThree rgt"">{2:####,####,###0}</td> </tr>", oDR[0], oDR[1], oDR[2], "CELCLR"));



                }
                else
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{3} ThirtyThree lft"">{0}</td> <td class=""{3} ThirtyThree rgt"">{1:####,####,###0}</td> <td class=""{3} ThirtyThree rgt"">{2:####,####,###0}</td> </tr>", oDR[0], oDR[1], oDR[2], "CELACLR"));
                }

                lRowCounter++;

            }


            sHTML.Append(@"</table>");

            return sHTML.ToString();
        }

        /// <summary>
        /// Lists table and index names from columns 0 and 1; sType puts the suggested action into
        /// the heading.
        /// </summary>
        private String GetFragIndexesHTML(DataTable oDT, String sType)
        {
            StringBuilder sHTML = new StringBuilder();

            sHTML.Append(String.Format(@"<br /><h2>List of Fragmented Indexes in database {0} that should be {1}</h2><br />", txtDatabase.Text, sType));
            sHTML.Append(@"<table style=""width: 100%; color: #000000; background-color: #FFFFFF; text-align:center; border: 1px solid gray; "">");
            sHTML.Append(@"<tr><th class=""TableHead Fifty"">Table Name</th><th class=""TableHead Fifty"">Index Name</th></tr>");
            long lRowCounter = 0;

            foreach (DataRow oDR in oDT.Rows)
            {

                if (lRowCounter % 2 == 0)
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{2} Fifty lft"">{0}</td> <td class=""{2} Fifty lft"">{1}</td> </tr>", oDR[0], oDR[1], "CELCLR"));



                }
                else
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{2} Fifty lft"">{0}</td> <td class=""{2} Fifty lft"">{1}</td> </tr>", oDR[0], oDR[1], "CELACLR"));
                }

                lRowCounter++;

            }


            sHTML.Append(@"</table>");

            return sHTML.ToString();
        }

        /// <summary>
        /// Unused index section: table, index, size in MB, fragmentation percent and row count from
        /// columns 0 to 4. The size format has no decimals, so 3.91 MB shows as 4, while
        /// fragmentation keeps up to four decimal places. sType tells which of the two statements
        /// the rows came from.
        /// </summary>
        private String GetUnusedIndexesHTML(DataTable oDT,String sType)
        {
            StringBuilder sHTML = new StringBuilder();

            sHTML.Append(String.Format(@"<br /><h2>List of Inused Indexes in database {0} {1}</h2><br />",txtDatabase.Text, sType));
            sHTML.Append(@"<table style=""width: 100%; color: #000000; background-color: #FFFFFF; text-align:center; border: 1px solid gray; "" >");
            sHTML.Append(@"<tr><th class=""TableHead Twenty"">Table Name</th><th class=""TableHead Twenty"">Index Name</th> <th class=""TableHead Twenty"">Total Size</th> <th class=""TableHead Twenty"">Fragmentation %</th> <th class=""TableHead Twenty"">Row Count</th></tr>");
            long lRowCounter = 0;

            foreach (DataRow oDR in oDT.Rows)
            {

                if (lRowCounter % 2 == 0)
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{5} Twenty lft"">{0}</td> <td class=""{5} Twenty lft"">{1}</td> <td class=""{5} Twenty rgt"">{2:###,###,##0}</td> <td class=""{5} Twenty rgt"">{3:###,###,##0.###0}</td>  <td class=""{5} Twenty rgt"">{4:###,###,##0}</td> </tr>", oDR[0], oDR[1], oDR[2], oDR[3], oDR[4], "CELCLR"));



                }
                else
                {
                    sHTML.Append(String.Format(@"<tr><td class=""{5} Twenty lft"">{0}</td> <td class=""{5} Twenty lft"">{1}</td> <td class=""{5} Twenty rgt"">{2:###,###,##0}</td> <td class=""{5} Twenty rgt"">{3:###,###,##0.###0}</td>  <td class=""{5} Twenty rgt"">{4:###,###,##0}</td> </tr>", oDR[0], oDR[1], oDR[2], oDR[3], oDR[4], "CELACLR"));
                }

                lRowCounter++;

            }


            sHTML.Append(@"</table>");

            return sHTML.ToString();
        }

#endregion

        /// <summary>
        /// Clears the whole instance's plan cache through sRunUpdate, whose rethrown errors land in
        /// the catch here. Afterwards, the first three report sections see only plans compiled
        /// since the clear.
        /// </summary>
        private void sClearProcedureCache()
        {
            try
            {
                String sSQL = @"DBCC FREEPROCCACHE";
            
                sRunUpdate(sSQL);

                // Reached only when sRunUpdate returned without throwing.
                txtResultInfo.Text = String.Format("Procedure Cache has been cleared {0:g}", DateTime.Now);
            }
            catch (Exception oEx)
            {
                txtResultInfo.Text = oEx.Message.ToString();
            }


        }


        /// <summary>
        /// Runs the current verb, DISABLE TRIGGER or ENABLE TRIGGER, for each trigger found by the
        /// last connection test. The finally block re-enables the button and sets its caption to
        /// the verb now stored, whatever the outcome.
        /// </summary>
        private void btnDisableTriggers_Click(object sender, EventArgs e)
        {
            String sSQL = "";
            // Disabled for the duration of the pass, so the button cannot start a second pass
            // until this one ends.
            btnDisableTriggers.Enabled = false;
            
            try
            {
                
                // Iterates over a copy of the list; entries without a dash are skipped.
                foreach (String sTrigger in lTriggerList.ToArray())
                {

                    if (sTrigger.Contains("-"))
                    {
                            
                            String[] sTriggerInfo = sTrigger.Split(Char.Parse("-"));
                            // The first piece holds the trigger kind. For " Server Trigger   -
                            // audit " it contains SERVER, giving DISABLE TRIGGER audit ON ALL
                            // SERVER. A database trigger named audit gives DISABLE TRIGGER audit
                            // ON DATABASE, which sRunUpdate runs in the typed database or in
                            // master, the same database the connection test listed its triggers
                            // from.
                            if (sTriggerInfo[0].ToUpper().Contains("SERVER"))
                            {
                                sSQL = String.Format("{0} {1} ON ALL SERVER", sDisableEnaableToggle, sTriggerInfo[1].Trim());
                                sRunUpdate(sSQL);
                             
                            }
                            else
                            {
                                sSQL = String.Format("{0} {1} ON DATABASE", sDisableEnaableToggle, sTriggerInfo[1].Trim());
                                sRunUpdate(sSQL);
                         }
                    
                            
                    }
                }

                // The verb flips only when every statement in the pass succeeded. After a failure,
                // triggers handled earlier stay changed, the verb stays as it was, and the error
                // replaces the text in lblSQLServerInfo.
                if (sDisableEnaableToggle.Equals("DISABLE TRIGGER"))
                {
                        sDisableEnaableToggle = "ENABLE TRIGGER";
                    
                }
                else
                {
                    sDisableEnaableToggle = "DISABLE TRIGGER";
                }



            }
            catch (Exception oEx)
            {
                lblSQLServerInfo.Text = oEx.Message.ToString();
                
            }
            finally
            {
                btnDisableTriggers.Enabled = true;
                btnDisableTriggers.Text = sDisableEnaableToggle;
            }
        }

        private void btnRunQuery_Click(object sender, EventArgs e)
        {
            sRunQuery();
        }

        private void btnExportCSV_Click(object sender, EventArgs e)
        {

            sExportQuery();
        }

        /// <summary>
        /// Returns true only when the trimmed name is found in sys.databases, queried through the
        /// master connection string. A blank name returns false without a query. Any error also
        /// returns false and puts its message in lblSQLServerInfo, replacing the connection test's
        /// output.
        /// </summary>
        private bool bDBExists() {


            if (String.IsNullOrEmpty(txtDatabase.Text.Trim())) { return false; }

            bool bDbExists = false; 
            Object oResult = null;
            int iResult = 0;

            StringBuilder oSB = new StringBuilder();
            // The batch returns '1' or '0' as text; TryParse turns it into an int, and
            // Convert.ToBoolean treats any non-zero value as true.
            oSB.Append(@"if exists (select name from sys.databases where name = @DatabaseName) ");
            oSB.Append(" begin  ");
            oSB.Append(" select '1' ");
            oSB.Append(" end else begin ");
            oSB.Append(" select '0' ");
            oSB.Append(" end ");

            String sSQLQuery = oSB.ToString();

            try
            {

                using (SqlConnection oCNN = new SqlConnection(sMasterConnectionString))
                {
                    if (!oCNN.State.Equals(ConnectionState.Open))
                    {
                        oCNN.Open();
                    }

                    using (SqlCommand sqlCMD = new SqlCommand(sSQLQuery, oCNN))
                    {
                        sqlCMD.Parameters.AddWithValue("@DatabaseName", txtDatabase.Text.Trim());

                        try
                        {
                            oResult = sqlCMD.ExecuteScalar();
                        }
                        catch (SqlException oEx)
                        {
                            lblSQLServerInfo.Text = oEx.Message.ToString();
                        }
                        catch (Exception oEx)
                        {
                            lblSQLServerInfo.Text = oEx.Message.ToString();
                        }
                        oCNN.Close();
                    }


                    if (oResult != null && int.TryParse(oResult.ToString(), out iResult)) {
                        bDbExists = Convert.ToBoolean(iResult);
                    }

                }
            }
            catch (Exception oEx)
            {
                lblSQLServerInfo.Text = oEx.Message.ToString();
            }

            return bDbExists;
        
        }

        /// <summary>
        /// Checks the chosen login type, builds both connection strings and runs one large batch
        /// against master. The second result set refreshes the database drop-down, and every other
        /// result set becomes rows in sTestConnectionHTML and lines in lblSQLServerInfo. The same
        /// rows set bSysAdmin and fill lTriggerList, and the trigger button is enabled only when
        /// both are present.
        /// </summary>
        private void sTestConnection()
        {
            StringBuilder oSB = new StringBuilder();
            StringBuilder sSuccessInfo = new StringBuilder();
            
            String sSQLQuery = "";

            DataSet oDS = new DataSet();

            bool bSysAdmin = false;
            

            // Trigger state is reset first, so a test that fails or stops early leaves the trigger
            // button disabled with an empty list.
            btnDisableTriggers.Enabled = false;
            lTriggerList.Clear();

            if (!(rdoSQLAuthentication.Checked || rdoWindowsAuthentication.Checked))
            {
                MessageBox.Show(this, "Please select a connection type, SQL or Windows", "Select Type", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }


            // Both strings are built from the same server text. The master string runs this batch
            // and later serves bDBExists; the other one targets the typed database.
            sMasterConnectionString = String.Format("Data Source={0}; Initial Catalog=Master; Connection Timeout=30", txtSQLServer.Text);
            sConnectionString = String.Format("Data Source={0}; Initial Catalog={1}; Connection Timeout=30", txtSQLServer.Text, txtDatabase.Text.Trim());


            if (rdoSQLAuthentication.Checked)
            {
                // The password is spliced into the connection string, where a semicolon would end
                // the password entry and begin a new one, so passwords containing one are refused
                // here along with blank ones.
                if (String.IsNullOrEmpty(txtSQLPassword.Text) || txtSQLPassword.Text.Contains(";"))
                {
                    MessageBox.Show(this, "Password must not be blank or contain a semi-colon \";\"", "Invalid Password", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                sMasterConnectionString = sMasterConnectionString + String.Format("; uid={0}; password={1};", txtSQLLogin.Text, txtSQLPassword.Text);
                sConnectionString = sConnectionString + String.Format("; uid={0}; password={1};", txtSQLLogin.Text, txtSQLPassword.Text);
            }
            else
            {
                sMasterConnectionString = sMasterConnectionString + @"; Integrated Security=SSPI;";
                sConnectionString = sConnectionString + @"; Integrated Security=SSPI;";
            }

            // Is Sysadmin
            oSB.Append(@"select 'Is Sysadmin',  IsSysadmin = case IS_SRVROLEMEMBER ('sysadmin') when  1 then 'Yes' else 'No' end");
            oSB.Append(Environment.NewLine);

            // List All Database above 4 (Not System)
            oSB.Append(@" select name, database_id from sys.databases where database_id > 4 order by name ");
            oSB.Append(Environment.NewLine);

            // Database
            if (!String.IsNullOrEmpty(txtDatabase.Text.Trim()))
            {
                // Existence is tested with the trimmed name, while the message repeats the
                // untrimmed @DatabaseName. This result set exists only when a name is typed, so
                // the positions of later result sets shift by one; only the database list's
                // position, second, is relied on.
                oSB.Append(@"if exists (select name from sys.databases where name = @DatabaseNameTrimmed) ");
                oSB.Append(" begin  ");
                oSB.Append(" select 'Database ' + @DatabaseName, 'exists' ");
                oSB.Append(" end else begin ");
                oSB.Append(" select 'Database ' + @DatabaseName, 'does not exist' ");
                oSB.Append(" end ");
                oSB.Append(Environment.NewLine);
            }
            
            // Server Information
            // Version
            oSB.Append(@"SELECT  'SQL Version', SERVERPROPERTY('productversion') SQLVersion ");
            oSB.Append(Environment.NewLine);

            // SQL Edition
            oSB.Append(@"SELECT  'SQL Edition', SERVERPROPERTY('edition') SQLEdition ");
            oSB.Append(Environment.NewLine);

            //SQL Language
            oSB.Append(@" select 'SQL Language', @@language as myLanguage");
            oSB.Append(Environment.NewLine);

            //SQL Collation
            oSB.Append(@" Select 'SQL Collation for the SQL Server ', convert(sysname, serverproperty(N'collation')) ");
            oSB.Append(Environment.NewLine);

            // Lists the distinct TCP ports of connections that have a local network address;
            // connections without one are not counted.
            oSB.Append(@"SELECT  distinct 'SQL PORT', local_tcp_port from sys.dm_exec_connections where local_net_address is not null ");
            oSB.Append(Environment.NewLine);

            // Database Options
            oSB.Append(@"DBCC USEROPTIONS");
            oSB.Append(Environment.NewLine);

            // List any Server Level Triggers
            oSB.Append(@" Select 'Server Trigger ', isnull(Name, '') Name from sys.server_triggers ");
            oSB.Append(Environment.NewLine);

            // List any Database Level Triggers of the chosen database, or of master when none is
            // given, where the toggle runs. Table triggers (parent_class 1) need ON their table.
            oSB.Append(@" Declare @TriggerDB sysname = isnull(nullif(@DatabaseNameTrimmed, ''), 'master') ");
            oSB.Append(Environment.NewLine);
            // Built as dynamic SQL so the database can vary. QUOTENAME brackets the name, so Sales
            // gives ... from [Sales].sys.triggers where parent_class = 0.
            oSB.Append(@" Declare @TriggerSQL nvarchar(max) = N'Select ''Database Trigger '', isnull(Name, '''') Name from ' + quotename(@TriggerDB) + N'.sys.triggers where parent_class = 0' ");
            oSB.Append(Environment.NewLine);
            // When the database does not exist, nothing runs and no result set is produced.
            oSB.Append(@" if db_id(@TriggerDB) is not null exec (@TriggerSQL) ");
            oSB.Append(Environment.NewLine);


            // @@OPTIONS is a bit mask of session SET options; each IF tests one bit and returns a
            // row only when that bit is set. A value of 5496 is 4096 + 1024 + 256 + 64 + 32 + 16 +
            // 8, giving rows for ANSI_WARNINGS, ANSI_PADDING, ANSI_NULLS, ARITHABORT,
            // QUOTED_IDENTIFIER, ANSI_NULL_DFLT_ON and CONCAT_NULL_YIELDS_NULL.
            oSB.Append(@"DECLARE @options INT ");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" SELECT @options = @@OPTIONS ");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (1 & @options) = 1 ) select 'DISABLE_DEF_CNST_CHK' , 'is on' ");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (2 & @options) = 2 ) select 'IMPLICIT_TRANSACTIONS' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (4 & @options) = 4 ) select 'CURSOR_CLOSE_ON_COMMIT' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (8 & @options) = 8 ) select  'ANSI_WARNINGS' , 'in on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (16 & @options) = 16 ) select 'ANSI_PADDING' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (32 & @options) = 32 ) select 'ANSI_NULLS' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (64 & @options) = 64 ) select 'ARITHABORT' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (128 & @options) = 128 ) select 'ARITHIGNORE' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (256 & @options) = 256 ) select 'QUOTED_IDENTIFIER' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (512 & @options) = 512 ) select 'NOCOUNT' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (1024 & @options) = 1024 ) select 'ANSI_NULL_DFLT_ON' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (2048 & @options) = 2048 ) select 'ANSI_NULL_DFLT_OFF' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (4096 & @options) = 4096 ) select 'CONCAT_NULL_YIELDS_NULL' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (8192 & @options) = 8192 ) select 'NUMERIC_ROUNDABORT' , 'is on'");
            oSB.Append(Environment.NewLine);
            oSB.Append(@" IF ( (16384 & @options) = 16384 ) select 'XACT_ABORT', 'is on'");
            oSB.Append(Environment.NewLine);



            // These nine lookups run only when a database with the untrimmed name exists; each
            // returns a label, the name and one property.
            oSB.Append(@"if exists (select name from sys.databases where name = @DatabaseName) ");
            oSB.Append(" begin  ");
            oSB.Append("SELECT 'recovery model for ' , name, recovery_model_desc FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'compatibility level for ' , name, compatibility_level FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'collation for ' , name, collation_name FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'snapshot isolation state for ' , name, snapshot_isolation_state FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'user access for ' , name, user_access_desc FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'state for ' , name, state_desc FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'forced parameterization for ' , name, is_parameterization_forced FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'published for ' , name, is_published FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append("SELECT 'subscribed for ' , name, is_subscribed FROM sys.databases WHERE name = @DatabaseName ");
            oSB.Append(Environment.NewLine);
            oSB.Append(" end ");
            oSB.Append(Environment.NewLine);


            // xp_fixeddrives, which lists drives and their free space, is called only for sysadmin
            // logins.
            oSB.Append("if IS_SRVROLEMEMBER ('sysadmin') = 1 ");

             oSB.Append(" begin ");
            oSB.Append(" exec xp_fixeddrives ");
            oSB.Append(" end ");
            oSB.Append(Environment.NewLine);

            oSB.Append(@" Select 'Server Name' , @@SERVERNAME");
            oSB.Append(Environment.NewLine);

            // Server Version
            oSB.Append(@" Select 'Full Version' , @@VERSION");
            oSB.Append(Environment.NewLine);

            // size counts 8 KB pages, so dividing the sum over each database's files by 128 gives
            // MB, truncated: 12,800 pages is 100 MB and 200 pages is 1 MB.
            oSB.Append(String.Format(@"select 'Database  ', d.name 'Database Name', ' is ', (sum(size) / 128) 'size MB', ' MB'"));
            oSB.Append(" from sys.databases d ");
            oSB.Append(" join master.sys.master_files f on d.Database_id = f.database_id ");
            oSB.Append(" group by d.name ");
            oSB.Append(" order by [size MB] Desc ");
            oSB.Append(Environment.NewLine);


            oSB.Append(String.Format(@"Declare @DFLTPath NVARCHAR(512){0}", "\r\n"));
            oSB.Append(String.Format(@"Declare @DataPath NVARCHAR(512){0}", "\r\n"));
            oSB.Append(String.Format(@"Declare @TLogPath NVARCHAR(512){0}", "\r\n"));
            oSB.Append(String.Format(@"Declare @MSTR_DB_Path NVARCHAR(512){0}", "\r\n"));
            // The path of master's first data file, cut just before master.mdf, serves as the
            // fallback; D:\Data\master.mdf gives D:\Data\.
            oSB.Append(String.Format(@"set @MSTR_DB_Path = (SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1){0}", "\r\n"));
            oSB.Append(String.Format(@"EXEC xp_instance_regread @rootkey = N'HKEY_LOCAL_MACHINE', @key = N'Software\Microsoft\MSSQLServer\MSSQLServer', @value_name = N'DefaultData', @value = @DataPath output {0} ", "\r\n"));
            oSB.Append(String.Format(@"EXEC xp_instance_regread @rootkey = N'HKEY_LOCAL_MACHINE', @key = N'Software\Microsoft\MSSQLServer\MSSQLServer', @value_name = N'DefaultLog', @value = @TLogPath output {0} ", "\r\n"));
            // When the DefaultData or DefaultLog registry values are not set, the outputs stay
            // NULL and ISNULL shows master's folder instead.
            oSB.Append(String.Format(@"select 'Data Path = ', isnull(@DataPath, @MSTR_DB_Path) DBPath, 'Log Path = ', isnull(@TLogPath, @MSTR_DB_Path) LOGPath"));
            oSB.Append(Environment.NewLine);

            sSQLQuery = oSB.ToString();

            
                
            try
            {

                using (SqlConnection oCNN = new SqlConnection(sMasterConnectionString))
                {
                    if (!oCNN.State.Equals(ConnectionState.Open))
                    {
                        oCNN.Open();
                    }

                    using (SqlDataAdapter oDA = new SqlDataAdapter(sSQLQuery, oCNN))
                    {
                        // Two parameters: the untrimmed text feeds the messages and property
                        // lookups, and the trimmed text feeds the existence check and the trigger
                        // database.
                        oDA.SelectCommand.Parameters.AddWithValue("@DatabaseName", txtDatabase.Text);
                        oDA.SelectCommand.Parameters.AddWithValue("@DatabaseNameTrimmed", txtDatabase.Text.Trim());

                        // A Fill error heads the info text that is shown below, with the rows read
                        // before it.
                        try
                        {
                            oDA.Fill(oDS);
                        }
                        catch (SqlException oEx)
                        {
                            sSuccessInfo.Append(String.Format("{0}\r\n", oEx.Message));
                            
                        }
                        catch (Exception oEx)
                        {
                            sSuccessInfo.Append(String.Format("{0}\r\n", oEx.Message));
                            
                        }
                        oCNN.Close();
                    }

                    // Only a batch that returned at least one result set replaces
                    // sTestConnectionHTML; otherwise the report keeps the previous test's block.
                    if ((oDS != null) && (oDS.Tables.Count > 0))
                    {
                        // Both branches end with a new, empty builder, so no text from the
                        // previous test carries over.
                        if (sTestConnectionHTML != null)
                        {
                            sTestConnectionHTML.Length = 0;
                            sTestConnectionHTML = null;
                            sTestConnectionHTML = new StringBuilder();
                        }
                        else {
                            sTestConnectionHTML = new StringBuilder();
                        
                        }

                        // The database list is the second result set in every batch, because only
                        // statements after it vary. Names are re-sorted with .NET's default string
                        // comparison. SortedList throws on a duplicate key, which cannot occur
                        // because database names in sys.databases are unique.
                        if (oDS.Tables.Count > 1)
                        {
                            txtDatabase.Items.Clear();
                            SortedList<String, String> sl = new SortedList<String, String>();

                            foreach (DataRow oDR in oDS.Tables[1].Rows)
                            {
                                sl.Add(oDR[0].ToString(), oDR[0].ToString());
                            }

                            foreach (KeyValuePair<String, String> kvp in sl)
                            {
                                txtDatabase.Items.Add(kvp.Value);
                            }
                        }

                        #region Html_Creation

                        // Add information gathered in sTestConnection method to main variable.
                        sTestConnectionHTML.Append(@"<br /><br />");
                        sTestConnectionHTML.Append(@"<div class=""Div1"" >");
                        sTestConnectionHTML.Append(@"<table style=""width:100%; color: #000000; background-color: #FFFFFF; text-align:center; border: 1px solid gray; "" >");

                        // iRowCounter runs across all result sets, so the alternating row colours
                        // continue from one block to the next.
                        long iRowCounter = 0;
                        int iTableCounter = 0;

                        foreach (DataTable oDT in oDS.Tables)
                        {
                            int iColCount = oDT.Columns.Count;


                            sTestConnectionHTML.Append(@"<tr><td><table style=""color: #000000; background-color: #FFFFFF; text-align:center; "" >");


                            foreach (DataRow oDR in oDT.Rows)
                            {

                                // The database list's rows are left out of both the HTML and the
                                // info text, though its empty wrapper table is still written.
                                if (iTableCounter != 1)
                                {
                                    sTestConnectionHTML.Append(@"<tr>");
                                    String sCombinedSQL = "";

                                    for (int i = 0; i < iColCount; i++)
                                    {
                                        if (iRowCounter % 2 == 0)
                                        {
                                            sTestConnectionHTML.Append(String.Format(@"<td class=""lft CELCLR"">{0}</td>", oDR[i].ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
                                        }
                                        else
                                        {
                                            sTestConnectionHTML.Append(String.Format(@"<td class=""lft CELACLR"">{0}</td>", oDR[i].ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
                                        }

                                        // Each row also becomes one text line of its values
                                        // separated by " - ". For example, ('Is Sysadmin', 'Yes')
                                        // gives " Is Sysadmin  - Yes ", which the check below
                                        // recognises.
                                        if (i > 0)
                                        {
                                            sCombinedSQL += String.Format(" - {0} ", oDR[i]);
                                        }
                                        else
                                        {
                                            sCombinedSQL += String.Format(" {0} ", oDR[i]);
                                        }





                                    }

                                    sTestConnectionHTML.Append(@"</tr>");


                                    iRowCounter++;

                                    if (sCombinedSQL.Contains("Is Sysadmin") && sCombinedSQL.Contains("Yes"))
                                    {
                                        bSysAdmin = true;
                                    }

                                    // Rows from the trigger lookups contain " Trigger " and are
                                    // kept for btnDisableTriggers_Click.
                                    if (sCombinedSQL.Contains(" Trigger "))
                                    {
                                        lTriggerList.Add(sCombinedSQL);
                                    }

                                    sSuccessInfo.Append(String.Format("{0}\r\n", sCombinedSQL));

                                }
                                
                            }


                            sTestConnectionHTML.Append(@"</table></td></tr>");
                            iTableCounter++;
                            

                        }


                        #endregion

                    }

                    lblSQLServerInfo.Text = sSuccessInfo.ToString();

                    // The trigger toggle is enabled only for sysadmin logins with at least one
                    // trigger row.
                    if(bSysAdmin && (lTriggerList!= null && lTriggerList.Count > 0)) {
                        btnDisableTriggers.Enabled = true;
                    
                    }
                    
                }
            }
            catch (Exception oEx)
            {
                // A failure opening the connection lands here; sTestConnectionHTML and the
                // database list are left as they were.
                lblSQLServerInfo.Text = oEx.Message.ToString();
               
            }
        }

        /// <summary>
        /// Runs the query text and writes each result set that has rows to its own CSV file in the
        /// Logs folder, named by a new GUID. The query text is screened the same way as in
        /// sRunQuery. The result box ends with "Done", "No Results" or an error message.
        /// </summary>
        private void sExportQuery()
        {

            StringBuilder oSB = new StringBuilder();

            String sSQLQuery = "";
            
            DataSet oDS = new DataSet();

            String sOutFile = "";
            

            // Uses the untrimmed database text, unlike GatherInfoToSend and sTestConnection.
            sConnectionString = String.Format("Data Source={0}; Initial Catalog={1}; Connection Timeout=30", txtSQLServer.Text, txtDatabase.Text);


            if (rdoSQLAuthentication.Checked)
            {
                sConnectionString = sConnectionString + String.Format("; uid={0}; password={1};", txtSQLLogin.Text, txtSQLPassword.Text);
            }
            else
            {
                sConnectionString = sConnectionString + @"; Integrated Security=SSPI;";
            }


            sSQLQuery = txtSQLInput.Text;

            // Screens by substring on the upper-cased text: it must contain "SELECT " and must not
            // contain "INSERT ", "UPDATE " or "DELETE ". The trailing space matters: a query with
            // a line break straight after SELECT is refused, and so is a select whose text
            // contains a phrase such as 'LAST UPDATE '.
            if (!sSQLQuery.ToUpper().Contains("SELECT "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }

            if (sSQLQuery.ToUpper().Contains("INSERT "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }

            if (sSQLQuery.ToUpper().Contains("UPDATE "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }

            if (sSQLQuery.ToUpper().Contains("DELETE "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }


            try
            {
                
                using (SqlConnection oCNN = new SqlConnection(sConnectionString))
                {
                    if (!oCNN.State.Equals(ConnectionState.Open))
                    {
                        oCNN.Open();
                    }

                    using (SqlDataAdapter oDA = new SqlDataAdapter(sSQLQuery, oCNN))
                    {
                        try
                        {
                            oDA.Fill(oDS);
                        }
                        catch (SqlException oEx)
                        {
                            txtSQLResult.Text = oEx.Message.ToString();
                            oSB.Append(oEx.Message.ToString());

                        }
                        catch (Exception oEx)
                        {
                            txtSQLResult.Text = oEx.Message.ToString();
                            oSB.Append(oEx.Message.ToString());
                        }
                        oCNN.Close();
                    }

                    if ((oDS != null) && (oDS.Tables.Count > 0))
                    {
                        foreach (DataTable oDT in oDS.Tables)
                        {
                            if (oDT.Rows.Count > 0)
                            {

                                // One file per non-empty table. Append is false, so each file is
                                // new or overwritten, and the GUID name keeps files from repeated
                                // exports apart.
                                Guid oGuid = Guid.NewGuid();

                                sOutFile = oGuid.ToString() + ".csv"; 

                                using (TextWriter w = new StreamWriter(sLogPath + "\\" + sOutFile, false))
                                {
                                    String rowText = "";


                                    int i = 0;
                                    // The header row joins column names with commas; comparing i++
                                    // with the count minus one puts a comma after every name but
                                    // the last.
                                    foreach (DataColumn c in oDT.Columns)
                                    {
                                        rowText = rowText + c.ColumnName.ToString();
                                        if (i++ < oDT.Columns.Count - 1)
                                            rowText += ",";
                                    }

                                    w.WriteLine(rowText);

                                    foreach (DataRow r in oDT.Rows)
                                    {
                                        rowText = "";
                                        i = 0;

                                        foreach (DataColumn c in oDT.Columns)
                                        {



                                            // A value that parses as a number but sits in a
                                            // string-typed column is written with a leading
                                            // apostrophe, so the string 00123 is written as
                                            // '00123.
                                            if (IsNumeric(r[c].ToString()) && c.DataType.Name.ToString().Equals("String", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                rowText += "'" + r[c].ToString();
                                            }
                                            else
                                            {

                                                // Double quotes are removed from every value, and a
                                                // value containing a comma is wrapped in quotes, so
                                                // Smith, "Jr" becomes "Smith, Jr".
                                                if (r[c].ToString().Contains(","))
                                                {
                                                    rowText += "\"" + r[c].ToString().Replace("\"", "") + "\"";
                                                }
                                                else
                                                {
                                                    rowText += r[c].ToString().Replace("\"", "");
                                                }
                                            }
                                            if (i++ < oDT.Columns.Count - 1)
                                                rowText += ",";
                                        }

                                        w.WriteLine(rowText);

                                    }
                                }

                            }
                            else
                            {
                                txtSQLResult.Text = "No Results";
                            }
                        }

                        // This overwrites any "No Results" set in the loop, so a run that returns
                        // tables ends with "Done" unless Fill failed.
                        txtSQLResult.Text = "Done";



                    }
                    else
                    {
                        txtSQLResult.Text = "No Results";

                    }

                    // A Fill error collected in oSB replaces "Done" or "No Results" as the final
                    // text.
                    if (oSB.Length > 0)
                    {
                        txtSQLResult.Text = oSB.ToString();
                    }
                }


            }
            catch (Exception oEx)
            {
                txtSQLResult.Text = oEx.Message.ToString();
            }

        }

        /// <summary>
        /// Returns true when the value's text parses as a double under the current culture. Null,
        /// "" and "abc" give false; "1e3" gives true, and so does "12.5" in a culture that uses a
        /// point.
        /// </summary>
        public bool IsNumeric(object oVal)
        {
            if (oVal == null)
            {
                return false;
            }

            double d;
            return double.TryParse(oVal.ToString(), out d);
        }

        /// <summary>
        /// Runs the screened query text on the typed database and shows each row as one line with
        /// its values separated by commas, so a row of 1 and abc becomes " 1 , abc ". An empty
        /// result set adds "Zero Rows were returned." with no line break after it.
        /// </summary>
        private void sRunQuery()
        {

            StringBuilder oSB = new StringBuilder();

            String sSQLQuery = "";

            DataSet oDS = new DataSet();


            sConnectionString = String.Format("Data Source={0}; Initial Catalog={1}; Connection Timeout=30", txtSQLServer.Text, txtDatabase.Text);


            if (rdoSQLAuthentication.Checked)
            {
                sConnectionString = sConnectionString + String.Format("; uid={0}; password={1};", txtSQLLogin.Text, txtSQLPassword.Text);
            }
            else
            {
                sConnectionString = sConnectionString + @"; Integrated Security=SSPI;";
            }


            sSQLQuery = txtSQLInput.Text;

            if (!sSQLQuery.ToUpper().Contains("SELECT "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }

            if (sSQLQuery.ToUpper().Contains("INSERT "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }

            if (sSQLQuery.ToUpper().Contains("UPDATE "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }

            if (sSQLQuery.ToUpper().Contains("DELETE "))
            {
                txtSQLResult.Text = "Only Select Querys can be run from this tool.";
                return;
            }


            try
            {

                using (SqlConnection oCNN = new SqlConnection(sConnectionString))
                {
                    if (!oCNN.State.Equals(ConnectionState.Open))
                    {
                        oCNN.Open();
                    }

                    using (SqlDataAdapter oDA = new SqlDataAdapter(sSQLQuery, oCNN))
                    {
                        try
                        {
                            oDA.Fill(oDS);
                        }
                        catch (SqlException oEx)
                        {
                            txtSQLResult.Text = oEx.Message.ToString();
                            oSB.Append(oEx.Message.ToString());

                        }
                        catch (Exception oEx)
                        {
                            txtSQLResult.Text = oEx.Message.ToString();
                            oSB.Append(oEx.Message.ToString());
                        }
                        oCNN.Close();
                    }

                    if ((oDS != null) && (oDS.Tables.Count > 0))
                    {
                        foreach (DataTable oDT in oDS.Tables)
                        {
                            if (oDT.Rows.Count > 0)
                            {
                                int iColCount = oDT.Columns.Count;


                                foreach (DataRow oDR in oDT.Rows)
                                {
                                    String sCombinedSQL = "";

                                    for (int i = 0; i < iColCount; i++)
                                    {


                                        if (i > 0)
                                        {
                                            sCombinedSQL += String.Format(", {0} ", oDR[i]);
                                        }
                                        else
                                        {
                                            sCombinedSQL += String.Format(" {0} ", oDR[i]);
                                        }

                                    }

                                    oSB.Append(String.Format("{0}\r\n", sCombinedSQL));
                                }

                            }
                            else
                            {
                                oSB.Append("Zero Rows were returned.");
                            }
                        }

                    }
                    else
                    {
                        oSB.Append("Zero Rows were returned.");
                    }

                    // Replaces any Fill error shown earlier with oSB, which starts with that error
                    // and continues with the rows of any tables Fill left in oDS.
                    txtSQLResult.Text = oSB.ToString();
                }
            }
            catch (Exception oEx)
            {
                txtSQLResult.Text = oEx.Message.ToString();
            }




        }

        /// <summary>
        /// Runs a statement that returns no rows on the typed database, or on master when the field
        /// is blank. Errors are rethrown to the caller, which shows them: sClearProcedureCache in
        /// txtResultInfo, btnDisableTriggers_Click in lblSQLServerInfo.
        /// </summary>
        private void sRunUpdate(String sSQL)
        {

            // First Check Connections to see which will be used.

            if (String.IsNullOrEmpty(txtDatabase.Text.Trim()))
            {
                sConnectionString = String.Format("Data Source={0}; Initial Catalog={1}; Connection Timeout=30", txtSQLServer.Text, "Master");
            }
            else
            {
                sConnectionString = String.Format("Data Source={0}; Initial Catalog={1}; Connection Timeout=30", txtSQLServer.Text, txtDatabase.Text);

            }


            if (rdoSQLAuthentication.Checked)
            {
                sConnectionString = sConnectionString + String.Format("; uid={0}; password={1};", txtSQLLogin.Text, txtSQLPassword.Text);
            }
            else
            {
                sConnectionString = sConnectionString + @"; Integrated Security=SSPI;";
            }



            try
            {
                using (SqlConnection oCNN = new SqlConnection(sConnectionString))
                {
                    if (!oCNN.State.Equals(ConnectionState.Open))
                    {
                        oCNN.Open();
                    }

                    using (SqlCommand oCMD = new SqlCommand(sSQL, oCNN))
                    {
                        try
                        {
                            oCMD.ExecuteNonQuery();
                        }
                        catch (SqlException oEx)
                        {
                            throw oEx;

                        }
                        catch (Exception oEx)
                        {
                            throw oEx;
                        }
                        oCNN.Close();
                    }
                }
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
        }

        /// <summary>
        /// Clears and locks the SQL login fields. CheckedChanged also fires when this option is
        /// unchecked.
        /// </summary>
        private void rdoWindowsAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            txtSQLLogin.Text = "";
            txtSQLPassword.Text = "";

            txtSQLLogin.Enabled = false;
            txtSQLPassword.Enabled = false;

        }

        private void rdoSQLAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            txtSQLLogin.Enabled = true;
            txtSQLPassword.Enabled = true;
        }

        /// <summary>
        /// Unchecking restores masking. UseSystemPasswordChar takes precedence over PasswordChar
        /// when it is true, so both are set together.
        /// </summary>
        private void chkShowUSER_CheckedChanged(object sender, EventArgs e)
        {
            if (chkShowUSER.Checked)
            {

                txtSMTPUserID.PasswordChar = Char.Parse("\0");
                txtSMTPUserID.UseSystemPasswordChar = false;

            }
            else
            {
                txtSMTPUserID.PasswordChar = Char.Parse("*");
                txtSMTPUserID.UseSystemPasswordChar = true;
            }
        }

        private void chkShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            if (chkShowPassword.Checked)
            {

                txtSMTPPassword.PasswordChar = Char.Parse("\0");
                txtSMTPPassword.UseSystemPasswordChar = false;

            }
            else
            {
                txtSMTPPassword.PasswordChar = Char.Parse("*");
                txtSMTPPassword.UseSystemPasswordChar = true;
            }
        }

        /// <summary>
        /// Asks for confirmation because the clear affects every database on the instance; only Yes
        /// proceeds.
        /// </summary>
        private void btnClearProc_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Are You sure?  This will affect all databases on the SQL Server.", "Delete Procedure Cache", MessageBoxButtons.YesNo, MessageBoxIcon.Warning).Equals(DialogResult.Yes))
            {
                sClearProcedureCache();
            }
        }

        /// <summary>
        /// Locks both buttons on the Send Info tab and shows a wait cursor while the report runs on
        /// the UI thread. Mail errors are shown in a message box by sSendEmail and leave
        /// txtResultInfo empty, so the completion message still appears after a failed send.
        /// </summary>
        private void btnSendInfo_Click(object sender, EventArgs e)
        {

            btnClearProc.Enabled = false;
            btnSendInfo.Enabled = false;

            Cursor.Current = Cursors.WaitCursor;
            txtResultInfo.Text = "";

            GatherInfoToSend();

            // An error that GatherInfoToSend put in txtResultInfo stays in view.
            if (String.IsNullOrEmpty(txtResultInfo.Text))
            {
                txtResultInfo.Text = String.Format("Gather Info has completed {0:g}", DateTime.Now);
            }

            btnClearProc.Enabled = true;
            btnSendInfo.Enabled = true;

            Cursor.Current = Cursors.Default;
            
        }

        /// <summary>
        /// Standard Dispose pattern: the designer components are disposed only on an explicit
        /// dispose, and then the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorlaTix));
            this.tabQuery = new System.Windows.Forms.TabPage();
            this.btnExportCSV = new System.Windows.Forms.Button();
            this.btnRunQuery = new System.Windows.Forms.Button();
            this.txtSQLResult = new System.Windows.Forms.TextBox();
            this.txtSQLInput = new System.Windows.Forms.TextBox();
            this.tabDatabaseInfo = new System.Windows.Forms.TabPage();
            this.grpServerInfo = new System.Windows.Forms.GroupBox();
            this.lblSQLServerInfo = new System.Windows.Forms.TextBox();
            this.grpSQLServer = new System.Windows.Forms.GroupBox();
            this.txtDatabase = new System.Windows.Forms.ComboBox();
            this.btnDisableTriggers = new System.Windows.Forms.Button();
            this.btnTestSQLConnection = new System.Windows.Forms.Button();
            this.txtSQLPassword = new System.Windows.Forms.TextBox();
            this.txtSQLLogin = new System.Windows.Forms.TextBox();
            this.lblSQLPassword = new System.Windows.Forms.Label();
            this.lblSQLLogin = new System.Windows.Forms.Label();
            this.rdoWindowsAuthentication = new System.Windows.Forms.RadioButton();
            this.rdoSQLAuthentication = new System.Windows.Forms.RadioButton();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.txtSQLServer = new System.Windows.Forms.TextBox();
            this.lblSQLServer = new System.Windows.Forms.Label();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabSendInfo = new System.Windows.Forms.TabPage();
            this.chkCaptureSQLPlan = new System.Windows.Forms.CheckBox();
            this.txtResultInfo = new System.Windows.Forms.TextBox();
            this.chkISSSL = new System.Windows.Forms.CheckBox();
            this.chkShowPassword = new System.Windows.Forms.CheckBox();
            this.chkShowUSER = new System.Windows.Forms.CheckBox();
            this.txtToEmail = new System.Windows.Forms.TextBox();
            this.lblToEmail = new System.Windows.Forms.Label();
            this.txtFromEmail = new System.Windows.Forms.TextBox();
            this.lblFromEmail = new System.Windows.Forms.Label();
            this.txtSMTPPassword = new System.Windows.Forms.TextBox();
            this.lblSMTPPassword = new System.Windows.Forms.Label();
            this.txtSMTPUserID = new System.Windows.Forms.TextBox();
            this.lblSMTPUID = new System.Windows.Forms.Label();
            this.txtSMTPPort = new System.Windows.Forms.TextBox();
            this.lblSMTPPort = new System.Windows.Forms.Label();
            this.txtSMTPServer = new System.Windows.Forms.TextBox();
            this.lblSMTPServer = new System.Windows.Forms.Label();
            this.btnSendInfo = new System.Windows.Forms.Button();
            this.btnClearProc = new System.Windows.Forms.Button();
            this.TraverseSyncMenu = new System.Windows.Forms.MenuStrip();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabQuery.SuspendLayout();
            this.tabDatabaseInfo.SuspendLayout();
            this.grpServerInfo.SuspendLayout();
            this.grpSQLServer.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.tabSendInfo.SuspendLayout();
            this.TraverseSyncMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabQuery
            // 
            this.tabQuery.BackColor = System.Drawing.Color.AliceBlue;
            this.tabQuery.Controls.Add(this.btnExportCSV);
            this.tabQuery.Controls.Add(this.btnRunQuery);
            this.tabQuery.Controls.Add(this.txtSQLResult);
            this.tabQuery.Controls.Add(this.txtSQLInput);
            this.tabQuery.Location = new System.Drawing.Point(4, 22);
            this.tabQuery.Name = "tabQuery";
            this.tabQuery.Padding = new System.Windows.Forms.Padding(3);
            this.tabQuery.Size = new System.Drawing.Size(835, 554);
            this.tabQuery.TabIndex = 5;
            this.tabQuery.Text = "Query";
            // 
            // btnExportCSV
            // 
            this.btnExportCSV.BackColor = System.Drawing.Color.CornflowerBlue;
            this.btnExportCSV.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnExportCSV.Location = new System.Drawing.Point(560, 515);
            this.btnExportCSV.Name = "btnExportCSV";
            this.btnExportCSV.Size = new System.Drawing.Size(117, 23);
            this.btnExportCSV.TabIndex = 15;
            this.btnExportCSV.Text = "&Export CSV";
            this.btnExportCSV.UseVisualStyleBackColor = false;
            this.btnExportCSV.Click += new System.EventHandler(this.btnExportCSV_Click);
            // 
            // btnRunQuery
            // 
            this.btnRunQuery.BackColor = System.Drawing.Color.CornflowerBlue;
            this.btnRunQuery.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnRunQuery.Location = new System.Drawing.Point(700, 515);
            this.btnRunQuery.Name = "btnRunQuery";
            this.btnRunQuery.Size = new System.Drawing.Size(117, 23);
            this.btnRunQuery.TabIndex = 14;
            this.btnRunQuery.Text = "&RunQuery";
            this.btnRunQuery.UseVisualStyleBackColor = false;
            this.btnRunQuery.Click += new System.EventHandler(this.btnRunQuery_Click);
            // 
            // txtSQLResult
            // 
            this.txtSQLResult.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSQLResult.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSQLResult.Location = new System.Drawing.Point(6, 153);
            this.txtSQLResult.MaxLength = 32768;
            this.txtSQLResult.Multiline = true;
            this.txtSQLResult.Name = "txtSQLResult";
            this.txtSQLResult.ReadOnly = true;
            this.txtSQLResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSQLResult.Size = new System.Drawing.Size(823, 355);
            this.txtSQLResult.TabIndex = 3;
            this.txtSQLResult.WordWrap = false;
            // 
            // txtSQLInput
            // 
            this.txtSQLInput.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSQLInput.Location = new System.Drawing.Point(6, 6);
            this.txtSQLInput.MaxLength = 32768;
            this.txtSQLInput.Multiline = true;
            this.txtSQLInput.Name = "txtSQLInput";
            this.txtSQLInput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSQLInput.Size = new System.Drawing.Size(823, 141);
            this.txtSQLInput.TabIndex = 2;
            // 
            // tabDatabaseInfo
            // 
            this.tabDatabaseInfo.BackColor = System.Drawing.Color.AliceBlue;
            this.tabDatabaseInfo.Controls.Add(this.grpServerInfo);
            this.tabDatabaseInfo.Controls.Add(this.grpSQLServer);
            this.tabDatabaseInfo.Location = new System.Drawing.Point(4, 22);
            this.tabDatabaseInfo.Name = "tabDatabaseInfo";
            this.tabDatabaseInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabDatabaseInfo.Size = new System.Drawing.Size(835, 554);
            this.tabDatabaseInfo.TabIndex = 3;
            this.tabDatabaseInfo.Text = "Database Info";
            // 
            // grpServerInfo
            // 
            this.grpServerInfo.Controls.Add(this.lblSQLServerInfo);
            this.grpServerInfo.Location = new System.Drawing.Point(20, 173);
            this.grpServerInfo.Name = "grpServerInfo";
            this.grpServerInfo.Size = new System.Drawing.Size(797, 371);
            this.grpServerInfo.TabIndex = 1;
            this.grpServerInfo.TabStop = false;
            this.grpServerInfo.Text = "SQL Server Information";
            // 
            // lblSQLServerInfo
            // 
            this.lblSQLServerInfo.BackColor = System.Drawing.Color.AliceBlue;
            this.lblSQLServerInfo.Location = new System.Drawing.Point(6, 19);
            this.lblSQLServerInfo.MaxLength = 256;
            this.lblSQLServerInfo.Multiline = true;
            this.lblSQLServerInfo.Name = "lblSQLServerInfo";
            this.lblSQLServerInfo.ReadOnly = true;
            this.lblSQLServerInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.lblSQLServerInfo.Size = new System.Drawing.Size(785, 340);
            this.lblSQLServerInfo.TabIndex = 3;
            // 
            // grpSQLServer
            // 
            this.grpSQLServer.BackColor = System.Drawing.Color.AliceBlue;
            this.grpSQLServer.Controls.Add(this.txtDatabase);
            this.grpSQLServer.Controls.Add(this.btnDisableTriggers);
            this.grpSQLServer.Controls.Add(this.btnTestSQLConnection);
            this.grpSQLServer.Controls.Add(this.txtSQLPassword);
            this.grpSQLServer.Controls.Add(this.txtSQLLogin);
            this.grpSQLServer.Controls.Add(this.lblSQLPassword);
            this.grpSQLServer.Controls.Add(this.lblSQLLogin);
            this.grpSQLServer.Controls.Add(this.rdoWindowsAuthentication);
            this.grpSQLServer.Controls.Add(this.rdoSQLAuthentication);
            this.grpSQLServer.Controls.Add(this.lblDatabase);
            this.grpSQLServer.Controls.Add(this.txtSQLServer);
            this.grpSQLServer.Controls.Add(this.lblSQLServer);
            this.grpSQLServer.Location = new System.Drawing.Point(20, 14);
            this.grpSQLServer.Name = "grpSQLServer";
            this.grpSQLServer.Size = new System.Drawing.Size(797, 139);
            this.grpSQLServer.TabIndex = 0;
            this.grpSQLServer.TabStop = false;
            this.grpSQLServer.Text = "SQL server Credentials";
            // 
            // txtDatabase
            // 
            this.txtDatabase.BackColor = System.Drawing.Color.AliceBlue;
            this.txtDatabase.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.txtDatabase.FormattingEnabled = true;
            this.txtDatabase.Location = new System.Drawing.Point(114, 48);
            this.txtDatabase.Name = "txtDatabase";
            this.txtDatabase.Size = new System.Drawing.Size(542, 21);
            this.txtDatabase.TabIndex = 26;
            // 
            // btnDisableTriggers
            // 
            this.btnDisableTriggers.BackColor = System.Drawing.Color.CornflowerBlue;
            this.btnDisableTriggers.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDisableTriggers.Location = new System.Drawing.Point(539, 90);
            this.btnDisableTriggers.Name = "btnDisableTriggers";
            this.btnDisableTriggers.Size = new System.Drawing.Size(117, 23);
            this.btnDisableTriggers.TabIndex = 14;
            this.btnDisableTriggers.Text = "&Disable Triggers";
            this.btnDisableTriggers.UseVisualStyleBackColor = false;
            this.btnDisableTriggers.Click += new System.EventHandler(this.btnDisableTriggers_Click);
            // 
            // btnTestSQLConnection
            // 
            this.btnTestSQLConnection.BackColor = System.Drawing.Color.CornflowerBlue;
            this.btnTestSQLConnection.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnTestSQLConnection.Location = new System.Drawing.Point(662, 23);
            this.btnTestSQLConnection.Name = "btnTestSQLConnection";
            this.btnTestSQLConnection.Size = new System.Drawing.Size(117, 23);
            this.btnTestSQLConnection.TabIndex = 13;
            this.btnTestSQLConnection.Text = "T&est Conection";
            this.btnTestSQLConnection.UseVisualStyleBackColor = false;
            this.btnTestSQLConnection.Click += new System.EventHandler(this.btnTestSQLConnection_Click);
            // 
            // txtSQLPassword
            // 
            this.txtSQLPassword.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSQLPassword.Location = new System.Drawing.Point(368, 92);
            this.txtSQLPassword.MaxLength = 128;
            this.txtSQLPassword.Name = "txtSQLPassword";
            this.txtSQLPassword.PasswordChar = '*';
            this.txtSQLPassword.Size = new System.Drawing.Size(152, 20);
            this.txtSQLPassword.TabIndex = 11;
            this.txtSQLPassword.UseSystemPasswordChar = true;
            // 
            // txtSQLLogin
            // 
            this.txtSQLLogin.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSQLLogin.Location = new System.Drawing.Point(114, 92);
            this.txtSQLLogin.MaxLength = 128;
            this.txtSQLLogin.Name = "txtSQLLogin";
            this.txtSQLLogin.Size = new System.Drawing.Size(152, 20);
            this.txtSQLLogin.TabIndex = 10;
            // 
            // lblSQLPassword
            // 
            this.lblSQLPassword.AutoSize = true;
            this.lblSQLPassword.Location = new System.Drawing.Point(302, 95);
            this.lblSQLPassword.Name = "lblSQLPassword";
            this.lblSQLPassword.Size = new System.Drawing.Size(56, 13);
            this.lblSQLPassword.TabIndex = 9;
            this.lblSQLPassword.Text = "Password:";
            // 
            // lblSQLLogin
            // 
            this.lblSQLLogin.AutoSize = true;
            this.lblSQLLogin.Location = new System.Drawing.Point(24, 92);
            this.lblSQLLogin.Name = "lblSQLLogin";
            this.lblSQLLogin.Size = new System.Drawing.Size(50, 13);
            this.lblSQLLogin.TabIndex = 8;
            this.lblSQLLogin.Text = "Login ID:";
            // 
            // rdoWindowsAuthentication
            // 
            this.rdoWindowsAuthentication.AutoSize = true;
            this.rdoWindowsAuthentication.BackColor = System.Drawing.Color.AliceBlue;
            this.rdoWindowsAuthentication.Location = new System.Drawing.Point(259, 72);
            this.rdoWindowsAuthentication.Name = "rdoWindowsAuthentication";
            this.rdoWindowsAuthentication.Size = new System.Drawing.Size(276, 17);
            this.rdoWindowsAuthentication.TabIndex = 5;
            this.rdoWindowsAuthentication.TabStop = true;
            this.rdoWindowsAuthentication.Text = "Windows Authentication (uses current windows login)";
            this.rdoWindowsAuthentication.UseVisualStyleBackColor = false;
            this.rdoWindowsAuthentication.CheckedChanged += new System.EventHandler(this.rdoWindowsAuthentication_CheckedChanged);
            // 
            // rdoSQLAuthentication
            // 
            this.rdoSQLAuthentication.AutoSize = true;
            this.rdoSQLAuthentication.BackColor = System.Drawing.Color.AliceBlue;
            this.rdoSQLAuthentication.Location = new System.Drawing.Point(116, 72);
            this.rdoSQLAuthentication.Name = "rdoSQLAuthentication";
            this.rdoSQLAuthentication.Size = new System.Drawing.Size(117, 17);
            this.rdoSQLAuthentication.TabIndex = 4;
            this.rdoSQLAuthentication.TabStop = true;
            this.rdoSQLAuthentication.Text = "SQL Authentication";
            this.rdoSQLAuthentication.UseVisualStyleBackColor = false;
            this.rdoSQLAuthentication.CheckedChanged += new System.EventHandler(this.rdoSQLAuthentication_CheckedChanged);
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.Location = new System.Drawing.Point(24, 48);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(59, 13);
            this.lblDatabase.TabIndex = 2;
            this.lblDatabase.Text = "Database :";
            // 
            // txtSQLServer
            // 
            this.txtSQLServer.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSQLServer.Location = new System.Drawing.Point(114, 23);
            this.txtSQLServer.MaxLength = 256;
            this.txtSQLServer.Name = "txtSQLServer";
            this.txtSQLServer.Size = new System.Drawing.Size(542, 20);
            this.txtSQLServer.TabIndex = 1;
            // 
            // lblSQLServer
            // 
            this.lblSQLServer.AutoSize = true;
            this.lblSQLServer.Location = new System.Drawing.Point(24, 23);
            this.lblSQLServer.Name = "lblSQLServer";
            this.lblSQLServer.Size = new System.Drawing.Size(65, 13);
            this.lblSQLServer.TabIndex = 0;
            this.lblSQLServer.Text = "SQL Server:";
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabDatabaseInfo);
            this.tabMain.Controls.Add(this.tabQuery);
            this.tabMain.Controls.Add(this.tabSendInfo);
            this.tabMain.Location = new System.Drawing.Point(12, 37);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(843, 580);
            this.tabMain.TabIndex = 1;
            // 
            // tabSendInfo
            // 
            this.tabSendInfo.BackColor = System.Drawing.Color.AliceBlue;
            this.tabSendInfo.Controls.Add(this.chkCaptureSQLPlan);
            this.tabSendInfo.Controls.Add(this.txtResultInfo);
            this.tabSendInfo.Controls.Add(this.chkISSSL);
            this.tabSendInfo.Controls.Add(this.chkShowPassword);
            this.tabSendInfo.Controls.Add(this.chkShowUSER);
            this.tabSendInfo.Controls.Add(this.txtToEmail);
            this.tabSendInfo.Controls.Add(this.lblToEmail);
            this.tabSendInfo.Controls.Add(this.txtFromEmail);
            this.tabSendInfo.Controls.Add(this.lblFromEmail);
            this.tabSendInfo.Controls.Add(this.txtSMTPPassword);
            this.tabSendInfo.Controls.Add(this.lblSMTPPassword);
            this.tabSendInfo.Controls.Add(this.txtSMTPUserID);
            this.tabSendInfo.Controls.Add(this.lblSMTPUID);
            this.tabSendInfo.Controls.Add(this.txtSMTPPort);
            this.tabSendInfo.Controls.Add(this.lblSMTPPort);
            this.tabSendInfo.Controls.Add(this.txtSMTPServer);
            this.tabSendInfo.Controls.Add(this.lblSMTPServer);
            this.tabSendInfo.Controls.Add(this.btnSendInfo);
            this.tabSendInfo.Controls.Add(this.btnClearProc);
            this.tabSendInfo.Location = new System.Drawing.Point(4, 22);
            this.tabSendInfo.Name = "tabSendInfo";
            this.tabSendInfo.Size = new System.Drawing.Size(835, 554);
            this.tabSendInfo.TabIndex = 6;
            this.tabSendInfo.Text = "Send Info";
            // 
            // chkCaptureSQLPlan
            // 
            this.chkCaptureSQLPlan.AutoSize = true;
            this.chkCaptureSQLPlan.BackColor = System.Drawing.Color.AliceBlue;
            this.chkCaptureSQLPlan.Location = new System.Drawing.Point(555, 54);
            this.chkCaptureSQLPlan.Name = "chkCaptureSQLPlan";
            this.chkCaptureSQLPlan.Size = new System.Drawing.Size(161, 17);
            this.chkCaptureSQLPlan.TabIndex = 70;
            this.chkCaptureSQLPlan.Text = "Capture SQL Execution Plan";
            this.chkCaptureSQLPlan.UseVisualStyleBackColor = false;
            // 
            // txtResultInfo
            // 
            this.txtResultInfo.BackColor = System.Drawing.Color.AliceBlue;
            this.txtResultInfo.Location = new System.Drawing.Point(92, 280);
            this.txtResultInfo.Multiline = true;
            this.txtResultInfo.Name = "txtResultInfo";
            this.txtResultInfo.ReadOnly = true;
            this.txtResultInfo.Size = new System.Drawing.Size(719, 239);
            this.txtResultInfo.TabIndex = 69;
            // 
            // chkISSSL
            // 
            this.chkISSSL.AutoSize = true;
            this.chkISSSL.BackColor = System.Drawing.Color.AliceBlue;
            this.chkISSSL.Location = new System.Drawing.Point(260, 257);
            this.chkISSSL.Name = "chkISSSL";
            this.chkISSSL.Size = new System.Drawing.Size(68, 17);
            this.chkISSSL.TabIndex = 62;
            this.chkISSSL.Text = "Use SSL";
            this.chkISSSL.UseVisualStyleBackColor = false;
            // 
            // chkShowPassword
            // 
            this.chkShowPassword.AutoSize = true;
            this.chkShowPassword.BackColor = System.Drawing.Color.AliceBlue;
            this.chkShowPassword.Location = new System.Drawing.Point(555, 178);
            this.chkShowPassword.Name = "chkShowPassword";
            this.chkShowPassword.Size = new System.Drawing.Size(53, 17);
            this.chkShowPassword.TabIndex = 59;
            this.chkShowPassword.Text = "Show";
            this.chkShowPassword.UseVisualStyleBackColor = false;
            this.chkShowPassword.CheckedChanged += new System.EventHandler(this.chkShowPassword_CheckedChanged);
            // 
            // chkShowUSER
            // 
            this.chkShowUSER.AutoSize = true;
            this.chkShowUSER.BackColor = System.Drawing.Color.AliceBlue;
            this.chkShowUSER.Location = new System.Drawing.Point(555, 149);
            this.chkShowUSER.Name = "chkShowUSER";
            this.chkShowUSER.Size = new System.Drawing.Size(53, 17);
            this.chkShowUSER.TabIndex = 57;
            this.chkShowUSER.Text = "Show";
            this.chkShowUSER.UseVisualStyleBackColor = false;
            this.chkShowUSER.CheckedChanged += new System.EventHandler(this.chkShowUSER_CheckedChanged);
            // 
            // txtToEmail
            // 
            this.txtToEmail.BackColor = System.Drawing.Color.AliceBlue;
            this.txtToEmail.Location = new System.Drawing.Point(260, 230);
            this.txtToEmail.MaxLength = 255;
            this.txtToEmail.Name = "txtToEmail";
            this.txtToEmail.Size = new System.Drawing.Size(289, 20);
            this.txtToEmail.TabIndex = 61;
            // 
            // lblToEmail
            // 
            this.lblToEmail.AutoSize = true;
            this.lblToEmail.Location = new System.Drawing.Point(89, 234);
            this.lblToEmail.Name = "lblToEmail";
            this.lblToEmail.Size = new System.Drawing.Size(51, 13);
            this.lblToEmail.TabIndex = 68;
            this.lblToEmail.Text = "To Email:";
            // 
            // txtFromEmail
            // 
            this.txtFromEmail.BackColor = System.Drawing.Color.AliceBlue;
            this.txtFromEmail.Location = new System.Drawing.Point(260, 203);
            this.txtFromEmail.MaxLength = 255;
            this.txtFromEmail.Name = "txtFromEmail";
            this.txtFromEmail.Size = new System.Drawing.Size(289, 20);
            this.txtFromEmail.TabIndex = 60;
            // 
            // lblFromEmail
            // 
            this.lblFromEmail.AutoSize = true;
            this.lblFromEmail.Location = new System.Drawing.Point(89, 207);
            this.lblFromEmail.Name = "lblFromEmail";
            this.lblFromEmail.Size = new System.Drawing.Size(61, 13);
            this.lblFromEmail.TabIndex = 67;
            this.lblFromEmail.Text = "From Email:";
            // 
            // txtSMTPPassword
            // 
            this.txtSMTPPassword.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSMTPPassword.Location = new System.Drawing.Point(260, 176);
            this.txtSMTPPassword.MaxLength = 255;
            this.txtSMTPPassword.Name = "txtSMTPPassword";
            this.txtSMTPPassword.PasswordChar = '*';
            this.txtSMTPPassword.Size = new System.Drawing.Size(289, 20);
            this.txtSMTPPassword.TabIndex = 58;
            this.txtSMTPPassword.UseSystemPasswordChar = true;
            // 
            // lblSMTPPassword
            // 
            this.lblSMTPPassword.AutoSize = true;
            this.lblSMTPPassword.Location = new System.Drawing.Point(89, 180);
            this.lblSMTPPassword.Name = "lblSMTPPassword";
            this.lblSMTPPassword.Size = new System.Drawing.Size(89, 13);
            this.lblSMTPPassword.TabIndex = 66;
            this.lblSMTPPassword.Text = "SMTP Password:";
            // 
            // txtSMTPUserID
            // 
            this.txtSMTPUserID.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSMTPUserID.Location = new System.Drawing.Point(260, 147);
            this.txtSMTPUserID.MaxLength = 255;
            this.txtSMTPUserID.Name = "txtSMTPUserID";
            this.txtSMTPUserID.PasswordChar = '*';
            this.txtSMTPUserID.Size = new System.Drawing.Size(289, 20);
            this.txtSMTPUserID.TabIndex = 56;
            this.txtSMTPUserID.UseSystemPasswordChar = true;
            // 
            // lblSMTPUID
            // 
            this.lblSMTPUID.AutoSize = true;
            this.lblSMTPUID.Location = new System.Drawing.Point(89, 151);
            this.lblSMTPUID.Name = "lblSMTPUID";
            this.lblSMTPUID.Size = new System.Drawing.Size(79, 13);
            this.lblSMTPUID.TabIndex = 65;
            this.lblSMTPUID.Text = "SMTP User ID:";
            // 
            // txtSMTPPort
            // 
            this.txtSMTPPort.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSMTPPort.Location = new System.Drawing.Point(260, 122);
            this.txtSMTPPort.MaxLength = 5;
            this.txtSMTPPort.Name = "txtSMTPPort";
            this.txtSMTPPort.Size = new System.Drawing.Size(62, 20);
            this.txtSMTPPort.TabIndex = 55;
            // 
            // lblSMTPPort
            // 
            this.lblSMTPPort.AutoSize = true;
            this.lblSMTPPort.Location = new System.Drawing.Point(89, 126);
            this.lblSMTPPort.Name = "lblSMTPPort";
            this.lblSMTPPort.Size = new System.Drawing.Size(62, 13);
            this.lblSMTPPort.TabIndex = 64;
            this.lblSMTPPort.Text = "SMTP Port:";
            // 
            // txtSMTPServer
            // 
            this.txtSMTPServer.BackColor = System.Drawing.Color.AliceBlue;
            this.txtSMTPServer.Location = new System.Drawing.Point(260, 95);
            this.txtSMTPServer.MaxLength = 255;
            this.txtSMTPServer.Name = "txtSMTPServer";
            this.txtSMTPServer.Size = new System.Drawing.Size(289, 20);
            this.txtSMTPServer.TabIndex = 54;
            // 
            // lblSMTPServer
            // 
            this.lblSMTPServer.AutoSize = true;
            this.lblSMTPServer.Location = new System.Drawing.Point(89, 99);
            this.lblSMTPServer.Name = "lblSMTPServer";
            this.lblSMTPServer.Size = new System.Drawing.Size(74, 13);
            this.lblSMTPServer.TabIndex = 63;
            this.lblSMTPServer.Text = "SMTP Server:";
            // 
            // btnSendInfo
            // 
            this.btnSendInfo.BackColor = System.Drawing.Color.CornflowerBlue;
            this.btnSendInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSendInfo.Location = new System.Drawing.Point(294, 46);
            this.btnSendInfo.Name = "btnSendInfo";
            this.btnSendInfo.Size = new System.Drawing.Size(170, 25);
            this.btnSendInfo.TabIndex = 2;
            this.btnSendInfo.Text = "Send Info";
            this.btnSendInfo.UseVisualStyleBackColor = false;
            this.btnSendInfo.Click += new System.EventHandler(this.btnSendInfo_Click);
            // 
            // btnClearProc
            // 
            this.btnClearProc.BackColor = System.Drawing.Color.CornflowerBlue;
            this.btnClearProc.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnClearProc.Location = new System.Drawing.Point(107, 46);
            this.btnClearProc.Name = "btnClearProc";
            this.btnClearProc.Size = new System.Drawing.Size(170, 25);
            this.btnClearProc.TabIndex = 0;
            this.btnClearProc.Text = "Clear Procedure Cache";
            this.btnClearProc.UseVisualStyleBackColor = false;
            this.btnClearProc.Click += new System.EventHandler(this.btnClearProc_Click);
            // 
            // TraverseSyncMenu
            // 
            this.TraverseSyncMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem});
            this.TraverseSyncMenu.Location = new System.Drawing.Point(0, 0);
            this.TraverseSyncMenu.Name = "TraverseSyncMenu";
            this.TraverseSyncMenu.Size = new System.Drawing.Size(867, 24);
            this.TraverseSyncMenu.TabIndex = 19;
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // TorlaTix
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(867, 616);
            this.Controls.Add(this.TraverseSyncMenu);
            this.Controls.Add(this.tabMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TorlaTix";
            this.Text = "IXRORIO Simple SQL Query";
            this.tabQuery.ResumeLayout(false);
            this.tabQuery.PerformLayout();
            this.tabDatabaseInfo.ResumeLayout(false);
            this.grpServerInfo.ResumeLayout(false);
            this.grpServerInfo.PerformLayout();
            this.grpSQLServer.ResumeLayout(false);
            this.grpSQLServer.PerformLayout();
            this.tabMain.ResumeLayout(false);
            this.tabSendInfo.ResumeLayout(false);
            this.tabSendInfo.PerformLayout();
            this.TraverseSyncMenu.ResumeLayout(false);
            this.TraverseSyncMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion






    }
}
