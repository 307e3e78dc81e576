/*
 * Two directions for a foreign key constraint relative to its referencing table.
 */
namespace TelveTro.Common.DataAccess.Server
{
	public enum ForeignKeyConstraintDirection
	{
		FromReferencingTable,
		ToReferencingTable
	}
}
