// Stand-in for SQL Server (no SQL Server here): a TDS server on 127.0.0.1 that hands the SQL it receives to SQLite.
// Written from the public TDS specification (MS-TDS): pre-login without encryption, SQL login, SQL batches and
// sp_executesql RPCs in; result sets, row counts and errors out.
// Usage: SqlServer <port> <SQLite database file> [T-SQL script to run first ...]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SqlServer <port> <database file> [script.sql ...]");
                return 2;
            }
            Engine engine = new Engine(args[1]);
            for (int i = 2; i < args.Length; i++)
            {
                Engine.Outcome outcome = engine.Run(File.ReadAllText(args[i]), null);
                if (outcome.Error != null)
                {
                    Console.Error.WriteLine(args[i] + ": " + outcome.Error.Message);
                    return 1;
                }
            }
            // Listens on loopback only; SQL Server can take connections from other hosts.
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new TdsSession(client.GetStream(), engine).Serve()) { IsBackground = true }.Start();
            }
        }
    }
}
