/*
 * Finds the repository folder from the test binary's location, builds throwaway SQLite databases
 * from the schema and seed scripts, and runs the built programs under mono to collect their
 * standard output. Root and Bin are computed once, when the class is first used. When a test
 * passes a database path to Run, the program receives it through the OEM_CLIENT_DB environment
 * variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using Mono.Data.Sqlite;

namespace Tests
{
    // Test helpers: a temporary seeded stand-in database and the built programs run as processes.
    static class StandIn
    {
        public static readonly string Root = FindRoot();
        public static readonly string Bin = Path.Combine(Root, "bin");

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory usually ends with a separator, so the first GetDirectoryName only
            // strips that separator. At the file-system root GetDirectoryName returns null and
            // Path.Combine then throws, so Backend.sln must sit in some ancestor folder.
            while (!File.Exists(Path.Combine(dir, "Backend.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        // A new database file made from the stand-in's schema and seed.
        public static string NewDatabase()
        {
            // A GUID in N format gives 32 hex digits without dashes, so each call gets its own
            // file in the temp folder.
            string file = Path.Combine(Path.GetTempPath(), "oem-" + Guid.NewGuid().ToString("N") + ".db");
            string folder = Path.Combine(Root, "stubs", "OemClientLibrary");
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                // The schema runs before the seed because the seed's inserts need the tables that
                // the schema creates; each script runs as a single command.
                foreach (string script in new[] { "schema.sql", "seed.sql" })
                    using (SqliteCommand command = new SqliteCommand(File.ReadAllText(Path.Combine(folder, script)), connection))
                        command.ExecuteNonQuery();
            }
            return file;
        }

        public static string Run(string program, string arguments, string database = null)
        {
            // The program path is quoted so that a Bin folder with spaces stays one argument; the
            // arguments are appended unquoted, so spaces split them.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, program) + "\" " + arguments);
            if (database != null)
                start.EnvironmentVariables["OEM_CLIENT_DB"] = database;
            int exitCode;
            // The exit code is dropped here, and callers get only standard output.
            return Run(start, out exitCode);
        }

        // Runs the process to its end: its output and exit code.
        public static string Run(ProcessStartInfo start, out int exitCode)
        {
            // Shell execution must be off for the output redirection and for any
            // EnvironmentVariables the caller set to take effect.
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Reading all output before WaitForExit stops a full pipe from blocking the child
                // while the parent waits. Standard error is not redirected, so it never appears in
                // the result.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }
    }
}
