/*
 * Serves as the SQL Server data gateway for the practice schema: it reads and writes entity rows,
 * runs ad hoc SQL and stored procedures, prepares report data, upgrades stored report layouts one
 * queued item at a time, and creates, checks and upgrades whole databases. Schema metadata is
 * built from a live connection before the base constructor runs, and by default it is cached in a
 * static field shared by every instance; adding a constraint assembly clears that cache. Writes go
 * through a DataAdapter whose commands are either per-table stored procedures or SQL generated by
 * the base class. After each write, AdjustErrors turns raw SQL errors on the rows into localized
 * messages placed on the offending columns. Database creation restores a template backup when one
 * matches and otherwise builds the schema and saves it as the next template.
 */
#region using clauses

using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TelveTro.Common;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.TypedDataSets;
using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.Security;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Server.SqlServer;
using SqlServerStrings = TelveTro.PracticeSchema.Server.SqlServer.SqlServerStrings;
using Log = TelveTro.Common.Log;
using JetBrains.Annotations;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.TableModules;

#endregion

namespace TelveTro.PracticeSchema.Online
{
	[PublicAPI]
	public class Gateway : SqlDataAccessProvider
	{
		/// <summary>
		/// The metadata and the shared constraint assembly list are passed to the base constructor,
		/// so GetSchemaMetadata opens its own connection before this instance exists. The data
		/// service supplies the language provider here and is kept for staff identity, formatting,
		/// glossary terms and report work.
		/// </summary>
		public Gateway([NotNull] IDataService ds, string connectionString, bool cacheSchemaMetadataStatically = true)
			: base(connectionString, GetSchemaMetadata(connectionString, cacheSchemaMetadataStatically), _constraintAssemblies, ds.LanguageProvider)
		{
			_relatedDataService = ds;
			// Sets a base-class fill option on every gateway; the base class decides how it
			// changes fetching.
			Options.CDAFillUsingSmallQueries = true;
		}

		/// <summary>
		/// Extends the schema metadata read from the database with relations the database does not
		/// declare, so metadata consumers see these tables as dependent on their targets.
		/// </summary>
		private class PracticeSchemaMetadata : SchemaMetadata
		{
			public PracticeSchemaMetadata(DbConnection cxn)
				: base(cxn)
			{
				// Links Custom_Value's row key to Activity's key, so the metadata treats
				// Custom_Value rows as children of Activity rows.
				AddForeignKeyConstraintByTableName("Custom_Value", new[] { CustomValueEntity.RowKey.ColumnName }, "Activity", new[] { ActivityEntity.ActivityKey.ColumnName });
				// By treating these as foreign key constraints, the database testing framework backup and restore process
				// happens in a correct order.
				AddForeignKeyConstraintByTableName("Billing_Decision_Collection", new string[] { }, "Ledger_Entry_Application", new string[] { });
				AddForeignKeyConstraintByTableName("Billing_Decision_Tax_Collection", new string[] { }, "Ledger_Entry_Application", new string[] { });
			}
		}

		/// <summary>
		/// When caching is on, the first caller builds the metadata under _syncRoot and every later
		/// caller receives that same object until AddConstraintAssembly clears it. Because the
		/// connection is opened while the lock is held, concurrent first constructions wait rather
		/// than each querying the database. With caching off, every call opens a connection and
		/// builds and initializes a fresh metadata object. In both paths
		/// VariableDefinitionLoader.Initialize runs once for each newly built metadata object and
		/// never for a cached one.
		/// </summary>
		private static ISchemaMetadata GetSchemaMetadata(string connectionString, bool cacheSchemaMetadataStatically)
		{
			if (cacheSchemaMetadataStatically)
			{
				lock (_syncRoot)
				{
					if (_staticMetadata != null)
					{
						return _staticMetadata;
					}

					using (DbConnection cxn = new SqlConnection(connectionString))
					{
						cxn.Open();
						// Monitor locks are re-entrant, so taking _syncRoot again on the same
						// thread does not block.
						lock (_syncRoot)
						{
							_staticMetadata = new PracticeSchemaMetadata(cxn);
							VariableDefinitionLoader.Initialize(_staticMetadata);

							return _staticMetadata;
						}
					}
				}
			}

			using (DbConnection cxn = new SqlConnection(connectionString))
			{
				cxn.Open();
				PracticeSchemaMetadata metadata = new PracticeSchemaMetadata(cxn);
				VariableDefinitionLoader.Initialize(metadata);
				return metadata;
			}
		}

		/// <summary>
		/// Each assembly is registered once, because a duplicate is ignored. A new registration
		/// clears the cached metadata, so the next Gateway built with caching rebuilds it. Gateways
		/// that already exist keep the metadata they were built with.
		/// </summary>
		public static void AddConstraintAssembly(Assembly constraintAssembly)
		{
			lock (_syncRoot)
			{
				if (!_constraintAssemblies.Contains(constraintAssembly))
				{
					_constraintAssemblies.Add(constraintAssembly);
					_staticMetadata = null;
				}
			}
		}

		private static readonly object _syncRoot = new object();
		/// <summary>
		/// This list is handed by reference to the base constructor of every Gateway;
		/// AddConstraintAssembly changes it under _syncRoot.
		/// </summary>
		private static readonly List<Assembly> _constraintAssemblies = new List<Assembly>();

		/// <summary>
		/// Holds the process-wide cached metadata; null means the next cached GetSchemaMetadata
		/// call rebuilds it.
		/// </summary>
		private static SchemaMetadata _staticMetadata;

		/// <summary>
		/// Variable definitions are loaded before any engine is returned. A previous
		/// PracticeReportFormulaEngine is reused after PrepareEngineForCurrentSubFilter adapts it;
		/// any other previous engine, or none, leads to a new PracticeFormulaEngine bound to the
		/// related data service.
		/// </summary>
		protected override CommonFormulaEngine CreateFormulaEngine(CommonFormulaEngine oldFormulaEngine)
		{
			VariableDefinitionLoader.LoadForFormulaEngine();
			
			if (oldFormulaEngine is PracticeReportFormulaEngine formulaEngine)
			{
				return formulaEngine.PrepareEngineForCurrentSubFilter(_relatedDataService);
			}
			
			return new PracticeFormulaEngine(_relatedDataService);
		}

		/// <summary>
		/// The command runs on the transaction's connection, so the caller must pass an open,
		/// active transaction.
		/// </summary>
		public int ExecuteNonQuerySql(DbTransaction transaction, string sql, params DbParameter[] parameters)
		{
			using (DbCommand cmd = this.CreateCommand(CommandType.Text, sql, parameters))
			{
				cmd.Connection = transaction.Connection;
				cmd.Transaction = transaction;

				return cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Parameters are cleared after execution so that the caller's DbParameter objects are
		/// detached from this command. A SqlParameter that still belongs to one command's
		/// collection cannot be added to another.
		/// </summary>
		public int ExecuteNonQueryProcedure(DbTransaction transaction, string procedureName, params DbParameter[] parameters)
		{
			using (DbCommand cmd = this.CreateCommand(CommandType.StoredProcedure, procedureName, parameters))
			{
				cmd.Connection = transaction.Connection;
				cmd.Transaction = transaction;

				int result = cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();

				return result;
			}
		}

		/// <summary>
		/// Runs on its own non-pooled connection with the extended timeout, because statistics and
		/// usage updates can take a long time. Server informational messages are written to the log
		/// while the commands run.
		/// </summary>
		public void UpdateStatistics()
		{
			SqlConnectionStringBuilder serverConnectionStringBuilder = new SqlConnectionStringBuilder(ConnectionString) { AsynchronousProcessing = true, Pooling = false };
			using (SqlConnection cxn = new SqlConnection(serverConnectionStringBuilder.ToString()))
			{
				cxn.Open();
				cxn.InfoMessage += connection_InfoMessage;
				try
				{
					using (var cmd = cxn.CreateCommand())
					{
						cmd.CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
						cmd.CommandType = CommandType.Text;
						SchemaTools.UpdateStatistics(cmd);
						SchemaTools.UpdateUsage(cmd);
					}
				}
				finally
				{
					// Unhooking in finally keeps the static handler from outliving the work, even
					// if an update throws.
					cxn.InfoMessage -= connection_InfoMessage;
				}
			}
		}

		private static void connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			Log.Logger.Info(e.Message);
		}

		/// <summary>
		/// Builds the path from the server's default data folder, the catalog name and the local
		/// time formatted as yyyyMMddHHmmss. For a catalog named Practice the result has the form
		/// &lt;data path&gt;\Practice_&lt;yyyyMMddHHmmss&gt;.bdf. The folder is read over the
		/// server-level connection, not over the catalog connection.
		/// </summary>
		public string SuggestBackupFileName()
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConnectionString);

			using (DbConnection cxn = CreateConnection(ServerConnectionString))
			{
				cxn.Open();
				string dataPath = ServerDefaultDataPath(cxn);

				return Path.Combine(dataPath, builder.InitialCatalog + "_" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".bdf");
			}
		}

		/// <summary>
		/// Gets a <see cref="DataSet"/> of list-style data for the specified <paramref name="primaryTable"/>.
		/// </summary>
		/// <param name="transaction">Specifies the <see cref="DbTransaction"/> that provides the connection on which the database operation should be executed.</param>
		/// <param name="primaryTable">A string representing the name of the entity's primary table.</param>
		/// <returns>A <see cref="DataSet"/> that contains list data for the specified <paramref name="primaryTable"/>.</returns>
		/// <remarks>The data includes columns necessary to identify each row. The exact format of the list data depends on the nature of the specific data entity. List-style datasets are typically populated by table-valued user defined functions provided on the sql server.</remarks>
		public DataSet GetList(DbTransaction transaction, string primaryTable)
		{
			if (primaryTable == null)
			{
				throw new ArgumentNullException(nameof(primaryTable));
			}
			// Only tables for which the entity factory supplies a list entity are supported, so
			// the stored procedure name below always belongs to a known entity.
			if (!EntityFactory.Instance.TryCreateListEntity(primaryTable, out var entity))
			{
				throw new NotImplementedException("GetList operation not supported on table " + primaryTable);
			}
			// For primaryTable "Client" this yields "dp_Client_get_list".
			string cmd = StringFormatter.Format("dp_{0}_get_list", primaryTable);
			using (DbCommand selCmd = CreateCommand(CommandType.StoredProcedure, cmd))
			{
				selCmd.Connection = transaction.Connection;
				selCmd.Transaction = transaction;

				using (DbDataAdapter adapter = CreateAdapter())
				{
					adapter.SelectCommand = selCmd;
					// The procedure's first result set arrives under the default name "Table";
					// mapping it to the entity's table name makes Fill load it into the typed
					// table that GetEmpty provides rather than into a new table.
					adapter.TableMappings.Add("Table", entity.TableName);

					DataSet data = entity.GetEmpty();
					adapter.Fill(data);

					return data;
				}
			}
		}

		/// <summary>
		/// Reads the clock of the database server inside the caller's transaction, so the value
		/// agrees with server-side timestamps. A NULL or non-DateTime result falls through to the
		/// exception.
		/// </summary>
		public DateTime GetCurrentTimestamp(DbTransaction transaction)
		{
			using (DbCommand cmd = CreateCommand(CommandType.Text, "SELECT CURRENT_TIMESTAMP"))
			{
				cmd.Connection = transaction.Connection;
				cmd.Transaction = transaction;
				object result = cmd.ExecuteScalar();

				if (result is DateTime)
				{
					return (DateTime)result;
				}
			}

			throw new ApplicationException("unable to convert result to DateTime");
		}

		public static string CorrectDatabaseVersion
		{
			get { return "3014.0.128"; }
		}

		/// <summary>
		/// Staff identity of the related data service; it is written into every update__staff_KEY
		/// parameter and into the batch_staff_id script variable.
		/// </summary>
		protected int StaffKey
		{
			get { return _relatedDataService.Authorization.StaffKey; }
		}

		/// <summary>
		/// Wraps a single row in an array and uses the array overload, so both overloads share the
		/// adapter and error handling.
		/// </summary>
		public void Update(DbTransaction transaction, IEntity entity, DataRow row)
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}
			if (row == null)
			{
				throw new ArgumentNullException(nameof(row));
			}

			Update(transaction, entity, new[] { row });
		}

		public void Update(DbTransaction transaction, IEntity entity, DataRow[] rows)
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}
			if (rows == null)
			{
				throw new ArgumentNullException(nameof(rows));
			}

			// An empty array skips both the adapter and the error adjustment.
			if (rows.Length > 0)
			{
				try
				{
					// Builds delete, insert and update commands bound to the caller's transaction;
					// the adapter chooses one for each row from its RowState.
					DbDataAdapter adapter = CreateAdapter(transaction, entity);

					adapter.Update(rows);
				}
				finally
				{
					// Runs in finally so that row errors left by a failed command are rewritten
					// into user-facing messages even when adapter.Update throws and the exception
					// keeps propagating.
					AdjustErrors(rows, _relatedDataService.LanguageProvider.Language, _relatedDataService.GetFormatProvider(), _relatedDataService.GetGlossaryTerms());
				}
			}
		}

		#region AdjustErrors

		/// <summary>
		/// Cleans up the generic SQL errors generated against the specified <see cref="DataRow"/>s with a user-friendly form.
		/// </summary>
		/// <param name="rows">The <see cref="DataRow"/>s for which to tidy the errors.</param>
		/// <param name="languageInfo">Specifies the language to use when setting the user-friendly messages.</param>
		/// <param name="formatProvider">Specifies the <see cref="IFormatProvider"/> to use when setting the user-friendly messages.</param>
		/// <param name="glossaryTerms">Specifies the glossary to use when setting user-friendly messages.</param>
		public static void AdjustErrors(DataRow[] rows, [NotNull] CultureInfo languageInfo, [NotNull] IFormatProvider formatProvider, GlossaryTerms glossaryTerms)
		{
			// Rows with a blank RowError are skipped. For every other row the extended error is
			// looked up by the current RowError text, so the lookup must happen before AdjustError
			// changes RowError.
			foreach (DataRow row in rows)
			{
				if (!String.IsNullOrWhiteSpace(row.RowError))
				{
					ExtendedRowErrors errs = row.Table.GetExtendedRowErrors();
					ExtendedRowError extendedRowError = errs[row.RowError];
					if (AdjustError(row, extendedRowError, languageInfo, formatProvider, glossaryTerms))
					{
						// The changed error collection is written back to the table only when an
						// adjustment happened.
						row.Table.SetExtendedRowErrors(errs);
					}
				}
			}
		}

		/// <summary>
		/// Chooses a handler from the SQL error number: 547 goes to AdjustStatementConflict and
		/// 2627 to AdjustContraintViolation. A null extended error yields a null number, which
		/// reaches the default case and leaves the row unchanged.
		/// </summary>
		private static bool AdjustError([NotNull] DataRow row, [CanBeNull] ExtendedRowError extendedRowError, [NotNull] CultureInfo languageInfo, [NotNull] IFormatProvider formatProvider, GlossaryTerms glossaryTerms)
		{
			switch (extendedRowError?.Number)
			{
				case 547:
					return AdjustStatementConflict(row, extendedRowError, languageInfo, glossaryTerms);
				case 2627:
					return AdjustContraintViolation(row, extendedRowError, languageInfo, formatProvider, glossaryTerms);
				default:
					return false;
			}
		}

		/// <summary>
		/// <para>Handles primary key violations and unique-constraint violations</para>
		/// </summary>
		private static bool AdjustContraintViolation([NotNull] DataRow row, [NotNull] ExtendedRowError extendedRowError, CultureInfo languageInfo, IFormatProvider formatProvider, GlossaryTerms glossaryTerms)
		{
			// e.g. Violation of PRIMARY KEY constraint 'PK_Activity_Type$Type'. Cannot insert duplicate key in object 'dbo.Activity_Type'. The duplicate key value is (45).The statement has been terminated.
			// e.g. Violation of UNIQUE constraint 'UK_Ledger_Entry__Descriptive$Client_KEY$Description'. Cannot insert duplicate key in object 'dbo.Ledger_Entry'. The duplicate key value is (110000017, Sample Entry (voided)).  The statement has been terminated.
			Match match = _duplicateKeyExpression.Match(row.RowError);
			// If the constraint name does not match the PK_/UK_ pattern, the method returns false
			// and the original SQL text stays as the row error.
			if (match.Success)
			{
				DataTable tbl = row.Table;
				string tableName = tbl.TableName;
				// Used only for sorting; a column equal to this ID column sorts first.
				string idColumn = StringTools.GetIdColumnNameFromTableName(tableName);
				bool primaryKeyViolation = match.Groups["Type"].Value == "PK";
				List<ColumnErrorInfo> columnErrorInfos = new();
				List<string> sourceColumnCaptions = new();
				// The constraint name lists its columns separated by '$'. For
				// 'UK_Ledger_Entry__Descriptive$Client_KEY$Description', Type is "UK", Table is
				// "Ledger_Entry__Descriptive" and Columns is "Client_KEY$Description", which
				// splits into two columns and makes this a multi-column violation.
				List<string> sqlErrorColumns = match.Groups["Columns"].Value.Split('$').ToList();
				bool multiColumnConstraintViolation = sqlErrorColumns.Count > 1;
				foreach (string sqlErrorColumn in sqlErrorColumns)
				{
					string sourceColumnCaption = EntityExtensions.GetCaption(languageInfo, glossaryTerms, tableName, sqlErrorColumn, row);
					sourceColumnCaptions.Add(sourceColumnCaption);
					// Per-column errors are built only for unique-key violations on columns that
					// exist in the row's table. A primary-key violation never produces column
					// entries and is reported on the row.
					if (!primaryKeyViolation && tbl.Columns.Contains(sqlErrorColumn))
					{
						bool isReferenceColumn = sqlErrorColumn.EndsWith("_KEY", StringComparison.Ordinal);
						// Sort keys: the ID column gets 1 and the description column gets 2; any
						// other column gets its position in the list plus 3, or plus 103 when its
						// name ends in _KEY. In the Ledger_Entry example, Client_KEY comes first
						// and is a reference column, so it gets 0 + 103 = 103, unless it is the ID
						// or description column.
						ColumnErrorInfo columnErrorInfo = new()
						{
							ColumnName = sqlErrorColumn,
							SortOrder = sqlErrorColumn == idColumn
								? 1
								: sqlErrorColumn == Fields.Description.Name
									? 2
									: columnErrorInfos.Count + (isReferenceColumn ? 103 : 3)
						};
						columnErrorInfos.Add(columnErrorInfo);
						if (multiColumnConstraintViolation)
						{
							//additional dupe factor for unedited columns
							if (row.RowState == DataRowState.Modified && DataSetTools.ColumnValuesEqual(row[sqlErrorColumn], row[sqlErrorColumn, DataRowVersion.Original]))
							{
								// On a modified row, a column whose value did not change moves
								// 1000 places later, so the edited columns sort ahead of those
								// that merely took part in the duplicate.
								columnErrorInfo.SortOrder += 1000;
							}
							List<string> additionalColumnCaptions = new();
							foreach (string otherErrorColumn in sqlErrorColumns)
							{
								if (otherErrorColumn != sqlErrorColumn)
								{
									additionalColumnCaptions.Add(EntityExtensions.GetCaption(languageInfo, glossaryTerms, tableName, otherErrorColumn, row));
								}
							}
							TextInfo textInfo = CurrentCultureInfo.GetInstance(formatProvider).TextInfo;
							// Names the other columns of the constraint, joined by the culture's
							// list separator and a space; in a culture whose separator is "," two
							// captions read "A, B".
							columnErrorInfo.ColumnError = StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnMustBeUniquePerOtherColumns(languageInfo), sourceColumnCaption, additionalColumnCaptions.ToSeparatedList(textInfo.ListSeparator + " "));
						}
						else
						{
							// A single reference column reuses the table-level "value already
							// exists" message; any other single column gets the
							// column-must-be-unique message with its caption.
							columnErrorInfo.ColumnError = isReferenceColumn
								? GetValueAlreadyExistsError(tableName, languageInfo, glossaryTerms)
								: StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnMustBeUnique(languageInfo), sourceColumnCaption);
						}
					}
				}
				// Nothing is changed unless this is a primary-key violation or at least one
				// constraint column exists in the table.
				if (primaryKeyViolation || columnErrorInfos.Count > 0)
				{
					TextInfo textInfo = CurrentCultureInfo.GetInstance(formatProvider).TextInfo;
					// One message is chosen for every flagged column: all captions for a
					// multi-column constraint, the table-level message for a single-column primary
					// key, and otherwise the message already built for the only column.
					string bestColumnErrorMessage = multiColumnConstraintViolation
						? StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnMustBeUnique(languageInfo), sourceColumnCaptions.ToSeparatedList(textInfo.ListSeparator + " "))
						: primaryKeyViolation
							? GetValueAlreadyExistsError(tableName, languageInfo, glossaryTerms)
							: columnErrorInfos[0].ColumnError;
					// Every listed column receives the same message, applied in SortOrder
					// sequence.
					foreach (ColumnErrorInfo columnErrorInfo in columnErrorInfos.OrderBy(c => c.SortOrder))
					{
						row.SetColumnError(columnErrorInfo.ColumnName, bestColumnErrorMessage);
					}
					// For a unique-key violation the message now sits on the columns, so the
					// row-level error is cleared. A primary-key violation has no column entries,
					// so the message stays on the row.
					row.RowError = primaryKeyViolation
												? bestColumnErrorMessage
												: string.Empty;

					extendedRowError.Message = bestColumnErrorMessage;
					// IsDuplicateKeyError recognizes rows adjusted here by this reference text.
					extendedRowError.Reference = "DuplicateKeyError";

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Formats the localized "value already exists" message with the glossary-aware caption of
		/// the table.
		/// </summary>
		private static string GetValueAlreadyExistsError(string tableName, CultureInfo languageInfo, GlossaryTerms glossaryTerms)
		{
			string tableCaption = EntityExtensions.GetCaption(languageInfo, glossaryTerms, tableName);
			return StringFormatter.Format(SqlServerStrings.Gateway_ValueAlreadyExistsError(languageInfo), tableCaption);
		}

		/// <summary>
		/// True only when the extended error stored under errorMessage was tagged by
		/// AdjustContraintViolation; an unknown message yields false.
		/// </summary>
		public static bool IsDuplicateKeyError([NotNull] DataRow row, string errorMessage)
		{
			ExtendedRowError extendedRowError = row.Table.GetExtendedRowErrors()[errorMessage];
			return extendedRowError != null && extendedRowError.Reference == "DuplicateKeyError";
		}

		/// <summary>
		/// Replaces the error message of the original <paramref name="row"/> with a more user friendly version.
		/// </summary>
		/// <param name="row">The <see cref="DataRow"/> containing an error.</param>
		/// <param name="extendedRowError">Storage for messaging and message reference.</param>
		/// <param name="languageInfo">Specifies a culture context.</param>
		/// <param name="glossaryTerms">Specifies the glossary to use when setting the error.</param>
		/// <returns>True if the error message has been replaced; False, otherwise.</returns>
		/// <remarks>The original error message is set as a side-effect of this method.  Errors are assigned to columns when possible; otherwise the error is set as the row error.</remarks>
		private static bool AdjustStatementConflict([NotNull] DataRow row, [NotNull] ExtendedRowError extendedRowError, CultureInfo languageInfo, GlossaryTerms glossaryTerms)
		{
			// Patterns are tried in a fixed order: enum-value check constraints, whitespace check
			// constraints, foreign keys, then the list of known check constraints. Only the first
			// pattern that matches is handled; if that branch finds no target column, the method
			// returns false without trying the others.
			string rowError = row.RowError;
			DataTable table = row.Table;

			if (_enumValueValidCheckExpression.IsMatch(rowError))
			{
				Match match = _enumValueValidCheckExpression.Match(rowError);
				string columnName = match.Groups["Column"].Value;
				// With no column part in the constraint name, the lower-cased table part is used
				// as the column name.
				if (columnName.Length == 0)
				{
					columnName = match.Groups["Table"].Value.ToLower(CultureInfo.InvariantCulture);
				}

				List<DataColumn> targetColumns = new();
				// An exact column lookup is tried first. Failing that, every column whose name
				// appears as an ordinal substring of the captured name is flagged, so one
				// constraint can mark several columns.
				DataColumn col = table.Columns[columnName];
				if (col != null)
				{
					targetColumns.Add(col);
				}
				else
				{
					targetColumns.AddRange(table.Columns.Cast<DataColumn>().Where(tableColumn => columnName.Contains(tableColumn.ColumnName)));
				}

				if (targetColumns.Count > 0)
				{
					foreach (DataColumn column in targetColumns)
					{
						row.SetColumnError(column, StringFormatter.Format(SqlServerStrings.Gateway_ValueDoesNotExistError(languageInfo), EntityExtensions.GetCaption(languageInfo, glossaryTerms, table.TableName, column.ColumnName, row)));
					}
					// The extended error records the message of the first flagged column, and the
					// row error is cleared, so the message lives only on the columns.
					extendedRowError.Message = row.GetColumnError(targetColumns[0]);
					extendedRowError.Reference = "EnumValueValid";

					row.RowError = string.Empty;
					return true;
				}
			}
			else if (_whitespaceCheckExpression.IsMatch(rowError))
			{
				// Mirrors the enum branch above, but with the whitespace-not-allowed message and
				// the "WhitespaceError" reference.
				Match match = _whitespaceCheckExpression.Match(rowError);
				string columnName = match.Groups["Column"].Value;
				if (columnName.Length == 0)
				{
					columnName = match.Groups["Table"].Value.ToLower(CultureInfo.InvariantCulture);
				}

				List<DataColumn> targetColumns = new();
				DataColumn col = table.Columns[columnName];
				if (col != null)
				{
					targetColumns.Add(col);
				}
				else
				{
					targetColumns.AddRange(table.Columns.Cast<DataColumn>().Where(tableColumn => columnName.Contains(tableColumn.ColumnName)));
				}

				if (targetColumns.Count > 0)
				{
					foreach (DataColumn column in targetColumns)
					{
						row.SetColumnError(column, StringFormatter.Format(SqlServerStrings.Gateway_WhitespaceNotAllowedError(languageInfo), EntityExtensions.GetCaption(languageInfo, glossaryTerms, table.TableName, column.ColumnName, row)));
					}
					extendedRowError.Message = row.GetColumnError(targetColumns[0]);
					extendedRowError.Reference = "WhitespaceError";

					row.RowError = string.Empty;
					return true;
				}
			}
			else if (_invalidKeyExpression.IsMatch(rowError))
			{
				Match match = _invalidKeyExpression.Match(rowError);

				// A foreign-key conflict on a deleted row means other rows still point at it. The
				// message names the referenced entity and, when possible, the row's identifier.
				if (row.RowState == DataRowState.Deleted)
				{
					string message;

					string parentEntityName = match.Groups["ParentTable"].Value;
					string entityID = null;
					if (EntityFactory.Instance.TryCreateBusinessEntity(parentEntityName, out IEntity entity) && entity.HasIdentifier)
					{
						// Deleted rows expose only their Original version, so both identifier
						// reads use DataRowVersion.Original. A non-string identifier yields null
						// here.
						entityID = row[entity.IdentifierName, DataRowVersion.Original] as string;
					}
					// Falls back to a "description" column when the entity has no identifier or
					// the identifier was not a string.
					if (entityID == null)
					{
						DataColumn descriptionColumn = row.Table.Columns["description"];
						if (descriptionColumn != null)
						{
							entityID = row[descriptionColumn, DataRowVersion.Original] as string;
						}
					}

					if (!string.IsNullOrWhiteSpace(entityID))
					{
						message = StringFormatter.Format(SqlServerStrings.Gateway_CannotBeDeletedWithIdError(languageInfo), EntityExtensions.GetCaption(languageInfo, glossaryTerms, parentEntityName), entityID);
					}
					else
					{
						message = StringFormatter.Format(SqlServerStrings.Gateway_CannotBeDeletedError(languageInfo), EntityExtensions.GetCaption(languageInfo, glossaryTerms, parentEntityName));
					}
					// The delete message stays on the row, because no single column is at fault.
					row.RowError = message;
					extendedRowError.Message = message;
					extendedRowError.Reference = "DeleteError";
					return true;
				}

				// When the constraint name carries no child-column group, the key column name is
				// derived from the captured parent table name.
				string columnName = match.Groups["ChildColumn"].Value;
				if (columnName.Length == 0)
				{
					columnName = StringTools.GetKeyColumnNameFromTableName(match.Groups["ParentTable"].Value);
				}

				List<DataColumn> targetColumns = new();
				DataColumn col = table.Columns[columnName];
				if (col != null)
				{
					targetColumns.Add(col);
				}
				else
				{
					// As in the check branches, an exact match is tried first, then every column
					// whose name is contained in the derived name.
					targetColumns.AddRange(table.Columns.Cast<DataColumn>().Where(column => columnName.Contains(column.ColumnName)));
				}

				if (targetColumns.Count > 0)
				{
					foreach (DataColumn column in targetColumns)
					{
						string message = StringFormatter.Format(SqlServerStrings.Gateway_ValueDoesNotExistError(languageInfo), EntityExtensions.GetCaption(languageInfo, glossaryTerms, table.TableName, column.ColumnName, row));
						row.SetColumnError(column, message);
					}
					extendedRowError.Message = row.GetColumnError(targetColumns[0]);
					extendedRowError.Reference = "InvalidKeyError";

					row.RowError = string.Empty;
					return true;
				}
			}
			else
			{
				// Falls back to scanning the known check constraints; the first name found inside
				// the SQL message wins. The list is ordered longest name first, so a name that
				// contains a shorter name (for example CK_A$xy and CK_A$x) is matched before the
				// shorter one.
				foreach (CheckConstraint constraint in _checkConstraints.Value)
				{
					if (CultureInfo.InvariantCulture.CompareInfo.IndexOf(rowError, constraint.ConstraintName) >= 0)
					{
						// A blank resolved message skips this constraint and the scan continues
						// with the next one.
						string message = _checkConstraintErrorResolver.Value.FormatMessage(languageInfo, glossaryTerms, constraint, row, null);
						if (!string.IsNullOrWhiteSpace(message))
						{
							// A constraint whose column is absent from the table keeps its message
							// on the row; otherwise the message moves to that column and the row
							// error is cleared.
							DataColumn column = table.Columns[constraint.ColumnName];
							if (column == null)
							{
								row.RowError = message;
							}
							else
							{
								row.SetColumnError(column, message);
								row.RowError = string.Empty;
							}

							extendedRowError.Message = message;
							extendedRowError.Reference = constraint.ConstraintName;

							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Assigned once in the constructor; it supplies authorization, language, formatting,
		/// glossary terms and services to the reporting, layout and error-message code.
		/// </summary>
		[NotNull]
		private readonly IDataService _relatedDataService;

		[PublicAPI]
		public DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, [CanBeNull] FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
		{
			if (filterCriteria == null)
			{
				return base.Get(transaction, primaryTable, relatedTables, keys);
			}

			FilterConfigurationDataSet.FilterRow filterRow = filterCriteria.Filter.FindByFilterID(filterId);
			if (filterRow == null)
			{
				return base.Get(transaction, primaryTable, relatedTables, keys);
			}

			var data = base.GetFilteredData(transaction, _relatedDataService, filterCriteria, filterId, keys);
			base.GetRelatedData(transaction, data, primaryTable, relatedTables);

			return data;
		}

		[PublicAPI]
		public string BuildAdHocQuery(ICommonDataService relatedDataService, FilterConfigurationDataSet filterCriteria, int filterId)
		{
			return base.BuildAdHocQuery(relatedDataService, filterCriteria, filterId);
		}

		public DataSet PrepareReports(DbTransaction transaction, [NotNull] DataSet reportInformation, [NotNull] DataSet context)
		{
			if (reportInformation == null)
			{
				throw new ArgumentNullException(nameof(reportInformation));
			}
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}
			if (_relatedDataService == null)
			{
				throw new InvalidOperationException("This Gateway object was not constructed with support for reports.");
			}

			// Serializes report preparation on each Gateway instance, because the delegates passed
			// below use this instance's state.
			lock (this)
			{
				return ReportDataManager.GetReportData(transaction, reportInformation, context, _relatedDataService, this, BuildFilterQuery, BuildAdHocQuery, RunAdHocQuery);
			}
		}

		#region Update Definition Task
		/// <summary>
		/// Processes at most one queued layout update per call. The return value is true when an
		/// item was dequeued, so a caller can loop until it returns false. The queue row is deleted
		/// only when processing succeeded; when processing reports failure, the row stays in the
		/// queue.
		/// </summary>
		public bool UpdateNextReportDefinition(DbTransaction transaction)
		{
			DataTable updateLayoutTable = new("Report_Definition_Update_Layout")
			{
				Locale = CultureInfo.InvariantCulture
			};
			using (IDbCommand cmd = CreateCommand())
			{
				cmd.CommandType = CommandType.StoredProcedure;
				// The procedure is expected to return the single pending row that it locked; any
				// other row count means there is nothing to process.
				cmd.CommandText = "dbo.up_Lock_Next_Pending_Report_Definition_Update";
				cmd.Connection = transaction.Connection;
				cmd.Transaction = transaction;

				using (IDataReader reader = cmd.ExecuteReader())
				{
					updateLayoutTable.Load(reader);
				}
			}

			DataRowCollection rows = updateLayoutTable.Rows;
			DataRow updateListRow = rows.Count == 1 ? rows[0] : null;
			bool shouldContinue = updateListRow != null;

			if (shouldContinue && TriggerRecordProcessedAndMayBeDeleted(transaction, updateListRow))
			{
				int updateListKey = (int)updateListRow["report_definition_update_list_KEY"];
				using (DbCommand deleteCmd = this.CreateCommand(CommandType.Text, "DELETE FROM dbo.Report_Definition_Update_List WHERE report_definition_update_list_KEY = @key", CreateParameter("key", updateListKey)))
				{
					deleteCmd.Connection = transaction.Connection;
					deleteCmd.Transaction = transaction;
					// A delete that affects anything other than one row is logged as a warning,
					// not thrown, so the transaction goes on.
					if (deleteCmd.ExecuteNonQuery() != 1)
					{
						TableModuleData.LoggedDataTableErrorAsWarning(updateLayoutTable, $"Gateway.UpdateNextReportDefinition() failed to delete record {updateListKey}.");
					}
				}
			}

			return shouldContinue;
		}

		/// <summary>
		/// The queue row targets either an invoice, when invoice_KEY is set, or a report
		/// definition. The entity is read through a cloned data service and its layouts are
		/// upgraded in memory. It is then read again through this transaction, and the change is
		/// saved only if the concurrency stamp (row_version for invoices, update_date_utc for
		/// definitions) still matches the first read. Returns false when the stamp changed or when
		/// the save logged errors, which keeps the queue row for a later attempt.
		/// </summary>
		private bool TriggerRecordProcessedAndMayBeDeleted(DbTransaction transaction, DataRow updateListRow)
		{
			object reportDefinitionKey = updateListRow["report_definition_KEY"];
			object invoiceKey = updateListRow["invoice_KEY"];
			bool isForInvoice = invoiceKey != DBNull.Value;
			IEntity entity = isForInvoice ? InvoiceEntity.Instance : ReportDefinitionEntity.Instance;
			string entityTableName = entity.TableName;
			object entityKeyValue = isForInvoice ? invoiceKey : reportDefinitionKey;
			string entityKeyColumn = isForInvoice ? "invoice_KEY" : "report_definition_KEY";
			string entityStampColumn = isForInvoice ? "row_version" : "update_date_utc";

			IDataService reportDataService = _relatedDataService.Clone();

			DataSet dataSetEArlier = reportDataService.Get(entityTableName, null, NameValuePair.Build(entityKeyColumn, entityKeyValue));
			DataRow entityRowEarlier = GetEntityRow(dataSetEArlier, entityTableName);
			DataSet dataSetToSet = null;
			DataRowCollection layoutRows = null;
			bool layoutWasUpdated = false;
			if (entityRowEarlier != null)
			{
				// For invoices the layout rows come from the data composed by InvoiceFormat; for
				// report definitions they come from the fetched data set itself.
				dataSetToSet = isForInvoice ? new InvoiceFormat(entityRowEarlier).ComposedData : dataSetEArlier;
				layoutRows = dataSetToSet == null ? null : dataSetToSet.Tables["Report_Definition"].Rows;
				if (layoutRows != null)
				{
					foreach (DataRow layoutRow in layoutRows)
					{
						//NB: the invoice CustomReportLayout DataRow is its own parent report-def.
						object layoutAncestor = isForInvoice ? DBNull.Value : layoutRow["parent__report_definition_KEY"];
						if (layoutAncestor != DBNull.Value)
						{
							DataRow layoutAncestorRow = GetEntityRow(reportDataService.Get(entityTableName, null, NameValuePair.Build(entityKeyColumn, layoutAncestor)), entityTableName);
							if (layoutAncestorRow == null)
							{
								// A parent that cannot be loaded stops the loop, leaving the
								// remaining layout rows unprocessed. Updates already made to
								// earlier rows still count.
								break;
							}
							// GetUpdatedLayoutAndSaveInRow reads the parent row from this extended
							// property of the data set.
							dataSetToSet.ExtendedProperties["GetUpdatedLayoutAndSaveInRow_ParentRow"] = layoutAncestorRow;
						}

						if (ReportDefinition.GetUpdatedLayoutAndSaveInRow(layoutRow, _relatedDataService))
						{
							layoutWasUpdated = true;
						}
					}
				}
			}
			if (layoutWasUpdated)
			{
				DataSet dataFromFile = Get(transaction, entityTableName, null, NameValuePair.Build(entityKeyColumn, entityKeyValue));
				DataRow entityRowFromFile = GetEntityRow(dataFromFile, entityTableName);
				// A stamp that differs from the first read means another writer changed the record
				// meanwhile, so the upgraded layout is discarded.
				if (!EntityStampsAreEqual(entityRowEarlier, entityRowFromFile, entityStampColumn))
				{
					return false;
				}

				if (isForInvoice)
				{
					InvoiceFormat.SaveToInvoice(entityRowFromFile, dataSetToSet);
				}
				else
				{
					// Only the first layout row is copied back for a report definition.
					object layoutData = layoutRows[0]["custom_report_layout"];
					entityRowFromFile["custom_report_layout"] = layoutData;
				}
				Update(transaction, entity, entityRowFromFile);
				// Update's error adjustment leaves any failure on the row, and the log call
				// reports whether one occurred.
				if (TableModuleData.LoggedDataSetErrorAsWarning(dataFromFile, $"Gateway.TriggerRecordProcessedAndMayBeDeleted() failed to update record {entityKeyValue}."))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Yields the row only when the table exists and holds exactly one row; a null data set, a
		/// missing table, or zero or several rows give null.
		/// </summary>
		private static DataRow GetEntityRow(DataSet entityData, string entityTableName)
		{
			DataTable table = entityData == null ? null : entityData.Tables[entityTableName];
			if (table != null && table.Rows.Count == 1)
			{
				return table.Rows[0];
			}
			return null;
		}

		private static bool EntityStampsAreEqual(DataRow entityRow1, DataRow entityRow2, string entityStampColumn)
		{
			object stamp1 = entityRow1[entityStampColumn];
			object stamp2 = entityRow2[entityStampColumn];
			return DataSetTools.ColumnValuesEqual(stamp1, stamp2);
		}
		#endregion Update Definition Task

		#region Database Creation
		/// <summary>
		/// Three paths create the database. On a managed instance it restores from the blob
		/// template. Otherwise it restores from the template file next to master when that file
		/// holds a backup with the matching product and version description. Failing both, it
		/// builds the schema and then backs it up as the next template when a location is known.
		/// </summary>
		public void CreateDatabase(string newCatalogName, string connectionString, string applicationName, bool isAzManagedInstance = false)
		{
			if (newCatalogName == null)
			{
				throw new ArgumentNullException(nameof(newCatalogName));
			}

			// The server-level connection is non-pooled and keeps its credentials, because the
			// same connection issues USE, RESTORE and BACKUP statements against the new catalog.
			var serverConnectionStringBuilder = new SqlConnectionStringBuilder(ServerConnectionString) { AsynchronousProcessing = true, Pooling = false, PersistSecurityInfo = true };
			string backupFilePath = null;
			// A template qualifies only when its backup description equals this exact
			// product-and-version text, so a template written under a different
			// CorrectDatabaseVersion is never restored.
			string desiredBackupDescription = StringFormatter.Format("{0} Database Template {1}", BrandManager.GetProductName(CultureInfo.InvariantCulture), CorrectDatabaseVersion);
			using (var cxn = new SqlConnection(serverConnectionStringBuilder.ToString()))
			{
				cxn.Open();
				// Setting UseTemplateForCreateDatabase to false skips restoring and leaves
				// backupFilePath null, so on a regular server no template is saved after the
				// build.
				if (AppConfigFile.GetKeyData("UseTemplateForCreateDatabase", true))
				{
					SqlCommand cmd = cxn.CreateCommand();
					// The first data file of master gives the server's data folder, where the
					// template file is placed.
					cmd.CommandText = "SELECT physical_name FROM master.sys.database_files WHERE type = 0 ORDER BY file_id;";
					cmd.CommandType = CommandType.Text;
					string masterFullFileName = cmd.ExecuteScalar() as string;

					if (!string.IsNullOrWhiteSpace(masterFullFileName))
					{
						string dataPath = Path.GetDirectoryName(masterFullFileName.Trim());
						if (dataPath != null)
						{
							backupFilePath = Path.Combine(dataPath, "PracticeCSDatabase.template");
							if (isAzManagedInstance)
							{
                                // Database backup is in AzBlob file- restore it
                                try
                                {
									RestoreDatabaseFromAzBlob(newCatalogName, cxn);
									StampBrand(newCatalogName, cxn, BrandManager.BrandId);
									SetDatabaseEncryption(newCatalogName, cxn, true);
									return;
								}
								catch (DatabaseUpdateCanceledException dbu)
								{ 
									Log.Logger.Error(dbu.Message);
								}
							}
							else
							{
								// database backup is a file and read from SQL
								BackupEntry backupEntry = GetDatabaseBackupEntries(backupFilePath).FirstOrDefault(e => e.BackupDescription == desiredBackupDescription);
								if (backupEntry != null)
                                {
									RestoreDatabase(backupFilePath, newCatalogName, backupEntry.Position);
									StampBrand(newCatalogName, cxn, BrandManager.BrandId);
									return;
								}
							}
						}
					}
				}

				string dataPath1 = ServerDefaultDataPath(cxn);
				string logPath = ServerDefaultLogPath(cxn);

				try
				{
					DatabaseUpdateHelper.CreateDatabase(newCatalogName, cxn, dataPath1, logPath, _relatedDataService.Services.GetInstance<ILanguageProvider>(), _relatedDataService.GetFormatProvider(), isAzManagedInstance);
					StampBrand(newCatalogName, cxn, BrandManager.BrandId);

					// Runs before the backup, so on a managed instance the template is written
					// while database encryption is off; on other servers this call does nothing.
					DisableAndDropEncryption(newCatalogName, cxn, isAzManagedInstance);

					if (isAzManagedInstance || !string.IsNullOrEmpty(backupFilePath))
					{
						BackupDatabase(newCatalogName, desiredBackupDescription, backupFilePath, cxn, isAzManagedInstance);
					}

					if (isAzManagedInstance)
					{
						// Backup on AzBlob is not immediate - check until its ready
						CheckLogBackupStatus(newCatalogName, cxn, isAzManagedInstance);

						SetDatabaseEncryption(newCatalogName, cxn, true);
					}
				}
				catch (DatabaseUpdateCanceledException ex)
				{
					// Cancellations raised during the build or backup reach callers as an
					// administration exception that keeps the original as its inner exception.
					throw new DataServiceAdministrationException(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Brackets a name for T-SQL and doubles any closing bracket, so "my]db" becomes
		/// "[my]]db]".
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Any failure is rethrown as DatabaseUpdateCanceledException, naming the database, the
		/// intended state and the original message.
		/// </summary>
		private void SetDatabaseEncryption(string newCatalogName, SqlConnection connection, bool enableEncryption)
        {
			try
			{
				string commandText = "ALTER DATABASE {0} SET ENCRYPTION {1}";
				using var command = new SqlCommand() { CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds, Connection = connection, CommandType = CommandType.Text };
				command.CommandText = StringFormatter.Format(commandText, QuoteIdentifier(newCatalogName), enableEncryption ? "ON" : "OFF");
				command.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				throw new DatabaseUpdateCanceledException(string.Format("Set Database encryption to {0} on {1} failed : {2}", enableEncryption, newCatalogName, ex.Message));
			}
		}

		/// <summary>
		/// The loop polls every three seconds until msdb records a log backup of this database
		/// finished after its creation, bounded only by the command timeout. A failure or timeout
		/// is logged and creation goes on.
		/// </summary>
		private void CheckLogBackupStatus(string newCatalogName, SqlConnection connection, bool isAzManagedInstance)
        {
			string commandText = @"WHILE (NOT EXISTS(SELECT TOP (1) 
										bs.backup_finish_date 
										FROM msdb.dbo.backupset AS bs WITH (NOLOCK)
										JOIN sys.databases sd WITH (NOLOCK) ON bs.database_name = sd.name
										WHERE bs.database_name = '{0}' 
										AND bs.backup_finish_date > sd.create_date
										AND bs.[type] = 'L' 
										ORDER BY bs.backup_finish_date DESC))
										BEGIN
											WAITFOR DELAY '00:00:03'
										END;";
			if (isAzManagedInstance)
			{
				try
				{
					using var command = new SqlCommand() { CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds, Connection = connection, CommandType = CommandType.Text };
					// Single quotes are doubled for the string literal, so a name such as O'Brien
					// becomes O''Brien.
					command.CommandText = StringFormatter.Format(commandText, newCatalogName.Replace("'", "''"));
					command.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					// no need to throw - wait is not required to complete the creation process -just log it.
					Log.Logger.Error(ex.Message);
				}
			}
		}

		/// <summary>
		/// Resolves the template location by combining the configured storage URL, the container
		/// name (default "dbbackup/") and the template file name. Relative Uri resolution replaces
		/// the last segment of a base that does not end in '/', so the base URL and the container
		/// name need trailing slashes to keep every segment. A missing URL setting raises
		/// ConfigurationException.
		/// </summary>
		private string GetAzBackupFilePath(){
			string blobStorageUrl = AppConfigFile.GetKeyData("AzBlobStorageURL", string.Empty);
			if (string.IsNullOrEmpty(blobStorageUrl))
				throw new ConfigurationException("AzBlobStorageURL is null or empty or doesn't exists");

			string blobContainerName = AppConfigFile.GetKeyData("AzDatabaseTemplateBlobContainer", "dbbackup/");

			string azDatabaseTemplateName = "PracticeCSDatabase.template"; // backup name in the 'dbbackup' blob container

			Uri blobUri = new(blobStorageUrl);
			if(!(blobUri is Uri))
				throw new ConfigurationException("AzBlobStorageURL doesn't have a valid url");

			Uri baseUri = new(blobUri, blobContainerName);
			Uri keyUri = new(baseUri, azDatabaseTemplateName);
			return keyUri.ToString();
		}

		/// <summary>
		/// On a managed instance this turns encryption off, drops the database encryption key, and
		/// then waits one second at a time until the key no longer reports a state other than 1.
		/// Errors are logged, not thrown, so creation continues; on other servers nothing happens.
		/// </summary>
		private void DisableAndDropEncryption(string newCatalogName, SqlConnection connection, bool isAzManagedInstance)
		{
			string commandText = @"USE {0}; DROP DATABASE ENCRYPTION KEY;";
			string commandTextToCheckStatusAfterDropped = @"WHILE(EXISTS(SELECT * FROM sys.dm_database_encryption_keys WHERE database_id = DB_ID('{0}') AND encryption_state <> 1))
																	BEGIN
																		WAITFOR delay '00:00:01'
																	END";

			if (isAzManagedInstance)			
			{
                try
                {
					// first disable encryption
					SetDatabaseEncryption(newCatalogName, connection, false);

					// then drop the encryption key
                    using var command = new SqlCommand() { CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds, Connection = connection, CommandType = CommandType.Text };
                    command.CommandText = StringFormatter.Format(commandText, QuoteIdentifier(newCatalogName)); //drop encryption command
                    command.ExecuteNonQuery();
                    command.CommandText = StringFormatter.Format(commandTextToCheckStatusAfterDropped, newCatalogName.Replace("'", "''")); // check status
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(ex.Message);
                }
            }
        }

		/// <summary>
		/// A managed instance backs up to blob storage with overwrite on. Any other server backs up
		/// to backupFilePath through a SqlServerAccessProvider on the server connection, which
		/// requires a non-empty path.
		/// </summary>
		private void BackupDatabase(string newCatalogName, string desiredBackupDescription, 
			string backupFilePath, SqlConnection connection, bool isAzManagedInstance)
        {
			if (string.IsNullOrEmpty(newCatalogName))
			{
				throw new ArgumentNullException("newCatalogName:" + newCatalogName + " not defined");
			}

			if (isAzManagedInstance)	
			{	
				// backup database to blob storage - dbbackup/PracticeCSDatabase.template	
				BackupDatabaseToAzBlob(newCatalogName, connection, true);	
			}	
			else	
			{
				if (string.IsNullOrEmpty(backupFilePath))
				{
					throw new ArgumentNullException("backupFilePath:" + backupFilePath + " not defined");
				}

				var sqlServerAccessProvider = new SqlServerAccessProvider(ServerConnectionString);
				sqlServerAccessProvider.BackupDatabase(newCatalogName, desiredBackupDescription, backupFilePath, false);
			}
		}

		private void BackupDatabaseToAzBlob(string newCatalogName, SqlConnection connection, bool overwrite = false)
        {
			string azBackupFilePath = GetAzBackupFilePath();

			try
			{
				if (!string.IsNullOrEmpty(azBackupFilePath))
				{
					// FORMAT is added only when overwriting, so the blob is written afresh.
					// COPY_ONLY is always present, keeping this backup outside the database's
					// regular backup chain.
					string formatOp = overwrite ? ", FORMAT" : string.Empty;
					string backupCommandText = @"BACKUP DATABASE {0} TO URL = '{1}'
													WITH COPY_ONLY {2};";
					using var command = new SqlCommand() { CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds, Connection = connection, CommandType = CommandType.Text };
					command.CommandText = StringFormatter.Format(backupCommandText, QuoteIdentifier(newCatalogName), azBackupFilePath.Replace("'", "''"), formatOp);
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw new DatabaseUpdateCanceledException("Backup Database to blob file(" + azBackupFilePath + ") from Azure SQL Managed Instance(" + newCatalogName + ") failed : " + ex.Message);
			}
		}

		/// <summary>
		/// With verifyOnly the statement becomes RESTORE VERIFYONLY, which checks the backup
		/// without restoring it. Only an error whose message contains the file-not-found text is
		/// rethrown, as DatabaseUpdateCanceledException, which CreateDatabase catches before
		/// falling back to building the schema; every other error ends here and the method returns
		/// normally.
		/// </summary>
		private void RestoreDatabaseFromAzBlob(string newCatalogName, SqlConnection connection, bool verifyOnly = false)
        {
			string azBackupFilePath = GetAzBackupFilePath();

			try
			{
				// for verifyOnly replace database name with verifyonly in t-sql
				if (!string.IsNullOrEmpty(azBackupFilePath))
				{
					string verifyOp = verifyOnly ? " VERIFYONLY " : " DATABASE " + QuoteIdentifier(newCatalogName) + " ";
					string restoreCommandText = @"RESTORE {0} FROM URL = '{1}'";
					using var command = new SqlCommand() { CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds, Connection = connection, CommandType = CommandType.Text };
					command.CommandText = StringFormatter.Format(restoreCommandText, verifyOp, azBackupFilePath.Replace("'", "''"));
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				if(ex.Message.Contains("The system cannot find the file specified"))
				{ 
					throw new DatabaseUpdateCanceledException("Restore blob file(" + azBackupFilePath + ") to Azure SQL Managed Instance failed : " + ex.Message);
				}
            }
        }

		/// <summary>
		/// Upserts the BrandId row of Database_Property inside the target catalog. A null brand ID
		/// is stored as an empty string, and quotes in it are doubled for the literal.
		/// </summary>
		private static void StampBrand(string newCatalogName, SqlConnection connection, string brandId)
		{
			using (var command = new SqlCommand() { CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds, Connection = connection, CommandType = CommandType.Text })
			{

				command.CommandText =
					StringFormatter.Format(@"
						USE {0}
						IF EXISTS(SELECT * FROM dbo.Database_Property WHERE property_name = 'BrandId')
							UPDATE dbo.Database_Property SET property_value = '{1}' WHERE property_name = 'BrandId'
						ELSE
							INSERT INTO dbo.Database_Property(property_name, property_value) SELECT 'BrandId', '{1}'
						", QuoteIdentifier(newCatalogName), (brandId ?? string.Empty).Replace("'", "''"))
					;
				command.ExecuteNonQuery();
			}
		}
		#endregion

		#region Schema Command preparation (Update, Insert, Delete)
		/// <summary>
		/// All three commands share the caller's transaction and connection. Entities that cannot
		/// persist get commands naming procedures for the refused operation, so a delete, insert or
		/// update of such a row fails with that name in its error. With ContinueUpdateOnError off,
		/// the first failing row stops the update and raises the exception.
		/// </summary>
		private DbDataAdapter CreateAdapter(DbTransaction transaction, IEntity entity)
		{
			if (transaction == null)
			{
				throw new ArgumentNullException(nameof(transaction));
			}
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			DbCommand delCmd = transaction.Connection.CreateCommand();
			DbCommand insCmd = transaction.Connection.CreateCommand();
			DbCommand updCmd = transaction.Connection.CreateCommand();
			delCmd.Transaction = transaction;
			insCmd.Transaction = transaction;
			updCmd.Transaction = transaction;
			if (CanPersistChanges(entity))
			{
				PrepareDeleteCommand(entity, delCmd);
				PrepareInsertCommand(entity, insCmd);
				PrepareUpdateCommand(entity, updCmd);
			}
			else
			{
				delCmd.CommandText = StringFormatter.Format("Invalid_operation__{0}_records_cannot_be_deleted", entity.TableName);
				delCmd.CommandType = CommandType.StoredProcedure;
				insCmd.CommandText = StringFormatter.Format("Invalid_operation__{0}_records_cannot_be_inserted", entity.TableName);
				insCmd.CommandType = CommandType.StoredProcedure;
				updCmd.CommandText = StringFormatter.Format("Invalid_operation__{0}_records_cannot_be_updated", entity.TableName);
				updCmd.CommandType = CommandType.StoredProcedure;
			}

			DbDataAdapter adapter = CreateAdapter();
			adapter.ContinueUpdateOnError = false;
			adapter.DeleteCommand = delCmd;
			adapter.InsertCommand = insCmd;
			adapter.UpdateCommand = updCmd;

			return adapter;
		}

		/// <summary>
		/// A delete procedure registered in the metadata takes precedence; otherwise the base class
		/// generates a DELETE keyed on the primary key columns.
		/// </summary>
		public void PrepareDeleteCommand(IEntity entity, DbCommand cmd)
		{
			if (SchemaMetadata.GetDeleteSprocInfo(entity.TableName) != null)
			{
				PrepareCommand(entity, cmd, "del");
			}
			else
			{
				PrepareDeleteCommand(cmd, entity, ColumnsForWriteSelection(entity));
			}
		}

		public void PrepareInsertCommand(IEntity entity, DbCommand cmd)
		{
			if (SchemaMetadata.GetInsertSprocInfo(entity.TableName) != null)
			{
				PrepareCommand(entity, cmd, "ins");
			}
			else
			{
				// Without an insert procedure, the base class generates an INSERT over the columns
				// chosen by ColumnsForWrite.
				PrepareInsertCommand(cmd, entity, ColumnsForWrite(entity, StaffKey));
			}
		}

		public void PrepareUpdateCommand(IEntity entity, DbCommand cmd)
		{
			if (SchemaMetadata.GetUpdateSprocInfo(entity.TableName) != null)
			{
				PrepareCommand(entity, cmd, "upd");
			}
			else
			{
				// A generated UPDATE is keyed on the primary key columns and writes every
				// ColumnsForWrite column except create__changeset_KEY, so the creating change set
				// is never overwritten.
				PrepareUpdateCommand(cmd, entity, ColumnsForWriteSelection(entity), ColumnsForWrite(entity, StaffKey).Where(pair => pair.Key != "create__changeset_KEY"));
			}
		}

		/// <summary>
		/// An explicit PrimaryKeyName yields a one-column key; otherwise the first key column set
		/// in the table descriptor is used, which supports composite keys. An empty result throws
		/// InvalidOperationException.
		/// </summary>
		private List<string> GetPrimaryKeys(IEntity entity)
		{
			List<string> pkeys = new List<string>();
			if (String.IsNullOrEmpty(entity.PrimaryKeyName))
			{
				// If we don't have any explicitly set primary key name then gather any embedded key information and construct the appropriate parameter list
				var tableDesc = SchemaMetadata.GetTableDescriptor(entity.TableName);
				pkeys.AddRange(tableDesc.Keys[0]);
			}
			else
			{
				pkeys.Add(entity.PrimaryKeyName);
			}
			if (pkeys.Count <= 0)
			{
				throw new InvalidOperationException(StringFormatter.Format("Table {0} has no primary key.", entity.TableName));
			}
			return pkeys;
		}

		private IEnumerable<string> ColumnsForWriteSelection(IEntity entity)
		{
			return GetPrimaryKeys(entity);
		}

		/// <summary>
		/// Keeps persisted columns only and never writes update_date, update_date_utc, create_date,
		/// create_date_utc or row_version. update__staff_KEY carries the staff key as a fixed
		/// value, and every other column has a null value, meaning it is bound to the row. Example:
		/// with override null and columns client_KEY (key), name, update__staff_KEY and
		/// row_version, the result is (name, null) and (update__staff_KEY, staffKey).
		/// </summary>
		private IEnumerable<KeyValuePair<string, object>> ColumnsForWrite(IEntity entity, int staffKey)
		{
			List<string> pkeys = GetPrimaryKeys(entity);

			List<KeyValuePair<string, object>> colNames = new List<KeyValuePair<string, object>>();
			foreach (var descriptorInfo in entity.ColumnDescriptors)
			{
				// Only add non-virtual columns
				if (descriptorInfo.Persisted)
				{
					// Check to see if this is a primary key
					var columnName = descriptorInfo.ColumnName;
					if (pkeys.Contains(columnName))
					{
						// Primary keys are only written when the auto-number override is explicitly turned off
						if (entity.PrimaryKeyAutoNumberOverride == false)
						{
							colNames.Add(new KeyValuePair<string, object>(columnName, null));
						}
					}
					else if (columnName == "update__staff_KEY")
					{
						colNames.Add(new KeyValuePair<string, object>(columnName, staffKey));
					}
					else if (columnName != "update_date" && columnName != "update_date_utc"
						&& columnName != "create_date" && columnName != "create_date_utc"
						&& columnName != "row_version")
					{
						// Add all other persisted columns
						colNames.Add(new KeyValuePair<string, object>(columnName, null));
					}
				}
			}
			return colNames;
		}

		/// <summary>
		/// Resets the command to call the table's write procedure, for example "dp_Client_upd", and
		/// rebuilds its parameters. FirstReturnedRecord tells the adapter to copy the first row
		/// returned by the procedure back into the DataRow, so values set by the server, such as
		/// new keys and stamps, reach the client.
		/// </summary>
		protected virtual void PrepareCommand(IEntity entity, DbCommand command, string suffix)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			if (suffix == null)
			{
				throw new ArgumentNullException(nameof(suffix));
			}

			int staffKey = StaffKey;

			DbParameterCollection parameters = command.Parameters;

			command.CommandText = MakeWriteStoredProcedureName(entity.TableName, suffix);
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();

			PrepareCommandParameters(entity, parameters, staffKey, suffix);
		}

		protected static string MakeWriteStoredProcedureName(string tableName, string operation)
		{
			return StringFormatter.Format("dp_{0}_{1}", tableName, operation);
		}

		/// <summary>
		/// Only the suffixes del, ins and upd are accepted. A column produces at most one
		/// parameter.
		/// </summary>
		protected void PrepareCommandParameters(IEntity entity, DbParameterCollection parameters,
			int updateStaffKey, string commandSuffix)
		{
			if (commandSuffix != "del" && commandSuffix != "ins" && commandSuffix != "upd")
			{
				throw new ArgumentException(StringFormatter.Format("commandSuffix '{0}' unrecognized", commandSuffix));
			}

			bool isDelete = commandSuffix == "del";
			bool isInsert = commandSuffix == "ins";
			bool isUpdate = commandSuffix == "upd";
			foreach (DataColumnDescriptor descriptorInfo in entity.ColumnDescriptors)
			{
				DbParameter cmdParm = PrepareCommandParameterWithSingleColumnDescriptor(descriptorInfo, isDelete, isInsert, isUpdate, entity, updateStaffKey);
				if (cmdParm != null)
				{
					parameters.Add(cmdParm);
				}
			}

			// When a row_version parameter exists it is the only concurrency stamp sent, so any
			// update_date or update_date_utc parameter is removed. The same rule applies to the
			// Original-version parameters, which appear here under the @old$_ prefix.
			if (parameters.Contains("@row_version") && parameters.Contains("@update_date"))
				parameters.Remove(parameters["@update_date"]);

			if (parameters.Contains("@row_version") && parameters.Contains("@update_date_utc"))
				parameters.Remove(parameters["@update_date_utc"]);

			if (parameters.Contains("@old$_row_version") && parameters.Contains("@old$_update_date"))
				parameters.Remove(parameters["@old$_update_date"]);

			if (parameters.Contains("@old$_row_version") && parameters.Contains("@old$_update_date_utc"))
				parameters.Remove(parameters["@old$_update_date_utc"]);
		}

		/// <summary>
		/// Column rules: the primary key sends its Original value on delete and update, and on
		/// insert only when CreateInsertPrimaryKeyParameter allows it. update_date columns and
		/// timestamp columns send Original values on delete and update. create_date columns are
		/// never sent. update__staff_KEY always carries the staff key. Any other persisted column
		/// sends its Current value on insert and update. Non-persisted columns get no parameter.
		/// </summary>
		private DbParameter PrepareCommandParameterWithSingleColumnDescriptor(DataColumnDescriptor descriptor, bool isDelete,
			bool isInsert, bool isUpdate, IEntity entity, int updateStaffKey)
		{
			DbParameter cmdParm = null;

			if (descriptor.Persisted)
			{
				// Only the named PrimaryKeyName gets key handling here; columns of a composite key
				// from the table descriptor fall through to the later branches.
				if (descriptor.ColumnName == entity.PrimaryKeyName)
				{
					if (isDelete | isUpdate)
					{
						cmdParm = CreateParameter(descriptor, DataRowVersion.Original);
					}
					else
					{
						// We only need this property when inserting data.
						cmdParm = CreateInsertPrimaryKeyParameter(descriptor, entity);
					}
				}
				else if (descriptor.ColumnName == "update_date" || descriptor.ColumnName == "update_date_utc")
				{
					if (isDelete | isUpdate)
					{
						cmdParm = CreateParameter(descriptor, DataRowVersion.Original);
					}
				}
				else if (descriptor.ColumnName == "create_date" || descriptor.ColumnName == "create_date_utc")
				{
					// Ignore these columns
				}
				else if (descriptor.DataType == SqlDbType.Timestamp)
				{
					if (isDelete | isUpdate)
					{
						cmdParm = CreateParameter(descriptor, DataRowVersion.Original);
					}
				}
				else if (descriptor.ColumnName == "update__staff_KEY")
				{
					cmdParm = CreateParameter(descriptor, DataRowVersion.Current);
					// Clearing SourceColumn stops the adapter from binding this parameter to the
					// row, so the assigned staff key is what gets sent.
					cmdParm.SourceColumn = "";
					cmdParm.Value = updateStaffKey;
				}
				else if (isInsert | isUpdate)
				{
					cmdParm = CreateParameter(descriptor, DataRowVersion.Current);
				}
			}

			return cmdParm;
		}
		#endregion

		#region Script-creation logic

		/// <summary>
		/// Adds two variables to every script: batch_date, bound to an expression that reads the
		/// server date-time, and batch_staff_id, bound to the current staff key.
		/// </summary>
		public override DataAccessScript CreateScript()
		{
			DataAccessScript script = base.CreateScript();

			script.DefineVariable(_batchDate, (Expression)SingleList.Make(Symbols.GetServerDateTime));
			script.DefineVariable(_batchStaffId, StaffKey);

			return script;
		}

		private static readonly Symbol _batchDate = Symbol.Intern("batch_date");
		private static readonly Symbol _batchStaffId = Symbol.Intern("batch_staff_id");

		/// <summary>
		/// The symbols are matched by reference, as both come from Symbol.Intern. Both report
		/// non-null scalar types, and every other name goes to the base class.
		/// </summary>
		public override ICommonType GetValueBindingType(Symbol name)
		{
			if (ReferenceEquals(_batchDate, name)) return new CommonScalarType(typeof(DateTime), null, null, true);
			if (ReferenceEquals(_batchStaffId, name)) return new CommonScalarType(StaffKey.GetType(), null, null, true);

			return base.GetValueBindingType(name);
		}

		/// <summary>
		/// Business entities from the factory take precedence over entities the base class would
		/// resolve.
		/// </summary>
		public override bool TryGetEntity(string name, out IEntity entity)
		{
			if (EntityFactory.Instance.TryCreateBusinessEntity(name, out entity))
			{
				return true;
			}
			return base.TryGetEntity(name, out entity);
		}
		#endregion

		/// <summary>
		/// Create an insert primary key parameter for this SQL command
		/// </summary>
		/// <param name="descriptor">Descriptor information about the primary key's database column</param>
		/// <param name="entity">The entity with the primary key we are working with</param>
		/// <returns>a Command parameter</returns>
		protected virtual DbParameter CreateInsertPrimaryKeyParameter(DataColumnDescriptor descriptor, IEntity entity)
		{
			// null or true means the key is generated by the database, so no parameter is sent;
			// only an explicit false sends the row's current key value.
			if (entity.PrimaryKeyAutoNumberOverride.HasValue)
			{
				if (!entity.PrimaryKeyAutoNumberOverride.Value)
				{
					return CreateParameter(descriptor, DataRowVersion.Current);
				}
			}

			// Primary key is auto-generated
			return null;
		}

		/// <summary>
		/// Determines whether we are allowed to persist (i.e. Delete, Insert, Update) the data in a given data entity.
		/// </summary>
		/// <param name="entity">The entity we are checking to determine if it's capable of being persisted</param>
		/// <returns>True if the entity can be persisted, otherwise false</returns>
		protected virtual bool CanPersistChanges(IEntity entity)
		{
			// Overridable so derived gateways can refuse writes for particular entities, which
			// makes CreateAdapter install the failing command names.
			return entity.PersistChanges;
		}

		/// <summary>
		/// Makes sure the database itself is on the same version as the current engine
		/// </summary>
		/// <param name="connectionString">the database connection string</param>
		/// <returns>True of the versions match; else false</returns>
		public static bool IsDatabaseCorrectVersion(string connectionString)
		{
			string actualDatabaseVersion;
			using (DbConnection cxn = new SqlConnection(connectionString))
			{
				cxn.Open();

				using (var cmd = cxn.CreateCommand())
				{
					cmd.CommandTimeout = AppConfigFile.SqlCommandTimeoutSeconds;

					cmd.CommandText = "select property_value from dbo.Database_Property where property_name = 'TelveTro Practice Database Version'";
					cmd.Connection = cxn;
					actualDatabaseVersion = (string)cmd.ExecuteScalar();
				}
			}

			return !String.IsNullOrEmpty(actualDatabaseVersion) && actualDatabaseVersion == CorrectDatabaseVersion;
		}

		/// <summary>
		/// Updates the database schema to the current version.
		/// </summary>
		public static bool UpdateDatabase(string connectionString, string userName, ILanguageProvider languageProvider, IFormatProvider formatProvider)
		{
			// Delegates to DatabaseUpdateHelper on a non-pooled connection string with
			// asynchronous processing enabled.
			return DatabaseUpdateHelper.Update(new SqlConnectionStringBuilder(connectionString) { AsynchronousProcessing = true, Pooling = false }, userName, languageProvider, formatProvider);
		}

		/// <summary>
		/// Looks like "Violation of UNIQUE KEY constraint 'UK_Ledger_Entry__Descriptive$Client_KEY$Description'. Cannot insert duplicate key in object 'dbo.Ledger_Entry'. The duplicate key value is (110000017, Sample Entry (voided)).  The statement has been terminated"
		/// </summary>
		private static readonly Regex _duplicateKeyExpression = new Regex(@"['\""](?<Type>PK|UK)_(?<Table>[^'\""]*?)[$](?<Columns>[^'\""]*)['\""]");

		/// <summary>
		/// Looks like "The INSERT statement conflicted with the FOREIGN KEY constraint "FK_Ledger_Entry__Client_KEY_Client". The conflict occurred in database "SampleDb", table "dbo.Client", column 'client_KEY'"
		///   or   "'FK_Activity_Rate_Profile_Staff_Rate_Rate_Profile_KEY_Rate_Profile'. The conflict occurred in database "SampleDb", table "dbo.Rate_Profile", column 'rate_profile_KEY'"
		/// </summary>
		private static readonly Regex _invalidKeyExpression = new Regex(@".*[""\']FK_(?<ChildTable>.*?)__(?<ParentTable>.*?)(__(?<ChildColumn>.*?))??[""\'].*[""\'](?<Database>.*)[""\'].*[""\'](?<ForeignTable>.*)[""\'](.*[""\'](?<ForeignColumn>.*)[""\'])?.");

		/// <summary>
		/// Looks like "The UPDATE or INSERT statement conflicted with the CHECK constraint "CK_Account__Staff$whitespace". The conflict occurred in database "SampleDb", table "dbo.Account__Staff", column 'account__staff_name'."
		/// </summary>
		private static readonly Regex _whitespaceCheckExpression = new Regex(@".*[""\']CK_(?<Table>.*?)__(?<Column>.*?)[\$]whitespace[""\'].*[""\'](?<Database>.*)[""\'].*[""\'](?<Table2>.*)[""\'](.*[""\'](?<Column2>.*)[""\'])?.");

		/// <summary>
		/// Looks like "The UPDATE or INSERT statement conflicted with the CHECK constraint 'CK_Client_Unit__Type$EnumValueValid'. The conflict occurred in database 'SampleDb', table 'dbo.Client_Unit', column 'client_unit_type'."
		/// </summary>
		private static readonly Regex _enumValueValidCheckExpression = new Regex(@".*[""\']CK_(?<Table>.*?)__(?<Column>.*?)[\$]EnumValueValid[""\'].*[""\'](?<Database>.*)[""\'].*[""\'](?<Table2>.*)[""\'](.*[""\'](?<Column2>.*)[""\'])?.");

		/// <summary>
		/// list of the Validation check constrains
		/// </summary>
		private static readonly Lazy<IList<CheckConstraint>> _checkConstraints = new Lazy<IList<CheckConstraint>>
				(
					() => CheckConstraints.All()
						.OrderByDescending(c => c.ConstraintName.Length)
						.ThenBy(c => c.ConstraintName)
						.ToList()
				);

		/// <summary>
		/// Resolves the validation error message for a violated check constraint.
		/// </summary>
		private static readonly Lazy<CheckConstraintErrorResolver> _checkConstraintErrorResolver = new Lazy<CheckConstraintErrorResolver>(() => new CheckConstraintErrorResolver());

		#region inner classes
		/// <summary>
		/// Holds one flagged column for AdjustContraintViolation: its name, its candidate message
		/// and the key that orders the columns when errors are applied.
		/// </summary>
		private class ColumnErrorInfo
		{
			internal string ColumnName;
			internal string ColumnError;
			internal int SortOrder;
		}
		#endregion
	}
}
