using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PrineVio;
using SytaNex;
using Xunit;

// The database classes, against the SQL Server stand-in, logged in as JSMITH unless a test says otherwise.
public class DataTestBase : IDisposable
{
    protected readonly WSLoginInfo Login;

    public DataTestBase()
    {
        Stubs.LoginAs("JSMITH");
        Login = new WSLoginInfo();
    }

    public void Dispose()
    {
        Stubs.LoginAs(null);
    }
}

// WSSettings
public class WSSettingsTests : DataTestBase
{
    [Fact]
    public void SystemDefaultsThenUserOverridesThenSave()
    {
        Db.Exec("DELETE FROM WSSETTINGS",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('OLSYN_HOME2', 'SYSADM', 'HOME TWO')",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('OLSYN_MOBILE', 'SYSADM', 'MOBILE')",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('OLSYN_MOBILE', 'JSMITH', 'CELL~MOBILE')",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('OLCONTACTEXPORTENABLED', 'SYSADM', 'True')");
        WSSettings.InitializeSettings();

        Assert.Equal("WORK FAX~FAX", WSSettings.GetStringValue(WSSettings.Labels.olSyn_BusinessFax));
        Assert.Equal("HOME TWO", WSSettings.GetStringValue(WSSettings.Labels.olSyn_Home2));
        Assert.Equal("CELL~MOBILE", WSSettings.GetStringValue(WSSettings.Labels.olSyn_Mobile));
        Assert.False(WSSettings.GetBooleanValue(WSSettings.Labels.olContactsExportEnabled));

        WSSettings.SaveValue("olsyn_car", "CAR");
        WSSettings.SaveValue(WSSettings.Labels.olSyn_Car, "CAR PHONE");
        WSSettings.SaveValue(WSSettings.Labels.olContactsMaxImportEach, 35);
        Assert.Equal("CAR PHONE", Db.Scalar("SELECT STRINGVALUE FROM WSSETTINGS WHERE KEYNAME = 'OLSYN_CAR' AND USERNAME = 'JSMITH'"));
        Assert.Equal(1, Db.Scalar("SELECT COUNT(*) FROM WSSETTINGS WHERE KEYNAME = 'OLSYN_CAR'"));
        WSSettings.InitializeSettings();
        Assert.Equal(35, WSSettings.GetIntegerValue(WSSettings.Labels.olContactsMaxImportEach));
    }

    [Fact]
    public void TypedGettersRefuseWhatTheyCannotRead()
    {
        Db.Exec("DELETE FROM WSSETTINGS",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('OLPNUMMAPPINGTYPE', 'JSMITH', 'two')",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('AAKOUTLOOKLOGFILE', 'JSMITH', '1')",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('AAKOUTLOOKLOGNOTES', 'JSMITH', 'maybe')");
        WSSettings.InitializeSettings();

        Assert.True(WSSettings.GetBooleanValue(WSSettings.Labels.aakOutlookLogFile));
        Assert.Contains("non-integer", Assert.Throws<Exception>(() => WSSettings.GetIntegerValue("OLPNUMMAPPINGTYPE")).Message);
        Assert.Contains("non-boolean", Assert.Throws<Exception>(() => WSSettings.GetBooleanValue("AAKOUTLOOKLOGNOTES")).Message);
        Assert.Contains("null or empty", Assert.Throws<Exception>(() => WSSettings.GetIntegerValue("OLSYN_COMPANY")).Message);
        Assert.Contains("uninitialized", Assert.Throws<Exception>(() => WSSettings.GetStringValue("NOSUCHSETTING")).Message);
        Assert.Contains("non-existent", Assert.Throws<Exception>(() => WSSettings.SaveValue("NOSUCHSETTING", "x")).Message);
    }

    [Fact]
    public void RefreshesASettingOnlyAfterItsInterval()
    {
        Db.Exec("DELETE FROM WSSETTINGS");
        WSSettings.InitializeSettings();
        Db.Exec("INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('OLCONTACTSYNCHENABLED', 'JSMITH', 'True')",
            "INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('OLCONTACTEXPORTENABLED', 'SYSADM', 'True')");
        Assert.False(WSSettings.GetBooleanValue(WSSettings.Labels.olContactsSynchEnabled));

        Hashtable settings = (Hashtable)typeof(WSSettings).GetField("_Settings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        ((WSSettings.setting)settings["OLCONTACTSYNCHENABLED"]).LastRefreshDateTime = DateTime.Now.AddSeconds(-61);
        Assert.True(WSSettings.GetBooleanValue(WSSettings.Labels.olContactsSynchEnabled));
        // an explicit user choice: the system default is not taken on refresh either
        ((WSSettings.setting)settings["OLCONTACTEXPORTENABLED"]).LastRefreshDateTime = DateTime.Now.AddSeconds(-61);
        Assert.False(WSSettings.GetBooleanValue(WSSettings.Labels.olContactsExportEnabled));
    }

    [Fact]
    public void FactoryDefaultsWithoutLogin()
    {
        Stubs.LoginAs(null);
        WSErrLog.InitializeWorkingDirsAndLogFile("WSTestSettings");
        WSSettings.InitializeSettings();
        Assert.Contains("WinSearch Factory Defaults being used.", File.ReadAllText(WSErrLog.MyAppsLogFilePathAndName));
        Assert.Contains("Unable to get database connection info",
            Assert.Throws<Exception>(() => WSSettings.GetStringValue(WSSettings.Labels.olSyn_Business)).Message);
        Assert.True(WSSettings.ContainsKey(WSSettings.Labels.olSyn_Business));

        Stubs.LoginAs("JSMITH");
        Db.Exec("DELETE FROM WSSETTINGS");
        Assert.Equal("WORK~DIRECT~MAINLINE~MAIN LINE~MAIN", WSSettings.GetStringValue(WSSettings.Labels.olSyn_Business));
    }
}

// WSSqlFuncs
public class WSSqlFuncsTests : DataTestBase
{
    [Fact]
    public void CountsDatesIdsAndRowIds()
    {
        Db.Exec("DELETE FROM USERS", "INSERT INTO USERS (USERNAME, SUPERVISOR) VALUES ('JSMITH', 0)",
            "INSERT INTO USERS (USERNAME, SUPERVISOR) VALUES ('BOSS', 1)");
        string conn = Login.ToString();
        Assert.Equal(2, WSSqlFuncs.SelectCountFromTable("USERS", null, conn));
        Assert.Equal(1, WSSqlFuncs.SelectCountFromTable("USERS", "  WHERE SUPERVISOR = 1", conn));
        Assert.Equal(1, WSSqlFuncs.SelectCountFromTable("USERS", "USERNAME = 'BOSS'", conn));
        Assert.Equal(-1, WSSqlFuncs.SelectCountFromTable("NOSUCHTABLE", null, conn));
        Assert.Equal(-1, WSSqlFuncs.SelectCountFromTable("USERS", null, ""));

        Assert.True(WSDateTime.DateTimesRoughlyEqual(DateTime.Now, WSSqlFuncs.GetServerDateTime(conn), 5));
        Assert.Equal(WSDateTime.WSNull, WSSqlFuncs.GetServerDateTime(null));

        int id = WSSqlFuncs.GetNewDBEntityID(conn, "ACTIVITIES_ID");
        Assert.Equal(id + 1, WSSqlFuncs.GetNewDBEntityID(conn, "ACTIVITIES_ID"));

        Db.Exec("DELETE FROM PHONENUMBERS", "INSERT INTO PHONENUMBERS (ID, ENTITYTYPE, REPLICID) VALUES (1, '$PER$', 1)",
            "INSERT INTO PHONENUMBERS (ID, ENTITYTYPE, REPLICID) VALUES (1, '$PER$', 2)");
        long first = long.Parse(WSSqlFuncs.GetWSRowIDAsString("PHONENUMBERS", "REPLICID = 1", conn));
        long second = long.Parse(WSSqlFuncs.GetWSRowIDAsString("PHONENUMBERS", "REPLICID = 2", conn));
        Assert.True(second > first && first > 0);
        Db.Exec("UPDATE PHONENUMBERS SET COUNTRY = '1' WHERE REPLICID = 1");
        Assert.True(long.Parse(WSSqlFuncs.GetWSRowIDAsString("PHONENUMBERS", "REPLICID = 1", conn)) > second);
        Assert.Null(WSSqlFuncs.GetWSRowIDAsString("PHONENUMBERS", "REPLICID = 3", conn));
    }

    [Fact]
    public void BuildsParametersAndKnowsDuplicateKeys()
    {
        SqlCommand cmd = new SqlCommand();
        StringBuilder columns = new StringBuilder(), values = new StringBuilder();
        WSSqlFuncs.AppendParamToSqlInsertCommand(ref cmd, ref columns, ref values, "ID", 5);
        WSSqlFuncs.AppendParamToSqlInsertCommand(ref cmd, ref columns, ref values, "NAME", null);
        Assert.Equal("ID,NAME", columns.ToString());
        Assert.Equal("@ID,@NAME", values.ToString());
        Assert.Equal(DBNull.Value, cmd.Parameters["@NAME"].Value);

        SqlParameter[] array = new SqlParameter[2];
        StringBuilder set = new StringBuilder();
        Assert.Equal(1, WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(1, ref array, ref set, "COST", 2.5m));
        Assert.Equal(-1, WSSqlFuncs.AppendParamToSqlUpdateCommandAndArray(2, ref array, ref set, "COST", 2.5m));
        Assert.Equal("COST=@COST", set.ToString());
        string[] names = null;
        Assert.Equal(3, WSSqlFuncs.SplitSqlColumnNames("A,B,C", ref names));
        Assert.Equal(3, WSSqlFuncs.SplitSqlColumnNames("A, B, C", ref names));
        Assert.Equal(new[] { "A", "B", "C" }, names);

        Db.Exec("DELETE FROM USERS", "INSERT INTO USERS (USERNAME) VALUES ('JSMITH')");
        SqlException dup = Assert.Throws<SqlException>(() => Db.Exec("INSERT INTO USERS (USERNAME) VALUES ('JSMITH')"));
        Assert.True(WSSqlFuncs.IsDuplicateKeyError(dup));
        Assert.False(WSSqlFuncs.IsDuplicateKeyError(Assert.Throws<SqlException>(() => Db.Exec("SELECT * FROM NOSUCHTABLE"))));
        Assert.False(WSSqlFuncs.IsDuplicateKeyError(new Exception()));
    }
}

// PhoneNumbers in the database
public class PhoneNumberDataTests : DataTestBase
{
    private static PhoneNumbers.DBTableStruct Number(int replicId, int type, string phone)
    {
        PhoneNumbers.DBTableStruct p = new PhoneNumbers.DBTableStruct { ID = 7, EntityType = "$PER$", ReplicID = replicId, NumberType = type, PhoneNumber = phone };
        PhoneNumbers.Parse(ref p);
        return p;
    }

    [Fact]
    public void InsertsReadsUpdatesAndDeletes()
    {
        Db.Exec("DELETE FROM PHONENUMBERS");
        string conn = Login.ToString();
        PhoneNumbers.DBTableStruct voice = Number(11, PhoneNumberTypes.PrimaryVoice, "(212) 555-0100 x7");
        PhoneNumbers.DBTableStruct fax = Number(12, PhoneNumberTypes.PrimaryFax, "(212) 555-0199");
        Assert.Equal(0, PhoneNumbers.InsertIntoDatabase(ref voice, conn));
        Assert.Equal(0, PhoneNumbers.InsertIntoDatabase(ref fax, conn));
        Assert.NotNull(voice.WSRID);
        Assert.Equal(11, PhoneNumbers.PhoneNumberExists(conn, "7", "$PER$", "2", null, "212", "5550100", "7"));
        Assert.Equal(0, PhoneNumbers.PhoneNumberExists(conn, "7", "$PER$", "2", null, "212", "5550100", null));

        PhoneNumbers.DBTableStruct read = new PhoneNumbers.DBTableStruct();
        Assert.True(PhoneNumbers.GetPrimaryVoiceForEntity(ref read, 7, "$PER$", conn));
        Assert.Equal("(212) 555-0100 x7", read.PhoneNumber);
        Assert.Equal(voice.WSRID, read.WSRID);
        Assert.Equal(11, read.ReplicID);

        SqlDataReader rdr = null;
        Assert.True(PhoneNumbers.InitSqlDataReader(ref rdr, 7, "$PER$", PhoneNumberTypes.AnyAllTypes, conn));
        PhoneNumbers.GetCurrentDataReaderValues(ref rdr, ref read);
        rdr.Close();
        Assert.Equal(PhoneNumberTypes.PrimaryVoice, read.NumberType);
        Assert.False(PhoneNumbers.InitSqlDataReader(ref rdr, 8, "$PER$", PhoneNumberTypes.AnyAllTypes, conn));

        voice.Extension = "9";
        Assert.Equal(0, PhoneNumbers.UpdateInDatabase(ref voice, conn));
        Assert.Equal("9", Db.Scalar("SELECT EXTENSION FROM PHONENUMBERS WHERE REPLICID = 11"));
        Assert.Equal(-1, PhoneNumbers.DeleteFromDatabase("11", read.WSRID, conn));
        Assert.Equal(0, PhoneNumbers.DeleteFromDatabase("11", voice.WSRID, conn));
        Assert.False(PhoneNumbers.GetPrimaryVoiceForEntity(ref read, 7, "$PER$", conn));
    }

    [Fact]
    public void RefusesDuplicates()
    {
        Db.Exec("DELETE FROM PHONENUMBERS", "DELETE FROM CALLERIDLOOKUP");
        string conn = Login.ToString();
        PhoneNumbers.DBTableStruct p = Number(21, PhoneNumberTypes.Standard, "+1 (212) 555-0100");
        Assert.Equal(0, PhoneNumbers.InsertIntoDatabase(ref p, conn));
        PhoneNumbers.DBTableStruct same = Number(22, PhoneNumberTypes.Standard, "+1 (212) 555-0100");
        same.PhoneNumber = null;
        Assert.Equal(2601, PhoneNumbers.InsertIntoDatabase(ref same, conn));
        Assert.Equal(new[] { "1", "212", "5550100" }, new[] { same.Country, same.AreaCode, same.LocalNumber });
        Assert.Equal(-1, PhoneNumbers.InsertIntoDatabase(ref same, ""));
        PhoneNumbers.DBTableStruct sameReplicId = Number(21, PhoneNumberTypes.Standard, "(718) 555-0100");
        Assert.Equal(2601, PhoneNumbers.InsertIntoDatabase(ref sameReplicId, conn));
        Assert.Equal(1, Db.Scalar("SELECT COUNT(*) FROM PHONENUMBERS"));

        Assert.Equal(0, PhoneNumbers.InsertIntoCallerID(7, "$PER$", "2125550100", "Smith, John", conn));
        Assert.Equal(0, PhoneNumbers.InsertIntoCallerID(7, "$PER$", "2125550100", "Smith, John", conn));
        Assert.Equal(1, Db.Scalar("SELECT COUNT(*) FROM CALLERIDLOOKUP"));
        Assert.Equal(-1, PhoneNumbers.InsertIntoCallerID(7, "$PER$", null, null, conn));
    }
}

// EmailAddresses
public class EmailAddressTests : DataTestBase
{
    private static EmailAddresses.DBTableStruct Email(int replicId, string address)
    {
        EmailAddresses.DBTableStruct e = new EmailAddresses.DBTableStruct();
        EmailAddresses.ClearEmailDBTableStruct(ref e);
        e.ID = 7; e.EntityType = "$CNT$"; e.ReplicID = replicId; e.EmailAddress = address; e.Description = "work";
        return e;
    }

    [Fact]
    public void InsertsReadsUpdatesAndDeletes()
    {
        Db.Exec("DELETE FROM EMAILADDRESSES");
        string conn = Login.ToString();
        EmailAddresses.DBTableStruct a = Email(31, "jsmith@example.com");
        Assert.Equal((int)ErrorCode.SUCCESS, EmailAddresses.InsertIntoDatabase(ref a, conn));
        Assert.Equal((int)ErrorCode.PRIMARY_KEY_VIOLATION, EmailAddresses.InsertIntoDatabase(ref a, conn));
        Assert.Equal((int)ErrorCode.GENERIC_SERVER_SIDE_FAILURE, EmailAddresses.InsertIntoDatabase(ref a, ""));
        Assert.Equal((int)ErrorCode.GENERIC_SERVER_SIDE_FAILURE, EmailAddresses.UpdateInDatabase(ref a, ""));
        EmailAddresses.DBTableStruct b = Email(32, "john@example.com");
        EmailAddresses.InsertIntoDatabase(ref b, conn);

        SqlDataReader rdr = null;
        Assert.True(EmailAddresses.InitSqlDataReader(ref rdr, 7, "$CNT$", conn));
        EmailAddresses.DBTableStruct read = new EmailAddresses.DBTableStruct();
        rdr.Read();
        EmailAddresses.GetCurrentDataReaderValues(ref rdr, ref read);
        rdr.Close();
        Assert.Equal("ID: 7, WSRID: " + b.WSRID + ", ReplicID: 32, EntityType: $CNT$, EmailType: 1, BulkEmailRestrict: 0, " +
            "IsExcluded: 0, EmailAddress: john@example.com, Description: work, ", EmailAddresses.ToDumpString(ref read));
        Assert.False(EmailAddresses.InitSqlDataReader(ref rdr, 8, "$CNT$", conn));
        EmailAddresses.ClearEmailDBTableStruct(ref read);
        Assert.Equal("ID: 0, WSRID: , ReplicID: 0, EntityType: , EmailType: 1, BulkEmailRestrict: 0, " +
            "IsExcluded: 0, EmailAddress: , Description: , ", EmailAddresses.ToDumpString(ref read));

        // the same record keeps its address; another record's address is refused; a new address is written
        a.Description = "home";
        Assert.Equal((int)ErrorCode.SUCCESS, EmailAddresses.UpdateInDatabase(ref a, conn));
        Assert.Equal("home", Db.Scalar("SELECT DESCRIPTION FROM EMAILADDRESSES WHERE REPLICID = 31"));
        b.EmailAddress = "jsmith@example.com";
        Assert.Equal((int)ErrorCode.PRIMARY_KEY_VIOLATION, EmailAddresses.UpdateInDatabase(ref b, conn));
        b.EmailAddress = "j.smith@example.com";
        string before = b.WSRID;
        Assert.Equal((int)ErrorCode.SUCCESS, EmailAddresses.UpdateInDatabase(ref b, conn));
        Assert.NotEqual(before, b.WSRID);
        Assert.Equal(32, EmailAddresses.EmailAddressExists(conn, "7", "$CNT$", "j.smith@example.com"));

        Assert.Equal((int)ErrorCode.GENERIC_SERVER_SIDE_FAILURE, EmailAddresses.DeleteFromDatabase("32", before, conn));
        Assert.Equal((int)ErrorCode.SUCCESS, EmailAddresses.DeleteFromDatabase("32", b.WSRID, conn));
        Assert.Equal(0, EmailAddresses.EmailAddressExists(conn, "7", "$CNT$", "j.smith@example.com"));
        Assert.Equal(0, EmailAddresses.EmailAddressExists(conn, "7", "$CNT$", null));
    }
}

// WSActivity, GetEnabledAAKActivityCode
public class WSActivityTests : DataTestBase
{
    private void ActCode(string extra)
    {
        Db.Exec("DELETE FROM ACTCODES", "DELETE FROM ACTIVITIES", "DELETE FROM ACT_USERS", "DELETE FROM ACT_ENTITIES", "DELETE FROM WSSETTINGS",
            "INSERT INTO ACTCODES (VAL, VAL_DESC, STATUS, COST, COSTCAT, APPTONCALENDAR, EMAILNOTIFY, EMAILADDRESSESLIST, LOGTOUSERS, " +
            "LOGTOUSERSLIST, NOTIFYUSERS, NOTIFYUSERSLIST, LOGTOSTAFFREPS, NOTIFYSTAFFREPS) VALUES ('EMAILOUT', 'E-mail sent', 'Done', 12.5, " +
            "'MAIL', 1, 1, 'boss@example.com, ops@example.com', 1, 'MJONES', 1, 'BOSS, JSMITH', 1, 1)" + extra);
        WSSettings.InitializeSettings();
    }

    [Fact]
    public void AutomaticActivityIsLoggedLinkedAndNotified()
    {
        ActCode("");
        Db.Exec("INSERT INTO WSSETTINGS (KEYNAME, USERNAME, STRINGVALUE) VALUES ('AAKOUTLOOKLOGLINKS', 'JSMITH', 'True')");
        WSSettings.InitializeSettings();
        WSLoginInfo login = Login;
        WSActivity act = new WSActivity("EMAILOUT", AAKConstants.OutlookEmailSent, "Quote", "Sent the quote.", ref login);
        Assert.Equal("Done", act.ApptStatus);
        Assert.Equal(12.5m, act.Cost);
        Assert.Equal("JSMITH", act.ApptStaffRep);

        Assert.True(act.InsertDBRecord());
        Assert.Equal(1, act.InsertEntityLinkAndAppendNotes(501, "Smith, Ann", "$CNT$", 1, "To"));
        Assert.Equal(-1, act.InsertEntityLinkAndAppendNotes(501, "Smith, Ann", "$CNT$", 1, "To"));
        Assert.True(act.CheckAddStaffRepUserLink("RJONES"));

        string[] calls = Stubs.Calls(() => Assert.Equal(1, act.AAKFinalizeActivityAndTimeStamp("Quote sent")));
        Assert.Equal("WSMapi.SendMail subject=\"EMAILOUT: Quote sent\" to=\"boss@example.com;ops@example.com\" " +
            "body=\"Sent the quote.  501 Smith, Ann - To\\n  501 Smith, Ann - To\\n\"", calls.Single(c => c.StartsWith("WSMapi.SendMail")));

        WSActivity read = new WSActivity("EMAILOUT", ref login);
        Assert.True(read.ReadDBRecord((int)act.ID));
        Assert.Equal("Quote sent", read.Subject);
        Assert.Equal("Sent the quote.  501 Smith, Ann - To\r\n  501 Smith, Ann - To\r\n", read.Notes);
        Assert.Equal(1, read.LogType);
        Assert.Equal(act.WSRID, read.WSRID);
        Assert.Equal(WSDateTime.StripTimeComponent(DateTime.Now), read.DateCompleted);
        Assert.Equal("Smith, Ann", Db.Scalar("SELECT ENTNAME FROM ACT_ENTITIES WHERE ACTID = " + act.ID));

        // logged to MJONES, the user and RJONES; BOSS and RJONES notified; the user is not notified
        string users = string.Join(",", new[] { "MJONES:0", "JSMITH:0", "BOSS:1", "RJONES:0", "RJONES:1" });
        Assert.Equal(5, Db.Scalar("SELECT COUNT(*) FROM ACT_USERS WHERE ACTID = " + act.ID));
        foreach (string u in users.Split(','))
            Assert.Equal(1, Db.Scalar("SELECT COUNT(*) FROM ACT_USERS WHERE STAFF_REP = '" + u.Split(':')[0] + "' AND LINK_TYPE = " + u.Split(':')[1]));
    }

    [Fact]
    public void ActivityFromItsCodeAndItsRules()
    {
        ActCode("");
        WSLoginInfo login = Login;
        WSActivity act = new WSActivity("EMAILOUT", ref login);
        Assert.Equal("EMAILOUT", act.ActCode);
        Assert.True(act.ApptOnCalendar);
        Assert.True(act.LogToUsers);
        Assert.Equal("BOSS, JSMITH", act.NotifyUsersList);
        Assert.Equal(-1, act.AAKNotesAppendStringToBuffer("not automatic"));
        Assert.Equal(-1, act.AAKNotesAddStringToFrontOfBuffer(""));
        Assert.Equal(-1, act.AAKFinalizeActivityAndTimeStamp("x"));
        Assert.Equal(-1, act.InsertEntityLinkAndAppendNotes(1, "x", "$PER$", 0, "x"));

        Assert.Null(new WSActivity("NOSUCHCODE", ref login).ActCode);

        // its row gone: nothing more is written or sent
        WSActivity gone = new WSActivity("EMAILOUT", AAKConstants.OutlookEmailSent, "Quote", "Sent.", ref login);
        Assert.True(gone.InsertDBRecord());
        Db.Exec("DELETE FROM ACTIVITIES WHERE ID = " + gone.ID);
        Assert.DoesNotContain(Stubs.Calls(() => Assert.Equal(-1, gone.AAKFinalizeActivityAndTimeStamp("x"))), c => c.StartsWith("WSMapi.SendMail"));
        Assert.Equal(0, Db.Scalar("SELECT COUNT(*) FROM ACT_USERS WHERE ACTID = " + gone.ID));

        Db.Exec("UPDATE ACTCODES SET LOGTOUSERSLIST = NULL");
        Assert.Throws<Exception>(() => Dialogs.Answer(() => new WSActivity("EMAILOUT", AAKConstants.EmailSent, null, null, ref login), Dialogs.Click("OK")));
    }

    [Fact]
    public void EnabledAutomaticActivityCode()
    {
        Db.Exec("DELETE FROM DFLTAAK", "INSERT INTO DFLTAAK (AAKNUM, ACTCODE, ENABLED) VALUES (26, 'EMAILOUT', 1)",
            "INSERT INTO DFLTAAK (AAKNUM, ACTCODE, ENABLED) VALUES (27, 'EMAILIN', 0)");
        Assert.Equal("EMAILOUT", WSActFuncs.GetEnabledAAKActivityCode(AAKConstants.OutlookEmailSent, Login.ToString()));
        Assert.Null(WSActFuncs.GetEnabledAAKActivityCode(AAKConstants.OutlookEmailRecvd, Login.ToString()));

        WSErrLog.InitializeWorkingDirsAndLogFile("WSTestAAK");
        Assert.Equal("", WSActFuncs.GetEnabledAAKActivityCode(AAKConstants.OutlookEmailSent, ""));
        Assert.Contains("Automatic Activity Logging for Emails Sent temporarily disabled.", File.ReadAllText(WSErrLog.MyAppsLogFilePathAndName));
    }
}

// list-of-values tables, PersonsFullName.ParseFullName
public class LovTests : DataTestBase
{
    [Fact]
    public void LoadsListsOfValues()
    {
        Db.Exec("DELETE FROM APPSTAT", "INSERT INTO APPSTAT (VAL, VAL_DESC) VALUES ('PLACED', 'Placed')",
            "INSERT INTO APPSTAT (VAL, VAL_DESC) VALUES ('ACTIVE', 'Active')");
        Assert.Equal(2, lov.AppStat.Length);
        Assert.Equal("ACTIVE", lov.AppStat[0]);
        Assert.Equal(1, lov.AppStat["PLACED"]);
        Assert.Equal(-1, lov.AppStat["GONE"]);
        Assert.Null(lov.AppStat[2]);

        string[] values = null, descriptions = null;
        string conn = Login.ToString();
        Assert.Equal(2, WSLovFuncs.InitializeLovTable(conn, "APPSTAT", "SELECT VAL_DESC FROM APPSTAT", ref values, ref descriptions));
        Assert.Equal(0, WSLovFuncs.InitializeLovTable(conn, "DUMMY", "SELECT DUMMY FROM DUMMY", ref values, ref descriptions));
        Assert.Equal(0, WSLovFuncs.InitializeLovTable(conn, "APPSTAT", "SELECT VAL, VAL, VAL FROM APPSTAT", ref values, ref descriptions));
        Assert.Equal(-1, WSLovFuncs.InitializeLovTable(conn, "NOSUCHTABLE", "SELECT VAL FROM NOSUCHTABLE", ref values, ref descriptions));
        WSLovClasses.cAppStat appStat = new WSLovClasses.cAppStat();
        Db.Exec("ALTER TABLE APPSTAT RENAME TO APPSTAT_OFF");
        Assert.Equal(0, appStat.Length);
        Db.Exec("ALTER TABLE APPSTAT_OFF RENAME TO APPSTAT");
        Assert.Equal(2, appStat.Length);

        Stubs.LoginAs(null);
        Assert.Equal(0, lov.AppStat.Length);
    }

    [Fact]
    public void ParsesNamesWithHonorificsFromTheDatabase()
    {
        Db.Exec("DELETE FROM HONORIFICS", "INSERT INTO HONORIFICS (VAL, VAL_DESC) VALUES ('Dr.', 'Dr.')",
            "INSERT INTO HONORIFICS (VAL, VAL_DESC) VALUES ('Dr.', 'Doctor')", "INSERT INTO HONORIFICS (VAL, VAL_DESC) VALUES ('Mr.', 'Mr')");
        Assert.Equal("Dr.", new WSLovClasses.cHonorParseList().ProperCaseHonorifics(0));
        Assert.Equal("MR", new WSLovClasses.cHonorParseList().UpperCaseTestHonorifics(2));
        PersonsFullName n = new PersonsFullName();
        string hon, first, middle, last, suffix, salutation;

        Assert.True(n.ParseFullName("Dr. John  Q. Smith", out hon, out first, out middle, out last, out suffix, out salutation));
        Assert.Equal(new[] { "Dr.", "John", "Q.", "Smith", "Dr. Smith" }, new[] { hon, first, middle, last, salutation });
        Assert.Equal("Smith, John Q., Dr.", n.FullName);

        Assert.True(n.ParseFullName("Smith, John Q mr"));
        Assert.Equal(new[] { "Mr.", "John", "Q", "Smith" }, new[] { n.Honorific, n.First, n.Middle, n.Last });
        Assert.True(n.ParseFullName("van der Berg, Anna Maria Louise"));
        Assert.Equal(new[] { "van der Berg", "Anna Maria", "Louise" }, new[] { n.Last, n.First, n.Middle });
        Assert.True(n.ParseFullName("Mary Ann Jo Smith"));
        Assert.Equal(new[] { "Mary Ann", "Jo", "Smith" }, new[] { n.First, n.Middle, n.Last });
        Assert.True(n.ParseFullName("Cher"));
        Assert.Equal("Cher", n.Last);

        // the first honorific in VAL order
        Assert.True(n.ParseFullName("Doctor Ann Lee"));
        Assert.Equal(new[] { "Dr.", "Ann", "Lee" }, new[] { n.Honorific, n.First, n.Last });
        Assert.False(n.ParseFullName(""));
    }
}

// WSTables.TableName
public class WSTablesTests : DataTestBase
{
    [Fact]
    public void PublicOrPrivateStockViews()
    {
        Db.Exec("DELETE FROM DFLTSYSSETTINGS", "INSERT INTO DFLTSYSSETTINGS (PRIVATESTOCK) VALUES (0)",
            "DELETE FROM USERS", "INSERT INTO USERS (USERNAME, SUPERVISOR) VALUES ('BOSS', 1)");
        WSTables.InitDBPrivateStockTableNames();
        Assert.Equal("VPERSONS_PUB", WSTables.TableName(WSInst.INST_PERSONS));
        Assert.Equal("EMAILADDRESSES", WSTables.TableName((int)WSTables.Table.EMAILS));

        Db.Exec("UPDATE DFLTSYSSETTINGS SET PRIVATESTOCK = 1");
        Assert.Equal("VPERSONS_PUB", WSTables.TableName(WSInst.INST_PERSONS));
        Assert.True(WSTables.InitDBPrivateStockTableNames());
        Assert.Equal("VCONTACTS_PVS", WSTables.TableName(WSInst.INST_CONTACTS));
        Assert.Equal("PHONENUMBERS", WSTables.TableName(WSInst.INST_PHONES));

        Stubs.LoginAs("SYSADM");
        Assert.Equal("VCONTACTS_PUB", WSTables.TableName(WSInst.INST_CONTACTS));
        Stubs.LoginAs("BOSS");
        Assert.Equal("VCONTACTS_PUB", WSTables.TableName(WSInst.INST_CONTACTS));
        Stubs.LoginAs("JSMITH");
        Assert.Equal("VCONTACTS_PVS", WSTables.TableName(WSInst.INST_CONTACTS));

        Stubs.LoginAs("BOSS");
        WSLoginInfo boss = new WSLoginInfo();
        Db.Exec("ALTER TABLE USERS RENAME TO USERS_OFF");
        Assert.False(boss.IsSupervisor);
        Db.Exec("ALTER TABLE USERS_OFF RENAME TO USERS");
        Assert.True(boss.IsSupervisor);
    }
}
