/*
 * Describes the Report_Category lookup table through one shared instance with three ReadOnly
 * columns: key, description and sort order. The key descriptor is the primary key and the target
 * of the link from Report_Definition. ReportDefinitionEntity also reads this class's _TableName
 * and key descriptor to build its DataSet relation. ColumnDescriptors caches the three descriptors
 * once. PersistChanges and PrimaryKeyAutoNumberOverride return false.
 */
using System.Data;
using TelveTro.Common.DataService;
using System;

namespace TelveTro.PracticeSchema
{   
    [System.CLSCompliant(false)]
    public class ReportCategoryEntity : EntityBase
    {
        #region ReportCategoryEntityContants

        public const string _TableName = "Report_Category";

        #endregion

        #region Private Properties
        private static readonly ReportCategoryEntity _instance = new ReportCategoryEntity();

        private static DataColumnDescriptorCollection _columnDescriptors = null;

        #endregion

        #region Constructors
        private ReportCategoryEntity()
        {
        }
        #endregion

        #region Public Properties

        public static ReportCategoryEntity Instance
        {
            get { return _instance; }
        }

        public override string TableName
        {
            get { return _TableName; }
        }
        public override string PrimaryKeyName
        {
            get { return ReportCategoryKey; }
        }

        public override string ReadSource
        {
            get { return _TableName; }
        }

        public override bool HasIdentifier
        {
            get { return true; }
        }

        public override string IdentifierName
        {
            get { return Description; }
        }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Report_Definition.report_category_KEY is the same pairing that
                // ReportDefinitionEntity.AddRelations builds from the other side; renaming this
                // key or table changes both.
                return new RelatedTableEntryCollection(
                    new[]
					{
                        new RelatedTableEntry(@"Report_Definition", @"report_category_KEY", _TableName, ReportCategoryKey)
                    });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Cached after the first read, in key, description, sort order order.
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {ReportCategoryKey, Description, SortOrder});
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get { return false; }
        }
        

        public override bool? PrimaryKeyAutoNumberOverride
        {
            get { return false; }
        }
        
        #endregion

        #region Columns

        public static readonly DataColumnDescriptor ReportCategoryKey = new DataColumnDescriptor(
            "report_category_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Only 30 characters here, against 250 for the description columns of the other lookups.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description", SqlDbType.NVarChar, 30, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// An Int with precision 10, scale 0 and DBNull.Value as its default, ReadOnly like the
        /// other two columns.
        /// </summary>
        public static readonly DataColumnDescriptor SortOrder = new DataColumnDescriptor(
            "sort_order", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

        #endregion
    }
}
