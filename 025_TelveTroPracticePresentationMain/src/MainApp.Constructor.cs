/*
 * The constructor wires up the main window and many static extension points before any screen is
 * shown. It builds the toolbar, including two navigation drop-down buttons, and installs a tray
 * icon. It assigns the factories that search text boxes use to open a setup screen for creating an
 * item on the fly. It registers help, Enter-as-Tab, implied-decimal and default-filter callbacks,
 * connects portlet data sources and subscribes to screen container events. OnLoad then starts the
 * copy-data channel and listens for file imports, and ProcessDialogKey turns Enter into focus
 * movement when the user preference asks for it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Settings;
using TelveTro.Common.Schema;
using TelveTro.Common.Services;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Infolets.ReportBased;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Images;
using TelveTro.Practice.Integration.Import;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageStaff;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Common.CustomFieldview;
using TelveTro.Practice.Core.Facade;
using TelveTro.Common.Shell;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinToolbars;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Main
{
	/// <summary>
	/// This is the main executable driver code for the application.  It contains the Windows Form
	/// containing the outermost frame of the application.
	/// </summary>
  public sealed partial class MainApp : MainForm, IToolBarsProvider
	{
    /// <summary>
    /// Most assignments below go through type names, so they set static members shared by the whole
    /// process; constructing a second MainApp would overwrite them with new delegates.
    /// </summary>
    public MainApp()
		{
		  InitializeComponent();
        
      // The form icon is set first because the tray icon copies it a few lines below.
      Icon = Loader.ApplicationIcon;
      CommonPreferenceGrid.AllowPinnedColumnsDefault = true;

      // Passing the components container adds the tray icon to it, so the icon's lifetime follows
      // the form's components.
      _notifyIcon = new NotifyIcon(components);
      // The tray icon's context menu is the toolbars manager's popup keyed "NotifyIcon".
      _menuUltraToolbarsManager.SetContextMenuUltra(_notifyIcon, "NotifyIcon");
      _notifyIcon.Icon = Icon;
      _notifyIcon.Visible = true;
      _notifyIcon.DoubleClick += _notifyIcon_DoubleClick;

      ShellDeckWorkspace.TabStop = false;

      // BeginUpdate and EndUpdate bracket all tool changes so the toolbar is laid out once at the
      // end, not once per change.
      _menuUltraToolbarsManager.BeginUpdate();

      _menuTools.Configure(_menuUltraToolbarsManager);

      // The keyed lookups run only after Configure has populated the manager's tools; each
      // navigation button shows the popup menu named by its key.
      _menuUltraToolbarsManager.Tools["ViewGoToBackMainToolBar"].Control = CreateUltraDropDownButton("ViewGoToBackMenu", () => MainStrings.MainApp_ViewGoToBackMenu);
      // The forward button passes showText false, so its caption appears only as a tooltip.
      _menuUltraToolbarsManager.Tools["ViewGoToForwardMainToolBar"].Control = CreateUltraDropDownButton("ViewGoToForwardMenu", () => MainStrings.MainApp_ViewGoToForwardMenu, false);

      // The add and sync buttons are existing fields hosted in toolbar tools, not buttons created
      // by CreateUltraDropDownButton.
      _menuUltraToolbarsManager.Tools["ActionsAdd"].Control = _addInteractionsUltraDropDownButton;
      _menuUltraToolbarsManager.Tools["ActionsSync"].Control = _syncDropDownButton;

      _menuUltraToolbarsManager.EndUpdate();

			DropDownListManager.InitializeInstance();

			// Initialize some dynamic date range values
			PracticeDynamicValues.InitializeCalendarRanges();

			// Each factory receives the search text box that asks for a screen; these simple ones
			// ignore it and always return a fresh setup screen.
			ActivitySearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new ActivitySetupScreen(); };
			ClientSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new ClientSetupScreen(); };
			ContactSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new ContactOnTheFlyScreen(); };

			// The delegate sits on the base type but needs the concrete EngagementSearchTextBox to
			// read its client filter.
			EngagementSearchTextBoxBase.CreateOnTheFlyScreenDelegate = delegate(object startingClass)
			                                                            {
			                                                              EngagementClientSetupScreen screen = new EngagementClientSetupScreen();
			                                                              EngagementSearchTextBox lookup = startingClass as EngagementSearchTextBox;
			                                                              if (lookup == null)
																																		  {
																																			  // Any other argument type, or null, fails the cast
																																			  // and is reported as an exception rather than
																																			  // opening a screen.
																																			  throw new NullReferenceException("EngagementSearchTextBox cast failed.");
																																		  }
			                                                              int clientKey = 0;
			                                                              // FilterByClientKey is untyped, so only a boxed int
			                                                              // is used; for example 42 gives ClientKey 42, while
			                                                              // null or a non-int value leaves ClientKey at 0.
			                                                              if (lookup.FilterByClientKey is int)
			                                                              {
			                                                                clientKey = (int) lookup.FilterByClientKey;
			                                                              }
			                                                              screen.ClientKey = clientKey;
			                                                              return screen;
			                                                            };

			ProjectSearchTextBoxBase.CreateOnTheFlyScreenDelegate = delegate(object startingClass)
			                                                         {
			                                                           ProjectSearchTextBoxBase lookup = startingClass as ProjectSearchTextBoxBase;
			                                                           if (lookup == null)
																																		 {
																																			 throw new NullReferenceException("ProjectBandedSearchTextBox cast failed.");
																																		 }
			                                                           // Both filters are passed through unchanged, so a
			                                                           // new project is pre-scoped to whatever client and
			                                                           // engagement the lookup is filtered on.
			                                                           return new ProjectOnTheFlyScreen(lookup.FilterByClientKey, lookup.FilterByEngagementKey);
			                                                         };

			TaskSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object startingClass)
			                                                  {
			                                                    TaskSearchTextBox lookup = startingClass as TaskSearchTextBox;
			                                                    if (lookup == null)
																																	{
																																		throw new NullReferenceException("TaskSearchTextBox cast failed.");
																																	}
			                                                    // The new task screen is scoped to the lookup's
			                                                    // project filter.
			                                                    return new TaskOnTheFlyScreen(lookup.FilterByProjectKey);
			                                                  };

			StaffSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new StaffSetupScreen(); };
			// The contact box gets the same delegate instance as the staff box, so both open the
			// staff setup screen.
			StaffContactSearchTextBox.CreateOnTheFlyScreenDelegate = StaffSearchTextBox.CreateOnTheFlyScreenDelegate;

			// These copies take the delegate values current at this moment, so the client, office
			// and staff factories must be assigned before the lines that copy them; here the
			// office factory at 121 precedes its copy at 122.
			AssociationSearchTextBox.ClientCreateOnTheFlyScreenDelegate = ClientSearchTextBox.CreateOnTheFlyScreenDelegate;
			AssociationSearchTextBox.OfficeCreateOnTheFlyScreenDelegate = delegate(object o) { return new OfficeSetupScreen(); };
			OfficeSearchTextBox.CreateOnTheFlyScreenDelegate = AssociationSearchTextBox.OfficeCreateOnTheFlyScreenDelegate;
			AssociationSearchTextBox.StaffCreateOnTheFlyScreenDelegate = StaffSearchTextBox.CreateOnTheFlyScreenDelegate;

			StaffSkillAreaSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new StaffSkillAreaSetupScreen(); };
			StaffSkillRatingSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new StaffSkillRatingSetupScreen(); };
			StaffLevelSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new StaffLevelSetupScreen(); };

			StandardTextSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new StandardTextSetupScreen(); };

			// Benefits are created through the activity setup screen, with new items defaulting to
			// accruable benefits.
			BenefitSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object startingClass)
			{
			                                                    BenefitSearchTextBox lookup = startingClass as BenefitSearchTextBox;
			                                                    if (lookup == null)
																																	{
																																		throw new NullReferenceException("BenefitSearchTextBox cast failed.");
																																	}
																																	var screen = new ActivitySetupScreen
                                                                  {
                                                                    DefaultNewItemsAsAccruableBenefits = true
                                                                  };
			                                                    return screen;
			                                                  };

			EducationSponsorSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new EducationSponsorSetupScreen(); };

			EducationAccountancySearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new EducationAccountancySetupScreen(); };
			EducationCreditCategorySearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object startingClass)
			                                                                     {
			                                                                       EducationCreditCategorySearchTextBox lookup = startingClass as EducationCreditCategorySearchTextBox;
			                                                                       if (lookup == null)
																																				   {
																																					 throw new NullReferenceException("EducationCreditCategorySearchTextBox cast failed.");
																																				   }
			                                                                       var screen = new EducationAccountancyCategorySetupScreen
			                                                                                     {
			                                                                                       EducationAccountancyKey = lookup.FilterByAccountancyKey ?? 0
			                                                                                     };
			                                                                       return screen;
			                                                                     };
			EducationCreditTypeSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object startingClass)
			                                                                 {
			                                                                   EducationCreditTypeSearchTextBox lookup = startingClass as EducationCreditTypeSearchTextBox;
			                                                                   if (lookup == null)
																																			 {
																																				 throw new NullReferenceException("EducationCreditTypeSearchTextBox cast failed.");
																																			 }
			                                                                   var screen = new EducationAccountancyTypeSetupScreen
			                                                                                 {
			                                                                                   EducationAccountancyKey = lookup.FilterByEducationAccountancyKey ?? 0
			                                                                                 };
			                                                                   return screen;
			                                                                 };

			TrackingDescriptionSearchTextBox.CreateOnTheFlyScreenDelegate = delegate(object o) { return new TrackingDescriptionSetupScreen(); };

			// Double-buffered painting for the screen container
			_screenContainerPanel.GetType().GetMethod("SetStyle",
				 BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
				.Invoke(_screenContainerPanel, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
					ControlStyles.OptimizedDoubleBuffer, true });

			// TS mode
			if (_terminalServerSession)
			{
			  // These three settings are applied only if the terminal-session flag is already true
			  // when the constructor runs: no docking animation, the system AppWorkspace colour
			  // behind screens, and no menu animation.
			  _mgrDocking.AnimationEnabled = false;
			  _screenContainerPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
			  _menuUltraToolbarsManager.MenuAnimationStyle = MenuAnimationStyle.None;
			}

		  // Runs after EndUpdate, so it sees the fully configured tool set.
		  SaveIsFirstInGroupTools();

      Infragistics.Win.XPThemes.ThemeChanged += XPThemes_ThemeChanged;
      // The handler covers later theme changes; this call applies the current colours immediately.
      RefreshColors();

		  // Custom fieldview configuration
		  CustomFieldviewManager.Instance.Provider = PracticeCustomFieldviewProvider.ProviderInstance;

			// Register user preferences with the setup work item
		  var userPreferencesService = UserPreferences.Instance;
		  // The same singleton that backs the other registrations below is exposed to setup
		  // screens as an IUserPreferencesService.
		  SetupControl.WorkItem.Services.Add<IUserPreferencesService>(userPreferencesService);

		  // Help configuration.
			ZenlelixHelp.Default = new ZenlelixHelp();
			// One help instance is shared by application screens and JalsaLiaForm dialogs.
			ApplicationScreenBase.RegisterHelpProvider(ZenlelixHelp.Default);
			JalsaLiaForm.RegisterHelpProvider(ZenlelixHelp.Default);
			// The preferences singleton also decides Enter-as-Tab for dialogs and grids, matching
			// the check in ProcessDialogKey below.
			JalsaLiaForm.RegisterEnterAsTabProvider(UserPreferences.Instance);
			CommonAccessGrid.RegisterEnterAsTabProvider(UserPreferences.Instance);

			// Only Billing and ReceiptEntry follow a user preference; every other implied-decimal
			// type always returns true.
			SmartCalculatorDropDown.UserImpliedDecimalTest = delegate(ImpliedDecimalType impliedDecimalType)
			{
				switch (impliedDecimalType)
				{
					case ImpliedDecimalType.Billing:
						return UserPreferences.Instance.BillingImpliedDecimal;
					case ImpliedDecimalType.ReceiptEntry:
						return UserPreferences.Instance.ReceiptEntryImpliedDecimal;
					default:
						return true;
				}
			};

			// Default filters are produced only when a base id is given and the arguments ask for
			// the current-period date range; every other call returns a new FilterSettings with
			// none of these fields set.
			FilterProvider.UserGetDefaultFilterSettings = delegate(ICommonDataService dataService, int? baseId, IDefaultFilterArgs defaultFilterArgs)
				{
																												var filterSettings = new FilterSettings();
																												if (baseId != null)
																												{
																													if (defaultFilterArgs is CurrentPeriodDateRangeDefaultFilterArgs)
																													{
																														filterSettings.BaseId = baseId.Value;
																														// Method, From and To are bracketed token strings
																														// that the filter machinery resolves, here a range
																														// starting at the current period.
																														filterSettings.Method = "[Operator:Range]";
																														filterSettings.From = "[DynamicValue:CurrentPeriod]";
																														filterSettings.To = "[DynamicOption:]";
																													}
																												}
																												return filterSettings;
				};

			LoadIcons();

			// Wire up portlets
			PortletDataSourceProvider provider = PortletDataSourceProvider.ProviderInstance;
			// The data source provider is installed before portlet assemblies are registered by
			// name.
			DataSourceManager.Instance.Provider = provider;
			Portlets.Instance.RegisterPortletSourceAssembly("TelveTro.Practice.Infolets");
			Portlets.Instance.RegisterPortletSourceAssembly("TelveTro.Common.Portlets");
			// Portlets open screens through the static ScreenContainerPanel.ShowScreen method.
			PortletBase.ShowScreen = ScreenContainerPanel.ShowScreen;

			// The window title is the brand product name for the current UI culture.
			Text = BrandManager.GetProductName(Formatter.CurrentUICulture);

			// The screen container reports a pending change, a completed change and navigation
			// history changes separately; the history event feeds the back and forward buttons.
			_screenContainerPanel.ScreenChange += _screenContainerPanel_ScreenChange;
			_screenContainerPanel.ScreenChanged += _screenContainerPanel_ScreenChanged;
			_screenContainerPanel.HistoryChanged += _screenContainerPanel_HistoryChanged;

			// The Tools menu is refreshed just before it drops down, rather than once at start-up.
			_menuUltraToolbarsManager.Tools["Tools"].BeforeToolDropdown += MainApp_BeforeToolDropdown;

			//Navigation toolbar buttons
			ScreenContainerPanelNavigationHistoryUpdater.InitializeNavigationButtons(_menuUltraToolbarsManager, _screenContainerPanel, null);

      // Set last, after every other part of the window is configured.
      ShowInTaskbar = true;  
		}

    /// <summary>
    /// Plain ArrayList of GUIDs, created empty here and filled elsewhere.
    /// </summary>
    private readonly ArrayList _firmSpecificCronTaskGuids = new ArrayList();

    /// <summary>
    /// StringDictionary keys are case-insensitive, so two channel names differing only in case
    /// share one entry.
    /// </summary>
    private readonly StringDictionary _firmSpecificCopyDataChannelNames = new StringDictionary();

    private readonly TelveTro.Common.Windows.CopyData.CopyDataObject _copyDataObject = new TelveTro.Common.Windows.CopyData.CopyDataObject();

    private readonly Tools _menuTools = new Tools();
    /// <summary>
    /// Holds the caption function rather than a fixed string, so each button's caption can be
    /// produced again from the current strings.
    /// </summary>
    private readonly Dictionary<Infragistics.Win.Misc.UltraDropDownButton, Func<string>> _translatableButtons = new Dictionary<Infragistics.Win.Misc.UltraDropDownButton,Func<string>>();

    private int _navigatorNextPinnedWidth = -1;

    /// <summary>
    /// The caption function is evaluated once here for the text and tooltip; the dictionary keeps
    /// it for later. Each call creates a new button, so Add never meets a duplicate key.
    /// </summary>
    private Infragistics.Win.Misc.UltraDropDownButton CreateUltraDropDownButton(string popupItemKey, Func<string> getCaption, bool showText = true)
    {
      var ultraDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
      _translatableButtons.Add(ultraDropDownButton, getCaption);
      ultraDropDownButton.AcceptsFocus = false;
      ultraDropDownButton.AutoSize = true;
      ultraDropDownButton.BackColorInternal = System.Drawing.Color.Transparent;
      ultraDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
      ultraDropDownButton.Name = popupItemKey;
      ultraDropDownButton.PopupItemKey = popupItemKey;
      ultraDropDownButton.PopupItemProvider = _menuUltraToolbarsManager;
      // The 24 by 24 size is only a starting size, since AutoSize is on.
      ultraDropDownButton.Size = new System.Drawing.Size(24, 24);
      ultraDropDownButton.TabIndex = 67;         //Tab Order
      var caption = getCaption();
      if (showText)
      {
        ultraDropDownButton.Text = caption;
      }
      ultraDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
      // The tooltip is always set, so a button created with showText false still shows its caption
      // on hover.
      _toolTip.SetToolTip(ultraDropDownButton, caption);
      return ultraDropDownButton;
    }

    private string CurrentFirmName
		{
			get { return _currentFirmName; }
			set { _currentFirmName = value; }
		}

		/// <summary>
		/// The base form appends this text to the title bar, so the current firm name appears next
		/// to the product name.
		/// </summary>
		protected override string AdditionalTitleBarText
		{
			get { return CurrentFirmName; }
		}

		protected override void OnLoad(EventArgs e)
		{
			// Base loading runs first; the copy-data object is then set up and file imports start
			// notifying ClientStatusEventSink.
			base.OnLoad(e);
			InitializeCopyDataObject();

			FileImportManager.Instance.Imported += ClientStatusEventSink.OnImported;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Map ENTER to TAB if the user is configured that way.
			bool handled = false;

			switch (keyData)
			{
				case Keys.Enter:
					Control activeControl = ActiveControl;

					// With focus in the Help search box, Enter returns false without calling the
					// base, so the key reaches the text box to run the search instead of moving
					// focus.
					if (((TextEntryTool) _menuUltraToolbarsManager.Tools["HelpSearch"]).EditorTextBox == activeControl)
					{
						return false;
					}

					if (UserPreferences.Instance.EnterAsTab)
					{
						// Descends through nested containers to the innermost focused control, so
						// focus moves relative to the real editor and not its enclosing user
						// control.
						while (activeControl != null
						       && activeControl.HasChildren
						       && activeControl is ContainerControl)
						{
							activeControl = ((ContainerControl) activeControl).ActiveControl;
						}
						if (activeControl != null
						    && !(activeControl is System.Windows.Forms.Button))
						{
							// Moves forward through tab stops only, entering nested containers and
							// wrapping after the last control; for example, from a text box inside
							// a panel, focus goes to the panel's next tab stop.
							SelectNextControl(activeControl, true, true, true, true);
							handled = true;
						}
					}
					break;
				case Keys.Alt | Keys.Home:
					// Alt+Home acts like clicking the home view tool.
					PerformClick("ViewHomeDD");
					handled = true;
					break;
			}

			if (handled)
			{
				return true;
			}
			// Keys not handled above, including Enter when Enter-as-Tab is off, fall through to
			// the normal form handling.
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Implements IToolBarsProvider by returning the single toolbars manager configured in the
		/// constructor.
		/// </summary>
		public UltraToolbarsManager ToolBars
		{
			get { return _menuUltraToolbarsManager; }
		}
	}
}
