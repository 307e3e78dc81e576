namespace TelveTro.Practice.Core.Facade
{
    using System;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Log;
    using TelveTro.Common.TypedDataSets;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using JetBrains.Annotations;
    using Fields = PracticeSchema.Fields;

    /// <summary>
    /// A facade to support Staff In and Out Board.
    /// </summary>
    public class StaffInOutBoardFacade : DataTable
    {
        /// <summary>
        /// Table containing Staff.
        /// </summary>
        private DataTable _staffTable;

        /// <summary>
        /// Table containing Staff Locator.
        /// </summary>
        private DataTable _staffLocatorTable;

        /// <summary>
        /// Table containing Staff Locator Status.
        /// </summary>
        private DataTable _staffLocatorStatusTable;

        /// <summary>
        /// Initializes a new instance of the StaffInOutBoardFacade class.
        /// </summary>
        public StaffInOutBoardFacade()
        {
            SetupColumns();
        }

        /// <summary>
        /// Provides the string constants for this facade.
        /// </summary>
        public static class ColumnNames
        {
            /// <summary>
            /// The ID of the staff member.
            /// </summary>
            public const string ID = "ID";
            
            /// <summary>
            /// The sort order of the staff member.
            /// </summary>
            public const string Sort = "Sort";
            
            /// <summary>
            /// The availability status of the staff member.
            /// </summary>
            public const string Status = "Availability";
            
            /// <summary>
            /// The staff member's expected return time.
            /// </summary>
            public const string ReturningUtc = "Returning";
            
            /// <summary>
            /// The staff member's return comment.
            /// </summary>
            public const string Comment = "Comment";

            /// <summary>
            /// The last datestamp of the staff member.
            /// </summary>
            public const string LastUpdateUtc = "Last Update";
            
            /// <summary>
            /// The staff member's extension.
            /// </summary>
            public const string Extension = "Extension";
            
            /// <summary>
            /// The staff member's e-mail.
            /// </summary>
            public const string Email = "E-mail";
            
            /// <summary>
            /// The staff member's office.
            /// </summary>
            public const string Office = "Office";
            
            /// <summary>
            /// The staff member's department.
            /// </summary>
            public const string Department = "Department";
            
            /// <summary>
            /// The staff member's supervisor.
            /// </summary>
            public const string Supervisor = "Supervisor";
            
            /// <summary>
            /// An artificial key for the staff (currently their Practice ID).
            /// </summary>
            public const string StaffKey = "StaffKey";
            
            /// <summary>
            /// The staff member's office key.
            /// </summary>
            public const string OfficeKey = "OfficeKey";
        }

        /// <summary>
        /// Sets up the columns for the StaffInOutBoard's output.
        /// </summary>
        private void SetupColumns()
        {
            Columns.Add(ColumnNames.ID);
            Columns.Add(ColumnNames.Sort);
            Columns.Add(ColumnNames.Status);
            Columns.Add(ColumnNames.ReturningUtc, typeof(DateTime));
            Columns.Add(ColumnNames.Comment);
            Columns.Add(ColumnNames.LastUpdateUtc, typeof(DateTime));
            Columns.Add(ColumnNames.Extension);
            Columns.Add(ColumnNames.Email);
            Columns.Add(ColumnNames.Office);
            Columns.Add(ColumnNames.Department);
            Columns.Add(ColumnNames.Supervisor);

            // OfficeKey accepts null so that staff without an office can still be listed.
            Columns.Add(ColumnNames.OfficeKey, typeof(int)).AllowDBNull = true;

            // A Column to hold Practice's Unique ID.
            var staffKeyColumn = Columns.Add(ColumnNames.StaffKey, typeof(int));
            // StaffKey is the primary key, so a second row for the same staff member is rejected
            // when it is added.
            PrimaryKey = new[] { staffKeyColumn };
        }

        /// <summary>
        /// Loads the staff, staff locator and staff locator status tables.
        /// </summary>
        /// <param name="filterResults">The filter configuration, or null for no filter.</param>
        /// <param name="filterID">The ID of the filter to apply.</param>
        /// <returns>True if the tables were loaded, otherwise false.</returns>
        private bool LoadTables([CanBeNull] FilterConfigurationDataSet filterResults, int filterID)
        {
            Expression filter = null;
            var dataService = ServiceManager.CurrentDataService;
            if (filterResults != null)
            {
                var filterRow = filterResults.Filter.FindByFilterID(filterID);
                if (filterRow != null)
                {
                    // If filterID is not found, filter stays null and the board loads without any
                    // filter, the same as passing no configuration.
                    filter = dataService.FilterToExpression(filterRow);
                }
            }

            // This office-security restriction limits results to the staff the current user may
            // view, for self and for others. It is applied to both queries below so their row sets
            // agree.
            var restriction = PracticeSchema.TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(dataService, Privileges.CSP_Data_StaffLoc_View_ForSelf, Fields.StaffKey, Privileges.CSP_Data_StaffLoc_View_ForOthers_MOSS, Privileges.CSP_Data_StaffLoc_View_ForOthers_MOSO, Fields.OfficeKey);

            var workingSet = StaffEntity.Instance.GetEmpty();
            StaffLocatorEntity.Instance.FillSchema(workingSet, false);
            StaffLocatorEntity.Instance.AddRelations(workingSet);

            // The clone has the same schema but no rows, and the adapter fills the rows into it.
            var newDataSet = workingSet.Clone();

            var da = dataService.CreateDataAdapter(workingSet, "Staff");

            Expression query = Entities.Staff;

            if ((object)filter != null)
            {
                // The filter is narrowed to StaffKey before the join, so it only limits which
                // staff appear and adds no columns.
                query = query.Join(filter.DropAllBut(Fields.StaffKey), Fields.StaffKey);
            }

            da.FillFromQuery(newDataSet, query.Restrict(restriction));

            newDataSet.Merge(ServiceManager.CurrentDataService.Get("Staff_Locator_Status"));

            // If any of the three tables is missing, the method returns before assigning fields,
            // so the board keeps its previous contents.
            if (!newDataSet.Tables.Contains("Staff") || !newDataSet.Tables.Contains("Staff_Locator") ||
                !newDataSet.Tables.Contains("Staff_Locator_Status"))
            {
                Logger.Info("Could not load Staff tables.");
                return false;
            }

            // Set up internal tables.
            _staffTable = newDataSet.Tables["Staff"];
            _staffLocatorTable = newDataSet.Tables["Staff_Locator"];
            _staffLocatorStatusTable = newDataSet.Tables["Staff_Locator_Status"];

            // 150782: Adding some data for reporting.
            var supervisor = new FieldReference("Supervisor");
            var office = new FieldReference("Office");
            var department = new FieldReference("Department");
            var email = new FieldReference("E-mail");
            var extension = new FieldReference("Extension");

            // Each lookup is a left join, so a staff member with no supervisor, office,
            // department, email or work phone still appears. Coalesce turns the missing text into
            // an empty string.
            var reportTables = dataService.QueryTables(new[]
            {
                new TableQuery(
                    "Staff",
                    query
                        .Restrict(restriction)

                        // Adding some data for reporting.
                        .LeftJoin(
                            Entities.Staff
                            .DropAllBut(Fields.StaffKey, Fields.Description)
                            .CoalesceField(Fields.Description, string.Empty)
                            .Rename(Fields.Description, supervisor)
                            .Rename(Fields.StaffKey, Fields.SupervisorStaffKey),
                            Fields.SupervisorStaffKey)
                        .LeftJoin(
                            Entities.Office
                            .DropAllBut(Fields.OfficeKey, Fields.Description)
                            .CoalesceField(Fields.Description, string.Empty)
                            .Rename(Fields.Description, office),
                            Fields.OfficeKey)
                        .LeftJoin(
                           Entities.Department
                            .DropAllBut(Fields.DepartmentKey, Fields.Description)
                            .CoalesceField(Fields.Description, string.Empty)
                            .Rename(Fields.Description, department),
                            Fields.DepartmentKey)
                        .LeftJoin(
                            Entities.Contact
                            .DropAllBut(Fields.ContactKey, Fields.PrimaryContactEmailTypeKey)
                            .Rename(Fields.PrimaryContactEmailTypeKey, Fields.ContactEmailTypeKey),
                            Fields.ContactKey)
                        .LeftJoin(
                            Entities.ContactEmail
                            .DropAllBut(Fields.ContactKey, Fields.ContactEmailTypeKey, Fields.Email)
                            .CoalesceField(Fields.Email, string.Empty)
                            .Rename(Fields.Email, email),
                            Fields.ContactKey, Fields.ContactEmailTypeKey)
                        .LeftJoin(
                            Entities.ContactPhone
                            .Restrict(Fields.ContactPhoneTypeKey == ContactPhoneType.Work)
                            .DropAllBut(Fields.ContactKey, Fields.Extension)
                            .CoalesceField(Fields.Extension, string.Empty)
                            .Rename(Fields.Extension, extension),
                            Fields.ContactKey)
                        .DropAllBut(Fields.StaffKey, supervisor, office, department, email, extension))
            });

            // Merge matches rows on the Staff primary key, which adds the report columns to the
            // existing Staff rows. Populate reads these columns by name.
            newDataSet.Merge(reportTables);

            return true;
        }

        /// <summary>
        /// Populate the staff in/out board table with items.
        /// </summary>
        private void Populate()
        {
            Rows.Clear();

            foreach (DataRow staffRow in _staffTable.Rows)
            {
                // Only staff with no leaving date are shown.
                if (staffRow.IsNull("date_left"))
                {
                    DataRow newRow = NewRow();
                    newRow[ColumnNames.StaffKey] = staffRow["staff_KEY"];
                    newRow[ColumnNames.ID] = staffRow["staff_id"];
                    newRow[ColumnNames.Sort] = staffRow["description"];

                    // Only the first locator row found for a staff member is used.
                    var staffLocatorRow = _staffLocatorTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PracticeSchema.StaffLocatorEntity.StaffKey, staffRow["staff_KEY"])); // hard coded link between table name and structured object
                    if (staffLocatorRow.Length > 0)
                    {
                        newRow[ColumnNames.ReturningUtc] = staffLocatorRow[0][PracticeSchema.StaffLocatorEntity.ReturningUtc];
                        newRow[ColumnNames.Comment] = staffLocatorRow[0][PracticeSchema.StaffLocatorEntity.Comments];
                        newRow[ColumnNames.LastUpdateUtc] = staffLocatorRow[0][PracticeSchema.StaffLocatorEntity.UpdateDateUtc];

                        // A locator without a status key, or with a key missing from the status
                        // table, leaves Availability null.
                        if (!staffLocatorRow[0].IsNull(PracticeSchema.StaffLocatorEntity.StaffLocatorStatusKey))
                        {
                            var staffLocStatusRow = _staffLocatorStatusTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PracticeSchema.StaffLocatorStatusEntity.StaffLocatorStatusKey, staffLocatorRow[0][PracticeSchema.StaffLocatorEntity.StaffLocatorStatusKey]));
                            if (staffLocStatusRow.Length > 0)
                            {
                                newRow[ColumnNames.Status] = staffLocStatusRow[0][PracticeSchema.StaffLocatorStatusEntity.Description];
                            }
                        }
                    }

                    newRow[ColumnNames.OfficeKey] = staffRow["office_KEY"];
                    newRow[ColumnNames.Office] = staffRow[ColumnNames.Office];
                    newRow[ColumnNames.Supervisor] = staffRow[ColumnNames.Supervisor];
                    newRow[ColumnNames.Department] = staffRow[ColumnNames.Department];
                    newRow[ColumnNames.Email] = staffRow[ColumnNames.Email];
                    newRow[ColumnNames.Extension] = staffRow[ColumnNames.Extension];

                    Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// Reloads the data and repopulates the staff in/out board table.
        /// </summary>
        /// <param name="filterResults">The filter configuration, or null for no filter.</param>
        /// <param name="filterId">The ID of the filter to apply.</param>
        public void RefreshData([CanBeNull] FilterConfigurationDataSet filterResults, int filterId)
        {
            if (!LoadTables(filterResults, filterId))
            {
                // If loading fails, the existing rows are not cleared.
                return;
            }
            this.Populate();
        }
    }
}
