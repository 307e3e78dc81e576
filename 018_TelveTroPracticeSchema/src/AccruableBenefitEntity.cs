#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.Resources;

	using JetBrains.Annotations;
	using TelveTro.PracticeSchema;
	
	
	/// <summary>
	/// Represents the Accruable_Benefit table.
	/// </summary>
	// ReSharper disable once InconsistentNaming
	// ReSharper disable once PartialTypeWithSinglePart
	[CLSCompliant(false)]
	public partial class AccruableBenefitEntity : EntityBase
	{
		/// <summary>
		/// Set on first use of Instance so the relation-name check runs at most once per process;
		/// it is not guarded by a lock, so two threads may both run the check.
		/// </summary>
		private static bool _performedSanityCheck;

		[NotNull]
		private static readonly AccruableBenefitEntity _instance = new AccruableBenefitEntity();

		/// <summary>
		/// The name of the database table represented by this class.
		/// </summary>
		public const string _TableName = "Accruable_Benefit";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToActivity = "FK_Accruable_Benefit__Activity";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToBenefit = "FK_Accruable_Benefit__Benefit";
		
		#region Column Descriptor Collection

		/// <summary>
		/// The static cache of column descriptors within this collection.
		/// </summary>
		[CanBeNull, UsedImplicitly] private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Defines the Accruable_Benefit_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor AccruableBenefitKey = new DataColumnDescriptor("accruable_benefit_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the Update__Staff_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.HasDefaultValue);
		
		/// <summary>
		/// Defines the Update_Date_UTC column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.HasDefaultValue);
		
		/// <summary>
		/// Defines the benefit_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor BenefitKey = new DataColumnDescriptor("benefit_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the activity_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor ActivityKey = new DataColumnDescriptor("activity_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Unknown);
		
		#endregion // Column Descriptor Collection
		
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.DefaultValues" />
		public override void DefaultValues([NotNull] ICommonDataService dataService, [NotNull] DataRow row)
		{
			// A row with no primary key of its own takes its key from benefit_KEY, so each benefit
			// has at most one accruable row and the two tables share key values.
			if (row.IsNull(AccruableBenefitKey))
			{
				// If benefit_KEY is also null the key stays null; this step has to run before the
				// base defaults so that an explicit key is in place first.
				row[AccruableBenefitKey] = row[BenefitKey];
			}
			// Base defaults run last, after the key has been copied, and fill the remaining
			// columns that declare defaults.
			base.DefaultValues(dataService, row);
		}
		
		// Just meant to be a sanity check so we don't get out of sync with the database schema.
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.Instance" />
		public static AccruableBenefitEntity Instance {
			get {
				#pragma warning disable 612,618
				if (!_performedSanityCheck)
				{
					// The flag is set before checking, so if a check throws, later calls skip the
					// check and return the instance anyway.
					_performedSanityCheck = true;
					
					// The constant must equal the name DataSetTools builds from both tables and
					// key columns; a renamed table or column makes this throw on first access
					// rather than fail later when relations are looked up by name.
					if (String.CompareOrdinal(RelationToActivity, DataSetTools.BuildRelationName(_TableName, ActivityKey, ActivityEntity._TableName, ActivityEntity.ActivityKey)) != 0)
					{
						throw new InvalidOperationException("RelationToActivity");
					}
					
					if (String.CompareOrdinal(RelationToBenefit, DataSetTools.BuildRelationName(_TableName, BenefitKey, BenefitEntity._TableName, BenefitEntity.BenefitKey)) != 0)
					{
						throw new InvalidOperationException("RelationToBenefit");
					}
				}
				#pragma warning restore 612,618
				return _instance;
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AccruableBenefitEntity"/> class.
		/// </summary>
		private AccruableBenefitEntity()
		{
		}
		
		/// <summary>
		/// Called by the DataService to build table relations between needed tables.
		/// </summary>
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.AddRelations" />
		public override void AddRelations(DataSet ds)
		{
			// The parent is the referenced table and the child is this table, matching the
			// direction used in the name check; Activity and Benefit must already be in the
			// DataSet.
			DataSetTools.AddRelation(ds, ActivityEntity._TableName, ActivityEntity.ActivityKey, _TableName, ActivityKey);
			DataSetTools.AddRelation(ds, BenefitEntity._TableName, BenefitEntity.BenefitKey, _TableName, BenefitKey);
		}

		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.TableName" />
		public override string TableName => _TableName;

		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.PrimaryKeyName" />
		public override string PrimaryKeyName => AccruableBenefitKey;
		
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.ReadSource" />
		public override string ReadSource => _TableName;
		
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.RelatedTables" />
		public override RelatedTableEntryCollection RelatedTables {
			get {
				// Only the Benefit table is listed as dependent, joined on benefit_KEY, even
				// though the row also references Activity.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry(BenefitEntity._TableName, "benefit_KEY", _TableName, BenefitKey)
				);
			}
		}


		/// <summary>
		/// Returns the collection of columns in this table, their definition, and any default values.
		/// </summary>
		/// <seealso cref="EntityBase.ColumnDescriptors"/>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				#pragma warning disable 612,618
				// Built lazily and cached for the process; the order here is the column order the
				// collection exposes.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						AccruableBenefitKey,
						UpdateStaffKey,
						UpdateDateUtc,
						BenefitKey,
						ActivityKey
					);
				}
				return _columnDescriptors;
				#pragma warning restore 612,618
			}
		}
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.PersistChanges" />
		public override bool PersistChanges => true;
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.PrimaryKeyAutoNumberOverride" />
		public override bool? PrimaryKeyAutoNumberOverride => false;
	}
}
#pragma warning restore 1591
