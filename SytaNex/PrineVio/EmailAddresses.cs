/*
 * Reads, inserts, updates and deletes EMAILADDRESSES rows through the static members here, with
 * one row held in a DBTableStruct. Reading is two steps: InitSqlDataReader opens a reader for one
 * ID and entity type, then the caller advances it and calls GetCurrentDataReaderValues once per
 * row. InsertIntoDatabase and UpdateInDatabase both call EmailAddressExists before writing. After
 * one row is written, each reads WSRID back by REPLICID. The three shared column-name strings fix
 * which columns each statement touches: SELECT uses all three, INSERT uses the insert-only and
 * update-base lists, and UPDATE uses only the update-base list.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using SytaNex;

namespace PrineVio
{
	///	<summary>
	///	Class to map onto and handel the queries to the SQL Server EmailAddresses table.
	///	</summary>
	public class EmailAddresses
	{
		/// <summary>
		/// Every member is static, so the private constructor only stops instances from being
		/// created.
		/// </summary>
		private EmailAddresses()
		{
		}

		#region Email DBTableStruct Structure Attributes

		/// <summary>
		/// Structure to hold one row of EMAILS table.
		/// </summary>
		[Serializable]
		public struct DBTableStruct
		{
			public int ID;
			/// <summary>
			/// UpdateInDatabase and DeleteFromDatabase turn this back into a number with
			/// Convert.ToInt64, so it must hold digits by then. It is refreshed after each
			/// successful insert or update.
			/// </summary>
			public string WSRID;			/// < cast bigint returned as a string (transportable through DataTable)
			public int ReplicID;
			public string EntityType;
			public int EmailType;
			public int BulkEmailRestrict;
			public int IsExcluded;
			public string EmailAddress;
			public string Description;
		}
		#endregion

		#region Email DBTableStruct Structure Support

		/// <summary>
		/// Writes all nine fields as "Name: value, " pairs on one line, with null strings shown as
		/// empty. If formatting fails, it logs the error and throws a new exception carrying
		/// whatever text was built so far. UpdateInDatabase uses it as its error message.
		/// </summary>
		public static string ToDumpString(ref DBTableStruct email)
		{
			StringBuilder msg = new StringBuilder(2048);
			string result;

			try
			{
				msg.AppendFormat("ID: {0}, " +
					"WSRID: {1}, " +
					"ReplicID: {2}, " +
					"EntityType: {3}, " +
					"EmailType: {4}, " +
					"BulkEmailRestrict: {5}, " +
					"IsExcluded: {6}, " +
					"EmailAddress: {7}, " +
					"Description: {8}, ",
					email.ID.ToString(),
					email.WSRID,
					email.ReplicID.ToString(),
					email.EntityType,
					email.EmailType.ToString(),
					email.BulkEmailRestrict.ToString(),
					email.IsExcluded.ToString(),
					email.EmailAddress,
					email.Description);
				result = msg.ToString();
			}
			catch ( Exception ex )
			{
				WSErrLog.ExceptionHandler(ex);
				throw new Exception(msg.ToString());
			}
			return result;
		}

		/// <summary>
		/// Resets the struct before reuse. Note that EmailType and BulkEmailRestrict go to the Work
		/// and None enum values, not to 0.
		/// </summary>
		public static void ClearEmailDBTableStruct(ref DBTableStruct email)
		{
			try
			{
				email.ID = 0;
				email.WSRID = null;
				email.ReplicID = 0;
				email.EntityType = null;
				email.EmailType = (int) EmailTypes.Type.Work;
				email.BulkEmailRestrict = (int) EmailTypes.BulkEmailRestrict.None;
				email.IsExcluded = 0;
				email.EmailAddress = null;	// set to null
				email.Description = null;	// set to null
			}
			catch ( Exception ex )
			{
				WSErrLog.ExceptionHandler(ex);
			}
		}

		#endregion

		#region Email Select From Database

		/// <summary>
		/// SELECT returns WSROWID as a bigint aliased WSRID, and GetCurrentDataReaderValues reads
		/// that alias with GetInt64. UPDATE sets only the update-base columns, so ID, entity type,
		/// REPLICID, type, restriction and exclusion never change after insert.
		/// </summary>
		public static string SelectOnlyColumnNames = "CONVERT(BIGINT, WSROWID) WSRID";
		private static string InsertOnlyColumnNames = "ID,ENTITYTYPE,REPLICID,EMAILTYPE,BULKEMAILRESTRICT,ISEXCLUDED";
		public static string UpdateBaseColumnNames = "EMAILADDRESS,DESCRIPTION";

		/// <summary>
		/// Returns false without querying when id is not positive or entitytype is empty. Any
		/// reader passed in is closed first. When no rows match, the reader is closed and set to
		/// null. On true, the reader sits before the first row, so the caller must call Read before
		/// GetCurrentDataReaderValues. Errors are logged and rethrown.
		/// </summary>
		public static bool InitSqlDataReader(ref SqlDataReader rdr, int id, string entitytype, string connString)
		{
			string selectSql;

			try
			{
				// no results if missing parent id 
				if ( id <= 0 ) return false;
				// no results if missing entity type 
				if ( entitytype == null || entitytype == string.Empty ) return false;

				// Rows come back grouped by EMAILTYPE ascending, and within each type the highest
				// REPLICID comes first.
				selectSql = "SELECT " + SelectOnlyColumnNames + "," + InsertOnlyColumnNames + "," + UpdateBaseColumnNames +
					" FROM EMAILADDRESSES" +
					" WHERE ID = " + id.ToString() +
					" AND ENTITYTYPE = @ENTITYTYPE" + 
					" ORDER BY EMAILTYPE ASC, REPLICID DESC";
				// close if open
				if ( rdr != null ) rdr.Close();
				// open a new reader
				rdr = SqlHelper.ExecuteReader(connString, CommandType.Text, selectSql,
					new SqlParameter("@ENTITYTYPE", entitytype));
				if ( rdr.HasRows == false )
				{
					rdr.Close();
					rdr = null;
					return false;
				}
				// if execution gets here it is success
				return true;
			}
			catch ( Exception ex )
			{
				WSErrLog.ExceptionHandler(ex);
				throw ex;
			}
		}

		/// <summary>
		/// Initialize an email Record Structure from the current SqlDataReader position.
		/// </summary>
		/// <param name="rdr">Pointer to the current SqlDataReader Object.</param>
		/// <param name="email">Pointer to the structure to receive the current row values.</param>
		public static void GetCurrentDataReaderValues(ref SqlDataReader rdr, ref DBTableStruct email)
		{
			string fieldName;
			object columnIndex;

			// Builds the shared column-name-to-case table on WSEmail once, on first use. Its keys
			// are upper case to match GetName(i).ToUpper() below.
			if ( WSEmail.HashTableOfColumnNames == null )
			{
				WSEmail.HashTableOfColumnNames = new Hashtable(20, (float) 0.5);

				WSEmail.HashTableOfColumnNames.Add("ID",0);
				WSEmail.HashTableOfColumnNames.Add("WSRID",1);
				WSEmail.HashTableOfColumnNames.Add("REPLICID",2);
				WSEmail.HashTableOfColumnNames.Add("ENTITYTYPE",3);
				WSEmail.HashTableOfColumnNames.Add("EMAILTYPE",4);
				WSEmail.HashTableOfColumnNames.Add("BULKEMAILRESTRICT",5);
				WSEmail.HashTableOfColumnNames.Add("ISEXCLUDED",6);
				WSEmail.HashTableOfColumnNames.Add("EMAILADDRESS",7);
				WSEmail.HashTableOfColumnNames.Add("DESCRIPTION",8);
			}

			try
			{
				//
				// Use the field count to retrieve all of the fields.
				//
				for ( int i = 0; i < rdr.FieldCount; i++ )
				{
					//
					// Verify that the current column (field) is not null.
					//
					if ( rdr.IsDBNull(i) == false )
					{
						// Get the field information.
						fieldName = rdr.GetName(i).ToUpper();
						// Columns missing from the table are skipped, and so are NULL columns.
						// Either way the struct field keeps its earlier value, so clearing the
						// struct first keeps values from a previous row from carrying over.
						columnIndex = WSEmail.HashTableOfColumnNames[fieldName];
						if ( columnIndex == null ) continue;
						switch ( (int) columnIndex )
						{
							case (0):
								// ID and REPLICID are read as decimals and floored before
								// conversion, so the columns must be decimal or numeric types. For
								// example, 42.0 becomes 42.
								email.ID = Convert.ToInt32(Decimal.Floor(rdr.GetDecimal(i)));
								break;
							case (1):
								email.WSRID = rdr.GetInt64(i).ToString() ;
								break;
							case (2):
								email.ReplicID = Convert.ToInt32(Decimal.Floor(rdr.GetDecimal(i)));
								break;
							case (3):
								email.EntityType = rdr.GetString(i);
								break;
							case (4):
								email.EmailType = rdr.GetInt32(i);
								break;
							case (5):
								email.BulkEmailRestrict = rdr.GetInt32(i);
								break;
							case (6):
								email.IsExcluded = rdr.GetInt32(i);
								break;
							case (7):
								email.EmailAddress = rdr.GetString(i);
								break;
							case (8):
								email.Description = rdr.GetString(i);
								break;
						}
					}
				}
			}
			catch ( Exception ex )
			{
				WSErrLog.ExceptionHandler(ex);
				throw ex;
			}
		}

		#endregion

		#region Email Insert Into, Update In, Or Delete From Database

		/// <summary>
		/// Returns an ErrorCode value. A negative duplicate count gives a generic failure. A
		/// nonzero count is logged and returns PRIMARY_KEY_VIOLATION before any connection is
		/// opened.
		/// </summary>
		public static int InsertIntoDatabase(ref DBTableStruct email, string connString)
		{
			SqlConnection conn = null;
			SqlCommand cmd = new SqlCommand();
			
			int duplicateCount;
			string column;
			string[] columnNames;
			StringBuilder paramNames;
			StringBuilder paramValues;
			object objValue = null;
			int rowsProcessed;
			int result;

			try
			{
				duplicateCount = EmailAddressExists(connString, email.ID.ToString(), email.EntityType, email.EmailAddress);
				if ( duplicateCount < 0 ) return (int) ErrorCode.GENERIC_SERVER_SIDE_FAILURE;
				if ( duplicateCount != 0 )
				{
					// duplicate email address not inserted 
					WSErrLog.WriteMsgToLogFile("Duplicate email address not inserted for " + 
						WSEntityTypes.EntityTypeToLabel(email.EntityType) + 
						" ID: " + email.ID.ToString() + 
						";  Email: " + email.EmailAddress + 
						"; Desc: " + email.Description + 
						"; Type: " + EmailTypes.EmailTypeToLabel(email.EmailType));
					return (int) ErrorCode.PRIMARY_KEY_VIOLATION;
				}

				// Splits the combined list into eight names, matches each to its struct field, and
				// hands name and value to AppendParamToSqlInsertCommand, which extends paramNames,
				// paramValues and cmd.
				column = InsertOnlyColumnNames + "," + UpdateBaseColumnNames;
				columnNames = column.Split(',');
				paramNames = new StringBuilder(256);
				paramValues = new StringBuilder(256);

				// setup the database command channel
				WSSqlFuncs.OpenNamedSqlServerConnection(ref conn, connString);
				foreach ( string columnName in columnNames )
				{
					objValue = null;
					//
					// Add the field information.
					//
					switch (columnName)
					{
						case "ID":
							objValue = email.ID;
							break;
						case "REPLICID":
							objValue = email.ReplicID;
							break;
						case "ENTITYTYPE":
							objValue = email.EntityType;
							break;
						case "EMAILTYPE":
							objValue = email.EmailType;
							break;
						case "BULKEMAILRESTRICT":
							objValue = email.BulkEmailRestrict;
							break;
						case "ISEXCLUDED":
							objValue = email.IsExcluded;
							break;
						case "EMAILADDRESS":
							objValue = email.EmailAddress; 
							break;
						case "DESCRIPTION":
							objValue = email.Description;
							break;
					}
					WSSqlFuncs.AppendParamToSqlInsertCommand(ref cmd, ref paramNames, ref paramValues, columnName, objValue);
				}
				cmd.CommandText = "INSERT INTO EMAILADDRESSES(" + paramNames.ToString() +
					") VALUES(" + paramValues.ToString() + ")";
				cmd.Connection = conn;
				rowsProcessed = cmd.ExecuteNonQuery();
				if (rowsProcessed != 1)
				{
					result = (int) ErrorCode.GENERIC_SERVER_SIDE_FAILURE;
				}
				else
				{
					// Runs only when exactly one row was inserted. It gives the caller's struct
					// the row id the server assigned, looked up by REPLICID; ExecuteScalar returns
					// the first column of the first matching row.
					cmd.CommandText = "SELECT CONVERT(BIGINT, WSROWID) WSRID FROM EMAILADDRESSES WHERE REPLICID = " +
						email.ReplicID.ToString();
					email.WSRID = cmd.ExecuteScalar().ToString();
					result = (int) ErrorCode.SUCCESS;
				}
			}
			catch (Exception ex)
			{
				// Duplicate-key errors raised by the database become PRIMARY_KEY_VIOLATION without
				// being logged. All other errors are logged and become a generic failure.
				if (WSSqlFuncs.IsDuplicateKeyError(ex))
				{
					result = (int) ErrorCode.PRIMARY_KEY_VIOLATION;
				}
				else
				{
					WSErrLog.ExceptionHandler(ex);
					result = (int) ErrorCode.GENERIC_SERVER_SIDE_FAILURE;
				}
			}
			finally
			{
				// The finally block runs on every exit, including the early duplicate returns
				// where conn was never opened.
				WSSqlFuncs.CloseNamedSqlServerConnection(ref conn);
				conn = null;
				cmd = null;
			}
			return result;
		}

		/// <summary>
		/// If a row with the same address exists, its REPLICID is compared with the struct's. For
		/// example, a struct REPLICID of 17 and a found REPLICID of 17 means the row being edited
		/// is the match, so WSRID is refetched and the update goes ahead. A found REPLICID of 23 is
		/// logged and returns PRIMARY_KEY_VIOLATION.
		/// </summary>
		public static int UpdateInDatabase(ref DBTableStruct email, string connString)
		{
			SqlConnection conn = null;
			SqlCommand cmd = new SqlCommand();
			int duplicateCount;
			string[] columnNames;
			StringBuilder paramNames;
			object objValue = null;
			int rowsProcessed;
			int result;

			try
			{
				duplicateCount = EmailAddressExists(connString, email.ID.ToString(), email.EntityType, email.EmailAddress);
				if ( duplicateCount < 0 ) return (int) ErrorCode.GENERIC_SERVER_SIDE_FAILURE;
				if ( duplicateCount != 0 )
				{
					if ( email.ReplicID == duplicateCount )
					{
						// the version of the duplicate is presumably what was edited 
						// just get the correct WSRID and complete the update
						email.WSRID = WSSqlFuncs.GetWSRowIDAsString(WSTables.TableName((int) WSTables.Table.EMAILS),
							"REPLICID = " + email.ReplicID.ToString(), connString);
						result = (int) ErrorCode.SUCCESS;
					}
					else
					{
						// duplicate email address not updated 
						WSErrLog.WriteMsgToLogFile("Email address update would create a duplicate.  " + 
							"Contact is probably a local Exchange User:\r\n   " + 
							WSEntityTypes.EntityTypeToLabel(email.EntityType) + " ID: " + email.ID.ToString() + 
							";  Email: " + email.EmailAddress + "; Desc: " + email.Description + 
							"; Type: " + EmailTypes.EmailTypeToLabel(email.EmailType) + 
							"; DBReplicID: " + duplicateCount.ToString() + "; OLReplicID: " + email.ReplicID.ToString());
						result = (int) ErrorCode.PRIMARY_KEY_VIOLATION;
						return result;
					}
				}

				// Only EMAILADDRESS and DESCRIPTION are set. The target row is chosen by WSROWID
				// alone, so WSRID must already name the row.
				columnNames = UpdateBaseColumnNames.Split(',');
				paramNames = new StringBuilder(256);

				// setup the database command channel
				WSSqlFuncs.OpenNamedSqlServerConnection(ref conn, connString);

				foreach ( string columnName in columnNames )
				{
					objValue = null;
					//
					// Add the field information.
					//
					switch (columnName)
					{
						case "EMAILADDRESS":
							objValue = email.EmailAddress; 
							break;
						case "DESCRIPTION":
							objValue = email.Description;
							break;
					}
					WSSqlFuncs.AppendParamToSqlUpdateCommand(ref cmd, ref paramNames, columnName, objValue);
				}
				cmd.CommandText = "UPDATE EMAILADDRESSES SET " + paramNames.ToString() +
					" WHERE WSROWID = @WHEREWSROWID";
				cmd.Parameters.Add("@WHEREWSROWID", SqlDbType.BigInt).Value = Convert.ToInt64(email.WSRID);
				cmd.Connection = conn;

				rowsProcessed = cmd.ExecuteNonQuery();
				if (rowsProcessed != 1)
				{
					result = (int) ErrorCode.GENERIC_SERVER_SIDE_FAILURE;
				}
				else
				{
					cmd.CommandText = "SELECT CONVERT(BIGINT, WSROWID) WSRID FROM EMAILADDRESSES WHERE REPLICID = " + email.ReplicID.ToString();
					email.WSRID = cmd.ExecuteScalar().ToString();
					result = (int) ErrorCode.SUCCESS;
				}
			}
			catch ( Exception ex )
			{
				// Unlike insert and delete, which return error codes, this method logs the error
				// and then throws a new exception whose message is the dumped struct, so callers
				// must catch it.
				WSErrLog.ExceptionHandler(ex);
				throw new Exception(ToDumpString(ref email));	// all necessary dumping is internal.
			}
			finally
			{
				WSSqlFuncs.CloseNamedSqlServerConnection(ref conn);
				conn = null;
				cmd = null;
			}
			return result;
		}

		/// <summary>
		/// Both REPLICID and WSROWID must match. They arrive as strings and are converted to
		/// decimal and bigint, and a conversion error lands in the catch as a generic failure.
		/// SUCCESS is returned only when exactly one row is deleted.
		/// </summary>
		public static int DeleteFromDatabase(string replicid, string wsrid, string connString)
		{
			SqlConnection conn = null;
			SqlCommand cmd = new SqlCommand();
			int rowsProcessed;

			try
			{
				WSSqlFuncs.OpenNamedSqlServerConnection(ref conn, connString);
				cmd.CommandText = "DELETE FROM EMAILADDRESSES WHERE REPLICID = @REPLICID" +
					" AND WSROWID = @WSROWID";
				cmd.Parameters.Add("@REPLICID", SqlDbType.Decimal).Value = Convert.ToDecimal(replicid);
				cmd.Parameters.Add("@WSROWID", SqlDbType.BigInt).Value = Convert.ToInt64(wsrid);
				cmd.Connection = conn;
				rowsProcessed = cmd.ExecuteNonQuery();
				if (rowsProcessed != 1)
				{
					return (int) ErrorCode.GENERIC_SERVER_SIDE_FAILURE;
				}
				return (int) ErrorCode.SUCCESS;
			}
			catch (Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return (int) ErrorCode.GENERIC_SERVER_SIDE_FAILURE;
			}
			finally
			{
				WSSqlFuncs.CloseNamedSqlServerConnection(ref conn);
				conn = null;
				cmd = null;
			}
		}

		/// <summary>
		/// Returns 0 without querying when any argument is null or empty. Otherwise it returns the
		/// REPLICID of the first row matching ID, entity type and address, or 0 when none match, or
		/// -1 on error. Because a match is reported by its REPLICID, a matching row whose REPLICID
		/// is 0 reads the same as no match.
		/// </summary>
		public static int EmailAddressExists(string connString, string id, string entitytype, string emailaddr)
		{
			string selectCmd;
			object objScalar;

			try
			{
				if ( id == null || id == string.Empty ) return 0;
				if ( entitytype == null || entitytype == string.Empty ) return 0;
				if ( emailaddr == null || emailaddr == string.Empty ) return 0;
				
				// see if this email record already exists in the EMAILADDRESSES table
				selectCmd = "SELECT REPLICID FROM EMAILADDRESSES WHERE ID = @ID" +
					" AND ENTITYTYPE = @ENTITYTYPE AND EMAILADDRESS = @EMAILADDRESS";
				objScalar = SqlHelper.ExecuteScalar(connString, CommandType.Text, selectCmd,
					new SqlParameter("@ID", id),
					new SqlParameter("@ENTITYTYPE", entitytype),
					new SqlParameter("@EMAILADDRESS", emailaddr));
				if ( objScalar == null ) return 0;	// not found

				return Convert.ToInt32(objScalar);		// found

			}
			catch ( Exception ex )
			{
				WSErrLog.ExceptionHandler(ex);
				return -1;
			}

		}

		#endregion
	}
}
