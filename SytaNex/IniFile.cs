/*
 * Reads and writes keys of the INI file named at construction through WSProcWrapper's
 * profile-string calls.
 */
using System.Text;

namespace SytaNex
{
	public class IniFile
	{
		public string  path;                                         
		public IniFile(string INIPath)
		{
		path=INIPath;
		}	
		public void IniWriteValue( string Section, string Key, string Value )
		{
			WSProcWrapper.WritePrivateProfileString(Section,Key,Value,path);
		}
		public string IniReadValue(string Section, string Key)
		{
			// The 255 capacity and the matching size argument cap how long a read value can be.
			StringBuilder temp = new StringBuilder(255);
			WSProcWrapper.GetPrivateProfileString(Section,Key,"",temp, 
				255, path);
			return temp.ToString();
		}
	}
}
