/*
 * Caches item rows and their attributes per data path, so repeated reads for the same client list
 * are served from an in-memory ItemDataSet instead of the database. Callers open a session with
 * begin_client_read (a bulk fill) or begin_item_read, call item_row, item_children_rows or
 * item_attributes_rows, and close with end_read; each begin raises a per-path reader count that
 * end_read lowers. While a path has readers its dataset stays as it is. Once the count is zero,
 * the next init may rebuild it if the client key changed, if a client-level read finds it over a
 * minute old, or if the server's last-change stamp has moved; that stamp is queried only when more
 * than five seconds have passed since the last query. recache and recacheAttributes mark single
 * items for refetch on their next read, and empty_cache drops a path's data once its last reader
 * ends.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace zenvovia
{
    /// <summary>
    /// Single shared instance obtained through inst(); the constructor is private.
    /// </summary>
    public class ItemDataSet_Manager
    {
        /// <summary>
        /// DateTime ticks are 100 ns, so 50,000,000 ticks is 5 seconds: the minimum gap between
        /// last-change queries in fillDataStale.
        /// </summary>
        private const long ClientLastChangeStaleTicks_ = 50000000;
        /// <summary>
        /// 600,000,000 ticks is 60 seconds: how long a dataset survives a client-level init after
        /// the last reader session that filled it.
        /// </summary>
        private const long LastActiveReaderStaleTicks_ = 600000000;
        private static ItemDataSet_Manager s_inst;

        public static ItemDataSet_Manager inst ()
        {
            if (s_inst == null)
            {
                s_inst = new ItemDataSet_Manager ();
            }
            return s_inst;
        }

        /// <summary>
        /// Per-path cache state: the dataset, which client list it was filled for, how much of it
        /// was filled, and bookkeeping for deleted, attribute-loaded and stale items.
        /// </summary>
        private class ItemDataSet_Object
        {
            /// <summary>
            /// Client list the dataset was filled for; a reader with a different key forces a
            /// rebuild.
            /// </summary>
            public long m_clientlistKEY = 0;
            public DBPath m_dataPath;
            /// <summary>
            /// Count of open reads; nonzero makes fillDataStale report the dataset fresh and keeps
            /// ids_object from evicting it.
            /// </summary>
            public uint m_readers = 0;
            /// <summary>
            /// Set by empty_cache; acted on by reset_dataset when the count reaches zero, and
            /// cancelled by a bulk fill in begin_client_read.
            /// </summary>
            public bool m_clearCacheOnLastReader = false;
            public ItemDataSet m_ids;
            /// <summary>
            /// None_ until begin_client_read bulk-fills; while None_, fill_item records items as
            /// deleted instead of querying.
            /// </summary>
            public ItemDataSet.Fill_tp m_fill_mode = ItemDataSet.Fill_tp.None_;
            /// <summary>
            /// Used as a set of item ids (values are always true) that reads answer as missing
            /// without a query.
            /// </summary>
            public Dictionary<long, bool> m_knownDeletedItems;
            /// <summary>
            /// true means the item's attributes are loaded; false, set by recacheAttributes, makes
            /// item_attributes_rows fetch them again.
            /// </summary>
            public Dictionary<long, bool> m_knownLoadedAttributes;
            /// <summary>
            /// Items whose rows must be refetched on their next read; filled by recache, emptied by
            /// fill_item.
            /// </summary>
            public SortedSet<long> m_itemsToRecache;
            /// <summary>
            /// Server's last-change stamp for the client list, narrowed to uint, as of the last
            /// check.
            /// </summary>
            public uint m_clientLastChange = 0;
            public long m_lastClientLastChangeCheckTicks = 0;
            /// <summary>
            /// Whether any fill ran since the reader count was last reset; reset_dataset turns it
            /// into the fill time used for aging.
            /// </summary>
            public bool m_filledOnThisReader = false;
            public long m_lastActiveReaderFillTicks = 0;
            public ItemDataSet_Object (DBPath p)
            {
                m_dataPath = p;
            }

            /// <summary>
            /// Called only when no readers remain: zeroes the count, stamps the fill time if this
            /// session filled anything, and drops all cached data only if a clear was requested.
            /// Returns whether data was dropped, so the manager can remove the entry.
            /// </summary>
            public bool reset_dataset ()
            {
                bool cache_cleared = m_clearCacheOnLastReader;
                m_readers = 0;

                if (m_filledOnThisReader)
                {
                    // Starts the 60-second age window from the end of the last session that
                    // filled; sessions that only read cached rows do not extend it.
                    m_lastActiveReaderFillTicks = DateTime.Now.Ticks;
                }
                m_filledOnThisReader = false;

                if (m_clearCacheOnLastReader)
                {
                    m_clientlistKEY = 0;
                    m_dataPath = null;
                    m_ids = null;
                    m_knownDeletedItems = null;
                    m_knownLoadedAttributes = null;
                    m_itemsToRecache = null;
                    m_fill_mode = ItemDataSet.Fill_tp.None_;
                }
                m_clearCacheOnLastReader = false;

                return cache_cleared;
            }

            /// <summary>
            /// Decides whether init_dataset must rebuild. The checks run in order and the first
            /// that applies wins. autoAgeRetire is true only for client-level reads (item id 0).
            /// </summary>
            private bool fillDataStale (IItemDataSet_Reader r, bool autoAgeRetire)
            {
                if (m_ids == null)
                {
                    return true;
                }
                if (r.client_list_key () != m_clientlistKEY)
                {
                    // There is a new dataset availible regardless because it is a different user
                    m_clientLastChange = 0;
                    return true;
                }
                if (m_readers > 0)
                {
                    // Latest changes are already cached while someone is using it so dataset is stable and never changes while readers are using it
                    return false;
                }
                if (autoAgeRetire)
                {
                    // Example: the last filling session ended at tick 0 and now is tick
                    // 700,000,000 (70 s); 700,000,000 > 600,000,000, so the dataset is retired.
                    long elapsed_since_fill = (DateTime.Now.Ticks - m_lastActiveReaderFillTicks);
                    if (elapsed_since_fill > LastActiveReaderStaleTicks_)
                    {
                        // It has aged away so must be reset
                        m_clientLastChange = 0;
                        return true;
                    }
                }
                // The stored procedure is asked for the client list's last change only when more
                // than five seconds have passed since the previous query.
                long elapsed_since_client_check = (DateTime.Now.Ticks - m_lastClientLastChangeCheckTicks);
                if (elapsed_since_client_check > ClientLastChangeStaleTicks_)
                {
                    AsyncSqlCommand m_cmdLastClientChange_ = new AsyncSqlCommand("dp_Client_last_change_get", r.sql_connection())
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    m_cmdLastClientChange_.Parameters.AddWithValue("client_list_KEY", m_clientlistKEY);
                    SqlParameter changed = m_cmdLastClientChange_.Parameters.Add("@last_change", SqlDbType.BigInt);
                    changed.Direction = ParameterDirection.Output;
                    m_cmdLastClientChange_.ExecuteNonQuery();
                    // The check time is recorded even when the stamp is unchanged, so the next
                    // query waits another five seconds.
                    m_lastClientLastChangeCheckTicks = DateTime.Now.Ticks;
                    // The returned bigint is narrowed to uint, the same form stored in
                    // m_clientLastChange, before comparing.
                    if ((uint)((long)changed.Value) != m_clientLastChange)
                    {
                        m_clientLastChange = (uint)((long)changed.Value);
                        return true;
                    }
                }
                return false;
            }
            public void init_dataset (IItemDataSet_Reader r)
            {
                init_dataset (r, 0);
            }
            /// <summary>
            /// When fillDataStale says so, rebuilds from scratch: a new empty dataset, emptied
            /// tracking collections, a zero reader count and fill mode None_. Reads then mark items
            /// deleted until begin_client_read bulk-fills again. An itemID of zero enables the age
            /// check.
            /// </summary>
            public void init_dataset (IItemDataSet_Reader r, uint itemID)
            {
                if (fillDataStale (r, itemID == 0))
                {
                    m_clientlistKEY = r.client_list_key ();
                    m_ids = new ItemDataSet ();
                    if (m_knownDeletedItems == null)
                    {
                        m_knownDeletedItems = new Dictionary<long, bool> ();
                    }
                    m_knownDeletedItems.Clear ();
                    if (m_knownLoadedAttributes == null)
                    {
                        m_knownLoadedAttributes = new Dictionary<long, bool> ();
                    }
                    m_knownLoadedAttributes.Clear ();
                    if (m_itemsToRecache == null)
                    {
                        m_itemsToRecache = new SortedSet<long> ();
                    }
                    m_itemsToRecache.Clear ();
                    m_readers = 0;
                    m_fill_mode = ItemDataSet.Fill_tp.None_;
                }
            }

            /// <summary>
            /// Refetches one item through ItemDataSet.FillFrom, then updates the bookkeeping: a
            /// missing item is marked deleted, and a found item and its children are marked
            /// attribute-loaded and removed from the recache set.
            /// </summary>
            public ItemDataSet.Item_listRow fill_item (IItemDataSet_Reader r, uint itemID)
            {
                // Until begin_client_read has filled, any item reaching here is recorded as
                // deleted and stays so until recache removes it or init_dataset rebuilds.
                if (m_fill_mode == ItemDataSet.Fill_tp.None_)
                {
                    // Cache it as not existing without doing a database call
                    m_knownDeletedItems[itemID] = true;
                    return null;
                }

                m_ids.FillFrom (itemID, r.sql_connection (), r.client_list_key ());
                m_filledOnThisReader = true;
                // Id 0 serves as the root parent elsewhere and has no row, so none is looked up
                // for it.
                ItemDataSet.Item_listRow item = (itemID == 0 ? null : m_ids.item (itemID));
                if ((item == null) && (itemID > 0))
                {
                    // It was just deleted
                    m_knownDeletedItems[itemID] = true;
                }
                if (item != null)
                {
                    if (!item.Isparent_item_list_idNull () && (item.parent_item_list_id > 0))
                    {
                        // The recursion refreshes the parent and keeps climbing while each
                        // refreshed parent is itself a PAGE or IMAGE with a parent.
                        if (("PAGE" == item.item_type) || ("IMAGE" == item.item_type))
                        {
                            // Images and pages need their parent's cache refreshed
                            fill_item (r, (uint)item.parent_item_list_id);
                        }
                    }
                    m_knownLoadedAttributes[itemID] = true;
                    m_itemsToRecache.Remove (itemID);
                    // Filling the parent also counts as loading its children's attributes, so they
                    // leave the recache set too.
                    foreach (ItemDataSet.Item_listRow child in m_ids.children (itemID))
                    {
                        m_knownLoadedAttributes[child.item_list_id] = true;
                        m_itemsToRecache.Remove (child.item_list_id);
                    }
                }

                return item;
            }
        }

        private ItemDataSet_Manager ()
        {
        }

        ~ItemDataSet_Manager ()
        {
            foreach (ItemDataSet_Object ids in m_ids_objects.Values)
            {
            }
        }

        /// <summary>
        /// One cache entry per data path.
        /// </summary>
        private Dictionary<DBPath, ItemDataSet_Object> m_ids_objects = new Dictionary<DBPath, ItemDataSet_Object> ();

        /// <summary>
        /// Returns the entry for a path, creating it if needed. When two or more entries exist
        /// before an insert, the first one with zero readers is evicted. Example: with paths A
        /// (idle) and B (open), requesting C removes A and adds C.
        /// </summary>
        private ItemDataSet_Object ids_object (DBPath path)
        {
            ItemDataSet_Object o = null;
            if (m_ids_objects.TryGetValue (path, out o))
            {
                return o;
            }
            o = new ItemDataSet_Object (path);

            if (m_ids_objects.Count > 1)
            {
                // Don't keep accessed pages after they are closed since they will rarely be accessed again given the typical one page at a time access.
                foreach (ItemDataSet_Object f in m_ids_objects.Values)
                {
                    if (0 == f.m_readers)
                    {
                        m_ids_objects.Remove (f.m_dataPath);
                        // Only one entry is evicted per insertion, and the break leaves the loop
                        // before the modified dictionary is enumerated again.
                        break;
                    }
                }
            }

            m_ids_objects.Add (path, o);
            return o;
        }

        /// <summary>
        /// Shared by ok_to_clear_cache and empty_cache. While readers are open, only the clear
        /// request is recorded; end_read calls this again once the count is zero.
        /// </summary>
        private void reset_dataset (IItemDataSet_Reader r, bool clear_cache)
        {
            ItemDataSet_Object a = ids_object (r.data_path ());

            if (clear_cache)
            {
                // Discard collection after last reader closes it
                a.m_clearCacheOnLastReader = true;
            }
            // The && short-circuit keeps reset_dataset from running while reads are open. The
            // entry is removed only when its data was actually dropped.
            if ((0 == a.m_readers) && a.reset_dataset ())
            {
                // Remove it from the list since it has no connections to it
                m_ids_objects.Remove (r.data_path ());
            }
        }

        /// <summary>
        /// Runs end-of-session bookkeeping for an idle path without asking for data to be dropped;
        /// a pending empty_cache still takes effect.
        /// </summary>
        public void ok_to_clear_cache (IItemDataSet_Reader r)
        {
            reset_dataset (r, false);
        }
        /// <summary>
        /// Drops the path's data now if nothing is reading it, otherwise after the last end_read.
        /// </summary>
        public void empty_cache (IItemDataSet_Reader r)
        {
            reset_dataset (r, true);
        }
        /// <summary>
        /// Makes the next read of the item refetch it: clears any deleted or attribute-loaded mark
        /// and queues the item in the recache set. Ignored when the cache belongs to a different
        /// client list.
        /// </summary>
        public void recache (IItemDataSet_Reader r, uint itemID)
        {
            ItemDataSet_Object o = ids_object (r.data_path ());
            if (o.m_clientlistKEY != r.client_list_key ())
            {
                return;
            }
            if (null != o.m_knownDeletedItems)
            {
                o.m_knownDeletedItems.Remove (itemID);
            }
            if (null != o.m_knownLoadedAttributes)
            {
                o.m_knownLoadedAttributes.Remove (itemID);
            }
            o.m_itemsToRecache.Add (itemID);
        }
        /// <summary>
        /// Marks the item's attributes as needing a reload without refetching its row;
        /// known-deleted items are left alone.
        /// </summary>
        public void recacheAttributes (IItemDataSet_Reader r, uint itemID)
        {
            ItemDataSet_Object o = ids_object (r.data_path ());
            if (o.m_clientlistKEY != r.client_list_key ())
            {
                return;
            }

            if (o.m_knownDeletedItems.ContainsKey (itemID))
            {
                return;
            }
            o.m_knownLoadedAttributes[itemID] = false;
        }

        /// <summary>
        /// Returns the cached row, refetching it when it was queued by recache or is absent from
        /// the dataset; known-deleted items return null without a query. The reader count is raised
        /// for the call and restored in finally, even if a fill throws.
        /// </summary>
        public ItemDataSet.Item_listRow item_row (IItemDataSet_Reader r, uint itemID)
        {
            ItemDataSet_Object d = ids_object (r.data_path ());
            d.init_dataset (r, itemID);
            d.m_readers++;
            try
            {
                if (d.m_knownDeletedItems.ContainsKey (itemID))
                {
                    return null;
                }
                ItemDataSet.Item_listRow m_item;
                if (d.m_itemsToRecache.Contains (itemID))
                {
                    m_item = d.fill_item (r, itemID);
                }
                else
                {
                    m_item = d.m_ids.item (itemID);
                    if (m_item == null)
                    {
                        m_item = d.fill_item (r, itemID);
                    }
                }
                return m_item;
            }
            finally
            {
                d.m_readers--;
            }
        }

        /// <summary>
        /// Returns the children that ItemDataSet.children gives for parentID and itemType, with 0
        /// as the root. It reads the cache first and refetches the parent when the result may be
        /// incomplete: no children where a fill could have been cut short, IGRP children without
        /// loaded attributes, or children queued for recache. Returns null for a known-deleted
        /// parent.
        /// </summary>
        public ItemDataSet.Item_listRow[]
        item_children_rows (IItemDataSet_Reader r, uint parentID, string itemType)
        {
            ItemDataSet_Object d = ids_object (r.data_path ());
            d.init_dataset (r, parentID);
            d.m_readers++;
            try
            {
                if (d.m_knownDeletedItems.ContainsKey (parentID))
                {
                    return null;
                }
                // Once a fill has run in this call, the later completeness checks are skipped.
                bool filled_this_read = false;
                if (d.m_itemsToRecache.Contains (parentID))
                {
                    filled_this_read = true;
                    d.fill_item (r, parentID);
                }
                ItemDataSet.Item_listRow m_parent;
                if (parentID > 0)
                {
                    m_parent = d.m_ids.item (parentID);
                }
                else
                {
                    m_parent = null;
                }
                if ((m_parent == null) && (parentID > 0))
                {
                    // Has never been filled before or it was deleted, so do it
                    filled_this_read = true;
                    m_parent = d.fill_item (r, parentID);
                }

                ItemDataSet.Item_listRow[] children = null;
                if ((m_parent != null) || (0 == parentID))
                {
                    children = d.m_ids.children (parentID, itemType);
                    if (!filled_this_read)
                    {
                        if ((null == children) || (0 == children.Length))
                        {
                            if (d.m_fill_mode != ItemDataSet.Fill_tp.None_)
                            {
                                // Example: with fill mode Partial_, an empty result for itemType
                                // PAGE is refetched, but one for any other type is trusted; under
                                // any other filled mode, every empty result is refetched.
                                if ((d.m_fill_mode != ItemDataSet.Fill_tp.Partial_) || ("PAGE" == itemType))
                                {
                                    // Use fill_item to see if this really has no children, since they may not have all been returned due to time limits
                                    filled_this_read = true;
                                    ItemDataSet.Item_listRow deepLoad = d.fill_item (r, parentID);
                                    // fill_item returns null for parent 0, so the root's children
                                    // are re-read regardless.
                                    if (null != deepLoad || parentID == 0)
                                    {
                                        children = d.m_ids.children (parentID, itemType);
                                    }
                                }
                            }
                        }
                    }
                    // Children's attributes are checked only under IGRP parents; one child without
                    // a true entry in m_knownLoadedAttributes triggers a single refill of the
                    // parent.
                    if ((!filled_this_read) && (null != children) && (0 < (children.Length)) && (ItemDataSet.Fill_tp.None_ != d.m_fill_mode) && (null != m_parent) && ("IGRP" == m_parent.item_type))
                    {
                        // Check that children have their attributes filled in
                        bool needsFill = false;
                        foreach (ItemDataSet.Item_listRow child in children)
                        {
                            bool attributes_known_loaded = false;
                            if ((!d.m_knownLoadedAttributes.TryGetValue (child.item_list_id, out attributes_known_loaded)) || (!attributes_known_loaded))
                            {
                                needsFill = true;
                                break;
                            }
                        }
                        if (needsFill)
                        {
                            filled_this_read = true;
                            if (null != d.fill_item (r, parentID))
                            {
                                children = d.m_ids.children (parentID, itemType);
                            }
                        }
                    }
                }
                // A child queued by recache makes the whole parent refill, since fill_item on the
                // parent clears the queue for all its children.
                if ((!filled_this_read) && (null != children) && (0 != d.m_itemsToRecache.Count))
                {
                    bool needs_refill = false;
                    foreach (ItemDataSet.Item_listRow child in children)
                    {
                        if (d.m_itemsToRecache.Contains (child.item_list_id))
                        {
                            needs_refill = true;
                            break;
                        }
                    }
                    if (needs_refill)
                    {
                        if (null != d.fill_item (r, parentID))
                        {
                            children = d.m_ids.children (parentID, itemType);
                        }
                    }
                }
                // Only a known-deleted parent returns null; every other path ends with an array.
                if (null == children)
                {
                    children = new ItemDataSet.Item_listRow[] { };
                }
                return children;
            }
            finally
            {
                d.m_readers--;
            }
        }

        /// <summary>
        /// Loads the item as item_row does, then fetches its attributes with FillAttributes when
        /// they are not known to be loaded. Missing or deleted items yield an empty array, never
        /// null.
        /// </summary>
        public ItemDataSet.Item_list_attributesRow[] item_attributes_rows (IItemDataSet_Reader r, uint itemID)
        {
            ItemDataSet_Object d = ids_object (r.data_path ());
            d.init_dataset (r, itemID);
            d.m_readers++;
            try
            {
                if (d.m_knownDeletedItems.ContainsKey (itemID))
                {
                    return new ItemDataSet.Item_list_attributesRow[] { };
                }
                ItemDataSet.Item_listRow m_item;
                if (d.m_itemsToRecache.Contains (itemID))
                {
                    m_item = d.fill_item (r, itemID);
                }
                else
                {
                    m_item = d.m_ids.item (itemID);
                    if (m_item == null)
                    {
                        m_item = d.fill_item (r, itemID);
                    }
                }
                if (m_item == null)
                {
                    return new ItemDataSet.Item_list_attributesRow[] { };
                }
                bool loaded_attributes;
                ItemDataSet.Item_list_attributesRow[] attributes = m_item.GetItem_list_attributesRows ();
                // Fetch when no attribute rows exist, a bulk fill has happened and the item has no
                // entry at all, or when recacheAttributes set the entry to false. An item fetched
                // once with zero attributes gets entry true, so it is not queried again.
                if (((0 == attributes.Length) &&
                    (ItemDataSet.Fill_tp.None_ != d.m_fill_mode) && (!d.m_knownLoadedAttributes.ContainsKey (itemID))) ||
                    (d.m_knownLoadedAttributes.TryGetValue (itemID, out loaded_attributes) && (!loaded_attributes)))
                {
                    d.m_ids.FillAttributes (itemID, r.sql_connection (), r.client_list_key ());
                    d.m_knownLoadedAttributes[itemID] = true;
                    attributes = m_item.GetItem_list_attributesRows ();
                }
                return attributes;
            }
            finally
            {
                d.m_readers--;
            }
        }

        /// <summary>
        /// Starts a client-level read. It may rebuild through init_dataset with the age check
        /// enabled and counts a reader, so end_read is needed even on the early return. It
        /// bulk-fills when nothing is filled yet or when a partial fill is cached and a non-partial
        /// one is requested.
        /// </summary>
        public void begin_client_read (IItemDataSet_Reader r, ItemDataSet.Fill_tp fill)
        {
            ItemDataSet_Object d = ids_object (r.data_path ());
            d.init_dataset (r);
            d.m_readers++;

            // No bulk query runs when a full fill is already cached, or when a partial read is asked for
            // over data that is already partial. A full request over partial data always refills.
            if ((d.m_fill_mode != ItemDataSet.Fill_tp.None_) &&
                    ((d.m_fill_mode != ItemDataSet.Fill_tp.Partial_) || (ItemDataSet.Fill_tp.Partial_ == fill)))
            {
                return;
            }
            // dp_Client_last_change_get (client_list_KEY bigint, @last_change bigint OUTPUT) AS
            AsyncSqlCommand cmdLastClientChange = new AsyncSqlCommand("dp_Client_last_change_get", r.sql_connection())
            {
                CommandType = CommandType.StoredProcedure
            };
            cmdLastClientChange.Parameters.AddWithValue ("client_list_KEY", r.client_list_key ());
            SqlParameter changed = cmdLastClientChange.Parameters.Add ("@last_change", SqlDbType.BigInt);
            changed.Direction = ParameterDirection.Output;
            cmdLastClientChange.ExecuteNonQuery ();

            // Recording the stamp here lets fillDataStale skip its server query for the next five
            // seconds and compare later stamps against this one.
            d.m_lastClientLastChangeCheckTicks = DateTime.Now.Ticks;
            d.m_clientLastChange = (uint)((long)changed.Value);

            // for a bulk read refill completely all the requested data
            d.m_ids.FillFrom (r.sql_connection (), r.client_list_key (), fill);
            d.m_fill_mode = fill;
            // A bulk fill cancels any pending empty_cache for this path.
            d.m_clearCacheOnLastReader = false;
            d.m_filledOnThisReader = true;

            // cache which item_list_KEYS have loaded attributes
            string filter = "";
            // After a partial fill, only rows whose item type column equals 'APP' are marked
            // attribute-loaded.
            if (fill == ItemDataSet.Fill_tp.Partial_)
            {
                filter = (d.m_ids.Item_list.item_typeColumn?.ToString() ?? "") + " = 'APP'";
            }
            foreach (DataRow r2 in d.m_ids.Item_list.Select(filter))
            {
                ItemDataSet.Item_listRow row = (ItemDataSet.Item_listRow)r2;
                d.m_knownLoadedAttributes[row.item_list_id] = true;
            }
        }

        /// <summary>
        /// Starts a read for one item and counts a reader. If a bulk fill exists and the item is
        /// neither known deleted nor cached, it fetches the item up front; before any bulk fill it
        /// fetches nothing.
        /// </summary>
        public void begin_item_read (IItemDataSet_Reader r, uint itemID)
        {
            ItemDataSet_Object d = ids_object (r.data_path ());
            d.init_dataset (r, itemID);
            d.m_readers++;

            if (d.m_fill_mode == ItemDataSet.Fill_tp.None_)
            {
                return;
            }
            if (d.m_knownDeletedItems.ContainsKey (itemID))
            {
                return;
            }
            if (d.m_ids.item (itemID) == null)
            {
                d.fill_item (r, itemID);
            }
        }
        /// <summary>
        /// Closes a read opened by begin_client_read or begin_item_read. When the count reaches
        /// zero, the path's session bookkeeping runs and a pending clear drops the entry.
        /// </summary>
        public void end_read (IItemDataSet_Reader r)
        {
            ids_object (r.data_path ()).m_readers--;
            reset_dataset (r, false);
        }
    }
}
