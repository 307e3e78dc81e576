/*
 * Drives one detail line of report options laid out in a TableLayoutPanel. Each line has three
 * rows, each shown and enabled through its own RowManager: the date range (list plus from/to
 * calendars), the based-on list, and the week-ends-on combo. EnableAndRefresh reads the custom
 * layout to decide which rows apply and clears _gotDateRange, so DateRange returns the default
 * until UpdateDetailLineDates runs with a selected range. UpdateDetailLineDates and the two change
 * handlers recompute the calendars through CalculateNonCustomDateRange. BuildDetailLineOption and
 * LoadDetailLineOption copy values out to and in from a DetailLineOption.
 */
#region Using Models

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Infragistics.Win.UltraWinSchedule;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;

#endregion Using Models

namespace TelveTro.Practice.Reports.PrintScreen
{
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	internal class DetailLineController
	{
		/// <summary>
		/// Holds the whole first row. IsVisible reads from it, and disabling the line disables all
		/// five of its controls.
		/// </summary>
		private readonly RowManager _rowManagerDateRange;

		private readonly RowManager _rowManagerBasedOn;

		private readonly RowManager _rowManagerWeekEndsOn;

		/// <summary>
		/// One-based. It sets which panel rows the line occupies, the label chosen for billing
		/// worksheets, and which range options HideDateRangeOptions hides.
		/// </summary>
		private readonly int _detailLineNumber;

		/// <summary>
		/// Set from the layout only when based-on is enabled. It switches the label to ColumnsBy
		/// and lets based-on changes recompute the dates.
		/// </summary>
		private bool _isBasedOnReportColumns;

		private bool _isBillingWorksheet;

		private string _text;

		/// <summary>
		/// While false, DateRange returns the default rather than the list's value.
		/// UpdateDetailLineDates sets it only after checking that the list value is not null, so
		/// the cast in DateRange does not see null.
		/// </summary>
		private bool _gotDateRange;

		/// <summary>
		/// Captured in UpdateDetailLineDates and used as the anchor date when computing non-custom
		/// ranges.
		/// </summary>
		private DateTime _reportDate = DateTime.MinValue;

		/// <summary>
		/// Gates BasedOn and the based-on row. When false, BasedOn returns the enum default.
		/// </summary>
		private bool _enableBasedOn;

		/// <summary>
		/// True only for the timesheet exception report definition. It gates the week-ends-on row
		/// and WeekEndsOn.
		/// </summary>
		private bool _enableWeekEndsOn;

		#region Auto-Generated Code

		private CaptionLabel _detailLineLabel;

		private DateOptionDropDownList _dateRangeDropDownList;

		private DropDownCalendar _dateFromDropDownCalendar;

		private CaptionLabel _dateToLabel;

		private DropDownCalendar _dateToDropDownCalendar;

		private CaptionLabel _basedOnLabel;

		private DateOptionDropDownList _basedOnDropDownList;

		private CaptionLabel _weekEndsOnLabel;

		private ComboBox _weekEndsOnComboBox;

		/// <summary>
		/// Shared by every instance. It stays null until RefreshCaptionLabelTextList is called.
		/// </summary>
		private static ReadOnlyCollection<string> _captionLabelTextList;

		private void InitializeComponent()
		{
			_detailLineLabel = new CaptionLabel();
			_dateRangeDropDownList = new DateOptionDropDownList();
			_dateFromDropDownCalendar = new DropDownCalendar();
			_dateToLabel = new CaptionLabel();
			_dateToDropDownCalendar = new DropDownCalendar();
			_basedOnLabel = new CaptionLabel();
			_basedOnDropDownList = new DateOptionDropDownList();
			_weekEndsOnLabel = new CaptionLabel();
			_weekEndsOnComboBox = new ComboBox();

			((ISupportInitialize)_dateRangeDropDownList).BeginInit();
			((ISupportInitialize)_dateFromDropDownCalendar).BeginInit();
			((ISupportInitialize)_dateToDropDownCalendar).BeginInit();
			((ISupportInitialize)_basedOnDropDownList).BeginInit();

			// _detailLineLabel
			//
			_detailLineLabel.AutoSize = true;
			_detailLineLabel.Dock = DockStyle.Fill;
			_detailLineLabel.Location = new System.Drawing.Point(0, 0);
			_detailLineLabel.Margin = new Padding(0, 0, 4, 1);
			_detailLineLabel.Name = "_detailLineLabel";
			_detailLineLabel.Size = new System.Drawing.Size(80, 23);
			_detailLineLabel.TabIndex = 0;

			// _dateRangeDropDownList
			//
			_dateRangeDropDownList.AllowAdd = false;
			_dateRangeDropDownList.AllowShrinkingList = false;
			_dateRangeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
			_dateRangeDropDownList.Dock = DockStyle.Fill;
			_dateRangeDropDownList.Location = new System.Drawing.Point(80, 0);
			_dateRangeDropDownList.Margin = new Padding(0, 0, 4, 2);
			_dateRangeDropDownList.Name = "_dateRangeDropDownList";
			_dateRangeDropDownList.Size = new System.Drawing.Size(120, 22);
			_dateRangeDropDownList.TabIndex = 1;

			// _dateFromDropDownCalendar
			//
			_dateFromDropDownCalendar.AllowNull = false;
			_dateFromDropDownCalendar.BackColor = System.Drawing.SystemColors.Window;
			_dateFromDropDownCalendar.Dock = DockStyle.Fill;
			_dateFromDropDownCalendar.Location = new System.Drawing.Point(200, 0);
			_dateFromDropDownCalendar.Margin = new Padding(0, 0, 4, 2);
			_dateFromDropDownCalendar.Name = "_dateFromDropDownCalendar";
			_dateFromDropDownCalendar.NonAutoSizeHeight = 23;
			_dateFromDropDownCalendar.Size = new System.Drawing.Size(88, 22);
			_dateFromDropDownCalendar.TabIndex = 2;
			_dateFromDropDownCalendar.Value = new System.DateTime(2012, 12, 21, 0, 0, 0, 0);

			// _dateToLabel
			//
			_dateToLabel.AddColon = false;
			_dateToLabel.AutoSize = true;
			_dateToLabel.Dock = DockStyle.Fill;
			_dateToLabel.Location = new System.Drawing.Point(288, 0);
			_dateToLabel.Margin = new Padding(2, 0, 6, 1);
			_dateToLabel.Name = "_dateToLabel";
			_dateToLabel.Size = new System.Drawing.Size(24, 23);
			_dateToLabel.TabIndex = 3;
			_dateToLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// _dateToDropDownCalendar
			//
			_dateToDropDownCalendar.AllowNull = false;
			_dateToDropDownCalendar.BackColor = System.Drawing.SystemColors.Window;
			_dateToDropDownCalendar.Dock = DockStyle.Fill;
			_dateToDropDownCalendar.Location = new System.Drawing.Point(312, 0);
			_dateToDropDownCalendar.Margin = new Padding(0, 0, 4, 2);
			_dateToDropDownCalendar.Name = "_dateToDropDownCalendar";
			_dateToDropDownCalendar.NonAutoSizeHeight = 23;
			_dateToDropDownCalendar.Size = new System.Drawing.Size(88, 22);
			_dateToDropDownCalendar.TabIndex = 4;
			_dateToDropDownCalendar.Value = new System.DateTime(2012, 12, 21, 0, 0, 0, 0);

			// _basedOnLabel
			//
			_basedOnLabel.AutoSize = true;
			_basedOnLabel.Dock = DockStyle.Fill;
			_basedOnLabel.Location = new System.Drawing.Point(0, 24);
			_basedOnLabel.Margin = new Padding(0, 0, 4, 1);
			_basedOnLabel.Name = "_basedOnLabel";
			_basedOnLabel.Size = new System.Drawing.Size(80, 23);
			_basedOnLabel.TabIndex = 5;

			// _basedOnDropDownList
			//
			_basedOnDropDownList.Dock = DockStyle.Left;
			_basedOnDropDownList.Location = new System.Drawing.Point(80, 24);
			_basedOnDropDownList.Margin = new Padding(0, 0, 4, 2);
			_basedOnDropDownList.Name = "_basedOnDropDownList";
			_basedOnDropDownList.Size = new System.Drawing.Size(168, 22);
			_basedOnDropDownList.TabIndex = 6;

			// _weekEndsOnLabel
			//
			_weekEndsOnLabel.AutoSize = true;
			_weekEndsOnLabel.Dock = DockStyle.Fill;
			_weekEndsOnLabel.Location = new System.Drawing.Point(0, 48);
			_weekEndsOnLabel.Margin = new Padding(0, 0, 4, 1);
			_weekEndsOnLabel.Name = "_weekEndsOnLabel";
			_weekEndsOnLabel.Size = new System.Drawing.Size(80, 23);
			_weekEndsOnLabel.TabIndex = 7;

			// _weekEndsOnComboBox
			//
			_weekEndsOnComboBox.Dock = DockStyle.Fill;
			_weekEndsOnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_weekEndsOnComboBox.FormattingEnabled = true;
			_weekEndsOnComboBox.Location = new System.Drawing.Point(80, 48);
			_weekEndsOnComboBox.Margin = new Padding(0, 0, 4, 2);
			_weekEndsOnComboBox.Name = "_weekEndsOnComboBox";
			_weekEndsOnComboBox.Size = new System.Drawing.Size(120, 22);
			_weekEndsOnComboBox.TabIndex = 8;

			((ISupportInitialize)_dateRangeDropDownList).EndInit();
			((ISupportInitialize)_dateFromDropDownCalendar).EndInit();
			((ISupportInitialize)_dateToDropDownCalendar).EndInit();
			((ISupportInitialize)_basedOnDropDownList).EndInit();
		}

		#endregion Auto-Generated Code

		internal DetailLineController([NotNull] TableLayoutPanel panel, int detailLineNumber)
		{
			InitializeComponent();

			int controlRow = (1 + ((detailLineNumber - 1) * 3));
			_rowManagerDateRange = new RowManager(panel, controlRow,
												  new List<Control> { _detailLineLabel, _dateRangeDropDownList, _dateFromDropDownCalendar, _dateToLabel, _dateToDropDownCalendar });
			_rowManagerBasedOn = new RowManager(panel, controlRow + 1, new List<Control> { _basedOnLabel, _basedOnDropDownList });
			_rowManagerWeekEndsOn = new RowManager(panel, controlRow + 2, new List<Control> { _weekEndsOnLabel, _weekEndsOnComboBox });
			// The based-on list spans two columns of its row.
			panel.SetColumnSpan(_basedOnDropDownList, 2);
			_detailLineNumber = detailLineNumber;
		}

		#region internal properties

		internal static ReadOnlyCollection<string> CaptionLabelTextList
		{
			get
			{
				return _captionLabelTextList;
			}
		}

		internal bool IsVisible
		{
			[DebuggerStepThrough]
			get
			{
				return _rowManagerDateRange.IsVisible;
			}
		}

		/// <summary>
		/// The label stands in for the whole line because all controls are created together in
		/// InitializeComponent.
		/// </summary>
		internal bool IsDisposed
		{
			[DebuggerStepThrough]
			get
			{
				return _detailLineLabel.IsDisposed;
			}
		}

		internal Tuple<object, object> DateRangeValues
		{
			[DebuggerStepThrough]
			get
			{
				return new Tuple<object, object>(_dateFromDropDownCalendar.Value, _dateToDropDownCalendar.Value); // Not Using .FromDate and .ToDate to allow Item1 or Item2 to be null for validation purposes.
			}
		}

		internal DetailDateRange DateRange
		{
			get
			{
				if (_gotDateRange == false)
				{
					return default(DetailDateRange);
				}
				return (DetailDateRange)_dateRangeDropDownList.Value;
			}
		}

		#endregion internal properties

		#region private properties

		private DateRangeBasedOn BasedOn
		{
			get
			{
				if (_enableBasedOn == false)
				{
					return default(DateRangeBasedOn);
				}
				return (DateRangeBasedOn)_basedOnDropDownList.Value;
			}
		}

		/// <summary>
		/// Saturday is returned when the row is disabled. The cast expects the combo's data source
		/// to supply DayOfWeek values.
		/// </summary>
		private DayOfWeek WeekEndsOn
		{
			get
			{
				if (_enableWeekEndsOn == false)
				{
					return DayOfWeek.Saturday;
				}
				return (DayOfWeek)_weekEndsOnComboBox.SelectedValue;
			}
		}

		#endregion private properties

		/// <summary>
		/// The caller's handler is wired only to the range list. Based-on and week-ends-on changes
		/// are handled internally by recomputing dates.
		/// </summary>
		internal void Initialize(object dataSource, EventHandler dateRangeValueChanged)
		{
			_dateRangeDropDownList.Initialize(dataSource, "DetailLine", "DetailLineOption");
			_basedOnDropDownList.Initialize(dataSource, "DetailBasedOn", "DetailBasedOnOption");
			DateRangeControl.SetWeekEndsOnDataSource(_weekEndsOnComboBox);

			_dateRangeDropDownList.ValueChanged += dateRangeValueChanged;
			_basedOnDropDownList.ValueChanged += BasedOnDropDownList_ValueChanged;
			_weekEndsOnComboBox.SelectedValueChanged += WeekEndsOnComboBox_SelectedValueChanged;
		}

		internal void SetText(string text)
		{
			_text = text;

			SetDetailLineText();

			_dateToLabel.Text = ReportStrings.ReportOption_To;

			SetBasedOnText();

			_weekEndsOnLabel.Text = ReportStrings.ReportOption_WeekEndsOn;
		}

		/// <summary>
		/// When enable is false, the layout flags keep their previous values, but every row is
		/// still disabled. _gotDateRange is reset in both cases.
		/// </summary>
		internal void EnableAndRefresh(bool enable, CustomReportLayout customLayout)
		{
			if (enable)
			{
				// Before asking the customLayout for values, we need to determine whether it makes sense to ask for the values at all.

				_isBasedOnReportColumns = false;
				_enableBasedOn = EnableBasedOn(customLayout);
				_enableWeekEndsOn = EnableWeekEndsOn(customLayout);

				if (_enableBasedOn)
				{
					_isBasedOnReportColumns = customLayout.IsDetailLineBasedOnReportColumns;
					SetBasedOnText();
				}

				_isBillingWorksheet = customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid);
				SetDetailLineText();
			}

			_rowManagerDateRange.Enable(enable);
			_rowManagerBasedOn.Enable(enable && _enableBasedOn);
			_rowManagerWeekEndsOn.Enable(enable && _enableWeekEndsOn);

			_gotDateRange = false;
		}

		internal void HideDateRangeOptions()
		{
			if (_detailLineNumber == 1)
			{
				_dateRangeDropDownList.Rows[0].Hidden = _isBillingWorksheet == false;
				_dateRangeDropDownList.Rows[1].Hidden = _isBillingWorksheet == false;
			}
			else
			{
				_dateRangeDropDownList.Rows[1].Hidden = true;
			}
		}

		/// <summary>
		/// For All, the from calendar is null, so GetDateFrom stores DateTime.MinValue instead of
		/// casting. The to calendar must hold a DateTime or the cast throws.
		/// </summary>
		internal void BuildDetailLineOption(DetailLineOption detailLine)
		{
			detailLine.DateRange = DateRange;
			detailLine.FromDate = GetDateFrom(detailLine.DateRange, _dateFromDropDownCalendar.Value);
			detailLine.ToDate = (DateTime)_dateToDropDownCalendar.Value;
			detailLine.DateRangeBasedOn = BasedOn;
			detailLine.WeekEndsOn = WeekEndsOn;
		}

		internal void LoadDetailLineOption(DetailLineOption detailLine)
		{
			// The week-ends value is applied first with its handler detached, so no recalculation
			// runs before the range is restored.
			EnableWeekEndsOnComboBox(detailLine.DateRange, detailLine.WeekEndsOn);
			if (_enableBasedOn)
			{
				// Detaching the handler prevents CalculateNonCustomDateRange from running while
				// the saved based-on value is restored.
				_basedOnDropDownList.ValueChanged -= BasedOnDropDownList_ValueChanged;
				_basedOnDropDownList.ActivateRow(detailLine.DateRangeBasedOn);
				_basedOnDropDownList.ValueChanged += BasedOnDropDownList_ValueChanged;
			}
			_dateRangeDropDownList.ActivateRow(detailLine.DateRange);

			// Only default and Custom ranges keep stored dates. Other ranges are recomputed from
			// the report date by UpdateDetailLineDates.
			if ((detailLine.DateRange == default(DetailDateRange)) || (detailLine.DateRange == DetailDateRange.Custom))
			{
				_dateFromDropDownCalendar.Value = detailLine.FromDate;
				_dateToDropDownCalendar.Value = detailLine.ToDate;
			}
		}

		internal void UpdateDetailLineDates(bool skipUpdate, DropDownCalendar reportDateDropDownCalendar)
		{
			if (skipUpdate || (_dateRangeDropDownList.Value == null))
				return;

			_gotDateRange = true;
			var detailDateRange = DateRange;
			_reportDate = (DateTime)reportDateDropDownCalendar.Value;

			// All clears the from date, and AllowNull must be turned on first so that null is
			// accepted.
			if (detailDateRange == DetailDateRange.All)
			{
				_dateFromDropDownCalendar.AllowNull = true;
				_dateFromDropDownCalendar.Value = null;
			}
			else
			{
				if (_dateFromDropDownCalendar.AllowNull) // Earlier, the 'ALL records' to 'From Date' transition was made. We need it back now.
				{
					_dateFromDropDownCalendar.Value = _dateToDropDownCalendar.Value;
					_dateFromDropDownCalendar.AllowNull = false;
				}
			}

			if (detailDateRange == DetailDateRange.Custom)
			{
				_dateFromDropDownCalendar.Enabled = true;
				_dateToDropDownCalendar.Enabled = true;
			}
			else
			{
				_dateFromDropDownCalendar.Enabled = false;
				_dateToDropDownCalendar.Enabled = false;

				// The default range leaves the disabled calendars unchanged instead of computing a
				// range.
				if (detailDateRange != default(DetailDateRange))
				{
					CalculateNonCustomDateRange();
				}
			}

			// Passing null only updates the combo's enabled state and keeps its current selection.
			EnableWeekEndsOnComboBox(detailDateRange, null);
		}

		internal void SubscribeToDropDownCalendars(EventHandler dateRangeChanged)
		{
			_dateFromDropDownCalendar.ValueChanged += dateRangeChanged;
			_dateToDropDownCalendar.ValueChanged += dateRangeChanged;
		}

		internal void UnsubscribeFromDropDownCalendars(EventHandler dateRangeChanged)
		{
			_dateFromDropDownCalendar.ValueChanged -= dateRangeChanged;
			_dateToDropDownCalendar.ValueChanged -= dateRangeChanged;
		}

		/// <summary>
		/// Throws InvalidOperationException naming the first calendar whose value is not a
		/// DateTime.
		/// </summary>
		internal void ValidateDropDownCalendars()
		{
			DropDownCalendarValidator(_dateFromDropDownCalendar);
			DropDownCalendarValidator(_dateToDropDownCalendar);
		}

		internal static void RefreshCaptionLabelTextList()
		{
			_captionLabelTextList = new List<string>
			{
				ReportStrings.ReportOption_WipDetail,
				ReportStrings.ReportOption_BilledDetail,
				ReportStrings.ReportOption_ColumnsBy,
				ReportStrings.ReportOption_BasedOn,
				ReportStrings.ReportOption_WeekEndsOn
			}.AsReadOnly();
		}

		internal static DateTime GetDateFrom(DetailDateRange detailDateRange, object dateFrom)
		{
			if (detailDateRange == DetailDateRange.All)
				return DateTime.MinValue;

			return (DateTime)dateFrom;
		}

		internal static bool EnableBasedOn(CustomReportLayout customLayout)
		{
			return customLayout.Options.DetailLineBasedOn.Length > 0;
		}

		internal static bool EnableWeekEndsOn(CustomReportLayout customLayout)
		{
			return customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.TimesheetExceptionGuid);
		}

		private static void DropDownCalendarValidator(DropDownCalendar dropDownCalendar)
		{
			var calendarValue = dropDownCalendar.Value;

			if (calendarValue is DateTime)
				return;

			var calendarValueAsString = calendarValue as string;
			// The value is rendered for the message as follows: null gives "null", DBNull gives
			// "DBNull.Value", a string is wrapped in quotes, and anything else uses
			// invariant-culture text.
			string valueText = calendarValue == null
							  ? "null"
							  : calendarValue == DBNull.Value
									? "DBNull.Value"
									: calendarValueAsString == null
										? InvariantCulture.ToString(calendarValue)
										: "\"" + calendarValueAsString + "\"";

			throw new InvalidOperationException(StringFormatter.Format(DoNotTranslate.ErrorFormat_InvalidDropDownCalendarValue, dropDownCalendar.Name, valueText));
		}

		private void SetDetailLineText()
		{
			_detailLineLabel.Text = _isBillingWorksheet
			? (_detailLineNumber == 1 ? ReportStrings.ReportOption_WipDetail : ReportStrings.ReportOption_BilledDetail)
			: _text;
		}

		private void SetBasedOnText()
		{
			_basedOnLabel.Text = _isBasedOnReportColumns ? ReportStrings.ReportOption_ColumnsBy : ReportStrings.ReportOption_BasedOn;
		}

		private void EnableWeekEndsOnComboBox(DetailDateRange detailDateRange, DayOfWeek? weekEndsOn)
		{
			if (_enableWeekEndsOn)
			{
				// Week-ends-on only matters for WeekToDate and MonthToWeekEnd. Its handler reads
				// Enabled, so other ranges never trigger a recalculation from it.
				_weekEndsOnComboBox.Enabled = (detailDateRange == DetailDateRange.WeekToDate) || (detailDateRange == DetailDateRange.MonthToWeekEnd);
				if (weekEndsOn.HasValue)
				{
					// The handler is detached so that setting the value programmatically does not
					// recompute dates.
					_weekEndsOnComboBox.SelectedValueChanged -= WeekEndsOnComboBox_SelectedValueChanged;
					_weekEndsOnComboBox.SelectedValue = weekEndsOn.Value;
					_weekEndsOnComboBox.SelectedValueChanged += WeekEndsOnComboBox_SelectedValueChanged;
				}
			}
		}

		private void CalculateNonCustomDateRange()
		{
			// This is reached from the change handlers as well as UpdateDetailLineDates, so Custom
			// is checked here again.
			var dateRange = DateRange;

			if (dateRange == DetailDateRange.Custom)
				return; // Not Calculated

			var firmSettings = FirmSettings.Instance;
			// Returns the computed from and to dates as Item1 and Item2, from the report date,
			// firm settings, range, based-on and week-ends-on choices.
			var tuple = DetailLineOption.GetActualDateRange(_reportDate, firmSettings, dateRange, BasedOn, WeekEndsOn);

			if (dateRange != DetailDateRange.All) // Skip FromDate if ALL, since extreme values such as Date.MinValue, combined with a costly DropDownCalendar.ValueChanged event handler, makes the UI unresponsive.
			{
				_dateFromDropDownCalendar.Value = tuple.Item1;
			}

			_dateToDropDownCalendar.Value = tuple.Item2;
		}

		private void BasedOnDropDownList_ValueChanged(object sender, EventArgs e)
		{
			// Based-on changes only alter dates when the row selects report columns. A null value
			// means nothing is selected yet.
			if (_isBasedOnReportColumns && (_basedOnDropDownList.Value != null))
			{
				CalculateNonCustomDateRange();
			}
		}

		private void WeekEndsOnComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			if (_weekEndsOnComboBox.Enabled)
			{
				CalculateNonCustomDateRange();
			}
		}
	}
}
