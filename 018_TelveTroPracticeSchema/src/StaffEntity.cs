/*
 * Describes the Staff table to the data layer as a singleton EntityBase. Each column has a
 * string-constant name and a matching descriptor. The constants serve as DataRow indexers and key
 * names, and the descriptors make up the cached ColumnDescriptors. AddRelations places Staff as
 * the child of Contact, Department, Office, Staff_Level and Staff_Status. DefaultValues fills a
 * missing description from staff_id, creates a contact row when contact_KEY is null, and then
 * calls the base implementation.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class StaffEntity : EntityBase
    {
        private static readonly StaffEntity instance = new StaffEntity();
        public const string _TableName = "Staff";
        /// <summary>
        /// Backing field for CommentsColumnDescriptor, filled on its first read.
        /// </summary>
        private static DataColumnDescriptor _CommentsColumnDescriptor;

        /// <summary>
        /// Each name constant repeats the literal used in its descriptor, so renaming a column
        /// means changing both.
        /// </summary>
        public const string StaffKey = "staff_KEY";

        /// <summary>
        /// This constructor form takes the default value in fifth place, followed by two flags.
        /// Keys and dates default to DBNull.Value, and text columns default to an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor StaffKeyColumnDescriptor
            = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

        public const string UpdateStaffKey = "update__staff_KEY";

        public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor
            = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);

        public const string UpdateDateUtc = "update_date_utc";

        public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor
            = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, DBNull.Value, true, true);

        public const string StaffId = "staff_id";

        public static readonly DataColumnDescriptor StaffIdColumnDescriptor
            = new DataColumnDescriptor("staff_id", SqlDbType.NVarChar, 11, 0, "", false, true);

        public const string Description = "description";

        public static readonly DataColumnDescriptor DescriptionColumnDescriptor
            = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "", false, true);

        public const string UserName = "user_name";

        public static readonly DataColumnDescriptor UserNameColumnDescriptor
            = new DataColumnDescriptor("user_name", SqlDbType.NVarChar, 30, 0, "", false, true);

        public const string FirstName = "first_name";

        public static readonly DataColumnDescriptor FirstNameColumnDescriptor
            = new DataColumnDescriptor("first_name", SqlDbType.NVarChar, 30, 0, "", false, true);

        public const string MiddleName = "middle_name";

        public static readonly DataColumnDescriptor MiddleNameColumnDescriptor
            = new DataColumnDescriptor("middle_name", SqlDbType.NVarChar, 30, 0, "", false, true);

        public const string LastName = "last_name";

        public static readonly DataColumnDescriptor LastNameColumnDescriptor
            = new DataColumnDescriptor("last_name", SqlDbType.NVarChar, 30, 0, "", false, true);

        public const string SocialSecurityNumber = "social_security_number";

        public static readonly DataColumnDescriptor SocialSecurityNumberColumnDescriptor
            = new DataColumnDescriptor("social_security_number", SqlDbType.NVarChar, 11, 0, "", false, true);

        public const string Photograph = "photograph";

        /// <summary>
        /// 2147483647 is the varbinary(max) byte limit.
        /// </summary>
        public static readonly DataColumnDescriptor PhotographColumnDescriptor
            = new DataColumnDescriptor("photograph", SqlDbType.VarBinary, 2147483647, 0, DBNull.Value, true, true);

        public const string Comments = "comments";

        /// <summary>
        /// Unlike the other columns, this one is a lazily built property using the options-enum
        /// constructor. Its first read usually comes from ColumnDescriptors, which includes it.
        /// </summary>
        public static DataColumnDescriptor CommentsColumnDescriptor => _CommentsColumnDescriptor ??
                                                                       (_CommentsColumnDescriptor =
                                                                           new DataColumnDescriptor(Comments,
                                                                               SqlDbType.NVarChar, 1073741823, 0, "",
                                                                               DataColumnDescriptorOptions.None));

        public const string DateHired = "date_hired";

        public static readonly DataColumnDescriptor DateHiredColumnDescriptor
            = new DataColumnDescriptor("date_hired", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);

        public const string DateLeft = "date_left";

        public static readonly DataColumnDescriptor DateLeftColumnDescriptor
            = new DataColumnDescriptor("date_left", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);

        public const string DateEducationMet = "date_education_met";

        public static readonly DataColumnDescriptor DateEducationMetColumnDescriptor
            = new DataColumnDescriptor("date_education_met", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);

        public const string DateExamPassed = "date_exam_passed";

        public static readonly DataColumnDescriptor DateExamPassedColumnDescriptor
            = new DataColumnDescriptor("date_exam_passed", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);

        public const string DateExperienceMet = "date_experience_met";

        public static readonly DataColumnDescriptor DateExperienceMetColumnDescriptor
            = new DataColumnDescriptor("date_experience_met", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);

        public const string DateCertified = "date_certified";

        public static readonly DataColumnDescriptor DateCertifiedColumnDescriptor
            = new DataColumnDescriptor("date_certified", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);

        public const string CertificationNumber = "certification_number";

        public static readonly DataColumnDescriptor CertificationNumberColumnDescriptor
            = new DataColumnDescriptor("certification_number", SqlDbType.NVarChar, 250, 0, "", false, true);

        public const string StaffStatusKey = "staff_status_KEY";

        /// <summary>
        /// The only key column with a non-null default: new rows get the value 1 unless one is set.
        /// </summary>
        public static readonly DataColumnDescriptor StaffStatusKeyColumnDescriptor
            = new DataColumnDescriptor("staff_status_KEY", SqlDbType.Int, 10, 0, 1, false, true);

        public const string StaffLevelKey = "staff_level_KEY";

        public static readonly DataColumnDescriptor StaffLevelKeyColumnDescriptor
            = new DataColumnDescriptor("staff_level_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);

        public const string OfficeKey = "office_KEY";

        public static readonly DataColumnDescriptor OfficeKeyColumnDescriptor
            = new DataColumnDescriptor("office_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);

        public const string DepartmentKey = "department_KEY";

        public static readonly DataColumnDescriptor DepartmentKeyColumnDescriptor
            = new DataColumnDescriptor("department_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);

        public const string SupervisorStaffKey = "supervisor__staff_KEY";

        public static readonly DataColumnDescriptor SupervisorStaffKeyColumnDescriptor
            = new DataColumnDescriptor("supervisor__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);

        public const string ContactKey = "contact_KEY";

        /// <summary>
        /// The column DefaultValues fills by creating a contact row.
        /// </summary>
        public static readonly DataColumnDescriptor ContactKeyColumnDescriptor
            = new DataColumnDescriptor("contact_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

        /// <summary>
        /// These relation-name constants are plain strings. Instance does not check them the way
        /// LinkEntity.Instance checks its own.
        /// </summary>
        public const string RelationToContact = "FK_Staff__Contact";
        public const string RelationToDepartment = "FK_Staff__Department";
        public const string RelationToOffice = "FK_Staff__Office";
        public const string RelationToStaffLevel = "FK_Staff__Staff_Level";
        public const string RelationToStaffStatus = "FK_Staff__Staff_Status";
        public const string RelationToStaffRateTable = "FK_Staff__Staff_Rate_Table";

        /// <summary>
        /// Runs the staff-specific defaults first, then the base defaults. The row is updated in
        /// place.
        /// </summary>
        public override void DefaultValues([NotNull] ICommonDataService dataService, [NotNull] DataRow row)
        {
            // The "as string" cast turns DBNull into null, so a missing, DBNull or empty
            // description takes the staff_id value. For example, staff_id "S001" with description
            // DBNull leaves description "S001".
            if (string.IsNullOrEmpty(row[Description] as string)) row[Description] = row[StaffId];

            // An existing contact_KEY is kept, and no new contact is created.
            if (row.IsNull(ContactKey))
            {
                var ds = row.Table.DataSet;
                // A row whose table belongs to no DataSet gets no contact, and contact_KEY stays
                // null.
                if (ds != null)
                {
                    // The contact row is added to the same DataSet as the staff row, with
                    // ContactType.Staff and the staff row passed in.
                    var contactRow = ContactEntity.Instance.AddDefaultContactRow(dataService, ds, ContactType.Staff, row);
                    // The same "contact_KEY" name indexes both rows, because the contact table's
                    // key column carries that name.
                    row[ContactKey] = contactRow[ContactKey];
                }
            }

            base.DefaultValues(dataService, row);
        }

        public static StaffEntity Instance => instance;

        private StaffEntity()
        {
        }

        /// <summary>
        /// Staff is the child in all five relations. The contact relation uses ContactKey on both
        /// sides because the column name is shared.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds, ContactEntity._TableName, ContactKey, _TableName, ContactKey);
            DataSetTools.AddRelation(ds, DepartmentEntity._TableName, DepartmentEntity.DepartmentKey, _TableName, DepartmentKey);
            DataSetTools.AddRelation(ds, OfficeEntity._TableName, OfficeEntity.OfficeKey, _TableName, OfficeKey);
            DataSetTools.AddRelation(ds, StaffLevelEntity._TableName, StaffLevelEntity.StaffLevelKey, _TableName, StaffLevelKey);
            DataSetTools.AddRelation(ds, StaffStatusEntity._TableName, StaffStatusEntity.StaffStatusKey, _TableName, StaffStatusKey);
        }

        public override string TableName => _TableName;

        /// <summary>
        /// Here the key is named by a string constant rather than by a descriptor.
        /// </summary>
        public override string PrimaryKeyName => StaffKey;

        public override string ReadSource => _TableName;

        public override bool HasIdentifier => true;

        public override string IdentifierName => StaffId;

        /// <summary>
        /// Builds a new collection on every read. Nine tables point back through staff_KEY, and
        /// Staff_Billing_Rate points back through staff_rate_table__staff_KEY.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("Active_Filter", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("Print_Option", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("Sheet_Entry", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("Staff_Area_Rating", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("Staff_Billing_Rate", "staff_rate_table__staff_KEY", _TableName, StaffKey),
            new RelatedTableEntry("Staff_Locator", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("Staff_Rate_Table", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("Staff_Benefit", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("Staff_Security_Group", StaffKey, _TableName, StaffKey),
            new RelatedTableEntry("User_Preference", StaffKey, _TableName, StaffKey)
        });

        /// <summary>
        /// Built on the first read and then cached. It holds 25 descriptors, including the lazily
        /// created comments descriptor, so any new column must be added here too.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ??
                                                                            (_columnDescriptors =
                                                                                new DataColumnDescriptorCollection(new[]
                                                                                {
                                                                                    StaffKeyColumnDescriptor,
                                                                                    UpdateStaffKeyColumnDescriptor,
                                                                                    UpdateDateUtcColumnDescriptor,
                                                                                    StaffIdColumnDescriptor,
                                                                                    DescriptionColumnDescriptor,
                                                                                    UserNameColumnDescriptor,
                                                                                    FirstNameColumnDescriptor,
                                                                                    MiddleNameColumnDescriptor,
                                                                                    LastNameColumnDescriptor,
                                                                                    SocialSecurityNumberColumnDescriptor,
                                                                                    PhotographColumnDescriptor,
                                                                                    CommentsColumnDescriptor,
                                                                                    DateHiredColumnDescriptor,
                                                                                    DateLeftColumnDescriptor,
                                                                                    DateEducationMetColumnDescriptor,
                                                                                    DateExamPassedColumnDescriptor,
                                                                                    DateExperienceMetColumnDescriptor,
                                                                                    DateCertifiedColumnDescriptor,
                                                                                    CertificationNumberColumnDescriptor,
                                                                                    StaffStatusKeyColumnDescriptor,
                                                                                    StaffLevelKeyColumnDescriptor,
                                                                                    OfficeKeyColumnDescriptor,
                                                                                    DepartmentKeyColumnDescriptor,
                                                                                    SupervisorStaffKeyColumnDescriptor,
                                                                                    ContactKeyColumnDescriptor
                                                                                }));

        public override bool PersistChanges => true;

        /// <summary>
        /// The primary key is not treated as auto-numbered.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride => false;
        private static DataColumnDescriptorCollection _columnDescriptors;
    }
}
