/*
 * Declares the managed side of calls into several native libraries and a few Win32 functions,
 * along with the status codes and login record that cross that boundary. AddPersonStatus holds
 * integer outcome codes for adding a person, and LoginDataStruct is laid out so native login
 * functions can read and fill it by ref. WSProcWrapper is a static gateway: each extern binds by
 * exported name to a DLL that is loaded on its first call. SetDllDirectory, called before the
 * first call into one of these libraries, changes where the loader looks for it.
 */
namespace SytaNex
{
	using System;
	using System.Text;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	////---------------------------------------------------------------
	public class  AddPersonStatus
	{
		// nAddAction struct
		public const int nCreatedPerson			= 0;		// Created a new person record
		/// <summary>
		/// The codes run from 0 through 6 as plain ints, so a new code must take an unused value to
		/// stay distinct.
		/// </summary>
		public const int nAddToExisting			= 1;		// Add to existing record, like the resume was blank
		public const int nSkippedDuplicate		= 2;		// Skipped duplicate record
		public const int nSkippedNoResume		= 3;		// Skipped because resume was blank (nAddOptions & BLANK_RESUME_SKIP0
		public const int nSkippedProblem		= 4;		// Skipped due to problem adding document
		public const int nAddedTextToWSResume	= 5;		// text was added to the existing wsw_text resume
		public const int nAddedWSResumeAndAttach= 6;		// added to existing record, ws resume wasn't blank, file has .ws extension, and was attachd
	}

	// copied from winsrch32.h
	public struct LoginDataStruct: System.ICloneable
	{
		/// <summary>
		/// ByValTStr with SizeConst 32 embeds each string inline as a fixed 32-character array. A
		/// longer value is cut to 31 characters plus a terminator, so with ANSI marshaling the four
		/// fields make a 128-byte block whose field order must match the native layout.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]  
		public string	Server;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]  
		public string	Database;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string	UserName;			
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]  
		public string	Password;
		/// <summary>
		/// Returns a boxed copy, so the caller casts back to LoginDataStruct. The strings are
		/// immutable, so sharing their references gives the same result as copying them.
		/// </summary>
		public	object Clone()
		{
			// The local starts unassigned, and C# definite assignment means every field must be
			// set before the return below. Adding a field without assigning it here stops the
			// build.
			LoginDataStruct ldass;
			ldass.Server = this.Server;
			ldass.Database = this.Database;
			ldass.UserName = this.UserName;
			ldass.Password = this.Password;
			return (ldass);
		} // End _Clone_
	}

	////================================================================
	public class WSProcWrapper
	{
		//----------------------------------------------------------------
		public const string WSProcDLLName = "WSProc.dll";
		/// <summary>
		/// These must stay const because attribute arguments such as DllImport's library name
		/// accept only compile-time constants.
		/// </summary>
		public const string WSParseDLLName = "WSParse.dll";
		public const string WSMapiDLLName = "WSMapi.dll";
		public const string WSSecDLLName = "WSSec.dll";
		public const string WSWordDLLName = "WSWord.dll";
		public const string SytaNexUtilDLLName = "SytaNexUtil.dll";
		
		public const string WinSrch32DLLName = "winsrch32.dll";
        /// <summary>
        /// Returns bool, which by default marshals as a 4-byte Win32 BOOL, so any nonzero native
        /// result reads as true. Every bool import here follows the same rule.
        /// </summary>
        [ DllImport( SytaNexUtilDLLName, EntryPoint="LoadWSWordLibraries")]
		public static extern bool LoadWSWordLibraries(); 
		
        [ DllImport( SytaNexUtilDLLName, EntryPoint="LoadWSOutlookLibraries")]
		public static extern bool LoadWSOutlookLibraries(); 

		//-- WSMapi.dll
        [ DllImport( WSMapiDLLName, EntryPoint="SendMail")]
		public static extern bool SendMail(string Subject, string Body, String To, String CC, String BCC, String Attachments, String AttachmentsDisplayName);

        [ DllImport( WSMapiDLLName, EntryPoint="MapiUnInit")]
		public static extern bool MapiUnInit();

        /// <summary>
        /// hWnd is passed as a raw window handle, and IntPtr.Zero passes a null handle.
        /// </summary>
        [ DllImport( WSMapiDLLName, EntryPoint="Logon")]
		public static extern bool Logon(IntPtr hWnd, string ProfileName, string Password, string WSHome, string UserName);
	   
		//----------------------------- WSProc.dll ---------------------------------
        [ DllImport( WSProcDLLName, EntryPoint="ImportFileToWSDataBase")]
		public static extern int ImportFileToWSDataBase(ref ImpDoc imp, bool bKeepWordOpen, string emailtext);

		/// <summary>
		/// Strings are marshaled as ANSI by default. id is passed by ref, so the native side can
		/// both read the caller's value and write a new one back.
		/// </summary>
		[ DllImport( WSProcDLLName, EntryPoint="ProcessDocuments")]
		public static extern int ProcessDocuments(string	lpDocuments, ref	int id, ref AddPersonsOptions addopts, bool bKeepWordOpen, string emailtext);

		[ DllImport( WSProcDLLName, EntryPoint="ProcessClipboardText")]
		public static extern int ProcessClipboardText(ref ImpDoc imp, ref AddPersonsOptions addopts, string emailtext);

		[ DllImport( WSProcDLLName, EntryPoint="CloseWord")]
		public static extern bool CloseWord();

        /// <summary>
        /// nNumBars is passed through unchecked. The progress calls below take a total or message
        /// per bar.
        /// </summary>
        [ DllImport( WSProcDLLName, EntryPoint="InitProgressCtrl")]
		public static extern bool InitProgressCtrl(IntPtr hWnd, int	nNumBars, string	Caption);

        [ DllImport( WSProcDLLName, EntryPoint="SetProgressTotalBar1")]
		public static extern bool SetProgressTotalBar1(int	Total, string	Msg);
        
        [ DllImport( WSProcDLLName, EntryPoint="SetProgressTotalBar2")]
		public static extern bool SetProgressTotalBar2(int	Total, string	Msg);

        [ DllImport( WSProcDLLName, EntryPoint="StepProgressBar1")]
		public static extern int StepProgressBar1(string	Msg);

        [ DllImport( WSProcDLLName, EntryPoint="StepProgressBar2")]
		public static extern int StepProgressBar2(string	Msg);

        [ DllImport( WSProcDLLName, EntryPoint="CloseProgressCtrl")]
		public static extern bool CloseProgressCtrl();
 
		//-------------------------------- WSParse.dll -------------------------------
        [ DllImport( WSParseDLLName, EntryPoint="GetApplicationWindowHandle")]
		public static extern IntPtr GetApplicationWindowHandle();

        [ DllImport( WSParseDLLName, EntryPoint="WSParseLogin")]
		public static extern int WSParseLogin(ref LoginDataStruct pLoginInfo);

        [ DllImport( WSParseDLLName, EntryPoint="CloseWSParseDLL")]
		public static extern int CloseWSParseDLL();

        /// <summary>
        /// [In,Out] asks the marshaler to copy pNameAddr back after the call as well as in. The
        /// native side writes phone text into a buffer sized from PhoneString's capacity, so
        /// nMaxPhoneStringLen should not exceed that capacity.
        /// </summary>
        [ DllImport( WSParseDLLName, EntryPoint="GetNameAddrFromClipboard")]
		public static extern int GetNameAddrFromClipboard([In,Out] NameAddr	pNameAddr, StringBuilder PhoneString, int nMaxPhoneStringLen);
 
        /// <summary>
        /// Every argument after mode is by ref, so the native side can report the action taken and
        /// update impdoc in place.
        /// </summary>
        [ DllImport( WSParseDLLName, EntryPoint="CheckForDuplicatesSimple")]
		public static extern int CheckForDuplicatesSimple(ref NameAddr pNameAddr, int mode, ref int actiontaken, ref ImpDoc impdoc);

        [ DllImport( WSParseDLLName, EntryPoint="AddNewPersonToDBSimple")]
		public static extern int AddNewPersonToDBSimple(ref NameAddr pNameAddr, ref AddPersonsOptions addopts, string activitynotes);

        /// <summary>
        /// MaxLen should not exceed textout's capacity, since the native buffer is allocated from
        /// that capacity.
        /// </summary>
        [ DllImport( WSParseDLLName, EntryPoint="GetTextStringFromClipboard")]
		public static extern int GetTextStringFromClipboard(StringBuilder textout, int MaxLen);


        [ DllImport( WSParseDLLName, EntryPoint="AutoLogEmailEvent")]
		public static extern int AutoLogEmailEvent(bool send, string header, string datetime, string addr, string subject, string emailtext);


        /// <summary>
        /// EntryPoint must match the exported spelling exactly. Correcting the spelling here would
        /// fail at the first call with EntryPointNotFoundException.
        /// </summary>
        [ DllImport( WSParseDLLName, EntryPoint="FindEmailAddrsses")]
		public static extern int FindEmailAddrsses(string textin, StringBuilder textout, int MaxLen);

        [ DllImport( WSParseDLLName, EntryPoint="LookupRecordInDB")]
		public static extern int LookupRecordInDB(ref int nActionToBeTaken, ref ImpDoc imp);

        /// <summary>
        /// The native side can update restext in place, with hWnd as a window handle.
        /// </summary>
        [ DllImport( WSParseDLLName, EntryPoint="SaveNewWinReadText")]
		public static extern int SaveNewWinReadText(ref WSResTextStruct restext, IntPtr hWnd);

        [ DllImport( WSParseDLLName, EntryPoint="CopyResumeToImportedDocs")]
		public static extern int CopyResumeToImportedDocs(ref ImpDoc imp);

        [ DllImport( WSParseDLLName, EntryPoint="GetWinRunDefaults")]
		public static extern int GetWinRunDefaults(ref ImpDoc imp);
        /// <summary>
        /// Fills the caller's LoginDataStruct in place, subject to the 32-character field limits
        /// above.
        /// </summary>
        [ DllImport( WSParseDLLName, EntryPoint="GetGlobalLoginInfo")]
		public static extern bool GetGlobalLoginInfo(ref LoginDataStruct pGlobalLogin);


		//--------------------------------------- WSSec.dll ------------------------
        [ DllImport( WSSecDLLName, EntryPoint="GetLoginInfo")]
		public static extern bool GetLoginInfo(ref LoginDataStruct pLoginInfo);
	
        [ DllImport( WSSecDLLName, EntryPoint="GetWinSearchHandle")]
		public static extern int GetWinSearchHandle();
 
        [ DllImport( WSSecDLLName, EntryPoint="WSLogin")]
		public static extern bool WSLogin(ref LoginDataStruct pGlobalLogin, IntPtr hWnd, bool bChangeLogin);

        [ DllImport( WSSecDLLName, EntryPoint="PopupInfoBalloon")]
		public static extern bool PopupInfoBalloon(string sInfo, string sTitle, uint uTimeout);

        /// <summary>
        /// No length is passed, so sConnStr is created with enough capacity before the call. Its
        /// capacity is the whole native buffer.
        /// </summary>
        [ DllImport( WSSecDLLName, EntryPoint="GetConnectionString")]
		public static extern int GetConnectionString(StringBuilder sConnStr);

        /// <summary>
        /// handle is filled here and then passed by value to WSActivateActCtx and
        /// WSDeactivateActCtx.
        /// </summary>
        [ DllImport( WSSecDLLName, EntryPoint="InitActivationContexts")]
		public static extern bool InitActivationContexts(ref int handle);

        /// <summary>
        /// The cookie written back here is the value that WSDeactivateActCtx later takes with the
        /// same handle.
        /// </summary>
        [ DllImport( WSSecDLLName, EntryPoint="WSActivateActCtx")]
		public static extern bool WSActivateActCtx(int handle, ref int cookie);

        [ DllImport( WSSecDLLName, EntryPoint="WSDeactivateActCtx")]
		public static extern bool WSDeactivateActCtx(int handle, int cookie);

        [ DllImport( WSSecDLLName, EntryPoint="WSAboutBox")]
		public static extern bool WSAboutBox(IntPtr hWnd, string sWindowTitle, string sProgramInfo);

        /// <summary>
        /// nBufferLength should match sWnsrchDir's capacity so the native write stays within the
        /// buffer.
        /// </summary>
        [ DllImport( WSSecDLLName, EntryPoint="GetWnsrchDirFromRegistry")]
		public static extern bool GetWnsrchDirFromRegistry(StringBuilder sWnsrchDir, int nBufferLength);
		//-------------------------- WSWord.dll ------------------------------
        [ DllImport( WSWordDLLName, EntryPoint="GetMSWordHandle")]
		public static extern int GetMSWordHandle();

        /// <summary>
        /// nAction and bShowForm are by ref. The bool travels as a pointer to a 4-byte BOOL, so the
        /// native side can change both.
        /// </summary>
        [ DllImport( WSWordDLLName, EntryPoint="ProcessDoc")]
		public static extern int ProcessDoc(string sDocName, ref int nAction, ref bool bShowForm, int nDupCheckOptions);

        [ DllImport( WSWordDLLName, EntryPoint="LookupRecsForProcess")]
		public static extern int LookupRecsForProcess(string sDocName);

        [ DllImport( WSWordDLLName, EntryPoint="DuplicateDocument")]
		public static extern int DuplicateDocument(string sDocName);

        [ DllImport( WSWordDLLName, EntryPoint="UpdateAddressInfo")]
		public static extern int UpdateAddressInfo(string sDocName);

        [ DllImport( WSWordDLLName, EntryPoint="ShowProcessOptions")]
		public static extern int ShowProcessOptions();

        [ DllImport( WSWordDLLName, EntryPoint="GetWSMainHandle")]
		public static extern int GetWSMainHandle();

        [ DllImport( WSWordDLLName, EntryPoint="RunLogoWizard")]
		public static extern int RunLogoWizard();

        [ DllImport( WSWordDLLName, EntryPoint="CopyFromWSWordTemplate")]
		public static extern bool CopyFromWSWordTemplate();
        
		//--------------------------- kernel32.dll Win API's --------------------
        [ DllImport("kernel32.dll", EntryPoint="SetDllDirectory")]
		public static extern int SetDllDirectory(string sPathName);

        /// <summary>
        /// "kernel32" gets ".dll" appended by the loader. A null key deletes the whole section, and
        /// a null val deletes just the key.
        /// </summary>
        [ DllImport("kernel32", EntryPoint="WritePrivateProfileString")] 
		public static extern int WritePrivateProfileString (string section, string key, string val, string filePath); 
		
        /// <summary>
        /// Returns the number of characters copied, not counting the terminator. size should not
        /// exceed retVal's capacity, and def is copied when the key is absent.
        /// </summary>
        [ DllImport("kernel32", EntryPoint="GetPrivateProfileString")] 
		public static extern int GetPrivateProfileString (string section, string key, string def, StringBuilder retVal, int size, string filePath); 

        /// <summary>
        /// Either argument may be null to match any class or caption. IntPtr.Zero comes back when
        /// no top-level window matches.
        /// </summary>
        [ DllImport("user32.dll", EntryPoint="FindWindow")] 
		public static extern IntPtr FindWindow(string sClassName, string sWindowCaption);
	} // End class WSProcWrapper 
} // End namespace
