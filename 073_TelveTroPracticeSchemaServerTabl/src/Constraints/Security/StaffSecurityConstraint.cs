/*
 * Enforces office-based staff security on changed rows of the Staff table and four tables keyed by
 * staff. The scheduled check first builds a map from each staff key to that staff's office key,
 * whether the office key changed, and the state of the staff row. It takes these from the change
 * set or, failing that, from one database query. It then walks every changed row, picks the add,
 * delete or edit check by the staff row's state, and marks rejected rows with a localized error
 * and a SecurityException extended error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints.Security
{
    [ContainsConstraintSchedulers]
    internal class StaffSecurityConstraint
    {
        /// <summary>
        /// The attributes name the same five tables that TableInfoArray lists.
        /// </summary>
        [SchedulesTestOf("Staff")]
        [SchedulesTestOf("Staff_Area_Rating")]
        [SchedulesTestOf("Staff_Rate_Table")]
        [SchedulesTestOf("Staff_Security_Group")]
        [SchedulesTestOf("Staff_Target_Range")]
        public static void CheckForMultipleOfficesStaffPrivileges([NotNull] CommonRequestContext context, DataSet changes)
        {
            // With no change set there is nothing to check.
            if (changes is null) return;


            var authorizationToken = context.DataService.Authorization;
            var privileges = authorizationToken.Privileges;

            // Self-only editing holds when the user may edit their own record but lacks the
            // same-office edit-others right; in the Modified case it replaces the office-based
            // edit check entirely.
            var hasEditSelfOnlyRights = privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Self) && !privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others_MOSS);

            // Add, edit and delete each get a same-office and an other-office flag, read once here
            // and passed to the Staff checks with the user's own office key.
            var addSameOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSS);
            var addOtherOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSO);

            var editSameOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others_MOSS);
            var editOtherOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others_MOSO);

            var deleteSameOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Delete_MOSS);
            var deleteOtherOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Delete_MOSO);

            // The map is built before the loop so each staff key is resolved once, with at most
            // one database query for all of them.
            var staffOfficeMappings = GetStaffOfficeMappings(changes, context.DataService);

            foreach (var tableInfo in TableInfoArray)
            {
                var table = changes.Tables[tableInfo.TableName];

                if (table != null)
                {
                    // For add and edit this table privilege is ANDed into both office flags, so
                    // lacking it removes both; the delete check ignores it.
                    var hasTableSpecificEditRights = privileges.HasRole(tableInfo.TablePrivilege);

                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Unchanged)
                        {
                            // Rows whose staff column holds no int, or whose key has no mapping
                            // (for example a key the database query did not return), are skipped
                            // without an error.
                            var staffKey = DataSetTools.GetMostRecentValue(row, tableInfo.PrimaryKeyName) as int?;

                            if (staffKey.HasValue && staffOfficeMappings.TryGetValue(staffKey.Value, out var mapping))
                            {
                                var modifiedClosureRow = row;
                                // The case follows the staff row's state, not this row's: adding a
                                // Staff_Rate_Table row for an existing staff whose Staff row is
                                // unchanged or absent gives Modified, so the edit rules apply,
                                // while rows under a newly added staff take the add rules.
                                switch (mapping.ParentRowState)
                                {
                                    case DataRowState.Added:
                                        {
                                            // The check runs inside PerformAction, which receives
                                            // this row's own state; a true result rejects the row
                                            // with a message chosen by language and operation.
                                            ServerTableModuleBase.PerformAction(context, modifiedClosureRow.RowState, () =>
                                            {
                                                if (Staff.CheckAddPrivileges(mapping.OfficeKey, mapping.OfficeKeyIsModified, addSameOffice && hasTableSpecificEditRights, addOtherOffice && hasTableSpecificEditRights, authorizationToken.OfficeKey))
                                                {
                                                    modifiedClosureRow.RowError = Staff.GetMultipleOfficeSecurityErrorMessage(context.DataService.LanguageProvider.Language, DataRowState.Added);
                                                    DataSetTools.AddExtendedRowError(modifiedClosureRow, nameof(System.Security.SecurityException), null);
                                                }
                                            });

                                            break;
                                        }

                                    case DataRowState.Deleted:
                                        {
                                            ServerTableModuleBase.PerformAction(context, modifiedClosureRow.RowState, () =>
                                            {
                                                // The delete check sees only the staff's office key
                                                // and the two delete flags; whether the office key
                                                // changed plays no part.
                                                if (Staff.CheckDeletePrivileges(mapping.OfficeKey, deleteSameOffice, deleteOtherOffice, authorizationToken.OfficeKey))
                                                {
                                                    modifiedClosureRow.RowError = Staff.GetMultipleOfficeSecurityErrorMessage(context.DataService.LanguageProvider.Language, DataRowState.Deleted);
                                                    DataSetTools.AddExtendedRowError(modifiedClosureRow, nameof(System.Security.SecurityException), null);
                                                }
                                            });

                                            break;
                                        }

                                    case DataRowState.Modified:
                                        {
                                            ServerTableModuleBase.PerformAction(context, modifiedClosureRow.RowState, () =>
                                            {
                                                // A self-only user passes only with the table
                                                // privilege and a staff key equal to the token's
                                                // staff key; office rules are not consulted.
                                                if (hasEditSelfOnlyRights)
                                                {
                                                    if (!hasTableSpecificEditRights || !staffKey.Equals(authorizationToken.StaffKey))
                                                    {
                                                        modifiedClosureRow.RowError = Staff.GetMultipleOfficeSecurityErrorMessage(context.DataService.LanguageProvider.Language, DataRowState.Modified);
                                                        DataSetTools.AddExtendedRowError(modifiedClosureRow, nameof(System.Security.SecurityException), null);
                                                    }
                                                }
                                                else if (Staff.CheckUpdatePrivileges(mapping.OfficeKey, mapping.OfficeKeyIsModified, editSameOffice && hasTableSpecificEditRights, editOtherOffice && hasTableSpecificEditRights, authorizationToken.OfficeKey))
                                                {
                                                    modifiedClosureRow.RowError = Staff.GetMultipleOfficeSecurityErrorMessage(context.DataService.LanguageProvider.Language, DataRowState.Modified);
                                                    DataSetTools.AddExtendedRowError(modifiedClosureRow, nameof(System.Security.SecurityException), null);
                                                }
                                            });
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchanged rows are read too. The first row seen for a key decides its mapping; later
        /// rows with the same key never replace it.
        /// </summary>
        private static Dictionary<int, StaffOfficeMapping> GetStaffOfficeMappings(DataSet changes, CommonDataServiceBase dataService)
        {
            var mappings = new Dictionary<int, StaffOfficeMapping>();
            var unresolvedStaffKeys = new HashSet<int>();

            foreach (var tableInfo in TableInfoArray)
            {
                var table = changes.Tables[tableInfo.TableName];

                if (table != null)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        var staffKey = DataSetTools.GetMostRecentValue(row, tableInfo.PrimaryKeyName) as int?;

                        if (staffKey.HasValue && !mappings.ContainsKey(staffKey.Value) && !unresolvedStaffKeys.Contains(staffKey.Value))
                        {
                            // Deleted rows only expose original values, so a deleted child must
                            // follow its relation through the Original version.
                            var version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                            // A Staff row is its own staff row; other tables follow their foreign
                            // key relation to a Staff row in the same DataSet.
                            var staffRow = table.TableName == "Staff" ? row : row.GetParentRow(tableInfo.Relation, version);

                            if (staffRow == null)
                            {
                                // With no parent in the change set the key waits for the database
                                // lookup, and later rows with the same key are not tried against
                                // their own parents.
                                unresolvedStaffKeys.Add(staffKey.Value);
                            }
                            else
                            {
                                var mapping = new StaffOfficeMapping
                                {
                                    OfficeKey = DataSetTools.GetMostRecentValue(staffRow, Fields.OfficeKey.Name) as int?,
                                    OfficeKeyIsModified = DataSetTools.IsModified(staffRow, Fields.OfficeKey.Name)
                                };
                                // An unchanged staff row still counts as Modified, so child
                                // changes under an existing staff face the edit checks rather than
                                // none.
                                mapping.ParentRowState = staffRow.RowState == DataRowState.Unchanged ? DataRowState.Modified : staffRow.RowState;

                                mappings.Add(staffKey.Value, mapping);
                            }
                        }
                    }
                }
            }

            if (unresolvedStaffKeys.Count > 0)
            {
                // One query takes all unresolved keys as a table-valued IN list and returns only
                // the staff key and office key columns.
                var query = Entities.Staff
                    .Restrict(Fields.StaffKey.In(new[] { new Expression(DataSetToolsInPractice.ToDataTable<int>(unresolvedStaffKeys)) }))
                    .DropAllBut(new FieldReference[] { Fields.StaffKey, Fields.OfficeKey });

                var result = dataService.QueryTable(query);

                foreach (DataRow row in result.Rows)
                {
                    var staffKey = (int)row[Fields.StaffKey.Name];
                    // A staff found only in the database is treated as existing with an unchanged
                    // office key; keys the query does not return stay unmapped.
                    var mapping = new StaffOfficeMapping
                    {
                        OfficeKey = row[Fields.OfficeKey.Name] as int?,
                        OfficeKeyIsModified = false,
                        ParentRowState = DataRowState.Modified
                    };

                    mappings.Add(staffKey, mapping);
                }
            }

            return mappings;
        }

        static StaffSecurityConstraint()
        {
            // Each entry gives the table name, its privilege, the column holding the staff key,
            // and the relation to Staff; Staff has no relation because its row is used directly,
            // and it comes first so its rows are mapped before child rows.
            TableInfoArray = new[]
            {
                new TableInfo("Staff", Privileges.CSP_Setup_Staff, "staff_KEY", string.Empty),
                new TableInfo("Staff_Area_Rating", Privileges.CSP_Data_Staff_SkillSet_Edit, StaffAreaRatingEntity.StaffKey, "FK_Staff_Area_Rating__Staff"),
                new TableInfo("Staff_Rate_Table", Privileges.CSP_Data_Staff_Rates_Edit, StaffRateTableEntity.StaffKey, "FK_Staff_Rate_Table__Staff"),
                new TableInfo("Staff_Security_Group", Privileges.CSP_Data_Staff_Security_Edit, StaffSecurityGroupEntity.StaffKey, "FK_Staff_Security_Group__Staff"),
                new TableInfo("Staff_Target_Range", Privileges.CSP_Data_Staff_Targets_Edit, StaffTargetRangeEntity.StaffKey, "FK_Staff_Target_Range__Staff")
            };
        }

        private class TableInfo
        {
            public string TableName { get; private set; }
            public Privilege TablePrivilege { get; private set; }
            public string PrimaryKeyName { get; private set; }
            public string Relation { get; private set; }

            public TableInfo(string tableName, Privilege tablePrivilege, string primaryKey, string relation)
            {
                TableName = tableName;
                TablePrivilege = tablePrivilege;
                PrimaryKeyName = primaryKey;
                Relation = relation;
            }
        }

        /// <summary>
        /// Per staff: the office key (may be null), whether it changed in this change set, and the
        /// state that selects the add, delete or edit check.
        /// </summary>
        private class StaffOfficeMapping
        {
            public int? OfficeKey { get; set; }
            public bool OfficeKeyIsModified { get; set; }
            public DataRowState ParentRowState { get; set; }
        }

        private static readonly TableInfo[] TableInfoArray;

    }
}
