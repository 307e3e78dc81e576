/*
 * Cancelable event data naming a PropertyIds value fixed at construction, plus an optional column
 * and layout, either of which may be null as the CanBeNull annotations mark. Handlers may set
 * Cancel.
 */
using System.ComponentModel;

using Infragistics.Win.UltraWinGrid;

using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Grid {
    public class GridSettingsSavingEventArgs :System.ComponentModel.CancelEventArgs {
        public GridSettingsSavingEventArgs(PropertyIds propertyId) {
            PropertyId = propertyId;
        }

        public PropertyIds PropertyId { get; private set; }
        [CanBeNull] public UltraGridColumn Column { get; set; }
        [CanBeNull] public UltraGridLayout Layout { get; set; }
    }
}
