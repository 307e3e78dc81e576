#region Using Directives

using System.Data;
using JetBrains.Annotations;

#endregion


namespace TelveTro.PracticeSchema.TableModules
{
	/// <summary>
	/// Provides methods for accessing and manipulating BillingDecisionTaxingAuthority information
	/// </summary>
	/// <remarks>
	/// .
	/// <para>
	/// Data Source: Dynamics Database
	/// </para>
	/// <para>
	/// Table Name: [Billing_Decision_Taxing_Authority]
	/// </para>
	/// <para>
	/// Schema File: [TelveTro.PracticeSchema]/[TelveTro.PracticeSchema]/DataSchemas/DynamicsDataSchema.xsd
	/// </para>
	/// .
	/// </remarks>
	[PublicAPI]
    public class BillingDecisionTaxingAuthority : TableModuleBase
	{
		#region Constructors

		/// <summary>
		/// Constructor - 
		/// </summary>
		public BillingDecisionTaxingAuthority(DataSet data, IDataService dataService) : base(data, "Billing_Decision_Taxing_Authority", dataService)
		{

		}

		#endregion
	}
}
