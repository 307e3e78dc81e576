/*
 * Shows the import of project template definitions as one list row per definition, with status, id
 * and message columns. The caller loads the rows with LoadPendingImports before sending any
 * UpdateImport results, because an update only changes a row already in the Id map.
 * IndicateImportRunning swaps the Cancel and Done buttons and sets the header text. A cancel, from
 * the button or from closing during an import, sets a flag and raises CancelImport. The next
 * IndicateImportRunning call then marks every row still tagged Pending as cancelled. Reset clears
 * the rows and the flag so the same form can be reused.
 */
using TelveTro.Common.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    [RememberSizeAndLocation]
    public partial class ImportFeedbackView : JalsaLiaForm, IImportFeedbackView
    {
        /// <summary>
        /// Maps a definition Id to its row so UpdateListViewItem can find it; if an Id is added
        /// twice, the map points at the newest row only.
        /// </summary>
        private readonly Dictionary<string, ListViewItem> _listViewItemMap = new Dictionary<string, ListViewItem>();

        /// <summary>
        /// Set by OnCancelImport and cleared only by Reset; while set, IndicateImportRunning shows
        /// the cancelled header whatever value it is given.
        /// </summary>
        private bool _cancelled;
        /// <summary>
        /// Decides whether closing the form raises CancelImport before Done.
        /// </summary>
        private bool _isImportingRunning;

        public ImportFeedbackView()
        {
            InitializeComponent();
            // The caption stays blank until IndicateImportRunning or Reset sets a status header.
            Header = string.Empty;
            StartPosition = FormStartPosition.CenterParent;
        }

        public string Title { get { return Text; } set { Text = value; } }

        public string Header { get { return _headerLabel.Text; } set { _headerLabel.Text = value; } }

        public void ShowView()
        {
            Show();
        }

        public void HideView()
        {
            Hide();
        }

        /// <summary>
        /// _cancelled is cleared before IndicateImportRunning(false), so the header becomes the
        /// import-complete text rather than the cancelled text, and Done is the visible button.
        /// </summary>
        public void Reset()
        {
            _listViewItemMap.Clear();
            _resultsListView.Items.Clear();
            _cancelled = false;
            IndicateImportRunning(false);
        }

        /// <summary>
        /// A result whose definition Id was never loaded is ignored.
        /// </summary>
        public void UpdateImport(ImportResult result)
        {
            UpdateListViewItem(result);
        }

        /// <summary>
        /// Null entries are skipped by AddListViewItem, while a null list throws; rows appear in
        /// the list's order.
        /// </summary>
        public void LoadPendingImports(List<ProjectTemplateDefinition> definitions)
        {
            definitions.ForEach(d => AddListViewItem(d));
        }

        public void IndicateImportRunning(bool running)
        {
            _isImportingRunning = running;

            // Only one of the two buttons is shown at a time: Cancel while running, Done
            // otherwise.
            _cancelButton.Visible = running;
            _cancelButton.Enabled = running;
            _doneButton.Visible = !running;
            _doneButton.Enabled = !running;

            if (_cancelled)
            {
                Header = SetupStrings.ImportFeedbackView_ImportCancelled;
                foreach (ListViewItem item in _resultsListView.Items)
                {
                    // The Tag holds each row's ImportStatus, so rows already updated through
                    // UpdateImport keep their own result. Only untouched rows get the cancelled
                    // text. Equals on the boxed enum is false when Tag is null.
                    if (ImportStatus.Pending.Equals(item.Tag))
                    {
                        item.Text = SetupStrings.ImportFeedbackView_Cancelled;
                        // Finds the sub-item by the Name "message" that AddListViewItem gives it.
                        item.SubItems["message"].Text = SetupStrings.ImportFeedbackView_ImportCancelled;
                    }
                }
            }
            else
            {
                if (running)
                {
                    Header = SetupStrings.ImportFeedbackView_Importing;
                }
                else
                {
                    Header = SetupStrings.ImportFeedbackView_ImportComplete;
                }
            }
        }

        public event EventHandler CancelImport;
        public event EventHandler Done;

        protected virtual void OnCancelImport(EventArgs e)
        {
            // The flag is set before raising, so it holds even when no handler is attached.
            _cancelled = true;
            if (CancelImport != null)
            {
                CancelImport(this, e);
            }
        }

        protected virtual void OnDone(EventArgs e)
        {
            if (Done != null)
            {
                Done(this, e);
            }
        }

        /// <summary>
        /// A user close only hides the form, because e.Cancel is set, so the same instance can be
        /// shown again. A close during an import raises CancelImport before Done.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            HideView();
            if (_isImportingRunning)
            {
                OnCancelImport(EventArgs.Empty);
            }
            // Done is raised on every close, whatever its reason.
            OnDone(EventArgs.Empty);

            // Only user closes are stopped; other close reasons go ahead and close the form.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Builds a row whose main text fills the status column, followed by id and message
        /// sub-items, matching the column order. For a definition with Id "A" the row reads
        /// Pending, A and an empty message, and its Tag is Pending.
        /// </summary>
        private void AddListViewItem(ProjectTemplateDefinition definition)
        {
            if (definition == null)
            {
                return;
            }

            var item = new ListViewItem();
            item.Text = SetupStrings.ImportFeedbackView_Pending;
            item.Tag = ImportStatus.Pending;

            var idSubItem = new ListViewItem.ListViewSubItem();
            idSubItem.Name = "id";
            idSubItem.Text = definition.Id;
            item.SubItems.Add(idSubItem);

            var messageSubItem = new ListViewItem.ListViewSubItem();
            messageSubItem.Name = "message";
            item.SubItems.Add(messageSubItem);

            _resultsListView.BeginUpdate();
            try
            {
                _resultsListView.Items.Add(item);
            }
            finally
            {
                _resultsListView.EndUpdate();
            }

            // The row is mapped only after it is in the list, so updates cannot reach a row that
            // is not shown.
            _listViewItemMap[definition.Id] = item;
        }

        private void UpdateListViewItem(ImportResult result)
        {
            _resultsListView.BeginUpdate();
            try
            {
                ListViewItem item;
                if (_listViewItemMap.TryGetValue(result.Definition.Id, out item))
                {
                    item.Text = TranslateImportStatus(result.Status);
                    item.Tag = result.Status;
                    // The text and Tag are both replaced, so a later cancellation pass skips this
                    // row unless its status is still Pending.
                    item.SubItems["message"].Text = GetResultMessage(result);
                }
            }
            finally
            {
                _resultsListView.EndUpdate();
            }
        }

        private static string GetResultMessage(ImportResult result)
        {
            switch (result.Status)
            {
                case ImportStatus.Pending:
                case ImportStatus.InProgress:
                    return string.Empty;

                case ImportStatus.Success:
                    return SetupStrings.ImportFeedbackView_ImportComplete;

                case ImportStatus.Failed:
                    // The failure text comes from the definition's IDataErrorInfo.Error, so the
                    // definition must implement that interface or the cast throws.
                    return ((IDataErrorInfo)result.Definition).Error;

                case ImportStatus.Cancelled:
                    return SetupStrings.ImportFeedbackView_ImportCancelled;

                default:
                    return string.Empty;
            }
        }

        private static string TranslateImportStatus(ImportStatus status)
        {
            switch (status)
            {
                case ImportStatus.Pending:
                    return SetupStrings.ImportFeedbackView_Pending;

                case ImportStatus.InProgress:
                    return SetupStrings.ImportFeedbackView_InProgress;

                case ImportStatus.Success:
                    return SetupStrings.ImportFeedbackView_Success;

                case ImportStatus.Failed:
                    return SetupStrings.ImportFeedbackView_Failed;

                case ImportStatus.Cancelled:
                    return SetupStrings.ImportFeedbackView_Cancelled;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only raises CancelImport; the buttons and header change when the caller next calls
        /// IndicateImportRunning.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelImport(EventArgs.Empty);
        }

        private void DoneButton_Click(object sender, EventArgs e)
        {
            // Hides the form before raising Done, so handlers run with the form already out of
            // view.
            HideView();
            OnDone(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the button and column texts from resources after the base translation has run.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _doneButton.Text = SetupStrings.ImportFeedbackView_DoneButtonText;
            _cancelButton.Text = Practice.Resources.Strings.Cancel;
            _statusColumn.Text = SetupStrings.ImportFeedbackView_StatusColumnText;
            _idColumn.Text = SetupStrings.ImportFeedbackView_IdColumnText;
            _messageColumn.Text = SetupStrings.ImportFeedbackView_MessageColumnText;
        }
    }
}
