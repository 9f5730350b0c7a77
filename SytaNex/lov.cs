namespace SytaNex
{
	/// <summary>
	/// Global container holding the single instance of each lov type container object.
	/// </summary>
	public sealed class lov
	{
		private lov() { }

		/// <summary>
		/// Public, non-readonly fields: reassigning one replaces the shared instance for every
		/// caller.
		/// </summary>
		public static WSLovClasses.cHonorLovList HonorLovList = new WSLovClasses.cHonorLovList();
		public static WSLovClasses.cHonorParseList HonorParseList = new WSLovClasses.cHonorParseList();
		public static WSLovClasses.cAppStat AppStat = new WSLovClasses.cAppStat();
		public static WSLovClasses.cActCode ActCodes = new WSLovClasses.cActCode();
	}
}
