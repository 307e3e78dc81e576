/*
 * Builds membership tests of outer fields against a subquery. A single field becomes a plain In
 * over the subquery reduced to the matching column. Several fields become an Exists over the
 * subquery, restricted by equalities between fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TelveTro.Common.DataService
{
    [SuppressMessage("ReSharper", "ImplicitlyCapturedClosure"), SuppressMessage("ReSharper", "RedundantArgumentName")]
    public static class ExpressionExtensions
    {
        public static Expression In(
            this IEnumerable<Tuple<FieldReference, FieldReference>> columnPairs,
            Expression subQuery)
        {
            // Each pair is an outer field followed by the subquery field it must match.
            var cps = columnPairs as ICollection<Tuple<FieldReference, FieldReference>> ?? columnPairs.ToArray();
            if (cps.Count == 1)
            {
                var pair = cps.First();
                return new Expression(pair.Item1).In(subQuery.DropAllBut(new[] { pair.Item2 }));
            }
            // The subquery passes through Prefix with "_INNER_", and each of its fields is
            // referenced under that prefixed name and compared with its outer field. All the
            // comparisons are joined with And.
            var restriction = Expression.And(cps.Select(def => new FieldReference("_INNER_" + def.Item2.Name) == def.Item1));
            return Expression.Exists(subQuery.Prefix("", "_INNER_").Restrict(restriction));
        }

        public static Expression In(
            this IEnumerable<FieldReference> tupleDefinition,
            Expression subQuery)
        {
            var defs = tupleDefinition as ICollection<FieldReference> ?? tupleDefinition.ToArray();
            if (defs.Count == 1)
            {
                var df = defs.First();
                return df.In(subQuery.DropAllBut(new[] { df }));
            }
            // Here the outer and subquery fields share a name, so each prefixed inner field is
            // compared with the outer field of the same name.
            var restriction = Expression.And(defs.Select(def => new FieldReference("_INNER_" + def.Name) == new FieldReference(def.Name)));
            return Expression.Exists(subQuery.Prefix("", "_INNER_").Restrict(restriction));
        }
    }
}
