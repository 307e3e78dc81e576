/*
 * Shows a filter data set in a container that fills its parent and records whether the user
 * changed anything since the last load. LoadContainer unhooks the previous data set, binds the new
 * one and a filter id, then watches FilterLine and FilterSelect row changes and clears the dirty
 * flag. EndCurrentEdit commits pending control and binding edits; Dispose unhooks the watched
 * tables.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Practice.Reports.PrintScreen
{
    /// <summary>
    /// The filter lines on the report options tab: a FilterContainer loaded with the report's
    /// filter data for the layout's filter base, which notes whether the user changed anything.
    /// </summary>
    internal class ReportOptionsFilterContainerControl : FilterContainer
    {
        private bool _isDirty;

        public ReportOptionsFilterContainerControl()
        {
            Dock = DockStyle.Fill;
            SelectionItemsChanged += (sender, e) => _isDirty = true;
        }

        public bool IsDirty => _isDirty;

        /// <summary>The id of the Filter row the container shows, or 0 when there is none.</summary>
        public int CurrentFilterID => FilterID is int id ? id : 0;

        public void LoadContainer(int filterBase, int filterKey, FilterConfigurationDataSet filterData)
        {
            // Unhook before rebinding, because afterwards DataSource refers to the new data set
            // and the old tables could no longer be unhooked.
            DetachChangeHandlers();
            SetFilterByDataSource(filterBase, filterData);
            // A key of 0 falls back to the first Filter row's id; with no Filter rows it stays 0.
            if (filterKey == 0 && filterData.Filter.Count > 0)
            {
                filterKey = filterData.Filter[0].FilterID;
            }
            SetDataSourceAndFilterID(filterData, filterKey);
            filterData.FilterLine.RowChanged += FilterDataChanged;
            filterData.FilterSelect.RowChanged += FilterDataChanged;
            // Cleared last, so a fresh load starts clean.
            _isDirty = false;
        }

        public void EndCurrentEdit()
        {
            if (DataSource == null)
            {
                return;
            }
            SaveSelectionControls();
            BindingContext[DataSource, "Filter"].EndCurrentEdit();
            BindingContext[DataSource, "FilterLine"].EndCurrentEdit();
        }

        private void FilterDataChanged(object sender, DataRowChangeEventArgs e)
        {
            _isDirty = true;
        }

        private void DetachChangeHandlers()
        {
            if (DataSource != null)
            {
                DataSource.FilterLine.RowChanged -= FilterDataChanged;
                DataSource.FilterSelect.RowChanged -= FilterDataChanged;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooking keeps the data set's events from holding a reference to this disposed
                // control.
                DetachChangeHandlers();
            }
            base.Dispose(disposing);
        }
    }
}
