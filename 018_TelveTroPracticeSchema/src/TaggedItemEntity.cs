/*
 * Describes the Tagged_Item table, whose rows relate to Table_Information and Tag, through one
 * shared instance. Rows are read from and written back to the table itself. They are identified by
 * a three-column key of row, table-information and tag columns rather than by one named key
 * column. AddRelations adds the two links to a DataSet. The first read of Instance checks that the
 * two relation-name constants equal the names DataSetTools builds for those same links.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>Represents data in the DAL and provides static meta-data information about the table.</summary>
	[CLSCompliant(false)]
	public class TaggedItemEntity : EntityBase
	{
		public const string _TableName = "Tagged_Item";
		/// <summary>
		/// These constants must equal what DataSetTools.BuildRelationName returns for the matching
		/// tables and columns. Otherwise the first read of Instance throws
		/// InvalidOperationException.
		/// </summary>
		public const string RelationToTableInformation = "FK_Tagged_Item__Table_Information";
		public const string RelationToTag = "FK_Tagged_Item__Tag";

		private static readonly TaggedItemEntity _instance = new TaggedItemEntity();

		private static bool _performedSanityCheck;
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Each read returns a new array. The three descriptors become strings through their
		/// implicit conversion.
		/// </summary>
		public override IEnumerable<string> PrimaryKeyColumnNames => new string[] { RowKey, TableInformationKey, TagKey };

		/// <summary>Gets a singleton instance of the <see cref="TaggedItemEntity" /> class.</summary>
		public static TaggedItemEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					// The flag is set before the comparisons. If one throws, later reads skip the
					// check and return the instance.
					_performedSanityCheck = true;

					// An ordinal comparison requires an exact, case-sensitive match of the
					// relation name.
					if (string.Compare(RelationToTableInformation, DataSetTools.BuildRelationName(_TableName, TableInformationKey, "Table_Information", TableInformationEntity.TableInformationKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToTableInformation");
					}
					if (string.Compare(RelationToTag, DataSetTools.BuildRelationName(_TableName, TagKey, "Tag", TagEntity.TagKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToTag");
					}
				}
				return _instance;
			}
		}

		#region [====== Constructors ======]

		private TaggedItemEntity()
		{
		}

		#endregion
		#region [====== EntityBase Overrides ======]

		public override void AddRelations(System.Data.DataSet ds)
		{
			// Links TableInformationEntity's key column to this table's table_information_KEY,
			// then TagEntity's key column to tag_KEY.
			DataSetTools.AddRelation(ds, "Table_Information", TableInformationEntity.TableInformationKey, _TableName, TableInformationKey);

			DataSetTools.AddRelation(ds, "Tag", TagEntity.TagKey, _TableName, TagKey);
		}

		public override string TableName => _TableName;

		/// <summary>
		/// No single key column is named here. PrimaryKeyColumnNames lists the three key columns
		/// instead.
		/// </summary>
		public override string PrimaryKeyName => string.Empty;

		public override string ReadSource => _TableName;

		#region [====== Data Column Descriptors ======]

		/// <summary>
		/// The two changeset columns and the sort default to 0, and the three key columns default
		/// to DBNull. Every descriptor in this table uses DataColumnDescriptorOptions.None, so none
		/// is flagged as key or nullable.
		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor RowKey = new DataColumnDescriptor("row_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor TableInformationKey = new DataColumnDescriptor("table_information_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor TagKey = new DataColumnDescriptor("tag_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor TaggedItemSort = new DataColumnDescriptor("tagged_item_sort", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

		#endregion

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Built once on the first read from the six descriptors in declaration order,
					// then reused.
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new[]
						{
							CreateChangesetKey
							, UpdateChangesetKey
							, RowKey
							, TableInformationKey
							, TagKey
							, TaggedItemSort
						}
					);
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// This is the only entity among these files that reports true here, so changes to its rows
		/// are persisted.
		/// </summary>
		public override bool PersistChanges => true;

		public override bool? PrimaryKeyAutoNumberOverride => false;

		#endregion
	}
}
