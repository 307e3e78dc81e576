/*
 * Builds context-menu items whose text comes from a delegate: CopyValueMenuItem keeps delegates
 * for its menu and form text, and Translate refreshes the Text of each such item on a ContextMenu.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.Setup
{
    class CopyValueMenuItem : MenuItem
    {
        public void SetText()
        {
            this.Text = this.GetMenuItemText();
        }

        public Func<string> GetMenuItemText { get; set; }
        public Func<string> GetFormText { get; set; }
    } 

    internal static class MenuItemExtensions
    {
        internal static void Translate(this ContextMenu contextMenu)
        {
            // Only the menu's direct items are visited, and items of other types are left
            // unchanged.
            foreach (MenuItem item in contextMenu.MenuItems)
            {
                var copyItem = item as CopyValueMenuItem;
                if (copyItem != null)
                {
                    copyItem.SetText();
                }
            }
        }
    }
}
