/*
 * Holds helpers for compose-document fields: numeric parsing, invariant type-converter round
 * trips, accessibility tests, default initialization and propagation of numeric edits. For edits
 * on a non-detail node, ShouldDistributeAmountChange decides eligibility.
 * FindInaccessibleDetailFieldLists then gathers, through DocumentGroupTree.GetChildNodesWithGroup,
 * one field list per system-created detail child. DistributeToFieldLists splits the change across
 * those lists. FieldIsAccessible, meaning visible and overlapping its section, decides which
 * fields receive synced or distributed values.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common;
using TelveTro.Practice.Reports;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal static class DocumentUtility
    {
        /// <summary>
        /// Propagates a numeric edit: detail fields copy the new value to inaccessible same-formula
        /// fields, and summed bill or adjustment fields spread the change over hidden detail
        /// fields.
        /// </summary>
        public static void UpdateDependantNumericFields(DocumentField field, decimal change)
        {
            if (field == null) { return; }
            if (field.Section == null || field.Section.GroupNode == null) { return; }
            if (field.DataType != DocumentFieldDataType.Number) { return; }

            // A zero change skips both the sibling sync and distribution.
            if (change == 0) { return; }

            // Detail nodes only sync siblings, because ShouldDistributeAmountChange returns false
            // for them.
            if (field.Section.GroupNode.IsDetail)
            {
                SyncInaccessibleNumericSiblingFields(field);
            }

            if (ShouldDistributeAmountChange(field))
            {
                DistributeAmountChange(field, change);
            }
        }
        /// <summary>
        /// Throws for a null or non-numeric field, but blank or unparsable text returns 0, so 0
        /// can't distinguish an empty field from a real zero.
        /// </summary>
        public static decimal GetFieldDecimalValue(DocumentField field)
        {
            if (field == null) { throw new ArgumentNullException("field"); }
            if (field.DataType != DocumentFieldDataType.Number)
            {
                throw new ArgumentException("The field is not numeric.");
            }

            decimal fieldValue;
            if (!TryGetFieldDecimalValue(field, out fieldValue))
            {
                return 0;
            }

            return fieldValue;
        }
        /// <summary>
        /// Format and overflow failures return false with value left at 0, rather than throwing.
        /// </summary>
        public static bool TryGetFieldDecimalValue(DocumentField field, out decimal value)
        {
            value = 0;
            if (field == null) { return false; }
            if (field.DataType != DocumentFieldDataType.Number)
            {
                return false; // silently fail
            }

            var fieldText = field.PlainText;
            if (string.IsNullOrEmpty(fieldText))
            {
                return false;
            }

            try
            {
                value = ParseNumberString(fieldText);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Parsing uses the current culture, while the converter helpers below use the invariant
        /// culture.
        /// </summary>
        internal static decimal ParseNumberString(string textValue)
        {
            if (string.IsNullOrEmpty(textValue))
            {
                throw new ArgumentException("String.IsNullOrEmpty(textValue)");
            }
            return CurrentCulture.ParseDecimal(DocumentField.AppendCloseParenthesisIfMissing(textValue));
        }

        /// <summary>
        /// A null value becomes an empty string without calling the converter.
        /// </summary>
        public static string ConvertObjectToString(object value, TypeConverter converter)
        {
            if (value == null) { return string.Empty; }
            return converter.ConvertToInvariantString(value);
        }

        /// <summary>
        /// Only NotSupportedException is swallowed, returning null; any other converter exception
        /// propagates.
        /// </summary>
        public static object ConvertStringToObject(string stringValue, TypeConverter converter)
        {
            object value = null;
            try
            {
                value = converter.ConvertFromInvariantString(stringValue);
            }
            catch (NotSupportedException)
            {
            }
            return value;
        }

        /// <summary>
        /// Matches the condition under which PrepareParentForRemovalOfChild clones a sibling; false
        /// with no parent or a deleted parent.
        /// </summary>
        public static bool NodeIsOnlyChild(DocumentGroupNode node)
        {
            if (node == null || node.Parent == null) { return false; }
            return !node.Parent.IsDeleted && node.Parent.Nodes.Count == 1;
        }

        /// <summary>
        /// For each visible section under ancestor, calls Initialize with no arguments, so no
        /// suppression is applied and only text areas and default text are set. It then resets
        /// visible fields: numbers to 0, dates to now (also written to the row), and empty text
        /// marked uninitialized.
        /// </summary>
        public static void InitializeFieldsWithNodeAncestor(DocumentGroupNode ancestor)
        {
            if (ancestor == null) { return; }

            // Read once so every date field gets the same timestamp.
            var currentDate = DateTime.Now;
            foreach (var thisSection in ancestor.ContainedSections)
            {
                if (!thisSection.Visible) { continue; }
                thisSection.Initialize();
                foreach (var field in thisSection.Fields)
                {
                    if (!field.Visible) { continue; }
                    switch (field.DataType)
                    {
                        case DocumentFieldDataType.Number:
                            // Only the displayed text is reset; unlike the date case, the row
                            // value isn't written.
                            field.Text = InvariantCulture.ToString(0d); // Default non-summary values to 0.
                            break;
                        case DocumentFieldDataType.Date:
                            field.Text = InvariantCulture.ToString(currentDate); // Default non text value to current date.
                            field.SetRowValue(field.PlainText);
                            break;
                        case DocumentFieldDataType.Text:
                            if (string.IsNullOrEmpty(field.Text))
                            {
                                field.TextIsInitialized = false;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A field counts as accessible only if it is visible, has a section, both bounds are
        /// non-empty, and the section's bounds overlap the field's document bounds. A field with
        /// zero-size bounds is never accessible.
        /// </summary>
        public static bool FieldIsAccessible(DocumentField field)
        {
            if (!field.Visible) { return false; }
            if (field.Section == null) { return false; }
            if (!field.Bounds.IsEmpty && !field.Section.Bounds.IsEmpty)
            {
                return field.Section.Bounds.IntersectsWith(field.BoundsInDocument);
            }
            return false;
        }
        public static bool FieldIsTextArea(DocumentField field)
        {
            if (field == null) { throw new ArgumentNullException("field"); }

            return field.Section != null && field.Equals(field.Section.TextAreaField);
        }

        /// <summary>
        /// Only summed summary fields on non-detail nodes whose formula is the bill amount or the
        /// adjustment qualify.
        /// </summary>
        private static bool ShouldDistributeAmountChange(DocumentField field)
        {
            if (field.Section.GroupNode.IsDetail) { return false; }
            if (field.DataType != DocumentFieldDataType.Number) { return false; }
            if (!field.IsSummary) { return false; }
            if (!StringOrdinal.EqualsIgnoreCase(field.SummaryFunction, "Sum")) { return false; }
            return
                StringOrdinal.EqualsIgnoreCase(field.Formula, "[Billing Decision Bill Amount(Billing Decision)]") ||
                StringOrdinal.EqualsIgnoreCase(field.Formula, "[Billing Decision Adjustment(Billing Decision)]");
        }

        /// <summary>
        /// Every list counts in the divisor, even empty ones, but empty lists receive nothing, and
        /// the shortfall goes to the last non-empty list. Amount 9 over lists of sizes 2, 0 and 1
        /// gives 3 per list. The first list's fields get 3 and the sum reaches 6, so the last
        /// list's field gets 3 and then a second UpdateText of 9 - 6 = 3.
        /// </summary>
        private static void DistributeToFieldLists(System.Collections.Generic.ICollection<System.Collections.Generic.List<DocumentField>> list, decimal amount)
        {
            if (list == null) { return; }
            if (list.Count == 0) { return; }

            if (amount == 0) { return; }
            decimal amountSum = 0;

            var amountPerField = amount / list.Count;

            System.Collections.Generic.List<DocumentField> lastList = null;
            foreach (var fieldList in list)
            {
                if (fieldList.Count == 0) { continue; }
                fieldList.ForEach(documentField => documentField.UpdateText(amountPerField));
                amountSum += amountPerField;
                lastList = fieldList;
            }

            if (amount != amountSum && lastList != null)
            {
                amountPerField = amount - amountSum;
                lastList.ForEach(documentField => documentField.UpdateText(amountPerField));
            }
        }
        /// <summary>
        /// Returns one list per qualifying detail child, holding its numeric fields with the given
        /// formula that are inaccessible and not suppressed with a persistent zero.
        /// </summary>
        private static System.Collections.Generic.List<System.Collections.Generic.List<DocumentField>> FindInaccessibleDetailFieldLists(DocumentGroupNode parent, string formula)
        {
            var list = new System.Collections.Generic.List<System.Collections.Generic.List<DocumentField>>();
            

            if (parent == null) { return list; }
            if (formula == null) { return list; }
            if (parent.IsDetail) { return list; }

            var childNodes = DocumentGroupTree.GetChildNodesWithGroup(parent, parent.Document.Groups.Detail);
            foreach (var childNode in childNodes)
            {
                // User-created details add no list at all, so they don't count in the divisor.
                if (DetailIsUserCreated(childNode)) { continue; }
                var inaccessibleFields = new System.Collections.Generic.List<DocumentField>();
                var detailSection = childNode.Detail;
                // Text-area details are skipped entirely.
                if (detailSection.IsTextArea) { continue; }
                foreach (var field in detailSection.Fields)
                {
                    if (field.IsSuppressedWithPersistentZero) { continue; }
                    if (!StringOrdinal.EqualsIgnoreCase(field.Formula, formula)) { continue; }
                    if (FieldIsAccessible(field)) { continue; }
                    inaccessibleFields.Add(field);
                }
                // Added even when empty, so it still counts toward the split.
                list.Add(inaccessibleFields);
            }

            return list;
        }

        /// <summary>
        /// A null billing decision guid marks a detail as user-created. A row without that column
        /// makes DataRow.IsNull throw ArgumentException, which is treated as not user-created.
        /// </summary>
        private static bool DetailIsUserCreated(DocumentGroupNode node)
        {
            if (node == null) { return false; }
            if (!node.IsDetail) { return false; }
            if (node.Row == null) { return false; }
            try
            {
                return node.Row.IsNull("guid_billing_decision_guid");
            }
            catch (ArgumentException) // The column doesn't exist
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the edited field's parsed value (0 if unparsable), formatted in the current
        /// culture, into every other numeric field of the same node that shares its non-empty
        /// formula case-insensitively and is inaccessible.
        /// </summary>
        private static void SyncInaccessibleNumericSiblingFields(DocumentField field)
        {
            if (field.DataType != DocumentFieldDataType.Number) { return; }

            var value = GetFieldDecimalValue(field);

            var siblingFields = field.Section.GroupNode.Fields.Where(
                f =>
                    (!ReferenceEquals(f, field) &&
                     f.DataType == DocumentFieldDataType.Number &&
                     !string.IsNullOrEmpty(f.Formula) &&
                     StringOrdinal.EqualsIgnoreCase(field.Formula, f.Formula) &&
                     !FieldIsAccessible(f)));

            foreach (var siblingField in siblingFields)
            {
                siblingField.Text = CurrentCulture.ToString(value);
            }
        }

        /// <summary>
        /// Searches the detail children of the edited field's own node, using that field's formula.
        /// </summary>
        private static void DistributeAmountChange(DocumentField field, decimal amount)
        {
            var inaccessibleFieldLists = FindInaccessibleDetailFieldLists(field.Section.GroupNode, field.Formula);
            DistributeToFieldLists(inaccessibleFieldLists, amount);
        }
    }
}
