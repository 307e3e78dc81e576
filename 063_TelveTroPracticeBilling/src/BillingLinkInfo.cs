/*
 * Holds the invoices passed to the billing screen, plus two values that screen uses when it is
 * shown again. Invoices arrive either through the constructor or through InvoiceInfoTable, which
 * converts each DataTable row; both fill the same list. BillingScreen sets Visited and State to
 * choose between resetting and restoring its view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Core.Facade;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Practice.Billing {
    public class BillingLinkInfo {
        private WorkItem _workItem;

        public WorkItem WorkItem {
            get { return _workItem; }
            set { _workItem = value; }
        }

        public BillingLinkInfo() {
        }

        /// <summary>
        /// Null is rejected. The items are appended to the list created when the field is
        /// initialised.
        /// </summary>
        public BillingLinkInfo(IEnumerable<InvoiceInfo> invoiceInfos) {
            // ReSharper disable once JoinNullCheckWithUsage
            if (invoiceInfos == null) {
                throw new ArgumentNullException("invoiceInfos");
            }

            InvoiceInfos.AddRange(invoiceInfos);
        }

        private bool _visited;

        public bool Visited {
            get { return _visited; }
            set { _visited = value; }
        }

        private object _state;

        public object State {
            get { return _state; }
            set { _state = value; }
        }

        private readonly List<InvoiceInfo> _invoiceInfos = new List<InvoiceInfo>();

        public List<InvoiceInfo> InvoiceInfos
        {
            get { return _invoiceInfos; }
        }

        public DataTable InvoiceInfoTable {
            get { return null; }
            // The list is cleared first, so assigning null empties it and each assignment replaces
            // the contents. If a row fails, the rows converted before it stay in the list.
            set {
                InvoiceInfos.Clear();

                if (value == null) {
                    return;
                }

                foreach (DataRow dataRow in value.Rows) {
                    // ReSharper disable once InconsistentNaming
                    InvoiceInfo newInvoiceInfo;

                    try {
                        // Both keys must be boxed ints, so a DBNull or long cell fails here. This
                        // ApplicationException is not an ArgumentException, so the handler below
                        // does not wrap it.
                        if (!(dataRow["InvoiceKey"] is int) || !(dataRow["PrincipalClientKey"] is int)) {
                            throw new ApplicationException("The InvoiceKey and PrincipalClientKey must have a value.");
                        }

                        // Field<string> turns a DBNull cell into null, and a DBNull Editability
                        // cell yields InvoiceEditability.None.
                        newInvoiceInfo = new InvoiceInfo
                                             {
                                                 InvoiceKey = (int)dataRow["InvoiceKey"],
                                                 PrincipalClientKey = (int)dataRow["PrincipalClientKey"],
                                                 PrincipalId = dataRow.Field<string>("PrincipalId"),
                                                 PrincipalSort = dataRow.Field<string>("PrincipalSort"),
                                                 IsNew = false,
                                                 InvoiceEditability = dataRow["Editability"] as InvoiceEditability? ?? InvoiceEditability.None
                                             };
                        InvoiceInfos.Add(newInvoiceInfo);
                    }
                    catch (ArgumentException e) {
                        // A missing column makes the row indexer throw ArgumentException, which is
                        // rewrapped here with the original kept as the inner exception.
                        throw new ApplicationException("The InvoiceInfoTable argument contains invalid columns.", e);
                    }
                }
            }
        }
    }
}
