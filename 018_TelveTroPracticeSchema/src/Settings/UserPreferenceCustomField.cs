/*
 * Answers, for one custom field column, whether it is skipped or hidden and what its default value
 * is. Each answer falls back to the column descriptor's default when there is no preference row or
 * the user lacks the needed right. Static helpers reset a row's four defaultable columns, or test
 * whether all four still hold their defaults.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Settings
{
	public class UserPreferenceCustomField
	{
		private readonly DataRow _row;
		private readonly bool _hasViewRights;
		private readonly bool _hasEditRights;

		public UserPreferenceCustomField([CanBeNull] DataRow row, bool hasViewRights, bool hasEditRights)
		{
			_row = row;
			_hasViewRights = hasViewRights;
			_hasEditRights = hasEditRights;
		}

		/// <summary>
		/// Without edit rights the column is skipped, whatever the row says.
		/// </summary>
		public bool SkipColumn => !_hasEditRights || (bool) GetValue(UserPreferenceCustomFieldColumnEntity.SkipColumn);

		public bool HideColumn => !_hasViewRights || (bool) GetValue(UserPreferenceCustomFieldColumnEntity.HideColumn);

		public bool HideDescriptionColumn => !_hasViewRights || (bool) GetValue(UserPreferenceCustomFieldColumnEntity.HideDescriptionColumn);

		/// <summary>
		/// Without edit rights the descriptor's default is returned instead of the row's value.
		/// </summary>
		public string DefaultValue => (string) GetValue(UserPreferenceCustomFieldColumnEntity.DefaultValue, _hasEditRights);

		private object GetValue(DataColumnDescriptor column, bool hasRights = true)
		{
			// A null row means no stored preference, so every property falls back to the
			// descriptor defaults.
			if (_row == null || !hasRights)
			{
				return column.DefaultValue;
			}

			return _row[column];
		}

		public static void ResetColumnsToDefault(DataRow row)
		{
			foreach (var column in DefaultableColumns)
			{
				row[column] = column.DefaultValue;
			}
		}

		public static bool IsAllRowColumnsDefault(DataRow row)
		{
			// Uses object.Equals, so a boxed value matches a boxed default only when both type and
			// value agree.
			return DefaultableColumns.All( c => Equals( row[ c ], c.DefaultValue ) );
		}

		/// <summary>
		/// A new array is built on each access.
		/// </summary>
		private static IEnumerable<DataColumnDescriptor> DefaultableColumns => new[]
		{
			UserPreferenceCustomFieldColumnEntity.SkipColumn, UserPreferenceCustomFieldColumnEntity.HideColumn,
			UserPreferenceCustomFieldColumnEntity.HideDescriptionColumn, UserPreferenceCustomFieldColumnEntity.DefaultValue
		};
	}
}
