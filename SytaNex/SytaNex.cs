using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;

namespace SytaNex
{
	/// <summary>
	/// Summary description for WSSettings.
	/// </summary>
	/// 

	// Settings are stored using username SYSADM to supply defaults for other users.
	// If login info not available, then code factory defaults for what we want.

	public sealed class WSSettings
	{
		//
		// Username used for System Defaults:
		//
		private const string _SystemDefaultsUserName = "SYSADM";

		//
		// Prevent initializing settings more frequently than once every n seconds:
		//
		private const int _MinimumRefreshIntervalSeconds = 10;

		//
		// Hashtable of defined settings.
		//  => Items keyed by KeyWord.
		//
		private static Hashtable _Settings = new Hashtable(200);

		//
		// Current login info container:
		//
		private static WSLoginInfo _LoginInfo = new WSLoginInfo();

		//
		// Track the username and database of the last refresh:
		//
		private static string _LastUserName = null;
		/// <summary>
		/// Both stay null until a load for a user completes; reads and saves compare the current
		/// login against them.
		/// </summary>
		private static string _LastDataBase = null;


		//
		// Enforce Static reference only:
		//
		private WSSettings()
		{
		}

		/// <summary>
		/// Runs once at first use of the class; an exception here fails the type initializer, and
		/// the class stays unusable for the rest of the process.
		/// </summary>
		static WSSettings()
		{
			//
			// Initialize Settings:
			//
			InitializeSettings();
		}


		//
		// Provide a labels collection:
		//
		public sealed class Labels
		{
			//
			// Selected setting key names:
			//
			public const string aakOutlookLogLinks   = "AAKOUTLOOKLOGLINKS";
			/// <summary>
			/// Each value must match a key added in SetFactoryDefaults exactly, in uppercase,
			/// because the table lookup is case-sensitive; a label with no entry makes reads throw.
			/// </summary>
			public const string aakOutlookLogNotes   = "AAKOUTLOOKLOGNOTES";
			public const string aakOutlookLogFile    = "AAKOUTLOOKLOGFILE";

			public const string olContactsExportEnabled = "OLCONTACTEXPORTENABLED";
			public const string olContactsSynchEnabled  = "OLCONTACTSYNCHENABLED";
			public const string olCalendarSynchEnabled  = "OLCALENDARSYNCHENABLED";

			public const string olContactsMaxImportEach = "OLCONTACTSMAXIMPORTEACH";

			public const string olCategoryForExpContacts = "OLDFLTCATFOREXPORT";

			public const string olActCodeExportedAppts   = "OLDFLTAPPTACTCODE";
			
			public const string olPhoneNumberMappingType = "OLPNUMMAPPINGTYPE";

			public const string olGoodLinkIndexes          = "OLGOODLINKINDEXES";
			public const string olActiveSyncIndexes        = "OLACTIVESYNCINDEXES";
			public const string olPalmOSIndexes            = "OLPALMOSINDEXES";
			public const string olWindowsMobileIndexes     = "OLWINDOWSMOBILEINDEXES";
			public const string olOtherIndexes             = "OLOTHERINDEXES";
			public const string olBlackBerryIndexes        = "OLBLACKBERRYINDEXES";

			// Added 20080707:
			// Whereby-labeled phone numbers get updated in Outlook to match the named labels, and extra numbers are dropped.
			public const string olSyn_Business2   = "OLSYN_BUSINESS2"; // "BUSINESS2~WORK2~WORK 2"
			public const string olSyn_BusinessFax = "OLSYN_BUSINESSFAX"; // "WORK FAX~FAX"
			public const string olSyn_Business    = "OLSYN_BUSINESS"; // "WORK~DIRECT~MAINLINE~MAIN LINE~MAIN"
			// Only one whereby phone is synched for Company field:
			public const string olSyn_Company     = "OLSYN_COMPANY";
			public const string olSyn_HomeFax     = "OLSYN_HOMEFAX";
			public const string olSyn_Home2       = "OLSYN_HOME2"; // "HOME2"
			public const string olSyn_Home        = "OLSYN_HOME";
			public const string olSyn_OtherFax    = "OLSYN_OTHERFAX";
			public const string olSyn_Mobile      = "OLSYN_MOBILE"; // "CELL" 
			// Only one whereby phone is synched for Assistant field:
			public const string olSyn_Assistant   = "OLSYN_ASSISTANT";
			// Following all have no additional whereby value and only one whereby phone is synched:
			public const string olSyn_Callback    = "OLSYN_CALLBACK";
			public const string olSyn_Car         = "OLSYN_CAR";
			public const string olSyn_Pager       = "OLSYN_PAGER";
			public const string olSyn_Radio       = "OLSYN_RADIO";
			public const string olSyn_ISDN        = "OLSYN_ISDN";
			public const string olSyn_Primary     = "OLSYN_PRIMARY";
			public const string olSyn_Other       = "OLSYN_OTHER";
			public const string olSyn_Telex       = "OLSYN_TELEX";
			public const string olSyn_TTYTTD      = "OLSYN_TTYTTD";

			private Labels()
			{
			}
		
		} // end of Labels class




		/// <summary>
		/// One setting's current value, the user it came from, and how often GetSettingValue
		/// reloads it from the database.
		/// </summary>
		public class setting
		{
			private string _settingvalue = null;
			/// <summary>
			/// Names the source of the current value; the database loads replace it with SYSADM or
			/// the user's name.
			/// </summary>
			private string _username = "FACTORY";   // username for current value
			private string _keyname = null;
			private string _factorydefault = null;
			private bool _allowsystemdefault = true;
			/// <summary>
			/// Zero means reads never query the database between full loads; values from 1 to 9 are
			/// raised to 10 seconds.
			/// </summary>
			private int _refreshintervalseconds = 0;  // zero => don't refresh
			/// <summary>
			/// MinValue makes a timed setting due for reload at its first read, unless a full load
			/// has stamped it.
			/// </summary>
			private DateTime _lastrefreshdatetime = DateTime.MinValue;

			//
			// Constructor for a setting with or without string factory default value
			//
			public setting(string KeyName, string FactoryDefault)
			{
				// This form allows the SYSADM value and never refreshes on its own.
				_keyname = KeyName;
				_factorydefault = FactoryDefault;
				_settingvalue = FactoryDefault;
			}

			//
			// Constructor as above but with more flexible options
			//
			public setting(
				string KeyName, string FactoryDefault,
				bool AllowSystemDefault,
				int RefreshIntervalSeconds
				)
			{
				_keyname = KeyName;
				_factorydefault = FactoryDefault;
				_allowsystemdefault = AllowSystemDefault;
				_refreshintervalseconds = RefreshIntervalSeconds;

				_settingvalue = FactoryDefault;
			}


			public string SettingValue
			{
				set
				{
					_settingvalue = value;
				}
				get
				{
					return _settingvalue;
				}
			}
			public string UserName
			{
				set
				{
					_username = value;
				}
				get
				{
					return _username;
				}
			}
			public DateTime LastRefreshDateTime
			{
				set
				{
					_lastrefreshdatetime = value;
				}
				get
				{
					return _lastrefreshdatetime;
				}
			}
			public string KeyName
			{
				get
				{
					return _keyname;
				}
			}
			public string FactoryDefault
			{
				get
				{
					return _factorydefault;
				}
			}
			public bool AllowSystemDefault
			{
				get
				{
					return _allowsystemdefault;
				}
			}
			public int RefreshIntervalSeconds
			{
				get
				{
					return _refreshintervalseconds;
				}
			}
		}

			
		//
		// InitializeSettings is used to intialize (or refresh) all settings.
		//
		public static void InitializeSettings() 
		{
			// A null user name makes the load use the user name from the login info.
			InitializeSettings(null);
		}
		public static void InitializeSettings(string username)
		{
			// Factory defaults are set first, so a value deleted from the database falls back to
			// its default instead of keeping the old one.
			try
			{
				//
				// Load defaults
				//
				SetFactoryDefaults();

				//
				// See if we can get login info.  Note, a user name is found in
				// WSSecDLL.dll, even though we may be using this code in a 
				// remoting kind of situation--still need login info to get at database
				// and a username.
				//
				if (!_LoginInfo.InitializeFromWSSecDLL())
				{
					// With no login only factory defaults are in place, and the last user and
					// database keep their previous values.
					WSErrLog.WriteMsgToLogFile(
						"Attempt to initialize WinSearch Settings without login info.\r\n" +
						"WinSearch Factory Defaults being used.\r\n"
					);
					return;
				}

				//
				// It's possible still we don't have any username....
				//
				if (username == null || username == string.Empty)
				{
					username = _LoginInfo.UserName;
					// With no user name neither SYSADM nor user rows are read, so factory defaults
					// remain.
					if (username == null || username == string.Empty) return;
				}
			
				//
				// Load whatever settings have been made by WS:
				//
				LoadSystemDefaultsFromDataBase();
				// Runs after the SYSADM load so that a user's own row for the same key overwrites
				// the SYSADM value.
				LoadUserSettingsFromDataBase(username);

				//
				// Update timestamps on settings:
				//
				DateTime now = DateTime.Now;
				// Every setting is stamped, including those with no row, so a timed setting waits
				// a full interval before its first single reload.
				foreach (DictionaryEntry de in _Settings)
				{
					setting thissetting = (setting)de.Value;
					thissetting.LastRefreshDateTime = now;
				}
			
				//
				// Update last user name and database:
				//
				_LastUserName = username;
				// Recorded only after both loads succeed; GetSettingValue reloads everything and
				// SaveValue refuses to write when the login no longer matches these.
				_LastDataBase = _LoginInfo.DatabaseName;
			}
			catch (Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				// Each method up the chain logs and rethrows, so one failure can appear several
				// times in the log.
				throw z;
			} // end of case exception

		} // end of Initialize Settings







		//
		// SetFactoryDefaults clears the existing settings defs and repopulates
		// them with factory defaults.
		//
		private static void SetFactoryDefaults()
		{
			//
			// Initialize Settings:
			//
			_Settings.Clear();

			//
			// Populate Settings with current choices and their factory defaults.
			// Each setting in this block needs also an entry in a calling block
			// in this code, elsewhere this setting will default to null.
			//
			//
			// Note, typically if the item has low reference count, don't auto-refresh it.
			//   ***** KEYNAME MUST BE UPPERCASE ******
			//

			_Settings["OLDFLTAPPTACTCODE"]  = new setting("OLDFLTAPPTACTCODE",  null);
			_Settings["OLDFLTCATFOREXPORT"] = new setting("OLDFLTCATFOREXPORT", null);
			//
		  _Settings["AAKOUTLOOKLOGFILE"]  = new setting("AAKOUTLOOKLOGFILE",  "True");
			_Settings["AAKOUTLOOKLOGLINKS"] = new setting("AAKOUTLOOKLOGLINKS", "False");
			_Settings["AAKOUTLOOKLOGNOTES"] = new setting("AAKOUTLOOKLOGNOTES", "True");
			//
			_Settings["OLCONTACTEXPORTENABLED"] = new setting(
				"OLCONTACTEXPORTENABLED", "False", 
				false,    // must be an explicit user choice
				60 * 1);  // refresh every minute
			_Settings["OLCONTACTSYNCHENABLED"] = new setting(
				"OLCONTACTSYNCHENABLED", "False", 
				false,    // must be an explicit user choice
				60 * 1);  // refresh every minute
			_Settings["OLCONTACTSMAXIMPORTEACH"] = new setting(
				"OLCONTACTSMAXIMPORTEACH", "20",
				false,    // must be an explicit user choice
				60 * 1);  // refresh every minute
			_Settings["OLCALENDARSYNCHENABLED"] = new setting(
				"OLCALENDARSYNCHENABLED", "False", 
				false,    // must be an explicit user choice
				60 * 1); // refresh every minute
			_Settings["OLPNUMMAPPINGTYPE"] = new setting(
				"OLPNUMMAPPINGTYPE", 0.ToString(), 
				false,    // must be an explicit user choice
				0);       // no auto-refresh

			//
			_Settings["OLGOODLINKINDEXES"] = new setting(
				"OLGOODLINKINDEXES", "1~2~6~8~12",
				true, // system default can be used
				0);   // no auto-refresh
			_Settings["OLACTIVESYNCINDEXES"] = new setting(
				"OLACTIVESYNCINDEXES", "1~2~6~8~12",
				true, // system default can be used
				0);   // no auto-refresh
			_Settings["OLPALMOSINDEXES"] = new setting(
				"OLPALMOSINDEXES", "1~2~6~8~12",
				true, // system default can be used
				0);   // no auto-refresh
			_Settings["OLWINDOWSMOBILEINDEXES"] = new setting(
				"OLWINDOWSMOBILEINDEXES", "1~2~6~8~12",
				true, // system default can be used
				0);   // no auto-refresh
			_Settings["OLOTHERINDEXES"] = new setting(
				"OLOTHERINDEXES", "1~2~6~8~12",
				true, // system default can be used
				0);   // no auto-refresh
			_Settings["OLBLACKBERRYINDEXES"]			 = new setting(
				"OLBLACKBERRYINDEXES", "1~2~6~8~12~0~5~16",	  // Extra default indexes based on field def URL provided May 2013
				true, // system default can be used
				0);   // no auto-refresh
			
			// Added 20080707:
			// Whereby-labeled phone numbers get updated in Outlook to match the named labels, and extra numbers are dropped.
			_Settings[Labels.olSyn_Business2] = new setting(
					Labels.olSyn_Business2, "BUSINESS2~WORK2~WORK 2", true, 0);
			_Settings[Labels.olSyn_BusinessFax] = new setting(
					Labels.olSyn_BusinessFax, "WORK FAX~FAX", true, 0);
			_Settings[Labels.olSyn_Business] = new setting(
					Labels.olSyn_Business, 
					"WORK~DIRECT~MAINLINE~MAIN LINE~MAIN", true, 0);
					// Business phone setting is outlier as matches on substring, not full string ("WORK 2" is not an exact match)
			// Only one whereby phone is synched for Company field:
			_Settings[Labels.olSyn_Company] = new setting(
					Labels.olSyn_Company, null, true, 0);
			_Settings[Labels.olSyn_HomeFax] = new setting(
					Labels.olSyn_HomeFax, null,	true, 0);
			_Settings[Labels.olSyn_Home2] = new setting(
					Labels.olSyn_Home2, "HOME2", true, 0);
			_Settings[Labels.olSyn_Home] = new setting(
					Labels.olSyn_Home, null, true, 0);
			_Settings[Labels.olSyn_OtherFax] = new setting(
					Labels.olSyn_OtherFax, null, true, 0);
			_Settings[Labels.olSyn_Mobile] = new setting(
					Labels.olSyn_Mobile, "CELL", true, 0);
			// Only one whereby phone is synched for Assistant field:
			_Settings[Labels.olSyn_Assistant] = new setting(
					Labels.olSyn_Assistant, null, true, 0);
			// Following all have no additional whereby value and only one whereby phone is synched:
			_Settings[Labels.olSyn_Callback] = new setting(
					Labels.olSyn_Callback, null, true, 0);
			_Settings[Labels.olSyn_Car] = new setting(
					Labels.olSyn_Car, null, true, 0);
			_Settings[Labels.olSyn_Pager] = new setting(
					Labels.olSyn_Pager, null, true, 0);
			_Settings[Labels.olSyn_Radio] = new setting(
					Labels.olSyn_Radio, null, true, 0);
			_Settings[Labels.olSyn_ISDN] = new setting(
					Labels.olSyn_ISDN, null, true, 0);
			_Settings[Labels.olSyn_Primary] = new setting(
					Labels.olSyn_Primary, null, true, 0);
			_Settings[Labels.olSyn_Other] = new setting(
					Labels.olSyn_Other, null, true, 0);
			_Settings[Labels.olSyn_Telex] = new setting(
					Labels.olSyn_Telex, null, true, 0);
			_Settings[Labels.olSyn_TTYTTD] = new setting(
					Labels.olSyn_TTYTTD, null, true, 0);

			//
		} // end of SetFactoryDefaults


		//
		// SqlQuote doubles single quotes so a value can be placed inside a SQL string literal
		//
		private static string SqlQuote(string value)
		{
			// Null passes through, and AppendFormat then writes it as an empty string. Example:
			// O'Neil becomes O''Neil.
			if (value == null) return null;
			return value.Replace("'", "''");
		}
		
			
			
		//
		// LoadSystemDefaultsFromDataBase loads the set of system default setting values
		//  --If SYSADM changes a setting, these changes will be seen by all users
		//
		private static void LoadSystemDefaultsFromDataBase()
		{
			try
			{
				//
				// If the constant is empty, then there are no system defaults
				//
				if (_SystemDefaultsUserName == string.Empty) return;

				//
				// Load a new datareader with the set of SYSADM settings
				//
				StringBuilder sqlcmd = new StringBuilder(256);
				// The constant holds no quote, so it is inserted without SqlQuote; a value
				// containing one would need it.
				sqlcmd.AppendFormat(
					"SELECT KEYNAME, STRINGVALUE FROM WSSETTINGS " + 
					"WHERE USERNAME = '{0}'",
					_SystemDefaultsUserName 
				); // end of append

				// Disposing the reader also closes its connection, because SqlHelper opens it with
				// CloseConnection.
				using (SqlDataReader rdr = SqlHelper.ExecuteReader(
					_LoginInfo.ToString(), CommandType.Text, sqlcmd.ToString()
					)) // end of using
				{
					//
					// Read each row:
					//
					while (rdr.Read())
					{
						//
						// Check that we have a KeyName:
						//
						if (!rdr.IsDBNull(0))
						{
							//
							// Get the KeyName, see if it's declared:
							//
							string keyname = rdr.GetString(0);

							// Rows whose key is not declared, or differs in case, are ignored.
							if (_Settings.Contains(keyname))
							{
								//
								// Get the setting container, and set the StringValue curr value:
								//
								setting thissetting = (setting)_Settings[keyname];

								// A setting that disallows system defaults keeps its factory value
								// whatever SYSADM has stored.
								if (thissetting.AllowSystemDefault)
								{
									// A stored NULL replaces the factory default with null here,
									// whereas a single reload treats NULL as no row.
									if (rdr.IsDBNull(1))
										thissetting.SettingValue = null;
									else
										thissetting.SettingValue = rdr.GetString(1);

									thissetting.UserName = _SystemDefaultsUserName;
								} // end of if allowed
							} // end of if defined keyname
						} // end of if no null keyname
					} // end of read records

				} // end of using
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of LoadSystemDefaultsFromDatabase()

		
		
		//
		// LoadUserSettingsFromDataBase loads the set of settings for a specific user.
		//  --In general these should override any system defaults
		//
		private static void LoadUserSettingsFromDataBase(string username)
		{
			try
			{
				//
				// Load a new datareader with the set of settings for username
				//
				StringBuilder sqlcmd = new StringBuilder(256);
				sqlcmd.AppendFormat(
					"SELECT KEYNAME, STRINGVALUE FROM WSSETTINGS " +
					"WHERE USERNAME = '{0}'", 
					SqlQuote(username)
				); // end of append

				using (SqlDataReader rdr = SqlHelper.ExecuteReader(
					_LoginInfo.ToString(), CommandType.Text, sqlcmd.ToString()
					))  // end of using
				{
					//
					// Read each row:
					//
					while (rdr.Read())
					{
						//
						// Check that we have a KeyName:
						//
						if (!rdr.IsDBNull(0))
						{
							//
							// Get the KeyName, see if it's declared:
							//
							string keyname = rdr.GetString(0);

							// User rows apply whether or not the setting allows system defaults;
							// when the user is SYSADM, its rows load here regardless of that flag.
							if (_Settings.Contains(keyname))
							{
								//
								// Get the containing setting, set the StringValue cur value:
								//
								setting thissetting = (setting)_Settings[keyname];

									
								if (rdr.IsDBNull(1))
									thissetting.SettingValue = null;
								else
									thissetting.SettingValue = rdr.GetString(1);

								thissetting.UserName = username;


							} // end of if defined keyname
						} // end of if no null keyname
					} // end of read usersettings

				} // end of using
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of LoadUserSettingsFromDataBase


			
		//
		// LoadIndividualSettingFromDataBase loads just the specified setting for specified username
		//
		private static bool LoadIndividualSettingFromDataBase(string username, string keyname) 
		{
			try
			{
				//
				// Sanity checks:
				//
				if (keyname == null || keyname == string.Empty) return false;

				if (username == null || username == string.Empty) return false;

				if (!_Settings.Contains(keyname)) return false;

				//
				// Load a new datareader with the specified setting for username
				//
				StringBuilder sqlcmd = new StringBuilder(256);
				sqlcmd.AppendFormat(
					"SELECT STRINGVALUE FROM WSSETTINGS " +
					"WHERE KEYNAME = '{0}' AND USERNAME = '{1}'", 
					SqlQuote(keyname), SqlQuote(username)
				); // end of append

				// Only the first row is read; any further rows for the same key and user are
				// ignored.
				using (SqlDataReader rdr = SqlHelper.ExecuteReader(
					_LoginInfo.ToString(), CommandType.Text, sqlcmd.ToString()
					))  // end of using
				{
					//
					// There should be only one row, but we'll let the caller worry about
					// if there are multiple rows:
					//
					if (rdr.Read())
					{
						//
						// Check for null value:
						//
						if (!rdr.IsDBNull(0))
						{
							//
							// Get the containing setting, set the StringValue cur value,
							// timestamp it:
							//
							setting thissetting = (setting)_Settings[keyname];

							// Reached only for a non-NULL value; a NULL counts as no row and
							// returns false, leaving the caller's factory default in place.
							thissetting.SettingValue = rdr.GetString(0);
							thissetting.UserName = username;
							// Stamped only when a value is found; if neither lookup finds one, the
							// old stamp stays and every later read queries the database again.
							thissetting.LastRefreshDateTime = DateTime.Now;
							return true;
						} // end if not null setting value
					} // end of if found setting row
				} // end of using
				
				//
				// If fell thru, no setting for this combination of keyname and username:
				//
				return false;
			} // end of try
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of LoadIndividualSettingFromDataBase


		//
		// IntegerValueError is used to log errors for conversion of a setting
		// to integer value
		//
		private static int IntegerValueError(string errmsg)
		{
			ValueErrorHandler(errmsg);
			return 0;
		}

		//
		// BooleanValueError is used to log errors for conversion of a setting
		// to boolean value
		//
		private static bool BooleanValueError(string errmsg)
		{
			ValueErrorHandler(errmsg);
			return false;
		}

		//
		// ValueErrorHandler is used for logic shared by the above two.
		//
		private static void ValueErrorHandler(string errmsg)
		{
			//
			// Get an exception, log it and let it percolate up.
			//
			Exception x = new Exception(errmsg);
			WSErrLog.ExceptionHandler(x);
			throw x;
		}
			
		//
		// GetSettingValue returns the setting value for a keyname
		//
		private static string GetSettingValue(string keyname) 
		{
			try 
			{
				//
				// Sanity and security checks:
				//
				if (keyname == null || keyname == string.Empty)
					throw new Exception("Null or Missing KeyWord Value in WSSettings.CheckResetGetSettingValue");

				// Login info is read on every access, so a change of user or database is noticed
				// at the next read.
				if (!_LoginInfo.InitializeFromWSSecDLL())
					throw new Exception("Unable to get database connection info in WSSettings.CheckResetGetSettingValue");

				//
				// Refresh the user settings if username or database have changed:
				//
				if (_LoginInfo.UserName     != _LastUserName || 
					  _LoginInfo.DatabaseName != _LastDataBase)
				{
					// A change of user or database discards all cached values and reloads every
					// setting for the login's user.
					InitializeSettings(); 
				} // end if refresh user and database settings

				//
				// Get the indicated setting.  It's thought that it must be
				// in our hashtable as we're required to log settings we want.
				// The only exception we catch is the factory setting--which
				// may be null.
				//
				if (!_Settings.Contains(keyname))
					throw new Exception("Request for uninitialized setting in WSSettings.CheckResetGetSettingValue");

				// The key is not uppercased here, unlike in SaveValue, so callers must pass the
				// uppercase names from Labels.
				setting rsetting = (setting)_Settings[keyname];

				//
				// See if there's a refresh for this setting, see if we need it now:
				//
				if (rsetting.RefreshIntervalSeconds == 0) 
				{
					return rsetting.SettingValue; // no refresh for this setting
				} // end of if no auto-refresh on this setting

				//
				// Check timestamp, see if we should use current value
				//
				int refreshinterval;

				// Example: a 60-second setting is used as is; a 5-second one is treated as 10
				// seconds.
				if (rsetting.RefreshIntervalSeconds < _MinimumRefreshIntervalSeconds)
					refreshinterval = _MinimumRefreshIntervalSeconds;
				else
					refreshinterval = rsetting.RefreshIntervalSeconds;

				TimeSpan tsrefreshinterval = new TimeSpan(0,0,refreshinterval);
					
				DateTime nextrefreshtime   = rsetting.LastRefreshDateTime;

				// Example: stamped at 12:00:00 with a 60-second interval, reads before 12:01:00
				// return the cached value and a read at 12:01:00 or later reloads.
				nextrefreshtime += tsrefreshinterval;

				DateTime now = DateTime.Now; // get "now" once here.
				now.ToString(); // Convert it to string to get it out of New Year's Day's Date (01/01/1753?)
				nextrefreshtime.ToString(); // Similarly?  Did both.

				// Strictly later, so a read exactly at the due time reloads. The reload first
				// resets to the factory default, so with no user or SYSADM row the value reverts
				// instead of going stale. The user's row wins, and SYSADM is queried only when the
				// user has none, is not SYSADM, and the setting allows system defaults.
				if (nextrefreshtime > now)
				{
					return rsetting.SettingValue; // not this time around
				} // end of if no refresh settingvalue

			
				//
				// Get new settingvalue by resetting it to its factory default, then
				// overwriting it with context sensitive setting.  This handles 
				// the case where the setting is deleted at some point but we need to
				// reset to "blank".
				//
				rsetting.SettingValue = rsetting.FactoryDefault;

				//
				// Preferentially use current username, otherwise use system default:
				//
				if (!LoadIndividualSettingFromDataBase(_LoginInfo.UserName, keyname) &&
						_LoginInfo.UserName != _SystemDefaultsUserName && rsetting.AllowSystemDefault)
					LoadIndividualSettingFromDataBase(_SystemDefaultsUserName, keyname);

				//
				// Return the new value
				//
				return rsetting.SettingValue;
			} // end of try
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of CheckResetGetSettingValue




		//
		// Get String Value
		//
		public static string GetStringValue(string keyname)
		{
			//
			// Returns null or empty string for non-initialized setting
			//
			try 
			{
				return GetSettingValue(keyname);
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of GetStringValue

		//
		// Get Integer Value
		//
		public static int GetIntegerValue(string keyname)
		{
			//
			// Throws exception for invalid int and for null or
			// empty setting.
			//
			try 
			{
				string val = GetSettingValue(keyname);
				// Example: " 20 " reads as 20; an empty or blank value throws instead of reading
				// as zero.
				if (val != null) val = val.Trim();
				if (val == null || val == string.Empty)
					throw new Exception(
						"Attempt to retrieve null or empty WinSearch setting as integer, " + 
						"KeyName: '" + keyname + "'"
					);

				try
				{
					// Any parse failure, including a number beyond the Int32 range or a decimal
					// such as "20.0", is reported with the message below.
					return int.Parse(val);
				}
				catch
				{
					throw new Exception(
						"Attempt to retrieve non-integer WinSearch setting as integer, " +
						"KeyName: '" + keyname + "', Value: " + val
					);
				}

			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch
				
		} // end of get integer value




		//
		// Get Boolean Value
		//
		public static bool GetBooleanValue(string keyname)
		{
			// Throws exception for non-convertible string
			// and for null or empty setting

			try 
			{
				string val = GetSettingValue(keyname);
				if (val != null) val = val.Trim();
				if (val == null || val == string.Empty)
					throw new Exception(
						"Attempt to retrieve null or empty WinSearch setting as boolean, " +
						"KeyName: '" + keyname + "', Value: " + val
					);  
				// The words match in any case: "false", "FALSE" and "0" read as false, while "yes"
				// or "2" throw.
				if (val.ToUpper() == "FALSE" || val == "0")
					return false;

				if (val.ToUpper() == "TRUE" || val == "1")
					return true;

				throw new Exception(
					"Attempt to retrieve non-boolean WinSearch setting as boolean, " +
					"KeyName: '" + keyname + "', Value: " + val
				);
			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch

		} // end of GetBooleanValue



		//
		// Returns true if has the setting defined, false otherwise
		//
		public static bool ContainsKey(string keyname)
		{
			try 
			{
				// Checks only the declared keys, with no login or database access; the lookup is
				// case-sensitive, and a null key throws from Hashtable.
				if (_Settings.ContainsKey(keyname)) return true;
				return false;			
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of ContainsKey




		//
		// Save a Setting Value.  Can be selectively used for user or SYSADM configs
		//
		public static void SaveValue(string keyname, string newvalue) 
		{
			try 
			{
				//
				// Sanity and security checks:
				//
				if (!_LoginInfo.InitializeFromWSSecDLL())
					throw new Exception(
						"Unable to get database connection info in WSSettings.SaveValue\r\n" + 
						"KeyName: '" + keyname + "', Value: '" + newvalue + "''"
					);

				string loginusername = _LoginInfo.UserName;

				// An empty key is ignored silently, but only after the login check has passed.
				if (keyname == null || keyname == string.Empty) return;

				// Keys are stored uppercase, so "olsyn_home" saves the OLSYN_HOME setting.
				keyname = keyname.ToUpper();

				//
				// Check on refresh for username, database--can't change the "factory settings"
				//
				if (_LastDataBase != _LoginInfo.DatabaseName)
					throw new Exception(
						"WSSettings.SaveValue called for other than current database:\r\n" + 
						"KeyName: '" + keyname + "', Value: '" + newvalue + 
						"', Database: '" + _LoginInfo.DatabaseName + "'"
					);

				if (loginusername != _LastUserName)
					throw new Exception(
						"WSSettings.SaveValue called for other than current user:\r\n" + 
						"KeyName: '" + keyname + "', Value: '" + newvalue + 
						"', User: '" + loginusername + "'"
					);

				//
				// Check that keyname is in our tracked settings, this
				// error check would be kind of a 'legacy' check
				//
				if (!_Settings.Contains(keyname))
					throw new Exception(
						"WSSettings.SaveValue called for non-existent setting (keyname):\r\n" + 
						"KeyName: '" + keyname + "', Value: '" + newvalue + 
						"', User: '" + loginusername + "'"
					);
				//
				// Make sure SQL value argument is correct
				//
				string newvaluearg;

				// A null value is written as SQL NULL, not as the text. The batch below updates
				// the user's row if present and inserts it otherwise.
				if (newvalue == null)
					newvaluearg = "NULL";
				else
					newvaluearg = "'" + SqlQuote(newvalue) + "'";

				//
				// Build the SQL command to update this setting
				//
				StringBuilder sqlcmd = new StringBuilder(8200); // some setting could be very large...

				//
				// Substitute all three variables into the SQL statement, use 
				// old escape character for the substitution symbol:
				//
				sqlcmd.AppendFormat(
					"IF EXISTS (SELECT * FROM WSSETTINGS WHERE KEYNAME = '{0}' AND USERNAME = '{1}') " + 
					"  UPDATE WSSETTINGS SET STRINGVALUE = {2} WHERE KEYNAME = '{0}' AND USERNAME = '{1}' ELSE " +
					"  INSERT INTO WSSETTINGS(KEYNAME, USERNAME, STRINGVALUE) VALUES('{0}','{1}',{2})",
					SqlQuote(keyname), SqlQuote(loginusername), newvaluearg
				); // end of append


				//
				// Call execute to perform the update.
				//
				SqlHelper.ExecuteNonQuery(
					_LoginInfo.ToString(), CommandType.Text, sqlcmd.ToString()
				);

				//
				// Update the hashtable with our new setting:
				//
				setting rsetting = (setting)_Settings[keyname];
				// The cache changes only after the database write succeeds, so a failed write
				// leaves it unchanged.
				rsetting.SettingValue = newvalue;
				// The fresh stamp delays the next timed reload by a full interval.
				rsetting.LastRefreshDateTime = DateTime.Now;

			}
			catch (System.Exception y)
			{
				WSErrLog.ExceptionHandler(y);
				throw y;
			} // end of catch
				
		} // end of save setting




		//
		// Save value implemented as overloads for Integer and Boolean values
		//
		public static void SaveValue(string keyname, bool newvalue)
		{
			// bool.ToString writes "True" or "False", which GetBooleanValue reads back.
			SaveValue(keyname, newvalue.ToString());

		}// end of boolean save



		public static void SaveValue(string keyname, int newvalue)
		{
			SaveValue(keyname, newvalue.ToString());

		}// end of integer save








	} // end of WSSettings class

















	/// <summary>
	/// Summary description for WSSqlFuncs.
	/// </summary>
	/// 
	public class WSSqlFuncs
	{
		//
		// Constructor enforces static reference
		//
		private WSSqlFuncs()
		{		
		}



		//
		// Open named SQL server connection, used for ADO NET 1.0
		//
		public static void OpenNamedSqlServerConnection(ref SqlConnection cn, string connString)
		{
			try
			{
				//
				// Instantiate, if necessary
				//
				if (cn == null)
				{
					// The new connection goes back through ref; the caller owns it and must close
					// it.
					cn = new SqlConnection();
				}

				//
				// If not Open yet, open it
				//
				if (cn.State == ConnectionState.Closed)
				{
					// Only a Closed connection is given connString; in any other state it is left
					// as is and connString is ignored.
					cn.ConnectionString = connString;
					// An empty connection string returns without error and leaves the connection
					// closed.
					if (cn.ConnectionString.Length <= 0) return;
					cn.Open();
				} // end if not open yet
			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch

		} // end of OpenNamedServerConnection



		//
		// Close shared server connection
		//
		public static void CloseNamedSqlServerConnection(ref SqlConnection cn)
		{
			try
			{
				//
				// If not instantiated, we've got nothing to do
				//
				if (cn == null) return;

				//
				// If not Open, we've got nothing to do
				//
				if (cn.State == ConnectionState.Closed) return;

				//
				// Close it, null it
				//
				cn.Close();
				// Only an open connection is nulled; a closed one passed in keeps the caller's
				// reference.
				cn = null;
			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch
		} // end of close shared server connection




		//
		// Close shared SQL data reader
		//
		public static void CloseNamedSqlDataReader(ref SqlDataReader rdr)
		{
			try
			{
				//
				// If not instantiated, we've got nothing to do
				//
				if (rdr == null) return;

				//
				// Close it if still open, null it
				//
				if (!rdr.IsClosed)
					rdr.Close();
				// The reference is nulled even when the reader was already closed.
				rdr = null;
			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch
		} // end of close shared data reader




		//
		// Cancel a SQL command:
		//
		public static void CancelNamedSqlCommand(ref SqlCommand cmd)
		{
			try
			{
				if (cmd == null) return;
				// Cancel is attempted only on an open connection, and it has no effect when
				// nothing is running on the command.
				if (cmd.Connection == null) return;

				//
				// Only an open connection can be executing a command now...
				//
				if (cmd.Connection.State == ConnectionState.Open)
				{
					//
					// Cancel the command
					//
					cmd.Cancel();
				}

			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch
		} // end of CancelCommand





		//
		// GetConnectionString Retrieves the connection string passed by
		// the calling WinSearch DLL
		//
		public static string GetConnectionString_DeprecatedByVista()
		{
			// nulls come back as empty strings...
			StringBuilder connstr = new StringBuilder(256);
			int status = WSProcWrapper.GetConnectionString(connstr);

			// Any status not above zero, negative ones included, returns null.
			if (status > 0)
				return connstr.ToString();

			return null; // status code zero indicates null returned

		} // end of GetConnectionStringDeprecatedByVista




		//
		// Select count returns the integer value count of a select
		// or -1 for error.
		//
		// All the arguments are strings that would be appended intermediary:
		//
		// table="object", where="optional_certain_objects"
		//	 which would build a statement like:
		//
		//			SELECT Count(*) FROM object WHERE certain_objects
		//
		public static int SelectCountFromTable(
			string table, string where, string connString
			)
		{
			// Returns the count or -1 for error

			try
			{
				//
				// Minimal error checking needed
				//
				if (table == null || table == string.Empty) return -1;
				if (connString == null || connString == string.Empty) return -1;


				//
				// Count defaults to error condition:
				//
				int nrrecords = -1;

				string selectstmt = null;

				//
				// Build the select statement, allowing the canonical
				// null where or where not null requests:
				//
				if (where == null || where == string.Empty)
				{
					selectstmt =
						"SELECT COUNT(*) FROM " + table;
				}
				else 
				{
					where = where.TrimStart();
					// A clause that already starts with WHERE and a space, in any case, is
					// appended as is. Example: table "T" with "id > 5" gives "SELECT COUNT(*) FROM
					// T WHERE id > 5", and "where id > 5" is used unchanged.
					string wheresubstr = (where.Length >= 6 ? where.Substring(0,6) : where).ToUpper();
					string blankwheresubstr = (where.Length >= 7 ? where.Substring(0,7) : where).ToUpper();
					if (wheresubstr == "WHERE " || blankwheresubstr == " WHERE ")
					{
						selectstmt =
							"SELECT COUNT(*) FROM " + table + " " + where;
					}
					else 
					{
						selectstmt =
							"SELECT COUNT(*) FROM " + table + " WHERE " + where;
					}
				}

				//
				// Ship the select statement off to process the scalar(s)
				//
				nrrecords = System.Convert.ToInt32(
					SqlHelper.ExecuteScalar(
					connString, CommandType.Text, selectstmt
					) // end of execute args
					) ; // end of convert and assign


				//
				// success--return number of rows counted
				//
				return nrrecords;
			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				// Any failure, including a NULL result or a failed connection, returns -1, which
				// stays distinct from a count of zero.
				return -1;
			}

		} // end of SelectCountFromTable


		//
		// GetServerDateTime returns now DateTime from SQL Server
		//
		public static DateTime GetServerDateTime(string connString)
		{
			// Returns WSNull for errors.
			DateTime servertime = WSDateTime.WSNull;

			try
			{
				if (connString == null || connString == string.Empty ) 
					return servertime;

				// GETDATE is read through a table named DUMMY. With no row in it the result is
				// null and WSNull is returned; with several rows the first is used.
				object objdatetime = SqlHelper.ExecuteScalar(
					connString, CommandType.Text, "SELECT GETDATE() FROM DUMMY"
					); // end of execute

				if (objdatetime is DateTime)
					servertime = Convert.ToDateTime (objdatetime);

				return servertime;
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				return servertime;
			}

		} // end of GetServerDateTime




		//
		// GetNewDBEntityID returns ID after updating the specified ID table
		//
		public static int GetNewDBEntityID(string connString, string IDTableName)
		{
			try
			{
				// One statement increments and returns the new value. Example: ID 41 becomes 42,
				// and 42 is returned.
				string sqlcmdstr =
					"UPDATE " + IDTableName + " SET ID = ID + 1 OUTPUT INSERTED.ID";

				// Every row of the table is incremented and the first value is returned. The cast
				// needs an int column, and with no row the null result makes it throw.
				return (int) SqlHelper.ExecuteScalar(
					connString, CommandType.Text, sqlcmdstr
					);
			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch

		} // end of GetNewEntityID



		//
		// Get integer WSRowID of specified object.
		//
		// Returns null instead of 0 for no row select found.
		//
		public static string GetWSRowIDAsString(
			string tablename, string where, string connString
			)
		{
			try
			{
				//
				// Build the SQL command for the select and fetch count
				//
				string sqlcmdstr = 
					"SELECT CONVERT(BIGINT,WSROWID) FROM " + 
					tablename   + 
					" WHERE " + where; 

				// With no matching row, ExecuteScalar gives null and Convert.ToInt64 turns it into
				// 0, which the test below returns as null. With several rows, the first is used.
				long rownr = 0;

				//
				// Call execute to perform the fetch of the count
				//
				rownr = Convert.ToInt64(
				SqlHelper.ExecuteScalar (
					connString, CommandType.Text, sqlcmdstr
					)
					);
				//
				// Return null if row count not positive.  This check
				// theoretically should never catch a negative value, 
				// but...
				//
				if (rownr > 0)
					return rownr.ToString();
			
				//
				// Return null for no WSRowID found:
				//
				return null;
			}
			catch (System.Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			} // end of catch

		} // end of GetWSRowIDAsString



		// ------------


		//
		// Provider SQL routines
		//
		// These are for formatting / assigning SQL statements for providers
		// or SQL-like databases.
		//


		//
		// Split a SQL CSV column name string into an array of strings
		//
		public static int SplitSqlColumnNames(
			string CSVColumnNames, ref string[] ColumnNames
			)
		{
			try
			{
				//
				// Split the columns on commas and blanks:
				//
				string delimiter = ", ";
				char[] delim = delimiter.ToCharArray();

				// Commas and blanks both separate, and empty entries are dropped. Example: "A,
				// B,,C" gives A, B, C and returns 3. A null string returns 0 and leaves
				// ColumnNames unchanged.
				ColumnNames = CSVColumnNames.Split(delim, StringSplitOptions.RemoveEmptyEntries);

				//
				// Return the number of column names
				//
				return ColumnNames.Length;
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				return 0;
			}
		} // end of SplitSqlColumnNames



		//
		// Append a parameter to a SQL update command
		// 
		// Allow null values as arguments, translate these to DBNull for
		// actual calls required by .NET
		//
		public static void AppendParamToSqlUpdateCommand(
			ref SqlCommand cmd,	ref StringBuilder columns, string name, Object val
			)
		{
			try
			{
				if (val == null)
					cmd.Parameters.Add("@" + name, DBNull.Value);
				else
					cmd.Parameters.Add("@" + name, val);

				// Example: adding A then B gives "A=@A,B=@B".
				if (columns.Length > 0)
					columns.AppendFormat(",{0}=@{0}", name);
				else
					columns.AppendFormat("{0}=@{0}", name);
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of AppendParamToSqlUpdateCommand





		//
		// Append a parameter to a SQL insert command, and optionally parameters
		// and columns
		// 
		// Allow null values as arguments, translate these to DBNull for
		// actual calls required by .NET
		//
		public static void AppendParamToSqlInsertCommand(
			ref SqlCommand cmd,	
			ref StringBuilder columns, ref StringBuilder parms, 
			string name, Object val
			)
		{
			try
			{
				if (val == null)
					cmd.Parameters.Add("@" + name, DBNull.Value);
				else
					cmd.Parameters.Add("@" + name, val);

				// The comma is decided by columns alone, so columns and parms must both start
				// empty or both non-empty. Example: A then B gives "A,B" and "@A,@B".
				if (columns.Length > 0)
				{
					parms.AppendFormat(",@{0}", name);
					columns.AppendFormat(",{0}", name);
				}
				else
				{
					parms.AppendFormat("@{0}", name);
					columns.AppendFormat("{0}", name);
				}
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of AppendParamToSqlInsertCommand




		//
		// Append a parameter to a SQL insert command and array, and 
		// optionally array
		// 
		// Allow null values as arguments, translate these to DBNull for
		// actual calls required by .NET
		//
		public static int AppendParamToSqlInsertCommandAndArray(
			int index, ref SqlParameter[] paramsarray,
			ref StringBuilder columns, ref StringBuilder parms, 
			string name, ref Object val
			)
		{
			try
			{
				// An index past the end returns -1 and changes nothing; a negative index throws
				// instead.
				if (index >= paramsarray.Length)
				{
					return -1; // error condition--out of range
				}

				// Slots left unfilled may stay null, since SqlHelper skips null parameters.
				if (val == null)
					paramsarray[index] = 
						new SqlParameter("@" + name, DBNull.Value);
				else
					paramsarray[index] = 
						new SqlParameter("@" + name, val);

				if (columns.Length > 0)
				{
					parms.AppendFormat(",@{0}", name);
					columns.AppendFormat(",{0}", name);
				}
				else
				{
					parms.AppendFormat("@{0}", name);
					columns.AppendFormat("{0}", name);
				}

				//
				// Success...
				//
				return index;
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of AppendParamToSqlInsertCommandAndArray



		//
		// Append parameter to SQL update command and array
		//
		public static int AppendParamToSqlUpdateCommandAndArray(
			int index, ref SqlParameter[] paramsarray, 
			ref StringBuilder columns,	
			string name, Object val
			)
		{
			try
			{
				if (index >= paramsarray.Length)
				{
					return -1; // error condition--out of range
				}

				if (val == null)
					paramsarray[index] = 
						new SqlParameter("@" + name, DBNull.Value);
				else
					paramsarray[index] = 
						new SqlParameter("@" + name, val);

				if (columns.Length > 0)
				{
					columns.AppendFormat(",{0}=@{0}", name);
				}
				else
				{
					columns.AppendFormat("{0}=@{0}", name);
				}

				// The same index is returned, not the next one; the caller advances it.
				return index;
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				throw z;
			}
		} // end of AppendParamToSqlUpdateCommandAndArray



		//
		// Is the exception a known test for duplicate key collisions?
		// We can't tell which index failed and might want to do other things in other cases.
		//
		public static bool IsDuplicateKeyError(Exception eparm)
		{
			try
			{
				if (eparm is SqlException)
				{
					SqlException se = (SqlException)eparm;
					// Only a SqlException itself is checked; one wrapped as an inner exception
					// returns false.
					if (se.Number == WSSqlErrorCodes.DuplicateKey)
					{
						return true;
					}
				}
				return false;    
			}
			catch(Exception z)
			{
				WSErrLog.ExceptionHandler(z);
				return false;
			}
		}

	} // end of WSSqlFuncs class






} // end of SytaNex namespace
