/*
 * Handles the Click of every WinSearch toolbar and menu button, and moves logo images between a
 * SQL Server database and the active Word document. Document commands take the active document's
 * full path and pass it to routines in WSWord; processing can end with a window message to the
 * WinSearch main window. Logo commands first make sure a login exists, then read logo settings and
 * image bytes from DFLTLOGOS, write the image to a temp file, insert it through DallaZa, and
 * record the choice in DFLTLASTLOGO. The static connMain and cLoginInfo are shared: each database
 * helper rebuilds them, and the handler that runs after those helpers relies on that state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SytaNex;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Core;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using DallaZa;
using System.Drawing;
using Application = Microsoft.Office.Interop.Word.Application;
using LOGOWIZDATA = WSWord.WSWord.LOGOWIZDATA;

namespace WSWord
{
    /// <summary>
    /// Every member is static, and every click handler has the (CommandBarButton, ref bool) shape
    /// of OfficeUI's ClickEventDelegate, so OfficeUI.AddButton can wire it straight to a button's
    /// Click.
    /// </summary>
    public class Actions
    {
        /// <summary>
        /// Shared connection. GetLogoProperties, GetLastLogoProperties and WriteImageToDisk each
        /// replace it with a new connection built from the login info and close it in their finally
        /// blocks. PasteLogoClicked reopens whichever connection WriteImageToDisk left behind, so
        /// that call must come first.
        /// </summary>
        public static SqlConnection connMain = null;
        /// <summary>
        /// Login info, recreated by each logo handler and database helper. Its ToString() supplies
        /// the connection string, and its UserName is the STAFF_REP key for DFLTLASTLOGO.
        /// </summary>
        public static WSLoginInfo cLoginInfo = null;

        /// <summary>
        /// Passes the active document's path to WSWord.WSProcessDoc with insert-style duplicate
        /// checking. A positive return is treated as the new record's ID, and when the call also
        /// sets bForceShow, that ID is sent to the WinSearch main window. With no documents open,
        /// nothing is processed and only the status bar is set and cleared.
        /// </summary>
        public static void ProcessDocument(CommandBarButton cmb, ref bool action)
        {
            long retVal = 0;
            int lParam;
            IntPtr wsHandle;
            // Message number passed to SendMessage below, together with the atom and Word's window
            // handle.
            int Message = 16590;
            int lpString;
            int nDocs = 0;
            string sFullName;
            bool bForceShow = false;
            int nCancelFlag = 0;

            try
            {
                Application curApp = (Application)cmb.Application;

                curApp.StatusBar = "Please wait...";
                nDocs = curApp.Documents.Count;

                if (nDocs != 0)
                {
                    sFullName = curApp.ActiveDocument.FullName;
                    // retVal and bForceShow come back from the call. Only a positive retVal and a
                    // true bForceShow lead to the message below.
                    retVal = WSWord.WSProcessDoc(sFullName, ref nCancelFlag, ref bForceShow, DupCheckOptions.Insert);

                    if (retVal > 0)
                    {
                        // Handle of the WinSearch main window, the target of the message.
                        wsHandle = (IntPtr)WSWord.WSGetWSMainHandle();
            
                        if(bForceShow)
                        {
                            lParam = (int)WSWord.WSGetMSWordHandle();
                            // Text carried to WinSearch. For example, a returned ID of 42 gives
                            // "11~ID = 42".
                            sFullName = "11~ID = " + retVal.ToString();
                            // A global atom lets the string cross process boundaries. Only the
                            // atom's number travels, as the third argument, with Word's window
                            // handle as the fourth.
                            lpString = Convert.ToInt32(WSAPIWrapper.GlobalAddAtomA(sFullName));
                            WSAPIWrapper.SendMessage(wsHandle, Message, lpString, lParam);
                            // SendMessage returns only after the target window has handled the
                            // message, so the atom can be deleted right away. Deleting it before
                            // the call would leave the receiver nothing to look up.
                            WSAPIWrapper.GlobalDeleteAtom((ushort)lpString);
                        }
                    }
                }
                
                curApp.StatusBar = "";
            }
            catch (Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Passes the active document's path to WSWord.WSLookupRecsForProcess. With no document
        /// open, only the status bar is set and cleared.
        /// </summary>
        public static void AddAttchmentsClicked(CommandBarButton cmb, ref bool action)
        {
            int nDocs = 0;

            try
            {
                string sFullName;
                Application curApp = (Application)cmb.Application;

                curApp.StatusBar = "Please wait...";

                nDocs = curApp.Documents.Count;
                if (nDocs > 0)
                {
                    sFullName = curApp.ActiveDocument.FullName;
                    WSWord.WSLookupRecsForProcess(sFullName);
                }
                curApp.StatusBar = "";
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Passes the active document's path to WSWord.WSDuplicateDocument. It does nothing beyond
        /// the status bar when no document is open.
        /// </summary>
        public static void DuplicateDocClicked(CommandBarButton cmb, ref bool action)
        {
            int nDocs = 0;

            try
            {
                string sFullName;
                Application curApp = (Application)cmb.Application;

                curApp.StatusBar = "Please wait...";

                nDocs = curApp.Documents.Count;

                if (nDocs > 0)
                {
                    sFullName = curApp.ActiveDocument.FullName;
                    WSWord.WSDuplicateDocument(sFullName);
                }
                curApp.StatusBar = "";
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Unlike the handlers above, this reads ActiveDocument without checking Documents.Count.
        /// If that access throws, the catch logs the exception.
        /// </summary>
        public static void UpdateAddressClicked(CommandBarButton cmb, ref bool action)
        {
            try
            {
                Application curApp = (Application)cmb.Application;

                curApp.StatusBar = "Please wait...";

                string sFullName = curApp.ActiveDocument.FullName;

                WSWord.WSUpdateAddressInfo(sFullName);

                curApp.StatusBar = "";
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Shows WSWord's processing options and needs no open document.
        /// </summary>
        public static void ProcessingOptionsClicked(CommandBarButton cmb, ref bool action)
        {
            try
            {
                Application curApp = (Application)cmb.Application;
                curApp.StatusBar = "Please wait...";

                WSWord.WSShowProcessOptions();

                curApp.StatusBar = "";
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Calls WSProcWrapper.LoadWSWordLibraries before showing the About box. It is the only
        /// handler here that leaves the status bar untouched.
        /// </summary>
        public static void AboutClicked(CommandBarButton cmb, ref bool action)
        {
            try
            {
                WSProcWrapper.LoadWSWordLibraries();
                WSWord.WSShowAboutBox();
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Runs the logo setup wizard through WSProcWrapper. Only the toolbar exposes this command.
        /// </summary>
        public static void LogoSetupClicked(CommandBarButton cmb, ref bool action)
        {
            try
            {
                Application curApp = (Application)cmb.Application;
                curApp.StatusBar = "Please wait...";

                WSProcWrapper.RunLogoWizard();

                curApp.StatusBar = "";
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Re-pastes the logo last recorded in DFLTLASTLOGO for the current user, using that logo's
        /// stored position and scaling and showing no dialogs. If no logo is recorded, it falls
        /// back to the full selection flow in PasteLogoClicked. The finally block clears the status
        /// bar on every exit, including the early returns.
        /// </summary>
        public static void PasteLastLogoClicked(CommandBarButton cmb, ref bool action)
        {
            try
            {
                // Same layout as FormLogoSelect's result: [0] is the image description and [1] the
                // staff rep, the pair WriteImageToDisk uses to find the row.
                String[] imageText = new String[2];
                bool bDiffFirstPage = false;
                Application curApp = (Application)cmb.Application;
                curApp.StatusBar = "Please wait...";

                LOGOWIZDATA logoData = new LOGOWIZDATA();

                //make sure we're logged into the datasbase first
                cLoginInfo = new WSLoginInfo();
                // A fresh WSLoginInfo that reports empty means no login is known, so one is
                // fetched or performed. A false result abandons the paste.
                if (cLoginInfo.IsEmpty)
                {
                    if (!cLoginInfo.GetOrPerformWSLogin(false))
                        return;                      //not logged in - nothing we can do
                }

                // Fills logoData from the user's DFLTLASTLOGO entry. False covers no entry, a zero
                // ID, no matching DFLTLOGOS row, and any database error.
                bool bGotLogo = GetLastLogoProperties(ref logoData);

                if (!bGotLogo)
                {
                    //Logo hasn't been chosen, just bring up the logo dialog.
                    PasteLogoClicked(cmb, ref action);
                    return;
                }

                imageText[0] = logoData.szImageDesc;
                imageText[1] = logoData.szStaff_Rep;

                string fileName = null;
                // Writes the stored image to a temp file and returns its path through fileName. If
                // this fails, nothing is pasted.
                if (!Actions.WriteImageToDisk(imageText, ref fileName))
                    return;

                // A stored FIRSTPAGEONLY of 1 maps to true; any other value, including 0, maps to
                // false.
                if (logoData.nFirstPageOnly == 1)
                    bDiffFirstPage = true;
                else
                    bDiffFirstPage = false;

                // The result is ignored because failures are already logged inside
                // AddLogoToDocument. Unlike PasteLogoClicked, this does not rewrite DFLTLASTLOGO,
                // since that entry already names this logo.
                AddLogoToDocument(cmb.Application,
                                    fileName,
                                    logoData.nLocX,
                                    logoData.nLocY,
                                    logoData.nHorizAdjust,
                                    logoData.nVertAdjust,
                                    bDiffFirstPage);
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
            finally
            {
                ((Application)cmb.Application).StatusBar = "";
            }
        }

        /// <summary>
        /// Runs the full logo flow: login, logo picker, stored properties, optional position
        /// dialog, temp file, paste, then storing the logo's REPLICID as the user's last logo in
        /// DFLTLASTLOGO. Any step that fails or is cancelled returns before the next one, so the
        /// last-logo record changes only after a successful paste. The finally block clears the
        /// status bar and closes connMain.
        /// </summary>
        public static void PasteLogoClicked(CommandBarButton cmb, ref bool action)
        {
            try
            {
                Application curApp = (Application)cmb.Application;
                curApp.StatusBar = "Please wait...";

                IntPtr wsHandle;
                String[] imageText;
                bool bDiffFirstPage = false;

                cLoginInfo = new WSLoginInfo();
                if (cLoginInfo.IsEmpty)
                {
                    //get a handle to the current word document
                    wsHandle = (IntPtr)WSWord.WSGetMSWordHandle();

                    if (!cLoginInfo.GetOrPerformWSLogin(false))
                        return;                      //not logged in - nothing we can do
                }

                LOGOWIZDATA logoData = new LOGOWIZDATA();
                
                FormLogoSelect frmLogoSelect = new FormLogoSelect();

                frmLogoSelect.ShowDialog();

                // GetImageText returns [0] the image description and [1] the staff rep. A null
                // description means no logo was chosen.
                imageText = frmLogoSelect.GetImageText();
                frmLogoSelect.Dispose();
                if (imageText[0] == null)
                    return;

                // Loads position, scaling, flags and REPLICID for the chosen row into logoData. A
                // false result stops the paste.
                if (!Actions.GetLogoProperties(imageText, ref logoData))
                    return;

                FormLogoPosition frmLogoPosition;
                // A stored SHOWPOSITIONDLG of 1 lets the user adjust the stored position for this
                // paste before inserting. Choosing Cancel stops the whole operation.
                if (logoData.nShowPositionDlg == 1)
                {
                    frmLogoPosition = new FormLogoPosition(ref logoData);
                    DialogResult res = frmLogoPosition.ShowDialog();
                    frmLogoPosition.Dispose();
                    if (res == DialogResult.Cancel)
                        return;
                    frmLogoPosition.GetLogoPosition(ref logoData);
                }

                // Must run before the DFLTLASTLOGO step. It leaves connMain holding a closed
                // connection with its connection string set, and that connection is reopened
                // below.
                string fileName = null;
                if (!Actions.WriteImageToDisk(imageText, ref fileName))
                    return;

                if (logoData.nFirstPageOnly == 1)
                    bDiffFirstPage = true;
                else
                    bDiffFirstPage = false;

                // A false result means the paste threw. Returning here leaves DFLTLASTLOGO
                // unchanged.
                if (!Actions.AddLogoToDocument(cmb.Application,
                                    fileName,
                                    logoData.nLocX,
                                    logoData.nLocY,
                                    logoData.nHorizAdjust,
                                    logoData.nVertAdjust,
                                    bDiffFirstPage))
                    return;

                // Checks whether the user already has a last-logo entry. The same command object
                // and its @user parameter are reused for the write below.
                SqlCommand sqlQuery = new SqlCommand("SELECT LOGO_REPLICID FROM DFLTLASTLOGO WHERE STAFF_REP = @user",
                                Actions.connMain);
                // CommandTimeout is in seconds, so a slow server fails this step after 3 seconds
                // and the catch logs it.
                sqlQuery.CommandTimeout = 3;
                SqlParameter param = new SqlParameter();
                param.ParameterName = "@user";
                param.Direction = ParameterDirection.Input;
                param.SqlDbType = SqlDbType.VarChar;
                param.Value = Actions.cLoginInfo.UserName;
                sqlQuery.Parameters.Add(param);
                // connMain is the closed connection left by WriteImageToDisk; opening it again is
                // what lets this query run.
                Actions.connMain.Open();
                SqlDataReader rsTemp = sqlQuery.ExecuteReader(CommandBehavior.SingleResult);

                // A row with a non-null LOGO_REPLICID leads to UPDATE. No row, or a row whose ID
                // is null, leads to INSERT.
                bool bInsert = true;
                if (rsTemp.Read())
                {
                   if (!rsTemp.IsDBNull(0))
                      bInsert = false;
                }
                // The reader must be closed before the same connection runs ExecuteNonQuery below,
                // because a connection allows only one open reader.
                rsTemp.Close();

                if (bInsert)
                {
                    // REPLICID is appended as an integer literal, so 17 gives VALUES (@user, 17).
                    // Only @user is a parameter.
                    sqlQuery.CommandText = "INSERT INTO DFLTLASTLOGO (STAFF_REP, LOGO_REPLICID) VALUES (@user, " + logoData.nReplicID.ToString() + ")";
                }
               else
               {
                    sqlQuery.CommandText = "UPDATE DFLTLASTLOGO SET LOGO_REPLICID = " + logoData.nReplicID.ToString() + " WHERE STAFF_REP = @user";
			   }

                sqlQuery.ExecuteNonQuery();			    
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
            finally
            {
                ((Application)cmb.Application).StatusBar = "";
                // connMain can still be null if this is the first logo call and it failed before
                // any helper created a connection.
                if (connMain != null)
                    connMain.Close();
            }
        }

        /// <summary>
        /// Looks up the DFLTLOGOS row for the given staff rep and image description and copies its
        /// fields into cLogoData. It returns false when the connection string is empty, no row
        /// matches, LOCATION_X is null, or any error occurs. Null columns leave their fields
        /// unchanged, except REPLICID, which becomes 0. The finally block closes connMain on every
        /// path, including the early returns.
        /// </summary>
        private static bool GetLogoProperties(string[] sImageDesc, ref LOGOWIZDATA cLogoData)
        {
            try
            {
                // Both shared fields are rebuilt on each call, so the connection string always
                // comes from freshly created login info.
                connMain = new SqlConnection();
                cLoginInfo = new WSLoginInfo();

                connMain.ConnectionString = cLoginInfo.ToString();

                // An empty connection string means no login info is available, and the method
                // returns false without touching the database.
                if (connMain.ConnectionString.Length > 0)
                {
                    connMain.Open();

                    // Array layout: [0] is the image description and [1] the staff rep.
                    string sImageDescStr = sImageDesc[0];
                    string sStaffStr = sImageDesc[1];

                    SqlCommand sqlQuery = new SqlCommand("SELECT LOCATION_X, LOCATION_Y, ADJUST_X, ADJUST_Y, FIRSTPAGEONLY, SHOWPOSITIONDLG, REPLICID FROM DFLTLOGOS WHERE STAFF_REP = @user AND IMAGE_DESC = @image",
                                connMain);
                    sqlQuery.CommandTimeout = 3;
                    SqlParameter paramUser = new SqlParameter();
                    SqlParameter paramImage = new SqlParameter();
                    paramUser.ParameterName = "@user";
                    paramUser.Direction = ParameterDirection.Input;
                    paramUser.SqlDbType = SqlDbType.VarChar;
                    paramUser.Value = sStaffStr;
                    paramImage.ParameterName = "@image";
                    paramImage.Direction = ParameterDirection.Input;
                    // No SqlDbType is set here, so the parameter type is inferred from the string
                    // value.
                    paramImage.Value = sImageDescStr;
                    sqlQuery.Parameters.Add(paramUser);
                    sqlQuery.Parameters.Add(paramImage);
                    SqlDataReader rsTemp = sqlQuery.ExecuteReader(CommandBehavior.SingleResult);

                    if (rsTemp.Read() && !rsTemp.IsDBNull(0))
                    {
                        decimal dVal = new decimal(0);

                        // Each column is copied only when non-null. Unboxing to int requires an
                        // int column; any other type throws, and the catch turns that into false.
                        if (!rsTemp.IsDBNull(0))
                        {
                            cLogoData.nLocX = (int)rsTemp.GetValue(0);
                        }

                        if (!rsTemp.IsDBNull(1))
                        {
                            cLogoData.nLocY = (int)rsTemp.GetValue(1);
                        }

                        if (!rsTemp.IsDBNull(2))
                        {
                            cLogoData.nHorizAdjust = (int)rsTemp.GetValue(2);
                        }

                        if (!rsTemp.IsDBNull(3))
                        {
                            cLogoData.nVertAdjust = (int)rsTemp.GetValue(3);
                        }

                        if (!rsTemp.IsDBNull(4))
                        {
                            cLogoData.nFirstPageOnly = (int)rsTemp.GetValue(4);
                        }

                        if (!rsTemp.IsDBNull(5))
                        {
                            cLogoData.nShowPositionDlg = (int)rsTemp.GetValue(5);
                        }

                        if (!rsTemp.IsDBNull(6))
                        {
                            // REPLICID is read as decimal and then truncated to int, so 1234 stays
                            // 1234. A null leaves dVal at 0.
                            dVal = (decimal)rsTemp.GetValue(6);
                        }
                        cLogoData.nReplicID = (int)dVal;

                    }
                    else
                        return false;

                    rsTemp.Close();

                } // conectionstring != ""
                else
                    return false;
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
                return false;
            }
            finally
            {
                connMain.Close();
            }

            return true;
        }

        /// <summary>
        /// Does a two-step lookup. It reads the user's LOGO_REPLICID from DFLTLASTLOGO, then loads
        /// that logo's DFLTLOGOS row into cLogoData, including the staff rep and image description
        /// needed to fetch the image. It returns true only when both reads succeed, and a missing
        /// or zero ID returns false before the second query.
        /// </summary>
        private static bool GetLastLogoProperties(ref LOGOWIZDATA cLogoData)
        {
            bool bRet = false;

            try
            {
                connMain = new SqlConnection();
                cLoginInfo = new WSLoginInfo();

                connMain.ConnectionString = cLoginInfo.ToString();

                if (connMain.ConnectionString.Length > 0)
                {
                    connMain.Open();

                    SqlCommand sqlQuery = new SqlCommand("SELECT LOGO_REPLICID FROM DFLTLASTLOGO WHERE STAFF_REP = @user",
                                    Actions.connMain);
                    sqlQuery.CommandTimeout = 3;
                    SqlParameter param = new SqlParameter();
                    param.ParameterName = "@user";
                    param.Direction = ParameterDirection.Input;
                    param.SqlDbType = SqlDbType.VarChar;
                    param.Value = Actions.cLoginInfo.UserName;
                    sqlQuery.Parameters.Add(param);
                 
                    SqlDataReader rsTemp = sqlQuery.ExecuteReader(CommandBehavior.SingleResult);

                    decimal dVal = new decimal(0);

                    if (rsTemp.Read())
                    {
                        if (!rsTemp.IsDBNull(0))
                        {
                            dVal = (decimal)rsTemp.GetValue(0);
                        }
                    }
                    // Closed before the next ExecuteReader, because the connection allows only one
                    // open reader at a time.
                    rsTemp.Close();

                    // Zero doubles as "no entry": no row, a null value, or a stored 0 all stop
                    // here. The finally block still closes the connection.
                    if (dVal == new decimal(0))
                        return false;

                    cLogoData.nReplicID = (int)dVal;

                    // Reuses the same command. The ID is passed as a decimal parameter, matching
                    // the type it was read as.
                    sqlQuery.CommandText = "SELECT STAFF_REP, IMAGE_DESC, LOCATION_X, LOCATION_Y, ADJUST_X, ADJUST_Y, FIRSTPAGEONLY, SHOWPOSITIONDLG FROM DFLTLOGOS WHERE REPLICID = @replicid";
                    sqlQuery.CommandTimeout = 3;
                    SqlParameter paramrepl = new SqlParameter();
                    paramrepl.ParameterName = "@replicid";
                    paramrepl.Direction = ParameterDirection.Input;
                    paramrepl.SqlDbType = SqlDbType.Decimal;
                    paramrepl.Value = dVal;
                    sqlQuery.Parameters.Add(paramrepl);
                    rsTemp = sqlQuery.ExecuteReader(CommandBehavior.SingleResult);

                    // Requires a non-null STAFF_REP. The casts expect strings and ints in every
                    // column, so a null or different type throws; the catch logs it and bRet stays
                    // false.
                    if (rsTemp.Read() && !rsTemp.IsDBNull(0))
                    {
                        cLogoData.szStaff_Rep = (string)rsTemp.GetValue(0);
                        cLogoData.szImageDesc = (string)rsTemp.GetValue(1);
                        cLogoData.nLocX = (int)rsTemp.GetValue(2);
                        cLogoData.nLocY = (int)rsTemp.GetValue(3);
                        cLogoData.nHorizAdjust = (int)rsTemp.GetValue(4);
                        cLogoData.nVertAdjust = (int)rsTemp.GetValue(5);
                        cLogoData.nFirstPageOnly = (int)rsTemp.GetValue(6);
                        cLogoData.nShowPositionDlg = (int)rsTemp.GetValue(7);

                        bRet = true;

                    } // end rsTemp.Read()
                    rsTemp.Close();

                } // conectionstring != ""
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
            finally
            {
                connMain.Close();
            }

            return bRet;
        }

        /// <summary>
        /// Reads the IMAGE bytes and IMAGE_TYPE for a staff rep and image description from
        /// DFLTLOGOS and writes them to a file in the temp folder, returning its path through
        /// sFileName. It returns false on an empty connection string, no row, a null image or an
        /// error. When there is no row or the image is null, sFileName keeps the value passed in.
        /// </summary>
        public static bool WriteImageToDisk(string[] sImageDesc, ref string sFileName)
        {
            bool bRet = false;

            try
            {
                connMain = new SqlConnection();
                cLoginInfo = new WSLoginInfo();

                connMain.ConnectionString = cLoginInfo.ToString();

                if (connMain.ConnectionString.Length > 0)
                {
                    connMain.Open();

                    string sImageDescStr = sImageDesc[0];
                    string sStaffStr = sImageDesc[1];


                    SqlCommand sqlQuery = new SqlCommand("SELECT IMAGE, IMAGE_TYPE FROM DFLTLOGOS WHERE STAFF_REP = @user AND IMAGE_DESC = @image",
                                connMain);
                    sqlQuery.CommandTimeout = 3;
                    SqlParameter paramUser = new SqlParameter();
                    SqlParameter paramImage = new SqlParameter();
                    paramUser.ParameterName = "@user";
                    paramUser.Direction = ParameterDirection.Input;
                    paramUser.SqlDbType = SqlDbType.VarChar;
                    paramUser.Value = sStaffStr;
                    paramImage.ParameterName = "@image";
                    paramImage.Direction = ParameterDirection.Input;
                    paramImage.Value = sImageDescStr;
                    sqlQuery.Parameters.Add(paramUser);
                    sqlQuery.Parameters.Add(paramImage);

                    SqlDataReader rsTemp = sqlQuery.ExecuteReader(CommandBehavior.SingleResult);

                    if (rsTemp.Read())
                    {
                        if (!rsTemp.IsDBNull(0))
                        {
                            byte[] IdentityBytes = (byte[])rsTemp.GetValue(0);

                            string sType = (string)rsTemp.GetValue(1);
                            // Every call uses the same name, varying only by type: an IMAGE_TYPE
                            // of "bmp" gives <temp folder>Image.bmp. GetTempPath ends with a
                            // separator, so none is added.
                            sFileName = System.IO.Path.GetTempPath() + "Image." + sType;

                            // The file left by an earlier call with the same type is removed
                            // first.
                            if (File.Exists(sFileName))
                                File.Delete(sFileName);

                            // Writes the whole byte array at once and closes the stream before the
                            // path is returned for Word to open.
                            FileStream outputStream = File.Create(sFileName);
                            outputStream.Write(IdentityBytes, 0, IdentityBytes.Length);
                            outputStream.Close();
                            bRet = true;

                        } // end !rsTemp.IsDBNull(0)

                    }

                    rsTemp.Close();

                }
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
            }
            finally
            {
                connMain.Close();
            }

            return bRet;
        }

        /// <summary>
        /// Passes the position, scaled adjustments and first-page flag to DallaZa's PasteLogo on
        /// the given Word application. It returns false only when that throws, after logging the
        /// exception.
        /// </summary>
        public static bool AddLogoToDocument(object app, string sFileName, int nHor, int nVert, int nAdjustX, int nAdjustY, bool bDiffFirstPage)
        {
            try
            {
                MSWordVBMethods Word = new DallaZa.MSWordClass();
                Application curApp = (Application)app;

                // Dividing by 100.0 keeps the result in floating point, so 150 gives 1.5 and 75
                // gives 0.75. Dividing by 100 would give 1 and 0.
                double dAdjustX = nAdjustX / 100.0;
                double dAdjustY = nAdjustY / 100.0;
                Word.PasteLogo(ref curApp, sFileName, nHor, nVert, dAdjustX, dAdjustY, bDiffFirstPage);
            }
            catch (Exception exc)
            {
                WSErrLog.ExceptionHandler(exc);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disables each top-level control on the WinSearch toolbar, including the Win&amp;Search
        /// popup. The Win&amp;Search menu on Word's menu bar is not affected. Connect calls this at
        /// startup when the WinSearch libraries fail to load. CreateTBar must have run first;
        /// otherwise the loop throws and the exception is logged.
        /// </summary>
        public static void DisableToolBar()
        {
            try
            {
                foreach (CommandBarControl cCtrl in OfficeUI.cbWSMainToolBar.Controls)
                    cCtrl.Enabled = false;
            }
            catch (Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }

        /// <summary>
        /// Re-enables the same top-level toolbar controls that DisableToolBar turns off.
        /// </summary>
        public static void EnableToolBar(Document WordDoc)
        {
            try
            {
                foreach (CommandBarControl cCtrl in OfficeUI.cbWSMainToolBar.Controls)
                   cCtrl.Enabled = true;
            }
            catch (Exception exc)
            {
               WSErrLog.ExceptionHandler(exc);
            }
        }

    }
}
