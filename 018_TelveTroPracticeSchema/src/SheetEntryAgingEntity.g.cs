using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
// !!!! Make changes to table descriptor class, not this file. It will be regenerated as needed. !!!!!
#pragma warning disable CS1591,CA1707
namespace TelveTro.PracticeSchema
{
	// Representation Of The "Sheet_Entry_Aging" Table

	[CLSCompliant(false)]
	public class SheetEntryAgingEntity : EntityBase
	{
		public const string _TableName = "Sheet_Entry_Aging";

		#region Public Constants
		public const string SheetEntryAgingKey = "sheet_entry_aging_KEY";
		public const string LowerDate = "lower_date";
		public const string UpperDate = "upper_date";
		public const string ClientKey = "client_KEY";
		public const string OpenDate = "open_date";
		public const string PostedOpenAmount = "posted_open_amount";
		public const string RelationToClient = "FK_Sheet_Entry_Aging__Client";
        #endregion Public Constants

        private static readonly SheetEntryAgingEntity instance = new SheetEntryAgingEntity();

		#region Public Static Parameter (DataColumnDescriptor) References
		public static readonly DataColumnDescriptor SheetEntryAgingKeyColumnDescriptor = new DataColumnDescriptor("sheet_entry_aging_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor LowerDateColumnDescriptor = new DataColumnDescriptor("lower_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor UpperDateColumnDescriptor = new DataColumnDescriptor("upper_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor OpenDateColumnDescriptor = new DataColumnDescriptor("open_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor = new DataColumnDescriptor("posted_open_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		#endregion

		public static SheetEntryAgingEntity Instance
		{
			get { return instance; }
		}
		private SheetEntryAgingEntity()
		{
		}

		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Client", ClientKey, _TableName, ClientKey);
		}

		public override string TableName
		{
			get { return _TableName; }
		}
		public override string PrimaryKeyName
		{
			get { return SheetEntryAgingKey; }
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
																	SheetEntryAgingKeyColumnDescriptor,
																	ClientKeyColumnDescriptor,
																	LowerDateColumnDescriptor, UpperDateColumnDescriptor,
																	OpenDateColumnDescriptor, PostedOpenAmountColumnDescriptor,
																});
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get { return false; }
		}

		#endregion ovverides

	}
}
