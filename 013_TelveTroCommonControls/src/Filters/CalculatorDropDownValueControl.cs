/*
 * Adapts the calculator drop-down into a filter value control. The constructor sets the
 * implied-decimal mode once, and the explicit IValueControl events pass each subscription straight
 * on to the control's own ValueChanged, Leave and KeyUp events.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.SmartControls;

namespace TelveTro.Common.Controls.Filters
{
    public class CalculatorDropDownValueControl : SmartCalculatorDropDown, IValueControl
    {
        public CalculatorDropDownValueControl()
        {
            ImpliedDecimal = ImpliedDecimalType.ReceiptEntry;
        }

        /// <summary>
        /// Returns the current Text unchanged.
        /// </summary>
        public string TextForLabel
        {
        get { return this.Text; }
        }

        #region Implementation of IValueControl

        event EventHandler IValueControl.ValueChanged
        {
            add { ValueChanged += value; }
            remove { ValueChanged -= value; }
        }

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

        #endregion
    }
}
