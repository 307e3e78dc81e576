/*
 * Runs DBCC CHECKDB on one database, sorts the serious errors it reports into two repairable error
 * numbers or a failure, and then repairs those it found. Check must run first, because it fills
 * the shared error set, the purity option and the elapsed time. Repair reads these to choose its
 * phases, build its verify command and estimate progress. Repair rewrites inaccurately stored
 * numerics with one UPDATE per table, runs a single-user REPAIR_ALLOW_DATA_LOSS pass for the other
 * error, verifies again, and stamps an extended property on the database. Every step uses the
 * caller's SqlCommand and writes DBCC output to the shared writer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Online
{
	internal class DatabaseChecker
	{
		#region Definitions
		/// <summary>
		/// These are the only error numbers treated as repairable; any other error above the
		/// informational class makes Check throw.
		/// </summary>
		private const int DataPurity = 2570;
		private const int PageFreeSpace = 8914;
		/// <summary>
		/// Check reads this extended property and Repair writes it; a stored value of "SKIP" drops
		/// the DATA_PURITY option from both CHECKDB statements.
		/// </summary>
		private const string DataPurityPropertyName = "X-MINEREXCS-DATA_PURITY-ENABLED";
		private const string DataPurityEnabled = "YES";
		#endregion

		#region Fields
		private readonly DatabaseUpdater _updater;
		private readonly IUpdateEnvironment _environment;
		private readonly string _quotedDatabaseName;
		private readonly string _initialVersion;
		private readonly StringWriter _writer;
		/// <summary>
		/// Time the last completed Check spent in CHECKDB; Repair passes it as the expected length
		/// of the repair pass for its progress estimate.
		/// </summary>
		private long _lastCheckElapsedMilliseconds;
		/// <summary>
		/// Either empty or ", DATA_PURITY", appended to the CHECKDB statements; Check sets it even
		/// when the check itself is skipped.
		/// </summary>
		private string _purityOption;
		private readonly ILanguageProvider _languageProvider;
		private readonly IFormatProvider _formatProvider;
		#endregion

		#region Constructors
		public DatabaseChecker(DatabaseUpdater updater, IUpdateEnvironment environment, string databaseName, string version, StringWriter writer, ILanguageProvider languageProvider, IFormatProvider formatProvider)
		{
			_updater = updater;
			_environment = environment;
			// _cmdBuilder is declared further down, but its initializer runs before this
			// constructor body, so quoting works here; the quoted name goes straight into the DBCC
			// and ALTER DATABASE text.
			_quotedDatabaseName = _cmdBuilder.QuoteIdentifier(databaseName);
			_initialVersion = version;
			_writer = writer;
			_languageProvider = languageProvider;
			_formatProvider = formatProvider;
		}
		#endregion

		#region Properties
		public bool NeedsRepair
		{
			// True only when the last Check recorded a repairable error; a skipped check leaves
			// the set as it was.
			get { return _errors.Count > 0; }
		}
		#endregion

		#region Methods
		public void Check(SqlCommand command)
		{
			// The purity option is settled before the skip test so that Repair's verify step still
			// gets it.
			var purityComment = command.GetExtendedProperty(DataPurityPropertyName, null, null, null, null, null, null);
			if ("SKIP" == purityComment)
			{
				_purityOption = string.Empty;
			}
			else
			{
				_purityOption = ", DATA_PURITY";
			}
			if (_environment.SkipAutomaticUpdateDatabaseCheck)
			{
				return;
			}
			var stopwatch = Stopwatch.StartNew();
			var sqlCommand = "DBCC CHECKDB (" + _quotedDatabaseName + ") WITH NO_INFOMSGS, ALL_ERRORMSGS" + _purityOption + ";";
			try
			{
				command.CommandText = sqlCommand;
				command.ExecuteNonQueryWithProgressReport(OnlineStrings.DatabaseChecker_CheckingDatabaseFileIntegrity(_languageProvider.Language), _updater.IndicateProgressPercentOfBase, _updater.CancelRequested, _languageProvider, _formatProvider);
				// A clean run drops errors recorded by any earlier Check.
				_errors.Clear();
			}
			catch (SqlException e)
			{
				_environment.LogWarning(e);
				// Every error above class 10 must be one of the two repairable numbers; the first
				// one that is not makes Check throw, even if repairable numbers were already
				// added.
				foreach (SqlError error in e.Errors)
				{
					if (error.Class > 10) //Informational classes (Class <= 10) are marked as having "no information to report" via NO_INFOMSGS
					{
						switch (error.Number)
						{
							case PageFreeSpace:
							case DataPurity:
								_errors.Add(error.Number);
								break;

							default:
								throw new DatabaseCheckFailedException("There were errors reported when checking the database.", e);
						}
					}
				}
				// Reached only when every serious error was repairable; the DBCC message text is
				// kept in the writer.
				_writer.WriteLine("Output of " + sqlCommand + " from version " + _initialVersion + ":");
				_writer.WriteLine(e.Message);
				_writer.WriteLine();
			}
			// Not reached when Check throws, so the previous timing stays.
			_lastCheckElapsedMilliseconds = stopwatch.ElapsedMilliseconds;
		}

		public void Repair(SqlCommand command)
		{
			if (_errors.Count == 0)
			{
				return;
			}
			command.CommandTimeout = _environment.ExtendedSqlCommandTimeoutSeconds;
			// One phase for the final verify, plus one for each kind of error found; each phase
			// reports 0–100 and report scales the sum down. Example: both errors give 3 phases,
			// and 50% of the page repair gives (100+50)/3 = 50 overall.
			int phases = 1;
			int offset = 0;
			if (_errors.Contains(DataPurity)) ++phases;
			if (_errors.Contains(PageFreeSpace)) ++phases;
			Action<int, string> report = (p, m) => _updater.IndicateProgressPercentOfBase((offset + p) / phases, m);
			if (_errors.Contains(DataPurity))
			{
				UpdateInnacuratelyStoredNumerics(command, report);
				offset += 100;
			}
			if (_errors.Contains(PageFreeSpace))
			{
				// Reports straight to the updater, not through report, before the database changes
				// mode.
				_updater.IndicateProgressPercentOfBase(-1, OnlineStrings.DatabaseChecker_RepairingPageFreeSpace(_languageProvider.Language));
				// The REPAIR options of DBCC CHECKDB need single-user mode; ROLLBACK IMMEDIATE
				// ends open transactions in other sessions instead of waiting for them.
				var singleUser = "ALTER DATABASE " + _quotedDatabaseName + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
				var multiUser = "ALTER DATABASE " + _quotedDatabaseName + " SET MULTI_USER WITH ROLLBACK IMMEDIATE;";
				var sqlCommand = "DBCC CHECKDB (" + _quotedDatabaseName + ", REPAIR_ALLOW_DATA_LOSS) WITH NO_INFOMSGS, ALL_ERRORMSGS;";
				command.CommandTimeout = _environment.ExtendedSqlCommandTimeoutSeconds;
				command.CommandType = CommandType.Text;
				try
				{
					command.CommandText = singleUser;
					command.ExecuteNonQuery();
					command.CommandText = sqlCommand;
					command.ExecuteNonQueryWithEstimatedProgressReport(OnlineStrings.DatabaseChecker_RepairingPageFreeSpace(_languageProvider.Language), report, _updater.CancelRequested, _lastCheckElapsedMilliseconds, _languageProvider, _formatProvider);
				}
				catch (SqlException e)
				{
					_environment.LogWarning(e);
					foreach (SqlError error in e.Errors)
					{
						// Errors already recorded by Check are expected from the repair pass and
						// are only logged; any other serious error rethrows, after finally has
						// restored multi-user mode.
						if (error.Class > 10 && !_errors.Contains(error.Number)) //Informational classes (Class <= 10) are marked as having "no information to report" via NO_INFOMSGS
						{
							throw;
						}
					}
					_writer.WriteLine("Output of " + sqlCommand + " from version " + _initialVersion + ":");
					_writer.WriteLine(e.Message);
					_writer.WriteLine();
				}
				finally
				{
					// Runs even when the repair throws, so the database does not stay in
					// single-user mode.
					command.CommandText = multiUser;
					command.ExecuteNonQuery();
					SqlConnection.ClearAllPools(); //ALTER DATABASE will leave the current connection open (unless SQL Server Management Studio has it open), which will eventually cause a deadlock if still being used, so flush all pooled connections excluding those that are currently in use
				}
				offset += 100;
			}
			// Uses the same purity option as Check. There is no catch here, so an error from the
			// verify pass leaves Repair and the property is not set.
			var verifySqlCommand = "DBCC CHECKDB (" + _quotedDatabaseName + ") WITH NO_INFOMSGS, ALL_ERRORMSGS" + _purityOption + ";";
			command.CommandText = verifySqlCommand;
			command.ExecuteNonQueryWithProgressReport(OnlineStrings.DatabaseChecker_VerifyingDatabaseFileIntegrity(_languageProvider.Language), report, _updater.CancelRequested, _languageProvider, _formatProvider);
			// After this, a later Check reads a value other than SKIP and keeps the DATA_PURITY
			// option.
			command.SetExtendedProperty(DataPurityPropertyName, DataPurityEnabled, null, null, null, null, null, null);
		}

		private void UpdateInnacuratelyStoredNumerics(SqlCommand command, Action<int, string> report)
		{
			report.Invoke(-1, "Repairing numeric values...");
			command.Parameters.Clear();
			command.CommandType = CommandType.Text;
			// Lists every decimal and numeric column of user tables; the join condition
			// system_type_id = user_type_id picks the built-in type row. Ordering by schema and
			// table keeps each table's columns together for the grouping loop below.
			command.CommandText = @"select 
	S.name as schema_name
	, T.name as table_name
	, C.name as column_name
	, P.name as type_name
	, C.precision
	, C.scale
from sys.schemas as S
inner join sys.tables as T on T.schema_id = S.schema_id
inner join sys.columns as C on T.object_id = C.object_id
inner join sys.types as P on C.system_type_id = P.system_type_id and P.system_type_id = P.user_type_id
where P.name in ('decimal', 'numeric')
order by S.name, T.name, C.name";
			DataTable data = new DataTable {Locale = CultureInfo.InvariantCulture};
			using (SqlDataReader reader = command.ExecuteReader())
			{
				if (reader == null)
				{
					return;
				}
				data.Load(reader, LoadOption.OverwriteChanges);
			}

			var currentSchemaName = (string) null;
			var currentTableName = (string) null;
			var current = new StringBuilder();
			var where = new StringBuilder();
			// With no rows the loop never runs, so total is never used as a zero divisor. Example:
			// 4 columns report 25, 50, 75 and 100.
			int total = data.Rows.Count;
			int current_index = 0;
			foreach (DataRow row in data.Rows)
			{
				current_index++;
				int percent = (current_index* 100) / total;
				report.Invoke(percent, "Repairing numeric values...(" + percent.ToString() +"%)");
				var schemaName = (string) row["schema_name"];
				var tableName = (string) row["table_name"];
				var columnName = (string) row["column_name"];
				var typeName = string.Format(CultureInfo.InvariantCulture, "{0}({1},{2})", row["type_name"], row["precision"], row["scale"]);
				// A change of table sends the accumulated SET and WHERE text of the previous table
				// as one UPDATE and then empties both builders.
				if (currentSchemaName != schemaName || currentTableName != tableName)
				{
					if (current.Length > 0)
					{
						QueryForDataPurity(command, currentSchemaName, currentTableName, current, where);
						current.Length = 0;
						where.Length = 0;
					}
				}
				var quotedColumnName = _cmdBuilder.QuoteIdentifier(columnName);
				// The WHERE term matches only non-null values that change when converted to the
				// column's own precision and scale, such as decimal(18,2); the SET term stores
				// that converted value. Terms are joined with OR and commas respectively.
				var whereText = "{0}".Format("\t(({0} IS NOT NULL) AND ({0} <> CONVERT({1}, {0})))".Format(quotedColumnName, typeName));
				var currentText = "\t{0}".Format("{0} = CONVERT({1}, {0})".Format(quotedColumnName, typeName));
				if (current.Length > 0)
				{
					current.AppendLine(",");
				}
				current.Append(currentText);
				if (where.Length > 0)
				{
					where.AppendLine("OR");
				}
				where.AppendLine(whereText);
				currentSchemaName = schemaName;
				currentTableName = tableName;
			}
			// Sends the last table, which no change of table follows.
			if (current.Length > 0)
			{
				QueryForDataPurity(command, currentSchemaName, currentTableName, current, where);
			}
		}

		private void QueryForDataPurity(SqlCommand command, string schemaName, string tableName, StringBuilder correctionText, StringBuilder whereText)
		{
			// One UPDATE per table; the affected row count is logged and written only when it is
			// non-zero.
			string queryText = "UPDATE {0}.{1} SET\r\n{2}\r\nWHERE\r\n{3}".Format(_cmdBuilder.QuoteIdentifier(schemaName), _cmdBuilder.QuoteIdentifier(tableName), correctionText.ToString(), whereText.ToString());
			command.Parameters.Clear();
			command.CommandType = CommandType.Text;
			command.CommandText = queryText;
			int rowCount = command.ExecuteNonQuery();
			if (rowCount != 0)
			{
				string message = rowCount.ToString(CultureInfo.InvariantCulture) + " row(s) of data were corrected for inaccurate storage of numerics (DATA_PURITY) using this query:\r\n" + queryText;
				_environment.LogInfo(message);
				_writer.WriteLine(message);
			}
		}
		#endregion

		#region Private Fields
		/// <summary>
		/// Used for QuoteIdentifier, which brackets names for SQL Server.
		/// </summary>
		private readonly DbCommandBuilder _cmdBuilder = SqlClientFactory.Instance.CreateCommandBuilder();
		/// <summary>
		/// Distinct repairable error numbers from the last Check, so a number reported many times
		/// counts once.
		/// </summary>
		private readonly HashSet<int> _errors = new HashSet<int>();
		#endregion
	}
}
