/*
 * Three cardinalities for related rows: at most one, exactly one, or many.
 */
namespace TelveTro.Common.DataAccess.Server
{
	public enum RelatedRowCardinality
	{
		OneOrNone,
		One,
		Many
	}
}
