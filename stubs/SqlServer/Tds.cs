// Stand-in for SQL Server: the TDS tokens it writes and the RPC parameters it reads (MS-TDS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    public class TdsWriter
    {
        public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };  // SQL_Latin1_General_CP1_CI_AS
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        private readonly MemoryStream _out = new MemoryStream();

        public byte[] ToArray() { return _out.ToArray(); }

        public void Byte(int b) { _out.WriteByte((byte)b); }
        public void Bytes(byte[] b) { _out.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void UShortBE(int v) { Byte(v >> 8); Byte(v); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }

        private void BVarChar(string s) { Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        // a token whose body is written by the action and preceded by its 16-bit length
        private void Sized(int token, Action<TdsWriter> body)
        {
            TdsWriter inner = new TdsWriter();
            body(inner);
            byte[] bytes = inner.ToArray();
            Byte(token);
            UShort(bytes.Length);
            Bytes(bytes);
        }

        public void EnvChange(int type, string newValue, string oldValue)
        {
            Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });
        }

        public void CollationChange()
        {
            Sized(0xE3, w => { w.Byte(7); w.Byte(Collation.Length); w.Bytes(Collation); w.Byte(0); });
        }

        public void LoginAck(uint tdsVersion)
        {
            Sized(0xAD, w =>
            {
                w.Byte(1);
                w.Byte((int)(tdsVersion >> 24)); w.Byte((int)(tdsVersion >> 16)); w.Byte((int)(tdsVersion >> 8)); w.Byte((int)tdsVersion);
                w.BVarChar("Microsoft SQL Server");
                w.Bytes(new byte[] { 16, 0, 0x10, 0x00 });
            });
        }

        public void Error(int number, string message)
        {
            Sized(0xAA, w =>
            {
                w.Int(number);
                w.Byte(1);
                w.Byte(16);
                w.UShort(message.Length);
                w.Bytes(Encoding.Unicode.GetBytes(message));
                w.BVarChar("WinSearch");
                w.BVarChar("");
                w.Int(1);
            });
        }

        public void Done(int status, int command, long rows) { DoneToken(0xFD, status, command, rows); }
        public void DoneInProc(int status, int command, long rows) { DoneToken(0xFF, status, command, rows); }
        public void DoneProc(int status) { DoneToken(0xFE, status, 0xE0, 0); }

        private void DoneToken(int token, int status, int command, long rows)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(rows);
        }

        public void ReturnStatus(int status)
        {
            Byte(0x79);
            Int(status);
        }

        public void ColumnMetadata(List<Column> columns)
        {
            Byte(0x81);
            UShort(columns.Count);
            foreach (Column c in columns)
            {
                Int(0);
                // Every column is sent as nullable, whatever the table declares.
                UShort(0x0001 | 0x0008);
                switch (c.Type)
                {
                    case SqlType.Int: Byte(0x26); Byte(4); break;
                    case SqlType.BigInt: Byte(0x26); Byte(8); break;
                    case SqlType.Bit: Byte(0x68); Byte(1); break;
                    case SqlType.Float: Byte(0x6D); Byte(8); break;
                    case SqlType.Decimal: Byte(0x6A); Byte(17); Byte(c.Precision); Byte(c.Scale); break;
                    case SqlType.DateTime: Byte(0x6F); Byte(8); break;
                    case SqlType.VarChar: Byte(0xA7); UShort(c.Length); Bytes(Collation); break;
                    case SqlType.VarBinary: Byte(0xA5); UShort(c.Length); break;
                    case SqlType.RowVersion: Byte(0xAD); UShort(8); break;
                }
                BVarChar(c.Name);
            }
        }

        public void Row(List<Column> columns, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++)
                Value(columns[i], values[i]);
        }

        private void Value(Column c, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (c.Type)
            {
                case SqlType.Int:
                    if (isNull) Byte(0); else { Byte(4); Int(Convert.ToInt32(v)); }
                    break;
                case SqlType.BigInt:
                    if (isNull) Byte(0); else { Byte(8); Long(Convert.ToInt64(v)); }
                    break;
                case SqlType.Bit:
                    if (isNull) Byte(0); else { Byte(1); Byte(Convert.ToInt64(v) != 0 ? 1 : 0); }
                    break;
                case SqlType.Float:
                    if (isNull) Byte(0); else { Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); }
                    break;
                case SqlType.Decimal:
                    if (isNull) { Byte(0); break; }
                    decimal d = Math.Round(Convert.ToDecimal(v), c.Scale);
                    BigInteger scaled = new BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale));
                    byte[] digits = new byte[16];
                    byte[] magnitude = scaled.ToByteArray();
                    Array.Copy(magnitude, digits, Math.Min(16, magnitude.Length));
                    Byte(17);
                    Byte(d < 0 ? 0 : 1);
                    Bytes(digits);
                    break;
                case SqlType.DateTime:
                    if (isNull) { Byte(0); break; }
                    DateTime t = v is DateTime ? (DateTime)v : DateTime.Parse(Convert.ToString(v), System.Globalization.CultureInfo.InvariantCulture);
                    TimeSpan since = t - Epoch;
                    Byte(8);
                    Int((int)Math.Floor(since.TotalDays));
                    Int((int)Math.Round((since - TimeSpan.FromDays(Math.Floor(since.TotalDays))).TotalMilliseconds * 0.3));
                    break;
                case SqlType.VarChar:
                    // Text goes out as Latin-1 though the collation names code page 1252; the two
                    // differ for bytes 0x80 to 0x9F, such as the euro sign.
                    Var(c, isNull ? null : Encoding.Latin1.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case SqlType.VarBinary:
                case SqlType.RowVersion:
                    Var(c, isNull ? null : v is byte[] ? (byte[])v : c.Type == SqlType.RowVersion
                        ? Reverse(BitConverter.GetBytes(Convert.ToInt64(v))) : Encoding.Latin1.GetBytes(v.ToString()));
                    break;
            }
        }

        private static byte[] Reverse(byte[] b) { Array.Reverse(b); return b; }

        // a variable-length value: 16-bit length, or for a (max) type a chunked partial-length value
        private void Var(Column c, byte[] data)
        {
            if (c.Length != 0xFFFF || c.Type == SqlType.RowVersion)
            {
                UShort(data == null ? 0xFFFF : data.Length);
                if (data != null) Bytes(data);
                return;
            }
            if (data == null) { Long(-1); return; }
            Long(data.Length);
            if (data.Length > 0) { Int(data.Length); Bytes(data); }
            Int(0);
        }
    }

    public class TdsReader
    {
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        private readonly byte[] _data;
        private int _at;

        public TdsReader(byte[] data, int at) { _data = data; _at = at; }

        public bool AtEnd { get { return _at >= _data.Length; } }

        public int Byte() { return _data[_at++]; }
        public int UShort() { int v = BitConverter.ToUInt16(_data, _at); _at += 2; return v; }
        private int Int() { int v = BitConverter.ToInt32(_data, _at); _at += 4; return v; }
        private byte[] Take(int n) { byte[] b = new byte[n]; Array.Copy(_data, _at, b, 0, n); _at += n; return b; }
        public string Unicode(int chars) { return Encoding.Unicode.GetString(Take(chars * 2)); }

        // one RPC parameter: its name, status, type and value
        public KeyValuePair<string, object> Parameter()
        {
            string name = Unicode(Byte());
            Byte();
            int type = Byte();
            object value;
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E:   // int, bit, float, datetime, money: n-byte
                    Byte();
                    value = Fixed(type, Byte());
                    break;
                case 0x6A: case 0x6C:                                     // decimal, numeric
                    Byte();
                    Byte();
                    int scale = Byte();
                    int length = Byte();
                    value = length == 0 ? (object)DBNull.Value : Decimal(Take(length), scale);
                    break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:  // var/char, nvar/char, var/binary
                    int max = UShort();
                    if (type != 0xA5 && type != 0xAD) Take(5);
                    byte[] bytes = max == 0xFFFF ? Plp() : Short();
                    value = bytes == null ? (object)DBNull.Value
                        : type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes)
                        : type == 0xA5 || type == 0xAD ? (object)bytes : Encoding.Latin1.GetString(bytes);
                    break;
                case 0x63: case 0x23: case 0x22:                          // ntext, text, image
                    Int();
                    if (type != 0x22) Take(5);
                    int size = Int();
                    byte[] text = size == -1 ? null : Take(size);
                    value = text == null ? (object)DBNull.Value
                        : type == 0x63 ? Encoding.Unicode.GetString(text) : type == 0x23 ? Encoding.Latin1.GetString(text) : (object)text;
                    break;
                default:
                    // Parameter types not listed here, such as uniqueidentifier or datetime2, make
                    // the read throw, where SQL Server accepts them.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
            return new KeyValuePair<string, object>(name, value);
        }

        private object Fixed(int type, int length)
        {
            if (length == 0)
                return DBNull.Value;
            byte[] b = Take(length);
            switch (type)
            {
                case 0x26: return length == 8 ? BitConverter.ToInt64(b, 0) : length == 4 ? BitConverter.ToInt32(b, 0) : length == 2 ? BitConverter.ToInt16(b, 0) : (object)(int)b[0];
                case 0x68: return b[0] != 0;
                case 0x6D: return length == 8 ? BitConverter.ToDouble(b, 0) : BitConverter.ToSingle(b, 0);
                case 0x6E: return length == 8 ? ((long)BitConverter.ToInt32(b, 0) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m : BitConverter.ToInt32(b, 0) / 10000m;
                default:
                    if (length == 4)
                        return Epoch.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    return Epoch.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
            }
        }

        private static decimal Decimal(byte[] b, int scale)
        {
            byte[] magnitude = new byte[b.Length];
            Array.Copy(b, 1, magnitude, 0, b.Length - 1);
            decimal d = (decimal)new BigInteger(magnitude) / (decimal)Math.Pow(10, scale);
            return b[0] == 1 ? d : -d;
        }

        private byte[] Short()
        {
            int length = UShort();
            return length == 0xFFFF ? null : Take(length);
        }

        private byte[] Plp()
        {
            long total = BitConverter.ToInt64(_data, _at);
            _at += 8;
            if (total == -1)
                return null;
            MemoryStream value = new MemoryStream();
            int chunk;
            while ((chunk = Int()) != 0)
                value.Write(Take(chunk), 0, chunk);
            return value.ToArray();
        }
    }
}
