/*
 * Defines integer message identifiers as public constants; 16713, 16714 and 16716 are skipped.
 */
namespace SytaNex
{
	/// <summary>
	/// Summary description for WSMsgs.
	/// </summary>
	public class WSMsgs
	{
		public const int SP_RunFormAndDeleteAtom = 16710;
		public const int SP_PersonsSearchWhere = 16711;
		public const int SP_SetCheckBoxFromWParam = 16712;
		public const int SP_DBRecordChangedExternal = 16715;
        public const int SP_CreateNewActivityFromOutlook = 16717;
	}
}
