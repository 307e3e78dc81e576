using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Resources.Reports;
using DataVariables = TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.Practice.Reports.Design
	{
	internal class DesignerSummaryParametersPanel : UserControl, ITranslator
		{
		/// <summary>
		/// Grouping index that ResetOriginalValues selects and OriginalValuesChanged compares
		/// against. Initialize passes it through ChartControlOptions.AdjustGroupLevel before using
		/// it.
		/// </summary>
		private int _defaultGroupLevel;
		private TableLayoutPanel _tableLayoutPanel;
		private CaptionLabel _summaryFunctionLabel;
		private ComboBox _summaryFunctionComboBox;
		private CaptionLabel _summaryGroupingLabel;
		private ComboBox _summaryGroupingComboBox;
		private CaptionUltraCheckEditor _detailLine2CheckBox;

		#region Component Designer generated code

		private void InitializeComponent()
			{
			_tableLayoutPanel = new TableLayoutPanel();
			_summaryFunctionLabel = new CaptionLabel();
			_summaryFunctionComboBox = new ComboBox();
			_summaryGroupingLabel = new CaptionLabel();
			_summaryGroupingComboBox = new ComboBox();
			_detailLine2CheckBox = new CaptionUltraCheckEditor();
			_tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)_detailLine2CheckBox).BeginInit();
			SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.AutoSize = true;
			_tableLayoutPanel.ColumnCount = 2;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_tableLayoutPanel.Controls.Add(_summaryFunctionLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(_summaryFunctionComboBox, 1, 0);
			_tableLayoutPanel.Controls.Add(_summaryGroupingLabel, 0, 1);
			_tableLayoutPanel.Controls.Add(_summaryGroupingComboBox, 1, 1);
			_tableLayoutPanel.Controls.Add(_detailLine2CheckBox, 0, 2);
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel.Margin = new Padding(0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.RowCount = 3;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			_tableLayoutPanel.Size = new System.Drawing.Size(184, 72);
			_tableLayoutPanel.TabIndex = 0;
			// 
			// _summaryFunctionLabel
			// 
			_summaryFunctionLabel.AutoSize = true;
			_summaryFunctionLabel.Dock = DockStyle.Fill;
			_summaryFunctionLabel.Location = new System.Drawing.Point(0, 0);
			_summaryFunctionLabel.Margin = new Padding(0, 0, 4, 3);
			_summaryFunctionLabel.Name = "_summaryFunctionLabel";
			_summaryFunctionLabel.Size = new System.Drawing.Size(123, 21);
			_summaryFunctionLabel.TabIndex = 0;
			// 
			// _summaryFunctionComboBox
			// 
			_summaryFunctionComboBox.Dock = DockStyle.Fill;
			_summaryFunctionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_summaryFunctionComboBox.Location = new System.Drawing.Point(127, 0);
			_summaryFunctionComboBox.Margin = new Padding(0);
			_summaryFunctionComboBox.Name = "_summaryFunctionComboBox";
			_summaryFunctionComboBox.Size = new System.Drawing.Size(57, 21);
			_summaryFunctionComboBox.TabIndex = 1;
			// 
			// _summaryGroupingLabel
			// 
			_summaryGroupingLabel.AutoSize = true;
			_summaryGroupingLabel.Dock = DockStyle.Fill;
			_summaryGroupingLabel.Location = new System.Drawing.Point(0, 24);
			_summaryGroupingLabel.Margin = new Padding(0, 0, 4, 3);
			_summaryGroupingLabel.Name = "_summaryGroupingLabel";
			_summaryGroupingLabel.Size = new System.Drawing.Size(123, 21);
			_summaryGroupingLabel.TabIndex = 2;
			// 
			// _summaryGroupingComboBox
			// 
			_summaryGroupingComboBox.Dock = DockStyle.Fill;
			_summaryGroupingComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_summaryGroupingComboBox.Location = new System.Drawing.Point(127, 24);
			_summaryGroupingComboBox.Margin = new Padding(0);
			_summaryGroupingComboBox.Name = "_summaryGroupingComboBox";
			_summaryGroupingComboBox.Size = new System.Drawing.Size(57, 21);
			_summaryGroupingComboBox.TabIndex = 3;
			// 
			// _detailLine2CheckBox
			// 
			_detailLine2CheckBox.AutoSize = true;
			_tableLayoutPanel.SetColumnSpan(_detailLine2CheckBox, 2);
			_detailLine2CheckBox.Dock = DockStyle.Fill;
			_detailLine2CheckBox.Location = new System.Drawing.Point(0, 48);
			_detailLine2CheckBox.Margin = new Padding(0);
			_detailLine2CheckBox.Name = "_detailLine2CheckBox";
			_detailLine2CheckBox.Size = new System.Drawing.Size(184, 24);
			_detailLine2CheckBox.TabIndex = 4;
			// 
			// DesignerSummaryParametersPanel
			// 
			AutoSize = true;
			Controls.Add(_tableLayoutPanel);
			Margin = new Padding(0);
			Name = "DesignerSummaryParametersPanel";
			Size = new System.Drawing.Size(184, 72);
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			((ISupportInitialize)_detailLine2CheckBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
			}

		#endregion

		#region Constructors

		#region DesignerSummaryParametersPanel

		public DesignerSummaryParametersPanel()
			{
			InitializeComponent();
			}

		#endregion

		#endregion

		#region Methods

		#region Public

		#region PerformTranslation

		/// <summary>
		/// The two parameter captions are resolved for the current UI culture, while the check box
		/// caption is read directly from the design resources.
		/// </summary>
		public virtual void PerformTranslation()
			{
			_summaryFunctionLabel.Text = VariableStrings.ParameterName_SummaryFunction(Formatter.CurrentUICulture);
			_summaryGroupingLabel.Text = VariableStrings.ParameterName_SummaryGrouping(Formatter.CurrentUICulture);
			_detailLine2CheckBox.Text = DesignStrings.FormulaEditor_DetailLine2;
			}

		#endregion

		#endregion

		#region Protected

		#region AdjustForChartSeries
		
		/// <summary>
		/// Rebuilds the table as two rows of four columns. The series label and list sit above the
		/// check box on the left, and function and grouping fill the right pair with a 16-pixel
		/// left gap. The two percent columns split the spare width evenly. Controls.Clear removes
		/// everything first, so any control not re-added here disappears from the panel.
		/// </summary>
		protected void AdjustForChartSeries(CaptionLabel chartSeriesNameLabel, ComboBox chartSeriesNameComboBox)
			{
			_tableLayoutPanel.ColumnStyles.Clear();
			_tableLayoutPanel.Controls.Clear();
			_tableLayoutPanel.RowStyles.Clear();

			_tableLayoutPanel.ColumnCount = 4;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			_tableLayoutPanel.Controls.Add(chartSeriesNameLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(chartSeriesNameComboBox, 1, 0);
			_tableLayoutPanel.Controls.Add(_detailLine2CheckBox, 0, 1);
			_tableLayoutPanel.Controls.Add(_summaryFunctionLabel, 2, 0);
			_tableLayoutPanel.Controls.Add(_summaryFunctionComboBox, 3, 0);
			_tableLayoutPanel.Controls.Add(_summaryGroupingLabel, 2, 1);
			_tableLayoutPanel.Controls.Add(_summaryGroupingComboBox, 3, 1);
			_tableLayoutPanel.RowCount = 2;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));

			_summaryFunctionLabel.Margin = new Padding(16, 0, 0, 3);
			_summaryGroupingLabel.Margin = new Padding(16, 0, 0, 3);
			_detailLine2CheckBox.TabIndex = 2;
			_summaryFunctionLabel.TabIndex = 3;
			_summaryFunctionComboBox.TabIndex = 4;
			_summaryGroupingLabel.TabIndex = 5;
			_summaryGroupingComboBox.TabIndex = 6;
			}

		#endregion

		#endregion

		#region Internal

		#region SetDefaultGroupLevel

		/// <summary>
		/// Only stores the value. A call after Initialize is not selected until the next
		/// ResetOriginalValues.
		/// </summary>
		internal void SetDefaultGroupLevel(int defaultGroupLevel)
			{
			_defaultGroupLevel = defaultGroupLevel;
			}

		#endregion

		#region Initialize

		internal void Initialize(PracticeReportFormulaEngine formulaEngine, EventHandler selectionChanged)
			{
			// The handler is attached before the lists are bound and reset. It can therefore run
			// while Initialize itself changes the selections.
			_summaryFunctionComboBox.SelectedIndexChanged += selectionChanged;
			_summaryGroupingComboBox.SelectedIndexChanged += selectionChanged;
			_detailLine2CheckBox.CheckedChanged += selectionChanged;
			
			_summaryFunctionComboBox.DataSource = AggregateFunction.SummaryFunctionList;
			_summaryGroupingComboBox.DataSource = formulaEngine.SummaryGroupingList;
			_summaryGroupingComboBox.DisplayMember = SummaryGrouping.DisplayMember;
			// The check box is shown only when the engine allows a second detail line. Its
			// visibility later decides whether a line number goes into the formula.
			_detailLine2CheckBox.Visible = formulaEngine.DetailLine2Info.IsAllowed;
			_defaultGroupLevel = ChartControlOptions.AdjustGroupLevel(_defaultGroupLevel, formulaEngine);

			ResetOriginalValues();
			}

		#endregion

		#region OriginalValuesChanged

		internal bool OriginalValuesChanged()
			{
			// Function index 0, the default group level and an unchecked box count as unchanged.
			// Any other selection returns true.
			return _summaryFunctionComboBox.SelectedIndex != 0
				|| _summaryGroupingComboBox.SelectedIndex != _defaultGroupLevel
				|| _detailLine2CheckBox.Checked;
			}

		#endregion

		#region ResetOriginalValues

		internal void ResetOriginalValues()
			{
			_summaryFunctionComboBox.SelectedIndex = 0;
			_summaryGroupingComboBox.SelectedIndex = _defaultGroupLevel;
			_detailLine2CheckBox.Checked = false;
			}

		#endregion

		#region GetAggregateFunctionFormula

		internal string GetAggregateFunctionFormula(string summaryFormula)
			{
			// A hidden check box gives null, so no line number is passed. A visible box gives 2
			// when checked and 1 otherwise.
			int? summaryDetailLineNumber = _detailLine2CheckBox.Visible
				? _detailLine2CheckBox.Checked ? 2 : 1
				: (int?)null;

			// The grouping is passed by list position, not by item. Reordering SummaryGroupingList
			// would therefore change the generated formula.
			return AggregateFunctionVariable.FormatFormula((string)_summaryFunctionComboBox.SelectedItem,
				DesignerFormulaEditorForm.StripBracketsForExactlyOneFormula(summaryFormula),
				_summaryGroupingComboBox.SelectedIndex,
				summaryDetailLineNumber);
			}

		#endregion

		#endregion

		#endregion
		}
	}
