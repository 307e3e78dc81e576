/*
 * Runs the schema update for one catalog at a time and records each step on the console and in a
 * per-runner results file. ProcessOneDatabase drives the sequence: an optional space report, the
 * lookup of an administrative staff id, and the updater run on a dedicated connection. On success
 * it then collects user-visible data warnings and optionally shrinks and reindexes, reporting
 * space after each step. Output prefixes console lines with the runner number and also calls
 * Write, which appends to the file and flushes at once. The resulting UpdateResult goes to the
 * caller's callback, and a cancelled update also cancels the shared token source.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using TelveTro.PracticeSchema.Online;
using TelveTro.Common;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.PracticeSchema;

namespace PCS
{
    /// <summary>
    /// Owns the results file from construction until Dispose is called, so callers must call
    /// Dispose to release it.
    /// </summary>
    internal class DatabaseUpdateRunner
    {
        private readonly StreamWriter _writer;

        private readonly int _number;

        private readonly ConvertDatabaseCommandParameters _parameters;

        public DatabaseUpdateRunner(ConvertDatabaseCommandParameters parameters, int number)
        {
            _number = number;
            _parameters = parameters;
            // Opens results.<number>.txt in append mode, so repeated runs with the same number add
            // to one file. FileShare.Read lets other readers open the file while the runner writes
            // to it.
            var stream = File.Open("results." + _number + ".txt", FileMode.Append, FileAccess.Write, FileShare.Read);
            _writer = new StreamWriter(stream);
        }

        /// <summary>
        /// Closes the results file. Disposing the writer also closes its stream, so the second
        /// Dispose only repeats that.
        /// </summary>
        public void Dispose()
        {
            var stream = _writer.BaseStream;
            _writer.Dispose();
            stream.Dispose();
        }

        private SqlCommand CreateCommandForCatalog(string catalog)
        {
            return Sql.CreateCommandForCatalog(_parameters.ConnectionString, catalog);
        }

        /// <summary>
        /// Collects every user-visible row of the data change log as a localized version header
        /// followed by the change text, with a blank line between entries. When there are none it
        /// returns null and writes nothing; otherwise it echoes the text through Output and returns
        /// it.
        /// </summary>
        private string GetDataWarnings(string catalog)
        {
            var stringBuilder = new StringBuilder();

            using (var command = CreateCommandForCatalog(catalog))
            {
                command.CommandText = "SELECT version, change from dbo.Update_Data_Change_Log where user_visible = 'Y'";

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (stringBuilder.Length > 0)
                        {
                            stringBuilder.AppendLine();
                        }

                        stringBuilder.AppendLine(StringFormatter.Format(PCSStrings.DatabaseUpdateRunner_DataWarning, reader.GetString(0)));
                        stringBuilder.AppendLine(reader.GetString(1));
                    }
                }
            }

            var warnings = stringBuilder.ToString();

            if (warnings.Length > 0)
            {
                // The warnings are passed as an argument rather than as the format string, so
                // braces in the change text are not read as format placeholders.
                Output("{0}", warnings);

                return warnings;
            }

            return null;
        }

        /// <summary>
        /// Shrinks the catalog to leave 5 percent free space. Every column of every result row is
        /// written only to the results file, as a right-aligned "name : value" line.
        /// </summary>
        private void ShrinkDatabase(string catalog)
        {
            var stringBuilder = new StringBuilder();

            using (var command = CreateCommandForCatalog(catalog))
            {
                command.CommandText = "DBCC SHRINKDATABASE(" + Sql.QuoteString(catalog) + ", 5)";

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            stringBuilder.Append(string.Format(
                                CultureInfo.InvariantCulture,
                                "{0,20} : {1}\r\n",
                                reader.GetName(i),
                                reader[i]));
                        }
                    }
                    Write(Environment.NewLine + stringBuilder);
                }
            }
        }

        /// <summary>
        /// Refreshes usage counts, then writes the first row of each of the two result sets that
        /// sp_spaceused returns to the results file. If the first set is empty, only a blank line
        /// is written.
        /// </summary>
        private void DatabaseSpaceUsed(string catalog)
        {
            var stringBuilder = new StringBuilder();

            using (var command = CreateCommandForCatalog(catalog))
            {
                command.CommandText = "exec sp_spaceused @updateusage='true'";

                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            stringBuilder.AppendLine(string.Format(
                                CultureInfo.InvariantCulture,
                                "{0,20} : {1}",
                                reader.GetName(i),
                                reader[i]));
                        }

                        if (reader.NextResult() && reader.Read())
                        {
                            for (var i = 0; i < reader.FieldCount; i++)
                            {
                                stringBuilder.AppendLine(string.Format(
                                    CultureInfo.InvariantCulture,
                                    "{0,20} : {1}",
                                    reader.GetName(i),
                                    reader[i]));
                            }
                        }
                    }

                    Write(Environment.NewLine + stringBuilder);
                }
            }
        }

        /// <summary>
        /// Loads every base table name, already bracket-quoted, into a DataSet first, so the reader
        /// is closed before the same command is reused for DBCC DBREINDEX on each table. An empty
        /// index name and fill factor 0 rebuild all of a table's indexes with their existing fill
        /// factor.
        /// </summary>
        private void Reindex(string catalog)
        {
            using (var command = CreateCommandForCatalog(catalog))
            {
                command.CommandText =
                    "select QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME) from INFORMATION_SCHEMA.TABLES where TABLE_TYPE = 'BASE TABLE' order by QUOTENAME(TABLE_SCHEMA) +'.' + QUOTENAME(TABLE_NAME)";

                var adapter = new SqlDataAdapter(command);

                var dataSet = new DataSet
                {
                    Locale = CultureInfo.InvariantCulture
                };

                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    command.CommandText = "DBCC DBREINDEX(" + Sql.QuoteString((string)row[0]) + ", '', 0) WITH NO_INFOMSGS";
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Writes to the console prefixed with the runner number, then to the results file,
        /// replacing a null args array with an empty one. With no arguments it writes only the
        /// prefix to the console and a blank line to the file.
        /// </summary>
        internal void Output(string format = "", params object[] args)
        {
            Console.WriteLine(_number + ": " + format, args ?? new object[0]);
            Write(format, args);
        }

        /// <summary>
        /// Appends one formatted line and flushes at once, so the file holds everything logged so
        /// far even if the run stops midway.
        /// </summary>
        internal void Write(string format = "", params object[] args)
        {
            _writer.WriteLine(format, args ?? new object[0]);
            _writer.Flush();
        }

        private string GetStaffId(string catalog)
        {
            using (var command = CreateCommandForCatalog(catalog))
            {
                command.CommandText = @"select top 1
	@staff_id = S.staff_id
from 
	dbo.Staff as S with (nolock)
inner join
	dbo.Staff_Security_Group as SSG with (nolock)
on
	S.staff_KEY = SSG.staff_KEY
where
	S.staff_id = 'ADMIN'
and
	SSG.security_group_KEY = 24
order by
	S.staff_KEY;

if(@@rowcount = 0)
	select top 1
		@staff_id = S.staff_id
	from 
		dbo.Staff as S with (nolock)
	inner join
		dbo.Staff_Security_Group as SSG with (nolock)
	on
		S.staff_KEY = SSG.staff_KEY
	where
		SSG.security_group_KEY = 24
	order by
		S.staff_KEY;";

                var staffIdParameter = new SqlParameter("@staff_id", SqlDbType.NVarChar, 11);
                staffIdParameter.Direction = ParameterDirection.Output;

                command.Parameters.Add(staffIdParameter);
                command.ExecuteNonQuery();

                return staffIdParameter.Value as string;
            }
        }

        /// <summary>
        /// Runs the schema updater on its own connection to the catalog and turns the outcome into
        /// an UpdateResult. A false return or any exception from the updater marks the result
        /// Failed.
        /// </summary>
        private UpdateResult Update(string catalogName, string userName, CancellationTokenSource cts)
        {
            var result = new UpdateResult(catalogName);

            try
            {
                // Copies the caller's connection settings but targets this catalog, turns pooling
                // off, and enables asynchronous processing and persisted security info.
                var connectionStringBuilder = new SqlConnectionStringBuilder(_parameters.ConnectionString);
                connectionStringBuilder.InitialCatalog = catalogName;
                connectionStringBuilder.AsynchronousProcessing = true;
                connectionStringBuilder.Pooling = false;
                connectionStringBuilder.PersistSecurityInfo = true;

                using (var sqlConnection = new SqlConnection(connectionStringBuilder.ToString()))
                {
                    sqlConnection.Open();

                    var lastPercentComplete = -1;
                    var lastStatusMessage = string.Empty;

                    // Limits progress lines: a line is written only when the percentage rises by
                    // more than 5, moves backwards, or the status text changes. For example, after
                    // 10 a report of 15 is skipped and 16 is written.
                    var reportProgress = new Action<int, string>((percentComplete, statusMessage) =>
                    {
                        if (lastPercentComplete + 5 < percentComplete || lastPercentComplete > percentComplete || lastStatusMessage != statusMessage)
                        {
                            Write(PCSStrings.DatabaseUpdateRunner_StatusMessage, statusMessage, percentComplete);

                            lastPercentComplete = percentComplete;
                            lastStatusMessage = statusMessage;
                        }
                    });

                    var success = false;

                    try
                    {
                        // The updater checks the token source for cancellation through the lambda,
                        // reports progress through the callback above, and receives the
                        // Scrubschema flag.
                        success =
                            new DatabaseUpdater(
                                sqlConnection,
                                userName,
                                DatabaseUpdateReason.Normal,
                                new UpdateEnvironment(BrandManager.GetProductName(Formatter.CurrentUICulture), BrandManager.BrandId),
                                reportProgress,
                                () => cts.IsCancellationRequested,
                                new LanguageProvider(() => CultureInfo.CurrentUICulture),
                                CultureInfo.InvariantCulture).Update(_parameters.Scrubschema);
                    }
                    catch (Exception exception)
                    {
                        result.Exception = exception;

                        // A cancellation raised inside the updater is copied to the shared token
                        // source, so everyone holding it sees the run as cancelled.
                        if (exception is DatabaseUpdateCanceledException)
                        {
                            cts.Cancel();
                        }
                    }

                    // Success requires both a true return and no captured exception.
                    if (success && result.Exception == null)
                    {
                        result.UpdateStatus = UpdateStatus.Succeeded;
                    }
                    else
                    {
                        result.UpdateStatus = UpdateStatus.Failed;
                    }
                }
            }
            catch (Exception exception)
            {
                // Reached for failures outside the updater call, such as building the connection
                // string or opening the connection; only these failures are printed here.
                result.UpdateStatus = UpdateStatus.Failed;
                result.Exception = exception;

                Output();
                Output("{0}", exception.ToString());
            }

            return result;
        }

        /// <summary>
        /// Exceptions from the first space report, the staff lookup or the warnings query are not
        /// caught here, so they escape before resultProcessor runs.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Our convention is to catch exceptions at top-most level.")]
        internal void ProcessOneDatabase(DatabaseInfo info, Action<UpdateResult> resultProcessor, CancellationTokenSource cts)
        {
            var catalog = info.Catalog;

            var start = DateTime.Now;

            Output(
                PCSStrings.DatabaseUpdateRunner_StartedProcessing,
                catalog,
                start);

            Output(PCSStrings.DatabaseUpdateRunner_BeforeUpdate, catalog);

            if (_parameters.ReportSpaceUsed)
            {
                DatabaseSpaceUsed(catalog);
            }

            Output(PCSStrings.DatabaseUpdateRunner_Updating, catalog);

            var result = Update(catalog, GetStaffId(catalog), cts);

            Output(PCSStrings.DatabaseUpdateRunner_Update, result.UpdateStatus);

            if (result.UpdateStatus == UpdateStatus.Succeeded)
            {
                result.Warnings = GetDataWarnings(catalog);
                if (!string.IsNullOrWhiteSpace(result.Warnings))
                {
                    Output(PCSStrings.DatabaseUpdateRunner_DatabaseHasDataWarnings, catalog);
                }

                // Shrink and reindex errors are only logged and leave the Succeeded status
                // unchanged.
                try
                {
                    if (_parameters.Shrink)
                    {
                        Output(PCSStrings.DatabaseUpdateRunner_ShrinkingDatabase, catalog);

                        ShrinkDatabase(catalog);

                        if (_parameters.ReportSpaceUsed)
                        {
                            DatabaseSpaceUsed(catalog);
                        }
                    }

                    if (_parameters.Reindex)
                    {
                        Output(PCSStrings.DatabaseUpdateRunner_RebuildingIndexes, catalog);

                        Reindex(catalog);

                        if (_parameters.ReportSpaceUsed)
                        {
                            DatabaseSpaceUsed(catalog);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Output("{0}", exception.ToString());
                }
            }

            var done = DateTime.Now;

            Output(
                PCSStrings.DatabaseUpdateRunner_DoneProcessing,
                catalog,
                done,
                done - start);

            resultProcessor(result);
        }
    }
}
