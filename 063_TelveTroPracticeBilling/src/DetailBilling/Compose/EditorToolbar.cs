/*
 * Hosts a compose toolbar that drives a DocumentEditor: the Infragistics toolbar manager raises
 * click and value events, which are filtered by a set of rules and then routed by tool key to
 * ToolActionPerformer, which edits the editor's current EditControl or its document. In the other
 * direction, ToolbarState reads the selection's font, colour, alignment, bullets and read-only
 * state back into the tools. Both helpers are rebuilt whenever Editor is assigned, and each raises
 * a busy flag while it runs so that tool changes made by one are not handled again as user input.
 * The Editor property has to be assigned before the control loads, because OnLoad attaches to its
 * edit control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.VariableText;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Shared;
using Infragistics.Win.UltraWinToolbars;
using StateButtonTool = Infragistics.Win.UltraWinToolbars.StateButtonTool;
using ComboBoxTool = Infragistics.Win.UltraWinToolbars.ComboBoxTool;
using Portlets = TelveTro.Common.Portlets;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	/// <summary>
	/// Wraps the toolbar manager and its dock areas, and maps popup menus and tool events onto the
	/// associated editor.
	/// </summary>
	internal class EditorToolbar : UserControl, ITranslator
	{
		/// <summary>
		/// The editor the toolbar acts on; while it is null, every public entry point returns
		/// early.
		/// </summary>
		private DocumentEditor _editor;
		/// <summary>
		/// Reads selection state into the tools; replaced on every Editor change and null until the
		/// first one.
		/// </summary>
		private ToolbarState _state;
		/// <summary>
		/// Runs tool actions; replaced on every Editor change, like _state.
		/// </summary>
		private ToolActionPerformer _toolActionPerformer;

		private System.ComponentModel.IContainer components;
		private UltraToolbarsManager _toolbarsManager;
		private Panel EditorToolbar_Fill_Panel;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Left;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Right;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Top;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Bottom;

		/// <summary>
		/// Keys of tools that may run while the edit control is read-only; filled in OnLoad.
		/// </summary>
		private readonly List<string> _readOnlyAgnosticTools = new List<string>();
		/// <summary>
		/// Keys of tools that may run even when there is no edit control at all.
		/// </summary>
		private readonly List<string> _editControlAgnosticTools = new List<string>();
		/// <summary>
		/// Keys of tools that act on text, so they are blocked while the cue banner is shown
		/// instead of real content.
		/// </summary>
		private readonly List<string> _textEditingTools = new List<string>();

		public EditorToolbar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Setting the same instance again does nothing; a different one rebuilds the state reader
		/// and the action performer against it.
		/// </summary>
		public DocumentEditor Editor
		{
			get
			{
				return _editor;
			}
			set
			{
				if (_editor != value)
				{
					_editor = value;
					InitializeEditorDependantProperties();
				}
			}
		}

		/// <summary>
		/// Calls that arrive while the state is already being written, or while an action runs, are
		/// dropped, so an action's own selection changes do not overwrite tool values mid-action.
		/// </summary>
		public void UpdateState()
		{
			if (_editor == null)
			{
				return;
			}

			if (_state.IsUpdating ||
				_toolActionPerformer.IsPerforming)
			{
				return;
			}

			_state.Update();
		}

		/// <summary>
		/// Every item in the section popup takes this control's Enabled value, which overrides
		/// whatever UpdateSectionState last set on them.
		/// </summary>
		public void ShowSectionPopup(Point location)
		{
			if (_editor == null)
			{
				return;
			}

			foreach (ToolBase tool in ((PopupMenuTool)_toolbarsManager.Tools[ToolNames.SectionPopupKey]).Tools)
			{
				tool.SharedProps.Enabled = Enabled;
			}

			_toolbarsManager.ShowPopup(ToolNames.SectionPopupKey, _editor, location);
		}

		/// <summary>
		/// Turns the whole toolbar manager off, so no tool click or value event is raised
		/// afterwards.
		/// </summary>
		internal void UsePortletMode()
		{
			_toolbarsManager.Enabled = false;
		}

		/// <summary>
		/// Like ShowSectionPopup, except that Copy keeps the enabled state it was given from the
		/// current selection length.
		/// </summary>
		public void ShowFieldPopup(Point location)
		{
			if (_editor == null)
			{
				return;
			}

			foreach (ToolBase tool in ((PopupMenuTool)_toolbarsManager.Tools[ToolNames.FieldPopupKey]).Tools)
			{
				// Ignore copy, it is should be enabled always
				if (tool.Key != ToolNames.EditCopyKey)
				{
					tool.SharedProps.Enabled = Enabled;
				}
			}

			_toolbarsManager.ShowPopup(ToolNames.FieldPopupKey, _editor, location);
		}

		/// <summary>
		/// The tool lists and the TextChanged handler are set up only at run time, not inside the
		/// designer; before this runs the lists are empty, so CanProcessToolClick treats every tool
		/// as needing an edit control and as barred when read-only.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (ZenlelixEnvironment.InVisualStudio == false)
			{
				_toolbarsManager.LoadIcons();

				LoadToolLists();

				EditControl.TextChanged += EditControl_TextChanged;
			}
		}

		/// <summary>
		/// Null when no editor is assigned; otherwise whatever edit control the editor currently
		/// exposes, which can change as fields are selected.
		/// </summary>
		private EditControl EditControl
		{
			get
			{
				if (_editor == null)
				{
					return null;
				}

				return _editor.EditControl;
			}
		}

		/// <summary>
		/// Both helpers throw ArgumentNullException for a null editor, so assigning null to Editor
		/// fails here.
		/// </summary>
		private void InitializeEditorDependantProperties()
		{
			// Setup all editor dependent properties that are used by functions in this class
			_state = new ToolbarState(_toolbarsManager, _editor);
			_toolActionPerformer = new ToolActionPerformer(_toolbarsManager, _editor);
		}

		/// <summary>
		/// EditCopy is in both the read-only list and the text list, so it works on read-only
		/// fields but not while the cue banner shows; DocumentRefresh is in both agnostic lists, so
		/// it can run with no edit control and on read-only content.
		/// </summary>
		private void LoadToolLists()
		{
			_editControlAgnosticTools.Add(ToolNames.DocumentRefreshKey);

			_readOnlyAgnosticTools.AddRange(new string[]
			{
				ToolNames.FormatSectionMoveUpKey,
				ToolNames.FormatSectionMoveDownKey,
				ToolNames.EditSpellingKey,
				ToolNames.EditCopyKey,
				ToolNames.DocumentRefreshKey
			});

			_textEditingTools.AddRange(new string[]
			{
				ToolNames.FontKey,
				ToolNames.FontSizeKey,
				ToolNames.FontColorKey,
				ToolNames.FormatTextBoldKey,
				ToolNames.FormatTextItalicKey,
				ToolNames.FormatTextUnderlineKey,
				ToolNames.FormatTextAlignLeftKey,
				ToolNames.FormatTextAlignCenterKey,
				ToolNames.FormatTextAlignRightKey,
				ToolNames.FormatTextBulletsKey,
				ToolNames.FormatTextIndentIncreaseKey,
				ToolNames.FormatTextIndentDecreaseKey,
				ToolNames.EditUndoKey,
				ToolNames.EditCutKey,
				ToolNames.EditCopyKey
			});
		}

		/// <summary>
		/// True unless the key is listed in _editControlAgnosticTools.
		/// </summary>
		private bool ToolRequiresEditControl(IKeyedSubObject tool)
		{
			return _editControlAgnosticTools.Contains(tool.Key) == false;
		}

		private bool ToolAllowedWhenReadonly(IKeyedSubObject tool)
		{
			return _readOnlyAgnosticTools.Contains(tool.Key);
		}

		private bool ToolEditsText(IKeyedSubObject tool)
		{
			return _textEditingTools.Contains(tool.Key);
		}

		/// <summary>
		/// Checks run in order: during a state update nothing passes; with no edit control only
		/// agnostic tools pass; read-only blocks unlisted tools; the cue banner blocks text tools.
		/// For example, Bold on a read-only field returns false, and Copy on a read-only field with
		/// the cue banner showing also returns false.
		/// </summary>
		private bool CanProcessToolClick(IKeyedSubObject tool)
		{
			if (_state.IsUpdating)
			{
				return false;
			}

			// if there is no edit control, only let tools that don't need it pass through
			if (EditControl == null)
			{
				return !ToolRequiresEditControl(tool);
			}
			if (EditControl.ReadOnly && !ToolAllowedWhenReadonly(tool))
			{
				return false;
			}
			if (EditControl.CueBannerVisible && this.ToolEditsText(tool))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Stricter than the click path: it needs an edit control and a selected, writable field.
		/// Combo tools must also be in edit mode with text that exactly matches a list entry, so
		/// typing 13 into the size list, which has no 13, is ignored, while 12 passes.
		/// </summary>
		private bool CanProcessToolValueChanged(IKeyedSubObject tool)
		{
			if (_state.IsUpdating)
			{
				return false;
			}

			if (EditControl == null)
			{
				return false;
			}

			if (_editor.SelectedField == null || _editor.SelectedField.ReadOnly)
			{
				return false;
			}

			if (EditControl.CueBannerVisible && _textEditingTools.Contains(tool.Key))
			{
				return false;
			}

			ComboBoxTool comboTool = tool as ComboBoxTool;
			if (comboTool != null)
			{
				if (!comboTool.IsInEditMode)
				{
					return false;
				}

				if (String.IsNullOrEmpty(comboTool.Text))
				{
					return false;
				}

				if (comboTool.ValueList.FindStringExact(comboTool.Text) == -1)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Clicks go to the performer only after CanProcessToolClick accepts the tool.
		/// </summary>
		private void ToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
		{
			if (CanProcessToolClick(e.Tool))
			{
				_toolActionPerformer.Perform(e.Tool.Key);
			}
		}

		private void ToolbarsManager_AfterToolCloseup(object sender, ToolDropdownEventArgs e)
		{
			// Need to delay moving the focus until after form events are processed otherwise there are timing issues that occur in the UI
			BeginInvoke((MethodInvoker)delegate
			{
				MoveFocusToEditorControl(e.Tool);
			});
		}

		private void ToolbarsManager_AfterToolExitEditMode(object sender, AfterToolExitEditModeEventArgs e)
		{
			// Need to delay moving the focus until after form events are processed otherwise there are timing issues that occur in the UI
			BeginInvoke((MethodInvoker)delegate
			{
				MoveFocusToEditorControl(e.Tool);
			});
		}

		/// <summary>
		/// Only tools that can take activation hand focus back; EditControl is not checked for null
		/// here.
		/// </summary>
		private void MoveFocusToEditorControl(ToolBase tool)
		{
			if (tool.CanActivate)
			{
				EditControl.Focus();
			}
		}

		/// <summary>
		/// The CanProcessToolValueChanged test runs inside the deferred call, so it sees the editor
		/// state at the moment the action actually executes.
		/// </summary>
		private void ToolbarsManager_ToolValueChanged(object sender, ToolEventArgs e)
		{
			// Need to delay actual tool processing execution until after form events are processed otherwise there are timing issues that occur in the UI
			BeginInvoke((MethodInvoker)delegate
			{
				if (CanProcessToolValueChanged(e.Tool))
				{
					_toolActionPerformer.Perform(e.Tool.Key);
				}
			});
		}

		/// <summary>
		/// Every text change re-evaluates only the Undo, Cut and Copy enabled states, not the full
		/// toolbar.
		/// </summary>
		private void EditControl_TextChanged(object sender, EventArgs e)
		{
			_state.UpdateEditMenuItemsEnabled();
		}

		#region ITranslator Members

		/// <summary>
		/// Replaces the English designer captions with localized strings; Toolbars[0] is the single
		/// toolbar created in InitializeComponent, and each key used here must exist in the
		/// manager's Tools collection.
		/// </summary>
		public void PerformTranslation()
		{
			_toolbarsManager.Toolbars[0].Text = BillingStrings.ComposeToolbar_ComposeToolBarText;
			_toolbarsManager.Tools[ToolNames.FontKey].SharedProps.Caption = BillingStrings.ComposeToolbar_FontButton;
			_toolbarsManager.Tools[ToolNames.FontSizeKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_FontSizeButton;
			_toolbarsManager.Tools[ToolNames.FontColorKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_FontColorButton;
			_toolbarsManager.Tools[ToolNames.FormatTextBoldKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_BoldButton;
			_toolbarsManager.Tools[ToolNames.FormatTextItalicKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_ItalicButton;
			_toolbarsManager.Tools[ToolNames.FormatTextUnderlineKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_UnderlineButton;
			_toolbarsManager.Tools[ToolNames.FormatTextAlignLeftKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_AlignLeftButton;
			_toolbarsManager.Tools[ToolNames.FormatTextAlignCenterKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_CenterButton;
			_toolbarsManager.Tools[ToolNames.FormatTextAlignRightKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_AlignRightButton;
			_toolbarsManager.Tools[ToolNames.FormatTextBulletsKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_BulletsButton;
			_toolbarsManager.Tools[ToolNames.FormatTextIndentIncreaseKey].SharedProps.Caption = BillingStrings.ComposeToolbar_IncreaseIndentButton;
			_toolbarsManager.Tools[ToolNames.FormatTextIndentDecreaseKey].SharedProps.Caption = BillingStrings.ComposeToolbar_DecreaseIndentButton;
			_toolbarsManager.Tools[ToolNames.FormatSectionMoveUpKey].SharedProps.Caption = BillingStrings.ComposeToolbar_MoveSectionUpButton;
			_toolbarsManager.Tools[ToolNames.FormatSectionMoveDownKey].SharedProps.Caption = BillingStrings.ComposeToolbar_MoveSectionDownButton;
			_toolbarsManager.Tools[ToolNames.SetupStandardTextKey].SharedProps.Caption = BillingStrings.ComposeToolbar_InsertStandardTextButton;
			_toolbarsManager.Tools[ToolNames.EditSpellingKey].SharedProps.Caption = TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_SpellCheckMenuItemText;
			_toolbarsManager.Tools[ToolNames.DocumentRefreshKey].SharedProps.Caption = BillingStrings.ComposeToolbar_RebuildComposeDataButton;
			_toolbarsManager.Tools[ToolNames.RowAddKey].SharedProps.Caption = BillingStrings.ComposeToolbar_AddRowButton;
			_toolbarsManager.Tools[ToolNames.RowAddWithSubRowsKey].SharedProps.Caption = BillingStrings.ComposeToolbar_AddRowWithSubRowsButton;
			_toolbarsManager.Tools[ToolNames.RowAddFreeFormKey].SharedProps.Caption = BillingStrings.ComposeToolbar_AddFreeFormTextRowButton;
			_toolbarsManager.Tools[ToolNames.RowDeleteKey].SharedProps.Caption = BillingStrings.ComposeToolbar_DeleteRow;
			_toolbarsManager.Tools[ToolNames.EditUndoKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_UndoMenuItem;
			_toolbarsManager.Tools[ToolNames.EditCutKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_CutMenuItem;
			_toolbarsManager.Tools[ToolNames.EditCopyKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_CopyMenuItem;
			_toolbarsManager.Tools[ToolNames.EditPastKey].SharedProps.Caption = Portlets.PortletStrings.EditableWebBrowser_PasteMenuItem;
			_toolbarsManager.Tools[ToolNames.InsertTabCharacterKey].SharedProps.Caption = BillingStrings.ComposeToolbar_InsertTabButton;
			_toolbarsManager.Tools[ToolNames.InsertVariableDateKey].SharedProps.Caption = BillingStrings.ComposeToolbar_InsertVariableDateButton;
		}

		#endregion

		/// <summary>
		/// Disposing components also disposes the toolbar manager, which was created inside that
		/// container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer-generated layout: the keys given to tools here are the strings in ToolNames,
		/// and the date-insert tool uses the key CalendarViewNew. The root Tools collection holds
		/// the shared definitions, while the toolbar and the two popups hold instances with the
		/// same keys. ButtonTool1 and ButtonTool2 are registered but are not placed on the toolbar
		/// or in either popup.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinToolbars.OptionSet optionSet1 = new Infragistics.Win.UltraWinToolbars.OptionSet("AlignTools");
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("_toolbar");
			Infragistics.Win.UltraWinToolbars.FontListTool fontListTool1 = new Infragistics.Win.UltraWinToolbars.FontListTool("Font");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool1 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("FontSize");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextBold", "");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextItalic", "");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool3 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextUnderline", "");
			Infragistics.Win.UltraWinToolbars.PopupColorPickerTool popupColorPickerTool1 = new Infragistics.Win.UltraWinToolbars.PopupColorPickerTool("FontColor");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool4 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextAlignLeft", "AlignTools");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool5 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextAlignCenter", "AlignTools");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool6 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextAlignRight", "AlignTools");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool7 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextBullets", "");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatTextIndentDecrease");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatTextIndentIncrease");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatSectionMoveDown");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatSectionMoveUp");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("InsertTabCharacter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SetupStandardText");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditSpelling");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DocumentRefresh");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAdd");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddFreeForm");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddWithSubRows");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowDelete");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CalendarViewNew");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditUndo");
			Infragistics.Win.UltraWinToolbars.FontListTool fontListTool2 = new Infragistics.Win.UltraWinToolbars.FontListTool("Font");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool2 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("FontSize");
			Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(0);
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem11 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem12 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem13 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem14 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem15 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem16 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool8 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextBold", "");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool9 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextItalic", "");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool10 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextUnderline", "");
			Infragistics.Win.UltraWinToolbars.PopupColorPickerTool popupColorPickerTool2 = new Infragistics.Win.UltraWinToolbars.PopupColorPickerTool("FontColor");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool11 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextAlignLeft", "AlignTools");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool12 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextAlignCenter", "AlignTools");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool13 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextAlignRight", "AlignTools");
			Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool14 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("FormatTextBullets", "");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatTextIndentIncrease");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatTextIndentDecrease");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatSectionMoveUp");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("FormatSectionMoveDown");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("SetupStandardText");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditSpelling");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DocumentRefresh");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("SectionPopup");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAdd");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddWithSubRows");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddFreeForm");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowDelete");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAdd");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddWithSubRows");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddFreeForm");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowDelete");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditUndo");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditCut");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditCopy");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditPaste");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("FieldPopup");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditUndo");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditCut");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditCopy");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EditPaste");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAdd");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddWithSubRows");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowAddFreeForm");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("RowDelete");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool42 = new Infragistics.Win.UltraWinToolbars.ButtonTool("InsertTabCharacter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43 = new Infragistics.Win.UltraWinToolbars.ButtonTool("CalendarViewNew");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool44 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool45 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool2");
			this._toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this.EditorToolbar_Fill_Panel = new System.Windows.Forms.Panel();
			this._EditorToolbar_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).BeginInit();
			this.SuspendLayout();
			// 
			// _toolbarsManager
			// 
			this._toolbarsManager.DesignerFlags = 1;
			this._toolbarsManager.DockWithinContainer = this;
			optionSet1.AllowAllUp = false;
			this._toolbarsManager.OptionSets.Add(optionSet1);
			this._toolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
			this._toolbarsManager.ShowFullMenusDelay = 500;
			this._toolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.OfficeXP;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			stateButtonTool1.InstanceProps.IsFirstInGroup = true;
			stateButtonTool4.InstanceProps.IsFirstInGroup = true;
			stateButtonTool7.InstanceProps.IsFirstInGroup = true;
			buttonTool3.InstanceProps.IsFirstInGroup = true;
			buttonTool5.InstanceProps.IsFirstInGroup = true;
			buttonTool9.InstanceProps.IsFirstInGroup = true;
			ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				fontListTool1,
				comboBoxTool1,
				stateButtonTool1,
				stateButtonTool2,
				stateButtonTool3,
				popupColorPickerTool1,
				stateButtonTool4,
				stateButtonTool5,
				stateButtonTool6,
				stateButtonTool7,
				buttonTool1,
				buttonTool2,
				buttonTool3,
				buttonTool4,
				buttonTool5,
				buttonTool6,
				buttonTool7,
				buttonTool8,
				buttonTool9,
				buttonTool10,
				buttonTool11,
				buttonTool12,
				buttonTool13,
				buttonTool14});
			ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			ultraToolbar1.ShowInToolbarList = false;
			ultraToolbar1.Text = "Compose Toolbar";
			this._toolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
				ultraToolbar1});
			fontListTool2.SharedProps.Caption = "Font";
			fontListTool2.SharedProps.Category = "Font";
			comboBoxTool2.SharedProps.Caption = "Font Size";
			comboBoxTool2.SharedProps.Category = "Font";
			comboBoxTool2.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftF;
			valueListItem1.DataValue = 8;
			valueListItem2.DataValue = 9;
			valueListItem3.DataValue = 10;
			valueListItem4.DataValue = 11;
			valueListItem5.DataValue = 12;
			valueListItem6.DataValue = 14;
			valueListItem7.DataValue = 16;
			valueListItem8.DataValue = 18;
			valueListItem9.DataValue = 20;
			valueListItem10.DataValue = 22;
			valueListItem11.DataValue = 24;
			valueListItem12.DataValue = 26;
			valueListItem13.DataValue = 28;
			valueListItem14.DataValue = 36;
			valueListItem15.DataValue = 48;
			valueListItem16.DataValue = 72;
			valueList1.ValueListItems.AddRange(new Infragistics.Win.ValueListItem[] {
				valueListItem1,
				valueListItem2,
				valueListItem3,
				valueListItem4,
				valueListItem5,
				valueListItem6,
				valueListItem7,
				valueListItem8,
				valueListItem9,
				valueListItem10,
				valueListItem11,
				valueListItem12,
				valueListItem13,
				valueListItem14,
				valueListItem15,
				valueListItem16});
			comboBoxTool2.ValueList = valueList1;
			stateButtonTool8.SharedProps.Caption = "Bold";
			stateButtonTool8.SharedProps.Category = "Font";
			stateButtonTool8.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
			stateButtonTool9.SharedProps.Caption = "Italic";
			stateButtonTool9.SharedProps.Category = "Font";
			stateButtonTool9.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
			stateButtonTool10.SharedProps.Caption = "Underline";
			stateButtonTool10.SharedProps.Category = "Font";
			stateButtonTool10.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
			popupColorPickerTool2.SharedProps.Caption = "Font Color";
			popupColorPickerTool2.SharedProps.Category = "Font";
			stateButtonTool11.OptionSetKey = "AlignTools";
			stateButtonTool11.SharedProps.Caption = "Align Left";
			stateButtonTool11.SharedProps.Category = "Alignment";
			stateButtonTool11.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
			stateButtonTool12.OptionSetKey = "AlignTools";
			stateButtonTool12.SharedProps.Caption = "Center";
			stateButtonTool12.SharedProps.Category = "Alignment";
			stateButtonTool12.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
			stateButtonTool13.OptionSetKey = "AlignTools";
			stateButtonTool13.SharedProps.Caption = "Align Right";
			stateButtonTool13.SharedProps.Category = "Alignment";
			stateButtonTool13.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			stateButtonTool14.SharedProps.Caption = "Bullets";
			buttonTool15.SharedProps.Caption = "Increase Indent";
			buttonTool16.SharedProps.Caption = "Decrease Indent";
			buttonTool17.SharedProps.Caption = "Move Section Up";
			buttonTool18.SharedProps.Caption = "Move Section Down";
			buttonTool19.SharedProps.Caption = "Insert Standard Text";
			buttonTool20.SharedProps.Caption = "Spell Check";
			buttonTool21.SharedProps.Caption = "Rebuild Compose Data";
			popupMenuTool1.SharedProps.Caption = "Row Popup";
			popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool22,
				buttonTool23,
				buttonTool24,
				buttonTool25});
			buttonTool26.SharedProps.Caption = "Add Row";
			buttonTool27.SharedProps.Caption = "Add Row with Sub Rows";
			buttonTool28.SharedProps.Caption = "Add Free Form Text Row";
			buttonTool29.SharedProps.Caption = "Delete Row";
			buttonTool30.SharedProps.Caption = "Undo";
			buttonTool31.SharedProps.Caption = "Cut";
			buttonTool32.SharedProps.Caption = "Copy";
			buttonTool33.SharedProps.Caption = "Paste";
			popupMenuTool2.SharedProps.Caption = "FieldPopup";
			buttonTool35.InstanceProps.IsFirstInGroup = true;
			buttonTool38.InstanceProps.IsFirstInGroup = true;
			popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				buttonTool34,
				buttonTool35,
				buttonTool36,
				buttonTool37,
				buttonTool38,
				buttonTool39,
				buttonTool40,
				buttonTool41});
			buttonTool42.SharedProps.Caption = "Insert Tab";
			buttonTool42.SharedProps.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftT;
			buttonTool43.SharedProps.Caption = "Insert Variable Date";
			buttonTool44.SharedProps.Caption = "ButtonTool1";
			buttonTool45.SharedProps.Caption = "ButtonTool2";
			this._toolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				fontListTool2,
				comboBoxTool2,
				stateButtonTool8,
				stateButtonTool9,
				stateButtonTool10,
				popupColorPickerTool2,
				stateButtonTool11,
				stateButtonTool12,
				stateButtonTool13,
				stateButtonTool14,
				buttonTool15,
				buttonTool16,
				buttonTool17,
				buttonTool18,
				buttonTool19,
				buttonTool20,
				buttonTool21,
				popupMenuTool1,
				buttonTool26,
				buttonTool27,
				buttonTool28,
				buttonTool29,
				buttonTool30,
				buttonTool31,
				buttonTool32,
				buttonTool33,
				popupMenuTool2,
				buttonTool42,
				buttonTool43,
				buttonTool44,
				buttonTool45});
			this._toolbarsManager.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			this._toolbarsManager.AfterToolCloseup += new Infragistics.Win.UltraWinToolbars.ToolDropdownEventHandler(this.ToolbarsManager_AfterToolCloseup);
			this._toolbarsManager.AfterToolExitEditMode += new Infragistics.Win.UltraWinToolbars.AfterToolExitEditModeEventHandler(this.ToolbarsManager_AfterToolExitEditMode);
			this._toolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ToolbarsManager_ToolClick);
			this._toolbarsManager.ToolValueChanged += new Infragistics.Win.UltraWinToolbars.ToolEventHandler(this.ToolbarsManager_ToolValueChanged);
			// 
			// EditorToolbar_Fill_Panel
			// 
			this.EditorToolbar_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.EditorToolbar_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EditorToolbar_Fill_Panel.Location = new System.Drawing.Point(0, 73);
			this.EditorToolbar_Fill_Panel.Name = "EditorToolbar_Fill_Panel";
			this.EditorToolbar_Fill_Panel.Size = new System.Drawing.Size(620, 0);
			this.EditorToolbar_Fill_Panel.TabIndex = 0;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Left
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
			this._EditorToolbar_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._EditorToolbar_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 73);
			this._EditorToolbar_Toolbars_Dock_Area_Left.Name = "_EditorToolbar_Toolbars_Dock_Area_Left";
			this._EditorToolbar_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Left.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Right
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
			this._EditorToolbar_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._EditorToolbar_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(620, 73);
			this._EditorToolbar_Toolbars_Dock_Area_Right.Name = "_EditorToolbar_Toolbars_Dock_Area_Right";
			this._EditorToolbar_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Right.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Top
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
			this._EditorToolbar_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._EditorToolbar_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Top.Name = "_EditorToolbar_Toolbars_Dock_Area_Top";
			this._EditorToolbar_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(620, 73);
			this._EditorToolbar_Toolbars_Dock_Area_Top.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Bottom
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 64);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Name = "_EditorToolbar_Toolbars_Dock_Area_Bottom";
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(620, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._toolbarsManager;
			// 
			// EditorToolbar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.EditorToolbar_Fill_Panel);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Bottom);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "EditorToolbar";
			this.Size = new System.Drawing.Size(620, 64);
			((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Updates the toolbar to reflect the current selection of its associated editor
		/// </summary>
		private class ToolbarState
		{
			/// <summary>
			/// Manager whose tools are read and written.
			/// </summary>
			private readonly UltraToolbarsManager _toolbarManager;
			private readonly DocumentEditor _editor;
			/// <summary>
			/// Raised while any update runs; CanProcessToolClick and CanProcessToolValueChanged
			/// read it so that programmatic value changes are not treated as user input.
			/// </summary>
			private bool _isUpdating;

			public ToolbarState(
				UltraToolbarsManager toolbarManager,
				DocumentEditor editor)
			{
				if (toolbarManager == null)
				{
					throw new ArgumentNullException("toolbarManager");
				}
				if (editor == null)
				{
					throw new ArgumentNullException("editor");
				}

				_toolbarManager = toolbarManager;
				_editor = editor;
			}

			#region Properties

			public bool IsUpdating
			{
				get
				{
					return _isUpdating;
				}
			}

			#endregion

			/// <summary>
			/// The old flag value is saved and restored in finally, so nested updates such as
			/// UpdateTextAlignmentTools do not clear it early, and an exception still leaves it as
			/// it was.
			/// </summary>
			public void Update()
			{
				bool oldUpdatingValue = _isUpdating;
				_isUpdating = true;

				try
				{
					UpdateFontTool();
					UpdateFontSizeTool();
					UpdateFontColorTool();
					UpdateFontStyleTools();
					UpdateTextAlignmentTools();
					UpdateBulletsTool();
					UpdateEnabledState();
				}
				finally
				{
					_isUpdating = oldUpdatingValue;
				}
			}

			/// <summary>
			/// Lighter refresh used on each text change, covering only the clipboard and undo
			/// tools.
			/// </summary>
			public void UpdateEditMenuItemsEnabled()
			{
				bool oldUpdatingValue = _isUpdating;
				_isUpdating = true;

				try
				{
					UpdateEnabledCutCopyState();
					UpdateEnabledUndoState();
				}
				finally
				{
					_isUpdating = oldUpdatingValue;
				}
			}

			/// <summary>
			/// Each of the three buttons is checked only when the selection alignment equals its
			/// own value.
			/// </summary>
			private void UpdateTextAlignmentTools()
			{
				bool oldUpdatingValue = _isUpdating;
				_isUpdating = true;

				try
				{
					StateButtonTool alignLeftTool = GetTool(ToolNames.FormatTextAlignLeftKey) as StateButtonTool;
					StateButtonTool alignCenterTool = GetTool(ToolNames.FormatTextAlignCenterKey) as StateButtonTool;
					StateButtonTool alignRightTool = GetTool(ToolNames.FormatTextAlignRightKey) as StateButtonTool;
					if (alignLeftTool == null || alignCenterTool == null || alignRightTool == null)
					{
						return;
					}

					alignLeftTool.Checked = (EditControl.SelectionAlignment == HorizontalAlignment.Left);
					alignCenterTool.Checked = (EditControl.SelectionAlignment == HorizontalAlignment.Center);
					alignRightTool.Checked = (EditControl.SelectionAlignment == HorizontalAlignment.Right);
				}
				finally
				{
					_isUpdating = oldUpdatingValue;
				}
			}

			private EditControl EditControl
			{
				get
				{
					return _editor.EditControl;
				}
			}

			/// <summary>
			/// Throws for an empty or unknown key rather than returning null, so a key renamed in
			/// the designer shows up on the first update.
			/// </summary>
			private ToolBase GetTool(string toolName)
			{
				if (String.IsNullOrEmpty(toolName))
				{
					throw new ArgumentException("String.IsNullOrEmpty(" + "toolName" + ")");
				}
				if (_toolbarManager.Tools.Exists(toolName) == false)
				{
					throw new ArgumentException("_toolbarManager.Tools.Exists() == false");
				}

				return _toolbarManager.Tools[toolName];
			}

			/// <summary>
			/// With no single selection font (for example, a selection mixing fonts) the list is
			/// cleared rather than left at the previous value.
			/// </summary>
			private void UpdateFontTool()
			{
				FontListTool fontTool = GetTool(ToolNames.FontKey) as FontListTool;
				if (fontTool == null)
				{
					return;
				}

				if (EditControl.SelectionFont != null)
				{
					fontTool.Value = EditControl.SelectionFont.Name;
					fontTool.Text = EditControl.SelectionFont.Name;
				}
				else
				{
					fontTool.Value = null;
					fontTool.Text = String.Empty;
				}
			}

			/// <summary>
			/// The size is rounded half away from zero, so 10.5 points shows as 11. The text is
			/// written with invariant culture so that the performer's InvariantCulture.ToInt32 can
			/// read it back.
			/// </summary>
			private void UpdateFontSizeTool()
			{
				ComboBoxTool fontSizeTool = GetTool(ToolNames.FontSizeKey) as ComboBoxTool;
				if (fontSizeTool == null)
				{
					return;
				}

				if (EditControl.SelectionFont != null)
				{
					int pointSize = Convert.ToInt32(Math.Round(EditControl.SelectionFont.SizeInPoints, 0, MidpointRounding.AwayFromZero));
					fontSizeTool.Value = pointSize;
					fontSizeTool.Text = InvariantCulture.ToString(pointSize);
				}
				else
				{
					fontSizeTool.Value = null;
					fontSizeTool.Text = String.Empty;
				}
			}

			private void UpdateFontColorTool()
			{
				PopupColorPickerTool colorTool = GetTool(ToolNames.FontColorKey) as PopupColorPickerTool;
				if (colorTool == null)
				{
					return;
				}

				colorTool.SelectedColor = EditControl.SelectionColor;
			}

			/// <summary>
			/// With no single selection font, all three style buttons are cleared.
			/// </summary>
			private void UpdateFontStyleTools()
			{
				StateButtonTool boldTool = GetTool(ToolNames.FormatTextBoldKey) as StateButtonTool;
				StateButtonTool italicTool = GetTool(ToolNames.FormatTextItalicKey) as StateButtonTool;
				StateButtonTool underlineTool = GetTool(ToolNames.FormatTextUnderlineKey) as StateButtonTool;
				if (boldTool == null || italicTool == null || underlineTool == null)
				{
					return;
				}

				if (EditControl.SelectionFont != null)
				{
					boldTool.Checked = EditControl.SelectionFont.Bold;
					italicTool.Checked = EditControl.SelectionFont.Italic;
					underlineTool.Checked = EditControl.SelectionFont.Underline;
				}
				else
				{
					boldTool.Checked = false;
					italicTool.Checked = false;
					underlineTool.Checked = false;
				}
			}

			private void UpdateBulletsTool()
			{
				StateButtonTool bulletsTool = GetTool(ToolNames.FormatTextBulletsKey) as StateButtonTool;
				if (bulletsTool == null)
				{
					return;
				}

				bulletsTool.Checked = EditControl.SelectionBullet;
			}

			/// <summary>
			/// Throws if any of the four tools is missing or is not a ButtonTool. Numeric fields
			/// disable bullets, tab, standard text and variable date, and the undo, clipboard and
			/// section states are refreshed afterwards.
			/// </summary>
			private void UpdateEnabledState()
			{
				ButtonTool bulletsTool = GetTool(ToolNames.FormatTextBulletsKey) as ButtonTool;
				if (bulletsTool == null)
				{
					throw new InvalidOperationException("bulletsTool == null");
				}

				ButtonTool insertTabTool = GetTool(ToolNames.InsertTabCharacterKey) as ButtonTool;
				if (insertTabTool == null)
				{
					throw new InvalidOperationException("tabInsertTool == null");
				}

				ButtonTool standardTextTool = GetTool(ToolNames.SetupStandardTextKey) as ButtonTool;
				if (standardTextTool == null)
				{
					throw new InvalidOperationException("standardTextTool == null");
				}

				ButtonTool variableDateTool = GetTool(ToolNames.InsertVariableDateKey) as ButtonTool;
				if (variableDateTool == null)
				{
					throw new InvalidOperationException("variableDateTool == null");
				}

				bool isText = !EditControl.TextIsNumber;
				bulletsTool.SharedProps.Enabled = isText;
				insertTabTool.SharedProps.Enabled = isText;
				standardTextTool.SharedProps.Enabled = isText;
				variableDateTool.SharedProps.Enabled = isText;

				UpdateEnabledUndoState();
				UpdateEnabledCutCopyState();
				UpdateSectionState();
			}

			private void UpdateEnabledUndoState()
			{
				ButtonTool undoTool = GetTool(ToolNames.EditUndoKey) as ButtonTool;
				if (undoTool == null)
				{
					return;
				}

				undoTool.SharedProps.Enabled = EditControl.CanUndo;
			}

			/// <summary>
			/// Cut needs a writable editor and a non-empty selection; Copy needs only the
			/// selection.
			/// </summary>
			private void UpdateEnabledCutCopyState()
			{
				ButtonTool cutTool = GetTool(ToolNames.EditCutKey) as ButtonTool;
				ButtonTool copyTool = GetTool(ToolNames.EditCopyKey) as ButtonTool;
				if (cutTool == null || copyTool == null)
				{
					return;
				}

				cutTool.SharedProps.Enabled = !_editor.ReadOnly && EditControl.SelectionLength > 0;
				copyTool.SharedProps.Enabled = EditControl.SelectionLength > 0;
			}

			/// <summary>
			/// Section popup items are enabled exactly when the editor is not read-only.
			/// </summary>
			private void UpdateSectionState()
			{
				foreach (ToolBase tool in ((PopupMenuTool)GetTool(ToolNames.SectionPopupKey)).Tools)
				{
					tool.SharedProps.Enabled = !_editor.ReadOnly;
				}
			}
		}


		/// <summary>
		/// Performs the action represented by a particular tool against its associated editor
		/// </summary>
		private class ToolActionPerformer
		{
			private readonly UltraToolbarsManager _toolbarManager;
			private readonly DocumentEditor _editor;
			/// <summary>
			/// Size of one indent step, fixed at construction from the editor's horizontal DPI.
			/// </summary>
			private readonly int _indent;
			/// <summary>
			/// Raised for the length of PerformToolAction; EditorToolbar.UpdateState reads it to
			/// skip refreshes.
			/// </summary>
			private bool _isPerforming;

			public ToolActionPerformer(
				UltraToolbarsManager toolbarManager,
				DocumentEditor editor)
			{
				if (toolbarManager == null)
				{
					throw new ArgumentNullException("toolbarManager");
				}
				if (editor == null)
				{
					throw new ArgumentNullException("editor");
				}

				_toolbarManager = toolbarManager;
				_editor = editor;
				_indent = GetStandardIndent();
			}

			#region Properties

			public bool IsPerforming
			{
				get
				{
					return _isPerforming;
				}
			}

			private EditControl EditControl
			{
				get
				{
					return _editor.EditControl;
				}
			}

			#endregion

			/// <summary>
			/// Only a null key is rejected; keys with no tool, or with no case in the switch, do
			/// nothing.
			/// </summary>
			public void Perform(string toolName)
			{
				if (toolName == null)
				{
					throw new ArgumentNullException("toolName");
				}

				PerformToolAction(toolName);
			}

			/// <summary>
			/// Half an inch in pixels: at 96 DPI this is Convert.ToInt32(48.0) = 48.
			/// </summary>
			private int GetStandardIndent()
			{
				using (Graphics graphics = _editor.CreateGraphics())
				{
					return Convert.ToInt32(0.5f * graphics.DpiX);
				}
			}

			/// <summary>
			/// Unlike ToolbarState.GetTool, an unknown key gives null instead of an exception.
			/// </summary>
			private ToolBase GetTool(string toolName)
			{
				if (_toolbarManager.Tools.Exists(toolName))
				{
					return _toolbarManager.Tools[toolName];
				}

				return null;
			}

			/// <summary>
			/// The select-all runs before any action, clipboard ones included, so Cut or Copy on a
			/// number field takes the whole value.
			/// </summary>
			private void PerformToolAction(string toolName)
			{
				// Some toolbar items with number fields that don't support formatting and will throw errors if attempted
				if (EditControl.TextIsNumber)
				{
					EditControl.SelectAll();
				}

				ToolBase tool = GetTool(toolName);
				if (tool == null)
				{
					return;
				}

				// The previous value is restored in finally, so an action that throws does not
				// leave the performer marked as busy.
				bool oldValue = _isPerforming;
				_isPerforming = true;
				try
				{
					switch (toolName)
					{
						case ToolNames.FontKey:
							{
								FontListTool fontTool = tool as FontListTool;
								if (fontTool == null)
								{
									return;
								}

								// A null SelectedItem means the typed text matched no font in the
								// list, so the selection is left unchanged.
								if (fontTool.SelectedItem == null)
								{
									return;
								}

								SetFontFamily(fontTool.Text);
							}
							break;

						case ToolNames.FontSizeKey:
							{
								ComboBoxTool fontSizeTool = tool as ComboBoxTool;
								if (fontSizeTool == null)
								{
									return;
								}

								// Parsed with invariant culture, matching how ToolbarState writes
								// the size text.
								if (fontSizeTool.SelectedItem == null)
								{
									return;
								}

								SetFontSize(InvariantCulture.ToInt32(fontSizeTool.Text));
							}
							break;

						case ToolNames.FontColorKey:
							{
								PopupColorPickerTool colorTool = tool as PopupColorPickerTool;
								if (colorTool == null)
								{
									return;
								}

								EditControl.SelectionColor = colorTool.SelectedColor;
							}
							break;

						case ToolNames.EditUndoKey:
							EditControl.Undo();
							break;

						case ToolNames.EditCutKey:
							EditControl.Cut();
							break;

						case ToolNames.EditCopyKey:
							EditControl.Copy();
							break;

						case ToolNames.EditPastKey:
							EditControl.PasteText();
							break;

						case ToolNames.RowAddKey:
							_editor.AddSection(false);
							break;

						case ToolNames.RowAddWithSubRowsKey:
							_editor.AddSection(true);
							break;

						case ToolNames.RowAddFreeFormKey:
							_editor.AddTextArea();
							break;

						case ToolNames.RowDeleteKey:
							_editor.RemoveSection();
							break;

						case ToolNames.InsertVariableDateKey:
							InsertVariableDate();
							break;

						case ToolNames.FormatTextBoldKey:
							SetFontStyle(FontStyle.Bold);
							break;

						case ToolNames.FormatTextItalicKey:
							SetFontStyle(FontStyle.Italic);
							break;

						case ToolNames.FormatTextUnderlineKey:
							SetFontStyle(FontStyle.Underline);
							break;

						case ToolNames.FormatTextAlignLeftKey:
						case ToolNames.FormatTextAlignCenterKey:
						case ToolNames.FormatTextAlignRightKey:
							SetTextAlignment(toolName);
							break;

						case ToolNames.FormatTextBulletsKey:
							{
								StateButtonTool bulletsTool = tool as StateButtonTool;
								if (bulletsTool == null)
								{
									return;
								}

								// The button's Checked state has already toggled by the time it
								// reaches here, so it is copied to the selection.
								EditControl.SelectionBullet = bulletsTool.Checked;
							}
							break;

						case ToolNames.FormatTextIndentIncreaseKey:
							SetTextIndent(true);
							break;

						case ToolNames.FormatTextIndentDecreaseKey:
							SetTextIndent(false);
							break;

						// Moves the selection one position up; MoveDown passes +1.
						case ToolNames.FormatSectionMoveUpKey:
							_editor.MoveSelection(-1);
							break;

						case ToolNames.FormatSectionMoveDownKey:
							_editor.MoveSelection(1);
							break;

						case ToolNames.InsertTabCharacterKey:
							EditControl.InsertTab();
							break;

						case ToolNames.SetupStandardTextKey:
							InsertStandardText();
							break;

						case ToolNames.EditSpellingKey:
							CheckSpelling();
							break;

						case ToolNames.DocumentRefreshKey:
							_editor.RequestReloadDocument();
							break;
					}
				}
				finally
				{
					_isPerforming = oldValue;
				}
			}

			/// <summary>
			/// Keeps the old size and the closest style the new family supports. If the family
			/// offers none of the styles tried, the exception is logged and nothing changes, and no
			/// undo point is recorded.
			/// </summary>
			private void SetFontFamily(string name)
			{
				// Falls back to the control's base font when the selection spans several fonts.
				Font oldFont = EditControl.SelectionFont ?? EditControl.Font;
				FontFamily newFontFamily = new FontFamily(name);

				FontStyle fontStyle;
				try
				{
					fontStyle = GetAvailableFontStyle(newFontFamily, oldFont.Style);
				}
				catch (ArgumentException e)
				{
					Logger.Info(e);
					return;
				}

				EditControl.RecordUndoPoint();
				EditControl.SelectionFont = new Font(newFontFamily, oldFont.SizeInPoints, fontStyle);
			}

			/// <summary>
			/// The size is applied in the font's default unit of points, keeping the family and
			/// style.
			/// </summary>
			private void SetFontSize(float fontSize)
			{
				EditControl.RecordUndoPoint();
				Font oldFont = EditControl.SelectionFont ?? EditControl.Font;
				EditControl.SelectionFont = new Font(oldFont.FontFamily, fontSize, oldFont.Style);
			}

			/// <summary>
			/// XOR toggles only the requested bit: Bold|Italic ^ Bold gives Italic, and Italic ^
			/// Bold gives Bold|Italic.
			/// </summary>
			private void SetFontStyle(FontStyle fontStyle)
			{
				if (EditControl == null)
				{
					return;
				}

				Font oldFont = EditControl.SelectionFont ?? EditControl.Font;
				FontStyle newFontStyle = oldFont.Style ^ fontStyle;

				// Only the single requested style is tested for availability; a failing Font
				// constructor is logged and the selection keeps its font.
				if (oldFont.FontFamily.IsStyleAvailable(fontStyle))
				{
					EditControl.RecordUndoPoint();
					try
					{
						EditControl.SelectionFont = new Font(oldFont, newFontStyle);
					}
					catch (ArgumentException e)
					{
						Logger.Info(e);
					}
				}
			}

			/// <summary>
			/// With a 48-pixel step, decreasing from 0 first sets -48 and is then clamped back to
			/// 0. Increasing is capped at the control width.
			/// </summary>
			private void SetTextIndent(bool increase)
			{
				if (EditControl == null)
				{
					return;
				}

				EditControl.SelectionIndent = EditControl.SelectionIndent + (increase ? _indent : -_indent);
				if (increase)
				{
					if (EditControl.SelectionIndent > EditControl.Width)
					{
						EditControl.RecordUndoPoint();
						EditControl.SelectionIndent = EditControl.Width;
					}
				}
				else
				{
					if (EditControl.SelectionIndent < 0)
					{
						EditControl.RecordUndoPoint();
						EditControl.SelectionIndent = 0;
					}
				}
			}

			/// <summary>
			/// The tool lookup only confirms that a state button exists for the key; the alignment
			/// comes from the key itself, and unknown keys fall back to left.
			/// </summary>
			private void SetTextAlignment(string toolName)
			{
				StateButtonTool checkBox = GetTool(toolName) as StateButtonTool;
				if (checkBox == null)
				{
					return;
				}

				EditControl.RecordUndoPoint();
				switch (toolName)
				{
					case ToolNames.FormatTextAlignLeftKey:
						EditControl.SelectionAlignment = HorizontalAlignment.Left;
						break;

					case ToolNames.FormatTextAlignCenterKey:
						EditControl.SelectionAlignment = HorizontalAlignment.Center;
						break;

					case ToolNames.FormatTextAlignRightKey:
						EditControl.SelectionAlignment = HorizontalAlignment.Right;
						break;

					default:
						EditControl.SelectionAlignment = HorizontalAlignment.Left;
						break;
				}
			}

			/// <summary>
			/// Variables in the text are evaluated against the document date, or today when it has
			/// none. OK with empty text still goes on to InsertIntoEditControl.
			/// </summary>
			private void InsertStandardText()
			{
				if (EditControl == null)
				{
					return;
				}

				using (EditCommentForm editCommentForm = new EditCommentForm
				{
					Text = BillingStrings.ComposeToolBar_ComposeStandardTextForm,
					AutoSpellCheck = UserPreferences.Instance.BillingAutoCheckSpelling
				})
				{
					// The dialog is owned by the editor, and Cancel inserts nothing.
					if (editCommentForm.ShowDialog(_editor) == DialogResult.OK)
					{
						string text = editCommentForm.CommentText;
						if (String.IsNullOrEmpty(text) == false)
						{
							text = VariableTextVariable.Evaluate(text, _editor.DocumentDate ?? DateTime.Today, ServiceManager.CurrentDataService);
						}

						InsertIntoEditControl(text);
					}
				}
			}

			/// <summary>
			/// Inserts an evaluated date formula. Text that starts with the client fiscal-year-end
			/// pattern is evaluated against this client's current year-end month instead of the
			/// stored field.
			/// </summary>
			private void InsertVariableDate()
			{
				if (EditControl == null)
				{
					return;
				}

				using (InsertVariableDateForm insertVariableDateForm = new InsertVariableDateForm())
				{
					if (DialogResult.OK == insertVariableDateForm.ShowDialog(_editor))
					{
						IDataService dataService = ServiceManager.CurrentDataService;

						string text = insertVariableDateForm.FormulaText;
						if (String.IsNullOrEmpty(text) == false)
						{
							DateTime effectiveDate = _editor.DocumentDate ?? DateTime.Today;

							// We want to look up the current Fiscal Year End Date for this Client and not the existing field that
							// was pulled from the database for the selected List of Service/Invoice/Task (this will never change)
							int? clientKey = _editor.InvoiceClientKey;
							// The lookup runs only when the invoice has a client key and the
							// formula starts with exactly this prefix (ordinal comparison).
							if (clientKey != null && StringOrdinal.StartsWith(text, "[Date Format(Client Fiscal Year End Date(Report Date, 0), "))
							{
								object field = dataService.QueryScalar(
									PracticeSchema.Entities.Client.
									Restrict(PracticeSchema.Fields.ClientKey == (int?) clientKey).
									DropAllBut(PracticeSchema.Fields.FiscalYearEndMonth));
								// Any result other than an int, such as no row or a null month,
								// leaves the formula unchanged. For month 2 with a report date in
								// a leap year, the effective date becomes 29 February of that
								// year, and the client-date call in the formula is rewritten to
								// Report Date so it evaluates to that day.
								if (field is int)
								{
									// Determine fiscal year end day from report date year and the client year end month
									int year = effectiveDate.Year;
									int month = (int) field;
									int day = DateTime.DaysInMonth(year, month);
									effectiveDate = new DateTime(year, month, day);

									text = text.Replace("Client Fiscal Year End Date(Report Date, 0)", "Report Date");
								}
							}
							
							// Evaluation uses the effective date, which is either the computed
							// year-end or the document date (or today).
							text = VariableTextVariable.Evaluate(text, effectiveDate, dataService);

							InsertIntoEditControl(text);
						}
					}
				}
			}

			/// <summary>
			/// Skipped when the selection already equals the text, so reinserting the same text
			/// adds no undo step.
			/// </summary>
			private void InsertIntoEditControl(string text)
			{
				if (EditControl.SelectedText != text)
				{
					// Need to record Undo point prior to inserting data
					EditControl.RecordUndoPoint();
					EditControl.InsertText(text);
				}
			}

			/// <summary>
			/// The cursor is put back before the completion message and again in finally, so a
			/// cancelled or failing spell check still restores it. The message is not shown after
			/// Cancel.
			/// </summary>
			private void CheckSpelling()
			{
				Cursor oldCursor = _editor.Cursor;
				try
				{
					if (SpellCheckDocument() != DialogResult.Cancel)
					{
						_editor.Cursor = oldCursor;

						MessageBox.Show(
							_editor, 
							BillingStrings.ComposeToolbar_SpellCheckCompletePrompt, 
							BrandManager.GetProductName(Formatter.CurrentUICulture),
							MessageBoxButtons.OK, 
							MessageBoxIcon.Asterisk);
					}
				}
				finally
				{
					_editor.Cursor = oldCursor;
				}
			}

			/// <summary>
			/// Without a selected field the check is skipped and reported as OK. Otherwise every
			/// non-numeric field is checked in document order.
			/// </summary>
			private DialogResult SpellCheckDocument()
			{
				// enumerating through doc fields to get a document that can be spell check

				if (_editor.SelectedField == null)
				{
					return DialogResult.OK;
				}

				_editor.Cursor = Cursors.WaitCursor;
				foreach (DocumentField field in _editor.Document.Fields)
				{
					// if field is a number then don't spell check
					if (field.DataType == DocumentFieldDataType.Number)
					{
						continue;
					}

					// The selected field uses the live edit control text, so edits not yet written
					// back to the field are checked and replaced there.
					bool isSelectedField = _editor.SelectedField.Equals(field);
					string text = isSelectedField ? _editor.EditControl.Text : field.PlainText;

					// invoke spell check dialog - will return on final document
					SpellCheckDialog spellCheck = new SpellCheckDialog
					{
						SpellingText = text
					};
					// Empty fields are skipped without opening the dialog.
					if (String.IsNullOrEmpty(spellCheck.SpellingText))
					{
						// Nothing to original spell check 
						continue;
					}

					spellCheck.RunSpellCheck();

					// Results other than OK and Cancel simply move on to the next field.
					switch (spellCheck.DialogResult)
					{
						case DialogResult.OK:
							if (text != spellCheck.SpellingText)
							{
								if (isSelectedField)
								{
									_editor.EditControl.Text = spellCheck.SpellingText;
									_editor.EditControl.Modified = true;
								}
								else
								{
									// changes to document are done through method calls
									field.ChangeText(spellCheck.SpellingText);
								}
							}
							break;

						// Cancel stops the whole run, so later fields are not checked.
						case DialogResult.Cancel:
							// if user hits cancel in spell check dialog, stop the whole process of spell check
							spellCheck.Hide();
							return DialogResult.Cancel;
					}
				}

				return DialogResult.OK;
			}

			/// <summary>
			/// Returns the specified font style if it's available in the given font family, or another
			/// compatible regular font style if not
			/// </summary>
			/// <param name="fontFamily">Font family in which to check for font style.</param>
			/// <param name="fontStyle">Desired font style.</param>
			/// <returns></returns>
			private static FontStyle GetAvailableFontStyle(FontFamily fontFamily, FontStyle fontStyle)
			{
				if (fontFamily.IsStyleAvailable(fontStyle))
				{
					return fontStyle;
				}

				if (fontFamily.IsStyleAvailable(FontStyle.Regular))
				{
					return FontStyle.Regular;
				}

				if (fontFamily.IsStyleAvailable(FontStyle.Italic))
				{
					return FontStyle.Italic;
				}

				if (fontFamily.IsStyleAvailable(FontStyle.Bold))
				{
					return FontStyle.Bold;
				}

				if (fontFamily.IsStyleAvailable(FontStyle.Underline))
				{
					return FontStyle.Underline;
				}

				if (fontFamily.IsStyleAvailable(FontStyle.Strikeout))
				{
					return FontStyle.Strikeout;
				}

				throw new ArgumentException("fontFamily.IsStyleAvailable() == false");
			}
		}

		/// <summary>
		/// Each value must equal the key given to the matching tool in InitializeComponent;
		/// InsertVariableDateKey maps to the key CalendarViewNew, and EditPastKey maps to
		/// EditPaste.
		/// </summary>
		private static class ToolNames
		{
			public const string FontKey = "Font";
			public const string FontSizeKey = "FontSize";
			public const string FontColorKey = "FontColor";
			public const string FormatTextBoldKey = "FormatTextBold";
			public const string FormatTextItalicKey = "FormatTextItalic";
			public const string FormatTextUnderlineKey = "FormatTextUnderline";
			public const string FormatTextAlignLeftKey = "FormatTextAlignLeft";
			public const string FormatTextAlignCenterKey = "FormatTextAlignCenter";
			public const string FormatTextAlignRightKey = "FormatTextAlignRight";
			public const string FormatTextBulletsKey = "FormatTextBullets";
			public const string FormatTextIndentIncreaseKey = "FormatTextIndentIncrease";
			public const string FormatTextIndentDecreaseKey = "FormatTextIndentDecrease";
			public const string FormatSectionMoveUpKey = "FormatSectionMoveUp";
			public const string FormatSectionMoveDownKey = "FormatSectionMoveDown";
			public const string SetupStandardTextKey = "SetupStandardText";
			public const string EditSpellingKey = "EditSpelling";
			public const string DocumentRefreshKey = "DocumentRefresh";
			public const string InsertTabCharacterKey = "InsertTabCharacter";
			public const string InsertVariableDateKey = "CalendarViewNew";
			public const string RowAddKey = "RowAdd";
			public const string RowAddWithSubRowsKey = "RowAddWithSubRows";
			public const string RowAddFreeFormKey = "RowAddFreeForm";
			public const string RowDeleteKey = "RowDelete";
			public const string EditUndoKey = "EditUndo";
			public const string EditCutKey = "EditCut";
			public const string EditCopyKey = "EditCopy";
			public const string EditPastKey = "EditPaste";
			public const string SectionPopupKey = "SectionPopup";
			public const string FieldPopupKey = "FieldPopup";
		}
	}
}
