/*
 * A WinForms user control pairs a read-only caption box with an Infragistics tree whose leaf nodes
 * are dragged into a report designer as formula fields. Table nodes group column nodes. Each
 * column node carries its formula data type in Tag, a key built from its parent's Tag, its alias
 * and its parent's key, and an optional ready-made formula in DataKey. LoadSystemFormulas fills
 * the tree with built-in expressions, formatted numbers and dates, date functions, date parts and
 * math, plus report totals taken from summary text boxes when asked. A drag starts only from an
 * insertable leaf, and IsNodeDragEvent lets drop targets recognise nodes coming from this kind of
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using DataEnumerations = TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Resources.Reports;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Design;

namespace TelveTro.Practice.Reports.Design
{
	public class DesignerDragDropTreePanel : UserControl
	{
		#region Designer Code

		/// <summary>
		/// Each of these is used as both the Tag and the Key of a root node, so GetChildNodeKey
		/// folds it into the key of every child under that root.
		/// </summary>
		private const string TableNameAndKey_SystemExpressions      = "System_Expressions";
		private const string TableNameAndKey_SystemFormattedNumbers = "System_Formatted_Numbers";
		private const string TableNameAndKey_SystemFormattedDates   = "System_Formatted_Dates";
		private const string TableNameAndKey_SystemDates            = "System_Dates";
		private const string TableNameAndKey_SystemDateParts        = "System_Date_Parts";
		private const string TableNameAndKey_SystemMath             = "System_Math";
		private const string TableNameAndKey_SystemReportTotals     = "System_Report_Totals";

		/// <summary>
		/// Marker placed inside pseudo-entity node keys; GetChildNodeKey cuts a parent key at this
		/// marker, so children of a pseudo-entity node get keys based on the real parent's key.
		/// </summary>
		private const string PseudoEntityNodeSuffix = "_Pseudo_Entity_Node_";

		/// <summary>
		/// Caption line above the tree: read-only and skipped by Tab, written by LoadSystemFormulas
		/// and SetFullPath.
		/// </summary>
		private System.Windows.Forms.TextBox _textBox;
		private UltraTree        _ultraTree;

		/// <summary>
		/// SingleAutoDrag selection lets a drag begin from a selected node, which raises
		/// SelectionDragStart, the only tree event wired here.
		/// </summary>
		private void InitializeComponent()
		{
			Override treeOverride = new Override();
			_textBox = new System.Windows.Forms.TextBox();
			_ultraTree = new UltraTree();
			((System.ComponentModel.ISupportInitialize)(_ultraTree)).BeginInit();
			this.SuspendLayout();
			// 
			// _textBox
			// 
			_textBox.Dock = DockStyle.Top;
			_textBox.Location = new Point(0, 0);
			_textBox.Name = "_textBox";
			_textBox.ReadOnly = true;
			_textBox.Size = new Size(320, 20);
			_textBox.TabIndex = 0;
			_textBox.TabStop = false;
			// 
			// _ultraTree
			// 
			_ultraTree.Dock = DockStyle.Fill;
			_ultraTree.HideSelection = false;
			_ultraTree.Location = new Point(0, 20);
			_ultraTree.Name = "_ultraTree";
			treeOverride.SelectionType = SelectType.SingleAutoDrag;
			_ultraTree.Override = treeOverride;
			_ultraTree.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToFill;
			_ultraTree.Size = new Size(320, 220);
			_ultraTree.TabIndex = 1;
			_ultraTree.SelectionDragStart += UltraTree_SelectionDragStart;
			// 
			// DesignerDragDropTreePanel
			// 
			this.Controls.Add(_ultraTree);
			this.Controls.Add(_textBox);
			this.Name = "DesignerDragDropTreePanel";
			this.Size = new Size(320, 240);
			((System.ComponentModel.ISupportInitialize)(_ultraTree)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Root collection, exposed so callers and derived panels add and sort top-level nodes
		/// directly.
		/// </summary>
		public TreeNodesCollection Nodes => _ultraTree.Nodes;

		protected UltraTreeNode ActiveNode => _ultraTree.ActiveNode;

		protected UltraTree UltraTree => _ultraTree;

		/// <summary>
		/// Subscriptions go straight to the tree's DoubleClick, so handlers see the tree, not this
		/// panel, as sender.
		/// </summary>
		internal event EventHandler UltraTreeDoubleClick
		{
			add{_ultraTree.DoubleClick += value;}
			remove{_ultraTree.DoubleClick -= value;}
		}
		#endregion Designer Code

		/// <summary>
		/// Loaded once for all instances; table and column nodes differ visually only by which of
		/// these two images they get.
		/// </summary>
		private static readonly Image _tableNodeImage   = Images.Loader.LoadImage("CustomFormatTreeTableNode", ResourceLoader.ImageTypes.Default);
		private static readonly Image _columnNodeImage  = Images.Loader.LoadImage("CustomFormatTreeColumnNode", ResourceLoader.ImageTypes.Default);

		public DesignerDragDropTreePanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returning true marks Multiply as handled, so the tree never receives it; every other key
		/// goes through the base handling.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(keyData == Keys.Multiply)
				return true;

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Roots are added in code order, but the root collection is sorted ascending, so the
		/// display order follows the captions. The designer is only read when
		/// showReferencingFormulas is true, for its report sections and formula engine.
		/// </summary>
		internal void LoadSystemFormulas(CustomDesigner designer, bool showReferencingFormulas)
		{
			_textBox.Text = DesignStrings.FieldTree_SystemFormulas;
			Nodes.Override.Sort = SortType.Ascending;
			// A char joined into the format specs, so the number spec becomes "Number.2,-" and
			// likewise for currency and percentage.
			const char DecimalPrecision = '2';

			// System Expressions
			var expressionsRootNode = AddRootTableNode(DesignStrings.FieldTree_SystemExpressions, TableNameAndKey_SystemExpressions);
			{
				// Aggregate function
				AddDecimalFormulaNode(expressionsRootNode, DesignStrings.FormulaEditor_AggregateFunction,
					"Aggregate Function", AggregateFunctionVariable.FormatSum("formula", 0));

				// If...else expression
				AddStringVariableNode(expressionsRootNode, DesignStrings.FormulaEditor_IfExpression, "IF", "(formula, TRUE, FALSE)");
			}

			// System Formatted Numbers
			var numbersRootNode = AddRootTableNode(DesignStrings.FieldTree_SystemFormattedNumbers, TableNameAndKey_SystemFormattedNumbers);
			{
				// Number format
				string numberFormat     = DecimalStringVariable.GetNumberFormat("-12345.6789", "Number." + DecimalPrecision + ",-");
				string currencyFormat   = DecimalStringVariable.GetNumberFormat("-12345.6789", "Currency." + DecimalPrecision + ",-");
				string percentageFormat = DecimalStringVariable.GetNumberFormat("-12345.6789", "Percentage." + DecimalPrecision + ",-");
				// Each format node's formula is whatever GetNumberFormat returns for the sample
				// value and spec above, while its alias is a fixed English name.
				AddStringFormulaNode(numbersRootNode, VariableCaptions.DecimalFunction_NumberFormat,
					"Number Format", numberFormat);
				AddStringFormulaNode(numbersRootNode, VariableCaptions.DecimalFunction_NumberFormat_Currency,
					"Currency Format", currencyFormat);
				AddStringFormulaNode(numbersRootNode, VariableCaptions.DecimalFunction_NumberFormat_Percentage,
					"Percentage Format", percentageFormat);
			}

			// System Formatted Dates
			var datesRootNode = AddRootTableNode(DesignStrings.FieldTree_SystemFormattedDates, TableNameAndKey_SystemFormattedDates);
			{
				// Date format
				string dateFormat     = DateVariable.GetDateFormat("Report Date", DataEnumerations.OutputFormatDate.RegionalLongDate);
				string dateTimeFormat = DateVariable.GetDateFormat("Report Date", DataEnumerations.OutputFormatDate.RegionalShortDateLongTime);
				// These date format formulas are bracketed here by hand, whereas the variable
				// helpers build the brackets from name and parameters.
				AddDateFormulaNode(datesRootNode, VariableCaptions.DateFunction_DateFormat,
					"Date Format", "[" + dateFormat + "]");
				AddDateFormulaNode(datesRootNode, VariableCaptions.DateFunction_DateFormat_Time,
					"Date Time Format", "[" + dateTimeFormat + "]");

				// System dates
				AddDateVariableNode(datesRootNode, VariableCaptions.DateFunction_DateTimeNow, "Date Time Now", String.Empty);
				// Empty parameters leave just the bracketed name as the formula, e.g. "[Today's
				// Date]".
				AddDateVariableNode(datesRootNode, VariableCaptions.DateFunction_TodaysDate, "Today's Date", String.Empty);
			}

			// System Dates
			var dateFunctionsRootNode = AddRootTableNode(DesignStrings.FieldTree_SystemDates, TableNameAndKey_SystemDates);
			{
				// Date functions
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.DateFunction_AddDays, "Add Days", "(Report Date, 1)");
				// Traced through AddDateVariableNode: "Add Months" with "(Report Date, 1)" becomes
				// the formula "[Add Months(Report Date, 1)]" with alias "Add Months", since
				// formatNumber defaults to 0.
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.DateFunction_AddMonths, "Add Months", "(Report Date, 1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.DateFunction_Date, "Date", "(Year(Report Date), 12, 31)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.DateFunction_MaximumDate, "Maximum Date", String.Empty);
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.DateFunction_MinimumDate, "Minimum Date", String.Empty);

				// Firm date functions
				string firmYear = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm, null, null).Singular;
				// The caption is a format string filled with the glossary's singular term, so the
				// shown text follows the firm's wording while the alias stays "Firm Year Begin" or
				// "Firm Year End".
				string yearBeginText = VariableCaptions.FirmDateFunction_Format_FirmYearBegin(Formatter.CurrentUICulture);
				string yearEndText   = VariableCaptions.FirmDateFunction_Format_FirmYearEnd(Formatter.CurrentUICulture);
				AddDateVariableNode(dateFunctionsRootNode, StringFormatter.Format(yearBeginText, firmYear), "Firm Year Begin", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, StringFormatter.Format(yearEndText, firmYear), "Firm Year End", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_WeekBeginDate, "Week Begin Date", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_WeekEndDate,   "Week End Date", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_MonthBeginDate, "Month Begin Date", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_MonthEndDate, "Month End Date", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_PeriodBeginDate, "Period Begin Date", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_PeriodEndDate, "Period End Date", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_YearBeginDate, "Year Begin Date", "(Report Date, -1)");
				AddDateVariableNode(dateFunctionsRootNode, VariableCaptions.FirmDateFunction_YearEndDate, "Year End Date", "(Report Date, -1)");
				// These three aging nodes go under the formatted-dates root, not the
				// date-functions root filled above.
				AddDateFormulaNode(datesRootNode, VariableCaptions.FirmDateFunction_PeriodAgingFirst,
					"Period Aging First", "[Period Aging Header(Report Date, 0, first)]");
				AddDateFormulaNode(datesRootNode, VariableCaptions.FirmDateFunction_PeriodAgingHeader, 
					"Period Aging Header", "[Period Aging Header(Report Date, -2)]");
				AddDateFormulaNode(datesRootNode, VariableCaptions.FirmDateFunction_PeriodAgingLast,
					"Period Aging Last", "[Period Aging Header(Report Date, -4, last)]");
			}

			// System Date Parts
			var datePartsRootNode = AddRootTableNode(DesignStrings.FieldTree_SystemDateParts, TableNameAndKey_SystemDateParts);
			{
				// Date decimals
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_Day, "Day", "(Report Date)");
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_DayOfWeek, "Day Of Week", "(Report Date)");
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_DayOfYear, "Day Of Year", "(Report Date)");
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_DaysInMonth, "Days In Month", "(Report Date)");
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_Month, "Month", "(Report Date)");
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_Year, "Year", "(Report Date)");
				// The unit is passed as a quoted string, so the escaped quotes end up inside the
				// formula text.
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_DateSpan, "Date Span", "(\"Year\", Minimum Date, Maximum Date)");
				AddDecimalVariableNode(datePartsRootNode, VariableCaptions.DateDecimal_TimeSpan, "Time Span", "(\"Hour\", Minimum Date, Maximum Date)");
			}

			// System Math
			var mathRootNode = AddRootTableNode(DesignStrings.FieldTree_SystemMath, TableNameAndKey_SystemMath);
			{
				// Decimal functions
				AddDecimalVariableNode(mathRootNode, VariableCaptions.DecimalFunction_Abs, "Abs", "(-2 * 12.3456)");
				AddDecimalVariableNode(mathRootNode, VariableCaptions.DecimalFunction_Max, "Max", "(12.34, 34.56)");
				AddDecimalVariableNode(mathRootNode, VariableCaptions.DecimalFunction_Min, "Min", "(12.34, 34.56)");
				AddDecimalVariableNode(mathRootNode, VariableCaptions.DecimalFunction_Round, "Round", "(12.3456, 2)");
				AddDecimalVariableNode(mathRootNode, VariableCaptions.DecimalFunction_Truncate, "Truncate", "(34.5678)");
			}

			// System TextBox Totals
			if(showReferencingFormulas)
			{
				// Created only when the first qualifying text box is found, so the totals root
				// never appears empty.
				UltraTreeNode summaryRootNode = null;
				var           nodesByGroup    = new Dictionary<string, UltraTreeNode>();

				foreach(Section section in designer.Report.Sections)
				{
					foreach(ARControl control in section.Controls)
					{
						var textBox = control as DataDynamics.ActiveReports.TextBox;

						// Only ActiveReports text boxes whose summary type counts as a total go
						// on.
						if(textBox == null || !textBox.SummaryTypeIsTotal())
							continue;

						if(CustomFormula.ContainsReferencingFormula((string)textBox.Tag))
							continue;	// Exclude text boxes containing formulas that depend on the current formula

						// Exclude non-numeric data types area TextBox formulas cannot know their data type at design time
						if(!PracticeFormulaUtility.FormulaIsNumericDataType((string)textBox.Tag, designer.FormulaEngine, false))
							continue;

						// Subtotals are grouped by their SummaryGroup name; any other summary type
						// is grouped by the enum name, so all boxes of one such type share a
						// single child node.
						string summaryGroup = textBox.SummaryType == SummaryType.SubTotal ? textBox.SummaryGroup : textBox.SummaryType.ToString();

						// A subtotal box without a SummaryGroup yields null and gets no node.
						if(summaryGroup != null)
						{
							if(!nodesByGroup.ContainsKey(summaryGroup))
							{
								if(summaryRootNode == null)
									summaryRootNode = AddRootTableNode(DesignStrings.FieldTree_SystemReportTotals, TableNameAndKey_SystemReportTotals);

								// One child table per group. With alias defaulting to the group,
								// group "Sub1" gets key "System Report Totals Sub1(System Report
								// Totals)".
								nodesByGroup.Add(summaryGroup, AddChildTableNode(summaryRootNode, summaryGroup, summaryGroup));
							}

							var reportTotalsNode = nodesByGroup[summaryGroup];
							// The running mode is added with a leading space only when it is not
							// None: SummaryFunc Sum, running Group, box "txtAmount" gives "Sum
							// Group txtAmount", and with None gives "Sum txtAmount".
							string summaryRunning = textBox.SummaryRunning == SummaryRunning.None ? String.Empty : " " + textBox.SummaryRunning;

							string nodeText = CurrentCulture.Format

							(
								"{0}{1} {2}"
								, textBox.SummaryFunc
								, summaryRunning
								, textBox.Name
							);

							// Doubled braces escape to literal ones, producing e.g.
							// "{Detail.txtAmount}" from section "Detail" and box "txtAmount".
							var specialFormula = StringFormatter.Format("{{{0}.{1}}}", section.Name, textBox.Name);

							// The node text doubles as the alias.
							AddDecimalFormulaNode(reportTotalsNode, nodeText, nodeText, specialFormula);
						}
					}
				}
			}

		}

		/// <summary>
		/// True only when the drag data holds an UltraTreeNode whose tree sits directly in a panel
		/// of this type or a subclass; data without a node gives false.
		/// </summary>
		internal static bool IsNodeDragEvent(DragEventArgs e)
		{
			Type type = typeof(UltraTreeNode);
			object data = e.Data.GetDataPresent(type) ? e.Data.GetData(type) : null;
			var node = data as UltraTreeNode;
			return node != null && node.Control.Parent is DesignerDragDropTreePanel;
		}

		/// <summary>
		/// A leaf below some other node: roots and any node with children are refused, so only
		/// column-style leaves can be dragged.
		/// </summary>
		internal static bool IsNodeInsertable(UltraTreeNode activeNode)
		{
			return activeNode != null && activeNode.Parent != null && !activeNode.HasNodes;
		}

		/// <summary>
		/// The node itself is the drag data, with Copy effect; drop targets read its Tag, Key and
		/// DataKey.
		/// </summary>
		private void UltraTree_SelectionDragStart(object sender, EventArgs e)
		{
			if(IsNodeInsertable(ActiveNode))
				UltraTree.DoDragDrop(ActiveNode, DragDropEffects.Copy);
		}

		/// <summary>
		/// Only a positive formatNumber changes anything: nodeText is used as a composite format,
		/// so "Column {0}" with 3 becomes "Column 3", and alias "Total" becomes "Total 3" with
		/// invariant digits.
		/// </summary>
		private static void FormatNodeTextAndAlias(int formatNumber, ref string nodeText, ref string nodeAlias)
		{
			if(formatNumber > 0)
			{
				nodeText  = CurrentCulture.Format(nodeText,  formatNumber);
				nodeAlias = nodeAlias + " " + InvariantCulture.ToString(formatNumber);
			}
		}

		/// <summary>
		/// Key is "&lt;parent Tag&gt; &lt;alias&gt;(&lt;parent key&gt;)" with underscores turned
		/// into spaces, e.g. parent "System_Math" and alias "Abs" give "System Math Abs(System
		/// Math)".
		/// </summary>
		private static string GetChildNodeKey(UltraTreeNode tableNode, string columnAlias)
		{
			string tableNodeKey = tableNode.Key;

			int index = StringOrdinal.IndexOf(tableNodeKey, PseudoEntityNodeSuffix);

			if(index != -1)
				tableNodeKey = tableNodeKey.Substring(0, index);

			return ReplaceUnderscores(InvariantCulture.Format("{0} {1}({2})", tableNode.Tag, columnAlias, tableNodeKey));
		}

		private static UltraTreeNode CreateNode(string nodeText, object nodeTag, string nodeKey, object dataKey, Image image)
		{
			// DataKey holds the column's formula or chart text, and stays null for table nodes.
			var node = new UltraTreeNode { Text = nodeText, Tag = nodeTag, Key = nodeKey, DataKey = dataKey };
			node.Override.NodeAppearance.Image = image;
			return node;
		}

		private static UltraTreeNode CreateTableNode(string tableText, string tableName, string tableKey)
		{
			UltraTreeNode node = CreateNode(tableText, tableName, tableKey, null, _tableNodeImage);
			// Children are sorted ascending, so insertion order does not decide their display
			// order.
			node.Nodes.Override.Sort = SortType.Ascending;
			return node;
		}

		protected void SetFullPath(string fullPath)
		{
			_textBox.Text = fullPath;
		}

		/// <summary>
		/// A root uses one string as both Tag and Key, which GetChildNodeKey then reads for every
		/// child.
		/// </summary>
		protected UltraTreeNode AddRootTableNode(string tableText, string tableNameAndKey)
		{
			UltraTreeNode tableNode = CreateTableNode(tableText, tableNameAndKey, tableNameAndKey);
			Nodes.Add(tableNode);
			return tableNode;
		}

		/// <summary>
		/// tableName becomes the new node's Tag and so starts the keys of that node's own children.
		/// </summary>
		protected static UltraTreeNode CreateChildTableNode(UltraTreeNode tableNode, string tableText, string tableName, string columnAlias)
		{
			return CreateTableNode(tableText, tableName, GetChildNodeKey(tableNode, columnAlias));
		}

		protected static UltraTreeNode CreateChartNode(UltraTreeNode tableNode, string columnText, CustomChartType customChartType, string columnName, string chart)
		{
			return CreateNode(columnText, customChartType, GetChildNodeKey(tableNode, columnName), chart, _columnNodeImage);
		}

		protected static UltraTreeNode CreateColumnNode(UltraTreeNode tableNode,
			string columnText, CustomFormulaDataType dataType, string columnName, string specialFormula = null)
		{
			return CreateNode(columnText, dataType, GetChildNodeKey(tableNode, columnName), specialFormula, _columnNodeImage);
		}

		protected static UltraTreeNode AddChildTableNode(UltraTreeNode tableNode, string tableText, string tableName, int formatNumber)
		{
			// Text is formatted with the current culture and the name with the invariant culture;
			// the alias is left null, so it becomes the formatted name.
			return AddChildTableNode(tableNode, CurrentCulture.Format(tableText, formatNumber), InvariantCulture.Format(tableName, formatNumber), null);
		}

		protected static UltraTreeNode AddChildTableNode(UltraTreeNode tableNode, string tableText, string tableName, string columnAlias = null)
		{
			// Without an alias the table name is used, so the key reads "<parent Tag>
			// <tableName>(<parent key>)".
			columnAlias = columnAlias ?? tableName;
			var              childTableNode  = CreateChildTableNode(tableNode, tableText, tableName, columnAlias);
			tableNode.Nodes.Add(childTableNode);
			return childTableNode;
		}

		/// <summary>
		/// The key is replaced by parent key plus marker plus table name, and the parent's Tag is
		/// copied. Children therefore get keys as if they sat directly under the parent, once
		/// GetChildNodeKey cuts at the marker.
		/// </summary>
		protected static UltraTreeNode AddPseudoEntityNode(UltraTreeNode tableNode, string tableText, IEntity pseudoEntity)
		{
			UltraTreeNode newTableNode = AddChildTableNode(tableNode, tableText, pseudoEntity.TableName);

			newTableNode.Key = GetPseudoEntityNodeKey(tableNode, pseudoEntity.TableName);
			newTableNode.Tag = tableNode.Tag;

			return newTableNode;
		}

		protected static string GetPseudoEntityNodeKey(UltraTreeNode tableNode, string pseudoEntityTableName)
		{
			return tableNode.Key + PseudoEntityNodeSuffix + pseudoEntityTableName;
		}

		/// <summary>
		/// Overloads taking a caption delegate resolve it once, with the current UI culture, when
		/// the node is built.
		/// </summary>
		protected static void AddDateVariableNode(UltraTreeNode tableNode, Func<System.Globalization.CultureInfo, string> getNodeText, string variableName, string parameters, int formatNumber = 0)
		{
			var nodeText = getNodeText(Formatter.CurrentUICulture);
			AddDateVariableNode(tableNode, nodeText, variableName, parameters, formatNumber);
		}

		/// <summary>
		/// formatNumber only changes the shown text and alias; the formula stays
		/// "[&lt;variableName&gt;&lt;parameters&gt;]".
		/// </summary>
		private static void AddDateVariableNode(UltraTreeNode tableNode, string nodeText, string variableName, string parameters, int formatNumber = 0)
		{
			string nodeAlias = variableName;

			FormatNodeTextAndAlias(formatNumber, ref nodeText, ref nodeAlias);

			AddDateFormulaNode(tableNode, nodeText, nodeAlias, StringFormatter.Format("[{0}{1}]", variableName, parameters));
		}

		/// <summary>
		/// No format number here, so the alias is always the variable name.
		/// </summary>
		private static void AddDecimalVariableNode(UltraTreeNode tableNode, Func<System.Globalization.CultureInfo, string> getNodeText, string variableName, string parameters)
		{
			var nodeText = getNodeText(Formatter.CurrentUICulture);

			AddDecimalFormulaNode(tableNode, nodeText, variableName, StringFormatter.Format("[{0}{1}]", variableName, parameters));
		}

		protected static void AddStringVariableNode(UltraTreeNode tableNode, Func<System.Globalization.CultureInfo, string> getNodeText, string variableName, string parameters, int formatNumber = 0)
		{
			var nodeText = getNodeText(Formatter.CurrentUICulture);
			AddStringVariableNode(tableNode, nodeText, variableName, parameters, formatNumber);
		}

		/// <summary>
		/// Same scheme as the date variant but typed String, e.g. "IF" with "(formula, TRUE,
		/// FALSE)" gives "[IF(formula, TRUE, FALSE)]".
		/// </summary>
		protected static void AddStringVariableNode(UltraTreeNode tableNode, string nodeText, string variableName, string parameters, int formatNumber = 0)
		{
			string nodeAlias = variableName;

			FormatNodeTextAndAlias(formatNumber, ref nodeText, ref nodeAlias);

			AddStringFormulaNode(tableNode, nodeText, nodeAlias, StringFormatter.Format("[{0}{1}]", variableName, parameters));
		}

		private static void AddDateFormulaNode(UltraTreeNode tableNode, Func<System.Globalization.CultureInfo, string> getNodeText, string nodeAlias, string specialFormula)
		{
			var nodeText = getNodeText(Formatter.CurrentUICulture);
			AddDateFormulaNode(tableNode, nodeText, nodeAlias, specialFormula);
		}

		private static void AddDateFormulaNode(UltraTreeNode tableNode, string nodeText, string nodeAlias, string specialFormula)
		{
			AddColumnNode(tableNode, nodeText, CustomFormulaDataType.Date, nodeAlias, specialFormula);
		}

		private static void AddDecimalFormulaNode(UltraTreeNode tableNode, string nodeText, string nodeAlias, string specialFormula)
		{
			AddColumnNode(tableNode, nodeText, CustomFormulaDataType.Numeric, nodeAlias, specialFormula);
		}

		protected static void AddStringFormulaNode(UltraTreeNode tableNode, Func<System.Globalization.CultureInfo, string> getNodeText, string nodeAlias, string specialFormula)
		{
			var nodeText = getNodeText(Formatter.CurrentUICulture);
			AddStringFormulaNode(tableNode, nodeText, nodeAlias, specialFormula);
		}

		protected static void AddStringFormulaNode(UltraTreeNode tableNode, string nodeText, string nodeAlias, string specialFormula)
		{
			AddColumnNode(tableNode, nodeText, CustomFormulaDataType.String, nodeAlias, specialFormula);
		}

		/// <summary>
		/// The Date, Numeric and String wrappers above differ only in the data type they pass here;
		/// the new column node is added under tableNode.
		/// </summary>
		protected static void AddColumnNode(UltraTreeNode tableNode, string columnText, CustomFormulaDataType dataType, string columnName, string specialFormula = null)
		{
			tableNode.Nodes.Add(CreateColumnNode(tableNode, columnText, dataType, columnName, specialFormula));
		}

		/// <summary>
		/// Applied to whole keys, so underscores in tags, aliases and parent keys all become
		/// spaces.
		/// </summary>
		protected static string ReplaceUnderscores(string text)
		{
			return text.Replace('_', ' ');
		}
	}
}
