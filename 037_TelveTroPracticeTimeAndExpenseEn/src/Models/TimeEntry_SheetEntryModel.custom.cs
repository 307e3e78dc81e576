using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Common.Glossary;
using JetBrains.Annotations;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    using TrackingDescription = TelveTro.PracticeSchema.Enumerations.TrackingDescription;

    /// <summary>
    /// This class contains members that are used to represent an entry in the Sheet_Entry table.
    /// </summary>
    public class TimeEntry_SheetEntryModel : ModelBaseWithCustomFields, IHasSubModels, IValidateModel, IHasOverridableAmount, IDataErrorInfo
    {
        /// <summary>
        /// Event that is raised when an expense activity has no rates available (used to handle default expense rate behavior). 
        /// * NOTE: ONLY RAISED ON EXPENSES WITH A FIXED RATE TYPE.
        /// </summary>
        public event EventHandler NoRatesAvailableEvent;
        /// <summary>
        /// The model instance of the parent Project record. 
        /// * NOTE: Refrain from preloading this parent record, as the TE Entry Screen, is structured to grab it only when it is ABSOLUTELY needed for data validation purposes.
        /// </summary>
        private TimeEntry_ProjectModel _timeEntry_ProjectModel;

        private TimeEntry_TimerModel _timeEntry_TimerModel;
        private ModelList<TimerModel> _timeEntry_TimerModels;
        private bool _resettingValues;
        private bool _calculatingAmount;
        private bool _changingProject;
        private bool _changingUnitPrice;
        private bool _defaultingRate;
        private string _clientID;
        private string _galsaVelscription;
        private string _staffID;
        private string _staffDescription;
        private string _engagementId;
        private string _engagementDescription;
        private string _activityID;
        private string _activityDescription;
        private string _projectDescription;
        private string _projectID;

        /// <summary>
        /// Creates a model for the specified sheet entry row.
        /// </summary>
        /// <param name="dr">Sheet entry row.</param>
        /// <param name="dataService">Data service.</param>
        public TimeEntry_SheetEntryModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            // The message mentions "drv", but a null row is what is rejected here.
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }
            DataSourceRow = dr;
        }

        /// <summary>
        /// Creates an empty model.
        /// </summary>
        public TimeEntry_SheetEntryModel()
        {
        }

        /// <summary>
        /// Gets the model instance of the parent Project record. 
        /// </summary>
        /// <returns>Returns the model instance of the parent Project record.</returns>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_ProjectModel ProjectView
        {
            get
            {
                // Discard the cached model when there is no key, or when it belongs to another key.
                if ((ProjectKEY == null) || ((_timeEntry_ProjectModel != null) && (_timeEntry_ProjectModel.ProjectKEY != ProjectKEY)))
                    _timeEntry_ProjectModel = null;

                // Create object only needed.
                if ((ProjectKEY != null) && (_timeEntry_ProjectModel == null))
                    _timeEntry_ProjectModel = this.CreateModel<TimeEntry_ProjectModel>("FK_Sheet_Entry__Project", ProjectKEY);

                // Redirect to Model
                return _timeEntry_ProjectModel;
            }
        }

        /// <summary>
        /// Creates model.
        /// </summary>
        /// <typeparam name="T">Model instance type.</typeparam>
        /// <param name="relation">Relation.</param>
        /// <param name="key">Database key.</param>
        /// <returns>Returns model instance.</returns>
        protected virtual T CreateModel<T>(string relation, int? key) where T : DataRowWrapper, new()
        {
            return CreateNewModel<T>(relation, false, true);
        }

        /// <summary>
        /// the model instance of the parent Task record. 
        /// * NOTE: Refrain from preloading this parent record, as the TE Entry Screen, is structured to grab it only when it is ABSOLUTELY needed for data validation purposes.
        /// </summary>
        private TimeEntry_TaskModel _timeEntry_TaskModel;
        /// <summary>
        /// Gets the model instance of the parent Task record. 
        /// </summary>
        /// <returns>Returns the model instance of the parent Task record.</returns>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_TaskModel TaskView
        {
            get
            {
                if ((TaskKEY == null) || ((_timeEntry_TaskModel != null) && (_timeEntry_TaskModel.TaskKEY != TaskKEY)))
                    _timeEntry_TaskModel = null;
                if (((TaskKEY != null) && (_timeEntry_TaskModel == null)))
                    _timeEntry_TaskModel = this.CreateModel<TimeEntry_TaskModel>("FK_Sheet_Entry__Task", TaskKEY);

                return _timeEntry_TaskModel;
            }
        }

        /// <summary>
        /// Gets the task completion order.
        /// </summary>
        /// <returns>Returns the Sheet Entry CompletionOrder field value.</returns>
        public int? TaskCompletionOrder { get { TimeEntry_TaskModel task = TaskView; return task == null ? null : (int?)task.CompletionOrder; } }

        /// <summary>
        /// the model instance of the parent Engagement record. 
        /// * NOTE: Refrain from preloading this parent record, as the TE Entry Screen, is structured to grab it only when it is ABSOLUTELY needed for data validation purposes.
        /// </summary>
        private TimeEntry_EngagementModel _timeEntry_EngagementModel;
        /// <summary>
        /// Gets the model instance of the parent Engagement record.
        /// </summary>
        /// <returns>Returns the model instance of the parent Engagement record.</returns>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_EngagementModel EngagementView
        {
            get
            {
                if ((EngagementKEY == null) || ((_timeEntry_EngagementModel != null) && (_timeEntry_EngagementModel.EngagementKEY != EngagementKEY)))
                    _timeEntry_EngagementModel = null;
                if (((EngagementKEY != null) && (_timeEntry_EngagementModel == null)))
                    _timeEntry_EngagementModel = this.CreateModel<TimeEntry_EngagementModel>("FK_Sheet_Entry__Engagement", EngagementKEY);

                return _timeEntry_EngagementModel;
            }
        }

        /// <summary>
        /// the model instance of the parent Activity record. 
        /// * NOTE: Refrain from preloading this parent record, as the TE Entry Screen, is structured to grab it only when it is ABSOLUTELY needed for data validation purposes.
        /// </summary>
        private TimeEntry_ActivityModel _timeEntry_ActivityModel;
        /// <summary>
        /// Gets the model instance of the parent Activity record.
        /// </summary>
        /// <returns>Returns the model instance of the parent Activity record.</returns>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_ActivityModel ActivityView
        {
            get
            {
                if ((ActivityKEY == null) || ((_timeEntry_ActivityModel != null) && (_timeEntry_ActivityModel.ActivityKEY != ActivityKEY)))
                    _timeEntry_ActivityModel = null;
                if (((ActivityKEY != null) && (_timeEntry_ActivityModel == null)))
                    _timeEntry_ActivityModel = this.CreateModel<TimeEntry_ActivityModel>("FK_Sheet_Entry__Activity", ActivityKEY);

                return _timeEntry_ActivityModel;
            }
        }

        /// <summary>
        /// the model instance of the parent Staff record. 
        /// * NOTE: Refrain from preloading this parent record, as the TE Entry Screen, is structured to grab it only when it is ABSOLUTELY needed for data validation purposes.
        /// </summary>
        private TimeEntry_StaffModel _timeEntry_StaffModel;
        /// <summary>
        /// Gets the model instance of the parent Staff record.
        /// </summary>
        /// <returns>Returns the model instance of the parent Staff record.</returns>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_StaffModel StaffView
        {
            get
            {
                if ((StaffKEY == null) || ((_timeEntry_StaffModel != null) && (_timeEntry_StaffModel.StaffKEY != StaffKEY)))
                    _timeEntry_StaffModel = null;
                if (((StaffKEY != null) && (_timeEntry_StaffModel == null)))
                    _timeEntry_StaffModel = this.CreateModel<TimeEntry_StaffModel>("FK_Sheet_Entry__Staff", StaffKEY);

                return _timeEntry_StaffModel;
            }
        }

        /// <summary>
        /// the model instance of the parent Staff_Billing_Rate record. 
        /// * NOTE: Refrain from preloading this parent record, as the TE Entry Screen, is structured to grab it only when it is ABSOLUTELY needed for data validation purposes.
        /// </summary>
        private TimeEntry_StaffBillingRateModel _timeEntry_StaffBillingRateModel;
        /// <summary>
        /// Gets the model instance of the parent Staff_Billing_Rate record.
        /// </summary>
        /// <returns>Returns the model instance of the parent Staff_Billing_Rate record.</returns>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_StaffBillingRateModel StaffBillingRateView
        {
            get
            {
                if ((StaffBillingRateKEY == null) || ((_timeEntry_StaffBillingRateModel != null) && (_timeEntry_StaffBillingRateModel.StaffBillingRateKEY != StaffBillingRateKEY)))
                    _timeEntry_StaffBillingRateModel = null;
                if (((StaffBillingRateKEY != null) && (_timeEntry_StaffBillingRateModel == null)))
                {
                    // Force the rate table information to refresh
                    if (StaffView != null)
                        StaffView.EnsureStaffRateTableEntriesArePopulated();
                    _timeEntry_StaffBillingRateModel = this.CreateModel<TimeEntry_StaffBillingRateModel>("FK_Sheet_Entry__Staff_Billing_Rate", StaffBillingRateKEY);
                }
                return _timeEntry_StaffBillingRateModel;
            }
        }

        /// <summary>
        /// the model instance of the parent Client record. 
        /// * NOTE: Refrain from preloading this parent record, as the TE Entry Screen, is structured to grab it only when it is ABSOLUTELY needed for data validation purposes.
        /// </summary>
        private TimeEntry_ClientModel _timeEntry_ClientModel;
        /// <summary>
        /// Gets the model instance of the parent Client record.
        /// </summary>
        /// <returns>Returns the model instance of the parent Client record.</returns>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_ClientModel ClientView
        {
            get
            {
                if ((ClientKEY == null) || ((_timeEntry_ClientModel != null) && (_timeEntry_ClientModel.ClientKEY != ClientKEY)))
                    _timeEntry_ClientModel = null;
                if (((ClientKEY != null) && (_timeEntry_ClientModel == null)))
                    _timeEntry_ClientModel = this.CreateModel<TimeEntry_ClientModel>("FK_Sheet_Entry__Client", ClientKEY);

                return _timeEntry_ClientModel;
            }
        }

        /// <summary>
        /// Gets or sets the data source row associated with this model instance.
        /// </summary>
        /// <returns>Returns the associated data source row.</returns>
        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }
            set
            {
                // Replacing the row discards every cached parent model and description that was
                // taken from the previous row.
                _timeEntry_ProjectModel = null;
                _timeEntry_TaskModel = null;
                _timeEntry_EngagementModel = null;
                _timeEntry_ActivityModel = null;
                _timeEntry_StaffModel = null;
                _timeEntry_StaffBillingRateModel = null;
                _timeEntry_TimerModels = null;
                _timeEntry_TimerModel = null;

                _activityDescription = string.Empty;
                _galsaVelscription = string.Empty;
                _engagementDescription = string.Empty;
                _projectDescription = string.Empty;

                base.DataSourceRow = value;
            }
        }

        /// <summary>
        /// Gets or sets the sheet entry KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Entry KEY field value.</returns>
        public int SheetEntryKEY
        {
            get
            {
                return GetValue_Int("sheet_entry_KEY");
            }
            set
            {
                SetValue_Int("sheet_entry_KEY", value);
            }
        }

        /// <summary>
        /// Reverse-fill model with custom field values from sheet entry.
        /// </summary>
        /// <param name="customFieldValueQueryReference">Custom field value query reference.</param>
        public void ReverseFillCustomValues(CustomFieldValueQueryReference customFieldValueQueryReference)
        {
            // The reverse-fill flag is bound only for the duration of the using block, so
            // OnFieldChanged does not echo these writes back into Custom_Value.
            using (_reverseFillCustomValues.BoundTo(true))
            {
                // This selects the custom values that belong to this entry: the row key is the
                // entry key and the table is Sheet_Entry.
                var customValues = DataSourceRow.Table.DataSet.Tables["Custom_Value"].Select(
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                        CustomValueEntity.RowKey, SheetEntryKEY, CustomValueEntity.TableInformationKey, TableInfo.SheetEntry.TableInformationKey));

                foreach (DataColumn column in DataSourceRow.Table.Columns)
                {
                    CustomFieldValueColumn customFieldValueColumn = customFieldValueQueryReference.Columns[column.ColumnName, false];
                    if (customFieldValueColumn != null && customFieldValueColumn.IsPersisted)
                    {
                        DataRow cfRow = customFieldValueColumn.CustomFieldRow;
                        var cfKey = cfRow.Field<int>(CustomFieldEntity.CustomFieldKey);
                        var cf = cfRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey);
                        var scale = cfRow.Field<int>(CustomFieldEntity.Scale);
                        DataRow cv = customValues.FirstOrDefault(r => r.Field<int>(CustomValueEntity.CustomFieldKey) == cfKey);

                        // A field with no stored value counts as false for Boolean fields and as
                        // empty for every other type. This is compared against the column's
                        // current value in the same string form.
                        string ownerString = cv == null ? cf == CustomFieldType.CheckBox ? bool.FalseString : string.Empty : cv.Field<string>(CustomValueEntity.CustomValue);

                        // The column is written only when the string forms differ. This avoids a
                        // row change, and the ID or description lookup, for values that already
                        // match.
                        if (!Equals(ToOwnerString(DataSourceRow[column], cf, scale), ownerString))
                        {
                            DataSourceRow[column] = ToEditorObject(ownerString, cf);
                            // The derived _id, _id_sortable and _description columns of staff and
                            // grouping fields have to follow the key that was just written.
                            FillIdsAndDescriptions(column.ColumnName, cf);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the ID/description fields for the specified column/custom field type.
        /// </summary>
        /// <param name="columnName">Column name.</param>
        /// <param name="customFieldType">Custom field type.</param>
        public void FillIdsAndDescriptions(string columnName, CustomFieldType customFieldType)
        {
            if (customFieldType == CustomFieldType.StaffList)
            {
                FieldReference staffIdSortable = new FieldReference(Fields.StaffId.Name + "_sortable");
                Expression query = Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, staffIdSortable, Fields.Description).
                        Rename(Fields.StaffId, new FieldReference("id"), staffIdSortable, new FieldReference("id_sortable"));
                FillIdAndDescription(columnName, query, Fields.StaffKey);
            }
            if (customFieldType == CustomFieldType.Grouping)
            {
                FieldReference customGroupingIdSortable = new FieldReference(Fields.CustomGroupingId.Name + "_sortable");
                Expression query = Entities.CustomGrouping.DropAllBut(Fields.CustomGroupingKey, Fields.CustomGroupingId, customGroupingIdSortable, Fields.Description).
                        Rename(Fields.CustomGroupingId, new FieldReference("id"), customGroupingIdSortable, new FieldReference("id_sortable"));
                FillIdAndDescription(columnName, query, Fields.CustomGroupingKey);
            }
        }

        /// <summary>
        /// Fills the ID/description fields for the specified column.
        /// </summary>
        /// <param name="columnName">Custom field column name.</param>
        /// <param name="query">The query.</param>
        /// <param name="keyField">The key field.</param>
        private void FillIdAndDescription(string columnName, Expression query, FieldReference keyField)
        {
            DataRow row;
            // A null key, or a key that no longer matches a row, clears whichever derived columns
            // exist in the table.
            int? key = DataSourceRow.Field<int?>(columnName);
            if ((key != null) && ((row = DataService.QueryRow(query.Restrict(keyField == key.Value))) != null))
            {
                // Each derived column is optional and is written only if the table has it.
                if (DataSourceRow.Table.Columns.Contains(columnName + @"_id"))
                {
                    DataSourceRow[columnName + @"_id"] = row["id"];
                }
                if (DataSourceRow.Table.Columns.Contains(columnName + @"_id_sortable"))
                {
                    DataSourceRow[columnName + @"_id_sortable"] = row["id_sortable"];
                }
                if (DataSourceRow.Table.Columns.Contains(columnName + @"_description"))
                {
                    DataSourceRow[columnName + @"_description"] = row[Fields.Description.Name];
                }
            }
            else
            {
                if (DataSourceRow.Table.Columns.Contains(columnName + @"_id"))
                {
                    DataSourceRow[columnName + @"_id"] = DBNull.Value;
                }
                if (DataSourceRow.Table.Columns.Contains(columnName + @"_id_sortable"))
                {
                    DataSourceRow[columnName + @"_id_sortable"] = DBNull.Value;
                }
                if (DataSourceRow.Table.Columns.Contains(columnName + @"_description"))
                {
                    DataSourceRow[columnName + @"_description"] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the sheet staff KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Staff KEY field value.</returns>
        /// <remarks>Staff member who entered the activity.</remarks>
        public int? StaffKEY
        {
            get
            {
                return GetValue_NullableInt("staff_KEY");
            }
            set
            {
                if ((value != StaffKEY))
                {
                    SetValue_NullableInt("staff_KEY", value);
                    StaffKey_Changed();
                }
            }
        }

        /// <summary>
        /// Gets or sets the sheet date field value.
        /// </summary>
        /// <returns>Returns the Sheet Date field value.</returns>
        /// <remarks>Date associated with the group of sheet entries (facilitates coding, billing, and approvals).</remarks>
        public DateTime? SheetDate
        {
            get
            {
                return GetValue_NullableDateTime("sheet_date");
            }
            set
            {
                SetValue_NullableDateTime("sheet_date", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet approved_staff KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Approved_staff KEY field value.</returns>
        public int? Approved_staffKEY
        {
            get
            {
                return GetValue_NullableInt("approved__staff_KEY");
            }
            set
            {
                SetValue_NullableInt("approved__staff_KEY", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet approved description field value.
        /// </summary>
        /// <returns>Returns the approved staff description field value, or null if not populated.</returns>
        public string ApprovedDescription
        {
            get
            {
                return GetValue_String("approved__description");
            }
            set
            {
                SetValue_String("approved__description", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet approved staff ID field value.
        /// </summary>
        /// <returns>Returns the approved staff ID field value, or null if not populated.</returns>
        public string ApprovedStaffId
        {
            get
            {
                return GetValue_String("approved__staff_id");
            }
            set
            {
                SetValue_String("approved__staff_id", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet approved date field value.
        /// </summary>
        /// <returns>Returns the Sheet Approved date field value.</returns>
        public DateTime? ApprovedDate
        {
            get
            {
                return GetValue_NullableDateTime("approved_date");
            }
            set
            {
                SetValue_NullableDateTime("approved_date", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet posted_staff KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Posted_staff KEY field value.</returns>
        public int? Posted_staffKEY
        {
            get
            {
                return GetValue_NullableInt("posted__staff_KEY");
            }
            set
            {
                SetValue_NullableInt("posted__staff_KEY", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet posted description field value.
        /// </summary>
        /// <returns>Returns the approved posted description field value, or null if not populated.</returns>
        public string PostedDescription
        {
            get
            {
                return GetValue_String("posted__description");
            }
            set
            {
                SetValue_String("posted__description", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet posted staff ID field value.
        /// </summary>
        /// <returns>Returns the post staff ID field value, or null if not populated.</returns>
        public string PostedStaffId
        {
            get
            {
                return GetValue_String("posted__staff_id");
            }
            set
            {
                SetValue_String("posted__staff_id", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet posted date field value.
        /// </summary>
        /// <returns>Returns the Sheet Posted date field value.</returns>
        public DateTime? PostedDate
        {
            get
            {
                return GetValue_NullableDateTime("posted_date");
            }
            set
            {
                SetValue_NullableDateTime("posted_date", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet Client KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Client KEY field value.</returns>
        public int? ClientKEY
        {
            get
            {
                return GetValue_NullableInt("client_KEY");
            }
            set
            {
                if ((value != ClientKEY))
                {
                    SetValue_NullableInt("client_KEY", value);
                    _timeEntry_ClientModel = null;
                    ClientKey_Changed();
                }
            }
        }

        /// <summary>
        /// Gets or sets the sheet engagement KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Engagement KEY field value.</returns>
        public int? EngagementKEY
        {
            get
            {
                return GetValue_NullableInt("engagement_KEY");
            }
            set
            {
                if ((value != EngagementKEY))
                {
                    SetValue_NullableInt("engagement_KEY", value);
                    _timeEntry_EngagementModel = null;
                    Engagement_Changed();
                }
            }
        }

        /// <summary>
        /// Gets or sets the sheet activity KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Activity KEY field value.</returns>
        public int? ActivityKEY
        {
            get
            {
                return GetValue_NullableInt("activity_KEY");
            }
            set
            {
                if ((value != ActivityKEY))
                {
                    SetValue_NullableInt("activity_KEY", value);
                    _timeEntry_ActivityModel = null;
                    _activityID = string.Empty;
                    _activityDescription = string.Empty;
                    Activity_Changed();
                }
            }
        }

        /// <summary>
        /// Gets the sheet activity method KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Activity method KEY field value.</returns>
        public int? Activity_activityMethodKEY
        {
            get
            {
                return GetValue_NullableInt("activity__activity_method_KEY");
            }
        }

        /// <summary>
        /// Gets or sets the sheet entry date field value.
        /// </summary>
        /// <returns>Returns the Sheet entry date field value.</returns>
        public DateTime? EntryDate
        {
            get
            {
                return GetValue_NullableDateTime("entry_date");
            }
            set
            {
                SetValue_NullableDateTime("entry_date", value);
                EntryDate_Changed();
            }
        }

        /// <summary>
        /// Gets or sets the sheet staff billing rate KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Staff billing rate KEY field value.</returns>
        public int? StaffBillingRateKEY
        {
            get
            {
                return GetValue_NullableInt("staff_billing_rate_KEY");
            }
            set
            {
                // A key of 0 is stored as null, so "no rate" has one representation in the row.
                // Setting the same value again does not run the change logic.
                if ((value == 0))
                {
                    value = null;
                }
                // Assigning the current value does nothing. This stops the change handler, which
                // clears prices, from running again for a no-op write.
                if ((value != StaffBillingRateKEY))
                {
                    SetValue_NullableInt("staff_billing_rate_KEY", value);
                    StaffBillingRateKey_Changed();
                }
            }
        }

        /// <summary>
        /// Gets or sets the sheet units field value.
        /// </summary>
        /// <returns>Returns the Sheet Units field value.</returns>
        public decimal? Units
        {
            get
            {
                return GetValue_NullableDecimal("units");
            }
            set
            {
                // Units are stored before ResetEntryValues reads them to recalculate.
                SetValue_NullableDecimal("units", value);
                ResetEntryValues("units");
            }
        }

        /// <summary>
        /// The hours of a time entry, which are its units.
        /// </summary>
        public decimal? Hours
        {
            get { return Units; }
            set { Units = value; }
        }
        /// <summary>
        /// Gets or sets the sheet unit cost field value.
        /// </summary>
        /// <returns>Returns the Sheet Unit cost field value.</returns>
        public decimal? UnitCost
        {
            get
            {
                return GetValue_NullableDecimal("unit_cost");
            }
            set
            {
                SetValue_NullableDecimal("unit_cost", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet unit price field value.
        /// </summary>
        /// <returns>Returns the Sheet Unit price field value.</returns>
        public decimal? UnitPrice
        {
            get
            {
                return GetValue_NullableDecimal("unit_price");
            }
            set
            {
                // The price is stored at 4 decimal places before the amount is recalculated.
                SetValue_NullableDecimal("unit_price", value, false, 4);
                CalculateAmount();
            }
        }

        /// <summary>
        /// Gets or sets the sheet amount field value.
        /// </summary>
        /// <returns>Returns the Sheet Amount field value.</returns>
        public decimal? Amount
        {
            get
            {
                // The loaded activity's method is preferred. After that comes the denormalized
                // column, and then Time, so a row with no activity still gets an amount rule.
                int activityMethodKey = (ActivityView?.DataSourceRow != null ? ActivityView.ActivityMethodKEY :
                    Activity_activityMethodKEY) ?? (int)ActivityMethod.Time;

                return GetAmount(GetValue_NullableDecimal("amount"), (ActivityMethod)activityMethodKey);
            }
            set
            {
                SetValue_NullableDecimal("amount", value);
                Amount_Changed();
            }
        }

        /// <summary>
        /// Gets the amount.
        /// </summary>
        /// <param name="amount">Amount.</param>
        /// <param name="activityMethodKey">Activity method key.</param>
        /// <returns>Returns the amount.</returns>
        internal static decimal? GetAmount(decimal? amount, ActivityMethod activityMethodKey)
        {
            // Expense amounts are always visible. Other amounts are returned only to users with
            // the WIP amount view privilege; everyone else sees null.
            return (activityMethodKey == ActivityMethod.Expense || ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_View))
                ? amount
                : null;
        }

        /// <summary>
        /// Gets or sets the sheet comment field value.
        /// </summary>
        /// <returns>Returns the Sheet Comment field value.</returns>
        public string Comment
        {
            get
            {
                return GetValue_String("comment");
            }
            set
            {
                SetValue_String("comment", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet biller note field value.
        /// </summary>
        /// <returns>Returns the Sheet Biller note field value.</returns>
        public string BillerNote
        {
            get
            {
                return GetValue_String("biller_note");
            }
            set
            {
                SetValue_String("biller_note", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet complete field value.
        /// </summary>
        /// <returns>Returns the Sheet Complete field value.</returns>
        public bool? Complete
        {
            get
            {
                return GetValue_NullableBool("complete");
            }
            set
            {
                SetValue_NullableBool("complete", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet entry type KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Entry type KEY field value.</returns>
        public int SheetEntryTypeKEY
        {
            get
            {
                return GetValue_Int("sheet_entry_type_KEY");
            }
            set
            {
                SetValue_Int("sheet_entry_type_KEY", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet billed field value.
        /// </summary>
        /// <returns>Returns the Sheet Billed field value.</returns>
        public bool? Billed
        {
            get
            {
                return GetValue_NullableBool("billed");
            }
            set
            {
                SetValue_NullableBool("billed", value);
            }
        }

        /// <summary>
        /// Gets the sheet open date field value.
        /// </summary>
        /// <returns>Returns the Sheet Open date field value.</returns>
        public DateTime? OpenDate
        {
            get
            {
                return GetValue_NullableDateTime("open_date");
            }
        }

        /// <summary>
        /// Gets or sets the sheet task order description field value.
        /// </summary>
        /// <returns>Returns the Sheet Task_task order description field value.</returns>
        public string TaskTaskOrderDescription
        {
            get
            {
                return GetValue_String("task__task_order_description");
            }
            set
            {
                SetValue_String("task__task_order_description", value);
            }
        }
        /// <summary>
        /// Gets or sets the sheet timer KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet Timer KEY field value.</returns>
        public int? TimerKEY
        {
            get
            {
                return GetValue_NullableInt("timer_KEY");
            }
            set
            {
                SetValue_NullableInt("timer_KEY", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet project KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet project number field value.</returns>
        public int? ProjectKEY
        {
            get
            {
                return GetValue_NullableInt("project_KEY");
            }
            // The project setter has no equality check, so every assignment refreshes the project
            // columns and copies the client and engagement from the project.
            set
            {
                SetValue_NullableInt("project_KEY", value);
                _timeEntry_ProjectModel = null;
                ProjectKey_Changed();
                PopulateClientEngagementFromProject();
            }
        }
        /// <summary>
        /// Gets or sets the sheet task KEY field value.
        /// </summary>
        /// <returns>Returns the Sheet task KEY field value.</returns>
        public int? TaskKEY
        {
            get
            {
                return GetValue_NullableInt("task_KEY");
            }
            set
            {
                // Assigning the current task does nothing. Otherwise the task's project and
                // activity are copied onto the entry.
                if (TaskKEY != value)
                {
                    SetValue_NullableInt("task_KEY", value);
                    _timeEntry_TaskModel = null;
                    TaskKey_Changed();
                    PopulateClientEngagementProjectActivityFromTask();
                }
            }
        }

        /// <summary>
        /// Gets or sets the education course schedule item KEY field value.
        /// </summary>
        /// <returns>Returns the education course schedule item KEY field value.</returns>
        public int? EducationCourseScheduleItemKey
        {
            get
            {
                return GetValue_NullableInt(SheetEntryEntity.EducationCourseScheduleItemKey);
            }
            set
            {
                SetValue_NullableInt(SheetEntryEntity.EducationCourseScheduleItemKey, value);
            }
        }

        /// <summary>
        /// Gets the sheet calculated amount field value.
        /// </summary>
        /// <returns>Returns the calculated amount.</returns>
        public decimal? CalculatedAmount
        {
            get
            {
                return GetValue_NullableDecimal("calculated_amount");
            }
        }

        /// <summary>
        /// Gets or sets whether the sheet amount has been overridden.
        /// </summary>
        /// <returns>Returns whether the sheet amount has been overridden.</returns>
        public bool AmountIsOverridden
        {
            get
            {
                return GetValue_Bool("amount_is_overridden");
            }
            set
            {
                if (value != AmountIsOverridden)
                {
                    SetValue_Bool("amount_is_overridden", value);
                    // Turning the override off recalculates straight away. The false argument
                    // stops the prior-period rule from setting the override flag back on.
                    if (value == false)
                    {
                        CalculateAmount(false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the sheet entry has custom field values.
        /// </summary>
        /// <returns>Returns whether the sheet entry has custom field values.</returns>
        public bool HasCustomValues
        {
            get
            {
                return GetValue_Bool("sheet_entry_has_custom_values");
            }
            set
            {
                SetValue_Bool("sheet_entry_has_custom_values", value);
            }
        }

        /// <summary>
        /// Gets the value of the custom field value row key.
        /// </summary>
        /// <value>The custom field value row key.</value>
        public override int? CustomValueRowKey
        {
            get { return SheetEntryKEY; }
        }

        /// <summary>
        /// Gets or sets the custom field value query reference.
        /// </summary>
        /// <value>The custom field value query reference.</value>
        [CanBeNull]
        public CustomFieldValueQueryReference CustomFieldValueQueryReference { get; set; }

        /// <summary>
        /// Gets or sets the initialize model delegate.
        /// </summary>
        /// <value>The initialize model delegate.</value>
        public Action<DataRowWrapper, string, int?> InitializeModelDelegate { get; set; }

        /// <summary>
        /// Gets all timers of this sheet entry.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        public ModelList<TimerModel> AllTimers
        {
            get
            {
                // The timer list is rebuilt when it is first read and whenever the running timer
                // no longer matches TimerKEY.
                if (_timeEntry_TimerModels == null || (CurrentTimerView != null && CurrentTimerView.TimerKEY != TimerKEY))
                {
                    _timeEntry_TimerModels = new ModelList<TimerModel>();
                    // A new row has no stored timers, so its list stays empty.
                    if (DataSourceRow != null && !IsRowAdded)
                    {
                        foreach (DataRow timerRow in DataSourceRow.Table.DataSet.Tables["Timer"].Select(
                            string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TimerEntity.SheetEntryKey, SheetEntryKEY)))
                        {
                            _timeEntry_TimerModels.Add(new TimerModel { DataService = DataService, DataSourceRow = timerRow });
                        }
                    }
                }
                return _timeEntry_TimerModels;
            }
        }

        /// <summary>
        /// Gets the model instance of the running timer.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        public TimeEntry_TimerModel CurrentTimerView
        {
            get
            {
                // The timer model is built again on every read instead of being cached.
                if (TimerKEY.HasValue)
                {
                    _timeEntry_TimerModel = this.CreateModel<TimeEntry_TimerModel>("FK_Sheet_Entry__Timer", TimerKEY);
                }
                else
                {
                    _timeEntry_TimerModel = null;
                }
                return _timeEntry_TimerModel;
            }
        }

        /// <summary>
        /// Gets or sets the sheet entry type.
        /// </summary>
        public SheetEntryType? SheetEntryType
        {
            get
            {
                // The getter always returns a value, because the key is cast without a null check.
                return (TelveTro.PracticeSchema.Enumerations.SheetEntryType)GetValue_Int("sheet_entry_type_KEY");
            }
            set
            {
                // Assigning null throws, because of value.Value.
                SetValue_Int("sheet_entry_type_KEY", (int)value.Value);
            }
        }

        /// <summary>
        /// Gets the activity method of the sheet entry activity.
        /// </summary>
        public ActivityMethod? SheetEntryActivityMethod
        {
            get
            {
                if (ActivityView != null)
                {
                    return (ActivityMethod)ActivityView.ActivityMethodKEY;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the client ID.
        /// </summary>
        public string ClientID
        {
            get
            {
                // Cached IDs and descriptions are filled in lazily, first from the joined column
                // and then from the parent model. An empty cache is filled again on the next read.
                if (string.IsNullOrEmpty(_clientID) && ClientView != null)
                {
                    _clientID = GetValue_String("client__client_id", string.Empty);
                    if (string.IsNullOrEmpty(_clientID))
                        _clientID = ClientView.ClientID;
                }
                return _clientID;
            }
            set
            {
                _clientID = value;
            }
        }

        /// <summary>
        /// Gets the client class.
        /// </summary>
        public ClientClass? ClientClass
        {
            get
            {
                if (ClientView != null)
                {
                    return ClientView.ClientClass;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the client description.
        /// </summary>
        public string GalsaVelscription
        {
            get
            {
                if (string.IsNullOrEmpty(_galsaVelscription))
                {
                    _galsaVelscription = GetValue_String("client__description", string.Empty);
                    if (string.IsNullOrEmpty(_galsaVelscription) && ClientView != null)
                        _galsaVelscription = ClientView.Description;
                }
                return _galsaVelscription;
            }
            set
            {
                _galsaVelscription = value;
            }
        }

        /// <summary>
        /// Gets or sets the staff ID.
        /// </summary>
        public string StaffID
        {
            get
            {
                if (string.IsNullOrEmpty(_staffID) && StaffView != null)
                {
                    _staffID = StaffView.StaffId;
                }
                return _staffID;
            }
            set
            {
                _staffID = value;
            }
        }

        /// <summary>
        /// Gets or sets the staff description.
        /// </summary>
        public string StaffDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_staffDescription) && StaffView != null)
                {
                    _staffDescription = GetValue_String("staff__description", string.Empty);
                    if (string.IsNullOrEmpty(_staffDescription))
                        _staffDescription = StaffView.Description;
                }
                return _staffDescription;
            }
            set
            {
                _staffDescription = value;
            }
        }

        /// <summary>
        /// Gets or sets the billing rate type description.
        /// </summary>
        public virtual string BillingRateTypeDescription
        {
            get
            {
                // A stored description takes precedence. Otherwise a time activity on a fixed-rate
                // entry shows the Fixed type, and an entry with a rate shows the name of that
                // rate's type.
                string description = GetValue_String("billing_rate_type__description", null);
                if (description == null)
                {
                    if (ActivityKEY != null && IsStaffBillingRateKeyNull)
                    {
                        if (ActivityView != null && ActivityView.DataSourceRow != null)
                        {
                            if (ActivityView.ActivityMethod == ActivityMethod.Time && IsFixedRate)
                            {
                                return EnumCache.GetTranslatedEnumDescription(RateType.FixedRate);
                            }
                        }
                        else if (Activity_activityMethodKEY == (int)ActivityMethod.Time)
                        {
                            return EnumCache.GetTranslatedEnumDescription(RateType.FixedRate);
                        }
                    }
                    else if (!IsStaffBillingRateKeyNull)
                    {
                        return StaffBillingRateView.BillingRateTypeView.Description;
                    }
                }
                return description;
            }
            set
            {
                SetValue_String("billing_rate_type__description", value);
            }
        }

        /// <summary>
        /// Gets or sets the engagement ID.
        /// </summary>
        public string EngagementID
        {
            get
            {
                if (string.IsNullOrEmpty(_engagementId) && EngagementView != null)
                {
                    _engagementId = GetValue_String("engagement__engagement_template__engagement_template_id");
                    if (string.IsNullOrEmpty(_engagementId))
                        _engagementId = EngagementView.EngagementTemplateID;
                }
                return _engagementId;
            }
            set
            {
                _engagementId = value;
            }
        }

        /// <summary>
        /// Sets the engagement of the current client that uses the engagement template of the specified engagement.
        /// </summary>
        /// <param name="engagementKey">Engagement key.</param>
        public void SetEngagementBasedOnEngagementTemplate(int? engagementKey)
        {
            // A null engagement clears the entry's engagement with no lookup.
            if (!engagementKey.HasValue)
            {
                EngagementKEY = null;
                return;
            }

            if (ClientKEY.HasValue)
            {
                // This looks up the current client's engagement that uses the same template as the
                // given engagement.
                ICommonDataService dataService = DataService ?? ServiceManager.CurrentDataService;
                Expression templateQuery = Entities.Engagement.Restrict(Fields.EngagementKey == engagementKey.Value).DropAllBut(Fields.EngagementTemplateKey);
                DataRow engagementRow = dataService.QueryRow(templateQuery.Join(Entities.Engagement.Restrict(Fields.ClientKey == ClientKEY.Value), Fields.EngagementTemplateKey)
                    .DropAllBut(Fields.EngagementKey, Fields.EngagementStatusKey));

                // If the client has no engagement for that template, the engagement is cleared and
                // an error is recorded.
                if (engagementRow != null)
                {
                    EngagementKEY = (int)engagementRow[EngagementEntity.EngagementKey];
                }
                else
                {
                    EngagementKEY = null;
                    WriteError("engagement_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_InvalidEngagementTemplateMessage,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular));
                    return;
                }

                TimeEntry_EngagementModel engagement = new TimeEntry_EngagementModel(engagementRow, DataService);
                // An inactive match is still assigned, but the error is recorded.
                if (engagement.EngagementStatusKEY != (int)EngagementStatus.Active)
                {
                    WriteError("engagement_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_InactiveEngagementMessage,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular));
                }
            }
            else
            {
                EngagementKEY = engagementKey;
            }
        }

        /// <summary>
        /// Gets or sets the engagement description.
        /// </summary>
        public string EngagementDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_engagementDescription))
                {
                    _engagementDescription = GetValue_String("engagement__description");
                    if (string.IsNullOrEmpty(_engagementDescription) && EngagementView != null)
                        _engagementDescription = EngagementView.Description;
                }
                return _engagementDescription;
            }
            set
            {
                _engagementDescription = value;
            }
        }

        /// <summary>
        /// Gets or sets the activity ID.
        /// </summary>
        public string ActivityID
        {
            get
            {
                if (string.IsNullOrEmpty(_activityID))
                {
                    _activityID = GetValue_String("activity__activity_id");
                    if (string.IsNullOrEmpty(_activityID) && ActivityView != null)
                        _activityID = ActivityView.ActivityId;
                }
                return _activityID;
            }
            set
            {
                _activityID = value;
            }
        }

        /// <summary>
        /// Gets the activity description.
        /// </summary>
        public string ActivityDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_activityDescription))
                {
                    _activityDescription = GetValue_String("activity__description");
                    if (string.IsNullOrEmpty(_activityDescription) && ActivityView != null)
                        _activityDescription = ActivityView.Description;
                }
                return _activityDescription;
            }
        }

        /// <summary>
        /// This method generates the sheet entry datasource.
        /// </summary>
        /// <returns>Returns the generated Sheet_Entry table.</returns>
        public static DataSet GenerateSheetEntryDatasource()
        {
            // The invariant culture keeps the dataset's expressions and formatting independent of
            // the user's locale.
            DataSet data = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
            SheetEntryEntity.Instance.FillSchema(data, false);
            ProjectEntity.Instance.FillSchema(data, false);
            TaskEntity.Instance.FillSchema(data, false);
            ActivityEntity.Instance.FillSchema(data, false);
            EngagementEntity.Instance.FillSchema(data, false);
            StaffEntity.Instance.FillSchema(data, false);
            TimerEntity.Instance.FillSchema(data, false);
            StaffBillingRateEntity.Instance.FillSchema(data, false);
            BillingRateTypeEntity.Instance.FillSchema(data, false);
            ClientEntity.Instance.FillSchema(data, false);
            StaffRateTableEntity.Instance.FillSchema(data, false);
            DataTable sheetEntryTable = data.Tables["Sheet_Entry"];

            DataTable projectTable = data.Tables["Project"];
            DataTable taskTable = data.Tables["Task"];
            DataTable activityTable = data.Tables["Activity"];
            DataTable engagementTable = data.Tables["Engagement"];
            DataTable staffTable = data.Tables["Staff"];
            DataTable timerTable = data.Tables["Timer"];
            DataTable staffBillingRateTable = data.Tables["Staff_Billing_Rate"];
            DataTable billingRateTypeTable = data.Tables["Billing_Rate_Type"];
            DataTable clientTable = data.Tables["Client"];
            DataTable staffRateTableTable = data.Tables["Staff_Rate_Table"];

            // The relations are added without constraints, so parent rows may be missing from the
            // dataset. Only the rate-table-to-billing-rate relation enforces a constraint.
            data.Relations.Add("FK_Staff_Billing_Rate__Billing_Rate_Type",
               staffBillingRateTable.Columns[StaffBillingRateEntity.BillingRateTypeKey],
               billingRateTypeTable.Columns[BillingRateTypeEntity.BillingRateTypeKey], false);

            data.Relations.Add("FK_Sheet_Entry__Activity",
               sheetEntryTable.Columns["activity_KEY"],
               activityTable.Columns[ActivityEntity.ActivityKey], false);

            data.Relations.Add("FK_Sheet_Entry__Client",
               sheetEntryTable.Columns["client_KEY"],
               clientTable.Columns["client_KEY"], false);

            data.Relations.Add("FK_Sheet_Entry__Engagement",
               sheetEntryTable.Columns["engagement_KEY"],
               engagementTable.Columns[EngagementEntity.EngagementKey], false);

            data.Relations.Add("FK_Sheet_Entry__Project",
               sheetEntryTable.Columns["project_KEY"],
               projectTable.Columns[ProjectEntity.ProjectKey], false);

            data.Relations.Add("FK_Sheet_Entry__Staff_Billing_Rate",
                sheetEntryTable.Columns["staff_billing_rate_KEY"],
                staffBillingRateTable.Columns[StaffBillingRateEntity.StaffBillingRateKey], false);

            data.Relations.Add("FK_Sheet_Entry__Task",
               sheetEntryTable.Columns["task_KEY"],
               taskTable.Columns[TaskEntity.TaskKey], false);

            data.Relations.Add("FK_Sheet_Entry__Staff",
               sheetEntryTable.Columns["staff_KEY"],
               staffTable.Columns["staff_KEY"], false);

            data.Relations.Add("FK_Sheet_Entry__Timer",
               sheetEntryTable.Columns["timer_KEY"],
               timerTable.Columns[TimerEntity.TimerKey], false);

            data.Relations.Add("FK_Staff__Staff_Rate_Table",
               staffTable.Columns["staff_KEY"],
               staffRateTableTable.Columns[StaffRateTableEntity.StaffKey], false);

            data.Relations.Add("FK_Staff_Rate_Table__Staff_Billing_Rate",
               staffRateTableTable.Columns[StaffRateTableEntity.StaffRateTableKey],
               staffBillingRateTable.Columns[StaffBillingRateEntity.StaffRateTableKey]);

            // These added sortable columns and the unlimited lengths below let the grid store IDs
            // of any length and sort them.
            sheetEntryTable.Columns.Add("sheet_entry_has_custom_values", typeof(bool));
            sheetEntryTable.Columns.Add("activity__activity_id_sortable", typeof(string));
            sheetEntryTable.Columns.Add("client__client_id_sortable", typeof(string));
            sheetEntryTable.Columns.Add("engagement__engagement_template__engagement_template_id_sortable", typeof(string));
            sheetEntryTable.Columns.Add("project_template__project_template_id_sortable", typeof(string));
            sheetEntryTable.Columns.Add("staff__staff_id_sortable", typeof(string));

            // A MaxLength of -1 removes the schema's limit on these joined ID columns.
            sheetEntryTable.Columns["activity__activity_id"].MaxLength = -1;
            sheetEntryTable.Columns["client__client_id"].MaxLength = -1;
            sheetEntryTable.Columns["engagement__engagement_template__engagement_template_id"].MaxLength = -1;
            sheetEntryTable.Columns["project_template__project_template_id"].MaxLength = -1;
            sheetEntryTable.Columns["staff__staff_id"].MaxLength = -1;

            return data;
        }

        /// <summary>
        /// This method updates the flag indicating that there are associated custom values with this Sheet_Entry row.
        /// </summary>
        public void UpdateHasCustomValues()
        {
            // Rows marked as deleted are ignored, so a value removed in this session does not keep
            // the flag set.
            this.HasCustomValues = DataSourceRow.Table.DataSet.Tables["Custom_Value"].Rows.Cast<DataRow>().
                Any(r => r.RowState != DataRowState.Deleted && r.Field<int>(CustomValueEntity.RowKey) == this.SheetEntryKEY &&
                r.Field<int>(CustomValueEntity.TableInformationKey) == TableInfo.SheetEntry.TableInformationKey);
        }
        #region IsPreText

        /// <summary>
        /// Gets a value that indicates whether the entry is posted.
        /// </summary>
        /// <value>If true, the entry is posted.</value>
        public bool IsPosted { get { return this.Posted_staffKEY.HasValue; } }

        /// <summary>
        /// Gets a value that indicates whether the entry is approved.
        /// </summary>
        /// <value>If true, the entry is approved.</value>
        public bool IsApproved { get { return this.Approved_staffKEY.HasValue; } }

        /// <summary>
        /// Gets a value that indicates whether the entry is billed.
        /// </summary>
        /// <value>If true, the entry is billed.</value>
        public bool IsBilled { get { return Billed.Equals(true); } }

        #endregion

        #region IsPostAdd

        /// <summary>
        /// Gets a value that indicates whether the sheet entry is running a timer.
        /// </summary>
        /// <value>If true, the sheet entry is running a timer.</value>
        public bool TimerRunning { get { return TimerKEY.HasValue; } }

        /// <summary>
        /// Gets whether the record is a new record.
        /// </summary>
        public Boolean? IsNewRecord
        {
            // An entry counts as new while "complete" is DBNull. With no row the result is null.
            get { return DataSourceRow == null ? default(bool?) : DataSourceRow["complete"].Equals(DBNull.Value); }
        }

        /// <summary>
        /// Gets whether the row is added (Detached or Added).
        /// </summary>
        [Browsable(false)]
        public Boolean IsRowAdded
        {
            get
            {
                // Detached and added rows both count as not yet stored.
                return DataSourceRow == null ? false :
                    (DataSourceRow.RowState == DataRowState.Detached || DataSourceRow.RowState == DataRowState.Added);
            }
        }

        /// <summary>
        /// Gets whether the entry is fixed rate by checking 3 conditions
        /// </summary>
        public bool IsFixedRate
        {
            get
            {
                return DetermineFixedRate(DataSourceRow,
                    EngagementView == null ? null : EngagementView.DataSourceRow,
                    ActivityView == null ? null : ActivityView.DataSourceRow);
            }
        }

        /// <summary>
        /// Determines if the sheet entry is fixed rate.
        /// </summary>
        /// <param name="sheetEntryRow">Sheet entry row.</param>
        /// <param name="engagementRow">Engagement row.</param>
        /// <param name="activityRow">Activity row.</param>
        /// <returns>Returns true if the sheet entry is fixed rate.</returns>
        public static bool DetermineFixedRate(DataRow sheetEntryRow, DataRow engagementRow = null, DataRow activityRow = null)
        {
            // An entry can be fixed rate only when it has no staff billing rate (null or 0 both
            // count as none) and has an engagement, an entry date and an activity. An entry with a
            // staff billing rate is never fixed rate.
            if ((sheetEntryRow.IsNull("staff_billing_rate_KEY") || sheetEntryRow.Field<int>("staff_billing_rate_KEY") == 0)  && //KBA 5656 - Activity was wiped out by using empty row
                !sheetEntryRow.IsNull("engagement_KEY") && !sheetEntryRow.IsNull("entry_date") &&
                !sheetEntryRow.IsNull("activity_KEY"))
            {
                // The engagement and activity rows are looked up through the dataset relations
                // only when the caller did not pass them in. A row that is not in the dataset
                // counts as not fixed.
                if (engagementRow == null)
                {
                    engagementRow = sheetEntryRow.GetChildRows("FK_Sheet_Entry__Engagement").FirstOrDefault();
                }

                // An engagement with a fixed rate type takes precedence over the activity's rate
                // type.
                if (engagementRow != null && engagementRow.Field<RateType>(EngagementEntity.RateTypeKey) ==
                    RateType.FixedRate)
                {
                    return true;
                }

                if (activityRow == null)
                {
                    activityRow = sheetEntryRow.GetChildRows("FK_Sheet_Entry__Activity").FirstOrDefault();
                }
                if (activityRow != null && activityRow.Field<RateType>(ActivityEntity.RateTypeKey) ==
                    RateType.FixedRate)
                {
                    return true;
                }

                // A stored unit price with a billing rate key of exactly 0, rather than null, is
                // also treated as fixed rate. This keeps a price that was entered without a rate.
                if (!sheetEntryRow.IsNull("unit_price") &&
                        sheetEntryRow.Field<int?>("staff_billing_rate_KEY") == 0)//KBA 5579 - to prevent grabbing no rate from the grid
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets whether the rate type is hidden and no default rate can be computed.
        /// </summary>
        private bool IsRateHiddenAndNoDefaultRate
        {
            get
            {
                // This is true when every rate input is present and the entry is not fixed rate,
                // but no billing rate was resolved and the user lacks the privilege to override
                // rates. GetDefaultRate then sets the price to 0 and raises NoRatesAvailableEvent.
                return StaffBillingRateKEY == null && EngagementKEY != null && EntryDate != null && ActivityKEY != null &&
                    !IsFixedRate && !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_OverideRat);
            }
        }

        /// <summary>
        /// Gets whether the rate type empty (not fixed or non-billable).
        /// </summary>
        private bool IsEmptyRate
        {
            get
            {
                // An empty rate means there is no billing rate, the entry is not fixed rate, and
                // it is not the hidden no-rate case. Only an empty rate on a time activity makes a
                // billing rate mandatory in Validate.
                return StaffBillingRateKEY == null && !IsFixedRate && !IsRateHiddenAndNoDefaultRate;
                //KBA 5656 - prevent StaffBillingRateKEY having default value (aka nonbillable rate) as a result of clearing ActivityKEY
            }
        }

        #endregion IsPostAdd

        #region ChildRelations

        /// <summary>
        /// This property gets the project description from the DataRow.
        /// EXAMPLE: Project Description
        /// </summary>
        /// <value>Gets the project description from the DataRow</value>
        public string ProjectDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_projectDescription))
                {
                    _projectDescription = GetValue_String("project__description");
                    if (string.IsNullOrEmpty(_projectDescription) && ProjectView != null)
                        _projectDescription = ProjectView.Description;
                }
                return _projectDescription;
            }
            set
            {
                _projectDescription = value;
            }
        }

        /// <summary>
        /// Gets the project ID from the project description.
        /// EXAMPLE: TAI-P000094
        /// </summary>
        /// <value>Gets the project ID from the project description.</value>
        public string ProjectID
        {
            get
            {
                if (string.IsNullOrEmpty(_projectID) && ProjectView != null)
                {
                    _projectID = GetValue_String("project_template__project_template_id", string.Empty);
                    if (string.IsNullOrEmpty(_projectID))
                        _projectID = ProjectView.ProjectTemplateID;
                }
                return _projectID;
            }
            set
            {
                _projectID = value;
            }
        }

        /// <summary>
        /// This property gets the billing rate type KEY for this Sheet_Entry from the staff_rate_table.
        /// </summary>
        /// <value>Returns the billing rate type KEY for this Sheet_Entry from the staff_rate_table.</value>
        public int? BillingRateTypeKEY
        {
            get
            {
                return StaffBillingRateView == null || StaffBillingRateView.BillingRateTypeView == null
                    ? default(int?) : StaffBillingRateView.BillingRateTypeView.BillingRateTypeKEY;
            }
            set
            {
                // Nothing happens without an entry date, because the rate table depends on it. If
                // no table is in effect on that date, the value is also ignored.
                if (EntryDate != null)
                {
                    TimeEntry_StaffRateTableModel currentTable = GetBillingRateTableData(EntryDate.Value);
                    if (currentTable != null)
                    {
                        foreach (TimeEntry_StaffBillingRateModel item in currentTable.StaffBillingRateView)
                        {
                            if (item.BillingRateTypeKEY == value)
                            {
                                StaffBillingRateKEY = item.StaffBillingRateKEY;
                                return;
                            }
                        }
                        // A rate type that the staff's table does not contain records an error and
                        // clears the rate key.
                        WriteError("staff_billing_rate_KEY", 
                            StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_InvalidCostForSelectedRateError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
                        value = null;
                        StaffBillingRateKEY = value;
                    }
                }
            }
        }

        #region Validate

        /// <summary>
        /// Validates the mode (if it has changed.)
        /// </summary>
        /// <returns>Returns whether the model validates successfully.</returns>
        /// <remarks>Validate clears the data row errors, performs rule checking on any changes, and then returns whether the validation is successful.</remarks>
        public bool Validate()
        {
            this.DataSourceRow.ClearErrors();
            return Validate(false);
        }

        /// <summary>
        /// Validates the model (if it has changed) or always (when specified.)
        /// </summary>
        /// <param name="forceValidation">If true, validates the model regardless of whether it has been changed. Otherwise, only validates the model if it has been changed.</param>
        /// <returns>Returns whether the model validates successfully.</returns>
        /// <remarks>This method performs rule checking on any changes, and then returns whether the validation is successful.</remarks>
        public bool Validate(bool forceValidation)
        {
            // Unless validation is forced, an unchanged row with no pending edit is reported as
            // valid without running any rule.
            if (forceValidation == false && DataSourceRow.RowState == DataRowState.Unchanged && !DataSourceRow.HasVersion(DataRowVersion.Proposed))
                return true;

            // Staff and sheet date are required even while a timer is running. Every other rule is
            // skipped for a running timer.
            ValidateStaffKeyNotNull();
            ValidateSheetDateNotNull();

            if (!TimerRunning)
            {
                ValidateStaffKey();
                ValidateSheetDate();
                ValidateClientKey();

                // Validate engagement
                if (EngagementKEY == null)
                {
                    WriteError("engagement_KEY",
                        StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustSelectAnEngagementError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular));
                }
                else if (EngagementKEY != null && EngagementView.EngagementKEY == 0)
                {
                    WriteError("engagement_KEY",
                        StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_EngagementDoesNotExistError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular));
                }
                else if (EngagementView.EngagementStatusKEY != (int)EngagementStatus.Active)
                {
                    WriteError("engagement_KEY",
                        StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_EngagementIsNotActiveError, EngagementView.Description, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular));
                }

                // Validate activity
                ValidateActivityKey();

                ValidateProjectKey();

                if (EntryDate == null)
                {
                    WriteError("entry_date", TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustEnterAnEntryDateError);
                }
                else if (EntryDate.Value != EntryDate.Value.Date)
                {
                    EntryDate = EntryDate.Value.Date;
                }

                // A billing rate is required only for time activities whose rate is empty.
                // Fixed-rate entries and the hidden no-rate case are exempt.
                if (StaffBillingRateKEY == null && ActivityView != null && ActivityView.ActivityMethodKEY == (int)ActivityMethod.Time && IsEmptyRate)
                {
                    WriteError("staff_billing_rate_KEY", TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustEnterABillingRateError);
                }
                else if (StaffBillingRateKEY != null && StaffBillingRateView.StaffBillingRateKEY == 0)
                {
                    StaffBillingRateKEY = null;
                }

                // The unit price must lie between 0 and 99,999,999.99 inclusive. A missing price
                // fails this check as well.
                if (UnitPrice == null || UnitPrice < 0 || UnitPrice > 99999999.99m)
                {
                    WriteError("unit_price",
                        StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustEnterAUnitPriceError,
                                                                 Formatter.FormatCurrencyWithoutSymbol(0, Formatter.CurrentCulture),
                                                                 Formatter.FormatCurrencyWithoutSymbol(99999999.99m, Formatter.CurrentCulture)));
                }

                if (this.Units == null)
                {
                    WriteError("units", TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustEnterUnitsError);
                }

                // Check for us ending up out side of the range we can use the long for database sorting or add / updates.  Also make sure units and amount have same sign.
                if (this.Units != null && this.Amount != null)
                {
                    // Units and amount must not have opposite signs. A zero in either one passes.
                    // For example, -2 units with an amount of 0 is accepted, and -2 units with
                    // 150.00 is rejected.
                    if (!(this.Units.Value >= 0 && this.Amount.Value >= 0)
                        && !(this.Units.Value <= 0 && this.Amount.Value <= 0))
                    {
                        WriteError("amount", TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_UnitsAndAmountMustBeBothNegativeOrPositiveError);
                    }
                    // The calculated amount must fit within the bounds of its column descriptor.
                    // The error is reported on units, because units are what drive the value.
                    if (CalculatedAmount != null && (CalculatedAmount.Value > TelveTro.PracticeSchema.TableModules.SheetEntry.CalculatedAmountColumnDescriptor.MaxValue ||
                        CalculatedAmount.Value < TelveTro.PracticeSchema.TableModules.SheetEntry.CalculatedAmountColumnDescriptor.MinValue))
                    {
                        WriteError("units", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_CalculatedAmountOutOfRangeError,
                            Formatter.FormatCurrency(TelveTro.PracticeSchema.TableModules.SheetEntry.CalculatedAmountColumnDescriptor.MinValue, Formatter.CurrentCulture),
                            Formatter.FormatCurrency(TelveTro.PracticeSchema.TableModules.SheetEntry.CalculatedAmountColumnDescriptor.MaxValue, Formatter.CurrentCulture)));
                    }
                }

                // Validate permissions to ensure user has proper privileges to enter negative time
                if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_NegWIP))
                {
                    if (Amount.HasValue && Amount.Value < 0)
                    {
                        WriteError("amount", TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_InsufficientPrivilegesToEnterNegativeWipError);
                    }
                    else if (Units.HasValue && Units.Value < 0)
                    {
                        WriteError("units", TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_InsufficientPrivilegesToEnterNegativeWipError);
                    }
                }

                // Trim the comments
                if (string.IsNullOrWhiteSpace(Comment))
                {
                    Comment = string.Empty;
                }

                if (string.IsNullOrWhiteSpace(BillerNote))
                {
                    BillerNote = string.Empty;
                }

                // The staff rate check queries the rate tables, so it runs only when nothing else
                // has failed.
                if (DataSourceRow != null && !DataSourceRow.HasErrors)
                {
                    ValidateStaffAndStaffBillingRate();
                }
            }

            return !DataSourceRow.HasErrors;
        }

        /// <summary>
        /// Validates the sheet date key is not null.
        /// </summary>
        private void ValidateSheetDateNotNull()
        {
            if (SheetDate == null)
            {
                DataSourceRow.SetColumnError("sheet_date", TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustEnterSheetDateError);
            }
        }

        /// <summary>
        /// Validates the sheet date.
        /// </summary>
        private void ValidateSheetDate()
        {
            if (SheetDate != null)
            {
                DateTime date = SheetDate.Value;
                if (date != date.Date)
                {
                    SheetDate = date.Date;
                }
            }
        }

        /// <summary>
        /// Validates the staff key is not null.
        /// </summary>
        private void ValidateStaffKeyNotNull()
        {
            if (StaffKEY == null)
            {
                string message = StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustSelectAStaffError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                WriteError("staff_KEY", message);
                WriteError("staff__staff_id", message);
            }
        }

        /// <summary>
        /// This method performs data validation on the StaffKey field.
        /// </summary>
        private void ValidateStaffKey()
        {
            if (StaffKEY != null)
            {
                if (StaffView.StaffKEY == 0)
                {
                    WriteError("staff_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_StaffDoesNotExistError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
                }
                else if (DataSourceRow.RowState == DataRowState.Added && StaffView.StaffStatus == StaffStatus.Inactive)
                {
                    WriteError("staff_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_InactiveStaffCannotEnterTimeError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
                }
            }
        }

        /// <summary>
        /// Validates that the staff has the specified billing rate.
        /// </summary>
        private void ValidateStaffAndStaffBillingRate()
        {
            if (StaffKEY != null && StaffBillingRateKEY != null)
            {
                if (EntryDate != null)
                {
                    // The billing rate must belong to the staff's rate table that is in effect on
                    // the entry date. If no table is in effect, this check fails as well.
                    TimeEntry_StaffRateTableModel staffRateTable = GetBillingRateTableData(EntryDate.Value);

                    if (staffRateTable != null)
                    {
                        foreach (TimeEntry_StaffBillingRateModel row in staffRateTable.StaffBillingRateView)
                        {
                            if (row.StaffBillingRateKEY == StaffBillingRateKEY)
                            {
                                return;
                            }
                        }
                    }
                    WriteError("staff_KEY",StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_StaffDoesNotHaveSpecifiedBillingRateError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
                }
            }
        }

        /// <summary>
        /// Validates project key.
        /// </summary>
        private void ValidateProjectKey()
        {
            if (ProjectKEY != null && ProjectView.ProjectKEY == 0)
            {
                WriteError("project_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_ProjectDoesNotExistError,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular));
            }

            // The required-project rule is checked only for entries with staff.
            if (!StaffKEY.HasValue) return; // Next check is invalid if no staff

            if (FirmSettings.Instance.RequireEntryProject)
            {
                if ((ClientKEY.HasValue && EngagementKEY.HasValue))
                    if (!ProjectKEY.HasValue)
                    {
                        // A project is required only when the engagement has a project schedule
                        // item whose tracking is neither "none required" nor "none not required".
                        bool isNoneProject = ServiceManager.CurrentDataService.Exists(Entities.ScheduleItem.Restrict(
                            Fields.EngagementKey == EngagementKEY.Value & Fields.ScheduleItemTypeKey == ScheduleItemType.Project
                            & Fields.TrackingDescriptionKey.NotIn(TrackingDescription.None, TrackingDescription.NotRequired)));
                        if (isNoneProject)
                            WriteError("project_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_SheetEntryWithRequireProjectEntry,
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular));
                    }
            }
        }

        /// <summary>
        /// Validates activity key.
        /// </summary>
        private void ValidateActivityKey()
        {
            if (ActivityKEY == null)
            {
                WriteError("activity_KEY",
                    StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustSelectAnActivityError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular));
            }
            else if (ActivityKEY != null && ActivityView.ActivityKEY == 0)
            {
                WriteError("activity_KEY",
                    StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_ActivityDoesNotExistError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular));
            }
            else if (ActivityView != null && ActivityView.ActivityClassKEY == (int)ActivityClass.Administrative && ClientView != null && ClientView.ClientClass != TelveTro.PracticeSchema.Enumerations.ClientClass.Administrative)
            {
                WriteError("activity_KEY",
                    StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_AdministrativeActivitiesOnlyValidForAdministrativeClientsError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural));
            }
        }

        /// <summary>
        /// Validates client key.
        /// </summary>
        private void ValidateClientKey()
        {
            if (ClientKEY == null)
            {
                string message = StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_MustSelectAClientError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
                WriteError("client_KEY", message);
                WriteError("client__client_id", message);
            }
            else if (ClientView.ClientKEY == 0)
            {
                WriteError("client_KEY",
                    StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_ClientDoesNotExistError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular));
            }
            else if (ClientView != null && ClientView.ClientClass == TelveTro.PracticeSchema.Enumerations.ClientClass.Administrative && ActivityView != null && ActivityView.ActivityClassKEY != (int)ActivityClass.Administrative)
            {
                WriteError("client_KEY", StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_AdministrativeClientsCanOnlyUseAdministrativeActivitiesError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Plural));
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// While this is true (during ReverseFillCustomValues), column changes are not written back
        /// as custom values. Otherwise, loading the values would record them again as edits.
        /// </summary>
        private readonly DynamicallyBindable<bool> _reverseFillCustomValues = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// Handles the field changed event.
        /// </summary>
        /// <param name="e">Column change event arguments.</param>
        protected override void OnFieldChanged(DataColumnChangeEventArgs e)
        {
            // Every edit clears its own column error and the row error. Errors from an earlier
            // Validate do not survive a change to the field.
            base.OnFieldChanged(e);

            e.Row.SetColumnError(e.Column, string.Empty);
            e.Row.RowError = string.Empty;

            // A row without an entry type is defaulted to Regular on its first change.
            if (SheetEntryType == null)
            {
                SheetEntryType = TelveTro.PracticeSchema.Enumerations.SheetEntryType.Standard;
            }

            switch (e.Column.ColumnName)
            {
                case "client_KEY":
                    ClientKey_Changed();
                    break;
                case "engagement_KEY":
                    _timeEntry_EngagementModel = null;
                    Engagement_Changed();
                    break;
                case "activity_KEY":
                    _timeEntry_ActivityModel = null;
                    Activity_Changed();
                    break;
                case "staff_billing_rate_KEY":
                    StaffBillingRateKey_Changed();
                    break;
                case "staff_KEY":
                    _timeEntry_StaffModel = null;
                    StaffKey_Changed();
                    break;
                case "project_KEY":
                    _timeEntry_ProjectModel = null;
                    ProjectKey_Changed();
                    break;
                case "task_KEY":
                    _timeEntry_TaskModel = null;
                    TaskKey_Changed();
                    break;
                case "amount":
                    Amount_Changed();
                    break;
                case "entry_date":
                    EntryDate_Changed();
                    break;
                case "units":
                    Units_Changed();
                    break;
                // Unit price changes are dealt with only through ResetEntryValues. Letting them
                // reach the default branch would treat the price as a custom field column.
                case "unit_price": //keep this here to prevent interaction with the CustomFieldValueQueryReference
                    break;
                default:
                    // Columns that are not handled above are mirrored into custom values only when
                    // they map to a persisted custom field and no reverse fill is in progress.
                    if (_reverseFillCustomValues.Value == false && CustomFieldValueQueryReference != null)
                    {
                        CustomFieldValueColumn column;

                        if ((column = CustomFieldValueQueryReference.Columns[e.Column.ColumnName, false]) != null && column.IsPersisted)
                        {
                            SetCustomValue(this.DataService ?? ServiceManager.CurrentDataService, column.CustomFieldRow, e.ProposedValue);

                            // Null, DBNull, false and values that are empty as text all count as
                            // clearing the field. The flag is then recomputed from the
                            // Custom_Value table rather than just set to false, because other
                            // fields may still hold values.
                            if (e.ProposedValue == null || e.ProposedValue == DBNull.Value || Equals(e.ProposedValue, false) ||
                                String.IsNullOrEmpty(Convert.ToString(e.ProposedValue, System.Globalization.CultureInfo.InvariantCulture)))
                            {
                                if (HasCustomValues)
                                {
                                    UpdateHasCustomValues();
                                }
                            }
                            else
                            {
                                // Any non-empty value means the entry has at least one custom
                                // value.
                                HasCustomValues = true;
                            }
                        }
                    }
                    break;
            }

            // Every column change, including the key cases above, ends by deciding whether the
            // rate and the amount must be recalculated.
            ResetEntryValues(e.Column.ColumnName);
        }


        /// <summary>
        /// Gets whether the staff billing rate KEY is empty (null or zero).
        /// Special case for TimeEntry code that binds directly to the Model in some cases.
        /// </summary>
        /// <value>
        /// True if the staff billing rate KEY is null or zero.
        /// </value>
        private bool IsStaffBillingRateKeyNull
        {
            get
            {
                // Null and 0 both mean that there is no billing rate.
                if (StaffBillingRateKEY.HasValue) return StaffBillingRateKEY.Value == 0;
                return true;
            }
        }

        /// <summary>
        /// Every change of rate key first drops the cached rate model and clears the unit cost and
        /// price. The price is then refilled either below or in ResetEntryValues.
        /// </summary>
        private void StaffBillingRateKey_Changed()
        {
            _timeEntry_StaffBillingRateModel = null;
            UnitCost = null;
            UnitPrice = null;

            // With no billing rate, a fixed engagement rate or a fixed activity rate can still
            // supply the price. The unit cost then comes from the staff's hourly cost in effect on
            // the entry date.
            if (IsStaffBillingRateKeyNull)
            {
                if (EntryDate != null && ActivityKEY != null && EngagementKEY != null && StaffKEY != null)
                {
                    TimeEntry_StaffRateTableModel staffRateRow = GetBillingRateTableData(EntryDate.Value);
                    if (staffRateRow != null)
                    {
                        if (EngagementView != null && EngagementView.RateTypeKEY == (int)RateType.FixedRate)
                        {
                            UnitPrice = EngagementView.FixedRate;
                            UnitCost = staffRateRow.HourlyCost;
                        }
                        else if (ActivityKEY != null && ActivityView.RateTypeKEY == (int)RateType.FixedRate)
                        {
                            UnitPrice = ActivityView.UnitPrice;
                            UnitCost = staffRateRow.HourlyCost;
                        }
                    }
                    else
                    {
                        WriteError("staff__staff_id",
                            StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_StaffDoesNotHaveCostSetupForRateError, 
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
                    }
                }
            }
            // This copies the billable rate and hourly cost of the new key, if there is one, and
            // recalculates the amount.
            ResetEntryValues("staff_billing_rate_KEY");
        }

        private void Units_Changed()
        {

            // A change of units can trigger a default-rate lookup only for time activities that
            // have an empty rate. The amount is always recalculated.
            if (ActivityView != null && ActivityView.ActivityMethodKEY == (int)ActivityMethod.Time
                && IsEmptyRate)
                GetDefaultRate();

            CalculateAmount();
        }

        private void EntryDate_Changed()
        {
            //as long as all fields are not null then compute the amount
            GetDefaultRate();
        }

        private void Engagement_Changed()
        {
            // The cached description is cleared, so the next read takes the new engagement's
            // description.
            _engagementDescription = string.Empty;

            if (EngagementView != null)
            {
                if (DataSourceRow.Table.Columns.Contains("engagement__description"))
                {
                    DataSourceRow["engagement__description"] = EngagementView.Description;
                }

                if (DataSourceRow.Table.Columns.Contains("engagement__engagement_template__engagement_template_id"))
                {
                    DataSourceRow["engagement__engagement_template__engagement_template_id"] = EngagementView.EngagementTemplateID;
                }
            }
            else
            {
                if (DataSourceRow.Table.Columns.Contains("engagement__description"))
                {
                    DataSourceRow["engagement__description"] = DBNull.Value;
                }

                if (DataSourceRow.Table.Columns.Contains("engagement__engagement_template__engagement_template_id"))
                {
                    DataSourceRow["engagement__engagement_template__engagement_template_id"] = DBNull.Value;
                }
            }

            // Changing the engagement directly drops the project, because a project belongs to one
            // engagement. While the project itself is setting the engagement, the project is kept.
            if (_changingProject == false)
            {
                if (ProjectKEY != null)
                {
                    ProjectKEY = null;
                }
            }

            GetDefaultRate();
        }

        /// <summary>
        /// Each denormalized activity column is refreshed only if the table has it. This includes
        /// the method key, which the Amount getter falls back to.
        /// </summary>
        private void Activity_Changed()
        {
            if (DataSourceRow.Table.Columns.Contains("activity__description"))
            {
                DataSourceRow["activity__description"] = ActivityView == null ? string.Empty : ActivityView.Description;
            }

            if (DataSourceRow.Table.Columns.Contains("activity__activity_id"))
            {
                DataSourceRow["activity__activity_id"] = ActivityView == null ? string.Empty : ActivityView.ActivityId;
            }

            if (DataSourceRow.Table.Columns.Contains("activity__activity_method_KEY"))
            {
                DataSourceRow["activity__activity_method_KEY"] = ActivityView == null ? DBNull.Value : ActivityView.ActivityMethodKEY;
            }

            // Clearing the activity also clears the billing rate. A rate key left over from the
            // old activity would otherwise stay on the row.
            if (ActivityKEY == null)
            {
                //KBA 5656-- this prevents activity from getting wiped by having a default value, also nullify the hidden activity on grid.
                this.StaffBillingRateKEY = null;
            }
            else if (EducationCourseScheduleItemKey != null && ActivityView != null && ActivityView.AdministrativeActivityType != AdministrativeActivityType.CPE)
            {
                EducationCourseScheduleItemKey = null;
            }
            GetDefaultRate();
        }

        private void Amount_Changed()
        {
            _activityDescription = string.Empty;

            // An amount typed in by the user marks the entry as overridden. Writes made while
            // resetting the row or calculating the amount do not.
            if (!_resettingValues && !_calculatingAmount)
            {
                // The flag is set through SetValue_Bool instead of the AmountIsOverridden
                // property, whose setter would recalculate the amount.
                SetValue_Bool("amount_is_overridden", true);
            }
        }

        private void StaffKey_Changed()
        {
            if (DataSourceRow.Table.Columns.Contains("staff__description"))
            {
                DataSourceRow["staff__description"] = StaffView == null ? string.Empty : StaffView.Description;
            }

            if (DataSourceRow.Table.Columns.Contains("staff__staff_id"))
            {
                DataSourceRow["staff__staff_id"] = StaffView == null ? string.Empty : StaffView.StaffId;
            }
            // A different staff member has different rate tables, so the old rate key is cleared
            // before a valid rate is looked up again.
            StaffBillingRateKEY = null;
            SetValidEffectiveRate();
        }

        protected virtual void ProjectKey_Changed()
        {
            // This flag keeps Engagement_Changed from clearing the project again while this
            // handler runs. It is reset in finally even if a lookup throws.
            _changingProject = true;

            try
            {
                if (DataSourceRow.Table.Columns.Contains("project__description"))
                {
                    DataSourceRow["project__description"] = ProjectView != null ? ProjectView.Description : string.Empty;
                }

                if (DataSourceRow.Table.Columns.Contains("project_template__project_template_id"))
                {
                    DataSourceRow["project_template__project_template_id"] = ProjectView != null ? ProjectView.ProjectTemplateID : string.Empty;
                }

                // A task is kept only if it belongs to the new project. Clearing the project
                // always clears the task.
                if (ProjectKEY == null)
                {
                    TaskKEY = null;
                }
                else if (TaskKEY != null && TaskView != null && !Equals(TaskView.ProjectKEY, ProjectKEY.Value))
                {
                    TaskKEY = null;
                }
            }
            finally
            {
                _changingProject = false;
            }
        }

        protected virtual void TaskKey_Changed()
        {
            if (DataSourceRow.Table.Columns.Contains("task__task_order_description"))
            {
                if (TaskView == null)
                {
                    DataSourceRow["task__task_order_description"] = DBNull.Value;
                }
                else
                {
                    string description = TaskView.Description;
                    if (!String.IsNullOrEmpty(description))
                        description = @": " + description;
                    // The task column shows the completion order, followed by ": description" when
                    // there is a description. For example, order 3 with "Review" gives "3:
                    // Review", and order 3 with no description gives "3".
                    DataSourceRow["task__task_order_description"] = TaskView.CompletionOrder + description;
                }
            }
        }

        private void ClientKey_Changed()
        {
            _galsaVelscription = string.Empty;

            if (DataSourceRow.Table.Columns.Contains("client__description"))
            {
                DataSourceRow["client__description"] = ClientView == null ? string.Empty : ClientView.Description;
            }

            if (DataSourceRow.Table.Columns.Contains("client__client_id"))
            {
                DataSourceRow["client__client_id"] = ClientView == null ? string.Empty : ClientView.ClientID;
            }

            // If an engagement is set then reset it for the new client
            if (EngagementKEY != null)
            {
                EngagementKEY = ResetEngagementForClient(ClientKEY, EngagementKEY);
            }

            // If an activity is set then reset it for the new client
            if (ActivityKEY != null)
            {
                ActivityKEY = ResetActivityForClient(ClientKEY, ActivityKEY);
            }

            // If there is a project set, as the client changes clear the project key
            if (ProjectKEY != null && ProjectView.Engagement_clientKEY != ClientKEY)
            {
                ProjectKEY = null;
            }
        }

        /// <summary>
        /// Resets the existing activity for a new client, if it is a new client.
        /// </summary>
        /// <param name="newClientKey">New client key.</param>
        /// <param name="oldActivityKey">Old activity key.</param>
        /// <returns>Returns the new activity key value, or the old value if the activity is still compatible.</returns>
        public int? ResetActivityForClient(int? newClientKey, int? oldActivityKey)
        {
            // A null client or a null activity leaves the activity as it is. Only a proven
            // incompatibility clears it.
            if (newClientKey == null || oldActivityKey == null || Activity.ClientClassAndActivityClassCompatible(ServiceManager.CurrentDataService, newClientKey.Value, oldActivityKey.Value))
            {
                return oldActivityKey;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Resets the data source row with default values, if it has changed.
        /// </summary>
        public override void ResetDataSourceRow()
        {
            // This flag keeps the amount writes below from marking the entry as overridden. It
            // stays set if an exception escapes the loop.
            _resettingValues = true;

            var today = DateTime.Today;

            foreach (DataColumn column in DataSourceRow.Table.Columns)
            {
                switch (column.ColumnName)
                {
                    case "sheet_entry_KEY":
                        // A new key is allocated only when the row has none yet. Resetting an
                        // entry that already has a key keeps it.
                        if (SheetEntryKEY == 0)
                        {
                            SheetEntryKEY = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);
                        }
                        break;
                    case "entry_date":
                        // The default entry date follows the user's preference: the sheet date,
                        // today, or empty.
                        switch (UserPreferences.Instance.EntryDate)
                        {
                            case UserPreferenceDefaultEntryDate.SheetDate:
                                EntryDate = SheetDate;
                                break;
                            case UserPreferenceDefaultEntryDate.Today:
                                EntryDate = new DateTime?(today);
                                break;
                            default:
                                EntryDate = null;
                                break;
                        }
                        break;
                    case "sheet_entry_type_KEY":
                        // Entries created against a disconnected database are typed as Retro.
                        if (ServiceManager.CurrentAuthorization.IsDisconnectedDatabase())
                            SheetEntryType = TelveTro.PracticeSchema.Enumerations.SheetEntryType.RemoteStandard;
                        else
                            SheetEntryType = TelveTro.PracticeSchema.Enumerations.SheetEntryType.Standard;
                        break;
                    case "billed":
                    case "amount_is_overridden":
                        DataSourceRow[column] = false;
                        break;
                    case "units":
                    case "calculated_amount":
                    case "amount":
                        DataSourceRow[column] = 0;
                        break;
                    case "comment":
                    case "biller_note":
                        DataSourceRow[column] = string.Empty;
                        break;
                    // Don't reset these here because post-processing never occurs for empty rows, so unless we do an empty reset there, we'll have to allow unit cost, unit price, and client to be set/reset in post-processing
                    case "client_KEY":
                    case "unit_cost":
                    case "unit_price":
                        break;
                    default:
                        // Read-only columns and custom field columns keep their values. Every
                        // other column goes back to its schema default.
                        if ((column.ReadOnly == false) && (CustomFieldValueQueryReference.IsCustomFieldValueColumn(column.ColumnName) == false))
                        {
                            DataSourceRow[column] = column.DefaultValue;
                        }
                        break;
                }
            }

            _resettingValues = false;
        }

        /// <summary>
        /// This method resets the entry staff rate row for a specific column.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        public void ResetEntryValues(string fieldName)
        {
            bool shouldRecalculate = false;

            switch (fieldName)
            {
                case "client_KEY":
                case "engagement_KEY":
                case "activity_KEY":
                case "entry_date":
                    // The effective rate is rechecked only when client, engagement, activity and
                    // entry date are all present. Otherwise the entry is left alone until it is
                    // complete.
                    if (ClientKEY != null && EngagementKEY != null && ActivityKEY != null && EntryDate != null)
                    {
                        SetValidEffectiveRate();
                        shouldRecalculate = true;
                    }
                    break;
                case "staff_billing_rate_KEY":
                    // This flag makes the "unit_price" branch skip its own recalculation while the
                    // price is copied from the rate. The amount is then recalculated once at the
                    // end of the switch.
                    _changingUnitPrice = true;
                    if (!IsStaffBillingRateKeyNull &&  StaffBillingRateView?.DataSourceRow != null)
                    {
                        UnitPrice = StaffBillingRateView.BillableRate;
                        UnitCost = StaffBillingRateView.StaffRateTableView.HourlyCost;
                    }

                    shouldRecalculate = true;
                    _changingUnitPrice = false;
                    break;
                case "unit_price":
                    if (_changingUnitPrice) break;

                    shouldRecalculate = true;
                    break;
                case "units":
                    shouldRecalculate = true;
                    break;
                default:
                    break;
            }

            if (shouldRecalculate == true)
            {
                CalculateAmount();
            }
        }

        /// <summary>
        /// This method calculates the amount for the current sheet entry.
        /// </summary>
        /// <param name="allowAmountToBeOverridden">Allow amount to be overridden.</param>
        public void CalculateAmount(bool allowAmountToBeOverridden = true)
        {
            // This flag tells Amount_Changed that writes to "amount" come from the calculation, so
            // they must not mark the amount as overridden. It is cleared at the end, and it is not
            // cleared if an exception escapes.
            _calculatingAmount = true;

            DataRow row = DataSourceRow;
            // Nothing is recalculated until both an engagement and an activity are set. The markup
            // factor and the rounding flag come from their rows.
            if (row["engagement_KEY"].Equals(DBNull.Value) == false && row["activity_KEY"].Equals(DBNull.Value) == false)
            {
                DataRow engagementRow = EngagementView.DataSourceRow;
                DataRow activityRow = ActivityView.DataSourceRow;
                bool amountIsOverridden = (bool)row["amount_is_overridden"];

                // If either parent row cannot be loaded, the amount is left untouched.
                if (engagementRow != null && activityRow != null)
                {
                    // Calculate the amount from the unit price and the units
                    if ((row["unit_price"].Equals(DBNull.Value) == false) &&
                        (row["units"].Equals(DBNull.Value) == false) && row["unit_price"] != null && row["units"] != null)
                    {
                        // The extension is unit price times units, before markup and rounding. For
                        // example, a unit price of 125.50 and 3.25 units give 407.875.
                        row["calculated_amount"] = (decimal)row["unit_price"] * (decimal)row["units"];
                    }
                    else if (row["unit_price"].Equals(DBNull.Value) || row["units"].Equals(DBNull.Value))
                    {
                        if (row["calculated_amount"].Equals(DBNull.Value) == false)
                        {
                            row["calculated_amount"] = DBNull.Value;
                        }
                    }

                    //Update the calculated amount for make up factor if we have a calcualated amount for a non-expense.
                    if ((engagementRow[EngagementEntity.MarkupFactor].Equals(DBNull.Value) == false) &&
                        ((int)activityRow[ActivityEntity.ActivityMethodKey] != (int)ActivityMethod.Expense) &&
                        (row["calculated_amount"].Equals(DBNull.Value) == false) &&
                        ((decimal)engagementRow[EngagementEntity.MarkupFactor] > 0))
                    {
                        // A markup factor applies only to non-expense activities and only when it
                        // is above zero. A null or zero factor leaves the extension unchanged. For
                        // example, 407.875 with a factor of 1.10 becomes 448.6625.
                        row["calculated_amount"] = (decimal)row["calculated_amount"] * (decimal)engagementRow[EngagementEntity.MarkupFactor];
                    }

                    // Round the calculated amount to two places only if the round extension on the activity row is false. Or round the amount to zero places if Round Activity is checked to true
                    if (row["calculated_amount"].Equals(DBNull.Value) == false)
                    {
                        if (activityRow[ActivityEntity.RoundExtension].Equals(DBNull.Value) == false &&
                            activityRow[ActivityEntity.RoundExtension].Equals(true))
                        {
                            // Activities flagged to round the extension are rounded to whole
                            // units. For example, 448.6625 becomes 449 (or 448, depending on the
                            // rounding rule of the shared math helper).
                            row["calculated_amount"] =
                                TelveTro.Common.MathTools.Round((decimal)row["calculated_amount"], 0);
                        }
                        else
                        {
                            // Otherwise the amount is rounded to two decimal places. For example,
                            // 448.6625 becomes 448.66.
                            var roundedAmt = TelveTro.Common.MathTools.Round((decimal)row["calculated_amount"], 2);
                            row["calculated_amount"] = roundedAmt;
                        }
                    }

                    // The entry date is read from the original row version when one exists. A date
                    // edited in this session therefore cannot move the entry out of, or into, the
                    // prior-period rule below.
                    var currentVersion = DataSourceRow.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Default;

                    var entryDating = DataSourceRow[@"entry_date", currentVersion] as DateTime?;

                    // The computed amount is not copied into Amount for a user who may edit WIP
                    // amounts but not prior-period amounts, when the entry's original date falls
                    // before the firm's period begin date. Instead the entry is flagged as
                    // overridden, so the stored amount stays as it was.
                    if (allowAmountToBeOverridden == true && !row.IsNull("calculated_amount") && !row["amount"].Equals(row["calculated_amount"]) && !DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Amount)
                        && DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_Edit)
                        && entryDating.HasValue && entryDating.Value < FirmSettings.Instance.PeriodBeginDate)
                    {
                        this.AmountIsOverridden = true;
                    }
                    else if (amountIsOverridden == false || row.IsNull("amount"))
                    {
                        if (!row["amount"].Equals(row["calculated_amount"]) && !row.IsNull("calculated_amount"))
                        {
                            row["amount"] = row["calculated_amount"];
                        }
                    }
                }
            }

            _calculatingAmount = false;
        }

        /// <summary>
        /// This method clears all of the errors for the current staff rate row.
        /// </summary>
        public void ClearErrors()
        {
            DataSourceRow.ClearErrors();
        }

        /// <summary>
        /// This method writes an error to the current staff rate row.
        /// </summary>
        /// <param name="propertyName">The failing property name for this error message.</param>
        /// <param name="errorMessage">The error text.</param>
        public void WriteError(string propertyName, string errorMessage)
        {
            // Without a row, errors are dropped. A column error sets the row error only when no
            // row error is set yet, so the first message is kept. A row error taken from the same
            // column is dropped first, so clearing that column clears it too.
            if (DataSourceRow != null)
            {
                if (!string.IsNullOrEmpty(propertyName))
                {
                    if (DataSourceRow.RowError == DataSourceRow.GetColumnError(propertyName))
                    {
                        DataSourceRow.RowError = string.Empty;
                    }
                    DataSourceRow.SetColumnError(propertyName, errorMessage);
                }
                if (string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(DataSourceRow.RowError))
                {
                    DataSourceRow.RowError = errorMessage;
                }
            }
        }

        #region Populate Sheet Keys from Project

        /// <summary>
        /// Populates the client, engagement, from project.
        /// </summary>
        public void PopulateClientEngagementFromProject()
        {
            // Client and engagement follow the project. The flag stops the resulting engagement
            // change from clearing this same project.
            if (ProjectKEY != null)
            {
                _changingProject = true;
                ClientKEY = ProjectView.Engagement_clientKEY;
                EngagementKEY = ProjectView.EngagementKEY;
                _changingProject = false;
            }
        }

        /// <summary>
        /// Populates the client, engagement, project, activity from task.
        /// </summary>
        public void PopulateClientEngagementProjectActivityFromTask()
        {
            if (TaskView != null)
            {
                // The task's project is copied only when the entry has no project yet. An existing
                // project is never replaced by the task's project.
                if (ProjectKEY == null && ProjectKEY != TaskView.ProjectKEY)
                {
                    ProjectKEY = TaskView.ProjectKEY;
                }

                // A task's activity replaces the entry's activity only when the task has one.
                if (TaskView.ActivityKEY != null)
                {
                    ActivityKEY = TaskView.ActivityKEY;
                }
            }
        }
        #endregion

        /// <summary>
        /// This sets the staffBillingRateKEY to a valid rate that exists in the webtable according the revised EntryData.
        /// </summary>
        private void SetValidEffectiveRate()
        {
            if (StaffBillingRateKEY != null)
            {
                // EntryDate.Value throws if the entry date is null while a rate key is set.
                // Callers on the ResetEntryValues path check the date first.
                TimeEntry_StaffRateTableModel newEffectiveDateRow = GetBillingRateTableData(EntryDate.Value);
                // The current billing rate is kept only when the rate table in effect on the entry
                // date is the same table the rate came from. In that case the key, price and cost
                // are re-read from that table for the same rate type.
                if (newEffectiveDateRow != null &&
                    StaffBillingRateView.StaffRateTableView.EffectiveDate == newEffectiveDateRow.EffectiveDate)
                {
                    // Find the matching stafi_billing_rate_KEY in the effective date of the unit cost for that date.
                    foreach (TimeEntry_StaffBillingRateModel row in newEffectiveDateRow.StaffBillingRateView)
                    {
                        if (row.BillingRateTypeKEY == StaffBillingRateView.BillingRateTypeKEY)
                        {
                            StaffBillingRateKEY = row.StaffBillingRateKEY;
                            UnitPrice = row.BillableRate;
                            UnitCost = newEffectiveDateRow.HourlyCost;
                            return;
                        }
                    }
                }
                // We found no matching stafi_billing_rate_KEY - the Staff_billing_rate_KEY gets cleared as no staff billing rate data was found.
                UnitCost = UnitPrice = 0;
                GetDefaultRate();
            }
            else
            {
                GetDefaultRate();
            }
        }

        /// <summary>
        /// This method gets the default rate from the staff billing rate table as to the UI controls.
        /// </summary>
        public void GetDefaultRate()
        {
            _defaultingRate = true;
            DataRow activityRow = null;
            if (ActivityView != null)
            {
                activityRow = ActivityView.DataSourceRow;
            }
            if (activityRow == null)
            {
                _defaultingRate = false;
                return;
            }

            if ((int)activityRow[ActivityEntity.ActivityMethodKey] == (int)ActivityMethod.Expense)
            {
                FillExpenseRate();
            }
            else
            {
                // The previous rate key and unit price are kept, so they can be restored when no
                // default can be derived. Without this, a partly filled row would lose the rate
                // the user already had.
                int? previousStaffBillingRateKey = this.StaffBillingRateKEY;
                decimal? previousUnitPrice = this.UnitPrice;
                // These are written straight to the row instead of through the properties. That
                // avoids StaffBillingRateKey_Changed and the recalculation that the UnitPrice
                // setter would otherwise trigger for each column.
                DataSourceRow["staff_billing_rate_KEY"] = DBNull.Value;
                DataSourceRow["unit_cost"] = DBNull.Value;
                DataSourceRow["unit_price"] = DBNull.Value;

                #region VALIDATION : EARLY OUT IMMEDIATELY BEFORE GETTING RATES
                // Defaults need an engagement, a client, staff and an entry date. If any is
                // missing, the method returns with the rate columns cleared and without
                // recalculating the amount.
                if (DataSourceRow["engagement_KEY"].Equals(DBNull.Value) ||
                   DataSourceRow["client_KEY"].Equals(DBNull.Value) ||
                   DataSourceRow["staff_KEY"].Equals(DBNull.Value) ||
                   DataSourceRow["entry_date"].Equals(DBNull.Value) ||
                   !DataSourceRow["staff_billing_rate_KEY"].Equals(DBNull.Value))
                {
                    _defaultingRate = false;
                    return;
                }
                #endregion VALIDATION

                // The staff rate table is the one in effect on the entry date. If none exists, the
                // unit cost and price are cleared below for time activities.
                TimeEntry_StaffRateTableModel staffRateRow = GetBillingRateTableData(EntryDate.Value);

                if (EngagementView?.DataSourceRow != null && (int)activityRow[ActivityEntity.ActivityMethodKey] == (int)ActivityMethod.Time)
                {
                    if (staffRateRow != null)
                    {
                        UnitCost = staffRateRow.HourlyCost;

                        #region FILL FIXED RATE TYPE
                        // An engagement with a fixed rate supplies the unit price directly, and no
                        // staff billing rate key is assigned.
                        if (EngagementView.RateTypeKEY == (int)RateType.FixedRate)
                        {
                            UnitPrice = EngagementView.FixedRate;
                            BillingRateTypeDescription = null;
                        }
                        #endregion

                        #region FILL VARIABLE RATE TYPE
                        else if (EngagementView.RateTypeKEY == (int)RateType.StaffRate)
                        {
                            // An engagement with a variable rate looks up the staff's billing rate
                            // of the engagement's rate type. If the staff has no such rate, the
                            // activity's settings are tried next.
                            TimeEntry_StaffBillingRateModel defaultBillingRate = GetStaffBillingRate(staffRateRow, EngagementView.BillingRateTypeKEY);
                            if (defaultBillingRate != null)
                            {
                                StaffBillingRateKEY = defaultBillingRate.StaffBillingRateKEY;
                                UnitPrice = defaultBillingRate.BillableRate;
                                BillingRateTypeDescription = defaultBillingRate.BillingRateTypeView.Description;
                            }
                        }
                        #endregion

                        #region FILL STAFF BILLING RATE
                        // The activity's rate settings apply only when the engagement is not fixed
                        // rate and the engagement did not already supply a staff billing rate.
                        if (EngagementView.RateTypeKEY != (int)RateType.FixedRate)
                        {
                            if (this.StaffBillingRateKEY == null)
                            {
                                TimeEntry_StaffBillingRateModel defaultBillingRate = null;

                                if (ActivityView.RateTypeKEY == (int)RateType.FixedRate)
                                {
                                    UnitPrice = ActivityView.UnitPrice;
                                    BillingRateTypeDescription = null;
                                }
                                else if (ActivityView.RateTypeKEY == (int)RateType.StaffRate &&
                                    ActivityView.BillingRateTypeKEY != null && staffRateRow != null)
                                {
                                    defaultBillingRate = GetStaffBillingRate(staffRateRow, ActivityView.BillingRateTypeKEY);
                                    if (defaultBillingRate != null)
                                    {
                                        StaffBillingRateKEY = defaultBillingRate.StaffBillingRateKEY;
                                        UnitPrice = defaultBillingRate.BillableRate;
                                        // KBA 5488-- clear Billed to prevent on a data source change the description getting retained
                                        BillingRateTypeDescription = defaultBillingRate.BillingRateTypeView.Description;
                                    }
                                    else
                                    {
                                        BillingRateTypeDescription = string.Empty;
                                    }
                                }
                            }
                        }
                        #endregion

                        // When the user cannot override rates and nothing was found, the price is
                        // forced to 0 and listeners are told that no rates are available.
                        if (IsRateHiddenAndNoDefaultRate)
                        {
                            UnitPrice = 0;
                            OnNoRatesAvailableEvent();
                        }
                    }
                    else
                    {
                        UnitCost = null;
                        UnitPrice = null;
                    }
                }

                // If this pass produced neither a rate key nor a price, the values from before the
                // call are put back.
                if (StaffBillingRateKEY == null && UnitPrice == null)
                {
                    StaffBillingRateKEY = previousStaffBillingRateKey;
                    UnitPrice = previousUnitPrice;
                }
            }

            // The flag is still set on every path that reaches this point, so the amount is always
            // recalculated after defaulting. The early returns above skip the recalculation.
            if (_defaultingRate == true)
            {
                CalculateAmount();
            }
            _defaultingRate = false;
        }

        /// <summary>
        /// Gets the model of matching effective date.
        /// </summary>
        /// <param name="validDate">Valid date.</param>
        /// <returns>Returns model of matching effective date if found, null otherwise.</returns>
        [CanBeNull]
        public TimeEntry_StaffRateTableModel GetBillingRateTableData(DateTime validDate)
        {
            DataRow staffRateRow = null;
            DateTime referenceDate = DateTime.MinValue;

            // Get the effective date for the row entry date
            if (StaffView != null)
            {
                // This picks the rate table with the latest effective date that is on or before
                // the given date. For example, with tables effective 1 Jan and 1 Jul, a date of 15
                // Mar selects 1 Jan, and a date of 1 Jul selects 1 Jul. A date before every table
                // gives null.
                foreach (TimeEntry_StaffRateTableModel row in StaffView.StaffRateTableView)
                {
                    // The >= comparison means that, of tables sharing the same latest date, the
                    // last one enumerated wins.
                    if (row.EffectiveDate <= validDate && row.EffectiveDate >= referenceDate)
                    {
                        staffRateRow = row.DataSourceRow;
                        referenceDate = row.EffectiveDate;
                    }
                }
            }

            // A new model is built around the chosen row and given this entry's initialize
            // delegate, so its child billing rate models are set up the same way.
            return staffRateRow == null ? null : new TimeEntry_StaffRateTableModel(staffRateRow, ServiceManager.CurrentDataService) { InitializeModelDelegate = InitializeModelDelegate };
        }

        private static TimeEntry_StaffBillingRateModel GetStaffBillingRate(TimeEntry_StaffRateTableModel rateTable, int? billingRateTypeKey)
        {
            if (rateTable != null)
            {
                foreach (TimeEntry_StaffBillingRateModel row in rateTable.StaffBillingRateView)
                {
                    // The first billing rate of the requested type is returned. A null type
                    // matches only a rate whose type key is also null.
                    if (row.BillingRateTypeKEY == billingRateTypeKey) return row;
                }
            }
            return null;
        }

        /// <summary>
        /// This method fills the expense rate.
        /// </summary>
        private void FillExpenseRate()
        {
            DataRow activityRow = ActivityView.DataSourceRow;
            if (activityRow == null) return;

            // An expense activity never takes the time branch here. For expenses, the rate key is
            // cleared and the price and cost are copied from the activity when it has them.
            if ((int)activityRow[ActivityEntity.ActivityMethodKey] == (int)ActivityMethod.Time)
            {
                GetDefaultRate();
            }

            if ((int)activityRow[ActivityEntity.ActivityMethodKey] == (int)ActivityMethod.Expense)
            {
                // Clear out staff rate entries
                if (DataSourceRow["staff_billing_rate_KEY"].Equals(DBNull.Value) == false)
                {
                    DataSourceRow["staff_billing_rate_KEY"] = DBNull.Value;
                }

                // Handle Unit Price
                if (activityRow[ActivityEntity.UnitPrice].Equals(DBNull.Value) == false)
                //Defaulting can conflict with entered price, if value is the same is it being entered or a default?
                {
                    // These are direct row writes, so they do not trigger the UnitPrice setter's
                    // recalculation. GetDefaultRate recalculates afterwards.
                    DataSourceRow["unit_price"] = (decimal)activityRow[ActivityEntity.UnitPrice];
                }

                // Handle Unit Cost
                if (activityRow[ActivityEntity.UnitCost].Equals(DBNull.Value) == false)
                {
                    DataSourceRow["unit_cost"] = (decimal)activityRow[ActivityEntity.UnitCost];
                }
            }
        }

        private static int? ResetEngagementForClient(object newClientKey, object oldEngagementKey)
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            // When no engagement is set, one is chosen only if the client has exactly one active
            // engagement. With none, or with several, the result is null.
            if (oldEngagementKey == null)
            {
                // Find an active engagement fom the chosen client
                if (newClientKey != null)
                {
                    Expression query = Entities.Engagement.Restrict(
                    Fields.ClientKey == (int)newClientKey & Fields.EngagementStatusKey == EngagementStatus.Active)
                    .DropAllBut(Fields.EngagementKey);

                    DataRowCollection rows = dataService.QueryTable(query).Rows;
                    if (rows.Count == 1)
                    {
                        return (int?)rows[0][EngagementEntity.EngagementKey];
                    }
                }
            }
            else
            {
                // The engagement template of the old engagement
                Expression query = Entities.Engagement.Restrict(
                    Fields.EngagementKey == (int)oldEngagementKey).DropAllBut(
                    Fields.EngagementTemplateKey);

                // Without a client, the result is an engagement that has no client and uses the
                // old engagement's template, or null if there is none.
                if (newClientKey == null || newClientKey == DBNull.Value)
                {
                    // This finds an engagement without a client that includes this engagement template
                    Expression templateExpression = Entities.Engagement.Restrict(Expression.IsNull(Fields.ClientKey))
                        .Restrict(Fields.EngagementTemplateKey.In(query)).DropAllBut(Fields.EngagementKey);

                    return (int?)dataService.QueryScalar(templateExpression);
                }

                // Find the active engagements of the new client
                DataSet data = dataService.QueryTables(new[] { "Engagement", "B" }, new Expression[] {
                    Entities.Engagement.Restrict(
                    Fields.ClientKey == (int)newClientKey & Fields.EngagementStatusKey == EngagementStatus.Active).DropAllBut(
                    Fields.EngagementKey, Fields.EngagementTemplateKey),
                    query
                });

                DataTable engagementTable = data.Tables["Engagement"];
                DataRowCollection rows = engagementTable.Rows;

                // If the new client has exactly one active engagement, that one is used regardless
                // of its template.
                if (rows.Count == 1)
                {
                    return (int?)rows[0][EngagementEntity.EngagementKey];
                }
                else if (rows.Count > 0)
                {
                    // With several active engagements, the first one that uses the old
                    // engagement's template wins. If none matches, the result is null.
                    DataRowCollection oldTemplateRows = data.Tables["B"].Rows;
                    if (oldTemplateRows.Count > 0)
                    {
                        int oldEngagementTemplateKey = (int)oldTemplateRows[0][0];
                        DataColumn templateKeyColumn = engagementTable.Columns[EngagementEntity.EngagementTemplateKey];
                        DataRow engagementRow;
                        // Loop through the engagements to find one with the same engagement template
                        foreach (DataRow dr in rows)
                        {
                            engagementRow = dr;
                            if (oldEngagementTemplateKey.Equals(engagementRow[templateKeyColumn]))
                            {
                                return (int?)engagementRow[EngagementEntity.EngagementKey];
                            }
                        }
                    }
                }
            }
            return null;
        }

        #region Fire Engagement Null Rate Event

        /// <summary>
        /// This defines the methods to call for the event NoRatesAvailableEvent.
        /// </summary>
        protected virtual void OnNoRatesAvailableEvent()
        {
            // The handler is copied to a local, so a subscriber removed between the null check and
            // the call cannot cause a null reference.
            EventHandler ev = NoRatesAvailableEvent;
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Gets the error of the row.
        /// </summary>
        [Browsable(false)]
        public override string Error
        {
            get
            {
                // A row-level error is preferred. Otherwise the error of the first column in error
                // is returned.
                if (DataSourceRow != null && DataSourceRow.HasErrors)
                {
                    if (DataSourceRow.RowError.Length > 0)
                    {
                        return DataSourceRow.RowError;
                    }
                    return DataSourceRow.GetColumnError(DataSourceRow.GetColumnsInError()[0].ColumnName);
                }
                return base.Error;
            }
        }

        /// <summary>
        /// Gets the error of the specified property.
        /// </summary>
        /// <param name="columnName">Property name.</param>
        /// <returns>Returns the error of the property.</returns>
        public string this[string columnName]
        {
            get
            {
                // Binding property names are mapped to the columns that hold their errors. Names
                // that are not listed have no error.
                switch (columnName)
                {
                    case "StaffID":
                    case "StaffKEY":
                        return DataSourceRow.GetColumnError("staff_KEY");
                    case "billing_rate_type__description":
                    case "StaffBillingRateKey":
                        return DataSourceRow.GetColumnError("staff_billing_rate_KEY");
                    case "SheetDate":
                        return DataSourceRow.GetColumnError("sheet_date");
                    case "Approved_staffKEY":
                        return DataSourceRow.GetColumnError("approved__staff_KEY");
                    case "ApprovedDate":
                        return DataSourceRow.GetColumnError("approved_date");
                    case "Posted_staffKEY":
                        return DataSourceRow.GetColumnError("posted__staff_KEY");
                    case "PostedDate":
                        return DataSourceRow.GetColumnError("posted_date");
                    case "ClientKey":
                    case "ClientID":
                        return DataSourceRow.GetColumnError("client_KEY");
                    case "EngagementKEY":
                    case "EngagementID":
                        return DataSourceRow.GetColumnError("engagement_KEY");
                    case "ActivityKEY":
                    case "ActivityID":
                        return DataSourceRow.GetColumnError("activity_KEY");
                    case "Activity_activityMethodKEY":
                        return DataSourceRow.GetColumnError("activity__activity_method_KEY");
                    case "EntryDate":
                        return DataSourceRow.GetColumnError("entry_date");
                    case "StaffBillingRateKEY":
                        return DataSourceRow.GetColumnError("staff_billing_rate_KEY");
                    case "Units":
                        return DataSourceRow.GetColumnError("units");
                    case "UnitsCost":
                        return DataSourceRow.GetColumnError("unit_cost");
                    case "UnitPrice":
                        return DataSourceRow.GetColumnError("unit_price");
                    case "Amount":
                        return DataSourceRow.GetColumnError("amount");
                    case "Comment":
                        return DataSourceRow.GetColumnError("comment");
                    case "BillerNote":
                        return DataSourceRow.GetColumnError("biller_note");
                    case "Project":
                    case "ProjectID":
                        return DataSourceRow.GetColumnError("project_KEY");
                    case "TaskKEY":
                        return DataSourceRow.GetColumnError("task_KEY");
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the data column name of the specified property.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <returns>Returns the data column name, or an empty string.</returns>
        public override string GetDataPropertyName(string propertyName)
        {
            // This mapping must stay in step with the error indexer above.
            switch (propertyName)
            {
                case "StaffID":
                case "StaffKEY":
                    return "staff_KEY";
                case "billing_rate_type__description":
                case "StaffBillingRateKey":
                    return "staff_billing_rate_KEY";
                case "SheetDate":
                    return "sheet_date";
                case "Approved_staffKEY":
                    return "approved__staff_KEY";
                case "ApprovedDate":
                    return "approved_date";
                case "Posted_staffKEY":
                    return "posted__staff_KEY";
                case "PostedDate":
                    return "posted_date";
                case "ClientKey":
                case "ClientID":
                    return "client_KEY";
                case "EngagementKEY":
                case "EngagementID":
                    return "engagement_KEY";
                case "ActivityKEY":
                case "ActivityID":
                    return "activity_KEY";
                case "Activity_activityMethodKEY":
                    return "activity__activity_method_KEY";
                case "EntryDate":
                    return "entry_date";
                case "Units":
                    return "units";
                case "UnitsCost":
                    return "unit_cost";
                case "UnitPrice":
                    return "unit_price";
                case "Amount":
                    return "amount";
                case "Comment":
                    return "comment";
                case "BillerNote":
                    return "biller_note";
                case "Project":
                case "ProjectID":
                    return "project_KEY";
                case "TaskKEY":
                    return "task_KEY";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
