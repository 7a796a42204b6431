/*
 * Holds the shared test machinery. Host starts an external server process on a free loopback port
 * and waits until it accepts connections. SqlServerStub runs the built SQL Server stub from the
 * stubs folder through Host. Ui drives a TorlaTix window by reflection on its private fields and
 * click handlers, and Answering runs an action while a timer answers any modal dialog it raises.
 * Parallel test runs are turned off for the assembly because all tests share the app folder,
 * Application.OpenForms and the UI message loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a process listening on a free loopback port and stops it by its process id.</summary>
public class Host : IDisposable
{
    public readonly int Port;
    readonly Process process;

    public Host(string file, Func<int, string> arguments, string ntlmUserFile = null)
    {
        // Binding port 0 lets the operating system pick a free port. The listener is stopped
        // before the process starts so the child can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var start = new ProcessStartInfo(file, arguments(Port)) { UseShellExecute = false };
        if (ntlmUserFile != null) start.EnvironmentVariables["NTLM_USER_FILE"] = ntlmUserFile;
        process = Process.Start(start);
        // Polls every 200 ms until a TCP connect succeeds. A refused connect is retried, and after
        // 60 seconds the last SocketException is rethrown so the fixture fails instead of hanging.
        for (var wait = Stopwatch.StartNew(); ; Thread.Sleep(200))
        {
            try { using (new TcpClient("127.0.0.1", Port)) return; }
            catch (SocketException) { if (wait.Elapsed.TotalSeconds > 60) throw; }
        }
    }

    public static string Root
    {
        get
        {
            // Walks up from the test binaries' folder to the first ancestor that holds a stubs
            // directory. If there is none, GetDirectoryName eventually returns null and
            // Path.Combine throws.
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    /// <summary>
    /// Kills the process and waits for it to exit, so it is gone before Dispose returns.
    /// </summary>
    public void Dispose() { process.Kill(); process.WaitForExit(); }
}

/// <summary>The SQL Server stand-in of stubs/SqlServer, built by the README's test command.</summary>
public class SqlServerStub : Host
{
    public SqlServerStub() : base("dotnet", Arguments) { }

    /// <summary>
    /// The stub takes its listening port as the only argument after the dll path.
    /// </summary>
    static string Arguments(int port) => Path.Combine(Root, "stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll") + " " + port;

    /// <summary>Another stand-in, that takes its Windows logins from the given NTLM_USER_FILE.</summary>
    public static Host WithWindowsLogins(string ntlmUserFile) => new Host("dotnet", Arguments, ntlmUserFile);
}

/// <summary>Drives the real window through its own fields and handlers.</summary>
public static class Ui
{
    /// <summary>
    /// The window's controls and handlers are private instance members, so reflection needs these
    /// flags.
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    public static string AppFolder => Path.GetDirectoryName(Application.ExecutablePath);

    /// <summary>
    /// Throws if the field is missing, because GetField returns null, or if it has another type, so
    /// a renamed control fails the test at once.
    /// </summary>
    public static T Get<T>(this Form form, string field) => (T)form.GetType().GetField(field, Private).GetValue(form);

    /// <summary>
    /// Calls the handler directly with a null sender and empty EventArgs, so it runs synchronously
    /// on the test thread without a real click.
    /// </summary>
    public static void Press(this Form form, string handler) => form.GetType().GetMethod(handler, Private).Invoke(form, new object[] { null, EventArgs.Empty });

    public static void Set(this Form form, string field, string text) => form.Get<Control>(field).Text = text;

    public static string TextOf(this Form form, string field) => form.Get<Control>(field).Text;

    /// <summary>Test Conection with SQL Authentication, or with Windows Authentication when login is null.</summary>
    public static TorlaTix.TorlaTix Connect(int port, string login = "sa", string password = "Stub#Admin1", string database = "SalesDemo")
    {
        var window = new TorlaTix.TorlaTix();
        window.Set("txtSQLServer", "localhost," + port);
        // Checking Windows Authentication clears the login and password boxes, so they are filled
        // only after the radio button is set.
        window.Get<RadioButton>(login == null ? "rdoWindowsAuthentication" : "rdoSQLAuthentication").Checked = true;
        window.Set("txtSQLLogin", login);
        window.Set("txtSQLPassword", password);
        window.Set("txtDatabase", database);
        // Returns the window still open, and the caller disposes it.
        window.Press("btnTestSQLConnection_Click");
        return window;
    }

    /// <summary>Runs the action, reading and answering with the named button every modal dialog it opens.</summary>
    public static List<string> Answering(string button, Action action)
    {
        // The WinForms timer ticks on the UI thread while a modal dialog pumps messages, so each
        // tick sees the dialogs the action has opened.
        var texts = new List<string>();
        using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    var controls = dialog.Controls.Cast<Control>();
                    // Message boxes keep their text in a private msgbox_text field. Other dialogs
                    // are described by joining the text of their top-level controls.
                    var message = dialog.GetType().GetField("msgbox_text", Private);
                    texts.Add(dialog.GetType().Name + ": " + (message != null ? message.GetValue(dialog) : string.Join(" ", controls.Select(c => c.Text))));
                    // Clicks the first button whose caption, with mnemonic ampersands removed,
                    // equals the requested one. If none matches, First throws inside the tick.
                    controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
                }
            };
            timer.Start();
            action();
        }
        return texts;
    }

    /// <summary>
    /// The app writes reports and plans next to its executable, so they are found and removed there
    /// by wildcard pattern.
    /// </summary>
    public static string[] Files(string pattern) => Directory.GetFiles(AppFolder, pattern);

    public static void Remove(string pattern) { foreach (var file in Files(pattern)) File.Delete(file); }
}
