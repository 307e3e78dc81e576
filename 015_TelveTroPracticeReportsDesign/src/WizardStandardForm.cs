using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Reports.Design
{
	/// <summary>
	/// Encapsulates the Main and Filters tabs of the Standard Wizard Forms using a Wizard design pattern.
	/// </summary>
	[NoZenlelixHelp("Handled by derived classes")]
	internal class WizardStandardForm : WizardBaseForm
	{
		private readonly ReportTreeCategoryExpandedSettings _reportTreeCategoryExpandedSettings;
		private readonly ReportType _reportType;
		private readonly bool _isMailingType;
		private bool _isExistingLayout;
		private bool _mailingTypeDescriptionChangedByUser;
		private string _reportTypeDescription;
		private DataRow _standardDefinition;
		private CustomReportLayout _standardLayout;

		private Panel _wizardPanel;
		private TabControl _wizardTabControl;
		private TabPage _mainTabPage;
		private TableLayoutPanel _mainLayoutPanel;
		private CaptionLabel _mainInstructionLabel;
		private CaptionLabel _descriptionLabel;
		private UltraTextEditor _descriptionUltraTextEditor;
		private CaptionLabel _standardLayoutLabel;
		private UltraTextEditor _standardLayoutUltraTextEditor;
		private CaptionLabel _mailingTypeLabel;
		private CommonDropDownList _mailingTypeDropDownList;
		private CaptionLabel _detailLine2ExplanationLabel;
		private CaptionUltraCheckEditor _detailLine2TurnOffAutomatic;
		private UltraDataSource _mailingTypeUltraDataSource;
		private Panel _standardLayoutsPanel;
		private CaptionLabel _standardLayoutsLabel;
		private UltraTree _standardLayoutsUltraTree;
		private TabPage _filtersTabPage;
		private TableLayoutPanel _filtersLayoutPanel;
		private CaptionLabel _filtersInstructionLabel;
		private CaptionHeaderLabel _primaryFiltersHeaderLabel;
		private SelectionListPanel _primarySelectionListPanel;
		private CaptionHeaderLabel _additionalFiltersHeaderLabel;
		private CaptionUltraCheckEditor _additionalUseOrUltraCheckEditor;
		private CaptionHeaderLabel _additionalLineHeaderLabel;
		private SelectionListPanel _additionalSelectionListPanel;
		private FlowLayoutPanel _buttonLayoutPanel;
		private Button _finishButton;
		private Button _cancelButton;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Initializes a new instance of the <see cref="WizardStandardForm"/> class.
		/// </summary>
		/// <param name="reportType">The report type.</param>
		/// <param name="clientSettingsKey">The client settings key for report tree category expanded settings.</param>
		protected WizardStandardForm(ReportType reportType, string clientSettingsKey)
		{
			InitializeComponent();

			_reportTreeCategoryExpandedSettings = new ReportTreeCategoryExpandedSettings(_standardLayoutsUltraTree, clientSettingsKey);
			_reportType = reportType;
			_isMailingType = reportType == ReportType.X_Mailing;

			// Both editors are capped at the description column's precision, so typing cannot
			// exceed the stored width.
			_standardLayoutUltraTextEditor.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
			_descriptionUltraTextEditor.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Raises the <see cref="E:System.Windows.Forms.Form.Load" /> event.</summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (DesignMode == false)
			{
				_reportTreeCategoryExpandedSettings.LoadStandardLayoutsAndPopulateTree(_reportType, false);

				if (_isMailingType)
				{
					// Add options to the mailing type drop-down list, this control (even tho it's a dropdownlist) MUST have at least one entry
					AddMailingTypeToDropDownList(CustomTerm.Clients, "<Client>", "Client");
					AddMailingTypeToDropDownList(CustomTerm.Contacts, "<Contact>", "Contact");
					AddMailingTypeToDropDownList(CustomTerm.Firms, "<Firm>", "Firm");
					AddMailingTypeToDropDownList(CustomTerm.Offices, "<Office>", "Office");
					AddMailingTypeToDropDownList(CustomTerm.Staffs, "<Staff>", "Staff");

					// _isExistingLayout is set only in LoadCustomFormat, so that must have run
					// before this point, or an existing mailing would show the "Client" default
					// and stay editable.
					_mailingTypeDropDownList.Enabled = !_isExistingLayout; // Allow change of mailing type on a new custom layout only.
					// Setting Value raises ValueChanged, which fills in the description. The
					// TextChanged handler is attached only afterwards, so this first automatic
					// fill is not taken as a user edit.
					_mailingTypeDropDownList.Value = _isExistingLayout
						? _customLayout.SourceData.PrimaryTable
						: "Client"; // Default, only an option for a new custom layout.

					// Any later change to the description, whether typed or automatic, sets
					// _mailingTypeDescriptionChangedByUser. UpdateMailingTypeDescription clears
					// the flag again after its own writes.
					_descriptionUltraTextEditor.TextChanged += MailingTypeDescription_TextChanged;
				}
				else
				{
					// Reports do not have a mailing type
					TableLayoutPanelEffects.HideRow(_mainLayoutPanel, _mailingTypeLabel);
				}

				if (_isExistingLayout)
				{
					// An empty tree means there is no standard layout to show, so the read-only
					// text is taken from the stored definition instead.
					if (_standardLayoutsUltraTree.Nodes.Count == 0)
					{
						// No Standard Layout - therefore the selected one is a copy of the custom report (green box)

						// We already tried to load the custom report back in the base class (for descriptions)
						_standardLayoutUltraTextEditor.Text = ReportUtility.GetTranslatedDescription(_standardDefinition);
					}
					else
					{
						// Use standard layout to initialize the tree
						_standardLayoutsUltraTree.SetUltraTreeActiveNode(_customLayout.LicenseReportDefinitionGuid);
						// Activating the node before the cancel handlers are attached lets
						// AfterActivate fill in the selected layout text. Attached first, the
						// activation would be cancelled.
						_standardLayoutsUltraTree.ActiveNode.BringIntoView();

						// Do not allow any tree activity - therefore, cannot change the standard layout
						_standardLayoutsUltraTree.BeforeActivate += StandardLayoutsUltraTree_BeforeChange;
						_standardLayoutsUltraTree.BeforeCollapse += StandardLayoutsUltraTree_BeforeChange;
						_standardLayoutsUltraTree.BeforeExpand += StandardLayoutsUltraTree_BeforeChange;
						_standardLayoutsUltraTree.BeforeSelect += StandardLayoutsUltraTree_BeforeSelect;
					}

					// Prevent focus from being placed in the tree for an existing custom report
					_standardLayoutsUltraTree.TabStop = false;
				}

				OnLoad(_wizardPanel, _wizardTabControl, _buttonLayoutPanel, _descriptionUltraTextEditor);
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_reportTypeDescription = ReportExtensionMethods.GetReportTypeDescription(_reportType, null);
			// The lower-case form is used inside sentences. The title keeps the original casing.
			var reportTypeLower = InvariantCulture.ToLower(_reportTypeDescription);

			Text = StringFormatter.Format(DesignStrings.Wizard_Format_Title, _reportTypeDescription);
			_mainTabPage.Text = DesignStrings.Wizard_Main;
			_standardLayoutsLabel.Text = _isMailingType
				? DesignStrings.Wizard_StandardLabelsAndLetters
				: DesignStrings.Wizard_StandardReports;

			// Main Tab
			_mainInstructionLabel.Text = GetMainInstructions(DesignStrings.Wizard_Format_MainInstructionsStandard, reportTypeLower);
			_descriptionLabel.Text = DesignStrings.Wizard_EnterDescriptionForThisFormat;
			_standardLayoutLabel.Text = StringFormatter.Format(DesignStrings.Wizard_Format_SelectedStandardLayout, reportTypeLower);
			_mailingTypeLabel.Text = DesignStrings.WizardLabelForm_LabelLetterType;
			_detailLine2ExplanationLabel.Text = DesignStrings.WizardReportForm_DetailLine2Explanation;
			_detailLine2TurnOffAutomatic.Text = DesignStrings.WizardReportForm_DisplayControlsForDetailLine2;

			// Filters Tab
			_filtersTabPage.Text = DesignStrings.WizardReportForm_Filters;
			_filtersInstructionLabel.Text = DesignStrings.WizardReportForm_FiltersInstructions;
			_primaryFiltersHeaderLabel.Text = DesignStrings.WizardReportForm_PrimaryFilters;
			_additionalFiltersHeaderLabel.Text = DesignStrings.WizardReportForm_AdditionalFilters;
			_additionalUseOrUltraCheckEditor.Text = DesignStrings.WizardReportForm_UseOr;
			// A single space keeps the header line drawn across the third column without text.
			_additionalLineHeaderLabel.Text = " ";

			// Buttons
			_finishButton.Text = DesignStrings.Wizard_Finish;
			_cancelButton.Text = DesignStrings.Wizard_Cancel;

			// Resize to display all text
			ReportExtensionMethods.AdjustWidthPerTableLayoutPanels(this, new List<TableLayoutPanel> { _mainLayoutPanel, _filtersLayoutPanel }.AsReadOnly());
		}

		protected override CustomReportLayout GetDefaultLayout()
		{
			// Returning null tells the base form there is no default layout. The starting point is
			// always the selected standard layout.
			return null; // Standard layouts don't use the default layout
		}

		protected override void LoadCustomFormat()
		{
			if (_customLayout != null)
			{
				// If customLayout is not null, must be changing to an existing custom report
				_isExistingLayout = true;

				// Load Format Description (and the DetailLine2 section, if it exists)
				LoadFormatDescription(_descriptionUltraTextEditor);

				// Translate description
				_descriptionUltraTextEditor.Text = GlossaryTerms.Instance.Translate(_descriptionUltraTextEditor.Text);

				// Load the standard report definition
				_standardDefinition = ServiceManager.CurrentDataService
					.QueryTable(
						Entities.ReportDefinition
							.Restrict(Fields.ReportDefinitionGuid == _customLayout.LicenseReportDefinitionGuid)
							.DropAllBut(PracticeSchema.TableModules.ReportDefinition.GetTranslatedDescriptionFields(Fields.CustomReportLayout)))
					.Rows[0];

				// Deserialize the standard layout
				_standardLayout = CustomReportLayout.Deserialize(_standardDefinition);
			}

			// With no standard layout, or one without a conventional Detail Line 2, both Detail
			// Line 2 controls are hidden, so the box stays unchecked and UpdateCustomFormat never
			// changes the option.
			if ((_standardLayout == null)
				|| !_standardLayout.GotConventionalDetailLine2())
			{
				// If there is no standard layout, then we are dealing with a copy of a custom report.
				// Standard DetailLine2 sections should only exist for the Student Form Letters.

				// Hide/Disable the label and radio inputs for the DetailLine2 section
				_detailLine2ExplanationLabel.Visible = false;
				_detailLine2TurnOffAutomatic.Visible = false;
			}
			else if (_customLayout != null)
			{
				// If we are modifying an existing custom report, go ahead and set the turn off automatic box.
				// We don't have to do this for a new custom report because the box defaults to unchecked.

				_detailLine2TurnOffAutomatic.Checked = _customLayout.Options.DetailLine2TurnOffAutomatic;
				// Once Detail Line 2 is turned off, the box is locked. UpdateCustomFormat only
				// handles the change from on to off.
				_detailLine2TurnOffAutomatic.Enabled = !_customLayout.Options.DetailLine2TurnOffAutomatic;
			}

			LoadFiltersTabPage();
		}

		protected override void UpdateCustomFormat()
		{
			if (_isExistingLayout)
			{
				// Update the DetailLine2 only for an existing custom layouts (since new copies already have the DetailLine2 on or off)
				if (_detailLine2TurnOffAutomatic.Checked && !_customLayout.Options.DetailLine2TurnOffAutomatic)
				{
					// DetailLine2 is going from On to Off, therefore we need to update the layout to
					// remove the DetailLine2 controls and adjust the Detail band height, then set the Option to True.
					// FYI - it would also be possible to go from off to on, but it doesn't really make much sense if the standard layout supports it (green box)
					_customLayout.UpdateLayoutForDetailLine2(null);
					// The flag is set after the layout update so the stored option matches the
					// controls that were just removed.
					_customLayout.Options.DetailLine2TurnOffAutomatic = true;
				}

				// Update the filters (only when modifying an existing custom layout)
				UpdateCustomLayoutFilters();
			}
			else
			{
				// Create a brand new custom report definition
				var standardLayoutReportDefinitionGuid = new Guid(_standardLayoutsUltraTree.ActiveNode.Key);
				// Reports pass an empty string because only mailings have a primary table choice.
				var newDefinition = _customFormatScreen.AddCustomLayout(standardLayoutReportDefinitionGuid, _isMailingType ? (string)_mailingTypeDropDownList.Value : string.Empty);

				newDefinition["description"] = _descriptionUltraTextEditor.Text;

				// Points the edited definition at the newly created custom layout row.
				_reportDefinition["report_definition_guid"] = newDefinition["report_definition_guid"];
			}

			// Update everything for this form
			UpdateFormatDescription(_descriptionUltraTextEditor);
		}

		private void StandardLayoutsUltraTree_AfterActivate(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
		{
			// Activating a category node clears the selected layout text, and then the mailing
			// description follows it.
			_standardLayoutUltraTextEditor.Text = IsStandardLayoutMissing()
				? string.Empty
				: _standardLayoutsUltraTree.ActiveNode.Text; // Display name of selected standard layout

			UpdateMailingTypeDescription();
		}

		private static void StandardLayoutsUltraTree_BeforeChange(object sender, Infragistics.Win.UltraWinTree.CancelableNodeEventArgs e)
		{
			// Prevent any tree activity
			e.Cancel = true;
		}

		private static void StandardLayoutsUltraTree_BeforeSelect(object sender, Infragistics.Win.UltraWinTree.BeforeSelectEventArgs e)
		{
			// Prevent any tree activity
			e.Cancel = true;
		}

		private void MailingTypeDropDownList_ValueChanged(object sender, EventArgs e)
		{
			UpdateMailingTypeDescription();
		}

		private void MailingTypeDescription_TextChanged(object sender, EventArgs e)
		{
			_mailingTypeDescriptionChangedByUser = true;
		}

		private void Finish_Click(object sender, EventArgs e)
		{
			if (IsStandardLayoutMissing())
			{
				// Focus returns to the tree so the user can pick a leaf layout straight away.
				ReportUtility.ShowExclamationMessageBox(this, StringFormatter.Format(DesignStrings.ErrorFormat_MustSelectStandardLayout, InvariantCulture.ToLower(_reportTypeDescription)));

				_standardLayoutsUltraTree.Focus();
				return;
			}

			var description = _descriptionUltraTextEditor.Text;
			// This is checked against the table module's MaxLength, which is separate from the
			// editor's MaxLength set in the constructor.
			if (description.Length > PracticeSchema.TableModules.ReportDefinition.DescriptionColumnDescriptor.MaxLength)
			{
				ShowFormatDescriptionError(DesignStrings.Error_FormatDescriptionExceedsAllowedLength, _descriptionUltraTextEditor, _wizardTabControl, _mainTabPage);
				return;
			}

			// If we got to this point, it's okay to allow the user to close AND Save
			HandleFinish_Click(_descriptionUltraTextEditor, _wizardTabControl, _mainTabPage);
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			HandleCancel_Click();
		}

		private bool IsStandardLayoutMissing()
		{
			// UltraTree has nodes, but no activenode (or the activenode is a category node) - probably pressing Finish by mistake
			return ((_standardLayoutsUltraTree.Nodes.Count != 0) && ((_standardLayoutsUltraTree.ActiveNode == null) || _standardLayoutsUltraTree.ActiveNode.HasNodes));
		}

		private void AddMailingTypeToDropDownList(CustomTerm customTerm, string glossaryTerm, string tableName)
		{
			var row = _mailingTypeUltraDataSource.Rows.Add();
			row["Display"] = GlossaryTerms.Instance.GetGlossaryTerm(customTerm).Singular;
			row["Term"] = glossaryTerm;
			row["Value"] = tableName;
		}

		private void UpdateMailingTypeDescription()
		{
			// The description follows the standard layout and mailing type only for a new mailing
			// whose description the user has not edited.
			if (_isMailingType
				&& !_isExistingLayout
				&& !_mailingTypeDescriptionChangedByUser)
			{
				_descriptionUltraTextEditor.Text = _standardLayoutUltraTextEditor.Text;

				if (_descriptionUltraTextEditor.Text.Length > 0)
				{
					// string.Replace is ordinal and case-sensitive. For example, "Client Labels"
					// with "Contact" picked becomes "Contact Labels", but "client labels" stays as
					// it is.
					_descriptionUltraTextEditor.Text =
						_descriptionUltraTextEditor.Text.Replace(
							GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Clients).Singular,
							_mailingTypeDropDownList.Text);
				}

				// Writing Text above raised MailingTypeDescription_TextChanged and set this flag.
				// Resetting it keeps the automatic fill going until the user really types.
				_mailingTypeDescriptionChangedByUser = false;
			}
		}

		private void LoadFiltersTabPage()
		{
			// The Filters tab shows only when there is a standard layout and Shift is held while
			// the dialog loads. Otherwise the tab is removed, which UpdateCustomLayoutFilters
			// checks for.
			if ((_standardLayout == null)
				|| !ReportUtility.PressingTheShiftKey) // Do not allow normal users to access filters
			{
				// Abort quick
				_wizardTabControl.Controls.Remove(_filtersTabPage);
				return;
			}

			var primarySourceData = _standardLayout.SourceData;
			var additionalSourceData = _standardLayout.SourceData.AdditionalSourceData;

			// We need a non-null CustomReportLayout to determine checked entries
			var customPrimarySourceData = _customLayout.SourceData;

			// Since we have a standard layout, we already know about the AdditionalSourceData
			var customAdditionalSourceData = customPrimarySourceData.AdditionalSourceData;

			// Load the filters and the appropriate display values in the list
			var loadedPrimaryFilters = LoadedFilters(_primarySelectionListPanel, primarySourceData, customPrimarySourceData);
			var loadedAdditionalFilters = LoadedFilters(_additionalSelectionListPanel, additionalSourceData, customAdditionalSourceData);

			// Remove the tab
			if (!loadedPrimaryFilters
				&& !loadedAdditionalFilters)
			{
				// The tab is also dropped when neither list got a row, so the user never sees two
				// empty lists.
				_wizardTabControl.Controls.Remove(_filtersTabPage);
				return;
			}

			// All we do now is enable/disable the entire grid depending upon if any of the layouts have source data
			_primaryFiltersHeaderLabel.Enabled = loadedPrimaryFilters;
			_primarySelectionListPanel.Enabled = loadedPrimaryFilters;
			_additionalFiltersHeaderLabel.Enabled = loadedAdditionalFilters;
			_additionalSelectionListPanel.Enabled = loadedAdditionalFilters;
			_additionalUseOrUltraCheckEditor.Enabled = loadedAdditionalFilters;

			// Load the AdditionalSource.UseOr value
			if (loadedAdditionalFilters)
			{
				// UseOr is loaded only when additional filters are listed. Otherwise the check box
				// keeps its default and is disabled.
				_additionalUseOrUltraCheckEditor.CheckedValue = customAdditionalSourceData.UseOr;
			}
		}

		private void UpdateCustomLayoutFilters()
		{
			// Save the primary filters if we have any (check the Tab Page to handle the remove on Load)
			if (_wizardTabControl.Controls.Contains(_filtersTabPage))
			{
				// A disabled panel had no rows. Skipping it leaves the custom layout's existing
				// filters untouched.
				if (_primarySelectionListPanel.Enabled)
				{
					// SourceData is always non-null on the CustomReportLayout object
					_customLayout.SourceData.SourceDataFilters = SaveFilters(_primarySelectionListPanel, _standardLayout.SourceData.SourceDataFilters);
				}

				if (_additionalSelectionListPanel.Enabled)
				{
					// SourceData is always non-null on the CustomReportLayout object
					var customAdditionalSourceData = _customLayout.SourceData.AdditionalSourceData; // AdditionalSourceData always has a CustomReportLayout.SourceData

					var standardAdditionalSourceData =  _standardLayout.SourceData.AdditionalSourceData;

					// Save the selected additional filters and whether we use an Or or And in the AdditionalSourceData object
					// We do not need to verify that additional filters exist, they already do by their very nature in a standard report
					customAdditionalSourceData.SourceDataFilters = SaveFilters(_additionalSelectionListPanel, standardAdditionalSourceData.SourceDataFilters);
					// UseOr is saved only alongside the additional filters, in the same state it
					// was loaded with.
					customAdditionalSourceData.UseOr = _additionalUseOrUltraCheckEditor.Checked;
				}
			}
		}

		/// <summary>
		/// Formats the filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		private static string FormatFilter(SourceDataFilter filter)
		{
			if (filter.IsCheckForNull)
			{
				// For null checks, FieldValue holds a boolean. True gives "Field is null" and
				// false gives "Field is not null".
				var isNull = InvariantCulture.ToBoolean(filter.FieldValue);
				return filter.FieldName + (isNull ? " is null" : " is not null");
			}

			// For example, FieldName "Age", operator ">" and value 5 give "Age > 5".
			return StringFormatter.Format(
				"{0} {1} {2}",
				filter.FieldName, filter.ComparisonOperator, filter.FieldValueForDataColumnExpression);
		}

		/// <summary>
		/// Loads the filters and determines which ones are checked (based on the presence of a filter without the <c>IsParameter</c> flag in the CustomReportLayout).
		/// </summary>
		/// <param name="selectionListPanel">The selection list panel.</param>
		/// <param name="standardSourceData">The standard source data.</param>
		/// <param name="customSourceData">The custom source data.</param>
		/// <returns>
		/// An indication where any SourceDataFilters exist in the StandardSourceData
		/// </returns>
		private static bool LoadedFilters(SelectionListPanel selectionListPanel, ReportSourceData standardSourceData, ReportSourceData customSourceData)
		{
			var filters = standardSourceData == null ? null : standardSourceData.SourceDataFilters;
			if ((filters != null)
				&& (filters.Count > 0))
			{
				// Iterate all source data filters in the standard layout
				var customFilters = customSourceData.SourceDataFilters;
				for (var i = 0; i < filters.Count; ++i)
				{
					var filter = filters[i];
					// Parameter filters are skipped here, so they never get a row and keep their
					// position only through i.
					if (!filter.IsParameter)
					{
						// Search through all the previously modified filters to see if we need to add a check for this filter
						var filterExists = false;
						foreach (SourceDataFilter item in customFilters)
						{
							if (filter.IsEqual(item))
							{
								filterExists = true;
								break;
							}
						}

						// Format the display text and add it to the list - even if this is a custom report, we show the entire list from the standard layout
						var displayText = FormatFilter(filter);
						if (filter.AdditionalFilter != null)
						{
							// Show both filters at the same time
							displayText += " AND " + FormatFilter(filter.AdditionalFilter);
						}

						// i = SortOrder (allow us to put thing back in order)
						selectionListPanel.AddFilterRow(displayText, filterExists, i);
					}
				}
			}

			// Counts the rows in the panel, so a standard collection that is null, empty or all
			// parameters gives false.
			return selectionListPanel.UltraDataSourceRows.Count > 0;
		}

		/// <summary>
		/// Saves the filters in the selection list panel.  If the filter has the <c>IsParameter</c> flag, it is included regardless of the selected state.
		/// </summary>
		/// <param name="selectionListPanel">The selection list panel.</param>
		/// <param name="standardFilters">The standard filters.</param>
		/// <returns></returns>
		private static SourceDataFiltersCollection SaveFilters(SelectionListPanel selectionListPanel, SourceDataFiltersCollection standardFilters)
		{
			// Result order is all IsParameter filters first, then the checked rows in grid order.
			// For example, standard [P(param), A, B] with only B checked gives [P, B].
			var filters = new SourceDataFiltersCollection();

			// Hidden source data filter parameters - Cannot be changed by the user
			foreach (SourceDataFilter filter in standardFilters)
			{
				// Parameter filters are never shown in the list, so they are always carried over
				// whatever the user checked.
				if (filter.IsParameter)
				{
					filters.Add(filter);
				}
			}

			// Filters on the screen that the user decided to include
			foreach (UltraGridRow ultraGridRow in selectionListPanel.SelectedGridRows)
			{
				// Rows hidden in the grid are left out even when checked.
				if (!ultraGridRow.HiddenResolved)
				{
					// This displayed filter (including both expressions) is NOT hidden - allow its inclusion in the final set of filters
					var sortOrder = (int)ultraGridRow.Cells["SortOrder"].Value; // index location of selected filter in the StandardLayout.SourceData.SourceDataFilters collection
					// SortOrder is the index that LoadedFilters gave from this same standard
					// collection. The collection must keep its order between load and save, or the
					// wrong filter is saved.
					filters.Add(standardFilters[sortOrder]);
				}
			}

			// We have a REALLY new collection of source data filters - therefore, returning a new collection is okay.
			return filters;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("MailingType", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Display");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Term");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Value");
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Display");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Term");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Value");
			_wizardPanel = new System.Windows.Forms.Panel();
			_wizardTabControl = new System.Windows.Forms.TabControl();
			_mainTabPage = new System.Windows.Forms.TabPage();
			_mainLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			_mainInstructionLabel = new TelveTro.Common.Controls.CaptionLabel();
			_descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
			_descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_standardLayoutLabel = new TelveTro.Common.Controls.CaptionLabel();
			_standardLayoutUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_mailingTypeLabel = new TelveTro.Common.Controls.CaptionLabel();
			_mailingTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			_mailingTypeUltraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(components);
			_detailLine2ExplanationLabel = new TelveTro.Common.Controls.CaptionLabel();
			_detailLine2TurnOffAutomatic = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			_standardLayoutsPanel = new System.Windows.Forms.Panel();
			_standardLayoutsUltraTree = new Infragistics.Win.UltraWinTree.UltraTree();
			_standardLayoutsLabel = new TelveTro.Common.Controls.CaptionLabel();
			_filtersTabPage = new System.Windows.Forms.TabPage();
			_filtersLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			_filtersInstructionLabel = new TelveTro.Common.Controls.CaptionLabel();
			_primaryFiltersHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			_primarySelectionListPanel = new SelectionListPanel();
			_additionalFiltersHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			_additionalUseOrUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			_additionalLineHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			_additionalSelectionListPanel = new SelectionListPanel();
			_buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			_cancelButton = new System.Windows.Forms.Button();
			_finishButton = new System.Windows.Forms.Button();
			_wizardPanel.SuspendLayout();
			_wizardTabControl.SuspendLayout();
			_mainTabPage.SuspendLayout();
			_mainLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_descriptionUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_standardLayoutUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_mailingTypeDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_mailingTypeUltraDataSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_detailLine2TurnOffAutomatic)).BeginInit();
			_standardLayoutsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_standardLayoutsUltraTree)).BeginInit();
			_filtersTabPage.SuspendLayout();
			_filtersLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_additionalUseOrUltraCheckEditor)).BeginInit();
			_buttonLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _wizardPanel
			// 
			_wizardPanel.Controls.Add(_wizardTabControl);
			_wizardPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			_wizardPanel.Location = new System.Drawing.Point(0, 0);
			_wizardPanel.Name = "_wizardPanel";
			_wizardPanel.Padding = new System.Windows.Forms.Padding(4, 4, 2, 4);
			_wizardPanel.Size = new System.Drawing.Size(680, 472);
			_wizardPanel.TabIndex = 0;
			// 
			// _wizardTabControl
			// 
			_wizardTabControl.Controls.Add(_mainTabPage);
			_wizardTabControl.Controls.Add(_filtersTabPage);
			_wizardTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_wizardTabControl.Location = new System.Drawing.Point(4, 4);
			_wizardTabControl.Name = "_wizardTabControl";
			_wizardTabControl.SelectedIndex = 0;
			_wizardTabControl.Size = new System.Drawing.Size(674, 464);
			_wizardTabControl.TabIndex = 0;
			// 
			// _mainTabPage
			// 
			_mainTabPage.Controls.Add(_mainLayoutPanel);
			_mainTabPage.Controls.Add(_standardLayoutsPanel);
			_mainTabPage.Location = new System.Drawing.Point(4, 22);
			_mainTabPage.Name = "_mainTabPage";
			_mainTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			_mainTabPage.Size = new System.Drawing.Size(666, 438);
			_mainTabPage.TabIndex = 0;
			// 
			// _mainLayoutPanel
			// 
			_mainLayoutPanel.AutoSize = true;
			_mainLayoutPanel.ColumnCount = 2;
			_mainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_mainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_mainLayoutPanel.Controls.Add(_mainInstructionLabel, 0, 0);
			_mainLayoutPanel.Controls.Add(_descriptionLabel, 0, 2);
			_mainLayoutPanel.Controls.Add(_descriptionUltraTextEditor, 0, 3);
			_mainLayoutPanel.Controls.Add(_standardLayoutLabel, 0, 5);
			_mainLayoutPanel.Controls.Add(_standardLayoutUltraTextEditor, 0, 6);
			_mainLayoutPanel.Controls.Add(_mailingTypeLabel, 0, 8);
			_mainLayoutPanel.Controls.Add(_mailingTypeDropDownList, 1, 8);
			_mainLayoutPanel.Controls.Add(_detailLine2ExplanationLabel, 0, 9);
			_mainLayoutPanel.Controls.Add(_detailLine2TurnOffAutomatic, 0, 10);
			_mainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			_mainLayoutPanel.Location = new System.Drawing.Point(317, 16);
			_mainLayoutPanel.Name = "_mainLayoutPanel";
			_mainLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			_mainLayoutPanel.RowCount = 12;
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			_mainLayoutPanel.Size = new System.Drawing.Size(341, 400);
			_mainLayoutPanel.TabIndex = 1;
			// 
			// _mainInstructionLabel
			// 
			_mainInstructionLabel.AddColon = false;
			_mainInstructionLabel.AutoSize = true;
			_mainLayoutPanel.SetColumnSpan(_mainInstructionLabel, 2);
			_mainInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_mainInstructionLabel.Location = new System.Drawing.Point(16, 0);
			_mainInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			_mainInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			_mainInstructionLabel.Name = "_mainInstructionLabel";
			_mainInstructionLabel.Size = new System.Drawing.Size(325, 24);
			_mainInstructionLabel.TabIndex = 0;
			_mainInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _descriptionLabel
			// 
			_descriptionLabel.AutoSize = true;
			_mainLayoutPanel.SetColumnSpan(_descriptionLabel, 2);
			_descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_descriptionLabel.Location = new System.Drawing.Point(16, 84);
			_descriptionLabel.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			_descriptionLabel.Name = "_descriptionLabel";
			_descriptionLabel.Size = new System.Drawing.Size(325, 16);
			_descriptionLabel.TabIndex = 1;
			// 
			// _descriptionUltraTextEditor
			// 
			_mainLayoutPanel.SetColumnSpan(_descriptionUltraTextEditor, 2);
			_descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Left;
			_descriptionUltraTextEditor.Location = new System.Drawing.Point(16, 100);
			_descriptionUltraTextEditor.Margin = new System.Windows.Forms.Padding(0);
			_descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
			_descriptionUltraTextEditor.Size = new System.Drawing.Size(320, 21);
			_descriptionUltraTextEditor.TabIndex = 2;
			// 
			// _standardLayoutLabel
			// 
			_standardLayoutLabel.AutoSize = true;
			_mainLayoutPanel.SetColumnSpan(_standardLayoutLabel, 2);
			_standardLayoutLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_standardLayoutLabel.Location = new System.Drawing.Point(16, 184);
			_standardLayoutLabel.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			_standardLayoutLabel.Name = "_standardLayoutLabel";
			_standardLayoutLabel.Size = new System.Drawing.Size(325, 16);
			_standardLayoutLabel.TabIndex = 3;
			// 
			// _standardLayoutUltraTextEditor
			// 
			_mainLayoutPanel.SetColumnSpan(_standardLayoutUltraTextEditor, 2);
			_standardLayoutUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Left;
			_standardLayoutUltraTextEditor.Location = new System.Drawing.Point(16, 200);
			_standardLayoutUltraTextEditor.Margin = new System.Windows.Forms.Padding(0);
			_standardLayoutUltraTextEditor.Name = "_standardLayoutUltraTextEditor";
			_standardLayoutUltraTextEditor.ReadOnly = true;
			_standardLayoutUltraTextEditor.Size = new System.Drawing.Size(320, 21);
			_standardLayoutUltraTextEditor.TabIndex = 4;
			_standardLayoutUltraTextEditor.TabStop = false;
			// 
			// _mailingTypeLabel
			// 
			_mailingTypeLabel.AutoSize = true;
			_mailingTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_mailingTypeLabel.Location = new System.Drawing.Point(16, 280);
			_mailingTypeLabel.Margin = new System.Windows.Forms.Padding(0, 4, 4, 4);
			_mailingTypeLabel.Name = "_mailingTypeLabel";
			_mailingTypeLabel.Size = new System.Drawing.Size(95, 16);
			_mailingTypeLabel.TabIndex = 5;
			// 
			// _mailingTypeDropDownList
			// 
			_mailingTypeDropDownList.AllowPopupMenu = false;
			appearance1.ForeColorDisabled = System.Drawing.SystemColors.WindowText;
			_mailingTypeDropDownList.Appearance = appearance1;
			_mailingTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			_mailingTypeDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
			_mailingTypeDropDownList.DataMember = "MailingType";
			_mailingTypeDropDownList.DataSource = _mailingTypeUltraDataSource;
			ultraGridBand1.ColHeadersVisible = false;
			ultraGridColumn1.Header.VisiblePosition = 0;
			ultraGridColumn2.Header.VisiblePosition = 1;
			ultraGridColumn2.Hidden = true;
			ultraGridColumn3.Header.VisiblePosition = 2;
			ultraGridColumn3.Hidden = true;
			ultraGridBand1.Columns.AddRange(new object[] {
				ultraGridColumn1,
				ultraGridColumn2,
				ultraGridColumn3});
			_mailingTypeDropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			appearance2.BorderAlpha = Infragistics.Win.Alpha.Transparent;
			_mailingTypeDropDownList.DisplayLayout.Override.CellAppearance = appearance2;
			appearance3.BackColor = System.Drawing.SystemColors.Control;
			_mailingTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance3;
			appearance4.BorderColor = System.Drawing.SystemColors.ControlDark;
			_mailingTypeDropDownList.DisplayLayout.Override.RowAppearance = appearance4;
			_mailingTypeDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
			_mailingTypeDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			_mailingTypeDropDownList.DisplayMember = "Display";
			_mailingTypeDropDownList.Dock = System.Windows.Forms.DockStyle.Left;
			_mailingTypeDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			_mailingTypeDropDownList.Location = new System.Drawing.Point(115, 277);
			_mailingTypeDropDownList.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
			_mailingTypeDropDownList.Name = "_mailingTypeDropDownList";
			_mailingTypeDropDownList.Size = new System.Drawing.Size(144, 22);
			_mailingTypeDropDownList.TabIndex = 6;
			_mailingTypeDropDownList.ValueMember = "Value";
			_mailingTypeDropDownList.ValueChanged += new System.EventHandler(MailingTypeDropDownList_ValueChanged);
			// 
			// _mailingTypeUltraDataSource
			// 
			_mailingTypeUltraDataSource.Band.Columns.AddRange(new object[] {
				ultraDataColumn1,
				ultraDataColumn2,
				ultraDataColumn3});
			_mailingTypeUltraDataSource.Band.Key = "MailingType";
			// 
			// _detailLine2ExplanationLabel
			// 
			_detailLine2ExplanationLabel.AddColon = false;
			_detailLine2ExplanationLabel.AutoSize = true;
			_mainLayoutPanel.SetColumnSpan(_detailLine2ExplanationLabel, 2);
			_detailLine2ExplanationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_detailLine2ExplanationLabel.Location = new System.Drawing.Point(16, 300);
			_detailLine2ExplanationLabel.Margin = new System.Windows.Forms.Padding(0);
			_detailLine2ExplanationLabel.MinimumSize = new System.Drawing.Size(0, 24);
			_detailLine2ExplanationLabel.Name = "_detailLine2ExplanationLabel";
			_detailLine2ExplanationLabel.Size = new System.Drawing.Size(325, 24);
			_detailLine2ExplanationLabel.TabIndex = 7;
			_detailLine2ExplanationLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _detailLine2TurnOffAutomatic
			// 
			_detailLine2TurnOffAutomatic.AutoSize = true;
			_mainLayoutPanel.SetColumnSpan(_detailLine2TurnOffAutomatic, 2);
			_detailLine2TurnOffAutomatic.Dock = System.Windows.Forms.DockStyle.Fill;
			_detailLine2TurnOffAutomatic.Location = new System.Drawing.Point(16, 332);
			_detailLine2TurnOffAutomatic.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			_detailLine2TurnOffAutomatic.Name = "_detailLine2TurnOffAutomatic";
			_detailLine2TurnOffAutomatic.Size = new System.Drawing.Size(325, 16);
			_detailLine2TurnOffAutomatic.TabIndex = 8;
			// 
			// _standardLayoutsPanel
			// 
			_standardLayoutsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			_standardLayoutsPanel.Controls.Add(_standardLayoutsUltraTree);
			_standardLayoutsPanel.Controls.Add(_standardLayoutsLabel);
			_standardLayoutsPanel.Dock = System.Windows.Forms.DockStyle.Left;
			_standardLayoutsPanel.Location = new System.Drawing.Point(8, 16);
			_standardLayoutsPanel.MaximumSize = new System.Drawing.Size(309, 400);
			_standardLayoutsPanel.MinimumSize = new System.Drawing.Size(309, 400);
			_standardLayoutsPanel.Name = "_standardLayoutsPanel";
			_standardLayoutsPanel.Size = new System.Drawing.Size(309, 400);
			_standardLayoutsPanel.TabIndex = 0;
			// 
			// _standardLayoutsUltraTree
			// 
			_standardLayoutsUltraTree.Dock = System.Windows.Forms.DockStyle.Fill;
			_standardLayoutsUltraTree.HideSelection = false;
			_standardLayoutsUltraTree.Location = new System.Drawing.Point(0, 24);
			_standardLayoutsUltraTree.Name = "_standardLayoutsUltraTree";
			_standardLayoutsUltraTree.Size = new System.Drawing.Size(307, 374);
			_standardLayoutsUltraTree.TabIndex = 1;
			_standardLayoutsUltraTree.AfterActivate += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(StandardLayoutsUltraTree_AfterActivate);
			// 
			// _standardLayoutsLabel
			// 
			_standardLayoutsLabel.AddColon = false;
			_standardLayoutsLabel.AutoSize = true;
			_standardLayoutsLabel.Dock = System.Windows.Forms.DockStyle.Top;
			_standardLayoutsLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			_standardLayoutsLabel.Location = new System.Drawing.Point(0, 0);
			_standardLayoutsLabel.MaximumSize = new System.Drawing.Size(307, 0);
			_standardLayoutsLabel.MinimumSize = new System.Drawing.Size(307, 24);
			_standardLayoutsLabel.Name = "_standardLayoutsLabel";
			_standardLayoutsLabel.Size = new System.Drawing.Size(307, 24);
			_standardLayoutsLabel.TabIndex = 0;
			// 
			// _filtersTabPage
			// 
			_filtersTabPage.Controls.Add(_filtersLayoutPanel);
			_filtersTabPage.Location = new System.Drawing.Point(4, 22);
			_filtersTabPage.Name = "_filtersTabPage";
			_filtersTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			_filtersTabPage.Size = new System.Drawing.Size(666, 438);
			_filtersTabPage.TabIndex = 1;
			// 
			// _filtersLayoutPanel
			// 
			_filtersLayoutPanel.AutoSize = true;
			_filtersLayoutPanel.ColumnCount = 3;
			_filtersLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_filtersLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_filtersLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_filtersLayoutPanel.Controls.Add(_filtersInstructionLabel, 0, 0);
			_filtersLayoutPanel.Controls.Add(_primaryFiltersHeaderLabel, 0, 1);
			_filtersLayoutPanel.Controls.Add(_primarySelectionListPanel, 0, 2);
			_filtersLayoutPanel.Controls.Add(_additionalFiltersHeaderLabel, 0, 3);
			_filtersLayoutPanel.Controls.Add(_additionalUseOrUltraCheckEditor, 1, 3);
			_filtersLayoutPanel.Controls.Add(_additionalLineHeaderLabel, 2, 3);
			_filtersLayoutPanel.Controls.Add(_additionalSelectionListPanel, 0, 4);
			_filtersLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			_filtersLayoutPanel.Location = new System.Drawing.Point(8, 16);
			_filtersLayoutPanel.Name = "_filtersLayoutPanel";
			_filtersLayoutPanel.RowCount = 5;
			_filtersLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			_filtersLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_filtersLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			_filtersLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			_filtersLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			_filtersLayoutPanel.Size = new System.Drawing.Size(650, 400);
			_filtersLayoutPanel.TabIndex = 1;
			// 
			// _filtersInstructionLabel
			// 
			_filtersInstructionLabel.AddColon = false;
			_filtersInstructionLabel.AutoSize = true;
			_filtersLayoutPanel.SetColumnSpan(_filtersInstructionLabel, 3);
			_filtersInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_filtersInstructionLabel.Location = new System.Drawing.Point(0, 0);
			_filtersInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			_filtersInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			_filtersInstructionLabel.Name = "_filtersInstructionLabel";
			_filtersInstructionLabel.Size = new System.Drawing.Size(650, 24);
			_filtersInstructionLabel.TabIndex = 0;
			_filtersInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _primaryFiltersHeaderLabel
			// 
			_primaryFiltersHeaderLabel.AutoSize = true;
			_filtersLayoutPanel.SetColumnSpan(_primaryFiltersHeaderLabel, 3);
			_primaryFiltersHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_primaryFiltersHeaderLabel.Location = new System.Drawing.Point(0, 30);
			_primaryFiltersHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
			_primaryFiltersHeaderLabel.Name = "_primaryFiltersHeaderLabel";
			_primaryFiltersHeaderLabel.Size = new System.Drawing.Size(650, 18);
			_primaryFiltersHeaderLabel.TabIndex = 1;
			// 
			// _primarySelectionListPanel
			// 
			_filtersLayoutPanel.SetColumnSpan(_primarySelectionListPanel, 3);
			_primarySelectionListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			_primarySelectionListPanel.Location = new System.Drawing.Point(1, 49);
			_primarySelectionListPanel.Margin = new System.Windows.Forms.Padding(1);
			_primarySelectionListPanel.Name = "_primarySelectionListPanel";
			_primarySelectionListPanel.Size = new System.Drawing.Size(648, 162);
			_primarySelectionListPanel.TabIndex = 2;
			// 
			// _additionalFiltersHeaderLabel
			// 
			_additionalFiltersHeaderLabel.AutoSize = true;
			_additionalFiltersHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_additionalFiltersHeaderLabel.Location = new System.Drawing.Point(0, 218);
			_additionalFiltersHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
			_additionalFiltersHeaderLabel.Name = "_additionalFiltersHeaderLabel";
			_additionalFiltersHeaderLabel.Size = new System.Drawing.Size(146, 18);
			_additionalFiltersHeaderLabel.TabIndex = 3;
			// 
			// _additionalUseOrUltraCheckEditor
			// 
			_additionalUseOrUltraCheckEditor.AutoSize = true;
			_additionalUseOrUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			_additionalUseOrUltraCheckEditor.Location = new System.Drawing.Point(151, 219);
			_additionalUseOrUltraCheckEditor.Margin = new System.Windows.Forms.Padding(5, 7, 0, 0);
			_additionalUseOrUltraCheckEditor.Name = "_additionalUseOrUltraCheckEditor";
			_additionalUseOrUltraCheckEditor.Size = new System.Drawing.Size(195, 17);
			_additionalUseOrUltraCheckEditor.TabIndex = 4;
			// 
			// _additionalLineHeaderLabel
			// 
			_additionalLineHeaderLabel.AutoSize = true;
			_additionalLineHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_additionalLineHeaderLabel.Location = new System.Drawing.Point(346, 218);
			_additionalLineHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
			_additionalLineHeaderLabel.Name = "_additionalLineHeaderLabel";
			_additionalLineHeaderLabel.Size = new System.Drawing.Size(304, 18);
			_additionalLineHeaderLabel.TabIndex = 5;
			// 
			// _additionalSelectionListPanel
			// 
			_filtersLayoutPanel.SetColumnSpan(_additionalSelectionListPanel, 3);
			_additionalSelectionListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			_additionalSelectionListPanel.Location = new System.Drawing.Point(1, 237);
			_additionalSelectionListPanel.Margin = new System.Windows.Forms.Padding(1);
			_additionalSelectionListPanel.Name = "_additionalSelectionListPanel";
			_additionalSelectionListPanel.Size = new System.Drawing.Size(648, 162);
			_additionalSelectionListPanel.TabIndex = 6;
			// 
			// _buttonLayoutPanel
			// 
			_buttonLayoutPanel.Controls.Add(_cancelButton);
			_buttonLayoutPanel.Controls.Add(_finishButton);
			_buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			_buttonLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			_buttonLayoutPanel.Location = new System.Drawing.Point(0, 472);
			_buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			_buttonLayoutPanel.Name = "_buttonLayoutPanel";
			_buttonLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 4, 4, 4);
			_buttonLayoutPanel.Size = new System.Drawing.Size(680, 40);
			_buttonLayoutPanel.TabIndex = 1;
			// 
			// _cancelButton
			// 
			_cancelButton.AutoSize = true;
			_cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			_cancelButton.Location = new System.Drawing.Point(597, 8);
			_cancelButton.Margin = new System.Windows.Forms.Padding(4);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new System.Drawing.Size(75, 23);
			_cancelButton.TabIndex = 1;
			_cancelButton.Click += new System.EventHandler(Cancel_Click);
			// 
			// _finishButton
			// 
			_finishButton.AutoSize = true;
			_finishButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			_finishButton.Location = new System.Drawing.Point(498, 8);
			_finishButton.Margin = new System.Windows.Forms.Padding(20, 4, 20, 4);
			_finishButton.Name = "_finishButton";
			_finishButton.Size = new System.Drawing.Size(75, 23);
			_finishButton.TabIndex = 0;
			_finishButton.Click += new System.EventHandler(Finish_Click);
			// 
			// WizardStandardForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(_wizardPanel);
			Controls.Add(_buttonLayoutPanel);
			Name = "WizardStandardForm";
			Controls.SetChildIndex(_buttonLayoutPanel, 0);
			Controls.SetChildIndex(_wizardPanel, 0);
			_wizardPanel.ResumeLayout(false);
			_wizardTabControl.ResumeLayout(false);
			_mainTabPage.ResumeLayout(false);
			_mainTabPage.PerformLayout();
			_mainLayoutPanel.ResumeLayout(false);
			_mainLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_descriptionUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_standardLayoutUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_mailingTypeDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_mailingTypeUltraDataSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_detailLine2TurnOffAutomatic)).EndInit();
			_standardLayoutsPanel.ResumeLayout(false);
			_standardLayoutsPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_standardLayoutsUltraTree)).EndInit();
			_filtersTabPage.ResumeLayout(false);
			_filtersTabPage.PerformLayout();
			_filtersLayoutPanel.ResumeLayout(false);
			_filtersLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_additionalUseOrUltraCheckEditor)).EndInit();
			_buttonLayoutPanel.ResumeLayout(false);
			_buttonLayoutPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
