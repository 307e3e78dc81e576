using System;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Specifies the state of a table, when compared to the contents of its recorded schema.
	/// </summary>
	[Flags]
	public enum EntityTableCompareStates
	{
		/// <summary>
		/// The table does not have the required columns and may not be used in conjnction with its defining table module.
		/// </summary>
		Invalid						= 1,

		/// <summary>
		/// The table has the minimum set of required columns as provided by its recorded schema, but does not
		/// have all the columns as provided by its recorded schema.
		/// </summary>
		HasRequiredColumns			= 2,

		/// <summary>
		/// The table has all of the required columns as provided by its recorded schema, as well as all of the entity
		/// reported columns and types.
		/// </summary>
		HasAllEntityColumns			= 2 | 4,

		/// <summary>
		/// The table has all of the required columns and types as provided by its recorded schema, as well as any number
		/// of columns that may not be defined within the entity of the table.
		/// </summary>
		HasNonEntityColumns			= 8
	}
}
