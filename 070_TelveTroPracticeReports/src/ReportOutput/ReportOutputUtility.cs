/*
 * Sends each generated report to every output destination the user selected, then finishes each
 * destination once the whole batch is done. OutputReport runs once per report. File cabinet
 * reports go into one shared exporter, and printer output happens at once. GoFileRoom, DraleRen,
 * file, e-mail and Online Bill Pay reports are first exported to temporary files and collected in
 * per-destination lists. OutputFinalize must run after the last report: it closes the file cabinet
 * export, uploads or mails the collected files, offers to print reports that could not be sent,
 * creates invoice links, deletes temporary files and prints client mailing letters or labels. When
 * a destination fails, its selection flag is cleared, so later reports in the batch skip it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.AppCommon.Constants;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Integration.SolbenorDocs;
using TelveTro.Practice.Integration.Portal;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.Export.Xls;
using JetBrains.Annotations;
using CyvaVio.Authenticator.Desktop;

namespace TelveTro.Practice.Reports.ReportOutput
{
    /// <summary>
    /// Holds per-batch state between the OutputReport calls and the single OutputFinalize call.
    /// Most per-destination fields stay null until the first report reaches that destination, which
    /// is why every finalize step checks for null or an empty list before doing any work.
    /// </summary>
    internal class ReportOutputUtility
    {
        #region Constants

        /// <summary>
        /// Placeholders that OutputToEmail replaces, ignoring case, in the e-mail subject and body.
        /// Each one ends with a closing bracket, so none is contained in another, and the order of
        /// replacement does not change the result.
        /// </summary>
        private const string FirmNameVariable = "[Firm Name]";
        private const string FirmPhoneVariable = "[Firm Phone]";
        private const string InvoiceNumberVariable = "[Invoice Number]";
        private const string ClientContactNameVariable = "[Client Contact Name]";
        private const string ClientSalutationVariable = "[Client Salutation]";
        private const string ClientNameVariable = "[Client Name]";
        private const string ClientIdVariable = "[Client ID]";

        /// <summary>
        /// Staff and office placeholders, filled from the client's manager, associate, office and
        /// partner. Each stays an empty string when the client has no matching record, so the
        /// placeholder is still removed from the body.
        /// </summary>
        private const string ClientManagerVariable = "[Client Manager]";
        private const string ClientManagerEmailVariable = "[Client Manager Email]";
        private const string ClientManagerPhoneVariable = "[Client Manager Phone]";
        private const string ClientAssociateVariable = "[Client Associate]";
        private const string ClientAssociateEmailVariable = "[Client Associate Email]";
        private const string ClientAssociatePhoneVariable = "[Client Associate Phone]";
        private const string ClientOfficeVariable = "[Client Office]";
        private const string ClientOfficeEmailVariable = "[Client Office Email]";
        private const string ClientOfficePhoneVariable = "[Client Office Phone]";
        private const string ClientPartnerVariable = "[Client Partner]";
        private const string ClientPartnerEmailVariable = "[Client Partner Email]";
        private const string ClientPartnerPhoneVariable = "[Client Partner Phone]";

        /// <summary>
        /// Put in front of the finished e-mail body. The style sets paragraph and list top and
        /// bottom margins to zero, so the editor's paragraphs are not spaced apart in the sent
        /// message.
        /// </summary>
        private const string HtmlBodyWapperPrepend = @"<html><head><style>p{margin-top:0;margin-bottom:0;}ul{margin-top:0;margin-bottom:0;}</style></head><body>";

        /// <summary>
        /// Letter e-mail template with four slots: salutation, body text, closing and firm name. It
        /// is used only for reports that are neither invoices nor statements. The salutation and
        /// firm name slots receive placeholders, which the later replacement pass fills.
        /// </summary>
        private const string HtmlBodyLetterFormat = "<DIV class=editorspan id=contentEditableDiv contentEditable=false style=\"WIDTH: 100%; BACKGROUND-COLOR: white\">  <P>{0}</P>  <P>&nbsp;</P>  <P>{1}</P>  <P>&nbsp;</P>  <P>{2}</P>  <P>{3}</P>  <P>&nbsp;</P></DIV>";

        private const string HtmlBodyWapperPostpend = @"</body></html>";

        /// <summary>
        /// Folder type that FindOrCreateFolderInDraleRen passes to FindOrCreateFolder.
        /// </summary>
        private const string SolbenorFolderType = "folders";

        #endregion Constants

        /// <summary>
        /// Used only by OutputFinalize_PrintClientMailing, to generate the client mailing reports.
        /// </summary>
        private readonly ReportBatchManager _reportBatchManager;
        private readonly ReportOutputSelections _reportOutputSelections;
        /// <summary>
        /// Parent control for every message box. Its form also hosts the GoFileRoom, DraleRen and
        /// Online Bill Pay dialogs.
        /// </summary>
        private readonly Control _reportOutputSender;
        /// <summary>
        /// Data service that every query in this class runs through.
        /// </summary>
        private readonly IDataService _dataServiceOutputThread;

        /// <summary>
        /// Client keys of reports printed while a letter or label is selected. It stays null until
        /// the first such print and is reset to null after a print failure, which also cancels
        /// mailing output in OutputFinalize.
        /// </summary>
        private List<object> _mailingClientKeyList;

        /// <summary>
        /// Created on the first file cabinet report and shared by the whole batch. BeginExport runs
        /// once when it is created, and EndExport runs once in OutputFinalize_FileCabinet.
        /// </summary>
        private FileCabinetExporter _fileCabinetExporter;
        /// <summary>
        /// Document names already used in this file cabinet batch, used as a set so that each
        /// exported document gets a unique name.
        /// </summary>
        private Hashtable _fileCabinetDocNames;
        /// <summary>
        /// Reports whose contact drawer has an empty Id. They are not exported; OutputFinalize
        /// offers to print them instead.
        /// </summary>
        private IList<CachedGeneratedReport> _fileCabinetReportsNotSent;
        /// <summary>
        /// Reports exported to the file cabinet. After EndExport they are walked again to fill in
        /// document ids and create invoice links.
        /// </summary>
        private IList<CachedGeneratedReport> _fileCabinetReports;
        /// <summary>
        /// Reports whose single temporary file is waiting for GoFileRoom upload in
        /// OutputFinalize_GoFileRoom.
        /// </summary>
        private IList<CachedGeneratedReport> _goFileRoomReports;
        /// <summary>
        /// Reports whose single temporary file is waiting for DraleRen upload in
        /// OutputFinalize_DraleRen.
        /// </summary>
        private IList<CachedGeneratedReport> _draleRenReports;
        /// <summary>
        /// Reports written by the file destination. They are walked in OutputFinalize_File to
        /// create invoice links.
        /// </summary>
        private IList<CachedGeneratedReport> _outputToFileReports;
        /// <summary>
        /// Set from the most recent unsent e-mail report. It chooses whether the "not e-mailed"
        /// prompt speaks of letters or of invoices and statements.
        /// </summary>
        private bool _emailReportsNotSentAreLetters;
        /// <summary>
        /// Reports whose contact has no primary e-mail address. The user is offered printing for
        /// them in OutputFinalize.
        /// </summary>
        private IList<CachedGeneratedReport> _emailReportsNotSent;
        /// <summary>
        /// Every report exported for e-mail. Its temporary file lists are attached and then cleared
        /// each time OutputToEmail_Finalize runs.
        /// </summary>
        private IList<CachedGeneratedReport> _emailReports;
        /// <summary>
        /// Reports without an invoice key, which cannot go to Online Bill Pay.
        /// </summary>
        private IList<CachedGeneratedReport> _onlineBillPayReportsNotSent;
        /// <summary>
        /// Reports queued for Online Bill Pay. This includes clients without the service enabled,
        /// which get an empty placeholder path.
        /// </summary>
        private IList<CachedGeneratedReport> _onlineBillPayReports;

        /// <summary>
        /// Only stores the collaborators. No export or query happens until OutputReport is called.
        /// </summary>
        internal ReportOutputUtility(ReportBatchManager reportBatchManager, ReportOutputSelections reportOutputSelections, Control reportOutputSender, IDataService dataServiceOutputThread)
        {
            _reportBatchManager = reportBatchManager;
            _reportOutputSelections = reportOutputSelections;
            _reportOutputSender = reportOutputSender;
            _dataServiceOutputThread = dataServiceOutputThread;
        }

        /// <summary>
        /// Destinations that write files run first, in a fixed order, and share one ref slot for a
        /// PDF font failure, which is reported once before printing starts. Each destination that
        /// returns false has its selection switched off, so every later report in the batch skips
        /// it.
        /// </summary>
        internal void OutputReport(CachedGeneratedReport cachedReport)
        {
            // Filled by whichever temporary-file destination last hit a PDF font failure for this
            // report. A non-null value produces one error message naming the report title.
            NullReferenceException pdfExportFontException = null;
            if (_reportOutputSelections.FileCabSelected)
            {
                bool outputSuccess = OutputToFileCabinet(cachedReport);

                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (outputSuccess == false)
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                {
                    // Clearing the flag stops file cabinet output for the rest of the batch, but
                    // the reports already queued are still finalized.
                    _reportOutputSelections.FileCabSelected = false;
                }
            }

            if (_reportOutputSelections.GoFileRoomSelected)
            {
                bool outputSuccess = OutputToGoFileRoom(cachedReport, ref pdfExportFontException);

                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (outputSuccess == false)
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                {
                    _reportOutputSelections.GoFileRoomSelected = false;
                }
            }

            if (_reportOutputSelections.DraleRenSelected)
            {
                bool outputSuccess = OutputToDraleRen(cachedReport, ref pdfExportFontException);

                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (outputSuccess == false)
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                {
                    _reportOutputSelections.DraleRenSelected = false;
                }
            }

            if (_reportOutputSelections.FileSelected)
            {
                bool outputSuccess = OutputToFile(cachedReport, ref pdfExportFontException);

                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (outputSuccess == false)
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                {
                    _reportOutputSelections.FileSelected = false;
                }
            }

            if (_reportOutputSelections.EmailSelected)
            {
                bool outputSuccess = OutputToEmail(cachedReport, ref pdfExportFontException);

                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (outputSuccess == false)
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                {
                    _reportOutputSelections.EmailSelected = false;
                }
            }

            if (_reportOutputSelections.OnlineBillPaySelected)
            {
                bool outputSuccess = OutputToOnlineBillPay(cachedReport, ref pdfExportFontException);

                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (outputSuccess == false)
                // ReSharper restore ConditionIsAlwaysTrueOrFalse
                {
                    _reportOutputSelections.OnlineBillPaySelected = false;
                }
            }

            // Shown after all file destinations so that one report produces at most one PDF font
            // message, however many destinations failed.
            if (pdfExportFontException != null)
            {
                string messageText = StringFormatter.Format(ReportStrings.ErrorFormat_FailedToOutput_PDF, cachedReport.ReportTitle);
                ReportOutputManager.ShowErrorMessageBox(messageText, _reportOutputSender);
            }

            if (_reportOutputSelections.PrinterSelected)
            {
                // Only this first print uses the user's page range, copy count and collate choice.
                // Reprints of unsent reports during finalize use all pages, one copy and no
                // collation.
                bool outputSuccess = OutputToPrinter(cachedReport, _reportOutputSender, _reportOutputSelections.PrinterName, _reportOutputSelections.PrinterSettings, false,
                                                     _reportOutputSelections.PrinterPages, _reportOutputSelections.PrinterCopies, _reportOutputSelections.PrinterCollate);
                if (outputSuccess == false)
                {
                    _reportOutputSelections.PrinterSelected = false;
                    // A print failure also drops the mailing list, so no letters or labels are
                    // printed for a batch whose printing broke part way.
                    _mailingClientKeyList = null;
                }
                else if (_reportOutputSelections.LabelSelected || _reportOutputSelections.LetterSelected)
                {
                    if (_mailingClientKeyList == null)
                    {
                        _mailingClientKeyList = new List<object>();
                    }

                    // A key is added for every successfully printed report, and duplicates are not
                    // removed, so a client printed twice appears twice in the mailing request.
                    _mailingClientKeyList.Add(cachedReport.ClientKey);
                }
            }
        }

        /// <summary>
        /// Asks once whether to print the whole list, then prints each report in order and stops at
        /// the first print failure. The message format receives the count, the plural client
        /// glossary term, the NetClient brand and the file cabinet brand, in that order.
        /// </summary>
        private void OutputFinalize_PrintReportsNotSent(IList<CachedGeneratedReport> reportsNotSent, string messageFormat)
        {
            if (reportsNotSent != null && reportsNotSent.Count > 0)
            {
                string messageText = CurrentCulture.Format(messageFormat, reportsNotSent.Count, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural, ReportUtility.BrandNetClient, ReportUtility.BrandFileCabinet);
                if (ReportOutputManager.ShowYesNoMessageBox(messageText, _reportOutputSender, MessageBoxIcon.None))
                {
                    // Checks by reference whether this is the e-mail not-sent list. When e-mail
                    // output was Excel, the reprint reloads the document with the Excel flag so
                    // that it matches the file that was generated.
                    bool emailRecipientsNoEmailAddress = reportsNotSent == _emailReportsNotSent && _reportOutputSelections.EmailOutputType == ReportExportType.ExcelExport;

                    for (int i = 0; i < reportsNotSent.Count; ++i)
                    {
                        // Called on every pass of this and the other per-report finalize loops,
                        // before any slow work for that report.
                        Configure.MarkStillActive();

                        bool outputSuccess = OutputToPrinter(reportsNotSent[i], _reportOutputSender, _reportOutputSelections.PrinterName,
                                                             _reportOutputSelections.PrinterSettings, emailRecipientsNoEmailAddress);
                        if (outputSuccess == false)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the shared file cabinet export, then, when link creation was selected, walks the
        /// exported reports. For each report it fills in the document id and links invoices to
        /// their file cabinet document. A report without a recorded result, drawer id or document
        /// name is skipped silently.
        /// </summary>
        private void OutputFinalize_FileCabinet()
        {
            if (_fileCabinetExporter != null)
            {
                _fileCabinetExporter.EndExport();

                if (_fileCabinetReports != null && _fileCabinetReports.Any() && _reportOutputSelections.FileCabCreateLink)
                {
                    foreach (CachedGeneratedReport cachedReport in _fileCabinetReports)
                    {
                        Configure.MarkStillActive();

                        PrintToFileCabinetResult result = cachedReport.PrintInfo.FileCabinetResult;
                        if (result != null)
                        {
                            FileCabinetDocument document = result.Document;
                            if (document != null && !String.IsNullOrEmpty(result.DrawerId) && !String.IsNullOrEmpty(document.DocumentName))
                            {
                                // The id is looked up here, after EndExport has run, by drawer id
                                // and document name. An empty id marks the earlier success as
                                // failed.
                                document.DocumentId = _fileCabinetExporter.GetIdForPageGroup(result.DrawerId, document.DocumentName);
                                result.Success = !String.IsNullOrEmpty(document.DocumentId);
                                if (result.Success)
                                {
                                    // The `as int?` cast gives null for DBNull or for any key that
                                    // is not an int, so only invoice reports get a link.
                                    int? invoiceKey = cachedReport.InvoiceKey as int?;
                                    if (invoiceKey != null)
                                    {
                                        if (result.Document != null
                                            && !String.IsNullOrEmpty(result.Document.DocumentId) && result.DataLocationAlias != null
                                            && !String.IsNullOrEmpty(result.DataLocationPath) && !String.IsNullOrEmpty(result.Document.DocumentName))
                                        {
                                            Tuple<bool, string> resultStatus = LinksControlData.CreateInvoiceLinkToFileCabinet(_dataServiceOutputThread, invoiceKey.Value,
                                                result.DataLocationAlias,
                                                result.DataLocationPath,
                                                result.Document.DocumentName,
                                                result.Document.DocumentId, null);

                                            // A link failure is only logged as information; the
                                            // user sees no message.
                                            if (!resultStatus.Item1)
                                            {
                                                Logger.Info(resultStatus.Item2);
                                            }
                                        }
                                        else
                                        {
                                            LogWarningCouldNotCreateAutomaticInvoiceLink(cachedReport, "FileCabinet");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finalizes destinations in a fixed order. Not-sent prompts for file cabinet, e-mail and
        /// Online Bill Pay each run before that destination's own finalize step. Letters and labels
        /// run last, because they depend on the mailing client list built during printing.
        /// </summary>
        internal void OutputFinalize()
        {
            // FileCabinet letters cannot be output until the batch has been exported.
            OutputFinalize_PrintReportsNotSent(_fileCabinetReportsNotSent, ReportStrings.MessageFormat_DidNotSendLettersToFileCabinet);
            // File cabinet, GoFileRoom, DraleRen and file output are finalized in that order, each
            // on its own list. None of them depends on another.
            OutputFinalize_FileCabinet();
            OutputFinalize_GoFileRoom();
            OutputFinalize_DraleRen();
            OutputFinalize_File();

            // E-mail letters cannot be output until the temporary file for the generated report has been created.
            OutputFinalize_PrintReportsNotSent(_emailReportsNotSent, _emailReportsNotSentAreLetters ? ReportStrings.MessageFormat_DidNotEmailLetters : ReportStrings.MessageFormat_DidNotEmailInvoicesStatements);
            // Each per-contact e-mail already attached and cleared its files. A final message is
            // sent only if temporary paths are still listed, which covers reports without a
            // contact that were exported after the last per-contact message.
            if (_emailReports != null && _emailReports.Count > 0 && GetTempFilePaths(_emailReports, ReportExportDestination.Email).Any())
            {
                // The singular or plural wording depends on the total number of e-mail reports.
                // For example, three reports give the plural subject, with the count 3 in the
                // body.
                bool oneFile = _emailReports.Count == 1;
                string subjectFormat = oneFile ? ReportStrings.OutputFormat_EmailReport_Subject : ReportStrings.OutputFormat_EmailReports_Subject;
                string bodyFormat = oneFile ? ReportStrings.OutputFormat_EmailReport_Body : ReportStrings.OutputFormat_EmailReports_Body;
                string brandProductName = ReportUtility.BrandProductName;
                string subject = StringFormatter.Format(subjectFormat, brandProductName);
                string body = CurrentCulture.Format(bodyFormat, brandProductName, _emailReports.Count);

                // This combined message goes to the recipients the user typed into the output
                // selections.
                OutputToEmail_Finalize(_reportOutputSelections.EmailRecipients, subject, body);
            }

            // Online Bill Pay reports cannot be output until the temporary file for the generated report has been created.
            OutputFinalize_PrintReportsNotSent(_onlineBillPayReportsNotSent, ReportStrings.MessageFormat_DidNotSendStatementsToNetClient);
            OutputFinalize_OnlineBillPay();

            // Output mailing documents now that any print format records were sent to NetClient.
            if (_mailingClientKeyList != null)
            {
                // The letters print first, on the main printer. The labels print second, on the
                // label printer, and only after the user confirms with OK that label paper is
                // loaded.
                if (_reportOutputSelections.LetterSelected)
                {
                    OutputFinalize_PrintClientMailing(_reportOutputSelections.LetterFormatKey, _reportOutputSelections.PrinterName, _reportOutputSelections.PrinterSettings);
                }

                if (_reportOutputSelections.LabelSelected)
                {
                    string confirmation = StringFormatter.Format(ReportStrings.MessageFormat_ConfirmPrinterHasCorrectLabelPaper, _reportOutputSelections.LabelPrinterName);
                    if (ReportOutputManager.ShowMessageBox(confirmation, _reportOutputSender, MessageBoxButtons.OKCancel, MessageBoxIcon.None) == DialogResult.OK)
                    {
                        OutputFinalize_PrintClientMailing(_reportOutputSelections.LabelFormatKey, _reportOutputSelections.LabelPrinterName, _reportOutputSelections.LabelPrinterSettings);
                    }
                }
            }
        }

        #region Output PDF

        #region PDF Process Monitor

        /// <summary>
        /// Always returns the constant 0 and does no other work.
        /// </summary>
        internal static long DebugTestGarbageCollect()
        {
            const long lastValue = 0;
            return lastValue;
        }

        #endregion PDF Process Monitor

        #endregion Output PDF

        #region Static Methods

        /// <summary>
        /// Puts a localized prefix, chosen by the row's ledger entry subtype, in front of the
        /// number. For example, a Refund row with number "123" gives the refund-number prefix
        /// followed by "123". Cash transfers get the credit note prefix. Proforma entries get the
        /// proforma prefix, and every other subtype gets the invoice prefix.
        /// </summary>
        internal static string GetInvoiceNumberFormatted(DataRow invoiceRow, string invoiceNumber)
        {
            CultureInfo cultureInfo = Formatter.CurrentUICulture;
            var subtype = invoiceRow.Field<LedgerEntrySubtype>("ledger_entry_subtype_KEY");
            switch (subtype)
            {
                case LedgerEntrySubtype.Refund: return VariableStrings.DataOutput_RefundNumber(cultureInfo) + invoiceNumber;
                case LedgerEntrySubtype.CashTransfer: return VariableStrings.DataOutput_CreditNoteNumber(cultureInfo) + invoiceNumber;
                default:
                    // Every subtype other than refund and cash transfer lands here, and only
                    // Proforma changes the prefix.
                    bool isProforma = (subtype == LedgerEntrySubtype.Proforma);
                    return (isProforma ? VariableStrings.DataOutput_ProformaNumber(cultureInfo) :
                        VariableStrings.DataOutput_InvoiceNumber(cultureInfo)) + invoiceNumber;
            }
        }

        /// <summary>
        /// Parses a page list such as "1-3, 5, 7-" into a new document holding those pages. Text
        /// with characters other than digits, spaces, commas and hyphens, a leading or trailing
        /// comma, an empty item or more than one hyphen in a range gives an empty document. Page
        /// numbers outside 1..pagesCount are skipped silently. For example, with 10 pages,
        /// "1-3,5,12" yields pages 1, 2, 3 and 5.
        /// </summary>
        internal static Document GetPageRangeDocumentValidated(string pagesText, int pagesCount, Document originalDoc = null, CachedGeneratedReport cachedReport = null)
        {
            // Without an original document, blank placeholder pages are added instead, so callers
            // can count the pages the text selects before any real document exists.
            Document validated = (cachedReport == null) ? new Document() : cachedReport.CreateDocument();
            Regex validCharacters = new Regex(@"[- ,0-9]");
            Regex beginsWithComma = new Regex(@"^,");
            Regex endsWithComma = new Regex(@",$");
            Regex hasTwoCommasOnlySpace = new Regex(@",[ ]*,");
            // Rejects text such as "1-2-3", where a second hyphen follows the first with only
            // digits or spaces between them.
            Regex hasTextRange = new Regex(@"-[ 0-9]*-");
            if (!String.IsNullOrEmpty(pagesText) && (validCharacters.Replace(pagesText, String.Empty).Length == 0
                && !beginsWithComma.IsMatch(pagesText.Trim()) && !endsWithComma.IsMatch(pagesText.Trim())
                && !hasTwoCommasOnlySpace.IsMatch(pagesText) && !hasTextRange.IsMatch(pagesText)))
            {
                // Spaces are removed before splitting, so "1 2" reads as page 12 and "2 - 4" reads
                // as the range 2-4.
                string[] pagesList = pagesText.Replace(" ", String.Empty).Split(',');
                foreach (string pages in pagesList)
                {
                    string[] range = pages.Split('-');
                    int fromPage, toPage;
                    if (range.Length == 1)
                    {
                        InvariantCulture.TryParseToInt32(range[0], out fromPage);
                        toPage = fromPage;
                    }
                    else
                    {
                        // An open start such as "-4" begins at page 1.
                        if (!InvariantCulture.TryParseToInt32(range[0], out fromPage))
                        {
                            fromPage = 1;
                        }
                        // An open end such as "7-" runs to the last page. With 10 pages that gives
                        // pages 7 through 10.
                        if (!InvariantCulture.TryParseToInt32(range[1], out toPage))
                        {
                            toPage = pagesCount;
                        }
                    }

                    if (fromPage > toPage)
                    {
                        for (int i = toPage - 1; i >= fromPage - 1; --i)
                        {
                            if (i >= 0 && i < pagesCount)
                            {
                                validated.Pages.Add((originalDoc == null) ? new Page() : originalDoc.Pages[i]);
                            }
                        }
                    }
                    else
                    {
                        // Converts 1-based page numbers to 0-based indexes. The bounds check drops
                        // any index outside the document.
                        for (int i = fromPage - 1; i < toPage; ++i)
                        {
                            if (i >= 0 && i < pagesCount)
                            {
                                validated.Pages.Add((originalDoc == null) ? new Page() : originalDoc.Pages[i]);
                            }
                        }
                    }
                }
            }

            return validated;
        }

        /// <summary>
        /// Entry point for callers outside this class. The work happens in
        /// OutputUtility.OutputToFile.
        /// </summary>
        internal static void OutputToFile(CachedGeneratedReport cachedReport, ReportExportType exportType, ReportExportDestination exportDestination, string destinationFolder, Control control)
        {
            OutputUtility.OutputToFile(cachedReport, exportType, exportDestination, destinationFolder, control);
        }

        /// <summary>
        /// Prints every page once, without collation, using the printer's current settings and the
        /// normal, non-Excel document.
        /// </summary>
        internal static bool OutputToPrinter(CachedGeneratedReport cachedReport, Control control, string printerName)
        {
            return OutputToPrinter(cachedReport, control, printerName, null, false);
        }

        /// <summary>
        /// An empty page text selects every page, with one copy and no collation.
        /// </summary>
        private static bool OutputToPrinter(CachedGeneratedReport cachedReport, Control control, string printerName, PrinterSettings printerSettings, bool isExcelExport)
        {
            return OutputToPrinter(cachedReport, control, printerName, printerSettings, isExcelExport, String.Empty, 1, false);
        }

        /// <summary>
        /// Reloads the report from its temporary file, applies the page range and trial watermark,
        /// and configures the printer by name, settings, copies and collation. It then prints
        /// through the shared exception handler. It returns false when the document cannot be
        /// loaded, the printer name is empty, or a print error is handled. pagesText must not be
        /// null, because its Length is read.
        /// </summary>
        private static bool OutputToPrinter(CachedGeneratedReport cachedReport, Control control, string printerName, PrinterSettings printerSettings, bool isExcelExport,
                                            string pagesText, short copies, bool collate)
        {
            if (cachedReport == null)
            {
                throw new ArgumentNullException("cachedReport");
            }

            // We can reload the PDF from the temporary file every time.  No loading from IDataReportCache.
            Document originalDoc = cachedReport.NewDocumentLoadedFromTempFile(isExcelExport);
            // A missing document returns false without a message, and the caller then turns
            // printing off.
            if (originalDoc == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(printerName))
            {
                ReportOutputManager.ShowErrorMessageBox(ReportStrings.Error_PrintRequestFailed, control);
                return false;
            }

            Document printerDoc = originalDoc;
            // A non-empty page text that selects no valid page throws instead of returning false,
            // so callers must validate user page text beforehand.
            if (pagesText.Length > 0)
            {
                printerDoc = GetPageRangeDocumentValidated(pagesText, originalDoc.Pages.Count, originalDoc, cachedReport);
                if (printerDoc.Pages.Count == 0)
                {
                    throw new ArgumentOutOfRangeException("pagesText");
                }
            }

            // The watermark goes on the document that holds only the chosen pages, so every
            // printed page carries it.
            Document document = cachedReport.GetDocumentWithTrialWatermark(printerDoc);

            // Configure the PrinterSettings.
            document.Printer.PrinterName = printerName;

            // The supplied settings replace the document's settings first. Copies and collation
            // are set afterwards, so the method's arguments always override the values in those
            // settings.
            if (printerSettings != null)
            {
                document.Printer.PrinterSettings = printerSettings;
            }

            document.Printer.PrinterSettings.Copies = copies;
            document.Printer.PrinterSettings.Collate = collate;

            // Print the document.
            return OutputUtility.OutputToDestinationAndHandlePrintException(document, control,
                                                                            delegate
                                                                                {
                                                                                    document.Print(false, false, false);
                                                                                    originalDoc.Dispose();
                                                                                    printerDoc.Dispose();
                                                                                });
        }

        #endregion Static Methods

        #region Instance Methods

        #region Instance Output Report Methods

        /// <summary>
        /// Adds one report to the shared file cabinet export. The exporter is started on first use,
        /// and the document goes to the contact's drawer or, with no drawer, to the export root. A
        /// result is recorded for link creation in OutputFinalize_FileCabinet. A drawer with an
        /// empty Id defers the report to the not-sent list and still returns true.
        /// </summary>
        private bool OutputToFileCabinet(CachedGeneratedReport cachedReport)
        {
            // A null document returns false, which switches file cabinet output off for the rest
            // of the batch.
            Document document = cachedReport.GetDocumentWithTrialWatermark(false);
            if (document == null)
            {
                return false;
            }

            // Creating the exporter starts the export at the selected location and resets the name
            // set and both report lists, all on the first report only.
            if (_fileCabinetExporter == null)
            {
                _fileCabinetExporter = new FileCabinetExporter();
                _fileCabinetExporter.BeginExport(_reportOutputSelections.FileCabLocation);

                _fileCabinetDocNames = new Hashtable();
                _fileCabinetReportsNotSent = new List<CachedGeneratedReport>();
                _fileCabinetReports = new List<CachedGeneratedReport>();
            }

            // A report without its own contact falls back to the contact chosen in the output
            // selections.
            object contactKey = cachedReport.ContactKey;
            if (Equals(cachedReport.ContactKey, DBNull.Value))
            {
                contactKey = _reportOutputSelections.FileCabContactKey;
            }

            IFileCabinetDrawer drawer = FileCabinetIntegration.FileCabinetDrawer.CreateDrawer(contactKey);
            // An empty drawer Id sends the report to the not-sent list. A null drawer is
            // different: it continues and exports without drawer details.
            if (drawer != null && drawer.Id.Length == 0)
            {
                _fileCabinetReportsNotSent.Add(cachedReport);
                return true;
            }

            // Makes names unique within the batch. If "Invoice" is taken, the name becomes
            // "Invoice (2)", then "Invoice (3)". The suffix is built from the report title, not
            // from the current document name.
            int dupFactor = 1;
            while (_fileCabinetDocNames.Contains(document.Name))
            {
                document.Name = InvariantCulture.Format("{0} ({1})", cachedReport.ReportTitle, ++dupFactor);
            }

            _fileCabinetDocNames[document.Name] = true;

            // Without a paper size, a custom 850 by 1100 size is set, in the hundredths of an inch
            // that PaperSize uses.
            if (document.Printer.PaperSize == null)
            {
                document.Printer.PaperSize = new PaperSize("Custom", 850, 1100);
            }

            ReportExtensionReflectionMethods.ConvertChartImagesFromMetafileToPng(document, cachedReport);

            return OutputUtility.OutputToDestinationAndHandlePrintException(document, _reportOutputSender,
                                                                            delegate
                                                                                {
                                                                                    // The export document is created inside the handler,
                                                                                    // so printer-type errors during conversion or export
                                                                                    // are reported with the file cabinet message.
                                                                                    FileCabinetDocument[] fileCabinetDocuments = { _fileCabinetExporter.CreateExportDocument(document) };

                                                                                    if (drawer == null)
                                                                                    {
                                                                                        _fileCabinetExporter.Export(fileCabinetDocuments);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // The date the drawer files by comes from the
                                                                                        // selected file-by type: the firm's period end, the
                                                                                        // firm's year end, or the report date.
                                                                                        DateTime reportDate = GetFileByDateForDocumentStorage(cachedReport, _reportOutputSelections.FileCabFileByType);
                                                                                        _fileCabinetExporter.Export(fileCabinetDocuments, drawer.Id, drawer.Name, FileCabinetData.ProductIdentifier, reportDate, drawer.Tin, drawer.Email);
                                                                                    }

                                                                                    // The data path is set read-only after each export,
                                                                                    // and the document is disposed because nothing else
                                                                                    // uses it.
                                                                                    _fileCabinetExporter.SetDataPathReadonly();
                                                                                    document.Dispose();

                                                                                    string dataLocationPath = _fileCabinetExporter.GetCurrentDataLocationPath() ?? string.Empty;
                                                                                    // The document id is not known yet.
                                                                                    // OutputFinalize_FileCabinet fills it in after
                                                                                    // EndExport. The drawer id stays null for an export
                                                                                    // without a drawer, which excludes that report from
                                                                                    // link creation.
                                                                                    cachedReport.PrintInfo.FileCabinetResult = new PrintToFileCabinetResult
                                                                                                                                   {
                                                                                                                                       DataLocationPath = dataLocationPath,
                                                                                                                                       DataLocationAlias = new FileCabinetData().GetDataPathAlias(dataLocationPath),
                                                                                                                                       DrawerId = (drawer != null) ? drawer.Id : null,
                                                                                                                                       Success = true,
                                                                                                                                       Document = fileCabinetDocuments[0]
                                                                                                                                   };

                                                                                    _fileCabinetReports.Add(cachedReport);

                                                                                });
        }

        private bool OutputToGoFileRoom(CachedGeneratedReport cachedReport, ref NullReferenceException pdfExportFontException)
        {
            // GoFileRoom output only writes a temporary file now; the upload happens in
            // OutputFinalize_GoFileRoom.
            return OutputToTemporaryFile(cachedReport, ref pdfExportFontException, ref _goFileRoomReports, _reportOutputSelections.GoFileRoomOutputType, ReportExportDestination.GoFileRoom, null, null);
        }

        private bool OutputToDraleRen(CachedGeneratedReport cachedReport, ref NullReferenceException pdfExportFontException)
        {
            // DraleRen output only writes a temporary file now; the upload happens in
            // OutputFinalize_DraleRen.
            return OutputToTemporaryFile(cachedReport, ref pdfExportFontException, ref _draleRenReports, _reportOutputSelections.DraleRenOutputType, ReportExportDestination.DraleRen, null, null);
        }

        private bool OutputToFile(CachedGeneratedReport cachedReport, ref NullReferenceException pdfExportFontException)
        {
            // Only the file destination passes a destination folder and control, so its files are
            // moved to the user's folder and errors can be shown. The other destinations keep
            // their files in the temporary folder.
            return OutputToTemporaryFile(cachedReport, ref pdfExportFontException, ref _outputToFileReports, _reportOutputSelections.FileOutputType, ReportExportDestination.File, _reportOutputSelections.FileDestination, _reportOutputSender);
        }

        /// <summary>
        /// A report without a contact is only exported and waits for the combined message in
        /// OutputFinalize. Otherwise the address comes from the contact, or from the client's
        /// billing contact for invoices and statements. A contact without a primary address goes to
        /// the not-sent list. Every other report is exported and sent in its own message, built
        /// from the firm's templates with every placeholder filled. The method returns true in
        /// every case except a failed export.
        /// </summary>
        private bool OutputToEmail(CachedGeneratedReport cachedReport, ref NullReferenceException pdfExportFontException)
        {
            object contactKey = cachedReport.ContactKey;
            if (Equals(cachedReport.ContactKey, DBNull.Value))
            {
                return OutputToEmail_AddFiles(cachedReport, ref pdfExportFontException);
            }

            if (_emailReportsNotSent == null)
            {
                _emailReportsNotSent = new List<CachedGeneratedReport>();
            }

            string recipients = string.Empty;
            bool isInvoice = cachedReport.ReportType == ReportType.Invoice;
            bool isStatement = cachedReport.ReportType == ReportType.Statement;
            if (isInvoice || isStatement)
            {
                // For invoices and statements, the billing contact replaces the report's contact,
                // and the client's extra billing recipients are added.
                DataTable clientInfo = _dataServiceOutputThread.QueryTable(
                    Entities.Client.Restrict(Fields.ClientKey == (int) cachedReport.ClientKey)
                        .DropAllBut(Fields.BillingContactKey, Fields.BillingEmailRecipients));

                if (clientInfo.Rows.Count > 0)
                {
                    DataRow clientRow = clientInfo.Rows[0];

                    contactKey = clientRow[Fields.BillingContactKey.Name];

                    recipients = (string)clientRow[Fields.BillingEmailRecipients.Name];
                    // Prefixing "; " lets the list be appended straight to the primary address.
                    // For example, "a@x" plus "b@y" gives "a@x; b@y". An empty list stays empty.
                    recipients = (recipients.Length > 0 ? "; " : string.Empty) + recipients;
                }
            }

            // ReSharper disable once PossibleNullReferenceException
            string primaryEmailAddress = Contact.GetPrimaryEmailAddress(_dataServiceOutputThread, (int)contactKey);
            if (string.IsNullOrEmpty(primaryEmailAddress))
            {
                _emailReportsNotSent.Add(cachedReport);
                // The flag is overwritten by each unsent report, so the prompt wording follows the
                // last one.
                _emailReportsNotSentAreLetters = !ReportDefinition.IsInvoiceOrStatement(cachedReport.ReportType);
            }
            else
            {
                // The report is exported before the message is built, so OutputToEmail_Finalize
                // can attach its file. An export that produced no file returns false and stops
                // e-mail output.
                if (OutputToEmail_AddFiles(cachedReport, ref pdfExportFontException) == false)
                {
                    return false;
                }

                FirmSettings instance = FirmSettings.Instance;
                string subject, body;
                if (isInvoice)
                {
                    // The invoice number is read as an invariant string and put into both the
                    // invoice subject and body templates before the shared replacements run.
                    var invNumber = InvariantCulture.ToString(_dataServiceOutputThread.QueryScalar((Entities.Invoice.Restrict(Fields.InvoiceKey == (int)cachedReport.InvoiceKey)).DropAllBut(Fields.InvoiceNumber)));
                    subject = OutputToEmail_ReplaceVariable(instance.InvoiceEmailSubject, InvoiceNumberVariable, invNumber);
                    body = OutputToEmail_ReplaceVariable(instance.InvoiceEmailBody, InvoiceNumberVariable, invNumber);
                }
                else if (isStatement)
                {
                    // Statements use the firm's templates unchanged until the shared placeholder
                    // pass below.
                    subject = instance.StatementEmailSubject;
                    body = instance.StatementEmailBody;
                }
                else
                {
                    // Letters build their subject and body from resource text. The firm name and
                    // contact name are left as placeholders so that the pass below fills them like
                    // any other template.
                    subject = StringFormatter.Format(ReportStrings.OutputFormat_EmailLetter_Subject, FirmNameVariable);
                    body = StringFormatter.Format(HtmlBodyLetterFormat,
                                                StringFormatter.Format(ReportStrings.OutputFormat_EmailLetter_Salutation, ClientContactNameVariable),
                                                ReportStrings.Output_EmailLetter_Body, ReportStrings.Output_EmailLetter_Closing, FirmNameVariable);
                }

                // The firm's primary phone is formatted with its extension, if it has one, for the
                // [Firm Phone] placeholder.
                var firmPrimaryPhoneAddressRow = instance.GetFirmPrimaryPhoneAndAddress(_dataServiceOutputThread);
                var firmPhone = GetFormattedPhone(firmPrimaryPhoneAddressRow.Field<string>((string)ContactPhoneEntity.Phone), firmPrimaryPhoneAddressRow.Field<string>((string)ContactPhoneEntity.Extension));

                // The contact and client values are each read by a separate scalar query keyed on
                // the contact key or the client key.
                string contactName = (string)_dataServiceOutputThread.QueryScalar((Entities.Contact.Restrict(Fields.ContactKey == (int)contactKey)).DropAllBut(Fields.Name));
                string contactSalutation = (string)_dataServiceOutputThread.QueryScalar((Entities.Contact.Restrict(Fields.ContactKey == (int)contactKey)).DropAllBut(Fields.Salutation));

                string clientName = (string)_dataServiceOutputThread.QueryScalar((Entities.Client.Restrict(Fields.ClientKey == (int)cachedReport.ClientKey)).DropAllBut(Fields.Name1));

                string clientId = (string)_dataServiceOutputThread.QueryScalar((Entities.Client.Restrict(Fields.ClientKey == (int)cachedReport.ClientKey)).DropAllBut(Fields.ClientId));

                string managerName = string.Empty;
                string managerEmailAddress = string.Empty;
                string managerPhone = string.Empty;
                {
                    // The client's manager staff key is renamed to the staff key so that it can
                    // join Staff. The first row supplies the description and the contact whose
                    // primary e-mail and phone are used.
                    DataTable managerDetail = _dataServiceOutputThread.QueryTable(
                        Entities.Client.DropAllBut(Fields.ClientKey, Fields.ManagerStaffKey)
                            .Restrict(Fields.ClientKey == (int) cachedReport.ClientKey)
                            .Rename(Fields.ManagerStaffKey, Fields.StaffKey)
                            .Join(Entities.Staff, Fields.StaffKey)
                            .DropAllBut(Fields.Description, Fields.ContactKey));

                    if (managerDetail != null && managerDetail.Rows.Count > 0)
                    {
                        DataRow managerRow = managerDetail.Rows[0];
                        managerName = managerRow.Field<string>("description") ?? String.Empty;
                        int managerContactKey = managerRow.Field<int>("contact_KEY");
                        managerEmailAddress = Contact.GetPrimaryEmailAddress(_dataServiceOutputThread, managerContactKey) ?? String.Empty;
                        managerPhone = GetPrimaryPhone(_dataServiceOutputThread, managerContactKey);
                    }
                }

                string associateName = string.Empty;
                string associateEmailAddress = string.Empty;
                string associatePhone = string.Empty;
                {
                    // The associate is looked up the same way as the manager, through the client's
                    // associate staff key.
                    DataTable associateDetail = _dataServiceOutputThread.QueryTable(
                        Entities.Client.DropAllBut(Fields.ClientKey, Fields.AssociateStaffKey)
                            .Restrict(Fields.ClientKey == (int) cachedReport.ClientKey)
                            .Rename(Fields.AssociateStaffKey, Fields.StaffKey)
                            .Join(Entities.Staff, Fields.StaffKey)
                            .DropAllBut(Fields.Description, Fields.ContactKey));

                    if (associateDetail != null && associateDetail.Rows.Count > 0)
                    {
                        DataRow associateRow = associateDetail.Rows[0];
                        associateName = associateRow.Field<string>("description") ?? String.Empty;
                        int associateContactKey = associateRow.Field<int>("contact_KEY");
                        associateEmailAddress = Contact.GetPrimaryEmailAddress(_dataServiceOutputThread, associateContactKey) ?? String.Empty;
                        associatePhone = GetPrimaryPhone(_dataServiceOutputThread, associateContactKey);
                    }
                }


                string officeName = string.Empty;
                string officeEmailAddress = string.Empty;
                string officePhone = string.Empty;
                {
                    // The client's office is joined directly on the office key, and the office's
                    // contact supplies its e-mail and phone.
                    DataTable batchOfficeDetail = _dataServiceOutputThread.QueryTable(
                        Entities.Client.DropAllBut(Fields.ClientKey, Fields.OfficeKey)
                            .Restrict(Fields.ClientKey == (int) cachedReport.ClientKey)
                            .Join(Entities.Office, Fields.OfficeKey)
                            .DropAllBut(Fields.Description, Fields.ContactKey));

                    if (batchOfficeDetail != null && batchOfficeDetail.Rows.Count > 0)
                    {
                        DataRow officeRow = batchOfficeDetail.Rows[0];
                        officeName = officeRow.Field<string>("description") ?? String.Empty;
                        int officeContactKey = officeRow.Field<int>((string)OfficeEntity.ContactKey);
                        officeEmailAddress = Contact.GetPrimaryEmailAddress(_dataServiceOutputThread, officeContactKey) ?? String.Empty;
                        officePhone = GetPrimaryPhone(_dataServiceOutputThread, officeContactKey);
                    }
                }

                // Reads every staff grouping row for the client and keeps the one with the latest
                // lower inclusive date. That date then selects which grouping's staff member is
                // the partner.
                DataSet clientGroupingKeys = _dataServiceOutputThread.GetByKey("Client_Staff_Grouping", (string)ClientStaffGroupingEntity.ClientKey, (int) cachedReport.ClientKey);
                DataRow clientGroupingRow = null;
                if (clientGroupingKeys != null)
                {
                    clientGroupingRow = clientGroupingKeys.Tables["Client_Staff_Grouping"].Select().OrderByDescending(row => row[(string)ClientStaffGroupingEntity.LowerDateInclusive]).FirstOrDefault();
                }

                DateTime? clientGroupingLowerDateInclusive = default(DateTime?);
                if (clientGroupingRow != null)
                {
                    clientGroupingLowerDateInclusive = (DateTime) clientGroupingRow[(string)ClientStaffGroupingEntity.LowerDateInclusive];
                }

                string partnerName = string.Empty;
                string partnerEmailAddress = string.Empty;
                string partnerPhone = string.Empty;
                // With no grouping row, the partner name, e-mail and phone stay empty, so their
                // placeholders are removed from the body.
                if (clientGroupingLowerDateInclusive.HasValue)
                {
                    // Joins the client to its grouping rows with the chosen date, then to staff
                    // and contact. The first row found supplies the partner.
                    var partnerDetail = Entities.Client.DropAllBut(Fields.ClientKey).Restrict(Fields.ClientKey == (int)cachedReport.ClientKey)
                            .Join(Entities.ClientStaffGrouping, Fields.ClientKey)
                            .Restrict(Fields.LowerDateInclusive == clientGroupingLowerDateInclusive)
                            .DropAllBut(Fields.StaffKey)
                            .Join(Entities.Staff, Fields.StaffKey)
                            .DropAllBut(Fields.ContactKey)
                            .Join(Entities.Contact, Fields.ContactKey)
                            .DropAllBut(Fields.ContactKey, Fields.Description);

                    DataTable partnerRow = _dataServiceOutputThread.QueryTable(partnerDetail);
                    if (partnerRow != null && partnerRow.Rows.Count > 0)
                    {
                        DataRow managerRow = partnerRow.Rows[0];
                        partnerName = managerRow.Field<string>("description") ?? String.Empty;
                        int partnerContactKey = managerRow.Field<int>("contact_KEY");
                        partnerEmailAddress = Contact.GetPrimaryEmailAddress(_dataServiceOutputThread, partnerContactKey) ?? String.Empty;
                        partnerPhone = GetPrimaryPhone(_dataServiceOutputThread, partnerContactKey);
                    }
                }

                // In the subject only the firm name and contact name are replaced. The subject is
                // then cut to the invoice e-mail subject column's precision, for statements and
                // letters too.
                subject = OutputToEmail_ReplaceVariable(subject, FirmNameVariable, instance.Name1);
                subject = OutputToEmail_ReplaceVariable(subject, ClientContactNameVariable, contactName);
                if (subject.Length > FirmEntity.InvoiceEmailSubjectColumnDescriptor.Precision)
                {
                    subject = subject.Substring(0, FirmEntity.InvoiceEmailSubjectColumnDescriptor.Precision);
                }

                // A replacement value that itself contains a later placeholder would be replaced
                // again, because each call searches the whole current text.
                body = OutputToEmail_ReplaceVariable(body, FirmNameVariable, instance.Name1);
                body = OutputToEmail_ReplaceVariable(body, FirmPhoneVariable, firmPhone);
                body = OutputToEmail_ReplaceVariable(body, ClientContactNameVariable, contactName);
                body = OutputToEmail_ReplaceVariable(body, ClientSalutationVariable, contactSalutation);
                body = OutputToEmail_ReplaceVariable(body, ClientNameVariable, clientName);
                body = OutputToEmail_ReplaceVariable(body, ClientIdVariable, clientId);

                body = OutputToEmail_ReplaceVariable(body, ClientManagerVariable, managerName);
                body = OutputToEmail_ReplaceVariable(body, ClientManagerEmailVariable, managerEmailAddress);
                body = OutputToEmail_ReplaceVariable(body, ClientManagerPhoneVariable, managerPhone);
                body = OutputToEmail_ReplaceVariable(body, ClientAssociateVariable, associateName);
                body = OutputToEmail_ReplaceVariable(body, ClientAssociateEmailVariable, associateEmailAddress);
                body = OutputToEmail_ReplaceVariable(body, ClientAssociatePhoneVariable, associatePhone);
                body = OutputToEmail_ReplaceVariable(body, ClientOfficeVariable, officeName);
                body = OutputToEmail_ReplaceVariable(body, ClientOfficeEmailVariable, officeEmailAddress);
                body = OutputToEmail_ReplaceVariable(body, ClientOfficePhoneVariable, officePhone);
                body = OutputToEmail_ReplaceVariable(body, ClientPartnerVariable, partnerName);
                body = OutputToEmail_ReplaceVariable(body, ClientPartnerPhoneVariable, partnerPhone);
                body = OutputToEmail_ReplaceVariable(body, ClientPartnerEmailVariable, partnerEmailAddress);

                // The wrapper is added last, so the placeholders are replaced only inside the body
                // content.
                body = HtmlBodyWapperPrepend + body + HtmlBodyWapperPostpend;

                // Sends one message for this report to the primary address plus any billing
                // recipients. The attachments are the temporary files still listed for the e-mail
                // reports.
                OutputToEmail_Finalize(primaryEmailAddress + recipients, subject, body);
            }

            // A report put on the not-sent list still returns true, so e-mail stays selected for
            // the remaining reports.
            return true;
        }

        private bool OutputToEmail_AddFiles(CachedGeneratedReport cachedReport, ref NullReferenceException pdfExportFontException)
        {
            // The output type is the one the user chose for e-mail, and the files are listed under
            // the e-mail destination.
            return OutputToTemporaryFile(cachedReport, ref pdfExportFontException, ref _emailReports, _reportOutputSelections.EmailOutputType, ReportExportDestination.Email, null, null);
        }

        /// <summary>
        /// Replaces every match, ignoring case, by rebuilding the text around the first match and
        /// then searching again from the start. For example, "Hi [firm name], [Firm Name]" with
        /// "Acme" gives "Hi Acme, Acme".
        /// </summary>
        private static string OutputToEmail_ReplaceVariable(string text, string variable, string value)
        {
            int index = StringOrdinal.IndexOfIgnoreCase(text, variable);
            while (index >= 0)
            {
                var sb = new StringBuilder(text.Length);
                sb.Append(text.Substring(0, index));
                sb.Append(value);
                // length is the index just past the match. Text after it is copied only when some
                // remains.
                int length = index + variable.Length;
                int remainingLength = text.Length - length;
                if (remainingLength > 0)
                {
                    sb.Append(text.Substring(length, remainingLength));
                }

                text = sb.ToString();

                index = StringOrdinal.IndexOfIgnoreCase(text, variable);
            }

            return text;
        }

        /// <summary>
        /// Creates one mail item, attaching every temporary e-mail file still listed. It then
        /// deletes those files and clears the lists, so the next message does not attach them
        /// again. It does nothing when no e-mail report exists. Recipients are split on semicolons,
        /// trimmed, and emptied entries are dropped: "a@x; ;b@y " becomes "a@x" and "b@y".
        /// </summary>
        private void OutputToEmail_Finalize(string recipients, string subject, string body)
        {
            if (_emailReports == null || !_emailReports.Any())
            {
                return;
            }

            var split = recipients.Split(';');
            var recipientList = new ArrayList();
            foreach (var s in split)
            {
                if (s.Trim().Length > 0)
                {
                    recipientList.Add(s.Trim());
                }
            }

            // Wraps the body as two newlines, the body, then one more newline.
            body = StringFormatter.Format("{0}{0}{1}{0}", Environment.NewLine, body);

            var recipientAddresses = (string[])recipientList.ToArray(typeof(string));
            var attachments = _emailReports.SelectMany(report => report.PrintInfo.GetTempFilePaths(ReportExportDestination.Email)).ToArray();
            try
            {
                // With the save-drafts option the item is saved; otherwise it is displayed for the
                // user to send.
                Mail.CreateNewItem(recipientAddresses, attachments, subject, OlBodyFormat.olFormatHTML, body, _reportOutputSelections.EmailSaveDrafts ? MailActionTypes.Save : MailActionTypes.Display);
            }
            catch (OutlookComWrapperException exc)
            {
                // A COM failure is only logged, and cleanup below still deletes the attachments.
                Logger.Warning(exc);
            }

            // Deletion happens even when mail creation failed. Empty placeholder paths are skipped
            // by DeleteTempFiles.
            DeleteTempFiles(_emailReports, ReportExportDestination.Email);

            // Clear the file name lists in the generated reports so they can be used again on the next iteration of the main loop.
            foreach (IList<string> fileList in _emailReports.Select(report => report.PrintInfo.GetTempFilePaths(ReportExportDestination.Email)))
            {
                fileList.Clear();
            }
        }

        /// <summary>
        /// Reports without an invoice key go to the not-sent list. Otherwise a query checks whether
        /// the client's billing contact has a portal user with Online Bill Pay enabled. The left
        /// join and coalesce make a missing portal user read as false. Enabled clients always get a
        /// PDF temporary file, whatever output type was selected.
        /// </summary>
        private bool OutputToOnlineBillPay(CachedGeneratedReport cachedReport, ref NullReferenceException pdfExportFontException)
        {
            if (Equals(cachedReport.InvoiceKey, DBNull.Value))
            {
                if (_onlineBillPayReportsNotSent == null)
                {
                    _onlineBillPayReportsNotSent = new List<CachedGeneratedReport>();
                }

                _onlineBillPayReportsNotSent.Add(cachedReport);
            }
            else
            {
                object isEnabled = _dataServiceOutputThread.QueryScalar(
                    Entities.Client.Restrict(Fields.ClientKey == (int) cachedReport.ClientKey)
                        .DropAllBut(Fields.BillingContactKey)
                        .Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PortalUserKey).Rename(Fields.ContactKey, Fields.BillingContactKey),
                              Fields.BillingContactKey)
                        .LeftJoin(
                            Entities.PortalUser.DropAllBut(Fields.PortalUserKey, Fields.OnlineBillPayEnabled),
                            Fields.PortalUserKey)
                        .CoalesceField(Fields.OnlineBillPayEnabled, false)
                        .DropAllBut(Fields.OnlineBillPayEnabled));

                // The type check also treats a null or DBNull query result as not enabled.
                if (isEnabled is bool && (bool) isEnabled)
                {
                    // An export failure returns false, which switches Online Bill Pay off for the
                    // rest of the batch.
                    if (OutputToTemporaryFile(cachedReport, ref pdfExportFontException, ref _onlineBillPayReports, ReportExportType.PDFExport, ReportExportDestination.OnlineBillPay, null, null) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if (_onlineBillPayReports == null)
                    {
                        _onlineBillPayReports = new List<CachedGeneratedReport>();
                    }

                    // Disregard the file, the client is not configured for Online Bill Pay, so we won't output anything.
                    // But to make sure the sending loop is called later, a dummy file has to be configured.
                    _onlineBillPayReports.Add(cachedReport);
                    // The empty path gives OutputFinalize_OnlineBillPay a first entry to read.
                    // DeleteTempFiles skips it because it is empty.
                    cachedReport.PrintInfo.GetTempFilePaths(ReportExportDestination.OnlineBillPay).Add(String.Empty);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs only when link creation for file output was selected. For each invoice report that
        /// was written successfully as a single file other than HTML, it links the invoice to the
        /// moved file by name and full path. Link failures are logged, not shown.
        /// </summary>
        private void OutputFinalize_File()
        {
            if (_outputToFileReports == null || !_outputToFileReports.Any() || _reportOutputSelections.FileCreateLink == false)
            {
                return;
            }

            foreach (CachedGeneratedReport cachedReport in _outputToFileReports)
            {
                Configure.MarkStillActive();

                PrintToFileResult result = cachedReport.PrintInfo.PrintToFileResult;
                // HTML exports and multi-file results are skipped, because a link points at
                // exactly one file.
                if (result == null || result.Success == false || result.ExportType == ReportExportType.HTMLExport || result.FileNames.Count != 1)
                {
                    continue;
                }

                int? invoiceKey = cachedReport.InvoiceKey as int?;
                if (invoiceKey == null)
                {
                    continue;
                }

                // FileNames holds the destination paths recorded while the files were moved into
                // the user's folder.
                string fileNamePath = result.FileNames[0];
                string fileNameName = Path.GetFileName(fileNamePath);
                if (string.IsNullOrEmpty(fileNameName))
                {
                    continue;
                }

                Tuple<bool, string> resultStatus = LinksControlData.CreateInvoiceLinkToFile(_dataServiceOutputThread, invoiceKey.Value, fileNameName, fileNamePath);
                if (!resultStatus.Item1)
                {
                    LogWarningCouldNotCreateAutomaticInvoiceLink(cachedReport, "file");
                }
            }

            // Removes the temporary paths listed for the file destination. Files already moved to
            // the user's folder are no longer at those paths.
            DeleteTempFiles(_outputToFileReports, ReportExportDestination.File);
        }

        /// <summary>
        /// Uploads the queued reports through an async dialog on the sender's form. Any upload
        /// errors are shown in a separate error form. The temporary files are then deleted, and,
        /// when selected, each successfully uploaded invoice is linked to its GoFileRoom document.
        /// </summary>
        private void OutputFinalize_GoFileRoom()
        {
            if (_goFileRoomReports == null || !_goFileRoomReports.Any())
            {
                return;
            }

            // Without a sender control or form, nothing is uploaded, but the temporary files are
            // still deleted.
            if (_reportOutputSender != null)
            {
                Form parentForm = _reportOutputSender.FindForm();

                if (parentForm != null)
                {
                    var printToGoFileRoomAsyncOperation = new PrintToGoFileRoomAsyncOperation(parentForm);

                    printToGoFileRoomAsyncOperation.SetState(_goFileRoomReports, _reportOutputSelections.GoFileRoomOutputType, parentForm);
                    printToGoFileRoomAsyncOperation.StartDialog(parentForm);

                    // MoveNext on a fresh enumerator tells whether the error sequence holds at
                    // least one item.
                    if (printToGoFileRoomAsyncOperation.Errors.GetEnumerator().MoveNext())
                    {
                        using (var errorForm = new GoFileRoomPrintErrorForm())
                        {
                            errorForm.Errors = printToGoFileRoomAsyncOperation.Errors;
                            errorForm.ShowDialog(parentForm);
                        }
                    }
                }
            }

            DeleteTempFiles(_goFileRoomReports, ReportExportDestination.GoFileRoom);

            if (!_reportOutputSelections.GoFileRoomCreateLink)
            {
                return;
            }

            // Only reports whose GoFileRoom result records success are considered for links.
            var reportsPrintedToGoFileRoom = _goFileRoomReports.Where(report => report.PrintInfo.GoFileRoomResult != null && report.PrintInfo.GoFileRoomResult.Success);
            foreach (CachedGeneratedReport cachedReport in reportsPrintedToGoFileRoom)
            {
                Configure.MarkStillActive();

                int? invoiceKey = cachedReport.InvoiceKey as int?;
                if (invoiceKey == null)
                {
                    continue;
                }

                // The report title is used as the link's document name, together with the drawer
                // and document ids from the upload result.
                string documentName = cachedReport.ReportTitle;
                PrintToGoFileRoomResult result = cachedReport.PrintInfo.GoFileRoomResult;
                string drawerId = result.DrawerId;
                string documentId = result.DocumentId;
                if (!string.IsNullOrEmpty(documentName) && !string.IsNullOrEmpty(drawerId) && !string.IsNullOrEmpty(documentId))
                {
                    Tuple<bool, string> resultStatus = LinksControlData.CreateInvoiceLinkToGoFileRoom(_dataServiceOutputThread, invoiceKey.Value, cachedReport.ReportTitle, drawerId, documentId);
                    if (!resultStatus.Item1)
                    {
                        Logger.Warning(resultStatus.Item2);
                    }
                }
                else
                {
                    LogWarningCouldNotCreateAutomaticInvoiceLink(cachedReport, "GoFileRoom");
                }
            }
        }

        private void OutputFinalize_DraleRen()
        {
            if (_draleRenReports == null || !_draleRenReports.Any())
            {
                return;
            }

            // Uses the sender's form and a full-UI credential manager. A null rules object from
            // the kickoff login means nothing is sent, and the user is told so.
            var userInterface = _reportOutputSender.FindForm();
            var manager = PrintToDraleRenCredentialManager.GetManagerWithFullUI(UserContext.Instance);
            var feedbackManager = new AutomatedPrintToDraleRenFeedbackManager();
            PrintToSolbenorRules rules = manager.PerformKickoffLogin();

            if (rules == null)
            {
                var messageText = StringFormatter.Format(ReportStrings.Message_NoneOfTheSelectionsWereSentToDraleRen, ReportUtility.BrandDraleRen);
                ReportUtility.ShowInformationMessageBox(_reportOutputSender, messageText);
                return;
            }

            // Identity constants: individual/SSN is the default, and organization/EIN is used when
            // the client's federal TIN is not an individual one.
            const string FolderType = "folders";
            string firmDocuments = null;
            string firmFolder = null;
            // Both the firm-folder path and each contact's storage are keyed by the file cabinet
            // product identifier.
            string fileCabinet = FileCabinetData.ProductIdentifier;
            const string TinSsn = "US-SSN";
            const string TinEin = "US-EIN";
            const string IdentityTypeIndividual = "USINDIVIDUAL";
            const string IdentityTypeOrganization = "USORGANIZATION";
            foreach (CachedGeneratedReport cachedReport in _draleRenReports)
            {
                Configure.MarkStillActive();

                // The year folder name comes from the file-by date, for example a report filed by
                // a date in 2021 goes to folder "2021".
                CachedGeneratedReport localReport = cachedReport;
                DateTime reportDate = GetFileByDateForDocumentStorage(localReport, _reportOutputSelections.DraleRenFileByType);
                string year = CurrentCulture.ToString(reportDate, OutputFormatDate.YYYY);
                // OutputToTemporaryFile lists a DraleRen report only when it produced exactly one
                // temporary file, so index 0 is that file.
                string documentPath = localReport.PrintInfo.GetTempFilePaths(ReportExportDestination.DraleRen)[0];
                string documentName = Path.GetFileName(documentPath);

                object contactKey = localReport.ContactKey;
                if (Equals(localReport.ContactKey, DBNull.Value))
                {
                    contactKey = _reportOutputSelections.DraleRenContactKey;
                }

                // A report with no contact, either its own or the one selected, is filed under the
                // firm documents folder, in a file cabinet subfolder, in a year folder.
                if (contactKey == null)
                {
                    // The firm folders are resolved once, on the first report without a contact,
                    // and reused for the rest of the loop. If the firm documents folder is empty,
                    // every later year-folder lookup records a folder error.
                    if (firmDocuments == null)
                    {
                        firmDocuments = rules.GetFirmDocsFolder(manager);
                        firmFolder = FindOrCreateFolderInDraleRen(rules, manager, feedbackManager, firmDocuments, fileCabinet);
                    }

                    string yearFolder = FindOrCreateFolderInDraleRen(rules, manager, feedbackManager, firmFolder, year);

                    // the year folder could not be located; log and move to the next of the reports being printed to DraleRen
                    if (string.IsNullOrEmpty(yearFolder))
                    {
                        PrintToSolbenorRules.AddFeedbackForDocumentError(feedbackManager, documentName, null);
                        continue;
                    }

                    rules.AddDocumentToSolbenor(manager, feedbackManager, FolderType, yearFolder, documentName, documentPath);
                }
                else
                {
                    // The contact's id and description identify its storage. The description is
                    // the display name unless a client name replaces it below.
                    var contactRow = ReportOutputManager.GetContactRowForDocumentStorage(_dataServiceOutputThread, contactKey, ReportUtility.BrandDraleRen);
                    string contactId = (string)contactRow["contact_id"];
                    string description = (string)contactRow["description"];
                    int contactInt = (int)contactKey;
                    // A contact not linked to a client keeps the individual/SSN defaults, a null
                    // TIN and the contact description.
                    object tempClientKey = Contact.GetClientKey(_dataServiceOutputThread, contactInt);
                    string email = Contact.GetPrimaryEmailAddress(_dataServiceOutputThread, contactInt);

                    string clientFederalTin = null;

                    string idType = TinSsn;
                    string identityType = IdentityTypeIndividual;

                    if (tempClientKey != null)
                    {
                        // We need client display name, client identity type, client tax id, and client tax id type.
                        // If the client is an individual, we need to build the display name ourselves, as the client name in the db may contain extraneous info.
                        DataRow clientRow = _dataServiceOutputThread.QueryRow(
                            Entities.Client.Restrict(Fields.ClientKey == (int) tempClientKey)
                                .DropAllBut(Fields.FederalTin, Fields.IndividualFirstName, Fields.IndividualLastName, Fields.Name1));

                        clientFederalTin = clientRow.Field<string>(Fields.FederalTin.Name);

                        string clientDisplayName;
                        // An empty TIN or an individual-format TIN counts as an individual: the
                        // resolved client name is used, cut to at most 500 characters and trimmed.
                        // Any other TIN counts as an organization: the client's Name1 is used,
                        // with EIN and organization identity types.
                        if (String.IsNullOrEmpty(clientFederalTin) || ClientSetupFacade.IsIndividualFederalId(clientFederalTin))
                        {
                            clientDisplayName = IntegrationDataFacade.GetClientNameResolved(clientRow);
                            clientDisplayName = clientDisplayName.Substring(0, Math.Min(500, clientDisplayName.Length)).Trim();
                        }
                        else
                        {
                            clientDisplayName = clientRow.Field<string>(Fields.Name1.Name);
                            idType = TinEin;
                            identityType = IdentityTypeOrganization;
                        }

                        // An empty client name keeps the contact description as the display name.
                        if (!String.IsNullOrEmpty(clientDisplayName))
                        {
                            description = clientDisplayName;
                        }
                    }

                    rules.FindOrCreateStorageThenAddDocumentToSolbenor(manager, feedbackManager, description, contactId, fileCabinet, year, documentName, documentPath, identityType, idType, clientFederalTin, email);
                }
            }

            // Only feedback of error severity is reported. Warnings and other levels collected
            // during the uploads are not shown.
            var errors = feedbackManager.FeedbackCollector.Items.Where(item => item.Severity == FeedbackSeverityLevel.Error).ToList();
            if (errors.Any())
            {
                var messageBuilder = new StringBuilder(Environment.NewLine);
                int count = 0;
                foreach (var error in errors)
                {
                    count++;
                    // At most ten error lines are shown. With fifteen errors, the message lists
                    // ten and then "...".
                    if (count > 10)
                    {
                        messageBuilder.AppendLine("...");
                        break;
                    }

                    messageBuilder.AppendLine(error.Text);
                }

                string messageText = CurrentCulture.Format(ReportStrings.MessageFormat_DidNotSendSelectionsToDraleRen, messageBuilder, ReportUtility.BrandDraleRen);
                ReportOutputManager.ShowErrorMessageBox(messageText, _reportOutputSender);
            }

            // Reached only after the login succeeded, so the temporary files are deleted whether
            // or not individual uploads failed.
            DeleteTempFiles(_draleRenReports, ReportExportDestination.DraleRen);
        }

        /// <summary>
        /// Maps each queued report's invoice key to its temporary path and to the report itself,
        /// then updates the client and portal mappings and builds online invoices. Invoices with
        /// errors are listed, and the user may print those reports instead. The rest are sent in
        /// one call. A setup failure, an empty invoice list or a service error each ends with an
        /// error message.
        /// </summary>
        private void OutputFinalize_OnlineBillPay()
        {
            if (_onlineBillPayReports == null || !_onlineBillPayReports.Any())
            {
                return;
            }

            // Keys are invoice keys, so a second report for the same invoice replaces the first.
            // Disabled clients contribute their empty placeholder path.
            Dictionary<int, string> onlineCachedReports = new Dictionary<int, string>(_onlineBillPayReports.Count);
            Dictionary<int, CachedGeneratedReport> onlineCachedReportsByInvoice = new Dictionary<int, CachedGeneratedReport>(_onlineBillPayReports.Count);
            foreach (CachedGeneratedReport cachedReport in _onlineBillPayReports)
            {
                Configure.MarkStillActive();

                var invoiceKey = cachedReport.InvoiceKey as int?;
                if (invoiceKey != null)
                {
                    onlineCachedReports[(int)invoiceKey] = cachedReport.PrintInfo.GetTempFilePaths(ReportExportDestination.OnlineBillPay)[0];
                    onlineCachedReportsByInvoice[(int)invoiceKey] = cachedReport;
                }
            }

            int firmKey = _dataServiceOutputThread.License.FirmId;
            DataTable onlineInvoiceTable = OnlineBillPayService.LoadInvoiceTable(onlineCachedReports.Keys);
            // A mapping error cancels the whole send before any invoice is built.
            var setupError = OnlineBillPayOperation.UpdateClientAndPortalMapping(_dataServiceOutputThread, _reportOutputSender.FindForm(), onlineInvoiceTable.AsEnumerable());
            if (setupError != null)
            {
                var messageText = StringFormatter.Format(ReportStrings.Message_NoneOfTheInvoicesWereSentToNetClient, ReportUtility.BrandNetClient)
                                  + Environment.NewLine + Environment.NewLine + ReportStrings.Message_PrintingWasCancelled;
                ReportOutputManager.ShowErrorMessageBox(messageText, _reportOutputSender);
                return;
            }

            List<OnlineInvoice> onlineInvoices = new List<OnlineInvoice>(OnlineBillPayService.CreateOnlineInvoices(firmKey, onlineCachedReports, onlineInvoiceTable));

            // When no online invoice is produced, the user sees the failure message and nothing is
            // sent.
            if (onlineInvoices.Count == 0)
            {
                // Print failure.
                var messageText = StringFormatter.Format(ReportStrings.Message_NoneOfTheInvoicesWereSentToNetClient, ReportUtility.BrandNetClient);
                ReportOutputManager.ShowErrorMessageBox(messageText, _reportOutputSender);
                return;
            }

            List<OnlineInvoice> invoicesToSend = new List<OnlineInvoice>(onlineInvoices.Count);
            StringBuilder errorList = new StringBuilder(Environment.NewLine);

            int errorCount = 0;
            foreach (var onlineInvoice in onlineInvoices)
            {
                if (String.IsNullOrEmpty(onlineInvoice.Error))
                {
                    invoicesToSend.Add(onlineInvoice);
                }
                else
                {
                    errorCount++;
                    // Lists ten errors, adds "..." once at the eleventh, and counts the rest
                    // silently. With thirteen errors the list holds ten lines and one "...".
                    if (errorCount > 10)
                    {
                        if (errorCount == 11)
                        {
                            errorList.AppendLine("...");
                        }

                        continue;
                    }

                    // Rows.Find searches the invoice table's primary key for the ledger entry key.
                    // The row supplies the subtype used to prefix the invoice number.
                    DataRow invoiceRow = onlineInvoiceTable.Rows.Find(onlineInvoice.LedgerEntryKey);
                    errorList.AppendLine(StringFormatter.Format("{0} - {1}", GetInvoiceNumberFormatted(invoiceRow, InvariantCulture.ToString(onlineInvoice.InvoiceNumber)), onlineInvoice.Error));
                }
            }

            if (invoicesToSend.Count != onlineInvoices.Count)
            {
                string messageText = CurrentCulture.Format(ReportStrings.MessageFormat_DidNotSendInvoicesToNetClient, errorList, ReportUtility.BrandNetClient);

                // Because errorOccurred is a constant true, the prompt always uses the hand icon.
                const bool errorOccurred = true;
                if (ReportOutputManager.ShowYesNoMessageBox(messageText, _reportOutputSender, errorOccurred ? MessageBoxIcon.Hand : MessageBoxIcon.None))
                {
                    foreach (var problemInvoice in onlineInvoices.FindAll(i => !String.IsNullOrEmpty(i.Error)))
                    {
                        // The report is looked up by ledger entry key in the dictionary keyed by
                        // invoice key, so these keys must match for the invoice to be reprinted.
                        var reportForInvoice = onlineCachedReportsByInvoice[problemInvoice.LedgerEntryKey];

                        bool outputSuccess = OutputToPrinter(reportForInvoice, _reportOutputSender, _reportOutputSelections.PrinterName, _reportOutputSelections.PrinterSettings, false);
                        if (outputSuccess == false)
                        {
                            break;
                        }
                    }
                }
            }

            // When every online invoice had an error, nothing is sent to the service.
            if (invoicesToSend.Count == 0)
            {
                return;
            }

            bool serviceError = false;
            string serviceErrorMessage = string.Empty;

            var service = new OnlineBillPayService(firmKey);
            try
            {
                // Only argument and Online Bill Pay exceptions are turned into a message. Any
                // other exception leaves the method before the temporary files are deleted.
                service.SendOnlineInvoices(invoicesToSend);
            }
            catch (ArgumentException exc)
            {
                serviceError = true;
                serviceErrorMessage = exc.Message;
            }
            catch (OnlineBillPayException exc)
            {
                serviceError = true;
                serviceErrorMessage = exc.Message;
            }

            // Reached on success and after a caught service error alike, so the files are removed
            // in both cases.
            DeleteTempFiles(_onlineBillPayReports, ReportExportDestination.OnlineBillPay);
            if (serviceError)
            {
                var messageText = StringFormatter.Format(ReportStrings.Message_NoneOfTheInvoicesWereSentToNetClient, ReportUtility.BrandNetClient)
                                  + Environment.NewLine + Environment.NewLine + serviceErrorMessage;
                ReportOutputManager.ShowErrorMessageBox(messageText, _reportOutputSender);
            }
        }

        /// <summary>
        /// Builds one mailing request from the format key and every collected client key, then
        /// generates each mailing report and prints it on the given printer. The printer result is
        /// ignored, so one failed print does not stop the rest.
        /// </summary>
        private void OutputFinalize_PrintClientMailing(object customFormatKey, string printerName, PrinterSettings printerSettings)
        {
            DataSet reportRequest = ReportRequestBuilder.BuildClientMailingRequest(_dataServiceOutputThread, customFormatKey, _mailingClientKeyList);

            ReportOutputManager.OutputReportRequests(_dataServiceOutputThread, reportRequest, _reportBatchManager,
                                                     GenerateType.GeneratePrintExcelNone,
                                                     delegate(CachedGeneratedReport cachedReport)
                                                     {
                                                         OutputToPrinter(cachedReport, _reportOutputSender, printerName, printerSettings, false);
                                                     });
        }

        #endregion Instance Output Report Methods

        #region Instance Output Report Utility Methods

        /// <summary>
        /// Exports the report and adds it to the destination list. It returns false only when no
        /// file was produced, which turns the destination off for the batch. A PDF font failure is
        /// stored in the ref slot and still returns true. Any other exception propagates to the
        /// caller.
        /// </summary>
        private static bool OutputToTemporaryFile(CachedGeneratedReport cachedReport, ref NullReferenceException pdfExportFontException, ref IList<CachedGeneratedReport> reports,
                                                  ReportExportType exportType, ReportExportDestination exportDestination, string destinationFolder, Control control)
        {
            try
            {
                OutputToFile(cachedReport, exportType, exportDestination, destinationFolder, control);

                // The count is read from the destination's list after export. An export that was
                // cancelled or failed silently leaves it at zero.
                int fileCount = cachedReport.PrintInfo.GetTempFilePaths(exportDestination).Count;
                if (fileCount == 0)
                {
                    return false;
                }

                // GoFileRoom, DraleRen and Online Bill Pay must produce exactly one file. A
                // report with more files is logged and left out of the destination list, yet the
                // method still returns true, so the selection stays on.
                if (fileCount > 1
                    && (exportDestination == ReportExportDestination.GoFileRoom || exportDestination == ReportExportDestination.DraleRen || exportDestination == ReportExportDestination.OnlineBillPay))
                {
                    Logger.Warning("Expected exactly one temporary file for GoFileRoom, DraleRen, or Online Bill Pay output.");
                }
                else
                {
                    if (reports == null)
                    {
                        reports = new List<CachedGeneratedReport>();
                    }

                    reports.Add(cachedReport);
                }
            }
            catch (PdfExportFontException exc)
            {
                pdfExportFontException = exc;
            }

            return true;
        }

        /// <summary>
        /// Shared helpers for exporting documents to files and for running output actions while
        /// turning printer exceptions into messages.
        /// </summary>
        private static class OutputUtility
        {
            /// <summary>
            /// Exports to the temporary folder. When a destination folder is given, it checks write
            /// access and moves each file there, recording a PrintToFileResult. It finally adds the
            /// temporary paths to the report's list for the destination. It returns without listing
            /// anything when the document, the temporary folder or the export is missing, or when a
            /// handled error stops it.
            /// </summary>
            internal static void OutputToFile(CachedGeneratedReport cachedReport, ReportExportType exportType, ReportExportDestination exportDestination, string destinationFolder, Control control)
            {
                bool isExcelExport = exportType == ReportExportType.ExcelExport;
                Document document = cachedReport.GetDocumentWithTrialWatermark(isExcelExport);
                if (document == null)
                {
                    return;
                }

                string tempFolderPath = ReportOutputManager.GetTemporaryFolderPath();
                if (tempFolderPath == null)
                {
                    return;
                }

                bool outputToUserLocation = false;
                if (destinationFolder == null)
                {
                    destinationFolder = tempFolderPath;
                }
                else
                {
                    outputToUserLocation = true;
                    try
                    {
                        // A failed access check shows a message. When the message box reports it
                        // handled the error, the export is abandoned; otherwise the exception is
                        // rethrown.
                        DirectoryTools.TestDirectoryReadWritePermission(destinationFolder, "Report_Output");
                    }
                    catch (Exception e)
                    {
                        if (ReportOutputManager.ShowOutputToFileErrorMessageBox(e, control))
                        {
                            return;
                        }
                        throw;
                    }
                }

                // The document is disposed right after export, whether or not files were produced.
                var fileNames = ExportToFile(cachedReport, document, exportType, tempFolderPath, destinationFolder, control);
                document.Dispose();
                if (fileNames == null)
                {
                    return;
                }

                if (outputToUserLocation)
                {
                    // Success turns true after any single file moves. A handled move failure sets
                    // it false and returns before any temporary path is listed.
                    var result = new PrintToFileResult { ExportType = exportType };
                    cachedReport.PrintInfo.PrintToFileResult = result;

                    foreach (string fileName in fileNames)
                    {
                        try
                        {
                            // Each moved file keeps its temporary file name, which
                            // GetTemporaryFilePath already made unique in the destination folder
                            // too.
                            string destinationFileName = Path.Combine(destinationFolder, Path.GetFileName(fileName));
                            result.FileNames.Add(destinationFileName);
                            File.Move(fileName, destinationFileName);
                            result.Success = true;
                        }
                        catch (Exception e)
                        {
                            if (ReportOutputManager.ShowOutputToFileErrorMessageBox(e, control))
                            {
                                result.Success = false;
                                return;
                            }
                            throw;
                        }
                    }
                }

                // The temporary-folder paths are listed even for moved files, so later steps count
                // and clean up by those paths.
                IList<string> tempFileNames = cachedReport.PrintInfo.GetTempFilePaths(exportDestination);
                foreach (var fileName in fileNames)
                {
                    tempFileNames.Add(fileName);
                }
            }

            /// <summary>
            /// Runs the output action and returns true if it completes. Invalid printer and Win32
            /// errors go to the shared handler: when it handles them, the method returns false, and
            /// otherwise they are rethrown. Other exceptions pass through unchanged.
            /// </summary>
            internal static bool OutputToDestinationAndHandlePrintException(Document document, Control control, MethodInvoker outputToDestination)
            {
                // Chooses the error wording from the name of the delegate's method: names
                // containing OutputToFileCabinet get the file cabinet message, and everything else
                // gets the printer message.
                bool outputToFileCabinet = outputToDestination.Method.Name.Contains("OutputToFileCabinet");

                string errorMessage = outputToFileCabinet ? StringFormatter.Format(ReportStrings.Error_FailedToOutputToFileCabinet, ReportUtility.BrandFileCabinet) : ReportStrings.Error_FailedToOutputToPrinter;
                try
                {
                    outputToDestination();
                    return true;
                }
                catch (InvalidPrinterException e)
                {
                    if (!ReportOutputManager.HandlePrintException(e, document, control, errorMessage))
                    {
                        throw;
                    }
                }
                catch (Win32Exception e)
                {
                    if (!ReportOutputManager.HandlePrintException(e, document, control, errorMessage))
                    {
                        throw;
                    }
                }

                return false;
            }

            /// <summary>
            /// Writes the document in the chosen format to a unique temporary path and returns
            /// every file produced, first that path and then, for HTML, any companion files. It
            /// returns null after showing a message when an Excel export is too large or memory
            /// runs out. A null reference inside PDF descriptor writing is rethrown as
            /// PdfExportFontException.
            /// </summary>
            private static List<string> ExportToFile(CachedGeneratedReport cachedReport, Document document, ReportExportType exportType, string temporaryFolder, string destinationFolder, Control control)
            {
                bool isExcelExport = exportType == ReportExportType.ExcelExport;

                // Create the output file.
                string tempPath = GetTemporaryFilePath(cachedReport, exportType, destinationFolder, temporaryFolder);
                // Starts with the main file, so every successful export returns at least one path.
                List<string> fileNames = new List<string> { tempPath };

                try
                {
                    if (isExcelExport)
                    {
                        // Excel output goes to a single sheet, and row heights follow their
                        // content.
                        var xlsExport = new XlsExport();
                        xlsExport.AutoRowHeight = true;
                        xlsExport.MultiSheet = false;
                        xlsExport.Export(document, tempPath);
                    }
                    else if (exportType == ReportExportType.HTMLExport)
                    {
                        var htmlExport = new DataDynamics.ActiveReports.Export.Html.HtmlExport();
                        // A frameset page is created only when the document has bookmarks, so that
                        // they can be navigated.
                        htmlExport.CreateFramesetPage = document.Bookmarks.Count > 0;
                        htmlExport.IncludePageMargins = true;
                        htmlExport.Title = cachedReport.ReportTitle;
                        htmlExport.Export(document, tempPath);
                        string filenameWithoutSuffix = Path.GetFileNameWithoutExtension(tempPath);
                        // Companion files are found in the temporary folder by the main file's
                        // base name, so the pattern for "Report_.ext" is "Report_*.*", and the
                        // main file itself is excluded.
                        string[] sourceFilesFound = Directory.GetFiles(temporaryFolder, filenameWithoutSuffix + "*.*");
                        foreach (var sourceFileFound in sourceFilesFound.Where(sourceFileFound => sourceFileFound != tempPath))
                        {
                            fileNames.Add(sourceFileFound);
                        }
                    }
                    else if (exportType == ReportExportType.PDFExport)
                    {
                        var pdfExport = new DataDynamics.ActiveReports.Export.Pdf.PdfExport();
                        // The PDF metadata takes the application name and the staff id from the
                        // current authorization, and the title from the report.
                        pdfExport.Options.Application = ServiceManager.CurrentAuthorization.ApplicationName;
                        pdfExport.Options.Author = ServiceManager.CurrentAuthorization.StaffId;
                        pdfExport.Options.Title = cachedReport.ReportTitle;
                        pdfExport.Export(document, tempPath);
                    }
                    else if (exportType == ReportExportType.RTFExport)
                    {
                        var rtfExport = new DataDynamics.ActiveReports.Export.Rtf.RtfExport();
                        rtfExport.Export(document, tempPath);
                    }
                    else if (exportType == ReportExportType.TextExport)
                    {
                        var textExport = new DataDynamics.ActiveReports.Export.Text.TextExport();
                        textExport.Export(document, tempPath);
                    }
                    else if (exportType == ReportExportType.TIFFExport)
                    {
                        var tiffExport = new DataDynamics.ActiveReports.Export.Tiff.TiffExport();
                        tiffExport.Export(document, tempPath);
                    }
                }
                catch (ArgumentOutOfRangeException exc)
                {
                    // Only this specific stack trace from Excel cell addressing is treated as a
                    // document too large for Excel. Every other out-of-range error is rethrown.
                    if (isExcelExport && ReportUtility.StackTraceStartsWith(exc, "DataDynamics.SpreadBuilder.DDSheet.Cell(Int32 iRow, Int32 iColumn)"))
                    {
                        ReportOutputManager.ShowOutputToFileErrorMessageBox(ReportStrings.Error_TheDocumentIsTooLarge, control);
                        return null;
                    }

                    throw;
                }
                catch (NullReferenceException exc)
                {
                    // A PDF null reference whose stack trace contains WriteDescriptor becomes
                    // PdfExportFontException, which OutputToTemporaryFile records instead of
                    // failing.
                    if (exportType == ReportExportType.PDFExport && ReportUtility.StackTraceContains(exc, "WriteDescriptor", true))
                    {
                        // ReSharper disable ThrowingSystemException
                        throw new PdfExportFontException(exc);
                    }
                    throw;
                }
                catch (OutOfMemoryException)
                {
                    ReportOutputManager.ShowOutputToFileErrorMessageBox(ReportStrings.Error_ThereIsNotEnoughMemory, control);
                    return null;
                }

                return fileNames;
            }

            /// <summary>
            /// Builds a temporary path from the report title, with invalid file name characters and
            /// the path-list separator removed. It adds " (2)", " (3)" and so on until the name is
            /// free in both the temporary and the destination folder. For example, if "Aged AR.pdf"
            /// exists in the destination, it returns "Aged AR (2).pdf" in the temporary folder.
            /// HTML names use "_." before the extension, as in "Aged AR_.ext".
            /// </summary>
            private static string GetTemporaryFilePath(CachedGeneratedReport cachedReport, ReportExportType exportType, string destinationFolder, string temporaryFolder)
            {
                string fileExtension = ReportExportTypes.GetFileExtension(exportType);
                if (fileExtension.Length == 0)
                {
                    // An export type without a known extension cannot be written, so it throws
                    // NotSupportedException.
                    throw new NotSupportedException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_OutputToFileCannotHandleExportType, exportType));
                }

                string periodPlusExtension = exportType == ReportExportType.HTMLExport ? "_." : ".";
                StringBuilder fileName = new StringBuilder(cachedReport.ReportTitle);
                DirectoryTools.RemoveInvalidFileNameCharacters(fileName);
                string baseName = fileName.ToString().Replace(Path.PathSeparator.ToString(), String.Empty);
                string baseTempPath = Path.Combine(temporaryFolder, baseName);
                string baseDestinationPath = Path.Combine(destinationFolder, baseName);
                int fileNameIndex = 1;
                string tempPath = baseTempPath + periodPlusExtension + fileExtension;
                string destinationPath = baseDestinationPath + periodPlusExtension + fileExtension;
                // Both folders are checked, so a moved file cannot overwrite an existing file in
                // the user's folder.
                while (File.Exists(tempPath) || File.Exists(destinationPath))
                {
                    string fileNameSuffix = InvariantCulture.Format(" ({0})", ++fileNameIndex);
                    tempPath = baseTempPath + fileNameSuffix + periodPlusExtension + fileExtension;
                    destinationPath = baseDestinationPath + fileNameSuffix + periodPlusExtension + fileExtension;
                }

                return tempPath;
            }
        }

        #endregion Instance Output Report Utility Methods

        #region Instance File Utility Methods

        /// <summary>
        /// Flattens every report's temporary paths for one destination, including empty placeholder
        /// entries.
        /// </summary>
        [NotNull]
        private static IEnumerable<string> GetTempFilePaths([NotNull]IEnumerable<CachedGeneratedReport> reports, ReportExportDestination exportDestination)
        {
            return reports.SelectMany(report => report.PrintInfo.GetTempFilePaths(exportDestination)).Select(path => path);
        }

        /// <summary>
        /// Deletes every listed temporary file for the destination, skipping the empty Online Bill
        /// Pay placeholders. The lists themselves are left unchanged.
        /// </summary>
        private static void DeleteTempFiles([NotNull]IEnumerable<CachedGeneratedReport> reports, ReportExportDestination exportDestination)
        {
            var paths = reports.SelectMany(report => report.PrintInfo.GetTempFilePaths(exportDestination));
            foreach (var tempFile in paths.Where(path => !string.IsNullOrEmpty(path)))
            {
                DirectoryTools.DeleteFileSafely(tempFile);
            }
        }

        #endregion Instance File Utility Methods

        #region Instance To Be Re-factored Methods

        private static void LogWarningCouldNotCreateAutomaticInvoiceLink(CachedGeneratedReport report, string destination)
        {
            // Writes "unknown" when the report has no title.
            TelveTro.Common.Log.Logger.Warning(StringFormatter.Format("Could not create automatic invoice link to {0} for: {1}", destination, report.ReportTitle ?? "unknown"));
        }

        /// <summary>
        /// CurrentPeriodEnd and CurrentYearEnd take the firm's period-end and year-end dates. Any
        /// other file-by type uses the report's own date.
        /// </summary>
        private static DateTime GetFileByDateForDocumentStorage(CachedGeneratedReport cachedReport, ReportFileByType fileByType)
        {
            switch (fileByType)
            {
                case ReportFileByType.CurrentPeriodEnd: return FirmSettings.Instance.PeriodEndDate;
                case ReportFileByType.CurrentYearEnd: return FirmSettings.Instance.YearEndDate;
                default: return cachedReport.ReportDate;
            }
        }

        /// <summary>
        /// Returns null and records a folder error when the parent container id is empty. Otherwise
        /// it finds or creates the named folder inside that container.
        /// </summary>
        private static string FindOrCreateFolderInDraleRen(PrintToSolbenorRules printToSolbenorRules, IPrintToDraleRenCredentialManager credentialManager, IDraleRenErrorHandler feedbackManager, string containerId, string folderName)
        {
            if (String.IsNullOrEmpty(containerId))
            {
                PrintToSolbenorRules.AddFeedbackForFolderError(feedbackManager, folderName, null);
                return null;
            }

            return printToSolbenorRules.FindOrCreateFolder(credentialManager, feedbackManager, SolbenorFolderType, containerId, folderName);
        }

        /// <summary>
        /// Reads the contact's primary phone and extension and formats them together with
        /// GetFormattedPhone.
        /// </summary>
        private static string GetPrimaryPhone(IDataService dataService, int contactKey)
        {
            Tuple<string, string> primaryPhoneExt = Contact.GetPrimaryPhone(dataService, contactKey);
            return GetFormattedPhone(primaryPhoneExt.Item1, primaryPhoneExt.Item2);
        }

        /// <summary>
        /// A null phone or extension counts as empty. A non-blank extension is formatted with the
        /// resource pattern and appended after a space; a blank extension adds nothing, so a phone
        /// alone is returned unchanged.
        /// </summary>
        private static string GetFormattedPhone(string phone, string extension)
        {
            phone = phone ?? string.Empty;
            extension = extension ?? string.Empty;

            return StringFormatter.Format("{0}{1}", phone, extension.Trim().Length > 0 ? " " + StringFormatter.Format(ReportStrings.CCReceipt_Format_PhoneExtension, extension) : string.Empty);
        }

        #endregion Instance To Be Re-factored Methods

        #endregion Instance Methods

        #region Object Model

        /// <summary>
        /// Wraps the original null reference with an empty message, so that OutputToTemporaryFile
        /// can catch PDF font failures apart from other null references.
        /// </summary>
        [Serializable]
// ReSharper disable ClassNeverInstantiated.Local
        private class PdfExportFontException : NullReferenceException
// ReSharper restore ClassNeverInstantiated.Local
        {
            internal PdfExportFontException(NullReferenceException e)
                : base(String.Empty, e)
            { }
        }

        #endregion Object Model
    }
}
