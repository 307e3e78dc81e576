/*
 * Edits a benefit's carryover setting with two check boxes and a numeric calculator: one box
 * allows carryover at all, and the other turns on a capped maximum entered in the calculator. The
 * public properties UseMaximumCarryover and MaximumCarryover and the check-box and calculator
 * handlers all write to one another, and equality guards in the setters stop the resulting event
 * chains from looping. A read-only placeholder calculator is swapped into the same table cell when
 * no amount applies. Validation and SetMaximumCarryoverError report problems through one error
 * provider on the amount calculator, and HasErrors reads that error back.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Controls;
using TelveTro.Common.Services;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// <para>
    /// Control that shows if the benefit is allowed to carryover and the maximum 
    /// carryover value.
    /// </para>
    /// <para>
    /// The carryover value is limited to 9999999.99.
    /// </para>
    /// </summary>
    public class AllowanceCarryoverControl : UserControl, ITranslator
    {
        #region Member Variables

        /// <summary>
        /// Used as the starting amount, and restored when carryover is allowed again or the cap is
        /// turned off while the amount is zero.
        /// </summary>
        private const decimal DefaultCarryover = 40.00M;

        /// <summary>
        /// _userChangingValue is true only while a calculator edit is being pushed into
        /// MaximumCarryover, so OnMaximumCarryoverChanged neither writes the value back into the
        /// calculator nor unchecks the allow box for a typed zero.
        /// </summary>
        private bool _useMaximumCarryover, _userChangingValue;

        private bool _readOnly = true;
        private decimal _maximumCarryover = DefaultCarryover;
        /// <summary>
        /// Amount to restore when carryover is allowed again; every MaximumCarryover change
        /// overwrites it, so the disallow branch saves it and reassigns it after zeroing.
        /// </summary>
        private decimal _originalValue = DefaultCarryover;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Placeholder shown in place of the amount calculator when no amount applies; every
        /// assignment of its ReadOnly in this class sets true.
        /// </summary>
        private SmartCalculatorDropDown _blankDownCalculator;
        private CaptionUltraCheckEditor _maxAllowedCheckBox;
        private SmartCalculatorDropDown _carryoverDropDownCalculator;
        private CaptionUltraCheckEditor _allowCarryOverCheckBox;
        private PracticeErrorProvider _errorProvider;
        private TableLayoutPanel tableLayoutPanel1;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets if the control is read-only.
        /// </summary>
        [DefaultValue(true)]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // Refreshes sub-control state on every assignment, even when the value is
                // unchanged.
                _readOnly = value;
                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// Gets or sets if the benefit has a maximum carryover.
        /// </summary>
        [DefaultValue(false)]
        public bool UseMaximumCarryover
        {
            get
            {
                return _useMaximumCarryover;
            }
            set
            {
                // The guard ends the loop in which OnUseMaximumCarryoverChanged sets the check
                // box, whose handler sets this property again.
                if (_useMaximumCarryover != value)
                {
                    _useMaximumCarryover = value;
                    OnUseMaximumCarryoverChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum carryover amount.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public decimal MaximumCarryover
        {
            get
            {
                return _maximumCarryover;
            }
            set
            {
                if (_maximumCarryover != value)
                {
                    _maximumCarryover = value;
                    // Any new amount, whether set by code or typed, becomes the value that
                    // allowing carryover again restores.
                    _originalValue = _maximumCarryover;
                    OnMaximumCarryoverChanged();
                }
            }
        }
        /// <summary>
        /// Gets whether or not the control has errors.
        /// </summary>
        [DefaultValue(false)]
        public bool HasErrors
        {
            get
            {
                // Only the amount calculator's error text counts; an empty string means no error.
                return _errorProvider.GetError(_carryoverDropDownCalculator).Length > 0;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Event that is raised when the UseMaximumCarryover is changed.
        /// </summary>
        public event EventHandler UseMaximumCarryoverChanged;

        /// <summary>
        /// Event that is raised when the MaximumCarryOver value is changed.
        /// </summary>
        public event EventHandler MaximumCarryoverChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public AllowanceCarryoverControl()
        {
            InitializeComponent();
            // ValueChanged is already wired here, but its handler sets MaximumCarryover to the
            // value it already holds, so no change event is raised.
            _carryoverDropDownCalculator.Value = DefaultCarryover;
            // The designer leaves the placeholder visible and the amount calculator hidden, so the
            // placeholder is placed in row 1.
            ShowOrHideCalculatorControl();
        }

        #endregion

        private void _carryOverdropDownCalculator_ValueChanged(Object sender, EventArgs e)
        {
            // Cleared first; SubControl_Validating relies on this by resetting an over-limit value
            // before it sets its error.
            _errorProvider.SetError(_carryoverDropDownCalculator, String.Empty);
            // Text that does not parse leaves MaximumCarryover unchanged; validation reports it
            // later.
            decimal? value = GetCarryoverDropDownValue();
            if (value != null)
            {
                _userChangingValue = true;
                try
                {
                    MaximumCarryover = value.Value;
                }
                finally
                {
                    _userChangingValue = false;
                }
            }
        }

        private void _maxAllowedCheckBox_CheckedChanged(Object sender, EventArgs e)
        {
            // Only one calculator is visible at a time: the amount calculator when the cap box is
            // checked, the placeholder otherwise.
            _blankDownCalculator.Visible = !_maxAllowedCheckBox.Checked;
            _blankDownCalculator.ReadOnly = true;

            _carryoverDropDownCalculator.Visible = _maxAllowedCheckBox.Checked;
            // Editable only when the control is not read-only and the cap box is checked.
            _carryoverDropDownCalculator.ReadOnly = _readOnly || !_maxAllowedCheckBox.Checked;

            _carryoverDropDownCalculator.TabStop = _maxAllowedCheckBox.Checked;

            ShowOrHideCalculatorControl();
            UseMaximumCarryover = _maxAllowedCheckBox.Checked;

            // Unchecking the cap with a zero amount restores 40.00, which through
            // OnMaximumCarryoverChanged also checks the allow box.
            if (!_maxAllowedCheckBox.Checked && MaximumCarryover == decimal.Zero)
            {
                MaximumCarryover = DefaultCarryover;
            }
        }

        private void _allowCarryOverCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_allowCarryOverCheckBox.Checked)
            {
                // Restores the amount saved when carryover was last disallowed, e.g. 25 comes back
                // as 25, while a saved zero becomes the 40.00 default.
                var value = _originalValue;
                if (value == decimal.Zero)
                    value = DefaultCarryover;

                MaximumCarryover = value;
            }
            else
            {
                // Forces the cap on so the amount calculator is the one shown holding the zero.
                _maxAllowedCheckBox.Checked = true;
                UseMaximumCarryover = true;

                // Example: with 25 typed in, original is 25; setting MaximumCarryover to zero also
                // overwrites _originalValue with zero, so the next statements put 25 back.
                decimal original = GetCarryoverDropDownValue() ?? decimal.Zero;

                MaximumCarryover = decimal.Zero;

                _originalValue = original;
            }

            // The cap box can change only while carryover is allowed and the control is editable.
            _maxAllowedCheckBox.Enabled = !_readOnly && _allowCarryOverCheckBox.Checked;
            _maxAllowedCheckBox.TabStop = _allowCarryOverCheckBox.Checked;
            _carryoverDropDownCalculator.TabStop = _allowCarryOverCheckBox.Checked;

            _blankDownCalculator.Visible = !_allowCarryOverCheckBox.Checked;
            _carryoverDropDownCalculator.Visible = _allowCarryOverCheckBox.Checked;

            ShowOrHideCalculatorControl();
        }

        private void ShowOrHideCalculatorControl()
        {
            // The visible calculator moves to row 1 of column 2, beside the cap check box, and the
            // hidden one is parked in row 0 of the same column.
            if (_blankDownCalculator.Visible)
            {
                tableLayoutPanel1.SetCellPosition(_blankDownCalculator, new TableLayoutPanelCellPosition(2, 1));
                tableLayoutPanel1.SetCellPosition(_carryoverDropDownCalculator, new TableLayoutPanelCellPosition(2, 0));
            }
            else
            {
                tableLayoutPanel1.SetCellPosition(_carryoverDropDownCalculator, new TableLayoutPanelCellPosition(2, 1));
                tableLayoutPanel1.SetCellPosition(_blankDownCalculator, new TableLayoutPanelCellPosition(2, 0));
            }
        }

        private void SubControl_Validating(Object sender, CancelEventArgs e)
        {
            //Validate here to also enforce the min max range.
            decimal? value = GetCarryoverDropDownValue();
            // Unparsable text gets the lower-bound message, formatted with zero at the scale of
            // BenefitEntity.MaximumCarryover.
            if (value == null)
            {
                _errorProvider.SetError(_carryoverDropDownCalculator, StringFormatter.Format(
                        SetupStrings.ErrorMessage_ValidateLowerBoundError,
                        Formatter.FormatNumber(decimal.Zero, Formatter.CurrentCulture, BenefitEntity.MaximumCarryover.Scale)));
            }
            else
            {
                // The reset comes before SetError because setting Value raises ValueChanged, which
                // clears the error.
                if (value.Value > _carryoverDropDownCalculator.MaxValue)
                {
                    // An over-limit entry is reset to zero and reported.
                    _carryoverDropDownCalculator.Value = 0.0M;
                    _errorProvider.SetError(_carryoverDropDownCalculator, StringFormatter.Format(
                        SetupStrings.ErrorMessage_ValidateRangeError,
                            Formatter.FormatNumber(decimal.Zero, Formatter.CurrentCulture, BenefitEntity.MaximumCarryover.Scale),
                            Formatter.FormatNumber(_carryoverDropDownCalculator.MaxValue, Formatter.CurrentCulture, BenefitEntity.MaximumCarryover.Scale)));
                }
            }
            // Raises this control's own Validating event with the same arguments, so an outside
            // handler can set Cancel.
            OnValidating(e);
        }

        /// <summary>
        /// Raises the given event with this control as sender, and does nothing when no handler is
        /// subscribed.
        /// </summary>
        private void OnHandleChanged(EventHandler handle)
        {
            if (handle != null)
            {
                handle(this, EventArgs.Empty);
            }
        }

        private void OnUseMaximumCarryoverChanged()
        {
            // Setting the check box runs its CheckedChanged handler, which updates visibility and
            // sets UseMaximumCarryover again as a no-op.
            _maxAllowedCheckBox.Checked = _useMaximumCarryover;
            OnHandleChanged(UseMaximumCarryoverChanged);
        }

        private void OnMaximumCarryoverChanged()
        {
            if (!_userChangingValue)
            {
                // Skipped during user edits so the value just taken from the calculator is not
                // written back into it.
                _carryoverDropDownCalculator.Value = _maximumCarryover;
            }

            // A nonzero amount checks the allow box and zero unchecks it, except during a user
            // edit, where a typed zero keeps carryover allowed; changing the box runs its handler.
            _allowCarryOverCheckBox.Checked = _maximumCarryover != decimal.Zero || true == _userChangingValue;
            OnHandleChanged(MaximumCarryoverChanged);
        }

        private decimal? GetCarryoverDropDownValue()
        {
            // Parses the displayed Text, not Value, in the current culture; returns null when
            // parsing fails.
            if (Formatter.TryParseDecimal(
                    _carryoverDropDownCalculator.Text,
                    Formatter.CurrentCulture,
                    out decimal? carryoverValue))
                return carryoverValue;

            return null;
        }

        private void OnReadOnlyChanged()
        {
            this.TabStop = !_readOnly;
            _allowCarryOverCheckBox.Enabled = !_readOnly;
            _maxAllowedCheckBox.Enabled = !_readOnly && _allowCarryOverCheckBox.Checked;
            // Only show the calculator as read only when we are truly
            // Read only.
            _carryoverDropDownCalculator.ReadOnly = _readOnly && _maxAllowedCheckBox.Checked;
            // The amount calculator is a tab stop exactly when the placeholder is hidden.
            _carryoverDropDownCalculator.TabStop = !_blankDownCalculator.Visible;
            _blankDownCalculator.ReadOnly = true;
            _blankDownCalculator.TabStop = false;
        }

        /// <summary>
        /// Provides implementation for performing translation.
        /// </summary>
        public void PerformTranslation()
        {
            _allowCarryOverCheckBox.Text = SetupStrings.AllowanceCarryoverControl_AllowCarryoverCheckboxText;
            _maxAllowedCheckBox.Text = SetupStrings.AllowanceCarryoverControl_MaxAllowedCheckboxText;
        }

        /// <summary>
        /// Sets the maximum carryover error.
        /// </summary>
        /// <param name="benefitTable">The benefit table to read the error from.</param>
        public void SetMaximumCarryoverError(DataTable benefitTable)
        {
            string error = String.Empty;

            if (benefitTable.HasErrors)
            {
                // Reads the MaximumCarryover column error from the first row in error only; with
                // no errors the empty string clears the display.
                error = benefitTable.GetErrors()[0].GetColumnError(
                    BenefitEntity.MaximumCarryover);
            }

            _errorProvider.SetError(_carryoverDropDownCalculator, error);
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The allow box's initial Checked is set before its CheckedChanged is wired, so that
        /// handler does not run during construction; the two check boxes and the amount calculator
        /// share SubControl_Validating.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance blankAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance carryoverAppearance = new Infragistics.Win.Appearance();
            _maxAllowedCheckBox = new CaptionUltraCheckEditor();
            _allowCarryOverCheckBox = new CaptionUltraCheckEditor();
            _blankDownCalculator = new SmartCalculatorDropDown();
            _carryoverDropDownCalculator = new SmartCalculatorDropDown();
            _errorProvider = new PracticeErrorProvider();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(_maxAllowedCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_allowCarryOverCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_blankDownCalculator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_carryoverDropDownCalculator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_errorProvider)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            _maxAllowedCheckBox.AutoSize = true;
            _maxAllowedCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _maxAllowedCheckBox.Location = new System.Drawing.Point(20, 31);
            _maxAllowedCheckBox.Name = "_maxAllowedCheckBox";
            _maxAllowedCheckBox.Size = new System.Drawing.Size(140, 22);
            _maxAllowedCheckBox.TabIndex = 43;
            _maxAllowedCheckBox.CheckedChanged += new System.EventHandler(_maxAllowedCheckBox_CheckedChanged);
            _maxAllowedCheckBox.Validating += new System.ComponentModel.CancelEventHandler(SubControl_Validating);

            _allowCarryOverCheckBox.AutoSize = true;
            _allowCarryOverCheckBox.Checked = true;
            _allowCarryOverCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            tableLayoutPanel1.SetColumnSpan(_allowCarryOverCheckBox, 2);
            _allowCarryOverCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _allowCarryOverCheckBox.Location = new System.Drawing.Point(3, 3);
            _allowCarryOverCheckBox.Name = "_allowCarryOverCheckBox";
            _allowCarryOverCheckBox.Size = new System.Drawing.Size(157, 22);
            _allowCarryOverCheckBox.TabIndex = 42;
            _allowCarryOverCheckBox.CheckedChanged += new System.EventHandler(_allowCarryOverCheckBox_CheckedChanged);
            _allowCarryOverCheckBox.Validating += new System.ComponentModel.CancelEventHandler(SubControl_Validating);

            _blankDownCalculator.AllowDBNull = true;
            blankAppearance.TextHAlignAsString = "Right";
            _blankDownCalculator.Appearance = blankAppearance;
            _blankDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _blankDownCalculator.CalculatorShowMemoryButtons = false;
            _blankDownCalculator.Location = new System.Drawing.Point(166, 3);
            _blankDownCalculator.Name = "_blankDownCalculator";
            _blankDownCalculator.ReadOnly = true;
            _blankDownCalculator.Size = new System.Drawing.Size(60, 21);
            _blankDownCalculator.TabIndex = 45;
            _blankDownCalculator.TabStop = false;

            carryoverAppearance.TextHAlignAsString = "Right";
            _carryoverDropDownCalculator.Appearance = carryoverAppearance;
            _carryoverDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _carryoverDropDownCalculator.CalculatorShowMemoryButtons = false;
            _carryoverDropDownCalculator.ImpliedDecimal = ImpliedDecimalType.None;
            _carryoverDropDownCalculator.Location = new System.Drawing.Point(166, 31);
            _carryoverDropDownCalculator.MaxValue = new decimal(new int[] {
            999999999,
            0,
            0,
            131072});
            _carryoverDropDownCalculator.Name = "_carryoverDropDownCalculator";
            _carryoverDropDownCalculator.Nullable = false;
            _carryoverDropDownCalculator.ReadOnly = true;
            _carryoverDropDownCalculator.Size = new System.Drawing.Size(60, 21);
            _carryoverDropDownCalculator.TabIndex = 44;
            _carryoverDropDownCalculator.Visible = false;
            _carryoverDropDownCalculator.ValueChanged += new System.EventHandler(_carryOverdropDownCalculator_ValueChanged);
            _carryoverDropDownCalculator.Validating += new System.ComponentModel.CancelEventHandler(SubControl_Validating);

            _errorProvider.ContainerControl = this;
            _errorProvider.DataMember = "";

            tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            tableLayoutPanel1.Controls.Add(_allowCarryOverCheckBox, 0, 0);
            tableLayoutPanel1.Controls.Add(_carryoverDropDownCalculator, 2, 1);
            tableLayoutPanel1.Controls.Add(_blankDownCalculator, 2, 0);
            tableLayoutPanel1.Controls.Add(_maxAllowedCheckBox, 1, 1);
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel1.MinimumSize = new System.Drawing.Size(210, 56);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.Size = new System.Drawing.Size(248, 56);
            tableLayoutPanel1.TabIndex = 46;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel1);
            this.Name = "AllowanceCarryoverControl";
            this.Size = new System.Drawing.Size(253, 66);
            ((System.ComponentModel.ISupportInitialize)(_maxAllowedCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_allowCarryOverCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_blankDownCalculator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_carryoverDropDownCalculator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_errorProvider)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
