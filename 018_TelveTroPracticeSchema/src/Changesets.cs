/*
 * Describes recorded changesets (key, UTC end date, database user, host, program and Windows user)
 * and stores them in a collection indexed by their integer key.
 */
using System;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using System.Collections.ObjectModel;

namespace TelveTro.PracticeSchema
{
    public class ChangesetCollection : KeyedCollection<int, Changeset>
    {
        /// <summary>
        /// Lookups by key use ChangesetKey, so adding a second changeset with an existing key makes
        /// the base collection throw.
        /// </summary>
        protected override int GetKeyForItem(Changeset item)
        {
            return item.ChangesetKey;
        }
    }

    public class Changeset
    {
        public Changeset(int changesetKey)
        {
            this.ChangesetKey = changesetKey;
        }

        /// <summary>
        /// Changeset_KEY
        /// </summary>
        public int ChangesetKey { get; private set; }

        public DateTime ResolvedEndDateUtc { get; set; }

        public string UserName { get; set; }

        public string HostName { get; set; }

        public string ProgramName { get; set; }

        public string WindowsUserName { get; set; }
    }
}
