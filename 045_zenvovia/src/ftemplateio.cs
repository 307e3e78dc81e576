/*
 * Creates, renames, removes, lists and looks up folder templates, and reads and writes named
 * folder attributes, each through a stored procedure on the connection owned by the SQLConnector
 * base. Each method builds a command with sqlproc or sqlcmd, binds input and output parameters,
 * executes it, and converts the output parameters or result rows back through fromDb. Templates
 * are addressed by name, and the database supplies their ids and signatures. startIO and endIO
 * only forward to the base class. The open, close and lock methods do no work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Transactions;
using cabioifc;

namespace zenvovia
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public partial class ftemplateio : SQLConnector, IFTemplateIO
    {
        /// <summary>
        /// Passes the firm id, user name and database path unchanged to SQLConnector.startIO.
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
        /// These return constants, so a caller that checks open or is_open always gets 1.
        /// </summary>
        public sbyte open() { return 1; }
        public void close() { }
        public sbyte is_open() { return 1; }
        /// <summary>
        /// A template counts as present when template_id yields a nonzero id, and its signature is
        /// ignored. For example, a name that resolves to id 0 returns 0.
        /// </summary>
        public sbyte is_present(string tmpl_name)
        {
            uint tid, signature;
            template_id(tmpl_name, out tid, out signature);
            return ((tid != 0) ? (sbyte)1 : (sbyte)0);
        }

        public sbyte add_template(ref uint tid, ref uint signature, string tname)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_template_ins");
            SqlParameter folder_id = add_in_param<uint>(cmd, "@folder_id", tid);
            // InputOutput makes the procedure's value come back in this parameter. With Input
            // alone, tid would only ever read back the caller's own value.
            folder_id.Direction = ParameterDirection.InputOutput;
            SqlParameter signature_param = add_out_param<uint>(cmd, "@signature");
            add_in_param<string>(cmd, "@name", tname);
            SqlParameter added = add_out_param<bool>(cmd, "@added");
            // SqlClient fills output parameters only once execution has finished, so every fromDb
            // read of them has to come after this call.
            cmd.ExecuteNonQuery();

            tid = fromDb<uint>(folder_id);
            signature = fromDb<uint>(signature_param);
            return fromDb<sbyte>(added);
        }

        public sbyte remove_template(string tname)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_template_del");
            add_in_param<string>(cmd, "@name", tname);
            SqlParameter removed = add_out_param<bool>(cmd, "@removed");
            cmd.ExecuteNonQuery();

            return fromDb<sbyte>(removed);
        }

        /// <summary>
        /// The template is looked up by its old name. new_id and signature are overwritten from the
        /// procedure's outputs, not read as inputs.
        /// </summary>
        public sbyte rename_template(string tname_old, string tname_new, ref uint new_id, ref uint signature)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_template_upd");
            add_in_param<string>(cmd, "@old_name", tname_old);
            add_in_param<string>(cmd, "@new_name", tname_new);
            SqlParameter folder_id = add_out_param<uint>(cmd, "@folder_id");
            SqlParameter signature_param = add_out_param<uint>(cmd, "@signature");
            SqlParameter renamed = add_out_param<bool>(cmd, "@renamed");
            cmd.ExecuteNonQuery();

            new_id = fromDb<uint>(folder_id);
            signature = fromDb<uint>(signature_param);
            return fromDb<sbyte>(renamed);
        }

        /// <summary>
        /// The two bounds are stored as two separate named attributes, the minimum first.
        /// </summary>
        public sbyte set_template_year_range(int min_yr, int max_yr)
        {
            sbyte rval = set_attribute_if_changed("Min_RecurringFolderYear", min_yr) ? (sbyte)1 : (sbyte)0;
            set_attribute_if_changed("Max_RecurringFolderYear", max_yr);
            return rval;
        }

        /// <summary>
        /// Delegates to set_attribute_if_changed and discards the boolean it returns.
        /// </summary>
        public void set_attribute(string name, object value)
        {
            set_attribute_if_changed(name, value);
        }

        /// <summary>
        /// value is ref and is assigned only when the database returns a non-NULL value, so the
        /// caller's value survives an unset attribute. For example, passing in 5 for a missing name
        /// leaves 5.
        /// </summary>
        public void get_attribute(string name, ref object value)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_attributes_get");
            add_in_param<String>(cmd, "@name", name);
            SqlParameter value_param = add_out_param<object>(cmd, "@value");
            cmd.ExecuteNonQuery();

            if (!(value_param.Value is DBNull))
                value = fromDb<object>(value_param);
        }

        public void template_id(string name, out uint tid, out uint signature)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_id_get");
            add_in_param<String>(cmd, "@name", name);
            SqlParameter folder_id_param = add_out_param<uint>(cmd, "@folder_id");
            SqlParameter signature_param = add_out_param<uint>(cmd, "@signature");
            // The flag is passed as the int 1. The folder lookup in sysfoldersio leaves it out.
            add_in_param<int>(cmd, "@is_template", 1);
            cmd.ExecuteNonQuery();

            tid = fromDb<uint>(folder_id_param);
            signature = fromDb<uint>(signature_param);
        }

        /// <summary>
        /// Reads the first result table and copies each row into three parallel arrays, so index i
        /// in every array describes the same template, in row order. An empty table yields three
        /// empty arrays.
        /// </summary>
        public void all_templates(out uint[] _tids, out uint[] _tsignatures, out string[] _tnames)
        {
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_list_all_templates_get");
            System.Data.DataSet ds = new System.Data.DataSet();
            cmd.Fill(ds);

            System.Data.DataTable dt = ds.Tables[0];
            List<uint> tids = new List<uint>(dt.Rows.Count);   // x of len arr
            List<uint> tsignatures = new List<uint>(dt.Rows.Count);   // x of len arr
            List<String> templatenames = new List<String>(dt.Rows.Count);

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                tids.Add(fromDb<uint>(dr["folder_id"]));
                tsignatures.Add(fromDb<uint>(dr["signature"]));
                templatenames.Add(fromDb<String>(dr["name"]));
            }

            _tids = tids.ToArray();
            _tsignatures = tsignatures.ToArray();
            _tnames = templatenames.ToArray();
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
        /// <summary>
        /// Every name becomes one exec of dp_Folder_list_template_ins in a single batched command.
        /// _tids is read at the same index as _tnames, so it must be at least as long.
        /// </summary>
        public void set_all_templates(uint[] _tids, uint[] _tsignatures, string[] _tnames)
        {
            // Required joins an ambient transaction or starts a new one, with the timeout taken
            // from SQLConnector.TransactionTimeSpan_. If anything throws before Complete, the
            // inserts are rolled back when the scope is disposed.
            using (System.Transactions.TransactionScope addfolders = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Required, SQLConnector.TransactionTimeSpan_))
            {
                // The text starts empty and grows by one exec statement per template.
                AsyncSqlCommand cmd = this.sqlcmd("");

                int index = 0;
                foreach (String tname in _tnames)
                {
                    // The index suffix keeps each exec's parameters distinct. Two names give the
                    // statements @folder_id_0,@signature_0,@name_0,@added_0 followed by the same
                    // four names ending in _1.
                    String folder_id_param = "@folder_id_" + index.ToString();
                    String signature_param = "@signature_" + index.ToString();
                    String name_param = "@name_" + index.ToString();
                    String added_param = "@added_" + index.ToString();

                    cmd.CommandText += "exec dp_Folder_list_template_ins " + folder_id_param + "," + signature_param + ","
                                                                           + name_param + "," + added_param + ";";

                    SqlParameter folder_id = add_in_param<uint>(cmd, folder_id_param, _tids[index]);
                    folder_id.Direction = ParameterDirection.InputOutput;
                    SqlParameter signature_param_i = add_out_param<uint>(cmd, signature_param);
                    add_in_param<string>(cmd, name_param, tname);
                    SqlParameter added = add_out_param<bool>(cmd, added_param);

                    index++;
                }


                // All inserts go to the server in one round trip.
                cmd.ExecuteNonQuery();

                // Marks the scope so that disposing it commits every insert in the batch.
                addfolders.Complete();
            }
        }
    }
}
