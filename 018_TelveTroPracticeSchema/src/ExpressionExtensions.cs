/*
 * Extension helpers that turn the DataService Expression primitives (Redefine, Coalesce, Sum,
 * IfThenElse, LeftJoin, RightJoin, Union, DropAllBut, SummarizeBy) into shorter query-building
 * steps. Each helper is stateless and builds a new expression from its inputs. The params overload
 * of LeftJoinIfNotNull forwards to the enumerable overload, which holds the null check and the
 * join.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    public static class ExpressionExtensions
    {
        public static Expression CoalesceField([NotNull] this Expression expression, [NotNull] FieldReference field, [NotNull] Expression valueIfNull)
        {
            // Keeps the column name but replaces its definition, so later steps see valueIfNull
            // wherever the field was null.
            return expression.Redefine(field, Expression.Coalesce(field, valueIfNull));
        }

        public static Expression.ColumnDefinition Sum([NotNull] this FieldReference field)
        {
            return field.DefinedAs(Expression.Sum(field));
        }

        public static Expression CountNotNull(this Expression scalarExpression)
        {
            // Each row adds 1 when the value is present and 0 when it is null, so the sum is a
            // count of non-null rows: values 5, null, 7 give 1 + 0 + 1 = 2.
            return Expression.Sum(Expression.IfThenElse(scalarExpression.IsNull(), 0, 1));
        }

        public static Expression Between(this Expression expression, DateRange dateRange)
        {
            // Half-open range: the lower bound is included and the upper bound excluded, so two
            // adjacent ranges sharing a boundary never both match a value on it.
            return expression >= dateRange.LowerInclusive & expression < dateRange.UpperExclusive;
        }

        [NotNull]
        public static FieldReference Prefix([NotNull] this FieldReference fieldReference, [NotNull] string newPrefix)
        {
            if (fieldReference is null) throw new ArgumentNullException(nameof(fieldReference));
            if (newPrefix == null) throw new ArgumentNullException(nameof(newPrefix));

            // An empty prefix returns the same instance. Any other prefix is joined with no
            // separator: prefix "prev" and name "Amount" give "prevAmount".
            if (newPrefix.Length == 0)
                return fieldReference;

            return new FieldReference(newPrefix + fieldReference.Name);
        }

        /// <summary>
        /// Performs a full outer join using a combination of left and right joins.
        /// </summary>
        public static Expression FullOuterJoinAlternative(this Expression leftSide, Expression rightSide, params FieldReference[] fields)
        {
            // The left join keeps unmatched left rows and the right join keeps unmatched right
            // rows, so their union covers rows from both sides.
            return leftSide.LeftJoin(rightSide, fields).Union(leftSide.RightJoin(rightSide, fields));
        }

        [NotNull]
        public static IEnumerable<FieldReference> ColumnsAsFieldReferences([NotNull] this CommonEntityBase entity, bool ignoreSystemColumns = true)
        {
            var fields = entity.ColumnDescriptors.Select(column => new FieldReference(column.ColumnName));
            // Except also yields each remaining field only once, by FieldReference equality. The
            // two changeset key columns are dropped unless ignoreSystemColumns is false.
            return ignoreSystemColumns ? fields.Except(new[] { Fields.CreateChangesetKey, Fields.UpdateChangesetKey }) : fields;
        }

        [NotNull]
        public static IEnumerable<TItemType> ToEnumerable<TItemType>(this TItemType item)
        {
            // Wraps the item in a one-element array.
            return new[] { item };
        }
        
        public static Expression UnionIfNotNull([CanBeNull] this Expression baseExpression, [NotNull] Expression expressionToUnion)
        {
            // A null base returns the argument itself, so a caller can start from null and fold
            // several expressions in a loop.
            return baseExpression is null ? expressionToUnion : baseExpression.Union(expressionToUnion);
        }

        /// <summary>
        /// Does a left join when the right hand side is non-null; otherwise returns the original expression.
        /// </summary>
        [NotNull]
        public static Expression LeftJoinIfNotNull([NotNull] this Expression baseExpression, [CanBeNull] Expression rightHandSide, IEnumerable<FieldReference> fields)
        {
            if (baseExpression is null) throw new ArgumentNullException(nameof(baseExpression));
            return rightHandSide is null ? baseExpression : baseExpression.LeftJoin(rightHandSide, fields);
        }

        /// <summary>
        /// Does a left join when the right hand side is non-null by calling <see cref="LeftJoinIfNotNull(TelveTro.Common.DataService.Expression,TelveTro.Common.DataService.Expression,System.Collections.Generic.IEnumerable{TelveTro.Common.DataService.FieldReference})"/>.
        /// </summary>
        [NotNull]
        public static Expression LeftJoinIfNotNull([NotNull] this Expression baseExpression, [CanBeNull] Expression rightHandSide, params FieldReference[] fields)
        {
            // AsEnumerable makes the call bind to the IEnumerable overload. Passing the array
            // directly would bind back to this params overload and recurse without end.
            return LeftJoinIfNotNull(baseExpression, rightHandSide, fields.AsEnumerable());
        }

        public static Expression Distinct(this Expression query, [NotNull] params FieldReference[] by)
        {
            if (by == null) throw new ArgumentNullException(nameof(by));

            // Drops every column except the by columns, then summarizes by them.
            return query
                .DropAllBut(by)
                .SummarizeBy(by);
        }

        public static Expression SummarizeBy([NotNull] this Expression query, [NotNull] params Expression.ColumnDefinition[] aggregatingColumns)
        {
            // Passes an empty grouping list, so the aggregates run over the whole input.
            return query.SummarizeBy(new FieldReference[] { }, aggregatingColumns);
        }
    }
}
