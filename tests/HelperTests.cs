/*
 * Runs xUnit facts against the shared helper classes: the log file writer and its size-based
 * renewal, registry lookups, string and date helpers, label lookups for codes, phone-number
 * formatting and parsing, and full-name composition. Each fact calls the static helpers or a new
 * instance directly. It then checks return values, ref arguments, or the files and registry keys
 * left behind. Parallel runs are turned off for the assembly, so facts that share the same log
 * file, temp folder and registry keys never run at the same time.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using PrineVio;
using SytaNex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// WSErrLog
public class WSErrLogTests
{
    [Fact]
    public void StartsLogWithDividerStartupAndTimestampedEntries()
    {
        // InitializeWorkingDirsAndLogFile has to run first, because it sets
        // MyAppsLogFilePathAndName, the file that every later write appends to; the path ends with
        // the name passed plus ".log".
        WSErrLog.InitializeWorkingDirsAndLogFile("WSTestLog");
        string log = WSErrLog.MyAppsLogFilePathAndName;
        Assert.EndsWith(Path.Combine("GarroNix", "WinSearch", "WSTestLog.log"), log);

        WSErrLog.WriteDividerLineToLogFile();
        WSErrLog.WriteStartupMsgToLogFile("Starting up");
        WSErrLog.WriteMsgToLogFile("plain entry");
        WSErrLog.ExceptionHandler(new InvalidOperationException("boom"));

        string text = File.ReadAllText(log);
        // A new file opens with a creation header. Startup lines carry the name prefix and six
        // asterisks. An exception entry puts the exception's type and message after a blank line.
        Assert.Contains("***** WSTestLog.log - Created", text);
        Assert.Contains("\r\n________", text);
        Assert.Contains("WSTestLog: ****** Starting up\r\n", text);
        Assert.Contains("plain entry\r\n", text);
        Assert.Contains("WSTestLog:    \r\n\r\nSystem.InvalidOperationException: boom", text);
    }

    [Fact]
    public void RenewsLogPast64KAndEmptiesTempFolder()
    {
        WSErrLog.InitializeWorkingDirsAndLogFile("WSTestLog");
        string log = WSErrLog.MyAppsLogFilePathAndName;
        string tmp = Path.Combine(WSErrLog.MyAppsTemporaryDirectoryPath, "left.tmp");
        File.WriteAllText(tmp, "x");
        // Adding 64 KiB pushes the file past the renewal size. The next initialize call recreates
        // it with only a header, under 4096 bytes, and empties the temp folder while keeping the
        // folder.
        File.AppendAllText(log, new string('x', 64 * 1024));

        WSErrLog.InitializeWorkingDirsAndLogFile("WSTestLog");
        Assert.True(new FileInfo(log).Length < 4096);
        Assert.StartsWith("*****", File.ReadAllText(log));
        Assert.False(File.Exists(tmp));
        Assert.True(Directory.Exists(WSErrLog.MyAppsTemporaryDirectoryPath));

        // Adding 60 KiB to the fresh header (61440 bytes plus under 4096) stays below 65536. The
        // file is kept and appended to rather than renewed.
        File.AppendAllText(log, new string('x', 60 * 1024));
        WSErrLog.InitializeWorkingDirsAndLogFile("WSTestLog");
        Assert.True(new FileInfo(log).Length > 60 * 1024);
    }
}

// WSRegistry
public class WSRegistryTests
{
    [Fact]
    public void ReadsWinSearchFolderAndDisabledAddin()
    {
        // GetWinSearchDir returns the WNSRCHDIR value exactly as stored under the current user's
        // key.
        using (RegistryKey ws = Registry.CurrentUser.CreateSubKey("Software\\GarroNix\\WinSearch"))
            ws.SetValue("WNSRCHDIR", "/opt/winsearch");
        Assert.Equal("/opt/winsearch", WSRegistry.GetWinSearchDir());

        using (RegistryKey addin = Registry.CurrentUser.CreateSubKey("Software\\GarroNix\\WinSearch\\WSTestAddin"))
        {
            // A missing Disabled value reads as enabled. DWORD 1 and string "0" are both taken as
            // numbers. A non-numeric string throws FormatException instead of returning false, and
            // once the subkey is deleted the add-in reads as enabled again.
            Assert.False(WSRegistry.IsAddinDisabled("WSTestAddin"));
            addin.SetValue("Disabled", 1);
            Assert.True(WSRegistry.IsAddinDisabled("WSTestAddin"));
            addin.SetValue("Disabled", "0");
            Assert.False(WSRegistry.IsAddinDisabled("WSTestAddin"));
            addin.SetValue("Disabled", "yes");
            Assert.Throws<FormatException>(() => WSRegistry.IsAddinDisabled("WSTestAddin"));
        }
        Registry.CurrentUser.DeleteSubKeyTree("Software\\GarroNix\\WinSearch\\WSTestAddin");
        Assert.False(WSRegistry.IsAddinDisabled("WSTestAddin"));
    }
}

// WSString and WSDateTime
public class WSStringAndDateTimeTests
{
    [Fact]
    public void StringHelpers()
    {
        string s = " \t\r\n O'Neil's";
        // Both helpers return the new length. Five whitespace characters are stripped, leaving 8,
        // and doubling the two quotes gives 10.
        Assert.Equal(8, WSString.StripLeadingWhiteSpace(ref s));
        Assert.Equal(10, WSString.DoubleUpAllSingleQuotes(ref s));
        Assert.Equal("O''Neil''s", s);

        Assert.True(WSString.IsStringNumeric("0123"));
        Assert.False(WSString.IsStringNumeric("12a"));
        // Leading zeros still count as numeric, but null does not.
        Assert.False(WSString.IsStringNumeric((string)null));

        string list = null;
        // A null list takes the first item with no leading delimiter. A null item still adds its
        // delimiter, which leaves an empty slot between the two addresses.
        WSString.AppendDelimitedString(ref list, ";", "a@x.com");
        WSString.AppendDelimitedString(ref list, ";", null);
        WSString.AppendDelimitedString(ref list, ";", "b@x.com");
        Assert.Equal("a@x.com;;b@x.com", list);

        // The builder's maximum capacity is 3. Appending ";c" to "ab" would need 4, so the helper
        // leaves the builder unchanged and does not throw.
        StringBuilder full = new StringBuilder(3, 3).Append("ab");
        WSString.AppendDelimitedString(ref full, ";", "c");
        Assert.Equal("ab", full.ToString());
    }

    [Fact]
    public void DateTimeHelpers()
    {
        DateTime dt = new DateTime(2026, 12, 10, 15, 4, 5);
        Assert.Equal(new DateTime(2026, 12, 10), WSDateTime.StripTimeComponent(dt));
        Assert.Equal(new DateTime(1899, 1, 1, 15, 4, 5), WSDateTime.StripDateComponent(dt));
        // CombineDateTime takes the date from its first argument and the time of day from its
        // second, which rebuilds the original value.
        Assert.Equal(dt, WSDateTime.CombineDateTime(WSDateTime.StripTimeComponent(dt), WSDateTime.StripDateComponent(dt)));

        // The tolerance is in seconds and is exclusive: 59 seconds apart counts as equal, 60 does
        // not.
        Assert.True(WSDateTime.DateTimesRoughlyEqual(dt, dt.AddSeconds(-59), 60));
        Assert.False(WSDateTime.DateTimesRoughlyEqual(dt, dt.AddSeconds(60), 60));
        // a weekly recurrence: a week and 30 seconds later is within a minute, half a week later is not
        Assert.True(WSDateTime.DateTimesRoughlyEqual(dt, dt.AddDays(7).AddSeconds(30), 60, 7 * 86400));
        // With a period given, the difference is measured against the nearest whole period, so
        // being early or late, forward or backward, both match.
        Assert.True(WSDateTime.DateTimesRoughlyEqual(dt, dt.AddDays(7).AddSeconds(-30), 60, 7 * 86400));
        Assert.True(WSDateTime.DateTimesRoughlyEqual(dt, dt.AddDays(-7).AddSeconds(30), 60, 7 * 86400));
        Assert.False(WSDateTime.DateTimesRoughlyEqual(dt, dt.AddDays(3.5), 60, 7 * 86400));
    }
}

// labels and tests of codes
public class LabelTests
{
    [Fact]
    public void EntityTypesCategoriesAndNumberTypes()
    {
        Assert.Equal("Perm Apps", WSEntityTypes.EntityTypeToLabel(WSEntityTypes.PermApps));
        // An unknown code gives an empty label, and null is not a valid entity type.
        Assert.Equal(string.Empty, WSEntityTypes.EntityTypeToLabel("$XYZ$"));
        Assert.True(WSEntityTypes.IsPersonsEntityType(WSEntityTypes.Temps));
        Assert.False(WSEntityTypes.IsPersonsEntityType(WSEntityTypes.Company));
        Assert.True(WSEntityTypes.IsCompanyEntityType(WSEntityTypes.ComRegion));
        Assert.False(WSEntityTypes.IsCompanyEntityType(WSEntityTypes.Orders));
        Assert.True(WSEntityTypes.IsValidEntityType(WSEntityTypes.Activity));
        Assert.False(WSEntityTypes.IsValidEntityType(null));

        Assert.Equal(WSCategories.Temp, WSCategories.ToConstant("Temporary"));
        // Unknown category text falls back to AllPersons, and an unknown number maps to "".
        Assert.Equal(WSCategories.AllPersons, WSCategories.ToConstant("Nobody"));
        Assert.Equal("Perm Applicant", WSCategories.ToString(WSCategories.PermApp));
        Assert.Equal("", WSCategories.ToString(99));

        Assert.Equal("Standard", EmailTypes.EmailTypeToLabel((int)EmailTypes.Type.Work));
        Assert.Equal(string.Empty, EmailTypes.EmailTypeToLabel(7));
        Assert.Equal("Primary Voice", PhoneNumberTypes.PhoneNumberTypeToLabel((int)PhoneNumberTypes.PhoneNumberType.Voice));
        Assert.Equal("Any/All Type", PhoneNumberTypes.PhoneNumberTypeToLabel(PhoneNumberTypes.AnyAllTypes));
    }
}

// PhoneNumbers.Format and Parse
public class PhoneNumberFormatTests
{
    [Fact]
    public void FormatsAndParsesBack()
    {
        PhoneNumbers.DBTableStruct p = new PhoneNumbers.DBTableStruct();
        p.Country = "44"; p.AreaCode = "212"; p.LocalNumber = "5551234"; p.Extension = "12"; p.Description = "Home";
        // The returned 27 is the length of the composed string: "+44", "(212)", "555-1234", "x12"
        // and "Home" joined by single spaces.
        Assert.Equal(27, PhoneNumbers.Format(ref p));
        Assert.Equal("+44 (212) 555-1234 x12 Home", p.PhoneNumber);

        // Clearing the parts and parsing PhoneNumber restores all five, so Format and Parse
        // round-trip.
        p.Country = p.AreaCode = p.LocalNumber = p.Extension = p.Description = null;
        PhoneNumbers.Parse(ref p);
        Assert.Equal(new[] { "44", "212", "5551234", "12", "Home" }, new[] { p.Country, p.AreaCode, p.LocalNumber, p.Extension, p.Description });
    }

    [Fact]
    public void ParsesDottedFormDescriptionsAndShortNumbers()
    {
        string result = null, country = null, area = null, local = null, ext = null, desc = null;
        // A dotted ten-digit number becomes an area code in parentheses and a dashed local part,
        // with no country.
        PhoneNumbers.Parse("555.123.4567", ref result, ref country, ref area, ref local, ref ext, ref desc);
        Assert.Equal("(555) 123-4567", result);

        // Text after a slash becomes the description without the slash, and the extension stays
        // null.
        PhoneNumbers.Parse("(212) 555-0100 /after hours", ref result, ref country, ref area, ref local, ref ext, ref desc);
        Assert.Equal(new[] { null, "212", "5550100", null, "after hours" }, new[] { country, area, local, ext, desc });

        // a word where the extension would be is the description
        PhoneNumbers.Parse("(212) 555-0100 Office hours", ref result, ref country, ref area, ref local, ref ext, ref desc);
        Assert.Null(ext);
        Assert.Equal("Office hours", desc);

        // A local number shorter than seven digits is returned unchanged.
        Assert.Equal("123", FormatLocal("123"));
        PhoneNumbers.DBTableStruct empty = new PhoneNumbers.DBTableStruct { PhoneNumber = "" };
        // An empty PhoneNumber parses to 0 and is set to null.
        Assert.Equal(0, PhoneNumbers.Parse(ref empty));
        Assert.Null(empty.PhoneNumber);
    }

    /// <summary>
    /// Calls the ref-argument overload with only the local number; every other part is null.
    /// </summary>
    private static string FormatLocal(string local)
    {
        string result = null;
        PhoneNumbers.Format(ref result, null, null, local, null, null);
        return result;
    }
}

// PersonsFullName.ComposeFullName
public class ComposeFullNameTests
{
    [Fact]
    public void ComposesInBothOrdersWithSalutation()
    {
        PersonsFullName n = new PersonsFullName();
        // The returned 23 is the length of FullName. With these flags the last name comes first,
        // followed by the prefix and suffix, and the salutation is prefix plus last name.
        Assert.Equal(23, n.ComposeFullName("Dr.", "John", "Q", "Smith", "Jr.", true, true, true, true));
        Assert.Equal("Smith, John Q, Dr., Jr.", n.FullName);
        Assert.Equal("Dr. Smith", n.Salutation);

        // This flag combination gives first-name-first order and leaves the middle name and suffix
        // out of FullName. Middle still keeps its value.
        n.ComposeFullName("Dr.", "John", "Q", "Smith", "Jr.", false, false, true, false);
        Assert.Equal("Dr. John Smith", n.FullName);
        Assert.Equal("Q", n.Middle);

        n.ComposeFullName("Mary", "Jones", false);
        Assert.Equal("Mary Jones", n.FullName);
        // With no prefix, the salutation falls back to the first name.
        Assert.Equal("Mary", n.Salutation);

        // Null and empty parts are skipped without leaving separators, and with no prefix or first
        // name the salutation stays null.
        n.ComposeFullName(null, "", null, "Jones", null, true, true, true, false);
        Assert.Equal("Jones", n.FullName);
        Assert.Null(n.Salutation);
        n.ComposeFullName("Mr.", null, null, true);
        Assert.Equal("Mr.", n.FullName);

        // When every part is empty, the call returns 0 and FullName is null.
        Assert.Equal(0, n.ComposeFullName("", "", "", false));
        Assert.Null(n.FullName);
    }
}
