/*
 * Holds explorer group settings, reachable by position or by group name, and relays each group's
 * UltraExplorerGroupSettingsChanged as its own UltraExplorerGroupSettingsCollectionChanged.
 * SetupReportSettings in turn listens to this collection event. Add and Insert subscribe to the
 * group and Remove unsubscribes, and none of these three calls raises the event itself.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Settings.Client
{
    public class UltraExplorerGroupSettingsCollection : CollectionBase
    {
        public delegate void UltraExplorerGroupSettingsCollectionChangedEventHandler(object sender, System.EventArgs e);
        public event UltraExplorerGroupSettingsCollectionChangedEventHandler UltraExplorerGroupSettingsCollectionChanged;

        public UltraExplorerGroupSettingsCollection()
        {
        }

        public UltraExplorerGroupSettings this[int index]
        {
            get
            {
                return (UltraExplorerGroupSettings)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
        /// <summary>
        /// string.Equals(string) compares ordinally and case-sensitively, so "Reports" and
        /// "reports" count as different names. Returns the first match or null.
        /// </summary>
        object Find(string name)
        {
            foreach (object obj in List)
            {
                if (((UltraExplorerGroupSettings)obj).ExplorerGroupName.Equals(name))
                {
                    return obj;
                }
            }

            return null;
        }
        /// <summary>
        /// The getter returns null for an unknown name. The setter needs an existing name, because
        /// otherwise IndexOf yields -1 and assigning there throws.
        /// </summary>
        public UltraExplorerGroupSettings this[string name]
        {
            get
            {
                return (UltraExplorerGroupSettings)Find(name);
            }
            set
            {
                int index = List.IndexOf(Find(name));
                List[index] = value;
            }
        }
        /// <summary>
        /// Subscribes before adding and returns the index of the added group.
        /// </summary>
        public int Add(UltraExplorerGroupSettings value)
        {
            value.UltraExplorerGroupSettingsChanged += UltraExplorerGroupSettings_UltraExplorerGroupSettingsChanged;
            return (List.Add(value));
        }
        public int IndexOf(UltraExplorerGroupSettings value)
        {
            return (List.IndexOf(value));
        }
        public void Insert(int index, UltraExplorerGroupSettings value)
        {
            value.UltraExplorerGroupSettingsChanged += UltraExplorerGroupSettings_UltraExplorerGroupSettingsChanged;
            List.Insert(index, value);
        }
        /// <summary>
        /// Unsubscribing first stops the removed group from raising this collection's event.
        /// </summary>
        public void Remove(UltraExplorerGroupSettings value)
        {
            value.UltraExplorerGroupSettingsChanged -= UltraExplorerGroupSettings_UltraExplorerGroupSettingsChanged;
            List.Remove(value);
        }
        public bool Contains(UltraExplorerGroupSettings value)
        {
            return (List.Contains(value));
        }

        private void OnUltraExplorerGroupSettingsCollectionChanged()
        {
            if (UltraExplorerGroupSettingsCollectionChanged != null)
            {
                UltraExplorerGroupSettingsCollectionChanged(this, new System.EventArgs());
            }
        }
        /// <summary>
        /// Drops the group sender and re-raises the event from the collection.
        /// </summary>
        private void UltraExplorerGroupSettings_UltraExplorerGroupSettingsChanged(object sender, System.EventArgs e)
        {
            OnUltraExplorerGroupSettingsCollectionChanged();
        }
    }
}
