/*
 * Builds a recurrence editor's inputs and panels and checks them for errors. Initialize runs once:
 * it binds each drop-down to its data source, sets a default value, and attaches the shared change
 * handler only after that default is set, then applies further defaults while _valueChanging is
 * raised. ChangePanel uses GetPanel to swap which child panel sits inside _recursPanel. HasErrors
 * uses the same mapping to pick the panel to validate, and HasError flags a single drop-down whose
 * value is missing or of the wrong runtime type.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using EWSoftware.PDI;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
namespace TelveTro.Practice.Presentation.Setup {
    public partial class RecurrenceControl : UserControl {
        /// <summary>
        /// Repeat calls do nothing, because the flag is set before any wiring. Without it, every
        /// handler would be attached again and would then fire once per attachment.
        /// </summary>
        private void Initialize() {
            if (!_intialized) {
                _intialized = true;
                _recursPanel.BorderStyle = BorderStyle.None;
                // These two check boxes have their own handlers rather than the shared
                // RecurrenceControl_Changed. OnBasedOnFiscalYearEndChanged is also called directly
                // further down.
                _dueDateMustOccurOnWeekDaysUltraCheckEditor.CheckedChanged += DueDateMustOccurOnWeekDaysUltraCheckEditor_CheckedChanged;
                _dueDateBasedOnFiscalYearEndUltraCheckEditor.CheckedChanged += DueDateBasedOnFiscalYearEndUltraCheckEditor_CheckedChanged;
                // The numeric boxes are wired before anything here sets them. Changes made later
                // by InitializeControlDefaults can therefore reach RecurrenceControl_Changed,
                // which is why those calls run under _valueChanging.
                _annuallyDayNumericUpDown.ValueChanged += RecurrenceControl_Changed;
                _dailyNumericUpDown.ValueChanged += RecurrenceControl_Changed;
                _monthlyMonthsNumericUpDown1.ValueChanged += RecurrenceControl_Changed;
                _monthlyMonthsNumericUpDown2.ValueChanged += RecurrenceControl_Changed;
                _monthlyDaysNumericUpDown.ValueChanged += RecurrenceControl_Changed;
                _weeklyNumericUpDown.ValueChanged += RecurrenceControl_Changed;
                _quarterlyDayNumericUpDown.ValueChanged += RecurrenceControl_Changed;
                // Exactly one weekday box is pre-checked, matching today's day. For example, on a
                // Wednesday only _wednesdayUltraCheckEditor starts checked. This happens before
                // the boxes are subscribed, so the default check raises no change event.
                switch (DateTime.Today.DayOfWeek) {
                    case DayOfWeek.Sunday:
                        _sundayUltraCheckEditor.Checked = true;
                        break;
                    case DayOfWeek.Monday:
                        _mondayUltraCheckEditor.Checked = true;
                        break;
                    case DayOfWeek.Tuesday:
                        _tuesdayUltraCheckEditor.Checked = true;
                        break;
                    case DayOfWeek.Wednesday:
                        _wednesdayUltraCheckEditor.Checked = true;
                        break;
                    case DayOfWeek.Thursday:
                        _thursdayUltraCheckEditor.Checked = true;
                        break;
                    case DayOfWeek.Friday:
                        _fridayUltraCheckEditor.Checked = true;
                        break;
                    case DayOfWeek.Saturday:
                        _saturdayUltraCheckEditor.Checked = true;
                        break;
                }
                _sundayUltraCheckEditor.CheckedChanged += RecurrenceControl_Changed;
                _mondayUltraCheckEditor.CheckedChanged += RecurrenceControl_Changed;
                _tuesdayUltraCheckEditor.CheckedChanged += RecurrenceControl_Changed;
                _wednesdayUltraCheckEditor.CheckedChanged += RecurrenceControl_Changed;
                _thursdayUltraCheckEditor.CheckedChanged += RecurrenceControl_Changed;
                _fridayUltraCheckEditor.CheckedChanged += RecurrenceControl_Changed;
                _saturdayUltraCheckEditor.CheckedChanged += RecurrenceControl_Changed;

                // InitializeRow and InitializeLayout are attached before DataSource is assigned,
                // so they run for the layout and rows created by that binding.
                _recursDropDownList.InitializeRow += RecursDropDownList_InitializeRow;
                _recursDropDownList.InitializeLayout += CommonDropDownList_InitializeLayout;
                _recursDropDownList.DataSource = ProjectRecurrence.GetRecurrenceTypeValues(Formatter.CurrentUICulture, Formatter.CurrentCulture);
                _recursDropDownList.DisplayMember = "Description";
                _recursDropDownList.ValueMember = "Value";
                // Yearly is the starting recurrence. ValueChanged is attached on the next line, so
                // setting this default does not trigger RecurrenceControl_Changed or a panel
                // switch.
                _recursDropDownList.Value = RecurrenceType.Yearly;
                _recursDropDownList.ValueChanged += RecursDropDownList_ValueChanged;

                _annuallyMonthDropDownList1.InitializeLayout += CommonDropDownList_InitializeLayout;
                _annuallyMonthDropDownList1.DataSource = _monthNamesDataSource;
                _annuallyMonthDropDownList1.DisplayMember = "Description";
                _annuallyMonthDropDownList1.ValueMember = "Value";
                // The two month lists default to the first and last month values, 1 and 12. Like
                // every list below, the handler is attached after the default is set.
                _annuallyMonthDropDownList1.Value = 1;
                _annuallyMonthDropDownList1.ValueChanged += RecurrenceControl_Changed;

                _annuallyMonthDropDownList2.InitializeLayout += CommonDropDownList_InitializeLayout;
                _annuallyMonthDropDownList2.DataSource = _monthNamesDataSource;
                _annuallyMonthDropDownList2.DisplayMember = "Description";
                _annuallyMonthDropDownList2.ValueMember = "Value";
                _annuallyMonthDropDownList2.Value = 12;
                _annuallyMonthDropDownList2.ValueChanged += RecurrenceControl_Changed;

                _annuallyPlaceDropDownList.InitializeLayout += CommonDropDownList_InitializeLayout;
                _annuallyPlaceDropDownList.DataSource = _monthlyPlaceDataSource;
                _annuallyPlaceDropDownList.DisplayMember = "Description";
                _annuallyPlaceDropDownList.ValueMember = "Value";
                _annuallyPlaceDropDownList.Value = default(MonthlyPlace);
                _annuallyPlaceDropDownList.ValueChanged += RecurrenceControl_Changed;

                _monthlyPlaceDropDownList.InitializeLayout += CommonDropDownList_InitializeLayout;
                _monthlyPlaceDropDownList.DataSource = _monthlyPlaceDataSource;
                _monthlyPlaceDropDownList.DisplayMember = "Description";
                _monthlyPlaceDropDownList.ValueMember = "Value";
                _monthlyPlaceDropDownList.Value = default(MonthlyPlace);
                _monthlyPlaceDropDownList.ValueChanged += RecurrenceControl_Changed;

                _quarterlyPlaceDropDownList1.InitializeLayout += CommonDropDownList_InitializeLayout;
                _quarterlyPlaceDropDownList1.DataSource = _quarterlyPlaceDataSource;
                _quarterlyPlaceDropDownList1.DisplayMember = "Description";
                _quarterlyPlaceDropDownList1.ValueMember = "Value";
                _quarterlyPlaceDropDownList1.Value = default(QuarterlyPlace);
                _quarterlyPlaceDropDownList1.ValueChanged += RecurrenceControl_Changed;

                _quarterlyPlaceDropDownList2.InitializeLayout += CommonDropDownList_InitializeLayout;
                _quarterlyPlaceDropDownList2.DataSource = _monthlyPlaceDataSource;
                _quarterlyPlaceDropDownList2.DisplayMember = "Description";
                _quarterlyPlaceDropDownList2.ValueMember = "Value";
                _quarterlyPlaceDropDownList2.Value = default(MonthlyPlace);
                _quarterlyPlaceDropDownList2.ValueChanged += RecurrenceControl_Changed;

                _quarterlyPlaceDropDownList3.InitializeLayout += CommonDropDownList_InitializeLayout;
                _quarterlyPlaceDropDownList3.DataSource = _quarterlyPlaceDataSource;
                _quarterlyPlaceDropDownList3.DisplayMember = "Description";
                _quarterlyPlaceDropDownList3.ValueMember = "Value";
                _quarterlyPlaceDropDownList3.Value = default(QuarterlyPlace);
                _quarterlyPlaceDropDownList3.ValueChanged += RecurrenceControl_Changed;

                _annuallyTypeDropDownList.InitializeLayout += CommonDropDownList_InitializeLayout;
                _annuallyTypeDropDownList.DataSource = _daysOfWeekDataSource;
                _annuallyTypeDropDownList.DisplayMember = "Description";
                _annuallyTypeDropDownList.ValueMember = "Value";
                // The default is one flags value combining Monday through Friday, not a single
                // day. The same combination is used for the monthly and quarterly type lists.
                _annuallyTypeDropDownList.Value = DaysOfWeek.Monday | DaysOfWeek.Tuesday | DaysOfWeek.Wednesday | DaysOfWeek.Thursday | DaysOfWeek.Friday;
                _annuallyTypeDropDownList.ValueChanged += RecurrenceControl_Changed;

                _monthlyTypeDropDownList.InitializeLayout += CommonDropDownList_InitializeLayout;
                _monthlyTypeDropDownList.DataSource = _daysOfWeekDataSource;
                _monthlyTypeDropDownList.DisplayMember = "Description";
                _monthlyTypeDropDownList.ValueMember = "Value";
                _monthlyTypeDropDownList.Value = DaysOfWeek.Monday | DaysOfWeek.Tuesday | DaysOfWeek.Wednesday | DaysOfWeek.Thursday | DaysOfWeek.Friday;
                _monthlyTypeDropDownList.ValueChanged += RecurrenceControl_Changed;

                _quarterlyTypeDropDownList.InitializeLayout += CommonDropDownList_InitializeLayout;
                _quarterlyTypeDropDownList.DataSource = _daysOfWeekDataSource;
                _quarterlyTypeDropDownList.DisplayMember = "Description";
                _quarterlyTypeDropDownList.ValueMember = "Value";
                _quarterlyTypeDropDownList.Value = DaysOfWeek.Monday | DaysOfWeek.Tuesday | DaysOfWeek.Wednesday | DaysOfWeek.Thursday | DaysOfWeek.Friday;
                _quarterlyTypeDropDownList.ValueChanged += RecurrenceControl_Changed;

                // _valueChanging stays set while the defaults are applied. The finally clears it
                // even if either call throws, so the flag cannot be left on.
                try {
                    _valueChanging = true;
                    InitializeControlDefaults();
                    InitializeRadioButtonDefaults();
                } finally {
                    _valueChanging = false;
                }

                // This call runs outside the _valueChanging block, so whatever it changes is not
                // masked by the flag.
                OnBasedOnFiscalYearEndChanged();

                // UpdateControls gets its own guarded block, and it runs after the fiscal-year
                // state has been applied.
                try {
                    _valueChanging = true;
                    UpdateControls();
                } finally {
                    _valueChanging = false;
                }
            }
        }
        /// <summary>
        /// Each recurrence type maps to one panel. Recurring maps to _recursPanel, the host that
        /// holds the others. Any unlisted value gives null, which callers treat as "no panel".
        /// </summary>
        private Panel GetPanel(RecurrenceType recurrenceType) {
            switch (recurrenceType) {
                case RecurrenceType.Daily:
                    return _dailyPanel;
                case RecurrenceType.Weekly:
                    return _weeklyPanel;
                case RecurrenceType.SemiMonthly:
                    return _semiMonthlyPanel;
                case RecurrenceType.Monthly:
                    return _monthlyPanel;
                case RecurrenceType.Quarterly:
                    return _quarterlyPanel;
                case RecurrenceType.Yearly:
                    return _annuallyPanel;
                case RecurrenceType.Periodic:
                    return _periodicPanel;
                case RecurrenceType.Custom:
                    return _customPanel;
                case RecurrenceType.Recurring:
                    return _recursPanel;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Nothing happens if the requested panel is already current. So repeated calls with the
        /// same type neither re-add the panel nor queue another width update.
        /// </summary>
        private void ChangePanel(RecurrenceType recurrenceType) {
            Panel panel = GetPanel(recurrenceType);
            if (panel != _currentPanel) {
                // The host panel itself is never hidden or removed from itself. Only a child panel
                // is detached, hidden and taken out of the tab order.
                if (_currentPanel != null && _currentPanel != _recursPanel) {
                    _currentPanel.Visible = false;
                    _currentPanel.TabStop = false;
                    _recursPanel.Controls.Remove(_currentPanel);
                }
                _currentPanel = panel;
                if (_currentPanel != null && _currentPanel != _recursPanel) {
                    _currentPanel.TabStop = true;
                    _recursPanel.Controls.Add(_currentPanel);
                    // The new child is placed at the host's top-left corner, so each child
                    // occupies the same spot inside _recursPanel.
                    _currentPanel.Location = new Point(0, 0);
                    _currentPanel.Visible = true;
                }
                // The width update is skipped while loading, and also when the label is empty or
                // its text equals its Name.
                if (!_loading.Value && !String.IsNullOrEmpty(_recursLabel.Text) && _recursLabel.Text != _recursLabel.Name) {
                    // BeginInvoke queues UpdateMinWidth on the UI thread instead of running it
                    // now, so it runs after the panel swap has been processed. It needs the
                    // control's handle to exist.
                    BeginInvoke(new Action(UpdateMinWidth));
                }
            }
        }
        /// <summary>
        /// The drop-down passes only when its Value is non-null and its runtime type is exactly the
        /// given type. A boxed int 1 fails a check against typeof(MonthlyPlace), and so does null.
        /// </summary>
        private bool HasError([NotNull] UltraCombo dropDownList, Type type) {
            if (dropDownList == null) {
                throw new ArgumentNullException("dropDownList");
            }

            if (dropDownList.Value != null && dropDownList.Value.GetType() == type) {
                // Setting an empty string clears any earlier error shown next to this drop-down.
                _errorProvider.SetError(dropDownList, String.Empty);
            } else {
                _errorProvider.SetError(dropDownList, SetupStrings.RecurrenceControl_HasErrorMessage);

                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns true when the current recurrence settings are invalid. errorPrompt only controls
        /// whether a message box is shown for an empty periodic list.
        /// </summary>
        private bool HasErrors(bool errorPrompt) {
            // If the recurs list holds no RecurrenceType, for example a null Value, validation
            // falls back to Recurring, whose panel is the host _recursPanel.
            RecurrenceType recurrenceType = RecurrenceType.Recurring;
            if (_recursDropDownList.Value is RecurrenceType) {
                recurrenceType = (RecurrenceType)_recursDropDownList.Value;
            }
            if (recurrenceType == RecurrenceType.Periodic) {
                DataTable periodicGridDataTable = _periodicGrid.DataSource as DataTable;
                if (periodicGridDataTable != null) {
                    // An empty periodic grid counts as an error. The prompt is owned by the
                    // containing form and titled with the product name.
                    if (periodicGridDataTable.Rows.Count <= 0) {
                        if (errorPrompt) {
                            MessageBox.Show(FindForm(), SetupStrings.RecurrenceControl_MustSpecifyPeriodicRecurrencePrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        return true;
                    }
                    // With at least one row, the result is the DataTable's own HasErrors, which
                    // reflects row errors set on the table. If the grid is not bound to a
                    // DataTable, execution falls through to false.
                    return periodicGridDataTable.HasErrors;
                }
            } else {
                Panel panel = GetPanel(recurrenceType);

                if (panel != null) {
                    // Every non-periodic type is validated through its panel. For Recurring this
                    // is the host, which contains whichever child panel ChangePanel placed there.
                    return _errorProvider.CheckForErrors(panel);
                }
            }
            // Reached when there is no DataTable behind the periodic grid, or when GetPanel
            // returns null for an unlisted type.
            return false;
        }
    }
}
