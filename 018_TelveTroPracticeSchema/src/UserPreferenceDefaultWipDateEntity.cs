#region ReSharper Settings
// ReSharper disable InconsistentNaming
// suppress "Declare event handler parameters as 'object sender'"
#pragma warning disable 3009
#endregion

using System;
using System.Data;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Singleton description of the User_Preference_Default_Wip_Date table, the name
    /// EnumerationTableMapping gives the UserPreferenceDefaultWipDate enum. It has only a key and a
    /// description, with no changeset columns.
    /// </summary>
    [CLSCompliant(false)]
    public class UserPreferenceDefaultWipDateEntity : EntityBase
    {
        private static readonly UserPreferenceDefaultWipDateEntity _instance;
        public static readonly DataColumnDescriptor UserPreferenceDefaultWipDateKey;
        public static readonly DataColumnDescriptor Description;

        public const string _TableName = "User_Preference_Default_Wip_Date";
        private static DataColumnDescriptorCollection _columnDescriptors;

        [NotNull]
        public static UserPreferenceDefaultWipDateEntity Instance {
            get { return _instance; }
        }

        /// <summary>
        /// As in the other entities, the instance is created before the descriptors, relying on the
        /// empty private constructor.
        /// </summary>
        static UserPreferenceDefaultWipDateEntity()
        {
            _instance = new UserPreferenceDefaultWipDateEntity();
            // The key is an Int that starts as DBNull; the description defaults to an empty
            // string.
            UserPreferenceDefaultWipDateKey = new DataColumnDescriptor(columnName: "user_preference_default_wip_date_KEY", dataType: SqlDbType.Int, precision: 10, scale: 0, collation: null, defaultValue: DBNull.Value, options: DataColumnDescriptorOptions.IsPrimaryKey);
            Description = new DataColumnDescriptor(columnName: "description", dataType: SqlDbType.NVarChar, precision: 250, scale: 0, collation: "Latin1_General_CI_AS", defaultValue: "", options: DataColumnDescriptorOptions.IsPrimaryKey);
        }

        private UserPreferenceDefaultWipDateEntity()
        {
        }

        [NotNull]
        public override string TableName {
            get { return _TableName; }
        }

        [NotNull]
        public override string PrimaryKeyName {
            // The key descriptor is converted implicitly to the declared string type.
            get { return UserPreferenceDefaultWipDateKey; }
        }

        [NotNull]
        public override string ReadSource {
            get { return _TableName; }
        }

        public override bool HasIdentifier {
            get { return true; }
        }

        [NotNull]
        public override string IdentifierName {
            // The description column serves as the identifier, converted to string in the same
            // way.
            get { return Description; }
        }

        [NotNull]
        public override RelatedTableEntryCollection RelatedTables {
            // Rebuilt on each read. Its only link is User_Preference's
            // billing__user_preference_default_wip_date_KEY column.
            get {
                return new RelatedTableEntryCollection(
                    new[] {
                        new RelatedTableEntry("User_Preference", "billing__user_preference_default_wip_date_KEY", _TableName, UserPreferenceDefaultWipDateKey)
                    });
            }
        }

        [NotNull]
        public override DataColumnDescriptorCollection ColumnDescriptors {
            get {
                // Cached after the first read and shared by all callers.
                if (_columnDescriptors == null) {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {
                            UserPreferenceDefaultWipDateKey,
                            Description
                        });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Returns false, where the Tag and Time_Zone entities return true.
        /// </summary>
        public override bool PersistChanges {
            get { return false; }
        }

        public override bool? PrimaryKeyAutoNumberOverride {
            get { return false; }
        }
    }
}
