using System;
using System.Linq;
using Digita.Integration.Common.Xps.DomainModel;
using Digita.Integration.Common.Xps.DomainModel.Activity.UnincorporatedBody.Estate;
using Digita.Integration.Framework.Interfaces;
using Digita.Integration.Service;
using Digita.Integration.Common.Metadata;

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// Provides extensions to allow a DigitaEntityDataModel to generate a Digita exportable Model.
    /// </summary>
    public static partial class DigitaEntityDataModelExtensions
    {
        /// <summary>
        /// Flag to indicate whether the address is a primary address or not.
        /// </summary>
        private const int IS_PRIMARY_FLAG = 0x1;

        /// <summary>
        /// Flag to indicate whether the address is a billing address or not.
        /// </summary>
        private const int IS_BILLING_FLAG = 0x10;

        /// <summary>
        /// Gets an extented property from a Xapl entity, or returns the default value if unavailable.
        /// </summary>
        /// <typeparam name="T">The return type</typeparam>
        /// <param name="xapl">The extended object</param>
        /// <param name="key">The key name of the property.</param>
        /// <returns>The value of the property, or the setvice defaults</returns>
        static T GetExtendedProperty<T>(this IExtendedProperties xapl, string key, T defaultValue)
        {
            // Checks HasProperty first so a missing key gives defaultValue instead of a lookup
            // failure.
            return xapl.HasProperty<T>(key) ? xapl.GetProperty<T>(key) : defaultValue;
        }

        /// <summary>
        /// Generates the metadata XML string with the required data for integration.
        /// </summary>
        /// <param name="model">The model to serialize.</param>
        /// <param name="serviceProviderId">The service provider ID required for integration.</param>
        /// <param name="currentMetadata">The metadata XML if any already assigned</param>
        /// <returns>A XML string that can be used to populate the Metadata object model.</returns>
        public static string GenerateMetadata(this DigitaEntityDataModel model, string serviceProviderId, string currentMetadata)
        {
            if (model.Entity == DigitaEntity.Empty)
                return null;

            // Without a local id, a remote id and a known type, the item cannot be linked, so null
            // is returned and no metadata is written.
            if (model.Entity.LocalId == 0 || string.IsNullOrWhiteSpace(model.Entity.Id) || model.Entity.EntityType == EntityType.None)
                return null;

            var domainType = model.Entity.EntityType.ToXAPLEntityType();

            var metadata = new Metadata();

            // Existing metadata is loaded first so that items already linked are kept and the
            // subject fields are overwritten.
            if (!string.IsNullOrWhiteSpace(currentMetadata))
            {
                metadata.CreateFromXml(currentMetadata);
            }

            metadata.ServiceProvider = serviceProviderId;
            metadata.IsSubject = true;
            // The invariant culture makes the id text the same on every machine, for example 42
            // becomes "42".
            metadata.SubjectItem.LocalId = model.Entity.LocalId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            metadata.SubjectItem.EntityType = domainType;
            metadata.SubjectItem.EntityId = model.Entity.Id;
            metadata.SubjectItem.LastKnown = model.DateModified;
            metadata.SubjectItem.LastModified = model.DateModified;
            metadata.SubjectItem.Usage = "Client details";
            metadata.SubjectItem.Value = model.Name;
            metadata.SubjectItem.IsShared = false;

            // LastModifiedAsSubject is updated only for entities known as a client.
            if (model.Entity.KnownAsClient)
            {
                metadata.SubjectItem.LastModifiedAsSubject = model.DateModified;
            }

            // Relationships are cleared and rebuilt so repeated calls do not add duplicates.
            metadata.SignificantRelationships.Clear();
            metadata.SignificantRelationships.Add(new MetadataRelationship(domainType, model.Entity.Id, EntityRelationship.ParentOnDomain, domainType, model.Entity.Id));
            metadata.SignificantRelationships.Add(new MetadataRelationship(domainType, model.Entity.Id, EntityRelationship.Equals, domainType, model.Entity.Id));

            // copy over contacts
            foreach (var address in model.PostalAddresses)
            {
                // Each postal address becomes a Contact item parented to the subject, and its
                // modified date is used for both date fields.
                var item = new MetadataItem(null, DomainEntityType.Contact, address.ContactId, EntityRelationship.ParentOnDomain, domainType, model.Entity.Id, false, address.DateModified, address.DateModified, string.Format("Address of {0}", metadata.SubjectItem.Value))
                {
                    Value = address.ToString(),
                    Relevance = Relevance.Significant,
                };

                foreach (var existing in metadata.Items.Where(i => i.EntityType == DomainEntityType.Contact && i.EntityId == address.ContactId).ToList())
                    metadata.Items.Remove(existing);
                metadata.Items.Add(item);
            }

            return metadata.Serialize();
        }
    }
}
