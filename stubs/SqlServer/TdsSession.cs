// Stand-in for SQL Server: one client connection, spoken in TDS (MS-TDS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    public class TdsSession
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
        private const int PacketSize = 4096;
        private const ushort SpExecuteSql = 10;

        private readonly Stream _stream;
        private readonly Engine _engine;

        public TdsSession(Stream stream, Engine engine)
        {
            _stream = stream;
            _engine = engine;
        }

        public void Serve()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    TdsWriter reply = new TdsWriter();
                    switch (type)
                    {
                        case PreLogin: WritePreLoginReply(reply); break;
                        case Login7: WriteLoginReply(reply, message); break;
                        case SqlBatch: WriteOutcome(reply, _engine.Run(SqlText(message), null), false); break;
                        case Rpc: WriteRpcReply(reply, message); break;
                        case Attention: reply.Done(TdsWriter.DoneAttn, 0, 0); break;
                        default: reply.Done(0, 0, 0); break;
                    }
                    Send(reply.ToArray());
                }
            }
            catch (IOException) { }
            finally { _stream.Dispose(); }
        }

        // a message is one or more packets; the last has the end-of-message status bit
        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(header, 8))
                    return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!ReadFully(body, body.Length))
                    return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        private void Send(byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int chunk = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + chunk == payload.Length;
                int length = chunk + 8;
                byte[] header = { Reply, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0, packetId++, 0 };
                _stream.Write(header, 0, 8);
                _stream.Write(payload, offset, chunk);
                offset += chunk;
            } while (offset < payload.Length);
            _stream.Flush();
        }

        // pre-login: our version, and no encryption at all
        private static void WritePreLoginReply(TdsWriter reply)
        {
            byte[][] options = { new byte[] { 16, 0, 0x10, 0x00, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0, 1, 2, 4 };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                reply.Byte(tokens[i]);
                reply.UShortBE(offset);
                reply.UShortBE(options[i].Length);
                offset += options[i].Length;
            }
            reply.Byte(0xFF);
            foreach (byte[] option in options)
                reply.Bytes(option);
        }

        // login: any SQL login is taken; the reply names the database and the collation
        private static void WriteLoginReply(TdsWriter reply, byte[] login)
        {
            uint version = Math.Min(BitConverter.ToUInt32(login, 4), 0x74000004u);
            string database = LoginString(login, 68);
            if (database.Length == 0)
                database = "WinSearch";

            reply.EnvChange(1, database, "master");
            reply.CollationChange();
            reply.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            reply.LoginAck(version);
            reply.Done(0, 0, 0);
        }

        private static string LoginString(byte[] login, int at)
        {
            int offset = BitConverter.ToUInt16(login, at), chars = BitConverter.ToUInt16(login, at + 2);
            return Encoding.Unicode.GetString(login, offset, chars * 2);
        }

        // a SQL batch: the ALL_HEADERS block, then the text in UTF-16
        private static string SqlText(byte[] message)
        {
            int headers = BitConverter.ToInt32(message, 0);
            return Encoding.Unicode.GetString(message, headers, message.Length - headers);
        }

        // an RPC: sp_executesql with its statement, its parameter declarations, then the parameters
        private void WriteRpcReply(TdsWriter reply, byte[] message)
        {
            TdsReader rpc = new TdsReader(message, BitConverter.ToInt32(message, 0));
            int nameLength = rpc.UShort();
            string proc = nameLength == 0xFFFF ? (rpc.UShort() == SpExecuteSql ? "sp_executesql" : "?") : rpc.Unicode(nameLength);
            rpc.UShort();
            if (proc.ToLowerInvariant() != "sp_executesql")
            {
                reply.Error(2812, "Could not find stored procedure '" + proc + "'.");
                reply.Done(TdsWriter.DoneError, 0, 0);
                return;
            }
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (!rpc.AtEnd)
                parameters.Add(rpc.Parameter());
            string statement = Convert.ToString(parameters[0].Value);
            WriteOutcome(reply, _engine.Run(statement, parameters.Skip(2).ToList()), true);
        }

        private static void WriteOutcome(TdsWriter reply, Engine.Outcome outcome, bool inProc)
        {
            foreach (Engine.Result result in outcome.Results)
            {
                if (result.Columns != null)
                {
                    reply.ColumnMetadata(result.Columns);
                    foreach (object[] row in result.Rows)
                        reply.Row(result.Columns, row);
                }
                int status = TdsWriter.DoneMore | (result.RowCount >= 0 ? TdsWriter.DoneCount : 0);
                int command = result.Columns != null ? 0xC1 : 0;
                if (inProc)
                    reply.DoneInProc(status, command, Math.Max(result.RowCount, 0));
                else
                    reply.Done(status, command, Math.Max(result.RowCount, 0));
            }
            if (outcome.Error != null)
                reply.Error(outcome.Error.Number, outcome.Error.Message);
            int final = outcome.Error != null ? TdsWriter.DoneError : 0;
            if (inProc)
            {
                reply.ReturnStatus(outcome.Error != null ? -6 : 0);
                reply.DoneProc(final);
            }
            else
                reply.Done(final, 0, 0);
        }
    }
}
