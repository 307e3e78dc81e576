/*
 * Shows quick-bill project rows in a two-band grid. The constructor builds the designer layout,
 * binds the rows held by the given QuickBillData and passes the grid to GridBase under a fixed
 * settings key. HandleUserPreferences then hides or shows description, comment and biller-note
 * columns from the user's preferences.
 */
#region

using TelveTro.Common.Settings;
using TelveTro.Practice.Billing.QuickBill.Models;
using Infragistics.Win.UltraWinGrid;

#endregion

namespace TelveTro.Practice.Billing.QuickBill.Grids {
    public partial class ProjectGrid : GridBase, IUserPreferencesHandler {
        public ProjectGrid(QuickBillData quickBillData) {
            InitializeComponent();
            GridSettingsKey = "Billing.QuickBill.By.Projects";
            // Replaces the designer-time ProjectRow type with the live row list.
            _projectParentRowBindingSource.DataSource = quickBillData.ProjectRowManager.Rows;
            this.Grid = _projectParentRowSmartGrid;
        }

        public override void HandleUserPreferences() {
            TelveTro.PracticeSchema.Settings.UserPreferences preferences = TelveTro.PracticeSchema.Settings.UserPreferences.Instance;

            UltraGridBand projectBand = _projectParentRowSmartGrid.DisplayLayout.Bands[0];
            projectBand.Columns["EngagementDescription"].Hidden = preferences.BillingEngagementDescriptionHide;
            projectBand.Columns["ProjectDescription"].Hidden = preferences.BillingProjectDescriptionHide;

            // Band 1 is the Children band, which the designer adds second.
            UltraGridBand childBand = _projectParentRowSmartGrid.DisplayLayout.Bands[1];
            childBand.Columns["ActivityDescription"].Hidden = preferences.BillingActivityDescriptionHide;
            childBand.Columns["Comment"].Hidden = preferences.BillingCommentHide;
            childBand.Columns["BillerNote"].Hidden = preferences.BillingBillerNoteHide;
        }
    }
}
