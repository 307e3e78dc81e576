using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema
{
	/// <summary>
	/// Schema and metadata information for the table, Filter
	/// </summary>
	[System.CLSCompliant(false)]
	public class FilterEntity : EntityBase
	{
		/// <summary>
		/// Parent table of Filter_Line, joined on filter_KEY.
		/// </summary>
		public const string _TableName = "Filter";
		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterKey = "filter_KEY";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string UpdateStaffKey = "update__staff_KEY";

		/// <summary>
		/// Data Type = System.DateTime.  DB Type = DateTime.
		/// </summary>
		public const string UpdateDate = "update_date";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterTypeKey = "filter_type_KEY";

		/// <summary>
		/// Data Type = System.String.  DB Type = VarChar.
		/// </summary>
		public const string Description = "description";

		/// <summary>
		/// Data Type = System.Boolean.  DB Type = Bit.
		/// </summary>
		public const string MatchAll = "match_all";

		/// <summary>
		/// Relation to FilterTypeSchema -&gt; Filter
		/// </summary>
		public const string RelationToFilterType = "FK_Filter__Filter_Type";

		/// <summary>
		/// Single shared instance reached through Instance; the private constructor blocks other
		/// copies.
		/// </summary>
		private static readonly FilterEntity instance = new FilterEntity();

        private FilterEntity()
        {
        }

      	public static FilterEntity Instance
      	{
      		get { return instance; }
      	}

		/// <summary>
		/// Only the Filter_Type parent is added here; the Filter_Line link is added by
		/// FilterLineEntity.AddRelations.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Filter_Type", FilterTypeKey, _TableName, FilterTypeKey);
		}
      	
		#region Table Metadata

		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}

		public override string PrimaryKeyName
		{
			get
			{
				// filter_KEY is also the column Filter_Line rows carry to point at their filter.
				return FilterKey;
			}
		}

		public override bool HasIdentifier
		{
			get {return true;}
		}

		public override string IdentifierName
		{
			// Rows are identified by their description text.
			get {return Description;}
		}

		#endregion

		#region ColumnDescriptors

		/// <summary>
		/// Descriptors are created lazily on first read and cached in these static fields.
		/// </summary>
		private static DataColumnDescriptor _FilterKeyColumnDescriptor;

		private static DataColumnDescriptor _UpdateStaffKeyColumnDescriptor;

		private static DataColumnDescriptor _UpdateDateColumnDescriptor;

		private static DataColumnDescriptor _FilterTypeKeyColumnDescriptor;

		private static DataColumnDescriptor _DescriptionColumnDescriptor;

		private static DataColumnDescriptor _MatchAllColumnDescriptor;

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Data Type = System.Int32.
		/// DB Type = Integer, 10 bytes
		/// </summary>
		public static DataColumnDescriptor FilterKeyColumnDescriptor
		{
			get
			{
				if (_FilterKeyColumnDescriptor == null)
				{
					_FilterKeyColumnDescriptor = new DataColumnDescriptor(FilterKey, SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
				}

				return _FilterKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.Int32.
		/// DB Type = Integer, 10 bytes
		/// </summary>
		public static DataColumnDescriptor UpdateStaffKeyColumnDescriptor
		{
			get
			{
				if (_UpdateStaffKeyColumnDescriptor == null)
				{
					// Nullable per the summary of this column; rows may lack an updating staff
					// key.
					_UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor(UpdateStaffKey, SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
				}

				return _UpdateStaffKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.DateTime.
		/// DB Type = DateTime, 23 bytes
		/// </summary>
		public static DataColumnDescriptor UpdateDateColumnDescriptor
		{
			get
			{
				if (_UpdateDateColumnDescriptor == null)
				{
					_UpdateDateColumnDescriptor = new DataColumnDescriptor(UpdateDate, SqlDbType.DateTime, 23, 3, System.DBNull.Value, true, true);
				}

				return _UpdateDateColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.Int32.
		/// DB Type = Integer, 10 bytes
		/// </summary>
		public static DataColumnDescriptor FilterTypeKeyColumnDescriptor
		{
			get
			{
				if (_FilterTypeKeyColumnDescriptor == null)
				{
					_FilterTypeKeyColumnDescriptor = new DataColumnDescriptor(FilterTypeKey, SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
				}

				return _FilterTypeKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.String.
		/// DB Type = VarChar, 250 bytes
		/// </summary>
		public static DataColumnDescriptor DescriptionColumnDescriptor
		{
			get
			{
				if (_DescriptionColumnDescriptor == null)
				{
					// Description is capped at 250 here, where Filter_Base_Type.description passes
					// -1.
					_DescriptionColumnDescriptor = new DataColumnDescriptor(Description, SqlDbType.NVarChar, 250, 0, "", false, true);
				}

				return _DescriptionColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.Boolean.
		/// DB Type = Bit, 1 bytes
		/// </summary>
		public static DataColumnDescriptor MatchAllColumnDescriptor
		{
			get
			{
				if (_MatchAllColumnDescriptor == null)
				{
					// MatchAll passes true as its value, while Filter_Line.is_method_all passes
					// false.
					_MatchAllColumnDescriptor = new DataColumnDescriptor(MatchAll, SqlDbType.Bit, 1, 0, true, false, true);
				}

				return _MatchAllColumnDescriptor;
			}
		}

		/// <summary>
		/// Lists the columns in declaration order; a descriptor left out here is not part of the
		/// table's column set.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { 
						FilterKeyColumnDescriptor,
						UpdateStaffKeyColumnDescriptor,
						UpdateDateColumnDescriptor,
						FilterTypeKeyColumnDescriptor,
						DescriptionColumnDescriptor,
						MatchAllColumnDescriptor
					});
				}

				return _columnDescriptors;
			}
		}
		
		#endregion
		
		#region Related Tables Metadata

		/// <summary>
		/// Related tables reached from a filter: its Filter_Line rows by filter_KEY, then their
		/// Filter_Select rows by filter_line_KEY, so the second entry depends on the first.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Builds a new collection on every read, unlike the cached column descriptors.
				return new RelatedTableEntryCollection(new RelatedTableEntry[] { 
					new RelatedTableEntry("Filter_Line", FilterKey, _TableName, FilterKey),
					new RelatedTableEntry("Filter_Select", "filter_line_KEY", "Filter_Line", "filter_line_KEY"),
				});
			}	
		}
		
		#endregion
			
		/// <summary>
		/// True: changes to this table are persisted, along with Filter_Line.
		/// </summary>
		public override bool PersistChanges
		{
			get { return true;}
		}
	}
}
