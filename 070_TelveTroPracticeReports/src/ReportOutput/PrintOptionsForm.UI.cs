/*
 * Fills the print-options form's output controls from the first row of a stored options table, or
 * from fixed defaults when that table is empty, and later checks the user's choices before any
 * output is made. LoadOptionValues writes into controls owned by the enclosing form through _form,
 * then calls the form's printer checked-changed handler so dependent controls reflect the loaded
 * state. ValidatedPrintOptions reads the same controls back, testing each enabled output kind in
 * turn (printer, file cabinet, DraleRen, file, email) and stopping at the first problem. Static
 * helpers fill drop-down data rows with client-based mailing layouts and export types, and hide
 * the HTML and TIFF export rows.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.TableModules;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using ReportExportType = TelveTro.Practice.AppCommon.Constants.ReportExportType;

namespace TelveTro.Practice.Reports.ReportOutput
{
	public partial class PrintOptionsForm
	{
		private partial class PrintOptionsUtility
		{
			private void LoadOptionValues(PrinterSettings.StringCollection installedPrinters)
			{
				// Only the first row of the options table is used; an empty table gives null and
				// selects the defaults branch.
				var row = _printOptionsTable.Rows.Count == 0 ? null : _printOptionsTable.Rows[0];

				if (row == null)
				{
					// Defaults turn printer output on with one collated copy, leave every other
					// output off and choose PDF as each export type; label and letter types are
					// not set here and get the first-row fallback at the end of the method.
					_form._printerOutputUltraCheckEditor.Checked = true;
					_form._printerDropDownList.Value = ReportOutputManager.GetPrinterName(installedPrinters, null, PrintOptionEntity.PrinterName);
					_form._printerNumberOfCopiesNumericUpDown.Value = 1;
					_form._printerCollateUltraCheckEditor.Checked = true;

					_form._printerLabelOutputUltraCheckEditor.Checked = false;
					_form._printerLabelPrinterDropDownList.Value = ReportOutputManager.GetPrinterName(installedPrinters, null, PrintOptionEntity.LabelPrinterName);

					_form._printerLetterOutputUltraCheckEditor.Checked = false;

					_form._fileCabinetOutputUltraCheckEditor.Checked = false;
					_form._fileCabinetDropDownList.Value = GetFileCabinetLocation(null);
					// Index 0 means firm data, the same mapping the stored-row branch uses when
					// FcsFirmData is true.
					_form._fileCabinetDataRadioButtons.SelectedIndex = 0;
					_form._fileCabinetFileByUltraOptionSet.Value = (int)ReportFileByType.ReportDate;

					_form._goFileRoomOutputUltraCheckEditor.Checked = false;
					_form._goFileRoomOutputTypeDropDown.Value = (int)ReportExportType.PDFExport;

					_form._draleRenOutputUltraCheckEditor.Checked = false;
					_form._draleRenOutputTypeDropDown.Value = (int)ReportExportType.PDFExport;
					_form._draleRenDataRadioButtons.SelectedIndex = 0;
					_form._draleRenFileByUltraOptionSet.Value = (int)ReportFileByType.ReportDate;

					_form._fileOutputUltraCheckEditor.Checked = false;
					_form._fileOutputTypeDropDownList.Value = (int)ReportExportType.PDFExport;

					_form._emailOutputUltraCheckEditor.Checked = false;
					_form._emailOutputTypeDropDownList.Value = (int)ReportExportType.PDFExport;

					_form._onlineBillPayOutputUltraCheckEditor.Checked = false;
				}
				else
				{
					// These unboxing casts need non-null bool and int values in the row; a DBNull
					// value would throw InvalidCastException.
					_form._printerOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputToPrinter];
					_form._printerDropDownList.Value = ReportOutputManager.GetPrinterName(installedPrinters, row, PrintOptionEntity.PrinterName);
					_form._printerNumberOfCopiesNumericUpDown.Value = (int)row[PrintOptionEntity.NumberOfCopies];
					_form._printerCollateUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.CollateCopies];

					_form._printerLabelOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputLabelsToPrinter];
					// Key and type columns are assigned as raw objects, so each control receives
					// whatever value type the table holds.
					_form._printerLabelTypeDropDownList.Value = row[PrintOptionEntity.LabelReportDefinitionKey];
					_form._printerLabelPrinterDropDownList.Value = ReportOutputManager.GetPrinterName(installedPrinters, row, PrintOptionEntity.LabelPrinterName);

					_form._printerLetterOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputLettersToPrinter];
					_form._printerLetterTypeDropDownList.Value = row[PrintOptionEntity.LetterReportDefinitionKey];

					_form._fileCabinetOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputToFcs];
					_form._fileCabinetDropDownList.Value = GetFileCabinetLocation(row);
					// True (firm data) maps to index 0 and false to index 1; the DraleRen radio
					// buttons below use the same mapping.
					_form._fileCabinetDataRadioButtons.SelectedIndex = (bool)row[PrintOptionEntity.FcsFirmData] ? 0 : 1;
					_form._fileCabinetStaffSearchTextBox.Key = row[PrintOptionEntity.FcsStaffKey];
					_form._fileCabinetClientSearchTextBox.Key = row[PrintOptionEntity.FcsClientKey];
					_form._fileCabinetFileByUltraOptionSet.Value = row[PrintOptionEntity.FcsFileByType];
					_form._fileCabinetCreateLinkCheckEditor.Checked = (bool)row[PrintOptionEntity.FcsCreateLink];

					_form._goFileRoomOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputToGofileroom];
					_form._goFileRoomOutputTypeDropDown.Value = row[PrintOptionEntity.GofileroomOutputType];
					_form._goFileRoomCreateLinkCheckEditor.Checked = (bool)row[PrintOptionEntity.GofileroomCreateLink];

					_form._draleRenOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputToDraleRen];
					_form._draleRenOutputTypeDropDown.Value = row[PrintOptionEntity.DraleRenOutputType];
					_form._draleRenDataRadioButtons.SelectedIndex = (bool)row[PrintOptionEntity.DraleRenFirmData] ? 0 : 1;
					_form._draleRenClientSearchTextBox.Key = row[PrintOptionEntity.DraleRenClientKey];
					_form._draleRenFileByUltraOptionSet.Value = row[PrintOptionEntity.DraleRenFileByType];
					_form._draleRenCreateLinkCheckEditor.Checked = (bool)row[PrintOptionEntity.DraleRenCreateLink];

					_form._fileOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputToFile];
					_form._fileOutputTypeDropDownList.Value = row[PrintOptionEntity.FileOutputType];
					_form._fileDestinationUltraTextEditor.Value = row[PrintOptionEntity.FileDestination];
					_form._fileCreateLinkFileCheckEditor.Checked = (bool)row[PrintOptionEntity.FileCreateLink];

					_form._emailOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputToEmail];
					_form._emailOutputTypeDropDownList.Value = row[PrintOptionEntity.EmailOutputType];
					_form._emailSaveDraftsUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.EmailSaveDrafts];
					_form._emailRecipientsUltraTextEditor.Value = row[PrintOptionEntity.EmailRecipients];

					_form._onlineBillPayOutputUltraCheckEditor.Checked = (bool)row[PrintOptionEntity.OutputToOnlineBillPay];
				}

				// Page range is never restored from the row; both branches reset it to the first
				// choice.
				_form._printerPageRangeRadioButtons.SelectedIndex = 0;
				// Called directly after all values are loaded, so the printer handler runs against
				// the final checked state.
				_form.OutputToPrinter_CheckedChanged(_form, new EventArgs());

				// When the mailing controls are shown, a label or letter type list left without an
				// active row by the loading above falls back to its first row, if it has any rows.
				if (!_form._hidePrinterClientMailingControls)
				{
					if (_form._printerLabelTypeDropDownList.ActiveRow == null && _form._printerLabelTypeDropDownList.Rows.Count > 0)
					{
						_form._printerLabelTypeDropDownList.ActiveRow = _form._printerLabelTypeDropDownList.Rows[0];
					}

					if (_form._printerLetterTypeDropDownList.ActiveRow == null && _form._printerLetterTypeDropDownList.Rows.Count > 0)
					{
						_form._printerLetterTypeDropDownList.ActiveRow = _form._printerLetterTypeDropDownList.Rows[0];
					}
				}
			}

			/// <summary>
			/// Returns true only when every enabled output passes; each failed check returns the
			/// value of HandleInvalidOption or HandleCreateDirectoryFailure right away, so later
			/// checks are skipped.
			/// </summary>
			private bool ValidatedPrintOptions()
			{
				if (_form._printerOutputUltraCheckEditor.Checked)
				{
					if (IsDropDownListValueNullOrBlankString(_form._printerDropDownList))
					{
						return _form.HandleInvalidOption(ReportStrings.Error_MustSelectPrinter, _form._printerDropDownList);
					}

					// Only the third page-range choice (index 2) uses typed pages, which are
					// checked against _pagesCount.
					if (_form._printerPageRangeRadioButtons.SelectedIndex == 2 &&
						!ReportOutputManager.IsValidPageRange(_form._printerPageRangePagesUltraTextEditor.Text, _form._pagesCount))
					{
						return _form.HandleInvalidOption(ReportStrings.Error_InvalidPageRange, _form._printerPageRangePagesUltraTextEditor);
					}

					// Label and letter checks sit inside the printer block, so they are skipped
					// when printer output is off.
					if (_form.IsPrintLabelsSelectedByUser())
					{
						if (_form._printerLabelTypeDropDownList.Value == null)
						{
							return _form.HandleInvalidOption(ReportStrings.Error_MustSelectLabelType, _form._printerLabelTypeDropDownList);
						}

						if (IsDropDownListValueNullOrBlankString(_form._printerLabelPrinterDropDownList))
						{
							return _form.HandleInvalidOption(ReportStrings.Error_MustSelectPrinter, _form._printerLabelPrinterDropDownList);
						}
					}

					if (_form.IsPrintLettersSelectedByUser())
					{
						if (_form._printerLetterTypeDropDownList.Value == null)
						{
							return _form.HandleInvalidOption(ReportStrings.Error_MustSelectLetterType, _form._printerLetterTypeDropDownList);
						}
					}
				}

				if (_form._fileCabinetOutputUltraCheckEditor.Checked)
				{
					if (string.IsNullOrEmpty(_form._fileCabinetDropDownList.SelectedDataLocationPath))
					{
						return _form.HandleInvalidOption(ReportStrings.Error_MustSelectDataLocation, _form._fileCabinetDropDownList);
					}

					if (!_form._hideFileCabinetFirmClientControls)
					{
						var isFirmData = _form.FileCabinetIsFirmData;
						var staffSearchTextBox = _form._fileCabinetStaffSearchTextBox;
						var clientSearchTextBox = _form._fileCabinetClientSearchTextBox;

						// Firm data needs a staff selection and client data a client selection; a
						// Key that is not an int, such as null, counts as nothing selected.
						SearchUltraTextEditor employeeOrClientSearchTextBox = isFirmData ? staffSearchTextBox : clientSearchTextBox;

						if (!(employeeOrClientSearchTextBox.Key is int))
						{
							// The message names the missing selection with the glossary's singular
							// staff or client term.
							var message = StringFormatter.Format(ReportStrings.ErrorFormat_MustSelectStaffOrClient, 
								isFirmData ? GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffProper).Singular : GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientProper).Singular);
							
							return _form.HandleInvalidOption(message, employeeOrClientSearchTextBox);
						}
					}
				}

				if (_form._draleRenOutputUltraCheckEditor.Checked && !_form._hideDraleRenFirmClientControls)
				{
					var isFirmData = _form.DraleRenIsFirmData;
					var clientSearchTextBox = _form._draleRenClientSearchTextBox;

					// For DraleRen, firm data needs no selection; only client data requires an int
					// client key.
					if (!isFirmData && !(clientSearchTextBox.Key is int))
					{
						var message = StringFormatter.Format(ReportStrings.ErrorFormat_MustSelectClientForDraleRen, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientProper).Singular, ReportUtility.BrandDraleRen);
						return _form.HandleInvalidOption(message, clientSearchTextBox);
					}
				}

				if (_form._fileOutputUltraCheckEditor.Checked)
				{
					// The trimmed path is written back to the editor, so later reads of the
					// control see it without surrounding spaces.
					_form._fileDestinationUltraTextEditor.Text = _form._fileDestinationUltraTextEditor.Text.Trim();
					var fileDestination = _form._fileDestinationUltraTextEditor.Text;

					if (fileDestination.Length == 0)
					{
						return _form.HandleInvalidOption(ReportStrings.Error_MustProvideFileDestination, _form._fileDestinationUltraTextEditor);
					}

					// A missing folder is created during validation; each known failure gets its
					// own message and any other IOException shows its own text. The specific
					// exceptions derive from IOException, so they must be caught before it.
					if (!System.IO.Directory.Exists(fileDestination))
					{
						try
						{
							System.IO.Directory.CreateDirectory(fileDestination);
						}
						catch (System.IO.DirectoryNotFoundException)
						{
							return _form.HandleCreateDirectoryFailure(ReportStrings.Error_InvalidPath);
						}
						catch (System.IO.PathTooLongException)
						{
							return _form.HandleCreateDirectoryFailure(ReportStrings.Error_InvalidPathTooLong);
						}
						catch (UnauthorizedAccessException)
						{
							return _form.HandleCreateDirectoryFailure(ReportStrings.Error_NoPermissionToCreateTheDirectory);
						}
						catch (System.IO.IOException ex)
						{
							return _form.HandleCreateDirectoryFailure(ex.Message);
						}
					}

					try
					{
						// Only UnauthorizedAccessException is turned into a validation failure;
						// any other exception from the permission test propagates to the caller.
						DirectoryTools.TestDirectoryReadWritePermission(fileDestination, "Report_Output");
					}
					catch (UnauthorizedAccessException)
					{
						return _form.HandleInvalidOption(ReportStrings.Error_NoPermissionToCreateTheDirectory, _form._fileDestinationUltraTextEditor);
					}
				}

				if (_form._emailOutputUltraCheckEditor.Checked)
				{
					// Recipients are trimmed even when the recipient controls are hidden.
					_form._emailRecipientsUltraTextEditor.Text = _form._emailRecipientsUltraTextEditor.Text.Trim();

					// With hidden recipient controls, no recipient checks run at all.
					if (!_form._hideEmailRecipientsControls)
					{
						if (_form._emailRecipientsUltraTextEditor.Text.Length == 0)
						{
							return _form.HandleInvalidOption(ReportStrings.Error_MustProvideEmailRecipient, _form._emailRecipientsUltraTextEditor);
						}

						var addresses = _form._emailRecipientsUltraTextEditor.Text.Split(new[] { ';' });
						foreach (var address in addresses)
						{
							var trimmedAddress = address.Trim();
							if (trimmedAddress.Length > 0)
							{
								var addressIsValid = false;
								// An Outlook wrapper exception is logged and leaves addressIsValid
								// false, so that address is reported as invalid instead of the
								// exception escaping.
								try
								{
									addressIsValid = Mail.ResolveAddress(trimmedAddress);
								}
								catch (OutlookComWrapperException ex)
								{
									Logger.Warning(ex);
								}

								if (!addressIsValid)
								{
									var message = StringFormatter.Format(ReportStrings.ErrorFormat_InvalidEmailAddress, trimmedAddress);
									return _form.HandleInvalidOption(message, _form._emailRecipientsUltraTextEditor);
								}
							}
						}
					}
				}

				return true;
			}

			/// <summary>
			/// Create-link counts only while those controls are visible; hidden controls give false
			/// whatever the check box state.
			/// </summary>
			private bool IsCreateLinkChecked(UltraCheckEditor createLinkCheckEditor)
			{
				return !_form._hideCreateLinkControls && createLinkCheckEditor.Checked;
			}

			/// <summary>
			/// Adds a child row under mainRow in band childBandKey for each report definition in
			/// either category whose deserialized layout has "Client" as its primary table, storing
			/// the definition key as FormatKey and the translated description; other layouts are
			/// skipped.
			/// </summary>
			private static void LoadClientMailingTypeData(ReportGUIPresenter reportPresenter, Infragistics.Win.UltraWinDataSource.UltraDataRow mainRow, string childBandKey, TelveTro.PracticeSchema.Enumerations.ReportCategory reportCategory1, TelveTro.PracticeSchema.Enumerations.ReportCategory reportCategory2)
			{
				var childRows = mainRow.GetChildRows(childBandKey);
				var rows = reportPresenter.ReportDefinitionTable.Select(
					PracticeFormula.FormatSelectValues("report_category_KEY", (int)reportCategory1, (int)reportCategory2));

				foreach (System.Data.DataRow row in rows)
				{
					var layout = CustomReportLayout.Deserialize(row);

					if (layout.SourceData.PrimaryTable == "Client")
					{
						var childRow = childRows.Add();
						childRow["FormatKey"] = row["report_definition_KEY"];
						childRow["Description"] = ReportUtility.GetTranslatedDescription(row);
					}
				}
			}

			private static void AddReportExportType(Infragistics.Win.UltraWinDataSource.UltraDataRowsCollection exportTypeRows, ReportExportType exportType, string description)
			{
				// Adds one row per call with no duplicate check, so calling twice for one type
				// lists it twice.
				var exportTypeRow = exportTypeRows.Add();
				exportTypeRow["ExportType"] = exportType;
				exportTypeRow["Description"] = description;
			}

			private static void HideReportExportTypesHtmlAndTiff(CommonDropDownList outputTypeDropDown)
			{
				//We are not supporting Html or Tiff output for reports.

				foreach (UltraGridRow rowDropDownList in outputTypeDropDown.Rows)
				{
					// The cell value must unbox to ReportExportType; matching rows are hidden
					// rather than removed, so they stay in the data.
					var exportType = (ReportExportType)rowDropDownList.Cells["ExportType"].Value;
					if (exportType == ReportExportType.HTMLExport || exportType == ReportExportType.TIFFExport)
					{
						rowDropDownList.Hidden = true;
					}
				}
			}
		}
	}
}
