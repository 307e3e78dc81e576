/*
 * Holds the public properties, events and default settings of a Windows Forms control that edits a
 * recurrence pattern string. The pattern is kept in a ProjectRecurrence instance. The Value setter
 * pushes a string into it and refreshes the editors, and the getter reads it back unless the
 * control reports errors. ReadOnly, BasedOnFiscalYearEnd and MustOccurOnWeekDays raise their
 * change notifications only when the stored flag actually changes. PerformTranslation applies
 * localized texts and then recomputes the minimum width, and OnLoad runs Initialize under a
 * loading flag outside the designer. InitializeControlDefaults and InitializeRadioButtonDefaults
 * reset the pattern editors to starting values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup.ProjectTemplateImport;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using EWSoftware.PDI;
using System.Diagnostics.CodeAnalysis;
using DaysOfWeek = EWSoftware.PDI.DaysOfWeek;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class RecurrenceControl : UserControl
	{
		/// <summary>
		/// The attribute suppresses a design-analysis rule about hiding base class members for this
		/// event.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods")]
		public event EventHandler ValueChanged;
		public event EventHandler ReadOnlyChanged;
		public event EventHandler BasedOnFiscalYearEndChanged;
		public event EventHandler MustOccurOnWeekDaysChanged;

		/// <summary>
		/// Each maker receives its pair of radio-button check editors in the constructor, with one
		/// group per pattern type.
		/// </summary>
		private readonly CheckEditorToRadioButtonGroupMaker _annuallyCheckEditorToRadioButtonGroup = new CheckEditorToRadioButtonGroupMaker();
		private readonly CheckEditorToRadioButtonGroupMaker _monthlyCheckEditorToRadioButtonGroup = new CheckEditorToRadioButtonGroupMaker();
		private readonly CheckEditorToRadioButtonGroupMaker _semiMonthlyCheckEditorToRadioButtonGroup = new CheckEditorToRadioButtonGroupMaker();
		private readonly CheckEditorToRadioButtonGroupMaker _quarterlyCheckEditorToRadioButtonGroup = new CheckEditorToRadioButtonGroupMaker();
		/// <summary>
		/// Backing model for Value; the constructor seeds it with DefaultValue and then handles its
		/// ValueChanged event.
		/// </summary>
		private readonly ProjectRecurrence _projectRecurrence = new ProjectRecurrence();
		/// <summary>
		/// Bound to true only while OnLoad runs Initialize; the using scope releases the binding
		/// afterwards.
		/// </summary>
		private readonly DynamicallyBindable<bool> _loading = new DynamicallyBindable<bool>(false);
		/// <summary>
		/// These list sources are built once per instance from the cultures in effect at
		/// construction, so later culture changes do not rebuild them.
		/// </summary>
		private readonly ValueDescriptionEntry[] _monthNamesDataSource = ProjectRecurrence.GetMonthNameValues(Formatter.CurrentCulture);
		private readonly ValueDescriptionEntry[] _monthlyPlaceDataSource = ProjectRecurrence.GetMonthlyPlaceValues(Formatter.CurrentUICulture, Formatter.CurrentCulture);
		private readonly ValueDescriptionEntry[] _quarterlyPlaceDataSource = ProjectRecurrence.GetQuarterlyPlaceValues(Formatter.CurrentUICulture, Formatter.CurrentCulture);
		private readonly ValueDescriptionEntry[] _daysOfWeekDataSource = ProjectRecurrence.GetDaysOfWeekValues(Formatter.CurrentUICulture, Formatter.CurrentCulture);
		private readonly ValueDescriptionEntry[] _yearlyPlaceDataSource = ProjectRecurrence.GetYearlyPlaceValues(Formatter.CurrentUICulture, Formatter.CurrentCulture);

		/// <summary>
		/// Starts as true to match the DefaultValue(true) attribute on MustOccurOnWeekDays.
		/// </summary>
		private bool _mustOccurOnWeekDays = true;

		public RecurrenceControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Wire together our check editors
			_annuallyCheckEditorToRadioButtonGroup.AddRange(new[] {_annuallyDueTheRadioButton, _annuallyDueMonthRadioButton});
			// Each AddRange call groups the two alternative ways of expressing its pattern type.
			_monthlyCheckEditorToRadioButtonGroup.AddRange(new[] {_monthlyDueDayRadioButton, _monthDueTheRadioButton});
			_semiMonthlyCheckEditorToRadioButtonGroup.AddRange(new[] {_15thLastRadioButton, _1st15thRadioButton});
			_quarterlyCheckEditorToRadioButtonGroup.AddRange(new[] {_quarterlyDueTheRadioButton, _quarterlyDueDayRadioButton});

			// The seed value is assigned before the handler is attached, so this first assignment
			// does not reach ProjectRecurrence_ValueChanged.
			_projectRecurrence.Value = DefaultValue;
			_projectRecurrence.ValueChanged += ProjectRecurrence_ValueChanged;
			RecurrenceRuleInfo.InitializeFormatProperties(_projectRecurrence);
			// Both positions are captured after InitializeComponent, so they hold the designer
			// layout: the day editor's own spot and the FYE label's spot.
			_annuallyDayFyeLocation = _annuallyDayNumericUpDown.Location;
			_annuallyDayMonthLocation = _fyeLabel.Location;

			// The pattern list only allows choosing; rows cannot be added, deleted or edited.
			_recursDropDownList.AllowAdd = false;
			_recursDropDownList.AllowDelete = false;
			_recursDropDownList.AllowEdit = false;
		}

		private void UpdateMinWidth()
		{
			// The error icon width is added so an error glyph beside the widest panel still fits.
			// For example, a pattern panel of 300 plus an icon of 16 gives 316. A current panel of
			// 280 at recurs X 40 gives 280+40+16=336, and the larger value, 336, wins.
			int minWidth = _patternTableLayoutPanel.PreferredSize.Width + _errorProvider.Icon.Width;
			TableLayoutPanel currentTableLayoutPanel = _currentPanel as TableLayoutPanel;
			if (currentTableLayoutPanel != null)
			{
				minWidth = Math.Max(minWidth, currentTableLayoutPanel.PreferredSize.Width + _recursPanel.Location.X + _errorProvider.Icon.Width);
			}

			// MinimumSize is set before Size so the new width is not clamped by an older, larger
			// minimum; both heights are left as they were.
			MinimumSize = new Size(minWidth, MinimumSize.Height);
			Size = new Size(minWidth, Size.Height);
		}

		[DefaultValue(DefaultValue)]
		[Bindable(true), Browsable(true)]
		public string Value
		{
			get
			{
				// While any editor is in error, bound consumers receive the ControlHasErrorsKey
				// sentinel instead of a partial pattern.
				return (HasErrors(false) ? ControlHasErrorsKey : _projectRecurrence.Value);
			}
			set
			{
				try
				{
					// The flag stays raised for the whole assignment and is cleared in finally,
					// even if parsing or UpdateControls throws.
					_valueChanging = true;
					// A null value is treated as DefaultValue, so the model never receives null.
					if (value == null)
					{
						value = DefaultValue;
					}
					// The comparison is ordinal. Writing the sentinel back, for example when a
					// binding round-trips the getter's result, leaves both the model and the
					// editors unchanged.
					if (!value.Equals(ControlHasErrorsKey, StringComparison.Ordinal))
					{
						_projectRecurrence.Value = value;
						UpdateControls();
					}
				}
				finally
				{
					_valueChanging = false;
				}
			}
		}

		[DefaultValue(false)]
		[Browsable(true)]
		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				// Assigning the current value does nothing, so OnReadOnlyChanged fires only on a
				// real change.
				if (value != _readOnly)
				{
					_readOnly = value;
					OnReadOnlyChanged();
				}
			}
		}

		/// <summary>
		/// Read-only pass-throughs that are answered by the current pattern in the model.
		/// </summary>
		public bool AllowsClientFyeAdjustments
		{
			get
			{
				return _projectRecurrence.AllowsClientFyeAdjustments;
			}
		}

		public bool AllowsMustOccurOnWeekdays
		{
			get
			{
				return _projectRecurrence.AllowsMustOccurOnWeekdays;
			}
		}

		[DefaultValue(false)]
		[Bindable(true), Browsable(false)]
		public bool BasedOnFiscalYearEnd
		{
			get
			{
				return _basedOnFiscalYearEnd;
			}
			set
			{
				// Same-value assignments raise no BasedOnFiscalYearEndChanged.
				if (value != _basedOnFiscalYearEnd)
				{
					_basedOnFiscalYearEnd = value;
					OnBasedOnFiscalYearEndChanged();
				}
			}
		}

		[DefaultValue(true)]
		[Bindable(true), Browsable(false)]
		public bool MustOccurOnWeekDays
		{
			get
			{
				return _mustOccurOnWeekDays;
			}
			set
			{
				// Same-value assignments raise no MustOccurOnWeekDaysChanged.
				if (value != _mustOccurOnWeekDays)
				{
					_mustOccurOnWeekDays = value;
					OnMustOccurOnWeekDaysChanged();
				}
			}
		}

		public void PerformTranslation()
		{
			GlossaryTerms terms = GlossaryTerms.Instance;

			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Text = SetupStrings.RecurrenceControl_MustOccurOnWeekdaysCheckBox;
			// The singular glossary term for the client is formatted into the checkbox text using
			// the current culture.
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Text = string.Format(Formatter.CurrentCulture, SetupStrings.RecurrenceControl_BaseOnClientFYECheckBox, terms.GetGlossaryTerm(CustomTerm.Client).Singular);
			_recursLabel.Text = SetupStrings.RecurrenceControl_PatternLabel;
			_dueDailyLabel.Text = SetupStrings.RecurrenceControl_DailyDueEveryLabel;
			_daysLabel.Text = SetupStrings.RecurrenceControl_DailyDaysLabel;
			_dueWeeklyLabel.Text = SetupStrings.RecurrenceControl_WeeklyDueEveryLabel;
			_weeksLabel1.Text = SetupStrings.RecurrenceControl_WeeklyWeeksLabel;

			//
			// Populate the culture-appropriate day of the week
			//
			System.Globalization.DateTimeFormatInfo dateTimeFormat = Formatter.CurrentCulture.DateTimeFormat;
			// Day names come from the current culture. The checkboxes keep their fixed
			// Sunday-to-Saturday mapping whatever the culture's first weekday is.
			_sundayUltraCheckEditor.Text = dateTimeFormat.GetDayName(DayOfWeek.Sunday);
			_mondayUltraCheckEditor.Text = dateTimeFormat.GetDayName(DayOfWeek.Monday);
			_tuesdayUltraCheckEditor.Text = dateTimeFormat.GetDayName(DayOfWeek.Tuesday);
			_wednesdayUltraCheckEditor.Text = dateTimeFormat.GetDayName(DayOfWeek.Wednesday);
			_thursdayUltraCheckEditor.Text = dateTimeFormat.GetDayName(DayOfWeek.Thursday);
			_fridayUltraCheckEditor.Text = dateTimeFormat.GetDayName(DayOfWeek.Friday);
			_saturdayUltraCheckEditor.Text = dateTimeFormat.GetDayName(DayOfWeek.Saturday);

			//
			// Radio button lables
			//
			_1st15thRadioButton.Text = SetupStrings.RecurrenceControl_SemiMonthly1stAnd15thRadioButton;
			_15thLastRadioButton.Text = SetupStrings.RecurrenceControl_SemiMonthly15thAndLastDayOfMonthRadioButton;
			_monthlyDueDayRadioButton.Text = SetupStrings.RecurrenceControl_MonthlyDueOnDayLabel;
			_monthDueTheRadioButton.Text = SetupStrings.RecurrenceControl_MontlyDueOnTheRadioButton;
			_ofEveryLabel1.Text = SetupStrings.RecurrenceControl_MontlyOfEveryLabel1;
			_monthsLabel1.Text = SetupStrings.RecurrenceControl_MonthlyMonthsLabel1;
			_ofEveryLabel2.Text = SetupStrings.RecurrenceControl_MonthlyOfEveryLabel2;
			_monthsLabel2.Text = SetupStrings.RecurrenceControl_MonthlyMonthsLabel2;
			_quarterlyDueDayRadioButton.Text = SetupStrings.RecurrenceControl_QuarterlyDueOnDayRadioButton;
			_quarterlyDueTheRadioButton.Text = SetupStrings.RecurrenceControl_QuarterlyDueOnTheRadioButton;
			_ofLabel1.Text = SetupStrings.RecurrenceControl_QuarterlyOfLabel1;
			_monthOfQuarterLabel1.Text = SetupStrings.RecurrenceControl_QuarterlyMonthInQuarterLabel1;
			_ofLabel2.Text = SetupStrings.RecurrenceControl_QuarterlyOfLabel2;
			_monthOfQuarterLabel2.Text = SetupStrings.RecurrenceControl_QuarterlyMonthInQuarterLabel2;
			_annuallyDueMonthRadioButton.Text = SetupStrings.RecurrenceControl_AnnuallyDueOnEveryRadioButton;
			_annuallyDueTheRadioButton.Text = SetupStrings.RecurrenceControl_AnnuallyDueOnTheRadioButton;
			_ofMonthLabel.Text = SetupStrings.RecurrenceControl_AnnuallyOfLabel;
			_fyeLabel.Text = SetupStrings.RecurrenceControl_AnnuallyMonthAfterFYEOnDayLabel;
			_fyeLabel2.Text = SetupStrings.RecurrenceControl_AnnuallyMonthAfterFYELabel;

			_deleteMenuItem.Text = SetupStrings.RecurrenceControl_PeriodGridDeleteEntryMenuItem;

			// Grid captions are set only once the grid has a data source; see
			// TranslatePeriodicGrid.
			TranslatePeriodicGrid();

			// Drop-down widths are measured after all texts are set, and UpdateMinWidth runs last
			// so it sees the new preferred sizes.
			_recursDropDownList.UpdateMinWidthFromListText();
			_annuallyMonthDropDownList1.UpdateMinWidthFromListText();
			_annuallyMonthDropDownList2.UpdateMinWidthFromListText();
			_annuallyTypeDropDownList.UpdateMinWidthFromListText();
			_annuallyPlaceDropDownList.UpdateMinWidthFromListText();
			_monthlyTypeDropDownList.UpdateMinWidthFromListText();
			_monthlyPlaceDropDownList.UpdateMinWidthFromListText();
			_quarterlyPlaceDropDownList1.UpdateMinWidthFromListText();
			_quarterlyPlaceDropDownList2.UpdateMinWidthFromListText();
			_quarterlyPlaceDropDownList3.UpdateMinWidthFromListText();
			_quarterlyTypeDropDownList.UpdateMinWidthFromListText();

			UpdateMinWidth();
		}

		private void TranslatePeriodicGrid()
		{
			// Without a data source, band 0 may not yet have the "Month" and "Day" columns
			// referenced below.
			if (_periodicGrid.DataSource == null)
			{
				//
				// Then it is too early in the control initialization.
				//

				return;
			}

			UltraGridBand band = _periodicGrid.DisplayLayout.Bands[0];
			// When the pattern is based on fiscal year end, the Month column shows month-after-FYE
			// wording; otherwise it shows the plain month caption.
			if (_basedOnFiscalYearEnd)
			{
				band.Columns["Month"].Header.Caption = SetupStrings.RecurrenceControl_PeriodGridMonthAfterFYECaption;
			}
			else
			{
				band.Columns["Month"].Header.Caption = SetupStrings.RecurrenceControl_PeriodicGridMonthCaption;
			}
			band.Columns["Day"].Header.Caption = SetupStrings.RecurrenceControl_PeriodicGridDayCaption;
		}

		public bool HasErrors()
		{
			// The public overload passes true, whereas the Value getter passes false.
			return HasErrors(true);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Initialize is skipped at design time; at run time _loading reads true throughout it.
			if (!DesignMode)
			{
				using (_loading.BoundTo(true))
				{
					Initialize();
				}
			}
		}

		private void InitializeControlDefaults()
		{
			// The flag is set while editors are reset and cleared in finally, even if a setter
			// throws.
			_intializingControlDefaults = true;
			try
			{
				// An empty string clears any error marker left on these monthly, quarterly and
				// annual editors.
				_errorProvider.SetError(_monthlyPlaceDropDownList, string.Empty);
				_errorProvider.SetError(_monthlyTypeDropDownList, string.Empty);
				_errorProvider.SetError(_monthlyMonthsNumericUpDown2, string.Empty);
				_errorProvider.SetError(_quarterlyTypeDropDownList, string.Empty);
				_errorProvider.SetError(_quarterlyPlaceDropDownList1, string.Empty);
				_errorProvider.SetError(_quarterlyPlaceDropDownList2, string.Empty);
				_errorProvider.SetError(_quarterlyPlaceDropDownList3, string.Empty);
				_errorProvider.SetError(_annuallyMonthDropDownList1, string.Empty);
				_errorProvider.SetError(_annuallyMonthDropDownList2, string.Empty);
				_errorProvider.SetError(_annuallyPlaceDropDownList, string.Empty);
				_errorProvider.SetError(_annuallyTypeDropDownList, string.Empty);

				// Each interval resets to 1, and the monthly day-of-month starts at 31.
				_dailyNumericUpDown.Value = 1;
				_weeklyNumericUpDown.Value = 1;
				_monthlyMonthsNumericUpDown1.Value = 1;
				_monthlyMonthsNumericUpDown2.Value = 1;
				_monthlyDaysNumericUpDown.Value = 31;
				_quarterlyDayNumericUpDown.Value = 1;
				_annuallyDayNumericUpDown.Value = 1;
				//
				// Set the checkboxes
				//
				_sundayUltraCheckEditor.Checked = false;
				_mondayUltraCheckEditor.Checked = false;
				_tuesdayUltraCheckEditor.Checked = false;
				_wednesdayUltraCheckEditor.Checked = false;
				_thursdayUltraCheckEditor.Checked = false;
				_fridayUltraCheckEditor.Checked = false;
				_saturdayUltraCheckEditor.Checked = false;

				switch (DateTime.Today.DayOfWeek)
				{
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

				//
				// Dropdowns
				//
				_annuallyMonthDropDownList1.Value = 1;
				_annuallyMonthDropDownList2.Value = 12;
				// Annual, monthly and quarterly place lists receive their starting enum values
				// here.
				_annuallyPlaceDropDownList.Value = MonthlyPlace.Last;
				_monthlyPlaceDropDownList.Value = MonthlyPlace.Last;
				_quarterlyPlaceDropDownList1.Value = QuarterlyPlace.First;
				_quarterlyPlaceDropDownList2.Value = MonthlyPlace.Last;
				_quarterlyPlaceDropDownList3.Value = QuarterlyPlace.First;

				// All three day-type lists start at DaysOfWeek.Weekdays.
				_annuallyTypeDropDownList.Value = DaysOfWeek.Weekdays;
				_monthlyTypeDropDownList.Value = DaysOfWeek.Weekdays;
				_quarterlyTypeDropDownList.Value = DaysOfWeek.Weekdays;
			}
			finally
			{
				_intializingControlDefaults = false;
			}
		}

		private void InitializeRadioButtonDefaults()
		{
			// One button from each pattern's pair is checked as the starting choice.
			_monthlyDueDayRadioButton.Checked = true;
			_1st15thRadioButton.Checked = true;
			_quarterlyDueDayRadioButton.Checked = true;
			_annuallyDueMonthRadioButton.Checked = true;
			// Each Initialize*RadioButtons call receives the negation of _readOnly, so it is false
			// when the control is read-only.
			InitializeMonthlyRadioButtons(!_readOnly);
			InitializeQuarterlyRadioButtons(!_readOnly);
			InitializeAnnuallyRadioButtons(!_readOnly);
		}
	}
}
