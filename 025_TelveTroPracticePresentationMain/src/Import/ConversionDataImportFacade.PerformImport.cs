/*
 * Imports the tables of a loaded conversion data file into the practice database in a fixed order,
 * then builds the prompt that reports how the import went. PerformImport first announces each base
 * table's record count, then imports lookups and groupings, firm, staff, clients, templates and
 * engagements. After that it makes one merged pass over projects with their extensions and tasks,
 * and finally handles ledger, sheet, invoice, custom and ledger application rows. Small tables are
 * loaded whole with LoadXmlRecords, imported row by row and then cleared, while large ones are
 * streamed from their import files and committed in batches sized from the application config.
 * Nearly every loop calls CheckAbort and records row outcomes through RowError and
 * IndicateProgress, and any exception skips the remaining sections but still lets the error
 * summary and the result prompt be built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Office;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Main.Import
{
    internal partial class ConversionDataImportFacade : AsyncOperation
    {
        #region Other Private Methods

        // This file names the conversion file's tables conversionFile; the facade holds them in global.
        private Global conversionFile => global;

        /// <summary>
        /// Import all the entries of the conversion data file to the database.
        /// </summary>
        /// <param name="path">The full path to the conversion data file.</param>
        void PerformImport(string path)
        {
            // Iterate over the base rows once to produce an accurate estimate of the rows to import.
            foreach (Global.TableDefinitionBase BaseTable in conversionFile.BaseTables.Values)
            {
                // Announces the full record count of each base table before any row is imported,
                // so the totals are known before the per-row IndicateProgress calls in the
                // sections below start.
                OnProgressChanged(new ConversionImportProgressIndicatorChangedEventArgs
                {
                    TableName = BaseTable.Table.TableName,
                    RecordCount = BaseTable.TableObj.RecordCount
                });

                // Client rows are walked twice below: once by ImportClientRow, and again by
                // ImportClientPrincipalRow, which is reported under ClientPrincipal. The same
                // count is therefore announced a second time under that name.
                if (BaseTable.Table.TableName.Equals("Client"))
                {
                    OnProgressChanged(new ConversionImportProgressIndicatorChangedEventArgs
                    {
                        TableName = "ClientPrincipal",
                        RecordCount = BaseTable.TableObj.RecordCount
                    });
                }

                // Staff rows get a second pass that links supervisors and is reported under
                // StaffSupervisor. Rows without a supervisor are still reported in that pass, so
                // this second total is reached.
                if (BaseTable.Table.TableName.Equals("Staff"))
                {
                    OnProgressChanged(
                        new ConversionImportProgressIndicatorChangedEventArgs
                        {
                            TableName = "StaffSupervisor",
                            RecordCount = BaseTable.TableObj.RecordCount
                        });
                }
            }

            // Everything up to the end of Ledger_Entry_Application runs inside this one try. An
            // AbortImportException or any other exception skips every later section, and control
            // resumes at the error summary after the catch blocks.
            try
            {
                #region DateLimit

                // The firm date rows are loaded and passed to ImportFirmDateRows as a whole rather
                // than row by row. Afterwards the loaded rows are removed from the in-memory
                // table, as every small table is once it has been imported.
                if (conversionFile.FirmDate.TableObj.RecordCount > 0)
                {
                    conversionFile.FirmDate.TableObj.LoadXmlRecords(HandleXmlError);
                    ImportFirmDateRows();
                    conversionFile.FirmDate.Table.Clear();
                }

                #endregion

                #region TaxArea

                // The RecordCount guard skips both the XML load and the loop when the file has no
                // tax area rows. Each small table below uses the same guard.
                if (conversionFile.TaxArea.TableObj.RecordCount > 0)
                {
                    conversionFile.TaxArea.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow TaxArea_Row in conversionFile.TaxArea.Table.Rows)
                    {
                        CheckAbort();
                        // Tax areas go through the generic grouping import with Description as
                        // both the key field and the description field, and tax_area_description
                        // as both source columns, so the description text itself identifies each
                        // area.
                        ImportGroupingRow(TaxArea_Row, "Tax_Area",
                            TaxAreaEntity.Description, TaxAreaEntity.Description,
                            conversionFile.TaxArea.Columns.tax_area_description.ColumnName,
                            conversionFile.TaxArea.Columns.tax_area_description.ColumnName);

                        // Reports the row after the import call, so whatever RowError the import
                        // set is already on the row when it is counted.
                        IndicateProgress(TaxArea_Row);
                    }

                    conversionFile.TaxArea.Table.Clear();
                }

                #endregion

                #region TaxingAuthority

                if (conversionFile.TaxingAuthority.TableObj.RecordCount > 0)
                {
                    conversionFile.TaxingAuthority.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow TaxingAuthority_Row in conversionFile.TaxingAuthority.Table.Rows)
                    {
                        CheckAbort();
                        ImportTaxingAuthorityRow(TaxingAuthority_Row);
                        IndicateProgress(TaxingAuthority_Row);
                    }

                    conversionFile.TaxingAuthority.Table.Clear();
                }

                #endregion

                #region TaxAreaTaxingAuthority

                // Links between tax areas and taxing authorities are imported only after both the
                // tax area and the taxing authority sections have run, so both sides a link row
                // names have already gone through import.
                if (conversionFile.TaxAreaTaxingAuthority.TableObj.RecordCount > 0)
                {
                    conversionFile.TaxAreaTaxingAuthority.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Tax_Area_Taxing_Authority_Row in conversionFile.TaxAreaTaxingAuthority.Table.Rows)
                    {
                        CheckAbort();
                        ImportTaxAreaTaxingAuthorityRow(Tax_Area_Taxing_Authority_Row);
                        IndicateProgress(Tax_Area_Taxing_Authority_Row);
                    }

                    conversionFile.TaxAreaTaxingAuthority.Table.Clear();
                }

                #endregion

                #region ServiceCharge

                // Service charges are imported one row at a time through ImportServiceChargeRow.
                // The loaded rows are cleared once the loop ends.
                if (conversionFile.ServiceCharge.TableObj.RecordCount > 0)
                {
                    conversionFile.ServiceCharge.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Service_Charge_Row in conversionFile.ServiceCharge.Table.Rows)
                    {
                        CheckAbort();
                        ImportServiceChargeRow(Service_Charge_Row);
                        IndicateProgress(Service_Charge_Row);
                    }

                    conversionFile.ServiceCharge.Table.Clear();
                }

                #endregion

                #region Grouping

                if (conversionFile.Grouping.TableObj.RecordCount > 0)
                {
                    conversionFile.Grouping.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Group_Row in conversionFile.Grouping.Table.Rows)
                    {
                        CheckAbort();

                        // The grouping_type text picks the target table. Every known type except
                        // Tracking_Description goes through ImportGroupingRow with that table's id
                        // and description fields; tracking descriptions are stored by their text
                        // alone.
                        switch (Group_Row[conversionFile.Grouping.Columns.grouping_type].ToString())
                        {
                            case "Activity_Category":
                                ImportGroupingRow(Group_Row, "Activity_Category",
                                    ActivityCategoryEntity.ActivityCategoryId,
                                    ActivityCategoryEntity.Description);
                                break;
                            case "Contact_Category":
                                ImportGroupingRow(Group_Row, "Contact_Category",
                                    ContactCategoryEntity.ContactCategoryId,
                                    ContactCategoryEntity.Description);
                                break;
                            case "Department":
                                ImportGroupingRow(Group_Row, "Department",
                                    DepartmentEntity.DepartmentId, DepartmentEntity.Description);
                                break;
                            case "Staff_Level":
                                ImportGroupingRow(Group_Row, "Staff_Level",
                                    StaffLevelEntity.StaffLevelId, StaffLevelEntity.Description);
                                break;
                            case "Tracking_Description":
                                // Passes grouping_description as the text to store, which is the
                                // same target table the TrackingDescription section below fills
                                // from its own description column.
                                ImportDescriptionRow("Tracking_Description",
                                    TrackingDescriptionEntity.Description,
                                    Group_Row[conversionFile.Grouping.Columns.grouping_description].ToString(),
                                    Group_Row
                                );
                                break;
                            case "Engagement_Type":
                                ImportGroupingRow(Group_Row, "Engagement_Type",
                                    EngagementTypeEntity.EngagementTypeId,
                                    EngagementTypeEntity.Description);
                                break;
                            case "Entity":
                                ImportGroupingRow(Group_Row, "Entity",
                                    EntityEntity.EntityId, EntityEntity.Description);
                                break;
                            default:
                                // An unrecognised type replaces the row's error text with the
                                // not-known message rather than appending to it. The row is still
                                // counted by the IndicateProgress call after the switch.
                                Group_Row.RowError = MainStrings.ConversionDataImportFacade_TypeNotKnown;
                                break;
                        }

                        IndicateProgress(Group_Row);
                    }

                    conversionFile.Grouping.Table.Clear();
                }

                #endregion

                #region TrackingDescription

                // Tracking descriptions from this table and from the Grouping table both end up in
                // Tracking_Description, since both call ImportDescriptionRow with the same table
                // name.
                if (conversionFile.TrackingDescription.TableObj.RecordCount > 0)
                {
                    conversionFile.TrackingDescription.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow TrackingDescription_Row in conversionFile.TrackingDescription.Table.Rows)
                    {
                        CheckAbort();
                        ImportDescriptionRow("Tracking_Description",
                            TrackingDescriptionEntity.Description,
                            TrackingDescription_Row[
                                    conversionFile.TrackingDescription.Columns.description]
                                .ToString(),
                            TrackingDescription_Row);
                        IndicateProgress(TrackingDescription_Row);
                    }

                    conversionFile.TrackingDescription.Table.Clear();
                }

                #endregion

                #region Office

                // Offices are imported before the firm rows and before staff.
                if (conversionFile.Office.TableObj.RecordCount > 0)
                {
                    conversionFile.Office.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Office_Row in conversionFile.Office.Table.Rows)
                    {
                        CheckAbort();
                        ImportOfficeRow(Office_Row);
                        IndicateProgress(Office_Row);
                    }

                    conversionFile.Office.Table.Clear();
                }

                #endregion

                #region Firm

                // Firm rows are imported one by one. FixSetCurrentPeriodAndYear then runs once,
                // whether or not the file held any firm rows.
                if (conversionFile.Firm.TableObj.RecordCount > 0)
                {
                    conversionFile.Firm.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Firm_Row in conversionFile.Firm.Table.Rows)
                    {
                        CheckAbort();
                        ImportFirmRow(Firm_Row);
                        IndicateProgress(Firm_Row);
                    }

                    conversionFile.Firm.Table.Clear();
                }

                FixSetCurrentPeriodAndYear();

                #endregion

                #region StaffBillingRate and Staff
                string previousValue = null; // Done to avoid sending unnecessary dublicate database queries that take a long time over a slow connection.

                // The billing rate rows stay loaded after this block. The staff passes below still
                // read them, and they are cleared only together with the staff rows.
                if (conversionFile.StaffBillingRate.TableObj.RecordCount > 0)
                {
                    conversionFile.StaffBillingRate.TableObj.LoadXmlRecords(HandleXmlError);

                    // Sort by description so we don't send hundreds of redundant queries.
                    foreach (var rateRow in conversionFile.StaffBillingRate.Table.Select(string.Empty, conversionFile.StaffBillingRate.Columns.description.ColumnName))
                    {
                        CheckAbort();

                        // Because rows arrive sorted by description, equal descriptions are
                        // adjacent and only the first of each run reaches ImportDescriptionRow;
                        // for Day, Day, Night the import runs twice. A null description reads as
                        // an empty string, which differs from the initial null, so the first row
                        // always imports. previousValue is reused later by the Engagement section.
                        if (previousValue != rateRow[conversionFile.StaffBillingRate.Columns.description].ToString())
                        {
                            ImportDescriptionRow("Billing_Rate_Type",
                                BillingRateTypeEntity.Description,
                                rateRow[conversionFile.StaffBillingRate.Columns.description].ToString(),
                                rateRow);

                            previousValue = rateRow[conversionFile.StaffBillingRate.Columns.description].ToString();
                        }
                    }
                }

                // Staff rows are walked in three passes over the same loaded table: import the
                // rows, link supervisors, then import rates.
                if (conversionFile.Staff.TableObj.RecordCount > 0)
                {
                    conversionFile.Staff.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Staff_Row in conversionFile.Staff.Table.Rows)
                    {
                        CheckAbort();
                        ImportStaffRow(Staff_Row);
                        IndicateProgress(Staff_Row);
                    }

                    // The supervisor pass starts only after every staff row, including ones later
                    // in the file, has gone through ImportStaffRow, so no supervisor link is made
                    // before both staff rows have been imported.
                    foreach (DataRow Staff_Row in conversionFile.Staff.Table.Rows)
                    {
                        CheckAbort();

                        // A staff row without a supervisor is still reported under
                        // StaffSupervisor, with the extra false argument, so that count advances
                        // once per staff row and matches the total announced at the start.
                        if (Staff_Row.IsNull(conversionFile.Staff.Columns.supervisor_staff_id))
                        {
                            IndicateProgress(Staff_Row, "StaffSupervisor", false);
                            continue;
                        }

                        ImportStaffSupervisorRow(Staff_Row);
                        IndicateProgress(Staff_Row, "StaffSupervisor");
                    }

                    // Rates are imported last, after the billing rate descriptions were stored as
                    // Billing_Rate_Type entries and after every staff row exists.
                    foreach (DataRow Staff_Row in conversionFile.Staff.Table.Rows)
                    {
                        CheckAbort();

                        ImportStaffRates(Staff_Row);
                    }

                    // The description loop above never calls IndicateProgress. Rate rows whose
                    // error is still exactly RowErrorNotImported after ImportStaffRates are
                    // therefore counted here, while rows with any other error text are not
                    // reported in this loop.
                    foreach (DataRow Staff_Billing_Rate_Row in conversionFile.StaffBillingRate.Table.Rows)
                    {
                        if (Staff_Billing_Rate_Row.RowError == RowErrorNotImported)
                        {
                            IndicateProgress(Staff_Billing_Rate_Row);
                        }
                    }

                    // Both tables are cleared only here, because the loop just above still reads
                    // the rate rows' RowError after the staff passes.
                    conversionFile.StaffBillingRate.Table.Clear();
                    conversionFile.Staff.Table.Clear();
                }

                #endregion

                #region Activity

                // Activities are imported after staff, groupings and firm data.
                if (conversionFile.Activity.TableObj.RecordCount > 0)
                {
                    conversionFile.Activity.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Activity_Row in conversionFile.Activity.Table.Rows)
                    {
                        CheckAbort();
                        ImportActivityRow(Activity_Row);
                        IndicateProgress(Activity_Row);
                    }

                    conversionFile.Activity.Table.Clear();
                }

                #endregion

                #region StaffBenefit

                // Staff benefits are imported before their entries in the next section.
                if (conversionFile.StaffBenefit.TableObj.RecordCount > 0)
                {
                    conversionFile.StaffBenefit.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Staff_Benefit_Row in conversionFile.StaffBenefit.Table.Rows)
                    {
                        CheckAbort();
                        ImportStaffBenefitRow(Staff_Benefit_Row);
                        IndicateProgress(Staff_Benefit_Row);
                    }

                    conversionFile.StaffBenefit.Table.Clear();
                }

                #endregion

                #region StaffBenefitEntry

                if (conversionFile.StaffBenefitEntry.TableObj.RecordCount > 0)
                {
                    conversionFile.StaffBenefitEntry.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Staff_Benefit_Entry_Row in conversionFile.StaffBenefitEntry.Table.Rows)
                    {
                        CheckAbort();
                        ImportStaffBenefitEntryRow(Staff_Benefit_Entry_Row);
                        IndicateProgress(Staff_Benefit_Entry_Row);
                    }

                    conversionFile.StaffBenefitEntry.Table.Clear();
                }

                #endregion

                #region StaffTargetRange

                // Target ranges are streamed through a SortedXmlFileEnumerator ordered by
                // staff_id, then to_date, instead of being loaded whole. Each staff member's
                // ranges therefore arrive together and in date order, and NextCurrent returning
                // null ends the loop, which also covers an empty table without a RecordCount
                // guard.
                using (var stfTgtRangeEnum =
                           new SortedXmlFileEnumerator(
                               conversionFile.StaffTargetRange.TableObj,
                               conversionFile.StaffTargetRange.Columns.staff_id,
                               conversionFile.StaffTargetRange.Columns.to_date))
                {
                    DataRow Staff_Target_Range_Row;

                    while ((Staff_Target_Range_Row = stfTgtRangeEnum.NextCurrent()) != null)
                    {
                        CheckAbort();
                        ImportStaffTargetRangeRow(Staff_Target_Range_Row);
                        IndicateProgress(Staff_Target_Range_Row);
                        // Unlike the other sections, the table is cleared once per row inside the
                        // loop rather than once after it.
                        conversionFile.StaffTargetRange.Table.Clear();
                    }
                }

                #endregion

                #region BankAccount

                if (conversionFile.BankAccount.TableObj.RecordCount > 0)
                {
                    conversionFile.BankAccount.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Bank_Account_Row in conversionFile.BankAccount.Table.Rows)
                    {
                        CheckAbort();
                        // Bank accounts use the grouping import with explicit source columns:
                        // bank_account_id feeds the id field and bank_account_description feeds
                        // the description.
                        ImportGroupingRow(Bank_Account_Row, "Bank_Account",
                            BankAccountEntity.BankAccountId, BankAccountEntity.Description,
                            conversionFile.BankAccount.Columns.bank_account_id.ColumnName,
                            conversionFile.BankAccount.Columns.bank_account_description.ColumnName);

                        IndicateProgress(Bank_Account_Row);
                    }

                    conversionFile.BankAccount.Table.Clear();
                }

                #endregion

                #region StandardText

                if (conversionFile.StandardText.TableObj.RecordCount > 0)
                {
                    conversionFile.StandardText.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Standard_Text_Row in conversionFile.StandardText.Table.Rows)
                    {
                        CheckAbort();
                        // For standard texts, the description column feeds the LongDescription
                        // field rather than a short description.
                        ImportGroupingRow(Standard_Text_Row, "Standard_Text",
                            StandardTextEntity.StandardTextId, StandardTextEntity.LongDescription,
                            conversionFile.StandardText.Columns.standard_text_id.ColumnName,
                            conversionFile.StandardText.Columns.standard_text_description.ColumnName);

                        IndicateProgress(Standard_Text_Row);
                    }

                    conversionFile.StandardText.Table.Clear();
                }

                #endregion

                #region Client
                if (conversionFile.Client.TableObj.RecordCount > 0)
                {
                    // We only expect one tb statement per client and report type.
                    // Note that the conversion data file from v2.11 clearly has a flaw here because the Client_To_SentReport key includes client key which is redundant and useless.
                    var reportDefs = new TwoKeyLookup<ReportType, string, int?>(_dataService, Entities.ReportDefinition.Restrict(Fields.ParentReportDefinitionKey.IsNull()),
                        Fields.ReportTypeKey, Fields.Description, Fields.ReportDefinitionKey);

                    // reportDefs is built once just above. It maps report type and description to
                    // the key of a top-level report definition (one with no parent), and every
                    // ImportClientRow call shares it.
                    conversionFile.Client.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Client_Row in conversionFile.Client.Table.Rows)
                    {
                        CheckAbort();
                        ImportClientRow(Client_Row, reportDefs);
                        IndicateProgress(Client_Row);
                    }

                    // Principals are linked in a second pass, after every client row has been
                    // imported, and are reported under ClientPrincipal to match the second total
                    // announced at the start.
                    foreach (DataRow Client_Row in conversionFile.Client.Table.Rows)
                    {
                        CheckAbort();
                        ImportClientPrincipalRow(Client_Row);
                        IndicateProgress(Client_Row, "ClientPrincipal");
                    }

                    conversionFile.Client.Table.Clear();
                }
                #endregion

                // One ReaderWriterLockSlim is shared by the engagement template and engagement
                // imports and is disposed once both finish. Both row import methods receive it,
                // and the engagement loop also takes it around progress reporting.
                using (ReaderWriterLockSlim globalRowLock = new ReaderWriterLockSlim())
                {
                    #region EngagementTemplate

                    if (conversionFile.EngagementTemplate.TableObj.RecordCount > 0)
                    {
                        conversionFile.EngagementTemplate.TableObj.LoadXmlRecords(HandleXmlError);

                        // Sort by description so we don't send hundreds of redundant queries.
                        foreach (DataRow Engagement_Template_Row in conversionFile.EngagementTemplate.Table.Select(
                            string.Empty, conversionFile.Engagement.Columns.recurring_bill_description.ColumnName))
                        {
                            CheckAbort();
                            // Every template row goes to ImportEngagementTemplateRow in the order
                            // of the recurring bill description column. There is no previousValue
                            // check here, unlike the Engagement section.
                            ImportEngagementTemplateRow(Engagement_Template_Row, globalRowLock);
                            IndicateProgress(Engagement_Template_Row);
                        }

                        conversionFile.EngagementTemplate.Table.Clear();
                    }

                    #endregion

                    #region Project Template

                    // Project templates are imported first, then their entities, extensions and
                    // task templates, each set only after the one before it has finished.
                    if (conversionFile.ProjectTemplate.TableObj.RecordCount > 0)
                    {
                        conversionFile.ProjectTemplate.TableObj.LoadXmlRecords(HandleXmlError);

                        foreach (DataRow Project_Template_Row in conversionFile.ProjectTemplate.Table.Rows)
                        {
                            CheckAbort();
                            ImportProjectTemplateRow(Project_Template_Row);
                            IndicateProgress(Project_Template_Row);
                        }

                        conversionFile.ProjectTemplate.Table.Clear();
                    }

                    if (conversionFile.ProjectTemplateEntity.TableObj.RecordCount > 0)
                    {
                        conversionFile.ProjectTemplateEntity.TableObj.LoadXmlRecords(HandleXmlError);

                        foreach (DataRow prjTmpltEntityRow in conversionFile.ProjectTemplateEntity.Table.Rows)
                        {
                            CheckAbort();
                            ImportProjectTemplateEntityRow(prjTmpltEntityRow);
                            IndicateProgress(prjTmpltEntityRow);
                        }

                        conversionFile.ProjectTemplateEntity.Table.Clear();
                    }

                    if (conversionFile.ProjectTemplateExtension.TableObj.RecordCount > 0)
                    {
                        conversionFile.ProjectTemplateExtension.TableObj.LoadXmlRecords(HandleXmlError);

                        // Sorting by template id, then month, then day hands each template's
                        // extensions to ImportProjectTemplateExtensionRow grouped together and in
                        // calendar order.
                        foreach (DataRow prjTmpltXtenRow in conversionFile.ProjectTemplateExtension.Table.Select(string.Empty,
                            conversionFile.ProjectTemplateExtension.Columns.project_template_id.ColumnName + ", "
                            + conversionFile.ProjectTemplateExtension.Columns.extension_month.ColumnName + ", "
                            + conversionFile.ProjectTemplateExtension.Columns.extension_day
                        ))
                        {
                            CheckAbort();
                            ImportProjectTemplateExtensionRow(prjTmpltXtenRow);
                            IndicateProgress(prjTmpltXtenRow);
                        }

                        conversionFile.ProjectTemplateExtension.Table.Clear();
                    }

                    if (conversionFile.TaskTemplate.TableObj.RecordCount > 0)
                    {
                        conversionFile.TaskTemplate.TableObj.LoadXmlRecords(HandleXmlError);

                        foreach (DataRow tskTmpltRow in conversionFile.TaskTemplate.Table.Rows)
                        {
                            CheckAbort();
                            ImportTaskTemplateRow(tskTmpltRow);
                            IndicateProgress(tskTmpltRow);
                        }

                        conversionFile.TaskTemplate.Table.Clear();
                    }

                    #endregion

                    #region Engagement

                    if (conversionFile.Engagement.TableObj.RecordCount > 0)
                    {
                        conversionFile.Engagement.TableObj.LoadXmlRecords(HandleXmlError);

                        // previousValue still holds the last billing rate description at this
                        // point. Resetting it makes the first engagement description always count
                        // as new.
                        previousValue = null;

                        // Sort by description so we don't send hundreds of redundant queries.
                        foreach (DataRow Engagement_Row in conversionFile.Engagement.Table.Select(string.Empty,
                            conversionFile.Engagement.Columns.recurring_bill_description.ColumnName))
                        {
                            CheckAbort();

                            // Only the first row of each run of equal recurring bill descriptions
                            // creates a Recurring_Bill entry, and null descriptions create none.
                            // For null, Monthly, Monthly, Quarterly, two entries are made. These
                            // rows are not reported here; the pass below reports every engagement
                            // row.
                            if (previousValue != Engagement_Row[conversionFile.Engagement.Columns.recurring_bill_description].ToString()
                                && !Engagement_Row.IsNull(conversionFile.Engagement.Columns.recurring_bill_description))
                            {
                                ImportGroupingRow(Engagement_Row, "Recurring_Bill",
                                    RecurringBillEntity.Description, RecurringBillEntity.Description,
                                    conversionFile.Engagement.Columns.recurring_bill_description.ColumnName,
                                    conversionFile.Engagement.Columns.recurring_bill_description.ColumnName);

                                previousValue = Engagement_Row[conversionFile.Engagement.Columns.recurring_bill_description].ToString();
                            }
                        }

                        // Engagement rows are imported only after all their recurring bills exist,
                        // by handing every loaded row, in table order, to Parallel.Run.
                        Parallel.Run(conversionFile.Engagement.Table.Rows.Cast<DataRow>(), globalRow =>
                        {

                            CheckAbort();
                            ImportEngagementRow(globalRow, globalRowLock);
                            try
                            {
                                // IndicateProgress runs under the write lock of the same
                                // globalRowLock that ImportEngagementRow receives. Progress
                                // reporting is therefore serialized against any other holder of
                                // that lock, and the finally always releases it.
                                globalRowLock.EnterWriteLock();

                                IndicateProgress(globalRow);
                            }
                            finally
                            {
                                globalRowLock.ExitWriteLock();
                            }
                        });

                        // The engagement rows are cleared only after Parallel.Run returns, when
                        // every row has been handled.
                        conversionFile.Engagement.Table.Clear();
                    }

                    #endregion
                }

                #region Project, Project_Extension, Task


                // Ends as the last project row read, or stays null when there are none, and is
                // passed to UpdateNonRecurringScheduleItemSeries after the project loop.
                DataRow lastProjectRow = null;

                // Loaded after the engagement section has finished. Lookup maps an engagement
                // template key and a client key to the engagement key, and the sheet entry import
                // reuses the same lookup later.
                var engagementKeys = _keys.LoadEngagementKeys();

                // Five sorted streams are merged. Projects drive the loop by project number;
                // extension and task rows are consumed while their project number matches; the
                // project and task staff assignment streams, also ordered by staff id, are handed
                // to ImportProjectRow and ImportTaskRow.
                using (SortedXmlFileEnumerator projectEnumerator =
                       new SortedXmlFileEnumerator(
                           conversionFile.Project.TableObj,
                           conversionFile.Project.Columns.project_number)
                      )
                using (SortedXmlFileEnumerator projectExtensnEnum =
                       new SortedXmlFileEnumerator(
                           conversionFile.ProjectExtension.TableObj,
                           conversionFile.ProjectExtension.Columns.project_number)
                      )
                using (SortedXmlFileEnumerator taskEnumerator =
                       new SortedXmlFileEnumerator(
                           conversionFile.Task.TableObj,
                           conversionFile.Task.Columns.project_number, conversionFile.Task.Columns.task_number)
                      )
                using (SortedXmlFileEnumerator projectNrStfEnumr =
                       new SortedXmlFileEnumerator(
                           conversionFile.ProjectStaffAssignment.TableObj,
                           conversionFile.ProjectStaffAssignment.Columns.project_number, conversionFile.ProjectStaffAssignment.Columns.staff_id)
                      )
                using (SortedXmlFileEnumerator taskNrStfEnumr =
                       new SortedXmlFileEnumerator(
                           conversionFile.TaskStaffAssignment.TableObj,
                           conversionFile.TaskStaffAssignment.Columns.project_number, conversionFile.TaskStaffAssignment.Columns.task_number, conversionFile.TaskStaffAssignment.Columns.staff_id)
                      )
                {
                    // The three driven streams are primed with their first rows. After that, each
                    // stream is advanced only once its current row has been handled.
                    DataRow Project_Row = projectEnumerator.NextCurrent();
                    DataRow projExtnRow = projectExtensnEnum.NextCurrent();
                    DataRow Task_Row = taskEnumerator.NextCurrent();

                    // Collects the rows of one commit and is given PrepareScheduleItemSeriesTable
                    // and OnSuccessfulProjectCommit as callbacks. It is replaced by a fresh
                    // instance after each intermediate commit.
                    var batchCommitData = new BatchCommitData(
                        PrepareScheduleItemSeriesTable,
                        OnSuccessfulProjectCommit);

                    // The in-memory dataset gets the project model schema and the invariant
                    // culture, so values are not formatted by the user's locale.
                    DataSet dataSet = new System.Data.DataSet { Locale = CultureInfo.InvariantCulture };
                    ProjectModel.FillSchema(dataSet, _dataService);
                    dataSet.EnforceConstraints = false; // Could stay off but doesn't matter for the purpose of testing.
                    dataSet.Tables["Task"].ExtendedProperties.Add("import_in_progress", true); // RBC code requires this for proper initialization.

                    // These indexes count down from zero to give new rows distinct negative
                    // positions within a batch. The first project gets index -1 and the second -2,
                    // while the first extension in the batch gets projIdx -1 whatever project it
                    // belongs to. All three restart at zero after each intermediate commit.
                    int index = 0;
                    int projIdx = 0;
                    int taskIdx = 0;

                    // The batch size can be overridden with the ImportBatchSizeProject config key
                    // and otherwise falls back to _defaultBatchSize.
                    int batchImportSizeProject = AppConfigFile.GetKeyData(
                        "ImportBatchSizeProject",
                        _defaultBatchSize
                        );

                    while (Project_Row != null)
                    {
                        // The size check runs before each project, so a project's rows are never
                        // split across commits. With a size of 100, a count of 98 and a project
                        // adding 5 entries, 103 are committed before the following project starts.
                        if (batchCommitData.DatabaseRows.Count() >= batchImportSizeProject) // attempt to prevent timeout for long imports
                        {
                            CommitEntries(dataSet, batchCommitData);

                            // The old dataset is cleared and then replaced. The new one needs its
                            // schema and the Task extended property set again, because both belong
                            // to the old dataset's tables.
                            dataSet.Clear();

                            batchCommitData = new BatchCommitData(
                                PrepareScheduleItemSeriesTable,
                                OnSuccessfulProjectCommit);

                            dataSet = new System.Data.DataSet { Locale = CultureInfo.InvariantCulture };
                            ProjectModel.FillSchema(dataSet, _dataService);
                            dataSet.Tables["Task"].ExtendedProperties.Add("import_in_progress", true); // RBC code requires this for proper initialization.
                            index = 0;
                            projIdx = 0;
                            taskIdx = 0;
                        }

                        index--; // for the sake of error indicators
                        CheckAbort();

                        // Despite its name, clientCurrent holds the project number. The extension
                        // and task streams below are matched against it.
                        int clientCurrent = Convert.ToInt32(Project_Row[conversionFile.Project.Columns.project_number],
                            CultureInfo.InvariantCulture);
                        DateTime? projectDate;
                        // The client and engagement ids are resolved to keys. engagementKey is -1
                        // when no engagement exists for that template and client pair.
                        object clientId = CoalesceToDefault(Project_Row, conversionFile.Project.Columns.client_id);
                        int clientKey = (int)_keys.FindClientKey(clientId);
                        object engagementId = CoalesceToDefault(Project_Row, conversionFile.Project.Columns.engagement_id);
                        int engagementTemplateKey = (int)_keys.FindEngagementTemplateKey(engagementId);
                        int engagementKey = engagementKeys.Lookup(engagementTemplateKey, clientKey, -1);
                        // Opens a new row set, so this project's rows and those of its extensions
                        // and tasks are grouped together in batchCommitData.
                        batchCommitData.AppendNewRowSet();

                        int engageKey;
                        // projectDate, produced by ImportProjectRow, is passed on to every task of
                        // this project below.
                        ImportProjectRow(Project_Row, dataSet, index, out projectDate, out engageKey, projectNrStfEnumr, clientKey, engagementKey, batchCommitData);

                        // These Project_Extension rows are optional.
                        while (projExtnRow != null && Convert.ToInt32(projExtnRow[conversionFile.ProjectExtension.Columns.project_number], CultureInfo.InvariantCulture) < clientCurrent)
                        {
                            CheckAbort();
                            // Both streams are ascending by project number, so an extension below
                            // the current project number has no project row left to match. It is
                            // marked not imported and skipped.
                            projExtnRow.RowError = RowErrorNotImported;
                            projExtnRow = projectExtensnEnum.NextCurrent();
                        }

                        // Every extension with the current project number is imported against it.
                        // With projects 5 and 8 and extensions 3, 5, 5, 9: at project 5 the 3 is
                        // skipped and both 5s import, at project 8 nothing matches, and the 9 is
                        // left for the loop after the project pass.
                        while (projExtnRow != null && Convert.ToInt32(projExtnRow[conversionFile.ProjectExtension.Columns.project_number], CultureInfo.InvariantCulture) == clientCurrent)
                        {
                            CheckAbort();
                            projIdx--;
                            ImportProjectExtensionRow(dataSet, projExtnRow, index, projIdx, batchCommitData);
                            projExtnRow = projectExtensnEnum.NextCurrent();
                        }

                        // These Task rows are optional.
                        while (Task_Row != null && Convert.ToInt32(Task_Row[conversionFile.Task.Columns.project_number], CultureInfo.InvariantCulture) < clientCurrent)
                        {
                            CheckAbort();
                            // A task below the current project number has no project row. It is
                            // marked not imported and reported at once.
                            Task_Row.RowError = RowErrorNotImported;
                            IndicateProgress(Task_Row);
                            Task_Row = taskEnumerator.NextCurrent();
                        }

                        while (Task_Row != null && Convert.ToInt32(Task_Row[conversionFile.Task.Columns.project_number], CultureInfo.InvariantCulture) == clientCurrent)
                        {
                            CheckAbort();
                            taskIdx--;
                            // Each matching task receives the project's date, client key and
                            // engagement key, and the task staff assignment stream for its
                            // assignments.
                            ImportTaskRow(dataSet, Task_Row, index, projectDate, taskNrStfEnumr, clientKey, engagementKey, taskIdx, batchCommitData);
                            Task_Row = taskEnumerator.NextCurrent();
                        }

                        lastProjectRow = Project_Row;

                        Project_Row = projectEnumerator.NextCurrent();
                    }

                    // Commits whatever the last batch collected, including the case where no
                    // project rows existed.
                    CommitEntries(dataSet, batchCommitData);

                    // Extensions with project numbers beyond the last project are never matched in
                    // the loop. They are marked not imported and reported here.
                    while (projExtnRow != null)
                    {
                        CheckAbort();
                        projExtnRow.RowError = RowErrorNotImported;
                        IndicateProgress(projExtnRow);
                        projExtnRow = projectExtensnEnum.NextCurrent();
                    }

                    // Likewise, tasks beyond the last project number are marked not imported and
                    // reported.
                    while (Task_Row != null)
                    {
                        CheckAbort();
                        Task_Row.RowError = RowErrorNotImported;
                        IndicateProgress(Task_Row);
                        Task_Row = taskEnumerator.NextCurrent();
                    }

                    // Staff assignment rows still left in these streams were not consumed by
                    // ImportProjectRow or ImportTaskRow, so they are marked not imported.
                    DataRow prjNrStfRow = projectNrStfEnumr.NextCurrent();

                    while (prjNrStfRow != null)
                    {
                        CheckAbort();
                        prjNrStfRow.RowError = RowErrorNotImported;
                        IndicateProgress(prjNrStfRow);
                        prjNrStfRow = projectNrStfEnumr.NextCurrent();
                    }

                    DataRow tskNrStfRow = taskNrStfEnumr.NextCurrent();
                    while (tskNrStfRow != null)
                    {
                        CheckAbort();
                        tskNrStfRow.RowError = RowErrorNotImported;
                        IndicateProgress(tskNrStfRow);
                        tskNrStfRow = taskNrStfEnumr.NextCurrent();
                    }
                }
                #endregion

                #region RBC Scheduling

                // Runs once, after every project batch has been committed, using the last project
                // row read, which may be null.
                UpdateNonRecurringScheduleItemSeries(lastProjectRow);

                #endregion

                #region Additional Contacts

                // Additional contacts are imported after clients, staff and projects have all been
                // processed.
                if (conversionFile.AdditionalContact.TableObj.RecordCount > 0)
                {
                    conversionFile.AdditionalContact.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Additional_Contact_Row in conversionFile.AdditionalContact.Table.Rows)
                    {
                        CheckAbort();
                        ImportAdditionalContactRow(Additional_Contact_Row);
                        IndicateProgress(Additional_Contact_Row);
                    }

                    conversionFile.AdditionalContact.Table.Clear();
                }

                #endregion

                #region Ledger_Entry

                // Ledger entries are streamed record by record from each import file rather than
                // loaded whole.
                if (conversionFile.LedgerEntry.TableObj.RecordCount > 0)
                {
                    var ledgerEntryTableObject = conversionFile.LedgerEntry.TableObj;

                    int batchImportSize = AppConfigFile.GetKeyData(
                        "ImportBatchSizeLedgerEntry",
                        _defaultBatchSize
                        );

                    // Each import file gets its own dataset and batch dictionary, so a batch never
                    // spans two files, and the last rows of each file are committed when that file
                    // ends.
                    foreach (string ledgerEntryFileName in ledgerEntryTableObject.ImportFiles)
                    {
                        using (
                            var ledgerEntryXmlTableEnumerator = new XmlTableEnumerator(ledgerEntryFileName)
                        )
                        {
                            Dictionary<int, DataRow> batchRows = new Dictionary<int, DataRow>();
                            var dataSet = new System.Data.DataSet { Locale = CultureInfo.InvariantCulture };

                            // The schema holds Ledger_Entry and Ledger_Entry_Service_Charge,
                            // linked from ledger_entry_KEY to the service charge's ledger entry
                            // key, plus an extra import_in_progress column on Ledger_Entry.
                            LedgerEntryEntity.Instance.FillSchema(dataSet, false);
                            dataSet.Tables["Ledger_Entry"].Columns.Add("import_in_progress");
                            LedgerEntryServiceChargeEntity.Instance.FillSchema(dataSet, false);
                            DataSetTools.AddRelation(dataSet, "Ledger_Entry", "ledger_entry_KEY",
                                "Ledger_Entry_Service_Charge", LedgerEntryServiceChargeEntity.ServiceChargeLedgerEntryKey);

                            while (ledgerEntryXmlTableEnumerator.MoveNext())
                            {
                                // A full batch is committed and emptied before the next record is
                                // read, so each batch holds at most batchImportSize rows.
                                if (batchRows.Count >= batchImportSize)
                                {
                                    CommitEntries(dataSet, batchRows, "Ledger_Entry", "ledger_entry_KEY");
                                    dataSet.Clear();
                                    batchRows.Clear();
                                }

                                DataRow Ledger_Entry_Row = ledgerEntryTableObject.LoadRecord((XmlTableRecord)ledgerEntryXmlTableEnumerator.Current);
                                CheckAbort();
                                ImportLedgerEntryRow(dataSet, Ledger_Entry_Row);
                                // Rows are keyed by ledger_entry_KEY. A key repeated within one
                                // batch makes Dictionary.Add throw, which the general catch
                                // reports as an unexpected error that ends the import.
                                batchRows.Add(Ledger_Entry_Row.Field<int>(conversionFile.LedgerEntry.Columns.ledger_entry_KEY), Ledger_Entry_Row);
                            }

                            CommitEntries(dataSet, batchRows, "Ledger_Entry", "ledger_entry_KEY");
                        }
                    }
                }

                #endregion

                // Sends progress between the ledger and sheet entry sections.
                SendProgress();

                #region Sheet Entries

                if (conversionFile.SheetEntry.TableObj.RecordCount > 0)
                {
                    // Number-to-key lookups for projects and tasks are built once from the
                    // database, and progress is sent after each one is built.
                    var projectNrToProjKey = new OneKeyLookup<int, int>(_dataService, Entities.Project, Fields.ProjectNumber, Fields.ProjectKey);
                    SendProgress();
                    var taskNrToTaskKey = new OneKeyLookup<int, int>(_dataService, Entities.Task, Fields.TaskNumber, Fields.TaskKey);
                    SendProgress();
                    var sheetEntryTableObject = conversionFile.SheetEntry.TableObj;

                    // error 211 - incorrect conversion data files from Practice 6.0
                    // The _sheetEntryNumberToKeyMap dictionary ensures unique keys by mapping multiple entry_numbers to the same key.
                    // All sheet entries using any of the alternative entry_numbers will reference the same key.
                    _sheetEntryNumberToKeyMap = PrepareSheetEntryNumberToSheetEntryKeyMap(path, sheetEntryTableObject);

                    // error 532 - avoiding a primary key violation that couldn't be detected with ServerCheckConstraints and that these customers didn't catch with DBCC CHECKDB (eftBADINDEX).
                    var keyAlreadyExists = new HashSet<int>();

                    // Only the key column of the existing sheet entries is queried; it fills the
                    // set that is checked before each insert.
                    foreach (DataRow existingRow in _dataService.QueryTable(Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey)).Rows)
                    {
                        keyAlreadyExists.Add(existingRow.Field<int>(0)); // Don't use SheetEntry.SheetEntryKey because we want to be able to return primitive int and not int? from the generic Field<int>(string column) method.
                    }

                    // error 211 - incorrect conversion data files from Practice 6.0
                    var wrongRows = new HashSet<int>();

                    // The batch size can be overridden with the ImportBatchSizeSheetEntry config
                    // key.
                    int batchImportSize = AppConfigFile.GetKeyData(
                        "ImportBatchSizeSheetEntry",
                        _defaultBatchSize
                        );

                    foreach (string sheetEntryFileName in sheetEntryTableObject.ImportFiles)
                    {
                        using (
                            var sheetEntryXmlTableEnumerator = new XmlTableEnumerator(sheetEntryFileName)
                        )
                        {
                            Dictionary<int, DataRow> batchRows = new Dictionary<int, DataRow>();
                            var dataSet = new System.Data.DataSet { Locale = CultureInfo.InvariantCulture };

                            SheetEntryEntity.Instance.FillSchema(dataSet, false);
                            var sheetEntryDataTable = dataSet.Tables["Sheet_Entry"];
                            sheetEntryDataTable.Columns.Add("import_in_progress");

                            while (sheetEntryXmlTableEnumerator.MoveNext())
                            {
                                if (batchRows.Count >= batchImportSize)
                                {
                                    CommitEntries(dataSet, batchRows, "Sheet_Entry", "sheet_entry_KEY");
                                    dataSet.Clear();
                                    batchRows.Clear();
                                    conversionFile.SheetEntry.Table.Clear(); // error 509913 - prevent memory leak
                                }

                                DataRow Sheet_Entry_Row = sheetEntryTableObject.LoadRecord((XmlTableRecord)sheetEntryXmlTableEnumerator.Current);
                                CheckAbort();
                                int sheetEntryNr = Sheet_Entry_Row.Field<int>(conversionFile.SheetEntry.Columns.sheet_entry_number);
                                // The map is expected to hold every entry number in the file; the
                                // dictionary indexer throws KeyNotFoundException for a number it
                                // lacks.
                                int sheetEntryKey = _sheetEntryNumberToKeyMap[sheetEntryNr];

                                if (keyAlreadyExists.Contains(sheetEntryKey))
                                {
                                    // Don't even attempt to send the row to the database because we know it will result in a primary key violation.
                                    IndicateProgress(Sheet_Entry_Row);
                                    // The not-imported marker is removed after the row is
                                    // reported, and the row is then dropped from its table.
                                    // wrongRows is a set, so several rows with the same entry
                                    // number count once.
                                    Sheet_Entry_Row.RowError = Sheet_Entry_Row.RowError.Replace(RowErrorNotImported, "");
                                    Sheet_Entry_Row.Table.Rows.Remove(Sheet_Entry_Row);
                                    wrongRows.Add(sheetEntryNr);
                                    continue;
                                }

                                // Rows pass the shared engagement lookup and the project and task
                                // lookups, and are batched under their mapped sheet entry key.
                                ImportSheetEntryRow(sheetEntryDataTable, Sheet_Entry_Row, sheetEntryKey, engagementKeys, projectNrToProjKey, taskNrToTaskKey);
                                batchRows.Add(sheetEntryKey, Sheet_Entry_Row);
                            }

                            CommitEntries(dataSet, batchRows, "Sheet_Entry", "sheet_entry_KEY");
                            conversionFile.SheetEntry.Table.Clear(); // error 509913 - prevent memory leak
                        }
                    }

                    // error 211 - incorrect conversion data files from Practice 6.0
                    if (wrongRows.Any())
                    {
                        // The count in the message is the number of distinct skipped entry
                        // numbers, not the number of skipped rows.
                        string message = StringFormatter.Format(
                            MainStrings.ConversionDataImportFacade_SkippedSheetEntryRows,
                            Formatter.FormatInteger(wrongRows.Count));

                        CreateStatusMessage(message);
                    }
                }

                #endregion

                #region Invoice

                // Invoices are handed whole to ImportSortedInvoiceRows, which is only called on a
                // sorted table object.
                if (conversionFile.Invoice.TableObj.RecordCount > 0)
                {
                    var tableObject = conversionFile.Invoice.TableObj;

                    if (tableObject.RecordCount > 0) // error 509913 - prevent memory leak
                    {
                        if (tableObject.IsSorted)
                        {
                            ImportSortedInvoiceRows(tableObject);
                        }
                        else
                        {
                            // This exception is caught by the general catch below, so an unsorted
                            // invoice table ends the import with the unexpected-error message.
                            throw new InvalidOperationException($"Invoice, Billing_Decision and Billing_Decision_Taxing_Authority didn't get sorted.");
                        }
                    }
                }

                #endregion

                #region Custom_Field

                // Custom fields and groupings are imported before the custom values that refer to
                // them.
                if (conversionFile.CustomField.TableObj.RecordCount > 0)
                {
                    conversionFile.CustomField.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Custom_Field_Row in conversionFile.CustomField.Table.Rows)
                    {
                        CheckAbort();
                        ImportCustomFieldRow(Custom_Field_Row);
                        IndicateProgress(Custom_Field_Row);
                    }

                    conversionFile.CustomField.Table.Clear();
                }

                #endregion

                #region Custom_Grouping

                if (conversionFile.CustomGrouping.TableObj.RecordCount > 0)
                {
                    conversionFile.CustomGrouping.TableObj.LoadXmlRecords(HandleXmlError);

                    foreach (DataRow Custom_Grouping_Row in conversionFile.CustomGrouping.Table.Rows)
                    {
                        CheckAbort();
                        ImportCustomGroupingRow(Custom_Grouping_Row);
                        IndicateProgress(Custom_Grouping_Row);
                    }

                    conversionFile.CustomGrouping.Table.Clear();
                }

                #endregion

                #region CustomValues

                var customValueTableObject = conversionFile.CustomValue.TableObj;

                if (customValueTableObject.RecordCount > 0)
                {
                    // The lookups are built lazily, only when the first Project or Task value is
                    // met. Both map numbers to ScheduleItemKey rather than to the project or task
                    // key.
                    var lazyProjNrToProjKey = new Lazy<OneKeyLookup<int, int>>(() =>
                        new OneKeyLookup<int, int>(_dataService, Entities.Project, Fields.ProjectNumber, Fields.ScheduleItemKey));
                    var lazyTaskNrToTaskKey = new Lazy<OneKeyLookup<int, int>>(() =>
                        new OneKeyLookup<int, int>(_dataService, Entities.Task, Fields.TaskNumber, Fields.ScheduleItemKey));

                    // Unlike the ledger and sheet entry sections, one dataset and batch dictionary
                    // are shared by all import files, so a batch can span files.
                    var dataSet = new System.Data.DataSet { Locale = CultureInfo.InvariantCulture };
                    Dictionary<int, DataRow> batchRows = new Dictionary<int, DataRow>();

                    CustomValueEntity.Instance.FillSchema(dataSet, false);
                    var valueTable = dataSet.Tables[0];
                    var columns = valueTable.Columns;
                    // With this composite key, the in-memory table rejects a second value for the
                    // same field, table and row within one batch.
                    valueTable.PrimaryKey =
                    [
                        columns[CustomValueEntity.CustomFieldKey],
                        columns[CustomValueEntity.TableInformationKey],
                        columns[CustomValueEntity.RowKey]
                    ];

                    int batchImportSize = AppConfigFile.GetKeyData("ImportBatchSizeCustomValue", _defaultBatchSize);

                    foreach (string customValueFileName in customValueTableObject.ImportFiles)
                    {
                        using (
                            var customValueXmlTableEnumerator =
                                new XmlTableEnumerator(customValueFileName)
                        )
                        {
                            while (customValueXmlTableEnumerator.MoveNext())
                            {
                                if (batchRows.Count >= batchImportSize)
                                {
                                    CommitEntries(dataSet, batchRows, "Custom_Value", CustomValueEntity.CustomValueKey);
                                    dataSet.Clear();
                                    batchRows.Clear();
                                }

                                DataRow Custom_Value_Row = customValueTableObject.LoadRecord((XmlTableRecord)customValueXmlTableEnumerator.Current);
                                CheckAbort();

                                // Find the primary key to the table that the custom value belongs to.
                                string tableName = Custom_Value_Row[conversionFile.CustomValue.Columns.type].ToString();
                                object rowKey = DBNull.Value;
                                object sourceRowId = Custom_Value_Row[conversionFile.CustomValue.Columns.id]; // ID or number of row custom value belongs to.

                                // Only a string id is parsed: "42" gives 42, while an empty
                                // string, a non-numeric text or a non-string value such as DBNull
                                // gives -1.
                                if (!int.TryParse(sourceRowId as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out int sourceRowPrimaryKey))
                                    sourceRowPrimaryKey = -1;

                                // The type column names the owning table. Projects and tasks
                                // resolve through the number lookups, sheet entries through the
                                // entry number map, and any other table through _keys.FindKey.
                                if ("Project".Equals(tableName, StringComparison.OrdinalIgnoreCase))
                                {
                                    rowKey = lazyProjNrToProjKey.Value.Lookup(sourceRowPrimaryKey, -1);
                                }
                                else if ("Task".Equals(tableName, StringComparison.OrdinalIgnoreCase))
                                {
                                    rowKey = lazyTaskNrToTaskKey.Value.Lookup(sourceRowPrimaryKey, -1);
                                }
                                else if ("Sheet_Entry".Equals(tableName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // A sheet entry number missing from the map leaves rowKey as
                                    // DBNull, which the check below rejects.
                                    if (_sheetEntryNumberToKeyMap.TryGetValue(sourceRowPrimaryKey,
                                            out int sheetEntryKey))
                                    {
                                        rowKey = sheetEntryKey;
                                    }
                                }
                                else
                                {
                                    // Other tables are searched by the id column derived from the
                                    // table name, using the raw id value rather than the parsed
                                    // number.
                                    rowKey = _keys.FindKey(tableName,
                                        StringTools.GetIdColumnNameFromTableName(tableName), sourceRowId);
                                }

                                // A key that is not an int, or is -1, means the owning row was not
                                // found. The value is then flagged, reported and skipped without
                                // being batched.
                                if (!(rowKey is int keyId) || keyId == -1)
                                {
                                    Custom_Value_Row.RowError += MainStrings.ConversionDataImportFacade_CustomValueDoesNotExist;
                                    IndicateProgress(Custom_Value_Row);
                                    continue;
                                }

                                int? customValueKey = ImportCustomValueRow(dataSet, Custom_Value_Row, tableName, keyId);

                                // When ImportCustomValueRow returns null, the row is neither
                                // batched nor reported in this loop.
                                if (customValueKey is int valueKey)
                                {
                                    batchRows.Add(valueKey, Custom_Value_Row);
                                }
                            }
                        }
                    }

                    // Commits the last batch once all files have been read, then clears the loaded
                    // custom value rows.
                    CommitEntries(dataSet, batchRows, "Custom_Value", CustomValueEntity.CustomValueKey);
                    conversionFile.CustomValue.Table.Clear();
                }

                // The entry number map is needed only by the sheet entry and custom value
                // sections, so it is released here.
                _sheetEntryNumberToKeyMap = null;
                #endregion

                #region Ledger_Entry_Application

                if (conversionFile.LedgerEntryApplication.TableObj.RecordCount > 0)
                {
                    // Ledger entry keys are loaded once after the ledger entries were committed,
                    // and every application row is resolved against them.
                    TwoKeyLookup<int, int, int> ledgerEntryKeys = _keys.LoadLedgerEntryKeys();

                    Dictionary<int, DataRow> batchRows = new Dictionary<int, DataRow>();

                    var dataSet = new System.Data.DataSet { Locale = CultureInfo.InvariantCulture };
                    LedgerEntryApplicationEntity.Instance.FillSchema(dataSet, false);

                    // Unlike the ledger entries themselves, application rows are loaded into
                    // memory all at once.
                    conversionFile.LedgerEntryApplication.TableObj.LoadXmlRecords(HandleXmlError);

                    // This section defaults to batches of 100 instead of _defaultBatchSize.
                    int batchImportSize = AppConfigFile.GetKeyData(
                        "ImportBatchSizeLedgerEntryApplication",
                        100
                        );

                    foreach (DataRow Ledger_Entry_Application_Row in conversionFile.LedgerEntryApplication.Table.Rows)
                    {
                        if (batchRows.Count >= batchImportSize)
                        {
                            CommitEntries(dataSet, batchRows
                                , "Ledger_Entry_Application", LedgerEntryApplicationEntity.LedgerEntryApplicationKey);
                            dataSet.Clear();
                            batchRows.Clear();
                        }

                        CheckAbort();

                        int? ledgerEntryApplicationKey = ImportLedgerEntryApplicationRow(dataSet, Ledger_Entry_Application_Row,
                            ledgerEntryKeys);
                        // A row that yields no key is reported at once. Batched rows are not
                        // reported in this loop.
                        if (ledgerEntryApplicationKey != null)
                        {
                            batchRows.Add(ledgerEntryApplicationKey.Value, Ledger_Entry_Application_Row);
                        }
                        else
                        {
                            IndicateProgress(Ledger_Entry_Application_Row);
                        }
                    }

                    // Commits the final partial batch after the loop ends.
                    CommitEntries(dataSet, batchRows
                        , "Ledger_Entry_Application", LedgerEntryApplicationEntity.LedgerEntryApplicationKey);
                }

                #endregion
            }
            catch (AbortImportException)
            {
                //if user cancels the operation just ignore and report at end
                var msg = MainStrings.ConversionDataImportFacade_UserCanceled;
                // Cancellation is recorded as a status message and a warning. The error summary
                // and result prompt below are still built.
                CreateStatusMessage(msg);
                Logger.Warning(msg);
            }
            catch (Exception ex)
            {
                //document error which is hopefully available in log
                var msg = MainStrings.ConversionDataImportFacade_UnexpectedError + ex;
                // The full exception text is appended to the message and logged wrapped in an
                // InvalidOperationException. Everything after this point still runs.
                CreateStatusMessage(msg);
                Logger.Error(new InvalidOperationException(msg));
            }

            // Progress is sent once more after the try, whether the import finished or was
            // stopped.
            SendProgress();

            StringBuilder builder = new StringBuilder();

            // The table collection of _errors is changed below, so the write lock is held for the
            // whole scan and released in the finally.
            _errorsLock.EnterWriteLock();
            try
            {
                // Tables are walked from the end because some are removed during the loop; walking
                // forward would skip the table that follows each removed one. With tables A
                // (clean) and B (errors), B is appended first and then A is removed.
                for (int tbl = _errors.Tables.Count - 1; tbl >= 0; tbl--)
                {
                    // need to remove all tables with no errors since this is a static variable
                    DataTable t = _errors.Tables[tbl];

                    if (t.HasErrors)
                    {
                        builder.Append(StringFormatter.Format(
                            MainStrings.ConversionDataImportFacade_ErrorInTable,
                            t.TableName,
                            Formatter.FormatInteger(t.GetErrors().Length),
                            Environment.NewLine));
                    }
                    else
                    {
                        _errors.Tables.Remove(t);
                    }
                }
            }
            finally
            {
                _errorsLock.ExitWriteLock();
            }

            // XML load errors from any conversion table also mark the import as incomplete, even
            // when no row errors were recorded.
            bool XMLLoadError = ConversionTableObject.GetLoadErrors(conversionFile.Data).Any();
            var errorFileName = GetErrorFileName();

            // Both operands are plain bools, so the non-short-circuit | gives the same result as
            // ||.
            if (builder.Length > 0 | XMLLoadError)
            {
                // Errors produce a warning prompt listing each table's error count, the error file
                // name and the customer service phone number.
                _result = new PromptEventArgs(
                    StringFormatter.Format(
                        MainStrings.ConversionDataImportFacade_ConversionComplete,
                        builder.ToString(),
                        errorFileName,
                        Environment.NewLine,
                        BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture)),
                    BrandManager.GetProductName())
                {
                    Icon = MessageBoxIcon.Warning
                };
            }
            else
            {
                // With no errors, an information prompt is set as _result.
                _result = new PromptEventArgs(
                    StringFormatter.Format(
                        MainStrings.ConversionDataImportFacade_DataIimportedSuccessfully,
                        BrandManager.GetProductName()))
                {
                    Icon = MessageBoxIcon.Information
                };
            }
        }

        #endregion
    }
}
