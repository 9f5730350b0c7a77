using System.Windows.Forms;

namespace SytaNex
{
	/// <summary>
	/// Class used to issue application specific error message box popups in a truly
	/// standard fashion.  This class allows various texts to be defined in a fashion
	/// that they may be edited afterwards in a single location.  Each string category
	/// (Titles, Message Texts, Button Texts, etc. can be defined as a struct within
	/// this class.
	/// </summary>
	public class WSMessageBox
	{
		/// <summary>
		/// Client programs should never instance this class.
		/// </summary>
		private WSMessageBox() { }

		/// <summary>
		/// Message bodies live here so their wording can be edited in one place.
		/// </summary>
		public struct MsgTexts
		{
			/// <summary>
			/// Worded as a question, so callers should offer answer buttons rather than a lone OK.
			/// </summary>
			public const string InitialLogin = "You are not currently logged into a WinSearch database!\r\n\r\n" +
				"You must login to a database for WinSearch functions (email processing, lookups, activity logging, etc.)to be available.\r\n\r\n" +
				"Would you like to login now?";
		}
		/// <summary>
		/// Public constants are copied into calling assemblies, so edits need those rebuilt.
		/// </summary>
		public struct TitleTexts
		{
			public const string WinSearch = "WinSearch";
		}
	
	}
}
