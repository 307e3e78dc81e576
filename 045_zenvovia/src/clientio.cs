/*
 * Handles the client-level side of a SQL Server store for one client: creating, renaming and
 * deleting the client row, allocating and deleting item IDs, and reading and writing client
 * attributes and transfer marks, mostly through stored procedures. An instance is bound to a
 * client by startIO(..., clientID) and released by endIO(clientID), and most methods need that ID
 * set first. Nearly every call turns the client ID into a numeric client_list_KEY through the
 * static cache in get_client_list_KEY, which create_select_client fills and which delete_client
 * and rename_client update. Static state is shared by all instances: the key cache per DBPath, a
 * count of instances in fuse mode, a has-appbackup-data cache and a set of just-allocated item
 * IDs. Item children and read sessions are handed to ItemDataSet_Manager.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using cabioifc;
using System.Transactions;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace zenvovia
{
	/// <summary>
	/// This class manages the low level client IO side of things in the c.a.b.i.o database.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class clientio : SQLConnector, IClientIO, IItemDataSet_Reader
	{   
        // A cache of client_list_KEY records avoiding repeated db lookups.  This cache is persistant, and is populated when:
        //      create_select_client() creates a new client_list record.
        //      get_client_list_KEY finds (in the database) a record for a particular client_id.
        static private Dictionary<DBPath, Dictionary<string, long>> s_client_list_KEYs = new Dictionary<DBPath, Dictionary<string, long>>();
        /// <summary>
        /// Returns the key from the cache when present; otherwise, only if the validator returns
        /// non-null for the index database name, it opens a separate connection on the index
        /// connection string and runs dp_Client_list_get. A match is cached and then read back from
        /// the cache. Zero or several matching rows, or a failed validation, end in the exception
        /// below.
        /// </summary>
        static public long get_client_list_KEY(DBPath dbpath, string clientID)
        {
            if (s_client_list_KEYs.ContainsKey(dbpath) && s_client_list_KEYs[dbpath].ContainsKey(clientID))
                return s_client_list_KEYs[dbpath][clientID];

            if (DatabaseNameValidator.ValidateDatabaseName(dbpath.index_database()) != null)
            {
                using (SqlConnection conn = new SqlConnection(IndexConnectionString(dbpath)))
                {
                    conn.Open();

                    AsyncSqlCommand cmd = new AsyncSqlCommand("dp_Client_list_get", conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    add_in_param<string>(cmd, "@client_id", clientID);

                    DataSet ds = new DataSet();
                    cmd.Fill(ds);

                    // Only exactly one row counts as a match; two rows for the same client ID are
                    // treated like none.
                    if (ds.Tables[0].Rows.Count == 1)
                    {
                        set_client_list_KEY(dbpath, clientID, fromDb<Int64>(ds.Tables[0].Rows[0]["client_list_KEY"]));
                        if (s_client_list_KEYs.ContainsKey(dbpath) && s_client_list_KEYs[dbpath].ContainsKey(clientID))
                            return s_client_list_KEYs[dbpath][clientID];
                    }
                }
            }

            // Reached when the client is not cached and the lookup finds no single row, or when
            // validation fails.
            throw new Exception(String.Format(zenvovia.Resources.clientio_error_cant_find_clientlistKey, clientID));            
        }
        /// <summary>
        /// Creates the inner dictionary for a DBPath the first time that path is seen, then adds or
        /// overwrites the entry for the client ID.
        /// </summary>
        static public void set_client_list_KEY(DBPath dbpath, string clientID, long client_list_KEY)
        {
            if (!s_client_list_KEYs.ContainsKey(dbpath))
                s_client_list_KEYs[dbpath] = new Dictionary<string, long>();

            s_client_list_KEYs[dbpath][clientID] = client_list_KEY;
        }

        /// <summary>
        /// Number of instances that are currently inside fuseFrom_begin. Each instance adds at most
        /// one, tracked by m_allocFuseFrom.
        /// </summary>
        static private int s_fuseFromCount = 0;
        static public bool inFuseFrom { get { return s_fuseFromCount > 0; } }


        /// <summary>
        /// Path the appbackup cache belongs to. has_any_appbackup_data clears the cache whenever
        /// the current dbpath differs from it.
        /// </summary>
        static DBPath s_clientHasAppbackupDataCache_dbpath = null;
        static Dictionary<long, sbyte> s_clientHasAppbackupDataCache = new Dictionary<long, sbyte>();

        /// <summary>
        /// Drops the cached answer for one client so that the next has_any_appbackup_data call asks
        /// the database again.
        /// </summary>
        static public void appBackupModified(long client_list_KEY)
        {
            s_clientHasAppbackupDataCache.Remove(client_list_KEY);
        }


        /// <summary>
        /// Path and size of the running executable. allocIDs fills them once and passes them with
        /// every item insert.
        /// </summary>
        static private string s_processFileName;
        static private long s_processFileSize;


        /// <summary>
        /// Each new instance is reported to the process-wide counters.
        /// </summary>
        public clientio() {
            FileCabinet_Counters.inc_clientio();
        }

        private string m_clientID;
        /// <summary>
        /// True while this instance holds one unit of s_fuseFromCount. It lets endIO and
        /// fuseFrom_end release that unit exactly once.
        /// </summary>
        private bool m_allocFuseFrom;




        /// <summary>
        /// The client ID must be stored before the base startIO runs, because later calls use it to
        /// look up the client_list_KEY.
        /// </summary>
        public void startIO(string firmID, string user_name, string dbpath_string, string clientID) {
            m_clientID = clientID;
            startIO(firmID, user_name, dbpath_string);
        }


        /// <summary>
        /// The clientID argument is not read. The cache manager is told it may clear this
        /// instance's data, any fuse unit still held is released so the static count cannot stay
        /// raised, and then the base session ends.
        /// </summary>
        public void endIO(string clientID)
        {
            ItemDataSet_Manager.inst().ok_to_clear_cache(this);

            if (m_allocFuseFrom)
            {
                m_allocFuseFrom = false;
                --s_fuseFromCount;
            }
            endIO();
        }

        /// <summary>
        /// Does nothing while clientlistio reports a first read. Otherwise the procedure returns
        /// the client's key in an output parameter, and that key is put straight into the static
        /// cache so later get_client_list_KEY calls need no query.
        /// </summary>
        public void create_select_client(sbyte temporary)
        {
            if (clientlistio.doing_first_read())
                return;

            AsyncSqlCommand cmd = sqlproc("dp_Client_list_get_ins");

            add_in_param<string>(cmd, "@client_id", m_clientID);
            add_in_param<sbyte>(cmd, "@is_temp_client", temporary);
            add_in_param<string>(cmd, "@who_created", user_name);
            add_in_param<string>(cmd, "@machine_created", Environment.MachineName);

            SqlParameter outParam = add_out_param<Int64>(cmd, "@client_list_KEY");

            cmd.ExecuteNonQuery();

            set_client_list_KEY(dbpath, m_clientID, fromDb<Int64>(outParam));
        }

        public void delete_client()
        {
            bool delete_syncing = false;
            try {
                AsyncSqlCommand cmd = sqlproc("dp_Client_list_del");
                add_in_param<string>(cmd, "@client_id", m_clientID);
                cmd.ExecuteNonQuery();

                if (s_client_list_KEYs.ContainsKey(dbpath))
                    s_client_list_KEYs[dbpath].Remove(m_clientID);
            }
            catch (SqlException ex) {
                if (ex.Number == 1101 || ex.Number == 1105)
                    delete_syncing = true;  // client_list row has data in it and can't be deleted.  Set it up to be in the delayed_deleted_client_list_rows instead
                else
                    throw ex;
            }

            if (delete_syncing)
            {
                AsyncSqlCommand cmd = sqlproc("dp_Client_list_del");
                add_in_param<string>(cmd, "@client_id", m_clientID);
                add_in_param<bool>(cmd, "@del_sync", true);
                cmd.ExecuteNonQuery();

                if (s_client_list_KEYs.ContainsKey(dbpath))
                    s_client_list_KEYs[dbpath].Remove(m_clientID);
            }
        }

        /// <summary>
        /// Looks up the key before the update, which also guarantees that the cache holds it under
        /// the old ID. The entry is then moved to the new ID. Add throws if the new ID is already
        /// cached for this path.
        /// </summary>
        public sbyte rename_client(string newid)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Client_list_upd");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
            add_in_param<string>(cmd, "@client_id", newid);

            cmd.ExecuteNonQuery();

            long client_list_key = s_client_list_KEYs[dbpath][m_clientID];
            s_client_list_KEYs[dbpath].Remove(m_clientID);
            m_clientID = newid;
            s_client_list_KEYs[dbpath].Add(m_clientID, client_list_key);

            return 1;
        }

        public void begin_change(sbyte preventClientListIO)
        {
        }

        public void end_change(sbyte markChanged)
        {
        }


        /// <summary>
        /// Pairs of (client_list_KEY, item ID) created by allocIDs in this process, for a single
        /// DBPath at a time. Each pair is consumed by itemID_justAllocated.
        /// </summary>
        static DBPath s_weJustCreated_dbpath = null;
        static Dictionary<KeyValuePair<long, long>, object> s_weJustCreated = new Dictionary<KeyValuePair<long, long>, object>();

        public void allocIDs(out uint[] ids, int count, string itemType, string process_version, uint parent_itemID) {
            if (s_processFileName == null) {
                s_processFileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                try {
                    // If reading the file size fails, s_processFileSize stays 0 and the process
                    // name is still sent.
                    s_processFileSize = new FileInfo(s_processFileName).Length;
                }
                catch (Exception) {
                    // some hosting environments don't allow getting the size of the running process file, just leave it at 0
                }
            }

            AsyncSqlCommand cmd = sqlproc("dp_Item_list_ins");

            long client_list_KEY = client_list_key();
            add_in_param<Int64>(cmd, "@client_list_KEY", client_list_KEY);
            add_in_param<int>(cmd, "@count", count);
            add_in_param<string>(cmd, "@item_type", itemType);
            add_in_param<string>(cmd, "@who_created", user_name);
            add_in_param<string>(cmd, "@machine_created", Environment.MachineName);
            add_in_param<string>(cmd, "@process", s_processFileName);
            add_in_param<string>(cmd, "@process_version", process_version);
            add_in_param<long>(cmd, "@process_file_size", s_processFileSize);

            if (parent_itemID != 0)
                add_in_param<uint>(cmd, "@parent_item_list_id", parent_itemID);

            if (inFuseFrom)
                add_in_param<bool>(cmd, "@write_attributes", false);

            DataSet ds = new DataSet();
            cmd.Fill(ds);

            // The just-created set only ever covers one database path. Switching paths discards
            // every earlier pair.
            if (s_weJustCreated_dbpath == null || dbpath != s_weJustCreated_dbpath)
            {
                s_weJustCreated.Clear();
                s_weJustCreated_dbpath = dbpath;
            }
 
            List<uint> id_list = new List<uint>(ds.Tables[0].Rows.Count);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // The id column is unboxed as long and then narrowed to uint, so a value above
                // uint.MaxValue would wrap. A pair already in the set and not yet consumed makes
                // Add throw.
                long itemID = (long)row["id"];
                id_list.Add((uint)itemID);
                s_weJustCreated.Add(new KeyValuePair<long, long>(client_list_KEY, itemID), null);
            }
            ids = id_list.ToArray();            
        }

        /// <summary>
        /// Answers true only once for each allocated pair, because a hit removes the pair. A second
        /// call for the same item returns false.
        /// </summary>
        static public bool itemID_justAllocated(long clientKey, long itemID)
        {
            bool ret = s_weJustCreated.ContainsKey(new KeyValuePair<long, long>(clientKey, itemID));

            if (ret)
                s_weJustCreated.Remove(new KeyValuePair<long, long>(clientKey, itemID));

            return ret;
        }

        /// <summary>
        /// Takes the children of the parent with the given type from ItemDataSet_Manager's cached
        /// rows and splits them into two arrays. ids[i] and types[i] describe the same child.
        /// </summary>
        public void childrenIDs(out uint[] ids, out string[] types, string itemType, uint parent_itemID, ItemID_type parent_itemID_type) {
            ItemDataSet.Item_listRow[] rows = ItemDataSet_Manager.inst().item_children_rows(this, parent_itemID, itemType);

            ids = new uint[rows.Length];
            types = new string[rows.Length];
            int i = 0;
            foreach (ItemDataSet.Item_listRow row in rows)
            {
                ids[i] = fromDb<uint>(row.item_list_id);
                types[i] = fromDb<string>(row.item_type);
                ++i;
            }
        }

        public void delete_item(uint id) {
            AsyncSqlCommand cmd = sqlproc("dp_Item_list_del");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", id);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the attribute rows as parallel name and value arrays. If the procedure returns a
        /// second table that has rows, the comment of its first row is appended under the name
        /// "comment".
        /// </summary>
        public void get_attributes(out string[] names, out object[] values)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Client_list_attributes_get");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));

            DataSet ds = new DataSet();
            cmd.Fill(ds);

            DataTable attrs = ds.Tables[0];
            List<string> sNames = new List<string>(attrs.Rows.Count);
            List<object> sValues = new List<object>(attrs.Rows.Count);

            foreach (DataRow row in attrs.Rows)
            {
                sNames.Add(fromDb<string>(row["name"]));
                sValues.Add(fromDb<object>(row["value"]));
            }

            if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
            {
                sNames.Add("comment");
                sValues.Add(fromDb<string>(ds.Tables[1].Rows[0]["comment"]));
            }

            names = sNames.ToArray();
            values = sValues.ToArray();
        }

        /// <summary>
        /// Moves the items on the server with a single procedure call from this client's key to the
        /// target client's key, then returns 1. Both clients must resolve to keys, or
        /// get_client_list_KEY throws first.
        /// </summary>
        public sbyte moveTo_accelerator(string target_clientID, uint[] source_toOverwrite) {
            AsyncSqlCommand cmd = sqlproc("dp_Item_list_move_to");

            add_in_param<Int64>(cmd, "@source_client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
            add_in_param<Int64>(cmd, "@target_client_list_KEY", get_client_list_KEY(dbpath, target_clientID));

            cmd.ExecuteNonQuery();

            return 1;
        }

        public sbyte copyTo_accelerator(string target_clientID, uint[] source_toOverwrite) {
            return 0;			// do normal read then write operation
        }

        /// <summary>
        /// Idempotent per instance: calling it twice still adds only one to the shared count. While
        /// that count is above zero, allocIDs asks the server not to write attributes.
        /// </summary>
        public void fuseFrom_begin()
        {
            if (!m_allocFuseFrom)
            {
                m_allocFuseFrom = true;
                ++s_fuseFromCount;
            }
        }

        /// <summary>
        /// Releases this instance's unit of the shared count. The commit flag does not change what
        /// this method does.
        /// </summary>
        public void fuseFrom_end(sbyte commit)
        {
            if (m_allocFuseFrom)
            {
                m_allocFuseFrom = false;
                --s_fuseFromCount;
            }
        }

        /*
         * 'this' has just been created but not selected.
         * Populate 'this' with an instance from the underlying data source.

         Out-parameters:
         'names'
         'data'
        */
        public void get(out string[] names, out object[] data)
        {
            // dp_Client_list_get is expected to return the client row in table 0 and the attribute
            // rows in table 1, and both tables are read.
            AsyncSqlCommand cmd = sqlproc("dp_Client_list_get");

            add_in_param<string>(cmd, "@client_id", m_clientID);

            DataSet ds = new DataSet();
            cmd.Fill(ds);

            List<string> sNames = new List<string>();
            List<object> sData = new List<object>();

            bool commentExists = false;

            DataTable client_list_rows = ds.Tables[0];
            // The fixed fields are emitted only when exactly one client row exists. NextID_ is
            // always 0 and AppbackupRecord_ is always 0 here.
            if (client_list_rows.Rows.Count == 1)
            {
                sNames.Add("ClientID_");
                sData.Add(m_clientID);

                sNames.Add("LastChange_");
                sData.Add(fromDb<object>(client_list_rows.Rows[0]["last_change"]));

                sNames.Add("NextID_");
                sData.Add(fromDb<uint>(0));

                sNames.Add("ClientName_");
                sData.Add(fromDb<object>(client_list_rows.Rows[0]["name"]));

                sNames.Add("AnyData_");
                sData.Add(fromDb<object>(client_list_rows.Rows[0]["any_data"]));

                sNames.Add("AppbackupRecord_");
                sData.Add(0);  // appbackups _currently_ don't have anything interesting

                sNames.Add("Password_");
                // A NULL password becomes an empty string, so callers never get DBNull for this
                // field.
                if (client_list_rows.Rows[0]["enc_password"] is DBNull)
                    sData.Add("");
                else
                    sData.Add(fromDb<object>(client_list_rows.Rows[0]["enc_password"]));

                // The comment appears only when it is non-NULL and non-empty. commentExists then
                // suppresses the Attributes_ placeholder below.
                if (!(client_list_rows.Rows[0]["comment"] is DBNull) && fromDb<string>(client_list_rows.Rows[0]["comment"]).Length > 0)
                {
                    sNames.Add("comment");
                    sData.Add(fromDb<object>(client_list_rows.Rows[0]["comment"]));
                    commentExists = true;
                }
            }

            DataTable attrs = ds.Tables[1];
            // Names of the form #ARRAY#_#name#_N are array elements. Group 1 is the array name and
            // group 2 the index. Elements are gathered while consecutive rows share a name.
            Regex regexp = new Regex(@"^#ARRAY#_#(.+)#_([0-9]+)$");
            string lastArrayName = null;
            List<object> arrayElements = new List<object>();
            foreach (DataRow row in attrs.Rows)
            {
                string name = fromDb<string>(row["name"]);
                Match m = regexp.Match(name);
                if (m.Success) {
                    // we have an array going on here...
                    string arrayName = m.Groups[1].ToString();
                    int idx = Convert.ToInt32(m.Groups[2].ToString());
                    // When a different array name arrives, the finished array is emitted under its
                    // own name and collection starts again.
                    if (arrayName != lastArrayName)
                    {
                        // new array starting, flush out the old guy if needed
                        if (arrayElements.Count > 0) {
                            sNames.Add(lastArrayName);
                            sData.Add(fromList(arrayElements));
                            arrayElements.Clear();
                        }
                        lastArrayName = arrayName;
                    }
                    // pad array if necessary so we have the right number of elements
                    if (idx >= arrayElements.Count) {
                        // Unset slots are filled with null. For example, rows #ARRAY#_#x#_0 and
                        // #ARRAY#_#x#_2 give x the elements [v0, null, v2].
                        for (int i = arrayElements.Count; i <= idx; ++i)
                            arrayElements.Add(null);
                    }
                    // add the element...
                    arrayElements[idx] = fromDb<object>(row["value"]);
                }
                else
                {
                    sNames.Add(fromDb<string>(row["name"]));
                    sData.Add(fromDb<object>(row["value"]));
                }
            }

            // clean up any left over array attributes...
            if (arrayElements.Count > 0)
            {
                sNames.Add(lastArrayName);
                sData.Add(fromList(arrayElements));
            }

            // When there is no comment and no attribute rows, a single Attributes_=0 entry is
            // added instead.
            if (!commentExists && attrs.Rows.Count == 0)
            {
                sNames.Add("Attributes_");
                sData.Add(0);
            }

            names = sNames.ToArray();
            data = sData.ToArray();
        }

        public void sync_next_id(uint next_id)
        {
        }

        public sbyte can_open_file()
        {
            return 1;
        }

        /// <summary>
        /// Has the server increment the client's last_change counter and returns the new value from
        /// the output parameter.
        /// </summary>
        public uint increment_last_change()
        {
            AsyncSqlCommand cmd = sqlproc("dp_Client_list_increment_client_last_change");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
            SqlParameter prm = add_out_param<uint>(cmd, "@last_change");

            cmd.ExecuteNonQuery();
            return fromDb<uint>(prm);
        }

        public void insert_appbackup_entry(string app_name, System.DateTime proccessing_period, int app_version)
        {
        }

        public void remove_appbackup_entry(string app_name, System.DateTime proccessing_period, int app_version) {
        }

        /// <summary>
        /// The answer for each client key is cached per DBPath. The first call for a key runs the
        /// procedure, and later calls return the stored value until appBackupModified removes it or
        /// the path changes.
        /// </summary>
        public sbyte has_any_appbackup_data()
        {
            if (s_clientHasAppbackupDataCache_dbpath == null || s_clientHasAppbackupDataCache_dbpath != dbpath)
            {
                s_clientHasAppbackupDataCache.Clear();
                s_clientHasAppbackupDataCache_dbpath = dbpath;
            }

            long client_list_key = get_client_list_KEY(dbpath, m_clientID);

            sbyte retval;
            if (s_clientHasAppbackupDataCache.TryGetValue(client_list_key, out retval))
                return retval;

            AsyncSqlCommand cmd = sqlproc("dp_Client_list_has_appbackup_data");
            add_in_param<Int64>(cmd, "@client_list_KEY", client_list_key);
            SqlParameter prm = add_out_param<bool>(cmd, "@has_data");
            cmd.ExecuteNonQuery();

            retval = fromDb<sbyte>(prm);
            s_clientHasAppbackupDataCache.Add(client_list_key, retval);

            return retval;
        }

        /// <summary>
        /// With a non-empty app_name, the procedure is asked about that app and version and returns
        /// the processing period and a flag, neither of which is cached. With an empty name,
        /// processing_period is DateTime.MinValue and the cached any-data check is used instead.
        /// </summary>
        public sbyte has_appbackup_data(string app_name, int app_version, out System.DateTime processing_period)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Client_list_has_appbackup_data");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));

            if (app_name.Length > 0)
            {
                add_in_param<string>(cmd, "@app_name", app_name);
                add_in_param<int>(cmd, "@app_version", app_version);

                SqlParameter prm1 = add_out_param<DateTime>(cmd, "@processing_period");
                SqlParameter prm2 = add_out_param<bool>(cmd, "@has_data");

                cmd.ExecuteNonQuery();

                processing_period = fromDb<DateTime>(prm1);
                return fromDb<sbyte>(prm2);
            }

            processing_period = new DateTime();
            return has_any_appbackup_data();
        }

        public sbyte item_exists(uint item_id)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Item_list_get");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", item_id);

            SqlParameter prm = add_out_param<System.DateTime>(cmd, "@create_time");

            cmd.ExecuteNonQuery();
            if (prm.Value == null || prm.Value.GetType() == typeof(DBNull))
                return 0;
            else
                return 1;
        }

        public void embedded_locks_get(out uint[] itm_ids)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Embeddedlock_item_list_all_get");
            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));

            DataSet ds = new DataSet();
            cmd.Fill(ds);

            List<uint> tmp_ids = new List<uint>(ds.Tables[0].Rows.Count);

            foreach (DataRow row in ds.Tables[0].Rows)
                tmp_ids.Add((uint)(long)row["item_list_id"]);

            itm_ids = tmp_ids.ToArray();
        }

        /// <summary>
        /// Runs inside one TransactionScope, so the placeholder insert and the name updates commit
        /// together. Without scope.Complete the scope rolls both back on dispose. _item_ids holds
        /// the server-assigned IDs in the order returned.
        /// </summary>
        public void create_deleted_items(string[] _item_names, out uint[] _item_ids) {
            List<uint> del_ids;
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_)) {

                // Creates as many deleted-item rows as there are names and returns their IDs. The
                // names are written afterwards by the batched updates.
                AsyncSqlCommand cmd = sqlproc("dp_Deleted_item_list_ins");

                add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
                add_in_param<int>(cmd, "@count", _item_names.Length);

                DataSet ds = new DataSet();
                cmd.Fill(ds);

                del_ids = new List<uint>(ds.Tables[0].Rows.Count);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    del_ids.Add(fromDb<uint>(row["id"]));
                }

                // Update names in batches...
 
                int id_num = 0;

                // A single command collects many exec statements. The shared @client_list_KEY is
                // re-added after every flush, because clearing the parameters removes it.
                AsyncSqlCommand updCmd = sqlcmd("");

                add_in_param<Int64>(updCmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));

                foreach (string n in _item_names)
                {
                    // Each name adds two parameters, so a batch is flushed once the limit is
                    // reached. If the limit were 5, the key plus two names would fill it, and the
                    // third name would trigger execution first.
                    if (updCmd.Parameters.Count >= Max_Parameters_Per_Batch)
                    {
                        updCmd.ExecuteNonQuery();  // note, you can't change the command references to cmd and re-use them after a nested query, because it can cause a loss of connection
                        updCmd.CommandText = "";
                        updCmd.Parameters.Clear();
                        add_in_param<Int64>(updCmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
                    }

                    string nm_prm_nm = "@name_" + id_num.ToString();
                    string id_prm_nm = "@item_list_id_" + id_num.ToString();

                    // A name is written only if the server returned an ID at the same position.
                    // Extra names are counted but produce no statement.
                    if (id_num < del_ids.Count)
                    {
                        updCmd.CommandText += "exec dp_Deleted_item_list_upd @client_list_KEY," + id_prm_nm + "," + nm_prm_nm + ";";

                        add_in_param<uint>(updCmd, id_prm_nm, del_ids[id_num]);                            
                        add_in_param<string>(updCmd, nm_prm_nm, n);
                    }
                    ++id_num;
                }
                // Runs whatever is left in the last batch.
                updCmd.ExecuteNonQuery();

                scope.Complete();
            }

            _item_ids = del_ids.ToArray();
        }

        public void begin_read(sbyte full_read)
        {
            // A non-zero full_read asks for a full fill. Zero asks for a full fill with lazily
            // loaded attachments.
            ItemDataSet_Manager.inst().begin_client_read(this, (full_read != 0) ? ItemDataSet.Fill_tp.FULL : ItemDataSet.Fill_tp.FULL_LAZY_ATTACHMENTS);
        }
        public void end_read()
        {
            ItemDataSet_Manager.inst().end_read(this);
        }
        /// <summary>
        /// Clears this instance's cached item data in the manager so the next read comes from the
        /// database.
        /// </summary>
        public void refresh()
        {
            ItemDataSet_Manager.inst().empty_cache(this);
        }

        /// <summary>
        /// Serializes the transferred and removed ID lists as two XML strings and records both in
        /// one procedure call. The first looks like &lt;itemIDsXferred&gt;&lt;itemID
        /// lastMarkNeedXfer="7"&gt;42&lt;/itemID&gt;&lt;itemID
        /// type="child"&gt;43&lt;/itemID&gt;&lt;/itemIDsXferred&gt;.
        /// </summary>
        public sbyte portal_markTransferred(uint[] xmittedItemIDs, uint[] xmittedChildItemIDs, uint[] removeLastXferItemIDs, uint[] lastMarkNeedXfers, DateTime whenTransferred, string whoTransferred)
        {
            StringWriter mw = new StringWriter();
            XmlTextWriter xml_writer = new XmlTextWriter(mw);
            xml_writer.WriteStartElement("itemIDsXferred");
            for (int i = 0; i != xmittedItemIDs.Length; i++)
            {
                xml_writer.WriteStartElement("itemID");
                // lastMarkNeedXfers is matched to xmittedItemIDs by index. Items past its end get
                // no lastMarkNeedXfer attribute.
                if (i < lastMarkNeedXfers.Length)
                    xml_writer.WriteAttributeString("lastMarkNeedXfer", lastMarkNeedXfers[i].ToString());

                // IDs are written as long so the uint values come out as plain non-negative
                // numbers.
                xml_writer.WriteValue((long)xmittedItemIDs[i]);
                xml_writer.WriteEndElement();
            }
            for (int i = 0; i != xmittedChildItemIDs.Length; i++)
            {
                xml_writer.WriteStartElement("itemID");
                xml_writer.WriteAttributeString("type", "child");
                xml_writer.WriteValue((long)xmittedChildItemIDs[i]);
                xml_writer.WriteEndElement();
            }

            xml_writer.WriteEndElement();
            xml_writer.Close();

            StringWriter mw2 = new StringWriter();
            XmlTextWriter xml_writer2 = new XmlTextWriter(mw2);
            xml_writer2.WriteStartElement("itemIDsRemoved");
            for (int i = 0; i != removeLastXferItemIDs.Length; i++)
            {
                xml_writer2.WriteStartElement("itemID");
                xml_writer2.WriteValue((long)removeLastXferItemIDs[i]);
                xml_writer2.WriteEndElement();
            }

            xml_writer2.WriteEndElement();
            xml_writer2.Close();

            AsyncSqlCommand cmd = sqlproc("dp_Portalfolder_markTransferred_batch_ins_upd_2");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
            add_in_param<string>(cmd, "@itemIDsXferred", mw.ToString());
            add_in_param<string>(cmd, "@itemIDsRemoved", mw2.ToString());
            add_in_param<DateTime>(cmd, "@when_transferred", whenTransferred);
            add_in_param<string>(cmd, "@who_transferred", whoTransferred);

            cmd.ExecuteNonQuery();

            return 1;
        }
        /// <summary>
        /// Deletes the children of the given parent. The item type is passed to the procedure only
        /// when it is non-empty.
        /// </summary>
        public void delete_children_type(string itemType, uint parent_itemID)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Item_list_children_del");

            add_in_param<Int64>(cmd, "@client_list_KEY", get_client_list_KEY(dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", parent_itemID);

            if (itemType.Length > 0)
                add_in_param<string>(cmd, "@item_type", itemType);

            cmd.ExecuteNonQuery();
        }
        

        public SqlConnection sql_connection()
        {
            return connection();
        }

        public Int64 client_list_key()
        {
            return get_client_list_KEY(dbpath, m_clientID);
        }

        public DBPath data_path()
        {
            return dbpath;
        }
    }
}
