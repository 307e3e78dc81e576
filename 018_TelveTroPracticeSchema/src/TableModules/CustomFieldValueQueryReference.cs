/*
 * Builds a pivot query over the custom value table that turns one row per row key and custom field
 * into one column per custom field, and describes the resulting columns. The constructor picks the
 * visible fields and emits a MAX(CASE ...) select term per column plus the lookup joins and WHERE
 * filter. It stores the finished query as JoinExpression, which LeftJoinCustomFieldValues then
 * attaches to a caller's expression. Static helpers build and parse names of the form
 * custom_field_value_<key>. The other methods use Columns to caption, prune sort orders and loosen
 * result tables for editing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;

using JetBrains.Annotations;

using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.TableModules
{
	public class CustomFieldValueQueryReference
	{
		/// <summary>
		/// Every generated column name starts with this prefix; the key follows it, and any suffix
		/// such as _id follows the key after another underscore.
		/// </summary>
		private const string CustomFieldColumnPrefix = "custom_field_value_";

		[NotNull] public CustomFieldValueColumnCollection Columns { get; private set; }
		/// <summary>
		/// Stays null when there is nothing to select, which makes LeftJoinCustomFieldValues a
		/// no-op.
		/// </summary>
		[CanBeNull] private Expression JoinExpression { get; set; }
		[NotNull] public FieldReference RowKeyField { get; private set; }
		[NotNull] private CultureInfo Language { get; set; }

		public static bool TryParseCustomFieldKey([CanBeNull] string columnName, out int customFieldKey)
		{
			if (columnName != null && columnName.StartsWith(CustomFieldColumnPrefix, StringComparison.Ordinal))
			{
				// The prefix itself holds three underscores, so the key lands at index 3:
				// custom_field_value_42_id splits into custom, field, value, 42, id and yields 42.
				var split = columnName.Split('_');
				if (split.Length > 3 && int.TryParse(split[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out customFieldKey))
				{
					return true;
				}
			}
			customFieldKey = 0;
			return false;
		}

		public static string BuildColumnName(int customFieldKey)
		{
			return CustomFieldColumnPrefix + customFieldKey.ToString(CultureInfo.InvariantCulture);
		}

		public static bool IsCustomFieldValueColumn([CanBeNull] string columnName)
		{
			int customFieldKey;
			return TryParseCustomFieldKey(columnName, out customFieldKey);
		}

		[CanBeNull]
		public static CustomFieldValueColumn GetColumn(
			[NotNull] string columnKey,
			[NotNull] IEnumerable<CustomFieldValueQueryReference> customFieldValueQueryReferences)
		{
			// The first query reference whose Columns knows the key wins; later ones are not
			// searched.
			foreach (var queryReference in customFieldValueQueryReferences)
			{
				CustomFieldValueColumn result = queryReference.Columns[columnKey];
				if (result != null)
				{
					return result;
				}
			}
			return null;
		}

		public string GetColumnCaption([NotNull] string columnKey, [NotNull] GlossaryTerms glossary)
		{
			var customFieldValueColumn = Columns[columnKey];
			// Unknown columns and columns with no caption, such as _sortable ones, give null
			// instead of a translated caption.
			if (customFieldValueColumn == null || customFieldValueColumn.DisplayName == null)
			{
				return null;
			}

			return glossary.Translate(customFieldValueColumn.DisplayName);
		}

		public static int ParseCustomFieldKey([NotNull] string columnName)
		{
			if (columnName == null)
			{
				throw new ArgumentNullException(nameof(columnName));
			}

			int customFieldKey;
			if (TryParseCustomFieldKey(columnName, out customFieldKey))
			{
				return customFieldKey;
			}

			throw new InvalidOperationException("column name must start with " + CustomFieldColumnPrefix + " and be followed by an integer.");
		}

		private static Type CustomFieldTypeToType(CustomFieldType type)
		{
			// Maps a field type to the CLR type of its value column; staff and grouping references
			// map to int, and unlisted types fall back to object.
			switch (type)
			{
				case CustomFieldType.CheckBox:
					return typeof(bool);
				case CustomFieldType.Date:
					return typeof(DateTime?);
				case CustomFieldType.Number:
					return typeof(decimal?);
				case CustomFieldType.GroupingReference:
				case CustomFieldType.StaffList:
					return typeof(int);
				case CustomFieldType.Text:
					return typeof(string);
				default:
					return typeof(object);
			}
		}

		public CustomFieldValueQueryReference(
			[NotNull] TableInfo tableInfo,
			[NotNull] FieldReference rowKeyField,
			[CanBeNull] Dictionary<DataRow, bool> customFieldRows,
			[NotNull] Privilege customFieldViewPrivilege,
			[NotNull] AuthorizationToken authorization,
			[NotNull] CultureInfo language,
			string customValueTable = "Custom_Value")
		{
			if (tableInfo == null)
			{
				throw new ArgumentNullException(nameof(tableInfo));
			}
			if (rowKeyField is null)
			{
				throw new ArgumentNullException(nameof(rowKeyField));
			}

			Language = language;
			RowKeyField = rowKeyField;

			// With no field rows, or without the view privilege, Columns is left empty and
			// JoinExpression null, so later joins add nothing.
			if (customFieldRows == null ||
					!customFieldRows.Any() ||
					!authorization.Privileges.HasRole(customFieldViewPrivilege))
			{
				Columns = new CustomFieldValueColumnCollection(new Dictionary<CustomFieldValueColumn, bool>());
				return;
			}

			var selectClauses = new StringBuilder();
			var whereClauses = new StringBuilder();
			var joins = new HashSet<string>();
			var selectedColumns = new Dictionary<CustomFieldValueColumn, bool>();
			
			var customFieldsSelected = false;
			
			var firstKeyValuePairValue = true;

			// Field list declared for the query; each visible value column is added below so that
			// the query exposes it.
			var requiredJoinFields = new List<FieldReference>
			{
				Fields.RowKey,
				Fields.TableInformationKey,
			};

			foreach (var keyValuePair in customFieldRows)
			{
				var customFieldRow = keyValuePair.Key;
				var isVisible = keyValuePair.Value;

				// Only visible fields add a WHERE term; with visible fields 5 and 7, the filter
				// reads (key 5 AND its type) OR (key 7 AND its type).
				if (isVisible)
				{
					customFieldsSelected = true;
					string customFieldKey = customFieldRow.Field<int>(Fields.CustomFieldKey.Name).ToString(CultureInfo.InvariantCulture);
					string customFieldType = customFieldRow.Field<int>(Fields.CustomFieldTypeKey.Name).ToString(CultureInfo.InvariantCulture);

					if (firstKeyValuePairValue)
					{
						firstKeyValuePairValue = false;
					}
					else
					{
						whereClauses.AppendLine("\t\tOR");
					}

					whereClauses.AppendLine(StringFormatter.Format("\t\t\t(V.custom_field_KEY = {0} AND V.custom_field_type_KEY = {1})", customFieldKey, customFieldType));
				}

				// Select just the columns that were visible, but loop through all to map name to display
				foreach (var columnPair in BuildColumns(customFieldRow, joins, isVisible))
				{
					selectedColumns.Add(columnPair.Item1, isVisible);
					if (isVisible)
					{
						// Each select term is aliased with the generated column name, so result
						// columns match Columns by name.
						selectClauses.AppendLine(", " + columnPair.Item2 + " AS " + columnPair.Item1.ColumnName);
						requiredJoinFields.Add(new FieldReference(columnPair.Item1.ColumnName));
					}
				}
			}

			Columns = new CustomFieldValueColumnCollection(selectedColumns);
			if (customFieldsSelected)
			{
				var joinText = new StringBuilder();
				foreach (string join in joins)
				{
					joinText.AppendLine(join);
				}

				// Placeholders: {0} is the table name with ] doubled inside the bracketed
				// identifier, {1} the select terms, {2} the OR-joined filter and {3} the lookup
				// joins. Grouping by row and table key collapses each row's value rows into one
				// result row, and each MAX picks its field's value out of the group. The result is
				// then limited to this table's rows, and its row key is renamed to rowKeyField so
				// it lines up with the caller's key.
				JoinExpression = new QueryReference(
					StringFormatter.Format(
@"SELECT
	V.row_KEY
	, V.table_information_KEY
{1}
FROM dbo.[{0}] AS V
{3}
WHERE
{2}
GROUP BY
	V.row_KEY
	, V.table_information_KEY
",
						customValueTable?.Replace("]", "]]"),
						selectClauses.ToString(),
						whereClauses.ToString(),
						joinText.ToString()),
						requiredJoinFields)
					.Restrict(Fields.TableInformationKey == tableInfo.TableInformationKey)
					.Rename(Fields.RowKey, rowKeyField);
			}
		}

		[NotNull]
		private IEnumerable<Tuple<CustomFieldValueColumn, string>> BuildColumns(DataRow field, HashSet<string> joins, bool isVisible)
		{
			CustomFieldType customFieldType = field.Field<CustomFieldType>(Fields.CustomFieldTypeKey.Name);
			int customFieldKey = field.Field<int>(Fields.CustomFieldKey.Name);
			string customKeyString = customFieldKey.ToString(CultureInfo.InvariantCulture);
			string columnNameWithKey = BuildColumnName(customFieldKey);
			// The doubled braces leave a {0} placeholder after this first format, which is filled
			// per column with the value expression; for key 42, each term reads MAX(CASE WHEN
			// V.custom_field_KEY = 42 THEN <expr> ELSE NULL END).
			string template = StringFormatter.Format("MAX(CASE WHEN V.custom_field_KEY = {0} THEN {{0}} ELSE NULL END)", customKeyString);
			if (customFieldType == CustomFieldType.StaffList ||
					customFieldType == CustomFieldType.GroupingReference)
			{
				string fkTableName;
				string firstRowFindExpression;

				// Staff and grouping fields store a foreign key; the lookup table is joined under
				// a fixed alias so that the _id, _id_sortable and _description columns can read
				// from it.
				if (customFieldType == CustomFieldType.StaffList)
				{
					firstRowFindExpression = "custom_value__staff_KEY";
					fkTableName = "S";
					if (isVisible)
					{
						// The join text is the same for every staff field, so the HashSet keeps a
						// single copy however many staff fields are visible.
						joins.Add("LEFT OUTER JOIN (SELECT staff_KEY, staff_id as id, staff_id_sortable as id_sortable, description FROM dbo.Staff) AS S ON S.staff_KEY = " + firstRowFindExpression);
					}
				}
				else
				{
					firstRowFindExpression = "custom_value__custom_grouping_KEY";
					fkTableName = "CG";
					if (isVisible)
					{
						joins.Add("LEFT OUTER JOIN (SELECT custom_grouping_KEY, custom_grouping_id as id, custom_grouping_id_sortable as id_sortable, description FROM dbo.Custom_Grouping) AS CG ON CG.custom_grouping_KEY = " + firstRowFindExpression);
					}
				}

				// Four columns per reference field: the raw key plus the lookup's id, sortable id
				// and description. The last three pass the key column's name as
				// persistedColumnName.
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey, field, typeof(int), null, Language),
					StringFormatter.Format(template, firstRowFindExpression));
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey + "_id", field, typeof(string), columnNameWithKey, Language),
					StringFormatter.Format(template, fkTableName + ".id"));
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey + "_id_sortable", field, typeof(string), columnNameWithKey, Language),
					StringFormatter.Format(template, fkTableName + ".id_sortable"));
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey + "_description", field, typeof(string), columnNameWithKey, Language),
					StringFormatter.Format(template, fkTableName + ".description"));
			}
			else if (customFieldType == CustomFieldType.Number)
			{
				// Length and Scale from the field row set the decimal precision, so Length 10 and
				// Scale 2 give CONVERT(decimal(10, 2), custom_value_as_number).
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey, field, typeof(decimal), null, Language),
					string.Format(
						CultureInfo.InvariantCulture,
						template,
						string.Format(
							CultureInfo.InvariantCulture,
							"CONVERT(decimal({0}, {1}), custom_value_as_number)",
							field.Field<int>(CustomFieldEntity.Length),
							field.Field<int>(CustomFieldEntity.Scale))));
			}
			else if (customFieldType == CustomFieldType.Date)
			{
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey, field, CustomFieldTypeToType(customFieldType), null, Language),
					StringFormatter.Format(template, "custom_value_as_date"));
			}
			else if (customFieldType == CustomFieldType.CheckBox)
			{
				// SQL Server's MAX does not accept bit, so the flag is aggregated as tinyint and
				// converted back to bit afterwards.
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey, field, typeof(bool), null, Language),
					"CONVERT(bit, " + StringFormatter.Format(template, "CONVERT(tinyint, custom_value_as_checkbox)") + ")");
			}
			else
			{
				yield return Tuple.Create(
					new CustomFieldValueColumn(columnNameWithKey, field, typeof(string), null, Language),
					StringFormatter.Format(template, "custom_value"));
			}
		}

		public IEnumerable<SortElement> RemoveDeletedCustomFields(IEnumerable<SortElement> sortedColumns)
		{
			// Keeps sort keys that are not custom field columns, and custom ones that exist in
			// Columns, whether hidden or visible; a custom key with no matching column is dropped.
			return sortedColumns
				.Where(column =>
					!IsCustomFieldValueColumn(column.Key) ||
					Columns.Any(field => field.ColumnName == column.Key));
		}

		public Expression LeftJoinCustomFieldValues(
			Expression expression,
			params FieldReference[] fields)
		{
			if (JoinExpression is null)
			{
				return expression;
			}

			// The table key already restricted the query in the constructor, so it is dropped
			// rather than carried into the caller's expression.
			expression = expression.LeftJoinIfNotNull(JoinExpression.Drop(Fields.TableInformationKey), fields);
			foreach (CustomFieldValueColumn column in Columns.VisibleColumns)
			{
				// Rows with no matching value row come back null from the left join; checkbox
				// columns are coalesced to false so that they read as unchecked.
				if (column.DataType == typeof(bool))
				{
					var name = new FieldReference(column.ColumnName);
					expression = expression.CoalesceField(name, false);
				}
			}
			return expression;
		}

		public void FixResultsTableForWrite(DataTable table)
		{
			foreach (var column in Columns)
			{
				var dataColumn = table.Columns[column.ColumnName];
				if (dataColumn != null)
				{
					dataColumn.ReadOnly = false;
					dataColumn.AllowDBNull = true;
					// For _id columns whose IsPersisted flag is false, MaxLength -1 lifts any
					// length limit the table may have taken from the query.
					if (!column.IsPersisted && column.ColumnName.EndsWith("_id", StringComparison.OrdinalIgnoreCase))
					{
						dataColumn.MaxLength = -1;
					}
				}
			}
		}

		public static IEnumerable<int> VisibleCustomFieldKeys(IEnumerable<string> visibleColumnNames)
		{
			// A set, so a field with several columns counts once: custom_field_value_4 and
			// custom_field_value_4_id give just 4, and non-custom names are ignored.
			var customFieldKeys = new HashSet<int>();
			foreach (var s in visibleColumnNames)
			{
				int customFieldKey;
				if (TryParseCustomFieldKey(s, out customFieldKey))
				{
					customFieldKeys.Add(customFieldKey);
				}
			}
			return customFieldKeys;
		}
	}
}
