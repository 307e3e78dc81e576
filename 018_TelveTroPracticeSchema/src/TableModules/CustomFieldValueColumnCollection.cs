/*
 * Lookup of custom field columns by column name, built from a map of column to visibility flag.
 * Every column goes into the full store, and only those flagged true also go into the visible
 * store. Enumeration yields all columns, while VisibleColumns yields only the visible ones.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
	public class CustomFieldValueColumnCollection : IEnumerable<CustomFieldValueColumn>
	{
		[NotNull] private readonly Dictionary<string, CustomFieldValueColumn> _storage;
		[NotNull] private readonly Dictionary<string, CustomFieldValueColumn> _visibleStorage;

		public CustomFieldValueColumnCollection([NotNull] Dictionary<CustomFieldValueColumn, bool> items)
		{
			_storage = new Dictionary<string, CustomFieldValueColumn>();
			_visibleStorage = new Dictionary<string, CustomFieldValueColumn>();
			
			foreach (var item in items)
			{
				// Dictionary.Add throws on a repeated column name, so each column name must appear
				// only once in the input.
				_storage.Add(item.Key.ColumnName, item.Key);
				if (item.Value)
				{
					_visibleStorage.Add(item.Key.ColumnName, item.Key);
				}
			}
		}

		public IEnumerator<CustomFieldValueColumn> GetEnumerator()
		{
			return _storage.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerable<CustomFieldValueColumn> VisibleColumns => _visibleStorage.Values;

		[CanBeNull]
		public CustomFieldValueColumn this[[NotNull] string columnName, bool visibleOnly = false] => (visibleOnly ? _visibleStorage : _storage).TryGetValue(columnName, out var column)
			? column
			: null;

		/// <summary>
		/// Looks up the base column for a key, for example key 12 finds custom_field_value_12, and
		/// gives null if it is absent.
		/// </summary>
		public CustomFieldValueColumn GetPersistedColumnFromCustomField([CanBeNull] int customFieldKey) => this[CustomFieldValueQueryReference.BuildColumnName(customFieldKey)];
	}
}
