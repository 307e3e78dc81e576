/*
 * Describes five database tables to the data service as singleton EntityBase subclasses. Each one
 * gives a table name, a read source that can be a view, column descriptors with SQL type, size,
 * collation, default and option flags, and flags such as PersistChanges. Callers reach each
 * description through Instance. In four of the classes the first call checks that every hardcoded
 * relation-name constant equals the name DataSetTools.BuildRelationName derives from the two
 * tables and key columns, and throws InvalidOperationException on a mismatch. AddRelations asks
 * DataSetTools to link each parent table to this child inside a DataSet, while RelatedTables lists
 * other tables that carry this table's key.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    ///    Represents the Sheet_Entry_Open_Value_Cache table.
    /// </summary>
    [CLSCompliant(false)]
    public class SheetEntryOpenValueCacheEntity : EntityBase
    {
        /// <summary>
        ///    Gets the singleton instance for SheetEntryOpenValueCacheEntity<c/>.
        /// </summary>
        public static SheetEntryOpenValueCacheEntity Instance
        {
            // Runs the relation-name check on the first call, then returns the shared instance.
            get
            {
                // Once the flag is set, later calls go straight to the return.
                if (!_performedSanityCheck)
                {
                    // The flag is set before comparing, so if the check throws, later calls return
                    // the instance without repeating the check.
                    _performedSanityCheck = true;
                    // BuildRelationName takes the child table and column first and the parent
                    // second, the reverse of AddRelation's order below. The ordinal,
                    // case-sensitive compare means RelationToSheetEntry must match exactly, and
                    // nameof puts the constant's name in the exception message.
                    if (string.Compare(RelationToSheetEntry, DataSetTools.BuildRelationName(_TableName, SheetEntryKey, PracticeSchema.SheetEntryEntity._TableName, SheetEntryKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToSheetEntry));
                }
                // Returns the one object built by the static initializer; the private constructor
                // keeps it the only one.
                return _instance;
            }
        }
            
        /// <summary>
        /// Static initializers run in textual order, so this constructor runs before the descriptor
        /// fields below are assigned. The constructor is empty, so nothing reads them early, but
        /// code added to it would see null descriptors. Constants such as _TableName are
        /// unaffected.
        /// </summary>
        private static readonly SheetEntryOpenValueCacheEntity _instance = new SheetEntryOpenValueCacheEntity();
        /// <summary>
        /// False until the first Instance call, and shared by all callers of this class.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        ///    Represents the Sheet_Entry_Open_Value_Cache table.
        /// </summary>
        public const string _TableName = "Sheet_Entry_Open_Value_Cache";
        /// <summary>
        /// Primary key and the join column to Sheet_Entry: Int with 10 and 0, matching int's
        /// ten-digit precision, default DBNull.Value, ReadOnly. It also serves as PrimaryKeyName,
        /// so the descriptor converts implicitly to a string column name.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKey = new DataColumnDescriptor("sheet_entry_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Decimal 17,2 allows 15 digits before the point and 2 after, for example
        /// 123456789012345.67. Like all five columns of this table, it is ReadOnly.
        /// </summary>
        public static readonly DataColumnDescriptor BillableLiveOpenAmount = new DataColumnDescriptor("billable_live_open_amount", System.Data.SqlDbType.Decimal, 17, 2, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Units use the narrower Decimal 9,2, which holds values up to 9999999.99.
        /// </summary>
        public static readonly DataColumnDescriptor BillableLiveOpenUnits = new DataColumnDescriptor("billable_live_open_units", System.Data.SqlDbType.Decimal, 9, 2, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Same 17,2 size as BillableLiveOpenAmount, for the nonbillable amount.
        /// </summary>
        public static readonly DataColumnDescriptor NonbillableLiveOpenAmount = new DataColumnDescriptor("nonbillable_live_open_amount", System.Data.SqlDbType.Decimal, 17, 2, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Same 9,2 size as BillableLiveOpenUnits, for the nonbillable units.
        /// </summary>
        public static readonly DataColumnDescriptor NonbillableLiveOpenUnits = new DataColumnDescriptor("nonbillable_live_open_units", System.Data.SqlDbType.Decimal, 9, 2, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        
        /// <summary>
        ///    Represents the relationship between Sheet_Entry and Sheet_Entry_Open_Value_Cache.
        /// </summary>
        public const string RelationToSheetEntry = "FK_Sheet_Entry_Open_Value_Cache__Sheet_Entry";
        
        /// <summary>
        /// Private, so Instance is the only way to obtain this entity.
        /// </summary>
        private SheetEntryOpenValueCacheEntity()
        {
        }
        
        /// <summary>
        /// Adds a single relation in ds: Sheet_Entry is the parent and this cache table is the
        /// child, both keyed on sheet_entry_KEY.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // Parent table and column come first, then the child's. The same SheetEntryKey
            // descriptor names the column on both sides.
            DataSetTools.AddRelation(ds, PracticeSchema.SheetEntryEntity._TableName, SheetEntryKey, _TableName, SheetEntryKey);        
        }
        
        /// <summary>Gets the table name for SheetEntryOpenValueCacheEntity.</summary>
        public override string TableName => _TableName;   
        /// <summary>Gets the primary key name for SheetEntryOpenValueCacheEntity.</summary>
        public override string PrimaryKeyName => SheetEntryKey;    
        /// <summary>Gets the read source for SheetEntryOpenValueCacheEntity.</summary>
        public override string ReadSource => _TableName;
    
        /// <summary>
        /// Filled on the first ColumnDescriptors read and reused after that. Any new descriptor
        /// field must also be added to that array, or the collection will not include it.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>Gets the column descriptors for SheetEntryOpenValueCacheEntity.</summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[] { SheetEntryKey, BillableLiveOpenAmount, BillableLiveOpenUnits, NonbillableLiveOpenAmount, NonbillableLiveOpenUnits }));

        /// <summary>
        ///    Indicates if the table is persist changes.
        /// </summary>
        public override bool PersistChanges => false;
        /// <summary>
        ///    Indicates if the primary key is updateable.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride => false;
    }

    /// <summary>
    ///    Represents the Staff_Area_Rating table.
    /// </summary>
    [CLSCompliant(false)]
    public class StaffAreaRatingEntity : EntityBase
    {
        /// <summary>
        ///    Gets the singleton instance for StaffAreaRatingEntity<c/>.
        /// </summary>
        public static StaffAreaRatingEntity Instance
        {
            // On the first call, checks three relation-name constants in the order Staff,
            // Staff_Skill_Area, Staff_Skill_Rating, stopping at the first mismatch.
            get
            {
                // All three checks are skipped once the flag is set.
                if (!_performedSanityCheck)
                {
                    // Set before the checks, so a throw from any one of them ends the checking for
                    // this class.
                    _performedSanityCheck = true;
                    // The Staff check passes this class's own StaffKey for the parent column too,
                    // while the two checks after it use the parent entity's key descriptor.
                    if (string.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, PracticeSchema.StaffEntity._TableName, StaffKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToStaff));
                    // The child is this table's staff_skill_area_KEY and the parent is
                    // StaffSkillAreaEntity's key. The built name must equal
                    // RelationToStaffSkillArea ordinally.
                    if (string.Compare(RelationToStaffSkillArea, DataSetTools.BuildRelationName(_TableName, StaffSkillAreaKey, PracticeSchema.StaffSkillAreaEntity._TableName, PracticeSchema.StaffSkillAreaEntity.StaffSkillAreaKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToStaffSkillArea));
                    // Same comparison for the rating link; a mismatch throws with the message
                    // RelationToStaffSkillRating.
                    if (string.Compare(RelationToStaffSkillRating, DataSetTools.BuildRelationName(_TableName, StaffSkillRatingKey, PracticeSchema.StaffSkillRatingEntity._TableName, PracticeSchema.StaffSkillRatingEntity.StaffSkillRatingKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToStaffSkillRating));
                }
                // Reached only when all three names match, or when the check ran on an earlier
                // call.
                return _instance;
            }
        }
            
        /// <summary>
        /// Built before the descriptor fields below, because of textual static initialization
        /// order; the empty constructor reads none of them.
        /// </summary>
        private static readonly StaffAreaRatingEntity _instance = new StaffAreaRatingEntity();
        /// <summary>
        /// Each entity class has its own flag, so each checks its own relations independently.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        ///    Represents the Staff_Area_Rating table.
        /// </summary>
        public const string _TableName = "Staff_Area_Rating";
        /// <summary>
        /// Primary key with option None: neither nullable nor ReadOnly, unlike the cache table's
        /// key.
        /// </summary>
        public static readonly DataColumnDescriptor StaffAreaRatingKey = new DataColumnDescriptor("staff_area_rating_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// AllowNulls with a DBNull.Value default, so a new row has no updating staff until one is
        /// set. StaffBenefitEntity's column of the same name defaults to 0 instead.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls);
        /// <summary>
        /// DateTime 23,3 matches SQL Server datetime's 23-character text form with three
        /// fractional-second digits.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls);
        /// <summary>
        /// Non-nullable join column to Staff, used by the first relation in AddRelations.
        /// </summary>
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Non-nullable join column to Staff_Skill_Rating, used by the third relation.
        /// </summary>
        public static readonly DataColumnDescriptor StaffSkillRatingKey = new DataColumnDescriptor("staff_skill_rating_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// NVarChar of 250 characters with the Latin1_General_CI_AS collation and an empty-string
        /// default. It is nullable and ReadOnly, and this class reads from Staff_Area_Rating_View
        /// rather than the table itself.
        /// </summary>
        public static readonly DataColumnDescriptor StaffSkillRatingDescription = new DataColumnDescriptor("staff_skill_rating__description", System.Data.SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Non-nullable join column to Staff_Skill_Area, used by the second relation.
        /// </summary>
        public static readonly DataColumnDescriptor StaffSkillAreaKey = new DataColumnDescriptor("staff_skill_area_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Same shape as StaffSkillRatingDescription: 250 characters, same collation, nullable and
        /// ReadOnly.
        /// </summary>
        public static readonly DataColumnDescriptor StaffSkillAreaDescription = new DataColumnDescriptor("staff_skill_area__description", System.Data.SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Nullable, ReadOnly Int; no relation or check in this class refers to it.
        /// </summary>
        public static readonly DataColumnDescriptor StaffSkillAreaRatingKey = new DataColumnDescriptor("staff_skill_area_rating_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        
        /// <summary>
        ///    Represents the relationship between Staff and Staff_Area_Rating.
        /// </summary>
        public const string RelationToStaff = "FK_Staff_Area_Rating__Staff";
        /// <summary>
        ///    Represents the relationship between Staff_Skill_Area and Staff_Area_Rating.
        /// </summary>
        public const string RelationToStaffSkillArea = "FK_Staff_Area_Rating__Staff_Skill_Area";
        /// <summary>
        ///    Represents the relationship between Staff_Skill_Rating and Staff_Area_Rating.
        /// </summary>
        public const string RelationToStaffSkillRating = "FK_Staff_Area_Rating__Staff_Skill_Rating";
        
        /// <summary>
        /// Private, so the static _instance is the only object of this type.
        /// </summary>
        private StaffAreaRatingEntity()
        {
        }
        
        /// <summary>
        /// Adds three relations, each with a parent table first and Staff_Area_Rating as the child,
        /// in the same order as the checks in Instance.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // The parent column is given by this class's StaffKey descriptor, not by a StaffEntity
            // member.
            DataSetTools.AddRelation(ds, PracticeSchema.StaffEntity._TableName, StaffKey, _TableName, StaffKey);        
            // The parent column comes from StaffSkillAreaEntity; the child column is this table's
            // staff_skill_area_KEY.
            DataSetTools.AddRelation(ds, PracticeSchema.StaffSkillAreaEntity._TableName, PracticeSchema.StaffSkillAreaEntity.StaffSkillAreaKey, _TableName, StaffSkillAreaKey);        
            // Same pattern for Staff_Skill_Rating, joined on staff_skill_rating_KEY.
            DataSetTools.AddRelation(ds, PracticeSchema.StaffSkillRatingEntity._TableName, PracticeSchema.StaffSkillRatingEntity.StaffSkillRatingKey, _TableName, StaffSkillRatingKey);        
        }
        
        /// <summary>Gets the table name for StaffAreaRatingEntity.</summary>
        public override string TableName => _TableName;   
        /// <summary>Gets the primary key name for StaffAreaRatingEntity.</summary>
        public override string PrimaryKeyName => StaffAreaRatingKey;    
        /// <summary>Gets the read source for StaffAreaRatingEntity.</summary>
        public override string ReadSource => "Staff_Area_Rating_View";
    
        /// <summary>
        /// Cached on first use; the array there lists all nine descriptor fields, starting with the
        /// key.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        /// <summary>Gets the column descriptors for StaffAreaRatingEntity.</summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[] { StaffAreaRatingKey, UpdateStaffKey, UpdateDateUtc, StaffKey, StaffSkillRatingKey, StaffSkillRatingDescription, StaffSkillAreaKey, StaffSkillAreaDescription, StaffSkillAreaRatingKey }));

        /// <summary>
        ///    Indicates if the table is persist changes.
        /// </summary>
        public override bool PersistChanges => true;
    }

    /// <summary>
    ///    Represents the Staff_Assignment_Method table.
    /// </summary>
    [CLSCompliant(false)]
    public class StaffAssignmentMethodEntity : EntityBase
    {
        /// <summary>
        ///    Gets the singleton instance for StaffAssignmentMethodEntity<c/>.
        /// </summary>
        public static StaffAssignmentMethodEntity Instance => _instance;
            
        /// <summary>
        /// Unlike the other four classes, this one has no relation constants to check, so Instance
        /// returns this field directly.
        /// </summary>
        private static readonly StaffAssignmentMethodEntity _instance = new StaffAssignmentMethodEntity();

        /// <summary>
        ///    Represents the Staff_Assignment_Method table.
        /// </summary>
        public const string _TableName = "Staff_Assignment_Method";
        /// <summary>
        /// ReadOnly Int key. All three RelatedTables entries pass this same descriptor for both the
        /// other table's column and this one.
        /// </summary>
        public static readonly DataColumnDescriptor StaffAssignmentMethodKey = new DataColumnDescriptor("staff_assignment_method_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// ReadOnly text column. IdentifierName returns it and HasIdentifier reports true.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);
        
        /// <summary>
        /// Private, so _instance is the only object.
        /// </summary>
        private StaffAssignmentMethodEntity()
        {
        }
        
        /// <summary>Gets the table name for StaffAssignmentMethodEntity.</summary>
        public override string TableName => _TableName;   
        /// <summary>Gets the primary key name for StaffAssignmentMethodEntity.</summary>
        public override string PrimaryKeyName => StaffAssignmentMethodKey;    
        /// <summary>Gets the read source for StaffAssignmentMethodEntity.</summary>
        public override string ReadSource => _TableName;
    
        /// <summary>Indicates if the entity has an identifier override.</summary>
        public override bool HasIdentifier => true;
        /// <summary>Gets the identifier name for StaffAssignmentMethodEntity.</summary>
        public override string IdentifierName => Description;
        /// <summary>
        /// Cached like the other classes' collections, while RelatedTables below builds a fresh
        /// collection on every read.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        
        /// <summary>Gets the related tables for StaffAssignmentMethodEntity.</summary>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[] {
                                                new RelatedTableEntry(ProjectTemplateEntity._TableName, StaffAssignmentMethodKey, _TableName, StaffAssignmentMethodKey),
                new RelatedTableEntry(ScheduleItemEntity._TableName, StaffAssignmentMethodKey, _TableName, StaffAssignmentMethodKey),
                new RelatedTableEntry(TaskTemplateEntity._TableName, StaffAssignmentMethodKey, _TableName, StaffAssignmentMethodKey) });

        /// <summary>Gets the column descriptors for StaffAssignmentMethodEntity.</summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[] { StaffAssignmentMethodKey, Description }));

        /// <summary>
        ///    Indicates if the table is persist changes.
        /// </summary>
        public override bool PersistChanges => false;
        /// <summary>
        ///    Indicates if the primary key is updateable.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride => false;
    }

    /// <summary>
    ///    Represents the Staff_Benefit table.
    /// </summary>
    [CLSCompliant(false)]
    public class StaffBenefitEntity : EntityBase
    {
        /// <summary>
        ///    Gets the singleton instance for StaffBenefitEntity<c/>.
        /// </summary>
        public static StaffBenefitEntity Instance
        {
            // On the first call, checks two relation-name constants: Benefit, then Staff.
            get
            {
                // Skipped once the flag is set.
                if (!_performedSanityCheck)
                {
                    // Set before checking, so a throw here is not repeated on the next call.
                    _performedSanityCheck = true;
                    // The child column is benefit_KEY and the parent is BenefitEntity's own key
                    // descriptor; the built name must equal RelationToBenefit ordinally.
                    if (string.Compare(RelationToBenefit, DataSetTools.BuildRelationName(_TableName, BenefitKey, PracticeSchema.BenefitEntity._TableName, PracticeSchema.BenefitEntity.BenefitKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToBenefit));
                    // As in StaffAreaRatingEntity, this class's StaffKey describes both the child
                    // and the parent column.
                    if (string.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, PracticeSchema.StaffEntity._TableName, StaffKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToStaff));
                }
                // Returned once both names match, or on any call after the first.
                return _instance;
            }
        }
            
        /// <summary>
        /// Created before the descriptors below; the empty constructor reads none of them.
        /// </summary>
        private static readonly StaffBenefitEntity _instance = new StaffBenefitEntity();
        /// <summary>
        /// Independent of the flags in the other entity classes.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        ///    Represents the Staff_Benefit table.
        /// </summary>
        public const string _TableName = "Staff_Benefit";
        /// <summary>
        /// Primary key. StaffBenefitEntryEntity points back at it through its own StaffBenefitKey,
        /// and RelatedTables lists that table.
        /// </summary>
        public static readonly DataColumnDescriptor StaffBenefitKey = new DataColumnDescriptor("staff_benefit_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// The default here is 0, not the DBNull.Value used in StaffAreaRatingEntity, even though
        /// the column allows nulls.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.AllowNulls);
        /// <summary>
        /// Nullable, with datetime's 23,3 size.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls);
        /// <summary>
        /// Non-nullable join column to Staff.
        /// </summary>
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Non-nullable join column to Benefit.
        /// </summary>
        public static readonly DataColumnDescriptor BenefitKey = new DataColumnDescriptor("benefit_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Bit of size 1 with a default of false, so a new row starts inactive; not nullable.
        /// </summary>
        public static readonly DataColumnDescriptor Active = new DataColumnDescriptor("active", System.Data.SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Nullable and ReadOnly Int.
        /// </summary>
        public static readonly DataColumnDescriptor ActiveStaffKey = new DataColumnDescriptor("active__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// SmallDateTime with 16 and 0, the type's minute-precision form with no fractional
        /// seconds; nullable.
        /// </summary>
        public static readonly DataColumnDescriptor EffectiveDate = new DataColumnDescriptor("effective_date", System.Data.SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls);
        /// <summary>
        /// Decimal 9,2, holding up to 9999999.99; nullable and ReadOnly.
        /// </summary>
        public static readonly DataColumnDescriptor Allowance = new DataColumnDescriptor("allowance", System.Data.SqlDbType.Decimal, 9, 2, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Decimal 38,2 uses the widest precision SQL Server decimals allow, leaving 36 digits
        /// before the point; nullable and ReadOnly.
        /// </summary>
        public static readonly DataColumnDescriptor BeginningBalance = new DataColumnDescriptor("beginning_balance", System.Data.SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Same 38,2 nullable, ReadOnly shape as BeginningBalance.
        /// </summary>
        public static readonly DataColumnDescriptor EarnedYtd = new DataColumnDescriptor("earned_ytd", System.Data.SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Same 38,2 nullable, ReadOnly shape as BeginningBalance.
        /// </summary>
        public static readonly DataColumnDescriptor UsedYtd = new DataColumnDescriptor("used_ytd", System.Data.SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Same 38,2 nullable, ReadOnly shape as BeginningBalance.
        /// </summary>
        public static readonly DataColumnDescriptor BalanceYtd = new DataColumnDescriptor("balance_ytd", System.Data.SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Same 38,2 shape, and the last of the fourteen descriptors listed in ColumnDescriptors.
        /// </summary>
        public static readonly DataColumnDescriptor Remaining = new DataColumnDescriptor("remaining", System.Data.SqlDbType.Decimal, 38, 2, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        
        /// <summary>
        ///    Represents the relationship between Benefit and Staff_Benefit.
        /// </summary>
        public const string RelationToBenefit = "FK_Staff_Benefit__Benefit";
        /// <summary>
        ///    Represents the relationship between Staff and Staff_Benefit.
        /// </summary>
        public const string RelationToStaff = "FK_Staff_Benefit__Staff";
        
        /// <summary>
        /// Private, so Instance is the only access path.
        /// </summary>
        private StaffBenefitEntity()
        {
        }
        
        /// <summary>
        /// Links Benefit and Staff as parents of Staff_Benefit, in the same order as the checks in
        /// Instance.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // The parent side uses BenefitEntity's key descriptor; the child side is this table's
            // benefit_KEY.
            DataSetTools.AddRelation(ds, PracticeSchema.BenefitEntity._TableName, PracticeSchema.BenefitEntity.BenefitKey, _TableName, BenefitKey);        
            // The Staff link joins on staff_KEY, with this class's descriptor on both sides.
            DataSetTools.AddRelation(ds, PracticeSchema.StaffEntity._TableName, StaffKey, _TableName, StaffKey);        
        }
        
        /// <summary>Gets the table name for StaffBenefitEntity.</summary>
        public override string TableName => _TableName;   
        /// <summary>Gets the primary key name for StaffBenefitEntity.</summary>
        public override string PrimaryKeyName => StaffBenefitKey;    
        /// <summary>Gets the read source for StaffBenefitEntity.</summary>
        public override string ReadSource => "Staff_Benefit_View";
    
        /// <summary>
        /// Cached on first read; RelatedTables below is rebuilt each time it is read.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        
        /// <summary>Gets the related tables for StaffBenefitEntity.</summary>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[] {
                                                new RelatedTableEntry(StaffBenefitEntryEntity._TableName, StaffBenefitKey, _TableName, StaffBenefitKey) });

        /// <summary>Gets the column descriptors for StaffBenefitEntity.</summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[] { StaffBenefitKey, UpdateStaffKey, UpdateDateUtc, StaffKey, BenefitKey, Active, ActiveStaffKey, EffectiveDate, Allowance, BeginningBalance, EarnedYtd, UsedYtd, BalanceYtd, Remaining }));

        /// <summary>
        ///    Indicates if the table is persist changes.
        /// </summary>
        public override bool PersistChanges => true;
        /// <summary>
        ///    Indicates if the primary key is updateable.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride => false;
    }

    /// <summary>
    ///    Represents the Staff_Benefit_Entry table.
    /// </summary>
    [CLSCompliant(false)]
    public class StaffBenefitEntryEntity : EntityBase
    {
        /// <summary>
        ///    Gets the singleton instance for StaffBenefitEntryEntity<c/>.
        /// </summary>
        public static StaffBenefitEntryEntity Instance
        {
            // On the first call, checks two names: Benefit_Entry_Type, then Staff_Benefit.
            get
            {
                // Skipped after the first call.
                if (!_performedSanityCheck)
                {
                    // Set before the comparisons, so the check does not repeat even after a throw.
                    _performedSanityCheck = true;
                    // The child column is benefit_entry_type_KEY, compared against
                    // BenefitEntryTypeEntity's key; the built name must equal
                    // RelationToBenefitEntryType.
                    if (string.Compare(RelationToBenefitEntryType, DataSetTools.BuildRelationName(_TableName, BenefitEntryTypeKey, PracticeSchema.BenefitEntryTypeEntity._TableName, PracticeSchema.BenefitEntryTypeEntity.BenefitEntryTypeKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToBenefitEntryType));
                    // Reading StaffBenefitEntity's static fields makes sure that class's static
                    // fields are initialized first. It does not go through
                    // StaffBenefitEntity.Instance, so that class's own relation check is not
                    // triggered here.
                    if (string.Compare(RelationToStaffBenefit, DataSetTools.BuildRelationName(_TableName, StaffBenefitKey, PracticeSchema.StaffBenefitEntity._TableName, PracticeSchema.StaffBenefitEntity.StaffBenefitKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException(nameof(RelationToStaffBenefit));
                }
                // Returned once both names match, or on later calls.
                return _instance;
            }
        }
            
        /// <summary>
        /// Built before the descriptor fields; the constructor is empty.
        /// </summary>
        private static readonly StaffBenefitEntryEntity _instance = new StaffBenefitEntryEntity();
        /// <summary>
        /// A separate flag for this class, not shared with StaffBenefitEntity.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        ///    Represents the Staff_Benefit_Entry table.
        /// </summary>
        public const string _TableName = "Staff_Benefit_Entry";
        /// <summary>
        /// Non-nullable primary key.
        /// </summary>
        public static readonly DataColumnDescriptor StaffBenefitEntryKey = new DataColumnDescriptor("staff_benefit_entry_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Nullable and ReadOnly; no relation in AddRelations uses it.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKey = new DataColumnDescriptor("sheet_entry_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls | DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// Defaults to 0, like StaffBenefitEntity.UpdateStaffKey.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.AllowNulls);
        /// <summary>
        /// Nullable datetime with the 23,3 size.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowNulls);
        /// <summary>
        /// Non-nullable key into Staff_Benefit, used by the second relation and the second check.
        /// </summary>
        public static readonly DataColumnDescriptor StaffBenefitKey = new DataColumnDescriptor("staff_benefit_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Non-nullable SmallDateTime with no default value.
        /// </summary>
        public static readonly DataColumnDescriptor SheetDate = new DataColumnDescriptor("sheet_date", System.Data.SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Non-nullable SmallDateTime, sized like SheetDate.
        /// </summary>
        public static readonly DataColumnDescriptor EntryDate = new DataColumnDescriptor("entry_date", System.Data.SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Non-nullable join column to Benefit_Entry_Type.
        /// </summary>
        public static readonly DataColumnDescriptor BenefitEntryTypeKey = new DataColumnDescriptor("benefit_entry_type_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Length 1073741823 is 2^30 - 1, the character limit of nvarchar(max). It is not nullable
        /// and has an empty-string default, so a new row starts with empty text rather than null.
        /// </summary>
        public static readonly DataColumnDescriptor Comments = new DataColumnDescriptor("comments", System.Data.SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
        /// <summary>
        /// Decimal 9,2 defaulting to 0, so it holds up to 9999999.99 hours.
        /// </summary>
        public static readonly DataColumnDescriptor HoursEntered = new DataColumnDescriptor("hours_entered", System.Data.SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Same 9,2 size and 0 default as HoursEntered; neither is nullable.
        /// </summary>
        public static readonly DataColumnDescriptor Hours = new DataColumnDescriptor("hours", System.Data.SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);
        
        /// <summary>
        ///    Represents the relationship between Benefit_Entry_Type and Staff_Benefit_Entry.
        /// </summary>
        public const string RelationToBenefitEntryType = "FK_Staff_Benefit_Entry__Benefit_Entry_Type";
        /// <summary>
        ///    Represents the relationship between Staff_Benefit and Staff_Benefit_Entry.
        /// </summary>
        public const string RelationToStaffBenefit = "FK_Staff_Benefit_Entry__Staff_Benefit";
        
        /// <summary>
        /// Private, so Instance is the only access path.
        /// </summary>
        private StaffBenefitEntryEntity()
        {
        }
        
        /// <summary>
        /// Adds the Benefit_Entry_Type and Staff_Benefit relations, with the parent first in each
        /// call.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // The parent column comes from BenefitEntryTypeEntity; the child column is this
            // table's benefit_entry_type_KEY.
            DataSetTools.AddRelation(ds, PracticeSchema.BenefitEntryTypeEntity._TableName, PracticeSchema.BenefitEntryTypeEntity.BenefitEntryTypeKey, _TableName, BenefitEntryTypeKey);        
            // Staff_Benefit is the parent, so rows here become its children in ds. This is the
            // same link that StaffBenefitEntity's RelatedTables lists from the other side.
            DataSetTools.AddRelation(ds, PracticeSchema.StaffBenefitEntity._TableName, PracticeSchema.StaffBenefitEntity.StaffBenefitKey, _TableName, StaffBenefitKey);        
        }
        
        /// <summary>Gets the table name for StaffBenefitEntryEntity.</summary>
        public override string TableName => _TableName;   
        /// <summary>Gets the primary key name for StaffBenefitEntryEntity.</summary>
        public override string PrimaryKeyName => StaffBenefitEntryKey;    
        /// <summary>Gets the read source for StaffBenefitEntryEntity.</summary>
        public override string ReadSource => "Staff_Benefit_Entry_View";
    
        /// <summary>
        /// Cached on first read; the array there lists all eleven descriptor fields.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>Gets the column descriptors for StaffBenefitEntryEntity.</summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[] { StaffBenefitEntryKey, SheetEntryKey, UpdateStaffKey, UpdateDateUtc, StaffBenefitKey, SheetDate, EntryDate, BenefitEntryTypeKey, Comments, HoursEntered, Hours }));

        /// <summary>
        ///    Indicates if the table is persist changes.
        /// </summary>
        public override bool PersistChanges => true;
        /// <summary>
        ///    Indicates if the primary key is updateable.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride => false;
    }
}
