/*
 * Provides static string helpers in pairs, where one overload converts its argument and delegates
 * to the other, so each helper's logic lives in one place. Every method logs any exception through
 * WSErrLog.ExceptionHandler and rethrows it.
 */
using System;
using System.Text;


namespace SytaNex
{
	/// <summary>
	/// Summary description for WSString.
	/// </summary>
	public sealed class WSString
	{
		private WSString() { }

		public static int StripLeadingWhiteSpace( ref string InOut )
		{
			try
			{
				// A null InOut gives an empty builder, so InOut becomes an empty string and 0 is
				// returned.
				StringBuilder sb = new StringBuilder( InOut );
				StripLeadingWhiteSpace( ref sb );
				InOut = sb.ToString();
				return InOut.Length;
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}

		public static int StripLeadingWhiteSpace( ref StringBuilder InOut )
		{
			try
			{
				if( InOut == null || InOut.Length == 0 )
					return 0;
				// Removes one character at a time from the front while it is a control or
				// whitespace character; for "\t  ab" three removals leave "ab" and return 2.
				while ( InOut.Length > 0 &&
					( Char.IsControl( InOut[0] ) || Char.IsWhiteSpace( InOut[0] ) ) )
				InOut.Remove( 0, 1 );
				return InOut.Length;
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}

		public static int DoubleUpAllSingleQuotes( ref string InOut )
		{
			try
			{
				StringBuilder sb = new StringBuilder( InOut );
				DoubleUpAllSingleQuotes( ref sb );
				InOut = sb.ToString();
				return InOut.Length;
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}

		public static int DoubleUpAllSingleQuotes( ref StringBuilder InOut )
		{
			try
			{
				if( InOut == null || InOut.Length == 0 )
					return 0;

				// Doubles every single quote, so "O'Neil" becomes "O''Neil" and 7 is returned.
				InOut.Replace("'", "''");

				return InOut.Length;
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}

		public static bool IsStringNumeric( StringBuilder In )
		{
			try
			{
				return IsStringNumeric( In.ToString() );
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}

		public static bool IsStringNumeric( string In )
		{
			try
			{
				if( In == null || In.Length == 0 )
					return false;
				for( int i=0; i<In.Length; i++ )
				{
					// Char.IsNumber accepts any Unicode numeric character, not only 0-9, while a
					// sign or decimal point makes the result false.
					if( ! Char.IsNumber( In, i ) )
						return false;
				}
				return true;
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}

		public static void AppendDelimitedString( ref string target, string delim, string source )
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.Append( target );
				AppendDelimitedString( ref sb, delim, source );
				target = sb.ToString();
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}

		public static void AppendDelimitedString( 
			ref StringBuilder target, 
			string delim, 
			string source )
		{
			try
			{
				if( target == null )
					return;
				if( source == null )
					source = string.Empty;
				if( delim == null )
					delim = string.Empty;
				// Skips the append silently when it would exceed the builder's maximum capacity.
				if( target.MaxCapacity < target.Length + 
					delim.Length + 
					source.Length )
					return;
				// The delimiter goes only between pieces: appending "b" with "," to "a" gives
				// "a,b", but to an empty target gives just "b".
				if ( target.Length > 0 && delim != string.Empty )
					target.Append( delim );
				if( source != string.Empty )
					target.Append( source );
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}
	}	
}
