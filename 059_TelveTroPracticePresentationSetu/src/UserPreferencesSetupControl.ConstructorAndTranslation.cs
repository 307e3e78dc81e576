/*
 * Builds a user-preferences setup screen with System, Time and Expense Entry, Billing, Receipt and
 * Adjustment Entry, and Scheduling tab pages, and keeps it working across culture switches. The
 * constructor groups related check editors into radio-button sets, creates the preferences facade
 * and listens for changes to its dirty state. PerformTranslation rewrites every caption from
 * SetupStrings and the glossary, filling placeholders with plural or singular terms. It also
 * relabels the startup combos and refreshes the unit label beside the rounding increment. The rest
 * of the file selects a tab by name, copies edits into the current preferences row and resets
 * preferences from a template after confirmation. It also sizes the control to its widest tab
 * layout and builds save prompts from facade errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.CLDR;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class UserPreferencesSetupControl : SetupControl, ITranslator
    {
        /// <summary>
        /// Captured once when the control is created. UpdateHourMinuteLabel parses the increment
        /// text with it, so parsing keeps this culture even after a later culture switch.
        /// </summary>
        private readonly IFormatProvider _provider = Formatter.CurrentCulture;

        public UserPreferencesSetupControl()
        {
            InitializeComponent();
            // Starts with the UI culture current at construction. PerformTranslation reloads it
            // through LoadData before anything else uses it.
            _cldrUnitParser = new CLDRUnitParser(Formatter.CurrentUICulture);
            // The three timer-rounding options are registered together, so they are handled as one
            // set of choices.
            _checkEditorToRadioButtonGroupMakerTimerRounding = new CheckEditorToRadioButtonGroupMaker(null);
            _checkEditorToRadioButtonGroupMakerTimerRounding.AddRange(new[] { _noRoundingRadioButton, _standardRoundingRadioButton, _roundUpRadioButton
            });

            // The two elapsed-time options, each timer or the accumulated total, form their own
            // set, separate from the rounding choice above.
            _checkEditorToRadioButtonGroupMakerRoundElapsedTime = new CheckEditorToRadioButtonGroupMaker(null);
            _checkEditorToRadioButtonGroupMakerRoundElapsedTime.AddRange(new[]
            {
                _roundEachTimerRadioButton, _roundAccumulatedTimerRadioButton
            });

            // Hours versus minutes entry. Which one is checked also picks the unit word that
            // UpdateHourMinuteLabel shows.
            _checkEditorToRadioButtonGroupMakerEntry = new CheckEditorToRadioButtonGroupMaker(null);
            _checkEditorToRadioButtonGroupMakerEntry.AddRange(new[]
            {
                _hoursRadioButton, _minutesRadioButton
            });

            // The billing rounding options get their own set, so they don't interact with the
            // timer rounding buttons, which have matching captions.
            _checkEditorToRadioButtonGroupMakerBillRounding = new CheckEditorToRadioButtonGroupMaker(null);
            _checkEditorToRadioButtonGroupMakerBillRounding.AddRange(new[]
            {
                _billingNoRoundingRadioButton, _billingStandardRoundingRadioButton, _billingRoundUpRadioButton
            });


            // The facade holds the preferences data. Its dirty state and its row and column errors
            // feed the dirty handler and the save-failure prompt below.
            _userPreferencesSetupFacade = new UserPreferencesSetupFacade();
            _userPreferencesSetupFacade.DataSetName = "UserPreferences";
            // The data uses the invariant culture, whatever culture the user has chosen.
            _userPreferencesSetupFacade.Locale = CultureInfo.InvariantCulture;

            // Dirty-state changes inside the facade are forwarded to the control through this
            // handler.
            _userPreferencesSetupFacade.IsDirtyChanged += UserPreferencesSetupFacade_IsDirtyChanged;

            // The filter-type lookup goes through CommonServiceManager, so it is skipped when
            // ZenlelixEnvironment.InVisualStudio is true. In that case FilterTypeKey stays unset.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _subFilterControl.FilterTypeKey = CommonServiceManager.ActiveFilterManager.ConvertFilterListNameToID("Schedule_Item");
            }
        }

        /// <summary>
        /// Formats the fields on the control based on the culture.
        /// Used for switch culture preference changes.
        /// </summary>
        public void PerformTranslation()
        {

            // Must run before UpdateHourMinuteLabel further down, which asks this parser for unit
            // patterns in the new UI culture.
            _cldrUnitParser.LoadData(Formatter.CurrentUICulture);

            // The client term is looked up once and reused for the WIP, child-client and
            // description captions in the billing section.
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            GlossaryTerm msgGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Client);

            // Runs on every translation pass, and also after a reset to defaults.
            LoadStartupWindows();

            _systemTabPage.Text = SetupStrings.UserPreferencesSetupControl_SystemTabTitleText;
            _startupWindowLabel.Text = SetupStrings.UserPreferencesSetupControl__FavoriteScreenLabelText;
            _lblClearOptPromptHistory.Text = SetupStrings.UserPreferencesSetupControl_ResetMessageLabelText;
            _btnClearOptionalPromptHistory.Text = SetupStrings.UserPreferencesSetupControl_ResetButtonText;

            //Time and Expense Entry
            _timeExpenseEntryTabPage.Text = SetupStrings.UserPreferencesSetupControl_TimeandExpenseEntryTabpageText;

            _fieldDefaultsHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_TESettingsandfieldHeaderLabeltext;

            _timerRoundingHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_TETimerHeaderLabelText;
            _noRoundingRadioButton.Text = SetupStrings.UserPreferencesSetupControl_TENoRoundingRadioButtonText;
            _standardRoundingRadioButton.Text = SetupStrings.UserPreferencesSetupControl_TEStandardRoundingRadioButtonText;
            _roundUpRadioButton.Text = SetupStrings.UserPreferencesSetupControl_TERoundupRadioButtonText;
            _incrementLabel.Text = SetupStrings.UserPreferencesSetupControl_TERoundingIncrementLabelText;
            _roundEachTimerRadioButton.Text = SetupStrings.UserPreferencesSetupControl_TERoundEachRadioButtonText;
            _roundAccumulatedTimerRadioButton.Text = SetupStrings.UserPreferencesSetupControl_TERoundAccumulatedRadioButtonText;

            _timerBehaviorHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_TETimerBehaviourHeaderLabelText;
            _allowSimultaneousTimersUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_TEAllowSimultaneousTimerCheckEditorText;
            // The setup string carries a placeholder that receives the plural project term. The
            // phone-call caption below works the same way.
            _startProjectTimerUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_TEStartProjectTimerCheckEditorText, glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural);
            _startPhoneTimerUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_TEStartPhoneCallsTimerCheckeditorText, glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneCall).Plural);

            _timeEntryHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_TEEntryHeaderLabelText;
            _hoursRadioButton.Text = SetupStrings.UserPreferencesSetupControl_TEHoursRadiobuttonText;
            _minutesRadioButton.Text = SetupStrings.UserPreferencesSetupControl_TEEnterMinutesRadioButtonText;
            _impliedDecimalUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_TEImpliedCheckeditorText;
            // Task and education captions take the singular glossary term instead, so a renamed
            // entity shows up in the caption text.
            _displayTaskSelectionUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_TEDisplayTaskCheckEditortext, glossaryTerms.GetGlossaryTerm(CustomTerm.Task).Singular);
            _displayCustomFieldsUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_TEDisplayCustomFieldsCheckEditorText;
            _displayEducationSelectionCheckEditor.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_TEDisplayEducationUltraCheckEditorText, glossaryTerms.GetGlossaryTerm(CustomTerm.Education).Singular);
            _autoFillUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_TEAutoFillCheckEditorText;

            _displaySettingsHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_TEDisplaySettingsHeaderLabelText;
            _displayBilledUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_TEBilledCheckEditorText;
            _displayHashUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_TEDisplayHashCheckEditorText;

            _timeEntryStartupTabLabel.Text = SetupStrings.UserPreferencesSetupControl_TEStartupTabLabelText;

            _autoCheckSpellingTEUltraCheckEditor.Text = SetupStrings.UserPreferences_AutoCheckSpellingCheckBoxText;

            // Only items whose data value is a known startup key are relabeled. Others keep their
            // current display text.
            UpdateTimeAndReceiptEntryStartupCombo(_timeEntryStartupTabUltraComboEditor);
            // Depends on the parser reloaded at the top of this method and on the current
            // hours/minutes choice.
            UpdateHourMinuteLabel();

            //Billing
            _billingTabPage.Text = SetupStrings.UserPreferencesSetupControl_BillingTabPageText;

            _settingsHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_SettingsHeaderLabelText;
            _defaultInvoiceDateLabel.Text = SetupStrings.UserPreferencesSetupControl_DefaultInvoiceDateLabelText;
            _defaultWipThroughLabel.Text = SetupStrings.UserPreferencesSetupControl_DefaultWIPthroughLabelText;
            _autoApplyOpenCredits.Text = SetupStrings.UserPreferencesSetupControl_AutoApplyOpenCredits;
            _promptToApplyCreditsInDetailBilling.Text = SetupStrings.UserPreferencesSetupControl_AutoDisplayOpenCredits;
            _impliedDecimalOnAmountsUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_ImpliedDecimalAmountsCheckEditorText;
            _markZeroInvoiceAsPrintedUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_MarkZeroInvoicesCheckEditorText;

            _selectionHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_SelectionHeaderLabelText;
            _billByLabel.Text = SetupStrings.UserPreferencesSetupControl_BillbyLabelText;
            _showWipUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_ShowWipUltaCheckEditorText, msgGlossaryTerm.Plural);
            _billingAutoSelectChildClientsUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_AutoSelectChildCheckEditorText, msgGlossaryTerm.Plural);

            _detailBillingHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_DetailBillingHeaderLabelText;
            _billingStartUpTabLabel.Text = SetupStrings.UserPreferencesSetupControl_StartUpTabLabelText;
            _billAtStandardHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_BillAtStandardHeaderLabelText;
            _billingNoRoundingRadioButton.Text = SetupStrings.UserPreferencesSetupControl_NoroundingRadioButtonText;
            _billingStandardRoundingRadioButton.Text = SetupStrings.UserPreferencesSetupControl_StandardRoundingRadioButtonText;
            _billingRoundUpRadioButton.Text = SetupStrings.UserPreferencesSetupControl_RoundUpRadioButtonText;
            _billingRoundingLabel.Text = SetupStrings.UserPreferencesSetupControl_RoundingLabelText;

            _descriptionsHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_DescriptionsHeaderLabelText;

            // The description check editors show the glossary term itself, with no SetupStrings
            // wrapper. Only comment and biller note use fixed strings.
            _showClientUltraCheckEditor.Text =  msgGlossaryTerm.Singular;
            _showEngagementUltraCheckEditor.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular;
            _showProjectUltraCheckEditor.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular;
            _showStaffUltraCheckEditor.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
            _showActivityUltraCheckEditor.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Activity).Singular;
            _showCommentUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_CommentCheckEditorText;
            _showBillerNoteUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_BillerNoteCheckEditortext;
            _autoCheckSpellingBillingUltraCheckEditor.Text = SetupStrings.UserPreferences_AutoCheckSpellingCheckBoxText;

            UpdateBillingDollarsLabel();

            //Receipt and Adjustment Entry
            _receiptEntryTabPage.Text = SetupStrings.UserPreferencesSetupControl_ReceiptAndAdjustmentEntryTabText;
            _receiptEntrySettingHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_ReceiptEntrySettingsHeaderLabelText;
            _receiptEntryEntryHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_ReceiptEntryHeaderLabelText;
            _receiptEntryAutoApplyToOldestUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_AutoApplyToCheckEditorText;
            _receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_AutoDisplayCheckEditorText;
            _receiptEntryDisplayLinksUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_DisplayLinksCheckEditorText;
            _receiptEntryDisplayCustomFieldsUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_AutoDisplayCustomFieldsCheckEditorText;
            _receiptEntryImpliedDecimalUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_ImplieddecimalCheckEditorText;
            _receiptEntryDisplayHeaderLabel.Text = SetupStrings.UserPreferencesSetupControl_DisplaysettingsHeaderLabelText;
            _receiptEntryDisplayHashTotalsUltraCheckEditor.Text = SetupStrings.UserPreferencesSetupControl_DisplayhashtotalsText;
            _receiptEntryStartupTabLabel.Text = SetupStrings.UserPreferencesSetupControl_StartUpTabLabelText;
            _autoCheckSpellingRAEUltraCheckEditor.Text = SetupStrings.UserPreferences_AutoCheckSpellingCheckBoxText;

            // The receipt entry combo uses the same Entry/Overview/Review keys as the time entry
            // combo, so the same helper relabels it.
            UpdateTimeAndReceiptEntryStartupCombo(_receiptEntryStartupTabUltraComboEditor);

            //Scheduling
            _schedulingTabPage.Text = SetupStrings.UserPreferencesSetupControl_SchedulingTabNameText;
            // The scheduling heading is filled with the plural item term.
            _topSchedulingLabel.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_topSchedulingLabelText, glossaryTerms.GetGlossaryTerm(CustomTerm.Item).Plural);

            _enableUrgentTabCheckBox.Text = SetupStrings.UserPreferencesSetupControl_EnableUrgentCheckboxText;

            _bottomLabel.Text = SetupStrings.UserPreferencesSetupControl_bottomLabelText;
            _priorityLabel.Text = SetupStrings.UserPreferencesSetupControl_PriorityLabelText;
            _highPriorityNotAssigned.Text = SetupStrings.UserPreferencesSetupControl_HighPriorityNotAssignedCheckEditorText;
            _highPriorityNotScheduled.Text = SetupStrings.UserPreferencesSetupControl_HighPrioritynotScheduledCheckeditorText;
            _targetDateLabel.Text = SetupStrings.UserPreferencesSetupControl_TargetDatesLabelText;
            _targetPastNotAssigned.Text = SetupStrings.UserPreferencesSetupControl_TargetpastNotAssignedCheckEditorText;
            _targetPastNotScheduled.Text = SetupStrings.UserPreferencesSetupControl_TargetPastNotScheduledCheckEditorText;
            _dueDateLabel.Text = SetupStrings.UserPreferencesSetupControl_DueDatesLabelText;
            _pastDueCheckBox.Text = SetupStrings.UserPreferencesSetupControl_ArePastDueCheckBoxText;

            _dueWithInNotAssignedCheckBox.Text = SetupStrings.UserPreferencesSetupControl_DuewithinAssignedCheckboxText;
            // label1 holds the text that follows the not-assigned due-within check box. label2
            // below does the same for the not-scheduled one.
            label1.Text = SetupStrings.UserPreferencesSetupControl_daysnotassignedlabeltext;

            _dueWithinNotScheduledCheckBox.Text = SetupStrings.UserPreferencesSetupControl_DueWithinScheduledCheckboxText;
            label2.Text = SetupStrings.UserPreferencesSetupControl_daysnotscheduledlabelText;

            _otherLabel.Text = SetupStrings.UserPreferencesSetupControl_OtherLabelText;
            _overscheduledCheckBox.Text = SetupStrings.UserPreferencesSetupControl_OverScheduledcheckboxText;
            _matchFilter1CheckBox.Text = SetupStrings.UserPreferencesSetupControl_MatchFiltercheckBoxText;
        }

        ///<inheritdoc cref="Control"/>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // A caller that proposes a size gets the base behaviour. Only an empty proposal uses
            // the calculation below.
            if (!proposedSize.IsEmpty)
            {
                return base.GetPreferredSize(proposedSize);
            }

            // Collects the preferred widths of the four table layout panels listed here.
            var widthOfTabpages = new[]
            {
                _tableLayoutPanelSystem.PreferredSize.Width,
                _tableLayoutPanelBilling.PreferredSize.Width,
                _tableLayoutPanelReceiptandAdjustment.PreferredSize.Width,
                _tableLayoutPanelScheduling.PreferredSize.Width
            };
            // The widest panel decides the width, so none of them is clipped. For example, widths
            // 600, 720, 680 and 650 give 720. Height is always MinimumSize.Height.
            var maxWidth = widthOfTabpages.Max();
            return new Size(maxWidth, this.MinimumSize.Height);
        }

        /// <summary>
        /// Static because it only touches the editor passed in, so both startup combos share it.
        /// </summary>
        private static void UpdateTimeAndReceiptEntryStartupCombo(UltraComboEditor editor)
        {

            foreach (ValueListItem item in editor.Items)
            {
                string text;
                // A null DataValue falls to the default branch. A non-string DataValue would make
                // the cast throw InvalidCastException.
                switch ((string)item.DataValue)
                {
                    case "Entry":
                        text = SetupStrings.UserPreferencesSetupControl_StartupDropdownListItem_Entry;
                        break;
                    case "Overview":
                        text = SetupStrings.UserPreferencesSetupControl_StartupDropdownListItem_Overview;
                        break;
                    case "Review":
                        text = SetupStrings.UserPreferencesSetupControl_StartupDropdownListItem_Review;
                        break;
                    default:
                        // continue skips the DisplayText assignment, so unrecognised items keep
                        // their text.
                        continue;
                }

                item.DisplayText = text;
            }
        }

        private void UpdateHourMinuteLabel()
        {
            decimal result;
            // If the increment text does not parse, the label keeps its previous text.
            if (Formatter.TryParseDecimalNumber(_incrementUltraTextEditor.Text, _provider, out result))
            {
                // The plural category of the parsed number picks the CLDR unit pattern, for
                // example "{0} minutes" for 15. Formatting it with an empty string and trimming
                // leaves only the unit word, so "{0} minutes" becomes "minutes".
                _hourMinuteLabel.Text = StringFormatter.Format(_cldrUnitParser.GetUnitPatternFormat(_hoursRadioButton.Checked ? "hour" : "minute", Pluralizer.GetCategory(result, Formatter.CurrentUICulture)), String.Empty).Trim();
            }
        }

        public void SetSelectedTab(string selectedTabName)
        {
            TabPage tabPageToSelect;

            // Any name not matched here, null included, selects the System tab.
            switch (selectedTabName)
            {
                case "TimeExpenseEntry":
                    tabPageToSelect = _timeExpenseEntryTabPage;
                    break;
                case "Billing":
                    tabPageToSelect = _billingTabPage;
                    break;
                case "ReceiptAdjustmentEntry":
                    tabPageToSelect = _receiptEntryTabPage;
                    break;
                case "Scheduling":
                    tabPageToSelect = _schedulingTabPage;
                    break;
                default:
                    tabPageToSelect = _systemTabPage;
                    break;
            }

            // A page that is not in the tab control's collection cannot be selected, so the first
            // page is shown instead.
            if (_userPreferencesTabControl.TabPages.Contains(tabPageToSelect))
            {
                _userPreferencesTabControl.SelectedTab = tabPageToSelect;
            }
            else
            {
                _userPreferencesTabControl.SelectedIndex = 0;
            }
        }

        public void PreferencesChanged(object sender, CheckListExplanationControlEventArgs e)
        {
            // ItemName is used as a column name on the current preferences row, and the event
            // value is written straight into it.
            CurrentUserPreferencesDataRowView[e.ItemName] = e.Value;
            // SetDirty(true) is called only when the control goes from clean to dirty. Later edits
            // just update the row.
            if (!IsDirty)
            {
                SetDirty(true);
            }
        }

        public void ResetToDefaults() 
        {
            // The prompt is owned by the containing form and titled with the product name. Staff
            // and WIP glossary terms fill its placeholders.
            DialogResult userResponse =
                MessageBox.Show(FindForm(),
                                StringFormatter.Format(SetupStrings.UserPreferencesSetupControl_ResetToDefaultsConfirmationPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.WIP).Singular),
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question);

            if (userResponse == DialogResult.Yes)
            {
                DataRowView presentUserPreferences = CurrentUserPreferencesDataRowView;

                // Nothing changes, even after Yes, if the control is read-only, StaffKey is not a
                // boxed int (null included), or there is no current row.
                if (!ReadOnly && StaffKey is int && presentUserPreferences != null)
                {
                    // The template is copied into the existing row first. The two loads that
                    // follow refill the controls and the startup list from that row.
                    UserPreferencesSetupFacade.CopyUserPreferenceTemplate(presentUserPreferences.Row);
                    
                    LoadPreferences();
                    LoadStartupWindows();
                }
            }
        }

        /// <summary>
        /// Typed as object so it can be unset. ResetToDefaults acts only when it holds an int.
        /// </summary>
        public object StaffKey
        {
            get { return _staffKey; }
            set { _staffKey = value; }
        }

        [DefaultValue(false), Category("Behavior")]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Setting the current value again does nothing, so OnReadOnlyChanged runs only on
                // a real change.
                if (value != _readOnly)
                {
                    _readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        protected override string OnGetSavePrompt()
        {
            // Used as the confirmation text when unsaved changes may be saved.
            return SetupStrings.UserPreferencesSetupControl_DoYouWantToSavePrompt;
        }

        /// <summary>
        /// Both facade calls must return a string, empty when there is no error, because Length is
        /// read directly.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            // A row error takes precedence over a column error. If neither exists, the base
            // class's failure prompt is returned.
            string message = _userPreferencesSetupFacade.GetRowError();
            if (message.Length <= 0)
            {
                message = _userPreferencesSetupFacade.GetColumnError();
                if (message.Length <= 0)
                {
                    message = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }
            return message;
        }
    }
}
