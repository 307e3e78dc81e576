using System;
using System.Data;
using System.Data.Common;
using System.Linq;

using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;

using Infragistics.Win.UltraWinGrid;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	/// <summary>
	/// Sets the staff, rate and cell visibility on the overview screen for the selected sheet
	/// entry.
	/// </summary>
	public class OverviewPresenter : TimeAndExpenseBasePresenter
	{
        #region Public methods.

        public override TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.ITimeAndExpenseEntryView TimeAndExpenseEntryView
        {
            get
            {
                return base.TimeAndExpenseEntryView;
            }
            set 
            { 
                base.TimeAndExpenseEntryView = value; 
                // This cast makes OverviewView the only view type this presenter accepts.
                _overviewView = (OverviewView)value;
            }
        }

        public override void InitializeView()
        {
            base.InitializeView();

            // Do simple initialization here
            _overviewView.UpdateUnitCaption();
            // Entering time for other staff depends on a privilege; the rate and skip flags come
            // from user preferences.
            _overviewView.AllowEntryForOthers = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers);
            _overviewView.HideRate = UserPreferences.Instance.EntryRateHide;
            _overviewView.SkipRate = UserPreferences.Instance.EntryTimeRateSkip;
            _overviewView.SkipSheetDate = UserPreferences.Instance.EntrySheetDateSkip;
            _overviewView.HideStaffDescription = UserPreferences.Instance.EntryStaffDescriptionHide;
        }

        /// <summary>
        /// Used to populate for staff, client, engagement etc during  initialization and there after.
        /// </summary>
        /// <param name="dataRowView"></param>
		public override void InitializeDataRow(DataRow dataRowView)
        {
            // Guards against re-entry, since setting view properties below can trigger another row
            // initialization.
            if (!this._initializingDataRow)
            {
                this._initializingDataRow = true;

                if (dataRowView != null)
                {

                    if (dataRowView.Table.TableName == "Sheet_Entry")
                    {
                        base.InitializeDataRow(dataRowView);

                        // The staff description falls back to an empty string when the row has no
                        // staff.
                        var model = new TimeEntry_SheetEntryModel(dataRowView, ServiceManager.CurrentDataService);
                        this._overviewView.StaffDescription =  (model.StaffView == null ? string.Empty : model.StaffView.Description);

                        // Do needed initialization in a specific order of staff, client, engagement, project, activity.
                        bool allowAmount = (model.StaffKEY != null) && (model.ClientKEY != null) && (model.EngagementKEY != null) && (model.ActivityKEY != null);

                        PrivilegesBase authPriv = ServiceManager.CurrentAuthorization.Privileges;

                        // The amount cell shows for unit-based activities, or for any activity
                        // when the user may view WIP amounts, even if keys are missing.
                        this._overviewView.AmountCellVisible = (model.ActivityView != null && model.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Expense) || authPriv.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_View);
                        // The rate and unit price cells need staff, client, engagement and
                        // activity all set; the project is not required.
                        bool rateCellVisible = allowAmount && model.ActivityView != null && model.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Time;
                        // Time-based rates show only to users who may override the rate.
                        this._overviewView.RateCellVisible = rateCellVisible && authPriv.HasRole(Privileges.CSP_Data_TEEntry_OverideRat);

                        bool unitPriceCellVisible = allowAmount && model.ActivityView != null && model.ActivityView.ActivityMethodKEY == (int)ActivityMethod.Expense;
                        this._overviewView.UnitPriceCellVisible = unitPriceCellVisible;
                    }
                }

                // Reset without try/finally, so an exception above leaves the guard set and later
                // calls do nothing.
                this._initializingDataRow = false;
            }
        }

        /// <summary>
        /// Used to set by the start up view when it calls query dataset.
        /// </summary>
        public override System.Nullable<DateTime> SelectedSheetDate
        {
            set { this._selectedSheetDate = value; }
        }

        public override int? SelectedStaffKey
        {
            set { this._selectedStaffKey = value; }
        }
        #endregion

        #region Protected Members.
        protected override ActivityMethod? Activity
        {
            get
            {
                // Returns null when the current model has no row behind it.
                TimeEntry_SheetEntryModel model = this.CurrentSheetEntryModel;
                if (model.DataSourceRow != null)
                {
                    return model.SheetEntryActivityMethod;
                }
                return null;
            }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Writes through the sheet entry model rather than the row directly.
        /// </summary>
        public void SetUnitPrice(DataRowView sheetEntryView, decimal? unitPrice)
        {
            this.GetSheetEntryModel(sheetEntryView.Row).UnitPrice = unitPrice;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// We get the data updated event ove here so we aren't trying to clear after the refresh
        /// </summary>
        /// <param name="refreshDataOnly">True if data updated only by web service</param>
        protected override void OnDataUpdated(bool refreshDataOnly)
        {
            // In the case of to-do items from staff and client we refresh the same exact way we did during
            // the constructor, and that should not cause the row to be cleared.
            if (!refreshDataOnly)
            {
                // Moves the view to its default record only after a full update; a data-only
                // refresh keeps the current row.
                this.TimeAndExpenseEntryView.GoToDefaultRecord();
            }

            base.OnDataUpdated(refreshDataOnly);
        }
        #endregion

        OverviewView _overviewView;
        bool _initializingDataRow = false;
	}
}
