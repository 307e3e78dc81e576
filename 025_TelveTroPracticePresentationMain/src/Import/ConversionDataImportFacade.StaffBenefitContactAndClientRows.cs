/*
 * Imports staff benefit assignments, staff benefit ledger entries, staff target ranges, additional
 * contacts and clients from rows of the conversion ("global") data set into the practice database.
 * Each Import…Row method reads one source row and resolves foreign keys through _keys. It fills a
 * row held by a DataCage or StaffTargetRangeDataCage and then calls Update to persist it. Problems
 * are reported on the source row: validation failures set RowError or a column error, and caught
 * exceptions are appended to RowError. Defaults for client billing settings come from the shared
 * _firmRow, and contact rows are built through ImportContactRow. Standalone additional contacts
 * branch off into ImportStandaloneContactRow, which runs inside the caller's try block.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Main.Import
{
    internal partial class ConversionDataImportFacade : AsyncOperation
    {
        /// <summary>
        /// Links one staff member to one benefit; the staff id and the optional activity id
        /// together pick the benefit through GetBenefitKeys.
        /// </summary>
        private void ImportStaffBenefitRow(DataRow globalRow)
        {
            try
            {
                // The direct string cast throws on DBNull, and the int cast below throws if
                // FindStaffKey yields null; both land in the catch block and end up in RowError.
                var staffId = (string)globalRow[global.StaffBenefit.Columns.staff_id];
                var staffKey = (int)_keys.FindStaffKey(staffId);

                // "as string" turns DBNull into null, so a missing activity id reaches
                // GetBenefitKeys as null rather than failing here.
                var activityId = globalRow[global.StaffBenefit.Columns.activity_id] as string;

                var keysResult = _keys.GetBenefitKeys(staffId, staffKey, activityId);
                // A key-resolution error replaces any earlier RowError text, and nothing is
                // written for this row.
                if (keysResult.Error != null)
                {
                    globalRow.RowError = keysResult.Error;
                    return;
                }

                // The cage is addressed by the StaffBenefitKey that GetBenefitKeys returned; the
                // same key is written into the row just below.
                var dataCage = new DataCage(_dataService, "Staff_Benefit",
                    StaffBenefitEntity.StaffBenefitKey, globalRow, keysResult.StaffBenefitKey);

                dataCage.Row[StaffBenefitEntity.StaffBenefitKey] = keysResult.StaffBenefitKey;
                dataCage.Row[StaffBenefitEntity.StaffKey] = staffKey;
                dataCage.Row[StaffBenefitEntity.BenefitKey] = keysResult.BenefitKey;
                // Active is true only when the source value equals "Y" exactly (case-sensitive);
                // "y", "N" or DBNull all give false.
                dataCage.Row[StaffBenefitEntity.Active] = globalRow[global.StaffBenefit.Columns.active].Equals("Y");
                dataCage.Row[StaffBenefitEntity.EffectiveDate] = globalRow[global.StaffBenefit.Columns.effective_date];

                dataCage.Update();
            }
            catch (Exception ex)
            {
                // Appending with += keeps any message already on the row; the exception's full
                // ToString text is stored.
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Imports one benefit ledger entry. It validates hours and entry type against whether the
        /// benefit is accruable, works out the Hours value, and only then resolves the staff
        /// benefit and writes the row.
        /// </summary>
        private void ImportStaffBenefitEntryRow(DataRow globalRow)
        {
            try
            {
                // The cage gets an empty key value; the entry's real key is allocated further down
                // rather than taken from the source row.
                var dataCage = new DataCage(_dataService, "Staff_Benefit_Entry",
                    StaffBenefitEntryEntity.StaffBenefitEntryKey, globalRow, string.Empty);

                // A missing hours_entered (DBNull) becomes null here and is rejected at once with
                // a "value must be specified" message naming the column.
                var hoursEntered = globalRow[global.StaffBenefitEntry.Columns.hours_entered] as decimal?;
                if (hoursEntered == null)
                {
                    globalRow.RowError = StringFormatter.Format(MainStrings.ConversionDataImportFacade_ValueMustBeSpecified,
                        global.StaffBenefitEntry.Columns.hours_entered.ColumnName);
                    return;
                }

                var comments = globalRow[global.StaffBenefitEntry.Columns.comments] as string;
                // Zero hours are only allowed when a comment explains them, e.g. hours_entered 0
                // with empty comments is rejected, while 0 with any comment text passes.
                if (hoursEntered == decimal.Zero && string.IsNullOrEmpty(comments))
                {
                    GlossaryTerms glossary = GlossaryTerms.Instance;
                    globalRow.RowError = StringFormatter.Format(MainStrings.ConversionDataImportFacade_StaffBenefitEntriesWithNoHoursMustHaveComments,
                        glossary.GetGlossaryTerm(CustomTerm.TimeEntryCoordinator, null).Singular,
                        glossary.GetGlossaryTerm(CustomTerm.CompTime, null).Singular);
                    return;
                }

                // The entry type is looked up by its description; the int cast throws if no
                // matching type exists, and that is reported through the catch block.
                var benefitEntryType = (int)_keys.FindKey("Benefit_Entry_Type", BenefitEntryTypeEntity.Description, globalRow[global.StaffBenefitEntry.Columns.benefit_entry_type]);
                var hours = globalRow[global.StaffBenefitEntry.Columns.hours] as decimal?;
                var entryDate = (DateTime)globalRow[global.StaffBenefitEntry.Columns.entry_date];

                var activityId = globalRow[global.StaffBenefitEntry.Columns.activity_id] as string;
                // No activity id means the non-accruable path; any activity id sends the entry
                // down the accruable branch below.
                var isNonAccruable = string.IsNullOrEmpty(activityId);
                if (isNonAccruable)
                {
                    // Non-accruable entries accept only the Earned, ManualAdjustment and Disbursal
                    // types; any other type is rejected.
                    if ((benefitEntryType != (int)BenefitEntryType.Earned) && (benefitEntryType != (int)BenefitEntryType.ManualAdjustment) && (benefitEntryType != (int)BenefitEntryType.Disbursal))
                    {
                        globalRow.RowError = StringFormatter.Format(MainStrings.ConversionDataImportFacade_CompTimeBenefitEntryTypeError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompTime, null).Singular);
                        return;
                    }

                    if (benefitEntryType == (int)BenefitEntryType.ManualAdjustment || benefitEntryType == (int)BenefitEntryType.Disbursal)
                    {
                        // For adjustments and disbursals a supplied hours value must match
                        // hours_entered exactly, e.g. 4 and 4.0 match, 4 and 3.5 do not; a missing
                        // hours value defaults to hours_entered.
                        if (hours != null && (hours.Value != hoursEntered.Value))
                        {
                            globalRow.RowError = MainStrings.ConversionDataImportFacade_HoursMustEqualHoursEnteredError;
                            return;
                        }
                        if (hours == null)
                        {
                            hours = hoursEntered;
                        }
                    }
                    else if (benefitEntryType == (int)BenefitEntryType.Earned && hours == null)
                    {
                        hours = Practice.Presentation.Setup.ManageStaff.Models.StaffBenefitEntryModel.CalculateBenefitHours(_dataService, entryDate, (BenefitEntryType)benefitEntryType, hoursEntered.Value);
                    }
                }
                else
                {
                    // Accruable entries (with an activity id) must be manual adjustments; after
                    // that check the same hours-must-match and default-to-hours_entered rules
                    // apply as for non-accruable adjustments.
                    if (benefitEntryType != (int)BenefitEntryType.ManualAdjustment)
                    {
                        globalRow.RowError = StringFormatter.Format(MainStrings.ConversionDataImportFacade_AccruableBenefitEntryTypeMustBeManualAdjustment, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompTime, null).Singular);
                        return;
                    }

                    if (hours != null && hours.Value != hoursEntered.Value)
                    {
                        globalRow.RowError = StringFormatter.Format(MainStrings.ConversionDataImportFacade_HoursMustEqualHourEnteredForAccruableBenefit, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompTime, null).Singular);
                        return;
                    }

                    if (hours == null)
                    {
                        hours = hoursEntered;
                    }
                }

                // Staff and benefit keys are resolved only after all validation passes, so a row
                // rejected above never triggers these lookups.
                var staffId = (string)globalRow[global.StaffBenefitEntry.Columns.staff_id];
                var staffKey = (int)_keys.FindStaffKey(staffId);

                var keysResult = _keys.GetBenefitKeys(staffId, staffKey, globalRow[global.StaffBenefitEntry.Columns.activity_id] as string);
                if (keysResult.Error != null)
                {
                    globalRow.RowError = keysResult.Error;
                    return;
                }

                dataCage.Row[StaffBenefitEntryEntity.StaffBenefitKey] = keysResult.StaffBenefitKey;
                dataCage.Row[StaffBenefitEntryEntity.BenefitEntryTypeKey] = benefitEntryType;
                // Missing comments are stored as an empty string rather than DBNull.
                dataCage.Row[StaffBenefitEntryEntity.Comments] = Coalesce(globalRow[global.StaffBenefitEntry.Columns.comments], string.Empty);
                dataCage.Row[StaffBenefitEntryEntity.EntryDate] = entryDate;
                dataCage.Row[StaffBenefitEntryEntity.SheetDate] = globalRow[global.StaffBenefitEntry.Columns.sheet_date];
                dataCage.Row[StaffBenefitEntryEntity.EntryDate] = entryDate;
                // The entry key comes from AllocateUniqueIdentifier, not from any column of the
                // source row.
                dataCage.Row[StaffBenefitEntryEntity.StaffBenefitEntryKey] = _dataService.AllocateUniqueIdentifier(StaffBenefitEntryEntity.Instance);
                // HoursEntered is copied from the source column, while Hours takes the value
                // derived above.
                dataCage.Row[StaffBenefitEntryEntity.HoursEntered] = globalRow[global.StaffBenefitEntry.Columns.hours_entered];
                dataCage.Row[StaffBenefitEntryEntity.Hours] = hours;

                dataCage.Update();
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Imports a staff target range: a date span with billable targets and per-weekday target
        /// hours. Negative daily hours are skipped with a warning and do not block the import.
        /// </summary>
        private void ImportStaffTargetRangeRow(DataRow globalRow)
        {
            try
            {
                var staffKey = (int)_keys.FindStaffKey(globalRow[global.StaffTargetRange.Columns.staff_id]);
                // Besides the source row, the cage receives the staff key and the to_date, the
                // values that identify which range it works with.
                var dataCage = new StaffTargetRangeDataCage(_dataService, globalRow, staffKey,
                    (DateTime)globalRow[global.StaffTargetRange.Columns.to_date]);

                dataCage.RangeRow[StaffTargetRangeEntity.StaffKey] = staffKey;
                // All three dates drop their time part, and UpperDateExclusive is the day after
                // EndingDate. For example, a to_date at 15:00 on day D gives EndingDate D at
                // midnight and UpperDateExclusive D+1 at midnight.
                dataCage.RangeRow[StaffTargetRangeEntity.LowerDateInclusive] = ((DateTime)globalRow[global.StaffTargetRange.Columns.from_date]).Date;
                dataCage.RangeRow[StaffTargetRangeEntity.EndingDate] = ((DateTime)globalRow[global.StaffTargetRange.Columns.to_date]).Date;
                dataCage.RangeRow[StaffTargetRangeEntity.UpperDateExclusive] = ((DateTime)globalRow[global.StaffTargetRange.Columns.to_date]).Date.AddDays(1);
                // Missing billable percent and amount default to zero.
                dataCage.RangeRow[StaffTargetRangeEntity.BillablePercent] = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.billable_percent], 0.00m);
                dataCage.RangeRow[StaffTargetRangeEntity.BillableAmount] = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.billable_amount], 0.00m);
                // The override flag is true only for an exact "Y".
                dataCage.RangeRow[StaffTargetRangeEntity.BillableAmountIsOverridden] = Coalesce(globalRow[global.StaffTargetRange.Columns.billable_amount_is_overridden].Equals("Y"), false);

                bool anyTargetHoursNegative = false;

                // Pairs each weekday's source column with its hours, with DBNull read as 0.00, so
                // the loop can check and copy all seven days the same way.
                foreach (var day in new[]
                                  {
                                  new { GlobalColumn = global.StaffTargetRange.Columns.target_hours_sunday, Hours = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.target_hours_sunday], 0.00m) },
                                  new { GlobalColumn = global.StaffTargetRange.Columns.target_hours_monday, Hours = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.target_hours_monday], 0.00m) },
                                  new { GlobalColumn = global.StaffTargetRange.Columns.target_hours_tuesday, Hours = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.target_hours_tuesday], 0.00m) },
                                  new { GlobalColumn = global.StaffTargetRange.Columns.target_hours_wednesday, Hours = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.target_hours_wednesday], 0.00m) },
                                  new { GlobalColumn = global.StaffTargetRange.Columns.target_hours_thursday, Hours = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.target_hours_thursday], 0.00m) },
                                  new { GlobalColumn = global.StaffTargetRange.Columns.target_hours_friday, Hours = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.target_hours_friday], 0.00m) },
                                  new { GlobalColumn = global.StaffTargetRange.Columns.target_hours_saturday, Hours = (decimal)Coalesce(globalRow[global.StaffTargetRange.Columns.target_hours_saturday], 0.00m) }
                                  })
                {
                    // A negative value marks that source column with an error, and the matching
                    // range column is left as it was instead of being overwritten.
                    if (day.Hours < 0.0m)
                    {
                        globalRow.SetColumnError(day.GlobalColumn, MainStrings.ConversionDataImportFacade_NegativeTargetHoursIgnored);
                        anyTargetHoursNegative = true;
                    }
                    else
                    {
                        // The target column is addressed by the source column's name, so this copy
                        // depends on both tables naming the weekday columns the same way.
                        dataCage.RangeRow[day.GlobalColumn.ColumnName] = day.Hours;
                    }
                }

                // Only one row-level warning is added, however many days were negative.
                if (anyTargetHoursNegative)
                {
                    globalRow.RowError += Environment.NewLine + MainStrings.ConversionDataImportFacade_NegativeTargetHoursIgnored;
                }

                // The billing rate type is looked up by the staff rate description.
                dataCage.RangeRow[StaffTargetRangeEntity.BillingRateTypeKey] = _keys.FindKey("Billing_Rate_Type", BillingRateTypeEntity.Description, globalRow[global.StaffTargetRange.Columns.staff_rate_description]);

                // Update runs only when the cage reports no error; errors in the data set returned
                // by Update are reported as its first error only.
                if (string.IsNullOrEmpty(dataCage.Error))
                {
                    var subUpdatedDatSet = dataCage.Update();
                    if (subUpdatedDatSet.HasErrors)
                    {
                        globalRow.RowError += Environment.NewLine + subUpdatedDatSet.GetFirstError();
                    }
                }
                else
                {
                    globalRow.RowError += Environment.NewLine + dataCage.Error;
                }
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Attaches a named child contact to an existing parent record, or handles a standalone
        /// contact. The type column names the parent table: for "Client" the table is "Client", its
        /// key column "client_KEY" and the id lookup uses "client_id".
        /// </summary>
        private void ImportAdditionalContactRow(DataRow globalRow)
        {
            try
            {
                // ToString turns DBNull into an empty string, so a missing type or name goes on as
                // "".
                var type = globalRow[global.AdditionalContact.Columns.type].ToString();
                var name = globalRow[global.AdditionalContact.Columns.name].ToString();

                // The "Standalone" comparison ignores case; such rows have no parent and take the
                // separate path.
                if ("Standalone".Equals(type, StringComparison.OrdinalIgnoreCase))
                {
                    ImportStandaloneContactRow(globalRow, name);
                    return;
                }

                var dataCage = new DataCage(_dataService, type, type.ToLower(CultureInfo.InvariantCulture) + "_KEY",
                    globalRow, _keys.FindKey(type, type.ToLower(CultureInfo.InvariantCulture) + "_id", globalRow[global.AdditionalContact.Columns.id]));
                var dataSet = dataCage.DataSet;

                // A detached row means no parent with the given id was found, so the row is
                // rejected before anything is written.
                if (dataCage.Row.RowState == DataRowState.Detached)
                {
                    globalRow.RowError = StringFormatter.Format(MainStrings.ConversionDataImportFacade_ParentContactNotFound, type, globalRow[global.AdditionalContact.Columns.id].ToString());
                    return;
                }

                // The parent's Contact row is merged into the cage's data set so the contact
                // update below can work alongside it.
                var parentContactKey = dataCage.Row["contact_KEY"];
                dataSet.Merge(_dataService.Get("Contact", TelveTro.Common.DataService.NameValuePair.Build("contact_KEY", parentContactKey)));

                // Looks for an existing child of this parent, excluding the parent's own contact,
                // whose contact name equals the imported name; it returns that child's ContactKey
                // or null.
                var childKey = (int?)_dataService.QueryScalar(Entities.AdditionalContact.Rename(
                    Fields.ChildContactKey,
                    Fields.ContactKey)
                    .Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.Name), Fields.ContactKey)
                    .Restrict(Fields.ParentContactKey == (int)parentContactKey
                              & Fields.ContactKey != (int)parentContactKey
                              & Fields.Name == name)
                    .DropAllBut(Fields.ContactKey));

                // With no matching child, a new Additional_Contact link row is added whose child
                // key is the key of the contact that ImportContactRow creates.
                if (childKey == null)
                {
                    AdditionalContactEntity.Instance.FillSchema(dataSet, false);
                    DataTable additionalContact = dataSet.Tables["Additional_Contact"];
                    DataRow newRow = additionalContact.NewRow();
                    newRow[AdditionalContactEntity.ParentContactKey] = parentContactKey;
                    newRow[AdditionalContactEntity.ChildContactKey] = ImportContactRow(dataSet, globalRow, null, ContactType.Standalone, name);
                    additionalContact.Rows.Add(newRow);
                }
                else
                {
                    // A matching child is updated in place, so re-importing the same name does not
                    // add a second link.
                    ImportContactRow(dataSet, globalRow, childKey.Value, ContactType.Standalone, name);
                }

                // Relations are added across all tables now in the cage's data set before Update
                // is called.
                EntityTools.AddRelations(_dataService, dataCage.DataSet);

                dataCage.Update();

            }
            catch (Exception ex)
            {
                globalRow.RowError += "\r\n" + ex;
            }
        }

        /// <summary>
        /// Imports a contact with no parent. An existing contact is chosen only by a parseable
        /// contact_guid; an empty or unparseable guid leaves childKey null, and ImportContactRow
        /// receives a null key.
        /// </summary>
        private void ImportStandaloneContactRow(DataRow globalRow, string name)
        {
            var guidString = globalRow[global.AdditionalContact.Columns.contact_guid] as string;
            int? childKey = null;

            Guid guid;
            if (!string.IsNullOrEmpty(guidString) && Guid.TryParse(guidString, out guid))
            {
                childKey = (int?)_dataService.QueryScalar(Entities.Contact.Restrict(Fields.ContactGuid == guid).DropAllBut(Fields.ContactKey));
            }

            // The contact is built in a fresh invariant-culture data set and saved through the
            // shared Update helper with the source row, which receives any errors.
            var dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

            ImportContactRow(dataSet, globalRow, childKey, ContactType.Standalone, name);

            Update(_dataService, globalRow, dataSet);
        }

        /// <summary>
        /// Imports one client and its contact, optional partner grouping and invoice/statement
        /// formats. Billing settings the source leaves empty fall back to the firm defaults in
        /// _firmRow.
        /// </summary>
        private void ImportClientRow(DataRow globalRow, TwoKeyLookup<ReportType, string, int?> reportDefinitionLookup)
        {
            try
            {
                // The client is located by its client_id, not by a database key; a missing id
                // becomes an empty string.
                var dataCage = new DataCage(_dataService, "Client",
                    "client_id", globalRow, Coalesce(globalRow[global.Client.Columns.client_id], string.Empty));

                string clientId = Coalesce(globalRow[global.Client.Columns.client_id], string.Empty).ToString();

                var description = (string)Coalesce(globalRow[global.Client.Columns.description], string.Empty);
                // An empty description falls back to the client id.
                if (string.IsNullOrEmpty(description))
                {
                    description = clientId;
                }

                var individualFirstName = (string)Coalesce(globalRow[global.Client.Columns.individual_first_name], string.Empty);
                var individualLastName = (string)Coalesce(globalRow[global.Client.Columns.individual_last_name], string.Empty);

                var fileAs = description;
                // FileAs uses the last-name/first-name format only when both names are present;
                // otherwise it is the description.
                if (!string.IsNullOrEmpty(individualFirstName) && !string.IsNullOrEmpty(individualLastName))
                {
                    fileAs = StringFormatter.Format(MainStrings.ConversionDataImportFacade_LastNameFirstName, individualLastName, individualFirstName);
                }

                // FileAs is cut to the contact column's precision; if that precision were 50, a
                // 60-character value would keep its first 50 characters.
                fileAs = fileAs.Substring(0, Math.Min(ContactEntity.FileAsColumnDescriptor.Precision, fileAs.Length));

                // A new client gets a fresh key and guid, while an existing client keeps both.
                if (dataCage.Row.IsNull("client_KEY"))
                {
                    dataCage.Row["client_KEY"] = _dataService.AllocateUniqueIdentifier(ClientEntity.Instance);
                    dataCage.Row["client_guid"] = Guid.NewGuid();
                }
                // The client is its own principal client, and one imported contact serves as the
                // main, billing and preferred contact.
                dataCage.Row["principal__client_KEY"] = dataCage.Row["client_KEY"];
                // The current contact_KEY is passed in, so an existing client's contact is reused
                // and the returned key is stored.
                dataCage.Row["contact_KEY"] = ImportContactRow(dataCage.DataSet, globalRow, dataCage.Row["contact_KEY"], ContactType.Client, fileAs);
                dataCage.Row["billing__contact_KEY"] = dataCage.Row["contact_KEY"];
                dataCage.Row["preferred__contact_KEY"] = dataCage.Row["contact_KEY"];

                dataCage.Row["client_id"] = clientId;
                dataCage.Row["description"] = description;
                // When the lookup yields null, client class defaults to ClientClass.Client, and
                // status below defaults to ClientStatus.Active.
                dataCage.Row["client_class_KEY"] =
                    Coalesce(_keys.FindKey("Client_Class", ClientClassEntity.Description, globalRow[global.Client.Columns.client_class]), ClientClass.Client);
                dataCage.Row["name_1"] = Coalesce(globalRow[global.Client.Columns.name_1], string.Empty);
                dataCage.Row["name_2"] = Coalesce(globalRow[global.Client.Columns.name_2], string.Empty);
                dataCage.Row["federal_tin"] = Coalesce(globalRow[global.Client.Columns.federal_tin], string.Empty);
                dataCage.Row["individual_first_name"] = individualFirstName;
                dataCage.Row["individual_last_name"] = individualLastName;
                dataCage.Row["individual_date_of_birth"] = globalRow[global.Client.Columns.individual_date_of_birth];
                dataCage.Row["spouse_first_name"] = Coalesce(globalRow[global.Client.Columns.spouse_first_name], string.Empty);
                dataCage.Row["spouse_last_name"] = Coalesce(globalRow[global.Client.Columns.spouse_last_name], string.Empty);
                dataCage.Row["spouse_federal_tin"] = Coalesce(globalRow[global.Client.Columns.spouse_federal_tin], string.Empty);
                dataCage.Row["spouse_date_of_birth"] = globalRow[global.Client.Columns.spouse_date_of_birth];
                dataCage.Row["client_status_KEY"] = Coalesce(_keys.FindKey("Client_Status", ClientStatusEntity.Description, globalRow[global.Client.Columns.status]), ClientStatus.Active);
                dataCage.Row["office_KEY"] = _keys.FindKey("Office", OfficeEntity.OfficeId, globalRow[global.Client.Columns.office_id]);
                dataCage.Row["entity_KEY"] = _keys.FindEntityKey(globalRow[global.Client.Columns.entity_id]);
                dataCage.Row["manager__staff_KEY"] = _keys.FindStaffKey(globalRow[global.Client.Columns.manager_staff_id]);
                dataCage.Row["associate__staff_KEY"] = _keys.FindStaffKey(globalRow[global.Client.Columns.associate_staff_id]);
                dataCage.Row["industry_code"] = Coalesce(globalRow[global.Client.Columns.industry_code], string.Empty);
                dataCage.Row["fiscal_year_end_month"] = Coalesce(globalRow[global.Client.Columns.fiscal_year_end_month], string.Empty);
                dataCage.Row["date_opened"] = globalRow[global.Client.Columns.date_opened];
                dataCage.Row["date_left"] = globalRow[global.Client.Columns.date_left];
                dataCage.Row["comments"] = Coalesce(globalRow[global.Client.Columns.comments], string.Empty);

                var partnerStaffId = globalRow[global.Client.Columns.partner_staff_id];
                // A partner grouping is written only when partner_staff_id holds a string; DBNull
                // skips this block.
                if (partnerStaffId is string)
                {
                    // Fetches this client's partner grouping that starts on the fixed lower date
                    // also written below, so repeated imports find the same row.
                    var groupings = _dataService.Get("Client_Staff_Grouping", null,
                        NameValuePair.Build(
                        ClientStaffGroupingEntity.ClientKey, dataCage.Row["client_KEY"],
                        ClientStaffGroupingEntity.ClientStaffGroupingTypeKey, ClientStaffGroupingType.Partner.ToUnderlyingValue(),
                        ClientStaffGroupingEntity.LowerDateInclusive, new DateTime(1900, 1, 1)));

                    dataCage.DataSet.Merge(groupings);

                    DataRow grouping;
                    DataTable table = dataCage.DataSet.Tables["Client_Staff_Grouping"];
                    // The first fetched grouping is reused if there is one; otherwise a new row is
                    // created.
                    if (table.Rows.Count == 0)
                    {
                        grouping = table.NewRow();
                    }
                    else
                    {
                        grouping = table.Rows[0];
                    }

                    grouping[ClientStaffGroupingEntity.ClientKey] = dataCage.Row["client_KEY"];
                    grouping.SetField(ClientStaffGroupingEntity.ClientStaffGroupingTypeKey, ClientStaffGroupingType.Partner);
                    grouping[ClientStaffGroupingEntity.LowerDateInclusive] = new DateTime(1900, 1, 1);
                    grouping[ClientStaffGroupingEntity.StaffKey] = _keys.FindStaffKey(partnerStaffId);

                    // Only a new, detached row needs adding; a reused row is already in the table
                    // and is changed in place.
                    if (grouping.RowState == DataRowState.Detached)
                    {
                        table.Rows.Add(grouping);
                    }
                }

                // Unknown format descriptions are collected here and reported only after Update,
                // so the client is still saved with the firm's default formats.
                string templateError = string.Empty;

                int invoiceReportDefinitionKey = (int)_firmRow["invoice__report_definition_KEY"];
                if (!globalRow.IsNull(global.Client.Columns.invoice_format_description))
                {
                    var formatDescription = globalRow[global.Client.Columns.invoice_format_description].ToString();

                    // Formats are matched by report type plus description; when no match is found
                    // the firm default stays and an error message is queued.
                    var reportDefinitionKey = reportDefinitionLookup.Lookup(ReportType.Invoice, formatDescription);

                    if (!reportDefinitionKey.HasValue)
                    {
                        templateError += StringFormatter.Format(MainStrings.ConversionDataImportFacade_InvoiceFormatDoesNotExist, formatDescription);
                    }
                    else
                    {
                        invoiceReportDefinitionKey = reportDefinitionKey.Value;
                    }
                }

                dataCage.Row["invoice__report_definition_KEY"] = invoiceReportDefinitionKey;

                int statementReportDefinitionKey = (int)_firmRow["statement__report_definition_KEY"];
                if (!globalRow.IsNull(global.Client.Columns.statement_format_description))
                {
                    var formatDescription = globalRow[global.Client.Columns.statement_format_description].ToString();

                    var reportDefinitionKey = reportDefinitionLookup.Lookup(ReportType.Statement, formatDescription);

                    if (!reportDefinitionKey.HasValue)
                    {
                        templateError += StringFormatter.Format(MainStrings.ConversionDataImportFacade_StatementFormatDoesNotExist, formatDescription);
                    }
                    else
                    {
                        statementReportDefinitionKey = reportDefinitionKey.Value;
                    }
                }
                dataCage.Row["statement__report_definition_KEY"] = statementReportDefinitionKey;

                // Days to due date, service charge assessment and service charge key each fall
                // back to the firm's value when the source is DBNull.
                dataCage.Row["days_to_due_date"] = Coalesce(globalRow[global.Client.Columns.days_to_due_date], _firmRow["days_to_due_date"]);
                dataCage.Row["assess_service_charge"] = globalRow[global.Client.Columns.assess_service_charge] == DBNull.Value ? _firmRow["assess_service_charge"] : globalRow[global.Client.Columns.assess_service_charge].Equals("Y");
                dataCage.Row["service_charge_KEY"] = globalRow[global.Client.Columns.service_charge_description] == DBNull.Value ? _firmRow["service_charge_KEY"] : _keys.FindKey("Service_Charge", ServiceChargeEntity.Description, globalRow[global.Client.Columns.service_charge_description]);
                // Print statements has no firm fallback: anything but "Y", including DBNull,
                // stores false.
                dataCage.Row["print_statements"] = globalRow[global.Client.Columns.print_statements].Equals("Y");
                dataCage.Row["billing_instructions"] = Coalesce(globalRow[global.Client.Columns.billing_instructions], string.Empty);

                dataCage.Update();
                // Template errors are appended only after a successful Update; an exception in
                // Update skips them and records the exception instead.
                globalRow.RowError += templateError;
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }
    }
}
