/*
 * Gives the tests a running search server and a way to drive the device program. Service picks a
 * free loopback port, launches the server on it and kills it when the test process exits. Shared
 * starts one such server on first use for the whole run. Scenario builds temporary data folders,
 * edits their SQLite settings database and runs the device with scripted commands. It splits the
 * device's printed output into screens that tests index by command count.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Mono.Data.Sqlite;

namespace MSDS_TDS_Library.Tests
{
    // the search service's replacement, started on a free port
    public sealed class Service : IDisposable
    {
        /// <summary>
        /// Lazy makes the first read of Shared start the server, and every later read reuses that
        /// one process.
        /// </summary>
        private static readonly Lazy<Service> shared = new Lazy<Service>(() => new Service());
        private Process process;
        private readonly int port;

        public Service()
        {
            // Binding to port 0 lets the operating system choose an unused port. The listener is
            // stopped right after the port is read, so the server can bind the same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
            // Ties the child process's lifetime to the test process.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Dispose();
        }

        public static Service Shared => shared.Value;

        public string Url => $"http://127.0.0.1:{port}/";

        public void Start()
        {
            process = Process.Start(new ProcessStartInfo("dotnet", $"SearchServer.dll --port {port}") { RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory });
            // Blocks until the server writes its first output line, so Url is not handed to tests
            // earlier. If the process exits without writing, ReadLine returns null.
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }
    }

    public static class Scenario
    {
        public const string DeadService = "http://127.0.0.1:9/";

        public static string NewData() => Directory.CreateTempSubdirectory("msds-tds-test-").FullName;

        /// <summary>
        /// The database sits at this path under the data folder. A NewData folder has no such file
        /// until Configured copies it or the device creates it on first start.
        /// </summary>
        public static string Database(string data) => Path.Combine(data, "Library/Caches/MsdsTdsLibrary/history.sqlite");

        // a data folder holding the shipped database with MSDS (Dynacoat) and TDS (Sikkens) configured
        public static string Configured(string msdsCategory = "", bool tds = true)
        {
            string data = NewData();
            Directory.CreateDirectory(Path.GetDirectoryName(Database(data)));
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            // Each test gets its own copy of the shipped database, and the settings are then
            // overwritten. Example: Configured("PRI", tds: false) sets the MSDS country, language
            // and brand and leaves the TDS ones as shipped. It still writes both search
            // configurations and stores PRI with the description Primers.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Assets/history.sqlite"), Database(data));
            Sql(data, "UPDATE Setting SET SettingValue = 'English', SettingDescription = 'en' WHERE SettingKey = 'ApplicationLanguage'");
            foreach (var (key, value) in new[] { ("MsdsCountry", "United Kingdom"), ("MsdsLanguage", "English"), ("MsdsBrand", "Dynacoat") }.Concat(tds ? new[] { ("TdsCountry", "United Kingdom"), ("TdsLanguage", "English"), ("TdsBrand", "Sikkens") } : new (string, string)[0]))
                Sql(data, $"UPDATE Setting SET SettingValue = '{value}', SettingDescription = '{value}' WHERE SettingKey = '{key}'");
            Sql(data, "UPDATE Setting SET SettingValue = 'msds-uk' WHERE SettingKey = 'MsdsSearchConfiguration'");
            Sql(data, "UPDATE Setting SET SettingValue = 'tds-uk' WHERE SettingKey = 'TdsSearchConfiguration'");
            if (msdsCategory != "")
                Sql(data, $"UPDATE Setting SET SettingValue = '{msdsCategory}', SettingDescription = 'Primers' WHERE SettingKey = 'MsdsCategory'");
            return data;
        }

        public static object Sql(string data, string sql)
        {
            // Each call opens its own connection, so tests can query between device runs.
            // ExecuteScalar gives the first column of the first row, or null for statements such
            // as UPDATE.
            using var connection = new SqliteConnection("Data Source=" + Database(data));
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteScalar();
        }

        // runs the device on the data folder with one command a line; returns each screen it printed
        public static string[] Run(string data, string commands, string serviceUrl = null)
        {
            var start = new ProcessStartInfo("dotnet", $"Device.dll --data {data}")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // The shared server is started only when no URL is passed, so a run given DeadService
            // never launches it.
            start.Environment["MSDS_TDS_SERVICE_URL"] = serviceUrl ?? Service.Shared.Url;
            using var device = Process.Start(start);
            device.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            device.StandardInput.Close();
            string output = device.StandardOutput.ReadToEnd();
            device.WaitForExit();
            if (device.ExitCode != 0 || output.Contains("crash:") || output.Contains("error:"))
                throw new Exception("the device failed:\n" + output);
            // "type grey; submit" is sent as three lines ending in quit, and closing stdin ends
            // the device's input. Output is read fully before WaitForExit, then split on "--\n"
            // with the quit echo dropped. So screens[0] is the start screen and screens[2] follows
            // submit.
            return output.Split("--\n", StringSplitOptions.RemoveEmptyEntries).Where(s => !s.StartsWith("> quit")).ToArray();
        }
    }
}
