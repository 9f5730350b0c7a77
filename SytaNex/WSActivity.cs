/*
 * Models one row of the ACTIVITIES table as an object that can be read from the database,
 * inserted, and finally updated, together with its ACT_USERS and ACT_ENTITIES link rows. Both
 * constructors clone the login, load the activity code record, and copy its defaults, flags and
 * notify addresses. The five-argument constructor also fills creation values from the current
 * time, derives the alarm and notify times, and builds the in-memory user link list. Callers then
 * insert the row with InsertDBRecord, add entity links and note lines, and call
 * AAKFinalizeActivityAndTimeStamp, which updates the row, writes the user links and may send a
 * notification mail. ReadDBRecord and GetClassMember map column names to the private fields, and
 * InsertDBRecord builds its parameters through GetClassMember.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;

namespace SytaNex
{
  /// <summary>
  /// WSActivity.
  /// A object to represent an activity.
  /// 
  /// This class should mirror the database layout of the ACTIVITIES table. The member 
  /// variable names should line up identically with the database column names for the
  /// settings. 
  /// </summary>
  public class WSActivity
  {     
    /// <summary>
    /// Creates a user-logged activity. LogType is set to UserCreated before BaseConstructorCode, so
    /// links added later get SyncStat 1. This constructor sets up no dates, alarm or notify times,
    /// user link list or notes buffer. Those fields keep their WSNull, zero or null defaults unless
    /// a caller sets them or calls SetupCurrentUserLinkAndActCodeUsers.
    /// </summary>
    public WSActivity(string ActCode, ref WSLoginInfo WSParseLoginInfo)
    {
      LogType = ActLogTypes.UserCreated;
      BaseConstructorCode(ActCode, ref WSParseLoginInfo);
    }
    
    /// <summary>
    /// Creates an automatically logged activity for the given AAK constant. Creation and
    /// appointment values come from the current time and the logged-in user, and InitialNotes
    /// becomes the first text in the notes buffer.
    /// </summary>
    public WSActivity(string ActCode,
                      int    AAKConstant,
                      string InitialSubject,
                      string InitialNotes,
                      ref WSLoginInfo WSParseLoginInfo)
    {
      // The buffer is created before the other steps. Together with LogType being AAKCreated, its
      // existence is what the AAK notes and finalize methods check, so those methods reject
      // activities built by the other constructor. 128000 is only the starting capacity; the
      // builder grows past it.
      _AAKEntityLinkNotesSB = new StringBuilder(128000);
      
      // LogType must already be AAKCreated when SetDefaultsForAAK builds the user links, because
      // that is when notify links get the AAKNotify type and new links get SyncStat 0.
      LogType = ActLogTypes.AAKCreated;
      BaseConstructorCode(ActCode, ref WSParseLoginInfo);

      // Must follow BaseConstructorCode, because it reads _LoginInfo for the user names and uses
      // _ActCodeRecord to build the user link list.
      SetDefaultsForAAK(AAKConstant);

      // Initial content if passed should try to set the subject and notes & notes StringBuilder buff
      
      if (InitialSubject == null || InitialSubject == string.Empty)
        _Subject = null;
      else
      {
        // Caps the subject at WSMiscConst.SubjectMaxLength, the same rule as the Subject setter. A
        // longer subject keeps only its first SubjectMaxLength characters; a shorter one is kept
        // whole.
        int len = InitialSubject.Length < WSMiscConst.SubjectMaxLength ? InitialSubject.Length : WSMiscConst.SubjectMaxLength;
        _Subject = InitialSubject.Substring(0, len);
      }
      // The raw notes go both to _Notes and to the buffer. Only the buffer receives later entity
      // and note lines, and the finalize update writes the buffer, not _Notes, to NOTES. Appending
      // a null InitialNotes adds nothing to the buffer.
      _Notes = InitialNotes;
      _AAKEntityLinkNotesSB.Append(InitialNotes);
    }

    /// <summary>
    /// Shared constructor step: clones the login, loads the activity code record, copies its
    /// defaults, reads the two AAK settings, and prepares the ACT_ENTITIES parameters. When the act
    /// code record has no name it returns false before the later steps, and the fields they set
    /// keep their defaults.
    /// </summary>
    private bool BaseConstructorCode(string ActCode, ref WSLoginInfo WSParseLoginInfo)
    {
      // Stores the result of Clone rather than the caller's object. _LoginInfo.ToString() is then
      // passed as the connection string to every SqlHelper call in this class.
      _LoginInfo = (WSLoginInfo)WSParseLoginInfo.Clone();

      // WSActCode is given the code and the connection string. A record whose Name comes back null
      // or empty is treated as an unknown code.
      _ActCodeRecord = new WSActCode(ActCode, _LoginInfo.ToString());
      if (_ActCodeRecord == null) return false;
      if (_ActCodeRecord.Name == null || _ActCodeRecord.Name == string.Empty) return false;

      //
      // Set the defaults from the act code object to this activity object.
      //
      SetDefaultsFromActCode(ref _ActCodeRecord);

      // These two flags gate InsertEntityLinkAndAppendNotes. With both false it returns -1. With
      // notes on, it appends a line to the buffer. With links on, it also inserts an ACT_ENTITIES
      // row. Both stay true if the constructor returns before this point.
      _AAKOutlookLogLinks = WSSettings.GetBooleanValue("AAKOUTLOOKLOGLINKS");
      _AAKOutlookLogNotes = WSSettings.GetBooleanValue("AAKOUTLOOKLOGNOTES");

      // Build our insert params array now for later use in the LinkContact() and LinkAppointment()
      // functions. We build it once in the constructor and then update the appropriate param values
      // most efficient way.
      SetupActEntitiesInsertParamsArray();
      
      return true;
    }
    
    /// <summary>
    /// Builds the six typed parameters for ActEntitiesInsertStmt once.
    /// InsertEntityLinkAndAppendNotes only overwrites their Value properties on each call, so the
    /// slot order here must match the indexes used there: 0 ACTID, 1 ENTID, 2 ENTNAME, 3 ENTTYPE, 4
    /// PRIMARY_ENT, 5 ENTCHAINID.
    /// </summary>
    private void SetupActEntitiesInsertParamsArray()
    {
      //@ACTID                           decimal,
      _ActEntitiesInsertParams[0] = new SqlParameter("@ACTID", DBNull.Value);
      // Precision 12 with scale 3 allows nine digits before the decimal point and three after it,
      // for example 123456789.125.
      _ActEntitiesInsertParams[0].SqlDbType = SqlDbType.Decimal;
      _ActEntitiesInsertParams[0].Precision = 12;
      _ActEntitiesInsertParams[0].Scale     = 3;
      //@ENTID                           decimal,
      _ActEntitiesInsertParams[1] = new SqlParameter("@ENTID", DBNull.Value);
      _ActEntitiesInsertParams[1].SqlDbType = SqlDbType.Decimal;
      _ActEntitiesInsertParams[1].Precision = 12;
      _ActEntitiesInsertParams[1].Scale     = 3;
      //@ENTNAME                         char(254),
      _ActEntitiesInsertParams[2] = new SqlParameter("@ENTNAME", DBNull.Value);
      // With Size set to 254, a longer EntName is truncated to 254 characters when the command is
      // sent.
      _ActEntitiesInsertParams[2].SqlDbType = SqlDbType.VarChar;
      _ActEntitiesInsertParams[2].Size = 254;
      //@ENTTYPE                         char(10),
      _ActEntitiesInsertParams[3] = new SqlParameter("@ENTTYPE", DBNull.Value);
      // EntType is limited to 10 characters in the same way.
      _ActEntitiesInsertParams[3].SqlDbType = SqlDbType.VarChar;
      _ActEntitiesInsertParams[3].Size = 10;
      //@PRIMARY_ENT                     int,
      _ActEntitiesInsertParams[4] = new SqlParameter("@PRIMARY_ENT", DBNull.Value);
      _ActEntitiesInsertParams[4].SqlDbType = SqlDbType.Int;
      //@ENTCHAINID                      decimal
      _ActEntitiesInsertParams[5] = new SqlParameter("@ENTCHAINID", DBNull.Value);
      // ENTCHAINID receives the activity's own ID, just like ACTID.
      _ActEntitiesInsertParams[5].SqlDbType = SqlDbType.Decimal;
      _ActEntitiesInsertParams[5].Precision = 12;
      _ActEntitiesInsertParams[5].Scale     = 3;
    }
    
    /// <summary>
    /// Copies the act code's defaults into the matching fields, then rebuilds the notify address
    /// list. On the AAK path, SetDefaultsForAAK runs afterwards and sets ApptOnCalendar back to
    /// false, overriding the value copied here.
    /// </summary>
    private void SetDefaultsFromActCode(ref WSActCode ActCode)
    {
      _ActCode     = ActCode.Name;
      _ApptStatus  = ActCode.Status;
      _Cost        = ActCode.Cost;
      _CostCat     = ActCode.CostCat;
      _ReqPerLink  = ActCode.ReqPerID;
      _ReqComLink  = ActCode.ReqComID;
      _ReqCntLink  = ActCode.ReqCntID;
      _ReqOrdLink  = ActCode.ReqOrdID;
      _EditOccurDate  = ActCode.EditOccurDate;
      _EditCostCat = ActCode.EditCostCat;
      _EditCost    = ActCode.EditCost;
      _ApptOnCalendar = ActCode.ApptOnCalendar;
      // The parser reads _ActCodeRecord rather than the parameter. In the constructor call both
      // are the same object, because the parameter is passed as ref _ActCodeRecord.
      ParseActNotifyEmailAddressesToListList();
    }

    /// <summary>
    /// Fills the appointment, creation, update and completion dates with today's date and the
    /// matching times with the current time of day. The logged-in user becomes staff rep, creator
    /// and updater. Alarm and notify times and the user link list are then derived from these
    /// values. _AlarmSet and _AlarmLeadTime are left at false and 0, so no alarm results and
    /// notification falls at the start time.
    /// </summary>
    private void SetDefaultsForAAK(int AAKConstant)
    {
      // Values common to all AAK constants.

      _AAKConstant = AAKConstant;
      _ApptPriority = 0;
      _ApptOnCalendar = false;
      _ApptStaffRep = _LoginInfo.UserName;
      _CreatedBy = _LoginInfo.UserName;
      _UpdatedBy = _LoginInfo.UserName;
      _ApptPrivate = false;
      _ApptTentative = false;
      _RecurType = 0;
      
      // Now is read once, so the date part and the time part below come from the same instant.
      DateTime Now = DateTime.Now;
      DateTime nDate = WSDateTime.StripTimeComponent(Now);
      DateTime nTime = WSDateTime.StripDateComponent(Now);
      
      _ApptDate = nDate;
      _DateCreated = nDate;
      _DateUpdated = nDate;
      _DateCompleted = nDate;

      // Start and end are the same instant, so the appointment has zero length until
      // AAKFinalizeActivityAndTimeStamp writes APPTEND as the finishing time.
      _ApptStart = nTime;
      _ApptEnd = nTime;
      _TimeCreated = nTime;
      _TimeUpdated = nTime;
      _TimeCompleted = nTime;

      // Call SetupNotifyAndAlarmDateTimes() now to set the alarm and notify times appropriately.
      SetupNotifyAndAlarmDateTimes();
      // Call SetupCurrentUserLinkAndActCodeUsers() to set the act user list properly.
      SetupCurrentUserLinkAndActCodeUsers();
    }

    /// <summary>
    /// SetupNotifyAndAlarmDateTimes()
    /// The alarm falls the alarm lead time (in its units) before the appointment; without an alarm
    /// there is none. Notification falls at the alarm, or at the appointment when there is no alarm.
    /// </summary>
    private void SetupNotifyAndAlarmDateTimes()
    {
      // Combines the appointment date and start time into one instant. For example, with a lead
      // time of 2 in Hours and a 10:00 start, the alarm and the notify time both become 08:00 on
      // the same day.
      DateTime start = WSDateTime.CombineDateTime(_ApptDate, _ApptStart);
      // These are the results that remain when no alarm is set or the lead time is zero or
      // negative: no alarm, and notification at the appointment start.
      _AlarmDateTime = WSDateTime.WSNull;
      _NotifyDateTime = start;
      if (!_AlarmSet || _AlarmLeadTime <= 0) return;

      // Any unit not listed in the cases, including a null string, is treated as minutes.
      switch (_AlarmLeadTimeUnits)
      {
        case WSTimeUnitLabels.Hours:  _AlarmDateTime = start.AddHours(-_AlarmLeadTime); break;
        case WSTimeUnitLabels.Days:   _AlarmDateTime = start.AddDays(-_AlarmLeadTime); break;
        // Weeks are converted to days; a lead time of 3 weeks moves the alarm back 21 days.
        case WSTimeUnitLabels.Weeks:  _AlarmDateTime = start.AddDays(-7 * _AlarmLeadTime); break;
        // AddMonths and AddYears clamp to the last valid day of the month. For example, one month
        // before March 31 gives February 28, or 29 in a leap year.
        case WSTimeUnitLabels.Months: _AlarmDateTime = start.AddMonths(-_AlarmLeadTime); break;
        case WSTimeUnitLabels.Years:  _AlarmDateTime = start.AddYears(-_AlarmLeadTime); break;
        default:                      _AlarmDateTime = start.AddMinutes(-_AlarmLeadTime); break;
      }
      // When an alarm is set, notification moves to the alarm time as well.
      _NotifyDateTime = _AlarmDateTime;
    }

    /// <summary>
    /// Rebuilds _ActNotifyEmailAddrList from the act code's address string and returns how many
    /// distinct entries it holds. It returns 0 when there is no record or the string is empty.
    /// Exceptions are logged and rethrown.
    /// </summary>
    private int ParseActNotifyEmailAddressesToListList()
    {
      int x=0;
      try
      {
        // The list is cleared first, so repeated calls do not accumulate entries and an empty
        // source leaves an empty list.
        _ActNotifyEmailAddrList.Clear();
        
        if (_ActCodeRecord == null) return 0;
        if (_ActCodeRecord.EmailAddressesList == null || _ActCodeRecord.EmailAddressesList == string.Empty)
          return 0;
                
        // Space, comma, CR, LF and tab all separate entries. For example, "one, two" splits into
        // "one", "" and "two", and the empty piece between the comma and the space is skipped
        // below.
        const string delims = " ,\r\n\t";
        char[] delimsArray  = delims.ToCharArray();
        string [] s = _ActCodeRecord.EmailAddressesList.Split(delimsArray);

        // Fancy array iteration to catch any nested blanks.
        for (x = 0; x < s.Length; x++)
        {
          if (s[x] == null || s[x] == string.Empty) continue;
          // ArrayList.Contains uses string equality, which is case-sensitive. "A" and "a" are
          // therefore both kept, while a repeated "A" is dropped.
          if (!_ActNotifyEmailAddrList.Contains(s[x]))
            _ActNotifyEmailAddrList.Add(s[x]);
        }
        return _ActNotifyEmailAddrList.Count;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }
    
    /// <summary>
    /// Adds a user link unless one with the same StaffRep and LinkType is already listed. Returns
    /// -1 for invalid input, the existing entry's index for a duplicate, or the new entry's index.
    /// Exceptions are logged and rethrown.
    /// </summary>
    private int DupCheckAndAddToActUsersList(ref WSActUsers au)
    {
      try
      {
        // Validate input and set defaults
        if (au.StaffRep == null || au.StaffRep == string.Empty) return -1;
        // LinkType must be 0 to 4 and RequiredRec must be 0 or 1. Anything else is rejected
        // without touching the list.
        if (au.LinkType < 0 || au.LinkType > 4) return -1;
        if (au.RequiredRec < 0 || au.RequiredRec > 1) return -1;
        // An alarm time before the year 1900, such as the DateTime.MinValue an unset alarm field
        // holds, is replaced by WSNull. InsertActUserRecord later sends that value as a database
        // NULL.
        if (au.AlarmDateTime.Year < 1900) au.AlarmDateTime = WSDateTime.WSNull;
        
        // Check for duplicates and edit existing record as necessary.
        WSActUsers TestAu = new WSActUsers();
        int x;
        object o;
        for (x = 0; x < _ActUsersList.Count; x++)
        {
          o = _ActUsersList[x];
          if (o is WSActUsers)
          {
            // Only the first link for a given StaffRep and LinkType pair is kept. A duplicate's
            // alarm time is discarded, its required flag is written to TestAu, and the existing
            // index is returned.
            TestAu = (WSActUsers)o;
            if (au.StaffRep == TestAu.StaffRep &&
                au.LinkType == TestAu.LinkType)
            {
              if (au.RequiredRec == 1) TestAu.RequiredRec = 1; // Once required, it's always required.
              return x;
            }
          }
        }
        
        // No duplicates in the list, so add it now.
        if (LogType == ActLogTypes.UserCreated) au.SyncStat = 1;
        else au.SyncStat = 0;
        // SyncStat is decided only for new entries: 1 for user-created activities and 0 otherwise.
        // ArrayList.Add returns the index the entry was stored at.
        return _ActUsersList.Add(au);
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }
    
    /// <summary>
    /// Sends one mail to all notify addresses when the act code has EmailNotify set. The subject is
    /// prefixed with the act code name and the body is the AAK notes buffer. Returns 0 when nothing
    /// is sent or the send completes, and -1 when an exception is logged; the exception is not
    /// rethrown, so a mail failure does not abort finalizing.
    /// </summary>
    private int CheckSendEmailNotifications(string subject)
    {
      StringBuilder sb = new StringBuilder(2048);
      IntPtr wh = IntPtr.Zero;

      try
      {
        if (_ActCodeRecord == null || _ActNotifyEmailAddrList.Count <= 0) return 0;
        if (!_ActCodeRecord.EmailNotify) return 0;

        // Logon is called with the application window handle, the directory from the registry and
        // the logged-in user name, and must precede SendMail.
        wh = WSProcWrapper.GetApplicationWindowHandle();
        string wsdir = WSRegistry.GetWinSearchDir();
        WSProcWrapper.Logon(wh, string.Empty, string.Empty, wsdir, _LoginInfo.UserName);

        // Massage the subject to be sure we have something descriptive.
        subject = _ActCodeRecord.Name + ": " + subject;
        
        // Build semi-colon delimit list for email addresses
        foreach (object o in _ActNotifyEmailAddrList)
        {
          if (!(o is string)) continue;
          if (o == null || (string)o == string.Empty) continue;
          WSString.AppendDelimitedString(ref sb, ";", ((string)o));
        }
        
        // The body is the notes buffer. That buffer is null for activities from the first
        // constructor, but the only caller here, AAKFinalizeActivityAndTimeStamp, rejects those
        // before calling.
        WSProcWrapper.SendMail(subject,         //  Massaged Subject
                               _AAKEntityLinkNotesSB.ToString(),  // WSOutlook entity link notes.
                               sb.ToString(),   //  Semi-Colon delimit list of email addresses.
                               null,
                               null,
                               null,
                               null);
        return 0;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        return -1;
      }
      finally
      {
        // Runs on every exit from the try, including the early returns that happen before Logon is
        // called.
        WSProcWrapper.MapiUnInit();
      }
    }
    
    /// <summary>
    /// Resets the column-mapped fields: dates to WSNull, numbers to zero, flags to false and
    /// strings to null. The act code record, login, user and address lists, alarm and notify times,
    /// notes buffer and AAK flags are not touched, so ReadDBRecord keeps the constructor's setup.
    /// </summary>
    public void Clear()
    {
      _ApptDate = WSDateTime.WSNull;
      _ApptStart = WSDateTime.WSNull;
      _ApptEnd = WSDateTime.WSNull;
      _DateCreated = WSDateTime.WSNull;
      _DateUpdated = WSDateTime.WSNull;
      _TimeCreated = WSDateTime.WSNull;
      _TimeUpdated = WSDateTime.WSNull;
      _RecurStart = WSDateTime.WSNull;
      _RecurEnd = WSDateTime.WSNull;
      _RecurNext = WSDateTime.WSNull;
      _RecurSubSqnt = WSDateTime.WSNull;
      _DateCompleted = WSDateTime.WSNull;
      _TimeCompleted = WSDateTime.WSNull;
      _DateDue = WSDateTime.WSNull;
      _TimeDue = WSDateTime.WSNull;
      _ID = (decimal)0.0;
      _Cost = (decimal)0.0;
      _ChainID = (decimal)0.0;
      _ApptEntID = (decimal)0.0;
      _AlarmSet = false;
      _ApptPrivate = false;
      _ApptTentative = false;
      _ReqPerLink = false;
      _ReqComLink = false;
      _ReqOrdLink = false;
      _ReqCntLink = false;
      _EditOccurDate = false;
      _EditCost = false;
      _EditCostCat = false;
      _ApptOnCalendar = false;
      _AlarmLeadTime = 0;
      _ApptPriority = 0;
      _RecurType = 0;
      _RecurFrequency = 0;
      _RecurOnNumber = 0;
      _RecurTypeOfDay = 0;
      _RecurDaysOfWeek = 0;
      _RecurGeneralFlags = 0;
      // LogType is reset as well. After ReadDBRecord, the AAK methods therefore accept the object
      // only if the stored LOGTYPE is AAKCreated and the notes buffer exists.
      _LogType = 0;
      _ApptAttempts = 0;
      _Subject = null;
      _Notes = null;
      _AlarmLeadTimeUnits = null;
      _ActCode = null;
      _CreatedBy = null;
      _UpdatedBy = null;
      _CostCat = null;
      _ApptStaffRep = null;
      _ApptEntType = null;
      _ApptEntName = null;
      _ApptStatus = null;
      _CompletedBy = null;
      _WSRID = null;
    }


    /// <summary>
    /// InsertActUserRecord()
    /// Insert the passed in ActUsers record into the DB.
    /// </summary>
    private int InsertActUserRecord(WSActUsers au)
    {
      // Requires the activity row to have a positive _ID. The link is stamped with _ID as both
      // ActID and UserChainID, and IsValidForInsert can then veto it. Returns 1 after executing
      // the insert and -1 when rejected; database exceptions are logged and rethrown.
      try
      {
        if (_ID <= (decimal)0.0) return -1;
        au.ActID = _ID;
        au.UserChainID = _ID;
        
        if (!au.IsValidForInsert()) return -1;
        
        // The seven parameters are named to match ActUsersInsertStmt. Unlike the ACT_ENTITIES
        // parameters, they are rebuilt on every call and typed from their values.
        SqlParameter[] ActUsersInsertParams = new SqlParameter[7];
        ActUsersInsertParams[0] = new SqlParameter("@ACTID", au.ActID);
        ActUsersInsertParams[1] = new SqlParameter("@USERCHAINID", au.UserChainID);
        ActUsersInsertParams[2] = new SqlParameter("@STAFF_REP", au.StaffRep);
        ActUsersInsertParams[3] = new SqlParameter("@LINK_TYPE", au.LinkType);
        ActUsersInsertParams[4] = new SqlParameter("@SYNCSTAT", au.SyncStat);
        ActUsersInsertParams[5] = new SqlParameter("@REQUIRED_REC", au.RequiredRec);

        // WSNull means the link has no alarm, and it is sent as NULL.
        if (au.AlarmDateTime == WSDateTime.WSNull)
          ActUsersInsertParams[6] = new SqlParameter("@ALARMDATETIME", DBNull.Value);
        else
          ActUsersInsertParams[6] = new SqlParameter("@ALARMDATETIME", au.AlarmDateTime);
          
        // Returns 1 whenever the execute completes; the row count ExecuteNonQuery reports is not
        // looked at.
        SqlHelper.ExecuteNonQuery(_LoginInfo.ToString(), CommandType.Text, ActUsersInsertStmt, ActUsersInsertParams);
        return 1;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }
    
    
    /// <summary>
    /// InsertActUserLinksIntoDB()
    /// Insert all users in the act users list.
    /// </summary>
    public int InsertActUserLinksIntoDB()
    {
      // Writes the links in list order and stops at the first one that fails, returning -1. Links
      // written before the failure remain in the database, because nothing here wraps the inserts
      // in a transaction.
      try
      {
        // Returns -1 until an ID is assigned, for example by InsertDBRecord, ReadDBRecord or the
        // ID setter.
        if (_ID <= (decimal)0.0) return -1;
        
        foreach (object o in _ActUsersList)
        {
          if (!(o is WSActUsers)) continue; // just skip it, sanity check.
          if (InsertActUserRecord((WSActUsers)o) != 1) return -1;
        }
      
        // An empty list also returns 1.
        return 1;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }
    
    /// <summary>
    /// Rebuilds the user link list from the act code in this order: included users from
    /// LogToUsersList as required links, then the logged-in user as an optional link, then notify
    /// users from NotifyUsersList as required links carrying the notify time. Returns the resulting
    /// count, or 0 without touching the list when there is no act code record. The alarm and notify
    /// times must be set first, because each link copies them.
    /// </summary>
    public int SetupCurrentUserLinkAndActCodeUsers()
    {
      int x=0;
      try
      {
        if (_ActCodeRecord == null) return 0;

        // The list is cleared so each call starts again from the act code. Links added earlier by
        // CheckAddStaffRepUserLink are lost if this runs after them.
        _ActUsersList.Clear();

        // Setup these delims for use in any of the splits below.        
        const string delims = " ,\r\n\t";
        char[] delimsArray  = delims.ToCharArray();

        // Create act code users records
        if (_ActCodeRecord.LogToUsers)
        { 
          // An enabled option with an empty list is a setup error. It is shown through
          // ActCodeSetupErrorMsgBox and then thrown; the outer catch logs it and rethrows it, so a
          // constructor on the AAK path fails with it.
          if (_ActCodeRecord.LogToUsersList == null || _ActCodeRecord.LogToUsersList == string.Empty)
          {
            Exception e2 = new Exception("\"Include Users\" option checked, but no users selected!");
            WSActFuncs.ActCodeSetupErrorMsgBox(e2);
            throw(e2);
          }
          
          // Uses the same delimiters as the address list. The empty pieces that adjacent
          // delimiters produce are skipped.
          string [] s2 = _ActCodeRecord.LogToUsersList.Split(delimsArray);
      
          // Fancy array iteration to catch any nested blanks.
          for (x = 0; x < s2.Length; x++)
          {
            if (s2[x] == null || s2[x] == string.Empty) continue;
            WSActUsers tmpauLU = new WSActUsers();
            // For example, a list "u1 u2" gives two Included links, both with RequiredRec 1 and
            // the current alarm time.
            tmpauLU.StaffRep = s2[x];
            tmpauLU.AlarmDateTime = _AlarmDateTime;
            tmpauLU.RequiredRec = 1;
            tmpauLU.LinkType = ActUserLinkTypes.Included;
            DupCheckAndAddToActUsersList(ref tmpauLU);
          }
        }
      

        //
        // Always add the WinSearch user.
        //      
        WSActUsers tmpauWSU = new WSActUsers();
        // The logged-in user is added after the included users. If that user is also on
        // LogToUsersList, the existing required link is kept and this optional one is dropped as a
        // duplicate.
        tmpauWSU.StaffRep = _LoginInfo.UserName;
        tmpauWSU.LinkType = ActUserLinkTypes.Included;
        tmpauWSU.AlarmDateTime = _AlarmDateTime;
        tmpauWSU.RequiredRec = 0;
        DupCheckAndAddToActUsersList(ref tmpauWSU);
      
      
      
        // Now do the notify users list.
        if (_ActCodeRecord.NotifyUsers)
        { 
          if (_ActCodeRecord.NotifyUsersList == null || _ActCodeRecord.NotifyUsersList == string.Empty)
          {
            Exception e3 = new Exception("\"Notify Users\" option checked, but no users selected!");
            WSActFuncs.ActCodeSetupErrorMsgBox(e3);
            throw(e3);
          }
          
          string [] s3 = _ActCodeRecord.NotifyUsersList.Split(delimsArray);
      
          // Fancy array iteration to catch any nested blanks.
          for (x = 0; x < s3.Length; x++)
          {
            if (s3[x] == null || s3[x] == string.Empty) continue;
            if (s3[x] == _LoginInfo.UserName) continue;  // Skip if this equals logged on user. Will get handled with LOG type only.
            WSActUsers tmpauLU = new WSActUsers();
            tmpauLU.StaffRep = s3[x];
            // Notify links carry the notify time, which equals the alarm time when an alarm is set
            // and the appointment start otherwise.
            tmpauLU.AlarmDateTime = _NotifyDateTime;
            tmpauLU.RequiredRec = 1;
            // Duplicates are matched on StaffRep and LinkType together, so the same user can hold
            // both an Included link and a notify link.
            if (_LogType == ActLogTypes.AAKCreated) tmpauLU.LinkType = ActUserLinkTypes.AAKNotify;
            else tmpauLU.LinkType = ActUserLinkTypes.UserNotify;
            DupCheckAndAddToActUsersList(ref tmpauLU);
          }
        }
        
        return _ActUsersList.Count;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }

    /// <summary>
    /// Adds links for one staff rep according to the act code's LogToStaffReps and NotifyStaffReps
    /// flags, using the same times and required flag as the user lists. Returns false for a missing
    /// act code record or an empty name. Otherwise it returns true, even when neither flag is set
    /// or the links were dropped as duplicates. Call it after SetupCurrentUserLinkAndActCodeUsers,
    /// which clears the list.
    /// </summary>
    public bool CheckAddStaffRepUserLink(string staffrep)
    {
      try
      {
        if (_ActCodeRecord == null) return false;
        if (staffrep == null || staffrep == string.Empty) return false;

        WSActUsers tmpauLU;
        
        if (_ActCodeRecord.LogToStaffReps)
        { 
            tmpauLU = new WSActUsers();
            tmpauLU.StaffRep = staffrep;
            tmpauLU.AlarmDateTime = _AlarmDateTime;
            tmpauLU.RequiredRec = 1;
            tmpauLU.LinkType = ActUserLinkTypes.Included;
            DupCheckAndAddToActUsersList(ref tmpauLU);
        }
        
        // Notify links for a staff rep follow the same link-type rule as the notify user list.
        // Unlike that list, the logged-in user is not skipped here.
        if (_ActCodeRecord.NotifyStaffReps)
        { 
            tmpauLU = new WSActUsers();
            tmpauLU.StaffRep = staffrep;
            tmpauLU.AlarmDateTime = _NotifyDateTime;
            tmpauLU.RequiredRec = 1;
            if (_LogType == ActLogTypes.AAKCreated) tmpauLU.LinkType = ActUserLinkTypes.AAKNotify;
            else tmpauLU.LinkType = ActUserLinkTypes.UserNotify;
            DupCheckAndAddToActUsersList(ref tmpauLU);
        }
        return true;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }
    
    // <summary>
    // InsertEntityLinkAndAppendNotes()
    // Add a record to the ACT_ENTITIES for this activity.
    // </summary>
    //
    public int InsertEntityLinkAndAppendNotes(int    EntID,
                                              string EntName,
                                              string EntType,
                                              int    Primary,
                                              string ActionDesc)
    {
      // Returns -1 when both AAK options are off, when the activity has no ID or row ID yet, or
      // when any argument is missing. Returns 0 when only notes are enabled and 1 after inserting
      // one ACT_ENTITIES row. Also returns -1 when the insert affects a number of rows other than
      // one, or when it raises a duplicate-key error.
      try
      {
        if (!this._AAKOutlookLogLinks && !this._AAKOutlookLogNotes) return -1;
        if (this._ID <= (decimal)0.0) return -1;
        // _WSRID is filled by InsertDBRecord or ReadDBRecord, so the activity row must have been
        // written or read before links can be added.
        if (this._WSRID == null || this._WSRID == string.Empty) return -1;
        if (EntID <= 0) return -1;
        if (EntName == null || EntName == string.Empty) return -1;
        if (EntType == null || EntType == string.Empty) return -1;
        if (ActionDesc == null || ActionDesc == string.Empty) return -1;
        
        // If the notes are actually enabled
        if (this._AAKOutlookLogNotes)
        {
          // First append these details to the notes field
          StringBuilder sb = new StringBuilder(512);
          // For example, EntID 42, EntName "Main Office" and ActionDesc "Linked" produce "42 Main
          // Office - Linked". It is stored with two leading spaces and a CR LF line end.
          sb.AppendFormat("{0} {1} - {2}", EntID.ToString(), EntName, ActionDesc);
          string NotesAppendString = sb.ToString();
          // The result is not checked. For a non-AAK activity the append returns -1 and the link
          // insert still goes ahead.
          AAKNotesAppendStringToBuffer("  "+NotesAppendString);
          // Later we will update the db record with this citation
        }
        
        // Notes-only mode stops here with 0, before any database work.
        if (!this._AAKOutlookLogLinks) return 0;
        
        // If the links are actually enabled
        // Add this entity to the database.

        // Fold values in to the insert array
        this._ActEntitiesInsertParams[0].Value = _ID;
        // The values go into the parameters built once by SetupActEntitiesInsertParamsArray. Both
        // ACTID and ENTCHAINID take this activity's _ID.
        this._ActEntitiesInsertParams[1].Value = EntID;
        this._ActEntitiesInsertParams[2].Value = EntName;
        this._ActEntitiesInsertParams[3].Value = EntType;
        this._ActEntitiesInsertParams[4].Value = Primary;
        this._ActEntitiesInsertParams[5].Value = _ID;

        int rcode = SqlHelper.ExecuteNonQuery(_LoginInfo.ToString(), CommandType.Text,
                                              ActEntitiesInsertStmt,
                                              this._ActEntitiesInsertParams);
        if (rcode != 1) return -1;
        return 1;
      }
      
      catch (Exception e)
      {
        // A duplicate-key error is written to the log file and reported as -1 instead of being
        // rethrown. By this point the entity's note line may already have been appended to the
        // buffer. Other errors are logged and rethrown.
        if (WSSqlFuncs.IsDuplicateKeyError(e))
        {
          WSErrLog.WriteMsgToLogFile("Possible duplicate contacts for DB record: " +
                                      this._ID.ToString() + " " + EntName);

          return -1;
        }

        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
      
    }

    
    /// <summary>
    /// Final step for an AAK activity. It stamps the update and completion date and time, the
    /// updater and completer, the end time, the subject and the accumulated notes on the existing
    /// ACTIVITIES row. It then re-reads the row ID, writes the user links and tries the mail
    /// notification. Returns -1 on a failed precondition, an update affecting other than one row,
    /// or a failed link insert; otherwise 1, whatever the mail result.
    /// </summary>
    public int AAKFinalizeActivityAndTimeStamp(string subject)
    {
      try
      {
        // Check that we are initialized correctly and valid.
        if (_LogType != ActLogTypes.AAKCreated) return -1;
        // The buffer is null only for activities from the first constructor.
        if (_AAKEntityLinkNotesSB == null) return -1;
        if (_ID <= (decimal)0.0) return -1;
        if (_WSRID == null || _WSRID == string.Empty) return -1;

        StringBuilder sb = new StringBuilder(1024);
        SqlParameter[] ActStmtUpdateParams = new SqlParameter[9];
        
        DateTime nTime = WSDateTime.StripDateComponent(System.DateTime.Now);
        DateTime nDate = WSDateTime.StripTimeComponent(System.DateTime.Now);

        // Each call fills parameter slot N and appends a column assignment to sb. Indexes 0 to 7
        // must be distinct and stay inside the nine-slot array, because slot 8 is filled by hand
        // for NOTES.
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(0, ref ActStmtUpdateParams, ref sb, "DATEUPDATED", nDate);
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(1, ref ActStmtUpdateParams, ref sb, "TIMEUPDATED", nTime);
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(2, ref ActStmtUpdateParams, ref sb, "DATECOMPLETED", nDate);
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(3, ref ActStmtUpdateParams, ref sb, "TIMECOMPLETED", nTime);
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(4, ref ActStmtUpdateParams, ref sb, "UPDATEDBY", _LoginInfo.UserName);
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(5, ref ActStmtUpdateParams, ref sb, "COMPLETEDBY", _LoginInfo.UserName);
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(6, ref ActStmtUpdateParams, ref sb, "APPTEND", nTime);
        // The subject goes into the update as passed, without the SubjectMaxLength cap that the
        // Subject setter applies.
        WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(7, ref ActStmtUpdateParams, ref sb, "SUBJECT", subject);
        // NOTES comes from the buffer rather than _Notes, so every entity line appended since
        // construction is saved. The leading comma joins ",NOTES=@NOTES" to the eight assignments
        // before it.
        ActStmtUpdateParams[8] = new SqlParameter("@NOTES", _AAKEntityLinkNotesSB.ToString());
        sb.AppendFormat(",{0}=@{0}", "NOTES");

        // Only the SET values travel as parameters; the WHERE clause uses the text form of _ID.
        string sSql = "UPDATE ACTIVITIES SET " + sb + " WHERE ID = " + _ID.ToString();
        int rcode = SqlHelper.ExecuteNonQuery(_LoginInfo.ToString(), CommandType.Text, sSql, ActStmtUpdateParams);

        if (rcode != 1) return -1;
        
        // Re-reads the row ID with the same lookup InsertDBRecord uses.
        _WSRID = WSSqlFuncs.GetWSRowIDAsString("ACTIVITIES", "ID = " + _ID.ToString(), _LoginInfo.ToString());

        // User links are written only after the activity row has been updated. If one fails, -1 is
        // returned and no mail is sent.
        rcode = InsertActUserLinksIntoDB();
        if (rcode != 1) return -1;

        // The mail result is ignored; the value returned below is the 1 from the link insert.
        CheckSendEmailNotifications(subject);
        
        return rcode;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }

    /// <summary>
    /// Appends one line, the text plus CR LF, to the AAK notes buffer and returns the new buffer
    /// length, or -1 for non-AAK activities. For example, appending "abc" to an empty buffer
    /// returns 5. Errors are logged and the current length is returned instead of throwing.
    /// </summary>
    public int AAKNotesAppendStringToBuffer(string AppendNotes)
    {
      try
      {
        if (_LogType != ActLogTypes.AAKCreated)
          return -1;
        if (_AAKEntityLinkNotesSB == null)
          return -1;
        _AAKEntityLinkNotesSB.AppendFormat("{0}\r\n", AppendNotes);
        return _AAKEntityLinkNotesSB.Length;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        return _AAKEntityLinkNotesSB.Length;
      }
    }

    /// <summary>
    /// Puts a line before all existing buffer text. A null or empty prefix changes nothing and
    /// returns the current length. For example, inserting "hdr" into a 5-character buffer returns
    /// 10, because "hdr" plus CR LF adds 5 characters.
    /// </summary>
    public int AAKNotesAddStringToFrontOfBuffer(string PrefixNotes)
    {
      try
      {
        if (_LogType != ActLogTypes.AAKCreated)
          return -1;
        if (_AAKEntityLinkNotesSB == null)
          return -1;
        if (PrefixNotes == null || PrefixNotes == string.Empty)
          return _AAKEntityLinkNotesSB.Length;

        _AAKEntityLinkNotesSB.Insert(0, PrefixNotes+"\r\n");
        return _AAKEntityLinkNotesSB.Length;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        return _AAKEntityLinkNotesSB.Length;
      }
    }

    //------------------------------------------------------------------------
    // Global Class Functions. Mostly generated SQL I/O code.
    //------------------------------------------------------------------------

    // Be sure that these are formated as Comma Delimited List after the "SELECT " prefix for use
    // in the ReadDBRecord() function.
    public static string SelectOnlyColumnNames = "CONVERT(BIGINT, WSROWID)WSRID";     // String.Delimiter.001 
    /// <summary>
    /// InsertDBRecord's column list starts with these names, and ReadDBRecord selects them after
    /// the row ID.
    /// </summary>
    public static string InsertOnlyColumnNames = "ID,CHAINID,DATECREATED,TIMECREATED,CREATEDBY"; // String.Delimiter.002
    /// <summary>
    /// These are the columns shared by read and insert. ReadDBRecord selects this list, while
    /// InsertDBRecord spells out its own copy of the same names in the same order. A new column
    /// must therefore be added to both lists, to Clear, to ReadDBRecord's switch and to
    /// GetClassMember.
    /// </summary>
    private static string UpdateBaseColumnNames = "APPTDATE" +      // String.Delimiter.003
                                                  ",APPTSTART" +    //
                                                  ",APPTEND" +      //
                                                  ",DATEUPDATED" +  //
                                                  ",TIMEUPDATED" +  //
                                                  ",RECURSTART" +   //
                                                  ",RECUREND" +     //
                                                  ",RECURNEXT" +    //
                                                  ",RECURSUBSQNT" +  //
                                                  ",DATECOMPLETED" + //
                                                  ",TIMECOMPLETED" + //
                                                  ",DATEDUE" +       //
                                                  ",TIMEDUE" +       //
                                                  ",COST" +          //
                                                  ",APPTENTID" +     //
                                                  ",ALARMSET" +      //
                                                  ",APPTPRIVATE" +   //
                                                  ",APPTTENTATIVE" +  //
                                                  ",REQPERLINK" +     //
                                                  ",REQCOMLINK" +     //
                                                  ",REQORDLINK" +     //
                                                  ",REQCNTLINK" +     //
                                                  ",EDITOCCURDATE" +  //
                                                  ",EDITCOST" +       //
                                                  ",EDITCOSTCAT" +    //
                                                  ",APPTONCALENDAR" + //
                                                  ",ALARMLEADTIME" +  //
                                                  ",APPTPRIORITY" +   //
                                                  ",RECURTYPE" +      //
                                                  ",RECURFREQUENCY" + //
                                                  ",RECURONNUMBER" +  //
                                                  ",RECURTYPEOFDAY" + //
                                                  ",RECURDAYSOFWEEK" + //
                                                  ",RECURGENERALFLAGS" + //
                                                  ",LOGTYPE" +         //
                                                  ",APPTATTEMPTS" +     //
                                                  ",SUBJECT" +          //
                                                  ",NOTES" +            //
                                                  ",ALARMLEADTIMEUNITS" + //
                                                  ",ACTCODE" +            //
                                                  ",UPDATEDBY" +          //
                                                  ",COSTCAT" +            //
                                                  ",APPTSTAFFREP" +       //
                                                  ",APPTENTTYPE" +        //
                                                  ",APPTENTNAME" +        //
                                                  ",APPTSTATUS" +         //
                                                  ",COMPLETEDBY" +        //
                                                  "";
    //
    private static string ActEntitiesInsertStmt = "INSERT INTO ACT_ENTITIES " +
                                  "(ACTID, ENTID, ENTNAME, ENTTYPE, PRIMARY_ENT, ENTCHAINID) " +
                                  "VALUES " +
                                  "(@ACTID, @ENTID, @ENTNAME, @ENTTYPE, @PRIMARY_ENT, @ENTCHAINID)";
                                  
    /// <summary>
    /// The parameter names here must match the seven that InsertActUserRecord creates.
    /// </summary>
    private static string ActUsersInsertStmt = "INSERT INTO ACT_USERS " +
                                  "(ACTID, ALARMDATETIME, STAFF_REP, " +
                                  "LINK_TYPE, SYNCSTAT, USERCHAINID, REQUIRED_REC) " +
                                  "VALUES " +
                                  "(@ACTID, @ALARMDATETIME, @STAFF_REP, " +
                                  "@LINK_TYPE, @SYNCSTAT, @USERCHAINID, @REQUIRED_REC)";
                                  
    /// <summary>
    /// Clears the fields, then loads the ACTIVITIES row with the given ID into them by column name.
    /// Returns false when no row matches, leaving the cleared state, and true after loading. NULL
    /// columns keep their cleared defaults, and columns missing from the switch are ignored. The
    /// reader is closed in finally.
    /// </summary>
    public bool ReadDBRecord(int ActID)
    {
      SqlDataReader cReader = null;
      try
      {
        Clear();

        // For ID 12 this gives "SELECT CONVERT(BIGINT, WSROWID)WSRID,ID,CHAINID,...,COMPLETEDBY
        // FROM ACTIVITIES WHERE ID = 12". The alias names the row ID WSRID so that the switch can
        // match it.
        string sSql = "SELECT " +                    // String.Delimiter.001
                      SelectOnlyColumnNames +        // String.Delimiter.001
                      "," + InsertOnlyColumnNames +  // String.Delimiter.002 part 1
                      "," + UpdateBaseColumnNames +  // String.Delimiter.002 part 2
                      " FROM ACTIVITIES " +
                      "WHERE ID = " + ActID.ToString();

        cReader = SqlHelper.ExecuteReader(_LoginInfo.ToString(), CommandType.Text, sSql);
        // With no row, the method returns false and the fields stay cleared.
        if (!cReader.Read())
          return false;
          
        for (int pos = 0; pos < cReader.FieldCount; pos++)
        {
          if (cReader.IsDBNull(pos)) continue;

          string colName;
          // Names are upper-cased so the switch matches whatever case the server returns them in.
          colName = cReader.GetName(pos).ToUpper();

          switch(colName)
          {
            case "ACTCODE":
              this._ActCode = cReader.GetString(pos); 
              break;

            case "ID":
              // GetDouble reads the column as a double, which is then converted to decimal. The
              // same pattern is used for COST, CHAINID and APPTENTID.
              this._ID = Convert.ToDecimal(cReader.GetDouble(pos)); 
              break;

            case "WSRID":
              // The BIGINT row ID is kept as its decimal text.
              this._WSRID = cReader.GetInt64(pos).ToString();
              break;

            case "APPTDATE":
              this._ApptDate = cReader.GetDateTime(pos); 
              break;
              
            case "APPTSTART":
              this._ApptStart = cReader.GetDateTime(pos); 
              break;

            case "APPTEND":
              this._ApptEnd = cReader.GetDateTime(pos); 
              break;

            case "DATECREATED":
              this._DateCreated = cReader.GetDateTime(pos); 
              break;

            case "DATEUPDATED":
              this._DateUpdated = cReader.GetDateTime(pos); 
              break;

            case "TIMECREATED":
              this._TimeCreated = cReader.GetDateTime(pos); 
              break;

            case "TIMEUPDATED":
              this._TimeUpdated = cReader.GetDateTime(pos); 
              break;

            case "RECURSTART":
              this._RecurStart = cReader.GetDateTime(pos); 
              break;

            case "RECUREND":
              this._RecurEnd = cReader.GetDateTime(pos); 
              break;

            case "RECURNEXT":
              this._RecurNext = cReader.GetDateTime(pos); 
              break;

            case "RECURSUBSQNT":
              this._RecurSubSqnt = cReader.GetDateTime(pos); 
              break;

            case "DATECOMPLETED":
              this._DateCompleted = cReader.GetDateTime(pos); 
              break;

            case "TIMECOMPLETED":
              this._TimeCompleted = cReader.GetDateTime(pos); 
              break;

            case "DATEDUE":
              this._DateDue = cReader.GetDateTime(pos); 
              break;

            case "TIMEDUE":
              this._TimeDue = cReader.GetDateTime(pos); 
              break;

            case "COST":
              this._Cost = Convert.ToDecimal(cReader.GetDouble(pos)); 
              break;

            case "CHAINID":
              this._ChainID = Convert.ToDecimal(cReader.GetDouble(pos)); 
              break;

            case "APPTENTID":
              this._ApptEntID = Convert.ToDecimal(cReader.GetDouble(pos)); 
              break;

            case "ALARMSET":
              // Flags are stored as ints; any nonzero value reads as true and 0 reads as false.
              this._AlarmSet = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "APPTPRIVATE":
              this._ApptPrivate = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "APPTTENTATIVE":
              this._ApptTentative = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "REQPERLINK":
              this._ReqPerLink = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "REQCOMLINK":
              this._ReqComLink = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "REQORDLINK":
              this._ReqOrdLink = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "REQCNTLINK":
              this._ReqCntLink = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "EDITOCCURDATE":
              this._EditOccurDate = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "EDITCOST":
              this._EditCost = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "EDITCOSTCAT":
              this._EditCostCat = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "APPTONCALENDAR":
              this._ApptOnCalendar = Convert.ToBoolean(cReader.GetInt32(pos)); 
              break;

            case "ALARMLEADTIME":
              this._AlarmLeadTime = cReader.GetInt32(pos); 
              break;

            case "APPTPRIORITY":
              this._ApptPriority = cReader.GetInt32(pos); 
              break;

            case "RECURTYPE":
              this._RecurType = cReader.GetInt32(pos); 
              break;

            case "RECURFREQUENCY":
              this._RecurFrequency = cReader.GetInt32(pos); 
              break;

            case "RECURONNUMBER":
              this._RecurOnNumber = cReader.GetInt32(pos); 
              break;

            case "RECURTYPEOFDAY":
              this._RecurTypeOfDay = cReader.GetInt32(pos); 
              break;

            case "RECURDAYSOFWEEK":
              this._RecurDaysOfWeek = cReader.GetInt32(pos); 
              break;

            case "RECURGENERALFLAGS":
              this._RecurGeneralFlags = cReader.GetInt32(pos); 
              break;

            case "LOGTYPE":
              this._LogType = cReader.GetInt32(pos); 
              break;

            case "APPTATTEMPTS":
              this._ApptAttempts = cReader.GetInt32(pos); 
              break;

            case "SUBJECT":
              this._Subject = cReader.GetString(pos); 
              break;

            case "NOTES":
              this._Notes = cReader.GetString(pos); 
              break;

            case "ALARMLEADTIMEUNITS":
              this._AlarmLeadTimeUnits = cReader.GetString(pos); 
              break;

            case "CREATEDBY":
              this._CreatedBy = cReader.GetString(pos); 
              break;

            case "UPDATEDBY":
              this._UpdatedBy = cReader.GetString(pos); 
              break;

            case "COSTCAT":
              this._CostCat = cReader.GetString(pos); 
              break;

            case "APPTSTAFFREP":
              this._ApptStaffRep = cReader.GetString(pos); 
              break;

            case "APPTENTTYPE":
              this._ApptEntType = cReader.GetString(pos); 
              break;

            case "APPTENTNAME":
              this._ApptEntName = cReader.GetString(pos); 
              break;

            case "APPTSTATUS":
              this._ApptStatus = cReader.GetString(pos); 
              break;

            case "COMPLETEDBY":
              this._CompletedBy = cReader.GetString(pos); 
              break;

            default:
              break;

          }
        }
        return true;      
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
      finally
      {
        if (cReader != null)
        {
          // cReader stays null when ExecuteReader throws, and an already closed reader is not
          // closed again.
          if (!cReader.IsClosed) cReader.Close();
        }
      }
    }

    /// <summary>
    /// Returns the field mapped to a column name through val and returns true, or sets val to null
    /// and returns false for an unknown name. Matching is exact and case-sensitive, unlike
    /// ReadDBRecord. Values that mean "not set" come back as null: dates equal to MinValue or
    /// WSNull, zero or negative APPTATTEMPTS, ALARMLEADTIME and APPTENTID, and an empty COSTCAT.
    /// </summary>
    public bool GetClassMember(string sDBColumnName, ref object val)
    {
      try
      {
        switch(sDBColumnName)
        {
          case "APPTDATE":
            val = this._ApptDate;
            break;
            
          case "APPTSTART":
            val = this._ApptStart;
            break;

          case "APPTEND":
            val = this._ApptEnd;
            break;

          case "DATECREATED":
            val = this._DateCreated;
            break;

          case "DATEUPDATED":
            val = this._DateUpdated;
            break;

          case "TIMECREATED":
            val = this._TimeCreated;
            break;

          case "TIMEUPDATED":
            val = this._TimeUpdated;
            break;

          case "RECURSTART":
            val = this._RecurStart;
            break;

          case "RECUREND":
            val = this._RecurEnd;
            break;

          case "RECURNEXT":
            val = this._RecurNext;
            break;

          case "RECURSUBSQNT":
            val = this._RecurSubSqnt;
            break;

          case "DATECOMPLETED":
            val = this._DateCompleted;
            break;

          case "TIMECOMPLETED":
            val = this._TimeCompleted;
            break;

          case "DATEDUE":
            val = this._DateDue;
            break;

          case "TIMEDUE":
            val = this._TimeDue;
            break;

          case "ID":
            val = this._ID;
            break;
            
          case "COST":
            val = this._Cost;
            break;

          case "CHAINID":
            val = this._ChainID;
            break;

          case "ALARMSET":
            val = this._AlarmSet;
            break;

          case "APPTPRIVATE":
            val = this._ApptPrivate;
            break;

          case "APPTTENTATIVE":
            val = this._ApptTentative;
            break;

          case "REQPERLINK":
            val = this._ReqPerLink;
            break;

          case "REQCOMLINK":
            val = this._ReqComLink;
            break;

          case "REQORDLINK":
            val = this._ReqOrdLink;
            break;

          case "REQCNTLINK":
            val = this._ReqCntLink;
            break;

          case "EDITOCCURDATE":
            val = this._EditOccurDate;
            break;

          case "EDITCOST":
            val = this._EditCost;
            break;

          case "EDITCOSTCAT":
            val = this._EditCostCat;
            break;

          case "APPTONCALENDAR":
            val = this._ApptOnCalendar;
            break;

          case "APPTPRIORITY":
            val = this._ApptPriority;
            break;

          case "RECURTYPE":
            val = this._RecurType;
            break;

          case "RECURFREQUENCY":
            val = this._RecurFrequency;
            break;

          case "RECURONNUMBER":
            val = this._RecurOnNumber;
            break;

          case "RECURTYPEOFDAY":
            val = this._RecurTypeOfDay;
            break;

          case "RECURDAYSOFWEEK":
            val = this._RecurDaysOfWeek;
            break;

          case "RECURGENERALFLAGS":
            val = this._RecurGeneralFlags;
            break;

          case "LOGTYPE":
            val = this._LogType;
            break;

          case "SUBJECT":
            val = this._Subject;
            break;

          case "NOTES":
            val = this._Notes;
            break;

          case "ALARMLEADTIMEUNITS":
            val = this._AlarmLeadTimeUnits;
            break;

          case "ACTCODE":
            val = this._ActCode;
            break;

          case "CREATEDBY":
            val = this._CreatedBy;
            break;

          case "UPDATEDBY":
            val = this._UpdatedBy;
            break;

          case "APPTSTAFFREP":
            val = this._ApptStaffRep;
            break;

          case "APPTENTTYPE":
            val = this._ApptEntType;
            break;

          case "APPTENTNAME":
            val = this._ApptEntName;
            break;

          case "APPTSTATUS":
            val = this._ApptStatus;
            break;

          case "COMPLETEDBY":
            val = this._CompletedBy;
            break;

          case "WSRID":
            val = this._WSRID;
            break;
            
          case "APPTATTEMPTS":
            // Zero means unset for these columns. For example, an APPTATTEMPTS of 0 gives null and
            // 3 gives 3, whereas an APPTPRIORITY of 0 is returned as 0.
            if (_ApptAttempts > 0) val = this._ApptAttempts;
            else val = null;
            break;

          case "COSTCAT":
            // Only an empty COSTCAT is turned into null here; a null one is returned as null
            // anyway.
            if (_CostCat == string.Empty) val = null;
            else val = this._CostCat;
            break;

          case "ALARMLEADTIME":
            if (_AlarmLeadTime > 0) val = this._AlarmLeadTime;
            else val = null;
            break;

          case "APPTENTID":
            if (_ApptEntID > (decimal)0.0) val = this._ApptEntID;
            else val = null;
            break;
            
          default:
            // The passed in param could not be matched to a field in this class.
            val = null;
            return false;
        }
        
        // If we got to this pot, we found a match. Make a second check to see if it needs to
        // be converted to Null.
        if (val is DateTime)
        {
          // Both DateTime.MinValue and WSNull count as unset. For example, a _DateDue just reset
          // by Clear comes back as null.
          DateTime tDateTime;
          tDateTime = (DateTime)val;
          if (tDateTime == DateTime.MinValue || tDateTime == WSDateTime.WSNull) val = null;
        }
      
        return true;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }

    /// <summary>
    /// Inserts this object as a new ACTIVITIES row. It asks GetNewDBEntityID for an ID under
    /// ACTIVITIES_ID, uses that ID as CHAINID too, builds one parameter per column through
    /// GetClassMember, then reads back the row ID. Returns false when the insert affects other than
    /// one row, but _ID and _ChainID already hold the new value even then. Exceptions are logged
    /// and rethrown.
    /// </summary>
    public bool InsertDBRecord()
    {
      try
      {
        StringBuilder ColList = new StringBuilder(2048);
        StringBuilder ValList = new StringBuilder(2048);

        string[] InsertColumnNames = null;
        // The names are the insert-only columns followed by a copy of the UpdateBaseColumnNames
        // list. SplitSqlColumnNames fills InsertColumnNames with them one by one, and each gets
        // one parameter slot.
        WSSqlFuncs.SplitSqlColumnNames(WSActivity.InsertOnlyColumnNames +
                                       ",APPTDATE" +    //
                                       ",APPTSTART" +    //
                                       ",APPTEND" +      //
                                       ",DATEUPDATED" +  //
                                       ",TIMEUPDATED" +  //
                                       ",RECURSTART" +   //
                                       ",RECUREND" +     //
                                       ",RECURNEXT" +    //
                                       ",RECURSUBSQNT" +  //
                                       ",DATECOMPLETED" + //
                                       ",TIMECOMPLETED" + //
                                       ",DATEDUE" +       //
                                       ",TIMEDUE" +       //
                                       ",COST" +          //
                                       ",APPTENTID" +     //
                                       ",ALARMSET" +      //
                                       ",APPTPRIVATE" +   //
                                       ",APPTTENTATIVE" +  //
                                       ",REQPERLINK" +     //
                                       ",REQCOMLINK" +     //
                                       ",REQORDLINK" +     //
                                       ",REQCNTLINK" +     //
                                       ",EDITOCCURDATE" +  //
                                       ",EDITCOST" +       //
                                       ",EDITCOSTCAT" +    //
                                       ",APPTONCALENDAR" + //
                                       ",ALARMLEADTIME" +  //
                                       ",APPTPRIORITY" +   //
                                       ",RECURTYPE" +      //
                                       ",RECURFREQUENCY" + //
                                       ",RECURONNUMBER" +  //
                                       ",RECURTYPEOFDAY" + //
                                       ",RECURDAYSOFWEEK" + //
                                       ",RECURGENERALFLAGS" + //
                                       ",LOGTYPE" +         //
                                       ",APPTATTEMPTS" +     //
                                       ",SUBJECT" +          //
                                       ",NOTES" +            //
                                       ",ALARMLEADTIMEUNITS" + //
                                       ",ACTCODE" +            //
                                       ",UPDATEDBY" +          //
                                       ",COSTCAT" +            //
                                       ",APPTSTAFFREP" +       //
                                       ",APPTENTTYPE" +        //
                                       ",APPTENTNAME" +        //
                                       ",APPTSTATUS" +         //
                                       ",COMPLETEDBY", ref InsertColumnNames);
        SqlParameter[] UpdateParams = new SqlParameter[InsertColumnNames.Length];

        // The ID is fetched before the loop so that the ID and CHAINID columns read it through
        // GetClassMember.
        _ID = WSSqlFuncs.GetNewDBEntityID(_LoginInfo.ToString(), "ACTIVITIES_ID");
        _ChainID = _ID;

        int x=0;
        object y = null;
        foreach(string s in InsertColumnNames)
        {
          // Every name in the list has a case in GetClassMember, so each iteration assigns y
          // afresh rather than reusing the previous column's value.
          this.GetClassMember(s, ref y);
          
          // x is the slot for each column, which keeps the parameter array, the column list and
          // the value list in the same order.
          WSSqlFuncs.AppendParamToSqlInsertCommandAndArray(x, ref UpdateParams, ref ColList, ref ValList, s, ref y);
          x++;
        }

        string sSql = "INSERT INTO ACTIVITIES (" + ColList + ") " +
                      "VALUES (" + ValList + ")";

        int rcode = SqlHelper.ExecuteNonQuery(_LoginInfo.ToString(), CommandType.Text, sSql, UpdateParams);
        if (rcode != 1) return false;
        
        // The row ID is read back by ID. InsertEntityLinkAndAppendNotes and
        // AAKFinalizeActivityAndTimeStamp both require it.
        _WSRID = WSSqlFuncs.GetWSRowIDAsString("ACTIVITIES", "ID = " + _ID.ToString(), _LoginInfo.ToString());

        return true;
      }
      catch (Exception e)
      {
        WSErrLog.ExceptionHandler(e);
        throw(e);
      }
    }

    //------------------------------------------------------------------------
    // Column mapping class properties follow.
    //------------------------------------------------------------------------

    public string ActCode
    {
      // Changes only the stored code name. It does not reload the act code record or its defaults.
      get { return _ActCode; }
      set { _ActCode = value; }
    }

    /// <summary>
    /// Setting ApptDate or ApptStart does not recompute the alarm or notify times, nor the alarm
    /// times already copied into user links. Those are derived only during the AAK constructor.
    /// </summary>
    public DateTime ApptDate
    {
      get { return _ApptDate; }
      set { _ApptDate = value; }

    }

    public DateTime ApptStart
    {
      get { return _ApptStart; }
      set { _ApptStart = value; }

    }

    public DateTime ApptEnd
    {
      get { return _ApptEnd; }
      set { _ApptEnd = value; }

    }

    public DateTime DateCreated
    {
      get { return _DateCreated; }
      set { _DateCreated = value; }

    }

    public DateTime DateUpdated
    {
      get { return _DateUpdated; }
      set { _DateUpdated = value; }

    }

    public DateTime TimeCreated
    {
      get { return _TimeCreated; }
      set { _TimeCreated = value; }

    }

    public DateTime TimeUpdated
    {
      get { return _TimeUpdated; }
      set { _TimeUpdated = value; }

    }

    public DateTime RecurStart
    {
      get { return _RecurStart; }
      set { _RecurStart = value; }

    }

    public DateTime RecurEnd
    {
      get { return _RecurEnd; }
      set { _RecurEnd = value; }

    }

    public DateTime RecurNext
    {
      get { return _RecurNext; }
      set { _RecurNext = value; }

    }

    public DateTime RecurSubSqnt
    {
      get { return _RecurSubSqnt; }
      set { _RecurSubSqnt = value; }

    }

    public DateTime DateCompleted
    {
      get { return _DateCompleted; }
      set { _DateCompleted = value; }

    }

    public DateTime TimeCompleted
    {
      get { return _TimeCompleted; }
      set { _TimeCompleted = value; }

    }

    public DateTime DateDue
    {
      get { return _DateDue; }
      set { _DateDue = value; }

    }

    public DateTime TimeDue
    {
      get { return _TimeDue; }
      set { _TimeDue = value; }

    }

    /// <summary>
    /// Setting ID directly lets the ID-gated methods, such as InsertActUserLinksIntoDB, run without
    /// InsertDBRecord or ReadDBRecord.
    /// </summary>
    public Decimal ID
    {
      get { return _ID; }
      set { _ID = value; }

    }

    public Decimal Cost
    {
      get { return _Cost; }
      set { _Cost = value; }

    }

    public Decimal ChainID
    {
      get { return _ChainID; }
      set { _ChainID = value; }
    }

    public Decimal ApptEntID
    {
      get { return _ApptEntID; }
      set { _ApptEntID = value; }

    }

    /// <summary>
    /// Changing AlarmSet, AlarmLeadTime or AlarmLeadTimeUnits after construction does not move
    /// _AlarmDateTime or _NotifyDateTime.
    /// </summary>
    public bool AlarmSet
    {
      get { return _AlarmSet; }
      set { _AlarmSet = value; }
    }

    public bool ApptPrivate
    {
      get { return _ApptPrivate; }
      set { _ApptPrivate = value; }
    }

    public bool ApptTentative
    {
      get { return _ApptTentative; }
      set { _ApptTentative = value; }
    }

    public bool ReqPerLink
    {
      get { return _ReqPerLink; }
      set { _ReqPerLink = value; }
    }

    public bool ReqComLink
    {
      get { return _ReqComLink; }
      set { _ReqComLink = value; }
    }

    public bool ReqOrdLink
    {
      get { return _ReqOrdLink; }
      set { _ReqOrdLink = value; }
    }

    public bool ReqCntLink
    {
      get { return _ReqCntLink; }
      set { _ReqCntLink = value; }
    }

    public bool EditOccurDate
    {
      get { return _EditOccurDate; }
      set { _EditOccurDate = value; }
    }

    public bool EditCost
    {
      get { return _EditCost; }
      set { _EditCost = value; }
    }

    public bool EditCostCat
    {
      get { return _EditCostCat; }
      set { _EditCostCat = value; }
    }

    public bool ApptOnCalendar
    {
      get { return _ApptOnCalendar; }
      set { _ApptOnCalendar = value; }
    }

    public int AlarmLeadTime
    {
      get { return _AlarmLeadTime; }
      set { _AlarmLeadTime = value; }
    }

    public int ApptPriority
    {
      get { return _ApptPriority; }
      set { _ApptPriority = value; }
    }

    public int RecurType
    {
      get { return _RecurType; }
      set { _RecurType = value; }
    }

    public int RecurFrequency
    {
      get { return _RecurFrequency; }
      set { _RecurFrequency = value; }
    }

    public int RecurOnNumber
    {
      get { return _RecurOnNumber; }
      set { _RecurOnNumber = value; }
    }

    public int RecurTypeOfDay
    {
      get { return _RecurTypeOfDay; }
      set { _RecurTypeOfDay = value; }
    }

    public int RecurDaysOfWeek
    {
      get { return _RecurDaysOfWeek; }
      set { _RecurDaysOfWeek = value; }
    }

    public int RecurGeneralFlags
    {
      get { return _RecurGeneralFlags; }
      set { _RecurGeneralFlags = value; }
    }

    /// <summary>
    /// LogType decides SyncStat and the notify link type when links are added, and whether the AAK
    /// notes and finalize methods accept the object.
    /// </summary>
    public int LogType
    {
      get { return _LogType; }
      set { _LogType = value; }
    }

    public int ApptAttempts
    {
      get { return _ApptAttempts; }
      set { _ApptAttempts = value; }
    }

    public string Subject
    {
      get { return _Subject; }
      set
      {
        // An empty value becomes null and text is capped at SubjectMaxLength, as in the AAK
        // constructor.
        if (value == null || value == string.Empty) _Subject = null;
        else
        {
          int len = value.Length < WSMiscConst.SubjectMaxLength ? value.Length : WSMiscConst.SubjectMaxLength;
          _Subject = value.Substring(0, len);
        }
      }
    }

    public string Notes
    {
      get { return _Notes; }
      set { _Notes = value; }
    }

    public string AlarmLeadTimeUnits
    {
      get { return _AlarmLeadTimeUnits; }
      set { _AlarmLeadTimeUnits = value; }
    }

    public string CreatedBy
    {
      get { return _CreatedBy; }
      set { _CreatedBy = value; }
    }

    public string UpdatedBy
    {
      get { return _UpdatedBy; }
      set { _UpdatedBy = value; }
    }
    
    /// <summary>
    /// An empty string set here is reported as null by GetClassMember, so InsertDBRecord treats it
    /// as unset.
    /// </summary>
    public string CostCat
    {
      get { return _CostCat; }
      set { _CostCat = value; }
    }

    public string ApptStaffRep
    {
      get { return _ApptStaffRep; }
      set { _ApptStaffRep = value; }
    }

    public string ApptEntType
    {
      get { return _ApptEntType; }
      set { _ApptEntType = value; }
    }

    public string ApptEntName
    {
      get { return _ApptEntName; }
      set { _ApptEntName = value; }
    }

    public string ApptStatus
    {
      get { return _ApptStatus; }
      set { _ApptStatus = value; }
    }

    public string CompletedBy
    {
      get { return _CompletedBy; }
      set { _CompletedBy = value; }
    }

    public string WSRID
    {
      get { return _WSRID; }
      set { _WSRID = value; }
    }

    /// <summary>
    /// These act code pass-through properties report false or null when no act code record is
    /// loaded.
    /// </summary>
    public bool LogToUsers
    {
      get
      {
        if (_ActCodeRecord == null) return false;
        return _ActCodeRecord.LogToUsers;
      }
    }
    
    public string  LogToUsersList
    {
      get
      {
        if (_ActCodeRecord == null) return null;
        return _ActCodeRecord.LogToUsersList;
      }
    }

    public bool NotifyUsers
    {
      get
      {
        if (_ActCodeRecord == null) return false;
        return _ActCodeRecord.NotifyUsers;
      }
    }

    public string NotifyUsersList
    {
      get
      {
        if (_ActCodeRecord == null) return null;
        return _ActCodeRecord.NotifyUsersList;
      }
    }
    

    //------------------------------------------------------------------------
    // Class member variables follow here.
    //------------------------------------------------------------------------

    private DateTime  _ApptDate = WSDateTime.WSNull;
    /// <summary>
    /// Date and time fields start as WSNull, which GetClassMember reports as null.
    /// </summary>
    private DateTime  _ApptStart = WSDateTime.WSNull;
    private DateTime  _ApptEnd = WSDateTime.WSNull;
    private DateTime  _DateCreated = WSDateTime.WSNull;
    private DateTime  _DateUpdated = WSDateTime.WSNull;
    private DateTime  _TimeCreated = WSDateTime.WSNull;
    private DateTime  _TimeUpdated = WSDateTime.WSNull;
    private DateTime  _RecurStart = WSDateTime.WSNull;
    private DateTime  _RecurEnd = WSDateTime.WSNull;
    private DateTime  _RecurNext = WSDateTime.WSNull;
    private DateTime  _RecurSubSqnt = WSDateTime.WSNull;
    private DateTime  _DateCompleted = WSDateTime.WSNull;
    private DateTime  _TimeCompleted = WSDateTime.WSNull;
    private DateTime  _DateDue = WSDateTime.WSNull;
    private DateTime  _TimeDue = WSDateTime.WSNull;
    /// <summary>
    /// For activities from the first constructor this keeps DateTime's default, MinValue. Links
    /// that copy it are turned into WSNull by the year check in DupCheckAndAddToActUsersList.
    /// </summary>
    private DateTime _AlarmDateTime;  // Not in the mapping back to the DB, and usually set from AlarmLeadTime before a record is saved.
    private DateTime _NotifyDateTime; // Same as AlarmDateTime, but for Notification instead of Alarm alerts.
    private Decimal _ID = (decimal)0.0;
    private Decimal _Cost = (decimal)0.0;
    private Decimal _ChainID = (decimal)0.0;
    private Decimal _ApptEntID = (decimal)0.0;
    private bool _AlarmSet = false;
    private bool _ApptPrivate = false;
    private bool _ApptTentative = false;
    private bool _ReqPerLink = false;
    private bool _ReqComLink = false;
    private bool _ReqOrdLink = false;
    private bool _ReqCntLink = false;
    private bool _EditOccurDate = false;
    private bool _EditCost = false;
    private bool _EditCostCat = false;
    private bool _ApptOnCalendar = false;
    private int _AlarmLeadTime = 0;
    private int _ApptPriority = 0;
    private int _RecurType = 0;
    private int _RecurFrequency = 0;
    private int _RecurOnNumber = 0;
    private int _RecurTypeOfDay = 0;
    private int _RecurDaysOfWeek = 0;
    private int _RecurGeneralFlags = 0;
    private int _LogType = 0;
    private int _ApptAttempts = 0;
    private string _Subject = null;
    private string _Notes = null;
    private string _AlarmLeadTimeUnits = null;
    private string _ActCode = null;
    private string _CreatedBy = null;
    private string _UpdatedBy = null;
    private string _CostCat = null;
    private string _ApptStaffRep = null;
    private string _ApptEntType = null;
    private string _ApptEntName = null;
    private string _ApptStatus = null;
    private string _CompletedBy = null;
    private string _WSRID = null;
    /// <summary>
    /// Set only in BaseConstructorCode; Clear does not touch it.
    /// </summary>
    private WSActCode _ActCodeRecord = null;
    /// <summary>
    /// Holds WSActUsers entries, unique by StaffRep and LinkType. It is filled by the link setup
    /// methods and written by InsertActUserLinksIntoDB.
    /// </summary>
    private ArrayList _ActUsersList = new ArrayList();
    /// <summary>
    /// Holds the distinct, non-empty address strings parsed from the act code.
    /// </summary>
    private ArrayList _ActNotifyEmailAddrList = new ArrayList();
    /// <summary>
    /// Cloned login. Its ToString is the connection string for every database call.
    /// </summary>
    private WSLoginInfo _LoginInfo = null;

    // Variables and params array used for AAKs.
    private int _AAKConstant = -1;
    /// <summary>
    /// Filled with typed parameters by SetupActEntitiesInsertParamsArray; only the Values change on
    /// each insert.
    /// </summary>
    private SqlParameter[] _ActEntitiesInsertParams = new SqlParameter[6];
    /// <summary>
    /// Null unless the AAK constructor created it. The AAK methods use that to reject other
    /// activities.
    /// </summary>
    private StringBuilder _AAKEntityLinkNotesSB = null;
    /// <summary>
    /// Both AAK flags are overwritten from settings in BaseConstructorCode.
    /// </summary>
    private bool _AAKOutlookLogLinks = true;
    private bool _AAKOutlookLogNotes = true;
  }
}
