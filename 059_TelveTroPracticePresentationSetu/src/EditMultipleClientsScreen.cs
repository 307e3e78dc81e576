/*
 * Runs a wizard that applies one bulk action to many clients. The actions are adding engagements
 * or projects from templates, changing client or client-engagement fields, and merging clients
 * into one destination client. The chosen action, InternalAction, rebuilds _validTabKeys, the
 * ordered list of tab pages to visit. CurrentPanelIndex walks that list: Back and Next move the
 * index, and each move enables the buttons from the selection counts of the pages. When ClientKeys
 * is preset, the client selection page is passed over and those keys replace the grid selection.
 * Finish dispatches on the action and runs generation or merge loops under a modal busy indicator,
 * which collect per-client failures into ErrorData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;
using OrderingListElement = TelveTro.Common.DataService.OrderingListElement;
using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;
using TrackingDescription = TelveTro.PracticeSchema.Enumerations.TrackingDescription;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Action changes made before OnLoad only record the action; no tab list exists until _isLoaded
    /// is set, so the wizard cannot be navigated before the screen is loaded.
    /// </summary>
    public class EditMultipleClientsScreen : ApplicationScreenBase
    {
        private Button _backButton;
        private Button _nextButton;
        private Button _finishButton;
        private Button _cancelButton;
        private CaptionRadioButton _changeProjectRadioButton;
        private CaptionRadioButton _changeClientsRadioButton;
        private CaptionRadioButton _changeEngagementsRadioButton;
        private CaptionRadioButton _addProjectsRadioButton;
        private CaptionRadioButton _addEngagementsRadioButton;
        private CaptionLabel _selectClientsLabel;
        private CaptionLabel _selectProjectsLabel;
        private CaptionLabel _selectEngagementsLabel;
        private DoubleSelectionPaged _clientDoubleSelection;
        private DoubleSelectionPaged _projectDoubleSelection;
        private DoubleSelectionPaged _engagementDoubleSelection;
        private CaptionLabel _chooseActionLabel;
        private MultipleUpdateWithPreview _clientPanelView;
        private Panel _selectionPanel;
        private EditMultipleClientsPresenter _clientPanelPresenter;
        private EditMultipleClientEngagementsControl _editMultipleClientEngagementsControl1;
        private CaptionLabel _clientEngagementLabel;
        private CaptionLabel _selectDestinationClientLabel;
        private CaptionRadioButton _mergeClientsRadioButton;
        private CaptionUltraCheckEditor _confirmMergeCheckBox;
        private ClientSearchTextBox _mergeDestinationClientSearchTextBox;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl _ultraTabControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _mainTabPage;
        private TableLayoutPanel _wizardTableLayoutPanel;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _selectClientEngagementsTabPage;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _selectEngagementsTabPage;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _selectClientsTabPage;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _selectProjectsTabPage;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _editClientInfoTabPage;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl _mergeClientsTabPage;
        private FlowLayoutPanel _buttonFlowLayoutPanel;
        private TableLayoutPanel _tableLayoutPanelMergeClients;
        private TableLayoutPanel _tableLayoutPanelSelectEngagements;
        private TableLayoutPanel _tableLayoutPanelSelectClients;
        private TableLayoutPanel _tableLayoutPanelSelectProjects;
        private TableLayoutPanel _tableLayoutPanelSelectClientEngagements;
        private TableLayoutPanel _tableLayoutPanelEditClientInfo;
        /// <summary>
        /// Tab keys of the pages visited for the current action, in order, indexed by
        /// _currentPanelIndex. For AddEngagements with no preset action it holds Main,
        /// SelectClients and SelectEngagements; with a preset action, Main is left out.
        /// </summary>
        private readonly List<string> _validTabKeys = new();
        /// <summary>
        /// Set at the end of OnLoad. Until then OnInternalActionChanged returns at once, so the
        /// radio-button handlers and the constructor can set the action without building tabs.
        /// </summary>
        private bool _isLoaded;
        private EditMultipleClientEngagementsPresenter _clientEngagementsPresenter;
        /// <summary>
        /// Office restriction for the client-edit privilege; the client grid uses it for every
        /// action except the project and merge actions.
        /// </summary>
        private readonly Expression _clientDoubleSelectionSystemFilter;
        /// <summary>
        /// Office restriction for the merge privilege, used as the client grid filter while
        /// MergeClients is active.
        /// </summary>
        private readonly Expression _clientDoubleSelectionForMergeSystemFilter;
        /// <summary>
        /// Client filter for AddProjects and ChangeProjects; it is the constant false expression
        /// when the user lacks the project-add role, so the grid then lists no clients.
        /// </summary>
        private readonly Expression _clientDoubleSelectionForProjectSystemFilter;
        /// <summary>
        /// Action requested from outside through CurrentAction; None means the user picks the
        /// action on the Main page.
        /// </summary>
        private Actions _currentAction;
        /// <summary>
        /// Action that actually drives the tab list, labels, client filter and Finish; it follows
        /// either CurrentAction or the checked radio button.
        /// </summary>
        private Actions _internalAction;
        /// <summary>
        /// Position in _validTabKeys; kept between 0 and Count - 1 by Back_Click, Next_Click and
        /// the skip logic in OnCurrentPanelIndexChanged.
        /// </summary>
        private int _currentPanelIndex = 0;

        /// <summary>
        /// Builds the layout and wires the event handlers that drive the wizard. The tab Key
        /// strings set here are the values compared throughout the class. Finish and Back start
        /// disabled, and the right-to-left flow panel shows the buttons as Back, Next, Finish,
        /// Cancel because Cancel is added first.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab6 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab7 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            _mainTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            _selectionPanel = new Panel();
            _wizardTableLayoutPanel = new TableLayoutPanel();
            _mergeClientsRadioButton = new CaptionRadioButton();
            _chooseActionLabel = new CaptionLabel();
            _changeProjectRadioButton = new CaptionRadioButton();
            _addEngagementsRadioButton = new CaptionRadioButton();
            _changeEngagementsRadioButton = new CaptionRadioButton();
            _addProjectsRadioButton = new CaptionRadioButton();
            _changeClientsRadioButton = new CaptionRadioButton();
            _selectClientEngagementsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            _tableLayoutPanelSelectClientEngagements = new TableLayoutPanel();
            _clientEngagementLabel = new CaptionLabel();
            _selectEngagementsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            _tableLayoutPanelSelectEngagements = new TableLayoutPanel();
            _engagementDoubleSelection = new DoubleSelectionPaged();
            _selectEngagementsLabel = new CaptionLabel();
            _selectClientsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            _tableLayoutPanelSelectClients = new TableLayoutPanel();
            _selectClientsLabel = new CaptionLabel();
            _clientDoubleSelection = new DoubleSelectionPaged();
            _selectProjectsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            _tableLayoutPanelSelectProjects = new TableLayoutPanel();
            _selectProjectsLabel = new CaptionLabel();
            _projectDoubleSelection = new DoubleSelectionPaged();
            _editClientInfoTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            _tableLayoutPanelEditClientInfo = new TableLayoutPanel();
            _mergeClientsTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            _tableLayoutPanelMergeClients = new TableLayoutPanel();
            _confirmMergeCheckBox = new CaptionUltraCheckEditor();
            _selectDestinationClientLabel = new CaptionLabel();
            _buttonFlowLayoutPanel = new FlowLayoutPanel();
            _cancelButton = new Button();
            _finishButton = new Button();
            _nextButton = new Button();
            _backButton = new Button();
            _ultraTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            _mergeDestinationClientSearchTextBox = new ClientSearchTextBox();
            _editMultipleClientEngagementsControl1 = new EditMultipleClientEngagementsControl();
            _clientPanelView = new MultipleUpdateWithPreview();
            _mainTabPage.SuspendLayout();
            _selectionPanel.SuspendLayout();
            _wizardTableLayoutPanel.SuspendLayout();
            _selectClientEngagementsTabPage.SuspendLayout();
            _tableLayoutPanelSelectClientEngagements.SuspendLayout();
            _selectEngagementsTabPage.SuspendLayout();
            _tableLayoutPanelSelectEngagements.SuspendLayout();
            _selectClientsTabPage.SuspendLayout();
            _tableLayoutPanelSelectClients.SuspendLayout();
            _selectProjectsTabPage.SuspendLayout();
            _tableLayoutPanelSelectProjects.SuspendLayout();
            _editClientInfoTabPage.SuspendLayout();
            _tableLayoutPanelEditClientInfo.SuspendLayout();
            _mergeClientsTabPage.SuspendLayout();
            _tableLayoutPanelMergeClients.SuspendLayout();
            ((ISupportInitialize)_confirmMergeCheckBox).BeginInit();
            _buttonFlowLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_ultraTabControl).BeginInit();
            _ultraTabControl.SuspendLayout();
            ((ISupportInitialize)_mergeDestinationClientSearchTextBox).BeginInit();
            SuspendLayout();
            //
            // _mainTabPage
            //
            _mainTabPage.Controls.Add(_selectionPanel);
            _mainTabPage.Location = new System.Drawing.Point(-10000, -10000);
            _mainTabPage.Name = "_mainTabPage";
            _mainTabPage.Size = new System.Drawing.Size(728, 414);
            //
            // _selectionPanel
            //
            _selectionPanel.Controls.Add(_wizardTableLayoutPanel);
            _selectionPanel.Dock = DockStyle.Fill;
            _selectionPanel.Location = new System.Drawing.Point(0, 0);
            _selectionPanel.Name = "_selectionPanel";
            _selectionPanel.Size = new System.Drawing.Size(728, 414);
            _selectionPanel.TabIndex = 1;
            //
            // _wizardTableLayoutPanel
            //
            _wizardTableLayoutPanel.ColumnCount = 4;
            _wizardTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _wizardTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            _wizardTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _wizardTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _wizardTableLayoutPanel.Controls.Add(_mergeClientsRadioButton, 2, 7);
            _wizardTableLayoutPanel.Controls.Add(_chooseActionLabel, 1, 1);
            _wizardTableLayoutPanel.Controls.Add(_changeProjectRadioButton, 2, 6);
            _wizardTableLayoutPanel.Controls.Add(_addEngagementsRadioButton, 2, 2);
            _wizardTableLayoutPanel.Controls.Add(_changeEngagementsRadioButton, 2, 5);
            _wizardTableLayoutPanel.Controls.Add(_addProjectsRadioButton, 2, 3);
            _wizardTableLayoutPanel.Controls.Add(_changeClientsRadioButton, 2, 4);
            _wizardTableLayoutPanel.Dock = DockStyle.Fill;
            _wizardTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _wizardTableLayoutPanel.Name = "_wizardTableLayoutPanel";
            _wizardTableLayoutPanel.RowCount = 9;
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle());
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle());
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle());
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle());
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle());
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle());
            _wizardTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _wizardTableLayoutPanel.Size = new System.Drawing.Size(728, 414);
            _wizardTableLayoutPanel.TabIndex = 7;
            //
            // _mergeClientsRadioButton
            //
            _mergeClientsRadioButton.AutoSize = true;
            _mergeClientsRadioButton.Dock = DockStyle.Fill;
            _mergeClientsRadioButton.Location = new System.Drawing.Point(31, 254);
            _mergeClientsRadioButton.Name = "_mergeClientsRadioButton";
            _mergeClientsRadioButton.Padding = new Padding(0, 15, 0, 5);
            _mergeClientsRadioButton.Size = new System.Drawing.Size(191, 37);
            _mergeClientsRadioButton.TabIndex = 6;
            _mergeClientsRadioButton.UseVisualStyleBackColor = true;
            _mergeClientsRadioButton.CheckedChanged += MergeClientsRadioButton_Checked;
            //
            // _chooseActionLabel
            //
            _chooseActionLabel.AutoSize = true;
            _wizardTableLayoutPanel.SetColumnSpan(_chooseActionLabel, 2);
            _chooseActionLabel.Dock = DockStyle.Fill;
            _chooseActionLabel.Location = new System.Drawing.Point(8, 11);
            _chooseActionLabel.Margin = new Padding(0, 3, 3, 3);
            _chooseActionLabel.Name = "_chooseActionLabel";
            _chooseActionLabel.Size = new System.Drawing.Size(214, 22);
            _chooseActionLabel.TabIndex = 6;
            //
            // _changeProjectRadioButton
            //
            _changeProjectRadioButton.AutoSize = true;
            _changeProjectRadioButton.Dock = DockStyle.Fill;
            _changeProjectRadioButton.Location = new System.Drawing.Point(31, 211);
            _changeProjectRadioButton.Name = "_changeProjectRadioButton";
            _changeProjectRadioButton.Padding = new Padding(0, 15, 0, 5);
            _changeProjectRadioButton.Size = new System.Drawing.Size(191, 37);
            _changeProjectRadioButton.TabIndex = 5;
            _changeProjectRadioButton.UseVisualStyleBackColor = true;
            _changeProjectRadioButton.CheckedChanged += ChangeProjectsRadioButton_Checked;
            //
            // _addEngagementsRadioButton
            //
            _addEngagementsRadioButton.AutoSize = true;
            _addEngagementsRadioButton.Checked = true;
            _addEngagementsRadioButton.Dock = DockStyle.Fill;
            _addEngagementsRadioButton.Location = new System.Drawing.Point(31, 39);
            _addEngagementsRadioButton.Name = "_addEngagementsRadioButton";
            _addEngagementsRadioButton.Padding = new Padding(0, 15, 0, 5);
            _addEngagementsRadioButton.Size = new System.Drawing.Size(191, 37);
            _addEngagementsRadioButton.TabIndex = 1;
            _addEngagementsRadioButton.TabStop = true;
            _addEngagementsRadioButton.UseVisualStyleBackColor = true;
            _addEngagementsRadioButton.CheckedChanged += AddEngagementsRadioButton_Checked;
            //
            // _changeEngagementsRadioButton
            //
            _changeEngagementsRadioButton.AutoSize = true;
            _changeEngagementsRadioButton.Dock = DockStyle.Fill;
            _changeEngagementsRadioButton.Location = new System.Drawing.Point(31, 168);
            _changeEngagementsRadioButton.Name = "_changeEngagementsRadioButton";
            _changeEngagementsRadioButton.Padding = new Padding(0, 15, 0, 5);
            _changeEngagementsRadioButton.Size = new System.Drawing.Size(191, 37);
            _changeEngagementsRadioButton.TabIndex = 4;
            _changeEngagementsRadioButton.UseVisualStyleBackColor = true;
            _changeEngagementsRadioButton.CheckedChanged += ChangeEngagementsRadioButton_Checked;
            //
            // _addProjectsRadioButton
            //
            _addProjectsRadioButton.AutoSize = true;
            _addProjectsRadioButton.Dock = DockStyle.Fill;
            _addProjectsRadioButton.Location = new System.Drawing.Point(31, 82);
            _addProjectsRadioButton.Name = "_addProjectsRadioButton";
            _addProjectsRadioButton.Padding = new Padding(0, 15, 0, 5);
            _addProjectsRadioButton.Size = new System.Drawing.Size(191, 37);
            _addProjectsRadioButton.TabIndex = 2;
            _addProjectsRadioButton.UseVisualStyleBackColor = true;
            _addProjectsRadioButton.CheckedChanged += AddProjectsRadioButton_Checked;
            //
            // _changeClientsRadioButton
            //
            _changeClientsRadioButton.AutoSize = true;
            _changeClientsRadioButton.Dock = DockStyle.Fill;
            _changeClientsRadioButton.Location = new System.Drawing.Point(31, 125);
            _changeClientsRadioButton.Name = "_changeClientsRadioButton";
            _changeClientsRadioButton.Padding = new Padding(0, 15, 0, 5);
            _changeClientsRadioButton.Size = new System.Drawing.Size(191, 37);
            _changeClientsRadioButton.TabIndex = 3;
            _changeClientsRadioButton.UseVisualStyleBackColor = true;
            _changeClientsRadioButton.CheckedChanged += ChangeClientsRadioButton_Checked;
            //
            // _selectClientEngagementsTabPage
            //
            _selectClientEngagementsTabPage.Controls.Add(_tableLayoutPanelSelectClientEngagements);
            _selectClientEngagementsTabPage.Location = new System.Drawing.Point(-10000, -10000);
            _selectClientEngagementsTabPage.Name = "_selectClientEngagementsTabPage";
            _selectClientEngagementsTabPage.Size = new System.Drawing.Size(728, 414);
            //
            // _tableLayoutPanelSelectClientEngagements
            //
            _tableLayoutPanelSelectClientEngagements.ColumnCount = 4;
            _tableLayoutPanelSelectClientEngagements.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectClientEngagements.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelSelectClientEngagements.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectClientEngagements.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectClientEngagements.Controls.Add(_editMultipleClientEngagementsControl1, 1, 2);
            _tableLayoutPanelSelectClientEngagements.Controls.Add(_clientEngagementLabel, 1, 1);
            _tableLayoutPanelSelectClientEngagements.Dock = DockStyle.Fill;
            _tableLayoutPanelSelectClientEngagements.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelSelectClientEngagements.Name = "_tableLayoutPanelSelectClientEngagements";
            _tableLayoutPanelSelectClientEngagements.Padding = new Padding(0, 0, 0, 4);
            _tableLayoutPanelSelectClientEngagements.RowCount = 3;
            _tableLayoutPanelSelectClientEngagements.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectClientEngagements.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSelectClientEngagements.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectClientEngagements.Size = new System.Drawing.Size(728, 414);
            _tableLayoutPanelSelectClientEngagements.TabIndex = 8;
            //
            // _clientEngagementLabel
            //
            _clientEngagementLabel.AutoSize = true;
            _clientEngagementLabel.Dock = DockStyle.Fill;
            _clientEngagementLabel.Location = new System.Drawing.Point(8, 11);
            _clientEngagementLabel.Margin = new Padding(0, 3, 3, 3);
            _clientEngagementLabel.Name = "_clientEngagementLabel";
            _clientEngagementLabel.Size = new System.Drawing.Size(124, 22);
            _clientEngagementLabel.TabIndex = 3;
            //
            // _selectEngagementsTabPage
            //
            _selectEngagementsTabPage.Controls.Add(_tableLayoutPanelSelectEngagements);
            _selectEngagementsTabPage.Location = new System.Drawing.Point(-10000, -10000);
            _selectEngagementsTabPage.Name = "_selectEngagementsTabPage";
            _selectEngagementsTabPage.Size = new System.Drawing.Size(728, 414);
            //
            // _tableLayoutPanelSelectEngagements
            //
            _tableLayoutPanelSelectEngagements.ColumnCount = 4;
            _tableLayoutPanelSelectEngagements.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectEngagements.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelSelectEngagements.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectEngagements.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectEngagements.Controls.Add(_engagementDoubleSelection, 1, 2);
            _tableLayoutPanelSelectEngagements.Controls.Add(_selectEngagementsLabel, 1, 1);
            _tableLayoutPanelSelectEngagements.Dock = DockStyle.Fill;
            _tableLayoutPanelSelectEngagements.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelSelectEngagements.Name = "_tableLayoutPanelSelectEngagements";
            _tableLayoutPanelSelectEngagements.Padding = new Padding(0, 0, 0, 4);
            _tableLayoutPanelSelectEngagements.RowCount = 3;
            _tableLayoutPanelSelectEngagements.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectEngagements.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSelectEngagements.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectEngagements.Size = new System.Drawing.Size(728, 414);
            _tableLayoutPanelSelectEngagements.TabIndex = 4;
            //
            // _engagementDoubleSelection
            //
            _tableLayoutPanelSelectEngagements.SetColumnSpan(_engagementDoubleSelection, 2);
            _engagementDoubleSelection.Dock = DockStyle.Fill;
            _engagementDoubleSelection.Location = new System.Drawing.Point(11, 39);
            _engagementDoubleSelection.Name = "_engagementDoubleSelection";
            _engagementDoubleSelection.ReadOnly = false;
            _engagementDoubleSelection.Size = new System.Drawing.Size(706, 368);
            _engagementDoubleSelection.TabIndex = 2;
            _engagementDoubleSelection.SelectionChanged += DoubleSelectionSetupControl_SelectionChanged;
            //
            // _selectEngagementsLabel
            //
            _selectEngagementsLabel.AutoSize = true;
            _selectEngagementsLabel.Dock = DockStyle.Fill;
            _selectEngagementsLabel.Location = new System.Drawing.Point(8, 11);
            _selectEngagementsLabel.Margin = new Padding(0, 3, 3, 3);
            _selectEngagementsLabel.Name = "_selectEngagementsLabel";
            _selectEngagementsLabel.Size = new System.Drawing.Size(132, 22);
            _selectEngagementsLabel.TabIndex = 1;
            //
            // _selectClientsTabPage
            //
            _selectClientsTabPage.Controls.Add(_tableLayoutPanelSelectClients);
            _selectClientsTabPage.Location = new System.Drawing.Point(-10000, -10000);
            _selectClientsTabPage.Name = "_selectClientsTabPage";
            _selectClientsTabPage.Size = new System.Drawing.Size(728, 414);
            //
            // _tableLayoutPanelSelectClients
            //
            _tableLayoutPanelSelectClients.ColumnCount = 4;
            _tableLayoutPanelSelectClients.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectClients.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelSelectClients.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectClients.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectClients.Controls.Add(_selectClientsLabel, 1, 1);
            _tableLayoutPanelSelectClients.Controls.Add(_clientDoubleSelection, 1, 2);
            _tableLayoutPanelSelectClients.Dock = DockStyle.Fill;
            _tableLayoutPanelSelectClients.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelSelectClients.Margin = new Padding(0);
            _tableLayoutPanelSelectClients.Name = "_tableLayoutPanelSelectClients";
            _tableLayoutPanelSelectClients.Padding = new Padding(0, 0, 0, 4);
            _tableLayoutPanelSelectClients.RowCount = 3;
            _tableLayoutPanelSelectClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSelectClients.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectClients.Size = new System.Drawing.Size(728, 414);
            _tableLayoutPanelSelectClients.TabIndex = 3;
            //
            // _selectClientsLabel
            //
            _selectClientsLabel.AutoSize = true;
            _selectClientsLabel.Dock = DockStyle.Fill;
            _selectClientsLabel.Location = new System.Drawing.Point(8, 11);
            _selectClientsLabel.Margin = new Padding(0, 3, 3, 3);
            _selectClientsLabel.Name = "_selectClientsLabel";
            _selectClientsLabel.Size = new System.Drawing.Size(98, 22);
            _selectClientsLabel.TabIndex = 0;
            //
            // _clientDoubleSelection
            //
            _tableLayoutPanelSelectClients.SetColumnSpan(_clientDoubleSelection, 2);
            _clientDoubleSelection.Dock = DockStyle.Fill;
            _clientDoubleSelection.Location = new System.Drawing.Point(11, 39);
            _clientDoubleSelection.Name = "_clientDoubleSelection";
            _clientDoubleSelection.ReadOnly = false;
            _clientDoubleSelection.Size = new System.Drawing.Size(706, 368);
            _clientDoubleSelection.TabIndex = 1;
            _clientDoubleSelection.SelectionChanged += ClientDoubleSelection_SelectionChanged;
            //
            // _selectProjectsTabPage
            //
            _selectProjectsTabPage.Controls.Add(_tableLayoutPanelSelectProjects);
            _selectProjectsTabPage.Location = new System.Drawing.Point(-10000, -10000);
            _selectProjectsTabPage.Name = "_selectProjectsTabPage";
            _selectProjectsTabPage.Size = new System.Drawing.Size(728, 414);
            //
            // _tableLayoutPanelSelectProjects
            //
            _tableLayoutPanelSelectProjects.ColumnCount = 4;
            _tableLayoutPanelSelectProjects.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectProjects.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelSelectProjects.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectProjects.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectProjects.Controls.Add(_selectProjectsLabel, 1, 1);
            _tableLayoutPanelSelectProjects.Controls.Add(_projectDoubleSelection, 1, 2);
            _tableLayoutPanelSelectProjects.Dock = DockStyle.Fill;
            _tableLayoutPanelSelectProjects.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelSelectProjects.Name = "_tableLayoutPanelSelectProjects";
            _tableLayoutPanelSelectProjects.Padding = new Padding(0, 0, 0, 4);
            _tableLayoutPanelSelectProjects.RowCount = 3;
            _tableLayoutPanelSelectProjects.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSelectProjects.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSelectProjects.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSelectProjects.Size = new System.Drawing.Size(728, 414);
            _tableLayoutPanelSelectProjects.TabIndex = 5;
            //
            // _selectProjectsLabel
            //
            _selectProjectsLabel.AutoSize = true;
            _selectProjectsLabel.Dock = DockStyle.Fill;
            _selectProjectsLabel.Location = new System.Drawing.Point(8, 11);
            _selectProjectsLabel.Margin = new Padding(0, 3, 3, 3);
            _selectProjectsLabel.Name = "_selectProjectsLabel";
            _selectProjectsLabel.Size = new System.Drawing.Size(105, 22);
            _selectProjectsLabel.TabIndex = 1;
            //
            // _projectDoubleSelection
            //
            _tableLayoutPanelSelectProjects.SetColumnSpan(_projectDoubleSelection, 2);
            _projectDoubleSelection.Dock = DockStyle.Fill;
            _projectDoubleSelection.Location = new System.Drawing.Point(11, 39);
            _projectDoubleSelection.Name = "_projectDoubleSelection";
            _projectDoubleSelection.ReadOnly = false;
            _projectDoubleSelection.Size = new System.Drawing.Size(706, 368);
            _projectDoubleSelection.TabIndex = 2;
            _projectDoubleSelection.SelectionChanged += DoubleSelectionSetupControl_SelectionChanged;
            //
            // _editClientInfoTabPage
            //
            _editClientInfoTabPage.Controls.Add(_tableLayoutPanelEditClientInfo);
            _editClientInfoTabPage.Location = new System.Drawing.Point(0, 0);
            _editClientInfoTabPage.Name = "_editClientInfoTabPage";
            _editClientInfoTabPage.Size = new System.Drawing.Size(728, 414);
            //
            // _tableLayoutPanelEditClientInfo
            //
            _tableLayoutPanelEditClientInfo.ColumnCount = 3;
            _tableLayoutPanelEditClientInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
            _tableLayoutPanelEditClientInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelEditClientInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelEditClientInfo.Controls.Add(_clientPanelView, 1, 1);
            _tableLayoutPanelEditClientInfo.Dock = DockStyle.Fill;
            _tableLayoutPanelEditClientInfo.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelEditClientInfo.Name = "_tableLayoutPanelEditClientInfo";
            _tableLayoutPanelEditClientInfo.Padding = new Padding(0, 0, 0, 4);
            _tableLayoutPanelEditClientInfo.RowCount = 2;
            _tableLayoutPanelEditClientInfo.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
            _tableLayoutPanelEditClientInfo.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelEditClientInfo.Size = new System.Drawing.Size(728, 414);
            _tableLayoutPanelEditClientInfo.TabIndex = 7;
            //
            // _mergeClientsTabPage
            //
            _mergeClientsTabPage.Controls.Add(_tableLayoutPanelMergeClients);
            _mergeClientsTabPage.Location = new System.Drawing.Point(-10000, -10000);
            _mergeClientsTabPage.Name = "_mergeClientsTabPage";
            _mergeClientsTabPage.Size = new System.Drawing.Size(728, 414);
            //
            // _tableLayoutPanelMergeClients
            //
            _tableLayoutPanelMergeClients.ColumnCount = 5;
            _tableLayoutPanelMergeClients.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelMergeClients.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            _tableLayoutPanelMergeClients.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
            _tableLayoutPanelMergeClients.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65F));
            _tableLayoutPanelMergeClients.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            _tableLayoutPanelMergeClients.Controls.Add(_confirmMergeCheckBox, 2, 5);
            _tableLayoutPanelMergeClients.Controls.Add(_mergeDestinationClientSearchTextBox, 2, 3);
            _tableLayoutPanelMergeClients.Controls.Add(_selectDestinationClientLabel, 1, 1);
            _tableLayoutPanelMergeClients.Dock = DockStyle.Fill;
            _tableLayoutPanelMergeClients.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelMergeClients.Name = "_tableLayoutPanelMergeClients";
            _tableLayoutPanelMergeClients.Padding = new Padding(0, 0, 0, 4);
            _tableLayoutPanelMergeClients.RowCount = 7;
            _tableLayoutPanelMergeClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelMergeClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMergeClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
            _tableLayoutPanelMergeClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMergeClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
            _tableLayoutPanelMergeClients.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMergeClients.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelMergeClients.Size = new System.Drawing.Size(728, 414);
            _tableLayoutPanelMergeClients.TabIndex = 4;
            //
            // _confirmMergeCheckBox
            //
            _confirmMergeCheckBox.AutoSize = true;
            _tableLayoutPanelMergeClients.SetColumnSpan(_confirmMergeCheckBox, 2);
            _confirmMergeCheckBox.Dock = DockStyle.Fill;
            _confirmMergeCheckBox.Location = new System.Drawing.Point(31, 79);
            _confirmMergeCheckBox.Name = "_confirmMergeCheckBox";
            _confirmMergeCheckBox.Size = new System.Drawing.Size(681, 22);
            _confirmMergeCheckBox.TabIndex = 3;
            _confirmMergeCheckBox.CheckedChanged += _confirmMergeCheckBox_CheckedChanged;
            //
            // _selectDestinationClientLabel
            //
            _selectDestinationClientLabel.AutoSize = true;
            _tableLayoutPanelMergeClients.SetColumnSpan(_selectDestinationClientLabel, 3);
            _selectDestinationClientLabel.Dock = DockStyle.Fill;
            _selectDestinationClientLabel.Location = new System.Drawing.Point(8, 11);
            _selectDestinationClientLabel.Margin = new Padding(0, 3, 3, 3);
            _selectDestinationClientLabel.Name = "_selectDestinationClientLabel";
            _selectDestinationClientLabel.Size = new System.Drawing.Size(704, 22);
            _selectDestinationClientLabel.TabIndex = 1;
            //
            // _buttonFlowLayoutPanel
            //
            _buttonFlowLayoutPanel.AutoSize = true;
            _buttonFlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _buttonFlowLayoutPanel.Controls.Add(_cancelButton);
            _buttonFlowLayoutPanel.Controls.Add(_finishButton);
            _buttonFlowLayoutPanel.Controls.Add(_nextButton);
            _buttonFlowLayoutPanel.Controls.Add(_backButton);
            _buttonFlowLayoutPanel.Dock = DockStyle.Bottom;
            _buttonFlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            _buttonFlowLayoutPanel.Location = new System.Drawing.Point(0, 414);
            _buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
            _buttonFlowLayoutPanel.Padding = new Padding(0, 0, 8, 0);
            _buttonFlowLayoutPanel.Size = new System.Drawing.Size(728, 29);
            _buttonFlowLayoutPanel.TabIndex = 4;
            //
            // _cancelButton
            //
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _cancelButton.FlatStyle = FlatStyle.System;
            _cancelButton.Location = new System.Drawing.Point(642, 3);
            _cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 3;
            _cancelButton.Click += Cancel_Click;
            //
            // _finishButton
            //
            _finishButton.AutoSize = true;
            _finishButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _finishButton.Enabled = false;
            _finishButton.FlatStyle = FlatStyle.System;
            _finishButton.Location = new System.Drawing.Point(561, 3);
            _finishButton.MinimumSize = new System.Drawing.Size(75, 23);
            _finishButton.Name = "_finishButton";
            _finishButton.Size = new System.Drawing.Size(75, 23);
            _finishButton.TabIndex = 2;
            _finishButton.Click += Finish_Click;
            //
            // _nextButton
            //
            _nextButton.AutoSize = true;
            _nextButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _nextButton.FlatStyle = FlatStyle.System;
            _nextButton.Location = new System.Drawing.Point(480, 3);
            _nextButton.MinimumSize = new System.Drawing.Size(75, 23);
            _nextButton.Name = "_nextButton";
            _nextButton.Size = new System.Drawing.Size(75, 23);
            _nextButton.TabIndex = 1;
            _nextButton.Click += Next_Click;
            //
            // _backButton
            //
            _backButton.AutoSize = true;
            _backButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _backButton.Enabled = false;
            _backButton.FlatStyle = FlatStyle.System;
            _backButton.Location = new System.Drawing.Point(399, 3);
            _backButton.MinimumSize = new System.Drawing.Size(75, 23);
            _backButton.Name = "_backButton";
            _backButton.Size = new System.Drawing.Size(75, 23);
            _backButton.TabIndex = 0;
            _backButton.Click += Back_Click;
            //
            // _ultraTabControl
            //
            _ultraTabControl.Controls.Add(ultraTabSharedControlsPage1);
            _ultraTabControl.Controls.Add(_mainTabPage);
            _ultraTabControl.Controls.Add(_selectClientEngagementsTabPage);
            _ultraTabControl.Controls.Add(_selectEngagementsTabPage);
            _ultraTabControl.Controls.Add(_selectClientsTabPage);
            _ultraTabControl.Controls.Add(_selectProjectsTabPage);
            _ultraTabControl.Controls.Add(_editClientInfoTabPage);
            _ultraTabControl.Controls.Add(_mergeClientsTabPage);
            _ultraTabControl.Dock = DockStyle.Fill;
            _ultraTabControl.Location = new System.Drawing.Point(0, 0);
            _ultraTabControl.Name = "_ultraTabControl";
            _ultraTabControl.SharedControlsPage = ultraTabSharedControlsPage1;
            _ultraTabControl.Size = new System.Drawing.Size(728, 414);
            _ultraTabControl.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Wizard;
            _ultraTabControl.TabIndex = 8;
            ultraTab1.Key = "Main";
            ultraTab1.TabPage = _mainTabPage;
            ultraTab1.Text = "tab1";
            ultraTab2.Key = "SelectClientEngagements";
            ultraTab2.TabPage = _selectClientEngagementsTabPage;
            ultraTab2.Text = "tab2";
            ultraTab3.Key = "SelectEngagements";
            ultraTab3.TabPage = _selectEngagementsTabPage;
            ultraTab3.Text = "tab3";
            ultraTab4.Key = "SelectClients";
            ultraTab4.TabPage = _selectClientsTabPage;
            ultraTab4.Text = "tab4";
            ultraTab5.Key = "SelectProjects";
            ultraTab5.TabPage = _selectProjectsTabPage;
            ultraTab5.Text = "tab5";
            ultraTab6.Key = "EditClientInfo";
            ultraTab6.TabPage = _editClientInfoTabPage;
            ultraTab6.Text = "tab6";
            ultraTab7.Key = "MergeClients";
            ultraTab7.TabPage = _mergeClientsTabPage;
            ultraTab7.Text = "tab7";
            _ultraTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
                ultraTab1,
                ultraTab2,
                ultraTab3,
                ultraTab4,
                ultraTab5,
                ultraTab6,
                ultraTab7});
            //
            // ultraTabSharedControlsPage1
            //
            ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            ultraTabSharedControlsPage1.Size = new System.Drawing.Size(728, 414);
            //
            // _mergeDestinationClientSearchTextBox
            //
            _mergeDestinationClientSearchTextBox.Dock = DockStyle.Fill;
            _mergeDestinationClientSearchTextBox.Location = new System.Drawing.Point(31, 45);
            _mergeDestinationClientSearchTextBox.Name = "_mergeDestinationClientSearchTextBox";
            _mergeDestinationClientSearchTextBox.Size = new System.Drawing.Size(234, 21);
            _mergeDestinationClientSearchTextBox.TabIndex = 2;
            _mergeDestinationClientSearchTextBox.ValueChanged += _mergeDestinationClientSearchTextBox_ValueChanged;
            //
            // _editMultipleClientEngagementsControl1
            //
            _tableLayoutPanelSelectClientEngagements.SetColumnSpan(_editMultipleClientEngagementsControl1, 2);
            _editMultipleClientEngagementsControl1.Dock = DockStyle.Fill;
            _editMultipleClientEngagementsControl1.Location = new System.Drawing.Point(11, 39);
            _editMultipleClientEngagementsControl1.Name = "_editMultipleClientEngagementsControl1";
            _editMultipleClientEngagementsControl1.Size = new System.Drawing.Size(706, 368);
            _editMultipleClientEngagementsControl1.TabIndex = 2;
            _editMultipleClientEngagementsControl1.SelectionChanged += editMultipleClientEngagementsControl1_SelectionChanged;
            //
            // _clientPanelView
            //
            _clientPanelView.AllowRemove = false;
            _clientPanelView.BackColor = System.Drawing.SystemColors.Control;
            _clientPanelView.Dock = DockStyle.Fill;
            _clientPanelView.Location = new System.Drawing.Point(8, 9);
            _clientPanelView.Name = "_clientPanelView";
            _clientPanelView.Size = new System.Drawing.Size(709, 398);
            _clientPanelView.TabIndex = 0;
            _clientPanelView.UserPrivileges = null;
            //
            // EditMultipleClientsScreen
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_ultraTabControl);
            Controls.Add(_buttonFlowLayoutPanel);
            Name = "EditMultipleClientsScreen";
            Padding = new Padding(0, 0, 0, 8);
            Size = new System.Drawing.Size(728, 451);
            _mainTabPage.ResumeLayout(false);
            _selectionPanel.ResumeLayout(false);
            _wizardTableLayoutPanel.ResumeLayout(false);
            _wizardTableLayoutPanel.PerformLayout();
            _selectClientEngagementsTabPage.ResumeLayout(false);
            _tableLayoutPanelSelectClientEngagements.ResumeLayout(false);
            _tableLayoutPanelSelectClientEngagements.PerformLayout();
            _selectEngagementsTabPage.ResumeLayout(false);
            _tableLayoutPanelSelectEngagements.ResumeLayout(false);
            _tableLayoutPanelSelectEngagements.PerformLayout();
            _selectClientsTabPage.ResumeLayout(false);
            _tableLayoutPanelSelectClients.ResumeLayout(false);
            _tableLayoutPanelSelectClients.PerformLayout();
            _selectProjectsTabPage.ResumeLayout(false);
            _tableLayoutPanelSelectProjects.ResumeLayout(false);
            _tableLayoutPanelSelectProjects.PerformLayout();
            _editClientInfoTabPage.ResumeLayout(false);
            _tableLayoutPanelEditClientInfo.ResumeLayout(false);
            _mergeClientsTabPage.ResumeLayout(false);
            _tableLayoutPanelMergeClients.ResumeLayout(false);
            _tableLayoutPanelMergeClients.PerformLayout();
            ((ISupportInitialize)_confirmMergeCheckBox).EndInit();
            _buttonFlowLayoutPanel.ResumeLayout(false);
            _buttonFlowLayoutPanel.PerformLayout();
            ((ISupportInitialize)_ultraTabControl).EndInit();
            _ultraTabControl.ResumeLayout(false);
            ((ISupportInitialize)_mergeDestinationClientSearchTextBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Sets up the grids and security filters of the three selection controls and the
        /// client-engagement control. All data setup is skipped inside the designer and when no
        /// data service exists; in the second case the readonly filters stay null.
        /// </summary>
        public EditMultipleClientsScreen()
        {
            InitializeComponent();

            // The designer constructs the screen without a running application, so no service
            // calls are made there.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                if (!ServiceManager.IsCurrentDataServiceNull())
                {
                    IDataService dataService = ServiceManager.CurrentDataService;
                    CultureInfo culture = Formatter.CurrentUICulture;

                    // Client grid columns: the key column identifies rows, the ID column is the
                    // sortable one, and the description gets width 2.
                    GridColumnDescriptor[] gridColumnDescriptors = {
                        new GridColumnDescriptor(ClientEntity.ClientKeyColumnDescriptor) {
                            IsKeyValue = true
                        },
                        new GridColumnDescriptor(ClientEntity.ClientIdColumnDescriptor) {
                            Label = culture.GetCaption("Client", ClientEntity.ClientId),
                            SortOption = GridColumnSortOption.Normal
                        },
                        new GridColumnDescriptor(ClientEntity.DescriptionColumnDescriptor) {
                            Label = culture.GetCaption("Client", ClientEntity.Description),
                            Width = 2
                        }
                    };

                    // The screen name is passed with .Left and .Right suffixes, giving each side
                    // of the double selection its own name.
                    const string dbScreenName = "EditMultipleClientsScreen.ClientDoubleSelectionPaged";
                    AuthorizationToken authorization = dataService.Authorization;
                    // The resulting restriction becomes the default client filter and is reused as
                    // one half of the project filter below.
                    Expression officeSecurityRestriction = Staff.OfficeSecurityRestriction(authorization, Privileges.CSP_Data_Client_Edit_MOSO, Fields.OfficeKey, null);
                    _clientDoubleSelectionSystemFilter = officeSecurityRestriction;
                    
                    // No system filter is passed here; OnInternalActionChanged assigns the filter
                    // that fits the active action and then refreshes the grid.
                    _clientDoubleSelection.Initialize(
                        dataService,
                        ClientEntity.Instance,
                        "Client",
                        null,
                        null,
                        null,
                        gridColumnDescriptors,
                        dbScreenName + ".Left", dbScreenName + ".Right"
                    );
                    
                    _clientDoubleSelectionForMergeSystemFilter = Staff.OfficeSecurityRestriction(authorization, Privileges.CSP_Data_Client_Merge_MOSO, Fields.OfficeKey, null);

                    if (authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Add))
                    {
                        // A client qualifies if it passes the client-edit office restriction, or
                        // if it has an engagement in an office allowed by the project-add MOSO
                        // restriction. The lambda maps that office restriction onto engagements
                        // and keeps only their client keys.
                        _clientDoubleSelectionForProjectSystemFilter = officeSecurityRestriction | Staff.OfficeSecurityRestriction(authorization, Privileges.CSP_Data_SchItem_Project_Add_MOSO, Fields.OfficeKey, officeRestriction =>
                            Fields.ClientKey.In(Entities.Engagement.Restrict(officeRestriction).DropAllBut(Fields.ClientKey)));
                    }
                    else
                    {
                        // Converted to an Expression that matches nothing, leaving the client grid
                        // empty for project actions.
                        _clientDoubleSelectionForProjectSystemFilter = false;
                    }

                    // The engagement grid reads Engagement rows, but its key column is
                    // EngagementTemplateKey, so the keys selected here are engagement template
                    // keys. Finish passes them straight to GenerateEngagements.
                    gridColumnDescriptors = new[] {
                        new GridColumnDescriptor(EngagementEntity.EngagementTemplateKey) {
                            IsKeyValue = true
                        },
                        new GridColumnDescriptor(EngagementEntity.EngagementTemplateEngagementTemplateId) {
                            Label = culture.GetCaption("Engagement_Template", EngagementTemplateEntity.EngagementTemplateId),
                            SortOption = GridColumnSortOption.Normal
                        },
                        new GridColumnDescriptor(EngagementEntity.Description) {
                            Label = culture.GetCaption("Engagement_Template", EngagementTemplateEntity.Description),
                            Width = 2
                        }
                    };
                    
                    const string dbScreenName2 = "EditMultipleClientsScreen.EngagementTemplateDoubleSelectionPaged";

                    // Only engagement rows with no client and status key 1 are offered, not
                    // engagements that already belong to clients.
                    Expression systemFilter = Expression.And(
                        Fields.EngagementStatusKey == 1,
                        Expression.IsNull(Fields.ClientKey)
                    );

                    _engagementDoubleSelection.Initialize(
                        dataService,
                        EngagementEntity.Instance,
                        "Engagement",
                        systemFilter,
                        null,
                        null,
                        gridColumnDescriptors,
                        dbScreenName2 + ".Left", dbScreenName2 + ".Right"
                    );

                    // The engagement template key is carried with no label and zero width;
                    // GenerateProjects reads it from the project template rows to generate the
                    // matching engagement.
                    gridColumnDescriptors = new[] {
                        new GridColumnDescriptor(ProjectTemplateEntity.ProjectTemplateKey) {
                            IsKeyValue = true
                        },
                        new GridColumnDescriptor(ProjectTemplateEntity.EngagementTemplateKey) {
                            Label = string.Empty,
                            Width = 0
                        },
                        new GridColumnDescriptor(ProjectTemplateEntity.ProjectTemplateId) {
                            Label = culture.GetCaption("Project_Template", ProjectTemplateEntity.ProjectTemplateId),
                            SortOption = GridColumnSortOption.Normal
                        },
                        new GridColumnDescriptor(ProjectTemplateEntity.Description) {
                            Label = culture.GetCaption("Project_Template", ProjectTemplateEntity.Description),
                            Width = 2
                        }
                    };
                        
                    const string dbScreenName3 = "EditMultipleClientsScreen.ProjectTemplateDoubleSelectionPaged";
                    // The same two tracking descriptions are excluded again in GenerateProjects
                    // when it looks for existing projects, so the grid offers no template that
                    // generation ignores.
                    systemFilter = Expression.And(
                        Fields.TrackingDescriptionKey != (int)TrackingDescription.SalesForce,
                        Fields.TrackingDescriptionKey != (int)TrackingDescription.ServiceMaster
                    );
                    
                    _projectDoubleSelection.Initialize(
                        dataService,
                        ProjectTemplateEntity.Instance,
                        "Project_Template",
                        systemFilter,
                        null,
                        null,
                        gridColumnDescriptors,
                        dbScreenName3 + ".Left", dbScreenName3 + ".Right"
                    );
                    // Starts without a filter; OnCurrentPanelIndexChanged sets its SystemFilter
                    // from the chosen clients each time its page is entered.
                    _editMultipleClientEngagementsControl1.Initialize(dataService, null);
                }

                // _isLoaded is still false here, so this only stores the default action; OnLoad
                // builds the tabs later.
                InternalAction = Actions.AddEngagements;
            }
        }

        /// <summary>
        /// Only Next is updated from the client-engagement selection; Finish is not reachable from
        /// that page because it is never the last one in the list.
        /// </summary>
        private void editMultipleClientEngagementsControl1_SelectionChanged(object sender, EventArgs e)
        {
            _nextButton.Enabled = _editMultipleClientEngagementsControl1.SelectedCount > 0;
        }

        /// <summary>
        /// Clients supplied by the caller. When non-null, the client selection page is passed over
        /// and these keys are used everywhere instead of the grid selection, including counts and
        /// merge sources.
        /// </summary>
        [CanBeNull]
        [DefaultValue(null)]
        public List<int> ClientKeys { get; set; }

        /// <summary>
        /// Setting a new value calls OnCurrentActionChanged, which maps None to AddEngagements;
        /// setting the same value does nothing.
        /// </summary>
        [DefaultValue(Actions.None)]
        public Actions CurrentAction
        {
            get
            {
                return _currentAction;
            }
            set
            {
                if (_currentAction != value)
                {
                    _currentAction = value;
                    OnCurrentActionChanged();
                }
            }
        }

        /// <summary>
        /// Changing the value rebuilds the wizard through OnInternalActionChanged; assigning the
        /// current value again does not.
        /// </summary>
        private Actions InternalAction
        {
            get { return _internalAction; }
            set
            {
                if (_internalAction != value)
                {
                    _internalAction = value;
                    OnInternalActionChanged();
                }
            }
        }

        /// <summary>
        /// The direction is computed before the field is overwritten and passed on, so
        /// OnCurrentPanelIndexChanged knows which way to pass over the client page. For example,
        /// going from 2 to 1 gives forwardMovement false.
        /// </summary>
        private int CurrentPanelIndex
        {
            get { return _currentPanelIndex; }
            set
            {
                if (_currentPanelIndex != value)
                {
                    bool forwardMovement = value > _currentPanelIndex;
                    _currentPanelIndex = value;
                    OnCurrentPanelIndexChanged(forwardMovement);
                }
            }
        }

        /// <summary>
        /// Shows one radio button per permitted action, checks the first visible one and fixes
        /// CurrentAction when only one action is possible. It then attaches the context menus,
        /// hooks the form's accept and cancel buttons, and builds the tab list for the first time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

                bool hasEditRole = privileges.HasRole(Privileges.CSP_Data_Client_Edit);
                // Engagement actions need both the client-edit and the client-engagement-edit
                // privilege.
                var hasEditClientEngagementsRole = privileges.HasRole(Privileges.CSP_Data_Client_Edit)
                                                      && privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit);
                // Project actions also need project management enabled in the license.
                bool hasEditProjectRole = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Edit) && ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
                bool hasMergeRole = privileges.HasRole(Privileges.CSP_Data_Client_Merge);

                _addEngagementsRadioButton.Visible = hasEditClientEngagementsRole;
                _addProjectsRadioButton.Visible = hasEditProjectRole;
                _changeClientsRadioButton.Visible = hasEditRole;
                _changeEngagementsRadioButton.Visible = hasEditClientEngagementsRole;
                _mergeClientsRadioButton.Visible = hasMergeRole;
                // Hidden regardless of privileges, so the ChangeProjects block below never counts
                // an entry.
                _changeProjectRadioButton.Visible = false;

                // Counts visible actions in radio order and remembers the first. If only the merge
                // button is visible, the count ends at 1 and firstAvailableAction is MergeClients,
                // which becomes CurrentAction so the Main page is left out.
                int numberOfAvailableEntries = 0;
                Actions firstAvailableAction = Actions.None;

                if (_addEngagementsRadioButton.Visible)
                {
                    if (numberOfAvailableEntries == 0)
                    {
                        firstAvailableAction = Actions.AddEngagements;
                        // Checking a radio raises CheckedChanged, which sets InternalAction;
                        // because _isLoaded is still false, no tabs are built yet.
                        _addEngagementsRadioButton.Checked = true;
                    }
                    numberOfAvailableEntries++;
                }

                if (_addProjectsRadioButton.Visible)
                {
                    if (numberOfAvailableEntries == 0)
                    {
                        firstAvailableAction = Actions.AddProjects;
                        _addProjectsRadioButton.Checked = true;
                    }
                    numberOfAvailableEntries++;
                }

                if (_changeClientsRadioButton.Visible)
                {
                    if (numberOfAvailableEntries == 0)
                    {
                        firstAvailableAction = Actions.ChangeClients;
                        _changeClientsRadioButton.Checked = true;
                    }
                    numberOfAvailableEntries++;
                }

                if (_changeEngagementsRadioButton.Visible)
                {
                    if (numberOfAvailableEntries == 0)
                    {
                        firstAvailableAction = Actions.ChangeEngagements;
                        _changeEngagementsRadioButton.Checked = true;
                    }
                    numberOfAvailableEntries++;
                }

                if (_changeProjectRadioButton.Visible)
                {
                    if (numberOfAvailableEntries == 0)
                    {
                        firstAvailableAction = Actions.ChangeProjects;
                        _changeProjectRadioButton.Checked = true;
                    }
                    numberOfAvailableEntries++;
                }

                if (_mergeClientsRadioButton.Visible)
                {
                    if (numberOfAvailableEntries == 0)
                    {
                        firstAvailableAction = Actions.MergeClients;
                        _mergeClientsRadioButton.Checked = true;
                    }
                    numberOfAvailableEntries++;
                }

                // With a single option there is nothing to choose, so the action is fixed and
                // OnInternalActionChanged leaves the Main page out of _validTabKeys.
                if (numberOfAvailableEntries == 1)
                {
                    CurrentAction = firstAvailableAction;
                }

                // A preset action takes precedence over the radio checked above.
                if (CurrentAction != Actions.None)
                {
                    InternalAction = CurrentAction;
                }

                // Each side of each double selection gets its own strip instance, built by the
                // factory methods below.
                _clientDoubleSelection.LeftContextMenu = CreateClientContextMenuStrip();
                _clientDoubleSelection.RightContextMenu = CreateClientContextMenuStrip();
                _engagementDoubleSelection.LeftContextMenu = CreateEngagementTemplateContextMenuStrip();
                _engagementDoubleSelection.RightContextMenu = CreateEngagementTemplateContextMenuStrip();
                _projectDoubleSelection.LeftContextMenu = CreateProjectTemplateContextMenuStrip();
                _projectDoubleSelection.RightContextMenu = CreateProjectTemplateContextMenuStrip();

                // Only a directly hosting Form is hooked: Enter then triggers Finish and Escape
                // triggers Cancel.
                var form = Parent as Form;
                if (form != null)
                {
                    form.AcceptButton = _finishButton;
                    form.CancelButton = _cancelButton;
                }

                // Must be set before the call below, which returns early while it is false.
                _isLoaded = true;

                // Called explicitly because earlier action changes returned early, and the setter
                // may see no change from the stored value.
                OnInternalActionChanged();
            }
        }

        /// <summary>
        /// Context menu for the client grids; it opens ClientSetupScreen for entries. Add, edit and
        /// delete are each gated by a separate privilege.
        /// </summary>
        private static OnTheFlyContextMenuStrip CreateClientContextMenuStrip()
        {
            var strip = new OnTheFlyContextMenuStrip
            {
                CreateEntryScreenDelegate = obj => new ClientSetupScreen(),
                KeyMember = ClientEntity.ClientKey,
                OnTheFlyStrings = new ClientOnTheFlyStrings(),
                AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Add),
                AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Main_Edit),
                AllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_GalsaVellete)
            };

            return strip;
        }

        /// <summary>
        /// Context menu for the engagement template grids; a single privilege decides add, edit and
        /// delete together.
        /// </summary>
        private static OnTheFlyContextMenuStrip CreateEngagementTemplateContextMenuStrip()
        {
            var strip = new OnTheFlyContextMenuStrip
            {
                CreateEntryScreenDelegate = obj => new EngagementTemplateScreen(),
                KeyMember = EngagementTemplateEntity.EngagementTemplateKey,
                OnTheFlyStrings = new EngagementTemplateOnTheFlyStrings(),
                AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit)
            };
            // Edit and delete reuse the add permission computed in the initializer.
            strip.AllowEdit = strip.AllowAdd;
            strip.AllowDelete = strip.AllowAdd;

            return strip;
        }

        /// <summary>
        /// Context menu for the project template grids; the template setup privilege decides add,
        /// edit and delete together.
        /// </summary>
        private static OnTheFlyContextMenuStrip CreateProjectTemplateContextMenuStrip()
        {
            var strip = new OnTheFlyContextMenuStrip
            {
                CreateEntryScreenDelegate = obj => new ProjectTemplateSetupScreen(),
                KeyMember = ProjectTemplateEntity.ProjectTemplateKey,
                OnTheFlyStrings = new ProjectTemplateOnTheFlyStrings(),
                AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Templates_TempProj)
            };
            strip.AllowEdit = strip.AllowAdd;
            strip.AllowDelete = strip.AllowAdd;

            return strip;
        }

        /// <summary>
        /// Fills every caption from glossary terms, singular or plural as each string needs. The
        /// client-page label depends on the current action, and OnInternalActionChanged rewrites
        /// that same label whenever the action changes.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            GlossaryTerms terms = GlossaryTerms.Instance;
            GlossaryTerm clientTerm = terms.GetGlossaryTerm(CustomTerm.Client);
            string csclientNounSingular = clientTerm.Singular;
            string csclientNounPlural = clientTerm.Plural;

            GlossaryTerm engagementTerm = terms.GetGlossaryTerm(CustomTerm.Engagement);
            string engagementSingular = engagementTerm.Singular;
            string engagementPlural = engagementTerm.Plural;

            GlossaryTerm projectTerm = terms.GetGlossaryTerm(CustomTerm.Project);
            string projectSingular = projectTerm.Singular;
            string projectPlural = projectTerm.Plural;

            _chooseActionLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_ChooseAction, csclientNounPlural);
            _addEngagementsRadioButton.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_AddEngagementsRadioButton, engagementPlural);
            _addProjectsRadioButton.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_AddProjectsRadioButton, projectPlural);
            _changeClientsRadioButton.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_ChangeClientInformationRadioButton, csclientNounSingular);
            _changeEngagementsRadioButton.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_ChangeEngagementRadioButton, engagementSingular);
            _changeProjectRadioButton.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_ChangeProjectRadioButton, projectSingular);
            _mergeClientsRadioButton.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_MergeClientsRadioButton, csclientNounPlural);
            _clientEngagementLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_EditClientEngagementLabel, csclientNounSingular, engagementSingular);

            // Picks the client-page instruction for the action; None and AddEngagements both fall
            // to the default text.
            switch (InternalAction)
            {
                case Actions.AddProjects:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsAddProjects, csclientNounPlural, projectPlural);
                    break;
                case Actions.ChangeClients:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsChangeClients, csclientNounPlural, csclientNounSingular);
                    break;
                case Actions.ChangeEngagements:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsChangeEngagements, csclientNounPlural, engagementSingular);
                    break;
                case Actions.ChangeProjects:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsChangeProject, csclientNounPlural, projectSingular);
                    break;
                case Actions.MergeClients:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsMergeClient, csclientNounPlural);
                    break;
                default:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsAddEngagementsLabel, csclientNounPlural, engagementPlural);
                    break;
            }

            _selectProjectsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectProjects, projectPlural, csclientNounPlural);
            _selectEngagementsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectEngagements, engagementPlural, csclientNounPlural);
            _selectDestinationClientLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectDestinationClient, csclientNounSingular);
            _confirmMergeCheckBox.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_MergeClientsConfirmCheckbox, csclientNounPlural);

            _backButton.Text = Strings.Back;
            _nextButton.Text = Strings.Next;
            _finishButton.Text = Strings.Finish;
            _cancelButton.Text = Strings.Cancel;
        }

        /// <summary>
        /// Static check of whether any bulk action is permitted: engagement editing, project
        /// editing with a licensed project module, or merging.
        /// </summary>
        public static bool HasRole()
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            PrivilegesBase privileges = dataService.Authorization.Privileges;

            bool hasEditClientEngagementsRole = privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit);
            bool hasEditProjectRole = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Edit) && dataService.License.IsProjectManagementEnabled;
            bool hasMergeRole = privileges.HasRole(Privileges.CSP_Data_Client_Merge);

            // True as soon as one of the three is allowed.
            return hasEditClientEngagementsRole || hasEditProjectRole || hasMergeRole;
        }

        /// <summary>
        /// None falls back to AddEngagements, the radio that is checked by default.
        /// </summary>
        private void OnCurrentActionChanged()
        {
            if (_currentAction == Actions.None)
            {
                InternalAction = Actions.AddEngagements;
            }
            else
            {
                InternalAction = _currentAction;
            }
        }

        /// <summary>
        /// Rebuilds _validTabKeys for the action, sets labels and the client filter, clears the
        /// client selection, updates the title and returns to the first page.
        /// </summary>
        private void OnInternalActionChanged()
        {
            // Before OnLoad, visibility, menus and the tab list are not ready; OnLoad calls this
            // method itself once they are.
            if (!_isLoaded)
            {
                return;
            }

            _validTabKeys.Clear();

            // The Main page, where the action is chosen, is offered only when the caller did not
            // preset an action.
            if (CurrentAction == Actions.None)
            {
                _validTabKeys.Add(_mainTabPage.Tab.Key);
            }

            // The client page is always listed; OnCurrentPanelIndexChanged passes over it when
            // ClientKeys is set.
            _validTabKeys.Add(_selectClientsTabPage.Tab.Key);

            GlossaryTerms terms = GlossaryTerms.Instance;
            GlossaryTerm clientTerm = terms.GetGlossaryTerm(CustomTerm.Client);
            GlossaryTerm engagementTerm = terms.GetGlossaryTerm(CustomTerm.Engagement);
            GlossaryTerm projectTerm = terms.GetGlossaryTerm(CustomTerm.Project);
            string modifyActionDescription = string.Empty;

            switch (_internalAction)
            {
                // Pages: Main (if listed), SelectClients, SelectEngagements.
                case Actions.AddEngagements:
                    _validTabKeys.Add(_selectEngagementsTabPage.Tab.Key);

                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsAddEngagementsLabel,
                        clientTerm.Plural, engagementTerm.Plural);
                    modifyActionDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_AddEngagementsRadioButton,
                        terms.GetGlossaryTerm(CustomTerm.Engagement).Plural);
                    break;
                case Actions.AddProjects:
                    _validTabKeys.Add(_selectProjectsTabPage.Tab.Key);

                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsAddProjects,
                        clientTerm.Plural, projectTerm.Plural);
                    modifyActionDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_AddProjectsRadioButton,
                        terms.GetGlossaryTerm(CustomTerm.Project).Plural);
                    break;
                // Pages: Main (if listed), SelectClients, EditClientInfo. A fresh presenter is
                // built each time this action is chosen.
                case Actions.ChangeClients:
                    _validTabKeys.Add(_editClientInfoTabPage.Tab.Key);

                    if (_clientPanelPresenter != null)
                    {
                        // Detaches the previous presenter from the shared view before the new one
                        // takes it over.
                        _clientPanelPresenter.View = null;
                    }

                    _clientPanelPresenter = new EditMultipleClientsPresenter();

                    _clientPanelPresenter.View = _clientPanelView;
                    _clientPanelView.Presenter = _clientPanelPresenter;
                    // LoadFieldList runs once per presenter; the selected clients are loaded
                    // later, when the EditClientInfo page is entered.
                    _clientPanelPresenter.LoadFieldList();

                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsChangeClients,
                        clientTerm.Plural, clientTerm.Singular);
                    modifyActionDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_ChangeClientInformationRadioButton,
                        clientTerm.Singular);
                    break;
                // Pages: Main (if listed), SelectClients, SelectClientEngagements, EditClientInfo.
                // The shared view gets a ModifyMultipleClientEngagementsPresenter, which makes
                // OnCurrentPanelIndexChanged load engagements rather than clients on
                // EditClientInfo.
                case Actions.ChangeEngagements:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsChangeEngagements,
                        clientTerm.Plural, engagementTerm.Singular);

                    // Uses the first EditMultipleClientEngagementsControl in the layout to build a
                    // new engagements presenter.
                    foreach (Control ctrl in _tableLayoutPanelSelectClientEngagements.Controls)
                    {
                        if (ctrl is EditMultipleClientEngagementsControl)
                        {
                            _clientEngagementsPresenter = new EditMultipleClientEngagementsPresenter((EditMultipleClientEngagementsControl)ctrl);
                            break;
                        }
                    }

                    // Detaching leaves _clientPanelPresenter set, but it no longer equals the
                    // view's presenter, so the reference check on page entry takes the engagements
                    // branch.
                    if (_clientPanelPresenter != null)
                    {
                        _clientPanelPresenter.View = null;
                    }

                    _clientPanelView.Presenter = new ModifyMultipleClientEngagementsPresenter();

                    _validTabKeys.Add(_selectClientEngagementsTabPage.Tab.Key);
                    _validTabKeys.Add(_editClientInfoTabPage.Tab.Key);

                    modifyActionDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_ChangeEngagementRadioButton,
                        engagementTerm.Singular);
                    break;
                // No page beyond client selection is added for this action.
                case Actions.ChangeProjects:
                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsChangeProject,
                        clientTerm.Plural, projectTerm.Singular);
                    modifyActionDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_ChangeProjectRadioButton,
                        projectTerm.Singular);
                    break;
                // Pages: Main (if listed), SelectClients, MergeClients.
                case Actions.MergeClients:
                    _validTabKeys.Add(_mergeClientsTabPage.Tab.Key);

                    _selectClientsLabel.Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_SelectClientsMergeClient,
                        clientTerm.Plural);
                    modifyActionDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_MergeClientsRadioButton,
                        clientTerm.Plural);
                    break;
            }

            // Chooses the client grid filter: project actions use the project filter, merge uses
            // the merge filter, and every other action, None included, uses the client-edit
            // filter.
            Expression restriction;

            switch (InternalAction)
            {
                case Actions.AddProjects:
                case Actions.ChangeProjects:
                    restriction = _clientDoubleSelectionForProjectSystemFilter;
                    break;
                case Actions.MergeClients:
                    restriction = _clientDoubleSelectionForMergeSystemFilter;
                    break;
                default:
                    restriction = _clientDoubleSelectionSystemFilter;
                    break;
            }

            _clientDoubleSelection.SystemFilter = restriction;

            // Clears the selection made under the old filter, because the new filter may exclude
            // those clients.
            if (_clientDoubleSelection.SelectionCount > 0)
            {
                _clientDoubleSelection.ClearSelection();
            }
            // RefreshData runs only once the control has been initialized.
            if (_clientDoubleSelection.IsInitialized)
            {
                _clientDoubleSelection.RefreshData();
            }

            // The screen title is translated, while the update view's caption gets the
            // untranslated formatted text.
            string fullText = StringFormatter.Format(Strings.EditMultipleClientsScreen_TitleBarText, clientTerm.Plural, modifyActionDescription);
            Text = terms.Translate(fullText);
            _clientPanelView.Caption = fullText;

            // Writes the field directly rather than through the setter. The first page is then
            // re-entered even when the index is already 0, and the movement is forced forward, so
            // a skipped client page at index 0 is passed toward index 1.
            _currentPanelIndex = 0;
            OnCurrentPanelIndexChanged(true);
            UpdateFinishButtonState();
        }

        /// <summary>
        /// Shows the page at _currentPanelIndex and, when the tab actually changes, prepares that
        /// page's data before refreshing Back, Next and Finish.
        /// </summary>
        private void OnCurrentPanelIndexChanged(bool forwardMovement)
        {
            // Callers keep the index inside _validTabKeys, so this lookup is always in range.
            string currentTabKey = _validTabKeys[_currentPanelIndex];

            // Page data is loaded only on a real tab change; otherwise only the button states are
            // refreshed.
            if (currentTabKey != _ultraTabControl.SelectedTab.Key)
            {
                _ultraTabControl.SelectedTab = _ultraTabControl.Tabs[currentTabKey];

                if (currentTabKey == _selectClientsTabPage.Tab.Key)
                {
                    if (ClientKeys != null)
                    {
                        // Passes the client page by moving one further in the same direction. The
                        // setter re-enters this method for the neighbouring page, and the return
                        // stops button updates for the skipped page. When the client page is
                        // first, it is always passed forward, so the index stays in range.
                        CurrentPanelIndex = CurrentPanelIndex + (forwardMovement || _currentPanelIndex == 0 ? 1 : -1);
                        return;
                    }
                }
                else if (currentTabKey == _editClientInfoTabPage.Tab.Key)
                {
                    // The reference check tells ChangeClients (the view holds
                    // _clientPanelPresenter) apart from ChangeEngagements (the view holds the
                    // engagements presenter).
                    if (ReferenceEquals(_clientPanelView.Presenter, _clientPanelPresenter))
                    {
                        // Loads the clients being edited, from ClientKeys if set, otherwise from
                        // the grid selection.
                        _clientPanelPresenter.LoadSelectedClientsGrid(
                            (ClientKeys ?? _clientDoubleSelection.GetSelectionKeyEnumerator().ToList()).ToArray()
                        );
                    }
                    else if (_clientPanelView.Presenter is ModifyMultipleClientEngagementsPresenter)
                    {
                        // The engagements presenter was created without a view in
                        // OnInternalActionChanged, so the view is attached here before loading.
                        var modifyClientEngagementsPresenter = ((ModifyMultipleClientEngagementsPresenter)_clientPanelView.Presenter);
                        modifyClientEngagementsPresenter.View = _clientPanelView;
                        // Passes the engagements ticked on the previous page.
                        modifyClientEngagementsPresenter.LoadSelectedEngagements(
                            _editMultipleClientEngagementsControl1.SelectedEngagementKeys.ToArray()
                        );
                    }
                }
                else if (currentTabKey == _selectClientEngagementsTabPage.Tab.Key)
                {
                    // The client-engagement grid is limited to the chosen clients; the filter
                    // stays null when the grid has no selection and no keys are preset.
                    Expression parameterValue = null;

                    if (ClientKeys == null)
                    {
                        Expression selectionExpression = _clientDoubleSelection.GetSelectionExpression();

                        // Casting to object makes this a plain null test; elsewhere == on
                        // Expression values builds query expressions instead.
                        if ((object)selectionExpression != null)
                        {
                            parameterValue = Fields.ClientKey.In(selectionExpression);
                        }
                    }
                    else
                    {
                        // Preset keys are turned into a data table expression so they can be used
                        // in an In restriction.
                        parameterValue = Fields.ClientKey.In(new Expression(ClientKeys.ToDataTable()));
                    }

                    _editMultipleClientEngagementsControl1.SystemFilter = parameterValue;
                    // Starts the client-engagement page with nothing selected, so choices are
                    // rebuilt for the current clients.
                    _clientEngagementsPresenter.InitializeDataSource(new int[0]);
                }
            }

            // Back is available on every page except the first in the list.
            _backButton.Enabled = _currentPanelIndex != 0;
            UpdateFinishButtonState();
            UpdateNextButtonState();
        }

        /// <summary>
        /// The merge page counts as complete only when a destination client key is set and the
        /// confirmation box is ticked.
        /// </summary>
        private bool MergeDestinationIsSelected()
        {
            return _mergeDestinationClientSearchTextBox.Key is int
                && _confirmMergeCheckBox.Checked;
        }

        /// <summary>
        /// Number of items chosen on a page, used to enable Next and Finish. Pages with nothing to
        /// choose, such as Main and EditClientInfo, report 1 so they never block.
        /// </summary>
        private int GetSelectionCount(string tabKey)
        {
            int selectionCount;

            if (tabKey == _selectClientsTabPage.Tab.Key)
            {
                // With preset keys, the client page counts them even though the page is not shown.
                if (ClientKeys != null)
                {
                    selectionCount = ClientKeys.Count;
                }
                else
                {
                    selectionCount = _clientDoubleSelection.SelectionCount;
                }
            }
            else if (tabKey == _selectEngagementsTabPage.Tab.Key)
            {
                selectionCount = _engagementDoubleSelection.SelectionCount;
            }
            else if (tabKey == _selectProjectsTabPage.Tab.Key)
            {
                selectionCount = _projectDoubleSelection.SelectionCount;
            }
            else if (tabKey == _selectClientEngagementsTabPage.Tab.Key)
            {
                selectionCount = _editMultipleClientEngagementsControl1.SelectedCount;
            }
            else if (tabKey == _mergeClientsTabPage.Tab.Key)
            {
                // Counts as 1 when MergeDestinationIsSelected is true, otherwise 0, so the merge
                // page blocks Finish until both conditions hold.
                if (MergeDestinationIsSelected())
                {
                    selectionCount = 1;
                }
                else
                {
                    selectionCount = 0;
                }
            }
            else
            {
                selectionCount = 1;
            }

            return selectionCount;
        }

        /// <summary>
        /// Next needs a later page and at least one item on the current page. On page 1 of 3 with
        /// no clients picked, it stays disabled.
        /// </summary>
        private void UpdateNextButtonState()
        {
            _nextButton.Enabled = _currentPanelIndex != _validTabKeys.Count - 1
                && GetSelectionCount(_ultraTabControl.SelectedTab.Key) > 0;
        }

        /// <summary>
        /// Finish needs the last page and a non-zero count on every listed page. Reaching the end
        /// of AddEngagements with 3 clients but no templates keeps it disabled.
        /// </summary>
        private void UpdateFinishButtonState()
        {
            _finishButton.Enabled = _currentPanelIndex == _validTabKeys.Count - 1
                && _validTabKeys.All(tabKey => GetSelectionCount(tabKey) > 0);
        }

        /// <summary>
        /// For each client, loads its ID and description plus the selected templates it does not
        /// already use, then generates and saves one engagement per template. Failures and
        /// cancellations are gathered into ErrorData; the result is null when no rows were added.
        /// </summary>
        private static ErrorData GenerateEngagements(
            ReportProgress reportProgress,
            WaitHandle cancelRequested,
            ICollection<int> clientKeys,
            IList<int> engagementTemplateKeys
        )
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            CultureInfo cultureInfo = Formatter.CurrentUICulture;
            GlossaryTerms terms = GlossaryTerms.Instance;
            GlossaryTerm clientTerm = terms.GetGlossaryTerm(CustomTerm.Client);
            GlossaryTerm engagementTerm = terms.GetGlossaryTerm(CustomTerm.Engagement);

            ErrorData errorData = new(clientTerm.Plural,
                new ErrorDataColumn(cultureInfo.GetCaption(ClientEntity._TableName)),
                new ErrorDataColumn(cultureInfo.GetCaption(ClientEntity._TableName, ClientEntity.Description)),
                new ErrorDataColumn(cultureInfo.GetCaption(EngagementEntity._TableName)),
                new ErrorDataColumn(Strings.EditMultipleClientsScreen_ExceptionColumnHeader)
            );
            EngagementClientSetupFacade setupFacade = new();
            setupFacade.Initialize();

            // A separate facade holds the generated engagement rows, and it is saved after each
            // template so one failure does not undo the others.
            EngagementClientSetupFacade generateEngagementsSetupFacade = new();
            generateEngagementsSetupFacade.Initialize();
            cultureInfo.SetCaptions(generateEngagementsSetupFacade, EngagementEntity.Instance);

            // The expected count is every key passed in, including clients skipped later because
            // they were not found.
            errorData.ExpectedCount = clientKeys.Count;
            errorData.ProcessedCount = 0;
            bool cancelRequested1 = false;

            foreach (int clientKey in clientKeys)
            {
                Expression clientQueryExpression = Entities.Client
                    .Restrict(Fields.ClientKey == clientKey)
                    .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.Description);

                Expression keyExpression = new Expression(engagementTemplateKeys.ToDataTable());

                // Keeps templates that were selected but are not yet on one of this client's
                // engagements. With templates {5, 7} selected and the client already holding an
                // engagement from 7, only 5 is generated.
                Expression engagementTemplateQueryExpression = Entities.EngagementTemplate
                    .Restrict(Fields.EngagementTemplateKey.In(keyExpression)
                        & Fields.EngagementTemplateKey.NotIn(Entities.Engagement
                            .Restrict(Fields.ClientKey == clientKey
                                      & Fields.EngagementTemplateKey.In(keyExpression))
                            .DropAllBut(Fields.EngagementTemplateKey)))
                    .DropAllBut(Fields.EngagementTemplateKey, Fields.EngagementTemplateId);

                DataSet queryTablesResult = dataService.QueryTables(new[]
                {
                    new TableQuery("Client", clientQueryExpression),
                    new TableQuery("Engagement_Template", engagementTemplateQueryExpression)
                });

                DataTable clientDataTable = queryTablesResult.Tables[ClientEntity._TableName];

                // A client that no longer returns a row is skipped without an error and without
                // raising ProcessedCount.
                if (clientDataTable == null || clientDataTable.Rows.Count <= 0)
                {
                    continue;
                }

                DataRow clientDataRow = clientDataTable.Rows[0];
                string clientId = clientDataRow[ClientEntity.ClientId] as string;
                string description = clientDataRow[ClientEntity.Description] as string;
                string clientFullDescription = clientId + " " + description;

                // FirstId and LastId record the first and latest client processed, alongside the
                // progress count.
                if (string.IsNullOrEmpty(errorData.FirstId))
                {
                    errorData.FirstId = clientFullDescription;
                }

                errorData.LastId = clientFullDescription;
                errorData.ProcessedCount++;
                errorData.ReportProgress(reportProgress);

                DataTable engagementTemplateDataTable = queryTablesResult.Tables[EngagementTemplateEntity._TableName];

                foreach (DataRow engagementTemplateDataRow in engagementTemplateDataTable.Rows)
                {
                    int engagementTemplateKey = (int)engagementTemplateDataRow[EngagementTemplateEntity.EngagementTemplateKey];
                    string errorFullDescription = null;

                    // The zero-timeout poll never blocks. Once signalled, the event stays set, so
                    // every remaining template of this client gets a cancel row, and the outer
                    // loop then stops.
                    if (cancelRequested.WaitOne(0, false))
                    {
                        errorFullDescription = Strings.EditMultipleClientsScreen_UserCanceledGeneration;
                        cancelRequested1 = true;
                    }
                    else
                    {
                        // Generate adds the engagement rows to the facade's table, using the same
                        // table as both arguments; Save then persists them.
                        EngagementControl.Generate(generateEngagementsSetupFacade.EngagementTable, generateEngagementsSetupFacade.EngagementTable, clientKey, engagementTemplateKey);

                        if (!generateEngagementsSetupFacade.Save())
                        {
                            // Uses the first row error from the facade; the default message covers
                            // a failed save that reports no text.
                            errorFullDescription = DataSetTools.GetFirstError(generateEngagementsSetupFacade);

                            if (string.IsNullOrEmpty(errorFullDescription))
                            {
                                errorFullDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_DefaultAddError, engagementTerm.Singular);
                            }
                            // Failed rows are discarded so the next template starts from an empty
                            // table.
                            generateEngagementsSetupFacade.RejectChanges();

                        }
                        else
                        {
                            // Saved rows are cleared so the next Save sends only the next
                            // template's rows.
                            generateEngagementsSetupFacade.Clear();
                        }
                    }

                    if (!string.IsNullOrEmpty(errorFullDescription))
                    {
                        errorData.AddError(clientId, description,
                            engagementTemplateDataRow.Field<string>(EngagementTemplateEntity.EngagementTemplateId),
                            terms.Translate(errorFullDescription));
                        errorData.ReportProgress(reportProgress);
                    }
                }

                if (cancelRequested1)
                {
                    break;
                }
            }

            // Null tells the caller that there was nothing to report.
            if (errorData.ErrorTable.Rows.Count <= 0)
            {
                errorData = null;
            }

            return errorData;
        }

        /// <summary>
        /// Loads the selected templates and their related rows once, then walks, one at a time, the
        /// clients that still lack at least one selected template. For each template without an
        /// existing project, it generates the engagement and project in the shared dataSet and
        /// saves them with dataService.Update. Failures and cancellation become ErrorData rows.
        /// </summary>
        private static ErrorData GenerateProjects(
            IDataService dataService,
            ReportProgress reportProgress,
            WaitHandle cancelRequested,
            Expression selectedClientsExpression,
            Expression selectedProjectsExpression
        )
        {
            CultureInfo cultureInfo = Formatter.CurrentUICulture;
            GlossaryTerms terms = GlossaryTerms.Instance;
            GlossaryTerm clientTerm = terms.GetGlossaryTerm(CustomTerm.Client);
            GlossaryTerm projectTerm = terms.GetGlossaryTerm(CustomTerm.Project);

            ErrorData errorData = new(clientTerm.Plural,
                new ErrorDataColumn(cultureInfo.GetCaption(ClientEntity._TableName)),
                new ErrorDataColumn(cultureInfo.GetCaption(ClientEntity._TableName, ClientEntity.Description)),
                new ErrorDataColumn(cultureInfo.GetCaption(ProjectEntity._TableName)),
                new ErrorDataColumn(Strings.EditMultipleClientsScreen_ExceptionColumnHeader)
            );
            // Builds an empty schema holding every table the project generation and links code
            // read or fill, with captions for the entities that appear in error text.
            DataSet dataSet = ScheduleItemGroupModel.FillBaseSchema(cultureInfo, terms);
            EntityBase.BuildSchema(
                dataSet,
                ClientEntity.Instance
                , EngagementEntity.Instance
                , ProjectTemplateEntity.Instance
                , ProjectTemplateExtensionEntity.Instance
                , ProjectTemplateAssignmentEntity.Instance
                , TaskTemplateEntity.Instance
                , TaskTemplateAssignmentEntity.Instance
                , ProjectEntity.Instance
                , ProjectExtensionEntity.Instance
                , TaskEntity.Instance
                , CustomFieldEntity.Instance
                , CustomValueEntity.Instance
                , ScheduleItemSeriesEntity.Instance
            );
            EntityBase.BuildSchema(dataSet, LinksControlData.RequiredEntities);
            cultureInfo.SetCaptions(dataSet, EngagementEntity.Instance);
            cultureInfo.SetCaptions(dataSet, ScheduleItemEntity.Instance);
            cultureInfo.SetCaptions(dataSet, ProjectEntity.Instance);
            cultureInfo.SetCaptions(dataSet, ProjectExtensionEntity.Instance);
            cultureInfo.SetCaptions(dataSet, TaskEntity.Instance);

            DataTable projectTemplateDataTable = dataSet.Tables[ProjectTemplateEntity._TableName];
            DataTable clientDataTable = dataSet.Tables[ClientEntity._TableName];
            FieldReference[] clientFieldReferences = FieldReference.FromDataTable(clientDataTable);
            DataTable engagementDataTable = dataSet.Tables[EngagementEntity._TableName];
            FieldReference[] engagementFieldReferences = FieldReference.FromDataTable(engagementDataTable);
            // "count" names both the computed column and the first result table.
            FieldReference countColumn = new("count");
            // The table module generates into dataSet, so all generated rows land there before
            // Update.
            TelveTro.PracticeSchema.TableModules.Project projectTableModule = new(dataSet, dataService);

            Expression selectedProjectTemplatesRestriction = Fields.ProjectTemplateKey.In(
                selectedProjectsExpression.DropAllBut(Fields.ProjectTemplateKey));

            // Selected clients, minus those that already have a project (ServiceMaster and
            // SalesForce excluded) for every selected template. Distinct client-template pairs are
            // counted per client and compared with the number of selected templates. With 3
            // templates, a client holding projects from 2 stays in (2 is not 3), while one holding
            // all 3 is dropped.
            Expression projectTemplateWithSelectedClients = Entities.Client
                .Restrict(Fields.ClientKey.In(selectedClientsExpression.DropAllBut(Fields.ClientKey))
                          & Fields.ClientKey.NotIn(
                              Entities.Project
                                  .Restrict(Fields.TrackingDescriptionKey.NotIn(
                                      (int)TrackingDescription.ServiceMaster,
                                      (int)TrackingDescription.SalesForce))
                                  .Join(Entities.ScheduleItem
                                      .DropAllBut(Fields.ScheduleItemKey, Fields.ClientKey),
                                      Fields.ScheduleItemKey
                                  )
                                  .DropAllBut(Fields.ProjectTemplateKey, Fields.ClientKey)
                                  .Restrict(selectedProjectTemplatesRestriction)
                                  .SummarizeBy(new[] { Fields.ClientKey, Fields.ProjectTemplateKey })
                                  .SummarizeBy(
                                      new[] { Fields.ClientKey },
                                      new Expression.ColumnDefinition[]
                                      {
                                          countColumn.DefinedAs(Expression.Count())
                                      }
                                  )
                                  .Restrict(countColumn.In(selectedProjectsExpression
                                                .SummarizeBy(
                                                    Enumerable.Empty<FieldReference>(),
                                                    new Expression.ColumnDefinition[]
                                                    {
                                                        countColumn.DefinedAs(Expression.Count())
                                                    })
                                                .DropAllBut(countColumn))
                                  )
                                  .DropAllBut(Fields.ClientKey)
                          )
                )
                .DropAllBut(clientFieldReferences);

            // The total number of such clients becomes the progress total.
            Expression projectTemplateCount = projectTemplateWithSelectedClients.SummarizeBy(
                new Expression.ColumnDefinition[]
                {
                    countColumn.DefinedAs(Expression.Count())
                });

            // The template, extension, assignment, task and series rows do not depend on the
            // client, so they are fetched once and merged into dataSet on every pass.
            Expression projectTemplateExpression = Entities.ProjectTemplate
                .Restrict(selectedProjectTemplatesRestriction)
                .DropAllBut(FieldReference.FromDataTable(projectTemplateDataTable));

            Expression scheduleItemSeriesExpression = Entities.ScheduleItemSeries
                .Restrict(Fields.ScheduleItemSeriesKey.In(Entities.ProjectTemplate
                    .Restrict(selectedProjectTemplatesRestriction)
                    .DropAllBut(Fields.ScheduleItemSeriesKey)))
                .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[ScheduleItemSeriesEntity._TableName]));

            Expression projectTemplateExtensionExpression = Entities.ProjectTemplateExtension
                .Restrict(selectedProjectTemplatesRestriction)
                .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[ProjectTemplateExtensionEntity._TableName]));

            Expression projectTemplateAssignmentExpression = Entities.ProjectTemplateAssignment
                .Restrict(selectedProjectTemplatesRestriction)
                .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[ProjectTemplateAssignmentEntity._TableName]));

            Expression taskTemplateExpression = Entities.TaskTemplate
                .Restrict(selectedProjectTemplatesRestriction)
                .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[TaskTemplateEntity._TableName]));

            // Task template assignments are limited to the task templates of the selected project
            // templates.
            Expression taskTemplateAssignmentExpression = Entities.TaskTemplateAssignment
                .Restrict(Fields.TaskTemplateKey.In(taskTemplateExpression.DropAllBut(Fields.TaskTemplateKey)))
                .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[TaskTemplateAssignmentEntity._TableName]));

            // Engagement rows with no client are loaded with the templates and merged on every
            // pass.
            Expression engagementExpression = Entities.Engagement.Restrict(Fields.ClientKey.IsNull()).DropAllBut(engagementFieldReferences);

            // The count query is listed first so its table sits at index 0 in the result.
            DataSet queryTablesResult = dataService.QueryTables(new[]
            {
                new TableQuery(countColumn.Name, projectTemplateCount),
                new TableQuery(ProjectTemplateEntity._TableName, projectTemplateExpression),
                new TableQuery("Project_Template_Extension", projectTemplateExtensionExpression),
                new TableQuery("Project_Template_Assignment", projectTemplateAssignmentExpression),
                new TableQuery("Task_Template", taskTemplateExpression),
                new TableQuery("Task_Template_Assignment", taskTemplateAssignmentExpression),
                new TableQuery("Engagement", engagementExpression),
                new TableQuery(ScheduleItemSeriesEntity._TableName, scheduleItemSeriesExpression)
            });
            // Row number of the last client handled; 0 makes the first pass start with row 1.
            int clientPageNum = 0;

            // Without a count row there is nothing to process and no error report.
            if (queryTablesResult.Tables[0].Rows.Count <= 0)
            {
                return null;
            }

            errorData.ExpectedCount = (int)queryTablesResult.Tables[0].Rows[0][0];
            errorData.ProcessedCount = 0;
            // The count table is removed so it is not merged into dataSet with the template
            // tables.
            queryTablesResult.Tables.RemoveAt(0);
            bool cancelRequested1 = false;

            // Each pass handles one client and ends by clearing dataSet; the loop ends when no
            // client is left or the user cancels.
            while (true)
            {
                // Picks the next client: joining the temporary key table adds its row number, rows
                // up to clientPageNum are dropped, and Quota(1) keeps the lowest. With rows 1, 2,
                // 3 where client 2 already has every template, the passes take rows 1 and 3.
                Expression clientsQueryExpression = Entities.Client
                    .Restrict(Fields.ClientKey.In(projectTemplateWithSelectedClients
                        .Join(selectedClientsExpression, Fields.ClientKey)
                        .Restrict(DataPager.RowNumberField > clientPageNum)
                        .Quota(1, (OrderingListElement)DataPager.RowNumberField)
                        .DropAllBut(Fields.ClientKey)))
                    .DropAllBut(clientFieldReferences)
                    .Join(selectedClientsExpression, Fields.ClientKey);

                // Loads the engagements of the current client, which Generate and the
                // existing-project check work against.
                Expression engagementsQueryExpression = Entities.Engagement
                    .Restrict(Fields.ClientKey.In(clientsQueryExpression
                        .DropAllBut(Fields.ClientKey)))
                    .DropAllBut(engagementFieldReferences);

                // Projects of this client already built from the selected templates; generation
                // skips those templates.
                Expression existingProjectsQueryExpression = Entities.Project
                    .Restrict(Fields.EngagementKey.In(engagementsQueryExpression
                                                          .DropAllBut(Fields.EngagementKey))
                              & Fields.ProjectTemplateKey.In(selectedProjectsExpression)
                              & Fields.TrackingDescriptionKey.NotIn(
                                  (int)TrackingDescription.ServiceMaster,
                                  (int)TrackingDescription.SalesForce))
                    .DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey, Fields.ProjectTemplateKey);

                DataSet queryTablesResult1 = dataService.QueryTables(new[]
                {
                    new TableQuery("Client", clientsQueryExpression),
                    new TableQuery("Engagement", engagementsQueryExpression),
                    new TableQuery("ExistingProjects", existingProjectsQueryExpression)
                });
                DataTable clientDataTable1 = queryTablesResult1.Tables[0];

                // An empty client table means every qualifying client has been handled.
                if (clientDataTable1.Rows.Count <= 0)
                {
                    break;
                }

                // Removed from the result so it is not merged into dataSet, but kept for the
                // per-template lookup below.
                DataTable existingProjectTable = queryTablesResult1.Tables["ExistingProjects"];
                queryTablesResult1.Tables.Remove(existingProjectTable);

                // Template data is merged again on every pass because dataSet.Clear at the end of
                // each pass empties it.
                dataSet.Merge(queryTablesResult);
                dataSet.Merge(queryTablesResult1);

                // dataSet was cleared before this merge, so the first row of its client table is
                // this pass's client, and its row number becomes the new paging position.
                DataRow clientDataRow = clientDataTable.Rows[0];
                clientPageNum = (int)clientDataRow[DataPager.RowNumberField.Name];
                int clientKey = (int)clientDataRow[ClientEntity.ClientKey];
                string clientId = clientDataRow[ClientEntity.ClientId] as string;
                string description = clientDataRow[ClientEntity.Description] as string;
                string clientFullDescription = clientId + " " + description;

                if (string.IsNullOrEmpty(errorData.FirstId))
                {
                    errorData.FirstId = clientFullDescription;
                }

                errorData.LastId = clientFullDescription;
                errorData.ProcessedCount++;
                errorData.ReportProgress(reportProgress);

                foreach (DataRow projectTemplateDataRow in projectTemplateDataTable.Rows)
                {
                    string errorFullDescription = null;

                    // Cancellation works as in GenerateEngagements: each remaining template of
                    // this client gets a cancel row, then the loop stops.
                    if (cancelRequested.WaitOne(0, false))
                    {
                        errorFullDescription = Strings.EditMultipleClientsScreen_UserCanceledGeneration;
                        cancelRequested1 = true;
                    }
                    else
                    {
                        object projectTemplateKey = projectTemplateDataRow[ProjectTemplateEntity.ProjectTemplateKey];
                        // Builds a DataTable.Select filter matching this template's key against
                        // ProjectTemplateKey.
                        string filterExpression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectEntity.ProjectTemplateKey, projectTemplateKey);

                        // Only templates with no existing project for this client are generated.
                        if (existingProjectTable != null && existingProjectTable.Select(filterExpression).Length == 0)
                        {
                            object engagementTemplateKey = projectTemplateDataRow[ProjectTemplateEntity.EngagementTemplateKey];
                            // Generates the engagement for the template's engagement template into
                            // the in-memory engagement table before the project is generated.
                            EngagementControl.Generate(engagementDataTable, engagementDataTable, clientKey, engagementTemplateKey);
                            // Item2 of the result carries the error text; an empty value means
                            // generation succeeded.
                            errorFullDescription = projectTableModule.Generate(projectTemplateKey, clientKey, null, null,
                                false,
                                null, null,
                                false,
                                dataSet,
                                false).Item2;

                            if (string.IsNullOrEmpty(errorFullDescription))
                            {
                                // Update sends dataSet and returns a result that carries any row
                                // errors.
                                DataSet temporaryDataSet = dataService.Update(dataSet);

                                if (temporaryDataSet.HasErrors)
                                {
                                    errorFullDescription = DataSetTools.GetFirstError(temporaryDataSet);

                                    if (string.IsNullOrEmpty(errorFullDescription))
                                    {
                                        errorFullDescription = StringFormatter.Format(Strings.EditMultipleClientsScreen_DefaultAddError, projectTerm.Singular);
                                    }
                                    // On failure the local changes are rejected so the next
                                    // template starts clean.
                                    dataSet.RejectChanges();
                                }
                                else
                                {
                                    // On success the local changes are dropped, and the engagement
                                    // rows returned by Update are merged back so later templates
                                    // for this client see the saved engagements.
                                    dataSet.RejectChanges();
                                    dataSet.Merge(temporaryDataSet.Tables[EngagementEntity._TableName]);
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(errorFullDescription))
                    {
                        errorData.AddError(clientId, description,
                            projectTemplateDataRow.Field<string>(ProjectTemplateEntity.ProjectTemplateId),
                            terms.Translate(errorFullDescription));
                        errorData.ReportProgress(reportProgress);
                    }
                }

                if (cancelRequested1)
                {
                    break;
                }

                // Empties every table before the next client's rows and the templates are merged
                // in.
                dataSet.Clear();
            }

            if (errorData.ErrorTable.Rows.Count <= 0)
            {
                errorData = null;
            }

            return errorData;
        }

        /// <summary>
        /// Applies the edited field values through the presenter built for ChangeClients.
        /// </summary>
        private void SaveClientChanges()
        {
            _clientPanelPresenter.ProcessUpdates();
        }

        /// <summary>
        /// Applies updates only when the shared view holds the engagements presenter set for
        /// ChangeEngagements.
        /// </summary>
        private void SaveClientEngagementChanges()
        {
            if (_clientPanelView.Presenter is ModifyMultipleClientEngagementsPresenter)
            {
                _clientPanelView.Presenter.ProcessUpdates();
            }
        }

        /// <summary>
        /// Merges each source client into the chosen destination after asking about schedule items
        /// that must close. It returns true only when every merge ran without an error row; a
        /// missing destination, a cancelled prompt or any failure gives false.
        /// </summary>
        private bool MergeClient(Form parentForm)
        {
            // Without an int destination key there is nothing to merge into.
            if (!(_mergeDestinationClientSearchTextBox.Key is int destinationClientKey))
            {
                return false;
            }

            int[] sourceClientKeys = (ClientKeys ?? _clientDoubleSelection.GetSelectionKeyEnumerator().ToList()).ToArray();

            using ManualResetEvent cancelRequested = new(false);
            IDataService dataService = ServiceManager.CurrentDataService;
            // Yes means merge and close the schedule items, No means merge without closing (also
            // the answer when nothing needs closing), and Cancel stops before anything is merged.
            DialogResult promptResult = CheckForScheduleItemsClosing(parentForm, dataService, sourceClientKeys, destinationClientKey);

            if (promptResult != DialogResult.Cancel)
            {
                CultureInfo cultureInfo = Formatter.CurrentUICulture;
                GlossaryTerms terms = GlossaryTerms.Instance;
                GlossaryTerm termForClients = terms.GetGlossaryTerm(CustomTerm.Client);

                ErrorData errorData = new(termForClients.Plural,
                    new ErrorDataColumn(cultureInfo.GetCaption(ClientEntity._TableName)),
                    new ErrorDataColumn(cultureInfo.GetCaption(ClientEntity._TableName, ClientEntity.Description)),
                    new ErrorDataColumn(Strings.EditMultipleClientsScreen_ExceptionColumnHeader)
                );
                ThreadTools.CallWithModalBusyIndicator(
                    reportProgress =>
                    {
                        errorData.ExpectedCount = sourceClientKeys.Length;
                        errorData.ProcessedCount = 0;
                        bool cancelRequested1 = false;

                        foreach (int fromClientKey in sourceClientKeys)
                        {
                            // A source client that returns no row is still merged, with empty ID
                            // and description in progress and error text.
                            DataRow customerDataRow = dataService.QueryRow(
                                Entities.Client
                                    .Restrict(Fields.ClientKey == fromClientKey)
                                    .DropAllBut(Fields.ClientId, Fields.Description)
                            );
                            string clientId = customerDataRow == null ? string.Empty : customerDataRow[ClientEntity.ClientId] as string;
                            string description = customerDataRow == null ? string.Empty : customerDataRow[ClientEntity.Description] as string;
                            string clientFullDescription = clientId + " " + description;

                            if (string.IsNullOrEmpty(errorData.FirstId))
                            {
                                errorData.FirstId = clientFullDescription;
                            }

                            errorData.LastId = clientFullDescription;
                            errorData.ProcessedCount++;
                            errorData.ReportProgress(reportProgress);
                            string errorFullDescription;

                            if (cancelRequested.WaitOne(0, false))
                            {
                                errorFullDescription = Strings.EditMultipleClientsScreen_UserCanceledMerge;
                                cancelRequested1 = true;
                            }
                            else
                            {
                                // Merge returns error text; empty means success. The close flag is
                                // true only for a Yes answer.
                                errorFullDescription = MergeClients.Merge(dataService, fromClientKey, destinationClientKey, promptResult == DialogResult.Yes);
                            }

                            if (!string.IsNullOrEmpty(errorFullDescription))
                            {
                                errorData.AddError(clientId, description, terms.Translate(errorFullDescription));
                                errorData.ReportProgress(reportProgress);
                            }

                            if (cancelRequested1)
                            {
                                break;
                            }
                        }
                    },
                    () => cancelRequested.Set(), parentForm);

                // With no error rows the caller treats the merge as complete and closes the form.
                if (errorData.ErrorTable.Rows.Count == 0)
                {
                    return true;
                }

                // After partial failure the grid is refreshed so clients that were merged away
                // disappear before the errors are shown.
                _clientDoubleSelection.RefreshData();
                ErrorData.HandleError(parentForm, errorData);
            }

            return false;
        }

        /// <summary>
        /// Lists the schedule items that merging the sources into the destination would close and
        /// asks what to do. Yes closes them, No merges without closing, and Cancel aborts; when
        /// nothing needs closing it returns No without a prompt.
        /// </summary>
        internal static DialogResult CheckForScheduleItemsClosing(
            IWin32Window parentForm,
            ICommonDataService dataService,
            IEnumerable<int> sourceClientKeys,
            int destinationClientKey
        )
        {
            // With one source client the dialog offers Yes and a cancel task button; with several
            // it offers Yes, a No task button, and the common Cancel button.
            bool singlePending = sourceClientKeys.Count() == 1;
            DataTable dataTable = MergeClients.GetScheduleItemsThatNeedToClose(dataService, "count", sourceClientKeys, destinationClientKey);

            if (dataTable.Rows.Count == 0)
            {
                return DialogResult.No;
            }

            GlossaryTerms terms = GlossaryTerms.Instance;
            StringBuilder bodyMessage = new();
            bodyMessage.AppendLine(Strings.EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageDetailHeader);

            // One detail line per schedule item type, such as two spaces, the formatted count,
            // then the type description: singular when the count is 1, plural otherwise.
            for (int iRowIndex = 0; iRowIndex < dataTable.Rows.Count; iRowIndex++)
            {
                DataRow dataRow = dataTable.Rows[iRowIndex];
                int count = dataRow.Field<int>("count");
                ScheduleItemType scheduleItemType = dataRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey);
                bodyMessage.Append(StringFormatter.Format("  {0} {1}",
                    Formatter.FormatInteger(count, Formatter.CurrentCulture, true),
                    terms.Translate(count == 1
                        ? EnumCache.GetEnumDescription(scheduleItemType)
                        : ScheduleItemTypes.GetPluralDescription(scheduleItemType))
                ));

                // Line breaks go only between rows, so the detail text has no trailing newline.
                if (iRowIndex + 1 < dataTable.Rows.Count)
                {
                    bodyMessage.AppendLine();
                }
            }

            using VistaStyleTaskDialog dialog = new();
            GlossaryTerm termForClient = terms.GetGlossaryTerm(CustomTerm.Client);
            GlossaryTerm termForEngagement = terms.GetGlossaryTerm(CustomTerm.Engagement);
            GlossaryTerm termForSchedule = terms.GetGlossaryTerm(CustomTerm.Schedule);
            dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
            dialog.BoxIcon = Images.Loader.LoadImage("warning", ResourceLoader.ImageTypes.Default);
            dialog.InstructionText = terms.Translate(StringFormatter.Format(Strings.EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageInstruction,
                termForClient.Singular,
                termForEngagement.Plural,
                termForSchedule.Plural));
            dialog.DetailText = bodyMessage.ToString();

            List<VistaStyleTaskDialog.TaskButton> taskButtons = new()
            {
                new VistaStyleTaskDialog.TaskButton("yes")
                {
                    Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageYesButton, termForSchedule.Plural),
                    InitialFocus = true
                }
            };

            if (singlePending)
            {
                taskButtons.Add(new VistaStyleTaskDialog.TaskButton("cancel")
                {
                    Text = Strings.EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageCancelButton
                });
            }
            else
            {
                taskButtons.Add(new VistaStyleTaskDialog.TaskButton("no")
                {
                    Text = StringFormatter.Format(Strings.EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageNoButton, termForClient.Plural, termForSchedule.Plural)
                });
                dialog.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;
            }

            dialog.TaskButtons = taskButtons.ToArray();

            dialog.ShowDialog(parentForm);

            // The yes and no task keys map to Yes and No. The cancel task button, the common
            // Cancel button and closing the dialog all end as Cancel.
            if (dialog.DialogResult.TaskButtonResultKey != null)
            {
                switch (dialog.DialogResult.TaskButtonResultKey)
                {
                    case "yes":
                        return DialogResult.Yes;
                    case "no":
                        return DialogResult.No;
                }
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// The guard keeps the index from dropping below 0; the setter then shows the page.
        /// </summary>
        private void Back_Click(object sender, EventArgs e)
        {
            if (CurrentPanelIndex > 0)
            {
                CurrentPanelIndex--;
            }
        }

        /// <summary>
        /// Moves forward one page; the setter may pass over the client page. Arriving on the merge
        /// page, the destination search is set to exclude the source clients and to use the merge
        /// MOSO privilege.
        /// </summary>
        private void Next_Click(object sender, EventArgs e)
        {
            if (CurrentPanelIndex < _validTabKeys.Count - 1)
            {
                CurrentPanelIndex++;

                // Read after the setter, so it reflects any page that was passed over.
                string nextTabKey = _validTabKeys[CurrentPanelIndex];

                if (nextTabKey == _mergeClientsTabPage.Tab.Key
                    && _internalAction == Actions.MergeClients)
                {
                    _mergeDestinationClientSearchTextBox.FilterByExcludeClientKeys = ClientKeys ?? _clientDoubleSelection.GetSelectionKeyEnumerator();
                    _mergeDestinationClientSearchTextBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_Client_Merge_MOSO;
                }
            }
        }

        /// <summary>
        /// Runs the active action. A true success sets the form's DialogResult to OK. ChangeClients
        /// and ChangeEngagements leave success false, so their forms are not closed here.
        /// </summary>
        private void Finish_Click(object sender, EventArgs e)
        {
            ErrorData errorData = null;
            bool success = false;
            Form parentForm = FindForm();

            switch (_internalAction)
            {
                case Actions.AddEngagements:
                    using (ManualResetEvent cancelRequested = new(false))
                    {
                        // Source clients come from ClientKeys when preset, otherwise from the grid
                        // selection.
                        int[] clientKeys = (ClientKeys ?? _clientDoubleSelection.GetSelectionKeyEnumerator()).ToArray();
                        int[] engagementTemplateKeys = _engagementDoubleSelection.GetSelectionKeyEnumerator().ToArray();

                        // Generation runs under the modal busy indicator. Its cancel callback sets
                        // the event that GenerateEngagements polls between templates.
                        ThreadTools.CallWithModalBusyIndicator(
                            reportProgress => errorData = GenerateEngagements(
                                reportProgress,
                                cancelRequested,
                                clientKeys,
                                engagementTemplateKeys
                            ),
                            () => cancelRequested.Set(),
                            parentForm
                        );
                    }

                    // The result of HandleError decides whether the dialog is closed with OK.
                    success = ErrorData.HandleError(parentForm, errorData);
                    break;
                case Actions.AddProjects:
                    using (ManualResetEvent cancelRequested = new(false))
                    {
                        int[] clientKeys = (ClientKeys ?? _clientDoubleSelection.GetSelectionKeyEnumerator()).ToArray();
                        Expression selectedProjectsExpression = _projectDoubleSelection.GetSelectionExpression();

                        ThreadTools.CallWithModalBusyIndicator(
                            reportProgress =>
                            {
                                IDataService dataService = ServiceManager.CurrentDataService;
                                // Builds a table of distinct client keys numbered from 1, which
                                // becomes a temporary table keyed by client. GenerateProjects
                                // pages through those row numbers; for keys [9, 4, 9] the rows are
                                // (9, 1) and (4, 2).
                                DataTable clientDataTable = new(){Locale = CultureInfo.InvariantCulture};
                                clientDataTable.Columns.Add("client_KEY", typeof(int));
                                clientDataTable.Columns.Add(DataPager.RowNumberField.Name, typeof(int));
                                clientDataTable.BeginLoadData();

                                const int iColumnCount = 2;
                                object[] values = new object[iColumnCount];
                                int rowIndex = 0;

                                foreach (int iClientKey in clientKeys.Distinct())
                                {
                                    values[0] = iClientKey;
                                    values[1] = ++rowIndex;
                                    clientDataTable.LoadDataRow(values, true);
                                }

                                clientDataTable.EndLoadData();

                                using TemporaryTable temporaryTable = dataService.CreateTemporaryTable(
                                    new TableQuery("ClientKeys", new Expression(clientDataTable)),
                                    new PrimaryKey(Fields.ClientKey)
                                );

                                // The temporary table is passed as the selected-clients expression
                                // and is disposed when the lambda returns, after generation ends.
                                errorData = GenerateProjects(dataService, reportProgress, cancelRequested, temporaryTable, selectedProjectsExpression);
                            },
                            () => cancelRequested.Set(),
                            parentForm
                        );
                    }

                    success = ErrorData.HandleError(parentForm, errorData);
                    break;
                case Actions.ChangeClients:
                    SaveClientChanges();
                    break;
                case Actions.ChangeEngagements:
                    SaveClientEngagementChanges();
                    break;
                case Actions.MergeClients:
                    success = MergeClient(parentForm);
                    break;
            }

            if (success && parentForm != null)
            {
                parentForm.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Closing with Cancel leaves any work already saved by Finish in place.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            Form formForScreen = FindForm();

            if (formForScreen != null)
            {
                formForScreen.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Each radio handler sets InternalAction to its own action, which rebuilds the wizard once
        /// the screen is loaded.
        /// </summary>
        private void AddEngagementsRadioButton_Checked(object sender, EventArgs e)
        {
            InternalAction = Actions.AddEngagements;
        }

        private void AddProjectsRadioButton_Checked(object sender, EventArgs e)
        {
            InternalAction = Actions.AddProjects;
        }

        private void ChangeClientsRadioButton_Checked(object sender, EventArgs e)
        {
            InternalAction = Actions.ChangeClients;
        }

        private void ChangeEngagementsRadioButton_Checked(object sender, EventArgs e)
        {
            InternalAction = Actions.ChangeEngagements;
        }

        private void ChangeProjectsRadioButton_Checked(object sender, EventArgs e)
        {
            InternalAction = Actions.ChangeProjects;
        }

        private void MergeClientsRadioButton_Checked(object sender, EventArgs e)
        {
            InternalAction = Actions.MergeClients;
        }

        /// <summary>
        /// Shared by the engagement and project template grids; a selection change can enable or
        /// disable both buttons.
        /// </summary>
        private void DoubleSelectionSetupControl_SelectionChanged(object sender, EventArgs e)
        {
            UpdateNextButtonState();
            UpdateFinishButtonState();
        }

        /// <summary>
        /// The client-engagement choices depend on the chosen clients, so changing the clients
        /// clears them before the buttons are recomputed.
        /// </summary>
        private void ClientDoubleSelection_SelectionChanged(object sender, EventArgs e)
        {
            _editMultipleClientEngagementsControl1.ClearSelection();
            UpdateNextButtonState();
            UpdateFinishButtonState();
        }

        /// <summary>
        /// A new destination may complete or break the merge page's requirement for Finish.
        /// </summary>
        private void _mergeDestinationClientSearchTextBox_ValueChanged(object sender, EventArgs e)
        {
            UpdateFinishButtonState();
        }

        /// <summary>
        /// Ticking or clearing the confirmation flips the merge page between counting 1 and 0.
        /// </summary>
        private void _confirmMergeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFinishButtonState();
        }

        /// <summary>
        /// None is used only for CurrentAction, meaning no preset; InternalAction always holds one
        /// of the concrete actions.
        /// </summary>
        public enum Actions
        {
            None,
            AddEngagements,
            AddProjects,
            ChangeClients,
            ChangeEngagements,
            ChangeProjects,
            MergeClients
        }
    }
}
