using System;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Ookii.Dialogs.WinForms;
using Constants = TelveTro.Practice.AppCommon.Constants;

namespace TelveTro.Practice.Reports.ReportOutput
{
    /// <summary>
    ///   The output options dialog for saving or printing documents.
    /// </summary>
    public partial class PrintOptionsForm : JalsaLiaForm
    {
        /// <summary>When the output type changes, update the create link checkbox status depending on whether or not it can be a link.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OutputType_TextChanged(object sender, EventArgs e)
        {
            var selectedRow = _fileOutputTypeDropDownList.ActiveRow;
            // With no active row there is no export type to test, and the link checkbox is left
            // unchanged.
            if (selectedRow == null)
            {
                return;
            }

            var exportType = (Constants.ReportExportType)selectedRow.Cells["ExportType"].Value;
            // XLS output cannot be linked. Save the current link choice, then force the box
            // unchecked and disabled.
            if (exportType == Constants.ReportExportType.ExcelExport)
            {
                // preserve the user's previous value for the create a link choice and show it unchecked
                _previousFileOutputCreateLinkChoice = _fileCreateLinkFileCheckEditor.Checked;
                _fileCreateLinkFileCheckEditor.Checked = false;
                _fileCreateLinkFileCheckEditor.Enabled = false;
            }
            else
            {
                // if there was a previously saved choice for the create a link, restore the checkbox value
                // and clear the saved choice
                if (_previousFileOutputCreateLinkChoice != null)
                {
                    _fileCreateLinkFileCheckEditor.Checked = _previousFileOutputCreateLinkChoice.Value;
                    _fileCreateLinkFileCheckEditor.Enabled = true;
                    _previousFileOutputCreateLinkChoice = null;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the Destination control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void Destination_Click(object sender, EventArgs e)
        {
            // Only OK changes the destination. On cancel the folder typed earlier is kept.
            if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                _fileDestinationUltraTextEditor.Text = _folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Recipients_s the click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void Recipients_Click(object sender, EventArgs e)
        {
            string names = _emailRecipientsUltraTextEditor.Text;
            string emailAddresses = string.Empty;
            string fullNames = string.Empty;
            try
            {
                // The address book fills names through the ref parameter, starting from the
                // current text. The addresses and full names it returns are not used here.
                Mail.PromptAddressBook(1, ref names, ref emailAddresses, ref fullNames);
            }
            catch (OutlookComWrapperException ex)
            {
                // On an Outlook error, names keeps its starting value, so the next line writes
                // back the text the box already held.
                OutlookErrorForm.Show(this, ex);
            }

            _emailRecipientsUltraTextEditor.Text = names;
        }

        #region OutputToPrinter

        /// <summary>
        /// Outputs to printer_ checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OutputToPrinter_CheckedChanged(object sender, EventArgs e)
        {
            bool printerChecked = _printerOutputUltraCheckEditor.Checked;
            _printerDropDownList.Enabled = printerChecked;
            // The properties button also needs a printer value in the list, so it stays disabled
            // while the list is null or blank.
            _printerPropertiesButton.Enabled = printerChecked && !IsDropDownListValueNullOrBlankString(_printerDropDownList);
            _printerNumberOfCopiesLabel.Enabled = printerChecked;
            _printerNumberOfCopiesNumericUpDown.Enabled = printerChecked;
            _printerCollateUltraCheckEditor.Enabled = printerChecked;
            bool allowPageRange = _allowPageRange && printerChecked;
            _printerPageRangeLabel.Enabled = allowPageRange;
            _printerPageRangeRadioButtons.Enabled = allowPageRange;
            _printerPageRangePagesUltraTextEditor.Enabled = allowPageRange;
            _printerPageRangePagesDescriptionLabel.Enabled = allowPageRange;
            if (allowPageRange)
            {
                // Run the page range rule again when the group becomes enabled, so stale page text
                // is cleared if an option other than index 2 is selected.
                PageRange_ValueChanged(this, new EventArgs());
            }

            _printerLabelOutputUltraCheckEditor.Enabled = printerChecked;
            // The label handler reads the printer checkbox itself, so calling it here disables the
            // label controls with the printer even if the label box stays checked.
            OutputToLabel_CheckedChanged(this, new EventArgs());
            _printerLetterOutputUltraCheckEditor.Enabled = printerChecked;
            // Same cascade for letters: the letter type list follows both the printer and the
            // letter checkbox.
            OutputToLetter_CheckedChanged(this, new EventArgs());
        }

        /// <summary>
        /// Outputs to label_ checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OutputToLabel_CheckedChanged(object sender, EventArgs e)
        {
            // Label options need both checkboxes checked, so unchecking the printer turns them off
            // without touching the label checkbox.
            bool labelChecked = _printerOutputUltraCheckEditor.Checked && _printerLabelOutputUltraCheckEditor.Checked;
            _printerLabelTypeDropDownList.Enabled = labelChecked;
            _printerLabelPrinterLabel.Enabled = labelChecked;
            _printerLabelPrinterDropDownList.Enabled = labelChecked;
            // As with the main printer, label printer properties need a chosen label printer.
            _printerLabelPrinterPropertiesButton.Enabled = labelChecked && !IsDropDownListValueNullOrBlankString(_printerLabelPrinterDropDownList);
        }

        /// <summary>
        /// Outputs to letter_ checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OutputToLetter_CheckedChanged(object sender, EventArgs e)
        {
            bool letterchecked = _printerOutputUltraCheckEditor.Checked && _printerLetterOutputUltraCheckEditor.Checked;
            _printerLetterTypeDropDownList.Enabled = letterchecked;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the PageRange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void PageRange_ValueChanged(object sender, EventArgs e)
        {
            // Only index 2 uses the pages text, so any other choice empties it.
            if (_printerPageRangeRadioButtons.SelectedIndex != 2)
            {
                // Unhook Pages_ValueChanged while clearing the text. Otherwise clearing it would
                // fire that handler, which sets SelectedIndex back to 2 and undoes the option the
                // user just picked.
                _printerPageRangePagesUltraTextEditor.ValueChanged -= Pages_ValueChanged;
                _printerPageRangePagesUltraTextEditor.Text = string.Empty;
                // Rehook only after the text is cleared, so that typing by the user still selects
                // the pages option.
                _printerPageRangePagesUltraTextEditor.ValueChanged += Pages_ValueChanged;
            }
        }

        /// <summary>
        /// Handles the EditValueChanged event of the Pages control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void Pages_ValueChanged(object sender, EventArgs e)
        {
            // Typing in the pages box selects the third option (index 2), so a page list is never
            // entered while another range option stays selected.
            _printerPageRangeRadioButtons.SelectedIndex = 2;
        }
        #endregion

        #region OutputToFileCabinet

        /// <summary>Out puts to file cabinet_ checked changed.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OutputToFileCabinet_CheckedChanged(object sender, EventArgs e)
        {
            bool excel = _fileCabinetOutputUltraCheckEditor.Checked;
            _fileCabinetDropDownList.Enabled = excel;
            _fileCabinetDataRadioButtons.Enabled = excel;
            _fileCabinetFileByUltraOptionSet.Enabled = excel;
            _fileCabinetFileByLabel.Enabled = excel;
            _fileCabinetCreateLinkCheckEditor.Enabled = excel;
            // Run after the radio buttons' Enabled is set, because the data handler reads it to
            // decide whether the search boxes may be on.
            FileCabinetData_ValueChanged(this, new EventArgs());
        }

        /// <summary>
        /// Handles the CheckedChanged event of the FileCabinetData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void FileCabinetData_ValueChanged(object sender, EventArgs e)
        {
            // When the data choice is disabled, both search boxes are off whatever option is
            // selected.
            if (_fileCabinetDataRadioButtons.Enabled == false)
            {
                _fileCabinetStaffSearchTextBox.Enabled = false;
                _fileCabinetClientSearchTextBox.Enabled = false;
                return;
            }

            // Firm data uses the staff search and client data uses the client search. Exactly one
            // of them is enabled.
            _fileCabinetStaffSearchTextBox.Enabled = FileCabinetIsFirmData;
            _fileCabinetClientSearchTextBox.Enabled = !FileCabinetIsFirmData;
        }

        /// <summary>
        /// A client or firm file cabinet is to be created should "Create Firm Data File" be selected.
        /// </summary>
        private bool FileCabinetIsFirmData
        {
            // Index 0 is the firm data option. Any other index counts as client data.
            get { return _fileCabinetDataRadioButtons.SelectedIndex == 0; }
        }

        #endregion

        #region OutputToGoFileRoom
        /// <summary>
        /// Outputs to go file room_ checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OutputToGoFileRoom_CheckedChanged(object sender, EventArgs e)
        {
            bool gofileroomChecked = _goFileRoomOutputUltraCheckEditor.Checked;
            _goFileRoomOutputTypeDropDown.Enabled = gofileroomChecked;
            _goFileRoomCreateLinkCheckEditor.Enabled = gofileroomChecked;
        }
        #endregion

        #region OutputToDraleRen

        /// <summary>Out puts to draleren_ checked changed.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OutputToDraleRen_CheckedChanged(object sender, EventArgs e)
        {
            bool excel = _draleRenOutputUltraCheckEditor.Checked;
            _draleRenOutputTypeDropDown.Enabled = excel;
            _draleRenDataRadioButtons.Enabled = excel;
            _draleRenFileByUltraOptionSet.Enabled = excel;
            _draleRenFileByLabel.Enabled = excel;
            _draleRenCreateLinkCheckEditor.Enabled = excel;
            // Run after the radio buttons' Enabled is set, for the same reason as the file cabinet
            // handler.
            DraleRenData_ValueChanged(this, new EventArgs());
        }

        /// <summary>Handles the CheckedChanged event of the DraleRenData control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DraleRenData_ValueChanged(object sender, EventArgs e)
        {
            // A disabled data choice turns the client search off regardless of the selected
            // option.
            if (_draleRenDataRadioButtons.Enabled == false)
            {
                _draleRenClientSearchTextBox.Enabled = false;
                return;
            }

            // There is no staff search here. Firm data just leaves the client search disabled.
            _draleRenClientSearchTextBox.Enabled = !DraleRenIsFirmData;
        }

        /// <summary>A client or firm draleren is to be created should "Create Firm Data" be selected.</summary>
        /// <value><c>true</c> if draleren is firm data; otherwise, <c>false</c>.</value>
        private bool DraleRenIsFirmData
        {
            // Index 0 is the firm data option, as with the file cabinet.
            get { return _draleRenDataRadioButtons.SelectedIndex == 0; }
        }
        #endregion

        #region OutputToFile

        /// <summary>
        /// Outputs to file_ checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OutputToFile_CheckedChanged(object sender, EventArgs e)
        {
            bool fileChecked = _fileOutputUltraCheckEditor.Checked;
            _fileOutputTypeDropDownList.Enabled = fileChecked;
            _fileDestinationLabel.Enabled = fileChecked;
            _fileDestinationUltraTextEditor.Enabled = fileChecked;
            _fileDestinationUltraButton.Enabled = fileChecked;
            // This sets the link checkbox from the file checkbox alone. The export type handler
            // separately disables it for XLS.
            _fileCreateLinkFileCheckEditor.Enabled = fileChecked;
        }
        #endregion

        #region OutputToEmail
        /// <summary>
        /// Handles the CheckedChanged event of the OutputToEmail control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OutputToEmail_CheckedChanged(object sender, EventArgs e)
        {
            bool emailChecked = _emailOutputUltraCheckEditor.Checked;
            _emailOutputTypeDropDownList.Enabled = emailChecked;
            // Saving to drafts and choosing recipients only apply when email output is checked.
            _emailSaveDraftsUltraCheckEditor.Enabled = emailChecked;
            _emailRecipientsLabel.Enabled = emailChecked;
            _emailRecipientsUltraTextEditor.Enabled = emailChecked;
            _emailRecipientsUltraButton.Enabled = emailChecked;
        }
        #endregion
    }
}
