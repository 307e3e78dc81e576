/*
 * Carries the old and new names after a rename has been accepted. ReportControl and ReportSection
 * raise it only when no NameChanging handler cancelled, before they store the new name, and
 * ReportControlsCollection uses OldName to find the entry to rekey.
 */
using System;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region NameChangedEventArgs

    internal delegate void NameChangedEventHandler(Object sender, NameChangedEventArgs e);

    internal class NameChangedEventArgs : EventArgs
    {
        #region NameChangedEventArgs Members

        private readonly string _oldName;
        /// <summary>
        /// Both names are fixed at construction, so every handler sees the same pair.
        /// </summary>
        private readonly string _newName;

        #endregion NameChangedEventArgs Members

        #region NameChangedEventArgs Constructor

        internal NameChangedEventArgs(string oldName, string newName)
        {
            _oldName = oldName;
            _newName = newName;
        }

        #endregion NameChangedEventArgs Constructor

        #region NameChangedEventArgs Attributes

        internal string OldName
        {
            get { return _oldName; }
        }

        internal string NewName
        {
            get { return _newName; }
        }

        #endregion NameChangedEventArgs Attributes
    }

    #endregion NameChangedEventArgs
}
