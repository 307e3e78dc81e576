/*
 * Builds and maintains a tree of report formats under up to four root nodes, one per report type
 * the current user holds a privilege for. Initialize reads those privileges. LoadCustomFormats
 * then discards any earlier presenter, rebuilds the roots and returns a new presenter whose data
 * backs the nodes. PerformTranslation sets the root captions and, except on its first call after a
 * load, refreshes every node's text. The other members add or update format nodes from report
 * definition rows and remove an empty custom report root.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Security;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinTree;
using ReportDefinition = TelveTro.PracticeSchema.TableModules.ReportDefinition;

namespace TelveTro.Practice.Reports.Design;

public class ReportTreeManager {
	/// <summary>
	/// Keys of the root nodes, used to find them again when setting captions, choosing a parent
	/// node and pruning.
	/// </summary>
	private const string InvoiceRoot = "INVOICE_ROOT";
	private const string StatementRoot = "STATEMENT_ROOT";
	private const string ReportRoot = "REPORT_ROOT";
	private const string MailingRoot = "MAILING_ROOT";

	private ReportGUIPresenter _reportPresenter;
	/// <summary>
	/// Set at the end of LoadCustomFormats so the next PerformTranslation only sets root captions;
	/// that call resets it to false.
	/// </summary>
	private bool _skipUpdateTreeNodeDescriptions;

	private readonly UltraTree _customFormatsUltraTree;
	private readonly ReportTreeCategoryExpandedSettings _reportTreeCategoryExpandedSettings;

	#region Constructors

	public ReportTreeManager(UltraTree customFormatsUltraTree, string clientSettingsKey) {
		_customFormatsUltraTree = customFormatsUltraTree;
		_reportTreeCategoryExpandedSettings = new ReportTreeCategoryExpandedSettings(customFormatsUltraTree, clientSettingsKey);
	}
	#endregion

	#region Methods

	/// <summary>
	/// Must run before LoadCustomFormats, or all four flags stay false and no root node is created.
	/// </summary>
	public void Initialize() {
		var privileges = ServiceManager.CurrentAuthorization.Privileges;
		GotInvoicePrivileges = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_CustFormat_Invoices);
		GotStatementPrivileges = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_CustFormat_Statements);
		GotCustomReportPrivileges = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_CustFormat_Reports);
		GotCustomMailingPrivileges = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_CustFormat_LabLetters);
	}

	/// <summary>
	/// Empties the presenter's data set before dropping the reference, so the old rows are not kept
	/// in use.
	/// </summary>
	public void ClearReportPresenter() {
		if (_reportPresenter != null) {
			_reportPresenter.ReportDataSet.Clear();
			_reportPresenter = null;
		}
	}

	public ReportGUIPresenter LoadCustomFormats() {
		ClearReportPresenter();
		_reportPresenter = new ReportGUIPresenter();

		// Clearing first keeps the keyed Add calls below from meeting roots left by an earlier
		// load.
		_customFormatsUltraTree.Nodes.Clear();

		// Call order fixes root order: invoices, statements, reports, then labels and letters.
		// Each root is added with empty text; PerformTranslation supplies the caption.
		LoadRootNode(ReportType.Invoice, InvoiceRoot, GotInvoicePrivileges);
		LoadRootNode(ReportType.Statement, StatementRoot, GotStatementPrivileges);
		LoadRootNode(ReportType.CustomReport, ReportRoot, GotCustomReportPrivileges);
		LoadRootNode(ReportType.CustomMailing, MailingRoot, GotCustomMailingPrivileges);

		_customFormatsUltraTree.SetUltraTreeActiveNode();
		_customFormatsUltraTree.Focus();

		_skipUpdateTreeNodeDescriptions = true;

		return _reportPresenter;
	}

	/// <summary>
	/// Does nothing until a presenter exists and the tree has nodes; BeginUpdate and EndUpdate
	/// batch the caption changes into one redraw.
	/// </summary>
	public void PerformTranslation(Action updateAction = null) {
		if (_reportPresenter == null) {
			return;
		}
		if (_customFormatsUltraTree.Nodes.Count <= 0) {
			return;
		}
		_customFormatsUltraTree.BeginUpdate();
		UpdateRootNodeDescription(InvoiceRoot, DesignStrings.CustomFormatScreen_Invoices);
		UpdateRootNodeDescription(StatementRoot, DesignStrings.CustomFormatScreen_Statements);
		UpdateRootNodeDescription(ReportRoot, DesignStrings.CustomFormatScreen_Reports);
		UpdateRootNodeDescription(MailingRoot, DesignStrings.CustomFormatScreen_LabelsAndLetters);
		// Example: right after a load, the first call sets captions only; a second call also
		// refreshes all node descriptions and runs updateAction.
		if (!_skipUpdateTreeNodeDescriptions) {
			ReportTreeUtility.UpdateTreeNodeDescriptions(_customFormatsUltraTree.Nodes, _reportPresenter, null, null);
			if (updateAction != null) {
				updateAction();
			}
		}
		_skipUpdateTreeNodeDescriptions = false;
		_customFormatsUltraTree.EndUpdate();
	}

	internal bool GotInvoicePrivileges { get; private set; }
	internal bool GotStatementPrivileges { get; private set; }
	internal bool GotCustomReportPrivileges { get; private set; }
	internal bool GotCustomMailingPrivileges { get; private set; }

	internal static bool IsInvoiceOrStatementRootNode(UltraTreeNode clickedNode) {
		return clickedNode.Key == InvoiceRoot || clickedNode.Key == StatementRoot;
	}

	/// <summary>
	/// Invoices and statements go straight under their roots; standard or custom layouts go under
	/// the node for the row's category; any other type gets null.
	/// </summary>
	internal static string GetParentNodeKey(ReportType reportType, DataRow formatRow) {
		switch (reportType) {
			case ReportType.Statement: {
				return StatementRoot;
			}
			case ReportType.Invoice: {
				return InvoiceRoot;
			}
		}
		return ReportDefinition.IsStandardLayout(reportType) || ReportDefinition.IsCustomLayout(reportType)
				? ReportTreeUtility.GetCategoryNodeKey(formatRow["report_category_KEY"])
				: null;
	}

	/// <summary>
	/// Searches two levels, categories and their formats, and stops at the first visible format;
	/// hidden formats count as absent.
	/// </summary>
	internal void RemoveReportRootNodeIfEmpty() {
		var reportRootNode = _customFormatsUltraTree.GetNodeByKey(ReportRoot);
		foreach (UltraTreeNode parentNode in reportRootNode.Nodes) {
			foreach (UltraTreeNode childNode in parentNode.Nodes) {
				if (childNode.Visible) {
					return;
				}
			}
		}
		reportRootNode.Remove();
	}

	internal void SetActiveNode(UltraTreeNode activeNode) {
		if (activeNode != null) {
			_customFormatsUltraTree.SetUltraTreeActiveNode(activeNode);
			activeNode.BringIntoView();
			_customFormatsUltraTree.Focus();
		}
	}

	/// <summary>
	/// Text is always refreshed. DataKey and image are set only when asked, and the image only for
	/// Added or Unchanged rows.
	/// </summary>
	internal void UpdateFormatNode(UltraTreeNode formatNode, DataRow formatRow, bool setDataKeyAndImage = true) {
		formatNode.Text = ReportUtility.GetTranslatedDescription(formatRow);
		if (setDataKeyAndImage) {
			formatNode.DataKey = formatRow["report_definition_KEY"];
			if (formatRow.RowState == DataRowState.Added || formatRow.RowState == DataRowState.Unchanged) {
				ReportTreeUtility.SetFormatNodeImage(formatNode, formatRow, _reportPresenter);
			}
		}
	}

	/// <summary>
	/// The node key comes from the definition guid, while DataKey holds report_definition_KEY.
	/// </summary>
	internal void AddFormatNode(TreeNodesCollection treeNodes, DataRow formatRow, bool setActiveNode = true) {
		var formatNode = treeNodes.Add();
		formatNode.Key = formatRow["report_definition_guid"].ToString();
		UpdateFormatNode(formatNode, formatRow, true);
		if (setActiveNode) {
			SetActiveNode(formatNode);
		}
	}
	#endregion

	#region Private methods

	/// <summary>
	/// Roots the user had no privilege for were never added, so they are skipped.
	/// </summary>
	private void UpdateRootNodeDescription(string rootKey, string description) {
		if (_customFormatsUltraTree.Nodes.Exists(rootKey)) {
			_customFormatsUltraTree.Nodes[rootKey].Text = description;
		}
	}

	/// <summary>
	/// Standard layouts are filled by the expanded-settings helper; the custom report root is then
	/// removed if it has no visible format.
	/// </summary>
	private void LoadRootNode(ReportType reportType, string rootKey, bool gotPrivileges) {
		if (gotPrivileges) {
			var rootNode = _customFormatsUltraTree.Nodes.Add(rootKey, string.Empty);
			_reportTreeCategoryExpandedSettings.ConfigureRootNode(rootNode);
			if (ReportDefinition.IsStandardLayout(reportType)) {
				_reportTreeCategoryExpandedSettings.LoadStandardLayoutsAndPopulateTree(_reportPresenter, reportType, true, false, null, rootNode.Nodes);
				if (reportType == ReportType.CustomReport) {
					RemoveReportRootNodeIfEmpty();
				}
			}
			else {
				// Loads this type's layouts and adds only top-level rows, those with no parent
				// definition, without changing the active node.
				rootNode.Nodes.Override.Sort = SortType.Ascending;
				_reportPresenter.LoadCustomFormatLayouts(reportType);
				var formatRows = _reportPresenter.ReportDefinitionTable.Select(
					string.Format("{0} IS NULL AND {1}", 
						"parent__report_definition_KEY", 
						PracticeFormula.FormatSelectEquals("report_type_KEY", (int)reportType)));
				foreach (var formatRow in formatRows) {
					AddFormatNode(rootNode.Nodes, formatRow, false);
				}
			}
		}
	}
	#endregion
}
