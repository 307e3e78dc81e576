/*
 * Configures the overview grid of time entries and sets up the hidden editor controls that the
 * base grid asks for through overridden properties. Layout options and stored settings are applied
 * only when the "Sheet_Entry" band exists and the grid is not in design mode. Each editor control
 * is created on first access, configured, added to the grid's Controls collection and reused
 * afterwards. The active data row is tracked so that leaving it, or finishing an edit, hands its
 * underlying DataRow to the presenter for re-initialization; group-by rows are skipped.
 */
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Represents the grid comprised of work-entry and period-total rows.
    /// </summary>
    public class OverviewGrid : TimeExpenseEntrySmartGridBase
    {
        #region Constants...

        public const string TimeExpenseOverviewGridSettingsKey = "TimeEntry.TimeExpenseOverviewGrid.1";
        private StaffSearchTextBox _staffList;
        private DropDownCalculator _unitPriceCalculator;
        private StaffBillingRatesSearchTextBox _billingRatesList;
        private UltraTextEditor _readOnlyBillingRateEditor;

        #endregion

        #region Private data members...

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)...

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OverviewGrid()
        {
            InitializeComponent();
        }
        #endregion

        #region Control context changes...

        /// <summary>
        /// Handles arrangements after the layout loads.
        /// </summary>
        /// <param name="e">Provides data for the <see cref="Infragistics.Win.UltraWinGrid.UltraGrid.InitializeLayout"/> event.</param>
        protected override void OnInitializeLayout( InitializeLayoutEventArgs e )
        {
            base.OnInitializeLayout( e );

            // Without the "Sheet_Entry" band, the group-by options and stored settings below are
            // not applied at all.
            if ( !DisplayLayout.Bands.Exists( "Sheet_Entry" ) )
            {
                return;
            }

            // In the designer, only the base layout handling runs; group-by options and stored
            // settings are not applied.
            if ( DesignMode )
            {
                return;
            }

            DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.True;
            DisplayLayout.Override.GroupByRowAppearance.BackColor = SystemColors.ControlLightLight;

            // Runs after the group-by options are set, with the key declared at the top of this
            // class.
            SetGridSettings( e.Layout, TimeExpenseOverviewGridSettingsKey );
        }

        protected override void InitializeColumns( ColumnsCollection columns )
        {
            // The base sets up the columns first; these lines then force four columns visible and
            // take the staff description's visibility from the user preference.
            base.InitializeColumns( columns );

            columns["staff__staff_id"].Hidden = false;
            columns["staff__description"].Hidden = UserPreferences.Instance.EntryStaffDescriptionHide;
            columns["sheet_date"].Hidden = false;
            columns["unit_price"].Hidden = false;
        }

        protected override void OnBeforeRowActivate( RowEventArgs e )
        {
            base.OnBeforeRowActivate( e );

            if ( e.Row.IsGroupByRow )
            {
                return;
            }

            if ( e.Row.Band.Key != "Sheet_Entry" )
            {
                return;
            }
        }

        protected override void OnAfterRowActivate()
        {
            // A group-by row is stored as null, so OnBeforeRowDeactivate does nothing when such a
            // row is left.
            _currentRow = ActiveRow.IsGroupByRow ? null : ActiveRow;
            base.OnAfterRowActivate();
        }

        protected override void OnBeforeRowDeactivate( CancelEventArgs e )
        {
            base.OnBeforeRowDeactivate( e );

            // Runs only for a tracked data row and only when the base or another handler has not
            // cancelled the deactivation. The cast needs the row's ListObject to be a DataRowView,
            // so the grid must be bound to DataView-based data.
            if ( _currentRow != null && !_currentRow.IsGroupByRow && !e.Cancel )
            {
                Presenter.InitializeDataRow( (( DataRowView )_currentRow.ListObject).Row );
            }
        }

        /// <summary>
        /// Handles arrangements after an EditMode is exited.
        /// </summary>
        protected override void OnAfterExitEditMode()
        {
            base.OnAfterExitEditMode();

            if ( ActiveRow != null )
            {
                // Every exit from edit mode passes the active row's DataRow to the presenter, as
                // row deactivation does.
                Presenter.InitializeDataRow(((DataRowView)ActiveRow.ListObject).Row);
            }
        }

        protected override StaffSearchTextBox StaffList
        {
            get
            {
                // Created once, on first access, and kept for the life of the grid; it is hidden
                // and owned by the grid's Controls collection.
                if ( _staffList == null )
                {
                    _staffList = new StaffSearchTextBox();

                    _staffList.IdMember = "staff__staff_id";
                    _staffList.DescriptionMember = "staff__description";
                    _staffList.KeyMember = "staff_KEY";
                    _staffList.FilterActiveOnly = true;
                    _staffList.Visible = false;

                    Controls.Add(_staffList);

                    var authToken = ServiceManager.CurrentAuthorization;

                    // Without the right to enter time for others, the list is narrowed to the
                    // user's own staff key and the office privilege filter is cleared; with that
                    // right, the list is filtered by the other-office privilege instead.
                    if (!authToken.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers))
                    {
                        _staffList.FilterByOtherOfficeSecurityPrivilege = null;
                        _staffList.FilterByStaffKey = authToken.StaffKey;
                    }
                    else
                    {
                        _staffList.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO;
                    }

                    // A user who may enter for others but not for themselves sees every allowed
                    // staff member except their own key.
                    if (!authToken.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf))
                    {
                        _staffList.FilterByNotStaffKey = authToken.StaffKey;
                    }
                }

                return _staffList;
            }
        }

        protected override DropDownCalculator UnitPriceCalculator
        {
            get
            {
                if ( _unitPriceCalculator == null )
                {
                    _unitPriceCalculator = new DropDownCalculator();

                    _unitPriceCalculator.CalculatorDropDownStyle = CalculatorDropDownStyle.NoEdit;
                    _unitPriceCalculator.CalculatorShowMemoryButtons = false;
                    _unitPriceCalculator.Visible = false;
                    // Display digits and the data filter both take the unit price column's scale,
                    // so the calculator shows and accepts the same precision as the stored column.
                    _unitPriceCalculator.DecimalDigits = SheetEntryEntity.UnitPriceColumnDescriptor.Scale;
                    _unitPriceCalculator.DataFilterWithFormatting = new TimeEntryUnitPriceDataFilter(SheetEntryEntity.UnitPriceColumnDescriptor.Scale);
                    Controls.Add( _unitPriceCalculator );
                }

                return _unitPriceCalculator;
            }
        }

        protected override StaffBillingRatesSearchTextBox BillingRatesList
        {
            get
            {
                if ( _billingRatesList == null )
                {
                    _billingRatesList = new StaffBillingRatesSearchTextBox();

                    _billingRatesList.DescriptionMember = "billing_rate_type__description";
                    // The key member name comes from the entity's StaffBillingRateKey field, cast
                    // to string.
                    _billingRatesList.KeyMember = (string)StaffBillingRateEntity.StaffBillingRateKey;
                    _billingRatesList.Visible = false;
                    // Text that matches no billing rate in the list is still accepted by the
                    // editor.
                    _billingRatesList.AllowUnmatchedText = true;

                    Controls.Add( _billingRatesList );
                }

                return _billingRatesList;
            }
        }

        protected override UltraTextEditor ReadOnlyBillingRatesEditor
        {
            get
            {
                if ( _readOnlyBillingRateEditor == null )
                {
                    // A plain hidden text editor, created once like the other editors.
                    _readOnlyBillingRateEditor = new UltraTextEditor()
                                                 {
                                                     Visible = false
                                                 };

                    Controls.Add( _readOnlyBillingRateEditor );
                }

                return _readOnlyBillingRateEditor;
            }
        }
        #endregion

        #region Clean up...

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Indicator regarding if the class is disposing.</param>
        protected override void Dispose( bool disposing )
        {
            // Designer components are disposed only on an explicit Dispose, not from a finalizer;
            // the base dispose always runs.
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
