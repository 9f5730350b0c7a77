using System;

namespace SytaNex
{
	/// <summary>
	/// Summary description for WSDateTime.
	/// </summary>
	public sealed class WSDateTime
	{
		/// <summary>
		/// Only static members exist, so instances are blocked.
		/// </summary>
		private WSDateTime() { }

		/// <summary>
		/// A WSDateTime "Null Constant" - Since C# doesn't have a special
		/// null type for dates, we'll use this constant that can mean "NULL"
		/// of  empty.
		/// </summary>
		public static DateTime WSNull = new DateTime(1899, 1, 1, 0, 0, 0);

		/// <summary>
		/// Strip a DateTime Down To Its Date Component
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		public static DateTime StripTimeComponent(DateTime dt)
		{
			// Seconds are kept but milliseconds are dropped, and the result's Kind is Unspecified
			// whatever the input's was.
			return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
		}

		public static DateTime StripDateComponent(DateTime dt)
		{
			// The date part is always the WSNull date, so time-only values compare by time of day
			// alone. Milliseconds are dropped.
			return new DateTime(1899, 1, 1, dt.Hour, dt.Minute, dt.Second);
		}

		/// <summary>
		/// Construct DateTime Object From Date And Time
		/// </summary>
		/// <param name="date"></param>
		/// <param name="time"></param>
		/// <returns></returns>
		public static DateTime CombineDateTime(DateTime date, DateTime time)
		{
			// Takes only the calendar day from date and only hour, minute and second from time.
			// Milliseconds and Kind are not carried over.
			return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
		}


		/// <summary>
		/// Are Two Dates Within a Certain Number Of Seconds
		/// </summary>
		/// <param name="BaseDateTime">The Base DateTime, The Calendared Event To Test Against</param>
		/// <param name="DateTimeToTest">The DataTime To Test.</param>
		/// <param name="PlusMinusSeconds">The Number Of Seconds To Test.</param>
		/// <returns>True if the test can be verified (within the enterred number of seconds, false otherwise</returns>
		public static bool DateTimesRoughlyEqual(DateTime BaseDateTime, DateTime DateTimeToTest, int PlusMinusSeconds)
		{
			try
			{
				// The cast truncates toward zero, so 4.9 seconds apart counts as 4.
				long	DiffInSeconds = (long)Math.Abs( DateTimeToTest.Subtract(BaseDateTime).TotalSeconds );
				// Strictly less than: with PlusMinusSeconds 5, a 5 second gap is false and 4.9 is
				// true.
				return  ( DiffInSeconds < PlusMinusSeconds );
			}
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}
		
		/// <summary>
		/// Are Two Dates Within a Certain Number Of Seconds
		/// (Overload that uses mod of a recurring interval/period, passed in.)
		/// </summary>
		/// <param name="BaseDateTime">The Base DateTime, The Calendared Event To Test Against</param>
		/// <param name="DateTimeToTest">The DataTime To Test.</param>
		/// <param name="PlusMinusSeconds">The Number Of Seconds To Test.</param>
		/// <param name="RecurringPeriodSeconds">The Number Of Seconds in a Given Interval/Period</param>
		/// <returns>True if the test can be verified (within the entered number of seconds, false otherwise</returns>
		public static bool DateTimesRoughlyEqual(
			DateTime BaseDateTime, 
			DateTime DateTimeToTest, 
			int PlusMinusSeconds, 
			int RecurringPeriodSeconds )
		{
			try
			{
				// C# % keeps the sign of the dividend, so adding the period and taking % again
				// maps the gap into 0..period-1. Example with period 3600: a gap of -3590 gives
				// -3590, then 10, then 10. A period of zero throws DivideByZeroException, which is
				// logged and rethrown.
				long	SecsDiffHandlePeriodsLessThanBase =  ( (long)DateTimeToTest.Subtract( BaseDateTime ).TotalSeconds % RecurringPeriodSeconds + RecurringPeriodSeconds ) % RecurringPeriodSeconds;
						// Offsets beyond the tolerance are measured to the next occurrence
						// instead. Example: period 3600, tolerance 60, offset 3590 becomes 10.
						SecsDiffHandlePeriodsLessThanBase = ( SecsDiffHandlePeriodsLessThanBase > PlusMinusSeconds ? 
							RecurringPeriodSeconds - SecsDiffHandlePeriodsLessThanBase : SecsDiffHandlePeriodsLessThanBase );
				return  Math.Abs( SecsDiffHandlePeriodsLessThanBase ) < PlusMinusSeconds;
			}	
			catch( System.Exception e )
			{
				WSErrLog.ExceptionHandler( e );
				throw e;
			}
		}
	}
}
