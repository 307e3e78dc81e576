/*
 * Loads the current staff member's saved print options and fills the lists behind the form's
 * drop-downs. It also turns the owning form's control state into a ReportOutputSelections object
 * and writes that state back as a database row. OnLoad must run before SavedPrintOptions, because
 * OnLoad creates the data set, adapter and table that the save reuses. The file cabinet server
 * object is created once, in the constructor. When it cannot be created it stays null:
 * HideFileCabinetControls then reports true, and no FileCabinet location rows are added. Every
 * value is read from or written to the form's controls, so the form and this helper share all
 * selection state.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.Practice.AppCommon.Constants;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Reports.ReportOutput
{
    public partial class PrintOptionsForm
    {
        private partial class PrintOptionsUtility
        {
            /// <summary>
            /// Owning form whose private controls and flags are read and written directly by every
            /// method here.
            /// </summary>
            private readonly PrintOptionsForm _form;

            /// <summary>
            /// Null when write access is unavailable or the server failed while being probed. Every
            /// file cabinet step checks this for null before using it.
            /// </summary>
            private readonly Galsatix.ServerApplicationClass _fileCabinetServerApplication;

            /// <summary>
            /// Created in OnLoad and bound to the "Print_Option" table. It is used only for the
            /// initial fill.
            /// </summary>
            private ICommonDataAdapter _dataAdapter;

            /// <summary>
            /// Holds the current staff member's print option rows. It is created in OnLoad and
            /// passed whole to the data service update in SavedPrintOptions.
            /// </summary>
            private DataSet _printOptionsDataSet;

            /// <summary>
            /// The "Print_Option" table inside the data set. SavedPrintOptions treats its first row
            /// as the staff member's single saved record.
            /// </summary>
            private DataTable _printOptionsTable;

            /// <summary>
            /// Captured once, when the helper is constructed, from the current service manager. The
            /// fill and the update use this instance.
            /// </summary>
            private readonly TelveTro.PracticeSchema.IDataService _dataService = TelveTro.PracticeSchema.ServiceManager.CurrentDataService;

            #region Constructor and Events

            /// <summary>
            /// Probes the file cabinet server right away, so HideFileCabinetControls is known
            /// before the form loads.
            /// </summary>
            internal PrintOptionsUtility(PrintOptionsForm form)
            {
                _form = form;
                _fileCabinetServerApplication = GetFileCabinetServerApplication();
            }

            internal bool HideFileCabinetControls => _fileCabinetServerApplication == null;

            /// <summary>
            /// Order matters here: the schema and rows are loaded first, then the drop-down
            /// sources, then the saved values. Only after that does each output checkbox get
            /// switched off where its feature is unavailable, so a saved true cannot re-enable a
            /// hidden output.
            /// </summary>
            internal void OnLoad()
            {
                // The default file destination depends on the virtual office flag. It is set
                // before the saved values are loaded.
                _form._fileDestinationUltraTextEditor.Text = ZenlelixEnvironment.ZenlelixVirtualOffice ? @"Y:\" : @"C:\";
                _printOptionsDataSet = InvariantCulture.NewDataSet(null);
                // The schema must be applied before the fill, so the table has its columns and
                // types even when the staff member has no saved row.
                PrintOptionEntity.Instance.FillSchema(_printOptionsDataSet);
                _dataAdapter = _dataService.CreateDataAdapter(_printOptionsDataSet, "Print_Option",
                    null);
                // The filter restricts the fill to rows whose staff key matches the signed-in
                // staff member.
                _dataAdapter.Fill(_printOptionsDataSet,
                    Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey);
                _printOptionsTable = _printOptionsDataSet.Tables["Print_Option"];

                // The printer list is fetched once and shared by the data source load, the value
                // load and the printer check.
                var installedPrinters = ReportOutputManager.GetInstalledPrinters(_form);
                LoadOptionDataSource(installedPrinters);
                LoadOptionValues(installedPrinters);

                // With no installed printers, the printer, label and letter outputs are all
                // unchecked and disabled, whatever was saved.
                if (!ReportOutputManager.GotInstalledPrinters(installedPrinters))
                {
                    _form._printerOutputUltraCheckEditor.Checked = false;
                    _form._printerOutputUltraCheckEditor.Enabled = false;
                    _form._printerLabelOutputUltraCheckEditor.Checked = false;
                    _form._printerLabelOutputUltraCheckEditor.Enabled = false;
                    _form._printerLetterOutputUltraCheckEditor.Checked = false;
                    _form._printerLetterOutputUltraCheckEditor.Enabled = false;
                }

                if (_form._hideFileCabinetControls)
                {
                    _form._fileCabinetOutputUltraCheckEditor.Checked = false;
                    _form._fileCabinetOutputUltraCheckEditor.Enabled = false;
                }

                if (_form._hideGoFileRoomControls)
                {
                    _form._goFileRoomOutputUltraCheckEditor.Checked = false;
                    _form._goFileRoomOutputUltraCheckEditor.Enabled = false;
                }
                else
                {
                    // Called only when GoFileRoom output stays available, so its output type list
                    // is adjusted for that destination. The same pattern follows for DraleRen.
                    HideReportExportTypesHtmlAndTiff(_form._goFileRoomOutputTypeDropDown);
                }

                if (_form._hideDraleRenControls)
                {
                    _form._draleRenOutputUltraCheckEditor.Checked = false;
                    _form._draleRenOutputUltraCheckEditor.Enabled = false;
                }
                else
                {
                    HideReportExportTypesHtmlAndTiff(_form._draleRenOutputTypeDropDown);
                }

                if (_form._hideEmailControls)
                {
                    _form._emailOutputUltraCheckEditor.Checked = false;
                    _form._emailOutputUltraCheckEditor.Enabled = false;
                }

                if (_form._hideOnlineBillPayControls)
                {
                    _form._onlineBillPayOutputUltraCheckEditor.Checked = false;
                    _form._onlineBillPayOutputUltraCheckEditor.Enabled = false;
                }
            }

            /// <summary>
            /// Builds a fresh result on each call, setting values only for outputs whose checkbox
            /// is ticked, so fields of unticked outputs keep their defaults.
            /// </summary>
            internal ReportOutputSelections GetReportOutputSelections()
            {
                var result = new ReportOutputSelections();

                // The printer name and settings are copied whenever a printer is chosen, even if
                // printer output itself is not ticked.
                if (!PrintOptionsForm.IsDropDownListValueNullOrBlankString(_form._printerDropDownList))
                {
                    result.PrinterName = (string) _form._printerDropDownList.Value;
                    result.PrinterSettings = _form._printerSettings;
                }

                if (_form._printerOutputUltraCheckEditor.Checked)
                {
                    // Radio index 2 takes the typed page range, and index 1 takes the current page
                    // as invariant text (current page 7 gives "7"). Any other index, including 0,
                    // gives an empty string.
                    var pages = _form._printerPageRangeRadioButtons.SelectedIndex switch
                    {
                        2 => _form._printerPageRangePagesUltraTextEditor.Text,
                        1 => InvariantCulture.ToString(_form._currentPage),
                        _ => string.Empty
                    };

                    result.PrinterSelected = true;
                    result.PrinterPages = pages;
                    // Convert.ToInt16 turns the numeric value into a short copy count. It throws
                    // OverflowException above 32767.
                    result.PrinterCopies = Convert.ToInt16(_form._printerNumberOfCopiesNumericUpDown.Value);
                    result.PrinterCollate = _form._printerCollateUltraCheckEditor.Checked;

                    // Labels and letters are read only inside the printer branch, so they are
                    // never selected when printer output is off.
                    if (_form.IsPrintLabelsSelectedByUser())
                    {
                        result.LabelSelected = true;
                        result.LabelFormatKey = _form._printerLabelTypeDropDownList.Value;
                        result.LabelPrinterName = (string) _form._printerLabelPrinterDropDownList.Value;
                        result.LabelPrinterSettings = _form._labelPrinterSettings;
                    }

                    if (_form.IsPrintLettersSelectedByUser())
                    {
                        result.LetterSelected = true;
                        result.LetterFormatKey = _form._printerLetterTypeDropDownList.Value;
                    }
                }

                if (_form._fileCabinetOutputUltraCheckEditor.Checked)
                {
                    result.FileCabSelected = true;
                    result.FileCabLocation = (string) _form._fileCabinetDropDownList.Value;
                    // Cleared first so it stays null when the firm/client controls are hidden,
                    // instead of carrying a value from elsewhere.
                    result.FileCabContactKey = null;
                    result.FileCabFileByType = (ReportFileByType) _form._fileCabinetFileByUltraOptionSet.Value;
                    result.FileCabCreateLink = IsCreateLinkChecked(_form._fileCabinetCreateLinkCheckEditor);

                    if (!_form._hideFileCabinetFirmClientControls)
                    {
                        // Firm data resolves the chosen staff member's contact key, and client
                        // data resolves the chosen client's contact key.
                        result.FileCabContactKey =
                            _form.FileCabinetIsFirmData
                                ? Contact.GetStaffContactKey(_dataService, _form._fileCabinetStaffSearchTextBox.Key)
                                : Contact.GetClientContactKey(_dataService, _form._fileCabinetClientSearchTextBox.Key);
                    }
                }

                if (_form._goFileRoomOutputUltraCheckEditor.Checked)
                {
                    result.GoFileRoomSelected = true;
                    result.GoFileRoomOutputType = (ReportExportType) _form._goFileRoomOutputTypeDropDown.Value;
                    result.GoFileRoomCreateLink = IsCreateLinkChecked(_form._goFileRoomCreateLinkCheckEditor);
                }

                if (_form._draleRenOutputUltraCheckEditor.Checked)
                {
                    result.DraleRenSelected = true;
                    result.DraleRenOutputType = (ReportExportType) _form._draleRenOutputTypeDropDown.Value;
                    // Starts null, and stays null when the firm/client controls are hidden.
                    result.DraleRenContactKey = null;
                    result.DraleRenFileByType = (ReportFileByType) _form._draleRenFileByUltraOptionSet.Value;
                    result.DraleRenCreateLink = IsCreateLinkChecked(_form._draleRenCreateLinkCheckEditor);

                    if (!_form._hideDraleRenFirmClientControls)
                    {
                        // For Solbenor, firm data carries no contact key; only a client choice
                        // resolves one.
                        result.DraleRenContactKey =
                            _form.DraleRenIsFirmData
                                ? null
                                : Contact.GetClientContactKey(_dataService, _form._draleRenClientSearchTextBox.Key);
                    }
                }

                if (_form._fileOutputUltraCheckEditor.Checked)
                {
                    result.FileSelected = true;
                    result.FileOutputType = (ReportExportType) _form._fileOutputTypeDropDownList.Value;
                    result.FileDestination = _form._fileDestinationUltraTextEditor.Text;
                    result.FileCreateLink = IsCreateLinkChecked(_form._fileCreateLinkFileCheckEditor);
                }

                if (_form._emailOutputUltraCheckEditor.Checked)
                {
                    result.EmailSelected = true;
                    result.EmailOutputType = (ReportExportType) _form._emailOutputTypeDropDownList.Value;
                    result.EmailSaveDrafts = _form._emailSaveDraftsUltraCheckEditor.Checked;
                    // Recipients are null, not empty text, when the recipient controls are hidden.
                    result.EmailRecipients =
                        _form._hideEmailRecipientsControls ? null : _form._emailRecipientsUltraTextEditor.Text;
                }

                if (_form.IsOnlineBillPaySelectedByUser())
                {
                    result.OnlineBillPaySelected = true;
                }

                return result;
            }

            /// <summary>
            /// Returns false without touching the row if validation fails, and false if the
            /// database update reports errors. It returns true only after a clean update.
            /// </summary>
            internal bool SavedPrintOptions()
            {
                if (!ValidatedPrintOptions())
                {
                    return false;
                }

                // An existing first row is reused and updated in place. Otherwise a new detached
                // row is built and added only after all its columns are set.
                var row = _printOptionsTable.Rows.Count == 0 ? _printOptionsTable.NewRow() : _printOptionsTable.Rows[0];

                // The staff key is filled only when empty, which happens on a new row, so an
                // existing row's owner is never replaced.
                if (row[PrintOptionEntity.StaffKey] == DBNull.Value)
                {
                    row[PrintOptionEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
                }

                row[PrintOptionEntity.OutputToPrinter] = _form._printerOutputUltraCheckEditor.Checked;
                // Null drop-down values are stored as empty strings for names and as DBNull for
                // keys. This keeps the columns free of CLR null, which a DataRow does not accept.
                row[PrintOptionEntity.PrinterName] = _form._printerDropDownList.Value ?? string.Empty;
                row[PrintOptionEntity.NumberOfCopies] = _form._printerNumberOfCopiesNumericUpDown.Value;
                row[PrintOptionEntity.CollateCopies] = _form._printerCollateUltraCheckEditor.Checked;
                row[PrintOptionEntity.OutputLabelsToPrinter] = _form._printerLabelOutputUltraCheckEditor.Checked;
                row[PrintOptionEntity.LabelReportDefinitionKey] = _form._printerLabelTypeDropDownList.Value ?? DBNull.Value;
                row[PrintOptionEntity.LabelPrinterName] = _form._printerLabelPrinterDropDownList.Value ?? string.Empty;
                row[PrintOptionEntity.OutputLettersToPrinter] = _form._printerLetterOutputUltraCheckEditor.Checked;
                row[PrintOptionEntity.LetterReportDefinitionKey] =
                    _form._printerLetterTypeDropDownList.Value ?? DBNull.Value;

                // The file cabinet keys are read into locals so the null coalescing below works on
                // one read of each control.
                var fileCabFileLocation = _form._fileCabinetDropDownList.Value;
                var fileCabStaffKey = _form._fileCabinetStaffSearchTextBox.Key;
                var fileCabClientKey = _form._fileCabinetClientSearchTextBox.Key;

                row[PrintOptionEntity.OutputToFcs] = _form._fileCabinetOutputUltraCheckEditor.Checked;
                row[PrintOptionEntity.FcsDataLocation] = fileCabFileLocation ?? string.Empty;
                row[PrintOptionEntity.FcsFirmData] = _form.FileCabinetIsFirmData;
                row[PrintOptionEntity.FcsStaffKey] = fileCabStaffKey ?? DBNull.Value;
                row[PrintOptionEntity.FcsClientKey] = fileCabClientKey ?? DBNull.Value;
                row[PrintOptionEntity.FcsFileByType] = _form._fileCabinetFileByUltraOptionSet.Value;
                row[PrintOptionEntity.FcsCreateLink] = _form._fileCabinetCreateLinkCheckEditor.Checked;
                row[PrintOptionEntity.OutputToGofileroom] = _form._goFileRoomOutputUltraCheckEditor.Checked;
                row[PrintOptionEntity.GofileroomOutputType] = _form._goFileRoomOutputTypeDropDown.Value;
                row[PrintOptionEntity.GofileroomCreateLink] = _form._goFileRoomCreateLinkCheckEditor.Checked;
                row[PrintOptionEntity.OutputToDraleRen] = _form._draleRenOutputUltraCheckEditor.Checked;
                row[PrintOptionEntity.DraleRenOutputType] = _form._draleRenOutputTypeDropDown.Value;
                row[PrintOptionEntity.DraleRenFirmData] = _form.DraleRenIsFirmData;
                row[PrintOptionEntity.DraleRenClientKey] = _form._draleRenClientSearchTextBox.Key ?? DBNull.Value;
                row[PrintOptionEntity.DraleRenFileByType] = _form._draleRenFileByUltraOptionSet.Value;
                row[PrintOptionEntity.DraleRenCreateLink] = _form._draleRenCreateLinkCheckEditor.Checked;
                row[PrintOptionEntity.OutputToFile] = _form._fileOutputUltraCheckEditor.Checked;
                row[PrintOptionEntity.FileOutputType] = _form._fileOutputTypeDropDownList.Value;
                row[PrintOptionEntity.FileDestination] = _form._fileDestinationUltraTextEditor.Text;
                row[PrintOptionEntity.FileCreateLink] = _form._fileCreateLinkFileCheckEditor.Checked;
                row[PrintOptionEntity.OutputToEmail] = _form._emailOutputUltraCheckEditor.Checked;
                row[PrintOptionEntity.EmailOutputType] = _form._emailOutputTypeDropDownList.Value;
                row[PrintOptionEntity.EmailSaveDrafts] = _form._emailSaveDraftsUltraCheckEditor.Checked;
                row[PrintOptionEntity.EmailRecipients] = _form._emailRecipientsUltraTextEditor.Text;
                row[PrintOptionEntity.OutputToOnlineBillPay] = _form._onlineBillPayOutputUltraCheckEditor.Checked;

                // A new row is still Detached at this point and has to be added so the update
                // inserts it. A reused row is already in the table and is updated.
                if (row.RowState == DataRowState.Detached)
                {
                    _printOptionsTable.Rows.Add(row);
                }

                _dataService.Update(_printOptionsDataSet);

                // Update reports failures as row errors on the data set. The message is built from
                // those errors, then the errors are cleared so the next save attempt starts clean.
                if (_printOptionsDataSet.HasErrors)
                {
                    var errorMessage = ReportGUIPresenter.GetErrorMessage(_printOptionsDataSet,
                        ReportStrings.Error_AttemptingPrintOptionsSave);
                    ReportUtility.ShowErrorMessageBox(_form.FindForm(),
                        StringFormatter.Format(ReportStrings.ErrorFormat_FailedToSaveThePrintOptions, errorMessage));
                    DataSetTools.ClearErrors(_printOptionsDataSet);
                    return false;
                }

                return true;
            }

            #endregion          

            #region Private methods
           

            /// <summary>
            /// Prefers the saved location when that directory still exists. Otherwise it falls back
            /// to the server's data directory. Returns null when there is no server, whatever the
            /// row holds.
            /// </summary>
            private object GetFileCabinetLocation(DataRow printOptionsRow)
            {
                object result = null;

                if (_fileCabinetServerApplication != null)
                {
                    // The null row, DBNull and missing-directory checks come first, so the string
                    // cast and Directory.Exists never see a null or DBNull value.
                    if (printOptionsRow == null || printOptionsRow[PrintOptionEntity.FcsDataLocation] == DBNull.Value ||
                        !Directory.Exists((string) printOptionsRow[PrintOptionEntity.FcsDataLocation]))
                    {
                        result = _fileCabinetServerApplication.getDataDirectory();
                    }
                    else
                    {
                        result = printOptionsRow[PrintOptionEntity.FcsDataLocation];
                    }
                }

                return result;
            }

            /// <summary>
            /// Returns a working server only if both probe calls succeed. Otherwise it returns
            /// null, and for access violations and SEH failures it first tells the form about a
            /// temporary file cabinet error.
            /// </summary>
            private Galsatix.ServerApplicationClass GetFileCabinetServerApplication()
            {
                if (FileCabinet.WriteAccessAvailable)
                {
                    try
                    {
                        var serverApplication = new Galsatix.ServerApplicationClass();
                        // The results of both calls are discarded. The calls make a failing server
                        // throw here, inside the try, instead of later while loading the form.
                        serverApplication.getDatapathList();
                        serverApplication.getDataDirectory();

                        return serverApplication;
                    }
                    catch (COMException)
                    {
                        // nothing we can do if the server chokes, return null.
                    }
                    catch (FileNotFoundException)
                    {
                        // nothing we can do if the server chokes, return null.
                    }
                    catch (AccessViolationException)
                    {
                        _form.HandleTemporaryFileCabinetError();
                    }
                    catch (SEHException)
                    {
                        _form.HandleTemporaryFileCabinetError();
                    }
                }

                return null;

            }

            /// <summary>
            /// Adds one root row to the form's data source and fills its child bands: Printers,
            /// LabelTypes, LetterTypes, FileCabinet and ExportTypes. Each band gets rows only when
            /// its feature is available, except ExportTypes, which always gets all six entries.
            /// </summary>
            private void LoadOptionDataSource(
                System.Drawing.Printing.PrinterSettings.StringCollection installedPrinters)
            {
                // A single root row anchors every child band, so the drop-downs bind to that row's
                // children.
                var root = _form._ultraDataSource.Rows.Add();

                if (ReportOutputManager.GotInstalledPrinters(installedPrinters))
                {
                    var printerRows = root.GetChildRows("Printers");

                    foreach (string installedPrinter in installedPrinters)
                    {
                        var row = printerRows.Add();
                        row["PrinterName"] = installedPrinter;
                    }
                }

                // Label and letter types are loaded only when client mailing controls are shown.
                // Labels take two report categories, and letters pass the same category twice.
                if (!_form._hidePrinterClientMailingControls)
                {
                    var data = ReportGUIPresenter.LoadLabelsAndLettersAndOptions();
                    LoadClientMailingTypeData(data, root, "LabelTypes", (TelveTro.PracticeSchema.Enumerations.ReportCategory.ContactLabel),
                        (TelveTro.PracticeSchema.Enumerations.ReportCategory.ContactLabelCrm));
                    LoadClientMailingTypeData(data, root, "LetterTypes", (TelveTro.PracticeSchema.Enumerations.ReportCategory.ContactLetter),
                        (TelveTro.PracticeSchema.Enumerations.ReportCategory.ContactLetter));
                }

                if (_fileCabinetServerApplication != null)
                {
                    var fileCabinetRows = root.GetChildRows("FileCabinet");
                    var datapathList = _fileCabinetServerApplication.getDatapathList();

                    // An empty path list falls back to one row holding the server's data
                    // directory.
                    if (datapathList.Length == 0)
                    {
                        var row = fileCabinetRows.Add();
                        row["Location"] = _fileCabinetServerApplication.getDataDirectory();
                    }
                    else
                    {
                        // The list is tab-separated, and empty pieces are skipped. For example,
                        // "P1\tP2\t" gives the rows P1 and P2 and no blank row.
                        var paths = datapathList.Split('\t');

                        foreach (var path in paths)
                        {
                            if (path.Length > 0)
                            {
                                var row = fileCabinetRows.Add();
                                row["Location"] = path;
                            }
                        }
                    }
                }

                var exportTypeRows = root.GetChildRows("ExportTypes");
                // The six export types are added in a fixed order, with their display strings.
                // OnLoad's call to HideReportExportTypesHtmlAndTiff runs afterwards, on the
                // GoFileRoom and DraleRen lists only.
                AddReportExportType(exportTypeRows, ReportExportType.PDFExport,
                    ReportStrings.PrintOptionsForm_ExportType_PDF);
                AddReportExportType(exportTypeRows, ReportExportType.HTMLExport,
                    ReportStrings.PrintOptionsForm_ExportType_HTML);
                AddReportExportType(exportTypeRows, ReportExportType.RTFExport,
                    ReportStrings.PrintOptionsForm_ExportType_RTF);
                AddReportExportType(exportTypeRows, ReportExportType.TextExport,
                    ReportStrings.PrintOptionsForm_ExportType_TXT);
                AddReportExportType(exportTypeRows, ReportExportType.TIFFExport,
                    ReportStrings.PrintOptionsForm_ExportType_TIFF);
                AddReportExportType(exportTypeRows, ReportExportType.ExcelExport,
                    ReportStrings.PrintOptionsForm_ExportType_XLS);
            }

            #endregion
        }
    }
}
