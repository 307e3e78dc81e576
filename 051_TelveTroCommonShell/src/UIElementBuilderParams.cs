using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common.Security;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Common.Shell
{
    /// <summary>
    /// Set of parameters to make it easier for us to collapse
    /// UIElementInfo constructors with lots of parameters.
    /// </summary>
    public class UIElementBuilderParams
    {
        /// <summary>
        /// Command name to use for the UI element.
        /// </summary>
        public string CommandName { get; set; }

        /// <summary>
        /// Text to display for the UI element.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// File name (without path) of the associated image.
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Shortcut to use for the UI element (only applies to
        /// menu elements).
        /// </summary>
        public Shortcut Shortcut { get; set; }

        /// <summary>
        /// Privileges which the UI element requires.
        /// </summary>
        public Privilege Privilege { get; set; }

        /// <summary>
        /// Function to return a UIElementState when the UI element is being built.
        /// This state supersedes any security privileges set for the UI element,
        /// except as detailed by <see cref="TelveTro.Common.Controls.CommonServiceManager.IsCurrentAuthorizationTokenActive"/>.
        /// </summary>
        public Func<UIElementInfo, UIElementState> GetUIElementState { get; set; }

        /// <summary>
        /// One or more positions in a UI element container where this UI element will be placed.
        /// </summary>
        public IEnumerable<Enum> Positions { get; set; }

        /// <summary>
        /// Function to call if this UI element happens to require customized building.
        /// </summary>
        public UIElementBuilder.BuildUIElementHandler BuildUIElementHandler { get; set; }

        /// <summary>
        /// State to use if the current user doesn't have privileges for this UI element.
        /// </summary>
        public UIElementState StateWhenUnavailable { get; set; }

        /// <summary>
        /// Optional handler for the BeforeToolDropDown event.
        /// </summary>
        public BeforeToolDropdownEventHandler BeforeToolDropDown { get; set; }
    }
}
