using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;

// The stand-ins' settings and reports, and the Word stand-in with a document open.
static class Stubs
{
    /// <summary>
    /// SQL Server takes a port as "host,port"; WS_SQL_PORT overrides 14330.
    /// </summary>
    public static readonly string Server = "127.0.0.1," + (Environment.GetEnvironmentVariable("WS_SQL_PORT") ?? "14330");
    public static readonly string Login = Server + ";WinSearch;JSMITH;secret";

    // the WinSearch login the WSSec stand-in answers; null: nobody is logged in
    public static void LoginAs(string user)
    {
        // A null value removes the variable.
        Set("WS_LOGIN", user == null ? null : Server + ";WinSearch;" + user + ";secret");
    }

    // runs the action with the native stand-ins reporting to a fresh log; returns the calls they reported
    public static string[] Calls(Action action)
    {
        // GetTempFileName creates the file, so an action that reports nothing gives an empty
        // array.
        string log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("WS_STUB_LOG", log);
        try { action(); }
        finally { Environment.SetEnvironmentVariable("WS_STUB_LOG", null); }
        string[] calls = File.ReadAllLines(log);
        File.Delete(log);
        return calls;
    }

    public static void Set(string name, string value)
    {
        Environment.SetEnvironmentVariable(name, value);
    }

    public static Application Word(string extension = ".docx", string version = "16.0")
    {
        Application app = new Application(version) { Visible = true };
        if (extension != null)
        {
            // Every call reuses the same file name in the temp folder; a null extension opens no
            // document.
            string doc = Path.Combine(Path.GetTempPath(), "resume" + extension);
            File.WriteAllText(doc, "");
            app.Documents.Add(new Document(doc));
        }
        return app;
    }

    public static CommandBarButton ButtonOf(Application app)
    {
        return new CommandBarButton { Application = app };
    }
}

// The SQL Server stand-in's database, reached as JSMITH.
static class Db
{
    public static readonly string Conn = "Data Source=" + Stubs.Server + ";Initial Catalog=WinSearch;User ID=JSMITH;Password=secret";

    public static void Exec(params string[] statements)
    {
        foreach (string sql in statements)
            SytaNex.SqlHelper.ExecuteNonQuery(Conn, System.Data.CommandType.Text, sql);
    }

    public static object Scalar(string sql)
    {
        return SytaNex.SqlHelper.ExecuteScalar(Conn, System.Data.CommandType.Text, sql);
    }
}

// Answers the dialogs an action opens, in order, and tells what each showed; Answered holds the last action's dialogs.
static class Dialogs
{
    public static List<Form> Answered;

    public static List<string> Answer(Action action, params Action<Form>[] handlers)
    {
        List<string> shown = new List<string>();
        Answered = new List<Form>();
        Queue<Action<Form>> queue = new Queue<Action<Form>>(handlers);
        Form last = null;
        // A Windows Forms timer ticks on the message loop, so it still fires while the action
        // waits inside a modal dialog's loop.
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // the dialog on top, unless it is the one just answered
            Form top = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            // Skipping the dialog just answered keeps a closing dialog from being answered twice;
            // dialogs beyond the handlers are left alone.
            if (top == null || top == last || queue.Count == 0)
                return;
            last = top;
            Answered.Add(top);
            // Forms without this private field are recorded by title only.
            FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            shown.Add(top.Text + (text == null ? "" : ": " + text.GetValue(top)));
            Action<Form> handler = queue.Dequeue();
            top.BeginInvoke((Action)(() => handler(top)));   // outside the tick, so that a dialog it opens is answered too
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        return shown;
    }

    public static Action<Form> Click(string button)
    {
        // "&" only marks the access key, so it is ignored when matching the button text.
        return form => Find<Button>(form, b => b.Text.Replace("&", "") == button).PerformClick();
    }

    /// <summary>
    /// The search is depth-first: a control's children are searched before its next sibling, and
    /// the first match wins.
    /// </summary>
    public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            if (c is T && match((T)c))
                return (T)c;
            T inner = Find(c, match);
            if (inner != null)
                return inner;
        }
        return null;
    }
}
