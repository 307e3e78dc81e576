using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema
{
	/// <summary>
	/// Schema and metadata information for the table, Filter_Line
	/// </summary>
	[System.CLSCompliant(false)]
	public class FilterLineEntity : EntityBase
	{
		/// <summary>
		/// Child table of Filter; each line belongs to one filter through filter_KEY.
		/// </summary>
		public const string _TableName = "Filter_Line";
		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterLineKey = "filter_line_KEY";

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
		public const string FilterKey = "filter_KEY";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterBaseTypeKey = "filter_base_type_KEY";

		/// <summary>
		/// Data Type = System.Boolean.  DB Type = Bit.
		/// </summary>
		public const string IsMethodAll = "is_method_all";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string SubfilterFilterKey = "subfilter__filter_KEY";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterRangeTypeKey = "filter_range_type_KEY";

		/// <summary>
		/// Data Type = System.String.  DB Type = VarChar.
		/// </summary>
		public const string FromValue = "from_value";

		/// <summary>
		/// Data Type = System.String.  DB Type = VarChar.
		/// </summary>
		public const string ToValue = "to_value";

		/// <summary>
		/// Relation to FilterSchema -&gt; Filter_Line
		/// </summary>
		public const string RelationToFilter = "FK_Filter_Line__Filter";

		/// <summary>
		/// Relation to FilterSchema -&gt; Filter_Line
		/// </summary>
		public const string RelationToFilterBySubfilterFilterKey = "FK_Filter_Line__Filter__subfilter__filter_KEY";

		/// <summary>
		/// Relation to FilterBaseTypeSchema -&gt; Filter_Line
		/// </summary>
		public const string RelationToFilterBaseType = "FK_Filter_Line__Filter_Base_Type";

		/// <summary>
		/// Relation to FilterRangeTypeSchema -&gt; Filter_Line
		/// </summary>
		public const string RelationToFilterRangeType = "FK_Filter_Line__Filter_Range_Type";

		/// <summary>
		/// Single shared instance; the private constructor prevents others.
		/// </summary>
		private static readonly FilterLineEntity instance = new FilterLineEntity();

        private FilterLineEntity()
        {
        }

      	public static FilterLineEntity Instance
      	{
      		get { return instance; }
      	}

		/// <summary>
		/// Adds three parent relations with this table as the child. The Filter and
		/// Filter_Base_Type names come from their entities' constants, so renaming those tables
		/// carries through here.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, FilterEntity._TableName, FilterKey, _TableName, FilterKey);
			DataSetTools.AddRelation(ds, FilterBaseTypeEntity._TableName, FilterBaseTypeKey, _TableName, FilterBaseTypeKey);
			// The subfilter column gets no DataSet relation here, though a relation name constant
			// exists for it.
			DataSetTools.AddRelation(ds, "Filter_Range_Type", FilterRangeTypeKey, _TableName, FilterRangeTypeKey);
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
				return FilterLineKey;
			}
		}

		#endregion

		#region Related Tables Metadata

		/// <summary>
		/// Lines own Filter_Select rows joined on filter_line_KEY; a new collection is built on
		/// every read.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				return new RelatedTableEntryCollection(new RelatedTableEntry[] { 
					new RelatedTableEntry("Filter_Select", FilterLineKey, _TableName, FilterLineKey),
				});
			}	
		}
		
		#endregion

		#region ColumnDescriptors

		/// <summary>
		/// Static descriptor caches, filled on first access.
		/// </summary>
		private static DataColumnDescriptor _FilterLineKeyColumnDescriptor;

		private static DataColumnDescriptor _UpdateStaffKeyColumnDescriptor;

		private static DataColumnDescriptor _UpdateDateColumnDescriptor;

		private static DataColumnDescriptor _FilterKeyColumnDescriptor;

		private static DataColumnDescriptor _FilterBaseTypeKeyColumnDescriptor;

		private static DataColumnDescriptor _IsMethodAllColumnDescriptor;

		private static DataColumnDescriptor _SubfilterFilterKeyColumnDescriptor;

		private static DataColumnDescriptor _FilterRangeTypeKeyColumnDescriptor;

		private static DataColumnDescriptor _FromValueColumnDescriptor;

		private static DataColumnDescriptor _ToValueColumnDescriptor;

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Data Type = System.Int32.
		/// DB Type = Integer, 10 bytes
		/// </summary>
		public static DataColumnDescriptor FilterLineKeyColumnDescriptor
		{
			get
			{
				if (_FilterLineKeyColumnDescriptor == null)
				{
					_FilterLineKeyColumnDescriptor = new DataColumnDescriptor(FilterLineKey, SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
				}

				return _FilterLineKeyColumnDescriptor;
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
		public static DataColumnDescriptor FilterBaseTypeKeyColumnDescriptor
		{
			get
			{
				if (_FilterBaseTypeKeyColumnDescriptor == null)
				{
					_FilterBaseTypeKeyColumnDescriptor = new DataColumnDescriptor(FilterBaseTypeKey, SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
				}

				return _FilterBaseTypeKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.Boolean.
		/// DB Type = Bit, 1 bytes
		/// </summary>
		public static DataColumnDescriptor IsMethodAllColumnDescriptor
		{
			get
			{
				if (_IsMethodAllColumnDescriptor == null)
				{
					_IsMethodAllColumnDescriptor = new DataColumnDescriptor(IsMethodAll, SqlDbType.Bit, 1, 0, false, false, true);
				}

				return _IsMethodAllColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.Int32.
		/// DB Type = Integer, 10 bytes
		/// </summary>
		public static DataColumnDescriptor SubfilterFilterKeyColumnDescriptor
		{
			get
			{
				if (_SubfilterFilterKeyColumnDescriptor == null)
				{
					// Like filter_range_type_KEY below, this key is marked nullable, so a line
					// need not have a subfilter or range type.
					_SubfilterFilterKeyColumnDescriptor = new DataColumnDescriptor(SubfilterFilterKey, SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
				}

				return _SubfilterFilterKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.Int32.
		/// DB Type = Integer, 10 bytes
		/// </summary>
		public static DataColumnDescriptor FilterRangeTypeKeyColumnDescriptor
		{
			get
			{
				if (_FilterRangeTypeKeyColumnDescriptor == null)
				{
					_FilterRangeTypeKeyColumnDescriptor = new DataColumnDescriptor(FilterRangeTypeKey, SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
				}

				return _FilterRangeTypeKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.String.
		/// DB Type = VarChar, 100 bytes
		/// </summary>
		public static DataColumnDescriptor FromValueColumnDescriptor
		{
			get
			{
				if (_FromValueColumnDescriptor == null)
				{
					// From and to values are text of up to 100 characters whatever the field's
					// type; FilterSettings.From and To are strings too.
					_FromValueColumnDescriptor = new DataColumnDescriptor(FromValue, SqlDbType.NVarChar, 100, 0, "", false, true);
				}

				return _FromValueColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.String.
		/// DB Type = VarChar, 100 bytes
		/// </summary>
		public static DataColumnDescriptor ToValueColumnDescriptor
		{
			get
			{
				if (_ToValueColumnDescriptor == null)
				{
					_ToValueColumnDescriptor = new DataColumnDescriptor(ToValue, SqlDbType.NVarChar, 100, 0, "", false, true);
				}

				return _ToValueColumnDescriptor;
			}
		}

		/// <summary>
		/// Order matches the declared constants; keep both lists in step when columns change.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { 
						FilterLineKeyColumnDescriptor,
						UpdateStaffKeyColumnDescriptor,
						UpdateDateColumnDescriptor,
						FilterKeyColumnDescriptor,
						FilterBaseTypeKeyColumnDescriptor,
						IsMethodAllColumnDescriptor,
						SubfilterFilterKeyColumnDescriptor,
						FilterRangeTypeKeyColumnDescriptor,
						FromValueColumnDescriptor,
						ToValueColumnDescriptor
					});
				}

				return _columnDescriptors;
			}
		}
		
		#endregion
			
		/// <summary>
		/// True: line changes are persisted together with their Filter rows.
		/// </summary>
		public override bool PersistChanges
		{
			get { return true;}
		}
	}
}
