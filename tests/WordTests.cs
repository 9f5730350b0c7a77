using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DallaZa;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using SytaNex;
using WordStandIn;
using WSWord;
using Xunit;
using Application = Microsoft.Office.Interop.Word.Application;
using Shape = Microsoft.Office.Interop.Word.Shape;

// Start-up, shut-down, the toolbar's state and the buttons as the Word stand-in hosts the add-in
public class WordHostTests : IDisposable
{
    /// <summary>
    /// Writes an empty file named letter plus the extension into the temp folder, then hosts the
    /// add-in on it under the given Word version. LogoTests reuses this.
    /// </summary>
    public static WordHost Start(string extension = ".docx", string version = "16.0")
    {
        string doc = Path.Combine(Path.GetTempPath(), "letter" + extension);
        File.WriteAllText(doc, "");
        return new WordHost(doc, version);
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts logged in and Dispose logs
    /// out after it.
    /// </summary>
    public WordHostTests() { Stubs.LoginAs("JSMITH"); }

    public void Dispose() { Stubs.LoginAs(null); }

    [Fact]
    public void StartsWithToolbarMenuAndLog()
    {
        string[] calls = null;
        WordHost host = null;
        // The host is assigned inside the lambda so it can be used after the start-up calls are
        // captured.
        calls = Stubs.Calls(() => host = Start());
        Assert.Equal("WinSearch Add-in loaded successfully", host.Word.StatusBar);
        Assert.Contains("WSWord.CopyFromWSWordTemplate", calls);
        Assert.True(host.Word.NormalTemplate.Saved);
        // The toolbar holds ten controls in this order, the first being the popup caption.
        Assert.Equal(new[] { "Win&Search", "Process Resume", "Add To Database Record", "Duplicate This Document", "Update Address",
            "Select Logo", "Paste Last Logo", "Logo Setup", "Processing Options", "About WinSearch" },
            host.Word.CommandBars["WinSearch"].Controls.Cast<CommandBarControl>().Select(c => c.Caption));
        // The menu popup holds six items and is the only control on the Menu Bar.
        Assert.Equal(6, OfficeUI.cbpMenuWinSearchPopup.Controls.Count);
        Assert.Same(OfficeUI.cbpMenuWinSearchPopup, host.Word.CommandBars["Menu Bar"].Controls.Cast<CommandBarControl>().Single());

        string log = File.ReadAllText(WSErrLog.MyAppsLogFilePathAndName);
        Assert.EndsWith("WSWordSC.log", WSErrLog.MyAppsLogFilePathAndName);
        // The log starts with the start-up banner, and the loading steps below appear in order,
        // ending with the loaded message that also sits on the status bar.
        Assert.Matches("WSWordSC: \\*\\*\\*\\*\\*\\* Starting up - Version 7.2\r\nInitialized\r\nWinSearch Add-in loading\r\n", log);
        Assert.Contains("Toolbars and Menu items created.\r\nWinSearch is checking for logos...\r\nLogo check complete.\r\nWinSearch Add-in loaded successfully\r\n", log);

        // Quitting sends the same message as SendExitNoticeToWinSearch, and the log ends with the
        // shutting-down line, since $ anchors at the end.
        calls = Stubs.Calls(host.Quit);
        Assert.Equal(new[] { "user32.SendMessage hwnd=0x2002 (WinSearch) msg=16665 wParam=1 lParam=8193" }, calls);
        Assert.Matches("WSWordSC:    Shutting Down\r\n$", File.ReadAllText(WSErrLog.MyAppsLogFilePathAndName));
    }

    [Fact]
    public void DisabledInTheRegistry()
    {
        // A Disabled value of 1 under the add-in's key in the current user hive makes start-up
        // skip the toolbar. The key tree is deleted in finally.
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\GarroNix\\WinSearch\\WSWord"))
            key.SetValue("Disabled", 1);
        try
        {
            WordHost host = Start();
            Assert.Equal("WinSearch Toolbar Disabled.", host.Word.StatusBar);
            Assert.Null(host.Word.CommandBars["WinSearch"]);
            // Click returns an error text instead of throwing when no control has that caption.
            Assert.Equal("no control \"Process Resume\"", host.Click("Process Resume"));
        }
        finally { Registry.CurrentUser.DeleteSubKeyTree("Software\\GarroNix\\WinSearch\\WSWord"); }
    }

    [Fact]
    public void WinSearchLibrariesAbsent()
    {
        Stubs.Set("WS_LIBRARIES_ABSENT", "1");
        WordHost host = null;
        try
        {
            // With the libraries flagged absent, start-up shows one message box, answered OK.
            Assert.Equal(new[] { "WinSearch: Microsoft Word failed to load WinSearch system files.\nClose Word and then run WinSearch to enable this functionality." },
                Dialogs.Answer(() => host = Start(), Dialogs.Click("OK")));
        }
        finally { Stubs.Set("WS_LIBRARIES_ABSENT", null); }
        // Start-up still finishes: it sets the status text and builds the toolbar with every
        // control disabled.
        Assert.Equal("Microsoft Word failed to load WinSearch Files.", host.Word.StatusBar);
        Assert.All(host.Word.CommandBars["WinSearch"].Controls.Cast<CommandBarControl>(), c => Assert.False(c.Enabled));
    }

    [Fact]
    public void ToolbarSwitchesAndMenuGoes()
    {
        WordHost host = Start();
        // DisableToolBar greys every toolbar control but leaves the menu item enabled.
        // EnableToolBar, given the active document, turns them all back on.
        Actions.DisableToolBar();
        Assert.All(host.Word.CommandBars["WinSearch"].Controls.Cast<CommandBarControl>(), c => Assert.False(c.Enabled));
        Assert.True(OfficeUI.cbbMenuProcessDoc.Enabled);
        Actions.EnableToolBar(host.Word.ActiveDocument);
        Assert.All(host.Word.CommandBars["WinSearch"].Controls.Cast<CommandBarControl>(), c => Assert.True(c.Enabled));

        // DeleteMenu empties both the Menu Bar and the popup.
        OfficeUI.DeleteMenu(host.Word);
        Assert.Equal(0, host.Word.CommandBars["Menu Bar"].Controls.Count);
        Assert.Equal(0, OfficeUI.cbpMenuWinSearchPopup.Controls.Count);
    }

    [Fact]
    public void EveryControlRunsItsHandler()
    {
        Logos.Setup();
        // A last-logo row for the logged-in rep lets Paste Last Logo paste without a dialog.
        Db.Exec("INSERT INTO DFLTLASTLOGO (STAFF_REP, LOGO_REPLICID) VALUES ('JSMITH', 1)");
        WordHost host = Start();
        Dictionary<string, string> expected = new Dictionary<string, string>
        {
            { "Process Resume", "WSWord.ProcessDoc" }, { "Add To Database Record", "WSWord.LookupRecsForProcess" },
            { "Duplicate This Document", "WSWord.DuplicateDocument" }, { "Update Address", "WSWord.UpdateAddressInfo" },
            { "Processing Options", "WSWord.ShowProcessOptions" }, { "Logo Setup", "WSWord.RunLogoWizard" },
            { "About WinSearch", "WSSec.WSAboutBox" },
        };
        List<CommandBarButton> buttons = host.Controls().OfType<CommandBarButton>().ToList();
        // host.Controls() yields 23 buttons across toolbar and menu, so captions repeat, and each
        // copy is clicked.
        Assert.Equal(23, buttons.Count);
        foreach (CommandBarButton button in buttons)
        {
            // The count is taken before the click so that a paste shows as exactly one more shape.
            int shapes = host.Word.ActiveDocument.Header.Shapes.Items.Count;
            List<string> dialogs = null;
            string[] calls = Stubs.Calls(() => dialogs = Dialogs.Answer(button.Execute, Dialogs.Click("Cancel")));
            // Select Logo must open only its chooser. Paste Last Logo must add one header shape.
            // Any other caption must record a call starting with its routine from expected, and a
            // caption missing from the map throws.
            if (button.Caption == "Select Logo")
                Assert.Equal(new[] { "Select Logo" }, dialogs);
            else if (button.Caption == "Paste Last Logo")
                Assert.Equal(shapes + 1, host.Word.ActiveDocument.Header.Shapes.Items.Count);
            else
                Assert.Contains(calls, c => c.StartsWith(expected[button.Caption]));
            // No button except Select Logo may open a dialog.
            if (button.Caption != "Select Logo")
                Assert.Empty(dialogs);
        }
    }
}

// The logos in DFLTLOGOS, and the picture they hold: 192 x 96 pixels at 96 dpi, so 144 x 72 points
static class Logos
{
    public static byte[] Picture()
    {
        // Each call builds a new blank bitmap and returns its PNG bytes. The bitmap and stream are
        // disposed before the method returns.
        using (Bitmap bmp = new Bitmap(192, 96))
        using (MemoryStream png = new MemoryStream())
        {
            bmp.Save(png, ImageFormat.Png);
            return png.ToArray();
        }
    }

    // staff rep, description, private, x, y, scale in %, first page only, position dialog, replic ID
    public static void Setup()
    {
        // Both tables are cleared so every test starts with the same four logos and no last-logo
        // row.
        Db.Exec("DELETE FROM DFLTLOGOS", "DELETE FROM DFLTLASTLOGO");
        // Each value becomes one column: x and y are the position choices, and scale fills both
        // adjust columns.
        Add("JSMITH", "Letterhead", 1, 1, 0, 100, 1, 0, 1);
        Add("JSMITH", "Small", 1, 0, 0, 50, 0, 1, 2);
        Add("ADAMS", "Corporate", 0, 2, 2, 100, 0, 0, 3);
        Add("ZED", "Secret", 1, 0, 0, 100, 0, 0, 4);
    }

    /// <summary>
    /// The numbers are concatenated into the SQL text, while rep, description and picture are
    /// passed as parameters.
    /// </summary>
    private static void Add(string rep, string desc, int priv, int x, int y, int scale, int firstPage, int dialog, int replicId)
    {
        SqlHelper.ExecuteNonQuery(Db.Conn, CommandType.Text,
            "INSERT INTO DFLTLOGOS (STAFF_REP, IMAGE_DESC, LOGOPRIVATE, LOCATION_X, LOCATION_Y, ADJUST_X, ADJUST_Y, FIRSTPAGEONLY, " +
            "SHOWPOSITIONDLG, REPLICID, IMAGE, IMAGE_TYPE) VALUES (@rep, @desc, " + priv + ", " + x + ", " + y + ", " + scale + ", " +
            scale + ", " + firstPage + ", " + dialog + ", " + replicId + ", @image, 'png')",
            new SqlParameter("@rep", rep), new SqlParameter("@desc", desc), new SqlParameter("@image", Picture()));
    }

    /// <summary>
    /// Records each top-level node as its text, a "+" if expanded, a colon and its children
    /// comma-joined. It then selects the child matching desc under the node matching rep and clicks
    /// OK. Single throws if either match is missing or repeated.
    /// </summary>
    public static Action<Form> Choose(string rep, string desc, List<string> listed)
    {
        return form =>
        {
            TreeView tree = Dialogs.Find<TreeView>(form, t => true);
            foreach (TreeNode node in tree.Nodes)
                listed.Add(node.Text + (node.IsExpanded ? "+" : "") + ":" + string.Join(",", node.Nodes.Cast<TreeNode>().Select(n => n.Text)));
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == rep).Nodes.Cast<TreeNode>().Single(n => n.Text == desc);
            Dialogs.Click("OK")(form);
        };
    }

    public static Action<Form> Position(string horizontal, string vertical, string button)
    {
        return form =>
        {
            // OnClick is protected, so it is called by reflection to check each radio button as a
            // click would. Ampersands are removed from captions before comparing.
            MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (string text in new[] { horizontal, vertical })
                click.Invoke(Dialogs.Find<RadioButton>(form, r => r.Text.Replace("&", "") == text), new object[] { EventArgs.Empty });
            Dialogs.Click(button)(form);
        };
    }

    public static string Header(Application word)
    {
        // Shapes are joined by "|", and " first page" is added when the different-first-page
        // setting is nonzero, giving for example "162,0,144,72 first page".
        return string.Join("|", word.ActiveDocument.Header.Shapes.Items.Select(s => s.Left + "," + s.Top + "," + s.Width + "," + s.Height))
            + (word.ActiveDocument.PageSetup.DifferentFirstPageHeaderFooter != 0 ? " first page" : "");
    }
}

// Select Logo, Paste Last Logo
public class LogoTests : IDisposable
{
    public LogoTests()
    {
        Stubs.LoginAs("JSMITH");
        Logos.Setup();
    }

    public void Dispose() { Stubs.LoginAs(null); }

    [Fact]
    public void SelectsAndPastesALogoAndRemembersIt()
    {
        WordHost host = WordHostTests.Start();
        List<string> listed = new List<string>();
        Dialogs.Answer(() => host.Click("Select Logo"), Logos.Choose("JSMITH", "Letterhead", listed));
        // Only the other rep's public logo and the logged-in rep's own logos are listed; the third
        // rep's private logo is not. The logged-in rep's node is expanded.
        Assert.Equal(new[] { "ADAMS:Corporate", "JSMITH+:Letterhead,Small" }, listed);

        // centred at the top: (612 - 144) / 2 - 72 = 162, first page only
        Assert.Equal("162,0,144,72 first page", Logos.Header(host.Word));
        // The chosen replic ID is stored as the rep's last logo, and both connections are closed
        // afterwards.
        Assert.Equal(1m, Db.Scalar("SELECT LOGO_REPLICID FROM DFLTLASTLOGO WHERE STAFF_REP = 'JSMITH'"));
        Assert.Equal(ConnectionState.Closed, FormLogoSelect.connMain.State);
        Assert.Equal(ConnectionState.Closed, Actions.connMain.State);
        Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "Image.png")));
        Assert.Equal("", host.Word.StatusBar);

        // the position dialog moves it right and down; at half size: 468 - 72 = 396 and 720 - 36 = 684
        Assert.Equal(new[] { "Select Logo", "Logo Position" }, Dialogs.Answer(() => host.Click("Select Logo"),
            Logos.Choose("JSMITH", "Small", listed), Logos.Position("Right", "Bottom", "OK")));
        Assert.Equal("162,0,144,72|396,684,72,36", Logos.Header(host.Word));
        // The rep's last-logo row is replaced rather than added, so one row remains.
        Assert.Equal(2m, Db.Scalar("SELECT LOGO_REPLICID FROM DFLTLASTLOGO WHERE STAFF_REP = 'JSMITH'"));
        Assert.Equal(1, Db.Scalar("SELECT COUNT(*) FROM DFLTLASTLOGO"));
    }

    [Fact]
    public void NothingPastedWhenCancelledOrNothingChosen()
    {
        WordHost host = WordHostTests.Start();
        List<string> listed = new List<string>();
        // OK with nothing chosen shows a warning and then the chooser again. Cancel then closes it
        // without pasting.
        Assert.Equal(new[] { "Select Logo", "WinSearch: Select a logo before continuing.", "Select Logo" }, Dialogs.Answer(() => host.Click("Select Logo"),
            Dialogs.Click("OK"), Dialogs.Click("OK"), Dialogs.Click("Cancel")));
        Assert.Equal("", host.Word.StatusBar);
        // Cancelling the position dialog pastes nothing, and every answered dialog is disposed.
        Dialogs.Answer(() => host.Click("Select Logo"), Logos.Choose("JSMITH", "Small", listed), Logos.Position("Right", "Bottom", "Cancel"));
        Assert.All(Dialogs.Answered, f => Assert.True(f.IsDisposed));

        // a logo with no picture, and one whose picture Word cannot read
        Db.Exec("UPDATE DFLTLOGOS SET IMAGE = NULL WHERE REPLICID = 1");
        SqlHelper.ExecuteNonQuery(Db.Conn, CommandType.Text, "UPDATE DFLTLOGOS SET IMAGE = @image WHERE REPLICID = 3", new SqlParameter("@image", new byte[] { 1 }));
        // A logo with no picture opens only the chooser and pastes nothing.
        Assert.Equal(new[] { "Select Logo" }, Dialogs.Answer(() => host.Click("Select Logo"), Logos.Choose("JSMITH", "Letterhead", listed), Dialogs.Click("OK")));
        // A picture Word cannot read brings a second dialog, and the view is returned to the main
        // document.
        Assert.Equal(2, Dialogs.Answer(() => host.Click("Select Logo"), Logos.Choose("ADAMS", "Corporate", listed), Dialogs.Click("OK")).Count);
        Assert.Equal(WdSeekView.wdSeekMainDocument, host.Word.ActiveWindow.View.SeekView);
        // The chooser's Setup... button runs the logo wizard.
        Assert.Contains("WSWord.RunLogoWizard", Stubs.Calls(() => Dialogs.Answer(() => host.Click("Select Logo"), Dialogs.Click("Setup..."))));
        Assert.Equal("", Logos.Header(host.Word));
        // None of these attempts pasted a shape or stored a last logo.
        Assert.Equal(0, Db.Scalar("SELECT COUNT(*) FROM DFLTLASTLOGO"));

        Stubs.LoginAs(null);
        // Logged out, the initial-login prompt appears and is answered Yes. The stubbed login does
        // not complete, so nothing is pasted.
        Assert.Equal(new[] { "WinSearch: " + WSMessageBox.MsgTexts.InitialLogin }, Dialogs.Answer(() => host.Click("Select Logo"), Dialogs.Click("Yes")));
        Assert.Equal("", Logos.Header(host.Word));
    }

    [Fact]
    public void PastesTheLastLogoWithoutDialogs()
    {
        WordHost host = WordHostTests.Start();
        // With no last-logo row, Paste Last Logo falls back to the chooser.
        Assert.Equal(new[] { "Select Logo" }, Dialogs.Answer(() => host.Click("Paste Last Logo"), Dialogs.Click("Cancel")));

        Db.Exec("INSERT INTO DFLTLASTLOGO (STAFF_REP, LOGO_REPLICID) VALUES ('JSMITH', 3)");
        // A row pointing at replic ID 3 pastes that logo at its stored position with no dialog.
        Assert.Empty(Dialogs.Answer(() => host.Click("Paste Last Logo"), Dialogs.Click("Cancel")));
        // another rep's public logo at the right bottom: 468 - 144 = 324, 720 - 72 = 648
        Assert.Equal("324,648,144,72", Logos.Header(host.Word));
        Assert.Equal(ConnectionState.Closed, Actions.connMain.State);
    }
}

// MSWordClass
public class MSWordClassTests
{
    /// <summary>
    /// The same scale is passed for both axes. The asserts check that the view is back on the main
    /// document, the header text is kept and the body holds no shapes.
    /// </summary>
    private static string Paste(string extension, string version, int h, int v, double scale = 1.0, bool firstPage = false)
    {
        Application word = Stubs.Word(extension, version);
        string picture = Path.Combine(Path.GetTempPath(), "logo.png");
        File.WriteAllBytes(picture, Logos.Picture());
        word.ActiveDocument.Header.Text = "Acme Staffing";
        new MSWordClass().PasteLogo(ref word, picture, h, v, scale, scale, firstPage);
        Assert.Equal(WdSeekView.wdSeekMainDocument, word.ActiveWindow.View.SeekView);
        Assert.Equal("Acme Staffing", word.ActiveDocument.Header.Text);
        Assert.Empty(word.ActiveDocument.Shapes.Items);
        return Logos.Header(word);
    }

    [Fact]
    public void PositionsTheLogoInTheHeader()
    {
        // Word 12 and later: left 0, centred, right; top 0, middle less a quarter of the margins, bottom
        Assert.Equal("0,0,144,72", Paste(".docx", "12.0", 0, 0));
        // Centred and middle at full size: left (612 - 144) / 2 - 72 = 162, top (720 - 72) / 2 =
        // 324.
        Assert.Equal("162,324,144,72", Paste(".docx", "12.0", 1, 1));
        Assert.Equal("324,648,144,72", Paste(".docx", "14.0", 2, 2));
        // At half size the shape is 72 x 36, so the bottom gives 720 - 36 = 684, with the
        // first-page flag set.
        Assert.Equal("0,684,72,36 first page", Paste(".docx", "16.0", 0, 2, 0.5, true));
    }

    [Fact]
    public void PositionsTheLogoInAnOlderDocument()
    {
        // a .doc: the middle is within the margins, and the bottom above the bottom margin
        Assert.Equal("324,288,144,72", Paste(".doc", "16.0", 2, 1));
        // The bottom in an older document is 720 - 72 - 72 = 576.
        Assert.Equal("162,576,144,72", Paste(".doc", "11.0", 1, 2));
        // Word 11 with a .docx at scale 2.0 doubles the picture to 288 x 144 at the top left.
        Assert.Equal("0,0,288,144", Paste(".docx", "11.0", 0, 0, 2.0));
    }

    [Fact]
    public void DocumentAndWordVersions()
    {
        MSWordClass w = new MSWordClass();
        Application word = Stubs.Word(".docx", "14.0");
        // GetWordVersion returns the major number from "14.0".
        Assert.Equal(14, w.GetWordVersion(ref word));
        // GetDocumentVersion gives 12 for a .docx under Word 14, 0 under Word 11 and 11 for a
        // .doc.
        Assert.Equal(12, w.GetDocumentVersion(ref word));
        word = Stubs.Word(".docx", "11.0");
        Assert.Equal(0, w.GetDocumentVersion(ref word));
        word = Stubs.Word(".doc", "16.0");
        Assert.Equal(11, w.GetDocumentVersion(ref word));
        word = Stubs.Word(".txt", "15.0");
        word.ActiveDocument.Saved = false;
        // An unsaved .txt reports Word's own version, 15.
        Assert.Equal(15, w.GetDocumentVersion(ref word));
    }
}
