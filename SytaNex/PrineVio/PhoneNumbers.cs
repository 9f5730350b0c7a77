using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using SytaNex;

namespace PrineVio
{
	/// <summary>
	/// Class providing access to the PhoneNumbers table in the SQL Server database
	/// for SytaNex. When formatting or parsing telephone numbers, check the various
	/// private static class variables to ensure the format defined here is sought or
	/// used.
	/// </summary>
	public class PhoneNumbers
	{
		public struct DBTableStruct
		{
			public int ID;          
			public string WSRID;          
			public int ReplicID;
			public string EntityType;
			public int NumberType;
			public string Country;
			public string AreaCode;
			public string LocalNumber;
			public string Extension;
			public string Description;

			/// <summary>
			/// PhoneNumber is the formatted display string built from the five component fields. It
			/// is not among the table columns, and neither is CIFieldIndex.
			/// </summary>
			public string PhoneNumber;

			public int CIFieldIndex;
		}
		// PRIVATE member functions and variables
		private PhoneNumbers(){}
		// Define the lists of columns to be used when building SQL Select, Insert
		// or Update statements.
		private static string SelectOnlyColumnNames = "CONVERT(BIGINT, WSROWID) WSRID";
		/// <summary>
		/// These columns are written on insert only; UpdateInDatabase never changes them.
		/// </summary>
		private static string InsertOnlyColumnNames = "ID,ENTITYTYPE,REPLICID,NUMBERTYPE";
		private static string UpdateBaseColumnNames = "COUNTRY,AREACODE,LOCALNUMBER,EXTENSION,DESCRIPTION";
		// Define the special parameters used to parse and format telephone numbers
		private static int _CountryCodeLen = 3;
		private static string _CountryCodeLeadChars = "+";
		private static string _CountryCodeTrailChars = " ";
		private static int _AreaCodeLen = 3;
		private static string _AreaCodeLeadChars = "(";
		private static string _AreaCodeTrailChars = ") ";
		private static int _LocNumLen = 7;
		private static string _LocNumPuncChars = "-";
		private static int _PrefixLen = 3;
		private static bool _PrefixFromLeft = true;
		/// <summary>
		/// Parse removes this lead when present, but an extension without it is still accepted.
		/// </summary>
		private static string _ExtLeadChar = "x";
		private static string _DescLeadChar = "/";
		// Database table handling functions
		/// <summary>
		/// Blanks the contents of the structure passed by reference.
		/// </summary>
		/// <param name="pnum">The structure to blank.</param>
		public static void ClearPhoneDBTableStruct(ref DBTableStruct pnum)
		{
			try
			{
				pnum.ID = 0;
				pnum.WSRID = null;
				pnum.ReplicID = 0;
				pnum.EntityType = null;
				pnum.NumberType = 0;
				pnum.Country = null;
				pnum.AreaCode = null;
				pnum.LocalNumber = null;
				pnum.Extension = null;
				pnum.Description = null;
				pnum.PhoneNumber = null;
				// -1, not 0, is the cleared value for this field.
				pnum.CIFieldIndex = -1;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
			}

			return;
		}
		/// <summary>
		/// Parses the front of the phone number string specified and extracts the
		/// first valid component by removing characters specified for the lead, trail
		/// and punctuation characters and assigns it to the string specified by the
		/// caller.
		/// </summary>
		/// <param name="Input">The input string to be parsed.</param>
		/// <param name="Result">The valid component extracted.</param>
		/// <param name="LeadChars">Lead characters to be removed.</param>
		/// <param name="TrailChars">Trail characters to be removed.</param>
		/// <param name="PuncChars">Punctuation characters to be removed.</param>
		/// <param name="MaxLen">The maximum length of the component.</param>
		/// <returns>The length of the component extracted.</returns>
		private static int ParseAndRemoveComponent(ref StringBuilder Input, ref string Result, string LeadChars, string TrailChars, string PuncChars, int MaxLen)
		{
			string STR_TrailChar;
			string STR_PuncChars;

			try
			{
				Result = null;

				// Empty input returns 0 with Result null and Input unchanged.
				if(Input == null || Input.Length == 0)
					return 0;
				// Init the function parameters, and provide the worker variables
				if(TrailChars == null || TrailChars.Length == 0)
					STR_TrailChar = string.Empty;
				else
					STR_TrailChar = TrailChars[0].ToString();
				if(PuncChars == null || PuncChars.Length == 0)
					STR_PuncChars = string.Empty;
				else
					STR_PuncChars = PuncChars[0].ToString();

				int I;
				StringBuilder SB_String = new StringBuilder(Input.ToString());
				StringBuilder SB_Result = new StringBuilder(Input.Length);

				// Strip any leading whitespace first
				if(WSString.StripLeadingWhiteSpace(ref SB_String) > 0)
				{
					// Strip off the leading characters in the string if required
					if(SB_String.ToString().StartsWith(LeadChars))
						SB_String.Remove(0, LeadChars.Length);
					if(MaxLen < 0 || MaxLen > SB_String.Length)
						MaxLen = SB_String.Length;
					// Only the first character of TrailChars and PuncChars is tested per position;
					// the whole sequence is removed only when it matches in full. A space always
					// ends the component. MaxLen below zero means no limit. Example: "(555)
					// 123-4567" with lead "(", trail ") " and MaxLen 3 gives "555" and leaves
					// "123-4567"; then punctuation "-" and MaxLen 7 gives "1234567".
					while(SB_Result.Length < MaxLen && SB_String.Length > 0)
					{
						// If there are recognised punctuation characters to be ignored, skip over them
						if(SB_String[0].ToString() == STR_PuncChars)
						{
							if(SB_String.ToString().StartsWith(PuncChars))
								SB_String.Remove(0, PuncChars.Length);
							else
								SB_String.Remove(0, 1);
							continue;
						}
						if(SB_String[0].ToString() == STR_TrailChar)
						{
							if(SB_String.ToString().StartsWith(TrailChars))
								SB_String.Remove(0, TrailChars.Length);
							else
								SB_String.Remove(0, 1);
							break;
						}
						if(SB_String[0] == ' ')
						{
							SB_String.Remove(0, 1);
							break;
						}
						// Must be a good character, add it to the Result and skim it off the input string
						SB_Result.Append(SB_String[0]);
						SB_String.Remove(0, 1);
					}
					// Now check to see if there are trailing characters left in the input
					// string, and skim them off along with anything before them
					I = SB_String.ToString().IndexOf(TrailChars);
					// Runs only when the component filled MaxLen. Everything up to and including
					// the next trail sequence is then dropped, so surplus characters are not read
					// as the next component. With empty TrailChars IndexOf returns 0 and nothing
					// is removed.
					if(I >= 0 && SB_Result.Length == MaxLen)
						SB_String.Remove(0, TrailChars.Length + I);
				}

				// Input is replaced by the remaining text, so the next call starts where this one
				// stopped.
				Result = SB_Result.ToString();
				Input = SB_String;

				return Result.Length;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return 0;
			}
		}
		/// <summary>
		/// Formats the PhoneNumber string in the structure using the values in the member
		/// fields. The function formats a Phone Number string based on the values for Country,
		/// AreaCode, LocalNumber, Extension and Description.
		/// </summary>
		/// <param name="pnum">The structure to format.</param>
		/// <returns>The length of the result string in the structure.</returns>
		public static int Format(ref DBTableStruct pnum)
		{
			try
			{
				pnum.PhoneNumber = null;
				Format(ref pnum.PhoneNumber, pnum.Country, pnum.AreaCode, pnum.LocalNumber, pnum.Extension, pnum.Description);
				// Format returns on failure without throwing, so PhoneNumber can still be null
				// here. The resulting exception is caught below and 0 is returned.
				return pnum.PhoneNumber.Length;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return 0;
			}
		}
		/// <summary>
		/// Formats a Phone Number string using the values specified. Returns a formatted
		/// string made up of all the components specified.
		/// </summary>
		/// <param name="Result">The returned phone number string.</param>
		/// <param name="CountryCode">The international dialing prefix.</param>
		/// <param name="AreaCode">The area code or city code.</param>
		/// <param name="LocalNumber">The local phone number (usually minus the
		/// area code).</param>
		/// <param name="Extension">The phone extension if any.</param>
		/// <param name="Description">The phone number description if any.</param>
		/// <returns>The number of characters in the Result string.</returns>
		public static int Format(ref string Result, string CountryCode, string AreaCode, string LocalNumber, string Extension, string Description)
		{
			try
			{
				Result = null;

				StringBuilder TSB_Phone = new StringBuilder(512);

				// Example: country "1", area "555", local "1234567", extension "89", description
				// "Home" give "+1 (555) 123-4567 x89 Home". Null or empty parts are left out along
				// with their lead and trail characters.
				if(CountryCode != null && CountryCode.Length != 0)
					TSB_Phone.AppendFormat("{0}{1}{2}", _CountryCodeLeadChars, CountryCode, _CountryCodeTrailChars);
				if(AreaCode != null && AreaCode.Length != 0)
					TSB_Phone.AppendFormat("{0}{1}{2}", _AreaCodeLeadChars, AreaCode, _AreaCodeTrailChars);
				if(LocalNumber != null && LocalNumber.Length != 0)
				{
					// Splitting happens only when the local number is longer than the prefix.
					// Example: "1234567" gives "123-4567" from the left and "1234-567" from the
					// right; "123" is written as is.
					if(_PrefixLen > 0 && _PrefixLen < LocalNumber.Length)
					{
						if(_PrefixFromLeft)
							TSB_Phone.AppendFormat("{0}{1}{2}", LocalNumber.Substring(0, _PrefixLen), _LocNumPuncChars, LocalNumber.Substring(_PrefixLen));
						else
							TSB_Phone.AppendFormat("{0}{1}{2}", LocalNumber.Substring(0, LocalNumber.Length - _PrefixLen), _LocNumPuncChars, LocalNumber.Substring(LocalNumber.Length - _PrefixLen));
					}
					else
						TSB_Phone.Append(LocalNumber);
				}
				if(Extension != null && Extension.Length != 0)
					TSB_Phone.AppendFormat(" {0}{1}", _ExtLeadChar, Extension);
				if(Description != null && Description.Length != 0)
					TSB_Phone.AppendFormat(" {0}", Description);

				Result = TSB_Phone.ToString();
				return Result.Length;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return 0;
			}
		}
		/// <summary>
		/// Parses the PhoneNumber contained in the structure specified by the caller,
		/// and splits it into its component parts.
		/// </summary>
		/// <param name="pnum">The structure containing the PhoneNumber string to
		/// parse.</param>
		/// <returns>The length of the formatted and filled PhoneNumber string in the
		/// structure.</returns>
		public static int Parse(ref DBTableStruct pnum)
		{
			try
			{
				pnum.Country = null;
				pnum.AreaCode = null;
				pnum.LocalNumber = null;
				pnum.Extension = null;
				pnum.Description = null;
				// A null PhoneNumber stays null and an empty one is set to null; in both cases all
				// components are null.
				if(pnum.PhoneNumber == null)
					return 0;
				if(pnum.PhoneNumber == string.Empty)
				{
					pnum.PhoneNumber = null;
					return 0;
				}
				// Input is passed by value, so the text to parse is captured before the callee
				// clears Result, even though both name pnum.PhoneNumber. On return PhoneNumber
				// holds the re-formatted string, not the caller's original text.
				Parse(pnum.PhoneNumber, ref pnum.PhoneNumber, ref pnum.Country, ref pnum.AreaCode, ref pnum.LocalNumber, ref pnum.Extension, ref pnum.Description);
				return pnum.PhoneNumber.Length;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return 0;
			}
		}
		/// <summary>
		/// Parses the PhoneNumber contained in the ref string Input, and splits it
		/// into its component parts.
		/// </summary>
		/// <param name="Input">The input string to be parsed.</param>
		/// <param name="Result">The ref string which will receive the formatted string.</param>
		/// <param name="CountryCode">The returned country value, if found.</param>
		/// <param name="AreaCode">The returned area code value, if found.</param>
		/// <param name="LocalNumber">The returned local number value, if found.</param>
		/// <param name="Extension">The returned extension value, if found.</param>
		/// <param name="Description">The returned description value, if found.</param>
		/// <returns>The length of the formatted and filled PhoneNumber string in the
		/// Result string.</returns>
		public static int Parse(string Input, ref string Result, ref string CountryCode, ref string AreaCode, ref string LocalNumber, ref string Extension, ref string Description)
		{
			try
			{
				Result = null;
				CountryCode = null;
				AreaCode = null;
				LocalNumber = null;
				Extension = null;
				Description = null;

				if(Input == null || Input.Length == 0)
					return 0;

				StringBuilder TSB_String = new StringBuilder(Input);
				// Strip any leading whitespace first
				if(WSString.StripLeadingWhiteSpace(ref TSB_String) <= 0)
					return 0;

				string STR_Phone = null;
				string STR_Country = null;
				string STR_AreaCode = null;
				string STR_LocalNumber = null;
				string STR_Extension = null;
				string STR_Description = null;

				// Dotted form such as "555.123.4567", with dots at positions 3 and 7. The area
				// code ends at the first dot, the second dot is skipped as punctuation, and no
				// country code is taken in this branch.
				if(TSB_String.Length > 7 && TSB_String[3] == '.' && TSB_String[7] == '.')
				{
					// A special case where the phone number originates from Maximizer
					// and passes in an overriding format.
					ParseAndRemoveComponent(ref TSB_String, ref STR_AreaCode, ".", ".", string.Empty, _AreaCodeLen);
					ParseAndRemoveComponent(ref TSB_String, ref STR_LocalNumber, ".", string.Empty, ".", _LocNumLen);
				}
				else
				{
					// We have a leading Country Code to get
					if(TSB_String.ToString().StartsWith(_CountryCodeLeadChars))
						ParseAndRemoveComponent(ref TSB_String, ref STR_Country, _CountryCodeLeadChars, _CountryCodeTrailChars, string.Empty, _CountryCodeLen);

					// The area code is taken even without a leading "(": up to three characters,
					// ending at ")" or a space.
					ParseAndRemoveComponent(ref TSB_String, ref STR_AreaCode, _AreaCodeLeadChars, _AreaCodeTrailChars, string.Empty, _AreaCodeLen);

					ParseAndRemoveComponent(ref TSB_String, ref STR_LocalNumber, string.Empty, string.Empty, _LocNumPuncChars, _LocNumLen);
				}

				// Now the balance of the string must be Extension and Description
				int I = WSString.StripLeadingWhiteSpace(ref TSB_String);
				if(I > 0)
				{
					I = TSB_String.ToString().IndexOf(_DescLeadChar);
					// A leading "/" marks everything after it as the description. Format writes
					// the description without this mark, so re-parsing formatted output reaches it
					// through the extension branch.
					if(I == 0)
					{
						// The string is probably a description
						TSB_String.Remove(0, _DescLeadChar.Length);
						STR_Description = TSB_String.ToString();
					}
					else
					{
						// It must be an extension of some sort
						ParseAndRemoveComponent(ref TSB_String, ref STR_Extension, _ExtLeadChar, string.Empty, _LocNumPuncChars, -1);
						if(I < 0 && !WSString.IsStringNumeric(STR_Extension))
						{
							TSB_String.Insert(0, STR_Extension + " ");
							STR_Extension = null;
						}
						if(WSString.StripLeadingWhiteSpace(ref TSB_String) > 0)
						{
							I = TSB_String.ToString().IndexOf(_DescLeadChar);
							if(I >= 0)
								TSB_String.Remove(0, _DescLeadChar.Length);
							STR_Description = TSB_String.ToString();
						}
					}
				}

				Format(ref STR_Phone, STR_Country, STR_AreaCode, STR_LocalNumber, STR_Extension, STR_Description);
				Result = STR_Phone;
				CountryCode = STR_Country;
				AreaCode = STR_AreaCode;
				LocalNumber = STR_LocalNumber;
				Extension = STR_Extension;
				Description = STR_Description;

				return Result.Length;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				// Errors are logged and then thrown again. The struct overload above catches them
				// and returns 0.
				throw ex;
			}
		}
		/// <summary>
		/// This method performs a select from the PhoneNumbers database table to return all
		/// the information associated with the id specified. It returns a reference to an
		/// SqlDataReader object positioned at the first row in the result set, ready for
		/// use with subsequent member functions. The caller MUST close and nullify the
		/// rdr reference when finished.
		/// </summary>
		/// <param name="rdr">The SqlDataReader reference to open the result set into.</param>
		/// <param name="id">The id for the desired record.</param>
		/// <param name="entitytype">The entity type to search for.</param>
		/// <param name="type">The phone number type to search for.</param>
		/// <returns>True if rows were found, false otherwise.</returns>
		public static bool InitSqlDataReader(ref SqlDataReader rdr, int id, string entitytype, int type, string connString)
		{
			StringBuilder TSB_SQL;

			try
			{
				if(id <= 0)
					return false;
				if(entitytype == null || entitytype == string.Empty)
					return false;
				TSB_SQL = new StringBuilder(512);
				TSB_SQL.AppendFormat("SELECT {0},{1},{2} FROM PHONENUMBERS WHERE ID = {3} AND ENTITYTYPE = '{4}'",
					SelectOnlyColumnNames, InsertOnlyColumnNames, UpdateBaseColumnNames, id.ToString(), entitytype.Replace("'", "''"));
				// For all types the highest NUMBERTYPE comes first, then the highest REPLICID.
				// Standard sorts by REPLICID only. Other types have no ORDER BY, so which matching
				// row comes first is not fixed.
				if(type == PhoneNumberTypes.AnyAllTypes)
					TSB_SQL.Append(" ORDER BY NUMBERTYPE DESC, REPLICID DESC");
				else
				{
					TSB_SQL.AppendFormat(" AND NUMBERTYPE = {0}", type.ToString());
					if(type == PhoneNumberTypes.Standard)
						TSB_SQL.Append(" ORDER BY REPLICID DESC");
				}
				// Now run the query
				if(rdr != null)
					rdr.Close();
				rdr = SqlHelper.ExecuteReader(connString, CommandType.Text, TSB_SQL.ToString());
				// Read has already been called, so the reader is on the first row on return.
				// Callers must not call Read before taking that row. When there are no rows the
				// reader is closed and rdr is null.
				if(!rdr.Read())
				{
					rdr.Close();
					rdr = null;
					return false;
				}
				return true;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				throw ex;
			}
		}
		/// <summary>
		/// Reads all the columns in the current row of the DataReader specified 
		/// and populates the DBTableStruct structure provided with the field values.
		/// </summary>
		/// <param name="rdr">The initialised SqlDataReader to access the values in.</param>
		/// <param name="pnum">The DBTableStruct to place values in.</param>
		public static void GetCurrentDataReaderValues(ref SqlDataReader rdr, ref DBTableStruct pnum)
		{
			string STR_Column;

			try
			{
				// Loop through the fields in the result set. First set the STR_Column string
				// to the field name, then use a switch to determine which column to store the
				// datavalue in
				for(int i=0; i<rdr.FieldCount; i++)
				{
					// NULL columns are skipped, so those fields keep whatever the struct held
					// before. Clear the struct first when reusing it.
					if(rdr.IsDBNull(i))
						continue;
					STR_Column = rdr.GetName(i).ToUpper();
					switch(STR_Column)
					{
						case "ID":
							// ID and REPLICID are read as decimal and floored to int.
							pnum.ID = Convert.ToInt32(Math.Floor(rdr.GetDecimal(i)));
							break;

						// WSRID arrives as the BIGINT alias from SelectOnlyColumnNames and is
						// stored as its decimal text.
						case "WSRID":
							pnum.WSRID = rdr.GetInt64(i).ToString();
							break;

						case "REPLICID":
							pnum.ReplicID = Convert.ToInt32(Math.Floor(rdr.GetDecimal(i)));
							break;

						case "ENTITYTYPE":
							pnum.EntityType = rdr.GetString(i);
							break;

						case "NUMBERTYPE":
							pnum.NumberType = rdr.GetInt32(i);
							break;

						case "COUNTRY":
							pnum.Country = rdr.GetString(i);
							break;

						case "AREACODE":
							pnum.AreaCode = rdr.GetString(i);
							break;

						case "LOCALNUMBER":
							pnum.LocalNumber = rdr.GetString(i);
							break;

						case "EXTENSION":
							pnum.Extension = rdr.GetString(i);
							break;

						case "DESCRIPTION":
							pnum.Description = rdr.GetString(i);
							break;
					}
				}
				// Now format the PhoneNumber according to the Parameters sent previously
				Format(ref pnum.PhoneNumber, pnum.Country, pnum.AreaCode, pnum.LocalNumber, pnum.Extension, pnum.Description);
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				throw ex;
			}
		}
		/// <summary>
		/// Maps the contents of the DBTableStruct to the requisite field names in the
		/// Phone Numbers table, then adds it as a new record to the database.
		/// </summary>
		/// <param name="pnum">The structure containing the data to add to the database table.</param>
		/// <returns>0 if successful, 2601 for a duplicate, -1 for an error.</returns>
		public static int InsertIntoDatabase(ref DBTableStruct pnum, string connString)
		{
			SqlConnection SQ_Conn = null;			// The database connection object
			SqlCommand SQ_Command = new SqlCommand();// The command object used
			string STR_SQL;							// The SQL insert string
			string[] STR_Array;						// The array of field component strings
			StringBuilder TSB_Front;				// String for field name list
			StringBuilder TSB_Back;					// String for field value list
			
			try
			{
				// Check and ensure the Phone Number is not already there
				switch(PhoneNumberExists(connString, pnum.ID.ToString(), pnum.EntityType, pnum.NumberType.ToString(), pnum.Country, pnum.AreaCode, pnum.LocalNumber, pnum.Extension))
				{
					case 0:
						break;

					case -1:
						return -1;

					default:
						// Formatting here only builds the log text.
						Format(ref pnum);
						WSErrLog.WriteMsgToLogFile("Duplicate phone number not inserted for " + WSEntityTypes.EntityTypeToLabel(pnum.EntityType) +
							" ID: " + pnum.ID.ToString() + ";  Phone: " + pnum.PhoneNumber + "; Desc:" + pnum.Description + "; Type: " +
							PhoneNumberTypes.PhoneNumberTypeToLabel(pnum.NumberType));
						return WSSqlErrorCodes.DuplicateKey;
				}

				// The names here must match the switch labels below; a name with no case is
				// skipped without error.
				STR_SQL = InsertOnlyColumnNames + "," + UpdateBaseColumnNames;
				STR_Array = STR_SQL.Split(',');
				TSB_Front = new StringBuilder(256);
				TSB_Back = new StringBuilder(256);

				WSSqlFuncs.OpenNamedSqlServerConnection(ref SQ_Conn, connString);
				foreach(string STR_Field in STR_Array)
				{
					object OBJ_Data = null;

					switch(STR_Field)
					{
						case "ID":
							OBJ_Data = pnum.ID;
							break;

						case "REPLICID":
							OBJ_Data = pnum.ReplicID;
							break;

						case "ENTITYTYPE":
							OBJ_Data = pnum.EntityType;
							break;

						case "NUMBERTYPE":
							OBJ_Data = pnum.NumberType;
							break;

						case "COUNTRY":
							OBJ_Data = pnum.Country;
							break;

						case "AREACODE":
							OBJ_Data = pnum.AreaCode;
							break;

						case "LOCALNUMBER":
							OBJ_Data = pnum.LocalNumber;
							break;

						case "EXTENSION":
							OBJ_Data = pnum.Extension;
							break;

						case "DESCRIPTION":
							OBJ_Data = pnum.Description;
							break;

						default:
							continue;
					}
					WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, STR_Field, OBJ_Data);
				}
				SQ_Command.CommandText = "INSERT INTO PHONENUMBERS(" + TSB_Front.ToString() + ") VALUES(" + TSB_Back.ToString() + ")";
				SQ_Command.Connection = SQ_Conn;

				int NO_Result = SQ_Command.ExecuteNonQuery();
				if(NO_Result != 1)
					return -1;

				// The new row is found again by ReplicID to fill WSRID, so ReplicID must identify
				// a single row.
				SQ_Command.CommandText = "SELECT CONVERT(BIGINT, WSROWID) WSRID FROM PHONENUMBERS WHERE REPLICID = " + pnum.ReplicID.ToString();
				pnum.WSRID = SQ_Command.ExecuteScalar().ToString();
				return 0;
			}
			catch(Exception ex)
			{
				if(WSSqlFuncs.IsDuplicateKeyError(ex))
					return WSSqlErrorCodes.DuplicateKey;

				WSErrLog.ExceptionHandler(ex);
				return -1;
			}
			finally
			{
				WSSqlFuncs.CloseNamedSqlServerConnection(ref SQ_Conn);
				SQ_Conn = null;
				SQ_Command = null;
			}
		}
		/// <summary>
		/// This method inserts the ID and optionally the wsname and phone number into the
		/// CallerIDLookup table.
		/// </summary>
		/// <param name="id">The ID of the record (entity) to associate it with.</param>
		/// <param name="enttype">The entity type to associate it with.</param>
		/// <param name="calleridnumber">The string containing the callerid number.</param>
		/// <param name="wsname">The string containing the wsname.</param>
		/// <returns>0 if success, -1 for a failure</returns>
		public static int InsertIntoCallerID(int id, string enttype, string calleridnumber, string wsname, string connString)
		{
			SqlConnection SQ_Conn = null;			// The database connection object
			SqlCommand SQ_Command = new SqlCommand();// The command object used
			StringBuilder TSB_Front;				// String for field name list
			StringBuilder TSB_Back;					// String for field value list
			
			try
			{
				TSB_Front = new StringBuilder(512);
				TSB_Back = new StringBuilder(512);
				DateTime DT_Now = DateTime.Now;

				WSSqlFuncs.OpenNamedSqlServerConnection(ref SQ_Conn, connString);
				WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, "ID", id);
				WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, "ENTITYTYPE", enttype);
				WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, "CALLERIDNUMBER", calleridnumber);
				WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, "WSNAME", wsname);
				WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, "CALLCOUNT", 0);
				WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, "MANUALADD", 0);
				// Local time of the calling machine.
				WSSqlFuncs.AppendParamToSqlInsertCommand(ref SQ_Command, ref TSB_Front, ref TSB_Back, "CREATEDATE", DT_Now);
				SQ_Command.CommandText = "INSERT INTO CALLERIDLOOKUP(" + TSB_Front.ToString() + ") VALUES(" + TSB_Back.ToString() + ")";
				SQ_Command.Connection = SQ_Conn;

				int NO_Result = SQ_Command.ExecuteNonQuery();
				if(NO_Result != 1)
					return -1;

				return 0;
			}
			catch(Exception ex)
			{
				// A duplicate key counts as success, so adding the same caller ID again does
				// nothing and returns 0.
				if(WSSqlFuncs.IsDuplicateKeyError(ex))
					return 0;

				WSErrLog.ExceptionHandler(ex);
				return -1;
			}
			finally
			{
				WSSqlFuncs.CloseNamedSqlServerConnection(ref SQ_Conn);
				SQ_Conn = null;
				SQ_Command = null;
			}
		}
		/// <summary>
		/// Replaces the appropriate row in the Phone Numbers table according to its
		/// WSROWID supplied in the DBTableStruct.
		/// </summary>
		/// <param name="pnum">The DBTableStruct containing the data to replace in the
		/// database.</param>
		/// <returns>0 if successful, -1 if not.</returns>
		public static int UpdateInDatabase(ref DBTableStruct pnum, string connString)
		{
			SqlConnection SQ_Conn = null;			// The database connection object
			SqlCommand SQ_Command = new SqlCommand();// The command object used
			string[] STR_Array;						// The array of field component strings
			StringBuilder TSB_SQL;					// String for field name list
			
			try
			{
				// Build the part of the SQL command that contains the actual columns
				// and individual data values
				STR_Array = UpdateBaseColumnNames.Split(',');
				TSB_SQL = new StringBuilder(256);

				WSSqlFuncs.OpenNamedSqlServerConnection(ref SQ_Conn, connString);

				foreach(string STR_Field in STR_Array)
				{
					object OBJ_Data = null;

					switch(STR_Field)
					{
						case "COUNTRY":
							OBJ_Data = pnum.Country;
							break;

						case "AREACODE":
							OBJ_Data = pnum.AreaCode;
							break;

						case "LOCALNUMBER":
							OBJ_Data = pnum.LocalNumber;
							break;

						case "EXTENSION":
							OBJ_Data = pnum.Extension;
							break;

						case "DESCRIPTION":
							OBJ_Data = pnum.Description;
							break;

						default:
							continue;
					}
					WSSqlFuncs.AppendParamToSqlUpdateCommand(ref SQ_Command, ref TSB_SQL, STR_Field, OBJ_Data);
				}

				// TSB_SQL now contains the list of fields and values for all columns
				// in the record. Assemble the command text for the update
				SQ_Command.CommandText = "UPDATE PHONENUMBERS SET " + TSB_SQL.ToString() +
					" WHERE WSROWID = " + long.Parse(pnum.WSRID).ToString();
				SQ_Command.Connection = SQ_Conn;

				// Zero rows means no row had that WSROWID, and -1 is returned.
				int NO_Result = SQ_Command.ExecuteNonQuery();
				if(NO_Result != 1)
					return -1;

				// The update worked, retrieve the modified WSRID value
				// and save it in the DBTableStruct
				SQ_Command.CommandText = "SELECT CONVERT(BIGINT, WSROWID) WSRID FROM PHONENUMBERS WHERE REPLICID = " + pnum.ReplicID.ToString();
				pnum.WSRID = SQ_Command.ExecuteScalar().ToString();
				return 0;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return -1;
			}
			finally
			{
				WSSqlFuncs.CloseNamedSqlServerConnection(ref SQ_Conn);
				SQ_Conn = null;
				SQ_Command = null;
			}
		}
		/// <summary>
		/// This method deletes the specified phone number from the SQLServer database.
		/// </summary>
		/// <param name="replicid">The unique ReplicID for the phone number.</param>
		/// <param name="wsrid">The unique WSRID for the phone number.</param>
		/// <returns>0 if successful, -1 for an error.</returns>
		public static int DeleteFromDatabase(string replicid, string wsrid, string connString)
		{
			SqlConnection SQ_Conn = null;
			SqlCommand SQ_Command = new SqlCommand();

			try
			{
				WSSqlFuncs.OpenNamedSqlServerConnection(ref SQ_Conn, connString);
				// Both values must match the same row. long.Parse keeps non-numeric text out of
				// the statement by throwing, which returns -1.
				SQ_Command.CommandText = "DELETE FROM PHONENUMBERS WHERE REPLICID = " +
					long.Parse(replicid).ToString() + " AND WSROWID = " + long.Parse(wsrid).ToString();
				SQ_Command.Connection = SQ_Conn;
				int NO_Result = SQ_Command.ExecuteNonQuery();
				if(NO_Result != 1)
					return -1;
				return 0;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return -1;
			}
			finally
			{
				WSSqlFuncs.CloseNamedSqlServerConnection(ref SQ_Conn);
				SQ_Conn = null;
				SQ_Command = null;
			}
		}
		/// <summary>
		/// Performs a query against the PhoneNumbers database table to return a copy of the
		/// primary voice phone number, if any, for the ID and EntityType specified.
		/// </summary>
		/// <param name="pnum">The structure to receive the data from the table.</param>
		/// <param name="id">The unique ID for the entity.</param>
		/// <param name="entitytype">The entity type string.</param>
		/// <returns>True if data found, false otherwise.</returns>
		public static bool GetPrimaryVoiceForEntity(ref DBTableStruct pnum, int id, string entitytype, string connString)
		{
			SqlDataReader RD_Phone = null;

			try
			{
				// The struct is cleared first because GetCurrentDataReaderValues leaves fields
				// untouched for NULL columns.
				ClearPhoneDBTableStruct(ref pnum);
				if(!InitSqlDataReader(ref RD_Phone, id, entitytype, (int)PhoneNumberTypes.PhoneNumberType.Voice, connString))
					return false;
				GetCurrentDataReaderValues(ref RD_Phone, ref pnum);
				return true;
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				throw ex;
			}
			finally
			{
				// The reader is closed here on every path, including a return with no rows.
				WSSqlFuncs.CloseNamedSqlDataReader(ref RD_Phone);
				RD_Phone = null;
			}
		}
		/// <summary>
		/// Checks for the existence in the SQL database with the specific values of the
		/// Phone Number and type for the unique ID passed in.
		/// </summary>
		/// <param name="id">The unique ID for the entity.</param>
		/// <param name="entitytype">The entity type string.</param>
		/// <param name="numbertype">The phone number type.</param>
		/// <param name="country">The country code.</param>
		/// <param name="areacode">The area code.</param>
		/// <param name="localnumber">The local number.</param>
		/// <param name="extension">The extension.</param>
		/// <returns>The ReplicID of the matching row, 0 if none, -1 for an error.</returns>
		public static int PhoneNumberExists(string connString, string id, string entitytype, string numbertype, string country, string areacode, string localnumber, string extension)
		{
			string STR_Type, STR_Country, STR_AreaCode, STR_LocalNumber, STR_Extension;

			try
			{
				// A missing id or entity type is reported as not found (0), not as an error.
				if(id == null || id == string.Empty)
					return 0;
				if(entitytype == null || entitytype == string.Empty)
					return 0;

				// Null or empty inputs compare with IS NULL, so a stored empty string does not
				// match an empty input. The id and number type go through long.Parse, so
				// non-numeric text throws and is reported as -1.
				if(numbertype == null || numbertype == string.Empty)
					STR_Type = "NUMBERTYPE IS NULL";
				else
					STR_Type = "NUMBERTYPE = " + long.Parse(numbertype).ToString();
				if(country == null || country == string.Empty)
					STR_Country = "COUNTRY IS NULL";
				else
					STR_Country = "COUNTRY = '" + country.Replace("'", "''") + "'";
				if(areacode == null || areacode == string.Empty)
					STR_AreaCode = "AREACODE IS NULL";
				else
					STR_AreaCode = "AREACODE = '" + areacode.Replace("'", "''") + "'";
				if(localnumber == null || localnumber == string.Empty)
					STR_LocalNumber = "LOCALNUMBER IS NULL";
				else
					STR_LocalNumber = "LOCALNUMBER = '" + localnumber.Replace("'", "''") + "'";
				if(extension == null || extension == string.Empty)
					STR_Extension = "EXTENSION IS NULL";
				else
					STR_Extension = "EXTENSION = '" + extension.Replace("'", "''") + "'";

				StringBuilder SB_SQL;

				SB_SQL = new StringBuilder(512);
				SB_SQL.AppendFormat("SELECT REPLICID FROM PHONENUMBERS WHERE ID = {0} AND ENTITYTYPE = '{1}' AND {2} AND {3} AND {4} AND {5} AND {6}",
					long.Parse(id).ToString(), entitytype.Replace("'", "''"), STR_Type, STR_Country, STR_AreaCode, STR_LocalNumber, STR_Extension);
				object OBJ_Result = SqlHelper.ExecuteScalar(connString, CommandType.Text, SB_SQL.ToString());
				if(OBJ_Result == null)
					return 0;
				// The ReplicID of the first matching row. Any positive value counts as a duplicate
				// in InsertIntoDatabase.
				return Convert.ToInt32(OBJ_Result);
			}
			catch(Exception ex)
			{
				WSErrLog.ExceptionHandler(ex);
				return -1;
			}
		}
	}
}
