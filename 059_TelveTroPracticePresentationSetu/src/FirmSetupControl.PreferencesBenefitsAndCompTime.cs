using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Office;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Represents the setup screen used to manages the Firm.
    /// </summary>
    public partial class FirmSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        private void SecurePayEnabledUltraCheckEditor_CheckChanged(object sender, EventArgs e)
        {
            // The value change is recorded first, so the screen is marked as changed even when the
            // account check below returns early or fails.
            Control_ValueChanged(sender, e);

            if (sender is UltraCheckEditor senderUltraCheckEditor)
            {
                if (senderUltraCheckEditor.Checked)
                {
                    // These two brand ids skip the account check entirely, so ticking the box
                    // never contacts the payment service for them.
                    if (BrandManager.BrandId == "DT" || BrandManager.BrandId == "DPM")
                    {
                        return;
                    }

                    var productName = BrandManager.GetProductName();

                    try
                    {
                        // The wait cursor only covers the remote call; the inner finally restores
                        // it before any dialog is shown, even when the call throws.
                        Cursor = Cursors.WaitCursor;
                        bool secureAcountExists;
                        try
                        {
                            //connect to SecurePay and check if account exists
                            var onlineBillPayService = new OnlineBillPayService(((CommonLicenseData)ServiceManager.CurrentDataService.License).FirmId);
                            secureAcountExists = onlineBillPayService.DoesSecurePayAccountExist();
                        }
                        finally
                        {
                            Cursor = Cursors.Default;
                        }

                        if (!secureAcountExists)
                        {
                            //notify and prompt actions to take
                            string clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Account).Singular;

                            string message = StringFormatter.Format(SetupStrings.FirmSetupControl_NotLoggedInForIntercept,
                                productName,
                                clientTerm,
                                BrandManager.GetString("CS_Payment"),
                                BrandManager.GetString("NetStaff_CS"),
                                BrandManager.GetString("InterceptEFT"),
                                BrandManager.GetString("NetClient_CS"));
                            DialogResult dialogResult = MessageBox.Show(this.FindForm(), message, productName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (dialogResult == DialogResult.Yes)
                            {
                                //open the browser to the link
                                OpenSecurePayManageAccountUrl();
                            }
                        }
                    }
                    catch (OnlineBillPayException olbpe)
                    {
                        string message = StringFormatter.Format(SetupStrings.FirmSetupControl_ErrorVerifyingCsPaymentAccountPrompt, productName, BrandManager.GetString("CS_Payment"), olbpe.Message);
                        MessageBox.Show(this.FindForm(), message, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Fires if the user user preferences button is clicked.
        /// </summary>
        /// <param name="sender">Fires when clicked.</param>
        /// <param name="e">Event data.</param>
        private void _userPreferencesUltraButton_Click(object sender, EventArgs e)
        {
            UserPreferencesSetupForm.ShowUserPreferencesDialog(this.FindForm(), null, false, null);
        }

        /// <summary>
        /// A validate event handler for the search text box for home dashboard layout user
        /// preferences.
        /// </summary>
        /// <param name="sender">Fires when control loses focus.</param>
        /// <param name="e">Event data.</param>
        private void _homeDashboardLayoutSearchTextBox_Validating(object sender, CancelEventArgs e)
        {
            _firmErrorProvider.SetError(_homeDashboardLayoutSearchTextBox, string.Empty);

            _firmSetupFacade.SetDashboardLayoutKey(DashboardLayoutType.Home, _homeDashboardLayoutSearchTextBox.Key);
        }

        /// <summary>
        /// A validate event handler for the search text box for firm dashboard layout user
        /// preferences.
        /// </summary>
        /// <param name="sender">Fires when control loses focus.</param>
        /// <param name="e">Event data.</param>
        private void _firmDashboardLayoutSearchTextBox_Validating(object sender, CancelEventArgs e)
        {
            _firmErrorProvider.SetError(_firmDashboardLayoutSearchTextBox, string.Empty);

            _firmSetupFacade.SetDashboardLayoutKey(DashboardLayoutType.Firm, _firmDashboardLayoutSearchTextBox.Key);
        }

        /// <summary>
        /// A validate event handler for the search text box for staff or manager dashboard layout
        /// user preferences.
        /// </summary>
        /// <param name="sender">Fires when control loses focus.</param>
        /// <param name="e">Event data.</param>
        private void _staffDashboardLayoutSearchTextBox_Validating(object sender, CancelEventArgs e)
        {
            _firmErrorProvider.SetError(_staffDashboardLayoutSearchTextBox, string.Empty);

            _firmSetupFacade.SetDashboardLayoutKey(DashboardLayoutType.Staff, _staffDashboardLayoutSearchTextBox.Key);
        }

        /// <summary>
        /// A validate event handler for the search text box for client dashboard layout user
        /// preferences.
        /// </summary>
        /// <param name="sender">Fires when control loses focus.</param>
        /// <param name="e">Event data.</param>
        private void _clientDashboardLayoutSearchTextBox_Validating(object sender, CancelEventArgs e)
        {
            _firmErrorProvider.SetError(_clientDashboardLayoutSearchTextBox, string.Empty);

            _firmSetupFacade.SetDashboardLayoutKey(DashboardLayoutType.Client, _clientDashboardLayoutSearchTextBox.Key);
        }

        private void _invoiceEmailUltraButton_Click(object sender, EventArgs e)
        {
            FirmEmailSetupScreen.ShowDialog(this.FindForm(), SetupStrings.FirmSetupControl_InvoiceEmailMessagePromptTitle, _firmSetupFacade, "invoice_email_subject", "invoice_email_body");
        }

        private void _enableInvoiceReferenceNumberUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            var currentFirmDataRow = CurrentFirmDataRow;

            if (currentFirmDataRow == null) return;

            // The layout button is only usable, and only reached by Tab, while reference numbers
            // are enabled.
            this._defaultInvoiceReferenceNumberUltraButton.Enabled = this._enableInvoiceReferenceNumberUltraCheckEditor.Checked;
            this._defaultInvoiceReferenceNumberUltraButton.TabStop = this._enableInvoiceReferenceNumberUltraCheckEditor.Checked;

            string invoiceReferenceNumberLayout;
            if (this._enableInvoiceReferenceNumberUltraCheckEditor.Checked)
            {
                //If existing layout should be restored
                invoiceReferenceNumberLayout = currentFirmDataRow.Row.Field<string>("invoice_reference_number_layout");
                // If no layout is stored yet, a default layout with a single item whose key is 6
                // is written.
                if (String.IsNullOrEmpty(invoiceReferenceNumberLayout))
                {
                    invoiceReferenceNumberLayout = "<DefaultInvoiceReferenceNumberLayout>\r\n  <Item>\r\n    <Key>6</Key>\r\n  </Item>\r\n</DefaultInvoiceReferenceNumberLayout>";
                }
            }
            else
            {
                //If original layout should be destroyed
                invoiceReferenceNumberLayout = String.Empty;
            }

            // The row is only written when the value differs, so just toggling through the same
            // value does not mark the row as modified.
            if (currentFirmDataRow.Row.Field<string>("invoice_reference_number_layout") != invoiceReferenceNumberLayout)
            {
                currentFirmDataRow["invoice_reference_number_layout"] = invoiceReferenceNumberLayout;
            }
        }

        private void _defaultInvoiceReferenceNumberUltraButton_Click(object sender, EventArgs e)
        {
            var currentFirmDataRow = CurrentFirmDataRow;

            if (currentFirmDataRow == null) return;

            //Stores 'original' layout of 'DefaultInvoiceReferenceNumber'
            string invoiceReferenceNumberLayout = currentFirmDataRow.Row.Field<string>("invoice_reference_number_layout");

            //Shows form that allows to customize 'DefaultInvoiceReferenceNumber'
            string newInvoiceReferenceNumberLayout = DefaultInvoiceReferenceNumberPresenter.ShowForm(this, invoiceReferenceNumberLayout);

            //If there are changes customizable part - stores them
            if (invoiceReferenceNumberLayout != newInvoiceReferenceNumberLayout)
            {
                currentFirmDataRow["invoice_reference_number_layout"] = newInvoiceReferenceNumberLayout;
            }
        }

        private void _statementEmailUltraButton_Click(object sender, EventArgs e)
        {
            FirmEmailSetupScreen.ShowDialog(this.FindForm(), SetupStrings.FirmSetupControl_StatementEmailMessagePromptTitle, this._firmSetupFacade, "statement_email_subject", "statement_email_body");
        }

        /// <summary>
        /// Reloads the grid with only current year holidays.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">Event data.</param>
        private void _currentYearUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            LoadObservedHolidays();
        }

        /// <summary>
        /// Prompt the user to confirm deletion of holidays.
        /// </summary>
        /// <param name="sender">Fires when pressing del on a row in the grid.</param>
        /// <param name="e">Event data.</param>
        private void _holidaysGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            // The grid's own delete prompt is turned off so that only this confirmation is shown.
            e.DisplayPromptMsg = false;

            DialogResult dialogResult = MessageBox.Show(this.FindForm(),
                SetupStrings.FirmSetupControl_ConfirmHolidayDeletePrompt,
                BrandManager.GetProductName(),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            // Closing the box without an answer cannot happen with YesNo buttons, so only an
            // explicit No cancels.
            if (dialogResult == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Create a unique identifier for observed holidays.
        /// </summary>
        /// <param name="sender">Fires when the user or a row is saved.</param>
        /// <param name="e">Event data.</param>
        private void _holidaysGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            //BR: Created new rows should have a unique ID
            if (_holidaysGrid.ActiveRow != null && (!(_holidaysGrid.ActiveRow.Cells[ObservedHolidayEntity.ObservedHolidayKey].Value is int)))
            {
                _holidaysGrid.ActiveRow.Cells[ObservedHolidayEntity.ObservedHolidayKey].Value = _firmSetupFacade.AllocateUniqueIdentifier(ObservedHolidayEntity.Instance);
            }
        }

        /// <summary>
        /// Sets the captions to their proper displayed value and sets the default sort column.
        /// </summary>
        /// <param name="sender">Fires when the grid is displayed/bound.</param>
        /// <param name="e">Event data.</param>
        private void _holidaysGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Grid settings are detached while the columns change and attached again at the end,
            // so these layout changes are not applied to the saved settings.
            _holidaysGrid.GridSettings = null;

            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                if (column.Key == ObservedHolidayEntity.Description)
                {
                    column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Observed_Holiday", ObservedHolidayEntity.Description);
                }
                else if (column.Key == ObservedHolidayEntity.HolidayDate)
                {
                    column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Observed_Holiday", ObservedHolidayEntity.HolidayDate);
                    column.SortIndicator = SortIndicator.Ascending;
                }
                else
                {
                    // Every column other than the description and the date is hidden.
                    column.Hidden = true;
                }
            }

            _holidaysGrid.GridSettings = new CommonGridSettings(this.Parent.Name);
        }

        /// <summary>
        /// Handles the delete menu item click.
        /// </summary>
        /// <param name="sender">Fires when clicked.</param>
        /// <param name="e">Event data.</param>
        private void _deleteMenuItem_Click(object sender, EventArgs e)
        {
            UltraGridRow activeRow = _holidaysGrid.ActiveRow;

            if (activeRow != null)
            {
                // When the active row is a child row, its parent row is deleted instead.
                if (activeRow.HasParent())
                {
                    // Passing true keeps the delete prompt, which runs through BeforeRowsDeleted
                    // and its confirmation.
                    activeRow.ParentRow.Delete(true);
                }
                else
                {
                    activeRow.Delete(true);
                }
            }
        }

        /// <summary>
        /// Handles appropriately when the link is clicked.
        /// </summary>
        /// <param name="sender">What fired this event.</param>
        /// <param name="e">Event arguments.</param>
        private void _securePayRequiredLinkLabel_Click(object sender, EventArgs e)
        {
            OpenSecurePayManageAccountUrl();
        }

        private void _newBenefitYearButton_Click(object sender, EventArgs e)
        {
            // The calendar value is cast directly, so a null value throws before any of the checks
            // below run.
            DateTime currentBenefitYearEnd = (DateTime)_benefitYearEndDropDownCalendar.Value;
            string productName = BrandManager.GetProductName();

            if (ServiceManager.CurrentDataService.License.IsStaffManagementTrial)
            {
                //can't use config here since we want the display name of this config option, not its value
                string termValue = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BenefitYear).Singular;
                var message = StringFormatter.Format(SetupStrings.FirmSetupControl_CannotAddBenefitYearInTrail,
                    BrandManager.GetString("PRSM"),
                    termValue);
                MessageBox.Show(this.FindForm(), message, productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (_firmSetupFacade.IsDirty)
            {
                MessageBox.Show(this.FindForm(),
                    StringFormatter.Format(SetupStrings.FirmSetupControl_MustSaveChangesBeforeAddingBenefitYearPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BenefitYear).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Account).Singular),
                    productName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (currentBenefitYearEnd >= DateTime.Today)
            {
                MessageBox.Show(this.FindForm(),
                    StringFormatter.Format(SetupStrings.FirmSetupControl_CannotAddBenefitYearUntilCurrentYearEndPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BenefitYear).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Plural),
                    productName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                DialogResult result =
                    MessageBox.Show(this.FindForm(),
                        StringFormatter.Format(SetupStrings.FirmSetupControl_AddNewBenefitYearConfirmPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BenefitYear).Singular),
                        productName, MessageBoxButtons.YesNo);

                if (result == DialogResult.Yes)
                {
                    // The new benefit year ends exactly one year after the current end; AddYears
                    // clamps a February 29 end to February 28.
                    DateTime next = currentBenefitYearEnd.AddYears(1);
                    // The current year is closed on the server, and RefreshData then reloads the
                    // screen so that it shows the new year.
                    ServiceManager.CurrentDataService.CloseCurrentBenefitYear(currentBenefitYearEnd, next);
                    this.RefreshData();
                }
            }
        }

        /// <summary>
        /// The validating event for the benefit year end date control.
        /// </summary>
        /// <param name="sender">The sender of the validating event.</param>
        /// <param name="e">Event data.</param>
        private void _benefitYearEndDropDownCalendar_Validating(object sender, CancelEventArgs e)
        {
            DataTable firmTable = this._firmSetupFacade.FirmTable;
            // This assumes the firm table always holds exactly one row at index 0; an empty table
            // throws here.
            DataRow firmRow = firmTable.Rows[0];
            DateTime currentYearEndDate = (DateTime)firmRow["benefit_year_end_date"];
            DateTime updatedYearEndDate = (DateTime)_benefitYearEndDropDownCalendar.Value;

            if (!currentYearEndDate.Equals(updatedYearEndDate))
            {
                // Only the first benefit year may move its begin date; in later years the end date
                // must stay after the existing begin date.
                bool firstYear = _firmSetupFacade.IsFirstBenefitYear();

                //The end date cannot be the same day as begin or be less than begin.
                //if this is the first year then the user can change the begin and end dates as long as they don't 
                //violate any of the above rules. Otherwise validation will fail.
                if (!firstYear && updatedYearEndDate <= (DateTime)(_benefitYearBeginDropDownCalendar.Value))
                {
                    string message = StringFormatter.Format(SetupStrings.FirmSetupControl_InvalidBenefitYearEndPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BenefitYear).Singular);
                    MessageBox.Show(this.FindForm(),
                        message,
                        BrandManager.GetProductName(),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // A rejected end date is put back to the stored value instead of cancelling
                    // the event, so focus can still leave the calendar.
                    _benefitYearEndDropDownCalendar.Value = currentYearEndDate;
                }
                else
                {
                    _firmSetupFacade.SetFirmDateValue(FirmDateType.BenefitYear, currentYearEndDate, updatedYearEndDate);

                    //If this is the first benefit year, then the begindate always sticks 1 year back, and 1 day forward
                    if (_firmSetupFacade.IsFirstBenefitYear())
                    {
                        // For example, an end date of 2024-06-30 gives a begin date of 2023-07-01,
                        // one year back plus one day.
                        DateTime oneYearFromYearEnd = updatedYearEndDate.AddYears(-1).AddDays(1);
                        // The stored begin date is moved back one day so it compares against the
                        // same day-before-begin value that is written below.
                        DateTime currentBeginDate = ((DateTime)firmRow["benefit_year_begin_date"]).AddDays(-1);

                        //Set the values to the firm if they have changed.
                        if (!currentBeginDate.Equals(oneYearFromYearEnd))
                        {
                            // This writes through the BenefitYearEndDate slot, passing the day
                            // before the stored begin date as the old value and the day before the
                            // new begin date as the new value.
                            _firmSetupFacade.SetFirmDateValue(FirmDateType.BenefitYear, currentBeginDate, oneYearFromYearEnd.AddDays(-1));
                            // The begin calendar shows the begin date itself, one day later than
                            // the value passed to the facade above.
                            this._benefitYearBeginDropDownCalendar.Value = oneYearFromYearEnd;
                        }
                    }

                    //If this is the current year perform auto generation of holiday dates.
                    if (_currentYearUltraCheckEditor.Checked)
                    {
                        LoadObservedHolidays();
                    }
                }
            }
        }

        /// <summary>
        /// Prompt to upgrade to use this feature if necessary.
        /// </summary>
        /// <param name="sender">Fires when the check state is about to change.</param>
        /// <param name="e">Event data.</param>
        private void CreditCardUltraCheckEditor_BeforeCheckStateChanged(object sender, CancelEventArgs e)
        {
            if (ServiceManager.CurrentDataService.License.IsPracticeTrial)
            {
                MessageBox.Show(this.FindForm(), SetupStrings.FirmSetupControl_FeatureNotAvailableInTrialPrompt, BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Cancelling before the check state changes keeps the box unchanged on a practice
                // trial licence.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Disables other comp time allowance controls if comp time active is unchecked.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event data.</param>
        private void _compTimeActiveCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            ChangeAllowanceControlState();
        }

        /// <summary>
        /// Occurs when the comp time allowance factor fixed or specified radio button has its
        /// check state changed.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">Event data.</param>
        private void _allowanceFactorFixedRadioButtion_CheckChanged(object sender, EventArgs e)
        {
            ChangeAllowanceControlState();
            // Only the radio change marks the screen as changed; the comp time active checkbox
            // handler does not mark it.
            SetDirty(true);
        }

        /// <summary>
        /// Changes the state of the comptime allowance controls.
        /// </summary>
        private void ChangeAllowanceControlState()
        {
            //specified radio button is inverse of fixed radio button
            _allowanceFactorSpecifiedRadioButton.Checked = !_allowanceFactorFixedRadioButton.Checked;

            //disable radio controls if Comp time active is off.
            bool generalCanWrite = _compTimeActiveCheckEditor.Enabled;
            // Child controls are writable only when the active checkbox is both enabled and
            // checked.
            bool childCanWrite = generalCanWrite && _compTimeActiveCheckEditor.Checked;
            _allowanceFactorFixedRadioButton.Enabled = childCanWrite;
            _allowanceFactorSpecifiedRadioButton.Enabled = childCanWrite;

            //fixed editor readonly is coupled with fixed radio selected
            _allowanceFactorDropDownCalculator.ReadOnly = !childCanWrite || !_allowanceFactorFixedRadioButton.Checked;
            _allowanceFactorDropDownCalculator.TabStop = !_allowanceFactorDropDownCalculator.ReadOnly;

            //comptime allowance readonly is coupled with the comp time enabled state.
            _allowanceControl.ReadOnly = !childCanWrite;

            //specified button is enabled is coupled with specified radio button.
            _allowanceFactorSpecifiedUltraButton.Enabled = _allowanceFactorSpecifiedRadioButton.Checked;
            // The specified button follows the radio alone, so it stays enabled while comp time is
            // inactive; the factor form then opens read-only.
            _allowanceFactorSpecifiedUltraButton.TabStop = _allowanceFactorSpecifiedUltraButton.Enabled;
        }

        /// <summary>
        /// Handles the event when the comp time factors editor button is clicked.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">Event data.</param>
        private void _allowanceFactorSpecifiedUltraButton_Click(object sender, EventArgs e)
        {
            using (var compTimeAllowanceFactorSetupForm = new CompTimeAllowanceFactorSetupForm
            {
                DataSource = _firmSetupFacade,
                ReadOnly = !_compTimeActiveCheckEditor.Checked | !_compTimeActiveCheckEditor.Enabled
            })
            {
                // Saving merges the form's factor rows back into this facade before the form
                // closes.
                compTimeAllowanceFactorSetupForm.Saving += this.compTimeAllowanceFactorSetupForm_Saving;
                compTimeAllowanceFactorSetupForm.ShowDialog(this);
            }
        }

        private void compTimeAllowanceFactorSetupForm_Saving(object sender, CancelEventArgs e)
        {
            FirmSetupFacade firmSetupFacadeCompTime = ((CompTimeAllowanceFactorSetupScreen)sender).DataSource;

            string filter = String.Empty;
            // With no current benefit row the filter stays empty and deleted rows are removed
            // without a benefit filter.
            if (_benefitBindingManager.Position >= 0)
            {
                var benefitKey = (int)((DataRowView)_benefitBindingManager.Current).Row[BenefitEntity.BenefitKey];
                // The filter limits the removal of deleted rows to the factors of the current
                // benefit.
                filter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BenefitFactorEntity.BenefitKey, benefitKey);
            }

            //Removals won't cascade delete because we don't have the other datatable in the same dataset
            ProjectSetupScreen.RemoveDeletedRows(_firmSetupFacade.Tables["Benefit_Factor"], firmSetupFacadeCompTime.Tables["Benefit_Factor"], BenefitFactorEntity.BenefitFactorKey, filter);

            _firmSetupFacade.Merge(firmSetupFacadeCompTime);

            if (_firmSetupFacade.Tables["Benefit_Factor"].Rows.Count >= 1)
            {
                var firmSetupBenefitFactorDataView = new DataView(_firmSetupFacade.Tables["Benefit_Factor"]);

                if (firmSetupBenefitFactorDataView.Count >= 1)
                {
                    _allowanceFactorDropDownCalculator.Value = (decimal)firmSetupBenefitFactorDataView[0][BenefitFactorEntity.Factor];
                    // Exactly one factor row means a fixed factor; several rows select the
                    // specified mode.
                    _allowanceFactorFixedRadioButton.Checked = (firmSetupBenefitFactorDataView.Count == 1);
                }
            }
        }

        /// <summary>
        /// Pre-save events when save is clicked including comp time processing.
        /// </summary>
        private void PreSaveCompTimeAdjustments()
        {
            int benefitFactorCount = _firmSetupFacade.Tables["Benefit_Factor"].Rows.Count;

            //Assume radio buttons are mutually exclusive to each other.

            //if fixed, all benefit factors must be eliminted except for the first one.
            if (_allowanceFactorFixedRadioButton.Checked)
            {
                // Fixed mode with several rows keeps the first row, widens it to the end of the
                // year, December 31, with the calculator value, and deletes all other rows.
                if (benefitFactorCount > 1)
                {
                    DataRow currentRow = _firmSetupFacade.Tables["Benefit_Factor"].Rows[0];

                    currentRow[BenefitFactorEntity.ToMonth] = 12;
                    currentRow[BenefitFactorEntity.ToDay] = 31;
                    currentRow[BenefitFactorEntity.Factor] = _allowanceFactorDropDownCalculator.Value;

                    // Rows are deleted from the last one back to the second, so an added row that
                    // Delete removes from the collection does not shift the indexes still to visit.
                    for (int benefitFactorIndex = benefitFactorCount - 1; benefitFactorIndex >= 1; --benefitFactorIndex)
                    {
                        _firmSetupFacade.Tables["Benefit_Factor"].Rows[benefitFactorIndex].Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Rebind factor coalition with benefit factor table.
        /// </summary>
        private void RefreshCompTimeAllowanceControls()
        {
            // Zero rows count as not fixed, so the specified radio gets selected.
            _allowanceFactorFixedRadioButton.Checked = _firmSetupFacade.Tables["Benefit_Factor"].Rows.Count == 1;

            if (_firmSetupFacade.Tables["Benefit_Factor"].Rows.Count > 0)
            {
                //Populate with first row. 
                _allowanceFactorDropDownCalculator.Value = (decimal)_firmSetupFacade.Tables["Benefit_Factor"].Rows[0][BenefitFactorEntity.Factor];
            }
        }

        /// <summary>
        /// Validate user input computime factor.
        /// </summary>
        /// <param name="sender">The control that triggered the event.</param>
        /// <param name="e">Event arguments.</param>
        private void _allowanceFactorDropDownCalculator_Validating(object sender, CancelEventArgs e)
        {
            if (_firmSetupFacade != null)
            {
                //Idealy should never evaluate to null.
                DataTable benefitFactorTable = _firmSetupFacade.Tables["Benefit_Factor"];
                // An empty factor table has no row to validate against, so nothing is done.
                if (benefitFactorTable.Rows.Count == 0)
                {
                    return;
                }

                DataRow benefitFactorRow = benefitFactorTable.Rows[0];

                if (!_allowanceFactorDropDownCalculator.ReadOnly)
                {
                    object correctValue;

                    //validate the control value.
                    if (_allowanceFactorDropDownCalculator.Value != null &&
                        Decimal.TryParse(_allowanceFactorDropDownCalculator.Text, NumberStyles.Number, Formatter.CurrentCulture, out decimal decimalValue) )
                    {
                        //Round the number
                        correctValue = Math.Round(decimalValue, BenefitFactorEntity.Factor.Scale, MidpointRounding.AwayFromZero);

                        if ((decimal)correctValue > _allowanceFactorDropDownCalculator.MaxValue)
                        {
                            // A value over the maximum resets the control to zero, but the rounded
                            // value is still stored below.
                            _allowanceFactorDropDownCalculator.Value = 0;
                        }
                    }
                    else
                    {
                        //For 'Record "T" - The benefit factors (computation) setup assistance' Preferences->General->Comp Time
                        //Object value can be changed in the 'ValueChanged' event. Set default value for that case
                        correctValue = benefitFactorRow[BenefitFactorEntity.Factor];
                        // Text that does not parse falls back to the stored factor.
                        _allowanceFactorDropDownCalculator.Value = correctValue;
                    }

                    //If the value is not the same as what the database had, accept changes.
                    if (!correctValue.Equals(benefitFactorRow[BenefitFactorEntity.Factor]))
                    {
                        _firmErrorProvider.SetError(_allowanceFactorDropDownCalculator, string.Empty);
                        benefitFactorRow[BenefitFactorEntity.Factor] = correctValue;
                        // EndEdit commits the change only when the value differs from the stored
                        // one.
                        benefitFactorRow.EndEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Save phone number format instructions when selection is changed.
        /// </summary>
        /// <param name="sender">The control that triggered the event.</param>
        /// <param name="e">Event arguments.</param>
        private void _phonenumberFormatDropDownList_ValueChanged(object sender, EventArgs e)
        {
            Control_ValueChanged(sender, e);

            //whenever phone number format is changed, 
            //ContactSetupControl.AddressBindingSource_CurrentItemChanged event gets triggered and all controls get repopulated.
            //Must set the selected phone number format before that.
            _contactSetupControl.SelectedPhoneNumberFormat = _phonenumberFormatDropDownList.Value as string;

            //toggle save of number format, if ContactSetupControl.AddressBindingSource_CurrentItemChanged overwrote the value
            _phoneNumberFormatChanged = true;
        }

        /// <summary>
        /// Gets the row error, or first column error if there is no row error.
        /// </summary>
        /// <param name="row"> The row. </param>
        /// <returns>Returns the first available error.</returns>
        [NotNull]
        private static string GetRowErrorOrFirstColumnError([NotNull] DataRow row)
        {
            string message = row.RowError;

            if (String.IsNullOrWhiteSpace(message))
            {
                string columnMessage = row.GetColumnsInError()
                    .Select(column => row.GetColumnError(column))
                    .FirstOrDefault(error => !String.IsNullOrWhiteSpace(error));

                message = columnMessage;
            }

            // With no row or column error, null becomes an empty string, as the NotNull return
            // requires.
            return message ?? "";
        }
    }
}
