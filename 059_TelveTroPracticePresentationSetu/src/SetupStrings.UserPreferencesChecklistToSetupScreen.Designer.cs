#pragma warning disable 1591

namespace TelveTro.Practice.Presentation.Setup {
    public partial class SetupStrings {
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_EnterAsTabExplanation {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_EnterAsTabExplanation", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_KeepNotificationsOpen {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_KeepNotificationsOpen", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_KeepNotificationsOpenExplanation {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_KeepNotificationsOpenExplanation", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_ToastStyleNotifications {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_ToastStyleNotifications", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_ToastStyleNotificationsExplanation {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_ToastStyleNotificationsExplanation", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemTabTitleText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemTabTitleText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TargetDatesLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TargetDatesLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TargetpastNotAssignedCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TargetpastNotAssignedCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TargetPastNotScheduledCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TargetPastNotScheduledCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEAllowSimultaneousTimerCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEAllowSimultaneousTimerCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEAutoFillCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEAutoFillCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEBilledCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEBilledCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEDisplayCustomFieldsCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEDisplayCustomFieldsCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEDisplayEducationUltraCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEDisplayEducationUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEDisplayHashCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEDisplayHashCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEDisplaySettingsHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEDisplaySettingsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEDisplayTaskCheckEditortext {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEDisplayTaskCheckEditortext", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEEnterMinutesRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEEnterMinutesRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEEntryHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEEntryHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEHoursRadiobuttonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEHoursRadiobuttonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEImpliedCheckeditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEImpliedCheckeditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TENoRoundingRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TENoRoundingRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TERoundAccumulatedRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TERoundAccumulatedRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TERoundEachRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TERoundEachRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TERoundingIncrementLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TERoundingIncrementLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TERoundupRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TERoundupRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TESettingsandfieldHeaderLabeltext {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TESettingsandfieldHeaderLabeltext", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEStandardRoundingRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEStandardRoundingRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEStartPhoneCallsTimerCheckeditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEStartPhoneCallsTimerCheckeditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEStartProjectTimerCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEStartProjectTimerCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TEStartupTabLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TEStartupTabLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TETimerBehaviourHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TETimerBehaviourHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TETimerHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TETimerHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_TimeandExpenseEntryTabpageText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_TimeandExpenseEntryTabpageText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_topSchedulingLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_topSchedulingLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupForm_FormTitleText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupForm_FormTitleText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupScreen_ResetLinkLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupScreen_ResetLinkLabelText", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
