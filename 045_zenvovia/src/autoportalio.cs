/*
 * Stores the auto-portal lists in SQL Server through stored procedures. The lists hold folders
 * keyed by id and signature, applications with or without a processing period, and key types with
 * an enabled flag. Connection handling comes from SQLConnector, entered through startIO and left
 * through endIO. Single-row calls bind input parameters, run one procedure and return its bool
 * output converted to sbyte. The all_ methods read the first result table into parallel arrays.
 * The insert_ batch methods serialize their arrays to XML and send them in one procedure call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using System.Data.SqlClient;
using cabioifc;


namespace zenvovia
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class autoportalio: SQLConnector, IAutoPortalIO
	{
		/// <summary>
		/// Attribute name that when_modified looks up through the folder attribute procedure.
		/// </summary>
		static string attrib_when_changed = "autoportal::when_changed";

		public void startIO(string firmID, string user_name, string dbpath_string)
		{
			base.startIO(firmID, user_name, dbpath_string);
		}

		public void endIO()
		{
			base.endIO();
		}

		/// <summary>
		/// open and close have no body, so calling them through the interface has no effect.
		/// </summary>
		public void open() { }
		public void close() { }

		public sbyte insert_folder(UInt32 fid, UInt32 signature)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_folder_list_ins");
			add_in_param(cmd, "@folder_id", fid);
			add_in_param(cmd, "@signature", signature);
			SqlParameter outParam = add_out_param<bool>(cmd, "@inserted");
			// The output parameter is read only after ExecuteNonQuery, because SQL output values
			// are available once the command has run.
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}
		/// <summary>
		/// Writes a name together with a period; insert_app_name writes a name alone through a
		/// separate procedure and list.
		/// </summary>
		public sbyte insert_app(string app_name, DateTime period)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_list_ins");
			add_in_param(cmd, "@application_name", app_name);
			add_in_param(cmd, "@processing_period", period);
			SqlParameter outParam = add_out_param<bool>(cmd, "@inserted");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}
		public sbyte insert_app_name(string app_name)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_name_list_ins");
			add_in_param(cmd, "@application_name", app_name);
			SqlParameter outParam = add_out_param<bool>(cmd, "@inserted");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		/// <summary>
		/// Deletion matches on both the name and the period, so the same name stored with another
		/// period is left in place.
		/// </summary>
		public sbyte erase_app(string app_name, DateTime period)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_list_del");
			add_in_param(cmd, "@application_name", app_name);
			add_in_param(cmd, "@processing_period", period);
			SqlParameter outParam = add_out_param<bool>(cmd, "@erased");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}
		public sbyte erase_app_name(string app_name)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_name_list_del");
			add_in_param(cmd, "@application_name", app_name);
			SqlParameter outParam = add_out_param<bool>(cmd, "@erased");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		public sbyte erase_folder(UInt32 fid, UInt32 signature)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_folder_list_del");
			add_in_param(cmd, "@folder_id", fid);
			add_in_param(cmd, "@signature", signature);
			SqlParameter outParam = add_out_param<bool>(cmd, "@erased");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		/// <summary>
		/// The app form matches name and period, while is_present_app_name below matches the
		/// name-only list.
		/// </summary>
		public sbyte is_present_app(string app_name, DateTime period)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_list_is_present");
			add_in_param(cmd, "@application_name", app_name);
			add_in_param(cmd, "@processing_period", period);
			SqlParameter outParam = add_out_param<bool>(cmd, "@exists");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}
		public sbyte is_present_app_name(string app_name)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_name_list_is_present");
			add_in_param(cmd, "@application_name", app_name);
			SqlParameter outParam = add_out_param<bool>(cmd, "@exists");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		public sbyte is_present_folder(UInt32 fid, UInt32 signature)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_folder_list_is_present");
			add_in_param(cmd, "@folder_id", fid);
			add_in_param(cmd, "@signature", signature);
			SqlParameter outParam = add_out_param<bool>(cmd, "@exists");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		/// <summary>
		/// Has no output parameter, so the sbyte flag is passed to the procedure as given and
		/// nothing is returned.
		/// </summary>
		public void enable_key_type(string key_type, sbyte enable)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_key_type_list_enable");
			add_in_param(cmd, "@key_type", key_type);
			add_in_param(cmd, "@enable", enable);
			cmd.ExecuteNonQuery();
		}

		public sbyte is_key_type_enabled(string key_type)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_key_type_list_is_enabled");
			add_in_param(cmd, "@key_type", key_type);
			SqlParameter outParam = add_out_param<bool>(cmd, "@enabled");
			cmd.ExecuteNonQuery();
			return fromDb<sbyte>(outParam);
		}

		public void when_modified(out DateTime when)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Folder_attributes_get");
			add_in_param(cmd, "@name", attrib_when_changed);
			SqlParameter outParam = add_out_param<object>(cmd, "@value");
			cmd.ExecuteNonQuery();
			// A DBNull value means the attribute has no value. In that case, when is set to new
			// DateTime(), which equals DateTime.MinValue.
			if (!(outParam.Value is DBNull))
                when = fromDb<DateTime>(outParam);
			else when = new DateTime();
		}

		/// <summary>
		/// folderIDs[i] and signatures[i] come from the same row of the first result table, so both
		/// arrays keep row order and have one entry per row.
		/// </summary>
		public void all_autoportal_folders(out UInt32[] folderIDs, out UInt32[] signatures)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_folder_list_all_get");
			DataSet ds = new DataSet();
			cmd.Fill(ds);
			DataTable rows = ds.Tables[0];

			List<UInt32> folderIDList = new List<UInt32>(rows.Rows.Count);
			List<UInt32> signatureList = new List<UInt32>(rows.Rows.Count);

			foreach (DataRow row in rows.Rows)
			{
				folderIDList.Add(fromDb<UInt32>(row["folder_id"]));
				signatureList.Add(fromDb<UInt32>(row["signature"]));
			}

			folderIDs = folderIDList.ToArray();
			signatures = signatureList.ToArray();
		}

		/// <summary>
		/// applications receives one name per row, but a period is appended only for rows whose
		/// processing_period is not DBNull.
		/// </summary>
		public void all_autoportal_apps(out string[] applications, out DateTime[] appPeriods)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_list_all_get");
			DataSet ds = new DataSet();
			cmd.Fill(ds);
			DataTable rows = ds.Tables[0];

			List<string> applicationList = new List<string>(rows.Rows.Count);
			List<DateTime> appPeriodList = new List<DateTime>(rows.Rows.Count);

			foreach (DataRow row in rows.Rows)
			{
				applicationList.Add(fromDb<string>(row["application_name"]));
                if (row["processing_period"].GetType() != typeof(DBNull))
					appPeriodList.Add(fromDb<DateTime>(row["processing_period"]));
			}

			applications = applicationList.ToArray();
			appPeriods = appPeriodList.ToArray();
		}

		public void erase_all()
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_all_del");
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Both arrays are indexed up to fids.Length. A pair whose id and signature are both 0 is
		/// skipped, and if every pair is skipped no procedure runs. For example, fids {5,0} with
		/// signatures {9,0} sends
		/// &lt;folders&gt;&lt;folder&gt;&lt;id&gt;5&lt;/id&gt;&lt;signature&gt;9&lt;/signature&gt;&lt;/folder&gt;&lt;/folders&gt;.
		/// </summary>
		public void insert_folders(UInt32[] fids, UInt32[] signatures)
		{
			StringWriter strWri = new StringWriter();
			XmlTextWriter xmlWri = new XmlTextWriter(strWri);

			xmlWri.WriteStartElement("folders");
			bool haveFiles = false;
			for (int i = 0; i != fids.Length; ++i)
			{
				if (fids[i] == 0 && signatures[i] == 0)
					continue;
				haveFiles = true;

				xmlWri.WriteStartElement("folder");

				xmlWri.WriteStartElement("id");
				xmlWri.WriteValue(fids[i]);
				xmlWri.WriteEndElement();

				xmlWri.WriteStartElement("signature");
				xmlWri.WriteValue(signatures[i]);
				xmlWri.WriteEndElement();

				xmlWri.WriteEndElement();
			}
			xmlWri.WriteEndElement();
			// Closing a StringWriter keeps its buffered text, so ToString below still returns the
			// built XML.
			strWri.Close();

			if (haveFiles)
			{
				AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_folder_batch_ins");
				add_in_param(cmd, "@xml", strWri.ToString());
				cmd.ExecuteNonQuery();
			}
		}
		/// <summary>
		/// apps must be at least as long as periods. Indexes below periods.Length pair a name with
		/// its period and go to the application batch, and indexes beyond it go to the name-only
		/// batch. For apps {A,B,C} with periods {p1,p2}, A/p1 and B/p2 form the first XML and C the
		/// second. Null or empty names are skipped in both parts, and a part with nothing left
		/// makes no call.
		/// </summary>
		public void insert_apps(string[] apps, DateTime[] periods)
		{
			StringWriter strWri = new StringWriter();
			XmlTextWriter xmlWri = new XmlTextWriter(strWri);

			bool haveApps = false;
			// With an empty periods array the first part is skipped entirely, so every name goes
			// to the name-only batch.
			if (periods.Length != 0)
			{
				xmlWri.WriteStartElement("applications");
				for (int i = 0; i < periods.Length; ++i)
				{
					if (apps[i] == null || apps[i].Length == 0)
						continue;
					haveApps = true;

					xmlWri.WriteStartElement("application");

					xmlWri.WriteStartElement("name");
					xmlWri.WriteValue(apps[i]);
					xmlWri.WriteEndElement();

					xmlWri.WriteStartElement("processing_period");
					xmlWri.WriteValue(periods[i]);
					xmlWri.WriteEndElement();

					xmlWri.WriteEndElement();
				}

				xmlWri.WriteEndElement();
				strWri.Close();

				if (haveApps)
				{
					AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_batch_ins");
					add_in_param(cmd, "@xml", strWri.ToString());
					cmd.ExecuteNonQuery();
				}
			}

			bool haveAppNames = false;
			StringWriter strWriNames = new StringWriter();
			XmlTextWriter xmlWriNames = new XmlTextWriter(strWriNames);
			if (apps.Length > periods.Length)
			{
				xmlWriNames.WriteStartElement("applications");

				for (int i = periods.Length; i < apps.Length; ++i)
				{
					if (apps[i] == null || apps[i].Length == 0)
						continue;

					haveAppNames = true;

					xmlWriNames.WriteStartElement("application");

					xmlWriNames.WriteStartElement("name");
					xmlWriNames.WriteValue(apps[i]);
					xmlWriNames.WriteEndElement();

					xmlWriNames.WriteEndElement();
				}

				xmlWriNames.WriteEndElement();
				strWriNames.Close();

				if (haveAppNames)
				{
					AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_application_name_batch_ins");
					add_in_param(cmd, "@xml", strWriNames.ToString());
					cmd.ExecuteNonQuery();
				}
			}

		}

		/// <summary>
		/// enabled is read per row as an sbyte and widened to int, and both arrays follow row
		/// order.
		/// </summary>
		public void all_key_types(out string[] key_types, out int[] enabled)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_key_types_all_get");
			DataSet ds = new DataSet();
			cmd.Fill(ds);
			DataTable rows = ds.Tables[0];

			List<string> kts = new List<string>(rows.Rows.Count);
			List<int> en = new List<int>(rows.Rows.Count);

			foreach (DataRow row in rows.Rows)
			{
				kts.Add(fromDb<string>(row["key_type"]));
				en.Add(fromDb<sbyte>(row["enabled"]));
			}

			key_types = kts.ToArray();
			enabled = en.ToArray();
		}

		/// <summary>
		/// Uses the same XML scheme as insert_folders under a key_types root. Entries whose key
		/// type is null or empty are skipped. enabled[i] travels with key_types[i], so enabled must
		/// be at least as long as key_types.
		/// </summary>
		public void insert_key_types(string[] key_types, int[] enabled)
		{
			StringWriter strWri = new StringWriter();
			XmlTextWriter xmlWri = new XmlTextWriter(strWri);

			xmlWri.WriteStartElement("key_types");
			bool haveFiles = false;
			for (int i = 0; i != key_types.Length; ++i)
			{
				if (key_types[i] == null || key_types[i].Length == 0)
					continue;
				haveFiles = true;

				xmlWri.WriteStartElement("key_type");

				xmlWri.WriteStartElement("value");
				xmlWri.WriteValue(key_types[i]);
				xmlWri.WriteEndElement();

				xmlWri.WriteStartElement("enabled");
				xmlWri.WriteValue(enabled[i]);
				xmlWri.WriteEndElement();

				xmlWri.WriteEndElement();
			}
			xmlWri.WriteEndElement();
			strWri.Close();

			if (haveFiles)
			{
				// One call applies every enabled flag carried in the XML.
				AsyncSqlCommand cmd = sqlproc("dp_Auto_portal_key_type_batch_enable");
				add_in_param(cmd, "@xml", strWri.ToString());
				cmd.ExecuteNonQuery();
			}
		}
	}
}
