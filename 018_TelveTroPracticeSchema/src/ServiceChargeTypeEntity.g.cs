using System;
using System.Data;
using TelveTro.Common.DataService;
// !!!! Make changes to table descriptor class, not this file. It will be regenerated as needed. !!!!!
#pragma warning disable CS1591,CA1707
namespace TelveTro.PracticeSchema
{
	// Representation Of The "Service_Charge_Type" Table

	[CLSCompliant(false)]
	public class ServiceChargeTypeEntity : EntityBase
	{
		public const string _TableName = "Service_Charge_Type";

		private static readonly ServiceChargeTypeEntity _instance = new ServiceChargeTypeEntity();
		#region Public Static Parameter (DataColumnDescriptor) References
		public static readonly DataColumnDescriptor ServiceChargeTypeKey = new DataColumnDescriptor("service_charge_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ReadOnly);
		#endregion
		public static ServiceChargeTypeEntity Instance
		{
			get { return _instance; }
		}
		private ServiceChargeTypeEntity()
		{
		}

		public override string TableName
		{
			get { return _TableName; }
		}
		public override string PrimaryKeyName
		{
			get { return (string)ServiceChargeTypeKey; }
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
										{ new RelatedTableEntry("Service_Charge", "service_charge_type_KEY", _TableName, (string)ServiceChargeTypeKey),});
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
																	ServiceChargeTypeKey, Description,
																});
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get { return false; }
		}
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}

		#endregion ovverides

	}
}
