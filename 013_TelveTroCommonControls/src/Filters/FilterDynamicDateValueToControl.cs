/*
 * Provides the "to" end of a dynamic date filter: either a fixed date from a drop-down calendar
 * or, in week-based mode, a dynamic option string naming the day a week ends on. Which form Value
 * returns depends on whether the day combo is visible, which UpdateForNewDateSelection controls.
 * The paired from-control is assigned through FromControl. GetText, TextForLabel and SetValue
 * given an empty string read its IsCustomSelection with no null check. Day changes ask the
 * from-control to recompute its dates, user calendar edits switch it to custom selection, and each
 * change raises ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Filters
{
public class FilterDynamicDateValueToControl : UserControl, IValueControl, IFormattedTextControl
{
	/// <summary>
	/// Rows of day name and DayOfWeek integer that are bound to the day combo; PerformTranslation
	/// rewrites the Description column.
	/// </summary>
	private readonly DataTable _dayComboTable;
	/// <summary>
	/// End-of-week day used whenever no day is picked, computed once, from the culture current when
	/// the type initializes.
	/// </summary>
	public static readonly DayOfWeek DefaultEndOfWeek
		= Formatter.CurrentCulture.DateTimeFormat.LastDayOfWeek();
	private FilterDynamicDateValueFromControl _fromControl;

	/// <summary>
	/// Returns the date in the DropDownCalendar, or the appropriate DynamicOption (example [DynamicOption:weeksLastDay:5]) if dayCombo is visible.
	/// Sets can take in either date values or the appropriate DynamicOption.
	/// </summary>
	/// <exception cref="T:System.FormatException">The value being set is in an incorrect format.</exception>
	[SuppressMessage("Microsoft.Design", "CA1062:Validate parameter 'value' is non-null before using it", Justification = @"Value has been verified 
for null by this point.")]
	[SuppressMessage("Microsoft.Globalization", "CA1305:Specify CultureInfo", Justification = @"This will be a enumeration of the
current culture")]
	public object Value
	{
		get
		{
			// A disposed control yields DBNull. With the day combo shown, the selected day's
			// integer, or DefaultEndOfWeek's when none is selected, is wrapped as a dynamic
			// string; Saturday, for example, is passed as "6". Otherwise the calendar's value is
			// returned.
			return IsDisposed
				? DBNull.Value
				: _dayCombo.Visible
					? _dayCombo.Value == null ?
						DynamicValues.BuildDynamicString(((int)DefaultEndOfWeek).ToString(Formatter.CurrentCulture), "[DynamicOption:")
						: DynamicValues.BuildDynamicString(((int)_dayCombo.Value).ToString(Formatter.CurrentCulture), "[DynamicOption:")
					: _calendar.Value;
		}
		set
		{
			SetValue(value, Formatter.CurrentCulture);
		}
	}

	/// <summary>
	/// Handles three cases: an empty string outside custom selection is ignored, a dynamic string
	/// selects a day, and anything else goes to the calendar. ValueChanged fires in every case,
	/// including the ignored one.
	/// </summary>
	private void SetValue([CanBeNull] object value, [CanBeNull]CultureInfo currentCulture)
	{
		if (string.Empty.Equals(value) && !_fromControl.IsCustomSelection)
		{
			// It will throw an exception if they try to set the date value for a hidden date control (such
			// as when the week based selection is on).
		}
		else if (value is string && DynamicValues.LooksLikeDynamicString((string)value, "[DynamicOption:"))
		{
			// The handler is detached because this branch itself updates the from-control and
			// fires ValueChanged, so the handler would report the change twice.
			_dayCombo.ValueChanged -= DayComboValueChanged;
			// Throws FormatException if the payload inside the dynamic string is not an integer.
			_dayCombo.Value = int.Parse(DynamicValues.ParseDynamicString((string) value, "[DynamicOption:"), currentCulture);
			if(_fromControl != null)
			{
				_fromControl.UpdateDateValues();
			}
			_dayCombo.ValueChanged += DayComboValueChanged;
		}
		else
		{
			// Null and DateTime values go straight to the calendar; any other value is converted
			// to text and parsed as a date in the given culture.
			if (value == null || value is DateTime)
				{
				_calendar.Value = value;
			}
			else
			{
				_calendar.Value
					= Formatter.ParseDate(Convert.ToString(value, currentCulture), currentCulture);
			}
			// A concrete date leaves week-based display.
			_dayCombo.Visible = false;
		}
		FireValueChanged();
	}

	/// <summary>
	/// In custom selection this returns the date in short "d" form, or the calendar's raw text when
	/// it holds no DateTime. Otherwise it returns the day's dynamic string, or an empty-payload
	/// dynamic string as a default marker that SetText skips.
	/// </summary>
	public string GetText([CanBeNull] CultureInfo currentCulture)
	{
		if(IsDisposed)
		{
			return string.Empty;
		}
		if(_fromControl.IsCustomSelection)
		{
			// HasValue is false when the calendar holds DBNull or anything that is not a DateTime.
			var nullableDate = Value as Nullable<DateTime>;
			return nullableDate.HasValue
				? nullableDate.Value.ToString("d", currentCulture)
			:_calendar.Text;
		}
		var value = Value;
		var endOfWeekDefaultDynamicString = DynamicValues.BuildDynamicString(string.Empty, "[DynamicOption:");
		if (value == null)
		{
			return endOfWeekDefaultDynamicString;
		}
		return _dayCombo.Visible
			? Convert.ToString(value, currentCulture)
			: endOfWeekDefaultDynamicString;
	}

	/// <summary>
	/// Empty text and the default marker are ignored, so saved text from a hidden day combo changes
	/// nothing. Null text reaches SetValue, which clears the calendar and hides the day combo.
	/// </summary>
	public void SetText([CanBeNull] string value, [CanBeNull] CultureInfo currentCulture)
	{
		var endOfWeekDefaultDynamicString = DynamicValues.BuildDynamicString(string.Empty, "[DynamicOption:");
		if(value != string.Empty && value != endOfWeekDefaultDynamicString)
		{
			SetValue(value, currentCulture);
		}
	}

	/// <summary>
	/// Returns the date in the DropDownCalendar, or the appropriate DynamicOption (example [DynamicOption:weeksLastDay:5]) if dayCombo is visible.
	/// Sets can take in either date values or the appropriate DynamicOption.
	/// </summary>
	/// <exception cref="T:System.FormatException">The value being set is in an incorrect format.</exception>
	[SuppressMessage("Microsoft.Design", "CA1062:Validate parameter 'value' is non-null before using it", Justification = @"Value has been verified 
for null by this point.")]
	[SuppressMessage("Microsoft.Globalization", "CA1305:Specify CultureInfo", Justification = @"This will be a enumeration of the
current culture")]
	public override string Text
	{
		get { return GetText(Formatter.CurrentCulture); }
		set { SetText(value, Formatter.CurrentCulture); }
	}

	/// <summary>
	/// Custom selection shows Text, week-based mode shows a day name, and any other state shows
	/// nothing.
	/// </summary>
	public string TextForLabel
	{
		get
		{
			if (IsDisposed)
			{
				return string.Empty;
			}
			if (_fromControl.IsCustomSelection)
			{
				return Text;
			}
			if (_dayCombo.Visible)
			{
				// With no day chosen the label shows the name of DefaultEndOfWeek, the culture's
				// last day of week.
				return _dayCombo.Value == null
					? Formatter.CurrentCulture.DateTimeFormat.GetDayName(DefaultEndOfWeek)
					: _dayCombo.Text;
			}
			return string.Empty;
		}
	}

	public event EventHandler ValueChanged;

	private void FireValueChanged()
	{
		if (ValueChanged != null)
		{
			ValueChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Rebuilds each row's Description from its stored day value, so day names follow the current
	/// culture after a translation.
	/// </summary>
	public void PerformTranslation()
	{
		_calendar.NullDateLabel = ControlStrings.SingleFilterControl_ToNullText;
		_calendar.PerformTranslation();
		_dayCombo.NullText = ControlStrings.FilterDynamicDateValueTo_WeekEndsOnNullText;
		_dayCombo.DisplayLayout.Bands[0].Columns["Description"].Header.Caption = ControlStrings.SingleFilterControl_DescriptionColumnName;
		foreach (DataRow dayComboRow in _dayComboTable.Rows)
		{
			var day = dayComboRow.Field<DayOfWeek>("Value");
			dayComboRow["Description"] = Formatter.CurrentCulture.DateTimeFormat.GetDayName(day);
		}
	}

	private static void DayComboInitializeLayout(
		object sender,
		Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
	{
		e.Layout.Bands[0].Columns["Value"].Hidden = true;
	}

	/// <summary>
	/// The day combo starts hidden. Each row's integer comes from its index in DayNames, so Sunday
	/// is 0 and Saturday is 6, matching DayOfWeek.
	/// </summary>
	public FilterDynamicDateValueToControl()
	{
		InitializeComponent();

		UpdateForNewDateSelection(false);

		// Controller for implementing null text
		new NullableTextComboController(
			_dayCombo,
			this,
			"",
			false,
			null
			).RefreshCurrentState();

		_dayComboTable
			= new DataTable { Locale = CultureInfo.InvariantCulture };
		_dayComboTable.Columns.Add("Description", typeof(string));
		_dayComboTable.Columns.Add("Value", typeof(int));

		int i = 0;
		foreach (var day in Formatter.CurrentCulture.DateTimeFormat.DayNames)
		{
			// The day of the week enum is in the same order as the days of the week names
			_dayComboTable.Rows.Add(new object[] { day, i++ });
		}

		// Hide the Value column
		_dayCombo.InitializeLayout += DayComboInitializeLayout;

		// Connect the DynamicCombo
		_dayCombo.DataSource = _dayComboTable;
		_dayCombo.DisplayMember = "Description";
		_dayCombo.ValueMember = "Value";
		_dayCombo.ValueChanged += DayComboValueChanged;

		// Connect the Date Control
		_calendar.Value = DBNull.Value;
		_calendar.ValueChanged += CalendarValueChanged;

		// Translation is skipped in the designer.
		if (!ControlsZenlelixEnvironment.IsParentInDesignMode(this))
		{
			PerformTranslation();
		}
	}

	/// <summary>
	/// The from-control recomputes its dates before listeners hear of the change.
	/// </summary>
	private void DayComboValueChanged(object sender, EventArgs e)
	{
		if (_fromControl != null)
		{
			_fromControl.UpdateDateValues();
		}
		FireValueChanged();
	}

	/// <summary>
	/// A calendar edit that isn't pushed through UpdateDateValue switches the from-control to
	/// custom selection.
	/// </summary>
	private void CalendarValueChanged(object sender, EventArgs e)
	{
		if (_fromControl != null)
		{
			_fromControl.DefaultDynamicComboToCustomSelection();
		}
		FireValueChanged();
	}

	/// <summary>
	/// Reads the hidden Value cell of the selected row, falling back to DefaultEndOfWeek when no
	/// row is selected.
	/// </summary>
	internal DayOfWeek DayOfWeek
	{
		get
		{
			var selectedRow = _dayCombo.SelectedRow;
			return selectedRow == null
				? DefaultEndOfWeek
				: (DayOfWeek)selectedRow.Cells["Value"].Value;
		}
	}

	/// <summary>
	/// The handler is detached so a date pushed here neither switches the from-control to custom
	/// selection nor raises ValueChanged.
	/// </summary>
	internal void UpdateDateValue(DateTime value)
	{
		_calendar.ValueChanged -= CalendarValueChanged;
		_calendar.Value = value;
		_calendar.ValueChanged += CalendarValueChanged;
	}

	/// <summary>
	/// End of week labels should show up when it is the date based selection.
	/// </summary>
	internal void UpdateForNewDateSelection(bool isWeekBasedSelection)
	{
		_dayCombo.Visible = isWeekBasedSelection;
	}


	internal FilterDynamicDateValueFromControl FromControl
	{
		set
		{
			_fromControl = value;
		}
		get
		{
			return _fromControl;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private IContainer components;
	private DropDownCalendar _calendar;
	private FlowLayoutPanel flowLayoutPanel1;
	private CommonDropDownList _dayCombo;

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		_calendar = new DropDownCalendar();
		this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
		_dayCombo = new CommonDropDownList();
		((ISupportInitialize)(_calendar)).BeginInit();
		this.flowLayoutPanel1.SuspendLayout();
		((ISupportInitialize)(_dayCombo)).BeginInit();
		SuspendLayout();
		//
		// _calendar
		//
		_calendar.Location = new System.Drawing.Point(3, 3);
		_calendar.Name = "_calendar";
		_calendar.NonAutoSizeHeight = 21;
		_calendar.Size = new System.Drawing.Size(88, 21);
		_calendar.TabIndex = 0;
		//
		// flowLayoutPanel1
		//
		this.flowLayoutPanel1.AutoSize = true;
		this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.flowLayoutPanel1.Controls.Add(_calendar);
		this.flowLayoutPanel1.Controls.Add(_dayCombo);
		this.flowLayoutPanel1.Location = new System.Drawing.Point(0, -3);
		this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
		this.flowLayoutPanel1.Name = "flowLayoutPanel1";
		this.flowLayoutPanel1.Size = new System.Drawing.Size(319, 28);
		this.flowLayoutPanel1.TabIndex = 1;
		//
		// _dayCombo
		//
		_dayCombo.AllowPopupMenu = false;
		_dayCombo.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		_dayCombo.CheckedListSettings.CheckStateMember = "";
		_dayCombo.Cursor = System.Windows.Forms.Cursors.Default;
		Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
		appearance1.BackColor = System.Drawing.SystemColors.Control;
		_dayCombo.DisplayLayout.Override.RowAlternateAppearance = appearance1;
		_dayCombo.Location = new System.Drawing.Point(200, 3);
		_dayCombo.Name = "_dayCombo";
		_dayCombo.Size = new System.Drawing.Size(100, 22);
		_dayCombo.TabIndex = 2;
		//
		// FilterDynamicDateValueToControl
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.AutoSize = true;
		this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.Controls.Add(this.flowLayoutPanel1);
		this.Margin = new Padding(0);
		this.Name = "FilterDynamicDateValueToControl";
		this.Size = new System.Drawing.Size(319, 28);
		((ISupportInitialize)(_calendar)).EndInit();
		this.flowLayoutPanel1.ResumeLayout(false);
		this.flowLayoutPanel1.PerformLayout();
		((ISupportInitialize)(_dayCombo)).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}
	/// <summary>
	/// These explicit interface events forward to the control's own Leave and KeyUp events.
	/// </summary>
	event EventHandler IValueControl.Leave
	{
		add { this.Leave += value; }
		remove { this.Leave -= value; }
	}

	event KeyEventHandler IValueControl.KeyUp
	{
		add { this.KeyUp += value; }
		remove { this.KeyUp -= value; }
	}
}
}
