using System;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Provides additional information about a data column.
	/// </summary>
	[Flags]
    public enum DataColumnDescriptorOptions
	{
		/// <summary>
		/// No flags.
		/// </summary>
		None = 0,

		/// <summary>
		/// The associated column allows <see cref="DBNull"/> values.
		/// </summary>
		AllowDBNull = 1,

		/// <summary>
		/// The associated column is not a persisted element of the schema. Instead, this column
		/// is typically a derived or otherwise calculated value.
		/// </summary>
		NotPersisted = 2,

		/// <summary>
		/// The associated column represents a value that is actually non-DB related. This type of column
		/// is typically used in calculations, but is not stored in the backing set of tables.
		/// </summary>
		NotProvided = 4,

		/// <summary>
		/// The associated column does not participate in the natural sorting rules of the
		/// underlying index. This value is typically not used, and is mainly available for
		/// specialized sorting.
		/// </summary>
		NotNaturallySorted = 8,

		/// <summary>
		/// The associated column is ignored when a row is checked (as in the integration tables,
		/// whose files may leave it out), so it allows <see cref="DBNull"/> values.
		/// </summary>
		Ignored = AllowDBNull
	}
}
