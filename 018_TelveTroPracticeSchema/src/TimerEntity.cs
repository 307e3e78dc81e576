/*
 * Describes the Timer table: twelve columns keyed by timer_KEY, with foreign keys to
 * Rounding_Method and Sheet_Entry. The first read of Instance checks that the two public
 * relation-name constants equal what DataSetTools.BuildRelationName produces for those links.
 * AddRelations registers the same two links in a DataSet. The constants, the check and
 * AddRelations all name the same table and column pairs, so a change to a link must be carried
 * into all three. The check only compares the constants against its own arguments. Unlike most
 * entities here, Timer declares no identifier and no related tables.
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
	public class TimerEntity : EntityBase
	{
		[NotNull]
		public static TimerEntity Instance
		{
			get
			{
				// The flag is set before the comparisons, so the check runs at most once per
				// process. If a comparison throws, later reads skip the check and return the
				// instance.
				if(!_performedSanityCheck)
				{
					_performedSanityCheck = true;
					// BuildRelationName takes the child side first (Timer, rounding_method_KEY)
					// and the parent second, which is the reverse of the order AddRelation takes
					// below. For these arguments it must return exactly FK_Timer__Rounding_Method.
					// The comparison is ordinal, so letter case counts.
					if(string.Compare(RelationToRoundingMethod, DataSetTools.BuildRelationName(_TableName, RoundingMethodKey, "Rounding_Method", RoundingMethodEntity.RoundingMethodKey), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToRoundingMethod");

					// Unlike the Rounding_Method link, the Sheet_Entry table and key are given as
					// string literals, so the compiler does not catch a rename on that side. The
					// exception message is the name of the constant that failed.
					if(string.Compare(RelationToSheetEntry, DataSetTools.BuildRelationName(_TableName, SheetEntryKey, "Sheet_Entry", "sheet_entry_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToSheetEntry");
				}
				return _instance;
			}
		}

		private TimerEntity()
		{
			// hide
		}

		/// <summary>
		/// Each call takes the parent table and key first, then Timer and its column. These are the
		/// same pairs the Instance check builds names from, so an edit here needs a matching edit
		/// there.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Rounding_Method", RoundingMethodEntity.RoundingMethodKey, _TableName, RoundingMethodKey);
			DataSetTools.AddRelation(ds, "Sheet_Entry", "sheet_entry_KEY", _TableName, SheetEntryKey);
		}

		[NotNull]
		public override string TableName => _TableName;

		[NotNull]
		public override string PrimaryKeyName => TimerKey;

		[NotNull]
		public override string ReadSource => _TableName;

		[NotNull]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Cached after the first read. The twelve descriptors are listed key first, in
				// declaration order.
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(
						TimerKey,
						UpdateStaffKey,
						SheetEntryKey,
						TimerStartUtc,
						ElapsedSeconds,
						UserName,
						IntegrationApplicationName,
						RoundingMethodKey,
						RoundingIncrement,
						AccumulateTimeBeforeRounding,
						CreateChangesetKey,
						UpdateChangesetKey);

				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => true;

		public override bool? PrimaryKeyAutoNumberOverride => false;

		private static readonly TimerEntity _instance = new TimerEntity();
		/// <summary>
		/// Only Instance reads or writes this flag. It starts false and never returns to false.
		/// </summary>
		private static bool _performedSanityCheck;
		public const string _TableName = "Timer";
		/// <summary>
		/// Must equal BuildRelationName's output for the Timer-to-Rounding_Method pair; otherwise
		/// Instance throws on the first read.
		/// </summary>
		public const string RelationToRoundingMethod = "FK_Timer__Rounding_Method";
		public const string RelationToSheetEntry = "FK_Timer__Sheet_Entry";

		public static readonly DataColumnDescriptor TimerKey =
				new DataColumnDescriptor(
					"timer_KEY"                           // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Marked Identifying, but unlike TermEntity and TrackingDescriptionEntity there is no
		/// update_date_utc column beside it.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey =
				new DataColumnDescriptor(
					"update__staff_KEY"                   // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.Identifying);

		public static readonly DataColumnDescriptor SheetEntryKey =
				new DataColumnDescriptor(
					"sheet_entry_KEY"                     // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor TimerStartUtc =
				new DataColumnDescriptor(
					"timer_start_utc"                     // columnName
					, SqlDbType.DateTime                  // sqlDbType
					, 23                                  // size
					, 3                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defaults to 0 rather than DBNull. An int holds up to 2147483647 seconds, about 68 years.
		/// </summary>
		public static readonly DataColumnDescriptor ElapsedSeconds =
				new DataColumnDescriptor(
					"elapsed_seconds"                     // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, 0                                   // defaultValue  
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Uses the case-sensitive Latin1_General_CS_AS collation, so two names that differ only in
		/// letter case compare as different in the database. IntegrationApplicationName uses the
		/// same collation with a 30-character limit.
		/// </summary>
		public static readonly DataColumnDescriptor UserName =
				new DataColumnDescriptor(
					"user_name"                           // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 50                                  // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CS_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor IntegrationApplicationName =
				new DataColumnDescriptor(
					"integration_application_name"        // columnName           
					, SqlDbType.NVarChar                  // sqlDbType
					, 30                                  // size
					, 0                                   // precision
					, string.Intern("Latin1_General_CS_AS") // collationName
					, ""                                  // defaultValue  
					, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor RoundingMethodKey =
				new DataColumnDescriptor(
					"rounding_method_KEY"                 // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Following the size and precision labels, this allows four digits with two after the
		/// point, so values up to 99.99; there is no default.
		/// </summary>
		public static readonly DataColumnDescriptor RoundingIncrement =
				new DataColumnDescriptor(
					"rounding_increment"                  // columnName
					, SqlDbType.Decimal                   // sqlDbType
					, 4                                   // size
					, 2                                   // precision
					, null                                // collationName
					, DBNull.Value                        // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// A bit column defaulting to false, the only boolean default in these entities.
		/// </summary>
		public static readonly DataColumnDescriptor AccumulateTimeBeforeRounding =
				new DataColumnDescriptor(
					"accumulate_time_before_rounding"     // columnName
					, SqlDbType.Bit                       // sqlDbType
					, 1                                   // size
					, 0                                   // precision
					, null                                // collationName
					, false                               // defaultValue
					, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Both changeset keys default to 0, not DBNull.Value, unlike the other key columns in this
		/// file.
		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey =
				new DataColumnDescriptor(
					"create__changeset_KEY"              // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, 0                                   // defaultValue
					, DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor UpdateChangesetKey =
				new DataColumnDescriptor(
					"update__changeset_KEY"              // columnName
					, SqlDbType.Int                       // sqlDbType
					, 10                                  // size
					, 0                                   // precision
					, null                                // collationName
					, 0                                   // defaultValue
					, DataColumnDescriptorOptions.None);

		[NotNull]
		private static DataColumnDescriptorCollection _columnDescriptors;
	}
}
