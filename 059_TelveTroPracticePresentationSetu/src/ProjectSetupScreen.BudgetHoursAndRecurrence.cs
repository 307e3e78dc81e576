/*
 * Handles the budget, remaining-hours, percent-complete and recurrence parts of the project setup
 * screen, plus the task grid layout. Editors follow a snapshot-and-compare pattern: the Enter
 * handlers store the current value, and the Validating/Validated handlers compare the new value
 * against it to decide whether to recalculate the budget or refresh remaining hours. The budgeted
 * amount is auto-calculated unless the user overrides it. An override that differs from the
 * calculation turns the editor red and adds a tooltip. Remaining-hours entries are loaded lazily,
 * tracked by two flags. The recurrence dialog edits a copy of the series row in a separate dataset
 * and merges it back only after a save that passes validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ProjectTemplateImport;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinCalcManager;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinMaskedEdit;
using Infragistics.Win.UltraWinSchedule;
using Ookii.Dialogs.WinForms;
using Formatter = TelveTro.Common.Formatter;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ProjectSetupScreen : ApplicationScreenBase
    {
        /// <summary>
        /// Sets the width, visibility and order of the task grid columns. Widths are multiplied by
        /// a DPI factor so columns keep the same physical size. For example, at 144 DPI the factor
        /// is 1.5, the base width becomes 150, the completion order column 75 and the description
        /// column 157.
        /// </summary>
        private void _projectSetupTasksControl1_InitializeTaskGridLayout_1(object sender, InitializeLayoutEventArgs e)
        {
            // Controlling the layout of the tasks grid layout
            UltraGridBand band = e.Layout.Bands[0];

            float factor;
            using (Graphics graphics = CreateGraphics())
            {
                // DPI is measured against the 96 DPI baseline, so at 96 DPI the factor is 1 and
                // the widths are the literal pixel counts.
                factor = graphics.DpiX / 96f;
            }
            int width = (int)(100 * factor);

            // Columns whose key matches none of the branches keep their existing width and hidden
            // state; every matched column is explicitly shown.
            foreach (UltraGridColumn column in band.Columns)
            {
                if (column.Key == TaskEntity.CompletionOrder)
                {
                    // Use half width of medium.
                    column.Width = width / 2;
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.Description)
                {
                    column.Width = (int)(105 * factor);
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.ActivityActivityId)
                {
                    column.Width = width;
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.ActivityDescription)
                {
                    column.Width = (int)(105 * factor);
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.TargetCompleteDate)
                {
                    column.Width = width;
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.TrackingDescriptionDescription)
                {
                    column.Width = width;
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.ActualStartDate)
                {
                    column.CellAppearance.TextHAlign = HAlign.Center;
                    column.Width = (int)(75 * factor);
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.ActualCompleteDate)
                {
                    column.CellAppearance.TextHAlign = HAlign.Center;
                    column.Width = (int)(75 * factor);
                    column.Hidden = false;
                }
                else if (column.Key == TaskEntity.AssignedStaffList)
                {
                    column.Width = width;
                    column.Hidden = false;
                }
                else if (column.Key == "Is_Work_Queue")
                {
                    column.Width = (int)(90 * factor);
                    column.Hidden = false;
                }
                else if (column.Key == "Staff_Qualification")
                {
                    column.Width = (int)(105 * factor);
                    column.Hidden = false;
                }
            }

            // Applied after the widths; the keys are listed in the same order as the branches
            // above, giving the left-to-right display order.
            GridEffects.SetColumnVisibleOrder(band.Columns,
                TaskEntity.CompletionOrder,
                TaskEntity.Description,
                TaskEntity.ActivityActivityId,
                TaskEntity.ActivityDescription,
                TaskEntity.TargetCompleteDate,
                TaskEntity.TrackingDescriptionDescription,
                TaskEntity.ActualStartDate,
                TaskEntity.ActualCompleteDate,
                TaskEntity.AssignedStaffList,
                "Is_Work_Queue",
                "Staff_Qualification"
            );
        }

        private void _clientSearchTextBox_Enter(object sender, EventArgs e)
        {
            // Captures the client key as it was before the user starts editing the search box.
            UpdateLastClientKey();
        }

        private void UpdateLastClientKey()
        {
            // The "as int?" cast yields null when the key is null or not an int.
            _lastSelectedClientKey = _clientSearchTextBox.Key as int?;
        }

        /// <summary>
        /// Takes the baseline only when the editor shows no error, so an invalid value is never
        /// treated as the previous amount and the last valid baseline is kept.
        /// </summary>
        private void _budgetedAmountCurrencyEditor_Enter(object sender, EventArgs e)
        {
            // Determine if there is are any errors.
            if (string.IsNullOrEmpty(_errorProvider.GetError(_budgetedAmountCurrencyEditor)))
            {
                _previousBudgetedAmount = _budgetedAmountCurrencyEditor.DecimalValue;
            }
        }

        /// <summary>
        /// Runs after Validating, which has already set _nullBudgetedAmount. A cleared editor means
        /// "go back to the calculated amount". If calculation is already on, the amount is
        /// recomputed. Otherwise checking the box turns calculation on, and its CheckedChanged
        /// handler then forces a recalculation.
        /// </summary>
        private void _budgetedAmountCurrencyEditor_Validated(object sender, EventArgs e)
        {
            if (_nullBudgetedAmount)
            {
                if (_calculateAmountUltraCheckEditor.Checked)
                {
                    RecalculateBudgetedAmount(false);
                }
                else
                {
                    _projectModel.BudgetedAmountIsCalculated = true;
                    _calculateAmountUltraCheckEditor.Checked = true;
                }
                _nullBudgetedAmount = false;
            }
            else if (!_previousBudgetedAmount.Equals(_budgetedAmountCurrencyEditor.DecimalValue))
            {
                _projectModel.BudgetedAmountIsCalculated = false;
                _calculateAmountUltraCheckEditor.Checked = false;
                UpdateBudgetedAmountColor();
            }
        }

        private void _budgetedAmountCurrencyEditor_Validating(object sender, CancelEventArgs e)
        {
            // A blank editor is replaced with zero so the control holds a valid decimal. The flag
            // tells Validated to treat the clearing as a request to restore calculation.
            if (_budgetedAmountCurrencyEditor.Value == null)
            {
                _nullBudgetedAmount = true;
                _budgetedAmountCurrencyEditor.Value = decimal.Zero;
            }
            else
            {
                _nullBudgetedAmount = false;
            }
        }

        /// <summary>
        /// Updates the currency editor to red if calculated amounts don't match.
        /// </summary>
        private void UpdateBudgetedAmountColor()
        {
            // Without the budget privilege, the colour and tooltip are left exactly as they are.
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
            {
                if (!_calculateAmountUltraCheckEditor.Checked)
                {
                    decimal? amount;
                    // Red is shown only when the amount is overridden and the calculation produces
                    // a value that differs from the model's stored amount. A null calculation or a
                    // matching value falls through to the reset below.
                    if ((amount = BudgetedAmountCalculation.CalculateBudgetAmount(_dataService, _projectModel, _dataSource)) is decimal calculated
                        && calculated != _projectModel.BudgetedAmount)
                    {
                        _toolTip.SetToolTip(_budgetedAmountCurrencyEditor,
                            StringFormatter.Format(SetupStrings.ProjectSetupScreen_OverriddenAmountCalculatedAmountToolTip,
                                Formatter.FormatCurrency(amount)));
                        _budgetedAmountCurrencyEditor.ForeColor = Color.Red;
                        return;
                    }
                }
                _toolTip.SetToolTip(_budgetedAmountCurrencyEditor, null);
                _budgetedAmountCurrencyEditor.ResetForeColor();
            }
        }

        private void _budgetedHoursDropDownCalculator_Enter(object sender, EventArgs e)
        {
            // The value is compared with object.Equals in Validated, so a null-to-null edit counts
            // as unchanged.
            _previousBudgetHours = _budgetedHoursDropDownCalculator.Value;
        }

        private void _budgetedHoursDropDownCalculator_Validated(object sender, EventArgs e)
        {
            // Budgeted hours feed the amount calculation, so any change recomputes the amount and
            // then the remaining hours, without loading task entries.
            if (!Equals(_previousBudgetHours, _budgetedHoursDropDownCalculator.Value))
            {
                RecalculateBudgetedAmount(false);
                RefreshRemainingHours(false);
            }
        }

        /// <summary>
        /// The order matters: entries must be loaded before the model recalculates remaining hours,
        /// and the controls read their values back from the model only afterwards.
        /// </summary>
        private void RefreshRemainingHours(bool loadTasks)
        {
            LoadRemainingHoursEntries(loadTasks);

            _projectModel.RecalculateAndSetRemainingHours();

            UpdateRemainingHoursControls();
        }

        /// <summary>
        /// Loads remaining-hours entries at most once for the project and at most once for its
        /// tasks. Both are batched into a single LoadRemainingEntries call. The flags are set while
        /// building the batch, and when both are already set the list is empty and nothing is
        /// queried.
        /// </summary>
        private void LoadRemainingHoursEntries(bool loadTasks)
        {
            List<ScheduleItemGroupModel> list = new List<ScheduleItemGroupModel>();
            if (!_loadedRemainingHoursEntries)
            {
                list.Add(_projectModel);
                _loadedRemainingHoursEntries = true;
            }
            if (loadTasks && !_loadedTaskRemainingHoursEntries)
            {
                list.AddRange(_projectModel.Tasks);
                _loadedTaskRemainingHoursEntries = true;
            }
            if (list.Count > 0)
            {
                ScheduleItemBudgetRemainingEntryModel.LoadRemainingEntries(_dataService, list.ToArray());
            }
            // Actual hours are recalculated only for the models loaded by this call.
            foreach (ProjectTaskModel projectTaskModel in list)
            {
                projectTaskModel.RecalculateAndSetActualHours();
            }
        }

        private void RecalculateBudgetedAmount(bool recalculateForTasks)
        {
            // Only update if not read-only and the user has the budget privilege.
            if (!ReadOnly && _dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
            {
                // When "based on tasks" is checked, the project calculation is skipped, but the
                // editor is still refreshed from the model below.
                if (!_baseOnTasksUltraCheckEditor.Checked)
                {
                    BudgetedAmountCalculation.RecalculateBudgetedAmount(_dataService, _projectModel, _dataSource);
                }
                // Update value to the model incase it didn't recalculate
                _budgetedAmountCurrencyEditor.Value = _projectModel.BudgetedAmount;

                UpdateBudgetedAmountColor();

                // Task amounts are recomputed only on request and only after the project amount
                // and editor have been updated.
                if (recalculateForTasks)
                {
                    foreach (TaskModel taskModel in _projectModel.Tasks)
                    {
                        BudgetedAmountCalculation.RecalculateBudgetedAmount(_dataService, taskModel, _dataSource);
                    }
                }
            }
        }

        private void _calculateBudgetUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only after binding has finished, with the box checked and the screen visible,
            // so loading the screen or unchecking the box never triggers a recalculation.
            if (_finishedBinding && _calculateAmountUltraCheckEditor.Checked && Visible)
            {
                // Deferred with BeginInvoke until the current event processing completes. The
                // baseline is then reset to the calculated value, so the next Validated does not
                // mistake that value for a user override.
                BeginInvoke((MethodInvoker)(() =>
                {
                    decimal calculated = BudgetedAmountCalculation.ForceRecalculateBudgetAmount(_dataService, _projectModel, _dataSource);
                    _budgetedAmountCurrencyEditor.Value = calculated;
                    UpdateBudgetedAmountColor();
                    _previousBudgetedAmount = _budgetedAmountCurrencyEditor.DecimalValue;
                }));
            }
        }


        private void _remainingHoursDropDownCalculator_Enter(object sender, EventArgs e)
        {
            // Baseline for the change check in Validating.
            _previousRemainingHours = _remainingHoursDropDownCalculator.Value;
        }
        
        private void _remainingHoursDropDownCalculator_Validating(object sender, CancelEventArgs e)
        {
            // Only load the entries once if the value changed.
            if (!Equals(_previousRemainingHours, _remainingHoursDropDownCalculator.Value)
                && _projectModel != null)
            {
                LoadRemainingHoursEntries(false);
            }
        }

        private void _remainingHoursDropDownCalculator_Validated(object sender, EventArgs e)
        {
            // The control refresh is queued with BeginInvoke so it runs after the current
            // validation events have finished.
            BeginInvoke((MethodInvoker)UpdateRemainingHoursControls);
        }

        private void _remainingButton_Click(object sender, EventArgs e)
        {
            // Project entries are loaded before the dialog opens, and the controls are refreshed
            // after it closes to reflect any edits.
            LoadRemainingHoursEntries(false);
            BudgetRemainingEntryPresenter.ShowForm(FindForm(), _projectModel, ReadOnly);
            UpdateRemainingHoursControls();
        }

        /// <summary>
        /// Does nothing for remaining hours until the binding exists. It then re-reads the model
        /// value into the editor, shows an invalid-hours tooltip with the resolved hours, and
        /// toggles the button between an image (entries exist) and ellipsis text. Percent-complete
        /// colouring is updated in every case.
        /// </summary>
        private void UpdateRemainingHoursControls()
        {
            if (_remainingHoursBinding != null)
            {
                _remainingHoursBinding.ReadValue();
                if (_projectModel.InvalidRemainingHours)
                {
                    _toolTip.SetToolTip(_remainingHoursDropDownCalculator,
                        StringFormatter.Format(SetupStrings.ProjectSetupScreen_InvalidHoursRemainingTooltip,
                            Formatter.FormatNumber(_projectModel.RemainingHoursResolved, Formatter.CurrentCulture, ProjectEntity.RemainingHours.Scale)));
                }
                else
                {
                    _toolTip.SetToolTip(_remainingHoursDropDownCalculator, null);
                }

                if (_projectModel.HasRemainingHoursEntries)
                {
                    _remainingButton.Text = null;
                    _remainingButton.Image = _remainingButtonImage;
                }
                else
                {
                    _remainingButton.Text = Resources.Strings.Ellipsis;
                    _remainingButton.Image = null;
                }
            }
            UpdatePercentCompleteColor();
        }

        private void UpdatePercentCompleteColor()
        {
            if (_projectModel.PercentCompleteIsOverridden)
            {
                int scale = ProjectEntity.PercentComplete.Scale;
                // Both values are rounded to the column scale before comparing, so differences
                // below the stored precision do not turn the editor red. For example, at scale 2 a
                // calculated 0.4567 becomes 0.46 and matches a stored 0.46.
                decimal calculatedPc = Common.MathTools.Round(_projectModel.CalculatedPercentComplete, scale);
                if (calculatedPc != Common.MathTools.Round(_projectModel.PercentComplete, scale))
                {
                    _percentCompletePercentEditor.ForeColor = Color.Red;
                    _toolTip.SetToolTip(_percentCompletePercentEditor,
                        StringFormatter.Format(SetupStrings.ProjectSetupScreen_OverriddenPercentCompleteCalculatedValueToolTip,
                            Formatter.FormatPercent(calculatedPc, Formatter.CurrentCulture, 0)));
                    return;
                }
            }
            _percentCompletePercentEditor.ResetForeColor();
            _toolTip.SetToolTip(_percentCompletePercentEditor, null);
        }

        private void _percentCompleteContextMenu_DeleteOverrideSelected(object sender, EventArgs e)
        {
            // Clears the override, then re-reads the editor's bindings and recolours it.
            _projectModel.PercentCompleteIsOverridden = false;
            RefreshBinding(_percentCompletePercentEditor.DataBindings);
            UpdatePercentCompleteColor();
        }

        private void RecurrenceButton_Click(object sender, EventArgs e)
        {
            ShowRecurrenceDialog();
        }

        private void ShowRecurrenceDialog()
        {
            // Walks Project → Schedule_Item → Schedule_Item_Series through the named relations.
            // Without a schedule item nothing happens. Without a series no dialog opens, but the
            // button is still refreshed.
            DataRow scheduleItemRow = _localCurrentDataRow?.GetParentRow("FK_Project__Schedule_Item");
            if (scheduleItemRow != null)
            {
                if (scheduleItemRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series") is DataRow scheduleItemSeriesRow)
                {
                    ShowRecurrenceDialog(
                        FindForm(),
                        _currentDueDateDropDownCalendar.ReadOnly,
                        _dataService,
                        _dataSource,
                        scheduleItemSeriesRow,
                        _projectModel.ProjectTemplateKey,
                        _projectModel.ClientKey,
                        _projectModel.CurrentDueDate);
                }
                UpdateRecurrenceButton();
            }
        }

        /// <summary>
        /// Static, so it needs no screen instance. All edits go to a copy in a fresh dataset, so
        /// closing the dialog without a successful save leaves the original row unchanged.
        /// </summary>
        public static void ShowRecurrenceDialog(
            Form parentForm,
            bool readOnly,
            IDataService dataService,
            DataSet originalDataSet,
            DataRow originalScheduleItemSeriesRow,
            int? projectTemplateKey,
            int? clientKey,
            DateTime? currentDueDate)
        {
            // Create a new dataset (which has no constraints) and merge in a new entry
            // of the original row. This is so we can track changes in a different data set.
            // Schedule Item Series has a self reference constraint for the Master_Series which
            // can cause some circular reference issues when processing/importing
            var dataSet = ScheduleItemSeriesEntity.Instance.GetEmpty();
            dataSet.Merge(new[] { originalScheduleItemSeriesRow });
            // The merged copy is the only row in the new dataset.
            DataRow scheduleItemSeriesRow = dataSet.Tables[0].Rows[0];

            // Passed to the view model as a callback and run only when invoked. It throws when
            // there is no template key. Otherwise it queries the series whose key equals the
            // template's series key.
            DataRow GetProjectTemplateRow()
            {
                if (!projectTemplateKey.HasValue)
                {
                    throw new InvalidOperationException(StringFormatter.Format(SetupStrings.ProjectSetupScreen_ShowRecurrenceDialogNoProjectTemplateException,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project, null).Singular));
                }
                var selectExpression = Entities.ScheduleItemSeries
                    .Restrict(Fields.ScheduleItemSeriesKey.In(Entities.ProjectTemplate
                        .Restrict(Fields.ProjectTemplateKey == projectTemplateKey.Value)
                        .DropAllBut(Fields.ScheduleItemSeriesKey)));
                return dataService.QueryRow(selectExpression);
            }

            // Gets the series' due-date range and fiscal year end from the caller's dataset. It
            // retries against the row's own dataset only when nothing was found and the two
            // datasets differ.
            ScheduleItemUtilities.GetMinMaxDueDateAndFiscalYearEnd(
                dataService,
                originalDataSet,
                scheduleItemSeriesRow.Field<int?>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey),
                clientKey,
                out var minSeriesDueDate,
                out var maxSeriesDueDate,
                out var fiscalYearEnd);
            // If no entries were found in original data set, search in original row's data set.
            if (minSeriesDueDate == null && maxSeriesDueDate == null && originalScheduleItemSeriesRow.Table.DataSet != originalDataSet)
            {
                ScheduleItemUtilities.GetMinMaxDueDateAndFiscalYearEnd(
                dataService,
                originalScheduleItemSeriesRow.Table.DataSet,
                scheduleItemSeriesRow.Field<int?>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey),
                clientKey,
                out minSeriesDueDate,
                out maxSeriesDueDate,
                out fiscalYearEnd);
            }
            // The max series due date can be in the future or no due date at all
            // if it's the last in the series.  Use the max series due date if not null
            // However we still need to get that date or today's date for the upcoming
            // dates.
            DateTime effectiveFirstDueDate = maxSeriesDueDate ?? DateTime.Today;
            // The later of the max series due date (or today) and the current due date is used. So
            // a current due date beyond the last series date moves the starting point forward.
            if (currentDueDate.HasValue && currentDueDate.Value > effectiveFirstDueDate)
            {
                effectiveFirstDueDate = currentDueDate.Value;
            }
            ScheduleItemSeriesViewModel viewModel = new ScheduleItemSeriesViewModel(readOnly, minSeriesDueDate, effectiveFirstDueDate, fiscalYearEnd, scheduleItemSeriesRow, GetProjectTemplateRow);
            // The using block disposes the form once the modal dialog returns.
            using (RecurrenceProjectSetupForm form = new RecurrenceProjectSetupForm())
            {
                form.SetDataBinding(viewModel);
                // In read-only mode no Save handler is attached, so nothing is ever merged back.
                if (!readOnly)
                {
                    // Do validation before closing the form to make
                    // sure the series has a good recurrence rule.
                    form.Save += (sender2, e2) =>
                    {
                        // Differing start and complete date methods trigger a warning; declining
                        // it cancels the save and keeps the form open.
                        var oldStartDateMethodKey = scheduleItemSeriesRow.Field<int>(ScheduleItemSeriesEntity.StartTargetDateMethodKey);
                        var oldCompleteDateMethodKey = scheduleItemSeriesRow.Field<int>(ScheduleItemSeriesEntity.CompleteTargetDateMethodKey);

                        if (oldStartDateMethodKey != oldCompleteDateMethodKey)
                        {
                            e2.Cancel = !ProjectTargetDatesDialogs.ShowConflictingProjectSeriesDateMethodsWarningDialog(parentForm);
                        }
                        if (!e2.Cancel)
                        {
                            // Old errors are cleared first, so GetFirstRowError reports only
                            // errors from this validation. On failure, the glossary-translated
                            // first error is shown and the save is cancelled.
                            DataSetTools.ClearErrors(dataSet);
                            var scheduleItemSeries = new ScheduleItemSeries(dataSet, dataService);
                            if (!scheduleItemSeries.DataValidation())
                            {
                                string rowError = DataSetTools.GetFirstRowError(dataSet);
                                if (!string.IsNullOrEmpty(rowError))
                                {
                                    MessageBox.Show(
                                        parentForm,
                                        GlossaryTerms.Instance.Translate(rowError),
                                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                                        MessageBoxButtons.OK);
                                }
                                e2.Cancel = true;
                                return;
                            }
                            // Merge in new data set to this row's data set.
                            originalScheduleItemSeriesRow.Table.DataSet.Merge(dataSet);
                        }
                    };
                }
                form.ShowDialog(parentForm);
            }
        }

        private void UpdateRecurrenceButton()
        {
            // Looks the series up by key in the local data source. The button counts as recurring
            // only if the row exists, the method is not None and the rule is non-empty.
            var scheduleItemSeriesRow = _localDataSource.Tables["Schedule_Item_Series"]
                .Rows.Find(_projectModel.ScheduleItemSeriesKey);
            bool isRecurring = scheduleItemSeriesRow != null
                && scheduleItemSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey) != RecurrenceMethod.None
                && !string.IsNullOrEmpty(scheduleItemSeriesRow.Field<string>(ScheduleItemSeriesEntity.RecurrenceRule));

            string recurrenceRuleDescription = null;
            if (isRecurring)
            {
                string recurrenceRule = scheduleItemSeriesRow.Field<string>(ScheduleItemSeriesEntity.RecurrenceRule);
                bool basedOnFiscalYearEnd = scheduleItemSeriesRow.Field<bool>(ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd);
                ProjectRecurrence recurrence = new ProjectRecurrence { BasedOnFiscalYearEnd = basedOnFiscalYearEnd, Value = recurrenceRule };
                RecurrenceRuleInfo.InitializeFormatProperties(recurrence);
                string recurrenceDescription = recurrence.Description;
                if (!string.IsNullOrEmpty(recurrenceDescription))
                {
                    recurrenceRuleDescription = recurrenceDescription;
                }
            }

            // An empty rule description falls back to the "none" label even when the button is
            // marked recurring.
            _recurrencePatternRule.Text = recurrenceRuleDescription ?? SetupStrings.ProjectSetupScreen_RecurrencePatternNone;
            _recurrenceButton.Recurring = isRecurring;
        }

        /// <summary>
        /// Set by the schedule button after a successful save.
        /// </summary>
        [DefaultValue(false)]
        public bool OpenAfterClose { get; set; }

        private void _scheduleButton_Click(object sender, EventArgs e)
        {
            // Save, close, then open.
            if (SaveChanges())
            {
                Form parentForm = FindForm();
                if (parentForm != null)
                {
                    parentForm.DialogResult = DialogResult.OK;
                }
                OpenAfterClose = true;
                ScheduleItemsManageStaffOnTheFlyForm.ShowForm(parentForm, _dataService, new[] { _projectModel.ScheduleItemKey }, true);
            }
        }
    }
}
