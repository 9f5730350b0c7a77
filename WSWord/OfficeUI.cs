/*
 * Builds WinSearch's command bars in Word and keeps every created control in static fields.
 * CreateTBar adds a temporary toolbar holding a Win&Search popup plus icon-only buttons, and a
 * Win&Search popup on Word's menu bar. AddButton makes each button, setting its caption, tooltip
 * and built-in face and wiring its Click to a handler in Actions. InitializeCustomBitmaps prepares
 * an icon picture through MyAxHost, and DeleteMenu removes the menu-bar popup.
 * Connect.CreateMenusAndToolBars calls the bitmap step and then CreateTBar, and
 * Actions.DisableToolBar and EnableToolBar rely on cbWSMainToolBar being set here.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using SytaNex;

using stdole;
using Extensibility;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Core;
using System.Drawing;
using System.Data.SqlClient;
using System.IO;
using Application = Microsoft.Office.Interop.Word.Application;


namespace WSWord
{
	/// <summary>
	/// Holds UI text, icon IDs and control references as statics shared with Connect and Actions.
	/// The constructor sets only cLoginInfo.
	/// </summary>
	public class OfficeUI
	{
        /// <summary>
        /// The &amp; marks the next letter as the access key, so the popup reads WinSearch with the
        /// S as its keyboard shortcut.
        /// </summary>
        public static string sWinSearchCaption = "Win&Search"; 
        public static string sProcessDocCaption = "Process Resume";
        public static string sAddAttchToDBRecordCaption = "Add To Database Record";
        public static string sDuplicateDocCaption = "Duplicate This Document";
        public static string sUpdateAddressCaption = "Update Address";
        public static string sPasteLogoCaption = "Select Logo";
        public static string sPasteLogoToolTip = "Select Logo";
        public static string sPasteLastLogoCaption = "Paste Last Logo";
        public static string sPasteLastLogoToolTip = "Paste Logo";
        public static string sProcessingOptionsCaption = "Processing Options";
        public static string sAboutBoxCaption = "About WinSearch";
        
        /// <summary>
        /// Tooltips are shown on hover. On the icon-only toolbar buttons they are the only text the
        /// user sees.
        /// </summary>
        public static string sProcessDocToolTip = "Process Resume"; 
        public static string sAddAttchToDBRecordToolTip = "Add To Database Record";
        public static string sDuplicateDocToolTip = "Duplicate This Document";
        public static string sUpdateAddressToolTip = "Update Address";
        public static string sProcessingOptionsToolTip = "Processing Options";
        public static string sLogoSetupCaption = "Logo Setup";
        public static string sLogoSetupToolTip = "Run Logo Setup Wizard";
        public static string sAboutBoxToolTip = "About WinSearch";
        public static string sWinSearchToolTip = "WinSearch Menu";

        /// <summary>
        /// Built-in Office icon IDs assigned to each button's FaceId. A command uses the same ID on
        /// the toolbar, in the drop-down and in the menu.
        /// </summary>
        public static int nProcessDocFaceID = 346;
        public static int nAddAttchToDBRecordFaceID = 1079;
        public static int nDuplicateDocFaceID = 248;
        public static int nUpdateAddressFaceID = 356;
        public static int nProcessingOptionsFaceID = 557;
        public static int nLogoSetupFaceID = 2173;
        public static int nAboutBoxFaceID = 42;
        public static int nPasteLastLogoFaceID = 1363;
        public static int nPasteLogoFaceID = 1362;

        /// <summary>
        /// Popup added to Word's menu bar. DeleteMenu removes it along with its buttons.
        /// </summary>
        public static CommandBarPopup cbpMenuWinSearchPopup = null;

        /// <summary>
        /// The nine icon-only buttons on the toolbar, including Logo Setup, which appears only
        /// here. Keeping each button in a static field keeps its COM wrapper, and so its Click
        /// handler, alive for the session.
        /// </summary>
        public static CommandBarButton cbbToolBarProcessDoc = null;
        public static CommandBarButton cbbToolBarAttchToDBRecord = null;
        public static CommandBarButton cbbToolBarDuplicateDoc = null;
        public static CommandBarButton cbbToolBarProcessingOptions = null;
        public static CommandBarButton cbbToolBarLogoSetup = null;
        public static CommandBarButton cbbToolBarUpdateAddress = null;
        public static CommandBarButton cbbToolBarAboutBox = null;
        public static CommandBarButton cbbToolBarSelectLogo = null;
        public static CommandBarButton cbbToolBarLastLogo = null;

        /// <summary>
        /// Icon-and-caption buttons inside the toolbar's Win&amp;Search popup: eight commands,
        /// which are the toolbar's set without Logo Setup.
        /// </summary>
        public static CommandBarButton cbbDropDownProcessDoc = null;
        public static CommandBarButton cbbDropDownAttchToDBRecord = null;
        public static CommandBarButton cbbDropDownDuplicateDoc = null;
        public static CommandBarButton cbbDropDownProcessingOptions = null;
        public static CommandBarButton cbbDropDownUpdateAddress = null;
        public static CommandBarButton cbbDropDownAboutBox = null;
        public static CommandBarButton cbbDropDownSelectLogos = null;
        public static CommandBarButton cbbDropDownPasteLastLogo = null;

        /// <summary>
        /// Buttons in the menu-bar popup: six commands, without the two logo commands or Logo
        /// Setup.
        /// </summary>
        public static CommandBarButton cbbMenuProcessDoc = null;
        public static CommandBarButton cbbMenuAddAttchToDBRecord = null;
        public static CommandBarButton cbbMenuDuplicateDoc = null;
        public static CommandBarButton cbbMenuProcessingOptions = null;
        public static CommandBarButton cbbMenuAboutBox = null;
        public static CommandBarButton cbbMenuUpdateAddress = null;

        /// <summary>
        /// Picture made from the embedded WinSearch icon for Word 10 and later. It is set to null
        /// for earlier versions and stays unset if loading fails.
        /// </summary>
        public static IPictureDisp olepicdispWSBmp;
        public static IPictureDisp olepicdispAddrBmp;

        /// <summary>
        /// The WinSearch toolbar itself. Actions.DisableToolBar and EnableToolBar walk its
        /// Controls.
        /// </summary>
        public static CommandBar cbWSMainToolBar = null;
        public static CommandBarPopup cbpToolBarWinSearchPopup = null;
        public static CommandBarPopup cbpMenuWordActionPopup = null;
        /// <summary>
        /// These are separate from the Actions fields of the same names. Only the constructor here
        /// assigns cLoginInfo.
        /// </summary>
        public static SqlConnection connMain = null;
        public static WSLoginInfo cLoginInfo = null;

        #region Event-Handling Declarations

		// declare the delegate (a function pointer)
		public delegate void ClickEventDelegate(CommandBarButton cmb, ref bool action);

		#endregion Event-Handling Declarations

		/// <summary>
		/// Creates login info only when Connect has already loaded the WinSearch libraries. If
		/// Connect.InitializeStartupTasks has not run, cLoginInfo stays as it was.
		/// </summary>
		public OfficeUI()
		{
            if (Connect.bWSLibrariesLoaded)
                cLoginInfo = new WSLoginInfo();
		}

		#region COMMANDBAR BITMAP SUPPORT HELPER FUNCTIONS

        // Icon Bitmap
        // From Appendix B: Reading Custom Resources from an Assembly in "Inside Microsoft .NET IL Assembler"
        public static void InitializeCustomBitmaps()
        {
            try
            {
                // nWordVersion is the major number parsed from Word's Version string in Connect,
                // so "11.0" gives 11. Below 10, or while it is still 0, no picture is made.
                if (Connect.nWordVersion < 10)
                {
                    OfficeUI.olepicdispWSBmp = null;
                    return;
                }

                // Obtain a reference to the current executing assembly.
                Assembly myAssembly = Assembly.GetExecutingAssembly();

                // Resource names combine the default namespace, folder and file name. A wrong name
                // yields a null stream, Image.FromStream then throws, and the catch logs it.
                Stream BMPStream = myAssembly.GetManifestResourceStream("WSWord.Icons.WinSearch.ico");

                // MyAxHost is needed only to reach AxHost's protected conversion from a .NET image
                // to an OLE picture.
                MyAxHost holder = new MyAxHost();
                OfficeUI.olepicdispWSBmp = holder.IPictureDisp(System.Drawing.Image.FromStream(BMPStream));
            }
            catch (System.Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }
        
        /// <summary>
        ///     Creates the WinSearch toolbar with its Win&Search drop-down, and the Win&Search menu,
        ///     and hands each button's Click to its Actions handler.
        /// </summary>
        public static void CreateTBar(Application curApp)
        {
            try
            {
                // The arguments are the bar name, top docking, not a menu bar, and temporary. A
                // temporary bar is not saved with Word, so it is rebuilt at each startup.
                cbWSMainToolBar = curApp.CommandBars.Add(WSMiscConst.AppName, MsoBarPosition.msoBarTop, false, true);

                // The popup is the toolbar's first control. The toolbar's own buttons, added
                // further down, follow it left to right.
                cbpToolBarWinSearchPopup = (CommandBarPopup)cbWSMainToolBar.Controls.Add(MsoControlType.msoControlPopup, Missing.Value, Missing.Value, Missing.Value, true);
                cbpToolBarWinSearchPopup.Caption = sWinSearchCaption;
                cbpToolBarWinSearchPopup.TooltipText = sWinSearchToolTip;

                CommandBarControls cDropDown = cbpToolBarWinSearchPopup.Controls;
                cbbDropDownProcessDoc = AddButton(cDropDown, sProcessDocCaption, sProcessDocToolTip, nProcessDocFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.ProcessDocument);
                cbbDropDownAttchToDBRecord = AddButton(cDropDown, sAddAttchToDBRecordCaption, sAddAttchToDBRecordToolTip, nAddAttchToDBRecordFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.AddAttchmentsClicked);
                cbbDropDownDuplicateDoc = AddButton(cDropDown, sDuplicateDocCaption, sDuplicateDocToolTip, nDuplicateDocFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.DuplicateDocClicked);
                cbbDropDownUpdateAddress = AddButton(cDropDown, sUpdateAddressCaption, sUpdateAddressToolTip, nUpdateAddressFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.UpdateAddressClicked);
                cbbDropDownSelectLogos = AddButton(cDropDown, sPasteLogoCaption, sPasteLogoToolTip, nPasteLogoFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.PasteLogoClicked);
                cbbDropDownPasteLastLogo = AddButton(cDropDown, sPasteLastLogoCaption, sPasteLastLogoToolTip, nPasteLastLogoFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.PasteLastLogoClicked);
                cbbDropDownProcessingOptions = AddButton(cDropDown, sProcessingOptionsCaption, sProcessingOptionsToolTip, nProcessingOptionsFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.ProcessingOptionsClicked);
                cbbDropDownAboutBox = AddButton(cDropDown, sAboutBoxCaption, sAboutBoxToolTip, nAboutBoxFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.AboutClicked);

                CommandBarControls cToolBar = cbWSMainToolBar.Controls;
                cbbToolBarProcessDoc = AddButton(cToolBar, sProcessDocCaption, sProcessDocToolTip, nProcessDocFaceID, MsoButtonStyle.msoButtonIcon, Actions.ProcessDocument);
                cbbToolBarAttchToDBRecord = AddButton(cToolBar, sAddAttchToDBRecordCaption, sAddAttchToDBRecordToolTip, nAddAttchToDBRecordFaceID, MsoButtonStyle.msoButtonIcon, Actions.AddAttchmentsClicked);
                cbbToolBarDuplicateDoc = AddButton(cToolBar, sDuplicateDocCaption, sDuplicateDocToolTip, nDuplicateDocFaceID, MsoButtonStyle.msoButtonIcon, Actions.DuplicateDocClicked);
                cbbToolBarUpdateAddress = AddButton(cToolBar, sUpdateAddressCaption, sUpdateAddressToolTip, nUpdateAddressFaceID, MsoButtonStyle.msoButtonIcon, Actions.UpdateAddressClicked);
                cbbToolBarSelectLogo = AddButton(cToolBar, sPasteLogoCaption, sPasteLogoToolTip, nPasteLogoFaceID, MsoButtonStyle.msoButtonIcon, Actions.PasteLogoClicked);
                cbbToolBarLastLogo = AddButton(cToolBar, sPasteLastLogoCaption, sPasteLastLogoToolTip, nPasteLastLogoFaceID, MsoButtonStyle.msoButtonIcon, Actions.PasteLastLogoClicked);
                cbbToolBarLogoSetup = AddButton(cToolBar, sLogoSetupCaption, sLogoSetupToolTip, nLogoSetupFaceID, MsoButtonStyle.msoButtonIcon, Actions.LogoSetupClicked);
                cbbToolBarProcessingOptions = AddButton(cToolBar, sProcessingOptionsCaption, sProcessingOptionsToolTip, nProcessingOptionsFaceID, MsoButtonStyle.msoButtonIcon, Actions.ProcessingOptionsClicked);
                cbbToolBarAboutBox = AddButton(cToolBar, sAboutBoxCaption, sAboutBoxToolTip, nAboutBoxFaceID, MsoButtonStyle.msoButtonIcon, Actions.AboutClicked);
                // The toolbar is shown only after all its controls are added. An exception earlier
                // skips this step and leaves the later fields null.
                cbWSMainToolBar.Visible = true;

                // Word's built-in menu bar is looked up by its name "Menu Bar". With no position
                // given, the popup is added at its end, temporary like the rest.
                cbpMenuWinSearchPopup = (CommandBarPopup)curApp.CommandBars["Menu Bar"].Controls.Add(MsoControlType.msoControlPopup, Missing.Value, Missing.Value, Missing.Value, true);
                cbpMenuWinSearchPopup.Caption = sWinSearchCaption;
                cbpMenuWinSearchPopup.TooltipText = sWinSearchToolTip;

                CommandBarControls cMenu = cbpMenuWinSearchPopup.Controls;
                cbbMenuProcessDoc = AddButton(cMenu, sProcessDocCaption, sProcessDocToolTip, nProcessDocFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.ProcessDocument);
                cbbMenuAddAttchToDBRecord = AddButton(cMenu, sAddAttchToDBRecordCaption, sAddAttchToDBRecordToolTip, nAddAttchToDBRecordFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.AddAttchmentsClicked);
                cbbMenuDuplicateDoc = AddButton(cMenu, sDuplicateDocCaption, sDuplicateDocToolTip, nDuplicateDocFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.DuplicateDocClicked);
                cbbMenuUpdateAddress = AddButton(cMenu, sUpdateAddressCaption, sUpdateAddressToolTip, nUpdateAddressFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.UpdateAddressClicked);
                cbbMenuProcessingOptions = AddButton(cMenu, sProcessingOptionsCaption, sProcessingOptionsToolTip, nProcessingOptionsFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.ProcessingOptionsClicked);
                cbbMenuAboutBox = AddButton(cMenu, sAboutBoxCaption, sAboutBoxToolTip, nAboutBoxFaceID, MsoButtonStyle.msoButtonIconAndCaption, Actions.AboutClicked);
            }
            catch (System.Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Adds one temporary button to the given collection, sets its caption, tooltip, built-in
        /// face and style, and wraps fnClick in Office's click handler type. This works because
        /// ClickEventDelegate has the same (CommandBarButton, ref bool) shape. It returns the
        /// button so the caller can keep a reference.
        /// </summary>
        private static CommandBarButton AddButton(CommandBarControls cControls, string sCaption, string sToolTip, int nFaceID, MsoButtonStyle nStyle, ClickEventDelegate fnClick)
        {
            CommandBarButton cbb = (CommandBarButton)cControls.Add(MsoControlType.msoControlButton, Missing.Value, Missing.Value, Missing.Value, true);
            cbb.Caption = sCaption;
            cbb.TooltipText = sToolTip;
            cbb.FaceId = nFaceID;
            cbb.Style = nStyle;
            // Each button gets exactly one handler here, so a click runs its Actions method once.
            cbb.Click += new _CommandBarButtonEvents_ClickEventHandler(fnClick);
            return cbb;
        }

		/// <summary>
		/// Deletes each child of the menu-bar popup, then the popup itself. Any error, such as the
		/// popup never having been created, is swallowed without logging.
		/// </summary>
		public static void DeleteMenu(Application curApp)
		{
            try
            {
                foreach (CommandBarControl tempControl in OfficeUI.cbpMenuWinSearchPopup.Controls)
                {
                    tempControl.Delete(true);			//delete the popup from the main source control bar
                }

                OfficeUI.cbpMenuWinSearchPopup.Delete(true);		//delete the source control bar
            }
            catch (System.Exception)
            { }
        }

		#endregion // COMMANDBAR SUPPORT FUNCTIONS
    }

    /// <summary>
    /// AxHost subclass used only as a converter; no control is hosted through it in this code.
    /// </summary>
    public class MyAxHost : AxHost
    {
        /// <summary>
        /// The base constructor requires a CLSID string; the conversion below is a static AxHost
        /// helper and does not depend on it.
        /// </summary>
        public MyAxHost() : base("59EE46BA-677D-4d20-BF10-8D8067CB8B33") { }

        // the only way I can find to upcast an IPictureDisp from an IPicture
        // (as returned from a System.Drawing.Image)
        public IPictureDisp IPictureDisp(System.Drawing.Image image)
        {
            // GetIPictureFromPicture returns an OLE picture object, which is cast to IPictureDisp,
            // the picture type Office command bars accept.
            return (IPictureDisp)GetIPictureFromPicture(image);
        }
    }
}
