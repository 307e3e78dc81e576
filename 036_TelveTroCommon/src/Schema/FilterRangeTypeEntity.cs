/*
 * Describes the Filter_Range_Type table to the shared entity layer: table and column names,
 * primary key, identifier column, a relation to Filter_Line_Type and a descriptor for each of its
 * six columns. Instance is the only object, since the constructor is private. Descriptors are
 * created on first read and cached in static fields, and ColumnDescriptors collects them in column
 * order into one cached collection.
 */
using System;
using System.Data;
namespace TelveTro.Common.Schema
{
	[CLSCompliant(false)]
	public class FilterRangeTypeEntity : TelveTro.Common.DataService.SharedEntities.EntityBase
	{
		//Fields
		#region Fields
		private static readonly FilterRangeTypeEntity instance = new FilterRangeTypeEntity();
		/// <summary>
		/// Service spelling; RefreshFilter fetches this table, and ConvertTable renames it to
		/// FilterRangeType.
		/// </summary>
		public const string _TableName = "Filter_Range_Type";

		//Columns - Data Names
		public const string FilterRangeTypeKey = "filter_range_type_KEY";
		/// <summary>
		/// Same name as the primary key column of Filter_Line_Type, and AddRelations uses it on
		/// both sides.
		/// </summary>
		public const string FilterLineTypeKey = "filter_line_type_KEY";
		public const string Description = "description";
		/// <summary>
		/// NVarChar length 128, like the lookup columns of Filter_Line_Type.
		/// </summary>
		public const string LookupDisplayMember = "lookup_display_member";
		/// <summary>
		/// The double underscore matches the special case for UpdateStaffID in
		/// FilterProvider.AddUnderbar.
		/// </summary>
		public const string UpdateStaffKey = "update__staff_KEY";
		public const string UpdateDate = "update_date";

		/// <summary>
		/// Not passed to AddRelations, which works from table and column names.
		/// </summary>
		public const string RelationToFilterLineType = "FK_Filter_Range_Type__Filter_Line_Type";
		#endregion

		//Properties
		#region Properties
		public static FilterRangeTypeEntity Instance
		{
			get
			{
				return instance;
			}
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Private, so Instance stays the only object.
		/// </summary>
		private FilterRangeTypeEntity()
			: base()
		{

		}
		#endregion

		#region Implementation of Abstract Base Members
		/// <summary>
		/// Passes Filter_Line_Type with filter_line_type_KEY first, then this table with the column
		/// of the same name.
		/// </summary>
		public override void AddRelations(System.Data.DataSet ds)
		{
			DataSetTools.AddRelation(
				ds,
				"Filter_Line_Type",
				FilterLineTypeKey,
				_TableName,
				FilterLineTypeKey);
		}

		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			get
			{
				return FilterRangeTypeKey;
			}
		}

		/// <summary>
		/// Rows have an identifier, and IdentifierName points it at description.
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
			_FilterRangeTypeKeyColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor FilterRangeTypeKeyColumnDescriptor
		{
			get
			{
				// Created on first read; later reads return the cached object.
				if (_FilterRangeTypeKeyColumnDescriptor == null)
				{
					_FilterRangeTypeKeyColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						FilterRangeTypeKey,
						SqlDbType.Int,
						10, 0, DBNull.Value
						, false, true
						);
				}
				return _FilterRangeTypeKeyColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_FilterLineTypeKeyColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor FilterLineTypeKeyColumnDescriptor
		{
			get
			{
				if (_FilterLineTypeKeyColumnDescriptor == null)
				{
					// Unlike the subfilter key on Filter_Line_Type, this foreign key passes false
					// as its first boolean, as the primary key does.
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
					// NVarChar length 30, the same as description on Filter_Line_Type.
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
			_LookupDisplayMemberColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor LookupDisplayMemberColumnDescriptor
		{
			get
			{
				if (_LookupDisplayMemberColumnDescriptor == null)
				{
					_LookupDisplayMemberColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						LookupDisplayMember,
						SqlDbType.NVarChar,
						128, 0, @""
						, false, true
						);
				}
				return _LookupDisplayMemberColumnDescriptor;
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
					// Passes 0 where the key columns pass DBNull.Value.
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
		/// Instance property over a static cache, so every caller shares one collection, built on
		/// first read.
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
		FilterRangeTypeKeyColumnDescriptor,
		FilterLineTypeKeyColumnDescriptor,
		DescriptionColumnDescriptor,
		LookupDisplayMemberColumnDescriptor,
		UpdateStaffKeyColumnDescriptor,
		UpdateDateColumnDescriptor}
						);
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Returns false, like Filter_Line_Type, while FilterSelectEntity returns true.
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
