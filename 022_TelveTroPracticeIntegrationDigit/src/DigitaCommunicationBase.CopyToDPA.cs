using System;
using System.Data;

namespace TelveTro.Practice.Integration.Digita
{
    public abstract partial class DigitaCommunicationBase<TDigitaCommunicationType>
    {
        /// <summary>
        /// Copies a contact received from the integration service into its local contact row, with the
        /// service's id and the metadata that links the two.
        /// </summary>
        protected void _CopyToDPA(DataRow contactRow, DigitaEntityDataModel contact, string serviceProviderId)
        {
            if (contactRow == null) throw new ArgumentNullException(nameof(contactRow));
            if (contact == null) throw new ArgumentNullException(nameof(contact));

            var businessObject = new ContactBO(contactRow);
            contact.CopyToLocalData(businessObject);
            contact.Entity.LocalId = (int)contactRow["contact_KEY"];
            businessObject.DigitaEntityId = Guid.Parse(contact.Entity.Id);
            businessObject.DigitaMetadata = contact.GenerateMetadata(serviceProviderId, businessObject.DigitaMetadata);
        }
    }
}
