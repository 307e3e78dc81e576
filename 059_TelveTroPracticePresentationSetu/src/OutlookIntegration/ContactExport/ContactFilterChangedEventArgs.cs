/*
 * Carries the filter expression chosen on the contact export screen to its subscribers; the export
 * presenter passes it straight to Refresh to reload the list.
 */
using System;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public class ContactFilterChangedEventArgs : EventArgs
    {
        #region Fields

        private readonly Expression _contactFilterExpression;

        #endregion

        #region Constructor

        public ContactFilterChangedEventArgs(Expression contactFilterExpression)
        {
            _contactFilterExpression = contactFilterExpression;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only and set once in the constructor; the value is stored as given, with no null
        /// check.
        /// </summary>
        public Expression ContactFilterExpression
        {
            get { return _contactFilterExpression; }
        }

        #endregion
    }
}
