/*
 * Edits a benefit's allowance table as a chain of month ranges, each row holding a From month, a
 * To month and an allowance, in a grid bound to a data table taken from an ActivitySetupFacade.
 * SetDataBinding must run before the grid is used: it merges the caller's data set into a new
 * facade, binds the table and seeds the largest allowance, after which the grid's InitializeLayout
 * records the column indexes every cell handler relies on. Editing a To cell moves the next row's
 * From to follow it, deletes rows the new range covers, or appends a new open-ended row after the
 * last one, while deleting a row hands its range to a neighbour. OK runs Save, which validates
 * through the table module and raises Saving, and Cancel runs Undo, which raises Undoing and rolls
 * back the facade; each sets the parent form's dialog result only when it succeeds.
 */
using TelveTro.Common.Glossary;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class AllowanceBasedOnEmploymentMonthsScreen : ApplicationScreenBase
    {
        /// <summary>
        /// Values match the header visible positions given to the From, To and Allowance columns in
        /// InitializeLayout.
        /// </summary>
        enum AllowanceColumn
        {
            From = 0,
            To = 1,
            Allowance = 2
        }

        /// <summary>
        /// Largest allowance the Allowance column can hold; it caps the column's calculator editor
        /// and is the upper bound shown in the range error message.
        /// </summary>
        readonly decimal AllowanceMaxValue = EntityExtensions.DetermineMaxSupportedValue(AccruableBenefitAllowanceByMonthEntity.Allowance);
        /// <summary>
        /// Descriptor of the To month column; the range-overlap delete criteria in AfterCellUpdate
        /// compare against it.
        /// </summary>
        private readonly DataColumnDescriptor _monthColumn = AccruableBenefitAllowanceByMonthEntity.ToMonth;
        private readonly DataColumnDescriptor _fromColumn = AccruableBenefitAllowanceByMonthEntity.FromMonth;
        /// <summary>
        /// The facade table the grid is bound to; null until SetDataBinding runs, so SetCaptions
        /// checks for null before touching the grid.
        /// </summary>
        DataTable _tableData;
        bool _readOnly;
        /// <summary>
        /// Column indexes are filled in by InitializeLayout and stay 0 until then, so the cell
        /// handlers need the layout to have run first.
        /// </summary>
        int _colFromIndex;
        int _colToIndex;
        int _colAllowance;
        /// <summary>
        /// Largest allowance seen so far, seeded from the table in SetDataBinding and raised by
        /// Allowance edits; new rows appended after the last range take this value.
        /// </summary>
        decimal _maxAllowance;

        /// <summary>
        /// Gets the setup facade
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivitySetupFacade SetupFacade { get; private set; }


        /// <summary>
        /// Gets or sets the benefit key.
        /// </summary>
        /// <value>The benefit key.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BenefitKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AllowanceBasedOnEmploymentMonthsScreen"/> is read only.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // The new value is applied at once to edit mode and the grid through
                // OnReadOnlyChanged, even when it equals the old value.
                _readOnly = value;
                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the type of the recurrence.
        /// </summary>
        /// <value>The type of the recurrence.</value>
        internal RecurrenceType RecurrenceType { get; set; }

        /// <summary>
        /// Gets tthe display text for allowance caption label.
        /// </summary>
        /// <value>The display value for allowance label.</value>
        internal string LabelText
        {
            get
            {
                // Each known recurrence type picks a resource format string that
                // PerformTranslation fills with the benefit and month glossary terms.
                switch (RecurrenceType)
                {
                    case RecurrenceType.None:
                        return Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_NoRecurrence_LabelText;
                    case RecurrenceType.Daily:
                        return Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_Daily_LabelText;
                    case RecurrenceType.Weekly:
                        return Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_Weekly_LabelText;
                    case RecurrenceType.Monthly:
                        return Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_Monthly_LabelText;
                    case RecurrenceType.AccruableYearly:
                        return Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_Annual_LabelText;
                    default:
                        // Any other recurrence type falls back to the enum's description text
                        // instead of a format string.
                        return TelveTro.Practice.Controls.EnumCache.GetEnumDescription(RecurrenceType);
                }

            }
        }

        /// <summary>
        /// Sets the data binding.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        public void SetDataBinding(DataSet dataSet)
        {
            // A null data set is rejected before any facade state is created.
            if (dataSet == null)
            {
                throw new ArgumentNullException("dataSet");
            }

            // Each call replaces the facade, so the handlers and tables from a previous binding
            // are no longer used by this screen.
            this.SetupFacade = new ActivitySetupFacade();
            this.SetupFacade.Initialize();
            // Dirty tracking is suspended while merging so that loading the caller's rows does not
            // mark the screen as changed; the finally block turns it back on even if Merge throws.
            this.SetupFacade.IsDirtySuspended = true;
            try
            {
                this.SetupFacade.Merge(dataSet);
            }
            finally
            {
                this.SetupFacade.IsDirtySuspended = false;
            }
            CultureInfo uiCulture = Formatter.CurrentUICulture;
            DesktopEntityExtensions.SetCaptions(uiCulture, this.SetupFacade, AccruableBenefitAllowanceByMonthEntity.Instance);

            // Subscribed only after the merge, so the screen's dirty state follows later user
            // edits rather than the initial load.
            this.SetupFacade.IsDirtyChanged += delegate { base.SetDirty(this.SetupFacade.IsDirty); };

            // The grid is bound directly to the facade table, so grid edits become facade changes
            // that Save and Undo act on.
            _tableData = SetupFacade.Tables["Accruable_Benefit_Allowance_By_Month"];
            this._allowanceUltraGrid.DataSource = _tableData;

            // Compute returns DBNull for an empty table; in that case _maxAllowance keeps its
            // previous value, which is 0 on a fresh screen.
            object valObj = _tableData.Compute("max(allowance)", "");
            if (valObj != null && valObj != DBNull.Value)
            {
                _maxAllowance = (decimal)valObj;
            }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowanceBasedOnEmploymentMonthsScreen"/> class.
        /// </summary>
        public AllowanceBasedOnEmploymentMonthsScreen()
        {
            // These three grid and menu handlers are wired here beside the ones set up in
            // InitializeComponent.
            this.InitializeComponent();
            this._deleteMenuStrip.Opening += _deleteMenuStrip_Opening;
            this._allowanceUltraGrid.BeforeRowUpdate += _allowanceUltraGrid_BeforeRowUpdate;
            this._allowanceUltraGrid.BeforeRowsDeleted += _allowanceUltraGrid_BeforeRowsDeleted;
        }

        #endregion

        /// <summary>
        /// Performs the translation of any screen components
        /// </summary>
        public override void PerformTranslation()
        {
           
            // The label format string gets the singular benefit term and the plural month term as
            // its two arguments.
            GlossaryTerms terms = GlossaryTerms.Instance;
            this._allowanceLabel.Text = StringFormatter.Format(LabelText,
                                                               terms.GetGlossaryTerm(CustomTerm.AccruableBenefit).
                                                                   Singular,
                                                               terms.GetGlossaryTerm(CustomTerm.Month).Plural);
            _deleteMenuStrip.Text = Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_Delete;
            deleteToolStripMenuItem.Text = Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_DeleteEntry;
            _okButton.Text = Resources.Strings.OK;
            _cancelButton.Text = Resources.Strings.Cancel;
            // Column captions are refreshed too, since they come from the current UI culture.
            SetCaptions();
          
            base.PerformTranslation();
        }
        /// <summary>
        /// Handles the BeforeRowsDeleted event of the _allowanceUltraGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventArgs"/> instance containing the event data.</param>
        void _allowanceUltraGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            // The grid's own delete prompt is suppressed because the deletion is carried out here,
            // not by the grid.
            e.DisplayPromptMsg = false;

            // Each row goes through DeleteGridRow so that its neighbour takes over its month range
            // before it is removed.
            foreach (UltraGridRow row in e.Rows)
            {
                //don't allow the last one to be deleted
                if(_allowanceUltraGrid.Rows.Count > 1)
                {
                    DeleteGridRow(row);
                }
            }
            // The grid's built-in deletion is always cancelled; rows are removed from the data
            // table by DeleteRows instead.
            e.Cancel = true;
        }
        /// <summary>
        /// Handles the AfterCellUpdate event of the _allowanceUltraGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs"/> instance containing the event data.</param>
        void _allowanceUltraGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Only To and Allowance edits are handled; From is read-only and is only set from
            // code.
            if (e.Cell.Column.Index == _colToIndex)
            {
                // A To below the row's own From is rejected and the cell goes back to its original
                // value; a cleared (DBNull) To skips this check.
                if ((e.Cell.Value != DBNull.Value) && (int)e.Cell.Row.Cells[_colFromIndex].Value > (int)e.Cell.Value)
                {
                    MessageBox.Show(Resources.Strings.AllowanceBasedOnEmploymentMonthsScreen_FromValueCannotBeGreaterThanToValueMessage);
                    e.Cell.Value = e.Cell.OriginalValue;
                    return;
                }
                // With a following row, that row's From is adjusted or covered rows are removed so
                // the ranges keep joining up.
                if (e.Cell.Row.HasNextSibling())
                {
                    var nextRow = e.Cell.Row.GetSibling(SiblingRow.Next);
                    var nextRowFromCellValue = nextRow.Cells[_colFromIndex].Value;
                    var nextRowToCellValue = nextRow.Cells[_colToIndex].Value;
                    // Clearing To deletes every row whose From is after this row's From, leaving
                    // this row as the last range.
                    if (e.Cell.Value == DBNull.Value)
                    {
                        string deleteCriteria = string.Format(new DataSetExpressionFormatter(),
                                                              "{0:@} > {1}", _fromColumn, e.Cell.Row.Cells[_colFromIndex].Value);
                        DeleteRows(deleteCriteria);
                    }
                    else if ((int)e.Cell.Value < (int)nextRowFromCellValue)
                    {
                        // The range shrank: for rows 0-6 and 7-12, setting the first To to 3 makes
                        // the next row 4-12.
                        nextRow.Cells[_colFromIndex].Value = (int)e.Cell.Value + 1;
                    }
                    else if ((int)e.Cell.Value > (int)nextRowFromCellValue &&
                             (nextRowToCellValue == DBNull.Value || (int)e.Cell.Value < (int)nextRowToCellValue))
                    {
                        // The range grew into the next one without reaching its end: for next row
                        // 7-12, a To of 9 makes it 10-12; an empty next To counts as not reached.
                        nextRow.Cells[_colFromIndex].Value = (int)e.Cell.Value + 1;
                    }
                    else if ((int)nextRowFromCellValue <= (int)e.Cell.Value)
                    {

                        // Reached when the new To equals the next From or reaches the next row's
                        // To. Rows after this one whose To is at or below the new To are deleted:
                        // for rows 0-6, 7-12 and 13-max, setting the first To to 15 removes 7-12.
                        string deleteCriteria =
                           string.Format(new DataSetExpressionFormatter(),
                                                     "{0:@} > {1} AND {2:@} <= {3}", _fromColumn,
                                                     e.Cell.Row.Cells[_colFromIndex].Value,
                                                     _monthColumn, e.Cell.Value);
                        DeleteRows(deleteCriteria);

                        // The next sibling is read again because the deletion may have replaced
                        // it; in the example above 13-max becomes next and its From becomes 16.
                        UltraGridRow nextRowSibling = e.Cell.Row.GetSibling(SiblingRow.Next);
                        if (nextRowSibling != null)
                        {
                            nextRowSibling.Cells[_colFromIndex].Value = (int)e.Cell.Value + 1;
                        }
                    }
                }
                else
                {
                    int intCurrentValue;
                    // The last row is handled from the typed text, parsed with the current
                    // culture.
                    bool validInt = int.TryParse(e.Cell.Text, NumberStyles.Integer, Formatter.CurrentCulture,
                                                 out intCurrentValue);
                    // A new range is appended only when parsing succeeds and this row is still the
                    // last one.
                    if (validInt && e.Cell.Row.GetSibling(SiblingRow.Next) == null)
                    {
                        // At int.MaxValue the row is already open-ended and From + 1 would
                        // overflow, so no row is added.
                        if (intCurrentValue < int.MaxValue)
                        {
                            // For a last row 13-max, typing 24 adds a new row 25 to int.MaxValue,
                            // keeping the open-ended range at the end.
                            var newRow = _tableData.NewRow();
                            newRow[AccruableBenefitAllowanceByMonthEntity.BenefitKey] = BenefitKey;
                            newRow[AccruableBenefitAllowanceByMonthEntity.FromMonth] = intCurrentValue + 1;
                            newRow[AccruableBenefitAllowanceByMonthEntity.ToMonth] = int.MaxValue;
                            // The appended row starts with the largest allowance seen so far.
                            newRow[AccruableBenefitAllowanceByMonthEntity.Allowance] = _maxAllowance;
                            // The new row gets a unique key from the data service at once, since
                            // DeleteGridRow builds its delete criteria from this key.
                            newRow[AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(AccruableBenefitAllowanceByMonthEntity.Instance);
                            _tableData.Rows.Add(newRow);
                        }
                    }

                }
            }
            else if (e.Cell.Column.Index == _colAllowance)
            {
                decimal currentAllowance;

                // Any parsable allowance larger than the current maximum raises it, so later
                // appended rows use the new value.
                bool validAllowance = Formatter.TryParseDecimalNumber(e.Cell.Text, Formatter.CurrentCulture, out currentAllowance);
                if(validAllowance && _maxAllowance < currentAllowance)
                {
                    _maxAllowance = currentAllowance;
                }
            }
            // Commits the edited row to the bound data table after any neighbour changes above.
            e.Cell.Row.Update();

        }

        void _allowanceUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Columns are resized to fill the grid width.
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            // Captions are applied here as well, because the grid's columns only exist once the
            // layout is initialized.
            SetCaptions();

            foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
            {
                if (col.Key == AccruableBenefitAllowanceByMonthEntity.ToMonth)
                {

                    // To is shown second and its index is stored for the cell update and delete
                    // handlers.
                    col.Header.VisiblePosition = 1;
                    _colToIndex = _allowanceUltraGrid.Rows.Band.Columns[AccruableBenefitAllowanceByMonthEntity.ToMonth].Index;

                    // The To column's editor uses AccruableMonthDataFilter to convert between the
                    // stored month value and the displayed text.
                    var daysEditor = new UltraTextEditor
                    {
                        DataFilter = new AccruableMonthDataFilter()
                    };
                    _allowanceUltraGrid.Rows.Band.Columns[_colToIndex].EditorComponent = daysEditor;

                }
                else if (col.Key == AccruableBenefitAllowanceByMonthEntity.FromMonth)
                {
                    // From is shown first but cannot be edited or tabbed to, because it is derived
                    // from the previous row's To.
                    col.Header.VisiblePosition = 0;
                    _colFromIndex = _allowanceUltraGrid.Rows.Band.Columns[AccruableBenefitAllowanceByMonthEntity.FromMonth].Index;
                    col.TabStop = false;
                    col.CellActivation = Activation.NoEdit;
                    // Disabled From cells use normal control colours rather than the greyed
                    // default.
                    col.CellAppearance.ForeColorDisabled = SystemColors.ControlText;
                    col.CellAppearance.BackColorDisabled = SystemColors.Control;
                }
                else if (col.Key == AccruableBenefitAllowanceByMonthEntity.Allowance)
                {
                    // Allowance is shown third and uses a calculator editor limited to the
                    // column's scale and to AllowanceMaxValue.
                    col.Header.VisiblePosition = 2;
                    col.TabStop = true;
                    GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, AccruableBenefitAllowanceByMonthEntity.Allowance.Scale, null, AllowanceMaxValue);
                    _colAllowance = _allowanceUltraGrid.Rows.Band.Columns[AccruableBenefitAllowanceByMonthEntity.Allowance].Index;
                }
                else
                {
                    // Every other column is hidden; the benefit key column still defaults to
                    // BenefitKey so rows added through the grid belong to this benefit.
                    if (col.Key == AccruableBenefitAllowanceByMonthEntity.BenefitKey.ColumnName)
                    {
                        col.DefaultCellValue = BenefitKey;
                    }
                    col.Hidden = true;
                }

                // All columns, hidden or not, are right-aligned.
                col.CellAppearance.TextHAlign = HAlign.Right;
            }

            // Grid settings are stored under the parent control's name, so the screen must already
            // have a parent here.
            _allowanceUltraGrid.GridSettings = new Common.Settings.Client.CommonGridSettings(this.Parent.Name);
        }

        private void SetCaptions()
        {
            CultureInfo uiCulture = Formatter.CurrentUICulture;
            // Table captions are set from the entity for the UI culture; the grid headers are then
            // set only when a table is bound and the grid has a band.
            DesktopEntityExtensions.SetCaptions(uiCulture, _tableData, AccruableBenefitAllowanceByMonthEntity.Instance);

            if (_tableData != null)
            {
                if (_allowanceUltraGrid.DisplayLayout.Bands != null && _allowanceUltraGrid.DisplayLayout.Bands.Count > 0)
                {
                    ColumnsCollection columns = _allowanceUltraGrid.DisplayLayout.Bands[0].Columns;
                    columns[AccruableBenefitAllowanceByMonthEntity.ToMonth].Header.Caption =
                    DesktopEntityExtensions.GetCaption(uiCulture, "Accruable_Benefit_Allowance_By_Month", AccruableBenefitAllowanceByMonthEntity.ToMonth);
                    columns[AccruableBenefitAllowanceByMonthEntity.FromMonth].Header.Caption =
                    DesktopEntityExtensions.GetCaption(uiCulture, "Accruable_Benefit_Allowance_By_Month", AccruableBenefitAllowanceByMonthEntity.FromMonth);
                    columns[AccruableBenefitAllowanceByMonthEntity.Allowance].Header.Caption =
                    DesktopEntityExtensions.GetCaption(uiCulture, "Accruable_Benefit_Allowance_By_Month", AccruableBenefitAllowanceByMonthEntity.Allowance);
                }

            }
        }

        void _allowanceUltraGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            // Rows added through the grid's template have no key yet; a new one is allocated
            // before the row is written.
            DataColumnDescriptor key = AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey;
            if (_allowanceUltraGrid.ActiveRow != null && !(_allowanceUltraGrid.ActiveRow.Cells[key].Value is int))
            {
                _allowanceUltraGrid.ActiveRow.Cells[key].Value =
                    ServiceManager.CurrentDataService.AllocateUniqueIdentifier(AccruableBenefitAllowanceByMonthEntity.Instance);
            }

        }

        /// <summary>
        /// Handles the Click event of the _cancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void _cancelButton_Click(object sender, EventArgs e)
        {
            // The dialog is closed as cancelled only if Undo was not vetoed by an Undoing handler.
            if (this.Undo() && this.ParentForm != null)
            {
                this.ParentForm.DialogResult = DialogResult.Cancel;
            }
        }

        void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Selected rows go through the grid's delete, which reaches BeforeRowsDeleted; without
            // a selection only the active row is deleted.
            if (_allowanceUltraGrid.Selected.Rows.Count > 0)
            {
                _allowanceUltraGrid.DeleteSelectedRows(false);
            }
            else
            {
                DeleteGridRow(_allowanceUltraGrid.ActiveRow);

            }
        }

        /// <summary>
        /// Handles the Click event of the _okButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // The dialog result is set to OK only when Save succeeds; FindForm locates the hosting
            // form.
            if (Save())
            {
                var parentForm = this.FindForm();
                if (parentForm != null)
                {
                    parentForm.DialogResult = DialogResult.OK;
                }
            }
        }
        /// <summary>
        /// Handles the Error event of the _allowanceUltraGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.ErrorEventArgs"/> instance containing the event data.</param>
        void _allowanceUltraGrid_Error(object sender, ErrorEventArgs e)
        {
            var key = e.DataErrorInfo.Cell.Column.Key;
            // Only To and Allowance errors get the range message, stating 0 to AllowanceMaxValue
            // at the allowance scale, and the grid's own error display is cancelled.
            if (key == AccruableBenefitAllowanceByMonthEntity.ToMonth || key == AccruableBenefitAllowanceByMonthEntity.Allowance)
            {
                string message = StringFormatter.Format(SetupStrings.ErrorMessage_ValidateRangeError,
                    Formatter.FormatNumber(
                        0,
                        Formatter.CurrentCulture,
                        AccruableBenefitAllowanceByMonthEntity.Allowance.Scale),
                    Formatter.FormatNumber(
                        (decimal)this.AllowanceMaxValue,
                        Formatter.CurrentCulture,
                        AccruableBenefitAllowanceByMonthEntity.Allowance.Scale));

                System.Windows.Forms.MessageBox.Show(this, message, BrandManager.GetProductName(Common.Formatter.CurrentUICulture),
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                e.Cancel = true;
            }
            // For any column error the cell is reset to its original value.
            e.DataErrorInfo.Cell.Value = e.DataErrorInfo.Cell.OriginalValue;

        }
        void _deleteMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            //Deselect the active row as it could have been selected if clicking on the row band instead of the cell band
            _allowanceUltraGrid.ActiveRow = null;

            // Clearing the active row first, then activating the cell under the pointer, makes the
            // menu act on the row that was right-clicked.
            if (_allowanceUltraGrid.Rows.Count > 0)
            {
                this._allowanceUltraGrid.ActivateGridCellOnRightClick(!this.ReadOnly);
            }
            // The menu stays closed when the screen is read-only, no row is active, or only one
            // row exists, so the last range cannot be deleted.
            e.Cancel = this.ReadOnly || this._allowanceUltraGrid.ActiveRow == null ||
                        (this._allowanceUltraGrid.Rows.Count == 1 && this._allowanceUltraGrid.ActiveRow.Index == 0);
        }

        /// <summary>
        /// Handles the MouseClick event of the _allowanceUltraGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        void _allowanceUltraGrid_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right click activates the cell under the pointer, passing whether editing is
                // allowed.
                this._allowanceUltraGrid.ActivateGridCellOnRightClick(!this.ReadOnly);
            }
        }

        /// <summary>
        /// Occurs when the table data is getting saved.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Saving;

        /// <summary>
        /// Occurs when the table data changes are getting undone.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Undoing;

        /// <summary>
        /// Saves the table data.
        /// </summary>
        /// <returns>Returns <c>true</c> if successful; otherwise false.</returns>
        internal bool Save()
        {
            // With nothing changed there is nothing to validate, so saving succeeds at once.
            if (!this.IsDirty)
            {
                return true;
            }

            // Old errors are cleared and pending row edits ended first, so validation sees the
            // current values.
            DataSetTools.ClearErrors(this.SetupFacade);
            this.EndCurrentEdits();
            var tableModule = new AccruableBenefitAllowanceByMonth(this.SetupFacade, ServiceManager.CurrentDataService);
            // DataValidation marks errors on the facade; HasErrors below reads that result.
            tableModule.DataValidation();
            var args = new CancelEventArgs(false);
            // Saving is raised only when validation passed and changes remain; a handler can veto
            // by setting Cancel.
            if (this.SetupFacade.HasErrors == false && this.IsDirty && this.Saving != null)
            {
                this.Saving(this, args);
            }
            // Success requires no validation errors and no veto from a Saving handler.
            return (this.SetupFacade.HasErrors == false && args.Cancel == false);
        }

        /// <summary>
        /// Undoes any changes to the table data.
        /// </summary>
        /// <returns>Returns <c>false</c> if undo cancelled; otherwise <c>true</c>.</returns>
        internal bool Undo()
        {
            // Without changes there is nothing to roll back and Undo reports success.
            if (this.SetupFacade.IsDirty)
            {
                var args = new CancelEventArgs(false);
                if (this.Undoing != null)
                {
                    this.Undoing(this, args);
                }
                // An Undoing handler can veto; the facade is rolled back only when none does, and
                // the return value reports that.
                if (!args.Cancel)
                {
                    this.SetupFacade.Undo();
                }
                return !args.Cancel;
            }
            return true;
        }


        /// <summary>
        /// Deletes rows where record matching the <paramref name="criteria"/>.
        /// </summary>
        /// <param name="criteria">The criteria to be passed to <see cref="DataTable.Select(string)"/>.</param>
        void DeleteRows(string criteria)
        {
            // Select returns a snapshot array, so deleting rows while looping over it is allowed.
            foreach (DataRow row in _tableData.Select(criteria))
            {
                row.Delete();
            }

            // Each grid row is then updated so the grid reflects the deletions.
            foreach (UltraGridRow gridRow in _allowanceUltraGrid.Rows)
            {
                gridRow.Update();
            }
        }

        /// <summary>
        /// Ends the current edit on every row of the table data.
        /// </summary>
        void EndCurrentEdits()
        {
            // Pending edits on all rows are ended so their proposed values become current before
            // validation.
            foreach (DataRow row in _tableData.Rows)
            {
                row.EndEdit();
            }
        }

        /// <summary>
        /// Deletes the grid row.
        /// </summary>
        /// <param name="gridRow">The grid row to be deleted.</param>
        void DeleteGridRow(UltraGridRow gridRow)
        {
            // Nothing is deleted on a read-only screen or when no row is given.
            if (ReadOnly == false && gridRow != null)
            {
                if (gridRow.GetSibling(SiblingRow.Next) != null)
                {
                    UltraGridRow nextRowSibling = gridRow.GetSibling(SiblingRow.Next);
                    
                    // For a row with a following row, that row takes over the deleted row's start
                    // month.
                    bool prevRowExists = gridRow.GetSibling(SiblingRow.Previous) != null;

                    if (prevRowExists == false)
                    {
                        if (_allowanceUltraGrid.Rows.Count == 1) return;
                        // Deleting the first row makes the next row start at month 0: for rows 0-6
                        // and 7-12, removing 0-6 leaves 0-12.
                        nextRowSibling.Cells[_colFromIndex].Value = 0;
                    }
                    else if(gridRow.GetSibling(SiblingRow.Next) != null)
                    {
                         // Deleting a middle row extends the next one back: for rows 0-6, 7-12 and
                         // 13-max, removing 7-12 leaves 0-6 and 7-max.
                         nextRowSibling.Cells[_colFromIndex].Value = gridRow.Cells[_colFromIndex].Value;
                    }

                    // The row is removed by its unique key through DeleteRows, which deletes the
                    // data row and refreshes the grid.
                    string deleteCriteria =
                        String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                      AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey,
                                      (int)gridRow.Cells[AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey.ColumnName].Value);

                    DeleteRows(deleteCriteria);
                }
                else
                {

                    // For the last row, this branch only sets the previous row's To to
                    // int.MaxValue, the open-ended bound the last range carries.
                    UltraGridRow prevRowSibling = gridRow.GetSibling(SiblingRow.Previous);
                    prevRowSibling.Cells[_colToIndex].Value = int.MaxValue;;

                }
            }
        }

        #region EditMode Methods

        /// <summary>
        /// Lets EnterEditMode be queued with BeginInvoke.
        /// </summary>
        private delegate void OnEnterEditMode();

        /// <summary>
        /// Applies the read-only state to the screen and its grid.
        /// </summary>
        private void OnReadOnlyChanged()
        {
            // Edit mode and the grid's column-disable read-only mode both follow the ReadOnly
            // value.
            this.SetEditMode(this.ReadOnly);
            this._allowanceUltraGrid.ReadOnlyByColumnDisable = this.ReadOnly;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // Design-time hosts skip entering edit mode.
            base.OnLoad(e);
            // If in design mode return.
            if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
                return;

            // Enter edit mode.
            OnEnterEditMode enter = new OnEnterEditMode(EnterEditMode);
            // BeginInvoke queues the call, so edit mode starts after loading has finished and the
            // grid has been laid out.
            this.BeginInvoke(enter);
        }

        /// <summary>
        /// Displays in edit mode.
        /// </summary>
        private void EnterEditMode()
        {
            // The grid becomes the active control even when it has no rows.
            this.ActiveControl = _allowanceUltraGrid;
            // Focus goes to the last row's To cell, where the ranges are extended. An empty grid
            // gets no active cell.
            if (this._allowanceUltraGrid.Rows.Count == 0)
            {
                return;
            }
            _allowanceUltraGrid.ActiveRow = this._allowanceUltraGrid.Rows[this._allowanceUltraGrid.Rows.Count - 1];
            // The To cell is activated and put into edit mode so typing there can append a new
            // range.
            _allowanceUltraGrid.ActiveCell = this._allowanceUltraGrid.ActiveRow.Cells[_colToIndex];
            _allowanceUltraGrid.ActiveCell.Activate();
            _allowanceUltraGrid.PerformAction(UltraGridAction.EnterEditMode);
        }

        #endregion
     

    }
}
