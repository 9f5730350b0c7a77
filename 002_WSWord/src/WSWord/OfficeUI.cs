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
	public class OfficeUI
	{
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
        
        public static string sProcessDocToolTip = "Process Resume"; 
        public static string sAddAttchToDBRecordToolTip = "Add To Database Record";
        public static string sDuplicateDocToolTip = "Duplicate This Document";
        public static string sUpdateAddressToolTip = "Update Address";
        public static string sProcessingOptionsToolTip = "Processing Options";
        public static string sLogoSetupCaption = "Logo Setup";
        public static string sLogoSetupToolTip = "Run Logo Setup Wizard";
        public static string sAboutBoxToolTip = "About WinSearch";
        public static string sWinSearchToolTip = "WinSearch Menu";

        public static int nProcessDocFaceID = 346;
        public static int nAddAttchToDBRecordFaceID = 1079;
        public static int nDuplicateDocFaceID = 248;
        public static int nUpdateAddressFaceID = 356;
        public static int nProcessingOptionsFaceID = 557;
        public static int nLogoSetupFaceID = 2173;
        public static int nAboutBoxFaceID = 42;
        public static int nPasteLastLogoFaceID = 1363;
        public static int nPasteLogoFaceID = 1362;

        public static CommandBarPopup cbpMenuWinSearchPopup = null;

        public static CommandBarButton cbbToolBarProcessDoc = null;
        public static CommandBarButton cbbToolBarAttchToDBRecord = null;
        public static CommandBarButton cbbToolBarDuplicateDoc = null;
        public static CommandBarButton cbbToolBarProcessingOptions = null;
        public static CommandBarButton cbbToolBarLogoSetup = null;
        public static CommandBarButton cbbToolBarUpdateAddress = null;
        public static CommandBarButton cbbToolBarAboutBox = null;
        public static CommandBarButton cbbToolBarSelectLogo = null;
        public static CommandBarButton cbbToolBarLastLogo = null;

        public static CommandBarButton cbbDropDownProcessDoc = null;
        public static CommandBarButton cbbDropDownAttchToDBRecord = null;
        public static CommandBarButton cbbDropDownDuplicateDoc = null;
        public static CommandBarButton cbbDropDownProcessingOptions = null;
        public static CommandBarButton cbbDropDownUpdateAddress = null;
        public static CommandBarButton cbbDropDownAboutBox = null;
        public static CommandBarButton cbbDropDownSelectLogos = null;
        public static CommandBarButton cbbDropDownPasteLastLogo = null;

        public static CommandBarButton cbbMenuProcessDoc = null;
        public static CommandBarButton cbbMenuAddAttchToDBRecord = null;
        public static CommandBarButton cbbMenuDuplicateDoc = null;
        public static CommandBarButton cbbMenuProcessingOptions = null;
        public static CommandBarButton cbbMenuAboutBox = null;
        public static CommandBarButton cbbMenuUpdateAddress = null;

        public static IPictureDisp olepicdispWSBmp;
        public static IPictureDisp olepicdispAddrBmp;

        public static CommandBar cbWSMainToolBar = null;
        public static CommandBarPopup cbpToolBarWinSearchPopup = null;
        public static CommandBarPopup cbpMenuWordActionPopup = null;
        public static SqlConnection connMain = null;
        public static WSLoginInfo cLoginInfo = null;

        #region Event-Handling Declarations

		// declare the delegate (a function pointer)
		public delegate void ClickEventDelegate(CommandBarButton cmb, ref bool action);

		#endregion Event-Handling Declarations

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
                if (Connect.nWordVersion < 10)
                {
                    OfficeUI.olepicdispWSBmp = null;
                    return;
                }

                // Obtain a reference to the current executing assembly.
                Assembly myAssembly = Assembly.GetExecutingAssembly();

                Stream BMPStream = myAssembly.GetManifestResourceStream("WSWord.Icons.WinSearch.ico");

                MyAxHost holder = new MyAxHost();
                OfficeUI.olepicdispWSBmp = holder.IPictureDisp(System.Drawing.Image.FromStream(BMPStream));
            }
            catch (System.Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }
        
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

    public class MyAxHost : AxHost
    {
        public MyAxHost() : base("59EE46BA-677D-4d20-BF10-8D8067CB8B33") { }

        // the only way I can find to upcast an IPictureDisp from an IPicture
        // (as returned from a System.Drawing.Image)
        public IPictureDisp IPictureDisp(System.Drawing.Image image)
        {
            IPictureDisp pictdisp = (IPictureDisp)GetIPictureFromPicture(image);
            return pictdisp;
        }
    }
}
