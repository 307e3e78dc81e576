/*
 * Fills the system and billing pages of the user-preferences setup control from the current user's
 * preference row, and keeps the custom WIP date calendar in step with the WIP date choice. System
 * options go into a checklist control whose change event is routed to PreferencesChanged. Billing
 * lookup tables are built once and cached in _billingData. LoadBillingPreferences then copies row
 * values into radio buttons, check editors and drop-downs, using defaults where a column holds no
 * int or text. Its startup-tab fallback selects index 0, which relies on the combo items that
 * LoadBillingDropDowns adds.
 */
#region Using

using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using TextAlignment = Infragistics.Win.UltraWinGrid.TextAlignment;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
  public partial class UserPreferencesSetupControl : SetupControl, ITranslator
  {
    private void LoadSystemPreferences()
    {
      // Clearing first keeps repeated loads from adding every option a second time.
      _userPrefCommonControl.Clear();
      // Removing the handler before adding it leaves exactly one subscription, however many times
      // this method runs.
      _userPrefCommonControl.OptionsChanged -= new CheckListExplanationControl.OptionsChangedHandler(PreferencesChanged);
      _userPrefCommonControl.OptionsChanged += new CheckListExplanationControl.OptionsChangedHandler(PreferencesChanged);

      // Each item takes a caption, the preference column name as its key, an explanation, and the
      // row's current value cast to bool, so a DBNull in these columns would throw here.
      _userPrefCommonControl.AddItem(SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_AlternateBackgroundColor, UserPreferenceEntity.AlternateRowColor, SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_AlternateBackgroundColorExplanation, (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.AlternateRowColor]);
      _userPrefCommonControl.AddItem(SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_EnterAsTab, UserPreferenceEntity.EnterAsTab, SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_EnterAsTabExplanation, (bool)CurrentUserPreferencesDataRowView[UserPreferenceEntity.EnterAsTab]);

      // The two notification options appear only when the license enables project management or
      // client management.
      if (ServiceManager.CurrentDataService.License.IsProjectManagementEnabled || ServiceManager.CurrentDataService.License.IsClientManagementEnabled)
      {
        _userPrefCommonControl.AddItem(SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_ToastStyleNotifications, UserPreferenceEntity.EnableDesktopAlertsForNotifications, SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_ToastStyleNotificationsExplanation, (bool)CurrentUserPreferencesDataRowView[UserPreferenceEntity.EnableDesktopAlertsForNotifications]);
        _userPrefCommonControl.AddItem(SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_KeepNotificationsOpen, UserPreferenceEntity.ShowDesktopNotificationsUntilClosed, SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_KeepNotificationsOpenExplanation, (bool)CurrentUserPreferencesDataRowView[UserPreferenceEntity.ShowDesktopNotificationsUntilClosed]);        
      }

      _userPrefCommonControl.AddItem(SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_AutomaticallySignoutUponExit, UserPreferenceEntity.AutomaticallySignOutUponExit, SetupStrings.UserPreferencesSetupControl_SystemChecklistExplanation_AutomaticallySignoutUponExitExplanation, (bool) CurrentUserPreferencesDataRowView[UserPreferenceEntity.AutomaticallySignOutUponExit] );

      // The grid is set up after every item has been added, so it is built from the full list.
      _userPrefCommonControl.SetupCheckedListGrid();
    }

    private void LoadBillingDropDowns()
    {
      // The lookup tables and startup-tab items are created only on the first call; later calls
      // reuse them and so never duplicate combo items.
      if (_billingData == null)
      {
        // Billing method
        _billingData = InvariantCulture.NewDataSet();
        _billingData.Tables.Add(BILLING_METHOD);
        _billingData.Tables[BILLING_METHOD].Columns.Add("billing_method_KEY", typeof (int));
        _billingData.Tables[BILLING_METHOD].Columns.Add("description", typeof (string));
        // Keys 1 and 2, and key 3 below, are the billing method key values; descriptions come from
        // the glossary's plural terms.
        _billingData.Tables[BILLING_METHOD].Rows.Add(1, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Services).Plural);
        _billingData.Tables[BILLING_METHOD].Rows.Add(2, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceDetails).Plural);
        if (ServiceManager.CurrentDataService.License.IsProjectManagementEnabled == true)
        { //only if PMT is active, add the 3rd row.
          _billingData.Tables[BILLING_METHOD].Rows.Add(3, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.LobActivity).Plural);
        }

        // Default Invoice Date
        _billingData.Tables.Add(BILLING_DEFAULT_INVOICE_DATE);
        _billingData.Tables[BILLING_DEFAULT_INVOICE_DATE].Columns.Add("user_preference_default_invoice_date_KEY", typeof (int));
        _billingData.Tables[BILLING_DEFAULT_INVOICE_DATE].Columns.Add("description", typeof (string));
        // Rows are added in the order 2, 3, 1, so "last date used" (key 1) is listed last even
        // though its key is lowest.
        _billingData.Tables[BILLING_DEFAULT_INVOICE_DATE].Rows.Add(2, SetupStrings.UserPreferencesSetupControl_BillingDefaultInvoiceDate_Today);
        _billingData.Tables[BILLING_DEFAULT_INVOICE_DATE].Rows.Add(3, SetupStrings.UserPreferencesSetupControl_BillingDefaultInvoiceDate_PeriodEndDate);
        _billingData.Tables[BILLING_DEFAULT_INVOICE_DATE].Rows.Add(1, SetupStrings.UserPreferencesSetupControl_BillingDefaultInvoiceDate_LastDateUsed);

        // Startup tab
        _billingStartupTabUltraComboEditor.Items.Add("Summary", SetupStrings.UserPreferencesSetupControl_BillingStartupTab_Summary);
        // The first argument is the item value that LoadBillingPreferences matches against the
        // stored BillingStartupTab text.
        _billingStartupTabUltraComboEditor.Items.Add("Time & Expenses", SetupStrings.UserPreferencesSetupControl_BillingStartupTab_TimeExpenses);
      }
    }

    private void LoadBillingPreferences()
    {
      DataRowView userPreferences = CurrentUserPreferencesDataRowView;

      // The increment is formatted with _provider here and placed in the text editor after the
      // rounding radio button is chosen.
      string roundingIncrement = Formatter.FormatNumber(userPreferences.Row.Field<decimal>(UserPreferenceEntity.BillingStandardRoundingIncrement), _provider, 0);
      // A stored key outside these three cases leaves every rounding radio button as it was.
      switch ((RoundingMethod) userPreferences[UserPreferenceEntity.BillingStandardRoundingMethodKey])
      {
        case RoundingMethod.NoRounding:
          _billingNoRoundingRadioButton.Checked = true;
          break;
        case RoundingMethod.StandardRounding:
          _billingStandardRoundingRadioButton.Checked = true;
          break;
        case RoundingMethod.AlwaysRoundUp:
          _billingRoundUpRadioButton.Checked = true;
          break;
      }

      _billingRoundingUltraTextEditor.Value = roundingIncrement;

      // Convert.ToBoolean with the invariant culture turns the stored values into check states; a
      // DBNull column would make it throw.
      this._showWipUltraCheckEditor.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingShowWipDuringSelection], CultureInfo.InvariantCulture);
      this._impliedDecimalOnAmountsUltraCheckEditor.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingImpliedDecimal], CultureInfo.InvariantCulture);
      this._autoApplyOpenCredits.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingAutoApplyOpenCredits], CultureInfo.InvariantCulture);
      this._promptToApplyCreditsInDetailBilling.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingPromptToApplyOpenCredits], CultureInfo.InvariantCulture);
      this._markZeroInvoiceAsPrintedUltraCheckEditor.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingMarkZeroInvoiceAsPrinted], CultureInfo.InvariantCulture);
      this._billingAutoSelectChildClientsUltraCheckEditor.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingAutoSelectChildClients], CultureInfo.InvariantCulture);

      object billUsingValue = userPreferences[UserPreferenceEntity.BillingBillingMethodKey];
      // Only an int is applied; a DBNull leaves whatever the drop-down already held.
      if (billUsingValue is int)
      {
        this._billByDropDownList.Value = billUsingValue;
      }
      // The drop-down is still null only when nothing was stored and nothing was selected before,
      // so an earlier selection survives a reload with no stored key.
      if (this._billByDropDownList.Value == null)
      { // DBNull was received, so set it to Services.
        this._billByDropDownList.Value = (int)BillingMethod.Services;
      }

      object defaultBillingDateKey = userPreferences[UserPreferenceEntity.BillingUserPreferenceDefaultInvoiceDateKey];
      if (defaultBillingDateKey is int)
      {
        // Unlike the billing method, this drop-down is always overwritten, taking either the
        // stored key or the default.
        this._billingDefaultInvoiceDateDropDownList.Value = (int)defaultBillingDateKey;
      }
      else
      {
        // A missing key falls back to the period end date.
        this._billingDefaultInvoiceDateDropDownList.Value = (int)UserPreferenceDefaultInvoiceDate.PeriodEndDate;
      }

      // A missing or non-int key is read as Yesterday through GetDefaultWipDate.
      UserPreferenceDefaultWipDate defaultWipDate = GetDefaultWipDate(userPreferences[UserPreferenceEntity.BillingUserPreferenceDefaultWipDateKey]);

      // Custom WIP date
      this._billingDefaultWipDateDropDownList.Value = (int) defaultWipDate;
      // The "as DateTime?" cast gives null for DBNull, and GetBillingWipDate then works out the
      // calendar date from the WIP date type and that nullable custom date.
      this._billingCustomWipDropDownCalendar.Value = UserPreferences.GetBillingWipDate(defaultWipDate, null, userPreferences[UserPreferenceEntity.BillingCustomWipDate] as DateTime?);

      // Startup tab
      string billingStartupTabKey = userPreferences[UserPreferenceEntity.BillingStartupTab].ToString();
      // DBNull.ToString() returns an empty string, so a missing startup tab falls to the else
      // branch.
      if (billingStartupTabKey.Length > 0)
      {
        this._billingStartupTabUltraComboEditor.Value = billingStartupTabKey;
      }
      else
      {
        // Index 0 is "Summary", the first item added in LoadBillingDropDowns.
        this._billingStartupTabUltraComboEditor.SelectedIndex = 0;
      }

      // Automatically/Prompt
      _autoApplyOpenCredits.Enabled = !ReadOnly;
      // Both credit options can be edited only when the control is not read-only.
      _promptToApplyCreditsInDetailBilling.Enabled = !ReadOnly;

      // Display/Hide Fields
      _showClientUltraCheckEditor.Checked = (!Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingGalsaVelscriptionHide], CultureInfo.InvariantCulture));
      _showStaffUltraCheckEditor.Checked = (!Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingStaffDescriptionHide], CultureInfo.InvariantCulture));
      _showEngagementUltraCheckEditor.Checked = (!Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingEngagementDescriptionHide], CultureInfo.InvariantCulture));
      _showProjectUltraCheckEditor.Checked = (!Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingProjectDescriptionHide], CultureInfo.InvariantCulture));
      _showActivityUltraCheckEditor.Checked = (!Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingActivityDescriptionHide], CultureInfo.InvariantCulture));
      _showCommentUltraCheckEditor.Checked = (!Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingCommentHide], CultureInfo.InvariantCulture));
      _showBillerNoteUltraCheckEditor.Checked = (!Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingBillerNoteHide], CultureInfo.InvariantCulture));

      // Spell Checking
      _autoCheckSpellingBillingUltraCheckEditor.Checked = Convert.ToBoolean(userPreferences[UserPreferenceEntity.BillingAutoCheckSpelling], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "value as int?" yields null for null, DBNull or any non-int object, so each of these becomes
    /// Yesterday; an int is cast straight to the enum without a range check.
    /// </summary>
    private static UserPreferenceDefaultWipDate GetDefaultWipDate(object value)
    {
      return (UserPreferenceDefaultWipDate) (value as int? ?? (int) UserPreferenceDefaultWipDate.Yesterday);
    }

    private void UpdateCustomWipDateState()
    {
      // The same fallback applies to the drop-down's value, so an empty selection counts as
      // Yesterday and keeps the calendar read-only.
      UserPreferenceDefaultWipDate type = GetDefaultWipDate(this._billingDefaultWipDateDropDownList.Value);

      // The calendar can be edited only when the drop-down itself can be edited and CustomDate is
      // selected.
      this._billingCustomWipDropDownCalendar.ReadOnly = this._billingDefaultWipDateDropDownList.ReadOnly || type != UserPreferenceDefaultWipDate.CustomDate;
      // TabStop follows ReadOnly, so tabbing skips the calendar whenever it cannot be edited.
      this._billingCustomWipDropDownCalendar.TabStop = !this._billingCustomWipDropDownCalendar.ReadOnly;
    }

  }
}
