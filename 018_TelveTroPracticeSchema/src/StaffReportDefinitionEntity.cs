/*
 * Describes Staff_Report_Definition, a table linking a Staff row to a Report_Definition row, with
 * a default_options text column. The static Instance checks its two relation-name constants once,
 * on the first read. AddRelations adds the matching DataSet relations. The column descriptors are
 * gathered lazily into one cached collection.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class StaffReportDefinitionEntity : EntityBase
    {
        /// <summary>
        /// Static, so the check runs once per application domain, shared by all callers.
        /// </summary>
        private static bool _performedSanityCheck;
        private static readonly StaffReportDefinitionEntity _instance = new StaffReportDefinitionEntity();
        public const string _TableName = "Staff_Report_Definition";

        public static StaffReportDefinitionEntity Instance
        {
            get
            {
                if (!_performedSanityCheck)
                {
                    // Marked done before comparing, so a failed comparison throws only on the
                    // first read.
                    _performedSanityCheck = true;
                    // ReSharper disable ConditionIsAlwaysTrueOrFalse
                    if (String.Compare(RelationToReportDefinition, DataSetTools.BuildRelationName(_TableName, ReportDefinitionKey, ReportDefinitionEntity._TableName, ReportDefinitionEntity.ReportDefinitionKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToReportDefinition");
                    // Ordinal comparison, so even a difference in letter case between the constant
                    // and the built name fails the check.
                    if (String.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, StaffEntity._TableName, StaffEntity.StaffKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToStaff");
                    // ReSharper restore ConditionIsAlwaysTrueOrFalse
                }
                return _instance;
            }
        }

        /// <summary>
        /// The constants read as FK_, then this table, two underscores, then the referenced table.
        /// The Instance check confirms each against BuildRelationName.
        /// </summary>
        public const string RelationToReportDefinition = "FK_Staff_Report_Definition__Report_Definition";
        public const string RelationToStaff = "FK_Staff_Report_Definition__Staff";

        public static readonly DataColumnDescriptor StaffReportDefinitionKey = new DataColumnDescriptor("staff_report_definition_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Defaults to (int?)0, which boxes to the int 0, where every other update__staff_KEY
        /// column here defaults to DBNull.Value. It still allows DBNull.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, (int?) 0, DataColumnDescriptorOptions.AllowDbNull);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor ReportDefinitionKey = new DataColumnDescriptor("report_definition_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Length 1073741823 matches nvarchar(max). An empty string is the default.
        /// </summary>
        public static readonly DataColumnDescriptor DefaultOptions = new DataColumnDescriptor("default_options", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

        private StaffReportDefinitionEntity()
        {
        }

        /// <summary>
        /// Adds the Report_Definition relation before the Staff one. Each call takes the referenced
        /// table and key first and this table's column last.
        /// </summary>
        public override void AddRelations([NotNull] System.Data.DataSet ds)
        {
            DataSetTools.AddRelation(ds, ReportDefinitionEntity._TableName, ReportDefinitionEntity.ReportDefinitionKey, _TableName, ReportDefinitionKey);
            DataSetTools.AddRelation(ds, StaffEntity._TableName, StaffEntity.StaffKey, _TableName, StaffKey);
        }

        public override string TableName => _TableName;

        public override string PrimaryKeyName => StaffReportDefinitionKey;

        public override string ReadSource => _TableName; 

        private static DataColumnDescriptorCollection _columnDescriptors;
        /// <summary>
        /// Six descriptors in declaration order. The collection is built on the first read and
        /// reused afterwards.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors =>
            _columnDescriptors ?? (_columnDescriptors =
                new DataColumnDescriptorCollection(
                    new[]
                    {
                        StaffReportDefinitionKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        StaffKey,
                        ReportDefinitionKey,
                        DefaultOptions,
                    }));

        public override bool PersistChanges => true;
    }
}
