/*
 * Identifies the row a history entry belongs to by entity and row key; the display identifier
 * travels alongside but takes no part in equality or hashing, so changing it does not alter
 * lookups.
 */
using System;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    public class HistoryIdentity
    {
        public bool Equals(HistoryIdentity other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // object.Equals is used, so two null row keys count as equal.
            return Equals(other.Entity, this.Entity) && Equals(other.RowKey, this.RowKey);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Only exact HistoryIdentity instances compare equal here; subclasses are rejected.
            if (obj.GetType() != typeof(HistoryIdentity))
            {
                return false;
            }
            return Equals((HistoryIdentity)obj);
        }

        public override int GetHashCode()
        {
            // Null parts hash as 0, matching the null-tolerant comparison in Equals.
            return (((Entity != null) ? Entity.GetHashCode() : 0) * 397) ^ ((RowKey != null) ? RowKey.GetHashCode() : 0);
        }

        public HistoryIdentity([NotNull] IEntity entity, string rowKey, string rowIdentifier)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            this.Entity = entity;
            this.RowKey = rowKey;
            this.RowIdentifier = rowIdentifier;
        }

        public IEntity Entity { get; private set; }

        public string RowKey { get; private set; }

        public string RowIdentifier { get; set; }
    }
}
