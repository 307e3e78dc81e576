using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Describes a relationship between two tables.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplayString}")]
	public abstract class RowRelationship
	{
		/// <summary>
		/// Gets the source table name.
		/// </summary>
		/// <value>The name of the source table.</value>
		public string SourceTableName => SourceTableDescriptor.Name;

		/// <summary>
		/// Gets the destination table name.
		/// </summary>
		/// <value>The name of the destination table.</value>
		public string DestinationTableName => DestinationTableDescriptor.Name;

		/// <summary>
		/// Gets the source table descriptor.
		/// </summary>
		/// <value>The source table descriptor.</value>
		public abstract TableDescriptor SourceTableDescriptor { get; }

		/// <summary>
		/// Gets the name of the source column in the relationship.
		/// </summary>
		/// <value>The name of the source column.</value>
		public abstract IList<string> SourceColumnNames { get; }

		/// <summary>
		/// Gets the relationship source cardinality.
		/// </summary>
		/// <value>The source cardinality.</value>
		public abstract RelatedRowCardinality SourceCardinality { get; }

		/// <summary>
		/// Gets the destination table descriptor.
		/// </summary>
		/// <value>The destination table descriptor.</value>
		public abstract TableDescriptor DestinationTableDescriptor { get; }

		/// <summary>
		/// Gets the name of the destination column in the relationship.
		/// </summary>
		/// <value>The name of the destination column.</value>
		public abstract IList<string> DestinationColumnNames { get; }

		/// <summary>
		/// Gets the relationship destination cardinality.
		/// </summary>
		/// <value>The destination cardinality.</value>
		public abstract RelatedRowCardinality DestinationCardinality { get; }

		/// <summary>
		/// Finds a relationship that, combined with this one, provides an equivalent
		/// relationship with the other relationship.
		/// </summary>
		/// <param name="other">The other relationship.</param>
		/// <returns>Resulting calculated relationship, or null if composition isn't possible.</returns>
		/// <remarks>
		/// <para>
		/// When valid, the destination type must equal the source type of the other relationship.
		/// </para>
		/// <para>
		/// When invalid, the two relationships do not intersect. There is no single relationship
		/// that can substitute for the composition of these two.
		/// </para>
		/// </remarks>
		[CanBeNull]
		public RowRelationship InferDirectRelationship([NotNull] RowRelationship other)
		{
			// Composition needs this relationship's destination columns to be exactly the other's
			// source columns, compared as sets so order and duplicates are ignored; any mismatch
			// yields null.
			var columns = new HashSet<string>(DestinationColumnNames);
			if (!columns.SetEquals(other.SourceColumnNames))
				return null;

			// For each of the other's source columns, in the other's order, picks the paired
			// source column here, so the new source columns line up position by position with the
			// other's destination columns.
			var mapping = other.SourceColumnNames.Select(n => ColumnPairs.First(p => p.Item2 == n).Item1).ToArray();
			// Source cardinality composes the other's first and then this one; destination
			// cardinality composes in the opposite order, following the chain from each end.
			return new AdHocRowRelationship(
				SourceTableDescriptor,
				mapping,
				  other.SourceCardinality.Then(SourceCardinality),
				  other.DestinationTableDescriptor,
				  other.DestinationColumnNames,
				  DestinationCardinality.Then(other.DestinationCardinality));
		}

		/// <summary>
		/// Gets a value indicating whether this instance is optional, meaning at least one source column
		/// is optional.
		/// </summary>
		/// <value><c>true</c> if any source column is optional; otherwise, <c>false</c>.</value>
		public bool IsOptional
		{
			// True when at least one source column has ValueOnAdd Optional; a source column
			// missing from Columns is looked up by name and is not skipped.
			get { return SourceColumnNames.Select(n => new { n, c = SourceTableDescriptor.Columns[n] }).Where(a => a.c.ValueOnAdd == ColumnValueOnAdd.Optional).Select(a => a.n).Any(); }
		}

		/// <summary>
		/// Returns an  <see cref="System.String" /> that represents the current <see cref="RowRelationship" />.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public virtual string DebuggerDisplayString
		{
			get
			{
				// Aggregate throws on an empty column list, so the display string assumes every
				// relationship has at least one column on each side.
				return (StringFormatter.Format("{0}({1}){2}{3}({4})",
					SourceTableName,
					SourceColumnNames.Aggregate((a, b) => a + ", " + b),
					SourceCardinality.ToDisplayString(DestinationCardinality),
					DestinationTableName,
					DestinationColumnNames.Aggregate((a, b) => a + ", " + b)));
			}
		}

		/// <summary>
		/// Gets each source/destination column name pair in order.
		/// </summary>
		/// <value>The column pairs.</value>
		public IEnumerable<Tuple<string, string>> ColumnPairs
		{
			get
			{
				// Pairs are matched by index, so the source and destination lists must be the same
				// length and in matching order; a shorter destination list throws.
				var count = SourceColumnNames.Count();
				for (var i = 0; i < count; ++i)
					yield return Tuple.Create(SourceColumnNames[i], DestinationColumnNames[i]);
			}
		}
	}
}
