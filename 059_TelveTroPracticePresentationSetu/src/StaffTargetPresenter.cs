/*
 * Shows one staff member's target date ranges in a grid view, where each row of the facade's
 * target range table is wrapped in a StaffTargetRangeModel. Assigning StaffTargetView hooks the
 * presenter to the view's events, and setting StaffKey reloads the list through Refresh. New rows
 * get a freshly allocated key and a one-year range that either continues from the staff member's
 * latest range or covers the current calendar year. The row handlers validate models before a row
 * is left or updated, colour overridden billable amounts, limit the billing rate types that can be
 * picked, and remove abandoned new rows. StaffSetupFacade must be set before a row is added, and
 * without it loading yields an empty list.
 */
using TelveTro.Common.Glossary;
using System;
using TelveTro.Common.DataService;
using System.Data;

using CSPFacade = TelveTro.Practice.Core.Facade.StaffSetupFacade;

using CSSetup = TelveTro.Practice.Presentation.Setup.StaffTargetView;
namespace TelveTro.Practice.Presentation.Setup
{
    using System.Drawing;

    using Common;
    using Common.Glossary;
    using Common.Models;

    using Controls.Grid;

    using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;

    using PracticeSchema;
    using PracticeSchema.Enumerations;

    /// <summary>
    /// Staff Target setup presenter.
    /// </summary>
    public class StaffTargetPresenter
    {
        /// <summary>
        /// The data service.
        /// </summary>
        private readonly ICommonDataService _dataService = ServiceManager.CurrentDataService;
        
        /// <summary>
        /// The staff target view.
        /// </summary>
        private StaffTargetView _staffTargetView;

        /// <summary>
        /// Gets or sets the staff target view.
        /// </summary>
        public CSSetup StaffTargetView
        {
            get
            {
                return this._staffTargetView;
            }

            set
            {
                // Detaches the add, cancel, deactivate, initialize, refresh and delete handlers
                // from the view being replaced before the new view is stored.
                if (this._staffTargetView != null)
                {
                    this._staffTargetView.AddingNew -= this._staffTargetView_AddingNew;
                    this._staffTargetView.CancelEntryUpdate -= _staffTargetView_CancelEntryUpdate;
                    this._staffTargetView.RowDeactivating -= _staffTargetView_RowDeactivating;
                    this._staffTargetView.InitializeRow -= _staffTargetView_InitializeRow;
                    this._staffTargetView.DataRefreshRequested -= this._staffTargetView_DataRefreshRequested;
                    this._staffTargetView.Deleting -= _staffTargetView_Deleting;
                }

                this._staffTargetView = value;

                // Attaching does not load any data, so rows appear only after Refresh runs from
                // the StaffKey setter or a DataRefreshRequested event.
                this._staffTargetView.AddingNew += this._staffTargetView_AddingNew;
                this._staffTargetView.CancelEntryUpdate += _staffTargetView_CancelEntryUpdate;
                this._staffTargetView.RowDeactivating += _staffTargetView_RowDeactivating;
                this._staffTargetView.InitializeRow += _staffTargetView_InitializeRow;
                this._staffTargetView.DataRefreshRequested += this._staffTargetView_DataRefreshRequested;
                this._staffTargetView.Deleting += _staffTargetView_Deleting;
                this._staffTargetView.UpdatingRow += _staffTargetView_UpdatingRow;
                this._staffTargetView.RowActivating += _staffTargetView_RowActivating;
            }
        }

        /// <summary>
        /// When a row becomes active, its model supplies the billing rate type keys it may use, and
        /// the rate type editor in that row is filtered to exactly those keys.
        /// </summary>
        private static void _staffTargetView_RowActivating(object sender, RowEventArgs e)
        {
            var model = (StaffTargetRangeModel)e.Row.ListObject;
            if (model != null)
            {
                var possibleBillingRateTypeKeys = model.PossibleBillingRateTypeKeys;
                // An empty key list means no rate type can be chosen, so a row error is set whose
                // message includes the singular glossary term for the provider.
                if (possibleBillingRateTypeKeys.Count == 0)
                {
                    model.DataSourceRow.RowError = StringFormatter.Format(SetupStrings.StaffTargetPresenter_StaffDoesNotHaveRatesError, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Provider, null, null).Singular });
                }

                ((BillingRateTypeSearchTextBox)e.Row.Cells["BillingRateTypeDescription"].EditorComponentResolved).FilterByRateTypeKeys = model.PossibleBillingRateTypeKeys;
            }
        }

        /// <summary>
        /// The staff target view_ updating row.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void _staffTargetView_UpdatingRow(object sender, CancelableRowEventArgs e)
        {
            var model = e.Row.ListObject as StaffTargetRangeModel;
            if (model != null)
            {
                // Old errors are cleared first so that only the result of this validation remains,
                // and a true result from Validate cancels the update.
                model.ClearErrors();
                e.Cancel = model.Validate();
            }
        }

        private static void _staffTargetView_Deleting(object sender, ModelEventArgs<StaffTargetRangeModel> e)
        {
            // Deletion is handed to the model itself, and the presenter does not touch the table
            // here.
            e.Model.DeleteRecord();
        }

        /// <summary>
        /// The staff target view_ data refresh requested.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void _staffTargetView_DataRefreshRequested(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// The staff target view_ initialize row.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void _staffTargetView_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            var model = e.Row.ListObject as StaffTargetRangeModel;
            if (model != null)
            {
                // Overridden amounts turn red, and the else branch resets the colour so a row that
                // loses the override looks normal when it is initialized again.
                if (model.BillableAmountOverridden)
                {
                    e.Row.Cells["BillableAmount"].Appearance.ForeColor = Color.Red;
                }
                else
                {
                    e.Row.Cells["BillableAmount"].Appearance.ForeColor = SystemColors.WindowText;
                }
            }
        }

        /// <summary>
        /// The staff target view_ row deactivating.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void _staffTargetView_RowDeactivating(object sender, ModelEventArgs<StaffTargetRangeModel> e)
        {
            var model = e.Model;
            // This runs before the checks below and is skipped when there is no model.
            if (model != null)
            {
                model.ClearErrors();
                model.Validate();
            }

            // If the first validation leaves any error text, the row cannot be left, and its edits
            // are not committed.
            if (model != null && model.Error.Length > 0)
            {
                e.Cancel = true;
                return;
            }

            // Only a row in the Modified state has its pending edit committed with EndEdit.
            if (model != null && model.DataSourceRow.RowState == DataRowState.Modified)
            {
                model.DataSourceRow.EndEdit();
            }

            // Validation runs again on the committed row, and its result decides whether leaving
            // the row is cancelled.
            if (model != null)
            {
                model.ClearErrors();
                e.Cancel = model.Validate();
            }
        }

        /// <summary>
        /// The staff target view_ cancel entry update.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void _staffTargetView_CancelEntryUpdate(object sender, ModelEventArgs<StaffTargetRangeModel> e)
        {
            // AddingNew puts the new row into the table at once, so cancelling a new entry has to
            // remove it again, while a Detached row was never added and is left alone.
            if (e.IsAddNewModel == true
                && e.Model.DataSourceRow.RowState != DataRowState.Detached)
            {
                e.Model.DataSourceRow.Table.Rows.Remove(e.Model.DataSourceRow);
            }
        }

        /// <summary>
        /// The _staff target view_ adding new.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void _staffTargetView_AddingNew(object sender, ModelEventArgs<StaffTargetRangeModel> e)
        {
            // Builds the row from the facade's target range table, so StaffSetupFacade must be
            // set, and gives it a unique key from the data service and the current staff key.
            var newRow = this.StaffSetupFacade.StaffTargetRangeTable.NewRow();
            newRow[StaffTargetRangeEntity.StaffTargetRangeKey] = this._dataService.AllocateUniqueIdentifier(StaffTargetRangeEntity.Instance);
            newRow[StaffTargetRangeEntity.StaffKey] = this.StaffKey;
            var lowerInclusive = DateTime.Today;
            
            // By default the range is the current calendar year: if today falls in year Y, it runs
            // from 1 January Y to 31 December Y.
            lowerInclusive = new DateTime(lowerInclusive.Year, 1, 1);
            var endDate = new DateTime(lowerInclusive.Year, 12, 31);

            // Fetches this staff member's ranges sorted by EndingDate ascending, so the last
            // element holds the latest ending date.
            DataRow[] rows = this.StaffSetupFacade.StaffTargetRangeTable.Select(
                string.Format(
                    new DataSetExpressionFormatter(), 
                    "{0:@} = {1}", 
                    StaffTargetRangeEntity.StaffKey, 
                    this.StaffKey), 
            StaffTargetRangeEntity.EndingDate);
            if (rows.Length != 0)
            {
                // A new range starts the day after the latest end and lasts one year less a day,
                // so a latest end of 31 March Y gives 1 April Y to 31 March Y+1.
                lowerInclusive = ((DateTime)rows[rows.Length - 1][StaffTargetRangeEntity.EndingDate]).AddDays(1);
                endDate = lowerInclusive.AddYears(1).Subtract(new TimeSpan(1, 0, 0, 0));
            }

            newRow[StaffTargetRangeEntity.LowerDateInclusive] = lowerInclusive;
            newRow[StaffTargetRangeEntity.EndingDate] = endDate;
            // UpperDateExclusive is always the day after EndingDate, which makes the range
            // half-open.
            newRow[StaffTargetRangeEntity.UpperDateExclusive] = ((DateTime)newRow[StaffTargetRangeEntity.EndingDate]).AddDays(1);

            // The row is added to the table before the model is bound to it, which is why a
            // cancelled new entry must later be removed from the table.
            this.StaffSetupFacade.StaffTargetRangeTable.Rows.Add(newRow);
            newRow.EndEdit();

            // Reuses a model the view supplied, or else creates one, then binds it to the new row
            // and returns it through e.Model.
            var staffTargetRange = e.Model ?? new StaffTargetRangeModel(this._dataService);
            staffTargetRange.DataService = ServiceManager.CurrentDataService;
            staffTargetRange.DataSourceRow = newRow;
            e.Model = staffTargetRange;
        }

        /// <summary>
        /// Gets or sets the staff setup facade.
        /// </summary>
        public CSPFacade StaffSetupFacade { get; set; }

        /// <summary>
        /// The _staff key.
        /// </summary>
        private int _staffKey;

        /// <summary>
        /// Gets or sets the staff key.
        /// </summary>
        public int StaffKey
        {
            get
            {
                return this._staffKey;
            }

            set
            {
                this._staffKey = value;
                // Any change of key reloads the grid at once, and Refresh does nothing until a
                // view has been assigned.
                this.Refresh();
            }
        }

        /// <summary>
        /// The refresh.
        /// </summary>
        public void Refresh()
        {
            if (this._staffTargetView != null)
            {
                if (this._staffTargetView.DataSource != null)
                {
                    // The list that is currently bound is emptied before a new list replaces it.
                    this._staffTargetView.DataSource.Clear();
                }

                this._staffTargetView.DataSource = this.GetStaffTargets(this.StaffKey);
            }
        }

        /// <summary>
        /// The _get staff ranges.
        /// </summary>
        /// <param name="staffKey">
        /// The staff key.
        /// </param>
        /// <returns>
        /// The <see cref="ModelList{StaffTargetRangeModel}"/>.
        /// </returns>
        private ModelList<StaffTargetRangeModel> GetStaffTargets(int staffKey)
        {
            var ranges = new ModelList<StaffTargetRangeModel>();
            // Returns an empty list when there is no facade or it has no table named
            // "Staff_Target_Range", so the grid then shows no rows.
            if (this.StaffSetupFacade != null)
            {
                if (this.StaffSetupFacade.Tables.Contains("Staff_Target_Range"))
                {
                    // The rows are filtered by staff key but, unlike the lookup in AddingNew, they
                    // are not sorted.
                    var rows = this.StaffSetupFacade.Tables["Staff_Target_Range"].Select(
                        string.Format(
                            new DataSetExpressionFormatter(),
                            "{0:@} = {1}",
                            StaffTargetRangeEntity.StaffKey,
                            staffKey));

                    foreach (var row in rows)
                    {
                        // Each matching row is wrapped in a new model that shares the presenter's
                        // data service.
                        ranges.Add(new StaffTargetRangeModel(this._dataService) { DataSourceRow = row });
                    }
                }
            }

            return ranges;
        }
    }
}
