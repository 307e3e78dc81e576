/*
 * A user control for choosing one report from a tree and a dashboard-context filter flag, both
 * held in a ReportBasedPortletModel. OnLoad fills the tree once. LoadCustomPortlet then either
 * picks the first visible report and builds a new model through Create, or restores a stored key
 * and flag. The key and flag captured there are the baseline that HasChanges compares against,
 * that PerformSave moves forward and that PerformUndo writes back. The Validating handlers on the
 * tree and the checkbox copy the current choice into the model and raise IsDirtyChanged when it
 * differs from that baseline.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Portlets;
using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.Models;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using CustomTerm = TelveTro.Common.Glossary.CustomTerm;
using CustomPortletTypes = TelveTro.PracticeSchema.Enumerations.PracticeCustomPortletType;
using System.Drawing;

namespace TelveTro.Practice.Infolets.ReportBased
{
	public partial class ReportBasedPortletConfiguration : UserControl, ICustomPortletConfiguration
	{
		readonly ReportTreeCategoryExpandedSettings _reportTreeCategoryExpandedSettings;

		/// <summary>
		/// Baseline key and flag from the last load or save; HasChanges compares against them and
		/// PerformUndo restores them.
		/// </summary>
		int _startingReportDefitionKey;
		bool _startingFilterByDashboardContext;

		bool _loaded;
		bool _readonly;

		public ReportBasedPortletConfiguration()
		{
			InitializeComponent();

			// Built after InitializeComponent so that _tree already exists when it is handed over.
			_reportTreeCategoryExpandedSettings = new ReportTreeCategoryExpandedSettings(_tree, clientSettingsKey: "CustomPortletScreen");
		}

		protected override void OnLoad(EventArgs e)
		{
			// Guarded so the label appearance and tree population run only on the first load;
			// base.OnLoad is skipped on any later call as well.
			if (!_loaded)
			{
				base.OnLoad(e);

				Infragistics.Win.Appearance informationLabelAppearance = new Infragistics.Win.Appearance();
				informationLabelAppearance.ForeColor = Color.White;
				informationLabelAppearance.Image = Images.Loader.LoadImage("PortletInformation", ImageTypes.FormSmall);
				informationLabelAppearance.TextHAlignAsString = HAlign.Left.ToString();
				informationLabelAppearance.TextVAlignAsString = VAlign.Middle.ToString();
				_informationUltraLabel.Appearance = informationLabelAppearance;

				ReportType reportType = ReportType.StandardReport;
				_reportTreeCategoryExpandedSettings.LoadStandardLayoutsAndPopulateTree(reportType, true);

				_loaded = true;
			}
		}

		public event EventHandler IsDirtyChanged;

		private ReportBasedPortletModel Model { get; set; }

		public CustomPortletModel Create(string description, bool isPublic)
		{
			// With no node selected nothing is built, null is returned and Model keeps its
			// previous value.
			if(_tree.SelectedNodes.Count > 0)
			{
				// Replaces Model outright; the report key is the first selected node's DataKey
				// cast to int.
				Model = new ReportBasedPortletModel()
				{
					Description = description,
					IsPublic = isPublic,
					CustomPortletType = (int) CustomPortletTypes.ReportBased,
					Template = PortletDataSourceProvider.ProviderInstance.CustomPortletTemplates[(int) CustomPortletTypes.ReportBased],
					ReportDefinitionKey = (int) _tree.SelectedNodes[0].DataKey,
					FilterByDashboardContext = _filterByDashboardContextCheckbox.Checked
				};
				return Model;
			}
			return null;
		}

		/// <summary>
		/// Takes the first child of the first expanded category, else the first child of the first
		/// non-empty category. Example: A collapsed with a1, B expanded with b1 gives a1 first,
		/// then b1 and stop. If no category has children, null is passed on.
		/// </summary>
		void SelectFirstReport()
		{
			UltraTreeNode selectedNode = null;
			foreach(UltraTreeNode grandParentNode in _tree.Nodes)
			{
				if(grandParentNode.Nodes.Count > 0)
				{
					// only highlight it if it is visible to ensure user can visually see that it is selected
					if(grandParentNode.Expanded || selectedNode == null)
					{
						selectedNode = grandParentNode.Nodes[0];

						if(grandParentNode.Expanded)
						{
							// found a node to select and it is visible so leave
							break;
						}
					}
				}
			}

			_tree.SetUltraTreeActiveNode(selectedNode);
		}

		/// <summary>
		/// Looks only one level below the roots and stops at the first node whose key matches. With
		/// setActiveNode false only the text box shows the name, and the selection cleared above
		/// stays empty. If nothing matches, the text box keeps its old text.
		/// </summary>
		void SetSelectionText(int reportDefinitionKey, bool setActiveNode)
		{
			_tree.SelectedNodes.Clear();

			foreach(UltraTreeNode grandParentNode in _tree.Nodes)
			{
				if(grandParentNode.Nodes.Count > 0)
				{
					foreach(UltraTreeNode parentNode in grandParentNode.Nodes)
					{
						if((int) parentNode.DataKey == reportDefinitionKey)
						{
							if(setActiveNode)
							{
								_tree.SetUltraTreeActiveNode(parentNode);
							}
							else
							{
								_selectedReportUltraTextEditor.Text = parentNode.Text;
							}
							return;
						}
					}
				}
			}
		}

		public void LoadCustomPortlet(CustomPortletModel customPortlet, bool displayDetail)
		{
			// displayDetail decides whether the information overlay covers the tree and whether
			// the tree and the checkbox take tab stops.
			_informationPanel.Visible = !displayDetail;
			_tree.TabStop = displayDetail;
			_filterByDashboardContextCheckbox.TabStop = displayDetail;

			// A model of any other type becomes null here and is treated as a new portlet.
			Model = customPortlet as ReportBasedPortletModel;
			if(Model == null)
			{
				SelectFirstReport();
				_filterByDashboardContextCheckbox.Checked = true;

				// Create runs after SelectFirstReport so the model picks up the selected node;
				// with nothing selected it returns null and Model stays null.
				Create(string.Empty, true);
			}
			else
			{
				SetSelectionText(Model.ReportDefinitionKey, displayDetail);
				_filterByDashboardContextCheckbox.Checked = Model.FilterByDashboardContext;
			}

			// The baseline is only set when a model exists; otherwise the earlier values remain.
			if(Model != null)
			{
				_startingReportDefitionKey = Model.ReportDefinitionKey;
				_startingFilterByDashboardContext = Model.FilterByDashboardContext;
			}
		}

		public bool HasChanges(bool isNew)
		{
			// False while nothing is selected. Example: baseline 12/true with node 12 selected and
			// the box unchecked gives true.
			return (_tree.SelectedNodes.Count > 0 && (!_tree.SelectedNodes[0].DataKey.Equals(_startingReportDefitionKey) || _filterByDashboardContextCheckbox.Checked != _startingFilterByDashboardContext));
		}

		public void Clear(bool displayDetail)
		{
			_informationPanel.Visible = !displayDetail;
		}

		public void ChangeDescription(string description)
		{
			// not applicable
		}

		public bool PerformAdd()
		{
			return true;
		}

		/// <summary>
		/// Makes the model's current values the new baseline, so HasChanges stays false until the
		/// user changes something.
		/// </summary>
		public bool PerformSave()
		{
			if(Model != null)
			{
				_startingReportDefitionKey = Model.ReportDefinitionKey;
				_startingFilterByDashboardContext = Model.FilterByDashboardContext;
			}
			return true;
		}

		/// <summary>
		/// Resets the model and the controls; passing false leaves the tree with no selection, so
		/// HasChanges then returns false.
		/// </summary>
		public bool PerformUndo()
		{
			if(Model != null)
			{
				Model.ReportDefinitionKey = _startingReportDefitionKey;
				Model.FilterByDashboardContext = _startingFilterByDashboardContext;

				SetSelectionText(_startingReportDefitionKey, false);
				_filterByDashboardContextCheckbox.Checked = _startingFilterByDashboardContext;
			}
			return true;
		}

		public void DisplayWarning()
		{
			// nothing to do at this time
		}

		public bool IsDirtyAdditionalCheck()
		{
			return false;
		}

		public bool ReadOnly
		{
			get { return _readonly; }
			set
			{
				// Acts only on a real change; the checkbox is disabled, but the tree only loses
				// its tab stop.
				if(_readonly != value)
				{
					_filterByDashboardContextCheckbox.Enabled = !value;
					_filterByDashboardContextCheckbox.TabStop = !value;

					_tree.TabStop = !value;

					_readonly = value;
				}
			}
		}

		public void PerformTranslation(int parentPreferredWidth)
		{
			GlossaryTerms glossary = GlossaryTerms.Instance;
			_reportNameLabel.Text = Strings.ReportBasedPortletConfiguration_SelectedReport;
			_filterByDashboardContextCheckbox.Text = StringFormatter.Format(Strings.ReportBasedPortletConfiguration_FilterCheckBox, new string[] { glossary.GetGlossaryTerm(CustomTerm.report).Singular, glossary.GetGlossaryTerm(CustomTerm.dashboard).Singular });
			_informationUltraLabel.Text = TelveTro.Common.Portlets.PortletStrings.FirmNewsFeedConfiguration_Information_Label;

			// The label column gets the wider of the parent's width and the label's own, e.g.
			// parent 120 against label 90 plus margin 6 gives 120.
			int preferredWidth = _reportNameLabel.GetPreferredSize(new Size(0, 0)).Width + _reportNameLabel.Margin.Horizontal;

			_selectedReportPanel.ColumnStyles[_selectedReportPanel.GetColumn(_reportNameLabel)].Width = Math.Max(parentPreferredWidth, preferredWidth);
		}

		private void _tree_AfterSelect(object sender, SelectEventArgs e)
		{
			// Mirrors the new selection into the read-only box, or blanks it when the selection is
			// cleared.
			_selectedReportUltraTextEditor.Text = e.NewSelections.Count > 0 ? e.NewSelections[0].Text : string.Empty;
		}

		private void _tree_BeforeSelect(object sender, BeforeSelectEventArgs e)
		{
			if(e.NewSelections.Count > 0)
			{
				// Refuses to select any node that has children, so only leaf report nodes can be
				// selected.
				e.Cancel = e.NewSelections[0].Nodes.Count > 0;
			}
		}

		private void _tree_Validating(object sender, CancelEventArgs e)
		{
			if(_tree.SelectedNodes.Count > 0)
			{
				// The key is copied only if it is an int and differs from the model's; with no
				// model the dirty check below still runs.
				if(_tree.SelectedNodes[0].DataKey is int reportDefinitionKey && Model != null && Model.ReportDefinitionKey != reportDefinitionKey)
				{
					Model.ReportDefinitionKey = reportDefinitionKey;
				}
			}

			if(HasChanges(Model == null || Model.CustomPortletKey == 0))
			{
				IsDirtyChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void _filterByDashboarContextCheckbox_Validating(object sender, CancelEventArgs e)
		{
			// Writes the flag into the model before the dirty check, so that a later save keeps
			// the flag the user chose.
			if(Model != null)
			{
				Model.FilterByDashboardContext = _filterByDashboardContextCheckbox.Checked;
			}
			if(HasChanges(Model == null || Model.CustomPortletKey == 0))
			{
				IsDirtyChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
