/*
 * Fixture for the "Database" collection. It reads the connection string from app.config, starts
 * the server from stubs/SqlServerStandIn on that string's port with the schema script, and waits
 * until a TCP connect succeeds. The static Sql and Insert use ConnectionString, which is set only
 * once this constructor has run. Root, found by walking up to the solution file, is also the
 * working directory of the Site fixture.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Xunit;

namespace SyviRel.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in at the port of app.config's connection string, with the
    /// schema script, for the tests of the "Database" collection.
    /// </summary>
    public class StandIn : IDisposable
    {
        public static readonly string Root = FindRoot();
        private readonly Process process;

        public StandIn()
        {
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "app.config"));
            ConnectionString = config.SelectSingleNode("configuration/ifnuke/data/connectionString").InnerText.Trim();
            // Data Source must have the form "host,port"; without a comma, indexing [1] throws.
            int port = int.Parse(new SqlConnectionStringBuilder(ConnectionString).DataSource.Split(',')[1]);

            process = Process.Start(new ProcessStartInfo("dotnet",
                "stubs/SqlServerStandIn/bin/SqlServerStandIn.dll " + port + " SyviRel.IfNuke.Data/Schema.sql")
            { WorkingDirectory = Root, UseShellExecute = false });
            // Retries every 100 ms and rethrows on attempt 301, so the server has about 30 seconds
            // to start listening.
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    if (i == 300) throw;
                    Thread.Sleep(100);
                }
            }
        }

        public static string ConnectionString { get; private set; }

        /// <summary>
        /// Runs SQL with the values as the parameters @p0, @p1, ... and gives the first column of
        /// the first row.
        /// </summary>
        public static object Sql(string sql, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                // Parameters are named by position: values[0] is @p0, values[1] is @p1.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public static int Insert(string sql, params object[] values)
        {
            // The appended SELECT is the only result set, so ExecuteScalar gives the id of the
            // inserted row, which needs an identity column in that table.
            return Convert.ToInt32(Sql(sql + "; SELECT SCOPE_IDENTITY()", values));
        }

        public void Dispose()
        {
            process.Kill();
        }

        private static string FindRoot()
        {
            // Climbs one parent folder at a time until SyviRel.slnx is found; TrimEnd('/') makes a
            // path that ends in a slash step up instead of staying put.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "SyviRel.slnx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<StandIn>
    {
    }
}
