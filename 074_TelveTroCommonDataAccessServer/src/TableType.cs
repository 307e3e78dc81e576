/*
 * Four table kinds: base table, view, temporary table and named table type.
 */
namespace TelveTro.Common.DataAccess.Server
{
	public enum TableType
	{
		BaseTable,
		View,
		Temporary,
		NamedType
	}
}
