using System.Collections;

namespace PrineVio
{
	///	<summary>
	///	Shared state of the e-mail address classes.
	///	</summary>
	public sealed class WSEmail
	{
		private WSEmail() {}

		/// <summary>
		/// Column name to column index table, built on first use by EmailAddresses.
		/// </summary>
		public static Hashtable HashTableOfColumnNames = null;
	}

	///	<summary>
	///	Result codes of the table classes' insert, update and delete calls.
	///	</summary>
	public enum ErrorCode
	{
		SUCCESS = 0,
		/// <summary>
		/// 2601 is the SQL Server error number for a duplicate key row in a unique index.
		/// </summary>
		PRIMARY_KEY_VIOLATION = 2601,
		GENERIC_SERVER_SIDE_FAILURE = -1
	}
}
