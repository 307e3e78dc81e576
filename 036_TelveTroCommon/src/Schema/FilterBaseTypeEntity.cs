using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema
{
	/// <summary>
	/// Schema and metadata information for the table, Filter_Base_Type
	/// </summary>
	[System.CLSCompliant(false)]
	public class FilterBaseTypeEntity : EntityBase
	{
		/// <summary>
		/// Table name used as the child side of both relations in AddRelations and by
		/// FilterLineEntity when it links to this table.
		/// </summary>
		public const string _TableName = "Filter_Base_Type";
		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterBaseTypeKey = "filter_base_type_KEY";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterTypeKey = "filter_type_KEY";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string FilterLineTypeKey = "filter_line_type_KEY";

		/// <summary>
		/// Data Type = System.String.  DB Type = VarChar.
		/// </summary>
		public const string Description = "description";

		/// <summary>
		/// Data Type = System.String.  DB Type = VarChar.
		/// </summary>
		public const string FilterColumn = "filter_column";

		/// <summary>
		/// Data Type = System.Int32.  DB Type = Integer.
		/// </summary>
		public const string UpdateStaffKey = "update__staff_KEY";

		/// <summary>
		/// Data Type = System.DateTime.  DB Type = DateTime.
		/// </summary>
		public const string UpdateDate = "update_date";

		/// <summary>
		/// Relation to FilterLineTypeSchema -&gt; Filter_Base_Type
		/// </summary>
		public const string RelationToFilterLineType = "FK_Filter_Base_Type__Filter_Line_Type";

		/// <summary>
		/// Relation to FilterTypeSchema -&gt; Filter_Base_Type
		/// </summary>
		public const string RelationToFilterType = "FK_Filter_Base_Type__Filter_Type";

		/// <summary>
		/// Single shared instance; the private constructor keeps callers from building others.
		/// </summary>
		private static readonly FilterBaseTypeEntity instance = new FilterBaseTypeEntity();

        private FilterBaseTypeEntity()
        {
        }

      	public static FilterBaseTypeEntity Instance
      	{
      		get { return instance; }
      	}

		/// <summary>
		/// Adds both parent relations to the DataSet, each joined on a column of the same name in
		/// the parent and this table, with this table as the child.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Filter_Line_Type", FilterLineTypeKey, _TableName, FilterLineTypeKey);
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
				// filter_base_type_KEY is both this table's key and the column Filter_Line uses to
				// refer back here.
				return FilterBaseTypeKey;
			}
		}

		public override bool HasIdentifier
		{
			get {return true;}
		}

		/// <summary>
		/// Description is the column used to identify a row by name.
		/// </summary>
		public override string IdentifierName
		{
			get {return Description;}
		}

		#endregion

		#region ColumnDescriptors

		/// <summary>
		/// Each descriptor below is built on first access and then reused for the life of the
		/// process.
		/// </summary>
		private static DataColumnDescriptor _FilterBaseTypeKeyColumnDescriptor;

		private static DataColumnDescriptor _FilterTypeKeyColumnDescriptor;

		private static DataColumnDescriptor _FilterLineTypeKeyColumnDescriptor;

		private static DataColumnDescriptor _DescriptionColumnDescriptor;

		private static DataColumnDescriptor _FilterColumnColumnDescriptor;

		private static DataColumnDescriptor _UpdateStaffKeyColumnDescriptor;

		private static DataColumnDescriptor _UpdateDateColumnDescriptor;

		private static DataColumnDescriptorCollection _columnDescriptors;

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
					// The key columns pass DBNull as their value where the text columns pass an
					// empty string.
					_FilterBaseTypeKeyColumnDescriptor = new DataColumnDescriptor(FilterBaseTypeKey, SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
				}

				return _FilterBaseTypeKeyColumnDescriptor;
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
		/// Data Type = System.Int32.
		/// DB Type = Integer, 10 bytes
		/// </summary>
		public static DataColumnDescriptor FilterLineTypeKeyColumnDescriptor
		{
			get
			{
				if (_FilterLineTypeKeyColumnDescriptor == null)
				{
					_FilterLineTypeKeyColumnDescriptor = new DataColumnDescriptor(FilterLineTypeKey, SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
				}

				return _FilterLineTypeKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.String.
		/// DB Type = VarChar, -1 bytes
		/// </summary>
		public static DataColumnDescriptor DescriptionColumnDescriptor
		{
			get
			{
				if (_DescriptionColumnDescriptor == null)
				{
					// Length -1 here, where Filter.description uses 250.
					_DescriptionColumnDescriptor = new DataColumnDescriptor(Description, SqlDbType.NVarChar, -1, 0, "", false, true);
				}

				return _DescriptionColumnDescriptor;
			}
		}

		/// <summary>
		/// Data Type = System.String.
		/// DB Type = VarChar, -1 bytes
		/// </summary>
		public static DataColumnDescriptor FilterColumnColumnDescriptor
		{
			get
			{
				if (_FilterColumnColumnDescriptor == null)
				{
					_FilterColumnColumnDescriptor = new DataColumnDescriptor(FilterColumn, SqlDbType.NVarChar, -1, 0, "", false, true);
				}

				return _FilterColumnColumnDescriptor;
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
					// This descriptor passes 0 where the matching update__staff_KEY descriptors on
					// Filter and Filter_Line pass DBNull.
					_UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor(UpdateStaffKey, SqlDbType.Int, 10, 0, 0, true, true);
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
					// DateTime with 23 and 3 as the numeric arguments, the same values used for
					// update_date on Filter and Filter_Line.
					_UpdateDateColumnDescriptor = new DataColumnDescriptor(UpdateDate, SqlDbType.DateTime, 23, 3, System.DBNull.Value, true, true);
				}

				return _UpdateDateColumnDescriptor;
			}
		}

		/// <summary>
		/// Column order in this collection follows the constant declarations above; keep the two in
		/// step when adding a column.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { 
						FilterBaseTypeKeyColumnDescriptor,
						FilterTypeKeyColumnDescriptor,
						FilterLineTypeKeyColumnDescriptor,
						DescriptionColumnDescriptor,
						FilterColumnColumnDescriptor,
						UpdateStaffKeyColumnDescriptor,
						UpdateDateColumnDescriptor
					});
				}

				return _columnDescriptors;
			}
		}
		
		#endregion
			
		/// <summary>
		/// False: this table is reported as not persisting changes, unlike Filter and Filter_Line.
		/// </summary>
		public override bool PersistChanges
		{
			get { return false;}
		}
	}
}
