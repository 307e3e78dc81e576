/*
 * Finds the records that still refer to a client, staff member, activity or engagement, and shows
 * them to the user before that item is deleted or made inactive. The Get...HistoricalData methods
 * run one batch of table queries per entity and link each detail table to a primary table through
 * a shared key column. CheckIfItemHasHistoricalData passes the current bound row's key into that
 * path and opens an error dialog when any detail table has rows. ShouldCancelInactivation instead
 * builds an in-memory set of open engagements, projects and recurring bills from rows already
 * loaded, and lets the user cancel. GetColumnList supplies the grid columns and captions for the
 * table names these data sets use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    /// <summary>
    /// Holds no state; each method reads from the current data service or from the rows it is
    /// given.
    /// </summary>
    public static class HistoricalDataExtension
    {
        [CanBeNull]
        public static IEnumerable<ColumnEntry> GetColumnList([NotNull]string bandName) {
            switch (bandName) {
                // The primary table and the reference table for activities share one column set,
                // so "ActivityPrimaryTableName" gets the same ID and description columns as
                // "Activity".
                case "Activity":
                case "ActivityPrimaryTableName": return new [] {
                    new ColumnEntry {
                            Key = Fields.ActivityId.Name,
                            Caption = SetupStrings.HistoricalDataExtension_ActivityIDColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.Activity].Singular)
                        },
                    new ColumnEntry {
                            Key = Fields.Description.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(ActivityEntity._TableName, ActivityEntity.Description)
                        }
                };
                // As with activities, the client primary table and the client reference table get
                // identical columns.
                case "Client":
                case "ClientPrimaryTableName": return new [] {
                    new ColumnEntry {
                            Key = Fields.ClientId.Name,
                            Caption = SetupStrings.HistoricalDataExtension_ClientIDColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.Client].Singular)
                        },
                    new ColumnEntry {
                            Key = Fields.Description.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(ClientEntity._TableName, ClientEntity.Description)
                        }
                };
                case "Ledger_Entry": return new [] {
                    new ColumnEntry {
                            Key = Fields.ControlDate.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(LedgerEntryEntity._TableName, LedgerEntryEntity.ControlDate)
                        },
                    new ColumnEntry {
                            Key = Fields.EntryDate.Name,
                            Caption = SetupStrings.HistoricalDataExtension_EntryDateColumnHeaderCaption
                        }
                };
                // Project and task rows are both identified here by project number and current due
                // date.
                case "Project":
                case "Task": return new [] {
                    new ColumnEntry {
                            Key = Fields.ProjectNumber.Name,
                            Caption = SetupStrings.EditMultipleTaskPresenter_ProjectNumberColumnHeader.Format(GlossaryTerms.Instance[CustomTerm.Project].Singular)
                        },
                    new ColumnEntry {
                            Key = Fields.CurrentDueDate.Name,
                            Caption = SetupStrings.HistoricalDataExtension_DueDateColumnHeaderCaption
                        }
                };
                case "Schedule_Item": return new [] {
                    new ColumnEntry {
                            Key = Fields.Description.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(ScheduleItemEntity._TableName, ScheduleItemEntity.Description)
                        },
                    new ColumnEntry {
                            Key = Fields.TargetCompleteDateUtc.Name,
                            Caption = SetupStrings.HistoricalDataExtension_CompleteDateColumnHeaderCaption
                        }
                };
                case "Interaction": return new[] {
                    new ColumnEntry {
                        Key = Fields.Subject.Name,
                        Caption = Formatter.CurrentUICulture.GetCaption(InteractionEntity._TableName, InteractionEntity.Subject)
                    },
                    new ColumnEntry {
                        Key = Fields.EntryDateUtc.Name,
                        Caption = Strings.InteractionSetupView_InteractionSetupView_Date_Time,
                        InitializeColumn = col => GridEffects.SetDateTimeUtcToLocalTimeDataFilter(col, "g")
                    }
                };
                case "File_Transfer": return new[] {
                    new ColumnEntry {
                        Key = Fields.FileTransferKey.Name,
                        Caption = Formatter.CurrentUICulture.GetCaption(FileTransferEntity._TableName, FileTransferEntity.FileTransferKey)
                    },
                    new ColumnEntry {
                        Key = Fields.FileTransferCreateDateUtc.Name,
                        Caption = SetupStrings.HistoricalDataExtension_CreateDateColumnHeaderCaption
                    }
                };
                case "Staff":
                case "StaffPrimaryTableName": return new [] {
                    new ColumnEntry {
                            Key = Fields.StaffId.Name,
                            Caption = SetupStrings.HistoricalDataExtension_StaffIDColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.Staff].Singular)
                        },
                    new ColumnEntry {
                            Key = Fields.Description.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(StaffEntity._TableName, StaffEntity.Description)
                        }
                };
                // Engagement is the only band here with three columns: client ID, engagement
                // template ID and description.
                case "Engagement": return new [] {
                    new ColumnEntry {
                            Key = Fields.ClientId.Name,
                            Caption = SetupStrings.HistoricalDataExtension_ClientIDColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.Client].Singular)
                        },
                    new ColumnEntry {
                            Key = Fields.EngagementTemplateEngagementTemplateId.Name,
                            Caption = SetupStrings.HistoricalDataExtension_EngagementIDColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.EngagementTemplate].Singular)
                        },
                    new ColumnEntry {
                            Key = Fields.Description.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(EngagementEntity._TableName, EngagementEntity.Description)
                        }
                };

                case "Recurring_Bill": return new [] {
                    new ColumnEntry {
                            Key = Fields.Description.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(RecurringBillEntity._TableName, RecurringBillEntity.Description)
                        },
                    new ColumnEntry {
                            Key = Fields.RecurringBillMethodKey.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(RecurringBillMethodEntity._TableName, RecurringBillMethodEntity.RecurringBillMethodKey)
                        }
                };
                case "Engagement_Template": return new [] {
                    new ColumnEntry {
                            Key = Fields.EngagementTemplateEngagementTemplateId.Name,
                            Caption =
                                SetupStrings.HistoricalDataExtension_EngagementIDColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.EngagementTemplate].Singular)
                        }
                };
                case "Sheet_Entry": return new [] {
                    new ColumnEntry {
                            Key = Fields.SheetDate.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(SheetEntryEntity._TableName, SheetEntryEntity.SheetDate)
                        },
                        new ColumnEntry {
                            Key = Fields.EntryDate.Name,
                            Caption = SetupStrings.HistoricalDataExtension_EntryDateColumnHeaderCaption
                        }
                };
                case "Invoice": return new [] {
                    new ColumnEntry {
                            Key = Fields.InvoiceNumber.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(InvoiceEntity._TableName, InvoiceEntity.InvoiceNumber)
                        },
                        new ColumnEntry {
                            Key = Fields.InvoiceDate.Name,
                            Caption = Formatter.CurrentUICulture.GetCaption(InvoiceEntity._TableName, InvoiceEntity.InvoiceDate)
                        }
                };
                case "Task_Template": return new [] {
                    new ColumnEntry {
                            Key = Fields.ProjectTemplateId.Name,
                            Caption = SetupStrings.HistoricalDataExtension_ProjectTemplateIdColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.Project].Singular)
                        }
                };
                case "Accruable_Benefit": return new [] {
                    new ColumnEntry {
                            Key = Fields.StaffId.Name,
                            Caption = SetupStrings.HistoricalDataExtension_StaffIDColumnHeaderCaption.Format(GlossaryTerms.Instance[CustomTerm.Staff].Singular)
                        },
                        new ColumnEntry {
                            Key = Fields.EntryDate.Name,
                            Caption = SetupStrings.HistoricalDataExtension_DateColumnHeaderCaption
                        }
                };
                case "Service_Charge": return new [] {
                    new ColumnEntry {
                            Key = Fields.ControlDate.Name,
                            Caption = SetupStrings.HistoricalDataExtension_ControlDateColumnHeaderCaption
                        }
                };
                // Unknown names return null rather than an empty list, so callers must test for
                // null before enumerating.
                default: return null;
            }
        }

        /// <summary>
        /// Returns true when nothing blocks the action and false after an error dialog is shown.
        /// Only "Client", "Staff" and "Activity" load data; any other entity name leaves
        /// historicalData null, so the method returns true without querying.
        /// </summary>
        static bool CheckAndDisplayError([NotNull] string entityName, int key, [NotNull] Func<string> errorMessageFunc, [NotNull] IWin32Window control) {
            var dataService = ServiceManager.CurrentDataService;
            DataSet historicalData = null;

            switch (entityName)
            {
                case "Client":
                    historicalData = GetClientHistoricalData(dataService, key);
                    break;
                case "Staff":
                    historicalData = GetStaffHistoricalData(dataService, key);
                    break;
                case "Activity":
                    historicalData = GetActivityHistoricalData(dataService, key);
                    break;
            }

            if (historicalData != null) 
            {
                // The first table in the result is treated as the item's own record and excluded
                // from the check. Only the other tables count as references to it.
                var firstTableName = historicalData.Tables[0].TableName;
                // Example: for staff key 7, if StaffPrimaryTableName holds the staff row and Task
                // holds three rows, Any is true and the dialog opens. If only the primary table
                // has rows, the method returns true.
                if (historicalData.Tables.Cast<DataTable>().Any(table => table.TableName != firstTableName && table.Rows.Count > 0)) 
                {
                    // errorMessageFunc is only invoked here, so the message text is built only
                    // when a dialog is actually needed.
                    var errorPresenter = new ErrorMessagePresenter {
                        DisplayMessage = errorMessageFunc(),
                        ErrorDataSet = historicalData
                    };

                    errorPresenter.ShowErrorDialog(control);
                    // False tells the caller to stop the delete.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the client's reference data set. The primary table comes first in the query list,
        /// followed by one query per table that can reference the client, each filtered by the same
        /// key.
        /// </summary>
        public static DataSet GetClientHistoricalData([NotNull]ICommonDataService dataService, int key)
         {
            var queries = new[] {
                     new TableQuery("ClientPrimaryTableName", HistoricalClientQuery.ClientQuery("Client", key)),
                     new TableQuery("Client", HistoricalClientQuery.ClientReferences("Client", key)),
                     new TableQuery("File_Transfer", HistoricalFileTransferQuery.FileTransferContactQuery("Client", key)),
                     new TableQuery("Interaction", HistoricalInteractionQuery.InteractionQuery("Client", key)),
                     new TableQuery("Invoice", HistoricalLedgerEntryQuery.LedgerEntryInvoicesQuery("Client", key)),
                     new TableQuery("Project", HistoricalProjectQuery.ProjectQuery("Client", key)),
                     new TableQuery("Ledger_Entry", HistoricalLedgerEntryQuery.LedgerEntryAdjustmentsQuery("Client", key)),
                     new TableQuery("Service_Charge", HistoricalLedgerEntryQuery.LedgerEntryServiceChargesQuery("Client", key)),
                     new TableQuery("Schedule_Item", HistoricalScheduleItemQuery.ScheduleItemQuery("Client", key)),
                     new TableQuery("Sheet_Entry", HistoricalSheetEntryQuery.SheetEntryQuery("Client", key))
                 };
             // All queries go to the data service in a single QueryTables call, and their results
             // come back as named tables of one DataSet.
             var result = dataService.QueryTables(queries);

            // Every table is expected to carry a client_KEY column. Each relation makes the
            // primary table the parent and one detail table a child, which lets a grid show the
            // references nested under the client row.
            var mainKey = result.Tables["ClientPrimaryTableName"].Columns["client_KEY"];
            // Relations.Add with two columns also creates constraints by default. The primary key
            // column must therefore hold unique values, and each child key must appear in it, or
            // Add throws.
            result.Relations.Add(mainKey, result.Tables["Client"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["File_Transfer"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Interaction"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Invoice"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Project"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Ledger_Entry"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Service_Charge"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Schedule_Item"].Columns["client_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Sheet_Entry"].Columns["client_KEY"]);

            return result;
        }

        /// <summary>
        /// Same pattern as the client method, keyed on staff_KEY. It also includes supervisor
        /// references, engagements, templates, tasks and task templates that name the staff member.
        /// </summary>
        public static DataSet GetStaffHistoricalData([NotNull]ICommonDataService dataService, int key) {
            var queries = new[] {
                     new TableQuery("StaffPrimaryTableName", HistoricalStaffQuery.StaffQuery("Staff", key)),
                     new TableQuery("Staff", HistoricalStaffQuery.StaffSupervisorQuery("Staff", key)),
                     new TableQuery("Client", HistoricalClientQuery.ClientReferences("Staff", key)),
                     new TableQuery("Engagement", HistoricalEngagementQuery.EngagementQuery("Staff", key)),
                     new TableQuery("Engagement_Template", HistoricalEngagementTemplateQuery.EngagementTemplateQuery("Staff", key)),
                     new TableQuery("File_Transfer", HistoricalFileTransferQuery.FileTransferContactQuery("Staff", key)),
                     new TableQuery("Invoice", HistoricalLedgerEntryQuery.InvoiceQuery("Staff", key)),
                     new TableQuery("Interaction", HistoricalInteractionQuery.InteractionQuery("Staff", key)),
                     new TableQuery("Project", HistoricalProjectQuery.ProjectQuery("Staff", key)),
                     new TableQuery("Ledger_Entry", HistoricalLedgerEntryQuery.AdjustmentQuery("Staff", key)),
                     new TableQuery("Schedule_Item", HistoricalScheduleItemQuery.ScheduleItemQuery("Staff", key)),
                     new TableQuery("Service_Charge", HistoricalLedgerEntryQuery.ServiceChargePostedBy("Staff", key)),
                     new TableQuery("Task", HistoricalTaskQuery.TaskQuery("Staff", key)),
                     new TableQuery("Task_Template", HistoricalTaskQuery.TaskTemplateQuery("Staff", key)),
                     new TableQuery("Sheet_Entry", HistoricalSheetEntryQuery.SheetEntryQuery("Staff", key))
                 };
             var result = dataService.QueryTables(queries);

            // A missing table or staff_KEY column yields null here, and the Add calls below then
            // fail. So every query must return a table with this exact name and column.
            var mainKey = result.Tables["StaffPrimaryTableName"].Columns["staff_KEY"];
            result.Relations.Add(mainKey, result.Tables["Staff"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Client"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Engagement"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Engagement_Template"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["File_Transfer"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Interaction"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Invoice"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Project"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Ledger_Entry"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Schedule_Item"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Service_Charge"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Task"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Task_Template"].Columns["staff_KEY"]);
            result.Relations.Add(mainKey, result.Tables["Sheet_Entry"].Columns["staff_KEY"]);

            return result;
        }

        /// <summary>
        /// Same pattern for an activity, with fewer referencing tables. It includes accruable
        /// benefit entries, which only this entity checks.
        /// </summary>
        public static DataSet GetActivityHistoricalData(ICommonDataService dataService, int key) {
            var queries = new[] {
                     new TableQuery("ActivityPrimaryTableName", HistoricalActivityQuery.ActivityQuery("Activity", key)),
                     new TableQuery("Accruable_Benefit", HistoricalActivityQuery.AccruableBenefitEntriesQuery("Activity", key)),
                     new TableQuery("Engagement", HistoricalEngagementQuery.EngagementQuery("Activity", key)),
                     new TableQuery("Engagement_Template", HistoricalEngagementTemplateQuery.EngagementTemplateQuery("Activity", key)),
                     new TableQuery("Schedule_Item", HistoricalScheduleItemQuery.ScheduleItemQuery("Activity", key)),
                     new TableQuery("Task", HistoricalTaskQuery.TaskQuery("Activity", key)),
                     new TableQuery("Task_Template", HistoricalTaskQuery.TaskTemplateQuery("Activity", key)),
                     new TableQuery("Sheet_Entry", HistoricalSheetEntryQuery.SheetEntryQuery("Activity", key))
                 };
             var result = dataService.QueryTables(queries);

            // The key column name comes from ActivityEntity.ActivityKey instead of a literal, and
            // every child table must use that same name.
            var mainKey = result.Tables["ActivityPrimaryTableName"].Columns[ActivityEntity.ActivityKey];
            result.Relations.Add(mainKey, result.Tables["Accruable_Benefit"].Columns[ActivityEntity.ActivityKey]);
            result.Relations.Add(mainKey, result.Tables["Engagement"].Columns[ActivityEntity.ActivityKey]);
            result.Relations.Add(mainKey, result.Tables["Engagement_Template"].Columns[ActivityEntity.ActivityKey]);
            result.Relations.Add(mainKey, result.Tables["Schedule_Item"].Columns[ActivityEntity.ActivityKey]);
            result.Relations.Add(mainKey, result.Tables["Task"].Columns[ActivityEntity.ActivityKey]);
            result.Relations.Add(mainKey, result.Tables["Task_Template"].Columns[ActivityEntity.ActivityKey]);
            result.Relations.Add(mainKey, result.Tables["Sheet_Entry"].Columns[ActivityEntity.ActivityKey]);

            return result;
        }

        /// <summary>
        /// Checks the row currently selected through a binding manager. Returns true (go ahead)
        /// when it has no usable row or no blocking references, and false after showing the error
        /// dialog.
        /// </summary>
        public static bool CheckIfItemHasHistoricalData([NotNull] IWin32Window control, [NotNull] string entityName,
            [NotNull] BindingManagerBase bindingManagerBase, [NotNull] string keyColumn, [NotNull] Func<string> errorMessageFunc) {
            // An empty binding list, or a current item that is not a DataRowView, has no key to
            // read, so the check passes.
            if (bindingManagerBase.Count == 0 || bindingManagerBase.Current.GetType() != typeof (DataRowView))
                return true;

            var currentView = (DataRowView)bindingManagerBase.Current;
            // The cast throws if the key column holds DBNull or a non-int value, so keyColumn must
            // name a non-null integer column.
            var key = (int) currentView[keyColumn];

            return CheckAndDisplayError(entityName, key, errorMessageFunc, control);
        }

        /// <summary>
        /// Builds a fresh DataSet of only the still-active items under the given engagements and
        /// projects. It uses invariant culture so the set does not depend on the user's locale.
        /// </summary>
        private static DataSet GetActiveData(IEnumerable<DataRow> engagementRows, IEnumerable<DataRow> projectRows) {
            var result = new DataSet {Locale = System.Globalization.CultureInfo.InvariantCulture};
            // FillSchema adds a table limited to the listed columns. Rows are added later by
            // position, so the value order in Rows.Add must follow the column order these schemas
            // produce.
            var engagementTable = EngagementEntity.Instance.FillSchema(result,new []{ EngagementEntity.EngagementKey, EngagementEntity.EngagementTemplateEngagementTemplateId, EngagementEntity.Description });
            var projectTable = ProjectEntity.Instance.FillSchema(result,new [] {ProjectEntity.ProjectKey, ProjectEntity.EngagementKey, ProjectEntity.ProjectNumber, ProjectEntity.CurrentDueDate});
            // SubGroup holds a display label for grouping rows: the project table's plural caption
            // for projects and a fixed group caption for recurring bills.
            projectTable.Columns.Add("SubGroup");

            // Recurring_Bill has no entity schema; it is built by hand and keyed by engagement so
            // it can hang under the engagement table.
            var recurringBillTable = result.Tables.Add("Recurring_Bill");
            recurringBillTable.Columns.Add(EngagementEntity.EngagementKey, typeof(int));
            recurringBillTable.Columns.Add(RecurringBillEntity.Description);
            recurringBillTable.Columns.Add(RecurringBillMethodEntity.RecurringBillMethodKey);
            recurringBillTable.Columns.Add("SubGroup");

            var engagementKeyColumn = engagementTable.Columns[EngagementEntity.EngagementKey];
            // Both relations make the engagement table the parent, so projects and recurring bills
            // nest under their engagement.
            result.Relations.Add(engagementKeyColumn, projectTable.Columns[ProjectEntity.EngagementKey]);
            result.Relations.Add(engagementKeyColumn, recurringBillTable.Columns[EngagementEntity.EngagementKey]);


            foreach (var row in engagementRows) {
                // Inactive engagements are skipped entirely, including their recurring bill rows.
                if (row.Field<EngagementStatus>(EngagementEntity.EngagementStatusKey) != EngagementStatus.Inactive) {
                    engagementTable.Rows.Add(row[EngagementEntity.EngagementKey], row[EngagementEntity.EngagementTemplateEngagementTemplateId],
                        row[EngagementEntity.Description]);

                    // A null bill method is not equal to either value below, so an engagement
                    // without a method gets no recurring bill row.
                    var recurringBillMethod = (RecurringBillMethod?)row.Field<int?>(EngagementEntity.RecurringBillMethodKey);
                    // Only engagements whose method is OffBilling or AlwaysHoldBilling get a
                    // Recurring_Bill row. Every other method moves on to the next engagement.
                    if (recurringBillMethod != RecurringBillMethod.OffBilling && recurringBillMethod != RecurringBillMethod.AlwaysHoldBilling) {
                        continue;
                    }

                    // The method column stores the localized description of the enum value, not
                    // its key, because it is only shown to the user.
                    recurringBillTable.Rows.Add(row[EngagementEntity.EngagementKey],row[EngagementEntity.RecurringBillDescription], Formatter.CurrentUICulture.GetDescription(recurringBillMethod),
                        SetupStrings.HistoricalEngagementQuery_RecurringBillsGroup);
                }
            }

            foreach (var row in projectRows) {
                // Projects whose tracking description counts as closed are left out; only open
                // projects are copied.
                if (!row.Field<TrackingDescription>(ProjectEntity.TrackingDescriptionKey).IsClosed()) {
                    projectTable.Rows.Add(row[ProjectEntity.ProjectKey], row[ProjectEntity.ProjectNumber], row[ProjectEntity.EngagementKey], row[ProjectEntity.CurrentDueDate], Formatter.CurrentUICulture.GetPluralCaption(ProjectEntity._TableName));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when the user cancels inactivating the row and false otherwise. Rows from
        /// tables other than Client or Engagement, and items with no active dependents, return
        /// false with no dialog shown.
        /// </summary>
        public static bool ShouldCancelInactivation([CanBeNull]IWin32Window parentForm, [NotNull]DataRow dataRow, [NotNull]string keyColumn, [NotNull]Func<string> errorMessageFunc) {

            // The cast requires keyColumn to hold a non-null int.
            var primaryKey = (int) dataRow[keyColumn];
            DataSet historicalData = null;

            var mainTableName = dataRow.Table.TableName;

            switch (mainTableName) {
                case "Client":
                    // Reads from the Engagement and Project tables already in the row's DataSet,
                    // which must exist here. Project rows use Field<int>, so a null
                    // EngagementClientKey throws.
                    historicalData = GetActiveData
                    (
                        dataRow.Table.DataSet.Tables["Engagement"].AsEnumerable().Where(row => row.Field<int?>(EngagementEntity.ClientKey) == primaryKey),
                        dataRow.Table.DataSet.Tables["Project"].AsEnumerable().Where(row => row.Field<int>(ProjectEntity.EngagementClientKey) == primaryKey)
                    );
                    break;
                case "Engagement":
                    // An engagement screen may not have projects loaded. In that case the
                    // engagement's projects are fetched and merged into the caller's DataSet,
                    // which changes that DataSet as a side effect.
                    if (dataRow.Table.DataSet.Tables["Project"] == null)
                    {
                        // DropAllBut keeps only the columns GetActiveData reads: the key,
                        // engagement key, number, due date, and the tracking description key used
                        // for the closed-project test.
                        dataRow.Table.DataSet.Merge(ServiceManager.CurrentDataService.QueryTable("Project", Entities.Project.Restrict(Fields.EngagementKey == primaryKey)
                            .DropAllBut(Fields.ProjectKey, Fields.EngagementKey, Fields.ProjectNumber, Fields.CurrentDueDate, Fields.TrackingDescriptionKey)));
                    }
                    // The Where filters run lazily inside GetActiveData, so they see the project
                    // rows merged just above.
                    historicalData = GetActiveData(
                        dataRow.Table.DataSet.Tables["Engagement"].AsEnumerable().Where(row => row.Field<int>(EngagementEntity.EngagementKey) == primaryKey),
                        dataRow.Table.DataSet.Tables["Project"].AsEnumerable().Where(row => row.Field<int>(ProjectEntity.EngagementKey) == primaryKey)
                    );
                    break;
            }

            if (historicalData != null) {
                // A table named like the row's own table is not counted. Example: inactivating
                // client 42 with one active engagement under OffBilling gives rows in the
                // engagement and Recurring_Bill tables, so the dialog opens.
                if (historicalData.Tables.Cast<DataTable>().Any(table => table.TableName != mainTableName && table.Rows.Count > 0)) {
                    var errorPresenter = new HistoricalRelatedDataPresenter {
                        ErrorDataSet = historicalData,
                    };

                    // The dialog opens in inactive mode with the message built only at this point.
                    var result = errorPresenter.ShowRelatedDataDialog(errorMessageFunc(), parentForm, HistoricalDataForm.Mode.Inactive);

                    // Only an explicit Cancel stops the inactivation; any other dialog result lets
                    // it go ahead.
                    return result == DialogResult.Cancel;
                }
            }

            // No active dependents were found, so the inactivation proceeds without asking.
            return false;
        }
    }
}
