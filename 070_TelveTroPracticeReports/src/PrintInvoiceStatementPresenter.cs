/*
 * Loads and saves the data behind printing invoices and statements. The constructor fixes the
 * column layout of two held data sets. Each Load...ByFilter method builds a query expression and
 * passes it to a shared helper, which adds the user's search filter and an office security
 * restriction, then clears the matching set and merges the result into it. Statement selection
 * follows the current user preferences. LoadUserPreferences must run before UpdateUserPreferences,
 * since it is the only place the preferences set is assigned.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TableModules = TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Reports {
    public class PrintInvoiceStatementPresenter {
        private readonly IDataService _dataService = ServiceManager.CurrentDataService;
        private readonly DataSet _invoiceDataSet = InvariantCulture.NewDataSet();
        private readonly DataSet _statementDataSet = InvariantCulture.NewDataSet();
        /// <summary>
        /// Stays null until LoadUserPreferences runs; UserPreferencesData and UpdateUserPreferences
        /// read it without a check.
        /// </summary>
        private DataSet _userPreferencesData;

        public PrintInvoiceStatementPresenter() {
            // These descriptors match the fields LoadInvoicesByFilter keeps with DropAllBut, plus
            // the InvoiceFormat column it adds with Extend.
            InvoiceEntity.Instance.FillSchema(_invoiceDataSet, InvoiceEntity.InvoiceKeyColumnDescriptor,
                InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor, InvoiceEntity.InvoiceNumberColumnDescriptor,
                InvoiceEntity.InvoiceDateColumnDescriptor, InvoiceEntity.DueDateColumnDescriptor,
                InvoiceEntity.ClientClientIdColumnDescriptor, InvoiceEntity.GalsaVelscriptionColumnDescriptor,
                InvoiceEntity.ClientOfficeOfficeIdColumnDescriptor, InvoiceEntity.ClientPartnerStaffStaffIdColumnDescriptor,
                InvoiceEntity.ClientManagerStaffStaffIdColumnDescriptor, InvoiceEntity.AmountColumnDescriptor,
                InvoiceEntity.ReferenceColumnDescriptor, InvoiceEntity.PrintedColumnDescriptor,
                InvoiceEntity.ClientKeyColumnDescriptor, InvoiceEntity.ReportDefinitionKeyColumnDescriptor,
                InvoiceEntity.InvoiceFormatColumnDescriptor);
            // The query also returns Fields.OfficeId and has_links, which the entity schema above
            // does not declare, so both columns are added here by hand.
            var invTable = _invoiceDataSet.Tables[0];
            // Offices don't automatically propagate into the invoice set, so this 'borrows' the set to hold
            // that purpose for temporary use
            DataSetTools.InsertColumn(invTable, "office_id", typeof(string), true, false, 11, DBNull.Value);
            // Defaults to false, the same value the query gives an invoice with no link group.
            DataSetTools.InsertColumn(invTable, "has_links", typeof(bool), false, false, 1, false);

            // Uses the same columns LoadStatementSelectionsByFilter keeps with DropAllBut.
            StatementSelectionEntity.Instance.FillSchema(_statementDataSet, StatementSelectionEntity.ClientKeyColumnDescriptor,
                StatementSelectionEntity.ClientClientIdColumnDescriptor, StatementSelectionEntity.GalsaVelscriptionColumnDescriptor,
                StatementSelectionEntity.ClientOfficeOfficeIdColumnDescriptor,
                StatementSelectionEntity.ClientPartnerStaffStaffIdColumnDescriptor,
                StatementSelectionEntity.ClientManagerStaffStaffIdColumnDescriptor,
                StatementSelectionEntity.PostedOpenAmountColumnDescriptor, StatementSelectionEntity.OldestBalanceDaysColumnDescriptor,
                StatementSelectionEntity.OpenDateColumnDescriptor);
        }

        /// <summary>
        /// The load methods clear and refill these same instances rather than replacing them, so a
        /// reference taken once stays current.
        /// </summary>
        public DataSet InvoiceDataSet => _invoiceDataSet;
        public DataSet StatementDataSet => _statementDataSet;
        public DataSet UserPreferencesData => _userPreferencesData;

        public void LoadInvoicesByFilter(ApplyFilterEventArgs args) {
            var hasLinkColumn = new FieldReference("has_links");
            // Left joins keep invoices that have no office or no link. The link groups are limited
            // to ledger entry rows, and Distinct on InvoiceKey leaves one row per invoice, so
            // several links cannot duplicate an invoice. Each remaining row is marked true, and
            // Coalesce turns the null from an unmatched join into false. Only rows with a
            // PostedStaffKey are kept.
            var filteredInvoices = Entities.Invoice
                .LeftJoin(Entities.InvoiceOffice, Fields.LedgerEntryKey)
                .LeftJoin(Entities.Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId), Fields.OfficeKey)
                .LeftJoin(
                    Entities.LinkGroup.Restrict(
                        Fields.TableInformationKey == TableInfo.LedgerEntry.TableInformationKey)
                        .Rename(Fields.RowKey, Fields.InvoiceKey)
                        .Distinct(Fields.InvoiceKey).Extend(hasLinkColumn, true), Fields.InvoiceKey)
                .Redefine(hasLinkColumn, Expression.Coalesce(hasLinkColumn, false))
                .Restrict(Expression.IsNotNull(Fields.PostedStaffKey))
                .DropAllBut(Fields.InvoiceKey, Fields.LedgerEntrySubtypeKey, Fields.InvoiceNumber, Fields.InvoiceDate, Fields.DueDate,
                    Fields.ClientClientId, Fields.GalsaVelscription, Fields.OfficeId, Fields.ClientOfficeOfficeId,
                    Fields.ClientPartnerStaffStaffId, Fields.ClientManagerStaffStaffId, Fields.Amount,
                    Fields.Reference, Fields.Printed, hasLinkColumn, Fields.ClientKey, Fields.ReportDefinitionKey)
                .Extend(Fields.InvoiceFormat, "get_posted_no_format");
            // Office security for invoices checks InvoiceKey against LedgerEntryKey values in
            // InvoiceOffice.
            GetFilteredDataWithOfficeSecurityRestriction(_invoiceDataSet, "Invoice", filteredInvoices,
                Fields.InvoiceKey, args, Privileges.CSP_Data_Billing_Print_MOSO, Entities.InvoiceOffice,
                Fields.LedgerEntryKey);
        }

        public void LoadStatementSelectionsByFilter(ApplyFilterEventArgs args, TelveTro.PracticeSchema.Reports.Variables.Data.UserReportOptions userOptions) {
            var asOf = userOptions.DetailLine1.FromDate;
            // Adding one day gives an exclusive upper bound, so an entry dated on ToDate itself
            // still satisfies NewestEntryDate < throughDate.
            var throughDate = userOptions.DetailLine1.ToDate.AddDays(1);

            var currentPreferences = UserPreferences.Instance;
            // A client qualifies only when both limits are met. With limits of 100 and 30 days, an
            // open amount of 150 that is 45 days old passes, but 150 that is 20 days old does not.
            var debitOvers = currentPreferences.StatementsIncludeDebitBalances
                ? (Fields.PostedOpenAmount > currentPreferences.StatementsIncludeDebitsOverBalance &
                   Fields.OldestBalanceDays >= currentPreferences.StatementsIncludeDebitsOverAge)
                : null;
            var credits = currentPreferences.StatementsIncludeCredits
                ? (Fields.PostedOpenAmount < 0d)
                : null;
            // This catches clients whose balance is zero but who have an entry from asOf up to the
            // end of ToDate.
            var currentOnly = currentPreferences.StatementsIncludeZeroBalancesWithCurrentActivity
                ? (Fields.PostedOpenAmount == 0d & Fields.NewestEntryDate >= asOf &
                   Fields.NewestEntryDate < throughDate)
                : null;
            // Each enabled preference adds one criterion, and a disabled one is left null. When
            // none of the three is enabled there is nothing to select, so the method empties the
            // statement set and returns early.
            if (debitOvers is null && credits is null && currentOnly is null) {
                _statementDataSet.Clear();
                return;
            }
            // When enabled, this keeps clients with no invoice at all or whose newest invoice is
            // older than asOf. Clients invoiced on or after asOf are left out.
            var invoiceExclusionCriteria = currentPreferences.StatementsExcludeClientsWithInvoices
                ? (Fields.NewestInvoiceDate.IsNull() | Fields.NewestInvoiceDate < asOf)
                : null;
            // Enabled criteria are joined with |, so a client qualifies by matching any of them,
            // and & applies the invoice exclusion on top.
            var filteredStatements = Entities.ClientStatementSelection(throughDate)
                .Restrict((debitOvers | credits | currentOnly) & invoiceExclusionCriteria)
                .DropAllBut(Fields.ClientKey, Fields.ClientClientId, Fields.GalsaVelscription,
                Fields.ClientOfficeOfficeId, Fields.ClientPartnerStaffStaffId,
                    Fields.ClientManagerStaffStaffId, Fields.PostedOpenAmount, Fields.OldestBalanceDays,
                    Fields.OpenDate);
            // Office security for statements checks ClientKey against the Client entity's own
            // ClientKey.
            GetFilteredDataWithOfficeSecurityRestriction(_statementDataSet, "Statement_Selection",
                filteredStatements, Fields.ClientKey, args, Privileges.CSP_Data_Statement_Print_MOSO,
                Entities.Client, Fields.ClientKey);
        }

        /// <summary>
        /// Loads the signed-in staff member's preference rows.
        /// </summary>
        public void LoadUserPreferences() {
            var staffKey = ServiceManager.CurrentAuthorization.StaffKey;
            _userPreferencesData = _dataService.GetByKey("User_Preference", UserPreferenceEntity.StaffKey, staffKey);
            var userTable = _userPreferencesData.Tables["User_Preference"];
            // With no stored row, a new row is added holding only the staff key, so callers always
            // find one row to edit and later save.
            if (userTable.Rows.Count == 0) {
                var userStaffKey = userTable.NewRow();
                userStaffKey[UserPreferenceEntity.StaffKey] = staffKey;
                userTable.Rows.Add(userStaffKey);
            }
        }

        /// <summary>
        /// Updates the user preferences.
        /// </summary>
        /// <returns>true if successful update.</returns>
        public bool UpdateUserPreferences() {
			// The data service's result is merged back so returned values and any row errors land
			// in the held set. The method returns false when any row carries an error.
			_userPreferencesData.Merge(_dataService.Update(_userPreferencesData));
            return !_userPreferencesData.HasErrors;
        }

        /// <summary>
        /// Updates the printed invoices.
        /// </summary>
        /// <returns><c>true</c> if updated successfully.</returns>
        public bool UpdatePrintedInvoices() {
            // The return value of Update2 is not used; success is read from the invoice set's own
            // error flags.
            _dataService.Update2(_invoiceDataSet);
            return !_invoiceDataSet.HasErrors;
        }

        /// <summary>
        /// Shared by both load methods: joinField is the key used for the search filter and for the
        /// office check, and otherOfficeEntity/otherOfficeField give the rows whose keys are
        /// allowed.
        /// </summary>
        private void GetFilteredDataWithOfficeSecurityRestriction(
            DataSet dataSet,
            string tableName,
            Expression expression,
            FieldReference joinField,
            ApplyFilterEventArgs args,
            TelveTro.Common.Security.Privilege otherOfficePrivilege,
            Expression otherOfficeEntity,
            FieldReference otherOfficeField) {
            // The security helper supplies an office restriction. The lambda turns it into a key
            // test by keeping joinField values that appear in otherOfficeField of
            // otherOfficeEntity rows passing that restriction.
            expression = expression
                .Restrict(FilterTools.BuildSearchFilterRestriction(_dataService, joinField, args))
                .Restrict(TableModules.Staff.OfficeSecurityRestriction(_dataService,
                    otherOfficePrivilege, Fields.OfficeKey,
                    officeRestriction =>
                        joinField.In(otherOfficeEntity.Restrict(officeRestriction)
                            .DropAllBut(otherOfficeField))));
            // Clearing first removes rows left from an earlier filter. Merging keeps the existing
            // table, including the columns added in the constructor.
            dataSet.Clear();
            dataSet.Merge(_dataService.QueryTable(tableName, expression));
        }
    }
}
