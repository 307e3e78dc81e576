using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Shell.WorkItems;
using Infragistics.Practices.CompositeUI.WinForms.UIElements;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;

namespace TelveTro.Common.Shell
{
    /// <summary>
    /// Class to store data pertaining to UI elements, such as menu items
    /// and toolbar buttons.
    /// </summary>
    public class UIElementInfo
    {
        #region Fields
        /// <summary>
        /// Function to call if the UI element material happens to
        /// require customized building.
        /// </summary>
        private UIElementBuilder.BuildUIElementHandler _buildUIElementHandler;

        /// <summary>
        /// Caption to show on the UI element.
        /// </summary>
        private string _caption;

        /// <summary>
        /// Command name to use for the UI element.
        /// </summary>
        private string _commandName;

        /// <summary>
        /// Name of the image file (without path) to show for the UI element.
        /// </summary>
        private string _imageName;

        /// <summary>
        /// UI element caption without menu and submenu ampersands.
        /// </summary>
        private string _nonMenuCaption;

        /// <summary>
        /// Privileges required by the UI element.
        /// </summary>
        private Privilege _privilege;

        /// <summary>
        /// Keyboard shortcut for the UI element (mostly suited for
        /// menu items).
        /// </summary>
        private Shortcut _shortcut;

        /// <summary>
        /// State of the UI element when it is unauthorized.
        /// </summary>
        private UIElementState _stateWhenUnavailable;

        /// <summary>
        /// Collection of menu positions where UI element should appear.
        /// </summary>
        private readonly Collection<Enum> _menuPositions = new Collection<Enum>();

        /// <summary>
        /// Collection of navigation bar positions where UI element should appear.
        /// </summary>
        private readonly Collection<Enum> _navBarPositions = new Collection<Enum>();

        /// <summary>
        /// Collection of toolbar positions where UI element should appear.
        /// </summary>
        private readonly Collection<Enum> _toolbarPositions = new Collection<Enum>();

        /// <summary>
        /// List of invokers added for the underlying command.
        /// </summary>
        private readonly List<InvokerItem> _addedInvokers = new List<InvokerItem>();

        /// <summary>
        /// Object that handles actual UI element building.
        /// </summary>
        private readonly IUIElementBuilder _elementBuilder;

        /// <summary>
        /// UI element state determined from privileges attached to this instance of UIElementInfo.
        /// </summary>
        private UIElementState _privilegeUiElementState;
        #endregion

        /// <summary>
        /// Constructor: creates a new instance of UIElementInfo.
        /// </summary>
        /// <param name="elementBuilder"></param>
        public UIElementInfo(IUIElementBuilder elementBuilder)
        {
            // The builder is kept for the instance's lifetime; security events, site names and
            // parent enumerations are all resolved through it, so it must not be null.
            _elementBuilder = elementBuilder;
        }

        /// <summary>
        /// Caption (with ampersand) of the UI element shown to the user.
        /// </summary>
        public string GlossaryCaption
        {
            get
            {
                // Translation runs on every read, so the caption follows the current glossary
                // rather than the one in force when the element was built.
                return GlossaryTerms.Instance.Translate(Caption);
            }
        }

        /// <summary>
        /// Non-menu caption (without ampersand) translated for display to the user.
        /// </summary>
        public string NonMenuGlossaryCaption
        {
            get
            {
                return GlossaryTerms.Instance.Translate(NonMenuCaption);
            }
        }

        #region Properties

        /// <summary>
        /// Non-menu caption (without ampersand)
        /// </summary>
        public string NonMenuCaption
        {
            get { return _nonMenuCaption; }
        }

        /// <summary>
        /// Caption (with ampersand) of the UI element.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = _nonMenuCaption = value;

                // If value is null there is nothing more to do.
                if (value == null)
                    return;

                // Remove "submenu" when we use the string for a menu command ID.
                if (value.EndsWith("Submenu", StringComparison.Ordinal) || value.EndsWith("SubMenu", StringComparison.Ordinal))
                {
                    // Seven is the length of both "Submenu" and "SubMenu", so either suffix is cut
                    // exactly; for "Tools Submenu" this leaves "Tools " and the trim gives
                    // "Tools".
                    value = value.Remove(value.Length - 7, 7);
                    value = value.Trim();

                    // Both captions are reset to the shortened text so the ampersand pass below
                    // works on the text without the suffix.
                    _caption = _nonMenuCaption = value;
                }

                // Single ampersands are taken out of the nonmenu caption,
                // while a double ampersand is reduced to a single one.
                StringBuilder menuCaptionBuilder = new StringBuilder();
                char previousChar = '\0';
                foreach (char c in value)
                {
                    // A character is kept unless it is a lone ampersand; an ampersand that follows
                    // a skipped one is kept, so "Save && &Close" becomes "Save & Close".
                    if (previousChar == '&' || c != '&')
                    {
                        // Resetting to '\0' after any kept character stops a third ampersand in a
                        // row from pairing with the second one.
                        previousChar = '\0';
                        menuCaptionBuilder.Append(c);
                    }
                    else
                    {
                        previousChar = c;
                    }
                }

                _nonMenuCaption = menuCaptionBuilder.ToString();
            }
        }

        /// <summary>
        /// File name (without path) of the image to use with this UI element.
        /// </summary>
        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }

        /// <summary>
        /// Command name to use for the UI element.
        /// </summary>
        public string CommandName
        {
            get { return _commandName; }
            set { _commandName = value; }
        }

        /// <summary>
        /// Collection of default menu commands.
        /// </summary>
        public HashSet<string> DefaultMenus { get; set; }

        /// <summary>
        /// One or more menu positions this UI element should register with.
        /// </summary>
        public Collection<Enum> MenuPositions
        {
            get { return _menuPositions; }
        }

        /// <summary>
        /// One or more navigation bar positions this UI element should register with.
        /// </summary>
        public Collection<Enum> NavigationBarPositions
        {
            get { return _navBarPositions; }
        }

        /// <summary>
        /// One or more toolbar positions this UI element should register with.
        /// </summary>
        public Collection<Enum> ToolBarPositions
        {
            get { return _toolbarPositions; }
        }

        /// <summary>
        /// Keyboard shortcut for the UI element (mostly suited for menu items).
        /// </summary>
        public Shortcut Shortcut
        {
            get { return _shortcut; }
            set { _shortcut = value; }
        }

        /// <summary>
        /// Privileges required to use the UI element.
        /// </summary>
        public Privilege Privilege
        {
            get { return _privilege; }
            set { _privilege = value; }
        }

        /// <summary>
        /// Function called to determine the state of the UI element.
        /// This supersedes any security privileges set for the UI element,
        /// except as detailed by <see cref="TelveTro.Common.Controls.CommonServiceManager.IsCurrentAuthorizationTokenActive"/>.
        /// </summary>
        public Func<UIElementInfo, UIElementState> GetUIElementState { get; set; }

        /// <summary>
        /// Function to call if this UI element happens to require
        /// customized building.
        /// </summary>
        public UIElementBuilder.BuildUIElementHandler BuildUIElementHandler
        {
            get { return _buildUIElementHandler; }
            set { _buildUIElementHandler = value; }
        }

        /// <summary>
        /// State to use if the current user lacks privileges for this UI element.
        /// </summary>
        public UIElementState StateWhenUnavailable
        {
            get
            {
                // NotSet means no value was assigned, so the builder-wide default applies until
                // one is.
                return _stateWhenUnavailable == UIElementState.NotSpecified ? UIElementBuilder.DefaultStateWhenUnavailable : _stateWhenUnavailable;
            }
            set
            {
                // Only Disabled and NotShown are accepted; Enabled or NotSet here would make an
                // unauthorized element usable or leave its state undefined.
                if (value != UIElementState.Disabled && value != UIElementState.NotShown)
                    throw new ArgumentException("Can't make " + Enum.GetName(typeof(UIElementState), value) + " the default state for unavailable items.");
                _stateWhenUnavailable = value;
            }
        }

        #endregion

        /// <summary>
        /// Create the UI element in our host application.
        /// </summary>
        /// <param name="mainWorkItem">
        /// MainWorkItem for the context of the runtime application.
        /// </param>
        /// <param name="uiElementType">
        /// Type of UI element to build.
        /// </param>
        /// <param name="position">
        /// Parent menu position for this UI element.
        /// It is critical that the value here not be null, otherwise an
        /// exception will be thrown.
        /// </param>
        /// <param name="separatorEnum">
        /// Separator to use in conjunction with this UI element.
        /// </param>
        /// <returns>
        /// True if UI element is built.
        /// </returns>
        internal bool BuildUIElementItem(MainWorkItem mainWorkItem, UIElementType uiElementType, Enum position, Enum separatorEnum)
        {
            // The state is worked out once per build and passed to the type-specific builders, so
            // menu, toolbar and navbar see the same result.
            UIElementState uiElementState = GetUIElementPrivilegeState();

            if (uiElementState == UIElementState.NotShown)
            {
                // A hidden element that is a submenu position is still built, so its children keep
                // a site to register into; hiding it here would orphan them.
                if (!ContainsSubMenu(position.ToString()))
                {
                    // The command may not be registered yet; excluding it only when present avoids
                    // an indexer failure on an unknown name.
                    if (mainWorkItem.Commands.Contains(CommandName))
                        mainWorkItem.Commands[CommandName].Status = CommandStatus.Excluded;

                    return false;
                }
            }

            // A custom handler that returns true replaces the standard building entirely;
            // returning false falls through to the default builders below.
            if (BuildUIElementHandler != null && BuildUIElementHandler.Invoke(this, mainWorkItem, uiElementType, position, separatorEnum))
                return true;

            switch (uiElementType)
            {
                case UIElementType.Menu:
                    BuildMenuItem(mainWorkItem, position, uiElementState);
                    break;
                case UIElementType.ToolBar:
                    BuildToolbarItem(mainWorkItem, position, separatorEnum, uiElementState);
                    break;
                case UIElementType.NavigationBar:
                    BuildNavbarItem(mainWorkItem, position, separatorEnum, uiElementState);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Remove invokers added during call to BuildUIElementItem.
        /// </summary>
        internal void RemoveInvokers()
        {
            foreach (InvokerItem invokerItem in _addedInvokers)
            {
                // This indexes the command by the current CommandName, so the name must not change
                // between building and removal or the lookup targets a different command.
                invokerItem.MainWorkItem.Commands[CommandName].RemoveInvoker(invokerItem.Invoker, invokerItem.EventName);
            }

            // Don't call RemoveInvoker on the InvokerItem objects more than once,
            // and don't retain them past their "shelf life" in general.
            _addedInvokers.Clear();
        }

        /// <summary>
        /// Registers this element under the parent site of each of its positions for the given
        /// container type, so the builder can later walk sites and build their elements.
        /// </summary>
        internal void AddElementsToBuildToMap(Dictionary<Enum, Dictionary<Enum, UIElementInfo>> uiSites, UIElementType uiElementType)
        {
            switch (uiElementType)
            {
                case UIElementType.Menu:
                    AddElementsToBuildToMapHelper(uiSites, _menuPositions, uiElementType);
                    break;
                case UIElementType.NavigationBar:
                    AddElementsToBuildToMapHelper(uiSites, _navBarPositions, uiElementType);
                    break;
                case UIElementType.ToolBar:
                    AddElementsToBuildToMapHelper(uiSites, _toolbarPositions, uiElementType);
                    break;
            }
        }

        /// <summary>
        /// Create command status object for our workitem.
        /// </summary>
        /// <returns>
        /// Command status object.
        /// </returns>
        internal CommandStatus GetCommandStatus()
        {
            // DefaultMenus must be set before this is called. Default menu commands are always
            // available, whatever privileges or state callbacks say.
            if (DefaultMenus.Contains(CommandName))
                return CommandStatus.Available;

            // The event args only accept more restrictive states, so the callback result below can
            // tighten the privilege state but never loosen it.
            UIElementSecurityEventArgs uiseEA = new UIElementSecurityEventArgs(CommandName)
                                                {
                                                    UIElementState = PrivilegeUIElementState
                                                };

            if (GetUIElementState != null)
                uiseEA.UIElementState = GetUIElementState(this);

            // Any state other than Enabled or Disabled, including NotSet, maps to Excluded.
            if (uiseEA.UIElementState == UIElementState.Enabled)
                return CommandStatus.Available;
            if (uiseEA.UIElementState == UIElementState.Disabled)
                return CommandStatus.Disabled;

            return CommandStatus.Excluded;
        }

        internal BeforeToolDropdownEventHandler BeforeToolDropDown
        {
            get;
            set;
        }

        /// <summary>
        /// Subscribers to the security event may raise the state first; the assignments after the
        /// event can then only restrict it further, never undo a subscriber's restriction.
        /// </summary>
        private UIElementState GetUIElementPrivilegeState()
        {
            UIElementSecurityEventArgs uiseEA = new UIElementSecurityEventArgs(CommandName);
            _elementBuilder.RaiseDetermineUIElementSecurityEvent(uiseEA);

            // An element with no privilege is treated as Enabled, though a subscriber may already
            // have set a stricter state.
            if (Privilege == null)
                uiseEA.UIElementState = UIElementState.Enabled;
            else
            {
                uiseEA.UIElementState = PrivilegeUIElementState;

                // NotSet here means no authorization token is active yet; only default menus are
                // shown before login.
                if (uiseEA.UIElementState == UIElementState.NotSpecified)
                    uiseEA.UIElementState = DefaultMenus.Contains(CommandName) ? UIElementState.Enabled : UIElementState.NotShown;
            }

            return uiseEA.UIElementState;
        }

        /// <summary>
        /// UI element state determined from privileges.
        /// </summary>
        private UIElementState PrivilegeUIElementState
        {
            get
            {
                // The result is cached only once a token is active, so states read before login
                // are not kept and are recomputed after login.
                if (CommonServiceManager.IsCurrentAuthorizationTokenActive && _privilegeUiElementState == UIElementState.NotSpecified)
                {
                    // Once cached, the value is not re-evaluated if the user's privileges change
                    // while the token stays active.
                    if (Privilege == null || CommonServiceManager.CurrentDataService.Authorization.Privileges.HasRole(Privilege))
                    {
                        _privilegeUiElementState = UIElementState.Enabled;
                    }
                    else
                    {
                        // Takes the configured unavailable state, or the builder default when none
                        // was set.
                        _privilegeUiElementState = StateWhenUnavailable;
                    }
                }

                return _privilegeUiElementState;
            }
        }

        /// <summary>
        /// Each added invoker is recorded so RemoveInvokers can detach exactly the pairs added
        /// during building.
        /// </summary>
        private void AddInvoker(MainWorkItem mainWorkItem, Object invoker, string eventName)
        {
            mainWorkItem.Commands[CommandName].AddInvoker(invoker, eventName);
            _addedInvokers.Add(new InvokerItem(mainWorkItem, invoker, eventName));
        }

        private void BuildNavbarItem(MainWorkItem mainWorkItem, Enum position, Enum separatorEnum, UIElementState uiElementState)
        {
            Enum siteGroupEnum = _elementBuilder.DetermineGroupEnumeration(position);
            string siteName = _elementBuilder.GetNavigationBarSiteName(siteGroupEnum);

            // Navbar group(s) may have been registered only if user has proper
            // credentials.
            if (!mainWorkItem.UIExtensionSites.Contains(siteName))
                return;

            if (separatorEnum != null)
            {
                // For a separator named "GeneralSeparator" the label becomes "General".
                string separatorText = separatorEnum.ToString().Replace("Separator", "");

                UltraExplorerBarItem separator = new UltraExplorerBarItem();
                separator.Settings.Style = ItemStyle.Separator;
                separator.Text = separatorText;

                mainWorkItem.UIExtensionSites[siteName].Add(separator);
            }

            UltraExplorerBarItem uebItem = new UltraExplorerBarItem(CommandName);
            uebItem.Settings.Style = ItemStyle.Button;
            uebItem.Text = NonMenuGlossaryCaption;
            if (!string.IsNullOrEmpty(ImageName))
                uebItem.Settings.AppearancesSmall.Appearance.Image = ResourceLoader.LoadImage(ImageName, ResourceLoader.ImageTypes.LargeImage);

            if (uiElementState == UIElementState.Disabled)
            {
                uebItem.Settings.Enabled = Infragistics.Win.DefaultableBoolean.False;
            }

            mainWorkItem.UIExtensionSites[siteName].Add(uebItem);
            AddInvoker(mainWorkItem, uebItem, "ItemClick");
        }

        private void BuildToolbarItem(MainWorkItem mainWorkItem, Enum position, Enum separatorEnum, UIElementState uiElementState)
        {
            // Use widely understood ToolbarItem postfix because it is very unlikely
            // that GetCommandStatus above has been called with CommandName + ToolbarItem,
            // the tool's key.
            ButtonTool tool = new ButtonTool(CommandName + "ToolbarItem");
            if (!string.IsNullOrEmpty(ImageName))
            {
                tool.SharedProps.AppearancesSmall.Appearance.Image = ResourceLoader.LoadImage(ImageName);
                tool.SharedProps.AppearancesLarge.Appearance.Image = ResourceLoader.LoadImage(ImageName, ResourceLoader.ImageTypes.LargeImage);
            }
            // For us to have toolbar buttons with dropdown options non-context-
            // sensitive, the code here needs to be restructured so that we can
            // "set" the tool caption elsewhere.  That is because the pinning
            // of the button occurs here, after which we can't change certain
            // settings.
            tool.SharedProps.Caption = NonMenuGlossaryCaption;
            // The image is shown only when the tool appears inside a menu; on the toolbar itself
            // the caption is used.
            tool.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyInMenus;

            Enum parentToolbarEnum = _elementBuilder.DetermineParentToolBarEnum(position);
            string siteName = _elementBuilder.GetToolBarSiteName(parentToolbarEnum);

            // Add may return a tool other than the one passed in; the returned instance is the one
            // wired to the command and flagged as first in group.
            ButtonTool retval = mainWorkItem.UIExtensionSites[siteName].Add(tool);
            if (retval != null && separatorEnum != null)
            {
                // A toolbar separator is drawn as a group start on the button rather than as a
                // separate tool.
                retval.InstanceProps.IsFirstInGroup = true;
            }

            if (CommandName != null)
            {
                // When Add returns something other than a ButtonTool, retval is null and the
                // command still receives a null invoker.
                AddInvoker(mainWorkItem, retval, "ToolClick");

                if (uiElementState == UIElementState.Disabled)
                {
                    mainWorkItem.Commands[CommandName].Status = CommandStatus.Disabled;
                }
            }
        }

        /// <summary>
        /// Matches "Submenu" or "SubMenu" anywhere in the text, not only at the end, so position
        /// names containing it elsewhere also count as submenus.
        /// </summary>
        internal static bool ContainsSubMenu(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;

            return s.Contains("Submenu") || s.Contains("SubMenu");
        }

        private void BuildMenuItem(MainWorkItem mainWorkItem, Enum position, UIElementState uiElementState)
        {
            ToolBase tool;
            if (ContainsSubMenu(position.ToString()))
            {
                // PopupMenuTool key requires GoPostfix since that is what  is necessary
                // for responses to menu events.
                PopupMenuTool t = new PopupMenuTool(CommonWorkItemBase.BuildMenuKey(CommandName));
                UIElementBuilder.RegisterPopupMenuToHandleSeparators(t);

                tool = t;
            }
            else
            {
                ButtonTool t = new ButtonTool(CommonWorkItemBase.BuildMenuKey(CommandName));
                tool = t;
            }
            // The tag carries the owning info, position and work item so menu click handlers can
            // locate their context from the tool.
            tool.SharedProps.Tag = new MenuButtonData { UIElementInfo = this, Position = position, WorkItem = mainWorkItem };

            tool.SharedProps.Caption = GlossaryCaption;
            tool.SharedProps.Shortcut = Shortcut;
            if (!string.IsNullOrEmpty(ImageName))
            {
                tool.SharedProps.AppearancesSmall.Appearance.Image = ResourceLoader.LoadImage(ImageName);
                tool.SharedProps.AppearancesLarge.Appearance.Image = ResourceLoader.LoadImage(ImageName, ResourceLoader.ImageTypes.LargeImage);
            }

            object toolResult = AddButtonToExtensionSite(mainWorkItem, tool, position);

            ToolBase postedTool = toolResult as ToolBase;

            if(postedTool != null && BeforeToolDropDown != null)
            {
                // Attaching the handler to the owning menu fires it for every tool in that menu,
                // not only this one.
                postedTool.OwningMenu.BeforeToolDropdown += new BeforeToolDropdownEventHandler(BeforeToolDropDown);
            }

            if (CommandName != null)
            {
                AddInvoker(mainWorkItem, toolResult, "ToolClick");
            }

            // Submenus are ALWAYS disabled.
            if (tool is PopupMenuTool)
            {
                // A submenu's own command is always excluded; submenus only open their children.
                // CommandName must be registered or this indexer fails.
                mainWorkItem.Commands[CommandName].Status = CommandStatus.Excluded;
            }
            else
            {
                if (uiElementState == UIElementState.Disabled)
                {
                    mainWorkItem.Commands[CommandName].Status = CommandStatus.Disabled;
                }
            }
        }

        private object AddButtonToExtensionSite(WorkItem mainWorkItem, ToolBase toolBase, Enum menuPosition)
        {
            Enum parentMenuEnum = _elementBuilder.DetermineParentMenuEnum(menuPosition);
            string parentMenuSiteName = _elementBuilder.GetMenuSiteName(parentMenuEnum);

            ToolBase retval = mainWorkItem.UIExtensionSites[parentMenuSiteName].Add(toolBase);

            PopupMenuTool popupSubmenu = retval as PopupMenuTool;
            // A submenu registers its tools collection as a new extension site named after its
            // position, so child elements can add into it; the name is also recorded with the
            // builder.
            if (ContainsSubMenu(menuPosition.ToString()) && popupSubmenu != null)
            {
                string parentSiteName = _elementBuilder.GetMenuSiteName(menuPosition);
                ToolsCollectionUIAdapter toolsCollectionUIAdapter = new ToolsCollectionUIAdapter(popupSubmenu.Tools);
                mainWorkItem.UIExtensionSites.RegisterSite(parentSiteName, toolsCollectionUIAdapter);

                _elementBuilder.RegisteredSites.Add(parentSiteName);
            }

            // Adding a child under a submenu makes the parent's command available, which lifts the
            // exclusion a hidden submenu got when it was built.
            if (ContainsSubMenu(parentMenuSiteName))
            {
                string s = parentMenuEnum.ToString();
                mainWorkItem.Commands[s].Status = CommandStatus.Available;
            }

            return retval;
        }

        /// <summary>
        /// A later element with the same parent site and position replaces an earlier one in the
        /// map.
        /// </summary>
        private void AddElementsToBuildToMapHelper(IDictionary<Enum, Dictionary<Enum, UIElementInfo>> uiSites, IEnumerable<Enum> positions, UIElementType uiElementType)
        {
            foreach (Enum position in positions)
            {
                Enum parentSiteEnum = _elementBuilder.DetermineParentSiteEnum(position, uiElementType);

                Dictionary<Enum, UIElementInfo> uiElements;
                if (!uiSites.TryGetValue(parentSiteEnum, out uiElements))
                {
                    uiElements = new Dictionary<Enum, UIElementInfo>();
                    uiSites[parentSiteEnum] = uiElements;
                }

                // At this point, if there is something wrong with the attribute markings, this is where we
                // should fail because we don't have any place to use the UIElementInfo instance.
                uiElements[position] = this;
            }
        }

        #region Inner classes
        /// <summary>
        /// Helper class to store data used for menu button clicks.
        /// </summary>
        internal class MenuButtonData
        {
            /// <summary>
            /// UIElementInfo instance that is the owner of the button.
            /// </summary>
            public UIElementInfo UIElementInfo { get; set; }

            /// <summary>
            /// Enumeration value from the mitool enumeration to identify
            /// where the button is located.
            /// </summary>
            public Enum Position { get; set; }

            /// <summary>
            /// Place to hold a reference to the work item instance that
            /// "owns" the button.
            /// </summary>
            public WorkItem WorkItem { get; set; }
        }

        /// <summary>
        /// Helper class to track invokers added for UI element.
        /// </summary>
        private class InvokerItem
        {
            /// <summary>
            /// Object from which an event is being invoked.
            /// </summary>
            private readonly object _invoker;

            /// <summary>
            /// Name of event is being invoked.
            /// </summary>
            private readonly string _eventName;

            /// <summary>
            /// Work item this invoker impacts.
            /// </summary>
            private readonly MainWorkItem _mainWorkItem;

            /// <summary>
            /// Constructor: creates a new instance of InvokerItem.
            /// </summary>
            /// <param name="mainWorkItem">
            /// Main work item for the application this instance of InvokerItem
            /// tracks an invoker.
            /// </param>
            /// <param name="invoker">
            /// Object from which event is being invoked.
            /// </param>
            /// <param name="eventName">
            /// Name of event being invoked.
            /// </param>
            public InvokerItem(MainWorkItem mainWorkItem, object invoker, string eventName)
            {
                _mainWorkItem = mainWorkItem;
                _invoker = invoker;
                _eventName = eventName;
            }

            /// <summary>
            /// Read-only MainWorkItem instance associated with InvokerItem.
            /// </summary>
            public MainWorkItem MainWorkItem
            {
                get { return _mainWorkItem; }
            }

            /// <summary>
            /// Read-only object invoking the event associated with this InvokerItem instance.
            /// </summary>
            public object Invoker
            {
                get { return _invoker; }
            }

            /// <summary>
            /// Read-only event name associated with this InvokerItem instance.
            /// </summary>
            public string EventName
            {
                get { return _eventName; }
            }
        }

        #endregion
    }
}
