/*
 * Runs a modal dialog that writes one set of field values to many invoices at once.
 * ShowEditMultipleForm builds the form and presenter, connects the view through SetForm and the
 * View setter, and loads up to the firm's result limit of invoices into a preview grid. It also
 * offers the standard and custom field items for editing. When the form raises Saving, Save calls
 * ProcessUpdates, which asks for confirmation and then runs UpdateInvoices under a modal busy
 * indicator. UpdateInvoices loads, changes, validates and saves each invoice separately and
 * collects failures in an ErrorData. Failures are copied onto the reloaded preview rows as row
 * errors, and the dialog closes with OK only when no error was recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

using CommonDataSetTools = TelveTro.Common.DataSetTools;
using FieldItem = TelveTro.Practice.Presentation.FieldItems.FieldItem;
using DateFieldItem = TelveTro.Practice.Presentation.FieldItems.DateFieldItem;
using LongTextFieldItem = TelveTro.Practice.Presentation.FieldItems.LongTextFieldItem;
using DelegateFieldItem = TelveTro.Practice.Presentation.FieldItems.DelegateFieldItem;
using TextFieldItem = TelveTro.Practice.Presentation.FieldItems.TextFieldItem;
using SetupFacade = TelveTro.Practice.Core.Facade.SetupFacade;

namespace TelveTro.Practice.Billing.Review
{
    using Setup = TelveTro.Practice.Presentation.Setup;
    using UltraWinGrid = Infragistics.Win.UltraWinGrid;

    /// <summary>
    /// Presenter for the multiple-update dialog; it holds the selected keys, the preview dataset
    /// and the view, and reacts to form, grid and update-control events.
    /// </summary>
    public class EditMultipleInvoicePresenter : Setup.EditMultiplesBasePresenter, Setup.IMultipleUpdatePresenter
    {
        /// <summary>
        /// Every key the caller selected, including keys beyond the result limit that are not
        /// loaded into the preview.
        /// </summary>
        private IEnumerable<int> _selectedInvoices;
        /// <summary>
        /// Preview dataset shown in the grid; its Invoice table is keyed on invoice_KEY so rows can
        /// be found by key.
        /// </summary>
        private DataSet _invoiceDataSet;
        /// <summary>
        /// Standard field items, built on the first call to InitFieldItems and reused after that.
        /// </summary>
        private List<FieldItem> _items;
        private Setup.MultipleUpdateForm _form;
        private Setup.IMultipleUpdateView _view;
        private static readonly GlossaryTerms _glossaryTerms = GlossaryTerms.Instance;

        /// <summary>
        /// SetForm must run before InitializePreviewGrid, because SetForm assigns View, and the
        /// preview setup writes to _view. Returns true only when ProcessUpdates closed the dialog
        /// with OK.
        /// </summary>
        public static Boolean ShowEditMultipleForm(IWin32Window owner, IEnumerable<int> selectedInvoices)
        {
            EditMultipleInvoicePresenter presenter = new EditMultipleInvoicePresenter();
            Setup.MultipleUpdateForm form = new Setup.MultipleUpdateForm();
            // RemoveItem below throws, so removing rows from the preview is turned off.
            form.MultipleUpdateWithPreview.AllowRemove = false;
            presenter.SetForm(form);
            // The full key list is kept for the update, while the loaded dataset holds at most
            // ResultLimit invoices.
            presenter.InitializePreviewGrid(selectedInvoices, GetSelectedInvoices(selectedInvoices));
            form.ShowDialog(owner);
            return form.DialogResult == DialogResult.OK;
        }

        private void InitializePreviewGrid(IEnumerable<int> selectedInvoices, DataSet invoiceDataSet)
        {
            _selectedInvoices = selectedInvoices;
            // Must be set before the grid data source is assigned, because the InitializeLayout
            // handler reads _invoiceDataSet through SetupGridColumns.
            _invoiceDataSet = invoiceDataSet;

            DataTable invoiceTable = invoiceDataSet.Tables["Invoice"];
            // The primary key lets Rows.Find locate invoices by key, both when marking failed rows
            // during the update and when errors are put back after reloading.
            invoiceTable.PrimaryKey = new DataColumn[] { invoiceTable.Columns["invoice_KEY"] };
            // Each model wraps one Invoice row; the Custom_Field table is passed so that custom
            // field values can be shown as columns.
            ModelList<EditMultipleInvoicesModel> invoices = new CustomValuesModelList<EditMultipleInvoicesModel>(invoiceDataSet.Tables["Custom_Field"], "Invoice");
            foreach (DataRow row in invoiceTable.Rows)
            {
                invoices.Add(new EditMultipleInvoicesModel
                {
                    DataSourceRow = row
                });
            }
            // The label counts every selected key, not the loaded rows. With 1200 keys and a limit
            // of 1000, the label reads 1200, the grid holds 1000 rows and the limit warning is
            // shown.
            int invoiceCount = selectedInvoices.Count();
            string rightLabelText = StringFormatter.Format(Pluralizer.Pluralize(BillingStrings.ResourceManager, invoiceCount, "BillingEditMultiple_RightLabelText", Formatter.CurrentUICulture), new[] { Formatter.FormatInteger(invoiceCount) });
            _view.RightLabelText = rightLabelText;
            if (invoiceCount > FirmSettings.Instance.ResultLimit)
            {
                _view.SetResultLimitWarningText(StringFormatter.Format(BillingStrings.BillingEditMultiple_ResultLimitWarningText, new[] { Formatter.FormatInteger(FirmSettings.Instance.ResultLimit) }), rightLabelText);
            }

            // Initialize grid
            _view.PreviewGrid.BeginUpdate();
            // Assigning the data source raises InitializeLayout, which sets the captions and
            // column visibility.
            _view.PreviewDataSource = invoices;
            _view.PreviewGrid.EndUpdate();

            List<FieldItem> formFields = new List<FieldItem>();
            formFields.AddRange(InitFieldItems());
            // Custom field items follow the standard ones and are governed by the custom-field
            // edit privilege.
            formFields.AddRange(InitCustomFieldItems(invoiceDataSet, "Invoice", Privileges.CSP_Data_Billing_CustFields_Edit));
            _view.SetFieldItems(formFields, null);
        }

        /// <summary>
        /// Restricts the default invoice query to the first ResultLimit keys and keeps only the
        /// required columns. It queries the Invoice table and then adds the custom field tables for
        /// those invoices. ProcessUpdates also uses it to reload the preview after a failed run.
        /// </summary>
        private static DataSet GetSelectedInvoices(IEnumerable<int> invoiceKeys)
        {
            Expression invoices = EditMultipleInvoicesModel.DefaultExpression.Restrict(
                Fields.InvoiceKey.In(
                invoiceKeys.Take(FirmSettings.Instance.ResultLimit).Select(key => new Expression(key))))
                .DropAllBut(EditMultipleInvoicesModel.RequiredColumns);

            IDataService dataService = ServiceManager.CurrentDataService;

            DataSet dataSet = dataService.QueryTables(
                new[] { new TableQuery("Invoice", invoices) });

            PopulateCustomFieldData(dataService, dataSet, "Invoice", "invoice_KEY");

            return dataSet;
        }

        /// <summary>
        /// Builds the five standard field items once and caches them in _items, so later calls
        /// return the same list.
        /// </summary>
        private IEnumerable<FieldItem> InitFieldItems()
        {
            if (_items == null)
            {
                _items = new List<FieldItem>();
                _items.Add(new DateFieldItem(DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "invoice_date"), "invoice_date", "Invoice"));
                _items.Add(new DateFieldItem(DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "due_date"), "due_date", "Invoice"));
                _items.Add(new LongTextFieldItem(BillingStrings.Billing_NotesColumnCaption, "comments", "Invoice", Invoice.CommentsColumnDescriptor.MaxLength));
                // The office item is keyed by the office-key column and creates its editor through
                // the invoice office search text box factory.
                _items.Add(new DelegateFieldItem(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular, (string)InvoiceOfficeEntity.OfficeKey, "Invoice_Office", DelegateFieldItem.CreateInvoiceOfficeSearchTextBox));
                _items.Add(new TextFieldItem(Practice.Controls.ControlStrings.InvoiceSearchTextBox_ReferenceColumnHeader, "reference", "Invoice", Invoice.ReferenceColumnDescriptor.MaxLength));
            }

            return _items;
        }

        /// <summary>
        /// The equality check stops the same form from subscribing the Saving and FormClosing
        /// handlers twice.
        /// </summary>
        private void SetForm(Setup.MultipleUpdateForm value)
        {
            if (_form != value)
            {
                _form = value;
                View = _form.MultipleUpdateWithPreview;
                _form.Saving += EditMultipleUpdateForm_Saving;
                _form.FormClosing += EditMultipleUpdateForm_FormClosing;
            }
        }

        public Setup.IMultipleUpdateView View
        {
            get { return _view; }
            // Assigning a non-null view links it back to this presenter, hooks the grid layout and
            // update-control events, and sets the caption and grid label.
            set
            {
                if (_view != value)
                {
                    _view = value;
                    if (_view != null)
                    {
                        _view.Presenter = this;
                        _view.PreviewGrid.InitializeLayout += PreviewGrid_InitializeLayout;
                        _view.UpdateControl.ControlAdded += UpdateControl_Changed;
                        _view.UpdateControl.ControlRemoved += UpdateControl_Changed;
                        _view.UpdateControl.UpdateControlSelectionChanged += UpdateControl_Changed;

                        _view.Caption = BillingStrings.BillingEditMultiple_EditSelectedInvoicesTitle;
                        _view.GridLabelText = BillingStrings.BillingEditMultiple_SelectedInvoicesGridLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the chosen values to all selected invoices after confirmation. Success closes
        /// the dialog with OK. On failure the preview is reloaded with failed rows marked, and the
        /// dialog stays open.
        /// </summary>
        public void ProcessUpdates()
        {
            // Column-name keys mapped to the new values, as read by UpdateRowValues.
            Hashtable newValues = _view.FieldUpdateValues;

            // There are not any values or the user clicks cancel.
            if (newValues == null || _view.DisplayUpdateConfirmation(BillingStrings.BillingEditMultiple_AreYouSurePrompt) != DialogResult.Yes)
            {
                return;
            }

            ErrorData errors;
            try
            {
                _view.BeginBusyState();

                // Discards leftover edits and row errors from an earlier attempt, so each run
                // starts from the loaded values.
                _invoiceDataSet.RejectChanges();
                CommonDataSetTools.ClearErrors(_invoiceDataSet);

                Form parentForm = _view.UpdateControl.FindForm();
                errors = UpdateInvoicesWithProgress(parentForm, _invoiceDataSet, _selectedInvoices, newValues);

                if (errors != null)
                {
                    // Cache errors
                    IDictionary<CommonDataSetTools.TableRowColumnTrio, string> invoiceErrors = CommonDataSetTools.GetErrors(_invoiceDataSet, "Invoice", false);

                    // Error texts are read before this reload and written back after the merge,
                    // keyed by row.
                    DataSet updatedInvoiceDataSet = GetSelectedInvoices(_selectedInvoices);
                    // The cached and reloaded custom tables are handed over with their key columns
                    // before the merge, since Merge alone never deletes rows that are missing from
                    // the incoming data.
                    SetupFacade.RemoveDeletedRows(_invoiceDataSet.Tables["Custom_Value"], updatedInvoiceDataSet.Tables["Custom_Value"], (string)CustomValueEntity.CustomValueKey);
                    SetupFacade.RemoveDeletedRows(_invoiceDataSet.Tables["Custom_Field"], updatedInvoiceDataSet.Tables["Custom_Field"], (string)CustomFieldEntity.CustomFieldKey);

                    _invoiceDataSet.Merge(updatedInvoiceDataSet, false);

                    // Set errors on the grid
                    foreach (KeyValuePair<CommonDataSetTools.TableRowColumnTrio, string> invoiceError in invoiceErrors)
                    {
                        // Lookup relies on the Invoice primary key; errors for rows no longer
                        // present are skipped.
                        DataRow row = _invoiceDataSet.Tables[invoiceError.Key.TableName].Rows.Find(invoiceError.Key.RowKey);
                        if (row != null)
                        {
                            row.RowError = invoiceError.Value;
                        }
                    }
                    // Redraws the grid so the restored row errors become visible.
                    _view.PreviewGrid.Refresh();
                    _view.PreviewGrid.Invalidate();
                }
            }
            finally
            {
                // Runs even if the update throws, so the view never stays in its busy state.
                _view.EndBusyState();
            }

            // A non-null ErrorData means at least one invoice failed, so the form stays open for
            // the user to review.
            if (errors == null)
            {
                _view.CloseForm(DialogResult.OK);
            }
        }

        /// <summary>
        /// Runs UpdateInvoices under a modal busy indicator whose cancel callback sets the event
        /// that UpdateInvoices polls. The event is disposed once the call returns, and the result
        /// is passed to ErrorData.HandleError with the parent form.
        /// </summary>
        private static ErrorData UpdateInvoicesWithProgress(Form parentForm, DataSet dataSet, IEnumerable<int> invoiceKeys, IDictionary newValues)
        {
            ErrorData errors = null;

            using (ManualResetEvent cancelRequested = new ManualResetEvent(false))
            {
                ThreadTools.CallWithModalBusyIndicator(reportProgress => errors = UpdateInvoices(reportProgress, cancelRequested, invoiceKeys, dataSet, newValues), () => cancelRequested.Set(), parentForm);
            }

            ErrorData.HandleError(parentForm, errors);

            return errors;
        }

        /// <summary>
        /// Processes every selected key, not only the loaded preview rows. Each invoice is loaded
        /// into its own InvoiceModel, changed, validated and saved on its own, so one failure does
        /// not stop the others. Returns null when no error row was added.
        /// </summary>
        private static ErrorData UpdateInvoices(ReportProgress reportProgress, WaitHandle cancelRequested, IEnumerable<int> selectedInvoices, DataSet dataSet, IDictionary newValues)
        {
            CultureInfo culture = Formatter.CurrentUICulture;
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            // Error rows carry the invoice number, client id, client description and the message.
            ErrorData errors = new ErrorData(DesktopEntityExtensions.GetPluralCaption(culture, "Invoice"), new[]
                                                {
                                                    new Practice.Controls.ErrorDataColumn(BillingStrings.DetailBilling_NumberLabel),
                                                    new Practice.Controls.ErrorDataColumn(DesktopEntityExtensions.GetCaption(culture, "Client", "client_id")),
                                                    new Practice.Controls.ErrorDataColumn(DesktopEntityExtensions.GetCaption(culture, "Client", "description")),
                                                    new Practice.Controls.ErrorDataColumn(Practice.Resources.Strings.EditMultipleClientsScreen_ExceptionColumnHeader)
                                                });

            IDataService dataService = ServiceManager.CurrentDataService;

            DataTable invoiceTable = dataSet.Tables["Invoice"];

            // Progress is measured against every selected key; 1200 keys gives an expected count
            // of 1200, even if only 1000 are previewed.
            errors.ExpectedCount = selectedInvoices.Count();
            errors.ProcessedCount = 0;

            bool cancelRequestedFlag = false;

            foreach (int invoiceKey in selectedInvoices)
            {
                // This is wrapped in a try-catch so that bad client and invoice keys don't cause the process to die.
                try
                {
                    // The model is disposed at the end of each pass, so no invoice data is held
                    // across iterations.
                    using (InvoiceModel invoice = new InvoiceModel(invoiceKey))
                    {
                        // Adds custom field tables to this invoice's own dataset so that custom
                        // field columns can be written.
                        PopulateCustomFieldData(dataService, invoice.DataSet, "Invoice", "invoice_KEY");

                        // Validation problems are kept as row errors instead of shown in message
                        // boxes, which keeps the loop running.
                        invoice.UseMessageBoxesForValidationMethods = false;

                        String number = invoice.InvoiceNumberAsString;
                        String clientId = invoice.ClientId;
                        String galsaVelscription = invoice.GalsaVelscription;
                        String current = number + " " + clientId + " " + galsaVelscription;

                        // FirstId is set only once; LastId and the processed count move forward
                        // before any work is done on this invoice.
                        if (String.IsNullOrEmpty(errors.FirstId))
                        {
                            errors.FirstId = current;
                        }
                        errors.LastId = current;
                        errors.ProcessedCount++;
                        errors.ReportProgress(reportProgress);

                        String message = null;

                        // A zero timeout polls the cancel event without blocking. On cancel this
                        // invoice is left unchanged, logged with the cancel message, and the loop
                        // then breaks.
                        if (cancelRequested.WaitOne(0, false))
                        {
                            message = Practice.Resources.Strings.EditMultipleClientsScreen_UserCanceledGeneration;
                            cancelRequestedFlag = true;
                        }
                        else
                        {
                            try
                            {
                                // A FormatException from a missing date becomes a row error, and
                                // that row error later blocks the save.
                                UpdateRowValues(dataService, newValues, invoice);
                                invoice.PrepareForSave();
                            }
                            catch (FormatException ex)
                            {
                                invoice.DataSourceRow.RowError = ex.Message;
                            }

                            DataSet ds = invoice.DataSourceRow.Table.DataSet;
                            // Saves only when the dataset has changes and no row errors, and only
                            // after DataValidation returns true.
                            if (!ds.HasErrors && ds.HasChanges())
                            {
                                if (new Invoice(ds, dataService, FirmSettings.Instance).DataValidation())
                                {
                                    dataService.Update2(ds);
                                }
                            }

                            // Any row error the dataset now holds becomes the message for this
                            // invoice.
                            if (ds.HasErrors)
                            {
                                message = CommonDataSetTools.GetFirstError(ds);
                            }
                        }

                        if (!String.IsNullOrEmpty(message))
                        {
                            // Invoices beyond the result limit have no preview row, so Find
                            // returns null and only the error table records them.
                            DataRow row = invoiceTable.Rows.Find(invoice.InvoiceKEY);
                            if (row != null)
                            {
                                row.RowError = BillingStrings.BillingEditMultiple_InvoiceCouldNotBeUpdatedPrompt;
                            }

                            // Each failure is logged with its identifying columns and the message
                            // translated through the glossary.
                            errors.AddError(number, clientId, galsaVelscription, glossaryTerms.Translate(message));
                            errors.ReportProgress(reportProgress);
                        }

                        if (cancelRequestedFlag)
                        {
                            break;
                        }
                    }
                }
                catch (ArgumentException)
                {
                }
            }

            // Null tells callers that every processed invoice succeeded.
            if (errors.ErrorTable.Rows.Count <= 0)
            {
                errors = null;
            }

            return errors;
        }

        /// <summary>
        /// Writes each new value to the invoice model by column name. Dates are held back and
        /// assigned after the loop, invoice date first, whatever order the keys arrive in.
        /// </summary>
        private static void UpdateRowValues(IDataService dataService, IDictionary newValues, InvoiceModel invoiceModel)
        {
            Boolean hasInvoiceDate = false;
            Boolean hasDueDate = false;
            Nullable<DateTime> newInvoiceDate = null;
            Nullable<DateTime> newDueDate = null;

            foreach (String columnName in newValues.Keys)
            {
                Object newValue = newValues[columnName];

                if (columnName == "invoice_date")
                {
                    hasInvoiceDate = true;
                    // Any value that is not a DateTime, including null, gives null here and throws
                    // a FormatException asking for a date.
                    newInvoiceDate = newValue as Nullable<DateTime>;

                    if (newInvoiceDate == null)
                    {
                        throw new FormatException(BillingStrings.BillingEditMultiple_SpecifyInvoiceDatePrompt);
                    }
                }
                else if (columnName == "due_date")
                {
                    hasDueDate = true;
                    newDueDate = newValue as Nullable<DateTime>;

                    if (newDueDate == null)
                    {
                        throw new FormatException(BillingStrings.BillingEditMultiple_SpecifyDueDatePrompt);
                    }
                }
                else if (ModelBaseWithCustomFields.IsCustomFieldColumn(columnName))
                {
                    // Custom field values are written through a temporary model pointed at the
                    // invoice's own row, and that model is disposed straight after.
                    using (EditMultipleInvoicesModel tempInvoice = new EditMultipleInvoicesModel())
                    {
                        tempInvoice.DataSourceRow = invoiceModel.DataSourceRow;
                        UpdateCustomValues(dataService, columnName, tempInvoice, newValue);
                    }
                }
                else if (columnName == "comments")
                {
                    // A null or non-string value clears the comments to an empty string; reference
                    // below works the same way.
                    invoiceModel.Comments = newValue as String ?? String.Empty;
                }
                else if (columnName == "reference")
                {
                    invoiceModel.Reference = newValue as String ?? String.Empty;
                }
                else if (columnName == (string)InvoiceOfficeEntity.OfficeKey)
                {
                    // A value that is not an Int32 sets the office key to null.
                    invoiceModel.InvoiceOfficeKey = newValue as Int32?;
                }
                else
                {
                    // Any other column is written straight into the data row.
                    invoiceModel.DataSourceRow[columnName] = newValue;
                }
            }

            // Only dates the user chose are assigned; an unchosen date keeps its current value.
            if (hasInvoiceDate)
            {
                invoiceModel.EntryDate = newInvoiceDate;
            }

            if (hasDueDate)
            {
                invoiceModel.DueDate = newDueDate;
            }
        }

        /// <summary>
        /// Part of the update-presenter contract; it throws because removal is turned off on the
        /// form.
        /// </summary>
        public void RemoveItem(object item)
        {
            throw new InvalidOperationException("RemoveItem is not supported");
        }

        /// <summary>
        /// True only when ProcessUpdates closed the form with OK. A declined confirmation or a run
        /// with errors leaves the form open.
        /// </summary>
        private Boolean Save()
        {
            ProcessUpdates();
            if (_form.DialogResult == DialogResult.OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hides every column, then shows number, client id and description at positions 0, 1 and
        /// 2. Each selected field's column follows in selection order, captioned with the field's
        /// display name. Picking due date then reference puts DueDate at 3 and Reference at 4.
        /// </summary>
        private void ShowHideColumns(UltraWinGrid.UltraGridBase grid)
        {
            UltraWinGrid.UltraGridBand band = grid.DisplayLayout.Bands[0];

            // First hide all columns
            foreach (UltraWinGrid.UltraGridColumn column in band.Columns)
            {
                column.Hidden = true;
            }
            Int32 index = 0;

            UltraWinGrid.UltraGridColumn col = band.Columns["InvoiceNumber"];
            col.Hidden = false;
            col.Header.VisiblePosition = index++;

            col = band.Columns["ClientId"];
            col.Hidden = false;
            col.Header.VisiblePosition = index++;

            col = band.Columns["GalsaVelscription"];
            col.Hidden = false;
            col.Header.VisiblePosition = index++;

            // Selected update controls come back untyped and are cast to an array.
            object[] controls = (object[])_view.UpdateControl.SelectedUpdateControls;
            foreach (Setup.MultipleUpdateFieldControl controlItem in controls)
            {
                if (controlItem.EditControl != null)
                {
                    FieldItem c = controlItem.EditControl.Tag as FieldItem;
                    if (c != null)
                    {
                        if (c.ColumnName == "invoice_date")
                        {
                            col = band.Columns["InvoiceDate"];
                        }
                        else if (c.ColumnName == "due_date")
                        {
                            col = band.Columns["DueDate"];
                        }
                        else if (c.ColumnName == "comments")
                        {
                            col = band.Columns["Comments"];
                        }
                        else if (c.ColumnName == "reference")
                        {
                            col = band.Columns["Reference"];
                        }
                        else if (c.ColumnName == (string)InvoiceOfficeEntity.OfficeKey)
                        {
                            col = band.Columns["OfficeId"];
                        }
                        else
                        {
                            // Custom field items share their column name with the grid column, so
                            // no mapping is needed.
                            col = band.Columns[c.ColumnName];
                        }
                        col.Hidden = false;
                        col.Header.Caption = c.DisplayName;
                        col.Header.VisiblePosition = index++;
                    }
                }
            }
        }

        /// <summary>
        /// Sets localized captions for the fixed model columns; custom field columns are set up
        /// from the cached preview dataset.
        /// </summary>
        private void SetupGridColumns(UltraWinGrid.UltraGridBase grid)
        {
            CultureInfo culture = Formatter.CurrentUICulture;
            GlossaryTerm officeTerm = _glossaryTerms.GetGlossaryTerm(CustomTerm.Office);

            UltraWinGrid.UltraGridBand band = grid.DisplayLayout.Bands[0];
            UltraWinGrid.UltraGridColumn c = band.Columns["InvoiceNumber"];
            c.Header.Caption = BillingStrings.DetailBilling_NumberLabel;
            c = band.Columns["ClientId"];
            c.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "client_id");
            c = band.Columns["GalsaVelscription"];
            c.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "description");
            c = band.Columns["InvoiceDate"];
            c.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Invoice", "invoice_date");
            c = band.Columns["DueDate"];
            c.Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Invoice", "due_date");
            c = band.Columns["Comments"];
            c.Header.Caption = BillingStrings.Billing_NotesColumnCaption;
            c = band.Columns["Reference"];
            c.Header.Caption = Practice.Controls.ControlStrings.InvoiceSearchTextBox_ReferenceColumnHeader;
            c = band.Columns["OfficeId"];
            c.Header.Caption = officeTerm.Singular;

            SetupCustomFieldGridColumns(_invoiceDataSet, band);
        }

        /// <summary>
        /// Clears row errors only when the close goes ahead, so a cancelled close keeps the marks.
        /// </summary>
        private void EditMultipleUpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!e.Cancel)
            {
                CommonDataSetTools.ClearErrors(_invoiceDataSet);
            }
        }

        /// <summary>
        /// Cancelling Saving keeps the dialog open after a declined confirmation or a failed
        /// update.
        /// </summary>
        private void EditMultipleUpdateForm_Saving(object sender, CancelEventArgs e)
        {
            e.Cancel = !Save();
        }

        /// <summary>
        /// Re-runs column visibility whenever fields are added, removed or reselected, once the
        /// grid has data.
        /// </summary>
        private void UpdateControl_Changed(object sender, EventArgs e)
        {
            if (_view.PreviewGrid.DataSource != null)
            {
                ShowHideColumns(_view.PreviewGrid);
            }
        }

        /// <summary>
        /// Runs when the data source is assigned. It sets a single read-only, row-select band, then
        /// applies captions before visibility, so selected fields end up with their display-name
        /// captions.
        /// </summary>
        private void PreviewGrid_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            Infragistics.Win.UltraWinGrid.UltraGrid grid = (Infragistics.Win.UltraWinGrid.UltraGrid)sender;
            if (grid.DataSource == null)
            {
                return;
            }

            // Initialize the appearance of the grid
            grid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;

            SetupGridColumns(grid);

            ShowHideColumns(grid);
        }
    }
}
