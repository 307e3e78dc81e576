/*
 * Drives a staff benefit screen with two grids: a pager-backed list of benefits for active staff,
 * and an entry grid for the benefit row the user picks. Assigning a view subscribes the presenter
 * to its events. Each applied filter rebuilds the benefit query and empties the entry grid.
 * Selecting a row sets the edit and delete flags and loads that benefit's entries for the chosen
 * date range. The staff menu items and row double-clicks open the staff setup screen through
 * OnTheFlyStarter, and RefreshData repeats the benefit query with the view's current filter.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class ManageStaffBenefitPresenter
    {
        private ManageStaffBenefitView _manageBenefitEntryView;
        public ManageStaffBenefitView ManageBenefitEntryView { get
            {
                return _manageBenefitEntryView;
            }
            set
            {
                // Handlers are detached from the outgoing view first, so a replaced view no longer
                // drives this presenter, and assigning the same view twice does not subscribe each
                // handler twice.
                if (_manageBenefitEntryView != null)
                {
                    //Remove from old value
                    _manageBenefitEntryView.RowSelected -= _manageBenefitEntryView_RowSelected;
                    _manageBenefitEntryView.RowDoubleClicked -= _manageBenefitEntryView_RowDoubleClicked;
                    _manageBenefitEntryView.InitializeGridLayout -= _manageBenefitEntryView_InitializeGridLayout;
                    _manageBenefitEntryView.FilterApplied -= _manageBenefitEntryView_FilterApplied;
                    _manageBenefitEntryView.BenefitSelectionTypeChanged -= _manageBenefitEntryView_BenefitSelectionTypeChanged;
                    _manageBenefitEntryView.AddStaffMenuClicked -= _manageBenefitEntryView_AddStaffMenuClicked;
                    _manageBenefitEntryView.EditStaffMenuClicked -= _manageBenefitEntryView_EditStaffMenuClicked;
                    _manageBenefitEntryView.DeleteStaffMenuClicked -= _manageBenefitEntryView_DeleteStaffMenuClicked;
                }


                _manageBenefitEntryView = value;


                if (_manageBenefitEntryView != null)
                {
                    _manageBenefitEntryView.RowSelected += _manageBenefitEntryView_RowSelected;
                    _manageBenefitEntryView.RowDoubleClicked += _manageBenefitEntryView_RowDoubleClicked;
                    _manageBenefitEntryView.InitializeGridLayout += _manageBenefitEntryView_InitializeGridLayout;
                    _manageBenefitEntryView.FilterApplied += _manageBenefitEntryView_FilterApplied;
                    _manageBenefitEntryView.BenefitSelectionTypeChanged += _manageBenefitEntryView_BenefitSelectionTypeChanged;
                    _manageBenefitEntryView.AddStaffMenuClicked += _manageBenefitEntryView_AddStaffMenuClicked;
                    _manageBenefitEntryView.EditStaffMenuClicked += _manageBenefitEntryView_EditStaffMenuClicked;
                    _manageBenefitEntryView.DeleteStaffMenuClicked += _manageBenefitEntryView_DeleteStaffMenuClicked;

                    // These two settings are applied each time a non-null view is attached; the
                    // add permission is read once here and is not checked again while the view
                    // stays attached.
                    ManageBenefitEntryView.RowSelectorsHidden = true;

                    ManageBenefitEntryView.StaffAllowAddNew = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
                }
            }
        }

        private void _manageBenefitEntryView_DeleteStaffMenuClicked(object sender, EventArgs e)
        {
            // Only the first returned key is passed on, so with several staff selected only the
            // first is deleted.
            var staffs = _manageBenefitEntryView.RetrieveSelectedStaffKeys();
            // The factory lambda creates a fresh StaffSetupScreen for the operation; "staff_KEY"
            // names the key column the screen is opened on.
            OnTheFlyStarter opener = new OnTheFlyStarter(onStart => new StaffSetupScreen());
            opener.DeleteOnTheFly(_manageBenefitEntryView, "staff_KEY", staffs[0]);
        }

        private void _manageBenefitEntryView_EditStaffMenuClicked(object sender, EventArgs e)
        {
            var staffs = _manageBenefitEntryView.RetrieveSelectedStaffKeys();
            OnTheFlyStarter opener = new OnTheFlyStarter(onStart => new StaffSetupScreen());
            opener.EditOnTheFly(_manageBenefitEntryView, "staff_KEY", staffs[0]);
        }

        private void _manageBenefitEntryView_AddStaffMenuClicked(object sender, EventArgs e)
        {
            OnTheFlyStarter opener = new OnTheFlyStarter(onStart => new StaffSetupScreen());
            // An empty key is passed because an added staff record has no key yet.
            opener.AddOnTheFly(_manageBenefitEntryView, "staff_KEY", String.Empty);


        }

        void _manageBenefitEntryView_BenefitSelectionTypeChanged(object sender, EventArgs e)
        {
            // With no benefit row selected, the entry grid keeps its current contents when the
            // selection type changes.
            var selectedEntryRow = _manageBenefitEntryView.GetSelectedStaffBenefit();
            if (selectedEntryRow != null)
                PopulateStaffBenefitEntryGrid(selectedEntryRow);
        }

        void _manageBenefitEntryView_FilterApplied(object sender, ApplyFilterEventArgs e)
        {
            // The benefit list is reloaded first. The null argument then gives the entry grid a
            // schema-only dataset, a zero beginning balance and the generic dialog text.
            LoadStaffBenefitGrid(e);

            PopulateStaffBenefitEntryGrid(null); // We want to clear the entry grid on a filter.
        }


        /// <summary>
        /// Static because it only touches the layout in the event args. Entry cells can take focus
        /// but not be edited, rows can't be deleted, and the Comments column is forced visible with
        /// the default style.
        /// </summary>
        private static void _manageBenefitEntryView_InitializeGridLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand subGridBand = e.Layout.Bands["StaffBenefitEntryModel"];
            subGridBand.Override.AllowDelete = DefaultableBoolean.False;

            foreach (UltraGridColumn column in subGridBand.Columns)
            {
                column.CellActivation = Activation.ActivateOnly;
                if (column.Key == "Comments")
                {
                    column.Hidden = false;
                    column.Style = ColumnStyle.Default;
                }
            }
        }

        private void _manageBenefitEntryView_RowDoubleClicked(object sender, ModelEventArgs e)
        {
            // Any model that is not a StaffBenefitModel is rejected with an exception instead of
            // being ignored.
            var staffBenefitModel = e.Model as StaffBenefitModel;
            if (staffBenefitModel == null)
                throw new ArgumentException("The Model passed in must be a StaffBenefitModel");

            // Own rows need the View privilege and other staff's rows need View_Others. For
            // example, a user whose staff key is 5 double-clicking a row for staff 7 needs
            // View_Others, or nothing happens.
            if ((staffBenefitModel.StaffKey == ServiceManager.CurrentAuthorization.StaffKey &&
                 ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View)) ||
                (staffBenefitModel.StaffKey != ServiceManager.CurrentAuthorization.StaffKey &&
                 ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View_Others)))
            {
                EditStaff(staffBenefitModel);
            }
        }

        void _manageBenefitEntryView_RowSelected(object sender, ModelEventArgs e)
        {
            var staffBenefitModel = e.Model as StaffBenefitModel;
            if (staffBenefitModel == null)
                throw new ArgumentException("The row passed in must be a StaffBenefit row.");


            // Edit depends on whether the row belongs to the current user, using View for self and
            // Edit_Others for others; delete uses the same privilege in both branches.
            if (staffBenefitModel.StaffKey == ServiceManager.CurrentAuthorization.StaffKey)
            {
                ManageBenefitEntryView.StaffAllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View);
                ManageBenefitEntryView.StaffAllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
            }
            else
            {
                ManageBenefitEntryView.StaffAllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others);
                ManageBenefitEntryView.StaffAllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
            }


            // Loading the entries happens after the flags are set, so the view has its edit and
            // delete state before the entry grid changes.
            PopulateStaffBenefitEntryGrid(staffBenefitModel); // Populate the staff benefit entry grid with this info.
        }

        #region Staff Benefit Grid Methods

        private void LoadStaffBenefitGrid(ApplyFilterEventArgs currentFilter)
        {
            var dataService = ServiceManager.CurrentDataService;

            // The security helper gets the self privilege with the staff key field, the two others
            // privileges with the office key field, and a lambda that turns an office restriction
            // into a set of allowed staff keys.
            Expression staffRestriction = TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(
                                        dataService,
                                        Privileges.CSP_Data_Staff_Benefits_View_Self, Fields.StaffKey,
                                        Privileges.CSP_Data_Staff_Benefits_View_Others_MOSS, Privileges.CSP_Data_Staff_Benefits_View_Others_MOSO,
                                        Fields.OfficeKey,
                                        officeRestriction => Fields.StaffKey.In(Entities.Staff.Restrict(officeRestriction).DropAllBut(Fields.StaffKey)));

            // Restrictions are combined in this order: default benefit query, search filter on the
            // benefit key, active staff only, then the security restriction.
            Expression staffBenefitExpression = StaffBenefitModel.GetDefaultExpression()
                .Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.StaffBenefitKey, currentFilter))
                .Restrict(Fields.StaffStatusKey == StaffStatus.Active)
                .Restrict(staffRestriction);

            // The pager lives on the view, so it is reused across filters by swapping its
            // expression and refreshing. Only the first load creates one, keyed on the benefit key
            // and ordered by staff_id.
            if (ManageBenefitEntryView.StaffBenefitDataPager != null) //reuse previous pager
            {
                ManageBenefitEntryView.StaffBenefitDataPager.UpdateDataExpression(staffBenefitExpression);
                ManageBenefitEntryView.StaffBenefitDataPager.Refresh();
            }
            else //new pager
                ManageBenefitEntryView.StaffBenefitDataPager = new DataPager(new DataPager.ConstructorParameters
                {
                    DataService = dataService,
                    DataExpression = staffBenefitExpression,
                    TableKeyColumnDescriptors = new[] { StaffBenefitEntity.StaffBenefitKey },
                    ColumnsToRetrieve = _staffBenefitFields,
                    OrderBy = new []{ "staff_id" },
                });
        }

        private void PopulateStaffBenefitEntryGrid(StaffBenefitModel staffBenefitModel)
        {
            // The schema is filled before any data, so the grid gets its columns even when no
            // benefit is selected and nothing is merged.
            DataSet benefitEntryDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            StaffBenefitEntryEntity.Instance.FillSchema(benefitEntryDataSet, false);
            // The balance stays 0 unless a benefit is selected and the mode is not AllEntries. For
            // example, a benefit with BeginningBalance 40 passes 40 in the year modes and 0 in
            // AllEntries.
            decimal beginningBalance = 0;

            var benefitTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Singular;

            if (staffBenefitModel != null)
            {
                // Rows from the query are merged into the schema-filled dataset, not used
                // directly, so the columns from FillSchema are kept.
                benefitEntryDataSet.Merge(LoadStaffBenefitEntryGrid(staffBenefitModel, ManageBenefitEntryView.BenefitSelectionType));
                ManageBenefitEntryView.AllowAddNew = false;
                ManageBenefitEntryView.DialogText = StringFormatter.Format(SetupStrings.ManageStaffBenefitPresenter_StaffBenefitDialogText, benefitTerm,
                    staffBenefitModel.StaffId, staffBenefitModel.ActivityDescription);

                if (ManageBenefitEntryView.BenefitSelectionType != BenefitSelectionType.AllEntries)
                    beginningBalance = staffBenefitModel.BeginningBalance;

            }
            else
            {
                ManageBenefitEntryView.DialogText = StringFormatter.Format(SetupStrings.ManageStaffBenefitPresenter_StaffBenefitDialogTextBenefit, benefitTerm);
            }

            // Adding entries is allowed in every mode except AllEntries, including when no benefit
            // is selected.
            bool allowAddNewEntriesForCurrentSelection = ManageBenefitEntryView.BenefitSelectionType != BenefitSelectionType.AllEntries;

            ManageBenefitEntryView.BenefitEntryDataSource = StaffBenefitEntryModel.CreateStaffBenefitEntryModels(benefitEntryDataSet, string.Empty,
                ServiceManager.CurrentDataService, beginningBalance, allowAddNewEntriesForCurrentSelection);
        }

        /// <summary>
        /// Entries are always limited to this benefit. CurrentBenefitYear adds the firm's benefit
        /// year from begin to end date inclusive, BenefitYearToDate adds begin date through today
        /// inclusive, and any other mode adds no date limit.
        /// </summary>
        private static DataSet LoadStaffBenefitEntryGrid([NotNull]StaffBenefitModel staffBenefitModel, BenefitSelectionType benefitSelectionType)
        {
            Expression staffBenefitEntryExpression = StaffBenefitEntryModel.GetDefaultExpression();

            staffBenefitEntryExpression = staffBenefitEntryExpression.Restrict(Fields.StaffBenefitKey == staffBenefitModel.StaffBenefitKey);

            if (benefitSelectionType == BenefitSelectionType.CurrentBenefitYear)
                staffBenefitEntryExpression = staffBenefitEntryExpression.Restrict(
                    (Fields.EntryDate >= FirmSettings.Instance.BenefitYearBeginDate) &
                    (Fields.EntryDate <= FirmSettings.Instance.BenefitYearEndDate));
            else if (benefitSelectionType == BenefitSelectionType.BenefitYearToDate)
            {
                // DateTime.Today holds today's date with a midnight time, and it is read each time
                // entries load.
                DateTime now = DateTime.Today; // Today
                staffBenefitEntryExpression = staffBenefitEntryExpression.Restrict(
                    (Fields.EntryDate >= FirmSettings.Instance.BenefitYearBeginDate) &
                    (Fields.EntryDate <= now));
            }

            // One table query is run, and the resulting dataset is returned as it is for the
            // caller to merge.
            DataSet dataSet = ServiceManager.CurrentDataService.QueryTables(
                new[] { new TableQuery("Staff_Benefit_Entry", staffBenefitEntryExpression) });

            return dataSet;
        }

        /// <summary>
        /// Opens the setup screen by type for the row's staff key. The privilege checks are done by
        /// the double-click handler before this is called.
        /// </summary>
        private void EditStaff(StaffBenefitModel staffBenefitModel)
        {
            OnTheFlyStarter opener = new OnTheFlyStarter(typeof(StaffSetupScreen));
            opener.EditOnTheFly(_manageBenefitEntryView, "staff_KEY", staffBenefitModel.StaffKey);
        }

        #endregion

        /// <summary>
        /// Only the benefit list is reloaded. Unlike an applied filter, the entry grid is neither
        /// cleared nor refreshed.
        /// </summary>
        public void RefreshData()
        {
            LoadStaffBenefitGrid(_manageBenefitEntryView.CurrentFilter);
        }

        #region Field Definitions

        /// <summary>
        /// These are the columns the pager fetches for the benefit grid. The three description
        /// columns are named by raw column string rather than by Fields constants.
        /// </summary>
        private readonly FieldReference[] _staffBenefitFields = new[]
        {
            Fields.StaffKey, Fields.StaffId, new FieldReference("staff__description"),  Fields.StaffBenefitKey, 
            Fields.BenefitKey, Fields.Active, Fields.Allowance, Fields.BeginningBalance, Fields.EarnedYtd, Fields.UsedYtd, Fields.BalanceYtd, Fields.Remaining,
            Fields.ActivityKey, Fields.BenefitTypeKey, Fields.RecurrenceRule, Fields.UseMaximumCarryover, Fields.MaximumCarryover,
            new FieldReference("benefit_type__description"), new FieldReference("activity__description"),
        };

        #endregion
    }
}
