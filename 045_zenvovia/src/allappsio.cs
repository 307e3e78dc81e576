/*
 * Exposes over COM the application names and processing periods stored in the database, each query
 * going through a stored procedure. startIO and endIO only forward to SQLConnector and must
 * bracket the other calls; open, close, insert and rebuild do nothing, and insert always returns
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace zenvovia
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class allappsio : SQLConnector, cabioifc.IAllApplicationsIO
	{
		// open -- initialize connection to DB
		new public void startIO(string firmID, string user_name, string dbpath_string)
		{
			base.startIO(firmID, user_name, dbpath_string);
		}
		new public void endIO()
		{
			base.endIO();
		}
		public void open()
		{
			// Nothing at this level
		}
		public void close()
		{
			// Nothing at this level
		}
		public sbyte insert(string app_name, DateTime process_period)
		{
			/* Nothing to insert, for client reference only right now. The insertion happens when a new itemlist is added */
			return 0;
		}

		public void rebuild()
		{
		}
		public sbyte is_present(string app_name, DateTime process_period)
		{
			// A zero OLE date, which DateTime.MinValue also gives, leaves @processing_period out,
			// so the procedure is called with the name alone.
			AsyncSqlCommand cmd = sqlproc("dp_Item_list_is_application_present");
			add_in_param<string>(cmd, "@name", app_name);
			if (0.0 != process_period.ToOADate())
				add_in_param(cmd, "@processing_period", process_period);
			SqlParameter return_param = add_out_param<bool>(cmd, "@is_present");
			cmd.ExecuteNonQuery();
			// The bool output goes through fromDb, so true gives 1 and false or DBNull gives 0.
			return fromDb<sbyte>(return_param);
		}
		public void all_applications(out string[] names, out System.DateTime[] periods)
		{
			AsyncSqlCommand runID_cmd = sqlproc("dp_Item_list_all_unique_applications_get");
			System.Data.DataSet results = new DataSet();
			runID_cmd.Fill(results);
			// Both arrays are filled row by row from the first result table, so the name and
			// period at one index come from the same row; database nulls become "" and
			// DateTime.MinValue.
			DataTable dt = results.Tables[0];
			List<string> name_list = new List<string>(dt.Rows.Count);
			List<DateTime> period_list = new List<DateTime>(dt.Rows.Count);
			foreach (DataRow row in dt.Rows)
			{
				name_list.Add(fromDb<string>(row["name"]));
				period_list.Add(fromDb<DateTime>(row["processing_period"]));
			}
			names = name_list.ToArray();
			periods = period_list.ToArray();
		}
		public void processing_periods(string app_name, out System.DateTime[] periods)
		{
			AsyncSqlCommand cmd = sqlproc("dp_Item_list_processing_periods_get");
			add_in_param<string>(cmd, "@name", app_name);
			System.Data.DataSet results = new DataSet();
			cmd.Fill(results);
			DataTable dt = results.Tables[0];
			List<DateTime> list = new List<DateTime>(dt.Rows.Count);
			foreach (DataRow row in dt.Rows)
			{
				list.Add(fromDb<DateTime>(row["processing_period"]));
			}
			periods = list.ToArray();
		}
	}
}
