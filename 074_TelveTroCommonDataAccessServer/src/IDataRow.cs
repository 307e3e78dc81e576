/*
 * Writable row: both indexers of IReadOnlyDataRow redeclared with setters via new.
 */
namespace TelveTro.Common.DataAccess.Server
{
	public interface IDataRow : IReadOnlyDataRow
	{
		new object this[string columnName] { get; set; }

		new object this[int columnIndex] { get; set; }
	}
}
