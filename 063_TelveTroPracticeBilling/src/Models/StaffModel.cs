using System;
using System.ComponentModel;
using JetBrains.Annotations;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using System.CodeDom.Compiler;
using TelveTro.Common.Models;
using TelveTro.Practice;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Models
{
	/// <summary>
	/// Represents a <see cref="DataRow"/> from the <see cref="StaffEntity"/> entity and writes all of the values to the Staff table.
	/// </summary>
	public class StaffModel : ModelBase
	{		
		#region Constructor

        /// <summary>
        /// A null row throws ArgumentException; the data set constructor takes the first Staff row,
        /// and leaves the model with no row when the table is missing or empty.
        /// </summary>
        public StaffModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
		{
			if (dr == null)
			{
				throw new ArgumentException("Parameter: drv cannot be null!");
			}
			DataSourceRow = dr;
		}
        public StaffModel(DataSet ds, ICommonDataService dataService)
            : base(dataService)
		{
			if (ds == null)
			{
				throw new ArgumentException("Parameter: ds cannot be null!");
			}
			if (ds != null && ds.Tables.Contains("Staff") && ds.Tables["Staff"].Rows.Count > 0)
			{
				DataSourceRow = ds.Tables["Staff"].Rows[0];
			}
		}

		#endregion
		
		/// <summary>
		/// Parameterless construction leaves no row; a row must be assigned before the values are
		/// read.
		/// </summary>
		public StaffModel()
		{
		}
		#region Model Properties
		#region StaffKEY
		/// <summary>
		/// Gets or sets the Staff_KEY value for the Staff table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Staff_KEY for this instance's property.
		/// </returns>
		public int StaffKEY
		{
			get { return GetValue_Int("staff_KEY"); }
			set { SetValue_Int("staff_KEY", value); }
		}
		#endregion
		#region StaffId
		/// <summary>
		/// Gets or sets the Staff_Id value for the Staff table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Staff_Id for this instance's property.
		/// </returns>
		public String StaffId
		{
			get { return GetValue_String("staff_id"); }
			set { SetValue_String("staff_id", value); }
		}
		#endregion
		#region StaffDescription
		/// <summary>
		/// Gets or sets the Description value for the Staff table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Description for this instance's property.
		/// </returns>
		public String StaffDescription
		{
			get { return GetValue_String("description"); }
			set { SetValue_String("description", value); }
		}
		#endregion
		#endregion
	}
}
