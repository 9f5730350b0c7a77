using System.Data;
using System.Data.SqlClient;

namespace SytaNex
{
	/// <summary>
	/// Runs one SQL command on its own connection.
	/// </summary>
	public sealed class SqlHelper
	{
		private SqlHelper() { }

		/// <summary>
		/// Builds the command; parameters are taken back from it after the call,
		/// so that a caller may pass the same parameters again.
		/// </summary>
		private static SqlCommand PrepareCommand( SqlConnection cn, CommandType commandType,
			string commandText, SqlParameter[] commandParameters )
		{
			SqlCommand cmd = new SqlCommand( commandText, cn );
			cmd.CommandType = commandType;
			if( commandParameters != null )
			{
				foreach( SqlParameter p in commandParameters )
				{
					// Null entries are skipped, so a caller may pass an array that is only partly
					// filled.
					if( p != null )
						cmd.Parameters.Add( p );
				}
			}
			return cmd;
		}

		public static int ExecuteNonQuery( string connectionString, CommandType commandType,
			string commandText, params SqlParameter[] commandParameters )
		{
			using( SqlConnection cn = new SqlConnection( connectionString ) )
			{
				cn.Open();
				SqlCommand cmd = PrepareCommand( cn, commandType, commandText, commandParameters );
				int rows = cmd.ExecuteNonQuery();
				// A parameter can belong to only one command; clearing frees these objects so the
				// same parameters can be passed to the next call.
				cmd.Parameters.Clear();
				return rows;
			}
		}

		public static object ExecuteScalar( string connectionString, CommandType commandType,
			string commandText, params SqlParameter[] commandParameters )
		{
			using( SqlConnection cn = new SqlConnection( connectionString ) )
			{
				cn.Open();
				SqlCommand cmd = PrepareCommand( cn, commandType, commandText, commandParameters );
				object val = cmd.ExecuteScalar();
				cmd.Parameters.Clear();
				return val;
			}
		}

		/// <summary>
		/// The reader closes its connection when it is closed.
		/// </summary>
		public static SqlDataReader ExecuteReader( string connectionString, CommandType commandType,
			string commandText, params SqlParameter[] commandParameters )
		{
			SqlConnection cn = new SqlConnection( connectionString );
			try
			{
				cn.Open();
				SqlCommand cmd = PrepareCommand( cn, commandType, commandText, commandParameters );
				// The connection cannot be disposed here because the caller still reads; closing
				// the reader closes it.
				SqlDataReader rdr = cmd.ExecuteReader( CommandBehavior.CloseConnection );
				cmd.Parameters.Clear();
				return rdr;
			}
			catch
			{
				// Only on failure is the connection closed here, since no reader exists to close
				// it.
				cn.Close();
				throw;
			}
		}
	}
}
