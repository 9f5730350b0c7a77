using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace SytaNex
{
	/// <summary>
	/// Summary description for WSLovFuncs.
	/// </summary>
	public sealed class WSLovFuncs
	{
		private WSLovFuncs() {}


		// ---------------------------------------
		// Public:	InitializeLovTable
		// NOTE:	This should kind of get "pigeon holed" somewhere...
		//			however, this doesn't work very well in that this type of
		//			generalized function, doesn't necessarily fit in the references
		//			of SqlHelper, or WSMisc (though I think it should be in there..)
		//			because it references cLOV & cLOVExchange, aka "WSLovClasses", which
		//			in turn references WSLoginInfo, which is specifically for MAPI...
		// NOTE:	If you pass a destination array of nulls (an array of reference
		//			points with no target objects, then this function populates the
		//			array with target objects.  However, once these arrays are populated,
		//			you can use them for something else in that they go through no
		//			further processing once initialized.
		// ---------------------------------------
		public static int InitializeLovTable(
			string ConnString,
			string DBTableName,
			string SelectStmt,
			ref string[] ValArray,
			ref string[] DescArray )
		{
			SqlDataReader dr = null;

			try
			{
				// Returns the number of rows stored. It returns 0 for an empty table or a select
				// that is not one or two varchar columns, and -1 after any exception. The name is
				// bracket-quoted with ']' doubled, so "A]B" becomes [A]]B].
				string s = "SELECT COUNT(*) FROM [" + DBTableName.Replace("]", "]]") + "]";
				// The whole table's row count sizes the arrays, so a DISTINCT or filtered select
				// may fill fewer slots.
				int TblRowCount = (int)SqlHelper.ExecuteScalar(ConnString,
					CommandType.Text, s);
				if (TblRowCount == 0)
					return 0;

				dr = SqlHelper.ExecuteReader(ConnString,
					CommandType.Text, SelectStmt);
				if (dr.FieldCount == 1)
				{
					// Only varchar qualifies. Any other column type makes the result 0 and leaves
					// the arrays as passed.
					if (dr.GetDataTypeName(0) != "varchar")
						return 0;
					ValArray = new string[TblRowCount];
				}
				else if (dr.FieldCount == 2)
				{
					if (dr.GetDataTypeName(0) != "varchar")
						return 0;
					if (dr.GetDataTypeName(1) != "varchar")
						return 0;
					ValArray = new string[TblRowCount];
					DescArray = new string[TblRowCount];
				}
				else
					return 0;

				int cnt = 0;
				// The count bound stops an overrun if rows were added between the two queries.
				while ( dr.Read() && cnt < TblRowCount )
				{
					// Rows with a null first column are skipped without using a slot, so the
					// return value can be below the array length and the trailing slots stay null.
					if ( !dr.IsDBNull(0) )
					{
						ValArray[cnt] = dr.GetString(0);
						if( dr.FieldCount >= 2 && ! dr.IsDBNull(1) )
						{
							DescArray[cnt] = dr.GetString(1);
						}
						cnt++;
					}
				}
				return cnt;
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				return -1;
			}
			finally
			{
				// Closes the reader on every path, including the early returns.
				if( dr != null && ! dr.IsClosed )
					dr.Close();
			}			
		}
	}
}
