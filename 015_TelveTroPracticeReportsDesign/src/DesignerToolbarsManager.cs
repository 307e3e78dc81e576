/*
 * Keeps the report designer's toolbar in step with the designer and pushes toolbar edits back into
 * the report. Clicks and value changes coming from the toolbar are turned into designer actions,
 * or into font, style and color changes on the selected controls or on the text selected in a rich
 * text box being edited. Going the other way, status changes and property-grid edits rebuild the
 * font, size and style combos and enable, disable or check buttons according to the selection. A
 * shared _skipHandleToolValueChanged flag is raised whenever the toolbar is updated from code, so
 * HandleToolValueChanged ignores those updates instead of writing them back to the selection.
 * HandleLayoutLoaded caches the combo tools the refresh methods rely on, so it has to run before
 * the first toolbar refresh.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Design;
using RichTextBox = DataDynamics.ActiveReports.RichTextBox;
using TextBox = DataDynamics.ActiveReports.TextBox;
using Label = DataDynamics.ActiveReports.Label;

namespace TelveTro.Practice.Reports.Design
{
    public class DesignerToolbarsManager
    {

        #region Constructors

        public DesignerToolbarsManager(UltraToolbarsManager toolbarsManager, PropertyGrid propertyGrid)
        {
            _toolbarsManager = toolbarsManager;
            _propertyGrid = propertyGrid;
        }

        #endregion

        #region Properties

        internal UltraToolbarsManager Manager
        {
            get => _toolbarsManager;
            set => _toolbarsManager = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only tools in the "ReportDesign" category are handled. Color pickers apply their color
        /// to the selection, the lock button toggles control locking, "Toolbox..." keys choose what
        /// the next drawn control will be, and any other active tool with a Tag runs the
        /// DesignerAction named by that Tag.
        /// </summary>
        public void HandleToolClick(CustomDesigner designer, Control container, ToolEventArgs e)
        {
            if (e.Tool.SharedProps.Category != "ReportDesign")
            {
                return;
            }

            bool refreshPropertyGrid = false;

            switch (e.Tool.Key)
            {
                case "FormatForeColor":
                case "FormatBackColor":
                case "FormatLineColor":
                    UpdateColorProperty(designer, e.Tool as PopupColorPickerTool);
                    break;

                case "FormatLockControls":
                    // Refreshes the toolbar without the status-change filtering, so every design
                    // button is re-evaluated against the new lock state.
                    designer.LockControls = ((StateButtonTool)e.Tool).Checked;
                    UpdateToolbarCombosAndButtons(designer, container, false);
                    break;

                default:
                    if (designer != null)
                    {
                        if (StringOrdinal.StartsWith(e.Tool.Key, "Toolbox"))
                        {
                            // Strips the 7-character "Toolbox" prefix, e.g. "ToolboxLabel" gives
                            // "Label"; "ToolboxPointer" clears the item instead.
                            designer.ToolBoxItem = e.Tool.Key.Substring(7) == "Pointer" ? null : e.Tool.Key.Substring(7);
                        }
                        else if (e.Tool.IsActiveTool)
                        {
                            // Reads the tool from the manager's Tools collection by key and uses
                            // that instance's Tag and checked state.
                            ToolBase tool = _toolbarsManager.Tools[e.Tool.Key];
                            if (tool.Tag != null)
                            {
                                DesignerAction action = GetDesignerAction(tool);
                                // A DesignerAction whose name begins with "Format" may change
                                // properties that the grid is showing, so the grid is refreshed
                                // after it runs.
                                refreshPropertyGrid = StringOrdinal.StartsWith(action.ToString(), "Format");
                                FontStyle fontStyle = action == DesignerAction.UnderlineFont ? FontStyle.Underline : action == DesignerAction.ItalicFont ? FontStyle.Italic : action == DesignerAction.BoldFont ? FontStyle.Bold : FontStyle.Regular;
                                if (fontStyle != FontStyle.Regular)
                                {
                                    RichTextBox richTextBox = designer.GetRichTextBoxInEditMode();
                                    if (richTextBox?.SelectionFont != null)
                                    {
                                        var stateButtonTool = (StateButtonTool)tool;
                                        // If toggling this style is not valid for the selected
                                        // text's font, the button's checked state is turned back
                                        // and the method returns early. The action is not run and
                                        // the property grid is not refreshed.
                                        if (!DrawingTools.IsValidFontStyleToggle(richTextBox.SelectionFont, fontStyle, stateButtonTool.Checked))
                                        {
                                            stateButtonTool.Checked = !stateButtonTool.Checked;
                                            return;
                                        }
                                    }
                                }
                                designer.ExecuteAction(action);
                                if (action == DesignerAction.ReportSettings)
                                {
                                    // Report settings can change the style sheet and the lock
                                    // state, so the style list and the lock button are loaded
                                    // again.
                                    HandleLayoutLoaded(designer);
                                    refreshPropertyGrid = true;
                                }

                                // Only justification actions change anything here; it keeps the
                                // four justify buttons behaving as one group.
                                SetStateButtonToolChecked(action);
                            }
                        }
                    }
                    break;
            }

            if (e.Tool is StateButtonTool || refreshPropertyGrid)
            {
                _propertyGrid.Refresh();
            }
        }

        /// <summary>
        /// Applies a combo or color picker change to the designer. Updates made from code are
        /// skipped while _skipHandleToolValueChanged is set. Empty combo text is ignored, and
        /// UpdateToolbarComboBox leaves the text empty when the selection holds mixed values.
        /// </summary>
        public void HandleToolValueChanged(CustomDesigner designer, ToolEventArgs e)
        {
            if (_skipHandleToolValueChanged)
            {
                return;
            }

            if (e.Tool is ComboBoxTool comboBox)
            {
                string text = comboBox.Text;
                if (text.Length > 0)
                {
                    switch (e.Tool.Key)
                    {
                        case "FormatFonts":
                            // A null size keeps each font's current size, and a null name in the
                            // next case keeps each font's current name.
                            SetFont(designer, text, null);
                            break;

                        case "FormatFontSize":
                            SetFont(designer, null, text);
                            break;

                        case "FormatClassName":
                            SetStyle(designer, text);
                            break;
                    }

                    RefreshDesigner(designer);
                }
            }
            else if (e.Tool is PopupColorPickerTool colorPicker)
            {
                UpdateColorProperty(designer, colorPicker);
            }

            _propertyGrid.Refresh();
        }

        /// <summary>
        /// Empties the font name and font size combos of the given manager; it does not touch any
        /// state of an instance.
        /// </summary>
        public static void ClearReportDesignerTools(UltraToolbarsManager toolbarsManager)
        {
            ((ReportDesignerFontListTool)toolbarsManager.Tools["FormatFonts"]).Clear();
            ((ReportDesignerComboBoxTool)toolbarsManager.Tools["FormatFontSize"]).Clear();
        }

        /// <summary>
        /// Called when a layout is loaded and again after report settings change. On the first call
        /// it caches the four tools, using _lockControlsTool being null as the sign they have not
        /// been cached yet, because all four are assigned together. It then rebuilds the style
        /// combo from the report's style sheet in sheet order.
        /// </summary>
        public void HandleLayoutLoaded(Designer designer)
        {
            if (_lockControlsTool == null)
            {
                _fontListTool = ((ReportDesignerFontListTool)_toolbarsManager.Tools["FormatFonts"]);
                _fontSizeTool = ((ReportDesignerComboBoxTool)_toolbarsManager.Tools["FormatFontSize"]);
                _styleListTool = ((ComboBoxTool)_toolbarsManager.Tools["FormatClassName"]);
                _lockControlsTool = ((StateButtonTool)_toolbarsManager.Tools["FormatLockControls"]);
            }

            _lockControlsTool.Checked = designer.LockControls;

            _styleListTool.ValueList.ValueListItems.Clear();
            for (int i = 0; i < designer.Report.StyleSheet.Count; i++)
            {
                _styleListTool.ValueList.ValueListItems.Add(designer.Report.StyleSheet[i].Name);
            }
        }

        /// <summary>
        /// Status changes are refreshed with filtering: combos are updated only while a rich text
        /// box is in edit mode, and only tagged buttons are updated.
        /// </summary>
        public void HandleStatusChanged(CustomDesigner designer, Control container)
        {
            UpdateToolbarCombosAndButtons(designer, container, true);
        }

        public void RefreshToolbar(CustomDesigner designer, Control container, PropertyValueChangedEventArgs e)
        {
            // A null event or one without a property descriptor gives no name, which makes the
            // refresh unconditional.
            string name = e == null || e.ChangedItem.PropertyDescriptor == null ? null : e.ChangedItem.PropertyDescriptor.Name;
            // Any other property change refreshes the toolbar only when it is one of the
            // properties the toolbar shows.
            if (string.IsNullOrEmpty(name) || name == "Font" || name == "Style" || name == "BackColor" || name == "ForeColor" || name == "LineColor" || name == "Alignment")
            {
                UpdateToolbarCombosAndButtons(designer, container, false);
            }
        }

        #endregion

        #region Private Methods

        private void UpdateToolbarCombosAndButtons(CustomDesigner designer, Control container, bool handleStatusChanged)
        {
            // Suspending layout groups the many tool updates that follow into a single layout pass
            // on the container.
            container.SuspendLayout();

            RichTextBox richTextBoxInEditMode = designer?.GetRichTextBoxInEditMode();

            // Without the status-change filter the combos are always refreshed; with it, they are
            // refreshed only while rich text is being edited.
            if (!handleStatusChanged || richTextBoxInEditMode != null)
            {
                UpdateToolbarCombos(designer, richTextBoxInEditMode);
            }

            UpdateToolbarButtons(designer, richTextBoxInEditMode, handleStatusChanged);

            container.ResumeLayout();
        }

        /// <summary>
        /// Shows a combo's value only when the selection agrees on it. With one distinct value that
        /// value is shown; with several the text is cleared; with none the combo is disabled. For
        /// example, two text boxes in Arial at sizes 10 and 12 give "Arial" in the font combo and a
        /// blank size combo.
        /// </summary>
        private void UpdateToolbarComboBox(string comboKey, ArrayList valueList)
        {
            try
            {
                // Raised so that setting Text below is not handled as a user edit that would be
                // applied back to the selection.
                _skipHandleToolValueChanged = true;

                var comboBoxTool = (ComboBoxTool)_toolbarsManager.Tools[comboKey];
                comboBoxTool.Text = valueList.Count == 1 ? (string)valueList[0] : string.Empty;
                comboBoxTool.SharedProps.Enabled = valueList.Count >= 1;
            }
            finally
            {
                _skipHandleToolValueChanged = false;
            }
        }

        /// <summary>
        /// Collects the distinct font names, sizes and style names of whatever is selected and
        /// hands each list to UpdateToolbarComboBox. With no designer all three lists stay empty,
        /// so all three combos end up disabled.
        /// </summary>
        private void UpdateToolbarCombos(CustomDesigner designer, RichTextBox richTextBoxInEditMode)
        {
            var fontList = new ArrayList();
            var fontSizeList = new ArrayList();
            var styleList = new ArrayList();

            if (designer != null)
            {
                // Relies on HandleLayoutLoaded having cached these tools first.
                // SetRichTextDesignTimeIsActive is passed as the callback these tools are given.
                _fontListTool.Update(richTextBoxInEditMode, SetRichTextDesignTimeIsActive);
                _fontSizeTool.Update(richTextBoxInEditMode, SetRichTextDesignTimeIsActive);

                var richTextBox = richTextBoxInEditMode;
                if (richTextBox != null)
                {
                    // A selection of 0 or 1 character is read from SelectionFont directly. Longer
                    // selections are walked one character at a time on a copy, so a mixed
                    // selection adds every font it contains.
                    if (richTextBox.SelectionLength < 2)
                    {
                        // Rich text has no ClassName here, so the style list stays empty and the
                        // style combo is disabled while editing rich text.
                        UpdateArrayLists(fontList, fontSizeList, styleList, richTextBox.SelectionFont, null);
                    }
                    else
                    {
                        using (var richTextCopy = new System.Windows.Forms.RichTextBox())
                        {
                            ProcessRichText(richTextBox, richTextCopy, delegate { UpdateArrayLists(fontList, fontSizeList, styleList, richTextCopy.SelectionFont, null); });
                        }
                    }
                }
                else
                {
                    // Only TextBox, Label and CheckBox add values; other selected objects leave
                    // the lists unchanged.
                    for (int i = 0; i < designer.Selection.Count; i++)
                    {
                        object selection = designer.Selection[i];

                        if (selection is TextBox textBox)
                        {
                            UpdateArrayLists(fontList, fontSizeList, styleList, textBox.Font, textBox.ClassName);
                        }
                        else if (selection is Label label)
                        {
                            UpdateArrayLists(fontList, fontSizeList, styleList, label.Font, label.ClassName);
                        }
                        else if (selection is DataDynamics.ActiveReports.CheckBox checkBox)
                        {
                            UpdateArrayLists(fontList, fontSizeList, styleList, checkBox.Font, checkBox.ClassName);
                        }
                    }
                }
            }

            UpdateToolbarComboBox("FormatFonts", fontList);
            UpdateToolbarComboBox("FormatFontSize", fontSizeList);
            UpdateToolbarComboBox("FormatClassName", styleList);
        }

        /// <summary>
        /// Sets the enabled and checked state of the ReportDesign buttons. The designer's own
        /// answer for each tool's action comes first, then the selection-size minimums, then the
        /// color-picker rules.
        /// </summary>
        private void UpdateToolbarButtons(CustomDesigner designer, RichTextBox richTextBoxInEditMode, bool handleStatusChanged)
        {
            bool haveDesigner = designer != null;

            int selectionCount = haveDesigner ? designer.Selection.Count : 0;
            // Selection-size thresholds used for alignment, spacing and sizing tools.
            bool controlMinimum3 = selectionCount > 2;
            bool controlMinimum2 = selectionCount > 1;
            // A single selected object counts only when it is an ARControl, so a lone selected
            // object of any other kind does not enable the single-control tools.
            bool controlMinimum1 = selectionCount > 1 || (selectionCount == 1 && haveDesigner && designer.Selection[0] is ARControl);

            foreach (ToolBase tool in _toolbarsManager.Tools)
            {
                bool hasTag = tool.Tag != null;

                if (tool.SharedProps.Category == "ReportDesign" &&
                    !StringOrdinal.StartsWith(tool.Key, "FileAddDocument") &&
                    !(tool is ComboBoxTool) &&
                    (hasTag || !handleStatusChanged))
                {
                    if (haveDesigner)
                    {
                        // Charts are not offered in subreports, and the format wizard is not
                        // offered for standard layouts.
                        if ((tool.Key == "ToolboxChart" && designer.CustomLayout.IsSubReport) ||
                            (tool.Key == "FormatFormatWizard" && ReportDefinition.IsStandardLayout(designer.CustomLayout.ReportType)))
                        {
                            tool.SharedProps.Enabled = false;
                            continue;
                        }
                    }

                    // Tools without a Tag are enabled exactly when a designer exists, subject to
                    // the selection thresholds applied below.
                    bool isEnabled = haveDesigner;
                    if (isEnabled && hasTag)
                    {
                        DesignerAction action = GetDesignerAction(tool);
                        isEnabled = designer.QueryActionEnabled(action);

                        if (selectionCount > 0)
                        {
                            if (action == DesignerAction.SendToBack ||
                                action == DesignerAction.BringToFront ||
                                action == DesignerAction.ShowFormatWizard)
                            {
                                // These must be enabled if a control is selected!
                                isEnabled = true;
                            }
                        }

                        var stateButtonTool = tool as StateButtonTool;
                        if (stateButtonTool != null)
                        {
                            stateButtonTool.Checked = designer.QueryActionChecked(action);
                        }
                    }

                    // This can only narrow isEnabled, so a tool the designer turned off stays off.
                    SetToolSharedPropsEnabled(tool, isEnabled, controlMinimum1, controlMinimum2, controlMinimum3);
                    // Color pickers are only looked at once enabled, and an enabled tool implies a
                    // designer, so designer is not null inside the call.
                    if (tool.SharedProps.Enabled)
                    {
                        UpdatePopupColorPickerTool(designer, richTextBoxInEditMode, tool);
                    }
                }
            }
        }

        /// <summary>
        /// Shows on a color picker the color of the first selected object that has the matching
        /// property, and enables the picker only if some selected object qualifies. The property
        /// name comes from the key, e.g. "FormatForeColor" gives "ForeColor".
        /// </summary>
        private void UpdatePopupColorPickerTool(CustomDesigner designer, RichTextBox richTextBoxInEditMode, ToolBase tool)
        {
            if (tool is PopupColorPickerTool colorPicker)
            {
                string propertyName = colorPicker.Key.Replace("Format", string.Empty);
                bool gotColor = false;
                bool gotControl = false;

                for (int i = 0; i < designer.Selection.Count; i++)
                {
                    object selectedControl = designer.Selection[i];
                    PropertyInfo propertyInfo = selectedControl.GetType().GetProperty(propertyName);
                    if (propertyInfo != null)
                    {
                        // A non-rich-text control always qualifies. A RichTextBox counts for
                        // BackColor only when not being edited, and for ForeColor only while it is
                        // being edited.
                        if (!(selectedControl is RichTextBox) || (richTextBoxInEditMode == null && colorPicker.Key == "FormatBackColor") || (richTextBoxInEditMode != null && colorPicker.Key == "FormatForeColor"))
                        {
                            gotControl = true;
                        }

                        if (!gotColor)
                        {
                            try
                            {
                                // Keeps the picker's change event from writing this color back to
                                // every selected control.
                                _skipHandleToolValueChanged = true;
                                Color colorValue = (Color)propertyInfo.GetValue(selectedControl, null);
                                // Rebuilds the color as a known, named or plain ARGB color, so the
                                // picker receives a value of the same kind as the stored one.
                                colorPicker.SelectedColor = colorValue.IsKnownColor ? Color.FromKnownColor(colorValue.ToKnownColor()) : colorValue.IsNamedColor ? Color.FromName(colorValue.Name) : Color.FromArgb(colorValue.ToArgb());
                            }
                            finally
                            {
                                _skipHandleToolValueChanged = false;
                            }

                            gotColor = true;
                        }
                    }
                }

                tool.SharedProps.Enabled = gotControl;
            }
        }

        /// <summary>
        /// Narrows an enabled tool by how many controls are selected. Single-control tools need
        /// controlMinimum1, alignment, sizing and spacing tools need at least two, and equal
        /// spacing needs at least three. Keys not listed keep isEnabled unchanged.
        /// </summary>
        private static void SetToolSharedPropsEnabled(ToolBase tool, bool isEnabled, bool controlMinimum1, bool controlMinimum2, bool controlMinimum3)
        {
            if (isEnabled)
            {
                switch (tool.Key)
                {
                    case "FormatAlignToGrid":
                    case "FormatSizeToGrid":
                    case "FormatCenterInFormHorizontally":
                    case "FormatCenterInFormVertically":
                    case "FormatOrderBringToFront":
                    case "FormatOrderSendToBack":
                        isEnabled = controlMinimum1;
                        break;

                    case "FormatAlignLefts":
                    case "FormatAlignCenters":
                    case "FormatAlignRights":
                    case "FormatAlignTops":
                    case "FormatAlignMiddles":
                    case "FormatAlignBottoms":
                    case "FormatMakeSameSizeWidth":
                    case "FormatMakeSameSizeHeight":
                    case "FormatMakeSameSizeBoth":
                    case "FormatHorizontalSpacingIncrease":
                    case "FormatHorizontalSpacingDecrease":
                    case "FormatHorizontalSpacingRemove":
                    case "FormatVerticalSpacingIncrease":
                    case "FormatVerticalSpacingDecrease":
                    case "FormatVerticalSpacingRemove":
                        isEnabled = controlMinimum2;
                        break;

                    case "FormatHorizontalSpacingEqual":
                    case "FormatVerticalSpacingEqual":
                        isEnabled = controlMinimum3;
                        break;
                }
            }

            tool.SharedProps.Enabled = isEnabled;
        }

        /// <summary>
        /// Maps a justification action to its button key and checks only that button among the four
        /// justify buttons. Any other action maps to an empty key and changes nothing.
        /// </summary>
        private void SetStateButtonToolChecked(DesignerAction action)
        {
            string toolKey;

            switch (action)
            {
                case DesignerAction.CenterJustify:
                    toolKey = "FormatJustifyCenter";
                    break;
                case DesignerAction.FullJustify:
                    toolKey = "FormatJustifyJustify";
                    break;
                case DesignerAction.RightJustify:
                    toolKey = "FormatJustifyRight";
                    break;
                case DesignerAction.LeftJustify:
                    toolKey = "FormatJustifyLeft";
                    break;
                default:
                    toolKey = string.Empty;
                    break;
            }

            if (toolKey.Length > 0)
            {
                SetStateButtonToolChecked("FormatJustifyCenter", toolKey);
                SetStateButtonToolChecked("FormatJustifyJustify", toolKey);
                SetStateButtonToolChecked("FormatJustifyLeft", toolKey);
                SetStateButtonToolChecked("FormatJustifyRight", toolKey);
            }
        }

        private void SetStateButtonToolChecked(string toolKey, string checkedToolKey)
        {
            var stateButtonTool = (StateButtonTool)_toolbarsManager.Tools[toolKey];
            stateButtonTool.Checked = toolKey == checkedToolKey;
        }

        /// <summary>
        /// Assigns the style name to every selected TextBox, Label or CheckBox; other selected
        /// objects are left alone.
        /// </summary>
        private static void SetStyle(Designer designer, string styleName)
        {
            for (int i = 0; i < designer.Selection.Count; i++)
            {
                object selectedControl = designer.Selection[i];

                if (selectedControl is TextBox textBox)
                {
                    textBox.ClassName = styleName;
                }
                else if (selectedControl is Label label)
                {
                    label.ClassName = styleName;
                }
                else if (selectedControl is DataDynamics.ActiveReports.CheckBox checkBox)
                {
                    checkBox.ClassName = styleName;
                }
            }
        }

        /// <summary>
        /// Changes the font name, the size, or both, on the text selected in the rich text box
        /// being edited, or otherwise on each selected TextBox, Label and CheckBox.
        /// </summary>
        private static void SetFont(CustomDesigner designer, [CanBeNull] string fontName, [CanBeNull] string fontSizeText)
        {
            if (designer != null)
            {
                int? fontSize = null;
                // When TryParseToInt32 reports failure, fontSize stays null and GetFont keeps each
                // font's own size.
                if (InvariantCulture.TryParseToInt32(fontSizeText, out int fontSize2))
                {
                    fontSize = fontSize2;
                }

                RichTextBox richTextBoxInEditMode = designer.GetRichTextBoxInEditMode();
                if (richTextBoxInEditMode != null)
                {
                    if (richTextBoxInEditMode.SelectionLength < 2)
                    {
                        // A selection of 0 or 1 character takes the new font directly through
                        // SelectionFont.
                        richTextBoxInEditMode.SelectionFont = GetFont(richTextBoxInEditMode.SelectionFont, fontName, fontSize);
                    }
                    else
                    {
                        using (var richTextCopy = new System.Windows.Forms.RichTextBox())
                        {
                            // A longer selection is restyled one character at a time on a copy.
                            // This keeps each character's other font settings instead of forcing
                            // one font over the whole range.
                            ProcessRichText(richTextBoxInEditMode, richTextCopy, () => richTextCopy.SelectionFont = GetFont(richTextCopy.SelectionFont, fontName, fontSize));
                            // The selection is saved before the RTF is replaced and restored after
                            // it, so the same range stays selected.
                            int selectionStart = richTextBoxInEditMode.SelectionStart;
                            int selectionLength = richTextBoxInEditMode.SelectionLength;
                            richTextBoxInEditMode.RTF = richTextCopy.Rtf;
                            richTextBoxInEditMode.SelectionStart = selectionStart;
                            richTextBoxInEditMode.SelectionLength = selectionLength;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < designer.Selection.Count; i++)
                    {
                        object selection = designer.Selection[i];

                        if (selection is TextBox textBox)
                        {
                            textBox.Font = GetFont(textBox.Font, fontName, fontSize);
                        }
                        else if (selection is Label label)
                        {
                            label.Font = GetFont(label.Font, fontName, fontSize);
                        }
                        else if (selection is DataDynamics.ActiveReports.CheckBox checkBox)
                        {
                            checkBox.Font = GetFont(checkBox.Font, fontName, fontSize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a font that keeps the current style and takes the new name or size only where one
        /// is given.
        /// </summary>
        private static Font GetFont(Font font, [CanBeNull] string fontName, int? fontSize)
        {
            return DrawingTools.GetNewFont(fontName ?? font.Name, fontSize ?? font.Size, font.Style);
        }

        /// <summary>
        /// The Tag must hold the exact name of a DesignerAction member; Enum.Parse throws
        /// ArgumentException for any other text.
        /// </summary>
        private static DesignerAction GetDesignerAction(ToolBase tool)
        {
            return (DesignerAction)Enum.Parse(typeof(DesignerAction), (string)tool.Tag);
        }

        /// <summary>
        /// Loads the rich text into a Windows Forms copy and selects one character at a time across
        /// the original selection. The callback runs for each character except tab, "·", line feed,
        /// carriage return and vertical tab. For example, a selection starting at 4 with length 3
        /// visits indices 4, 5 and 6. The callback reads or writes the copy's SelectionFont, never
        /// the original control.
        /// </summary>
        private static void ProcessRichText(RichTextBox richTextBox, System.Windows.Forms.RichTextBox richTextCopy, MethodInvoker processRichText)
        {
            richTextCopy.Rtf = richTextBox.RTF;
            richTextCopy.SelectionLength = 1;

            // checked makes an overflowing end index throw instead of wrapping to a negative loop
            // bound.
            int selectedTextLength = checked(richTextBox.SelectionStart + richTextBox.SelectionLength);
            for (int i = richTextBox.SelectionStart; i < selectedTextLength; i++)
            {
                richTextCopy.SelectionStart = i;
                string selectedText = richTextCopy.SelectedText;
                if (selectedText != "\t" && selectedText != "·" && selectedText != "\n" && selectedText != "\r" && selectedText != "\v")
                {
                    processRichText.Invoke();
                }
            }
        }

        /// <summary>
        /// Callback given to the font combos: it switches design-time activity for the edited box
        /// and returns false when there is none.
        /// </summary>
        private static bool SetRichTextDesignTimeIsActive([CanBeNull] object richTextBoxInEditMode, bool isActive)
        {
            if (richTextBoxInEditMode != null)
            {
                ReportExtensionReflectionMethods.SetRichTextDesignTimeIsActive((RichTextBox)richTextBoxInEditMode, isActive);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the font name, the size and the style name to their lists, each only once. The size
        /// is stored as invariant-culture text, so it matches combo text regardless of the user's
        /// locale. A null font or style adds nothing to its lists.
        /// </summary>
        private static void UpdateArrayLists([NotNull] ArrayList fontList, [NotNull] ArrayList fontSizeList, [NotNull] ArrayList styleList, [CanBeNull] Font font, [CanBeNull] string styleName)
        {
            if (fontList == null)
            {
                throw new ArgumentNullException("fontList");
            }

            if (fontSizeList == null)
            {
                throw new ArgumentNullException("fontSizeList");
            }

            if (styleList == null)
            {
                throw new ArgumentNullException("styleList");
            }

            if (font != null)
            {
                string fontSizeValue = InvariantCulture.ToString(font.Size);
                if (!fontList.Contains(font.Name))
                {
                    fontList.Add(font.Name);
                }

                if (!fontSizeList.Contains(fontSizeValue))
                {
                    fontSizeList.Add(fontSizeValue);
                }
            }

            if (styleName != null && !styleList.Contains(styleName))
            {
                styleList.Add(styleName);
            }
        }

        /// <summary>
        /// Reads the property name from the picker key, e.g. "FormatBackColor" gives "BackColor",
        /// and writes the picked color to every selected object that has a property of that name,
        /// found by reflection. Objects without it are skipped.
        /// </summary>
        private static void UpdateColorProperty(CustomDesigner designer, PopupColorPickerTool colorPicker)
        {
            var color = colorPicker.SelectedColor;
            string propertyName = colorPicker.Key.Replace("Format", string.Empty);

            for (int i = 0; i < designer.Selection.Count; i++)
            {
                object control = designer.Selection[i];
                var info = control.GetType().GetProperty(propertyName);

                if (info != null)
                {
                    info.SetValue(control, color, null);
                }
            }

            RefreshDesigner(designer);
        }

        /// <summary>
        /// Redraws the designer and marks the custom format designer as changed.
        /// </summary>
        private static void RefreshDesigner(CustomDesigner designer)
        {
            designer.Refresh();
            designer.SetDirtyCustomFormatDesigner();
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// Replaceable through Manager; the cached tools below are looked up from it only once, so
        /// replacing it does not re-cache them.
        /// </summary>
        private UltraToolbarsManager _toolbarsManager;
        private readonly PropertyGrid _propertyGrid;
        /// <summary>
        /// Raised while code sets combo text or picker colors, and HandleToolValueChanged ignores
        /// events while it is raised.
        /// </summary>
        private bool _skipHandleToolValueChanged;
        /// <summary>
        /// The four cached tools are set on the first HandleLayoutLoaded call and stay null until
        /// then.
        /// </summary>
        private ReportDesignerFontListTool _fontListTool;
        private ReportDesignerComboBoxTool _fontSizeTool;
        private ComboBoxTool _styleListTool;
        private StateButtonTool _lockControlsTool;

        #endregion
    }
}
