using System;
using System.Runtime.InteropServices;

namespace SytaNex
{
	#region AddPersons SourceCode

	/// <summary>
	/// AddPersons sourceCode parameters
	/// </summary>
	public struct AddPersonsSourceCodes
	{
		/// <summary>
		/// These values are passed in AddPersonsOptions.SourceCode. Const values are copied into
		/// the code that uses them, so changing a number also requires rebuilding its callers.
		/// </summary>
		public const int WSMain = 1;
		public const int WSResume = 2;
		public const int WSProcessor = 3;
		public const int WSWord = 4;
		public const int WSOutlook = 5;
		public const int WSBatch = 6;
	}
	#endregion

    #region AddPersons DupAction
    /// <summary>
    /// AddPersons DupAction parameters
    /// </summary>
    public struct DupCheckOptions
    {
        /// <summary>
        /// Silent mode checks for dups without asking, and if a dup occurs, Add Person
        /// will fail.
        /// </summary>
        public const int Silent = 0;
        /// <summary>
        /// This option is dups treated like the Add Person dialog with ALL options and doc option will show
        /// </summary>
        public const int DialogWithDocOptions = 1;
        /// <summary>
        /// This parameter adds the candidate or contact with no checking performed for dups.
        /// </summary>
        public const int Insert = 2;

        /// <summary>
        /// This option is dups treated like the Add Person dialog with ALL options except doc option will show
        /// </summary>
        public const int DialogWithoutDocOptions = 3;

        /// <summary>
        /// This options is dups treated like the Add Person lookup dialog with all options and doc options will show
        /// </summary>
        public const int DialogLookupWithDocOptions = 4;

        /// <summary>
        /// This options is dups treated like the Add Person lookup dialog with all options except doc options will show
        /// </summary>
        public const int DialogLookupWithoutDocOptions = 5;

    }
    #endregion

    #region  AddPersons AddPersonsOptions

    /// <summary>
    /// AddPersons AddPersonsOptions parameters
    /// </summary>
    public struct AddPersonsOptions
    {
        /// <summary>
        /// Staff Rep address primary key
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string StaffRep;
        /// <summary>
        /// Person Category Code
        /// </summary>
        public int Category;
        /// <summary>
        /// Candidate Status Code
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 61)]
        public string Status;
        /// <summary>
        /// Person Type Code
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string Type;
        /// <summary>
        /// Person Class Code
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string Class;
        /// <summary>
        /// Person's source primary key, name, or value
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 121)]
        public string Source;
        /// <summary>
        /// What to do when a duplicate candidate or contact is detected
        /// see <see cref="DupCheckOptions">DupCheckOptions</see>
        /// </summary>
        public int DupAction;
        /// <summary>
        /// Where the add person function is being call from
        /// see <see cref="AddPersonsSourceCodes">AddPersonsSourceCodes</see>
        /// </summary>
        public int SourceCode;
    }
    #endregion

    #region Email Structure

    /// <summary>
    /// Email structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct NameAddr
	{
		/// <summary>
		/// Honorific title (ex. 'Dr', 'Mrs', etc.)
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
		public string Honorific;
		/// <summary>
		/// First name
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
		public string First;
		/// <summary>
		/// Middle name or initial
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
		public string Middle;
		/// <summary>
		/// Last Name
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
		public string Last;
		/// <summary>
		/// Street address line 1
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=250)]
		public string Addr1;
		/// <summary>
		/// Street address line 2
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=250)]
		public string Addr2;
		/// <summary>
		/// City
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=60)]
		public string City;
		/// <summary>
		/// State
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
		public string State;
		/// <summary>
		/// Zip or postal code
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=20)]
		public string Zip;
        /// <summary>
        /// Email address
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 254)]
        public string Email;
	}
	#endregion

	#region WS Resume Text Structure

	/// <summary>
	/// WS Resume Text Structure
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	public struct WSResTextStruct
	{
		/// <summary>
		/// Field order and types set the native memory layout, so adding, removing or reordering
		/// fields shifts every later offset.
		/// </summary>
		public int nPtrType;
		/// <summary>
		/// IntPtr is 4 bytes in a 32-bit process and 8 bytes in a 64-bit one, so the struct's size
		/// and the offsets of every later field differ between the two.
		/// </summary>
		public IntPtr pPtr;
		public int nID;
		public int nSrcCode;
		public int nIsPrimary;
		/// <summary>
		/// A ByValTStr buffer holds SizeConst characters including the terminating null, so 31
		/// leaves room for 30 characters and longer values are cut off when marshaled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string sCreatedBy;
		/// <summary>
		/// 251 characters including the null leaves 250 usable characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 251)]
		public string sFileName;
		/// <summary>
		/// 65 characters including the null leaves 64 usable characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
		public string sDesc;
		public int nReplicID;

	}
	#endregion

	#region Outlook Structure

	/// <summary>
	/// WSGetOutlookInfo Import Structure
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	public struct ImpDoc
	{
		/// <summary>
		/// Field order and types set the native memory layout, so adding, removing or reordering
		/// fields shifts every later offset.
		/// </summary>
		public int hWndParent;
		public int nEntID;
		public int nReplicID;
		public int nIsPrimary;
		/// <summary>
		/// Full path and name of source file
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=261)]
		public string SourceNameAndPath;
		/// <summary>
		/// Full path and name of imported file
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=261)]
		public string ImportedNameAndPath;
		/// <summary>
		/// Document description
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
		public string Desc;
		/// <summary>
		/// Type of entity (PER, REF, CON, INT)
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=10)]
		public string EntType;
		public int nAddWSResume;
		public int nProcessKW;
		/// <summary>
		/// A bool field marshals by default as a 4-byte Win32 BOOL, so any nonzero value read back
		/// counts as true.
		/// </summary>
		public bool bIncludeFNInDesc;
	}
	#endregion

} // end namespace SytaNex
