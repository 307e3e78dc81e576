using System;
using System.Collections.Generic;

using TelveTro.Common.Controls.Grid;

namespace TelveTro.Common.Controls.SetupView.DefaultItemDetail {
    /// <summary>
    /// Holds the column descriptors shown in the default item detail.
    /// </summary>
    public interface IDefaultItemDetailModel {
        List<GridColumnDescriptor> ColumnDescriptors { get; }
        /// <summary>
        /// Both properties are get-only, but the List instances they return can still be modified
        /// by callers.
        /// </summary>
        List<GridColumnDescriptor> AlternateColumnDescriptors { get; }
    }

    /// <summary>
    /// Displays the default item detail.
    /// </summary>
    public interface IDefaultItemDetailView {
        event EventHandler ViewLoad;
        /// <summary>
        /// noColumnsDefined is passed with each descriptor, so every CreateControl call receives
        /// it.
        /// </summary>
        void CreateControl(GridColumnDescriptor descriptor, bool noColumnsDefined);
    }
}
