/*
 * Builds and maintains the report designer's field tree, from which custom charts, custom
 * formulas, report values and table columns are dragged into an ActiveReports layout. LoadLayout
 * either restores a tree saved by SaveAsBinary and refreshes its custom chart and formula nodes,
 * or builds the root nodes from scratch; child nodes of table roots can be filled lazily in
 * BeforeExpand. GetFormulaNode maps a formula back to a tree node so the designer can select it.
 * When a node is dropped, CreateDragDropControl builds and validates a chart or text box, and
 * ConfigureDragDropControl runs afterwards to set its text, format and options. The context menu
 * and double-click editing act only when a designer was passed to LoadLayout, and are detached
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Reports;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;
using IEntity=TelveTro.Common.DataService.IEntity;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.Design
{
	public partial class DesignerFieldSelectionTree : DesignerDragDropTreePanel, ITranslator
	{
		/// <summary>
		/// Fixed root names; the chart, formula and report ones serve as keys passed to
		/// AddRootTableNode on first build.
		/// </summary>
		private const string TableNameAndKey_StandardChart = "Standard Chart";
		private const string TableNameAndKey_CustomChart = "Custom Chart";
		private const string TableNameAndKey_CustomFormula = "Custom Formula";
		private const string TableNameAndKey_Report = "Report";
		private const string TableName_ReportDate = "Date";
		private const string TableName_ReportGroup = "Group";
		private const string TableName_ReportOption = "Option";
		private const string TableName_ReportOptionSelection = "Selection";
		private const string TableName_ReportOptionSelectionReportDate = "Report Date";
		private const string TableName_ReportOptionSelectionDetailLine = "Detail Line {0}";
		private const string TableName_ReportOptionSelectionFilter = "Filter {0}";
		private const string TableName_ReportOptionLayout = "Layout";
		private const string TableName_ReportOptionLayoutGroupBy = "Group By {0}";
		private const string TableName_ReportOptionLayoutDetailBy = "Detail By";

		private const string TableName_ARDetailCurrentActivityByType = "Current Activity By Type";
		private const string TableName_ARDetailEndingBalanceByType = "Ending Balance By Type";
		private const string TableName_ARDetailEndingBalanceByDate = "Ending Balance By Date";

		private const string TableName_Client24PeriodHistory = "24 Period History";
		private const string TableName_Client24PeriodHistoryAdjusted = "Adjusted";
		private const string TableName_Client24PeriodHistoryProduced = "Produced";
		private const string TableName_Client24PeriodHistoryInvoiced = "Invoiced";
		private const string TableName_Client24PeriodHistoryCollected = "Collected";
		private const string TableName_ClientAR = "A/R";
		private const string TableName_ClientARActivity = "Activity";
		private const string TableName_ClientARAging = "Aging";
		private const string TableName_ClientARCollection = "Collection";
		private const string TableName_ClientWIP = "WIP";
		private const string TableName_ClientWIPActivityBilled = "Activity Billed";
		private const string TableName_ClientWIPActivityBilledUnits = "Activity Billed Units";
		private const string TableName_ClientWIPActivityProduced = "Activity Produced";
		private const string TableName_ClientWIPActivityProducedUnits = "Activity Produced Units";
		private const string TableName_ClientWIPAging = "Aging";
		private const string TableName_ClientWIPAgingUnits = "Aging Units";

		private const string TableName_ContactAddress = "Address";
		private const string TableName_ContactEmail = "Email";
		private const string TableName_ContactPhone = "Phone";

		private const string TableName_StaffProduction = "Production";
		private const string TableName_StaffSchedule = "Schedule";
		#region Members

		/// <summary>
		/// Set on every LoadLayout; its SourceData.PrimaryTable decides which root is searched
		/// first in GetFormulaNode and which table root becomes active.
		/// </summary>
		private CustomReportLayout _customLayout;
		/// <summary>
		/// Only assigned when LoadLayout receives a designer, so chart and formula editing,
		/// SaveStandardChart_Click and ReloadCustomCharts rely on the designer overload having run.
		/// </summary>
		private CustomDesigner _designer;

		/// <summary>
		/// Captured on the first LoadLayout only; later loads keep this service and the two
		/// presenters built from it.
		/// </summary>
		private ICommonDataService _dataService;
		private CustomChartPresenter _customChartPresenter;
		private CustomFormulaPresenter _customFormulaPresenter;
		/// <summary>
		/// Emptied and set back to null by ClearCustomFieldCache.
		/// </summary>
		private Dictionary<string, List<CustomFieldInfo>> _customFieldCache;
		/// <summary>
		/// Reset to null by PerformTranslation each time the texts are translated.
		/// </summary>
		private Dictionary<string, string> _ledgerEntryTypes;

		/// <summary>
		/// Attached to the tree in the constructor and removed in LoadLayout when no designer is
		/// supplied; its Popup lets CustomNodeUtility update the items.
		/// </summary>
		private ContextMenu _contextMenu;
		private MenuItem _addCustomChart;

		private MenuItem _editCustomChart;

		private MenuItem _deleteCustomChart;
		private MenuItem _saveStandardChart;
		private MenuItem _addCustomFormula;

		private MenuItem _editCustomFormula;
		private MenuItem _deleteCustomFormula;
		#endregion

		#region Construction

		/// <summary>
		/// Items are added in the same order as their Index values 0 to 6, and start with empty
		/// Text until PerformTranslation labels them.
		/// </summary>
		private void InitializeComponent()
		{
			this._contextMenu = new ContextMenu();
			this._addCustomChart = new MenuItem();
			this._editCustomChart = new MenuItem();
			this._deleteCustomChart = new MenuItem();
			this._saveStandardChart = new MenuItem();
			this._addCustomFormula = new MenuItem();
			this._editCustomFormula = new MenuItem();
			this._deleteCustomFormula = new MenuItem();
			this.SuspendLayout();
			// 
			// _contextMenu
			// 
			this._contextMenu.MenuItems.AddRange(new []
			{
				this._addCustomChart,
				this._editCustomChart,
				this._deleteCustomChart,
				this._saveStandardChart,
				this._addCustomFormula,
				this._editCustomFormula,
				this._deleteCustomFormula
			});
			this._contextMenu.Popup += new EventHandler(this.ContextMenu_Popup);
			// 
			// _addCustomChart
			// 
			this._addCustomChart.Index = 0;
			this._addCustomChart.Text = string.Empty;
			this._addCustomChart.Click += new EventHandler(this.AddCustomChart_Click);
			// 
			// _editCustomChart
			// 
			this._editCustomChart.Index = 1;
			this._editCustomChart.Text = string.Empty;
			this._editCustomChart.Click += new EventHandler(this.EditCustomChart_Click);
			// 
			// _deleteCustomChart
			// 
			this._deleteCustomChart.Index = 2;
			this._deleteCustomChart.Text = string.Empty;
			this._deleteCustomChart.Click += new EventHandler(this.DeleteCustomChart_Click);
			// 
			// _saveStandardChart
			// 
			this._saveStandardChart.Index = 3;
			this._saveStandardChart.Text = string.Empty;
			this._saveStandardChart.Click += new EventHandler(this.SaveStandardChart_Click);
			// 
			// _addCustomFormula
			// 
			this._addCustomFormula.Index = 4;
			this._addCustomFormula.Text = string.Empty;
			this._addCustomFormula.Click += new EventHandler(this.AddCustomFormula_Click);
			// 
			// _editCustomFormula
			// 
			this._editCustomFormula.Index = 5;
			this._editCustomFormula.Text = string.Empty;
			this._editCustomFormula.Click += new EventHandler(this.EditCustomFormula_Click);
			// 
			// _deleteCustomFormula
			// 
			this._deleteCustomFormula.Index = 6;
			this._deleteCustomFormula.Text = string.Empty;
			this._deleteCustomFormula.Click += new EventHandler(this.DeleteCustomFormula_Click);
			// 
			// DesignerFieldSelectionTree
			// 
			this.Name = "DesignerFieldSelectionTree";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// InitializeComponent must run first because the context menu and its items only exist
		/// after it.
		/// </summary>
		public DesignerFieldSelectionTree()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			this.InitializeComponent();

			this.UltraTree.ContextMenu = this._contextMenu;

			// AfterActivate keeps the displayed full path in step with the active node;
			// BeforeExpand fills placeholder table nodes on demand.
			this.UltraTree.AfterActivate += new AfterNodeChangedEventHandler(this.UltraTree_AfterActivate);
			this.UltraTree.BeforeExpand += new BeforeNodeChangedEventHandler(this.UltraTree_BeforeExpand);

			// Removed again in LoadLayout when the tree is shown outside the designer.
			this.UltraTree.DoubleClick += new EventHandler(this.CustomFormula_DoubleClick);
		}
		#endregion

		/// <summary>
		/// Every menu label except the standard-chart one comes from DesignStrings; that one comes
		/// from DoNotTranslate.
		/// </summary>
		public void PerformTranslation()
		{
			this._addCustomChart.Text = DesignStrings.FieldTree_MenuAddCustomChart;
			this._editCustomChart.Text = DesignStrings.FieldTree_MenuEditCustomChart;
			this._deleteCustomChart.Text = DesignStrings.FieldTree_MenuDeleteCustomChart;
			this._saveStandardChart.Text = DoNotTranslate.FieldSelectionTree_SaveStandardChart;
			this._addCustomFormula.Text = DesignStrings.FieldTree_MenuAddCustomFormula;
			this._editCustomFormula.Text = DesignStrings.FieldTree_MenuEditCustomFormula;
			this._deleteCustomFormula.Text = DesignStrings.FieldTree_MenuDeleteCustomFormula;
			this._ledgerEntryTypes = null;
		}

		/// <summary>
		/// Called when a client report, WIP report or AR report is loaded.
		/// </summary>
		public void LoadLayout(CustomReportLayout customLayout, ICommonDataService dataService)
		{
			// Passes no designer, stream or node key, so the tree is built fresh and the editing
			// menu and double-click are detached.
			this.LoadLayout(customLayout, dataService, null, null, null);
		}

		/// <summary>
		/// Called from the report designer when a new layout is loaded or the document is restored
		/// </summary>
		public void LoadLayout(CustomDesigner designer, System.IO.MemoryStream fieldSelectionStream, string fieldSelectionNodeKey)
		{
			// Layout and data service both come from the designer; a null stream means the tree is
			// built fresh.
			this.LoadLayout(designer.CustomLayout, designer.FormulaEngine.DataService, designer, fieldSelectionStream, fieldSelectionNodeKey);
		}

		#region Public Methods

		/// <summary>
		/// Looks first in the Firm or primary-table root chosen by the formula's last row variable,
		/// then in every other root from last to first; returns null if no node matches.
		/// </summary>
		public UltraTreeNode GetFormulaNode(string formula, PracticeReportFormulaEngine formulaEngine)
		{
			if (StringOrdinal.StartsWith(formula, "[Translate Terms("))
			{
				// Unwraps the translation call, e.g. "[Translate Terms(Client name(1))]" becomes
				// "[Client name(1)]" after both replacements.
				formula = formula.Replace("[Translate Terms(", "[").Replace("))]", ")]");
			}

			// The leading "[-1 * " is dropped only for the variable lookup, e.g. "[-1 * Amount]"
			// becomes "[Amount]"; the node searches still use the full formula.
			var workFormula = StringOrdinal.StartsWith(formula, "[-1 * ") ? "[" + formula.Substring(6) : formula;
			var rowVariables = PracticeFormulaUtility.GetRowVariableParameters(workFormula, formulaEngine);
			// The last row variable decides the table; with no variables the Firm and
			// primary-table roots are never searched, since the loop below skips them.
			var index = rowVariables.Count - 1;
			if (index >= 0)
			{
				var attribute = rowVariables[index].DatabaseVariableAttributeForTable;
				var tableNode = attribute == null ? null : attribute.TableName;
				// Only these two roots are searched through the variable list; if that finds
				// nothing, the loop below still runs.
				if (tableNode == "Firm" || tableNode == _customLayout.SourceData.PrimaryTable)
				{
					var node = this.GetFormulaNode(this.Nodes[tableNode], formula, rowVariables);
					if (node != null)
					{
						return node;
					}
				}
			}

			for (var i = this.Nodes.Count - 1; i >= 0; i--)
			{
				var node = this.Nodes[i];
				// Root nodes are expected to carry their table name as a string Tag, compared here
				// against the two roots already handled.
				var tag = (string)node.Tag;
				if (tag != "Firm" && tag != _customLayout.SourceData.PrimaryTable)
				{
					var foundNode = GetNodeByFormula(node, formula, true);
					if (foundNode != null)
					{
						return foundNode;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// A node with a DataKey stores its formula there; otherwise the key is bracketed, so key
		/// "Client name" yields "[Client name]".
		/// </summary>
		public static string GetFormula([NotNull] UltraTreeNode treeNode)
		{
			if (treeNode.DataKey != null)
			{
				return (string)treeNode.DataKey;
			}

			return "[" + treeNode.Key + "]";
		}

		/// <summary>
		/// Does nothing when no node matches the formula.
		/// </summary>
		internal void SetActiveNode(string formula, PracticeReportFormulaEngine formulaEngine)
		{
			var node = this.GetFormulaNode(formula, formulaEngine);
			if (node != null)
			{
				this.SetSelectionTreeActiveNode(node);
			}
		}

		/// <summary>
		/// Expects an active node; after saving the tree and its active key it clears the path and
		/// all nodes, so the tree stays empty until LoadLayout is given this stream back.
		/// </summary>
		internal void SaveAsBinary(out System.IO.MemoryStream fieldSelectionStream, out string fieldSelectionNodeKey)
		{
			fieldSelectionStream = this.UltraTree.SaveUltraTreeAsBinary();
			fieldSelectionNodeKey = this.ActiveNode.Key;
			this.SetFullPath(string.Empty);
			this.Nodes.Clear();
		}

		internal void ClearCustomFieldCache()
		{
			if (_customFieldCache != null)
			{
				_customFieldCache.Clear();
				_customFieldCache = null;
			}
		}

		internal int GetCurrentCustomFormulaKey()
		{
			return CustomNodeUtility.GetCurrentFormulaKey(this);
		}

		/// <summary>
		/// Sub-reports get no chart roots on first build, so nothing is reloaded for them; needs
		/// the designer set by LoadLayout.
		/// </summary>
		internal void ReloadCustomCharts(bool expand)
		{
			if (_designer.CustomLayout.IsSubReport == false)
			{
				CustomNodeUtility.ReloadTreeNode(this, true, expand);
			}
		}

		internal void ReloadCustomFormulas(bool expand)
		{
			CustomNodeUtility.ReloadTreeNode(this, false, expand);
		}

		/// <summary>
		/// Updates whichever chart node GetCurrentChartKey reports; a null data type is passed
		/// because charts carry none.
		/// </summary>
		internal bool UpdateCustomChart(string description, string chart)
		{
			var customChartKey = CustomNodeUtility.GetCurrentChartKey(this);
			return CustomNodeUtility.UpdateCurrentNode(this, customChartKey, description, chart, null);
		}

		internal bool UpdateCustomFormula(int customFormulaKey, string description, string formula, CustomFormulaDataType dataType)
		{
			return CustomNodeUtility.UpdateCurrentNode(this, customFormulaKey, description, formula, dataType);
		}

		internal bool AddCustomChart(string description, string chart)
		{
			return CustomNodeUtility.AddTreeNode(this, true, description, chart, null);
		}

		internal bool AddCustomFormula(bool addTreeNode, string description, string formula, CustomFormulaDataType dataType)
		{
			return CustomNodeUtility.AddTreeNode(this, addTreeNode, description, formula, dataType);
		}

		internal static bool IsCustomChartNode([NotNull] UltraTreeNode treeNode)
		{
			return CustomNodeUtility.IsChartNode(treeNode.Key);
		}

		internal static bool IsCustomFormulaNode([NotNull] UltraTreeNode treeNode)
		{
			return CustomNodeUtility.IsFormulaNode(treeNode.Key);
		}

		/// <summary>
		/// Returns null to abandon the drop when validation fails; otherwise a chart, or a text box
		/// whose Tag holds the formula.
		/// </summary>
		internal static ARControl CreateDragDropControl([NotNull] Section section, [NotNull] UltraTreeNode treeNode, [NotNull] CustomDesigner designer)
		{
			if (DesignerFieldSelectionTree.IsCustomChartNode(treeNode))
			{
				var formula = GetFormula(treeNode);
				var arChart = CustomChartControl.Deserialize(formula, null);
				designer.UpdateCustomChartForCurrentLayout(arChart, section);

				// Every series formula is validated; the first failure returns null, with an error
				// message naming that series.
				foreach (DataDynamics.ActiveReports.Chart.Series series in arChart.Series)
				{
					var seriesFormula = CustomChartControl.GetFormula(series);

					if (designer.ValidateTextWithFormulas(seriesFormula, StringFormatter.Format(DesignStrings.ErrorFormat_CustomChartInsertFailed, series.Name)) == false)
					{
						return null;
					}
				}

				return arChart;
			}

			var textFormula = GetFormula(treeNode);

			// Only custom formulas are adapted to the current layout and validated; other nodes
			// insert their formula unchanged.
			if (IsCustomFormulaNode(treeNode))
			{
				textFormula = designer.UpdateCustomFormulaForCurrentLayout(textFormula);
				var success = designer.ValidateTextWithFormulas(textFormula, DesignStrings.Error_CustomFormulaInsertFailed);

				if (success == false)
				{
					return null;
				}
			}

			// ConfigureDragDropControl later reads the formula back from this Tag.
			var textBox = ReportUtility.CreateTextBox();
			textBox.Tag = textFormula;
			return textBox;
		}


		/// <summary>
		/// Must run after the control is placed in a section, else InvalidOperationException;
		/// charts need nothing more and any control other than a text box throws
		/// NotSupportedException.
		/// </summary>
		internal static void ConfigureDragDropControl([NotNull] ARControl arControl, [NotNull] UltraTreeNode treeNode, [NotNull] CustomDesigner designer)
		{
			if (arControl.Parent == null)
			{
				throw new InvalidOperationException();
			}

			var arChart = arControl as ChartControl;
			if (arChart != null)
			{
				return;
			}

			var arTextBox = arControl as TextBox;

			if (arTextBox == null)
			{
				throw new NotSupportedException();
			}

			var textAfterEqual = treeNode.Text;
			var isReportTreeNode = StringOrdinal.StartsWith(treeNode.FullPath, DesignStrings.FieldTree_Report);
			var isReportOptionTreeNode = StringOrdinal.StartsWith(treeNode.FullPath, DesignStrings.FieldTree_Report + "\\" + DesignStrings.FieldTree_ReportOption);

			// Prefixes the parent's text when the node has a parent, isn't a custom formula, lies
			// outside Report or inside Report\Option, and its key minus the parent key contains
			// exactly one "(". E.g. parent key "Phone", key "Phone number(1)" leaves " number(1)",
			// two parts, so the text becomes the parent text, a space, then the node text.
			if (treeNode.Parent != null && !IsCustomFormulaNode(treeNode) &&
				(isReportTreeNode == false || isReportOptionTreeNode) &&
				treeNode.Key.Replace(treeNode.Parent.Key, string.Empty).Split('(').Length == 2)
			{
				textAfterEqual = treeNode.Parent.Text + " " + textAfterEqual;
			}

			arTextBox.Text = "[" + textAfterEqual + "]";
			arTextBox.Height = 0.1875f;


			// Every node dropped here must carry a CustomFormulaDataType Tag, or this unboxing
			// cast throws.
			var dataType = (CustomFormulaDataType)treeNode.Tag;

			if (dataType == CustomFormulaDataType.Date)
			{
				arTextBox.SetOutputFormatType("FullShortDate", designer.CustomLayout);
			}
			else if (dataType == CustomFormulaDataType.Numeric)
			{
				var formula = (string)arTextBox.Tag;

				// The two-decimal number format is applied only when no decimal places are defined
				// for a custom field number.
				if (!CustomFieldValueVariable.GetDecimalPlacesForCustomFieldNumber(formula, designer.FormulaEngine).HasValue)
				{
					arTextBox.SetOutputFormatType("Number.2,-", designer.CustomLayout);
				}

				arTextBox.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;

				// For non-aggregate numbers in a summarizing section, the summary dialog is shown
				// modally before the print-when rule is set.
				if (PracticeFormulaUtility.ContainsAggregateFunctionVariable(formula, designer.FormulaEngine) == false)
				{
					var parentControl = designer.CustomLayout.GetParentSection(arTextBox);
					if (parentControl != null && parentControl.ShouldSummarize)
					{
						using (var designerSummaryPropertyForm = new DesignerSummaryPropertyForm(arTextBox))
						{
							designerSummaryPropertyForm.ShowDialog();
						}
					}

					designer.CustomLayout.SetPrintWhenForProjectExtensionNumber(arTextBox, designer.FormulaEngine);
				}
			}
			else
			{
				var description = GetFormula(treeNode);
				// These second-line name and address fields are allowed to shrink.
				if (StringOrdinal.StartsWith(description, "[Firm name 2(") ||
					StringOrdinal.StartsWith(description, "[Client name 2(") ||
					StringOrdinal.StartsWith(description, "[Contact Address address 2("))
				{
					arTextBox.CanShrink = true;
				}
			}

			// Report option values placed in the report header are tied to the PrintCoverSheet
			// option.
			if (isReportOptionTreeNode && arTextBox.Parent is ReportHeader)
			{
				var reportControl = designer.CustomLayout.GetReportControl(arTextBox);
				reportControl.RequiredOption = "PrintCoverSheet";
			}
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Sets the full path text for the current node
		/// </summary>
		private void UltraTree_AfterActivate(object sender, NodeEventArgs e)
		{
			// An empty path is shown when nothing is active.
			this.SetFullPath(this.ActiveNode == null ? string.Empty : this.ActiveNode.FullPath);
		}

		/// <summary>
		/// Loads (deferred) data for the current parent table node by fetching the primitive table
		/// and enumerating the columns
		/// </summary>
		private void UltraTree_BeforeExpand(object sender, CancelableNodeEventArgs e)
		{
			var parentNode = e.TreeNode;
			var nodeCollection = parentNode.Nodes;

			// A single child with a null Tag is the placeholder; it is replaced by the table's
			// columns on first expansion, and later expansions find tagged children and do
			// nothing.
			if (nodeCollection.Count == 1 && nodeCollection[0].Tag == null)
			{
				this.UltraTree.BeginUpdate();

				// Remove the dummy node, all columns
				nodeCollection.Clear();

				// Get the table by name
				IEntity tableEntity = EntityUtility.GetEntity((string)parentNode.Tag, parentNode.Parent);
				// The entity is found from the parent's table-name Tag together with that node's
				// own parent.
				this.AddColumnNodes(parentNode, tableEntity, null);

				this.UltraTree.EndUpdate();
			}
		}

		/// <summary>
		/// Only chart and formula nodes react; double-clicks elsewhere are ignored.
		/// </summary>
		private void CustomFormula_DoubleClick(object sender, EventArgs e)
		{
			if (CustomNodeUtility.IsChartSelected(this))
			{
				this.EditCustomChart(false);
			}
			else if (CustomNodeUtility.IsFormulaSelected(this))
			{
				this.EditCustomFormula(false);
			}
		}

		private void ContextMenu_Popup(object sender, EventArgs e)
		{
			CustomNodeUtility.UpdateContextMenu(this);
		}

		private void AddCustomChart_Click(object sender, EventArgs e)
		{
			this.EditCustomChart(true);
		}

		private void EditCustomChart_Click(object sender, EventArgs e)
		{
			this.EditCustomChart(false);
		}

		private void DeleteCustomChart_Click(object sender, EventArgs e)
		{
			CustomNodeUtility.DeleteCurrentNode(this, true);
		}

		private void SaveStandardChart_Click(object sender, EventArgs e)
		{
			// Throws unless the developer machine check passes.
			if (PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine() == false)
			{
				throw new InvalidOperationException();
			}

			// Saves the active chart node's definition together with the layout's primary table
			// and the node's caption.
			CustomChartControl.SaveXml((string)this.ActiveNode.DataKey, _designer.CustomLayout.SourceData.PrimaryTable, this.ActiveNode.Text);
		}

		private void AddCustomFormula_Click(object sender, EventArgs e)
		{
			this.EditCustomFormula(true);
		}

		private void EditCustomFormula_Click(object sender, EventArgs e)
		{
			this.EditCustomFormula(false);
		}

		private void DeleteCustomFormula_Click(object sender, EventArgs e)
		{
			CustomNodeUtility.DeleteCurrentNode(this, false);
		}

		/// <summary>
		/// A new chart starts from the engine's default; an existing one is rebuilt from the node's
		/// DataKey and named after its caption before the wizard opens.
		/// </summary>
		private void EditCustomChart(bool addCustomChart)
		{
			CustomNodeUtility.ValidateDesignerReference(this, true);

			var arChart = addCustomChart
				? CustomChartControl.CreateDefaultChart(_designer.FormulaEngine)
				: CustomChartControl.Deserialize((string)this.ActiveNode.DataKey, null);

			if (!addCustomChart) arChart.Name = this.ActiveNode.Text;
			WizardChartManager.ShowWizardForm(arChart, _designer, this, addCustomChart);
		}

		/// <summary>
		/// Adding opens the editor with an empty description and formula; editing passes the active
		/// node's caption and DataKey.
		/// </summary>
		private void EditCustomFormula(bool addCustomFormula)
		{
			CustomNodeUtility.ValidateDesignerReference(this, false);

			var formulaEditType = addCustomFormula ? FormulaEditType.AddCustom : FormulaEditType.EditCustom;
			var description = addCustomFormula ? string.Empty : this.ActiveNode.Text;
			var formula = addCustomFormula ? string.Empty : (string)this.ActiveNode.DataKey;
			var formulaEditorData = new FormulaEditorData(description, formula);

			DesignerFormulaEditorForm.Show(formulaEditType, formulaEditorData, _designer, null);
		}

		#endregion

		private void SetSelectionTreeActiveNode(UltraTreeNode selectedNode)
		{
			this.UltraTree.SetUltraTreeActiveNode(selectedNode);
		}

		private void LoadLayout(CustomReportLayout customLayout, ICommonDataService dataService, CustomDesigner designer, System.IO.MemoryStream fieldSelectionStream, string fieldSelectionNodeKey)
		{
			_customLayout = customLayout;

			// A null designer means viewer mode, with the context menu and double-click editing
			// removed.
			var inDesigner = designer != null;

			if (inDesigner)
			{
				_designer = designer;
				_designer.SetFieldSelectionTree(this);
				CustomReportLayout.MinimalEngine.Reset(customLayout, designer.FormulaEngine);
			}
			else
			{
				this.UltraTree.ContextMenu = null;
				this.UltraTree.DoubleClick -= this.CustomFormula_DoubleClick;
			}

			// Presenters are created once, with the designer flag from the first load.
			if (_dataService == null)
			{
				_dataService = dataService;
				_customChartPresenter = new CustomChartPresenter(dataService, inDesigner);
				_customFormulaPresenter = new CustomFormulaPresenter(dataService, inDesigner);
			}

			this.UltraTree.BeginUpdate();

			if (fieldSelectionStream != null)
			{
				this.UltraTree.LoadUltraTreeFromBinary(fieldSelectionStream);
				this.ReloadCustomCharts(false);
				this.ReloadCustomFormulas(false);
				// Custom nodes are refreshed after the binary load, and only then is the saved
				// active key reapplied.
				this.UltraTree.SetUltraTreeActiveNode(fieldSelectionNodeKey);
			}
			else
			{
				// On first load
				this.Nodes.Clear();

				// Chart roots are added only in the designer and never for sub-reports, matching
				// ReloadCustomCharts.
				if (inDesigner && designer.CustomLayout.IsSubReport == false)
				{
					this.AddCustomChartNodes(null);
					this.AddCustomChartNodes(this.AddRootTableNode(EnumCache.GetEnumDescription(CustomChartType.StandardChart), TableNameAndKey_CustomChart));
				}

				var customFormulaTableName = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Custom_Formula");

				AddCustomFormulaNodes(AddRootTableNode(customFormulaTableName, TableNameAndKey_CustomFormula));

				// Label layouts skip the Firm and Report roots.
				var customize = customLayout.IsLabelLayout();

				if (customize == false)
				{
					this.AddRootTableNode(TelveTro.PracticeSchema.FirmEntity.Instance);

					// Invoice and statement report types get no Report root.
					if (!TelveTro.PracticeSchema.TableModules.ReportDefinition.IsInvoiceOrStatement(this._customLayout.ReportType))
					{
						AddReportNodes(AddRootTableNode(DesignStrings.FieldTree_Report, TableNameAndKey_Report));
					}
				}

				var primaryTable = customLayout.SourceData.PrimaryTable;
				// An empty primary table adds nothing; Firm is added here only for label layouts,
				// since other layouts already have a Firm root.
				if (primaryTable.Length > 0 && (primaryTable != "Firm" || customize))
				{
					this.AddRootTableNode(EntityUtility.GetEntity(primaryTable, null));
				}
			}

			this.UltraTree.EndUpdate();
		}

		/// <summary>
		/// Columns are added at once instead of lazily, and the primary-table root becomes the
		/// active node.
		/// </summary>
		private void AddRootTableNode(IEntity tableEntity)
		{
			var tableName = tableEntity.TableName;
			var entityCaption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, tableName);
			var parentNode = AddRootTableNode(entityCaption, tableName);
			this.AddColumnNodes(parentNode, tableEntity, null);

			if (tableName == _customLayout.SourceData.PrimaryTable)
			{
				this.SetSelectionTreeActiveNode(parentNode);
			}
		}
	}
}
