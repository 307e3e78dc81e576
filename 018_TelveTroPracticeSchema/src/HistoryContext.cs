/*
 * Carries shared state while history is gathered: the data service, the collected History rows,
 * and changesets indexed by key. Both collections start empty, and the constructor rejects a null
 * data service.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using System;
using TelveTro.PracticeSchema;

namespace TelveTro.PracticeSchema
{
    public class HistoryContext
    {
        public HistoryContext([NotNull] IDataService dataService)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            this.DataService = dataService;
            this.HistoryCollection = new List<History>();
            this.Changesets = new ChangesetCollection();
        }

        public ICollection<History> HistoryCollection { get; private set; }

        public IDataService DataService { get; private set; }

        public ChangesetCollection Changesets { get; private set; }
    }
}
