/*
 * Runs a modal formula editor for the report designer in one of five modes: editing a text box
 * output value, a print-when condition, a chart series, or adding or editing a custom formula. The
 * static Show method builds the form, seeds it from the selected report controls and returns
 * whether the user confirmed. Fields and system formulas come from two trees into the main formula
 * box by double-click, drag-drop or the operator buttons, and the aggregate-function and IF tabs
 * build wrapped expressions that are appended the same way. Button states are recomputed lazily
 * through debouncing timers. On OK, UpdateFormula validates the text through a fixed sequence of
 * checks before the edited data is stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;
using SummaryType = DataDynamics.ActiveReports.SummaryType;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerFormulaEditorForm : JalsaLiaForm
    {
        /// <summary>
        /// Created in the constructor after InitializeComponent; it owns the four ButtonsTimer
        /// instances, so disposing it stops and frees them.
        /// </summary>
        private readonly IContainer components;
        private FormulaEditType _formulaEditType;
        private FormulaEditorData _formulaEditorData;
        private CustomDesigner _designer;
        /// <summary>
        /// Every text box being edited in EditTextBox mode. Show merges their shared properties,
        /// and reference validation rejects a formula that points at any of them.
        /// </summary>
        private List<TextBox> _textBoxSelections;
        /// <summary>
        /// Set only when a print-when edit has a control section. Its presence enables referencing
        /// formulas, and every reference must then be in this section.
        /// </summary>
        private string _controlSectionNameForPrintWhenReferencingFormula;
        /// <summary>
        /// The chart's series text boxes. Each Tag holds that series' saved formula and each Text
        /// holds its working copy.
        /// </summary>
        private ReportControlInfo _chartSeriesInfo;
        /// <summary>
        /// The series currently shown in the main formula box. ValidateCurrentChartSeries writes
        /// the box text back into it.
        /// </summary>
        private TextBox _chartSeriesCurrentTextBox;
        /// <summary>
        /// Operator chosen by the last enabled operator-button click. The next AppendFormula joins
        /// with it and clears it, and typing or a non-numeric insert also clears it.
        /// </summary>
        private Button _operatorButtonSelected;
        /// <summary>
        /// True only while AppendFormula assigns the text. It keeps FormulaTextBox_TextChanged from
        /// dropping the operator state that AppendFormula has just set.
        /// </summary>
        private bool _appendingFormula;
        /// <summary>
        /// Set after a custom formula is added or updated, so Show reloads the designer's custom
        /// formula tree once the dialog closes.
        /// </summary>
        private bool _refreshDesignerFieldSelectionTree;
        /// <summary>
        /// Each timer debounces one group of button-state updates: the main OK/Reset/Add buttons,
        /// the operator buttons, the aggregate tab and the IF tab.
        /// </summary>
        private readonly ButtonsTimer _mainButtonsTimer;
        private readonly ButtonsTimer _operatorButtonsTimer;
        private readonly ButtonsTimer _aggregateFunctionButtonsTimer;
        private readonly ButtonsTimer _ifExpressionButtonsTimer;
        private TableLayoutPanel _descriptionLayoutPanel;
        private CaptionLabel _descriptionLabel;
        private UltraTextEditor _descriptionUltraTextEditor;
        private SplitContainer _splitContainer;
        private SplitContainer _splitContainerForTrees;
        private DesignerFieldSelectionTree _fieldSelectionTree;
        private DesignerDragDropTreePanel _specialFormulasTree;
        private TableLayoutPanel _operatorLayoutPanel;
        private Button _operatorAddButton;
        private Button _operatorSubtractButton;
        private Button _operatorMultiplyButton;
        private Button _operatorDivideButton;
        private ChartSeriesParametersPanel _chartSeriesParametersPanel;
        private FormulaTextBox _formulaTextBox;
        private TabControl _tabControl;
        private TabPage _summaryPropertyTabPage;
        private DesignerSummaryPropertyPanel _summaryPropertyPanel;
        private TabPage _aggregateFunctionTabPage;
        private TableLayoutPanel _aggregateFunctionTableLayoutPanel;
        private CaptionLabel _aggregateFunctionLabel;
        private FormulaTextBox _aggregateFunctionTextBox;
        private DesignerSummaryParametersPanel _aggregateFunctionParametersPanel;
        private FlowLayoutPanel _aggregateFunctionButtonsPanel;
        private Button _aggregateFunctionApplyButton;
        private Button _aggregateFunctionClearButton;
        private TabPage _ifExpressionTabPage;
        private TableLayoutPanel _ifExpressionTableLayoutPanel;
        private CaptionLabel _ifExpressionSelectLabel;
        private CaptionLabel _ifExpressionOperatorLabel;
        private CaptionLabel _ifExpressionCriteriaLabel;
        private CaptionLabel _ifExpressionLabel;
        private FormulaTextBox _ifExpressionSelectTextBox;
        private ComboBox _ifExpressionOperatorComboBox;
        private FormulaTextBox _ifExpressionCriteriaTextBox;
        private CaptionLabel _ifExpressionThenLabel;
        private FormulaTextBox _ifExpressionThenTextBox;
        private CaptionLabel _ifExpressionElseLabel;
        private FormulaTextBox _ifExpressionElseTextBox;
        private FlowLayoutPanel _ifExpressionButtonsPanel;
        private Button _ifExpressionApplyButton;
        private Button _ifExpressionClearButton;
        private TableLayoutPanel _buttonLayoutPanel;
        private Button _resetButton;
        private Button _addCustomButton;
        private Button _okButton;
        private Button _cancelButton;

        #region Windows Form Designer generated code

        /// <summary>
        /// components may be null if disposal runs before the constructor reaches its assignment,
        /// hence the null-conditional call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _descriptionLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _descriptionLabel = new CaptionLabel();
            _descriptionUltraTextEditor = new UltraTextEditor();
            _splitContainer = new System.Windows.Forms.SplitContainer();
            _splitContainerForTrees = new System.Windows.Forms.SplitContainer();
            _fieldSelectionTree = new DesignerFieldSelectionTree();
            _specialFormulasTree = new DesignerDragDropTreePanel();
            _operatorLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _operatorAddButton = new System.Windows.Forms.Button();
            _operatorSubtractButton = new System.Windows.Forms.Button();
            _operatorMultiplyButton = new System.Windows.Forms.Button();
            _operatorDivideButton = new System.Windows.Forms.Button();
            _chartSeriesParametersPanel = new ChartSeriesParametersPanel();
            _formulaTextBox = new FormulaTextBox();
            _tabControl = new System.Windows.Forms.TabControl();
            _summaryPropertyTabPage = new System.Windows.Forms.TabPage();
            _summaryPropertyPanel = new DesignerSummaryPropertyPanel();
            _aggregateFunctionTabPage = new System.Windows.Forms.TabPage();
            _aggregateFunctionTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _aggregateFunctionLabel = new CaptionLabel();
            _aggregateFunctionTextBox = new FormulaTextBox();
            _aggregateFunctionParametersPanel = new DesignerSummaryParametersPanel();
            _aggregateFunctionButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            _aggregateFunctionApplyButton = new System.Windows.Forms.Button();
            _aggregateFunctionClearButton = new System.Windows.Forms.Button();
            _ifExpressionTabPage = new System.Windows.Forms.TabPage();
            _ifExpressionTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _ifExpressionSelectLabel = new CaptionLabel();
            _ifExpressionOperatorLabel = new CaptionLabel();
            _ifExpressionCriteriaLabel = new CaptionLabel();
            _ifExpressionLabel = new CaptionLabel();
            _ifExpressionSelectTextBox = new FormulaTextBox();
            _ifExpressionOperatorComboBox = new System.Windows.Forms.ComboBox();
            _ifExpressionCriteriaTextBox = new FormulaTextBox();
            _ifExpressionThenLabel = new CaptionLabel();
            _ifExpressionThenTextBox = new FormulaTextBox();
            _ifExpressionElseLabel = new CaptionLabel();
            _ifExpressionElseTextBox = new FormulaTextBox();
            _ifExpressionButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            _ifExpressionApplyButton = new System.Windows.Forms.Button();
            _ifExpressionClearButton = new System.Windows.Forms.Button();
            _buttonLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _resetButton = new System.Windows.Forms.Button();
            _addCustomButton = new System.Windows.Forms.Button();
            _okButton = new System.Windows.Forms.Button();
            _cancelButton = new System.Windows.Forms.Button();
            _descriptionLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(_descriptionUltraTextEditor)).BeginInit();
            ((ISupportInitialize)(_splitContainer)).BeginInit();
            _splitContainer.Panel1.SuspendLayout();
            _splitContainer.Panel2.SuspendLayout();
            _splitContainer.SuspendLayout();
            ((ISupportInitialize)(_splitContainerForTrees)).BeginInit();
            _splitContainerForTrees.Panel1.SuspendLayout();
            _splitContainerForTrees.Panel2.SuspendLayout();
            _splitContainerForTrees.SuspendLayout();
            _operatorLayoutPanel.SuspendLayout();
            _tabControl.SuspendLayout();
            _summaryPropertyTabPage.SuspendLayout();
            _aggregateFunctionTabPage.SuspendLayout();
            _aggregateFunctionTableLayoutPanel.SuspendLayout();
            _aggregateFunctionButtonsPanel.SuspendLayout();
            _ifExpressionTabPage.SuspendLayout();
            _ifExpressionTableLayoutPanel.SuspendLayout();
            _ifExpressionButtonsPanel.SuspendLayout();
            _buttonLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _descriptionLayoutPanel
            // 
            _descriptionLayoutPanel.AutoSize = true;
            _descriptionLayoutPanel.ColumnCount = 3;
            _descriptionLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _descriptionLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            _descriptionLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            _descriptionLayoutPanel.Controls.Add(_descriptionLabel, 0, 0);
            _descriptionLayoutPanel.Controls.Add(_descriptionUltraTextEditor, 1, 0);
            _descriptionLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            _descriptionLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _descriptionLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            _descriptionLayoutPanel.Name = "_descriptionLayoutPanel";
            _descriptionLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            _descriptionLayoutPanel.RowCount = 1;
            _descriptionLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            _descriptionLayoutPanel.Size = new System.Drawing.Size(640, 32);
            _descriptionLayoutPanel.TabIndex = 0;
            // 
            // _descriptionLabel
            // 
            _descriptionLabel.AutoSize = true;
            _descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _descriptionLabel.Location = new System.Drawing.Point(8, 8);
            _descriptionLabel.Margin = new System.Windows.Forms.Padding(0, 8, 4, 8);
            _descriptionLabel.Name = "_descriptionLabel";
            _descriptionLabel.Size = new System.Drawing.Size(90, 16);
            _descriptionLabel.TabIndex = 0;
            // 
            // _descriptionUltraTextEditor
            // 
            _descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            _descriptionUltraTextEditor.Location = new System.Drawing.Point(102, 5);
            _descriptionUltraTextEditor.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            _descriptionUltraTextEditor.MaxLength = 50;
            _descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            _descriptionUltraTextEditor.Size = new System.Drawing.Size(265, 21);
            _descriptionUltraTextEditor.TabIndex = 1;
            _descriptionUltraTextEditor.TextChanged += DescriptionUltraTextEditor_TextChanged;
            // 
            // _splitContainer
            // 
            _splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            _splitContainer.Location = new System.Drawing.Point(0, 32);
            _splitContainer.Name = "_splitContainer";
            _splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            _splitContainer.Panel1.Controls.Add(_splitContainerForTrees);
            // 
            // _splitContainer.Panel2
            // 
            _splitContainer.Panel2.Controls.Add(_formulaTextBox);
            _splitContainer.Panel2.Controls.Add(_operatorLayoutPanel);
            _splitContainer.Size = new System.Drawing.Size(640, 408);
            _splitContainer.SplitterDistance = 232;
            _splitContainer.TabIndex = 1;
            _splitContainer.TabStop = false;
            // 
            // _splitContainerForTrees
            // 
            _splitContainerForTrees.Dock = System.Windows.Forms.DockStyle.Fill;
            _splitContainerForTrees.Location = new System.Drawing.Point(0, 0);
            _splitContainerForTrees.Name = "_splitContainerForTrees";
            // 
            // _splitContainerForTrees.Panel1
            // 
            _splitContainerForTrees.Panel1.Controls.Add(_fieldSelectionTree);
            // 
            // _splitContainerForTrees.Panel2
            // 
            _splitContainerForTrees.Panel2.Controls.Add(_specialFormulasTree);
            _splitContainerForTrees.Size = new System.Drawing.Size(640, 232);
            _splitContainerForTrees.SplitterDistance = 382;
            _splitContainerForTrees.TabIndex = 0;
            _splitContainerForTrees.TabStop = false;
            // 
            // _fieldSelectionTree
            // 
            _fieldSelectionTree.Dock = System.Windows.Forms.DockStyle.Fill;
            _fieldSelectionTree.Location = new System.Drawing.Point(0, 0);
            _fieldSelectionTree.Name = "_fieldSelectionTree";
            _fieldSelectionTree.Size = new System.Drawing.Size(382, 232);
            _fieldSelectionTree.TabIndex = 0;
            // 
            // _specialFormulasTree
            // 
            _specialFormulasTree.Dock = System.Windows.Forms.DockStyle.Fill;
            _specialFormulasTree.Location = new System.Drawing.Point(0, 0);
            _specialFormulasTree.Name = "_specialFormulasTree";
            _specialFormulasTree.Size = new System.Drawing.Size(254, 232);
            _specialFormulasTree.TabIndex = 0;
            // 
            // _operatorLayoutPanel
            // 
            _operatorLayoutPanel.AutoSize = true;
            _operatorLayoutPanel.ColumnCount = 5;
            _operatorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            _operatorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            _operatorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            _operatorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            _operatorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _operatorLayoutPanel.Controls.Add(_operatorAddButton, 0, 0);
            _operatorLayoutPanel.Controls.Add(_operatorSubtractButton, 1, 0);
            _operatorLayoutPanel.Controls.Add(_operatorMultiplyButton, 2, 0);
            _operatorLayoutPanel.Controls.Add(_operatorDivideButton, 3, 0);
            _operatorLayoutPanel.Controls.Add(_chartSeriesParametersPanel, 4, 0);
            _operatorLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            _operatorLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _operatorLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            _operatorLayoutPanel.Name = "_operatorLayoutPanel";
            _operatorLayoutPanel.Padding = new System.Windows.Forms.Padding(6, 0, 8, 0);
            _operatorLayoutPanel.RowCount = 1;
            _operatorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 48F));
            _operatorLayoutPanel.Size = new System.Drawing.Size(640, 48);
            _operatorLayoutPanel.TabIndex = 0;
            // 
            // _operatorAddButton
            // 
            _operatorAddButton.Enabled = false;
            _operatorAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _operatorAddButton.Location = new System.Drawing.Point(12, 12);
            _operatorAddButton.Margin = new System.Windows.Forms.Padding(6, 12, 6, 12);
            _operatorAddButton.Name = "_operatorAddButton";
            _operatorAddButton.Size = new System.Drawing.Size(28, 23);
            _operatorAddButton.TabIndex = 0;
            _operatorAddButton.Click += OperatorButton_Click;
            // 
            // _operatorSubtractButton
            // 
            _operatorSubtractButton.Enabled = false;
            _operatorSubtractButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _operatorSubtractButton.Location = new System.Drawing.Point(52, 12);
            _operatorSubtractButton.Margin = new System.Windows.Forms.Padding(6, 12, 6, 12);
            _operatorSubtractButton.Name = "_operatorSubtractButton";
            _operatorSubtractButton.Size = new System.Drawing.Size(28, 23);
            _operatorSubtractButton.TabIndex = 1;
            _operatorSubtractButton.Click += OperatorButton_Click;
            // 
            // _operatorMultiplyButton
            // 
            _operatorMultiplyButton.Enabled = false;
            _operatorMultiplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _operatorMultiplyButton.Location = new System.Drawing.Point(92, 12);
            _operatorMultiplyButton.Margin = new System.Windows.Forms.Padding(6, 12, 6, 12);
            _operatorMultiplyButton.Name = "_operatorMultiplyButton";
            _operatorMultiplyButton.Size = new System.Drawing.Size(28, 23);
            _operatorMultiplyButton.TabIndex = 2;
            _operatorMultiplyButton.Click += OperatorButton_Click;
            // 
            // _operatorDivideButton
            // 
            _operatorDivideButton.Enabled = false;
            _operatorDivideButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _operatorDivideButton.Location = new System.Drawing.Point(132, 12);
            _operatorDivideButton.Margin = new System.Windows.Forms.Padding(6, 12, 6, 12);
            _operatorDivideButton.Name = "_operatorDivideButton";
            _operatorDivideButton.Size = new System.Drawing.Size(28, 23);
            _operatorDivideButton.TabIndex = 3;
            _operatorDivideButton.Click += OperatorButton_Click;
            // 
            // _chartSeriesParametersPanel
            // 
            _chartSeriesParametersPanel.AutoSize = true;
            _chartSeriesParametersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _chartSeriesParametersPanel.Location = new System.Drawing.Point(214, 0);
            _chartSeriesParametersPanel.Margin = new System.Windows.Forms.Padding(48, 0, 0, 0);
            _chartSeriesParametersPanel.Name = "_chartSeriesParametersPanel";
            _chartSeriesParametersPanel.Size = new System.Drawing.Size(418, 48);
            _chartSeriesParametersPanel.TabIndex = 4;
            // 
            // _formulaTextBox
            // 
            _formulaTextBox.AllowDrop = true;
            _formulaTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _formulaTextBox.Location = new System.Drawing.Point(0, 48);
            _formulaTextBox.MaxLength = 3600;
            _formulaTextBox.Multiline = true;
            _formulaTextBox.Name = "_formulaTextBox";
            _formulaTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            _formulaTextBox.Size = new System.Drawing.Size(640, 124);
            _formulaTextBox.TabIndex = 1;
            _formulaTextBox.TextChanged += FormulaTextBox_TextChanged;
            _formulaTextBox.DragDrop += FormulaTextBox_DragDrop;
            _formulaTextBox.DragOver += FormulaTextBox_DragOver;
            // 
            // _tabControl
            // 
            _tabControl.Controls.Add(_summaryPropertyTabPage);
            _tabControl.Controls.Add(_aggregateFunctionTabPage);
            _tabControl.Controls.Add(_ifExpressionTabPage);
            _tabControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            _tabControl.Location = new System.Drawing.Point(0, 440);
            _tabControl.Name = "_tabControl";
            _tabControl.SelectedIndex = 0;
            _tabControl.Size = new System.Drawing.Size(640, 160);
            _tabControl.TabIndex = 2;
            // 
            // _summaryPropertyTabPage
            // 
            _summaryPropertyTabPage.Controls.Add(_summaryPropertyPanel);
            _summaryPropertyTabPage.Location = new System.Drawing.Point(4, 22);
            _summaryPropertyTabPage.Name = "_summaryPropertyTabPage";
            _summaryPropertyTabPage.Size = new System.Drawing.Size(632, 134);
            _summaryPropertyTabPage.TabIndex = 0;
            _summaryPropertyTabPage.UseVisualStyleBackColor = true;
            // 
            // _summaryPropertyPanel
            // 
            _summaryPropertyPanel.AutoSize = true;
            _summaryPropertyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _summaryPropertyPanel.Location = new System.Drawing.Point(0, 0);
            _summaryPropertyPanel.Name = "_summaryPropertyPanel";
            _summaryPropertyPanel.Padding = new System.Windows.Forms.Padding(5, 12, 5, 10);
            _summaryPropertyPanel.Size = new System.Drawing.Size(632, 134);
            _summaryPropertyPanel.TabIndex = 0;
            // 
            // _aggregateFunctionTabPage
            // 
            _aggregateFunctionTabPage.Controls.Add(_aggregateFunctionTableLayoutPanel);
            _aggregateFunctionTabPage.Controls.Add(_aggregateFunctionButtonsPanel);
            _aggregateFunctionTabPage.Location = new System.Drawing.Point(4, 22);
            _aggregateFunctionTabPage.Name = "_aggregateFunctionTabPage";
            _aggregateFunctionTabPage.Size = new System.Drawing.Size(632, 134);
            _aggregateFunctionTabPage.TabIndex = 1;
            _aggregateFunctionTabPage.UseVisualStyleBackColor = true;
            // 
            // _aggregateFunctionTableLayoutPanel
            // 
            _aggregateFunctionTableLayoutPanel.AutoSize = true;
            _aggregateFunctionTableLayoutPanel.ColumnCount = 2;
            _aggregateFunctionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            _aggregateFunctionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            _aggregateFunctionTableLayoutPanel.Controls.Add(_aggregateFunctionLabel, 0, 0);
            _aggregateFunctionTableLayoutPanel.Controls.Add(_aggregateFunctionTextBox, 0, 1);
            _aggregateFunctionTableLayoutPanel.Controls.Add(_aggregateFunctionParametersPanel, 1, 1);
            _aggregateFunctionTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _aggregateFunctionTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _aggregateFunctionTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            _aggregateFunctionTableLayoutPanel.Name = "_aggregateFunctionTableLayoutPanel";
            _aggregateFunctionTableLayoutPanel.Padding = new System.Windows.Forms.Padding(5, 8, 5, 0);
            _aggregateFunctionTableLayoutPanel.RowCount = 2;
            _aggregateFunctionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            _aggregateFunctionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 72F));
            _aggregateFunctionTableLayoutPanel.Size = new System.Drawing.Size(632, 96);
            _aggregateFunctionTableLayoutPanel.TabIndex = 0;
            // 
            // _aggregateFunctionLabel
            // 
            _aggregateFunctionLabel.AddColon = false;
            _aggregateFunctionLabel.AutoSize = true;
            _aggregateFunctionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _aggregateFunctionLabel.Location = new System.Drawing.Point(5, 8);
            _aggregateFunctionLabel.Margin = new System.Windows.Forms.Padding(0);
            _aggregateFunctionLabel.Name = "_aggregateFunctionLabel";
            _aggregateFunctionLabel.Size = new System.Drawing.Size(373, 16);
            _aggregateFunctionLabel.TabIndex = 0;
            // 
            // _aggregateFunctionTextBox
            // 
            _aggregateFunctionTextBox.AllowDrop = true;
            _aggregateFunctionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _aggregateFunctionTextBox.Location = new System.Drawing.Point(5, 24);
            _aggregateFunctionTextBox.Margin = new System.Windows.Forms.Padding(0);
            _aggregateFunctionTextBox.MaxLength = 3600;
            _aggregateFunctionTextBox.Multiline = true;
            _aggregateFunctionTextBox.Name = "_aggregateFunctionTextBox";
            _aggregateFunctionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            _aggregateFunctionTextBox.Size = new System.Drawing.Size(373, 72);
            _aggregateFunctionTextBox.TabIndex = 1;
            _aggregateFunctionTextBox.TextChanged += AggregateFunctionChanged;
            _aggregateFunctionTextBox.DragDrop += FormulaTextBox_DragDrop;
            _aggregateFunctionTextBox.DragOver += FormulaTextBox_DragOver;
            // 
            // _aggregateFunctionParametersPanel
            // 
            _aggregateFunctionParametersPanel.AutoSize = true;
            _aggregateFunctionParametersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _aggregateFunctionParametersPanel.Location = new System.Drawing.Point(394, 24);
            _aggregateFunctionParametersPanel.Margin = new System.Windows.Forms.Padding(16, 0, 0, 0);
            _aggregateFunctionParametersPanel.Name = "_aggregateFunctionParametersPanel";
            _aggregateFunctionParametersPanel.Size = new System.Drawing.Size(233, 72);
            _aggregateFunctionParametersPanel.TabIndex = 2;
            // 
            // _aggregateFunctionButtonsPanel
            // 
            _aggregateFunctionButtonsPanel.Controls.Add(_aggregateFunctionClearButton);
            _aggregateFunctionButtonsPanel.Controls.Add(_aggregateFunctionApplyButton);
            _aggregateFunctionButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            _aggregateFunctionButtonsPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            _aggregateFunctionButtonsPanel.Location = new System.Drawing.Point(0, 96);
            _aggregateFunctionButtonsPanel.Margin = new System.Windows.Forms.Padding(0);
            _aggregateFunctionButtonsPanel.Name = "_aggregateFunctionButtonsPanel";
            _aggregateFunctionButtonsPanel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
            _aggregateFunctionButtonsPanel.Size = new System.Drawing.Size(632, 38);
            _aggregateFunctionButtonsPanel.TabIndex = 3;
            // 
            // _aggregateFunctionApplyButton
            // 
            _aggregateFunctionApplyButton.AutoSize = true;
            _aggregateFunctionApplyButton.Enabled = false;
            _aggregateFunctionApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _aggregateFunctionApplyButton.Location = new System.Drawing.Point(470, 8);
            _aggregateFunctionApplyButton.Margin = new System.Windows.Forms.Padding(4);
            _aggregateFunctionApplyButton.Name = "_aggregateFunctionApplyButton";
            _aggregateFunctionApplyButton.Size = new System.Drawing.Size(75, 23);
            _aggregateFunctionApplyButton.TabIndex = 0;
            _aggregateFunctionApplyButton.Click += AggregateFunctionApplyButton_Click;
            // 
            // _aggregateFunctionClearButton
            // 
            _aggregateFunctionClearButton.AutoSize = true;
            _aggregateFunctionClearButton.Enabled = false;
            _aggregateFunctionClearButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _aggregateFunctionClearButton.Location = new System.Drawing.Point(553, 8);
            _aggregateFunctionClearButton.Margin = new System.Windows.Forms.Padding(4);
            _aggregateFunctionClearButton.Name = "_aggregateFunctionClearButton";
            _aggregateFunctionClearButton.Size = new System.Drawing.Size(75, 23);
            _aggregateFunctionClearButton.TabIndex = 1;
            _aggregateFunctionClearButton.Click += AggregateFunctionClearButton_Click;
            // 
            // _ifExpressionTabPage
            // 
            _ifExpressionTabPage.Controls.Add(_ifExpressionTableLayoutPanel);
            _ifExpressionTabPage.Controls.Add(_ifExpressionButtonsPanel);
            _ifExpressionTabPage.Location = new System.Drawing.Point(4, 22);
            _ifExpressionTabPage.Name = "_ifExpressionTabPage";
            _ifExpressionTabPage.Size = new System.Drawing.Size(632, 134);
            _ifExpressionTabPage.TabIndex = 2;
            _ifExpressionTabPage.UseVisualStyleBackColor = true;
            // 
            // _ifExpressionTableLayoutPanel
            // 
            _ifExpressionTableLayoutPanel.AutoSize = true;
            _ifExpressionTableLayoutPanel.ColumnCount = 4;
            _ifExpressionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _ifExpressionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            _ifExpressionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _ifExpressionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionSelectLabel, 1, 0);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionOperatorLabel, 2, 0);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionCriteriaLabel, 3, 0);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionLabel, 0, 1);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionSelectTextBox, 1, 1);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionOperatorComboBox, 2, 1);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionCriteriaTextBox, 3, 1);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionThenLabel, 0, 2);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionThenTextBox, 1, 2);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionElseLabel, 2, 2);
            _ifExpressionTableLayoutPanel.Controls.Add(_ifExpressionElseTextBox, 3, 2);
            _ifExpressionTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _ifExpressionTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            _ifExpressionTableLayoutPanel.Name = "_ifExpressionTableLayoutPanel";
            _ifExpressionTableLayoutPanel.Padding = new System.Windows.Forms.Padding(5, 8, 5, 0);
            _ifExpressionTableLayoutPanel.RowCount = 3;
            _ifExpressionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            _ifExpressionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            _ifExpressionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            _ifExpressionTableLayoutPanel.Size = new System.Drawing.Size(632, 96);
            _ifExpressionTableLayoutPanel.TabIndex = 0;
            // 
            // _ifExpressionSelectLabel
            // 
            _ifExpressionSelectLabel.AddColon = false;
            _ifExpressionSelectLabel.AutoSize = true;
            _ifExpressionSelectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionSelectLabel.Location = new System.Drawing.Point(129, 8);
            _ifExpressionSelectLabel.Margin = new System.Windows.Forms.Padding(0);
            _ifExpressionSelectLabel.Name = "_ifExpressionSelectLabel";
            _ifExpressionSelectLabel.Size = new System.Drawing.Size(165, 16);
            _ifExpressionSelectLabel.TabIndex = 0;
            // 
            // _ifExpressionOperatorLabel
            // 
            _ifExpressionOperatorLabel.AddColon = false;
            _ifExpressionOperatorLabel.AutoSize = true;
            _ifExpressionOperatorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionOperatorLabel.Location = new System.Drawing.Point(310, 8);
            _ifExpressionOperatorLabel.Margin = new System.Windows.Forms.Padding(16, 0, 16, 0);
            _ifExpressionOperatorLabel.Name = "_ifExpressionOperatorLabel";
            _ifExpressionOperatorLabel.Size = new System.Drawing.Size(136, 16);
            _ifExpressionOperatorLabel.TabIndex = 1;
            // 
            // _ifExpressionCriteriaLabel
            // 
            _ifExpressionCriteriaLabel.AddColon = false;
            _ifExpressionCriteriaLabel.AutoSize = true;
            _ifExpressionCriteriaLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionCriteriaLabel.Location = new System.Drawing.Point(462, 8);
            _ifExpressionCriteriaLabel.Margin = new System.Windows.Forms.Padding(0);
            _ifExpressionCriteriaLabel.Name = "_ifExpressionCriteriaLabel";
            _ifExpressionCriteriaLabel.Size = new System.Drawing.Size(165, 16);
            _ifExpressionCriteriaLabel.TabIndex = 2;
            // 
            // _ifExpressionLabel
            // 
            _ifExpressionLabel.AutoSize = true;
            _ifExpressionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionLabel.Location = new System.Drawing.Point(5, 24);
            _ifExpressionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            _ifExpressionLabel.Name = "_ifExpressionLabel";
            _ifExpressionLabel.Size = new System.Drawing.Size(120, 36);
            _ifExpressionLabel.TabIndex = 3;
            // 
            // _ifExpressionSelectTextBox
            // 
            _ifExpressionSelectTextBox.AllowDrop = true;
            _ifExpressionSelectTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionSelectTextBox.Location = new System.Drawing.Point(129, 24);
            _ifExpressionSelectTextBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            _ifExpressionSelectTextBox.MaxLength = 3600;
            _ifExpressionSelectTextBox.Multiline = true;
            _ifExpressionSelectTextBox.Name = "_ifExpressionSelectTextBox";
            _ifExpressionSelectTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            _ifExpressionSelectTextBox.Size = new System.Drawing.Size(165, 34);
            _ifExpressionSelectTextBox.TabIndex = 4;
            _ifExpressionSelectTextBox.TextChanged += IfExpressionChanged;
            _ifExpressionSelectTextBox.DragDrop += FormulaTextBox_DragDrop;
            _ifExpressionSelectTextBox.DragOver += FormulaTextBox_DragOver;
            // 
            // _ifExpressionOperatorComboBox
            // 
            _ifExpressionOperatorComboBox.Dock = System.Windows.Forms.DockStyle.Left;
            _ifExpressionOperatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _ifExpressionOperatorComboBox.Location = new System.Drawing.Point(310, 24);
            _ifExpressionOperatorComboBox.Margin = new System.Windows.Forms.Padding(16, 0, 16, 0);
            _ifExpressionOperatorComboBox.Name = "_ifExpressionOperatorComboBox";
            _ifExpressionOperatorComboBox.Size = new System.Drawing.Size(48, 21);
            _ifExpressionOperatorComboBox.TabIndex = 5;
            _ifExpressionOperatorComboBox.SelectedIndexChanged += IfExpressionChanged;
            // 
            // _ifExpressionCriteriaTextBox
            // 
            _ifExpressionCriteriaTextBox.AllowDrop = true;
            _ifExpressionCriteriaTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionCriteriaTextBox.Location = new System.Drawing.Point(462, 24);
            _ifExpressionCriteriaTextBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            _ifExpressionCriteriaTextBox.MaxLength = 3600;
            _ifExpressionCriteriaTextBox.Multiline = true;
            _ifExpressionCriteriaTextBox.Name = "_ifExpressionCriteriaTextBox";
            _ifExpressionCriteriaTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            _ifExpressionCriteriaTextBox.Size = new System.Drawing.Size(165, 34);
            _ifExpressionCriteriaTextBox.TabIndex = 6;
            _ifExpressionCriteriaTextBox.TextChanged += IfExpressionChanged;
            _ifExpressionCriteriaTextBox.DragDrop += FormulaTextBox_DragDrop;
            _ifExpressionCriteriaTextBox.DragOver += FormulaTextBox_DragOver;
            // 
            // _ifExpressionThenLabel
            // 
            _ifExpressionThenLabel.AutoSize = true;
            _ifExpressionThenLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionThenLabel.Location = new System.Drawing.Point(5, 60);
            _ifExpressionThenLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            _ifExpressionThenLabel.Name = "_ifExpressionThenLabel";
            _ifExpressionThenLabel.Size = new System.Drawing.Size(120, 36);
            _ifExpressionThenLabel.TabIndex = 7;
            // 
            // _ifExpressionThenTextBox
            // 
            _ifExpressionThenTextBox.AllowDrop = true;
            _ifExpressionThenTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionThenTextBox.Location = new System.Drawing.Point(129, 62);
            _ifExpressionThenTextBox.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            _ifExpressionThenTextBox.MaxLength = 3600;
            _ifExpressionThenTextBox.Multiline = true;
            _ifExpressionThenTextBox.Name = "_ifExpressionThenTextBox";
            _ifExpressionThenTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            _ifExpressionThenTextBox.Size = new System.Drawing.Size(165, 34);
            _ifExpressionThenTextBox.TabIndex = 8;
            _ifExpressionThenTextBox.TextChanged += IfExpressionChanged;
            _ifExpressionThenTextBox.DragDrop += FormulaTextBox_DragDrop;
            _ifExpressionThenTextBox.DragOver += FormulaTextBox_DragOver;
            // 
            // _ifExpressionElseLabel
            // 
            _ifExpressionElseLabel.AutoSize = true;
            _ifExpressionElseLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionElseLabel.Location = new System.Drawing.Point(310, 60);
            _ifExpressionElseLabel.Margin = new System.Windows.Forms.Padding(16, 0, 16, 0);
            _ifExpressionElseLabel.Name = "_ifExpressionElseLabel";
            _ifExpressionElseLabel.Size = new System.Drawing.Size(136, 36);
            _ifExpressionElseLabel.TabIndex = 9;
            // 
            // _ifExpressionElseTextBox
            // 
            _ifExpressionElseTextBox.AllowDrop = true;
            _ifExpressionElseTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _ifExpressionElseTextBox.Location = new System.Drawing.Point(462, 62);
            _ifExpressionElseTextBox.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            _ifExpressionElseTextBox.MaxLength = 3600;
            _ifExpressionElseTextBox.Multiline = true;
            _ifExpressionElseTextBox.Name = "_ifExpressionElseTextBox";
            _ifExpressionElseTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            _ifExpressionElseTextBox.Size = new System.Drawing.Size(165, 34);
            _ifExpressionElseTextBox.TabIndex = 10;
            _ifExpressionElseTextBox.TextChanged += IfExpressionChanged;
            _ifExpressionElseTextBox.DragDrop += FormulaTextBox_DragDrop;
            _ifExpressionElseTextBox.DragOver += FormulaTextBox_DragOver;
            // 
            // _ifExpressionButtonsPanel
            // 
            _ifExpressionButtonsPanel.Controls.Add(_ifExpressionClearButton);
            _ifExpressionButtonsPanel.Controls.Add(_ifExpressionApplyButton);
            _ifExpressionButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            _ifExpressionButtonsPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            _ifExpressionButtonsPanel.Location = new System.Drawing.Point(0, 96);
            _ifExpressionButtonsPanel.Margin = new System.Windows.Forms.Padding(0);
            _ifExpressionButtonsPanel.Name = "_ifExpressionButtonsPanel";
            _ifExpressionButtonsPanel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
            _ifExpressionButtonsPanel.Size = new System.Drawing.Size(632, 38);
            _ifExpressionButtonsPanel.TabIndex = 11;
            // 
            // _ifExpressionApplyButton
            // 
            _ifExpressionApplyButton.AutoSize = true;
            _ifExpressionApplyButton.Enabled = false;
            _ifExpressionApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _ifExpressionApplyButton.Location = new System.Drawing.Point(470, 8);
            _ifExpressionApplyButton.Margin = new System.Windows.Forms.Padding(4);
            _ifExpressionApplyButton.Name = "_ifExpressionApplyButton";
            _ifExpressionApplyButton.Size = new System.Drawing.Size(75, 23);
            _ifExpressionApplyButton.TabIndex = 0;
            _ifExpressionApplyButton.Click += IfExpressionApplyButton_Click;
            // 
            // _ifExpressionClearButton
            // 
            _ifExpressionClearButton.AutoSize = true;
            _ifExpressionClearButton.Enabled = false;
            _ifExpressionClearButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _ifExpressionClearButton.Location = new System.Drawing.Point(553, 8);
            _ifExpressionClearButton.Margin = new System.Windows.Forms.Padding(4);
            _ifExpressionClearButton.Name = "_ifExpressionClearButton";
            _ifExpressionClearButton.Size = new System.Drawing.Size(75, 23);
            _ifExpressionClearButton.TabIndex = 1;
            _ifExpressionClearButton.Click += IfExpressionClearButton_Click;
            // 
            // _buttonLayoutPanel
            // 
            _buttonLayoutPanel.ColumnCount = 5;
            _buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _buttonLayoutPanel.Controls.Add(_resetButton, 0, 0);
            _buttonLayoutPanel.Controls.Add(_addCustomButton, 1, 0);
            _buttonLayoutPanel.Controls.Add(_okButton, 3, 0);
            _buttonLayoutPanel.Controls.Add(_cancelButton, 4, 0);
            _buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            _buttonLayoutPanel.Location = new System.Drawing.Point(0, 600);
            _buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            _buttonLayoutPanel.Name = "_buttonLayoutPanel";
            _buttonLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
            _buttonLayoutPanel.RowCount = 1;
            _buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            _buttonLayoutPanel.Size = new System.Drawing.Size(640, 40);
            _buttonLayoutPanel.TabIndex = 3;
            // 
            // _resetButton
            // 
            _resetButton.AutoSize = true;
            _resetButton.Enabled = false;
            _resetButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _resetButton.Location = new System.Drawing.Point(8, 8);
            _resetButton.Margin = new System.Windows.Forms.Padding(4);
            _resetButton.Name = "_resetButton";
            _resetButton.Size = new System.Drawing.Size(75, 23);
            _resetButton.TabIndex = 0;
            _resetButton.Click += ResetButton_Click;
            // 
            // _addCustomButton
            // 
            _addCustomButton.AutoSize = true;
            _addCustomButton.Enabled = false;
            _addCustomButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _addCustomButton.Location = new System.Drawing.Point(91, 8);
            _addCustomButton.Margin = new System.Windows.Forms.Padding(4);
            _addCustomButton.Name = "_addCustomButton";
            _addCustomButton.Size = new System.Drawing.Size(120, 23);
            _addCustomButton.TabIndex = 1;
            _addCustomButton.Click += AddCustomButton_Click;
            // 
            // _okButton
            // 
            _okButton.AutoSize = true;
            _okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            _okButton.Enabled = false;
            _okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _okButton.Location = new System.Drawing.Point(474, 8);
            _okButton.Margin = new System.Windows.Forms.Padding(4);
            _okButton.Name = "_okButton";
            _okButton.Size = new System.Drawing.Size(75, 23);
            _okButton.TabIndex = 3;
            _okButton.Click += OKButton_Click;
            // 
            // _cancelButton
            // 
            _cancelButton.AutoSize = true;
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _cancelButton.Location = new System.Drawing.Point(557, 8);
            _cancelButton.Margin = new System.Windows.Forms.Padding(4);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 2;
            // 
            // DesignerFormulaEditorForm
            // 
            AcceptButton = _okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            CancelButton = _cancelButton;
            ClientSize = new System.Drawing.Size(640, 640);
            Controls.Add(_splitContainer);
            Controls.Add(_descriptionLayoutPanel);
            Controls.Add(_tabControl);
            Controls.Add(_buttonLayoutPanel);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(496, 518);
            Name = "DesignerFormulaEditorForm";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Controls.SetChildIndex(_buttonLayoutPanel, 0);
            Controls.SetChildIndex(_tabControl, 0);
            Controls.SetChildIndex(_descriptionLayoutPanel, 0);
            Controls.SetChildIndex(_splitContainer, 0);
            _descriptionLayoutPanel.ResumeLayout(false);
            _descriptionLayoutPanel.PerformLayout();
            ((ISupportInitialize)(_descriptionUltraTextEditor)).EndInit();
            _splitContainer.Panel1.ResumeLayout(false);
            _splitContainer.Panel2.ResumeLayout(false);
            _splitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)(_splitContainer)).EndInit();
            _splitContainer.ResumeLayout(false);
            _splitContainerForTrees.Panel1.ResumeLayout(false);
            _splitContainerForTrees.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(_splitContainerForTrees)).EndInit();
            _splitContainerForTrees.ResumeLayout(false);
            _operatorLayoutPanel.ResumeLayout(false);
            _operatorLayoutPanel.PerformLayout();
            _tabControl.ResumeLayout(false);
            _summaryPropertyTabPage.ResumeLayout(false);
            _summaryPropertyTabPage.PerformLayout();
            _aggregateFunctionTabPage.ResumeLayout(false);
            _aggregateFunctionTabPage.PerformLayout();
            _aggregateFunctionTableLayoutPanel.ResumeLayout(false);
            _aggregateFunctionTableLayoutPanel.PerformLayout();
            _aggregateFunctionButtonsPanel.ResumeLayout(false);
            _aggregateFunctionButtonsPanel.PerformLayout();
            _ifExpressionTabPage.ResumeLayout(false);
            _ifExpressionTabPage.PerformLayout();
            _ifExpressionTableLayoutPanel.ResumeLayout(false);
            _ifExpressionTableLayoutPanel.PerformLayout();
            _ifExpressionButtonsPanel.ResumeLayout(false);
            _ifExpressionButtonsPanel.PerformLayout();
            _buttonLayoutPanel.ResumeLayout(false);
            _buttonLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Private so that forms are created only through Show, which sets the mode and data before
        /// the dialog loads.
        /// </summary>
        private DesignerFormulaEditorForm()
        {
            InitializeComponent();
            // Replaces the designer's fixed MaxLength with the stored column precision, so a
            // formula cannot be typed longer than it can be saved.
            _formulaTextBox.MaxLength = CustomFormulaEntity.Formula.Precision;

            components = new Container();

            // Each timer receives the method it runs after input goes quiet. Handing over the
            // container ties the timers' lifetime to the form.
            _mainButtonsTimer = new ButtonsTimer(components, UpdateButtonsForMainForm);
            _operatorButtonsTimer = new ButtonsTimer(components, UpdateButtonsForMainFormOperators);
            _aggregateFunctionButtonsTimer = new ButtonsTimer(components, UpdateButtonsForAggregateFunctionTab);
            _ifExpressionButtonsTimer = new ButtonsTimer(components, UpdateButtonsForIfExpressionTab);
        }

        /// <summary>
        /// The setup order matters: the text boxes get their editor reference first, because later
        /// calls reach members such as IsMainFormulaTextBox that dereference it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The designer surface has no mode or data, so the runtime setup is skipped there.
            if (DesignMode)
            {
                return;
            }

            // Every FormulaTextBox needs the back-reference before any validation or data-type
            // query, since those read the editor's designer and text boxes.
            _formulaTextBox.Initialize(this);

            _aggregateFunctionTextBox.Initialize(this);

            _ifExpressionSelectTextBox.Initialize(this);
            _ifExpressionCriteriaTextBox.Initialize(this);
            _ifExpressionThenTextBox.Initialize(this);
            _ifExpressionElseTextBox.Initialize(this);

            // Custom formulas can be saved only from modes that edit a report control; the custom
            // add and edit modes already save through OK.
            _addCustomButton.Visible = IsReportControlEdit;
            _ifExpressionOperatorComboBox.DataSource = new List<string> { " = ", " <> ", " <= ", " >= ", " < ", " > " };

            // Chart series build their aggregate through the series parameters panel instead of
            // the aggregate tab. Its Initialize also restores all series formulas and selects the
            // current series, which GetOriginalFormula needs below.
            if (IsChartSeries)
            {
                _chartSeriesParametersPanel.Initialize(this);

                _tabControl.Controls.Remove(_aggregateFunctionTabPage);
            }
            else
            {
                _aggregateFunctionParametersPanel.Initialize(_designer.FormulaEngine, AggregateFunctionChanged);

                _chartSeriesParametersPanel.Visible = false;
            }

            // The summary tab applies only to text box outputs, so every other mode removes it.
            if (!IsEditTextBox)
            {
                _tabControl.Controls.Remove(_summaryPropertyTabPage);
            }

            this.AdjustSizableDialogDimensionsPerDisplayDevice(CenterToParent);

            // Runs last so that the original description, formula and panel values are read after
            // all mode-specific initialisation. It also fills the boxes, which starts the button
            // timers.
            ResetOriginalValues();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _formulaTextBox.SetFocusAndCursorPosition();
        }

        /// <summary>
        /// Sets every caption, then widens the operator combo to match its translated label and
        /// lets the tab layouts set the dialog width.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = IsChartSeries
                ? DesignStrings.FormulaEditor_ChartSeriesFormulas
                : StringFormatter.Format(DesignStrings.FormulaEditor_Format_Title, FormulaEditTypeDescription);

            // Docking is set again here before the width is changed, so the combo stays
            // left-aligned under its label.
            _ifExpressionOperatorComboBox.Dock = DockStyle.Left;

            _operatorAddButton.Text = "+";
            _operatorSubtractButton.Text = "-";
            _operatorMultiplyButton.Text = "*";
            _operatorDivideButton.Text = "/";

            _descriptionLabel.Text = DesignStrings.FormulaEditor_Description;

            _summaryPropertyTabPage.Text = DesignStrings.FormulaEditor_SummaryProperties;

            _aggregateFunctionTabPage.Text = DesignStrings.FormulaEditor_AggregateFunction;
            _aggregateFunctionClearButton.Text = DesignStrings.FormulaEditor_Clear;
            _aggregateFunctionApplyButton.Text = DesignStrings.FormulaEditor_Apply;
            _aggregateFunctionLabel.Text = DesignStrings.FormulaEditor_AggregateFunction_SelectFromTree;

            _ifExpressionTabPage.Text = DesignStrings.FormulaEditor_IfExpression;
            _ifExpressionClearButton.Text = DesignStrings.FormulaEditor_Clear;
            _ifExpressionApplyButton.Text = DesignStrings.FormulaEditor_Apply;
            _ifExpressionSelectLabel.Text = DesignStrings.FormulaEditor_IfExpression_SelectFromTree;
            _ifExpressionOperatorLabel.Text = DesignStrings.FormulaEditor_IfExpression_Operator;
            _ifExpressionCriteriaLabel.Text = DesignStrings.FormulaEditor_IfExpression_EnterTheCriteria;
            _ifExpressionLabel.Text = DesignStrings.FormulaEditor_IfExpression_IfThenElse1;
            _ifExpressionThenLabel.Text = DesignStrings.FormulaEditor_IfExpression_IfThenElse2;
            _ifExpressionElseLabel.Text = DesignStrings.FormulaEditor_IfExpression_IfThenElse3;

            _resetButton.Text = DesignStrings.FormulaEditor_Reset;
            _addCustomButton.Text = DesignStrings.FormulaEditor_AddCustomFormula;

            _okButton.Text = TelveTro.Practice.Resources.Strings.OK;
            _cancelButton.Text = TelveTro.Practice.Resources.Strings.Cancel;

            _ifExpressionOperatorComboBox.Width = _ifExpressionOperatorLabel.Width;

            var tableLayoutPanelsToAdjust = new List<TableLayoutPanel>
            {
                _summaryPropertyPanel.TableLayoutPanel,
                _aggregateFunctionTableLayoutPanel,
                _ifExpressionTableLayoutPanel
            }.AsReadOnly();

            this.AdjustWidthPerTableLayoutPanels(tableLayoutPanelsToAdjust);
        }

        /// <summary>
        /// Entry point for all modes. reportControlInfo may be null only for the custom add and
        /// edit modes. Returns true when OK closed the dialog; the edited values are then available
        /// in formulaEditorData.
        /// </summary>
        internal static Boolean Show(FormulaEditType formulaEditType, FormulaEditorData formulaEditorData, CustomDesigner designer, [CanBeNull] ReportControlInfo reportControlInfo)
        {
            var frm = new DesignerFormulaEditorForm
            {
                _formulaEditType = formulaEditType,
                _formulaEditorData = formulaEditorData,
                _designer = designer
            };

            // A null info object is allowed only when no report control is being edited; any
            // report-control mode fails fast with ArgumentNullException.
            if (reportControlInfo == null)
            {
                if (frm.IsReportControlEdit)
                {
                    throw new ArgumentNullException("reportControlInfo");
                }
            }
            else if (frm.IsEditTextBox)
            {
                // Throws on an empty selection, because First() below needs at least one text box.
                reportControlInfo.VerifyTextBoxListCount();

                frm._textBoxSelections = reportControlInfo.TextBoxList;

                // Seeds the merged values from the first selection. The loop then keeps each value
                // only while every other selection agrees with it.
                TextBox textBox = frm._textBoxSelections.First();

                String formulaPlain = textBox.Text;
                String formulaOriginal = (String)textBox.Tag;
                SummaryFunc? summaryFunc = textBox.SummaryFunc;
                String summaryGroup = textBox.SummaryGroup;
                SummaryRunning? summaryRunning = textBox.SummaryRunning;
                SummaryType? summaryType = textBox.SummaryType;
                // For text: two boxes with "[A]" and "[B]" leave formulaPlain empty. For summary
                // settings, any disagreement becomes null, which means the settings are mixed.
                // After the loop, textBox refers to the last selection, and that box feeds the
                // summary panel and the default group level.
                for (Int32 index = 1; index < frm._textBoxSelections.Count; index++)
                {
                    textBox = frm._textBoxSelections[index];
                    if (formulaPlain != textBox.Text)
                    {
                        formulaPlain = String.Empty;
                    }
                    if (formulaOriginal != (String)textBox.Tag)
                    {
                        formulaOriginal = String.Empty;
                    }
                    if (summaryFunc != textBox.SummaryFunc)
                    {
                        summaryFunc = null;
                    }
                    if (summaryGroup != textBox.SummaryGroup)
                    {
                        summaryGroup = null;
                    }
                    if (summaryRunning != textBox.SummaryRunning)
                    {
                        summaryRunning = null;
                    }
                    if (summaryType != textBox.SummaryType)
                    {
                        summaryType = null;
                    }
                }

                // Lifts the 50-character limit set in the designer for text box edits.
                frm._descriptionUltraTextEditor.MaxLength = 32767;

                formulaEditorData.Initialize(formulaPlain, formulaOriginal, summaryFunc, summaryGroup, summaryRunning, summaryType);

                frm._summaryPropertyPanel.Initialize(textBox, formulaEditorData, frm.UpdateButtonsForMainForm);

                frm._aggregateFunctionParametersPanel.SetDefaultGroupLevel(textBox.Section().GroupLevel());
            }
            else if (frm.IsEditPrintWhen)
            {
                // Without a control section the name stays null, and AllowReferencingFormulas then
                // forbids {section.control} references in the condition.
                if (reportControlInfo.PrintWhenControlSection != null)
                {
                    frm._controlSectionNameForPrintWhenReferencingFormula = reportControlInfo.PrintWhenControlSection.Name;
                }
                frm._aggregateFunctionParametersPanel.SetDefaultGroupLevel(reportControlInfo.PrintWhenDefaultSection.GroupLevel());
            }
            else if (frm.IsChartSeries)
            {
                reportControlInfo.VerifyTextBoxListCount();

                frm._chartSeriesInfo = reportControlInfo;
                frm._chartSeriesParametersPanel.SetDefaultGroupLevel(reportControlInfo.ChartControlGroupLevel);
            }

            // The trees load after the mode fields are set, because the system formula list
            // depends on AllowReferencingFormulas.
            frm._specialFormulasTree.LoadSystemFormulas(designer, frm.AllowReferencingFormulas);
            frm._fieldSelectionTree.LoadLayout(designer.CustomLayout, designer.FormulaEngine.DataService);
            // Highlights the tree node that matches the formula being edited. For text boxes,
            // OriginalFormula was set by the Initialize call above.
            frm._fieldSelectionTree.SetActiveNode(formulaEditorData.OriginalFormula, designer.FormulaEngine);
            frm._fieldSelectionTree.UltraTreeDoubleClick += frm.FieldSelectionTree_DoubleClick;
            frm._specialFormulasTree.UltraTreeDoubleClick += frm.FieldSelectionTree_DoubleClick;

            Boolean changed = frm.ShowDialog() == DialogResult.OK;
            // Accepting the dialog makes each series' current text its new saved value, so its Tag
            // matches its Text again.
            if (changed && frm.IsChartSeries)
            {
                foreach (TextBox textBox in frm._chartSeriesInfo.TextBoxList)
                {
                    textBox.Tag = textBox.Text;
                }
            }

            if (frm._refreshDesignerFieldSelectionTree)
            {
                designer.FieldSelectionTree_ReloadCustomFormulas();
            }

            // The form is modal and used once, so it is disposed here before the result is
            // returned.
            frm.Dispose();
            return changed;
        }

        /// <summary>
        /// Removes the outer brackets only when the trimmed text is a single bracketed formula.
        /// "[Total]" is stripped by StripBrackets; "[A] + [B]" is returned trimmed but unchanged,
        /// because its last '[' is not at index 0.
        /// </summary>
        internal static String StripBracketsForExactlyOneFormula(String formulaText)
        {
            formulaText = formulaText.Trim();

            if (formulaText.LastIndexOf(@"[", StringComparison.Ordinal) == 0 && formulaText.IndexOf(@"]", StringComparison.Ordinal) == formulaText.Length - 1)
            {
                formulaText = PracticeFormulaUtility.StripBrackets(formulaText);
            }
            return formulaText;
        }

        #region private

        /// <summary>
        /// Handles both trees. It inserts into the main formula box even when a tab box has focus,
        /// and only for nodes that DesignerDragDropTreePanel treats as insertable.
        /// </summary>
        private void FieldSelectionTree_DoubleClick(Object sender, EventArgs e)
        {
            var tree = sender as UltraTree;
            if (tree != null)
            {
                UltraTreeNode node = tree.GetUltraTreeNodeFromCursor();
                if (DesignerDragDropTreePanel.IsNodeInsertable(node))
                {
                    AppendFormula(_formulaTextBox, node);
                }
            }
        }

        private void DescriptionUltraTextEditor_TextChanged(Object sender, EventArgs e)
        {
            _mainButtonsTimer.Restart();
        }

        /// <summary>
        /// Any edit schedules a main-button refresh. A manual edit also drops the pending operator
        /// and rechecks the operator buttons against the new last item.
        /// </summary>
        private void FormulaTextBox_TextChanged(Object sender, EventArgs e)
        {
            _mainButtonsTimer.Restart();
            if (!_appendingFormula)
            {
                _operatorButtonSelected = null;
                _operatorButtonsTimer.Restart();
            }
        }

        /// <summary>
        /// Only drags of tree nodes are accepted, as copies. Other drags leave Effect unchanged, so
        /// DragDrop is not raised for them.
        /// </summary>
        private void FormulaTextBox_DragOver(Object sender, DragEventArgs e)
        {
            if (DesignerDragDropTreePanel.IsNodeDragEvent(e))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Shared by the main box, the aggregate box and the four IF boxes, so the drop target is
        /// taken from sender.
        /// </summary>
        private void FormulaTextBox_DragDrop(Object sender, DragEventArgs e)
        {
            UltraTreeNode node = PrintScreen.ReportTreeUtility.GetTreeNode(e);
            AppendFormula((FormulaTextBox)sender, node, e);
        }

        private void OperatorButton_Click(Object sender, EventArgs e)
        {
            var button = (Button)sender;
            // IsButtonEnabled first applies any pending debounced update. A click on a button that
            // has just become disabled is therefore ignored.
            if (_operatorButtonsTimer.IsButtonEnabled(button))
            {
                _operatorButtonSelected = button;
            }
        }

        private void ResetButton_Click(Object sender, EventArgs e)
        {
            if (_mainButtonsTimer.IsButtonEnabled(_resetButton))
            {
                // Offers to revert the other series only when one of them differs from its saved
                // formula. The current series and panel are always reset.
                if (IsChartSeries && ChartSeriesOtherForumulasChanged() && ReportUtility.ShowQuestionMessageBox(this, DesignStrings.Message_ResetAllOfTheChartSeriesFormulas, true))
                {
                    ResetChartSeriesFormulas();
                }
                ResetOriginalValues();
            }
        }

        private void AddCustomButton_Click(Object sender, EventArgs e)
        {
            if (_mainButtonsTimer.IsButtonEnabled(_addCustomButton))
            {
                AddCustomFormula(addTreeNode: true);
            }
        }

        /// <summary>
        /// Each mode validates and saves in its own way. Setting DialogResult to None after a
        /// failed check keeps the dialog open, even though the button's own DialogResult is OK.
        /// </summary>
        private void OKButton_Click(Object sender, EventArgs e)
        {
            Boolean ok = _mainButtonsTimer.IsButtonEnabled(_okButton);
            if (ok)
            {
                // Custom modes save the formula into the tree themselves. Chart series write the
                // validated text into the current series box, and the other modes only validate.
                ok = IsEditCustom ? UpdateCustomFormula() :
                     IsAddCustom  ? AddCustomFormula(addTreeNode: false) :
                     IsChartSeries ? ValidateCurrentChartSeries() :
                     ValidateMainFormula();
                if (ok)
                {
                    _formulaEditorData.SetNewData(_descriptionUltraTextEditor.Text, _formulaTextBox.Text);

                    if (IsEditTextBox)
                    {
                        _formulaEditorData.SetNewData(_textBoxSelections, _designer.FormulaEngine, _summaryPropertyPanel);

                        // For text boxes the new data is applied before the summary check, because
                        // that check inspects the updated properties. A declined confirmation
                        // rolls the data back.
                        ok = ValidateSummaryProperties();
                        if (!ok)
                        {
                            _formulaEditorData.ResetOriginalData();
                        }
                    }
                }
            }

            DialogResult = ok ? DialogResult.OK : DialogResult.None;
        }

        private Boolean ConfirmFormulaSaveForReportQueryPerformance(String info, String detail)
        {
            return
                ConfirmFormulaSave(
                    text: DesignStrings.Message_ReportQueryPerformance,
                    info: info,
                    detail: detail,
                    confirm: DesignStrings.Message_ConfirmSaveThisFormula,
                    buttonYes: DesignStrings.Message_ConfirmSaveThisFormula_Yes,
                    buttonNo: DesignStrings.Message_ConfirmSaveThisFormula_No
                );
        }

        /// <summary>
        /// Shows a warning task dialog and returns true only when Yes is chosen. No, which has the
        /// initial focus, and any other close return false and move focus back to the formula,
        /// first selecting selectTab if one is given.
        /// </summary>
        private Boolean ConfirmFormulaSave(String text, String info, String detail, String confirm, String buttonYes, String buttonNo, TabPage selectTab = null)
        {
            using (var taskDialog = new TelveTro.Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog())
            {
                taskDialog.Text = text;
                // ReSharper disable once LocalizableElement
                taskDialog.BoxIcon = TelveTro.Practice.Images.Loader.LoadImage("warning", ResourceLoader.ImageTypes.Default);
                taskDialog.InstructionText = info + "  " + confirm;
                taskDialog.DetailText = detail;
                taskDialog.TaskButtons = new[]
                {
                    new TelveTro.Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("yes") { Text = buttonYes },
                    new TelveTro.Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("no")  { Text = buttonNo, InitialFocus = true }
                };

                taskDialog.ShowDialog(this);
                if (taskDialog.TaskButtonResultKey == "yes")
                {
                    return true;
                }
            }
            if (selectTab != null)
            {
                _tabControl.SelectTab(selectTab);
            }
            _formulaTextBox.SetFocusAndCursorPosition();
            return false;
        }

        private void IfExpressionChanged(Object sender, EventArgs e)
        {
            _ifExpressionButtonsTimer.Restart();
        }

        /// <summary>
        /// Validates each of the four IF parts alone, then quotes or brackets plain typed text, and
        /// appends the combined IF expression as a single formula.
        /// </summary>
        private void IfExpressionApplyButton_Click(Object sender, EventArgs e)
        {
            if (_ifExpressionButtonsTimer.IsButtonEnabled(_ifExpressionApplyButton))
            {
                String errorMessage = StringFormatter.Format(DesignStrings.ErrorFormat_FormulaValidationFailed, DesignStrings.FormulaEditor_IfExpression);

                if (ValidateFormula(_ifExpressionSelectTextBox, errorMessage)
                    && ValidateFormula(_ifExpressionCriteriaTextBox, errorMessage)
                    && ValidateFormula(_ifExpressionThenTextBox, errorMessage)
                    && ValidateFormula(_ifExpressionElseTextBox, errorMessage))
                {
                    // Runs after validation and rewrites the boxes in place. Each pair is adjusted
                    // as a unit, so a typed literal takes a form that fits the other side of the
                    // comparison or result.
                    AdjustTextForIfExpressionPair(_ifExpressionSelectTextBox, _ifExpressionCriteriaTextBox);
                    AdjustTextForIfExpressionPair(_ifExpressionThenTextBox, _ifExpressionElseTextBox);

                    // Example: with select "[Qty]", operator " > " and criteria "5" bracketed to
                    // "[5]", the stripping yields "[IF(Qty > 5, ...)]". The operator strings
                    // already carry their surrounding spaces.
                    String formulaTextBox =
                        StringFormatter.Format(
                            "[IF({0}{1}{2}, {3}, {4})]",
                            StripBracketsForExactlyOneFormula(_ifExpressionSelectTextBox.Text),
                            _ifExpressionOperatorComboBox.SelectedItem as String,
                            StripBracketsForExactlyOneFormula(_ifExpressionCriteriaTextBox.Text),
                            StripBracketsForExactlyOneFormula(_ifExpressionThenTextBox.Text),
                            StripBracketsForExactlyOneFormula(_ifExpressionElseTextBox.Text)
                        );

                    // The result type is the shared type of the THEN and ELSE parts; if they
                    // differ, the expression is typed as String.
                    CustomFormulaDataType? firstDataType = _ifExpressionThenTextBox.DataTypeNotNull;
                    CustomFormulaDataType dataType = firstDataType == _ifExpressionElseTextBox.DataTypeNotNull
                        ? firstDataType.Value
                        : CustomFormulaDataType.String;
                    AppendFormula(formulaTextBox, dataType);
                }
            }
        }

        private void IfExpressionClearButton_Click(Object sender, EventArgs e)
        {
            if (_ifExpressionButtonsTimer.IsButtonEnabled(_ifExpressionClearButton))
            {
                // Index 0 is " = ", the first operator in the list that OnLoad binds.
                _ifExpressionOperatorComboBox.SelectedIndex = 0;
                _ifExpressionSelectTextBox.Text = String.Empty;
                _ifExpressionCriteriaTextBox.Text = String.Empty;
                _ifExpressionThenTextBox.Text = String.Empty;
                _ifExpressionElseTextBox.Text = String.Empty;
            }
        }

        private void ChartSeriesChanged(Object sender, EventArgs e)
        {
            UpdateButtonsForMainForm();
        }

        /// <summary>
        /// Leaving a series commits its formula first. On a validation failure the combo is moved
        /// back to the current series without raising this handler again, so the user stays on the
        /// invalid formula.
        /// </summary>
        private void ChartSeriesNameComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (!ValidateCurrentChartSeries())
            {
                Int32 index = _chartSeriesInfo.TextBoxList.IndexOf(_chartSeriesCurrentTextBox);

                _chartSeriesParametersPanel.SetChartSeriesCurrentSelection(this, index);
            }
            else
            {
                // The commit has succeeded, so the newly selected series becomes current and its
                // working text is loaded.
                _chartSeriesCurrentTextBox = _chartSeriesInfo.TextBoxList[_chartSeriesParametersPanel.SeriesIndex];
                ResetMainFormula(_chartSeriesCurrentTextBox.Text);
            }
        }

        private void AggregateFunctionChanged(Object sender, EventArgs e)
        {
            _aggregateFunctionButtonsTimer.Restart();
        }

        private void AggregateFunctionApplyButton_Click(Object sender, EventArgs e)
        {
            if (_aggregateFunctionButtonsTimer.IsButtonEnabled(_aggregateFunctionApplyButton))
            {
                String errorMessage = StringFormatter.Format(DesignStrings.ErrorFormat_FormulaValidationFailed, DesignStrings.FormulaEditor_AggregateFunction);

                // The raw text is validated first, then the text wrapped with the selected
                // aggregate parameters. A null result means the wrapped text failed, and nothing
                // is appended.
                if (ValidateFormula(_aggregateFunctionTextBox, errorMessage))
                {
                    String formulaTextBox = GetValidAggregateFunctionFormulaText(errorMessage, _aggregateFunctionTextBox.Text);

                    if (formulaTextBox != null)
                    {
                        AppendFormula(formulaTextBox, _aggregateFunctionTextBox.DataTypeNotNull);
                    }
                }
            }
        }

        private void AggregateFunctionClearButton_Click(Object sender, EventArgs e)
        {
            if (_aggregateFunctionButtonsTimer.IsButtonEnabled(_aggregateFunctionClearButton))
            {
                _aggregateFunctionTextBox.Text = String.Empty;
                _aggregateFunctionParametersPanel.ResetOriginalValues();
            }
        }

        /// <summary>
        /// Wraps a built expression in a synthetic tree node, with the text in DataKey and the type
        /// in Tag, so it follows the same insertion path as a real node into the main box.
        /// </summary>
        private void AppendFormula(String formulaText, CustomFormulaDataType dataType)
        {
            FormulaTextBox formulaTextBox = _formulaTextBox;

            var node = new UltraTreeNode { DataKey = formulaText };
            node.Tag = dataType;

            AppendFormula(formulaTextBox, node);
        }

        /// <summary>
        /// Inserts a node's formula into the given box after the validation gates. If an operator
        /// is pending, it joins the insert to the last item, otherwise it replaces the selection or
        /// inserts at the drop point. Any failed check shows an error and leaves the text
        /// unchanged.
        /// </summary>
        private void AppendFormula([NotNull] FormulaTextBox formulaTextBox, [NotNull] UltraTreeNode treeNode, DragEventArgs e = null)
        {
            // Applies any pending operator-button update now, so the update computed below is not
            // overwritten when the timer fires later.
            _operatorButtonsTimer.UpdateButtonsIfEnabled();

            String error = DesignStrings.Error_FormulaAppendFailed;

            String insertText = DesignerFieldSelectionTree.GetFormula(treeNode);

            if (DesignerFieldSelectionTree.IsCustomFormulaNode(treeNode) &&
                !ValidateFormulaText(formulaTextBox, error, insertText))
            {
                return;
            }

            // The aggregate box accepts only inserts that remain valid once wrapped with the
            // current aggregate parameters.
            if (formulaTextBox.IsAggregateFunctionTextBox && GetValidAggregateFunctionFormulaText(error, insertText) == null)
            {
                return;
            }

            String formulaText = formulaTextBox.Text;
            // Checks the combined text, so a referencing insert into a conventional formula, or
            // the reverse, is rejected before insertion.
            if (!formulaTextBox.IsValidFormulaMix(error, insertText + formulaText))
            {
                return;
            }

            // Every insertable node must carry its CustomFormulaDataType in Tag; the cast fails
            // otherwise.
            var dataType = (CustomFormulaDataType)treeNode.Tag;
            UpdateOperatorButtons(dataType);

            // Numeric chart inserts are wrapped with the series aggregate parameters unless they
            // already name an aggregate function. UpdateFormula later requires chart formulas to
            // contain one.
            if (IsChartSeries && dataType == CustomFormulaDataType.Numeric && !insertText.ContainsIgnoreCase("Aggregate Function"))
            {
                insertText = _chartSeriesParametersPanel.GetAggregateFunctionFormula(insertText);
            }

            Int32? insertCursorPosition = null;
            if (_operatorButtonSelected != null)
            {
                // Merges the operands into one bracketed expression. If the last item "[A]" counts
                // as a conventional formula, it becomes "[A" and the insert "[B]" becomes "B]",
                // giving "[A + B]". A plain last item "5" becomes "[5", giving "[5 + B]".
                // Referencing formulas are joined without merging.
                if (!CustomFormula.ContainsReferencingFormula(formulaText))
                {
                    String lastItem = formulaTextBox.LastFormulaItem;
                    Int32 lastLength = lastItem.Length;
                    lastItem = CustomFormula.ContainsConventionalFormula(lastItem)
                                   ? lastItem.Substring(0, lastItem.LastIndexOf("]", StringComparison.Ordinal))
                                   : "[" + lastItem;
                    formulaText = formulaText.Substring(0, formulaText.Length - lastLength) + lastItem;

                    insertText = insertText.Substring(1);
                }

                formulaText += " " + _operatorButtonSelected.Text + " " + insertText;
                _operatorButtonSelected = null;
            }
            else
            {
                Int32 insertPos = formulaTextBox.SelectionStart;
                Int32 length = formulaTextBox.SelectionLength;

                // For drops, the trailing space gives GetCharIndexFromPosition a character beyond
                // the old end, so a drop after the last character can resolve to the old length.
                // formulaText still holds the text without that space.
                if (e != null)
                {
                    formulaTextBox.Text += " ";

                    System.Drawing.Point dropPos = formulaTextBox.PointToClient(new System.Drawing.Point(e.X, e.Y));
                    insertPos = formulaTextBox.GetCharIndexFromPosition(dropPos);
                    length = 0;
                }

                formulaText = formulaText.Substring(0, insertPos) + insertText + formulaText.Substring(insertPos + length);
                insertCursorPosition = insertPos + insertText.Length;
            }

            try
            {
                _appendingFormula = true;
                formulaTextBox.Text = formulaText;
                formulaTextBox.SetFocusAndCursorPosition(insertCursorPosition);
            }
            finally
            {
                _appendingFormula = false;
            }
        }

        /// <summary>
        /// Restores every series to its saved formula and makes current the series whose name
        /// equals the original description. The combo is updated without raising its change
        /// handler.
        /// </summary>
        private void ResetChartSeriesFormulas()
        {
            for (Int32 index = 0; index < _chartSeriesInfo.TextBoxList.Count; index++)
            {
                TextBox textBox = _chartSeriesInfo.TextBoxList[index];
                textBox.Text = (String)textBox.Tag;

                if (textBox.Name == _formulaEditorData.OriginalDescription)
                {
                    _chartSeriesParametersPanel.SetChartSeriesCurrentSelection(this, index);
                    _chartSeriesCurrentTextBox = textBox;
                }
            }
        }

        private void ResetMainFormula(String originalFormula)
        {
            _formulaTextBox.Text = originalFormula;
            _formulaTextBox.SetFocusAndCursorPosition();
        }

        /// <summary>
        /// Shared by OnLoad and the Reset button. It restores the description and formula, then the
        /// summary or chart parameter panel for the modes that show one.
        /// </summary>
        private void ResetOriginalValues()
        {
            _descriptionUltraTextEditor.Text = GetOriginalDescription();
            ResetMainFormula(GetOriginalFormula());

            if (IsEditTextBox)
            {
                _summaryPropertyPanel.ResetOriginalValues(_formulaEditorData);
            }
            else if (IsChartSeries)
            {
                _chartSeriesParametersPanel.ResetOriginalValues();
            }
        }

        /// <summary>
        /// Re-derives the operator state from the last item of the formula. Text outside brackets
        /// is wrapped as a formula, and text the engine cannot parse counts as String, which
        /// disables the operators.
        /// </summary>
        private void UpdateButtonsForMainFormOperators()
        {
            String formula = _formulaTextBox.LastFormulaItem;
            formula = CustomFormula.ContainsConventionalFormula(formula) ? formula : "[" + formula + "]";

            try
            {
                UpdateOperatorButtons(PracticeFormulaUtility.GetFormulaDataType(formula, _designer.FormulaEngine, false));
            }
            catch (FormatException)
            {
                UpdateOperatorButtons(CustomFormulaDataType.String);
            }
        }

        /// <summary>
        /// Only Numeric enables arithmetic. A null or non-numeric type also cancels any pending
        /// operator.
        /// </summary>
        private void UpdateOperatorButtons(CustomFormulaDataType? dataType)
        {
            Boolean enable = dataType == CustomFormulaDataType.Numeric;

            if (!enable)
            {
                _operatorButtonSelected = null;
            }
            _operatorAddButton.Enabled = _operatorSubtractButton.Enabled = enable;
            _operatorMultiplyButton.Enabled = _operatorDivideButton.Enabled = enable;
        }

        /// <summary>
        /// Reset is enabled by any change from the originals. Add Custom needs both description and
        /// formula. OK depends on mode: chart and text box need any change, print-when needs a
        /// formula change, edit custom needs a change plus both texts, and add custom needs both
        /// texts.
        /// </summary>
        private void UpdateButtonsForMainForm()
        {
            Boolean enableByDescription = _descriptionUltraTextEditor.Text != GetOriginalDescription();
            Boolean enableByFormula = _formulaTextBox.Text != GetOriginalFormula();

            // "Tab1" covers the state beyond description and formula: the other series and the
            // series parameters for charts, or the summary settings for text boxes.
            Boolean tab1Changed =
                IsChartSeries ? ChartSeriesOtherForumulasChanged() || _chartSeriesParametersPanel.OriginalValuesChanged()
                : IsEditTextBox && _summaryPropertyPanel.OriginalValuesChanged(_formulaEditorData);

            Boolean enableByTab1 = enableByDescription || enableByFormula || tab1Changed;

            Boolean enableByFormulaText = _descriptionUltraTextEditor.Text.Length > 0 && _formulaTextBox.Text.Length > 0;

            _resetButton.Enabled = enableByTab1;

            _addCustomButton.Enabled = enableByFormulaText;

            _okButton.Enabled = IsChartSeries || IsEditTextBox
                                    ? enableByTab1
                                    : IsEditPrintWhen
                                        ? enableByFormula
                                        : IsEditCustom
                                            ? enableByTab1 && enableByFormulaText
                                            : enableByFormulaText;
        }

        private delegate Boolean CustomFormulaAction();

        /// <summary>
        /// Validation pipeline for any formula box. The checks run in order: reference/conventional
        /// mix, brace structure, obsolete compose variables, engine validation, non-null data type,
        /// and then mode rules for the main box. Passing normalizes the text, and
        /// customFormulaAction, if given, saves it. Returns false after an error has been shown.
        /// </summary>
        private Boolean UpdateFormula(FormulaTextBox formulaTextBox, String errorMessage, CustomFormulaAction customFormulaAction)
        {
            String formulaText = formulaTextBox.Text;

            if (!formulaTextBox.IsValidFormulaMix(errorMessage, formulaText))
            {
                return false;
            }

            // Starts as the raw text. ValidateReferencingFormula rewrites it with references
            // replaced so that print-when conditions can be evaluated.
            String evaluateTextForPrintWhen = formulaText;

            if (CustomFormula.ContainsReferencingFormula(formulaText))
            {
                String formulaError = ValidateReferencingFormula(formulaText, ref evaluateTextForPrintWhen);
                if (formulaError != null)
                {
                    return formulaTextBox.HandleFormulaError(errorMessage, formulaError);
                }
            }

            if (PracticeFormulaUtility.ContainsAnyComposeVariable(formulaText, _designer.FormulaEngine))
            {
                String error = StringFormatter.Format(
                    DesignStrings.ErrorFormat_FormulaInvalidObsoleteVariables,
                    new[]
                    {
                        "[Compose Description]",
                        "[Compose Sort]"
                    }
                );

                return formulaTextBox.HandleFormulaError(errorMessage, error);
            }

            if (!ValidateFormulaText(formulaTextBox, errorMessage, formulaText))
            {
                return false;
            }

            if (formulaTextBox.DataType == null)
            {
                return formulaTextBox.HandleFormulaError(errorMessage, DesignStrings.Error_FormulaInvalidDataType);
            }

            // Tab boxes end here after the type checks. A save action is allowed only for the main
            // box, and passing one for any other box throws.
            if (!formulaTextBox.IsMainFormulaTextBox)
            {
                if (customFormulaAction != null)
                {
                    throw new ArgumentOutOfRangeException("customFormulaAction");
                }
                return true;
            }

            // Print-when must evaluate to a value that ConvertFormulaValueToBoolean can turn into
            // true or false; otherwise the condition is rejected.
            if (IsEditPrintWhen)
            {
                Object value = _designer.FormulaEngine.EvaluateText(evaluateTextForPrintWhen);

                if (CustomFormula.ConvertFormulaValueToBoolean(value) == null)
                {
                    return formulaTextBox.HandleFormulaError(errorMessage, DesignStrings.Error_FormulaInvalidNotTrueOrFalse);
                }
            }
            else if (IsChartSeries)
            {
                if (!PracticeFormulaUtility.FormulaIsNumericDataType(formulaText, _designer.FormulaEngine, false) ||
                    !formulaText.ContainsIgnoreCase("Aggregate Function"))
                {
                    return formulaTextBox.HandleFormulaError(errorMessage, DesignStrings.Error_FormulaInvalidAggregateValue);
                }
            }
            else
            {
                // Covers the text box and custom modes: an IF whose branches have mixed data types
                // is saved only after the user confirms.
                if (PracticeFormula.ContainsIfVariableWithMixedDataTypes(formulaText, _designer.FormulaEngine) &&
                    !ConfirmFormulaSaveForReportQueryPerformance(
                        DesignStrings.Message_ReportQueryPerformance_MixedTypesInfo,
                        DesignStrings.Message_ReportQueryPerformance_MixedTypesDetail
                    )
                   )
                {
                    return false;
                }
            }

            String normalizedText = PracticeFormulaUtility.NormalizeTextWithFormulas(formulaText, _designer.FormulaEngine, false);
            // Confirmation is asked only when the normalized text is over 3600 characters and
            // still contains a conventional formula.
            if (normalizedText.Length > 3600 &&
                CustomFormula.ContainsConventionalFormula(normalizedText) &&
                !ConfirmFormulaSaveForReportQueryPerformance(
                    DesignStrings.Message_ReportQueryPerformance_LongFormulaInfo,
                    DesignStrings.Message_ReportQueryPerformance_LongFormulaDetail
                )
               )
            {
                return false;
            }
            // The normalized text is written before the action runs, so a custom formula is saved
            // in normalized form. Without an action the normalized text stays in the box, and OK
            // stores it.
            formulaTextBox.Text = normalizedText;

            if (customFormulaAction != null)
            {
                // After the save attempt the box shows the user's original text again. A failed
                // save moves focus to the description, where a failure is presumably reported.
                Boolean rc = customFormulaAction();
                formulaTextBox.Text = formulaText;
                if (!rc)
                {
                    _descriptionUltraTextEditor.Focus();
                    return false;
                }

                _refreshDesignerFieldSelectionTree = true;
            }
            return true;
        }

        /// <summary>
        /// Saves over the custom formula that is currently selected in the designer, using the
        /// truncated description and the data type of the normalized text.
        /// </summary>
        private Boolean UpdateCustomFormula()
        {
            return
                UpdateFormula(
                    _formulaTextBox,
                    DesignStrings.Error_CustomFormulaUpdateFailed,
                    () => _fieldSelectionTree.UpdateCustomFormula(
                            _designer.FieldSelectionTree_GetCurrentCustomFormulaKey(),
                            GetCustomFormulaDescription(),
                            _formulaTextBox.Text,
                            _formulaTextBox.DataTypeNotNull
                    )
                );
        }

        /// <summary>
        /// addTreeNode is true from the Add Custom button, which adds a tree node, and false when
        /// OK saves in add mode.
        /// </summary>
        private Boolean AddCustomFormula(Boolean addTreeNode)
        {
            return
                UpdateFormula(
                    _formulaTextBox,
                    DesignStrings.Error_CustomFormulaAddFailed,
                    () => _fieldSelectionTree.AddCustomFormula(
                            addTreeNode,
                            GetCustomFormulaDescription(),
                            _formulaTextBox.Text,
                            _formulaTextBox.DataTypeNotNull
                    )
                );
        }

        private Boolean ValidateCurrentChartSeries()
        {
            // A chart series may be left empty; only non-empty text must pass main validation
            // before it is written into the current series box.
            if (_formulaTextBox.Text.Length == 0 || ValidateMainFormula())
            {
                _chartSeriesCurrentTextBox.Text = _formulaTextBox.Text;
                return true;
            }
            return false;
        }

        private Boolean ValidateMainFormula()
        {
            String errorMessage = StringFormatter.Format(DesignStrings.ErrorFormat_FormulaUpdateFailed, FormulaEditTypeDescription);
            return ValidateFormula(_formulaTextBox, errorMessage);
        }

        private Boolean ValidateFormula(FormulaTextBox formulaTextBox, String errorMessage)
        {
            return UpdateFormula(formulaTextBox, errorMessage, null);
        }

        private Boolean ValidateFormulaText(FormulaTextBox formulaTextBox, String errorMessage, String formulaText)
        {
            String formulaError = _designer.ValidateTextWithFormulas(formulaText);

            return formulaError == null || formulaTextBox.HandleFormulaError(errorMessage, formulaError);
        }

        /// <summary>
        /// Checks {section.control} references and returns an error text, or null when they are
        /// valid. On success the print-when evaluation text has each reference replaced and is
        /// wrapped in brackets.
        /// </summary>
        private String ValidateReferencingFormula(String formulaText, ref String evaluateTextForPrintWhen)
        {
            List<Int32> braceOpenList = GetReferencingFormulaBraceIndexList(formulaText, openBrace: true);
            List<Int32> braceCloseList = GetReferencingFormulaBraceIndexList(formulaText, openBrace: false);

            // Braces must pair in order without nesting. "{a}{b}" gives opens [0,3] and closes
            // [2,5], which passes. "{a{b}}" gives opens [0,2] and closes [4,5], where the second
            // open comes before the first close, so it fails as a missing close brace.
            if (braceOpenList.Count != braceCloseList.Count)
            {
                return DesignStrings.Error_ReferencingFormulaMissingMatchingBraces;
            }
            for (Int32 index = 0; index < braceOpenList.Count; index++)
            {
                if (braceOpenList[index] > braceCloseList[index])
                {
                    return DesignStrings.Error_ReferencingFormulaMissingOpenBrace;
                }
                if (index + 1 < braceOpenList.Count && braceOpenList[index + 1] < braceCloseList[index])
                {
                    return DesignStrings.Error_ReferencingFormulaMissingCloseBrace;
                }
            }

            // A text box output may not reference any of the boxes being edited, which would make
            // it depend on itself.
            if (IsEditTextBox)
            {
                foreach (TextBox textBox in _textBoxSelections)
                {
                    String sectionDotControl = textBox.SectionNameDotControlName();
                    if (formulaText.Contains("{" + sectionDotControl + "}"))
                    {
                        return StringFormatter.Format(DesignStrings.ErrorFormat_ReferencedControlReferencesItself, sectionDotControl);
                    }
                }
            }

            String formula = formulaText;
            Int32 i = formula.IndexOf(@"{", StringComparison.Ordinal);
            String controlName = null;
            String sectionName = null, labelName = null;
            // Processes references one at a time. Each validated reference is removed from the
            // working copy, so the next IndexOf finds the following one; the loop ends when no '{'
            // remains.
            while (i >= 0)
            {
                CustomFormula.GetReferencedNames(formula, i, out controlName, out sectionName, out labelName);

                Section section = _designer.Report.Sections[sectionName];

                TextBox textBox = ReportUtility.GetTextBoxFromSection(section, labelName);
                if (textBox == null)
                {
                    if (controlName.Contains(" "))
                    {
                        return DesignStrings.Error_ReferencingFormulaCannotHaveSpaces;
                    }
                    // An empty name or a lone "." means no control was named, so the general
                    // message is used instead of one that names the control.
                    return controlName.Length == 0 || controlName == "."
                               ? DesignStrings.Error_ReferencingFormulaIsNotATextBox
                               : StringFormatter.Format(DesignStrings.ErrorFormat_ReferencedControlIsNotATextBox, controlName);
                }

                if (IsEditPrintWhen && _controlSectionNameForPrintWhenReferencingFormula != section.Name)
                {
                    return StringFormatter.Format(DesignStrings.ErrorFormat_ReferencedControlNotInSameSection, controlName);
                }

                // Each validated reference is replaced with 1.23 in the text that UpdateFormula
                // evaluates for print-when.
                evaluateTextForPrintWhen = evaluateTextForPrintWhen.Replace("{" + controlName + "}", "1.23");

                formula = formula.Replace("{" + controlName + "}", String.Empty);
                i = formula.IndexOf(@"{", StringComparison.Ordinal);
            }
            evaluateTextForPrintWhen = "[" + evaluateTextForPrintWhen + "]";
            return null;
        }

        /// <summary>
        /// No summary type means no conflict. Otherwise the user confirms keeping an aggregate
        /// function inside a summary, or confirms clearing the summary settings of the first text
        /// box the new data would clear. Either prompt returns the user's answer.
        /// </summary>
        private Boolean ValidateSummaryProperties()
        {
            if (_summaryPropertyPanel.Type == SummaryType.None)
            {
                return true;
            }

            if (PracticeFormulaUtility.ContainsAggregateFunctionVariable(_formulaTextBox.Text, _designer.FormulaEngine))
            {
                return
                    ConfirmFormulaSave(
                        text:    DesignStrings.Message_ReportQueryAccuracy,
                        info:    DesignStrings.Message_ReportQueryAccuracy_Info,
                        detail:  DesignStrings.Message_ReportQueryAccuracy_Detail,
                        confirm: DesignStrings.Message_ConfirmKeepTheseSettings,
                        buttonYes: DesignStrings.Message_ConfirmKeepTheseSettings_Yes,
                        buttonNo: DesignStrings.Message_ConfirmKeepTheseSettings_No,
                        selectTab: _summaryPropertyTabPage
                    );
            }

            foreach (TextBox textBox in _textBoxSelections)
            {
                if (_formulaEditorData.DoesNewDataClearSummaryProperties(textBox, _designer.FormulaEngine))
                {
                    return
                        ConfirmFormulaSave(
                            text:    DesignStrings.Message_InvalidSummaryProperties,
                            info:    DesignStrings.Message_InvalidSummaryProperties_Info,
                            detail:  DesignStrings.Message_InvalidSummaryProperties_Detail,
                            confirm: DesignStrings.Message_ConfirmClearSummaryProperties,
                            buttonYes: DesignStrings.Message_ConfirmClearSummaryProperties_Yes,
                            buttonNo: DesignStrings.Message_ConfirmClearSummaryProperties_No,
                            selectTab: _summaryPropertyTabPage
                        );
                }
            }

            return true;
        }

        /// <summary>
        /// Apply needs a select expression. Clear is enabled when any IF input differs from its
        /// empty state, including an operator other than the first.
        /// </summary>
        private void UpdateButtonsForIfExpressionTab()
        {
            var clear    = _ifExpressionSelectTextBox.Text.Length > 0;
            var textBoxes = _ifExpressionCriteriaTextBox.Text.Length > 0 || _ifExpressionThenTextBox.Text.Length > 0 || _ifExpressionElseTextBox.Text.Length > 0;

            _ifExpressionApplyButton.Enabled = clear;
            _ifExpressionClearButton.Enabled = clear || _ifExpressionOperatorComboBox.SelectedIndex > 0 || textBoxes;
        }

        /// <summary>
        /// Apply needs aggregate text. Clear is enabled when there is text or when the parameters
        /// differ from their originals.
        /// </summary>
        private void UpdateButtonsForAggregateFunctionTab()
        {
            var clear = _aggregateFunctionTextBox.Text.Length > 0;

            _aggregateFunctionApplyButton.Enabled = clear;
            _aggregateFunctionClearButton.Enabled = clear || _aggregateFunctionParametersPanel.OriginalValuesChanged();
        }

        private String GetValidAggregateFunctionFormulaText(String errorMessage, String summaryFormula)
        {
            var formulaText = _aggregateFunctionParametersPanel.GetAggregateFunctionFormula(summaryFormula);

            return !ValidateFormulaText(_aggregateFunctionTextBox, errorMessage, formulaText)
                       ? null
                       : formulaText;
        }

        /// <summary>
        /// Cuts the description to the stored column precision, because the editor's MaxLength can
        /// be larger (32767 in text box mode).
        /// </summary>
        private String GetCustomFormulaDescription()
        {
            return _descriptionUltraTextEditor.Text.Substring(0, Math.Min(_descriptionUltraTextEditor.Text.Length, CustomFormulaEntity.Description.Precision));
        }

        /// <summary>
        /// Chart series have no description of their own, so their original is empty;
        /// OriginalDescription names the current series instead.
        /// </summary>
        private String GetOriginalDescription()
        {
            return IsChartSeries
                       ? String.Empty
                       : _formulaEditorData.OriginalDescription;
        }

        private String GetOriginalFormula()
        {
            return IsChartSeries
                       ? (String)_chartSeriesCurrentTextBox.Tag
                       : _formulaEditorData.OriginalFormula;
        }

        /// <summary>
        /// With only one series there are no others to compare. Otherwise it reports any
        /// non-current series whose working text differs from its saved Tag.
        /// </summary>
        private Boolean ChartSeriesOtherForumulasChanged()
        {
            return _chartSeriesInfo.TextBoxList.Count > 1
                   && _chartSeriesInfo.TextBoxList.Any(textBox => !ReferenceEquals(textBox, _chartSeriesCurrentTextBox) && textBox.Text != (String)textBox.Tag);
        }

        /// <summary>
        /// Returns every ordinal position of '{' or '}' in ascending order; "{a}{b}" gives [0,3]
        /// for opens and [2,5] for closes.
        /// </summary>
        private static List<Int32> GetReferencingFormulaBraceIndexList(String formulaText, Boolean openBrace)
        {
            var indexList = new List<Int32>();
            Int32 index = 0;

            while (index < formulaText.Length)
            {
                Int32 i = formulaText.IndexOf(openBrace ? @"{" : @"}", index, StringComparison.Ordinal);
                if (i == -1)
                {
                    break;
                }
                indexList.Add(i);
                index = i + 1;
            }
            return indexList;
        }

        /// <summary>
        /// Turns plain typed text into a formula. When both sides are plain, both become bare
        /// values "[x]" only if both look like numbers or booleans, otherwise both are quoted: "5"
        /// and "abc" become "[\"5\"]" and "[\"abc\"]". When only one side is plain, the other
        /// side's data type decides.
        /// </summary>
        private static void AdjustTextForIfExpressionPair(FormulaTextBox formulaTextBox1, FormulaTextBox formulaTextBox2)
        {
            Boolean canBeAdjusted1 = IfExpressionTextCanBeAdjusted(formulaTextBox1.Text);
            Boolean canBeAdjusted2 = IfExpressionTextCanBeAdjusted(formulaTextBox2.Text);

            if (!canBeAdjusted1 && !canBeAdjusted2)
            {
                return;
            }

            Boolean shouldBeValue1 = IfExpressionTextShouldBeValue(formulaTextBox1.Text, canBeAdjusted1);
            Boolean shouldBeValue2 = IfExpressionTextShouldBeValue(formulaTextBox2.Text, canBeAdjusted2);

            if (canBeAdjusted1 && canBeAdjusted2)
            {
                Boolean shouldBeValue = shouldBeValue1 && shouldBeValue2;
                formulaTextBox1.Text = StringFormatter.Format(shouldBeValue ? "[{0}]" : "[\"{0}\"]", formulaTextBox1.Text);
                formulaTextBox2.Text = StringFormatter.Format(shouldBeValue ? "[{0}]" : "[\"{0}\"]", formulaTextBox2.Text);
            }
            else
            {
                FormulaTextBox canChangeTextBox = canBeAdjusted1 ? formulaTextBox1 : formulaTextBox2;
                FormulaTextBox otherTextBox     = canBeAdjusted1 ? formulaTextBox2 : formulaTextBox1;

                Boolean shouldBeValue = otherTextBox.ShouldBeValue(canBeAdjusted1 ? shouldBeValue1 : shouldBeValue2);
                canChangeTextBox.Text = StringFormatter.Format(shouldBeValue ? "[{0}]" : "[\"{0}\"]", canChangeTextBox.Text);
            }
        }

        /// <summary>
        /// Text is adjustable only if it has no conventional formula and no double quote, that is,
        /// a bare literal typed by the user.
        /// </summary>
        private static Boolean IfExpressionTextCanBeAdjusted(String formulaText)
        {
            return !CustomFormula.ContainsConventionalFormula(formulaText) && !formulaText.Contains("\"");
        }

        /// <summary>
        /// TRUE and FALSE in any case, and anything that parses as a decimal, count as values;
        /// other adjustable text is quoted as a string.
        /// </summary>
        private static Boolean IfExpressionTextShouldBeValue(String formulaText, Boolean canBeAdjusted)
        {
            return canBeAdjusted &&
                   (formulaText.EqualsIgnoreCase("TRUE") || formulaText.EqualsIgnoreCase("FALSE") || formulaText.TryParseToDecimal(out Decimal _));
        }

        #endregion

        #region private properties

        private Boolean IsEditTextBox        { get { return _formulaEditType == FormulaEditType.EditTextBox; } }
        private Boolean IsEditPrintWhen      { get { return _formulaEditType == FormulaEditType.EditPrintWhen; } }
        private Boolean IsEditCustom         { get { return _formulaEditType == FormulaEditType.EditCustom; } }
        private Boolean IsAddCustom          { get { return _formulaEditType == FormulaEditType.AddCustom; } }
        private Boolean IsChartSeries        { get { return _formulaEditType == FormulaEditType.ChartSeries; } }
        /// <summary>
        /// These modes edit a report control and need a ReportControlInfo; the custom add and edit
        /// modes do not.
        /// </summary>
        private Boolean IsReportControlEdit  { get { return IsEditTextBox || IsEditPrintWhen || IsChartSeries; } }

        /// <summary>
        /// Referencing formulas are allowed for text box outputs, and for print-when only when the
        /// control's section is known.
        /// </summary>
        private Boolean AllowReferencingFormulas {
            get
            {
                return IsEditTextBox || (IsEditPrintWhen && _controlSectionNameForPrintWhenReferencingFormula != null);
            }
        }

        /// <summary>
        /// Both custom modes fall through to the custom description.
        /// </summary>
        private String FormulaEditTypeDescription {
            get
            {
                return IsEditTextBox ? DesignAttributeResourceManager.GetString("DisplayName_OutputValue", "")
                    : IsEditPrintWhen ? DesignAttributeResourceManager.GetString("DisplayName_PrintWhen", "")
                    : IsChartSeries ? DesignStrings.FormulaEditor_ChartSeries
                    : DesignStrings.FormulaEditor_Custom; // add custom formula
            }
        }

        #endregion

        /// <summary>
        /// Debounces button refreshes. Enabled doubles as a pending flag: Restart sets it and
        /// pushes the tick 333 ms out, and the first tick or UpdateButtonsIfEnabled call clears it
        /// and runs the update once.
        /// </summary>
        internal class ButtonsTimer : System.Windows.Forms.Timer
        {
            private readonly MethodInvoker _updateButtons;

            internal ButtonsTimer(IContainer container, MethodInvoker updateButtons)
                : base(container)
            {
                Interval = 333;
                Tick += Timer_Tick;
                _updateButtons = updateButtons;
            }

            private void Timer_Tick(Object sender, EventArgs e)
            {
                UpdateButtonsIfEnabled();
            }

            internal void UpdateButtonsIfEnabled()
            {
                // Clearing Enabled before calling the update stops the timer, so the update does
                // not run again until the next Restart.
                if (Enabled)
                {
                    Enabled = false;
                    _updateButtons();
                }
            }

            internal void Restart()
            {
                // Setting Enabled and then calling Stop and Start restarts the interval, so
                // continuous typing delays the update until input pauses.
                Enabled = true;
                Stop();
                Start();
            }

            /// <summary>
            /// Applies any pending update first, so click handlers act on current button state and
            /// not on state left over from before the last keystroke.
            /// </summary>
            internal Boolean IsButtonEnabled(Button button)
            {
                UpdateButtonsIfEnabled();
                return button.Enabled;
            }
        }

        /// <summary>
        /// Aggregate parameters panel with an extra series-name combo. Picking a series switches
        /// the main box to that series' formula.
        /// </summary>
        private class ChartSeriesParametersPanel : DesignerSummaryParametersPanel
        {
            private CaptionLabel _chartSeriesNameLabel;
            private ComboBox _chartSeriesNameComboBox;

            public ChartSeriesParametersPanel()
            {
                InitializeComponent();
            }

            private void InitializeComponent()
            {
                this._chartSeriesNameLabel = new CaptionLabel();
                this._chartSeriesNameComboBox = new System.Windows.Forms.ComboBox();
                this.SuspendLayout();
                // 
                // _chartSeriesNameLabel
                // 
                this._chartSeriesNameLabel.AutoSize = true;
                this._chartSeriesNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                this._chartSeriesNameLabel.Location = new System.Drawing.Point(0, 0);
                this._chartSeriesNameLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 3);
                this._chartSeriesNameLabel.Name = "_chartSeriesNameLabel";
                this._chartSeriesNameLabel.Size = new System.Drawing.Size(126, 21);
                this._chartSeriesNameLabel.TabIndex = 0;
                // 
                // _chartSeriesNameComboBox
                // 
                this._chartSeriesNameComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
                this._chartSeriesNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this._chartSeriesNameComboBox.Location = new System.Drawing.Point(130, 0);
                this._chartSeriesNameComboBox.Margin = new System.Windows.Forms.Padding(0);
                this._chartSeriesNameComboBox.Name = "_chartSeriesNameComboBox";
                this._chartSeriesNameComboBox.Size = new System.Drawing.Size(67, 21);
                this._chartSeriesNameComboBox.TabIndex = 1;
                AdjustForChartSeries(_chartSeriesNameLabel, _chartSeriesNameComboBox);
                this.Size = new System.Drawing.Size(416, 48);
                this.ResumeLayout(false);
            }

            public override void PerformTranslation()
            {
                base.PerformTranslation();
                _chartSeriesNameLabel.Text = DesignStrings.FormulaEditor_SeriesName;
            }

            /// <summary>
            /// Lists the series by text box name, then restores all series formulas and selects the
            /// current one before the base panel initialises with the editor's change callback.
            /// </summary>
            internal void Initialize(DesignerFormulaEditorForm editor)
            {
                _chartSeriesNameComboBox.DataSource = editor._chartSeriesInfo.TextBoxList.Select(textBox => textBox.Name).ToList();

                editor.ResetChartSeriesFormulas();
                Initialize(editor._designer.FormulaEngine, editor.ChartSeriesChanged);
            }

            /// <summary>
            /// The change handler is removed during the assignment, so a programmatic selection
            /// does not trigger validation. It is added again afterwards, and this method is the
            /// only place that subscribes it.
            /// </summary>
            internal void SetChartSeriesCurrentSelection(DesignerFormulaEditorForm editor, Int32 selectedIndex)
            {
                _chartSeriesNameComboBox.SelectedIndexChanged -= editor.ChartSeriesNameComboBox_SelectedIndexChanged;
                _chartSeriesNameComboBox.SelectedIndex = selectedIndex;
                _chartSeriesNameComboBox.SelectedIndexChanged += editor.ChartSeriesNameComboBox_SelectedIndexChanged;
            }

            internal Int32 SeriesIndex { get { return _chartSeriesNameComboBox.SelectedIndex; } }
        }

        /// <summary>
        /// Formula input box that knows its editor. Initialize must be called before any member
        /// that uses _editor.
        /// </summary>
        private class FormulaTextBox : System.Windows.Forms.TextBox
        {
            private DesignerFormulaEditorForm _editor;

            internal void Initialize(DesignerFormulaEditorForm editor)
            {
                _editor = editor;
                // Keeps the selection visible while focus is in a tree, so users can see where a
                // double-clicked item will be inserted.
                HideSelection = false;
            }

            /// <summary>
            /// With no position given, the cursor goes to the end of the text.
            /// </summary>
            internal void SetFocusAndCursorPosition(Int32? cursorPosition = null)
            {
                Focus();
                SelectionLength = 0;
                SelectionStart = cursorPosition ?? Text.Length;
            }

            /// <summary>
            /// Always returns false, so validation paths can return its result directly after the
            /// error is shown.
            /// </summary>
            internal Boolean HandleFormulaError(String errorMessage, String formulaError)
            {
                ReportUtility.ShowErrorMessageBox(_editor, PracticeFormula.FormatError(errorMessage, formulaError, Formatter.CurrentUICulture));
                SetFocusAndCursorPosition();
                return false;
            }

            /// <summary>
            /// Referencing formulas are allowed only in the main box and only when the mode permits
            /// them, and they may never be combined with conventional formulas in the same text.
            /// </summary>
            internal Boolean IsValidFormulaMix(String errorMessage, String formulaText)
            {
                if (CustomFormula.ContainsReferencingFormula(formulaText))
                {
                    Boolean isMain = IsMainFormulaTextBox;
                    if (!isMain || !_editor.AllowReferencingFormulas)
                    {
                        String type = isMain                    ? _editor.FormulaEditTypeDescription
                                    : IsAggregateFunctionTextBox ? DesignStrings.FormulaEditor_AggregateFunction
                                    : DesignStrings.FormulaEditor_IfExpression;

                        return HandleFormulaError(errorMessage, StringFormatter.Format(DesignStrings.ErrorFormat_FormulaInvalidContainsReferencing, type));
                    }

                    if (CustomFormula.ContainsConventionalFormula(formulaText))
                    {
                        return HandleFormulaError(errorMessage, DesignStrings.Error_FormulaInvalidMixesReferencing);
                    }
                }
                return true;
            }

            /// <summary>
            /// A literal counts as a value only if it looks like one and this box is not a String
            /// formula, or its single parsed formula is numeric.
            /// </summary>
            internal Boolean ShouldBeValue(Boolean shouldBeValue)
            {
                return shouldBeValue &&
                       (DataType != CustomFormulaDataType.String ||
                        PracticeFormulaUtility.SingleParsedFormulaIsNumericDataType(Text, _editor._designer.FormulaEngine));
            }

            internal Boolean IsMainFormulaTextBox               { get { return ReferenceEquals(this, _editor._formulaTextBox); } }
            internal Boolean IsAggregateFunctionTextBox         { get { return ReferenceEquals(this, _editor._aggregateFunctionTextBox); } }
            /// <summary>
            /// Asks the formula engine each time it is read, so it always reflects the current
            /// text.
            /// </summary>
            internal CustomFormulaDataType? DataType             { get { return PracticeFormulaUtility.GetFormulaDataType(Text, _editor._designer.FormulaEngine, false); } }

            /// <summary>
            /// For callers that have already validated the type; it throws
            /// InvalidOperationException when the engine returns no type.
            /// </summary>
            internal CustomFormulaDataType DataTypeNotNull
            {
                get
                {
                    CustomFormulaDataType? dataType = DataType;
                    if (dataType == null)
                    {
                        throw new InvalidOperationException();
                    }
                    return dataType.Value;
                }
            }

            /// <summary>
            /// Returns the trailing operand. Text after the last ']' wins ("[A] + 5" gives " + 5");
            /// otherwise the result runs from the last '[' ("[A] + [B]" gives "[B]"), and text with
            /// no brackets is returned whole.
            /// </summary>
            internal String LastFormulaItem
            {
                get
                {
                    String formulaText = Text;
                    Int32 index1 = formulaText.LastIndexOf("[", StringComparison.Ordinal);
                    Int32 index2 = formulaText.LastIndexOf("]", StringComparison.Ordinal);
                    String rightOfLastClosingBracket = formulaText.Length == index2 + 1 ? String.Empty : formulaText.Substring(index2 + 1);
                    return rightOfLastClosingBracket.Length > 0
                               ? rightOfLastClosingBracket
                               : index1 != -1
                                     ? formulaText.Substring(index1)
                                     : formulaText;
                }
            }
        }

        /// <summary>
        /// Carries the report context for a report-control edit: the selected or series text boxes,
        /// plus the group level and sections used for defaults and reference checks.
        /// </summary>
        internal class ReportControlInfo
        {
            private readonly List<TextBox> _textBoxList;

            [NotNull]
            internal List<TextBox> TextBoxList { get { return _textBoxList; } }

            internal Int32 ChartControlGroupLevel { get; set; }

            internal Section PrintWhenControlSection { get; set; }
            internal Section PrintWhenDefaultSection { get; set; }

            internal ReportControlInfo()
                : this(textBoxList: new List<TextBox>())
            {
            }

            internal ReportControlInfo([NotNull] List<TextBox> textBoxList)
            {
                if (textBoxList == null)
                {
                    throw new ArgumentNullException("textBoxList");
                }
                _textBoxList = textBoxList;
            }

            /// <summary>
            /// Throws InvalidOperationException on an empty list. Show calls it before reading the
            /// first text box or binding the series list.
            /// </summary>
            internal void VerifyTextBoxListCount()
            {
                if (_textBoxList.Count == 0)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
