using System;

namespace TelveTro.Common.Controls.IUI {
    /// <summary>
    /// Implemented by controls that are able to call for a screen switch
    /// </summary>
    public interface IScreenLink : IScreenControl {
        /// <summary>
        /// An event that fires when the control is activated
        /// </summary>
        event LinkEventHandler LinkClicked;
        /// <summary>
        /// Property for the system to identify the other screen being referenced
        /// </summary>
        Type LinkReference {
            // The target screen is identified by its Type, not by an instance.
            get;
            set;
        }
        /// <summary>
        /// An object that contains information for the newly shown screen
        /// </summary>
        object LinkInfo {
            // LinkInfo is untyped. The shown screen must cast it to whatever the link stored.
            get;
            set;
        }
        /// <summary>
        /// Checks to see if a link has been wired to a container
        /// </summary>
        /// <param name="controller">The ScreenController to check against</param>
        /// <returns>True if the link has been wired</returns>
        bool IsRegisteredTo(ScreenContainerPanel controller);
    }
}
