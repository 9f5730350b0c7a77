using System;
using System.Data.SqlClient;
using Extensibility;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Core;
using System.Windows.Forms;
using Microsoft.Win32;
using SytaNex;
using Application = Microsoft.Office.Interop.Word.Application;

namespace WSWord
{
    #region Read me for Add-in installation and setup information.
    // When run, the Add-in wizard prepared the registry for the Add-in.
    // At a later time, if the Add-in becomes unavailable for reasons such as:
    //   1) You moved this project to a computer other than which is was originally created on.
    //   2) You chose 'Yes' when presented with a message asking if you wish to remove the Add-in.
    //   3) Registry corruption.
    // you will need to re-register the Add-in by building the WSWordSCSetup Project,
    // right clicking the project in the Solution Explorer, and then choosing install.
    #endregion

    /// <summary>
    ///   The object for implementing an Add-in.
    /// </summary>
    /// <seealso class='IDTExtensibility2' />
    [GuidAttribute("42396AC3-894D-4A5A-AEF9-2684CF588DE1"), ProgId("WSWord.Connect")]
	    public class Connect : Object, Extensibility.IDTExtensibility2
    {
        /// <summary>
        /// This is static so that other classes can reach the Word instance. It is assigned only in
        /// OnConnection.
        /// </summary>
        public static Application applicationObject;
        private object addInInstance;

        public static string WSWordSCVersion = "7.2";
	    public static bool bWSLibrariesLoaded = false;
        public static int nWordVersion = 0;
        public static bool bDisabled = false;

        /// <summary>
        ///		Implements the constructor for the Add-in object.
        ///		Place your initialization code within this method.
        /// </summary>
        public Connect()
        {
        }

        /// <summary>
        ///      Implements the OnConnection method of the IDTExtensibility2 interface.
        ///      Receives notification that the Add-in is being loaded.
        /// </summary>
        /// <param term='application'>
        ///      Root object of the host application.
        /// </param>
        /// <param term='connectMode'>
        ///      Describes how the Add-in is being loaded.
        /// </param>
        /// <param term='addInInst'>
        ///      Object representing this Add-in.
        /// </param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst,	ref System.Array custom)
        {
            // Exceptions are logged and not rethrown, so a startup failure does not reach the
            // host.
            try
            {
                applicationObject = (Application)application;
                
                addInInstance = addInInst;


                InitializeStartupTasks();

            }
            catch (System.Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }


        /// <summary>
        ///     Implements the OnDisconnection method of the IDTExtensibility2 interface.
        ///     Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param term='disconnectMode'>
        ///      Describes how the Add-in is being unloaded.
        /// </param>
        /// <param term='custom'>
        ///      Array of parameters that are host application specific.
        /// </param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode,
								    ref System.Array custom)
        {
        }

        /// <summary>
        ///      Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        ///      Receives notification that the collection of Add-ins has changed.
        /// </summary>
        /// <param term='custom'>
        ///      Array of parameters that are host application specific.
        /// </param>
        /// <seealso class='IDTExtensibility2' />
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>
        ///      Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        ///      Receives notification that the host application has completed loading.
        /// </summary>
        /// <param term='custom'>
        ///      Array of parameters that are host application specific.
        /// </param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
            try
            {
                // bDisabled is set during OnConnection. When it is true, no toolbars are created
                // and the Normal template is not marked saved.
                if (bDisabled)
                {
                    applicationObject.StatusBar = "WinSearch Toolbar Disabled.";
                    WSErrLog.WriteMsgToLogFile("WinSearch Toolbar Disabled.");
                    return;
                }

                applicationObject.StatusBar = "WinSearch Add-in loading";
                WSErrLog.WriteMsgToLogFile("WinSearch Add-in loading");

                // Menus are built whatever the library result is. The failure branch below then
                // calls DisableToolBar on them.
                CreateMenusAndToolBars(applicationObject);
                WSErrLog.WriteMsgToLogFile("Toolbars and Menu items created.");

                if (!bWSLibrariesLoaded)
                {
                    // The dialog is shown only when Word is visible, so a hidden instance is not
                    // held on a modal box that no one can see.
                    if (applicationObject.Visible)
                    {
                        MessageBox.Show("Microsoft Word failed to load WinSearch system files.\nClose Word and then run WinSearch to enable this functionality.", "WinSearch", 
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    applicationObject.StatusBar = "Microsoft Word failed to load WinSearch Files.";
                    WSErrLog.WriteMsgToLogFile("Microsoft Word failed to load WinSearch Files.");
                    Actions.DisableToolBar();
                }

                // Logos are copied only for a visible Word with loaded libraries. A hidden
                // instance skips this step.
                if ((applicationObject.Visible) && (bWSLibrariesLoaded))
                {
                    applicationObject.StatusBar = "WinSearch is checking for logos...";
                    WSErrLog.WriteMsgToLogFile("WinSearch is checking for logos...");
                    WSProcWrapper.CopyFromWSWordTemplate();
                    applicationObject.StatusBar = "Logo check complete.";
                    WSErrLog.WriteMsgToLogFile("Logo check complete.");
                }

                if (bWSLibrariesLoaded)
                {
                    applicationObject.StatusBar = "WinSearch Add-in loaded successfully";
                    WSErrLog.WriteMsgToLogFile("WinSearch Add-in loaded successfully");
                }

                // This runs last, after the toolbar and status bar changes above, so Normal is not
                // left flagged as modified. The disabled path returns before reaching it, and an
                // exception above also skips it.
                SetNormalSaved();

            }
            catch (System.Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        ///      Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        ///      Receives notification that the host application is being unloaded.
        /// </summary>
        /// <param term='custom'>
        ///      Array of parameters that are host application specific.
        /// </param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
            try
            {
                // The exit notice is sent before the final shutdown log line is written.
                SendExitNoticeToWinSearch();

                WSErrLog.WriteMsgToLogFile("Shutting Down", true, true);
          }
            catch (System.Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        ///		Creates our custom command bars that we want in the Word applicaiton window
        /// 	</summary>
        public static void CreateMenusAndToolBars(Application newApplication)
        {
            // Errors are logged here and not rethrown, so the caller goes on to its remaining
            // startup steps.
            try
            {
                OfficeUI.InitializeCustomBitmaps();
                OfficeUI.CreateTBar(newApplication);
            }
            catch (System.Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        ///		Sets the value of the Saved member to True.  Called in OnStartupComplete
        ///		to prevent the host application from flagging the Normal.dot application
        ///		as modified whenever toggled properties like Visible are set
        /// </summary>
        /// 
        public static void SetNormalSaved()
        {
            applicationObject.NormalTemplate.Saved = true;
        }

        public static void SendExitNoticeToWinSearch()
        {
            IntPtr wsHandle;
            int nMSWord;
            try
            {
                //get the MSWord HWND and the winsearch main HWND
                wsHandle = (IntPtr)WSWord.WSGetWSMainHandle();

                // A zero handle means no main window was returned, so no notice is sent.
                if (wsHandle.ToInt32() != 0)
                {
                    nMSWord = (int)WSWord.WSGetMSWordHandle();
				
                    // The Word handle is sent as lParam with wParam 1, and only when it is
                    // positive.
                    if (nMSWord > 0)
                    {
                        //send message HWM_WSWORD_ADDIN_EXIT
                        WSAPIWrapper.SendMessage(wsHandle, 16665, 1, nMSWord);
                    }
                }
            }
            catch (System.Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// This runs from OnConnection, before OnStartupComplete reads bDisabled and
        /// bWSLibrariesLoaded.
        /// </summary>
        private void InitializeStartupTasks()
        {
            bDisabled = WSRegistry.IsAddinDisabled("WSWord");
            // The library load runs before the disabled check, so bWSLibrariesLoaded is set even
            // when the add-in is disabled and returns early below.
            bWSLibrariesLoaded = WSProcWrapper.LoadWSWordLibraries();

            if (bDisabled)
                return;

            string sVer = applicationObject.Version;
            string sDelim = ".";
            // A split count of 2 keeps only the major number in sa[0]. For example, "16.0" gives
            // "16", which becomes 16. A non-numeric major part throws, and the catch in
            // OnConnection then skips the log setup below.
            string[] sa = sVer.Split(sDelim.ToCharArray(), 2);
            nWordVersion = Convert.ToInt32(sa[0]);

            // The log file is set up only when the add-in is not disabled.
            WSErrLog.InitializeWorkingDirsAndLogFile("WSWordSC");
            WSErrLog.WriteDividerLineToLogFile();
            WSErrLog.WriteStartupMsgToLogFile("Starting up - Version " + WSWordSCVersion);
            WSErrLog.WriteMsgToLogFile("Initialized");
        }
    }
}
