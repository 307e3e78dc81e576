using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Timer = System.Windows.Forms.Timer;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.ClientManagement.Views
{
    internal class ClientView : UserControl, ITranslator
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            _clientFilterPanel = new System.Windows.Forms.Panel();
            _clientFilter = new FilterSingleLine();
            _splitContainer = new System.Windows.Forms.SplitContainer();
            _clientGrid = new CommonAccessGrid();
            _resultLimitContainerPanel = new System.Windows.Forms.Panel();
            _clientResultLimitPanel = new ResultLimitIndicatorPanel();
            _clientMenu = new System.Windows.Forms.ContextMenuStrip(components);
            _addClientMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _editClientMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _deleteClientMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _clientSeparator = new System.Windows.Forms.ToolStripSeparator();
            _addNoteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _addPhoneCallMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _addPhoneMessageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _addEmailMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _interactionSeparator = new System.Windows.Forms.ToolStripSeparator();
            _printClientGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _keyDelayTimer = new System.Windows.Forms.Timer(components);
            _contactMenu = new System.Windows.Forms.ContextMenuStrip(components);
            _addContactMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _editContactMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _deleteContactMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _contactSeparator = new System.Windows.Forms.ToolStripSeparator();
            _clientFilterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_splitContainer)).BeginInit();
            _splitContainer.Panel1.SuspendLayout();
            _splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_clientGrid)).BeginInit();
            _resultLimitContainerPanel.SuspendLayout();
            _clientMenu.SuspendLayout();
            _contactMenu.SuspendLayout();
            SuspendLayout();
            // 
            // _clientFilterPanel
            // 
            _clientFilterPanel.AutoSize = true;
            _clientFilterPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _clientFilterPanel.BackColor = System.Drawing.Color.Transparent;
            _clientFilterPanel.Controls.Add(_clientFilter);
            _clientFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            _clientFilterPanel.Location = new System.Drawing.Point(0, 0);
            _clientFilterPanel.Margin = new System.Windows.Forms.Padding(0);
            _clientFilterPanel.Name = "_clientFilterPanel";
            _clientFilterPanel.Size = new System.Drawing.Size(657, 27);
            _clientFilterPanel.TabIndex = 0;
            // 
            // _clientFilter
            // 
            _clientFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            _clientFilter.Location = new System.Drawing.Point(0, 3);
            _clientFilter.Margin = new System.Windows.Forms.Padding(0);
            _clientFilter.Name = "_clientFilter";
            _clientFilter.Size = new System.Drawing.Size(657, 24);
            _clientFilter.TabIndex = 0;
            // 
            // _splitContainer
            // 
            _splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            _splitContainer.Location = new System.Drawing.Point(0, 27);
            _splitContainer.Name = "_splitContainer";
            _splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            _splitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            _splitContainer.Panel1.Controls.Add(_clientGrid);
            _splitContainer.Panel1.Controls.Add(_resultLimitContainerPanel);
            _splitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            // 
            // _splitContainer.Panel2
            // 
            _splitContainer.Panel2.BackColor = System.Drawing.Color.Transparent;
            _splitContainer.Size = new System.Drawing.Size(657, 453);
            _splitContainer.SplitterDistance = 229;
            _splitContainer.TabIndex = 1;
            // 
            // _clientGrid
            // 
            appearance.BackColor = System.Drawing.SystemColors.Control;
            appearance.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            _clientGrid.DisplayLayout.GroupByBox.Appearance = appearance;
            appearance2.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            _clientGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance2;
            _clientGrid.DisplayLayout.MaxBandDepth = 5;
            _clientGrid.DisplayLayout.MaxColScrollRegions = 1;
            _clientGrid.DisplayLayout.MaxRowScrollRegions = 1;
            _clientGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            _clientGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            _clientGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
            _clientGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            _clientGrid.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            appearance4.BorderColor = System.Drawing.SystemColors.ControlDark;
            _clientGrid.DisplayLayout.Override.RowAppearance = appearance4;
            _clientGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            _clientGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            _clientGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            _clientGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            _clientGrid.Dock = System.Windows.Forms.DockStyle.Top;
            _clientGrid.Location = new System.Drawing.Point(0, 30);
            _clientGrid.Name = "_clientGrid";
            _clientGrid.ReadOnlyTemplateOnBottom = true;
            _clientGrid.Size = new System.Drawing.Size(657, 199);
            _clientGrid.TabIndex = 1;
            _clientGrid.AfterRowActivate += new System.EventHandler(clientViewClientGrid_AfterRowActivate);
            _clientGrid.AfterRowCollapsed += new Infragistics.Win.UltraWinGrid.RowEventHandler(clientViewClientGrid_AfterRowCollapsed);
            _clientGrid.AfterRowExpanded += new Infragistics.Win.UltraWinGrid.RowEventHandler(clientViewClientGrid_AfterRowExpanded);
            _clientGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(clientViewClientGrid_AfterSelectChange);
            _clientGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(clientViewClientGrid_KeyDown);
            _clientGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(clientGrid_KeyPress);
            _clientGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(clientViewClientGrid_MouseDown);
            // 
            // _resultLimitContainerPanel
            // 
            _resultLimitContainerPanel.Controls.Add(_clientResultLimitPanel);
            _resultLimitContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            _resultLimitContainerPanel.Location = new System.Drawing.Point(0, 2);
            _resultLimitContainerPanel.Name = "_resultLimitContainerPanel";
            _resultLimitContainerPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            _resultLimitContainerPanel.Size = new System.Drawing.Size(657, 28);
            _resultLimitContainerPanel.TabIndex = 0;
            _resultLimitContainerPanel.Visible = false;
            // 
            // _clientResultLimitPanel
            // 
            _clientResultLimitPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))));
            _clientResultLimitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _clientResultLimitPanel.Location = new System.Drawing.Point(0, 0);
            _clientResultLimitPanel.Name = "_clientResultLimitPanel";
            _clientResultLimitPanel.Padding = new System.Windows.Forms.Padding(1);
            _clientResultLimitPanel.Size = new System.Drawing.Size(657, 24);
            _clientResultLimitPanel.TabIndex = 0;
            _clientResultLimitPanel.ResultLimitIncreased += new System.EventHandler(_clientResultLimitPanel_ResultLimitIncreased);
            // 
            // _clientMenu
            // 
            _clientMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _addClientMenuItem,
            _editClientMenuItem,
            _deleteClientMenuItem,
            _clientSeparator,
            _addNoteMenuItem,
            _addPhoneCallMenuItem,
            _addPhoneMessageMenuItem,
            _addEmailMenuItem,
            _interactionSeparator,
            _printClientGridMenuItem});
            _clientMenu.Name = "clientContextMenuStrip";
            _clientMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            _clientMenu.ShowImageMargin = false;
            _clientMenu.Size = new System.Drawing.Size(158, 192);
            _clientMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(clientContextMenuStrip_Closed);
            _clientMenu.Opening += new System.ComponentModel.CancelEventHandler(clientContextMenuStrip_Opening);
            // 
            // _addClientMenuItem
            // 
            _addClientMenuItem.Name = "_addClientMenuItem";
            _addClientMenuItem.Size = new System.Drawing.Size(157, 22);
            _addClientMenuItem.Click += new System.EventHandler(addClientMenuItem_Click);
            // 
            // _editClientMenuItem
            // 
            _editClientMenuItem.Name = "_editClientMenuItem";
            _editClientMenuItem.Size = new System.Drawing.Size(157, 22);
            _editClientMenuItem.Click += new System.EventHandler(editClientMenuItem_Click);
            // 
            // _deleteClientMenuItem
            // 
            _deleteClientMenuItem.Name = "_deleteClientMenuItem";
            _deleteClientMenuItem.Size = new System.Drawing.Size(157, 22);
            _deleteClientMenuItem.Click += new System.EventHandler(deleteClientMenuItem_Click);
            // 
            // _clientSeparator
            // 
            _clientSeparator.Name = "_clientSeparator";
            _clientSeparator.Size = new System.Drawing.Size(154, 6);
            // 
            // _addNoteMenuItem
            // 
            _addNoteMenuItem.Name = "_addNoteMenuItem";
            _addNoteMenuItem.Size = new System.Drawing.Size(157, 22);
            _addNoteMenuItem.Click += new System.EventHandler(newNoteToolStripMenuItem_Click);
            // 
            // _addPhoneCallMenuItem
            // 
            _addPhoneCallMenuItem.Name = "_addPhoneCallMenuItem";
            _addPhoneCallMenuItem.Size = new System.Drawing.Size(157, 22);
            _addPhoneCallMenuItem.Click += new System.EventHandler(newPhoneCallToolStripMenuItem_Click);
            // 
            // _addPhoneMessageMenuItem
            // 
            _addPhoneMessageMenuItem.Name = "_addPhoneMessageMenuItem";
            _addPhoneMessageMenuItem.Size = new System.Drawing.Size(157, 22);
            _addPhoneMessageMenuItem.Click += new System.EventHandler(newPhoneMessageToolStripMenuItem_Click);
            // 
            // _addEmailMenuItem
            // 
            _addEmailMenuItem.Name = "_addEmailMenuItem";
            _addEmailMenuItem.Size = new System.Drawing.Size(157, 22);
            _addEmailMenuItem.Click += new System.EventHandler(newEmailToolStripMenuItem_Click);
            // 
            // _interactionSeparator
            // 
            _interactionSeparator.Name = "_interactionSeparator";
            _interactionSeparator.Size = new System.Drawing.Size(154, 6);
            // 
            // _printClientGridMenuItem
            // 
            _printClientGridMenuItem.Name = "_printClientGridMenuItem";
            _printClientGridMenuItem.Size = new System.Drawing.Size(157, 22);
            _printClientGridMenuItem.Click += new System.EventHandler(printGridToolStripMenuItem_Click);
            // 
            // _keyDelayTimer
            // 
            _keyDelayTimer.Tick += new EventHandler(keyDelayTimer_Tick);
            // 
            // _contactMenu
            // 
            _contactMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _addContactMenuItem,
            _editContactMenuItem,
            _deleteContactMenuItem,
            _contactSeparator});
            _contactMenu.Name = "contactContextMenuStrip";
            _contactMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            _contactMenu.ShowImageMargin = false;
            _contactMenu.Size = new System.Drawing.Size(144, 76);
            _contactMenu.Opening += new System.ComponentModel.CancelEventHandler(contactContextMenuStrip_Opening);
            // 
            // _addContactMenuItem
            // 
            _addContactMenuItem.Name = "_addContactMenuItem";
            _addContactMenuItem.Size = new System.Drawing.Size(143, 22);
            _addContactMenuItem.Click += new System.EventHandler(addContactMenuItem_Click);
            // 
            // _editContactMenuItem
            //
            _editContactMenuItem.Name = "_editContactMenuItem";
            _editContactMenuItem.Size = new System.Drawing.Size(143, 22);
            _editContactMenuItem.Click += new System.EventHandler(editContactMenuItem_Click);
            // 
            // _deleteContactMenuItem
            // 
            _deleteContactMenuItem.Name = "_deleteContactMenuItem";
            _deleteContactMenuItem.Size = new System.Drawing.Size(143, 22);
            _deleteContactMenuItem.Click += new System.EventHandler(deleteContactMenuItem_Click);
            // 
            // _contactSeparator
            // 
            _contactSeparator.Name = "_contactSeparator";
            _contactSeparator.Size = new System.Drawing.Size(140, 6);
            // 
            // ClientView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_splitContainer);
            Controls.Add(_clientFilterPanel);
            Name = "ClientView";
            Size = new System.Drawing.Size(657, 480);
            _clientFilterPanel.ResumeLayout(false);
            _splitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_splitContainer)).EndInit();
            _splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_clientGrid)).EndInit();
            _resultLimitContainerPanel.ResumeLayout(false);
            _clientMenu.ResumeLayout(false);
            _contactMenu.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

        }

        #region Constants

        private const string ClientGridSettingsKey = "ClientView.Clients";
        private const string ContactTypeAsTextColumnKey = "ContactTypeAsText";

        #endregion

        #region Fields

        private System.ComponentModel.IContainer components;
        private bool _inInteractionGrid;
        private IAddOnTheFlyData _addOnTheFlyData;
        private ClientViewLinkInfo _linkInfo;
        private string _currentClientName = string.Empty;
        private ApplyFilterEventArgs _currentFilter;
        private readonly InteractionView _interactionView = new InteractionView();
        private int? _currentClientKey;
        private SplitContainer _splitContainer;
        private FilterSingleLine _clientFilter;
        private Panel _clientFilterPanel;
        private bool _needsInteractionsUpdate;
        private ContextMenuStrip _clientMenu;
        private ContextMenuStrip _contactMenu;
        private ToolStripMenuItem _addClientMenuItem;
        private ToolStripMenuItem _editClientMenuItem;
        private ToolStripMenuItem _deleteClientMenuItem;
        private ToolStripSeparator _clientSeparator;
        private ToolStripMenuItem _addContactMenuItem;
        private ToolStripMenuItem _editContactMenuItem;
        private ToolStripMenuItem _deleteContactMenuItem;
        private ToolStripSeparator _contactSeparator;
        private ToolStripMenuItem _addEmailMenuItem;
        private ToolStripMenuItem _addNoteMenuItem;
        private ToolStripMenuItem _addPhoneCallMenuItem;
        private ToolStripMenuItem _addPhoneMessageMenuItem;
        private ToolStripSeparator _interactionSeparator;
        private ToolStripMenuItem _printClientGridMenuItem;
        private Panel _resultLimitContainerPanel;
        private Timer _keyDelayTimer;
        private ResultLimitIndicatorPanel _clientResultLimitPanel;
        private CommonAccessGrid _clientGrid;

        #endregion

        #region Constructor

        public ClientView()
        {
            InitializeComponent();
            
            _linkInfo = new ClientViewLinkInfo();
            _clientGrid.Dock = DockStyle.Fill;
            _clientMenu.ShowImageMargin = false;
            _contactMenu.ShowImageMargin = false;
            _contactMenu.ShowImageMargin = false;
            this._interactionView.AddOnTheFlyData = (IAddOnTheFlyData) this.Parent;
            this._interactionView.Dock = DockStyle.Fill;
            this._interactionView.ShowFilter = false;
            this._interactionView.TabIndex = 2;
            this._interactionView.TabStop = false;
            this._interactionView.Margin = new Padding(0);
            this._interactionView.Padding = new Padding(0);
            this._splitContainer.Panel2.Margin = new Padding(0);
            this._splitContainer.Panel2.Controls.Add(this._interactionView);
            this._interactionView.Grid.Enter += this.interactionGrid_Enter;
            _clientGrid.InitializeLayout +=
                new InitializeLayoutEventHandler(clientViewClientGrid_InitializeLayout);
            _clientGrid.InitializeRow +=
                new InitializeRowEventHandler(clientViewClientGrid_InitializeRow);
            _clientGrid.BeforeRowsDeleted +=
                new BeforeRowsDeletedEventHandler(clientViewClientGrid_BeforeRowsDeleted);
            _clientGrid.InitializePrintPreview +=
                new InitializePrintPreviewEventHandler(clientViewClientGrid_InitializePrintPreview);
            _clientGrid.DoubleClickRow +=
                new DoubleClickRowEventHandler(clientGrid_DoubleClickRow);
            _clientGrid.Enter += clientGrid_Enter;
            _clientGrid.AfterSortChange += _clientGrid_AfterSortChange;
            _clientGrid.KeyDown += _clientGrid_KeyDown;
            GridEffects.ApplyColumnChooserOnCloseEffect(_clientGrid, (() => OnRefreshRequested(_currentFilter)));
        }

        void _clientGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                if (_clientGrid.DisplayLayout.Bands[0].Override.SelectTypeRow != SelectType.None)
                {
                    _clientGrid.Selected.Rows.Clear();
                    _clientGrid.Selected.Rows.AddRange((UltraGridRow[])_clientGrid.Rows.All);
                }
            }
        }

        void _clientGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            if (e.Band.Key == "Client")
            {
                OnRefreshRequested(_currentFilter);
            }
        }        

        private void _clientResultLimitPanel_ResultLimitIncreased(object sender, EventArgs e)
        {
            _linkInfo.ClientGridLinkInfo.ResultLimit = ResultLimit;
            OnRefreshRequested(_currentFilter);
        }

        void clientGrid_Enter(object sender, EventArgs e)
        {
            _inInteractionGrid = false;
        }

        private void interactionGrid_Enter(object sender, EventArgs e)
        {
            _inInteractionGrid = true;
        }

        /// <summary>
        /// Occurs when the client grid receives double-click.
        /// Activates the appropriate thing based on the row clicked on.
        /// </summary>
        private void clientGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (e.Row.IsDataRow)
            {
                if (
                    e.Row.Band.Key.Equals("Client", StringComparison.OrdinalIgnoreCase))
                {
                    if (!ClientManagementPermissions.HasClientEditPermission())
                        return;
                    int clientKey = (int) e.Row.Cells["client_KEY"].Value;
                    EditClient(clientKey);
                }
                else if (
                    e.Row.Cells.IndexOf("contact_type_KEY") >= 0)
                {
                    EditContact(e.Row.Cells["contact_KEY"].Value);
                }
            }
        }

        private void clientViewClientGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            e.Cancel = true;
            if (e.Rows.Length == 0)
                return;
            if (
                e.Rows[0].Band.Key.Equals("Client", StringComparison.OrdinalIgnoreCase))
                DeleteClientRows(e.Rows);
            else
                DeleteContactRows(e.Rows);
        }

        private static void clientViewClientGrid_InitializePrintPreview(object sender,
                                                                        CancelablePrintPreviewEventArgs e)
        {
            e.PrintDocument.DefaultPageSettings.Landscape = true;
            e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Top = 50;
        }

        private void clientViewClientGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            var clientGrid = sender as CommonAccessGrid;

            e.Layout.Override.AllowAddNew = AllowAddNew.No;
            e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
            e.Layout.Override.AllowGroupBy = DefaultableBoolean.True;
            e.Layout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            e.Layout.Override.SelectTypeCell = SelectType.None;
            e.Layout.Override.GroupByColumnsHidden = DefaultableBoolean.False;
            GridEffects.ApplyColumnChooserEffect(e.Layout);

            InitializeClientBand();
            if (e.Layout.Bands.Count > 1 &&
                ClientManagementPermissions.HasContactViewPermission())
            {
                InitializeContactBand();
            }

            if (clientGrid != null)
            {
                clientGrid.GridSettings = new CommonGridSettings(ClientGridSettingsKey);
                if (clientGrid.DisplayLayout.Bands[0].SortedColumns.Count == 0)
                {
                    clientGrid.DisplayLayout.Bands[0].SortedColumns.Add("client_id", false);
                }
            }
        }

        private void InitializeClientBand()
        {
            if (_clientGrid.DataSource == null)
                return;
            UltraGridBand band = _clientGrid.DisplayLayout.Bands["Client"];
            band.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;
            band.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;

            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            int i = 0;
            var visibleClientColumns = new System.Collections.Generic.List<GridColumnDescriptor>(ClientViewInfo.Columns);
            foreach (UltraGridColumn col in band.Columns)
            {
                GridColumnDescriptor desc =
                    visibleClientColumns.Find(d => d.DataColumnDescriptor.ColumnName.Equals(col.Key, StringComparison.Ordinal));
                if (desc != null)
                {
                    col.Header.Caption = glossaryTerms.Translate(desc.Label);
                    col.ColumnChooserCaption = desc.ColumnChooserCaption;
                    col.Header.ToolTipText = desc.ColumnChooserCaption;
                    col.Header.VisiblePosition = i++;
                    col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                    col.Hidden = desc.HiddenByDefault;
                }
                else
                {
                    col.Hidden = true;
                    CustomFieldValueColumn desc2 = ClientCustomFieldInfo.Columns[col.Key, false];
                    if (desc2 == null || desc2.Invisible)
                        col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
                    
                }
            }
            GridEffects.InitializeCustomFieldColumns(band, ClientCustomFieldInfo);
            GridEffects.AddMissingCustomFieldColumns(band, ClientCustomFieldInfo);
            GridEffects.ApplyBooleanCheckImageColumnEffect(band);
            band.Columns["client_id"].AllowGroupBy = DefaultableBoolean.False;
        }

        private void TranslateHeaders()
        {
            if (_clientGrid.DataSource == null)
                return;
            GlossaryTerm presentationCultureContactTypeGlossaryTerm =
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);
            UltraGridBand band = _clientGrid.DisplayLayout.Bands["Client"];
            band.Header.Caption =
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural;
            if (_clientGrid.DisplayLayout.Bands.Count > 1)
                _clientGrid.DisplayLayout.Bands[1].Header.Caption = presentationCultureContactTypeGlossaryTerm.Plural;
            foreach (GridColumnDescriptor desc in ClientViewInfo.Columns)
                    band.Columns[desc.DataColumnDescriptor.ColumnName].Header.Caption =
                        GlossaryTerms.Instance.Translate(desc.Label);
        }

        [NotNull]
        private static System.Collections.Generic.IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                return new[]
                {
                    //Set Allow Group by false for all types of address to remove duplicate group by columns.
                    new ColumnConfiguration (ContactTypeAsTextColumnKey,
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Type;
                                              col.ColumnChooserCaption = ClientManagementStrings.ClientView_TypeDescription;
                                              col.Header.ToolTipText = col.ColumnChooserCaption;
                                          },
                                          col =>
                                          {
                                              var editor = new UltraTextEditor();                                              
                                              col.Hidden = false;
                                              col.EditorComponent = editor;
                                              editor.DataFilter = new DataFilterBase(ContactTypeEntity.ContactTypeKey,
                                                                                     "Contact_Type",
                                                                                     ContactTypeEntity.Description,
                                                                                     true);
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                          }),
                    new ColumnConfiguration ("contact_type_KEY",
                                          col =>
                                          {                                              
                                              col.Header.Caption = string.Empty;
                                              col.ColumnChooserCaption = ClientManagementStrings.ClientView_Type_Icon;
                                              col.Header.ToolTipText = col.ColumnChooserCaption;
                                          },
                                          col =>
                                          {                                              
                                              col.Width = 20;
                                              col.LockedWidth = true;
                                              col.Hidden = false;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.CellActivation = Activation.Disabled;
                                              col.CellAppearance.ImageHAlign = HAlign.Center;
                                              col.CellAppearance.ForegroundAlpha = Alpha.Transparent;
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                          }),
                    new ColumnConfiguration ("file_as",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_File_as;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = false;
                                          }),
                    new ColumnConfiguration ("name",
                                          col =>
                                          {
                                              col.Header.Caption = ClientManagementStrings.ClientView_Name;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = false;
                                          }),                    
                    new ColumnConfiguration ("title",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Title;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = false;
                                          }),
                    new ColumnConfiguration ("company",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Company;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = false;
                                          }),
                    new ColumnConfiguration ("contact_phone__phone",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Primary_Phone;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = false;
                                          }),
                    new ColumnConfiguration ("contact_phone__extension",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Extension;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = false;
                                          }),
                    new ColumnConfiguration ("contact_email__email",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Primary_E_mail;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = false;
                                          }), 
                    new ColumnConfiguration ("primary__contact_address__city",
                                          col =>
                                          {
                                              col.Header.Caption = ClientManagementStrings.ClientView_City__Primary;
                                              col.Header.ToolTipText = ClientManagementStrings.ClientView_City__Primary_Address;
                                          },
                                          col =>
                                          {
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("primary__contact_address__state_abbreviation",
                                          col =>
                                          {
                                              col.Header.Caption = StringFormatter.Format(
                                                  ClientManagementStrings.ClientView_StatePrimary, 
                                                  BrandManager.GetString("State", Formatter.CurrentUICulture));                                              
                                              col.Header.ToolTipText = StringFormatter.Format(
                                                                                     ClientManagementStrings.ClientView_StatePrimaryAddress,
                                                                                     BrandManager.GetString("State", Formatter.CurrentUICulture));
                                          },
                                          col =>
                                          {
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("primary__contact_address__postal_code",
                                          col =>
                                          {
                                              col.Header.Caption =
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_ZipPrimary,
                                                                BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture));
                                              col.Header.ToolTipText =
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_ZipPrimaryAddress,
                                                                BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture));
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("mailing__contact_address__city",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_CityMailing;
                                              col.Header.ToolTipText = ClientManagementStrings.ClientView_CityMailingAddress;
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("mailing__contact_address__state_abbreviation",
                                          col =>
                                          {                                              
                                              col.Header.Caption = StringFormatter.Format(
                                                                                 ClientManagementStrings.ClientView_StateMailing,
                                                                                 BrandManager.GetString("State", Formatter.CurrentUICulture));                                              
                                              col.Header.ToolTipText = StringFormatter.Format(
                                                                                     ClientManagementStrings.ClientView_StateMailingAddress,
                                                                                     BrandManager.GetString("State", Formatter.CurrentUICulture));
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("mailing__contact_address__postal_code",
                                          col =>
                                          {
                                              col.Header.Caption = 
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_ZipMailing, 
                                                                BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture));
                                              col.Header.ToolTipText =
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_ZipMailingAddress,
                                                                BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture));
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),                    
                    new ColumnConfiguration ("primary_contact",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Primary;
                                              col.Header.ToolTipText =
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_PrimaryContact,
                                                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("preferred_contact",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Preferred;
                                              col.Header.ToolTipText =
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_PreferredContact,
                                                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("billing_contact",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Billing;
                                              col.Header.ToolTipText =
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_BillingContact,
                                                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("additional_contact",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_Additional;
                                              col.Header.ToolTipText =
                                                  StringFormatter.Format(
                                                                ClientManagementStrings.ClientView_AdditionalContact,
                                                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
                                              col.ColumnChooserCaption = col.Header.ToolTipText;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("portal_user__login",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_PortalLogin;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("portal_user__first_name",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_PortalFirstName;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("portal_user__last_name",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_PortalLastName;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          }),
                    new ColumnConfiguration ("portal_user__email_address",
                                          col =>
                                          {                                              
                                              col.Header.Caption = ClientManagementStrings.ClientView_PortalEmail;
                                          },
                                          col =>
                                          {
                                              col.AllowGroupBy = DefaultableBoolean.False;
                                              col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                                              col.Hidden = true;
                                          })
                };
            }
        }

        private void InitializeContactBand()
        {
            if (_clientGrid.DataSource == null)
                return;
            UltraGridBand band = _clientGrid.DisplayLayout.Bands[1];
            band.Override.AllowColSizing = AllowColSizing.Free;
            if (!band.Columns.Exists(ContactTypeAsTextColumnKey))
            {
                band.Columns.Add(ContactTypeAsTextColumnKey);
            }
            foreach (var column in band.Columns.Cast<UltraGridColumn>())
            {
                column.CellActivation = Activation.Disabled;
                column.Hidden = true;
                CustomFieldValueColumn desc = ContactCustomFieldInfo.Columns[column.Key, false];
                if (desc == null || desc.Invisible)
                    column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
            }
            if (!band.Columns.Exists("primary_contact"))
                band.Columns.Add("primary_contact", ClientManagementStrings.ClientView_Primary).
                    DataType = typeof(bool);
            if (!band.Columns.Exists("preferred_contact"))
                band.Columns.Add("preferred_contact", ClientManagementStrings.ClientView_Preferred).
                    DataType = typeof(bool);
            if (!band.Columns.Exists("billing_contact"))
                band.Columns.Add("billing_contact", ClientManagementStrings.ClientView_Billing).
                    DataType = typeof(bool);
            if (!band.Columns.Exists("additional_contact"))
                band.Columns.Add("additional_contact", ClientManagementStrings.ClientView_Additional).
                    DataType = typeof(bool);
            GridEffects.InitializeLayout(band, ColumnConfigurations, null);
            GridEffects.InitializeCustomFieldColumns(band, ContactCustomFieldInfo);
            GridEffects.AddMissingCustomFieldColumns(band, ContactCustomFieldInfo);
            GridEffects.ApplyBooleanCheckImageColumnEffect(band);
            UltraGridColumn[] cols = new[]
                                         {
                                             band.Columns["contact_type_KEY"],
                                             band.Columns["file_as"]
                                         };
            GridEffects.ApplyLinkToMoveColumnsTogether(_clientGrid, cols);
        }

        private static void clientViewClientGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.Band.Index == 0)
            {
                var dataRow = e.Row.ListObject as DataRowView;

                // HACK: Force hide of confidential fields for DISPLAY for everyone except owner
                if (dataRow != null &&
                    !Staff.HasOfficeRights(
                        ((ICommonDataService)ServiceManager.CurrentDataService).Authorization, 
                        Privileges.CSP_Data_Contact_Client_View_MOSS, 
                        Privileges.CSP_Data_Contact_Client_View_MOSO,
                        () => dataRow.Row.Field<int?>("office_KEY")))
                {
                    foreach (var col in
                        ClientViewInfo.Columns.Where(
                            d => StringOrdinal.StartsWithIgnoreCase(d.DataColumnDescriptor.ColumnName, "contact__")))
                    {
                        e.Row.Cells[col.DataColumnDescriptor.ColumnName].Hidden = true;
                    }
                }
            }
            else if (e.Row.Band.Index == 1)
            {
                if (ClientManagementPermissions.HasContactViewPermission())
                {
                    UltraGridRow parent = e.Row.ParentRow;
                    int contactKey = (int) e.Row.Cells["contact_KEY"].Value;
                    bool isPrimary = (int) parent.Cells["contact_KEY"].Value == contactKey;
                    bool isPreferred = (int) parent.Cells["preferred__contact_KEY"].Value == contactKey;
                    bool isBilling = (int) parent.Cells["billing__contact_KEY"].Value == contactKey;

                    e.Row.Cells["primary_contact"].Value = isPrimary;
                    e.Row.Cells["preferred_contact"].Value = isPreferred;
                    e.Row.Cells["billing_contact"].Value = isBilling;
                    e.Row.Cells["additional_contact"].Value = !isPrimary;
                    
                    ContactMultipleSelectionScreen.InitializeRow(e, "contact_type_KEY");
                }
            }
        }

        private void SetInteractionGridHeaderText()
        {            
            _interactionView.InteractionGridText = StringFormatter.Format(
                ClientManagementStrings.ClientView_InteractionGridHeaderText,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Interaction).Plural,
                _currentClientName);
        }

        #endregion

        #region Publics

        public event EventHandler CurrentClientChanged;
        public event EventHandler<ApplyFilterEventArgs> ClientFilterChanged;
        public event EventHandler<ApplyFilterEventArgs> RefreshRequested;
        public event EventHandler<EnumerableEventArgs<int>> ContactDeleting;
        public event EventHandler<EnumerableEventArgs<int>> GalsaVelleting;
        public event EventHandler<ClientRowExpandedEventArgs> ClientRowExpanded; 

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal ClientViewLinkInfo LinkInfo
        {
            get { return _linkInfo; }
            set
            {
                _linkInfo = value;
                if (_linkInfo.ClientGridLinkInfo.ResultLimit != null)
                    _clientResultLimitPanel.RestoreResultLimit((int)_linkInfo.ClientGridLinkInfo.ResultLimit);
                else
                    _clientResultLimitPanel.ResetResultLimit();

                _interactionView.LinkInfo = _linkInfo.InteractionLinkInfo;
            }
        }
        public ApplyFilterEventArgs CurrentFilter
        {
            get { return _currentFilter; }
        }
        internal InteractionView InteractionView
        {
            get { return _interactionView; }
        }

        public void PerformTranslation(bool refreshRows)
        {
            SetInteractionGridHeaderText();
            TranslateHeaders();
            GridEffects.PerformTranslation(GridEffects.GetBandOrNull(_clientGrid.DisplayLayout.Bands, 1), ColumnConfigurations);
            if (refreshRows)
                _clientGrid.Rows.Refresh(RefreshRow.FireInitializeRow, true);
        }

        public void InitPermissions()
        {
            _splitContainer.Panel2Collapsed = !ClientManagementPermissions.HasViewInteractionTabPermission();
            _clientGrid.DisplayLayout.ViewStyle = ClientManagementPermissions.HasContactViewPermission()
                                                  ? ViewStyle.MultiBand
                                                  : ViewStyle.SingleBand;
        }

        private CustomFieldValueQueryReference ClientCustomFieldInfo { get; set; }

        private CustomFieldValueQueryReference ContactCustomFieldInfo { get; set; }

        /// <summary>
        /// Binds data to the grid, and resets all other aspects accordingly.
        /// </summary>
        /// <param name="dataSource">Data set containing data to bind.</param>
        /// <param name="dataMember">Table within the data set to bind.</param>
        /// <param name="clientCustomFieldInfo">Describes client custom field data columns contained by the data source.</param>
        /// <param name="contactCustomFieldInfo">Describes contact custom field data columns contained by the data source.</param>
        /// <param name="gridOnly">When true, only resets the grid binding without resetting filter or other aspects.</param>
        public void SetClientBinding(DataSet dataSource, string dataMember, 
            CustomFieldValueQueryReference clientCustomFieldInfo,
            CustomFieldValueQueryReference contactCustomFieldInfo,
            bool gridOnly = false)
        {
            ClientCustomFieldInfo = clientCustomFieldInfo;
            ContactCustomFieldInfo = contactCustomFieldInfo;

            if (!gridOnly)
                _clientFilter.RefreshFilter();

            Nullable<Int32> restoreSelectedRow = _linkInfo.ClientGridLinkInfo.Active;

            if (dataSource == null)
            {
                _clientGrid.SetDataBinding(null, dataMember);
                return;
            }

            // Save these for restore after binding
            var selectedClients = new int[_linkInfo.ClientGridLinkInfo.Selected.Count];
            if (selectedClients.Length != 0)
                _linkInfo.ClientGridLinkInfo.Selected.CopyTo(selectedClients, 0);
            var expandedRows = new int[_linkInfo.ClientGridLinkInfo.Expanded.Count];
            if (expandedRows.Length != 0)
                _linkInfo.ClientGridLinkInfo.Expanded.CopyTo(expandedRows, 0);

            _clientGrid.SetDataBinding(dataSource, dataMember);


            if (gridOnly)
                return;

            SelectClientRows(selectedClients, expandedRows, restoreSelectedRow, "client_KEY");
            //If never selected and default, select top item by default
            if (_linkInfo.ClientGridLinkInfo.Selected.Count == 0)
            {
                SelectTopClientRow();
            }
            if (CurrentClientChanged != null)
            {
                _needsInteractionsUpdate = false;
                CurrentClientChanged(this, EventArgs.Empty);
            }
            _resultLimitContainerPanel.Visible = _clientGrid.Rows.Count >= _clientResultLimitPanel.ResultLimit;
        }

        private void SelectNewClient(object clientKey)
        {
            if (clientKey == null)
                return;
            int newClientKey = (int)clientKey;
            _linkInfo.ClientGridLinkInfo.Selected.Clear();
            _linkInfo.ClientGridLinkInfo.Selected.Add(newClientKey);
            _linkInfo.ClientGridLinkInfo.Active = newClientKey;
        }

        private void SelectTopClientRow()
        {
            if (_clientGrid.Rows.Count > 0)
            {
                _clientGrid.Selected.Rows.Clear();
                _clientGrid.Rows[0].Selected = true;
                _clientGrid.Rows[0].Activate();
            }
        } 

        #region Client Interaction

        /// <summary>
        /// Binds data to interaction grid view.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="dataMember"></param>
        public void SetClientInteractionBinding(DataSet dataSource, string dataMember, CustomFieldValueQueryReference customFieldInfo)
        {
            InteractionView.SetInteractionBinding(dataSource, dataMember, customFieldInfo);
        }

        #endregion

        /// <summary>
        /// Set the onTheFlyControl implementation object.
        /// </summary>
        public IAddOnTheFlyData AddOnTheFlyData
        {
            set { _addOnTheFlyData = value; }
        }

        /// <summary>
        /// Returns the data for the interaction model (client and contact), if a grid row is active.
        /// </summary>
        /// <param name="interactionModel"></param>
        /// <returns></returns>
        public bool GetData(InteractionModel interactionModel)
        {
            if (_inInteractionGrid && _interactionView.Grid.ActiveRow != null && _interactionView.Grid.ActiveRow.IsDataRow)
            {
                return InteractionView.GetData((int)_interactionView.Grid.ActiveRow.Cells[InteractionEntity.InteractionKey].Value, interactionModel);
            }
            else if (_clientGrid.ActiveRow != null && _clientGrid.ActiveRow.IsDataRow)
            {
                switch (_clientGrid.ActiveRow.Band.Index)
                {
                    case 0:
                        interactionModel.ContactContactKEY =
                            (int?)_clientGrid.ActiveRow.Cells["contact_KEY"].Value;
                        // Default entity to contact since could be a new interaction.
                        interactionModel.OfContactKEY = interactionModel.ContactContactKEY;
                        return true;
                    case 1:
                        interactionModel.ContactContactKEY  =
                            (int?)_clientGrid.ActiveRow.Cells["contact_KEY"].Value;
                        if (_clientGrid.ActiveRow.ParentRow != null)
                            interactionModel.OfContactKEY =
                                (int?)_clientGrid.ActiveRow.ParentRow.Cells["contact_KEY"].Value;
                        return true;
                }
            }
            return false;
        }

        #region Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {
                var loadArgs = new LoadFilterArgs
                                {
                                    FilterListName = "Client",
                                    ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                                    FilterSettings = new CommonFilterSettings(ClientGridSettingsKey),
                                    AdditionalSearchFields = new System.Collections.Generic.List<GridColumnDescriptor>(ClientViewInfo.Columns)
                                };
                _clientFilter.LoadFilter(loadArgs);
                _clientFilter.FireRaiseApplyFilterEvent(true);
            }

            SetInteractionGridHeaderText();
        }

        private void clientViewClientGrid_AfterRowExpanded(object sender, RowEventArgs e)
        {
            if (e.Row.IsDataRow && e.Row.Band.Key.Equals("Client", StringComparison.OrdinalIgnoreCase))
            {
                int clientKey = (int)e.Row.Cells["client_KEY"].Value;
                if (!_linkInfo.ClientGridLinkInfo.Expanded.Contains(clientKey))
                {
                    _linkInfo.ClientGridLinkInfo.Expanded.Add(clientKey);
                }

                var dataRow = e.Row.ListObject as DataRowView;

                var eh = ClientRowExpanded;
                if (eh != null && dataRow != null && !e.Row.HasChild())
                {
                    eh(this, new ClientRowExpandedEventArgs(clientKey, dataRow.Row.Table.DataSet, ContactCustomFieldInfo));
                }
            }
        }

        private void clientViewClientGrid_AfterRowCollapsed(object sender, RowEventArgs e)
        {
            if (e.Row.IsDataRow && e.Row.Band.Key.Equals("Client", StringComparison.OrdinalIgnoreCase))
            {
                int clientKey = (int)e.Row.Cells["client_KEY"].Value;
                if (_linkInfo.ClientGridLinkInfo.Expanded.Contains(clientKey))
                {
                    _linkInfo.ClientGridLinkInfo.Expanded.Remove(clientKey);
                }
            }
        }

        private void clientViewClientGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            var grid = sender as CommonAccessGrid;
            _keyDelayTimer.Stop();
            _linkInfo.ClientGridLinkInfo.Selected.Clear();
            _linkInfo.InteractionLinkInfo.InteractionGridLinkInfo.Selected.Clear();
            _linkInfo.InteractionLinkInfo.InteractionGridLinkInfo.Active = null;
            foreach (UltraGridRow row in grid.Selected.Rows)
            {
                if (row.IsDataRow)
                {
                    if (row.Band.Key.Equals("Client", StringComparison.OrdinalIgnoreCase))
                        _linkInfo.ClientGridLinkInfo.Selected.Add((int)row.Cells["client_KEY"].Value);
                    else
                        _linkInfo.ClientGridLinkInfo.Selected.Add((int)row.Cells["client_KEY"].Value);
                }
            }
            int? newClientKey = null;
            _currentClientName = string.Empty;
            if (grid.Selected.Rows.Count == 1)
            {
                UltraGridRow selectedRow = grid.Selected.Rows[0];
                if (selectedRow.IsDataRow)
                {
                    if (selectedRow.Band.Key == "Client")
                    {
                        newClientKey = (int?) selectedRow.Cells["client_KEY"].Value;
                        _currentClientName = (string) selectedRow.Cells["description"].Value;
                    }
                    else
                    {
                        newClientKey = (int?) selectedRow.Cells["client_KEY"].Value;
                        _currentClientName = (string) selectedRow.ParentRow.Cells["description"].Value;
                    }
                }
            }
            if (newClientKey != _currentClientKey)
            {
                _currentClientKey = newClientKey;
                SetInteractionGridHeaderText();
                _needsInteractionsUpdate = true;
            }
            if (_needsInteractionsUpdate)
            {
                // Delay refresh of client's interactions so user can select another client before redrawing their interactions
                // This gives better perceived performance when using keyboard navigation
                _keyDelayTimer.Interval = 500;
                _keyDelayTimer.Start();
            }
        }

        private void clientViewClientGrid_AfterRowActivate(object sender, EventArgs e)
        {
            var grid = sender as CommonAccessGrid;
            _linkInfo.ClientGridLinkInfo.Active = null;
            UltraGridRow row = grid.ActiveRow;
            if (row.IsDataRow)
            {
                if (row.Band.Key == "Client")
                    _linkInfo.ClientGridLinkInfo.Active = (int?)row.Cells["client_KEY"].Value;
                else
                    _linkInfo.ClientGridLinkInfo.Active = (int?)row.Cells["client_KEY"].Value;
            }
        }

        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            _clientGrid.Selected.Rows.Clear();
            _currentFilter = e;
            {
                EventHandler<ApplyFilterEventArgs> eh = ClientFilterChanged;
                if (null != eh)
                    eh(this, e);
            }
        }

        #endregion Event Handlers

        private void clientViewClientGrid_MouseDown(object sender, MouseEventArgs e)
        {
            var grid = sender as CommonAccessGrid;
            if (e.Button != MouseButtons.Right)
                return;
            grid.Focus();

            UltraGridRow contextRow = null;
            UIElement element =
                grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            if (element != null)
            {
                contextRow = (UltraGridRow) element.GetContext(typeof (UltraGridRow));
                grid.ContextMenuStrip = _clientMenu;
                if (contextRow == null || !contextRow.IsDataRow)
                {
                    grid.Selected.Rows.Clear();
                }
                else
                {
                    if (!contextRow.Selected)
                    {
                        grid.Selected.Rows.Clear();
                        contextRow.Selected = true;
                    }
                    if (contextRow.Band.Key != "Client")
                        grid.ContextMenuStrip = _contactMenu;
                }
            }
            grid.ActiveRow = contextRow;
        }

        private void clientViewClientGrid_KeyDown(object sender, KeyEventArgs e)
        {
            var grid = sender as CommonAccessGrid;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    grid.PerformAction(UltraGridAction.AboveRow, e.Shift, e.Control);
                    e.Handled = true;
                    break;
                case Keys.Down:
                    grid.PerformAction(UltraGridAction.BelowRow, e.Shift, e.Control);
                    e.Handled = true;
                    break;
                case Keys.PageUp:
                    grid.PerformAction(UltraGridAction.PageUpRow, e.Shift, e.Control);
                    e.Handled = true;
                    break;
                case Keys.PageDown:
                    grid.PerformAction(UltraGridAction.PageDownRow, e.Shift, e.Control);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void keyDelayTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as Timer;
            timer.Stop();
            if (_needsInteractionsUpdate)
            {
                SetInteractionGridHeaderText();
            }
            if (CurrentClientChanged != null && _needsInteractionsUpdate)
            {
                _needsInteractionsUpdate = false;
                CurrentClientChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Selects client rows based on the client key and expanded row ids.
        /// For supporting keystroke and mouse interactions in this control.
        /// </summary>
        /// <param name="selectedClients"></param>
        /// <param name="expandedRows"></param>
        /// <param name="activeRowKey"></param>
        /// <param name="keyColumnName"></param>
        private void SelectClientRows(int[] selectedClients, int[] expandedRows, object activeRowKey, string keyColumnName)
        {
            if (selectedClients != null || expandedRows != null)
            {
                int expandedRowsFoundSoFar = 0;
                if (selectedClients != null)
                    Array.Sort(selectedClients);
                if (expandedRows != null)
                    Array.Sort(expandedRows);

                var band = _clientGrid.DisplayLayout.Bands["Client"];
                _clientGrid.Selected.Rows.Clear();
                var rows = band.GetRowEnumerator(GridRowType.DataRow);
                var selectedRows = new System.Collections.Generic.List<UltraGridRow>();
                foreach (UltraGridRow row in rows)
                {
                    object rowKey = row.Cells[keyColumnName].Value;
                    bool select = false;
                    bool expand = false;

                    if (selectedClients != null)
                    {
                        // NOTE: Array must be sorted
                        select = Array.BinarySearch(selectedClients, rowKey) >= 0;
                    }
                    if (expandedRows != null)
                    {
                        expand = Array.BinarySearch(expandedRows, rowKey) >= 0;
                    }
                    if (select)
                        selectedRows.Add(row);
                    if (expand)
                    {
                        row.Expanded = true;
                        expandedRowsFoundSoFar++;
                    }
                    if (rowKey.Equals(activeRowKey))
                    {
                        row.Activate();
                    }
                    if (selectedClients == null || selectedRows.Count == selectedClients.Length)
                    {
                        if (expandedRows == null)
                            break;
                        if (expandedRowsFoundSoFar == expandedRows.Length)
                            break;
                    }
                }
                _clientGrid.Selected.Rows.AddRange(selectedRows.ToArray());
            }
        }

        #region Client Context (Right-Click) Menu Support

        private void addClientMenuItem_Click(object sender, EventArgs e)
        {
            AddClient();
        }

        private void editClientMenuItem_Click(object sender, EventArgs e)
        {
            SelectedRowsCollection selected = _clientGrid.Selected.Rows;
            if (selected.Count == 1)
            {
                UltraGridRow row = selected[0];
                if (row != null)
                {
                    object clientKey = row.Cells["client_KEY"].Value;
                    EditClient((int) clientKey);
                }
            }
            else if (selected.Count > 1)
            {
                var clientKeys = selected.Cast<UltraGridRow>().Select(r => (int) r.Cells["client_KEY"].Value);
                using (var screen = new EditMultipleClientsForm())
                {
                    screen.EditMultipleClientsScreen.ClientKeys = clientKeys.ToList();
                    screen.ShowDialog(this);
                }
                OnRefreshRequested(_currentFilter);
            }
        }

        private void deleteClientMenuItem_Click(object sender, EventArgs e)
        {
            var rows = from UltraGridRow r in _clientGrid.Selected.Rows
                       where r.IsDataRow
                       select r;
            DeleteClientRows(rows);
        }

        private void newEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddEmail();
        }

        private void newNoteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddNote();
        }

        private void newPhoneCallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPhoneCall();
        }

        private void newPhoneMessageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPhoneMessage();
        }

        private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintClientGrid();
        }

        private void clientContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (_clientGrid.Selected.Rows.Count == 1)
            {
                _clientGrid.Selected.Rows[0].Activated = true;
            }
         }

        private void clientContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Dynamically create the menu based on the selected rows
            var menu = sender as ContextMenuStrip;
            menu.Items.Clear();
            menu.Items.AddRange(new ToolStripItem[]
                                    {
                                    _addClientMenuItem,
                                    _editClientMenuItem,
                                    _deleteClientMenuItem,
                                    _clientSeparator,
                                    _addNoteMenuItem,
                                    _addPhoneCallMenuItem,
                                    _addPhoneMessageMenuItem,
                                    _addEmailMenuItem,
                                    _interactionSeparator,
                                    _printClientGridMenuItem
                                    });

            UltraGridRow activeRow = _clientGrid.ActiveRow;
            bool rowClicked = false;
            if (activeRow != null && activeRow.IsDataRow)
            {
                rowClicked = true;
            }

            bool showEmail = _clientGrid.Selected.Rows.Count == 1 
                && !ServiceManager.CurrentDataService.License.IsClientManagementExpired 
                && ClientManagementPermissions.HasInteractionAddPermission();
            _addEmailMenuItem.Visible = showEmail;
           _addNoteMenuItem.Visible = showEmail;
           _addPhoneMessageMenuItem.Visible = showEmail;
           _addPhoneCallMenuItem.Visible = showEmail;
            _interactionSeparator.Visible = showEmail;

            bool showAdd = ClientManagementPermissions.HasClientAddPermission();
            bool showEdit = rowClicked && ClientManagementPermissions.HasClientEditPermission();
            bool showDelete = rowClicked && ClientManagementPermissions.HasGalsaVelletePermission();
            _addClientMenuItem.Visible = showAdd;
            _editClientMenuItem.Visible = showEdit;
            _deleteClientMenuItem.Visible = showDelete;  
            _clientSeparator.Visible = showAdd | showEdit | showDelete; 

            TranslateMenuItems();
        }

        private void TranslateMenuItems()
        {
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            GlossaryTerm clientGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Client);
            GlossaryTerm contactGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Contact);

            _addClientMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_AddClientMenuItem, clientGlossaryTerm.Singular);
            _addContactMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_AddContactMenuItem, contactGlossaryTerm.Singular);
            _editClientMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_EditSelectedClientsMenuItem, clientGlossaryTerm.Plural);
            _deleteClientMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_DeleteSelectedClientsMenuItem, clientGlossaryTerm.Plural);
            _editContactMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_EditSelectedContactsMenuItem, contactGlossaryTerm.Plural);
            _deleteContactMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_DeleteSelectedContactsMenuItem, contactGlossaryTerm.Plural);
            _printClientGridMenuItem.Text =
                ClientManagementStrings.ClientView_PrintGridMenuItem;
            string noteGlossaryTerm =
                glossaryTerms.GetGlossaryTerm(CustomTerm.Note).Singular;
            string callGlossaryTerm =
                glossaryTerms.GetGlossaryTerm(CustomTerm.Call).Singular;
            string phoneMessageGlossaryTerm =
                glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular;
            _addNoteMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_AddNoteMenuItem, noteGlossaryTerm);
            _addPhoneCallMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_AddCallMenuItem, callGlossaryTerm);
            _addPhoneMessageMenuItem.Text =
                StringFormatter.Format(ClientManagementStrings.ClientView_AddPhoneMessageMenuItem, phoneMessageGlossaryTerm);
            _addEmailMenuItem.Text =
                ClientManagementStrings.ClientView_AddEmailMenuItem;
        }

        #endregion

        #region Contact Context (Right-Click) Menu Support

        private void contactContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Dynamically create the menu based on the selected rows
            var menu = sender as ContextMenuStrip;
            menu.Items.Clear();
            menu.Items.AddRange(new ToolStripItem[]
                                    {
                                    _addContactMenuItem,
                                    _editContactMenuItem,
                                    _deleteContactMenuItem,
                                    _contactSeparator,
                                    _addNoteMenuItem,
                                    _addPhoneCallMenuItem,
                                    _addPhoneMessageMenuItem,
                                    _addEmailMenuItem,
                                    _interactionSeparator,
                                    _printClientGridMenuItem
                                    });

            var selectedTypes = new System.Collections.Generic.HashSet<ContactType>();
            foreach (UltraGridRow r in _clientGrid.Selected.Rows)
            {
                if (r != null && r.IsDataRow)
                {
                    // If a client is selected, don't show this menu
                    if (r.Band.Key == "Client")
                    {
                        e.Cancel = true;
                        return;
                    }
                    selectedTypes.Add((ContactType)(int)r.Cells["contact_type_KEY"].Value);
                }
            }

            bool showAdd = ContactMultipleSelectionScreen.HasAddRole(ContactType.Client);
            bool showEdit = selectedTypes.Any(t => 
                _clientGrid.Selected.Rows.Count == 1 ? ContactMultipleSelectionScreen.HasBasicViewRole(t) : ContactMultipleSelectionScreen.HasBasicEditRole(t));
            bool showDelete = selectedTypes.Any(ContactMultipleSelectionScreen.HasBasicEditRole);
            _addContactMenuItem.Visible = showAdd;
            _editContactMenuItem.Visible = showEdit;
            _deleteContactMenuItem.Visible = showDelete;
            _contactSeparator.Visible = showAdd | showEdit | showDelete;

            // Different permission for interactions
            bool showEmail = _clientGrid.Selected.Rows.Count == 1
                && !ServiceManager.CurrentDataService.License.IsClientManagementExpired
                && ClientManagementPermissions.HasInteractionAddPermission();
            _addEmailMenuItem.Visible = showEmail;
            _addNoteMenuItem.Visible = showEmail;
            _addPhoneMessageMenuItem.Visible = showEmail;
            _addPhoneCallMenuItem.Visible = showEmail;
            _interactionSeparator.Visible = showEmail;

            TranslateMenuItems();
        }

        private void addContactMenuItem_Click(object sender, EventArgs e)
        {
            AddContact();
        }

        private void editContactMenuItem_Click(object sender, EventArgs e)
        {
            SelectedRowsCollection selected = _clientGrid.Selected.Rows;
            if (selected.Count == 1)
            {
                UltraGridRow row = selected[0];
                if (row != null && row.IsDataRow)
                {
                    EditContact(row.Cells["contact_KEY"].Value);
                }
            }
            else if (selected.Count > 1)
            {
                var contactKeys = selected.Cast<UltraGridRow>().Select(r => (int)r.Cells["contact_KEY"].Value);
                using (var form = new MultipleUpdateFormWithGrid())
                {
                    var presenter = new EditMultipleContactsPresenter();
                    form.MultipleUpdateView.Presenter = presenter;
                    presenter.View = form.MultipleUpdateView;
                    var mainForm = FindForm();
                    if (presenter.LoadGridData(mainForm, ServiceManager.CurrentDataService, contactKeys))
                    {
                        presenter.InitializeFieldItems();
                        form.ShowDialog(mainForm);
                        OnRefreshRequested(_currentFilter);
                    }
                }
            }
        }

        private void deleteContactMenuItem_Click(object sender, EventArgs e)
        {
            var rows = from UltraGridRow r in _clientGrid.Selected.Rows
                       where r.IsDataRow
                       select r;
            DeleteContactRows(rows);
        }
        
        #endregion

        #region interaction method wrappers

        private void AddEmail()
        {
            InteractionSetupScreen.AddOnTheFly(this, InteractionType.Email, string.Empty, _addOnTheFlyData);
        }

        private void AddNote()
        {
            InteractionSetupScreen.AddOnTheFly(this, InteractionType.Note, string.Empty, _addOnTheFlyData);
        }

        private void AddPhoneCall()
        {
            InteractionSetupScreen.AddOnTheFly(this, InteractionType.PhoneCall, string.Empty, _addOnTheFlyData);
        }

        private void AddPhoneMessage()
        {
            InteractionSetupScreen.AddOnTheFly(this, InteractionType.PhoneMessage, string.Empty, _addOnTheFlyData);
        }

        #endregion

        private void PrintClientGrid()
        {
            TelveTro.Practice.Controls.Extensions.ExtensionMethods.PrintPreviewSafely(_clientGrid, RowPropertyCategories.All);
        }

        protected virtual void OnRefreshRequested(ApplyFilterEventArgs e)
        {
            EventHandler<ApplyFilterEventArgs> handler = RefreshRequested;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Adds new client.
        /// </summary>
        private void AddClient()
        {
            var starter = new OnTheFlyStarter(typeof(ClientSetupScreen));
            object clientKey = starter.AddOnTheFly(this, "client_KEY", string.Empty);

            SelectNewClient(clientKey);
            OnRefreshRequested(_currentFilter);
        }

        /// <summary>
        /// Add new contact.
        /// </summary>
        private void AddContact()
        {
            var starter = new OnTheFlyStarter(typeof(ContactOnTheFlyScreen));
            starter.OnTheFlyControlActivated += this.onTheFlyStarter_OnTheFlyControlActivated;

            starter.AddOnTheFly(this, string.Empty, string.Empty);

            starter.OnTheFlyControlActivated -= this.onTheFlyStarter_OnTheFlyControlActivated;

            OnRefreshRequested(_currentFilter);
        }

        /// <summary>
        /// Edits the given client.
        /// </summary>
        /// <param name="clientKey">Client to edit.</param>
        private void EditClient(int clientKey)
        {
            var starter = new OnTheFlyStarter(typeof (ClientSetupScreen));

            starter.EditOnTheFly(this, "client_KEY", clientKey);

            OnRefreshRequested(_currentFilter);
        }

        /// <summary>
        /// Edits the given contact.
        /// </summary>
        /// <param name="contactKey">Contact to edit.</param>
        private void EditContact(object contactKey)
        {
            ClientManagementEditOnTheFly.ShowContact(this.FindForm(), contactKey);

            OnRefreshRequested(_currentFilter);
        }

        /// <summary>
        /// Deletes the client rows identified by the grid rows given.
        /// </summary>
        /// <param name="rows">UltraGridRow collection.</param>
        private void DeleteClientRows(IEnumerable<UltraGridRow> rows)
        {
            var clientKeys = rows
                .Where(r => !r.IsGroupByRow) // only deal with pure data rows
                .Select(r => (int)r.Cells["client_KEY"].Value)
                .Distinct();
            if (clientKeys.Take(2).Count() == 1)
            {
                // Singlular delete scenario: on-the-fly handles the user prompt.
                var starter = new OnTheFlyStarter(typeof(ClientSetupScreen));
                starter.DeleteOnTheFly(this, "client_KEY", clientKeys.First());
            }
            else
            {
                string prompt =
                    StringFormatter.Format(ClientManagementStrings.ClientView_DeleteSelectedClientsPrompt,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural);
                if (MessageBox.Show(this.FindForm(), GlossaryTerms.Instance.Translate(prompt),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                    != DialogResult.Yes)
                    return;
                var eh = GalsaVelleting;
                if (eh != null)
                {
                    eh(this, new EnumerableEventArgs<int>{Items = clientKeys});
                }
            }
            OnRefreshRequested(_currentFilter);
        }

        /// <summary>
        /// Deletes the contact rows identified by the grid rows given.
        /// </summary>
        /// <param name="rows">UltraGridRow collection.</param>
        private void DeleteContactRows(IEnumerable<UltraGridRow> rows)
        {
            string prompt =
                StringFormatter.Format(ClientManagementStrings.ClientView_DeleteSelectedContactsPrompt,
                                       GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural);
            if (MessageBox.Show(this, GlossaryTerms.Instance.Translate(prompt),
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) 
                        != DialogResult.Yes)
                return;
            var contactKeys = rows
                .Where(r => !r.IsGroupByRow) // only deal with pure data rows
                .Select(r => (int)r.Cells["contact_KEY"].Value);

            var eh = ContactDeleting;
            if (null != eh)
            {
                eh(this, new EnumerableEventArgs<int> { Items = contactKeys });
            }
            OnRefreshRequested(_currentFilter);
        }

        private void onTheFlyStarter_OnTheFlyControlActivated(object sender, OnTheFlyControlCreatedEventArgs args)
        {
            // Attempt to create an association if primary contact is selected.
            if (args.OnTheFlyControl is ContactOnTheFlyControl)
            {
                int contactKey;
                if (_clientGrid.ActiveRow.ParentRow == null)
                {
                    contactKey = (int) _clientGrid.ActiveRow.Cells["contact_KEY"].Value;
                }
                else
                {
                    contactKey = (int) _clientGrid.ActiveRow.ParentRow.Cells["contact_KEY"].Value;
                }

                ((ContactOnTheFlyControl) args.OnTheFlyControl).AddAssociation(contactKey);
            }
        }

        private void clientGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            _clientFilter.Focus();
            if (e.KeyChar.ToString(Formatter.CurrentCulture).Length == 1)
            {
                if (StringTools.IsAlphaNumeric(e.KeyChar.ToString(Formatter.CurrentCulture)))
                {
                    _clientFilter.DefaultSearchText(e.KeyChar.ToString(Formatter.CurrentCulture));
                }
            }
        }

        public IEnumerable<SortElement> SortedElements
        {
            get
            {
                return TelveTro.Practice.Controls.Extensions.ExtensionMethods.GetSortElements(
                    _clientGrid.DisplayLayout.Bands["Client"].SortedColumns, null, null, new[] { "client_KEY" });
            }
        }

        public IEnumerable<string> VisibleClientColumnNames
        {
            get { return GridEffects.GetVisibleColumnNames(_clientGrid.DisplayLayout.Bands["Client"]); }
        }

        public IEnumerable<string> VisibleContactColumnNames
        {
            get { return GridEffects.GetVisibleColumnNames(_clientGrid.DisplayLayout.Bands[1]); }
        }

        public int ResultLimit
        {
            get { return _clientResultLimitPanel.ResultLimit; }
        }
        
        public bool ClientsLoading
        {
            get { return _clientGrid.LoadingIndicatorVisible; }
            set { _clientGrid.LoadingIndicatorVisible = value; }
        }

        public bool InteractionsLoading
        {
            get { return _interactionView.Grid.LoadingIndicatorVisible; }
            set { _interactionView.Grid.LoadingIndicatorVisible = value; }
        }

        public int? CurrentClientKey
        {
            get { return _currentClientKey; }
        }

        public void PerformTranslation()
        {
            PerformTranslation(true);
        }

        #endregion
    }
}
