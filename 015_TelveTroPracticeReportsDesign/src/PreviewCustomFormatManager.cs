/*
 * Drives the preview of a custom report layout from the designer. ShowPreview gathers the user's
 * preview choices for the current layout, builds a data set holding the matching report request,
 * and shows it in a non-modal preview form. That form is kept and reused while it stays visible.
 * Choices are cached per invoice type, statement type or report definition, so the selection
 * dialog appears only until the form's callback empties the cache. The other members act on the
 * form only while it exists, is not disposed and is visible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
    {
    internal class PreviewCustomFormatManager : IDisposable
        {
        /// <summary>
        /// Keyed by the report type name for invoices and statements, and by the report definition
        /// key for report and mailing layouts. All invoice layouts therefore share one set of
        /// choices, while each report definition has its own.
        /// </summary>
        private readonly Dictionary<object, PreviewSelectionInfo> _previewSelectionInfo;

        private bool _isDisposed;
        /// <summary>
        /// Guards re-entry: a Dispose call made while one is already running returns at once.
        /// </summary>
        private bool _isDisposing;
        private PreviewCustomFormatForm _previewCustomFormatForm;

        internal PreviewCustomFormatManager()
            {
            _previewSelectionInfo = new Dictionary<object, PreviewSelectionInfo>();
            }

        public void Dispose()
            {
            if (_isDisposed || _isDisposing)
                return;

            try
                {
                _isDisposing = true;

                if (_previewCustomFormatForm != null)
                    _previewCustomFormatForm.Dispose();

                GC.SuppressFinalize(this);
                }
            finally
                {
                // Set in finally so that, even if disposing the form throws, later calls do
                // nothing.
                _isDisposed = true;
                _isDisposing = false;
                }
            }

        /// <summary>
        /// The owner must be a CustomFormatScreen, because it is cast to one when the preview form
        /// is first created.
        /// </summary>
        internal void ShowPreview([NotNull] IWin32Window owner, [NotNull] LayoutDesigner layoutDesigner, [NotNull] ReportGUIPresenter reportPresenter)
            {
            //
            //  Allow shift-key to pass through the filter mechanism on the way to the report data context so that report data context can look at shift-key, too
            //
            bool holdingShiftKey = ReportUtility.PressingTheShiftKey; // reset getter
            if (PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
                holdingShiftKey = !holdingShiftKey; // This DESIGN LogicalXor is backwards to accommodate the developer side-effect override in the property IsLeadReportDeveloperDebugMachine

            //
            //  Get the current report and retrieve information about its type
            //
            Tuple<DataRow, CustomReportLayout> currentMainReportUpdated = layoutDesigner.CurrentMainReportUpdated;
            // The row must carry a report_definition_KEY column. Its value keys the cache for
            // layouts and goes into every request built below.
            object reportDefinitionKey = currentMainReportUpdated.Item1["report_definition_KEY"];
            CustomReportLayout customLayout = currentMainReportUpdated.Item2; // Return the “main report” from the custom layout.

            //
            //  Get information the user selected in a modal dialog that coordinates the given certain selection parameters
            //
            PreviewSelectionInfo previewSelectionInfo = GetPreviewSelectionInfo(layoutDesigner.CurrentMainReportDescription, customLayout, owner, reportPresenter, reportDefinitionKey);
            // Null means the user cancelled the selection dialog; nothing was cached, so the next
            // preview asks again.
            if (previewSelectionInfo == null)
                return;

            //
            //  Build a data set that matches what the current report would consume to render a report
            //
            DataSet dataSet = reportPresenter.CreateDataSetForRequest();
            // Invoices and statements fill the data set from their own selection info. Every other
            // type that got this far, a report or mailing layout, writes into the ReportRequest
            // table through the shared builder with the chosen user options.
            switch (customLayout.ReportType)
                {
                case ReportType.Invoice:
                    previewSelectionInfo.BuildInvoiceRequest(dataSet, reportDefinitionKey);
                    break;

                case ReportType.Statement:
                    previewSelectionInfo.BuildStatementRequest(dataSet, reportDefinitionKey);
                    break;

                default:
                    DataTable dataTable = dataSet.Tables["ReportRequest"];
                    ReportRequestBuilder.BuildReportRequest(dataTable, reportPresenter, ServiceManager.CurrentDataService, reportDefinitionKey, layoutDesigner.CurrentMainReportDescription, customLayout, previewSelectionInfo.UserOptions);
                    break;
                }

            //
            //  Show a form containing a preview
            //
            if (!GotPreviewCustomFormatForm())
                _previewCustomFormatForm = new PreviewCustomFormatForm((CustomFormatScreen) owner, delegate
                                                                                                       {
                                                                                                       //
                                                                                                       //  When the preview form is hiding, clear the input params the user selected so that they can be chosen again for the next preview
                                                                                                       //
                                                                                                       _previewSelectionInfo.Clear();
                                                                                                       });
            // When the shift state holds (inverted on the lead developer debug machine), the data
            // set gets a query feedback request before the form receives it.
            if (holdingShiftKey)
                ReportDataContext.AddReportQueryFeedbackRequest(dataSet);
            // A hidden form counts as absent, so a fresh form replaces it on the next preview; a
            // visible one is reused with the new data and layout.
            _previewCustomFormatForm.ShowNonModal(dataSet, customLayout);
            }

        internal void PerformTranslationForNonModalDialog()
            {
            if (GotPreviewCustomFormatForm())
                ApplicationScreenBase.PerformTranslationOnThisAndChildControls(_previewCustomFormatForm);
            }

        internal void EnablePreviewRefresh(bool enable)
            {
            if (GotPreviewCustomFormatForm())
                _previewCustomFormatForm.EnablePreviewRefresh(enable);
            }

        internal void ClosePreview()
            {
            if (GotPreviewCustomFormatForm())
                {
                _previewCustomFormatForm.Close();
                // Dropping the reference makes the next ShowPreview build a new form. When the
                // form is hidden or disposed, this method does nothing.
                _previewCustomFormatForm = null;
                }
            }

        /// <summary>
        /// Visibility is part of the test, so a form that still exists but is hidden counts as gone
        /// for every caller.
        /// </summary>
        private bool GotPreviewCustomFormatForm()
            {
            return _previewCustomFormatForm != null && !_previewCustomFormatForm.IsDisposed && _previewCustomFormatForm.Visible;
            }

        private PreviewSelectionInfo GetPreviewSelectionInfo(string reportDescription, CustomReportLayout customLayout, IWin32Window owner, ReportGUIPresenter reportPresenter, object reportDefinitionKey)
            {
            ReportType reportType = customLayout.ReportType;
            // Example: an Invoice layout uses the key "Invoice", and a report or mailing layout
            // uses its definition key. Any other type gets null and throws NotSupportedException
            // before any dialog is shown.
            object key = ReportDefinition.IsInvoiceOrStatement(reportType) ? reportType.ToString() : ReportDefinition.IsReportLayout(reportType) || ReportDefinition.IsMailingLayout(reportType) ? reportDefinitionKey : null;
            if (key == null)
                throw new NotSupportedException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_CannotPreviewFormatType, reportType));

            PreviewSelectionInfo previewSelectionInfo;
            _previewSelectionInfo.TryGetValue(key, out previewSelectionInfo);
            if (previewSelectionInfo == null)
                {
                PreviewSelectBaseForm form;
                switch (reportType)
                    {
                    case ReportType.Invoice:
                        form = new PreviewSelectInvoiceForm();
                        break;
                    case ReportType.Statement:
                        form = new PreviewSelectStatementForm();
                        break;
                    default:
                        // Only report and mailing layouts reach this branch, since unsupported
                        // types have already thrown.
                        form = new PreviewSelectStandardForm(reportDescription, customLayout, null, reportPresenter, reportDefinitionKey);
                        break;
                    }

                using (form)
                    {
                    // Only an OK result is cached; the using block disposes the dialog either way.
                    if (form.ShowDialog(owner) == DialogResult.OK)
                        {
                        previewSelectionInfo = form.BuildSelectionInfo();
                        _previewSelectionInfo.Add(key, previewSelectionInfo);
                        }
                    }
                }

            return previewSelectionInfo;
            }
        }
    }
