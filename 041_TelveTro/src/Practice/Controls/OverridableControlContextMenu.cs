/*
 * Provides a WinForms context menu with undo, cut, copy, paste and delete for a
 * SmartCalculatorDropDown, plus an item that asks the owner to remove an override. Assigning
 * OverridableControl attaches the menu to that control. Each time the menu pops up, it reloads the
 * captions and recomputes which items are enabled, based on the control's read-only flag, its
 * selection, its undo state, the clipboard and the ValueIsOverridden callback. The edit handlers
 * work directly on SelectedText and the clipboard, while the override item only raises
 * DeleteOverrideSelected. OverridableControl must be set before the menu opens, because every
 * handler dereferences it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// A ContextMenu that allows you to undo, cut, copy, paste, and clear selected text
    /// </summary>
    public class OverridableControlContextMenu : ContextMenu
    {
        private SmartCalculatorDropDown _overridableControl;

        /// <summary>
        /// Overridable control there this menu is attached
        /// </summary>
        public SmartCalculatorDropDown OverridableControl
        {
            get { return _overridableControl; }
            set
            {
                _overridableControl = value;
                // The setter registers this menu as the control's ContextMenu, so a null value
                // throws here rather than detaching the menu.
                _overridableControl.ContextMenu = this;
            }
        }

        /// <summary>
        /// Method to determine whether or not the value is, currently, overridden
        /// </summary>
        [DefaultValue(null)]
        public Func<bool> ValueIsOverridden { get; set; }

        #region Constructors

        public OverridableControlContextMenu()
        {
            InitializeComponent();
        }

        #endregion

        private void _contextMenu_Opening(object sender, EventArgs eventArgs)
        {
            // Captions are read from Strings each time the menu opens, not once at construction,
            // so they always reflect the resources at popup time.
            _undoMenuItem.Text = Strings.OverridableControlContextMenu_Undo;
            _cutMenuItem.Text = Strings.OverridableControlContextMenu_Cut;
            _copyMenuItem.Text = Strings.OverridableControlContextMenu_Copy;
            _pasteMenuItem.Text = Strings.OverridableControlContextMenu_Paste;
            _deleteMenuItem.Text = Strings.OverridableControlContextMenu_Delete;
            _deleteOverrideMenuItem.Text = Strings.OverridableControlContextMenu_Delete_Override;

            bool isReadOnly = OverridableControl.ReadOnly;
            // Both a null and an empty selection count as no text, which disables cut, copy and
            // delete.
            bool hasText = !string.IsNullOrEmpty(OverridableControl.SelectedText);

            _undoMenuItem.Enabled = !isReadOnly && OverridableControl.CanUndo;
            _cutMenuItem.Enabled = !isReadOnly && hasText;
            _copyMenuItem.Enabled = hasText;
            _pasteMenuItem.Enabled = !isReadOnly && Clipboard.ContainsText();
            _deleteMenuItem.Enabled = !isReadOnly && hasText;
            // With no callback assigned, the item stays disabled; when the control is read-only,
            // the callback is not called at all because of short-circuit evaluation.
            _deleteOverrideMenuItem.Enabled = !isReadOnly && ValueIsOverridden != null && ValueIsOverridden();
        }

        #region Menu Handlers

        private void _copyMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(OverridableControl.SelectedText);
        }

        private void _cutMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(OverridableControl.SelectedText);
            // Cut copies first and then clears the selection, so the text is on the clipboard
            // before it leaves the control.
            OverridableControl.SelectedText = string.Empty;
        }

        private void _deleteMenuItem_Click(object sender, EventArgs e)
        {
            OverridableControl.SelectedText = string.Empty;
        }

        private void _pasteMenuItem_Click(object sender, EventArgs e)
        {
            OverridableControl.SelectedText = Clipboard.GetText();
        }

        private void _undoMenuItem_Click(object sender, EventArgs e)
        {
            OverridableControl.Undo();
        }

        private void _deleteOverrideMenuItem_Click(object sender, EventArgs e)
        {
            // If nothing has subscribed, clicking the item has no effect.
            DeleteOverrideSelected?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates eight items whose Index values 0 to 7 match the AddRange order. An item whose
        /// Text is "-" renders as a separator, and Popup is wired to the handler that refreshes the
        /// captions and enabled states.
        /// </summary>
        private void InitializeComponent()
        {
            _undoMenuItem = new MenuItem();
            _toolStripUndoSeparator = new MenuItem();
            _cutMenuItem = new MenuItem();
            _copyMenuItem = new MenuItem();
            _pasteMenuItem = new MenuItem();
            _deleteMenuItem = new MenuItem();
            _toolStripSeparator = new MenuItem();
            _deleteOverrideMenuItem = new MenuItem();
            // 
            // _undoMenuItem
            // 
            _undoMenuItem.Index = 0;
            _undoMenuItem.Click += _undoMenuItem_Click;
            // 
            // _toolStripUndoSeparator
            // 
            _toolStripUndoSeparator.Index = 1;
            _toolStripUndoSeparator.Text = "-";
            // 
            // _cutMenuItem
            // 
            _cutMenuItem.Index = 2;
            _cutMenuItem.Click += _cutMenuItem_Click;
            // 
            // _copyMenuItem
            // 
            _copyMenuItem.Index = 3;
            _copyMenuItem.Click += _copyMenuItem_Click;
            // 
            // _pasteMenuItem
            // 
            _pasteMenuItem.Index = 4;
            _pasteMenuItem.Click += _pasteMenuItem_Click;
            // 
            // _deleteMenuItem
            // 
            _deleteMenuItem.Index = 5;
            _deleteMenuItem.Click += _deleteMenuItem_Click;
            // 
            // _toolStripSeparator
            // 
            _toolStripSeparator.Index = 6;
            _toolStripSeparator.Text = "-";
            // 
            // _deleteOverrideMenuItem
            // 
            _deleteOverrideMenuItem.Index = 7;
            _deleteOverrideMenuItem.Click += _deleteOverrideMenuItem_Click;
            // 
            // OverridableControlContextMenu
            // 
            MenuItems.AddRange(new[] { _undoMenuItem, _toolStripUndoSeparator, _cutMenuItem, _copyMenuItem, _pasteMenuItem, _deleteMenuItem, _toolStripSeparator, _deleteOverrideMenuItem });
            Popup += new EventHandler(_contextMenu_Opening);

        }

        private System.ComponentModel.IContainer components;
        private MenuItem _deleteOverrideMenuItem;
        private MenuItem _cutMenuItem;
        private MenuItem _copyMenuItem;
        private MenuItem _pasteMenuItem;
        private MenuItem _deleteMenuItem;
        private MenuItem _toolStripSeparator;
        private MenuItem _undoMenuItem;
        private MenuItem _toolStripUndoSeparator;

        /// <summary>
        /// Raised only by the delete-override item; subscribers decide what removing the override
        /// means.
        /// </summary>
        public event EventHandler DeleteOverrideSelected;
    }
}
