using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Billing.Models
{
	/// <summary>
	/// Provides access to an Engagement_Template record.
	/// </summary>
	public class EngagementTemplateModel : ModelBase 
	{
		#region Constructors

		/// <summary>
		/// Constructor. This assumes that the row that is passed in is an Engagement_Template row.
		/// </summary>
		public EngagementTemplateModel (DataRow dr, ICommonDataService dataService) 
			:base(dataService)
		{
			// The message names "drv" but refers to the dr argument.
			if (dr == null)
			{
				throw new ArgumentException("Parameter: drv cannot be null!");
			}
			this.DataSourceRow = dr;
		}

		/// <summary>
		/// Constructor. This assumes that the DataSet that is passed in contains an Engagement_Template table that has a row.
		/// </summary>
		public EngagementTemplateModel (DataSet ds, ICommonDataService dataService) 
			:base(dataService)
		{
			if (ds == null)
			{
				throw new ArgumentException("Parameter: ds cannot be null!");
			}

			// When the table is missing or empty DataSourceRow stays unset, and field access has
			// no row to read.
			if (ds != null && ds.Tables.Contains("Engagement_Template") && ds.Tables["Engagement_Template"].Rows.Count > 0)
			{
				// this will keep the view in sync with the DataView that is bound to the Grid 
				//	(which is essential when deleting a Billing Decision, for instance.
				this.DataSourceRow = ds.Tables["Engagement_Template"].Rows[0];
			}
		}

		/// <summary>
		/// Default Constructor. Use for new engagementTemplates.
		/// </summary>
		/// <remarks>This is used by the Intercompany Billing process.</remarks>
		public EngagementTemplateModel ()
		{}

		#endregion

		#region Public Properties

		public int EngagementTemplateKEY
		{
			get { return GetValue_Int("engagement_template_KEY"); }
			set { SetValue_Int("engagement_template_KEY", value); }
		}

		public string EngagementTemplateId
		{
			get { return GetValue_String("engagement_template_id"); }
			set { SetValue_String("engagement_template_id", value); }
		}
		#endregion Public Properties
	}
}
