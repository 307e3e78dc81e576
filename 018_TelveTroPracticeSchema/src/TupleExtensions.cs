using System;
using System.Collections.Generic;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
	{
	/// <summary>
	/// Implements general extension methods for the <see cref="Tuple"/> class.
	/// </summary>
	public static class TupleExtensions
		{
		/// <summary>
		/// Finds the specified item based on its key, or <c>null</c> if the item with
		/// the specified key is not present.
		/// </summary>
		/// <typeparam name="TFirst">The type of the first tuple component.</typeparam>
		/// <typeparam name="TSecond">The type of the second tuple component.</typeparam>
		/// <param name="input">The collection to search.</param>
		/// <param name="key">The key to be searched for.</param>
		/// <returns>The tuple with the requested key; otherwise, <c>null</c>.</returns>
		public static Tuple<TFirst, TSecond> Find<TFirst, TSecond>([NotNull] this IEnumerable<Tuple<TFirst, TSecond>> input, TFirst key)
			{
			// Null entries in the sequence are skipped rather than dereferenced. Keys are matched
			// with the static Equals, so a null key matches a tuple whose first component is null.
			foreach (Tuple<TFirst, TSecond> item in input)
				{
				if (item != null && Equals(item.Item1, key))
					{
					// The first match wins, so when a key appears more than once, later tuples
					// with that key are never returned.
					return item;
					}
				}

			// Not found
			return null;
			}
		}
	}
