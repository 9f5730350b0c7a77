using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace SytaNex
{
	/// <summary>
	/// The current WinSearch login, as WSSec.dll holds it.
	/// </summary>
	public class WSLoginInfo : ICloneable
	{
		private LoginDataStruct _LoginData;
		private string _SupervisorConnString = null;
		private bool _Supervisor = false;

		public WSLoginInfo()
		{
			InitializeFromWSSecDLL();
		}

		/// <summary>
		/// Reads the current login from WSSec.dll; false when nobody is logged in.
		/// </summary>
		public bool InitializeFromWSSecDLL()
		{
			LoginDataStruct ld = new LoginDataStruct();
			try
			{
				// A failed read leaves an empty struct, so IsEmpty is true and everything that
				// depends on the login falls back to its not-logged-in value.
				if( ! WSProcWrapper.GetLoginInfo( ref ld ) )
					ld = new LoginDataStruct();
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				ld = new LoginDataStruct();
			}
			_LoginData = ld;
			return ! IsEmpty;
		}

		public bool IsEmpty
		{
			get
			{
				// The password is not part of this test, so a login with server, database and user
				// name but no password still counts as present.
				return _LoginData.Server == null || _LoginData.Server == string.Empty ||
					DatabaseName == null || DatabaseName == string.Empty ||
					UserName == null || UserName == string.Empty;
			}
		}

		public string UserName { get { return _LoginData.UserName; } }

		public string DatabaseName { get { return _LoginData.Database; } }

		public bool IsSysAdmin
		{
			// IsEmpty is tested first, so UserName is never null here. The compare ignores case,
			// so "sysadm" matches too.
			get { return ! IsEmpty && UserName.ToUpper() == "SYSADM"; }
		}

		/// <summary>
		/// The user's SUPERVISOR flag in USERS, read once for each login.
		/// </summary>
		public bool IsSupervisor
		{
			get
			{
				if( IsEmpty )
					return false;
				string connstr = ToString();
				// The cached flag is keyed on the whole connection string, so a change of server,
				// database, user or password runs the query again.
				if( connstr != _SupervisorConnString )
				{
					_SupervisorConnString = connstr;
					_Supervisor = false;
					try
					{
						object o = SqlHelper.ExecuteScalar( connstr, CommandType.Text,
							"SELECT SUPERVISOR FROM USERS WHERE USERNAME = @USERNAME",
							new SqlParameter( "@USERNAME", UserName ) );
						_Supervisor = o is int && (int)o != 0;
					}
					catch( System.Exception e )
					{
						WSErrLog.ExceptionHandler( e );
						// Forgetting the key makes the next read retry the query instead of
						// keeping the false from the failed one.
						_SupervisorConnString = null;
					}
				}
				return _Supervisor;
			}
		}

		/// <summary>
		/// The SqlClient connection string of the login; empty when not logged in.
		/// </summary>
		public override string ToString()
		{
			if( IsEmpty )
				return string.Empty;
			SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder();
			cs.DataSource = _LoginData.Server;
			cs.InitialCatalog = _LoginData.Database;
			cs.UserID = _LoginData.UserName;
			cs.Password = _LoginData.Password;
			return cs.ConnectionString;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Returns true when logged in; otherwise offers the WinSearch login and returns its outcome.
		/// </summary>
		public bool GetOrPerformWSLogin( bool bChangeLogin )
		{
			try
			{
				if( InitializeFromWSSecDLL() && ! bChangeLogin )
					return true;
				// The question is asked only when nobody is logged in. A change of login goes
				// straight to the dialog.
				if( IsEmpty && MessageBox.Show( WSMessageBox.MsgTexts.InitialLogin, WSMessageBox.TitleTexts.WinSearch,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question ) != DialogResult.Yes )
					return false;
				LoginDataStruct ld = _LoginData;
				if( ! WSProcWrapper.WSLogin( ref ld, IntPtr.Zero, bChangeLogin ) )
					return false;
				// Re-read after the dialog so the result reflects what WSSec.dll now holds.
				return InitializeFromWSSecDLL();
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				return false;
			}
		}
	}
}
