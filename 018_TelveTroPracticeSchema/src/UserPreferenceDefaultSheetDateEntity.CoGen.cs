/*
 * Describes the User_Preference_Default_Sheet_Date table as one shared entity definition with an
 * integer key and a description column. Overrides of EntityBase supply the table name, primary
 * key, column list, read source, identifier column and a link from User_Preference, and report
 * false for both change persistence and key autonumbering.
 */
using System;
using System.Data;
using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;


namespace TelveTro.PracticeSchema {
	[CLSCompliant(false)]
	public class UserPreferenceDefaultSheetDateEntity : EntityBase {

		#region Constructors

		/// <summary>
		/// Sole instance, created eagerly; the private constructor stops other code from making
		/// more.
		/// </summary>
		private static readonly UserPreferenceDefaultSheetDateEntity _instance = new UserPreferenceDefaultSheetDateEntity();

		public static UserPreferenceDefaultSheetDateEntity Instance { get { return _instance; } }

		private UserPreferenceDefaultSheetDateEntity() {
			return;
		}

		#endregion

		#region SourceTable

		public const string _TableName = "User_Preference_Default_Sheet_Date";

		public override string TableName { get { return _TableName; } }

		#endregion

		#region PrimaryKeyName

		public override string PrimaryKeyName {
			get { return UserPreferenceDefaultSheetDateKey; }
		}

		#endregion

		#region ColumnCollection

		/// <summary>
		/// Both columns carry DoNotIncludeForInsert, so neither one is flagged for inclusion in
		/// inserts.
		/// </summary>
		public static readonly DataColumnDescriptor UserPreferenceDefaultSheetDateKey = new DataColumnDescriptor("user_preference_default_sheet_date_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.DoNotIncludeForInsert);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.DoNotIncludeForInsert);

		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				// Built on first read and kept in a static field, so every later read returns the
				// same collection.
				if(_columnDescriptors == null) {
					_columnDescriptors = new DataColumnDescriptorCollection(new[] {
						UserPreferenceDefaultSheetDateKey,
						Description,
					});
				}
				return _columnDescriptors;
			}
		}

		private static DataColumnDescriptorCollection _columnDescriptors;

		#endregion

		#region ReadSource

		public override string ReadSource {
			get { return _TableName; }
		}

		#endregion

		#region HasIdentifier

		public override bool HasIdentifier {
			get { return true; }
		}

		#endregion

		#region IdentifierName

		public override string IdentifierName {
			// Returns a DataColumnDescriptor where a string is expected, which relies on an
			// implicit conversion to string.
			get { return Description; }
		}

		#endregion

		#region RelatedTables

		public override RelatedTableEntryCollection RelatedTables {
			get {
				// A new collection is built on each read; it ties User_Preference's
				// entry__user_preference_default_sheet_date_KEY column to this table's key.
				return new RelatedTableEntryCollection(new[]
							{
								new RelatedTableEntry("User_Preference"
									, "entry__user_preference_default_sheet_date_KEY"
									, _TableName
									, UserPreferenceDefaultSheetDateKey	),
							});
			}
		}

		#endregion

		#region PersistChanges

		public override bool PersistChanges {
			get { return false; }
		}

		#endregion

		#region PrimaryKeyAutoNumber

		/// <summary>
		/// Returns false rather than null, giving an explicit answer on key autonumbering.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride {
			get { return false; }
		}

		#endregion

	}
}
