/*
 * Combines an HTML editing surface with an Infragistics toolbar and a context menu to form a
 * rich-text editor control. Toolbar clicks and value changes call formatting methods on the
 * editing control. In the other direction, the control's SelectionChanged event copies the
 * formatting at the selection back into the tools. While that copy runs, _isToolClickDisabled is
 * raised so the tool events it triggers do not reapply formatting to the document. The constructor
 * runs InitializeComponent first, because it then looks up tools by key on the first toolbar and
 * wires their handlers. PerformTranslation fills captions and menu text from localized strings.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

#endregion

namespace TelveTro.Common.Portlets.Presentation
{
  /// <summary>
  /// Implements ITranslator through PerformTranslation, which can be called again whenever the UI
  /// culture changes.
  /// </summary>
  public class EditableWebBrowser : UserControl,ITranslator
  {
    #region Fields

    /// <summary>
    /// References to the tool instances on the first toolbar, looked up by key in the constructor;
    /// every Checked state and caption change goes through these.
    /// </summary>
    private FontListTool _fontListTool;
    private ComboBoxTool _fontSizeComboBoxTool;
    private StateButtonTool _boldStateButtonTool;
    private StateButtonTool _italicStateButtonTool;
    private StateButtonTool _underlineStateButtonTool;
    private StateButtonTool _alignLeftStateButtonTool;
    private StateButtonTool _alignCenterStateButtonTool;
    private StateButtonTool _alignRightStateButtonTool;
    private StateButtonTool _numberedListStateButtonTool;
    private StateButtonTool _bulletedListStateButtonTool;
    private PopupColorPickerTool _fontPopupColorPickerTool;
    private PopupColorPickerTool _backgroundPopupColorPickerTool;
    /// <summary>
    /// True only while _editableWebBrowserControl_SelectionChanged is syncing the tools; the font,
    /// font-size and state-button handlers skip their document change while it is set.
    /// </summary>
    private bool _isToolClickDisabled;

    /// <summary>
    /// Owns the context menu strip and the toolbars manager, which are released in Dispose.
    /// </summary>
    private IContainer components;
    private UltraToolbarsManager _ultraToolbarsManager;
    private Panel EditableWebBrowserControl_Fill_Panel;
    private UltraToolbarsDockArea _EditableWebBrowserControl_Toolbars_Dock_Area_Left;
    private UltraToolbarsDockArea _EditableWebBrowserControl_Toolbars_Dock_Area_Right;
    private UltraToolbarsDockArea _EditableWebBrowserControl_Toolbars_Dock_Area_Top;
    private UltraToolbarsDockArea _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom;
    private ContextMenuStrip _contextMenuStrip;
    private ToolStripMenuItem _undoToolStripMenuItem;
    private ToolStripSeparator toolStripMenuItem1;
    private ToolStripMenuItem _cutToolStripMenuItem;
    private ToolStripMenuItem _copyToolStripMenuItem;
    private ToolStripMenuItem _pasteToolStripMenuItem;
    private ToolStripSeparator toolStripMenuItem2;
    private ToolStripMenuItem _selectAllToolStripMenuItem;
    /// <summary>
    /// Target of every editing command in this class and source of the SelectionChanged
    /// notifications.
    /// </summary>
    private EditableWebBrowserControl _editableWebBrowserControl;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Each lookup must use a key created in InitializeComponent; with a wrong key, the as cast
    /// yields null and the next member access throws NullReferenceException.
    /// </summary>
    public EditableWebBrowser()
    {
      InitializeComponent();

      _fontListTool = _ultraToolbarsManager.Toolbars[0].Tools["_fontListTool"] as FontListTool;
      // The handler is attached before the default value is assigned, so that assignment can reach
      // the editing control through the handler.
      _fontListTool.ToolValueChanged += _fontListTool_ToolValueChanged;
      _fontListTool.Value = "Times New Roman";

      _fontSizeComboBoxTool = _ultraToolbarsManager.Toolbars[0].Tools["_fontSizeComboBoxTool"] as ComboBoxTool;
      // The order of these seven sizes matters: list index plus one is cast to HtmlFontSize in
      // both directions, so inserting or reordering entries changes which size is applied.
      _fontSizeComboBoxTool.ValueList.ValueListItems.Add("8");
      _fontSizeComboBoxTool.ValueList.ValueListItems.Add("10");
      _fontSizeComboBoxTool.ValueList.ValueListItems.Add("12");
      _fontSizeComboBoxTool.ValueList.ValueListItems.Add("14");
      _fontSizeComboBoxTool.ValueList.ValueListItems.Add("18");
      _fontSizeComboBoxTool.ValueList.ValueListItems.Add("24");
      _fontSizeComboBoxTool.ValueList.ValueListItems.Add("36");
      _fontSizeComboBoxTool.ToolValueChanged += _fontSizeComboBoxTool_ToolValueChanged;
      // Index 2 selects "12", which _fontSizeComboBoxTool_ToolValueChanged sends as
      // (HtmlFontSize)3.
      _fontSizeComboBoxTool.SelectedIndex = 2;

      _boldStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_boldStateButtonTool"] as StateButtonTool;
      _italicStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_italicStateButtonTool"] as StateButtonTool;
      _underlineStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_underlineStateButtonTool"] as StateButtonTool;

      _alignLeftStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_alignLeftStateButtonTool"] as StateButtonTool;
      _alignCenterStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_alignCenterStateButtonTool"] as StateButtonTool;
      _alignRightStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_alignRightStateButtonTool"] as StateButtonTool;

      _numberedListStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_numberedListStateButtonTool"] as StateButtonTool;
      _bulletedListStateButtonTool = _ultraToolbarsManager.Toolbars[0].Tools["_bulletedListStateButtonTool"] as StateButtonTool;

      _fontPopupColorPickerTool = _ultraToolbarsManager.Toolbars[0].Tools["_fontPopupColorPickerTool"] as PopupColorPickerTool;
      // Before the palette opens it is seeded with the editor's current color, so the picker shows
      // what is already in use.
      _fontPopupColorPickerTool.BeforeToolDropdown += _fontPopupColorPickerTool_BeforeToolDropdown;
      _fontPopupColorPickerTool.ToolValueChanged += _fontPopupColorPickerTool_ToolValueChanged;

      _backgroundPopupColorPickerTool = _ultraToolbarsManager.Toolbars[0].Tools["_backgroundPopupColorPickerTool"] as PopupColorPickerTool;
      _backgroundPopupColorPickerTool.BeforeToolDropdown += _backgroundPopupColorPickerTool_BeforeToolDropdown;
      _backgroundPopupColorPickerTool.ToolValueChanged += _backgroundPopupColorPickerTool_ToolValueChanged;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Passes straight through to the editing control; it is hidden from the property grid and from
    /// designer serialization, so document content is never written into designer code.
    /// </summary>
    [Category("Textual"),
    Description("The inner html of the contents."),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Browsable(false)]
    public string InnerHtml
    {
      get
      {
        return _editableWebBrowserControl.InnerHtml;
      }
      set
      {
        _editableWebBrowserControl.InnerHtml = value;
      }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Puts the caret in the editor before the Load event is raised to subscribers.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      _editableWebBrowserControl.Focus();

      base.OnLoad(e);
    }

    /// <summary>
    /// The image, hyperlink and horizontal-rule buttons have no fields, so they are looked up by
    /// key on the first toolbar each time.
    /// </summary>
    public void PerformTranslation()
    {
      UltraToolbar ultraToolbar = _ultraToolbarsManager.Toolbars[0];

      _alignLeftStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_AlignLeftButton;
      _alignCenterStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_CenterButton;
      _alignRightStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_AlignRightButton;

      ultraToolbar.Tools["_insertImageButtonTool"].SharedProps.Caption = PortletStrings.EditableWebBrowser_InsertImageButton;
      ultraToolbar.Tools["_insertHyperlinkButtonTool"].SharedProps.Caption = PortletStrings.EditableWebBrowser_InsertHyperlinkButton;
      _backgroundPopupColorPickerTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_BackgroundColorButton;
      _fontPopupColorPickerTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_FontColorButton;
      ultraToolbar.Tools["_insertHorizontalRuleButtonTool"].SharedProps.Caption = PortletStrings.EditableWebBrowser_InsertHorizontalRuleButton;

      _fontSizeComboBoxTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_FontSizeButton;

      _boldStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_BoldButton;
      _italicStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_ItalicButton;
      _underlineStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_UnderlineButton;

      _numberedListStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_NumberingButton;
      _bulletedListStateButtonTool.SharedProps.Caption = PortletStrings.EditableWebBrowser_BulletsButton;

      _undoToolStripMenuItem.Text = PortletStrings.EditableWebBrowser_UndoMenuItem;
      _cutToolStripMenuItem.Text = PortletStrings.EditableWebBrowser_CutMenuItem;
      _copyToolStripMenuItem.Text = PortletStrings.EditableWebBrowser_CopyMenuItem;
      _pasteToolStripMenuItem.Text = PortletStrings.EditableWebBrowser_PasteMenuItem;
      _selectAllToolStripMenuItem.Text = PortletStrings.EditableWebBrowser_SelectAllMenuItem;
    }

    /// <summary>
    /// Mirrors the formatting at the current selection onto the toolbar; each tool is written only
    /// when its state differs, which keeps needless value-changed and click events to a minimum.
    /// </summary>
    private void _editableWebBrowserControl_SelectionChanged(
      object sender,
      HtmlElementAttributesEventArgs e)
    {
      _isToolClickDisabled = true;

      // An empty font name leaves the font list unchanged rather than clearing it.
      if (!String.IsNullOrEmpty(e.HtmlElementAttributes.FontName)
        && _fontListTool.Value.ToString() != e.HtmlElementAttributes.FontName)
      {
        _fontListTool.Value = e.HtmlElementAttributes.FontName;
      }

      // None leaves the size box as it is; otherwise the enum value maps to a list index, e.g.
      // (HtmlFontSize)5 gives index 4, which is "18".
      if (e.HtmlElementAttributes.FontSize != HtmlFontSize.None)
      {
        int selectedIndex = (int)e.HtmlElementAttributes.FontSize - 1;

        if (_fontSizeComboBoxTool.SelectedIndex != selectedIndex)
        {
          _fontSizeComboBoxTool.SelectedIndex = selectedIndex;
        }
      }

      if (_boldStateButtonTool.Checked != e.HtmlElementAttributes.Bold)
      {
        _boldStateButtonTool.Checked = e.HtmlElementAttributes.Bold;
      }
      if (_italicStateButtonTool.Checked != e.HtmlElementAttributes.Italic)
      {
        _italicStateButtonTool.Checked = e.HtmlElementAttributes.Italic;
      }
      if (_underlineStateButtonTool.Checked != e.HtmlElementAttributes.Underline)
      {
        _underlineStateButtonTool.Checked = e.HtmlElementAttributes.Underline;
      }

      // Only the matching button is checked; the Justification option set, which does not allow
      // all buttons up, clears the other two. Any other alignment value leaves all three buttons
      // as they were.
      switch (e.HtmlElementAttributes.Alignment)
      {
        case HtmlElementAlignment.Left:
          if (!_alignLeftStateButtonTool.Checked)
          {
            _alignLeftStateButtonTool.Checked = true;
          }
          break;
        case HtmlElementAlignment.Centered:
          if (!_alignCenterStateButtonTool.Checked)
          {
            _alignCenterStateButtonTool.Checked = true;
          }
          break;
        case HtmlElementAlignment.Right:
          if (!_alignRightStateButtonTool.Checked)
          {
            _alignRightStateButtonTool.Checked = true;
          }
          break;
      }

      // Only Numbered and Bulleted are handled; any other value leaves both list buttons as they
      // were.
      switch (e.HtmlElementAttributes.ListFormatType)
      {
        case HtmlListFormatType.Numbered:
          if (!_numberedListStateButtonTool.Checked)
          {
            _numberedListStateButtonTool.Checked = true;
          }
          break;
        case HtmlListFormatType.Bulleted:
          if (!_bulletedListStateButtonTool.Checked)
          {
            _bulletedListStateButtonTool.Checked = true;
          }
          break;
      }

      _isToolClickDisabled = false;
    }

    /// <summary>
    /// Applies the chosen font name unless the change came from selection syncing.
    /// </summary>
    private void _fontListTool_ToolValueChanged(
      object sender,
      ToolEventArgs e)
    {
      if (!_isToolClickDisabled)
      {
        _editableWebBrowserControl.ChangeFontName(
          _fontListTool.Value.ToString());
      }
    }

    /// <summary>
    /// Converts the list index back to the enum, e.g. picking "36" at index 6 sends
    /// (HtmlFontSize)7.
    /// </summary>
    private void _fontSizeComboBoxTool_ToolValueChanged(
      object sender,
      ToolEventArgs e)
    {
      if (!_isToolClickDisabled)
      {
        _editableWebBrowserControl.ChangeFontSize(
          (HtmlFontSize)(_fontSizeComboBoxTool.SelectedIndex + 1));
      }
    }

    /// <summary>
    /// Dispatches on the tool key. State-button cases check _isToolClickDisabled because setting
    /// Checked during selection sync can raise ToolClick. The insert buttons never have their state
    /// changed by sync, so they act on every click.
    /// </summary>
    private void _ultraToolbarsManager_ToolClick(
      object sender,
      ToolClickEventArgs e)
    {
      switch (e.Tool.Key)
      {
        case "_boldStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.ChangeBold();
          }
          break;
        case "_italicStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.ChangeItalic();
          }
          break;
        case "_underlineStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.ChangeUnderline();
          }
          break;
        case "_alignLeftStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.Align(HtmlElementAlignment.Left);
          }
          break;
        case "_alignCenterStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.Align(HtmlElementAlignment.Centered);
          }
          break;
        case "_alignRightStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.Align(HtmlElementAlignment.Right);
          }
          break;
        case "_numberedListStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.ChangeListFormat(HtmlListFormatType.Numbered);
          }
          break;
        case "_bulletedListStateButtonTool":
          if (!_isToolClickDisabled)
          {
            _editableWebBrowserControl.ChangeListFormat(HtmlListFormatType.Bulleted);
          }
          break;
        case "_insertImageButtonTool":
          InsertImage();
          break;
        case "_insertHyperlinkButtonTool":
          InsertHyperlink();
          break;
        case "_insertHorizontalRuleButtonTool":
          _editableWebBrowserControl.InsertHorizontalRule();
          break;
      }
    }

    /// <summary>
    /// Shows the image-source dialog modally over the parent and reads ImageSource before the form
    /// is disposed; the image is inserted only when the dialog returns OK. The toolbar button for
    /// this is hidden in InitializeComponent.
    /// </summary>
    private void InsertImage()
    {
      DialogResult dialogResult;
      string imageSource;

      using (SelectImageSourceForm selectImageSourceForm = new SelectImageSourceForm())
      {
        dialogResult = selectImageSourceForm.ShowDialog(Parent);
        imageSource = selectImageSourceForm.ImageSource;
      }

      if (dialogResult == DialogResult.OK)
      {
        _editableWebBrowserControl.InsertImage(imageSource);
      }
    }

    /// <summary>
    /// Text must be selected first. The dialog is pre-filled with any existing link at the
    /// selection. Without a selection, only a message box is shown and dialogResult stays None, so
    /// the final block is skipped.
    /// </summary>
    private void InsertHyperlink()
    {
      DialogResult dialogResult = DialogResult.None;
      string hyperlink = String.Empty;

      if (_editableWebBrowserControl.IsTextSelected)
      {
        using (SelectHyperlinkForm selectHyperlinkForm = new SelectHyperlinkForm())
        {
          selectHyperlinkForm.Hyperlink = _editableWebBrowserControl.SelectedHyperlink;
          dialogResult = selectHyperlinkForm.ShowDialog(Parent);

          if (dialogResult == DialogResult.OK)
          {
            hyperlink = selectHyperlinkForm.Hyperlink;
          }
        }
      }
      else
      {
        MessageBox.Show(
          ParentForm,
          PortletStrings.SelectTextToCreateHyperlink, 
          BrandManager.GetProductName(Formatter.CurrentUICulture), 
          MessageBoxButtons.OK, 
          MessageBoxIcon.Hand);
      }

      if (dialogResult == DialogResult.OK)
      {
        Uri hyperlinkUri;

        // RelativeOrAbsolute accepts relative text such as "page.html" as well as absolute URIs;
        // the Uri's string form, not the raw input, is inserted. Text that does not parse gives an
        // error message and changes nothing.
        if (Uri.TryCreate(hyperlink, UriKind.RelativeOrAbsolute, out hyperlinkUri))
        {
          _editableWebBrowserControl.InsertHyperlink(hyperlinkUri.ToString());
        }
        else
        {
          MessageBox.Show(this, PortletStrings.EditableWebBrowser_HyperlinkIsInvalid, BrandManager.GetProductName(Formatter.CurrentUICulture));
        }
      }
    }

    /// <summary>
    /// Forwards focus to the inner editor whenever this control is entered, for example by tabbing.
    /// </summary>
    private void EditableWebBrowser_Enter(object sender, EventArgs e)
    {
      _editableWebBrowserControl.Focus();
    }

    private void _fontPopupColorPickerTool_BeforeToolDropdown(
      object sender, 
      BeforeToolDropdownEventArgs e)
    {
      // Reads the editor's ForeColor so the palette opens on the color currently in use.
      _fontPopupColorPickerTool.SelectedColor = _editableWebBrowserControl.ForeColor;
    }

    private void _fontPopupColorPickerTool_ToolValueChanged(
      object sender, 
      ToolEventArgs e)
    {
      // Writes the chosen color without checking _isToolClickDisabled; selection syncing never
      // sets the color pickers, so only user choices reach here.
      _editableWebBrowserControl.ForeColor = _fontPopupColorPickerTool.SelectedColor;
    }

    private void _backgroundPopupColorPickerTool_BeforeToolDropdown(
      object sender,
      BeforeToolDropdownEventArgs e)
    {
      // Same seeding as for the font color, using BackColor.
      _backgroundPopupColorPickerTool.SelectedColor = _editableWebBrowserControl.BackColor;
    }

    private void _backgroundPopupColorPickerTool_ToolValueChanged(
      object sender,
      ToolEventArgs e)
    {
      _editableWebBrowserControl.BackColor = _backgroundPopupColorPickerTool.SelectedColor;
    }

    /// <summary>
    /// The context menu is attached to the editing control with the browser's own context menu
    /// disabled, so these handlers supply undo and clipboard commands by forwarding to the editor.
    /// </summary>
    private void _undoToolStripMenuItem_Click(object sender, EventArgs e)
    {
      _editableWebBrowserControl.Undo();
    }

    private void _cutToolStripMenuItem_Click(object sender, EventArgs e)
    {
      _editableWebBrowserControl.Cut();
    }

    private void _copyToolStripMenuItem_Click(object sender, EventArgs e)
    {
      _editableWebBrowserControl.Copy();
    }

    private void _pasteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      _editableWebBrowserControl.Paste();
    }

    private void _selectAllToolStripMenuItem_Click(object sender, EventArgs e)
    {
      _editableWebBrowserControl.SelectAll();
    }

    /// <summary>
    /// Disposing components releases the context menu strip and the toolbars manager created with
    /// it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion Methods

    #region Designer

    /// <summary>
    /// Each tool is created twice: once at manager level, where images, shortcuts (Ctrl+B, Ctrl+I,
    /// Ctrl+U), option sets and visibility are set, and once as a toolbar instance holding grouping
    /// and width. Alignment buttons share the Justification option set, which forbids all buttons
    /// up, with left checked by default. List buttons share ListTypes. The image and
    /// horizontal-rule buttons are hidden. The toolbar is fixed to the top dock area and cannot
    /// float, hide or move. BeginInit and EndInit wrap the manager setup so its properties are
    /// applied together.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      OptionSet justificationOptionSet = new OptionSet("Justification");
      OptionSet listTypesOptionSet = new OptionSet("ListTypes");
      UltraToolbar toolsToolbar = new UltraToolbar("_toolsToolbar");
      FontListTool toolbarFontListTool = new FontListTool("_fontListTool");
      ComboBoxTool toolbarFontSizeComboBoxTool = new ComboBoxTool("_fontSizeComboBoxTool");
      StateButtonTool toolbarBoldStateButtonTool = new StateButtonTool("_boldStateButtonTool", "");
      StateButtonTool toolbarItalicStateButtonTool = new StateButtonTool("_italicStateButtonTool", "");
      StateButtonTool toolbarUnderlineStateButtonTool = new StateButtonTool("_underlineStateButtonTool", "");
      StateButtonTool toolbarAlignLeftStateButtonTool = new StateButtonTool("_alignLeftStateButtonTool", "Justification");
      StateButtonTool toolbarAlignCenterStateButtonTool = new StateButtonTool("_alignCenterStateButtonTool", "Justification");
      StateButtonTool toolbarAlignRightStateButtonTool = new StateButtonTool("_alignRightStateButtonTool", "Justification");
      StateButtonTool toolbarNumberedListStateButtonTool = new StateButtonTool("_numberedListStateButtonTool", "ListTypes");
      StateButtonTool toolbarBulletedListStateButtonTool = new StateButtonTool("_bulletedListStateButtonTool", "ListTypes");
      ButtonTool toolbarInsertImageButtonTool = new ButtonTool("_insertImageButtonTool");
      ButtonTool toolbarInsertHyperlinkButtonTool = new ButtonTool("_insertHyperlinkButtonTool");
      ButtonTool toolbarInsertHorizontalRuleButtonTool = new ButtonTool("_insertHorizontalRuleButtonTool");
      PopupColorPickerTool toolbarFontPopupColorPickerTool = new PopupColorPickerTool("_fontPopupColorPickerTool");
      PopupColorPickerTool toolbarBackgroundPopupColorPickerTool = new PopupColorPickerTool("_backgroundPopupColorPickerTool");
      StateButtonTool alignLeftStateButtonTool = new StateButtonTool("_alignLeftStateButtonTool", "Justification");
      Infragistics.Win.Appearance alignLeftAppearance = new Infragistics.Win.Appearance();
      StateButtonTool alignCenterStateButtonTool = new StateButtonTool("_alignCenterStateButtonTool", "Justification");
      Infragistics.Win.Appearance alignCenterAppearance = new Infragistics.Win.Appearance();
      StateButtonTool alignRightStateButtonTool = new StateButtonTool("_alignRightStateButtonTool", "Justification");
      Infragistics.Win.Appearance alignRightAppearance = new Infragistics.Win.Appearance();
      ButtonTool insertImageButtonTool = new ButtonTool("_insertImageButtonTool");
      Infragistics.Win.Appearance insertImageAppearance = new Infragistics.Win.Appearance();
      ButtonTool insertHyperlinkButtonTool = new ButtonTool("_insertHyperlinkButtonTool");
      Infragistics.Win.Appearance insertHyperlinkAppearance = new Infragistics.Win.Appearance();
      PopupColorPickerTool backgroundPopupColorPickerTool = new PopupColorPickerTool("_backgroundPopupColorPickerTool");
      Infragistics.Win.Appearance backgroundColorAppearance = new Infragistics.Win.Appearance();
      PopupColorPickerTool fontPopupColorPickerTool = new PopupColorPickerTool("_fontPopupColorPickerTool");
      Infragistics.Win.Appearance fontColorAppearance = new Infragistics.Win.Appearance();
      ButtonTool insertHorizontalRuleButtonTool = new ButtonTool("_insertHorizontalRuleButtonTool");
      Infragistics.Win.Appearance horizontalRuleLargeAppearance = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance horizontalRuleSmallAppearance = new Infragistics.Win.Appearance();
      ComboBoxTool fontSizeComboBoxTool = new ComboBoxTool("_fontSizeComboBoxTool");
      ValueList fontSizeValueList = new ValueList(0);
      FontListTool fontListTool = new FontListTool("_fontListTool");
      Infragistics.Win.Appearance fontListAppearance = new Infragistics.Win.Appearance();
      StateButtonTool boldStateButtonTool = new StateButtonTool("_boldStateButtonTool", "");
      Infragistics.Win.Appearance boldAppearance = new Infragistics.Win.Appearance();
      StateButtonTool italicStateButtonTool = new StateButtonTool("_italicStateButtonTool", "");
      Infragistics.Win.Appearance italicAppearance = new Infragistics.Win.Appearance();
      StateButtonTool underlineStateButtonTool = new StateButtonTool("_underlineStateButtonTool", "");
      Infragistics.Win.Appearance underlineAppearance = new Infragistics.Win.Appearance();
      StateButtonTool numberedListStateButtonTool = new StateButtonTool("_numberedListStateButtonTool", "ListTypes");
      Infragistics.Win.Appearance numberedListAppearance = new Infragistics.Win.Appearance();
      StateButtonTool bulletedListStateButtonTool = new StateButtonTool("_bulletedListStateButtonTool", "ListTypes");
      Infragistics.Win.Appearance bulletedListAppearance = new Infragistics.Win.Appearance();
      EditableWebBrowserControl_Fill_Panel = new Panel();
      _contextMenuStrip = new ContextMenuStrip(components);
      _undoToolStripMenuItem = new ToolStripMenuItem();
      toolStripMenuItem1 = new ToolStripSeparator();
      _cutToolStripMenuItem = new ToolStripMenuItem();
      _copyToolStripMenuItem = new ToolStripMenuItem();
      _pasteToolStripMenuItem = new ToolStripMenuItem();
      toolStripMenuItem2 = new ToolStripSeparator();
      _selectAllToolStripMenuItem = new ToolStripMenuItem();
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
      _editableWebBrowserControl = new EditableWebBrowserControl();
      _ultraToolbarsManager = new UltraToolbarsManager(components);
      EditableWebBrowserControl_Fill_Panel.SuspendLayout();
      _contextMenuStrip.SuspendLayout();
      ((ISupportInitialize)_ultraToolbarsManager).BeginInit();
      SuspendLayout();

      EditableWebBrowserControl_Fill_Panel.Controls.Add(_editableWebBrowserControl);
      EditableWebBrowserControl_Fill_Panel.Cursor = Cursors.Default;
      EditableWebBrowserControl_Fill_Panel.Dock = DockStyle.Fill;
      EditableWebBrowserControl_Fill_Panel.Location = new Point(0, 77);
      EditableWebBrowserControl_Fill_Panel.Name = "EditableWebBrowserControl_Fill_Panel";
      EditableWebBrowserControl_Fill_Panel.Size = new Size(541, 220);
      EditableWebBrowserControl_Fill_Panel.TabIndex = 1;

      _contextMenuStrip.Items.AddRange(new ToolStripItem[]
      {
        _undoToolStripMenuItem,
        toolStripMenuItem1,
        _cutToolStripMenuItem,
        _copyToolStripMenuItem,
        _pasteToolStripMenuItem,
        toolStripMenuItem2,
        _selectAllToolStripMenuItem
      });
      _contextMenuStrip.Name = "_contextMenuStrip";
      _contextMenuStrip.RenderMode = ToolStripRenderMode.System;
      _contextMenuStrip.ShowImageMargin = false;
      _contextMenuStrip.Size = new Size(98, 126);

      _undoToolStripMenuItem.Name = "_undoToolStripMenuItem";
      _undoToolStripMenuItem.Size = new Size(97, 22);
      _undoToolStripMenuItem.Click += _undoToolStripMenuItem_Click;

      toolStripMenuItem1.Name = "toolStripMenuItem1";
      toolStripMenuItem1.Size = new Size(94, 6);

      _cutToolStripMenuItem.Name = "_cutToolStripMenuItem";
      _cutToolStripMenuItem.Size = new Size(97, 22);
      _cutToolStripMenuItem.Click += _cutToolStripMenuItem_Click;

      _copyToolStripMenuItem.Name = "_copyToolStripMenuItem";
      _copyToolStripMenuItem.Size = new Size(97, 22);
      _copyToolStripMenuItem.Click += _copyToolStripMenuItem_Click;

      _pasteToolStripMenuItem.Name = "_pasteToolStripMenuItem";
      _pasteToolStripMenuItem.Size = new Size(97, 22);
      _pasteToolStripMenuItem.Click += _pasteToolStripMenuItem_Click;

      toolStripMenuItem2.Name = "toolStripMenuItem2";
      toolStripMenuItem2.Size = new Size(94, 6);

      _selectAllToolStripMenuItem.Name = "_selectAllToolStripMenuItem";
      _selectAllToolStripMenuItem.Size = new Size(97, 22);
      _selectAllToolStripMenuItem.Click += _selectAllToolStripMenuItem_Click;

      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(229, 229, 215);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.Location = new Point(0, 77);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.Name = "_EditableWebBrowserControl_Toolbars_Dock_Area_Left";
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.Size = new Size(0, 220);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Left.ToolbarsManager = _ultraToolbarsManager;

      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(229, 229, 215);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.Location = new Point(541, 77);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.Name = "_EditableWebBrowserControl_Toolbars_Dock_Area_Right";
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.Size = new Size(0, 220);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Right.ToolbarsManager = _ultraToolbarsManager;

      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(229, 229, 215);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.Name = "_EditableWebBrowserControl_Toolbars_Dock_Area_Top";
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.Size = new Size(541, 77);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Top.ToolbarsManager = _ultraToolbarsManager;

      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(229, 229, 215);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.Location = new Point(0, 297);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.Name = "_EditableWebBrowserControl_Toolbars_Dock_Area_Bottom";
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.Size = new Size(541, 0);
      _EditableWebBrowserControl_Toolbars_Dock_Area_Bottom.ToolbarsManager = _ultraToolbarsManager;

      _editableWebBrowserControl.ContextMenuStrip = _contextMenuStrip;
      _editableWebBrowserControl.Dock = DockStyle.Fill;
      _editableWebBrowserControl.IsWebBrowserContextMenuEnabled = false;
      _editableWebBrowserControl.Location = new Point(0, 0);
      _editableWebBrowserControl.MinimumSize = new Size(20, 20);
      _editableWebBrowserControl.Name = "_editableWebBrowserControl";
      _editableWebBrowserControl.ReadOnly = false;
      _editableWebBrowserControl.Size = new Size(541, 220);
      _editableWebBrowserControl.TabIndex = 0;
      _editableWebBrowserControl.SelectionChanged += _editableWebBrowserControl_SelectionChanged;

      _ultraToolbarsManager.AlwaysShowMenusExpanded = DefaultableBoolean.True;
      _ultraToolbarsManager.DesignerFlags = 1;
      _ultraToolbarsManager.DockWithinContainer = this;
      _ultraToolbarsManager.ImageTransparentColor = Color.Magenta;
      _ultraToolbarsManager.MenuAnimationStyle = MenuAnimationStyle.Slide;
      justificationOptionSet.AllowAllUp = false;
      _ultraToolbarsManager.OptionSets.Add(justificationOptionSet);
      _ultraToolbarsManager.OptionSets.Add(listTypesOptionSet);
      _ultraToolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
      _ultraToolbarsManager.ShowFullMenusDelay = 500;
      _ultraToolbarsManager.ShowMenuShadows = DefaultableBoolean.True;
      _ultraToolbarsManager.ShowQuickCustomizeButton = false;
      _ultraToolbarsManager.Style = ToolbarStyle.Office2003;

      toolsToolbar.DockedColumn = 0;
      toolsToolbar.DockedRow = 0;
      toolsToolbar.FloatingSize = new Size(477, 46);
      toolbarFontListTool.InstanceProps.IsFirstInGroup = true;
      toolbarFontSizeComboBoxTool.InstanceProps.Width = 55;
      toolbarBoldStateButtonTool.InstanceProps.IsFirstInGroup = true;
      toolbarAlignLeftStateButtonTool.Checked = true;
      toolbarAlignLeftStateButtonTool.InstanceProps.IsFirstInGroup = true;
      toolbarNumberedListStateButtonTool.InstanceProps.IsFirstInGroup = true;
      toolbarInsertImageButtonTool.InstanceProps.IsFirstInGroup = true;
      toolbarInsertHyperlinkButtonTool.InstanceProps.IsFirstInGroup = true;
      toolbarFontPopupColorPickerTool.InstanceProps.IsFirstInGroup = true;
      toolsToolbar.NonInheritedTools.AddRange(new ToolBase[]
      {
        toolbarFontListTool,
        toolbarFontSizeComboBoxTool,
        toolbarBoldStateButtonTool,
        toolbarItalicStateButtonTool,
        toolbarUnderlineStateButtonTool,
        toolbarAlignLeftStateButtonTool,
        toolbarAlignCenterStateButtonTool,
        toolbarAlignRightStateButtonTool,
        toolbarNumberedListStateButtonTool,
        toolbarBulletedListStateButtonTool,
        toolbarInsertImageButtonTool,
        toolbarInsertHyperlinkButtonTool,
        toolbarInsertHorizontalRuleButtonTool,
        toolbarFontPopupColorPickerTool,
        toolbarBackgroundPopupColorPickerTool
      });
      toolsToolbar.Settings.AllowDockBottom = DefaultableBoolean.False;
      toolsToolbar.Settings.AllowDockLeft = DefaultableBoolean.False;
      toolsToolbar.Settings.AllowDockRight = DefaultableBoolean.False;
      toolsToolbar.Settings.AllowFloating = DefaultableBoolean.False;
      toolsToolbar.Settings.AllowHiding = DefaultableBoolean.False;
      toolsToolbar.Settings.FillEntireRow = DefaultableBoolean.True;
      toolsToolbar.Settings.GrabHandleStyle = GrabHandleStyle.None;
      _ultraToolbarsManager.Toolbars.AddRange(new UltraToolbar[] { toolsToolbar });
      _ultraToolbarsManager.ToolbarSettings.FillEntireRow = DefaultableBoolean.True;
      _ultraToolbarsManager.ToolbarSettings.GrabHandleStyle = GrabHandleStyle.VisualStudio2005;

      alignLeftStateButtonTool.Checked = true;
      alignLeftStateButtonTool.OptionSetKey = "Justification";
      alignLeftAppearance.Image = Resources.TextAlignLeft16x16;
      alignLeftStateButtonTool.SharedProps.AppearancesSmall.Appearance = alignLeftAppearance;

      alignCenterStateButtonTool.OptionSetKey = "Justification";
      alignCenterAppearance.Image = Resources.TextAlignCenter16x16;
      alignCenterStateButtonTool.SharedProps.AppearancesSmall.Appearance = alignCenterAppearance;

      alignRightStateButtonTool.OptionSetKey = "Justification";
      alignRightAppearance.Image = Resources.TextAlignRight16X16;
      alignRightStateButtonTool.SharedProps.AppearancesSmall.Appearance = alignRightAppearance;

      insertImageAppearance.Image = Resources.InsertImageSource16x16;
      insertImageButtonTool.SharedProps.AppearancesSmall.Appearance = insertImageAppearance;
      insertImageButtonTool.SharedProps.Visible = false;

      insertHyperlinkAppearance.Image = Resources.InsertHyperlink16x16;
      insertHyperlinkButtonTool.SharedProps.AppearancesSmall.Appearance = insertHyperlinkAppearance;

      backgroundColorAppearance.Image = Resources.Palette16x16;
      backgroundPopupColorPickerTool.SharedProps.AppearancesSmall.Appearance = backgroundColorAppearance;
      backgroundPopupColorPickerTool.ShowAutomaticColor = false;

      fontColorAppearance.Image = Resources.PaletteText16x16;
      fontPopupColorPickerTool.SharedProps.AppearancesSmall.Appearance = fontColorAppearance;

      horizontalRuleLargeAppearance.BackColorDisabled = Color.Magenta;
      horizontalRuleLargeAppearance.ForeColorDisabled = Color.Magenta;
      insertHorizontalRuleButtonTool.SharedProps.AppearancesLarge.Appearance = horizontalRuleLargeAppearance;
      horizontalRuleSmallAppearance.Image = Resources.InsertHorizontalRule;
      insertHorizontalRuleButtonTool.SharedProps.AppearancesSmall.Appearance = horizontalRuleSmallAppearance;
      insertHorizontalRuleButtonTool.SharedProps.Visible = false;

      fontSizeComboBoxTool.ValueList = fontSizeValueList;

      fontListAppearance.FontData.BoldAsString = "True";
      fontListTool.SharedProps.AppearancesSmall.Appearance = fontListAppearance;
      fontListTool.SharedProps.Spring = true;

      boldAppearance.Image = Resources.TextBold16x16;
      boldStateButtonTool.SharedProps.AppearancesSmall.Appearance = boldAppearance;
      boldStateButtonTool.SharedProps.Shortcut = Shortcut.CtrlB;

      italicAppearance.Image = Resources.TextItalicize16x16;
      italicStateButtonTool.SharedProps.AppearancesSmall.Appearance = italicAppearance;
      italicStateButtonTool.SharedProps.Shortcut = Shortcut.CtrlI;

      underlineAppearance.Image = Resources.TextUnderlined16x16;
      underlineStateButtonTool.SharedProps.AppearancesSmall.Appearance = underlineAppearance;
      underlineStateButtonTool.SharedProps.Shortcut = Shortcut.CtrlU;

      numberedListStateButtonTool.OptionSetKey = "ListTypes";
      numberedListAppearance.Image = Resources.ListNumbered16x16;
      numberedListStateButtonTool.SharedProps.AppearancesSmall.Appearance = numberedListAppearance;

      bulletedListStateButtonTool.OptionSetKey = "ListTypes";
      bulletedListAppearance.Image = Resources.ListBullets16x16;
      bulletedListStateButtonTool.SharedProps.AppearancesSmall.Appearance = bulletedListAppearance;

      _ultraToolbarsManager.Tools.AddRange(new ToolBase[]
      {
        alignLeftStateButtonTool,
        alignCenterStateButtonTool,
        alignRightStateButtonTool,
        insertImageButtonTool,
        insertHyperlinkButtonTool,
        backgroundPopupColorPickerTool,
        fontPopupColorPickerTool,
        insertHorizontalRuleButtonTool,
        fontSizeComboBoxTool,
        fontListTool,
        boldStateButtonTool,
        italicStateButtonTool,
        underlineStateButtonTool,
        numberedListStateButtonTool,
        bulletedListStateButtonTool
      });
      _ultraToolbarsManager.ToolClick += _ultraToolbarsManager_ToolClick;

      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(EditableWebBrowserControl_Fill_Panel);
      Controls.Add(_EditableWebBrowserControl_Toolbars_Dock_Area_Left);
      Controls.Add(_EditableWebBrowserControl_Toolbars_Dock_Area_Right);
      Controls.Add(_EditableWebBrowserControl_Toolbars_Dock_Area_Top);
      Controls.Add(_EditableWebBrowserControl_Toolbars_Dock_Area_Bottom);
      Name = "EditableWebBrowser";
      Size = new Size(541, 297);
      Enter += EditableWebBrowser_Enter;
      EditableWebBrowserControl_Fill_Panel.ResumeLayout(false);
      _contextMenuStrip.ResumeLayout(false);
      ((ISupportInitialize)_ultraToolbarsManager).EndInit();
      ResumeLayout(false);
    }

    #endregion Designer
  }
}
