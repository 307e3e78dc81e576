/*
 * Carries a client key, a data set and a contact custom-field value reference to event handlers,
 * all fixed once in the constructor.
 */
using System;
using System.Data;

using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.ClientManagement
{
    internal class ClientRowExpandedEventArgs : EventArgs
    {
        #region Properties (3) 

        /// <summary>
        /// The setters are private, so the values cannot change after construction, though the
        /// DataSet reference is shared rather than copied.
        /// </summary>
        public int ClientKey { get; private set; }
        public DataSet DataSet { get; private set; }
        public CustomFieldValueQueryReference ContactCustomFieldValueInfo { get; private set; }

        #endregion Properties 

        public ClientRowExpandedEventArgs(int clientKey, DataSet dataSet, CustomFieldValueQueryReference contactCustomFieldValueInfo)
        {
            ClientKey = clientKey;
            DataSet = dataSet;
            ContactCustomFieldValueInfo = contactCustomFieldValueInfo;
        }
    }
}
