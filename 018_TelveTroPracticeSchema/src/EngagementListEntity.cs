namespace TelveTro.PracticeSchema {
    using System;
    using TelveTro.Common.DataService;

    /// <summary>
    ///   Represents the Engagement_List table in the Practice data service.
    /// </summary>
    [CLSCompliant(false)]
    public class EngagementListEntity : EntityBase {

        #region Constructors

        /// <summary>
        ///  Let them invoke the class statically via the Instance property.
        /// </summary>
        private EngagementListEntity () {
        }
        #endregion

        #region Properties

        /// <summary>
        ///  Implementation of <see cref="IDataEntity.Instance">DataEntity.Instance</see>.
        /// </summary>
        public static EngagementListEntity Instance {
            // This backing field is named instance, without the leading underscore the other
            // entities use.
            get { return EngagementListEntity.instance; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.TableName">DataEntity.TableName</see>.
        /// </summary>
        public override string TableName {
            // This class does not override ReadSource, HasIdentifier, IdentifierName or
            // RelatedTables, so the EntityBase behaviour applies to all four.
            get { return EngagementListEntity._TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyName">DataEntity.PrimaryKeyName</see>.
        /// </summary>
        public override string PrimaryKeyName {
            // Unlike the other entities, this returns the string constant directly rather than a
            // descriptor.
            get { return EngagementListEntity.EngagementKey; }
        }

        /// <summary>Gets the DataColumnDescriptor for EngagementTemplateEngagementTemplateId.</summary>
        public static DataColumnDescriptor EngagementTemplateEngagementTemplateIdColumnDescriptor {
            // This descriptor is created on demand and is absent from ColumnDescriptors, so code
            // that iterates that collection never sees it.
            get {
				// The descriptor is built on the first read and kept afterwards. Its default is an
				// empty string and it is limited to 30 characters.
				if (EngagementListEntity._EngagementTemplateEngagementTemplateIdColumnDescriptor == null) {
					// This overload takes a default value followed by two flags, in place of the
					// collation, default and options used by the other entities.
					EngagementListEntity._EngagementTemplateEngagementTemplateIdColumnDescriptor = new DataColumnDescriptor(EngagementListEntity.EngagementTemplateEngagementTemplateId, System.Data.SqlDbType.NVarChar, 30, 0, "", false, false);
				}
				return EngagementListEntity._EngagementTemplateEngagementTemplateIdColumnDescriptor;
            }
        }
        /// <summary>Gets the DataColumnDescriptor for EngagementStatusKey.</summary>
        public static DataColumnDescriptor EngagementStatusKeyColumnDescriptor {
            // This descriptor is created on demand but, unlike the one above, also appears in
            // ColumnDescriptors.
            get {
				// The default for engagement_status_KEY is 1, not DBNull.
				if (EngagementListEntity._EngagementStatusKeyColumnDescriptor == null) {
					// The 1 is a key value and must exist in Engagement_Status.
					EngagementListEntity._EngagementStatusKeyColumnDescriptor = new DataColumnDescriptor(EngagementListEntity.EngagementStatusKey, System.Data.SqlDbType.Int, 10, 0, 1, false, true);
				}
				// The same cached descriptor is returned on every read.
				return EngagementListEntity._EngagementStatusKeyColumnDescriptor;
            }
        }
        /// <summary>
        ///  Implementation of <see cref="EntityBase.ColumnDescriptors">DataEntity.ColumnDescriptors</see>.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors {
            // These are twelve columns in a fixed order. client__principal__client_KEY is the only
            // one whose second flag is false.
            get {
                // The ColumnDescriptors getter below reads EngagementStatusKeyColumnDescriptor,
                // which creates that lazy descriptor as well.
                if (EngagementListEntity._columnDescriptors == null) {
                    EngagementListEntity._columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[] {
                            EngagementListEntity.EngagementKeyColumnDescriptor,
                            EngagementListEntity.ClientKeyColumnDescriptor,
                            EngagementListEntity.PrincipalClientKeyColumnDescriptor,
                            EngagementListEntity.EngagementTemplateKeyColumnDescriptor,
                            EngagementListEntity.DescriptionColumnDescriptor,
                            EngagementListEntity.EngagementTypeKeyColumnDescriptor,
                            EngagementListEntity.EngagementStatusKeyColumnDescriptor,
                            EngagementListEntity.RecurringBillKeyColumnDescriptor,
                            EngagementListEntity.RecurringBillMethodKeyColumnDescriptor,
                            EngagementListEntity.RecurringBillStaffKeyColumnDescriptor,
                            EngagementListEntity.RecurringBillActivityKeyColumnDescriptor,
                            EngagementListEntity.EngagementSurchargeMethodKeyColumnDescriptor
                        }
                    );
                }
                // The cached collection is shared by all callers.
                return EngagementListEntity._columnDescriptors;
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PersistChanges">DataEntity.PersistChanges</see>.
        /// </summary>
        public override bool PersistChanges {
            // Engagement_List is read-only here. Its related tables point at Engagement instead.
            get { return false; }
        }
        #endregion

        #region Class Variables

        /// <summary> The singleton instance of this entity.</summary>
        private static readonly EngagementListEntity instance = new EngagementListEntity();

        /// <summary>Gets the DataColumnDescriptor for EngagementKey.</summary>
        public static readonly DataColumnDescriptor EngagementKeyColumnDescriptor = new DataColumnDescriptor("engagement_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
        /// <summary>Gets the DataColumnDescriptor for ClientKey.</summary>
        public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor("client_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
        /// <summary>Gets the DataColumnDescriptor for PrincipalClientKey.</summary>
        public static readonly DataColumnDescriptor PrincipalClientKeyColumnDescriptor = new DataColumnDescriptor("client__principal__client_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, true, false);
        /// <summary>Gets the DataColumnDescriptor for EngagementTemplateKey.</summary>
        public static readonly DataColumnDescriptor EngagementTemplateKeyColumnDescriptor = new DataColumnDescriptor("engagement_template_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, false, true);
        /// <summary>Gets the DataColumnDescriptor for Description.</summary>
        public static readonly DataColumnDescriptor DescriptionColumnDescriptor = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 30, 0, "", false, true);
        /// <summary>Gets the DataColumnDescriptor for EngagementTypeKey.</summary>
        public static readonly DataColumnDescriptor EngagementTypeKeyColumnDescriptor = new DataColumnDescriptor("engagement_type_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
        /// <summary>Gets the DataColumnDescriptor for RecurringBillKey.</summary>
        public static readonly DataColumnDescriptor RecurringBillKeyColumnDescriptor = new DataColumnDescriptor("recurring_bill_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
        /// <summary>Gets the DataColumnDescriptor for RecurringBillMethodKey.</summary>
        public static readonly DataColumnDescriptor RecurringBillMethodKeyColumnDescriptor = new DataColumnDescriptor("recurring_bill_method_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
        /// <summary>Gets the DataColumnDescriptor for RecurringBillStaffKey.</summary>
        public static readonly DataColumnDescriptor RecurringBillStaffKeyColumnDescriptor = new DataColumnDescriptor("recurring_bill__staff_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
        /// <summary>Gets the DataColumnDescriptor for RecurringBillActivityKey.</summary>
        public static readonly DataColumnDescriptor RecurringBillActivityKeyColumnDescriptor = new DataColumnDescriptor("recurring_bill__activity_KEY", System.Data.SqlDbType.Int, 10, 0, System.DBNull.Value, true, true);
        /// <summary>Gets the DataColumnDescriptor for EngagementSurchargeMethodKey.</summary>
        public static readonly DataColumnDescriptor EngagementSurchargeMethodKeyColumnDescriptor = new DataColumnDescriptor("engagement_surcharge_method_KEY", System.Data.SqlDbType.Int, 10, 0, 1, false, true);
        /// <summary> The schema name of this table.</summary>
        public const string _TableName = "Engagement_List";
        /// <summary>Gets the field name for the EngagementKey.</summary>
        public const string EngagementKey = "engagement_KEY";
        /// <summary>Gets the field name for the ClientKey.</summary>
        public const string ClientKey = "client_KEY";
        /// <summary>Gets the field name for the ClientPrincipalClientKey.</summary>
        public const string ClientPrincipalClientKey = "client__principal__client_KEY";
        /// <summary>Gets the field name for the EngagementTemplateKey.</summary>
        public const string EngagementTemplateKey = "engagement_template_KEY";
        /// <summary>Gets the field name for the EngagementTemplateEngagementTemplateId.</summary>
        public const string EngagementTemplateEngagementTemplateId = "engagement_template__engagement_template_id";
        /// <summary>Gets the field name for the Description.</summary>
        public const string Description = "description";
        /// <summary>Gets the field name for the EngagementTypeKey.</summary>
        public const string EngagementTypeKey = "engagement_type_KEY";
        /// <summary>Gets the field name for the EngagementStatusKey.</summary>
        public const string EngagementStatusKey = "engagement_status_KEY";
        /// <summary>Gets the field name for the RecurringBillKey.</summary>
        public const string RecurringBillKey = "recurring_bill_KEY";
        /// <summary>Gets the field name for the RecurringBillMethodKey.</summary>
        public const string RecurringBillMethodKey = "recurring_bill_method_KEY";
        /// <summary>Gets the field name for the RecurringBillStaffKey.</summary>
        public const string RecurringBillStaffKey = "recurring_bill__staff_KEY";
        /// <summary>Gets the field name for the RecurringBillActivityKey.</summary>
        public const string RecurringBillActivityKey = "recurring_bill__activity_KEY";
        /// <summary>Gets the field name for the EngagementSurchargeMethodKey.</summary>
        public const string EngagementSurchargeMethodKey = "engagement_surcharge_method_KEY";
        /// <summary>
        ///  A singleton instance of this ColumnDescriptorCollection.
        /// </summary>
        private static DataColumnDescriptor _EngagementTemplateEngagementTemplateIdColumnDescriptor;
        /// <summary>
        /// This field is filled lazily by EngagementStatusKeyColumnDescriptor.
        /// </summary>
        private static DataColumnDescriptor _EngagementStatusKeyColumnDescriptor;
        /// <summary>
        /// This field is filled on the first read of ColumnDescriptors.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
