using System.Data;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using System;
namespace TelveTro.Practice.Billing.Models
{
	/// <summary>
	/// Represents a <see cref="DataRow"/> from the <see cref="TelveTro.PracticeSchema.StaffBillingRateEntity"/> entity and writes all of the values to the Staff_Billing_Rate table.
	/// </summary>
	public class StaffBillingRateModel : ModelBase
	{		
		#region Constructor

		/// <summary>
		/// Initializes an instance of the <see cref="StaffBillingRateModel"/> class.
		/// </summary>
		/// <param name="dr">The <see cref="DataRow"/> from the <see cref="TelveTro.PracticeSchema.StaffBillingRateEntity"/> table used to initialize the <see cref="StaffBillingRateModel"/> model.</param>
		/// <param name="dataService">The <see cref="ICommonDataService"/> containing references to the business logic objects.</param>
		/// <exception cref="ArgumentException">If the dr parameter is null, this exception is thrown in all circumstances.</exception>
		public StaffBillingRateModel(DataRow dr, ICommonDataService dataService)
			: base(dataService)
		{
			if (dr == null)
			{
				throw new ArgumentException("Parameter: drv cannot be null!");
			}
			DataSourceRow = dr;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes an instance of the <see cref="StaffBillingRateModel"/> class.
		/// </summary>
		/// <param name="ds">The <see cref="DataSet"/> containing the <see cref="TelveTro.PracticeSchema.StaffBillingRateEntity"/> table used to initialize the <see cref="StaffBillingRateModel"/> model.</param>
		/// <param name="dataService">The <see cref="ICommonDataService"/> containing references to the business logic objects.</param>
		/// <exception cref="ArgumentException">If the ds parameter is null, this exception is thrown in all circumstances.</exception>
		public StaffBillingRateModel(DataSet ds, ICommonDataService dataService)
			: base(dataService)
		{
			if (ds == null)
			{
				throw new ArgumentException("Parameter: ds cannot be null!");
			}
			// A data set without a Staff_Billing_Rate table, or with an empty one, leaves the
			// model with no row. With several rows, only the first is used.
			if (ds != null && ds.Tables.Contains("Staff_Billing_Rate") && ds.Tables["Staff_Billing_Rate"].Rows.Count > 0)
			{
				DataSourceRow = ds.Tables["Staff_Billing_Rate"].Rows[0];
			}
		}

		#endregion
		
		public StaffBillingRateModel()
		{
		}
		
		#region Model Properties

		#region BillingRateType

		private BillingRateTypeModel _billingRateTypeModel;

		public BillingRateTypeModel BillingRateType
		{
			// The related rate type model is rebuilt on every read; the field keeps only the
			// latest result.
			get {
				_billingRateTypeModel = CreateNewModel<BillingRateTypeModel>("Staff_Billing_Rate_Billing_Rate_Type", false, true);
				return _billingRateTypeModel;
			}
		}
		#endregion

		#region DataSourceRow
		/// <summary>
		/// Gets or sets the <see cref="DataRow"/> represented by this <see cref="StaffBillingRateModel"/>.
		/// </summary>
		/// <value>
		/// The <see cref="DataRow"/> represented by this <see cref="StaffBillingRateModel"/>.
		/// </value>
		public override DataRow DataSourceRow
		{
			get { return base.DataSourceRow; }
			set
			{
				_billingRateTypeModel = null;
				base.DataSourceRow = value;
			}
		}
		#endregion

		#region StaffBillingRateKEY
		/// <summary>
		/// Gets or sets the Staff_Billing_Rate_KEY value for the Staff_Billing_Rate table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Staff_Billing_Rate_KEY for this instance's property.
		/// </returns>
		public int StaffBillingRateKEY
		{
			get { return GetValue_Int("staff_billing_rate_KEY"); }
			set { SetValue_Int("staff_billing_rate_KEY", value); }
		}
		#endregion

		#region BillingRateTypeKEY
		/// <summary>
		/// Gets or sets the Billing_Rate_Type_KEY value for the Staff_Billing_Rate table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Billing_Rate_Type_KEY for this instance's property.
		/// </returns>
		public int BillingRateTypeKEY
		{
			get { return GetValue_Int("billing_rate_type_KEY"); }
			// Changing the rate type key points to another rate type row, so the cached related
			// model is dropped.
			set { SetValue_Int("billing_rate_type_KEY", value); _billingRateTypeModel = null; }
		}
		#endregion

		#region BillingRateDescription
		/// <summary>
		/// Gets or sets the BillingRateDescription value for the BillingRateType table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the BillingRateDescription associated with the linked table's members
		/// </returns>
		public string BillingRateDescription
		{
			// The description belongs to the related rate type row; setting it writes to that
			// shared row, not to this one.
			get { return BillingRateType.BillingRateDescription; }
			set { BillingRateType.BillingRateDescription = value; }
		}
		#endregion

		#endregion
	}
}
