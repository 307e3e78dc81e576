using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
// !!!! Make changes to table descriptor class, not this file. It will be regenerated as needed. !!!!!
#pragma warning disable CS1591,CA1707
namespace TelveTro.PracticeSchema
{
	// Representation Of The "Service_Charge" Table

	[CLSCompliant(false)]
	public class ServiceChargeEntity : EntityBase
	{
		public const string _TableName = "Service_Charge";

		// Verify that each of the specified constant match the automatically generated values
		private static bool _performedSanityCheck; // = false

		public const string RelationToServiceChargeType = "FK_Service_Charge__Service_Charge_Type";

		private static readonly ServiceChargeEntity _instance = new ServiceChargeEntity();
		#region Public Static Parameter (DataColumnDescriptor) References
		public static readonly DataColumnDescriptor ServiceChargeKey = new DataColumnDescriptor("service_charge_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor AnnualRate = new DataColumnDescriptor("annual_rate", SqlDbType.Decimal, 7, 6, null, 0, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor ServiceChargeTypeKey = new DataColumnDescriptor("service_charge_type_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor GraceDays = new DataColumnDescriptor("grace_days", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor MinimumBalance = new DataColumnDescriptor("minimum_balance", SqlDbType.Decimal, 17, 2, null, 0, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor MinimumCharge = new DataColumnDescriptor("minimum_charge", SqlDbType.Decimal, 17, 2, null, 0, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor UseMaximumCharge = new DataColumnDescriptor("use_maximum_charge", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor MaximumCharge = new DataColumnDescriptor("maximum_charge", SqlDbType.Decimal, 17, 2, null, 0, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Compound = new DataColumnDescriptor("compound", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Round = new DataColumnDescriptor("round", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		#endregion
		public static ServiceChargeEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;


					if (String.Compare(RelationToServiceChargeType, DataSetTools.BuildRelationName(_TableName, (string)ServiceChargeTypeKey, ServiceChargeTypeEntity._TableName, (string)ServiceChargeTypeEntity.ServiceChargeTypeKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToServiceChargeType");
				}
				return _instance;
			}
		}
		private ServiceChargeEntity()
		{
		}

		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, ServiceChargeTypeEntity._TableName, (string)ServiceChargeTypeEntity.ServiceChargeTypeKey, _TableName, (string)ServiceChargeTypeKey);
		}

		public override string TableName
		{
			get { return _TableName; }
		}
		public override string PrimaryKeyName
		{
			get { return (string)ServiceChargeKey; }
		}
		public override string ReadSource
		{
			get { return _TableName; }
		}
		public override bool HasIdentifier
		{
			get { return true; }
		}
		public override string IdentifierName
		{
			get { return (string)Description; }
		}
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
										{ new RelatedTableEntry("Client", "service_charge_KEY", _TableName, (string)ServiceChargeKey),new RelatedTableEntry("Firm", "service_charge_KEY", _TableName, (string)ServiceChargeKey), });
			}
		}

		#region Overrides

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
																{
																	ServiceChargeKey, UpdateStaffKey, UpdateDateUtc, Description,
																	AnnualRate, ServiceChargeTypeKey, GraceDays, MinimumBalance,
																	MinimumCharge, UseMaximumCharge, MaximumCharge, Compound, Round,
																});
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get { return true; }
		}

		#endregion ovverides

	}
}
