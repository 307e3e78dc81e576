/*
 * Event data holding a set of row keys, plus the Handled flag from HandledEventArgs that a handler
 * can set.
 */
using System;
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public class GridEditEventArgs : HandledEventArgs
    {
        private readonly int[] selectedRowKeys;

        public GridEditEventArgs(int[] rowKeys)
        {
            // Copying means later changes to the caller's array don't alter the stored keys.
            this.selectedRowKeys = new int[rowKeys.Length];
            rowKeys.CopyTo(this.selectedRowKeys, 0);
        }

        public int[] RowKeys
        {
            get { return this.selectedRowKeys; }
        }
    }

}
