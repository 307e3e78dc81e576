/*
 * Keeps a list of document names in SQL Server through stored procedures. Single-name add, remove,
 * rename and presence calls each return the procedure's bool output as an sbyte. all_names reads
 * the whole list, and set_all_names replaces it in one batch inside a transaction scope.
 * SQLConnector supplies the connection, entered through startIO.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Transactions;
using cabioifc;

namespace zenvovia
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class docnamesio : SQLConnector, IDocNamesIO
	{

		public void startIO(string firmID, string user_name, string dbpath_string)
		{
			base.startIO(firmID, user_name, dbpath_string);
		}

		public void endIO()
		{
			base.endIO();
		}

		/// <summary>
		/// Always returns 1 and does no work.
		/// </summary>
		public sbyte open() { return 1; }
		public void close() { }

		public sbyte add_name(string name)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Document_name_list_ins");
			add_in_param(cmd, "@name", name);
			SqlParameter outParam = add_out_param<bool>(cmd, "@added");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		public sbyte remove_name(string name)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Document_name_list_del");
			add_in_param(cmd, "@name", name);
			SqlParameter outParam = add_out_param<bool>(cmd, "@removed");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		public sbyte rename_name(string old_name, string new_name)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Document_name_list_upd");
			add_in_param(cmd, "@old_name", old_name);
			add_in_param(cmd, "@new_name", new_name);
			SqlParameter outParam = add_out_param<bool>(cmd, "@renamed");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		public void all_names(out string[] names)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Document_name_list_all_names_get");
			DataSet ds = new DataSet();
			cmd.Fill(ds);
			DataTable rows = ds.Tables[0];

			List<string> nms = new List<string>(rows.Rows.Count);

			foreach (DataRow row in rows.Rows)
				nms.Add(fromDb<string>(row["name"]));

			names = nms.ToArray();
		}

		public sbyte is_present(string name)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Document_name_list_is_present");
			add_in_param(cmd, "@name", name);
			SqlParameter outParam = add_out_param<bool>(cmd, "@exists");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		public void set_all_names(string[] names)
		{
			using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
			{
				AsyncSqlCommand cmd = sqlcmd("exec dp_Document_name_list_all_names_del;");
				int count = 0;
				foreach (var name in names)
				{
					string name_param = "@name_" + count.ToString();
					string out_param = "@added_" + count.ToString();
					cmd.CommandText += "exec dp_Document_name_list_ins " + name_param + "," + out_param + ";";
					add_in_param(cmd, name_param, name);
					add_out_param<bool>(cmd, out_param);
					++count;
				}
				// Complete is reached only if the batch runs without throwing; an exception leaves
				// the scope disposed without completion.
				cmd.ExecuteNonQuery();
				ts.Complete();
			}
		}
	}
}
