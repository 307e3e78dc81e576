using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.Controls.Filters
{
/// <summary>
/// Special text box for selecting a staff.
/// 
/// It has a combo box that indicates two possible types of values that can be used:
/// 1)The staff that is logged in
/// 2)A specified staff
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
public abstract class FilterDynamicStaffSearchTextBox<T> : UserControl, IValueControl, ITranslator
	where T : SearchUltraTextEditor, new()
{
	private static readonly string LoggedInStaff = DynamicValues.BuildDynamicString("Logged In Staff", "[DynamicValue:");
	private static readonly string SpecifiedStaff = DynamicValues.BuildDynamicString("Specified Staff", "[DynamicValue:");

	private readonly DataRow _loggedInStaffRow;
	private readonly DataRow _specifiedStaffRow;
	private readonly IValueControlEx _iValueControlStaffSearchTextBox;

	protected FilterDynamicStaffSearchTextBox()
	{
		InitializeComponent();

		// Controller for implementing null text
		new NullableTextComboController(
			_dynamicCombo,
			this,
			"",
			false,
			null
			).RefreshCurrentState();

		// Build the table of dynamic options
		var comboDataTable
			= new DataTable { Locale = CultureInfo.InvariantCulture };
		comboDataTable.Columns.AddRange(new[]
		{ new DataColumn("Description", typeof(string)),
		 new DataColumn("Value", typeof(string)) });
		// Description is left empty here and filled by PerformTranslation, so the glossary staff
		// term can be applied and reapplied.
		_loggedInStaffRow = comboDataTable.Rows.Add(new object[]
		{
			"", LoggedInStaff
		 });
		_specifiedStaffRow = comboDataTable.Rows.Add(new object[]
		{
			"", SpecifiedStaff
		 });

		// Hide the Value column
		_dynamicCombo.InitializeLayout += DynamicComboInitializeLayout;

		// Connect the DynamicCombo
		_dynamicCombo.DataSource = comboDataTable;
		_dynamicCombo.DisplayMember = "Description";
		_dynamicCombo.ValueMember = "Value";
		// Starts in specified-staff mode so the text box value is used until the user picks the
		// logged-in option.
		_dynamicCombo.Value = SpecifiedStaff; // Default
		_dynamicCombo.ValueChanged += DynamicComboValueChanged;

		// Connect the staff search text box
		_iValueControlStaffSearchTextBox = (IValueControlEx)_staffSearchTextBox;
		_iValueControlStaffSearchTextBox.UserChangedValue += StaffSearchTextBoxValueChanged;

		PerformTranslation();
	}

	// ReSharper disable once MemberCanBePrivate.Global
	protected abstract string CurrentStaffId { get; }

	private void StaffSearchTextBoxValueChanged(object sender, EventArgs e)
	{
		// The handler is detached while the combo is switched back to specified staff, so
		// DynamicComboValueChanged does not overwrite the text the user just typed with
		// CurrentStaffId.
		_dynamicCombo.ValueChanged -= DynamicComboValueChanged;
		_dynamicCombo.Value = SpecifiedStaff;
		_dynamicCombo.ValueChanged += DynamicComboValueChanged;

		FireValueChanged();
	}

	private void DynamicComboValueChanged(object sender, EventArgs e)
	{
		// The text box handler is detached while CurrentStaffId is written, so the combo is not
		// forced back to specified staff by its own update.
		_iValueControlStaffSearchTextBox.UserChangedValue -= StaffSearchTextBoxValueChanged;
		_iValueControlStaffSearchTextBox.Text = CurrentStaffId;
		_iValueControlStaffSearchTextBox.UserChangedValue += StaffSearchTextBoxValueChanged;

		FireValueChanged();
	}

	private static void DynamicComboInitializeLayout(
		object sender,
		Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
	{
		// Only Description is shown; Value holds the dynamic string that Value and Text compare
		// against.
		e.Layout.Bands[0].Columns["Value"].Hidden = true;
	}

	/// <summary>
	/// Allow direct setting of control's value.  Value may either
	/// be one of the dynamic strings (i.e. DynamicStaffSearchStringsPseudoEnum.LoggedInStaffString
	/// or a guid as a string.
	/// </summary>
	public object Value
	{
		get
		{
			// In logged-in mode the dynamic marker is returned instead of an id, so the staff is
			// resolved when the filter is used rather than fixed now.
			return LoggedInStaff.Equals(_dynamicCombo.Value)
				? LoggedInStaff
				: _iValueControlStaffSearchTextBox.Value;
		}
		set
		{
			// Dynamic marker strings go to the combo; anything else is treated as a staff value
			// for the text box, with strings going through Text and other objects through Value.
			if (LoggedInStaff.Equals(value) || SpecifiedStaff.Equals(value))
			{
				_dynamicCombo.Value = value;
			}
			else
			{
				var textValue = value as string;
				if (textValue == null)
				{
					_iValueControlStaffSearchTextBox.Value = value;
				}
				else
				{
					_iValueControlStaffSearchTextBox.Text = textValue;
				}
			}
			// Raised once after any set, including one that leaves the value unchanged.
			FireValueChanged();
		}
	}

	/// <summary>
	/// Allows direct setting of the control's value with a string.
	/// Value may either be one of the dynamic strings
	/// (i.e. DynamicStaffSearchStringsPseudoEnum.LoggedInStaffString
	/// or a guid as a string.
	/// </summary>
	public override string Text
	{
		get
		{
			return LoggedInStaff.Equals(_dynamicCombo.Value)
				? LoggedInStaff
				: _iValueControlStaffSearchTextBox.Text;
		}
		set
		{
			if (LoggedInStaff.Equals(value) || SpecifiedStaff.Equals(value))
			{
				_dynamicCombo.Value = value;
			}
			else
			{
				_iValueControlStaffSearchTextBox.Text = value;
			}
			FireValueChanged();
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

	public string TextForLabel
	{
		get
		{
			// The label shows the translated option description in logged-in mode, otherwise the
			// text box text.
			return LoggedInStaff.Equals(_dynamicCombo.Value)
				? _dynamicCombo.Text
				: _iValueControlStaffSearchTextBox.Text;
		}
	}

	/// <summary>
	/// Provides access to actual staff search text box so that
	/// clients can set values into the control via values that
	/// are natural to the text box (i.e. staffID and display name)
	/// </summary>
	public T StaffSearchTextBox
	{
		get { return _staffSearchTextBox; }
	}

	public void PerformTranslation()
	{
		// Call again after the glossary or language changes; the rows and null text are rebuilt
		// from the current staff term.
		var staffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
		_dynamicCombo.NullText = StringFormatter.Format(ControlStrings.FilterDynamicStaffSearchTextBox_StaffOption, new[] { staffTerm });
		_loggedInStaffRow["Description"] = StringFormatter.Format(ControlStrings.FilterDynamicStaffSearchTextBox_LoggedInStaff, new[] { staffTerm });
		_specifiedStaffRow["Description"] = StringFormatter.Format(ControlStrings.FilterDynamicStaffSearchTextBox_SpecifiedStaff, new[] { staffTerm });
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		_flowLayoutPanel = new FilterDynamicStaffSearchFlowLayoutPanel();
		_dynamicCombo = new CommonDropDownList();
		_staffSearchTextBox = new T();
		_flowLayoutPanel.SuspendLayout();
		((ISupportInitialize)(_dynamicCombo)).BeginInit();
		SuspendLayout();
		//
		// _flowLayoutPanel
		//
		_flowLayoutPanel.AutoSize = true;
		_flowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		_flowLayoutPanel.Controls.Add(_dynamicCombo);
		_flowLayoutPanel.Controls.Add(_staffSearchTextBox);
		_flowLayoutPanel.Location = new System.Drawing.Point(-3, -3);
		_flowLayoutPanel.Margin = new Padding(0);
		_flowLayoutPanel.Name = "_flowLayoutPanel";
		_flowLayoutPanel.Size = new System.Drawing.Size(233, 28);
		_flowLayoutPanel.TabIndex = 0;
		//
		// _dynamicCombo
		//
		_dynamicCombo.AllowPopupMenu = false;
		_dynamicCombo.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
		_dynamicCombo.CheckedListSettings.CheckStateMember = "";
		_dynamicCombo.Cursor = Cursors.Default;
		Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
		appearance1.BackColor = System.Drawing.SystemColors.Control;
		_dynamicCombo.DisplayLayout.Override.RowAlternateAppearance = appearance1;
		_dynamicCombo.Location = new System.Drawing.Point(3, 3);
		_dynamicCombo.Name = "_dynamicCombo";
		_dynamicCombo.Size = new System.Drawing.Size(150, 22);
		_dynamicCombo.TabIndex = 0;
		//
		// _staffSearchTextBox
		//
		_staffSearchTextBox.Location = new System.Drawing.Point(109, 3);
		_staffSearchTextBox.Name = "_staffSearchTextBox";
		_staffSearchTextBox.Size = new System.Drawing.Size(88, 21);
		_staffSearchTextBox.TabIndex = 1;
		//
		// DynamicStaffSearchTextBox
		//
		AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		AutoScaleMode = AutoScaleMode.Font;
		AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;
		Controls.Add(_flowLayoutPanel);
		Margin = new Padding(0);
		Name = "DynamicStaffSearchTextBox";
		Size = new System.Drawing.Size(233, 28);
		_flowLayoutPanel.ResumeLayout(false);
		_flowLayoutPanel.PerformLayout();
		((ISupportInitialize)(_dynamicCombo)).EndInit();
		ResumeLayout(false);
	}

	private System.ComponentModel.IContainer components;
	private FilterDynamicStaffSearchFlowLayoutPanel _flowLayoutPanel;
	private CommonDropDownList _dynamicCombo;
	private T _staffSearchTextBox;

	event EventHandler IValueControl.Leave
	{
		add { Leave += value; }
		remove { Leave -= value; }
	}

	event KeyEventHandler IValueControl.KeyUp
	{
		add { KeyUp += value; }
		remove { KeyUp -= value; }
	}
}
}
