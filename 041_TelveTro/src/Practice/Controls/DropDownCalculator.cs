/*
 * Calculator drop-down that opens in the full calculator style. When the EnterAsTab user
 * preference is on, it turns Return into a move to the next control.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls.SmartControls;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    public class DropDownCalculator : SmartCalculatorDropDown
    {
        public DropDownCalculator()
        {
            CalculatorDropDownStyle = CalculatorDropDownStyle.Full;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return is intercepted only while the calculator is closed. While it is dropped down,
            // the key goes to base handling unchanged.
            if (PracticeSchema.Settings.UserPreferences.Instance.EnterAsTab && !IsDroppedDown) {
                if (e.KeyData == Keys.Return || e.KeyData == Keys.Return) {
                    e.Handled = true;
                    ProcessDialogKey(Keys.Tab);
                }
            }
            base.OnKeyDown(e);
        }
    }
}
