/*
 * Runs SQL scripts embedded as resources in this assembly against a caller-supplied DbCommand, and
 * calls stored procedures that create, drop and reset unique identifier counters. The script
 * methods clear the command's parameters, then hand a short script name to ExecutePrivateScript,
 * which prefixes the assembly name, opens the resource and passes it to ExecuteScriptFromStream.
 * That method splits the text into batches at lines reading GO and runs each through
 * ExecuteBatchCommand, which turns a DbException into an InvalidOperationException naming the
 * failing line. The one command is reused and changed throughout: its text, type, parameters and,
 * for slow scripts, its timeout.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;
using static System.FormattableString;

namespace TelveTro.Common.SchemaUpdateTools {
	public static class SchemaTools {
		internal static Assembly ThisAssembly => _thisAssembly;
		internal static string ResourcePrefix => _resourcePrefix;

		private static readonly Type _thisType = typeof(SchemaTools);
		private static readonly Assembly _thisAssembly = _thisType.Assembly;
		/// <summary>
		/// Resource names are the assembly's simple name, a dot, then the script name, so
		/// "SQL.UpdateUsage.sql" is looked up as that name with the assembly name and a dot in
		/// front.
		/// </summary>
		private static readonly string _resourcePrefix = _thisAssembly.GetName().Name + ".";

		public static void UpdateMetadata([NotNull] DbCommand command, bool cacheMetadata = true) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			// The order is fixed: the drop script runs first, then the create script and the
			// optional cache script.
			DropMetadata(command);
			CreateMetadata(command, cacheMetadata);
		}

		public static void DropMetadata([NotNull] DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			ExecutePrivateScript(command, "SQL.DropCommonMetadataSchema.sql");
		}

		public static void CreateMetadata([NotNull] DbCommand command, bool cacheMetadata = true) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			ExecutePrivateScript(command, "SQL.CreateCommonMetadataSchema.sql");
			// With cacheMetadata false only the schema script runs, and the cache script with its
			// raised timeout is skipped.
			if (!cacheMetadata) { return; }

			int oldCommandTimeout = command.CommandTimeout;
			// The timeout is raised fivefold for this script only and then restored; for example,
			// 30 seconds becomes 150. A timeout of 0 stays 0, and checked arithmetic throws
			// OverflowException rather than wrapping for very large values.
			command.CommandTimeout = checked(command.CommandTimeout*5);
			ExecutePrivateScript(command, "SQL.CreateCommonMetadataCache.sql");
			command.CommandTimeout = oldCommandTimeout;
		}

		public static void UpdateStatistics(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			int oldCommandTimeout = command.CommandTimeout;
			command.CommandTimeout = checked(command.CommandTimeout*5);
			ExecutePrivateScript(command, "SQL.UpdateStatistics.sql");
			command.CommandTimeout = oldCommandTimeout;
		}

		/// <summary>
		/// Returns true on success and false for one recognized SQL Server failure; every other
		/// exception is rethrown.
		/// </summary>
		public static bool TryUpdateStatistics(DbCommand command) {
			try {
				UpdateStatistics(command);
				return true;
			}
			catch (InvalidOperationException ex) {
				// Failures reach this point wrapped by ExecuteBatchCommand, so the SqlException is
				// sought as the inner exception. Only error number 15247 raised inside
				// sp_updatestats becomes false. A null command's ArgumentNullException is not an
				// InvalidOperationException and so passes straight through.
				SqlException sqlException = ex.InnerException as SqlException;
				if (sqlException != null
					&& sqlException.Number == 15247
					&& string.Equals(sqlException.Procedure, "sp_updatestats", StringComparison.Ordinal)) {
					return false;
				}
				throw;
			}
		}

		public static void UpdateUsage(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			int oldCommandTimeout = command.CommandTimeout;
			command.CommandTimeout = checked(command.CommandTimeout*5);
			ExecutePrivateScript(command, "SQL.UpdateUsage.sql");
			command.CommandTimeout = oldCommandTimeout;
		}

		/// <summary>
		/// Resets all unique identifier counters in the common unique identifier schema.
		/// </summary>
		/// <param name="cmd">DbCommand.</param>
		public static void ResetUniqueIdentifierCounters(DbCommand cmd) {
			if (cmd == null) { throw new ArgumentNullException(nameof(cmd)); }

			// All table names are loaded into the DataTable and the reader is disposed before any
			// procedure call, because the same command, and so the same connection, is reused for
			// those calls.
			using (DataTable data = new DataTable()) {
				data.Locale = CultureInfo.InvariantCulture;
				cmd.Parameters.Clear();
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "SELECT table_name FROM dbo.COMMON_Unique_Identifier_Counter";
				using (IDataReader dataReader = cmd.ExecuteReader()) {
					data.Load(dataReader);
				}

				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "dbo.COMMON_dp_Reset_Unique_Identifier_Counter";
				// One parameter is created and its Value is swapped per row, so N table names give
				// N ExecuteNonQuery calls and an empty table gives none; the parameter stays on
				// the command afterwards.
				DbParameter pTableName = cmd.CreateParameter();
				pTableName.ParameterName = "@table_name";
				cmd.Parameters.Add(pTableName);
				foreach (DataRow row in data.Rows) {
					pTableName.Value = row[0];
					cmd.ExecuteNonQuery();
				}
			}
		}

		public static void AddUniqueIdentifierSchema1(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			ExecutePrivateScript(command, "SQL.AddUniqueIdentifierSchema1.sql");
		}

		public static void AddUniqueIdentifierSchema2(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			ExecutePrivateScript(command, "SQL.AddUniqueIdentifierSchema2.sql");
		}

		public static void AddUniqueIdentifierSchema3(DbCommand command) {
			// Version 3 is reached by installing version 2 and then applying the 2-to-3 update, in
			// that order.
			AddUniqueIdentifierSchema2(command);
			UpdateCommonSchema002To003(command);
		}

		public static void TransferUniqueIdentifierCounterValues1To2(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			ExecutePrivateScript(command, "SQL.TransferUniqueIdentifierCounterValues1To2.sql");
		}

		public static void UpdateCommonSchema002To003(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			ExecutePrivateScript(command, "SQL.UpdateCommonSchema002To003.sql");
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		public static void CreateUniqueIdentifierCounter([NotNull] DbCommand command, [NotNull] string tableName, [CanBeNull] string columnName, [CanBeNull] int? defaultBlockSize) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }
			if (tableName == null) { throw new ArgumentNullException(nameof(tableName)); }
			// Null and empty table names both raise ArgumentNullException.
			if (string.IsNullOrEmpty(tableName)) { throw new ArgumentNullException(nameof(tableName)); }

			// A null or empty column name is derived from the table name by
			// StringTools.GetKeyColumnNameFromTableName.
			if (string.IsNullOrEmpty(columnName)) {
				columnName = StringTools.GetKeyColumnNameFromTableName(tableName);
			}

			command.Parameters.Clear();
			command.CommandType = CommandType.StoredProcedure;
			command.CommandText = "dbo.COMMON_dp_Create_Unique_Identifier_Counter";

			DbParameter pTableName = command.CreateParameter();
			DbParameter pColumnName = command.CreateParameter();
			DbParameter pDefaultBlock = command.CreateParameter();
			pTableName.ParameterName = "@table_name";
			pTableName.Value = tableName;
			pColumnName.ParameterName = "@column_name";
			pColumnName.Value = columnName;
			pDefaultBlock.ParameterName = "@default_block_size";
			// A null defaultBlockSize is passed through as the parameter value and is not replaced
			// here.
			pDefaultBlock.Value = defaultBlockSize;

			command.Parameters.Add(pTableName);
			command.Parameters.Add(pColumnName);
			command.Parameters.Add(pDefaultBlock);
			command.ExecuteNonQuery();
			// Clearing afterwards keeps the three counter parameters from lingering on the shared
			// command.
			command.Parameters.Clear();
		}

		public static void CreateUniqueIdentifierCounter([NotNull] DbCommand command, [NotNull] string tableName, [CanBeNull] string columnName) {
			// The shorter overloads all forward to the four-argument form, with null for the
			// omitted column name or block size.
			CreateUniqueIdentifierCounter(command, tableName, columnName, null);
		}

		public static void CreateUniqueIdentifierCounter([NotNull] DbCommand command, [NotNull] string tableName) {
			CreateUniqueIdentifierCounter(command, tableName, null, null);
		}

		public static void CreateUniqueIdentifierCounter([NotNull] DbCommand command, [NotNull] string tableName, int defaultBlockSize) {
			CreateUniqueIdentifierCounter(command, tableName, null, defaultBlockSize);
		}

		public static void DropUniqueIdentifierCounter(DbCommand command, string tableName) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }
			if (string.IsNullOrEmpty(tableName)) { throw new ArgumentNullException(nameof(tableName)); }

			command.Parameters.Clear();
			command.CommandType = CommandType.StoredProcedure;
			command.CommandText = "dbo.COMMON_dp_Drop_Unique_Identifier_Counter";

			DbParameter pTableName = command.CreateParameter();
			pTableName.ParameterName = "@table_name";
			pTableName.Value = tableName;

			command.Parameters.Add(pTableName);
			command.ExecuteNonQuery();
			command.Parameters.Clear();
		}

		public static void AddWhiteSpaceCheckConstraints([NotNull] DbCommand command, [CanBeNull] System.Collections.Generic.IEnumerable<WhiteSpaceExclusion> exclusions, [CanBeNull] Action<string, int> indicateProgress, [CanBeNull] Action<string> recordWarning) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			// Only the command is checked here; the exclusions and both callbacks are passed on as
			// given, possibly null.
			WhiteSpaceConstraintTools.AddConstraints(command, exclusions, indicateProgress, recordWarning);
		}

		/// <summary>
		/// Executes a private script resource that is included in the default schema update library.
		/// </summary>
		internal static void ExecutePrivateScript(DbCommand command, string scriptName) {
			ExecuteScriptResource(command, _thisAssembly, _resourcePrefix + scriptName);
		}

		internal static StreamReader CreateResourceStreamReader(Assembly assembly, string resourceName) {
			// GetManifestResourceStream returns null for an unknown name, which becomes an
			// ArgumentException here. The returned reader owns the stream, so disposing the
			// reader, as both callers do with using, also closes the stream.
			Stream stream = assembly.GetManifestResourceStream(resourceName);
			if (stream == null) {
				throw new ArgumentException($"Resource {resourceName} does not exist.", nameof(resourceName));
			}
			StreamReader reader = new StreamReader(stream);
			return reader;
		}

		internal static string LoadResourceString(string shortResourceName) {
			using (TextReader reader = CreateResourceStreamReader(ThisAssembly, (ResourcePrefix + shortResourceName))) {
				return reader.ReadToEnd();
			}
		}

		internal static void ExecuteScriptResource(IDbCommand command, Assembly assembly, string resourceName) {
			if (resourceName == null) { throw new ArgumentNullException(nameof(resourceName)); }

			using (StreamReader reader = CreateResourceStreamReader(assembly, resourceName)) {
				ExecuteScriptFromStream(command, reader, resourceName);
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		internal static void ExecuteScriptFromStream(IDbCommand command, StreamReader reader, string resourceName) {
			if (reader == null) { throw new ArgumentNullException(nameof(reader)); }

			int inComment = 0;
			int currentLine = 1;
			StringBuilder code = new StringBuilder();
			command.CommandType = CommandType.Text;
			string line = reader.ReadLine();
			while (line != null) {
				string trimmedLine = line.Trim();

				if (trimmedLine.StartsWith("/*", StringComparison.Ordinal)) {
					inComment = checked(inComment + 1);
				}

				if (inComment == 0) {
					if (trimmedLine.Equals("GO", StringComparison.Ordinal)) {
						command.CommandText = code.ToString();
						if (command.CommandText.Length > 0) {
							ExecuteBatchCommand(command, currentLine, resourceName);
						}
						code = new StringBuilder();
					}
					else {
						code.AppendLine(line);
					}
				}

				if (inComment > 0 && trimmedLine.EndsWith("*/", StringComparison.Ordinal)) {
					inComment = checked(inComment - 1);
				}

				line = reader.ReadLine();
				currentLine = checked(currentLine + 1);
			}

			// Text after the last GO forms a final batch, reported with currentLine, which by now
			// is one past the last line. An unclosed comment raises InvalidDataException only when
			// such text remains.
			if (code.Length > 0) {
				if (inComment > 0) {
					throw new InvalidDataException($"command script {resourceName} ends without closing a comment.");
				}
				command.CommandText = code.ToString();
				ExecuteBatchCommand(command, currentLine, resourceName);
			}
		}

		internal static void ExecuteBatchCommand(IDbCommand command, int lineNumber, string resourceName) {
			// The InvalidOperationException keeps the original DbException as its InnerException
			// and appends the batch text after the database message; TryUpdateStatistics depends
			// on this wrapping to find the SqlException.
			try {
				command.ExecuteNonQuery();
			}
			catch (DbException ex) {
				// wrap any thrown exceptions with a new
				// exception containing our custom text.
				throw new InvalidOperationException(
					Invariant($"Database schema update failed at line {lineNumber} of {resourceName}") + ":\r\n" +
					$"({ex.Message})\r\n" +
					command.CommandText, ex);
			}
		}
	}
}
