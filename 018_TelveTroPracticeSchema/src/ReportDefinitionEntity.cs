/*
 * Describes the persisted Report_Definition table through one shared instance and adds that
 * table's relations to a caller's DataSet. Column names are string constants. Each constant has a
 * DataColumnDescriptor built from it, and ColumnDescriptors gathers the twelve descriptors once
 * into a static cache. AddRelations wires three links: the table to itself through
 * parent__report_definition_KEY, and to Report_Category and Report_Type through their keys, whose
 * table names and key members come from those entity classes. A row is identified by its GUID
 * column.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using System.Diagnostics.CodeAnalysis;

namespace TelveTro.PracticeSchema
{   
    [System.CLSCompliant(false)]
    public class ReportDefinitionEntity : EntityBase
    {
        #region MemberVariables

        public const string _TableName = "Report_Definition";
        /// <summary>
        /// Plain strings rather than descriptors, so PrimaryKeyName, IdentifierName and the
        /// AddRelations calls pass them directly, while each column's descriptor lives in a field
        /// named with the ColumnDescriptor suffix.
        /// </summary>
        public const string ReportDefinitionKey = "report_definition_KEY";
        public const string UpdateStaffKey = "update__staff_KEY";
        public const string UpdateDateUtc = "update_date_utc";
        public const string Description = "description";
        public const string CustomReportLayout = "custom_report_layout";
        public const string LongDescription = "long_description";
        public const string ReportCategoryKey = "report_category_KEY";
        public const string ReportTypeKey = "report_type_KEY";
        public const string ParentReportDefinitionKey = "parent__report_definition_KEY";
        public const string ReportDefinitionGuid = "report_definition_guid";
        public const string LicenseReportDefinitionGuid = "license__report_definition_guid";
        public const string DefaultReportLayout = "default_report_layout";

        /// <summary>
        /// Relation names in FK_ form, naming Report_Definition first and the referenced table
        /// second.
        /// </summary>
        public const string RelationToReportCategory = @"FK_Report_Definition__Report_Category";
        public const string RelationToReportType = @"FK_Report_Definition__Report_Type";

        /// <summary>
        /// Both static fields here are initialized before the descriptor fields below; the empty
        /// private constructor reads none of them, so this order is harmless.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors = null;
        private static readonly ReportDefinitionEntity instance = new ReportDefinitionEntity();
        #endregion

        #region Columns

        #region ReportDefinitionKeyColumn
        /// <summary>
        /// Arguments: name, SQL type, precision, scale, default value and two flags; Int columns
        /// use precision 10, scale 0.
        /// </summary>
        public static readonly DataColumnDescriptor ReportDefinitionKeyColumnDescriptor = new DataColumnDescriptor
            (
                ReportDefinitionKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region UpdateStaffKeyColumn
        /// <summary>
        /// Its default is the integer 0, while every other Int column in this class defaults to
        /// DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor
            (
                UpdateStaffKey,
                SqlDbType.Int,
                10,
                0,
                0,
                true,
                true
            );
        #endregion

        #region UpdateDateUtcColumn
        public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor = new DataColumnDescriptor
            (
                UpdateDateUtc,
                SqlDbType.DateTime,
                23,
                3,
                System.DBNull.Value,
                true,
                true
            );
        #endregion

        #region DescriptionColumn
        public static readonly DataColumnDescriptor DescriptionColumnDescriptor = new DataColumnDescriptor
            (
                Description,
                SqlDbType.NVarChar,
                250,
                0,
                "",
                false,
                true
            );
        #endregion

        #region CustomReportLayoutColumn
        /// <summary>
        /// 1073741823 is 2^30 − 1, the nvarchar(max) limit. This descriptor and LongDescription
        /// take the options form (None), while Description and DefaultReportLayout use the two-bool
        /// form.
        /// </summary>
        public static readonly DataColumnDescriptor CustomReportLayoutColumnDescriptor = new DataColumnDescriptor
            (
                CustomReportLayout,
                SqlDbType.NVarChar,
                1073741823,
                0,
                "",
                DataColumnDescriptorOptions.None
            );
        #endregion

        #region LongDescriptionColumn
        public static readonly DataColumnDescriptor LongDescriptionColumnDescriptor = new DataColumnDescriptor
            (
                LongDescription,
                SqlDbType.NVarChar,
                1073741823,
                0,
                "",
                DataColumnDescriptorOptions.None
            );
        #endregion

        #region ReportCategoryKeyColumn
        public static readonly DataColumnDescriptor ReportCategoryKeyColumnDescriptor = new DataColumnDescriptor
            (
                ReportCategoryKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                true,
                true
            );
        #endregion

        #region ReportTypeKeyColumn
        public static readonly DataColumnDescriptor ReportTypeKeyColumnDescriptor = new DataColumnDescriptor
            (
                ReportTypeKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region ParentReportDefinitionKeyColumn
        /// <summary>
        /// Refers to another row of this same table; the first AddRelations call builds the
        /// self-relation from it.
        /// </summary>
        public static readonly DataColumnDescriptor ParentReportDefinitionKeyColumnDescriptor = new DataColumnDescriptor
            (
                ParentReportDefinitionKey,
                SqlDbType.Int,
                10,
                0,
                System.DBNull.Value,
                true,
                true
            );
        #endregion

        #region ReportDefinitionGuidColumn
        /// <summary>
        /// UniqueIdentifier columns pass 0 for precision and scale because a GUID has a fixed size.
        /// This column is also IdentifierName. The license GUID below differs from it only in its
        /// flags: true, true where this one has false, true.
        /// </summary>
        public static readonly DataColumnDescriptor ReportDefinitionGuidColumnDescriptor = new DataColumnDescriptor
            (
                ReportDefinitionGuid,
                SqlDbType.UniqueIdentifier,
                0,
                0,
                System.DBNull.Value,
                false,
                true
            );
        #endregion

        #region LicenseReportDefinitionGuidColumn
        public static readonly DataColumnDescriptor LicenseReportDefinitionGuidColumnDescriptor = new DataColumnDescriptor
            (
                LicenseReportDefinitionGuid,
                SqlDbType.UniqueIdentifier,
                0,
                0,
                System.DBNull.Value,
                true,
                true
            );
        #endregion

        #region DefaultReportLayoutColumn
        /// <summary>
        /// Declared size 100 characters, defaulting to an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor DefaultReportLayoutColumnDescriptor = new DataColumnDescriptor
            (
                DefaultReportLayout,
                SqlDbType.NVarChar,
                100,
                0,
                "",
                false,
                true
            );
        #endregion

        #endregion
        #region Constructors
        /// <summary>
        /// Private, so Instance is the only object of this type.
        /// </summary>
        private ReportDefinitionEntity()
        {
        }
        #endregion

        /// <summary>
        /// The first call names Report_Definition on both sides, with report_definition_KEY as the
        /// parent column and parent__report_definition_KEY as the child column. The other two calls
        /// take the parent table and key from ReportCategoryEntity and ReportTypeEntity and the
        /// child column from this class. ReportCategoryEntity.ReportCategoryKey is a
        /// DataColumnDescriptor, passed where the other column arguments are strings.
        /// </summary>
        public override void AddRelations(System.Data.DataSet ds)
        {
            DataSetTools.AddRelation(ds, _TableName, ReportDefinitionKey, _TableName, ParentReportDefinitionKey);
            DataSetTools.AddRelation(ds, ReportCategoryEntity._TableName, ReportCategoryEntity.ReportCategoryKey, _TableName, ReportCategoryKey);
            DataSetTools.AddRelation(ds, ReportTypeEntity._TableName, ReportTypeEntity.ReportTypeKey, _TableName, ReportTypeKey);
        }

        #region Properties

        public static ReportDefinitionEntity Instance => instance;

        public override string TableName => _TableName;

        public override string PrimaryKeyName => ReportDefinitionKey;

        public override bool HasIdentifier => true;

        /// <summary>
        /// The GUID column, not the description, identifies a report definition; it is given as a
        /// string constant, where the lookup entities return a descriptor.
        /// </summary>
        public override string IdentifierName => ReportDefinitionGuid;

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The first read builds the static cache and later reads reuse it; the array order
                // matches the order of the constants above.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                        (
                            new[]
                              {
                                  ReportDefinitionKeyColumnDescriptor, 
                                  UpdateStaffKeyColumnDescriptor, 
                                  UpdateDateUtcColumnDescriptor, 
                                  DescriptionColumnDescriptor, 
                                  CustomReportLayoutColumnDescriptor, 
                                  LongDescriptionColumnDescriptor, 
                                  ReportCategoryKeyColumnDescriptor, 
                                  ReportTypeKeyColumnDescriptor, 
                                  ParentReportDefinitionKeyColumnDescriptor, 
                                  ReportDefinitionGuidColumnDescriptor, 
                                  LicenseReportDefinitionGuidColumnDescriptor, 
                                  DefaultReportLayoutColumnDescriptor
                              }
                        );
                }

                return _columnDescriptors;
            }
        }

        /// <summary>
        /// True here, as for RecurringBill and ReferralSource, unlike the ReadOnly lookups.
        /// </summary>
        public override bool PersistChanges
        {
            get { return true; }
        }
        #endregion
    }
}
