/*
 * Loads a query's rows once into a sorted in-memory map from key to value, then answers lookups
 * from that map with a caller-supplied fallback. The short constructor reads one key column and
 * one value column by field name. The long one lets callers build a composite key from several
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main.Import
{
	internal class OneKeyLookup<TFirstKey, TResult>
	{
		private readonly SortedDictionary<TFirstKey, TResult> _map;

		public OneKeyLookup(IDataService dataService, Expression query, FieldReference firstLookupKeyField, FieldReference lookupField)
			: this(dataService, query, new [] {firstLookupKeyField}, row => row.Field<TFirstKey>(firstLookupKeyField.Name), lookupField, row => row.Field<TResult>(lookupField.Name))
		{
		}

		public OneKeyLookup(IDataService dataService, Expression query, IEnumerable<FieldReference> lookupKeyFields, Func<DataRow, TFirstKey> lookupKeySelector, FieldReference lookupField, Func<DataRow, TResult> lookupValueSelector)
		{
			// Only the key and value columns are kept in the query before it runs.
			var lookupTable = dataService.QueryTable(query.DropAllBut(lookupKeyFields.Union(new[] { lookupField })));

			var map = new SortedDictionary<TFirstKey, TResult>();
			foreach (DataRow dataRow in lookupTable.Rows)
			{
				// Add throws when two rows give the same key, so the query must return each key at
				// most once.
				map.Add(lookupKeySelector(dataRow), lookupValueSelector(dataRow));
			}

			_map = map;
		}

		public TResult Lookup(TFirstKey firstKey, TResult defaultValue)
		{
			TResult result;
			if (_map.TryGetValue(firstKey, out result))
				return result;
			return defaultValue;
		}
	}
}
