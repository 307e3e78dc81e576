/*
 * Describes the Month_Info data to the data layer as a singleton entity with four columns, keyed
 * by month_info_KEY. Rows are read from Month_Info_View rather than from the table itself, and
 * PersistChanges reports false.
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
    public class MonthInfoEntity : EntityBase {
        /// <summary>
        /// All four columns carry CanLookup and AutoNumber. The key defaults to DBNull, and the
        /// three text columns default to an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor MonthInfoKey = new DataColumnDescriptor("month_info_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        public static readonly DataColumnDescriptor MonthInfoId = new DataColumnDescriptor("month_info_id", System.Data.SqlDbType.NVarChar, 11, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        public static readonly DataColumnDescriptor MonthInfoIdSortable = new DataColumnDescriptor("month_info_id_sortable", System.Data.SqlDbType.NVarChar, 48, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.CanLookup | DataColumnDescriptorOptions.AutoNumber);

        private static readonly MonthInfoEntity _instance = new MonthInfoEntity();

        public const string _TableName = "Month_Info";

        private static DataColumnDescriptorCollection _columnDescriptors;

        public static MonthInfoEntity Instance {
            get { return _instance; }
        }

        private MonthInfoEntity() {
        }

        public override string TableName {
            get { return _TableName; }
        }

        public override string PrimaryKeyName {
            get { return MonthInfoKey; }
        }

        public override string ReadSource {
            // Reads go to the view, while TableName still reports Month_Info, so the name used for
            // reading and the table name differ for this entity.
            get { return "Month_Info_View"; }
        }

        public override bool HasIdentifier {
            get { return true; }
        }

        public override string IdentifierName {
            // Users identify a row by month_info_id, an 11-character text value, rather than by
            // the numeric key or the description.
            get { return MonthInfoId; }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors {
            get{
                // Built on first read and cached, so later reads return the same collection.
                if (_columnDescriptors == null) {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {MonthInfoKey, MonthInfoId, MonthInfoIdSortable, Description});
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges {
            get { return false; }
        }

        /// <summary>
        /// Reports false even though MonthInfoKey is flagged AutoNumber.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride {
            get {
                return false;
            }
        }
    }
}
