/*
 * Loads report categories, report definitions and the current staff member's saved report options
 * into one DataSet, and keeps copying, saving and deleting of definitions in step with it. Load
 * methods query the data service, apply license and security filters and merge the results into
 * the shared set, which the lookup methods then search locally. Copies are built recursively, so
 * each loaded sub-report is duplicated under the new parent and its guid is rewritten in the
 * layout text. Saving goes through UpdateReportDefinitions, which pushes changes and, for a newly
 * added custom report, sets up its security group and availability.
 */
using System;
using System.Data;
using System.ComponentModel;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using ServiceManager=TelveTro.PracticeSchema.ServiceManager;

namespace TelveTro.Practice.Reports
{
    public class ReportGUIPresenter : System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Shared set that every load merges into and every local lookup searches; the three table
        /// fields below are taken from it once.
        /// </summary>
        private readonly DataSet _dataSet;
        private readonly DataTable _reportCategoryTable;
        private readonly DataTable _reportDefinitionTable;
        private readonly DataTable _staffReportDefinitionTable;
        private readonly ReportLicense _reportLicense;
        private readonly IDataService _dataService = ServiceManager.CurrentDataService;

        /// <summary>
        /// The schema is built before any data arrives, so the table lookups by name succeed while
        /// the tables are still empty.
        /// </summary>
        public ReportGUIPresenter()
        {
            _dataSet = CreateReportDataSet();
            _reportCategoryTable = _dataSet.Tables["Report_Category"];
            _reportDefinitionTable = _dataSet.Tables["Report_Definition"];
            _staffReportDefinitionTable = _dataSet.Tables["Staff_Report_Definition"];
            _reportLicense = new ReportLicense(_dataService);
        }

        public DataSet ReportDataSet
        {
            get
            {
                return _dataSet;
            }
        }

        public DataTable ReportDefinitionTable
        {
            get
            {
                return _reportDefinitionTable;
            }
        }

        internal DataTable ReportCategoryTable
        {
            get
            {
                return _reportCategoryTable;
            }
        }

        internal DataTable StaffReportDefinitionTable
        {
            get
            {
                return _staffReportDefinitionTable;
            }
        }

        /// <summary>
        /// Loads only invoice, statement, custom report or custom mailing layouts, and only when
        /// the current staff has the matching privilege; any other type or a missing privilege
        /// leaves the set untouched. Neither staff options nor the custom counterpart type are
        /// loaded here.
        /// </summary>
        public void LoadCustomFormatLayouts(ReportType reportType)
        {
            if ((reportType == ReportType.Invoice && ReportSecurity.Instance.GotInvoicePrivileges) ||
                (reportType == ReportType.Statement && ReportSecurity.Instance.GotStatementPrivileges) ||
                (reportType == ReportType.CustomReport && ReportSecurity.Instance.GotCustomReportPrivileges) ||
                (reportType == ReportType.CustomMailing && ReportSecurity.Instance.GotCustomMailingPrivileges))
            {
                LoadLayouts(reportType, false, false);
            }
        }

        /// <summary>
        /// Does nothing unless the type is a standard-layout type; otherwise loads its layouts with
        /// the current staff's saved options, and with the custom counterpart when
        /// includeCustomType is true.
        /// </summary>
        public void LoadStandardLayoutsAndOptions(ReportType reportType, bool includeCustomType)
        {
            if (ReportDefinition.IsStandardLayout(reportType))
            {
                LoadLayouts(reportType, includeCustomType, true);
            }
        }

        /// <summary>
        /// Fetches the definition with this key plus its direct sub-reports, which are the rows
        /// whose parent key equals it; grandchildren are not fetched.
        /// </summary>
        public void  LoadLayout(int reportDefinitionKey)
        {
            try
            {
                Expression query = Entities.ReportDefinition.DropAllBut(
                    Fields.ReportDefinitionKey, Fields.Description, Fields.CustomReportLayout, Fields.LongDescription, 
                    Fields.ReportCategoryKey, Fields.ReportTypeKey, Fields.ParentReportDefinitionKey, 
                    Fields.ReportDefinitionGuid, Fields.LicenseReportDefinitionGuid, Fields.DefaultReportLayout).Restrict(
                    Fields.ReportDefinitionKey == reportDefinitionKey | 
                    Fields.ParentReportDefinitionKey == reportDefinitionKey);
                _dataSet.Merge(_dataService.QueryTable("Report_Definition", query));
            }
            catch (ConstraintException e)
            {
                DebugConstraintException(e, _dataSet);
                throw;
            }  
        }

        /// <summary>
        /// Returns top-level definitions (no parent) licensed under reportGuid, reduced to the key
        /// and translated description columns, after security removes rows the current staff may
        /// not use.
        /// </summary>
        public static DataTable GetReportsPerSecurity(Guid reportGuid, 
                                                      [NotNull] ICommonDataService dataService)
        {
            if (dataService == null) 
            {
                throw new ArgumentNullException("dataService");
            }
            
            DataTable table = dataService.QueryTable("Report_Definition", 
                Entities.ReportDefinition.
                    Restrict(Expression.IsNull(Fields.ParentReportDefinitionKey)).
                    Restrict(Fields.LicenseReportDefinitionGuid == reportGuid).
                    DropAllBut(ReportDefinition.GetTranslatedDescriptionFields(Fields.ReportDefinitionKey)));

            ReportSecurity.Instance.RemoveUnavailableReportsForCurrentStaff(table);

            return table;
        }

        public static DataRow GetReportDefinitionRowByGuid(Guid reportGuid, 
                                                           [NotNull] ICommonDataService dataService)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }
           
            return dataService.QueryRow(Entities.ReportDefinition.Restrict(Fields.ReportDefinitionGuid == reportGuid));
        }

        /// <summary>
        /// Searches only rows already loaded; returns null when no row or more than one row has the
        /// guid.
        /// </summary>
        public DataRow GetReportDefinitionRowByGuid(Guid reportGuid)
        {
            const string guid = "report_definition_guid";
            DataRow[] rows = _reportDefinitionTable.Select(PracticeFormula.FormatSelectEquals(guid, reportGuid));
            return rows.Length == 1 ? rows[0] : null;
        }
        
        /// <summary>
        /// The (int) cast unboxes reportKey, so it must hold a boxed int; any other boxed type
        /// throws InvalidCastException.
        /// </summary>
        public static DataRow GetReportDefinitionRowByKey(object reportKey, [NotNull] ICommonDataService dataService)
        {
            if (dataService == null) 
            {
                throw new ArgumentNullException("dataService");
            }

            return dataService.QueryRow(Entities.ReportDefinition.Restrict(Fields.ReportDefinitionKey == (int) reportKey));
        }

        /// <summary>
        /// Looks the key up through the loaded table's primary key and returns null when no row has
        /// it.
        /// </summary>
        public DataRow GetReportDefinitionRowByKey(object reportKey)
        {
            return _reportDefinitionTable.Rows.Find(reportKey);
        }

        /// <summary>
        /// Returns direct children only; callers that need the whole tree recurse on each child's
        /// key.
        /// </summary>
        public static DataRow[] GetSubReportRows(object parentReportKey, DataTable reportDefinitionTable)
        {
            return reportDefinitionTable.Select(PracticeFormula.FormatSelectEquals("parent__report_definition_KEY", parentReportKey));
        }

        public DataRow[] GetSubReportRows(object parentReportKey)
        {
            return GetSubReportRows(parentReportKey, _reportDefinitionTable);
        }

        public static bool IsStandardLayout(DataRow formatRow)
        {
            return ReportDefinition.IsStandardLayout((ReportType)formatRow["report_type_KEY"]);
        }

        /// <summary>
        /// True when this standard-layout row's custom layout differs from its default, or when a
        /// sub-report at any depth does. A non-standard row returns false without its children
        /// being checked, so a custom sub-report never counts as modified.
        /// </summary>
        public bool IsStandardLayoutModified(DataRow formatRow)
        {
            if (IsStandardLayout(formatRow))
            {
                if ((string)formatRow["custom_report_layout"] != (string)formatRow["default_report_layout"])
                {
                    return true;
                }

                DataRow[] subReports = GetSubReportRows(formatRow["report_definition_KEY"]);
                foreach (DataRow subReport in subReports)
                {
                    if (IsStandardLayoutModified(subReport))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Prefers the staff member's stored default options for this definition; when none are
        /// stored, or they deserialize to null, falls back to defaults built from the given layout.
        /// </summary>
        public UserReportOptions GetDefaultUserReportOptions(object reportDefinitionKey, CustomReportLayout customLayout)
        {
            UserReportOptions userReportOptions = null;

            DataRow staffReport = GetStaffReportOptions(reportDefinitionKey);
            if (staffReport != null)
            {
                userReportOptions = GetDeserializedUserReportOptions(reportDefinitionKey, (string)staffReport[StaffReportDefinitionEntity.DefaultOptions]);
            }

            if (userReportOptions == null)
            {
                userReportOptions = ReportOptionsControl.BuildDefaultOptions(customLayout);
            }
            
            return userReportOptions;
        }

        /// <summary>
        /// Copies the standard layout and its sub-reports straight into the shared set without
        /// saving. Passing primaryTable skips the unique-description search, so the copy keeps the
        /// source's translated description.
        /// </summary>
        public DataRow AddCustomLayout(Guid standardLayoutGuid, [NotNull] string primaryTable)
        {
            if (primaryTable == null)
            {
                throw new ArgumentNullException("primaryTable");
            }
            
            Guid reportGuid = CopyReport(standardLayoutGuid, DBNull.Value, _dataSet, false, primaryTable);
            return GetReportDefinitionRowByGuid(reportGuid);
        }

        /// <summary>
        /// Builds the copy in a separate set so a failed save leaves the shared set untouched. On
        /// success the saved rows are merged back and the new top row is returned from the shared
        /// set; on failure the pending rows are rejected and the first row error, or the generic
        /// message, is thrown as InvalidOperationException.
        /// </summary>
        public DataRow CopyReportAndSave(Guid reportGuid, Guid? securityReportGuid = null, bool importingFormat = false)
        {
            using (DataSet dataSetForSaving = CreateDataSetForSaving())
            {
                Guid newReportGuid = CopyReport(reportGuid, DBNull.Value, dataSetForSaving, importingFormat, null);
                
                // CopyReport has just added exactly one row with this fresh guid, so the first
                // match is the new top-level copy.
                DataRow newFormatRow =
                    dataSetForSaving.Tables["Report_Definition"].Select(
                        PracticeFormula.FormatSelectEquals("report_definition_guid",
                                                            newReportGuid))[0];
                
                // Without an explicit security guid, the new report's security group is based on
                // the report it was copied from.
                Guid securityGuid = securityReportGuid == null ? reportGuid : securityReportGuid.Value;

                bool updateReportDefinitions = UpdateReportDefinitions(dataSetForSaving, newFormatRow, securityGuid);
                
                if (updateReportDefinitions)
                {
                    _dataSet.Merge(dataSetForSaving);
                    return GetReportDefinitionRowByGuid(newReportGuid);
                }

                string error = GetErrorMessage(dataSetForSaving, ReportStrings.Error_AttemptingReportDefinitionCopy);
                dataSetForSaving.RejectChanges();
                
                throw new InvalidOperationException(error);
            }
        }

        /// <summary>
        /// An empty first-error string means no row carried an error, so the caller's message is
        /// used.
        /// </summary>
        public static string GetErrorMessage(DataSet dataSet, string defaultMessage)
        {
            string error = DataSetTools.GetFirstError(dataSet);
            return error.Length > 0 ? error : defaultMessage;
        }

        /// <summary>
        /// Marks every sub-report deleted, deepest first, then the report itself, and saves the
        /// whole shared set in one update. On success a custom report leaves the available list and
        /// changes are accepted; on failure RejectChanges restores the rows. Returns false when the
        /// key is not loaded or the save fails.
        /// </summary>
        public bool DeleteReportDefinition(int reportKey)
        {   
            DeleteSubReports(reportKey);

            DataRow reportRow = GetReportDefinitionRowByKey(reportKey);
            if (reportRow != null)
            {
                ReportType reportType = (ReportType)reportRow["report_type_KEY"];
                reportRow.Delete();
                
                if (UpdateReportDefinitions())
                {
                    if (reportType == ReportType.CustomReport)
                    {
                        ReportSecurity.Instance.RemoveCustomReportFromAvailableList(reportKey);
                    }
                
                    _dataSet.AcceptChanges();
                    return true;
                }
                
                _dataSet.RejectChanges();
            }

            return false;
        }

        /// <summary>
        /// Removes a report and its sub-reports from the shared set only, without saving: Delete
        /// followed by AcceptChanges detaches each row instead of leaving a pending deletion.
        /// Children go first so no child outlives its parent.
        /// </summary>
        public void RemoveDeletedReport(object reportKey)
        {
            DataRow[] subReportRows = GetSubReportRows(reportKey);
            for (int i = subReportRows.Length - 1; i >= 0; i--)
            {
                RemoveDeletedReport(subReportRows[i]["report_definition_KEY"]);
            }

            DataRow reportRow = GetReportDefinitionRowByKey(reportKey);
            if (reportRow != null)
            {
                reportRow.Delete();
                reportRow.AcceptChanges();
            }
        }

        /// <summary>
        /// Pushes every pending change in dataSet through the data service and returns false if any
        /// row ends up with an error. The Added state is read before the save so the new row can
        /// still be recognised afterwards. Only a newly added custom report gets a security group
        /// based on fromGuid and joins the available list; a null formatRow skips these steps.
        /// </summary>
        public bool UpdateReportDefinitions(DataSet dataSet, DataRow formatRow, Guid fromGuid)
        {
            bool reportAdded = formatRow != null && formatRow.RowState == DataRowState.Added;
            
            _dataService.Update2(dataSet);
            if (dataSet.HasErrors)
            {
                return false;
            }

            if (reportAdded)
            {
                var reportType = (ReportType)formatRow["report_type_KEY"];
                if (reportType == ReportType.CustomReport)
                {
                    var fromReportDefinitionGuid = (Guid)formatRow["report_definition_guid"];
                    SecurityGroupSetupFacade.CreateReportDefinitionSecurityGroup(fromGuid, fromReportDefinitionGuid);
                    var reportKey = (int)formatRow["report_definition_KEY"];
                    ReportSecurity.Instance.AddCustomReportToAvailableList(reportKey);
                }
            }

            return true;
        }

        /// <summary>
        /// Categories are loaded first if the shared set has none, then copied into a fresh
        /// schema-only set, so the saving set holds every category alongside the new definition
        /// rows.
        /// </summary>
        public DataSet CreateDataSetForSaving()
        {
            if (_reportCategoryTable.Rows.Count == 0)
            {
                LoadReportCategories();
            }

            DataSet dataSetForSaving = CreateReportDataSet();
            dataSetForSaving.Merge(_reportCategoryTable);
            
            return dataSetForSaving;
        }

        /// <summary>
        /// Holds a copy of the loaded definitions plus the report request schema, so building a
        /// request works on its own tables rather than the shared ones.
        /// </summary>
        public DataSet CreateDataSetForRequest()
        {
            DataSet dataset = InvariantCulture.NewDataSet();
            dataset.Merge(_reportDefinitionTable);
            ReportRequestEntity.Instance.FillSchema(dataset);
            return dataset;
        }

        #region Internal Members

        internal UserReportOptions UserReportOptionsDeserialized(object reportDefinitionKey, string options)
        {
            UserReportOptions reportOptions = GetDeserializedUserReportOptions(reportDefinitionKey, options);
            return reportOptions ?? GetDefaultUserReportOptions(reportDefinitionKey);
        }

        /// <summary>
        /// When reportOptions is null the defaults are built and written back through ref, so the
        /// caller holds the same options that were serialized.
        /// </summary>
        internal string UserReportOptionsSerialized(object reportDefinitionKey, ref UserReportOptions reportOptions)
        {
            reportOptions = reportOptions ?? GetDefaultUserReportOptions(reportDefinitionKey);
            return UserReportOptions.Serialize(reportOptions);
        }

        /// <summary>
        /// Matches the current staff key and the definition key among loaded staff rows; zero or
        /// several matches both give null.
        /// </summary>
        internal DataRow GetStaffReportOptions(object reportDefinitionKey)
        {
            var rows = _staffReportDefinitionTable.Select(PracticeFormula.FormatSelectEquals(
                StaffReportDefinitionEntity.StaffKey, ServiceManager.CurrentAuthorization.StaffKey,
                StaffReportDefinitionEntity.ReportDefinitionKey, reportDefinitionKey));

            return rows.Length == 1 ? rows[0] : null;
        }

        /// <summary>
        /// Throws ArgumentException when the key has no loaded row, so default options can only be
        /// built for loaded reports.
        /// </summary>
        internal CustomReportLayout GetCustomReportLayout(object reportDefinitionKey)
        {
            DataRow row = GetReportDefinitionRowByKey(reportDefinitionKey);
            if (row == null)
            {
                throw new ArgumentException(CurrentCulture.Format(ReportStrings.ErrorFormat_CannotFindReportDefinition, reportDefinitionKey));
            }
            
            return CustomReportLayout.GetUpdatedLayoutAndSaveInRow(row, _dataService);
        }

        /// <summary>
        /// A null row means the added-custom-report security steps never run; only the save and the
        /// error check apply.
        /// </summary>
        internal bool UpdateReportDefinitions()
        {
            return UpdateReportDefinitions(_dataSet, null, Guid.Empty);
        }

        /// <summary>
        /// Security filtering applies only to Standard loads; rows of every other type are merged
        /// exactly as queried.
        /// </summary>
        internal static void MergeTableAfterApplyingSecurity(DataSet dataSet, DataTable reportTable,
                                                             ReportType reportType)
        {
            if (reportType == ReportType.Standard)
            {
                ReportSecurity.Instance.RemoveUnavailableReportsForCurrentStaff(reportTable);
            }

            dataSet.Merge(reportTable);
        }

        internal static void DebugConstraintException(ConstraintException ce, DataSet dataSet)
        {
        }

        internal static ReportGUIPresenter LoadLabelsAndLettersAndOptions()
        {
            var reportGUIPresenter = new ReportGUIPresenter();
            reportGUIPresenter.LoadStandardLayoutsAndOptions(ReportType.LabelsAndLetters, true);
            return reportGUIPresenter;
        }


        #endregion Internal Members

        #region Private Members
        
        private void LoadReportCategories()
        {
            Expression query = Entities.ReportCategory.DropAllBut(Fields.ReportCategoryKey, Fields.Description, Fields.SortOrder);
            _dataSet.Merge(_dataService.QueryTable("Report_Category", query));
        }

        /// <summary>
        /// Builds one definition query, narrows it by license, then by type: for Standard every
        /// type is kept unless includeCustomType is false, which drops custom reports; for any
        /// other type only that type and, with includeCustomType, its custom counterpart remain.
        /// Invoice and statement loads skip categories.
        /// </summary>
        private void LoadLayouts(ReportType reportType, bool includeCustomType, bool includeStaffOptions)
        {
            try
            {
                if (!ReportDefinition.IsInvoiceOrStatement(reportType))
                {
                    LoadReportCategories();
                }

                Expression query = Entities.ReportDefinition.DropAllBut(
                    Fields.ReportDefinitionKey, Fields.Description, Fields.CustomReportLayout, Fields.LongDescription,
                    Fields.ReportCategoryKey, Fields.ReportTypeKey, Fields.ParentReportDefinitionKey,
                    Fields.ReportDefinitionGuid, Fields.LicenseReportDefinitionGuid, Fields.DefaultReportLayout);

                _reportLicense.FilterLicensedReportDefinitions(ref query, reportType);
                
                if (reportType == ReportType.Standard)
                {
                    query = includeCustomType ? query : query.Restrict(Fields.ReportTypeKey != (int) ReportType.CustomReport);
                }
                else
                {
                    // Without includeCustomType both In values are reportType, so the list holds
                    // that single type.
                    query = query.Restrict(Fields.ReportTypeKey.In((int) reportType,
                        (int) (includeCustomType ? ReportDefinition.GetCustomType(reportType) : reportType)));
                }
                
                DataTable reportTable = _dataService.QueryTable("Report_Definition", query);
                
                MergeTableAfterApplyingSecurity(_dataSet, reportTable, reportType);
                if (includeStaffOptions)
                {
                    // Reuses the fully filtered definition query as a key subquery, so only the
                    // current staff's options for exactly the loaded definitions are fetched.
                    Expression staffReportQuery = Entities.StaffReportDefinition.DropAllBut(
                        Fields.StaffReportDefinitionKey, Fields.StaffKey, Fields.ReportDefinitionKey,
                        Fields.DefaultOptions)
                        .Restrict(Fields.ReportDefinitionKey.In(query
                                                                    .DropAllBut(Fields.ReportDefinitionKey)))
                        .Restrict(Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey);

                    DataTable staffReportTable = _dataService.QueryTable("Staff_Report_Definition", staffReportQuery);
                    MergeTableAfterApplyingSecurity(_dataSet, staffReportTable, reportType);
                }
            }
            catch (ConstraintException e)
            {
                DebugConstraintException(e, _dataSet);
                throw;
            }  
        }

        /// <summary>
        /// Walks the child list backwards and recurses before deleting, so each report's
        /// descendants are marked deleted before it is.
        /// </summary>
        private void DeleteSubReports(object parentReportKey)
        {
            DataRow[] subReportRows = GetSubReportRows(parentReportKey);
            for (int i = subReportRows.Length - 1; i >= 0; i--)
            {
                DeleteSubReports(subReportRows[i]["report_definition_KEY"]);
                subReportRows[i].Delete();
            }
        }

        /// <summary>
        /// Copies a loaded definition into copyDataSet as its custom type under parentReportKey,
        /// then copies each sub-report the same way with the new row as parent, and returns the new
        /// row's fresh guid. The source and its sub-reports are read from the shared set, so they
        /// must already be loaded.
        /// </summary>
        private Guid CopyReport(Guid reportGuid, object parentReportKey, DataSet copyDataSet, bool importingFormat, 
                                [CanBeNull] string primaryTableForAddCustomLayout)
        {
            DataRow reportRow = GetReportDefinitionRowByGuid(reportGuid);
            if (reportRow == null)
            {
                throw new ArgumentException(CurrentCulture.Format(ReportStrings.ErrorFormat_CannotCopyReportDefinition, reportGuid));
            }

            var reportType = (ReportType)reportRow["report_type_KEY"];
            ReportType customType = ReportDefinition.GetCustomType(reportType);
            string description = ReportUtility.GetTranslatedDescriptionForCopy(reportRow);

            if (parentReportKey == DBNull.Value && primaryTableForAddCustomLayout == null)
            {
                // If adding a new report, find the next available description. 
                // Search should match description and report type for verification that the new description doesn't already exist. 
                Expression query = Entities.ReportDefinition.Restrict(
                    Fields.ReportTypeKey.In(reportType, customType));

                // Example, not importing: the first pass gives count 2 and tries "Aged Debts (2)",
                // then " (3)" and so on while the name exists; when importing, the first try is
                // the plain description.
                int countType = importingFormat ? 0 : 1;
                int maxDescriptionLength = ReportDefinition.DescriptionColumnDescriptor.MaxLength;
                string originalDescription = description;
                do
                {
                    int currentCount = ++countType;
                    string postFix = (currentCount == 1)
                                         ? string.Empty
                                         : InvariantCulture.Format(" ({0})", currentCount);

                    // The base text is cut so base plus suffix fits the column: with a maximum of
                    // 50 and a 49-character base, " (2)" is 4 characters and the base is cut to
                    // 46. The cut base is kept for later passes.
                    int truncatedDescriptionLength = maxDescriptionLength - postFix.Length;
                    if (originalDescription.Length > truncatedDescriptionLength)
                    {
                        originalDescription = originalDescription.Substring(0, truncatedDescriptionLength);
                    }

                    description = originalDescription + postFix;
                } while (_dataService.QueryTable(query.Restrict(Fields.Description == description)).Rows.Count > 0);
            }
            
            DataTable reportTable = copyDataSet.Tables["Report_Definition"];
            DataRow newRow = reportTable.NewRow();
            newRow["description"] = description;
            newRow["long_description"] = reportRow["long_description"];
            newRow["report_category_KEY"] = reportRow["report_category_KEY"];
            newRow["report_type_KEY"] = customType;
            newRow["parent__report_definition_KEY"] = parentReportKey;
            newRow["report_definition_guid"] = Guid.NewGuid();
            newRow["license__report_definition_guid"] = reportRow["license__report_definition_guid"];
            newRow["default_report_layout"] = reportRow["default_report_layout"];
            // The row is added before the sub-reports are copied so each copy can take its key as
            // its parent key.
            reportTable.Rows.Add(newRow);

            string customLayout = 
                CustomReportLayout.GetUpdatedLayoutForReportCopy(reportRow, _dataService, customType, primaryTableForAddCustomLayout);
            var subReports = GetSubReportRows(reportRow["report_definition_KEY"]);
            foreach (DataRow subReport in subReports)
            {
                var guidOfCopiedSubReport = (Guid)subReport["report_definition_guid"];
                var guidOfNewSubReport = CopyReport(guidOfCopiedSubReport, newRow["report_definition_KEY"], copyDataSet, importingFormat, primaryTableForAddCustomLayout);
                // The layout names sub-reports by upper-case guid text, so each old guid is
                // swapped for its copy's guid.
                customLayout = customLayout.Replace(guidOfCopiedSubReport.ToString().ToUpperInvariant(), 
                                                    guidOfNewSubReport.ToString().ToUpperInvariant());
            }

            newRow["custom_report_layout"] = customLayout;

            return (Guid) newRow["report_definition_guid"];
        }

        private UserReportOptions GetDefaultUserReportOptions(object reportDefinitionKey)
        {
            CustomReportLayout customReportLayout = GetCustomReportLayout(reportDefinitionKey);
            return GetDefaultUserReportOptions(reportDefinitionKey, customReportLayout);
        }

        /// <summary>
        /// The definition row is null when the key is not loaded, and is passed to Deserialize as
        /// is.
        /// </summary>
        private UserReportOptions GetDeserializedUserReportOptions(object reportDefinitionKey, string options)
        {
            DataRow row = GetReportDefinitionRowByKey(reportDefinitionKey);
            return UserReportOptions.Deserialize(options, _dataService, row);
        }

        /// <summary>
        /// Gives an empty set with the category, definition and staff-option schemas and the
        /// staff-option relations; used for the shared set and for each saving set.
        /// </summary>
        private static DataSet CreateReportDataSet()
        {
            DataSet reportDataSet = InvariantCulture.NewDataSet();
            ReportCategoryEntity.Instance.FillSchema(reportDataSet);
            ReportDefinitionEntity.Instance.FillSchema(reportDataSet);
            StaffReportDefinitionEntity.Instance.FillSchema(reportDataSet);
            StaffReportDefinitionEntity.Instance.AddRelations(reportDataSet);
            return reportDataSet;
        }

        #region ISupportInitialize Members

        /// <summary>
        /// Forwards to the shared set so callers can batch its setup between BeginInit and EndInit.
        /// </summary>
        public void BeginInit()
        {
            _dataSet.BeginInit();
        }

        public void EndInit()
        {
            _dataSet.EndInit();
        }

        #endregion

        #endregion Private Members
    }
}
