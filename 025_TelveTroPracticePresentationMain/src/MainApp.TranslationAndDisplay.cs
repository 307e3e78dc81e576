/*
 * Keeps the main window's visible text, colors, icons and navigation state in line with the
 * current UI culture, glossary terms, user preferences and login session. PerformTranslation
 * clears every navigator caption, refills the firm, staff and client groups, and then retitles
 * toolbars, registered buttons, menu tools and the current screen; it runs again whenever glossary
 * terms change. Preference changes are pushed into shared static grid and calendar defaults, and
 * each open screen that handles preferences is notified. The navigator pin and size handlers save
 * into the current staff's navigator settings, but not while _inChangeNavigatorSettings is set.
 * Helper methods refresh the Go To menu, the history buttons and the status bar login panel.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Settings;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Shell;
using TelveTro.Practice.Billing;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Images;
using TelveTro.Practice.Infolets;
using TelveTro.Practice.Presentation.AssessServiceCharges;
using TelveTro.Practice.Presentation.ClientManagement;
using TelveTro.Practice.Presentation.Help;
using TelveTro.Practice.Presentation.ReceiptEntry;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace TelveTro.Practice.Presentation.Main
{
  public sealed partial class MainApp : MainForm, IToolBarsProvider
  {
    /// <summary>
    /// Builds every user-visible caption from Formatter.CurrentUICulture and the glossary, so that
    /// a language change or renamed terms reach the title, notify icon, status bar, navigator,
    /// toolbars and the open screen. The group and item keys used below must match the keys defined
    /// on the explorer bar and the toolbars manager.
    /// </summary>
    private void PerformTranslation()
    {
      InstanceManagers.ApplicationShellSetupBase.ApplicationTitle = BrandManager.GetProductName(Formatter.CurrentUICulture);
      _notifyIcon.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
      _helpStatusPanel.Text = MainStrings.MainApp_HelpStatusBar;
      // Only panels that are already shown are refreshed. UpdateCurrentLogin can hide the login
      // panel itself, and once it is hidden it is not re-evaluated here.
      if (_currentLoginPanel.Visible) UpdateCurrentLogin();
      if (_currentPeriodPanel.Visible) UpdateCurrentPeriod();
      var culture = Formatter.CurrentUICulture;
      var glossary = GlossaryTerms.Instance;

      // Glossary terms carry the firm's chosen singular and plural words. They are fetched once
      // here and reused for group headers, item captions and formatted screen titles.
      var gtFirm = glossary.GetGlossaryTerm(CustomTerm.Firm);
      var gtStaff = glossary.GetGlossaryTerm(CustomTerm.Staff);
      var gtClient = glossary.GetGlossaryTerm(CustomTerm.Client);

      var gtOffice = glossary.GetGlossaryTerm(CustomTerm.Office);
      var gtServiceCharge = glossary.GetGlossaryTerm(CustomTerm.ServiceCharge);
      var gtActivity = glossary.GetGlossaryTerm(CustomTerm.Activity);
      var gtSkillLevel = glossary.GetGlossaryTerm(CustomTerm.SkillLevel);
      var gtProject = glossary.GetGlossaryTerm(CustomTerm.Project);

      // clear pre-existing texts
      foreach (UltraExplorerBarGroup group in _navigatorUltraExplorerBar.Groups)
      {
        // Blanking everything first means that a group or item not assigned below ends up empty
        // instead of keeping a caption in the previous language.
        group.Text = string.Empty;
        foreach (var item in group.Items)
          item.Text = string.Empty;
      }

      #region firms

      var groupFirms = _navigatorUltraExplorerBar.Groups["FirmGroup"];
      // The firm and staff group headers use the singular term, while the clients group header
      // further down uses the plural.
      groupFirms.Text = gtFirm.Singular;
      groupFirms.Items["Actions"].Text = MainStrings.MainApp_NavigationBarActionsItem;
      groupFirms.Items["ViewFirmDD"].Text = MainStrings.MainApp_NavigationBarDashboardItem;
      groupFirms.Items["FilePrintReports"].Text = ReportStrings.ReportScreen_PrintReports;
      groupFirms.Items["FilePrintLabelsLetters"].Text = ReportStrings.ReportScreen_PrintLabelsAndLetters;
      groupFirms.Items["ActionsChangePeriods"].Text = PresentationStrings.ChangePeriodForm_ChangePeriodsTitle;
      groupFirms.Items["ActionsVatPeriods"].Text = MainStrings.MainApp_ActionsSetupDigitaVATPeriods;
      groupFirms.Items["Setup"].Text = MainStrings.MainApp_NavigationBarSetupItem;
      groupFirms.Items["SetupFirm"].Text = gtFirm.Singular;
      groupFirms.Items["SetupOffices"].Text = gtOffice.Plural;
      groupFirms.Items["SetupOfficeCustomFields"].Text = CustomFieldSetupControl.GetTitle("Office", null);
      groupFirms.Items["SetupGroupingsStaffDepartments"].Text = glossary.GetGlossaryTerm(CustomTerm.Department).Plural;
      groupFirms.Items["SetupBankAccounts"].Text = glossary.GetGlossaryTerm(CustomTerm.BankAccount).Plural;
      groupFirms.Items["SetupSecurityGroups"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Security_Group");
      groupFirms.Items["SetupActivities"].Text = gtActivity.Plural;
      groupFirms.Items["SetupGroupingsActivitiesCategories"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Activity_Category");
      groupFirms.Items["SetupActivityCustomFields"].Text = CustomFieldSetupControl.GetTitle("Activity", null);
      groupFirms.Items["SetupGroupingsContactsCategories"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Contact_Category");
      groupFirms.Items["SetupStandardText"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Standard_Text");
      groupFirms.Items["SetupCustomFormats"].Text = DesignStrings.CustomFormatScreen_CustomFormats;
      groupFirms.Items["SetupCPESponsors"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Education_Sponsor");
      // Interactions
      groupFirms.Items["SetupNoteCustomFields"].Text = CustomFieldSetupControl.GetTitle("Interaction", "<" + CustomTerm.Note + ">");
      // Interaction custom-field categories are the CustomTerm enum name wrapped in angle
      // brackets. Concatenating an enum calls its ToString, so CustomTerm.PhoneCall yields
      // "<PhoneCall>".
      groupFirms.Items["SetupPhoneCallCustomFields"].Text = CustomFieldSetupControl.GetTitle("Interaction", "<" + CustomTerm.PhoneCall + ">");
      groupFirms.Items["SetupPhoneMessageCustomFields"].Text = CustomFieldSetupControl.GetTitle("Interaction", "<" + CustomTerm.PhoneMessage + ">");
      // Scheduled Items
      groupFirms.Items["SetupScheduledPhoneCallCustomFields"].Text = CustomFieldSetupControl.GetTitle("Schedule_Item", ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.ScheduledPhoneCall));
      // All scheduled item kinds share the "Schedule_Item" entity. They are told apart only by the
      // category string that ScheduleItemCustomFields returns for each ScheduleItemType.
      groupFirms.Items["SetupScheduleBenefitCustomFields"].Text = CustomFieldSetupControl.GetTitle("Schedule_Item", ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.Benefit));
      groupFirms.Items["SetupMeetingCustomFields"].Text = CustomFieldSetupControl.GetTitle("Schedule_Item", ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.Meeting));
      groupFirms.Items["SetupToDoCustomFields"].Text = CustomFieldSetupControl.GetTitle("Schedule_Item", ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.ToDo));
      groupFirms.Items["SetupEducationCourseCustomFields"].Text = CustomFieldSetupControl.GetTitle("Schedule_Item", ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.EducationCourse));
      // contact
      groupFirms.Items["SetupContactCustomFields"].Text = CustomFieldSetupControl.GetTitle("Contact", null);
      // The calendar category caption uses the same culture-based plural lookup as the other
      // grouping items in this group.
      groupFirms.Items["SetupGroupingsCalendarCategories"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Calendar_Category");
      #endregion

      #region staff

      var groupStaff = _navigatorUltraExplorerBar.Groups["StaffGroup"];
      // Staff captions below mix fixed resource strings with the glossary staff word, so a renamed
      // staff term changes the header and the screen titles but not the Outlook items.
      groupStaff.Text = gtStaff.Singular;
      groupStaff.Items["Actions"].Text = MainStrings.MainApp_NavigationBarActionsItem;
      groupStaff.Items["ViewStaffDD"].Text = MainStrings.MainApp_NavigationBarDashboardItem;
      groupStaff.Items["ActionsTimeExpenseEntry"].Text = TimeAndExpenseEntryStrings.TimeAndExpenseEntryScreen_Title;
      // StringFormatter.Format places the glossary word into the resource template. If the staff
      // term is renamed, the calendar, in/out board and manage screens all show the new word.
      groupStaff.Items["ViewStaffCalendar"].Text = StringFormatter.Format(Strings.StaffCalendarScreen_Title, gtStaff.Singular);
      groupStaff.Items["ViewStaffInOutBoard"].Text = StringFormatter.Format(PortletStrings.StaffInOutBoardScreen_ScreenTitle, gtStaff.Singular);
      groupStaff.Items["ActionsManageStaff"].Text = StringFormatter.Format(Strings.ManageStaffScreen_ScreenTitle, gtStaff.Plural);
      groupStaff.Items["ViewOutlookMail"].Text = MainStrings.MainApp_NavigationBarOutlookMailItem;
      groupStaff.Items["ViewOutlookCalendar"].Text = MainStrings.MainApp_NavigationBarOutlookCalendarItem;
      groupStaff.Items["ViewOutlookContacts"].Text = MainStrings.MainApp_NavigationBarOutlookContactsItem;
      groupStaff.Items["ViewOutlookTasks"].Text = MainStrings.MainApp_NavigationBarOutlookTaskItem;
      groupStaff.Items["Setup"].Text = MainStrings.MainApp_NavigationBarSetupItem;
      groupStaff.Items["SetupStaff"].Text = gtStaff.Singular;
      groupStaff.Items["SetupStaffCustomFields"].Text = CustomFieldSetupControl.GetTitle("Staff", null);
      groupStaff.Items["SetupTimeExpenseCustomFields"].Text = CustomFieldSetupControl.GetTitle("Sheet_Entry", null);
      groupStaff.Items["SetupGroupingsStaffLevels"].Text = gtSkillLevel.Plural;
      groupStaff.Items["SetupGroupingsStaffSkillAreas"].Text = MainStrings.MainApp_NavigationBarSetupStaffSkillAreasItem;
      groupStaff.Items["SetupGroupingsStaffSkillRatings"].Text = MainStrings.MainApp_NavigationBarSetupStaffSkillRatingsItem;
      groupStaff.Items["SetupStaffRateDescriptions"].Text = MainStrings.MainApp_NavigationBarSetupStaffRateDescriptionItem;
      groupStaff.Items["SetupUserPreferences"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "User_Preference");
      #endregion

      #region clients

      var groupClients = _navigatorUltraExplorerBar.Groups["ClientsGroup"];
      // The client group header, the client setup item and the manage-clients title all use the
      // plural client term.
      groupClients.Text = gtClient.Plural;
      groupClients.Items["Actions"].Text = MainStrings.MainApp_NavigationBarActionsItem;
      groupClients.Items["ViewClientDD"].Text = MainStrings.MainApp_NavigationBarDashboardItem;
      groupClients.Items["ViewClientCalendar"].Text = StringFormatter.Format(Strings.ClientCalendarScreen_Title, gtClient.Singular);
      groupClients.Items["ActionsBilling"].Text = BillingStrings.BillingScreen_BillingTitle;
      groupClients.Items["ActionsReceiptAdjustmentEntry"].Text = ReceiptEntryStrings.ReceiptEntryScreen_ReceiptAndAdjustmentEntryTitle;
      groupClients.Items["FilePrintInvoicesStatements"].Text = Strings.PrintInvoiceStatementScreen_PrintInvoicesStatements;
      // The service charge and project titles also take their plural glossary words, so they
      // follow a renamed term.
      groupClients.Items["ActionsAssessServiceCharges"].Text = StringFormatter.Format(AssessServiceChargesStrings.AssessServiceChargesScreen_AssessServiceChargesTitle, gtServiceCharge.Plural);
      groupClients.Items["ActionsManageProjects"].Text = StringFormatter.Format(Strings.ManageProjectsScreen_ManageProjectsHeader, gtProject.Plural);
      groupClients.Items["ActionsManageClients"].Text = StringFormatter.Format(ClientManagementStrings.ClientManagementScreen_ManageClientScreenTitle, gtClient.Plural);
      groupClients.Items["Setup"].Text = MainStrings.MainApp_NavigationBarSetupItem;
      groupClients.Items["SetupClients"].Text = gtClient.Plural;
      groupClients.Items["SetupClientCustomFields"].Text = CustomFieldSetupControl.GetTitle("Client", null);
      groupClients.Items["SetupGroupingsClientsEntities"].Text = glossary.GetGlossaryTerm(CustomTerm.EntityType).Plural;
      groupClients.Items["SetupGroupingsEngagementsCategories"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Engagement_Type");
      groupClients.Items["SetupTemplatesEngagements"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Engagement_Template");
      groupClients.Items["SetupEngagementCustomFields"].Text = CustomFieldSetupControl.GetTitle("Engagement", null);
      groupClients.Items["SetupTemplatesProjects"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Project_Template");
      groupClients.Items["SetupProjectCustomFields"].Text = CustomFieldSetupControl.GetTitle("Project", null);
      groupClients.Items["SetupTaskCustomFields"].Text = CustomFieldSetupControl.GetTitle("Task", null);
      groupClients.Items["SetupTrackingDescriptions"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Tracking_Description");
      groupClients.Items["SetupTaxesTaxAuthorities"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Taxing_Authority");
      groupClients.Items["SetupTaxesTaxAreas"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Tax_Area");
      groupClients.Items["SetupServiceCharges"].Text = gtServiceCharge.Plural;
      groupClients.Items["SetupInvoiceCustomFields"].Text = CustomFieldSetupControl.GetTitle("Invoice", null);
      groupClients.Items["SetupReceiptAdjustmentCustomFields"].Text = CustomFieldSetupControl.GetTitle("Ledger_Entry", null);
      groupClients.Items["SetupRecurringBillDescriptions"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Recurring_Bill");
      groupClients.Items["SetupClientRetentionReferralSources"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Referral_Source");
      groupClients.Items["SetupClientRetentionWonReasons"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Won_Reason");
      groupClients.Items["SetupClientRetentionLostReasons"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Lost_Reason");
      groupClients.Items["SetupClientRetentionLostTo"].Text = DesktopEntityExtensions.GetPluralCaption(culture, "Lost_To");
      #endregion

      // The toolbars are looked up by key in the toolbars manager and given their translated
      // names.
      var tools = _menuUltraToolbarsManager.Toolbars;
      tools["MainToolBar"].Text = MainStrings.MainApp_StandardToolBar;
      tools["NotifyIcon"].Text = MainStrings.MainApp_NotifyIcon;
      tools["ReportFormatting"].Text = MainStrings.MainApp_FormattingToolbar;
      tools["ReportLayout"].Text = MainStrings.MainApp_LayoutToolbar;
      tools["ReportToolbox"].Text = MainStrings.MainApp_ToolboxToolbar;

      // Each entry pairs a button with a function that produces its caption. The function is
      // invoked on every pass, so it reads the current culture and terms each time.
      foreach (var button in _translatableButtons)
      {
        var myButton = button.Key;
        var newMenuTitle = button.Value.Invoke();
        // A button that currently shows no text, such as an icon-only one, stays without text.
        // Every button still gets the new string as its tooltip.
        if (!string.IsNullOrEmpty(myButton.Text)) myButton.Text = newMenuTitle;
        _toolTip.SetToolTip(myButton, newMenuTitle);
      }
      _addInteractionsUltraDropDownButton.Text = MainStrings.MainApp_ActionsAddButton;

      // The menu tools and the current screen's control tree translate themselves, which covers
      // captions that are not set in this method.
      _menuTools.PerformTranslation();
      ApplicationScreenBase.PerformTranslationOnThisAndChildControls(CurrentScreen);
      
      // These calls come last so that the window text and the Go To current-screen caption pick up
      // the screen title after the screen has been translated.
      UpdateText();
      UpdateCurrentScreen();
    }

    /// <summary>
    /// Raised when glossary terms change. The default-terms toggle is first synced to
    /// UseDefaultTerms so that the menu shows which term set now applies, and then all captions are
    /// rebuilt.
    /// </summary>
    private void GlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
    {
      ((StateButtonTool)_menuUltraToolbarsManager.Tools["HelpEnableDefaultTerms"]).Checked = GlossaryTerms.Instance.UseDefaultTerms;
      PerformTranslation();
    }

    /// <summary>
    /// Applies changed user preferences. Shared static defaults are updated for grids and drop-down
    /// calendars created later, and screens that are already open get a direct call.
    /// </summary>
    private void UserPreferencesChanged(object sender, EventArgs e)
    {
      // CommonGridPreference.Default is a shared default, so the alternate row color setting
      // affects every grid that reads it.
      CommonGridPreference.Default.UseAlternateRowColor = UserPreferences.Instance.UseAlternateRowColor;

      //notify the screens
      foreach (var item in _screenContainerPanel.Screens)
      {
        // Each entry is re-fetched from the collection by its ScreenType. Only screens that
        // implement IUserPreferencesHandler are notified, and the others are skipped.
        var screen = _screenContainerPanel.Screens[item.ScreenType];
        var handler = screen as IUserPreferencesHandler;
        if (handler != null)
          handler.HandleUserPreferences();
      }

      // The EnterAsTab preference is copied to both the grid default and the DropDownCalendar
      // static, so the two controls behave the same way.
      var enableArrowsToNavigate = UserPreferences.Instance.EnterAsTab;
      CommonGridPreference.Default.EnterAsTab = enableArrowsToNavigate;
      DropDownCalendar.EnterAsTab = enableArrowsToNavigate;

      // Update remote entry export button visibility.
      _menuUltraToolbarsManager.Tools["ToolsRemoteEntryExport"].SharedProps.Visible = UserPreferences.Instance.EntryRemoteTimeEntryEnabled;
      // Visibility and enablement follow the same flag, so the export tool is either shown and
      // usable or hidden.
      _menuUltraToolbarsManager.Tools["ToolsRemoteEntryExport"].SharedProps.Enabled = UserPreferences.Instance.EntryRemoteTimeEntryEnabled;
    }

    /// <summary>
    /// Runs before a firm is deleted. If CloseScreens returns false, meaning a screen did not
    /// close, the deletion is cancelled. Worker threads are stopped only when the deletion goes
    /// ahead.
    /// </summary>
    private void DeleteFirmForm_FirmDeleting(object sender, CancelEventArgs e)
    {
      e.Cancel = !CloseScreens();
      if (!e.Cancel)
        StopWorkerThreads();
    }

    /// <summary>
    /// The base colors are applied first and the docking and form colors are then overridden.
    /// Terminal server sessions get flat system colors with no gradient (Color.Empty as the second
    /// color and GradientStyle.None). Other sessions get the Office 2003 navigation pane gradient.
    /// </summary>
    protected override void RefreshColors()
    {
      base.RefreshColors();

      //plain appearances for terminal server sessions.
      var appearance = _mgrDocking.DefaultPaneSettings.TabAppearance;
      appearance.BackColor = _terminalServerSession ? SystemColors.ButtonFace : Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight;
      appearance.BackColor2 = _terminalServerSession ? Color.Empty : Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientDark;
      appearance.BackGradientStyle = _terminalServerSession ? GradientStyle.None : GradientStyle.Horizontal;
      // The border color is the same in both modes.
      appearance.BorderColor = Office2003Colors.OutlookNavPaneBorder;
      appearance.ForeColor = _terminalServerSession ? SystemColors.ControlDarkDark : Office2003Colors.OutlookNavPaneCurrentGroupHeaderForecolor;

      // One background color is shared by the form, the unpinned tab area and the splitter bar, so
      // they look like one surface.
      var bColor = _terminalServerSession ? SystemColors.ControlLight : Office2003Colors.MainMenuBarGradientLight;
      BackColor = bColor;
      _mgrDocking.UnpinnedTabAreaAppearance.BackColor = bColor;
      _mgrDocking.SplitterBarAppearance.BackColor = bColor;
    }

    /// <summary>
    /// Loads images by group key and by item key. When the loader returns null, the control's
    /// existing image is left in place. A group image is used on the large header, the small header
    /// and the overflow button.
    /// </summary>
    private void LoadIcons()
    {
      _menuUltraToolbarsManager.LoadIcons();

      foreach (var group in _navigatorUltraExplorerBar.Groups)
      {
        var image = Loader.LoadImage(group.Key, ResourceLoader.ImageTypes.Group);
        if (image != null)
        {
          group.Settings.AppearancesLarge.HeaderAppearance.Image = image;
          group.Settings.AppearancesSmall.NavigationOverflowButtonAppearance.Image = image;
          group.Settings.AppearancesSmall.HeaderAppearance.Image = image;
        }

        foreach (var item in group.Items)
        {
          image = Loader.LoadImage(item.Key, ResourceLoader.ImageTypes.Item);
          if (image != null)
          {
            item.Settings.AppearancesSmall.Appearance.Image = image;
          }
        }
      }
    }

    /// <summary>
    /// Treats an expanded navigation pane as pinned and saves that state to the current staff's
    /// navigator settings. Changes made while view settings are being applied are ignored, so they
    /// are not saved.
    /// </summary>
    private void NavigationArea_PinnedChanged(object sender, EventArgs e)
    {
      if (_inChangeNavigatorSettings) return; // ignore when changing views

      var itemState = _navigatorUltraExplorerBar.NavigationPaneExpandedState == NavigationPaneExpandedState.Expanded;
      ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings.Pinned = itemState;

      // _navigatorNextPinnedWidth holds a pending width that is applied once on the next expand
      // and then reset to -1, so later expands keep the user's width. A value of zero or less is
      // never applied.
      var pinnedWidth = _navigatorNextPinnedWidth;
      if (itemState && pinnedWidth > 0)
      {
        _navigatorUltraExplorerBar.Width = pinnedWidth;
        _navigatorNextPinnedWidth = -1;
      }
      CheckScreenPanelBorder();
    }

    /// <summary>
    /// Records the navigator width as the pinned width, but only while the pane is expanded, so the
    /// collapsed width never overwrites the saved value.
    /// </summary>
    private void NavigationArea_SizeChanged(object sender, EventArgs e)
    {
      //This check is needed as event handlers fire before the data service is set.
      if (_inChangeNavigatorSettings || ServiceManager.IsCurrentDataServiceNull()) return;

      // The width is saved into the current staff's navigator settings, the same object the pin
      // handler writes to.
      var settings = ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings;
      if (_navigatorUltraExplorerBar.NavigationPaneExpandedState == NavigationPaneExpandedState.Expanded)
        settings.PinnedWidth = _navigatorUltraExplorerBar.Width;
    }

    /// <summary>
    /// Refreshes the navigation history tools. The back and forward buttons are enabled exactly
    /// when their drop-down menus are enabled, after the shared updater has set those menus.
    /// </summary>
    private void UpdateHistory()
    {
      ScreenContainerPanelNavigationHistoryUpdater.UpdateNavigationHistoryButtons(_menuUltraToolbarsManager, _screenContainerPanel);

      var backMenu = (PopupMenuTool)_menuUltraToolbarsManager.Tools["ViewGoToBackMenu"];
      _menuUltraToolbarsManager.Tools["ViewGoToBack"].SharedProps.Enabled = backMenu.SharedProps.Enabled;
      var forwMenu = (PopupMenuTool)_menuUltraToolbarsManager.Tools["ViewGoToForwardMenu"];
      _menuUltraToolbarsManager.Tools["ViewGoToForward"].SharedProps.Enabled = forwMenu.SharedProps.Enabled;

      var mruTools = ((PopupMenuTool)_menuUltraToolbarsManager.Tools["ViewGoTo"]).Tools;
      // Tools placed after the favourite-screen entry are the recently used screens. Only the
      // first visible one is marked IsFirstInGroup, which puts a group separator above it.
      var firstToolIndex = mruTools["ViewGoToFavoriteScreen"].Index + 1;
      int visibleCount = 0;
      for ( int i = firstToolIndex; i < mruTools.Count; i++ )
      {
        var tool = mruTools[i];
        // The increment is reached only for visible tools because && short-circuits. For example,
        // with tools at indexes 4, 5 and 6 where 4 is hidden, 4 gets false, 5 gets true (count 1)
        // and 6 gets false (count 2).
        tool.InstanceProps.IsFirstInGroup = tool.SharedProps.Visible && (++visibleCount == 1);        
      }
    }

    /// <summary>
    /// Shows the Go To current-screen entry in bold with the screen's title, or hides it when no
    /// screen is open. It is marked Checked in both cases.
    /// </summary>
    private void UpdateCurrentScreen()
    {
      var currentToolButtonTool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ViewGoToCurrent"];
      var myVisible = _screenContainerPanel.CurrentScreen != null;
      currentToolButtonTool.SharedProps.Visible = myVisible;
      if (myVisible)
      {
        currentToolButtonTool.SharedProps.AppearancesSmall.Appearance.FontData.Bold = DefaultableBoolean.True;
        currentToolButtonTool.SharedProps.Caption = _screenContainerPanel.CurrentScreen.ScreenTitle;
      }
      currentToolButtonTool.Checked = true;
    }

    /// <summary>
    /// Passes the current screen, which may be null, to the overload that sets the window text.
    /// </summary>
    private void UpdateText()
    {
      UpdateText(_screenContainerPanel.CurrentScreen);
    }

    /// <summary>
    /// Shows the logged-in staff id in the status bar and tags the logger with it. The method
    /// returns early once the form is disposed.
    /// </summary>
    private void UpdateCurrentLogin()
    {
      if (IsDisposed)
        return;

      var authorization = ServiceManager.TryGetCurrentAuthorization;
      // With no authorization available, the panel is hidden, and PerformTranslation then stops
      // refreshing it because it checks the panel's visibility first.
      if (authorization != null)
      {
        var currentLogin = authorization.StaffId;
        Logger.SetUser(currentLogin);
        _currentLoginPanel.Text = StringFormatter.Format(MainStrings.MainApp_CurrentLoginStatusBar, currentLogin);
        _currentLoginPanel.Visible = true;
      }
      else
      {
        _currentLoginPanel.Visible = false;
      }
    }
  }
}
