using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SytaNex
{
	#region ------------------------ class WSActFuncs ---------------------------

	/// <summary>
	/// Provides methods for facilitating Office Integration activity code behavior.
	/// </summary>
	public class WSActFuncs
	{
		/// <summary>
		/// Puts the exception message after a fixed notice and two blank lines, and uses the
		/// application name as the caption. It only displays the message; it neither logs nor
		/// rethrows.
		/// </summary>
		public static void ActCodeSetupErrorMsgBox(Exception e)
		{
			string msg;

			msg = "Activity Code Setup Error.  Please notify your System Administrator.\r\n\r\n" + e.Message;

			MessageBox.Show(msg, WSMiscConst.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Looks up the activity code for one automatic activity constant in DFLTAAK. It returns
		/// the ACTCODE text, or an empty string when no connection string is given or any step
		/// fails.
		/// </summary>
		public static string GetEnabledAAKActivityCode(int AAKConstant, string connString)
		{
			try
			{
				// Null and empty are treated alike. With nothing to connect to, the call writes to
				// the log file instead of querying and returns empty at once.
				if (connString == null || connString == string.Empty)
				{
					string doing = "Unknown Activity";
					// Only the four Outlook constants get a readable name for the log message. Any
					// other constant is logged as "Unknown Activity", although the lookup itself
					// accepts every value.
					if (AAKConstant == AAKConstants.OutlookEmailSent)
						doing = "Emails Sent";
					else
						if (AAKConstant == AAKConstants.OutlookEmailRecvd)
						doing = "Emails Received";
					else
						if (AAKConstant == AAKConstants.OutlookImport)
						doing = "Import from Database";
					else
						if (AAKConstant == AAKConstants.OutlookSync)
						doing = "Outlook Synchronization";
					WSErrLog.WriteMsgToLogFile(
						"\r\nAttempt to retrieve Automatic Activity Code without login info.\r\n" +
						"Automatic Activity Logging for " + doing + " temporarily disabled.\r\n");

					return string.Empty;
				}
				// AAKConstant is an int, so the text added to the query can only be digits and an
				// optional minus sign. Only rows with ENABLED = 1 match, so a code that exists but
				// is switched off gives the same result as a missing row.
				string query =
					"SELECT ACTCODE FROM DFLTAAK WHERE AAKNUM = " +
					AAKConstant.ToString() +
					" AND ENABLED = 1";

				// ExecuteScalar returns the first column of the first row as an object. The cast
				// to string throws if that value is non-null and not a string, and the catch below
				// turns that failure into an empty string like any other error.
				return (string) SqlHelper.ExecuteScalar(connString, System.Data.CommandType.Text, query);
			}
			catch (Exception e)
			{
				// Every exception is logged and swallowed here. A caller therefore gets an empty
				// string for a database failure, a missing login and a disabled code alike, and
				// cannot tell them apart from the return value.
				WSErrLog.ExceptionHandler(e);
				return string.Empty;
			}
		}
	}
	#endregion // class WSActFuncs

	#region ------------------------ class WSAPIWrapper ---------------------------

	/// <summary>
	/// Declarations for Windows API calls.
	/// </summary>
	public class WSAPIWrapper
	{
		#region Error Handling
		/// <summary>
		/// Retrieves the last-error code that the last call through these imports left.
		/// </summary>
		public static uint GetLastError() { return (uint)Marshal.GetLastWin32Error(); }
		#endregion Error Handling

		#region Message Handling
		/// <summary>
		/// SetLastError=true makes the runtime keep the Win32 error code of this call, which
		/// GetLastError reads back; read it before another such call replaces it. SendMessage
		/// blocks until the target window has handled the message, so a window that does not
		/// respond stalls the caller.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true)]
		public static extern uint SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		/// <summary>
		/// PostMessage only queues the message and returns at once. A nonzero result means the
		/// message was queued, not that it was handled. wParam and lParam are declared as int, so
		/// only 32-bit values pass through them.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true)]
		public static extern uint PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
		#endregion

		#region Processes and Threads
		/// <summary>
		/// Adds a string to the global atom table and returns the atom identifying it.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern uint GlobalAddAtomA(string sAtom);
		/// <summary>
		/// Removes an atom from the global atom table when it is no longer needed.
		/// </summary>
		[DllImport("Kernel32.dll", SetLastError=true)]
		public static extern ushort GlobalDeleteAtom( ushort nAtom );
		/// <summary>
		/// Determines whether the given handle identifies an existing window.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true)]
		public static extern bool IsWindow( IntPtr hWnd );
		#endregion Processes and Threads
	}
	#endregion // class WSAPIWrapper

	#region ------------------------ class WSMiscConst ---------------------------
	/// <summary>
	/// A class for just holding miscellaneous global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class WSMiscConst
	{
		/// <summary>
		/// This is the caption used by message boxes such as the one in ActCodeSetupErrorMsgBox.
		/// </summary>
		public const string AppName = "WinSearch";
		public const string RSIName = "Fabrikam Labs";
		/// <summary>
		/// DELIM and DELIM1 are single characters, so text that itself contains "~" or "^" cannot
		/// be split on them unambiguously.
		/// </summary>
		public const string DELIM    = "~";
		public const string DELIM1   = "^";

		// Maximum length of subject lines on e-mail messages.
		public const int SubjectMaxLength = 245;
	}
	#endregion // class WSMiscConst

	#region ------------------------ class WSEntityTypes ---------------------------
	/// <summary>
	/// A class for just holding global constants dealing with entity types.
	/// </summary>
	public sealed class WSEntityTypes
	{
		/// <summary>
		/// Each code is three capital letters between dollar signs. The switches below compare
		/// ordinally and case-sensitively, so "$per$" is not recognised.
		/// </summary>
		public const string Persons = "$PER$";
		public const string Contacts = "$CNT$";
		public const string PermApps = "$PRM$";
		public const string Employees = "$EMP$";
		public const string Contractors = "$CTR$";
		public const string Temps = "$TMP$";
		public const string Company = "$COM$";
		public const string Orders = "$ORD$";
		public const string Search = "$QRY$";
		public const string ComParent = "$PAR$";
		public const string ComDiv = "$DIV$";
		public const string ComRegion = "$REG$";
		public const string ComLevel = "$CLV$";
		public const string EntityLevel = "$LAB$";
		public const string Activity = "$ACT$";
		
		/// <summary>
		/// These display labels are paired with the codes above by EntityTypeToLabel. Changing a
		/// label changes only what is shown, not the code that is compared.
		/// </summary>
		public const string PersonsLabel = "Persons";
		public const string ContactsLabel = "Contacts";
		public const string PermAppsLabel = "Perm Apps";
		public const string EmployeesLabel = "Employees";
		public const string ContractorsLabel = "Contractors";
		public const string TempsLabel = "Temps";
		public const string CompanyLabel = "Company";
		public const string ComParentLabel = "Com Parent";
		public const string ComDivLabel = "Com Division";
		public const string ComRegionLabel = "Com Region";
		public const string ComLevelLabel = "Com Level";
		public const string OrdersLabel = "Orders";
		public const string SearchLabel = "Search";
		public const string EntityLevelLabel = "Entity Level";
		public const string ActivityLabel = "Activity";

		/// <summary>
		/// Given an entity type code, returns an entity type label.
		/// </summary>
		/// <param name="TypeCodeToTranslate">One of the entity type code string constants.</param>
		/// <returns>A string containing an entity type label or an empty string if
		/// the entity type code cannot be recognized.</returns>
		public static string EntityTypeToLabel( string TypeCodeToTranslate )
		{
			if ( TypeCodeToTranslate == null || TypeCodeToTranslate == string.Empty )
				return string.Empty;

			// Each of the fifteen codes has a case here. A new code also needs a case here, and in
			// one of IsPersonsEntityType, IsCompanyEntityType or the switch in IsValidEntityType,
			// or it is reported as unknown or invalid.
			switch ( TypeCodeToTranslate )
			{
				case Persons:				return PersonsLabel;
				case Contacts:				return ContactsLabel;
				case PermApps:				return PermAppsLabel;
				case Employees:				return EmployeesLabel;
				case Contractors:			return ContractorsLabel;
				case Temps:					return TempsLabel;
				case Company:				return CompanyLabel;
				case ComParent:				return ComParentLabel;
				case ComDiv:				return ComDivLabel;
				case ComRegion:				return ComRegionLabel;
				case ComLevel:				return ComLevelLabel;
				case Orders:				return OrdersLabel;
				case Search:				return SearchLabel;
				case EntityLevel:			return EntityLevelLabel;
				case Activity:				return ActivityLabel;
			}

			return string.Empty;
		}

		/// <summary>
		/// Tests a string to determine if it represents one of the entity types related
		/// to the Persons database.
		/// </summary>
		/// <param name="EntityTypeToTest">A string to test.</param>
		/// <returns>True if the string is one of the Persons entity types.</returns>
		public static bool IsPersonsEntityType( string EntityTypeToTest )
		{
			if ( EntityTypeToTest == null || EntityTypeToTest == string.Empty )
				return false;

			// Six codes count as Persons types. Orders, Search, EntityLevel, Activity and the
			// company codes are not among them.
			switch ( EntityTypeToTest )
			{
				case Persons:				return true;
				case Contacts:				return true;
				case PermApps:				return true;
				case Employees:				return true;
				case Contractors:			return true;
				case Temps:					return true;
			}

			return false;
		}

		/// <summary>
		/// Tests a string to determine if it represents one of the entity types related
		/// to the Company database.
		/// </summary>
		/// <param name="EntityTypeToTest">A string to test.</param>
		/// <returns>True if the string is one of the Company entity types.</returns>
		public static bool IsCompanyEntityType( string EntityTypeToTest )
		{
			if ( EntityTypeToTest == null || EntityTypeToTest == string.Empty )
				return false;

			// Company and its four sub-levels (parent, division, region, level) count as Company
			// types, five codes in all.
			switch ( EntityTypeToTest )
			{
				case Company:				return true;
				case ComParent:				return true;
				case ComDiv:				return true;
				case ComRegion:				return true;
				case ComLevel:				return true;
			}

			return false;
		}

		/// <summary>
		/// Tests a string to determine if it represents any legal entity type value.
		/// </summary>
		/// <param name="EntityTypeToTest">A string to test.</param>
		/// <returns>True if the string is a legal entity type code.</returns>
		public static bool IsValidEntityType( string EntityTypeToTest )
		{
			if ( EntityTypeToTest == null || EntityTypeToTest == string.Empty )
				return false;

			// The Persons and Company groups are checked first. The switch below lists only the
			// four codes that belong to neither group, so together the three checks accept exactly
			// the fifteen codes.
			if ( IsPersonsEntityType( EntityTypeToTest ) )
				return true;

			if ( IsCompanyEntityType( EntityTypeToTest ) )
				return true;

			switch ( EntityTypeToTest )
			{
				case Orders:				return true;
				case Search:				return true;
				case EntityLevel:			return true;
				case Activity:				return true;
			}

			return false;
		}
	}
	#endregion // class WSEntityTypes

	#region ------------------------ class WSCategories ---------------------------
	/// <summary>
	/// A class for just holding global constants
	/// and simple enumerations
	/// </summary>
	public sealed class WSCategories
	{
		// Also defined here are the integer versions of the categories.  The integer
		// versions should be used in all column/field selection queries to pass the
		// category as a numeric parameter.
		public const int AllPersons = 0;
		/// <summary>
		/// Contact through Other run from 1 to 6, with AllPersons at 0. ToConstant and ToString map
		/// each of 1 to 6 to its label and back.
		/// </summary>
		public const int Contact = 1;
		public const int PermApp = 2;
		public const int Contractor = 3;
		public const int Temp = 4;
		public const int Employee = 5;
		public const int Other = 6;

		public const string AllPersonsLabel = "All Persons";
		public const string ContactLabel = "Contact";
		public const string PermAppLabel = "Perm Applicant";
		public const string ContractorLabel = "Contractor";
		public const string TempLabel = "Temporary";
		public const string EmployeeLabel = "Employee";
		public const string OtherLabel = "Other";


		/// <summary>
		/// Converts person category code strings into their respective integer constant.
		/// </summary>
		/// <param name="label">The string associated with a person category</param>
		/// <returns>An integer value of the corresponding category.</returns>
		public static int ToConstant( string label )
		{
			// The labels are compared exactly and case-sensitively, so "contact" does not match
			// ContactLabel.
			if ( label == ContactLabel )
				return Contact;
			else 
				if ( label == PermAppLabel )
				return PermApp;
			else
				if ( label == ContractorLabel )
				return Contractor;
			else
				if ( label == TempLabel )
				return Temp;
			else
				if ( label == EmployeeLabel )
				return Employee;
			else
				if ( label == OtherLabel )
				return Other;

			// Null, unrecognised labels and AllPersonsLabel all fall through to AllPersons. A
			// mistyped label therefore widens to every category instead of failing.
			return AllPersons;
		}

		/// <summary>
		/// Converts person category codes into their respective human readable string.
		/// </summary>
		/// <param name="cat">One of the constant values related to person category codes</param>
		/// <returns>A string that can be displayed to the user.</returns>
		public static string ToString( int cat )
		{
			if ( cat == Contact )
				return ContactLabel;
			else 
				if ( cat == PermApp )
				return PermAppLabel;
			else 
				if ( cat == Contractor )
				return ContractorLabel;
			else
				if ( cat == Temp )
				return TempLabel;
			else
				if ( cat == Employee )
				return EmployeeLabel;
			else
				if ( cat == Other )
				return OtherLabel;

			// AllPersons (0) is not matched above, so ToString(AllPersons) returns an empty string
			// rather than AllPersonsLabel. As a result, ToString(ToConstant("All Persons")) gives
			// "".
			return "";
		}
	}
	#endregion // class WSCategories

	#region ------------------------ class NeverAlwaysPrompt ---------------------------
	/// <summary>
	/// The three setting values are plain strings. Comparing them with == or a switch is ordinal
	/// and case-sensitive, so "never" does not equal Never.
	/// </summary>
	public sealed class NeverAlwaysPrompt
	{
		public const string Never = "Never";
		public const string Always = "Always";
		public const string Prompt = "Prompt";
	}
	#endregion // class NeverAlwaysPrompt

	#region ------------------------ class WSInst ---------------------------
	/// <summary>
	/// A non-instantiable class containing table name constants used
	/// as coordinates an AppInstance object.
	/// </summary>
	public sealed class WSInst
	{
		/// <summary>
		/// Not every number is used: 43, 46 to 48, 102, 108, 172 and 187 to 189 are skipped.
		/// TableCount still counts those slots, since it is one past the highest index rather than
		/// the number of names.
		/// </summary>
		public const int ncWSMAIN          =  0;
		public const int ncSTATES          =  1;
		public const int ncTITLES          =  2;
		public const int ncDEGREES         =  3;
		public const int ncKEYDICT         =  4;
		public const int ncCOMSTATUS       =  5;
		public const int ncSCHOOLS         =  6;
		public const int ncAPPSTAT         =  7;
		public const int ncORDSTAT         =  8;
		public const int ncSICCODES        =  9;
		public const int ncREFSRC          = 10;
		public const int ncPERSONS         = 11;
		public const int ncCOMPANY         = 12;
		public const int ncORDERS          = 13;
		public const int ncJOBS            = 14;
		public const int ncPERKEY          = 15;
		public const int ncCOMKEY          = 16;
		public const int ncORDKEY          = 17;
		public const int ncSEARCH          = 18;
		public const int ncAREACODE        = 19;
		public const int ncEDUC            = 20;
		public const int ncPASTEMPL        = 21;
		public const int ncPERCOM          = 22;
		public const int ncCOMCOM          = 23;
		public const int ncDFLTPERDATA     = 24;
		public const int ncVPERKEY         = 25;
		public const int ncVCOMKEY         = 26;
		public const int ncVORDKEY         = 27;
		public const int ncPACLIENTAUTH    = 28;
		public const int ncVPERDEG         = 29;
		public const int ncKWCAT           = 30;
		public const int ncORDCOM          = 31;
		public const int ncRESTEXT         = 32;
		public const int ncSTOPDICT        = 33;
		public const int ncLISTSPER        = 34;
		public const int ncTHESAURUS       = 35;
		public const int ncPATIMECARD      = 36;
		public const int ncUSERS           = 37;
		public const int ncPAFORM          = 38;
		public const int ncDFLTMSG         = 39;
		public const int ncFAXATTACH       = 40;
		public const int ncDFLTSLCT        = 41;
		public const int ncPERFILE         = 42;
		public const int ncCOMFILE         = 44;
		public const int ncMISCFILE        = 45;
		public const int ncREPORTS         = 49;
		public const int ncDFLTCOLOR       = 50;
		public const int ncORDOTHER        = 51;
		public const int ncCOMOTHER        = 52;
		public const int ncSEARCHCRITERIA  = 53;
		public const int ncJOBSCHD1        = 54;
		public const int ncPERCOMCHD1      = 55;
		public const int ncCOMCOMCHD1      = 56;
		public const int ncORDCOMCHD1      = 57;
		public const int ncSRCHMAINORD     = 58;
		public const int ncORDERSCHDCOM    = 59;
		public const int ncCLIENTDATA      = 60;
		public const int ncSRCHMAINCOM     = 61;
		public const int ncDFLTCANDPRINT   = 62;
		public const int ncDFLTCANDMERGE   = 63;
		public const int ncDFLTWINRUN      = 64;
		public const int ncDFLTRPTTITLES   = 65;
		public const int ncCOMTYPE         = 66;
		public const int ncCOMCLASS        = 67;
		public const int ncCOMPARENTS      = 68;
		public const int ncCOMDIVISIONS    = 69;
		public const int ncCOMREGIONS      = 70;
		public const int ncCOMOFFICES      = 71;
		public const int ncCOMLEVEL        = 72;
		public const int ncACTCODES        = 73;
		public const int ncACTIVITY        = 74;
		public const int ncCOSTCAT         = 75;
		public const int ncSRCHMAINPER     = 76;
		public const int ncACTLOGPER       = 77;
		public const int ncACTLOGCOM       = 78;
		public const int ncACTLOGCNT       = 79;
		public const int ncACTLOGORD       = 80;
		public const int ncACTLOGSRCH      = 81;
		public const int ncPERCJOB         = 82;
		public const int ncPERSUPP         = 83;
		public const int ncPERADDR         = 84;
		public const int ncCOUNTRYCODES    = 85;
		public const int ncCOMADDR         = 86;
		public const int ncRACECODE        = 87;
		public const int ncMARITALSTATUS   = 88;
		public const int ncEEOCODE         = 89;
		public const int ncEEOGROUP        = 90;
		public const int ncPERTYPE         = 91;
		public const int ncPERCLASS        = 92;
		public const int ncEMPLOYEES       = 93;
		public const int ncCONTACTS        = 94;
		public const int ncEMPLOYEESCHD    = 95;
		public const int ncMDIPERTABLES    = 96;
		public const int ncMDICOMTABLES    = 97;
		public const int ncMDIORDTABLES    = 98;
		public const int ncMDISRCHTABLES   = 99;
		public const int ncCONTACTSCHD     = 100;
		public const int ncORDSUPP         = 101;
		public const int ncORDADDR         = 103;
		public const int ncDEGLEVEL        = 104;
		public const int ncMAJORS          = 105;
		public const int ncORDTYPE         = 106;
		public const int ncORDCLASS        = 107;
		public const int ncEEOCAT          = 109;
		public const int ncACTTBLSTANDARD  = 110;
		public const int ncCONTRACT        = 111;
		public const int ncCONTRACTTBL     = 112;
		public const int ncPERMAPP         = 113;
		public const int ncPERMAPPTBL      = 114;
		public const int ncFAXSEND         = 115;
		public const int ncCOMPANYTBL      = 116;
		public const int ncCOMPARENTSTBL   = 117;
		public const int ncCOMDIVISIONSTBL = 118;
		public const int ncCOMREGIONSTBL   = 119;
		public const int ncCOMOFFICESTBL   = 120;
		public const int ncPERSONSTBL      = 121;
		public const int ncEMPLOYEESTBL    = 122;
		public const int ncCONTACTSTBL     = 123;
		public const int ncORDERSTBL       = 124;
		public const int ncSEARCHTBL       = 125;
		public const int ncPLANDAY         = 126;
		public const int ncPLANMONTH       = 127;
		public const int ncDFLTPHONE       = 128;
		public const int ncCOUNTRIES       = 129;
		public const int ncALARMLEADTIMEUNITS = 130;
		public const int ncDFLTTBLSET      = 131;
		public const int ncDFLTNAMEADDR    = 132;
		public const int ncDFLTSYSADM      = 133;
		public const int ncDFLTGNRL        = 134;
		public const int ncUDFCONTROL      = 135;
		public const int ncUDFDATA         = 136;
		public const int ncUDFLOVTABLES    = 137;
		public const int ncCATEGORY        = 138;
		public const int ncEMAILSEND       = 139;
		public const int ncORDERSCHDPER    = 140;
		public const int ncDFLTMISCSYSADM  = 141;
		public const int ncDFLTLOVSET      = 142;
		public const int ncDFLTCALEN       = 143;
		public const int ncDFLTLOVSEC      = 144;
		public const int ncHONORIFIC       = 145;
		public const int ncEMAILRCPT       = 146;
		public const int ncEMAILATTACH     = 147;
		public const int ncPHONENUMBERS    = 148;
		public const int ncDFLTAAK         = 149;
		public const int ncDFLTSETWINRIGHTS = 150;
		public const int ncDFLTCOMDATA     = 151;
		public const int ncDFLTORDDATA     = 152;
		public const int ncDFLTACTIVITY    = 153;
		public const int ncDFLTFONTS       = 154;
		public const int ncPAYTYPE         = 155;
		public const int ncCITIZENSHIP     = 156;
		public const int ncPERDEMG         = 157;
		public const int ncCANDIDATES      = 158;
		public const int ncCANDIDATESTBL   = 159;
		public const int ncBILLINGUNITS    = 160;
		public const int ncWSUSERS         = 161;
		public const int ncVPERKEYDICT     = 162;
		public const int ncEMPLOYEESLOV    = 163;
		public const int ncDFLTWRNFILESTORE = 164;
		public const int ncDFLTWRNSTDDOCS  = 165;
		public const int ncLISTSCOM        = 166;
		public const int ncDFLTKWUSAGE     = 167;
		public const int ncDFLTWORDFAX     = 168;
		public const int ncPERLINKS        = 169;
		public const int ncCOMLINKS        = 170;
		public const int ncORDLINKS        = 171;
		public const int ncSAVEDQUERIES    = 173;
		public const int ncORDWSJ          = 174;
		public const int ncWSJCATEGORY     = 175;
		public const int ncWSJLOCATION     = 176;
		public const int ncWSJAPRSTATUS    = 177;
		public const int ncUSERMASTER      = 178;
		public const int ncWSJCBBILLINFO   = 179;
		public const int ncCREDITCARDTYPE  = 180;
		public const int ncWSJCBFLOVTABLES = 181;
		public const int ncDATABASEMASTER  = 182;
		public const int ncORDERSLOV       = 183;
		public const int ncINSTANCES       = 184;
		public const int ncLISTSORD        = 185;
		public const int ncADDUSER         = 186;
		public const int ncPAYPERIOD       = 190;
		public const int ncPAYAUTH         = 191;
		public const int ncPAYAUTHTBL      = 192;
		public const int ncBOCLASS         = 193;
		public const int ncSAVEDLISTS      = 194;
		public const int ncSAVEDLINKS      = 195;
		public const int ncSLTBLPER        = 196;
		public const int ncSLTBLCOM        = 197;
		public const int ncDAILYPLANNER    = 198;
		public const int ncAPPTSTATUS      = 199;
		public const int ncDFLTPLACETERMDATA = 200;
		public const int ncBATCHREPROCESSING = 201;
		public const int ncSTAFFREPCHANGES = 202;
		/// <summary>
		/// ncEMAILADDRESSES must stay the highest index, because TableCount is derived from it: 203
		/// + 1 = 204 slots, for indexes 0 through 203.
		/// </summary>
		public const int ncEMAILADDRESSES  = 203;

		// MAINTENANCE NOTE:  Any time that tables are added, removed or changed in the
		// dictionary this constant must be adjusted accordingly.
		public const int TableCount        = ncEMAILADDRESSES + 1;

		// Table layout codes for WSTables; each layout is a distinct key.
		public const int INST_STATES                 = 1;
		/// <summary>
		/// The INST codes are a separate number space from the nc indexes and run without gaps from
		/// 1 to 121. Equal numbers do not mean the same table: INST_STATES and ncSTATES are both 1,
		/// but INST_COMSTATUS is 6 while ncCOMSTATUS is 5.
		/// </summary>
		public const int INST_TITLES                 = 2;
		public const int INST_DEGREES                = 3;
		public const int INST_KEYDICT                = 4;
		public const int INST_APPTSTATUSES           = 5;
		public const int INST_COMSTATUS              = 6;
		public const int INST_COMTYPE                = 7;
		public const int INST_COMCLASS               = 8;
		public const int INST_COMLEVEL               = 9;
		public const int INST_SCHOOLS                = 10;
		public const int INST_USERMASTER             = 11;
		public const int INST_APPSTATUSES            = 12;
		public const int INST_ORDSTCAT               = 13;
		public const int INST_SICCODES               = 14;
		public const int INST_REFSRC                 = 15;
		public const int INST_PERSONS                = 16;
		public const int INST_PERSONSINORDER         = 17;
		public const int INST_CANDIDATES             = 18;
		public const int INST_APPLICATIONS           = 19;
		public const int INST_CONTRACTS              = 20;
		public const int INST_PERSON                 = 21;
		public const int INST_SL_PERSON              = 22;
		public const int INST_SL_COMPANY             = 23;
		public const int INST_PERMAPP                = 24;
		public const int INST_CONTRACT               = 25;
		public const int INST_COMPANIES              = 26;
		public const int INST_COMPARENTS             = 27;
		public const int INST_COMDIVISIONS           = 28;
		public const int INST_COMREGIONS             = 29;
		public const int INST_COMOFFICES             = 30;
		public const int INST_COMPANY                = 31;
		public const int INST_COMPARENT              = 32;
		public const int INST_COMDIVISION            = 33;
		public const int INST_COMREGION              = 34;
		public const int INST_COMOFFICE              = 35;
		public const int INST_ORDERS                 = 36;
		public const int INST_VORDERSLOV             = 37;
		public const int INST_ORDER                  = 38;
		public const int INST_JOBS                   = 39;
		public const int INST_SEARCHES               = 40;
		public const int INST_SEARCH                 = 41;
		public const int INST_AREACODE               = 42;
		public const int INST_EDUCATION              = 43;
		public const int INST_DFLTKWUSAGE            = 44;
		public const int INST_DFLTPERDATA            = 45;
		public const int INST_DFLTPLACETERMDATA      = 46;
		public const int INST_DFLTCOMDATA            = 47;
		public const int INST_DFLTORDDATA            = 48;
		public const int INST_DFLTSYSSETTINGS        = 49;
		public const int INST_KW                     = 50;
		public const int INST_RESTEXT                = 51;
		public const int INST_STOPDICT               = 52;
		public const int INST_PLCLISTPER             = 53;
		public const int INST_PLCLISTCOM             = 54;
		public const int INST_PLCLISTORD             = 55;
		public const int INST_USER                   = 56;
		public const int INST_IMPFILES               = 57;
		public const int INST_IMPFILE                = 58;
		public const int INST_REPORT                 = 59;
		public const int INST_DFLTCOLOR              = 60;
		public const int INST_JCCONFIG               = 61;
		public const int INST_QBEORDER               = 62;
		public const int INST_QBECOMPANY             = 63;
		public const int INST_QBEPERSON              = 64;
		public const int INST_RPTCONFIG              = 65;
		public const int INST_SL_ORDERS              = 66;
		public const int INST_DFLTCANDMERGE          = 67;
		public const int INST_DFLTWINRUN             = 68;
		public const int INST_DFLTWRNFILESTORE       = 69;
		public const int INST_DFLTRPTTITLES          = 70;
		public const int INST_ACTCODES               = 71;
		public const int INST_ACTIVITIES             = 72;
		public const int INST_PLCLISTACT             = 73;
		public const int INST_COMLISTACT             = 74;
		public const int INST_ORDLISTACT             = 75;
		public const int INST_ACTSTD                 = 76;
		public const int INST_SL_ACTIVITY            = 77;
		public const int INST_COSTCAT                = 78;
		public const int INST_COUNTRY                = 79;
		public const int INST_COUNTRYBIO             = 80;
		public const int INST_RACECODE               = 81;
		public const int INST_MARITALSTATUS          = 82;
		public const int INST_EEOCODE                = 83;
		public const int INST_EEOGROUP               = 84;
		public const int INST_EEOCAT                 = 85;
		public const int INST_PERTYPE                = 86;
		public const int INST_PERCLASS               = 87;
		public const int INST_EMPLOYEES              = 88;
		public const int INST_CONTACTS               = 89;
		public const int INST_EMPLOYEE               = 90;
		public const int INST_EMPLOYEESLOV           = 91;
		public const int INST_CONTACT                = 92;
		public const int INST_EMPLOYEECFG            = 93;
		public const int INST_CONTACTCFG             = 94;
		public const int INST_ORDTYPE                = 95;
		public const int INST_ORDCLASS               = 96;
		public const int INST_MAJOR                  = 97;
		public const int INST_DEGLVL                 = 98;
		public const int INST_ACTLIST                = 99;
		public const int INST_ACTLISTMT              = 100;
		public const int INST_DFLTPHONE              = 101;
		public const int INST_UDFCONTROL             = 102;
		public const int INST_UDFDATA                = 103;
		public const int INST_UDFLOVTABLES           = 104;
		public const int INST_PAYTYPE                = 105;
		public const int INST_CITIZENSHIP            = 106;
		public const int INST_PERKEYDICT             = 107;
		public const int INST_PHONES                 = 108;
		public const int INST_WSJCATEGORY            = 109;
		public const int INST_WSJLOCATION            = 110;
		public const int INST_WSJCBBILLINFO          = 111;
		public const int INST_WSJCBFLOVTABLES        = 112;
		public const int INST_DATABASEMASTER         = 113;
		public const int INST_SAVEDQUERIES           = 114;
		public const int INST_PAYPERIOD              = 115;
		public const int INST_BOCLASS                = 116;
		public const int INST_JOBCOST                = 117;
		public const int INST_ORDBILLINFO            = 118;
		public const int INST_SAVEDLISTMASTER        = 119;
		public const int INST_SAVEDLISTLINKS         = 120;
		/// <summary>
		/// A new layout code continues from 122. Reusing a number would give two layouts the same
		/// key.
		/// </summary>
		public const int INST_EMAILADDRESSES         = 121;

		/// <summary>
		/// The private constructor keeps the class from being instantiated, so it is used only
		/// through its constants.
		/// </summary>
		private WSInst() {}	// A non-instantiable class.
	}
	#endregion // class WSInst

	#region ------------------------ class EmailTypes ---------------------------
	/// <summary>
	/// A non-instantiable class for just holding global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class EmailTypes
	{
		/// <summary>
		/// AnyAllTypes is -1, so it never collides with the type values 0 and 1.
		/// </summary>
		public const int AnyAllTypes = -1;	// Constants for table values and label values.
		/// <summary>
		/// Here Primary is 0 and Standard is 1, the reverse of PhoneNumberTypes, where Standard is
		/// 0. The two sets of numbers must not be mixed.
		/// </summary>
		public const int Primary = 0;
		public const int Standard = 1;

		public const string AnyAllTypesLabel = "Any/All Type";	// Constants for labels.
		public const string StandardLabel = "Standard";
		public const string PrimaryEmailLabel = "Primary";

		private EmailTypes() {}	// A non-instantiable class.

		/// <summary>
		/// Type.Work equals Standard (1), so (int)Type.Work is a code that EmailTypeToLabel reports
		/// as "Standard".
		/// </summary>
		public enum Type { Work = Standard }
		public enum BulkEmailRestrict { None = 0 }

		/// <summary>
		/// Given an e-mail address type code, returns a type label.
		/// </summary>
		/// <param name="TypeCodeToTranslate">One of the EmailTypes constant int values</param>
		/// <returns>A string containing an e-mail address type label or an empty string if
		/// the e-mail address type code cannot be recognized.</returns>
		public static string EmailTypeToLabel( int TypeCodeToTranslate )
		{
			// Any code other than -1, 0 or 1 yields an empty string.
			switch( TypeCodeToTranslate )
			{
				case AnyAllTypes:	return AnyAllTypesLabel;
				case Standard:		return StandardLabel;
				case Primary:		return PrimaryEmailLabel;
			}

			return string.Empty;
		}
	}
	#endregion // class EmailTypes

	#region ------------------------ class PhoneNumberTypes ---------------------------
	/// <summary>
	/// A non-instantiable class for just holding global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class PhoneNumberTypes
	{
		/// <summary>
		/// As with EmailTypes, -1 stands for any or all types and lies below every real type value.
		/// </summary>
		public const int AnyAllTypes = -1;	// Constants for table values and label values.
		public const int Standard = 0;
		public const int PrimaryFax = 1;
		public const int PrimaryVoice = 2;

		public const string AnyAllTypesLabel = "Any/All Type";	// Constants for labels.
		public const string StandardLabel = "Standard";
		public const string PrimaryFaxLabel = "Primary Fax";
		public const string PrimaryVoiceLabel = "Primary Voice";

		private PhoneNumberTypes() {}	// A non-instantiable class.

		/// <summary>
		/// Voice equals PrimaryVoice (2), so PhoneNumberTypeToLabel((int)PhoneNumberType.Voice)
		/// returns "Primary Voice".
		/// </summary>
		public enum PhoneNumberType { Voice = PrimaryVoice }

		/// <summary>
		/// Given a phone number type code, returns a phone number type label.
		/// </summary>
		/// <param name="TypeCodeToTranslate">One of the PhoneNumberTypes constant int values</param>
		/// <returns>A string containing a phone number type label or an empty string if
		/// the phone number type code cannot be recognized.</returns>
		public static string PhoneNumberTypeToLabel( int TypeCodeToTranslate )
		{
			// Any code outside -1 to 2 yields an empty string.
			switch( TypeCodeToTranslate )
			{
				case AnyAllTypes:		  return AnyAllTypesLabel;
				case Standard:			  return StandardLabel;
				case PrimaryFax:		  return PrimaryFaxLabel;
				case PrimaryVoice:		  return PrimaryVoiceLabel;
			}

			return string.Empty;
		}
	}
	#endregion // class PhoneNumberTypes

	#region ------------------------ class ActUserLinkTypes ---------------------------
	/// <summary>
	/// A class for just holding global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class ActUserLinkTypes
	{
		public const int Included = 0;	// Should an activity code subscribe for normal activity log inclusion.
		public const int AAKNotify = 1;	// Should an activity code subscribe for Auto. Activity Code notification.
		public const int UserNotify = 2;	// Should an activity code subscribe for regular notification.
		public const int Acknowledge = 3;	// Should an activity code subscribe for Acknowledge notification.
	}
	#endregion // class ActUserLinkTypes

	#region ------------------------ class WSTimeUnitLabels ---------------------------
	/// <summary>
	/// A class for just holding global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class WSTimeUnitLabels
	{
		public const string Minutes = "Minutes";
		public const string Days = "Days";
		public const string Hours = "Hours";
		public const string Weeks = "Weeks";
		public const string Months = "Months";
		public const string Years = "Years";
	}
	#endregion // class WSTimeUnitLabels

	#region ------------------------ class ActLogTypes ---------------------------
	/// <summary>
	/// A class for just holding global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class ActLogTypes
	{
		public const int UserCreated		= 0; // Constants describing the type of automatic activity log entry.
		public const int AAKCreated			= 1;
	}
	#endregion // class ActLogTypes

	#region ------------------------ class ActSyncStat ---------------------------
	/// <summary>
	/// A class for just holding global constants related to synchronization
	/// status of a table of activities.
	/// </summary>
	public sealed class ActSyncStat
	{
		/// <summary>
		/// NotSyncd is 0, so an int left at its default value reads as not synchronized. The other
		/// two values record which side the activity came from.
		/// </summary>
		public const int NotSyncd = 0;
		public const int SyncdFromOL = 1;
		public const int SyncdFromWS = 2;
	}
	#endregion // class ActSyncStat

	#region ------------------------ class CrudTypes ---------------------------
	/// <summary>
	/// A class for just holding global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class CrudTypes
	{
		/// <summary>
		/// These are distinct codes from 0 to 5. nDelete is 5 and nReport sits between nUpdate and
		/// nNewRow, so compare by name rather than by numeric range.
		/// </summary>
		public const int nSelect     = 0;
		public const int nInsert     = 1;
		public const int nUpdate     = 2;
		public const int nReport     = 3;
		public const int nNewRow     = 4;
		public const int nDelete     = 5;
	}
	#endregion // class CrudTypes

	#region ------------------------ class AAKConstants ---------------------------
	/// <summary>
	/// A class for just holding global constants
	/// and simple enumerations.
	/// </summary>
	public sealed class AAKConstants
	{
		/// <summary>
		/// NextContact is -1 and lies outside the 0 to 27 range counted by AAKConstantCount. A loop
		/// from 0 up to AAKConstantCount never visits it.
		/// </summary>
		public const int NextContact = -1;
		/// <summary>
		/// These numbers are the AAKNUM keys that GetEnabledAAKActivityCode looks up in DFLTAAK.
		/// Renumbering one changes which row is read.
		/// </summary>
		public const int CreatePerson = 0;			// A person entity is first created within the system.
		public const int CreateCompany = 1;			// A company entity is first created within the system.
		public const int CreateOrder = 2;			// An order entity is first created within the system.
		public const int DeletePerson = 3;			// A person entity is deleted within the system.
		public const int DeleteCompany = 4;			// A company entity is deleted within the system.
		public const int DeleteOrder = 5;			// An order entity is deleted within the system.
		public const int OrderClose = 6;			// An order is marked as closed within the system.
		public const int FaxSent = 7;				// An entity has been the recipient of a fax sent from within the system.
		public const int EmailSent = 8;				// An entity has been the recipient of an e-mail message sent from within the system.
		public const int PhoneIn = 9;				// Phone call from an entity is placed within the system.
		public const int PhoneOut = 10;				// Phone call to an entity is placed within the system.
		public const int ReportPrint = 11;			// A datasheet, billing info, order/closing format or custom report print occurs within the system.
		public const int MailMerge = 12;			// A mail merge or phone merge occurs within the system.
		public const int NewResume = 13;			// A resume text and/or file attachments are replaced within the system.
		public const int AddResume = 14;			// A resume text and/or file attachments are appended within the system.
		public const int Reindex = 15;				// Documents are re-indexed within the system.
		public const int ResumeSubmit = 16;			// A resume is submitted within the system.
		public const int UserLogin = 17;			// A user logs-in to the system.
		public const int UserLogout = 18;			// A user logs out of the system.
		public const int WSJSendGood = 19;			// WSJ sends an order to a good account.
		public const int WSJSendBad = 20;			// WSJ sends an order to a bad account.
		public const int WSJApplReg = 21;			// WSJ receives a new applicant registration.
		public const int EntityMerge = 22;			// Entity merge translated to a physical delete.
		public const int EmailReceived = 23;		// An e-mail message was received from an entity.
		public const int OutlookImport = 24;		// An Outlook contact was imported into WinSearch.
		public const int OutlookSync = 25;			// An Outlook contact was synchronized with a WinSearch person.
		public const int OutlookEmailSent = 26;		// An e-mail message was sent to or from an Outlook person.
		public const int OutlookEmailRecvd = 27;	// An e-mail message was sent/received to/from an Outlook person.
		/// <summary>
		/// AAKConstantCount is OutlookEmailRecvd + 1, that is 27 + 1 = 28. Adding a constant after
		/// OutlookEmailRecvd means raising this count as well.
		/// </summary>
		public const int AAKConstantCount = 28;		// Number of automatic activity code constants.
	}
	#endregion // class AAKConstants

	#region ------------------------ class WSSqlErrorCodes ---------------------------
	/// <summary>
	/// This object stores constants representing error codes that can be returned by
	/// the SQL Server DB engine.
	/// </summary>
	public sealed class WSSqlErrorCodes
	{
		/// <summary>
		/// 2601 is the SQL Server error number raised when an insert or update would put a
		/// duplicate key row into a unique index. It is the value to compare against
		/// SqlException.Number.
		/// </summary>
		public const int DuplicateKey = 2601;
	}
	#endregion // class WSSqlErrorCodes

	#region ------------------------ class OutlookPhoneNumberMappingType ---------------------------
	/// <summary>
	/// This object stores constants representing different mapping types that can
	/// be used to resolve multiple WinSearch telephone numbers when synchronizing
	/// a phone number to an Outlook contact.
	/// </summary>
	public sealed class OutlookPhoneNumberMappingType
	{
		/// <summary>
		/// Only 0 through 6 are defined. ByOutlookPriority is 0, so an int left at its default
		/// selects it.
		/// </summary>
		public const int ByOutlookPriority = 0;
		public const int ByGoodLinkPriority = 1;
		public const int ByActiveSyncPriority = 2;
		public const int ByBlackBerryPriority = 3;
		public const int ByPalmOSPriority = 4;
		public const int ByWindowsMobilePriority = 5;
		public const int ByOtherIndexesPriority = 6;
	}
	#endregion // class OutlookPhoneNumberMappingTypes
}
