/*
 * Event handlers route context menu clicks, toolbar tool clicks and designer events to the
 * screen's methods and to FormatUtility. Designer subscriptions follow the current designer: they
 * are detached from the outgoing designer in CurrentDesignerChanging and attached to the new one
 * in CurrentDesignerChanged. Status changes only set _statusChanged, and the Application.Idle
 * handler passes them to the toolbars on the next idle pass. Property grid edits mark the designer
 * dirty and copy the new value onto the underlying section or report.
 */
namespace TelveTro.Practice.Reports.Design
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Infragistics.Win;
	using Infragistics.Win.UltraWinToolbars;
	using Infragistics.Win.UltraWinTree;
	using TelveTro.Common;
	using TelveTro.Common.Controls;
	using TelveTro.Common.Controls.IUI;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules;
	using DataDynamics.ActiveReports.Design;

	/// <summary>
	/// Screen for designing and managing Custom Format documents.
	/// </summary>
	public partial class CustomFormatScreen
	{
		#region Event Handler Logic
		#region TreeContextMenu Event Handlers

		void AddInvoice_Click(object sender, EventArgs e)
		{
			AddInvoice();
		}

		void AddStatement_Click(object sender, EventArgs e)
		{
			AddStatement();
		}

		void AddReport_Click(object sender, EventArgs e)
		{
			AddReport();
		}

		void AddMailing_Click(object sender, EventArgs e)
		{
			AddMailing();
		}

		void Copy_Click(object sender, EventArgs e)
		{
			FormatUtility.CopyFormat(this);
		}

		void Edit_Click(object sender, EventArgs e)
		{
			EditFormat();
		}

		void Delete_Click(object sender, EventArgs e)
		{
			FormatUtility.DeleteFormat(this);
		}

		void Restore_Click(object sender, EventArgs e)
		{
			// Restore is valid only for the format open in the designer with a modified standard
			// layout; this is the same test that hides the menu item in ContextMenu_Popup.
			if (!IsSelectedFormatInCurrentDesignerAndIsStandardLayoutModified())
			{
				throw new InvalidOperationException(DoNotTranslate.Error_InvalidRestoreDefaultOption);
			}
			RestoreStandardLayoutDefault(_selectedFormatRow);
			// The layout is reset recursively in the data rows first, then the designer reloads to
			// show it.
			_layoutDesigner.ReloadReport();
		}

		#endregion
		#region DesignerToolbars Event Handlers

		void ToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
		{
			// Only tools in the ReportDesign category are handled; named keys map to screen
			// actions, and any other key goes to the toolbar manager with the current designer.
			if (e.Tool.SharedProps.Category == "ReportDesign")
			{
				switch (e.Tool.Key)
				{
					case "FileAddDocumentAddInvoice":
						AddInvoice();
						break;

					case "FileAddDocumentAddStatement":
						AddStatement();
						break;

					case "FileAddDocumentAddReport":
						AddReport();
						break;

					case "FileAddDocumentAddLabelLetter":
						AddMailing();
						break;

					case "FileCloseFormat":
						CloseFormat();
						break;

					case "FileSave":
						SaveFormat();
						break;

					case "FilePrintPreview":
						PrintPreview();
						break;

					case "FormatFormatWizard":
						LaunchWizard();
						break;

					default:
						_toolbarsManager.HandleToolClick(_layoutDesigner.CurrentDesigner, this, e);
						break;
				}
			}
		}

		void ToolbarsManager_ToolValueChanged(object sender, ToolEventArgs e)
		{
			_toolbarsManager.HandleToolValueChanged(_layoutDesigner.CurrentDesigner, e);
		}

		/// <summary>
		/// Removing handlers from the outgoing designer before it is replaced keeps old designers
		/// from driving the toolbars.
		/// </summary>
		void LayoutDesigner_CurrentDesignerChanging(object sender, CancelEventArgs e)
		{
			if (_layoutDesigner.CurrentDesigner != null)
			{
				_layoutDesigner.CurrentDesigner.SelectionChanged -= CurrentDesigner_SelectionChanged;
				_layoutDesigner.CurrentDesigner.StatusChanged -= CurrentDesigner_StatusChanged;
			}
		}

		void LayoutDesigner_CurrentDesignerChanged(object sender, EventArgs e)
		{
			if (_layoutDesigner.CurrentDesigner != null)
			{
				_layoutDesigner.CurrentDesigner.SelectionChanged += CurrentDesigner_SelectionChanged;
				_layoutDesigner.CurrentDesigner.StatusChanged += CurrentDesigner_StatusChanged;

				// The control clipboard is cleared on each switch, so controls copied in one
				// designer are not pasted into another.
				_layoutDesigner.CurrentDesigner.ClearControlsFromClipboard();

				_toolbarsManager.HandleLayoutLoaded(_layoutDesigner.CurrentDesigner);
			}
			ToolbarsManager_RefreshToolbar(null);
		}

		void CurrentDesigner_SelectionChanged()
		{
			ToolbarsManager_RefreshToolbar(null);
		}

		/// <summary>
		/// Only flags the change; the toolbar update waits for Application_Idle, so a burst of
		/// status changes gives one update.
		/// </summary>
		void CurrentDesigner_StatusChanged(object sender, EventArgs e)
		{
			_statusChanged = true;
			_layoutDesigner.CurrentDesigner.HandleStatusChangedForRichTextBoxInEditMode();
		}

		void Application_Idle(object sender, EventArgs e)
		{
			if (_layoutDesigner.CurrentDesigner != null)
			{
				// The designer may change the flag for a rich text box in edit mode before it is
				// tested; the flag is reset once handled.
				_statusChanged = _layoutDesigner.CurrentDesigner.UpdateStatusChangedForRichTextBoxInEditMode(_statusChanged);
			}
			if (_statusChanged)
			{
				_toolbarsManager.HandleStatusChanged(this._layoutDesigner.CurrentDesigner, this);
				_statusChanged = false;
			}
		}

		#endregion
		#region PrintFormatPanel Event Handlers

		void ContextMenu_Popup(object sender, EventArgs e)
		{
			var hasFormatSelected = false;
			var isCustomFormat = false;
			var formatWasModified = false;

			// With no resolvable format node all three flags stay false, which hides copy, edit,
			// delete and restore.
			if (IsSelectedFormatNodeCached())
			{
				hasFormatSelected = true;
				// Delete is offered only for non-standard layout types.
				isCustomFormat = !TelveTro.PracticeSchema.TableModules.ReportDefinition.IsStandardLayout(_selectedFormatType);
				formatWasModified = IsSelectedFormatInCurrentDesignerAndIsStandardLayoutModified();
			}

			_addInvoiceMenuItem.Visible = _reportTreeManager.GotInvoicePrivileges;
			_addStatementMenuItem.Visible = _reportTreeManager.GotStatementPrivileges;
			_addCustomReportMenuItem.Visible = _enableAddReportMenuItem;
			_addCustomMailingMenuItem.Visible = _reportTreeManager.GotCustomMailingPrivileges;
			_copyMenuItem.Visible = hasFormatSelected;
			_editMenuItem.Visible = hasFormatSelected;
			_deleteMenuItem.Visible = isCustomFormat;
			_restoreMenuItem.Visible = formatWasModified;
		}

		void CustomFormats_DoubleClick(object sender, EventArgs e)
		{
			if (IsSelectedFormatNodeCached())
			{
				EditFormat();
			}
		}

		#endregion
		#endregion
		#region XPThemes Event Handler

		void XPThemes_ThemeChanged(object sender, EventArgs e)
		{
			RefreshColors();
		}

		#endregion

		#region Property Grid Logic

		void PropertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// The name is null when the changed item has no property descriptor, which skips the
			// copy step below.
			var propertyName = e.ChangedItem.PropertyDescriptor == null
							   ? null
							   : e.ChangedItem.PropertyDescriptor.Name;

			ToolbarsManager_RefreshToolbar(e);
			this._layoutDesigner.CurrentDesigner.SetDirty();

			var parent = e.ChangedItem.Parent;
			// The object that owns the edited value is the grandparent grid item; it is null when
			// either level is missing.
			var parentObject = parent == null || parent.Parent == null ? null : parent.Parent.Value;

			var designerControl = parentObject as DesignerControl;

			// Edits under a DesignerControl only need the designer to repaint.
			if (designerControl != null)
			{
				this._layoutDesigner.CurrentDesigner.Refresh();
				return;
			}

			// For a DesignerSection the value is written to its Section and for a DesignerLayout
			// to its Report, using the property of the same name found through TypeDescriptor; if
			// no such property exists, nothing is written.
			if (!string.IsNullOrEmpty(propertyName))
			{
				object targetObject = null;
				var designerSection = parentObject as DesignerSection;
				if (designerSection != null)
				{
					targetObject = designerSection.Section;
				}
				else
				{
					var designerLayout = parentObject as DesignerLayout;
					if (designerLayout != null)
					{
						targetObject = designerLayout.Report;
					}
				}
				if (targetObject != null)
				{
					var pd = TypeDescriptor.GetProperties(targetObject).Find(propertyName, false);
					if (pd != null)
					{
						pd.SetValue(targetObject, e.ChangedItem.Value);
					}
				}
			}
		}
		#endregion
	}
}
