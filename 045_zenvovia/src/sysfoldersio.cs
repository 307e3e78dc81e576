/*
 * Reads and maintains folder and subfolder records through stored procedures on the SQLConnector
 * connection: folder ids and names, each folder's template, subfolder owners, and a store-wide
 * signature. Most methods bind parameters, execute, and read output parameters through fromDb. The
 * listing methods instead Fill a DataSet and copy the first table's rows into parallel arrays,
 * then return the @signature output. The is_* predicates run no queries of their own and interpret
 * the results of folder_name, folder_id or get_subfolder_owner_data. Client id strings are turned
 * into client keys through clientio.get_client_list_KEY with the inherited dbpath. Bulk insertion
 * writes the folders into XML documents and sends them inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using cabioifc;

namespace zenvovia
{
    /// <summary>
    /// Summary description for sysfoldersio.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class sysfoldersio : SQLConnector, ISysFoldersIO
    {
        /// <summary>
        /// Forwards all three arguments unchanged to SQLConnector.startIO.
        /// </summary>
        public void startIO(string firmID, string user_name, string dbpath_string)
        {
            base.startIO(firmID, user_name, dbpath_string);
        }
        public void endIO()
        {
            base.endIO();
        }
        /// <summary>
        /// open and close do nothing.
        /// </summary>
        public void open()
        {

        }
        public void close()
        {

        }
        public uint signature(uint lastSignatureValue, sbyte sync)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_attributes_signature_get");
            SqlParameter signature_param = add_out_param<uint>(cmd, "@signature");
            cmd.ExecuteNonQuery();

            return fromDb<uint>(signature_param);
        }
        /// <summary>
        /// Takes no inputs. It fills the next folder id and the signature from the procedure's two
        /// outputs.
        /// </summary>
        public void next_id(out uint fid, out uint signature)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_attributes_next_id_get");
            SqlParameter folder_id_param = add_out_param<uint>(cmd, "@next_id");
            SqlParameter signature_param = add_out_param<uint>(cmd, "@signature");
            cmd.ExecuteNonQuery();

            fid = fromDb<uint>(folder_id_param);
            signature = fromDb<uint>(signature_param);
        }
        /// <summary>
        /// fid is InputOutput, so the procedure's id replaces the caller's. bAdded and bRenamed are
        /// its bit outputs converted to sbyte.
        /// </summary>
        public void add_rename_folder(ref uint fid, string fname, string tmplName,
                                                    out sbyte bAdded, out sbyte bRenamed)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_ins_upd");
            SqlParameter folder_id_param = add_in_param<uint>(cmd, "@folder_id", fid);
            folder_id_param.Direction = ParameterDirection.InputOutput;
            add_in_param<String>(cmd, "@name", fname);
            add_in_param<String>(cmd, "@template_name", tmplName);
            SqlParameter added_param = add_out_param<bool>(cmd, "@added");
            SqlParameter renamed_param = add_out_param<bool>(cmd, "@renamed");
            cmd.ExecuteNonQuery();

            fid = fromDb<uint>(folder_id_param);
            bAdded = fromDb<sbyte>(added_param);
            bRenamed = fromDb<sbyte>(renamed_param);
        }
        public sbyte remove_folder(uint fid, out string fname)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_del");
            SqlParameter folder_id_param = add_in_param<uint>(cmd, "@folder_id", fid);
            SqlParameter name_param = add_out_param<String>(cmd, "@folder_name");
            SqlParameter removed_param = add_out_param<bool>(cmd, "@removed");
            cmd.ExecuteNonQuery();

            fname = fromDb<String>(name_param);
            return fromDb<sbyte>(removed_param);
        }
        public uint all_folder_ids(out uint[] ids, string tmplName)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_all_folder_ids_get");
            // A null or empty template name leaves @template_name off the command entirely, rather
            // than sending an empty string.
            if (tmplName != null && tmplName != "")
                add_in_param<String>(cmd, "@template_name", tmplName);
            SqlParameter sig_param = add_out_param<uint>(cmd, "@signature");
            System.Data.DataSet ds = new System.Data.DataSet();
            // Fill consumes and closes the reader, so SqlClient has populated the @signature
            // output by the time the return reads it.
            cmd.Fill(ds);

            System.Data.DataTable dt = ds.Tables[0];
            List<uint> fids = new List<uint>(dt.Rows.Count);   // x of len arr
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                fids.Add(fromDb<uint>(dr["folder_id"]));
            }
            ids = fids.ToArray();

            return fromDb<uint>(sig_param);
        }
        public uint all_folders(out uint[] ids, out string[] names, out uint[] tmpl_ids,
                                                   out uint[] tmpl_signatures, out string[] tmpl_names)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_all_folders_get");
            SqlParameter sig_param = add_out_param<uint>(cmd, "@signature");
            System.Data.DataSet ds = new System.Data.DataSet();
            cmd.Fill(ds);

            System.Data.DataTable dt = ds.Tables[0];
            List<uint> fids = new List<uint>(dt.Rows.Count);   // x of len arr
            List<String> fnames = new List<String>(dt.Rows.Count);
            List<uint> tmpl_fids = new List<uint>(dt.Rows.Count);   // x of len arr
            List<uint> tmpl_fsigs = new List<uint>(dt.Rows.Count);   // x of len arr
            List<String> tmpl_fnames = new List<String>(dt.Rows.Count);

            // Read once before the loop so that every row gets the same value. The return reads
            // the parameter again and yields the same number.
            uint sig = fromDb<uint>(sig_param);

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                fids.Add(fromDb<uint>(dr["folder_id"]));
                fnames.Add(fromDb<String>(dr["name"]));
                tmpl_fids.Add(fromDb<uint>(dr["template_folder_id"]));
                tmpl_fsigs.Add(sig);
                tmpl_fnames.Add(fromDb<String>(dr["template_folder_name"]));
            }
            ids = fids.ToArray();
            names = fnames.ToArray();
            tmpl_ids = tmpl_fids.ToArray();
            tmpl_signatures = tmpl_fsigs.ToArray();
            tmpl_names = tmpl_fnames.ToArray();

            return fromDb<uint>(sig_param);
        }
        /// <summary>
        /// A folder id counts as present when folder_name yields a name other than the empty
        /// string.
        /// </summary>
        public sbyte is_folder_id_present(uint fid)
        {
            String name;
            folder_name(fid, out name);
            return (name != "") ? (sbyte)1 : (sbyte)0;
        }


        /// <summary>
        /// A folder name counts as present when folder_id yields a nonzero id.
        /// </summary>
        public sbyte is_folder_name_present(string fname)
        {
            uint fid = folder_id(fname);
            return (fid != 0) ? (sbyte)1 : (sbyte)0;
        }


        public uint folder_id(string fname)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_id_get");
            add_in_param<String>(cmd, "@name", fname);
            SqlParameter fid_param = add_out_param<uint>(cmd, "@folder_id");
            cmd.ExecuteNonQuery();

            return fromDb<uint>(fid_param);
        }
        public void folder_name(uint fid, out string name)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_name_get");
            add_in_param<uint>(cmd, "@folder_id", fid);
            SqlParameter name_param = add_out_param<String>(cmd, "@name");
            cmd.ExecuteNonQuery();

            name = fromDb<String>(name_param);
        }
        /// <summary>
        /// Returns the id, signature and name of the template assigned to folder fid, all from
        /// output parameters.
        /// </summary>
        public void folder_template(uint fid, out uint tmpl_id, out uint tmpl_signature, out string tmpl_name)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_template_get");
            add_in_param<uint>(cmd, "@folder_id", fid);
            SqlParameter tid_param = add_out_param<uint>(cmd, "@template_folder_id");
            SqlParameter tsig_param = add_out_param<uint>(cmd, "@template_folder_signature");
            SqlParameter tname_param = add_out_param<String>(cmd, "@template_name");
            cmd.ExecuteNonQuery();

            tmpl_id = fromDb<uint>(tid_param);
            tmpl_signature = fromDb<uint>(tsig_param);
            tmpl_name = fromDb<String>(tname_param);
        }

        /// <summary>
        /// Both lock hooks are empty here.
        /// </summary>
        public void io_optimization_create_lock()
        {
        }

        public void io_optimization_destroy_lock()
        {
        }
        //////////////////////////////////////////////////
        // Subfolder Methods
        ////////////////////////////////////////////////// 
        public void get_subfolder_owner_data(uint fid, out uint ownerfid, out string clientid)
        {
            // Yields the subfolder's owner folder id and owner client id. The predicates below
            // read an owner id of 0 as "not a subfolder" and an empty client id as a system
            // subfolder.
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_subfolder_owner_data");
            add_in_param<uint>(cmd, "@folder_id", fid);
            SqlParameter ownerfid_param = add_out_param<uint>(cmd, "@owner_folder_id");
            SqlParameter clientid_param = add_out_param<String>(cmd, "@owner_client_id");
            cmd.ExecuteNonQuery();

            ownerfid = fromDb<uint>(ownerfid_param);
            clientid = fromDb<String>(clientid_param);
        }
        /// <summary>
        /// Before the call, the owner's client id string is converted to a client key with
        /// clientio.get_client_list_KEY and dbpath. fid is InputOutput, so the procedure's
        /// subfolder id replaces the caller's. The added and renamed flags come back as sbyte.
        /// </summary>
        public void add_rename_subfolder(ref uint fid, string fname, string ownertmplname, uint ownerfid, string ownercltid, 
                                                    out sbyte bAdded, out sbyte bRenamed)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_subfolder_ins_upd");
            SqlParameter subfolder_id_param = add_in_param<uint>(cmd, "@subfolder_id", fid);
            subfolder_id_param.Direction = ParameterDirection.InputOutput;
            add_in_param<String>(cmd, "@subfoldername", fname);
            add_in_param<String>(cmd, "@template_name", ownertmplname);
            add_in_param<uint>(cmd, "@owner_folderid", ownerfid);
            add_in_param<Int64>(cmd, "@owner_clientkey", clientio.get_client_list_KEY(dbpath, ownercltid));
            SqlParameter added_param = add_out_param<bool>(cmd, "@added");
            SqlParameter renamed_param = add_out_param<bool>(cmd, "@renamed");
            cmd.ExecuteNonQuery();

            fid = fromDb<uint>(subfolder_id_param);
            bAdded = fromDb<sbyte>(added_param);
            bRenamed = fromDb<sbyte>(renamed_param);
        }
        /// <summary>
        /// Returns 1 only when the folder has a nonzero owner folder id.
        /// </summary>
        public sbyte is_subfolder(uint fid)
        {
            uint ownerid = 0;
            string cltid;
            get_subfolder_owner_data(fid, out ownerid, out cltid);
            return (ownerid != 0) ? (sbyte)1 : (sbyte)0;
        }
        /// <summary>
        /// Needs a nonzero owner and a client id equal to cltID. C# string == compares ordinally,
        /// so "ab" and "AB" do not match.
        /// </summary>
        public sbyte is_subfolder_in_client(uint fid, string cltID)
        {
            uint ownerid = 0;
            string cltid;
            get_subfolder_owner_data(fid, out ownerid, out cltid);
            return ((ownerid != 0) && (cltid == cltID)) ? (sbyte)1 : (sbyte)0;
        }
        /// <summary>
        /// Here the owner id is compared with ownerfid exactly instead of being tested for nonzero,
        /// and the client id must equal cltID.
        /// </summary>
        public sbyte is_subfolder_in_clientfolder(uint fid, uint ownerfid, string cltID)
        {
            uint ownerid = 0;
            string cltid;
            get_subfolder_owner_data(fid, out ownerid, out cltid);
            return ((ownerid == ownerfid) && (cltid == cltID)) ? (sbyte)1 : (sbyte)0;
        }
        /// <summary>
        /// A system subfolder has an owner folder but an empty client id, so for example owner 7
        /// with client "" returns 1.
        /// </summary>
        public sbyte is_sys_subfolder(uint fid)
        {
            uint ownerid = 0;
            string cltid;
            get_subfolder_owner_data(fid, out ownerid, out cltid);
            return ((ownerid != 0) && (cltid == "")) ? (sbyte)1 : (sbyte)0;
        }
        /// <summary>
        /// Runs the owner query inline, then looks up the owner folder's template. The tmpl_id and
        /// tmpl_signature outputs therefore describe the owner's template, not fid's own. The
        /// owner's template name is fetched and then dropped. The result is 1 when the owner id is
        /// nonzero.
        /// </summary>
        public sbyte subfolder_ownerdata(uint fid, out uint owner_fid, out uint tmpl_id,
                                                    out uint tmpl_signature, out string owner_clt)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_subfolder_owner_data");
            add_in_param<uint>(cmd, "@folder_id", fid);
            SqlParameter ownerfid_param = add_out_param<uint>(cmd, "@owner_folder_id");
            SqlParameter clientid_param = add_out_param<String>(cmd, "@owner_client_id");
            cmd.ExecuteNonQuery();

            owner_fid = fromDb<uint>(ownerfid_param);
            owner_clt = fromDb<String>(clientid_param);

            string ownertmplname;
            // folder_template runs even when owner_fid is 0.
            folder_template(owner_fid, out tmpl_id, out tmpl_signature, out ownertmplname);
            return fromDb<sbyte>((owner_fid != 0) ? true : false);
        }
        public uint all_folder_and_subfolder_ids(out uint[] ids, string tmpl_name, uint owner_fid, string owner_cltid, sbyte subfolders_only)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_all_folder_and_subfolder_ids_get");
            add_in_param<sbyte>(cmd, "@subfolders_only", subfolders_only);
            if (tmpl_name != null && tmpl_name != "")
                add_in_param<String>(cmd, "@template_name", tmpl_name);
            if (owner_fid != 0)
                add_in_param<uint>(cmd, "@ownerfolder_id", owner_fid);
            if (owner_cltid != null && owner_cltid != "")
                add_in_param<Int64>(cmd, "@client_key", clientio.get_client_list_KEY(dbpath, owner_cltid));
            SqlParameter sig_param = add_out_param<uint>(cmd, "@signature");
            System.Data.DataSet ds = new System.Data.DataSet();
            cmd.Fill(ds);

            System.Data.DataTable dt = ds.Tables[0];
            List<uint> fids = new List<uint>(dt.Rows.Count);   // x of len arr
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                fids.Add(fromDb<uint>(dr["folder_id"]));
            }
            ids = fids.ToArray();

            return fromDb<uint>(sig_param);
        }
        public uint all_folders_and_subfolders(out uint[] ids, out string[] names, out uint[] tmpl_ids,
                                                                  out uint[] tmpl_signatures, out string[] tmpl_names,
                                                                  out uint[] owner_fids, out string[] owner_cids, sbyte subfoldersonly)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_all_folders_and_subfolders_get");
            // Only the value 1 becomes true. Any other sbyte, including -1, is sent as false.
            add_in_param<bool>(cmd, "@subfolders_only", (subfoldersonly == 1) ? true : false);
            SqlParameter sig_param = add_out_param<uint>(cmd, "@signature");
            System.Data.DataSet ds = new System.Data.DataSet();
            cmd.Fill(ds);

            System.Data.DataTable dt = ds.Tables[0];
            List<uint> fids = new List<uint>(dt.Rows.Count);   // x of len arr
            List<String> fnames = new List<String>(dt.Rows.Count);
            List<uint> tmpl_fids = new List<uint>(dt.Rows.Count);   // x of len arr
            List<uint> tmpl_fsigs = new List<uint>(dt.Rows.Count);   // x of len arr
            List<String> tmpl_fnames = new List<String>(dt.Rows.Count);
            List<uint> owner_ids = new List<uint>(dt.Rows.Count);   // x of len arr
            List<String> owner_cid_list = new List<String>(dt.Rows.Count);

            // As in all_folders, this single @signature value is repeated into every entry of
            // tmpl_signatures.
            uint sig = fromDb<uint>(sig_param);

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                fids.Add(fromDb<uint>(dr["folder_id"]));
                fnames.Add(fromDb<String>(dr["name"]));
                tmpl_fids.Add(fromDb<uint>(dr["template_folder_id"]));
                tmpl_fsigs.Add(sig);
                tmpl_fnames.Add(fromDb<String>(dr["template_folder_name"]));
                owner_ids.Add(fromDb<uint>(dr["owner_folder_id"]));
                owner_cid_list.Add(fromDb<String>(dr["owner_client_id"]));
            }
            ids = fids.ToArray();
            names = fnames.ToArray();
            tmpl_ids = tmpl_fids.ToArray();
            tmpl_signatures = tmpl_fsigs.ToArray();
            tmpl_names = tmpl_fnames.ToArray();
            owner_fids = owner_ids.ToArray();
            owner_cids = owner_cid_list.ToArray();

            return fromDb<uint>(sig_param);
        }


        /// <summary>
        /// The five arrays are parallel and indexed by position in fids, so each must be at least
        /// fids.Length long. An entry with a null or empty template name or folder name is skipped.
        /// For every entry that is kept, ownerNames and cids must be non-null, because their Length
        /// is read.
        /// </summary>
        public void add_folders_and_subfolders(uint[] fids, string[] fnames, string[] tmplNames,
                                                                        string[] ownerNames, string[] cids)
        {

            // These flags record whether each document received at least one folder, so that a
            // document with no folders is never sent.
            Boolean bAddStd = false, bAddSub = false;

            StringWriter sw_folders = new StringWriter();
            XmlTextWriter w_folders = new XmlTextWriter(sw_folders);

            StringWriter sw_subfolders = new StringWriter();
            XmlTextWriter w_subfolders = new XmlTextWriter(sw_subfolders);

            // Both documents use the same "folders" root and the same shape. They differ only in
            // the parameter they are sent under.
            w_folders.WriteStartElement("folders");
            w_subfolders.WriteStartElement("folders");

            for (int k = 0; k != fids.Length; k++)
            {
                if ((tmplNames[k] != null) && (tmplNames[k].Length > 0) && (fnames[k] != null) && (fnames[k].Length > 0))
                {
                    XmlTextWriter w;
                    // An entry becomes a subfolder only when both the owner name and the client id
                    // are non-empty. An owner name with an empty client id goes to the standard
                    // document, and its oname and cid elements are not written.
                    if ((ownerNames[k].Length != 0) && (cids[k].Length != 0))
                    {
                        w = w_subfolders;
                        bAddSub = true;
                    }
                    else
                    {
                        w = w_folders;
                        bAddStd = true;
                    }
                    w.WriteStartElement("folder");

                    w.WriteStartElement("id");
                    // Written as long, which can hold every uint value, including ids above
                    // int.MaxValue.
                    w.WriteValue((long)fids[k]);
                    w.WriteEndElement();

                    w.WriteStartElement("fname");
                    w.WriteValue(fnames[k]);
                    w.WriteEndElement();

                    w.WriteStartElement("tname");
                    w.WriteValue(tmplNames[k]);
                    w.WriteEndElement();

                    if ((ownerNames[k].Length != 0) && (cids[k].Length != 0))
                    {
                        w.WriteStartElement("oname");
                        w.WriteValue(ownerNames[k]);
                        w.WriteEndElement();

                        w.WriteStartElement("cid");
                        w.WriteValue(cids[k]);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
            }

            // The roots are closed before the text is taken. StringWriter keeps its text after
            // Close, so ToString further down still returns both documents.
            w_folders.WriteEndElement();
            w_subfolders.WriteEndElement();
            sw_folders.Close();
            sw_subfolders.Close();

            if (bAddStd || bAddSub)
            {
                // Both batch inserts share one transaction: they commit together on Complete, or
                // roll back together if either one throws.
                using (System.Transactions.TransactionScope addfolders = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Required, SQLConnector.TransactionTimeSpan_))
                {
                    AsyncSqlCommand cmd = this.sqlcmd("");
                    // The same procedure runs once per non-empty document, standard folders first.
                    // Each run gets its own parameter name so that the two values do not collide.
                    if (bAddStd)
                    {
                        cmd.CommandText += "exec dp_Folder_list_batch_ins @folders;";
                        add_in_param<String>(cmd, "@folders", sw_folders.ToString());
                    }
                    if (bAddSub)
                    {
                        cmd.CommandText += "exec dp_Folder_list_batch_ins @subfolders;";
                        add_in_param<String>(cmd, "@subfolders", sw_subfolders.ToString());
                    }
                    cmd.ExecuteNonQuery();

                    addfolders.Complete();
                } // using transactions...        
            }

        }




        /// <summary>
        /// Reads the "next_folder_id" attribute as an untyped value and yields 0 when it is NULL.
        /// The signature is fetched in a second round trip through signature.
        /// </summary>
        public void last_id(out uint fid, out uint _signature)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_attributes_get");
            add_in_param<String>(cmd, "@name", "next_folder_id");
            SqlParameter folder_id_param = add_out_param<object>(cmd, "@value");
            cmd.ExecuteNonQuery();

            if (!(folder_id_param.Value is DBNull))
                fid = fromDb<uint>(folder_id_param);
            else
                fid = 0;
            _signature = signature(0, 0);
        }
        public void remove_all_folders_and_templates(uint last_id, uint signature)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_all_del_2");
            add_in_param<uint>(cmd, "@next_id", last_id);
            add_in_param<uint>(cmd, "@signature", signature);
            cmd.ExecuteNonQuery();
        }

    };
}
