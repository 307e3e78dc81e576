/*
 * Drives repeated test conversions. It reads an XML configuration listing database backups and
 * restores each backup under a TestPCS_ prefixed name. It then runs PCS.exe convertdb over the
 * restored copies, records each copy's resulting version and user-visible change notes, and drops
 * the copy. Main builds Parameters from the command line and hands it to Script.Run, which works
 * through the Database table in batches on one shared connection and SqlCommand. That table is the
 * shared state: its state column marks which rows have been taken, and the whole data set is
 * written to progress.xml after every restore and every cleanup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PCS
{
    static class BulkDatabaseConversionTester
    {
        [STAThread]
        static void Main(string[] args)
        {
            var parameters = new Parameters(args);
            // With no -runtime argument EndTimeUtc stays DateTime.MaxValue, so no time check
            // passes and the run continues until every database is tested.
            Console.WriteLine("run time will be limited to " + parameters.EndTimeUtc.ToLocalTime());
            Console.WriteLine("batch size is " + parameters.BatchSize);

            var script = new Script(parameters);
            script.Run();
        }

        /// <summary>
        /// Parses the -threads:, -batchsize:, -runtime: and -input: switches and ignores any other
        /// argument, then loads the input file with DataSet.ReadXml; the file must supply a
        /// Database table and an Options table with at least one row, or the table lookups fail.
        /// </summary>
        internal class Parameters
        {
            public Parameters(string[] args)
            {
                this.BatchSize = 1;
                this.ThreadCount = 1;
                this.EndTimeUtc = DateTime.MaxValue;
                foreach (var arg in args)
                {
                    if (arg.StartsWith("-threads:", StringComparison.Ordinal))
                    {
                        // The offsets 9, 11, 9 and 7 are the lengths of the switch prefixes, so
                        // -threads:4 yields 4; a non-numeric value makes Convert.ToInt32 throw.
                        this.ThreadCount = Convert.ToInt32(arg.Substring(9));
                    }
                    else if (arg.StartsWith("-batchsize:", StringComparison.Ordinal))
                    {
                        this.BatchSize = Convert.ToInt32(arg.Substring(11));
                    }
                    else if (arg.StartsWith("-runtime:", StringComparison.Ordinal))
                    {
                        // The value is a TimeSpan string counted from start-up, so
                        // -runtime:02:30:00 ends the run two and a half hours after the arguments
                        // are parsed.
                        this.EndTimeUtc = DateTime.UtcNow.Add(TimeSpan.Parse(arg.Substring(9)));
                    }
                    else if (arg.StartsWith("-input:", StringComparison.Ordinal))
                    {
                        this.InputFile = arg.Substring(7);
                    }
                }

                var ds = new DataSet("Configuration");
                ds.ReadXml(this.InputFile);

                // Script writes these four columns for each row. Adding them when absent lets a
                // fresh configuration and a saved progress.xml load the same way. An empty state
                // marks a row still waiting to be tested.
                var dbColumns = ds.Tables["Database"].Columns;
                if (!dbColumns.Contains("resultVersion")) dbColumns.Add("resultVersion");
                if (!dbColumns.Contains("warnings")) dbColumns.Add("warnings");
                if (!dbColumns.Contains("dbNameForTest")) dbColumns.Add("dbNameForTest");
                if (!dbColumns.Contains("state")) dbColumns.Add("state");

                // Only the first Options row is read; its three values give the server connection
                // and the folders that receive the restored data and log files.
                var options = ds.Tables["Options"].Rows[0];

                this.ConnectionString = options.Field<string>("connectionString");
                this.DataPath = options.Field<string>("dataFileFolder");
                this.LogPath = options.Field<string>("logFileFolder");

                this.Databases = ds.Tables["Database"];
            }

            public string InputFile { get; private set; }
            public string ConnectionString { get; set; }
            public string DataPath { get; set; }
            public string LogPath { get; set; }
            public DataTable Databases { get; set; }
            public int ThreadCount { get; set; }
            public DateTime EndTimeUtc { get; set; }
            public int BatchSize { get; set; }
        }

        private class Script
        {
            private readonly Parameters _params;

            public Script(Parameters parameters)
            {
                _params = parameters;
            }

            public void Run()
            {
                using (var cnn = new SqlConnection(_params.ConnectionString))
                using (var command = cnn.CreateCommand())
                {
                    cnn.Open();
                    command.CommandTimeout = 600;

                    DataRow[] batch;
                    do
                    {
                        // Picks up to BatchSize rows whose state is still empty. Each row restored
                        // below is set to started and never cleared, so it is not picked again and
                        // the loop eventually runs out of rows.
                        batch = _params.Databases.AsEnumerable()
                            .Where(r => string.IsNullOrEmpty(r.Field<string>("state")))
                            .Take(_params.BatchSize)
                            .ToArray();

                        // Returning here is the normal end of the run; the do-while condition
                        // below is never false when reached, because an empty batch has already
                        // returned.
                        if (batch.Length == 0) return;

                        var restoredDbs = new List<DataRow>();
                        string resultsDirName;
                        foreach (var dataRow in batch)
                        {
                            // Example: a row with dbName Demo is restored as TestPCS_Demo, with
                            // TestPCS_Demo.mdf in DataPath and TestPCS_Demo.ldf in LogPath, so the
                            // copy gets its own name and its own files.
                            var dbname = "TestPCS_" + dataRow["dbName"];
                            dataRow["dbNameForTest"] = dbname;
                            dataRow["state"] = "started";
                            Console.WriteLine("Restoring database " + dbname + "...");
                            var mappings = new LogicalFileMapping[]
                            {
                                new LogicalFileMapping("PracticeCsData", Path.Combine(_params.DataPath, dbname) + ".mdf"), 
                                new LogicalFileMapping("PracticeCsLog", Path.Combine(_params.LogPath, dbname) + ".ldf")
                            };
                            RestoreDatabase(command, dbname, dataRow["backupFile"].ToString(), mappings);
                            restoredDbs.Add(dataRow);
                            // Saving after each restore keeps progress.xml current, so an
                            // interrupted run leaves a file showing which rows were already
                            // started.
                            _params.Databases.DataSet.WriteXml("progress.xml");

                            // The time limit is checked after each restore; breaking out still
                            // converts and cleans up the databases already restored in this batch.
                            if (DateTime.UtcNow > _params.EndTimeUtc)
                            {
                                Console.WriteLine("Time limit exceeded... converting current databases and quitting.");
                                break;
                            }
                        }

                        // The name has one-second resolution; if a folder for the current second
                        // already exists, the loop spins until the clock moves on, so each batch
                        // gets a fresh folder.
                        do
                        {
                            resultsDirName = "results" + DateTime.UtcNow.ToString("yyyyMMddHHmmss");
                        } while (Directory.Exists(resultsDirName));

                        var resultsDir = Directory.CreateDirectory(resultsDirName);
                        // The converter runs with this folder as its working directory, so files
                        // it writes to relative paths land beside this batch's results.
                        ExecuteConversion(resultsDir);

                        // After the conversion, each restored copy is inspected and dropped, and
                        // progress is saved after each one; state stays at started.
                        foreach (var row in restoredDbs)
                        {
                            Cleanup(command, row);
                            _params.Databases.DataSet.WriteXml("progress.xml");
                        }

                        if (DateTime.UtcNow > _params.EndTimeUtc)
                        {
                            Console.WriteLine("Time limit exceeded...");
                            return;
                        }
                    } while (batch.Length > 0);
                }
            }

            /// <summary>
            /// Starts PCS.exe from a PCS folder that sits next to the results folder, that is,
            /// under the current directory. It passes convertdb with -noprompt so no confirmation
            /// is awaited, plus the configured thread count and the quoted connection string. The
            /// default wildcard is removed and one beginning with the TestPCS_ prefix used by the
            /// restores is added. Returns the converter's exit code.
            /// </summary>
            private int ExecuteConversion(DirectoryInfo resultsDir)
            {
                var process = Process.Start(
                    new ProcessStartInfo(
                        Path.Combine(resultsDir.FullName, @"..\PCS\PCS.exe"),
                        string.Format(
                            "convertdb -noprompt -threads:{0} -addwildcard:TestPCS[_]CSP% -removewildcard:csp[_][0-9]%[_]% {1}",
                            _params.ThreadCount,
                            QuoteArgument(_params.ConnectionString)))
                    {
                        WorkingDirectory = resultsDir.FullName,
                        UseShellExecute = false
                    });

                // Waits up to two hours; a process still running then is killed so ExitCode can
                // be read.
                if (!process.WaitForExit(7200000))
                {
                    process.Kill();
                    process.WaitForExit();
                }

                return process.ExitCode;
            }

            /// <summary>
            /// Wraps the value in double quotes for a Windows command line. Backslashes before an
            /// embedded quote are doubled and the quote is escaped, and trailing backslashes are
            /// doubled so they do not escape the closing quote. Example: a\"b becomes "a\\\"b",
            /// C:\dir\ becomes "C:\dir\\", and null becomes "".
            /// </summary>
            private static string QuoteArgument(string value)
            {
                var escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
                return "\"" + Regex.Replace(escaped, @"(\\+)$", @"$1$1") + "\"";
            }

            /// <summary>
            /// Joins the user-visible rows of the copy's change log into the warnings column as
            /// version: change lines, then reads its version property into resultVersion. A
            /// SqlException from either query stores 0.0 as the version and keeps any warnings
            /// already written. The drop runs after the try, so the copy is removed either way
            /// unless the drop itself throws.
            /// </summary>
            private void Cleanup(SqlCommand command, DataRow currentRow)
            {
                var dbname = currentRow["dbNameForTest"].ToString();

                try
                {
                    var warnings = new StringBuilder();
                    var quotedName = QuoteName(dbname);
                    // The command is shared with restore and drop, so parameters left by
                    // DropDatabase are cleared first.
                    command.Parameters.Clear();
                    command.CommandText = "SELECT version, change from " + quotedName + ".dbo.Update_Data_Change_Log where user_visible = 'Y'";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (warnings.Length > 0) warnings.AppendLine();
                            warnings.AppendFormat("{0}: {1}", reader.GetString(0), reader.GetString(1));
                        }
                    }
                    currentRow["warnings"] = warnings.ToString();

                    command.CommandText = "SELECT property_value from " + quotedName + ".dbo.Database_Property where property_name = 'TelveTro Practice Database Version'";
                    currentRow["resultVersion"] = command.ExecuteScalar();
                }
                catch (SqlException)
                {
                    currentRow["resultVersion"] = "0.0";
                }

                DropDatabase(command, dbname);
            }

            /// <summary>
            /// Brackets an identifier and doubles any closing bracket inside it, so a]b becomes
            /// [a]]b].
            /// </summary>
            public static string QuoteName(string name)
            {
                return "[" + name.Replace("]", "]]") + "]";
            }

            /// <summary>
            /// Only doubles single quotes; the surrounding N'…' comes from the SQL text that embeds
            /// the result.
            /// </summary>
            public static string QuoteString(string text)
            {
                return text.Replace("'", "''");
            }

            /// <summary>
            /// The name goes to DB_ID as a parameter but is spliced bracket-quoted into DROP
            /// DATABASE, since an identifier cannot be a parameter; the IF makes dropping an absent
            /// database a no-op.
            /// </summary>
            public static void DropDatabase(SqlCommand command, string dbName)
            {
                var quotedName = QuoteName(dbName);
                command.Parameters.Clear();
                command.Parameters.Add("@dbName", SqlDbType.NVarChar, 128).Value = dbName;
                command.CommandType = CommandType.Text;
                command.CommandText = "IF(DB_ID(@dbName) IS NOT NULL) DROP DATABASE " + quotedName;
                command.ExecuteNonQuery();
            }

            /// <summary>
            /// Builds one RESTORE statement. FILE = 1 takes the first backup set in the file,
            /// REPLACE overwrites an existing database of that name, and each mapping adds a MOVE
            /// clause placing a logical file at its physical path. CommandType is set explicitly
            /// because the same command object serves other statements.
            /// </summary>
            public static void RestoreDatabase(SqlCommand command, string dbName, string backupFilePath, LogicalFileMapping[] mappings)
            {
                command.Parameters.Clear();
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format(
                    "RESTORE DATABASE {0} FROM DISK = N'{1}' WITH FILE = 1,  REPLACE,  NOUNLOAD,  STATS = 10",
                    QuoteName(dbName),
                    QuoteString(backupFilePath));

                foreach (var mapping in mappings)
                {
                    command.CommandText += string.Format(
                        ", MOVE N'{0}' TO N'{1}'",
                        QuoteString(mapping.Item1),
                        QuoteString(mapping.Item2));
                }

                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Pairs a logical file name inside the backup (Item1) with the physical path it is
        /// restored to (Item2).
        /// </summary>
        private class LogicalFileMapping : Tuple<string, string>
        {
            public LogicalFileMapping(string logicalName, string physicalName) : base(logicalName, physicalName) { }
        }
    }
}
