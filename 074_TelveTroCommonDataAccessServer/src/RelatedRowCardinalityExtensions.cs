namespace TelveTro.Common.DataAccess.Server
{
	using System;

	/// <summary>
	/// Helper methods supporting <see cref="RelatedRowCardinality"/>.
	/// </summary>
	public static class RelatedRowCardinalityExtensions
	{
		/// <summary>
		/// An array including the cardinality of every two-step traversal.  The
		/// first index in the array is of the cardinality at the source.  The
		/// second index is the cardinality of the first step.  The value returned
		/// is the provisional cardinality after the second step.
		/// </summary>
		private static readonly RelatedRowCardinality[,] _combinationTable = new[,]
		                                                                     {
			                                                                     { RelatedRowCardinality.OneOrNone, RelatedRowCardinality.OneOrNone, RelatedRowCardinality.Many },
			                                                                     { RelatedRowCardinality.OneOrNone, RelatedRowCardinality.One, RelatedRowCardinality.Many },
			                                                                     { RelatedRowCardinality.Many, RelatedRowCardinality.Many, RelatedRowCardinality.Many },
		                                                                     };

		/// <summary>
		/// Gets a human-readable display string representing the cardinality.
		/// </summary>
		/// <param name="cardinality">The cardinality to display.</param>
		/// <param name="forward">True if the traversal is from the primary key side,
		/// false if traversing a consraint in the reverse direction.</param>
		/// <returns>An arrow-based description.</returns>
		public static string ToDisplayString(this RelatedRowCardinality cardinality, bool forward)
		{
			// Only the three named values are handled; any other value, including an undefined
			// cast, throws rather than yielding an empty arrow.
			switch (cardinality)
			{
				case RelatedRowCardinality.OneOrNone:
					return forward ? "―►?" : "?◄―";
				case RelatedRowCardinality.One:
					return forward ? "―► " : " ◄―";
				case RelatedRowCardinality.Many:
					return forward ? "―►►" : "◄◄―";
				default:
					throw new ArgumentOutOfRangeException("cardinality");
			}
		}

		/// <summary>
		/// Gets a human-readable display string representing the change in
		/// cardinality when moving from a source row to all matching destination
		/// rows.
		/// </summary>
		/// <param name="source">The source relationship's cardinality.</param>
		/// <param name="destination">The destination relationship's cardinality.</param>
		/// <returns>An arrow-based description.</returns>
		public static string ToDisplayString(this RelatedRowCardinality source, RelatedRowCardinality destination)
		{
			// The source half is always drawn in the reverse direction, so a One-then-Many
			// traversal reads " ◄―►►".
			string left = ToDisplayString(source, false);
			switch (destination)
			{
				case RelatedRowCardinality.OneOrNone:
					return left + "►?";
				case RelatedRowCardinality.One:
					return left + "► ";
				case RelatedRowCardinality.Many:
					return left + "►►";
				default:
					throw new ArgumentOutOfRangeException("destination");
			}
		}

		/// <summary>
		/// Calculates the cardinality of traversing a path from one cardinality to
		/// the next.
		/// </summary>
		/// <param name="first">The first relationship's cardinality.</param>
		/// <param name="next">The second relationship's cardinality.</param>
		/// <returns>The resulting cardinality.</returns>
		public static RelatedRowCardinality Then(this RelatedRowCardinality first, RelatedRowCardinality next)
		{
			// Indexing by the enum's integer value assumes OneOrNone, One and Many are 0, 1 and 2
			// in that order; reordering or renumbering the enum silently changes every result. For
			// example, One then OneOrNone gives OneOrNone, and anything combined with Many gives
			// Many.
			return _combinationTable[(int)first, (int)next];
		}
	}
}
