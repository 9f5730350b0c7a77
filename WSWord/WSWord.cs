using System;
using System.Runtime.InteropServices;

namespace WSWord
{
    /// <summary>
    /// Static entry points that each forward one call to SytaNex.WSProcWrapper; every method
    /// catches any exception, hands it to SytaNex.WSErrLog.ExceptionHandler and returns -1L instead
    /// of rethrowing, so callers must check for -1 rather than catch.
    /// </summary>
    public class WSWord
    {
        public WSWord()
        {
        }

        #region Public interface WSWord
        /// <summary>LOGOWIZDATA is data structure to support setting-up of banner Logo images shown in the
        /// Billing form/document
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
        public struct LOGOWIZDATA {

            /// <summary>
            /// Sequential ANSI layout means fields marshal in declaration order, so inserting or
            /// reordering fields changes the unmanaged layout the struct must match.
            /// </summary>
            public int nLocX;						//  Location to show the logo
            public int nLocY;
            public int nLogoPrivate;				//  show this logo only
            public int nFirstPageOnly;			//  only first page show == 1, else show all == 0
            public int nHorizAdjust;				//  image shifted horizontally from top left
            public int nVertAdjust;				//  image shifted vertically from top left

            public int nReplicID;				//  unique identifier for logo image

                                    //  --logo received flags
            public int nExistingLogo;			//  existing logo received:  no changes here
            public int nReImportLogo;			//  re-import following logo from following file import file
            public int nDeleteLogo;				//  delete this logo record

            public int nShowPositionDlg;			//  Show positioning logo dialog

            /// <summary>
            /// ByValTStr keeps room for a terminating null inside SizeConst, so 21 holds at most 20
            /// characters; longer text is truncated.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=21)]
             public string szImageDesc;       //  character limit 20
            /// <summary>
            /// SizeConst 31 allows at most 30 characters plus the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=31)]
	         public string szStaff_Rep;			//  who reps this person
             /// <summary>
             /// SizeConst 261 allows a path of at most 260 characters plus the terminator.
             /// </summary>
             [MarshalAs(UnmanagedType.ByValTStr, SizeConst=261)]
             public string szImportFile;
        }

        /// <summary>
        /// nAction and bShowForm are passed by ref, so values the wrapper writes flow back to the
        /// caller; on an exception the result is -1L and those values may not have been set.
        /// </summary>
        public static long WSProcessDoc(string sDocName, ref int nAction, ref bool bShowForm,
            int nDupCheckOptions)
        {
            try {
                    return SytaNex.WSProcWrapper.ProcessDoc(sDocName, ref nAction, ref bShowForm, nDupCheckOptions);
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                // The exception is logged but not rethrown; -1L is the failure result.
                return -1L;
            }
        }
#endregion

        public static long WSShowAboutBox()
        {
            try {
                    // The Word window handle becomes the about box's owner; if that lookup fails,
                    // its -1L result is cast to IntPtr and passed on rather than stopping here.
                    SytaNex.WSProcWrapper.WSAboutBox( (IntPtr) WSGetMSWordHandle(),"WinSearch & WSWord Add-In Information",
                    "WinSearch/WSWord Word Add-In\nVersion " + Connect.WSWordSCVersion);
                    // The about box yields no value of its own, so 1L stands for success.
                    return 1L;
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                return -1L;
            }
        }
        public static long WSUpdateAddressInfo(string sDocFullName)
        {
            try {
                return SytaNex.WSProcWrapper.UpdateAddressInfo(sDocFullName);
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                return -1L;
            }
        }

        public static long WSLookupRecsForProcess(string sDocFullName)
        {
            try {
                    return SytaNex.WSProcWrapper.LookupRecsForProcess(sDocFullName);
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                return -1L;
            }
        }

        public static long WSDuplicateDocument(string sDocFullName)
        {
            try {
                return SytaNex.WSProcWrapper.DuplicateDocument(sDocFullName);
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                return -1L;
            }
        }

        public static long WSShowProcessOptions()
        {
            try {
                    return SytaNex.WSProcWrapper.ShowProcessOptions();
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                return -1L;
            }
        }

        public static long WSGetWSMainHandle()
        {
            try {
                    return SytaNex.WSProcWrapper.GetWSMainHandle();
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                return -1L;
            }
        }

        /// <summary>
        /// The handle comes back as a long, so a failure shows up as -1L in the same type.
        /// </summary>
        public static long WSGetMSWordHandle()
        {
            try {
                    return SytaNex.WSProcWrapper.GetMSWordHandle();
            }
            catch(Exception q) {
                SytaNex.WSErrLog.ExceptionHandler(q);
                return -1L;
            }
        }
    }

}
