/*
 * Everything the control shows comes from one BenefitRecurrence object. The constructor binds both
 * combo boxes, clears that object and calls UpdateControls to copy its state into the inputs.
 * Setting Value loads new text into the same object, then refreshes the inputs and raises the
 * events. When the user edits an input, Choice_Changed rebuilds the object from all inputs, calls
 * ShowChoices to show only the inputs that type uses, and then calls OnValueChanged. The
 * _updatingControls flag stops the handlers from rebuilding the object while UpdateControls is
 * writing to the inputs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EWSoftware.PDI;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Edits how often an accruable benefit recurs: never, every n weeks, on a day of every n months,
	/// or yearly (on the staff member's employment anniversary or on a month and day). Value is the
	/// recurrence text kept in Benefit.recurrence_rule; the description below the choices reads
	/// the recurrence back in words.
	/// </summary>
	public class BenefitRecurrenceControl : UserControl
	{
		/// <summary>
		/// Holds the recurrence; the inputs only mirror it, and Value reads straight from it.
		/// </summary>
		private readonly BenefitRecurrence _benefitRecurrence = new BenefitRecurrence();
		/// <summary>
		/// True only while UpdateControls writes to the inputs, so Choice_Changed ignores those
		/// writes. Without it, setting the type combo first would rebuild the recurrence from
		/// inputs not yet updated.
		/// </summary>
		private bool _updatingControls;
		private bool _readOnly;
		/// <summary>
		/// The last description reported, so DescriptionChanged fires only when the trimmed text
		/// really differs.
		/// </summary>
		private string _description = string.Empty;

		private TableLayoutPanel _tableLayoutPanel;
		private Label _recursLabel;
		private ComboBox _recursComboBox;
		private Label _ofEveryLabel;
		private NumericUpDown _intervalNumericUpDown;
		private Label _unitLabel;
		private RadioButton _dueDayRadioButton;
		private NumericUpDown _dayNumericUpDown;
		private RadioButton _anniversaryRadioButton;
		private RadioButton _monthRadioButton;
		private ComboBox _monthComboBox;
		private Label _descriptionLabel;

		public BenefitRecurrenceControl()
		{
			InitializeComponent();
			// Without a current data service the recurrence is left uninitialized and only cleared
			// below.
			if (!ServiceManager.IsCurrentDataServiceNull())
				_benefitRecurrence.Initialize(ServiceManager.CurrentDataService);

			_recursComboBox.DisplayMember = "Description";
			_recursComboBox.ValueMember = "Value";
			_recursComboBox.DataSource = ProjectRecurrence.GetAccruableRecurrenceTypeValues(Formatter.CurrentUICulture, Formatter.CurrentCulture);
			_monthComboBox.DisplayMember = "Description";
			_monthComboBox.ValueMember = "Value";
			_monthComboBox.DataSource = ProjectRecurrence.GetMonthNameValues(Formatter.CurrentCulture);

			_benefitRecurrence.ClearRecurrence();
			UpdateControls();
		}

		/// <summary>Occurs when Value changes.</summary>
		public event EventHandler ValueChanged;

		/// <summary>Occurs when the description of the recurrence changes.</summary>
		public event EventHandler DescriptionChanged;

		/// <summary>The recurrence text (recurrence type line and RRULE).</summary>
		[Bindable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Value
		{
			get { return _benefitRecurrence.Value; }
			set
			{
				// Text equal to the current Value changes nothing and raises no events; null or
				// empty clears the recurrence.
				if (value == _benefitRecurrence.Value)
					return;
				if (string.IsNullOrEmpty(value))
					_benefitRecurrence.ClearRecurrence();
				else
					_benefitRecurrence.Value = value;
				// UpdateControls stores the new description in _description first, so a change
				// made through Value raises ValueChanged but not DescriptionChanged.
				UpdateControls();
				OnValueChanged();
			}
		}

		/// <summary>The kind of recurrence chosen.</summary>
		[Browsable(false)]
		public RecurrenceType SelectedRecurrenceType
		{
			get { return _benefitRecurrence.RecurrenceType; }
		}

		/// <summary>The width the choices need when laid out on one line.</summary>
		[Browsable(false)]
		public int TableLayoutPreferredWidth
		{
			get { return _tableLayoutPanel.PreferredSize.Width; }
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				foreach (Control control in _tableLayoutPanel.Controls)
				{
					// Labels stay enabled; only the combo boxes, radio buttons and numeric boxes
					// are locked.
					if (control != _descriptionLabel && !(control is Label))
						control.Enabled = !value;
				}
			}
		}

		private void OnValueChanged()
		{
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);

			string description = (_benefitRecurrence.Description ?? string.Empty).Trim();
			_descriptionLabel.Text = description;
			if (description != _description)
			{
				_description = description;
				if (DescriptionChanged != null)
					DescriptionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Shows the choices for the current recurrence.</summary>
		private void UpdateControls()
		{
			_updatingControls = true;
			try
			{
				RecurrenceType recurrenceType = _benefitRecurrence.RecurrenceType;
				_recursComboBox.SelectedValue = recurrenceType;

				var recurrences = _benefitRecurrence.Recurrences;
				var recurrence = recurrences != null && recurrences.Length > 0 ? recurrences[0] : null;
				if (recurrence != null && recurrence.Interval > 0)
					_intervalNumericUpDown.Value = Math.Min(recurrence.Interval, (int)_intervalNumericUpDown.Maximum);
				if (recurrence != null && recurrence.ByMonthDay.Count > 0)
				{
					int day = recurrence.ByMonthDay[0];
					// The last day of the month is stored as -1.
					_dayNumericUpDown.Value = day < 0 ? 31 : Math.Max(1, Math.Min(day, 31));
				}
				if (recurrence != null && recurrence.ByMonth.Count > 0)
					_monthComboBox.SelectedValue = recurrence.ByMonth[0];

				// A yearly rule with no month counts as the anniversary; a yearly rule that names
				// a month selects the month button.
				bool anniversary = recurrenceType == RecurrenceType.AccruableYearly
					&& (recurrence == null || recurrence.ByMonth.Count == 0);
				_anniversaryRadioButton.Checked = anniversary;
				_monthRadioButton.Checked = !anniversary;
				// This button has no change handler, so it only labels the monthly day box.
				_dueDayRadioButton.Checked = true;

				ShowChoices(recurrenceType);
				_descriptionLabel.Text = (_benefitRecurrence.Description ?? string.Empty).Trim();
				_description = _descriptionLabel.Text;
			}
			finally
			{
				_updatingControls = false;
			}
		}

		private void ShowChoices(RecurrenceType recurrenceType)
		{
			bool weekly = recurrenceType == RecurrenceType.Weekly;
			bool monthly = recurrenceType == RecurrenceType.Monthly;
			bool yearly = recurrenceType == RecurrenceType.AccruableYearly;

			// Weekly shows "of every n weeks"; monthly shows the day plus "of every n months";
			// yearly shows both buttons, the month and the day; any other type shows only the type
			// combo.
			_dueDayRadioButton.Visible = monthly;
			_ofEveryLabel.Visible = weekly || monthly;
			_intervalNumericUpDown.Visible = weekly || monthly;
			_unitLabel.Visible = weekly || monthly;
			_unitLabel.Text = weekly ? SetupStrings.BenefitRecurrenceControl_WeeksLabelText : SetupStrings.BenefitRecurrenceControl_MonthsLabeltext;
			_anniversaryRadioButton.Visible = yearly;
			_monthRadioButton.Visible = yearly;
			_monthComboBox.Visible = yearly;
			_dayNumericUpDown.Visible = monthly || yearly;
		}

		/// <summary>Builds the recurrence from the choices after the user changed one.</summary>
		private void Choice_Changed(object sender, EventArgs e)
		{
			if (_updatingControls)
				return;

			// A selected value that isn't a RecurrenceType, such as null, is treated as None and
			// clears the recurrence.
			RecurrenceType recurrenceType = _recursComboBox.SelectedValue is RecurrenceType
				? (RecurrenceType)_recursComboBox.SelectedValue
				: RecurrenceType.None;
			int interval = (int)_intervalNumericUpDown.Value;
			int day = (int)_dayNumericUpDown.Value;

			switch (recurrenceType)
			{
				case RecurrenceType.Weekly:
					_benefitRecurrence.SetWeeklyRecurrence(interval, DaysOfWeek.None);
					break;
				case RecurrenceType.Monthly:
					_benefitRecurrence.SetMonthlyRecurrence(day, interval);
					break;
				case RecurrenceType.AccruableYearly:
					// The day box is used for both monthly and yearly rules; if no month is
					// selected, month 1 is used.
					if (_anniversaryRadioButton.Checked)
						_benefitRecurrence.SetAnniversaryRecurrence();
					else
						_benefitRecurrence.SetYearlyRecurrence(RecurrenceType.AccruableYearly, day,
							_monthComboBox.SelectedValue is int ? (int)_monthComboBox.SelectedValue : 1);
					break;
				default:
					_benefitRecurrence.ClearRecurrence();
					break;
			}

			// Only visibility is refreshed here, so values typed for one type carry over, e.g.
			// interval 3 set for weekly stays when switching to monthly.
			ShowChoices(recurrenceType);
			OnValueChanged();
		}

		/// <summary>
		/// Row 0 holds all the choices in eight auto-sized columns, and row 1 holds the description
		/// across all eight. Every input except the due-day button is wired to Choice_Changed.
		/// </summary>
		private void InitializeComponent()
		{
			_tableLayoutPanel = new TableLayoutPanel();
			_recursLabel = new Label();
			_recursComboBox = new ComboBox();
			_dueDayRadioButton = new RadioButton();
			_anniversaryRadioButton = new RadioButton();
			_monthRadioButton = new RadioButton();
			_monthComboBox = new ComboBox();
			_dayNumericUpDown = new NumericUpDown();
			_ofEveryLabel = new Label();
			_intervalNumericUpDown = new NumericUpDown();
			_unitLabel = new Label();
			_descriptionLabel = new Label();
			((ISupportInitialize)_dayNumericUpDown).BeginInit();
			((ISupportInitialize)_intervalNumericUpDown).BeginInit();
			_tableLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.AutoSize = true;
			_tableLayoutPanel.ColumnCount = 8;
			for (int i = 0; i < 8; i++)
				_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			_tableLayoutPanel.RowCount = 2;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.Controls.Add(_recursLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(_recursComboBox, 1, 0);
			_tableLayoutPanel.Controls.Add(_dueDayRadioButton, 2, 0);
			_tableLayoutPanel.Controls.Add(_anniversaryRadioButton, 2, 0);
			_tableLayoutPanel.Controls.Add(_monthRadioButton, 3, 0);
			_tableLayoutPanel.Controls.Add(_monthComboBox, 4, 0);
			_tableLayoutPanel.Controls.Add(_dayNumericUpDown, 5, 0);
			_tableLayoutPanel.Controls.Add(_ofEveryLabel, 5, 0);
			_tableLayoutPanel.Controls.Add(_intervalNumericUpDown, 6, 0);
			_tableLayoutPanel.Controls.Add(_unitLabel, 7, 0);
			_tableLayoutPanel.Controls.Add(_descriptionLabel, 0, 1);
			_tableLayoutPanel.SetColumnSpan(_descriptionLabel, 8);
			// 
			// labels
			// 
			_recursLabel.AutoSize = true;
			_recursLabel.Anchor = AnchorStyles.Left;
			_recursLabel.Name = "_recursLabel";
			_recursLabel.Text = SetupStrings.BenefitRecurrenceControl_RecursLabeltext;
			_ofEveryLabel.AutoSize = true;
			_ofEveryLabel.Anchor = AnchorStyles.Left;
			_ofEveryLabel.Name = "_ofEveryLabel";
			_ofEveryLabel.Text = SetupStrings.BenefitRecurrenceControl_OfEveryLabelText;
			_unitLabel.AutoSize = true;
			_unitLabel.Anchor = AnchorStyles.Left;
			_unitLabel.Name = "_unitLabel";
			_descriptionLabel.AutoSize = true;
			_descriptionLabel.Name = "_descriptionLabel";
			// 
			// _recursComboBox
			// 
			_recursComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_recursComboBox.Name = "_recursComboBox";
			_recursComboBox.Width = 110;
			_recursComboBox.SelectedIndexChanged += Choice_Changed;
			// 
			// radio buttons
			// 
			_dueDayRadioButton.AutoSize = true;
			_dueDayRadioButton.Checked = true;
			_dueDayRadioButton.Name = "_dueDayRadioButton";
			_dueDayRadioButton.Text = SetupStrings.BenefitRecurrenceControl_MonthlyDueDayradioButtonText;
			_anniversaryRadioButton.AutoSize = true;
			_anniversaryRadioButton.Name = "_anniversaryRadioButton";
			_anniversaryRadioButton.Text = SetupStrings.BenefitRecurrenceControl_StaffEmploymentAnniversaryRadioButtonText;
			_anniversaryRadioButton.CheckedChanged += Choice_Changed;
			_monthRadioButton.AutoSize = true;
			_monthRadioButton.Name = "_monthRadioButton";
			_monthRadioButton.Text = SetupStrings.BenefitRecurrenceControl_AnnuallyMonthRadioButtonText;
			_monthRadioButton.CheckedChanged += Choice_Changed;
			// 
			// _monthComboBox
			// 
			_monthComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_monthComboBox.Name = "_monthComboBox";
			_monthComboBox.Width = 100;
			_monthComboBox.SelectedIndexChanged += Choice_Changed;
			// 
			// numeric boxes
			// 
			_dayNumericUpDown.Minimum = 1;
			_dayNumericUpDown.Maximum = 31;
			_dayNumericUpDown.Value = 1;
			_dayNumericUpDown.Width = 45;
			_dayNumericUpDown.Name = "_dayNumericUpDown";
			_dayNumericUpDown.ValueChanged += Choice_Changed;
			_intervalNumericUpDown.Minimum = 1;
			_intervalNumericUpDown.Maximum = 99;
			_intervalNumericUpDown.Value = 1;
			_intervalNumericUpDown.Width = 45;
			_intervalNumericUpDown.Name = "_intervalNumericUpDown";
			_intervalNumericUpDown.ValueChanged += Choice_Changed;
			// 
			// BenefitRecurrenceControl
			// 
			Controls.Add(_tableLayoutPanel);
			Name = "BenefitRecurrenceControl";
			Size = new Size(369, 51);
			((ISupportInitialize)_dayNumericUpDown).EndInit();
			((ISupportInitialize)_intervalNumericUpDown).EndInit();
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
