using System;
using System.Data;
using TelveTro.Common.DataService;
// !!!! Make changes to table descriptor class, not this file. It will be regenerated as needed. !!!!!
#pragma warning disable CS1591,CA1707
namespace TelveTro.PracticeSchema
{
	// Representation Of The "Rounding_Method" Table

	[CLSCompliant(false)]
	public class RoundingMethodEntity : EntityBase
	{
		public const string _TableName = "Rounding_Method";

		private static readonly RoundingMethodEntity _instance = new RoundingMethodEntity();
		#region Public Static Parameter (DataColumnDescriptor) References
		public static readonly DataColumnDescriptor RoundingMethodKey = new DataColumnDescriptor("rounding_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ReadOnly);
		#endregion
		public static RoundingMethodEntity Instance
		{
			get { return _instance; }
		}
		private RoundingMethodEntity()
		{
		}

		public override string TableName
		{
			get { return _TableName; }
		}
		public override string PrimaryKeyName
		{
			get { return (string)RoundingMethodKey; }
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
										{ new RelatedTableEntry("Timer", "rounding_method_KEY", _TableName, (string)RoundingMethodKey),new RelatedTableEntry("User_Preference", "billing_standard__rounding_method_KEY", _TableName, (string)RoundingMethodKey),});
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
																	RoundingMethodKey, Description,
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
