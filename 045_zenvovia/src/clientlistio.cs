/*
 * Serves a client list kept in SQL Server, mostly through stored procedures, behind a COM-visible
 * class. clientlistio turns per-client rows into parallel name/value arrays, lists client ids,
 * compares change stamps, detects added, changed and erased clients, and runs searches. A static
 * DataSet filled by begin_first_read replaces per-call queries in get and get_client_ids until
 * end_first_read clears it, so a bulk read should be bracketed by those two calls. get and
 * get_client_ids pass each client's key to clientio.set_client_list_KEY, and find_drawer_items_v2
 * reads it back with get_client_list_KEY. DBPath maps a folder to a server instance and database
 * root read from a settings file, and builds index and data database names that
 * DatabaseNameValidator accepts by prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cabioifc;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Reflection;   // for version number
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace zenvovia
{
  /// <summary>
  /// AutoDual exposes both the interface methods and the class's public members to COM clients
  /// through a dual interface.
  /// </summary>
  [ClassInterface(ClassInterfaceType.AutoDual)]
  public class clientlistio : SQLConnector, IClientListIO
  {
    /// <summary>
    /// Static, so it is shared by every instance. While non-null, get and get_client_ids read from
    /// it instead of querying, and has_changed reports no change.
    /// </summary>
    static private DataSet s_firstGetDS = null;
    /// <summary>
    /// Timestamp returned by the previous scan_for_changes, sent back on the next call. It stays
    /// null until the first scan completes.
    /// </summary>
    static private byte[] s_lastGalsaVelletionTime = null;

    public void startIO(string firmID, string user_name, string dbpath_string)
    {
      base.startIO(firmID, user_name, dbpath_string);
    }
 
    public void endIO()
    {
      base.endIO();
    }

    public void open()
    {
    }

    /// <summary>
    /// Always reports open; open and close do nothing, so only startIO and endIO manage the
    /// connection.
    /// </summary>
    public sbyte is_open()
    {
      return 1;
    }

    public void close()
    {
    }

    /// <summary>
    /// Builds two parallel arrays, names and data, for one client. It does this from the cached
    /// first-read set when one exists, otherwise from dp_Client_list_get called for this client
    /// alone.
    /// </summary>
    public void get(string clientID, out string[] names, out object[] data)
    {
      DataSet the_ds = null;

      // The cached set holds rows for all clients, so the Find below selects this client's row;
      // the stored procedure result holds only the requested client.
      if (s_firstGetDS != null) {
        the_ds = s_firstGetDS;
      } else {
        AsyncSqlCommand cmd = sqlproc("dp_Client_list_get");
        add_in_param(cmd, "@client_id", clientID);

        the_ds = new DataSet();

        cmd.Fill(the_ds);
      }
        
      // A set with no relations has not been prepared yet. This code expects at least two result
      // tables, info first and attributes second. The cached set is prepared on the first get and
      // reused afterwards.
      if (the_ds.Relations.Count == 0) {
        the_ds.Tables[0].TableName = "Info";
        the_ds.Tables[1].TableName = "Attributes";
        DataRelation relation = new DataRelation("info_2_attributes_rel",
                                                 new DataColumn[] {the_ds.Tables["Info"].Columns["client_list_KEY"]}, 
                                                 new DataColumn[] {the_ds.Tables["Attributes"].Columns["client_list_KEY"]});
        the_ds.Relations.Add(relation);
        // Rows.Find needs this primary key. Setting it on a table that holds duplicate client_id
        // values throws.
        the_ds.Tables["Info"].PrimaryKey = new DataColumn[]{the_ds.Tables["Info"].Columns["client_id"]};
      }
      
      List<string> names_list = new List<string>();
      List<object> data_list = new List<object>();
      
      // A null row, meaning an unknown client, skips straight to the placeholder entry at the end.
      DataRow info_row = the_ds.Tables["Info"].Rows.Find(clientID);

      bool found_data = false;
      
      if (info_row != null) {
        // The fixed fields always come first and in this order. NextID_ and AppbackupRecord_ carry
        // constant values, and none of these fields sets found_data.
        names_list.Add("ClientID_");
        data_list.Add(clientID);
        names_list.Add("LastChange_");
        data_list.Add(fromDb<object>(info_row["last_change"]));
        names_list.Add("NextID_");
        data_list.Add(fromDb<uint>(0));
        names_list.Add("ClientName_");
        data_list.Add(fromDb<object>(info_row["name"]));
        names_list.Add("AnyData_");
        data_list.Add(fromDb<object>(info_row["any_data"]));
        names_list.Add("AppbackupRecord_");
        data_list.Add(0);
        names_list.Add("Password_");
        // A null password is returned as an empty string rather than DBNull.
        if (info_row["enc_password"] is System.DBNull) {
          data_list.Add("");
        } else {
          data_list.Add(fromDb<object>(info_row["enc_password"]));
        }
        // The comment entry appears only when the column is non-null and non-empty, and only then
        // counts as found data.
        if (!(info_row["comment"] is System.DBNull) && fromDb<string>(info_row["comment"]).Length > 0) {
          names_list.Add("comment");
          data_list.Add(fromDb<object>(info_row["comment"]));
          found_data = true;
        }

        long client_list_KEY = fromDb<long>(info_row["client_list_KEY"]);
        // Caches the key for this client and database path, so later searches can turn a client id
        // into its key without another query.
        clientio.set_client_list_KEY(dbpath, clientID, client_list_KEY);

        // Attribute rows are the child rows linked through client_list_KEY by the relation created
        // above.
        DataRow[] attribute_rows = info_row.GetChildRows(the_ds.Relations[0]); 
        // Matches element names of arrays; for example "#ARRAY#_#colors#_2" gives base name
        // "colors" and index 2. Names that do not match are plain attributes.
        Regex attname_regex = new Regex(@"^#ARRAY#_#(.+)#_([0-9]+)$");
        string stored_name = null;
        List<object> stored_values = new List<object>();

        // Array elements are gathered by consecutive base name. An array is emitted when a
        // different array name appears, and plain attributes between its elements do not end it.
        foreach (DataRow attribute_row in attribute_rows) {
          string current_name = SQLConnector.fromDb<string>(attribute_row["name"]);
          Match m = attname_regex.Match(current_name);
          if (m.Success) {
            string base_name = m.Groups[1].ToString();
            int index = System.Convert.ToInt32(m.Groups[2].ToString());
            // A new base name flushes the array collected so far as one entry, built by fromList,
            // then starts collecting under the new name.
            if (base_name != stored_name) {
              if (stored_values.Count > 0) {
                names_list.Add(stored_name);
                data_list.Add(fromList(stored_values));
                stored_values.Clear();
                if (!found_data) {
                  found_data = true;
                }
              }
              stored_name = base_name;
            }

            // Pads with nulls up to the index. For example, elements 0 and 3 alone give a
            // four-item list: v0, null, null, v3.
            if (index >= stored_values.Count) {
              for (int i = stored_values.Count; i <= index; ++i) {
                stored_values.Add(null);
              }
            }

            // A repeated index for the same array overwrites the earlier value.
            stored_values[index] = SQLConnector.fromDb<object>(attribute_row["value"]);
          } else {
            // Plain attributes are appended at once, so they can precede an array whose elements
            // came earlier but is flushed later.
            names_list.Add(SQLConnector.fromDb<string>(attribute_row["name"]));
            data_list.Add(SQLConnector.fromDb<object>(attribute_row["value"]));
            if (!found_data) {
              found_data = true;
            }
          }
        }
        // The last array collected is still pending after the loop and is emitted here.
        if (stored_values.Count > 0) {
          names_list.Add(stored_name);
          data_list.Add(fromList(stored_values));
          if (!found_data) {
            found_data = true;
          }
        }
      }

      // When neither a comment nor any attribute was found, the Attributes_ entry with 0 is
      // appended, so callers never receive arrays holding only the fixed fields.
      if (!found_data) {
        // need to send something for empty info
        names_list.Add("Attributes_");
        data_list.Add(0);
      }

      names = names_list.ToArray();
      data = data_list.ToArray();
    }

    /// <summary>
    /// Reads the first table of either the cached set or the proc result. That table must have
    /// client_id and client_list_KEY columns, and each row's key is cached in clientio.
    /// </summary>
    public void get_client_ids(out string[] ids)
    {
      DataSet the_set = null;

      if (s_firstGetDS != null) {
        the_set = s_firstGetDS;
      } else {
        AsyncSqlCommand cmd = sqlproc("dp_Client_list_all_client_ids_get");
        the_set = new DataSet();

        cmd.Fill(the_set);
      }
      
      DataTable tbl = the_set.Tables[0];

      List<string> ids_list = new List<string>(tbl.Rows.Count);
      
      foreach (DataRow row in tbl.Rows) {
        ids_list.Add(fromDb<string>(row["client_id"]));
        clientio.set_client_list_KEY(dbpath, fromDb<string>(row["client_id"]), fromDb<long>(row["client_list_KEY"]));
      }

      ids = ids_list.ToArray();
    }

    /// <summary>
    /// Returns 0 without querying during a first read. Otherwise it returns 1 whenever the stored
    /// stamp differs from the caller's, and compares only for equality.
    /// </summary>
    public sbyte has_changed(long lastChange)
    {
      if (s_firstGetDS != null) {
        return 0;
      } else {
        long db_last_change;
        get_last_change(out db_last_change);
        if (db_last_change == lastChange) {
          return 0;
        } else {
          return 1;
        }
      }
    }

    public void get_last_change(out long lastChange)
    {
      AsyncSqlCommand cmd = sqlproc("dp_Client_list_last_change_get_set");
      add_in_param(cmd, "@set", 0);

      SqlParameter last_change_sqlp = cmd.Parameters.Add("last_change", System.Data.SqlDbType.Timestamp);
      last_change_sqlp.Direction = ParameterDirection.Output;
      cmd.ExecuteNonQuery();

      lastChange = BitConverter.ToInt64((byte[])last_change_sqlp.Value, 0);
    }

    public void set_last_change(out long lastChange)
    {
      AsyncSqlCommand cmd = sqlproc("dp_Client_list_last_change_get_set");
      add_in_param(cmd, "@set", 1);

      SqlParameter last_change_sqlp = cmd.Parameters.Add("last_change", System.Data.SqlDbType.Timestamp);
      last_change_sqlp.Direction = ParameterDirection.Output;
      cmd.ExecuteNonQuery();

      lastChange = BitConverter.ToInt64((byte[])last_change_sqlp.Value, 0);
    }

    public void io_optimization_create_lock(sbyte read_write_lock)
    {
      // nothing to do for the client list provider.
    }
    
    public void io_optimization_destroy_lock()
    {
      // nothing to do for the client list provider.
    }

    public void erase(string clientID, out long lastChange)
    {
      set_last_change(out lastChange);
    }

    /// <summary>
    /// Opens one connection on the index database, then, for each listed database whose name passes
    /// DatabaseNameValidator, refreshes statistics and marks every procedure and trigger for
    /// recompilation. Names that fail validation are skipped, and the method always returns 0.
    /// </summary>
    public sbyte rebuild(sbyte userfeedback)
    {
      DataSet databases = new DataSet();

      AsyncSqlCommand cmd = sqlcmd("select * from mtf_Database_index_data_list_get()");  // not sure which database to call this in, but it needs to be in a database
      cmd.Fill(databases);

      // index_database always starts with fcs_, so this check only rejects a null name.
      string inputDBName = DatabaseNameValidator.ValidateDatabaseName(dbpath.index_database());
      if (inputDBName != null) {
        using (SqlConnection conn = new SqlConnection($"Data Source={dbpath.instance()};Initial Catalog={inputDBName};MultipleActiveResultSets=True;Connection Reset=true;Asynchronous Processing=true;user id=TelveTroFileCabinetCsDatabaseOwner;password=YOUR_PASSWORD;")) {

          conn.Open();
          // Only the first column of each row is read, as the database name.
          foreach (DataRow dr in databases.Tables[0].Rows) {
            string dbName = DatabaseNameValidator.ValidateDatabaseName(dr[0].ToString());
            if (dbName != null) {
              VeracodeWaldos.ChangeDatabaseForConnection(conn, dbName);
              // sp_updatestats with @resample = 'resample' updates each statistic using its most
              // recent sample rate.
              AsyncSqlCommand statisticscmd = new AsyncSqlCommand("SET ARITHABORT, CONCAT_NULL_YIELDS_NULL, QUOTED_IDENTIFIER, ANSI_NULLS, ANSI_PADDING, ANSI_WARNINGS ON; SET NUMERIC_ROUNDABORT OFF; execute sp_updatestats @resample = 'resample';", conn);
              statisticscmd.ExecuteNonQuery();

              // Cursors over objects of type P (procedures) and TR (triggers) in the current
              // database, calling sp_recompile on each name, which makes it compile again on its
              // next execution.
              AsyncSqlCommand recompilecmd = new AsyncSqlCommand("DECLARE @proc VARCHAR(MAX) " +
                                                                    "DECLARE procs_cursor CURSOR FORWARD_ONLY READ_ONLY STATIC LOCAL " +
                                                                    "FOR " +
                                                                    "SELECT [O].[name] " +
                                                                    "FROM [sys].[objects] AS [O] " +
                                                                    "WHERE [type]='P' or [type]='TR' " +
                                                                    "OPEN procs_cursor " +
                                                                    "FETCH NEXT FROM procs_cursor INTO @proc " +
                                                                    "WHILE @@FETCH_STATUS = 0 " +
                                                                      "BEGIN " +
                                                                      "EXEC sys.sp_executesql N'exec sp_recompile @proc_CORE', N'@proc_CORE VARCHAR(MAX)', @proc_CORE = @proc; " +
                                                                      "FETCH NEXT FROM procs_cursor INTO @proc " +
                                                                      "END " +
                                                                    "CLOSE procs_cursor " +
                                                                    "DEALLOCATE procs_cursor "
                                                                    , conn);  // not sure which database to call this in, but it needs to be in a database
              recompilecmd.ExecuteNonQuery();
            }
          }
        }
      }

      return 0;
    }

    public void put(string clientID, string[] names, object[] data, out long lastChange)
    {
      set_last_change(out lastChange);
    }

    /// <summary>
    /// clientIDs and lastChanges are parallel arrays, and lastChanges must be at least as long as
    /// clientIDs. The largest stamp held is sent so the proc can return candidate rows; with empty
    /// arrays 0 is sent.
    /// </summary>
    public sbyte scan_for_changes(string[] clientIDs, uint[] lastChanges, out string[] clientsChanged, out string[] clientsErased, out string[] clientsAdded)
    {
      uint max_last_change = 0;

      
      foreach (uint lc in lastChanges) {
        max_last_change = Math.Max(lc, max_last_change);
      }

      AsyncSqlCommand cmd = sqlproc("dp_Client_list_changed_client_ids_get");
      add_in_param(cmd, "@max_last_change", max_last_change);
      SqlParameter last_galsavelletion_time_sqlp = cmd.Parameters.Add("@last_galsavelletion_time", SqlDbType.Timestamp);
      
      // The first scan sends the timestamp as output only, and later scans send back the value
      // saved from the previous one.
      if (s_lastGalsaVelletionTime != null) {
        last_galsavelletion_time_sqlp.Direction = ParameterDirection.InputOutput;
        last_galsavelletion_time_sqlp.Value = s_lastGalsaVelletionTime;
      } else {
        last_galsavelletion_time_sqlp.Direction = ParameterDirection.Output;
      }

      SqlParameter all_clients_ret_sqlp = add_out_param<bool>(cmd, "@all_clients_ret");

      DataSet the_ds = new DataSet();

      cmd.Fill(the_ds);

      DataTable tbl = the_ds.Tables[0];

      // save the time, since we may not get a change in the logs table, but one of the clients may be erased.
      if (last_galsavelletion_time_sqlp.Value.GetType() != typeof(System.DBNull)) {
        // A DBNull result still leaves a non-null eight-byte array, so every later scan uses
        // InputOutput.
        s_lastGalsaVelletionTime = (byte[])(last_galsavelletion_time_sqlp.Value);
      } else {
        s_lastGalsaVelletionTime = new byte[8];
      }

      // make a dictionary of the clients we have so we know which ones were erased.
      Dictionary<string, uint> clients_we_have = new Dictionary<string, uint>(clientIDs.Length);
      for (int i = 0; i != clientIDs.Length; ++i) {
        clients_we_have.Add(clientIDs[i], lastChanges[i]);
      }

      List<string> changed_ids_list = new List<string>();
      List<string> added_ids_list = new List<string>();

      // Each returned row is classified. An id not held is added; an id held with a different
      // stamp is changed; held ids are removed either way. Example: held A=5 and B=7, rows A=5 and
      // C=9, so C is added, nothing changed, and B is left over.
      foreach (DataRow row in tbl.Rows) {
        string read_client_id = fromDb<string>(row["client_id"]);

        if (!clients_we_have.ContainsKey(read_client_id)) {
          added_ids_list.Add(read_client_id);
        } else {
          uint read_last_change = fromDb<uint>(row["last_change"]);
          if (clients_we_have[read_client_id] != read_last_change) {
            changed_ids_list.Add(read_client_id);
          }

          // get rid of this client that we once had, so we can figure out which ones were erased
          clients_we_have.Remove(read_client_id);
        }
      }

      clientsChanged = changed_ids_list.ToArray();
      clientsAdded = added_ids_list.ToArray();
      
      // Ids left over count as erased only when the proc reports that it returned all clients;
      // otherwise erased is empty. The method always returns 1.
      if (fromDb<bool>(all_clients_ret_sqlp)) {
        clientsErased = new string[clients_we_have.Count];
        clients_we_have.Keys.CopyTo(clientsErased,0);
      }
      else {
        clientsErased = new string[0];
      }

      return 1;
    }

    public sbyte is_present(string clientID)
    {
      AsyncSqlCommand cmd = sqlproc("dp_Client_list_is_present");
      add_in_param(cmd, "@client_id", clientID);
      
      SqlParameter exists_sqlp = add_out_param<bool>(cmd, "@exists");

      cmd.ExecuteNonQuery();
      
      // Returns whatever fromDb makes of the @exists output bit, as an sbyte.
      return fromDb<sbyte>(exists_sqlp);
    }

    // make a single query to get all the info for all the clients in the list
    public void begin_first_read()
    {
      // Fills the shared cache that get, get_client_ids and has_changed use until end_first_read.
      // It then records a "Last Accessed" property with the user, machine and calling assembly.
      s_firstGetDS = new DataSet();

      sqlproc("dp_Client_list_first_get").Fill(s_firstGetDS);

      AsyncSqlCommand cmd = sqlproc("dp_Database_Property_ins_upd");
      add_in_param(cmd, "@db", dbpath.index_database());
      add_in_param(cmd, "@user_name", Environment.UserName);
      add_in_param(cmd, "@machine_name", Environment.MachineName);  
      add_in_param(cmd, "@client_application_name", "FileCabinet CS");
      // GetCallingAssembly names the assembly whose method called begin_first_read.
      add_in_param(cmd, "@server_application_name", Assembly.GetCallingAssembly().FullName);
      add_in_param(cmd, "@property_name", "Last Accessed");
      add_in_param(cmd, "@value", "");

      cmd.ExecuteNonQuery();
    }

    public void end_first_read()
    {
      s_firstGetDS = null;
    }

    public static bool doing_first_read()
    {
      // True between begin_first_read and end_first_read, for any instance, since the cache is
      // static.
      return s_firstGetDS != null;
    }

    public void drawers_with_folder_links(uint[] folders, out string[] cids)
    {
      cids = new string[0];
      if (folders.Length == 0) {
        return;
      }
      AsyncSqlCommand cmd = sqlcmd(
        "SELECT DISTINCT [CL].[client_id] " +
        "FROM Folder_links AS FL " +
        "INNER JOIN Item_list AS IL ON [FL].[linked_item_list_key]=[IL].[item_list_key] " +
        "INNER JOIN Client_list AS CL ON [IL].[client_list_key] = [CL].[client_list_key] " +
        "WHERE"
      );

      int i = 0;
      foreach (uint folder in folders) {
        String folder_param_name = "@folder_" + i.ToString();
        cmd.CommandText += ((i == 0) ? "" : " OR") + 
                           " [FL].[folder_id] = " + folder_param_name;
        add_in_param<uint>(cmd, folder_param_name, folder);
        ++i;
      }
      DataSet cid_set = new DataSet();
      cmd.Fill(cid_set);
      DataTable cid_table = cid_set.Tables[0];

      List<string> ids = new List<string>();

      foreach (DataRow cid_row in cid_table.Rows) {
        ids.Add(fromDb<string>(cid_row["client_id"]));
      }

      cids = ids.ToArray();
    }

    /// <summary>
    /// appnames and periods are parallel arrays; empty input or mismatched lengths return an empty
    /// array without querying.
    /// </summary>
    public void drawers_with_applications(string[] appnames, DateTime[] periods, out string[] cids)
    {
      cids = new string[0];
      if (appnames.Length == 0) {
        return;
      }
      if (appnames.Length != periods.Length) {
        return;
      }

      AsyncSqlCommand cmd = sqlcmd(
        "SELECT DISTINCT [CL].[client_id] " +
        "FROM Item_list AS IL " +
        "LEFT OUTER JOIN Application_item_list AS AIL ON [IL].[item_list_KEY]=[AIL].[item_list_KEY] " +
        "INNER JOIN Client_list AS CL ON [IL].[client_list_KEY]=[CL].[client_list_KEY] " +
        "WHERE [IL].[item_type]='APP' AND ("
      );

      // Each pair becomes "([IL].[name]=@appname_i AND [AIL].[processing_period]=@period_i)". The
      // pairs are joined with OR inside the parenthesis opened after the APP type test and closed
      // below.
      for (int i = 0; i < appnames.Length; ++i) {
        string appname_param_name = "@appname_" + i.ToString();
        string period_param_name = "@period_" + i.ToString();
        add_in_param<string>(cmd, appname_param_name, appnames[i]);
        add_in_param<DateTime>(cmd, period_param_name, periods[i]);
        cmd.CommandText += ((i == 0) ? "" : " OR ") +
                           "([IL].[name]=" + appname_param_name + " AND " +
                           "[AIL].[processing_period]=" + period_param_name + ")";
      }
      cmd.CommandText += ")";
      
      DataSet cid_set = new DataSet();
      cmd.Fill(cid_set);
      DataTable cid_table = cid_set.Tables[0];

      List<string> ids = new List<string>();

      foreach (DataRow cid_row in cid_table.Rows) {
        ids.Add(fromDb<string>(cid_row["client_id"]));
      }

      cids = ids.ToArray();
    }

    /// <summary>
    /// Builds the same OR chain as drawers_with_folder_links, here over item types; empty input
    /// returns an empty array.
    /// </summary>
    public void drawers_with_item_types(string[] types, out string[] cids)
    {
      cids = new string[0];
      if (types.Length == 0) {
        return;
      }

      AsyncSqlCommand cmd = sqlcmd(
        "SELECT DISTINCT [CL].[client_id] " +
        "FROM Client_list AS CL " +
        "INNER JOIN Item_list AS IL ON [IL].[client_list_key] = [CL].[client_list_key] " +
        "WHERE"
      );

      int i = 0;
      foreach (string type in types) {
        String type_param_name = "@type_" + i.ToString();
        cmd.CommandText += ((i == 0) ? "" : " OR") + 
                            " [IL].[item_type] = " + type_param_name;
        add_in_param<string>(cmd, type_param_name, type);
        ++i;
      }
      DataSet cid_set = new DataSet();
      cmd.Fill(cid_set);
      DataTable cid_table = cid_set.Tables[0];

      List<string> ids = new List<string>();

      foreach (DataRow cid_row in cid_table.Rows) {
        ids.Add(fromDb<string>(cid_row["client_id"]));
      }

      cids = ids.ToArray();
    }

    public void drawers_with_NYF_items(out string[] cids)
    {
      // Collects client_id from the first table returned by the proc, in row order.
      cids = new string[0];

      AsyncSqlCommand cmd = sqlproc("dp_Client_list_get_drawers_with_NYF_items");
      DataSet NYF_cids_ds = new DataSet();
      cmd.Fill(NYF_cids_ds);

      DataTable nfyTable = NYF_cids_ds.Tables[0];

      List<string> cidsForNYF = new List<string>();

      foreach (DataRow NYFRow in nfyTable.Rows) {
        cidsForNYF.Add(fromDb<string>(NYFRow["client_id"]));
      }

      cids = cidsForNYF.ToArray();
    }

    public void find_drawer_items(string             client_id, 
                                  string[]           words_to_find, 
                                  sbyte              match_exact_word, 
                                  sbyte              search_docname, 
                                  sbyte              search_created, 
                                  System.DateTime    minDate, 
                                  System.DateTime    maxDate, 
                                  out string[]       cids, 
                                  out object[]       ids, 
                                  out object[]       parent_ids, 
                                  out object[]       where)
    {
      // Forwards to find_drawer_items_v2 with page-note searching turned off.
      find_drawer_items_v2(client_id,
                           words_to_find, 
                           match_exact_word,
                           search_docname,
                           0,
                           search_created,
                           minDate,
                           maxDate,
                           out cids,
                           out ids,
                           out parent_ids,
                           out where);
    }

    // cids: client_id of PATH that contains the found item
    // ids: id of the item
    // parent_ids: id of the parent item
    // where: where we found the item
    public void find_drawer_items_v2(string             client_id, 
                                     string[]           words_to_find, 
                                     sbyte              match_exact_word, 
                                     sbyte              search_docname, 
                                     sbyte              search_pagenotes,
                                     sbyte              search_created, 
                                     System.DateTime    minDate, 
                                     System.DateTime    maxDate, 
                                     out string[]       cids, 
                                     out object[]       ids, 
                                     out object[]       parent_ids, 
                                     out object[]       where)
    {
      // Per-drawer maps: item id to the label of where it was first found, and a set of parent and
      // grandparent ids (the byte values are ignored). Their keys remove duplicates across tables
      // and words.
      Dictionary<string, Dictionary<uint, string>> match_ids_and_where = new Dictionary<string, Dictionary<uint, string>>();
      Dictionary<string, Dictionary<uint, byte>> match_parent_ids = new Dictionary<string, Dictionary<uint, byte>>();

      // One query runs per word. With no words, one query runs with an empty string only when
      // search_created is 1; otherwise none runs and every output is empty.
      int num_words_to_find = words_to_find.Length > 0 ? words_to_find.Length : 
                             (search_created == 1 ? 1 : 0);

      for (int i = 0; i < num_words_to_find; i++) {
        string word_to_find;
        if (words_to_find.Length > i) {
          word_to_find = words_to_find[i];
          // %, [ and _ are prefixed with ~ so that, with ~ as the LIKE escape character, they
          // match literally.
          word_to_find = word_to_find.Replace("%", "~%");
          word_to_find = word_to_find.Replace("[", "~[");
          word_to_find = word_to_find.Replace("_", "~_");
        } else {
          word_to_find = "";
        }

        AsyncSqlCommand cmd = sqlproc("dp_Client_find");
        // An empty client_id sends key 0. Otherwise the key cached by get or get_client_ids is
        // used.
        add_in_param<long>(cmd, "@client_list_KEY", (client_id.Length == 0) ? 0 :
                                                clientio.get_client_list_KEY(dbpath, client_id));
        // Non-exact search wraps the word in %, so "tax" becomes "%tax%"; exact search and the
        // empty word are sent unchanged.
        add_in_param<string>(cmd, "@searchString", ((match_exact_word == 0 && word_to_find.Length > 0) ? "%" : "") +
                                                    word_to_find + 
                                                   ((match_exact_word == 0 && word_to_find.Length > 0) ? "%" : ""));
        add_in_param<sbyte>(cmd, "@bSearchName", search_docname);
        add_in_param<sbyte>(cmd, "@bSearchPageNotes", search_pagenotes);
        add_in_param<sbyte>(cmd, "@bSearchCreated", search_created);
        add_in_param<DateTime>(cmd, "@minDate", minDate);
        add_in_param<DateTime>(cmd, "@maxDate", maxDate);
        
        DataSet cid_set = new DataSet();
        cmd.Fill(cid_set);

        // The result tables map in order to these three labels; a fourth table would make Dequeue
        // throw on the empty queue. The queue is rebuilt for every word.
        Queue<string> wheres = new Queue<string>(3);
        wheres.Enqueue("document name");
        wheres.Enqueue("document page notes");
        wheres.Enqueue("document creation information");

        foreach (DataTable cid_table in cid_set.Tables) {
          string current_where = wheres.Dequeue();

          if (cid_table.Rows.Count > 0) {
            foreach (DataRow cid_row in cid_table.Rows) {
              string     read_client_id = fromDb<string>(cid_row["client_id"]);
              uint       read_id        = fromDb<uint>(cid_row["id"]);
              uint       read_parent_id = fromDb<uint>(cid_row["parent_id"]);
              uint       read_grandparent_id = fromDb<uint>(cid_row["grandparent_id"]);

              // keep track of ids to prevent duplicates
              if (!match_ids_and_where.ContainsKey(read_client_id)) {
                match_ids_and_where[read_client_id] = new Dictionary<uint, string>();
                match_parent_ids[read_client_id] = new Dictionary<uint, byte>();
              }
              // The first hit wins: an id found under document name keeps that label even if later
              // tables or words match it again. Parent and grandparent ids are recorded only for
              // new ids and only when above 0.
              if (!match_ids_and_where[read_client_id].ContainsKey(read_id)) {
                if (read_grandparent_id > 0 && !match_parent_ids[read_client_id].ContainsKey(read_grandparent_id)) {
                  match_parent_ids[read_client_id].Add(read_grandparent_id, 0);
                }
                if (read_parent_id > 0 && !match_parent_ids[read_client_id].ContainsKey(read_parent_id)) {
                  match_parent_ids[read_client_id].Add(read_parent_id, 0);
                }

                match_ids_and_where[read_client_id].Add(read_id, current_where);
              }
            }
          }
        }
      }

      // Flattens the maps into arrays indexed by drawer: cids[i] is a client id, ids[i] a uint
      // array and where[i] a string array whose entries line up with ids[i], since Keys and Values
      // of one Dictionary enumerate in matching order.
      List<object>     ids_list_per_drawer = new List<object>(match_ids_and_where.Count);
      List<object>     parent_ids_list_per_drawer = new List<object>(match_ids_and_where.Count);
      List<string>     cids_list = new List<string>(match_ids_and_where.Count);
      List<object>     where_list = new List<object>(match_ids_and_where.Count);

      foreach (KeyValuePair<string, Dictionary<uint, string>> id_and_where_per_drawer in match_ids_and_where) {
        uint[]       ids_per_drawer = new uint[id_and_where_per_drawer.Value.Count];
        id_and_where_per_drawer.Value.Keys.CopyTo(ids_per_drawer, 0);

        ids_list_per_drawer.Add(ids_per_drawer);
        
        string[]       where_per_drawer = new string[id_and_where_per_drawer.Value.Count];
        id_and_where_per_drawer.Value.Values.CopyTo(where_per_drawer, 0);

        where_list.Add(where_per_drawer);
        cids_list.Add(id_and_where_per_drawer.Key);
      }
      
      // parent_ids gets one uint array per drawer from the parent map, which may be empty for a
      // drawer.
      foreach (KeyValuePair<string, Dictionary<uint, byte>> parent_id_per_drawer in match_parent_ids) {
        uint[]       parent_ids_per_drawer = new uint[parent_id_per_drawer.Value.Count];
        parent_id_per_drawer.Value.Keys.CopyTo(parent_ids_per_drawer, 0);

        parent_ids_list_per_drawer.Add(parent_ids_per_drawer);
      }

      ids = ids_list_per_drawer.ToArray();
      parent_ids = parent_ids_list_per_drawer.ToArray();
      cids = cids_list.ToArray();
      where = where_list.ToArray();
    }
  }

  public static class DatabaseNameValidator
  {
    /// <summary>
    /// Returns the name unchanged when it starts with fcs_ or fcsd_ (ordinal, case-sensitive),
    /// otherwise null. Names from data_database with an index above 0, such as fcsd2_x, do not
    /// pass.
    /// </summary>
    public static string ValidateDatabaseName(string proposedDatabaseName)
    {
      if (proposedDatabaseName == null)
      {
        return null;
      }

      if (proposedDatabaseName.StartsWith("fcs_", StringComparison.Ordinal))
      {
        return proposedDatabaseName;
      }

      if (proposedDatabaseName.StartsWith("fcsd_", StringComparison.Ordinal))
      {
        return proposedDatabaseName;
      }

      return null;
    }
  }
  
  internal sealed class DatabaseServerInfo
  {
    /// <summary>
    /// Default data and log folders differ only in the registry value suffix passed to
    /// ServerDefaultPath.
    /// </summary>
    public static string ServerDefaultDataPath(SqlConnection connection)
    {
      return ServerDefaultPath(connection, "Data");
    }

    public static string ServerDefaultLogPath(SqlConnection connection)
    {
      return ServerDefaultPath(connection, "Log");
    }

    private static string SQLPath(SqlConnection connection)
    {
      // SQLPath throws when the instance has no SQLPath registry value.
      string sqlPath = xp_instance_regread(connection, "HKEY_LOCAL_MACHINE", @"Software\Microsoft\MSSQLServer\Setup", "SQLPath") as string;
      if (sqlPath == null)
      {
        throw new InvalidOperationException(Resources.databaseserverinfo_error_server_installation);
      }
        
      return sqlPath;
    }
      
    private static string SQLDataRoot(SqlConnection connection)
    {
      string sqlDataRoot = xp_instance_regread(connection, "HKEY_LOCAL_MACHINE", @"Software\Microsoft\MSSQLServer\Setup", "SQLDataRoot") as string;

      return sqlDataRoot;
    }

    private static string ServerDefaultPath(SqlConnection connection, string name)
    {
      // Tries the instance's DefaultData or DefaultLog registry value first; a non-empty value is
      // returned as is.
      string serverDefaultPath = xp_instance_regread(connection, "HKEY_LOCAL_MACHINE", @"Software\Microsoft\MSSQLServer\MSSQLServer", "Default" + name) as string;
      if (serverDefaultPath != null && serverDefaultPath.Length > 0)
      {
        return serverDefaultPath;
      }

      // The next choice is the Data folder under SQLDataRoot, then the Data folder under SQLPath,
      // and last the folder of master's first file.
      serverDefaultPath = System.IO.Path.Combine(SQLDataRoot(connection), "Data");
      if (serverDefaultPath != null && serverDefaultPath.Length > 0)
      {
        return serverDefaultPath;
      }

      serverDefaultPath = System.IO.Path.Combine(SQLPath(connection), "Data");
      if (serverDefaultPath != null && serverDefaultPath.Length > 0)
      {
        return serverDefaultPath;
      }

      return GetMasterDatabaseFolderName(connection);
    }

    private static string GetMasterDatabaseFolderName(SqlConnection connection)
    {
      // Any failure is swallowed, and an empty string is returned when no folder could be read.
      try
      {
        using (AsyncSqlCommand selectCommand = new AsyncSqlCommand("select top 1 filename from master.dbo.sysfiles", connection))
        {
          string filename = selectCommand.ExecuteScalar() as string;
          if (filename != null)
          {
            return System.IO.Path.GetDirectoryName(filename.Trim());
          }
        }
      }
      catch
      {
      }

      return string.Empty;
    }

    private static object xp_instance_regread(SqlConnection connection, string root, string path, string name)
    {
      SqlCommand regreadCommand = connection.CreateCommand();
      regreadCommand.CommandType = CommandType.Text;
      // xp_instance_regread maps the given registry path to the current instance's own key before
      // reading.
      regreadCommand.CommandText = "execute master.dbo.xp_instance_regread @root, @path, @name";
      regreadCommand.Parameters.AddWithValue("@root", root);
      regreadCommand.Parameters.AddWithValue("@path", path);
      regreadCommand.Parameters.AddWithValue("@name", name);

      using (SqlDataReader reader = regreadCommand.ExecuteReader())
      {
        if (reader.Read())
        {
          // The row holds the value name and its data; column 1 is the data. Null is returned when
          // no row comes back.
          return reader.GetValue(1);
        }
      }

      return null;
    }
  }
  
  public class DBPath : IEquatable<DBPath>
  {
    /// <summary>
    /// Caches keyed by the raw path string, filled by extract_fields and cleared by reset.
    /// </summary>
    static Dictionary<string, string> s_instances_per_dbpath = new Dictionary<string, string>();
    static Dictionary<string, string> s_dbroots_per_dbpath = new Dictionary<string, string>();

    // VO detection
    static bool s_bCheckedInVO = false;
    /// <summary>
    /// Cached result of inVirtualOffice, valid once s_bCheckedInVO is set.
    /// </summary>
    static bool s_bInVO = false;

    private string m_instance;
    private string m_dbroot;
    private string m_firmid;

    public DBPath(string dbpath_string, string firmid_string)
    {
      int ret = 0;

      string instance;
      string dbroot;
      // Failure to read both fields from the settings file throws with the path in the message.
      ret = extract_fields(dbpath_string, out instance, out dbroot) ? 0 : 1;
      if (ret != 0) {
        throw new Exception(string.Format(Resources.dbdatalocation_error_invalid_database_path, dbpath_string));
      }

      // The root may hold only letters, digits and underscores; for example "my db" becomes
      // "my_db", differs, and throws. The later call to fix_database_name therefore returns it
      // unchanged.
      if (dbroot != fix_database_name(dbroot)) {
        throw new Exception(string.Format(Resources.dbdatalocation_error_invalid_characters, dbroot));
      }

      m_instance = instance;
      m_dbroot = fix_database_name(dbroot);
      m_firmid = firmid_string;
    }

    public override bool Equals(object obj)
    {
      if (obj == null || GetType() != obj.GetType()) {
        return false;
      }

      return Equals((DBPath)obj);
    }

    public bool Equals(DBPath other)
    {
      // Two paths are equal when root, firm id and instance all match; the folder string itself is
      // not compared.
      return m_dbroot == other.m_dbroot &&
             m_firmid == other.m_firmid &&
             m_instance == other.m_instance;
    }

    /// <summary>
    /// Compares as objects first, so two nulls are equal and a single null is not, before calling
    /// Equals.
    /// </summary>
    public static bool operator ==(DBPath l, DBPath r)
    {
      // If both are null, or both are same instance, return true.
      if (object.ReferenceEquals(l, r)) {
        return true;
      }

      // If one is null, but not both, return false.
      if (((object)l == null) || ((object)r == null)) {
        return false;
      }

      return l.Equals(r);
    }

    public static bool operator !=(DBPath l, DBPath r)
    {
      return !(r == l);
    }

    public override int GetHashCode()
    {
      // Equal objects build the same concatenated string, which keeps this consistent with Equals.
      return (m_instance + m_firmid + m_dbroot).GetHashCode();
    }

    public string instance()
    {
      return m_instance;
    }

    public string index_database()
    {
      return index_database(m_dbroot, m_firmid);
    }
    
    public static string index_database(string databaseRoot, string firmid)
    {
      // For example, root "main" and firm "42" give "fcs_#42#_main" in virtual office mode and
      // "fcs_main" otherwise.
      return "fcs_" + ((inVirtualOffice()) ? "#" + firmid + "#_" : "") + databaseRoot;
    }

    public string data_database(int ii)
    {
      return data_database(m_dbroot, m_firmid, ii);
    }
    
    public static string data_database(string databaseRoot, string firmid, int ii)
    {
      // Index 0 uses the fcsd_ prefix and other indexes put the number after fcsd; root "main"
      // gives "fcsd_main" for 0 and "fcsd3_main" for 3.
      if (ii == 0) {
        return "fcsd_" + ((inVirtualOffice()) ? "#" + firmid + "#_" : "") + databaseRoot;
      }

      return "fcsd" + ii.ToString() + "_" + ((inVirtualOffice()) ? "#" + firmid + "#_" : "") + databaseRoot;
    }

    // returns -1 if data_database is not a data_database string
    public static int data_database_index(string data_database)
    {
      // The pattern is unanchored and matches fcsd anywhere. "fcsd_main" captures "_" and yields
      // 0, "fcsd3_main" captures "3" and yields 3, and "fcs_main" does not match and yields -1.
      Match m = (new Regex(@"fcsd(_|[0-9]+)?")).Match(data_database);

      if (m.Success) {
        int ret_val = 0;

        string maybeNumber = m.Groups[1].ToString();

        if (maybeNumber != "_") {
          ret_val = Convert.ToInt32(maybeNumber);
        }

        return ret_val;
      }

      return -1;
    }
    
    public static string fix_database_name(string database_name)
    {
      // Every character that is not a letter or digit, by Unicode rules, becomes an underscore;
      // the length stays the same.
      StringBuilder m = new StringBuilder();

      for (int i = 0; i != database_name.Length; ++i) {
        if (char.IsLetterOrDigit(database_name[i])) {
          m.Append(database_name[i]);
        } else {
          m.Append('_');
        }
      }

      return m.ToString();
    }

    public static bool inVirtualOffice()
    {
      // The check runs once per process and its result is cached. A non-empty UTWForceVO
      // environment variable forces true; otherwise a terminal server session whose HKLM key has a
      // Magic value also counts.
      if (!s_bCheckedInVO) {
        s_bCheckedInVO = true;
        if (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("UTWForceVO"))) {
          s_bInVO = true;

          return s_bInVO;
        }

        if (System.Windows.Forms.SystemInformation.TerminalServerSession) {
          Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\TelveTro\TLR");
          if (regKey != null && regKey.GetValue("Magic", "NotFound").ToString() != "NotFound") {
            s_bInVO = true;

            return s_bInVO;
          }
        }
      }

      return s_bInVO;
    }

    public static void reset()
    {
      // Clearing the caches makes the next DBPath built for a path read its settings file again.
      s_instances_per_dbpath.Clear();
      s_dbroots_per_dbpath.Clear();
    }

    private static bool extract_fields(string dbpath_string, out string instance, out string dbroot)
    {
      // Both caches are filled together, so a key found in either is present in both.
      if (s_instances_per_dbpath.ContainsKey(dbpath_string)
           || s_dbroots_per_dbpath.ContainsKey(dbpath_string)) {
        instance = s_instances_per_dbpath[dbpath_string];
        dbroot = s_dbroots_per_dbpath[dbpath_string];
        return true;
      }

      instance = "";
      dbroot = "";

      try {
        // Reads zfcdb.dat from the given folder. Any read error returns false, leaves both fields
        // empty, and caches nothing.
        using (System.IO.StreamReader sr = new System.IO.StreamReader(dbpath_string + @"\zfcdb.dat")) {
          string line;
          while ((line = sr.ReadLine()) != null) {
            // Lines are "key: value", and the greedy key takes everything up to the last colon;
            // "dbname: main" gives key "dbname" and value "main". For a repeated key, the last
            // line wins.
            Match m = Regex.Match(line, @"^(.*):\s*(.*)$");
            if (m.Groups[1].ToString() == "dbmsServerInstance") {
              instance = m.Groups[2].ToString();
            } else if (m.Groups[1].ToString() == "dbname") {
              dbroot = m.Groups[2].ToString();
            }
          }
        }
      }
      catch (Exception) {
        return false;
      }

      // Only a complete pair is cached and counts as success; a file lacking either field returns
      // false.
      if (instance.Length != 0 && dbroot.Length != 0) {
        // discovered new instance/dbroot
        s_instances_per_dbpath.Add(dbpath_string, instance);
        s_dbroots_per_dbpath.Add(dbpath_string, dbroot);
      }

      return instance.Length != 0 && dbroot.Length != 0;
    }
  }
}
