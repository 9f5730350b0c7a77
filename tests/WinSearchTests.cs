/*
 * Tests the command-bar click handlers in Actions, the exit notice in Connect, the WSLoginInfo
 * login holder and the IniFile reader and writer. Each test runs the code under Stubs.Calls, which
 * returns the external calls made as strings, and asserts on their exact text and order.
 * Dialogs.Answer runs an action and answers each dialog that opens. Settings changed through
 * Stubs.Set are set back to null in finally blocks, so a failing assertion does not leave them set
 * for later tests.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Word;
using SytaNex;
using WSWord;
using Xunit;

// The buttons that hand the document to WinSearch, and the exit notice, through the Actions handlers
public class HandToWinSearchTests
{
    /// <summary>
    /// Calls a handler as a button click would: with the app's button and a cancel flag that starts
    /// false. It returns the recorded calls in order.
    /// </summary>
    private static string[] Click(Application app, Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler handler)
    {
        bool cancel = false;
        return Stubs.Calls(() => handler(Stubs.ButtonOf(app), ref cancel));
    }

    [Fact]
    public void ProcessResumeShowsTheNewRecordInWinSearch()
    {
        Application app = Stubs.Word();
        string doc = app.ActiveDocument.FullName;
        string[] calls = Click(app, Actions.ProcessDocument);

        // The first call must be the document hand-off with dupcheck=2. The regex leaves the id
        // open so the next lines can check that the same id is sent on.
        Assert.Matches("^WSWord.ProcessDoc doc=\"" + doc + "\" dupcheck=2 -> id=([0-9]+) showform=1$", calls[0]);
        // Takes the text after "id=" up to the next space, so "id=42 showform=1" yields "42".
        string id = calls[0].Substring(calls[0].IndexOf("id=") + 3).Split(' ')[0];
        // The second call sends a message whose wParam is an atom holding the id text. Only the
        // wParam digits are left open because the atom number is assigned at run time.
        Assert.Matches("^user32.SendMessage hwnd=0x2002 \\(WinSearch\\) msg=16590 wParam=[0-9]+ \\(atom \"11~ID = " + id + "\"\\) lParam=8193$", calls[1]);
        Assert.Equal("", app.StatusBar);

        // the atom was deleted: the next one takes its number again
        string[] next = Click(app, Actions.ProcessDocument);
        // Splitting on spaces gives "wParam=N" at index 4, so equal values show that the second
        // click reused the atom number.
        Assert.Equal(calls[1].Split(' ')[4], next[1].Split(' ')[4]);
    }

    [Fact]
    public void ProcessResumeSendsNothingWithoutRecordOrShowForm()
    {
        Application app = Stubs.Word();
        try
        {
            // With a record id of 0 the handler stops after the hand-off, so exactly one call is
            // recorded.
            Stubs.Set("WS_RECORD_ID", "0");
            Assert.Single(Click(app, Actions.ProcessDocument));
            Stubs.Set("WS_RECORD_ID", "42");
            // A nonzero id with show-form 0 also records only the hand-off, now returning id=42
            // and showform=0, and sends no message.
            Stubs.Set("WS_SHOW_FORM", "0");
            Assert.Equal(new[] { "WSWord.ProcessDoc doc=\"" + app.ActiveDocument.FullName + "\" dupcheck=2 -> id=42 showform=0" },
                Click(app, Actions.ProcessDocument));
        }
        finally
        {
            Stubs.Set("WS_RECORD_ID", null);
            Stubs.Set("WS_SHOW_FORM", null);
        }
        // With no active document the handler records no calls at all.
        Assert.Empty(Click(Stubs.Word(null), Actions.ProcessDocument));
    }

    [Fact]
    public void DocumentButtonsHandTheDocumentOver()
    {
        Application app = Stubs.Word();
        string doc = "doc=\"" + app.ActiveDocument.FullName + "\"";
        // Each document button passes only the quoted full name of the active document to its own
        // routine, one call per click.
        Assert.Equal(new[] { "WSWord.LookupRecsForProcess " + doc }, Click(app, Actions.AddAttchmentsClicked));
        Assert.Equal(new[] { "WSWord.DuplicateDocument " + doc }, Click(app, Actions.DuplicateDocClicked));
        Assert.Equal(new[] { "WSWord.UpdateAddressInfo " + doc }, Click(app, Actions.UpdateAddressClicked));
        Assert.Equal("", app.StatusBar);
    }

    [Fact]
    public void DocumentButtonsDoNothingWithNoDocumentOpen()
    {
        Application app = Stubs.Word(null);
        Assert.Empty(Click(app, Actions.AddAttchmentsClicked));
        Assert.Empty(Click(app, Actions.DuplicateDocClicked));
        Assert.Empty(Click(app, Actions.UpdateAddressClicked));
        // With no document open the wait text is left on the status bar, while a successful
        // hand-off leaves it empty.
        Assert.Equal("Please wait...", app.StatusBar);
    }

    [Fact]
    public void OptionsAboutAndLogoSetupOpenWinSearchDialogs()
    {
        Application app = Stubs.Word();
        Assert.Equal(new[] { "WSWord.ShowProcessOptions" }, Click(app, Actions.ProcessingOptionsClicked));
        Assert.Equal(new[] { "WSWord.RunLogoWizard" }, Click(app, Actions.LogoSetupClicked));
        // About loads the libraries first, and the load reports 1. Only then does it open the
        // about box with its title and info text.
        Assert.Equal(new[] { "SytaNexUtil.LoadWSWordLibraries -> 1",
            "WSSec.WSAboutBox title=\"WinSearch & WSWord Add-In Information\" info=\"WinSearch/WSWord Word Add-In\\nVersion 7.2\"" },
            Click(app, Actions.AboutClicked));
    }

    [Fact]
    public void ShutDownNoticeGoesToWinSearch()
    {
        // The exit notice is a single message to the same window, with wParam 1 and no atom.
        Assert.Equal(new[] { "user32.SendMessage hwnd=0x2002 (WinSearch) msg=16665 wParam=1 lParam=8193" },
            Stubs.Calls(Connect.SendExitNoticeToWinSearch));
    }
}

// WSLoginInfo
public class WSLoginInfoTests
{
    [Fact]
    public void LoggedInGivesTheConnectionString()
    {
        Stubs.Set("WS_LOGIN", Stubs.Login);
        try
        {
            // With WS_LOGIN set, the object is not empty, and ToString gives a SqlClient
            // connection string that Clone keeps.
            WSLoginInfo login = new WSLoginInfo();
            Assert.False(login.IsEmpty);
            Assert.Equal("JSMITH", login.UserName);
            Assert.Equal("WinSearch", login.DatabaseName);
            Assert.Equal("Data Source=127.0.0.1,14330;Initial Catalog=WinSearch;User ID=JSMITH;Password=secret", login.ToString());
            Assert.Equal(login.ToString(), ((WSLoginInfo)login.Clone()).ToString());
            Assert.False(login.IsSysAdmin);
            // When already logged in, GetOrPerformWSLogin(false) returns true and no prompt is
            // answered.
            Assert.True(login.GetOrPerformWSLogin(false));

            Stubs.Set("WS_LOGIN", Stubs.Server + ";WinSearch;JSMITH;'secret'");
            // Parsing the string back with SqlConnectionStringBuilder returns the quoted password
            // unchanged, so ToString carries the quotes through intact.
            Assert.Equal("'secret'", new SqlConnectionStringBuilder(new WSLoginInfo().ToString()).Password);
        }
        finally { Stubs.Set("WS_LOGIN", null); }
    }

    [Fact]
    public void NotLoggedInPromptsThenLogsIn()
    {
        // With WS_LOGIN unset, the object is empty and ToString returns an empty string.
        WSLoginInfo login = new WSLoginInfo();
        Assert.True(login.IsEmpty);
        Assert.Equal("", login.ToString());

        bool ok = true;
        // Answering Yes to the initial-login prompt starts a login. The stubbed login reports
        // cancelled, so the method returns false.
        string[] calls = Stubs.Calls(() => Assert.Equal(new[] { "WinSearch: " + WSMessageBox.MsgTexts.InitialLogin },
            Dialogs.Answer(() => ok = login.GetOrPerformWSLogin(false), Dialogs.Click("Yes"))));
        Assert.False(ok);
        Assert.Equal(new[] { "WSSec.GetLoginInfo -> not logged in", "WSSec.WSLogin change=0 -> cancelled" }, calls);

        // Answering No skips the login call entirely, and the method still returns false.
        calls = Stubs.Calls(() => Dialogs.Answer(() => ok = login.GetOrPerformWSLogin(false), Dialogs.Click("No")));
        Assert.False(ok);
        Assert.DoesNotContain(calls, c => c.StartsWith("WSSec.WSLogin"));
    }
}

// IniFile
public class IniFileTests
{
    [Fact]
    public void WritesAndReadsBack()
    {
        string path = Path.Combine(Path.GetTempPath(), "wstest.ini");
        // Deleting first makes the file start empty, so the exact text check below holds on every
        // run.
        File.Delete(path);
        IniFile ini = new IniFile(path);
        ini.IniWriteValue("Logo", "Position", "Left");
        ini.IniWriteValue("Mail", "Profile", "Outlook");
        // Section names match without regard to case, so this key goes into the existing [Logo]
        // section, which keeps its first spelling.
        ini.IniWriteValue("logo", "Scale", "100");
        // Rewriting a key in different case replaces it in place, taking the new key spelling and
        // value, as the file text below shows.
        ini.IniWriteValue("Logo", "position", "Right");

        Assert.Equal("Right", ini.IniReadValue("Logo", "Position"));
        Assert.Equal("100", ini.IniReadValue("LOGO", "scale"));
        Assert.Equal("Outlook", ini.IniReadValue("Mail", "Profile"));
        // A missing key and a missing file both read back as an empty string.
        Assert.Equal("", ini.IniReadValue("Mail", "Position"));
        Assert.Equal("", new IniFile(path + ".missing").IniReadValue("Logo", "Position"));
        Assert.Equal("[Logo]\nposition=Right\nScale=100\n[Mail]\nProfile=Outlook\n", File.ReadAllText(path));

        ini.IniWriteValue("Long", "Text", new string('x', 300));
        // Reading returns at most 254 of the 300 characters written.
        Assert.Equal(254, ini.IniReadValue("Long", "Text").Length);
    }
}
