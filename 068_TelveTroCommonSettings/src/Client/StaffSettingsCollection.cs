/*
 * Holds StaffSettings objects, found by position or by StaffId, and raises
 * StaffSettingsCollectionChanged whenever any contained object raises StaffSettingsChanged. Add
 * and Insert subscribe to the item and Remove unsubscribes. None of these three calls raises the
 * collection event itself.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Settings.Client
{
    public class StaffSettingsCollection : CollectionBase
    {
        #region Delegates
        public delegate void StaffSettingsCollectionChangedEventHandler(object sender, System.EventArgs e);
        #endregion

        #region Events
        public event StaffSettingsCollectionChangedEventHandler StaffSettingsCollectionChanged;
        #endregion

        #region Constructors
        public StaffSettingsCollection()
        {

        }
        #endregion

        #region Public Properties
        public StaffSettings this[int index]
        {
            get
            {
                return (StaffSettings)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Linear, ordinal, case-sensitive scan on StaffId that returns the first match or null.
        /// When ids are duplicated, later entries are never reached by id.
        /// </summary>
        object Find(string staffId)
        {
            foreach (object obj in List)
            {
                if (((StaffSettings)obj).StaffId.Equals(staffId, StringComparison.Ordinal))
                {
                    return obj;
                }
            }

            return null;
        }

        /// <summary>
        /// The getter yields null for an unknown id. The setter requires an existing id, because
        /// the IndexOf of a null match is -1 and assigning at -1 throws.
        /// </summary>
        public StaffSettings this[string staffId]
        {
            get
            {
                return (StaffSettings)Find(staffId);
            }
            set
            {
                int index = List.IndexOf(Find(staffId));
                List[index] = value;
            }
        }
        
        /// <summary>
        /// Subscribes before adding, so the item reports changes as soon as it is in the list.
        /// Returns the item's index.
        /// </summary>
        public int Add(StaffSettings value)
        {
            value.StaffSettingsChanged += StaffSettings_StaffSettingsChanged;
            return (List.Add(value));
        }
        
        public int IndexOf(StaffSettings value)
        {
            return (List.IndexOf(value));
        }
        
        public void Insert(int index, StaffSettings value)
        {
            value.StaffSettingsChanged += StaffSettings_StaffSettingsChanged;
            List.Insert(index, value);
        }
        
        /// <summary>
        /// Unsubscribing first stops the removed item from raising this collection's event.
        /// </summary>
        public void Remove(StaffSettings value)
        {
            value.StaffSettingsChanged -= StaffSettings_StaffSettingsChanged;
            List.Remove(value);
        }
        
        public bool Contains(StaffSettings value)
        {
            return (List.Contains(value));
        }
        #endregion

        #region Private Methods
        private void OnStaffSettingsCollectionChanged()
        {
            if (StaffSettingsCollectionChanged != null)
            {
                StaffSettingsCollectionChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Drops the item sender and re-raises the event from the collection.
        /// </summary>
        private void StaffSettings_StaffSettingsChanged(object sender, System.EventArgs e)
        {
            OnStaffSettingsCollectionChanged();
        }
        #endregion

    }
}
