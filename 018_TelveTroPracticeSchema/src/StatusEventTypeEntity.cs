using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///   Status_Event_Type
	/// </summary> 
	/// <remarks>
	///  This describes how a status of a client, job, project, engagement, etc can be affected. For example a new project in draft status sets the 0 receivables flag
	/// </remarks>
	[CLSCompliant(false)]
	public class StatusEventTypeEntity : EntityBase
	{
	   #region Instance Methods

	   /// <summary>
		/// Singleton instance of the <see cref="StatusEventTypeEntity" /> class.
		/// </summary>
		private StatusEventTypeEntity() {}

	   #endregion

	   #region Instance Properties

	   /// <summary>
		///    Singleton instance of the <see cref="StatusEventTypeEntity" /> class.
		/// </summary>
		public static StatusEventTypeEntity Instance
		{
			// No relation sanity check runs here, because this table declares no foreign keys of
			// its own.
			get { return _instance; }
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
			// status_event_type_KEY is the primary key here and the foreign key in Status_Event.
			get { return StatusEventTypeKey; }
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
			// The description, up to 250 characters and compared without regard to case, is the
			// name users see.
			get { return Description; }
		}

		/// <summary>
		/// Related Tables
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Status_Event rows point here through status_event_type_KEY. A new collection is
				// returned on every read.
				return new RelatedTableEntryCollection(
                    new RelatedTableEntry(@"Status_Event", @"status_event_type_KEY", _TableName, StatusEventTypeKey)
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
				// The same audit columns as Status_Event: row version, update staff and update
				// time, all read only.
				if (_columnDescriptors == null) 
					_columnDescriptors = new DataColumnDescriptorCollection(
                    StatusEventTypeKey,
                    RowVersion,
                    UpdateStaffKey,
                    UpdateDateUtc,
                    Description
					);
				return _columnDescriptors;
			}
		}

	   /// <summary>
	   /// {@inheritDoc}
	   /// </summary>
	   public override bool PersistChanges
	   {
		   // Changes are saved, except for the read-only audit columns.
		   get { return true; }
	   }


		#endregion

		#region Constants

		/// <summary>
		/// Database table name. Value = <tt>"{this.TableName}"</tt>.
		/// </summary>
		public const string _TableName = @"Status_Event_Type";

		#endregion

		#region Private Fields

		private static DataColumnDescriptorCollection _columnDescriptors;
      private static readonly StatusEventTypeEntity _instance = new StatusEventTypeEntity();

	#endregion

		#region Column Descriptors

		/// <summary>
		///    Provides information about the primary key, <tt>status_event_type_KEY</tt> column.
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
			/* Size                */ 250,
			/* Precision           */ 0,
			/* Collation           */ string.Intern(@"Latin1_General_CI_AS"),
			/* Default value       */ @"",
			/* Options             */ DataColumnDescriptorOptions.None
			);

	#endregion

	}

}
