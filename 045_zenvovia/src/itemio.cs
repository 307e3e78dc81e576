/*
 * Implements per-item storage for a COM-visible document store kept in SQL Server. An itemio
 * instance is first bound to one client and one item by startIO, and every later call uses those
 * two values to resolve the client key and pass the item id. Most work goes through stored
 * procedures built with sqlcmd/sqlproc and the add_in_param/add_out_param helpers. Small metadata
 * reads are served from the ItemDataSet_Manager cache, while writes and large binary reads go
 * straight to the database. Binary payloads move between COM IStream/IStorage objects and the
 * database in chunks; writes can be retried under a transaction when the target data database runs
 * out of space. Two static dictionaries, shared by every instance in the process, remember per
 * database path which data database was written last and how many data databases have been seen.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Data;
using System.Runtime.InteropServices;
using cabioifc;
using System.Transactions;

namespace zenvovia
{
    /// <summary>
    /// Exposes every public method to COM clients through an AutoDual class interface. Callers are
    /// expected to call startIO first, then any of the read/write methods, then endIO, because
    /// nearly every method depends on m_clientID and m_itemID being set.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
	public class itemio : SQLConnector, IItemIO, IItemDataSet_Reader
    {
        /** reads are performed 64 KB at a time */
        private const uint ReadChunksize_ = 65536;
        /** writes are performed one megabyte at a time; a write larger than one chunk runs inside
         * a single transaction so that all of its chunks are committed together. */
        private const uint WriteChunksize_ = 1024 * 1024;
        /// <summary>
        /// Upper bound on attempts in the retry loops (write_data_CORE, write_sound,
        /// logfile_add_insert_slice_core). Each loop stops early once a pass succeeds, or on any
        /// SqlException it does not treat as retryable.
        /// </summary>
        private const uint NumWritePasses_ = 3;

        /// <summary>
        /// Client identifier saved by the five-argument startIO. It is turned into a
        /// client_list_KEY through clientio.get_client_list_KEY on each call rather than cached
        /// here.
        /// </summary>
        private string m_clientID;
        private uint m_itemID;

        public itemio()
            : base()
        {
            // Bumps a process-wide instance counter kept by FileCabinet_Counters, so every
            // construction is counted.
            FileCabinet_Counters.inc_itemio();
        }

        /// <summary>
        /// itemID_type is accepted but not used by this overload. The ids must be stored before the
        /// base startIO runs, so that any later call sees the bound item.
        /// </summary>
        public void startIO(string firmID, string user_name, string dbpath_string, string clientID, uint itemID, ItemID_type itemID_type)
        {
            m_clientID = clientID;
            m_itemID = itemID;

            startIO(firmID, user_name, dbpath_string);
        }

        /// <summary>
        /// The parameters are not used. The cache manager is told this instance is finished before
        /// the base endIO runs, so cached rows tied to this connector can be released.
        /// </summary>
        public void endIO(string clientID, uint itemID, ItemID_type itemID_type)
        {
            ItemDataSet_Manager.inst().ok_to_clear_cache(this);

            endIO();
        }

        public void create_item()
        {

        }

        // misc. item information (icons folder-links application-links etc.)

        // attempted to heavily unify the code between the specify-attributes and get-attributes routines as
        // is done in itemio, which is why there are switch statements; unifying the read and write 
        // code has not been performed as heavily in the old-style zenvovia code (like this) but it remains
        // a possible development direction for future code additions or updates
        public int read_metadata_schemaData(string[] data_descrs, object[] data, int[] data_versions)
        {
            // data_descrs and data are parallel arrays. Each descriptor's prefix picks a field,
            // and data[j] must already hold a value of the wanted type, because fromDb converts to
            // data[j].GetType(). Unknown prefixes leave data[j] unchanged, and j advances for
            // every descriptor, including skipped ones. data_versions is not read, and the result
            // is always 0.
            int j = 0;
            // Reads the cached item row. If the item is not in the cache, nothing in data is
            // changed.
            ItemDataSet.Item_listRow item_row = ItemDataSet_Manager.inst().item_row(this, m_itemID);
            if (null == item_row) return 0;

            foreach (String descr in data_descrs)
            {
                // The tag is whatever precedes the first underscore. For example,
                // "WhenCreated_out" gives idx 11 and the tag "WhenCreated". "Size" has no
                // underscore, so idx becomes 4 and the whole string is used. "_x" gives idx 0, so
                // it is skipped.
                int idx = descr.IndexOf('_');
                if (-1 == idx) idx = descr.Length;  // that is, default it to "more characters than in the string"
                if (0 < idx)
                {
                    String sjd = descr.Substring(0, idx);
                    switch (sjd)
                    {
                        case "Description":
                        case "AppName":
                        case "Descr":
                            // All three tags map to the item's name column. This is the same
                            // column that write_metadata_schemaData fills through @name for these
                            // tags.
                            data[j] = fromDb(data[j].GetType(), item_row.name);
                            break;

                        case "WhenCreated":
                            data[j] = fromDb(data[j].GetType(), item_row.create_time);
                            break;

                        case "WhoCreated":
                            data[j] = fromDb(data[j].GetType(), item_row.who_created);
                            break;

                        case "FolderLinks":
                            {
                                ItemDataSet.Folder_linksRow[] frows = item_row.GetFolder_linksRows();
                                // Builds a 5 x N array with one column per folder link. The rows
                                // are folder id, folder id signature, original folder name, owner
                                // folder id and owner folder name. write_metadata_schemaData
                                // expects exactly this layout back.
                                object[,] ary = new object[5, frows.Length];
                                int i = 0;
                                foreach (ItemDataSet.Folder_linksRow frow in frows)
                                {
                                    ary[0, i] = fromDb<uint>(frow.folder_id);
                                    ary[1, i] = fromDb<uint>(frow.folder_id_signature);
                                    ary[2, i] = fromDb<string>(frow.original_folder_name);
                                    ary[3, i] = fromDb<uint>(frow.owner_folder_id);
                                    ary[4, i] = fromDb<string>(frow.owner_folder_original_name);

                                    ++i;
                                }
                                data[j] = ary;
                            }
                            break;

                        case "ApplicationLinks":
                            {
                                // Uses a different relation from the LinkedIDs case below. Here
                                // the id comes from the related Item_list row, not from
                                // linked_item_list_id. ids is sized to the row count, so entries
                                // the fallback lookup fails to fill stay 0 at the end of the
                                // array.
                                ItemDataSet.Application_linksRow[] frows = item_row.GetApplication_linksRowsByItem_list_Application_links1();
                                uint[] ids = new uint[frows.Length];
                                int i = 0;
                                foreach (ItemDataSet.Application_linksRow frow in frows)
                                {
                                    if (null != frow.Item_listRow)
                                    {
                                        ids[i++] = fromDb<uint>(frow.Item_listRow.item_list_id);
                                    }
                                    else
                                    {
                                        // for some reason the foreign key in Application_links isn't resolving the item_list_id, so look
                                        // it up in the database instead.
                                        AsyncSqlCommand cmd = sqlcmd(@"SELECT [IL].[item_list_id] FROM [Item_list] AS [IL] WHERE [IL].[item_list_KEY] = @item_list_KEY AND [IL].[client_list_KEY] = @client_list_KEY");
                                        // The fallback lookup matches both the row's item_list_KEY
                                        // and this client's key. ExecuteScalar returns null when
                                        // no row matches, in which case no id is added.
                                        add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                                        add_in_param<Guid>(cmd, "@item_list_KEY", frow.item_list_KEY);
                                        object id = cmd.ExecuteScalar();
                                        if (null != id)
                                            ids[i++] = fromDb<uint>(id);
                                    }
                                }
                                data[j] = ids;
                            }
                            break;

                        case "ProcessingPeriod":
                            {
                                // A null processing period is reported as default(DateTime), which
                                // is 0001-01-01, rather than passed to fromDb. The OrigCreateTime
                                // and OrigModTime cases below do the same.
                                if (item_row.Isapplication_item_list_processing_periodNull())
                                    data[j] = new DateTime();
                                else
                                    data[j] = fromDb(data[j].GetType(), item_row.application_item_list_processing_period);
                            }
                            break;

                        case "LinkedIDs":
                            {
                                ItemDataSet.Application_linksRow[] frows = item_row.GetApplication_linksRows();
                                uint[] ids = new uint[frows.Length];
                                int i = 0;
                                foreach (ItemDataSet.Application_linksRow frow in frows)
                                {
                                    ids[i++] = fromDb<uint>(frow.linked_item_list_id);
                                }
                                data[j] = ids;
                            }
                            break;

                        case "ImageType":
                            data[j] = fromDb(data[j].GetType(), item_row.image_item_list_image_type);
                            break;

                        case "NumericImageType":
                            // Maps the stored image type text to a number: "BMP" gives 0, "JPG" or
                            // "JPEG" gives 1, "PNG" gives 4. The comparison is exact and
                            // case-sensitive. Any other value, such as "png" or "GIF", leaves
                            // data[j] as the caller supplied it.
                            if (item_row.image_item_list_image_type == "BMP")
                                data[j] = 0;
                            else if (item_row.image_item_list_image_type == "JPG" || item_row.image_item_list_image_type == "JPEG")
                                data[j] = 1;
                            else if (item_row.image_item_list_image_type == "PNG")
                                data[j] = 4;
                            break;

                        case "Size":
                            data[j] = fromDb(data[j].GetType(), item_row.item_data_size);
                            break;

                        case "ImageIDs":
                            {
                                ItemDataSet.Imagegroup_item_listRow[] frows = item_row.GetImagegroup_item_listRows();
                                uint[] ids = new uint[frows.Length];
                                int i = 0;
                                foreach (ItemDataSet.Imagegroup_item_listRow frow in frows)
                                {
                                    ids[i++] = fromDb<uint>(frow.image_item_list_id);
                                }
                                data[j] = ids;
                            }
                            break;

                        case "OrigPath":
                        case "OrigFilename":
                            // Both tags return the same stored full path. No splitting into a
                            // directory or file name is done here.
                            data[j] = fromDb(data[j].GetType(), item_row._original_path);
                            break;

                        case "OrigCreateTime":
                            if (item_row.Is_original_create_timeNull())
                                data[j] = new DateTime();
                            else
                                data[j] = fromDb(data[j].GetType(), item_row._original_create_time);
                            break;

                        case "OrigModTime":
                            if (item_row.Is_original_mod_timeNull())
                                data[j] = new DateTime();
                            else
                                data[j] = fromDb(data[j].GetType(), item_row._original_mod_time);
                            break;

                        case "OleID":
                            // A null OLE id is reported as Guid.Empty. Otherwise the stored value
                            // is converted to the type of the caller's placeholder.
                            if (item_row.Isoleitem_item_list_oleidNull())
                                data[j] = new Guid();
                            else
                                data[j] = fromDb(data[j].GetType(), item_row.oleitem_item_list_oleid);
                            break;

                        case "OleAppName":
                            data[j] = fromDb(data[j].GetType(), item_row.oleitem_item_list_application_name);
                            break;

                        case "ExternalFileName":
                            data[j] = fromDb(data[j].GetType(), item_row.oleitem_item_list_external_file);
                            break;

                        case "Items":
                            {
                                // Items lists the ids of items statically linked into this folder.
                                // write_metadata_schemaData replaces the same set through the
                                // Static_folder_links procedures.
                                ItemDataSet.Static_folder_linksRow[] frows = item_row.GetStatic_folder_linksRows();
                                uint[] ids = new uint[frows.Length];
                                int i = 0;
                                foreach (ItemDataSet.Static_folder_linksRow frow in frows)
                                {
                                    ids[i++] = fromDb<uint>(frow.linked_item_list_id);
                                }
                                data[j] = ids;
                            }
                            break;

                    }  // end of switch(tag-LEFT-part-of-descr)

                }  // descr != ""

                ++j;
            }

            return 0;
        }

        public void write_metadata_schemaData(string[] data_descrs, object[] data, int file_version)
        {
            // Builds one command per target table up front, in the order they will run. Each
            // switch case only adds parameters to the command it owns. Commands that end with no
            // parameters are skipped when executing, so only the tables the caller touched are
            // written. file_version is not read.
            List<AsyncSqlCommand> cmds = new List<AsyncSqlCommand>();
            AsyncSqlCommand cmdIlist = add_cmd(cmds, sqlproc("dp_Item_list_upd"));
            // The link commands start as a delete of all existing rows. Each inserted link appends
            // "; exec ..._ins", so a single batch replaces the whole set.
            AsyncSqlCommand cmdflnks = add_cmd(cmds, sqlcmd("exec dp_Folder_links_del @client_list_KEY, @item_list_id"));
            AsyncSqlCommand cmdalnks = add_cmd(cmds, sqlcmd("exec dp_Application_links_del @client_list_KEY, @item_list_id"));
            AsyncSqlCommand cmdslnks = add_cmd(cmds, sqlcmd("exec dp_Static_folder_links_del @client_list_KEY, @item_list_id"));
            AsyncSqlCommand cmdApl = add_cmd(cmds, sqlproc("dp_Application_item_list_ins_upd"));
            AsyncSqlCommand cmdIml = add_cmd(cmds, sqlproc("dp_Image_item_list_ins_upd"));
            AsyncSqlCommand cmdIgIL = add_cmd(cmds, sqlcmd("exec dp_Imagegroup_item_list_all_del @client_list_KEY, @item_list_id"));
            AsyncSqlCommand cmdOrig = add_cmd(cmds, sqlproc("dp_origfile_ins_upd"));
            AsyncSqlCommand cmdOle = add_cmd(cmds, sqlproc("dp_Oleitem_item_list_ins_upd"));
            // creating_item is true when the item id was just allocated for this client. In that
            // case there are no existing links to delete, so empty link lists are skipped
            // entirely.
            Int64 client_list_KEY = clientio.get_client_list_KEY(this.dbpath, m_clientID);
            Boolean creating_item = clientio.itemID_justAllocated(client_list_KEY, m_itemID);

            int j = 0;  // output indexes
            foreach (String descr in data_descrs)
            {
                // Takes the first run of letters found anywhere in the descriptor. "WhoCreated_in"
                // gives "WhoCreated", and "_Size" would give "Size", which is unlike the read side
                // where a leading underscore skips the entry. Tags with no case below, such as
                // Size or LinkedIDs, are ignored when writing.
                Match m = new Regex("([a-zA-Z]+)_?").Match(descr);
                if (m.Success)
                {
                    String sjd = m.Groups[1].ToString();  // strip off directional indicator
                    object d = data[j];
                    switch (sjd)
                    {
                        case "Description":
                        case "AppName":
                        case "Descr":
                            {
                                add_in_param<String>(cmdIlist, "@name", d);
                            }
                            break;

                        case "WhenCreated":
                            {
                                add_in_param<DateTime>(cmdIlist, "@create_time", d);
                            }
                            break;

                        case "WhoCreated":
                            {
                                add_in_param<String>(cmdIlist, "@who_created", d);
                            }
                            break;

                        case "FolderLinks":
                            {
                                object[,] ary = (object[,])d;
                                // For an existing item the delete always runs, even with zero
                                // links, so passing an empty array clears them. For a freshly
                                // created item the command is built only when there is something
                                // to insert.
                                if (false == creating_item || ary.GetLength(1) > 0)
                                {
                                    add_in_param<uint>(cmdflnks, "@item_list_id", m_itemID);
                                    for (int i = 0; i != ary.GetLength(1); ++i)
                                    {
                                        // Parameter names carry the column index so that each
                                        // repeated insert in the same batch binds its own values.
                                        // For example, i = 1 gives "@folder_id_1" through
                                        // "@owner_folder_original_name_1".
                                        String p0 = "@folder_id_" + i.ToString();
                                        String p1 = "@folder_id_signature_" + i.ToString();
                                        String p2 = "@original_folder_name_" + i.ToString();
                                        String p3 = "@owner_folder_id_" + i.ToString();
                                        String p4 = "@owner_folder_original_name_" + i.ToString();
                                        cmdflnks.CommandText += "; exec dp_Folder_links_ins @client_list_KEY, @item_list_id, " + p0 + ", " + p1 + ", " + p2 + ", " + p3 + ", " + p4;
                                        add_in_param<uint>(cmdflnks, p0, ary[0, i]);
                                        add_in_param<uint>(cmdflnks, p1, ary[1, i]);
                                        add_in_param<String>(cmdflnks, p2, ary[2, i]);
                                        add_in_param<uint>(cmdflnks, p3, ary[3, i]);
                                        add_in_param<String>(cmdflnks, p4, ary[4, i]);
                                    }
                                }
                            }
                            break;

                        case "ApplicationLinks":
                            {
                                uint[] ids = (uint[])d;
                                if (false == creating_item || ids.Length > 0)
                                {
                                    add_in_param<uint>(cmdalnks, "@item_list_id", m_itemID);
                                    int i = 0;
                                    foreach (uint id in ids)
                                    {
                                        String pN = "@application_item_list_id_" + i.ToString();
                                        cmdalnks.CommandText += "; exec dp_Application_links_ins @client_list_KEY, @item_list_id, " + pN;
                                        add_in_param<uint>(cmdalnks, pN, id);
                                        ++i;
                                    }
                                }
                            }
                            break;

                        case "ProcessingPeriod":
                            {
                                add_in_param<DateTime>(cmdApl, "@processing_period", d);
                            }
                            break;

                        case "ImageType":
                            {
                                add_in_param<String>(cmdIml, "@image_type", d);
                            }
                            break;

                        case "ImageIDs":
                            {
                                // Image ids are inserted with their array index as @position, so
                                // the order given here is the order stored. Unlike the other link
                                // lists, this batch is split when it grows past
                                // Max_Parameters_Per_Batch.
                                uint[] ids = (uint[])d;
                                if (false == creating_item || ids.Length > 0)
                                {
                                    add_in_param<uint>(cmdIgIL, "@item_list_id", m_itemID);
                                    int i = 0;
                                    // cmdImIL starts as the delete command and moves to each
                                    // overflow command as it is created. The first insert on the
                                    // delete command is joined with "; ", while a new empty
                                    // command gets no leading separator.
                                    AsyncSqlCommand cmdImIL = cmdIgIL;
                                    foreach (uint id in ids)
                                    {
                                        if (cmdImIL.Parameters.Count >= Max_Parameters_Per_Batch)
                                        {
                                            // Each overflow command is inserted directly after the
                                            // current one in cmds, so the batches run in order
                                            // after the delete. If the current command is not
                                            // found, the new one goes to the end of the list.
                                            int idx = cmds.FindIndex(cmdImIL.Equals);
                                            if (-1 == idx) idx = cmds.Count - 1;
                                            idx += 1;

                                            // The new batch starts without @client_list_KEY and
                                            // @item_list_id. The execution loop adds both before
                                            // running it. Positions continue from i, so they do
                                            // not restart at 0 in the new batch.
                                            cmdImIL = sqlcmd("");
                                            cmds.Insert(idx, cmdImIL);
                                        }
                                        else
                                        {
                                            cmdImIL.CommandText += "; ";
                                        }
                                        String p0 = "@image_item_list_id_" + i.ToString();
                                        String p1 = "@position_" + i.ToString();
                                        cmdImIL.CommandText += "exec dp_Imagegroup_item_list_ins @client_list_KEY, @item_list_id, " + p0 + ", " + p1;
                                        add_in_param<uint>(cmdImIL, p0, id);
                                        add_in_param<int>(cmdImIL, p1, i);
                                        ++i;
                                    }
                                }
                            }
                            break;

                        case "OrigPath":
                        case "OrigFilename":
                            {
                                add_in_param<String>(cmdOrig, "@original_path", d);
                            }
                            break;

                        case "OrigCreateTime":
                            {
                                add_in_param<DateTime>(cmdOrig, "@original_create_time", d);
                            }
                            break;

                        case "OrigModTime":
                            {
                                add_in_param<DateTime>(cmdOrig, "@original_mod_time", d);
                            }
                            break;

                        case "OleID":
                            {
                                // The OLE id is bound as a string here, although the read side
                                // returns it as a Guid.
                                add_in_param<String>(cmdOle, "@oleid", d);
                            }
                            break;

                        case "OleAppName":
                            {
                                add_in_param<String>(cmdOle, "@application_name", d);
                            }
                            break;

                        case "ExternalFileName":
                            {
                                add_in_param<String>(cmdOle, "@external_file", d);
                            }
                            break;

                        case "Items":
                            {
                                uint[] ids = (uint[])d;
                                if (false == creating_item || ids.Length > 0)
                                {
                                    add_in_param<uint>(cmdslnks, "@item_list_id", m_itemID);
                                    int i = 0;
                                    foreach (uint id in ids)
                                    {
                                        String pN = "@linked_item_list_id_" + i.ToString();
                                        cmdslnks.CommandText += "; exec dp_Static_folder_links_ins @client_list_KEY, @item_list_id, " + pN;
                                        add_in_param<uint>(cmdslnks, pN, id);
                                        ++i;
                                    }
                                }
                            }
                            break;

                    }
                }
                ++j;
            }

            // Counts only the commands that will actually run. A single command needs no
            // TransactionScope, so one is created only when two or more must succeed or fail
            // together.
            int nTransactions = 0;
            foreach (AsyncSqlCommand cmd in cmds) if (0 != cmd.Parameters.Count) ++nTransactions;
            // A null resource in a using statement is allowed and disposes nothing. This is how
            // the single-command path runs without a transaction.
            using (TransactionScope scope = (nTransactions > 1) ? new System.Transactions.TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_) : null)
            {
                foreach (AsyncSqlCommand cmd in cmds)
                {
                    if (0 != cmd.Parameters.Count)
                    {
                        cmd.Connection = connection();
                        // Commands whose switch cases added only field parameters, such as
                        // dp_Item_list_upd, and the image-id overflow batches get the client key
                        // and item id filled in here. Commands that already bind them are left
                        // alone.
                        if (!cmd.Parameters.Contains("@client_list_KEY")) add_in_param<Int64>(cmd, "@client_list_KEY", client_list_KEY);
                        if (!cmd.Parameters.Contains("@item_list_id")) add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                        cmd.ExecuteNonQuery();
                    }
                }
                // Complete is reached only if every command ran. An exception leaves the scope
                // uncompleted, so disposing it rolls back all the commands.
                if (null != scope) scope.Complete();
            }
        }

        public void read_attributes(out string[] names, out object[] values)
        {
            // The outputs start as empty arrays, so callers get zero-length arrays rather than
            // nulls when the item has no attributes or is not cached.
            names = new String[0];
            values = new object[0];

            ItemDataSet.Item_list_attributesRow[] atts = ItemDataSet_Manager.inst().item_attributes_rows(this, m_itemID);
            if ((null == atts) || (0 == atts.Length)) return;

            List<String> l_names = new List<String>(atts.Length);
            List<object> l_values = new List<object>(atts.Length);
            foreach (ItemDataSet.Item_list_attributesRow att in atts)
            {
                l_names.Add(fromDb<String>(att.name));
                // Each attribute's value comes from string_value when that column is non-null, and
                // from the value column otherwise. The name and value lists stay the same length
                // and in the same row order.
                if (att.IsNull("string_value"))
                    l_values.Add(fromDb<Object>(att["value"]));
                else
                    l_values.Add(fromDb<Object>(att["string_value"]));
            }

            names = l_names.ToArray();
            values = l_values.ToArray();
        }

        public void read_keys(out string[] names, out object[] values)
        {
            names = new String[0];
            values = new object[0];

            ItemDataSet.Item_listRow itemRow = ItemDataSet_Manager.inst().item_row(this, m_itemID);
            if (null == itemRow) return;

            // Only keyable attributes are returned, and always from the value column. This differs
            // from read_attributes, which prefers string_value.
            ItemDataSet.Iskeyable_item_attributesRow[] keyAtts = itemRow.GetIskeyable_item_attributesRows();
            List<String> l_names = new List<String>(keyAtts.Length);
            List<object> l_values = new List<object>(keyAtts.Length);
            foreach (ItemDataSet.Iskeyable_item_attributesRow keyatt in keyAtts)
            {
                l_names.Add(fromDb<String>(keyatt.name));
                l_values.Add(fromDb<Object>(keyatt["value"]));
            }

            names = l_names.ToArray();
            values = l_values.ToArray();
        }

        public int read_data(IStream data)
        {
            try
            {
                // A null stream means a size query. The size is answered from the cached item row
                // without touching the database, and 0 is returned if the item is not cached.
                if (null == data)
                {
                    ItemDataSet.Item_listRow itemRow = ItemDataSet_Manager.inst().item_row(this, m_itemID);
                    if (null == itemRow) return 0;
                    return (int)itemRow.item_data_size;
                }

                // Starts the optimizer with the number of data databases seen before for this
                // path, or 1 on first use. TryGetValue sets cachedPrevDbCount to 0 on a miss,
                // which is why the conditional falls back to 1.
                int cachedPrevDbCount = 1;
                using (AllDataDBConnectionsOptimizer aco = new AllDataDBConnectionsOptimizer(this, s_max_data_databases.TryGetValue(this.dbpath, out cachedPrevDbCount) ? cachedPrevDbCount : 1))
                {
                    AsyncSqlCommand cmd = sqlproc("dp_Item_data_get");
                    add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                    add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                    // @data_size and @db are output parameters. With SqlDataReader their values
                    // are only available after the reader is closed, which cmdToIStream does in
                    // its finally block before they are read below.
                    SqlParameter prm = add_out_param<Int32>(cmd, "@data_size");
                    SqlParameter prm_lastdb = add_out_param<String>(cmd, "@db");
                    cmdToIStream(cmd, data);

                    // Records how many connections the optimizer opened for this path. Then, if
                    // the procedure reported the data database it read from,
                    // updateMaxDataDatabases can raise that count to cover it.
                    s_max_data_databases[this.dbpath] = aco.connections_opened;
                    if (prm_lastdb.Value != null) updateMaxDataDatabases(this.dbpath, fromDb<String>(prm_lastdb));

                    return fromDb<Int32>(prm);
                }
            }
            finally
            {
                // The caller's COM reference to the stream is released whether the read succeeds
                // or fails, so the caller must not use the stream after passing it in.
                if (null != data) Marshal.ReleaseComObject(data);
            }

        }

        public sbyte write_data(IStream data)
        {
            try
            {
                // An empty key array makes the core routine key the data by this client and item
                // id. The result is the procedure's @created flag, or -1 if every pass asked for a
                // retry.
                sbyte ret = write_data_CORE("dp_Item_data_create_ins_upd", "dp_Item_data_append_ins_upd", new SqlParameter[] { }, data);

                // The cached item row is refreshed after the write, so later cached reads, such as
                // the Size field, see the new data.
                ItemDataSet_Manager.inst().recache(this, m_itemID);
                return ret;
            }
            finally
            {
                Marshal.ReleaseComObject(data);
            }
        }

        /// returns DB file size that it got
        public int read_annotations(IStream data)
        {
            try
            {
                // Annotations are keyed only by client and item. With a null stream the procedure
                // still runs through ExecuteNonQuery so that @data_size can be returned without
                // transferring any bytes.
                AsyncSqlCommand cmd = sqlproc("dp_Annotations_get");
                add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                SqlParameter prm = add_out_param<Int32>(cmd, "@data_size");

                if (null == data)
                    cmd.ExecuteNonQuery();
                else
                    cmdToIStream(cmd, data);

                return fromDb<Int32>(prm);
            }
            finally
            {
                if (null != data) Marshal.ReleaseComObject(data);
            }
        }

        public void write_annotations(IStream data)
        {
            try
            {
                // basically an ins_upd but I wanted database partitioning
                // abstracted so these clients wouldn't have to jump through hoops to update them
                AsyncSqlCommand cmd = sqlproc("dp_Annotations_ins_upd");
                add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                // The @bytes and @append parameters are created here but filled by IStreamToCmd on
                // every chunk. @append is false only for the first call.
                SqlParameter prmBytes = cmd.Parameters.Add("@bytes", System.Data.SqlDbType.VarBinary);
                SqlParameter prmAppend = cmd.Parameters.Add("@append", System.Data.SqlDbType.Bit);
                IStreamToCmd(data, cmd, prmBytes, prmAppend);
            }
            finally
            {
                Marshal.ReleaseComObject(data);
            }
        }

        /// returns DB file size that it got
        public int read_sound(String sound_name, IStream data)
        {
            try
            {
                // Follows the same pattern as read_data: open the optimizer with the cached
                // data-database count, run the read, then update the count from the connections
                // opened and from the @db output.
                int cachedPrevDbCount = 1;
                using (AllDataDBConnectionsOptimizer aco = new AllDataDBConnectionsOptimizer(this, s_max_data_databases.TryGetValue(this.dbpath, out cachedPrevDbCount) ? cachedPrevDbCount : 1))
                {
                    AsyncSqlCommand cmd = sqlproc("dp_Sound_annotation_data_get");
                    add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                    add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                    add_in_param<String>(cmd, "@sound_name", sound_name);
                    SqlParameter prm_sz = add_out_param<Int32>(cmd, "@data_size");
                    SqlParameter prm_lastdb = add_out_param<String>(cmd, "@db");

                    if (null == data)
                        cmd.ExecuteNonQuery();
                    else
                        cmdToIStream(cmd, data);

                    s_max_data_databases[this.dbpath] = aco.connections_opened;
                    if (prm_lastdb.Value != null) updateMaxDataDatabases(this.dbpath, fromDb<String>(prm_lastdb));

                    return fromDb<Int32>(prm_sz);
                }
            }
            finally
            {
                if (null != data) Marshal.ReleaseComObject(data);
            }
        }

        public void write_sound(String sound_name, IStream data)
        {
            try
            {
                // Each pass runs in its own transaction. A -1 from the data write means space was
                // made available elsewhere. In that case continue leaves the scope uncompleted,
                // which rolls back the sound row, and the next pass tries again. A deadlock (error
                // 1205) also starts a new pass. If every pass ends with -1, the method returns
                // without committing.
                for (uint xxx = 0; xxx < NumWritePasses_; ++xxx)
                {
                    try
                    {
                        using (TransactionScope scope = new System.Transactions.TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
                        {
                            AsyncSqlCommand cmd = sqlproc("dp_Sound_annotation_ins_upd");
                            SqlParameter prm0 = add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                            SqlParameter prm1 = add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                            SqlParameter prm2 = add_in_param<String>(cmd, "@sound_name", sound_name);
                            // The sound header row is created or updated first, inside the same
                            // transaction, so that the data write below can attach to it.
                            cmd.ExecuteNonQuery();

                            // Fresh SqlParameter objects are built because a parameter that
                            // already belongs to one command's collection cannot be added to
                            // another's. The copies keep the same name, type, size and value.
                            SqlParameter[] skp = new SqlParameter[3] { new SqlParameter(prm0.ParameterName, prm0.SqlDbType, prm0.Size), new SqlParameter(prm1.ParameterName, prm1.SqlDbType, prm1.Size), new SqlParameter(prm2.ParameterName, prm2.SqlDbType, prm2.Size) };
                            skp[0].Value = prm0.Value;
                            skp[1].Value = prm1.Value;
                            skp[2].Value = prm2.Value;
                            sbyte res = write_data_CORE_no_retry("dp_Sound_annotation_data_ins_upd", "dp_Sound_annotation_data_append", skp, data);
                            if (-1 == res) continue; // transactions retry clause
                            scope.Complete();
                            return;
                        }
                    }
                    catch (SqlException e)
                    {
                        // Only SQL Server's deadlock error 1205 is retried. Any other SqlException
                        // leaves the loop and propagates to the caller.
                        if (1205 != e.Number) throw e;
                    }
                }
            }
            finally
            {
                Marshal.ReleaseComObject(data);
            }
        }

        public void delete_sound(String sound_name)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Sound_annotation_del");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            add_in_param<String>(cmd, "@sound_name", sound_name);
            cmd.ExecuteNonQuery();
        }

        public uint accesslog_add_session(String program, String command_line, DateTime when_started, String user_name, uint pid)
        {
            // Inserts a session row, or returns an existing one according to the procedure, and
            // hands back its id through the @session_id output parameter.
            AsyncSqlCommand cmd = sqlproc("dp_Accesslog_session_list_get_ins");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<String>(cmd, "@program", program);
            add_in_param<String>(cmd, "@command_line", command_line);
            add_in_param<DateTime>(cmd, "@when_started", when_started);
            add_in_param<String>(cmd, "@user_name", user_name);
            add_in_param<uint>(cmd, "@pid", pid);
            SqlParameter prmSessionID = add_out_param<uint>(cmd, "@session_id");
            cmd.ExecuteNonQuery();

            return fromDb<uint>(prmSessionID);
        }

        public void accesslog_update_session(uint session_id, String program, String command_line, DateTime when_started, String user_name, uint pid)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Accesslog_session_list_get_upd");
            add_in_param<uint>(cmd, "@session_id", session_id);
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<String>(cmd, "@program", program);
            add_in_param<String>(cmd, "@command_line", command_line);
            add_in_param<DateTime>(cmd, "@when_started", when_started);
            add_in_param<String>(cmd, "@user_name", user_name);
            add_in_param<uint>(cmd, "@pid", pid);

            cmd.ExecuteNonQuery();
        }

        public void accesslog_get_sessions(out uint[] sessionIDs, out String[] programs, out String[] command_lines, out DateTime[] when_started, out string[] user_names, out uint[] pids)
        {
            // Reads every session for this client from the first result set. The six output arrays
            // are parallel, with one entry per row in result order.
            AsyncSqlCommand cmd = sqlproc("dp_Accesslog_session_list_get");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            DataSet ds = new DataSet();
            cmd.Fill(ds);

            List<uint> l_sessionIDs = new List<uint>(ds.Tables[0].Rows.Count);
            List<string> l_programs = new List<String>(ds.Tables[0].Rows.Count);
            List<string> l_command_lines = new List<String>(ds.Tables[0].Rows.Count);
            List<DateTime> l_when_starteds = new List<DateTime>(ds.Tables[0].Rows.Count);
            List<string> l_user_names = new List<String>(ds.Tables[0].Rows.Count);
            List<uint> l_pids = new List<uint>(ds.Tables[0].Rows.Count);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                l_sessionIDs.Add(fromDb<uint>(dr["accesslog_session_list_id"]));
                l_programs.Add(fromDb<String>(dr["program"]));
                l_command_lines.Add(fromDb<String>(dr["command_line"]));
                l_when_starteds.Add(fromDb<DateTime>(dr["when_started"]));
                l_user_names.Add(fromDb<String>(dr["user_name"]));
                l_pids.Add(fromDb<uint>(dr["pid"]));
            }

            sessionIDs = l_sessionIDs.ToArray();
            programs = l_programs.ToArray();
            command_lines = l_command_lines.ToArray();
            when_started = l_when_starteds.ToArray();
            user_names = l_user_names.ToArray();
            pids = l_pids.ToArray();
        }

        public void accesslog_push_history(uint sessionID, string what, DateTime when,
                                           uint referenced_itemID, string referenced_itemName,
                                           uint referenced_ownerID, string referenced_ownerName,
                                           string archive_folder_name_override,
                                           uint archive_folder_id, uint accessLogMax)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Accesslog_history_ins");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@accesslog_session_list_id", sessionID);
            add_in_param<String>(cmd, "@what", what);
            add_in_param<DateTime>(cmd, "@when", when);
            // Optional references are sent only when present, with zero ids and empty strings
            // meaning absent, so the procedure's own defaults apply to the missing ones. The
            // string arguments must be non-null because .Length is read.
            if (0 != referenced_itemID)
                add_in_param<uint>(cmd, "@item_list_id", referenced_itemID);
            if (0 != referenced_itemName.Length)
                add_in_param<String>(cmd, "@item_list_name", referenced_itemName);
            if (0 != referenced_ownerID)
                add_in_param<uint>(cmd, "@parent_item_list_id", referenced_ownerID);
            if (0 != referenced_ownerName.Length)
                add_in_param<String>(cmd, "@parent_item_list_name", referenced_ownerName);
            if (0 != archive_folder_name_override.Length)
                add_in_param<String>(cmd, "@archive_folder_name_override", archive_folder_name_override);
            if (0 != archive_folder_id)
                add_in_param<uint>(cmd, "@archive_folder_id", archive_folder_id);
            if (0 != accessLogMax)
                add_in_param<uint>(cmd, "@max_entries", accessLogMax);
            cmd.ExecuteNonQuery();
        }

        public int accesslog_get_history(out uint[] sessionIDs, out DateTime[] when, out string[] what, out uint[] referenced_itemIDs, out string[] referenced_itemNames, out uint[] referenced_ownerIDs, out string[] referenced_ownerNames, out string[] referenced_folderNames, out sbyte absolute_descriptions)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Accesslog_history_get");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            DataSet ds = new DataSet();
            cmd.Fill(ds);
            int cnt = ds.Tables[0].Rows.Count;

            List<uint> l_sessionIDs = new List<uint>(cnt);
            List<DateTime> l_when = new List<DateTime>(cnt);
            List<String> l_what = new List<String>(cnt);

            List<uint> l_referenced_itemIDs = new List<uint>(cnt);
            List<String> l_referenced_itemNames = new List<String>(cnt);

            List<uint> l_referenced_ownerIDs = new List<uint>(cnt);
            List<String> l_referenced_ownerNames = new List<String>(cnt);
            List<String> l_referenced_folderNames = new List<String>(cnt);

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                l_sessionIDs.Add(fromDb<uint>(dr["accesslog_session_list_id"]));
                l_when.Add(fromDb<DateTime>(dr["when"]));
                l_what.Add(fromDb<String>(dr["what"]));

                // A null referenced item or owner id comes back as 0. This matches push_history,
                // where 0 means the id was not supplied.
                if (dr["item_list_id"] is System.DBNull)
                    l_referenced_itemIDs.Add(0);
                else
                    l_referenced_itemIDs.Add(fromDb<uint>(dr["item_list_id"]));

                l_referenced_itemNames.Add(fromDb<String>(dr["item_name"]));

                if (dr["parent_item_list_id"] is System.DBNull)
                    l_referenced_ownerIDs.Add(0);
                else
                    l_referenced_ownerIDs.Add(fromDb<uint>(dr["parent_item_list_id"]));

                l_referenced_ownerNames.Add(fromDb<String>(dr["owner_name"]));
                l_referenced_folderNames.Add(fromDb<String>(dr["folder_name"]));
            }

            sessionIDs = l_sessionIDs.ToArray();
            when = l_when.ToArray();
            what = l_what.ToArray();
            referenced_itemIDs = l_referenced_itemIDs.ToArray();
            referenced_itemNames = l_referenced_itemNames.ToArray();
            referenced_ownerIDs = l_referenced_ownerIDs.ToArray();
            referenced_ownerNames = l_referenced_ownerNames.ToArray();
            referenced_folderNames = l_referenced_folderNames.ToArray();
            // Always reports 1. The returned names are taken as they were when the history entry
            // was written, not resolved to current names.
            absolute_descriptions = 1; // because reference won't have changed name *in* history m_file
            return cnt;
        }

        public void accesslog_when_modified(out DateTime when)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Item_list_get");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            SqlParameter prm = add_out_param<DateTime>(cmd, "@mod_time");
            cmd.ExecuteNonQuery();
            // Returns the item's modification time through the @mod_time output parameter of
            // dp_Item_list_get. No result set is read.
            when = fromDb<DateTime>(prm.Value);
        }

        public void oleitem_read_data(IStorage data)
        {
            // Materialises the item's data into a temporary file and reopens that file as a
            // compound storage. It then copies the storage into the caller's IStorage and commits
            // it. The finally block releases every COM object, deletes the temp file and releases
            // the caller's storage reference.
            String tmpFile = null;
            IStream strm_tmp = null;
            IStorage stgTmp = null;
            try
            {
                tmpFile = GetFullPathSecureFileName();
                // Creates the temp file and opens it as a stream held exclusively. Any non-zero
                // HRESULT is turned into an exception.
                int hr = Stg.SHCreateStreamOnFile(tmpFile, (uint)(Stgm.CREATE | Stgm.READWRITE | Stgm.SHARE_EXCLUSIVE), out strm_tmp);
                if (0 != hr)
                {
                    throw new Exception(Resources.itemio_unable_to_create_istream);  // as opposed to CRT behavior: using out of band return, when it's trivial to do so.
                }
                // read_data releases the stream, which held the file exclusively, so the file can
                // then be opened as storage. A zero size skips the copy and leaves the target
                // storage untouched.
                int size = read_data(strm_tmp);
                // read_data has already released this stream, which also drops the exclusive hold
                // on the file. Clearing the variable stops the finally block from releasing it a
                // second time.
                strm_tmp = null;
                if (0 != size)
                {
                    hr = Stg.StgOpenStorage(tmpFile, null, (uint)(Stgm.READ | Stgm.SHARE_EXCLUSIVE), IntPtr.Zero, 0, out stgTmp);
                    // 0x00030200 is STG_S_CONVERTED
                    if (0 != hr && 0x00030200 != Stg.StgCreateDocfile(tmpFile, (uint)(Stgm.READWRITE | Stgm.SHARE_EXCLUSIVE | Stgm.CONVERT), 0, out stgTmp))
                    {
                        throw new Exception(Resources.itemio_unable_read_istorage);  // as opposed to CRT behavior: using out of band return, when it's trivial to do so.
                    }
                    Guid zero = new Guid();
                    tagRemSNB snbExclude = new tagRemSNB();
                    // A zero exclusion count with an empty name block copies every element of the
                    // temp storage into the caller's storage. The commit then makes the copy
                    // durable.
                    stgTmp.RemoteCopyTo(0, ref zero, ref snbExclude, data);
                    data.commit(0);
                }
            }
            finally
            {
                if (null != stgTmp)
                {
                    Marshal.FinalReleaseComObject(stgTmp);
                    stgTmp = null;
                }
                if (null != strm_tmp)
                {
                    Marshal.FinalReleaseComObject(strm_tmp);
                    strm_tmp = null;
                }
                if (null != tmpFile)
                {
                    System.IO.File.Delete(tmpFile);
                    tmpFile = null;
                }
                Marshal.ReleaseComObject(data);
            }
        }

        public void oleitem_write_data(IStorage data)
        {
            String tmpFile = null;
            IStorage stgTmp = null; // indirect acquire so hr-based error path can release it, nullifed when previous mechanism possesses it
            IStream strTmp = null;
            try
            {

                // Runs read's steps in reverse. The caller's storage is copied into a new docfile,
                // that file is reopened as a read stream, and the stream goes through write_data.
                tmpFile = GetFullPathSecureFileName();
                int hr = Stg.StgCreateDocfile(tmpFile, (uint)(Stgm.CREATE | Stgm.READWRITE | Stgm.SHARE_EXCLUSIVE), 0, out stgTmp);
                if (0 != hr)
                {
                    throw new Exception(Resources.itemio_unable_create_sstorage_file);  // as opposed to CRT behavior: using out of band return, when it's trivial to do so.
                }
                Guid zero = new Guid();
                tagRemSNB snbExclude = new tagRemSNB();
                data.RemoteCopyTo(0, ref zero, ref snbExclude, stgTmp);
                stgTmp.commit(0);
                // The temp storage must be fully released before the same file can be reopened as
                // an exclusive stream. The variable is then nulled so the finally block skips it.
                Marshal.FinalReleaseComObject(stgTmp);
                stgTmp = null;  // invalidate it
                hr = Stg.SHCreateStreamOnFile(tmpFile, (uint)(Stgm.READ | Stgm.SHARE_EXCLUSIVE), out strTmp);
                if (0 != hr)
                {
                    throw new Exception(Resources.itemio_unable_to_create_istream);  // as opposed to CRT behavior: using out of band return, when it's trivial to do so.
                }
                // write_data releases the stream itself, so the local reference is cleared to
                // avoid a double release in the finally block.
                write_data(strTmp);
                strTmp = null;  // write_data has released it
            }
            finally
            {
                if (null != strTmp)
                {
                    Marshal.FinalReleaseComObject(strTmp);
                    strTmp = null;
                }
                if (null != stgTmp)
                {
                    Marshal.FinalReleaseComObject(stgTmp);
                    stgTmp = null;
                }
                if (null != tmpFile)
                {
                    System.IO.File.Delete(tmpFile);
                    tmpFile = null;
                }
                Marshal.ReleaseComObject(data);
            }
        }

        public void pagegroup_read_icon(out string iconID)
        {
            iconID = "";
            ItemDataSet.Item_listRow item_row = ItemDataSet_Manager.inst().item_row(this, m_itemID);
            // Returns an empty string when the item is not cached or has no icon name.
            if (null == item_row || null == item_row.pagegroup_item_list_icon_name) return;
            iconID = fromDb<String>(item_row.pagegroup_item_list_icon_name);
            // "PGRPICON:_EMPTY" is the stored marker for "no icon". It is mapped back to an empty
            // string, so an empty name survives a round trip through pagegroup_write_icon.
            if (iconID == "PGRPICON:_EMPTY")
                iconID = "";
        }

        public void pagegroup_write_icon(String name)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Pagegroup_item_list_ins_upd_del");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            // An empty name is stored as the marker string, so the stored icon name is never empty
            // text. For example, writing "" stores the marker, and reading it back returns "".
            if (name.Length == 0) name = "PGRPICON:_EMPTY";
            add_in_param<String>(cmd, "@icon_name", name);
            cmd.ExecuteNonQuery();
        }

        public void portal_read_schema_data(out sbyte linkedIndiv, out uint[] itemIDs, out DateTime[] when_transferred, out String whoTransferred)
        {
            linkedIndiv = 0;
            whoTransferred = "";
            itemIDs = new uint[0];
            when_transferred = new DateTime[0];

            ItemDataSet.Item_listRow item_row = ItemDataSet_Manager.inst().item_row(this, m_itemID);
            // A null who_transferred is taken to mean there is no portal-folder row. In that case
            // the default outputs are returned: 0, an empty string and empty arrays.
            if ((null == item_row) || (null == item_row.portalfolder_items_who_transferred)) return;

            if (false == item_row.Isportalfolder_items_linked_individuallyNull())
                linkedIndiv = fromDb<sbyte>(item_row.portalfolder_items_linked_individually);
            whoTransferred = item_row.portalfolder_items_who_transferred;

            ItemDataSet.Portalfolder_items_transfer_infoRow[] transferInfos = item_row.GetPortalfolder_items_transfer_infoRows();
            List<uint> l_itemIDs = new List<uint>();
            List<DateTime> l_transferredDates = new List<DateTime>();
            foreach (ItemDataSet.Portalfolder_items_transfer_infoRow transferInfo in transferInfos)
            {
                // Transfer rows without a child item id are skipped for both lists. This keeps
                // itemIDs and when_transferred parallel.
                if (false == transferInfo.Ischild_item_list_idNull())
                {
                    l_itemIDs.Add(fromDb<uint>(transferInfo.child_item_list_id));
                    l_transferredDates.Add(transferInfo.when_transferred);
                }
            }
            itemIDs = l_itemIDs.ToArray();
            when_transferred = l_transferredDates.ToArray();
        }

        public void portal_write_schema_data(sbyte linkedIndiv, uint[] itemIDs, DateTime[] transferredDates, String who_transferred)
        {
            // The header upsert and the replacement of the transfer list run in one transaction,
            // so a failure leaves the previous transfer list in place.
            using (TransactionScope scope = new System.Transactions.TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
            {
                AsyncSqlCommand cmd = sqlproc("dp_Portalfolder_items_ins_upd");
                add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                add_in_param<sbyte>(cmd, "@linked_individually", linkedIndiv);
                // An empty who_transferred is left out, so the procedure's default for that column
                // applies.
                if (0 != who_transferred.Length) add_in_param<String>(cmd, "@who_transferred", who_transferred);
                cmd.ExecuteNonQuery();

                AsyncSqlCommand cmd2 = sqlcmd("exec dp_Portalfolder_items_transfer_info_del @client_list_KEY, @item_list_id;");
                add_in_param<Int64>(cmd2, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                add_in_param<uint>(cmd2, "@item_list_id", m_itemID);
                int j = 0;
                foreach (uint itemID in itemIDs)
                {
                    String arg0 = "@item_list_id_to_ins_" + j.ToString();
                    String arg1 = "@when_transferred_" + j.ToString();
                    // Each exec ends with ";" so the next can be appended directly.
                    // transferredDates is indexed in step with itemIDs, so it must be at least as
                    // long. The batch is not split however many items there are.
                    cmd2.CommandText += "exec dp_Portalfolder_items_transfer_info_ins @client_list_KEY, @item_list_id, " + arg0 + "," + arg1 + ";";
                    add_in_param<uint>(cmd2, arg0, itemID);
                    add_in_param<DateTime>(cmd2, arg1, transferredDates[j]);
                    ++j;
                }
                cmd2.ExecuteNonQuery();

                scope.Complete();
            }
        }

        public int portal_get_history(out string[] what, out DateTime[] when, out string[] who)
        {
            // Portal history is fetched by client key only. The arrays returned are parallel, one
            // entry per row of the first result set.
            AsyncSqlCommand cmd = sqlproc("dp_Portalfolder_history_get");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            DataSet ds = new DataSet();
            cmd.Fill(ds);
            int rowCount = ds.Tables[0].Rows.Count;
            what = new String[rowCount];
            when = new DateTime[rowCount];
            who = new String[rowCount];
            int j = 0;
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                what[j] = fromDb<String>(row["what"]);
                when[j] = fromDb<DateTime>(row["when"]);
                who[j] = fromDb<String>(row["who"]);
                ++j;
            }
            return rowCount;  // that is, number of history m_file entries
        }

        public void portal_push_history(string what, DateTime when, string who)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Portalfolder_history_ins");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<String>(cmd, "@what", what);
            add_in_param<DateTime>(cmd, "@when", when);
            add_in_param<String>(cmd, "@who", who);
            cmd.ExecuteNonQuery();
        }

        public int logfile_read_slice(uint slice_unique_id, Int64 slice_change_id, DateTime slice_when_changed, out string[] field_descrs, out object[] field_data, IStream out_slice_data)
        {
            try
            {
                int cachedPrevDbCount = 1;
                using (AllDataDBConnectionsOptimizer aco = new AllDataDBConnectionsOptimizer(this, s_max_data_databases.TryGetValue(this.dbpath, out cachedPrevDbCount) ? cachedPrevDbCount : 1))
                {
                    // The slice's binary data is read first, streaming into out_slice_data, or
                    // only sizing it when the stream is null. The slice's named attributes are
                    // then fetched with a second procedure.
                    AsyncSqlCommand cmd = sqlproc("dp_Logfile_item_list_slices_get");
                    add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                    add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                    add_in_param<uint>(cmd, "@slice_unique_id", slice_unique_id);
                    add_in_param<Int64>(cmd, "@slice_change_id", slice_change_id);
                    add_in_param<DateTime>(cmd, "@slice_when_changed", slice_when_changed);
                    SqlParameter prm = add_out_param<Int32>(cmd, "@data_size");
                    SqlParameter prm_lastdb = add_out_param<String>(cmd, "@db");

                    if (null == out_slice_data)
                        cmd.ExecuteNonQuery();
                    else
                        cmdToIStream(cmd, out_slice_data);


                    AsyncSqlCommand cmd2 = sqlproc("dp_Logfile_item_list_slice_attributes_get");
                    add_in_param<Int64>(cmd2, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                    add_in_param<uint>(cmd2, "@item_list_id", m_itemID);
                    add_in_param<uint>(cmd2, "@slice_unique_id", slice_unique_id);
                    add_in_param<Int64>(cmd2, "@slice_change_id", slice_change_id);
                    add_in_param<DateTime>(cmd2, "@slice_when_changed", slice_when_changed);
                    DataSet ds2 = new DataSet();
                    cmd2.Fill(ds2);
                    DataTable dt2 = ds2.Tables[0];
                    List<string> descrs = new List<string>(dt2.Rows.Count);
                    List<object> datas = new List<object>(dt2.Rows.Count);
                    foreach (DataRow dr2 in dt2.Rows)
                    {
                        descrs.Add(fromDb<String>(dr2["name"]));
                        datas.Add(fromDb<Object>(dr2["value"]));
                    }
                    field_descrs = descrs.ToArray();
                    field_data = datas.ToArray();

                    // Both the connection count and the highest data-database index are updated
                    // the same way as in read_data, using @db from the data query.
                    s_max_data_databases[this.dbpath] = aco.connections_opened;
                    if (prm_lastdb.Value != null) updateMaxDataDatabases(this.dbpath, fromDb<String>(prm_lastdb));

                    return fromDb<Int32>(prm);
                }
            }
            finally
            {
                if ((null != out_slice_data)) Marshal.ReleaseComObject(out_slice_data);
            }
        }
        public void logfile_add_slice(uint slice_unique_id, Int64 slice_change_id, DateTime slice_when_changed, String filename, string[] field_descrs, object[] field_data, IStream in_slice_data)
        {
            try
            {
                // Adding and inserting a slice share one implementation. The only work left here
                // is releasing the caller's stream in every case.
                logfile_add_insert_slice_core(slice_unique_id, slice_change_id, slice_when_changed, filename, field_descrs, field_data, in_slice_data);
            }
            finally
            {
                Marshal.ReleaseComObject(in_slice_data);
            }
        }

        public void logfile_insert_slice(uint slice_unique_id, Int64 slice_change_id, DateTime slice_when_changed, String filename, string[] field_descrs, object[] field_data, IStream in_slice_data)
        {
            try
            {
                logfile_add_insert_slice_core(slice_unique_id, slice_change_id, slice_when_changed, filename, field_descrs, field_data, in_slice_data);
            }
            finally
            {
                Marshal.ReleaseComObject(in_slice_data);
            }
        }

        private void logfile_add_insert_slice_core(uint slice_unique_id, Int64 slice_change_id, DateTime slice_when_changed, String filename, string[] field_descrs, object[] field_data, IStream in_slice_data)
        {
            // Uses the same retry scheme as write_sound. A -1 from the data write or a deadlock
            // (1205) leads to another pass, with the uncompleted scope rolling back that pass's
            // work.
            for (uint xxx = 0; xxx < NumWritePasses_; ++xxx)
            {
                try
                {
                    using (TransactionScope scope = new System.Transactions.TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
                    {
                        // create the slice row first, then write its data
                        AsyncSqlCommand cmdItemDataGet = sqlproc("dp_Logfile_item_list_slices_batch_ins_upd");
                        SqlParameter prm0 = add_in_param<Int64>(cmdItemDataGet, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                        add_in_param<uint>(cmdItemDataGet, "@item_list_id", m_itemID);
                        add_in_param<uint>(cmdItemDataGet, "@slice_unique_id", slice_unique_id);
                        add_in_param<Int64>(cmdItemDataGet, "@slice_change_id", slice_change_id);
                        add_in_param<DateTime>(cmdItemDataGet, "@slice_when_changed", slice_when_changed);
                        add_in_param<String>(cmdItemDataGet, "@filename", filename);
                        // The slice's field names and values are sent as one XML document, built
                        // by attributesAsXML, in a single parameter.
                        add_in_param<String>(cmdItemDataGet, "@attributes", attributesAsXML(field_descrs, field_data));
                        // Passed as 1, so the attributes given here replace those already stored
                        // for the slice.
                        add_in_param<sbyte>(cmdItemDataGet, "@reset_attributes", 1);
                        // The procedure returns the key of the slice's data row. The data write
                        // below is keyed by client key plus this GUID, not by item id.
                        SqlParameter prmGuid = add_out_param<Guid>(cmdItemDataGet, "@slice_data_KEY");

                        cmdItemDataGet.ExecuteNonQuery();

                        // Copies are made for the same reason as in write_sound: the original
                        // parameters still belong to cmdItemDataGet's collection.
                        SqlParameter[] skp = new SqlParameter[2] { new SqlParameter(prm0.ParameterName, prm0.SqlDbType, prm0.Size), new SqlParameter(prmGuid.ParameterName, prmGuid.SqlDbType, prmGuid.Size) };
                        skp[0].Value = prm0.Value;
                        skp[1].Value = prmGuid.Value;

                        sbyte res = write_data_CORE_no_retry("dp_Logfile_item_list_slice_data_ins_upd", "dp_Logfile_item_list_slice_data_append", skp, in_slice_data);
                        if (-1 == res) continue; // transaction retry clause
                        scope.Complete();
                        return;
                    }
                }
                catch (SqlException e)
                {
                    if (1205 != e.Number) throw e;
                }
            }
        }

        public int logfile_delete_slice(uint slice_unique_id, Int64 slice_change_id, DateTime slice_when_changed)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Logfile_item_list_slice_del");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            add_in_param<uint>(cmd, "@slice_unique_id", slice_unique_id);
            add_in_param<Int64>(cmd, "@slice_change_id", slice_change_id);
            add_in_param<DateTime>(cmd, "@slice_when_changed", slice_when_changed);
            // Returns how many slices the procedure reports as remaining after the delete.
            SqlParameter prm = add_out_param<Int32>(cmd, "@slices_left");
            cmd.ExecuteNonQuery();

            return fromDb<Int32>(prm);
        }

        public void appbackup_read_index(out String name, out uint[] slice_unique_ids, out double[] slice_change_ids, out DateTime[] slice_when_changed, out int[] app_versions, out string[] user_ids, out string[] change_descriptions, out object[] filenames_per_slice, out string[] logfile_filenames, out uint[] logfile_item_ids)
        {
            AsyncSqlCommand cmd = sqlproc("dp_Appbackup_item_list_get");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            // The backup name comes back as an output parameter. It is read only after Fill, once
            // the result sets have been consumed.
            SqlParameter prm = add_out_param<string>(cmd, "@name");

            // leave sql schema intact.  ADO treats consecutive results sets in a sproc contiguously,
            // named sequentially Table and Table1 and TableN
            DataSet ds = new DataSet();
            cmd.Fill(ds);
            // The procedure returns three result sets. ADO.NET names them Table, Table1 and
            // Table2, so they are renamed here and the code below depends on that order.
            ds.Tables[0].TableName = "Unique_slices";
            ds.Tables[1].TableName = "Slices_to_filename";
            ds.Tables[2].TableName = "Logfile_filenames";

            // Links each unique slice to its filename-mapping rows on the three-column key (unique
            // id, change id, change time).
            DataRelation SlicesToResults = new DataRelation(
               "slices_rel",
              new DataColumn[] { ds.Tables["Unique_slices"].Columns["slice_unique_id"], ds.Tables["Unique_slices"].Columns["slice_change_id"], ds.Tables["Unique_slices"].Columns["slice_when_changed"] },
              new DataColumn[] { ds.Tables["Slices_to_filename"].Columns["slice_unique_id"], ds.Tables["Slices_to_filename"].Columns["slice_change_id"], ds.Tables["Slices_to_filename"].Columns["slice_when_changed"] });
            ds.Relations.Add(SlicesToResults);

            // Makes Logfile_filenames the parent of the mapping rows on item_list_KEY, so each
            // mapping row can reach its logfile's filename.
            DataRelation LogfilesToResults = new DataRelation(
               "item_index_rel",
                ds.Tables["Logfile_filenames"].Columns["item_list_KEY"],
                ds.Tables["Slices_to_filename"].Columns["item_list_KEY"]);
            ds.Relations.Add(LogfilesToResults);

            name = fromDb<string>(prm);

            slice_unique_ids = new uint[ds.Tables["Unique_slices"].Rows.Count];
            slice_change_ids = new double[ds.Tables["Unique_slices"].Rows.Count];
            slice_when_changed = new DateTime[ds.Tables["Unique_slices"].Rows.Count];
            app_versions = new int[ds.Tables["Unique_slices"].Rows.Count];
            user_ids = new string[ds.Tables["Unique_slices"].Rows.Count];
            change_descriptions = new string[ds.Tables["Unique_slices"].Rows.Count];
            filenames_per_slice = new object[ds.Tables["Unique_slices"].Rows.Count];
            int i = 0;
            foreach (DataRow dr in ds.Tables["Unique_slices"].Rows)
            {
                slice_unique_ids[i] = fromDb<uint>(dr["slice_unique_id"]);
                // Change ids are read as Int64 and returned as double. Values up to 2^53 survive
                // exactly.
                slice_change_ids[i] = fromDb<Int64>(dr["slice_change_id"]);
                slice_when_changed[i] = fromDb<DateTime>(dr["slice_when_changed"]);
                app_versions[i] = fromDb<Int32>(dr["app_version"]);
                user_ids[i] = fromDb<String>(dr["slice_who_created"]);
                change_descriptions[i] = fromDb<String>(dr["change_description"]);
                List<String> filenames = new List<string>();
                // For each slice, walks slice to mapping rows to logfile rows to collect
                // filenames. Each entry of filenames_per_slice is therefore a string[], possibly
                // empty.
                foreach (DataRow slicerow in dr.GetChildRows(SlicesToResults))
                {
                    foreach (DataRow logfilerow in slicerow.GetParentRows(LogfilesToResults))
                    {
                        filenames.Add(fromDb<String>(logfilerow["filename"]));
                    }
                }
                filenames_per_slice[i] = filenames.ToArray();
                ++i;
            }

            logfile_filenames = new string[ds.Tables["Logfile_filenames"].Rows.Count];
            logfile_item_ids = new uint[ds.Tables["Logfile_filenames"].Rows.Count];
            int j = 0;
            foreach (DataRow row in ds.Tables["Logfile_filenames"].Rows)
            {
                logfile_filenames[j] = fromDb<String>(row["filename"]);
                logfile_item_ids[j] = fromDb<uint>(row["item_list_id"]);
                ++j;
            }
        }

        public void appbackup_write_index(string name, uint[] slice_unique_ids, double[] slice_change_ids, DateTime[] slice_when_changed, int[] app_versions, string[] user_ids, string[] change_descriptions, object[] filenames_per_slice, string[] logfile_filenames, uint[] logfile_item_ids)
        {
            Int64 client_list_KEY = clientio.get_client_list_KEY(this.dbpath, m_clientID);

            // The client is marked as having a modified app backup before the transaction starts,
            // so this call is not undone if the transaction rolls back.
            clientio.appBackupModified(client_list_KEY);

            using (TransactionScope scope = new System.Transactions.TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
            {
                AsyncSqlCommand cmd = sqlproc("dp_Item_list_upd");
                add_in_param<Int64>(cmd, "@client_list_KEY", client_list_KEY);
                add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                add_in_param<String>(cmd, "@name", name);

                cmd.ExecuteNonQuery();

                // Deletes every existing index row for the item, then appends one upsert per
                // slice, all in one batch under the surrounding transaction.
                AsyncSqlCommand cmdDel = sqlcmd("exec dp_Appbackup_item_list_all_del @client_list_KEY,@item_list_id;");

                add_in_param<Int64>(cmdDel, "@client_list_KEY", client_list_KEY);
                add_in_param<uint>(cmdDel, "@item_list_id", m_itemID);

                int j = 0;
                foreach (uint id in slice_unique_ids)
                {
                    String arg0 = "@slice_unique_id_" + j.ToString();
                    String arg1 = "@slice_change_id_" + j.ToString();
                    String arg2 = "@slice_when_changed_" + j.ToString();
                    String arg3 = "@app_version_" + j.ToString();
                    String arg4 = "@slice_who_created_" + j.ToString();
                    String arg5 = "@change_description_" + j.ToString();
                    cmdDel.CommandText += "exec dp_Appbackup_item_list_ins_upd @client_list_KEY,@item_list_id," + arg0 + "," + arg1 + "," + arg2 + "," + arg3 + "," + arg4 + "," + arg5 + ";";
                    add_in_param<uint>(cmdDel, arg0, id);
                    // The double change id is cast back to Int64, which drops any fractional part.
                    // For example, 12.0 becomes 12.
                    add_in_param<Int64>(cmdDel, arg1, (Int64)slice_change_ids[j]);
                    add_in_param<DateTime>(cmdDel, arg2, slice_when_changed[j]);
                    add_in_param<int>(cmdDel, arg3, app_versions[j]);
                    add_in_param<String>(cmdDel, arg4, user_ids[j]);
                    add_in_param<String>(cmdDel, arg5, change_descriptions[j]);
                    ++j;
                }

                cmdDel.ExecuteNonQuery();

                scope.Complete();
            }
        }
        public sbyte embedded_lock_acquire(sbyte owned, out string user, out DateTime when)
        {
            // originally, it was designed as accessing tables directly; since the initial data reading turned
            // it into an sproc, that's what we do here
            AsyncSqlCommand cmd = sqlproc("dp_Embeddedlock_item_list_acquire");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            add_in_param<sbyte>(cmd, "@owned", owned);

            // @user_name is sent in as this connector's user and is also read back. After the call
            // it holds the lock holder's name, which appears in the output user.
            SqlParameter prmUser = add_in_param<String>(cmd, "@user_name", user_name);
            prmUser.Direction = ParameterDirection.InputOutput;

            SqlParameter prmWhen = add_out_param<DateTime>(cmd, "@when_acquired");
            SqlParameter prmSucc = add_out_param<bool>(cmd, "@acquired");

            cmd.ExecuteNonQuery();

            user = fromDb<string>(prmUser);
            when = fromDb<System.DateTime>(prmWhen);
            // The @acquired bit is returned as 1 or 0. user and when describe the current holder
            // whether or not the lock was obtained.
            return fromDb<sbyte>(prmSucc);
        }

        public void embedded_lock_release()
        {
            AsyncSqlCommand cmd = sqlproc("dp_Embeddedlock_item_list_release");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            cmd.ExecuteNonQuery();
        }


        public void archive_read_volume_info(out object[] _keys, out object[] _values)
        {
            _keys = new object[0];
            _values = new object[0];

            ItemDataSet.Item_listRow itemRow = ItemDataSet_Manager.inst().item_row(this, m_itemID);
            if (null == itemRow) return;

            List<object> l_keys = new List<object>();
            List<object> l_values = new List<object>();

            List<String> keys = new List<String>();
            List<String> values = new List<String>();
            // Groups consecutive attribute rows by archive_index into one key array and one value
            // array per volume. For example, indexes 0, 0, 1 give keys [[a, b], [c]]. Grouping
            // relies on rows for the same volume being adjacent.
            int lastarchive = -1;
            foreach (ItemDataSet.Archive_item_list_attributesRow keyVal in itemRow.GetArchive_item_list_attributesRows())
            {
                if (lastarchive != keyVal.archive_index)
                {
                    if (lastarchive != -1)
                    {
                        l_keys.Add(keys.ToArray());
                        l_values.Add(values.ToArray());
                        keys.Clear();
                        values.Clear();
                    }
                    lastarchive = keyVal.archive_index;
                }

                keys.Add(keyVal.name);
                values.Add(keyVal.value);
            }
            // The last group is flushed after the loop. No rows means no groups, so empty arrays
            // are returned.
            if (keys.Count > 0)
            {
                l_keys.Add(keys.ToArray());
                l_values.Add(values.ToArray());
            }

            _keys = l_keys.ToArray();
            _values = l_values.ToArray();
        }

        public void archive_write_volume_info(object[] _keys, object[] _values)
        {
            // The batch starts with a delete of all archive attributes for the item and then
            // appends one insert per key. It is not wrapped in a transaction.
            AsyncSqlCommand cmd = sqlcmd("exec dp_Archive_item_list_attributes_del @client_list_KEY, @item_list_id;");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);

            int archive_counter = 0;
            for (int index = 0; index < _keys.Length; ++index)
            {
                // _keys[index] and _values[index] must both be string arrays of equal length.
                // Values are matched to keys by position j.
                string[] keys = (string[])_keys[index];
                int j = 0;
                String arg0 = "@archive_index_" + index.ToString();
                add_in_param<int>(cmd, arg0, index);
                foreach (string key in keys)
                {
                    // When the parameter limit is reached, the current batch runs as it stands,
                    // which includes the delete on the first flush. The batch then restarts with
                    // only the key parameters and this volume's index, so earlier volumes'
                    // parameters are dropped once their statements have run.
                    if (cmd.Parameters.Count >= Max_Parameters_Per_Batch)
                    {
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "";
		                cmd.Parameters.Clear();
                        add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                        add_in_param<uint>(cmd, "@item_list_id", m_itemID);
                        add_in_param<int>(cmd, arg0, index);
                    }
                    // archive_counter runs across all volumes, so name and value parameter names
                    // stay unique within any batch. For example, two keys in volume 0 and one in
                    // volume 1 use suffixes 0, 1 and 2.
                    String arg1 = "@name_" + archive_counter.ToString();
                    String arg2 = "@value_" + archive_counter.ToString();
                    cmd.CommandText += "exec dp_Archive_item_list_attributes_ins @client_list_KEY, @item_list_id," + arg0 + "," + arg1 + "," + arg2 + ";";
                    add_in_param<String>(cmd, arg1, key);
                    add_in_param<String>(cmd, arg2, ((string[])_values[index])[j++]);
                    archive_counter++;
                }
            }
            cmd.ExecuteNonQuery();
        }

        public sbyte archive_remove_volume_info()
        {
            AsyncSqlCommand cmd = sqlproc("dp_Archive_item_list_attributes_del");
            add_in_param<Int64>(cmd, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
            add_in_param<uint>(cmd, "@item_list_id", m_itemID);
            // Reports 1 when the delete reports affected rows. If the procedure suppresses row
            // counts, ExecuteNonQuery returns -1 and this method returns 0.
            if (cmd.ExecuteNonQuery() > 0)
                return 1;
            return 0;
        }

        public void begin_read()
        {
            // Brackets a series of cached reads. It must be paired with end_read on the same
            // instance.
            ItemDataSet_Manager.inst().begin_item_read(this, m_itemID);
        }

        public void end_read()
        {
            ItemDataSet_Manager.inst().end_read(this);
        }

        public SqlConnection sql_connection()
        {
            return connection();
        }

        public Int64 client_list_key()
        {
            return clientio.get_client_list_KEY(this.dbpath, m_clientID);
        }

        public DBPath data_path()
        {
            return this.dbpath;
        }

        // implementation details

        static Dictionary<DBPath, String> s_IStreamToItemData_lastWrittenDB = new Dictionary<DBPath, string>();
        /// <summary>
        /// Shared, process-wide per-path state, together with the last-written-data-database map
        /// declared just above. This map holds how many data databases are known for the path and
        /// is only raised by updateMaxDataDatabases, apart from the direct assignments made after
        /// reads.
        /// </summary>
        static Dictionary<DBPath, int> s_max_data_databases = new Dictionary<DBPath, int>();

        /// <summary>
        /// Streams column 0 of the first row into the COM stream. SequentialAccess lets GetBytes
        /// pull the value at increasing offsets without buffering the whole column.
        /// </summary>
        private void cmdToIStream(AsyncSqlCommand cmd, IStream data)
        {
            // CommandBehavior.SequentialAccess stops it from interning the whole aggregate value so as to avoid memory crash
            SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.SequentialAccess);
            try
            {
                if (rdr.Read())
                {
                    Int64 field_offset = 0;
                    byte[] data_sv = new byte[ReadChunksize_];
                    Int64 bytes_read = 0;
                    do
                    {
                        // Each GetBytes call copies up to 64 KB starting at field_offset. A return
                        // of 0 marks the end of the value. For example, a 150 KB value is read as
                        // 64 KB, 64 KB, 22 KB and then 0.
                        bytes_read = rdr.GetBytes(0, field_offset, data_sv, 0, data_sv.Length);
                        if (0 != bytes_read)
                        {
                            UInt32 clength = (UInt32)bytes_read, plength = 0;
                            // The count of bytes actually written, plength, is not checked. The
                            // offset advances by what was read from the database.
                            data.RemoteWrite(ref data_sv[0], clength, ref plength);
                            field_offset += bytes_read;
                        }
                    }
                    while (0 != bytes_read);
                    // The stream is committed only when a row was returned. With no row, nothing
                    // is written or committed.
                    data.commit(0);
                }
            }
            finally
            {
                rdr.Close();
            }
        }

        private void IStreamToCmd(IStream data, AsyncSqlCommand cmd, SqlParameter sql_bytes, SqlParameter sql_append)
        {
            // The size is measured from the stream's current position. When it exceeds one write
            // chunk, all chunks share a single transaction.
            int data_size = IStreamSize(data);
            using (TransactionScope scope = (data_size > WriteChunksize_) ? new TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_) : null)
            {
                UInt32 data_sent = 0;
                byte[] chunk = new byte[Math.Min(data_size, WriteChunksize_)];
                UInt32 data_read = 0;
                bool sendal = true; // for 0-chunk, where just needs to be sent to server to create data row but with empty data and 0 length
                do
                {
                    // A zero-length buffer cannot be indexed, so the read is skipped and data_read
                    // stays 0. The sendal flag still forces one call, which sends an empty value
                    // to create the row.
                    if (0 != chunk.Length)
                        data.RemoteRead(ref chunk[0], (UInt32)chunk.Length, ref data_read);
                    if (0 != data_read || sendal)
                    {
                        // Setting Size limits how much of the reused buffer is sent. For example,
                        // a final 300 KB read in a 1 MB buffer sends only 300 KB.
                        sql_bytes.Size = (int)data_read;
                        sql_bytes.Value = chunk;
                        // The first call creates the data, and every later call appends to it. For
                        // example, 2.5 MB is sent as 1 MB (append false), then 1 MB and 0.5 MB
                        // (append true), and the next read returning 0 ends the loop.
                        sql_append.Value = 0 != data_sent;

                        cmd.ExecuteNonQuery();

                        data_sent += data_read;

                        sendal = false;
                    }
                }
                while (0 != data_read);
                if (null != scope) scope.Complete();
            }
        }

        private String find_data_database_to_fit(int data_size)
        {
            using (AsyncSqlCommand cmd = sqlproc("dp_Database_data_writable_get"))
            {
                add_in_param<int>(cmd, "@total_size_to_write", data_size);
                SqlParameter prm = add_out_param<String>(cmd, "@db");
                SqlParameter prm2 = add_out_param<Boolean>(cmd, "@found");
                cmd.ExecuteNonQuery();
                // Returns the name of a writable data database with room for data_size bytes, or
                // null when the procedure reports none was found.
                if (fromDb<Boolean>(prm2))
                    return fromDb<String>(prm);
                else
                    return null;
            }
        }

        // return -1 on retry
        private sbyte write_data_CORE_no_retry(String sproc_ins, String sproc_append, SqlParameter[] sproc_key_parameters_override, IStream data)
        {
            // The stream position is saved first, so that after a failed attempt the stream can be
            // rewound to the same start. Returns the @created flag, or -1 to ask the caller to
            // retry.
            _ULARGE_INTEGER old_pos = new _ULARGE_INTEGER();
            try
            {
                _LARGE_INTEGER zero = new _LARGE_INTEGER();
                zero.QuadPart = 0;
                data.RemoteSeek(zero, (uint)Stream_Seek.Cur, ref old_pos);
                return IStreamToItemData(sproc_ins, sproc_append, sproc_key_parameters_override, data);
            }
            catch (SqlException e)
            {
                // Only the space-allocation errors 1101 and 1105 fall through to the recovery
                // below. Any other SqlException propagates.
                if (1101 != e.Number && 1105 != e.Number) throw e;
            }
            // transactions cause out-of-q-space error when trying to allocate from primary; ergo, just take it out of the transaction
            using (TransactionScope scope = new System.Transactions.TransactionScope(TransactionScopeOption.RequiresNew, TransactionTimeSpan_))
            {
                // The recovery runs in a new, independent transaction (RequiresNew) and takes a
                // lock on data-database creation before looking for space.
                DBDataLocation.lock_create_data_database(connection());
                String toInsDb = null;
                _LARGE_INTEGER zero = new _LARGE_INTEGER();
                // Rewinds to the saved position, so that IStreamSize below measures the same bytes
                // the failed attempt tried to write.
                zero.QuadPart = (Int64)old_pos.QuadPart;
                data.RemoteSeek(zero, (uint)Stream_Seek.Set, ref old_pos);
                int data_size = IStreamSize(data);

                // An existing database with room is preferred. Only when none is found is a new
                // data database created for this path and user.
                toInsDb = find_data_database_to_fit(data_size);

                // db connection came back dry, and new createable doesn't exist, so call sproc that could allocate one.
                if (null == toInsDb)
                {
                    DBDataLocation anotherLocation = new DBDataLocation();
                    toInsDb = anotherLocation.create_data_database(dbpath, user_name);
                }

                // The chosen database is remembered for this path. On the retry, IStreamToItemData
                // connects to it and passes it as @default_db.
                s_IStreamToItemData_lastWrittenDB[this.dbpath] = toInsDb;

                return -1;  // retry the transaction, toInsDb is up-to-date
            }
        }

        private sbyte write_data_CORE(String sproc_ins, String sproc_append, SqlParameter[] sproc_key_parameters_override, IStream data)
        {
            // regular rollback on fail is what is desired; the main purpose of this loop is to make
            // it avoid "system lock request aborted"
            sbyte ret = 0;
            // Up to NumWritePasses_ attempts are made, stopping at the first result that is not
            // -1. If all passes return -1, -1 is passed back to the caller.
            for (uint xxx = 0; xxx < NumWritePasses_; ++xxx)
            {
                ret = write_data_CORE_no_retry(sproc_ins, sproc_append, sproc_key_parameters_override, data);
                if (-1 != ret) break;
            }
            return ret;
        }

        /// <summary>
        /// Convenience overload that lets the default database be picked from the last one written
        /// for this path.
        /// </summary>
        private sbyte IStreamToItemData(String sproc_ins, String sproc_append, SqlParameter[] sproc_key_parameters_override, IStream data)
        {
            return IStreamToItemData(sproc_ins, sproc_append, sproc_key_parameters_override, data, null);
        }

        // we now do `try create only so long as it isn't there', here:
        // ex. create { if(exec(sproc_ins)>0) { while loop append } }
        // this sproc has to denote whether or not the data it is being used to create *already existed*, so that it doesn't have to
        // search for the k/v multiple times
        private sbyte IStreamToItemData(String sproc_ins, String sproc_append, SqlParameter[] sproc_key_parameters_override, IStream data, String default_db)
        {
            // Writes the stream's remaining bytes as one data value. The first chunk goes through
            // sproc_ins and the rest through sproc_append, aimed at the database the insert
            // reported in @db. Keys come from sproc_key_parameters_override when it is non-empty,
            // otherwise from client key and item id.
            SqlParameter prm_lastdb = null;
            SqlParameter prm_created = null;

            int data_size = IStreamSize(data);
            // Data larger than one chunk needs several calls, so they share a transaction. Data of
            // one chunk or less, including exactly 1 MB, goes in a single call with no scope.
            using (TransactionScope scope = (data_size > WriteChunksize_) ? new TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_) : null)
            {
                String last_db_cached;
                // The target database is default_db when given, else the last one written for this
                // path, else null, which is left for ConnectionString_DataDB to handle.
                using (SqlConnection inst = new SqlConnection(ConnectionString_DataDB(default_db != null ? default_db : (s_IStreamToItemData_lastWrittenDB.TryGetValue(this.dbpath, out last_db_cached) ? last_db_cached : null))))
                {
                    inst.Open();

                    // The buffer is sized to the smaller of the data size and one write chunk. An
                    // empty stream gives a zero-length buffer, and the insert then sends no bytes.
                    byte[] chunk = new byte[Math.Min(data_size, WriteChunksize_)];
                    UInt32 read_offset = 0;

                    int ret = 0;

                    using (AsyncSqlCommand cmd_ins = sqlproc(sproc_ins))
                    {
                        if (0 != sproc_key_parameters_override.Length)
                        {
                            for (int i = 0; i < sproc_key_parameters_override.Length; ++i)
                            {
                                SqlParameter cpy = sproc_key_parameters_override[i];
                                // The override parameters are re-created on each command, copying
                                // name, type, size and value, because the originals cannot be
                                // shared between collections.
                                cmd_ins.Parameters.Add(cpy.ParameterName, cpy.SqlDbType, cpy.Size).Value = cpy.Value;
                            }
                        }
                        else
                        {
                            add_in_param<Int64>(cmd_ins, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                            add_in_param<uint>(cmd_ins, "@item_list_id", m_itemID);
                        }

                        SqlParameter prm_data_ins = cmd_ins.Parameters.Add("@bytes", System.Data.SqlDbType.VarBinary);

                        // The insert procedure is told the full size up front, while @bytes
                        // carries only the first chunk.
                        add_in_param<int>(cmd_ins, "@total_data_size", data_size);
                        if (null != default_db)
                        {
                            add_in_param<String>(cmd_ins, "@default_db", default_db);
                        }
                        else if (s_IStreamToItemData_lastWrittenDB.TryGetValue(this.dbpath, out last_db_cached))
                        {
                            add_in_param<String>(cmd_ins, "@default_db", last_db_cached);
                        }

                        prm_lastdb = add_out_param<String>(cmd_ins, "@db");
                        prm_created = add_out_param<Boolean>(cmd_ins, "@created");

                        if (0 != chunk.Length)
                            data.RemoteRead(ref chunk[0], (UInt32)chunk.Length, ref read_offset);

                        prm_data_ins.Size = (int)read_offset;
                        prm_data_ins.Value = chunk;

                        // The row count from the insert decides below whether appending runs. A
                        // count of 0, or -1 when counts are suppressed, skips the append loop even
                        // if more data remains.
                        ret = cmd_ins.ExecuteNonQuery();

                        if (0 != sproc_key_parameters_override.Length)
                        {
                            if (data_size > chunk.Length)
                                cmd_ins.Parameters.Clear(); // have to do this for the append, since the first command had an extra parameter
                        }
                    }
                    // Appending runs only when the insert affected rows and the data is longer
                    // than one chunk. Example: 2.5 MB sends 1 MB through the insert, then 1 MB and
                    // 0.5 MB through append, and a read of 0 ends the loop.
                    if (0 < ret && data_size > chunk.Length)
                    {
                        AsyncSqlCommand cmd_append = sqlproc(sproc_append);
                        if (0 != sproc_key_parameters_override.Length)
                        {
                            for (int i = 0; i < sproc_key_parameters_override.Length; ++i)
                            {
                                SqlParameter cpy = sproc_key_parameters_override[i];
                                cmd_append.Parameters.Add(cpy.ParameterName, cpy.SqlDbType, cpy.Size).Value = cpy.Value;
                            }
                        }
                        else
                        {
                            add_in_param<Int64>(cmd_append, "@client_list_KEY", clientio.get_client_list_KEY(this.dbpath, m_clientID));
                            add_in_param<uint>(cmd_append, "@item_list_id", m_itemID);
                        }

                        SqlParameter prm_data_apd = cmd_append.Parameters.Add("@bytes", System.Data.SqlDbType.VarBinary);

                        // Appends go to the database the insert reported in @db, so every chunk
                        // lands in the same place as the first.
                        add_in_param<String>(cmd_append, "@db", fromDb<string>(prm_lastdb));

                        do
                        {
                            if (0 != chunk.Length)
                                data.RemoteRead(ref chunk[0], (UInt32)chunk.Length, ref read_offset);
                            if (0 != read_offset)
                            {
                                prm_data_apd.Size = (int)read_offset;
                                prm_data_apd.Value = chunk;

                                cmd_append.ExecuteNonQuery();
                            }
                        }
                        while (0 != read_offset);
                    }

                    // Completing here commits all chunks together, when a scope was opened. An
                    // exception before this point rolls them all back.
                    if (null != scope) scope.Complete();

                    // The reported database becomes the default for the next write on this path,
                    // and the known data-database count is raised to include it.
                    if (prm_lastdb.Value != null)
                    {
                        s_IStreamToItemData_lastWrittenDB[this.dbpath] = fromDb<string>(prm_lastdb);
                        updateMaxDataDatabases(this.dbpath, s_IStreamToItemData_lastWrittenDB[this.dbpath]);
                    }

                    return fromDb<sbyte>(prm_created);
                }
            }
        }

        /// <summary>
        /// Returns the number of bytes from the current position to the end, and leaves the
        /// position where it was. For example, at position 100 of a 1000-byte stream it returns 900
        /// and seeks back to 100.
        /// </summary>
        private static int IStreamSize(IStream data)
        {
            _LARGE_INTEGER zero = new _LARGE_INTEGER();
            zero.QuadPart = 0;
            _ULARGE_INTEGER old_pos = new _ULARGE_INTEGER(), size = new _ULARGE_INTEGER(); // the size is the distance from the current position to the end
            data.RemoteSeek(zero, (uint)Stream_Seek.Cur, ref old_pos);
            data.RemoteSeek(zero, (uint)Stream_Seek.End, ref size);
            _LARGE_INTEGER zero2 = new _LARGE_INTEGER();
            zero2.QuadPart = (Int64)old_pos.QuadPart;
            data.RemoteSeek(zero2, (uint)Stream_Seek.Set, ref old_pos);
            return (int)(size.QuadPart - old_pos.QuadPart);
        }

        /// <summary>
        /// Builds a document like
        /// &lt;attributes&gt;&lt;attribute&gt;&lt;name&gt;Title&lt;/name&gt;&lt;value
        /// type="varchar"&gt;x&lt;/value&gt;&lt;/attribute&gt;&lt;/attributes&gt; with no XML
        /// declaration. names and values are read in step, so values must be at least as long as
        /// names.
        /// </summary>
        private String attributesAsXML(string[] names, Object[] values)
        {
            StringWriter writer = new StringWriter();
            XmlWriterSettings xmlsettings = new XmlWriterSettings();
            xmlsettings.NewLineHandling = NewLineHandling.Entitize;
            xmlsettings.OmitXmlDeclaration = true;
            xmlsettings.CheckCharacters = false; // should be true; this just holds it together if user gives something that is out of line
            XmlWriter xmlw = XmlWriter.Create(writer, xmlsettings);
            xmlw.WriteStartElement("attributes");
            for (int i = 0; i != names.Length; ++i)
            {
                // Entries with a null or empty name or a null value are dropped rather than
                // written.
                if (null == names[i] || null == values[i] || 0 == names[i].Length) continue;
                String arg2 = null;
                // Maps CLR types to SQL type names: string to varchar, DateTime to datetime,
                // double to float, int or uint to bigint, and bool to bit. Values of any other
                // type are skipped. Strings containing characters not allowed in XML are also
                // skipped, via VerifyXmlChars.
                if (values[i].GetType() == typeof(string))
                {
                    arg2 = "varchar";
                    try
                    {
                        System.Xml.XmlConvert.VerifyXmlChars(values[i] as string);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                else if (values[i].GetType() == typeof(DateTime))
                    arg2 = "datetime";
                else if (values[i].GetType() == typeof(double))
                    arg2 = "float";
                else if (values[i].GetType() == typeof(int) || values[i].GetType() == typeof(uint))
                    arg2 = "bigint";
                else if (values[i].GetType() == typeof(bool))
                    arg2 = "bit";
                else continue;
                xmlw.WriteStartElement("attribute");
                xmlw.WriteStartElement("name"); xmlw.WriteValue(names[i]); xmlw.WriteEndElement();
                xmlw.WriteStartElement("value"); xmlw.WriteAttributeString("type", arg2); xmlw.WriteValue(values[i]); xmlw.WriteEndElement();
                xmlw.WriteEndElement();
            }
            xmlw.WriteEndElement(); // attributes
            // Closing the writer flushes all pending elements into the StringWriter before its
            // text is taken.
            xmlw.Close();

            return writer.ToString();
        }

        private void updateMaxDataDatabases(DBPath p, String db)
        {
            // Stores a count, one more than the highest data-database index seen. For example,
            // index 2 stores 3 unless 3 or more is already recorded. The value only grows here.
            int index = DBPath.data_database_index(db);

            int max_data_databases = 0;
            if (s_max_data_databases.TryGetValue(p, out max_data_databases) == false || index + 1 > max_data_databases)
            {
                s_max_data_databases[p] = index + 1;
            }
        }

        private String GetFullPathSecureFileName()
        {
            // Builds a random file name in the temp directory without creating the file. Callers
            // create it with the CREATE flag and delete it in their finally blocks.
            string fileName = System.IO.Path.GetRandomFileName();
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), fileName);
        }
    }
}
