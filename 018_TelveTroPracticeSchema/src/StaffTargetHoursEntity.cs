/*
 * Describes the Staff_Target_Hours table to the data layer through one shared instance, reading
 * from Staff_Target_Hours_View. It names no single primary key column. Six column descriptors are
 * static fields that ColumnDescriptors gathers on first use. Rows are not written back, and no key
 * is auto-numbered.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>Represents data in the DAL and provides static meta-data information about the table.</summary>
	[CLSCompliant(false)]
	public class StaffTargetHoursEntity : EntityBase
	{
		public const string _TableName = "Staff_Target_Hours";

		private static readonly StaffTargetHoursEntity _instance = new StaffTargetHoursEntity();

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>Gets a singleton instance of the <see cref="StaffTargetHoursEntity" /> class.</summary>
		public static StaffTargetHoursEntity Instance => _instance;

		#region [====== Constructors ======]

		private StaffTargetHoursEntity()
		{
		}

		#endregion
		#region [====== EntityBase Overrides ======]

		public override string TableName => _TableName;

		/// <summary>
		/// The empty name reports no single key column, although each descriptor here is flagged
		/// IsPrimaryKey.
		/// </summary>
		public override string PrimaryKeyName => string.Empty;

		public override string ReadSource => "Staff_Target_Hours_View";

		#region [====== Data Column Descriptors ======]

		public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// SmallDateTime stores the target date to the minute.
		/// </summary>
		public static readonly DataColumnDescriptor TargetDate = new DataColumnDescriptor("target_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Decimal(4,2) tops out at 99.99 hours per row, so a value such as 100 does not fit.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHours = new DataColumnDescriptor("target_hours", SqlDbType.Decimal, 4, 2, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Decimal(7,6) leaves one digit before the point, so values run up to 9.999999. A value of
		/// 0.85 fits, but 85 does not.
		/// </summary>
		public static readonly DataColumnDescriptor TargetBillablePercent = new DataColumnDescriptor("target_billable_percent", SqlDbType.Decimal, 7, 6, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Decimal(9,2) allows up to 9999999.99 billable hours.
		/// </summary>
		public static readonly DataColumnDescriptor TargetBillableHours = new DataColumnDescriptor("target_billable_hours", SqlDbType.Decimal, 9, 2, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// The options are flags combined with a bitwise OR, so this column is both IsPrimaryKey
		/// and ReadOnly. It is the only ReadOnly column in this table.
		/// </summary>
		public static readonly DataColumnDescriptor BillingRateTypeKey = new DataColumnDescriptor("billing_rate_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey | DataColumnDescriptorOptions.ReadOnly);

		#endregion

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new[]
						{
							StaffKey
							, TargetDate
							, TargetHours
							, TargetBillablePercent
							, TargetBillableHours
							, BillingRateTypeKey
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => false;

		public override bool? PrimaryKeyAutoNumberOverride => false;

		#endregion
	}
}
