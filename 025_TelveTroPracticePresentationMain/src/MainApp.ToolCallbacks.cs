/*
 * Supplies the main window's menu and toolbar items with their display text, their availability
 * rules and their click actions. Text comes from two places: static MainStrings properties, or
 * BrandManager lookups by literal key with the current UI culture read on every call. Actions take
 * the MainApp they act on and do one of three things: ask its private screen container to link to
 * a screen type, show a modal dialog owned by the main window, or run a portal operation behind a
 * progress dialog. Availability checks combine ToolAvailability rules, license flags, an app
 * config flag and whether Outlook is installed. The class holds no fields, so all state it touches
 * belongs to the MainApp passed in or to static services.
 */
namespace TelveTro.Practice.Presentation.Main
{
    public sealed partial class MainApp : TelveTro.Common.Shell.MainForm, TelveTro.Practice.Controls.IToolBarsProvider
    {
        private partial class Tools : TelveTro.Practice.Controls.ToolBarBuilder<MainApp>
        {
            internal sealed partial class ToolCallbacks
            {
                /// <summary>
                /// Builds the About caption by passing the MainApp_HelpAboutMenu template to
                /// StringFormatter with a one-element array holding the brand product name for the
                /// current UI culture. Only argument index zero exists, so a template that refers
                /// to any other index depends on how StringFormatter handles a missing argument.
                /// The product name is looked up again on every call rather than cached.
                /// </summary>
                internal string GetHelpAboutText()
                {
                    return TelveTro.Common.StringFormatter.Format(TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpAboutMenu, new string[]
                    {
                        TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture)
                    });
                }

                /// <summary>
                /// Brand-dependent captions like this one use a literal key with BrandManager
                /// instead of a MainStrings property. The key text has to match the brand string
                /// table exactly, and renaming an entry there means editing the literal here too.
                /// </summary>
                internal string GetHelpAdditionalResourcesText()
                {
                    return TelveTro.Common.BrandManager.GetString("HelpAdditionalResourcesMenu", TelveTro.Common.Formatter.CurrentUICulture);
                }

                /// <summary>
                /// Fixed captions such as this one come straight from a MainStrings property. The
                /// culture is not passed explicitly here, unlike the BrandManager lookups.
                /// </summary>
                internal string GetHelpAdobeReaderText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpAdobeReaderMenu;
                }

                internal string GetHelpProductSupportText()
                {
                    return TelveTro.Common.BrandManager.GetString("Product_Support", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpBulletinsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpBulletinsMenu;
                }

                /// <summary>
                /// Only supplies caption text; nothing in this class acts when the item is clicked.
                /// </summary>
                internal string GetHelpEmailLogFilesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpEmailLogFilesMenu;
                }

                internal string GetHelpEnableDefaultTermsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpEnableDefaultTermsMenu;
                }

                internal string GetHelpFormsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpFormsCSMenu;
                }

                /// <summary>
                /// Looked up by the literal key "Home_Page". Its spelling differs from keys like
                /// "HelpKB" and "HelpOnTheWebMenu", so each key must be copied exactly and not
                /// derived from the method name.
                /// </summary>
                internal string GetHelpHomePageText()
                {
                    return TelveTro.Common.BrandManager.GetString("Home_Page", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpKnowledgeBaseText()
                {
                    return TelveTro.Common.BrandManager.GetString("HelpKB", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpOnTheWebText()
                {
                    return TelveTro.Common.BrandManager.GetString("HelpOnTheWebMenu", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpProductNewsText()
                {
                    return TelveTro.Common.BrandManager.GetString("HelpProductNews", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpSearchMenuText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpSearchMenu;
                }

                /// <summary>
                /// The search item has separate menu text (GetHelpSearchMenuText) and button text,
                /// drawn from two different MainStrings properties.
                /// </summary>
                internal string GetHelpSearchButtonText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpSearchButton;
                }

                internal string GetHelpSendFeedbackText()
                {
                    return TelveTro.Common.BrandManager.GetString("HelpSendFeedback", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpSoftwareUpdatesText()
                {
                    return TelveTro.Common.BrandManager.GetString("HelpSoftwareUpdates", TelveTro.Common.Formatter.CurrentUICulture);
                }

                /// <summary>
                /// Brand key lookup; the culture argument is Formatter.CurrentUICulture at call
                /// time, so a culture change shows up on the next call.
                /// </summary>
                internal string GetHelpSubmitTicketText()
                {
                    return TelveTro.Common.BrandManager.GetString("HelpSubmitTicket", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpGeneralSupportText()
                {
                    return TelveTro.Common.BrandManager.GetString("General_Support", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetHelpTopicsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_HelpTopicsMenu;
                }

                /// <summary>
                /// Text for the notify icon, which has its own MainStrings entry apart from the
                /// menu captions.
                /// </summary>
                internal string GetNotifyIconText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_NotifyIcon;
                }

                /// <summary>
                /// Setup-menu captions start here. Sub-items use MainStrings names that include the
                /// parent group, e.g. SetupClientRetention... or SetupSystemConfiguration..., while
                /// the method names drop that part.
                /// </summary>
                internal string GetSetupMenuText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupMenu;
                }

                /// <summary>
                /// Opens the CPE accountancies setup screen by calling DoLink on MainApp's private
                /// _screenContainerPanel with the screen's Type and a new SetupLinkInfo. The nested
                /// class can read that private field. Each call builds a new link info, so no
                /// navigation state is shared between clicks.
                /// </summary>
                internal void OpenEducationAccountancySetup(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Setup.EducationAccountancySetupScreen), new TelveTro.Practice.Presentation.Setup.SetupLinkInfo());
                }

                internal string GetSetupCpeAccountanciesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupCPEAccountanciesMenu;
                }

                /// <summary>
                /// Same pattern as the accountancy setup, with the sponsor setup screen type and
                /// its own new SetupLinkInfo.
                /// </summary>
                internal void OpenEducationSponsorSetup(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Setup.EducationSponsorSetupScreen), new TelveTro.Practice.Presentation.Setup.SetupLinkInfo());
                }

                internal string GetSetupCpeSponsorsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupCPESponsorsMenu;
                }

                /// <summary>
                /// The client retention captions (lost reasons, lost to, referral sources, won
                /// reasons) use MainStrings properties with the ClientRetention group in their
                /// names.
                /// </summary>
                internal string GetSetupLostReasonsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupClientRetentionLostReasonsMenu;
                }

                internal string GetSetupLostToText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupClientRetentionLostToMenu;
                }

                internal string GetSetupReferralSourcesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupClientRetentionReferralSourcesMenu;
                }

                internal string GetSetupWonReasonsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupClientRetentionWonReasonsMenu;
                }

                internal string GetSetupCustomFieldsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupCustomFieldsMenu;
                }

                internal string GetSetupCustomFormatsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupCustomFormatsMenu;
                }

                internal string GetSetupCustomPortletsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupCustomPortletsMenu;
                }

                internal string GetSetupDigitaIntegrationText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupDigitaIntegrationMenu;
                }

                internal string GetSetupGroupingsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupGroupingsMenu;
                }

                /// <summary>
                /// Calendar categories text comes from the Groupings family of MainStrings names.
                /// </summary>
                internal string GetSetupCalendarCategoriesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupGroupingsCalendarCategoriesMenu;
                }

                internal string GetSetupInvoiceCustomFieldsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupInvoiceCustomFieldsMenu;
                }

                /// <summary>
                /// Returns the SetupRatesTaxRates string; the Rates group in the resource name has
                /// no matching Rates method here.
                /// </summary>
                internal string GetSetupTaxRatesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupRatesTaxRatesMenu;
                }

                internal string GetSetupReceiptAdjustmentCustomFieldsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupReceiptAdjustmentCustomFieldsMenu;
                }

                internal string GetSetupRecurringBillDescriptionsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupRecurringBillDescriptionsMenu;
                }

                internal string GetSetupSecurityGroupsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSecurityGroupsMenu;
                }

                internal string GetSetupStandardTextText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupStandardTextMenu;
                }

                internal string GetSetupSystemConfigurationText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSystemConfigurationMenu;
                }

                internal string GetSetupFileLocationsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSystemConfigurationFileLocationsMenu;
                }

                /// <summary>
                /// The GoFileRoom caption is brand-dependent and fetched by key, while its
                /// index-mapping child at the next method comes from MainStrings.
                /// </summary>
                internal string GetSetupGoFileRoomText()
                {
                    return TelveTro.Common.BrandManager.GetString("GoFileRoom", TelveTro.Common.Formatter.CurrentUICulture);
                }

                internal string GetSetupGoFileRoomIndexMappingText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSystemConfigurationGoFileRoomIndexMappingMenu;
                }

                internal string GetSetupOutlookText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSystemConfigurationOutlookMenu;
                }

                internal string GetSetupOutlookPublicFolderText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSystemConfigurationOutlookPublicFolderMenu;
                }

                internal string GetSetupRemoteTimeEntryText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSystemConfigurationRemoteTimeEntryMenu;
                }

                /// <summary>
                /// System configuration sub-items (file locations, Outlook, public folder, remote
                /// time entry, scheduled backup) share the SetupSystemConfiguration prefix in
                /// MainStrings.
                /// </summary>
                internal string GetSetupScheduledBackupText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupSystemConfigurationScheduledBackupMenu;
                }

                internal string GetSetupTaxesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupTaxesMenu;
                }

                internal string GetSetupTaxAreasText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupTaxesTaxAreasMenu;
                }

                internal string GetSetupTaxAuthoritiesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupTaxesTaxAuthoritiesMenu;
                }

                internal string GetSetupTemplatesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupTemplatesMenu;
                }

                /// <summary>
                /// CPE regulatory boards text sits under the Templates group in its MainStrings
                /// name.
                /// </summary>
                internal string GetSetupCpeRegulatoryBoardsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupTemplatesCPERegulatoryBoardsMenu;
                }

                internal string GetSetupTimeExpenseCustomFieldsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupTimeExpenseCustomFieldsMenu;
                }

                internal string GetSetupTrackingDescriptionsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupTrackingDescriptionsMenu;
                }

                /// <summary>
                /// Passes the click straight to MainApp.SetupUserPreferences, so how preferences
                /// are shown and applied is decided there.
                /// </summary>
                internal void OpenUserPreferences(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp.SetupUserPreferences();
                }

                internal string GetSetupUserPreferencesText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_SetupUserPreferencesMenu;
                }

                /// <summary>
                /// Returns string.Empty, not null, for items that must show no caption, so code
                /// reading the caption always gets a string it can use.
                /// </summary>
                internal string GetEmptyCaption()
                {
                    return string.Empty;
                }

                /// <summary>
                /// Tooltip counterpart of GetEmptyCaption; also string.Empty, not null.
                /// </summary>
                internal string GetEmptyToolTip()
                {
                    return string.Empty;
                }

                /// <summary>
                /// Caption for the timers button; the toolbox button captions follow.
                /// </summary>
                internal string GetTimersText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_TimersButton;
                }

                internal string GetToolboxChartText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxChartButton;
                }

                internal string GetToolboxLabelText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxLabelButton;
                }

                internal string GetToolboxLineText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxLineButton;
                }

                internal string GetToolboxPictureText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxPictureButton;
                }

                /// <summary>
                /// The pointer is listed with the other toolbox buttons and has its own caption
                /// entry.
                /// </summary>
                internal string GetToolboxPointerText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxPointerButton;
                }

                internal string GetToolboxRichTextBoxText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxRichTextBoxButton;
                }

                internal string GetToolboxShapeText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxShapeButton;
                }

                internal string GetToolboxTextBoxText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolboxTextBoxButton;
                }

                /// <summary>
                /// Tools-menu captions and actions start here; some items also have an availability
                /// check below.
                /// </summary>
                internal string GetToolsMenuText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsMenu;
                }

                internal string GetToolsCheckAllDatabaseConstraintsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsCheckAllDatabaseConstraintsMenu;
                }

                /// <summary>
                /// Returns true only when ToolAvailability.Administrator allows the privileges and
                /// license and PracticeAppConfigFile.CheckDatabaseAllowed is set. &amp;&amp;
                /// short-circuits, so the config flag is read only after the administrator check
                /// passes. Example: administrator true and flag false gives false; administrator
                /// false gives false without reading the flag.
                /// </summary>
                internal bool IsCheckDatabaseAvailable(TelveTro.Common.Security.PrivilegesBase privileges, TelveTro.PracticeSchema.License.PracticeLicenseData license)
                {
                    return TelveTro.Practice.Presentation.Main.ToolAvailability.Administrator(privileges, license) && TelveTro.PracticeSchema.PracticeAppConfigFile.CheckDatabaseAllowed;
                }

                internal string GetToolsCheckDatabaseText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsCheckDatabaseMenu;
                }

                /// <summary>
                /// Runs the portal event download through PerformOperationWithProgressDialog,
                /// passing the current data service and the main window. The anonymous method's
                /// parameter type, EventDownloadPortalOperation, tells the helper which operation
                /// to create, and the body only starts DownloadEventsAsync. The progress display
                /// and the handling of its completion are left to the helper.
                /// </summary>
                internal void DownloadPortalEvents(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    TelveTro.Practice.Integration.Portal.PortalOperationBase.PerformOperationWithProgressDialog(TelveTro.PracticeSchema.ServiceManager.CurrentDataService, mainapp, delegate (TelveTro.Practice.Integration.Portal.EventDownloadPortalOperation operation)
                    {
                        operation.DownloadEventsAsync();
                    });
                }

                internal string GetToolsDownloadPortalEventsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsDownloadPortalEventsMenu;
                }

                /// <summary>
                /// File cabinet caption uses brand key "FileCabinet_CS" and the current UI culture.
                /// </summary>
                internal string GetFileCabinetText()
                {
                    return TelveTro.Common.BrandManager.GetString("FileCabinet_CS", TelveTro.Common.Formatter.CurrentUICulture);
                }

                /// <summary>
                /// Shows the lock/unlock form modally with the main window as owner, so the call
                /// returns only after the form closes. The using block then disposes the form.
                /// Nothing is read back from the form and the dialog result is not checked.
                /// </summary>
                internal void ShowLockDatabaseForm(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    using (TelveTro.Practice.Presentation.Main.ToolActions.LockDatabaseForm lockDatabaseForm = new TelveTro.Practice.Presentation.Main.ToolActions.LockDatabaseForm())
                    {
                        lockDatabaseForm.ShowDialog(mainapp);
                    }
                }

                internal string GetToolsLockUnlockDatabaseText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsLockUnlockDatabaseMenu;
                }

                internal string GetToolsRecalculateDashboardAmountsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsRecalculateDashboardAmountsMenu;
                }

                internal string GetToolsRecordCountText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsRecordCountMenu;
                }

                /// <summary>
                /// Shows the training date override dialog modally. When it closes, calls
                /// SetTrainingDateOverrideCheckedState so the main window's checked state matches
                /// whatever the dialog changed. That call has to come after ShowDialog returns, and
                /// it runs whatever the dialog result, so a cancelled dialog also resyncs the
                /// state. The form is disposed once both steps are done.
                /// </summary>
                internal void ShowTrainingDateOverrideForm(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    using (TelveTro.Practice.Presentation.Main.TrainingDateOverrideForm trainingDateOverrideForm = new TelveTro.Practice.Presentation.Main.TrainingDateOverrideForm())
                    {
                        trainingDateOverrideForm.ShowDialog(mainapp);
                        mainapp.SetTrainingDateOverrideCheckedState();
                    }
                }

                internal string GetToolsSetTrainingDateOverrideText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsSetTrainingDateOverrideMenu;
                }

                /// <summary>
                /// Data warnings dialog: modal, owned by the main window, disposed when closed; its
                /// result is ignored.
                /// </summary>
                internal void ShowDataWarningsForm(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    using (TelveTro.Practice.Presentation.Main.DataWarningsForm dataWarningsForm = new TelveTro.Practice.Presentation.Main.DataWarningsForm())
                    {
                        dataWarningsForm.ShowDialog(mainapp);
                    }
                }

                internal string GetToolsShowDataWarningsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsShowDataWarningsMenu;
                }

                /// <summary>
                /// Same progress-dialog pattern as the event download. The parameter type here
                /// selects PortalUserPortalOperation, and the body calls UpdateAsync with the
                /// literal argument false.
                /// </summary>
                internal void UpdatePortalUsers(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    TelveTro.Practice.Integration.Portal.PortalOperationBase.PerformOperationWithProgressDialog(TelveTro.PracticeSchema.ServiceManager.CurrentDataService, mainapp, delegate (TelveTro.Practice.Integration.Portal.PortalUserPortalOperation operation)
                    {
                        operation.UpdateAsync(false);
                    });
                }

                internal string GetToolsUpdatePortalUsersText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsUpdatePortalUsersMenu;
                }

                /// <summary>
                /// Available only when both ToolAvailability.Administrator and
                /// ToolAvailability.NotVirtualOffice return true for the same privileges and
                /// license. If the first returns false, the second is not evaluated.
                /// </summary>
                internal bool IsUpdateStatisticsAvailable(TelveTro.Common.Security.PrivilegesBase privileges, TelveTro.PracticeSchema.License.PracticeLicenseData license)
                {
                    return TelveTro.Practice.Presentation.Main.ToolAvailability.Administrator(privileges, license) && TelveTro.Practice.Presentation.Main.ToolAvailability.NotVirtualOffice(privileges, license);
                }

                internal string GetToolsUpdateStatisticsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ToolsUpdateStatisticsMenu;
                }

                /// <summary>
                /// View-menu captions and screen-opening actions start here.
                /// </summary>
                internal string GetViewMenuText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewMenu;
                }

                /// <summary>
                /// Opens the client calendar screen with a new CalendarViewLinkInfo. Firm and staff
                /// calendars use the same kind of link info.
                /// </summary>
                internal void OpenClientCalendar(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.View.CalendarView.ClientCalendarScreen), new TelveTro.Practice.Presentation.View.CalendarView.CalendarViewLinkInfo());
                }

                /// <summary>
                /// True if Outlook is installed, or the license enables project management, or it
                /// enables staff management. Example: no Outlook but project management on gives
                /// true; all three off gives false. Because || short-circuits, license is not
                /// touched when Outlook is installed. The privileges argument is not read.
                /// </summary>
                internal bool IsClientCalendarAvailable(TelveTro.Common.Security.PrivilegesBase privileges, TelveTro.PracticeSchema.License.PracticeLicenseData license)
                {
                    return TelveTro.Common.Office.Outlook.OutlookManager.IsOutlookInstalled || license.IsProjectManagementEnabled || license.IsStaffManagementEnabled;
                }

                internal void OpenFirmCalendar(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.View.CalendarView.FirmCalendarScreen), new TelveTro.Practice.Presentation.View.CalendarView.CalendarViewLinkInfo());
                }

                /// <summary>
                /// Dashboards pass null as the link info, unlike the calendar screens, so DoLink
                /// gets no link data for this screen.
                /// </summary>
                internal void OpenFirmDashboard(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.View.FirmDashboardScreen), null);
                }

                internal string GetViewGoToText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToMenu;
                }

                internal string GetViewGoToBackText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToBackMenu;
                }

                /// <summary>
                /// Back text, caption and tooltip all return MainApp_ViewGoToBackMenu. Each slot
                /// has its own method, so changing one changes only that slot.
                /// </summary>
                internal string GetViewGoToBackCaption()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToBackMenu;
                }

                internal string GetViewGoToBackToolTip()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToBackMenu;
                }

                internal string GetViewGoToFavoriteScreenText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToFavoriteScreenMenu;
                }

                internal string GetViewGoToForwardText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToForwardMenu;
                }

                /// <summary>
                /// Forward caption and tooltip match the forward menu text, as with Back.
                /// </summary>
                internal string GetViewGoToForwardCaption()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToForwardMenu;
                }

                internal string GetViewGoToForwardToolTip()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToForwardMenu;
                }

                internal string GetViewGoToRefreshText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewGoToRefreshMenu;
                }

                internal string GetViewHelpDashboardText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewHelpDashboardMenu;
                }

                internal void OpenHomeDashboard(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.View.HomeDashboardScreen), null);
                }

                internal string GetViewHomeDashboardText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewHomeDashboardMenu;
                }

                /// <summary>
                /// This property is named MainMenu_ViewListPaneMenu, unlike the MainApp_ prefix
                /// used by its four position siblings below.
                /// </summary>
                internal string GetViewListPaneText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainMenu_ViewListPaneMenu;
                }

                internal string GetViewListPaneBottomText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewListPaneBottomMenu;
                }

                internal string GetViewListPaneLeftText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewListPaneLeftMenu;
                }

                internal string GetViewListPaneRightText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewListPaneRightMenu;
                }

                internal string GetViewListPaneTopText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewListPaneTopMenu;
                }

                internal string GetViewNavigatorText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewNavigatorMenu;
                }

                /// <summary>
                /// The Outlook view captions only supply text; no method here opens an Outlook
                /// view.
                /// </summary>
                internal string GetViewOutlookText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewOutlookMenu;
                }

                internal string GetViewOutlookCalendarText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewOutlookCalendarMenu;
                }

                internal string GetViewOutlookContactsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewOutlookContactsMenu;
                }

                internal string GetViewOutlookMailText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewOutlookMailMenu;
                }

                internal string GetViewOutlookTasksText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewOutlookTasksMenu;
                }

                /// <summary>
                /// Same rule as IsClientCalendarAvailable: Outlook installed, or project
                /// management, or staff management licensed. The expression is repeated, not
                /// shared, so a change to one does not change the other.
                /// </summary>
                internal bool IsStaffCalendarAvailable(TelveTro.Common.Security.PrivilegesBase privileges, TelveTro.PracticeSchema.License.PracticeLicenseData license)
                {
                    return TelveTro.Common.Office.Outlook.OutlookManager.IsOutlookInstalled || license.IsProjectManagementEnabled || license.IsStaffManagementEnabled;
                }

                /// <summary>
                /// Opens the staff calendar with its own new CalendarViewLinkInfo, the same way as
                /// the client and firm calendars.
                /// </summary>
                internal void OpenStaffCalendar(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.View.CalendarView.StaffCalendarScreen), new TelveTro.Practice.Presentation.View.CalendarView.CalendarViewLinkInfo());
                }

                /// <summary>
                /// Staff dashboard gets null link info, like the firm and home dashboards.
                /// </summary>
                internal void OpenStaffDashboard(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.View.StaffDashboardScreen), null);
                }

                /// <summary>
                /// The in/out board screen type is in the Infolets namespace but is opened through
                /// the same container DoLink, with null link info.
                /// </summary>
                internal void OpenStaffInOutBoard(TelveTro.Practice.Presentation.Main.MainApp mainapp)
                {
                    mainapp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Infolets.StaffInOutBoardScreen), null);
                }

                /// <summary>
                /// To-do lists caption from MainStrings; this class has no method that opens the
                /// to-do lists.
                /// </summary>
                internal string GetViewToDoListsText()
                {
                    return TelveTro.Practice.Presentation.Main.MainStrings.MainApp_ViewToDoListsMenu;
                }
            }
        }
    }
}
