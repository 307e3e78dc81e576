using System.Data;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Provides an explicit override for read join semantics of an entity.
	/// </summary>
	/// <remarks>
	/// An entity is not automatically detected as (or precluded from) being
	/// able to supply custom read join overrides. There mor than likely will
	/// be addtional compile-time code needed to support the use of this interface.
	/// </remarks>
	public interface IEntitySupportsReportingJoinOverride
	{
		/// <summary>
		/// Informs the <paramref name="rightSide"/> entity whether or not it should join to the target relation.
		/// </summary>
		/// <param name="rightSide">The right side entity.</param>
		/// <param name="extendedReportEngineProperties">The property bag for the pending data source, may be null.</param>
		/// <returns><see langword="true" /> if should use an INNER JOIN; otherwise, <see langword="false" />.</returns>
		bool ShouldInnerJoin(IEntity rightSide, PropertyCollection extendedReportEngineProperties);
	}
}
