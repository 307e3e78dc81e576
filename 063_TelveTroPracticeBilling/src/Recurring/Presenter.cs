/*
 * Holds the data and message text used by recurring billing. ChildRowModel stores one child line's
 * values under a parent RowModel. FeedbackHelper turns rows that cannot be generated, and invoice
 * generation results, into text for the user. For results, the public method picks the failed
 * results, then one line per recurring bill info, then the shared CreateErrorLine overloads.
 * GenerateInvoicesArgument bundles the inputs for invoice generation, and no state is shared
 * between the types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using TelveTro.Common;
using TelveTro.Practice.Billing.Models;
using TelveTro.PracticeSchema.Enumerations;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Practice.Billing.Recurring
{
    /// <summary>
    /// One child line's values, tied to the RowModel passed in at construction; the string setters
    /// trace a null value but still store it.
    /// </summary>
    public class ChildRowModel
    {
        #region Fields: Private (Readonly)

        /// <summary>
        /// Set only in the constructor and may be null; the Parent getter checks it only in debug
        /// builds.
        /// </summary>
        private readonly RowModel _parent;

        #endregion

        #region Fields: Private

        /// <summary>
        /// String fields start empty, so their getters return empty rather than null until a setter
        /// stores null.
        /// </summary>
        private String _id = String.Empty;
        private String _staff = String.Empty;
        private String _activity = String.Empty;
        /// <summary>
        /// Until set, _date holds DateTime.MinValue and the Decimal fields hold zero.
        /// </summary>
        private DateTime _date;
        private Decimal _hoursUnits;
        private String _rate = String.Empty;
        private String _unitPrice = String.Empty;
        private Decimal _wipAmount;
        private Decimal _billedAmount;
        private Decimal _adjustedAmount;

        #endregion

        #region Properties: Public

        public ChildRowModel(RowModel parent)
        {
            _parent = parent;
        }

        public RowModel Parent
        {
            get
            {
                // Debug.Assert and Debug.WriteLineIf run only in builds with DEBUG defined, so in
                // other builds a null parent is returned without any notice.
                Debug.Assert(_parent != null);
                Debug.WriteLineIf(_parent == null, "Parent is null.");
                return _parent;
            }
        }

        public String ID
        {
            get { return _id; }
            set
            {
                // The null is only logged; the assignment still happens, so ID can become null
                // despite its empty default.
                Debug.WriteLineIf(value == null, "ID is null.");
                _id = value;
            }
        }

        public String Staff
        {
            get { return _staff; }
            set
            {
                Debug.WriteLineIf(value == null, "Staff is null.");
                _staff = value;
            }
        }

        public String Activity
        {
            get { return _activity; }
            set
            {
                Debug.WriteLineIf(value == null, "Activity is null.");
                _activity = value;
            }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
            }
        }

        public Decimal HoursUnits
        {
            get { return _hoursUnits; }
            set
            {
                _hoursUnits = value;
            }
        }

        public String Rate
        {
            get { return _rate; }
            set
            {
                Debug.WriteLineIf(value == null, "Rate is null.");
                _rate = value;
            }
        }

        public String UnitPrice
        {
            get { return _unitPrice; }
            set
            {
                Debug.WriteLineIf(value == null, "Unit Price is null.");
                _unitPrice = value;
            }
        }

        public Decimal WIPAmount
        {
            get { return _wipAmount; }
            set
            {
                _wipAmount = value;
            }
        }

        public Decimal BilledAmount
        {
            get { return _billedAmount; }
            set
            {
                _billedAmount = value;
            }
        }

        public Decimal AdjustedAmount
        {
            get { return _adjustedAmount; }
            set
            {
                _adjustedAmount = value;
            }
        }

        #endregion
    }

    internal static class FeedbackHelper
    {
        /// <summary>
        /// The text is the prompt, a blank line, then one line per row; for example, two rows give
        /// the prompt, a blank line and two lines shaped "ID Sort - Engagement ".
        /// </summary>
        public static String CreateCannotGenerateRowsMessage(List<RowModel> rows)
        {
            if (rows == null)
            {
                throw new ArgumentNullException("rows");
            }
            if (rows.Count == 0)
            {
                // An empty list gives an empty string, so callers can treat empty text as nothing
                // to show.
                return String.Empty;
            } 
            var cannotGenerateRowsMessage = new StringBuilder();
            cannotGenerateRowsMessage.AppendLine(
                BillingStrings.RecurringBilling_CreateCannotGenerateRowsPrompt);
            cannotGenerateRowsMessage.AppendLine();
            foreach (var row in rows)
            {
                cannotGenerateRowsMessage.AppendLine(CreateErrorLine(
                    row.ID,
                    row.Sort,
                    row.Engagement));
            }
            return cannotGenerateRowsMessage.ToString();
        }

        /// <summary>
        /// There are three outcomes: failure text when any result failed, the completion prompt
        /// when all succeeded and allowSuccessMessage is true, and an empty string when all
        /// succeeded and it is false.
        /// </summary>
        public static String CreateGenerateInvoicesCompleteMessage(List<RecurringBillGenerator.Result> results, Boolean allowSuccessMessage)
        {
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }
            if (results.Count == 0)
            {
                return String.Empty;
            }
            var hasErrors = results.Exists(r => !r.Success);
            var generateInvoicesCompleteMessage = new StringBuilder();
            if (hasErrors)
            {
                generateInvoicesCompleteMessage.AppendLine();
                generateInvoicesCompleteMessage.AppendLine(BillingStrings.Recurring_Billing_CreateGenerateInvoicesErrorPrompt);
                generateInvoicesCompleteMessage.AppendLine();
                // Only failed results are listed, so the successful results in a mixed batch do
                // not appear.
                foreach(var result in results){
                    if (result.Success == false)
                    {
                        // The block returned here already ends in a newline, and AppendLine adds
                        // another, which leaves a blank line between failed results.
                        generateInvoicesCompleteMessage.AppendLine(
                            CreateGenerateInvoicesCompleteLine(result));
                    }
                }
            }
            else if (allowSuccessMessage)
            {
                return BillingStrings.Recurring_Billing_CreateGenerateInvoicesCompletePrompt;
            }
            return generateInvoicesCompleteMessage.ToString();
        }

        /// <summary>
        /// A null result gives an empty string. Otherwise there is one entry per recurring bill
        /// info across all client billing infos, so a result covering three bills yields three
        /// entries, each repeating result.Message.
        /// </summary>
        private static String CreateGenerateInvoicesCompleteLine(RecurringBillGenerator.Result result)
        {
            if (result == null)
            {
                return String.Empty;
            }
            var generateInvoicesCompleteLine = new StringBuilder();
            foreach (var clientBillingInfo in result.Selection.ClientBillingInfos)
            {
                foreach (var recurringBillInfo in clientBillingInfo.RecurringBillInfos)
                {
                    generateInvoicesCompleteLine.AppendLine(
                        CreateErrorLine(
                            recurringBillInfo.ClientId,
                            recurringBillInfo.GalsaVelscription,
                            recurringBillInfo.EngagementDescription,
                            result.Message));
                }
            }
            return generateInvoicesCompleteLine.ToString();
        }

        /// <summary>
        /// Null parts become empty and the pattern keeps a trailing space; for example, "C1",
        /// "Monthly" and "Audit" give "C1 Monthly - Audit ".
        /// </summary>
        private static String CreateErrorLine(String id, String description, String engagement)
        {
            return StringFormatter.Format(@"{0} {1} - {2} ",
                    id ?? String.Empty,
                    description ?? String.Empty,
                    engagement ?? String.Empty);
        }

        private static String CreateErrorLine(String id, String description, String engagement, String message)
        {
            var line = CreateErrorLine(id, description, engagement);
            // The message goes on its own line only when it is non-empty, so a failure without a
            // message shows just the identifying line.
            if (String.IsNullOrEmpty(message) == false)
            {
                line += Environment.NewLine + message;
            }
            return line;
        }
    }

    /// <summary>
    /// Carries the invoice date, an optional format override and the selections; the constructor
    /// stores the list reference as given, so its contents can still change after construction.
    /// </summary>
    public class GenerateInvoicesArgument
    {
        private readonly DateTime _invoiceDate;
        private readonly Int32? _formatOverrideValue;
        private readonly List<InvoiceInfo> _selections;

        public GenerateInvoicesArgument(
            DateTime invoiceDate,
            Int32? formatOverrideValue,
            List<InvoiceInfo> selections)
        {
            _invoiceDate = invoiceDate;
            _formatOverrideValue = formatOverrideValue;
            _selections = selections;
        }

        public DateTime InvoiceDate
        {
            get { return _invoiceDate; }
        }

        public Int32? FormatOverrideValue
        {
            get { return _formatOverrideValue; }
        }

        public List<InvoiceInfo> Selections
        {
            get { return _selections; }
        }
    }
}
