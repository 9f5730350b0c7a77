using System.Data.SqlClient;

namespace SytaNex
{
	/// <summary>
	/// Summary description for WSLovClasses.
	/// </summary>
	public sealed class WSLovClasses
	{
		/// <summary>
		/// Private constructor because we only need one instance of the global lov
		/// container object (or lov array).
		/// </summary>
		private WSLovClasses() {}


		/// <summary>
		/// CLASS:      cLovBaseClass
		/// PURPOSE:    This the "base object" for all of the lov's to be stored as
		///             run-time calculated objects.  This is similar to a "visual base
		///             class" object in that it has no visual aspects itself, it is
		///             simply an "ancestor".  This base type allows for all of the child
		///             "class" objects to be of this type "cLovBaseClass", and as such,
		///             it can be used to declare an array which will contain the global
		///             lov's.  So we can literally calculate at run time the actual
		///             "different" lov type container objects needed for the running
		///             program.  (A program may not for instance need a particular
		///             lov type container object, if it's container is not needed then
		///             it is never instanced, thus saving memory.)  In addition,  WinSearch
		///             Software Packages could be sparse, in that perhaps not all lov
		///             tables would exist in a database.  This type of run-time calculation
		///             of lov type container objects would solve this problem.
		/// </summary>
		public class cLovBaseClass
		{
            #region cLovBaseClass instance variables
            /// <summary>
            /// IsInitialized and LastSqlConnString together record that the arrays hold the rows
            /// read over that connection.
            /// </summary>
            private bool IsInitialized = false;
			private string LastSqlConnString = null;

			protected int		Count			= 0;
			protected string[]	values			= null;
			protected string[]	descriptions	= null;

			protected string dbtablename = null;
			protected string selectstmt  = null;

			protected cLovBaseClass(){}
			#endregion
			#region cLovBaseClass Properties
			public int Length
			{
				get
				{
					// Length is 0 when nobody is logged in or the load failed.
					LoadThisLOVTable();
					return Count;
				}
			}
			public string this[int lovIndex]
			{ 
				get
				{
					// A negative index returns null before any database access.
					if (lovIndex < 0)
						return null;

					LoadThisLOVTable();
					if (Count <= 0)
						return null;

					if (lovIndex >= Count)
						return null;

					return values[lovIndex];
				}
			}

            public int this[string lovValue]
            {
				get
				{
					if (lovValue == null || lovValue == string.Empty)
						return -1;

					LoadThisLOVTable();
					if (Count <= 0)
						return -1;

					// This is an exact, case-sensitive match. With duplicate values the first
					// index wins.
					for (int i = 0; i < Count; i++)
					{
						if (lovValue == values[i])
						{
							return i;
						}
					}
					return -1;
				}
            }

            #endregion
           
            #region cLovBaseClass Privates
           
            private void Clear()
            {
                this.Count = 0;
                this.IsInitialized = false;
                this.LastSqlConnString = null;
                if (this.values != null)
                    values = null;
                if (this.descriptions != null)
                    descriptions = null;
            }

			// use of WSLoginInfo here is tied to email producing application
			// not really appropriate to use WSLovClasses alone !!!!
			private static WSLoginInfo LoginInfo = new WSLoginInfo();

			
			/// <summary>
			/// This runs on every indexer and Length access. It re-reads the login from WSSec.dll
			/// each time, but queries the database only when nothing is loaded or the connection
			/// string has changed.
			/// </summary>
			private void LoadThisLOVTable()
			{
				// If login info not initialized, we have to clear the table and return...
				if( ! LoginInfo.InitializeFromWSSecDLL() )
				{
					// Count becomes 0, so the indexers return null and -1 until someone logs in.
					this.Clear();
					return;
				}
			
				// -----------------------------------------------
				// Assert: LoginInfo instance is properly initialized ...
				//         We should be able to build a valid sql connection string...
				//         (We should not have any logged in situation with bad security
				//          credentials, like null username, null password, etc...)
				string NewSqlConnString = LoginInfo.ToString();
				// The connection string includes the password, so a password change also forces a
				// reload.
				if( NewSqlConnString != LastSqlConnString && IsInitialized )
				{
					// credentials changed, reload the table from the new connection...
					Clear();
				}

				if ( !IsInitialized )
				{
					Count = WSLovFuncs.InitializeLovTable( NewSqlConnString, dbtablename,
						selectstmt, ref values, ref descriptions );
					// A result of 0 (an empty table or unexpected column types) still counts as
					// loaded and is not retried until the login changes. A result of -1 means the
					// load threw, and Clear makes the next access try again.
					if (Count >= 0)
					{
						LastSqlConnString = NewSqlConnString;
						this.IsInitialized = true;
					}
					else
						Clear();
				}
			}
            #endregion
        }
		

		// ---------------
		// CLASS:  cAppStat
		// ---------------
		public class cAppStat : cLovBaseClass
		{
			public cAppStat()
			{
				this.dbtablename = "APPSTAT";
				this.selectstmt  = "SELECT VAL, VAL_DESC FROM APPSTAT ORDER BY VAL";
			}
		}

        // ---------------
        // CLASS:  cActCode
        // ---------------
        public class cActCode : cLovBaseClass
		{
			public cActCode()
			{
				this.dbtablename = "ACTCODES";
				this.selectstmt  = "SELECT VAL, VAL_DESC FROM ACTCODES ORDER BY VAL";
			}
		}


		// -------------------
		// CLASS:  cHonorLovList
		// -------------------
		public class cHonorLovList : cLovBaseClass
		{
			public cHonorLovList()
			{
				this.dbtablename = "HONORIFICS";
				// The select has one column, so the load never assigns descriptions for this list.
				this.selectstmt  = "SELECT DISTINCT VAL FROM HONORIFICS ORDER BY VAL";
			}
		}


		// -------------------
		// CLASS:  cHonorParseList
		// -------------------
		public class cHonorParseList : cLovBaseClass
		{
			public cHonorParseList()
			{
				this.dbtablename = "HONORIFICS";
				this.selectstmt  = "SELECT VAL, UPPER(VAL_DESC) FROM HONORIFICS ORDER BY VAL, VAL_DESC";
			}

			private new string this[int index] { get { return string.Empty; } }
			public string ProperCaseHonorifics( int index )
			{
				// Length loads the table first, so the bound is the count of the current load.
				if( index >= 0 && index < Length )
				{
					return this.values[index];
				}
				else
					return null;
			}

			public string UpperCaseTestHonorifics( int index )
			{
				if( index >= 0 && index < Length )
				{
					// descriptions holds the UPPER(VAL_DESC) column of the select.
					return this.descriptions[index];
				}
				else
					return null;
			}
		}
	}
}
