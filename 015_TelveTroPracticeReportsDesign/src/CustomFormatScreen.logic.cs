/*
 * FormatUtility is a static nested helper that performs add, copy, delete, close, cancel, save and
 * wizard operations on a CustomFormatScreen passed as THIS, reading its private presenter,
 * designer, tree and cached selection. Each operation changes the data through the presenter or
 * designer and then updates the format tree by adding, updating or hiding nodes. Format nodes are
 * found by their report_definition_guid as a string, and group nodes by
 * ReportTreeManager.GetParentNodeKey.
 */
namespace TelveTro.Practice.Reports.Design
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;
	using Infragistics.Win;
	using Infragistics.Win.UltraWinTree;
	using TelveTro.Common;
	using TelveTro.Common.Controls;
	using TelveTro.Common.Controls.IUI;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.Reports.Variables;
	using TelveTro.PracticeSchema.TableModules;
	using DataDynamics.ActiveReports.Design;
	using TelveTro.Practice.Reports.CustomLayout;

	/// <summary>
	/// Screen for designing and managing Custom Format documents.
	/// </summary>
	public partial class CustomFormatScreen
	{
		#region Components & Root Members

		private static class FormatUtility
		{
			internal static void AddFormat(CustomFormatScreen THIS, ReportType reportType)
			{
				#region Validate

				// Any rich text box in edit mode is closed first, then standard layout types are
				// rejected with an InvalidOperationException.
				THIS._layoutDesigner.CloseRichTextBoxInEditMode();
				ValidateOperationForNonStandardLayout(reportType, DoNotTranslate.Error_CannotAddStandardLayout);

				#endregion

				var isCustomLayout = TelveTro.PracticeSchema.TableModules.ReportDefinition.IsCustomLayout(reportType);
				string xmlFileName;
				// Statement and Invoice get their new-layout XML file names, other custom-layout
				// types get an empty string, and any remaining type gets null and a
				// NotSupportedException.
				switch (reportType)
				{
					case ReportType.Statement:
						xmlFileName = CustomReportLayout.NewStatementLayoutXmlFileName;
						break;
					case ReportType.Invoice:
						xmlFileName = CustomReportLayout.NewInvoiceLayoutXmlFileName;
						break;
					default:
						xmlFileName = isCustomLayout ? string.Empty : null;
						break;
				}
				if (xmlFileName == null)
				{
					throw new NotSupportedException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_CannotAddFormatType, reportType));
				}

				var formatRow = THIS._reportPresenter.ReportDefinitionTable.NewRow();
				formatRow["description"] = string.Empty; // non null
				formatRow["report_type_KEY"] = reportType;
				// Non-custom-layout rows get a new GUID and the XML file name as
				// default_report_layout before the wizard sees them.
				if (!isCustomLayout)
				{
					formatRow["report_definition_guid"] = Guid.NewGuid();
					formatRow["default_report_layout"] = xmlFileName;
				}
				if (!WizardBaseForm.ShowWizardForNewFormat(THIS, formatRow, xmlFileName))
				{
					// If the wizard is cancelled, the new row has not been added to the table, so
					// nothing changes.
					return;
				}
				if (!isCustomLayout)
				{
					THIS._reportPresenter.ReportDefinitionTable.Rows.Add(formatRow);
				}
				else
				{
					// For custom layout types the row is not added here; the row holding its
					// report_definition_guid is fetched from the presenter and used instead.
					var standardLayoutGuid = (Guid)formatRow["report_definition_guid"];
					formatRow = THIS._reportPresenter.GetReportDefinitionRowByGuid(standardLayoutGuid);
				}
				// The format is opened in the designer and a node is added under its type's group
				// node.
				THIS._layoutDesigner.LoadLayout(formatRow, THIS._reportPresenter);
				var parentNodeKey = ReportTreeManager.GetParentNodeKey(reportType, formatRow);
				var parentNode = THIS._customFormatsUltraTree.GetNodeByKey(parentNodeKey);
				THIS._reportTreeManager.AddFormatNode(parentNode.Nodes, formatRow);
			}

			internal static void CopyFormat(CustomFormatScreen THIS)
			{
				var parentNodeKey = ReportTreeManager.GetParentNodeKey(THIS._selectedFormatType, THIS._selectedFormatRow);
				// A null group key means the selected type has no place in the tree to copy into.
				if (parentNodeKey == null)
				{
					throw new NotSupportedException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_CannotCopyFormatType, THIS._selectedFormatType));
				}
				try
				{
					var standardLayoutGuid = (Guid)THIS._selectedFormatRow["report_definition_guid"];
					var copyRow = THIS._reportPresenter.CopyReportAndSave(standardLayoutGuid);
					var parentNode = THIS._customFormatsUltraTree.GetNodeByKey(parentNodeKey);
					THIS._reportTreeManager.AddFormatNode(parentNode.Nodes, copyRow);
				}
				catch (InvalidOperationException ex)
				{
					ReportUtility.ShowErrorMessageBox(
						THIS.FindForm(),
						DesignStrings.Error_CustomFormatCopyFailed + Environment.NewLine + ex.Message);
				}
			}

			internal static void DeleteFormat(CustomFormatScreen THIS)
			{
				#region Validate

				ValidateOperationForNonStandardLayout(THIS._selectedFormatType, DoNotTranslate.Error_CannotDeleteStandardLayout);

				// The confirmation defaults to No, so pressing Enter keeps the format.
				if (!ReportUtility.ShowQuestionMessageBox(
					THIS.FindForm(),
					StringFormatter.Format(
						DesignStrings.MessageFormat_ConfirmDeleteCustomFormat,
						THIS._selectedFormatType.GetReportTypeDescription(),
						ReportUtility.GetTranslatedDescription(THIS._selectedFormatRow)),
					defaultYes: false))
				{
					return;
				}

				#endregion

				// The active node is taken before the layout is closed, since closing can change
				// the tree selection.
				var formatNode = THIS._customFormatsUltraTree.ActiveNode;
				THIS._layoutDesigner.CloseDeletedLayout(THIS._selectedFormatRow);
				// A detached row was never stored, so only its node is hidden; otherwise a
				// separate presenter loaded for this type deletes the definition.
				if (THIS._selectedFormatRow.RowState == DataRowState.Detached)
				{
					RemoveFormatNode(THIS, formatNode);
				}
				else
				{
					var reportGuiPresenter = new ReportGUIPresenter();
					reportGuiPresenter.LoadCustomFormatLayouts(THIS._selectedFormatType);
					if (reportGuiPresenter.DeleteReportDefinition(THIS._selectedFormatKey))
					{
						RemoveFormatNode(THIS, formatNode);
						THIS._reportPresenter.RemoveDeletedReport(THIS._selectedFormatKey);
						// After deleting a custom report while the add-report item is off, the
						// report root node is removed if no children remain.
						if (THIS._selectedFormatType == ReportType.CustomReport
							&& !THIS._enableAddReportMenuItem)
						{
							THIS._reportTreeManager.RemoveReportRootNodeIfEmpty();
						}
					}
					else
					{
						var errorMessage = ReportGUIPresenter.GetErrorMessage(reportGuiPresenter.ReportDataSet, ReportStrings.Error_AttemptingCustomFormatDelete);
						ReportUtility.ShowErrorMessageBox(
							THIS.FindForm(),
							errorMessage);
					}
				}
			}

			internal static void CloseFormat(CustomFormatScreen THIS)
			{
				// The GUID and node are read before CloseCurrentLayout, because the current
				// definition changes once the layout closes.
				var standardLayoutGuid = (Guid)THIS._layoutDesigner.CurrentMainReportDefinition["report_definition_guid"];
				var formatNode = GetCurrentFormatNode(THIS);
				switch (THIS._layoutDesigner.CloseCurrentLayout())
				{
					case DialogResult.Yes:
						THIS._reportTreeManager.UpdateFormatNode(formatNode, THIS._reportPresenter.GetReportDefinitionRowByGuid(standardLayoutGuid));
						break;
					case DialogResult.No:
						// A negative DataKey marks a format that was never saved, so its node is
						// hidden rather than updated.
						if ((int)formatNode.DataKey < 0)
						{
							RemoveFormatNode(THIS, formatNode);
						}
						else
						{
							THIS._reportTreeManager.UpdateFormatNode(formatNode, THIS._reportPresenter.GetReportDefinitionRowByGuid(standardLayoutGuid), false);
						}
						break;
				}
			}

			/// <summary>
			/// For each layout that was open before the close attempt, a layout that is still open
			/// has its node refreshed, and a closed one has its node hidden.
			/// </summary>
			internal static void CancelChanges(CustomFormatScreen THIS, List<Guid> loadedReports)
			{
				var loadedLayouts = THIS._layoutDesigner.GetLoadedReports();
				foreach (var standardLayoutGuid in loadedReports)
				{
					var formatNode = THIS._customFormatsUltraTree.GetNodeByKey(standardLayoutGuid.ToString());
					if (loadedLayouts.Contains(standardLayoutGuid))
					{
						THIS._reportTreeManager.UpdateFormatNode(formatNode, THIS._reportPresenter.GetReportDefinitionRowByGuid(standardLayoutGuid));
					}
					else
					{
						RemoveFormatNode(THIS, formatNode);
					}
				}
			}

			internal static void SaveFormat(CustomFormatScreen THIS)
			{
				// With Shift held and IsLeadReportDeveloperDebugMachine true, the current layout
				// is written as CurrentLayout.rpx and CurrentLayout.xml to the temporary folder,
				// and the layout is not saved.
				if (ReportUtility.PressingTheShiftKey && PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
				{
					var folderPath = TemporaryFolder.Instance.FolderPath;
					THIS._layoutDesigner.CurrentDesigner.SaveReport(Path.Combine(folderPath, "CurrentLayout.rpx"));
					var xmlDoc = new XmlDocument();
					xmlDoc.Load(THIS._layoutDesigner.CurrentDesigner.CustomLayout.ActiveReportLayoutStream);
					xmlDoc.Save(Path.Combine(folderPath, "CurrentLayout.xml"));
					ReportUtility.ShowInformationMessageBox(
						THIS,
						"Saved current layout as rpx and xml files in temporary folder.");
					return;
				}

				var dialogResult = THIS._layoutDesigner.SaveLayout();
				// The tree node is updated only when the save result is Yes.
				if (dialogResult == DialogResult.Yes)
				{
					THIS._reportTreeManager.UpdateFormatNode(GetCurrentFormatNode(THIS), THIS._layoutDesigner.CurrentMainReportDefinition);
				}
			}

			internal static void LaunchWizard(CustomFormatScreen THIS)
			{
				// CurrentMainReportUpdated yields the definition row (Item1) and its layout
				// (Item2) passed to the wizard.
				var currentMainReport = THIS._layoutDesigner.CurrentMainReportUpdated;
				var currentFormatRow = currentMainReport.Item1;
				var layout = currentMainReport.Item2;

				if (WizardBaseForm.ShowWizardForCurrentFormat(THIS, currentFormatRow, layout))
				{
					THIS._layoutDesigner.ReloadReport();
					THIS._reportTreeManager.UpdateFormatNode(GetCurrentFormatNode(THIS), currentFormatRow, false);
				}
			}

			#region Utility

			/// <summary>
			/// Hides the node rather than removing it. If it was active, the next visible node
			/// becomes active, unless that node is missing or has children, in which case the
			/// previous visible node is used; a non-active node leaves newActiveNode null.
			/// </summary>
			private static void RemoveFormatNode(CustomFormatScreen THIS, UltraTreeNode formatNode)
			{
				UltraTreeNode newActiveNode = null;

				if (ReferenceEquals(formatNode, THIS._customFormatsUltraTree.ActiveNode))
				{
					newActiveNode = formatNode.NextVisibleNode;
					if (newActiveNode == null || newActiveNode.HasNodes)
					{
						newActiveNode = formatNode.PrevVisibleNode;
					}
				}

				formatNode.Visible = false;
				THIS._reportTreeManager.SetActiveNode(newActiveNode);
			}

			private static UltraTreeNode GetCurrentFormatNode(CustomFormatScreen THIS)
			{
				// Format nodes are keyed by their report_definition_guid in string form.
				var standardLayoutGuid = (Guid)THIS._layoutDesigner.CurrentMainReportDefinition["report_definition_guid"];

				var formatNode = THIS._customFormatsUltraTree.GetNodeByKey(standardLayoutGuid.ToString());
				return formatNode;
			}

			/// <summary>
			/// Validates the operation for non-standard layout.
			/// </summary>
			/// <param name="reportType">Type of the report.</param>
			/// <param name="errorMessage">The error message.</param>
			/// <exception cref="InvalidOperationException">errorMessage</exception>
			private static void ValidateOperationForNonStandardLayout(ReportType reportType, string errorMessage)
			{
				if (TelveTro.PracticeSchema.TableModules.ReportDefinition.IsStandardLayout(reportType))
				{
					throw new InvalidOperationException(errorMessage);
				}
			}
			#endregion

		}
		#endregion
	}
}
