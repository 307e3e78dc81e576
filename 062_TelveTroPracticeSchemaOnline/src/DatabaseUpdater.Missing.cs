// Stand-in for the members of DatabaseUpdater whose partial file is not in the tree, written from their callers.
// Steps that rebuild schema objects run the embedded scripts and Constraints.xml rows, which the tree lacks too:
// at run time such a step stops at the missing resource, like every other script step.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace TelveTro.PracticeSchema.Online
{
	public partial class DatabaseUpdater
	{
		private const string ScriptedObjectPrefix = "TelveTro.PracticeSchema.Online.Scripts.";

		/// <summary>Report types the report-definition steps accept (the insert scripts take these numbers).</summary>
		private enum ReportType
		{
			Form = 1,
			Letter = 2
		}

		/// <summary>Product and report keys named by the 3011 report-definition steps.</summary>
		private static class ProductKey
		{
			public const int PracticeManagement = 1;
		}

		private static class ReportKey
		{
			public const int ScheduleItem = 13;
		}

		/// <summary>The row's text in the column, or the default when the column is missing or null.</summary>
		private static string CoalesceMissingOrNull(DataRow row, string columnName, string defaultValue)
		{
			if (!row.Table.Columns.Contains(columnName) || row.IsNull(columnName))
				return defaultValue;
			return Convert.ToString(row[columnName], CultureInfo.InvariantCulture);
		}

		/// <summary>Included column names trimmed, sorted by name and joined with ", ".</summary>
		private static string FormatAndSortIncludedColumnNames(string includedColumns)
		{
			return string.Join(", ", (includedColumns ?? string.Empty).Split(',').Select(c => c.Trim()).Where(c => c.Length > 0)
				.OrderBy(c => c, StringComparer.OrdinalIgnoreCase));
		}

		/// <summary>Scripted objects (functions, procedures, views, triggers) are the .sql resources under Scripts.</summary>
		private static bool ResourceIsScriptedObject(string resourceName)
		{
			return resourceName.StartsWith(ScriptedObjectPrefix, StringComparison.Ordinal)
				&& resourceName.EndsWith(".sql", StringComparison.OrdinalIgnoreCase);
		}

		private static int ExecuteTextNonQuery(SqlCommand command)
		{
			command.CommandType = CommandType.Text;
			return command.ExecuteNonQuery();
		}

		private static DataTable QueryTable(SqlCommand command, string sql)
		{
			var table = new DataTable { Locale = CultureInfo.InvariantCulture };
			command.CommandType = CommandType.Text;
			command.CommandText = sql;
			using (var adapter = new SqlDataAdapter(command))
				adapter.Fill(table);
			return table;
		}

		private int DropAllCheckConstraints(DataSet currentSchemaInfo)
		{
			return DropEach(currentSchemaInfo.Tables[CheckConstraintTableName].Rows.Cast<DataRow>(), true, row => string.Format(CultureInfo.InvariantCulture,
				"alter table [{0}].[{1}] drop constraint [{2}]", EscapeIdentifier(CoalesceMissingOrNull(row, "CONSTRAINT_SCHEMA", "dbo")), EscapeIdentifier(row["TABLE_NAME"]), EscapeIdentifier(row["CONSTRAINT_NAME"])));
		}

		private int DropAllFunctions(DataSet currentSchemaInfo) => DropAllRoutines(currentSchemaInfo, "FUNCTION");

		private int DropAllProcedures(DataSet currentSchemaInfo) => DropAllRoutines(currentSchemaInfo, "PROCEDURE");

		private int DropAllRoutines(DataSet currentSchemaInfo, string routineType)
		{
			var rows = currentSchemaInfo.Tables[RoutineTableName].Rows.Cast<DataRow>()
				.Where(row => string.Equals(CoalesceMissingOrNull(row, "ROUTINE_TYPE", string.Empty), routineType, StringComparison.OrdinalIgnoreCase));
			return DropEach(rows, true, row => string.Format(CultureInfo.InvariantCulture, "drop {0} [{1}].[{2}]",
				routineType.ToLowerInvariant(), EscapeIdentifier(CoalesceMissingOrNull(row, "ROUTINE_SCHEMA", "dbo")), EscapeIdentifier(row["ROUTINE_NAME"])));
		}

		private int DropEach(System.Collections.Generic.IEnumerable<DataRow> rows, bool advanceMeter, Func<DataRow, string> dropText)
		{
			int total = 0;
			using (SqlCommand command = CreateCommand())
			{
				command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
				foreach (DataRow row in rows.ToList())
				{
					IndicateProgress(advanceMeter, String.Empty);
					command.CommandText = dropText(row);
					ExecuteTextNonQuery(command);
					total = checked(total + 1);
				}
			}
			return total;
		}

		/// <summary>Adds the foreign keys of Constraints.xml (referenced columns default to the same names).</summary>
		private void AddAllForeignKeyConstraints(DataSet correctSchemaInfo)
		{
			using (SqlCommand command = CreateCommand())
			{
				command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
				foreach (DataRow row in correctSchemaInfo.Tables[ForeignKeyConstraintTableName].Rows)
				{
					IndicateProgress(true, OnlineStrings.DatabaseUpdater_AddingRelationships(_languageProvider.Language));
					string columns = CoalesceMissingOrNull(row, "CONSTRAINT_COLUMN_NAME", string.Empty);
					command.CommandText = string.Format(CultureInfo.InvariantCulture,
						"alter table [{0}].[{1}] with check add constraint [{2}] foreign key ({3}) references [{4}].[{5}] ({6})",
						EscapeIdentifier(CoalesceMissingOrNull(row, "CONSTRAINT_SCHEMA", "dbo")), EscapeIdentifier(row["CONSTRAINT_TABLE_NAME"]), EscapeIdentifier(row["CONSTRAINT_NAME"]),
						columns, EscapeIdentifier(CoalesceMissingOrNull(row, "UNIQUE_CONSTRAINT_SCHEMA", "dbo")), EscapeIdentifier(row["UNIQUE_CONSTRAINT_TABLE_NAME"]),
						CoalesceMissingOrNull(row, "UNIQUE_CONSTRAINT_COLUMN_NAME", columns));
					ExecuteTextNonQuery(command);
				}
			}
		}

		/// <summary>Adds every check constraint of CheckConstraints.All.</summary>
		private void AddAllCheckConstraints()
		{
			using (SqlCommand command = CreateCommand())
			{
				command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
				foreach (var constraint in CheckConstraints.All())
				{
					IndicateProgress(true, String.Empty);
					command.CommandText = string.Format(CultureInfo.InvariantCulture, "alter table [{0}].[{1}] with check add constraint [{2}] check ({3})",
						EscapeIdentifier(constraint.ConstraintSchema), EscapeIdentifier(constraint.TableName), EscapeIdentifier(constraint.ConstraintName), constraint.CheckClause);
					ExecuteTextNonQuery(command);
				}
			}
		}

		/// <summary>Runs every scripted object resource (functions, procedures, views, triggers).</summary>
		private void AddAllScriptedObjects()
		{
			using (SqlCommand command = CreateCommand())
			{
				command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
				foreach (string name in _assembly.GetManifestResourceNames().Where(ResourceIsScriptedObject).OrderBy(n => n, StringComparer.Ordinal))
				{
					IndicateProgress(true, OnlineStrings.DatabaseUpdater_AddingObjects(_languageProvider.Language));
					ExecuteBatch(command, name);
				}
			}
		}

		private void AddSimpleEnumViews(SqlCommand command) => ExecuteBatch(command, "Schema.AddSimpleEnumViews.sql");

		private void AddComplexEnumViews(SqlCommand command) => ExecuteBatch(command, "Schema.AddComplexEnumViews.sql");

		private void AddLastTableModificationTriggers(SqlCommand command)
		{
			command.CommandText = LastTableModificationTriggerCommandText;
			ExecuteTextNonQuery(command);
		}

		private void AddHistoryTriggers(SqlCommand command)
		{
			IndicateProgress(false, OnlineStrings.DatabaseUpdater_AddingHistorySupport(_languageProvider.Language));
			ExecuteBatch(command, "Schema.AddHistoryTriggers.sql");
		}
	}
}
