/*
 * Describes Update_Data_Change_Log: five columns keyed by update_data_change_log_KEY, holding a
 * timestamp, a version string, a one-character visibility flag and the change text. It declares no
 * identifier and no related tables, and it does not override AddRelations. Like
 * TrackingDescriptionEntity, it returns true from PersistChanges and leaves
 * PrimaryKeyAutoNumberOverride to EntityBase.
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
	public class UpdateDataChangeLogEntity : EntityBase
	{
		[NotNull]
		public static UpdateDataChangeLogEntity Instance => _instance;

		private UpdateDataChangeLogEntity()
		{
			// hide
		}

		[NotNull]
		public override string TableName => _TableName;

		[NotNull]
		public override string PrimaryKeyName => UpdateDataChangeLogKey;

		[NotNull]
		public override string ReadSource => _TableName;

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Built and cached on the first read; four of the five columns carry Search.
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(
						UpdateDataChangeLogKey,
						UpdateDateUtc,
						Version,
						UserVisible,
						Change);

				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => true;

		private static readonly UpdateDataChangeLogEntity _instance = new UpdateDataChangeLogEntity();
		public const string _TableName = "Update_Data_Change_Log";

		public static readonly DataColumnDescriptor UpdateDataChangeLogKey =
				new DataColumnDescriptor(
					"update_data_change_log_KEY"          // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Search);

		/// <summary>
		/// The flags combine with a bitwise or, so this column is both Identifying and Search. It
		/// is the only combined option value in these entities.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc =
				new DataColumnDescriptor(
					"update_date_utc"                     // columnName
					, SqlDbType.DateTime                  // sqlDbType
					, 23                                  // size
					, 3                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Identifying | DataColumnDescriptorOptions.Search);

		/// <summary>
		/// At most 19 characters, compared case-sensitively through Latin1_General_CS_AS.
		/// </summary>
		public static readonly DataColumnDescriptor Version =
				new DataColumnDescriptor(
					"version"                             // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 19                                  // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CS_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.Search
					);

		/// <summary>
		/// Unlike every other text column here, this is VarChar rather than NVarChar, so it holds
		/// single-byte characters. It is one character wide and defaults to "N".
		/// </summary>
		public static readonly DataColumnDescriptor UserVisible =
				new DataColumnDescriptor(
					"user_visible"                        // columnName           
					, SqlDbType.VarChar                   // sqlDbType
					, 1                                   // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CS_AS") // collationName
					, "N"                                 // defaultValue  
					, DataColumnDescriptorOptions.None
					);

		/// <summary>
		/// 1073741823 is 2^30 − 1, far above the 250-character limit of the description columns.
		/// The column is case-insensitive and still marked Search.
		/// </summary>
		public static readonly DataColumnDescriptor Change =
				new DataColumnDescriptor(
					"change"                              // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 1073741823                          // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CI_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.Search
					);

		[NotNull]
		private static DataColumnDescriptorCollection _columnDescriptors;
	}
}
