using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;

namespace TelveTro.Common.Controls.SetupView.SearchFilterControl {
    /// <summary>
    /// Inherits INotifyPropertyChanged, so bindings can observe changes to settable members such as
    /// HideFilterControls, Width and SearchFields.
    /// </summary>
    public interface ISearchFilterModel : INotifyPropertyChanged {
        /// <summary>
        /// Gets the entity name.
        /// </summary>
        string EntityName { get; }

        /// <summary>
        /// Gets the filter about of the search filter control.
        /// </summary>
        int FilterId { get; }

        /// <summary>
        /// Gets or sets that a value indicating whether the filter controls should be hidden.
        /// </summary>
        bool? HideFilterControls { get; set; }

        /// <summary>
        /// Gets access to the filter settings to allow for the restoring and saving of filter settings.
        /// </summary>
        IFilterSettings FilterSettings { get; }

        /// <summary>
        /// Gets or sets the width of the search filter control.
        /// </summary>
        int Width { get; set; }

        /// <summary>
        /// Gets the default search text that is displayed.
        /// </summary>
        string DefaultSearchText { get; }

        GridColumnDescriptor[] SearchFields { get;  set; }

        /// <summary>
        /// The signature matches CancelEventHandler, so this can be attached directly to such an
        /// event and can set e.Cancel.
        /// </summary>
        void ApplyingFilterEventHandler(object sender, CancelEventArgs e);

        /// <summary>
        /// The signature matches a handler taking ApplyFilterEventArgs, so it can be attached
        /// directly as well.
        /// </summary>
        void ApplyFilterEventHandler(object sender, ApplyFilterEventArgs e);
    }
}
