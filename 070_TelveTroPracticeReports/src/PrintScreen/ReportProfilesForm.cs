/*
 * Runs a dialog that creates, updates or deletes one report profile, which is a description plus
 * an ordered list of reports. OnLoad either loads the profile for the given key or starts a new
 * bound row. It then fills the tree from the caller's selected nodes, replacing each profile node
 * with its child reports. Add and Update commit the bound row and pass the tree's reports, with
 * serialized options, to the presenter. Delete asks for confirmation first. The caller reads the
 * result from DialogResult: OK after a save, Abort after a delete. Cancel rolls back the pending
 * edit when the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.PrintScreen
{
    internal partial class ReportProfilesForm : JalsaLiaForm
    {
        /// <summary>
        /// Tracks the node under the cursor and whether the drop line is above or below it. It is
        /// created in OnLoad, so the drag handlers rely on the form having loaded.
        /// </summary>
        private ReportTreeDropHighlightDrawFilter _dropHighlightDrawFilter;

        private readonly ReportType _reportType;
        /// <summary>
        /// Zero means a new profile. OnLoad sets it back to zero when the key loads no row, and
        /// SaveProfile replaces it with the saved row's key, which ReportProfileKey exposes.
        /// </summary>
        private int _reportProfileKey;
        /// <summary>
        /// Caller's nodes, read only in OnLoad to fill the profile tree.
        /// </summary>
        private readonly TreeNodesCollection _selectedReports;
        /// <summary>
        /// Looked up by node Key for every report node, so each report in the tree needs an entry
        /// or the lookup throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, UserReportOptions> _reportOptions;
        private readonly ReportingScreen _reportingScreen;
        private readonly ReportProfilesPresenter _profilesPresenter;

        private readonly CustomErrorProvider _errorProvider;
        /// <summary>
        /// Bound to the "Report_Profile" table and assigned in OnLoad, so OnClosing and SaveProfile
        /// require the form to have loaded.
        /// </summary>
        private BindingManagerBase _bindingManager;
        /// <summary>
        /// Description of an existing profile as loaded, compared in Description_ValueChanged.
        /// </summary>
        private string _originalDescription;

        /// <summary>
        /// Only stores the inputs, caps the description at the column's maximum length and points
        /// the error provider at the presenter's data set; loading and binding wait for OnLoad.
        /// </summary>
        internal ReportProfilesForm(ReportType reportType, int reportProfileKey, [NotNull] TreeNodesCollection selectedReports, [NotNull] Dictionary<string, UserReportOptions> reportOptions, [NotNull] ReportingScreen reportingScreen)
        {
            InitializeComponent();
            _descriptionUltraTextEditor.MaxLength = TelveTro.PracticeSchema.TableModules.ReportProfile.DescriptionColumnDescriptor.MaxLength;

            _reportType = reportType;
            _reportProfileKey = reportProfileKey;
            _selectedReports = selectedReports;
            _reportOptions = reportOptions;
            _reportingScreen = reportingScreen;

            _profilesPresenter = new ReportProfilesPresenter(reportType);
            _errorProvider =
                new CustomErrorProvider
                {
                    ContainerControl = this,
                    DataMember = "Report_Profile",
                    DataSource = _profilesPresenter.ProfileDataSet
                };
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode) return;

            _bindingManager = BindingContext[_profilesPresenter.ProfileDataSet, "Report_Profile"];

            // Set when a positive key finds no row; the form then adds a new profile instead and
            // prefills the description from a selected profile node below.
            bool reportProfileKeyWasReset = false;
            if (_reportProfileKey > 0)
            {
                _profilesPresenter.LoadProfileByKey(_reportProfileKey);
                if (_profilesPresenter.ReportProfileTableRows.Count == 0)
                {
                    reportProfileKeyWasReset = true;
                    _reportProfileKey = 0;
                }
            }

            // Add is enabled only for a new profile, Update and Delete only for an existing one;
            // Description_ValueChanged can later enable Add for an existing profile.
            var isAddingNew = _reportProfileKey == 0;

            _addButton.Enabled = isAddingNew;
            _updateButton.Enabled = !isAddingNew;
            _deleteButton.Enabled = !isAddingNew;

            // AddNew starts the row that SaveProfile completes; for an existing profile the single
            // loaded row at position 0 becomes current.
            if (isAddingNew)
                _bindingManager.AddNew();
            else
            {
                _bindingManager.Position = 0;
                _originalDescription = (string)CurrentReportProfile[ReportProfileEntity.Description];
            }

            _dropHighlightDrawFilter = new ReportTreeDropHighlightDrawFilter(_profileReportsUltraTree, DropHighlight_SetNodePositionsAllowed);

            // NOTE - Must use full description in binding, otherwise table contains null value and row is not saved.
            _descriptionUltraTextEditor.DataBindings.Add("Text", _profilesPresenter.ProfileDataSet, StringFormatter.Format("{0}.{1}", new[] { "Report_Profile", ReportProfileEntity.Description }));

            // Every selected node is flattened into the tree; after a reset, each selected node
            // with children overwrites the description, so the last such node wins.
            foreach (UltraTreeNode selectedReport in _selectedReports)
            {
                LoadSelectedReport(selectedReport);
                if (reportProfileKeyWasReset && selectedReport.HasNodes)
                    _descriptionUltraTextEditor.Text = selectedReport.Text;
            }

            // The code below will cause the dialog to be centered to the parent form.
            this.AdjustSizableDialogDimensionsPerDisplayDevice(CenterToParent);
        }

        /// <summary>
        /// Sets the translated captions, then widens the form so both layout panels fit the new
        /// text.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = ReportStrings.ReportScreen_Profiles;

            _identificationHeaderLabel.Text = ReportStrings.Report_Identification;
            _descriptionLabel.Text = ReportStrings.Report_Description;
            _profileReportsHeaderLabel.Text = ReportStrings.ReportProfiles_ProfileReports;
            _deleteButton.Text = ReportStrings.ReportProfiles_Delete;
            _updateButton.Text = ReportStrings.ReportProfiles_Update;
            _addButton.Text = ReportStrings.ReportProfiles_Add;
            _cancelButton.Text = ReportStrings.ReportProfiles_Cancel;

            var tableLayoutPanels = new List<TableLayoutPanel>
                                    {
                                        _tableLayoutPanel,
                                        _buttonLayoutPanel,
                                    }.AsReadOnly();
            this.AdjustWidthPerTableLayoutPanels(tableLayoutPanels);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Nothing is rolled back if closing was already cancelled.
            if (e.Cancel) return;

            // Closing through the cancel button discards the pending edit, including a row started
            // by AddNew in OnLoad.
            if (DialogResult == DialogResult.Cancel)
                _bindingManager.CancelCurrentEdit();
        }

        internal int ReportProfileKey
        {
            get { return _reportProfileKey; }
        }

        /// <summary>
        /// Null if the current item is not a DataRowView.
        /// </summary>
        private DataRowView CurrentReportProfile
        {
            get { return _bindingManager.Current as DataRowView; }
        }

        /// <summary>
        /// Recurses into nodes for which IsNodeForProfile is true, so a profile contributes its
        /// reports, not itself. Each other node is copied with its Key and DataKey and text from
        /// GetActualReportDescription. Example: a selected profile with two reports plus one loose
        /// report yields three nodes.
        /// </summary>
        private void LoadSelectedReport(UltraTreeNode selectedReport)
        {
            if (selectedReport.IsNodeForProfile())
            {
                foreach (UltraTreeNode reportInNode in selectedReport.Nodes)
                    LoadSelectedReport(reportInNode);
            }
            else
            {
                var dataKey = selectedReport.DataKey;
                var userReportOptions = _reportOptions[selectedReport.Key];
                var reportDescription = userReportOptions.GetActualReportDescription(selectedReport.Text);
                var selectedReportNode = new UltraTreeNode(selectedReport.Key, reportDescription) { DataKey = dataKey };
                _profileReportsUltraTree.Nodes.Add(selectedReportNode);
            }
        }

        /// <summary>
        /// Returns false and leaves the dialog open when the description is empty or the presenter
        /// returns an error; on success stores the saved row's key in _reportProfileKey.
        /// </summary>
        private bool SaveProfile(bool addingProfile)
        {
            if (_descriptionUltraTextEditor.Text.Length == 0)
            {
                var culture = Formatter.CurrentUICulture;
                _errorProvider.SetError(_descriptionUltraTextEditor, StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnCannotBeBlank(culture), DesktopEntityExtensions.GetCaption(culture, "Report_Profile", ReportProfileEntity.Description)));
                return false;
            }

            // For Update the loaded profile's key is used; for Add it is read from the current
            // row.
            var reportProfileKey = _reportProfileKey;

            if (addingProfile)
            {
                // A positive key here means the current row is the loaded existing profile, as
                // when Add was re-enabled by a changed description. The edit is then cancelled and
                // a fresh row carries the typed text, so a new profile is saved and the existing
                // one keeps its name.
                reportProfileKey = (int)(CurrentReportProfile[ReportProfileEntity.ReportProfileKey]);

                if (reportProfileKey > 0)
                {
                    var newProfileName = _descriptionUltraTextEditor.Text;

                    _bindingManager.CancelCurrentEdit();
                    _bindingManager.AddNew();

                    // The text was captured before CancelCurrentEdit because cancelling reverts
                    // the bound editor; it is written back to both the editor and the new row.
                    _descriptionUltraTextEditor.Text = newProfileName;
                    CurrentReportProfile[ReportProfileEntity.Description] = newProfileName;

                    reportProfileKey = (int)(CurrentReportProfile[ReportProfileEntity.ReportProfileKey]);
                }

                // New rows take the dialog's report type.
                CurrentReportProfile[ReportProfileEntity.ReportTypeKey] = _reportType;
            }

            // Commits the bound edits to the data set before the presenter saves.
            _bindingManager.EndCurrentEdit();

            // Selections follow the tree's current node order, including drag-and-drop moves. Each
            // node's DataKey must be an int. The query is lazy and runs when UpdateProfile
            // enumerates it.
            var reportSelections =
                _profileReportsUltraTree.Nodes.Cast<UltraTreeNode>().Select(reportSelection =>
                {
                    var reportKey = (int)reportSelection.DataKey;
                    var userReportOptions = _reportOptions[reportSelection.Key];
                    return new ReportProfilesPresenter.ReportSelection(reportKey, _reportingScreen.UserReportOptionsSerialized(reportKey, ref userReportOptions), ReportingScreen.GetReportProfileReportDefinitionKey(reportProfileKey, reportSelection));
                });

            // A non-null message means the save failed; it is shown and the dialog stays open.
            var errorMessage = _profilesPresenter.UpdateProfile(reportProfileKey, reportSelections);

            if (errorMessage != null)
            {
                ReportUtility.ShowErrorMessageBox(this, errorMessage);
                return false;
            }

            // Key read back from the current row after the presenter's update.
            _reportProfileKey = (int)(CurrentReportProfile[ReportProfileEntity.ReportProfileKey]);
            return true;
        }

        /// <summary>
        /// True only when the user confirms and the presenter reports success; the pending edit is
        /// cancelled before deleting.
        /// </summary>
        private bool DeleteProfile()
        {
            if (ReportUtility.ShowQuestionMessageBox(this, StringFormatter.Format(ReportStrings.MessageFormat_ConfirmDeleteReportProfile, _reportType.GetReportTypeDescription(), _descriptionUltraTextEditor.Text)))
            {
                _bindingManager.CancelCurrentEdit();
                return _profilesPresenter.DeleteProfile(_reportProfileKey);
            }

            return false;
        }

        #region Button Handlers ==========
        private void Add_Click(object sender, EventArgs e)
        {
            if (SaveProfile(true))
                DialogResult = DialogResult.OK;
        }

        private void Update_Click(object sender, EventArgs e)
        {
            if (SaveProfile(false))
                DialogResult = DialogResult.OK;
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            if (DeleteProfile())
                DialogResult = DialogResult.Abort; // Forces return to Reports form without any more processing.
        }
        #endregion

        #region UltraTree Events ==========
        private void ProfileReports_SelectionDragStart(object sender, EventArgs e)
        {
            _profileReportsUltraTree.DoDragDrop(_profileReportsUltraTree.ActiveNode, DragDropEffects.Move);
        }

        /// <summary>
        /// Moves the dragged node before or after the highlighted node according to the drop line;
        /// any other position leaves it in place.
        /// </summary>
        private void ProfileReports_DragDrop(object sender, DragEventArgs e)
        {
            var dropNode = _dropHighlightDrawFilter.DropHighlightNode;
            var dragNode = e.GetTreeNode();

            switch (_dropHighlightDrawFilter.DropLinePosition)
            {
                case DropLinePositions.AboveNode:
                    dragNode.Reposition(dropNode, NodePosition.Previous);
                    break;

                case DropLinePositions.BelowNode:
                    dragNode.Reposition(dropNode, NodePosition.Next);
                    break;
            }

            _profileReportsUltraTree.SetUltraTreeActiveNode(dragNode); // Restore original node as active node.

            _dropHighlightDrawFilter.ClearDropHighlight();
        }

        private void ProfileReports_DragLeave(object sender, EventArgs e)
        {
            _dropHighlightDrawFilter.ClearDropHighlight();
        }

        /// <summary>
        /// Refuses the drop over empty space or over a selected node, which includes the dragged
        /// one. Otherwise the filter gets the node and cursor point to choose a drop line.
        /// </summary>
        private void ProfileReports_DragOver(object sender, DragEventArgs e)
        {
            var clientPoint = _profileReportsUltraTree.PointToClient(new Point(e.X, e.Y));
            var dropTarget = _profileReportsUltraTree.GetNodeFromPoint(clientPoint);
            if (dropTarget == null || dropTarget.Selected)
            {
                e.Effect = DragDropEffects.None;
                _dropHighlightDrawFilter.ClearDropHighlight();
            }
            else
            {
                _dropHighlightDrawFilter.SetDropHighlightNode(dropTarget, clientPoint);
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Escape aborts the drag and removes the drop line.
        /// </summary>
        private void ProfileReports_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed)
            {
                e.Action = DragAction.Cancel;
                _dropHighlightDrawFilter.ClearDropHighlight();
            }
        }

        /// <summary>
        /// Only above and below are offered, never onto a node, so drops never nest reports.
        /// </summary>
        private void DropHighlight_SetNodePositionsAllowed(object sender, SetNodePositionsAllowedEventArgs e)
        {
            _dropHighlightDrawFilter.SetEdgeSensitivity(e.Node, true);
            e.PositionsAllowed = DropLinePositions.AboveNode | DropLinePositions.BelowNode;
        }
        #endregion

        #region UltraTextEditor Events ==========
        // Change 'Add' to 'Update' button to avoid process failed message 
        // when attempting add report profile with duplicate description
        private void Description_ValueChanged(object sender, EventArgs e)
        {
            // Only for an existing profile: Add is enabled while the text differs from the loaded
            // description. Example: loaded "Monthly", typing "Monthly 2" enables it, and typing
            // back "Monthly" disables it.
            if (_reportProfileKey > 0)
                _addButton.Enabled = _originalDescription != _descriptionUltraTextEditor.Text;
        }
        #endregion
    }
}
