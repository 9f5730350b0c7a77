using System;
using System.Data;
using System.Data.SqlClient;

namespace SytaNex
{
  /// <summary>
  /// WSActCode.
  /// One row of the ACTCODES table: the defaults an activity takes from its code, and who
  /// the activity is logged to and who is notified of it.
  /// </summary>
  public class WSActCode
  {
    public string Name = null;
    public string Status = null;
    public decimal Cost = (decimal)0.0;
    public string CostCat = null;
    public bool ReqPerID = false;
    public bool ReqComID = false;
    public bool ReqCntID = false;
    public bool ReqOrdID = false;
    public bool EditOccurDate = false;
    public bool EditCostCat = false;
    public bool EditCost = false;
    public bool ApptOnCalendar = false;
    public bool EmailNotify = false;
    public string EmailAddressesList = null;
    public bool LogToUsers = false;
    public string LogToUsersList = null;
    public bool NotifyUsers = false;
    public string NotifyUsersList = null;
    public bool LogToStaffReps = false;
    public bool NotifyStaffReps = false;

    /// <summary>
    /// Reads the row of the code; Name stays null when there is none.
    /// </summary>
    public WSActCode(string ActCode, string connString)
    {
      SqlDataReader rdr = null;
      try
      {
        rdr = SqlHelper.ExecuteReader(connString, CommandType.Text,
          "SELECT VAL, STATUS, COST, COSTCAT, REQPERID, REQCOMID, REQCNTID, REQORDID, EDITOCCURDATE, EDITCOSTCAT, " +
          "EDITCOST, APPTONCALENDAR, EMAILNOTIFY, EMAILADDRESSESLIST, LOGTOUSERS, LOGTOUSERSLIST, NOTIFYUSERS, " +
          "NOTIFYUSERSLIST, LOGTOSTAFFREPS, NOTIFYSTAFFREPS FROM ACTCODES WHERE VAL = @VAL",
          new SqlParameter("@VAL", ActCode));
        // With no matching row every field keeps its initial value, so a null Name is how callers
        // tell that the code was not found.
        if (!rdr.Read()) return;

        Name = Text(rdr, 0);
        Status = Text(rdr, 1);
        // A NULL cost reads as zero.
        Cost = rdr.IsDBNull(2) ? (decimal)0.0 : rdr.GetDecimal(2);
        CostCat = Text(rdr, 3);
        ReqPerID = Flag(rdr, 4);
        ReqComID = Flag(rdr, 5);
        ReqCntID = Flag(rdr, 6);
        ReqOrdID = Flag(rdr, 7);
        EditOccurDate = Flag(rdr, 8);
        EditCostCat = Flag(rdr, 9);
        EditCost = Flag(rdr, 10);
        ApptOnCalendar = Flag(rdr, 11);
        EmailNotify = Flag(rdr, 12);
        EmailAddressesList = Text(rdr, 13);
        LogToUsers = Flag(rdr, 14);
        LogToUsersList = Text(rdr, 15);
        NotifyUsers = Flag(rdr, 16);
        NotifyUsersList = Text(rdr, 17);
        LogToStaffReps = Flag(rdr, 18);
        NotifyStaffReps = Flag(rdr, 19);
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
      finally
      {
        // Runs on the early return and on a throw, so the reader is closed on every path.
        if (rdr != null) rdr.Close();
      }
    }

    /// <summary>
    /// NULL maps to null, not to an empty string.
    /// </summary>
    private static string Text(SqlDataReader rdr, int pos)
    {
      return rdr.IsDBNull(pos) ? null : rdr.GetString(pos);
    }

    /// <summary>
    /// Reads an int flag column: NULL and 0 are false, and any other value is true. The column must
    /// come back as int, or GetInt32 throws.
    /// </summary>
    private static bool Flag(SqlDataReader rdr, int pos)
    {
      return !rdr.IsDBNull(pos) && rdr.GetInt32(pos) != 0;
    }
  }

  /// <summary>
  /// WSActUsers.
  /// One row of the ACT_USERS table: a user an activity is logged to or who is notified of it.
  /// </summary>
  public class WSActUsers
  {
    public decimal ActID = (decimal)0.0;
    public decimal UserChainID = (decimal)0.0;
    public string StaffRep = null;
    public int LinkType = 0;
    public int SyncStat = 0;
    public int RequiredRec = 0;
    public DateTime AlarmDateTime;

    /// <summary>
    /// Checks the same LinkType and RequiredRec ranges as DupCheckAndAddToActUsersList. It also
    /// checks the positive IDs and non-empty StaffRep that the ACT_USERS insert needs.
    /// </summary>
    public bool IsValidForInsert()
    {
      if (ActID <= (decimal)0.0 || UserChainID <= (decimal)0.0) return false;
      if (StaffRep == null || StaffRep == string.Empty) return false;
      if (LinkType < 0 || LinkType > 4) return false;
      return RequiredRec == 0 || RequiredRec == 1;
    }
  }
}
