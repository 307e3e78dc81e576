/*
 * Describes a link from fields of a parent to fields of a child entity. It is stored as a map from
 * each parent field to the child field at the same position. When no child fields are given, each
 * parent field maps to itself.
 */
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace TelveTro.Common.DataAccess.Server
{
    public class EntityRelationship
    {
        public EntityRelationship([NotNull] IList<FieldReference> parentColumns, [NotNull] IEntity child, [CanBeNull] IList<FieldReference> childColumns = null)
        {
            if (parentColumns == null)
                throw new System.ArgumentNullException("parentColumns");

            // Checking the counts up front keeps the loop below from indexing past the shorter
            // list.
            if (childColumns == null)
                childColumns = parentColumns;
            else if (childColumns.Count != parentColumns.Count)
                throw new System.ArgumentException("Parent/child column counts not equal.", "childColumns");

            if (child == null)
                throw new System.ArgumentNullException("child");

            // SortedList orders entries by parent field and throws on a duplicate key, so the same
            // parent field cannot appear twice.
            ColumnMap = new SortedList<FieldReference, FieldReference>();
            for (int i = 0; i < parentColumns.Count; ++i)
                ColumnMap.Add(parentColumns[i], childColumns[i]);

            Child = child;
        }

        /// <summary>
        /// The cast to object makes the null test a pure reference check that ignores any ==
        /// overload. A null childColumn passes a null list on, so the parent column maps to itself.
        /// </summary>
        public EntityRelationship([NotNull] FieldReference parentColumn, [NotNull] IEntity child, [NotNull] FieldReference childColumn = null)
            : this(new[] { parentColumn }, child, (object) childColumn != null ? new[] { childColumn } : null)
        {
        }

        /// <summary>
        /// A map from the parent fields to the child fields
        /// </summary>
        [NotNull]
        public IDictionary<FieldReference, FieldReference> ColumnMap { get; private set; }

        /// <summary>
        /// The child entity
        /// </summary>
        [NotNull]
        public IEntity Child { get; private set; }
    }
}
