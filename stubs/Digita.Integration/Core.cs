// Stand-in for the third-party SDK Digita.Integration (not served by any registry): written from this program's calls.
// The objects are there and keep what the program gives them; whatever needs the integration service
// (edit, synchronise, its dialogs and texts) throws IntegrationUnavailableException.
using System;
using System.Windows.Forms;
using Digita.Integration.Client;
using Digita.Integration.Client.ImportLog;
using Digita.Integration.Framework;
using Digita.Integration.Framework.Base;
using Digita.Integration.Framework.Base.Messages;
using Digita.Integration.Framework.Interfaces;

namespace Digita.Integration.Core
{
    public sealed class Integration : IDisposable
    {
        private static Integration _instance;

        private Integration(UserContextProvider contextProvider)
        {
            ContextProvider = contextProvider;
        }

        public static void Initialize(UserContextProvider contextProvider)
        {
            _instance = new Integration(contextProvider);
        }

        /// <summary>Throws InvalidOperationException before Initialize.</summary>
        public static Integration Instance
        {
            get
            {
                if (_instance == null) throw new InvalidOperationException("The integration has not been initialized.");
                return _instance;
            }
        }

        public UserContextProvider ContextProvider { get; }
        public ConfigurationServiceManager ConfigurationServiceManager { get; } = new ConfigurationServiceManager();
        public EntityServiceManager EntityServiceManager { get; } = new EntityServiceManager();

        public void Dispose()
        {
            if (_instance == this) _instance = null;
        }
    }

    /// <summary>The program's own store of the integration settings.</summary>
    public abstract class ApplicationConfigurationProvider : ConfigurationProviderBase
    {
        protected ApplicationConfigurationProvider() { }

        public override SystemConfigurationBase GetSystemConfiguration() => _getSystemConfiguration();
        public void SetSystemConfiguration(SystemConfigurationMessage configuration) => _setSystemConfiguration(configuration);
        public ProviderServicesMessage GetProviderServices() => _getProviderServices();

        protected abstract ProviderServicesMessage _getProviderServices();
        protected abstract SystemConfigurationMessage _getSystemConfiguration();
        protected abstract void _setSystemConfiguration(SystemConfigurationMessage systemConfiguration);
    }

    public class ConfigurationServiceManager
    {
        private ConfigurationProviderBase _provider;

        public ConfigurationProviderBase GetConfigurationProvider() => _provider;

        public void SetConfigurationProviderAndWrap(ApplicationConfigurationProvider provider) => _provider = provider;

        public void ShowOptions(IWin32Window owner) => throw new IntegrationUnavailableException();

        public SynchronizationBehaviour SynchronizationBehaviour(SynchronizationType synchronizationType) => Framework.SynchronizationBehaviour.Never;
    }

    public delegate void ImportData(object sender, ImportDataEventArgs e);

    public class ImportDataEventArgs : EventArgs
    {
    }

    public class EntityServiceManager
    {
        public event ImportData EditClient;
        public event ImportData ReImport;

        public MessageRepository SynchronizationQueue { get; } = new MessageRepository();

        public void SetEntity(string entityId, EntityType entityType) { }

        public MessageBase Edit(MessageBase message, IWin32Window owner) => throw new IntegrationUnavailableException();

        public void BeginSynchronize(IEntitySynchronizationData message) => throw new IntegrationUnavailableException();

        public void ProcessMessage<T>(ref T message, IWin32Window owner) => throw new IntegrationUnavailableException();

        public DialogResult ShowSynchronizationPrompt(ref IEntitySynchronizationData data, IWin32Window owner) => throw new IntegrationUnavailableException();

        public string GetMessageText(IntegrationState state, MessageBase message, string[] arguments) => throw new IntegrationUnavailableException();

        public void ShowImportExceptionReport(IWin32Window owner) => throw new IntegrationUnavailableException();

        public void ShowImportExceptionSummary(ImportExceptionLog log, IWin32Window owner) => throw new IntegrationUnavailableException();
    }

    public delegate void RepositoryUpdated(object sender, MessageRepositoryEventArgs e);

    public class MessageRepositoryEventArgs : EventArgs
    {
        public MessageRepositoryEventArgs(Guid key) { Key = key; }
        public Guid Key { get; }
    }

    /// <summary>Answers from the service, by key; none ever arrive here.</summary>
    public class MessageRepository
    {
        private readonly System.Collections.Generic.Dictionary<Guid, MessageBase> _messages = new System.Collections.Generic.Dictionary<Guid, MessageBase>();

        public event RepositoryUpdated MessageAdded;

        public MessageBase Get(Guid key)
        {
            MessageBase message;
            return _messages.TryGetValue(key, out message) ? message : null;
        }

        public void MarkAsRead(Guid key) => _messages.Remove(key);
    }
}
