/*
 * Maps integer table-layout ids (WSInst constants) to database table or view names for the whole
 * process, through one static class that cannot be created. The static constructor fills a shared
 * Hashtable with a fixed set of names and then runs the private-stock check. That check swaps one
 * group of person, contact and employee layouts between views ending in _PUB and views ending in
 * _PVS. It reads the PRIVATESTOCK setting through the current login and records the login it used.
 * TableName reloads the login on each call and repeats the check whenever the database, user or
 * role flags differ from that record, so callers just ask for a name and get the variant for the
 * current login.
 */
using System;
using System.Collections.Generic;

namespace SytaNex
{
    /// <summary>
    /// This class is a public facade for the database specific table names.
    /// </summary>
    public sealed class WSTables
    {
        /// <summary>
        /// Shared map from layout id to table or view name; the initial capacity of 200 only sizes
        /// the table and does not limit the number of entries.
        /// </summary>
        private static System.Collections.Hashtable _TableNames = new System.Collections.Hashtable(200);
        /// <summary>
        /// Login details, reloaded by InitializeFromWSSecDLL before each check; its ToString result
        /// is passed as the connection-string argument of SqlHelper.ExecuteScalar.
        /// </summary>
        private static SytaNex.WSLoginInfo _LoginInfo = new WSLoginInfo();
        /// <summary>
        /// True only when the last settings query returned a boxed int other than zero; it is set
        /// back to false at the start of each check.
        /// </summary>
        private static bool _PrivateStock = false;
        /// <summary>
        /// This and the next three fields hold the role flags, database and user name as they stood
        /// at the last completed check; TableName compares the live login against them to decide
        /// whether to rebuild.
        /// </summary>
        private static bool _IsSupervisor = false;
        private static bool _IsSysAdmin = false;
        /// <summary>
        /// Null until a check completes, and TableName treats a null or empty value as a changed
        /// login, so the first lookup always has a check behind it.
        /// </summary>
        private static string _LastDataBase = null;
        private static string _LastUserName = null;

        /// <summary>
        /// Table layouts named by the callers of TableName.
        /// </summary>
        public enum Table
        {
            /// <summary>
            /// The value equals the WSInst constant, so passing (int)Table.EMAILS to TableName
            /// returns the EMAILADDRESSES entry.
            /// </summary>
            EMAILS = WSInst.INST_EMAILADDRESSES
        }

        /// <summary>
        /// We make this a static non creatable singleton.
        /// </summary>
        private WSTables()
        {
        }

        /// <summary>
        /// Initializes the class.
        /// </summary>
        static WSTables()
        {
            // Order matters: InitFactoryTableNames clears the map, so running it after the
            // private-stock step would put the _PUB names back whatever the setting says.
            try
            {
                InitFactoryTableNames(_TableNames);
                InitDBPrivateStockTableNames();
            }
            catch (System.Exception e)
            {
                // Any failure is logged and rethrown; because it escapes a static constructor, the
                // runtime wraps it in TypeInitializationException and the class stays unusable for
                // the rest of the process.
                WSErrLog.WriteMsgToLogFile("Failure Initializing SytaNex.WSTableNames - Error Follows:");
                SytaNex.WSErrLog.ExceptionHandler(e);             
                throw e;
            }
        }

        /// <summary>
        /// Initialize the table names to table names from an original factory database.
        /// </summary>
        /// <param name="htNames">a name value pair of table layout codes and corresponding database table names</param>
        /// <returns>the total count of table names initialized in the hashtable</returns>
        private static int InitFactoryTableNames(System.Collections.Hashtable htNames)
        {
            try
            {
                // Clearing first lets a repeated call rebuild from scratch; Hashtable.Add throws
                // ArgumentException for a key already present, so without it a second call would
                // fail on the first entry.
                htNames.Clear();
                // Every WSInst constant added below must have its own distinct value, or Add
                // throws and initialization fails; names may repeat, as INST_PERSONS and
                // INST_PERSON both map to VPERSONS_PUB.
                htNames.Add(WSInst.INST_STATES, "STATES");
                htNames.Add(WSInst.INST_TITLES, "TITLES");
                htNames.Add(WSInst.INST_DEGREES, "DEGREES");
                htNames.Add(WSInst.INST_KEYDICT, "KEYDICT");
                htNames.Add(WSInst.INST_APPTSTATUSES, "APPTSTATUS");
                htNames.Add(WSInst.INST_COMSTATUS, "COMSTATUS");
                htNames.Add(WSInst.INST_COMTYPE, "COMTYPE");
                htNames.Add(WSInst.INST_COMCLASS, "COMCLASS");
                htNames.Add(WSInst.INST_COMLEVEL, "COMLEVEL");
                htNames.Add(WSInst.INST_SCHOOLS, "SCHOOLS");
                htNames.Add(WSInst.INST_USERMASTER, "USERMASTER");
                htNames.Add(WSInst.INST_APPSTATUSES, "APPSTAT");
                htNames.Add(WSInst.INST_ORDSTCAT, "ORDSTAT");
                htNames.Add(WSInst.INST_SICCODES, "SICCODES");
                htNames.Add(WSInst.INST_REFSRC, "REFSRC");
                // The person, contact and employee entries in this list are removed and re-added
                // by ResetPrivateStockTableNames straight after this method, so their values here
                // only stand until that check runs.
                htNames.Add(WSInst.INST_PERSONS, "VPERSONS_PUB");
                htNames.Add(WSInst.INST_PERSONSINORDER, "VPERMAPP_PUB");
                htNames.Add(WSInst.INST_CANDIDATES, "VCANDIDATES_PUB");
                htNames.Add(WSInst.INST_APPLICATIONS, "VCANDIDATES_PUB");
                htNames.Add(WSInst.INST_CONTRACTS, "VCONTRACT_PUB");
                htNames.Add(WSInst.INST_PERSON, "VPERSONS_PUB");
                htNames.Add(WSInst.INST_SL_PERSON, "VSL_PERSONS_PUB");
                htNames.Add(WSInst.INST_SL_COMPANY, "VSL_COMPANY");
                htNames.Add(WSInst.INST_PERMAPP, "VPERMAPP_PUB");
                htNames.Add(WSInst.INST_CONTRACT, "VCONTRACT_PUB");
                htNames.Add(WSInst.INST_COMPANIES, "COMPANY");
                htNames.Add(WSInst.INST_COMPARENTS, "COMPARENTS");
                htNames.Add(WSInst.INST_COMDIVISIONS, "COMDIVISIONS");
                htNames.Add(WSInst.INST_COMREGIONS, "COMREGIONS");
                htNames.Add(WSInst.INST_COMOFFICES, "COMOFFICES");
                htNames.Add(WSInst.INST_COMPANY, "COMPANY");
                htNames.Add(WSInst.INST_COMPARENT, "COMPARENTS");
                htNames.Add(WSInst.INST_COMDIVISION, "COMDIVISIONS");
                htNames.Add(WSInst.INST_COMREGION, "COMREGIONS");
                htNames.Add(WSInst.INST_COMOFFICE, "COMOFFICES");
                htNames.Add(WSInst.INST_ORDERS, "ORDERS");
                htNames.Add(WSInst.INST_VORDERSLOV, "VORDERSLOV");
                htNames.Add(WSInst.INST_ORDER, "ORDERS");
                htNames.Add(WSInst.INST_JOBS, "JOBS");
                htNames.Add(WSInst.INST_SEARCHES, "SEARCH");
                htNames.Add(WSInst.INST_SEARCH, "SEARCH");
                htNames.Add(WSInst.INST_AREACODE, "AREACODE");
                htNames.Add(WSInst.INST_EDUCATION, "EDUC");
                htNames.Add(WSInst.INST_DFLTKWUSAGE, "DFLTKWUSAGE");
                htNames.Add(WSInst.INST_DFLTPERDATA, "DFLTPERDATA");
                htNames.Add(WSInst.INST_DFLTPLACETERMDATA, "DFLTPLACETERMDATA");
                htNames.Add(WSInst.INST_DFLTCOMDATA, "DFLTCOMDATA");
                htNames.Add(WSInst.INST_DFLTORDDATA, "DFLTORDDATA");
                htNames.Add(WSInst.INST_DFLTSYSSETTINGS, "DFLTSYSSETTINGS");
                htNames.Add(WSInst.INST_KW, "KWCAT");
                htNames.Add(WSInst.INST_RESTEXT, "RESTEXT");
                htNames.Add(WSInst.INST_STOPDICT, "STOPDICT");
                htNames.Add(WSInst.INST_PLCLISTPER, "VLISTSPER_PUB");
                htNames.Add(WSInst.INST_PLCLISTCOM, "VLISTSCOM");
                htNames.Add(WSInst.INST_PLCLISTORD, "VLISTSORD");
                htNames.Add(WSInst.INST_USER, "USERS");
                htNames.Add(WSInst.INST_IMPFILES, "IMPFILE");
                htNames.Add(WSInst.INST_IMPFILE, "IMPFILE");
                htNames.Add(WSInst.INST_REPORT, "REPORTS");
                htNames.Add(WSInst.INST_DFLTCOLOR, "DFLTCOLOR");
                htNames.Add(WSInst.INST_JCCONFIG, "JOBSCHD1");
                htNames.Add(WSInst.INST_QBEORDER, "VSEARCHORD");
                htNames.Add(WSInst.INST_QBECOMPANY, "VSEARCHCOM");
                htNames.Add(WSInst.INST_QBEPERSON, "VSEARCHPER");
                htNames.Add(WSInst.INST_RPTCONFIG, "ORDERSCHD1");
                htNames.Add(WSInst.INST_SL_ORDERS, "VORDERSBYCONTACT");
                htNames.Add(WSInst.INST_DFLTCANDMERGE, "DFLTCANDMERGE");
                htNames.Add(WSInst.INST_DFLTWINRUN, "DFLTWINRUN");
                htNames.Add(WSInst.INST_DFLTWRNFILESTORE, "DFLTWRNFILESTORE");
                htNames.Add(WSInst.INST_DFLTRPTTITLES, "DFLTRPTTITLES");
                htNames.Add(WSInst.INST_ACTCODES, "ACTCODES");
                htNames.Add(WSInst.INST_ACTIVITIES, "ACTIVITIES");
                htNames.Add(WSInst.INST_PLCLISTACT, "VACT_PER_PUB");
                htNames.Add(WSInst.INST_COMLISTACT, "VACT_COM");
                htNames.Add(WSInst.INST_ORDLISTACT, "VACT_ORD");
                htNames.Add(WSInst.INST_ACTSTD, "VACTSTD_BOTH");
                htNames.Add(WSInst.INST_SL_ACTIVITY, "ACTIVITIES");
                htNames.Add(WSInst.INST_COSTCAT, "COSTCAT");
                htNames.Add(WSInst.INST_COUNTRY, "COUNTRIES");
                htNames.Add(WSInst.INST_COUNTRYBIO, "COUNTRIES");
                htNames.Add(WSInst.INST_RACECODE, "RACECODE");
                htNames.Add(WSInst.INST_MARITALSTATUS, "MARITALSTATUS");
                htNames.Add(WSInst.INST_EEOCODE, "EEOCODE");
                htNames.Add(WSInst.INST_EEOGROUP, "EEOGROUP");
                htNames.Add(WSInst.INST_EEOCAT, "EEOCAT");
                htNames.Add(WSInst.INST_PERTYPE, "PERTYPE");
                htNames.Add(WSInst.INST_PERCLASS, "PERCLASS");
                htNames.Add(WSInst.INST_EMPLOYEES, "VEMPLOYEES_PUB");
                htNames.Add(WSInst.INST_CONTACTS, "VCONTACTS_PUB");
                htNames.Add(WSInst.INST_EMPLOYEE, "VEMPLOYEES_PUB");
                htNames.Add(WSInst.INST_EMPLOYEESLOV, "VEMPLOYEESLOV_PUB");
                htNames.Add(WSInst.INST_CONTACT, "VCONTACTS_PUB");
                htNames.Add(WSInst.INST_EMPLOYEECFG, "VEMPLOYEESCHD_PUB");
                htNames.Add(WSInst.INST_CONTACTCFG, "VCONTACTSCHD_PUB");
                htNames.Add(WSInst.INST_ORDTYPE, "ORDTYPE");
                htNames.Add(WSInst.INST_ORDCLASS, "ORDCLASS");
                htNames.Add(WSInst.INST_MAJOR, "MAJORS");
                htNames.Add(WSInst.INST_DEGLVL, "DEGREELEVELS");
                htNames.Add(WSInst.INST_ACTLIST, "VACT_USERS");
                htNames.Add(WSInst.INST_ACTLISTMT, "VACT_USERS");
                htNames.Add(WSInst.INST_DFLTPHONE, "DFLTPHONE");
                htNames.Add(WSInst.INST_UDFCONTROL, "UDFCONTROL");
                htNames.Add(WSInst.INST_UDFDATA, "VUDFDATA");
                htNames.Add(WSInst.INST_UDFLOVTABLES, "UDFLOVTABLES");
                htNames.Add(WSInst.INST_PAYTYPE, "PAYTYPE");
                htNames.Add(WSInst.INST_CITIZENSHIP, "CITIZENSHIP");
                htNames.Add(WSInst.INST_PERKEYDICT, "VPERKEYDICT");
                htNames.Add(WSInst.INST_PHONES, "PHONENUMBERS");
                htNames.Add(WSInst.INST_WSJCATEGORY, "WSJCATEGORY");
                htNames.Add(WSInst.INST_WSJLOCATION, "WSJLOCATION");
                htNames.Add(WSInst.INST_WSJCBBILLINFO, "WSJCBBILLINFO");
                htNames.Add(WSInst.INST_WSJCBFLOVTABLES, "WSJCBFLOVTABLES");
                htNames.Add(WSInst.INST_DATABASEMASTER, "DATABASEMASTER");
                htNames.Add(WSInst.INST_SAVEDQUERIES, "SAVEDQUERIES");
                htNames.Add(WSInst.INST_PAYPERIOD, "PAYPERIOD");
                htNames.Add(WSInst.INST_BOCLASS, "BOCLASS");
                htNames.Add(WSInst.INST_JOBCOST, "VPAYAUTH_NOTMERGED");
                htNames.Add(WSInst.INST_ORDBILLINFO, "VPAYAUTH_NOTMERGED");
                htNames.Add(WSInst.INST_SAVEDLISTMASTER, "SAVEDLISTMASTER");
                htNames.Add(WSInst.INST_SAVEDLISTLINKS, "SAVEDLISTLINKS");
                htNames.Add(WSInst.INST_EMAILADDRESSES, "EMAILADDRESSES");

                // Because the map was cleared first, the count equals the number of Add calls
                // above; the static constructor ignores it.
                return htNames.Count;
            }
            catch (System.Exception e)
            {
                WSErrLog.ExceptionHandler(e);
                throw e;
            }
        }

        /// <summary>
        /// Resets the private/public stock view names in case we have private stock updated.
        /// </summary>
        private static void ResetPrivateStockTableNames(System.Collections.Hashtable htNames)
        {
            try
            {
                // The 18 keys removed here are exactly the ones re-added in both branches below;
                // Remove ignores a missing key, and removing first keeps Add from throwing on keys
                // the factory load already set.
                htNames.Remove(WSInst.INST_PERSONS);
                htNames.Remove(WSInst.INST_PERSONSINORDER);
                htNames.Remove(WSInst.INST_CANDIDATES);
                htNames.Remove(WSInst.INST_APPLICATIONS);
                htNames.Remove(WSInst.INST_CONTRACTS);
                htNames.Remove(WSInst.INST_PERSON);
                htNames.Remove(WSInst.INST_PERMAPP);
                htNames.Remove(WSInst.INST_CONTRACT);
                htNames.Remove(WSInst.INST_EMPLOYEES);
                htNames.Remove(WSInst.INST_CONTACTS);
                htNames.Remove(WSInst.INST_EMPLOYEE);
                htNames.Remove(WSInst.INST_EMPLOYEESLOV);
                htNames.Remove(WSInst.INST_CONTACT);
                htNames.Remove(WSInst.INST_EMPLOYEECFG);
                htNames.Remove(WSInst.INST_CONTACTCFG);
                htNames.Remove(WSInst.INST_PLCLISTPER);
                htNames.Remove(WSInst.INST_PLCLISTACT);
                htNames.Remove(WSInst.INST_SL_PERSON);

                // Reads the role flags live from _LoginInfo, not the stored copies. A supervisor
                // or system administrator always gets the _PUB views; other users get them only
                // while private stock is off. Example: with PRIVATESTOCK = 1 and a user who is
                // neither, INST_PERSONS maps to VPERSONS_PVS; a supervisor on the same database
                // gets VPERSONS_PUB.
                if (_LoginInfo.IsSupervisor || _LoginInfo.IsSysAdmin || !_PrivateStock)
                {
                    htNames.Add(WSInst.INST_PERSONS, "VPERSONS_PUB");
                    htNames.Add(WSInst.INST_PERSONSINORDER, "VPERMAPP_PUB");
                    htNames.Add(WSInst.INST_CANDIDATES, "VCANDIDATES_PUB");
                    htNames.Add(WSInst.INST_APPLICATIONS, "VCANDIDATES_PUB");
                    htNames.Add(WSInst.INST_CONTRACTS, "VCONTRACT_PUB");
                    htNames.Add(WSInst.INST_PERSON, "VPERSONS_PUB");
                    htNames.Add(WSInst.INST_PERMAPP, "VPERMAPP_PUB");
                    htNames.Add(WSInst.INST_CONTRACT, "VCONTRACT_PUB");
                    htNames.Add(WSInst.INST_EMPLOYEES, "VEMPLOYEES_PUB");
                    htNames.Add(WSInst.INST_CONTACTS, "VCONTACTS_PUB");
                    htNames.Add(WSInst.INST_EMPLOYEE, "VEMPLOYEES_PUB");
                    htNames.Add(WSInst.INST_EMPLOYEESLOV, "VEMPLOYEESLOV_PUB");
                    htNames.Add(WSInst.INST_CONTACT, "VCONTACTS_PUB");
                    htNames.Add(WSInst.INST_EMPLOYEECFG, "VEMPLOYEESCHD_PUB");
                    htNames.Add(WSInst.INST_CONTACTCFG, "VCONTACTSCHD_PUB");
                    htNames.Add(WSInst.INST_PLCLISTPER, "VLISTSPER_PUB");
                    htNames.Add(WSInst.INST_PLCLISTACT, "VACT_PER_PUB");
                    htNames.Add(WSInst.INST_SL_PERSON, "VSL_PERSONS_PUB");
                }
                else
                {
                    // Same keys as the branch above, with each view's _PUB suffix replaced by
                    // _PVS.
                    htNames.Add(WSInst.INST_PERSONS, "VPERSONS_PVS");
                    htNames.Add(WSInst.INST_PERSONSINORDER, "VPERMAPP_PVS");
                    htNames.Add(WSInst.INST_CANDIDATES, "VCANDIDATES_PVS");
                    htNames.Add(WSInst.INST_APPLICATIONS, "VCANDIDATES_PVS");
                    htNames.Add(WSInst.INST_CONTRACTS, "VCONTRACT_PVS");
                    htNames.Add(WSInst.INST_PERSON, "VPERSONS_PVS");
                    htNames.Add(WSInst.INST_PERMAPP, "VPERMAPP_PVS");
                    htNames.Add(WSInst.INST_CONTRACT, "VCONTRACT_PVS");
                    htNames.Add(WSInst.INST_EMPLOYEES, "VEMPLOYEES_PVS");
                    htNames.Add(WSInst.INST_CONTACTS, "VCONTACTS_PVS");
                    htNames.Add(WSInst.INST_EMPLOYEE, "VEMPLOYEES_PVS");
                    htNames.Add(WSInst.INST_EMPLOYEESLOV, "VEMPLOYEESLOV_PVS");
                    htNames.Add(WSInst.INST_CONTACT, "VCONTACTS_PVS");
                    htNames.Add(WSInst.INST_EMPLOYEECFG, "VEMPLOYEESCHD_PVS");
                    htNames.Add(WSInst.INST_CONTACTCFG, "VCONTACTSCHD_PVS");
                    htNames.Add(WSInst.INST_PLCLISTPER, "VLISTSPER_PVS");
                    htNames.Add(WSInst.INST_PLCLISTACT, "VACT_PER_PVS");
                    htNames.Add(WSInst.INST_SL_PERSON, "VSL_PERSONS_PVS");
                }

            }
            catch (System.Exception e)
            {
                // An exception after the removals but before the adds leaves this group of ids out
                // of the map, so their lookups fail until a later check succeeds.
                WSErrLog.ExceptionHandler(e);
                throw e;
            }
        }

        /// <summary>
        /// Checks the private stock settings in the database whenever we need to know
        /// which table names to return when we request specific table layouts.
        /// </summary>
        public static bool InitDBPrivateStockTableNames()
        {
            try
            {
                // Clearing the flag first means an empty login, which skips the query, falls back
                // to the _PUB names instead of keeping an earlier login's setting.
                _PrivateStock = false;
                _LoginInfo.InitializeFromWSSecDLL();
                if (!_LoginInfo.IsEmpty)
                {
                    object oPrivateStock = null;
                    // ExecuteScalar returns the first column of the first row, or null when
                    // DFLTSYSSETTINGS has no rows.
                    oPrivateStock = SqlHelper.ExecuteScalar(
                        _LoginInfo.ToString(),
                        System.Data.CommandType.Text,
                        "SELECT PRIVATESTOCK FROM DFLTSYSSETTINGS");
                    // Only a boxed int passes the type test; a DBNull, or a value of another
                    // numeric type such as short or decimal, leaves private stock off. Example: 1
                    // turns it on, 0 leaves it off.
                    if (oPrivateStock != null && oPrivateStock is int && ((int)oPrivateStock) != 0)
                    {
                        _PrivateStock = true;
                    }
                }

                // Runs even when the login is empty, so the person group is always rebuilt for the
                // current flags.
                ResetPrivateStockTableNames(_TableNames);

                #region Update Reference Variables

                // The snapshot is written only after the reset succeeds; if anything above throws,
                // the old values remain, and the next TableName call that still sees a different
                // login retries the check.
                _LastDataBase = _LoginInfo.DatabaseName;
                _LastUserName = _LoginInfo.UserName;
                _IsSupervisor = _LoginInfo.IsSupervisor;
                _IsSysAdmin = _LoginInfo.IsSysAdmin;

                #endregion

                // Callers can also invoke this method directly to re-read the setting without a
                // login change; the result tells whether the _PVS names are now in use.
                return _PrivateStock;
            }
            catch (System.Exception e)
            {
                WSErrLog.WriteMsgToLogFile("Failure Initializing SytaNex.WSTableNames - Error Follows:");
                SytaNex.WSErrLog.ExceptionHandler(e);
                throw e;
            }
        }

        /// <summary>
        /// Return the table name from our hashtable
        /// </summary>
        /// <param name="wsinst">the data row layout table id</param>
        /// <returns>the string table name</returns>
        public static string TableName(int wsinst)
        {
            // Reloading the login on every lookup lets a change of database, user or role take
            // effect on the very next call.
            _LoginInfo.InitializeFromWSSecDLL();
            // Any difference from the stored snapshot, or a null or empty stored database or user
            // name, rebuilds the map; while either stored name stays empty, every lookup re-runs
            // the check and its query.
            if (_LoginInfo.DatabaseName != _LastDataBase || 
                _LoginInfo.UserName != _LastUserName ||
                _LoginInfo.IsSupervisor != _IsSupervisor ||
                _LoginInfo.IsSysAdmin != _IsSysAdmin ||
                _LastDataBase == null || _LastDataBase == string.Empty ||
                _LastUserName == null || _LastUserName == string.Empty)
            {
                InitDBPrivateStockTableNames();
            }
            // The Hashtable indexer returns null for an id that was never added, so an unknown
            // layout id raises NullReferenceException here rather than returning an empty name.
            return _TableNames[wsinst].ToString();
        }

    } // end class WSTables

} // end namespace SytaNex
