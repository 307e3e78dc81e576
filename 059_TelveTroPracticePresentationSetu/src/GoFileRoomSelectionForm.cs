/*
 * Dialog that searches a document drawer with index values taken from the mapping control, lists
 * the matches in a grid with a check box column, and hands the checked documents back to the
 * caller. The constructor sets up the grid, wires the async operation's events and tries to open
 * an authenticated session. A search click resolves the index values, passes them to the async
 * operation and starts its progress dialog. On completion the result table gets a boolean Selected
 * column set to false on every row before it is bound to the grid. After OK commits pending edits,
 * callers read SelectedDocuments and SelectedDrawerId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using GoFileRoomStrings = TelveTro.Practice.Integration.GoFileRoom.Strings;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
    public class GoFileRoomSelectionForm : JalsaLiaForm
    {
        /// <summary>
        /// Runs the search; its Completed handler reads ResultsTable from it, so results only flow
        /// through this object.
        /// </summary>
        private readonly GoFileRoomAsyncOperation _asyncOperation;
        /// <summary>
        /// Null when authentication failed; the search click retries before giving up.
        /// </summary>
        private IGoFileRoomSession _session;
        /// <summary>
        /// Key of the check box column: Completed adds it to the table, and SelectedDocuments,
        /// LinkClicked and InitializeLayout all look it up by this name.
        /// </summary>
        private const string CheckBoxColumnName = "Selected";

        private IContainer components;
        private Button _okButton;
        private Button _cancelButton;
        private CaptionLabel _numberOfResultsLabel;
        private ComboBox _numberOfResultsComboBox;
        private GoFileRoomMappingUserControl _mappingControl;
        private Button _searchButton;
        private CommonAccessGrid _resultsGrid;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel okCancelButtonPanel;

        public GoFileRoomSelectionForm()
        {
            InitializeComponent();

            _resultsGrid.ApplyStandardEffect();
            _resultsGrid.ApplyReadOnlyEffect();
            _resultsGrid.ApplyNoSelectionEffect();
            // LinkClicked handles clicks and EnableLink decides per cell whether it acts as a
            // link.
            _resultsGrid.ApplyLinkGridEffect(LinkClicked, EnableLink);
            Utilities.ConfigureDocumentGrid(_resultsGrid.DisplayLayout);

            _asyncOperation = new GoFileRoomAsyncOperation(this);
            _asyncOperation.Cancelled += _asyncOperation_Cancelled;
            _asyncOperation.Completed += _asyncOperation_Completed;
            _asyncOperation.Failed += _asyncOperation_Failed;
            // May return null here; the form still opens and the search click tries again.
            _session = Utilities.CreateAuthenticatedSession(this, null, null);
        }

        /// <summary>
        /// Lazily enumerated, so cell values are read at enumeration time and should be read after
        /// OK has committed grid edits.
        /// </summary>
        [NotNull]
        public IEnumerable<Tuple<string, string>> SelectedDocuments
        {
            get
            {
                foreach (UltraGridRow gridRow in _resultsGrid.Rows.GetRowEnumerator(GridRowType.DataRow, null, null).Cast<UltraGridRow>())
                {
                    if (!gridRow.IsDataRow || gridRow.Cells == null)
                    {
                        continue;
                    }

                    // Relies on Completed having set every row to false, so the cast never meets
                    // an unset value.
                    bool isChecked = (bool)gridRow.Cells[CheckBoxColumnName].Value;
                    string documentId = gridRow.Cells["documentId"].Value as string;
                    // Falls back to the id when Description is not a string, so a row with
                    // Description null and documentId "D1" yields ("D1", "D1").
                    string description = gridRow.Cells["Description"].Value as string ?? gridRow.Cells["documentId"].Value as string;
                    // Checked rows without an id are skipped.
                    if (isChecked && !string.IsNullOrEmpty(documentId))
                    {
                        yield return new Tuple<string, string>(description, documentId);
                    }
                }
            }
        }

        [CanBeNull]
        public string SelectedDrawerId
        {
            get
            {
                return _mappingControl.SelectedDrawerId;
            }
        }

        public MappingContext MappingContext
        {
            get
            {
                return _mappingControl.MappingContext;
            }

            set
            {
                _mappingControl.MappingContext = value;
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            var culture = Formatter.CurrentCulture;
            // Clearing the items also drops the current choice, so the count must be picked again
            // after each translation.
            _numberOfResultsComboBox.Items.Clear();
            // Formatted with the current culture because the search click parses the chosen item
            // back with Convert.ToInt32 and the same culture.
            _numberOfResultsComboBox.Items.AddRange(new object[] { Formatter.FormatInteger(5, culture, true),
                                                                   Formatter.FormatInteger(10, culture, true), 
                                                                   Formatter.FormatInteger(25, culture, true),
                                                                   Formatter.FormatInteger(50, culture, true),
                                                                   Formatter.FormatInteger(100, culture, true),
                                                                   Formatter.FormatInteger(150, culture, true) });

            _mappingControl.PerformTranslation();
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            _numberOfResultsLabel.Text = Strings.GoFileRoomSelectionForm_Maximum_number_of_results;
            Text = StringFormatter.Format(Strings.GoFileRoomSelectionForm_Select_GoFileRoom_Documents, BrandManager.GetString(@"GoFileRoom", Formatter.CurrentUICulture));
            _searchButton.Text = Strings.GoFileRoomSelectionForm_Search;
        }

        /// <summary>
        /// A click on the check box column toggles it and stops there; any other cell opens the
        /// row's document only when a non-empty drawer id is selected and EnableLink accepts the
        /// cell.
        /// </summary>
        private void LinkClicked([NotNull] UltraGridCell clickedCell)
        {
            if (clickedCell.Column.Key == CheckBoxColumnName)
            {
                clickedCell.Value = !(bool)clickedCell.Value;
                return;
            }

            string selectedDrawerId = SelectedDrawerId;
            if (clickedCell.Column.Key != CheckBoxColumnName
                && !string.IsNullOrEmpty(selectedDrawerId)
                && EnableLink(clickedCell))
	        {
                Utilities.LaunchDocument(selectedDrawerId, (string)clickedCell.Row.Cells[@"documentId"].Value);
	        }
        }

        /// <summary>
        /// True only when a drawer id is set and the row has a documentId cell holding a string,
        /// which guarantees the cast in LinkClicked succeeds.
        /// </summary>
        private bool EnableLink([NotNull] UltraGridCell clickedCell)
        {
            return SelectedDrawerId != null
                   && clickedCell.Row.Cells.Exists(@"documentId")
                   && clickedCell.Row.Cells[@"documentId"].Value is string;
        }

        /// <summary>
        /// Failures are only logged; the grid stays empty because the search click cleared it
        /// before starting.
        /// </summary>
        private static void _asyncOperation_Failed(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Common.Log.Logger.Error(e.Exception);
        }

        /// <summary>
        /// A null result table leaves the grid unbound.
        /// </summary>
        private void _asyncOperation_Completed(object sender, EventArgs e)
        {
            if (_asyncOperation.ResultsTable == null)
            {
                return;
            }

            // The column is added before binding so InitializeLayout can find it and the grid
            // shows it as a check box.
            _asyncOperation.ResultsTable.Columns.Add(CheckBoxColumnName, typeof (bool));
            foreach (DataRow row in _asyncOperation.ResultsTable.Rows)
            {
                row[CheckBoxColumnName] = false;
            }

            _resultsGrid.DataSource = _asyncOperation.ResultsTable;
        }

        private static void _asyncOperation_Cancelled(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs when the table is bound and needs the Selected column to exist; it is moved to the
        /// first visible position.
        /// </summary>
        private void _resultsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            Utilities.ConfigureDocumentBand(e.Layout.Bands[0]);
            UltraGridColumn checkBoxColumn = _resultsGrid.DisplayLayout.Bands[0].Columns[CheckBoxColumnName];
            checkBoxColumn.Header.Caption = SetupStrings.GoFileRoomSelectionForm_Selected;
            checkBoxColumn.Header.VisiblePosition = 0;
        }

        private void _searchButton_Click(object sender, EventArgs e)
        {
            // Retries authentication here since the constructor's attempt may have failed.
            if (_session == null)
            {
                _session = Utilities.CreateAuthenticatedSession(this, null, null);
            }

            // Still no session means the search is silently abandoned.
            if (_session == null)
            {
                return;
            }

            // Index values are resolved against today's date and the drawer chosen in the mapping
            // control.
            var resolvedIndexValues = new List<IndexMapping>(Utilities.GetResolvedIndexValues(ServiceManager.CurrentDataService, _session, _mappingControl.ToDataTable(), null, DateTime.Today, string.Empty, _mappingControl.SelectedDrawerId)); // Table Name parameter is not necessary when sending the custom drawer id
            // Built in the same order as the resolved mappings, one index per mapping.
            var indicies = new List<Index>();
            foreach (IndexMapping indexMapping in resolvedIndexValues)
            {
                indicies.Add(indexMapping.Index);
            }

            // Passes the session, drawer, indexes, the extra document properties to return and the
            // maximum result count; an unselected count gives Convert.ToInt32 a null and so 0.
            _asyncOperation.SetState(_session,
                                     _mappingControl.SelectedDrawerId,
                                     resolvedIndexValues,
                                     indicies,
                                     new List<string>
                                     {
                                         GoFileRoomStrings.SearchDrawerProperty.FileSize,
                                         GoFileRoomStrings.SearchDrawerProperty.LastModifiedBy,
                                         GoFileRoomStrings.SearchDrawerProperty.CheckedOutBy,
                                         GoFileRoomStrings.SearchDrawerProperty.DocumentType,
                                         GoFileRoomStrings.SearchDrawerProperty.PageCount
                                     },
                                     Convert.ToInt32(_numberOfResultsComboBox.SelectedItem, Formatter.CurrentCulture));

            // Unbinding first keeps results and check marks from an earlier search from being
            // shown or returned.
            _resultsGrid.DataSource = null;
            _asyncOperation.StartDialog(this);
        }

        /// <summary>
        /// Ending edit mode and updating data pushes a just-toggled check box into the table before
        /// the caller reads SelectedDocuments.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            _resultsGrid.PerformAction(UltraGridAction.ExitEditMode); // The grid only saves the value when you leave edit mode.
            _resultsGrid.UpdateData(); // The grid only saves the value when you leave edit mode.
            DialogResult = DialogResult.OK;
        }

        private void _cancelButtom_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the async operation and session are
            // not disposed by this form.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid sits in row 3 spanning four columns, the mapping control in row 0, and the
        /// count label, combo box and search button in row 2; the two 50 percent rows split the
        /// spare height between mapping control and grid.
        /// </summary>
        private void InitializeComponent()
        {
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._numberOfResultsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._numberOfResultsComboBox = new System.Windows.Forms.ComboBox();
            this._searchButton = new System.Windows.Forms.Button();
            this._resultsGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._mappingControl = new GoFileRoomMappingUserControl();
            this.okCancelButtonPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._resultsGrid)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.okCancelButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.Location = new System.Drawing.Point(3, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 0);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 9;
            this._okButton.Text = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(84, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 0);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(86, 23);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.Text = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButtom_Click);
            // 
            // _numberOfResultsLabel
            // 
            this._numberOfResultsLabel.AutoSize = true;
            this._numberOfResultsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._numberOfResultsLabel.Location = new System.Drawing.Point(461, 275);
            this._numberOfResultsLabel.Name = "_numberOfResultsLabel";
            this._numberOfResultsLabel.Size = new System.Drawing.Size(123, 28);
            this._numberOfResultsLabel.TabIndex = 7;
            this._numberOfResultsLabel.Text = "_numberOfResultsLabel:";
            // 
            // _numberOfResultsComboBox
            // 
            this._numberOfResultsComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._numberOfResultsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._numberOfResultsComboBox.FormattingEnabled = true;
            this._numberOfResultsComboBox.Location = new System.Drawing.Point(590, 278);
            this._numberOfResultsComboBox.Name = "_numberOfResultsComboBox";
            this._numberOfResultsComboBox.Size = new System.Drawing.Size(75, 21);
            this._numberOfResultsComboBox.TabIndex = 6;
            // 
            // _searchButton
            // 
            this._searchButton.AutoSize = true;
            this._searchButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._searchButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._searchButton.Location = new System.Drawing.Point(671, 278);
            this._searchButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._searchButton.Name = "_searchButton";
            this._searchButton.Size = new System.Drawing.Size(86, 23);
            this._searchButton.TabIndex = 10;
            this._searchButton.Text = "_searchButton";
            this._searchButton.UseVisualStyleBackColor = true;
            this._searchButton.Click += new System.EventHandler(this._searchButton_Click);
            // 
            // _resultsGrid
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._resultsGrid, 4);
            this._resultsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultsGrid.Location = new System.Drawing.Point(3, 306);
            this._resultsGrid.Name = "_resultsGrid";
            this._resultsGrid.Size = new System.Drawing.Size(754, 261);
            this._resultsGrid.TabIndex = 0;
            this._resultsGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._resultsGrid_InitializeLayout);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this._resultsGrid, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._searchButton, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this._numberOfResultsLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._numberOfResultsComboBox, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._mappingControl, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(760, 570);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // _mappingControl
            // 
            this._mappingControl.AutoSize = true;
            this._mappingControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumnSpan(this._mappingControl, 5);
            this._mappingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mappingControl.Location = new System.Drawing.Point(3, 3);
            this._mappingControl.MappingContext = TelveTro.Practice.Presentation.Setup.MappingContext.ClientDashboard;
            this._mappingControl.Name = "_mappingControl";
            this._mappingControl.Size = new System.Drawing.Size(754, 261);
            this._mappingControl.TabIndex = 5;
            // 
            // okCancelButtonPanel
            // 
            this.okCancelButtonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okCancelButtonPanel.AutoSize = true;
            this.okCancelButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.okCancelButtonPanel.Controls.Add(this._cancelButton);
            this.okCancelButtonPanel.Controls.Add(this._okButton);
            this.okCancelButtonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.okCancelButtonPanel.Location = new System.Drawing.Point(599, 581);
            this.okCancelButtonPanel.Name = "okCancelButtonPanel";
            this.okCancelButtonPanel.Size = new System.Drawing.Size(173, 29);
            this.okCancelButtonPanel.TabIndex = 12;
            // 
            // GoFileRoomSelectionForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(784, 622);
            this.Controls.Add(this.okCancelButtonPanel);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(550, 350);
            this.Name = "GoFileRoomSelectionForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.okCancelButtonPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this._resultsGrid)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.okCancelButtonPanel.ResumeLayout(false);
            this.okCancelButtonPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
