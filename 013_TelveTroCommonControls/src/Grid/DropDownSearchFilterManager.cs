/*
 * Keeps one process-wide registry of DropDownSearchFilter objects keyed by string, created lazily
 * on first lookup, alongside a separate map of initializers per key. Clearing the filters leaves
 * the initializers in place.
 */
using System.Collections.Generic;
namespace TelveTro.Common.Controls.Grid
{
    public class DropDownSearchFilterManager
    {
        private static DropDownSearchFilterManager _instance = null;
        private Dictionary<string, DropDownSearchFilter> _mapOfControls = new Dictionary<string, DropDownSearchFilter>();
        private Dictionary<string, DropDownSearchFilterIntializer> _mapDropDownIntializers = new Dictionary<string, DropDownSearchFilterIntializer>();
        /// <summary>
        /// The instance is created on first access and reused afterwards.
        /// </summary>
        public static DropDownSearchFilterManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DropDownSearchFilterManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A missing or null entry is replaced by a new filter for the key, so repeated lookups
        /// return the same object until ClearListOfDropDowns runs.
        /// </summary>
        public DropDownSearchFilter this[string key]
        {
            get
            {
                DropDownSearchFilter dd = null;
                if ((!this._mapOfControls.TryGetValue(key, out dd)) || (dd == null))
                {
                    dd = new DropDownSearchFilter(key);
                    this._mapOfControls[key] = dd;
                }
                return dd;
            }
        }

        /// <summary>
        /// The returned filter is flagged as unique and never stored in the map, so the indexer
        /// never returns it.
        /// </summary>
        internal static DropDownSearchFilter GenerateUniqueDropDownInstance(string key)
        {
            return new DropDownSearchFilter(key) { IsUniqueInstance = true };
        }
        public void ClearListOfDropDowns()
        {
            this._mapOfControls.Clear();
        }

        /// <summary>
        /// Registering the same key again replaces the earlier initializer.
        /// </summary>
        public void AddDropDownSearchFilterIntializer(string key, DropDownSearchFilterIntializer initializer)
        {
            this._mapDropDownIntializers[key] = initializer;
        }

        /// <summary>
        /// Returns null when no initializer is registered for the key.
        /// </summary>
        public DropDownSearchFilterIntializer GetInitializerInfo(string key)
        {
            DropDownSearchFilterIntializer initializer = null;
            this._mapDropDownIntializers.TryGetValue(key, out initializer);
            return initializer;
        }
    }
}
