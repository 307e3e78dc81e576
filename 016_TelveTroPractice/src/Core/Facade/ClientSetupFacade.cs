/*
 * Loads, edits, validates and saves one client in a single DataSet, together with its engagements,
 * staff groupings, contacts, projects, tasks, schedule items, links and custom fields, and sends
 * client changes to the data sharing service. The constructor builds the table schemas without
 * relations, and OnInitialize then adds the relations and the dirty-tracking handlers. Load
 * fetches a client's rows from the data service and merges them in, field by field when local
 * edits must survive, with IsDirtySuspended set so the load does not mark the set dirty. Save runs
 * project rules and orphan cleanup and captures client data before the base save resets row
 * states. It then exports to data sharing on success, or moves child errors onto project rows on
 * failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using Settings = TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Core.Facade
{
    public class ClientSetupFacade : SetupFacade, ISupportsIsDirtySuspended
    {
        /// <summary>
        /// Cached reference to the Client table, taken once the constructor has built the schema;
        /// Delete and ClientTable read it directly.
        /// </summary>
        private readonly DataTable _clientTable;
        /// <summary>
        /// Contact facade that shares this DataSet and its dirty handlers, so contact tables load,
        /// validate and clear together with the client.
        /// </summary>
        private readonly ContactSetupFacade _contactSetupFacade;
        /// <summary>
        /// Project rules bound to this DataSet; they run before every save and through
        /// UpdateParentProject, and this class disposes them in Dispose.
        /// </summary>
        private readonly TableModules.ProjectSetupRules _projectSetupRules;

        /// <summary>
        /// Key passed to the last Load that found a client row; LoadLastClient reloads it. It stays
        /// 0 until a client has been loaded.
        /// </summary>
        private int _lastLoadedPrimaryKey;
        /// <summary>
        /// Guards Dispose so that a second call neither disposes the project rules again nor calls
        /// the base again.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Builds every table this facade uses, adds the extra project and task columns, and then
        /// removes all relations so the schema starts with none. OnInitialize adds the relations
        /// back before any data is loaded.
        /// </summary>
        public ClientSetupFacade()
        {
            ClientEntity.Instance.FillSchema(this, false);
            ClientStaffGroupingEntity.Instance.FillSchema(this, false);

            EngagementEntity.Instance.FillSchema(this, false);

            TableModules.Models.ScheduleItemGroupModel.FillMissingSchema(this);
            ScheduleItemSeriesEntity.Instance.FillSchema(this, false);
            ScheduleEntryEntity.Instance.FillSchema(this, false);
            ScheduleItemReminderRecordedEventEntity.Instance.FillSchema(this, false);

            ProjectEntity.Instance.FillSchema(this, false);
            var projectTable = Tables[ProjectEntity._TableName];

            // Extra project columns that are not part of the project entity schema. The int column
            // defaults to 0, and the two columns added by name only are string columns defaulting
            // to empty, so new rows never hold DBNull there.
            projectTable.Columns.Add(ProjectEntity.PrincipalClientClientKey.ColumnName, typeof(int)).DefaultValue = 0;
            projectTable.Columns.Add(ProjectEntity.PrincipalClientClientId.ColumnName).DefaultValue = string.Empty;
            projectTable.Columns.Add(ProjectEntity.DepartmentDepartmentId.ColumnName).DefaultValue = string.Empty;

            ProjectExtensionEntity.Instance.FillSchema(this, false);

            ScheduleItemBudgetRemainingEntryEntity.Instance.FillSchema(this, false);

            TaskEntity.Instance.FillSchema(this, false);
            var taskTable = Tables[TaskEntity._TableName];

            // The same extra client key and id columns for tasks, again with 0 and empty-string
            // defaults for rows added locally.
            taskTable.Columns.Add(TaskEntity.PrincipalClientClientKey.ColumnName, typeof(int)).DefaultValue = 0;
            taskTable.Columns.Add(TaskEntity.PrincipalClientClientId.ColumnName).DefaultValue = string.Empty;

            // Adds the link and interaction tables that the links control loads and clears
            // alongside the client.
            EntityBase.BuildSchema(this, TableModules.Models.LinksControlData.RequiredEntities);

            // The contact facade is built on this DataSet, so its contact tables become tables of
            // this set and report changes through the same dirty handlers.
            _contactSetupFacade = new ContactSetupFacade(this, ColumnChangedDirty, RowChangedDirty);

            _projectSetupRules = new TableModules.ProjectSetupRules(this);

            _clientTable = Tables[ClientEntity._TableName];

            // Note: These may not exist, if the user doesn't have permission to see them.
            CustomValueEntity.Instance.FillSchema(this, false);
            // Either call may leave its table missing, which is why Load checks the custom field
            // and custom value tables for null before querying.
            CustomFieldEntity.Instance.FillSchema(this, false);

            GofileroomWorkflowEntity.Instance.FillSchema(this, false);

            // FillSchema used here, nothing in the schema should have relations, not even
            // Parent_Schedule_Item, but it's officially a child of Schedule_Item so if this
            // ends up causing infinite loops, that is probably why.
            Relations.Clear();

            // Schema building must not count as an edit, so the set starts out clean.
            SetDirty(false);
        }

        public DataTable ClientTable
        {
            get { return _clientTable; }
        }

        /// <summary>
        /// Reloads the last loaded client. When there are unsaved edits, IsDirty is true and the
        /// reload runs the field-by-field merge, so local edits survive; when the set is clean, the
        /// fetched rows simply overwrite.
        /// </summary>
        public void LoadLastClient()
        {
            Load(_lastLoadedPrimaryKey, IsDirty);
        }

        #region Load and ClearData Methods

        /// <summary>
        /// Returns the row's primary key values in key-column order. A deleted row has no current
        /// version and reading it would throw, so for deleted rows the original version is read
        /// instead.
        /// </summary>
        private static Object[] GetPrimaryKey(DataRow dataRow)
        {
            var key = new Object[dataRow.Table.PrimaryKey.Length];
            var version = DataRowVersion.Current;
            if (dataRow.RowState == DataRowState.Deleted)
            {
                version = DataRowVersion.Original;
            }

            for (var i = 0; i < dataRow.Table.PrimaryKey.Length; ++i)
            {
                key[i] = dataRow[dataRow.Table.PrimaryKey[i], version];
            }

            return key;
        }

        /// <summary>
        /// Merges the source into the destination table by table and decides per row. Rows that are
        /// missing or unchanged locally are taken as they come, locally modified rows get only the
        /// fields the user did not touch, and rows added or deleted locally keep their local state
        /// because the source row goes into neither list.
        /// </summary>
        private static void FieldByFieldMerge(DataSet sourceDataSet, DataSet destinationDataSet)
        {
            // Constraints are off while rows arrive in any order; setting them back to true at the
            // end rechecks the whole set and throws if a key or relation is broken.
            destinationDataSet.EnforceConstraints = false;
            foreach (DataTable sourceTable in sourceDataSet.Tables)
            {
                var destinationTable = destinationDataSet.Tables[sourceTable.TableName];
                if (destinationTable == null)
                {
                    // A table the destination lacks has no local edits to protect, so it is merged
                    // whole.
                    destinationDataSet.Merge(sourceTable);
                    continue;
                }

                var rowCount = sourceTable.Rows.Count;
                var unchangedRows = new List<DataRow>(rowCount);
                var modifiedRows = new List<DataRow>(rowCount);
                foreach (DataRow sourceRow in sourceTable.Rows)
                {
                    var destinationRow = destinationTable.Rows.Find(GetPrimaryKey(sourceRow));
                    if (destinationRow == null)
                    {
                        // When the key lookup finds nothing, a locally deleted row with the same
                        // original key is searched for, so that a deletion the user has not yet
                        // saved is not brought back from the source.
                        destinationRow = destinationTable.AsEnumerable().FirstOrDefault(
                            destRow => destRow.RowState == DataRowState.Deleted
                                && GetPrimaryKey(destRow).SequenceEqual(GetPrimaryKey(sourceRow)));
                    }

                    // No local row, or an unchanged one, is merged normally later, so the source
                    // values overwrite it.
                    if (destinationRow == null || destinationRow.RowState == DataRowState.Unchanged)
                    {
                        unchangedRows.Add(sourceRow);
                        continue;
                    }

                    // Rows in the Added or Deleted state match neither branch, and their source
                    // row is dropped, which keeps the local insert or deletion as it stands.
                    if (destinationRow.RowState == DataRowState.Modified)
                    {
                        foreach (DataColumn column in destinationTable.Columns)
                        {
                            if (column.ReadOnly)
                            {
                                continue;
                            }

                            // A field counts as locally edited when its current value differs from
                            // its original. Edited fields and fields the source lacks are skipped,
                            // so the user's edit wins.
                            var destinationCurrentValue = destinationRow[column, DataRowVersion.Current];
                            var destinationOriginalValue = destinationRow[column, DataRowVersion.Original];
                            if (!destinationCurrentValue.Equals(destinationOriginalValue)
                                || !sourceTable.Columns.Contains(column.ColumnName))
                            {
                                continue;
                            }

                            var sourceValue = sourceRow[column.ColumnName, DataRowVersion.Current];
                            // For an untouched field, a source value that differs from the
                            // original is copied in. Example: original Phone 1 and current 1, with
                            // source Phone 2, gives current 2; original Name A and current B
                            // (edited), with source C, leaves Name as B.
                            if (!destinationOriginalValue.Equals(sourceValue))
                            {
                                destinationRow[column] = sourceValue;
                            }
                        }

                        // The source row is still merged below with preserveChanges true, so
                        // current values, edited or copied above, stay in place and the row's
                        // original values take the source's values.
                        modifiedRows.Add(sourceRow);
                    }
                }

                // Unchanged rows merge normally, while modified ones merge with preserveChanges,
                // adding any source columns the destination lacks.
                destinationDataSet.Merge(unchangedRows.ToArray());
                destinationDataSet.Merge(modifiedRows.ToArray(), true, MissingSchemaAction.Add);
            }

            destinationDataSet.EnforceConstraints = true;
        }

        /// <summary>
        /// Merges a source DataSet into a destination DataSet so the destination doesn't lose
        /// any local changes.
        /// </summary>
        /// <param name="sourceDataSet">DataSet to merge into the destination DataSet.</param>
        /// <param name="destinationDataSet">DataSet that will be merged into.</param>
        /// <param name="preserveChanges">
        /// Only merge in unchanged rows. For rows with local modifications, process that row
        /// field-by-field and only update the fields where the value is new in the source but
        /// not changed in the destination.
        /// </param>
        /// <remarks>
        /// Doesn't protect against new primary keys or other errors in the source DataSet, which
        /// could theoretically occur if another user recommends using a key you have just
        /// discarded. That would probably require another recommendation system to prevent
        /// inserting the same key multiple times though.
        /// </remarks>
        public static void Merge(DataSet sourceDataSet, DataSet destinationDataSet, bool preserveChanges)
        {
            // With preserveChanges false this is a plain DataSet merge, in which fetched values
            // replace local edits on matching rows.
            if (preserveChanges)
            {
                FieldByFieldMerge(sourceDataSet, destinationDataSet);
            }
            else
            {
                destinationDataSet.Merge(sourceDataSet);
            }
        }

        /// <summary>
        /// Fetches the client with its engagements and staff groupings, the contacts, project data
        /// when allowed, links and custom fields, and merges everything into this set through
        /// Merge. IsDirtySuspended stays true throughout so the merges do not mark the set dirty.
        /// </summary>
        public void Load(int primaryKey, bool preserveChanges)
        {
            IsDirtySuspended = true;

            var inputData = DataService.GetByKey(
                ClientEntity._TableName,
                RelatedTableInfo.BuildArray(
                    EngagementEntity._TableName,
                    ClientStaffGroupingEntity._TableName),
                ClientEntity.ClientKey,
                primaryKey);

            // Passes the local and fetched staff grouping tables, keyed by staff grouping key and
            // with no filter, to RemoveDeletedRows before the merge.
            RemoveDeletedRows(
                Tables[ClientStaffGroupingEntity._TableName],
                inputData.Tables[ClientStaffGroupingEntity._TableName],
                ClientStaffGroupingEntity.ClientStaffGroupingKey,
                null);

            // If the key matched no client, only the staff grouping step above has run: nothing is
            // merged and _lastLoadedPrimaryKey keeps its previous value.
            if (inputData.Tables["Client"].Rows.Count > 0)
            {
                var clientRow = inputData.Tables["Client"].Rows[0];
                // Contacts are loaded from the client's contact key and merged directly into this
                // set, ahead of the rest of the client data.
                LoadClientContacts(clientRow.Field<int>(ClientEntity.ContactKey), preserveChanges);
                _lastLoadedPrimaryKey = primaryKey;

                DataSet projectData = null;
                // Project data is fetched only when the user holds the project view role and
                // project management is licensed; otherwise projectData stays null and project and
                // task custom values are not queried.
                if (DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_View) &&
                    DataService.License.IsProjectManagementEnabled)
                {
                    // A separate DataSet with its own schema holds the project query results, so
                    // they can be checked and merged as one unit.
                    projectData = InvariantCulture.NewDataSet();

                    EntityBase.BuildSchema(projectData, new IEntity[]
                        {
                            ScheduleItemEntity.Instance,
                            ScheduleItemAssignmentEntity.Instance,
                            ScheduleEntryEntity.Instance,
                            ScheduleItemSeriesEntity.Instance,
                            ScheduleItemReminderRecordedEventEntity.Instance,
                            GofileroomWorkflowEntity.Instance,
                            ProjectEntity.Instance,
                            ProjectExtensionEntity.Instance,
                            TaskEntity.Instance,
                        });
                    // Selects project and dependent-parent schedule items of this client,
                    // restricted by the office security criteria from GetLoadCriteria.
                    var loadCriteria = Entities.ScheduleItem.Restrict(Fields.ScheduleItemTypeKey.In(
                            ScheduleItemType.Project, ScheduleItemType.DependentParent))
                        .Restrict(GetLoadCriteria(primaryKey, Fields.ClientKey));

                    // Child rows are selected by engagement client key under the same office
                    // restriction; the same criterion is passed for both child query arguments.
                    var childProjectLoadCriteria = GetLoadCriteria(primaryKey, Fields.EngagementClientKey);
                    var projectQueries = TableModules.Models.ProjectModel.RetrieveProjectDataQueries(
                        projectData, loadCriteria, childProjectLoadCriteria, childProjectLoadCriteria);
                    // MissingSchemaAction.Ignore drops any returned table or column that the
                    // schema built above does not define.
                    projectData.Merge(
                        DataService.QueryTables(projectQueries),
                        false,
                        MissingSchemaAction.Ignore);

                    // When no schedule item came back, the project set is discarded, so later
                    // steps skip project and task keys and the project merge.
                    if (projectData.Tables[ScheduleItemEntity._TableName].Rows.Count == 0)
                    {
                        projectData = null;
                    }
                }

                // Passes the data service, this set, the Client table name and the key to the
                // links control data loader.
                TableModules.Models.LinksControlData.Get(DataService, this, ClientEntity._TableName,
                                                         primaryKey);

                // Retrieve rows from Custom_Field for the tables loaded in ClientSetupFacade.
                var customFieldTable = Tables[CustomFieldEntity._TableName];
                if (customFieldTable != null)
                {
                    // Custom field definitions are requested for the client, engagement, project
                    // and task tables, keeping only the columns the local table has.
                    var customFieldForClientTableCriteria = Entities.CustomField
                        .Restrict(Fields.TableInformationKey.In(
                            TableInfo.Client.TableInformationKey,
                            TableInfo.Engagement.TableInformationKey,
                            TableInfo.Project.TableInformationKey,
                            TableInfo.Task.TableInformationKey))
                        .DropAllBut(FieldReference.FromDataTable(Tables[CustomFieldEntity._TableName]));

                    var customFieldTableForClient = DataService.QueryTable(
                        CustomFieldEntity._TableName,
                        customFieldForClientTableCriteria);

                    // Passes the local and fetched custom field tables to RemoveDeletedRows, with
                    // a filter on the client table information key, before the fetched definitions
                    // are merged.
                    RemoveDeletedRows(
                        customFieldTable,
                        customFieldTableForClient,
                        CustomFieldEntity.CustomFieldKey,
                        string.Format(
                            new DataSetExpressionFormatter(),
                            "{0:@} = {1}",
                            CustomFieldEntity.TableInformationKey,
                            TableInfo.Client.TableInformationKey));

                    customFieldTable.Merge(customFieldTableForClient);
                }

                var customValueTable = Tables[CustomValueEntity._TableName];
                if (customValueTable != null)
                {
                    // One criterion per owning table: the client row itself, then its engagements,
                    // then projects and tasks when project data was loaded. There are always at
                    // least two entries, so the union built below is never null.
                    var customValueExpressions = new List<Expression>();
                    customValueExpressions.Add(
                        Fields.TableInformationKey == TableInfo.Client.TableInformationKey
                        & Fields.RowKey == primaryKey);

                    // Collects the engagement keys from the fetched engagement rows into a value
                    // set that the engagement criterion tests with IN.
                    var engagementKeys = DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(inputData.Tables[EngagementEntity._TableName].Columns[EngagementEntity.EngagementKey.ColumnName]
                        );
                    customValueExpressions.Add(
                        Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey
                        & Fields.RowKey.In(new Expression(engagementKeys)));

                    if (projectData != null)
                    {
                        // Project and task custom values are matched through the schedule item
                        // keys of the fetched project and task rows.
                        var projectKeys = DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(projectData.Tables[ProjectEntity._TableName].Columns[ProjectEntity.ScheduleItemKey.ColumnName]
                            );
                        customValueExpressions.Add(
                            Fields.TableInformationKey == TableInfo.Project.TableInformationKey
                            & Fields.RowKey.In(new Expression(projectKeys)));

                        var taskKeys = DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(projectData.Tables[TaskEntity._TableName].Columns[TaskEntity.ScheduleItemKey.ColumnName]
                            );
                        customValueExpressions.Add(
                            Fields.TableInformationKey == TableInfo.Task.TableInformationKey
                            & Fields.RowKey.In(new Expression(taskKeys)));
                    }

                    // Starts empty; the first restricted query is taken as it is, and each later
                    // one is unioned onto it.
                    Expression customValueTableCriteria = null;
                    foreach (var customValueExpression in customValueExpressions)
                    {
                        var thisCustomValueExpression = Entities.CustomValue
                            .Restrict(customValueExpression)
                            .DropAllBut(FieldReference.FromDataTable(Tables[CustomValueEntity._TableName]));

                        // The cast forces a plain reference test: Expression values take part in
                        // operator overloads, as the == and & building these criteria show, so a
                        // bare == here could build an expression instead of testing for null.
                        if ((object)customValueTableCriteria == null)
                        {
                            customValueTableCriteria = thisCustomValueExpression;
                        }
                        else
                        {
                            customValueTableCriteria = customValueTableCriteria.Union(thisCustomValueExpression);
                        }
                    }

                    // A single query brings back the custom values of all four owning tables
                    // through the union.
                    var customValueTableForClient = DataService.QueryTable(
                            CustomValueEntity._TableName,
                            customValueTableCriteria);

                    // Passes the local and fetched custom value tables to RemoveDeletedRows,
                    // filtered to the client, engagement, project and task table information keys.
                    RemoveDeletedRows(
                        Tables[CustomValueEntity._TableName],
                        customValueTableForClient,
                        CustomValueEntity.CustomValueKey,
                        string.Format(
                            new DataSetExpressionFormatter(),
                            "{0:@} IN ({1}, {2}, {3}, {4})",
                            CustomValueEntity.TableInformationKey,
                            TableInfo.Client.TableInformationKey,
                            TableInfo.Engagement.TableInformationKey,
                            TableInfo.Project.TableInformationKey,
                            TableInfo.Task.TableInformationKey));

                    customValueTable.Merge(customValueTableForClient);
                }

                // Project rows are folded into inputData first, so that the single merge below
                // applies one set of preserveChanges rules to client and project data alike.
                if (projectData != null)
                {
                    Merge(projectData, inputData, preserveChanges);
                }

                Merge(inputData, this, preserveChanges);
            }

            IsDirtySuspended = false;
        }

        /// <summary>
        /// Fetches the primary contact, its children, its parents, the children's children and the
        /// children's other parents, plus the relationship rows and the detail rows of the primary
        /// and its children. It then reconciles local relationship and category rows and merges all
        /// of it into this set.
        /// </summary>
        private void LoadClientContacts(int primaryContactKey, bool preserveChanges)
        {
            // Keys of contacts that list the primary contact as a child, renamed to the contact
            // key so they can be unioned with the other key sets.
            var parentCriteria = Entities.AdditionalContact
                .Restrict(Fields.ChildContactKey == primaryContactKey)
                .DropAllBut(Fields.ParentContactKey)
                .Rename(Fields.ParentContactKey, Fields.ContactKey);
            // Keys of contacts that the primary contact lists as its children.
            var childCriteria = Entities.AdditionalContact
                .Restrict(Fields.ParentContactKey == primaryContactKey)
                .DropAllBut(Fields.ChildContactKey)
                .Rename(Fields.ChildContactKey, Fields.ContactKey);
            // Keys of the children of the primary contact's children.
            var siblingByParentCriteria = Entities.AdditionalContact
                .Restrict(Fields.ParentContactKey.In(childCriteria))
                .DropAllBut(Fields.ChildContactKey)
                .Rename(Fields.ChildContactKey, Fields.ContactKey);
            // Keys of the parents of the primary contact's children, which include the primary
            // contact itself.
            var siblingByChildCriteria = Entities.AdditionalContact
                .Restrict(Fields.ChildContactKey.In(childCriteria))
                .DropAllBut(Fields.ParentContactKey)
                .Rename(Fields.ParentContactKey, Fields.ContactKey);

            // The key set holds the primary contact and its children; relationship rows and
            // address, category, email and phone rows are fetched for this set only.
            var key = Expression.TrueTable
                .Extend(Fields.ContactKey, primaryContactKey)
                .Union(childCriteria);
            var additionalContactCriteria = Entities.AdditionalContact
                .Restrict(Fields.ChildContactKey.In(key) | Fields.ParentContactKey.In(key))
                .DropAllBut(FieldReference.FromDataTable(Tables[AdditionalContactEntity._TableName]));

            // Contact rows cover a wider set: the key set plus parents, the children's children
            // and the children's other parents.
            var contactCriteria = Entities.Contact
                .Restrict(Fields.ContactKey.In(key.Union(parentCriteria).Union(siblingByParentCriteria).Union(siblingByChildCriteria)))
                .DropAllBut(FieldReference.FromDataTable(Tables[ContactEntity._TableName]));
            var addressKeyCriteria = Fields.ContactKey.In(key);
            var contactAddressCriteria = Entities.ContactAddress
                .Restrict(addressKeyCriteria)
                .DropAllBut(FieldReference.FromDataTable(Tables[ContactAddressEntity._TableName]));
            var contactCategoryCriteria = Entities.ContactContactCategory
                .Restrict(addressKeyCriteria)
                .DropAllBut(FieldReference.FromDataTable(Tables[ContactContactCategoryEntity._TableName]));
            var contactEmailCriteria = Entities.ContactEmail
                .Restrict(addressKeyCriteria)
                .DropAllBut(FieldReference.FromDataTable(Tables[ContactEmailEntity._TableName]));
            var contactPhoneCriteria = Entities.ContactPhone
                .Restrict(addressKeyCriteria)
                .DropAllBut(FieldReference.FromDataTable(Tables[ContactPhoneEntity._TableName]));

            // All six contact queries go to the data service in a single call.
            var inputData = DataService.QueryTables(new[]
                {
                    new TableQuery(ContactEntity._TableName, contactCriteria),
                    new TableQuery(AdditionalContactEntity._TableName, additionalContactCriteria),
                    new TableQuery(ContactAddressEntity._TableName, contactAddressCriteria),
                    new TableQuery(ContactContactCategoryEntity._TableName, contactCategoryCriteria),
                    new TableQuery(ContactEmailEntity._TableName, contactEmailCriteria),
                    new TableQuery(ContactPhoneEntity._TableName, contactPhoneCriteria),
                });

            // Gives each fetched contact table the full entity schema before it is compared
            // against and merged into this set.
            ContactEntity.Instance.FillSchema(inputData, false);
            ContactAddressEntity.Instance.FillSchema(inputData, false);
            ContactPhoneEntity.Instance.FillSchema(inputData, false);
            ContactEmailEntity.Instance.FillSchema(inputData, false);
            ContactContactCategoryEntity.Instance.FillSchema(inputData, false);
            AdditionalContactEntity.Instance.FillSchema(inputData, false);

            // Holds the comma-separated keys of the primary contact and its children. For primary
            // 10 with children 11 and 12, it becomes the formatted items 10, 11 and 12, joined
            // with commas.
            var childContacts = new StringBuilder(DataSetExpressionFormatter.FormatItem(primaryContactKey));
            // Deleted and added rows are included so that relationships removed or created locally
            // are also reconciled, and their children are added to the list.
            var rows = Tables[AdditionalContactEntity._TableName].Select(
                string.Empty,
                string.Empty,
                DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
            foreach (var row in rows)
            {
                // Remove any Additional_Contact settings where we clear out a relationship.
                var childKey = row.GetMostRecentValue<int>(AdditionalContactEntity.ChildContactKey);
                var parentKey = row.GetMostRecentValue<int>(AdditionalContactEntity.ParentContactKey);
                // A relationship is passed to RemoveDeletedRow when it touches the primary
                // contact, or when a local row that is not newly added links the primary contact
                // as parent to either end of it.
                if ((childKey == primaryContactKey || parentKey == primaryContactKey) ||
                    Tables[AdditionalContactEntity._TableName].Rows.Cast<DataRow>().Any(parentRow =>
                    parentRow.RowState != DataRowState.Added &&
                    parentRow.GetMostRecentValue<int>(AdditionalContactEntity.ParentContactKey) == primaryContactKey &&
                    (parentRow.GetMostRecentValue<int>(AdditionalContactEntity.ChildContactKey) == parentKey ||
                        parentRow.GetMostRecentValue<int>(AdditionalContactEntity.ChildContactKey) == childKey)))
                {
                    RemoveDeletedRow(
                        row,
                        inputData.Tables[AdditionalContactEntity._TableName],
                        AdditionalContactEntity.AdditionalContactKey.ColumnName.ToEnumerable());
                }

                // Any local row whose parent is the primary contact adds its child to the key
                // list, whatever the row's state.
                if (parentKey == primaryContactKey)
                {
                    childContacts.Append(", " + DataSetExpressionFormatter.FormatItem(childKey));
                }
            }

            // The category rows of the primary contact and its children are passed to
            // RemoveDeletedRows together with the key list, as a contact key IN filter, before the
            // merge.
            RemoveDeletedRows(
                Tables[ContactContactCategoryEntity._TableName],
                inputData.Tables[ContactContactCategoryEntity._TableName],
                ContactContactCategoryEntity.ContactContactCategoryKey,
                StringFormatter.Format(
                    "{0} IN ({1})",
                    ContactContactCategoryEntity.ContactKey,
                    childContacts.ToString()));

            Merge(inputData, this, preserveChanges);
        }

        /// <summary>
        /// Loads one contact through the contact facade while dirty tracking is suspended. The
        /// previous flag is restored in finally, so a call made from inside Load keeps Load's
        /// suspension in place even if the contact load throws.
        /// </summary>
        public void LoadContact(int contactKey, bool preserveChanges)
        {
            var isDirtySuspended = IsDirtySuspended;
            IsDirtySuspended = true;
            try
            {
                _contactSetupFacade.Load(contactKey, preserveChanges, true, false);
            }
            finally
            {
                IsDirtySuspended = isDirtySuspended;
            }
        }

        /// <summary>
        /// Combines the client key match with the office restriction for the multi-office project
        /// privilege. The lambda turns a multi-office restriction into the set of engagement keys
        /// whose engagements satisfy it.
        /// </summary>
        private Expression GetLoadCriteria(int primaryKey, FieldReference clientKey)
        {
            return clientKey == primaryKey & TableModules.Staff.OfficeSecurityRestriction(
                DataService,
                Privileges.CSP_Data_SchItem_Project_View_MOSO,
                Fields.OfficeKey,
                multiOfficeRestriction => Fields.EngagementKey.In(Entities.Engagement
                    .Restrict(multiOfficeRestriction)
                    .DropAllBut(Fields.EngagementKey)));
        }

        /// <summary>
        /// Empties every client, project, link, custom value and contact table. Constraints are off
        /// while this runs, so the order of clearing parent and child tables does not matter, and
        /// setting them back to true checks the empty set.
        /// </summary>
        public void ClearData()
        {
            EnforceConstraints = false;

            Tables[ClientEntity._TableName].Clear();
            Tables[ClientStaffGroupingEntity._TableName].Clear();

            Tables[EngagementEntity._TableName].Clear();

            Tables[ScheduleItemEntity._TableName].Clear();
            Tables[ScheduleItemAssignmentEntity._TableName].Clear();
            Tables[ScheduleEntryEntity._TableName].Clear();
            Tables[ScheduleItemSeriesEntity._TableName].Clear();
            Tables[ScheduleItemReminderRecordedEventEntity._TableName].Clear();
            Tables[ProjectEntity._TableName].Clear();
            Tables[ProjectExtensionEntity._TableName].Clear();
            Tables[TaskEntity._TableName].Clear();

            Tables[CustomValueEntity._TableName].Clear();

            TableModules.Models.LinksControlData.ClearData(this);

            Tables[ScheduleItemBudgetRemainingEntryEntity._TableName].Clear();

            Tables[GofileroomWorkflowEntity._TableName].Clear();

            _contactSetupFacade.ClearData();

            // When merging data in Contact portal sometimes we don't know when a parent or child
            // was added so this table won't have any rows to delete, so we will just clear.
            var legacyContactPortalMappingTable = Tables[LegacyContactPortalMappingEntity._TableName];
            // The mapping table may not be in the schema, hence the null-conditional call.
            legacyContactPortalMappingTable?.Clear();

            EnforceConstraints = true;
        }

        /// <summary>
        /// Passes the schedule item, project, task, link, interaction and workflow tables, one by
        /// one, to DataSetTools.Clear, but leaves client, engagement, contact and custom data
        /// tables alone.
        /// </summary>
        public void ClearProjectTables()
        {
            DataSetTools.Clear(Tables[ScheduleItemEntity._TableName]);
            DataSetTools.Clear(Tables[ScheduleItemAssignmentEntity._TableName]);
            DataSetTools.Clear(Tables[ScheduleItemSeriesEntity._TableName]);
            DataSetTools.Clear(Tables[ScheduleEntryEntity._TableName]);
            DataSetTools.Clear(Tables[ScheduleItemReminderRecordedEventEntity._TableName]);
            DataSetTools.Clear(Tables[ScheduleItemBudgetRemainingEntryEntity._TableName]);
            DataSetTools.Clear(Tables[ProjectEntity._TableName]);
            DataSetTools.Clear(Tables[ProjectExtensionEntity._TableName]);
            DataSetTools.Clear(Tables[TaskEntity._TableName]);
            DataSetTools.Clear(Tables[LinkEntity._TableName]);
            DataSetTools.Clear(Tables[LinkGroupEntity._TableName]);
            DataSetTools.Clear(Tables[InteractionLinkEntity._TableName]);
            DataSetTools.Clear(Tables[InteractionEntity._TableName]);
            DataSetTools.Clear(Tables[GofileroomWorkflowEntity._TableName]);
        }
        #endregion

        /// <summary>
        /// Deletes the client row and its contact, then saves at once. It returns false when the
        /// key is not among the current rows or the save fails; on success, data sharing is told
        /// about the delete.
        /// </summary>
        public bool Delete(int primaryKey, [CanBeNull] ISynchronizeInvoke target = null)
        {
            var view = new DataView(
                _clientTable,
                string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ClientEntity.ClientKey, primaryKey),
                string.Empty,
                DataViewRowState.CurrentRows);
            if (view.Count == 0)
            {
                return false;
            }

            // The client id is read before Delete, because an existing row's current values cannot
            // be read once it is deleted.
            var clientId = (string)view[0]["client_id"];
            _contactSetupFacade.Delete((int)view[0][ClientEntity.ContactKey]);
            if (view.Count > 0)
            {
                view[0].Delete();
            }

            // Data sharing is told about the delete only after the save succeeds. On failure the
            // delete is rolled back and the result is false.
            if (Update())
            {
                AcceptChanges();
                SetDirty(false);
                DeleteDatasharingClient(clientId, target);

                return true;
            }
            else
            {
                // RejectChanges undoes every pending change in the set, not only this delete, so
                // any other unsaved edits are lost as well.
                RejectChanges();
                SetDirty(false);
                return false;
            }
        }

        /// <summary>
        /// Tells the data sharing service to delete a client, on the target's thread when one is
        /// given and required. The call is skipped for a null or empty id, or when writing is
        /// disabled.
        /// </summary>
        public static void DeleteDatasharingClient(string clientId, [CanBeNull] ISynchronizeInvoke target = null)
        {
            // The check runs before anything else: a background thread must pass a target so that
            // the call can be marshalled, even when the delete would be skipped.
            if (Thread.CurrentThread.IsBackground && target == null)
            {
                throw new InvalidOperationException("Must provide target when calling Datasharing operation from a background thread");
            }

            if (!string.IsNullOrEmpty(clientId) && Common.Datasharing.DatasharingService.WriteEnabled)
            {
                Action<string> deleteClient = id =>
                {
                    Common.Datasharing.DatasharingService.DeleteClient(id, null);
                };

                // Invoke blocks until the delete has run on the target's thread; without a target,
                // or on the target's own thread, it runs right here.
                if (target != null && target.InvokeRequired)
                {
                    target.Invoke(deleteClient, new object[] { clientId });
                }
                else
                {
                    deleteClient(clientId);
                }
            }
        }

        /// <summary>
        /// Returns the key of the first live engagement of the given client and template, or null.
        /// Equals on boxed values needs matching types, so a key boxed as long never matches an int
        /// column.
        /// </summary>
        public static object GetEngagementKey(DataTable engagementTable, object clientKey, object engagementTemplateKey)
        {
            foreach (DataRow row in engagementTable.Rows)
            {
                if (row.RowState != DataRowState.Deleted
                    && row.RowState != DataRowState.Detached
                    && row[EngagementEntity.ClientKey.ColumnName].Equals(clientKey)
                    && row[EngagementEntity.EngagementTemplateKey.ColumnName].Equals(engagementTemplateKey))
                {
                    return row[EngagementEntity.EngagementKey.ColumnName];
                }
            }

            return null;
        }

        public void UpdateParentProject()
        {
            _projectSetupRules.UpdateParentProject(DataService);
        }

        #region Unique identifiers
        /// <summary>
        /// The data service allocates the next client key.
        /// </summary>
        public int GetClientUniqueKey()
        {
            return DataService.AllocateUniqueIdentifier(ClientEntity.Instance);
        }
        #endregion

        /// <summary>
        /// Filters column changes before the base dirty logic. It ignores changes while loading,
        /// and changes made while a new row is still being built, and it copies a changed client
        /// description down to the client's projects and tasks.
        /// </summary>
        protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            if (IsDirtySuspended)
            {
                return;
            }

            var tableName = e.Row.Table.TableName;
            var columnName = e.Column.ColumnName;
            var rowState = e.Row.RowState;

            // A detached row has not yet been added to its table; setting its engagement client
            // key, client open date or contact key, or any schedule item, project or task column,
            // does not mark the set dirty.
            if (rowState == DataRowState.Detached)
            {
                if ((tableName == EngagementEntity._TableName
                    && columnName == EngagementEntity.ClientKey.ColumnName)
                    || (tableName == ClientEntity._TableName
                        && columnName == ClientEntity.DateOpened)
                        || (tableName == ClientEntity._TableName
                            && columnName == ClientEntity.ContactKey)
                        || (tableName == ProjectEntity._TableName)
                        || (tableName == TaskEntity._TableName)
                        || (tableName == ScheduleItemEntity._TableName))
                {
                    return;
                }
            }
            else if (rowState == DataRowState.Unchanged)
            {
                // Column changes reported on project or task rows in the Unchanged state return
                // here without reaching the base handler.
                if (tableName == ProjectEntity._TableName || tableName == TaskEntity._TableName)
                {
                    return;
                }
            }

            switch (rowState)
            {
                case DataRowState.Detached:
                case DataRowState.Deleted:
                    // Detached rows are added to the DataSet when loaded, but don't have any
                    // associated project/task data. Processing them could incorrectly
                    // trigger updates to projects/tasks, thus it is impossible to gracefully
                    // determine which rows are new on an updated load and which are
                    // added/attached rows that really need to be processed.
                    // Note: Deleted rows are no longer associated with their row group, thus
                    // it isn't possible to access related rows.
                    break;
                default:
                    // The test is on the column name only. The new value is written to the project
                    // and task description columns through the engagement, project and task
                    // relations, and each of those writes raises this handler again for the
                    // project or task row.
                    if (columnName == ClientEntity.Description)
                    {
                        var galsaVelscription = e.Row[ClientEntity.Description];
                        foreach (
                            var engagementRow in e.Row.GetChildRows("FK_Engagement__Client"))
                        {
                            foreach (
                                var projectRow in
                                    engagementRow.GetChildRows("FK_Project__Engagement"))
                            {
                                projectRow[ProjectEntity.EngagementClientGalsaVelscription.ColumnName] =
                                    galsaVelscription;
                                foreach (
                                    var taskRow in projectRow.GetChildRows("FK_Task__Project"))
                                {
                                    taskRow[TaskEntity.GalsaVelscription.ColumnName] = galsaVelscription;
                                }
                            }
                        }
                    }
                    break;
            }

            base.ColumnChangedDirty(sender, e);
        }

        /// <summary>
        /// Runs after construction with the current data service. Relations are added before
        /// anything that follows relations by name, such as the description copy and the child-row
        /// error walk.
        /// </summary>
        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;
            EntityTools.AddRelations(DataService, this);

            _contactSetupFacade.Initialize();
            // Every engagement the data service returns is merged in at start-up, which is not
            // limited to one client.
            Merge(DataService.Get(EngagementEntity._TableName));

            #region Events
            RegisterChangedDirty(_clientTable, ColumnChangedDirty);
            RegisterChangedDirty(
                Tables[EngagementEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            var projectTable = Tables[ProjectEntity._TableName];
            RegisterChangedDirty(
                projectTable,
                ColumnChangedDirty,
                RowChangedDirty);
            // Project deletions also delete the linked schedule item row.
            projectTable.RowDeleted += ProjectTable_RowDeleted;

            RegisterChangedDirty(
                Tables[ProjectExtensionEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            var taskTable = Tables[TaskEntity._TableName];
            RegisterChangedDirty(
                taskTable,
                ColumnChangedDirty,
                RowChangedDirty);
            // Task events keep the parent project's schedule item and its task flags in step with
            // task inserts and deletions.
            taskTable.RowDeleted += TaskTable_RowDeleted;
            taskTable.RowDeleting += TaskTable_RowDeleting;
            taskTable.RowChanged += TaskTable_RowChanged;

			RegisterChangedDirty(
                Tables[ClientStaffGroupingEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[ScheduleItemEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[ScheduleItemAssignmentEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[ScheduleItemSeriesEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[ScheduleEntryEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[LinkEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[LinkGroupEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[InteractionLinkEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[CustomValueEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[ScheduleItemBudgetRemainingEntryEntity._TableName],
                ColumnChangedDirty,
                RowChangedDirty);

            RegisterChangedDirty(
                Tables[GofileroomWorkflowEntity._TableName],
                this.ColumnChangedDirty,
                this.RowChangedDirty);

#endregion

            // Base initialization runs after all handlers are registered, and the final
            // SetDirty(false) clears anything the engagement merge flagged.
            base.OnInitialize();

            SetDirty(false);
        }

        /// <summary>
        /// Every module validates, even after one has failed, because each call comes before
        /// &amp;&amp; result and so is never short-circuited; in this way errors are set on all
        /// tables in one pass. The result is true only if all of them pass.
        /// </summary>
        public override bool Validate(DataSet dataSet)
        {
            var clientModule = new TableModules.Client(dataSet, DataService);
            var result = clientModule.DataValidation();
            result =
                new TableModules.Engagement(dataSet, DataService).DataValidation()
                && result;

            result = _contactSetupFacade.Validate(dataSet)
                && result;

            result =
                new TableModules.Project(dataSet, DataService).DataValidation()
                && result;

            result =
                new TableModules.ProjectExtension(dataSet, DataService).DataValidation()
                && result;

            result =
                new TableModules.Task(dataSet, DataService).DataValidation()
                && result;

            return result;
        }

        /// <summary>
        /// Order matters: parent project rules and orphan cleanup change rows that must be saved,
        /// and client ids and new-client details must be read while rows still carry their pre-save
        /// state.
        /// </summary>
        public override bool Save()
        {
            _projectSetupRules.UpdateParentProject(DataService);
            // Schedule items, custom values and links that were added but lost their owner are
            // deleted before they can reach the save.
            TaskSetupFacade.DeleteOrphanedAddedScheduleItems(Tables[ScheduleItemEntity._TableName]);
            TaskSetupFacade.DeleteOrphanedAddedCustomValuesAndLinks(this);

            // Collected before saving, since a successful save resets the row states that
            // GetDatasharingClientIds reads through GetChanges.
            var datasharingClientIds = GetDatasharingClientIds(this);

            var clientTable = Tables[ClientEntity._TableName];
            // Get information about newly added clients in client portal mode
            // so we can perform any client creation storage actions.
            var datasharingClients =
                clientTable.Select(
                    string.Empty,
                    string.Empty,
                    DataViewRowState.Added)
                    .Select(clientRow => new
                        {
                            ClientId = clientRow.Field<string>(ClientEntity.ClientId),
                            Description = clientRow.Field<string>(ClientEntity.Description),
                            Tin = clientRow.Field<string>(ClientEntity.FederalTin),
                            EmailAddress = GetClientPrimaryEmailAddress(clientRow.Field<int>(ClientEntity.ContactKey)),
                        })
                    .ToArray();

            var result = base.Save();
            if (result)
            {
                DatasharingExportClients(this, datasharingClientIds);
                // Folders are created only after a successful save, and only for clients that were
                // new in this save, when the firm setting asks for it.
                if (Settings.FirmSettings.Instance.CreateFileCabinetFolderForNewClients)
                {
                    var dataPath = FileCabinetData.GetDataPath(
                        Settings.FirmSettings.Instance.FileCabinetDataLocationForNewClients);
                    foreach (var datasharingClient in datasharingClients)
                    {
                        FileCabinetData.CreateFolder(
                            dataPath,
                            datasharingClient.ClientId,
                            datasharingClient.Description,
                            datasharingClient.Tin,
                            datasharingClient.EmailAddress);
                    }
                }
            }
            else
            {
                // On failure, each project row gets the first error found among its related rows,
                // so the problem shows on the project itself.
                foreach (DataRow projectRow in Tables[ProjectEntity._TableName].Rows)
                {
                    SetErrorFromChildRows(projectRow);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the email of the contact's primary email type, or null when no email row of that
        /// type exists.
        /// </summary>
        private string GetClientPrimaryEmailAddress(int clientPrimaryContactKey)
        {
            var contactRow = Tables[ContactEntity._TableName].Rows.Find(clientPrimaryContactKey);
            var emailFilter = string.Format(
                new DataSetExpressionFormatter(),
                "{0:@} = {1} AND {2:@} = {3}",
                ContactEntity.ContactKey,
                contactRow[ContactEntity.ContactKey],
                ContactEmailEntity.ContactEmailTypeKey,
                contactRow[ContactEntity.PrimaryContactEmailTypeKey]);
            var emailRow = Tables[ContactEmailEntity._TableName].Select(emailFilter).FirstOrDefault();
            if (emailRow == null)
            {
                return null;
            }

            return emailRow.Field<string>(ContactEmailEntity.Email.ColumnName);
        }

        /// <summary>
        /// Searches depth-first through the rows GetChildRows yields and stops at the first row
        /// with an error, its own or one found deeper. The parent's RowError combines that row's
        /// table caption with the error, and the same error is returned so every ancestor on the
        /// way up gets it. Example: a task whose schedule item has one column error gives the task
        /// a message naming the schedule item table. It returns empty when no related row has an
        /// error.
        /// </summary>
        public static string SetErrorFromChildRows([NotNull] DataRow parentRow)
        {
            foreach (var childRow in GetChildRows(parentRow))
            {
                var error = SetErrorFromChildRows(childRow);
                if (childRow.HasErrors || !string.IsNullOrEmpty(error))
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        // A deeper error wins; otherwise the row error is used, and when that is
                        // empty the first column error is taken.
                        error = string.IsNullOrEmpty(childRow.RowError) ?
                            childRow.GetColumnError(childRow.GetColumnsInError().First()) :
                            childRow.RowError;
                    }

                    parentRow.RowError = StringFormatter.Format(
                        FacadeStrings.ClientSetupFacade_ParentRowError,
                        Formatter.CurrentUICulture.GetCaption(childRow.Table.TableName),
                        error);
                    return error;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Yields the rows whose errors should bubble up to parentRow. For projects and tasks,
        /// these are the parent schedule item and the link group rows as well as the child rows;
        /// for schedule items, project and task children are left out, so the walk does not loop
        /// back from the schedule item to its project or task.
        /// </summary>
        private static IEnumerable<DataRow> GetChildRows(DataRow parentRow)
        {
            // Both current and original children are taken, so deleted children and children whose
            // keys changed are reached too; Union removes rows found twice.
            Func<DataRelation, IEnumerable<DataRow>> getChildRows = r =>
            {
                IEnumerable<DataRow> childRows = Enumerable.Empty<DataRow>();
                if (parentRow.HasVersion(DataRowVersion.Current))
                {
                    childRows = childRows.Union(parentRow.GetChildRows(r, DataRowVersion.Current));
                }

                if (parentRow.HasVersion(DataRowVersion.Original))
                {
                    childRows = childRows.Union(parentRow.GetChildRows(r, DataRowVersion.Original));
                }

                return childRows;
            };

            // A deleted row only has an original version, so its parent schedule item is looked up
            // through that version.
            var version = parentRow.RowState == DataRowState.Deleted
                ? DataRowVersion.Original
                : DataRowVersion.Current;
            switch (parentRow.Table.TableName)
            {
                case ProjectEntity._TableName:
                    return new[] { parentRow.GetParentRow("FK_Project__Schedule_Item", version) }
                           .Concat(parentRow.Table.ChildRelations.Cast<DataRelation>().SelectMany(getChildRows))
                           .Concat(TableModules.Models.LinksControlData.GetExistingLinkGroupRows(
                               parentRow.Table.DataSet,
                               ScheduleItemEntity._TableName,
                               parentRow.GetMostRecentValue<int>(ProjectEntity.ScheduleItemKey)));
                case TaskEntity._TableName:
                    return new[] { parentRow.GetParentRow("FK_Task__Schedule_Item", version) }
                        .Concat(parentRow.Table.ChildRelations.Cast<DataRelation>().SelectMany(getChildRows))
                        .Concat(TableModules.Models.LinksControlData.GetExistingLinkGroupRows(
                               parentRow.Table.DataSet,
                               ScheduleItemEntity._TableName,
                               parentRow.GetMostRecentValue<int>(TaskEntity.ScheduleItemKey)));
                case ScheduleItemEntity._TableName:
                    // We don't wan't to generate false errors from Labor/Travel/Expense schedule
                    // items that roll up into a task / project with missing required fields in
                    // those entity tables.
                    return parentRow.Table.ChildRelations.Cast<DataRelation>()
                                    .Where(r => r.ChildTable.TableName != ProjectEntity._TableName
                                        && r.ChildTable.TableName != TaskEntity._TableName)
                                    .SelectMany(getChildRows);
                default:
                    return parentRow.Table.ChildRelations.Cast<DataRelation>().SelectMany(getChildRows);
            }
        }

        /// <summary>
        /// Performs Datasharing exports for any client id changes made before *any* save
        /// processing.  This way messages will be dispatched regardless of the success/failure
        /// of the call to <see cref="SetupFacade.Save"/>.
        /// </summary>
        /// <param name="dataSet">The dataset to draw data from.</param>
        /// <param name="clientIds">Collection of *old* Client Ids.</param>
        /// <remarks>
        /// The parameters are designed to be calculated prior to the call to save so we can
        /// verify any changes.
        /// </remarks>
        public static void DatasharingExportClients([NotNull] DataSet dataSet, [NotNull] ArrayList clientIds)
        {
            // Sends a data sharing export for each client id in the list, when writing is enabled.
            if (!TelveTro.Common.Datasharing.DatasharingService.WriteEnabled)
            {
                return;
            }

            foreach (string clientId in clientIds)
            {
                var filter = string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    ClientEntity.ClientId,
                    clientId);

                // Ids with no matching client row are skipped.
                var clientRows = dataSet.Tables[ClientEntity._TableName].Select(filter);
                if (clientRows.Length == 0)
                {
                    // We should only trigger sends if our client id changed, for now we should never get here.
                    continue;
                }

                var clientRow = clientRows[0];
                var tin = clientRow[ClientEntity.FederalTin] as string;
                // An export needs exactly one row with the id and a non-empty TIN, and then a
                // built client section, an id and a description; the spouse section may be null.
                if (clientRows.Length == 1
                    && !string.IsNullOrEmpty(tin)
                    && TelveTro.Common.Datasharing.DatasharingService.WriteEnabled)
                {
                    var clientData = CreateClientSection(dataSet, (int)clientRow[ClientEntity.ClientKey]);
                    var newClientId = clientRow[ClientEntity.ClientId] as string;
                    var galsaVelscription = clientRow[ClientEntity.Description] as string;
                    if (clientData != null && !string.IsNullOrEmpty(newClientId) && !string.IsNullOrEmpty(galsaVelscription))
                    {
                        var spouseData = CreateSpouseSection(dataSet, (int)clientRow[ClientEntity.ClientKey]);
                        TelveTro.Common.Datasharing.DatasharingService.Export(
                            newClientId,
                            galsaVelscription,
                            null,
                            clientData,
                            spouseData);
                    }
                }
            }
        }

        /// <summary>
        /// Detects client id changes and returns a collection of old client ids.
        /// </summary>
        /// <param name="dataSet">The dataset to analyze.</param>
        /// <returns>Collection of old Client Ids</returns>
        /// <remarks>
        /// <para>
        /// If you need to export a section for the client id change, you must call
        /// this method <em>before</em> calling <see cref="SetupFacade.Save"/>.
        /// </para>
        /// <para>
        /// We need to compare against the original row value, and the save operation
        /// will reset the original value on successful save.
        /// </para>
        /// </remarks>
        public static ArrayList GetDatasharingClientIds(DataSet dataSet)
        {
            var datasharingClientIds = new ArrayList();
            if (dataSet.Tables.Contains(ContactEntity._TableName)
                && dataSet.Tables.Contains(ClientEntity._TableName))
            {
                using (var changes = dataSet.GetChanges())
                {
                    if (changes != null)
                    {
                        var contactRows = changes.Tables[ContactEntity._TableName].Select();
                        for (var i = 0; i < contactRows.Length; i++)
                        {
                            var contactKey = contactRows[i][ContactEntity.ContactKey];
                            var contactRow = dataSet.Tables[ContactEntity._TableName].Rows.Find(contactKey);
                            // The relation lookup uses the contact row in the full set, since the
                            // changes copy may not hold the client rows.
                            var clientRows = contactRow.GetChildRows("FK_Client__Contact");
                            if (clientRows.Length > 0)
                            {
                                datasharingClientIds.Add(clientRows[0][ClientEntity.ClientId]);
                            }
                        }
                    }
                }
            }

            return datasharingClientIds;
        }

        /// <summary>
        /// Disposes the project rules only on an explicit dispose and at most once; base disposal
        /// runs before the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _projectSetupRules.Dispose();
            }

            base.Dispose(disposing);
            _isDisposed = true;
        }

        /// <summary>
        /// Returns the phone and extension of the given phone type, with empty strings when the row
        /// is missing or a value is not a string.
        /// </summary>
        private static Tuple<string, string> GetPhoneNumber(
            DataRow contactRow,
            ContactPhoneType phoneType)
        {
            var phoneRow = TableModules.Contact.GetPhoneRow(contactRow, phoneType);
            if (phoneRow == null)
            {
                return new Tuple<string, string>(string.Empty, string.Empty);
            }

            return new Tuple<string, string>(
                phoneRow[ContactPhoneEntity.Phone.ColumnName] as string ?? string.Empty,
                phoneRow[ContactPhoneEntity.Extension.ColumnName] as string ?? string.Empty);
        }

        /// <summary>
        /// Returns the email of the Email type, or empty when there is none.
        /// </summary>
        private static string GetEmail(DataRow contactRow)
        {
            var emailRow = TableModules.ContactEmail.GetEmailRow(
                contactRow, 
                ContactEmailType.Email);

            if (emailRow == null)
            {
                return string.Empty;
            }

            return emailRow[ContactEmailEntity.Email.ColumnName] as string ?? string.Empty;
        }

        /// <summary>
        /// Builds the practice client section from the client and contact rows, or returns null
        /// with a warning when either row is missing.
        /// </summary>
        [CanBeNull]
        [CLSCompliant(false)]
        public static SectionData CreateClientSection([NotNull] DataSet dataSet, int clientKey)
        {
            var clientRows = dataSet.Tables[ClientEntity._TableName].Select(
                string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    ClientEntity.ClientKey,
                    clientKey));
            if (clientRows.Length == 0)
            {
                Common.Log.Logger.Warning("CreateClientSection could not find client.");
                return null;
            }

            var clientRow = clientRows[0];
            var contactRow = dataSet.Tables[ContactEntity._TableName].Rows.Find(clientRow["contact_KEY"]);
            if (contactRow == null)
            {
                Common.Log.Logger.Warning(string.Format(
                    CultureInfo.InvariantCulture,
                    "CreateClientSection could not find {0} in {1}.",
                    clientKey,
                    ContactEntity._TableName));
                return null;
            }

            var tin = (string)clientRow["federal_tin"];
            var client = new SectionData(
                Datasharing.Sections.PracticeClient.SectionInfo,
                (string)clientRow["client_id"],
                (string)clientRow["name_1"],
                clientKey,
                tin,
                string.Empty);

            // Every field starts as an empty string, so fields with no source data are sent empty
            // rather than left unset.
            foreach (var field in Datasharing.Sections.PracticeClient.SectionInfo.Fields)
            {
                client[field] = string.Empty;
            }

            client[Datasharing.Sections.PracticeClient.Tin] = tin;
            PopulatePhoneEmailFields(tin, contactRow, client);
            PopulateAddressFields(contactRow, client);

            // Individual TINs send the last name as the name and others send name_1; first and
            // second names are sent in both cases.
            if (IsIndividualFederalId((string)clientRow["federal_tin"]))
            {
                client[Datasharing.Sections.PracticeClient.Name] = (string)clientRow["individual_last_name"];
            }
            else
            {
                client[Datasharing.Sections.PracticeClient.Name] = (string)clientRow["name_1"];
            }

            client[Datasharing.Sections.PracticeClient.FirstName] = (string)clientRow["individual_first_name"];
            client[Datasharing.Sections.PracticeClient.SecondName] = (string)clientRow["individual_last_name"];
            client.SetData(
                Datasharing.Sections.PracticeClient.DateOfBirth,
                clientRow.Field<DateTime?>("individual_date_of_birth"),
                client);

            client[Datasharing.Sections.PracticeClient.DoingBusinessAs] = (string)clientRow["name_2"];

            return client;
        }

        /// <summary>
        /// Fills the phone and email fields. The main number and extension come from the residence
        /// phone for an individual TIN and from the business phone otherwise, so 111-22-3333 uses
        /// the residence phone.
        /// </summary>
        private static void PopulatePhoneEmailFields(
            [NotNull] string tin, 
            [NotNull] DataRow contactRow, 
            [NotNull] SectionData sectionData)
        {
            sectionData[Datasharing.Sections.PracticeClient.TelephoneCar] = GetPhoneNumber(
                contactRow,
                ContactPhoneType.Cellular).Item1;
            sectionData[Datasharing.Sections.PracticeClient.TelephoneDaytime] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Business).Item1;
            sectionData[Datasharing.Sections.PracticeClient.ExtensionDaytime] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Business).Item2;
            sectionData[Datasharing.Sections.PracticeClient.TelephoneNumber] = IsIndividualFederalId(tin)
                ? GetPhoneNumber(contactRow, ContactPhoneType.Residence).Item1
                : GetPhoneNumber(contactRow, ContactPhoneType.Business).Item1;
            sectionData[Datasharing.Sections.PracticeClient.Extension] = IsIndividualFederalId(tin)
                ? GetPhoneNumber(contactRow, ContactPhoneType.Residence).Item2 
                : GetPhoneNumber(contactRow, ContactPhoneType.Business).Item2;
            sectionData[Datasharing.Sections.PracticeClient.TelephoneFax] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Fax).Item1;
            sectionData[Datasharing.Sections.PracticeClient.TelephoneMobile] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Cellular2).Item1;
            sectionData[Datasharing.Sections.PracticeClient.TelephoneOther] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Other).Item1;
            sectionData[Datasharing.Sections.PracticeClient.ExtensionOther] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Other).Item2;
            sectionData[Datasharing.Sections.PracticeClient.TelephonePager] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Pager).Item1;
            sectionData[Datasharing.Sections.PracticeClient.TelephoneHome] = GetPhoneNumber(
                contactRow, 
                ContactPhoneType.Residence).Item1;
            sectionData[Datasharing.Sections.PracticeClient.Email] = GetEmail(contactRow);
        }

        /// <summary>
        /// Treats a TIN as an individual's when it is 10 or 11 characters long with exactly two
        /// hyphens anywhere in it: 111-22-3333 passes, while 11-2223333 and 1112223333 fail.
        /// </summary>
        public static bool IsIndividualFederalId(string federalId)
        {
            if (string.IsNullOrEmpty(federalId) || (federalId.Length != 10 && federalId.Length != 11))
            {
                return false;
            }

            var hyphenCount = 0;
            foreach (var character in federalId)
            {
                hyphenCount = character == '-' ? hyphenCount + 1 : hyphenCount;
            }

            return hyphenCount == 2;
        }

        /// <summary>
        /// Copies the primary address into the section; without a primary address, the fields keep
        /// the empty strings set earlier.
        /// </summary>
        private static void PopulateAddressFields(
            [NotNull] DataRow contactRow, 
            [NotNull] SectionData sectionData)
        {
            var addressRow = TableModules.Contact.PrimaryAddressRow(contactRow);
            if (addressRow == null)
            {
                return;
            }
            
            sectionData[Datasharing.Sections.PracticeClient.StreetAddressLine1] = (string)addressRow[ContactAddressEntity.Address1.ColumnName];
            sectionData[Datasharing.Sections.PracticeClient.StreetAddressLine2] = (string)addressRow[ContactAddressEntity.Address2.ColumnName];
            sectionData[Datasharing.Sections.PracticeClient.City] = (string)addressRow[ContactAddressEntity.City.ColumnName];
            sectionData[Datasharing.Sections.PracticeClient.State] = (string)addressRow[ContactAddressEntity.StateAbbreviation.ColumnName];
            sectionData[Datasharing.Sections.PracticeClient.ZipCode] = (string)addressRow[ContactAddressEntity.PostalCode.ColumnName];
            sectionData[Datasharing.Sections.PracticeClient.ForeignCountry] = (string)addressRow[ContactAddressEntity.Country.ColumnName];
        }

        /// <summary>
        /// Builds the spouse section from the spouse columns of the client row. It returns null
        /// when the client is missing, with a warning, or when there is no spouse TIN, silently.
        /// </summary>
        [CanBeNull]
        [CLSCompliant(false)]
        public static SectionData CreateSpouseSection([NotNull] DataSet dataSet, int clientKey)
        {
            var clientRows = dataSet.Tables[ClientEntity._TableName].Select(
                string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}", 
                    ClientEntity.ClientKey, 
                    clientKey));
            if (clientRows.Length == 0)
            {
                Common.Log.Logger.Warning("CreateSpouseSection could not find client.");
                return null;
            }

            var clientRow = clientRows[0];
            var spouseTin = (string)clientRow["spouse_federal_tin"];
            if (string.IsNullOrEmpty(spouseTin))
            {
                return null;
            }

            var spouse = new SectionData(
                Datasharing.Sections.PracticeSpouse.SectionInfo,
                (string)clientRow["client_id"],
                (string)clientRow["name_1"],
                clientKey,
                spouseTin,
                string.Empty);

            foreach (var field in Datasharing.Sections.PracticeSpouse.SectionInfo.Fields)
            {
                spouse[field] = string.Empty;
            }

            spouse[Datasharing.Sections.PracticeSpouse.TIN] = (string)clientRow["spouse_federal_tin"];
            spouse[Datasharing.Sections.PracticeSpouse.FirstName] = (string)clientRow["spouse_first_name"];
            spouse[Datasharing.Sections.PracticeSpouse.Name] = (string)clientRow["spouse_last_name"];
            spouse.SetData(
                Datasharing.Sections.PracticeSpouse.DateOfBirth,
                clientRow.Field<DateTime?>("spouse_date_of_birth"),
                spouse);

            return spouse;
        }

        /// <summary>
        /// After a project row is deleted, its parent schedule item is deleted through the project
        /// to schedule item relation.
        /// </summary>
        private static void ProjectTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Delete)
            {
                TaskSetupFacade.DeleteParentScheduleItem("FK_Project__Schedule_Item", e.Row);
            }
        }

        /// <summary>
        /// After a task row is deleted, its parent schedule item is deleted the same way.
        /// </summary>
        private static void TaskTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Delete)
            {
                TaskSetupFacade.DeleteParentScheduleItem("FK_Task__Schedule_Item", e.Row);
            }
        }

        /// <summary>
        /// Clears the parent Project's HasTasks and HasTimeWithoutTask flags
        /// when they are no longer needed. Everything else will be
        /// handled by the current save machinery.
        /// </summary>
        private void TaskTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Delete)
            {
                var projectKey = e.Row.GetMostRecentValue<int>(TaskEntity.ProjectKey);

                var parent = Tables[ProjectEntity._TableName].Select(
                        string.Format(
                            new DataSetExpressionFormatter(),
                            "{0:@} = {1}",
                            ProjectEntity.ProjectKey,
                            projectKey)).FirstOrDefault();

                if (parent != null && parent.RowState != DataRowState.Deleted)
                {
                    // This runs before the delete, so the task being deleted is still among the
                    // current children; clearing the flags is right when it is the only task left,
                    // or when none are listed.
                    var childTasks = parent.GetChildRows("FK_Task__Project", DataRowVersion.Current);
                    if (childTasks.Length == 0 || (childTasks.Length == 1 && (childTasks[0] == e.Row)))
                    {
                        parent[ProjectEntity.HasTasks.ColumnName] = false;
                        if (parent.Field<bool>(ProjectEntity.HasTimeWithoutTask.ColumnName))
                        {
                            parent[ProjectEntity.HasTimeWithoutTask.ColumnName] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On an insert, a project without tasks is marked as having tasks. If hours were already
        /// posted, for example 5.0 hours, HasTimeWithoutTask is set too. The check on HasTasks
        /// limits this to the project's first task.
        /// </summary>
        private static void TaskTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Add)
            {
                // Basically the first task of a project needs this, but performing it (container) level
                // is okay here.
                var project = e.Row.GetParentRow("FK_Task__Project");
                if (project != null && project.RowState != DataRowState.Deleted &&
                    !project.Field<bool>(ProjectEntity.HasTasks.ColumnName))
                {
                    project[ProjectEntity.HasTasks.ColumnName] = true;
                    if (project.Field<decimal>(ProjectEntity.PostedActualHours.ColumnName) > decimal.Zero &&
                        !project.Field<bool>(ProjectEntity.HasTimeWithoutTask.ColumnName))
                    {
                        project[ProjectEntity.HasTimeWithoutTask.ColumnName] = true;
                    }
                }
            }
        }
    }
}
