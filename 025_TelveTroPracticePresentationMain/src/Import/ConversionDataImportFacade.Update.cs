/*
 * Imports conversion rows from the @global source dataset into the practice database, one source
 * DataRow per call. Each import method reads its row and resolves foreign keys through _keys. It
 * fills a target row held by a DataCage, a new entity dataset or a fetched dataset, then saves it.
 * A failure is appended to the source row's RowError rather than thrown, so one bad row does not
 * stop the caller's loop. ImportLedgerEntryRow is the exception: it only adds rows to a batch
 * dataset the caller passes in and saves nothing itself.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Main.Import
{
    internal partial class ConversionDataImportFacade : AsyncOperation
    {
        #region Methods (8)

        // Private Methods (8)
        private void ImportStaffRow(DataRow globalRow)
        {
            // The whole staff import is inside one try, so any exception from key lookup,
            // DataCage, Update or the password call is appended as text to the source row's
            // RowError and the method returns normally.
            try
            {
                // Each value goes through Coalesce with an empty-string fallback and a string
                // cast, so the length checks below work on a string rather than on DBNull.
                var description = (string)Coalesce(globalRow[@global.Staff.Columns.description], string.Empty);
                var lastName = (string)Coalesce(globalRow[@global.Staff.Columns.last_name], string.Empty);
                var firstName = (string)Coalesce(globalRow[@global.Staff.Columns.first_name], string.Empty);
                var staffId = (string)Coalesce(globalRow[@global.Staff.Columns.staff_id], string.Empty);

                // The display description is built only when the source has none. It is "last,
                // first" when both names exist and the single name when only one does. For
                // example, with last "B" and first "A" it becomes "B, A", and with only first "A"
                // it becomes "A".
                if (description.Length == 0)
                {
                    description = lastName;
                    if (firstName.Length > 0)
                    {
                        if (description.Length > 0)
                        {
                            description += ", ";
                        }
                        description += firstName;
                    }
                }
                // With no description and no names at all, the staff id becomes the description,
                // so the stored description is empty only if the id is empty too.
                if (string.IsNullOrEmpty(description))
                {
                    description = staffId;
                }

                // The contact's file-as text starts as the description, but is rebuilt from the
                // names whenever both are present, even if the source gave an explicit
                // description.
                string contactDescription = description;

                if (firstName.Length > 0 && lastName.Length > 0)
                {
                    // The placeholder last name is compared case-insensitively, and when it
                    // matches only the first name is used. So last "<LAST NAME NOT SET UP>" with
                    // first "A" gives "A", not "<LAST NAME NOT SET UP>, A".
                    if (lastName.Equals("<last name not set up>", StringComparison.OrdinalIgnoreCase))
                    {
                        contactDescription = firstName;
                    }
                    else
                    {
                        contactDescription = lastName + ", " + firstName;
                    }
                }
                // The contact text is cut to the precision of the contact FileAs column so that it
                // fits the target column.
                contactDescription = StringTools.Truncate(contactDescription, ContactEntity.FileAsColumnDescriptor.Precision);

                // get current staff information
                var cage = new DataCage(_dataService, "Staff", "staff_id", 
                    globalRow, staffId);

                // Messages collected here are appended to RowError only after cage.Update
                // succeeds, so a failed save reports the exception and not these messages.
                string statusMessage = string.Empty;

                // check inactive date
                object dateLeft = globalRow[@global.Staff.Columns.date_left];

                // A status lookup has two failure results with separate errors: DBNull.Value
                // reports a missing status and -1 reports an invalid one. Both return before any
                // field of cage.Row is assigned and before Update, so the staff record is left
                // untouched.
                var statusCode = _keys.FindKey("Staff_Status", (string)StaffStatusEntity.Description, globalRow[@global.Staff.Columns.status]);
                if (statusCode == DBNull.Value)
                {
                    globalRow.SetColumnError(@global.Staff.Columns.status, MainStrings.ConversionDataImportFacade_MissingElement_Status);
                    return;
                }
                if ((-1).Equals(statusCode))
                {
                    globalRow.SetColumnError(@global.Staff.Columns.status, MainStrings.ConversionDataImportFacade_StatusNotValid);
                    return;
                }
                var staffStatus = (StaffStatus)statusCode;

                // Any DateTime in date_left forces the status to Inactive even when the source
                // says otherwise, and adds a note naming the glossary's singular term for staff. A
                // null or non-DateTime date_left leaves the looked-up status as is.
                if (dateLeft is DateTime && staffStatus != StaffStatus.Inactive)
                {
                    staffStatus = StaffStatus.Inactive;

                    statusMessage += StringFormatter.Format(
                        MainStrings.ConversionDataImportFacade_StaffSetToInactive, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                }

                // A null staff_KEY on the caged row marks a staff member not yet in the database.
                // This flag decides both the key allocation here and the password call after the
                // save.
                bool newStaff = cage.Row.IsNull("staff_KEY");
                if (newStaff)
                {
                    cage.Row["staff_KEY"] = _dataService.AllocateUniqueIdentifier(StaffEntity.Instance);
                }

                // The linked contact is created or updated through ImportContactRow in the same
                // dataset as the staff row, and the key it returns replaces contact_KEY before the
                // staff row is saved.
                cage.Row["contact_KEY"] = ImportContactRow(cage.DataSet, globalRow, cage.Row["contact_KEY"],
                    ContactType.Staff, contactDescription);

                cage.Row["staff_id"] = staffId;
                cage.Row["description"] = description;
                // user_name is taken from the staff id column, so the login name matches the
                // imported staff id, or is empty when the id is missing.
                cage.Row["user_name"] = Coalesce(globalRow[@global.Staff.Columns.staff_id], string.Empty);
                cage.Row["first_name"] = firstName;
                cage.Row["middle_name"] = Coalesce(globalRow[@global.Staff.Columns.middle_name], string.Empty);
                cage.Row["last_name"] = lastName;
                cage.Row["social_security_number"] = Coalesce(globalRow[@global.Staff.Columns.social_security_number], string.Empty);
                cage.Row["comments"] = Coalesce(globalRow[@global.Staff.Columns.comments], string.Empty);
                cage.Row["date_hired"] = globalRow[@global.Staff.Columns.date_hired];
                cage.Row["date_left"] = dateLeft;
                cage.Row["date_education_met"] = globalRow[@global.Staff.Columns.date_education_met];
                cage.Row["date_exam_passed"] = globalRow[@global.Staff.Columns.date_exam_passed];
                cage.Row["date_experience_met"] = globalRow[@global.Staff.Columns.date_experience_met];
                cage.Row["date_certified"] = globalRow[@global.Staff.Columns.date_certified];
                cage.Row["certification_number"] = Coalesce(globalRow[@global.Staff.Columns.certification_number], string.Empty);

                // staff_status_KEY holds the possibly forced Inactive status computed above, not
                // the raw source value.
                cage.Row["staff_status_KEY"] = staffStatus;
                // Level, office and department keys are stored as FindKey returns them, with no
                // DBNull or -1 check, unlike the status lookup above.
                cage.Row["staff_level_KEY"] = _keys.FindKey("Staff_Level", (string)StaffLevelEntity.StaffLevelId, globalRow[@global.Staff.Columns.staff_level_id]);
                cage.Row["office_KEY"] = _keys.FindKey("Office", (string)OfficeEntity.OfficeId, globalRow[@global.Staff.Columns.office_id]);
                cage.Row["department_KEY"] = _keys.FindKey("Department", (string)DepartmentEntity.DepartmentId, globalRow[@global.Staff.Columns.department_id]);
                cage.Update();
                globalRow.RowError += statusMessage;

                // a new staff member gets a blank password, to be changed at the first login
                if (newStaff)
                {
                    // The password is set only after cage.Update has saved a new staff record. If
                    // the save throws, this step is skipped and the exception goes to RowError.
                    _securityService.ChangePassword(_dataService.Authorization.AuthorizationString, staffId, string.Empty, true);
                }
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Sets only the supervisor key of an existing staff record, found by staff_id, for source
        /// rows that name a supervisor. The supervisor is resolved through _keys by staff_id, so
        /// the supervisor's own staff record must be findable there when this runs. Rows with a
        /// null supervisor_staff_id do nothing, and errors are appended to RowError.
        /// </summary>
        private void ImportStaffSupervisorRow(DataRow globalRow)
        {
            try
            {
                // only update the supervisors
                if (!globalRow.IsNull(@global.Staff.Columns.supervisor_staff_id))
                {
                    var cage = new DataCage(_dataService, "Staff", "staff_id", 
                        globalRow, Coalesce(globalRow[@global.Staff.Columns.staff_id], string.Empty));

                    // supervisor__staff_KEY is the only column assigned here. The rest of the
                    // staff row keeps whatever values the DataCage loaded.
                    cage.Row["supervisor__staff_KEY"] = _keys.FindKey("Staff", "staff_id", globalRow[@global.Staff.Columns.supervisor_staff_id]);
                    cage.Update();
                }
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Creates or updates one taxing authority through a DataCage keyed on its description
        /// column. The source description is both the match value and the stored description, so
        /// the description acts as the identity. GL account, rate and the authority type, resolved
        /// by its description, are copied over, and errors are appended to RowError.
        /// </summary>
        private void ImportTaxingAuthorityRow(DataRow globalRow)
        {
            try
            {
                var cage = new DataCage(_dataService, "Taxing_Authority", 
                    (string)TaxingAuthorityEntity.Description, globalRow, Coalesce(globalRow[@global.TaxingAuthority.Columns.taxing_authority_description], string.Empty));

                cage.Row[(string)TaxingAuthorityEntity.Description] = Coalesce(globalRow[@global.TaxingAuthority.Columns.taxing_authority_description], string.Empty);
                cage.Row[(string)TaxingAuthorityEntity.GLAccount] = Coalesce(globalRow[@global.TaxingAuthority.Columns.gl_account], string.Empty);
                cage.Row[(string)TaxingAuthorityEntity.Rate] = Coalesce(globalRow[@global.TaxingAuthority.Columns.rate], string.Empty);
                cage.Row[(string)TaxingAuthorityEntity.TaxingAuthorityTypeKey] = _keys.FindKey("Taxing_Authority_Type", (string)TaxingAuthorityTypeEntity.Description, globalRow[@global.TaxingAuthority.Columns.type]);

                cage.Update();
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Inserts one task template from the source row. There is no lookup for an existing
        /// template, so each call allocates a fresh task_template_KEY and adds a new row. Activity,
        /// project template, staff, tracking description and both target date methods are resolved
        /// to keys. The remaining columns are copied through CoalesceToDefault, and the dataset is
        /// saved through Update with the source row.
        /// </summary>
        private void ImportTaskTemplateRow(DataRow globalRow)
        {
            try
            {
                var defn = @global.TaskTemplate.Columns;

                // GetEmpty supplies a dataset with the Task_Template table's schema, so NewRow
                // below gets the right columns.
                var insertDataSet = TaskTemplateEntity.Instance.GetEmpty();
                var insertTable = insertDataSet.Tables["Task_Template"];
                var newRow = insertTable.NewRow();
                newRow["activity_KEY"] = _keys.FindActivityKey(CoalesceToDefault(globalRow, defn.activity_id));
                newRow["budgeted_amount"] = CoalesceToDefault(globalRow, defn.budgeted_amount);
                newRow["budgeted_hours"] = CoalesceToDefault(globalRow, defn.budgeted_hours);
                newRow["comments"] = CoalesceToDefault(globalRow, defn.comments);
                // Target date methods are resolved through the static KeyCache rather than the
                // instance _keys used for the other lookups.
                newRow["complete__target_date_method_KEY"] = KeyCache.FindTargetDateMethodKey(CoalesceToDefault(globalRow, defn.complete_target_date_method_description));
                newRow["completion_event"] = CoalesceToDefault(globalRow, defn.completion_event);
                newRow["completion_order"] = CoalesceToDefault(globalRow, defn.completion_order);
                newRow["project_template_KEY"] = _keys.FindProjectTemplateKey(CoalesceToDefault(globalRow, defn.project_template_id));
                newRow["solution_type_name"] = CoalesceToDefault(globalRow, defn.solution_type_name);
                newRow["staff_KEY"] = _keys.FindStaffKey(CoalesceToDefault(globalRow, @global.TaskTemplate.Columns.staff_id));
                newRow["start__target_date_method_KEY"] = KeyCache.FindTargetDateMethodKey(CoalesceToDefault(globalRow, defn.start_target_date_method_description));
                newRow["target"] = CoalesceToDefault(globalRow, defn.target);
                newRow["target_complete_day"] = CoalesceToDefault(globalRow, defn.target_complete_day);
                newRow["target_complete_month"] = CoalesceToDefault(globalRow, defn.target_complete_month);
                newRow["target_start_day"] = CoalesceToDefault(globalRow, defn.target_start_day);
                newRow["target_start_month"] = CoalesceToDefault(globalRow, defn.target_start_month);
                newRow["tracking_description_KEY"] = _keys.FindTrackingDescriptionKey(CoalesceToDefault(globalRow, defn.tracking_description));
                newRow["task_template_KEY"] = _dataService.AllocateUniqueIdentifier(TaskTemplateEntity.Instance);
                // budgeted_amount_is_calculated is always false for imported templates, so the
                // imported budgeted_amount is stored as given.
                newRow["budgeted_amount_is_calculated"] = false;
                insertTable.Rows.Add(newRow);
                Update(_dataService, globalRow, insertDataSet);
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Links a tax area to a taxing authority, both found by description, reusing the link row
        /// if it already exists. The query filters on both keys. Exactly one match is updated in
        /// place, while zero or several matches lead to a new row. The link is saved through
        /// Update, and errors are appended to RowError.
        /// </summary>
        private void ImportTaxAreaTaxingAuthorityRow(DataRow globalRow)
        {
            try
            {
                var irFindTaxAreaKey = _keys.FindKey("Tax_Area", (string)TaxAreaEntity.Description, globalRow[@global.TaxAreaTaxingAuthority.Columns.tax_area_description]);
                var irFindTaxingAuthorityKey = _keys.FindKey("Taxing_Authority", (string)TaxingAuthorityEntity.Description, globalRow[@global.TaxAreaTaxingAuthority.Columns.taxing_authority_description]);

                // Check if the Tax Area-Taxing Authority already exists
                var dataSet = _dataService.Get("Tax_Area_Taxing_Authority",
                                               null,
                                               NameValuePair.Build(
                                                                   TaxAreaTaxingAuthorityEntity.TaxAreaKey,
                                                                   irFindTaxAreaKey,
                                                                   TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey,
                                                                   irFindTaxingAuthorityKey));
                var ir = dataSet.Tables["Tax_Area_Taxing_Authority"];

                DataRow taxAreaTaxingAuthorityRow;

                // if the Tax Area-Taxing Authority exists use it, otherwise create a new one
                if (ir.Rows.Count == 1)
                {
                    taxAreaTaxingAuthorityRow = ir.Rows[0];
                }
                else
                {
                    taxAreaTaxingAuthorityRow = ir.NewRow();
                }
                taxAreaTaxingAuthorityRow[(string)TaxAreaTaxingAuthorityEntity.TaxAreaKey] = _keys.FindKey("Tax_Area", (string)TaxAreaEntity.Description, globalRow[@global.TaxAreaTaxingAuthority.Columns.tax_area_description]);
                taxAreaTaxingAuthorityRow[(string)TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey] = _keys.FindKey("Taxing_Authority", (string)TaxingAuthorityEntity.Description, globalRow[@global.TaxAreaTaxingAuthority.Columns.taxing_authority_description]);
                // A row from NewRow is Detached until added, so only a newly created link is added
                // to the table. A fetched row is already part of it.
                if (taxAreaTaxingAuthorityRow.RowState == DataRowState.Detached)
                {
                    ir.Rows.Add(taxAreaTaxingAuthorityRow);
                }
                dataSet = Update(_dataService, globalRow, dataSet);
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Writes the staff member's rate table for the fixed effective date, 1980-01-01, with the
        /// hourly cost from the source staff row. It also writes one billing rate per matching
        /// StaffBillingRate source row. Existing rows for that date and billing rate type are
        /// reused, so a re-import updates them instead of adding duplicates. After a save without
        /// errors, each billing rate source row drops its not-imported marker and is reported to
        /// the progress dialog.
        /// </summary>
        private void ImportStaffRates(DataRow globalRow)
        {
            try
            {
                var staffId = (string)Coalesce(globalRow[@global.Staff.Columns.staff_id], string.Empty);
                var staffKey = _keys.FindKey("Staff", "staff_id", staffId);
                var effDate = new DateTime(1980, 1, 1);

                // The rate tables are fetched with their related Staff_Billing_Rate rows, so
                // existing billing rates can be matched in memory below.
                var dataSet = _dataService.Get("Staff_Rate_Table",
                    RelatedTableInfo.BuildArray("Staff_Billing_Rate"),
                    NameValuePair.Build((string)StaffRateTableEntity.StaffKey, staffKey));
                var staffRateTable = dataSet.Tables["Staff_Rate_Table"]; ;

                var staffRateRow = staffRateTable.NewRow();
                // check to see if there is an existing rate table entry on the effective date
                foreach (DataRow row in staffRateTable.Rows)
                {
                    if (row[(string)StaffRateTableEntity.EffectiveDate].Equals(effDate))
                    {
                        staffRateRow = row;
                    }
                }

                staffRateRow[(string)StaffRateTableEntity.StaffKey] = staffKey;
                staffRateRow[(string)StaffRateTableEntity.EffectiveDate] = effDate;
                // Rows.Find looks up the source staff row by its primary key. If no row matches it
                // returns null, and the indexer throws into the outer catch. A null hourly_cost is
                // stored as 0.00.
                staffRateRow[(string)StaffRateTableEntity.HourlyCost] = Coalesce
                    (
                        @global.Staff.Table.Rows.Find(staffId)[@global.Staff.Columns.hourly_cost],
                        0.00M
                    );

                // Each source billing rate row whose staff_id equals this staff id is imported.
                // The filter string is built with DataSetExpressionFormatter, and its "@" format
                // is applied to the column name.
                foreach (DataRow importBillingRate in @global.StaffBillingRate.Table.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", @global.StaffBillingRate.Columns.staff_id.ColumnName, staffId)))
                {
                    // This inner try is per billing rate, so a failure is recorded on that source
                    // billing rate row and the remaining rates are still processed.
                    try
                    {
                        var billingRateKey = _keys.FindKey("Billing_Rate_Type", (string)BillingRateTypeEntity.Description, importBillingRate[@global.StaffBillingRate.Columns.description]);

                        var staffBillingRateCollection = dataSet.Tables["Staff_Billing_Rate"];
                        var staffBillingRate = staffBillingRateCollection.NewRow();
                        foreach (DataRow row in staffBillingRateCollection.Rows)
                        {
                            // A billing rate is reused when it belongs to the chosen rate table
                            // and has the same billing rate type. The first match wins because of
                            // the break.
                            if (row[(string)StaffBillingRateEntity.StaffRateTableKey].Equals(staffRateRow[(string)StaffRateTableEntity.StaffRateTableKey]) &&
                                row[(string)StaffBillingRateEntity.BillingRateTypeKey].Equals(billingRateKey))
                            {
                                staffBillingRate = row;
                                break;
                            }
                        }

                        staffBillingRate[(string)StaffBillingRateEntity.BillableRate] = importBillingRate[@global.StaffBillingRate.Columns.billable_rate];
                        staffBillingRate[(string)StaffBillingRateEntity.BillingRateTypeKey] = billingRateKey;
                        staffBillingRate[(string)StaffBillingRateEntity.StaffRateTableKey] = staffRateRow[(string)StaffRateTableEntity.StaffRateTableKey];
                        
                        if (staffBillingRate.RowState == DataRowState.Detached)
                        {
                            dataSet.Tables["Staff_Billing_Rate"].Rows.Add(staffBillingRate);
                        }
                    }
                    catch (Exception ex)
                    {
                        importBillingRate.RowError += ex + Environment.NewLine;
                    }
                }

                // The rate table row is added after its billing rates have been filled. A reused
                // row is already in the table and is skipped.
                if (staffRateRow.RowState == DataRowState.Detached)
                {
                    staffRateTable.Rows.Add(staffRateRow);
                }

                // update backend
                EntityTools.AddRelations(_dataService, dataSet);
                dataSet = Update(_dataService, globalRow, dataSet);

                // Indicate to the progress dialog that the records did in fact process
                if (!dataSet.HasErrors)
                {
                    foreach (DataRow row in @global.StaffBillingRate.Table.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", @global.StaffBillingRate.Columns.staff_id.ColumnName, staffId)))
                    {
                        row.RowError = row.RowError.Replace(RowErrorNotImported, string.Empty);
                        IndicateProgress(row);
                    }
                }
            }
            catch (Exception ex)
            {
                globalRow.RowError += ex + Environment.NewLine;
            }
        }

        /// <summary>
        /// Adds one ledger entry built from the source row to the caller's batchUpdateSet, plus a
        /// service charge row for service charges. Nothing is saved here, so the caller must save
        /// the batch. The allocated ledger_entry_KEY is also written back into the source row.
        /// Errors are appended to the source row's RowError.
        /// </summary>
        private void ImportLedgerEntryRow(DataSet batchUpdateSet, DataRow globalRow)
        {
            try
            {
                var clientKey = _keys.FindKey("Client", "client_id", globalRow[@global.LedgerEntry.Columns.client_id]);
                var command = Convert.ToString(globalRow[@global.LedgerEntry.Columns.ledger_entry_type], System.Globalization.CultureInfo.InvariantCulture);
                // Convert.ToInt32 and the later Convert calls use the invariant culture, so
                // parsing of numbers and dates from the source text does not depend on the
                // machine's regional settings.
                var entryNumber = Convert.ToInt32(globalRow[@global.LedgerEntry.Columns.entry_number], System.Globalization.CultureInfo.InvariantCulture);

                var ledgerEntryTable = batchUpdateSet.Tables["Ledger_Entry"];
                var ledgerEntryRow = ledgerEntryTable.NewRow();

                ledgerEntryRow["amount"] = Convert.ToDecimal(globalRow[@global.LedgerEntry.Columns.amount], System.Globalization.CultureInfo.InvariantCulture);
                ledgerEntryRow["approved_date"] = globalRow.IsNull(@global.LedgerEntry.Columns.approved_date)
                    ? DBNull.Value
                    : Convert.ToDateTime(globalRow[@global.LedgerEntry.Columns.approved_date], System.Globalization.CultureInfo.InvariantCulture);
                // The approver is resolved only for approved entries. A missing approver id falls
                // back to the current authorization's staff id, so approved rows get a staff key
                // from the current login.
                if (ledgerEntryRow["approved_date"] != DBNull.Value)
                {
                    ledgerEntryRow["approved__staff_KEY"] = _keys.FindKey("Staff", "staff_id", Coalesce(globalRow[@global.LedgerEntry.Columns.approved__staff_id], ServiceManager.CurrentAuthorization.StaffId));
                }
                // Unrecognised codes become LedgerEntryType.Unknown rather than failing, and the
                // row is still added with that type.
                LedgerEntryType ledgerEntryType = ToLedgerEntryType(command);

                var bankAccountId = globalRow[@global.LedgerEntry.Columns.bank_account_id] as string;

                object bankAccountKey;

                // compensate for bank account not required for adjustments
                if (string.IsNullOrEmpty(bankAccountId) &&
                    ledgerEntryType.IsAdjustment())
                {
                    bankAccountId = MainStrings.ConversionDataImportFacade_Adjustments;
                    bankAccountKey = _keys.FindKey("Bank_Account",
                        (string)BankAccountEntity.BankAccountId, bankAccountId);
                    if ((-1).Equals(bankAccountKey))
                    {
                        bankAccountKey = AddBankAccount(globalRow, bankAccountId, MainStrings.ConversionDataImportFacade_AdjustmentsDescription);
                    }
                }
                else if ((ledgerEntryType == LedgerEntryType.ServiceCharge ||
                          ledgerEntryType == LedgerEntryType.Invoice) &&
                          !string.IsNullOrEmpty(bankAccountId))
                {
                    bankAccountKey = DBNull.Value;
                }
                else
                {
                    bankAccountKey = _keys.FindKey("Bank_Account", 
                       (string)BankAccountEntity.BankAccountId, bankAccountId);
                }
                
                ledgerEntryRow["ledger_entry_KEY"] = _dataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);
                // The new key is copied back into the source row, so the source row carries the
                // key of the ledger entry it produced.
                globalRow[@global.LedgerEntry.Columns.ledger_entry_KEY] = ledgerEntryRow["ledger_entry_KEY"];
                ledgerEntryRow["bank_account_KEY"] = bankAccountKey;
                ledgerEntryRow["client_KEY"] = clientKey;
                ledgerEntryRow["comments"] = Coalesce(globalRow[@global.LedgerEntry.Columns.comments], string.Empty);
                ledgerEntryRow["control_date"] = Convert.ToDateTime(globalRow[@global.LedgerEntry.Columns.control_date], System.Globalization.CultureInfo.InvariantCulture);
                // entry_date falls back to the already converted control_date. With no entry_date
                // and a control_date of 2020-03-31, both columns hold that date.
                ledgerEntryRow["entry_date"] = Convert.ToDateTime(Coalesce(globalRow[@global.LedgerEntry.Columns.entry_date], ledgerEntryRow["control_date"]), System.Globalization.CultureInfo.InvariantCulture);
                ledgerEntryRow["entry_number"] = entryNumber;
                ledgerEntryRow["ledger_entry_type_KEY"] = (int)ledgerEntryType;
                ledgerEntryRow["posted_date"] = globalRow.IsNull(@global.LedgerEntry.Columns.posted_date)
                    ? DBNull.Value
                    : Convert.ToDateTime(globalRow[@global.LedgerEntry.Columns.posted_date], System.Globalization.CultureInfo.InvariantCulture);
                if (ledgerEntryRow["posted_date"] != DBNull.Value)
                {
                    ledgerEntryRow["posted__staff_KEY"] = _keys.FindKey("Staff", "staff_id", Coalesce(globalRow[@global.LedgerEntry.Columns.posted__staff_id], ServiceManager.CurrentAuthorization.StaffId));
                }
                ledgerEntryRow["reference"] = Coalesce(globalRow[@global.LedgerEntry.Columns.reference], string.Empty);
                // ledgerEntryRow always comes from NewRow, so it is Detached here and is always
                // added. If a later step throws, the added row remains in batchUpdateSet.
                if (ledgerEntryRow.RowState == DataRowState.Detached)
                {
                    ledgerEntryTable.Rows.Add(ledgerEntryRow);
                }

                // A service charge row points both its past-due and its service-charge key at the
                // same new ledger entry and copies its amount.
                if (ledgerEntryType == LedgerEntryType.ServiceCharge)
                {
                    var ledgerEntryService = batchUpdateSet.Tables["Ledger_Entry_Service_Charge"];
                    var ledgerEntryServiceRow = ledgerEntryService.NewRow();
                    ledgerEntryServiceRow[(string)LedgerEntryServiceChargeEntity.PastDueLedgerEntryKey] = ledgerEntryRow["ledger_entry_KEY"];
                    ledgerEntryServiceRow[(string)LedgerEntryServiceChargeEntity.ServiceChargeLedgerEntryKey] = ledgerEntryRow["ledger_entry_KEY"];
                    ledgerEntryServiceRow[(string)LedgerEntryServiceChargeEntity.Amount] = ledgerEntryRow["amount"];
                    ledgerEntryService.Rows.Add(ledgerEntryServiceRow);
                }
            }
            catch (Exception ex)
            {
                globalRow.RowError += ex + Environment.NewLine;
            }
        }

        /// <summary>
        /// Maps a ledger entry type code from the import to LedgerEntryType. The match is exact and
        /// case-sensitive, "CHK" and "REC" both map to Payment, and any other code, including null,
        /// returns Unknown.
        /// </summary>
        private static LedgerEntryType ToLedgerEntryType(string ledgerEntryType)
        {
            switch (ledgerEntryType)
            {
                case "INV":
                    return LedgerEntryType.Invoice;
                case "SC":
                    return LedgerEntryType.ServiceCharge;
                case "DM":
                    return LedgerEntryType.Debit;
                case "CHK":
                case "REC":
                    return LedgerEntryType.Payment;
                case "CM":
                    return LedgerEntryType.Credit;
                case "NSF":
                    return LedgerEntryType.NonSufficientFunds;
                case "WO":
                    return LedgerEntryType.WriteOff;
                case "PWO":
                    return LedgerEntryType.ProformaWriteOff;
                case "CA":
                    return LedgerEntryType.Cash;
                case "CC":
                    return LedgerEntryType.CreditCard;
                case "CCR":
                    return LedgerEntryType.CreditCardReturn;
                case "ACH":
                    return LedgerEntryType.ACH;
                case "CNA":
                    return LedgerEntryType.CreditNoteApplication;
                default:
                    return LedgerEntryType.Unknown;
            }
        }
        #endregion Methods
    }
}
