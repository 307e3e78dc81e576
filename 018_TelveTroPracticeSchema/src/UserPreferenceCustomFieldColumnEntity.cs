/*
 * Describes User_Preference_Custom_Field_Column, a table keyed by the pair user_preference_KEY and
 * custom_field_KEY, each also a foreign key. PrimaryKeyColumnNames lists both columns while
 * PrimaryKeyName returns an empty string. Unlike CustomFieldEntity, this class has no
 * DefaultValues override that fills key values. Instance checks both foreign-key name constants
 * once, on first access. AddRelations makes Custom_Field and User_Preference the parents of this
 * table in a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema {
	[CLSCompliant(false)]
	public class UserPreferenceCustomFieldColumnEntity : EntityBase {
		#region Fields
		private static readonly UserPreferenceCustomFieldColumnEntity _instance =
			new UserPreferenceCustomFieldColumnEntity();
		
		public static readonly DataColumnDescriptor UserPreferenceKey =
			new DataColumnDescriptor("user_preference_KEY", SqlDbType.Int, 10, 0,
				null, DBNull.Value, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor CustomFieldKey =
			new DataColumnDescriptor("custom_field_KEY", SqlDbType.Int, 10, 0,
				null, DBNull.Value, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor SkipColumn =
			new DataColumnDescriptor("skip_column", SqlDbType.Bit, 1, 0,
				null, true, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor HideColumn =
			new DataColumnDescriptor("hide_column", SqlDbType.Bit, 1, 0,
				null, true, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor HideDescriptionColumn =
			new DataColumnDescriptor("hide_description_column", SqlDbType.Bit, 1, 0,
				null, true, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor DefaultValue =
			new DataColumnDescriptor("default_value", SqlDbType.NVarChar, 4000, 0,
				string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Default);

		public const string _TableName = "User_Preference_Custom_Field_Column";
		public const string RelationToCustomField = "FK_User_Preference_Custom_Field_Column__Custom_Field";
		public const string RelationToUserPreference = "FK_User_Preference_Custom_Field_Column__User_Preference";
		private static bool _performedSanityCheck;
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion

		/// <summary>
		/// Each descriptor converts implicitly to string. The order is the user preference key,
		/// then the custom field key.
		/// </summary>
		public override IEnumerable<string> PrimaryKeyColumnNames =>
			new string[] {UserPreferenceKey, CustomFieldKey};

		#region Constructor
		public static UserPreferenceCustomFieldColumnEntity Instance {
			get {
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;

					// Compares against names built from CustomFieldEntity.CustomFieldKey and
					// UserPreferenceEntity.UserPreferenceKey. A mismatch throws
					// InvalidOperationException, with the constant's field name as the message.
					if (string.Compare(RelationToCustomField, DataSetTools.BuildRelationName(_TableName, CustomFieldKey,
						    CustomFieldEntity._TableName, CustomFieldEntity.CustomFieldKey),
						    StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToCustomField");
					}

					if (string.Compare(RelationToUserPreference, DataSetTools.BuildRelationName(_TableName, UserPreferenceKey,
						    UserPreferenceEntity._TableName, UserPreferenceEntity.UserPreferenceKey),
						    StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToUserPreference");
					}
				}

				return _instance;
			}
		}

		private UserPreferenceCustomFieldColumnEntity() {
		}
		#endregion

		#region AddRelations
		/// <summary>
		/// Dynamically adds relations to the tables.
		/// </summary>
		/// <param name="ds">Intended to be strongly typed dataset.</param>
		public override void AddRelations(DataSet ds) {
			// The Custom_Field link is added before the User_Preference link. Both make this table
			// the child side.
			DataSetTools.AddRelation(ds,
				CustomFieldEntity._TableName, CustomFieldEntity.CustomFieldKey,
				_TableName, CustomFieldKey);
			DataSetTools.AddRelation(ds,
				UserPreferenceEntity._TableName, UserPreferenceEntity.UserPreferenceKey,
				_TableName, UserPreferenceKey);
		} 
		#endregion

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			// Returns an empty string because the key spans two columns, which
			// PrimaryKeyColumnNames supplies.
			get { return string.Empty; }
		}

		public override string ReadSource {
			get { return _TableName; }
		}

		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// Built on first read and cached. The two key columns come first, followed by
					// the three Bit flags and the default value text.
					_columnDescriptors = new DataColumnDescriptorCollection(new[] {
						UserPreferenceKey, CustomFieldKey, SkipColumn, HideColumn, HideDescriptionColumn, DefaultValue
					});
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges {
			get { return true; }
		}

		/// <summary>
		/// Returns false for this two-column key as well, and nothing in this class assigns either
		/// key column.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride {
			get { return false; }
		}
	}
}
