/*
 * Walks a foreign key constraint in one direction, either from the referencing table to the
 * referenced key table or back, and exposes the source and destination tables, columns and
 * cardinalities as a row relationship. The static helpers list the constraints that cross the edge
 * of a group of tables. They also search for a shortest chain of referencing-to-key steps between
 * two tables, building each path as a singly linked list with the newest step at its head and
 * reversing the winner at the end. IsRedundantAfterThisPath carries a key's columns backward
 * through such a path to see whether a step only leads back to a key already reached. Both
 * cardinalities are computed on first read and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Collections;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
    public class ForeignKeyConstraintTransition : RowRelationship
    {
        public ForeignKeyConstraintTransition(ForeignKeyConstraint constraint, ForeignKeyConstraintDirection direction)
        {
            // The constraint is required because every table, column and cardinality member
            // dereferences it. Direction is not checked, so a value outside the two named members
            // only fails later in the cardinality getters.
            if (constraint == null) throw new ArgumentNullException("constraint");

            Constraint = constraint;
            Direction = direction;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match exactly, so a subclass instance never equals a base
            // instance even with the same constraint and direction.
            if (obj.GetType() != GetType())
                return false;

            return Equals((ForeignKeyConstraintTransition)obj);
        }

        protected bool Equals(ForeignKeyConstraintTransition other) => 
            Equals(Constraint, other.Constraint) && 
            Direction == other.Direction;

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the constraint hash with the direction; unchecked lets the
                // multiplication by 397 wrap on overflow instead of throwing.
                return ((Constraint != null ? Constraint.GetHashCode() : 0) * 397) ^ (int)Direction;
            }
        }

        public ForeignKeyConstraint Constraint { get; private set; }
        public ForeignKeyConstraintDirection Direction { get; private set; }

        /// <summary>
        /// FromReferencingTable moves from the foreign key table to the key table it references;
        /// any other direction value is treated as the reverse move.
        /// </summary>
        public override TableDescriptor DestinationTableDescriptor =>
            Direction == ForeignKeyConstraintDirection.FromReferencingTable
            ? Constraint.KeyTableDescriptor
            : Constraint.ForeignKeyTableDescriptor;

        public override TableDescriptor SourceTableDescriptor =>
            Direction == ForeignKeyConstraintDirection.FromReferencingTable
            ? Constraint.ForeignKeyTableDescriptor
            : Constraint.KeyTableDescriptor;

        /// <summary>
        /// IsRedundantAfterThisPath treats the source and destination column lists as paired by
        /// position, so source column i matches destination column i.
        /// </summary>
        public override IList<string> DestinationColumnNames =>
            Direction == ForeignKeyConstraintDirection.FromReferencingTable ? Constraint.KeyColumnNames : Constraint.ForeignKeyColumnNames;

        public override IList<string> SourceColumnNames =>
            Direction == ForeignKeyConstraintDirection.FromReferencingTable ? Constraint.ForeignKeyColumnNames : Constraint.KeyColumnNames;

        public override RelatedRowCardinality DestinationCardinality
        {
            get
            {
                // Computed once and kept in the nullable field, so later changes to the table
                // descriptors are not reflected.
                if (_destinationCardinality == null)
                    switch (Direction)
                    {
                        case ForeignKeyConstraintDirection.FromReferencingTable:
                            // Moving to the referenced table, each referencing row has exactly one
                            // target, unless some foreign key column is optional on add, in which
                            // case the reference may be absent.
                            _destinationCardinality = SourceColumnNames.Any(name => SourceTableDescriptor.Columns[name].ValueOnAdd == ColumnValueOnAdd.Optional)
                                                             ? RelatedRowCardinality.OneOrNone
                                                             : RelatedRowCardinality.One;
                            break;
                        case ForeignKeyConstraintDirection.ToReferencingTable:
                            // Moving to the referencing rows, at most one row can point at a key
                            // row if the foreign key columns include every column of some key of
                            // the referencing table; otherwise there can be many. Example:
                            // referencing key {OrderId} and foreign key columns [OrderId] leave
                            // nothing after Except, so OneOrNone.
                            _destinationCardinality = DestinationTableDescriptor.Keys.Any(k => !k.Except(DestinationColumnNames).Any())
                                                             ? RelatedRowCardinality.OneOrNone
                                                             : RelatedRowCardinality.Many;
                            break;
                        default:
                            // Reached only for a Direction value outside the two named members.
                            throw new InvalidOperationException("Unexpected value for Direction.");
                    }

                return _destinationCardinality.Value;
            }
        }

        public override RelatedRowCardinality SourceCardinality
        {
            get
            {
                if (_sourceCardinality == null)
                    switch (Direction)
                    {
                        case ForeignKeyConstraintDirection.FromReferencingTable:
                            // The mirror of the reverse case: it counts how many referencing rows
                            // can share one referenced row, using the keys of the referencing
                            // (source) table.
                            _sourceCardinality = SourceTableDescriptor.Keys.Any(k => !k.Except(SourceColumnNames).Any())
                                                        ? RelatedRowCardinality.OneOrNone
                                                        : RelatedRowCardinality.Many;
                            break;
                        case ForeignKeyConstraintDirection.ToReferencingTable:
                            // The mirror of the referencing-to-key case: a key row is referenced
                            // by at most one row through this step, and none if a foreign key
                            // column is optional.
                            _sourceCardinality = DestinationColumnNames.Any(name => DestinationTableDescriptor.Columns[name].ValueOnAdd == ColumnValueOnAdd.Optional)
                                                        ? RelatedRowCardinality.OneOrNone
                                                        : RelatedRowCardinality.One;
                            break;
                        default:
                            throw new InvalidOperationException("Unexpected value for Direction.");
                    }
                return _sourceCardinality.Value;
            }
        }

        private RelatedRowCardinality? _sourceCardinality;

        private RelatedRowCardinality? _destinationCardinality;

        /// <summary>
        /// Appends the constraint name to the base debugger text.
        /// </summary>
        public override string DebuggerDisplayString =>
            StringFormatter.Format("{0} : {1}", base.DebuggerDisplayString, Constraint.Name);

        /// <summary>
        /// Breadth-first search where every step counts as one and only referencing-to-key steps
        /// are followed, skipping optional constraints unless allowOptionalReferences is set. It
        /// returns null when the end is unreachable. When start equals end it also returns null,
        /// because the start is visited from the outset and never becomes a candidate.
        /// </summary>
        public static IEnumerable<ForeignKeyConstraintTransition> FindOneShortestPath(
            IEnumerable<ForeignKeyConstraint> constraints, string startTableName, string endTableName, bool allowOptionalReferences = false)
        {
            if (startTableName == null)
                throw new ArgumentNullException("startTableName");
            if (endTableName == null)
                throw new ArgumentNullException("endTableName");

            // visited holds tables already expanded. candidates maps each discovered but
            // unexpanded table to the best path known so far, stored with its latest step first;
            // the start gets the default, empty path.
            var visited = new HashSet<string> { startTableName };
            var candidates = new Dictionary<string, SinglyLinkedList<ForeignKeyConstraintTransition>>
                {
                    { startTableName, default(SinglyLinkedList<ForeignKeyConstraintTransition>) }
                };
            string currentName = startTableName;
            var bestPath = candidates[startTableName];

            // Materialized once because the constraints are scanned again on every iteration.
            constraints = constraints as ICollection<ForeignKeyConstraint> ?? constraints.ToArray();

            do
            {
                // The length that a path through currentName would have on reaching one of its
                // neighbours.
                var additionalPathSpan = bestPath.Count + 1;

                var steps = GetTransitionsExternalToTableGroup(constraints, new HashSet<string> { currentName },
                                                               null, ForeignKeyConstraintDirection.FromReferencingTable);

                // Tables that were already expanded are skipped: they are expanded in order of
                // path length, so no path found later can be shorter.
                foreach (var step in steps.Where(t => (allowOptionalReferences || !t.Constraint.IsOptional) && !visited.Contains(t.DestinationTableName)))
                {
                    var candidateStepName = step.DestinationTableName;
                    SinglyLinkedList<ForeignKeyConstraintTransition> candidateOldPath;
                    // Adds a new candidate or replaces one with a longer path; an equal-length
                    // path keeps the one found first. Example: current path length 2 gives 3, so a
                    // candidate of length 4 is replaced and one of length 3 is kept.
                    if (!candidates.TryGetValue(candidateStepName, out candidateOldPath) ||
                        !candidateOldPath.IsEmpty && candidateOldPath.Count > additionalPathSpan)
                        candidates[candidateStepName] = bestPath.Prepend(step);
                }

                visited.Add(currentName);
                // The expanded table is removed so the next pick comes only from unexpanded
                // tables; an empty candidate set means the end cannot be reached.
                candidates.Remove(currentName);
                if (!candidates.Any())
                    return null;

                // Picks a candidate with the fewest steps; among equal counts, which one wins
                // depends on the dictionary's enumeration order.
                var nextPair = candidates.Aggregate((a, b) => (a.Value.Count < b.Value.Count) ? a : b);
                currentName = nextPair.Key;
                bestPath = nextPair.Value;

            } while (bestPath.IsEmpty || currentName != endTableName);

            // Paths were built by prepending, so reversing in place gives the steps in order from
            // start to end.
            bestPath.ReverseDestructively();
            return bestPath;
        }

        /// <summary>
        /// A lazy iterator, so the argument handling below runs only on first enumeration.
        /// Constraints whose two tables are both inside the group are skipped, as are those leading
        /// to ignored tables. With a null direction, every outward step from a referencing table
        /// comes before every step into a referencing table.
        /// </summary>
        public static IEnumerable<ForeignKeyConstraintTransition> GetTransitionsExternalToTableGroup(
            [NotNull] IEnumerable<ForeignKeyConstraint> constraints,
            [NotNull] ISet<string> tableNames, ISet<string> ignoredExternalTableNames = null,
            ForeignKeyConstraintDirection? direction = null)
        {
            // Materialized because the constraints may be scanned twice, once for each direction.
            constraints = constraints as ICollection<ForeignKeyConstraint> ?? constraints.ToArray();
            // A null set of ignored tables is treated as empty.
            ignoredExternalTableNames = ignoredExternalTableNames ?? new HashSet<string>();

            if (direction == null || direction == ForeignKeyConstraintDirection.FromReferencingTable)
                foreach (var constraint in constraints)
                    if (tableNames.Contains(constraint.ForeignKeyTableName) && !tableNames.Contains(constraint.KeyTableName)
                        && !ignoredExternalTableNames.Contains(constraint.KeyTableName))
                            yield return new ForeignKeyConstraintTransition(constraint, ForeignKeyConstraintDirection.FromReferencingTable);

            if (direction == null || direction == ForeignKeyConstraintDirection.ToReferencingTable)
                foreach (var constraint in constraints)
                    if (tableNames.Contains(constraint.KeyTableName) && !tableNames.Contains(constraint.ForeignKeyTableName)
                        && !ignoredExternalTableNames.Contains(constraint.ForeignKeyTableName))
                            yield return new ForeignKeyConstraintTransition(constraint, ForeignKeyConstraintDirection.ToReferencingTable);
        }

        /// <summary>
        /// Returns true if, for some key of this step's destination table fully covered by its
        /// destination columns, carrying those columns backward through path returns to that
        /// destination table on columns that all lie in the same key. path must run backward: its
        /// first step ends where this step starts, and each later step ends where the one before
        /// begins. Otherwise ArgumentOutOfRangeException is thrown.
        /// </summary>
        public bool IsRedundantAfterThisPath(IEnumerable<ForeignKeyConstraintTransition> path)
        {
            path = path as ICollection<ForeignKeyConstraintTransition> ?? path.ToArray();

            foreach (var key in DestinationTableDescriptor.Keys)
            {
                // These are the positions of the key's columns within this step's destination
                // columns; a key that is not wholly covered is skipped.
                var destinationKeyIndices = key.Select(n => DestinationColumnNames.IndexOf(n)).ToArray();

                if (destinationKeyIndices.Any(i => i == -1))
                    continue;

                ForeignKeyConstraintTransition currentNode = this;
                foreach (var node in path)
                {
                    if (currentNode.SourceTableDescriptor != node.DestinationTableDescriptor)
                        throw new ArgumentOutOfRangeException("path", StringFormatter.Format(
                            "A step in the path ends at {0}, the next begins at {1}.", node.DestinationTableDescriptor.Name, currentNode.SourceTableDescriptor.Name));

                    // Each position is translated to the column on the current step's source side,
                    // then that column is looked up among the next step's destination columns.
                    // Example: position [1] with source columns [A, B] gives B, and with
                    // destination columns [C, B] the new position is 1.
                    destinationKeyIndices = destinationKeyIndices.Select(i => currentNode.SourceColumnNames[i])
                                                                 .Select(n => node.DestinationColumnNames.IndexOf(n)).ToArray();

                    // The column chain is broken, so this key cannot be followed further and the
                    // next key is tried.
                    if (destinationKeyIndices.Any(i => i == -1))
                        break;
                    // The walk is back at this step's destination table and every column reached
                    // lies in the key, so this step adds nothing the path has not already reached.
                    if (node.SourceTableDescriptor == DestinationTableDescriptor
                        && !destinationKeyIndices.Select(i => node.SourceColumnNames[i]).Except(key).Any())
                            return true;

                    currentNode = node;
                }
            }

            return false;
        }
    }
}
