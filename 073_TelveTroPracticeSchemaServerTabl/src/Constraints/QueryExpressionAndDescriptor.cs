/*
 * Pairs a violation query descriptor with its query narrowed to a set of proposed changes. A batch
 * of descriptors can then be reduced to those the changes actually affect.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	internal class QueryExpressionAndDescriptor
	{
		internal readonly Expression Expression;
		internal readonly ConstraintViolationQueryDescriptor Descriptor;

		internal QueryExpressionAndDescriptor(ConstraintViolationQueryDescriptor descriptor, DataSet changes)
		{
			Descriptor = descriptor;
			// The filtered query is computed once at construction and kept with its descriptor.
			Expression = descriptor.GetViolationQueryFilteredByProposedChanges(changes);
		}

		internal static QueryExpressionAndDescriptor[] GetAffected(IEnumerable<ConstraintViolationQueryDescriptor> descriptors, DataSet changes)
		{
			// ToArray runs the query at once, so each descriptor's query is built exactly once.
			// Descriptors whose filtered query is null are dropped.
			return descriptors
				.Select(
					descriptor => new QueryExpressionAndDescriptor(descriptor, changes))
				.Where(
					pair => (object)pair.Expression != null)
				.ToArray();
		}
	}
}
