/*
 * Wraps a single DataRow for an integration application and reads and writes its key and
 * description columns through ModelBase's typed accessors. It can be built from a row, from the
 * first row of an Integration_Application table in a DataSet, or with no source row at all.
 */
using System;
using System.Data;

using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	public class IntegrationApplicationModel : ModelBase
	{
		public IntegrationApplicationModel(DataRow dr)
		{
			if (dr == null)
				throw new System.ArgumentException("Parameter: dr cannot be null!");
			else
				DataSourceRow = dr;
		}

		public IntegrationApplicationModel(DataSet ds)
		{
			if (ds == null)
				throw new System.ArgumentException("Parameter: ds cannot be null!");
			else
			{
				// If that table is absent or has no rows, no source row is set and no error is
				// raised.
				if (ds.Tables.Contains("Integration_Application") && ds.Tables["Integration_Application"].Rows.Count > 0)
					DataSourceRow = ds.Tables["Integration_Application"].Rows[0];
			}
		}

		public IntegrationApplicationModel()
		{
		}

		public System.Int32 IntegrationApplicationKEY
		{
			get { return GetValue_Int("integration_application_KEY"); }
			set { SetValue_Int("integration_application_KEY", value); }
		}

		public string Description
		{
			get { return GetValue_String("description"); }
			set { SetValue_String("description", value); }
		}
	}
}
