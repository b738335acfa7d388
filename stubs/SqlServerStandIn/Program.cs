// Stand-in for SQL Server, for this project's tests and start only: a TDS 7.4 server on
// 127.0.0.1 that carries out the project's T-SQL in an in-memory SQLite database.
// Usage: SqlServerStandIn <port> [script.sql ...]; the scripts run first, split at GO lines.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Engine engine = new Engine();
            for (int i = 1; i < args.Length; i++)
            {
                engine.RunScript(File.ReadAllText(args[i]));
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new TdsSession(client.GetStream(), engine).Run()) { IsBackground = true }.Start();
            }
        }
    }
}
