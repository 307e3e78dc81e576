/*
 * Describes Changeset_Active. Its primary key column is also the column linked to Changeset, so
 * each row is tied to one changeset and no two rows share a key. Both columns are ReadOnly, and
 * PersistChanges is false. AddRelations adds the relation from Changeset to this table to a
 * DataSet. The first read of Instance compares the public relation-name constant with
 * DataSetTools.BuildRelationName and throws InvalidOperationException if they differ.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class ChangesetActiveEntity
		: EntityBase
	{				
		private static bool _performedSanityCheck;
		public const string _TableName = @"Changeset_Active";
		public const string RelationToChangeset = "FK_Changeset_Active__Changeset";

		#region Entity singleton
		private static readonly ChangesetActiveEntity _instance = new ChangesetActiveEntity();

		public static ChangesetActiveEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					// Set before the comparison runs, so a mismatch throws on the first read only.
					_performedSanityCheck = true;
					// Requires an exact, case-sensitive match between the constant and the built
					// name.
					if (string.Compare(RelationToChangeset, DataSetTools.BuildRelationName(_TableName, ChangesetKey, @"Changeset", ChangesetEntity.ChangesetKey), StringComparison.Ordinal) != 0) throw new InvalidOperationException("RelationToChangeset");
				}
				return _instance;
			}
		}

		private ChangesetActiveEntity()
		{
		}
		#endregion
		
		public override void AddRelations(DataSet ds)
		{
			// The parent is Changeset's key and the child is this table's changeset_KEY.
			DataSetTools.AddRelation(ds,
				@"Changeset",
				ChangesetEntity.ChangesetKey,
				_TableName,
				ChangesetKey);
		}

		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// The key is the same column that links to Changeset.
			get { return ChangesetKey; }
		}

		public override string ReadSource
		{
			get { return _TableName; }
		}
		
		#region ColumnDescriptors
		
		public static readonly DataColumnDescriptor ChangesetKey = new DataColumnDescriptor(
			"changeset_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// DateTime with 23 and 3, read-only, with no default value.
		/// </summary>
		public static readonly DataColumnDescriptor BeginDateUtc = new DataColumnDescriptor(
			"begin_date_utc",
			SqlDbType.DateTime,
			23,
			3,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.ReadOnly);

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[]
                        {
                            ChangesetKey,
                            BeginDateUtc
                        }
                    );
                }
                return _columnDescriptors;
			}
		}
		#endregion
		
		public override bool PersistChanges
		{
			// False, matching the ReadOnly flags on both columns.
			get { return false; }
		}
		
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
	}
}
