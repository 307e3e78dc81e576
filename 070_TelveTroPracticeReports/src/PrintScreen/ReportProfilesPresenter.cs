using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.PrintScreen
{
    /// <summary>Provides access to report profile data methods.</summary>
    internal class ReportProfilesPresenter
    {
        private readonly ReportType _reportType;

        private readonly DataSet _dataSet = InvariantCulture.NewDataSet();

        private readonly IDataService _dataService = ServiceManager.CurrentDataService;

        private readonly DataTable _reportProfileTable;

        private readonly DataTable _reportProfileReportDefinitionTable;

        private readonly ReportLicense _reportLicense;

        internal ReportProfilesPresenter(ReportType reportType)
        {
            this._reportType = reportType;

            ReportProfileEntity.Instance.FillSchema(this._dataSet);
            ReportProfileReportDefinitionEntity.Instance.FillSchema(this._dataSet);
            ReportProfileReportDefinitionEntity.Instance.AddRelations(this._dataSet);

            this._reportProfileTable = this._dataSet.Tables["Report_Profile"];
            this._reportProfileReportDefinitionTable = this._dataSet.Tables["Report_Profile_Report_Definition"];

            this._reportLicense = new ReportLicense(this._dataService);
        }

        internal DataSet ProfileDataSet => this._dataSet;

        internal DataRowCollection ReportProfileTableRows => this._reportProfileTable.Rows;

        internal void ReloadAvailableProfiles()
        {
            try
            {
                // Child rows are cleared before their parent profiles so the relation added in the
                // constructor does not reject removing a parent that still has children.
                this._reportProfileReportDefinitionTable.Clear();
                this._reportProfileTable.Clear();
            }
            catch (ConstraintException exception)
            {
                ReportGUIPresenter.DebugConstraintException(exception, this._dataSet);

                throw;
            }

            // A key of zero applies no key filter, so every profile for this report type that is
            // shared or owned by the current staff member is reloaded.
            this.LoadProfiles(0);
        }

        internal void LoadProfileByKey(int reportProfileKey) => this.LoadProfiles(reportProfileKey);

        /// <summary>
        /// A profile with no selection rows currently in the table counts as empty, including one
        /// that has not been loaded.
        /// </summary>
        internal bool IsProfileEmpty(int reportProfileKey) => this.GetReportSelections(reportProfileKey).Length == 0;

        /// <summary>
        /// Rows are sorted by ordinal position, and ties fall back to the row key so the order
        /// stays stable.
        /// </summary>
        internal DataView GetSortedProfileReportsDataView(object reportProfileKey) => DataSetTools.GetDataView(this._reportProfileReportDefinitionTable,
                                                                                         PracticeFormula.FormatSelectEquals((String)ReportProfileReportDefinitionEntity.ReportProfileKey, reportProfileKey),
                                                                                         StringFormatter.Format("{0}, {1}",
                                                                                                                (String)ReportProfileReportDefinitionEntity.OrdinalPosition,
                                                                                                                (String)ReportProfileReportDefinitionEntity.ReportProfileReportDefinitionKey));

        internal void SaveMostRecentlyPrintedReports(DataTable reportRequests,
                                                     Int32     currentStaffKey)
        {
            // Noting that a given staff member can have only one profile with this
            // description, find or create the corresponding row and capture its key:
            DataRow[] reportProfileRows = this._reportProfileTable.Select(PracticeFormula.FormatSelectEquals((String)ReportProfileEntity.Description, "Most Recently Printed"));

            DataRow reportProfileRow;

            // Only the first match is used. The lookup searches only the loaded profiles, which
            // are limited to this report type and to shared or current-staff profiles.
            if (reportProfileRows.Length > 0)
                reportProfileRow = reportProfileRows[0];
            else
            {
                reportProfileRow = this._reportProfileTable.NewRow();

                reportProfileRow[(String)ReportProfileEntity.Description]   = "Most Recently Printed";
                reportProfileRow[(String)ReportProfileEntity.StaffKey]      = currentStaffKey;
                reportProfileRow[(String)ReportProfileEntity.ReportTypeKey] = this._reportType;

                this._reportProfileTable.Rows.Add(reportProfileRow);
            }

            // A newly added row has not been saved yet, so this key is whatever the table gives a
            // new row before the update assigns the stored key.
            Int32 mostRecentlyPrintedKey = (Int32)reportProfileRow[(String)ReportProfileEntity.ReportProfileKey];

            // The selections carry no profile row keys, so UpdateProfile inserts every report as a
            // new row and deletes all of the profile's previous rows.
            IEnumerable<ReportSelection> reportSelections
                = reportRequests.Rows
                                .Cast<DataRow>()
                                .Select(reportRequest
                                            => new ReportSelection((Int32)reportRequest["report_definition_KEY"],
                                                                   (String)reportRequest["user_options"]));

            // Associate the matching rows with the corresponding profile key:
            this.UpdateProfile(mostRecentlyPrintedKey, reportSelections);
        }

        internal Boolean DeleteProfile(Int32 reportProfileKey)
        {
            String profileKeyExpression = PracticeFormula.FormatSelectEquals((String)ReportProfileEntity.ReportProfileKey, reportProfileKey);

            DataRow[] reportProfileRows = this._reportProfileTable.Select(profileKeyExpression);

            if (reportProfileRows.Length > 0)
            {
                // Get the child rows referring to the selected report profile row, and delete each one:
                DataRow[] reportProfileReportDefinitionRows = this.GetReportSelections(reportProfileKey);

                // The loop walks backwards so that deleting one row does not disturb the position
                // of rows not yet visited.
                for (Int32 index = reportProfileReportDefinitionRows.Length - 1; index >= 0; index--)
                    reportProfileReportDefinitionRows[index].Delete();

                foreach (DataRow reportProfileRow in reportProfileRows)
                    reportProfileRow.Delete();

                // Children are deleted before the profile rows so that a single update sends both
                // deletions without leaving orphaned selection rows.
                this.Update();

                return !this._reportProfileTable.HasErrors;
            }

            return false;
        }

        /// <summary>Reconciles the profile reports with previous profile reports as shown here:
        /// 
        /// <table>
        ///     <thead>
        ///         <tr>
        ///            <th>Report Definition</th>
        ///            <th>Previous</th>
        ///            <th>Action</th>
        ///         </tr>
        ///     </thead>
        ///     <tbody>
        ///         <tr><td>1</td><td>2</td><td>No updates, but mark previous for reordering</td></tr>
        ///         <tr><td>2</td><td>*</td><td>No updates, but mark previous for reordering</td></tr>
        ///         <tr><td>3</td><td>3</td><td>Update options & mark for reordering</td></tr>
        ///         <tr><td>3</td><td>*</td><td>Update options & mark for reordering</td></tr>
        ///         <tr><td>4</td><td>-</td><td>Insert no options & mark for reordering</td></tr>
        ///     </tbody>
        /// </table>
        /// 
        /// A report definition may have no options at all, so rather than relying on looking at the options
        /// value as an indicator of whether changes were made, we just mark all profile previous rows for
        /// reordering and update those with matching keys. Rows remaining after the update are not included
        /// in the current list, so we can simply delete them. Finally, we add a row for any report 
        /// definitions for which no previous row is found.
        /// 
        /// DataRow[] previous = all of the profile's current rows,
        /// loop through the report profile's current report selections, checking off those which match up with a previous row.
        /// For each report profile selection that is NOT checked off, create a new ReportProfileReportDefinition row.
        /// For each previous row not checked off, delete it.
        /// </summary>
        /// <param name="reportProfileKey">Key to the report profile we are updating</param>
        /// <param name="reportSelections">Report definition keys and serialized options to update profile with.</param>
        /// <returns>Error message if the data fails to persist. null otherwise.</returns>
        internal String UpdateProfile(Int32                                  reportProfileKey,
                                      IEnumerable<ReportSelection> reportSelections)
        {
            // These are the profile's rows as currently loaded. Rows that were never loaded cannot
            // be matched or deleted here.
            DataRow[] previous = this.GetReportSelections(reportProfileKey);

            // Every previous row starts marked with -1. Any row that is still -1 after the loop
            // below was not selected and is deleted.
            foreach (DataRow ordinalPositionRow in previous)
                ordinalPositionRow[(String)ReportProfileReportDefinitionEntity.OrdinalPosition] = -1;

            // The counter starts at -1 and is pre-incremented, so the first selection gets
            // position 0. For three selections the positions are 0, 1 and 2.
            Int32 ordinalPosition = -1;

            foreach (ReportSelection selection in reportSelections)
            {
                String selectedReportProfileReportDefinitionKey = selection.ReportProfileReportDefinitionKey;

                // Look for a previous row to use as the basis for this new row:
                DataRow previousReportDefinition

                    // If we're inserting a copy, then this will be null.
                    // If we had no rows to begin with, this will be null.
                    // We take care of both cases here before we invoke
                    // the FirstOrDefault extension.
                    = previous.Length == 0 || selectedReportProfileReportDefinitionKey == null
                          ? null
                          : previous.FirstOrDefault(previousReport => selectedReportProfileReportDefinitionKey == InvariantCulture.ToString(previousReport[(String)ReportProfileReportDefinitionEntity.ReportProfileReportDefinitionKey]));

                if (previousReportDefinition != null)
                {
                    // If there's a similar report currently in this profile, 
                    // report it retaining the original row's key so that it will be
                    // updated rather than inserted. Some clients may add the same
                    // report multiple times, so this allows us to handle that as well.
                    previousReportDefinition[(String)ReportProfileReportDefinitionEntity.ReportOptions]      = selection.ReportOptionsSerialized;
                    // If two selections carry the same row key, the later one overwrites the
                    // options and position of the row the earlier one set.
                    previousReportDefinition[(String)ReportProfileReportDefinitionEntity.OrdinalPosition]    = ++ordinalPosition;
                }
                else
                {
                    // It's a report that wasn't in this profile prior to this
                    // update, so add a new ReportProfileReportDefinition.
                    DataRow newReportDefinition = this._reportProfileReportDefinitionTable.NewRow();

                    newReportDefinition[(String)ReportProfileReportDefinitionEntity.ReportProfileKey]      = reportProfileKey;
                    newReportDefinition[(String)ReportProfileReportDefinitionEntity.ReportDefinitionKey]   = selection.ReportDefinitionKey;
                    newReportDefinition[(String)ReportProfileReportDefinitionEntity.ReportOptions]         = selection.ReportOptionsSerialized;
                    newReportDefinition[(String)ReportProfileReportDefinitionEntity.OrdinalPosition]       = ++ordinalPosition;

                    this._reportProfileReportDefinitionTable.Rows.Add(newReportDefinition);
                }
            }

            // Delete the previous rows which don't correspond to reports
            // in this profile currently. The ordinal position here effectively sets an numeric flag
            // which differentiates truly current rows from those obsoleted by
            // this update by the value -1 for the obsoleted rows. All updatable
            // rows will have their ordinal positions adjusted by the update call.
            foreach (DataRow ordinalPositionRow in previous)
            {
                // A row matched by a selection now holds a position of 0 or more, so only rows
                // that went unmatched still hold -1.
                if ((Int32)ordinalPositionRow[(String)ReportProfileReportDefinitionEntity.OrdinalPosition] == -1)
                    ordinalPositionRow.Delete();
            }

            this.Update();

            if (this._dataSet.HasErrors)
            {
                String errorMessage = ReportGUIPresenter.GetErrorMessage(this._dataSet, ReportStrings.Error_AttemptingReportProfileSave);

                DataSetTools.ClearErrors(this._dataSet);
                // Only the selection table is rolled back. Any pending profile rows, such as a new
                // "Most Recently Printed" row, are left as they are.
                this._reportProfileReportDefinitionTable.RejectChanges();

                return errorMessage;
            }

            // Accepting changes only after a successful update keeps failed edits out of the
            // accepted state, so they can still be rejected.
            this._dataSet.AcceptChanges();

            return null;
        }

        private DataRow[] GetReportSelections(Object reportProfileKey) => this._reportProfileReportDefinitionTable.Select(PracticeFormula.FormatSelectEquals((String)ReportProfileReportDefinitionEntity.ReportProfileKey, reportProfileKey));

        private void Update() => this._dataService.Update2(this._dataSet);

        private void LoadProfiles(Int32 reportProfileKey)
        {
            try
            {
                Expression reportProfiles = Entities.ReportProfile
                                                   .DropAllBut(Fields.ReportProfileKey,
                                                               Fields.Description,
                                                               Fields.StaffKey,
                                                               Fields.ReportTypeKey)
                                                   .Restrict(Fields.ReportTypeKey == (Int32)this._reportType)
                                                   .Restrict(Expression.Or(Expression.IsNull(Fields.StaffKey),
                                                                           Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey));


                FilterReportProfilesByKey(ref reportProfiles,
                                          reportProfileKey);

                this._dataSet.Merge(this._dataService.QueryTable("Report_Profile",
                                                                 reportProfiles,
                                                                 null));

                Expression reportProfileReportDefinitions = Entities.ReportProfileReportDefinition
                                                                 .DropAllBut(Fields.ReportProfileReportDefinitionKey,
                                                                             Fields.ReportProfileKey,
                                                                             Fields.ReportDefinitionKey,
                                                                             Fields.OrdinalPosition,
                                                                             Fields.ReportOptions)
                                                                 .Restrict(Fields.ReportProfileKey.In(reportProfiles.DropAllBut(Fields.ReportProfileKey)));

                FilterReportProfilesByKey(ref reportProfileReportDefinitions,
                                          reportProfileKey);

                // Selection rows for report definitions that are not licensed are filtered out
                // before merging, so saving such a profile deletes those rows.
                this._reportLicense.FilterLicensedReportDefinitions(ref reportProfileReportDefinitions,
                                                              this._reportType);

                DataTable table = this._dataService.QueryTable("Report_Profile_Report_Definition",
                                                               reportProfileReportDefinitions,
                                                               null);

                ReportGUIPresenter.MergeTableAfterApplyingSecurity(this._dataSet,
                                                                   table,
                                                                   this._reportType);
            }
            catch (ConstraintException exception)
            {
                ReportGUIPresenter.DebugConstraintException(exception, this._dataSet);

                throw;
            }
        }

        private static void FilterReportProfilesByKey(ref Expression profileData, Int32 reportProfileKey)
        {
            // Keys of zero or less mean that no single profile is requested.
            if (reportProfileKey > 0)
            {
                profileData = profileData.Restrict(Fields.ReportProfileKey == reportProfileKey);
            }
        }

        internal class ReportSelection
        {
            internal Int32 ReportDefinitionKey { get; private set; }

            internal String ReportOptionsSerialized { get; private set; }

            internal String ReportProfileReportDefinitionKey { get; private set; }

            internal ReportSelection(Int32 reportDefinitionKey, String reportOptionsSerialized, [CanBeNull] String reportProfileReportDefinitionKey = null)
            {
                this.ReportDefinitionKey = reportDefinitionKey;
                this.ReportOptionsSerialized = reportOptionsSerialized;
                this.ReportProfileReportDefinitionKey = reportProfileReportDefinitionKey;
            }
        }
    }
}
