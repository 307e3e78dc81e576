/*
 * Adds formula and variable nodes under one data-source node of the report designer's field tree,
 * choosing the set from the runtime type of the entity behind that node. Before branching, it
 * builds date-range suffix strings from two switches: ReportUtility.IsDigitaPracticeManagement and
 * whether the custom layout uses the report date for activity formulas. The second switch picks
 * between detail-line date expressions and report-date period expressions. Each branch then
 * creates grouping child nodes and attaches variable nodes to them, passing each one the matching
 * suffix with a {0} slot left open. Layout settings and some node builders are reached through the
 * tree passed in as THIS, because the helper class is static.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports;
using TelveTro.PracticeSchema.Reports.Variables;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>
    /// TreeView that provides a list of data sources and fields for use in the report
    /// designer.
    /// </summary>
    /// <seealso cref="DesignerDragDropTreePanel" />
    /// <seealso cref="ITranslator" />
    public partial class DesignerFieldSelectionTree : DesignerDragDropTreePanel, ITranslator
    {
        private static partial class FormulaUtility
        {
            #region Internal Methods

            /// <summary>
            /// Dispatches on the runtime type of tableEntity and adds that table's formula and
            /// variable nodes beneath tableNode. THIS is the designer tree that owns the nodes. The
            /// static helper class has no instance of its own, so the private _customLayout field
            /// and the instance builders are reached through this parameter. Every suffix string is
            /// computed up front on each call, although most branches use only a few of them or
            /// none.
            /// </summary>
            internal static void AddReportVariableFormulas([NotNull] UltraTreeNode tableNode, [NotNull] IEntity tableEntity, [NotNull] DesignerFieldSelectionTree THIS)
            {
                // Read once and reused: it chooses the visibility hint for invoice Boolean
                // variables and decides whether the client branch adds WIP_Service_Tax.
                Boolean isNotDigitalPm = !ReportUtility.IsDigitaPracticeManagement;
                // True when the custom layout does not use the report date for activity formulas.
                // In that case every date expression below comes from the Detail Line functions;
                // otherwise it comes from the Report Date Period functions.
                Boolean isReportColumnsReportDate = !THIS._customLayout.UseReportDateForActivityFormulas();
                String activityFormulaFromDate = isReportColumnsReportDate ? "Detail Line Date From(1)" : "Report Date Period Start(0)";
                String activityFormulaToDate = isReportColumnsReportDate ? "Detail Line Date To(1)" : TableName_ReportOptionSelectionReportDate;
                // The doubled braces leave a literal {0} in the result, so the suffix is itself a
                // pattern whose first slot is filled later; the staff Column_Available_Hours node
                // passes such a pattern directly. With detail-line dates this gives "({0}, Detail
                // Line Date From(1), Detail Line Date To(1))". Otherwise the range runs from
                // "Report Date Period Start(0)" to the TableName_ReportOptionSelectionReportDate
                // text.
                String activityFormulaSuffix = StringFormatter.Format("({{0}}, {0}, {1})", activityFormulaFromDate, activityFormulaToDate);
                // Visibility hints for some generic variable builders: IsNotDigitaPM only when
                // IsDigitaPracticeManagement is false, GotDetailLine only when detail-line dates
                // are in use, and null otherwise.
                ShowInTree? showInTreeIfNotPm = isNotDigitalPm ? ShowInTree.IsNotDigitaPM : (ShowInTree?)null;
                ShowInTree? showInTreeIfReportColumns = isReportColumnsReportDate ? ShowInTree.GotDetailLine : (ShowInTree?)null;
                // Alias of the activity range end, so the period and aging suffixes all end on the
                // same date expression as the activity range.
                String periodToDate = activityFormulaToDate;
                // Each aging endpoint chooses between a Detail Line form, which takes a leading 1,
                // and a Report Date form. The trailing numbers 0, -2 and -4 are passed unchanged
                // in both forms.
                String priorPeriod1StartDate = isReportColumnsReportDate ? "Detail Line Period Start(1, 0)" : "Report Date Period Start(0)";
                String priorPeriodEnd_1_2StartDate = isReportColumnsReportDate ? "Detail Line Period Start(1, -2)" : "Report Date Period Start(-2)";
                String priorPeriodEnd_1_2EndDate = isReportColumnsReportDate ? "Detail Line Period End(1, -2)" : "Report Date Period End(-2)";
                String priorPeriodEnd_1_4EndDate = isReportColumnsReportDate ? "Detail Line Period End(1, -4)" : "Report Date Period End(-4)";
                // One-date form holding only the range end, for example "({0}, Detail Line Date
                // To(1))" when detail-line dates are used. The client Dunning_Message and the
                // staff rate-table formula use it.
                String priorPeriodSuffix = StringFormatter.Format("({{0}}, {0})", periodToDate); // ($$$, Report Date)

                // Type tests run in order and the first match picks the branch. An entity that
                // matches none of them gets no nodes from this method.
                if(tableEntity is AccountsReceivableDetailEntity)
                {
                    // These three grouping nodes sit directly under the table node. The builders
                    // below receive both the grouping node and the table node.
                    UltraTreeNode entityActivityByTypeNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ARDetailCurrentActivityByType, TableName_ARDetailCurrentActivityByType);
                    UltraTreeNode entityEndingBalanceByTypeNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ARDetailEndingBalanceByType, TableName_ARDetailEndingBalanceByType);
                    UltraTreeNode entityEndingBalanceByDateNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ARDetailEndingBalanceByDate, TableName_ARDetailEndingBalanceByDate);
                    // Three aging windows: the current one from priorPeriod1StartDate to the range
                    // end, a prior calculation window, and one from Minimum Date up to
                    // priorPeriodEnd_1_4EndDate. With report-date functions the last is "({0},
                    // Minimum Date, Report Date Period End(-4))".
                    String agingFormulaSuffix = StringFormatter.Format("({{0}}, {0}, {1})", priorPeriod1StartDate, periodToDate);
                    String agingFormulaPriorCalculationSuffix = StringFormatter.Format("({{0}}, {0}, {1})", priorPeriodEnd_1_2StartDate, priorPeriodEnd_1_2EndDate);
                    String agingFormulaPriorAgingSuffix = StringFormatter.Format("({{0}}, {0}, {1})", "Minimum Date", priorPeriodEnd_1_4EndDate);

                    THIS.AddActivityByTypeNodes(tableNode, entityActivityByTypeNode, "Accounts Receivable Detail Current Activity By Type");
                    THIS.AddActivityByTypeNodes(tableNode, entityEndingBalanceByTypeNode, "Accounts Receivable Detail Ending Balance By Type");
                    // Unlike the client AR aging call, this passes null for the historical and
                    // prior suffixes and supplies only the three aging windows.
                    AddAgingByDateNodes(tableNode, entityEndingBalanceByDateNode, "Accounts Receivable Detail Ending Balance By Date", null, null, agingFormulaSuffix, agingFormulaPriorCalculationSuffix,
                        agingFormulaPriorAgingSuffix);
                }
                else if(tableEntity is ActivityEntity)
                {
                    // ActivityBooleanVariable goes through the string builder, as do the other
                    // Boolean variable types in this method.
                    AddStringVariableNodes<ActivityBooleanVariable>(tableNode);
                    AddStringVariableNodes<ActivityStringVariable>(tableNode);
                    // Unlike the type-argument builders, this builder is also given the entity
                    // itself.
                    AddVariableTextVariableNodes(tableNode, tableEntity);
                }
                else if(tableEntity is ActivityCategoryEntity)
                {
                    AddVariableTextVariableNodes(tableNode, tableEntity);
                }
                else if(tableEntity is BenefitEntity)
                {
                    AddStringVariableNodes<BenefitStringVariable>(tableNode);
                }
                else if(tableEntity is BillingDecisionEntity)
                {
                    AddDecimalVariableNodes<BillingDecisionVariable>(tableNode);
                }
                else if(tableEntity is BillingWorksheetEntity)
                {
                    // Fixed list of named variables without a suffix, each added straight under
                    // the table node.
                    AddStringVariableNode(tableNode, "Client_Associate_ID");
                    AddStringVariableNode(tableNode, "Client_Manager_ID");
                    AddStringVariableNode(tableNode, "Client_Office_ID");
                    AddStringVariableNode(tableNode, "Client_Partner_ID");
                    AddStringVariableNode(tableNode, "Client_Totals_Description");
                    AddStringVariableNode(tableNode, "Has_Comment_And_Biller_Note");
                    AddStringVariableNode(tableNode, "Has_Comment_No_Biller_Note");
                    AddStringVariableNode(tableNode, "Is_Activity_Expense");
                    AddStringVariableNode(tableNode, "Is_Activity_Not_Billable");
                    AddStringVariableNode(tableNode, "Is_Billed_Detail");
                    AddStringVariableNode(tableNode, "Is_Visible_Detail");
                    AddStringVariableNode(tableNode, "Is_WIP_Detail_Billable");
                    AddStringVariableNode(tableNode, "Biller_Note_Evaluated");
                    AddStringVariableNode(tableNode, "Comment_Evaluated");
                }
                else if(tableEntity is ClientEntity)
                {
                    // The client shape is built before any variables are added, so later calls can
                    // target these nodes. It has an AR node with activity, aging and collection
                    // children, a WIP node with seven children, and a 24-period history node under
                    // the table node.
                    UltraTreeNode clientArNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ClientAR, TableName_ClientAR);
                    UltraTreeNode clientArActivityNode = AddChildTableNode(clientArNode, DesignStrings.FieldTree_ClientARActivity, TableName_ClientARActivity);
                    // Both aging children use the literal table name "Aging", one under the AR
                    // node and one under the WIP node.
                    UltraTreeNode clientArAgingNode = AddChildTableNode(clientArNode, DesignStrings.FieldTree_ClientARAging, "Aging");
                    UltraTreeNode clientArCollectionNode = AddChildTableNode(clientArNode, DesignStrings.FieldTree_ClientARCollection, TableName_ClientARCollection);

                    UltraTreeNode clientWipNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ClientWIP, TableName_ClientWIP);
                    UltraTreeNode clientWipActivityAdjustedNode = AddChildTableNode(clientWipNode, DesignStrings.FieldTree_ClientWIPActivityBilled, TableName_ClientWIPActivityBilled);                    
                    UltraTreeNode clientWipActivityAdjustedUnitsNode = AddChildTableNode(clientWipNode, DesignStrings.FieldTree_ClientWIPActivityBilledUnits, TableName_ClientWIPActivityBilledUnits);
                    UltraTreeNode clientWipActivityProducedNode = AddChildTableNode(clientWipNode, DesignStrings.FieldTree_ClientWIPActivityProduced, TableName_ClientWIPActivityProduced);
                    UltraTreeNode clientWipActivityProducedUnitsNode = AddChildTableNode(clientWipNode, DesignStrings.FieldTree_ClientWIPActivityProducedUnits, TableName_ClientWIPActivityProducedUnits);
                    UltraTreeNode clientWipAgingNode = AddChildTableNode(clientWipNode, DesignStrings.FieldTree_ClientWIPAging, "Aging");
                    UltraTreeNode clientWipAgingUnitsNode = AddChildTableNode(clientWipNode, DesignStrings.FieldTree_ClientWIPAgingUnits, TableName_ClientWIPAgingUnits);
                    UltraTreeNode client24PeriodHistoryNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_Client24PeriodHistory, TableName_Client24PeriodHistory);

                    // Four history series share one history node. Each series names a source and a
                    // trailing argument: empty for the two WIP series, and ", INV" or ", COLL" for
                    // the two AR Activity series.
                    THIS.AddClient24PeriodHistoryNodes(tableNode, client24PeriodHistoryNode, DesignStrings.FieldTree_Client24PeriodHistoryAdjusted, TableName_Client24PeriodHistoryAdjusted,
                        "Client WIP Adjusted", String.Empty);
                    THIS.AddClient24PeriodHistoryNodes(tableNode, client24PeriodHistoryNode, DesignStrings.FieldTree_Client24PeriodHistoryProduced, TableName_Client24PeriodHistoryProduced,
                        "Client WIP Produced", String.Empty);
                    THIS.AddClient24PeriodHistoryNodes(tableNode, client24PeriodHistoryNode, DesignStrings.FieldTree_Client24PeriodHistoryInvoiced, TableName_Client24PeriodHistoryInvoiced,
                        "AR Activity", ", INV");
                    THIS.AddClient24PeriodHistoryNodes(tableNode, client24PeriodHistoryNode, DesignStrings.FieldTree_Client24PeriodHistoryCollected, TableName_Client24PeriodHistoryCollected,
                        "AR Activity Negated", ", COLL");

                    // Key-wrapped suffixes put the open slot inside Key(...); with detail-line
                    // dates this one reads "(Key({0}), Detail Line Date To(1))". It feeds
                    // Service_Charge_Past_Due.
                    String keyActivityFormulaSuffix = StringFormatter.Format("(Key({{0}}), {0})", periodToDate);
                    // Appends ALL after the range end. Both last-ledger-entry variables use it.
                    String fullHistoryActivityFormulaSuffix = StringFormatter.Format("({{0}}, {0}, ALL)", periodToDate);
                    // With detail-line dates this is "Add Days(Detail Line Date From(1), -1)", the
                    // day before the activity range opens. It closes the historical window built
                    // next.
                    String periodEnd_1 = StringFormatter.Format("Add Days({0}, -1)", activityFormulaFromDate); // Add Days(From Date, -1)
                    String keyHistoricalFormulaSuffix = StringFormatter.Format("(Key({{0}}), {0}, {1})", "Minimum Date", periodEnd_1); // (Key(PM Client AR Aging Prior.Client KEY), Minimum Date, Add Days(From Date, -1))
                    String keyPriorFormulaSuffix = StringFormatter.Format("(Key({{0}}), {0}, {1})", "Minimum Date", periodToDate); // (Key(PM Client AR Aging Prior.Client KEY), Minimum Date, Report Date)
                    String keyAgingFormulaSuffix = StringFormatter.Format("(Key({{0}}), {0}, {1})", priorPeriod1StartDate, periodToDate); // Key(PM Client AR Aging Prior.Client KEY), Report 1 Prior Period 1 Start, Report Date)
                    // The four-part variants append the range end after the prior window. With
                    // report-date functions this gives "(Key({0}), Report Date Period Start(-2),
                    // Report Date Period End(-2), " followed by the
                    // TableName_ReportOptionSelectionReportDate text and ")".
                    String keyPriorCalculationFormulaSuffix = StringFormatter.Format("(Key({{0}}), {0}, {1}, {2})", priorPeriodEnd_1_2StartDate, priorPeriodEnd_1_2EndDate, periodToDate);
                    String keyPriorAgingFormulaSuffix = StringFormatter.Format("(Key({{0}}), {0}, {1}, {2})", "Minimum Date", priorPeriodEnd_1_4EndDate, periodToDate);
                    // The same five windows without the Key() wrapper. Both WIP aging calls use
                    // them, in the same order that the AR aging call uses the key forms.
                    String periodEndBayFormulaSuffix = StringFormatter.Format("({{0}}, {0}, {1})", "Minimum Date", periodEnd_1);
                    String periodPriorBayFormulaSuffix = StringFormatter.Format("({{0}}, {0}, {1})", "Minimum Date", periodToDate);
                    String periodAgingBayFormulaSuffix = StringFormatter.Format("({{0}}, {0}, {1})", priorPeriod1StartDate, periodToDate);
                    String priorCalculationBayFormulaSuffix = StringFormatter.Format("({{0}}, {0}, {1}, {2})", priorPeriodEnd_1_2StartDate, priorPeriodEnd_1_2EndDate, periodToDate);
                    String priorAgingBayFormulaSuffix = StringFormatter.Format("({{0}}, {0}, {1}, {2})", "Minimum Date", priorPeriodEnd_1_4EndDate, periodToDate);

                    // This four-argument overload takes the raw from and to date expressions
                    // instead of a prebuilt suffix.
                    THIS.AddActivityByTypeNodes(tableNode, clientArActivityNode, activityFormulaFromDate, activityFormulaToDate);
                    // Suffix order is historical, prior, current aging, prior calculation, then
                    // prior aging; the WIP aging calls follow the same order.
                    AddAgingByDateNodes(tableNode, clientArAgingNode, "AR Aging", keyHistoricalFormulaSuffix, keyPriorFormulaSuffix, keyAgingFormulaSuffix, keyPriorCalculationFormulaSuffix, keyPriorAgingFormulaSuffix);

                    // Collection figures are limited to the activity range and go under the
                    // collection node, with tableNode also passed to the builder.
                    AddDecimalVariableNode(clientArCollectionNode, "Collection_Applied_Count", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArCollectionNode, "Collection_Applied_Debit_Memo_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArCollectionNode, "Collection_Applied_Invoice_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArCollectionNode, "Collection_Applied_Service_Charge_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArCollectionNode, "Collection_Collect_Day_Count", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArCollectionNode, "Collection_Collected_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArCollectionNode, "Collection_Unapplied_Amount", activityFormulaSuffix, tableNode);

                    // Last-ledger-entry values hang on the AR node itself rather than a child, and
                    // use the ALL suffix.
                    AddDateVariableNode(clientArNode, "Last_Ledger_Entry_Date", fullHistoryActivityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArNode, "Last_Ledger_Entry_Amount", fullHistoryActivityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientArNode, "Service_Charge_Past_Due", keyActivityFormulaSuffix, tableNode);
                    // Placed on the table node rather than under AR, with the one-date suffix.
                    AddStringVariableNode(tableNode, "Dunning_Message", priorPeriodSuffix);

                    // These generic builders take their variable list from the type argument and
                    // get no date suffix.
                    AddStringVariableNodes<ClientStringVariable>(tableNode);
                    AddDateVariableNodes<ClientDateUtcVariable>(tableNode);

                    // Billed WIP amounts, all over the activity range. The billed-units group that
                    // follows uses the same suffix.
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Adjusted", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Adjusted_Expense_Credit", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Adjusted_Expense_Debit", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Adjusted_Time_Credit", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Adjusted_Time_Debit", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Aged_Expense", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Aged_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Billed", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Current_Expense", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Current_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Discount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Recovered_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Recovered_Expense", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Recovered_Time_Adjusted", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Recovered_Expense_Adjusted", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Sales_Tax", activityFormulaSuffix, tableNode);
                    // Added only when IsDigitaPracticeManagement is false, so this node's presence
                    // depends on that setting.
                    if(isNotDigitalPm)
                    {
                        AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Service_Tax", activityFormulaSuffix, tableNode);
                    }
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Surcharge", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Progress", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Progress_Plus_Billed", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Progress_Plus_Standard", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Standard", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Standard_Expense", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Standard_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedNode, "WIP_Total_Invoiced", activityFormulaSuffix, tableNode);

                    AddDecimalVariableNode(clientWipActivityAdjustedUnitsNode, "WIP_Aged_Billed_Expense_Units", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedUnitsNode, "WIP_Aged_Billed_Time_Units", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedUnitsNode, "WIP_Billed_Units", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedUnitsNode, "WIP_Billed_Expense_Units", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedUnitsNode, "WIP_Billed_Time_Units", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedUnitsNode, "WIP_Current_Billed_Expense_Units", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(clientWipActivityAdjustedUnitsNode, "WIP_Current_Billed_Time_Units", activityFormulaSuffix, tableNode);

                    // The boolean argument selects the units variant. The amount and units nodes
                    // receive the same activity suffix.
                    AddClientWipProducedNodes(tableNode, clientWipActivityProducedNode, activityFormulaSuffix, false);
                    AddClientWipProducedNodes(tableNode, clientWipActivityProducedUnitsNode, activityFormulaSuffix, true);
                    // The amount and units aging nodes get identical suffixes; only the source
                    // name differs.
                    AddAgingByDateNodes(tableNode, clientWipAgingNode, "Client WIP Aging", periodEndBayFormulaSuffix, periodPriorBayFormulaSuffix, periodAgingBayFormulaSuffix,
                        priorCalculationBayFormulaSuffix, priorAgingBayFormulaSuffix);
                    AddAgingByDateNodes(tableNode, clientWipAgingUnitsNode, "Client WIP Aging Units", periodEndBayFormulaSuffix, periodPriorBayFormulaSuffix, periodAgingBayFormulaSuffix,
                        priorCalculationBayFormulaSuffix, priorAgingBayFormulaSuffix);

                    // Added through the database-variable builder with a lower-case name, as are
                    // the other calls to that builder in this method.
                    AddStringDatabaseVariableNode(tableNode, "referred_by__description");
                }
                else if(tableEntity is ContactEntity)
                {
                    // Address, email and phone nodes come from dedicated helpers before the three
                    // named string variables.
                    AddContactAddressNodes(tableNode);
                    AddContactEmailNodes(tableNode);
                    AddContactPhoneNodes(tableNode);
                    AddStringVariableNode(tableNode, "Association_List");
                    AddStringVariableNode(tableNode, "Attention_Name");
                    AddStringVariableNode(tableNode, "Salutation_Name");
                }
                else if(tableEntity is EngagementEntity)
                {
                    AddStringVariableNode(tableNode, "Client_ID_Template_ID");
                    AddStringVariableNode(tableNode, "Long_Description_Evaluated");
                }
                else if(tableEntity is EngagementTemplateEntity)
                {
                    AddUnexpandedChildTableNodesIfNotCircular(tableNode, "Engagement");
                    AddStringVariableNode(tableNode, "Office_Description");
                    AddStringVariableNode(tableNode, "Biller_Staff_Description");
                    AddStringVariableNode(tableNode, "Manager_Staff_Description");
                    AddStringVariableNode(tableNode, "Reviewer_Staff_Description");
                }
                else if(tableEntity is EngagementTypeEntity)
                {
                    AddStringVariableNode(tableNode, "Long_Description_Evaluated");
                }
                else if(tableEntity is InteractionEntity)
                {
                    AddUnexpandedChildTableNode(tableNode, "Interaction_Phone_Number");
                    AddDateVariableNodes<InteractionDateUtcVariable>(tableNode);
                }
                else if(tableEntity is InvoiceEntity)
                {
                    AddStringVariableNodes<InvoiceBooleanVariable>(tableNode, showInTreeIfNotPm);
                    AddDecimalVariableNodes<InvoiceDecimalVariable>(tableNode);
                    AddStringVariableNodes<InvoiceStringVariable>(tableNode);
                }
                else if(tableEntity is LedgerEntryEntity)
                {
                    AddUnexpandedChildTableNodesIfNotCircular(tableNode, "Invoice");
                    // The caption is looked up for the current UI culture. The child node points
                    // at the Office table and is marked SpecialChild.LedgerEntryInvoiceOffice.
                    String invoiceOfficeCaption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice_Office");
                    AddUnexpandedChildTableNode(tableNode, invoiceOfficeCaption, "Office", "invoice office",
                        SpecialChild.LedgerEntryInvoiceOffice);
                    // LedgerEntry Boolean variables carry the GotDetailLine hint only when
                    // detail-line dates are in use.
                    AddStringVariableNodes<LedgerEntryBooleanVariable>(tableNode, showInTreeIfReportColumns);
                    AddDecimalVariableNodes<LedgerEntryDecimalVariable>(tableNode);
                    AddVariableTextVariableNodes(tableNode, tableEntity);
                }
                else if(tableEntity is LedgerEntryTaxingAuthoritySummaryEntity)
                {
                    AddStringVariableNodes<LedgerEntryTaxingAuthoritySummaryBooleanVariable>(tableNode);
                    AddDecimalVariableNodes<LedgerEntryTaxingAuthoritySummaryDecimalVariable>(tableNode);
                    AddStringVariableNodes<LedgerEntryTaxingAuthoritySummaryStringVariable>(tableNode);
                }
                else if(tableEntity is ProjectEntity)
                {
                    AddStringDatabaseVariableNode(tableNode, "assigned_staff_id_list");
                    AddDateVariableNodes<ProjectDateUtcVariable>(tableNode);
                    AddStringVariableNodes<ProjectStringVariable>(tableNode);
                    AddVariableTextVariableNodes(tableNode, tableEntity);
                }
                else if(tableEntity is ProjectTemplateEntity)
                {
                    AddStringVariableNode(tableNode, "Assigned");
                    AddStringVariableNode(tableNode, "Responsible");
                    AddStringVariableNode(tableNode, "Long_Description_Evaluated");
                }
                else if(tableEntity is ScheduleEntryEntity)
                {
                    AddDateVariableNode(tableNode, "End_Time");
                    AddDateVariableNode(tableNode, "Start_Time");
                    AddDecimalVariableNode(tableNode, "Duration_Hours");
                    AddDecimalVariableNode(tableNode, "Scheduled_Hours");
                    AddStringDatabaseVariableNode(tableNode, "is_loosely_scheduled");
                }
                else if(tableEntity is ScheduleItemEntity)
                {
                    // Each pseudo entity adds its own subnode and receives the owning tree.
                    EducationCoursePseudoEntity.AddSpecialSubnode(tableNode, THIS);
                    ScheduledBenefitPseudoEntity.AddSpecialSubnode(tableNode, THIS);
                    ScheduledPhoneCallPseudoEntity.AddSpecialSubnode(tableNode, THIS);
                    AddUnexpandedChildTableNodesIfNotCircular(tableNode, "Project", "Task");
                    AddDateVariableNode(tableNode, "Current_Due_Date");
                    AddDateVariableNode(tableNode, "Target_Complete_Date");
                    AddDateVariableNode(tableNode, "Target_Start_Date");
                    UltraTreeNode staffScheduleNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_StaffSchedule, TableName_StaffSchedule);
                    // Staff schedule values here pass a null suffix. The staff branch instead
                    // applies the activity range to the same kind of node.
                    AddDecimalVariableNode(staffScheduleNode, "Assigned_Hours", null, tableNode);
                    AddDecimalVariableNode(staffScheduleNode, "Remaining_Hours_Adjusted", null, tableNode);
                    AddDecimalVariableNode(staffScheduleNode, "Scheduled_Hours", null, tableNode);
                    AddDecimalVariableNode(staffScheduleNode, "Unscheduled_Hours", null, tableNode);
                    AddDecimalVariableNode(staffScheduleNode, "Has_Scheduled_Detail", null, tableNode);
                    AddStringVariableNode(tableNode, "Status");
                    AddStringVariableNode(tableNode, "Client_Name_And_Project");
                    AddStringDatabaseVariableNode(tableNode, "assigned_staff_id_list");
                }
                else if(tableEntity is SheetEntryEntity)
                {
                    AddStringVariableNodes<SheetEntryBooleanVariable>(tableNode);
                    // In this branch the decimal variables, not the Boolean ones, take the
                    // detail-line visibility hint.
                    AddDecimalVariableNodes<SheetEntryDecimalVariable>(tableNode, showInTreeIfReportColumns);
                    AddStringVariableNodes<SheetEntryStringVariable>(tableNode);
                    AddVariableTextVariableNodes(tableNode, tableEntity);
                    // The caption comes from the Sheet_Entry column
                    // historical_client_partner__staff_KEY for the current UI culture. The child
                    // points at Staff with SpecialChild.None.
                    String historicalPartnerCaption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Sheet_Entry", "historical_client_partner__staff_KEY");
                    AddUnexpandedChildTableNode(tableNode, historicalPartnerCaption, "Staff", "historical client partner  staff", SpecialChild.None);
                }
                else if(tableEntity is StaffEntity)
                {
                    // Every production figure uses the activity range suffix and sits under the
                    // production node.
                    UltraTreeNode productionNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_StaffProduction, TableName_StaffProduction);

                    AddDecimalVariableNode(productionNode, "Production_Administrative_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Administrative_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Billable_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Billable_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Nonbillable_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Nonbillable_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Total_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Total_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Comp_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Comp_Time_Earned", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Comp_Time_Used", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Net_Time", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Target_Billable_Amount", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Target_Billable_Hours", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(productionNode, "Production_Target_Hours", activityFormulaSuffix, tableNode);

                    UltraTreeNode staffScheduleNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_StaffSchedule, TableName_StaffSchedule);
                    // Column_Available_Hours appears only when the detail line is based on report
                    // columns. Its suffix is a fixed pattern with 1, 1 in place of dates.
                    if(THIS._customLayout.IsDetailLineBasedOnReportColumns)
                    {
                        AddDecimalVariableNode(staffScheduleNode, "Column_Available_Hours", "({0}, 1, 1)", tableNode); // ({{0}}, 1, 1))
                    }
                    AddDecimalVariableNode(staffScheduleNode, "Assigned_Hours", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(staffScheduleNode, "Scheduled_Hours", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(staffScheduleNode, "Has_Assigned_Detail", activityFormulaSuffix, tableNode);
                    AddDecimalVariableNode(staffScheduleNode, "Has_Scheduled_Detail", activityFormulaSuffix, tableNode);

                    // Wraps the one-date suffix in the rate-table function. With report-date
                    // functions this gives "(Staff Rate Table As Of Date({0}, " plus the
                    // TableName_ReportOptionSelectionReportDate text and "))". This call passes
                    // null for the parent table argument, followed by true.
                    AddDecimalVariableNode(tableNode, "Rate_Table_hourly_cost", "(Staff Rate Table As Of Date" + priorPeriodSuffix + ")", null, true); // e.g. (Staff Rate Table As Of Date($$$, Report Date))
                    AddStringVariableNode(tableNode, "First_Name_Last_Name");
                    AddStringVariableNode(tableNode, "Last_Name_First_Name");
                }
                else if(tableEntity is StaffBenefitEntity)
                {
                    // Benefit balances attach directly to the table node, use the activity range
                    // suffix and pass no parent table argument.
                    AddDecimalVariableNode(tableNode, "Beg_Bal", activityFormulaSuffix);
                    AddDecimalVariableNode(tableNode, "Earned", activityFormulaSuffix);
                    AddDecimalVariableNode(tableNode, "Used", activityFormulaSuffix);
                    AddDecimalVariableNode(tableNode, "Balance", activityFormulaSuffix);
                    AddDecimalVariableNode(tableNode, "Has_Detail", activityFormulaSuffix);
                }
                else if(tableEntity is StandardTextEntity)
                {
                    AddVariableTextVariableNodes(tableNode, tableEntity);
                }
                else if(tableEntity is TaskEntity)
                {
                    // Task date variables are added before the string variables, both from their
                    // variable types.
                    AddDateVariableNodes<TaskDateUtcVariable>(tableNode);
                    AddStringVariableNodes<TaskStringVariable>(tableNode);
                }
            }

            #endregion
        }
    }
}
