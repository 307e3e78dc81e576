// Stand-in for the third-party SDK Digita.Integration (not served by any registry): written from this program's calls.
using System;
using System.IO;
using System.Xml.Serialization;
using Digita.Integration.Common.Metadata;
using Digita.Integration.Framework;
using Digita.Integration.Framework.Base.Messages;
using Digita.Integration.Framework.Interfaces;

namespace Digita.Integration.Common.Messages
{
    public class CommonEntityBrokerMessageBase : MessageBase
    {
        public string EntityId { get; set; }
        public EntityType EntityType { get; set; }
        public EntityType[] EntityTypes { get; set; }
    }

    public class CommonEntityBrokerMessage : CommonEntityBrokerMessageBase
    {
    }

    /// <summary>A request to bring one entity up to date; the service answers with the same message.</summary>
    public class EntitySynchronizationMessage : CommonEntityBrokerMessageBase, IEntitySynchronizationData
    {
        public EntitySynchronizationMessage(CommonEntityBrokerMessage entityMessage)
        {
            EntityId = entityMessage.EntityId;
            EntityType = entityMessage.EntityType;
            ServiceProviderId = entityMessage.ServiceProviderId;
        }

        public IMetadataBundle MetadataBundle { get; set; }
        public IEntityData SubjectEntity => null;
        public IChangeList ChangeList => new NoChanges();
        public IEntityData GetAdditionalEntity(string entityId, EntityType entityType) => null;
        public void ManageAdditionalEntities(IMetadataBundle bundle) => MetadataBundle = bundle;

        private sealed class NoChanges : IChangeList
        {
            public bool HasChanges => false;
        }
    }

    /// <summary>XML form of the messages the program stores.</summary>
    public static class MessageSerialization
    {
        public static class SystemConfiguration
        {
            private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SystemConfigurationData));

            /// <summary>Null for text that is not a stored configuration.</summary>
            public static SystemConfigurationMessage FromXml(string xml)
            {
                try
                {
                    using (var reader = new StringReader(xml))
                    {
                        var data = (SystemConfigurationData)Serializer.Deserialize(reader);
                        var message = new SystemConfigurationMessage();
                        message.General.DisableIntegration = data.DisableIntegration;
                        message.Synchronization.Behaviour.LastKnownStateIdentifier = data.LastKnownStateIdentifier;
                        return message;
                    }
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }

            public static string ToXml(SystemConfigurationMessage configuration)
            {
                var data = new SystemConfigurationData
                {
                    DisableIntegration = configuration.General.DisableIntegration,
                    LastKnownStateIdentifier = configuration.Synchronization.Behaviour.LastKnownStateIdentifier
                };
                using (var writer = new StringWriter())
                {
                    Serializer.Serialize(writer, data);
                    return writer.ToString();
                }
            }
        }
    }

    [XmlRoot("SystemConfiguration")]
    public class SystemConfigurationData
    {
        public bool DisableIntegration { get; set; }
        public string LastKnownStateIdentifier { get; set; }
    }
}
