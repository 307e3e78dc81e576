/*
 * Caches one ResourceManager per resource name, each built through a replaceable factory. Base
 * names resolve under this namespace in this assembly, and types resolve by full name in their own
 * assembly. Each new manager is probed once, and BlackHole is returned in its place when the
 * manifest resource is missing.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Resources;

namespace TelveTro.PracticeSchema.Resources
{
    public static class ResourceManagers
    {
        private static readonly Assembly Assembly = typeof(ResourceManagers).Assembly;
        private static readonly ConcurrentDictionary<string, ResourceManager> _managers = new ConcurrentDictionary<string, ResourceManager>();
        private static readonly ResourceManager BlackHole = new ResourceManager(typeof(ResourceManagers).Namespace + ".Properties.BlackHole", Assembly);
        private static Func<string, Assembly, ResourceManager> _resourceManagerFactory = (resourceName, assembly) =>
        {
            return new ResourceManager(resourceName, assembly);
        };

        public static Func<string, Assembly, ResourceManager> ResourceManagerFactory
        {
            get => _resourceManagerFactory;
            set
            {
                // Clearing the cache makes later requests rebuild their managers with the new
                // factory.
                _resourceManagerFactory = value;
                _managers.Clear();
            }
        }

        private static ResourceManager CreateManager(string resourceName, Assembly assembly)
        {
            var resourceManager = ResourceManagerFactory(resourceName, assembly);

            try
            {
                // The returned string is discarded; the call only tests whether GetString throws
                // MissingManifestResourceException.
                resourceManager.GetString("BlackHole");

                return resourceManager;
            }
            catch (MissingManifestResourceException)
            {
                return BlackHole;
            }
        }

        private static ResourceManager GetManager(string resourceName, Assembly assembly)
        {
            // The cache key is the name alone, so a later call with the same name but another
            // assembly gets the first manager.
            return _managers.GetOrAdd(resourceName, name => CreateManager(name, assembly));
        }

        public static ResourceManager GetManager(string baseName)
        {
            return GetManager(typeof(ResourceManagers).Namespace + "." + baseName, Assembly);
        }

        public static ResourceManager GetManagerForType(Type type)
        {
            return GetManager(type.FullName, type.Assembly);
        }
    }
}
