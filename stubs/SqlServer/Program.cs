// A stand-in for SQL Server for this project's tests (not a product).
// It speaks the part of TDS 7.4 that System.Data.SqlClient sends and hands every call on to MariaDB.
//
// Usage:  mono SqlServer.exe [port] [mysql-connection-string]
//   port                     TCP port on 127.0.0.1 to listen on (default 1433)
//   mysql-connection-string  MySqlConnector connection string of the MariaDB database that holds the
//                            procedures (default: root through the local unix socket, database braviRel)
// Clients connect with "Data Source=127.0.0.1,PORT;Initial Catalog=braviRel;User ID=sa;Password=x;"
// (user and password are not checked). "listening on 127.0.0.1:PORT" is printed once it accepts connections.

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn
{
    internal static class Program
    {
        private const string DefaultConnectionString = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;Database=braviRel;User ID=root";

        private static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            var builder = new MySqlConnectionStringBuilder(args.Length > 1 ? args[1] : DefaultConnectionString);
            builder.AllowUserVariables = true;
            builder.Pooling = false;
            string connectionString = builder.ConnectionString;

            try
            {
                using (var probe = new MySqlConnection(connectionString))
                {
                    probe.Open();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot reach MariaDB: " + e.Message);
                return 1;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            int spid = 50;
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var session = new TdsSession(client, connectionString, Interlocked.Increment(ref spid));
                var thread = new Thread(session.Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }
}
