/*
 * Event arguments that carry the key of the owner that became active. The key is set once at
 * construction and can only be read afterwards.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.View.CalendarControls {
    public class ActiveOwnerChangedArgs : EventArgs {
        private readonly string _ownerKey;

        public ActiveOwnerChangedArgs([NotNull] string ownerKey) {
            _ownerKey = ownerKey;
        }

        [NotNull]
        public string OwnerKey {
            get { return _ownerKey; }
        }
    }
}
