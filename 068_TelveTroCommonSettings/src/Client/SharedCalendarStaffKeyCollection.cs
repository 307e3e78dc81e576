/*
 * Keeps a list of integer staff keys, boxed in the base list, and raises
 * SharedCalendarStaffKeyCollectionChanged after each Add or Remove. Duplicates are not prevented.
 * Setting an item through the indexer raises no event.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Settings.Client
{
    public class SharedCalendarStaffKeyCollection : CollectionBase
    {
        #region Delegates
        public delegate void SharedCalendarStaffKeyCollectionChangedEventHandler(object sender, EventArgs e);
        #endregion

        #region Events
        public event SharedCalendarStaffKeyCollectionChangedEventHandler SharedCalendarStaffKeyCollectionChanged;
        #endregion

        #region Constructors
        public SharedCalendarStaffKeyCollection()
        {
        }
        #endregion

        #region Public Properties
        public int this[int index]
        {
            get
            {
                return (int)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The event fires only after the key is stored. Returns the index of the new key.
        /// </summary>
        public int Add(int value)
        {
            int result = List.Add(value);
            OnSharedCalendarStaffKeyCollectionChanged();
            return result;
        }

        public void Remove(int staffKey)
        {
            List.Remove(staffKey);
            OnSharedCalendarStaffKeyCollectionChanged();
        }
        
        /// <summary>
        /// Boxed ints compare by value, so any int equal to a stored key matches.
        /// </summary>
        public bool Contains(int staffKey)
        {
            return (List.Contains(staffKey));
        }

        private void OnSharedCalendarStaffKeyCollectionChanged()
        {
            if (SharedCalendarStaffKeyCollectionChanged != null)
            {
                SharedCalendarStaffKeyCollectionChanged(this, new EventArgs());
            }
        }
        #endregion
    }
}
