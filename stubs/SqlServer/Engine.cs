// Stand-in for SQL Server: runs the T-SQL the code sends in SQLite (through Microsoft.Data.Sqlite), and types
// each result column as SQL Server would send it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public enum SqlType { Int, BigInt, Bit, Float, Decimal, DateTime, VarChar, VarBinary, RowVersion }

    public class Column
    {
        public string Name;
        public SqlType Type;
        public int Length;
        public byte Precision, Scale;
    }

    public class Engine
    {
        public class Result
        {
            public List<Column> Columns;
            public List<object[]> Rows = new List<object[]>();
            public int RowCount = -1;
        }

        public class SqlError
        {
            public int Number;
            public string Message;
        }

        public class Outcome
        {
            public List<Result> Results = new List<Result>();
            public SqlError Error;
        }

        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly string[] StorageClasses = { "INTEGER", "REAL", "TEXT", "BLOB" };
        private readonly SqliteConnection _db;
        private readonly object _lock = new object();

        public Engine(string file)
        {
            _db = new SqliteConnection("Data Source=" + file);
            _db.Open();
            // GETDATE gives local time as text to the millisecond, whereas SQL Server's datetime
            // rounds to steps of about three milliseconds.
            _db.CreateFunction("GETDATE", () => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
            Execute("CREATE TABLE IF NOT EXISTS WS_ROWVERSION (V INTEGER)", null);
            Execute("INSERT INTO WS_ROWVERSION SELECT 0 WHERE NOT EXISTS (SELECT * FROM WS_ROWVERSION)", null);
        }

        // a batch: its statements in order, until one fails
        public Outcome Run(string batch, List<KeyValuePair<string, object>> parameters)
        {
            Outcome outcome = new Outcome();
            lock (_lock)
            {
                try
                {
                    foreach (string statement in Split(batch))
                        Statement(statement, parameters, outcome);
                }
                catch (SqliteException e)
                {
                    // Both primary key and unique violations get 2601 here, whereas SQL Server
                    // gives 2627 for a PRIMARY KEY or UNIQUE constraint and 2601 for a unique
                    // index. Every other failure gets 50000 with SQLite's message.
                    outcome.Error = new SqlError
                    {
                        Number = e.SqliteExtendedErrorCode == 2067 || e.SqliteExtendedErrorCode == 1555 ? 2601 : 50000,
                        Message = e.SqliteExtendedErrorCode == 2067 || e.SqliteExtendedErrorCode == 1555
                            ? "Cannot insert duplicate key row: " + e.Message : e.Message
                    };
                }
            }
            return outcome;
        }

        private void Statement(string sql, List<KeyValuePair<string, object>> parameters, Outcome outcome)
        {
            Match ifExists = Regex.Match(sql, @"^\s*IF\s+EXISTS\s*\(", RegexOptions.IgnoreCase);
            if (ifExists.Success)
            {
                int close = Matching(sql, ifExists.Length - 1);
                string rest = sql.Substring(close + 1);
                int elseAt = TopLevelWord(rest, "ELSE");
                Result test = Execute("SELECT EXISTS (" + sql.Substring(ifExists.Length, close - ifExists.Length) + ")", parameters);
                bool exists = Convert.ToInt64(test.Rows[0][0]) != 0;
                string chosen = exists ? (elseAt < 0 ? rest : rest.Substring(0, elseAt)) : (elseAt < 0 ? "" : rest.Substring(elseAt + 4));
                if (chosen.Trim().Length > 0)
                    Statement(chosen, parameters, outcome);
                return;
            }
            outcome.Results.Add(Execute(sql, parameters));

            // a rowversion column takes a new, database-wide increasing value on every insert and update
            Match create = Regex.Match(sql, @"^\s*CREATE\s+TABLE\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);
            Match rowversion = Regex.Match(sql, @"[(,]\s*\[?(\w+)\]?\s+(ROWVERSION|TIMESTAMP)\b", RegexOptions.IgnoreCase);
            if (create.Success && rowversion.Success)
            {
                string table = create.Groups[1].Value, column = rowversion.Groups[1].Value;
                // The rowversion column holds an integer from one database-wide counter, whereas
                // SQL Server gives an eight-byte binary value. An update that sets the column
                // itself skips the update trigger.
                string body = " BEGIN UPDATE WS_ROWVERSION SET V = V + 1; UPDATE " + table + " SET " + column +
                    " = (SELECT V FROM WS_ROWVERSION) WHERE rowid = NEW.rowid; END";
                Execute("CREATE TRIGGER " + table + "_WSROWVERSION_INSERT AFTER INSERT ON " + table + body, null);
                Execute("CREATE TRIGGER " + table + "_WSROWVERSION_UPDATE AFTER UPDATE ON " + table +
                    " WHEN NEW." + column + " IS OLD." + column + body, null);
            }
        }

        private Result Execute(string sql, List<KeyValuePair<string, object>> parameters)
        {
            Result result = new Result();
            using (SqliteCommand cmd = _db.CreateCommand())
            {
                cmd.CommandText = Translate(sql);
                if (parameters != null)
                    foreach (KeyValuePair<string, object> p in parameters)
                        if (p.Key.Length > 0 && !cmd.Parameters.Contains(p.Key))
                            cmd.Parameters.AddWithValue(p.Key, Bindable(p.Value));
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.FieldCount == 0)
                    {
                        result.RowCount = reader.RecordsAffected;
                        return result;
                    }
                    // a table column's declared type; an expression's is its values' storage class
                    string[] declared = new string[reader.FieldCount];
                    for (int i = 0; i < declared.Length; i++)
                        if (!StorageClasses.Contains(reader.GetDataTypeName(i)))
                            declared[i] = reader.GetDataTypeName(i);
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        result.Rows.Add(row);
                        for (int i = 0; i < declared.Length; i++)
                            if (declared[i] == null && !reader.IsDBNull(i))
                                declared[i] = reader.GetDataTypeName(i);
                    }
                    string[] items = SelectItems(sql);
                    result.Columns = new List<Column>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        result.Columns.Add(Type(reader.GetName(i), declared[i] ?? "",
                            items != null && i < items.Length ? items[i] : "", result.Rows.Select(r => r[i])));
                    result.RowCount = result.Rows.Count;
                }
            }
            return result;
        }

        private static object Bindable(object value)
        {
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            // A decimal with a fraction is bound as a double, so digits beyond double precision
            // are lost, unlike a SQL Server decimal parameter. Whole decimals become 64-bit
            // integers, and true and false become 1 and 0.
            if (value is decimal) return decimal.Truncate((decimal)value) == (decimal)value ? (object)(long)(decimal)value : (double)(decimal)value;
            if (value is bool) return (bool)value ? 1L : 0L;
            return value;
        }

        // the type SQL Server gives the column: from its declared type, or from its expression, or from its values
        private static Column Type(string name, string declared, string item, IEnumerable<object> values)
        {
            Column c = new Column { Name = name };
            string d = declared.ToUpperInvariant();
            Match size = Regex.Match(d, @"_(\d+)_(\d+)$");
            if (Regex.IsMatch(item, @"^CONVERT\s*\(\s*BIGINT\b", RegexOptions.IgnoreCase)) d = "BIGINT";
            else if (Regex.IsMatch(item, @"^GETDATE\s*\(", RegexOptions.IgnoreCase)) d = "DATETIME";

            if (d.Contains("ROWVERSION") || d.Contains("TIMESTAMP")) c.Type = SqlType.RowVersion;
            else if (d.Contains("CHAR") || d.Contains("TEXT") || d.Contains("CLOB")) c.Type = SqlType.VarChar;
            else if (d.Contains("BIGINT")) c.Type = SqlType.BigInt;
            else if (d.Contains("INT"))
                c.Type = values.Any(v => v is long && ((long)v > int.MaxValue || (long)v < int.MinValue)) ? SqlType.BigInt : SqlType.Int;
            else if (d.Contains("BIT")) c.Type = SqlType.Bit;
            else if (d.Contains("DEC") || d.Contains("NUMERIC"))
            {
                c.Type = SqlType.Decimal;
                c.Precision = (byte)(size.Success ? int.Parse(size.Groups[1].Value) : 18);
                c.Scale = (byte)(size.Success ? int.Parse(size.Groups[2].Value) : 0);
            }
            else if (d.Contains("FLOA") || d.Contains("REAL") || d.Contains("DOUB")) c.Type = SqlType.Float;
            else if (d.Contains("DATE") || d.Contains("TIME")) c.Type = SqlType.DateTime;
            else if (d.Contains("IMAGE") || d.Contains("BINARY") || d.Contains("BLOB")) c.Type = SqlType.VarBinary;
            else c.Type = SqlType.VarChar;

            if (c.Type == SqlType.VarChar)
            {
                int longest = values.Where(v => v != null && !(v is DBNull)).Select(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length).DefaultIfEmpty(0).Max();
                c.Length = d.EndsWith("_MAX") || longest > 8000 ? 0xFFFF : 8000;
            }
            if (c.Type == SqlType.VarBinary) c.Length = 0xFFFF;
            return c;
        }

        // T-SQL that SQLite reads otherwise; declared sizes that the result types need are kept in the type's name
        private static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"CONVERT\s*\(\s*BIGINT\s*,\s*([^()]+?)\s*\)", "CAST($1 AS BIGINT)", RegexOptions.IgnoreCase);
            // Only an UPDATE's OUTPUT INSERTED clause is rewritten, to SQLite's RETURNING of the
            // first column it names; an INSERT or DELETE with OUTPUT reaches SQLite unchanged.
            sql = Regex.Replace(sql, @"^(\s*UPDATE\b.*?)\s+OUTPUT\s+INSERTED\.(\w+)(.*)$", "$1$3 RETURNING $2", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE", RegexOptions.IgnoreCase))
                return sql;
            sql = Regex.Replace(sql, @"\b(DECIMAL|NUMERIC)\s*\(\s*(\d+)\s*,\s*(\d+)\s*\)", "$1_$2_$3", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\s*\(\s*MAX\s*\)", "_MAX", RegexOptions.IgnoreCase);
        }

        // the items of a SELECT's column list
        private static string[] SelectItems(string sql)
        {
            Match select = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+)?", RegexOptions.IgnoreCase);
            if (!select.Success)
                return null;
            string list = sql.Substring(select.Length);
            int from = TopLevelWord(list, "FROM");
            if (from >= 0)
                list = list.Substring(0, from);
            List<string> items = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= list.Length; i++)
            {
                if (i == list.Length || (list[i] == ',' && depth == 0))
                {
                    items.Add(list.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (list[i] == '(') depth++;
                else if (list[i] == ')') depth--;
            }
            return items.ToArray();
        }

        // statements split at semicolons and GO lines outside quotes, comments dropped
        private static IEnumerable<string> Split(string batch)
        {
            StringBuilder current = new StringBuilder();
            List<string> statements = new List<string>();
            for (int i = 0; i < batch.Length; i++)
            {
                char ch = batch[i];
                if (ch == '\'' || ch == '[')
                {
                    int end = ch == '[' ? batch.IndexOf(']', i) : QuoteEnd(batch, i);
                    if (end < 0) end = batch.Length - 1;
                    current.Append(batch, i, end - i + 1);
                    i = end;
                }
                else if (ch == '-' && i + 1 < batch.Length && batch[i + 1] == '-')
                {
                    int eol = batch.IndexOf('\n', i);
                    i = (eol < 0 ? batch.Length : eol) - 1;
                }
                else if (ch == ';' || (IsLineStart(batch, i) && Regex.IsMatch(batch.Substring(i), @"^GO[ \t]*(\r?\n|$)", RegexOptions.IgnoreCase)))
                {
                    // A GO line ends a statement here, whereas SQL Server itself rejects GO, which
                    // only client tools read as a batch separator.
                    statements.Add(current.ToString());
                    current.Clear();
                    if (ch != ';') i += 1;
                }
                else
                    current.Append(ch);
            }
            statements.Add(current.ToString());
            return statements.Where(s => s.Trim().Length > 0);
        }

        private static bool IsLineStart(string s, int i)
        {
            return i == 0 || s[i - 1] == '\n';
        }

        private static int QuoteEnd(string s, int start)
        {
            for (int i = start + 1; i < s.Length; i++)
            {
                if (s[i] != '\'') continue;
                if (i + 1 < s.Length && s[i + 1] == '\'') { i++; continue; }
                return i;
            }
            return -1;
        }

        private static int Matching(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '\'') { i = QuoteEnd(s, i); if (i < 0) break; continue; }
                if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) return i;
            }
            throw new SqliteException("Incorrect syntax: unbalanced parentheses.", 1);
        }

        // where a keyword stands outside quotes and parentheses
        private static int TopLevelWord(string s, string word)
        {
            int depth = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\'') { i = QuoteEnd(s, i); if (i < 0) return -1; continue; }
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (depth == 0 && string.Compare(s, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (i == 0 || !char.IsLetterOrDigit(s[i - 1]) && s[i - 1] != '_')
                    && (i + word.Length == s.Length || !char.IsLetterOrDigit(s[i + word.Length]) && s[i + word.Length] != '_'))
                    return i;
            }
            return -1;
        }
    }
}
