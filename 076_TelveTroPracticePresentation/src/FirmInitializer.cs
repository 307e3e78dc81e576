/*
 * Fills a newly created database with starter data in one chosen language, the first time the
 * program meets it. The constructor builds an ordered list of table initializers, each pairing
 * queries for the tables it needs with a callback that edits those rows and a description shown to
 * the user; the DT brand gets one more initializer for education accountancies. Initialize returns
 * early when Firm_Date already holds a period or year row, and otherwise picks a language, by
 * dialog for DT or else the first supported one. The queries of every initializer are loaded into
 * one DataSet, every callback edits that shared set in list order, and a single Update writes the
 * result, with any error shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Reports.CustomLayout;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation {
    /// <summary>
    /// Callers run Initialize with an owner window for its dialogs; it returns false when the user
    /// cancels the language choice or the write reports errors, and true otherwise.
    /// </summary>
    public class FirmInitializer {
        private readonly IDataService _dataService;
        private readonly IWin32Window _owner;
        /// <summary>
        /// Ordered list of initializers; order matters because later callbacks read the Firm row
        /// that the first initializer's query loads and whose schema its callback fills.
        /// </summary>
        private readonly IEnumerable<TableInitializer> _initializers;

        public FirmInitializer([NotNull] IDataService dataService, [NotNull] IWin32Window owner) {
            _dataService = dataService;
            _owner = owner;
            // FirmAndFirmDate must stay first: the ReportDefinition callback reads row 0 of the
            // Firm table and its report definition keys, and every callback runs against the same
            // DataSet in this order.
            _initializers = new Collection<TableInitializer> {
                FirmAndFirmDate(),
                ReportDefinition(),
                DashboardLayout(),
                Office(),
                Contact(),
                Staff(),
                BankAccount(),
                EngagementTemplate(),
                Engagement()
            };
            // For the DT brand only, the education accountancy initializer is appended last, so it
            // runs after the nine shared ones; its empty description adds nothing to the language
            // prompt.
            if (BrandManager.BrandId == "DT") {
                _initializers = _initializers.Concat(DTEducationAccountancy().ToEnumerable());
            }
        }

        /// <summary>
        /// Returns true without touching data when the database already has starter dates;
        /// otherwise a null language, meaning the dialog was cancelled or closed, gives false and
        /// nothing is written.
        /// </summary>
        public bool Initialize() {
            if (!IsFirstUseOfDatabase()) {
                return true;
            }

            // Only the DT brand asks the user; other brands take the first entry of
            // SupportedLanguages, and First throws if that list is empty.
            var selectedLanguage = BrandManager.BrandId == "DT" ? PromptForLanguage() : BrandManager.SupportedLanguages.First();
            return selectedLanguage != null && InitializeLanguageSpecificFields(selectedLanguage);
        }

        /// <summary>
        /// Loads the tables of every initializer that declares queries in one call, so all
        /// callbacks share one DataSet and see each other's tables, e.g. the Report_Definition
        /// callback reads the Firm table loaded for the firm initializer.
        /// </summary>
        private bool InitializeLanguageSpecificFields(CultureInfo language) {
            var existingData = _dataService.QueryTables(_initializers.Where(x => x.TableQueries != null).SelectMany(x => x.TableQueries));
            // Every initializer's callback runs, including ones without queries; callbacks only
            // change rows in memory until the single Update below.
            foreach (var initializer in _initializers) {
                initializer.UpdateTable(language, existingData);
            }

            // One Update sends all changes together; if the write stores none of the Firm_Date
            // rows, the next Initialize still counts as first use and repeats the whole process.
            var result = _dataService.Update(existingData);
            if (result.HasErrors) {
                // The message combines the glossary's singular firm term with the first error
                // found in the DataSet after the failed update.
                MessageBox.Show(
                    _owner,
                    StringFormatter.Format(
                        PresentationStrings.FirmInitializer_Error,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular,
                        Environment.NewLine,
                        DataSetTools.GetFirstError(existingData)),
                    BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the whole Firm table and seeds Firm_Date with four rows, a year and a period each
        /// ending at the previous and at the current boundary; these are the rows
        /// IsFirstUseOfDatabase later looks for.
        /// </summary>
        [NotNull]
        private static TableInitializer FirmAndFirmDate() {
            return new TableInitializer {
                TableQueries = new TableQuery("Firm", Entities.Firm).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    // Firm_Date is not among this initializer's queries, so its schema is filled
                    // into updateSet here with only the key, type and ending date columns before
                    // rows are added.
                    FirmDateEntity.Instance.FillSchema(updateSet,
                        FirmDateEntity.FirmDateKey,
                        FirmDateEntity.FirmDateTypeKey,
                        FirmDateEntity.EndingDate);
                    var firmDate = updateSet.Tables["Firm_Date"];
                    var now = DateTime.Today;
                    // DaysInMonth gives the last day of the month, e.g. 29 for February in a leap
                    // year and 30 for April, so the month end date built below is always valid.
                    var daysInCurrentMonth = DateTime.DaysInMonth(now.Year, now.Month);
                    var currentMonthBeginDate = new DateTime(now.Year, now.Month, 1);
                    var currentMonthEndDate = new DateTime(now.Year, now.Month, daysInCurrentMonth);
                    var currentYearBeginDate = new DateTime(now.Year, 1, 1);
                    var currentYearEndDate = new DateTime(now.Year, 12, 31);
                    var row = firmDate.NewRow();
                    row[FirmDateEntity.FirmDateTypeKey] = FirmDateType.Year;
                    // The day before the first of this year is the last day of the previous year,
                    // so this row closes the previous year and the next row closes the current
                    // one.
                    row[FirmDateEntity.EndingDate] = currentYearBeginDate.AddDays(-1);
                    firmDate.Rows.Add(row);
                    row = firmDate.NewRow();
                    row[FirmDateEntity.FirmDateTypeKey] = FirmDateType.Year;
                    row[FirmDateEntity.EndingDate] = currentYearEndDate;
                    firmDate.Rows.Add(row);
                    row = firmDate.NewRow();
                    row[FirmDateEntity.FirmDateTypeKey] = FirmDateType.Period;
                    // The day before the first of the month closes the previous period; in month 1
                    // this rolls back into month 12 of the previous year.
                    row[FirmDateEntity.EndingDate] = currentMonthBeginDate.AddDays(-1);
                    firmDate.Rows.Add(row);
                    row = firmDate.NewRow();
                    row[FirmDateEntity.FirmDateTypeKey] = FirmDateType.Period;
                    row[FirmDateEntity.EndingDate] = currentMonthEndDate;
                    firmDate.Rows.Add(row);
                    var resourceManager = PresentationStrings.ResourceManager;
                    FirmEntity.Instance.FillSchema(updateSet, false);
                    // Takes the first row the Firm query returned and needs at least one; only
                    // that row is updated.
                    var firmRow = updateSet.Tables["Firm"].Rows[0];
                    // Text fields go through the local SetField, which clips each localized string
                    // to the column's precision.
                    SetField(firmRow, FirmEntity.Name1ColumnDescriptor,
                        resourceManager.GetString("FirmInitializer__Firm__name_1", language));
                    SetField(firmRow, FirmEntity.InvoiceEmailBodyColumnDescriptor,
                        resourceManager.GetString("FirmInitializer__Firm__invoice_email_body", language));
                    SetField(firmRow, FirmEntity.InvoiceEmailSubjectColumnDescriptor,
                        resourceManager.GetString("FirmInitializer__Firm__invoice_email_subject", language));
                    SetField(firmRow, FirmEntity.StatementEmailBodyColumnDescriptor,
                        resourceManager.GetString("FirmInitializer__Firm__statement_email_body", language));
                    SetField(firmRow, FirmEntity.StatementEmailSubjectColumnDescriptor,
                        resourceManager.GetString("FirmInitializer__Firm__statement_email_subject", language));
                    // The firm's current period is the calendar month and its current year the
                    // calendar year containing today, matching the current-period and current-year
                    // Firm_Date rows added above.
                    firmRow.SetField(FirmEntity.PeriodBeginDateColumnDescriptor, currentMonthBeginDate);
                    firmRow.SetField(FirmEntity.PeriodEndDateColumnDescriptor, currentMonthEndDate);
                    firmRow.SetField(FirmEntity.YearBeginDateColumnDescriptor, currentYearBeginDate);
                    firmRow.SetField(FirmEntity.YearEndDateColumnDescriptor, currentYearEndDate);
                    // Currency settings come from brand strings looked up in the current UI
                    // culture, not the chosen data language; the digit count is parsed with the
                    // invariant culture, and a non-numeric brand string makes Convert.ToInt16
                    // throw.
                    firmRow.SetField("currency_symbol", BrandManager.GetString("CurrencySymbol", Formatter.CurrentUICulture));
                    firmRow.SetField("currency_decimal_digits", Convert.ToInt16(BrandManager.GetString("CurrencyDecimalDigits", Formatter.CurrentUICulture), CultureInfo.InvariantCulture));
                },
                DescriptionText = StringFormatter.Format(PresentationStrings.FirmInitializer__Firm__DescriptionText, Environment.NewLine,
                     GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular)
            };
        }

        /// <summary>
        /// Loads only the report definitions the firm points at: the union of Firm's invoice and
        /// statement report definition keys, each renamed to the report definition key so both form
        /// one set for the In restriction.
        /// </summary>
        [NotNull]
        private static TableInitializer ReportDefinition() {
            return new TableInitializer {
                TableQueries = new TableQuery("Report_Definition",
                    Entities.ReportDefinition.Restrict(Fields.ReportDefinitionKey.In(
                    Entities.Firm.DropAllBut(Fields.InvoiceReportDefinitionKey).Rename(Fields.InvoiceReportDefinitionKey, Fields.ReportDefinitionKey).Union(
                    Entities.Firm.DropAllBut(Fields.StatementReportDefinitionKey).Rename(Fields.StatementReportDefinitionKey, Fields.ReportDefinitionKey))))).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    var resourceManager = PresentationStrings.ResourceManager;
                    // Rows.Find searches by the table's primary key, so the schema is filled
                    // before the lookups; a key with no loaded row makes Find return null.
                    ReportDefinitionEntity.Instance.FillSchema(updateSet, false);
                    var firmRow = updateSet.Tables["Firm"].Rows[0];
                    var reportDefinition = updateSet.Tables["Report_Definition"];
                    // The Firm row here is the one loaded for and filled by the firm initializer
                    // earlier in the same DataSet; its two key columns choose which definition
                    // gets the invoice text and layout and which the statement ones.
                    var invoiceReportDefinition = reportDefinition.Rows.Find(firmRow.Field<int>("invoice__report_definition_KEY"));
                    SetReportDefinitionFields(invoiceReportDefinition,
                        resourceManager.GetString("FirmInitializer__Report_Definition__description__DefaultInvoice", language),
                        CustomReportLayout.NewInvoiceLayoutForNewFirm,
                        CustomReportLayout.NewInvoiceLayoutXmlFileName);
                    var statementReportDefinition = reportDefinition.Rows.Find(firmRow.Field<int>("statement__report_definition_KEY"));
                    SetReportDefinitionFields(statementReportDefinition,
                        resourceManager.GetString("FirmInitializer__Report_Definition__description__DefaultStatement", language),
                        CustomReportLayout.NewStatementLayoutForNewFirm,
                        CustomReportLayout.NewStatementLayoutXmlFileName);
                },
                DescriptionText = StringFormatter.Format(PresentationStrings.FirmInitializer__Report_Definition__DescriptionText, Environment.NewLine)
            };
        }

        /// <summary>
        /// Writes a description and both layout values, each clipped to its column's precision by
        /// SetField; the custom layout column receives the new-firm layout and the default layout
        /// column the XML file name.
        /// </summary>
        private static void SetReportDefinitionFields([NotNull] DataRow row, string description, string customReportLayout, string defaultReportLayout) {
            SetField(row, ReportDefinitionEntity.DescriptionColumnDescriptor, description);
            SetField(row, ReportDefinitionEntity.CustomReportLayoutColumnDescriptor, customReportLayout);
            SetField(row, ReportDefinitionEntity.DefaultReportLayoutColumnDescriptor, defaultReportLayout);
        }

        /// <summary>
        /// Loads the four dashboard layouts whose keys are the Client, Firm, Home and Staff layout
        /// types and gives each a localized description and a default layout.
        /// </summary>
        [NotNull]
        private static TableInitializer DashboardLayout() {
            return new TableInitializer {
                TableQueries = new TableQuery("Dashboard_Layout",
                        Entities.DashboardLayout.Restrict(
                        Fields.DashboardLayoutKey.In(DashboardLayoutType.Client,
                            DashboardLayoutType.Firm,
                            DashboardLayoutType.Home,
                            DashboardLayoutType.Staff))).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    var resources = PresentationStrings.ResourceManager;
                    // Layouts come from a second, embedded resource set looked up by the enum
                    // member's name, e.g. DashboardLayoutType.Client reads the resource named
                    // Client in the chosen language.
                    var defaultDashboardLayouts = new ResourceManager("TelveTro.Practice.Presentation.DefaultDashboardLayouts.DefaultDashboardLayouts", Assembly.GetExecutingAssembly());
                    DashboardLayoutEntity.Instance.FillSchema(updateSet, false);
                    var existingData = updateSet.Tables["Dashboard_Layout"];
                    var initialData = existingData.Rows.Find(DashboardLayoutType.Client);
                    // Descriptions are format strings filled with the glossary's singular term
                    // where one applies; the layout text on the next line is set directly with no
                    // clipping to column precision.
                    SetField(initialData, DashboardLayoutEntity.Description, StringFormatter.Format(resources.GetString("FirmInitializer__Dashboard_Layout__description__Client", language), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientMatter).Singular));
                    initialData.SetField(DashboardLayoutEntity.Layout, defaultDashboardLayouts.GetString(DashboardLayoutType.Client.ToString(), language));
                    initialData = existingData.Rows.Find(DashboardLayoutType.Firm);
                    SetField(initialData, DashboardLayoutEntity.Description, StringFormatter.Format(resources.GetString("FirmInitializer__Dashboard_Layout__description__Firm", language), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular));
                    initialData.SetField(DashboardLayoutEntity.Layout, defaultDashboardLayouts.GetString(DashboardLayoutType.Firm.ToString(), language));
                    initialData = existingData.Rows.Find(DashboardLayoutType.Home);
                    // The Home description takes no glossary term, so its resource string is
                    // formatted with no arguments.
                    SetField(initialData, DashboardLayoutEntity.Description, StringFormatter.Format(resources.GetString("FirmInitializer__Dashboard_Layout__description__Home", language)));
                    initialData.SetField(DashboardLayoutEntity.Layout, defaultDashboardLayouts.GetString(DashboardLayoutType.Home.ToString(), language));
                    initialData = existingData.Rows.Find(DashboardLayoutType.Staff);
                    SetField(initialData, DashboardLayoutEntity.Description, StringFormatter.Format(resources.GetString("FirmInitializer__Dashboard_Layout__description__Staff", language), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
                    initialData.SetField(DashboardLayoutEntity.Layout, defaultDashboardLayouts.GetString(DashboardLayoutType.Staff.ToString(), language));
                },
                DescriptionText = PresentationStrings.FirmInitializer__Dashboard_Layout__DescriptionText
            };
        }

        /// <summary>
        /// Loads all contacts and renames the first one whose contact type is Firm; First throws if
        /// no such row was loaded.
        /// </summary>
        private static TableInitializer Contact() {
            return new TableInitializer {
                TableQueries = new TableQuery("Contact",
                        Entities.Contact).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    // Schema is filled on the loaded Contact table for just the name and file-as
                    // columns, the two that SetField clips below.
                    ContactEntity.Instance.FillSchema(updateSet.Tables["Contact"],
                        ContactEntity.NameColumnDescriptor,
                        ContactEntity.FileAsColumnDescriptor);
                    var resources = PresentationStrings.ResourceManager;
                    var defaultFirmContactRow = updateSet.Tables["Contact"].AsEnumerable()
                        .First(r => r.Field<ContactType>("contact_type_KEY") == ContactType.Firm);
                    SetField(defaultFirmContactRow, ContactEntity.NameColumnDescriptor, resources.GetString("FirmInitializer__Contact__name", language));
                    SetField(defaultFirmContactRow, ContactEntity.FileAsColumnDescriptor, resources.GetString("FirmInitializer__Contact__file_as", language));
                },
                DescriptionText = StringFormatter.Format(PresentationStrings.FirmInitializer__Contact__DescriptionText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.FirmContact).Singular)
            };
        }

        /// <summary>
        /// Loads only the key and description of every staff row and gives the first row returned a
        /// localized description.
        /// </summary>
        private static TableInitializer Staff() {
            return new TableInitializer {
                TableQueries = new TableQuery("Staff",
                        Entities.Staff.DropAllBut(Fields.StaffKey, Fields.Description)).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    StaffEntity.Instance.FillSchema(updateSet.Tables["Staff"],
                        StaffEntity.StaffKeyColumnDescriptor, StaffEntity.DescriptionColumnDescriptor);
                    var resources = PresentationStrings.ResourceManager;
                    var staffRow = updateSet.Tables["Staff"].Rows[0];
                    SetField(staffRow, StaffEntity.DescriptionColumnDescriptor, resources.GetString("FirmInitializer__Staff__description", language));
                },
                DescriptionText = StringFormatter.Format(PresentationStrings.FirmInitializer__Staff__DescriptionText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular)
            };
        }

        /// <summary>
        /// Loads the office the firm refers to through its office key and gives it a localized id,
        /// passed through GetId, and a description.
        /// </summary>
        private static TableInitializer Office() {
            return new TableInitializer {
                TableQueries = new TableQuery("Office",
                        Entities.Office.Restrict(Fields.OfficeKey.In(Entities.Firm.DropAllBut(Fields.OfficeKey)))).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    OfficeEntity.Instance.FillSchema(updateSet.Tables["Office"], false);
                    var resources = PresentationStrings.ResourceManager;
                    var officeRow = updateSet.Tables["Office"].Rows[0];
                    SetField(officeRow, OfficeEntity.OfficeId, GetId(resources.GetString("FirmInitializer__Office__office_id", language), language));
                    SetField(officeRow, OfficeEntity.Description, resources.GetString("FirmInitializer__Office__description", language));
                },
                DescriptionText = PresentationStrings.FirmInitializer__Office__DescriptionText
            };
        }

        /// <summary>
        /// Loads all bank accounts and sets the id and description of the first one; indexing
        /// Rows[0] throws if none was returned.
        /// </summary>
        private static TableInitializer BankAccount() {
            return new TableInitializer {
                TableQueries = new TableQuery("Bank_Account",
                        Entities.BankAccount).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    BankAccountEntity.Instance.FillSchema(updateSet.Tables["Bank_Account"], false);
                    var resources = PresentationStrings.ResourceManager;
                    var bankAccountRow = updateSet.Tables["Bank_Account"].Rows[0];
                    SetField(bankAccountRow, BankAccountEntity.BankAccountId, GetId(resources.GetString("FirmInitializer__Bank_Account__bank_account_id", language), language));
                    SetField(bankAccountRow, BankAccountEntity.Description, resources.GetString("FirmInitializer__Bank_Account__description", language));
                },
                DescriptionText = PresentationStrings.FirmInitializer__Bank_Account__DescriptionText
            };
        }

        /// <summary>
        /// Loads all engagement templates and sets the id, through GetId, and description of the
        /// first row returned.
        /// </summary>
        private static TableInitializer EngagementTemplate() {
            return new TableInitializer {
                TableQueries = new TableQuery("Engagement_Template",
                        Entities.EngagementTemplate).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    EngagementTemplateEntity.Instance.FillSchema(updateSet.Tables["Engagement_Template"], false);
                    var resources = PresentationStrings.ResourceManager;
                    var engagementTemplateRow = updateSet.Tables["Engagement_Template"].Rows[0];
                    SetField(engagementTemplateRow, EngagementTemplateEntity.EngagementTemplateId, GetId(resources.GetString("FirmInitializer__Engagement_Template__engagement_template_id", language), language));
                    SetField(engagementTemplateRow, EngagementTemplateEntity.Description, resources.GetString("FirmInitializer__Engagement_Template__description", language));
                },
                DescriptionText = PresentationStrings.FirmInitializer__Engagement_Template__DescriptionText
            };
        }

        /// <summary>
        /// Sets the long and short descriptions of the first engagement; its empty DescriptionText
        /// keeps this step out of the prompt's list.
        /// </summary>
        private static TableInitializer Engagement() {
            return new TableInitializer {
                TableQueries = new TableQuery("Engagement",
                        Entities.Engagement).ToEnumerable(),
                UpdateTable = (language, updateSet) => {
                    // This fills the schema from EngagementEntity into the Engagement table,
                    // matching the EngagementEntity descriptors used for the fields set below.
                    EngagementEntity.Instance.FillSchema(updateSet.Tables["Engagement"], false);
                    var resources = PresentationStrings.ResourceManager;
                    var engagementRow = updateSet.Tables["Engagement"].Rows[0];
                    SetField(engagementRow, EngagementEntity.LongDescription, resources.GetString("FirmInitializer__Engagement__long_description", language));
                    SetField(engagementRow, EngagementEntity.Description, resources.GetString("FirmInitializer__Engagement__description", language));
                },
                DescriptionText = string.Empty
            };
        }

        /// <summary>
        /// Instance method, unlike the other builders, because AddAccountancy allocates keys
        /// through the data service; it loads three related tables and adds four accountancies.
        /// </summary>
        private TableInitializer DTEducationAccountancy() {
            return new TableInitializer {
                TableQueries = new[] {
                    new TableQuery("Education_Accountancy", Entities.EducationAccountancy),
                    new TableQuery("Education_Accountancy_Type", Entities.EducationAccountancyType),
                    new TableQuery("Education_Accountancy_Category", Entities.EducationAccountancyCategory)
                },
                UpdateTable = (language, updateSet) => {
                    // All three schemas are filled before any AddAccountancy call, since each call
                    // reads and adds rows in all three tables.
                    EducationAccountancyEntity.Instance.FillSchema(updateSet, false);
                    EducationAccountancyTypeEntity.Instance.FillSchema(updateSet, false);
                    EducationAccountancyCategoryEntity.Instance.FillSchema(updateSet, false);
                    // Each call adds its accountancy with 7 types and 31 categories when missing,
                    // so a database holding none of them gains 4 accountancies, 28 type rows and
                    // 124 category rows.
                    AddAccountancy(updateSet, language, "FirmInitializer__DTEducationAccountancies__Education_Accountancy__CPA");
                    AddAccountancy(updateSet, language, "FirmInitializer__DTEducationAccountancies__Education_Accountancy__CA");
                    AddAccountancy(updateSet, language, "FirmInitializer__DTEducationAccountancies__Education_Accountancy__CGA");
                    AddAccountancy(updateSet, language, "FirmInitializer__DTEducationAccountancies__Education_Accountancy__CMA");
                },
                DescriptionText = string.Empty
            };
        }

        /// <summary>
        /// Finds or creates the accountancy row whose description equals the localized text, then
        /// adds each localized type and category under its key unless a row with that key and
        /// description already exists, so repeated runs add no duplicates.
        /// </summary>
        private void AddAccountancy(DataSet updateSet, CultureInfo language, string accountancyResourceName) {
            var resourceManager = PresentationStrings.ResourceManager;
            var accountancy = resourceManager.GetString(accountancyResourceName, language);
            var tableAccountancy = updateSet.Tables["Education_Accountancy"];
            var tableAccountancyType = updateSet.Tables["Education_Accountancy_Type"];
            var tableAccountancyCategory = updateSet.Tables["Education_Accountancy_Category"];
            DataRow rowAccountancy;
            // The filter string for DataTable.Select is built with DataSetExpressionFormatter; if
            // several rows match, the first is reused.
            var rowAccountancies = tableAccountancy.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EducationAccountancyEntity.Description, accountancy));
            if (rowAccountancies.Length > 0) {
                rowAccountancy = rowAccountancies[0];
            } else {
                rowAccountancy = tableAccountancy.NewRow();
                // A new accountancy gets its key from the data service at once, before Update, so
                // the type and category rows below can refer to it.
                rowAccountancy[EducationAccountancyEntity.EducationAccountancyKey] = _dataService.AllocateUniqueIdentifier(EducationAccountancyEntity.Instance);
                SetField(rowAccountancy, EducationAccountancyEntity.Description, accountancy);
                tableAccountancy.Rows.Add(rowAccountancy);
            }

            // Reading the key back from the row covers both the reused and the newly added
            // accountancy.
            var educationAccountancyKey = rowAccountancy.Field<int>(EducationAccountancyEntity.EducationAccountancyKey);
            foreach (var educationAccountancyTypeResourceName in AccountancyTypeResourceNames) {
                var educationAccountancyType = resourceManager.GetString(educationAccountancyTypeResourceName, language);
                rowAccountancies = tableAccountancyType.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                    EducationAccountancyTypeEntity.EducationAccountancyKey, educationAccountancyKey,
                    EducationAccountancyTypeEntity.Description, educationAccountancyType));
                if (rowAccountancies.Length == 0) {
                    var rowAccountancyType = tableAccountancyType.NewRow();
                    rowAccountancyType[EducationAccountancyTypeEntity.EducationAccountancyTypeKey] = _dataService.AllocateUniqueIdentifier(EducationAccountancyTypeEntity.Instance);
                    rowAccountancyType[EducationAccountancyTypeEntity.EducationAccountancyKey] = educationAccountancyKey;
                    // Each type row also stores the accountancy's text, unclipped, next to the
                    // accountancy key.
                    rowAccountancyType[EducationAccountancyTypeEntity.EducationAccountancyDescription] = accountancy;
                    SetField(rowAccountancyType, EducationAccountancyTypeEntity.Description, educationAccountancyType);
                    tableAccountancyType.Rows.Add(rowAccountancyType);
                }
            }

            // Categories follow the same find-or-add rule as types, matched on accountancy key and
            // localized category text.
            foreach (var educationAccountancyCategoryResourceName in AccountancyCategoryResourceNames) {
                var educationAccountancyCategory = resourceManager.GetString(educationAccountancyCategoryResourceName, language);
                rowAccountancies = tableAccountancyCategory.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                    EducationAccountancyCategoryEntity.EducationAccountancyKey, educationAccountancyKey,
                    EducationAccountancyCategoryEntity.Description, educationAccountancyCategory));
                if (rowAccountancies.Length == 0) {
                    var rowAccountancyCategory = tableAccountancyCategory.NewRow();
                    rowAccountancyCategory[EducationAccountancyCategoryEntity.EducationAccountancyCategoryKey] = _dataService.AllocateUniqueIdentifier(EducationAccountancyCategoryEntity.Instance);
                    rowAccountancyCategory[EducationAccountancyCategoryEntity.EducationAccountancyKey] = educationAccountancyKey;
                    rowAccountancyCategory[EducationAccountancyCategoryEntity.EducationAccountancyDescription] = accountancy;
                    SetField(rowAccountancyCategory, EducationAccountancyCategoryEntity.Description, educationAccountancyCategory);
                    tableAccountancyCategory.Rows.Add(rowAccountancyCategory);
                }
            }
        }

        /// <summary>
        /// Resource names of the seven accountancy types; each get builds a new array, and
        /// AddAccountancy uses the resource values in the chosen language.
        /// </summary>
        private static IEnumerable<string> AccountancyTypeResourceNames {
            get {
                return new[] {
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Type__None",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Type__Participatory",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Type__Publication",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Type__Self-Study",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Type__Teaching",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Type__TradeConference",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Type__UniversityCollege"
                };
            }
        }

        /// <summary>
        /// Resource names of the 31 accountancy categories, resolved in the chosen language by
        /// AddAccountancy.
        /// </summary>
        private static IEnumerable<string> AccountancyCategoryResourceNames {
            get {
                return new[] {
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Accounting",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Auditing",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Banking",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Bankruptcy",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__BehaviouralAndSocialSciences",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Budgeting",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__BusinessAndManagementTheory",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__BusinessCommunication",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__BusinessLaw",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__BusinessValuation",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__CapitalExpenditureDecisions",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__CreditManagement",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Economics",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__EstatesAndTrusts",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Ethics",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__FinancialManagement",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__HumanResourceManagement",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__IndustryUnderstanding",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__InformationSystems",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Insurance",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__InternalControl",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__InterpersonalSkills",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__InvestmentManagement",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__LabourAndPersonnelRelations",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Marketing",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__PersonalFinancialPlanning",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__PublicPracticeManagement",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__RiskManagement",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Statistics",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__Taxation",
                    "FirmInitializer__DTEducationAccountancies__Education_Accountancy_Category__TreasuryManagement"
                };
            }
        }

        /// <summary>
        /// Pairs the queries an initializer needs with its edit callback and the text listed in the
        /// language prompt; a null TableQueries is skipped when loading, while UpdateTable is
        /// invoked for every initializer.
        /// </summary>
        private class TableInitializer {
            public IEnumerable<TableQuery> TableQueries { get; set; }
            public Action<CultureInfo, DataSet> UpdateTable { get; set; }
            /// <summary>
            /// A null, empty or whitespace DescriptionText leaves the initializer out of the
            /// prompt's detail text.
            /// </summary>
            public string DescriptionText { get; set; }
        }

        /// <summary>
        /// Clips value to column.Precision characters, e.g. a 14-character name in a column of
        /// precision 10 keeps its first 10; value must be non-null because its Length is read.
        /// </summary>
        private static void SetField([NotNull] DataRow row, [NotNull] DataColumnDescriptor column, string value) {
            row.SetField(column, value.Length > column.Precision ? value.Substring(0, column.Precision) : value);
        }

        /// <summary>
        /// For the he-IL culture the result is the literal hebrewid in place of the resource value;
        /// other languages keep the value.
        /// </summary>
        private static string GetId(string value, CultureInfo language) {
            return language.Name == "he-IL" ? "hebrewid" : value;
        }

        /// <summary>
        /// The database counts as new when no Firm_Date row of type Period or Year exists; the firm
        /// initializer adds both kinds, so after a successful run Initialize returns true early.
        /// </summary>
        private bool IsFirstUseOfDatabase() {
            return !_dataService.Exists(Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == FirmDateType.Period | Fields.FirmDateTypeKey == FirmDateType.Year));
        }

        /// <summary>
        /// Shows one button per supported language plus a close button and returns the chosen
        /// culture, or null when the user closes or cancels.
        /// </summary>
        private CultureInfo PromptForLanguage() {
            // The detail text lists every initializer's non-blank description, each followed by a
            // new line, in list order.
            using (var taskDialog = new VistaStyleTaskDialog {
                Text = BrandManager.GetProductName(),
                BoxIcon = SystemIcons.Question.ToBitmap(),
                InstructionText = StringFormatter.Format(PresentationStrings.FirmInitializer_PromptForDefaultDataLanguage_InstructionText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular),
                DetailText = StringFormatter.Format(
                    PresentationStrings.FirmInitializer_PromptForDefaultDataLanguage_DetailText,
                    Environment.NewLine,
                    _initializers.Where(x => !string.IsNullOrWhiteSpace(x.DescriptionText)).Select(x => x.DescriptionText + Environment.NewLine).Aggregate(string.Empty, (working, next) => working + next)),
                PromptText = StringFormatter.Format(PresentationStrings.FirmInitializer_PromptForLanguage_PromptText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular),
            }) {
                var taskButtons = new List<VistaStyleTaskDialog.TaskButton>();
                // Each button's key is the culture name so it can be turned back into a
                // CultureInfo below; the label is the language's native name.
                foreach (var language in BrandManager.SupportedLanguages) {
                    taskButtons.Add(new VistaStyleTaskDialog.TaskButton(language.Name) {
                        Text = language.NativeName
                    });
                }
                // The close button's key is the text of DialogResult.Cancel, which the check below
                // treats like a dialog closed without a choice.
                taskButtons.Add(new VistaStyleTaskDialog.TaskButton(DialogResult.Cancel.ToString()) {
                    Text = StringFormatter.Format(PresentationStrings.FirmInitializer_PromptForDefaultDataLanguage_CloseDialog, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular)
                });
                taskDialog.TaskButtons = taskButtons.ToArray();
                taskDialog.ShowDialog(_owner);
                // A null key means the dialog closed without any button being pressed.
                if (taskDialog.TaskButtonResultKey == null || taskDialog.TaskButtonResultKey == DialogResult.Cancel.ToString()) {
                    return null;
                }
                return new CultureInfo(taskDialog.TaskButtonResultKey);
            }
        }
    }
}
