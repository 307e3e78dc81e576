/*
 * Checks a composed document's amounts. Validate clears every section's error flag, then returns a
 * summary result and an invoice result. Summary validation goes from the group before Detail back
 * through GetPreviousGroup and recomputes each node's summaries against the numbers shown in its
 * fields. The first mismatch flags that node's sections and ends the search. Invoice validation
 * compares the root-level bill amount sum with the invoice's TotalBilled and, on a mismatch, flags
 * every node of the first group whose layout shows a visible bill amount field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Practice.Billing.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal static class DocumentValidator
    {
        /// <summary>
        /// Returns null when there are no sections. Otherwise it returns exactly two entries,
        /// summary then invoice, and a DifferenceInError of 0 means that check passed.
        /// </summary>
        internal static List<DocumentValidationInfo> Validate([NotNull] IDocument document,
            InvoiceModel invoice)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            if (document.Sections.Count == 0) { return null; }

            // Flags are cleared first so only this run's mismatches remain marked.
            SetDocumentSectionErrors(document, document.Sections, false);

            return new List<DocumentValidationInfo>
            {
                PerformSummaryValidation(document),
                PerformInvoiceValidation(document, invoice)
            };
        }

        /// <summary>
        /// All flag changes happen inside one BeginUpdate/EndUpdate pair.
        /// </summary>
        private static void SetDocumentSectionErrors([NotNull] IDocument document, 
            [NotNull] IEnumerable<DocumentSection> sections, bool hasErrors)
        {
            document.BeginUpdate();
            try
            {
                foreach (var section in sections)
                {
                    section.HasErrors = hasErrors;
                }
            }
            finally
            {
                document.EndUpdate();
            }
        }

        /// <summary>
        /// Lookup failures are logged at Info level and the summary is skipped.
        /// </summary>
        private static void HandleException(Exception exception)
        {
            Logger.Info(exception);
        }

        private static DocumentValidationInfo PerformSummaryValidation([NotNull] IDocument document)
        {
            // The default result of 0 against 0 has a difference of 0, reported when nothing
            // mismatches.
            var result = new DocumentValidationInfo(0);
            var group = document.Groups.Detail.GetPreviousGroup();
            while (group != null)
            {
                // One summary object serves every node of the group; LoadData reloads it per node,
                // and it is disposed before moving to the previous group.
                using (var node = new DocumentGroupNodeSummary(document, group))
                {
                    var nodes = document.GroupTree.GetNodesWithGroup(group);
                    if (nodes != null)
                    {
                        foreach (var thisNode in nodes)
                        {
                            node.LoadData(thisNode, true);
                            foreach (var summaryName in node.SummaryNames)
                            {
                                var generatedValue = node.Compute(summaryName);
                                // Summaries that can't be computed are skipped.
                                if (!generatedValue.HasValue)
                                {
                                    continue;
                                }

                                decimal summaryValue;
                                var fields = thisNode.Fields;
                                try
                                {
                                    // Blank or unparsable displayed values are skipped rather than
                                    // treated as errors.
                                    if (!DocumentUtility.TryGetFieldDecimalValue(fields[summaryName], out summaryValue))
                                    {
                                        continue;
                                    }
                                }
                                catch (KeyNotFoundException eKeyNotFound)
                                {
                                    HandleException(eKeyNotFound);
                                    continue;
                                }
                                catch (ApplicationException eApplicationException)
                                {
                                    HandleException(eApplicationException);
                                    continue;
                                }

                                // Expected is the displayed value and computed is the regenerated
                                // one; a field showing 100 against a computed 95 gives a
                                // difference of 5.
                                var comparisonResult = new DocumentValidationInfo(summaryValue, generatedValue);
                                if (comparisonResult.DifferenceInError != 0)
                                {
                                    var theDoc = thisNode.Document;
                                    if (theDoc != null)
                                    {
                                        SetDocumentSectionErrors(theDoc, thisNode.ContainedSections, true);
                                    }
                                    // The first mismatch ends the whole summary check; later nodes
                                    // and groups aren't examined.
                                    return comparisonResult;
                                }
                            }
                        }
                    }
                }

                group = group.GetPreviousGroup();
            }

            return result;
        }
        private static DocumentValidationInfo PerformInvoiceValidation(
            [NotNull] IDocument document, InvoiceModel invoice)
        {
            var amount = DocumentGroupNodeSummary.Compute(
                document, document.GroupTree.Root, "Sum", "[Billing Decision Bill Amount(Billing Decision)]", true);
            var comparisonResult = new DocumentValidationInfo(invoice, amount);

            if (comparisonResult.DifferenceInError == 0)
            {
                return comparisonResult;
            }
	        // Reached only on a mismatch. Fresh header, detail and footer sections are built from
	        // the layout for each group to see whether the group visibly displays the bill amount.
	        foreach (var group in document.Groups)
	        {
		        var layoutFields = new List<DocumentField>();
		        layoutFields.AddRange(document.Layout.CreateHeader(group).Fields);
		        layoutFields.AddRange(document.Layout.CreateDetail(group).Fields);
		        layoutFields.AddRange(document.Layout.CreateFooter(group).Fields);
		        foreach (var thisField in layoutFields)
		        {
			        if (thisField.Visible && StringOrdinal.EqualsIgnoreCase(thisField.Formula, "[Billing Decision Bill Amount(Billing Decision)]"))
			        {
				        var theDoc = group.Document;
				        if (theDoc != null)
				        {
                            //Show all of the group nodes that have this field so that the VA doesn't make a long search with no obvious place to look.
					        SetDocumentSectionErrors(theDoc, theDoc.GroupTree.GetNodesWithGroup(group).SelectMany(node => node.Sections), true);
				        }
				        // Only the first group with such a field is flagged.
				        return comparisonResult;
			        }
		        }
	        }

            // A mismatch with no group showing a visible bill amount field is returned without
            // flagging any section.
            return comparisonResult;
        }
    }
}
