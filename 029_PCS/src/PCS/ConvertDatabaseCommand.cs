/*
 * Implements the convertdb command. It parses the switches and the trailing connection string,
 * lists the databases chosen for update, asks for confirmation unless -noprompt is given, and then
 * updates the databases in parallel. ConvertDatabaseCommandParameters holds the parsed options,
 * DatabaseInfos.Build turns them into the database list, and each parallel worker does its work
 * through its own DatabaseUpdateRunner. Results come back through Stat, which tallies them under a
 * lock, appends failures and warnings to files in the working directory, and prints progress with
 * time estimates. Ctrl+C cancels the run cooperatively instead of ending the process.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.PracticeSchema;


namespace PCS
{
    /// <summary>
    /// Parses the convertdb arguments once in its constructor. Every field is read-only afterwards,
    /// and Help is set whenever the arguments cannot be used.
    /// </summary>
    internal class ConvertDatabaseCommandParameters
    {
        public readonly string BrandId;
        public readonly bool Help;
        public readonly bool Shrink;
        public readonly bool Reindex;
        public readonly bool ReportSpaceUsed;
        public readonly bool Noprompt;
        public readonly bool Scrubschema;
        public readonly string ConnectionString;
        public readonly IList<string> Wildcards;
        public readonly int Threadcount = 1;
        
        public ConvertDatabaseCommandParameters(IEnumerable<string> args)
        {
            // The list starts with one default pattern. -addwildcard: appends a pattern, and
            // -removewildcard: removes the first exact match or does nothing when the text is
            // absent. Example: -addwildcard:A% -removewildcard:csp[_][0-9]%[_]% leaves just A%.
            List<string> wildcards = new List<string>(new[] {"csp[_][0-9]%[_]%"});

            var index = 0;
            foreach (var arg in args)
            {
                index++;
                switch (arg)
                {
                    case "-?":
                    case "/?":
                    case "-help":
                    case "/help":
                        this.Help = true;
                        break;
                    case "-threads":
                        // A bare -threads uses one worker per logical processor; -threads:N sets
                        // N, and a non-numeric N makes Convert.ToInt32 throw.
                        this.Threadcount = System.Environment.ProcessorCount;
                        break;
                    case var threads when arg.StartsWith("-threads:", StringComparison.Ordinal):
                        this.Threadcount = Convert.ToInt32(threads.Substring(9));
                        break;
                    case var wildcard when arg.StartsWith("-addwildcard:", StringComparison.Ordinal):
                        wildcards.Add(wildcard.Substring("-addwildcard:".Length));
                        break;
                    case var wildcard when arg.StartsWith("-removewildcard:", StringComparison.Ordinal):
                        wildcards.Remove(wildcard.Substring("-removewildcard:".Length));
                        break;
                    case var brandId when arg.StartsWith("-brandid:", StringComparison.Ordinal):
                        this.BrandId = brandId.Substring("-brandid:".Length);
                        break;
                    case "-shrink":
                        this.Shrink = true;
                        break;
                    case "-reindex":
                        this.Reindex = true;
                        break;
                    case "-reportspaceused":
                        this.ReportSpaceUsed = true;
                        break;
                    case "-noprompt":
                        this.Noprompt = true;
                        break;
                    case "-scrubschema":
                        this.Scrubschema = true;
                        break;
                    // An unrecognised argument is taken as the connection string only when it is
                    // the last one; anywhere else it turns on Help. If the last argument matches a
                    // known switch, no connection string is set and Help is turned on below.
                    default:                        
                        if (index == args.Count())
                        {
                            this.ConnectionString = arg;
                            break;
                        }

                        this.Help = true;
                        break;
                }
            }

            // Exposed as a read-only view, so the patterns cannot change after parsing.
            this.Wildcards = wildcards.AsReadOnly();
            if (this.ConnectionString == null)
                this.Help = true;
        }

        public void Display()
        {
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_BrandId, this.BrandId);
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_Threads, this.Threadcount);
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_ScrubSchema, this.Scrubschema);
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_NoPrompt, this.Noprompt);
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_Shrink, this.Shrink);
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_Reindex, this.Reindex);
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_ReportSpaceUsed, this.ReportSpaceUsed);
            Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_Wildcard);
            // An empty list, reachable by removing the default without adding any pattern, is
            // reported as updating all databases.
            if (this.Wildcards.Count == 0)
            {
                Console.WriteLine(PCSStrings.ConvertDatabaseCommandParameters_UpdateAllDatabases);
            }
            else
            {
                foreach (var wildcard in this.Wildcards)
                    Console.WriteLine(" " + wildcard);
            }
        }
    }

    /// <summary>
    /// Stat fills the counters and the done list from several worker threads under the lock on
    /// _doneList; _startTime and _dbCount are set once in Run before any worker starts.
    /// </summary>
    internal class ConvertDatabaseCommand : CommandBase, ICommand
    {
        private const int ExitFailure = 2;
        private const int ExitSuccess = 0;
        private const int ExitWarnings = 1;

        private DateTime _startTime;
        private int _dbCount;
        private int _failureCount;
        private int _warningCount;
        private readonly List<UpdateResult> _doneList = new List<UpdateResult>();

        public ConvertDatabaseCommand()
            : base("convertdb", PCSStrings.ConvertDatabaseCommand_Description)
        {
            // NOOP
        }

        private void Usage()
        {
            Console.WriteLine(Description);
            Console.WriteLine(
                PCSStrings.ConvertDatabaseCommand_Usage,
                Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                "-threads",
                "-shrink",
                "-reindex",
                "-reportspaceused",
                "-addwildcard:",
                "-removewildcard:",
                "-noprompt",
                "-scrubschema",
                Name,
                "\"Data Source=(local)\\CALLEVIO;Integrated Security=SSPI\"");
        }

        public int Execute(IEnumerable<string> args)
        {
            var parameters = new ConvertDatabaseCommandParameters(args);
            // Help returns 1 after printing usage, and a connection string rejected by
            // SqlConnectionStringBuilder returns 2 before any database is listed.
            if (parameters.Help)
            {
                Usage();
                return 1;
            }

            try
            {
                // Constructing the builder parses the string and throws ArgumentException when it
                // is malformed; the object itself is not used.
                GC.KeepAlive(new SqlConnectionStringBuilder(parameters.ConnectionString));
            }
            catch (ArgumentException)
            {
                Console.WriteLine(PCSStrings.ConvertDatabaseCommand_ConnectionStringError);
                return ExitFailure;
            }

            parameters.Display();

            this.Run(parameters);

            // Only failures change the exit code; runs with warnings still return 0.
            if (_failureCount > 0)
                return ExitFailure;

            return ExitSuccess;
        }

        private void Run(ConvertDatabaseCommandParameters parameters)
        {
            var databases = DatabaseInfos.Build(parameters);
            // _startTime is taken before the listing and the prompt, so the elapsed and estimated
            // times include any time spent waiting for confirmation.
            _startTime = DateTime.Now;
            _dbCount = databases.Count;

            var updateListString = new StringBuilder();
            updateListString.AppendLine(PCSStrings.ConvertDatabaseCommand_DatabasesToUpdate);
            // Each line shows the last access time in universal sortable format, the version
            // right-aligned in 13 characters, and then the catalog name.
            foreach (var db in databases)
                updateListString.AppendLine(StringFormatter.Format(
                    "{0}{1,13} {2}",
                    db.LastAccess.ToString("u", Formatter.CurrentCulture),
                    db.Version.ToString(),
                    db.Catalog));
            Console.Write(updateListString.ToString());

            if (_dbCount <= 0)
            {
                Console.WriteLine(PCSStrings.ConvertDatabaseCommand_none);
                return;
            }

            if (!string.IsNullOrEmpty(parameters.BrandId))
                ProgramInitializationHelpers.InitializeBrandManager(parameters.BrandId, System.Reflection.Assembly.GetExecutingAssembly(), Program.BrandIdToResourceFileMap);

            if (parameters.Noprompt || Prompt())
            {
                var cts = new CancellationTokenSource();
                // Setting e.Cancel keeps the process alive after Ctrl+C. Cancelling the token
                // stops Parallel.ForEach from starting further databases and makes it throw
                // OperationCanceledException, which is caught below; each runner also receives the
                // same source.
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    cts.Cancel();
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Divider);
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Divider);
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_CancelRequested);
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Divider);
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Divider);
                };

                var options = new ParallelOptions { MaxDegreeOfParallelism = parameters.Threadcount, CancellationToken = cts.Token };
                // Starts at -1 so Interlocked.Increment gives the first worker 0 and later workers
                // 1, 2 and so on, with no two workers sharing a number.
                var runnerNumber = -1;

                try
                {
                    // This uses Parallel.ForEach with thread-local state. The first delegate runs
                    // once per worker task and creates that worker's DatabaseUpdateRunner. The
                    // second reuses the runner for each database the worker takes, and the last
                    // disposes it when the worker finishes; at most Threadcount workers run at
                    // once.
                    Parallel.ForEach(
                        databases,
                        options,
                        () =>
                        {
                            var i = Interlocked.Increment(ref runnerNumber);
                            var updateRunner = new DatabaseUpdateRunner(parameters, i);

                            updateRunner.Write(new string('=', 80));
                            updateRunner.Output(StringFormatter.Format(PCSStrings.ConvertDatabaseCommand_StartedUpdater, DateTime.Now.ToString("u", Formatter.CurrentCulture)));
                            // Only runner 0 copies the database list into its own output.
                            if (i == 0)
                                updateRunner.Write(updateListString.ToString());

                            return updateRunner;
                        },
                        (item, loopState, itemIndex, local) =>
                        {
                            // Stat is handed to the runner as the callback for each database
                            // result.
                            local.ProcessOneDatabase(item, Stat, cts);
                            return local;
                        },
                        local =>
                        {
                            local.Output(PCSStrings.ConvertDatabaseCommand_ThreadFinished);
                            local.Dispose();
                        });
                }
                catch (OperationCanceledException)
                {
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Divider);
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Canceled);
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Divider);
                }
            }
        }

        private static bool Prompt()
        {
            Console.Write(PCSStrings.ConvertDatabaseCommand_UpdateDatabasesPrompt);
            var input = Console.ReadLine() ?? string.Empty;
            // Compares the input with the affirmative answer as a whole string, culture-aware and
            // ignoring case; any other input, including end of input where ReadLine returns null,
            // means no.
            return Formatter.CurrentCulture.CompareInfo.Compare(input, PCSStrings.ConvertDatabaseCommand_AffirmativeCharacter, CompareOptions.IgnoreCase) == 0;
        }
                
        /// <summary>
        /// Stat is called from worker threads. The lock serialises the counters, the two appended
        /// files and the progress output, so reports from Stat do not interleave. Failures.txt and
        /// Warnings.txt are relative paths and land in the current working directory.
        /// </summary>
        private void Stat(UpdateResult result)
        {
            lock (_doneList)
            {
                _doneList.Add(result);

                if (result.Exception != null)
                {
                    _failureCount++;
                    File.AppendAllText(
                        "Failures.txt",
                        StringFormatter.Format(PCSStrings.ConvertDatabaseCommand_FailureText, result.Catalog, result.Exception.ToString(), Environment.NewLine), Encoding.Unicode);
                }

                // A single result can count as both a failure and a warning.
                if (!String.IsNullOrWhiteSpace(result.Warnings))
                {
                    _warningCount++;
                    File.AppendAllText(
                        "Warnings.txt",
                        StringFormatter.Format(PCSStrings.ConvertDatabaseCommand_WarningText, result.Catalog, result.Warnings, Environment.NewLine), Encoding.Unicode);
                }

                UpdateProgress(_doneList.Count, _dbCount, _failureCount, _warningCount, _startTime);
            }
        }

        /// <summary>
        /// Estimates the total time by dividing the elapsed time by the fraction done. Example:
        /// with 5 of 20 done, progress is 0.25, so 100 seconds elapsed gives an estimated total of
        /// 400 seconds with 300 remaining, and progress shows as 25. Nothing is printed while done
        /// is 0.
        /// </summary>
        private static void UpdateProgress(int done, int total, int failed, int warnings, DateTime startTime)
        {
            if (done > 0)
            {
                // The fraction is rounded to four decimals and the elapsed time to whole seconds
                // before they are used.
                var progress = Math.Round(done / (double)total, 4, MidpointRounding.AwayFromZero);
                var elapsedTime = DateTime.Now - startTime;
                elapsedTime = TimeSpan.FromSeconds(Math.Round(elapsedTime.TotalSeconds, 0, MidpointRounding.AwayFromZero));
                var estimatedTotalTime = TimeSpan.FromSeconds(Math.Round(elapsedTime.TotalSeconds / progress, 0, MidpointRounding.AwayFromZero));
                var estimatedTimeRemaining = estimatedTotalTime - elapsedTime;

                Console.WriteLine(
                    PCSStrings.ConvertDatabaseCommand_UpdateProgress, done, total, progress * 100);
                if (failed != 0)
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_FailedCount, failed);
                if (warnings != 0)
                    Console.WriteLine(PCSStrings.ConvertDatabaseCommand_WarningCount, warnings);
                Console.WriteLine(PCSStrings.ConvertDatabaseCommand_Timings, estimatedTimeRemaining, elapsedTime, estimatedTotalTime);
            }
        }
    }
}
