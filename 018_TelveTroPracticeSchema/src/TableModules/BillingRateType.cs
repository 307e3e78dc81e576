#region Using Directives

using System;
using System.Data;
using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
	/// <summary>
	/// Provides methods for accessing and manipulating Billing Rate Type information
	/// </summary>
	/// <remarks>
	/// .
	/// <para>
	/// Data Source: Dynamics Database
	/// </para>
	/// <para>
	/// Table Name: [Billing_Rate_Type]
	/// </para>
	/// <para>
	/// Schema File: [TelveTro.PracticeSchema]/[TelveTro.PracticeSchema]/DataSchemas/DynamicsDataSchema.xsd
	/// </para>
	/// .
	/// </remarks>
	[PublicAPI]
    public class BillingRateType : DescriptionTableModule
		{

		#region Constructors

		/// <summary>
		/// Constructor - 
		/// </summary>
		public BillingRateType(DataSet data, IDataService dataService) : base(data, "Billing_Rate_Type", dataService)
		{}
		#endregion
	}

	/// <summary>
	/// Provides methods and properties for accessing and maintaining Billing Summary Portlet records.
	/// </summary>
	[PublicAPI]
    public class BillingSummaryPortlet : TableModuleBase
	{

		#region Constructors

		/// <summary>
		/// Constructor - 
		/// </summary>
		public BillingSummaryPortlet(DataSet data, IDataService dataService) : base(data, "Billing_Summary_Portlet", dataService)
		{ }

		#endregion
	}
}
