using TelveTro.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace PCS
{
    /// <summary>
    /// Command that copies data to a practice management database from another database
    /// </summary>
    internal class CopySqlDataCommand : CommandBase, ICommand
    {
        public CopySqlDataCommand()
            : base("copysqldata", PCSStrings.CopySqlDataCommand_Description)
        {
        }

        /// <summary>
        /// Exit code when the command ran successfully
        /// </summary>
        const int ExitSuccess = 0;
        /// <summary>
        /// Exit code when the command was canceled or stopped due to errors
        /// </summary>
        const int ExitWarnings = 1;

        /// <summary>
        /// Copies data from one database to another
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public int Execute(IEnumerable<string> args)
        {
            var parameters = new CopySqlDataCommandParameters(args);
            if (parameters.Help)
            {
                CopySqlDataCommandParameters.Usage(this);
                return ExitWarnings;
            }
            var destinationCsb = new SqlConnectionStringBuilder(parameters.DestinationServer);
            destinationCsb.InitialCatalog = parameters.DestinationCatalog;
            // Square brackets delimit the catalog name in the four-part name, so a "]" inside it
            // is doubled to keep it inside the brackets; for example, a]b becomes [a]]b].
            var sourceCatalog = "[" + parameters.SourceCatalog.Replace("]", "]]") + "]";

            using (var connection = new SqlConnection(destinationCsb.ToString()))
            { 
                connection.Open();

                TableInfo[] tableInfo = TableInfo.Read(connection).ToArray();
                // Max throws on an empty sequence, so a destination with no user tables stops
                // here, before any data is touched.
                int maxTableNameLength = tableInfo.Select(info => info.SchemaQualifiedTableName.Length).Max();

                using (var cmd = connection.CreateCommand())
                {
                    // For large dbase copy, will timeout without this:
                    cmd.CommandTimeout = 0;

                    // Verify the source database can be reached:
                    cmd.CommandText = StringFormatter.Format(@"
SELECT COUNT(*)
FROM OPENDATASOURCE('SQLNCLI', '{1}').{2}.{0}",
                        tableInfo.First().SchemaQualifiedTableName,
                        parameters.SourceServer.Replace("'", "''"),
                        sourceCatalog
                    );
                    cmd.ExecuteNonQuery();

                    // Confirmation is asked only after the source check passes, so the user is
                    // never asked to approve a copy that cannot start.
                    if (!parameters.Noprompt && !Prompt(parameters))
                    {
                        return ExitWarnings;
                    }

                    // Triggers and foreign keys are switched off for every table before any rows
                    // are removed, so tables can be emptied and filled in name order regardless of
                    // references between them.
                    ToggleConstraints(tableInfo, cmd, false);

                    try
                    {
                    foreach (var info in tableInfo)
                    {
                        // Every destination row is removed before the insert, so the table ends up
                        // holding exactly the source rows rather than a merge.
                        cmd.CommandText = "DELETE " + info.SchemaQualifiedTableName;
                        cmd.ExecuteNonQuery();

                        // SQL Server allows IDENTITY_INSERT ON for only one table per session at a
                        // time, so it is switched on here and off again below, once per table.
                        if (info.HasIdentity)
                        {
                            cmd.CommandText = "SET IDENTITY_INSERT " + info.SchemaQualifiedTableName + " ON";
                            cmd.ExecuteNonQuery();
                        }

                        // Padding to the longest name lines up the row counts written after each
                        // table.
                        Console.Write(info.SchemaQualifiedTableName.PadRight(maxTableNameLength));

                        // Get columns [1] no timestamp columns, [2] not computed columns from server
                        var columns = info.GetColumns(cmd);

                        // The same column list is used on both sides, which assumes the source
                        // table has columns with the same names; it is matched by name, not by
                        // position.
                        cmd.CommandText = StringFormatter.Format(
                            @"INSERT INTO {0} ({1}) 
SELECT {1}
FROM OPENDATASOURCE('SQLNCLI', '{2}').{3}.{0}",
                            info.SchemaQualifiedTableName,
                            columns,
                            parameters.SourceServer.Replace("'", "''"),
                            sourceCatalog
                        );
                        // ExecuteNonQuery returns the number of rows the INSERT affected, which is
                        // the count printed for this table.
                        var count = cmd.ExecuteNonQuery();

                        Console.WriteLine(" {0:n0}", count);

                        if (info.HasIdentity)
                        {
                            cmd.CommandText = "SET IDENTITY_INSERT " + info.SchemaQualifiedTableName + " OFF";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    }
                    finally
                    {
                        // Foreign keys are re-enabled WITH CHECK CHECK, so existing rows are validated
                        // again; copied data that breaks a reference makes this step throw.
                        ToggleConstraints(tableInfo, cmd, true);
                    }
                    Console.WriteLine(PCSStrings.ImportCommand_Succeeded);

                    return ExitSuccess;
                }
            }

        }

        /// <summary>
        /// Prompt the user for approval to copy the data to the database.
        /// </summary>
        /// <returns>true if the user gives permission</returns>
        static bool Prompt(CopySqlDataCommandParameters parameters)
        {
            // Only the DataSource part of the destination connection string is shown, so any
            // credentials in it are not echoed to the console.
            var destinationCsb = new SqlConnectionStringBuilder(parameters.DestinationServer);
            Console.Write(PCSStrings.CopySqlDataCommand_Prompt, destinationCsb.DataSource, parameters.DestinationCatalog);
            var response = Console.ReadLine() ?? string.Empty;
            // A null from ReadLine, which happens at end of input, becomes empty and counts as a
            // refusal; only the affirmative resource string, ignoring case, approves the copy.
            return Formatter.CurrentCulture.CompareInfo.Compare(response, PCSStrings.ConvertDatabaseCommand_AffirmativeCharacter, CompareOptions.IgnoreCase) == 0;
        }

        /// <summary>
        /// Switches triggers and foreign key constraints on or off for every table, reusing the
        /// caller's command so the statements run on the same connection and session.
        /// </summary>
        private static void ToggleConstraints(IEnumerable<TableInfo> tableInfo, SqlCommand cmd, bool enable)
        {
            foreach (var info in tableInfo)
            {
                // disable/enable constraints and triggers
                cmd.CommandText = StringFormatter.Format(
                    "ALTER TABLE {0} {1} TRIGGER ALL",
                    info.SchemaQualifiedTableName,
                    enable ? "ENABLE" : "DISABLE");
                cmd.ExecuteNonQuery();
            }

            // disable/enable foreign key constraints
            cmd.CommandText = StringFormatter.Format(
                @"
select
	'ALTER TABLE ' + QUOTENAME(RC.CONSTRAINT_SCHEMA) + '.'
	+ QUOTENAME(F_CCU.TABLE_NAME) + ' {0} CONSTRAINT '+ QUOTENAME(RC.CONSTRAINT_NAME) + ';'
from 
	INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC
left outer join
	INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE F_CCU
on
	RC.CONSTRAINT_NAME = F_CCU.CONSTRAINT_NAME
left outer join
	INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE U_CCU
on
	RC.UNIQUE_CONSTRAINT_NAME = U_CCU.CONSTRAINT_NAME
ORDER BY F_CCU.TABLE_NAME, RC.CONSTRAINT_NAME
",
                    enable ? "WITH CHECK CHECK" : "NOCHECK");
                // The generated statements are buffered into a DataTable and the reader is closed
                // first, because the same command and connection cannot run more statements while
                // a reader is still open on them.
                using (var r = cmd.ExecuteReader())
                {
                    var dt = new DataTable();
                    dt.Load(r);
                    r.Close();
                    foreach (DataRow row in dt.Rows)
                    {
                        cmd.CommandText = row[0].ToString();
                        cmd.ExecuteNonQuery();
                    }
                }
        }

        /// <summary>
        /// Information about table name and identity flag lets us build queries required to copy the data.
        /// The schema-qualified table name in the query are wrapped in quotes where appropriate:
        /// <code>
        /// SELECT  QUOTENAME(SCHEMA_NAME(t.schema_id)) + N'.' + QUOTENAME(t.name) AS TABLE_NAME,
        ///     CONVERT(bit, COALESCE((SELECT DISTINCT 1 FROM sys.columns AS c WHERE c.object_id = t.object_id AND c.is_identity = 1), 0)) AS HAS_IDENTITY
        /// FROM sys.tables AS t
        /// ORDER BY t.name
        ///  </code>
        /// </summary>
        private class TableInfo
        {
            /// <summary>
            /// Either the unqualified table name or the table name qualified with schema.
            /// </summary>
            public string SchemaQualifiedTableName
            {
                get; private set;
            }

            public bool HasIdentity
            {
                get; private set;
            }

            /// <summary>
            /// Rows are yielded lazily while the reader stays open; the caller calls ToArray before
            /// reusing the connection for other commands.
            /// </summary>
            public static IEnumerable<TableInfo> Read(SqlConnection connection)
            {
                using (var cmd = connection.CreateCommand())
                {
                    // Zero means no command timeout.
                    cmd.CommandTimeout = 0;
                    cmd.CommandText = @"SELECT
	QUOTENAME(SCHEMA_NAME(t.schema_id)) + N'.' + QUOTENAME(t.name) AS TABLE_NAME,
	CONVERT(bit, COALESCE((SELECT DISTINCT 1 FROM sys.columns AS c WHERE c.object_id = t.object_id AND c.is_identity = 1), 0)) AS HAS_IDENTITY
FROM sys.tables AS t
ORDER BY t.name";

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            yield return new TableInfo
                            {
                                SchemaQualifiedTableName = reader.GetString(0),
                                HasIdentity = reader.GetBoolean(1)
                            };
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the comma-separated list of columns for the table, leaving out timestamp and computed columns.
            /// </summary>
            /// <param name="cmd"></param>
            /// <returns></returns>
            public string GetColumns(SqlCommand cmd)
            {
                // Timestamp columns cannot be inserted explicitly and computed columns cannot be
                // written at all, so both are left out of the copied column list.
                cmd.CommandText = "SELECT QUOTENAME(name) FROM sys.columns WHERE system_type_id <> TYPE_ID('timestamp') AND is_computed = 0 AND object_id = OBJECT_ID(@name) ORDER BY name";
                cmd.Parameters.AddWithValue("@name", SchemaQualifiedTableName);
                var dt = new DataTable();
                using (var reader = cmd.ExecuteReader())
                {
                    dt.Load(reader);
                }
                // Clearing the parameters lets the shared command be reused, both for the next
                // table's @name and for the INSERT that follows.
                cmd.Parameters.Clear();

                // This returns a comma-joined list of quoted column names in name order; for
                // example, with columns A and B it returns "[A],[B]".
                return string.Join(",", from r in dt.AsEnumerable()
                                        select r.Field<string>(0));
            }
        }
    }
}
