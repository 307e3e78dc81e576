/*
 * Hosts a format tree, a layout designer and a field tree with property grid, and connects them
 * through helper managers built in the constructor. On show it loads the report definitions into a
 * ReportGUIPresenter, reuses the toolbar manager and open layouts stored in CustomFormatLinkInfo,
 * and subscribes to designer and Application.Idle events. On leaving, OnScreenChanging closes
 * layouts and keeps their GUIDs, and OnScreenChange then writes them and the toolbar manager back
 * to the link info and drops every subscription. Tree selection is cached in the _selectedFormat
 * fields, which the menu handlers and FormatUtility operations read.
 */
namespace TelveTro.Practice.Reports.Design
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using Infragistics.Win;
	using Infragistics.Win.UltraWinDock;
	using Infragistics.Win.UltraWinToolbars;
	using Infragistics.Win.UltraWinTree;
	using TelveTro.Common;
	using TelveTro.Common.Controls;
	using TelveTro.Common.Controls.IUI;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.Reports.Variables;
	using TelveTro.Practice.Reports.CustomLayout;

	/// <summary>
	/// Screen for designing and managing Custom Format documents.
	/// </summary>
	public partial class CustomFormatScreen : ApplicationScreenBase
	{
		#region Members
		#region Root Components and Properties
		#region Fields

		/// <summary>
		/// Key, row and type of the tree node last resolved by IsSelectedFormatNodeCached; they are
		/// set only when that method returns true, so readers depend on it having run first
		/// (context menu popup or double click).
		/// </summary>
		private int _selectedFormatKey;
		private DataRow _selectedFormatRow;
		private ReportType _selectedFormatType;
		/// <summary>
		/// Assigned in OnShowScreen and set to null in OnScreenChange, so members that use it work
		/// only while the screen is shown.
		/// </summary>
		private ReportGUIPresenter _reportPresenter;
		List<Guid> _loadedReports; // note: this field is only valid immediately after user is navigated off this screen
		readonly PreviewCustomFormatManager _previewCustomFormatManager;
		readonly CustomFormatDockManager _dockManager;
		readonly DesignerToolbarsManager _toolbarsManager;
		readonly ReportTreeManager _reportTreeManager;
		bool _statusChanged; // used to synchronize menu Enabled values as recommended in http://msdn.microsoft.com/en-us/library/system.windows.forms.control.idle.aspx
		/// <summary>
		/// Starts from the custom report privilege in OnLoad and is cleared in OnShowScreen when no
		/// Report-type definition exists; it drives the add-report menu item and is read by
		/// DeleteFormat.
		/// </summary>
		bool _enableAddReportMenuItem;
		/// <summary>
		/// Set in Dispose so that a second Dispose call returns at once.
		/// </summary>
		bool _isDisposed;

		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// The managers wrap controls created by InitializeComponent, so that call must come first;
		/// the toolbar manager starts with no Manager and gets one from the link info in
		/// OnShowScreen.
		/// </summary>
		public CustomFormatScreen()
		{
			InitializeComponent();
			_previewCustomFormatManager = new PreviewCustomFormatManager();
			_dockManager = new CustomFormatDockManager(_ultraDockManager);
			_layoutDesigner.Initialize(_fieldSelectionTree, _propertyGrid);
			_toolbarsManager = new DesignerToolbarsManager(null, _propertyGrid);
			_reportTreeManager = new ReportTreeManager(_customFormatsUltraTree, "CustomFormatScreen");
			XPThemes.ThemeChanged += XPThemes_ThemeChanged;
			// The description pane size ratio is set here, and the grid is marked user-sized later
			// in OnLoad.
			AdjustPropertyGridDescriptionPane_Part1();
		}

		#endregion

		#region Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// In design mode the tree is not initialised and the add-report flag keeps its default
			// of false.
			if (!DesignMode)
			{
				_reportTreeManager.Initialize();
				_enableAddReportMenuItem = _reportTreeManager.GotCustomReportPrivileges;
			}
			AdjustPropertyGridDescriptionPane_Part2();
			RefreshColors();
		}

		protected override void OnShowScreen()
		{
			_dockManager.ConfigureControlPanes();
			_reportPresenter = _reportTreeManager.LoadCustomFormats();
			// Even with privileges, the add-report item is turned off when the definition table
			// has no row whose report_type_KEY equals ReportType.Report.
			if (_reportTreeManager.GotCustomReportPrivileges
				&& _reportPresenter.ReportDefinitionTable.Select(PracticeFormula.FormatSelectEquals("report_type_KEY", (int)ReportType.Report)).Length == 0)
			{
				_enableAddReportMenuItem = false;
			}
			var linkInfo = LinkInfo as CustomFormatLinkInfo;
			if (linkInfo != null)
			{
				// Reuses the toolbar manager and the layout GUIDs that OnScreenChange stored on
				// the previous visit; the custom field cache is cleared before those layouts
				// reload.
				_toolbarsManager.Manager = linkInfo.ToolbarsManager;
				_fieldSelectionTree.ClearCustomFieldCache();
				_layoutDesigner.LoadLayouts(linkInfo.LoadedReports, _reportPresenter);
				SubscribeToToolbarEvents();
			}
			// Runs even without link info; the FilePrintPreview tool is read only when a toolbar
			// manager is set.
			ToolbarsManager_RefreshToolbar(null);
			// These handlers are added on each show and removed in OnScreenChange, so shows and
			// screen changes must stay paired or handlers would run twice.
			_layoutDesigner.CurrentDesignerChanged += LayoutDesigner_CurrentDesignerChanged;
			_layoutDesigner.CurrentDesignerChanging += LayoutDesigner_CurrentDesignerChanging;
			Application.Idle += Application_Idle;
			base.OnShowScreen();
		}

		protected override void OnScreenChange(ScreenChangeEventArgs e)
		{
			// Must come before Manager is set to null, because unsubscribing does nothing once
			// Manager is null.
			UnsubscribeFromToolbarEvents();
			var linkInfo = LinkInfo as CustomFormatLinkInfo;
			if (linkInfo != null)
			{
				linkInfo.ToolbarsManager = _toolbarsManager.Manager;
				// _loadedReports was filled by OnScreenChanging just before this runs.
				linkInfo.LoadedReports = _loadedReports;
			}
			_toolbarsManager.Manager = null;
			_reportTreeManager.ClearReportPresenter();
			_reportPresenter = null;
			_previewCustomFormatManager.ClosePreview();
			_layoutDesigner.CurrentDesignerChanged -= LayoutDesigner_CurrentDesignerChanged;
			_layoutDesigner.CurrentDesignerChanging -= LayoutDesigner_CurrentDesignerChanging;
			Application.Idle -= Application_Idle;
			base.OnScreenChange(e);
		}

		protected override void OnScreenChanging(ScreenChangingEventArgs e)
		{
			// The open layouts and current designer are captured before CloseAllLayouts, so the
			// state from before the close attempt is kept.
			var loadedReports = _layoutDesigner.GetLoadedReports();
			var currentDesigner = _layoutDesigner.CurrentDesigner;
			e.Cancel = !_layoutDesigner.CloseAllLayouts();
			base.OnScreenChanging(e);
			// If any layout refuses to close, navigation is cancelled and CancelChanges brings the
			// tree nodes back in line with the layouts that are still open.
			if (e.Cancel)
			{
				FormatUtility.CancelChanges(this, loadedReports);
				return;
			}
			_loadedReports = loadedReports;
			if (currentDesigner != null)
			{
				currentDesigner.ClearControlsFromClipboard();
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();
			Text = DesignStrings.CustomFormatScreen_CustomFormats;
			// Index 0 is the left formats pane and index 1 the right fields pane, matching the
			// order the dock areas are added in InitializeComponent.
			_ultraDockManager.DockAreas[0].Panes[0].Text = DesignStrings.CustomFormatScreen_CustomFormats;
			_ultraDockManager.DockAreas[1].Panes[0].Text = DesignStrings.CustomFormatScreen_Fields;
			_propertyLabel.Text = DesignStrings.CustomFormatScreen_Properties;
			_addInvoiceMenuItem.Text = DesignStrings.CustomFormatScreen_AddInvoice;
			_addStatementMenuItem.Text = DesignStrings.CustomFormatScreen_AddStatement;
			_addCustomReportMenuItem.Text = DesignStrings.CustomFormatScreen_AddReport;
			_addCustomMailingMenuItem.Text = DesignStrings.CustomFormatScreen_AddLabelOrLetter;
			_copyMenuItem.Text = DesignStrings.Edit_CopyFormat;
			_editMenuItem.Text = DesignStrings.Edit_Edit;
			_deleteMenuItem.Text = DesignStrings.Edit_Delete;
			_restoreMenuItem.Text = DesignStrings.Edit_RestoreDefault;
			_reportTreeManager.PerformTranslation(() => _layoutDesigner.ResetGridItemPropertyDescriptors(false));
			_previewCustomFormatManager.PerformTranslationForNonModalDialog();
		}

		/// <summary>
		/// Forwards to the presenter, which is null outside the period between OnShowScreen and
		/// OnScreenChange.
		/// </summary>
		internal DataRow AddCustomLayout(Guid standardLayoutGuid, string primaryTable)
		{
			return _reportPresenter.AddCustomLayout(standardLayoutGuid, primaryTable);
		}

		private void AdjustPropertyGridDescriptionPane_Part1()
		{
			ReportExtensionReflectionMethods.SetSizeRatio(_propertyGrid, 40);
		}

		private void AdjustPropertyGridDescriptionPane_Part2()
		{
			ReportExtensionReflectionMethods.SetUserSized(_propertyGrid, true);
		}

		private void RefreshColors()
		{
			_dockManager.RefreshColors(this);
			_centerPanel.BackColor = SystemColors.Control;
			_customFormatsPanel.BackColor = SystemColors.Control;
			_customFormatDesignerPanel.BackColor = SystemColors.Control;
			_customFormatDesignerBorderPanel.BackColor = _ultraDockManager.DefaultPaneSettings.TabAppearance.BorderColor;
		}

		private void SubscribeToToolbarEvents()
		{
			if (_toolbarsManager.Manager != null)
			{
				_toolbarsManager.Manager.ToolClick += ToolbarsManager_ToolClick;
				_toolbarsManager.Manager.ToolValueChanged += ToolbarsManager_ToolValueChanged;
			}
		}

		private void UnsubscribeFromToolbarEvents()
		{
			if (_toolbarsManager.Manager != null)
			{
				_toolbarsManager.Manager.ToolClick -= ToolbarsManager_ToolClick;
				_toolbarsManager.Manager.ToolValueChanged -= ToolbarsManager_ToolValueChanged;
			}
		}

		/// <summary>
		/// Takes the node under the mouse cursor. It returns false for no node, nodes with children
		/// and invoice or statement root nodes. Otherwise it activates the node and caches its
		/// DataKey, the matching definition row and its report_type_KEY; a node with DataKey 12,
		/// for example, caches the row whose key is 12.
		/// </summary>
		private bool IsSelectedFormatNodeCached()
		{
			var formatNode = ReportExtensionMethods.GetUltraTreeNodeFromCursor(_customFormatsUltraTree);
			if (formatNode == null || formatNode.HasNodes || ReportTreeManager.IsInvoiceOrStatementRootNode(formatNode))
			{
				return false;
			}
			ReportExtensionMethods.SetUltraTreeActiveNode(_customFormatsUltraTree, formatNode);
			_selectedFormatKey = (int)formatNode.DataKey;
			_selectedFormatRow = _reportPresenter.GetReportDefinitionRowByKey(_selectedFormatKey);
			_selectedFormatType = (ReportType)_selectedFormatRow["report_type_KEY"];
			return true;
		}

		/// <summary>
		/// True only when a designer is open, its main definition has a modified standard layout,
		/// and that definition's report_definition_KEY equals the cached selection key.
		/// </summary>
		private bool IsSelectedFormatInCurrentDesignerAndIsStandardLayoutModified()
		{
			if (_layoutDesigner.CurrentDesigner == null)
			{
				return false;
			}
			var currentFormatRow = _layoutDesigner.CurrentMainReportDefinition;
			return _reportPresenter.IsStandardLayoutModified(currentFormatRow)
				&& _selectedFormatKey == (int)currentFormatRow["report_definition_KEY"];
		}

		/// <summary>
		/// Copies default_report_layout over custom_report_layout, then recurses into each
		/// subreport row of this definition, so a nested tree of subreports is reset; recursion
		/// stops at rows with no subreports.
		/// </summary>
		private void RestoreStandardLayoutDefault(DataRow formatRow)
		{
			formatRow["custom_report_layout"] = formatRow["default_report_layout"];
			var subReportRows = _reportPresenter.GetSubReportRows(formatRow["report_definition_KEY"]);
			foreach (var subReportRow in subReportRows)
			{
				RestoreStandardLayoutDefault(subReportRow);
			}
		}

		/// <summary>
		/// Each Add method passes its ReportType to FormatUtility.AddFormat, which rejects standard
		/// layout types.
		/// </summary>
		private void AddInvoice()
		{
			FormatUtility.AddFormat(this, ReportType.Invoice);
		}

		private void AddStatement()
		{
			FormatUtility.AddFormat(this, ReportType.Statement);
		}

		private void AddReport()
		{
			FormatUtility.AddFormat(this, ReportType.CustomReport);
		}

		private void AddMailing()
		{
			FormatUtility.AddFormat(this, ReportType.CustomMailing);
		}

		/// <summary>
		/// Uses the cached selection, so IsSelectedFormatNodeCached must have returned true
		/// beforehand.
		/// </summary>
		private void EditFormat()
		{
			_layoutDesigner.LoadLayout(_selectedFormatRow, _reportPresenter);
		}

		private void CloseFormat()
		{
			FormatUtility.CloseFormat(this);
		}

		private void SaveFormat()
		{
			FormatUtility.SaveFormat(this);
		}

		internal void PrintPreview()
		{
			_previewCustomFormatManager.ShowPreview(this, _layoutDesigner, _reportPresenter);
		}

		private void LaunchWizard()
		{
			FormatUtility.LaunchWizard(this);
		}

		/// <summary>
		/// Does nothing until a Manager is set; otherwise the preview manager's refresh flag
		/// follows the Enabled state of the FilePrintPreview tool after the toolbar refresh.
		/// </summary>
		private void ToolbarsManager_RefreshToolbar(PropertyValueChangedEventArgs e)
		{
			if (_toolbarsManager.Manager != null)
			{
				_toolbarsManager.RefreshToolbar(_layoutDesigner.CurrentDesigner, this, e);
				_previewCustomFormatManager.EnablePreviewRefresh(_toolbarsManager.Manager.Tools["FilePrintPreview"].SharedProps.Enabled);
			}
		}

		#endregion

		#region Properties

		public bool GotInvoicePrivileges
		{
			get { return _reportTreeManager.GotInvoicePrivileges; }
		}

		public bool GotStatementPrivileges
		{
			get { return _reportTreeManager.GotStatementPrivileges; }
		}

		/// <summary>
		/// Reflects privileges and the existence of a Report-type definition, as set in OnLoad and
		/// OnShowScreen.
		/// </summary>
		public bool EnableAddReportMenuItem
		{
			get { return _enableAddReportMenuItem; }
		}

		public bool GotCustomMailingPrivileges
		{
			get { return _reportTreeManager.GotCustomMailingPrivileges; }
		}

		internal PracticeFormulaEngine FormulaEngine
		{
			get { return _layoutDesigner.FormulaEngine; }
		}

		/// <summary>
		/// Reads through the presenter, so it is only usable while the screen is shown.
		/// </summary>
		internal DataTable ReportDefinitionTable
		{
			get { return _reportPresenter.ReportDefinitionTable; }
		}

		#endregion
		#endregion
		#region Event Handlers
		#endregion
		#endregion
	}
}
