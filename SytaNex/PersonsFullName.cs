using System;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

namespace SytaNex
{
	///	<summary>
	///	Class to compose full names from Honorific, First, Middle, Last, and Suffix names.
	///	</summary>
	public class PersonsFullName
	{
		//
		// Object Attributes
		//
		private string fullname = null;
		private string honorific = null;
		private string first = null;
		private string middle = null;
		private string last = null;
		private string suffix = null;
		private string salutation = null;
		//
		// Properties - Public access
		//
		public string FullName { get { return fullname; } }
		public string Honorific { get { return honorific; } }
		public string First { get { return first; } }
		public string Middle { get { return middle; } }
		public string Last { get { return last; } }
		public string Suffix { get { return suffix; } }
		public string Salutation { get { return salutation; } }

		#region Constructor And Clear Methods

		/// <summary>
		/// Initialize Constructor
		/// </summary>
		public PersonsFullName()
		{
		}

		/// <summary>
		/// Constructor when Full Name constructed from DMS components
		/// </summary>
		public PersonsFullName(string FullName)
		{
			// A failed parse is not reported here; every property is simply left null.
			this.ParseFullName(FullName);
		}

		/// <summary>
		/// Clear interfaces to null strings
		/// </summary>
		public void Clear()
		{
			fullname = null;
			honorific = null;
			first = null;
			middle = null;
			last = null;
			suffix = null;
			salutation = null;
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Parse the Full Name input and extract the DMS components; instantiate the class
		/// </summary>
		public bool ParseFullName(string FullName, 
			out string Honorific, out string First, out string Middle, 
			out string Last, out string Suffix, out string Salutation)
		{
			// Outputs are nulled first, so a false return leaves them all null.
			Honorific = null;
			First = null;
			Middle = null;
			Last = null;
			Suffix = null;
			Salutation = null;

			if ( ParseFullName(FullName) )
			{
				Honorific = this.honorific;
				First = this.first;
				Last = this.last;
				Middle = this.middle;
				Suffix = this.suffix;
				Salutation = this.salutation;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Parse the Full Name input and instantiate the class
		/// </summary>
		public bool ParseFullName(string FullName)
		{
			// Cleared first so that every early return, including null or empty input, leaves all
			// properties null.
			this.Clear();

			if ( FullName == null ) return false;
			if ( FullName == string.Empty ) return false;

			string hon = null;
			string fir = null;
			string mid = null;
			string las = null;
			string achar = null;	// currrent character from input (aCharacter)
			string bchar = null;	// lookahead character
			string space = " ";
			string Underscore = "_";
			string comma = ",";

			string noappname = FullName;		// on input 
			string fnlessspunctuation = null;	// noappname with populated full name spacing
			string[] token = null;				// parsed names
			bool[] commapresent = null;			// token string where token ended with a comma
			
			//
			//
			// collapse repeated white space and underscores
			// and put a single space after each comma
			//
			//
			try
			{
				// Example: "  Smith ,John  " is trimmed to "Smith ,John" and cleaned to "Smith,
				// John".
				noappname = noappname.Trim();
				int len = noappname.Length;
				StringBuilder namewospunct = new StringBuilder(FullName.Length + 128);

				for ( int i = 0; i < len; i++ )
				{
					bchar = null;
					achar = noappname.Substring(i, 1);

					// Trim already removed trailing whitespace, so this drops only a final comma
					// or underscore.
					if ( (i+1) >= len )
					{
						// the last character
						if ( achar == space || achar == comma || achar == Underscore ) break;
						namewospunct.AppendFormat("{0}", achar);
						break;
					}

					bchar = noappname.Substring((i+1), 1);

					if ( achar == null || bchar == null )
						break;
					
					// A space is kept only when it starts a new word: runs of spaces collapse to
					// one, and a space before a comma or underscore is dropped.
					if ( achar == space )
					{
						if ( bchar != space && bchar != comma && bchar != Underscore )
						{
							namewospunct.AppendFormat("{0}", achar);
						}
					}
					else if ( achar == Underscore )
					{
						if ( bchar != Underscore )
						{
							namewospunct.AppendFormat("{0}", achar);
						}
					}
					else if ( achar == comma )
					{
						// toss the character as is
						namewospunct.AppendFormat("{0}", achar);
						// Guarantees that a comma ends its token, so the split below sees "Smith,"
						// as a token of its own.
						if ( bchar != space )
						{
							// output an extra space after a comma
							namewospunct.AppendFormat("{0}", space);
						}
					}
					else
					{
						// any other character is kept
						namewospunct.AppendFormat("{0}", achar);
					}
				}

				//
				// Split the cleaned name into space separated tokens
				//
				int maxTokens = 16;
				char[] splitSpace = space.ToCharArray();
				char[] splitComma = comma.ToCharArray();
				// Split returns at most 16 tokens; the 16th holds the rest of the string, spaces
				// included. commapresent is sized to that same cap.
				fnlessspunctuation = namewospunct.ToString();
				// work on max known full name tokens
				token = fnlessspunctuation.Split(splitSpace, maxTokens);

				if ( token.Length <= 0 ) return false;

				//
				// build a boolean array that parallels the split token array
				// tell what structures in the token array ended with a comma
				//
				maxTokens = token.Length;
				commapresent = new bool[16];
				for ( int t = 0; t < maxTokens; t++ )
				{
					int thisTokenLen = token[t].Length;
					// look for the last character of the token to be a comma
					if ( token[t].LastIndexOf(comma) == thisTokenLen-1 )
					{
						commapresent[t] = true;
						// trim the comma and setup for testing for honorifics	
						token[t] = token[t].TrimEnd(splitComma);
					}
				}

				//
				// ok, do a first pass now for honorifics
				// but only the front or end can have honorifics
				// so compare only the forward and reverse token element
				//
				bool notDoneCheckingHon = true;
				// Only the first token and then the last are checked, and at most one honorific is
				// removed, with the front checked first. If the only token is an honorific,
				// maxTokens drops to 0 and the zero-count exception below makes the parse return
				// false.
				for ( int i = 0; i < maxTokens && notDoneCheckingHon != false; i++ )
				{
					// only the front or back token list positions can have elements that are honorifics
					if ( i > 0 )
					{
						i = maxTokens - 1;
					}
					//
					// now we only have to check the first and last cell in the token array for honorifics
					// if one of them is an honorific, remove it from the token array and in effect
					// shrink the token array by one and then set the loop to exit
					//
					for ( int h = 0; h < lov.HonorParseList.Length && notDoneCheckingHon != false; h++ )
					{
						// match to an "UPPER CASE" version of honorifics
						string UpperTest = token[i].ToUpper();
						if ( UpperTest == lov.HonorParseList.UpperCaseTestHonorifics(h) )
						{
							hon = lov.HonorParseList.ProperCaseHonorifics(h);
							maxTokens--;
							if ( i == 0 )
							{
								// front honorific deleted so shift everything down by one position
								for ( int j = 0; j < maxTokens; j++ )
								{
									token[j] = token[j+1];
									commapresent[j] = commapresent[j+1];
								}
							}
							// set all emptied slots to null and false
							token[maxTokens] = null;
							commapresent[maxTokens] = false;
							notDoneCheckingHon = false;
						}
					}
				}

				//
				// now work on the commas no need to find any honorifics, they are all gone
				//
				bool firstIsLast = false;
				// A single remaining token is always taken as the last name.
				if ( maxTokens == 1 )
				{
					// If there is only one there is nothing to look for
					firstIsLast = true;
				}
				else
				{
					// start back at the first token for where commas are
					for ( int t = 0; t < maxTokens; t++ )
					{
						// Only the first token ending in a comma counts. Everything up to it forms
						// the last name. Example: "Van Der Berg, Anna Maria" becomes the tokens
						// "Van Der Berg", "Anna", "Maria", with maxTokens 3.
						if ( commapresent[t] )
						{
							// first is last
							firstIsLast = true;
							if ( t > 0 )
							{
								// everything up to and including the token that ended with the comma
								// must be concatenated onto the first token
								int n;
								
								n = 1;
								for ( ; n <= t; n++ )
								{
									// take and concatenate to the end of the first token 
									// set the concatenated token position to null
									token[0] = (token[0] + space + token[n]);
									token[n] = null;
									// and set the comma present flag for concatenated tokens to false
									commapresent[n] = false;
								}
								// shift the remaining tokens down by the number that were concatenated
								n = 1;
								// Slots after the new end are nulled so that maxTokens - t marks
								// the real count.
								for ( ; (n + t) < maxTokens; n++ )
								{
									token[n] = token[n+t];
									commapresent[n] = commapresent[n+t];
									token[n+t] = null;
									commapresent[n+t] = false;
								}
								// make up for leaving holes in token array that were concatenated
								maxTokens = (maxTokens - t);
							}
							break; // for loop
						}
					}
				}
				
				if (  firstIsLast != false )
				{
					// In last-first order the tokens after the last name are first, then middle.
					// Example: "Berg, Anna Maria" gives the last name Berg, the first name Anna
					// and the middle name Maria.
					switch ( maxTokens )
					{
						case 0:
							throw new System.Exception("Zero Token Count in Parse Full Name, Last 1st");
						
						case 1:
							las = token[0];
							break;

						case 2:
							las = token[0];
							fir = token[1];
							break;

						case 3:
							las = token[0];
							fir = token[1];
							mid = token[2];
							break;
						
						default:
							// With four or more tokens the final token is the middle name and the
							// tokens in between join to form the first name. Example: "Berg, Anna
							// Lou Kay Ida" gives the first name "Anna Lou Kay" and the middle name
							// Ida.
							las = token[0];
							mid = token[(maxTokens-1)];
							int h = 1;
							for ( ; h < (maxTokens-1); h++ )
							{
								if ( fir == null )
								{
									fir = token[h];
								}
								else
								{
									fir = fir + space + token[h];
								}
							}
							break;
					}
				}
				else
				{
					switch ( maxTokens )
					{
						case 0:
							throw new System.Exception("Zero Token Count in Parse Full Name, Last Not 1st");
						
						case 1:
							fir = token[0];
							break;

						case 2:
							fir = token[0];
							las = token[1];
							break;

						case 3:
							fir = token[0];
							mid = token[1];
							las = token[2];
							break;
						
						default:
							// The last token is the last name, the one before it is the middle
							// name, and the rest form the first name. Example: "John Paul George
							// Ringo" gives the first name "John Paul", the middle name George and
							// the last name Ringo.
							las = token[(maxTokens-1)];
							mid = token[(maxTokens-2)];
							for ( int h = 0; h < (maxTokens-2); h++ )
							{
								if ( fir == null )
								{
									fir = token[h];
								}
								else
								{
									fir = fir + space + token[h];
								}
							}
							break;
					}
				}

				// FullName is rebuilt as "Last, First Middle, Honorific". Parsing never yields a
				// suffix, and true is returned whatever length the composed name has.
				ComposeFullName(hon, fir, mid, las, null, true, true, true, false);
				return true;
			}
			catch ( Exception ex )
			{
				WSErrLog.ExceptionHandler(ex);
				WSErrLog.WriteMsgToLogFile("Parse Full Name Input: " + FullName);
				Clear();
				return false;
			}
		}

		/// <summary>
		/// Instantiate the FullName
		/// </summary>
		public int ComposeFullName(string First, string Last, bool LastNameFirst)
		{
			return ComposeFullName(null, First, null, Last, null, 
				LastNameFirst, true, true, false);
		}

		/// <summary>
		/// Instantiate the FullName
		/// </summary>
		public int ComposeFullName(string Honorific, string First, string Last, bool LastNameFirst)
		{
			return ComposeFullName(Honorific, First, null, Last, null, 
				LastNameFirst, true, true, false);
		}

		/// <summary>
		/// Instantiate the FullName
		/// </summary>
		public int ComposeFullName(string Honorific, string First, string Middle, string Last, bool LastNameFirst)
		{
			return ComposeFullName(Honorific, First, Middle, Last, null, 
				LastNameFirst, true, true, false);
		}

		/// <summary>
		/// Instantiate the FullName
		/// </summary>
		public int ComposeFullName(string Honorific, string First, string Middle, string Last, string Suffix, 
			bool LastNameFirst, bool IncludeMiddle, bool IncludeHonorific, bool IncludeSuffix)
		{
			int result = 0;
			this.Clear();
			StringBuilder id = new StringBuilder(512);
			bool noSpaceAfterNamePart = false;

			try
			{
				// Empty parts become null so that they add no separators and are stored as null.
				if ( Honorific == string.Empty ) Honorific = null;
				if ( First == string.Empty ) First = null;
				if ( Middle == string.Empty ) Middle = null;
				if ( Last == string.Empty ) Last = null;
				if ( Suffix == string.Empty ) Suffix = null;

				// compose the full name: Last comes first.
				if ( LastNameFirst )
				{
					// get the name in Last, First, Middle, Honorific, Suffix order
					if ( Last != null ) id.AppendFormat("{0}", Last);
					// Example: Smith, John, Q and Dr. give "Smith, John Q, Dr."; adding the suffix
					// Jr with IncludeSuffix gives "Smith, John Q, Dr., Jr".
					if ( id.Length > 0 && First != null )
					{
						id.AppendFormat("{0}", ",");
						noSpaceAfterNamePart = true;
					}
					if ( First != null )
					{
						if ( id.Length > 0 ) id.AppendFormat("{0}", " ");
						id.AppendFormat("{0}", First);
						noSpaceAfterNamePart = false;
					}
					if ( Middle != null ) 
					{
						if ( IncludeMiddle == true )
						{
							if ( id.Length > 0)id.AppendFormat("{0}", " ");
							id.AppendFormat("{0}", Middle);
							noSpaceAfterNamePart = false;
						}
					}
					if ( Honorific != null )
					{
						if ( IncludeHonorific == true )
						{
							if ( id.Length > 0 )
							{
								if ( noSpaceAfterNamePart == false ) 
									id.AppendFormat("{0}", ",");
								id.AppendFormat("{0}", " ");
							}
							id.AppendFormat("{0}", Honorific);
							noSpaceAfterNamePart = false;
						}
					}
					if ( Suffix != null )
					{
						if ( IncludeSuffix == true )
						{
							if ( id.Length > 0 )
							{
								if ( noSpaceAfterNamePart == false ) 
									id.AppendFormat("{0}", ",");
								id.AppendFormat("{0}", " ");
							}
							id.AppendFormat("{0}", Suffix);
							noSpaceAfterNamePart = false;
						}
					}
				}
				else
				{
					// get the name in Honorific, First, Middle, Last, Suffix order
					if ( Honorific != null )
					{
						if ( IncludeHonorific == true )
						{
							id.AppendFormat("{0}", Honorific);
						}
					}
					// In this order single spaces separate the parts, for example "Dr. John Q
					// Smith Jr".
					if ( First != null )
					{
						if ( id.Length > 0 ) id.AppendFormat("{0}", " ");
						id.AppendFormat("{0}", First);
					}
					if ( Middle != null )
					{
						if ( IncludeMiddle == true )
						{
							if ( id.Length > 0 ) id.AppendFormat("{0}", " ");
							id.AppendFormat("{0}", Middle);
						}
					}
					if ( Last != null )
					{
						if ( id.Length > 0 ) id.AppendFormat("{0}", " ");
						id.AppendFormat("{0}", Last);
					}
					if ( Suffix != null )
					{
						if ( IncludeSuffix == true )
						{
							if ( id.Length > 0 ) id.AppendFormat("{0}", " ");
							id.AppendFormat("{0}", Suffix);
						}
					}
				}

				// When nothing was output, for instance only an excluded honorific, 0 is returned
				// and every property stays null.
				if ( id.Length <= 0 ) return result;

				// ATTRIBUTE INSTANCE VALUES
				// set the local string attributes
				this.honorific = Honorific;
				// Parts are stored even when the Include flags left them out of FullName.
				this.first = First;
				this.middle = Middle;
				this.last = Last;
				this.suffix = Suffix;
				// set the salutation
				if ( this.honorific != null && this.last != null )
				{
					// An honorific with a last name gives a salutation such as "Dr. Smith"; with
					// no honorific the salutation is the first name; an honorific with no last
					// name leaves it null.
					this.salutation = this.honorific + " " + this.last;
				}
				else if ( this.honorific == null && this.first != null )
				{
					this.salutation = this.first;
				}
				// set the full name instance value, return result is length
				this.fullname = id.ToString();
				// The return value is the FullName length, so 0 always means no name was set.
				result = this.fullname.Length;

				return result;
			}
			catch ( Exception ex )
			{
				// On any failure all properties are cleared and 0 is returned.
				WSErrLog.ExceptionHandler(ex);
				this.Clear();
				return 0;
			}
		}

		#endregion
	}
}
