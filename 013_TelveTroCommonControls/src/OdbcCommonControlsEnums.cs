using System;

namespace TelveTro.Common.Controls {
    #region PopUpControl Event Handeling
    public delegate void OnTheFlyControlCreatedEventHandler(object sender, OnTheFlyControlCreatedEventArgs args);
    #endregion

    /// <summary>
    /// The implicit values are 0 to 3 in declaration order. Inserting or reordering members changes
    /// any stored numeric values.
    /// </summary>
    public enum NumericTypeStyle {
        Int,
        Long,
        Double,
        Float
    }

    /// <summary>
    /// AllWebColors is 0, so it is the value of an unset field of this type.
    /// </summary>
    public enum ColorSetStyle {
        AllWebColors,
        Standard16Colors
    }

    #region ControlList button style
    /// <summary>
    /// Value used when deciding how to draw the context menu button for the add/edit list.
    /// </summary>
    public enum ContextMenuButtonStyle {
        /// <summary>
        /// Draws the button as an add/edit drop-down button.
        /// </summary>
        Action,
        /// <summary>
        /// Draws the button as a filter drop-down button.
        /// </summary>
        Label,
        /// <summary>
        /// The button is visible, but the display style is of neither an ActionButton (more/edit operation)
        /// nor a FilterButton (filter operation).
        /// </summary>
        ButtonOnly,
        /// <summary>
        /// Draws the text as a button with its text centred; clicking it opens the menu.
        /// </summary>
        ActionCenter,
        /// <summary>
        /// Draws the text as a bold label; clicking it opens the menu.
        /// </summary>
        Bold,
        /// <summary>
        /// Draws the text as a plain descriptive label; clicking it opens the menu.
        /// </summary>
        Description,
        /// <summary>
        /// Shows only the drop button.
        /// </summary>
        DropDown,
        /// <summary>
        /// Draws the text as a link; clicking it opens the menu.
        /// </summary>
        Link,
        /// <summary>
        /// Clicking the text steps to the next item; the drop button opens the menu.
        /// </summary>
        Spinner
    }
    #endregion

    #region Clipboard paste event
    /// <summary>
    /// The delegate used for the paste event of the SearchUltraTextEditor or SearchDateTimeEditor controls.
    /// </summary>
    public delegate void PasteEventHandler(object sender, PasteEventArgs e);
    public delegate void PromptEventHandler(object sender, PromptEventArgs e);
    #endregion
}
