/*
 * Declares the shared types of the grid layer: event delegates, two small enums, and interfaces
 * for grid preferences, cell context menus, an on-the-fly add/edit/delete menu strip and shortcut
 * filter controls. Each delegate has the (object sender, args e) shape with its own event args
 * type, and some pairs share one args type. The menu interfaces are prepared per cell through
 * PrepareContextMenu(UltraGridCell).
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

using TelveTro.Common.DataService;

namespace TelveTro.Common.Controls.Grid {
    public delegate void AddItemEventHandler(object sender, AddNewItemEventArgs e);
    public delegate void AppearanceCopyingEventHandler(object sender, AppearanceCopyingEventArgs e);
    /// <summary>
    /// ChangeFilterEventHandler and ChangedFilterEventHandler share ChangeFilterEventArgs, so one
    /// handler method fits both events.
    /// </summary>
    public delegate void ChangeFilterEventHandler(object sender, ChangeFilterEventArgs e);
    public delegate void ChangedFilterEventHandler(object sender, ChangeFilterEventArgs e);

    public enum CheckedListGridType {
        Default,
        Selectable
    }

    public delegate void CommonDropDownListPromptEventHandler(object sender, CommonDropDownListPromptEventArgs e);

    public enum CommonDropDownListPromptReason {
        Add,
        NotAvailable
    }

    /// <summary>
    /// Delete and edit handlers both receive EditExistingItemEventArgs.
    /// </summary>
    public delegate void DeleteItemEventHandler(object sender, EditExistingItemEventArgs e);
    public delegate void EditItemEventHandler(object sender, EditExistingItemEventArgs e);
    public delegate void ErrorOccurringEventHandler(object sender, ErrorOccurringEventArgs e);
    public delegate void ErrorTextChangingEventHandler(object sender, ErrorTextChangingEventArgs e);
    public delegate void GridSettingsRestoringEventHandler(object sender, GridSettingsRestoringEventArgs e);
    public delegate void GridSettingsSavingEventHandler(object sender, GridSettingsSavingEventArgs e);

    /// <summary>
    /// The preferences of a common grid.
    /// </summary>
    public interface ICommonGridPreference {
        /// <summary>
        /// Holds an Infragistics UltraGridOverride, so preferences can carry the grid's override
        /// appearance and behaviour settings.
        /// </summary>
        UltraGridOverride GridOverride { get; set; }
        bool EnterAsTab { get; set; }
        event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Besides the standard PropertyChanged, a separate event with
        /// SubObjectPropertyChangedEventHandler covers changes inside sub-objects.
        /// </summary>
        event SubObjectPropertyChangedEventHandler SubObjectPropChanged;
    }

    /// <summary>
    /// Provides a context menu for grid cells.
    /// </summary>
    public interface IContextMenu {
        ContextMenu ContextMenu { get; set; }
        /// <summary>
        /// Takes the UltraGridCell the menu is shown for, so its items can be adjusted per cell.
        /// </summary>
        void PrepareContextMenu(UltraGridCell cell);
    }

    /// <summary>
    /// Context menu strip offering on the fly add, edit and delete.
    /// </summary>
    public interface IOnTheFlyContextMenuStrip {
        /// <summary>
        /// The three events carry plain EventArgs, so handlers read PopupText, PopupValue and
        /// ResultValue from the strip itself.
        /// </summary>
        event EventHandler AddItemCalled;
        event EventHandler EditItemCalled;
        event EventHandler DeleteItemCalled;
        bool ReadOnly { get; set; }
        /// <summary>
        /// The strip is bound to both a grid and a SearchUltraTextEditor through settable
        /// properties.
        /// </summary>
        UltraGrid UltraGrid { get; set; }
        SearchUltraTextEditor ValueControl { get; set; }
        string PopupText { get; }
        object PopupValue { get; }
        /// <summary>
        /// PopupText, PopupValue and ResultValue are read-only; only the strip sets them.
        /// </summary>
        object ResultValue { get; }
        void PrepareContextMenu(UltraGridCell cell);
    }

    /// <summary>
    /// A control providing a shortcut filter expression.
    /// </summary>
    public interface IShortcutFilterControl {
        /// <summary>
        /// Read-only; ControlChanged is the signal to read the expression again.
        /// </summary>
        Expression FilterExpression { get; }
        event EventHandler ControlChanged;
        /// <summary>
        /// Returns the WinForms Control behind the interface so it can be hosted.
        /// </summary>
        Control ToControl();
    }

    public delegate void ItemAddedEventHandler(object sender, ItemAddedEventArgs e);
    public delegate void ItemContextMenuPopupHandler(object sender, ItemContextMenuPopupEventArgs e);
    public delegate void ItemSelectionChangingHandler(object sender, ItemSelectionChangingEventArgs e);
    public delegate void SubObjectPropertyChangedEventHandler(object sender, SubObjectPropertyChangedEventArgs e);
    public delegate void ValidatingInvalidEntryEventHandler(object sender, ValidatingInvalidEntryEventArgs e);
}
