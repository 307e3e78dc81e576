using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>
    /// DesignerFieldSelectionTree displays all field options available for developers
    /// to add into a report.
    /// </summary>
    public partial class DesignerFieldSelectionTree : DesignerDragDropTreePanel, ITranslator
    {
        #region Define helper classes

        /// <summary>
        /// Generate standard and custom text titles for word replacements, field names, helper text, etc.
        /// </summary>
        public static partial class GenerateCaptions
        {
            #region Define helper classes

            /// <summary>
            /// This class allows unboxing of term lengths due to plurality of term values.
            /// </summary>
            private partial class GenerateCaptionsTermInfo
            {

                /// <summary>
                /// Define <see cref="TermInfo"/> class to hold singular and plural term values.
                /// </summary>
                private class TermInfo
                {
                    /// <summary>
                    /// Declare singular and plural tokens.
                    /// </summary>
                    private readonly string _tokenSingular;

                    /// <summary>
                    /// Declare plural token.
                    /// </summary>
                    private readonly string _tokenPlural;

                    /// <summary>
                    /// Declare singular text to replace.
                    /// </summary>
                    internal readonly string _replaceSingular;

                    /// <summary>
                    /// Declare plural text to replace.
                    /// </summary>
                    internal readonly string _replacePlural;

                    /// <summary>
                    /// Define <see cref="TermInfo"/> constructors.
                    /// </summary>
                    /// <param name="parentTerm">The parent term.</param>
                    /// <param name="singleTerm">The single term.</param>
                    /// <param name="replaceSingular">The replace singular.</param>
                    /// <param name="replacePlural">The replace plural.</param>
                    internal TermInfo(CustomTerm parentTerm, GlossaryTerms.SingleTerm singleTerm, string replaceSingular, string replacePlural)
                    {
                        // Scoped tokens take the form "<ParentSingular> token", so the same child
                        // term under two parents gives two different tokens.
                        string parentText = "<" + GlossaryTerms.Instance.GetGlossaryTerm(parentTerm).Singular + "> ";
                        _tokenSingular = parentText + singleTerm.tokenSingular;
                        _tokenPlural = parentText + singleTerm.tokenPlural;
                        _replaceSingular = replaceSingular;
                        _replacePlural = replacePlural;
                    }

                    /// <summary>
                    /// Initializes a new instance of the <see cref="TermInfo"/> class.
                    /// </summary>
                    /// <param name="singleTerm">The single term.</param>
                    /// <param name="replaceText">The replace text.</param>
                    internal TermInfo(GlossaryTerms.SingleTerm singleTerm, [CanBeNull] string replaceText)
                    {
                        _tokenSingular = singleTerm.tokenSingular;
                        _tokenPlural = singleTerm.tokenPlural;
                        // A null replaceText falls back to the glossary defaults. A non-null value
                        // is used for both forms, which makes singular and plural equal and so
                        // skips the plural pass in UpdateResourceValues.
                        _replaceSingular = replaceText ?? singleTerm.defaultSingular;
                        _replacePlural = replaceText ?? singleTerm.defaultPlural;
                    }

                    /// <summary>
                    /// Replaces text with singular with singular text.
                    /// </summary>
                    /// <param name="resourceValue">The resource value.</param>
                    internal void ReplaceTextWithSingular(ref string resourceValue)
                    {
                        resourceValue = ReplaceTextWithToken(resourceValue, _replaceSingular, _tokenSingular);
                    }

                    /// <summary>
                    /// Replaces text with plural with plural text.
                    /// </summary>
                    /// <param name="resourceValue">The resource value.</param>
                    internal void ReplaceTextWithPlural(ref string resourceValue)
                    {
                        resourceValue = ReplaceTextWithToken(resourceValue, _replacePlural, _tokenPlural);
                    }

                    /// <summary>
                    /// Replaces resource text with token.  Search and parse resourceValue to
                    /// find value that should be replaced with singular or plural tokens.
                    /// </summary>
                    /// <param name="resourceValue">The resource value.</param>
                    /// <param name="text">The text.</param>
                    /// <param name="token">The token.</param>
                    /// <returns>System.String.</returns>
                    private static string ReplaceTextWithToken(string resourceValue, string text, string token)
                    {
                        // Builds the result from left to right. Example: with text "Client" and
                        // token "<C>", "Client of <Client>" becomes "<C> of <Client>", because the
                        // second match lies inside brackets.
                        string parsedText = string.Empty;
                        string searchText = resourceValue;

                        const string OpenBracket = "<";
                        const string CloseBracket = ">";

                        int found;
                        // Matching is ordinal and case-sensitive. An empty text would match at 0
                        // on every pass with nothing consumed, so callers must supply non-empty
                        // replace text.
                        while ((found = StringOrdinal.IndexOf(searchText, text)) >= 0)
                        {
                            // Each pass only looks at the text after the previous match, so
                            // bracket state is judged from that remainder rather than from the
                            // whole original string.
                            string left = found == 0 ? string.Empty : searchText.Substring(0, found);

                            int leftIndexOpenBracket = StringOrdinal.LastIndexOf(left, OpenBracket);
                            int leftIndexCloseBracket = StringOrdinal.LastIndexOf(left, CloseBracket);
                            // A match counts as outside a tag when no "<" follows the last ">" in
                            // the text before it, so only those matches become tokens. With no
                            // brackets at all both indexes are -1 and the match is tokenized; text
                            // already inside "<...>" is copied unchanged so an inserted token is
                            // never tokenized a second time.
                            if (leftIndexOpenBracket <= leftIndexCloseBracket)
                            {
                                parsedText += left + token;
                            }
                            else
                            {
                                parsedText += left + text;
                            }

                            // checked makes an index overflow throw OverflowException instead of
                            // wrapping to a negative Substring start.
                            int right = checked(found + text.Length);
                            if (right >= searchText.Length)
                            {
                                searchText = string.Empty;
                                break;
                            }

                            searchText = searchText.Substring(right);
                        }

                        // An empty parsedText means no match was found, so the input is returned
                        // as given. Otherwise the unsearched tail is appended; after the break the
                        // tail is empty because the match ran to the end.
                        return string.IsNullOrEmpty(parsedText) ? resourceValue : parsedText + searchText;
                    }
                }

                /// <summary>
                /// Enumerates custom text values and updates the resource values accordingly.
                /// </summary>
                /// <param name="singularResourceValue">The singular resource value.</param>
                /// <param name="pluralResourceValue">The plural resource value.</param>
                internal void UpdateResourceValues(ref string singularResourceValue, [CanBeNull] ref string pluralResourceValue)
                {
                    // Search text for a predetermined text replace and update with custom text if found.
                    foreach (TermInfo termInfo in _termInfoList)
                    {
                        // The plural is replaced first so that a plural which contains the
                        // singular, such as "Clients" around "Client", is tokenized whole. Running
                        // the singular first would leave "<token>s". When both forms are equal one
                        // pass is enough.
                        if (termInfo._replaceSingular != termInfo._replacePlural)
                        {
                            termInfo.ReplaceTextWithPlural(ref singularResourceValue);
                        }

                        termInfo.ReplaceTextWithSingular(ref singularResourceValue);

                        // A null plural caption is skipped, and only the singular caption is
                        // updated for this term.
                        if (pluralResourceValue == null)
                        {
                            continue;
                        }

                        // The plural caption is tokenized as plural only when it ends with the
                        // plural text; otherwise singular tokens are applied, so a caption whose
                        // plural sits mid-string keeps its singular wording.
                        if (StringOrdinal.EndsWith(pluralResourceValue, termInfo._replacePlural))
                        {
                            termInfo.ReplaceTextWithPlural(ref pluralResourceValue);
                        }
                        else
                        {
                            termInfo.ReplaceTextWithSingular(ref pluralResourceValue);
                        }
                    }
                }
            }

            #endregion Define helper classes
        }

        /// <summary>
        /// Methods to modify the context menu.
        /// </summary>
        private static class CustomNodeUtility
        {
            /// <summary>
            /// Adds, edits, and deletes context menu items.
            /// </summary>
            /// <param name="tree">The tree.</param>
            internal static void UpdateContextMenu(DesignerFieldSelectionTree tree)
            {
                // These checks also make the node under the cursor the active node, so they must
                // run before anything that reads ActiveNode, including IsChildSelected.
                bool isChartRootSelected = IsChartRootSelected(tree);
                bool isFormulaRootSelected = IsFormulaRootSelected(tree);

                // A chart or formula counts as selected only when the node under the cursor lies
                // in that branch and the active node is not the branch root itself.
                bool isChartSelected = isChartRootSelected && IsChartChildSelected(tree);
                bool isFormulaSelected = isFormulaRootSelected && IsFormulaChildSelected(tree);

                tree._addCustomChart.Visible = isChartRootSelected;
                tree._editCustomChart.Visible = isChartSelected;
                tree._deleteCustomChart.Visible = isChartSelected;
                // The save-standard item is shown only on a lead report developer's debug machine,
                // and only for a selected chart.
                tree._saveStandardChart.Visible = isChartSelected && TelveTro.PracticeSchema.Reports.Variables.PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine();

                tree._addCustomFormula.Visible = isFormulaRootSelected;
                tree._editCustomFormula.Visible = isFormulaSelected;
                tree._deleteCustomFormula.Visible = isFormulaSelected;
            }

            /// <summary>
            /// Ensures the designer reference has been assigned.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <param name="isChart">Whether the validate is for a chart or a formula.</param>
            internal static void ValidateDesignerReference(DesignerFieldSelectionTree tree, bool isChart)
            {
                if (tree._designer == null)
                {
                    throw new InvalidOperationException(isChart ? DoNotTranslate.Error_InvalidCustomChartOptions : DoNotTranslate.Error_InvalidCustomFormulaOptions);
                }
            }

            /// <summary>
            /// Deletes the current node.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <param name="isChart">Indicates whether the current node is a chart.</param>
            internal static void DeleteCurrentNode(DesignerFieldSelectionTree tree, bool isChart)
            {
                string format = isChart
                    ? DesignStrings.MessageFormat_ConfirmDeleteCustomChart
                    : DesignStrings.MessageFormat_ConfirmDeleteCustomFormula;

                // The node is captured before the dialog so the node that gets removed is the one
                // named in the prompt, even if the active node changes meanwhile.
                UltraTreeNode node = tree.ActiveNode;
                if (ReportUtility.ShowQuestionMessageBox(tree.FindForm(), StringFormatter.Format(format, node.Text), false))
                {
                    string errorMessage = isChart
                        ? tree._customChartPresenter.DeleteCustomChart(GetCurrentChartKey(tree))
                        : tree._customFormulaPresenter.DeleteCustomFormula(
                            GetCurrentFormulaKey(tree));

                    // A null message means success. The tree node is removed only after the store
                    // delete succeeds, so on failure the tree still matches the data.
                    if (errorMessage != null)
                    {
                        ShowErrorMessageBox(
                            tree,
                            errorMessage,
                            isChart ? DesignStrings.Error_FailedToDeleteCustomChart : DesignStrings.Error_FailedToDeleteCustomFormula);
                    }
                    else
                    {
                        node.Remove();
                    }
                }
            }

            /// <summary>
            /// Updates the current node.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <param name="primaryKey">The primary key.</param>
            /// <param name="description">The node description.</param>
            /// <param name="customText">The data for the node.</param>
            /// <param name="dataType">Indicates whether to update a chart (null) or a the specified data type.</param>
            /// <returns><c>true</c> if the update is successful, <c>false</c> otherwise.</returns>
            internal static bool UpdateCurrentNode(DesignerFieldSelectionTree tree, int primaryKey, string description, string customText, CustomFormulaDataType? dataType = null)
            {
                // A null dataType selects the chart path. A formula call must pass a value,
                // because dataType.Value is read on that path.
                bool isChart = dataType == null;
                string errorMessage = isChart
                                          ? tree._customChartPresenter.UpdateCustomChart(primaryKey, description, customText)
                                          : tree._customFormulaPresenter.UpdateCustomFormula(
                                              primaryKey,
                                              description,
                                              customText,
                                              dataType.Value);

                // On failure the error is shown and false is returned, so the caller can keep its
                // edit dialog open; the node itself is not touched here.
                if (errorMessage != null)
                {
                    ShowErrorMessageBox(tree, errorMessage, isChart ? DesignStrings.Error_FailedToUpdateCustomChart : DesignStrings.Error_FailedToUpdateCustomFormula);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Attempts to add a new node to the tree.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <param name="addTreeNode">Indicates whether to add a node to the tree or just to the database.</param>
            /// <param name="description">The node description.</param>
            /// <param name="customText">The data for the node.</param>
            /// <param name="dataType">Indicates whether to add a chart (null) or a the specified data type.</param>
            /// <returns><c>true</c> if the update is successful, <c>false</c> otherwise.</returns>
            internal static bool AddTreeNode(DesignerFieldSelectionTree tree, bool addTreeNode, string description, string customText, CustomFormulaDataType? dataType = null)
            {
                bool isChart = dataType == null;
                int primaryKey;

                string errorMessage = isChart
                                          ? tree._customChartPresenter.AddCustomChart(out primaryKey, description, customText)
                                          : tree._customFormulaPresenter.AddCustomFormula(out primaryKey, description, customText, dataType.Value);

                if (errorMessage != null)
                {
                    ShowErrorMessageBox(tree, errorMessage, isChart ? DesignStrings.Error_FailedToAddCustomChart : DesignStrings.Error_FailedToAddCustomFormula);
                    return false;
                }

                // When addTreeNode is false the row is only stored, and the caller is expected to
                // reload the branch itself.
                if (addTreeNode)
                {
                    UltraTreeNode tableNode = GetTableNode(tree, isChart);

                    // Add files to the table node.
                    if (isChart)
                    {
                        // Charts added here are custom charts (CustomChartType.None is CustomChart).
                        AddCustomChartNode(tableNode, description, CustomChartType.None, primaryKey, customText);
                    }
                    else
                    {
                        AddCustomFormulaNode(tableNode, description, dataType.Value, primaryKey, customText);
                    }

                    // Expand the parent table.
                    tableNode.Expanded = true;
                }

                return true;
            }

            /// <summary>
            /// Reloads the tree node.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <param name="isChart">If set to <c>true</c> [is chart].</param>
            /// <param name="expand">if set to <c>true</c> [expand].</param>
            internal static void ReloadTreeNode(DesignerFieldSelectionTree tree, bool isChart, bool expand)
            {
                // BeginUpdate and EndUpdate bracket the clear and refill so the tree does not
                // repaint partway through. An exception between them would leave updating
                // suspended, because there is no finally.
                tree.UltraTree.BeginUpdate();

                UltraTreeNode tableNode = GetTableNode(tree, isChart);
                tableNode.Nodes.Clear();
                if (isChart)
                {
                    tree.AddCustomChartNodes(tableNode);
                }
                else
                {
                    tree.AddCustomFormulaNodes(tableNode);
                }

                tree.SetSelectionTreeActiveNode(tableNode);
                tree.UltraTree.EndUpdate();

                // Expansion happens after EndUpdate, so the refreshed children are expanded as
                // painted.
                if (expand)
                {
                    tableNode.Expanded = true;
                }
            }

            /// <summary>
            /// Determines whether the specified node key is a chart node.
            /// </summary>
            /// <param name="nodeKey">The node key.</param>
            /// <returns><c>true</c> if the specified node key is a chart node, <c>false</c> otherwise.</returns>
            internal static bool IsChartNode(string nodeKey)
            {
                // Standard charts count as chart nodes too, but a key is read only from
                // custom-chart keys, so a standard chart gives 0 from GetCurrentChartKey.
                return IsCustomNode(nodeKey, TableNameAndKey_CustomChart) || IsCustomNode(nodeKey, TableNameAndKey_StandardChart);
            }

            /// <summary>
            /// Determines whether the specified node key is a formula node.
            /// </summary>
            /// <param name="nodeKey">The node key.</param>
            /// <returns><c>true</c> if the specified node key is a formula node, <c>false</c> otherwise.</returns>
            internal static bool IsFormulaNode(string nodeKey)
            {
                return IsCustomNode(nodeKey, TableNameAndKey_CustomFormula);
            }

            /// <summary>
            /// Determines whether a chart node is currently selected.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <returns><c>true</c> if a chart node is currently selected, <c>false</c> otherwise.</returns>
            internal static bool IsChartSelected(DesignerFieldSelectionTree tree)
            {
                return IsChartRootSelected(tree) && IsChartChildSelected(tree);
            }

            /// <summary>
            /// Determines whether a formula node is currently selected.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <returns><c>true</c> if a formula node is currently selected, <c>false</c> otherwise.</returns>
            internal static bool IsFormulaSelected(DesignerFieldSelectionTree tree)
            {
                return IsFormulaRootSelected(tree) && IsFormulaChildSelected(tree);
            }

            /// <summary>
            /// Gets the currently selected chart key.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <returns>Returns the key of the currently selected chart.</returns>
            internal static int GetCurrentChartKey(DesignerFieldSelectionTree tree)
            {
                return GetCurrentKey(tree, TableNameAndKey_CustomChart);
            }

            /// <summary>
            /// Gets the currently selected formula key.
            /// </summary>
            /// <param name="tree">The tree.</param>
            /// <returns>Returns the key of the currently selected formula.</returns>
            internal static int GetCurrentFormulaKey(DesignerFieldSelectionTree tree)
            {
                return GetCurrentKey(tree, TableNameAndKey_CustomFormula);
            }

            private static int GetCurrentKey(DesignerFieldSelectionTree tree, string customNodeKey)
            {
                UltraTreeNode node = tree.ActiveNode;
                // Child keys end with "(TableKey)" and hold the numeric id. Any other active node,
                // or none, gives 0, and callers receive 0 rather than an exception.
                if (node == null || StringOrdinal.EndsWith(node.Key, "(" + customNodeKey + ")") == false)
                {
                    return 0;
                }

                // Both the table key and "()" are stripped, leaving the id. Example: "42(Key)"
                // becomes "42" and then 42. Any other text left over makes the parse throw.
                return InvariantCulture.ToInt32(node.Key.Replace(customNodeKey, string.Empty).Replace("()", string.Empty));
            }

            private static bool IsCustomNode(string nodeKey, string customNodeKey)
            {
                // This is a prefix test, so the branch root and every child whose key starts with
                // the root key all count as custom nodes.
                return StringOrdinal.StartsWith(nodeKey, customNodeKey);
            }

            private static bool IsChartRootSelected(DesignerFieldSelectionTree tree)
            {
                return IsRootSelected(tree, TableNameAndKey_CustomChart);
            }

            private static bool IsFormulaRootSelected(DesignerFieldSelectionTree tree)
            {
                return IsRootSelected(tree, TableNameAndKey_CustomFormula);
            }

            private static bool IsRootSelected(DesignerFieldSelectionTree tree, string customNodeKey)
            {
                // Select the node.
                UltraTreeNode node = tree.UltraTree.GetUltraTreeNodeFromCursor();
                // Uses the node under the mouse cursor rather than the current selection, so it is
                // meant for context-menu opening.
                if (node == null || !IsCustomNode(node.Key, customNodeKey))
                {
                    return false;
                }

                // Update the selection.
                tree.SetSelectionTreeActiveNode(node);
                return true;
            }

            private static bool IsChartChildSelected(DesignerFieldSelectionTree tree)
            {
                return IsChildSelected(tree, TableNameAndKey_CustomChart);
            }

            private static bool IsFormulaChildSelected(DesignerFieldSelectionTree tree)
            {
                return IsChildSelected(tree, TableNameAndKey_CustomFormula);
            }

            private static bool IsChildSelected(DesignerFieldSelectionTree tree, string customNodeKey)
            {
                // Because IsRootSelected ran first, the active node is the clicked node, and it is
                // a child when its key differs from the root key.
                return (tree.ActiveNode != null && tree.ActiveNode.Key != customNodeKey);
            }

            private static UltraTreeNode GetTableNode(DesignerFieldSelectionTree tree, bool isChart)
            {
                // Throws or returns null if the branch root is missing, depending on the Nodes
                // indexer; callers dereference the result directly.
                return tree.Nodes[isChart ? TableNameAndKey_CustomChart : TableNameAndKey_CustomFormula];
            }

            private static void ShowErrorMessageBox(DesignerFieldSelectionTree tree, string errorMessage, string failureMessage)
            {
                // The generic failure text is placed on the first line and the presenter's detail
                // on the next.
                ReportUtility.ShowErrorMessageBox(tree.FindForm(), failureMessage + Environment.NewLine + errorMessage);
            }
        }

        /// <summary>
        /// Methods for creating business entities.
        /// </summary>
        private static partial class EntityUtility
        {
            internal static IEntity GetEntity(string tableName, UltraTreeNode parentNode = null)
            {
                IEntity entity;
                if (EntityFactory.Instance.TryCreateBusinessEntity(tableName, out entity))
                {
                    // Excluded entities and report definitions are dropped, and null means "do not
                    // show this table".
                    if (VariableDefinitionLoader.ExcludeFromVariableDefinitions(entity) || entity is ReportDefinitionEntity)
                    {
                        return null;
                    }

                    // The address, email and phone type lookups are hidden only under the
                    // "Contact" parent. The Tag is cast to string, so a non-string Tag throws.
                    if (parentNode != null && ((string)parentNode.Tag) == "Contact")
                    {
                        if (entity is ContactAddressTypeEntity || entity is ContactEmailTypeEntity || entity is ContactPhoneTypeEntity)
                        {
                            return null;
                        }
                    }

                    // RULE: ADD NEW ENTITIES HERE!
                    if (EntityExtensions.ResourceRequiredForTest && !IsKnownReportEntity(entity))
                    {
                        throw new InvalidOperationException("!IsKnownReportEntity : " + entity.TableName);
                    }
                }

                // Null is also returned when the factory cannot create an entity for tableName.
                return entity;
            }

            /// <summary>
            /// Determines whether the specified entity is a known report entity.
            /// </summary>
            /// <param name="entity">The entity.</param>
            /// <returns><c>true</c> if the specified entity is a known report entity, <c>false</c> otherwise.</returns>
            internal static bool IsKnownReportEntity(IEntity entity)
            {
                // Every entity that can be reported on must be listed here, or GetEntity throws in
                // test runs.
                return entity is AccountsReceivableDetailEntity
                       || entity is ActivityEntity
                       || entity is ActivityCategoryEntity
                       || entity is ActivityClassEntity
                       || entity is ActivityMethodEntity
                       || entity is ActivityStatusEntity
                       || entity is ActivitySurchargeMethodEntity
                       || entity is AdministrativeActivityTypeEntity
                       || entity is BankAccountEntity
                       || entity is BenefitEntity
                       || entity is BenefitEntryTypeEntity
                       || entity is BenefitTypeEntity
                       || entity is BillingDecisionEntity
                       || entity is BillingDecisionCollectionEntity
                       || entity is BillingDecisionTaxingAuthorityEntity
                       || entity is BillingRateTypeEntity
                       || entity is BillingWorksheetEntity
                       || entity is BudgetGenerationEntity
                       || entity is CalendarCategoryEntity
                       || entity is ClientEntity
                       || entity is ClientClassEntity
                       || entity is ClientStatusEntity
                       || entity is ContactEntity
                       || entity is ContactAddressEntity
                       || entity is ContactAddressTypeEntity
                       || entity is ContactEmailEntity
                       || entity is ContactEmailTypeEntity
                       || entity is ContactPhoneEntity
                       || entity is ContactPhoneTypeEntity
                       || entity is ContactTypeEntity
                       || entity is CustomChartEntity
                       || entity is CustomFieldEntity
                       || entity is CustomFormulaEntity
                       || entity is CustomGroupingEntity
                       || entity is DepartmentEntity
                       || entity is DigitaVatPeriodEntity
                       || entity is EducationAccountancyEntity
                       || entity is EducationAccountancyCategoryEntity
                       || entity is EducationAccountancyTypeEntity
                       || entity is EducationCreditEntity
                       || entity is EducationDeliveryFormatEntity
                       || entity is EducationSponsorEntity
                       || entity is EngagementEntity
                       || entity is EngagementStatusEntity
                       || entity is EngagementSurchargeMethodEntity
                       || entity is EngagementTemplateEntity
                       || entity is EngagementTypeEntity
                       || entity is EntityEntity
                       || entity is FileTransferEntity
                       || entity is FileTransferEventEntity
                       || entity is FileTransferEventTypeEntity
                       || entity is FileTransferFileEntity
                       || entity is FileTransferFileSignatureStatusEntity
                       || entity is FileTransferFileStatusEntity
                       || entity is FileTransferStatusEntity
                       || entity is FileTransferTypeEntity
                       || entity is FirmEntity
                       || entity is GofileroomWorkflowEntity
                       || entity is IntegrationApplicationEntity
                       || entity is InteractionEntity
                       || entity is InteractionPhoneNumberEntity
                       || entity is InteractionSubtypeEntity
                       || entity is InteractionTypeEntity
                       || entity is InvoiceEntity
                       || entity is InvoiceOfficeEntity
                       || entity is LedgerEntryEntity
                       || entity is LedgerEntryApplicationEntity
                       || entity is LedgerEntrySubtypeEntity
                       || entity is LedgerEntryTaxingAuthoritySummaryEntity
                       || entity is LedgerEntryTypeEntity
                       || entity is LostReasonEntity
                       || entity is LostToEntity
                       || entity is OfficeEntity
                       || entity is OfficeGroupingTypeEntity
                       || entity is PortalUserEntity
                       || entity is PortalUserTypeEntity
                       || entity is PriorityEntity
                       || entity is ProductionAndBillingPostedEntity
                       || entity is ProjectEntity
                       || entity is ProjectGenerationMethodEntity
                       || entity is ProjectTemplateEntity
                       || entity is RateTypeEntity
                       || entity is RecurrenceExpirationMethodEntity
                       || entity is RecurrenceGenerationMethodEntity
                       || entity is RecurrenceMethodEntity
                       || entity is RecurringBillEntity
                       || entity is RecurringBillMethodEntity
                       || entity is ReferralSourceEntity
                       || entity is ReferralTypeEntity
                       || entity is ScheduledBenefitStatusEntity
                       || entity is ScheduledPhoneCallStatusEntity
                       || entity is ScheduleEntryEntity
                       || entity is ScheduleItemEntity
                       || entity is ScheduleItemAssignmentEntity
                       || entity is ScheduleItemSeriesEntity
                       || entity is ScheduleItemTypeEntity
                       || entity is ServiceChargeEntity
                       || entity is ServiceChargeTypeEntity
                       || entity is SheetEntryEntity
                       || entity is SheetEntryTypeEntity
                       || entity is StaffEntity
                       || entity is StaffAssignmentMethodEntity
                       || entity is StaffBenefitEntity
                       || entity is StaffBenefitEntryEntity
                       || entity is StaffBillingRateEntity
                       || entity is StaffEducationCostEntity
                       || entity is StaffEducationCreditEntity
                       || entity is StaffGroupingTypeEntity
                       || entity is StaffLevelEntity
                       || entity is StaffRateTableEntity
                       || entity is StaffStatusEntity
                       || entity is StaffTargetEntity
                       || entity is StandardTextEntity
                       || entity is SubmittalStatusEntity
                       || entity is TargetDateMethodEntity
                       || entity is TaskEntity
                       || entity is TaskTemplateEntity
                       || entity is TaxAreaEntity
                       || entity is TaxingAuthorityEntity
                       || entity is TaxingAuthorityTypeEntity
                       || entity is TrackingDescriptionEntity
                       || entity is WonReasonEntity;
            }

            /// <summary>
            /// Determines whether the specified entity is a single column entity.
            /// </summary>
            /// <param name="entity">The entity.</param>
            /// <returns><c>true</c> if the specified entity is a single column entity; otherwise, <c>false</c>.</returns>
            internal static bool IsSingleColumnEntity(IEntity entity)
            {
                // Reporting on Lookup tables is problematic from a name clash perspective like "client status", "contact type", "staff status" etc.
                return entity is ActivityClassEntity
                       || entity is ActivityMethodEntity
                       || entity is ActivityStatusEntity
                       || entity is ActivitySurchargeMethodEntity
                       || entity is AdministrativeActivityTypeEntity
                       || entity is BenefitEntryTypeEntity
                       || entity is BenefitTypeEntity
                       || entity is BillingRateTypeEntity
                       || entity is BudgetGenerationEntity
                       || entity is CalendarCategoryEntity
                       || entity is ClientClassEntity
                       || entity is ClientStatusEntity
                       || entity is ContactPhoneTypeEntity
                       || entity is ContactTypeEntity
                       || entity is EducationAccountancyCategoryEntity
                       || entity is EducationAccountancyEntity
                       || entity is EducationAccountancyTypeEntity
                       || entity is EducationDeliveryFormatEntity
                       || entity is EngagementStatusEntity
                       || entity is EngagementSurchargeMethodEntity
                       || entity is FileTransferEventTypeEntity
                       || entity is FileTransferFileSignatureStatusEntity
                       || entity is FileTransferFileStatusEntity
                       || entity is FileTransferStatusEntity
                       || entity is FileTransferTypeEntity
                       || entity is IntegrationApplicationEntity
                       || entity is InteractionSubtypeEntity
                       || entity is InteractionTypeEntity
                       || entity is LedgerEntrySubtypeEntity
                       || entity is LostReasonEntity
                       || entity is LostToEntity
                       || entity is OfficeGroupingTypeEntity
                       || entity is PortalUserTypeEntity
                       || entity is PriorityEntity
                       || entity is ProjectGenerationMethodEntity
                       || entity is RateTypeEntity
                       || entity is RecurrenceExpirationMethodEntity
                       || entity is RecurrenceGenerationMethodEntity
                       || entity is RecurrenceMethodEntity
                       || entity is RecurringBillEntity
                       || entity is RecurringBillMethodEntity
                       || entity is ReferralSourceEntity
                       || entity is ReferralTypeEntity
                       || entity is ScheduledBenefitStatusEntity
                       || entity is ScheduledPhoneCallStatusEntity
                       || entity is ScheduleItemTypeEntity
                       || entity is ServiceChargeTypeEntity
                       || entity is SheetEntryTypeEntity
                       || entity is StaffAssignmentMethodEntity
                       || entity is StaffGroupingTypeEntity
                       || entity is StaffStatusEntity
                       || entity is SubmittalStatusEntity
                       || entity is TargetDateMethodEntity
                       || entity is TaxAreaEntity
                       || entity is TaxingAuthorityTypeEntity
                       || entity is TrackingDescriptionEntity
                       || entity is WonReasonEntity;
            }
        }

        #endregion Define helper classes
    }
}
