// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.UIElements;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>
    /// Start-up of a CAB program: makes the builder (standard strategies plus AddBuilderStrategies), the root
    /// work item and its services (AddServices), loads modules, runs the root work item, calls Start and at the
    /// end disposes the root work item.
    /// </summary>
    public abstract class CabApplication<TWorkItem> where TWorkItem : WorkItem, new()
    {
        public TWorkItem RootWorkItem { get; private set; }

        public void Run()
        {
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            var builder = new Builder();
            AddBuilderStrategies(builder);
            RootWorkItem = new TWorkItem();
            RootWorkItem.InitializeRootWorkItem(builder);
            AddServices();
            RootWorkItem.Services.Get<IAuthenticationService>()?.Authenticate();
            RootWorkItem.Services.Get<IModuleLoaderService>()?.Load(RootWorkItem);
            OnRootWorkItemInitialized();
            RootWorkItem.Run();
            try
            {
                Start();
            }
            finally
            {
                RootWorkItem.Dispose();
                AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            }
        }

        protected virtual void AddBuilderStrategies(Builder builder) { }

        /// <summary>Registers the standard services; overrides call the base first.</summary>
        protected virtual void AddServices()
        {
            var services = RootWorkItem.Services;
            if (!services.ContainsLocal(typeof(IModuleLoaderService))) services.AddNew<ModuleLoaderService, IModuleLoaderService>();
            if (!services.ContainsLocal(typeof(IUIElementAdapterFactoryCatalog))) services.AddNew<UIElementAdapterFactoryCatalog, IUIElementAdapterFactoryCatalog>();
        }

        protected virtual void OnRootWorkItemInitialized() { }

        protected abstract void Start();

        public virtual void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) { }
    }
}

namespace Microsoft.Practices.CompositeUI.Services
{
    /// <summary>Authenticates the user when the program starts (called once the services are added).</summary>
    public interface IAuthenticationService
    {
        void Authenticate();
    }

    /// <summary>A module to load: the file of its assembly.</summary>
    public interface IModuleInfo
    {
        string AssemblyFile { get; }
    }

    /// <summary>Loads modules into a work item.</summary>
    public interface IModuleLoaderService
    {
        void Load(WorkItem workItem, params IModuleInfo[] modules);
    }

    /// <summary>Loads the assemblies of the given modules; this program names none.</summary>
    public class ModuleLoaderService : IModuleLoaderService
    {
        public void Load(WorkItem workItem, params IModuleInfo[] modules)
        {
            foreach (var m in modules ?? new IModuleInfo[0])
            {
                System.Reflection.Assembly.LoadFrom(m.AssemblyFile);
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI.Properties
{
    internal static class Resources { }
}
