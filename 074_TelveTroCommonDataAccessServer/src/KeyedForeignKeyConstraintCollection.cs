/*
 * Holds foreign key constraints keyed by their Name using ordinal, case-sensitive comparison, and
 * adds a TryGetValue that also works before any item has been added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.Common.DataAccess.Server
{
    public class KeyedForeignKeyConstraintCollection : KeyedCollection<string, ForeignKeyConstraint>
    {
        public KeyedForeignKeyConstraintCollection()
            : base(StringComparer.Ordinal)
        {
        }

        /// <summary>
        /// A duplicate constraint name throws, as KeyedCollection does for repeated keys.
        /// </summary>
        public KeyedForeignKeyConstraintCollection(IEnumerable<ForeignKeyConstraint> constraints): this()
        {
            foreach (var constraint in constraints)
                Add(constraint);
        }

        protected override string GetKeyForItem(ForeignKeyConstraint item) => item.Name;

        /// <summary>
        /// Returns false with a null value while the inner dictionary has not been created, instead
        /// of dereferencing it.
        /// </summary>
        public bool TryGetValue(string key, out ForeignKeyConstraint value)
        {
            value = null;
            return Dictionary != null && Dictionary.TryGetValue(key, out value);
        }
    }
}
