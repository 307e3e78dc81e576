/*
 * Server module for the staff billing rate table. It wraps a StaffBillingRate table module and
 * passes row security validation to a StaffBillingRateSecurity instance, which is created on first
 * use.
 */
using System.Data;

using TelveTro.Common;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// StaffBillingRate
	/// </summary>
	[UsedImplicitly]
	internal class StaffBillingRateModule : ServerTableModuleBase
	{
		#region Ctor

		public StaffBillingRateModule(DataSet data, ServerTableModuleContext context)
			: base(new StaffBillingRate(data, context.DataService), context)
		{
		}

		#endregion

		private StaffBillingRateSecurity _staffRateTableSecurity;
		private StaffBillingRateSecurity Security
		{
			// The security object is built once from DataService on first access and then reused
			// for every row this module validates.
			get { return _staffRateTableSecurity ?? (_staffRateTableSecurity = new StaffBillingRateSecurity(DataService)); }
		}

		/// <summary>
		/// Validates the security rights of a StaffBillingRate row
		/// </summary>
		public override bool SecurityValidation(DataRow row)
		{
			return Security.ValidateSecurity(row);
		}
	}
}
