// Stand-in for the sequence helpers that 074's SQL compiler calls (Singleton, ToSortedList), whose library is
// not in the tree: written from the callers.
using System;
using System.Collections.Generic;

namespace TelveTro.Common.DataAccess.Server
{
	internal static class SequenceExtensions
	{
		/// <summary>A sequence holding only this item.</summary>
		public static IEnumerable<T> Singleton<T>(this T item)
		{
			yield return item;
		}

		/// <summary>The items keyed (and so ordered) by key; a repeated key throws.</summary>
		public static SortedList<TKey, TValue> ToSortedList<T, TKey, TValue>(this IEnumerable<T> items, Func<T, TKey> key, Func<T, TValue> value)
		{
			var result = new SortedList<TKey, TValue>();
			foreach (var item in items)
				result.Add(key(item), value(item));
			return result;
		}

		public static SortedList<TKey, T> ToSortedList<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
		{
			return items.ToSortedList(key, item => item);
		}
	}
}
