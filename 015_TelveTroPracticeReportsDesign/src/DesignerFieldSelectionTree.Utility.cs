/*
 * Decides which columns of report entities stay hidden in the designer's field selection tree, and
 * adds custom-field branches under a table node. The column filters are stateless predicates: a
 * general shortcut-suffix check and a check gated on ReportUtility.IsDigitaPracticeManagement run
 * first, then a chain of per-entity-type rules. AddCustomFieldFormulas keeps a per-tree cache of
 * custom-field definitions on the DesignerFieldSelectionTree instance passed in as THIS, so the
 * data service is queried at most once per table. That cache is filled in two stages: table names
 * first, then each table's field list the first time that table is expanded.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Infragistics.Shared;
using Infragistics.Win.UltraWinTree;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;

namespace TelveTro.Practice.Reports.Design
{
  public partial class DesignerFieldSelectionTree
  {
    private static partial class EntityUtility
    {
      /// <summary>
      /// Returns true when the column should be hidden. The first rule that applies decides the
      /// result. Shortcut suffixes are checked for every entity, then the
      /// IsDigitaPracticeManagement column patterns, then the entity type. For example,
      /// "engagement__client_id" is hidden for any entity because it ends in "__client_id".
      /// </summary>
      internal static bool ExcludeFromFieldSelectionTree(IEntity entity, string columnName)
      { if (ExcludeShortcutFields(columnName))
        {
          return (true);
        }

        // Read once here and reused below, both for the name patterns and to build
        // excludeDigitaColumns.
        var isDigitaPracticeManagement = ReportUtility.IsDigitaPracticeManagement;

        // These are substring and prefix matches, not exact names, so "spouse_name" or any column
        // containing "federal_tin" is hidden whenever the flag is set.
        if (isDigitaPracticeManagement &&
            (StringOrdinal.StartsWith(columnName, "spouse_") ||
             StringOrdinal.Contains(columnName, "date_of_birth") ||
             StringOrdinal.Contains(columnName, "federal_tin") ||
             StringOrdinal.Contains(columnName, "industry_code") ||
             StringOrdinal.Contains(columnName, "service_tax")))
        {
          return (true);
        }

        // True only when the flag is off and no report generator test is running. Invoice and
        // ledger entry rules then hide their digita_* columns, which stay visible under the flag
        // or during tests.
        var excludeDigitaColumns = !isDigitaPracticeManagement && !ReportGeneratorTester.IsTesting;

        // Each `is` test also matches derived types and returns straight away, so an entity is
        // judged only by the first branch it matches and never reaches later branches.
        if (entity is AccountsReceivableDetailEntity)
        {
          return (columnName == "detail_line");
        }
        if (entity is BillingDecisionCollectionEntity)
        {
          return (columnName == BillingDecisionCollectionEntity.FromLedgerEntryKey.ColumnName);
        }
        if (entity is BillingDecisionEntity)
        {
          // SalesTax is hidden only under IsDigitaPracticeManagement, while billing_decision_guid
          // is hidden in every mode.
          return (columnName == "billing_decision_guid" ||
                  (columnName == BillingDecisionEntity.SalesTax.ColumnName && isDigitaPracticeManagement));
        }
        if (entity is BillingDecisionTaxingAuthorityEntity)
        {
          return (columnName == BillingDecisionTaxingAuthorityEntity.SheetEntryKey.ColumnName);
        }
        if (entity is BillingWorksheetEntity)
        {
          return (ExcludeBillingWorksheetFields(columnName));
        }
        if (entity is CalendarCategoryEntity)
        {
          return (columnName == CalendarCategoryEntity.Color.ColumnName);
        }
        if (entity is ClientEntity)
        {
          return (ExcludeClientFields(columnName));
        }
        if (entity is ContactEntity)
        {
          return (ExcludeContactFields(columnName));
        }
        if (entity is EducationCreditEntity)
        {
          return (columnName == EducationCreditEntity.ScheduleItemKey.ColumnName);
        }
        if (entity is EngagementEntity)
        {
          return (columnName == EngagementEntity.ClientPrincipalClientKey.ColumnName);
        }
        if (entity is FileTransferEntity)
        {
          return (columnName == FileTransferEntity.ContactContactKey.ColumnName ||
                  columnName == FileTransferEntity.StaffContactKey.ColumnName);
        }
        if (entity is FileTransferFileEntity)
        {
          return (columnName == FileTransferFileEntity.FileTransferKey.ColumnName);
        }
        if (entity is FirmEntity)
        {
          return (ExcludeFirmFields(columnName));
        }
        if (entity is GofileroomWorkflowEntity)
        {
          return (columnName == GofileroomWorkflowEntity.FolderId.ColumnName ||
                  columnName == GofileroomWorkflowEntity.ServiceTypeId.ColumnName ||
                  columnName == GofileroomWorkflowEntity.WorkflowId.ColumnName ||
                  columnName == GofileroomWorkflowEntity.WorkflowTemplateId.ColumnName);
        }
        if (entity is InvoiceEntity)
        {
          return (ExcludeInvoiceFields(columnName, excludeDigitaColumns));
        }
        if (entity is InteractionPhoneNumberEntity)
        {
          return (columnName == InteractionPhoneNumberEntity.InteractionKey.ColumnName);
        }
        if (entity is InteractionSubtypeEntity)
        {
          return (columnName == InteractionSubtypeEntity.InteractionTypeKey.ColumnName);
        }
        if (entity is LedgerEntryApplicationEntity)
        {
          return (columnName == LedgerEntryApplicationEntity.FromLedgerEntryLedgerEntryTypeKey.ColumnName ||
                  columnName == LedgerEntryApplicationEntity.ToLedgerEntryLedgerEntryTypeKey.ColumnName ||
                  columnName == LedgerEntryApplicationEntity.ToLedgerEntryPostedStaffKey.ColumnName);
        }
        if (entity is LedgerEntryEntity)
        {
          return (ExcludeLedgerEntryFields(columnName, excludeDigitaColumns));
        }
        if (entity is LedgerEntrySubtypeEntity)
        {
          return (columnName == LedgerEntrySubtypeEntity.LedgerEntryTypeKey.ColumnName);
        }
        if (entity is LedgerEntryTaxingAuthoritySummaryEntity)
        {
          return (columnName == LedgerEntryTaxingAuthoritySummaryEntity.DetailSortOrder.ColumnName);
        }
        if (entity is PortalUserEntity)
        {
          return (columnName == PortalUserEntity.LastModificationDate.ColumnName);
        }
        if (entity is ProductionAndBillingPostedEntity)
        {
          // A prefix match, so every column beginning with "sheet_entry__" is hidden, not just
          // one.
          return (StringOrdinal.StartsWith(columnName, "sheet_entry__") ||
                  columnName == "detail_line");
        }
        if (entity is ProjectEntity)
        {
          return (columnName == ProjectEntity.EngagementClientGalsaVelscription.ColumnName ||
                  columnName == ProjectEntity.EngagementClientKey.ColumnName ||
                  columnName == ProjectEntity.PrioritySort.ColumnName);
        }
        if (entity is ProjectTemplateEntity)
        {
          return (ExcludeProjectTemplateFields(columnName));
        }
        if (entity is ScheduleEntryEntity)
        {
          return (columnName == ScheduleEntryEntity.ScheduleEntryEndTimeZoneKey.ColumnName ||
                  columnName == ScheduleEntryEntity.ScheduleEntryStartTimeZoneKey.ColumnName);
        }
        if (entity is ScheduleItemAssignmentEntity)
        {
          return (columnName == ScheduleItemAssignmentEntity.ScheduleItemKey.ColumnName);
        }
        if (entity is ScheduleItemEntity)
        {
          return (ExcludeScheduleItemFields(columnName));
        }
        if (entity is SheetEntryEntity)
        {
          return (ExcludeSheetEntryFields(columnName));
        }
        if (entity is StaffBenefitEntity)
        {
          return (ExcludeStaffBenefitFields(columnName));
        }
        if (entity is StaffEntity)
        {
          // Matched by literal name rather than a column descriptor, so only a column named
          // exactly "photograph" is hidden for staff.
          return (columnName == "photograph");
        }
        if (entity is StaffGroupingTypeEntity)
        {
          return (columnName == StaffGroupingTypeEntity.ColumnName.ColumnName ||
                  columnName == StaffGroupingTypeEntity.TableNameColumn.ColumnName);
        }
        if (entity is StaffBillingRateEntity)
        {
          return (columnName == StaffBillingRateEntity.StaffRateTableEffectiveDate.ColumnName ||
                  columnName == StaffBillingRateEntity.StaffRateTableStaffKey.ColumnName);
        }
        if (entity is StaffRateTableEntity)
        {
          return (columnName == StaffRateTableEntity.NextEffectiveDate.ColumnName ||
                  columnName == StaffRateTableEntity.PriorEffectiveDate.ColumnName);
        }
        if (entity is TaskTemplateEntity)
        {
          return (columnName == TaskTemplateEntity.StaffQualificationsFilterKey.ColumnName);
        }

        // This is the last type test. Any entity not matched above gets false here, so columns are
        // shown by default.
        return (entity is TaxingAuthorityEntity &&
                columnName == TaxingAuthorityEntity.ApplyToShipping.ColumnName);
      }

      /// <summary>
      /// Returns true only when PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine() and
      /// ReportGeneratorTester.IsTesting are both true, the entity is a ClientEntity, and
      /// columnName is null. In every other case it returns false.
      /// </summary>
      internal static bool ExcludeFromReportGeneratorTests(IEntity entity, string columnName)
      {
        bool result = false;

        // Both conditions must hold, so a normal run never excludes anything here.
        if (PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine() &&
            ReportGeneratorTester.IsTesting)
        {
          if (entity is ClientEntity && columnName == null)
          {
            result = true;
          }
        }
        return (result);
      }

      /// <summary>
      /// Applies only to ScheduleItemEntity. A column is hidden when any of the three pseudo
      /// entities reports that it contains that field name, and columns of other entities pass
      /// through untouched.
      /// </summary>
      internal static bool ExcludePseudoEntityFields(IEntity entity, string columnName)
      { return (entity is ScheduleItemEntity &&
                (EducationCoursePseudoEntity.ContainsField(columnName) ||
                 ScheduledBenefitPseudoEntity.ContainsField(columnName) ||
                 ScheduledPhoneCallPseudoEntity.ContainsField(columnName)));
      }

      /// <summary>
      /// Hides columns whose descriptor is not Provided, timestamp-typed columns, the listed
      /// create/update audit columns and "sort", whatever the entity. The "_id_sortable" test is a
      /// suffix match, so "client_id_sortable" is hidden too.
      /// </summary>
      internal static bool ExcludeSystemFields(DataColumnDescriptor columnDescriptor, string columnName)
      { return (!columnDescriptor.Provided ||
                columnDescriptor.DataType == SqlDbType.Timestamp ||
                columnName == "create__changeset_KEY" ||
                columnName == "update__changeset_KEY" ||
                columnName == "update__staff_KEY" ||
                columnName == "update_date_utc" ||
                columnName == "update_date" ||
                columnName == "create_date_utc" ||
                columnName == "create_date" ||
                columnName == "sort" ||
                StringOrdinal.EndsWith(columnName, "_id_sortable"));
      }


      /// <summary>
      /// Every pattern starts with a double underscore, so "client__staff_id" is hidden but a plain
      /// "staff_id" column is not. The match is an ordinal, case-sensitive suffix test.
      /// </summary>
      private static bool ExcludeShortcutFields(string columnName)
      { return StringOrdinal.EndsWith(columnName, "__description") ||
               StringOrdinal.EndsWith(columnName, "__activity_id") ||
               StringOrdinal.EndsWith(columnName, "__client_id") ||
               StringOrdinal.EndsWith(columnName, "__office_id") ||
               StringOrdinal.EndsWith(columnName, "__staff_id") ||
               StringOrdinal.EndsWith(columnName, "__engagement_template_id") ||
               StringOrdinal.EndsWith(columnName, "__project_template_id") ||
               StringOrdinal.EndsWith(columnName, "__project_number") ||
               StringOrdinal.EndsWith(columnName, "__current_due_date") ||
               StringOrdinal.EndsWith(columnName, "__actual_complete_date");
      }

      /// <summary>
      /// Hides every column whose name starts with one of these five prefixes followed by a double
      /// underscore, e.g. "client__name".
      /// </summary>
      private static bool ExcludeBillingWorksheetFields(string columnName)
      { return (StringOrdinal.StartsWith(columnName, "activity__") ||
                StringOrdinal.StartsWith(columnName, "client__") ||
                StringOrdinal.StartsWith(columnName, "engagement__") ||
                StringOrdinal.StartsWith(columnName, "project__") ||
                StringOrdinal.StartsWith(columnName, "staff__"));
      }

      /// <summary>
      /// Mixes literal names with ClientEntity.DigitaOutOfDate.ColumnName. All are exact, ordinal
      /// comparisons, so a column with the same name in different casing is not hidden.
      /// </summary>
      private static bool ExcludeClientFields(string columnName)
      { return (columnName == "client_guid" ||
                columnName == "client_note_data" ||
                columnName == ClientEntity.DigitaOutOfDate.ColumnName ||
                columnName == "print_statements" ||
                columnName == "use_accounts_receivable_limit" ||
                columnName == "use_wip_limit");
      }

      /// <summary>
      /// The listed literal names and descriptor-derived names are hidden for contacts. A match on
      /// any one of them returns true.
      /// </summary>
      private static bool ExcludeContactFields(string columnName)
      { return (columnName == "address_position" ||
                columnName == "contact_guid" ||
                columnName == ContactEntity.DigitaEntityId.ColumnName ||
                columnName == ContactEntity.DigitaMetadata.ColumnName ||
                columnName == "email_position" ||
                columnName == "phone_position" ||
                columnName == ContactEntity.PreferredLocale.ColumnName ||
                columnName == ContactEntity.TimeZoneKey.ColumnName ||
                columnName == ContactEntity.StaffKey.ColumnName ||
                columnName == ContactEntity.StaffOfficeKey.ColumnName ||
                columnName == ContactEntity.ClientOfficeKey.ColumnName);
      }

      /// <summary>
      /// A long exact-name list of firm columns. A name not listed, even a close variant such as a
      /// sixth dunning column, stays visible.
      /// </summary>
      private static bool ExcludeFirmFields(string columnName)
      { return (columnName == "accounts_receivable_dunning_1" ||
                columnName == "accounts_receivable_dunning_2" ||
                columnName == "accounts_receivable_dunning_3" ||
                columnName == "accounts_receivable_dunning_4" ||
                columnName == "accounts_receivable_dunning_5" ||
                columnName == "assess_service_charge" ||
                columnName == "create_file_cabinet_folder_for_new_clients" ||
                columnName == FirmEntity.CreatePortalsForNewClientsColumnDescriptor.ColumnName ||
                columnName == FirmEntity.CreatePortalsForNewProspectsColumnDescriptor.ColumnName ||
                columnName == FirmEntity.CreatePortalsForNewStaffColumnDescriptor.ColumnName ||
                columnName == "ZENLELIX_firm_ID" ||
                columnName == "currency_decimal_digits" ||
                columnName == "days_to_due_date" ||
                columnName == "digita_integration_config" ||
                columnName == "digita_using_continuous_supply" ||
                columnName == "enable_ach_processing" ||
                columnName == "enable_credit_card_processing" ||
                columnName == "federal_tin" ||
                columnName == "file_cabinet_data_location_for_new_clients" ||
                columnName == "firm_alias" ||
                columnName == "gofileroom_configuration" ||
                columnName == "index_email" ||
                columnName == "invoice_email_body" ||
                columnName == "invoice_email_subject" ||
                columnName == "invoice_reference_number_layout" ||
                columnName == "online_bill_pay_enabled" ||
                columnName == "phone_number_format" ||
                columnName == "relieve_nonbillable_wip" ||
                columnName == "remember_logon_allowed" ||
                columnName == "require_billing_approval" ||
                columnName == "require_entry_project" ||
                columnName == "require_receipt_approval" ||
                columnName == "require_sheet_approval" ||
                columnName == "security_enabled" ||
                columnName == FirmEntity.SeparateZeroInvoiceNumbering.ColumnName ||
                columnName == "service_charge_KEY" ||
                columnName == "statement_email_body" ||
                columnName == "statement_email_subject" ||
                columnName == "this_data_path");
      }

      /// <summary>
      /// The first four columns are always hidden. The two digita_* columns are hidden only when
      /// excludeDigitaColumns is true, e.g. "digita_tax_point_date_override" shows when
      /// IsDigitaPracticeManagement is set.
      /// </summary>
      private static bool ExcludeInvoiceFields(string columnName, bool excludeDigitaColumns)
      { return (columnName == "invoice_format" ||
                columnName == "invoice_format_compressed" ||
                columnName == "invoice_format_storage_style_KEY" ||
                columnName == InvoiceEntity.PostedOpenAmount.ColumnName ||
                (excludeDigitaColumns &&
                 (columnName == "digita_tax_point_date_override" ||
                  columnName == "digita_proforma__ledger_entry_KEY")));
      }

      /// <summary>
      /// Follows the same pattern as the invoice rule. Four columns are always hidden, and three
      /// digita_* columns are hidden only when excludeDigitaColumns is true.
      /// </summary>
      private static bool ExcludeLedgerEntryFields(string columnName, bool excludeDigitaColumns)
      { return (columnName == "ledger_entry_subtype_KEY" ||
                columnName == "open_date" ||
                columnName == "posted_closed_amount" ||
                columnName == "void_date" ||
                (excludeDigitaColumns &&
                 (columnName == "digita_vat_period_KEY" ||
                  columnName == "digita_tax_point_date_override" ||
                  columnName == "digita_proforma__ledger_entry_KEY")));
      }

      /// <summary>
      /// Compares against names taken from ProjectTemplateEntity descriptors rather than literals.
      /// </summary>
      private static bool ExcludeProjectTemplateFields(string columnName)
      { return (columnName == ProjectTemplateEntity.AssignedStaffGroupingTypeKey.ColumnName ||
                columnName == ProjectTemplateEntity.DepartmentDepartmentId.ColumnName ||
                columnName == ProjectTemplateEntity.DepartmentGroupingTypeKey.ColumnName ||
                columnName == ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey.ColumnName ||
                columnName == ProjectTemplateEntity.StaffQualificationsFilterKey.ColumnName);
      }

      /// <summary>
      /// Hides these three ScheduleItemEntity columns. The pseudo-entity fields on the same entity
      /// are handled separately by ExcludePseudoEntityFields.
      /// </summary>
      private static bool ExcludeScheduleItemFields(string columnName)
      { return (columnName == ScheduleItemEntity.CurrentDueDateExclusiveUtc.ColumnName ||
                columnName == ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName ||
                columnName == ScheduleItemEntity.TargetCompleteDateExclusiveUtc.ColumnName);
      }

      /// <summary>
      /// Two descriptor names and two literal names, "open_date" and "timer_KEY", are hidden for
      /// sheet entries.
      /// </summary>
      private static bool ExcludeSheetEntryFields(string columnName)
      { return (columnName == SheetEntryEntity.IntegrationApplicationDescription.ColumnName ||
                columnName == "open_date" ||
                columnName == SheetEntryEntity.TaskTaskOrderDescriptionColumnDescriptor.ColumnName ||
                columnName == "timer_KEY");
      }

      /// <summary>
      /// Hides six StaffBenefitEntity columns, each matched by its descriptor's ColumnName.
      /// </summary>
      private static bool ExcludeStaffBenefitFields(string columnName)
      { return (columnName == StaffBenefitEntity.ActiveStaffKey.ColumnName ||
                columnName == StaffBenefitEntity.BalanceYtd.ColumnName ||
                columnName == StaffBenefitEntity.BeginningBalance.ColumnName ||
                columnName == StaffBenefitEntity.EarnedYtd.ColumnName ||
                columnName == StaffBenefitEntity.Remaining.ColumnName ||
                columnName == StaffBenefitEntity.UsedYtd.ColumnName);
      }
    }


    private static partial class FormulaUtility
    {
      /// <summary>
      /// Adds a "Custom_Field" branch under tableNode for the custom fields defined on
      /// tableEntity's table, grouped by translated category. The cache lives on THIS, so later
      /// calls for the same tree reuse earlier queries. Tables with no custom-field definitions get
      /// no branch at all.
      /// </summary>
      internal static void AddCustomFieldFormulas(UltraTreeNode tableNode, IEntity tableEntity, DesignerFieldSelectionTree THIS)
      {
        // First call only. The cache is seeded with every table name that has at least one custom
        // field, each mapped to null, meaning its field list has not been loaded yet.
        if (THIS._customFieldCache == null)
        {
          THIS._customFieldCache = new Dictionary<string, List<CustomFieldInfo>>();

          // Uses a Distinct query on TableInformationKey, so each table appears once among the
          // rows.
          foreach (DataRow row in THIS._dataService.QueryTable(Entities.CustomField
                                                                   .Distinct(Fields.TableInformationKey)).Rows)
          {
            // Dictionary.Add throws on a duplicate key. The seed therefore relies on each distinct
            // key yielding a different table information name.
            THIS._customFieldCache.Add(CustomFieldInfo.GetTableInformationName(row), null);
          }
        }

        bool isTableName;
        List<CustomFieldInfo> llist;

        // Covers three cases. A name missing from the cache leaves isTableName false and skips
        // everything below. A name mapped to null is loaded now. A name already holding a list
        // reuses that list without querying.
        if ((isTableName = THIS._customFieldCache.TryGetValue(tableEntity.TableName, out llist)) && llist == null)
        {
          llist = new List<CustomFieldInfo>();

          // The new list is stored before it is filled. Because the dictionary keeps this same
          // reference, the rows added below appear in the cache too.
          THIS._customFieldCache[tableEntity.TableName] = llist;

          // Fetches only this table's custom fields and drops all but the five columns that
          // CustomFieldInfo is constructed from.
          var ldataTable = THIS._dataService.QueryTable(Entities.CustomField
                                                        .Restrict(
                                                          Fields.TableInformationKey == TableInfo.ForName(
                                                          tableEntity.TableName).TableInformationKey)
                                                        .DropAllBut(
                                                          Fields
                                                          .CustomFieldKey,
                                                          Fields
                                                          .CustomFieldTypeKey,
                                                          Fields
                                                          .Description,
                                                          Fields
                                                          .Category,
                                                          Fields
                                                          .TableInformationKey));

          // One CustomFieldInfo per row, in the order the query returns them. That order becomes
          // the order of nodes in the tree.
          foreach (DataRow lrow in ldataTable.Rows)
          {
            llist.Add(new CustomFieldInfo(lrow, tableEntity));
          }
        }
        // A table that is cached but has an empty list, because its query returned no rows, adds
        // nothing, not even the "Custom_Field" node.
        if (isTableName)
        {
          if (llist.Count > 0)
          {
            var lglossary = GlossaryTerms.Instance;
            var lculture = Formatter.CurrentUICulture;
            // Captions of two CustomGroupingEntity columns, lower-cased with the invariant
            // culture. They become the display text of the Description and ID nodes under each
            // list-type field.
            string customGroupingSuffix = DesktopEntityExtensions.GetCaption(lculture, "Custom_Grouping", CustomGroupingEntity.Description.ColumnName).ToLower(CultureInfo.InvariantCulture);
            string customGroupingByIdSuffix = DesktopEntityExtensions.GetCaption(lculture, "Custom_Grouping", CustomGroupingEntity.CustomGroupingId.ColumnName).ToLower(CultureInfo.InvariantCulture);
            // Created once per call. Uncategorised fields hang directly under it, and each
            // category gets its own child node beneath it.
            var customFieldTableNode = AddChildTableNode(tableNode, DesktopEntityExtensions.GetCaption(lculture, "Custom_Field"), "Custom_Field");
            // Local to this call, so category nodes are shared only among fields of the same
            // table.
            var groupingTableNodes = new Dictionary<string, UltraTreeNode>();

            foreach (CustomFieldInfo lcustomField in llist)
            {
              var parentTableNode = customFieldTableNode;
              // Grouping uses the translated category text, so two categories that translate to
              // the same text share one node.
              var lgroupingName = lglossary.Translate(lcustomField.Category);

              // The && short-circuit matters here. With an empty category, TryGetValue is never
              // called and parentTableNode stays the root custom-field node. Otherwise TryGetValue
              // either sets it to an existing category node or the block creates and records a new
              // one.
              if (lgroupingName.Length > 0 && !groupingTableNodes.TryGetValue(lgroupingName, out parentTableNode))
              {
                parentTableNode = AddChildTableNode(customFieldTableNode, lgroupingName, lgroupingName);
                groupingTableNodes.Add(lgroupingName, parentTableNode);
              }

              var ldataType = lcustomField.DataType;
              // Depends only on tableNode.Key, so it gives the same value for every field in this
              // loop.
              var ltableName = ReplaceUnderscores(tableNode.Key);
              // The resulting formula is wrapped differently below depending on the field's kind.
              var lformula = lcustomField.GetFormula(ltableName, null);

              // List-type fields become a small subtree with two column nodes. For a formula F
              // these hold "[Description(F)]" and "[ID(F)]", with F substituted for {0}.
              if (lcustomField.IsListType)
              {
                var ldescription = lcustomField.Description;
                var lnode = AddChildTableNode(parentTableNode, ldescription, ldescription);

                // Both nodes use the field's own DataType, even though one exposes the description
                // and the other the ID.
                AddColumnNode(lnode, customGroupingSuffix, ldataType, "Description", StringFormatter.Format("[Description({0})]", lformula));
                AddColumnNode(lnode, customGroupingByIdSuffix, ldataType, "ID", StringFormatter.Format("[ID({0})]", lformula));
              }
              else if (lcustomField.IsRowType)
              {
                // Row-type fields become an unexpanded child table node only when
                // ShouldAddChildTableNode allows it. When it does not, the field adds no node.
                if (ShouldAddChildTableNode(parentTableNode, lcustomField.Description, true))
                 {
                   // Passes the key "Staff", the raw unbracketed formula and
                   // SpecialChild.RowTypeCustomField, so the node's children can be built later
                   // when it is expanded.
                   AddUnexpandedChildTableNode(parentTableNode, lcustomField.Description, "Staff", lformula, SpecialChild.RowTypeCustomField);
                 }
              }
              else
              {
                // Every other field is a single column node whose formula is the custom-field
                // formula wrapped in square brackets, and whose display text and key are both its
                // description.
                var ldescription = lcustomField.Description;

                AddColumnNode(parentTableNode, ldescription, ldataType, ldescription, "[" + lformula + "]");
              }
            }
          }
        }
      }
    }
  }
}
