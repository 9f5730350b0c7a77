using System;
using Microsoft.Win32;

namespace SytaNex
{
	/// <summary>
	/// Summary description for WSRegistry.
	/// </summary>
	public sealed class WSRegistry
	{
		private WSRegistry() { }

		
		/// <summary>
		/// Reads the WinSearch directory from the current user's registry settings.
		/// </summary>
		/// <returns>The directory, or an empty string if not set.</returns>
		public static string GetWinSearchDir()
		{
			string s = "";
			RegistryKey rkLocalKey = null;
			try
			{
				// The value is read from HKEY_CURRENT_USER, so each Windows user has their own
				// setting.
				string sRegPath = "Software\\GarroNix\\WinSearch";
				string sRegKey  = "WNSRCHDIR";
				
				rkLocalKey = Registry.CurrentUser.OpenSubKey( sRegPath );
				if( rkLocalKey == null )
					return s;

				// The names are scanned first so a missing value returns "". The name match is
				// case-sensitive.
				string[] sValueNames = rkLocalKey.GetValueNames();
				bool FoundKey = false;
				foreach( string skey in sValueNames )
				{
					if( skey == sRegKey )
					{
						FoundKey = true;
						break;
					}
				}
				if( FoundKey )
				{
					object oval = rkLocalKey.GetValue( sRegKey );
					// A value of any registry type is returned as its ToString text.
					s = oval.ToString();
				}
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				// Errors are logged and then passed on. Only a missing key or value yields "".
				throw e;
			}
			finally
			{
				if( rkLocalKey != null )
					rkLocalKey.Close();
			}
			return s;
		}


		/// <summary>
		/// Checks the current user's registry settings for a disabled add-in.
		/// </summary>
		/// <returns>True if the add-in's "Disabled" value is greater than zero.</returns>
		public static bool IsAddinDisabled( string sAddinName )
		{
			string sRegPath = "Software\\GarroNix\\WinSearch\\" + sAddinName;
			string sRegKey  = "Disabled";
			bool bRetVal = false;
			RegistryKey rkLocalKey = null;

			try
			{				
				rkLocalKey = Registry.CurrentUser.OpenSubKey( sRegPath );
				if( rkLocalKey == null )
					return bRetVal;

				string[] sValueNames = rkLocalKey.GetValueNames();
				bool FoundKey = false;
				foreach( string skey in sValueNames )
				{
					if( skey == sRegKey )
					{
						FoundKey = true;
						break;
					}
				}
				if( FoundKey )
				{
					object oval = rkLocalKey.GetValue( sRegKey );
					string sVal = oval.ToString();
					// A non-numeric value throws and is passed on after logging. Zero or a
					// negative value means the add-in is not disabled.
					int nVal = Convert.ToInt32( sVal );

					if( nVal > 0 )
						bRetVal = true;
				}
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
			finally
			{
				if( rkLocalKey != null )
					rkLocalKey.Close();
			}
			return bRetVal;
		}
	}
}
