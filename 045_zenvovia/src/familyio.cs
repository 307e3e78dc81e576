/*
 * Manages family groupings of clients in SQL Server, where each family is a guid string whose
 * members are stored as client_list keys. Member names are resolved to keys through
 * clientio.get_client_list_KEY. Inside a TransactionScope, one stored-procedure command is then
 * reused for every key. Add and remove return 1 when at least one key reported a change and pass
 * back membership read through family_members. rebuild and remove_all_families delete every
 * family.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Transactions;
using System.Data.SqlClient;
using cabioifc;


namespace zenvovia
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class familyio : SQLConnector, IFamilyIO
	{

		public void startIO(string firmID, string user_name, string dbpath_string)
		{
			base.startIO(firmID, user_name, dbpath_string);
		}

		public void endIO()
		{
			base.endIO();
		}

		public void close() { }
		public void open() { }

		public sbyte add_family_members(string family_guid, string[] members_to_add, out string[] all_members)
		{
			sbyte rc = 0;

			// get keys for members
			List<long> members_to_add_KEY_list = new List<long>(); ;
			foreach (string member in members_to_add)
			{
				try
				{
					members_to_add_KEY_list.Add(clientio.get_client_list_KEY(dbpath, member));
				}
				catch (Exception) { }
				// don't add members that don't exist in client_list
			}
			// When no name could be resolved, the transaction is skipped, rc stays 0 and
			// all_members comes back empty.
			if (members_to_add_KEY_list.Count > 0)
			{
				using (var scope = new TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
				{
					AsyncSqlCommand cmd = sqlproc("dp_Family_list_member_ins");
					add_in_param(cmd, "@family_id_KEY", family_guid);
					// Created once with a placeholder 0; only its Value changes on each pass of
					// the loop below.
					SqlParameter client_id_KEY = add_in_param(cmd, "@client_list_KEY", (UInt32)0);
					SqlParameter added = add_out_param<sbyte>(cmd, "@added");
					foreach (long client_member_KEY in members_to_add_KEY_list)
					{
						// Reset before each run so the flag read afterwards belongs to this key
						// and not to the previous one.
						added.Value = 0;
						client_id_KEY.Value = client_member_KEY;
						cmd.ExecuteNonQuery();
						// rc latches at 1 after the first key reported as added, and later results
						// are not examined. For keys {7,8} where only 8 is new, rc becomes 1 on
						// the second run.
						if (rc == 0)
						{
							if (fromDb<bool>(added.Value))
								rc = 1;
						}
					}
					scope.Complete();
				}
			}
			// When rc is 0 the caller gets an empty array rather than the family's current
			// members.
			if (rc != 0)
				family_members(family_guid, out all_members);
			else
				all_members = new List<string>().ToArray();
			return rc;
		}


		public sbyte remove_family_members(string family_guid, string[] members_to_remove, out string[] all_members)
		{
			sbyte rc = 0;

			// get keys for members
			List<long> members_to_remove_KEY_list = new List<long>(); ;
			foreach (string member in members_to_remove)
			{
				try
				{
					members_to_remove_KEY_list.Add(clientio.get_client_list_KEY(dbpath, member));
				}
				catch (Exception) { }
				// don't erase members that don't exist in client_list
			}
			if (members_to_remove_KEY_list.Count > 0)
			{
				using (var scope = new TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
				{
					AsyncSqlCommand cmd = sqlproc("dp_Family_list_member_del");
					add_in_param(cmd, "@family_id_KEY", family_guid);
					SqlParameter client_id_KEY = add_in_param(cmd, "@client_list_KEY", (UInt32)0);
					SqlParameter removed = add_out_param<sbyte>(cmd, "@removed");

					// Membership is read before the deletes, inside the same scope, so all_members
					// lists the family as it stood before this removal.
					family_members(family_guid, out all_members);
					foreach (long client_member_KEY in members_to_remove_KEY_list)
					{
						removed.Value = 0;
						client_id_KEY.Value = client_member_KEY;
						cmd.ExecuteNonQuery();
						if (rc == 0)
						{
							if (fromDb<bool>(removed.Value))
								rc = 1;
						}
					}
					scope.Complete();
				}
			}
			else
				all_members = new List<string>().ToArray();
			return rc;
		}


		public sbyte remove_family(string family_guid, out string[] all_members)
		{
			sbyte rc;
			// Members are read before the family is deleted so they can still be returned; rc is
			// taken from @removed after the scope is completed.
			using (var scope = new TransactionScope(TransactionScopeOption.Required, TransactionTimeSpan_))
			{
				AsyncSqlCommand cmd = sqlproc("dp_Family_list_del");
				add_in_param(cmd, "@family_id_KEY", family_guid);
				SqlParameter removed = add_out_param<sbyte>(cmd, "@removed");

				family_members(family_guid, out all_members);
				cmd.ExecuteNonQuery();
				scope.Complete();

				rc = fromDb<sbyte>(removed);
			}
			return rc;
		}


		/// <summary>
		/// Returns one client_id per row of the first result table, in row order.
		/// </summary>
		public void family_members(string family_guid, out string[] all_members)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Family_list_members_get");
			add_in_param(cmd, "@family_id_KEY", family_guid);
			DataSet ds = new DataSet();
			cmd.Fill(ds);
			DataTable rows = ds.Tables[0];

			List<string> individuals = new List<string>(rows.Rows.Count);

			foreach (DataRow row in rows.Rows)
				individuals.Add(fromDb<string>(row["client_id"]));

			all_members = individuals.ToArray();

		}

		/// <summary>
		/// Rebuilding only deletes all families; nothing is repopulated here.
		/// </summary>
		public void rebuild()
		{
			remove_all_families();
		}

		public sbyte is_present(string family_guid)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Family_list_is_present");
			add_in_param(cmd, "@family_id_KEY", family_guid);
			SqlParameter outParam = add_out_param<bool>(cmd, "@exists");

			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		/// <summary>
		/// Each name and value come from the same row, so attributeNames[i] names values[i].
		/// </summary>
		public void get_attributes(string family_guid, out string[] attributeNames, out object[] values)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Family_list_attributes_get");
			add_in_param(cmd, "@family_id_KEY", family_guid);
			DataSet ds = new DataSet();
			cmd.Fill(ds);
			DataTable rows = ds.Tables[0];

			List<string> names = new List<string>(rows.Rows.Count);
			List<object> vals = new List<object>(rows.Rows.Count);

			foreach (DataRow row in rows.Rows)
			{
				names.Add(fromDb<string>(row["name"]));
				vals.Add(fromDb<object>(row["value"]));
			}

			attributeNames = names.ToArray();
			values = vals.ToArray();
		}

		public void all_family_ids(out string[] familyIDs)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Family_list_all_ids_get");
			DataSet ds = new DataSet();
			cmd.Fill(ds);
			DataTable rows = ds.Tables[0];

			List<string> ids = new List<string>(rows.Rows.Count);

			foreach (DataRow row in rows.Rows)
				ids.Add(fromDb<string>(row["family_id_KEY"]));

			familyIDs = ids.ToArray();
		}

		public void remove_all_families()
		{
			AsyncSqlCommand cmd = sqlproc("dp_Family_list_all_del");
			cmd.ExecuteNonQuery();
		}
	}
}
