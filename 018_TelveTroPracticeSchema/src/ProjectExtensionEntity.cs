/*
 * Describes the Project_Extension table as a single shared entity: its columns with SQL types and
 * options such as NotNull, its foreign-key relation to the project table, and how its history rows
 * are labelled. Callers reach it through Instance, which on first access checks that the stored
 * relation name matches the name DataSetTools builds from the two tables and their key columns.
 * AddRelations adds that relation to a DataSet. ColumnDescriptors builds the shared column list
 * once and reuses it.
 */
#region

using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

#endregion

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class ProjectExtensionEntity : EntityBase
    {
        /// <summary>
        /// Stays false until Instance is first read, and is set before the check runs, so a
        /// mismatch throws only on that first access; later reads skip the check.
        /// </summary>
        private static bool _performedSanityCheck;
        /// <summary>
        /// Created here once, and the private constructor prevents any other instance.
        /// </summary>
        private static readonly ProjectExtensionEntity _instance = new ProjectExtensionEntity();
        public const string _TableName = "Project_Extension";
        /// <summary>
        /// Must equal the name DataSetTools.BuildRelationName produces from this table,
        /// project_KEY, the project table and its key, or Instance throws.
        /// </summary>
        public const string RelationToProject = "FK_Project_Extension__Project";
        public static readonly DataColumnDescriptor ProjectExtensionKey = new DataColumnDescriptor("project_extension_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, 0);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.NotNull);
        public static readonly DataColumnDescriptor ProjectKey = new DataColumnDescriptor("project_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, 0);
        public static readonly DataColumnDescriptor ExtensionNumber = new DataColumnDescriptor("extension_number", SqlDbType.Int, 10, 0, null, 0, 0);
        public static readonly DataColumnDescriptor DueDate = new DataColumnDescriptor("due_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotNull);
        public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotNull);
        public static readonly DataColumnDescriptor OriginalDueDate = new DataColumnDescriptor("original_due_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotNull);
        public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, 0);
        public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, 0);
        /// <summary>
        /// Null until ColumnDescriptors is first read, then shared by every caller.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Returns the history records within the context specified in context.Kind.
        /// </summary>
        /// <param name="context">The type of history to retrieve.</param>
        /// <param name="restriction">The restriction of the operation.</param>
        /// <param name="parent">The parent information. This allows History records to be created bubbling up through the history.</param>
        public override void GetHistory(HistoryContext context, Expression restriction, History parent)
        {
            // Passed to GetStandardHistory to build the identity of each history row it returns.
            Func<DataRow, HistoryIdentity> getHistoryIdentity = delegate(DataRow historyRow)
                {
                    string primaryKey = null;
                    // With no primary key name, the identity is built with a null key.
                    if (!string.IsNullOrEmpty(PrimaryKeyName))
                    {
                        primaryKey = Convert.ToString(historyRow[PrimaryKeyName], context.DataService.GetFormatProvider());
                    }
                    // The row is labelled by its extension number, formatted with the data
                    // service's provider; for example, extension 3 is shown as "3".
                    string description = historyRow.Field<int>(ExtensionNumber).ToString(context.DataService.GetFormatProvider());
                    return new HistoryIdentity(this, primaryKey, description);
                };
            GetStandardHistory(context, restriction, getHistoryIdentity);
        }

        public static ProjectExtensionEntity Instance
        {
            get
            {
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;
                    // The comparison is ordinal, so any difference in case or spelling fails; the
                    // exception message is the constant's name.
                    if (string.Compare(RelationToProject, DataSetTools.BuildRelationName(_TableName, ProjectKey, ProjectEntity._TableName, ProjectEntity.ProjectKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToProject");
                    }
                }
                return _instance;
            }
        }

        private ProjectExtensionEntity()
        {
        }

        public override void AddRelations(DataSet ds)
        {
            // Links project rows to their extension rows through project_KEY, the relation whose
            // name Instance checks.
            DataSetTools.AddRelation(ds, ProjectEntity._TableName, ProjectEntity.ProjectKey, _TableName, ProjectKey);
        }

        public override String TableName
        {
            get { return _TableName; }
        }

        public override String PrimaryKeyName
        {
            get { return ProjectExtensionKey; }
        }

        /// <summary>
        /// Reads come straight from the Project_Extension table, the same source named by
        /// TableName.
        /// </summary>
        public override String ReadSource
        {
            get { return _TableName; }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The order of the arguments sets the order of the columns in the collection.
                    _columnDescriptors = new DataColumnDescriptorCollection
                        (
                           ProjectExtensionKey,
                           UpdateStaffKey,
                           ProjectKey,
                           ExtensionNumber,
                           DueDate,
                           RowVersion,
                           OriginalDueDate,
                           CreateChangesetKey,
                           UpdateChangesetKey
                        );
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Always reports true for this entity.
        /// </summary>
        public override Boolean PersistChanges
        {
            get { return true; }
        }
    }
}
