/*
 * Keeps a composed invoice document in step with the billing data of the current invoice model. A
 * document is either built fresh from report engine data or rebuilt from composed data already
 * stored on the invoice row through InvoiceFormat. Edits to billing decisions are queued in
 * _billingChanges while the screen runs. BillingDataMerger then applies the queue to the document
 * before validation and saving. Saving writes the document properties, accepts changes and stores
 * a copy sorted by display_order back on the invoice row. The _loading flag stops the change
 * handlers from recording anything while LoadComposedInvoice runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Practice.Billing.DetailBilling.Compose;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public class ComposeInvoicePresenter : DetailBillingPresenterBase
    {
        #region Fields

        /// <summary>
        /// Used to open and close the composed invoice, show errors and report hash totals.
        /// </summary>
        private IComposeInvoiceView _view;
        /// <summary>
        /// Null means no document is loaded; IsLoaded is derived from this field alone.
        /// </summary>
        private IDocument _document;
        /// <summary>
        /// True only while LoadComposedInvoice runs, so the change handlers ignore edits raised
        /// during loading.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Queue of billing edits made since the last merge; it is cleared after each merge and
        /// whenever a document is closed, deleted or created anew.
        /// </summary>
        private readonly List<BillingDataMerger.IBillingChange> _billingChanges = new List<BillingDataMerger.IBillingChange>();

        #endregion

        #region Properties

        public IComposeInvoiceView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public IDocument Document
        {
            get { return _document; }
            set { _document = value; }
        }

        public bool IsLoaded
        {
            get { return _document != null; }
        }

        #endregion

        #region Public Methods

        public void LoadComposedInvoice()
        {
            // The finally block resets the flag even if loading throws, so later edits are still
            // recorded.
            _loading = true;
            try
            {
                // This situation indicates the user didn't enter a total bill amount
                // so the invoice shouldn't be composed.
                if (Invoice.TotalBilled == null)
                {
                    DeleteDocument();
                    _view.CloseComposedInvoice();
                    return;
                }

                if (!IsLoaded)
                {
                    if (IsInvoiceComposed())
                    {
                        // CreateDocumentFromInvoice returns null when the stored data cannot be
                        // read; the null check below then skips merging but still opens the view.
                        Document = CreateDocumentFromInvoice();
                    }
                    else
                    {
                        // Queued edits are dropped before a fresh document is generated;
                        // OpenNewDocument opens the view itself, so the method returns here.
                        ClearBillingDataChangeLists();
                        OpenNewDocument();
                        return;
                    }
                }
                if (Document != null)
                {
                    // Queued edits are merged into the document, and it is validated with errors
                    // shown, before the view opens.
                    MergeBillingDataAndValidateDocument();
                }
                _view.OpenComposedInvoice();
            }
            finally
            {
                _loading = false;
            }
        }

        public void ApplyPendingBillingChanges()
        {
            // With no document in memory and none stored, there is nothing to apply the changes
            // to.
            if (!IsLoaded && !IsInvoiceComposed())
            {
                return;
            }

            if (!IsLoaded)
            {
                Document = CreateDocumentFromInvoice();
                if (Document == null)
                {
                    return;
                }
            }

            // Merging, validating (errors not shown) and saving all happen only when edits are
            // queued; otherwise the stored data is left untouched.
            if (BillingDataIsModified())
            {
                MergeBillingData();
                ValidateDocument();
                SaveDocument();
            }	
        }

        /// <summary>
        /// Call this if the user is requesting a new invoice be composed.
        /// </summary>
        public void LoadNewComposedInvoice()
        {
			// Any loaded document is closed in the view and its state cleared before the stored
			// data is removed and a new document is generated.
			if (IsLoaded)
			{
				_view.CloseComposedInvoice();
				Close();
			}

            DeleteDocument();
			OpenNewDocument();
        }

        /// <summary>
        /// Call this if the user is clicking the manual validate button
        /// </summary>
        public void ValidateComposedInvoice()
        {
            // Errors are not shown here; in a read-only view this returns true without running the
            // validator.
            ValidateDocument();
        }

        /// <summary>
        /// Saves the document.
        /// </summary>
        /// <returns> true if the data is valid</returns>
        public bool Save()
        {
             //// Only save if it's been loaded
            if (!IsLoaded && !IsInvoiceComposed())
            {
                // An invoice with no composed document counts as a successful save, so callers can
                // carry on.
                return true;
            }
			
			if (!IsLoaded)
			{
				Document = CreateDocumentFromInvoice();
				// The stored data could not be read, and the error has already been reported by
				// CreateDocumentFromInvoice.
				if (Document == null)	return false;
			}
			
			// The document is saved even when validation fails; the validation result is what the
			// caller receives.
			bool result = MergeBillingDataAndValidateDocument();

			SaveDocument();

			return result;
        }

        /// <summary>
        /// Clears the field and change list info.
        /// </summary>
        public void Close()
        {
            // Dropping the document makes IsLoaded false, so the next load rebuilds it from the
            // invoice row.
            Document = null;
            ClearBillingDataChangeLists();
        }

        #endregion

        #region Implementation

        private bool ValidateDocument(bool showError = false)
        {
            if (Document == null) return false;

            // A read-only view skips validation and reports success; otherwise the view's
            // UpdateHashTotals result becomes the outcome.
            return (_view.ReadOnly) || UpdateHashTotals(DocumentValidator.Validate(Document, Invoice), showError);
        }

        private bool UpdateHashTotals(List<DocumentValidationInfo> validationList, bool showError = false)
        {
            // Requires the view to be a ComposeInvoiceView; any other IComposeInvoiceView
            // implementation makes this cast throw InvalidCastException.
            return ((ComposeInvoiceView)(_view)).UpdateHashTotals(validationList, showError);
        }

        private void OpenNewDocument()
        {
            ReportDocument document = CreateNewDocument();
            Document = document;
            // The view is opened even when CreateNewDocument returned null, after its error has
            // already been shown.
            _view.OpenComposedInvoice();
            if (document != null)
            {
                if (document.ValidateNewDocument)
                {
                    ValidateDocument(true);
                }
                else
                {
                    // With no validation requested, a two-entry list built from the invoice and
                    // from 0.00M is passed so the hash totals still display.
                    UpdateHashTotals(new List<DocumentValidationInfo>
                    {
                        new DocumentValidationInfo(Invoice, null), 
                        new DocumentValidationInfo(0.00M, null)
                    });  //show the totals (in the event of a PT conflict or adjust

                }
            }
        }

        /// <summary>
        /// Returns null when the billed total is missing or invalid, after showing a message, or
        /// when a caught exception has been handed to the view.
        /// </summary>
        private ReportDocument CreateNewDocument()
        {
            var document = new ReportDocument();
            var prompt = BillingStrings.ComposeInvoicePresenter_FollowingErrorsOccurredPrompt + Environment.NewLine;

            try
            {
                if (Invoice.TotalBilled == null)
                {
                    _view.ShowError(BillingStrings.ComposeInvoicePresenter_BillingAmountsMustBeEnteredPrompt);
                    return null;
                }
                if (Invoice.IsTotalBilledInvalid)
                {
                    _view.ShowError(BillingStrings.ComposeInvoicePresenter_BillingAmountsMustBeValidPrompt);
                    return null;
                }
                // The using block disposes the generator info once its data has been loaded into
                // the document.
                using (var reportInfo = new ReportGeneratorInfo(Invoice))
                {
                    document.LoadFromReportEngineData(reportInfo.ReportInformation, reportInfo.ReportUpdateData);
                }
                return document;
            }
            catch (ReportUpdateDataException ex)
            {
                // Row and column errors from the failing data set are appended below the prompt,
                // one per line.
                if (ex.UpdateDataWithErrors != null)
                {
                    prompt += GetConcatenatedErrors(ex.UpdateDataWithErrors);
                }
                _view.HandleException(new ApplicationException(prompt, ex));
            }
            catch (ApplicationException ex)
            {
                _view.HandleException(new ApplicationException(prompt + ex.Message, ex));
            }
            catch (ArgumentNullException ex)
            {
                _view.HandleException(new ApplicationException(BillingStrings.ComposeInvoicePresenter_GenericErrorsPrompt, ex));
            }
            catch (ArgumentException ex)
            {
                _view.HandleException(new ApplicationException(BillingStrings.ComposeInvoicePresenter_GenericErrorsPrompt, ex));
            }
            return null;
        }

        /// <summary>
        /// Reports an error and returns null when the invoice row holds no composed data.
        /// </summary>
        private IDocument CreateDocumentFromInvoice()
        {
            var document = new Document();
            DocumentData data = GetDocumentDataFromInvoice();

            if (data == null)
            {
                _view.HandleException(new ApplicationException(BillingStrings.ComposeInvoicePresenter_InvoiceComposedDataNotFoundPrompt));
                return null;
            }
            document.LoadFromDocumentData(data);
            return document;
        }

        private bool MergeBillingDataAndValidateDocument()
        {
            if (BillingDataIsModified())
            {
                MergeBillingData();
            }
            return ValidateDocument(true);
        }

        private void MergeBillingData()
        {
            // The queue is cleared straight after merging so the same edit is never applied twice.
            BillingDataMerger.Merge(Invoice, _document, _billingChanges);
            ClearBillingDataChangeLists();
        }

        private bool BillingDataIsModified()
        {
            return _billingChanges.Count > 0;
        }

        private void SaveDocument()
        {
            if (Document == null) return;

            // Properties are written into the data and the changes accepted before a sorted copy
            // is stored on the invoice row.
            Document.Data.SaveDocumentProperties(Document);
            Document.Data.AcceptChanges();
            InvoiceFormat.SaveToInvoice(Invoice.DataSourceRow, CreateSortedDocumentData());
        }

        private void DeleteDocument()
        {
            // Queued edits refer to the document being removed, so they are dropped together with
            // it.
            ClearBillingDataChangeLists();

			InvoiceFormat.RemoveFromInvoice(Invoice.DataSourceRow);
        }

        private DocumentData GetDocumentDataFromInvoice()
        {
            var invoice = new InvoiceFormat(Invoice.DataSourceRow);
            // Returns null both when the invoice is not composed and when its stored DataSet is
            // missing.
            if (!invoice.IsComposed) return null;

            DataSet composedData = invoice.ComposedData;
            if (composedData == null) return null;

            var resultData = new DocumentData();
            // Merging into a new DocumentData gives the document its typed tables without sharing
            // rows with the invoice row's DataSet.
            resultData.Merge(composedData);

            return resultData;
        }

        private bool IsInvoiceComposed()
        {
            return (new InvoiceFormat(Invoice.DataSourceRow).IsComposed);
        }

        private DataSet CreateSortedDocumentData()
        {
            // Each row of the group table names a data table, read from its
            // GroupByTableNameColumn.
            string typeColumnName = Document.Data.GroupTable.GroupByTableNameColumn.ColumnName;
            string metaTableName = Document.Data.GroupTable.TableName;

            DataSet copy = Document.Data.Copy();

            // Clear the ExtendedProperties to avoid constraint errors when enforcing constraints.

            foreach (DataTable table in copy.Tables)
            {
                table.ExtendedProperties.Clear();
            }

            // Constraints are off while each table is emptied and refilled, so intermediate states
            // are not checked.
            copy.EnforceConstraints = false;
            foreach (DataRow row in copy.Tables[metaTableName].Rows)
            {
                string tableName = row.Field<string>(typeColumnName);
                DataTable data = copy.Tables[tableName];
                // An empty filter keeps every current row; for example, rows with display_order 3,
                // 1, 2 come back as 1, 2, 3.
                var view = new DataView(data, "", "display_order", DataViewRowState.CurrentRows);
                DataTable sorted = view.ToTable(data.TableName);
                data.Clear();
                data.Merge(sorted);
            }
            try
            {
                // If re-enabling constraints fails, the ConstraintException is only logged and the
                // copy is still returned.
                copy.EnforceConstraints = true;
            }
            catch (ConstraintException ex)
            {
                Logger.Info(ex);
            }
            // Accepting changes leaves every row in the copy Unchanged before it is stored.
            copy.AcceptChanges();

            return copy;
        }

        private static string GetConcatenatedErrors(DataSet dataSet)
        {
            // Collects each non-empty row error and column error from every table, each ending in
            // a newline; an error-free DataSet gives an empty string.
            var sbError = new StringBuilder();
            string error;
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataRow row in table.GetErrors())
                {
                    error = row.RowError;
                    if (error.Length > 0)
                    {
                        sbError.Append(error + "\n");
                    }
                    foreach (DataColumn column in row.GetColumnsInError())
                    {
                        error = row.GetColumnError(column);
                        if (error.Length > 0)
                        {
                            sbError.Append(error + "\n");
                        }
                    }
                }
            }
            return sbError.ToString();
        }

        private void ClearBillingDataChangeLists()
        {
            _billingChanges.Clear();
        }

        #region Bill Decision Changes

        // Visit compose invoice methods
        public void HandleSheetEntryValueChange(object billingDecisionGuid, string columnName, object previousValue, object newValue)
        {
            // Queues a delete of the decision followed by a bill_amount change from null to 0 for
            // the same Guid; billingDecisionGuid must be a boxed Guid.
            _billingChanges.Add(new BillingDataMerger.BillingDecisionDeleteChange((Guid)billingDecisionGuid));

            _billingChanges.Add(new BillingDataMerger.BillDecisionValueChange((Guid)billingDecisionGuid, "bill_amount", null, 0M));
        }

        //Detail Billing View methods
        public void HandleBillingDecisionValueChange(object billingDecisionGuid, string columnName, object previousValue, object newValue)
        {
            // Edits raised while the composed invoice loads are not recorded.
            if (_loading) return;

            if (billingDecisionGuid == null || billingDecisionGuid == DBNull.Value)
            {
                // For a new row the Guid can arrive as the new value of the billing_decision_guid
                // column itself.
                if (columnName == "billing_decision_guid")
                {
                    billingDecisionGuid = newValue;
                }
                else
                {
                    throw new ArgumentNullException("billingDecisionGuid");
                }
            }
            if (String.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            // Only want to record value changes for the following 
            if (columnName != "bill_amount" && columnName != "adjustment") return;

            object prevValue = previousValue, newVal = newValue;
            // DBNull becomes null so the decimal? casts succeed; for example, DBNull to 125.00M is
            // queued as (guid, "bill_amount", null, 125.00).
            if (previousValue == DBNull.Value) prevValue = null;
            if (newValue == DBNull.Value) newVal = null; //we can accept DBNull

            _billingChanges.Add(
                new BillingDataMerger.BillDecisionValueChange((Guid)billingDecisionGuid, columnName, (decimal?)prevValue, (decimal?)newVal));

        }

        public void HandleBillingDecisionAddDeleteChange(object billingDecisionGuid, DataRowAction rowAction)
        {
            if (_loading) return;
            // Only deletions are queued; other row actions such as additions are ignored.
            if (rowAction == DataRowAction.Delete)
            {
                _billingChanges.Add(new BillingDataMerger.BillingDecisionDeleteChange((Guid)billingDecisionGuid));
            }
        }

        #endregion
        #endregion
    }
}
