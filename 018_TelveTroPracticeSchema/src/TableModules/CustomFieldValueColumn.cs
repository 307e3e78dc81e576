/*
 * Describes one column produced for a custom field: its name, CLR type, the field's definition
 * row, and a display name worked out once in the constructor from the name suffix, the field's
 * category and its type. A null or empty display name marks the column invisible. The field type
 * and key are read from the definition row on each access rather than stored.
 */
using System;
using System.Data;
using System.Globalization;

using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

using JetBrains.Annotations;

using TelveTro.Common;

namespace TelveTro.PracticeSchema.TableModules
{
	public class CustomFieldValueColumn
	{
		public string ColumnName { get; private set; }
		public DataRow CustomFieldRow { get; private set; }
		public Type DataType { get; private set; }
		public bool Invisible { get; private set; }
		public string DisplayName { get; private set; }
		public bool IsPersisted { get; private set; }
		public string PersistedColumnName { get; private set; }

		public CustomFieldValueColumn(string columnName, DataRow customFieldRow, Type dataType, string persistedColumnName, [NotNull] CultureInfo language)
		{
			ColumnName = columnName;
			CustomFieldRow = customFieldRow;
			DataType = dataType;
			// Must come after ColumnName and CustomFieldRow are set, because GetDisplayName reads
			// both.
			DisplayName = GetDisplayName(language);
			Invisible = string.IsNullOrEmpty(DisplayName);
			PersistedColumnName = persistedColumnName;
			IsPersisted = string.IsNullOrEmpty(persistedColumnName);
		}

		private string GetDisplayName([NotNull] CultureInfo language)
		{
			// Sortable helper columns never get a caption, so they always end up invisible.
			if (ColumnName.EndsWith("_sortable", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}

			var customFieldDescription = CustomFieldRow.Field<string>(CustomFieldEntity.Description);
			var customFieldType = CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey);
			var categoryDescription = CustomFieldRow.Field<string>(CustomFieldEntity.Category);
			// With a category, the caption names both field and category; for example, a column
			// ending in _id uses the ID-with-category format with the field description and the
			// category description as its two arguments.
			if (!string.IsNullOrEmpty(categoryDescription))
			{
				if (ColumnName.EndsWith("_id", StringComparison.OrdinalIgnoreCase))
				{
					return StringFormatter.Format(
						PracticeSchemaStrings.CustomFieldValueColumn_ID_WithCategory(language),
						customFieldDescription,
						categoryDescription);
				}
				if (ColumnName.EndsWith("_description", StringComparison.OrdinalIgnoreCase))
				{
					return StringFormatter.Format(
						PracticeSchemaStrings.CustomFieldValueColumn_Description_WithCategory(language),
						customFieldDescription,
						categoryDescription);
				}
				// The bare key column of a staff or grouping field is hidden; only its _id and
				// _description companions, handled above, get captions.
				if (customFieldType == CustomFieldType.StaffList ||
				    customFieldType == CustomFieldType.GroupingReference)
				{
					return null;
				}
				return StringFormatter.Format(
					PracticeSchemaStrings.CustomFieldValueColumn_DisplayName_WithCategory(language),
					customFieldDescription,
					categoryDescription);
			}

			if (ColumnName.EndsWith("_id", StringComparison.OrdinalIgnoreCase))
			{
				return StringFormatter.Format(
					PracticeSchemaStrings.CustomFieldValueColumn_ID(language),
					customFieldDescription);
			}
			if (ColumnName.EndsWith("_description", StringComparison.OrdinalIgnoreCase))
			{
				return StringFormatter.Format(
					PracticeSchemaStrings.CustomFieldValueColumn_Description(language),
					customFieldDescription);
			}
			if (customFieldType == CustomFieldType.StaffList ||
			    customFieldType == CustomFieldType.GroupingReference)
			{
				return null;
			}
			// Plain fields without a category are captioned with the field description itself.
			return customFieldDescription;
		}

		public CustomFieldType CustomFieldType => CustomFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey);

		public int CustomFieldKey => CustomFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey);
	}
}
