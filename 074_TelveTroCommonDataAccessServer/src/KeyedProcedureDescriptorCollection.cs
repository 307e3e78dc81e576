/*
 * Keeps procedure descriptors keyed by Name with ordinal comparison; TryGetValue gives false and
 * null while the inner lookup dictionary does not yet exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.Common.DataAccess.Server
{
    public class KeyedProcedureDescriptorCollection : KeyedCollection<string, ProcedureDescriptor>
    {
        public KeyedProcedureDescriptorCollection()
            : base(StringComparer.Ordinal)
        {
        }

        protected override string GetKeyForItem(ProcedureDescriptor item) => item.Name;

        /// <summary>
        /// The null check on Dictionary lets a lookup in an empty collection simply fail.
        /// </summary>
        public bool TryGetValue(string key, out ProcedureDescriptor value)
        {
            value = null;
            return Dictionary != null && Dictionary.TryGetValue(key, out value);
        }
    }
}
