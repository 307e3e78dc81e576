/*
 * Describes Tracking_Description: six columns keyed by tracking_description_KEY, with description
 * as the identifier, plus a sort number, a row version and three tables that reference it.
 * ReadSource and TableName return different names here, which is true of no other entity shown.
 * The class does not override PrimaryKeyAutoNumberOverride, so that setting comes from EntityBase
 * while PersistChanges returns true.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[PublicAPI]
	[CLSCompliant(false)]
	public class TrackingDescriptionEntity : EntityBase
	{
		[NotNull]
		public static TrackingDescriptionEntity Instance => _instance;

		private TrackingDescriptionEntity()
		{
			// hide
		}

		[NotNull]
		public override string TableName => _TableName;

		[NotNull]
		public override string PrimaryKeyName => TrackingDescriptionKey;

		/// <summary>
		/// This is the only ReadSource here that is not _TableName, so renaming the table leaves
		/// this string unchanged.
		/// </summary>
		[NotNull]
		public override string ReadSource => "Tracking_Description_View";

		public override bool HasIdentifier => true;

		[NotNull]
		public override string IdentifierName => Description;

		/// <summary>
		/// Three entries, one per referencing table, each through a column with the same name as
		/// this table's key. A new collection is built on every read.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables =>
			new RelatedTableEntryCollection(
				new RelatedTableEntry("Project_Template", "tracking_description_KEY", _TableName, TrackingDescriptionKey),
				new RelatedTableEntry("Schedule_Item", "tracking_description_KEY", _TableName, TrackingDescriptionKey),
				new RelatedTableEntry("Task_Template", "tracking_description_KEY", _TableName, TrackingDescriptionKey));

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Cached after the first read; the key is listed first and row_version last.
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(
						TrackingDescriptionKey,
						UpdateStaffKey,
						UpdateDateUtc,
						Sort,
						Description,
						RowVersion);

				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => true;

		private static readonly TrackingDescriptionEntity _instance = new TrackingDescriptionEntity();
		public const string _TableName = "Tracking_Description";

		public static readonly DataColumnDescriptor TrackingDescriptionKey =
				new DataColumnDescriptor(
					"tracking_description_KEY"            // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defaults to 0, whereas TermEntity's update__staff_KEY defaults to DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey =
				new DataColumnDescriptor(
					"update__staff_KEY"                   // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, 0                                   // defaultValue
					, DataColumnDescriptorOptions.Identifying);

		public static readonly DataColumnDescriptor UpdateDateUtc =
				new DataColumnDescriptor(
					"update_date_utc"                     // columnName
					, SqlDbType.DateTime                  // sqlDbType
					, 23                                  // size
					, 3                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Identifying);

		/// <summary>
		/// Defaults to 10000 and is marked None rather than Search.
		/// </summary>
		public static readonly DataColumnDescriptor Sort =
				new DataColumnDescriptor(
					"sort"                                // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, 10000                               // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Marked None even though IdentifierName returns this column; the lookup entities mark
		/// their description Search.
		/// </summary>
		public static readonly DataColumnDescriptor Description =
				new DataColumnDescriptor(
					"description"                         // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 250                                 // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CI_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.None
					);

		/// <summary>
		/// SqlDbType.Timestamp is SQL Server's rowversion, an eight-byte value the server sets on
		/// every insert and update. It is given size 0 and a DBNull default. Like update__staff_KEY
		/// and update_date_utc, it is marked Identifying.
		/// </summary>
		public static readonly DataColumnDescriptor RowVersion =
				new DataColumnDescriptor(
					"row_version"                         // columnName
					, SqlDbType.Timestamp                 // sqlDbType
					, 0                                   // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Identifying);

		[NotNull]
		private static DataColumnDescriptorCollection _columnDescriptors;
	}
}
