/*
 * Describes the Option_List table, in which each row pairs a table_information_KEY, an option
 * value and a locale with a description. It also ties this table to Table_Information through a
 * named DataSet relation. Instance checks once that the relation-name constant matches the name
 * DataSetTools builds for those columns before handing out the singleton. The entity names no
 * primary key, PersistChanges reports false, and it reports no auto-numbered key.
 */
namespace TelveTro.PracticeSchema {
    using System;
    using System.ComponentModel;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Settings;
    using TelveTro.Common.Model;
    using TelveTro.Common.Security;
    using TelveTro.Common.License;

    [CLSCompliant(false)]
    public class OptionListEntity : EntityBase {
        public static readonly DataColumnDescriptor TableInformationKey = new DataColumnDescriptor("table_information_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        public static readonly DataColumnDescriptor OptionValue = new DataColumnDescriptor("option_value", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        public static readonly DataColumnDescriptor Locale = new DataColumnDescriptor("locale", System.Data.SqlDbType.NVarChar, 128, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        /// <summary>
        /// Becomes true once Instance has started the relation-name check.
        /// </summary>
        private static bool _performedSanityCheck;

        private static readonly OptionListEntity _instance = new OptionListEntity();

        public const string _TableName = "Option_List";

        public const string RelationToTableInformation = "FK_Option_List__Table_Information";

        private static DataColumnDescriptorCollection _columnDescriptors;

        public static OptionListEntity Instance {
            get {
                // The flag is set before the comparison, so if the check throws, later reads of
                // Instance skip the check and return the instance. The comparison is ordinal, so
                // case must match exactly.
                if (!_performedSanityCheck) {
                    _performedSanityCheck = true;
                    if (string.Compare(RelationToTableInformation, DataSetTools.BuildRelationName(_TableName, TableInformationKey, "Table_Information", TableInformationEntity.TableInformationKey), StringComparison.Ordinal) != 0) {
                        // The exception message names the constant that failed to match.
                        throw new System.InvalidOperationException("RelationToTableInformation");
                    }
                }
                return _instance;
            }
        }

        private OptionListEntity() {
        }

        /// <summary>
        /// Adds a relation to the given DataSet, passing Table_Information and its key first, then
        /// this table and its table_information_KEY column.
        /// </summary>
        public override void AddRelations(System.Data.DataSet ds) {
            DataSetTools.AddRelation(ds, "Table_Information", TableInformationEntity.TableInformationKey, _TableName, TableInformationKey);
        }

        public override string TableName {
            get { return _TableName; }
        }

        public override string PrimaryKeyName {
            // An empty string, so the entity names no primary key column.
            get { return ""; }
        }

        public override string ReadSource {
            get { return _TableName; }
        }

        public override bool HasIdentifier {
            get { return true; }
        }

        public override string IdentifierName {
            // Rows are identified to users by their description text.
            get { return Description; }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors {
            get{
                // Built on first read and cached, so later reads return the same collection.
                if (_columnDescriptors == null) {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {TableInformationKey, OptionValue, Locale, Description});
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges {
            get { return false; }
        }

        /// <summary>
        /// Reports false regardless of the AutoNumber flag that is set on every column descriptor.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride {
            get {
                return false;
            }
        }
    }
}
