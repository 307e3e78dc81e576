/*
 * Describes the Filter_Select table to the shared entity layer: table and column names, primary
 * key, a relation to Filter_Line and a descriptor for each of its five columns. Instance is the
 * only object, because the constructor is private. Unlike the filter line type and range type
 * entities, it reports PersistChanges as true and leaves HasIdentifier and IdentifierName to the
 * base class.
 */
using System;
using System.Data;
namespace TelveTro.Common.Schema
{
	[CLSCompliant(false)]
	public class FilterSelectEntity : TelveTro.Common.DataService.SharedEntities.EntityBase
	{
		//Fields
		#region Fields
		private static readonly FilterSelectEntity instance = new FilterSelectEntity();
		/// <summary>
		/// ConvertTable renames this to FilterSelect, the table that SaveFilter and LoadFilter work
		/// with.
		/// </summary>
		public const string _TableName = "Filter_Select";

		//Columns - Data Names
		public const string FilterSelectKey = "filter_select_KEY";
		public const string UpdateStaffKey = "update__staff_KEY";
		public const string UpdateDate = "update_date";
		/// <summary>
		/// AddUnderbar builds this from FilterLineID; SaveFilter deletes rows with a null
		/// FilterLineID from the change copy before sending.
		/// </summary>
		public const string FilterLineKey = "filter_line_KEY";
		/// <summary>
		/// Stored as an int; SaveFilter also deletes rows where Selected is null from the change
		/// copy.
		/// </summary>
		public const string Selected = "selected";

		public const string RelationToFilterLine = "FK_Filter_Select__Filter_Line";
		#endregion

		//Properties
		#region Properties
		public static FilterSelectEntity Instance
		{
			get
			{
				return instance;
			}
		}

		#endregion

		#region Constructors
		private FilterSelectEntity()
			: base()
		{

		}
		#endregion

		#region Implementation of Abstract Base Members
		/// <summary>
		/// Passes Filter_Line with filter_line_KEY first, then this table with the column of the
		/// same name.
		/// </summary>
		public override void AddRelations(System.Data.DataSet ds)
		{
			DataSetTools.AddRelation(
				ds,
				"Filter_Line",
				FilterLineKey,
				_TableName,
				FilterLineKey);
		}

		public override string TableName
		{
			get { return _TableName; }
		}


		/// <summary>
		/// Returns the key column; this class overrides no identifier members.
		/// </summary>
		public override string PrimaryKeyName
		{
			get
			{
				return FilterSelectKey;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_FilterSelectKeyColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor FilterSelectKeyColumnDescriptor
		{
			get
			{
				// Created on first read and cached in the static field.
				if (_FilterSelectKeyColumnDescriptor == null)
				{
					_FilterSelectKeyColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						FilterSelectKey,
						SqlDbType.Int,
						10, 0, DBNull.Value
						, false, true
						);
				}
				return _FilterSelectKeyColumnDescriptor;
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
					// Passes DBNull.Value here, where the two type entities pass 0 for the same
					// column.
					_UpdateStaffKeyColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						UpdateStaffKey,
						SqlDbType.Int,
						10, 0, DBNull.Value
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

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_FilterLineKeyColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor FilterLineKeyColumnDescriptor
		{
			get
			{
				if (_FilterLineKeyColumnDescriptor == null)
				{
					// Same settings as the primary key descriptor, including false as the first
					// boolean.
					_FilterLineKeyColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						FilterLineKey,
						SqlDbType.Int,
						10, 0, DBNull.Value
						, false, true
						);
				}
				return _FilterLineKeyColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptor
			_SelectedColumnDescriptor;
		public static TelveTro.Common.DataService.DataColumnDescriptor SelectedColumnDescriptor
		{
			get
			{
				if (_SelectedColumnDescriptor == null)
				{
					// Passes 10 and 0, which are SQL Server's precision and scale for int.
					_SelectedColumnDescriptor =
						new TelveTro.Common.DataService.DataColumnDescriptor(
						Selected,
						SqlDbType.Int,
						10, 0, DBNull.Value
						, false, true
						);
				}
				return _SelectedColumnDescriptor;
			}
		}

		private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Builds the five descriptors into one collection on first read; every caller shares the
		/// static cache.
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
		FilterSelectKeyColumnDescriptor,
		UpdateStaffKeyColumnDescriptor,
		UpdateDateColumnDescriptor,
		FilterLineKeyColumnDescriptor,
		SelectedColumnDescriptor}
						);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}
