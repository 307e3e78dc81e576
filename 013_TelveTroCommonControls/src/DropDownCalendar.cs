using System;
using System.Data;

using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using TelveTro.Common.Glossary;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.CalendarCombo;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.EventBroker;

namespace TelveTro.Common.Controls
{
	/// <summary>
	/// DropDownCalendar Controls
	/// </summary>
	public class DropDownCalendar : UltraCalendarCombo, ITranslator
	{
		#region delegates/events

		private delegate void AfterEnterHandler(UltraCalendarCombo ultraCalendarCombo);

		#endregion

		#region public constants

		/// <summary>
		/// Null date label.
		/// </summary>
		public const string DefaultNullDateLabel = "(none)";

		#endregion

		#region private static fields

		private static bool _enterAsTab = false;

		#endregion

		#region object locals

		private object _currentTextDate = DBNull.Value;
		private readonly DropDownCalendarDataFilter _dataFilter;
		private object _valueOnEnter;
		private object _dropDownValue = DBNull.Value;
		private DateButton _addButton;
		private string _defaultValue;
		private bool _nullDateLabelOverridden;
		
		#endregion
		
		#region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DropDownCalendar()
            : base()
        {
			// Set as TRUE for a DropDownCalendar
			this.AddTodayButton = true;

			_dataFilter = new DropDownCalendarDataFilter();
			_dataFilter.DropDownCalendar = this;
			this.DataFilter = _dataFilter;

			this.Enter += DropDownCalendar_Enter;

			// Plus and minus step one day; Ctrl must not be pressed, and the numpad keys also
			// require Alt and Shift to be released.
			this.KeyActionMappings.Add(new KeyActionMapping(Keys.Add,
				CalendarComboAction.MoveToNextDay, CalendarComboState.ReadOnly, 0, SpecialKeys.Alt | SpecialKeys.Shift, SpecialKeys.Ctrl));
			this.KeyActionMappings.Add(new KeyActionMapping(Keys.Oemplus,
				CalendarComboAction.MoveToNextDay, CalendarComboState.ReadOnly, 0, SpecialKeys.Shift, SpecialKeys.Ctrl));

			this.KeyActionMappings.Add(new KeyActionMapping(Keys.Subtract,
				CalendarComboAction.MoveToPreviousDay, CalendarComboState.ReadOnly, 0, SpecialKeys.Alt | SpecialKeys.Shift, SpecialKeys.Ctrl));
			this.KeyActionMappings.Add(new KeyActionMapping(Keys.OemMinus,
				CalendarComboAction.MoveToPreviousDay, CalendarComboState.ReadOnly, 0, SpecialKeys.Shift, SpecialKeys.Ctrl));

		}

		#endregion

		#region public static properties

		/// <summary>
		/// Handles Enter Processing
		/// </summary>
		public static bool EnterAsTab
		{
			get { return _enterAsTab; }
			set 
			{
				_enterAsTab = value;
			}
		}

		#endregion

		#region public static methods

		/// <summary>
		/// Returns the data column bound through the given data source, if any.
		/// </summary>
		/// <param name="oDataSource">Data source, expected to be a BindingSource.</param>
		/// <param name="dataMember">Name of the column.</param>
		/// <returns>The column or null.</returns>
		public static DataColumn GetBoundDataColumn(object oDataSource, string dataMember)
		{
			var table = RetrieveDataTable(oDataSource as BindingSource);
			if (table == null || !table.Columns.Contains(dataMember))
				return null;
			return table.Columns[dataMember];
		}

		/// <summary>
		/// Walks a chain of binding sources up to its DataSet and returns the table named by the data member.
		/// </summary>
		/// <param name="bs">Binding source to start from.</param>
		/// <returns>The table or null.</returns>
		public static DataTable RetrieveDataTable(BindingSource bs)
		{
			DataTable table = null;
			DataSet dataSet = null;
			var bindingSource = bs;
			var dataMember = string.Empty;
			// Walks nested binding sources until one whose DataSource is a DataSet; the data
			// member kept is the one of the last source reached, so a child source naming a
			// relation is replaced by its parent's table name. Null or an empty member gives null.
			while (dataSet == null && bindingSource != null)
			{
				dataSet = bindingSource.DataSource as DataSet;
				dataMember = bindingSource.DataMember;
				if (dataSet == null)
				{
					bindingSource = bindingSource.DataSource as BindingSource;
					if (bindingSource != null)
						dataMember = bindingSource.DataMember;
				}
			}
			if (dataSet != null && !string.IsNullOrEmpty(dataMember))
				table = dataSet.Tables[dataMember];
			return table;
		}

		#endregion

		#region public properties

		/// <summary>
		/// Default value whenever AllowNull is false
		/// </summary>
		[DefaultValue(null)]
		public string DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		/// <summary>
		/// Add a Today button to the list of buttons.
		/// </summary>
		[DefaultValue(true)]
		public bool AddTodayButton { get; set; }

		/// <summary>
		/// Parses a date from a string.
		/// </summary>
		/// <param name="parseText">String to parse as a date.</param>
		/// <returns>{} or Date().</returns>
		public object ParseDate([CanBeNull] string parseText)
		{
			return DropDownCalendarDataFilter.ParseDate(parseText) ?? (object) DBNull.Value;
		}

		/// <summary>
		/// Add Default Buttons.
		/// </summary>
		public void AddDefaultButtons()
		{
			// Adds the Today button only when enabled and no buttons exist, so repeat calls do not
			// add duplicates.
			if (AddTodayButton && DateButtons.Count == 0)
			{
				_addButton = new DateButton();
				this.DateButtons.Add(_addButton);
			}
			PerformTranslation();
		}

		/// <summary>
		/// Performs translation on text that could result from a language change.
		/// </summary>
		public void PerformTranslation()
		{
			if(!_nullDateLabelOverridden)
			{
				base.NullDateLabel = ControlStrings.DropDownCalendar_NullDateLabel;
			}
			var todayButton = GetTodayButton();
			if (todayButton != null)
			{
				todayButton.Caption = ControlStrings.DropDownCalendar_TodayButton;
			}
		}

		/// <summary>
		/// Returns the Today button on the DropDown.
		/// </summary>
		[CanBeNull]
		public DateButton GetTodayButton()
		{
			return _addButton;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new IEditorDataFilter DataFilter
		{
			get
			{
				return base.DataFilter;
			}
			set
			{
				base.DataFilter = value;
			}
		}

		public new string NullDateLabel
		{
			get {
				return base.NullDateLabel;
			}
			set
			{
				// Only a label other than the default marks an override; setting it back to
				// "(none)" lets PerformTranslation supply the translated text again.
				_nullDateLabelOverridden = string.Compare(DefaultNullDateLabel, value, StringComparison.InvariantCulture) != 0;
				base.NullDateLabel = value;
			}
		}

		#endregion

		#region protected method overrides

		/// <summary>
		/// OnPropertyChanged
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPropertyChanged(Infragistics.Win.PropertyChangedEventArgs e)
		{
			// The filter built in the constructor carries the shorthand completion, so any
			// replacement is refused.
			if (e.ChangeInfo.FindPropId(Infragistics.Win.UltraWinEditors.PropertyID.DataFilter) != null && DataFilter != _dataFilter)
			{
				throw new NotSupportedException("DataFilter may not be changed.");
			}
			base.OnPropertyChanged(e);
		}

		/// <summary>
		/// Prevent setting the text and breaking the Value.
		/// </summary>
		/// <param name="e">Event args</param>
		protected override void OnTextChanged(EventArgs e)
		{
			_currentTextDate = ParseDate();

			base.OnTextChanged(e);
		}

		/// <summary>
		/// BeforeDropDown Overloaded.
		/// </summary>
		/// <param name="e">Contains data for event handler</param>
		protected override void OnBeforeDropDown(CancelEventArgs e)
		{
			base.OnBeforeDropDown(e);

			// Get the current date value and validate it.
			if (!e.Cancel)
			{
				// Text typed but not yet committed is pushed into Value before opening, so the
				// calendar shows that date.
				if (Value == DBNull.Value && _currentTextDate != DBNull.Value)
				{
					Value = _currentTextDate;
				}
				else if (Value != DBNull.Value)
				{
					var text = string.Format(DateTimeFormatInfoResolved, "{0:" + Format + "}", Value);
					if (text != Text)
					{
						Text = text;
					}
				}

				if (CalendarInfo != null)
				{
					if (_currentTextDate != DBNull.Value && _currentTextDate != null && Convert.ToString(_currentTextDate, Formatter.CurrentCulture) != NullDateLabel)
					{
						CalendarInfo.ActiveDay = CalendarInfo.GetDay((DateTime) _currentTextDate, true);
						CalendarInfo.SelectedDateRanges.Add(CalendarInfo.ActiveDay);
						FirstMonth = CalendarInfo.ActiveDay.Month;
					}
					// Removing before adding keeps a single subscription across repeated
					// drop-downs.
					CalendarInfo.AfterSelectedDateRangeChange -= CalendarInfo_AfterSelectedDateRangeChange;
					CalendarInfo.AfterSelectedDateRangeChange += CalendarInfo_AfterSelectedDateRangeChange;
				}
				// Kept so OnAfterCloseUp and the range-change handler can tell whether the
				// drop-down changed the value.
				_dropDownValue = Value;

			}
		}

		/// <summary>
		/// OnAfterClosedUp Overloaded
		/// </summary>
		/// <param name="e">Contains data for the event handler</param>
		protected override void OnAfterCloseUp(EventArgs e)
		{
			base.OnAfterCloseUp(e);

			if (CalendarInfo != null) CalendarInfo.AfterSelectedDateRangeChange -= CalendarInfo_AfterSelectedDateRangeChange;
			// Raises ValueChanged when closing changed the value and resets the enter value so
			// leaving does not count it again.
			if (_dropDownValue != Value)
			{
				OnValueChanged(EventArgs.Empty);
				_valueOnEnter = Value;
			}
		}

		/// <summary>
		/// Process value change once a range change has happened. This also addresses the problem of a far-back mouse drag over the calendar never stopping.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		private void CalendarInfo_AfterSelectedDateRangeChange(object sender, EventArgs e)
		{
			if (CalendarInfo.SelectedDateRanges.Count == 0)
				return;

			var selectedDatetime = CalendarInfo.SelectedDateRanges[0].StartDate;
			if (Equals(selectedDatetime, _dropDownValue) && !Equals(Value, selectedDatetime))
				Value = selectedDatetime;
		}

		/// <summary>
		/// OnCreateControl override.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (! ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
				this.AddDefaultButtons();
		}

		/// <summary>
		/// OnEnter override.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			var text = Value as string;
			_currentTextDate = text != null ? ParseDate(text) : Value;
			_valueOnEnter = Value;
		}

		/// <summary>
		/// OnLeave override.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnLeave(EventArgs e)
		{
			if (Value == DBNull.Value && _currentTextDate != DBNull.Value)
			{
				Value = _currentTextDate;
			}
			// Equality with the entry value disables RequestOnValidating during base.OnLeave, and
			// it is re-enabled afterwards.
			bool valueChanged = _valueOnEnter == null ? Value != null : _valueOnEnter.Equals(Value);
			if(valueChanged)
				EventManager.SetEnabled(CalendarComboEventIds.RequestOnValidating, false);
			base.OnLeave(e);
			if(valueChanged)
				EventManager.SetEnabled(CalendarComboEventIds.RequestOnValidating, true);
		}

		/// <summary>
		/// Key down overridden.
		/// </summary>
		/// <param name="e">KeyEventArgs</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Return moves focus like Tab only while closed, leaving Return free to pick a date in
			// the open calendar.
			if (EnterAsTab && e.KeyCode == Keys.Return && !DroppedDown)
			{
				var parentForm = FindForm();
				if (parentForm != null)
				{
					e.Handled = true;
					parentForm.SelectNextControl(this, true, true, true, true);
				}
			}

			try
			{
				base.OnKeyDown(e);
			}
			catch (FormatException ex)
			{
				MessageBox.Show(this, ex.Message, BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// BeforeSpin override.
		/// </summary>
		/// <param name="e">Arguments</param>
		protected override void OnBeforeSpin(BeforeSpinEventArgs e)
		{
			base.OnBeforeSpin(e);

			// Spinning on an empty value cancels the base spin and starts from the day after or
			// before today.
			if (e.CurrentValue == DBNull.Value)
			{
				e.Cancel = true;
				if (e.SpinDirection == SpinDirection.Down)
				{
					Value = DateTime.Today.AddDays(1);
				}
				else
				{
					Value = DateTime.Today.AddDays(-1);
				}
			}
		}
		
		#endregion

		#region private utility methods

		private bool _disposed = false;
		protected override void Dispose(bool disposing)
		{
			// Guards repeated Dispose calls so the event collections are disposed once.
			if(_disposed)
				return;
			_disposed = true;
			base.Dispose(disposing);

            if (disposing)
            {
                EventsOptimized.Dispose();
                Events.Dispose();
            }
		}

		private object ParseDate()
		{
			// Uses the typed text only while Value is empty; otherwise Value already holds the
			// date.
			return Value == DBNull.Value
				? ParseDate(Text)
				: Value;
		}

		private void OnAfterEnter(UltraCalendarCombo ultraCalendarCombo)
		{
			for (var i = 0; i < ultraCalendarCombo.Controls.Count; i++)
			{
				var aControl = ultraCalendarCombo.Controls[i];

				// Select the text (text areas only)
				if (aControl is TextBox)
				{
					(aControl as TextBox).SelectAll();
					break;
				}
			}
		}

		#endregion

		#region event handlers

		private void DropDownCalendar_Enter(object sender, EventArgs e)
		{
			var ultraCalendarCombo = (UltraCalendarCombo)sender;
			// Deferred through the message queue so select-all runs after the base enter handling
			// has placed the caret.
			BeginInvoke(new AfterEnterHandler(OnAfterEnter), ultraCalendarCombo);
		}

		#endregion

		#region nested types

		/// <summary>
		/// Data filter that converts between the editor text and the date value.
		/// </summary>
		public class DropDownCalendarDataFilter : IEditorDataFilter
		{
			private DropDownCalendar _dropDownCalendar;

			/// <summary>
			/// Gets the <see cref="DropDownCalendar"/> at the heart of this <see cref="DataFilter"/>.
			/// </summary>
			public DropDownCalendar DropDownCalendar
			{
				get { return _dropDownCalendar; }
				set { _dropDownCalendar = value; }
			}

			/// <summary>
			/// Gets/sets the function to use to provide a default date for incomplete specifications (e.g. just a day -> month/year).
			/// </summary>
			public Func<DateTime?> GetDefaultDateForCompletion { get; set; }

			/// <summary>
			/// Convert method
			/// </summary>
			/// <param name="conversionArgs">Arguments</param>
			/// <returns>Converted value</returns>
			public object Convert(EditorDataFilterConvertArgs conversionArgs)
			{
				// EditorToOwner is always handled here: a completed shorthand date takes priority
				// over the raw value, and unparsable text becomes DBNull.
				if (conversionArgs.Direction == ConversionDirection.EditorToOwner)
				{
					conversionArgs.Handled = true; // Don't do any conversion.
					var oldText = UpdateTextForCustomDefaultDates();
					if (string.IsNullOrEmpty(oldText) && conversionArgs.Value is DateTime?)
					{
						return ((DateTime?) conversionArgs.Value).Value;
					}
					if (string.IsNullOrEmpty(oldText))
					{
						oldText = System.Convert.ToString(conversionArgs.Value, Formatter.CurrentCulture);
					}
					var t = ParseDate(oldText);
					if(t != null)
						return t.Value;
					return DBNull.Value;
				}
				// Empty display text becomes DBNull when nulls are allowed, else DefaultValue or
				// today's short date.
				if (conversionArgs.Direction == ConversionDirection.DisplayToEditor
					&& System.Convert.ToString(conversionArgs.Value, Formatter.CurrentCulture).Length == 0)
				{
					conversionArgs.Handled = true; // Don't do any conversion.
					if (DropDownCalendar.AllowNull)
					{
						return DBNull.Value;
					}
					return DropDownCalendar.DefaultValue ?? DateTime.Today.ToString("d", Formatter.CurrentCulture);
				}
				return conversionArgs.Value;
			}

			private string UpdateTextForCustomDefaultDates()
			{
				if (string.IsNullOrEmpty(_dropDownCalendar.Text))
					return string.Empty;

				var dftDate = GetDefaultDateForCompletion == null ? null : GetDefaultDateForCompletion();
				if (!dftDate.HasValue)
					return string.Empty;

				// text is cleaned of all non-alphanumeric characters
				var text = new string(_dropDownCalendar.Text.ToCharArray().Where(p => char.IsLetterOrDigit(p)).ToArray());
				string retVal;

				// Completion only applies to 1 to 4 digits once letters and separators are
				// stripped, such as "7", "7/3" or "0703"; anything else leaves the text for normal
				// parsing.
				if (text.All(p => char.IsDigit(p)) && text.Length >= 1 && text.Length <= 4)
				{
					// locate any separator (first N01/700, 7/03, last 01/11 etc.) from text
					string first, second;
					BreakApart(_dropDownCalendar.Text, out first, out second);
					string middle, end;
					BreakApart(second, out middle, out end);

					var pattern = _dropDownCalendar.DateTimeFormatInfoResolved.ShortDatePattern.ToUpper(
						CultureInfo.InvariantCulture);
					if (text.Length >= 3 && string.IsNullOrEmpty(middle))
					{
						// With no separator, 3 digits split 1+2 and 4 digits split 2+2 for
						// month-first patterns; day-first patterns split 3 digits 2+1. Under "D"
						// first, "123" becomes day 12, month 3, while under "M" first it becomes
						// month 1, day 23.
						var idx = (text.Length == 3) ? 1 : 2;
						if (pattern.StartsWith("D", StringComparison.Ordinal)) idx = 2;
						first = text.Substring(0, idx);
						middle = text.Substring(idx);
					}
					
					try
					{
						int month, day, year;
						if (!string.IsNullOrEmpty(end))
						{
							month = DetermineMatchingComponent(pattern, 'M', first, middle, end, dftDate.Value);
							day = DetermineMatchingComponent(pattern, 'D', first, middle, end, dftDate.Value);
							year = DetermineMatchingComponent(pattern, 'Y', first, middle, end, dftDate.Value);
							// turn 2 digit year into valid 4 digits (very basic' algorithm)
							if (year < 100) year += 2000;
						}
						else if (!string.IsNullOrEmpty(middle))
						{
							month = DetermineMatchingComponent(pattern, 'M', first, middle, null, dftDate.Value);
							day = DetermineMatchingComponent(pattern, 'D', first, middle, null, dftDate.Value);
							year = dftDate.Value.Year;
						}
						else
						{
							// A lone number is a day in the default date's month; values below 1
							// or past month end clamp to the last day, so "31" in a 30-day month
							// gives the 30th.
							var d = int.Parse(text, Formatter.CurrentCulture);
							if (d < 1 || DateTime.DaysInMonth(dftDate.Value.Year, dftDate.Value.Month) < d)
							{
								d = DateTime.DaysInMonth(dftDate.Value.Year, dftDate.Value.Month);
							}
							month = dftDate.Value.Month;
							day = d;
							year = dftDate.Value.Year;
						}
						// build up new date and return it
						var newDate = new DateTime(year, month, day);
						retVal = newDate.ToString("d", Formatter.CurrentCulture);
					}
					catch (ArgumentOutOfRangeException) // out of range dates
					{
						retVal = string.Empty;
					}
					catch (ArgumentException)
					{
						retVal = string.Empty;
					}
				}
				else
				{
					return string.Empty; // empty/incorrect length/invalid characters
				}
				return retVal;
			}

			/// <summary>
			/// Splits at the first non-digit: "7/03" gives "7" and "03". A leading separator leaves
			/// first empty, so the rest moves into first and second becomes null.
			/// </summary>
			private static void BreakApart(string input, out string first, out string second)
			{
				for (var i = 0; input != null && i < input.Length; i++)
				{
					if (!char.IsNumber(input[i]))
					{
						first = input.Substring(0, i);
						second = input.Substring(i + 1);
						if (string.IsNullOrWhiteSpace(first))
						{
							first = second;
							second = null;
						}
						return;
					}
				}
				first = input;
				second = null;
			}

			private static int DetermineMatchingComponent(string pattern, char match, string first, string second, string third, DateTime defaultDate)
			{
				// Only uses digits and letters given it will be cast as an integer.
				var inputStr = new string(DetermineMatchingComponentString(pattern, match, first, second, third).ToCharArray().Where(p => char.IsLetterOrDigit(p)).ToArray());
				if (string.IsNullOrEmpty(inputStr))
				{
					// A missing component falls back to the default date's month, year or day.
					if (match == 'M') return defaultDate.Month;
					if (match == 'Y') return defaultDate.Year;
					if (match == 'D') return defaultDate.Day;
					throw new InvalidOperationException("Failed to parse input into a number and we don't have an appropriate default value to rely on either!");
				}
				return int.Parse(inputStr, Formatter.CurrentCulture);
			}

			/// <summary>
			/// Picks the piece by where the letter sits in the pattern: first if it leads, third if
			/// it ends and three pieces exist, else the middle piece.
			/// </summary>
			private static string DetermineMatchingComponentString(string pattern, char match, string first, string second, string third = null)
			{
				if (pattern[0] == match)
					return first;

				if (third != null && pattern[pattern.Length - 1] == match)
					return third;

				return second;
			}

			/// <summary>
			/// Parses a date from a string.
			/// </summary>
			/// <param name="parseText">String to parse date from</param>
			/// <param name="provider">An object that supplies culture-specific formatting information.</param>
			/// <returns>Null or a valid date, no time component.</returns>
			public static DateTime? ParseDate([CanBeNull] string parseText, IFormatProvider provider = null)
			{
				return Formatter.ParseDate(parseText, provider);
			}
		}

		#endregion
	}

}
