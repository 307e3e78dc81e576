/*
 * Builds report-designer captions from schema metadata and checks them. A nested term table is
 * filled from the glossary's defined terms. Some codes are skipped, some are remapped to other
 * codes with fixed text, and the rest are appended after those. Text helpers turn underscored
 * names into captions. One rewrites known phrases and product words into angle-bracket tokens and
 * throws when a listed word is left untokened; another derives sentence or title case from
 * column-name patterns. GetUIOverride picks per-column captions gated on the entity's runtime
 * type, and IsKnownNonReportResourceDifference excuses listed table.column.caption strings in the
 * format GetTableCaptionValue builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Reports.Design
{
  public partial class DesignerFieldSelectionTree : DesignerDragDropTreePanel, ITranslator
  {
    /// <summary>
    /// Static methods to generate a table caption and column captions from meta data.
    /// </summary>
    public static partial class GenerateCaptions
    {
      /// <summary>
      /// Data for each BusinessEntityType that contains terms.
      /// The term is replaced with the specified custom term value for the entity and column.
      /// </summary>
      private partial class GenerateCaptionsTermInfo
      {
        #region Declarations

        /// <summary>
        /// Filled once by the constructor and never reassigned. Its order matters: remapped and
        /// persona terms are added during the loop, while every other term is held back and
        /// appended after the loop, so anything walking the list meets those entries first.
        /// </summary>
        private readonly List<TermInfo> _termInfoList = new List<TermInfo>();

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the whole list in one pass over GlossaryTerms.DefinedTerms; the codes skipped at
        /// the top of the switch never produce an entry.
        /// </summary>
        internal GenerateCaptionsTermInfo()
        {
          // Holds the terms that need no special handling, so they can be appended after the loop
          // instead of being mixed in with the remapped ones.
          List<TermInfo> customTermList = new List<TermInfo>();

          // Each defined term is handled once: skipped, added to _termInfoList inside the switch,
          // or added to customTermList after it. Every case ends in continue, so a handled term
          // never reaches the fallthrough add below.
          foreach (GlossaryTerms.SingleTerm singleTerm in GlossaryTerms.DefinedTerms)
          {
            switch (singleTerm.code)
            {
              // All custom terms are created and cached before the closing schedule item is created.
              // Using closing task terms will just cause a failure so they are ignored here.
              case CustomTerm.CLOSING_CATEGORY_NAME:
                continue;
              case CustomTerm.CLOSING_TASK_NAME:
                continue;
              // Specified terms don't have a column caption to change
              case CustomTerm.CLIENT_PERSONAL:
                continue;
              case CustomTerm.MONITORED_EVENT:
                continue;
              case CustomTerm.SUB_CLIENT_PERSONAL:
                continue;
              case CustomTerm.PROJECTS_AND_STAGES:
                //9.2.6 includes Projects and Stages in glossary. But, meta data expects LEGACY_STAFF_LEVEL to be the term used for Staff Levels in this case.
                _termInfoList.Add(new TermInfo(CustomTerm.LEGACY_STAFF_LEVEL, singleTerm, "Staff Level", "Staff Levels"));
                continue;
              // As with Projects and Stages above, the entry is keyed by a different code
              // (ENGAGEMENT_ACTIVITY) and given fixed texts, with the glossary term attached; the
              // two cases after this one follow the same pattern.
              case CustomTerm.PROJECT_ACTIVITY:
                _termInfoList.Add(new TermInfo(CustomTerm.ENGAGEMENT_ACTIVITY, singleTerm, "Engagement Type", "Engagement Types"));
                continue;
              case CustomTerm.PROJECT_ACTIVITY_CATEGORY:
                _termInfoList.Add(new TermInfo(CustomTerm.ACTIVITY_ACTIVITY_CATEGORY, singleTerm, "Activity Category", "Activity Categories"));
                continue;
              case CustomTerm.SALES_CUSTOMER:
                _termInfoList.Add(new TermInfo(CustomTerm.SALES_CONTACT, singleTerm, "Contact Category", "Contact Categories"));
                continue;
              // Both persona codes share one branch and go straight into _termInfoList with a null
              // second argument. That places them among the early entries rather than at the end
              // with the default terms.
              case CustomTerm.PERSONAL:
              case CustomTerm.EDUCATION_PERSONA:
                _termInfoList.Add(new TermInfo(singleTerm, null));
                continue;
            }

            // Fallback for every other term. Both sides are cast to int so the glossary code and
            // the CustomTerm constant are compared by numeric value; only PRACTICE_EDUCATION gets
            // the extra "Education" text, and all others pass null.
            customTermList.Add(new TermInfo(singleTerm, (int) singleTerm.code == (int) CustomTerm.PRACTICE_EDUCATION ? "Education" : null));
          }

          // Put common terms first since we need to know which custom term text is usually replaced with "<" + term + ">" before looking at custom terms that can replace common terms
          _termInfoList.AddRange(customTermList);
        }
        #endregion
      }

      #region Utilities

      /// <summary>
      /// Replaces underscores with spaces and then translates text.
      /// </summary>
      private static string ReplaceUnderscoresAndTranslateText(string text)
      {
        // Maps legacy phrases to current phrases and is rebuilt on every call. Entries are applied
        // one at a time, so text produced by one replacement is still visible to the entries
        // applied after it.
        var replaceList = new Dictionary<string, string>
          {
            { "Accounts Receivable", TableName_ClientAR },
            { "Activity Method", "Activity Type" },
            { "Administrative Activity Type", "Administrative Type" },
            { "Billing Decision", "Invoice Detail" },
            { "Billing Rate Type", "Staff Rate Description" },
            { "Budget Generation", "Generate Budget Information" },
            { "Digita Vat Period", "VAT Period" },
            { "Interaction Subtype", "Interaction Action" },
            { "Ledger Entry", "A/R Entry" },
            { "Taxing Authority Summary", "Sales Tax Summary" },
            { "Schedule Entry", "Calendar Entry" },
            { "Sheet Entry", "Time/Expense Entry" }
          };

        // Underscores are turned into spaces first because every key below is space-separated; an
        // underscored name would otherwise never match a phrase such as "Schedule Entry".
        text = ReplaceUnderscores(text);
        foreach (KeyValuePair<string, string> singleItem in replaceList)
        {
          // string.Replace matches ordinally and is case-sensitive. "Schedule Entry" becomes
          // "Calendar Entry", but "schedule entry" is left as it is and is then caught by the
          // check below.
          text = text.Replace(singleItem.Key, singleItem.Value);
          // After replacing verify the text doesn't contain a replacement that is still there since we should have a custom term for it
          if (text.ContainsIgnoreCase(singleItem.Key))
            throw new InvalidOperationException(singleItem.Key + " ( in ) " + text);
        }

        // Product words are rewritten into tokens. Example: "File Cabinet Folder" becomes
        // "<FileCabinet_CS> Folder", which then passes the FileCabinet check below because the
        // token is present.
        text = text
          .Replace("Fcs", "<FileCabinet_CS>")
          .Replace("File Cabinet", "<FileCabinet_CS>")
          .Replace("Gofileroom", "<GoFileRoom>")
          .Replace("Mobilecs", "<Mobile_CS>")
          .Replace("Netstaff", "<NetStaff_CS>")
          .Replace("Online Bill Pay", "<NetClient_CS>");

        // A listed product word that still appears in any letter case, with its token absent,
        // means the text was not tokenized, so the method throws instead of returning it. "Gl
        // Entry Export Accounting Method" is the one text exempt from the Accounting rule.
        if ((text != "Gl Entry Export Accounting Method"
             && text.ContainsIgnoreCase("Accounting")
             && !text.Contains("<Accounting_CS>"))
          || (text.ContainsIgnoreCase("FileCabinet")
              && !text.Contains("<FileCabinet_CS>"))
          || (text.ContainsIgnoreCase("GoFileRoom")
              && !text.Contains("<GoFileRoom>"))
          || (text.ContainsIgnoreCase("Intercept")
              && !text.Contains("<InterceptEFT>"))
          || (text.ContainsIgnoreCase("Kotapay")
              && !text.Contains("<Kotapay>"))
          || (text.ContainsIgnoreCase("Mobile")
              && !text.Contains("<Mobile_CS>"))
          || (text.ContainsIgnoreCase("NetClient")
              && !text.Contains("<NetClient_CS>"))
          || (text.ContainsIgnoreCase("NetFirm")
              && !text.Contains("<NetFirm_CS>"))
          || (text.ContainsIgnoreCase("NetStaff")
              && !text.Contains("<NetStaff_CS>"))
          || (text.ContainsIgnoreCase("Practice")
              && !text.Contains("<Product_Name>"))
          || (text.ContainsIgnoreCase("ToolBox")
              && !text.Contains("<ToolBox_CS>"))
          || (text.ContainsIgnoreCase("Virtual")
              && !text.Contains("<Virtual_Office_CS>"))
          || (text.ContainsIgnoreCase("Workpapers")
              && !text.Contains("<Workpapers_CS>")))
        {
          throw new InvalidOperationException();
        }

        // Reaching this point means every phrase check and every product-word check above passed.
        return text;
      }

      /// <summary>
      /// Gets UI override for changed translations in 2025 development.
      /// This method checks that the entity is supported for the column name.
      /// </summary>
      private static string GetUIOverride(IEntity entity, string columnName)
      {
        // Type handles are gathered up front so the case table below can use short names and
        // combine them into lists.
        Type firmEntityType = typeof(FirmEntity);
        Type activityEntityType = typeof(ActivityEntity);
        Type benefitEntityType = typeof(BenefitEntity);
        Type clientEntityType = typeof(ClientEntity);
        Type engagementEntityType = typeof(EngagementEntity);
        Type interactionEntityType = typeof(InteractionEntity);
        Type staffEntityType = typeof(StaffEntity);
        Type sheetEntryEntityType = typeof(SheetEntryEntity);
        Type scheduleItemEntityType = typeof(ScheduleItemEntity);
        Type fileTransferFileEntityType = typeof(FileTransferFileEntity);
        Type fileTransferEventEntityType = typeof(FileTransferEventEntity);
        Type customFieldEntityType = typeof(CustomFieldEntity);
        Type invoiceEntityType = typeof(InvoiceEntity);
        Type billingDecisionEntityType = typeof(BillingDecisionEntity);
        Type billingDecisionCollectionEntityType = typeof(BillingDecisionCollectionEntity);
        Type educationCreditEntityType = typeof(EducationCreditEntity);

        // Holds the client and staff types; used for date_left and as part of the combined
        // project, task and schedule-item list.
        var scheduleItemAndStaff = new List<Type> { clientEntityType, staffEntityType };
        // Holds the client and firm types; used for federal_tin, days_to_due_date and
        // assess_service_charge.
        var scheduleItemAndClient = new List<Type> { clientEntityType, firmEntityType };

        // Contact and web page portlet types share the url caption.
        var contactEntityList = new List<Type> { typeof(ContactEntity), typeof(WebPagePortletEntity) };
        var contactAddressEntityList = new List<Type> { typeof(ContactAddressEntity), typeof(AddressEntity) };
        var taskEntityList = new List<Type> { typeof(TaskEntity), typeof(TaskTemplateEntity) };
        var projectEntityList = new List<Type> { typeof(ProjectEntity), typeof(ProjectTemplateEntity) };
        // Enumerable.Union keeps first-seen order and drops duplicates, so this holds the project,
        // project template, task and task template types; the lists below extend it the same way.
        var projectTaskEntityList = new List<Type>(projectEntityList.Union(taskEntityList));
        var projectTaskScheduleItemEntityList = new List<Type>(projectTaskEntityList.Union(scheduleItemAndStaff));
        var billingWorksheetableEntityList = new List<Type> { typeof(BillingWorksheetEntity), typeof(IntegrationSheetEntryEntity), sheetEntryEntityType };
        var billingWorksheetableAndActivityEntityList = new List<Type>(billingWorksheetableEntityList.Union(new List<Type> { activityEntityType }));
        var billingWorksheetableAndInvoiceTypeEntityList = new List<Type>(billingWorksheetableEntityList.Union(new List<Type> { typeof(LedgerEntryEntity), typeof(StaffBenefitEntryEntity) }));

        // Maps a raw column name to a caption. Cases that pass columnName to the helper are
        // strict: an entity outside the listed types throws NotSupportedException. Cases that omit
        // it are lenient and return null for other entities. The default case and the explicit
        // null returns also give null, which means this table has no override for that column.
        switch (columnName)
        {
          // Strict: benefit entities get "Accrual Description", and any other entity type with
          // this column throws.
          case "recurrence_rule_text": return GetUIOverride("Accrual Description", benefitEntityType, entity, columnName); // Not using entity name "BenefitRecurring"
          // These checks use "is", so subclasses match here, unlike the exact-type test in the
          // helper overloads. Monitored events return null before the benefit check is reached.
          case "recurrence_rule":
            if (entity is MonitoredEventEntity)
              return null;
            if (entity is BenefitEntity)
              return "Accrual Pattern";
            return "Frequency Pattern";
          case "generation_date_must_occur_on_weekdays": return "Frequency Must Occur on Weekdays";
          case "generation_date_based_on_fiscal_year_end": return "Frequency Based on <Client> FYE";

          case "generate_budgeted_hours_factor": return "Generate Budget Hours Factor";
          case "generate_budgeted_amount_factor": return "Generate Budget Amount Factor";
          case "schedule_item_assignment_rank": return "System Rank";
          case "schedule_item_assignment_active_rank": return "Rank";
          case "staff_expense": return "<Staff> Expenses";

          case "schedule_entry_start_utc": return "Start Time Utc";
          case "schedule_entry_end_utc": return "End Time Utc";

          // Lenient form: with no columnName, a non-matching entity gets null instead of an
          // exception.
          case "benefit_KEY": return GetUIOverride("Accruable <Benefit>", scheduleItemEntityType, entity);
          case "scheduled_benefit_status_KEY": return GetUIOverride("Status", scheduleItemEntityType, entity);
          case "scheduled_phone_call_status_KEY": return GetUIOverride("Status", scheduleItemEntityType, entity);

          case "education_delivery_format_KEY": return GetUIOverride("Delivery Format", scheduleItemEntityType, entity);
          case "education_sponsor_KEY": return GetUIOverride("Sponsor", scheduleItemEntityType, entity);
          case "cost": return GetUIOverride("Cost per attendee", scheduleItemEntityType, entity, columnName);
          case "schedule_item_note": return GetUIOverride("Notes", scheduleItemEntityType, entity, columnName);
          // Example: a task entity gets "Notes", while an invoice entity gets null because no
          // columnName is passed.
          case "comments": return GetUIOverride("Notes", projectTaskScheduleItemEntityList, entity);
          case "comment": return "Comments";
          case "has_comment": return "Has Comments";

          case "current_activity": return "Current Activity";

          case "tin": return "<TIN>";

          case "workflow_year": return "Year";
          case "workflow_description": return "Description";

          case "online_bill_pay_enabled": return "Enable printing invoices to <NetClient_CS>";

          case "is_default": return GetUIOverride("Is Default <Engagement> Template", typeof(EngagementTemplateEntity), entity, columnName);

          case "billing_rate_type__description": return "<Staff> Rate Description";
          case "tracking_description__description": return "Tracking Description";
          case "engagement__client__galsavelscription": return "<Engagement> <Client> Description";
          case "engagement__engagement_template_KEY": return "<Engagement> Template";
          case "engagement__engagement_template__engagement_template_id": return "<Engagement> Template ID";
          case "education_course__schedule_item_KEY": return "<CPECourse> <ScheduleItem>";
          case "task__task_order_description": return "<ProjectTask> Order Description";
          case "project__project_number": return "<Project> Number";
          // Example: "billed" on a SheetEntryEntity returns "Is Billed"; on an InvoiceEntity it
          // throws with the message Column case "billed" does not handle entity InvoiceEntity.
          case "billed": return GetUIOverride("Is Billed", sheetEntryEntityType, entity, columnName);
          case "approved__staff_id": return GetUIOverride("Approved by ID", sheetEntryEntityType, entity, columnName);
          case "approved__description": return GetUIOverride("Approved by Description", sheetEntryEntityType, entity, columnName);
          case "posted__staff_id": return GetUIOverride("Posted by ID", sheetEntryEntityType, entity, columnName);
          case "posted__description": return GetUIOverride("Posted by Description", sheetEntryEntityType, entity, columnName);
          case "ZENLELIX_firm_ID": return GetUIOverride("<Firm> ID", firmEntityType, entity, columnName);
          case "phone_number_format": return GetUIOverride("Default Phone Number Format", firmEntityType, entity, columnName);
          case "date_hired": return GetUIOverride("Hired Date", staffEntityType, entity, columnName);
          case "date_left": return GetUIOverride("Left Date", scheduleItemAndStaff, entity, columnName);
          case "date_opened": return GetUIOverride("Start Date", clientEntityType, entity, columnName);
          case "billing_email_recipients": return GetUIOverride("Additional billing E-mail addresses", clientEntityType, entity, columnName);
          case "contact_KEY": return GetUIOverride("Primary <Contact>", clientEntityType, entity);
          case "fiscal_year_end_month": return GetUIOverride("FYE Month", clientEntityType, entity, columnName);
          case "spouse_federal_tin": return GetUIOverride("Spouse <SSN>", clientEntityType, entity, columnName);
          case "federal_tin": return GetUIOverride("<TIN>", scheduleItemAndClient, entity, columnName);
          case "days_to_due_date": return GetUIOverride("Days until invoice is due", scheduleItemAndClient, entity, columnName);
          case "assess_service_charge": return GetUIOverride("Assess <ServiceCharges>", scheduleItemAndClient, entity, columnName);
          case "markup_factor": return GetUIOverride("Markup/down factor", engagementEntityType, entity, columnName);
          case "round_extension": return GetUIOverride("Round Amount", activityEntityType, entity, columnName);
          case "completion_order": return GetUIOverride("Order", taskEntityList, entity, columnName);
          case "staff_KEY": return GetUIOverride("Primary <ProjectAssigned>", taskEntityList, entity);
          case "staff__staff_id": return GetUIOverride("Primary <ProjectAssigned> ID", taskEntityList, entity);
          // The two task types share this column but get different captions; any other entity
          // falls through to null.
          case "staff__description":
            if (entity is TaskEntity)
              return "Primary <ProjectAssigned> Description";
            if (entity is TaskTemplateEntity)
              return "<ProjectAssigned> <Staff> Description";
            return null;
          case "assigned__staff__description":
            if (entity is ProjectTemplateEntity)
              return "<ProjectAssigned> <Staff> Description";
            return null;

          case "solution_type_name": return GetUIOverride("Solution", projectTaskEntityList, entity, columnName);
          case "target": return GetUIOverride("Solution path", projectTaskEntityList, entity);
          case "url": return GetUIOverride("Website", contactEntityList, entity);
          case "address_1": return GetUIOverride("Address Line 1", contactAddressEntityList, entity, columnName);
          case "address_2": return GetUIOverride("Address Line 2", contactAddressEntityList, entity, columnName);
          case "address_3": return GetUIOverride("Address Line 3", contactAddressEntityList, entity, columnName);
          case "state_abbreviation": return GetUIOverride("<State>", contactAddressEntityList, entity, columnName);
          case "postal_code": return GetUIOverride("<Zip_Code>", contactAddressEntityList, entity, columnName);

          case "file_size": return GetUIOverride("Size", fileTransferFileEntityType, entity);
          case "file_name": return GetUIOverride("Name", fileTransferFileEntityType, entity, columnName);
          case "label": return GetUIOverride("Description", fileTransferEventEntityType, entity, columnName);

          case "scale": return GetUIOverride("Decimal Digits", customFieldEntityType, entity, columnName);
          case "table_information_KEY": return GetUIOverride("Defining Object", customFieldEntityType, entity);
          case "ledger_entry_subtype_KEY": return GetUIOverride("Invoice Type", invoiceEntityType, entity);
          case "production_units_cost": return "Production Hours/Units Cost";
          case "units_closed": return GetUIOverride("Hours/Units Closed", billingDecisionEntityType, entity, columnName);

          case "collected": return GetUIOverride("Total Collected", billingDecisionCollectionEntityType, entity, columnName);
          case "time_units_collected": return GetUIOverride("Time Hours Collected", billingDecisionCollectionEntityType, entity, columnName);
          case "units_collected": return GetUIOverride("Hours/Units Collected", billingDecisionCollectionEntityType, entity, columnName);
          case "units": return GetUIOverride("Hours/Units", billingWorksheetableEntityList, entity, columnName);
          case "unit_price": return GetUIOverride("Rate/Price", billingWorksheetableAndActivityEntityList, entity, columnName);
          // Lenient: the shared report-date caption applies to the worksheet entity list plus
          // ledger and staff benefit entries, and other entities get null.
          case "entry_date": return GetUIOverride(TableName_ReportDate, billingWorksheetableAndInvoiceTypeEntityList, entity);

          case "entry_date_utc": return GetUIOverride("Date/Time Utc", interactionEntityType, entity);
          // ReportDefinitionEntity is excluded first, and every entity not tested here gets
          // "Invoice Description".
          case "long_description":
            if (entity is ReportDefinitionEntity)
              return null;
            if (entity is StandardTextEntity)
              return "Description";
            return "Invoice Description";

          case "education_accountancy_KEY": return GetUIOverride("Accountancy", educationCreditEntityType, entity);
          case "education_accountancy_category_KEY": return GetUIOverride("Accountancy Category", educationCreditEntityType, entity);
          case "education_accountancy_type_KEY": return GetUIOverride("Accountancy Type", educationCreditEntityType, entity);

          case "is_cash_basis": return "VAT Basis";
          case "digita_tax_point_date_override": return "Tax Point Override";
          case "prior_receipt_open_tax_amount": return "Prior Receipt Open <SalesTax> Amount";
          default:
            // Return null if not handled here
            return null;
        }
      }

      /// <summary>
      /// Gets a single caption override from single type match.
      /// This method checks that the entity is supported for the column name if columnName is not null.
      /// </summary>
      private static string GetUIOverride(string caption, Type matchType, IEntity entity, string columnName = null)
      {
        // Wraps the single type in a list so both overloads share one matching rule.
        return GetUIOverride(caption, new List<Type> {matchType}, entity, columnName);
      }

      /// <summary>
      /// Gets a single caption override from multiple type match.
      /// This method checks that the entity is supported for the column name if columnName is not null.
      /// </summary>
      private static string GetUIOverride(string caption, List<Type> matchTypes, IEntity entity, string columnName = null)
      {
        // GetType on a null entity raises NullReferenceException, so callers must pass an entity.
        Type entityType = entity.GetType();

        // Matching uses exact type equality, so a subclass of a listed type does not match and
        // follows the columnName rules below.
        if (matchTypes.Any((Type matchType) => entityType == matchType))
          return caption;

        // A null columnName marks the call as lenient, so a mismatch just yields no override.
        if (columnName == null)
          return null;

        // A non-null columnName means the column is expected only on the listed types, so an
        // unexpected entity is reported with the column and type names.
        throw new NotSupportedException(StringFormatter.Format("Column case \"{0}\" does not handle entity {1}.", columnName, entityType.Name));
      }

      /// <summary>
      /// Returns a table caption value in the format table name, caption key and caption value separated by periods.
      /// </summary>
      private static string GetTableCaptionValue(string tableName, string captionKey, string captionValue)
      {
          // Example: ("Invoice", "client__client_id", "ID") gives "Invoice.client__client_id.ID",
          // the exact form IsKnownNonReportResourceDifference compares against.
          return StringFormatter.Format("{0}.{1}.{2}", tableName, captionKey, captionValue);
      }

      /// <summary>
      /// Gets a sentence or title cased string using the columnName and common patterns.
      /// </summary>
      private static string GetSentenceOrTitleCase(string columnName)
      {
        #region Sentence Case Overrides

        // Maps column-name suffixes to captions. Each key is tested against the end of the column
        // name, and the first match returns at once.
        var contains = new Dictionary<string, string>
          {
            { "approved__staff_KEY", "Approved by" },
            { "posted__staff_KEY", "Posted by" },
            { "billed__staff_KEY", "Billed by" },
            { "principal__client_KEY", "Bill to parent <Client>" },
            { "biller__staff_KEY", "Biller" },
            { "reviewer__staff_KEY", "Reviewer" },

            { "manager__staff_KEY", "<Manager>" },
            { "partner__staff_KEY", "<Partner>" },
            { "associate__staff_KEY", "<Associate>" },
            { "supervisor__staff_KEY", "Supervisor" },
            { "assigned__staff_KEY", "Primary <ProjectAssigned>" },
            { "responsible__staff_KEY", "<ProjectResponsible>" },

            { "activity__activity_class_KEY", "<Activity> Class" },
            { "activity__activity_method_KEY", "<Activity> Type" },

            { "integration_application_KEY", "Solution" },

            { "service_charge_type_KEY", "Calculate from" },
            { "billing_rate_type_KEY", "<Staff> Rate" },
            { "tracking_description_KEY", "Tracking" }, // this is how its done in the UI

            { "recurrence_method_KEY", "Recurrence" },
            { "recurrence_expiration_method_KEY", "Expiration" },
            { "recurrence_generation_method_KEY", "Generation" },

            { "ledger_entry__entry_date", "A/R Entry Date" },
            { "sheet_entry__entry_date", "Time/Expense Entry Date" },

            { "_units", " Hours/Units" }, // Use a space first
          };

        // Each key that contains a double underscore and ends in _KEY also yields an ID form and a
        // description form, so the related columns get matching captions. Keys without "__", such
        // as tracking_description_KEY, get no extra forms.
        foreach (KeyValuePair<string, string> singleItem in contains)
        {
          string key = singleItem.Key;
          string sentenceCase = singleItem.Value;
          var columnNameMap = new Dictionary<string, string> { { key, sentenceCase } };

          // Example: for "approved__staff_KEY" the last "__" is at index 8. Removing "_KEY" gives
          // "approved__staff", whose tail from index 8 is "__staff". The extra keys are therefore
          // "approved__staff__staff_id" with "Approved by ID" and "approved__staff__description"
          // with "Approved by Description".
          int lastIndexOfTwoUnderscores = key.LastIndexOf("__", StringComparison.Ordinal);
          if (lastIndexOfTwoUnderscores != -1
            && key.EndsWith("_KEY", StringComparison.Ordinal))
          {
            string navigationProperty = key.Replace("_KEY", string.Empty);
            string keySubstring = navigationProperty.Substring(lastIndexOfTwoUnderscores) + "_id";

            // Get ID values
            columnNameMap.Add(navigationProperty + keySubstring, sentenceCase + " ID");
            columnNameMap.Add(navigationProperty + "__description", sentenceCase + " Description");
          }

          foreach (KeyValuePair<string, string> pair in columnNameMap)
          {
            key = pair.Key;
            sentenceCase = pair.Value;

            // An exact match returns the caption alone. Otherwise the column must end with "__"
            // plus the key, or with "_units" for that one key. Remove cuts only key.Length
            // characters, so the kept prefix still ends in "__"; it is title-cased and placed
            // before the caption. Example: "time_units" ends with "_units", Remove leaves "time",
            // and the result is "time" title-cased followed by " Hours/Units".
            string uiOverride = columnName.Equals(key)
              ? sentenceCase
              : columnName.EndsWith(key == "_units" ? "_units" : "__" + key, StringComparison.Ordinal)
                ? columnName.Remove(columnName.Length - key.Length).ToTitleCase('_') + sentenceCase
                : null;

            if (uiOverride != null)
              return uiOverride;
          }
        }

        #endregion

        // Fallback for columns that no override key matched. It handles a navigation whose last
        // segment repeats the name before it, such as "client__client_KEY".
        int lastIndexOf = columnName.LastIndexOf("__", StringComparison.Ordinal);
        if (lastIndexOf != -1)
        {
          lastIndexOf += 2; // account for index to start of template on spit ("pla_|project_template_KEY" - index of 4)
          var unmatchedBadEnds = new List<string> { "_id", "_KEY" };

          foreach (string unmatchedBadEnd in unmatchedBadEnds)
          {
            // Example: in "client__client_KEY" the last "__" is at 6, so match is "client" and
            // remove is the six characters from index 8, also "client". Match ends with remove, so
            // "client" is title-cased with nothing appended. "client__client_id" gives the same
            // match and remove, but "_id" is kept, so the result is "client_id" title-cased.
            if (columnName.EndsWith(unmatchedBadEnd, StringComparison.Ordinal))
            {
              string match = columnName.Substring(0, lastIndexOf - 2);
              string remove = columnName.Substring(lastIndexOf, columnName.Length - unmatchedBadEnd.Length - lastIndexOf);

              if (match.EndsWith(remove, StringComparison.Ordinal)) // should end with the same word
                return (match + (unmatchedBadEnd == "_KEY" ? string.Empty : unmatchedBadEnd)).ToTitleCase('_');
            }
          }
        }

        // Every "_KEY" is stripped before casing, so "won_reason_KEY" is cased from "won_reason".
        string columnNameEnd = columnName.Replace("_KEY", string.Empty);
        // The columns listed here get sentence case, and all others get title case split on
        // underscores.
        return columnName == "billing_instructions"
               || columnName == "referral_type_KEY"
               || columnName == "won_date"
               || columnName == "won_reason_KEY"
               || columnName == "lost_reason_KEY"
               || columnName == "lost_to_KEY"
               || columnName == "file_as"
               || columnName == "display_as"
               || columnName == "extension_event"
               || columnName == "completion_event"
          ? columnNameEnd.ToSentenceCase()
          : columnNameEnd.ToTitleCase('_');
      }

      /// <summary>
      /// Returns true when a table.column.caption string in the format GetTableCaptionValue builds
      /// is a listed exception, either as an exact match or by table prefix. All comparisons are
      /// ordinal and case-sensitive, so a string that differs only in letter case is not excused.
      /// </summary>
      private static bool IsKnownNonReportResourceDifference(string tableCaptionValue)
      {
        // The Client_Shortcut, Firm_Shortcut, Staff_Shortcut and Staff_Target_Range prefixes have
        // no trailing period, so any table name that merely starts with those words also matches.
        // The prefixes ending in a period match only that exact table.
        return tableCaptionValue == "Accruable_Benefit_Allowance_By_Month.from_month.From" // remove "month" from text
               || tableCaptionValue == "Accruable_Benefit_Allowance_By_Month.to_month.To" // remove "month" from text
               || tableCaptionValue == "Client.digita_out_of_date.Pending changes available" // "This client has ... " not used
               || tableCaptionValue == "Client.print_statements.Print statements" // missing and client only has .PrintStatements
               || tableCaptionValue == "Client.invoice__report_definition_KEY.Default invoice format" // missing and client only has .InvoiceReportDefinition
               || tableCaptionValue == "Client.statement__report_definition_KEY.Default statement format" // missing and client only has .StatementReportDefinition
               || tableCaptionValue == "Client_Staff_Grouping.lower_date_inclusive.Effective"
               || tableCaptionValue == "Client_Staff_Grouping.staff__description.<Staff>" // predates designation independence update
               || tableCaptionValue == "Contact.digita_entityid.Digita ID"
               || tableCaptionValue == "Contact.digita_metadata.Digita Metadata"
               || tableCaptionValue == "Contact.primary__contact_phone_type_KEY.Primary phone type"
               || tableCaptionValue == "Contact.primary__contact_address_type_KEY.Primary address type"
               || tableCaptionValue == "Contact.mailing__contact_address_type_KEY.Mailing address type"
               || tableCaptionValue == "Contact.primary__contact_email_type_KEY.Primary email type"
               || tableCaptionValue == "Contact.preferred_locale.Language" // tgReportsContactForEmail was not using tgReportsContactAddressForMail
               || tableCaptionValue == "Custom_Value.custom_value.Value" // tgCustomValue wasn't loading in resource
               || tableCaptionValue == "Firm.digita_integration_config.Digita Integration Config"
               || tableCaptionValue == "Firm.digita_using_continuous_supply.Include proformas in A/R (Using Continuous Supply of Service)"
               || tableCaptionValue == "Firm.require_entry_project.Require <Projects> on Time and Expense entries" // tgReportFirm missing the nonbillable term
               || tableCaptionValue == "Firm.relieve_nonbillable_wip.Automatically Relieve Nonbillable WIP" // using verbiage for 2009 and earlier
               || tableCaptionValue == "Firm.separate_zero_invoice_numbering.Use separate invoice numbering sequence for zero amounts" // See 2015 and 2016 backlog items for column design
               || tableCaptionValue == "Invoice.client__client_id.ID" // Caption was wrong before 2025
               || tableCaptionValue == "Invoice.client__description.Description" // Caption was wrong before 2025
               || tableCaptionValue == "Invoice.client__office__office_id.<Client> <Office>" // Caption was wrong before 2025
               || tableCaptionValue == "Invoice.client__partner__staff__staff_id.<Partner>" // Caption was wrong before 2025
               || tableCaptionValue == "Invoice.client__manager__staff__staff_id.<Manager>" // Caption was wrong before 2025
               || tableCaptionValue == "Ledger_Entry.approved__staff__staff_id.Approved by" // Caption needed custom override
               || tableCaptionValue == "Ledger_Entry.posted__staff__staff_id.Posted by" // Caption needed custom override
               || tableCaptionValue == "Ledger_Entry_Application.from__ledger_entry__ledger_entry_type_KEY.From A/R Entry Type" // L_E_A report's from/to switch Original/Payment
               || tableCaptionValue == "Ledger_Entry_Application.to__ledger_entry__ledger_entry_type_KEY.To A/R Entry Type" // L_E_A report's from/to switch Original/Payment
               || tableCaptionValue == "Observed_Holiday.holiday_date.Date" // ObservedHoliday report backlog item 2021
               || tableCaptionValue == "Project.engagement__client__galsavelscription.<Client> Description" // Caption was wrong before 2025
               || tableCaptionValue == "Project.engagement__client__client_id.<Client> ID" // Caption was wrong before 2025
               || tableCaptionValue == "Project.engagement__client_KEY.<Client>" // Caption was wrong before 2025
               || tableCaptionValue == "Report_Definition._TableCaption.Format" // in the generator there was Format, Formats which got removed
               || tableCaptionValue == "Report_Definition._TableCaption_PLURAL.Formats" // in the generator there was Format, Formats which got removed
               || tableCaptionValue == "Schedule_Item.target_complete_date_exclusive_utc.Target Complete Date" // design UTC properties have unused captions
               || tableCaptionValue == "Schedule_Item.current_due_date_exclusive_utc.Current due date" // design UTC properties have unused captions
               || tableCaptionValue == "Schedule_Item.staff_qualifications__filter_KEY.<Staff> qualifications" // filter only for design
               || tableCaptionValue == "Staff_Area_Rating._TableCaption.<Staff> Skill Area Rating" // Doesn't match schema
               || tableCaptionValue == "Staff_Area_Rating._TableCaption_PLURAL.<Staff> Skill Area Ratings" // Doesn't match schema
               || tableCaptionValue == "Staff_Area_Rating.staff_area_rating_KEY.<Staff> Skill Area Rating" // Doesn't match schema
               || tableCaptionValue == "Time_Zone.time_zone_base_utc_offset.Base UTC Offset" // backlog item 1000 for Time_Zone report
               || tableCaptionValue.StartsWith("Client_Shortcut", StringComparison.Ordinal) // not displayed in reports 2009 and earlier
               || tableCaptionValue.StartsWith("Firm_Shortcut", StringComparison.Ordinal) // not displayed in reports 2009 and earlier
               || tableCaptionValue.StartsWith("GL_Entry_Export_Option.", StringComparison.Ordinal) // only label and description in reports
               || tableCaptionValue.StartsWith("Ledger_Entry_Submittal_Result.", StringComparison.Ordinal) // only label and description in reports
               || tableCaptionValue.StartsWith("Staff_Shortcut", StringComparison.Ordinal) // not displayed in reports 2009 and earlier
               || tableCaptionValue.StartsWith("Staff_Target_Range", StringComparison.Ordinal) // not displayed in reports 2009 and earlier
               || tableCaptionValue.StartsWith("User_Preference.", StringComparison.Ordinal); // more design related not shown in reports
      }

      #endregion
    }
  }
}
