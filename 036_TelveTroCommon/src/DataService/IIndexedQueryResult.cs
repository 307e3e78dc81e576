using System.Collections.Generic;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Represents a query result that can be subsequenced.
	/// </summary>
	public interface IIndexedQueryResult<T>
	{
		/// <summary>
		/// Gets the number of items in the result sequence.
		/// </summary>
		/// <value>The count.</value>
		int Count { get; }

		/// <summary>
		/// Gets a subsequence of the entire result sequence starting at the specified index, and spanning count number of items.
		/// </summary>
		/// <param name="index">The start of the sequence.</param>
		/// <param name="count">The number of items to take.</param>
		/// <returns>The subsequence (instance of <see cref="IList{T}"/>).</returns>
		IList<T> GetSubsequence(int index, int count);
	}
}
