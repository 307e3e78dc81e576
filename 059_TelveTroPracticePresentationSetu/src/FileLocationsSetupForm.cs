/*
 * Shows a modal dialog where the data-sharing folder paths for each group and the firm's own data
 * path are edited and saved. OnLoad loads the path DataSet once, binds one DatasharingGroupModel
 * per group to the grid through _bindingSource, and fills the practice path text box. The grid's
 * path columns share one UltraTextEditor whose button opens a folder dialog for the active cell.
 * OK checks the practice path, validates and commits every model, merges the firm row into
 * _fileLocationsSet and sends it to the data service. If the practice path changed, the
 * data-sharing files at the old path are deleted and created again at the new one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Datasharing;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using JetBrains.Annotations;

using Ookii.Dialogs.WinForms;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Closes with DialogResult.OK only after the update succeeds and any needed rebuild completes;
    /// Cancel or a failed step leaves it open or cancelled.
    /// </summary>
    public class FileLocationsSetupForm : JalsaLiaForm
    {
        #region Components

        /// <summary>
        /// One folder dialog serves both the grid browse button and the practice path browse
        /// button, and each seeds SelectedPath from the value being edited.
        /// </summary>
        private readonly VistaFolderBrowserDialog _fileSystemBrowser;
        /// <summary>
        /// A single editor instance is given to every path column in _grid_InitializeLayout, so its
        /// button handler works on whatever cell is active.
        /// </summary>
        private readonly UltraTextEditor _pathTextEditor;
        private readonly EditorButton _browseButton;
        /// <summary>
        /// Stays null when the form is in design mode, because the constructor assigns it only
        /// outside DesignMode.
        /// </summary>
        private readonly ICommonDataService _dataService;
        private System.ComponentModel.IContainer components;
        private CaptionLabel _practiceCsDataPathLabel;
        private TextBox _practiceCsDataPathTextBox;
        private Button _useDefaultPathsButton;
        private Button _okButton;
        private Button _cancelButton;
        private BindingSource _bindingSource;
        private CommonAccessGrid _grid;
        private CaptionLabel _label;
        private ErrorProvider _errorProvider;
        private TableLayoutPanel _tableLayoutPanelFileLocSetup;
        private FlowLayoutPanel _flowLayoutFileLocation;
        private FlowLayoutPanel _flowLayoutPanelDefaultPath;
        private Button _browseButtonPractice;

        #endregion Components

        #region Fields

        /// <summary>
        /// Stops a repeated OnLoad from reloading the data and overwriting the user's edits.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Every model is created against this set, and OK merges the queried firm table into it
        /// before the update.
        /// </summary>
        private DataSet _fileLocationsSet;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and owns the binding source and error
            // provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("DatasharingGroupModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("GroupRow", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.None, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UltraTaxRow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AccountingRow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AcsRow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SbprRow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileCabinetRow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FixedAssetsRow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PracticePath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UltraTaxPath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AccountingPath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AcsPath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SbprPath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileCabinetPath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FixedAssetsPath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PathGroupKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SolbenorPath");
            Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance55 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance56 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance57 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance59 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance61 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance62 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance63 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance64 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance67 = new Infragistics.Win.Appearance();
            this._practiceCsDataPathLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._practiceCsDataPathTextBox = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._useDefaultPathsButton = new System.Windows.Forms.Button();
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._label = new TelveTro.Common.Controls.CaptionLabel();
            this._browseButtonPractice = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tableLayoutPanelFileLocSetup = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutFileLocation = new System.Windows.Forms.FlowLayoutPanel();
            this._flowLayoutPanelDefaultPath = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._tableLayoutPanelFileLocSetup.SuspendLayout();
            this._flowLayoutFileLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // _practiceCsDataPathLabel
            // 
            this._practiceCsDataPathLabel.AutoSize = true;
            this._tableLayoutPanelFileLocSetup.SetColumnSpan(this._practiceCsDataPathLabel, 2);
            this._practiceCsDataPathLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._practiceCsDataPathLabel.Location = new System.Drawing.Point(8, 209);
            this._practiceCsDataPathLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._practiceCsDataPathLabel.Name = "_practiceCsDataPathLabel";
            this._practiceCsDataPathLabel.Size = new System.Drawing.Size(134, 30);
            this._practiceCsDataPathLabel.TabIndex = 2;
            // 
            // _practiceCsDataPathTextBox
            // 
            this._tableLayoutPanelFileLocSetup.SetColumnSpan(this._practiceCsDataPathTextBox, 3);
            this._practiceCsDataPathTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._practiceCsDataPathTextBox.Location = new System.Drawing.Point(148, 212);
            this._practiceCsDataPathTextBox.Name = "_practiceCsDataPathTextBox";
            this._practiceCsDataPathTextBox.Size = new System.Drawing.Size(631, 20);
            this._practiceCsDataPathTextBox.TabIndex = 3;
            this._practiceCsDataPathTextBox.Validated += new System.EventHandler(this._practiceCsDataPathTextBox_Validated);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(3, 3);
            this._okButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 6;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(84, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 6);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 7;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _useDefaultPathsButton
            // 
            this._useDefaultPathsButton.AutoSize = true;
            this._useDefaultPathsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelFileLocSetup.SetColumnSpan(this._useDefaultPathsButton, 2);
            this._useDefaultPathsButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._useDefaultPathsButton.Location = new System.Drawing.Point(10, 242);
            this._useDefaultPathsButton.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
            this._useDefaultPathsButton.MinimumSize = new System.Drawing.Size(110, 23);
            this._useDefaultPathsButton.Name = "_useDefaultPathsButton";
            this._useDefaultPathsButton.Size = new System.Drawing.Size(132, 26);
            this._useDefaultPathsButton.TabIndex = 5;
            this._useDefaultPathsButton.UseVisualStyleBackColor = true;
            this._useDefaultPathsButton.Click += new System.EventHandler(this._useDefaultPathsButton_Click);
            // 
            // _grid
            // 
            this._grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelFileLocSetup.SetColumnSpan(this._grid, 5);
            this._grid.DataSource = this._bindingSource;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this._grid.DisplayLayout.Appearance = appearance1;
            this._grid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 14;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 51;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 96;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn4.Width = 46;
            ultraGridColumn5.Header.VisiblePosition = 5;
            ultraGridColumn5.Hidden = true;
            ultraGridColumn5.Width = 53;
            ultraGridColumn11.Header.VisiblePosition = 4;
            ultraGridColumn11.Width = 51;
            ultraGridColumn14.Header.VisiblePosition = 7;
            ultraGridColumn14.Width = 46;
            ultraGridColumn15.Header.VisiblePosition = 6;
            ultraGridColumn15.Width = 37;
            ultraGridColumn16.Header.VisiblePosition = 8;
            ultraGridColumn16.Width = 51;
            ultraGridColumn17.Header.VisiblePosition = 10;
            ultraGridColumn17.Width = 38;
            ultraGridColumn18.Header.VisiblePosition = 12;
            ultraGridColumn18.Width = 57;
            ultraGridColumn19.Header.VisiblePosition = 14;
            ultraGridColumn19.Width = 62;
            ultraGridColumn21.Header.VisiblePosition = 11;
            ultraGridColumn21.Width = 31;
            ultraGridColumn23.Header.VisiblePosition = 13;
            ultraGridColumn23.Width = 51;
            ultraGridColumn24.Header.VisiblePosition = 15;
            ultraGridColumn24.Width = 65;
            ultraGridColumn25.Header.VisiblePosition = 9;
            ultraGridColumn25.Width = 45;
            ultraGridColumn26.Header.VisiblePosition = 16;
            ultraGridColumn26.Width = 65;
            ultraGridColumn31.Header.VisiblePosition = 17;
            ultraGridColumn31.Width = 65;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn11,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16,
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn21,
            ultraGridColumn23,
            ultraGridColumn24,
            ultraGridColumn25,
            ultraGridColumn26,
            ultraGridColumn31});
            this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._grid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this._grid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance50.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance50.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance50.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance50.BorderColor = System.Drawing.SystemColors.Window;
            this._grid.DisplayLayout.GroupByBox.Appearance = appearance50;
            appearance52.ForeColor = System.Drawing.SystemColors.GrayText;
            this._grid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance52;
            this._grid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance55.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance55.BackColor2 = System.Drawing.SystemColors.Control;
            appearance55.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance55.ForeColor = System.Drawing.SystemColors.GrayText;
            this._grid.DisplayLayout.GroupByBox.PromptAppearance = appearance55;
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance56.BackColor = System.Drawing.SystemColors.Window;
            appearance56.ForeColor = System.Drawing.SystemColors.ControlText;
            this._grid.DisplayLayout.Override.ActiveCellAppearance = appearance56;
            appearance57.BackColor = System.Drawing.SystemColors.Highlight;
            appearance57.ForeColor = System.Drawing.SystemColors.HighlightText;
            this._grid.DisplayLayout.Override.ActiveRowAppearance = appearance57;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
            this._grid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinGroup;
            this._grid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._grid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.WithinGroups;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this._grid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.True;
            this._grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this._grid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this._grid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance59.BackColor = System.Drawing.SystemColors.Window;
            this._grid.DisplayLayout.Override.CardAreaAppearance = appearance59;
            appearance61.BorderColor = System.Drawing.Color.Silver;
            appearance61.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this._grid.DisplayLayout.Override.CellAppearance = appearance61;
            this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this._grid.DisplayLayout.Override.CellPadding = 0;
            appearance62.BackColor = System.Drawing.SystemColors.Control;
            appearance62.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance62.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance62.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance62.BorderColor = System.Drawing.SystemColors.Window;
            this._grid.DisplayLayout.Override.GroupByRowAppearance = appearance62;
            appearance63.TextHAlignAsString = "Left";
            this._grid.DisplayLayout.Override.HeaderAppearance = appearance63;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._grid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance64.BackColor = System.Drawing.SystemColors.Window;
            appearance64.BorderColor = System.Drawing.Color.Silver;
            this._grid.DisplayLayout.Override.RowAppearance = appearance64;
            this._grid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this._grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._grid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance67.BackColor = System.Drawing.SystemColors.ControlLight;
            this._grid.DisplayLayout.Override.TemplateAddRowAppearance = appearance67;
            this._grid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(23, 31);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(781, 167);
            this._grid.TabIndex = 1;
            // 
            // _bindingSource
            // 
            this._bindingSource.AllowNew = true;
            this._bindingSource.DataSource = typeof(TelveTro.Practice.Datasharing.DatasharingGroupModel);
            this._bindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this._bindingSourceUltraTax_AddingNew);
            // 
            // _label
            // 
            this._label.AutoSize = true;
            this._tableLayoutPanelFileLocSetup.SetColumnSpan(this._label, 6);
            this._label.Dock = System.Windows.Forms.DockStyle.Fill;
            this._label.Location = new System.Drawing.Point(8, 0);
            this._label.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(796, 28);
            this._label.TabIndex = 0;
            // 
            // _browseButtonPractice
            // 
            this._browseButtonPractice.Location = new System.Drawing.Point(782, 212);
            this._browseButtonPractice.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._browseButtonPractice.MinimumSize = new System.Drawing.Size(22, 22);
            this._browseButtonPractice.Name = "_browseButtonPractice";
            this._browseButtonPractice.Size = new System.Drawing.Size(22, 22);
            this._browseButtonPractice.TabIndex = 4;
            this._browseButtonPractice.UseVisualStyleBackColor = true;
            this._browseButtonPractice.Click += new System.EventHandler(this._browseButtonPractice_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _tableLayoutPanelFileLocSetup
            // 
            this._tableLayoutPanelFileLocSetup.ColumnCount = 8;
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanelFileLocSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelFileLocSetup.Controls.Add(this._useDefaultPathsButton, 1, 4);
            this._tableLayoutPanelFileLocSetup.Controls.Add(this._label, 1, 0);
            this._tableLayoutPanelFileLocSetup.Controls.Add(this._grid, 2, 1);
            this._tableLayoutPanelFileLocSetup.Controls.Add(this._practiceCsDataPathTextBox, 3, 3);
            this._tableLayoutPanelFileLocSetup.Controls.Add(this._browseButtonPractice, 6, 3);
            this._tableLayoutPanelFileLocSetup.Controls.Add(this._practiceCsDataPathLabel, 1, 3);
            this._tableLayoutPanelFileLocSetup.Controls.Add(this._flowLayoutFileLocation, 4, 4);
            this._tableLayoutPanelFileLocSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelFileLocSetup.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelFileLocSetup.Name = "_tableLayoutPanelFileLocSetup";
            this._tableLayoutPanelFileLocSetup.RowCount = 5;
            this._tableLayoutPanelFileLocSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelFileLocSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelFileLocSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelFileLocSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this._tableLayoutPanelFileLocSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this._tableLayoutPanelFileLocSetup.Size = new System.Drawing.Size(815, 271);
            this._tableLayoutPanelFileLocSetup.TabIndex = 8;
            // 
            // _flowLayoutFileLocation
            // 
            this._flowLayoutFileLocation.AutoSize = true;
            this._flowLayoutFileLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelFileLocSetup.SetColumnSpan(this._flowLayoutFileLocation, 3);
            this._flowLayoutFileLocation.Controls.Add(this._cancelButton);
            this._flowLayoutFileLocation.Controls.Add(this._okButton);
            this._flowLayoutFileLocation.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutFileLocation.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutFileLocation.Location = new System.Drawing.Point(645, 242);
            this._flowLayoutFileLocation.Name = "_flowLayoutFileLocation";
            this._flowLayoutFileLocation.Size = new System.Drawing.Size(159, 26);
            this._flowLayoutFileLocation.TabIndex = 9;
            this._flowLayoutFileLocation.WrapContents = false;
            // 
            // _flowLayoutPanelDefaultPath
            // 
            this._flowLayoutPanelDefaultPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._flowLayoutPanelDefaultPath.AutoSize = true;
            this._flowLayoutPanelDefaultPath.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelDefaultPath.Location = new System.Drawing.Point(8, 269);
            this._flowLayoutPanelDefaultPath.Name = "_flowLayoutPanelDefaultPath";
            this._flowLayoutPanelDefaultPath.Size = new System.Drawing.Size(0, 0);
            this._flowLayoutPanelDefaultPath.TabIndex = 10;
            // 
            // FileLocationsSetupForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(815, 280);
            this.Controls.Add(this._flowLayoutPanelDefaultPath);
            this.Controls.Add(this._tableLayoutPanelFileLocSetup);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(831, 318);
            this.Name = "FileLocationsSetupForm";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 9);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._tableLayoutPanelFileLocSetup, 0);
            this.Controls.SetChildIndex(this._flowLayoutPanelDefaultPath, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._tableLayoutPanelFileLocSetup.ResumeLayout(false);
            this._tableLayoutPanelFileLocSetup.PerformLayout();
            this._flowLayoutFileLocation.ResumeLayout(false);
            this._flowLayoutFileLocation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion Methods

        #region Constructors and Destructors

        /// <summary>
        /// InitializeComponent must run first because the event hooks below need the
        /// designer-created _grid.
        /// </summary>
        public FileLocationsSetupForm()
        {
            InitializeComponent();
            _browseButton = new EditorButton();
            _pathTextEditor = new UltraTextEditor();
            _pathTextEditor.ButtonsRight.Add(_browseButton);
            _pathTextEditor.EditorButtonClick += _browseButton_EditorButtonClick;
            _fileSystemBrowser = new VistaFolderBrowserDialog();
            _grid.InitializeLayout += _grid_InitializeLayout;
            _grid.BeforeRowsDeleted += _grid_BeforeRowsDeleted;
            // In design mode no data service is fetched, so LoadData and OK cannot run against a
            // service there.
            if (!DesignMode)
            {
                _dataService = ServiceManager.CurrentDataService;
            }
            // The defaults button is hidden when running in the virtual office environment.
            if (ZenlelixEnvironment.ZenlelixVirtualOffice)
            {
                _useDefaultPathsButton.Visible = false;
            }
        }

        #endregion Constructors and Destructors

        #region Event Handling

        /// <summary>
        /// The grid's own confirmation prompt is turned off, and each deleted row that is bound to
        /// a DatasharingGroupModel has Delete called on its model; other rows are skipped. The
        /// deletion is not cancelled, so the grid still removes the rows.
        /// </summary>
        private static void _grid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            e.DisplayPromptMsg = false;
            foreach (UltraGridRow row in e.Rows)
            {
                if (row.ListObject is DatasharingGroupModel model)
                {
                    model.Delete();
                }
            }
        }
        /// <summary>
        /// Because the editor is shared by all path columns, the target is the grid's active cell,
        /// not the editor; with no active cell nothing happens.
        /// </summary>
        private void _browseButton_EditorButtonClick(object sender, EditorButtonEventArgs e)
        {
            UltraTextEditor editor = sender as UltraTextEditor;
            if (editor != null)
            {
                UltraGridCell cell = _grid.ActiveCell;
                if (cell != null)
                {
                    HandleEditorButtonClick(cell);
                }
            }
        }

        /// <summary>
        /// An empty or non-string cell value leaves SelectedPath null, so the dialog opens at its
        /// own default folder. If the user cancels, the cell keeps its old value.
        /// </summary>
        private void HandleEditorButtonClick([NotNull] UltraGridCell activeCell)
        {

            _fileSystemBrowser.SelectedPath = string.IsNullOrEmpty(activeCell.Value as string)
                ? null
                : activeCell.Value as string;
            if (DialogResult.OK == _fileSystemBrowser.ShowDialog(this))
            {
                activeCell.Value = _fileSystemBrowser.SelectedPath;
            }
        }

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Grid settings are cleared while the columns are set up, and a new settings object is
            // assigned at the end of this handler.
            _grid.GridSettings = null;

            _browseButton.Text = Strings.Ellipsis;
            // For brands DT and DPM every path column except FileCabinetPath is hidden. This
            // matches the defaults button, which fills only the practice and file cabinet paths
            // for those brands.
            bool useTool = BrandManager.BrandId == "DT" || BrandManager.BrandId == "DPM";
            // The enumerator is disposed in the finally block even if setting up a column throws.
            var columnEnumerator = e.Layout.Bands[0].Columns.GetEnumerator();
            try
            {
                while (columnEnumerator.MoveNext())
                {
                    UltraGridColumn column = columnEnumerator.Current;
                    // An empty cell is stored as an empty string, not as null.
                    column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
                    column.AutoSizeMode = ColumnAutoSizeMode.VisibleRows;
                    if (column.Key.Equals("AccountingPath", StringComparison.OrdinalIgnoreCase))
                    {
                        column.ButtonDisplayStyle = ButtonDisplayStyle.OnCellActivate;
                        column.Header.Caption = StringFormatter.Format(Strings.FileLocationsSetupForm_ProductDataPath, StringConstants.Csa.DisplayName);
                        column.EditorComponent = _pathTextEditor;
                        column.Hidden = useTool;
                    }
                    else if (column.Key.Equals("UltraTaxPath", StringComparison.OrdinalIgnoreCase))
                    {
                        column.ButtonDisplayStyle = ButtonDisplayStyle.OnCellActivate;
                        column.Header.Caption = StringFormatter.Format(Strings.FileLocationsSetupForm_ProductDataPath, StringConstants.UltraTaxCS.DisplayName);
                        column.EditorComponent = _pathTextEditor;
                        column.Hidden = useTool;
                    }
                    else if (column.Key.Equals("AcsPath", StringComparison.OrdinalIgnoreCase))
                    {
                        column.ButtonDisplayStyle = ButtonDisplayStyle.OnCellActivate;
                        column.Header.Caption = StringFormatter.Format(Strings.FileLocationsSetupForm_ProductDataPath, BrandManager.GetString("Accounting_CS"));
                        column.EditorComponent = _pathTextEditor;
                        column.Hidden = useTool;
                    }
                    else if (column.Key.Equals("SbprPath", StringComparison.OrdinalIgnoreCase))
                    {
                        column.ButtonDisplayStyle = ButtonDisplayStyle.OnCellActivate;
                        column.Header.Caption = StringFormatter.Format(Strings.FileLocationsSetupForm_ProductDataPath, StringConstants.SbprCS.DisplayName);
                        column.EditorComponent = _pathTextEditor;
                        column.Hidden = useTool;
                    }
                    else if (column.Key.Equals("FileCabinetPath", StringComparison.OrdinalIgnoreCase))
                    {
                        column.ButtonDisplayStyle = ButtonDisplayStyle.OnCellActivate;
                        column.Header.Caption = StringFormatter.Format(Strings.FileLocationsSetupForm_ProductDataPath, BrandManager.GetString("FileCabinet_CS"));
                        column.EditorComponent = _pathTextEditor;
                    }
                    else if (column.Key.Equals("FixedAssetsPath", StringComparison.OrdinalIgnoreCase))
                    {
                        column.ButtonDisplayStyle = ButtonDisplayStyle.OnCellActivate;
                        column.Header.Caption = StringFormatter.Format(Strings.FileLocationsSetupForm_ProductDataPath, StringConstants.FixedAssetsCS.DisplayName);
                        column.EditorComponent = _pathTextEditor;
                        column.Hidden = useTool;
                    }        
                    else if (column.Key.Equals("SolbenorPath", StringComparison.OrdinalIgnoreCase))
                    {
                        column.ButtonDisplayStyle = ButtonDisplayStyle.OnCellActivate;
                        column.Header.Caption = StringFormatter.Format(Strings.FileLocationsSetupForm_ProductDataPath, StringConstants.Solbenor.DisplayName);
                        column.EditorComponent = _pathTextEditor;
                        column.Hidden = useTool;
                    }
                    else
                    {
                        // Every column that is not one of the seven path columns is hidden,
                        // including the row columns, PracticePath (edited in the text box
                        // instead), Description, Error and PathGroupKey.
                        column.Hidden = true;
                    }
                }
            }
            finally
            {
                (columnEnumerator as IDisposable)?.Dispose();
            }
            // Positions are set after the loop. SolbenorPath gets no position here, so it keeps
            // the one set in InitializeComponent.
            e.Layout.Bands[0].Columns["UltraTaxPath"].Header.VisiblePosition = 1;
            e.Layout.Bands[0].Columns["AccountingPath"].Header.VisiblePosition = 2;
            e.Layout.Bands[0].Columns["FileCabinetPath"].Header.VisiblePosition = 3;
            e.Layout.Bands[0].Columns["AcsPath"].Header.VisiblePosition = 4;
            e.Layout.Bands[0].Columns["SbprPath"].Header.VisiblePosition = 5;
            e.Layout.Bands[0].Columns["FixedAssetsPath"].Header.VisiblePosition = 6;

            _grid.GridSettings = new CommonGridSettings("FileLocationsSetupFormPathsGrid");
        }

        /// <summary>
        /// Shows a single OK box with a warning icon, titled with the form's caption.
        /// </summary>
        protected void InformUser([NotNull] string message)
        {
            System.Windows.Forms.MessageBox.Show(
                this,
                message,
                Strings.FileLocationsSetupForm_FileLocations,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Exclamation,
                System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Returns false only when the user picks Abort. A passing test or Ignore returns true, and
        /// Retry runs the test again. For example, a failed test, then Retry, then a passing test
        /// resets dialogResult to Ignore and returns true.
        /// </summary>
        private bool PracticeDirectoryAccessConfirmed()
        {
            // Starting at Ignore means a first test that passes leaves the loop at once. Each pass
            // resets dialogResult, so a later test that passes also leaves the loop.
            var dialogResult = DialogResult.Ignore;
            do
            {
                dialogResult = DialogResult.Ignore;
                var validateTellMeMoreMessage = TestDirectoryWriteAccess(_practiceCsDataPathTextBox.Text);
                if (!validateTellMeMoreMessage.Item1)
                {
                    // Button2 of AbortRetryIgnore is Retry, so pressing Enter tests the path
                    // again.
                    dialogResult = System.Windows.Forms.MessageBox.Show(this, validateTellMeMoreMessage.Item2,
                        BrandManager.GetProductName(),
                        System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore,
                        System.Windows.Forms.MessageBoxIcon.Warning,
                        System.Windows.Forms.MessageBoxDefaultButton.Button2);
                }

                if (dialogResult == DialogResult.Abort) return false;
            } while (dialogResult == DialogResult.Retry);

            return true;
        }

        /// <summary>
        /// The steps run in order, and any failure returns with the dialog still open: path exists,
        /// write access confirmed, every model valid, models committed, then the data service
        /// update and any file rebuild.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            if (!ValidatePracticePath(_practiceCsDataPathTextBox))
            {
                return;
            }
            // An empty path passes ValidatePracticePath and skips the write test, which would
            // otherwise always fail on empty input.
            if (!string.IsNullOrEmpty(_practiceCsDataPathTextBox.Text) && !PracticeDirectoryAccessConfirmed())
            {
                return;
            }
            // Every model gets the current practice path before it is validated. The first invalid
            // model returns before any Commit, so no model is committed unless all are valid.
            foreach (DatasharingGroupModel dataSharingModel in _bindingSource)
            {
                dataSharingModel.PracticePath = _practiceCsDataPathTextBox.Text;
                if (!dataSharingModel.Validate())
                {
                    return;
                }
            }

            foreach (DatasharingGroupModel model in _bindingSource)
            {
                model.Commit();
            }

            // A Firm table merged by an earlier press of OK is removed, so this merge starts from
            // a freshly queried table.
            if (_fileLocationsSet.Tables.Contains("Firm"))
            {
                _fileLocationsSet.Tables.Remove("Firm");
            }
            DataTable firmTable = _dataService.QueryTable("Firm", Entities.Firm);
            // The old path is kept before it is overwritten, so it can be compared afterwards and
            // its files deleted.
            string oldFirmPath = firmTable.Rows[0]["this_data_path"] as string;
            firmTable.Rows[0]["this_data_path"] = _practiceCsDataPathTextBox.Text;
            _fileLocationsSet.Merge(firmTable);
            // Update returns a DataSet. If it has errors, only the first error is shown and the
            // dialog stays open.
            DataSet updatedLocations = _dataService.Update(_fileLocationsSet);
            if (updatedLocations.HasErrors)
            {
                InformUser(DataSetTools.GetFirstError(updatedLocations));
            }
            else
            {
                DatasharingRebuildFiles rebuilder = new DatasharingRebuildFiles(this, this);
                // The comparison ignores case, so changing "C:\Data" to "c:\data" counts as
                // unchanged and triggers no delete or rebuild.
                if (!string.Equals(_practiceCsDataPathTextBox.Text, oldFirmPath, StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(oldFirmPath))
                    {
                        // Old files are deleted before new ones are created. If data sharing is
                        // not write-enabled, the dialog then closes with OK and no files are
                        // created.
                        rebuilder.DeleteFiles(oldFirmPath);
                    }

                    if (DatasharingService.WriteEnabled)
                    {
                        Cursor = Cursors.WaitCursor;
                        bool datasharingWasRebuilt = false;

                        try
                        {
                            // Only RebuilderResult.Completed counts as success. A
                            // DatasharingServiceException is logged and treated as failure.
                            datasharingWasRebuilt = rebuilder.CreateFiles() == DatasharingRebuildFiles.RebuilderResult.Completed;
                        }
                        catch (DatasharingServiceException exception)
                        {
                            Logger.Warning(exception);
                        }
                        finally
                        {
                            Cursor = Cursors.Default;
                        }
                        if (!datasharingWasRebuilt)
                        {
                            // Datasharing failed to recreate new data files at the new paths
                            // So revert back to the old path
                            _practiceCsDataPathTextBox.Text = string.Empty;
                            // Only the text box goes back to the old path and the dialog stays
                            // open; the update sent above is not undone here.
                            _practiceCsDataPathTextBox.Text = oldFirmPath;
                            return;
                        }
                    }
                }
                // Reached when the update had no errors and either the path did not change or the
                // rebuild completed.
                DialogResult = DialogResult.OK;
            }
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }


        /// <summary>
        /// Runs after focus leaves the text box, so the error icon updates as soon as the user tabs
        /// away.
        /// </summary>
        private void _practiceCsDataPathTextBox_Validated(object sender, EventArgs e)
        {
            ValidatePracticePath((TextBox)sender);
        }

        /// <summary>
        /// An empty path is accepted and leaves any existing error icon as it is. A path that does
        /// not exist sets the error icon, and one that exists clears it by setting an empty
        /// message. The return value tells OK whether to go on.
        /// </summary>
        private bool ValidatePracticePath([NotNull] TextBox ultraTextEditor)
        {
            string errorMessage = string.Empty;
            if (ultraTextEditor.Text.Length == 0)
            {
                return true;
            }
            if (!Directory.Exists(ultraTextEditor.Text))
            {
                errorMessage = Strings.FileLocationsSetupForm_DirectoryDoesNotExist;
            }
            _errorProvider.SetError(ultraTextEditor, errorMessage);
            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// base.OnLoad is inside the guard as well, so the Load event is raised only on the first
        /// call.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!_loaded)
            {
                base.OnLoad(e);
                LoadData();
                // Validating right after loading shows the error icon at once if the stored path
                // does not exist.
                ValidatePracticePath(_practiceCsDataPathTextBox);
                _loaded = true;
            }
        }

        /// <summary>
        /// Returns a pair: Item1 is true when a write test in the folder succeeds, and Item2 holds
        /// the message to show when it fails.
        /// </summary>
        private static Tuple<bool, string> TestDirectoryWriteAccess([NotNull] string path)
        {

            if (string.IsNullOrEmpty(path))
            {
                return new Tuple<bool, string>(false, Strings.FileLocationsSetupForm_PathNullOrEmpty);
            }

            try
            {
                DirectoryTools.TestDirectoryWritePermission(path, "Datasharing");
                return new Tuple<bool, string>(true, string.Empty);
            }
            catch (Exception ex)
            {
                // FileNotFoundException, DirectoryNotFoundException and PathTooLongException
                // derive from IOException, and ArgumentOutOfRangeException derives from
                // ArgumentException, so IOException and ArgumentException already match them. Each
                // matching failure becomes a logged warning naming the path; any other exception
                // is rethrown.
                if (ex is UnauthorizedAccessException ||
                    ex is ArgumentException ||
                    ex is PathTooLongException ||
                    ex is DirectoryNotFoundException ||
                    ex is IOException ||
                    ex is NotSupportedException ||
                    ex is ArgumentOutOfRangeException ||
                    ex is FileNotFoundException
                    )
                {
                    var dataSharingAccessDeniedResult =
                        StringFormatter.Format(Strings.FileLocationsSetupForm_ValidatePathWithAccessPrivileges, path);
                    Logger.Warning(dataSharingAccessDeniedResult);
                    return new Tuple<bool, string>(false, dataSharingAccessDeniedResult);
                }
                throw;
            }
        }

        /// <summary>
        /// The path set must be loaded before the models are created over it. The text box is
        /// filled from DatasharingLogicBase, not from the firm table that OK updates.
        /// </summary>
        private void LoadData()
        {
            _fileLocationsSet = PracticeDatasharingService.GetDatasharingPaths(_dataService);
            _bindingSource.DataSource = PracticeDatasharingService.CreateModels(_fileLocationsSet, ServiceManager.CurrentDataService);
            _practiceCsDataPathTextBox.Text = DatasharingLogicBase.Instance.DatasharingPath;
        }


        /// <summary>
        /// Every current model is deleted, the list is cleared, and one new model with default
        /// paths is added. Nothing is saved until OK.
        /// </summary>
        private void _useDefaultPathsButton_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            foreach (DatasharingGroupModel model in _bindingSource)
            {
                model.Delete();
            }
            _bindingSource.Clear();
            // Uses the same brand check as _grid_InitializeLayout, so these brands get defaults
            // only for the columns they can see.
            if (BrandManager.BrandId == "DT" || BrandManager.BrandId == "DPM")
            {
                _bindingSource.Add(
                    new DatasharingGroupModel(_dataService, _fileLocationsSet)
                    {
                        PracticePath = Utilities.DefaultPracticeCsDataPath,
                        FileCabinetPath = Utilities.DefaultFileCabinetDataPath,                            
                    });
            }
            else
            {
                _bindingSource.Add(
                    new DatasharingGroupModel(_dataService, _fileLocationsSet)
                    {
                        PracticePath = Utilities.DefaultPracticeCsDataPath,
                        AccountingPath = Utilities.DefaultCsaDataPath,
                        UltraTaxPath = Utilities.DefaultUltraTaxDataPath,
                        FileCabinetPath = Utilities.DefaultFileCabinetDataPath,
                        FixedAssetsPath = Utilities.DefaultFixedAssetsDataPath,
                        AcsPath = Utilities.DefaultAccountingDataPath,
                        SbprPath = Utilities.DefaultServiceBureauPayrollDataPath,
                    });
            }
            

            // The practice path is reset as well, so OK applies it to the new model.
            _practiceCsDataPathTextBox.Text = Utilities.DefaultPracticeCsDataPath;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Each row added in the grid gets a model bound to the same data service and path set as
        /// the loaded ones.
        /// </summary>
        private void _bindingSourceUltraTax_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new DatasharingGroupModel(_dataService, _fileLocationsSet);
        }

        private void _browseButtonPractice_Click(object sender, EventArgs e)
        {
            // Unlike the grid's browse button, this seeds the dialog with the text even when it is
            // empty.
            _fileSystemBrowser.SelectedPath = _practiceCsDataPathTextBox.Text;
            if (DialogResult.OK == _fileSystemBrowser.ShowDialog(this))
            {
                _practiceCsDataPathTextBox.Text = _fileSystemBrowser.SelectedPath;
            }
            // Validation runs whether or not the dialog was cancelled, so the error icon always
            // matches the current text.
            ValidatePracticePath(_practiceCsDataPathTextBox);
        }

        #endregion Event Handling


        #region Translations

        /// <summary>
        /// Sets every caption from resources, filling in brand names where the format calls for
        /// them, and calls the base class last.
        /// </summary>
        public override void PerformTranslation()
        {
            _label.Text = StringFormatter.Format(Strings.FileLocationsSetupForm_EnterFileLocations, BrandManager.GetString("CS_Professional_Suite"));
            _practiceCsDataPathLabel.Text = StringFormatter.Format(Strings.FileLocationsSetupForm_DataPath, BrandManager.GetProductName());
            _useDefaultPathsButton.Text = Strings.FileLocationsSetupForm_UseDefaultPaths;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            Text = Strings.FileLocationsSetupForm_FileLocations;
            _browseButtonPractice.Text = Strings.Ellipsis;
            _browseButton.Text = Strings.Ellipsis;
            base.PerformTranslation();
        }

        #endregion Translations

    }
}
