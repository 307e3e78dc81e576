/*
 * Holds ScreenSettings items and turns any change inside a contained item into one
 * ScreenSettingsCollectionChanged event. Add and Insert subscribe to the item's
 * ScreenSettingsChanged and Remove unsubscribes. Adding and removing raise no event themselves.
 * Items are reached by position or by Key.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Settings.Client
{
    public class ScreenSettingsCollection : CollectionBase
    {
        #region Events
        public delegate void ScreenSettingsCollectionChangedEventHandler(object sender, EventArgs e);
        public event ScreenSettingsCollectionChangedEventHandler ScreenSettingsCollectionChanged;
        #endregion

        #region Constructors
        public ScreenSettingsCollection()
        {
        }
        #endregion

        #region Public Properties
        public ScreenSettings this[int index]
        {
            get
            {
                return (ScreenSettings)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
        /// <summary>
        /// Linear scan comparing Key ordinally and case-sensitively. Returns the first match, or
        /// null when nothing matches.
        /// </summary>
        object Find(string key)
        {
            foreach (object obj in List)
            {
                if (((ScreenSettings)obj).Key.Equals(key, StringComparison.Ordinal))
                {
                    return obj;
                }
            }

            return null;
        }

        /// <summary>
        /// The getter returns null for an unknown key. The setter requires the key to exist
        /// already; otherwise IndexOf returns -1 and assigning at that index throws.
        /// </summary>
        public ScreenSettings this[string key]
        {
            get
            {
                return (ScreenSettings)Find(key);
            }
            set
            {
                int index = List.IndexOf(Find(key));
                List[index] = value;
            }
        }
        
        /// <summary>
        /// Subscribes before adding, so the item reports changes from the moment it is in the list.
        /// Returns the new index.
        /// </summary>
        public int Add(ScreenSettings value)
        {
            value.ScreenSettingsChanged += ScreenSettings_ScreenSettingsChanged;
            return (List.Add(value));
        }
        
        public int IndexOf(ScreenSettings value)
        {
            return (List.IndexOf(value));
        }
        
        public void Insert(int index, ScreenSettings value)
        {
            value.ScreenSettingsChanged += ScreenSettings_ScreenSettingsChanged;
            List.Insert(index, value);
        }
        
        /// <summary>
        /// Unsubscribing first means the removed item no longer raises this collection's event.
        /// </summary>
        public void Remove(ScreenSettings value)
        {
            value.ScreenSettingsChanged -= ScreenSettings_ScreenSettingsChanged;
            List.Remove(value);
        }
        
        public bool Contains(ScreenSettings value)
        {
            return (List.Contains(value));
        }
        #endregion

        #region Private Methods
        private void OnScreenSettingsCollectionChanged()
        {
            if (ScreenSettingsCollectionChanged != null)
            {
                ScreenSettingsCollectionChanged(this, new EventArgs());
            }
        }
        #endregion

        #region Private Methods
        private void ScreenSettings_ScreenSettingsChanged(object sender, EventArgs e)
        {
            OnScreenSettingsCollectionChanged();
        }
        #endregion


    }
}
