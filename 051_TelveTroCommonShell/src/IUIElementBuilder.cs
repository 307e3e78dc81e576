using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Security;

using TelveTro.Common.Security;
using TelveTro.Common.Shell.WorkItems;
using Infragistics.Practices.CompositeUI.WinForms;

namespace TelveTro.Common.Shell
{
    /// <summary>
    /// Contract through which modules add their menu items, toolbar buttons and navigation bar
    /// entries to the shell. Each site is named by an Enum value, and the Determine methods map
    /// such a value to its site kind and parent. Elements added through the Add overloads are
    /// turned into real UI only when RebuildUIElements runs, after the Controllers have finished
    /// adding theirs, and UIElementsBuilt follows so that state can be determined against UI that
    /// exists.
    /// </summary>
    public interface IUIElementBuilder
    {
        /// <summary>
        /// Raised so that listeners can determine the security of a UI element.
        /// </summary>
        event EventHandler<UIElementSecurityEventArgs> DetermineUIElementSecurity;

        /// The UIElementsBuilt event notifies all registered terminal Controllers that
        /// status determination can take place.
        event EventHandler UIElementsBuilt;

        /// <summary>
        /// Menu enumeration.
        /// </summary>
        Enum TopLevelMenus { get; }
        /// <summary>
        /// NavigationBar group enumeration.
        /// </summary>
        Enum NavigationBarGroups { get; }
        /// <summary>
        /// General ToolBar enumeration.
        /// </summary>
        Enum ToolBars { get; }
        /// <summary>
        /// The enum that defines the MainToolBar ToolStrip.
        /// </summary>
        Enum MainToolBar { get; }
        /// <summary>
        /// The enum that defines the TopLevelMenuToolBar ToolStrip.
        /// </summary>
        Enum TopLevelMenuToolBar { get; }
        /// <summary>
        /// The enum that defines the MainNavigationBar site in the NavigationPane.
        /// </summary>
        Enum MainNavigationBar { get; }
        /// <summary>
        /// The NavigationPane.Item enum.
        /// </summary>
        Enum NavigationPaneItem { get; }
        /// <summary>
        /// The enum that defines the the GoTo tool strip item.
        /// </summary>
        Enum GoToToolStripItem { get; }
        /// <summary>
        /// Submenu caption enumeration.
        /// </summary>
        Enum GoToSubmenu { get; }
        /// <summary>
        /// The names of the registered extension sites.
        /// </summary>
        Collection<string> RegisteredSites { get; }
        /// <summary>
        /// Predefined ui elements can 'snap into' either the Top Level Menu ToolBar, the Main ToolBar or the Main Navigation Bar sites.
        /// </summary>
        Enum[] FileDefaults { get; }
        /// <summary>
        /// Predefined ui elements can 'snap into' either the Top Level Menu ToolBar, the Main ToolBar or the Main Navigation Bar sites.
        /// </summary>
        Enum[] EditDefaults { get; }
        /// <summary>
        /// Predefined ui elements can 'snap into' either the Top Level Menu ToolBar, the Main ToolBar or the Main Navigation Bar sites.
        /// </summary>
        Enum[] HelpDefaults { get; }
        /// <summary>
        /// Predefined ui elements can 'snap into' either the Top Level Menu ToolBar, the Main ToolBar or the Main Navigation Bar sites.
        /// </summary>
        Enum[] UserPreferencesDefaults { get; }

        /// <summary>
        /// Given a site's Enum value, returns the UIElementTypeEnumeration for the site.
        /// </summary>
        /// <param name="mystery">Mystery site's Enum value.</param>
        /// <returns>The UIElementType for the given site.</returns>
        UIElementType DetermineUIElementTypeEnumeration( Enum mystery );

        /// <summary>
        /// Given a site's Enum value, returns the parent site's Enum value.
        /// </summary>
        /// <param name="uiElementType">Type of the element.</param>
        /// <param name="position">Mystery site's Enum value.</param>
        /// <returns>The Parent site's Enum value.</returns>
        Enum DetermineParentSiteEnum(Enum position, UIElementType uiElementType);

        /// <summary>
        /// Determines the parent menu enumeration.
        /// </summary>
        /// <param name="mystery">Can be either a Submenu or a Menu Enum value.</param>
        /// <returns>The Site's parent's Enum value.</returns>
        Enum DetermineParentMenuEnum( Enum mystery );
        /// <summary>
        /// Determines the menu's Enum value
        /// </summary>
        /// <param name="menu">menu Enum value.</param>
        /// <returns>the menu's Enum value</returns>
        Enum DetermineMenuEnumeration( Enum menu );
        /// <summary>
        /// Determines the Enum value for the navigation bar's Group using the navigation bar's Group value as input.
        /// </summary>
        /// <param name="group">The NavigationBar Group Enum value.</param>
        /// <returns>The Navigation Bar Group's Enum value.</returns>
        Enum DetermineGroupEnumeration( Enum group );

        /// <summary>
        /// Determines the parent tool bar enumeration.
        /// </summary>
        /// <param name="mystery">The mystery Enum value.</param>
        /// <returns>the parent's Enum value.</returns>
        Enum DetermineParentToolBarEnum( Enum mystery );
        /// <summary>
        /// Determines the toolbar enumeration.
        /// </summary>
        /// <param name="toolBar">Enum value for toolbar.</param>
        /// <returns>the Enum value for the toolBar.</returns>
        Enum DetermineToolBarEnumeration( Enum toolBar );

        // **************************************************************
        // New methods added in Common Shell IDE 1.2:
        /// <summary>
        /// Defines the caption to be used for the given site's submenu.
        /// </summary>
        /// <param name="position">Submenu's enum value.</param>
        /// <param name="caption">The caption.</param>
        void DefineSubmenuCaption(Enum position, string caption);

        // When the 'standard' menu items are not needed, this next new method
        // will help keep the code base smaller and faster in execution:
        /// <summary>
        /// Adds the default menu items to the given menu. This menu should have no menu items already added.
        /// Note: The default items are File, Edit, Help and User Perferences
        /// </summary>
        /// <param name="menuPositions">Menu items' Enum value.</param>
        void AddDefaultMenuItems(params Enum[] menuPositions);

        /// <summary>
        /// Adds an UltraToolBar.
        /// </summary>
        /// <param name="caption">Display caption that is show if the UltraToolBar is floatting.</param>
        /// <param name="toolBarName">Caller's enum value.</param>
        /// <param name="dockedRow">Row location the saved docked UltraToolBar is placed in a dock.</param>
        /// <param name="dockedColumn">Column location the saved docked UltraToolBar is placed in a dock.</param>
        void AddToolBar(string caption, Enum toolBarName, int dockedRow, int dockedColumn);

        // **************************************************************
        // Now, here are some capabilities not supported out of the box by the
        // CAB/Smart Client Factory. These are very convenient way to add UI elements
        // from within the Controller code, and allow for any UI element needed.

        // ***************************************************

        // Add Method that has a delegate method
        // the delegate will add a ToolStripMenuItem with Dropdown items
        /// <summary>
        /// Adds a ToolStripMenuItem with Dropdown items.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="buildUIElementHandler">Handler that represents a method that accepts UI element type parameters.</param>
        /// <param name="positions">Array of Enum values.</param>
        void Add(string commandName, UIElementBuilder.BuildUIElementHandler buildUIElementHandler, params Enum[] positions);
        /// <summary>
        /// Adds a ToolStrip button that has a delegate method.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="buildUIElementHandler">Handler that represents a method that will accept ui element type parameters.</param>
        /// <param name="getUIElementState">Handler that represents a method that will accept ui element type parameters.</param>
        /// <param name="positions">Array of Enum values.</param>
        void Add(string commandName, UIElementBuilder.BuildUIElementHandler buildUIElementHandler, UIElementBuilder.GetUIElementStateHandler getUIElementState, params Enum[] positions);

        // ************************************************
        // These methods are simplified version to add UI elements to the menus and tool bars.
        // They default: UIElementState = Enabled
        // no Privilege requied, no Shortcut
        // text = ImageName
        // If you want to specify a non-default privilege use the 3rd factor as the privilege like this:
        // commandName, caption, Privilege or commandName, caption and shortcut, Privilege.
        // Otherwise if you need to 'drop the house' then use the
        // commandName, caption,	imageName, shortcut and privilege.

        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class name.</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, params Enum[] positions);
        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="privilege">UIElement privilege.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, Privilege privilege, params Enum[] positions);
        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="shortcut">UIElement shortcut.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, Shortcut shortcut, params Enum[] positions);
        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="shortcut">UIElement shortcut.</param>
        /// <param name="privilege">UIElement privilege.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, Shortcut shortcut, Privilege privilege, params Enum[] positions);

        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="imageName">UIElement imageName.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, string imageName, params Enum[] positions);
        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="imageName">UIElement imageName.</param>
        /// <param name="privilege">UIElement privilege.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, string imageName, Privilege privilege, params Enum[] positions);
        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="imageName">UIElement imageName.</param>
        /// <param name="shortcut">UIElement shortcut.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, string imageName, Shortcut shortcut, params Enum[] positions);
        /// <summary>
        /// Adds a menu item whose Command's name, caption, privilege, shortcut can be specified.
        /// </summary>
        /// <param name="commandName">Command class MCADirtyFlag.  Use the command class name</param>
        /// <param name="caption">UIElement caption.</param>
        /// <param name="imageName">UIElement imageName.</param>
        /// <param name="shortcut">UIElement shortcut.</param>
        /// <param name="privilege">UIElement privilege.</param>
        /// <param name="positions">UIElement parents' Enum values.</param>
        void Add(string commandName, string caption, string imageName, Shortcut shortcut, Privilege privilege, params Enum[] positions);

        /// <summary>
        /// Adds a UI element. (Recommended for badass developers only).
        /// </summary>
        /// <param name="options">The UIElementBuilderParams object.</param>
        void Add(UIElementBuilderParams options);
        // ************************************************

        /// <summary>
        /// Called after Controllers have finished adding their UI elements to the shell.
        /// </summary>
        void RebuildUIElements(MainWorkItem mainWorkItem, UltraToolbarsManagerWorkspace ultraToolBarsManagerWorkspace);
        /// <summary>
        /// Given an Enum value determines whether it is a Site.Menu or MenuSet.Menu and returns a string representing the menu's extension site.
        /// </summary>
        /// <param name="menuEnum">Menu Enum.</param>
        /// <returns>Menu's extension site string.</returns>
        string GetMenuSiteName(Enum menuEnum);
        /// <summary>
        /// Given an Enum value determines whether it is a Group enum and returns a string representing the extension site.
        /// </summary>
        /// <param name="navigationBarGroup">The navigation bar group.</param>
        /// <returns>Navigation Bar's extension site string.</returns>
        string GetNavigationBarSiteName(Enum navigationBarGroup);
        /// <summary>
        /// Given an Enum value determines whether it is a Site.ToolBar or SiteSet.ToolBars and returns a string representing the tool bar's extension site.
        /// </summary>
        /// <param name="toolBarNames">Tool bar Enum.</param>
        /// <returns>ToolBar's extension site string.</returns>
        string GetToolBarSiteName(Enum toolBarNames);

        /// <summary>
        /// Lets code outside the builder ask every DetermineUIElementSecurity listener about an
        /// element. The listeners work on the same UIElementSecurityEventArgs instance, so whatever
        /// they set on it is what the caller reads back afterwards.
        /// </summary>
        void RaiseDetermineUIElementSecurityEvent(UIElementSecurityEventArgs uiElementSecurityEventArgs);
    }

    /// <summary>
    /// The state of a UI element.
    /// </summary>
    public enum UIElementState
    {
        /// <summary>
        /// Zero is the default value of the enum, so an element state that was never assigned reads
        /// as NotSpecified rather than as Enabled. Keep this member at zero.
        /// </summary>
        NotSpecified = 0,
        /// <summary>
        /// The simplified Add overloads give this state when the caller supplies no state handler.
        /// </summary>
        Enabled = 1,
        /// <summary>
        /// The element stays visible but cannot be invoked.
        /// </summary>
        Disabled = 2,
        /// <summary>
        /// Unlike Disabled, the element is not displayed at all.
        /// </summary>
        NotShown = 3,
    }

    /// <summary>
    /// The kind of site a UI element belongs to.
    /// </summary>
    public enum UIElementType
    {
        /// <summary>
        /// Menu is zero, so an unassigned UIElementType reads as Menu. Code that switches on this
        /// type gets Menu for any value left at its default.
        /// </summary>
        Menu = 0,
        /// <summary>
        /// DetermineUIElementTypeEnumeration returns one of these three kinds for a site's Enum
        /// value, and DetermineParentSiteEnum takes the kind as its second argument.
        /// </summary>
        NavigationBar = 1,
        /// <summary>
        /// GetToolBarSiteName resolves the extension site name for a toolbar Enum value.
        /// </summary>
        ToolBar = 2,
    }

}
