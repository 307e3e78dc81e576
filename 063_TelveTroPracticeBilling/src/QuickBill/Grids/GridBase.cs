/*
 * Wraps a grid supplied by a client in a billing user control that locks, validates and relabels
 * the grid's columns. Assigning Grid stores the instance and subscribes four handlers. When the
 * grid then raises InitializeLayout, the child band's hours and amount columns are set up, every
 * column except Billed and Adjusted is made read-only, HandleUserPreferences runs, and header
 * captions are rebuilt from glossary terms. InitializeRow narrows editing per row from the row's
 * billing state, and BeforeExitEditMode rejects unacceptable Billed or Adjusted values by
 * cancelling the exit. OnLoad attaches settings keyed by GridSettingsKey only if the grid has none
 * yet.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Billing.DetailBilling;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Resources;
using Strings = TelveTro.Practice.Billing.BillingStrings;
using TeStrings = TelveTro.Practice.TimeAndExpenseEntry.TimeAndExpenseEntryStrings;
using Form = TelveTro.Practice.Resources.Strings;
using CommonPreferenceGrid = TelveTro.Common.Controls.Grid.CommonPreferenceGrid;
using SetupStrings = TelveTro.Practice.Presentation.Setup.SetupStrings;

namespace TelveTro.Practice.Billing.QuickBill.Grids
{
	/// <summary>
	///                             GRID BASE
	///  <para>
	///        Base functionality for bill grids
	///  </para>
	/// </summary>
    public class GridBase : SmartUserControl, ITranslator
	{
        #region Variables

        /// <summary>
        /// Holds the grid supplied through the Grid property; it stays null until a client assigns
        /// one, and HasRows, InEditMode and OnLoad all allow for that null.
        /// </summary>
        SmartGrid _grid;
        
        #endregion
        /// <summary>
        /// Create a new instance of a grid control
        /// </summary>
        protected GridBase()
        {
            InitializeComponent();

            // Set the grid panel to not handle glossary changes because these
            // changes are done through a separate code path.
            SmartPanel.HandleGlossaryChanges = false;

            // implied decimal processing
            SmartPanel.ImpliedDecimal = ImpliedDecimalType.Billing;
        }

        #region Properties
        /// <summary>
		/// This is the grid used (injected) by our clients
		/// </summary>
        public SmartGrid Grid
        {
            // The property is write-only. Assigning the same instance again is ignored, so no
            // handlers are re-subscribed. A new instance is stored and then wired to its layout,
            // row, edit-exit and error events. The grid must therefore be assigned before it
            // raises InitializeLayout, or the column setup and translation below never run for it.
            set
            {
                // same grid is being passed in?
                if (ReferenceEquals(this._grid, value)) return;

                // assign the internal grid
                this._grid = value;

                // hookup required grid and panel events
                AttachGridEvents(true);
            }
        }

        /// <summary>
		///	Type of grid displayed; stored in the settings service
		/// </summary>
		protected string GridSettingsKey
        {
            // Passed to CommonGridSettings in OnLoad; only derived classes can set it, and it
            // stays null unless they do.
            get;
            set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Do nothing
        /// </summary>
        public virtual void HandleUserPreferences()
        {
        }
        #endregion

        #region ITranslator Members

            /// <summary>
            /// Do Translation here
            /// </summary>
            public void PerformTranslation()
            {
                // grid header
                PerformTranslationGrid();
            }

            /// <summary>
            /// Rewrites header captions in bands 0 and 1 by matching column keys. Captions are
            /// built from the current glossary terms for client, project and activity, so custom
            /// terms show up in the headers. Columns whose key is not listed keep their caption.
            /// Both bands must exist when this runs. It is called from PerformTranslation and at
            /// the end of Grid_InitializeLayout.
            /// </summary>
            private void PerformTranslationGrid()
            {
                // The culture is used only for the schema-based captions of the ID and Sort
                // columns.
                var culture = Formatter.CurrentUICulture;
                var terms = GlossaryTerms.Instance;

                // The singular terms are looked up once and reused in both bands. For example, if
                // the Client term is customised, the Engagement header and the formatted
                // EngagementDescription header in each band both pick it up.
                string clientRef = terms.GetGlossaryTerm(CustomTerm.Client).Singular;
                string projectRef = terms.GetGlossaryTerm(CustomTerm.Project).Singular;
                string activityRef = terms.GetGlossaryTerm(CustomTerm.Activity).Singular;

                var columns = this._grid.DisplayLayout.Bands[0].Columns;
                foreach (var col in columns)
                {
                    switch (col.Key)
                    {
                        case "Engagement":
                            col.Header.Caption = clientRef;
                            break;
                        case "ProjectNumber":
                            // The project term is inserted into a resource template, so the header
                            // follows the customised term rather than a fixed word.
                            col.Header.Caption = StringFormatter.Format(Form.ManageProjectsView_ProjectNumberColumnChooserCaption, projectRef);
                            break;
                        case "Project":
                            col.Header.Caption = projectRef;
                            break;
                        case "Description":
                            col.Header.Caption = SetupStrings.DoubleSetupControl_DescriptionColumnHeader;
                            break;
                        case "EngagementDescription":
                            col.Header.Caption = StringFormatter.Format(TeStrings.ReviewView_EngagementDescriptionColumnHeader, clientRef);
                            break;
                        case "ProjectDescription":
                            col.Header.Caption = StringFormatter.Format(TeStrings.ReviewView_ProjectDescriptionColumnHeader, projectRef);
                            break;
                        case "DueDate":
                            col.Header.Caption = Strings.DetailBilling_DueDateColumnCaption;
                            break;
                        //COMPANIES
                        case "ID":
                            // ID and Sort take their captions from the Client entity's client_id
                            // and description columns for the current UI culture, not from
                            // glossary terms.
                            col.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "client_id");
                            break;
                        case "Sort":
                            col.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "description");
                            break;
                        case "ParentClientId":
                            // The parent client header is built from the ClientGroup term, not the
                            // Client term.
                            col.Header.Caption = StringFormatter.Format(Form.ManageProjectsView_ParentClientColumnHeader, terms.GetGlossaryTerm(CustomTerm.ClientGroup).Singular);
                            break;
                        //TOTALS
                        case "WIPAmount":
                            col.Header.Caption = Strings.Billing_DetailBilling_NonbillableTabWipAmountLabelText;
                            break;
                        case "Billed":
                            col.Header.Caption = Strings.SmartBillForm_BilledLabelText;
                            break;
                        case "Adjusted":
                            col.Header.Caption = Strings.SmartBillForm_AdjustedLabelText;
                            break;
                        case "Carryover":
                            col.Header.Caption = Strings.SmartBillForm_CarryoverLabelText;
                            break;
                    } //switch
                } // foreach

                // In the child band, shared keys get the same captions as in band 0, with staff,
                // activity, date, rate and note columns added. The WIP amount key in this band is
                // WipAmt rather than WIPAmount.
                columns = this._grid.DisplayLayout.Bands[1].Columns;
                foreach (var col in columns)
                {
                    switch (col.Key)
                    {
                        case "Engagement":
                            col.Header.Caption = clientRef;
                            break;
                        case "EngagementDescription":
                            col.Header.Caption = StringFormatter.Format(TeStrings.ReviewView_EngagementDescriptionColumnHeader, clientRef);
                            break;
                        case "Project":
                            col.Header.Caption = projectRef;
                            break;
                        case "ProjectDescription":
                            col.Header.Caption = StringFormatter.Format(TeStrings.ReviewView_ProjectDescriptionColumnHeader, projectRef);
                            break;
                        case "Staff":
                            // The staff term is looked up inline because only this band uses it.
                            col.Header.Caption = terms.GetGlossaryTerm(CustomTerm.Staff).Singular;
                            break;
                        case "Activity":
                            col.Header.Caption = activityRef;
                            break;
                        case "ActivityDescription":
                            col.Header.Caption = StringFormatter.Format(TeStrings.ReviewView_ActivityDescriptionColumnHeader, activityRef);
                            break;
                        case "Date":
                            col.Header.Caption = TeStrings.TimeEntryInfoPanel_DateColumnHeader;
                            break;
                        case "HrsUnits":
                            col.Header.Caption = Strings.DetailBilling_HoursUnitsColumnCaption;
                            break;
                        case "Rate":
                            col.Header.Caption = TeStrings.MultipleUpdatePresenter_RateFieldItemText;
                            break;
                        case "WipAmt":
                            col.Header.Caption = Strings.Billing_DetailBilling_NonbillableTabWipAmountLabelText;
                            break;
                        case "Billed":
                            col.Header.Caption = Strings.SmartBillForm_BilledLabelText;
                            break;
                        case "Adjusted":
                            col.Header.Caption = Strings.SmartBillForm_AdjustedLabelText;
                            break;
                        case "Carryover":
                            col.Header.Caption = Strings.SmartBillForm_CarryoverLabelText;
                            break;
                        case "Comment":
                            col.Header.Caption = Strings.DetailBilling_CommentColumnCaption;
                            break;
                        case "BillerNote":
                            col.Header.Caption = Strings.NonbillableView_BillerNoteLabelText;
                            break;
                    } //switch
                } //foreach
            }
        #endregion

        #region User Control Overrides
        /// <summary>
        /// assign the grid preferences...
        /// this has to be done here to make sure this occurs after all 
        /// control initialization, which isn't guarenteed in the constructor
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first, so the control's inherited load handling is complete
            // before grid settings are attached.
            base.OnLoad(e);
            
            if (!DesignMode)
            {
                // Settings are created only if the client has not already supplied some. Design
                // mode is skipped because the settings key and the grid are not set up in the
                // designer. Nothing is done when no grid has been assigned.
                if (_grid != null && _grid.GridSettings == null) _grid.GridSettings = new CommonGridSettings(GridSettingsKey);
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Whether the grid holds any rows
        /// </summary>
        /// <returns></returns>
        internal bool HasRows()
        {
            // Returns false when no grid was injected. Otherwise it counts only the grid's
            // top-level Rows collection.
            if (_grid != null) //can be null, when we're showing "nothing to bill" or "you don't have rights"
            {
                if (this._grid.Rows.Count > 0) return true;
            }

            return false;
        }

        /// <summary>
        /// Puts the cursor into the Billed cell of the first row and starts editing it. Returns
        /// false without touching the grid when there is no grid or no rows. The row is activated
        /// before its cell, so the cell belongs to the active row, and EnterEditMode then acts on
        /// that active cell.
        /// </summary>
        internal bool ResetFocus()
        {
            if (!HasRows()) return false; // guard clause

            _grid.Rows[0].Activate();
            _grid.Rows[0].Cells["Billed"].Activate();
            _grid.PerformAction(UltraGridAction.EnterEditMode);

            return true;
        }

        /// <summary>
        /// True only while a cell editor is open, and false when no grid is set.
        /// </summary>
        internal bool InEditMode
        {
            get
            {
                if (this._grid == null) return false;

                // CurrentState can combine several flags at once, so the InEditMode bit is tested
                // with a mask rather than by equality.
                return ((this._grid.CurrentState & UltraGridState.InEditMode) == UltraGridState.InEditMode);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Set common grid events and attributes
        /// </summary>
        /// <param name="attach"></param>
        void AttachGridEvents(bool attach)
        {
            // The Grid setter calls this with true. Detaching first removes any earlier
            // subscription of these handlers on the same grid, because removing a handler that is
            // not subscribed does nothing. As a result, each handler fires once per event even if
            // this runs twice for one grid.
            if (attach)
            {
                AttachGridEvents(false);
                // A delegate built with new compares equal to an earlier one with the same target
                // and method, which is why the matching -= calls below can remove these.
                this._grid.InitializeLayout +=new InitializeLayoutEventHandler(Grid_InitializeLayout);
                this._grid.InitializeRow +=new InitializeRowEventHandler(Grid_InitializeRow);
                this._grid.BeforeExitEditMode += new BeforeExitEditModeEventHandler(Grid_BeforeExitEditMode);
                this._grid.Error +=new ErrorEventHandler(Grid_Error);
            }
            else
            {
                this._grid.InitializeLayout -= new InitializeLayoutEventHandler(Grid_InitializeLayout);
                this._grid.InitializeRow -= new InitializeRowEventHandler(Grid_InitializeRow);
                this._grid.BeforeExitEditMode -= new BeforeExitEditModeEventHandler(Grid_BeforeExitEditMode);
                this._grid.Error -= new ErrorEventHandler(Grid_Error);
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Validates an amount edited in a child-band row as its editor closes. When the value is
        /// rejected, it sets e.Cancel to keep the editor open and shows a message. It returns
        /// without checking for parent rows, when the user is cancelling the edit, for rows not
        /// backed by a ChildRowBase, and for entries whose data row is detached.
        /// </summary>
        void Grid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            try
            {
                UltraGridCell activeCell = this._grid.ActiveCell;
                UltraGridRow activeRow = this._grid.ActiveRow;

                // Only rows in a band above index 0, the child entries, are validated.
                if ((activeCell == null) ||
                    (activeRow == null) ||
                    (activeRow.Band.Index <= 0))
                {
                    return;
                }

                // The cell value is unboxed straight to decimal, so the WIPAmt cell must hold a
                // decimal value.
                decimal workerWipAmount = (decimal)activeRow.Cells["WIPAmt"].Value;

                if (e.CancellingEditOperation)
                {
                    return;
                }

                ChildRowBase childRow = activeRow.ListObject as ChildRowBase;
                if (childRow == null)
                {
                    return;
                }

                // A detached DataRow is no longer part of a DataTable, so its entry is not
                // validated.
                if (childRow.SheetEntry.DataSourceRow.RowState == System.Data.DataRowState.Detached)
                {
                    return;
                }

                bool isProgressBill = childRow.SheetEntry.IsProgressBill;

                // Adjusted edits are checked only for non-progress bills. BillingFormat compares
                // the Billed, Adjusted and WIP cell texts in the current language and returns a
                // non-empty message to reject the edit.
                if (activeCell.Column.Key == "Adjusted")
                {
                    //this check doesn't apply to progress bills
                    if (!isProgressBill)
                    {
                        string message = BillingFormat.ValidateAdjustedAmount(activeRow.Cells["Billed"].Text,
                                                                              activeRow.Cells["Adjusted"].Text,
                                                                              activeRow.Cells["WIPAmt"].Text,
                                                                              ServiceManager.CurrentDataService.LanguageProvider.Language);

                        // A null or empty message means the adjustment passed.
                        if (!String.IsNullOrEmpty(message))
                        {
                            e.Cancel = true;
                            MessageBox.Show(this,
                                            message,
                                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Asterisk);
                        }
                    }
                }
                else if (activeCell.Column.Key == "Billed")
                {
                    // Billed edits are checked only when the entry's WIP is negative, the row has
                    // standard billing decisions, and the bill is a progress bill. For example,
                    // with a WIP of -100 and 50 typed, the edit is refused if IsGreater finds 50
                    // greater than -100.
                    if ((workerWipAmount < 0m) && childRow.HaveStandardBillingDecisions)
                    {
                        if (isProgressBill)
                        {
                            //the progress bill cannot be greater than the WIP amount
                            if ((activeCell.Text != null) && BillingFormat.IsGreater(activeCell.Text, activeRow.Cells["WIPAmt"].Text))
                            {
                                e.Cancel = true;
                                MessageBox.Show(this,
                                                Strings.TimeExpenseView_BillAmountNotGreaterThanWipPrompt,
                                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Asterisk);
                            }
                        }
                    }
                }
            } // try
            catch (FormatException)
            {
                // A FormatException raised by the checks above also cancels the exit, and the
                // invalid-amount prompt is shown instead.
                e.Cancel = true;
                MessageBox.Show(this,
                                Strings.DetailBilling_InvalidAmountPrompt,
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Cancels every grid error event, so the grid's own error handling for the event is
        /// suppressed.
        /// </summary>
        private static void Grid_Error(object sender, ErrorEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Runs when the grid builds its layout. It clears any settings instance, sets up the child
        /// band's hours calculator and amount alignment, locks columns, applies preferences through
        /// the virtual HandleUserPreferences, and then translates the captions. Translation runs
        /// last, so captions reflect glossary terms after preferences are applied. Band 1 is
        /// expected to contain the HrsUnits, WIPAmt, Billed, Adjusted and Carryover keys.
        /// </summary>
        void Grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // remove the grid settings service
            _grid.GridSettings = null;

            // common numeric columns (not parent rows where numbers are text a stuff
            ColumnsCollection columns = _grid.DisplayLayout.Bands[1].Columns;

            #region Hours column Editor/Display Definition

            // SET CALCULATORS
            GridEffects.SetColumnCalculator(columns["HrsUnits"], ImpliedDecimalType.Hours, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);

            #endregion

            // alignment...
            columns["WIPAmt"].CellAppearance.TextHAlign = HAlign.Right;
            // The amount columns are right-aligned so decimal values line up.
            columns["Billed"].CellAppearance.TextHAlign = HAlign.Right;
            columns["Adjusted"].CellAppearance.TextHAlign = HAlign.Right;
            columns["Carryover"].CellAppearance.TextHAlign = HAlign.Right;

			// common column properties
			foreach (UltraGridBand band in e.Layout.Bands)
			{
				// Every column in every band other than Billed and Adjusted becomes read-only and
				// is skipped by Tab, so Tab moves only between the amount fields.
				// Grid_InitializeRow can narrow this further for each row.
				foreach (UltraGridColumn column in band.Columns)
				{
                    // ensure only editing bill and discount columns for progress bill detail
					if (column.Key != "Billed" && column.Key != "Adjusted")
					{
                        column.CellActivation = Activation.NoEdit;
                        column.TabStop = false;
					}
				}
			}

            // single GridSettings service instance
            HandleUserPreferences();

            // translate grid band and columns
            PerformTranslationGrid();
        }

        /// <summary>
        /// Sets editability for each row as the grid initializes it. Child rows stay editable,
        /// except that progress-bill entries lock their Adjusted cell. Parent rows implementing the
        /// parent IRow lock both Billed and Adjusted when CanBill is false, and are set explicitly
        /// editable otherwise. Rows of neither kind are left unchanged.
        /// </summary>
        private static void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            ChildRowBase childRow = e.Row.ListObject as ChildRowBase;

            if (childRow != null)
            {
                // Entries whose data row is detached keep the column-level settings.
                if(childRow.SheetEntry.DataSourceRow.RowState != System.Data.DataRowState.Detached)
                {
                    if(childRow.SheetEntry.IsProgressBill)
                    {
                        UltraGridCell adjustedCell = e.Row.Cells["Adjusted"];
                        adjustedCell.Activation = Activation.NoEdit;
                        adjustedCell.TabStop = DefaultableBoolean.False;
                    }
                }
                
                // Returning here keeps child rows out of the parent-row logic below.
                return;
            }

            var parentRow = e.Row.ListObject as Models.GridRow.ParentRow.IRow;

            if (parentRow == null) return; // guard clause

            //turn off the billed amount or the discount cells if necessary
            Activation activation = Activation.AllowEdit;
            // The values are set explicitly rather than left as defaults, so a row initialized
            // again after CanBill becomes true gets its Billed and Adjusted cells made editable
            // again.
            DefaultableBoolean tabStop = DefaultableBoolean.True;

            if (!parentRow.CanBill)
            {
                activation = Activation.NoEdit;
                tabStop = DefaultableBoolean.False;
            }

            UltraGridCell billedCell = e.Row.Cells["Billed"];
            UltraGridCell discountCell = e.Row.Cells["Adjusted"];
            billedCell.Activation = activation;
            discountCell.Activation = activation;
            billedCell.TabStop = tabStop;
            discountCell.TabStop = tabStop;

        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer-created components are disposed, and only on explicit disposal; the
            // injected grid is not disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GridBase";
            this.Size = new System.Drawing.Size(444, 322);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    } //GridBase
}
