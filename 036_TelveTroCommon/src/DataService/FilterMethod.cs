using System;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Specifies the methods a filter can utilize.
	/// </summary>
	public enum FilterMethod
	{
		/// <summary>
		/// Single filter
		/// </summary>
		Single = 0,

		/// <summary>
		/// Range filter
		/// </summary>
		Range = 1,

		/// <summary>
		/// Combination filter
		/// </summary>
		Selected = 2,

		/// <summary>
		/// All filter
		/// </summary>
		All = 3,

		/// <summary>
		/// Special case for #125024
		/// </summary>
		Filter = 4,

		/// <summary>
		/// Special case for #137990
		/// </summary>
		Subfilter = 5,

		/// <summary>
		/// Equals [value]
		/// </summary>
		Is = 6,

		/// <summary>
		/// Not equals [value]
		/// </summary>
		IsNot = 7,

		/// <summary>
		/// Greater than [value]
		/// </summary>
		GreaterThan = 8,

		/// <summary>
		/// Greater than or equal to [value]
		/// </summary>
		GreaterThanEquals = 9,

		/// <summary>
		/// Less than [value]
		/// </summary>
		LessThan = 10,

		/// <summary>
		/// Less than or equal to [value]
		/// </summary>
		LessThanEquals = 11,

		/// <summary>
		/// Is blank (or null)
		/// </summary>
		IsBlank = 12,

		/// <summary>
		/// Is not blank (or null)
		/// </summary>
		IsNotBlank = 13,

		/// <summary>
		/// Is selected (where key column is [value])
		/// </summary>
		IsSelected = 14,

		/// <summary>
		/// Is not selected (where key column is not [value])
		/// </summary>
		IsNotSelected = 15,

		/// <summary>
		/// Starting with [value]
		/// </summary>
		BeginsWith = 16,

		/// <summary>
		/// Ending with [value]
		/// </summary>
		EndsWith = 17,

		/// <summary>
		/// Containing [value]
		/// </summary>
		Contains = 18,

		/// <summary>
		/// Exactly [value]
		/// </summary>
		Exact = 19,

		None = 20,
		Empty = 21,
		IsAfter = 22,
		IsBefore = 23,
		StartsWithAny = 24,
		EndsWithAny = 25,
		PartialValueSupport = 26,
		RelativeFromDate = 27,
		RelativeToDate = 28
	}
}
