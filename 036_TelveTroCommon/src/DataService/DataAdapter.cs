using System.Diagnostics.CodeAnalysis;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Specifies the sort order for a column
	/// </summary>
	public enum SortOrder
	{
		/// <summary>
		/// A value indicating the column should be sorted in ascending order.
		/// </summary>
		Ascending = 0,

		/// <summary>
		/// A value indicating the column should be sorted in descending order.
		/// </summary>
		Descending = 1
	}

	/// <summary>
	/// Specifies search string logic
	/// </summary>
	public enum SearchStringOptions
	{
		/// <summary>
		/// A value indicating that any string of text should begin with the value.
		/// </summary>
		BeginsWith = 0,

		/// <summary>
		/// A value indicating that any string of text should include the value.
		/// </summary>
		Contains = 1,

		/// <summary>
		/// A value indicating that any string of text should end with the value.
		/// </summary>
		EndsWith = 2,

		/// <summary>
		/// A value indicating that any string of text should exact match with the value.
		/// </summary>
		Exact = 3
	}
}
