using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
   /// <summary>
   ///   Status_Event
   /// </summary> 
   [CLSCompliant(false)]
   public class StatusEventEntity : EntityBase
   {

	   #region Instance Methods

		/// <summary>
		/// Singleton instance of the <see cref="StatusEventEntity" /> class.
		/// </summary>
		private StatusEventEntity()
		{
		}

	   #endregion

	   #region Instance Properties

		/// <summary>
		///    Singleton instance of the <see cref="StatusEventEntity" /> class.
		/// </summary>
		public static StatusEventEntity Instance
		{
			// The first read of Instance checks that the relation constants match the names
			// DataSetTools builds. If either differs, it throws InvalidOperationException.
			get
			{
			    if (!_performedSanityCheck)
			    {
			        // The flag is set before the checks run. If a check throws, later reads skip
			        // it and return the instance without checking again.
			        _performedSanityCheck = true;
			        // Ordinal comparison, so any difference in case between the constant and the
			        // built name also fails.
			        if (string.Compare(RelationToIntegrationApplication, DataSetTools.BuildRelationName(_TableName, IntegrationApplicationKey, @"Integration_Application", IntegrationApplicationEntity.IntegrationApplicationKey), StringComparison.Ordinal) != 0)
			            throw new InvalidOperationException("RelationToIntegrationApplication");
			        if (string.Compare(RelationToStatusEventType, DataSetTools.BuildRelationName(_TableName, StatusEventTypeKey, @"Status_Event_Type", StatusEventTypeEntity.StatusEventTypeKey), StringComparison.Ordinal) != 0)
			            throw new InvalidOperationException("RelationToStatusEventType");
			    }
			    return _instance;
			}
		}
		
		/// <summary>
		/// Adds relations for the <tt>Status_Event</tt> table to the specified dataset.
		/// It is not necessary to call this method if using Entity and ListSupervisor.
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		public override void AddRelations(DataSet ds)
		{
			// Integration_Application is the parent table and Status_Event the child. Both tables
			// must already be in the dataset.
			DataSetTools.AddRelation(
				ds, 
				/* Parent table name   */ @"Integration_Application",
				/* Parent column name  */ IntegrationApplicationEntity.IntegrationApplicationKey, 
				/* Child table name    */ _TableName,
				/* Child column name   */ IntegrationApplicationKey
			);
			// A Status_Event_Type row is the parent of many Status_Event rows through
			// status_event_type_KEY.
			DataSetTools.AddRelation(
				ds, 
				/* Parent table name   */ @"Status_Event_Type",
				/* Parent column name  */ StatusEventTypeEntity.StatusEventTypeKey, 
				/* Child table name    */ _TableName,
				/* Child column name   */ StatusEventTypeKey
			);
		}

	  /// <summary>
	  /// Database table name.
	  /// </summary>
	  public override string TableName
		{
			get { return _TableName; }
		}

		/// <summary>
		///    Primary key column name.
		/// </summary>
		public override string PrimaryKeyName
		{
			get { return StatusEventKey; }
		}

	   /// <summary>
		/// Name of data source (view, query, stored procedure) used to read rows.
		/// </summary>
		public override string ReadSource
		{
			get { return _TableName; }
		}

		/// <summary>
		/// <tt>true</tt> if there is an identifier property/column, and <tt>false</tt> otherwise.
		/// </summary>
		public override bool HasIdentifier
		{
			get { return true; }
		}

	   /// <summary>
      /// A human-readable descriptive name or identifier for the entity.
	   /// </summary>
	      public override string IdentifierName
		{
			// The description, up to 50 characters and compared case-sensitively, is the name
			// users see for a row.
			get { return Description; }
		}

		/// <summary>
		/// Related Tables
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Client_Status_Event refers to this table through status_event_KEY. A new
				// collection is built on every read.
				return new RelatedTableEntryCollection(
                    new RelatedTableEntry(@"Client_Status_Event", @"status_event_KEY", _TableName, StatusEventKey)
				);
			}
		}

		/// <summary>
		/// Column descriptors.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// row_version is a Timestamp and is read only. It is set by the server, not by
				// this code.
				if (_columnDescriptors == null) 
					_columnDescriptors = new DataColumnDescriptorCollection(
                    StatusEventKey,
                    RowVersion,
                    UpdateStaffKey,
                    UpdateDateUtc,
                    Description,
                    StatusEventTypeKey,
                    IntegrationApplicationKey,
                    StatusEventCode
					);
				return _columnDescriptors;
			}
		}

	   /// <summary>
	   /// {@inheritDoc}
	   /// </summary>
	   public override bool PersistChanges
	   {
		   // Changes are saved, except for the read-only columns: row_version, the update staff
		   // key and the update time.
		   get { return true; }
	   }


		#endregion

		#region Constants

		/// <summary>
		/// Database table name. Value = <tt>"{this.TableName}"</tt>.
		/// </summary>
		public const string _TableName = @"Status_Event";

		/// <summary>
		/// The name of the relation from <tt>Status_Event__Integration_Application</tt> to <tt>FK_Status_Event__Integration_Application</tt>.
		/// </summary>
		public const string RelationToIntegrationApplication = @"FK_Status_Event__Integration_Application";
		/// <summary>
		/// The name of the relation from <tt>Status_Event__Status_Event_Type</tt> to <tt>FK_Status_Event__Status_Event_Type</tt>.
		/// </summary>
		public const string RelationToStatusEventType = @"FK_Status_Event__Status_Event_Type";

		#endregion

		#region Private Fields

		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static readonly StatusEventEntity _instance = new StatusEventEntity();

		/// <summary>
		/// Indicates if <see cref="Instance" /> has performed a
		/// sanity check on the relations.
		/// </summary>
		private static bool _performedSanityCheck;

		/// <summary>
		/// Column descriptors.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

	#endregion

		#region Column Descriptors

		/// <summary>
		///    Provides information about the primary key, <tt>status_event_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor StatusEventKey = new DataColumnDescriptor(
			/* Column name         */ "status_event_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			/* Options             */ DataColumnDescriptorOptions.None
			);

		/// <summary>
		///    Provides information about the column, <tt>row_version</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor(
			/* Column name         */ "row_version",
			/* SQL data type       */ SqlDbType.Timestamp,
			/* Size                */ 0,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			DataColumnDescriptorOptions.AllowDBNull
			);

		/// <summary>
		///    Provides information about the foreign key, <tt>update__staff_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
			/* Column name         */ "update__staff_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ 0,
			DataColumnDescriptorOptions.AllowDBNull
			);

		/// <summary>
		///    Provides information about the column, <tt>update_date_utc</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
			/* Column name         */ "update_date_utc",
			/* SQL data type       */ SqlDbType.DateTime,
			/* Size                */ 23,
			/* Precision           */ 3,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			DataColumnDescriptorOptions.AllowDBNull
			);

		/// <summary>
		///    Provides information about the column, <tt>description</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
			/* Column name         */ "description",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 50,
			/* Precision           */ 0,
			/* Collation           */ string.Intern(@"Latin1_General_CS_AS"),
			/* Default value       */ @"",
			/* Options             */ DataColumnDescriptorOptions.None
			);

		/// <summary>
		///    Provides information about the foreign key, <tt>status_event_type_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor StatusEventTypeKey = new DataColumnDescriptor(
			/* Column name         */ "status_event_type_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			/* Options             */ DataColumnDescriptorOptions.None
			);

		/// <summary>
		///    Provides information about the foreign key, <tt>integration_application_KEY</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor IntegrationApplicationKey = new DataColumnDescriptor(
			/* Column name         */ "integration_application_KEY",
			/* SQL data type       */ SqlDbType.Int,
			/* Size                */ 10,
			/* Precision           */ 0,
			/* Collation           */ null,
			/* Default value       */ DBNull.Value,
			/* Options             */ DataColumnDescriptorOptions.None
			);

		/// <summary>
		///    Provides information about the column, <tt>status_event_code</tt> column.
		/// </summary>
		public static readonly DataColumnDescriptor StatusEventCode = new DataColumnDescriptor(
			/* Column name         */ "status_event_code",
			/* SQL data type       */ SqlDbType.NVarChar,
			/* Size                */ 11,
			/* Precision           */ 0,
			/* Collation           */ string.Intern(@"Latin1_General_CS_AS"),
			/* Default value       */ @"",
			/* Options             */ DataColumnDescriptorOptions.None
			);

		#endregion

	}

}
