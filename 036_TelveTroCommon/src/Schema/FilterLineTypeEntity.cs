/*
 * Describes the Filter_Line_Type table to the shared entity layer: its table name, column names,
 * primary key, identifier column, a relation to Filter_Type and one descriptor per column. Callers
 * reach it through the static Instance, since the constructor is private. Each column descriptor
 * is built on its first read and kept in a static field, and ColumnDescriptors gathers all seven,
 * in column order, into one cached collection. The column constants use the same spellings that
 * FilterProvider.AddUnderbar produces from typed dataset names: for example, FilterLineTypeID
 * becomes filter_line_type_KEY.
 */
using System;
using System.Data;
namespace TelveTro.Common.Schema
{
	[CLSCompliant(false)]
	public class FilterLineTypeEntity : TelveTro.Common.DataService.SharedEntities.EntityBase
	{
		//Fields
		#region Fields
		private static readonly FilterLineTypeEntity instance = new FilterLineTypeEntity();
		/// <summary>
		/// Service spelling of the table; FilterProvider.ConvertTable strips the underscores, so
		/// the typed dataset sees it as FilterLineType.
		/// </summary>
		public const string _TableName = "Filter_Line_Type";

		//Columns - Data Names
		public const string FilterLineTypeKey = "filter_line_type_KEY";
		public const string Description = "description";
		public const string LookupListName = "lookup_list_name";
		public const string LookupValueMember = "lookup_value_member";
		/// <summary>
		/// The double underscore comes from AddUnderbar, which splits off the Subfilter prefix of
		/// SubfilterFilterTypeID as subfilter__ before converting the rest.
		/// </summary>
		public const string SubfilterFilterTypeKey = "subfilter__filter_type_KEY";
		/// <summary>
		/// Also a double underscore; AddUnderbar returns this exact string for UpdateStaffID as a
		/// special case.
		/// </summary>
		public const string UpdateStaffKey = "update__staff_KEY";
		public const string UpdateDate = "update_date";

		/// <summary>
		/// Relation name constant; AddRelations below passes table and column names to
		/// DataSetTools.AddRelation, not this name.
		/// </summary>
		public const string RelationToFilterTypeBySubfilterFilterTypeKey = "FK_Filter_Line_Type__Filter_Type__subfilter__filter_type_KEY";
		#endregion

		//Properties
		#region Properties
		public static FilterLineTypeEntity Instance
		{
			get
			{
				return instance;
			}
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Private, so Instance stays the only object of this type.
		/// </summary>
		private FilterLineTypeEntity()
			: base()
		{

		}
		#endregion

		#region Implementation of Abstract Base Members
		/// <summary>
		/// Passes Filter_Type and its filter_type_KEY column first, then this table and its
		/// subfilter column. This ties each line type to the filter type held in
		/// SubfilterFilterTypeKey.
		/// </summary>
		public override void AddRelations(System.Data.DataSet ds)
		{
			DataSetTools.AddRelation(
				ds,
				"Filter_Type",
				"filter_type_KEY",
				_TableName,
				SubfilterFilterTypeKey);
		}

		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			get
			{
				return FilterLineTypeKey;
			}
		}

		/// <summary>
		/// Rows have an identifier column, and IdentifierName points it at description.
		/// </summary>
		public override bool HasIdentifier
		{
			get
			{
				return true;
			}
		}

		public override string IdentifierName
		{
			get { return Description; }
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_FilterLineTypeKeyColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor FilterLineTypeKeyColumnDescriptor
		{
			get
			{
				// Built on the first read only; later reads return the object cached in the static
				// field.
				if (_FilterLineTypeKeyColumnDescriptor == null)
				{
					// Passes 10 and 0, which are SQL Server's precision and scale for int, and
					// DBNull.Value.
					_FilterLineTypeKeyColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						FilterLineTypeKey,
						SqlDbType.Int,
						10, 0, DBNull.Value
						, false, true
						);
				}
				return _FilterLineTypeKeyColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_DescriptionColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor DescriptionColumnDescriptor
		{
			get
			{
				if (_DescriptionColumnDescriptor == null)
				{
					// NVarChar length 30; the two lookup columns below allow 128.
					_DescriptionColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						Description,
						SqlDbType.NVarChar,
						30, 0, @""
						, false, true
						);
				}
				return _DescriptionColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_LookupListNameColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor LookupListNameColumnDescriptor
		{
			get
			{
				if (_LookupListNameColumnDescriptor == null)
				{
					_LookupListNameColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						LookupListName,
						SqlDbType.NVarChar,
						128, 0, @""
						, false, true
						);
				}
				return _LookupListNameColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_LookupValueMemberColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor LookupValueMemberColumnDescriptor
		{
			get
			{
				if (_LookupValueMemberColumnDescriptor == null)
				{
					_LookupValueMemberColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						LookupValueMember,
						SqlDbType.NVarChar,
						128, 0, @""
						, false, true
						);
				}
				return _LookupValueMemberColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_SubfilterFilterTypeKeyColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor SubfilterFilterTypeKeyColumnDescriptor
		{
			get
			{
				if (_SubfilterFilterTypeKeyColumnDescriptor == null)
				{
					// Same shape as the primary key descriptor, except that the first boolean is
					// true, as it is for the two update columns below.
					_SubfilterFilterTypeKeyColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						SubfilterFilterTypeKey,
						SqlDbType.Int,
						10, 0, DBNull.Value
						, true, true
						);
				}
				return _SubfilterFilterTypeKeyColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_UpdateStaffKeyColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor UpdateStaffKeyColumnDescriptor
		{
			get
			{
				if (_UpdateStaffKeyColumnDescriptor == null)
				{
					// Passes 0 where the other integer columns pass DBNull.Value.
					_UpdateStaffKeyColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						UpdateStaffKey,
						SqlDbType.Int,
						10, 0, 0
						, true, true
						);
				}
				return _UpdateStaffKeyColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_UpdateDateColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor UpdateDateColumnDescriptor
		{
			get
			{
				if (_UpdateDateColumnDescriptor == null)
				{
					// 23 and 3 are SQL Server's precision and scale for datetime.
					_UpdateDateColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						UpdateDate,
						SqlDbType.DateTime,
						23, 3, DBNull.Value
						, true, true
						);
				}
				return _UpdateDateColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Instance property over a static cache, so every caller shares one collection, built from
		/// the descriptor properties in column order on first read.
		/// </summary>
		public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors =
						new TelveTro.Common.DataService.DataColumnDescriptorCollection(
						new TelveTro.Common.DataService.DataColumnDescriptor[]{
		FilterLineTypeKeyColumnDescriptor,
		DescriptionColumnDescriptor,
		LookupListNameColumnDescriptor,
		LookupValueMemberColumnDescriptor,
		SubfilterFilterTypeKeyColumnDescriptor,
		UpdateStaffKeyColumnDescriptor,
		UpdateDateColumnDescriptor}
						);
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Returns false, whereas FilterSelectEntity returns true.
		/// </summary>
		public override bool PersistChanges
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
