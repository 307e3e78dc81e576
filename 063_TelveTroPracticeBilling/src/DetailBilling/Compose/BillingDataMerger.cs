/*
 * Applies a batch of billing-decision edits to an invoice document that has already been built,
 * without regenerating the whole document. Merge sorts the edits into additions, deletions and
 * numeric value changes. It then runs in a fixed order: it removes deleted detail nodes, loads
 * newly added detail rows from a freshly generated report, shifts the bill amount and adjustment
 * columns by each change's delta, recomputes the standard amount and units closed columns, and
 * recomputes group summaries above every touched detail node. The steps share one set of
 * invalidated billing decision guids; the first four steps fill it and the summary step reads it.
 * Detail nodes are matched to billing decisions by parsing the text of their
 * "guid_billing_decision_guid" column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Models;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    /// <summary>
    /// Holds the per-merge state; instances are created only inside Merge, so each call works with
    /// its own invalidated-guid set.
    /// </summary>
    internal class BillingDataMerger
    {
        /// <summary>
        /// Every edit is keyed by the billing decision guid; the classifier tells the kinds apart
        /// by their runtime type.
        /// </summary>
        internal interface IBillingChange
        {
            Guid BillingDecisionGuid { get; }
        }

        /// <summary>
        /// Marks a billing decision as removed; classification turns it into a deletion and
        /// discards any value changes already collected for the same guid.
        /// </summary>
        internal class BillingDecisionDeleteChange : IBillingChange
        {
            private readonly Guid _billingDecisionGuid;
            public BillingDecisionDeleteChange(Guid billingDecisionGuid)
            {
                _billingDecisionGuid = billingDecisionGuid;
            }
            public Guid BillingDecisionGuid
            {
                get { return _billingDecisionGuid; }
            }
        }

        /// <summary>
        /// Records one numeric field's old and new value for a billing decision. Name decides the
        /// handling: "bill_amount" can signal an addition or deletion, and "bill_amount" and
        /// "adjustment" are the names whose columns get edited. The setters exist because
        /// classification replaces null sides with zero.
        /// </summary>
        internal class BillDecisionValueChange : IBillingChange
        {
            private readonly Guid _billingDecisionGuid;
            private readonly string _name;
            private decimal? _previousValue;
            private decimal? _newValue;

            public BillDecisionValueChange(Guid billingDecisionGuid, string name, decimal? previousValue, decimal? newValue)
            {
                _billingDecisionGuid = billingDecisionGuid;
                _name = name;
                _previousValue = previousValue;
                _newValue = newValue;
            }

            public Guid BillingDecisionGuid
            {
                get { return _billingDecisionGuid; }
            }

            public string Name
            {
                get { return _name; }
            }

            public decimal? PreviousValue
            {
                get { return _previousValue; }
                set { _previousValue = value; }
            }

            public decimal? NewValue
            {
                get { return _newValue; }
                set { _newValue = value; }
            }

            /// <summary>
            /// Delta of the edit, new minus previous, or null when either side is missing; for
            /// example, previous 100 and new 120 give 20.
            /// </summary>
            public decimal? Change
            {
                get
                {
                    if (NewValue.HasValue && PreviousValue.HasValue)
                    {
                        return ((decimal)(NewValue - PreviousValue));
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        private readonly IDocument _document;
        private readonly InvoiceModel _invoice;
        private readonly List<IBillingChange> _billingChanges;
        /// <summary>
        /// Used as a set, since every value stored is null. It holds the guids whose detail nodes
        /// need their ancestor summaries recomputed; deletions add sibling guids, while value
        /// changes and additions add their own guids.
        /// </summary>
        private readonly Dictionary<Guid, object> _invalidatedDetailGuids = new Dictionary<Guid, object>();
        /// <summary>
        /// Parses the guid text read from detail rows in ConvertTextToGuid.
        /// </summary>
        private readonly GuidConverter _guidConverter = new GuidConverter();

        private BillingDataMerger([NotNull] InvoiceModel invoice, [NotNull] IDocument document, [NotNull] List<IBillingChange> billingChanges)
        {
            _invoice = invoice;
            _document = document;
            _billingChanges = billingChanges;
        }

        /// <summary>
        /// The order of steps matters. Additions copy the current document data, so they run after
        /// deletions have been committed. Dependent fields overwrite columns after the deltas are
        /// applied. The summary step comes last because it reads the guids recorded by all earlier
        /// steps.
        /// </summary>
        internal static void Merge([NotNull] InvoiceModel invoice, [NotNull] IDocument document, [NotNull] List<IBillingChange> billingChanges)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (billingChanges == null)
            {
                throw new ArgumentNullException("billingChanges");
            }
            BillingDataMerger merger = new BillingDataMerger(invoice, document, billingChanges);
            Dictionary<Guid, object> additions;
            Dictionary<Guid, object> deletions;
            List<BillDecisionValueChange> valueChanges;
            merger.ClassifyBillingChanges(out additions, out deletions, out valueChanges);
            merger.MergeDeletions(deletions);
            merger.MergeAdditions(additions);
            merger.MergeChanges(valueChanges);
            merger.CalculateDependantFields(valueChanges);
            merger.ComputeInvalidatedSummaries();
        }

        /// <summary>
        /// Walks the edits in list order, so later edits can cancel earlier ones. Bill amount going
        /// from null to a value is an addition. Going from a value to null is a deletion, unless
        /// the same batch added that guid, in which case the addition is simply dropped. For every
        /// other edit, null sides become zero and edits with zero net delta are dropped; for
        /// example, an adjustment going from null to 5 becomes 0 to 5 and is kept with change 5.
        /// </summary>
        private void ClassifyBillingChanges(out Dictionary<Guid, object> additions, out Dictionary<Guid, object> deletions, out List<BillDecisionValueChange> valueChanges)
        {
            additions = new Dictionary<Guid, object>();
            deletions = new Dictionary<Guid, object>();
            valueChanges = new List<BillDecisionValueChange>();

            foreach (IBillingChange billingChange in _billingChanges)
            {
                if (billingChange is BillingDecisionDeleteChange)
                {
                    Guid guid = billingChange.BillingDecisionGuid;
                    // Only value changes collected before the delete are removed; a value change
                    // listed after the delete is still classified normally.
                    valueChanges.RemoveAll(billingAmountChange => billingAmountChange.BillingDecisionGuid.Equals(guid));
                    deletions[billingChange.BillingDecisionGuid] = null;
                }
                else if (billingChange is BillDecisionValueChange)
                {
                    BillDecisionValueChange valueChange = (BillDecisionValueChange)billingChange;

                    // Lifted comparison: two nulls count as equal here, so an edit from null to
                    // null is ignored entirely.
                    if (valueChange.PreviousValue != valueChange.NewValue)
                    {
                        if (valueChange.Name == "bill_amount")
                        {
                            if (!valueChange.PreviousValue.HasValue)
                            {
                                // Bill Amount is inserted, so billing decision represents an addition.
                                additions[valueChange.BillingDecisionGuid] = null;
                                // Continue so the inserted bill amount is not also recorded as a
                                // value change.
                                continue;
                            }

                            if (!valueChange.NewValue.HasValue)
                            {
                                // Bill Amount is deleted, so billing decision resprents a deletion, or really, a nullify.
                                if (additions.ContainsKey(valueChange.BillingDecisionGuid))
                                {
                                    // An insert and a removal in the same batch cancel out, so
                                    // neither an addition nor a deletion is recorded.
                                    additions.Remove(valueChange.BillingDecisionGuid);
                                    continue;
                                }

                                deletions[valueChange.BillingDecisionGuid] = null;
                                continue;
                            }
                        }

                        // Reached by bill amount edits with both sides set and by every edit of
                        // another name; for those, a missing side means zero.
                        if (!valueChange.PreviousValue.HasValue)
                        {
                            valueChange.PreviousValue = decimal.Zero;
                        }
                        if (!valueChange.NewValue.HasValue)
                        {
                            valueChange.NewValue = decimal.Zero;
                        }
                        // Both sides are set by now, so Change has a value; an edit such as
                        // adjustment null to 0 becomes 0 to 0 and is dropped here.
                        if (!((decimal)valueChange.Change).Equals(decimal.Zero))
                        {
                            valueChanges.Add(valueChange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each deleted guid, finds the first live detail node with that guid, deletes its
        /// branch, and records its siblings' guids, then commits the data changes.
        /// </summary>
        private void MergeDeletions(Dictionary<Guid, object> deletions)
        {
            // First, check if there is any work to be done.
            if (deletions.Count == 0)
            {
                return;
            }

            List<DocumentGroupNode> detailGroupNodes = _document.GroupTree.GetNodesWithGroup(_document.Groups.Detail);
            if (detailGroupNodes.Count == 0)
            {
                return;
            }

            foreach (Guid deletedGuid in deletions.Keys)
            {
                foreach (DocumentGroupNode detailNode in detailGroupNodes)
                {
                    // Nodes already deleted, or without a row, cannot be matched and are skipped.
                    if (detailNode.IsDeleted || detailNode.Row == null)
                    {
                        continue;
                    }

                    Guid? actualNodeGuid = ConvertTextToGuid(detailNode.Row);
                    if (actualNodeGuid.HasValue && actualNodeGuid.Equals(deletedGuid))
                    {
                        DocumentGroupTree.DeleteNodeBranch(detailNode);
                        // The deleted node's own guid no longer locates a node, so its siblings'
                        // guids are recorded instead; GetInvalidatedNodes later walks up from them
                        // to reach the parents that lost a child.
                        foreach (DocumentGroupNode siblingDetailNode in DocumentGroupTree.GetNodeSiblings(detailNode))
                        {
                            Guid? siblingNodeGuid = ConvertTextToGuid(siblingDetailNode.Row);
                            if (siblingNodeGuid.HasValue)
                            {
                                _invalidatedDetailGuids[siblingNodeGuid.Value] = null;
                            }
                        }
                        // Only the first matching node for each guid is deleted.
                        break;
                    }
                }
            }
            // Commits the deletions in the document data before additions copy that data.
            _document.Data.AcceptChanges();
        }

        /// <summary>
        /// Adds each change's delta to every Detail_Table column whose formula is the bill amount
        /// or adjustment formula, on the detail nodes whose guid matches. The current value is read
        /// from the displayed field when one exists, and otherwise from the raw row text.
        /// </summary>
        private void MergeChanges(ICollection<BillDecisionValueChange> valueChanges)
        {
            // First, check if there is any work to do.
            if (valueChanges.Count == 0)
            {
                return;
            }

            // Maps change names to their columns; a change with any other name finds no entry, so
            // it only marks its guid invalidated.
            Dictionary<string, List<string>> fieldColumnNames = new Dictionary<string, List<string>>();
            fieldColumnNames["bill_amount"] = GetColumnNamesForFormula("[Billing Decision Bill Amount(Billing Decision)]");
            fieldColumnNames["adjustment"] = GetColumnNamesForFormula("[Billing Decision Adjustment(Billing Decision)]");

            // Second, confirm that there are relevant changes to be made to the Detail table.
            if (fieldColumnNames["bill_amount"].Count + fieldColumnNames["adjustment"].Count == 0)
            {
                return;
            }

            foreach (DocumentGroupNode detailGroupNode in _document.GroupTree.GetNodesWithGroup(_document.Groups.Detail))
            {
                DataRow detailRow = detailGroupNode.Row;
                // Detail rows without a billing decision guid cannot be affected by any change.
                if (detailRow.IsNull("guid_billing_decision_guid"))
                {
                    continue;
                }

                DocumentFieldCollection nodeFields = detailGroupNode.Fields;

                Guid? actualBillingDecisionGuid = ConvertTextToGuid(detailRow);
                if (!actualBillingDecisionGuid.HasValue)
                {
                    continue;
                }

                foreach (BillDecisionValueChange valueChange in valueChanges)
                {
                    if (valueChange.BillingDecisionGuid.Equals(actualBillingDecisionGuid))
                    {
                        decimal? change = valueChange.Change;
                        if (change.HasValue)
                        {
                            // The guid is marked for summary recomputation even if none of its
                            // columns end up being edited.
                            _invalidatedDetailGuids[(Guid)actualBillingDecisionGuid] = null;

                            List<string> columnNames;
                            if (fieldColumnNames.TryGetValue(valueChange.Name, out columnNames))
                            {
                                foreach (string columnName in columnNames)
                                {
                                    try
                                    {
                                        decimal currentValue;
                                        if (nodeFields.Contains(columnName))
                                        {
                                            currentValue = DocumentUtility.GetFieldDecimalValue(nodeFields[columnName]);
                                        }
                                        else
                                        {
                                            String fieldValue = InvariantCulture.ToString(detailRow[columnName]);
                                            currentValue = DocumentUtility.ParseNumberString(fieldValue);
                                        }

                                        // DD-5226: Don't change value if it matches new value.
                                        if (currentValue == valueChange.NewValue)
                                        {
                                            // Skips a column already showing the new value; for
                                            // example, a change from 100 to 120 on a column that
                                            // already reads 120 would otherwise become 140.
                                            continue;
                                        }

                                        // Applies the delta to the value currently shown; for
                                        // example, current 100 with change +20 gives 120.
                                        decimal newValue = currentValue + (decimal)change;
                                        ChangeText(detailRow, nodeFields, columnName, newValue);
                                    }
                                    catch (FormatException exception)
                                    {
                                        // A value that cannot be parsed as a number is logged and
                                        // that column is left as it is; the remaining columns are
                                        // still processed.
                                        Logger.Info(exception);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds refreshed document data that holds the added detail rows and reloads the document
        /// from it. Nothing is loaded when the data cannot be built or the document is not a
        /// concrete Document.
        /// </summary>
        private void MergeAdditions(Dictionary<Guid, object> additions)
        {
            // First, check if there is any work to do.
            if (additions.Count == 0)
            {
                return;
            }

            DocumentData documentData = CreateRefreshedDocumentData(additions);
            if (documentData == null)
            {
                return;
            }

            Document document = _document as Document;
            if (document != null)
            {
                document.LoadFromDocumentData(documentData);
            }
        }

        /// <summary>
        /// Overwrites, rather than shifts, the standard amount and units closed columns for billing
        /// decisions whose bill amount or adjustment changed. It recomputes them from the
        /// Billing_Decision and Sheet_Entry rows of the invoice's dataset, and returns early when
        /// any needed column, table or node is absent.
        /// </summary>
        private void CalculateDependantFields(ICollection<BillDecisionValueChange> valueChanges)
        {
            // First, check if there is any work to do.
            if (valueChanges.Count == 0)
            {
                return;
            }

            // Second, check that there are relevant calculated fields to be updated.
            List<string> unitsClosedColumnNames = GetColumnNamesForFormula("[Billing Decision Units Closed(Billing Decision)]");
            List<string> standardAmountColumnNames = GetColumnNamesForFormula("[Billing Decision Standard Amount(Billing Decision)]");
            if (unitsClosedColumnNames.Count == 0 && standardAmountColumnNames.Count == 0)
            {
                return;
            }

            // Third, extract the billing decision guids affected by Bill Amount and Adjustment changes.
            Dictionary<Guid, object> billingDecisionGuids = new Dictionary<Guid, object>();
            // Only these two names feed the standard amount and units closed formulas used below.
            foreach (BillDecisionValueChange valueChange in valueChanges)
            {
                if (valueChange.Name == "bill_amount" || valueChange.Name == "adjustment")
                {
                    billingDecisionGuids[valueChange.BillingDecisionGuid] = null;
                }
            }

            // Third, confirm that there are relevant changes to be made to the Detail table.
            if (billingDecisionGuids.Count == 0)
            {
                return;
            }

            // Fourth, prepare data.
            DataTable billingDecisionTable = _invoice.DataSourceRow.Table.DataSet.Tables["Billing_Decision"];
            if (billingDecisionTable == null)
            {
                return;
            }
            DataTable sheetEntryTable = _invoice.DataSourceRow.Table.DataSet.Tables["Sheet_Entry"];
            if (sheetEntryTable == null)
            {
                return;
            }
            // Sorted by billing_decision_guid so that Find can look a row up by guid; CurrentRows
            // leaves out deleted rows.
            DataView billingDecisionView = new DataView(_invoice.DataSourceRow.Table.DataSet.Tables["Billing_Decision"], string.Empty, "billing_decision_guid", DataViewRowState.CurrentRows);
            List<DocumentGroupNode> detailGroupNodes = _document.GroupTree.GetNodesWithGroup(_document.Groups.Detail);
            if (detailGroupNodes.Count == 0)
            {
                return;
            }

            // Fifth, modify affected calculated field values.
            foreach (Guid guid in billingDecisionGuids.Keys)
            {
                // A local copy is captured by the lambda so the predicate sees this iteration's
                // guid.
                Guid guidCopy = guid;
                // Only the first detail node with a matching guid is updated.
                DocumentGroupNode detailGroupNode = detailGroupNodes.Find(node =>
                {
                    Guid? nodeGuid = ConvertTextToGuid(node.Row);
                    return nodeGuid.HasValue && guidCopy.Equals(nodeGuid);
                });
                if (detailGroupNode != null)
                {
                    DataRow detailRow = detailGroupNode.Row;
                    // Find returns -1 when the billing decision has no current row, and the node
                    // is then left unchanged.
                    int billingDecisionIndex = billingDecisionView.Find(guid);
                    if (billingDecisionIndex != -1)
                    {
                        DataRow billingDecisionRow = billingDecisionView[billingDecisionIndex].Row;
                        DocumentFieldCollection nodeFields = detailGroupNode.Fields;

                        decimal standardAmount = InvoiceBusinessLogic.CalculateStandardAmount(billingDecisionRow);
                        foreach (string columnName in standardAmountColumnNames)
                        {
                            ChangeText(detailRow, nodeFields, columnName, standardAmount);
                        }

                        // The sheet entry is looked up by the primary key held in sheet_entry_KEY;
                        // when there is no such row, the units closed columns keep their old
                        // values.
                        DataRow sheetEntryRow = sheetEntryTable.Rows.Find(billingDecisionRow["sheet_entry_KEY"]);
                        if (sheetEntryRow != null)
                        {
                            decimal unitsClosed = InvoiceBusinessLogic.CalculateUnitsClosed(billingDecisionRow, sheetEntryRow);
                            foreach (string columnName in unitsClosedColumnNames)
                            {
                                ChangeText(detailRow, nodeFields, columnName, unitsClosed);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates complete report data from a copy of the invoice, then copies the current
        /// document data and merges into that copy only the detail rows of the added guids,
        /// together with their ancestor group rows. Returns null when there is no data source, the
        /// copy fails, constraints are violated, or report generation throws one of the caught
        /// exceptions, which are logged.
        /// </summary>
        private DocumentData CreateRefreshedDocumentData(Dictionary<Guid, object> additions)
        {
            if (_invoice.DataSourceRow == null)
            {
                return null;
            }

            // Dispose model containing merged data.
            using (InvoiceModel invoiceCopy = ReportGeneratorInfo.CopyInvoice(_invoice))
            {
                if (invoiceCopy == null)
                {
                    return null;
                }
                // Clear accumulated data
                InvoiceFormat.RemoveFromInvoice(invoiceCopy.DataSourceRow);

                try
                {
                    // Dispose report data generator.
                    using (ReportGeneratorInfo generator = new ReportGeneratorInfo(invoiceCopy))
                    {
                        ReportDocument reportDocument = new ReportDocument();
                        reportDocument.LoadFromReportEngineData(generator.ReportInformation, generator.ReportUpdateData);

                        // Dispose report data.
                        using (DocumentData reportDocumentData = reportDocument.Data)
                        {
                            // The live document data is not modified here; the merge goes into
                            // this copy, which is loaded only after it succeeds.
                            DocumentData mergedData = (DocumentData)_document.Data.Copy();

                            // Copy report data in order to use GroupByTableKeyName for the entire report.
                            DocumentData.Group group = _document.Data.GroupTable.GetTopLevelGroup();
                            if (group != null)
                            {
                                DataTable groupTable = _document.Data.GetTableForGroup(group);
                                if (groupTable != null && groupTable.Rows.Count > 0)
                                {
                                    // The key of the current document's first top-level row is
                                    // written into every row of each grouped report table, so the
                                    // merged rows attach under the existing top-level group.
                                    object groupKey = groupTable.Rows[0][group.GroupByTableKeyName];
                                    foreach (DocumentData.Group groupInfo in _document.Data.GroupTable)
                                    {
                                        DataTable table = reportDocumentData.Tables[groupInfo.GroupByTableName];
                                        if (table != null)
                                        {
                                            foreach (DataRow row in table.Rows)
                                            {
                                                row[group.GroupByTableKeyName] = groupKey;
                                            }
                                        }
                                    }
                                }
                            }

                            // Dispose mapping view.
                            using (DataView reportBillingDecisionView = new DataView(reportDocumentData.Tables["Detail_Table"], string.Empty, "guid_billing_decision_guid", DataViewRowState.CurrentRows))
                            {
                                // Disable full constraint enforcement.
                                mergedData.EnforceConstraints = false;
                                // An added guid with no detail row in the generated report is
                                // skipped and not marked invalidated.
                                foreach (Guid guid in additions.Keys)
                                {
                                    int index = reportBillingDecisionView.Find(guid);
                                    if (index != -1)
                                    {
                                        DataRow reportDetailRow = reportBillingDecisionView[index].Row;
                                        MergeDocumentRowAndAncestorsRecursive(reportDetailRow, mergedData);
                                        _invalidatedDetailGuids[guid] = null;
                                    }
                                }

                                // Enable full constraint enforcement.
                                try
                                {
                                    // Re-enabling checks every constraint at once; on a violation
                                    // the merge is abandoned and the document stays as it was.
                                    mergedData.EnforceConstraints = true;
                                }
                                catch (ConstraintException exception)
                                {
                                    Logger.Info(exception);
                                    return null;
                                }
                            }

                            // Only the report data, the generator and the invoice copy are
                            // disposed on the way out; the merged copy is returned to the caller.
                            return mergedData;
                        }
                    }
                }
                catch (ReportUpdateDataException exception)
                {
                    // These failures are logged and fall through to the null return after the
                    // using block.
                    Logger.Info(exception);
                }
                catch (ApplicationException exception)
                {
                    Logger.Info(exception);
                }
                catch (ArgumentException exception)
                {
                    Logger.Info(exception);
                }
            }
            return null;
        }

        /// <summary>
        /// Merges the parent first, recursing up the group chain, so each parent row exists before
        /// its child row is merged. With preserveChanges true, rows already present with the same
        /// key keep their current values, and missing columns are added.
        /// </summary>
        private static void MergeDocumentRowAndAncestorsRecursive(DataRow documentRow, DocumentData documentData)
        {
            DataRow parentRow = GetParentDocumentRow(documentRow, documentData);
            if (parentRow != null)
            {
                MergeDocumentRowAndAncestorsRecursive(parentRow, documentData);
            }
            documentData.Merge(new[] { documentRow }, true, MissingSchemaAction.Add);
        }

        /// <summary>
        /// Finds the parent through the relation between the previous group's table and this row's
        /// table; returns null at the top group or when there is no such group, table or parent
        /// row.
        /// </summary>
        private static DataRow GetParentDocumentRow(DataRow childDocumentRow, DocumentData documentData)
        {
            string selectedTableName = childDocumentRow.Table.TableName;
            DocumentData.Group selectedGroup = documentData.GroupTable.FindByGroupByTableName(selectedTableName);
            if (selectedGroup != null)
            {
                DocumentData.Group parentGroup = selectedGroup.GetPreviousGroup();
                if (parentGroup != null)
                {
                    string parentTableName = parentGroup.GroupByTableName;
                    if (!string.IsNullOrEmpty(parentTableName))
                    {
                        DataRow parentRow = childDocumentRow.GetParentRow(DocumentData.GetRelationName(parentTableName, selectedTableName));
                        if (parentRow != null)
                        {
                            return parentRow;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the document's column infos for Detail_Table columns whose formula matches the
        /// given text, ignoring case; the list is empty when the document shows no such column.
        /// </summary>
        private List<string> GetColumnNamesForFormula(string formula)
        {
            List<string> columnNames = new List<string>();
            foreach (DataRow row in _document.Data.ColumnInfos)
            {
                DocumentData.ColumnInfo columnInfo = (DocumentData.ColumnInfo)row;
                if (columnInfo.GroupByTableName == "Detail_Table")
                {
                    if (StringOrdinal.EqualsIgnoreCase(columnInfo.Formula, formula))
                    {
                        columnNames.Add(columnInfo.ColumnName);
                    }
                }
            }
            return columnNames;
        }

        /// <summary>
        /// Recomputes the summaries of every group node above the invalidated detail nodes, then
        /// calls SuppressWithPersistentZero on each field flagged IsSuppressedWithPersistentZero
        /// and commits the data.
        /// </summary>
        private void ComputeInvalidatedSummaries()
        {
            List<Guid> guids = new List<Guid>(_invalidatedDetailGuids.Keys);
            List<DocumentGroupNode> invalidatedNodes = GetInvalidatedNodes(guids);
            SummarizeNodes(invalidatedNodes);

            IEnumerable<DocumentField> fields = _document.Fields.Where(field => field.IsSuppressedWithPersistentZero);
            foreach (DocumentField field in fields)
            {
                field.SuppressWithPersistentZero();
            }

            _document.Data.AcceptChanges();
        }

        /// <summary>
        /// Collects each detail node whose guid is in the set, plus all of its non-root ancestors,
        /// so every group node whose totals could change is included.
        /// </summary>
        private List<DocumentGroupNode> GetInvalidatedNodes(ICollection<Guid> guids)
        {
            List<DocumentGroupNode> nodes = new List<DocumentGroupNode>();
            foreach (DocumentGroupNode detailNode in _document.GroupTree.GetNodesWithGroup(_document.Groups.Detail))
            {
                Guid? guid = ConvertTextToGuid(detailNode.Row);
                if (guid.HasValue && guids.Contains(guid.Value))
                {
                    for (DocumentGroupNode node = detailNode; !node.IsRoot; node = node.Parent)
                    {
                        // Parents shared by several invalidated details are added once, so each is
                        // summarized only once.
                        if (!nodes.Contains(node))
                        {
                            nodes.Add(node);
                        }
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Groups are processed from the one just above Detail outward to the top group; detail
        /// nodes in the list match no processed group and are ignored.
        /// </summary>
        private void SummarizeNodes(List<DocumentGroupNode> nodes)
        {
            // Detail Groups are processed based on the hierarchy, so we cannot start with the Detail Group
            DocumentGroup group = _document.Groups.Detail.GetPreviousGroup();
            while (group != null)
            {
                // Each pass handles only the nodes of this exact group.
                SummarizeNodesByGroup(group, nodes);
                group = group.GetPreviousGroup();
            }
        }

        /// <summary>
        /// Filters the nodes by reference to the given group and uses one summary object for all of
        /// them. For each node it loads the node's data and writes every computed summary into the
        /// field of the same name.
        /// </summary>
        private void SummarizeNodesByGroup(DocumentGroup group, List<DocumentGroupNode> nodes)
        {
            Predicate<DocumentGroupNode> predicate = delegate(DocumentGroupNode node)
            {
                return ReferenceEquals(node.Group, group);
            };

            List<DocumentGroupNode> nodesByGroup = nodes.FindAll(predicate);
            using (DocumentGroupNodeSummary summary = new DocumentGroupNodeSummary(_document, group))
            {
                foreach (DocumentGroupNode node in nodesByGroup)
                {
                    DocumentFieldCollection fields = node.Fields;

                    // Pull historical data from previous invoices.
                    summary.LoadData(node);

                    foreach (string summaryName in summary.SummaryNames)
                    {
                        try
                        {
                            // A summary that computes to null is written as 0.
                            decimal value = summary.Compute(summaryName).GetValueOrDefault();
                            fields[summaryName].ChangeText(CurrentCulture.ToString(value));
                        }
                        catch (KeyNotFoundException exception)
                        {
                            // A summary with no field of the same name on the node is logged and
                            // skipped; the other summaries are still written.
                            HandleException(exception);
                            continue;
                        }
                        catch (ApplicationException exception)
                        {
                            HandleException(exception);
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats the value with the current culture and writes it through the displayed field
        /// when the node has one, and otherwise directly into the row column.
        /// </summary>
        private static void ChangeText(DataRow detailRow, DocumentFieldCollection nodeFields, String columnName, decimal columnValue)
        {
            String fieldValue = CurrentCulture.ToString(columnValue);

            if (nodeFields.Contains(columnName))
            {
                nodeFields[columnName].ChangeText(fieldValue);
            }
            else
            {
                detailRow[columnName] = fieldValue;
            }
        }

        private static void HandleException(Exception exception)
        {
            Logger.Info(exception);
        }

        /// <summary>
        /// Reads the billing decision guid column as invariant text and parses it. Empty text, or a
        /// converter that raises NotSupportedException, gives null, and the callers then treat the
        /// row as unmatched.
        /// </summary>
        private Guid? ConvertTextToGuid(DataRow nodeRow)
        {
            string text = InvariantCulture.ToString(nodeRow["guid_billing_decision_guid"]);

            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            try
            {
                return (Guid?)_guidConverter.ConvertFromInvariantString(text);
            }
            catch (NotSupportedException)
            {
            }

            return null;
        }

        /// <summary>
        /// Holds the formulas used to recompute the dependent columns; the unboxing casts require
        /// every column read to hold a non-null decimal.
        /// </summary>
        private static class InvoiceBusinessLogic
        {
            /// <summary>
            /// Standard amount is bill amount minus adjustment; for example, 150 minus 30 gives
            /// 120.
            /// </summary>
            public static decimal CalculateStandardAmount(DataRow billingDecision)
            {
                decimal billAmount = (decimal)billingDecision["bill_amount"];
                decimal adjustment = (decimal)billingDecision["adjustment"];
                return billAmount - adjustment;
            }

            public static decimal CalculateUnitsClosed(DataRow billingDecision, DataRow sheetEntry)
            {
                // Only time, unpaid time and paid assistant time entries have units closed; every
                // other entry type gives zero.
                if ((SheetEntryType)sheetEntry["sheet_entry_type_KEY"] == SheetEntryType.TimeEntry
                    || (SheetEntryType)sheetEntry["sheet_entry_type_KEY"] == SheetEntryType.UnpaidTimeEntry
                    || (SheetEntryType)sheetEntry["sheet_entry_type_KEY"] == SheetEntryType.PaidTimeAssistantEntry)
                {
                    decimal amount = (decimal)sheetEntry["amount"];
                    decimal units = (decimal)sheetEntry["units"];
                    decimal billAmount = (decimal)billingDecision["bill_amount"];
                    decimal adjustment = (decimal)billingDecision["adjustment"];

                    decimal standardAmount = billAmount - adjustment;
                    decimal unitsClosed = 0;
                    // A zero amount leaves units closed at 0 instead of dividing. For example,
                    // amount 200, units 4, bill amount 150 and adjustment 50 give a standard
                    // amount of 100, so 100 / 200 * 4 = 2.00.
                    if (amount != 0M)
                    {
                        unitsClosed = standardAmount / amount * units;
                    }
                    // Rounds to two places with midpoints away from zero, so 1.005 becomes 1.01.
                    unitsClosed = Math.Round(unitsClosed, 2, MidpointRounding.AwayFromZero);
                    return unitsClosed;
                }
                return decimal.Zero;
            }
        }
    }
}
