/*
 * Event handlers in the invoice wizard keep dependent option controls in step with the choice that
 * governs them. The pay stub checkbox turns its detail checkboxes on or off. Each group-by
 * dropdown enables or clears the units, amounts and, when IsGarrirel, taxable checkboxes at its
 * own level, and unlocks or resets the next level's dropdown. The logo checkbox hands off to a
 * shared helper.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Reports.PrintScreen;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls;


namespace TelveTro.Practice.Reports.Design
{
    internal partial class WizardInvoiceForm : WizardBaseForm
    {
        private void IncludePayStub_CheckedChanged(object sender, EventArgs e)
        {
            // Only Enabled follows the pay stub checkbox; each detail checkbox keeps its own
            // Checked value while disabled.
            _payStubInvoiceNumberUltraCheckEditor.Enabled = _payStubReferenceNumberUltraCheckEditor.Enabled = _payStubInvoiceDueDateUltraCheckEditor.Enabled = _payStubInvoiceDateUltraCheckEditor.Enabled = _payStubCreditCardPaymentUltraCheckEditor.Enabled = _payStubClientPhoneNumberUltraCheckEditor.Enabled = _payStubClientNameUltraCheckEditor.Enabled = _payStubClientIdUltraCheckEditor.Enabled = _payStubArTermsUltraCheckEditor.Enabled = _payStubAmountEnclosedLineUltraCheckEditor.Enabled = _payStubAmountDueUltraCheckEditor.Enabled = _includePayStubUltraCheckEditor.Checked;
        }
        
        private void GroupBy_ValueChanged(object sender, EventArgs e)
        {
            CommonDropDownList commonDropDownList = (CommonDropDownList) sender;
            // The level comes from the ninth character of the dropdown's name, so names need a
            // single digit there; a name whose ninth character is '2' reads the level-2 controls.
            int index = InvariantCulture.ToInt32(commonDropDownList.Name.Substring(8, 1));
            if ((String) commonDropDownList.Value == groupByValue_None)
            {
                CheckboxWithoutText unitsCheckbox = _showUnitsControls[index];
                // Unchecking before disabling keeps a locked checkbox from still carrying a
                // choice.
                unitsCheckbox.Checked = false;
                unitsCheckbox.Enabled = false;
                CheckboxWithoutText amountsCheckbox = _showAmountsControls[index];
                amountsCheckbox.Checked = false;
                amountsCheckbox.Enabled = false;
                if (IsGarrirel)
                {
                    CheckboxWithoutText taxableCheckbox = _showTaxableControls[index];
                    taxableCheckbox.Checked = false;
                    taxableCheckbox.Enabled = false;
                }
                // The last level has no next dropdown, hence the key check.
                if (_groupByControls.ContainsKey(index + 1))
                {
                    CommonDropDownList nextCommonDropDownList = _groupByControls[index + 1];
                    // Resetting the next level to none keeps a lower grouping from staying set
                    // beneath an empty one.
                    nextCommonDropDownList.Value = groupByValue_None;
                    nextCommonDropDownList.Enabled = false;
                }
            }
            else
            {
                _showUnitsControls[index].Enabled = true;
                _showAmountsControls[index].Enabled = true;
                if (IsGarrirel)
                {
                    _showTaxableControls[index].Enabled = true;
                }
                if (_groupByControls.ContainsKey(index + 1))
                {
                    CommonDropDownList nextCommonDropDownList = _groupByControls[index + 1];
                    // Only unlocks the next level; its value stays as it was, which is none after
                    // an earlier reset.
                    if (!nextCommonDropDownList.Enabled) nextCommonDropDownList.Enabled = true;
                }
            }
        }

        private void Logo_CheckedChanged(object sender, EventArgs e)
        {
            HandleLogo_CheckedChanged(_logoUltraTextEditor, _logoUltraCheckEditor, _logoButton);
        }
    }
}
