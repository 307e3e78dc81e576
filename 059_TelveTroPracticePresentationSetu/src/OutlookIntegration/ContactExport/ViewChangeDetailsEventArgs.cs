/*
 * Carries one ContactSynchronizationChange to the handlers of a view-details request; unlike the
 * filter event arguments, the change can be replaced after construction through the setter.
 */
using System;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    internal class ViewChangeDetailsEventArgs : EventArgs
    {
        #region Fields

        private ContactSynchronizationChange _change;

        #endregion

        #region Constructor

        public ViewChangeDetailsEventArgs(ContactSynchronizationChange synchronizationChange)
        {
            // The constructor goes through the property setter, so both paths store into _change.
            SynchronizationChange = synchronizationChange;
        }
        
        #endregion

        #region Propertes

        public ContactSynchronizationChange SynchronizationChange
        {
            get { return _change; }
            set { _change = value; }
        }

        #endregion
    }
}
