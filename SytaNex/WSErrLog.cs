using System;
using System.IO;
using System.Windows.Forms;

namespace SytaNex
{
	/// <summary>
	/// Summary description for WSErrLog.
	/// </summary>
	public class WSErrLog
	{
		/// <summary>
		/// Stays null until InitializeWorkingDirsAndLogFile succeeds. While it is null, every
		/// writer returns without writing.
		/// </summary>
		private static string LogFilePathAndName = null;
		private static string PrivateTempSubDirectoryPath = null;
		private static int MaxLogFileSizeK = 64;
		private static string DividerLine = "________________________________________________________________________";
		// Create Windows system directories used by WinSearch...
		private static string WindowsTempDirectoryPath = null;
		private static string WinSearchTempDirectoryPath = null;
		private static string WindowsAppDataDirectoryPath = null;
		private static string GarroNixAppDataDirectoryPath = null;
		private static string WinSearchAppDataDirectoryPath = null;
		private static string PrivateProgramName = null;


		/// <summary>
		/// Property providing access to the full path to the initialized
		/// WinSearch Temp subdirectory.  (For the specific calling program)
		/// </summary>
		public static string MyAppsTemporaryDirectoryPath
		{
			get {return PrivateTempSubDirectoryPath;}
		}


		/// <summary>
		/// Property providing access to the full path to the initialized
		/// WinSearch Log File.  (For the specific calling program)
		/// </summary>
		public static string MyAppsLogFilePathAndName
		{
			get {return LogFilePathAndName;}
		}


		/// <summary>
		/// This is your basic exception handler, write the exception to the log file
		/// and timestamp it, draw a divider to mark the beginning of the entry...
		/// </summary>
		public static void ExceptionHandler( System.Exception e )
		{
				string LogEntry = "\r\n\r\n" + e.ToString() + "\r\n";
				WriteMsgToLogFile( LogEntry, true, true );
		}


		/// <summary>
		/// Writes a divider line to the log file...
		/// </summary>
		public static void WriteDividerLineToLogFile()
		{
			if( LogFilePathAndName == null )
				return;

			TextWriter tw = File.AppendText( LogFilePathAndName );
			string LogEntry = "\r\n" + DividerLine + "\r\n";
			tw.Write( LogEntry );
			tw.Flush();
			tw.Close();
		}


		/// <summary>
		/// Writes a blank line to the log file...
		/// </summary>
		public static void WriteBlankLineToLogFile()
		{
			if( LogFilePathAndName == null )
				return;

			TextWriter tw = File.AppendText( LogFilePathAndName );
			string LogEntry = "\r\n";
			tw.Write( LogEntry );
			tw.Flush();
			tw.Close();
		}


		/// <summary>
		/// Unlike WriteMsgToLogFile, this always adds the timestamp and program name plus a
		/// "******" marker.
		/// </summary>
		public static void WriteStartupMsgToLogFile( string logmsg )
		{
			if( LogFilePathAndName == null )
				return;
			TextWriter tw = File.AppendText( LogFilePathAndName );
			string LogEntry = 
				DateTime.Now.ToShortDateString() + " " +
				DateTime.Now.ToLongTimeString() + " " +
				PrivateProgramName + ": " +
				"****** " + logmsg + "\r\n";
			tw.Write( LogEntry );
			tw.Flush();
			tw.Close();
		}


		/// <summary>
		/// Writes a message to the log file...
		/// </summary>
		public static void WriteMsgToLogFile( string logmsg )
			// write a string to the log file...
		{
			// Empty and null messages are skipped here, though the three-argument overload would
			// still write a bare line break for an empty one.
			if( logmsg == null || logmsg == string.Empty )
				return;

			WriteMsgToLogFile( logmsg, false, false );
		}


		/// <summary>
		/// Writes a message to the log file along with a divider and a timestamp...
		/// </summary>
		public static void WriteMsgToLogFile( string logmsg, 
			bool drawline, bool timestamp )
			// write a string to the log file...
		{
			if( LogFilePathAndName == null )
				return;
			// A null message alone writes nothing. With a divider or timestamp requested, it is
			// written as empty text.
			if( logmsg == null && ! drawline && ! timestamp )
				return;
			if( logmsg == null )
				logmsg = string.Empty;
			// The file is opened, appended and closed on every call. No lock is taken.
			TextWriter tw = File.AppendText( LogFilePathAndName );
			if( drawline )
			{
				string LogEntry = "\r\n" + DividerLine + "\r\n";
				tw.Write( LogEntry );
			}
			if( timestamp )
			{
				string LogEntry = 
					DateTime.Now.ToShortDateString() + " " +
					DateTime.Now.ToLongTimeString() + " " +
					PrivateProgramName + ":    " +
					logmsg + "\r\n";
				tw.Write( LogEntry );
			}
			else
			{
				string LogEntry = logmsg + "\r\n";
				tw.Write( LogEntry );
			}
			tw.Flush();
			tw.Close();
		}


		/// <summary>
		/// Initializes the working subdirectories on a users machine
		/// (Creates them if they don't already exist)
		/// </summary>
		public static void InitializeWorkingDirsAndLogFile( string ProgramName )
			// this may need to go to a config file if it causes userss problems.
		{
			string LogMaintLogMsg = null;

			// Guard clause exist empty string
			if( ProgramName == null )
				return;
			if( ProgramName == string.Empty )
				return;
			PrivateProgramName = ProgramName;

			// create local "App Data" and local "Temp" rooted structures..
			try
			{
				WindowsAppDataDirectoryPath = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
				if (WindowsAppDataDirectoryPath != null)
				{
					GarroNixAppDataDirectoryPath = CreateSubDirectory( WindowsAppDataDirectoryPath, "GarroNix" );
					if (GarroNixAppDataDirectoryPath != null)
					{
						WinSearchAppDataDirectoryPath = CreateSubDirectory( GarroNixAppDataDirectoryPath, "WinSearch" );
						if (WinSearchAppDataDirectoryPath != null)
						{
							try
							{
								// Resulting path:
								// ApplicationData\GarroNix\WinSearch\<ProgramName>.log.
								LogFilePathAndName = Path.Combine( WinSearchAppDataDirectoryPath, PrivateProgramName + ".log" );
								FileInfo FL = new FileInfo( LogFilePathAndName );
								if ( FL.Exists ) 
								{
									// The limit is 64 * 1024 = 65536 bytes. The size is checked
									// only here, so a file can grow past it during a run. An
									// oversized file is replaced, not trimmed.
									if ( FL.Length > MaxLogFileSizeK * 1024 )
									{
										FL.Delete();
										CreateLogFile();
									}
								}
								else
								{
									CreateLogFile();
								}
								FileInfo FL2 = new FileInfo( LogFilePathAndName );
								// A failure here sends control to the catch below, which nulls the
								// path and so turns logging off for the process.
								if ( ! FL2.Exists )
									throw new Exception( "Error creating logfile for " + PrivateProgramName );
							}
							catch ( System.Exception e )
							{
								TempDirectoryErrorMsg( PrivateProgramName + " log file maintenance error!",
									e.ToString() );
								LogFilePathAndName = null;
							}
						}
					}
				}
			}
			//Windows Security Prevents App Data Access !!!!
			catch( System.Exception e )
			{
				TempDirectoryErrorMsg("Windows Application Data directory cannot be found/accessed!",
					e.ToString() );
				// Clears every AppData path so none is left half-initialized.
				WindowsAppDataDirectoryPath = null;
				WinSearchAppDataDirectoryPath = null;
				GarroNixAppDataDirectoryPath = null;
				LogFilePathAndName = null;
			}
			
			try
			{
				// Temp layout: <system temp>\WinSearch\<ProgramName>. Its contents are discarded
				// on every initialization.
				WindowsTempDirectoryPath = Path.GetTempPath();
				if ( WindowsTempDirectoryPath != null )
				{
					WinSearchTempDirectoryPath = CreateSubDirectory( WindowsTempDirectoryPath, "WinSearch" );
					if ( WinSearchTempDirectoryPath != null )
					{
						PrivateTempSubDirectoryPath = CreateSubDirectory( WinSearchTempDirectoryPath, PrivateProgramName );
						if ( PrivateTempSubDirectoryPath != null )
						{
							
							// first delete the files in our temp directory...
							try
							{
								DirectoryInfo PrivTempDir = new DirectoryInfo( PrivateTempSubDirectoryPath );
								if ( PrivTempDir.Exists )
								{
									FileInfo[] TmpFiles = PrivTempDir.GetFiles();
									for( int i=0; i<TmpFiles.Length; i++ )
									{
										// FileAttributes.ReadOnly has the value 1, so this matches
										// read-only files. Clearing the flag lets Delete(true)
										// remove them. Only top-level files are checked.
										if( ((int)TmpFiles[i].Attributes & (int)FileAttributes.ReadOnly) == 1 )
										{
											TmpFiles[i].Attributes = FileAttributes.Normal;
										}
									}
									TmpFiles = null;
									PrivTempDir.Delete( true );
								}
							}
							catch ( System.Exception e )
							{
								// Cleanup failure is not shown to the user. It is logged once
								// setup finishes, and the directory is still recreated below.
								LogMaintLogMsg = e.ToString();
							}

							try
							{
								DirectoryInfo PrivTempDir = new DirectoryInfo( PrivateTempSubDirectoryPath );
								if ( ! PrivTempDir.Exists )
									PrivTempDir.Create();
							}
							catch ( System.Exception e )
							{
								TempDirectoryErrorMsg( PrivateProgramName + " temporary directory cannot be created/accessed!",
									e.ToString() );
								// A null path tells callers that no temp directory is available.
								PrivateTempSubDirectoryPath = null;
							}
						}
					}
				}
			}
				//Windows Security Prevents Temp Directory Access !!!!
			catch( System.Exception e )
			{
				TempDirectoryErrorMsg("Windows temporary directory cannot be found/accessed!",
					e.ToString() );
				WindowsTempDirectoryPath = null;
				WinSearchTempDirectoryPath = null;
				PrivateTempSubDirectoryPath = null;
			}

			if( LogMaintLogMsg != null )
			{
				// Goes through the one-argument overload, so it is written only if a log file was
				// set up above.
				WriteMsgToLogFile( LogMaintLogMsg );
			}
		}


		/// <summary>
		/// Creates a single subdirectory
		/// (Called by InitializeWorkingDirsAndLogFile(), aka "Constructor"...)
		/// </summary>
		private static string CreateSubDirectory( string rootpath, string newdir )
		{
			// Returns the full path on success and null on any failure. Callers test for null
			// rather than catching.
			string FullSubDirPath = null;
			try
			{
				FullSubDirPath = Path.Combine( rootpath, newdir );
				DirectoryInfo DI = new DirectoryInfo( FullSubDirPath );
				if ( ! DI.Exists )
					DI.Create();
				DirectoryInfo DI2 = new DirectoryInfo( FullSubDirPath );
				if ( DI2.Exists )
					return FullSubDirPath;
				else
					throw new Exception( "Error creating sub-directory" );
			}
			catch( System.Exception e )
			{
				if (FullSubDirPath == null)
					FullSubDirPath = rootpath + @"\" + newdir;
				TempDirectoryErrorMsg("WinSearch directory '" +
					FullSubDirPath + "' cannot be created!", e.ToString());
				return null;
			}
		}


		/// <summary>
		/// Created a common error message for problems creating temporary working files.
		/// (Called by InitializeWorkingDirsAndLogFile(), aka "Constructor"...)
		/// </summary>
		private static void TempDirectoryErrorMsg( string wmsg, string emsg )
		{
			// Modal dialog: initialization blocks until the user dismisses it, once per failing
			// directory.
			MessageBox.Show(
				"WARNING:  A problem occurred accessing one of the \"temporary\" directories needed by the " + 
				PrivateProgramName + " program." +
				"  Read/Write access to these directories are necessary for the WinSearch " +
				PrivateProgramName + " to operate correctly!" +
				"\n\nPlease contact your system administrator to resolve this problem." +
				"\n\nThe following information was reported by Windows and/or " 
				+ PrivateProgramName + " -" +
				"\n\n   WSOutlook:  " + wmsg +
				"\n\n   Windows:    " + emsg,
				"WinSearch", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Warning);
		}


		/// <summary>
		/// Creates a log file (and writes a header into the file.)
		/// (Called by InitializeWorkingDirsAndLogFile(), aka "Constructor"...)
		/// </summary>
		private static void CreateLogFile()
		{
			// CreateText overwrites any existing file, so it is used only when the log is new or
			// being replaced.
			TextWriter tw = File.CreateText( LogFilePathAndName );
			tw.WriteLine( "*****" );
			tw.WriteLine( "***** " + PrivateProgramName + ".log - Created " +
				DateTime.Now.ToLongDateString() + " at " +
				DateTime.Now.ToLongTimeString() );
			tw.WriteLine( "*****" );
			tw.WriteLine( "***** WinSearch " + PrivateProgramName + @" Log File." );
			tw.WriteLine( @"***** This file will be automatically deleted and re-created" );
            tw.WriteLine( @"***** when it's size exceeds " + MaxLogFileSizeK.ToString() + @"k bytes." );
			tw.WriteLine( @"*****" );
			tw.WriteLine( @"***** It is normal for this file to contain ""exception"" messages." );
			tw.WriteLine( @"***** These are NOT necessarily errors." );
			tw.WriteLine( @"***** It is NOT necessary to do anything with this file." );
			tw.WriteLine( @"***** This file may be freely deleted at any time." );
			tw.WriteLine( @"*****" );
			tw.WriteLine( @"*****" );
			tw.WriteLine( "" );
			tw.Flush();
			tw.Close();
		}


		/// <summary>
		/// Calls, including evaluation of their arguments, are removed unless WSTEST is defined for
		/// the calling build.
		/// </summary>
		[System.Diagnostics.Conditional("WSTEST")] 
		public static void TraceToLogFile( string tracemsg )
		{
			WriteMsgToLogFile( "  TRACE: " + tracemsg );
		}


		// PopupDebugInfoBalloon:
		// -----------------------------------------
		[System.Diagnostics.Conditional("DEBUG")]
		public static void PopupDebugInfoBalloon( string msg, string title, uint timeout )
		{
			// Like TraceToLogFile, calls to this method exist only in builds that define DEBUG.
			WSProcWrapper.PopupInfoBalloon( msg, title, timeout );
		}
	}
}
