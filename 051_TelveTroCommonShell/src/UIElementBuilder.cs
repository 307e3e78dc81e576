using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Security;
using TelveTro.Common.Shell.Adapters;
using TelveTro.Common.Shell.WorkItems;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Practices.CompositeUI.WinForms.UIElements;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.UIElements;

namespace TelveTro.Common.Shell
{
    public abstract class UIElementBuilder : IUIElementBuilder
	{
        internal const string Separator = "Separator";

        private readonly Dictionary<Enum, ToolBarInfo> _toolbarsInfo = new Dictionary<Enum, ToolBarInfo>();
        private readonly Dictionary<string, UIElementInfo> _uiElements = new Dictionary<string, UIElementInfo>();
        private readonly HashSet<string> _defaultMenus = new HashSet<string> {
            "FileOpen", "FileExit",
            "HelpTopics", "HelpHomePage", "SupportKnowledgeBase", "HelpSupportServices",
            "HelpEmailSupport", "HelpAdobeReader", "HelpBulletins", "HelpAbout"
        };

	    private readonly Collection<string> _registeredSites = new Collection<string>();
	    private Dictionary<Enum, NavigationBarGroupInfo> _navbarGroups;
	    private Dictionary<Enum, TopLevelMenuInfo> _topLevelMenusInfo;

        private static UIElementState _defaultStateWhenUnavailable = UIElementState.Disabled;
        /// <summary>
        /// Static, so submenu captions set by DefineSubmenuCaption are shared by all builder
        /// instances and last for the life of the process.
        /// </summary>
        private static readonly Dictionary<Enum, string> _mapOfSubmenuCaptions = new Dictionary<Enum, string>();

        /// <summary>
        /// subclasses should override to add groups to the left-hand navbar area.  
        /// </summary>
        /// <param name="groups">Groups to add</param>
        protected abstract void AddNavigationBarGroups(Collection<NavigationBarGroupInfo> groups);

        /// <summary>
        /// subclasses should override to add menu ites to the top-level menu area.  
        /// </summary>
        /// <param name="topMenus">list of top-level menus to add</param>
        protected abstract void AddTopLevelMenus(Collection<TopLevelMenuInfo> topMenus);
        /// <summary>
        /// Subclasses may wish to add commands that will be added to menus option there is only one only menu position
        /// </summary>
        /// <param name="menuPosition"></param>
        protected abstract void AddSingleItem(Enum menuPosition);

        #region Subclass Offerings
        public abstract Enum TopLevelMenus { get; }
        public abstract Enum NavigationBarGroups { get; }
        public abstract Enum ToolBars { get; }
        public abstract Enum MainToolBar { get; }
        public abstract Enum MainNavigationBar { get; }
        public abstract Enum TopLevelMenuToolBar { get; }
        public abstract Enum NavigationPaneItem { get; }
        public abstract Enum GoToToolStripItem { get; }
        public abstract Enum GoToSubmenu { get; }

        public abstract UIElementType DetermineUIElementTypeEnumeration(Enum mystery);
        public abstract Enum DetermineParentSiteEnum(Enum position, UIElementType uiElementType);

        public abstract Enum DetermineParentMenuEnum(Enum mystery);
        public abstract Enum DetermineMenuEnumeration(Enum menu);
        public abstract Enum DetermineGroupEnumeration(Enum group);
        public abstract Enum DetermineParentToolBarEnum(Enum mystery);
        public abstract Enum DetermineToolBarEnumeration(Enum toolbar);

        public abstract Enum[] FileDefaults { get; }
        public abstract Enum[] EditDefaults { get; }
        public abstract Enum[] HelpDefaults { get; }
        public abstract Enum[] UserPreferencesDefaults { get; }

        #endregion Subclass Offerings

        #region Subclass Support

        /// <summary>
        /// add the top-level menus and groups you expect to use to navbar and top-level menus (define everything, even if you don't use it now). 
        /// </summary>
        /// <param name="caption">Case-sensitive caption for the UI element.  We no longer do a default transformation since last generation UI had undesirable results.</param>
        /// <param name="navigationBarGroup">the navbar group you want this item to belong to</param>
        /// <param name="imageName">The image name to use for the icon.  Will be loaded at runtime from the assembly of the caller of the TelveTro.Common calling this method.</param>
        public void AddNavigationBarGroup(string caption, Enum navigationBarGroup, string imageName)
        {
            ValidateNavBarGroupParameters(caption, navigationBarGroup, imageName);

            NavigationBarGroupInfo navigationBarGroupInfo;
            if (!NavbarGroups.TryGetValue(navigationBarGroup, out navigationBarGroupInfo))
            {
                navigationBarGroupInfo = new NavigationBarGroupInfo(caption, navigationBarGroup, imageName);
                NavbarGroups[navigationBarGroup] = navigationBarGroupInfo;
            }
            // An existing group is updated in place, so its NeedToMakeGroup flag is kept.
            navigationBarGroupInfo.Caption = caption;
            navigationBarGroupInfo.NavigationBarGroup = navigationBarGroup;
            navigationBarGroupInfo.ImageName = imageName;
        }

        /// <summary> add a top-level menu (define your top level menus, even unused ones). </summary>
        /// <param name="caption">Case-sensitive caption for the UI element.  We no longer do a default transformation since last generation UI had undesirable results.</param>
        /// <param name="menuPosition">The menu enumeration value you defined for this menu</param>
        public void AddTopLevelMenu(string caption, Enum menuPosition)
        {
            ValidateTopLevelMenuParameters(caption, menuPosition);

            TopLevelMenuInfo topLevelMenuInfo;
            if (!TopLevelMenusInfo.TryGetValue(menuPosition, out topLevelMenuInfo))
            {
                TopLevelMenusInfo[menuPosition] = new TopLevelMenuInfo(caption, menuPosition);
            } 
            else
            {
                TopLevelMenusInfo[menuPosition].Caption = caption;
                TopLevelMenusInfo[menuPosition].MenuPosition = menuPosition;
            }
        }

        /// <summary>
        /// Adds the refresh command (F5) to the given positions of an element builder.
        /// </summary>
        public static void AddRefreshCommand(IUIElementBuilder elementBuilder, string caption, IEnumerable<Enum> positions)
        {
            UIElementBuilderParams options = new UIElementBuilderParams
            {
                CommandName = "EditRefresh",
                Caption = caption,
                Positions = positions,
                BeforeToolDropDown = new BeforeToolDropdownEventHandler(CommonWorkItemBase.OnUpdateRefreshCommandBeforeToolDropdown),
                Shortcut = Shortcut.F5,
                GetUIElementState = elementInfo => UIElementState.NotShown
            };
            elementBuilder.Add(options);
        }

        public void AddDefaultMenuItems(params Enum[] menuPositions)
        {
            foreach (Enum menuPosition in menuPositions)
            {
                AddSingleItem(menuPosition);
            }
        }

	    public void AddToolBar(string caption, Enum toolbarName, int dockedRow, int dockedColumn)
        {
            ValidateToolbarParameters(caption, toolbarName, dockedRow, dockedColumn);

            ToolBarInfo toolbarInfo;
            if (!_toolbarsInfo.TryGetValue(toolbarName, out toolbarInfo))
            {
                toolbarInfo = new ToolBarInfo();
                _toolbarsInfo[toolbarName] = toolbarInfo; 
            }
            // An existing toolbar is updated in place, so its NeedToMakeToolBar flag is kept.
            toolbarInfo.Caption = caption;
            toolbarInfo.DockedColumn = dockedColumn;
            toolbarInfo.DockedRow = dockedRow;
            toolbarInfo.ToolBarName = toolbarName;
        }

        public void Add(string commandName, BuildUIElementHandler buildUIElementHandler, params Enum[] positions)
		{
			// No validation here, so the caption may be null and is then left unchanged on the
			// element.
			AddToMap(commandName, null, null, Shortcut.None, null, buildUIElementHandler, positions);
		}

		public void Add(string commandName, BuildUIElementHandler buildUIElementHandler, GetUIElementStateHandler getUIElementState, params Enum[] positions)
        {
            Collection<Enum> positionsCollection = new Collection<Enum>();
            foreach (Enum position in positions)
            {
                positionsCollection.Add(position);
            }
            UIElementBuilderParams options = new UIElementBuilderParams
            {
                CommandName = commandName,
                BuildUIElementHandler = buildUIElementHandler,
                GetUIElementState = elementInfo => getUIElementState(elementInfo),
                Positions = positionsCollection
            };
            AddToMap(options);
        }

        /// <summary>
        /// Add a Menu Item
        /// </summary>
        /// <param name="commandName">The command name corresponding to the command bound to the invoker which will be added with this method.  
        /// It is critical that this command name correspond to the invoker or else commands will not be found at runtime.
        /// </param>
        /// <param name="caption">Case-sensitive caption for the UI element.  We no longer do a default transformation since last generation UI had undesirable results.</param>
        /// <param name="positions">The menu and group enumeration combinations this UI element will be found in.  
        /// The primary related subclass can handle mapping the enumeration to a site, and sort order within the site, if needed.</param>
        public void Add(string commandName, string caption, params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, null, Shortcut.None, null, null, positions);
        }

        public void Add(string commandName, string caption, Privilege privilege, params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, null, Shortcut.None, privilege, null, positions);
        }


        /// <summary>
        /// Add a Menu Item
        /// </summary>
        /// <param name="commandName">The command name corresponding to the command bound to the invoker which will be added with this method.  
        /// It is critical that this command name correspond to the invoker or else commands will not be found at runtime.
        /// </param>
        /// <param name="caption">Case-sensitive caption for the UI element.  We no longer do a default transformation since last generation UI had undesirable results.</param>
        /// <param name="shortcut">keyboard shortcut for the menu item.</param>
        /// <param name="positions">The menu and group enumeration combinations this UI element will be found in.
        /// The primary related subclass can handle mapping the enumeration to a site, and sort order within the site, if needed.</param>
        public void Add(string commandName, string caption, Shortcut shortcut, params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, null, shortcut, null, null, positions);
        }

        public void Add(string commandName, string caption, Shortcut shortcut, Privilege privilege, params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, null, shortcut, privilege, null, positions);
        }


        /// <summary>
        /// Add a Menu Item
        /// </summary>
        /// <param name="commandName">The command name corresponding to the command bound to the invoker which will be added with this method.  
        /// It is critical that this command name correspond to the invoker or else commands will not be found at runtime.
        /// </param>
        /// <param name="caption">Case-sensitive caption for the UI element.  We no longer do a default transformation since last generation UI had undesirable results.</param>
        /// <param name="imageName">The image name to use for the icon.  Will be loaded at runtime from the assembly of the caller of the TelveTro.Common calling this method.</param>
        /// <param name="positions">The menu and group enumeration combinations this UI element will be found in.
        /// The primary related subclass can handle mapping the enumeration to a site, and sort order within the site, if needed.</param>
        public void Add(string commandName, string caption, string imageName, params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, imageName, Shortcut.None, null, null, positions);
        }

        public void Add(string commandName, string caption, string imageName, Privilege privilege, params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, imageName, Shortcut.None, privilege, null, positions);
        }


        /// <summary>
        /// Add a Menu Item (or toolbar button or navbar item)
        /// </summary>
        /// <param name="options"></param>
        public void Add(UIElementBuilderParams options)
        {
            ValidateAddParameters(options.CommandName, options.Caption, options.Positions);

            AddToMap(options);
        }

        /// <summary>
        /// Add a Menu Item
        /// </summary>
        /// <param name="commandName">The command name corresponding to the command bound to the invoker which will be added with this method.  
        /// It is critical that this command name correspond to the invoker or else commands will not be found at runtime.
        /// </param>
        /// <param name="caption">Case-sensitive caption for the UI element.  We no longer do a default transformation since last generation UI had undesirable results.</param>
        /// <param name="imageName">The image name to use for the icon.  Will be loaded at runtime from the assembly of the caller of the TelveTro.Common calling this method.</param>
        /// <param name="shortcut">keyboard shortcut for the menu item.</param>
        /// <param name="positions">The menu and group enumeration combinations this UI element will be found in.
        /// The primary related subclass can handle mapping the enumeration to a site, and sort order within the site, if needed.</param>
        public void Add(string commandName, string caption, string imageName, Shortcut shortcut, 
            params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, imageName, shortcut, null, null, positions);
        }

        public void Add(string commandName, string caption, string imageName, Shortcut shortcut, Privilege privilege, 
            params Enum[] positions)
        {
            ValidateAddParameters(commandName, caption, positions);

            AddToMap(commandName, caption, imageName, shortcut, privilege, null, positions);
        }

        public void DefineSubmenuCaption(Enum position, string caption)
        {
            _mapOfSubmenuCaptions[position] = caption;
        }

		internal void BuildUIElements(MainWorkItem mainWorkItem, 
            UltraToolbarsManagerWorkspace ultraToolbarsManagerWorkspace)
		{
		    // Navbar groups, top-level menus and toolbars register the sites that
		    // BuildEverythingElse adds items to, so they must run first; the main toolbar is shown
		    // only if something landed on it, and the status refresh runs last so it sees every
		    // built item.
		    ultraToolbarsManagerWorkspace.BeginUpdate();
			BuildNavBarGroups(mainWorkItem);
			BuildTopLevelMenus(mainWorkItem);
			BuildToolbars(mainWorkItem, ultraToolbarsManagerWorkspace);
			BuildEverythingElse(mainWorkItem);
			ultraToolbarsManagerWorkspace.Toolbars[MainToolBar.ToString()].Visible= ultraToolbarsManagerWorkspace.Toolbars[MainToolBar.ToString()].Tools.Count > 0;
			RefreshUIElementStatus(mainWorkItem);

		    ultraToolbarsManagerWorkspace.EndUpdate();
		}

        public void RebuildUIElements(MainWorkItem mainWorkItem, UltraToolbarsManagerWorkspace ultraToolbarsManagerWorkspace)
        {
            // Sites, invokers, tools and toolbars other than the top-level menu bar and the main
            // toolbar are removed before building again, so elements are not duplicated.
            ClearUIElements(mainWorkItem, ultraToolbarsManagerWorkspace);
            BuildUIElements(mainWorkItem, ultraToolbarsManagerWorkspace);
        }

        public void RefreshUIElementStatus(WorkItem workItem)
        {
            //hide the sub menus first; each one is shown again below as soon as one of its items is shown.  Neccessary for parent nodes which are have no command of their own.
            foreach (KeyValuePair<string, Command> pair in workItem.RootWorkItem.Commands)
            {
                string key = pair.Key;
                Command value = pair.Value;
                if (UIElementInfo.ContainsSubMenu(key))
                {
                    value.Status = CommandStatus.Unavailable;
                }
            }


            foreach (KeyValuePair<string, Command> pair in workItem.RootWorkItem.Commands)
            {
                string key = pair.Key;
                Command value = pair.Value;
                if (!UIElementInfo.ContainsSubMenu(key))
                {
                    if (_uiElements.ContainsKey(key))
                    {
                        value.Status = _uiElements[key].GetCommandStatus();
                        //for menu items that are shown, show their parent sub menus as well
                        if ((value.Status == CommandStatus.Enabled) || (value.Status == CommandStatus.Disabled))
                        {

                            // Only the direct parent of each menu position is enabled; a top-level
                            // menu is never changed here, because its parent enum does not pass
                            // ContainsSubMenu.
                            if (_uiElements[key].MenuPositions.Count > 0)
                            {
                                foreach (Enum eMenuPosition in _uiElements[key].MenuPositions)
                                {
                                    Enum parentMenu = DetermineParentMenuEnum(eMenuPosition);
                                    if (UIElementInfo.ContainsSubMenu(GetMenuSiteName(parentMenu)))
                                    {
                                        //we just want to look at the submenu which would be a child of the top level menu.  the top level menu will be if needed and handled and exceptional case at startup and can be enabled and made visible in the exceptional action
                                        //if we didn't skip this level, then we would be enabling / showing top-level menu for sub menus as well as the regular menu
                                        string commandName = parentMenu.ToString();
                                        //There is always a caption if it contains a submenu.
                                        workItem.RootWorkItem.Commands[commandName].Status = CommandStatus.Enabled;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            //Second, handle navigation bar groups
            bool bFirstGroupFound = false;
            //get the groups from the navbar - only 1 is needed - for now using the primary.
            foreach (object o in workItem.RootWorkItem.UIExtensionSites[GetNavigationBarSiteName(MainNavigationBar)])
            {
                UltraExplorerBarGroup uebg = o as UltraExplorerBarGroup;
                if (uebg != null)
                {
                    uebg.Visible = EvaluateGroupVisibility(uebg.Key);

					if (uebg.Visible && !bFirstGroupFound)
					{
						uebg.Selected= true;
						bFirstGroupFound = true;
					}
                }
            }

            // Raised after every refresh with a null sender, not only after the first build.
            EventHandler handler = UIElementsBuilt;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        #region Shared Data and Validation

        /// <summary>
        /// Subclasses (or any user of code) may wish enabled UI elements which are to be NotShown by default (like New, Open, Save) to
        /// be shown as disabled instead.  The default state when the item is not available is Disabled, but this can be changed
        /// if desired. 
        /// </summary>
        public static UIElementState DefaultStateWhenUnavailable
        {
            get { return _defaultStateWhenUnavailable; }
            set
            {
                // Only Disabled and NotShown are allowed as the fallback state. The value is
                // static, so setting it affects every builder in the process.
                if ((value != UIElementState.Disabled) && (value != UIElementState.NotShown))
                {
                    throw new ArgumentException("Can't make " + 
                        Enum.GetName(typeof(UIElementState), value) + 
                        " the default state for unavailable items.");
                }
                _defaultStateWhenUnavailable = value;
            }
        }

        public delegate bool BuildUIElementHandler(
            UIElementInfo uiElementInfo, 
            MainWorkItem mainWorkItem, 
            UIElementType uiElementType, 
            Enum position, 
            Enum separatorEnum);

        public delegate UIElementState GetUIElementStateHandler(UIElementInfo uiElementInfo);
            
        #endregion Shared Data and Validation
        #endregion Subclass Support

        #region Methods
        /// <summary>
        /// Built lazily on first access from AddNavigationBarGroups. An entry added later with
        /// AddNavigationBarGroup updates the cached object in place, and a later entry with the
        /// same group key replaces an earlier one.
        /// </summary>
        private Dictionary<Enum, NavigationBarGroupInfo> NavbarGroups
		{
			get
			{
				if (_navbarGroups == null)
				{
					//default navbar groups - only needed if these haven't been built
					_navbarGroups = new Dictionary<Enum,NavigationBarGroupInfo>();
					Collection<NavigationBarGroupInfo> navbarGroups = new Collection<NavigationBarGroupInfo>();
					AddNavigationBarGroups(navbarGroups);

                    foreach (NavigationBarGroupInfo navigationBarGroupInfo in navbarGroups)
                    {
                        _navbarGroups[navigationBarGroupInfo.NavigationBarGroup] = navigationBarGroupInfo;
                    }
				}
				return _navbarGroups;
			}
		}

		/// <summary>
		/// Built lazily on first access from AddTopLevelMenus. A later entry with the same menu
		/// position replaces an earlier one.
		/// </summary>
		private Dictionary<Enum, TopLevelMenuInfo> TopLevelMenusInfo
		{
			get 
			{
				if (_topLevelMenusInfo == null)
				{
					//default top-level menus - only needed if these haven't been built
					_topLevelMenusInfo = new Dictionary<Enum, TopLevelMenuInfo>();
					Collection<TopLevelMenuInfo> topMenusInfoList = new Collection<TopLevelMenuInfo>();
					AddTopLevelMenus(topMenusInfoList);
                    foreach (TopLevelMenuInfo topLevelMenuInfo in topMenusInfoList)
                    {
                        _topLevelMenusInfo[topLevelMenuInfo.MenuPosition] = topLevelMenuInfo;
                    }
				}
				return _topLevelMenusInfo;


			}
		}

		private void ClearUIElements(WorkItem mainWorkItem, UltraToolbarsManager ultraToolbarsManagerWorkspace)
		{
            foreach (string sSite in RegisteredSites)
            {
                if (mainWorkItem.UIExtensionSites.Contains(sSite))
                {
                    mainWorkItem.UIExtensionSites[sSite].Clear();
                    mainWorkItem.UIExtensionSites.UnregisterSite(sSite);
                }
            }
            RegisteredSites.Clear();

			foreach (KeyValuePair<string, UIElementInfo> pair in _uiElements)
			{
				pair.Value.RemoveInvokers();
			}

            //clear toplevel menu
            ultraToolbarsManagerWorkspace.Toolbars[TopLevelMenuToolBar.ToString()].Tools.Clear();
			//clear the default toolmenu
			ultraToolbarsManagerWorkspace.Toolbars[MainToolBar.ToString()].Tools.Clear();
			//hide it until things have been loaded.
			ultraToolbarsManagerWorkspace.Toolbars[MainToolBar.ToString()].Visible = false;
			ultraToolbarsManagerWorkspace.NavigationToolbar.Tools.Clear();
			// Toolbars are collected first and removed afterwards because the Toolbars collection
			// is being enumerated.
			List<UltraToolbar> tempList = new List<UltraToolbar>();
			foreach (UltraToolbar toolbar in ultraToolbarsManagerWorkspace.Toolbars)
			{
				if (toolbar.Key != TopLevelMenuToolBar.ToString() && toolbar.Key != MainToolBar.ToString())
				{
					tempList.Add(toolbar);
				}
			}
			foreach (UltraToolbar toolbar in tempList)
			{
				ultraToolbarsManagerWorkspace.Toolbars.Remove(toolbar);
			}
            mainWorkItem.UIExtensionSites[GetToolBarSiteName(MainToolBar)].Clear();
            mainWorkItem.UIExtensionSites[GetToolBarSiteName(TopLevelMenuToolBar)].Clear();
			mainWorkItem.UIExtensionSites[GetNavigationBarSiteName(MainNavigationBar)].Clear();
			ultraToolbarsManagerWorkspace.Tools.Clear();
		}

		private void BuildNavBarGroups(WorkItem mainWorkItem)
		{
			foreach (Enum navBarGroup in Enum.GetValues(NavigationBarGroups.GetType()))
			{
			    NavigationBarGroupInfo navigationBarGroupInfo;
                // Groups are created in the declaration order of the NavigationBarGroups enum, and
                // only when an item was placed in them; a site that already exists is not
                // registered twice.
                if (NavbarGroups.TryGetValue(navBarGroup, out navigationBarGroupInfo) && navigationBarGroupInfo.NeedToMakeGroup)
                {
                    string siteName = GetNavigationBarSiteName(navigationBarGroupInfo.NavigationBarGroup);
                    if (!mainWorkItem.UIExtensionSites.Contains(siteName))
                    {
                        UltraExplorerBarGroup group = new UltraExplorerBarGroup();
                        group.Key = siteName;
                        group.Text = navigationBarGroupInfo.Caption;

                        if (navigationBarGroupInfo.Image != null)
                        {
                            group.Settings.AppearancesLarge.HeaderAppearance.Image = navigationBarGroupInfo.Image;
                            group.Settings.AppearancesSmall.NavigationOverflowButtonAppearance.Image = navigationBarGroupInfo.Image;
                            group.Settings.AppearancesSmall.HeaderAppearance.Image = navigationBarGroupInfo.Image;
                        }
                        
                        mainWorkItem.UIExtensionSites[GetNavigationBarSiteName(MainNavigationBar)].Add(group);
                            
                        OrderedExplorerBarItemCollectionUIAdapter explorerBarItemCollectionUIAdapter =
                            new OrderedExplorerBarItemCollectionUIAdapter(group.Items);

                        mainWorkItem.UIExtensionSites.RegisterSite(siteName, explorerBarItemCollectionUIAdapter);

                        RegisteredSites.Add(siteName);
                    }
                }
			}
		}

		private void BuildTopLevelMenus(WorkItem mainWorkItem)
		{
			foreach (Enum topLevelMenu in Enum.GetValues(TopLevelMenus.GetType()))
			{
			    TopLevelMenuInfo topLevelMenuInfo;
			    // Menus are added to the top-level menu bar in the declaration order of the
			    // TopLevelMenus enum. The site is registered only when the workspace returns a
			    // PopupMenuTool.
			    if (TopLevelMenusInfo.TryGetValue(topLevelMenu, out topLevelMenuInfo) && topLevelMenuInfo.NeedToMakeMenu)
			    {
			        string menuName = GetMenuSiteName(topLevelMenuInfo.MenuPosition);
			        PopupMenuTool popupMenuTool = new PopupMenuTool(menuName);
                    RegisterPopupMenuToHandleSeparators(popupMenuTool);
			        popupMenuTool.SharedProps.Caption = topLevelMenuInfo.Caption;

			        PopupMenuTool menuTool = mainWorkItem.UIExtensionSites[GetToolBarSiteName(TopLevelMenuToolBar)].Add(popupMenuTool);

			        if (menuTool != null)
			        {
			            ToolsCollectionUIAdapter mainMenuToolsCollectionUIAdapter = new ToolsCollectionUIAdapter(menuTool.Tools);

			            mainWorkItem.UIExtensionSites.RegisterSite(menuName, mainMenuToolsCollectionUIAdapter);

			            RegisteredSites.Add(menuName);
			        }
			    }
			}
		}

        /// <summary>
        /// Monitor changes to the underlying commands so that we can adjust separators accordingly.
        /// Usage pattern:  
        ///     registered with verb at start and close and mark the items between these verbs as those we are interested in.
        ///     For UltraToolbars, it would be the before toolbars and after toolaweds events.
        /// </summary>
        /// <param name="popupMenuTool">the popupmenu we are registering for changes on it's constituent command's "changed" event.</param>
        /// <param name="handler">handler to do work when the command status associated with this menu changes</param>
        /// <param name="subscribe">whether we are subscribing (true) or unsubscribing(false)
        /// </param>
        private static void MonitorMenuRelatedCommandChanges(PopupMenuTool popupMenuTool, EventHandler handler, 
            bool subscribe)
        {
            ToolEnumerator toolEnumerator = popupMenuTool.Tools.GetEnumerator();
            while (toolEnumerator.MoveNext())
            {
                ToolBase tool = toolEnumerator.Current;
                UIElementInfo.MenuButtonData menuButtonData =
                    tool.SharedProps.Tag as UIElementInfo.MenuButtonData;
                if (menuButtonData != null)
                {
                    if (subscribe)  //register
                    {
                        menuButtonData.WorkItem.Commands[menuButtonData.UIElementInfo.CommandName].Changed += 
                            handler;
                    }
                    else  //unregister
                    {
                        menuButtonData.WorkItem.Commands[menuButtonData.UIElementInfo.CommandName].Changed -= 
                            handler;
                    }
                }
            }
        }

        internal static void RegisterPopupMenuToHandleSeparators(PopupMenuTool popupMenuTool)
        {
            // One handler instance is shared by the subscribe and unsubscribe calls; a separate
            // lambda for each would leave the subscription in place after the menu closes.
            EventHandler commandChangedHandler = (o, args) =>
                {
                    UpdateMenuWithSeparators(popupMenuTool);
                };

            //register to track changes to the underlying commands affecting visibility - via the toolbars triggered event
            popupMenuTool.BeforeToolDropdown += (o, args) =>
                    {
                        MonitorMenuRelatedCommandChanges(popupMenuTool, commandChangedHandler, true);
                    };

            //unregister
            popupMenuTool.AfterToolCloseup += (o, args) =>
                {
                    MonitorMenuRelatedCommandChanges(popupMenuTool, commandChangedHandler, false);
                };

            //update the separators before the fact and whenever a command's underlying status change while the menu is
            //up (assuming we are registered between opening and closing the menu to listen to the changed event 
            //from underlying commands).

            popupMenuTool.BeforeToolDropdown += (o, args) =>
                {
                    UpdateMenuWithSeparators(popupMenuTool);
                };
        }

        /// <summary>
        /// This case handles top level menu items and popuptools (sub menu items and that they can have separators)
        /// The fix is two fold:  after runtime conditions have been met and we want to rebuild the toolbar (say because a new module was
        /// added), then the topmost popup menu (subtree) will need to remove all references to separators by clearing and rebuilding them.
        /// Understanding an element requires the visible resolved flag interrogated at the last possible moment, since changes may be made to
        /// the underlying command's status and list of menu EnumerationTypes [long story], then what are separators is 
        /// resolved and the separators are made visible and hidden appropriately at runtime.
        /// Note that for popuptools, IsSeparatorVisible
        /// doesn't work for them since the ultratoolbar infrastructure thinks they can't have separators, so we fix that here by using the extra
        /// info provided by us, and we have implemented a way of tracking what separators are before what visible menu item and do this here.
        /// </summary>
        /// <param name="popupMenuTool"></param>
        private static void UpdateMenuWithSeparators(PopupMenuTool popupMenuTool)
        {
            // Extract information about all menu items from UIElementInfo objects in the popupMenuTool.
            // Note:  the following doesn't work with toolbarButtonGroups because they are treated separately from 
            // regular tools and don't implement separators.
            Dictionary<Enum, ToolBase> menuItems = new Dictionary<Enum, ToolBase>();

            ToolEnumerator toolEnumerator = popupMenuTool.Tools.GetEnumerator();
            while (toolEnumerator.MoveNext())
            {
                ToolBase tool = toolEnumerator.Current;
                UIElementInfo.MenuButtonData menuButtonData = tool.SharedProps.Tag as UIElementInfo.MenuButtonData;
                if (menuButtonData != null)
                {
                    menuItems[menuButtonData.Position] = tool;
                }
            }
            if (menuItems.Count == 0)
            {
                return;
            }

            //Now update the underlying nav / menu controls
            Enum menuItemsFirstKey = menuItems.Keys.First();

            bool bFirstItemInMenuOrVisibleSeparator = false;
            bool bMenuItemVisibleBefore = false;

            // The walk follows the declaration order of the enum of the first item, so every item
            // in one popup must come from the same enum type. A separator member only marks the
            // next visible item as first in its group if some earlier item was visible, so there
            // is never a leading separator and runs of separators collapse into one.
            foreach (Enum value in Enum.GetValues(menuItemsFirstKey.GetType()))
            {
                if (IsSeparator(value))
                {
                    //a separator is only shown if a visible menu item came before it
                    bFirstItemInMenuOrVisibleSeparator = bMenuItemVisibleBefore;
                    continue;
                }

                ToolBase tool;
                // Items absent from this popup or hidden at the moment of the check are skipped
                // and do not reset the pending separator, so a separator between two hidden
                // stretches still appears once before the next visible item.
                if (!(menuItems.TryGetValue(value, out tool)) || !(tool.VisibleResolved))
                {
                    //great, these never count and so never trigger separators
                    continue;
                }
                // Every visible item is written, true or false, so a separator left over from an
                // earlier command state is cleared.
                tool.InstanceProps.IsFirstInGroup = bFirstItemInMenuOrVisibleSeparator;
                //set as appropriate - any one can turn the value off or on
                bFirstItemInMenuOrVisibleSeparator = false;
                bMenuItemVisibleBefore = true;
            }
        }

		private void BuildToolbars(WorkItem mainWorkItem, UltraToolbarsManager ultraToolbarsManagerWorkspace)
		{
			foreach (Enum toolBarEnum in Enum.GetValues(ToolBars.GetType()))
			{
			    ToolBarInfo toolBarInfo;
                // Toolbars are created in the declaration order of the ToolBars enum, and only
                // those that received an item.
                if (_toolbarsInfo.TryGetValue(toolBarEnum, out toolBarInfo) && toolBarInfo.NeedToMakeToolBar)
                {
                    string siteName = GetToolBarSiteName(toolBarInfo.ToolBarName);
                    UltraToolbar toolbar = new UltraToolbar(toolBarInfo.ToolBarName.ToString());
                    toolbar.Text = toolBarInfo.Caption;
                    toolbar.DockedColumn = toolBarInfo.DockedColumn;
                    toolbar.DockedRow = toolBarInfo.DockedRow;
                    ultraToolbarsManagerWorkspace.Toolbars.Add(toolbar);
                    mainWorkItem.UIExtensionSites.RegisterSite(siteName, toolbar);

                    RegisteredSites.Add(siteName);
                }
			}
		}

        private void BuildEverythingElse(MainWorkItem mainWorkItem)
		{
			// Toolbars are filled before menus and menus before the navigation bar. The sites they
			// use were registered earlier in BuildUIElements, so the build steps there must keep
			// their order.
			BuildItemsForUIElementType(mainWorkItem, UIElementType.ToolBar);
			BuildItemsForUIElementType(mainWorkItem, UIElementType.Menu);
			BuildItemsForUIElementType(mainWorkItem, UIElementType.NavigationBar);
		}

		private void BuildItemsForUIElementType(MainWorkItem mainWorkItem, UIElementType uiElementType)
		{
            Dictionary<Enum, Dictionary<Enum,UIElementInfo>> buildUIElementsMap = new Dictionary<Enum, Dictionary<Enum, UIElementInfo>>();

            foreach (KeyValuePair<string,UIElementInfo> uiElement in _uiElements)
			{
                uiElement.Value.AddElementsToBuildToMap(buildUIElementsMap, uiElementType);
			}

            foreach (KeyValuePair<Enum, Dictionary<Enum, UIElementInfo>> keyValuePair in buildUIElementsMap)
			{
                Dictionary<Enum, UIElementInfo> dictionary = keyValuePair.Value;
                //each dictionary represents a group or a submenu - parent instance order things by the enumType from which they are derived
                //The dictionary is not in an order which is useful to us
                //the following code iterates in the specific order of the enumeration (order of members of the enumerations)
                //so when we start building the UI it is in the order we expect (as long as sites are created and have members
                //added in the order expected).
			    BuildtemsInOrderlyFashion(mainWorkItem, dictionary, uiElementType);
			}
		}

		private static void BuildtemsInOrderlyFashion(MainWorkItem mainWorkItem, 
            IDictionary<Enum, UIElementInfo> dictionary, 
            UIElementType uiElementType)
		{
			Enum dictionaryFirstKey = null;
            foreach (KeyValuePair<Enum, UIElementInfo> pair in dictionary)
            {
                dictionaryFirstKey = pair.Key;
                break;
            }
            // An empty dictionary has no key from which to read the enum type, so there is nothing
            // to order by.
            if (dictionaryFirstKey == null)
            {
                return; //no elements, so we are done
            }

            Enum separatorEnum = null;
            // Items are built in enum declaration order rather than dictionary order, so the
            // position in the UI follows the order of the enum members. A separator member is
            // passed on to the next item actually built; if that item's builder returns false, the
            // same separator is offered to the item after it.
            foreach (Enum value in Enum.GetValues(dictionaryFirstKey.GetType()))
            {
                UIElementInfo element;
                if (dictionary.TryGetValue(value, out element))
                {
                    if (element.BuildUIElementItem(mainWorkItem, uiElementType, value, separatorEnum))
                    {
                        //value was added, so clear the separatorEnum, else reuse
                        separatorEnum = null;
                    }
                }
                else if (IsSeparator(value))
                {
                    separatorEnum = value;
                }
            }
		}

        private static bool IsSeparator(Enum position)
        {
            // Any member whose name contains "Separator" anywhere counts as a separator, using an
            // ordinal, case-sensitive match.
            return ((position.ToString().IndexOf(Separator, StringComparison.Ordinal)) != -1);
        }

        public Collection<string> RegisteredSites
        {
            get { return _registeredSites; }
        }

        /// <summary>
        /// Property which can be set to determine whether a group should be visible to the user based on a per instance
        /// basis.  Used to show groups to which the user has access - and where an authentication is possible.  Note that
        /// if no group is matching in the predicate, then the call returns false because this becomes part of a "secure by default" 
        /// idiom - i.e. accrete security authorizations by client code.  If no NavigationBarGroupVisibility property is set,
        /// then the default is that all nav bar groups are visible.
        /// </summary>
        public Func<Enum, bool> NavigationBarGroupVisibility
        {
            get;
            set;
        }

        /// <summary>
        /// Command names of the menu items which are always offered.
        /// </summary>
        public HashSet<string> DefaultMenus
        {
            get { return _defaultMenus; }
        }

        /// <summary>
        /// This determines whether the navigation bar group with the given site name should be visible.
        /// </summary>
        /// <param name="navigationBarSiteName"></param>
        /// <returns></returns>
        private bool EvaluateGroupVisibility(string navigationBarSiteName)
        {
            Func<Enum, bool> groupVisibilityHandler = NavigationBarGroupVisibility;
            // With no predicate every group is visible; once one is set, a site name matching no
            // group enum is hidden.
            if (groupVisibilityHandler == null)
            {
                return true;
            }
            
            
            foreach (Enum group in Enum.GetValues(NavigationBarGroups.GetType()))
            {
                if (GetNavigationBarSiteName(group) != navigationBarSiteName)
                {
                    continue;
                }
               return groupVisibilityHandler(group);
            }
            return false;
        }

        private void AddToMap(string commandName, string caption, string imageName, Shortcut shortcut, Privilege privilege, 
            BuildUIElementHandler buildUIElementHandler, 
			params Enum[] positions)
		{
			Collection<Enum> positionsCollection = new Collection<Enum>();
			foreach (Enum position in positions)
			{
				positionsCollection.Add(position);
			}
			UIElementBuilderParams options = new UIElementBuilderParams
			{
                CommandName = commandName, Caption = caption, ImageName = imageName, Shortcut = shortcut, Privilege = privilege, BuildUIElementHandler = buildUIElementHandler, Positions = positionsCollection
			};
            AddToMap(options);
		}


        private void AddToMap(UIElementBuilderParams options)
		{
			List<Enum> menuPositions = new List<Enum>();
			List<Enum> navbarPositions = new List<Enum>();
			List<Enum> toolbarPositions = new List<Enum>();
			PopulateEnumLists(options.Positions, menuPositions, navbarPositions, toolbarPositions);

            // Parent submenus and top-level menus are registered before the item itself so that
            // the item's site exists when it is built.
            foreach (Enum position in menuPositions)
            {
                AddPopupMenuItemsFirst(position);
            }

			UIElementInfo uiElementInfo;
			if (!_uiElements.TryGetValue(options.CommandName, out uiElementInfo))
			{
				uiElementInfo = new UIElementInfo(this);
				_uiElements[options.CommandName] = uiElementInfo;
			}

			uiElementInfo.CommandName = options.CommandName;
			uiElementInfo.DefaultMenus = DefaultMenus;

			// Empty or default options never overwrite earlier values, so repeated Add calls for
			// one command name merge: later non-empty values win and positions accumulate without
			// duplicates.
			if (!string.IsNullOrEmpty(options.Caption))
			{
				uiElementInfo.Caption = options.Caption;
			}
			if (!string.IsNullOrEmpty(options.ImageName))
			{
				uiElementInfo.ImageName = options.ImageName;
			}
			if (options.Shortcut != Shortcut.None)
			{
				uiElementInfo.Shortcut = options.Shortcut;
			}
			if (options.BuildUIElementHandler != null)
			{
				uiElementInfo.BuildUIElementHandler = options.BuildUIElementHandler;
			}


			// A command keeps only one privilege; registering it again with a different privilege
			// object throws, while the same privilege or none is accepted.
			if (options.Privilege != null)
			{
                if (uiElementInfo.Privilege == null)
                {
                    uiElementInfo.Privilege = options.Privilege;
                }
                else if (uiElementInfo.Privilege != options.Privilege)
                {
                    throw new ArgumentException("privilege is already set for this UI element");
                }
			}

			if (options.GetUIElementState != null)
			{
			    uiElementInfo.GetUIElementState = options.GetUIElementState;
			}
			if (options.StateWhenUnavailable != UIElementState.NotSpecified)
			{
			    uiElementInfo.StateWhenUnavailable = options.StateWhenUnavailable;
			}
			if (options.BeforeToolDropDown != null)
			{
			    uiElementInfo.BeforeToolDropDown = options.BeforeToolDropDown;
			}

			foreach (Enum value in menuPositions)
			{
				if (!uiElementInfo.MenuPositions.Contains(value))
				{
					uiElementInfo.MenuPositions.Add(value);
				}
			}
			foreach (Enum value in navbarPositions)
			{
				UpdateElementWithNavbarInfo(value, uiElementInfo);
			}
			foreach (Enum value in toolbarPositions)
			{
				UpdateElementWithToolbarInfo(value, uiElementInfo);
			}
		}

        private void PopulateEnumLists(IEnumerable<Enum> positions,
            ICollection<Enum> menuPositions, ICollection<Enum> navbarPositions, ICollection<Enum> toolbarPositions)
        {
            foreach (Enum position in positions)
            {
                UIElementType st = DetermineUIElementTypeEnumeration(position);
                if (st == UIElementType.Menu)
                {
                    menuPositions.Add(position);
                }
                else if (st == UIElementType.NavigationBar)
                {
                    navbarPositions.Add(position);
                }
                else if (st == UIElementType.ToolBar)
                {
                    toolbarPositions.Add(position);
                }
            }
        }

        private void UpdateElementWithToolbarInfo(Enum toolbarPosition, UIElementInfo uiElementInfo)
        {
            //update so the menu knows about this toolbar
            if (uiElementInfo.ToolBarPositions.Contains(toolbarPosition))
            {
                return;
            }
            uiElementInfo.ToolBarPositions.Add(toolbarPosition);

            //update so the build engine knows to make the toolbar as well
            Enum parentToolbar = DetermineToolBarEnumeration(toolbarPosition);
            if (!MainToolBar.Equals(parentToolbar))
            {
                //ignore if this is our special default toolbar - since we aren't able to automatically move the items that will needed.
                _toolbarsInfo[parentToolbar].NeedToMakeToolBar = true;
            }
        }

        private void UpdateElementWithNavbarInfo(Enum navbarPosition, UIElementInfo uiElementInfo)
        {
            //update so the element knows about this navbar group
            if (uiElementInfo.NavigationBarPositions.Contains(navbarPosition))
            {
                return;
            }
            uiElementInfo.NavigationBarPositions.Add(navbarPosition);

            //update so the build engine knows to make the navbar group as well
            Enum parentNavbarGroup = DetermineGroupEnumeration(navbarPosition);
            NavigationBarGroupInfo navigationBarGroupInfo;
            // A position whose group was never defined still records the position on the element,
            // but no group is flagged for it.
            if (!NavbarGroups.TryGetValue(parentNavbarGroup, out navigationBarGroupInfo))
            {
                return;
            }
            NavbarGroups[parentNavbarGroup].NeedToMakeGroup = true;
        }

        private void AddPopupMenuItemsFirst(Enum menuPosition)
		{
			Enum parentMenuPosition = DetermineParentMenuEnum(menuPosition);
			// A parent that is not a top-level menu value is a submenu: it gets registered as a
			// command of its own under the parent position, so its popup exists before the child
			// item is added to it.
			if (!parentMenuPosition.GetType().Equals(TopLevelMenus.GetType()))
			{
                string siteName = parentMenuPosition.ToString();
                string captionForSubmenu = parentMenuPosition.ToString();
                if (_uiElements.ContainsKey(siteName))
                {
                    captionForSubmenu = _uiElements[siteName].Caption;
                }
                else if (_mapOfSubmenuCaptions.ContainsKey(parentMenuPosition))
                {
                    captionForSubmenu = _mapOfSubmenuCaptions[parentMenuPosition];
                }
                else
                {
                    // Used only when the submenu has no registered command caption and no caption
                    // from DefineSubmenuCaption, so the caption falls back to a transformed enum
                    // name.
                    if (UIElementInfo.ContainsSubMenu(captionForSubmenu))
                    {
                        // The trailing seven characters are stripped because a name that passes
                        // ContainsSubMenu carries that suffix, so a caption is built from the rest
                        // of the enum name. If the suffix length used by ContainsSubMenu changes,
                        // this count must change with it.
                        captionForSubmenu = captionForSubmenu.Substring(0, captionForSubmenu.Length - 7);
                    }
                    captionForSubmenu = CamelToSpaceUnderBarToAmpersand(captionForSubmenu);
                }


			    Privilege menuPrivilege = GetSubmenuPrivilege(siteName);
                // This re-enters Add and so AddToMap, which resolves the parent's own parent in
                // turn; nested submenus are therefore registered from the outermost level inwards.
                Add(siteName, captionForSubmenu, menuPrivilege, parentMenuPosition);
			}
			else
			{
				//top level menu - mark it as needed
			    Enum topLevelMenu = DetermineMenuEnumeration(menuPosition);
			    TopLevelMenuInfo topLevelMenuInfo;
                if (TopLevelMenusInfo.TryGetValue(topLevelMenu, out topLevelMenuInfo))
                {
                    topLevelMenuInfo.NeedToMakeMenu = true;
                }
			}
		}

        /// <summary>
        /// Custom identifier for determining whether the user has access to a particualr popup menu item or not.
        /// </summary>
        /// <param name="menuCommandName"></param>
        /// <returns></returns>
        protected virtual Privilege GetSubmenuPrivilege(string menuCommandName)
        {
            return null;
        }


        #endregion Methods

		#region Statics
		private static bool IsCamelCase(string stringin)
		{
			if (stringin.Length <= 2)
			{
                return false;
            }
            // The first character is dropped so that an initial capital alone does not count; the
            // rest must mix upper and lower case. Strings of two characters or fewer are never
            // treated as camel case.
            stringin = stringin.Remove(0, 1);
			bool isUpper = char.IsUpper(stringin[0]);

			for (int i = 1; i < stringin.Length; i++)
			{
				if (char.IsUpper(stringin[i]) != isUpper)
				{
					return true;
				}
			}
			return false;
		}
		
		private static string CamelToSpaceUnderBarToAmpersand(string parentMenuCaption)
		{
			// Trim returns a new string and its result is not kept, so surrounding whitespace
			// stays in the caption.
			parentMenuCaption.Trim();

			//replace the underbar characters with ampersands
			parentMenuCaption = parentMenuCaption.Replace('_', '&');

			//now if we have CheckBaloonTip, create a string with spaces as appropriate and ampersand intact if needed

			if (IsCamelCase(parentMenuCaption))
			{
				// Starting at 1 and stopping before the last character means the first and last
				// characters never get a space in front. Each insert lengthens the string, so i is
				// stepped past the inserted space.
				for (int i = 1; i < parentMenuCaption.Length - 1; i++)
				{
					if (char.IsUpper(parentMenuCaption[i]))
					{
						if (parentMenuCaption[i - 1] == '&')
						{
							// When the capital follows a mnemonic ampersand the space goes before
							// the ampersand, keeping the mnemonic attached to its letter; only
							// that first such case is handled before the loop stops.
							parentMenuCaption = parentMenuCaption.Insert(i - 1, " ");
							++i;
							break;
						}
						{
							parentMenuCaption = parentMenuCaption.Insert(i, " ");
							++i;
						}
					}
				}
			}
			return parentMenuCaption;

		}

        private static void ValidateNavBarGroupParameters(string caption, object navbarGroup, string imageName)
        {
            if (string.IsNullOrEmpty(caption))
            {
                throw new ArgumentException("caption is invalid", "caption");
            }
            if (navbarGroup == null)
            {
                throw new ArgumentNullException("navbarGroup");
            }
            if (string.IsNullOrEmpty(imageName))
            {
                throw new ArgumentException("imageName is invalid", "imageName");
            }
        }

        private static void ValidateTopLevelMenuParameters(string caption, object menuPosition)
        {
            if (string.IsNullOrEmpty(caption))
            {
                throw new ArgumentException("caption is invalid", "caption");
            }
            if (menuPosition == null)
            {
                throw new ArgumentNullException("menuPosition");
            }
        }

        private static void ValidateToolbarParameters(string caption, object toolbarName, int dockedRow, int dockedColumn)
        {
            if (string.IsNullOrEmpty(caption))
            {
                throw new ArgumentException("caption is invalid", "caption");
            }
            if (toolbarName == null)
            {
                throw new ArgumentNullException("toolbarName");
            }
            if (dockedRow < 0)
            {
                throw new ArgumentException("dockedRow is invalid", "dockedRow");
            }
            if (dockedColumn < 0)
            {
                throw new ArgumentException("dockedColumn is invalid", "dockedColumn");
            }
        }



        private void ValidateAddParameters(string commandName, string caption, IEnumerable<Enum> positions)
        {
            if (string.IsNullOrEmpty(caption))
            {
                throw new ArgumentException("caption is invalid", "caption");
            }
            if (string.IsNullOrEmpty(commandName))
            {
                throw new ArgumentException("commandName is invalid", "commandName");
            }
            // A null position list is accepted here but would fail later in AddToMap when it is
            // enumerated.
            if (positions == null)
            {
                return;
            }
            // The result is discarded; the loop only makes the subclass classify each position up
            // front, so any exception it throws for an unknown position surfaces at Add time.
            foreach (Enum position in positions)
            {
                UIElementType val = DetermineUIElementTypeEnumeration(position);
            }
        }
        #endregion Statics

        #region Event Handlers

        public event EventHandler<UIElementSecurityEventArgs> DetermineUIElementSecurity;

        public void RaiseDetermineUIElementSecurityEvent(UIElementSecurityEventArgs uiElementSecurityEventArgs)
        {
            EventHandler<UIElementSecurityEventArgs> determineSecurityEvent = DetermineUIElementSecurity;
            if (determineSecurityEvent != null)
            {
                determineSecurityEvent(null, uiElementSecurityEventArgs);
            }
        }

        public event EventHandler UIElementsBuilt;


        public string GetMenuSiteName(Enum menuEnum)
        {
            // These suffixes form the site keys; the same enum always yields the same name, so
            // registration and lookup must both go through these methods.
            return menuEnum +  "MenuSiteName";
        }

        public string GetNavigationBarSiteName(Enum navbarGroup)
        {
            return navbarGroup + "NavbarSiteName";
        }

        public string GetToolBarSiteName(Enum toolbarNames)
        {
            return toolbarNames + "ToolbarSiteName";
        }

        #endregion Event Handlers

		#region Classes

        /// <summary>
        /// stores data on a navigation bar group.  subclasses of UIElementBuilder
        /// usually use these objects.
        /// </summary>
        protected class NavigationBarGroupInfo
        {
            public NavigationBarGroupInfo(string caption, Enum navigationBarGroup, string imageName)
            {
                Caption = caption;
                NavigationBarGroup = navigationBarGroup;
                ImageName = imageName;
                // The image is loaded once at construction; changing ImageName later does not
                // reload it.
                Image = ResourceLoader.LoadImage(ImageName, ResourceLoader.ImageTypes.MediumGlass);
            }
            public NavigationBarGroupInfo(string caption, Enum navigationBarGroup, Image image)
            {
                Caption = caption;
                NavigationBarGroup = navigationBarGroup;
                Image = image;
            }
            public string Caption { get; set; }
            public Enum NavigationBarGroup { get; set; }
            public string ImageName { get; set; }
            public bool NeedToMakeGroup { get; set; }
            public Image Image { get; set; }
        }

        /// <summary>
        /// Stores data on the top-level menu - i.e. the actual menus in the menu bar.  Subclasses of
        /// UIElementBuilder usually use these objects.
        /// </summary>
        protected class TopLevelMenuInfo
        {
            #region Private Variables
            private string _caption;

            /// <summary>
            /// e.g. AdminTopNode for administration menu
            /// </summary>
            private Enum _mainMenuStrip;
            private bool _needToMakeMenu;
            #endregion Private Variables

            #region Constructors
            public TopLevelMenuInfo(string caption, Enum mainMenuStrip) : this(caption, mainMenuStrip, false)
            {
            }
            public TopLevelMenuInfo(string caption, Enum mainMenuStrip, bool needToMakeMenu)
            {
                _caption = caption;
                _mainMenuStrip = mainMenuStrip;
                _needToMakeMenu = needToMakeMenu;
            }
            #endregion Constructors

            #region Public Methods
            public string Caption
            {
                get { return _caption; }
                set { _caption = value; }
            }
            public Enum MenuPosition
            {
                get { return _mainMenuStrip; }
                set { _mainMenuStrip = value; }
            }
            public bool NeedToMakeMenu
            {
                get { return _needToMakeMenu; }
                set { _needToMakeMenu = value; }
            }
            #endregion Public Methods
        }
		protected class ToolBarInfo
		{
            private string _caption;
            private int _dockedColumn;
            private int _dockedRow;
            private bool _needToMakeToolbar;
            private Enum _toolbarName;

            public string Caption
            {
                get { return _caption; }
                set { _caption = value; }
            }
            public Enum ToolBarName
            {
                get { return _toolbarName; }
                set { _toolbarName = value; }
            }
		    public int DockedRow
			{
                get { return _dockedRow; }
                set { _dockedRow = value; }
			}
			public int DockedColumn
			{
                get { return _dockedColumn; }
                set { _dockedColumn = value; }
			}

			public bool NeedToMakeToolBar
			{
                get { return _needToMakeToolbar; }
                set { _needToMakeToolbar = value; }
			}

		}

        #endregion Classes
	}
}
