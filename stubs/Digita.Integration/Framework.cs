// Stand-in for the third-party SDK Digita.Integration (not served by any registry): written from this program's calls.
using System;

namespace Digita.Integration.Framework
{
    public enum EntityType { Unknown, Client, Firm, Contact, Order, OrderGoal, ServiceOffering, GeneralOffering, Relationship }

    public enum SynchronizationType { PullDownChanges }

    public enum SynchronizationBehaviour { Never, Automatically, Prompt, UseInfact }

    /// <summary>The state of a linked entity; the program casts its own status values to it.</summary>
    public enum IntegrationState { }

    public enum MessageResult { None, InProgress, Success, NoChange, EntityNotFound, ErrorServiceProviderEmpty, ServiceProviderNotLoggedIn, Failure }

    public class MessageBase
    {
        private readonly System.Collections.Generic.Dictionary<string, object> _values = new System.Collections.Generic.Dictionary<string, object>();

        public string ServiceProviderId { get; set; }
        public MessageResult Result { get; set; }

        public object this[string key]
        {
            get { object value; return _values.TryGetValue(key, out value) ? value : null; }
            set { _values[key] = value; }
        }
    }

    /// <summary>Thrown by every call that needs the integration service, which these machines do not have.</summary>
    public class IntegrationUnavailableException : NotSupportedException
    {
        public IntegrationUnavailableException()
            : base("The practice management integration service is not installed on this computer.") { }
    }
}

namespace Digita.Integration.Framework.Base
{
    public class ConfigurationProviderBase
    {
        protected ConfigurationProviderBase() { }

        public virtual SystemConfigurationBase GetSystemConfiguration() => null;
    }

    public class SystemConfigurationBase
    {
        public GeneralConfiguration General { get; } = new GeneralConfiguration();
        public SynchronizationConfiguration Synchronization { get; } = new SynchronizationConfiguration();
    }

    public class GeneralConfiguration
    {
        public bool DisableIntegration { get; set; }
    }

    public class SynchronizationConfiguration
    {
        public SynchronizationBehaviourConfiguration Behaviour { get; } = new SynchronizationBehaviourConfiguration();
    }

    public class SynchronizationBehaviourConfiguration
    {
        public string LastKnownStateIdentifier { get; set; }
    }
}

namespace Digita.Integration.Framework.Base.Messages
{
    public class SystemConfigurationMessage : Framework.Base.SystemConfigurationBase
    {
    }

    public class ProviderServicesMessage : MessageBase
    {
    }
}

namespace Digita.Integration.Framework.Interfaces
{
    using Digita.Integration.Common.Metadata;
    using Digita.Integration.Common.Xps.DomainModel;

    public interface IEntityData
    {
        MessageResult Result { get; }
        IPracticeDomain PracticeDomain { get; }
    }

    public interface IEntitySynchronizationData
    {
        MessageResult Result { get; }
        object this[string key] { get; set; }
        IEntityData SubjectEntity { get; }
        IChangeList ChangeList { get; }
        IEntityData GetAdditionalEntity(string entityId, EntityType entityType);
        void ManageAdditionalEntities(IMetadataBundle bundle);
    }

    public interface IChangeList
    {
        bool HasChanges { get; }
    }
}

namespace Digita.Integration.Framework.MessageAdapters
{
    internal static class NamespaceMarker { }
}
