/*
 * Turns a pair of column values into one tuple key for the one-key lookup. For example, key fields
 * holding 3 and "A" are stored under Tuple(3, "A").
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main.Import
{
	internal class TwoKeyLookup<TFirstKey, TSecondKey, TResult>
	{
		private readonly OneKeyLookup<Tuple<TFirstKey, TSecondKey>, TResult> _mapOfMaps;

		public TwoKeyLookup(IDataService dataService, Expression query, FieldReference firstLookupKeyField, FieldReference secondLookupKeyField, FieldReference lookupField)
		{
			// Both key fields are passed so that both columns survive the column trimming in the
			// one-key lookup.
			_mapOfMaps = new OneKeyLookup<Tuple<TFirstKey,TSecondKey>, TResult>(
				dataService,
				query,
				new [] { firstLookupKeyField, secondLookupKeyField },
				row => Tuple.Create(row.Field<TFirstKey>(firstLookupKeyField.Name), row.Field<TSecondKey>(secondLookupKeyField.Name)),
				lookupField,
				row => row.Field<TResult>(lookupField.Name));
		}

		public TResult Lookup(TFirstKey firstKey, TSecondKey secondKey, TResult defaultValue = default(TResult))
		{
			// A freshly built tuple finds the stored entry because tuples compare by their
			// components; a missing pair returns defaultValue.
			return _mapOfMaps.Lookup(Tuple.Create(firstKey, secondKey), defaultValue);
		}
	}
}
