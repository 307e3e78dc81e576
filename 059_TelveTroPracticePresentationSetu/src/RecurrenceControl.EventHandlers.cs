/*
 * Event handlers and helpers for the recurrence editor. User edits on the radio buttons, check
 * editors, drop-down lists and the periodic grid flow into SetProjectRecurrence or straight into
 * _projectRecurrence. Its ValueChanged event flows back through UpdateControls and OnValueChanged.
 * The check editors' handlers set the MustOccurOnWeekDays and BasedOnFiscalYearEnd properties, and
 * the value-sink methods copy the backing fields back onto those editors. The flags _loading,
 * _intializingControlDefaults, _intialized and _valueChanging hold back resets, recalculation or
 * control refreshes while loading, while applying defaults or during a change the control itself
 * started.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using System.Data;
using System.ComponentModel;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinEditors;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class RecurrenceControl : UserControl
    {
        #region Value Sinks
        /// <summary>
        /// Applies the fiscal-year-end flag in three places: the check editor, the recurrence
        /// object, and every month picker. Both annual month lists and the grid's Month editor
        /// switch between _yearlyPlaceDataSource and _monthNamesDataSource. The grid is
        /// retranslated and the description refreshed only after the sources change, so both see
        /// the new lists. The event is raised last, so listeners see the finished state.
        /// </summary>
        private void OnBasedOnFiscalYearEndChanged()
        {
            _dueDateBasedOnFiscalYearEndUltraCheckEditor.Checked = _basedOnFiscalYearEnd;
            _projectRecurrence.BasedOnFiscalYearEnd = _basedOnFiscalYearEnd;
            var monthDropDownList = default(CommonDropDownList);

            UltraGridBand band = _periodicGrid.DisplayLayout.Bands[0];
            // The Month column is only looked up once the band has columns. Before the grid is
            // bound, monthDropDownList stays null and the grid editor is left alone.
            if (band.Columns.Count > 0)
            {
                UltraGridColumn column = band.Columns["Month"];
                monthDropDownList = column.EditorComponent as CommonDropDownList;
            }

            if (_basedOnFiscalYearEnd)
            {
                _annuallyMonthDropDownList1.DataSource = _yearlyPlaceDataSource;

                _fyeLabel.Visible = true;
                // With the fiscal-year-end label showing, the day editor moves to
                // _annuallyDayFyeLocation; otherwise it goes back to _annuallyDayMonthLocation.
                _annuallyDayNumericUpDown.Location = _annuallyDayFyeLocation;

                _annuallyMonthDropDownList2.DataSource = _yearlyPlaceDataSource;
                _fyeLabel2.Visible = true;

                if (monthDropDownList != null)
                    monthDropDownList.DataSource = _yearlyPlaceDataSource;
            }
            else
            {
                _annuallyMonthDropDownList1.DataSource = _monthNamesDataSource;
                _fyeLabel.Visible = false;
                _annuallyDayNumericUpDown.Location = _annuallyDayMonthLocation;

                _annuallyMonthDropDownList2.DataSource = _monthNamesDataSource;
                _fyeLabel2.Visible = false;

                if (monthDropDownList != null)
                    monthDropDownList.DataSource = _monthNamesDataSource;
            }

            TranslatePeriodicGrid();
            UpdateDescription();

            if (BasedOnFiscalYearEndChanged != null)
                BasedOnFiscalYearEndChanged(this, EventArgs.Empty);
        }

        private void OnMustOccurOnWeekDaysChanged()
        {
            _dueDateMustOccurOnWeekDaysUltraCheckEditor.Checked = _mustOccurOnWeekDays;

            if (MustOccurOnWeekDaysChanged != null)
                MustOccurOnWeekDaysChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Each group of controls is editable only when the control is enabled and its radio button
        /// is checked. TabStop follows the radio button alone. For example, with enabled false and
        /// the due-day radio checked, the day up-down is disabled but still keeps its tab stop.
        /// </summary>
        private void InitializeMonthlyRadioButtons(bool enabled)
        {
            var enableMonthlyDayControls = enabled && _monthlyDueDayRadioButton.Checked;

            _monthlyDaysNumericUpDown.Enabled = enableMonthlyDayControls;
            _monthlyDaysNumericUpDown.TabStop = _monthlyDueDayRadioButton.Checked;

            //Monthly Day Radio
            _monthlyMonthsNumericUpDown1.ReadOnly = !enableMonthlyDayControls;
            _monthlyMonthsNumericUpDown1.TabStop = _monthlyDueDayRadioButton.Checked;

            var enableMonthDueControls = enabled && _monthDueTheRadioButton.Checked;

            _monthlyPlaceDropDownList.ReadOnly = !enableMonthDueControls;
            _monthlyPlaceDropDownList.TabStop = _monthDueTheRadioButton.Checked;

            _monthlyTypeDropDownList.ReadOnly = !enableMonthDueControls;
            _monthlyTypeDropDownList.TabStop = _monthDueTheRadioButton.Checked;

            _monthlyMonthsNumericUpDown2.ReadOnly = !enableMonthDueControls;
            _monthlyMonthsNumericUpDown2.TabStop = _monthDueTheRadioButton.Checked;
        }

        /// <summary>
        /// Same rule as the monthly helper: the "day" group and the "the" group are each editable
        /// only when enabled and their own radio is checked.
        /// </summary>
        private void InitializeQuarterlyRadioButtons(bool enabled)
        {
            var enableQuarterlyDayControls = enabled && _quarterlyDueDayRadioButton.Checked;
            _quarterlyDayNumericUpDown.Enabled = enableQuarterlyDayControls;
            _quarterlyDayNumericUpDown.TabStop = _quarterlyDueDayRadioButton.Checked;

            _quarterlyPlaceDropDownList1.ReadOnly = !enableQuarterlyDayControls;
            _quarterlyPlaceDropDownList1.TabStop = _quarterlyDueDayRadioButton.Checked;

            var enableQuarterlyDueControls = enabled && _quarterlyDueTheRadioButton.Checked;

            _quarterlyPlaceDropDownList2.ReadOnly = !enableQuarterlyDueControls;
            _quarterlyPlaceDropDownList2.TabStop = _quarterlyDueTheRadioButton.Checked;

            _quarterlyTypeDropDownList.ReadOnly = !enableQuarterlyDueControls;
            _quarterlyTypeDropDownList.TabStop = _quarterlyDueTheRadioButton.Checked;

            _quarterlyPlaceDropDownList3.ReadOnly = !enableQuarterlyDueControls;
            _quarterlyPlaceDropDownList3.TabStop = _quarterlyDueTheRadioButton.Checked;
        }

        /// <summary>
        /// Same pattern for the annual groups. The month list and day editor belong to the
        /// due-month radio; the place, type and second month list belong to the due-the radio.
        /// </summary>
        private void InitializeAnnuallyRadioButtons(bool enabled)
        {
            var enableAnnuallyMonthControls = enabled && _annuallyDueMonthRadioButton.Checked;
            _annuallyMonthDropDownList1.ReadOnly = !enableAnnuallyMonthControls;
            _annuallyMonthDropDownList1.TabStop = _annuallyDueMonthRadioButton.Checked;
            _annuallyDayNumericUpDown.Enabled = enableAnnuallyMonthControls;
            _annuallyDayNumericUpDown.TabStop = _annuallyDueMonthRadioButton.Checked;

            var enableAnnuallyDueControls = enabled && _annuallyDueTheRadioButton.Checked;
            _annuallyPlaceDropDownList.ReadOnly = !enableAnnuallyDueControls;
            _annuallyPlaceDropDownList.TabStop = _annuallyDueTheRadioButton.Checked;
            _annuallyTypeDropDownList.ReadOnly = !enableAnnuallyDueControls;
            _annuallyTypeDropDownList.TabStop = _annuallyDueTheRadioButton.Checked;
            _annuallyMonthDropDownList2.ReadOnly = !enableAnnuallyDueControls;
            _annuallyMonthDropDownList2.TabStop = _annuallyDueTheRadioButton.Checked;
            
        }

        /// <summary>
        /// Returns true when the user answers No, so the result can be used directly as a cancel
        /// flag. Yes returns false and lets the delete go ahead.
        /// </summary>
        private bool PromptForDelete()
        {
            var result = MessageBox.Show(FindForm(),SetupStrings.RecurrenceControl_ConfirmDeletePrompt,
                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);

            return (result == DialogResult.No);
        }
        #endregion

        #region Events
        /// <summary>
        /// A new recurrence type resets the control values and radio defaults, then rebuilds the
        /// recurrence. The weekday and fiscal-year flags are reset only outside loading, so a
        /// loaded recurrence keeps its stored flags.
        /// </summary>
        private void RecursDropDownList_ValueChanged(object sender, EventArgs e)
        {
            InitializeControlDefaults();
            InitializeRadioButtonDefaults();
            SetProjectRecurrence();

            if (!_loading.Value)
            {
                MustOccurOnWeekDays = true;
                BasedOnFiscalYearEnd = false;
            }
        }

        /// <summary>
        /// Formats the Month editor's list: headers are hidden, Description is moved to the first
        /// position, and every other column is hidden.
        /// </summary>
        private static void CommonDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            var band = e.Layout.Bands[0];
            band.ColHeadersVisible = false;
            foreach (UltraGridColumn column in band.Columns)
            {
                if (column.Key == "Description")
                    column.Header.VisiblePosition = 0;
                else
                    column.Hidden = true;
            }
        }

        /// <summary>
        /// CheckedChanged fires for the radio being cleared as well as the one being set. Only the
        /// newly checked one resets defaults and rebuilds, so a switch does the work once.
        /// </summary>
        private void SemiMonthlyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (((CaptionUltraCheckEditor)sender).Checked)
            {
                InitializeControlDefaults();
                SetProjectRecurrence();
            }
        }

        private void MonthlyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The enable state is refreshed on both check and uncheck, because either change
            // alters which group of controls is editable.
            InitializeMonthlyRadioButtons(!_readOnly);

            if (((CaptionUltraCheckEditor)sender).Checked)
            {
                InitializeControlDefaults();
                SetProjectRecurrence();
            }
        }

        private void QuarterlyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            InitializeQuarterlyRadioButtons(!_readOnly);

            if (((CaptionUltraCheckEditor) sender).Checked)
            {
                InitializeControlDefaults();
                SetProjectRecurrence();
            }
        }

        private void AnnuallyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            InitializeAnnuallyRadioButtons(!_readOnly);

            if (((CaptionUltraCheckEditor) sender).Checked)
            {
                InitializeControlDefaults();
                SetProjectRecurrence();
            }
        }

        /// <summary>
        /// Shared change handler for the editing controls. It does nothing while defaults are being
        /// applied, so partial values set one control at a time are not pushed into the recurrence.
        /// </summary>
        private void RecurrenceControl_Changed(object sender, EventArgs e)
        {
            if (!_intializingControlDefaults)
            {
                SetProjectRecurrence();
            }
        }

        /// <summary>
        /// Controls are refreshed only after initialization and only when the change did not start
        /// inside this control. OnValueChanged is always raised. Validation runs only when
        /// _valueChanging is false.
        /// </summary>
        private void ProjectRecurrence_ValueChanged(object sender, EventArgs e)
        {
            if (_intialized && !_valueChanging)
                UpdateControls();

            OnValueChanged();

            if (!_valueChanging)
                OnValidating(new CancelEventArgs(false));
        }

        private void RecurTestUltraTextEditor_Validated(object sender, EventArgs e)
        {
            Value = _recurTestUltraTextEditor.Text;
        }
        #endregion

        #region Periodic Grid
        /// <summary>
        /// Sets up the grid's columns and calls TranslatePeriodicGrid first. Month gets a hidden
        /// CommonDropDownList, added to the grid's controls, that stores "Value" and shows
        /// "Description", with its list chosen by the fiscal-year flag. Day gets a right-aligned
        /// calculator limited to 1 through 31 that allows DBNull.
        /// </summary>
        private void PeriodicGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            const int min = 1;
            const int max = 31;

            UltraGridBand band = e.Layout.Bands[0];
            TranslatePeriodicGrid();

            foreach (UltraGridColumn column in band.Columns)
            {
                switch (column.Key)
                {
                    case "Month":
                        var dropDown = new CommonDropDownList();
                        _periodicGrid.Controls.Add(dropDown);
                        dropDown.InitializeLayout += CommonDropDownList_InitializeLayout;
                        if (_basedOnFiscalYearEnd)
                        {
                            dropDown.DataSource = _yearlyPlaceDataSource;
                        }
                        else
                        {
                            dropDown.DataSource = _monthNamesDataSource;
                        }
                        dropDown.DisplayMember = "Description";
                        dropDown.DropDownStyle = UltraComboStyle.DropDownList;
                        dropDown.ValueMember = "Value";
                        dropDown.Value = 1;
                        dropDown.Visible = false;
                        dropDown.RequireValidEntry = true;
                        dropDown.Text = String.Empty;
                        column.EditorComponent = dropDown;
                        break;
                    case "Day":
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        SmartCalculatorDropDown calc = GridEffects.SetColumnCalculator(column, 
                            ImpliedDecimalType.None, false, 0, min, max);
                        calc.AllowDBNull = true;
                        break;
                }
            }
        }

        private void PeriodicGrid_AfterRowsDeleted(object sender, EventArgs e)
        {
            var dt = (DataTable) _periodicGrid.DataSource;
            // AcceptChanges commits the pending row states before the table is handed over.
            // SetPeriodicRecurrences then receives the whole table with the current UI culture.
            dt.AcceptChanges();
            _projectRecurrence.SetPeriodicRecurrences(dt, Formatter.CurrentUICulture);
        }
        
        private void PeriodicGrid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            var dt = (DataTable) _periodicGrid.DataSource;
            dt.AcceptChanges();
            _projectRecurrence.SetPeriodicRecurrences(dt, Formatter.CurrentUICulture);

            // If the table reports row errors after the recurrence has been rebuilt, listeners are
            // notified again.
            if (dt.HasErrors)
                OnValueChanged();
        }

        private void PeriodicGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            // Skipped when the edit is being cancelled. When a Month cell is left with text the
            // editor does not accept, CancelUpdate restores the cell's earlier value.
            if (!e.CancellingEditOperation)
            {
                UltraGridCell cell = _periodicGrid.ActiveCell;
                if (cell.Column.Key == "Month")
                {
                    var commonDropDownList = (CommonDropDownList) cell.Column.EditorComponent;
                    if (!commonDropDownList.IsValidText(cell.Text))
                        cell.CancelUpdate();
                }
            }
        }

        private void PeriodicGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            // The grid's built-in prompt is replaced by PromptForDelete, and answering No cancels
            // the deletion.
            e.DisplayPromptMsg = false;
            e.Cancel = PromptForDelete();
        }


        /// <summary>
        /// When the context menu opens, the row under the mouse is found, activated and selected,
        /// so the Delete item acts on that row and not on the previously active one.
        /// </summary>
        private void PeriodicContextMenu_Popup(object sender, EventArgs e)
        {
            if (_periodicGrid.DataSource != null)
            {
                UIElement elem = _periodicGrid.DisplayLayout.UIElement.ElementFromPoint(
                    _periodicGrid.PointToClient(Cursor.Position));
                if (elem != null)
                {
                    var row = (UltraGridRow) elem.GetContext(typeof (UltraGridRow));
                    if (row != null)
                    {
                        row.Activate();
                        row.Selected = true;
                    }
                }
            }
        }

        private void PeriodicGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // After an edit, any error on the edited column of the bound DataRow is cleared by
            // setting it to an empty string. Rows not bound through a DataRowView are skipped.
            var drv = e.Cell.Row.ListObject as DataRowView;

            if (drv != null)
                drv.Row.SetColumnError(e.Cell.Column.Key, String.Empty);
        }
        
        private void PeriodicGrid_BeforeCellActivate(object sender, CancelableCellEventArgs e)
        {
            // When a Month cell becomes active, the text of its resolved CommonDropDownList editor
            // is cleared.
            if (e.Cell.Column.Key == "Month")
            {
                var commonDropDownList = e.Cell.EditorComponentResolved as CommonDropDownList;
                if (commonDropDownList != null)
                {
                    commonDropDownList.Text = String.Empty;
                }
            }
        }

        private static void RecursDropDownList_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Rows whose Value cell holds 9 are hidden from the recurs list. The unboxing cast
            // needs that cell to hold a boxed int; a null or a value of another type throws.
            if ((int) e.Row.Cells["Value"].Value == 9)
                e.Row.Hidden = true;
        }

        /// <summary>
        /// The grid's TabStop mirrors the panel's TabStop.
        /// </summary>
        private void PeriodicPanel_TabStopChanged(object sender, EventArgs e)
        {
            _periodicGrid.TabStop = _periodicPanel.TabStop;
        }    

        private void DueDateMustOccurOnWeekDaysUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            MustOccurOnWeekDays = _dueDateMustOccurOnWeekDaysUltraCheckEditor.Checked;
        }

        private void DueDateBasedOnFiscalYearEndUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            BasedOnFiscalYearEnd = _dueDateBasedOnFiscalYearEndUltraCheckEditor.Checked;
        }
        #endregion
        
        private void DeleteMenuItem_Click(object sender, EventArgs e)
        {
            // Deleting through the grid runs BeforeRowsDeleted (the confirmation) and, if not
            // cancelled, AfterRowsDeleted, which rebuilds the recurrence.
            _periodicGrid.PerformAction(UltraGridAction.DeleteRows);
        }
    }
}
