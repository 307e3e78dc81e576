/*
 * Lets a user choose how an amount is handled when several records are edited at once, and reports
 * that choice as column/value pairs. The combo editor offers four choices. Its SelectionChanged
 * handler shows the calculator only for the custom-amount choice and the default label only for
 * the keep-overrides choice. SaveValues then writes at most one entry into the caller's hashtable,
 * keyed by one of two column-name properties that must be set beforehand. PerformTranslation
 * supplies the display text for the label and the four list items.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using Infragistics.Win;
using Appearance = Infragistics.Win.Appearance;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinMaskedEdit;
using Size=System.Drawing.Size;

namespace TelveTro.Practice.Controls
{
    public class EditMultipleAmountControl : UserControl, IMultiEditControl, ITranslator
    {
        private DropDownCalculator _amountControl;
        private Infragistics.Win.Misc.UltraLabel _defaultLabel;
        private UltraComboEditor _recalculateComboEditor;
        private Panel _recalculateComboPanel;

        /// <summary>
        /// SaveValues uses this key for the do-not-recalculate and recalculate-all choices;
        /// Hashtable.Add throws if it is still null when one of those is selected.
        /// </summary>
        [DefaultValue(null)]
        public string AmountIsOverriddenColumnName { get; set; }

        [DefaultValue(null)]
        public string AmountColumnName { get; set; }

        /// <summary>
        /// SaveValues and the selection handler compare these items by reference, so each choice is
        /// identified by its instance, not its text. They are created here rather than by the
        /// designer, so Dispose releases them explicitly.
        /// </summary>
        private readonly ValueListItem
            _doNotRecalculateListItem = new ValueListItem(),
            _recalculateKeepOverridesListItem = new ValueListItem(),
            _recalculateAllListItem = new ValueListItem(),
            _customAmountListItem = new ValueListItem();

        public EditMultipleAmountControl()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the calculator and combo editor are
            // created there. The items appear in the drop-down in the order they are added here.
            _amountControl.Value = 0M;

            _recalculateComboEditor.Items.AddRange(new ValueListItem[]
            {
                _recalculateKeepOverridesListItem,
                _recalculateAllListItem,
                _customAmountListItem,
                _doNotRecalculateListItem
            });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Keep-overrides is selected only when nothing was chosen before the control loaded,
            // so an earlier choice is kept.
            if (_recalculateComboEditor.SelectedItem == null)
            {
                _recalculateComboEditor.SelectedItem = _recalculateKeepOverridesListItem;
            }
        }

        /// <summary>
        /// A blank calculator counts as zero.
        /// </summary>
        private decimal Amount => _amountControl.DecimalValue ?? 0M;

        public bool SaveValues(Hashtable ht)
        {
            ValueListItem selectedItem = _recalculateComboEditor.SelectedItem;

            // Keep-overrides adds nothing and leaves the hashtable untouched. Hashtable.Add throws
            // if the key is already present. The method always returns true.
            if (selectedItem == _doNotRecalculateListItem)
            {
                ht.Add(AmountIsOverriddenColumnName, true);
            }
            else if (selectedItem == _recalculateAllListItem)
            {
                ht.Add(AmountIsOverriddenColumnName, false);
            }
            else if (selectedItem == _customAmountListItem)
            {
                ht.Add(AmountColumnName, Amount);
            }

            return true;
        }

        private void _recalculateComboEditor_SelectionChanged(object sender, EventArgs e)
        {
            bool customAmountSelected = _recalculateComboEditor.SelectedItem == _customAmountListItem;
            _amountControl.Visible = customAmountSelected;
            _amountControl.TabStop = customAmountSelected;

            bool defaultSelected = _recalculateComboEditor.SelectedItem == _recalculateKeepOverridesListItem;
            _defaultLabel.Visible = defaultSelected;
        }

        public void PerformTranslation()
        {
            _defaultLabel.Text = ControlStrings.EditMultipleAmountControl_DefaultLabel;

            _doNotRecalculateListItem.DisplayText = ControlStrings.EditMultipleAmountControl_DoNotRecalculateListItem;
            _recalculateKeepOverridesListItem.DisplayText = ControlStrings.EditMultipleAmountControl_RecalculateKeepOverridesListItem;
            _recalculateAllListItem.DisplayText = ControlStrings.EditMultipleAmountControl_RecalculateAllListItem;
            _customAmountListItem.DisplayText = ControlStrings.EditMultipleAmountControl_UseThisAmountListItem;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                _recalculateAllListItem.Dispose();
                _recalculateKeepOverridesListItem.Dispose();
                _doNotRecalculateListItem.Dispose();
                _customAmountListItem.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Appearance _amountControl_Appearance = new Appearance();
            Appearance _defaultLabel_Appearance = new Appearance();
            this._amountControl = new DropDownCalculator();
            this._defaultLabel = new Infragistics.Win.Misc.UltraLabel();
            this._recalculateComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._recalculateComboPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._amountControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._recalculateComboEditor)).BeginInit();
            this._recalculateComboPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _amountControl
            // 
            _amountControl_Appearance.TextHAlignAsString = "Right";
            this._amountControl.Appearance = _amountControl_Appearance;
            this._amountControl.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.UseCalculator;
            this._amountControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._amountControl.ImpliedDecimal = ImpliedDecimalType.Billing;
            this._amountControl.Location = new System.Drawing.Point(200, 0);
            this._amountControl.Name = "_amountControl";
            this._amountControl.Size = new System.Drawing.Size(173, 21);
            this._amountControl.TabIndex = 1;
            this._amountControl.TabStop = false;
            this._amountControl.Visible = false;
            // 
            // _defaultLabel
            // 
            _defaultLabel_Appearance.TextVAlignAsString = "Middle";
            this._defaultLabel.Appearance = _defaultLabel_Appearance;
            this._defaultLabel.AutoSize = true;
            this._defaultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._defaultLabel.Location = new System.Drawing.Point(200, 0);
            this._defaultLabel.Name = "_defaultLabel";
            this._defaultLabel.Size = new System.Drawing.Size(173, 23);
            this._defaultLabel.TabIndex = 2;
            // 
            // _recalculateComboEditor
            // 
            this._recalculateComboEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._recalculateComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._recalculateComboEditor.Location = new System.Drawing.Point(0, 0);
            this._recalculateComboEditor.Name = "_recalculateComboEditor";
            this._recalculateComboEditor.Size = new System.Drawing.Size(197, 21);
            this._recalculateComboEditor.TabIndex = 0;
            this._recalculateComboEditor.SelectionChanged += new System.EventHandler(this._recalculateComboEditor_SelectionChanged);
            // 
            // _recalculateComboPanel
            // 
            this._recalculateComboPanel.Controls.Add(this._recalculateComboEditor);
            this._recalculateComboPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this._recalculateComboPanel.Location = new System.Drawing.Point(0, 0);
            this._recalculateComboPanel.Name = "_recalculateComboPanel";
            this._recalculateComboPanel.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._recalculateComboPanel.Size = new System.Drawing.Size(200, 23);
            this._recalculateComboPanel.TabIndex = 0;
            // 
            // EditMultipleAmountControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._defaultLabel);
            this.Controls.Add(this._amountControl);
            this.Controls.Add(this._recalculateComboPanel);
            this.Name = "EditMultipleAmountControl";
            this.Size = new System.Drawing.Size(373, 23);
            ((System.ComponentModel.ISupportInitialize)(this._amountControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._recalculateComboEditor)).EndInit();
            this._recalculateComboPanel.ResumeLayout(false);
            this._recalculateComboPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
