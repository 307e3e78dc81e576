/*
 * Carries a proposed rename before it takes effect. Because this is a CancelEventArgs, a handler
 * sets Cancel to veto the rename, and the owner then keeps its old name and skips NameChanged.
 */
using System;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region NameChangingEventArgs

    internal delegate void NameChangingEventHandler(Object sender, NameChangingEventArgs e);

    internal class NameChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        #region NameChangingEventArgs Members

        private readonly string _oldName;
        private readonly string _newName;

        #endregion NameChangingEventArgs Members

        #region NameChangingEventArgs Constructor

        internal NameChangingEventArgs(string oldName, string newName)
        {
            _oldName = oldName;
            _newName = newName;
            // Every rename starts out allowed. The owner reads Cancel only after all NameChanging
            // handlers have run, so any single handler's veto sticks.
            Cancel = false;
        }

        #endregion NameChangingEventArgs Constructor

        #region NameChangingEventArgs Attributes

        internal string OldName
        {
            get { return _oldName; }
        }

        internal string NewName
        {
            get { return _newName; }
        }

        #endregion NameChangingEventArgs Attributes
    }

    #endregion NameChangingEventArgs
}
