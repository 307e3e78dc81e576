using System.Data;

namespace TelveTro.Common.Controls {
    /// <summary>
    /// Implemented by controls that hold the currently active filters.
    /// </summary>
    public interface IActiveFilterControl {
        /// <summary>
        /// Gets or sets the data set holding the active filters.
        /// </summary>
        DataSet ActiveFiltersDataSet {
            // The setter lets a data set built outside the control be handed in.
            get;
            set;
        }
    }
}
