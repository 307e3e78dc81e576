using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Represents the Staff_Target_Range table. Use the Instance property to 
	/// obtain an instance of this class.
	/// </summary>
	[CLSCompliant(false)]
	public class StaffTargetRangeEntity : EntityBase
	{
		#region Hide Default Constructor
		/// <summary>
		/// Prevent direct creation of an instance of this class. Use the <see cref="Instance" />
		/// property to obtain an instance of this class.
		/// </summary>
		private StaffTargetRangeEntity()
			: base()
		{
		}
		#endregion
		
		#region Sanity Check
		/// <summary>
		/// This flag makes the relation-name check in Instance run at most once per process. It is
		/// set before the comparison runs, so if the check throws, later reads of Instance skip it
		/// and return the singleton.
		/// </summary>
		private static bool _performedSanityCheck = false;
		#endregion

		#region Instance
		/// <summary>
		/// The singleton is built when the type initializes, before any sanity check runs. The
		/// private constructor keeps this the only instance.
		/// </summary>
		private static readonly StaffTargetRangeEntity _instance = new StaffTargetRangeEntity();

		/// <summary>
		/// Gets a singleton instance of this class.
		/// </summary>
		public static StaffTargetRangeEntity Instance
		{
			get
			{
				// The check runs here on first access rather than in the static constructor. A
				// mismatch therefore surfaces as an exception from Instance, not as a
				// TypeInitializationException.
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;
					// The hard-coded RelationToStaff constant must equal the name DataSetTools
					// builds from this table, the staff_KEY column and the Staff parent. Renaming
					// the table, the column or the constant without the others throws
					// InvalidOperationException on the first access. The exception message is the
					// constant's name.
					if (string.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, "Staff", "staff_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToStaff");
				}
				return _instance;
			}
		}
		#endregion

		#region Overrides and Implementation
		/// <summary>
		/// Adds any relations to the dataset as part of setup.
		/// </summary>
		/// <param name="ds">Dataset to be updated with the relations.</param>
		public override void AddRelations(DataSet ds)
		{
			// Each call passes the parent table and key first, then this child table and its
			// foreign key column. Only the Staff relation has a name constant that is checked in
			// Instance; the Billing_Rate_Type relation has no such check.
			DataSetTools.AddRelation(ds, "Billing_Rate_Type", BillingRateTypeEntity.BillingRateTypeKey, _TableName, BillingRateTypeKey);
			// The parent key is passed as the literal "staff_KEY". It must stay in step with the
			// literal used in the Instance check, or the built relation name will differ from
			// RelationToStaff.
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey);
		}

		/// <summary>
		/// Gets the table name.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key field.
		/// </summary>
		public override string PrimaryKeyName { get { return StaffTargetRangeKey; } }

		/// <summary>
		/// Gets the source table/view to use when reading rows for this entity.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }


		/// <summary>
		/// Gets the related tables contained in this entity and their foreign key(s).
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// The collection is empty, so no child tables are declared as referencing
				// Staff_Target_Range. A new collection is created on every read.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry[]
					{
					});
			}
		}

		private static DataColumnDescriptorCollection _columnDescriptors = null;
		/// <summary>
		/// Gets the data column information needed for this entity. This information is used
		/// to create the columns in the appropriate dataset.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{ 
				// The descriptor collection is built on first use and cached in a static field, so
				// every caller shares one instance.
				if (_columnDescriptors == null)
				{
					// The array order is the order the collection receives the columns. The date
					// columns suggest a half-open range: a row covers dates from
					// lower_date_inclusive up to but not including upper_date_exclusive, and
					// ending_date is stored separately. For example, a range ending on day N has
					// an upper bound of day N+1 if ending_date is that last covered day. Only
					// billing_rate_type_KEY allows DBNull. billable_percent is decimal(7,6), so
					// its largest value is 9.999999, and it defaults to 1.0. Each target_hours
					// column is decimal(4,2), so it holds at most 99.99 and defaults to 0.
					// billable_amount is decimal(17,2) and defaults to 0.0.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] 
					{ 
						StaffTargetRangeKey, 
						StaffKey, 
						LowerDateInclusive, 
						EndingDate, 
						UpperDateExclusive, 
						BillablePercent, 
						BillableAmount, 
						BillableAmountIsOverridden, 
						BillingRateTypeKey, 
						TargetHoursSunday, 
						TargetHoursMonday, 
						TargetHoursTuesday, 
						TargetHoursWednesday, 
						TargetHoursThursday, 
						TargetHoursFriday, 
						TargetHoursSaturday 
					});
				}
				// The same cached collection is returned on every call after the first.
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets whether or not changes to the data in this entity should be persisted
		/// to its associated database table.
		/// </summary>
		public override bool PersistChanges { get { return true; } }

		#region public Nullable<bool> PrimaryKeyAutoNumberOverride { get }
		/// <summary>
		/// Returns a Nullable boolean indicating whether or not
		/// the value of the property specified by 
		/// <see cref="EntityBase.PrimaryKeyName" /> is automatically
		/// numbered by the database. A return value of <span class="code">null</span> (Nothing in
		/// Visual Basic) indicates that this entity's behavior should be determined
		/// by examining the metadata of the database table.
		/// </summary>
		/// <returns>The Nullable boolean.</returns>
		/// <value>The Nullable boolean.</value>
		public override Nullable<bool> PrimaryKeyAutoNumberOverride { get { return false; } }
		#endregion

		#endregion

		#region Constants

		/// <summary>
		/// The name of the table.
		/// </summary>
		public const string _TableName = "Staff_Target_Range";
		/// <summary>
		/// The name of the relation to Staff using the default relation name.
		/// </summary>
		public const string RelationToStaff = "FK_Staff_Target_Range__Staff";

		#endregion

		#region Column Descriptors
		/// <summary>
		/// The description of the staff_target_range_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor StaffTargetRangeKey = new DataColumnDescriptor("staff_target_range_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the staff_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the lower_date_inclusive column.
		/// </summary>
		public static readonly DataColumnDescriptor LowerDateInclusive = new DataColumnDescriptor("lower_date_inclusive", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the ending_date column.
		/// </summary>
		public static readonly DataColumnDescriptor EndingDate = new DataColumnDescriptor("ending_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the upper_date_exclusive column.
		/// </summary>
		public static readonly DataColumnDescriptor UpperDateExclusive = new DataColumnDescriptor("upper_date_exclusive", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the billable_percent column.
		/// </summary>
		public static readonly DataColumnDescriptor BillablePercent = new DataColumnDescriptor("billable_percent", SqlDbType.Decimal, 7, 6, null, 1.0d, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the billable_amount column.
		/// </summary>
		public static readonly DataColumnDescriptor BillableAmount = new DataColumnDescriptor("billable_amount", SqlDbType.Decimal, 17, 2, null, 0.0d, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the billable_amount_is_overridden column.
		/// </summary>
		public static readonly DataColumnDescriptor BillableAmountIsOverridden = new DataColumnDescriptor("billable_amount_is_overridden", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the billing_rate_type_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor BillingRateTypeKey = new DataColumnDescriptor("billing_rate_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The description of the target_hours_sunday column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHoursSunday = new DataColumnDescriptor("target_hours_sunday", SqlDbType.Decimal, 4, 2, null, 0, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the target_hours_monday column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHoursMonday = new DataColumnDescriptor("target_hours_monday", SqlDbType.Decimal, 4, 2, null, 0, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the target_hours_tuesday column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHoursTuesday = new DataColumnDescriptor("target_hours_tuesday", SqlDbType.Decimal, 4, 2, null, 0, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the target_hours_wednesday column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHoursWednesday = new DataColumnDescriptor("target_hours_wednesday", SqlDbType.Decimal, 4, 2, null, 0, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the target_hours_thursday column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHoursThursday = new DataColumnDescriptor("target_hours_thursday", SqlDbType.Decimal, 4, 2, null, 0, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the target_hours_friday column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHoursFriday = new DataColumnDescriptor("target_hours_friday", SqlDbType.Decimal, 4, 2, null, 0, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the target_hours_saturday column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetHoursSaturday = new DataColumnDescriptor("target_hours_saturday", SqlDbType.Decimal, 4, 2, null, 0, DataColumnDescriptorOptions.None);
		#endregion
	}
	/// <summary>
	/// Represents the Task_Template_Assignment table. Use the Instance property to 
	/// obtain an instance of this class.
	/// </summary>
	[CLSCompliant(false)]
	public class TaskTemplateAssignmentEntity : EntityBase
	{
		#region Hide Default Constructor
		/// <summary>
		/// Prevent direct creation of an instance of this class. Use the <see cref="Instance" />
		/// property to obtain an instance of this class.
		/// </summary>
		private TaskTemplateAssignmentEntity()
			: base()
		{
		}
		#endregion
		
		#region Sanity Check
		/// <summary>
		/// This flag works as in the other entities: it is set before the checks, so a failed check
		/// throws only on the first access.
		/// </summary>
		private static bool _performedSanityCheck = false;
		#endregion

		#region Instance
		private static readonly TaskTemplateAssignmentEntity _instance = new TaskTemplateAssignmentEntity();

		/// <summary>
		/// Gets a singleton instance of this class.
		/// </summary>
		public static TaskTemplateAssignmentEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;
					// Both relation-name constants are checked in turn. The Staff check runs
					// first, so a mismatch in both reports only RelationToStaff.
					if (string.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, "Staff", "staff_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToStaff");
					// The Task_Template parent name and its task_template_KEY key must match the
					// literals passed to AddRelations below.
					if (string.Compare(RelationToTaskTemplate, DataSetTools.BuildRelationName(_TableName, TaskTemplateKey, "Task_Template", "task_template_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToTaskTemplate");
				}
				return _instance;
			}
		}
		#endregion

		#region Overrides and Implementation
		/// <summary>
		/// Adds any relations to the dataset as part of setup.
		/// </summary>
		/// <param name="ds">Dataset to be updated with the relations.</param>
		public override void AddRelations(DataSet ds)
		{
			// Each relation here must keep the same parent table and key literals as the matching
			// check in Instance.
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey);
			DataSetTools.AddRelation(ds, "Task_Template", "task_template_KEY", _TableName, TaskTemplateKey);
		}

		/// <summary>
		/// Gets the table name.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key field.
		/// </summary>
		public override string PrimaryKeyName { get { return TaskTemplateAssignmentKey; } }

		/// <summary>
		/// Gets the source table/view to use when reading rows for this entity.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }



		private static DataColumnDescriptorCollection _columnDescriptors = null;
		/// <summary>
		/// Gets the data column information needed for this entity. This information is used
		/// to create the columns in the appropriate dataset.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{ 
				if (_columnDescriptors == null)
				{
					// Only update__staff_KEY and update_date_utc allow DBNull. update__staff_KEY
					// still defaults to 0 rather than DBNull. budgeted_hours is decimal(9,2), so
					// its largest value is 9999999.99, and it defaults to 0. is_primary_assignment
					// defaults to false.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] 
					{ 
						TaskTemplateAssignmentKey, 
						UpdateStaffKey, 
						UpdateDateUtc, 
						StaffKey, 
						TaskTemplateKey, 
						BudgetedHours, 
						IsPrimaryAssignment 
					});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets whether or not changes to the data in this entity should be persisted
		/// to its associated database table.
		/// </summary>
		public override bool PersistChanges { get { return true; } }

		#region public Nullable<bool> PrimaryKeyAutoNumberOverride { get }
		/// <summary>
		/// Returns a Nullable boolean indicating whether or not
		/// the value of the property specified by 
		/// <see cref="EntityBase.PrimaryKeyName" /> is automatically
		/// numbered by the database. A return value of <span class="code">null</span> (Nothing in
		/// Visual Basic) indicates that this entity's behavior should be determined
		/// by examining the metadata of the database table.
		/// </summary>
		/// <returns>The Nullable boolean.</returns>
		/// <value>The Nullable boolean.</value>
		public override Nullable<bool> PrimaryKeyAutoNumberOverride { get { return false; } }
		#endregion

		#endregion

		#region Constants

		/// <summary>
		/// The name of the table.
		/// </summary>
		public const string _TableName = "Task_Template_Assignment";
		/// <summary>
		/// The name of the relation to Staff using the default relation name.
		/// </summary>
		public const string RelationToStaff = "FK_Task_Template_Assignment__Staff";
		/// <summary>
		/// The name of the relation to Task_Template using the default relation name.
		/// </summary>
		public const string RelationToTaskTemplate = "FK_Task_Template_Assignment__Task_Template";

		#endregion

		#region Column Descriptors
		/// <summary>
		/// The description of the task_template_assignment_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor TaskTemplateAssignmentKey = new DataColumnDescriptor("task_template_assignment_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the update__staff_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The description of the update_date_utc column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The description of the staff_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the task_template_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor TaskTemplateKey = new DataColumnDescriptor("task_template_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the budgeted_hours column.
		/// </summary>
		public static readonly DataColumnDescriptor BudgetedHours = new DataColumnDescriptor("budgeted_hours", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the is_primary_assignment column.
		/// </summary>
		public static readonly DataColumnDescriptor IsPrimaryAssignment = new DataColumnDescriptor("is_primary_assignment", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		#endregion
	}
	/// <summary>
	/// Represents the User_Session_Status table. Use the Instance property to 
	/// obtain an instance of this class.
	/// </summary>
	[CLSCompliant(false)]
	public class UserSessionStatusEntity : EntityBase
	{
		#region Hide Default Constructor
		/// <summary>
		/// Prevent direct creation of an instance of this class. Use the <see cref="Instance" />
		/// property to obtain an instance of this class.
		/// </summary>
		private UserSessionStatusEntity()
			: base()
		{
		}
		#endregion
		
		#region Instance
		/// <summary>
		/// This entity has no relation-name constants, so its Instance getter has no sanity check.
		/// </summary>
		private static readonly UserSessionStatusEntity _instance = new UserSessionStatusEntity();

		/// <summary>
		/// Gets a singleton instance of this class.
		/// </summary>
		public static UserSessionStatusEntity Instance
		{
			get
			{
				return _instance;
			}
		}
		#endregion

		#region Overrides and Implementation

		/// <summary>
		/// Gets the table name.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key field.
		/// </summary>
		public override string PrimaryKeyName { get { return UserSessionStatusKey; } }

		/// <summary>
		/// Gets the source table/view to use when reading rows for this entity.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }


		/// <summary>
		/// Indicates whether or not this object has an identifier column.
		/// </summary>
		public override bool HasIdentifier { get { return true; } }

		/// <summary>
		/// Gets the identifier name.
		/// </summary>
		public override string IdentifierName { get { return Description; } }


		/// <summary>
		/// Gets the related tables contained in this entity and their foreign key(s).
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// This declares that User_Session references this table through
				// user_session_status_KEY. A new collection is built on every read.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry[]
					{
						new RelatedTableEntry("User_Session", "user_session_status_KEY", _TableName, UserSessionStatusKey) 
					});
			}
		}

		private static DataColumnDescriptorCollection _columnDescriptors = null;
		/// <summary>
		/// Gets the data column information needed for this entity. This information is used
		/// to create the columns in the appropriate dataset.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{ 
				if (_columnDescriptors == null)
				{
					// Both columns are marked IsReadOnly, and PersistChanges returns false, so
					// rows of this table are not written back. description is nvarchar(250) with
					// the Latin1_General_CI_AS collation, and it serves as the identifier column.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] 
					{ 
						UserSessionStatusKey, 
						Description 
					});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets whether or not changes to the data in this entity should be persisted
		/// to its associated database table.
		/// </summary>
		public override bool PersistChanges { get { return false; } }

		#region public Nullable<bool> PrimaryKeyAutoNumberOverride { get }
		/// <summary>
		/// Returns a Nullable boolean indicating whether or not
		/// the value of the property specified by 
		/// <see cref="EntityBase.PrimaryKeyName" /> is automatically
		/// numbered by the database. A return value of <span class="code">null</span> (Nothing in
		/// Visual Basic) indicates that this entity's behavior should be determined
		/// by examining the metadata of the database table.
		/// </summary>
		/// <returns>The Nullable boolean.</returns>
		/// <value>The Nullable boolean.</value>
		public override Nullable<bool> PrimaryKeyAutoNumberOverride { get { return false; } }
		#endregion

		#endregion

		#region Constants

		/// <summary>
		/// The name of the table.
		/// </summary>
		public const string _TableName = "User_Session_Status";

		#endregion

		#region Column Descriptors
		/// <summary>
		/// The description of the user_session_status_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor UserSessionStatusKey = new DataColumnDescriptor("user_session_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsReadOnly);
		/// <summary>
		/// The description of the description column.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.IsReadOnly);
		#endregion
	}
	/// <summary>
	/// Represents the Valid_Date table. Use the Instance property to 
	/// obtain an instance of this class.
	/// </summary>
	[CLSCompliant(false)]
	public class ValidDateEntity : EntityBase
	{
		#region Hide Default Constructor
		/// <summary>
		/// Prevent direct creation of an instance of this class. Use the <see cref="Instance" />
		/// property to obtain an instance of this class.
		/// </summary>
		private ValidDateEntity()
			: base()
		{
		}
		#endregion
		
		#region Instance
		/// <summary>
		/// There is no sanity check here, because Valid_Date declares no relations.
		/// </summary>
		private static readonly ValidDateEntity _instance = new ValidDateEntity();

		/// <summary>
		/// Gets a singleton instance of this class.
		/// </summary>
		public static ValidDateEntity Instance
		{
			get
			{
				return _instance;
			}
		}
		#endregion

		#region Overrides and Implementation

		/// <summary>
		/// Gets the table name.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key field.
		/// </summary>
		public override string PrimaryKeyName { get { return ValidDateKey; } }

		/// <summary>
		/// Gets the source table/view to use when reading rows for this entity.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }



		private static DataColumnDescriptorCollection _columnDescriptors = null;
		/// <summary>
		/// Gets the data column information needed for this entity. This information is used
		/// to create the columns in the appropriate dataset.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{ 
				if (_columnDescriptors == null)
				{
					// valid_date is listed before its key, so code that depends on position sees
					// the date first. Both columns are read-only, and PersistChanges is false.
					// valid_date is smalldatetime and has no DBNull option.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] 
					{ 
						ValidDate, 
						ValidDateKey 
					});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets whether or not changes to the data in this entity should be persisted
		/// to its associated database table.
		/// </summary>
		public override bool PersistChanges { get { return false; } }

		#region public Nullable<bool> PrimaryKeyAutoNumberOverride { get }
		/// <summary>
		/// Returns a Nullable boolean indicating whether or not
		/// the value of the property specified by 
		/// <see cref="EntityBase.PrimaryKeyName" /> is automatically
		/// numbered by the database. A return value of <span class="code">null</span> (Nothing in
		/// Visual Basic) indicates that this entity's behavior should be determined
		/// by examining the metadata of the database table.
		/// </summary>
		/// <returns>The Nullable boolean.</returns>
		/// <value>The Nullable boolean.</value>
		public override Nullable<bool> PrimaryKeyAutoNumberOverride { get { return false; } }
		#endregion

		#endregion

		#region Constants

		/// <summary>
		/// The name of the table.
		/// </summary>
		public const string _TableName = "Valid_Date";

		#endregion

		#region Column Descriptors
		/// <summary>
		/// The description of the valid_date column.
		/// </summary>
		public static readonly DataColumnDescriptor ValidDate = new DataColumnDescriptor("valid_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsReadOnly);
		/// <summary>
		/// The description of the valid_date_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor ValidDateKey = new DataColumnDescriptor("valid_date_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsReadOnly);
		#endregion
	}
	/// <summary>
	/// Represents the Accounts_Receivable_Recap_Portlet_Data table. Use the Instance property to 
	/// obtain an instance of this class.
	/// </summary>
	[CLSCompliant(false)]
	public class AccountsReceivableRecapPortletDataEntity : EntityBase
	{
		#region Hide Default Constructor
		/// <summary>
		/// Prevent direct creation of an instance of this class. Use the <see cref="Instance" />
		/// property to obtain an instance of this class.
		/// </summary>
		private AccountsReceivableRecapPortletDataEntity()
			: base()
		{
		}
		#endregion

		#region Instance
		/// <summary>
		/// This field lacks the leading underscore used by the other entities. It still holds the
		/// only instance.
		/// </summary>
		private static readonly AccountsReceivableRecapPortletDataEntity instance = new AccountsReceivableRecapPortletDataEntity();

		/// <summary>
		/// Gets a singleton instance of this class.
		/// </summary>
		public static AccountsReceivableRecapPortletDataEntity Instance
		{
			get
			{
				return instance;
			}
		}
		#endregion

		#region Overrides and Implementation

		/// <summary>
		/// Gets the table name.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key field.
		/// </summary>
		public override string PrimaryKeyName { get { return string.Empty; } }


		/// <summary>
		/// The six figure descriptors below use a different constructor overload from the other
		/// entities and are created lazily on first read. Each is decimal(38,2), the widest decimal
		/// SQL Server allows, with two places after the point.
		/// </summary>
		private static DataColumnDescriptor _BeginningBalanceColumnDescriptor = null;
		/// <summary>
		/// Gets a data column descriptor which can be used to create the column in the appropriate dataset.
		/// </summary>
		public static DataColumnDescriptor BeginningBalance
		{
			get
			{ 
				if (_BeginningBalanceColumnDescriptor == null)
				{
					// The meaning of the trailing DBNull.Value, true and false arguments depends
					// on this overload of DataColumnDescriptor. They are kept the same for all six
					// figures.
					_BeginningBalanceColumnDescriptor = new DataColumnDescriptor("beginning_balance", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}
				return _BeginningBalanceColumnDescriptor;
			}
		}

		private static DataColumnDescriptor _InvoiceColumnDescriptor = null;
		/// <summary>
		/// Gets a data column descriptor which can be used to create the column in the appropriate dataset.
		/// </summary>
		public static DataColumnDescriptor Invoice
		{
			get
			{ 
				if (_InvoiceColumnDescriptor == null)
				{
					_InvoiceColumnDescriptor = new DataColumnDescriptor("invoice", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}
				return _InvoiceColumnDescriptor;
			}
		}

		private static DataColumnDescriptor _AccountsReceivableReceivedColumnDescriptor = null;
		/// <summary>
		/// Gets a data column descriptor which can be used to create the column in the appropriate dataset.
		/// </summary>
		public static DataColumnDescriptor AccountsReceivableReceived
		{
			get
			{ 
				if (_AccountsReceivableReceivedColumnDescriptor == null)
				{
					_AccountsReceivableReceivedColumnDescriptor = new DataColumnDescriptor("ar_received", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}
				return _AccountsReceivableReceivedColumnDescriptor;
			}
		}

		private static DataColumnDescriptor _AccountsReceivableAdjustmentColumnDescriptor = null;
		/// <summary>
		/// Gets a data column descriptor which can be used to create the column in the appropriate dataset.
		/// </summary>
		public static DataColumnDescriptor AccountsReceivableAdjustment
		{
			get
			{ 
				if (_AccountsReceivableAdjustmentColumnDescriptor == null)
				{
					_AccountsReceivableAdjustmentColumnDescriptor = new DataColumnDescriptor("ar_adjustment", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}
				return _AccountsReceivableAdjustmentColumnDescriptor;
			}
		}

		private static DataColumnDescriptor _AccountsReceivableServiceChargeColumnDescriptor = null;
		/// <summary>
		/// Gets a data column descriptor which can be used to create the column in the appropriate dataset.
		/// </summary>
		public static DataColumnDescriptor AccountsReceivableServiceCharge
		{
			get
			{ 
				if (_AccountsReceivableServiceChargeColumnDescriptor == null)
				{
					_AccountsReceivableServiceChargeColumnDescriptor = new DataColumnDescriptor("ar_service_charge", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}
				return _AccountsReceivableServiceChargeColumnDescriptor;
			}
		}

		private static DataColumnDescriptor _EndingBalanceColumnDescriptor = null;
		/// <summary>
		/// Gets a data column descriptor which can be used to create the column in the appropriate dataset.
		/// </summary>
		public static DataColumnDescriptor EndingBalance
		{
			get
			{ 
				if (_EndingBalanceColumnDescriptor == null)
				{
					_EndingBalanceColumnDescriptor = new DataColumnDescriptor("ending_balance", SqlDbType.Decimal, 38, 2, DBNull.Value, true, false);
				}
				return _EndingBalanceColumnDescriptor;
			}
		}

		/// <summary>
		/// Relates the accounts receivable recap portlet data table to its parameters.
		/// </summary>
		public static class Parameters
		{
			/// <summary>
			/// The lower date parameter.
			/// </summary>
			public const string LowerDate = "lower_date";
			/// <summary>
			/// The upper date parameter.
			/// </summary>
			public const string UpperDate = "upper_date";
			/// <summary>
			/// The client key parameter.
			/// </summary>
			public const string ClientKey = "Client Key";
			/// <summary>
			/// The include client family parameter.
			/// </summary>
			public const string IncludeClientFamily = "Include Client Family";
			/// <summary>
			/// The use client filter parameter.
			/// </summary>
			public const string UseClientFilter = "Use Client Filter";
		}

		private static DataColumnDescriptorCollection _columnDescriptors = null;
		/// <summary>
		/// Gets the data column information needed for this entity. This information is used
		/// to create the columns in the appropriate dataset.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{ 
				if (_columnDescriptors == null)
				{
					// The columns are listed in the order beginning balance, invoice, received,
					// adjustment, service charge, ending balance. Reading them gets the
					// descriptors above and so creates any that have not been built yet.
					// PersistChanges is false, so these figures are only read.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] 
					{ 
						BeginningBalance, 
						Invoice, 
						AccountsReceivableReceived, 
						AccountsReceivableAdjustment, 
						AccountsReceivableServiceCharge, 
						EndingBalance 
					});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets whether or not changes to the data in this entity should be persisted
		/// to its associated database table.
		/// </summary>
		public override bool PersistChanges { get { return false; } }

		#endregion

		#region Constants

		/// <summary>
		/// The name of the table.
		/// </summary>
		public const string _TableName = "Accounts_Receivable_Recap_Portlet_Data";

		#endregion
	}
	/// <summary>
	/// Represents the Active_Filter table. Use the Instance property to 
	/// obtain an instance of this class.
	/// </summary>
	[CLSCompliant(false)]
	public class ActiveFilterEntity : EntityBase
	{
		#region Hide Default Constructor
		/// <summary>
		/// Prevent direct creation of an instance of this class. Use the <see cref="Instance" />
		/// property to obtain an instance of this class.
		/// </summary>
		private ActiveFilterEntity()
			: base()
		{
		}
		#endregion
		
		#region Sanity Check
		/// <summary>
		/// The flag is set before checking, so a failure throws only on the first access to
		/// Instance.
		/// </summary>
		private static bool _performedSanityCheck = false;
		#endregion

		#region Instance
		private static readonly ActiveFilterEntity _instance = new ActiveFilterEntity();

		/// <summary>
		/// Gets a singleton instance of this class.
		/// </summary>
		public static ActiveFilterEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;
					// The Filter relation is checked before the Staff relation. Each constant must
					// equal the name built from Active_Filter, this class's key column and the
					// literal parent table and key.
					if (string.Compare(RelationToFilter, DataSetTools.BuildRelationName(_TableName, FilterKey, "Filter", "filter_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToFilter");
					if (string.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, "Staff", "staff_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToStaff");
				}
				return _instance;
			}
		}
		#endregion

		#region Overrides and Implementation
		/// <summary>
		/// Adds any relations to the dataset as part of setup.
		/// </summary>
		/// <param name="ds">Dataset to be updated with the relations.</param>
		public override void AddRelations(DataSet ds)
		{
			// The parent literals "Filter"/"filter_KEY" and "Staff"/"staff_KEY" must match those
			// used in the Instance checks.
			DataSetTools.AddRelation(ds, "Filter", "filter_KEY", _TableName, FilterKey);
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey);
		}

		/// <summary>
		/// Gets the table name.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key field.
		/// </summary>
		public override string PrimaryKeyName { get { return ActiveFilterKey; } }

		/// <summary>
		/// Gets the source table/view to use when reading rows for this entity.
		/// </summary>
		public override string ReadSource { get { return "Active_Filter_View"; } }


		/// <summary>
		/// Indicates whether or not this object has an identifier column.
		/// </summary>
		public override bool HasIdentifier { get { return true; } }

		/// <summary>
		/// Gets the identifier name.
		/// </summary>
		public override string IdentifierName { get { return Description; } }



		private static DataColumnDescriptorCollection _columnDescriptors = null;
		/// <summary>
		/// Gets the data column information needed for this entity. This information is used
		/// to create the columns in the appropriate dataset.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{ 
				if (_columnDescriptors == null)
				{
					// filter__filter_type__list_name is nvarchar(128), allows DBNull and is
					// read-only, so it is not written back to Active_Filter. description is
					// nvarchar(250), defaults to an empty string and is the identifier column.
					// update__staff_KEY here defaults to DBNull, unlike in
					// Task_Template_Assignment, where it defaults to 0.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] 
					{ 
						ActiveFilterKey, 
						UpdateStaffKey, 
						UpdateDateUtc, 
						StaffKey, 
						FilterKey, 
						Description, 
						FilterFilterTypeListName 
					});
				}
				// The collection is cached after the first build, so every caller shares it.
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets whether or not changes to the data in this entity should be persisted
		/// to its associated database table.
		/// </summary>
		public override bool PersistChanges { get { return true; } }

		#endregion

		#region Constants

		/// <summary>
		/// The name of the table.
		/// </summary>
		public const string _TableName = "Active_Filter";
		/// <summary>
		/// The name of the relation to Filter using the default relation name.
		/// </summary>
		public const string RelationToFilter = "FK_Active_Filter__Filter";
		/// <summary>
		/// The name of the relation to Staff using the default relation name.
		/// </summary>
		public const string RelationToStaff = "FK_Active_Filter__Staff";

		#endregion

		#region Column Descriptors
		/// <summary>
		/// The description of the active_filter_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor ActiveFilterKey = new DataColumnDescriptor("active_filter_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the update__staff_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The description of the update_date_utc column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The description of the staff_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the filter_KEY column.
		/// </summary>
		public static readonly DataColumnDescriptor FilterKey = new DataColumnDescriptor("filter_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the description column.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		/// <summary>
		/// The description of the filter__filter_type__list_name column.
		/// </summary>
		public static readonly DataColumnDescriptor FilterFilterTypeListName = new DataColumnDescriptor("filter__filter_type__list_name", SqlDbType.NVarChar, 128, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.AllowDBNull | DataColumnDescriptorOptions.IsReadOnly);
		#endregion
	}
}
