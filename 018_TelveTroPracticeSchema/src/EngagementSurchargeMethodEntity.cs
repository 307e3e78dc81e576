namespace TelveTro.PracticeSchema {
    using System;
    using TelveTro.Common.DataService;

    /// <summary>
    ///   Represents the Engagement_Surcharge_Method table in the Practice data service.
    /// </summary>
    [CLSCompliant(false)]
    public class EngagementSurchargeMethodEntity : EntityBase {

        #region Constructors

        /// <summary>
        ///  Let them invoke the class statically via the Instance property.
        /// </summary>
        private EngagementSurchargeMethodEntity () {
        }
        #endregion

        #region Properties

        /// <summary>
        ///  Implementation of <see cref="IDataEntity.Instance">DataEntity.Instance</see>.
        /// </summary>
        public static EngagementSurchargeMethodEntity Instance {
            // Every caller gets this one shared object; the private constructor prevents any other
            // instance.
            get { return EngagementSurchargeMethodEntity._instance; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.TableName">DataEntity.TableName</see>.
        /// </summary>
        public override string TableName {
            // The table name, Engagement_Surcharge_Method, is also what ReadSource returns.
            get { return EngagementSurchargeMethodEntity._TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyName">DataEntity.PrimaryKeyName</see>.
        /// </summary>
        public override string PrimaryKeyName {
            // The key descriptor is converted to its column name, engagement_surcharge_method_KEY.
            get { return EngagementSurchargeMethodEntity.EngagementSurchargeMethodKey; }
        }

        /// <summary>
        ///  Normally, table name.  However, in some cases (e.g. User), this is a view or other construct from which the underlying data should be selected.
        /// </summary>
        public override String ReadSource {
            // Reads use the table directly.
            get { return _TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.HasIdentifier">DataEntity.HasIdentifier</see>.
        /// </summary>
        public override bool HasIdentifier {
            // The description is used as the identifier, since there is no id column.
            get { return true; }
        }
        
        /// <summary>
        ///  Implementation of <see cref="EntityBase.IdentifierName">DataEntity.IdentifierName</see>.
        /// </summary>
        public override string IdentifierName {
            // The identifier is the description, up to 250 characters and case-insensitive.
            get { return EngagementSurchargeMethodEntity.Description; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.RelatedTables">DataEntity.RelatedTables</see>.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables {

            // A new collection is built on every read.
            get {
                // Engagement refers to this table through engagement_surcharge_method_KEY.
                // Engagement_List gives that column a default of 1, which must exist here.
                return new RelatedTableEntryCollection(new RelatedTableEntry[] {
                    new RelatedTableEntry("Engagement", "engagement_surcharge_method_KEY", EngagementSurchargeMethodEntity._TableName, EngagementSurchargeMethodEntity.EngagementSurchargeMethodKey)
                });
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.ColumnDescriptors">DataEntity.ColumnDescriptors</see>.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors {
            // There are only two columns, the key and the description.
            get {
                // The collection is created on the first read and reused afterwards.
                if (EngagementSurchargeMethodEntity._columnDescriptors == null) {
                    EngagementSurchargeMethodEntity._columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[] {
                            EngagementSurchargeMethodEntity.EngagementSurchargeMethodKey,
                            EngagementSurchargeMethodEntity.Description
                        }
                    );
                }
                // All callers share this instance.
                return EngagementSurchargeMethodEntity._columnDescriptors;
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PersistChanges">DataEntity.PersistChanges</see>.
        /// </summary>
        public override bool PersistChanges {
            // Rows in this table are never saved through this entity.
            get { return false; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyAutoNumberOverride">DataEntity.PrimaryKeyAutoNumberOverride</see>.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride {
            // Auto-numbering is off for the key, matching KeyFieldAutoNumberDisabled on both
            // columns.
            get { return false; }
        }
        #endregion

        #region Class Variables

        /// <summary> The singleton instance of this entity.</summary>
        private static readonly EngagementSurchargeMethodEntity _instance = new EngagementSurchargeMethodEntity();

        /// <summary>Gets the DataColumnDescriptor for EngagementSurchargeMethodKey.</summary>
        public static readonly DataColumnDescriptor EngagementSurchargeMethodKey = new DataColumnDescriptor("engagement_surcharge_method_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.KeyFieldAutoNumberDisabled);
        /// <summary>Gets the DataColumnDescriptor for Description.</summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.KeyFieldAutoNumberDisabled);
        /// <summary> The schema name of this table.</summary>
        public const string _TableName = "Engagement_Surcharge_Method";
        /// <summary>
        ///  A singleton instance of this ColumnDescriptorCollection.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
