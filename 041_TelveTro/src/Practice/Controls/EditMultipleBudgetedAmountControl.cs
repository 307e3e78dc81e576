/*
 * Edits a budgeted amount for several records at once: a check box chooses automatic calculation,
 * and clearing it enables a calculator for a manual amount. The two column names passed to the
 * constructor are the keys of the entries SaveValues adds to the caller's hashtable.
 * HandleEnableAmountControl keeps the calculator's enabled state, value and null text in step with
 * the check box; it runs on every check change and from PerformTranslation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Appearance = Infragistics.Win.Appearance;
using Size=System.Drawing.Size;

namespace TelveTro.Practice.Controls
{
    // Although this control's requirements seem on the surface to be similar to the EditMultipleAmountControl
    // they are different enough to warrant a separate control.
    public class EditMultipleBudgetedAmountControl : UserControl, IMultiEditControl, ITranslator
    {
        private readonly string _calculateAutomaticallyColumnName;
        private readonly string _amountColumnName;

        public EditMultipleBudgetedAmountControl(string calculateAutomaticallyColumnName, string amountColumnName)
        {
            _calculateAutomaticallyColumnName = calculateAutomaticallyColumnName;
            _amountColumnName = amountColumnName;

            InitializeComponent();

            // This is set after InitializeComponent, which creates the calculator. The lower bound
            // comes from the budgeted amount column descriptor.
            _amountUltraCalculatorDropDown.MinValue = TableModules.Project.BudgetedAmountColumnDescriptor.MinValue;
        }

        public bool CalculateAmountAutomatically => _calculateAutomaticallyUltraCheckEditor.Checked;

        public decimal? Amount => _amountUltraCalculatorDropDown.DecimalValue;

        /// <summary>
        /// The automatic flag is always added. The amount is added only when automatic is off and
        /// the calculator is not blank, so a blank manual amount leaves that column out of the
        /// hashtable. The method always returns true.
        /// </summary>
        public bool SaveValues(System.Collections.Hashtable ht)
        {
            ht.Add(_calculateAutomaticallyColumnName, CalculateAmountAutomatically);

            Nullable<decimal> amount = Amount;
            if (!CalculateAmountAutomatically && amount.HasValue)
            {
                ht.Add(_amountColumnName, amount.Value);
            }
            return true;
        }

        private void _calculateAutomaticallyUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            HandleEnableAmountControl();
        }

        private void HandleEnableAmountControl()
        {
            if (_calculateAutomaticallyUltraCheckEditor.Checked)
            {
                // In automatic mode the value is cleared so no manual amount remains, and the null
                // text is removed.
                _amountUltraCalculatorDropDown.Enabled = false;
                _amountUltraCalculatorDropDown.NullText = null;
                _amountUltraCalculatorDropDown.Value = null;
            }
            else
            {
                // The translated null text shows while the manual amount is blank.
                _amountUltraCalculatorDropDown.NullText = ControlStrings.EditMultipleBudgetedAmountControl_CurrentValueNullText;
                _amountUltraCalculatorDropDown.Enabled = true;
            }
        }

        public void PerformTranslation()
        {
            // Reapplying the enabled state sets the translated null text and brings the calculator
            // in line with the check box's current state.
            HandleEnableAmountControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Appearance _amountUltraCalculatorDropDown_Appearance = new Appearance();
            Appearance _amountUltraCalculatorDropDown_NullTextAppearance = new Appearance();
            this._calculateAutomaticallyUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._amountUltraCalculatorDropDown = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            ((System.ComponentModel.ISupportInitialize)(this._amountUltraCalculatorDropDown)).BeginInit();
            this.SuspendLayout();
            // 
            // _calculateAutomaticallyUltraCheckEditor
            // 
            this._calculateAutomaticallyUltraCheckEditor.Location = new System.Drawing.Point(3, 3);
            this._calculateAutomaticallyUltraCheckEditor.Name = "_calculateAutomaticallyUltraCheckEditor";
            this._calculateAutomaticallyUltraCheckEditor.Size = new System.Drawing.Size(13, 17);
            this._calculateAutomaticallyUltraCheckEditor.TabIndex = 0;
            this._calculateAutomaticallyUltraCheckEditor.CheckedChanged += new System.EventHandler(this._calculateAutomaticallyUltraCheckEditor_CheckedChanged);
            // 
            // _amountUltraCalculatorDropDown
            // 
            this._amountUltraCalculatorDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            _amountUltraCalculatorDropDown_Appearance.TextHAlignAsString = "Right";
            this._amountUltraCalculatorDropDown.Appearance = _amountUltraCalculatorDropDown_Appearance;
            this._amountUltraCalculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.UseCalculator;
            this._amountUltraCalculatorDropDown.Location = new System.Drawing.Point(22, 1);
            this._amountUltraCalculatorDropDown.Name = "_amountUltraCalculatorDropDown";
            this._amountUltraCalculatorDropDown.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Billing;
            _amountUltraCalculatorDropDown_NullTextAppearance.FontData.ItalicAsString = "True";
            _amountUltraCalculatorDropDown_NullTextAppearance.ForeColor = System.Drawing.Color.LightGray;
            _amountUltraCalculatorDropDown_NullTextAppearance.TextHAlignAsString = "Right";
            this._amountUltraCalculatorDropDown.NullTextAppearance = _amountUltraCalculatorDropDown_NullTextAppearance;
            this._amountUltraCalculatorDropDown.Size = new System.Drawing.Size(144, 21);
            this._amountUltraCalculatorDropDown.TabIndex = 1;
            // 
            // EditMultipleBudgetedAmountControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._amountUltraCalculatorDropDown);
            this.Controls.Add(this._calculateAutomaticallyUltraCheckEditor);
            this.Name = "EditMultipleBudgetedAmountControl";
            this.Size = new System.Drawing.Size(170, 22);
            ((System.ComponentModel.ISupportInitialize)(this._amountUltraCalculatorDropDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _calculateAutomaticallyUltraCheckEditor;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _amountUltraCalculatorDropDown;
    }
}
