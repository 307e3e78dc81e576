using System.Collections.Generic;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// ColumnNames and Values are expected to follow column-index order, so position i of each
	/// describes the same column.
	/// </summary>
	public interface IReadOnlyDataRow
	{
		/// <summary>
		/// Gets the <see cref="Object"/> with the specified column name.
		/// </summary>
		/// <param name="columnName">Column name to index by.</param>
		/// <returns>Object value associated with specified column (which may be null).</returns>
		object this[string columnName] { get; }

		/// <summary>
		/// Gets the <see cref="Object"/> with the specified zero-based column index.
		/// </summary>
		/// <param name="columnIndex">Zero-based column index to index by.</param>
		/// <returns>Object value associated with specified column (which may be null).</returns>
		object this[int columnIndex] { get; }

		/// <summary>
		/// Gets the available column names.
		/// </summary>
		/// <value>The column names.</value>
		IEnumerable<string> ColumnNames { get; }

		/// <summary>
		/// Gets the available column values.
		/// </summary>
		/// <value>The column values.</value>
		IEnumerable<object> Values { get; }
	}
}
