/*
 * Extends the ActiveReports designer so that each edit to the visual report is mirrored into a
 * CustomReportLayout made of ReportSection and ReportControl entries, matched to the designer's
 * sections and controls by name. Key presses, the custom context menu and drag-and-drop from the
 * field tree set _currentEditType before the designer acts. LayoutChanging then vetoes disallowed
 * changes, and LayoutChanged adds or removes metadata, choosing new, pasted or previously deleted
 * entries according to that edit type. Deleted sections and controls are stored under the undo
 * count the deletion will produce, so an undo can restore their metadata, and UndoManager.Changed
 * resets the edit type and frees those entries. LoadLayout must supply the layout, formula engine
 * and property grid before any edit arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using DataDynamics.ActiveReports.Design;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;
using RichTextBox = DataDynamics.ActiveReports.RichTextBox;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.Design {
  public class CustomDesigner : Designer, ITranslator {
    /// <summary>
    /// Value used for keys, menu senders and actions that map to no tracked edit;
    /// SetCurrentEditType and ContextMenu_MenuItem_Click treat it as "not an edit command".
    /// </summary>
    private const DesignerAction DesignerAction_Other = DesignerAction.ReportSettings;

    /// <summary>
    /// Header/footer section metadata removed by a section delete, keyed by UndoManager.UndoCount +
    /// 1 at delete time, which is the count the undo stack has once the delete is recorded. For
    /// example, a delete made at count 2 is stored under 3; after undoing it the count is back to
    /// 2, so HandleSectionAdd reads key UndoCount + 1 = 3.
    /// </summary>
    private readonly Dictionary<int, List<ReportSection>> _deletedSections = new Dictionary<int, List<ReportSection>>();
    /// <summary>
    /// Control metadata removed by a cut or delete, keyed the same way as _deletedSections so that
    /// HandleControlAdd can find the matching entry during an undo.
    /// </summary>
    private readonly Dictionary<int, List<ReportControl>> _deletedControls = new Dictionary<int, List<ReportControl>>();
    /// <summary>
    /// Position in the _deletedSections list that is read next while an undo re-adds sections; it
    /// is pre-incremented per section and reset to -1 whenever an undo key is accepted.
    /// </summary>
    private int _deletedIndex = -1;

    private CustomReportLayout _customLayout;
    private PracticeReportMinimalEngine _formulaEngine;
    private PropertyGrid _propertyGrid;
    private DesignerFieldSelectionTree _fieldSelectionTree;
    private readonly bool _isCustomFormatDesigner;

    /// <summary>
    /// Edit in progress. It is set before the designer performs an action and read by the
    /// LayoutChanged and UndoManager.Changed handlers to decide where new metadata comes from; it
    /// returns to None once the edit is finished.
    /// </summary>
    private EditType _currentEditType;
    /// <summary>
    /// Set by a cut or delete so that ValidateSelectionChanged selects the whole report once
    /// afterwards.
    /// </summary>
    private bool _selectReportAfterCutOrDelete;

    /// <summary>
    /// Index of the last _clipboardControls entry used by the current paste; -1 means the next
    /// pasted control takes the first entry.
    /// </summary>
    private int _clipboardIndex = -1;
    /// <summary>
    /// Undo and redo counts seen at the previous UndoManager.Changed call; a drop of exactly one
    /// tells the handler that a single undo or redo step just completed.
    /// </summary>
    private int _previousUndoCount;
    private int _previousRedoCount;
    /// <summary>
    /// Set when the current undo re-added sections or controls, so the UndoManager.Changed handler
    /// removes the matching entry from _deletedSections or _deletedControls.
    /// </summary>
    private bool _deletedSectionsUndo;
    private bool _deletedControlsUndo;
    /// <summary>
    /// Snapshot of the ReportControl metadata for the last cut or copy, in selection order; pasting
    /// copies these entries onto the new controls one by one.
    /// </summary>
    private List<ReportControl> _clipboardControls;

    // Context Menu
    private readonly MenuItem _menuItemInsert;
    private readonly MenuItem _menuItemInsertReportHF;
    private readonly MenuItem _menuItemInsertPageHF;
    private readonly MenuItem _menuItemInsertGroupHF;
    private readonly MenuItem _menuItemReorderGroups;
    private readonly MenuItem _menuItemSeperatorLine1;
    private readonly MenuItem _menuItemCut;
    private readonly MenuItem _menuItemCopy;
    private readonly MenuItem _menuItemPaste;
    private readonly MenuItem _menuItemDelete;
    private readonly MenuItem _menuItemSeperatorLine3;
    private readonly MenuItem _menuItemBringToFront;
    private readonly MenuItem _menuItemSendToBack;
    private readonly MenuItem _menuItemSeperatorLine4;
    private readonly MenuItem _menuItemFormatBorder;

    /// <summary>
    /// Rich text box being edited and its caret position at the last check, used to detect caret
    /// movement as a status change.
    /// </summary>
    private RichTextBox _richTextBoxInEditMode;
    private int _richTextBoxOldSelectionStart;

    private void InitializeComponent() {
      SuspendLayout();
      Name = "CustomDesigner";
      ResumeLayout(false);
    }

    /// <summary>
    /// Menu items are created with empty text and receive their captions in PerformTranslation at
    /// the end of OnLoad. Every item except the separators shares ContextMenu_MenuItem_Click, which
    /// tells them apart by sender.
    /// </summary>
    public CustomDesigner() {
      InitializeComponent();
      SelectionChanged += CustomDesigner_SelectionChanged;
      // Enables snap lines, then turns off scripting, preview, report tabs and the data source
      // icon.
      ExecuteAction(DesignerAction.SnapLines);
      EnableScripting = false;
      EnablePreview = false;
      ReportTabsVisible = false;
      ShowDataSourceIcon = false;
      _isCustomFormatDesigner = this is CustomFormatDesigner;
      EventHandler eventMenuHandler = ContextMenu_MenuItem_Click;
      _menuItemInsert = new MenuItem(string.Empty, new[] {
        _menuItemInsertReportHF = new MenuItem(string.Empty, eventMenuHandler),
        _menuItemInsertPageHF = new MenuItem(string.Empty, eventMenuHandler),
        _menuItemInsertGroupHF = new MenuItem(string.Empty, eventMenuHandler)
      });
      _menuItemReorderGroups = new MenuItem(string.Empty, eventMenuHandler);
      _menuItemSeperatorLine1 = new MenuItem("-");
      _menuItemCut = new MenuItem(string.Empty, eventMenuHandler, Shortcut.CtrlX);
      _menuItemCopy = new MenuItem(string.Empty, eventMenuHandler, Shortcut.CtrlC);
      _menuItemPaste = new MenuItem(string.Empty, eventMenuHandler, Shortcut.CtrlV);
      _menuItemDelete = new MenuItem(string.Empty, eventMenuHandler, Shortcut.Del);
      _menuItemSeperatorLine3 = new MenuItem("-");
      _menuItemBringToFront = new MenuItem(string.Empty, eventMenuHandler);
      _menuItemSendToBack = new MenuItem(string.Empty, eventMenuHandler);
      _menuItemSeperatorLine4 = new MenuItem("-");
      _menuItemFormatBorder = new MenuItem(string.Empty, eventMenuHandler);
    }

    /// <summary>
    /// Wires drag-and-drop, replaces the designer's own context menu with the custom one, and
    /// subscribes the layout and undo handlers before calling base.OnLoad.
    /// </summary>
    protected override void OnLoad(EventArgs e) {
      DragOver += (sender, args) => OnDragOver(args);
      DragDrop += (sender, args) => OnDragDrop(args);

      AllowDrop = true;
      ContextMenu = new ContextMenu(
        new[] {
          _menuItemInsert,
          _menuItemReorderGroups,
          _menuItemSeperatorLine1,
          _menuItemCut,
          _menuItemCopy,
          _menuItemPaste,
          _menuItemDelete,
          _menuItemSeperatorLine3,
          _menuItemBringToFront,
          _menuItemSendToBack,
          _menuItemSeperatorLine4,
          _menuItemFormatBorder
        });
      ContextMenu.Popup += ContextMenu_Popup;

      ContextMenuOpen += CustomDesigner_ContextMenuOpen;
      EditModeEntering += CustomDesigner_EditModeEntering;
      LayoutChanging += CustomDesigner_LayoutChanging;
      LayoutChanged += CustomDesigner_LayoutChanged;

      UndoManager.Changed += CustomDesigner_UndoManager_Changed;
      // Clears undo history so that nothing made before the handlers were attached can be undone
      // without matching metadata.
      UndoManager.Clear();

      var designerPanel = this.DesignerSurface();
      // Keyboard cut, copy, paste and delete are tracked through the designer surface's
      // PreviewKeyDown, which routes them into the same bookkeeping as the menu.
      designerPanel.PreviewKeyDown += DesignerSurface_PreviewKeyDown;

      base.OnLoad(e);
      PerformTranslation();
    }

    /// <summary>
    /// Maps a key to a designer action and records its edit type. It returns true when the key must
    /// be swallowed, which happens for Ctrl+Y in every case and for a mapped edit action that
    /// QueryActionEnabled reports as disabled. Unmapped keys set the edit type to Other and return
    /// false.
    /// </summary>
    private bool SetCurrentEditType(Keys keyData) {
      DesignerAction da;
      switch (keyData) {
      case Keys.Control | Keys.X: da = DesignerAction.EditCut; break;
      case Keys.Delete: da = DesignerAction.EditDelete; break;
      case Keys.Control | Keys.V: da = DesignerAction.EditPaste; break;
      case Keys.Control | Keys.C: da = DesignerAction.EditCopy; break;
      case Keys.Control | Keys.Z: da = DesignerAction.EditUndo; break;
      case Keys.Control | Keys.Y: da = DesignerAction.EditRedo; break;
      default: da = DesignerAction_Other; break;
      }
      _currentEditType = GetEditType(da);
      if (da == DesignerAction.EditRedo || (da != DesignerAction_Other && !QueryActionEnabled(da))) {
        return true;
      }
      // An accepted undo starts re-adding deleted sections from the front of their stored list.
      if (_currentEditType == EditType.Undo) {
        _deletedIndex = -1;
      }
      return false;
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
      // Swallowed keys never reach the designer, so the edit type is reset to None and no
      // bookkeeping waits for an edit that will not happen.
      if (SetCurrentEditType(keyData)) {
        _currentEditType = EditType.None;
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Allows a copy drop only over a section reached by a field-tree node drag. A custom chart
    /// node is refused over a section where CustomChartControl.ChartsNotAllowed is true, because
    /// leaving e.Effect unset keeps the drop disabled.
    /// </summary>
    protected override void OnDragOver(DragEventArgs e) {
      Section arSection = GetSectionAtPointForDragDrop(e);
      if (arSection != null) {
        if (CustomChartControl.ChartsNotAllowed(_customLayout, arSection)) {
          var treeNode = ReportTreeUtility.GetTreeNode(e);
          if (DesignerFieldSelectionTree.IsCustomChartNode(treeNode)) {
            return;
          }
        }
        e.Effect = DragDropEffects.Copy;
      }
    }

    /// <summary>
    /// Builds a control for the dropped tree node, places it at the drop point snapped to a
    /// sixteenth of an inch, and adds it to the section. It then calls the LayoutChanged handler
    /// directly so that the layout gets a ReportControl for it. ConfigureDragDropControl runs after
    /// that entry exists, and the new control ends up as the only selection.
    /// </summary>
    protected override void OnDragDrop(DragEventArgs e) {
      Section arSection = GetSectionAtPointForDragDrop(e);
      if (arSection != null) {
        var treeNode = ReportTreeUtility.GetTreeNode(e);
        var newControl = DesignerFieldSelectionTree.CreateDragDropControl(arSection, treeNode, this);
        if (newControl == null) {
          return;
        }

        Point point = GetPointToSection(arSection, new Point(e.X, e.Y));
        using (var g = CreateGraphics()) {
          // Dividing the section-relative pixel position by the DPI gives the position in inches.
          newControl.Left = CalibratePositionForDragDrop(point.X / g.DpiX);
          newControl.Top = CalibratePositionForDragDrop(point.Y / g.DpiY);
        }
        arSection.Controls.Add(newControl);
        CustomDesigner_LayoutChanged(this, new LayoutChangedArgs(LayoutChangeType.Create));
        SetDirtyCustomFormatDesigner();
        DesignerFieldSelectionTree.ConfigureDragDropControl(newControl, treeNode, this);
        SelectSingleObject(newControl);
        Focus();
      }
    }

    /// <summary>
    /// Rounds a non-negative position in inches to the nearest 1/16 inch (0.0625) by working on the
    /// fraction in ten-thousandths. For example, 1.3 gives y = 1 and z = 3000; (3000 + 312) / 625 =
    /// 5 in integer division, and 5 * 625 / 10000 = 0.3125, so the result is 1.3125. A fraction of
    /// 0.97 gives z = 9700, which becomes 16 * 0.0625 = 1.0, so the result rolls over to the next
    /// whole inch.
    /// </summary>
    private static float CalibratePositionForDragDrop(float rawPosition) {
      decimal x = (decimal) rawPosition;
      var y = decimal.ToInt32(x);
      int z = decimal.ToInt32((x - y) * 10000);
      return y + ((z + 312) / 625) * 625f / 10000f;
    }

    private Point GetPointToSection(Section section, Point point) {
      return PointToSection(section, PointToClient(point));
    }

    /// <summary>
    /// Returns the section under a field-tree drag only when the point is inside it, with both
    /// section-relative coordinates at zero or above; every other drag returns null.
    /// </summary>
    private Section GetSectionAtPointForDragDrop(DragEventArgs e) {
      if (DesignerDragDropTreePanel.IsNodeDragEvent(e)) {
        var point = new Point(e.X, e.Y);
        Section section = SectionAt(point);
        if (section != null) {
          point = GetPointToSection(section, point);
          if (point.X >= 0 && point.Y >= 0) {
            return section;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Sets the captions of all context menu items from DesignStrings; it can be called again to
    /// refresh them after a language change.
    /// </summary>
    public void PerformTranslation() {
      _menuItemInsert.Text = DesignStrings.Edit_Insert;
      _menuItemInsertReportHF.Text = DesignStrings.Edit_InsertReportHeaderFooter;
      _menuItemInsertPageHF.Text = DesignStrings.Edit_InsertPageHeaderFooter;
      _menuItemInsertGroupHF.Text = DesignStrings.Edit_InsertGroupHeaderFooter;
      _menuItemReorderGroups.Text = DesignStrings.Edit_ReorderGroups;
      _menuItemCut.Text = DesignStrings.Edit_Cut;
      _menuItemCopy.Text = DesignStrings.Edit_Copy;
      _menuItemPaste.Text = DesignStrings.Edit_Paste;
      _menuItemDelete.Text = DesignStrings.Edit_Delete;
      _menuItemBringToFront.Text = DesignStrings.Edit_BringToFront;
      _menuItemSendToBack.Text = DesignStrings.Edit_SendToBack;
      _menuItemFormatBorder.Text = DesignStrings.Edit_FormatBorder;
    }

    /// <summary>
    /// Throws InvalidOperationException when item is null. The message names the property, adds
    /// desc in quotes when given, and uses the subreport or main-report format together with the
    /// report type description. It is also passed as a callback to
    /// Report.ValidateSelectedForDeletion.
    /// </summary>
    private void ValidateSelectedForDeletion_IT326250(object item, string name, string desc = null) {
      if (item == null) {
        string errorFormat = _customLayout.IsSubReport ? DoNotTranslate.ErrorFormat_PropertyNullForSubReport : DoNotTranslate.ErrorFormat_PropertyNullForMainReport;
        if (desc != null) {
          name += StringFormatter.Format(" \"{0}\"", desc);
        }
        throw new InvalidOperationException(StringFormatter.Format(errorFormat, name, ReportExtensionMethods.GetReportTypeDescription(_customLayout.ReportType)));
      }
    }

    /// <summary>
    /// Returns null when deletion may proceed, otherwise a reason to show the user. Only selected
    /// TextBox controls are checked: with none selected the result is always null. When some are
    /// selected, the report, its sections, the layout and the layout's sections must all be
    /// non-null before the extension method decides.
    /// </summary>
    private string ValidateSelectedForDeletion() {
      ValidateSelectedForDeletion_IT326250(Selection, "Selection");
      var selectedTextBoxes = new List<TextBox>();
      for (int i = 0; i < Selection.Count; i++) {
        var textBox = Selection[i] as TextBox;
        if (textBox != null) {
          selectedTextBoxes.Add(textBox);
        }
      }
      if (selectedTextBoxes.Count > 0) {
        ValidateSelectedForDeletion_IT326250(Report, "Report");
        ValidateSelectedForDeletion_IT326250(Report.Sections, "Report.Sections");
        ValidateSelectedForDeletion_IT326250(_customLayout, "Layout");
        ValidateSelectedForDeletion_IT326250(_customLayout.Sections, "Layout.Sections");
        return Report.ValidateSelectedForDeletion(_customLayout, selectedTextBoxes.AsReadOnly(), ValidateSelectedForDeletion_IT326250);
      }
      return null;
    }

    /// <summary>
    /// Returns a rich text box only when it is the single selected object and is in edit mode.
    /// </summary>
    internal RichTextBox GetRichTextBoxInEditMode() {
      var arControl = Selection.Count == 1 ? (Selection[0] as RichTextBox) : null;
      return arControl != null && arControl.InEditMode() ? arControl : null;
    }

    /// <summary>
    /// Takes the snapshot that UpdateStatusChangedForRichTextBoxInEditMode compares against, so it
    /// must be called first, whenever the selection or edit mode may have changed.
    /// </summary>
    public void HandleStatusChangedForRichTextBoxInEditMode() {
      _richTextBoxInEditMode = GetRichTextBoxInEditMode();
      _richTextBoxOldSelectionStart = _richTextBoxInEditMode != null ? _richTextBoxInEditMode.SelectionStart : 0;
    }

    /// <summary>
    /// Forces statusChanged to true when the caret of the tracked rich text box has moved since the
    /// last snapshot, and stores the new position so that each move is reported once.
    /// </summary>
    public bool UpdateStatusChangedForRichTextBoxInEditMode(bool statusChanged) {
      if (_richTextBoxInEditMode != null && _richTextBoxOldSelectionStart != _richTextBoxInEditMode.SelectionStart) {
        _richTextBoxOldSelectionStart = _richTextBoxInEditMode.SelectionStart;
        statusChanged = true;
      }
      return statusChanged;
    }

    internal void SetDirtyCustomFormatDesigner() {
      if (_isCustomFormatDesigner) {
        ((CustomFormatDesigner)this).SetDirty();
      }
    }

    internal void SetFieldSelectionTree(DesignerFieldSelectionTree fieldSelectionTree) {
      _fieldSelectionTree = fieldSelectionTree;
    }

    /// <summary>
    /// Returns 0 when no field selection tree has been attached through SetFieldSelectionTree.
    /// </summary>
    internal int FieldSelectionTree_GetCurrentCustomFormulaKey() {
      return _fieldSelectionTree == null ? 0 : _fieldSelectionTree.GetCurrentCustomFormulaKey();
    }

    internal void FieldSelectionTree_ReloadCustomFormulas() {
      if (_fieldSelectionTree != null) {
        _fieldSelectionTree.ReloadCustomFormulas(true);
      }
    }

    /// <summary>
    /// Rebuilds a chart's options for the section it now sits in. The group level difference
    /// between the options stored in its Tag and those derived from the section goes to
    /// UpdateAggregateFunctionVariable for each series with a non-empty formula; for example, an
    /// old level of 1 and a new level of 2 give an offset of +1. The new options are then written
    /// back to the Tag. The formula engine must be a PracticeReportFormulaEngine, or the cast
    /// throws.
    /// </summary>
    internal void UpdateCustomChartForCurrentLayout([NotNull] ChartControl chartControl, [NotNull] Section section) {
      var oldOptions = ChartControlOptions.Deserialize(chartControl);
      var newOptions = CustomChartControl.GetChartControlOptions(chartControl, section, _formulaEngine);
      int groupLevelOffset = newOptions.GroupLevel - oldOptions.GroupLevel;
      foreach (Series series in chartControl.Series) {
        string formula = CustomChartControl.GetFormula(series);
        if (formula.Length > 0) {
          formula = ((PracticeReportFormulaEngine)_formulaEngine).UpdateAggregateFunctionVariable(formula, groupLevelOffset);
          CustomChartControl.SetFormula(series, formula, newOptions, (PracticeReportFormulaEngine)_formulaEngine);
        }
      }
      chartControl.Tag = newOptions.Serialize();
    }

    /// <summary>
    /// Runs the formula through UpdateAggregateFunctionVariable with a zero group level offset; the
    /// engine cast has the same requirement as above.
    /// </summary>
    internal string UpdateCustomFormulaForCurrentLayout([NotNull] string formula) {
      return ((PracticeReportFormulaEngine)_formulaEngine).UpdateAggregateFunctionVariable(formula, 0);
    }

    /// <summary>
    /// True only in the custom format designer when any selected object is a SubReport; in the base
    /// designer this always returns false.
    /// </summary>
    private bool IsSubReportSelectedInCustomFormatDesigner() {
      if (_isCustomFormatDesigner) {
        for (int i = 0; i < Selection.Count; i++) {
          if (Selection[i] is SubReport) {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// These two checks look only at the first selected object.
    /// </summary>
    private bool IsReportSelected() {
      return Selection.Count > 0 && (Selection[0] is ActiveReport);
    }

    private bool IsSectionSelected() {
      return Selection.Count > 0 && (Selection[0] is Section);
    }

    /// <summary>
    /// Throws NotSupportedException in the custom format designer, whose layouts take no section
    /// adds, section deletes or subreport adds; elsewhere it does nothing.
    /// </summary>
    private void NotSupportedForCustomFormatDesigner(string layoutChangeType) {
      if (_isCustomFormatDesigner) {
        throw new NotSupportedException("LayoutChangeType." + layoutChangeType);
      }
    }

    /// <summary>
    /// Adds layout metadata for a designer section that has none under its name. On an undo it
    /// reuses the next ReportSection stored for this undo step and relinks each stored control to
    /// the re-created designer control with the same name, so every restored designer control must
    /// have an entry in that section.
    /// </summary>
    private void HandleSectionAdd(Section arSection) {
      ReportSection reportSection = _customLayout.Sections[arSection.Name];
      if (reportSection == null) {
        reportSection = (_currentEditType != EditType.Undo) ? new ReportSection() : _deletedSections[UndoManager.UndoCount + 1][++_deletedIndex];
        reportSection.Section = arSection;
        _customLayout.Sections.Add(reportSection);
        if (_currentEditType == EditType.Undo) {
          foreach (ARControl arControl in arSection.Controls) {
            ReportControl reportControl = reportSection.Controls[arControl.Name];
            reportControl.Control = arControl;
          }
        }
      }
    }

    /// <summary>
    /// Creates a ReportControl for each control in the section that has no metadata under its name,
    /// after adjusting it by type. A TextBox gets an empty Tag instead of null, a RichTextBox stops
    /// auto-replacing fields, and a chart is checked against the section. A newly drawn chart gets
    /// default options and, in report layouts, a requirement of the "PrintCharts" option, while a
    /// pasted chart is rebuilt for its new section.
    /// </summary>
    private void HandleControlAdd(Section arSection) {
      var reportSection = _customLayout.Sections[arSection.Name];
      foreach (ARControl arControl in arSection.Controls) {
        var reportControl = reportSection.Controls[arControl.Name];
        if (reportControl == null) {
          var printChartDefault = false;
          if (arControl is SubReport) {
            NotSupportedForCustomFormatDesigner("ControlAdd.SubReport");
          } else {
            var textBox = arControl as TextBox;
            if (textBox != null) {
              if (textBox.Tag == null) {
                textBox.Tag = string.Empty;
              }
            } else {
              var richTextBox = arControl as RichTextBox;
              if (richTextBox != null) {
                richTextBox.AutoReplaceFields = false;
              } else {
                var chartControl = arControl as ChartControl;
                if (chartControl != null) {
                  CustomChartControl.ValidateLayoutSection(_customLayout, arSection);
                  switch (_currentEditType) {
                  case EditType.None:
                    if (chartControl.Tag == null) {
                      CustomChartControl.Default(chartControl, _formulaEngine);
                    }
                    printChartDefault = ReportDefinition.IsReportLayout(_customLayout.ReportType);
                    break;
                  case EditType.Paste:
                    UpdateCustomChartForCurrentLayout(chartControl, chartControl.Section());
                    break;
                  }
                }
              }
            }
          }
          // Metadata is chosen by edit type: an undo reuses the deleted entry with the same name,
          // and a paste copies the next clipboard entry, so the n-th pasted control receives the
          // n-th cut or copied entry. When the clipboard runs out, or neither case applies, a new
          // ReportControl is used.
          if (_currentEditType == EditType.Undo) {
            foreach (var rc in _deletedControls[UndoManager.UndoCount + 1]) {
              if (rc.Name == arControl.Name) {
                reportControl = rc;
                break;
              }
            }
          } else if (_currentEditType == EditType.Paste) {
            if (_clipboardControls != null) {
              reportControl = GetReportControlFromList(_clipboardControls, ++_clipboardIndex);
              reportControl = (reportControl == null) ? null : new ReportControl(reportControl);
            }
          }
          reportControl = reportControl ?? new ReportControl();
          reportControl.Control = arControl;
          reportSection.Controls.Add(reportControl);
          if (printChartDefault) {
            reportControl.RequiredOption = "PrintCharts";
          }
        }
      }
    }

    /// <summary>
    /// Returns null once index reaches the list length, for example index 2 of a two-entry list.
    /// </summary>
    private static ReportControl GetReportControlFromList(List<ReportControl> controls, int index) {
      return index < controls.Count ? controls[index] : null;
    }

    /// <summary>
    /// Prepares metadata before the designer cuts, copies or deletes selected controls, and returns
    /// false to cancel. Subreports in the custom format designer are refused; the user is only told
    /// why for invoice or statement layouts or for a multiple selection. A delete is refused when
    /// ValidateSelectedForDeletion gives a reason. Deleted entries are saved in reverse selection
    /// order under the next undo count, and cut or copied entries replace the clipboard snapshot in
    /// selection order.
    /// </summary>
    private bool HandleControlAction(int selectionCount, bool isCutOrDelete, bool isCutOrCopy) {
      if (IsSubReportSelectedInCustomFormatDesigner()) {
        if (ReportDefinition.IsInvoiceOrStatement(_customLayout.ReportType)) {
          ReportUtility.ShowInformationMessageBox(FindForm(), DesignStrings.Error_SubreportAddRemoveWithWizard);
        }
        else if (Selection.Count > 1) {
          ReportUtility.ShowInformationMessageBox(FindForm(), DesignStrings.Error_SubreportAddRemoveNotAllowed);  
        }
        return false;
      }
      if (isCutOrDelete) {
        var reason = ValidateSelectedForDeletion();
        if (reason != null) {
          ReportUtility.ShowErrorMessageBox(FindForm(), reason);
          return false;
        }
        var deletedControls = new List<ReportControl>();
        for (int i = selectionCount - 1; i >= 0; i--) {
          deletedControls.Add(_customLayout.GetReportControl(Selection[i] as ARControl));
        }
        _deletedControls[UndoManager.UndoCount + 1] = deletedControls;
      }
      if (isCutOrCopy) {
        _clipboardControls = new List<ReportControl>();
        _clipboardIndex = -1;
        for (int i = 0; i < selectionCount; i++) {
          _clipboardControls.Add(_customLayout.GetReportControl(Selection[i] as ARControl));
        }
      }
      return true;
    }
    
    /// <summary>
    /// Returns the section's name if it already contains contains, otherwise the name with replace
    /// swapped for contains. For example, "GroupHeader1" with ("Footer", "Header") gives
    /// "GroupFooter1", and with ("Header", "Footer") it stays "GroupHeader1".
    /// </summary>
    private static string GetHeaderFooterName(Section arSection, string contains, string replace) {
      return arSection.Name.Contains(contains) ? arSection.Name : arSection.Name.Replace(replace, contains);
    }

    /// <summary>
    /// Maps a context menu item to its designer action; any other sender, including null, gives
    /// DesignerAction_Other.
    /// </summary>
    private DesignerAction GetDesignerAction(object sender) {
      if (sender == _menuItemInsertReportHF) {
        return DesignerAction.InsertReportHF;
      }
      if (sender == _menuItemInsertPageHF) {
        return DesignerAction.InsertPageHF;
      }
      if (sender == _menuItemInsertGroupHF) {
        return DesignerAction.InsertGroupHF;
      }
      if (sender == _menuItemReorderGroups) {
        return DesignerAction.ReorderGroups;
      }
      if (sender == _menuItemCut) {
        return DesignerAction.EditCut;
      }
      if (sender == _menuItemCopy) {
        return DesignerAction.EditCopy;
      }
      if (sender == _menuItemPaste) {
        return DesignerAction.EditPaste;
      }
      if (sender == _menuItemDelete) {
        return DesignerAction.EditDelete;
      }
      if (sender == _menuItemBringToFront) {
        return DesignerAction.BringToFront;
      }
      if (sender == _menuItemSendToBack) {
        return DesignerAction.SendToBack;
      }
      if (sender == _menuItemFormatBorder) {
        return DesignerAction.FormatBorder;
      }
      return DesignerAction_Other;
    }

    private static EditType GetEditType(DesignerAction action) {
      switch (action) {
      case DesignerAction.EditDelete:
        return EditType.Delete;
      case DesignerAction.EditCut:
        return EditType.Cut;
      case DesignerAction.EditCopy:
        return EditType.Copy;
      case DesignerAction.EditPaste:
        return EditType.Paste;
      case DesignerAction.EditUndo:
        return EditType.Undo;
      case DesignerAction.EditRedo:
        return EditType.Redo;
      default:
        return EditType.Other;
      }
    }

    /// <summary>
    /// Loads an embedded image from the Images resource folder of this assembly, adding a .gif or
    /// .png extension; it returns null when no resource has that name.
    /// </summary>
    internal static Image GetDesignImage(string imageName, bool isGif) {
      imageName = "TelveTro.Practice.Reports.Design.Images." + imageName + (isGif ? ".gif" : ".png");
      Assembly assembly = typeof(CustomDesigner).Assembly;
      var stream = assembly.GetManifestResourceStream(imageName);
      return stream == null ? null : Image.FromStream(stream);
    }

    internal PracticeReportMinimalEngine FormulaEngine {
      get { return _formulaEngine; }
    }

    public CustomReportLayout CustomLayout {
      get { return _customLayout; }
    }

    /// <summary>
    /// Replaces the designer's report with an empty ActiveReport only when some section still holds
    /// controls; otherwise it does nothing. The report object is left selected. Undo history is
    /// cleared and the handlers are reattached except for a subreport layout in a custom format
    /// designer that is not the current layout designer.
    /// </summary>
    public void ClearReport() {
      if (Report.Sections.Cast<Section>().Any(section => section.Controls.Count > 0)) {
        bool isCurrentLayoutDesigner = _isCustomFormatDesigner && ((CustomFormatDesigner)this).IsCurrentLayoutDesigner;
        if (isCurrentLayoutDesigner) {
          ReportExtensionReflectionMethods.DisableReportDesignerCommandProcessorTimer(this);
        }
        // LockControls is saved and restored because assigning a new Report would otherwise lose
        // the current setting.
        var lockControls = LockControls;  // Needed for IT328718: set LockControls false-true at possibly the load of the first report.
        Report = new ActiveReport();  // Note: ReportWizard may have accessed the current report, even though its ui is not visible.
        LockControls = lockControls;
        SelectSingleObject(Report);
        if (isCurrentLayoutDesigner || !_customLayout.IsSubReport || !_isCustomFormatDesigner) {
          // Removing before adding leaves exactly one subscription of this handler, however often
          // ClearReport runs.
          UndoManager.Changed -= CustomDesigner_UndoManager_Changed;  // For IT328483
          UndoManager.Changed += CustomDesigner_UndoManager_Changed;
          UndoManager.Clear();
          this.DesignerSurface().PreviewKeyDown -= DesignerSurface_PreviewKeyDown;  // For IT328500.
          this.DesignerSurface().PreviewKeyDown += DesignerSurface_PreviewKeyDown;
        }
      }
    }

    /// <summary>
    /// Must be called before the designer handles any edit: the layout, the formula engine and the
    /// property grid are used unchecked by the handlers below.
    /// </summary>
    public void LoadLayout(CustomReportLayout customLayout, PracticeReportMinimalEngine formulaEngine, PropertyGrid propertyGrid) {
      _customLayout = customLayout;
      _formulaEngine = formulaEngine;
      _propertyGrid = propertyGrid;
    }

    public void SubscribeToDoubleClick(bool subscribe) {
      if (subscribe) {
        DoubleClick += CustomDesigner_DoubleClick;
      }
      else {
        DoubleClick -= CustomDesigner_DoubleClick;
      }
    }

    /// <summary>
    /// Opens an editor for the selection: the chart wizard for a single chart, the image chooser
    /// when every selected control is a Picture, or the formula editor when every one is a TextBox.
    /// Mixed selections, sections and the report itself open nothing. A selected object that is not
    /// a control throws NotSupportedException.
    /// </summary>
    private void CustomDesigner_DoubleClick(object sender, EventArgs e) {
      if (IsSectionSelected() || IsReportSelected()) {
        return;
      }

      // Use Shift or Control keypress to invoke RTF editor Field button by CustomFormatDesigner.
      if (ReportUtility.PressingTheShiftKey || ReportUtility.PressingTheControlKey) {
        // The break leaves only the inner loop, so later sections are still searched and each rich
        // text box found in edit mode becomes the selection in turn.
        foreach (Section arSection in Report.Sections) {
          foreach (ARControl arControl in arSection.Controls) {
            if (SelectedSingleRichTextBoxInEditMode(arControl)) {
              break;
            }
          }
        }
        return;
      }

      ChartControl arChart = GetSingleSelectedChartControl();
      if (arChart != null && _fieldSelectionTree != null) {
        if (WizardChartManager.ShowWizardForm(arChart, this, _fieldSelectionTree, false)) {
          HandleEdit();
        }
        return;
      }

      var pictureList = new List<Picture>();
      var imageList = new List<ReportControl>();
      var textBoxList = new List<TextBox>();
      var numSelectedControls = Selection.Count;
      for (var i = 0; i < numSelectedControls; i++) {
        var selectedControl = Selection[i] as ARControl;
        if (selectedControl == null) {
          throw new NotSupportedException();
        }
        // In a multiple selection, a rich text box in edit mode takes the selection alone and no
        // editor opens.
        if (numSelectedControls > 1 && SelectedSingleRichTextBoxInEditMode(selectedControl)) {
          return;
        }
        var reportControl = _customLayout.GetReportControl(selectedControl);
        if (reportControl.ControlType == ReportControlType.Image) {
          pictureList.Add((Picture)selectedControl);
          imageList.Add(reportControl);
        } else if (reportControl.ControlType == ReportControlType.TextBox) {
          textBoxList.Add((TextBox)selectedControl);
        }
      }
      if (pictureList.Count == numSelectedControls) {
        EditPictureSelections(pictureList, imageList);
      }
      else if (textBoxList.Count == numSelectedControls) {
        EditTextBoxSelections(textBoxList);
      }
    }

    private bool SelectedSingleRichTextBoxInEditMode(ARControl arControl) {
      var richTextBox = arControl as RichTextBox;
      if (richTextBox != null && richTextBox.InEditMode()) {
        SelectSingleObject(richTextBox);
        return true;
      }
      return false;
    }

    /// <summary>
    /// The chosen image is applied only when ChooseImage confirms. Each picture gets its own clone,
    /// so no two controls share one Image instance.
    /// </summary>
    private void EditPictureSelections(List<Picture> pictureList, List<ReportControl> imageList) {
      Image combinedImage;
      if (DesignerControlPicture.ChooseImage(imageList, out combinedImage)) {
        foreach (var picture in pictureList) {
          picture.Image = (Image)combinedImage.Clone();
        }
        HandleEdit();
      }
    }

    /// <summary>
    /// The values from the editor are applied to every selected text box and its metadata only when
    /// the form is confirmed.
    /// </summary>
    private void EditTextBoxSelections(List<TextBox> textBoxList) {
      var data = new FormulaEditorData();
      if (DesignerFormulaEditorForm.Show(FormulaEditType.EditTextBox, data, this, new DesignerFormulaEditorForm.ReportControlInfo(textBoxList))) {
        foreach (var textBox in textBoxList) {
          data.SetNewValues(textBox, _customLayout.GetReportControl(textBox), _formulaEngine);
        }
        HandleEdit();
      }
    }

    /// <summary>
    /// Callback that refreshes the property grid of the hosting form after an undo restores
    /// controls or sections; it may be null.
    /// </summary>
    public MethodInvoker UpdateDesignerPropertyGrid { get; set; }

    /// <summary>
    /// Refreshes the property grid and the designer, and marks a custom format layout as changed.
    /// </summary>
    private void HandleEdit() {
      _propertyGrid.Refresh();
      SetDirtyCustomFormatDesigner();
      // IT328630: If DataDefinition selected the updated text does not automatically update TextBox.SetNewValues() underlines.
      Refresh();
    }

    /// <summary>
    /// Clears the clipboard when paste is available. If querying paste availability throws
    /// ExternalException, the clipboard is cleared anyway.
    /// </summary>
    public void ClearControlsFromClipboard() {
      bool isCutOrCopyEnabled;
      try {
        isCutOrCopyEnabled = QueryActionEnabled(DesignerAction.EditPaste);
      }
      catch (ExternalException) {
        isCutOrCopyEnabled = true;
      }
      if (isCutOrCopyEnabled) {
        ClearClipboard();
      }
    }

    /// <summary>
    /// Called after a selection change: a single chart no longer attached to a parent is replaced
    /// by the Detail section, and a pending cut or delete moves the selection to the report once.
    /// </summary>
    public void ValidateSelectionChanged() {
      // 328775
      var arChart = GetSingleSelectedChartControl();
      if (arChart != null && arChart.Parent == null) {
        SelectDetailSection();
      }
      // 328862
      else if (_selectReportAfterCutOrDelete) {
        _selectReportAfterCutOrDelete = false;
        SelectSingleObject(Report);
      }
    }

    /// <summary>
    /// Keeps a multiple selection uniform. When it holds no controls, only the first selected
    /// section stays selected. When it mixes controls with other objects, only the controls stay
    /// selected, the first one as primary. When every selected object is a control, nothing
    /// changes.
    /// </summary>
    private void CustomDesigner_SelectionChanged() {
      int colcnt = Selection.Count;
      if (colcnt < 2) {
        return;
      }

      Section primarySection = null;
      var arControls = new List<ARControl>();
      for (int i = 0; i < colcnt; i++) {
        var arControl = Selection[i] as ARControl;
        if (arControl != null) {
          arControls.Add(arControl);
        }
        else {
          var section = Selection[i] as Section;
          if (section != null && primarySection == null) {
            primarySection = section;
          }
        }
      }

      var arControlCount = arControls.Count;
      if (arControlCount == 0) {
        SelectSingleObject(primarySection);
        return;
      }
      if (arControlCount != colcnt) {
        SelectSingleObject(arControls[0]);
        for (int i = 1; i < arControlCount; i++) {
          Selection.Select(arControls[i], true);
        }
      }
    }

    /// <summary>
    /// Shows the reason returned by ValidateTextWithFormulas inside errorMessage and returns false;
    /// it returns true when the text is valid.
    /// </summary>
    public bool ValidateTextWithFormulas(string rawText, string errorMessage) {
      string invalidReason = ValidateTextWithFormulas(rawText);
      if (invalidReason != null) {
        ReportUtility.ShowErrorMessageBox(FindForm(), PracticeFormula.FormatError(errorMessage, invalidReason, Formatter.CurrentUICulture));
        return false;
      }
      return true;
    }

    internal string ValidateTextWithFormulas(string rawText) {
      return _customLayout.ValidateTextWithFormulas(rawText, _formulaEngine);
    }

    /// <summary>
    /// Cancels the designer's built-in context menu so that only the ContextMenu assigned in OnLoad
    /// appears.
    /// </summary>
    private static void CustomDesigner_ContextMenuOpen(object sender, ContextMenuOpenArgs eArgs) {
      eArgs.Cancel = true;
    }

    /// <summary>
    /// Adjusts the menu to the selection before it opens. An empty selection, or the report, is
    /// replaced by the Detail section, so section rules then apply. Insert and reorder items appear
    /// only for sections in the base designer. Cut and copy are hidden for sections and for
    /// subreports in the custom format designer, delete is hidden for custom format sections and
    /// subreports, and paste is always shown. Only visible items have their Enabled state queried.
    /// </summary>
    private void ContextMenu_Popup(object sender, EventArgs e) {
      if (Selection.Count == 0 || IsReportSelected()) {
        SelectDetailSection();
      }
      var isSection = IsSectionSelected();
      var isSectionCFD = isSection && _isCustomFormatDesigner;
      var isSubReportSelected = IsSubReportSelectedInCustomFormatDesigner();
      _menuItemInsert.Visible = isSection && !_isCustomFormatDesigner;
      _menuItemReorderGroups.Visible = isSection && !_isCustomFormatDesigner;
      _menuItemSeperatorLine1.Visible = isSection && !_isCustomFormatDesigner;
      _menuItemCut.Visible = !(isSection || isSubReportSelected);
      _menuItemCopy.Visible = !(isSection || isSubReportSelected);
      _menuItemPaste.Visible = true;
      _menuItemDelete.Visible = !(isSectionCFD || isSubReportSelected);
      _menuItemSeperatorLine3.Visible = !isSection;
      _menuItemBringToFront.Visible = !isSection;
      _menuItemSendToBack.Visible = !isSection;
      _menuItemSeperatorLine4.Visible = !isSection;
      _menuItemFormatBorder.Visible = !isSection;

      if (_menuItemInsert.Visible) {
        _menuItemInsertReportHF.Enabled = QueryActionEnabled(DesignerAction.InsertReportHF);
        _menuItemInsertPageHF.Enabled = QueryActionEnabled(DesignerAction.InsertPageHF);
        _menuItemInsertGroupHF.Enabled = QueryActionEnabled(DesignerAction.InsertGroupHF);
        _menuItemReorderGroups.Enabled = QueryActionEnabled(DesignerAction.ReorderGroups);
      }
      _menuItemPaste.Enabled = QueryActionEnabled(DesignerAction.EditPaste);
      _menuItemDelete.Enabled = QueryActionEnabled(DesignerAction.EditDelete);
      if (_menuItemFormatBorder.Visible) {
        _menuItemCut.Enabled = QueryActionEnabled(DesignerAction.EditCut);
        _menuItemCopy.Enabled = QueryActionEnabled(DesignerAction.EditCopy);
        _menuItemBringToFront.Enabled = QueryActionEnabled(DesignerAction.BringToFront);
        _menuItemSendToBack.Enabled = QueryActionEnabled(DesignerAction.SendToBack);
        _menuItemFormatBorder.Enabled = QueryActionEnabled(DesignerAction.FormatBorder);
      }
    }

    /// <summary>
    /// Performs or prepares a menu or keyboard edit. A key press arrives with a null sender and
    /// PreviewKeyDownEventArgs, is mapped to its menu item through _currentEditType, and returns
    /// after the bookkeeping, because the designer carries out the key itself. A menu click also
    /// calls ExecuteAction. A sender with no mapped action throws NotSupportedException.
    /// </summary>
    private void ContextMenu_MenuItem_Click(object sender, EventArgs e) {
      var isDesignerKeyPress = (sender == null && (e is PreviewKeyDownEventArgs));
      if (isDesignerKeyPress) {
        if (_currentEditType == EditType.Delete) {
          sender = _menuItemDelete;
        }
        else if (_currentEditType == EditType.Cut) {
          sender = _menuItemCut;
        }
        else if (_currentEditType == EditType.Copy) {
          sender = _menuItemCopy;
        }
        else if (_currentEditType == EditType.Paste) {
          sender = _menuItemPaste;
        }
        else {
          sender = null;
        }
      }
      var action = GetDesignerAction(sender);
      if (action == DesignerAction_Other) {
        throw new NotSupportedException();
      }
      if (!QueryActionEnabled(action)) {
        return;
      }

      _currentEditType = GetEditType(action);
      var selectionCount = Selection.Count;
      var isDelete = (_currentEditType == EditType.Delete);
      var isCutOrDelete = (_currentEditType == EditType.Cut) || isDelete;
      var isCutOrCopy = (_currentEditType == EditType.Cut || _currentEditType == EditType.Copy);
      if ((isCutOrCopy || isDelete) && selectionCount > 0) {
        var isSectionSelected = IsSectionSelected();
        // Cut, copy and delete are ignored when the report is selected; cut and copy are ignored
        // for a section, and delete is ignored for the Detail section.
        if (IsReportSelected() || (isSectionSelected && isCutOrCopy) || (isDelete && Selection[0] is Detail)) {
          return;
        }
        if (isSectionSelected) {
          if (_isCustomFormatDesigner) {
            return;
          }
          var arSection = (Section)Selection[0];
          // Deleting a section removes its header and footer together, so the metadata of both is
          // saved for a later undo; for example, a selected "PageFooter" saves "PageHeader" and
          // "PageFooter".
          var headerName = GetHeaderFooterName(arSection, "Header", "Footer");
          var footerName = GetHeaderFooterName(arSection, "Footer", "Header");
          var removeSections = new List<ReportSection> { _customLayout.Sections[headerName], _customLayout.Sections[footerName] };
          _deletedSections[UndoManager.UndoCount + 1] = removeSections;
        }
        else if (!HandleControlAction(selectionCount, isCutOrDelete, isCutOrCopy)) {
          return;
        }
      }

      // Set before the early return for key presses, so keyboard cuts and deletes also move the
      // selection to the report afterwards.
      _selectReportAfterCutOrDelete = isCutOrDelete;

      if (isDesignerKeyPress) {
        return;
      }

      try {
        ExecuteAction(action);
      }
      catch (ExternalException) {
        if (isCutOrCopy) {
          ClearClipboard();
        }
        else {
          throw;
        }
      }
    }

    private static void CustomDesigner_EditModeEntering(object sender, EditModeEnteringEventArgs e) {
      // 328280: eg - v11 editing empty TextBox with double-click breaks designer, v10 double-click goes into full edit mode
      // http://support.activereports.com/forums/940833-build-your-reports/suggestions/345840
      // http://support.activereports.com/forums/940934-build-your-reports/suggestions/1172162
      if (e.Control is TextBox) {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Vetoes designer changes the layout cannot represent. Creation is refused when Control is
    /// held while no tracked edit is in progress, for subreports in the custom format designer, and
    /// for charts in sections that ChartsNotAllowedMessage rejects, with that message shown. Moves
    /// between sections are refused, deletes are refused when subreport or text box validation
    /// fails, and section deletes are refused in the custom format designer.
    /// </summary>
    private void CustomDesigner_LayoutChanging(object sender, LayoutChangingArgs e) {
      switch (e.Type) {
      case LayoutChangeType.Create:
        if (_currentEditType != EditType.Paste && _currentEditType == EditType.Other && ReportUtility.PressingTheControlKey) {
          e.AllowChange = false;
        }
        else if (e.NewValue is SubReport && _isCustomFormatDesigner) {
          e.AllowChange = false;
        }
        else {
          var newChart = e.NewValue as ChartControl;
          if (newChart != null) {
            var ranges = CustomChartControl.ChartsNotAllowedMessage(_customLayout, Report.Sections[e.NewSectionName]);
            if (ranges != null) {
              ReportUtility.ShowInformationMessageBox(FindForm(), ranges);
              e.AllowChange = false;
            }
          }
        }
        break;
      case LayoutChangeType.Move:
        if (e.OldSectionName != e.NewSectionName) {
          e.AllowChange = false;  // Prevent control dragging into a new section bounds... it disappears... setting e.NewValue doesn't correct it.
        }
        break;
      case LayoutChangeType.Delete:
        if (IsSubReportSelectedInCustomFormatDesigner() || ValidateSelectedForDeletion() != null) {
          e.AllowChange = false;
        }
        break;
      case LayoutChangeType.SectionDelete:
        if (_isCustomFormatDesigner) {
          e.AllowChange = false;
        }
        break;
      }
    }

    /// <summary>
    /// Brings the layout metadata in line with the designer after a change. Undo and redo reports
    /// clear the undo history. Section and control additions create metadata for anything
    /// unmatched, and deletions remove metadata whose name no longer exists in the designer. Every
    /// designer section is expected to have a layout section under the same name.
    /// </summary>
    private void CustomDesigner_LayoutChanged(object sender, LayoutChangedArgs e) {
      switch (e.Type) {
      case LayoutChangeType.Undo:
      case LayoutChangeType.Redo:
        _currentEditType = EditType.None;
        UndoManager.Clear();
        break;
      case LayoutChangeType.SectionAdd:
        NotSupportedForCustomFormatDesigner("SectionAdd");
        // Records whether this section add came from an undo, so the UndoManager.Changed handler
        // knows to free the stored section list.
        _deletedSectionsUndo = (_currentEditType == EditType.Undo);
        foreach (Section arSection in Report.Sections) {
          HandleSectionAdd(arSection);
        }
        break;
      case LayoutChangeType.SectionDelete:
        // NOTE: cannot 'call CustomFormatDesigner.Save()' here: (*** after code-behind double-click ***) InvalidOperationException: Layout changes are being reported in response to a changed event. This is an illegal operation, external code should not be making changes to a layout during the designer's Changed event.
        NotSupportedForCustomFormatDesigner("SectionDelete");
        // Iterating backwards keeps RemoveAt from shifting entries that have not been checked yet.
        for (int i = _customLayout.Sections.Count - 1; i >= 0; i--) {
          if (Report.Sections[_customLayout.Sections[i].Name] == null) {
            _customLayout.Sections.RemoveAt(i);
          }
        }
        break;
      case LayoutChangeType.Create:
        // Records whether this creation came from an undo, so the UndoManager.Changed handler
        // knows to free the stored control list.
        _deletedControlsUndo = _currentEditType == EditType.Undo;
        foreach (Section arSection in Report.Sections) {
          HandleControlAdd(arSection);
        }
        break;
      case LayoutChangeType.Delete:
        foreach (Section arSection in Report.Sections) {
          var reportSection = _customLayout.Sections[arSection.Name];
          // Removes, walking backwards, each metadata entry that has no designer control with the
          // same name in that section.
          for (int i = reportSection.Controls.Count - 1; i >= 0; i--) {
            bool found = false;
            foreach (ARControl arControl in arSection.Controls) {
              if (reportSection.Controls[i].Name == arControl.Name) {
                found = true;
                break;
              }
            }
            if (!found) {
              reportSection.Controls.RemoveAt(i);
            }
          }
        }
        break;
      case LayoutChangeType.Move:  //   MOVE happens 2x: like drag and drop new controls.
      case LayoutChangeType.Resize:
      case LayoutChangeType.Launch:
      case LayoutChangeType.PageOptions:
      case LayoutChangeType.SelectionChanged:
        break;
      }
    }

    /// <summary>
    /// Finishes the tracked edit once the undo stack reflects it: immediately for delete, cut and
    /// paste, and for undo or redo only when the count dropped by exactly one. A paste resets the
    /// clipboard index so the next paste starts at the first entry. An undo replays the matching
    /// layout change and frees the stored sections or controls, whose key equals the previous undo
    /// count. The counts and the top undo description are then stored for the next call.
    /// </summary>
    private void CustomDesigner_UndoManager_Changed(object sender, EventArgs e) {
      if (_currentEditType == EditType.Delete || _currentEditType == EditType.Cut || _currentEditType == EditType.Paste ||
        (_currentEditType == EditType.Undo && _previousUndoCount == UndoManager.UndoCount + 1) ||
        (_currentEditType == EditType.Redo && _previousRedoCount == UndoManager.RedoCount + 1)) {
        if (_currentEditType == EditType.Paste) {
          _clipboardIndex = -1;
        }
        else if (_currentEditType == EditType.Undo) {
          UndoManager_LayoutChanged();
          if (_deletedSectionsUndo) {
            _deletedSections.Remove(_previousUndoCount);
            _deletedSectionsUndo = false;
          }
          else if (_deletedControlsUndo) {
            _deletedControls.Remove(_previousUndoCount);
            _deletedControlsUndo = false;
          }
        }
        _currentEditType = EditType.None;
      }
      _previousUndoCount = UndoManager.UndoCount;
      _previousRedoCount = UndoManager.RedoCount;
      _previousUndoDesc = _previousUndoCount > 0 ? UndoManager.UndoDescription(_previousUndoCount - 1) : null;
    }

    // 328621: CustomFormatOption.PrintCharts => CustomChart* meta-data not updated by LayoutChanged with how EditType.Undo currently occurs.
    private void UndoManager_LayoutChanged() {
      if (_previousUndoDesc == "Deleting Controls") {
        CustomDesigner_LayoutChanged(this, new LayoutChangedArgs(LayoutChangeType.Create));
        if (UpdateDesignerPropertyGrid != null) {
          UpdateDesignerPropertyGrid();
        }
      }
      else if (_previousUndoDesc == "Delete Section") {
        CustomDesigner_LayoutChanged(this, new LayoutChangedArgs(LayoutChangeType.SectionAdd));
        if (UpdateDesignerPropertyGrid != null) {
          UpdateDesignerPropertyGrid();
        }
      }
      else if (_previousUndoDesc == "Edit Paste" || _previousUndoDesc == "Creating ChartControl" || _previousUndoDesc == "Creating Label" ||
        _previousUndoDesc == "Creating Line" || _previousUndoDesc == "Creating Picture" || _previousUndoDesc == "Creating RichTextBox" ||
        _previousUndoDesc == "Creating Shape" || _previousUndoDesc == "Creating TextBox") {
        CustomDesigner_LayoutChanged(this, new LayoutChangedArgs(LayoutChangeType.Delete));
      }
      else if (_previousUndoDesc == "Insert Group Header/Footer" || _previousUndoDesc == "Insert Page Header/Footer" || _previousUndoDesc == "Insert Report Header/Footer") {
      CustomDesigner_LayoutChanged(this, new LayoutChangedArgs(LayoutChangeType.SectionDelete));
      }
    }

    /// <summary>
    /// Undo description of the top undo entry at the previous UndoManager.Changed call, which is
    /// the action an undo reverses.
    /// </summary>
    private string _previousUndoDesc;  

    /// <summary>
    /// Depends on the report having a section named "Detail".
    /// </summary>
    private void SelectDetailSection() {
      Selection.Select(Report.Sections["Detail"]);
    }

    /// <summary>
    /// Clearing first makes the given object the only selection.
    /// </summary>
    private void SelectSingleObject(object selectedObject) {
      Selection.Clear();
      Selection.Select(selectedObject);
    }

    private ChartControl GetSingleSelectedChartControl() {
      return Selection.Count == 1 ? Selection[0] as ChartControl : null;
    }

    /// <summary>
    /// Runs the same key mapping as ProcessCmdKey. A swallowed Ctrl+Y also clears undo history. An
    /// accepted cut, copy, paste or delete goes through ContextMenu_MenuItem_Click with a null
    /// sender for its bookkeeping.
    /// </summary>
    private void DesignerSurface_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
      if (SetCurrentEditType(e.KeyData)) {
        if (_currentEditType == EditType.Redo) {
          UndoManager.Clear();
        }
        _currentEditType = EditType.None;
      }
      else if (_currentEditType == EditType.Delete || _currentEditType == EditType.Cut || _currentEditType == EditType.Copy || _currentEditType == EditType.Paste) {
        ContextMenu_MenuItem_Click(null, e);
      }
    }

    /// <summary>
    /// Drops both the system clipboard contents and the metadata snapshot, so a later paste creates
    /// fresh ReportControl entries.
    /// </summary>
    private void ClearClipboard() {
      Clipboard.Clear();
      _clipboardControls = null;
    }

    /// <summary>
    /// None means no edit is pending; Other marks keys and actions that are not tracked edits.
    /// </summary>
    private enum EditType {
      None,
      Delete,
      Cut,
      Copy,
      Paste,
      Undo,
      Redo,
      Other
    }
  }
}
