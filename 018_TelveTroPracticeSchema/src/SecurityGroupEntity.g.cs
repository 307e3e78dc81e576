using System;
using System.Data;
using TelveTro.Common.DataService;
// !!!! Make changes to table descriptor class, not this file. It will be regenerated as needed. !!!!!
#pragma warning disable CS1591,CA1707
namespace TelveTro.PracticeSchema
{
	// Representation Of The "Security_Group" Table

	[CLSCompliant(false)]
	public class SecurityGroupEntity : EntityBase
	{
		public const string _TableName = "Security_Group";

		private static readonly SecurityGroupEntity _instance = new SecurityGroupEntity();
		#region Public Static Parameter (DataColumnDescriptor) References
		public static readonly DataColumnDescriptor SecurityGroupKey = new DataColumnDescriptor("security_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor PrivilegeData = new DataColumnDescriptor("privilege_data", SqlDbType.NVarChar, 1024, 0, string.Intern(@"Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None);
		#endregion
		public static SecurityGroupEntity Instance
		{
			get { return _instance; }
		}
		private SecurityGroupEntity()
		{
		}

		public override string TableName
		{
			get { return _TableName; }
		}
		public override string PrimaryKeyName
		{
			get { return (string)SecurityGroupKey; }
		}
		public override string ReadSource
		{
			get { return "Security_Group_View"; }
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
										{ new RelatedTableEntry("Report_Definition_Security_Group", "security_group_KEY", _TableName, (string)SecurityGroupKey),new RelatedTableEntry("Staff_Security_Group", "security_group_KEY", _TableName, (string)SecurityGroupKey),});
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
																	SecurityGroupKey, UpdateStaffKey, UpdateDateUtc, Description,
																	PrivilegeData,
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
