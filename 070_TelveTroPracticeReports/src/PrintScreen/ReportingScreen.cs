/*
 * Runs a screen where the user builds a list of reports, or of labels and letters, and then
 * previews or prints it. The screen has an available tree, a selected tree and an options panel
 * for the active selected report. Choosing from the available tree (button, double-click or drag)
 * copies nodes into the selected tree and records a SelectedReportInfo under each new node key in
 * _selectedReports. A chosen profile becomes a parent node over its reports and is tracked in
 * _selectedProfiles. When the screen is left, GetLinkInfo stores the selected tree, active key and
 * options in the link info and clears everything; on the next show, SetLinkInfo rebuilds them and
 * drops reports and profiles that no longer exist. BuildReportRequests turns the selected nodes
 * into a request data set for preview and print.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.PrintScreen
{
	[Screen("Reporting Screen", typeof(ReportingLinkInfo), "tbd", false, true, true)]
	public class ReportingScreen : ApplicationScreenBase, IReportOutputSender
	{
		/// <summary>
		/// Both tag constants end with this same suffix.
		/// </summary>
		private const string CategoryTagAndProfileTagSuffix = "__7D271C89_EC69_4436_966D_CF79E6166754";
		internal const string CategoryTag = "CATEGORY" + CategoryTagAndProfileTagSuffix;
		/// <summary>
		/// Used as the key of the Profiles root node in the available tree, and as the Tag of each
		/// profile node there and of each profile parent node in the selected tree.
		/// </summary>
		internal const string ProfileTag = "PROFILE" + CategoryTagAndProfileTagSuffix;

		private readonly PracticeSchema.Enumerations.ReportType _reportType;
		private readonly string _clientSettingsKey;
		private readonly ReportTreeCategoryExpandedSettings _reportTreeCategoryExpandedSettings;
		/// <summary>
		/// Keyed by selected-tree node key, with one entry per selected report leaf, including the
		/// children of profile parent nodes. Profile parent nodes have no entry here; AfterActivate
		/// and CreateReportRequest index this map directly, so every report leaf they reach must
		/// have an entry.
		/// </summary>
		private readonly Dictionary<string, SelectedReportInfo> _selectedReports = new Dictionary<string, SelectedReportInfo>();
		/// <summary>
		/// Maps the node key of each profile parent node in the selected tree to its profile key.
		/// When there is exactly one entry, the profiles dialog opens with that profile
		/// preselected.
		/// </summary>
		private readonly Dictionary<string, int> _selectedProfiles = new Dictionary<string, int>();
		private IDataService _dataService;
		private ReportGUIPresenter _reportPresenter;
		private ReportProfilesPresenter _profilesPresenter;
		private ReportTreeDropHighlightDrawFilter _dropHighlightDrawFilter;
		/// <summary>
		/// Set when a drag starts, together with _draggingAvailableReport. The drag-over, drop and
		/// allowed-position handlers branch on which tree the drag came from and on this node's
		/// level and parent.
		/// </summary>
		private UltraTreeNode _draggingNode;
		private bool _draggingAvailableReport;
		/// <summary>
		/// True while the mouse is over an expand/collapse glyph in the selected tree. While it is
		/// set, the click and double-click handlers ignore the click, so using the glyph neither
		/// toggles the node a second time nor removes it.
		/// </summary>
		private bool _isMouseOnExpansionIndicator;
		/// <summary>
		/// Set by OnShowScreen just before SetLinkInfo, so the next PerformTranslation leaves the
		/// node texts alone for one call. PerformTranslation clears it at its end.
		/// </summary>
		private bool _skipUpdateTreeNodeDescriptions;
		/// <summary>
		/// While true, SaveActiveReportOptions does nothing. Bulk selection and reloading set it so
		/// that options-control values are not written into whichever node happens to be active in
		/// between.
		/// </summary>
		private bool _skipSavingOptions;
		private bool _isLoaded;
		private bool _isDisposed;
		private SplitterSettings _splitterSettings;

		/// <summary>
		/// Default screen: ReportType.Reports and the client settings key "ReportingScreen".
		/// Derived screens pass their own type and key through the protected constructor.
		/// </summary>
		public ReportingScreen() : this(PracticeSchema.Enumerations.ReportType.Reports, @"ReportingScreen") { }

		protected ReportingScreen(PracticeSchema.Enumerations.ReportType reportType, [NotNull] string clientSettingsKey)
		{
			InitializeComponent();
			_reportType = reportType;
			// Birthday-label screens have page breaks turned off in the options control.
			if (_reportType == PracticeSchema.Enumerations.ReportType.BirthdayLabels)
				_reportOptionsControl.DisablePageBreaks();
			_clientSettingsKey = clientSettingsKey;
			// Category expanded states are stored under the same client settings key that
			// SplitterSettings extends with ".Reports" and ".Options".
			_reportTreeCategoryExpandedSettings = new ReportTreeCategoryExpandedSettings(_availableReportsUltraTree, clientSettingsKey);
		}

		protected override void Dispose(bool disposing)
		{
			// _isDisposed makes a second call return at once. The finally block runs base disposal
			// and sets the flag even if removing the theme handler throws. The theme handler is
			// removed only when disposing is true.
			lock (this)
			{
				if (_isDisposed)
					return;
				try
				{
					if (disposing)
						XPThemes.ThemeChanged -= XPThemes_ThemeChanged;
				}
				finally
				{
					base.Dispose(disposing);
					_isDisposed = true;
				}
			}
		}

		/// <summary>
		/// Services, presenters, the drop-highlight filter and splitter settings are created here,
		/// not in the constructor, and none of them are created in design mode. _isLoaded is set
		/// last; PerformTranslation and SetLinkInfo return early until it is true.
		/// </summary>
		protected override void OnLoad([NotNull] EventArgs e)
		{
			base.OnLoad(e);

			if (DesignMode)
				return;

			_dataService = PracticeSchema.ServiceManager.CurrentDataService;
			_reportPresenter = new ReportGUIPresenter();
			_profilesPresenter = new ReportProfilesPresenter(_reportType);

			XPThemes.ThemeChanged += XPThemes_ThemeChanged;

			// The filter calls DropHighlight_SetNodePositionsAllowed for each node, to learn where
			// a drop line may be drawn on it.
			_dropHighlightDrawFilter = new ReportTreeDropHighlightDrawFilter(_selectedReportsUltraTree, DropHighlight_SetNodePositionsAllowed);
			// Constructing SplitterSettings restores the saved splitter positions and starts
			// saving them whenever a splitter moves.
			_splitterSettings = new SplitterSettings(this);

			RefreshColors();
			_isLoaded = true;
		}

		protected override void OnShowScreen()
		{
			var reportingLinkInfo = (ReportingLinkInfo)LinkInfo;
			// A null LinkInfo makes the cast yield null, and then nothing is restored.
			if (reportingLinkInfo != null)
			{
				//needed here(when reporting screen is not on the first tab) because PerformTranslation is called before OnViewChanged of the RegisteredScreenView
				_skipUpdateTreeNodeDescriptions = true;
				SetLinkInfo(reportingLinkInfo);
			}
			base.OnShowScreen();
		}

		protected override void OnScreenChanging(ScreenChangingEventArgs e)
		{
			// NOTE: This is needed here (from OnScreenChanging if this is not the first tab) because
			//         SetLinkInfo is called from OnShowScreen and GetLinkInfo from OnActiveViewChanging.
			var reportingLinkInfo = (ReportingLinkInfo)LinkInfo;
			// Captures the screen state before the base handling runs. GetLinkInfo also clears
			// both trees and the presenter data, so after this the screen can only be rebuilt
			// through SetLinkInfo in OnShowScreen.
			if (reportingLinkInfo != null)
				GetLinkInfo(reportingLinkInfo);
			base.OnScreenChanging(e);
		}

		public override void RefreshData()
		{
			_reportOptionsControl.RefreshData();
		}

		public override void PerformTranslation()
		{
			// Throws ObjectDisposedException once Dispose has run.
			CheckForDisposal();

			if (!_isLoaded)
				return;

			base.PerformTranslation();

			// Only BirthdayLabels gets the labels-and-letters wording; every other report type
			// gets report wording.
			bool isReport = _reportType != PracticeSchema.Enumerations.ReportType.BirthdayLabels;

			Text = isReport ? ReportStrings.ReportScreen_PrintReports : ReportStrings.ReportScreen_PrintLabelsAndLetters;
			var selectedReportsHeaderLabelText = isReport ? ReportStrings.ReportScreen_SelectedReports : ReportStrings.ReportScreen_SelectedLabelsAndLetters;
			var reportOptionsHeaderLabelText = isReport ? ReportStrings.ReportScreen_ReportOptions : ReportStrings.ReportScreen_LabelAndLetterOptions;

			_outlookNavPaneHeaderLabel.Text = Text;
			_selectedReportsHeaderLabel.Text = selectedReportsHeaderLabelText;
			_reportOptionsHeaderLabel.Text = reportOptionsHeaderLabelText;
			_selectButton.Text = ReportStrings.ReportScreen_Select;
			_removeButton.Text = ReportStrings.ReportScreen_Remove;
			_profilesButton.Text = ReportStrings.ReportScreen_Profiles;
			_previewSelectedButton.Text = ReportStrings.ReportScreen_PreviewSelected;
			_printSelectedButton.Text = ReportStrings.ReportScreen_PrintSelected;

			// The header and button texts were just changed, so the minimum tree-panel widths are
			// recomputed from their new preferred sizes.
			_splitterSettings.SetMinimumWidthForReportTreePanels();

			if (_reportPresenter == null)
				return;

			// Node descriptions are updated only after the presenter exists and the available tree
			// has been populated.
			if (_availableReportsUltraTree.Nodes.Count <= 0)
				return;

			if (!_skipUpdateTreeNodeDescriptions)
			{
				UpdateTreeNodeDescriptions(_availableReportsUltraTree);
				UpdateTreeNodeDescriptions(_selectedReportsUltraTree);
				// The Profiles root and the "Most Recently Printed" child are found by their fixed
				// keys, so their displayed text can be retranslated whatever language it is
				// currently in.
				if (_availableReportsUltraTree.Nodes.Exists(ProfileTag))
				{
					UltraTreeNode node = _availableReportsUltraTree.Nodes[ProfileTag];
					node.Text = ReportStrings.ReportScreen_Profiles;
					if(node.Nodes.Exists(@"Most Recently Printed"))
						node.Nodes[@"Most Recently Printed"].Text = ReportStrings.ReportProfile_MostRecentlyPrinted;
				}
			}
			// Cleared on every call that gets this far, so only the one translation right after
			// OnShowScreen is skipped.
			_skipUpdateTreeNodeDescriptions = false;
		}

		[CanBeNull]
		public DataSet BuildReportRequests()
		{
			// Writes the options on screen into the active node's entry first, so the requests use
			// what the user currently sees.
			SaveActiveReportOptions();

			// Returns null when nothing is selected. PreviewSelected passes the result on
			// unchanged.
			if (_selectedReportsUltraTree.Nodes.Count == 0)
				return null;

			DataSet reportRequestSet = InvariantCulture.NewDataSet();
			ReportRequestEntity.Instance.FillSchema(reportRequestSet, false);
			DataTable reportRequests = reportRequestSet.Tables[@"ReportRequest"];

			// Only two levels are walked. A top-level node with children, such as a profile
			// parent, contributes each child; a top-level leaf contributes itself. Requests are
			// therefore added in tree order.
			foreach (UltraTreeNode node in _selectedReportsUltraTree.Nodes)
			{

				if (node.HasNodes)
				{
					foreach (UltraTreeNode childNode in node.Nodes)
					{
						ControlUtility.CreateReportRequest(this, reportRequests, childNode);
					}
				}
				else
				{
					ControlUtility.CreateReportRequest(this, reportRequests, node);
				}
			}

			// The rows are accepted before they are handed to SaveMostRecentlyPrintedReports. The
			// report definition table is then merged in, so the returned set carries the
			// definitions alongside the requests.
			reportRequestSet.AcceptChanges();
			_profilesPresenter.SaveMostRecentlyPrintedReports(reportRequests, ControlUtility.CurrentStaffKey);
			reportRequestSet.Merge(_reportPresenter.ReportDefinitionTable);

			return reportRequestSet;
		}

		public DataSet GetUpdateDataForReportRequest(DataRow reportRequest)
		{
			// Nothing to do yet
			return null;
		}

		public void HandleUpdateDataWithErrors(DataSet updateDataWithErrors, IWin32Window owner)
		{
			// Nothing to do yet
		}

		public void DoPostPrintProcessing(DataSet updateDataWithErrors)
		{
			// Nothing to do yet			
		}

		/// <summary>
		/// Returns the text after the last dot of the node key, but only when the node belongs to
		/// the given profile; otherwise returns null. For a key built by CreateProfileReportNode as
		/// "&lt;profile node key&gt;.17" the result is "17". A key with no dot gives index -1 + 1 =
		/// 0, so the whole key is returned.
		/// </summary>
		[CanBeNull] internal static string GetReportProfileReportDefinitionKey(int profileKey, [NotNull] UltraTreeNode reportSelection)
		{
			string key = reportSelection.Key;
			if (!ReportTreeUtility.IsNodeForProfileKey(reportSelection, profileKey))
				return null;
			return key.Substring(StringOrdinal.LastIndexOf(key, ".") + 1);
		}

		internal string UserReportOptionsSerialized(object reportDefinitionKey, ref UserReportOptions reportOptions)
		{
			return _reportPresenter.UserReportOptionsSerialized(reportDefinitionKey, ref reportOptions);
		}

		[NotNull]
		private Dictionary<string, UserReportOptions> GetSelectedReportsUserOptions()
		{
			// Builds a new dictionary with the same keys, so callers cannot change
			// _selectedReports' membership. The UserReportOptions objects themselves are the same
			// instances.
			var reportOptions = new Dictionary<string, UserReportOptions>();
			foreach (KeyValuePair<string, SelectedReportInfo> selectedReport in _selectedReports)
			{
				reportOptions.Add(selectedReport.Key, selectedReport.Value._userOptions);
			}
			return reportOptions;
		}

		private void SetSelectedReportsActiveNode(UltraTreeNode selectedNode)
		{
			_selectedReportsUltraTree.SetUltraTreeActiveNode(selectedNode);
		}

		private void CheckForDisposal()
		{
			if (_isDisposed)
				throw new ObjectDisposedException(Name);
		}

		/// <summary>
		/// Must be paired with a later SetLinkInfo. It saves the active options, stores the
		/// selected tree as binary together with the active node key and a copy of the options map,
		/// and then clears both trees, both dictionaries, both presenter data sets and the options
		/// control's data.
		/// </summary>
		private void GetLinkInfo([NotNull] ReportingLinkInfo reportingLinkInfo)
		{
			CheckForDisposal();

			SaveActiveReportOptions();

			string selectedNodeKey = _selectedReportsUltraTree.Nodes.Count == 0 ? null : _selectedReportsUltraTree.ActiveNode.Key;
			reportingLinkInfo.SelectedReports = _selectedReportsUltraTree.SaveUltraTreeAsBinary();
			reportingLinkInfo.SelectedNodeKey = selectedNodeKey;
			reportingLinkInfo.ReportOptions = GetSelectedReportsUserOptions();

			_availableReportsUltraTree.Nodes.Clear();
			_selectedReportsUltraTree.Nodes.Clear();

			_selectedReports.Clear();
			_selectedProfiles.Clear();
			_reportPresenter.ReportDataSet.Clear();
			_profilesPresenter.ProfileDataSet.Clear();
			_reportOptionsControl.ReleaseData();
		}

		private void SetLinkInfo([NotNull] ReportingLinkInfo reportingLinkInfo)
		{
			CheckForDisposal();

			if (!_isLoaded)
				return;

			// Suppresses option saving while the trees are rebuilt. The options control has not
			// yet loaded any of the restored reports, so saving now would write wrong values.
			_skipSavingOptions = true;

			// The available tree must be filled first, because the pruning and reloading below
			// look up report definitions and the Profiles node built here.
			LoadAvailableReportsAndProfiles();

			if (reportingLinkInfo.SelectedReports != null)
			{
				_selectedReportsUltraTree.LoadUltraTreeFromBinary(reportingLinkInfo.SelectedReports);
				// AfterActivate is detached and painting is suspended while nodes are pruned and
				// renamed, so activation does not try to load options from half-rebuilt entries.
				// It is reattached after EndUpdate.
				_selectedReportsUltraTree.AfterActivate -= SelectedReports_AfterActivate;
				_selectedReportsUltraTree.BeginUpdate();
				// Missing profiles are collected during the walk and flattened afterwards.
				// Flattening moves nodes within the same top-level collection that the walk
				// iterates.
				var deletedProfiles = new List<int>();
				RemoveDeletedReports(_selectedReportsUltraTree.Nodes);
				ReloadSelectedReports(_selectedReportsUltraTree.Nodes, reportingLinkInfo, deletedProfiles);
				foreach (int profile in deletedProfiles)
					RemoveParentNodesForDeletedProfile(profile);
				_selectedReportsUltraTree.EndUpdate();
				_selectedReportsUltraTree.AfterActivate += SelectedReports_AfterActivate;
			}

			UltraTreeNode selectedNode = null;
			if (reportingLinkInfo.SelectedNodeKey != null)
			{
				selectedNode = _selectedReportsUltraTree.GetNodeByKey(reportingLinkInfo.SelectedNodeKey);
				// If the saved key no longer exists, the first node is used instead. If no key was
				// saved, selectedNode stays null.
				if (selectedNode == null && _selectedReportsUltraTree.Nodes.Count > 0)
					selectedNode = _selectedReportsUltraTree.Nodes[0];
			}

			// Data and custom fields are reloaded before activation, so the options control can
			// show the active report. Saving is re-enabled only after activation, because
			// activation triggers BeforeActivate's save.
			RefreshData();
			_reportOptionsControl.ReloadCustomFields();
			SetSelectedReportsActiveNode(selectedNode);
			_skipSavingOptions = false;
			UpdateButtonStates();
		}

		private void UpdateTreeNodeDescriptions([NotNull] UltraTree tree)
		{
			tree.BeginUpdate();
			ReportTreeUtility.UpdateTreeNodeDescriptions(tree.Nodes, _reportPresenter, _selectedReportsUltraTree.ActiveNode, _reportOptionsControl.DescriptionValueLabel);
			tree.EndUpdate();
		}

		/// <summary>
		/// Walks backwards so that Remove does not shift the indexes still to be visited. A leaf is
		/// removed when its report definition no longer exists. Profile leaves are kept here;
		/// ReloadSelectedReports removes empty profile nodes.
		/// </summary>
		private void RemoveDeletedReports([NotNull] TreeNodesCollection treeNodes)
		{
			for (int i = treeNodes.Count - 1; i >= 0; i--)
			{
				UltraTreeNode node = treeNodes[i];

				if (node.HasNodes)
					RemoveDeletedReports(node.Nodes);
				else if (!ReportTreeUtility.IsNodeForProfile(node) && _reportPresenter.GetReportDefinitionRowByKey(node.DataKey) == null)
					node.Remove();
			}
		}

		/// <summary>
		/// Walks backwards over the nodes. An empty profile node is removed. A profile with
		/// children has its children reloaded first. The profile is treated as deleted when its row
		/// is missing or when the available Profiles node has no child keyed by its description,
		/// which is how LoadAvailableProfilesNode keys them. Report nodes need an options entry
		/// under their key in the link info. A child of a profile gets its description adjusted by
		/// its own options; a top-level node gets the plain translated text.
		/// </summary>
		private void ReloadSelectedReports([NotNull] TreeNodesCollection treeNodes, [NotNull] ReportingLinkInfo reportingLinkInfo, [NotNull] List<int> deletedProfiles)
		{
			for (int i = treeNodes.Count - 1; i >= 0; i--)
			{
				UltraTreeNode node = treeNodes[i];
				if (ReportTreeUtility.IsNodeForProfile(node))
				{
					if (!node.HasNodes)
						node.Remove();
					else
					{
						UltraTreeNode profilesNode = _availableReportsUltraTree.Nodes[ProfileTag];
						ReloadSelectedReports(node.Nodes, reportingLinkInfo, deletedProfiles);

						DataRow profileRow = _profilesPresenter.ReportProfileTableRows.Find(node.DataKey);
						string profileDescription = profileRow == null ? null : (string)profileRow[ReportProfileEntity.Description];

						if (profileDescription == null || !profilesNode.Nodes.Exists(profileDescription))
							deletedProfiles.Add((int)node.DataKey);
						else
						{
							_selectedProfiles.Add(node.Key, (int)node.DataKey);
							node.Text = profileDescription;
						}
					}
				}
				else
				{
					UserReportOptions userOptions = reportingLinkInfo.ReportOptions[node.Key];
					CustomReportLayout customLayout = _reportPresenter.GetCustomReportLayout(node.DataKey);
					_selectedReports.Add(node.Key, new SelectedReportInfo(customLayout, userOptions));
					string translatedReportDescription = GetTranslatedReportDescription(node.DataKey);
					node.Text = node.Parent == null ? translatedReportDescription : userOptions.GetActualReportDescription(translatedReportDescription);
				}
			}
		}

		/// <summary>
		/// Flattens every top-level parent node of the given profile. Its children are taken from
		/// last to first; each gets a fresh unique key and plain text, has its _selectedReports
		/// entry re-keyed, and is placed just before the node moved previously, which for the first
		/// one is the parent. For a parent P with A, B, C: C goes before P, B before C, A before B,
		/// giving A, B, C, P. P is then removed.
		/// </summary>
		private void RemoveParentNodesForDeletedProfile(int profileKey)
		{
			for (int i = _selectedReportsUltraTree.Nodes.Count - 1; i >= 0; i--)
			{
				UltraTreeNode node = _selectedReportsUltraTree.Nodes[i];
				if (ReportTreeUtility.IsNodeForProfileKey(node, profileKey))
				{
					UltraTreeNode previousNode = null;
					for (int nodeIndex = node.Nodes.Count - 1; nodeIndex >= 0; nodeIndex--)
					{
						UltraTreeNode childNode = node.Nodes[nodeIndex];
						SelectedReportInfo selectedReportInfo = _selectedReports[childNode.Key];
						_selectedReports.Remove(childNode.Key);
						childNode.Key = ReportTreeUtility.GetUniqueSelectedNodeKey(_selectedReportsUltraTree.Nodes, childNode, false);
						childNode.Text = GetTranslatedReportDescription(childNode.DataKey);
						_selectedReports.Add(childNode.Key, selectedReportInfo);

						if (previousNode == null)
							childNode.Reposition(node, NodePosition.Previous);
						else
							childNode.Reposition(previousNode, NodePosition.Previous);

						previousNode = childNode;
					}
					node.Remove();
				}
			}
		}

		[NotNull]
		private string GetTranslatedReportDescription([NotNull] object reportDefinitionKey)
		{
			DataRow row = _reportPresenter.GetReportDefinitionRowByKey(reportDefinitionKey);
			return ReportUtility.GetTranslatedDescription(row);
		}

		private void LoadAvailableReportsAndProfiles()
		{
			// The callback adds the Profiles node once the standard layouts have populated the
			// tree.
			_reportTreeCategoryExpandedSettings.LoadStandardLayoutsAndPopulateTree(_reportPresenter, _reportType, true, true, () => LoadAvailableProfilesNode());
		}

		/// <summary>
		/// Rebuilds the Profiles node from the presenter's rows, clearing an existing node's
		/// children first so repeated calls do not duplicate them. Empty profiles are skipped. A
		/// row with a staff key becomes a node keyed "Most Recently Printed"; any other row is
		/// keyed by its description. With no rows, the Profiles node is removed. profilesChanged
		/// expands the node after the profiles dialog has made changes.
		/// </summary>
		private void LoadAvailableProfilesNode(bool profilesChanged = false)
		{
			_profilesPresenter.ReloadAvailableProfiles();

			if (_profilesPresenter.ReportProfileTableRows.Count > 0)
			{
				// Add a Profiles node in the available reports tree.
				UltraTreeNode profilesNode;
				if (_availableReportsUltraTree.Nodes.Exists(ProfileTag))
				{
					profilesNode = _availableReportsUltraTree.Nodes[ProfileTag];
					profilesNode.Nodes.Clear();
				}
				else
				{
					profilesNode = _availableReportsUltraTree.Nodes.Add(ProfileTag, ReportStrings.ReportScreen_Profiles);
					_reportTreeCategoryExpandedSettings.InitializeProfileCategoryNode(profilesNode);
				}

				foreach (DataRow profileRow in _profilesPresenter.ReportProfileTableRows)
				{
					var profileKey = (int)profileRow[ReportProfileEntity.ReportProfileKey];
					if (_profilesPresenter.IsProfileEmpty(profileKey))
						continue;
					string profileDescription = (string)profileRow[ReportProfileEntity.Description];
					UltraTreeNode profileNode;
					if (profileRow[ReportProfileEntity.StaffKey] == DBNull.Value)
						profileNode = profilesNode.Nodes.Add(profileDescription);
					else
						profileNode = profilesNode.Nodes.Add(@"Most Recently Printed", ReportStrings.ReportProfile_MostRecentlyPrinted);
					profileNode.DataKey = profileKey;
					profileNode.Tag = ProfileTag;
				}

				if (profilesChanged)
					profilesNode.Expanded = true;
			}
			else if (_availableReportsUltraTree.Nodes.Exists(ProfileTag))
			{
				_availableReportsUltraTree.Nodes[ProfileTag].Remove();
			}
		}

		/// <summary>
		/// Chooses what to select: a profile node selects that profile, the Profiles root selects
		/// each of its profiles, and any other node is a report or a category. A wait cursor is
		/// shown for the whole operation.
		/// </summary>
		private void SelectReport([NotNull] UltraTreeNode reportNode)
		{
			using (new TemporaryWaitCursor())
			{
				if (ReportTreeUtility.IsNodeForProfile(reportNode))
				{
					SelectProfile(reportNode, null, NodePosition.Last);
					return;
				}
				if (reportNode.Key == ProfileTag)
				{
					foreach (UltraTreeNode profileNode in reportNode.Nodes)
					{
						SelectProfile(profileNode, null, NodePosition.Last);
						// Suppresses the save at the start of the next profile's selection. It is
						// cleared after the loop.
						_skipSavingOptions = true;
					}
					_skipSavingOptions = false;
					return;
				}
				SelectReport(reportNode, null, NodePosition.Last);
			}
		}

		private void SelectReport(UltraTreeNode reportNode, UltraTreeNode insertNode, NodePosition insertPosition)
		{
			SelectReport(reportNode, insertNode, insertPosition, null);
		}

		/// <summary>
		/// For a category, each child is selected in turn, and AfterActivate is reattached just
		/// before the last child, so only that final activation loads the options control. For a
		/// report leaf, the active options are saved, a new uniquely keyed node is created and its
		/// entry loaded, and the node is appended and then repositioned for First, Previous or
		/// Next; Last keeps it at the end. A node whose key starts with the profile tag, already
		/// built by SelectProfile, is added as it is.
		/// </summary>
		private void SelectReport([NotNull] UltraTreeNode reportNode, UltraTreeNode insertNode, NodePosition insertPosition, [CanBeNull] UserReportOptions reportOptions)
		{
			if (reportNode.HasNodes && ReportTreeUtility.IsNodeForCategory(reportNode))
			{
				_selectedReportsUltraTree.AfterActivate -= SelectedReports_AfterActivate;
				for (int i = 0; i < reportNode.Nodes.Count; i++)
				{
					if (i == reportNode.Nodes.Count - 1)
						_selectedReportsUltraTree.AfterActivate += SelectedReports_AfterActivate;
					SelectReport(reportNode.Nodes[i], insertNode, insertPosition);
					_skipSavingOptions = true;
				}
			}
			else
			{
				SaveActiveReportOptions();
				_skipSavingOptions = true;
				UltraTreeNode newReportNode;
				if (ReportTreeUtility.NodeKeyStartsWithProfileTag(reportNode))
					newReportNode = reportNode;
				else
				{
					newReportNode = CreateNewSelectedNode(reportNode, false);
					LoadSelectedReport(newReportNode, reportOptions);
				}
				_selectedReportsUltraTree.BeginUpdate();
				_selectedReportsUltraTree.Nodes.Add(newReportNode);
				if (insertPosition == NodePosition.First)
					newReportNode.Reposition(_selectedReportsUltraTree.Nodes, 0);
				else if (insertPosition == NodePosition.Previous || insertPosition == NodePosition.Next)
					newReportNode.Reposition(insertNode, insertPosition);

				SetSelectedReportsActiveNode(newReportNode);
				_selectedReportsUltraTree.EndUpdate();
			}
			_skipSavingOptions = false;
			UpdateButtonStates();
		}

		/// <summary>
		/// "Most Recently Printed" is not added as a group; its reports become separate top-level
		/// nodes. Any other profile gets a new parent node tagged ProfileTag, whose children are
		/// built from the profile's sorted rows with the options stored in the profile. The parent
		/// is inserted through SelectReport, then expanded and recorded in _selectedProfiles.
		/// </summary>
		private void SelectProfile([NotNull] UltraTreeNode profileNode, UltraTreeNode insertNode, NodePosition insertPosition)
		{
			if (profileNode.Key == @"Most Recently Printed")
			{
				SelectMostRecentlyPrinted(profileNode, insertNode, insertPosition);
				return;
			}

			UltraTreeNode newProfileNode = CreateNewSelectedNode(profileNode, true);
			newProfileNode.Tag = ProfileTag;
			DataView profileReports = _profilesPresenter.GetSortedProfileReportsDataView(newProfileNode.DataKey);
			foreach (DataRowView profileReport in profileReports)
			{
				UserReportOptions userOptions;
				UltraTreeNode newReportNode = CreateProfileReportNode(profileReport, newProfileNode, out userOptions);
				newProfileNode.Nodes.Add(newReportNode);
				LoadSelectedReport(newReportNode, userOptions);
			}
			SelectReport(newProfileNode, insertNode, insertPosition);
			newProfileNode.Expanded = true;
			_selectedProfiles.Add(newProfileNode.Key, (int)newProfileNode.DataKey);
		}

		/// <summary>
		/// Removes any existing entry under the node key first, so that Add cannot collide with it.
		/// Null options are replaced with the presenter's defaults for that report and layout.
		/// </summary>
		private void LoadSelectedReport([NotNull] UltraTreeNode newReportNode, UserReportOptions userOptions)
		{
			_selectedReports.Remove(newReportNode.Key);
			object dataKey = newReportNode.DataKey;
			CustomReportLayout customLayout = _reportPresenter.GetCustomReportLayout(dataKey);
			if (userOptions == null)
				userOptions = _reportPresenter.GetDefaultUserReportOptions(dataKey, customLayout);
			_selectedReports.Add(newReportNode.Key, new SelectedReportInfo(customLayout, userOptions));
		}

		/// <summary>
		/// Uses the same pattern as categories: AfterActivate stays detached until the last report,
		/// so only the last one loads the options control. Each report keeps the options stored in
		/// the profile row.
		/// </summary>
		private void SelectMostRecentlyPrinted([NotNull] UltraTreeNode profileNode, UltraTreeNode insertNode, NodePosition insertPosition)
		{
			_selectedReportsUltraTree.AfterActivate -= SelectedReports_AfterActivate;
			DataView profileReports = _profilesPresenter.GetSortedProfileReportsDataView(profileNode.DataKey);
			for (int i = 0; i < profileReports.Count; i++)
			{
				if (i == profileReports.Count - 1)
					_selectedReportsUltraTree.AfterActivate += SelectedReports_AfterActivate;
				UserReportOptions userOptions;
				UltraTreeNode reportNode = CreateProfileReportNode(profileReports[i], profileNode, out userOptions);
				SelectReport(reportNode, insertNode, insertPosition, userOptions);
				_skipSavingOptions = true;
			}
			_skipSavingOptions = false;
		}

		/// <summary>
		/// The key is "&lt;profile node key&gt;.&lt;profile report definition key&gt;", for example
		/// "K.5". The text is the translated report description as changed by the deserialised
		/// options, which are also returned through the out parameter.
		/// </summary>
		private UltraTreeNode CreateProfileReportNode(DataRowView profileReport, [NotNull] UltraTreeNode profileNode, out UserReportOptions reportOptions)
		{
			object reportDefinitionKey = profileReport[ReportProfileReportDefinitionEntity.ReportDefinitionKey];
			string description = GetTranslatedReportDescription(reportDefinitionKey);
			reportOptions = _reportPresenter.UserReportOptionsDeserialized(reportDefinitionKey, (string)profileReport.Row[ReportProfileReportDefinitionEntity.ReportOptions]);
			description = reportOptions.GetActualReportDescription(description);
			string key = InvariantCulture.Format("{0}.{1}", profileNode.Key, profileReport[ReportProfileReportDefinitionEntity.ReportProfileReportDefinitionKey]);
			return new UltraTreeNode(key, description) { DataKey = reportDefinitionKey };
		}

		private UltraTreeNode CreateNewSelectedNode(UltraTreeNode selectedNode, bool isProfile)
		{
			object dataKey = selectedNode.DataKey;
			// The key is made unique among the selected tree's top-level nodes; the text and data
			// key are copied from the source node, which stays where it is.
			string key = ReportTreeUtility.GetUniqueSelectedNodeKey(_selectedReportsUltraTree.Nodes, selectedNode, isProfile);
			return new UltraTreeNode(key, selectedNode.Text) { DataKey = dataKey };
		}

		private void RemoveReport(UltraTreeNode reportNode)
		{
			UltraTreeNode parentNode = reportNode.Parent;
			// Removing the only child of a profile parent removes the whole parent instead.
			if (parentNode != null && ReportTreeUtility.NodeKeyStartsWithProfileTag(parentNode) && parentNode.Nodes.Count == 1)
			{
				RemoveReport(parentNode);
				return;
			}

			SaveActiveReportOptions();

			// The node to activate next is chosen before removal, because its siblings cannot be
			// reached afterwards. The order is next sibling, then previous sibling, then the
			// parent's next or previous sibling. For example, removing B from children [A, B]
			// activates A.
			UltraTreeNode nodeAfterRemovedNode = null;
			if (reportNode.HasSibling(NodePosition.Next))
				nodeAfterRemovedNode = reportNode.GetSibling(NodePosition.Next);
			else if (reportNode.HasSibling(NodePosition.Previous))
				nodeAfterRemovedNode = reportNode.GetSibling(NodePosition.Previous);
			else if (parentNode != null)
			{
				if (parentNode.HasSibling(NodePosition.Next))
					nodeAfterRemovedNode = parentNode.GetSibling(NodePosition.Next);
				else if (parentNode.HasSibling(NodePosition.Previous))
					nodeAfterRemovedNode = parentNode.GetSibling(NodePosition.Previous);
			}

			// A top-level profile parent drops its _selectedProfiles record and every child's
			// entry; any other node drops only its own entry.
			if (parentNode == null && ReportTreeUtility.NodeKeyStartsWithProfileTag(reportNode))
			{
				_selectedProfiles.Remove(reportNode.Key);
				foreach (UltraTreeNode childNode in reportNode.Nodes)
				{
					_selectedReports.Remove(childNode.Key);
				}
			}
			else
				_selectedReports.Remove(reportNode.Key);

			reportNode.Remove();

			if (nodeAfterRemovedNode != null)
				SetSelectedReportsActiveNode(nodeAfterRemovedNode);

			UpdateButtonStates();
		}

		#region Colors, Buttons, Drag/Drop

		private void RefreshColors()
		{
			// Called on load and on every theme change.
			BackColor = Office2003Colors.MainMenuBarGradientLight;
			_splitterSettings.RefreshColors(BackColor);
			Color borderColor = Office2003Colors.OutlookNavPaneBorder;
			_selectedBorderPanel.BackColor = borderColor;
			_availableBorderPanel.BackColor = borderColor;
			_optionsBorderPanel.BackColor = borderColor;
			Color color = SystemColors.Control;
			_centerPanel.BackColor = color;
			_selectedPanel.BackColor = color;
			_availablePanel.BackColor = color;
			_optionsPanel.BackColor = color;
		}

		/// <summary>
		/// With an empty tree, all four buttons are disabled and the options panel is hidden.
		/// Otherwise the buttons are enabled only when Remove is disabled, since Remove stands in
		/// for all four. The options panel is shown again only by AfterActivate.
		/// </summary>
		private void UpdateButtonStates()
		{
			if (_selectedReportsUltraTree.Nodes.Count == 0)
			{
				_removeButton.Enabled = false;
				_profilesButton.Enabled = false;
				_previewSelectedButton.Enabled = false;
				_printSelectedButton.Enabled = false;
				_optionsControlPanel.Visible = false;
			}
			else if (!_removeButton.Enabled)
			{
				_removeButton.Enabled = true;
				_profilesButton.Enabled = true;
				_previewSelectedButton.Enabled = true;
				_printSelectedButton.Enabled = true;
			}
		}

		private void SaveActiveReportOptions()
		{
			UltraTreeNode node = _selectedReportsUltraTree.ActiveNode;
			// Saves only for an active leaf that has an entry, and only while saving is not
			// suppressed.
			if (node != null && !(node.HasNodes || _skipSavingOptions || !_selectedReports.ContainsKey(node.Key)))
			{
				UserReportOptions newUserOptions = _reportOptionsControl.BuildUserOptions();
				string newUserOptionsSerialized = UserReportOptions.Serialize(newUserOptions);
				SelectedReportInfo selectedReportInfo = _selectedReports[node.Key];
				UserReportOptions oldUserOptions = selectedReportInfo._userOptions;
				// When the serialised options are unchanged, nothing is written, unless the old
				// options were upgraded during deserialisation; in that case the upgraded form is
				// stored.
				if (!oldUserOptions.UpdatedToCorrectVersionDuringDeserialize &&
				    newUserOptionsSerialized == UserReportOptions.Serialize(oldUserOptions))
					return;
				// The new options replace the entry's options and are stored as the current staff
				// member's DefaultOptions for this report, in an existing row or a new one, before
				// UpdateReportDefinitions is called.
				selectedReportInfo._userOptions = newUserOptions;
				DataRow staffReportOptions = _reportPresenter.GetStaffReportOptions(node.DataKey);
				if (staffReportOptions != null)
					staffReportOptions[StaffReportDefinitionEntity.DefaultOptions] = newUserOptionsSerialized;
				else
				{
					staffReportOptions = _reportPresenter.StaffReportDefinitionTable.NewRow();
					staffReportOptions[StaffReportDefinitionEntity.StaffKey] = ControlUtility.CurrentStaffKey;
					staffReportOptions[StaffReportDefinitionEntity.ReportDefinitionKey] = node.DataKey;
					staffReportOptions[StaffReportDefinitionEntity.DefaultOptions] = newUserOptionsSerialized;
					_reportPresenter.StaffReportDefinitionTable.Rows.Add(staffReportOptions);
				}
				_reportPresenter.UpdateReportDefinitions();
			}
		}

		private void Select_Click(object sender, EventArgs e)
		{
			if (_availableReportsUltraTree.ActiveNode != null)
				SelectReport(_availableReportsUltraTree.ActiveNode);
		}

		private void Remove_Click(object sender, EventArgs e)
		{
			if (_selectedReportsUltraTree.ActiveNode != null)
				RemoveReport(_selectedReportsUltraTree.ActiveNode);
		}

		private void AvailableReports_DoubleClick(object sender, EventArgs e)
		{
			UltraTreeNode targetNode = _availableReportsUltraTree.GetUltraTreeNodeFromCursor();
			// Only acts when the node under the cursor is the active one.
			if (targetNode != null && targetNode == _availableReportsUltraTree.ActiveNode)
				SelectReport(targetNode);
		}

		private void SelectedReports_MouseEnterElement(object sender, [NotNull] UIElementEventArgs e)
		{
			if (e.Element is ExpansionIndicatorUIElement)
				_isMouseOnExpansionIndicator = true;
		}

		private void SelectedReports_MouseLeaveElement(object sender, [NotNull] UIElementEventArgs e)
		{
			if (e.Element is ExpansionIndicatorUIElement)
				_isMouseOnExpansionIndicator = false;
		}

		private void SelectedReports_Click(object sender, EventArgs e)
		{
			if (_isMouseOnExpansionIndicator)
				return;
			UltraTreeNode targetNode = _selectedReportsUltraTree.GetUltraTreeNodeFromCursor();
			// A single click on the active top-level node toggles its expansion.
			if (targetNode != null && targetNode == _selectedReportsUltraTree.ActiveNode && targetNode.Level == 0)
				targetNode.Toggle();
		}

		private void SelectedReports_DoubleClick(object sender, EventArgs e)
		{
			if (_isMouseOnExpansionIndicator)
				return;
			UltraTreeNode targetNode = _selectedReportsUltraTree.GetUltraTreeNodeFromCursor();
			// A double-click on the active node removes it from the selection.
			if (targetNode != null && targetNode == _selectedReportsUltraTree.ActiveNode)
				RemoveReport(targetNode);
		}

		private void AvailableReports_SelectionDragStart(object sender, EventArgs e)
		{
			_draggingAvailableReport = true;
			_draggingNode = _availableReportsUltraTree.ActiveNode;
			// Dragging from the available tree copies; dragging within the selected tree moves.
			_availableReportsUltraTree.DoDragDrop(_availableReportsUltraTree.ActiveNode, DragDropEffects.Copy);
		}

		private void SelectedReports_SelectionDragStart(object sender, EventArgs e)
		{
			_draggingAvailableReport = false;
			_draggingNode = _selectedReportsUltraTree.ActiveNode;
			_selectedReportsUltraTree.DoDragDrop(_selectedReportsUltraTree.ActiveNode, DragDropEffects.Move);
		}

		private void SelectedReports_DragDrop(object sender, [NotNull] DragEventArgs e)
		{
			UltraTreeNode node = _dropHighlightDrawFilter.DropHighlightNode;

			// A drop from the available tree turns the drop line into an insert position: above
			// gives Previous, below gives Next, and no line gives Last.
			if (_draggingAvailableReport)
			{
				NodePosition nodePosition;
				// For a dragged node with children dropped below a target, each child would be
				// inserted Next to the same target and so end up reversed. The drop is therefore
				// turned into "before the following node", or Last when the target is the final
				// node. Example: a target at index 2 of 5 becomes Previous of the node at index 3.
				if (_draggingNode.HasNodes && node != null && _dropHighlightDrawFilter.DropLinePosition == DropLinePositions.BelowNode)
				{
					if (_selectedReportsUltraTree.Nodes.IndexOf(node) == _selectedReportsUltraTree.Nodes.Count - 1)
					{
						node = null;
						nodePosition = NodePosition.Last;
					}
					else
					{
						node = _selectedReportsUltraTree.Nodes[_selectedReportsUltraTree.Nodes.IndexOf(node) + 1];
						nodePosition = NodePosition.Previous;
					}
				}
				else
					nodePosition = _dropHighlightDrawFilter.DropLinePosition == DropLinePositions.AboveNode ? NodePosition.Previous : _dropHighlightDrawFilter.DropLinePosition == DropLinePositions.BelowNode ? NodePosition.Next : NodePosition.Last;

				if (ReportTreeUtility.IsNodeForProfile(_draggingNode))
					SelectProfile(_draggingNode, node, nodePosition);
				else
					SelectReport(_draggingNode, node, nodePosition);
				_draggingAvailableReport = false;
			}
			else
			{
				// A move within the selected tree repositions the dragged node above or below the
				// target and activates it again.
				if (_dropHighlightDrawFilter.DropLinePosition == DropLinePositions.AboveNode)
					_draggingNode.Reposition(node, NodePosition.Previous);
				else if (_dropHighlightDrawFilter.DropLinePosition == DropLinePositions.BelowNode)
					_draggingNode.Reposition(node, NodePosition.Next);
				SetSelectedReportsActiveNode(_draggingNode);
			}
			_dropHighlightDrawFilter.ClearDropHighlight();
		}

		private void SelectedReports_DragOver(object sender, [NotNull] DragEventArgs e)
		{
			Point screenClient = _selectedReportsUltraTree.PointToClient(new Point(e.X, e.Y));
			UltraTreeNode overNode = _selectedReportsUltraTree.GetNodeFromPoint(screenClient);
			// A drag from the available tree may only drop on top-level nodes or empty space. A
			// move within the selected tree may only drop on an unselected node that has the same
			// parent as the dragged node.
			if (_draggingAvailableReport && overNode != null && overNode.Level != 0 ||
					!_draggingAvailableReport && (overNode == null || overNode.Selected || overNode.Parent != _draggingNode.Parent))
			{
				e.Effect = DragDropEffects.None;
				_dropHighlightDrawFilter.ClearDropHighlight();
			}
			else
			{
				_dropHighlightDrawFilter.SetDropHighlightNode(overNode, screenClient);
				// Over a node with children, a top-level item may only be dropped above it, so
				// nothing lands inside or just below a group.
				if (overNode != null && overNode.HasNodes && (_draggingAvailableReport || _draggingNode.Level == 0))
				{
					if ((_dropHighlightDrawFilter.DropLinePosition & DropLinePositions.AboveNode) == 0)
					{
						e.Effect = DragDropEffects.None;
						_dropHighlightDrawFilter.ClearDropHighlight();
						return;
					}
				}
				e.Effect = _draggingAvailableReport ? DragDropEffects.Copy : DragDropEffects.Move;
			}
		}

		private void SelectedReports_QueryContinueDrag(object sender, [NotNull] QueryContinueDragEventArgs e)
		{
			if (e.EscapePressed)
			{
				e.Action = DragAction.Cancel;
				_dropHighlightDrawFilter.ClearDropHighlight();
			}
		}

		private void SelectedReports_DragLeave(object sender, [NotNull] EventArgs e)
		{
			_dropHighlightDrawFilter.ClearDropHighlight();
		}

		private void DropHighlight_SetNodePositionsAllowed(object sender, [NotNull] SetNodePositionsAllowedEventArgs e)
		{
			// Edge sensitivity is passed true only for moves within the selected tree.
			_dropHighlightDrawFilter.SetEdgeSensitivity(e.Node, !_draggingAvailableReport);
			// A top-level item may only be dropped next to top-level targets: above a profile
			// parent, or above or below any other node. A child can only be reordered among the
			// children of its own parent.
			if (_draggingAvailableReport || _draggingNode.Level == 0)
			{
				if (e.Node.Level == 0)
				{
					if (ReportTreeUtility.NodeKeyStartsWithProfileTag(e.Node))
						e.PositionsAllowed = DropLinePositions.AboveNode;
					else
						e.PositionsAllowed = DropLinePositions.AboveNode | DropLinePositions.BelowNode;
				}
				else
					e.PositionsAllowed = DropLinePositions.None; 
			}
			else
			{
				if (e.Node.Level == 0)
					e.PositionsAllowed = DropLinePositions.None;
				else if (_draggingNode.Parent == e.Node.Parent)
					e.PositionsAllowed = DropLinePositions.AboveNode | DropLinePositions.BelowNode;
				else
					e.PositionsAllowed = DropLinePositions.None;
			}
		}

		private void XPThemes_ThemeChanged(object sender, EventArgs e)
		{
			RefreshColors();
		}

		private void SelectedReports_BeforeActivate(object sender, CancelableNodeEventArgs e)
		{
			// Saves the options of the node being left before AfterActivate loads the newly active
			// one.
			SaveActiveReportOptions();
		}

		private void SelectedReports_AfterActivate(object sender, NodeEventArgs e)
		{
			// With no node, or with a profile parent active, the options panel is hidden.
			// Otherwise the entry's layout and options and the translated description are loaded
			// into the options control.
			if (e.TreeNode == null || ReportTreeUtility.IsNodeForProfile(e.TreeNode))
			{
				_optionsControlPanel.Visible = false;
				return;
			}
			SelectedReportInfo selectedReportInfo = _selectedReports[e.TreeNode.Key];
			string description = GetTranslatedReportDescription(e.TreeNode.DataKey);
			_reportOptionsControl.LoadUserOptions(selectedReportInfo._customLayout, selectedReportInfo._userOptions, description);
			if (!_optionsControlPanel.Visible)
				_optionsControlPanel.Visible = true;
		}

		private void PreviewSelected_Click(object sender, EventArgs e)
		{
			ControlUtility.PreviewSelected(this);
		}

		private void PrintSelected_Click(object sender, EventArgs e)
		{
			ControlUtility.PrintSelected(this);
		}

		private void Profiles_Click(object sender, EventArgs e)
		{
			// Saves first so the dialog receives the current options.
			SaveActiveReportOptions();

			int reportProfileKey;
			DialogResult dialogResult = ControlUtility.ShowReportProfilesDialog(this, out reportProfileKey);
			// OK and Abort both reload the available profiles and clear _selectedProfiles; any
			// other result changes nothing.
			if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Abort)
			{
				_selectedProfiles.Clear();
				LoadAvailableProfilesNode(true);

				if (dialogResult == DialogResult.OK)
				{
					// With OK, the selection is replaced by the profile key the dialog returned.
					// If no available profile has that key, the selection stays empty.
					_selectedReportsUltraTree.Nodes.Clear();
					_selectedReports.Clear();

					foreach (UltraTreeNode node in _availableReportsUltraTree.Nodes[ProfileTag].Nodes)
					{
						if ((int)node.DataKey == reportProfileKey)
						{
							SelectReport(node);
							return;
						}
					}
				}
				else
				{
					// With Abort, that profile's parent nodes are flattened into plain reports and
					// the first node is activated.
					RemoveParentNodesForDeletedProfile(reportProfileKey);
					if (_selectedReportsUltraTree.Nodes.Count > 0)
						SetSelectedReportsActiveNode(_selectedReportsUltraTree.Nodes[0]);
				}
			}
		}

		#endregion

		#region InitializeComponent

		private Panel _topPanel;
		private OutlookNavPaneHeaderLabel _outlookNavPaneHeaderLabel;
		private Panel _centerPanel;
		private Panel _reportsPanel;
		private Splitter _reportsSplitter;
		private Splitter _optionsSplitter;
		private Panel _availableBorderPanel;
		private Panel _availablePanel;
		private UltraTree _availableReportsUltraTree;
		private Button _selectButton;
		private Panel _selectedBorderPanel;
		private Panel _selectedPanel;
		private CaptionHeaderLabel _selectedReportsHeaderLabel;
		private UltraTree _selectedReportsUltraTree;
		private Button _removeButton;
		private Panel _optionsBorderPanel;
		private Panel _optionsPanel;
		private KernelStackSpaceProtection.KernelStackSpaceProtectionPanel _optionsControlPanel;
		private CaptionHeaderLabel _reportOptionsHeaderLabel;
		private ReportOptionsControl _reportOptionsControl;
		private TableLayoutPanel _buttonLayoutPanel;
		private Button _profilesButton;
		private Button _previewSelectedButton;
		private Button _printSelectedButton;

		/// <summary>
		/// Builds the layout and wires every tree and button event here, so the handlers are active
		/// from construction. Remove, Profiles, Preview and Print start disabled until
		/// UpdateButtonStates enables them.
		/// </summary>
		private void InitializeComponent()
		{
			var reportTreeOverride = new Override();
			var availableReportTreeOverride = new Override();
			_topPanel = new Panel();
			_outlookNavPaneHeaderLabel = new OutlookNavPaneHeaderLabel();
			_centerPanel = new Panel();
			_optionsBorderPanel = new Panel();
			_optionsPanel = new Panel();
			_optionsControlPanel = new KernelStackSpaceProtection.KernelStackSpaceProtectionPanel();
			_reportOptionsControl = new ReportOptionsControl();
			_reportOptionsHeaderLabel = new CaptionHeaderLabel();
			_optionsSplitter = new Splitter();
			_reportsPanel = new Panel();
			_selectedBorderPanel = new Panel();
			_selectedPanel = new Panel();
			_selectedReportsHeaderLabel = new CaptionHeaderLabel();
			_selectedReportsUltraTree = new UltraTree();
			_removeButton = new Button();
			_reportsSplitter = new Splitter();
			_availableBorderPanel = new Panel();
			_availablePanel = new Panel();
			_availableReportsUltraTree = new UltraTree();
			_selectButton = new Button();
			_buttonLayoutPanel = new TableLayoutPanel();
			_profilesButton = new Button();
			_previewSelectedButton = new Button();
			_printSelectedButton = new Button();
			_topPanel.SuspendLayout();
			_centerPanel.SuspendLayout();
			_optionsBorderPanel.SuspendLayout();
			_optionsPanel.SuspendLayout();
			_optionsControlPanel.SuspendLayout();
			_reportsPanel.SuspendLayout();
			_selectedBorderPanel.SuspendLayout();
			_selectedPanel.SuspendLayout();
			((ISupportInitialize)(_selectedReportsUltraTree)).BeginInit();
			_availableBorderPanel.SuspendLayout();
			_availablePanel.SuspendLayout();
			((ISupportInitialize)(_availableReportsUltraTree)).BeginInit();
			_buttonLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _topPanel
			// 
			_topPanel.Controls.Add(_outlookNavPaneHeaderLabel);
			_topPanel.Dock = DockStyle.Top;
			_topPanel.Location = new Point(0, 0);
			_topPanel.Name = "_topPanel";
			_topPanel.Size = new Size(937, 24);
			_topPanel.TabIndex = 0;
			// 
			// _outlookNavPaneHeaderLabel
			// 
			_outlookNavPaneHeaderLabel.Dock = DockStyle.Fill;
			_outlookNavPaneHeaderLabel.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			_outlookNavPaneHeaderLabel.ForeColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			_outlookNavPaneHeaderLabel.Location = new Point(0, 0);
			_outlookNavPaneHeaderLabel.Name = "_outlookNavPaneHeaderLabel";
			_outlookNavPaneHeaderLabel.Size = new Size(937, 24);
			_outlookNavPaneHeaderLabel.TabIndex = 0;
			_outlookNavPaneHeaderLabel.TabStop = false;
			// 
			// _centerPanel
			// 
			_centerPanel.Controls.Add(_optionsBorderPanel);
			_centerPanel.Controls.Add(_optionsSplitter);
			_centerPanel.Controls.Add(_reportsPanel);
			_centerPanel.Dock = DockStyle.Fill;
			_centerPanel.Location = new Point(0, 24);
			_centerPanel.Name = "_centerPanel";
			_centerPanel.Padding = new Padding(0, 1, 3, 0);
			_centerPanel.Size = new Size(937, 483);
			_centerPanel.TabIndex = 1;
			// 
			// _optionsBorderPanel
			// 
			_optionsBorderPanel.Controls.Add(_optionsPanel);
			_optionsBorderPanel.Dock = DockStyle.Fill;
			_optionsBorderPanel.Location = new Point(412, 1);
			_optionsBorderPanel.Name = "_optionsBorderPanel";
			_optionsBorderPanel.Padding = new Padding(1);
			_optionsBorderPanel.Size = new Size(522, 482);
			_optionsBorderPanel.TabIndex = 2;
			// 
			// _optionsPanel
			// 
			_optionsPanel.Controls.Add(_optionsControlPanel);
			_optionsPanel.Controls.Add(_reportOptionsHeaderLabel);
			_optionsPanel.Dock = DockStyle.Fill;
			_optionsPanel.Location = new Point(1, 1);
			_optionsPanel.Name = "_optionsPanel";
			_optionsPanel.Padding = new Padding(8);
			_optionsPanel.Size = new Size(520, 480);
			_optionsPanel.TabIndex = 0;
			// 
			// _optionsControlPanel
			// 
			_optionsControlPanel.Controls.Add(_reportOptionsControl);
			_optionsControlPanel.Dock = DockStyle.Fill;
			_optionsControlPanel.Location = new Point(8, 24);
			_optionsControlPanel.Name = "_optionsControlPanel";
			_optionsControlPanel.Size = new Size(504, 448);
			_optionsControlPanel.TabIndex = 1;
			// 
			// _reportOptionsControl
			// 
			_reportOptionsControl.Dock = DockStyle.Fill;
			_reportOptionsControl.Location = new Point(0, 0);
			_reportOptionsControl.Name = "_reportOptionsControl";
			_reportOptionsControl.Size = new Size(504, 448);
			_reportOptionsControl.TabIndex = 0;
			// 
			// _reportOptionsHeaderLabel
			// 
			_reportOptionsHeaderLabel.Dock = DockStyle.Top;
			_reportOptionsHeaderLabel.Location = new Point(8, 8);
			_reportOptionsHeaderLabel.Name = "_reportOptionsHeaderLabel";
			_reportOptionsHeaderLabel.Size = new Size(504, 16);
			_reportOptionsHeaderLabel.TabIndex = 0;
			// 
			// _optionsSplitter
			// 
			_optionsSplitter.Location = new Point(408, 1);
			_optionsSplitter.Name = "_optionsSplitter";
			_optionsSplitter.Size = new Size(4, 482);
			_optionsSplitter.TabIndex = 1;
			_optionsSplitter.TabStop = false;
			// 
			// _reportsPanel
			// 
			_reportsPanel.Controls.Add(_selectedBorderPanel);
			_reportsPanel.Controls.Add(_reportsSplitter);
			_reportsPanel.Controls.Add(_availableBorderPanel);
			_reportsPanel.Dock = DockStyle.Left;
			_reportsPanel.Location = new Point(0, 1);
			_reportsPanel.Name = "_reportsPanel";
			_reportsPanel.Size = new Size(408, 482);
			_reportsPanel.TabIndex = 0;
			// 
			// _selectedBorderPanel
			// 
			_selectedBorderPanel.Controls.Add(_selectedPanel);
			_selectedBorderPanel.Dock = DockStyle.Fill;
			_selectedBorderPanel.Location = new Point(206, 0);
			_selectedBorderPanel.Name = "_selectedBorderPanel";
			_selectedBorderPanel.Padding = new Padding(1);
			_selectedBorderPanel.Size = new Size(202, 482);
			_selectedBorderPanel.TabIndex = 2;
			// 
			// _selectedPanel
			// 
			_selectedPanel.Controls.Add(_selectedReportsHeaderLabel);
			_selectedPanel.Controls.Add(_selectedReportsUltraTree);
			_selectedPanel.Controls.Add(_removeButton);
			_selectedPanel.Dock = DockStyle.Fill;
			_selectedPanel.Location = new Point(1, 1);
			_selectedPanel.Name = "_selectedPanel";
			_selectedPanel.Padding = new Padding(8);
			_selectedPanel.Size = new Size(200, 480);
			_selectedPanel.TabIndex = 0;
			// 
			// _selectedReportsHeaderLabel
			// 
			_selectedReportsHeaderLabel.Dock = DockStyle.Top;
			_selectedReportsHeaderLabel.Location = new Point(8, 8);
			_selectedReportsHeaderLabel.Name = "_selectedReportsHeaderLabel";
			_selectedReportsHeaderLabel.Size = new Size(184, 16);
			_selectedReportsHeaderLabel.TabIndex = 0;
			// 
			// _selectedReportsUltraTree
			// 
			_selectedReportsUltraTree.AllowDrop = true;
			_selectedReportsUltraTree.Anchor = ((AnchorStyles)(((((AnchorStyles.Top | AnchorStyles.Bottom)
			| AnchorStyles.Left)
			| AnchorStyles.Right))));
			_selectedReportsUltraTree.HideSelection = false;
			_selectedReportsUltraTree.Location = new Point(8, 24);
			_selectedReportsUltraTree.Name = "_selectedReportsUltraTree";
			reportTreeOverride.Multiline = Infragistics.Win.DefaultableBoolean.True;
			reportTreeOverride.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
			_selectedReportsUltraTree.Override = reportTreeOverride;
			_selectedReportsUltraTree.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToFill;
			_selectedReportsUltraTree.ShowLines = false;
			_selectedReportsUltraTree.Size = new Size(184, 417);
			_selectedReportsUltraTree.TabIndex = 1;
			_selectedReportsUltraTree.AfterActivate += SelectedReports_AfterActivate;
			_selectedReportsUltraTree.BeforeActivate += SelectedReports_BeforeActivate;
			_selectedReportsUltraTree.SelectionDragStart += SelectedReports_SelectionDragStart;
			_selectedReportsUltraTree.MouseEnterElement += SelectedReports_MouseEnterElement;
			_selectedReportsUltraTree.MouseLeaveElement += SelectedReports_MouseLeaveElement;
			_selectedReportsUltraTree.Click += SelectedReports_Click;
			_selectedReportsUltraTree.DragDrop += SelectedReports_DragDrop;
			_selectedReportsUltraTree.DragOver += SelectedReports_DragOver;
			_selectedReportsUltraTree.DragLeave += SelectedReports_DragLeave;
			_selectedReportsUltraTree.QueryContinueDrag += SelectedReports_QueryContinueDrag;
			_selectedReportsUltraTree.DoubleClick += SelectedReports_DoubleClick;
			// 
			// _removeButton
			// 
			_removeButton.AutoSize = true;
			_removeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_removeButton.Dock = DockStyle.Bottom;
			_removeButton.Enabled = false;
			_removeButton.FlatStyle = FlatStyle.System;
			_removeButton.Location = new Point(8, 449);
			_removeButton.MinimumSize = new Size(75, 23);
			_removeButton.Name = "_removeButton";
			_removeButton.Size = new Size(184, 23);
			_removeButton.TabIndex = 2;
			_removeButton.Click += Remove_Click;
			// 
			// _reportsSplitter
			// 
			_reportsSplitter.Location = new Point(202, 0);
			_reportsSplitter.Name = "_reportsSplitter";
			_reportsSplitter.Size = new Size(4, 482);
			_reportsSplitter.TabIndex = 1;
			_reportsSplitter.TabStop = false;
			// 
			// _availableBorderPanel
			// 
			_availableBorderPanel.Controls.Add(_availablePanel);
			_availableBorderPanel.Dock = DockStyle.Left;
			_availableBorderPanel.Location = new Point(0, 0);
			_availableBorderPanel.Name = "_availableBorderPanel";
			_availableBorderPanel.Padding = new Padding(1);
			_availableBorderPanel.Size = new Size(202, 482);
			_availableBorderPanel.TabIndex = 0;
			// 
			// _availablePanel
			// 
			_availablePanel.Controls.Add(_availableReportsUltraTree);
			_availablePanel.Controls.Add(_selectButton);
			_availablePanel.Dock = DockStyle.Fill;
			_availablePanel.Location = new Point(1, 1);
			_availablePanel.Name = "_availablePanel";
			_availablePanel.Padding = new Padding(8);
			_availablePanel.Size = new Size(200, 480);
			_availablePanel.TabIndex = 0;
			// 
			// _availableReportsUltraTree
			// 
			_availableReportsUltraTree.Anchor = ((AnchorStyles)(((((AnchorStyles.Top | AnchorStyles.Bottom)
			| AnchorStyles.Left)
			| AnchorStyles.Right))));
			_availableReportsUltraTree.HideSelection = false;
			_availableReportsUltraTree.Location = new Point(8, 8);
			_availableReportsUltraTree.Name = "_availableReportsUltraTree";
			availableReportTreeOverride.Multiline = Infragistics.Win.DefaultableBoolean.True;
			availableReportTreeOverride.NodeDoubleClickAction = Infragistics.Win.UltraWinTree.NodeDoubleClickAction.ToggleExpansion;
			availableReportTreeOverride.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
			_availableReportsUltraTree.Override = availableReportTreeOverride;
			_availableReportsUltraTree.Size = new Size(184, 433);
			_availableReportsUltraTree.TabIndex = 0;
			_availableReportsUltraTree.SelectionDragStart += AvailableReports_SelectionDragStart;
			_availableReportsUltraTree.DoubleClick += AvailableReports_DoubleClick;
			// 
			// _selectButton
			// 
			_selectButton.AutoSize = true;
			_selectButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_selectButton.Dock = DockStyle.Bottom;
			_selectButton.FlatStyle = FlatStyle.System;
			_selectButton.Location = new Point(8, 449);
			_selectButton.MinimumSize = new Size(75, 23);
			_selectButton.Name = "_selectButton";
			_selectButton.Size = new Size(184, 23);
			_selectButton.TabIndex = 1;
			_selectButton.Click += Select_Click;
			// 
			// _buttonLayoutPanel
			// 
			_buttonLayoutPanel.ColumnCount = 4;
			_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_buttonLayoutPanel.Controls.Add(_profilesButton, 0, 0);
			_buttonLayoutPanel.Controls.Add(_previewSelectedButton, 2, 0);
			_buttonLayoutPanel.Controls.Add(_printSelectedButton, 3, 0);
			_buttonLayoutPanel.Dock = DockStyle.Bottom;
			_buttonLayoutPanel.Location = new Point(0, 507);
			_buttonLayoutPanel.Margin = new Padding(0);
			_buttonLayoutPanel.Name = "_buttonLayoutPanel";
			_buttonLayoutPanel.Padding = new Padding(4);
			_buttonLayoutPanel.RowCount = 1;
			_buttonLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
			_buttonLayoutPanel.Size = new Size(937, 40);
			_buttonLayoutPanel.TabIndex = 2;
			// 
			// _profilesButton
			// 
			_profilesButton.AutoSize = true;
			_profilesButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_profilesButton.Enabled = false;
			_profilesButton.FlatStyle = FlatStyle.System;
			_profilesButton.Location = new Point(8, 8);
			_profilesButton.Margin = new Padding(4);
			_profilesButton.MinimumSize = new Size(75, 23);
			_profilesButton.Name = "_profilesButton";
			_profilesButton.Size = new Size(75, 23);
			_profilesButton.TabIndex = 0;
			_profilesButton.Click += Profiles_Click;
			// 
			// _previewSelectedButton
			// 
			_previewSelectedButton.AutoSize = true;
			_previewSelectedButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_previewSelectedButton.Enabled = false;
			_previewSelectedButton.FlatStyle = FlatStyle.System;
			_previewSelectedButton.Location = new Point(771, 8);
			_previewSelectedButton.Margin = new Padding(4);
			_previewSelectedButton.MinimumSize = new Size(75, 23);
			_previewSelectedButton.Name = "_previewSelectedButton";
			_previewSelectedButton.Size = new Size(75, 23);
			_previewSelectedButton.TabIndex = 1;
			_previewSelectedButton.Click += PreviewSelected_Click;
			// 
			// _printSelectedButton
			// 
			_printSelectedButton.AutoSize = true;
			_printSelectedButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_printSelectedButton.Enabled = false;
			_printSelectedButton.FlatStyle = FlatStyle.System;
			_printSelectedButton.Location = new Point(854, 8);
			_printSelectedButton.Margin = new Padding(4);
			_printSelectedButton.MinimumSize = new Size(75, 23);
			_printSelectedButton.Name = "_printSelectedButton";
			_printSelectedButton.Size = new Size(75, 23);
			_printSelectedButton.TabIndex = 2;
			_printSelectedButton.Click += PrintSelected_Click;
			// 
			// ReportingScreen
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_centerPanel);
			Controls.Add(_buttonLayoutPanel);
			Controls.Add(_topPanel);
			Name = "ReportingScreen";
			Size = new Size(937, 547);
			_topPanel.ResumeLayout(false);
			_centerPanel.ResumeLayout(false);
			_optionsBorderPanel.ResumeLayout(false);
			_optionsPanel.ResumeLayout(false);
			_optionsControlPanel.ResumeLayout(false);
			_reportsPanel.ResumeLayout(false);
			_selectedBorderPanel.ResumeLayout(false);
			_selectedPanel.ResumeLayout(false);
			_selectedPanel.PerformLayout();
			((ISupportInitialize)(_selectedReportsUltraTree)).EndInit();
			_availableBorderPanel.ResumeLayout(false);
			_availablePanel.ResumeLayout(false);
			_availablePanel.PerformLayout();
			((ISupportInitialize)(_availableReportsUltraTree)).EndInit();
			_buttonLayoutPanel.ResumeLayout(false);
			_buttonLayoutPanel.PerformLayout();
			ResumeLayout(false);
		}

		#endregion

		#region SelectedReportInfo

		/// <summary>
		/// The layout is fixed when the entry is created; the options are replaced by
		/// SaveActiveReportOptions.
		/// </summary>
		private class SelectedReportInfo
		{
			public readonly CustomReportLayout _customLayout;
			public UserReportOptions _userOptions;

			public SelectedReportInfo(CustomReportLayout customLayout, [NotNull] UserReportOptions userOptions)
			{
				_customLayout = customLayout;
				_userOptions = userOptions;
			}
		}

		#endregion

		#region SplitterSettings

		/// <summary>
		/// Keeps the two splitters' positions and minimum sizes. Positions are restored from client
		/// settings under the screen key plus ".Reports" or ".Options" and are saved again whenever
		/// the user moves a splitter.
		/// </summary>
		private class SplitterSettings
		{
			private readonly ReportingScreen _reportingScreen;
			private readonly Splitter _reportsSplitter;
			private readonly Splitter _optionsSplitter;
			private readonly ICommonSplitterSettings _reportsSplitterSettings;
			private readonly ICommonSplitterSettings _optionsSplitterSettings;

			internal SplitterSettings([NotNull] ReportingScreen reportingScreen)
			{
				_reportingScreen = reportingScreen;
				_reportsSplitter = reportingScreen._reportsSplitter;
				_optionsSplitter = reportingScreen._optionsSplitter;
				_reportsSplitterSettings = new CommonSplitterSettings(reportingScreen._clientSettingsKey + @".Reports");
				_optionsSplitterSettings = new CommonSplitterSettings(reportingScreen._clientSettingsKey + @".Options");
				_optionsSplitterSettings.Restore(_optionsSplitter);
				_optionsSplitter.SplitterMoved += OptionsSplitter_SplitterMoved;
				_reportsSplitterSettings.Restore(_reportsSplitter);
				_reportsSplitter.SplitterMoved += ReportsSplitter_SplitterMoved;
			}

			internal void RefreshColors(Color c)
			{
				_reportsSplitter.BackColor = c;
				_optionsSplitter.BackColor = c;
			}

			internal void SetMinimumWidthForReportTreePanels()
			{
				// The minimum tree width is the widest of the header label, Select and Remove,
				// plus both panels' horizontal padding. For example, a widest width of 90 plus 2
				// and 16 gives 108. This value limits both the left side (MinSize) and the right
				// side (MinExtra) of the reports splitter.
				int labelsButtonMaxWidth = Math.Max(_reportingScreen._selectedReportsHeaderLabel.PreferredSize.Width,
				                                    Math.Max(_reportingScreen._selectButton.PreferredSize.Width, _reportingScreen._removeButton.PreferredSize.Width));
				int treePanelMinWidth = _reportingScreen._selectedBorderPanel.Padding.Horizontal + _reportingScreen._selectedPanel.Padding.Horizontal + labelsButtonMaxWidth;
				_reportsSplitter.MinSize = treePanelMinWidth;
				_reportsSplitter.MinExtra = treePanelMinWidth;
				if (_reportsSplitter.SplitPosition < treePanelMinWidth)
					_reportsSplitter.SplitPosition = treePanelMinWidth;
				SetMinimumWidthForReportsPanel();
			}

			private void SetMinimumWidthForReportsPanel()
			{
				// The options splitter cannot go further left than the left tree, the reports
				// splitter and the minimum right tree. For example, 202 + 4 + 108 = 314.
				int reportsPanelMinWidth = _reportsSplitter.Width + _reportsSplitter.SplitPosition + _reportsSplitter.MinExtra;
				_optionsSplitter.MinSize = reportsPanelMinWidth;
				if (_optionsSplitter.SplitPosition < reportsPanelMinWidth)
					_optionsSplitter.SplitPosition = reportsPanelMinWidth;
			}

			private void ReportsSplitter_SplitterMoved(object sender, SplitterEventArgs e)
			{
				if (_reportingScreen.DesignMode || _reportsSplitterSettings == null)
					return;

				// Moving the reports splitter changes the width the reports panel needs, so the
				// options splitter minimum is recomputed before the position is saved.
				SetMinimumWidthForReportsPanel();
				_reportsSplitterSettings.Save("SplitPosition", _reportsSplitter);
			}

			private void OptionsSplitter_SplitterMoved(object sender, SplitterEventArgs e)
			{
				if (_reportingScreen.DesignMode || _optionsSplitterSettings == null)
					return;

				_optionsSplitterSettings.Save("SplitPosition", _optionsSplitter);
			}
		}

		#endregion

		#region ControlUtility

		/// <summary>
		/// Static helpers that take the screen as THIS to reach its private fields.
		/// </summary>
		private static class ControlUtility
		{
			internal static int CurrentStaffKey
			{
				get { return ServiceManager.CurrentAuthorization.StaffKey; }
			}

			/// <summary>
			/// Checks its arguments, looks up the node's entry by key, and passes the node text as
			/// the description, together with the entry's layout and options, to
			/// ReportRequestBuilder along with the request table.
			/// </summary>
			internal static void CreateReportRequest([NotNull] ReportingScreen THIS, [CanBeNull] DataTable reportRequests, [NotNull] UltraTreeNode reportNode)
			{
				if (reportRequests == null)
					throw new ArgumentNullException(@"reportRequests");

				if (reportNode == null)
					throw new ArgumentNullException(@"reportNode");

				if (reportNode.Key == null)
					throw new ArgumentException(@"reportNode.Key == null");

				if (reportNode.Text == null)
					throw new ArgumentException(@"reportNode.Text == null");

				Dictionary<string, SelectedReportInfo> localSelectedReports = THIS._selectedReports;
				if (localSelectedReports == null)
					throw new InvalidOperationException(@"localSelectedReports == null");

				SelectedReportInfo selectedReport = localSelectedReports[reportNode.Key];
				if (selectedReport == null || selectedReport._customLayout == null || selectedReport._userOptions == null)
					throw new InvalidOperationException(@"selectedReport == null");

				ReportRequestBuilder.BuildReportRequest(reportRequests, THIS._reportPresenter, THIS._dataService, reportNode.DataKey, reportNode.Text, selectedReport._customLayout, selectedReport._userOptions);
			}

			internal static void PreviewSelected([NotNull] ReportingScreen THIS)
			{
				DataSet reportRequests;
				// Requests are built under a wait cursor, and the previewer is shown after the
				// cursor is restored. A null result from an empty selection is passed on as it is.
				using(new TemporaryWaitCursor())
					reportRequests = THIS.BuildReportRequests();
				ReportRequestBuilder.DisplayReportPreviewer(THIS, reportRequests);
			}

			internal static void PrintSelected([NotNull] ReportingScreen THIS)
			{
				// Does nothing with an empty selection; otherwise the screen is passed as the
				// output sender.
				if (THIS._selectedReportsUltraTree.Nodes.Count <= 0)
					return;
				ReportOutputManager.ShowOptionsAndOutputReports(THIS, THIS._reportType);
			}

			internal static DialogResult ShowReportProfilesDialog([NotNull] ReportingScreen THIS, out int reportProfileKey)
			{
				reportProfileKey = 0;
				// A profile is preselected only when exactly one profile is in the selection;
				// otherwise the key stays 0. The key the form ends with is returned through the
				// out parameter.
				if (THIS._selectedProfiles.Count == 1)
				{
					var selectedProfileKeys = new int[1];
					THIS._selectedProfiles.Values.CopyTo(selectedProfileKeys, 0);
					reportProfileKey = selectedProfileKeys[0];
				}
				using (var reportProfilesForm = new ReportProfilesForm(
					THIS._reportType, reportProfileKey, THIS._selectedReportsUltraTree.Nodes,
					THIS.GetSelectedReportsUserOptions(), THIS))
				{
					DialogResult dialogResult = reportProfilesForm.ShowDialog(THIS);
					reportProfileKey = reportProfilesForm.ReportProfileKey;
					return dialogResult;
				}
			}
		}

		#endregion
	}
}
