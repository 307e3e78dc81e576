/*
 * An options dialog in which the user picks the explorer bar's group style and view style from two
 * combo boxes, and each pick is previewed on Bar at once. The constructor binds each combo to a
 * dictionary that maps translated labels to enum values. The TextChanged handlers read the
 * selected item's DataValue back as the enum and apply it to Bar, but only if Bar has been
 * assigned. The SolutionView and PortletTheme setters record starting values, and Cancel reapplies
 * them to Bar; if the setters were never called, Cancel applies the enums' default values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using Infragistics.Win.UltraWinExplorerBar;

namespace TelveTro.Practice.Infolets.SolutionsPortlet {
  public class SolutionsPortletOptionsForm : JalsaLiaForm {
    private readonly BindingSource _viewComboBoxDataSource;

    /// <summary>
    /// Keys are the translated labels shown in _viewComboBox, and values are applied to
    /// Bar.GroupSettings.Style; two labels that resolve to the same string would make the
    /// collection initializer throw, since dictionary keys must be unique.
    /// </summary>
    private readonly IDictionary<String, GroupStyle> _barGroupStyles =
      new Dictionary<String, GroupStyle> {
        {PortletStrings.SolutionsPortletOptionsForm_Large_icons,
         GroupStyle.LargeImages},
        {PortletStrings
           .SolutionsPortletOptionsForm_Large_icons_with_text,
         GroupStyle.LargeImagesWithText},
        {PortletStrings
           .SolutionsPortletOptionsForm_Large_icons_with_text_below,
         GroupStyle.LargeImagesWithTextBelow},
        {PortletStrings.SolutionsPortletOptionsForm_Small_icons,
         GroupStyle.SmallImages},
        {PortletStrings.SolutionsPortletOptionsForm_Small_icons_with_text,
         GroupStyle.SmallImagesWithText}
      };

    /// <summary>
    /// Labels for _themeComboBox, each mapped to the view style applied to Bar.ViewStyle.
    /// </summary>
    private readonly IDictionary<String, UltraExplorerBarViewStyle> _barViewStyles =
      new Dictionary<String, UltraExplorerBarViewStyle> {
        {PortletStrings.SolutionsPortletOptionsForm_Option_1,
         UltraExplorerBarViewStyle.ExplorerBar},
        {PortletStrings.SolutionsPortletOptionsForm_Option_2,
         UltraExplorerBarViewStyle.Office2003},
        {PortletStrings.SolutionsPortletOptionsForm_Option_3,
         UltraExplorerBarViewStyle.OfficeXP},
        {PortletStrings.SolutionsPortletOptionsForm_Option_4,
         UltraExplorerBarViewStyle.Outlook},
        {PortletStrings.SolutionsPortletOptionsForm_Option_5,
         UltraExplorerBarViewStyle.VisualStudio2005}
      };


    private readonly BindingSource _themeComboBoxDataSource;
    /// <summary>
    /// Snapshots taken by the SolutionView and PortletTheme setters, kept so that Cancel can undo
    /// the live preview.
    /// </summary>
    private GroupStyle _previousSolutionView;
    private UltraExplorerBarViewStyle _previousPortletTheme;


    /// <summary>
    /// Options form created with WinForms designer
    /// </summary>
    public SolutionsPortletOptionsForm() {
      InitializeComponent();

      // A BindingSource over a dictionary lists KeyValuePair entries, so "Key" and "Value" name
      // that pair's properties.
      _viewComboBoxDataSource = new BindingSource(_barGroupStyles, null);
      _viewComboBox.DataSource = _viewComboBoxDataSource;
      _viewComboBox.DisplayMember = "Key";
      _viewComboBox.ValueMember = "Value";
      // Subscribing to TextChanged is what makes each new selection show on Bar while the dialog
      // is open.
      _viewComboBox.TextChanged += OnViewComboBoxOnTextChanged;

      _themeComboBoxDataSource = new BindingSource(_barViewStyles, null);
      _themeComboBox.DataSource = _themeComboBoxDataSource;
      _themeComboBox.DisplayMember = "Key";
      _themeComboBox.ValueMember = "Value";
      _themeComboBox.TextChanged += OnThemeComboBoxOnTextChanged;
    }

    private void OnThemeComboBoxOnTextChanged(
      object sender, EventArgs e) {
      // SelectedItem is null when no list item is selected, and Bar may still be unassigned while
      // the form is being set up.
      if (Bar != null && _themeComboBox.SelectedItem != null) {
        // DataValue holds the pair's Value, taken through ValueMember, so the cast unboxes the
        // enum.
        Bar.ViewStyle =
          (UltraExplorerBarViewStyle)
            _themeComboBox.SelectedItem.DataValue;
      }
    }

    private void OnViewComboBoxOnTextChanged(
      object sender, EventArgs e) {
      if (Bar != null && _viewComboBox.SelectedItem != null) {
        Bar.GroupSettings.Style =
          (GroupStyle)_viewComboBox.SelectedItem.DataValue;
      }
    }

    /// <summary>
    /// Write-only for callers; only this form reads it.
    /// </summary>
    internal UltraExplorerBar Bar { private get; set; }

    internal GroupStyle SolutionView {
      set {
        _previousSolutionView = value;
        // Selecting the value can raise TextChanged, which reapplies the same style to Bar if Bar
        // is already set.
        _viewComboBox.Value = value;
      }
    }

    internal UltraExplorerBarViewStyle PortletTheme {
      set {
        _previousPortletTheme = value;
        _themeComboBox.Value = value;
      }
    }

    /// <summary>
    /// The previewed styles stay on Bar; nothing is restored.
    /// </summary>
    private void _okButton_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
    }

    private void _cancelButton_Click(object sender, EventArgs e) {
      if (Bar != null) {
        // Restores both snapshots, so Bar looks as it did before any preview.
        Bar.ViewStyle = _previousPortletTheme;
        Bar.GroupSettings.Style = _previousSolutionView;
      }

      DialogResult = DialogResult.Cancel;
    }

    public override void PerformTranslation() {
      base.PerformTranslation();

      _okButton.Text = PortletStrings.SolutionsPortletOptionsForm_OK;
      _cancelButton.Text =
        PortletStrings.SolutionsPortletOptionsForm_Cancel;
      _solutionViewLabel.Text =
        PortletStrings.SolutionsPortletOptionsForm_Solution_View;
      _portletThemeLabel.Text =
        PortletStrings.SolutionsPortletOptionsForm_Group_Style;
      Text = PortletStrings.SolutionsPortletOptionsForm_Options;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Detaching the handlers keeps late text changes from reaching Bar after disposal.
        _viewComboBox.TextChanged -= OnViewComboBoxOnTextChanged;
        _themeComboBox.TextChanged -= OnThemeComboBoxOnTextChanged;

        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      _okButton = new Button();
      _cancelButton = new Button();
      _solutionViewLabel = new Label();
      _portletThemeLabel = new Label();
      _viewComboBox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      _themeComboBox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      tableLayoutPanel1 = new TableLayoutPanel();
      flowLayoutPanel1 = new FlowLayoutPanel();
      tableLayoutPanel1.SuspendLayout();
      flowLayoutPanel1.SuspendLayout();
      SuspendLayout();
      // 
      // _okButton
      // 
      _okButton.AutoSize = true;
      _okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _okButton.Location = new System.Drawing.Point(164, 3);
      _okButton.MinimumSize = new System.Drawing.Size(75, 23);
      _okButton.Name = "_okButton";
      _okButton.Size = new System.Drawing.Size(75, 23);
      _okButton.TabIndex = 0;
      _okButton.UseVisualStyleBackColor = true;
      _okButton.Click += new EventHandler(_okButton_Click);
      // 
      // _cancelButton
      // 
      _cancelButton.AutoSize = true;
      _cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _cancelButton.DialogResult = DialogResult.Cancel;
      _cancelButton.Location = new System.Drawing.Point(245, 3);
      _cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
      _cancelButton.Name = "_cancelButton";
      _cancelButton.Size = new System.Drawing.Size(75, 23);
      _cancelButton.TabIndex = 1;
      _cancelButton.UseVisualStyleBackColor = true;
      _cancelButton.Click += new EventHandler(_cancelButton_Click);
      // 
      // _solutionViewLabel
      // 
      _solutionViewLabel.AutoSize = true;
      _solutionViewLabel.Dock = DockStyle.Fill;
      _solutionViewLabel.Location = new System.Drawing.Point(7, 8);
      _solutionViewLabel.Name = "_solutionViewLabel";
      _solutionViewLabel.Size = new System.Drawing.Size(1, 28);
      _solutionViewLabel.TabIndex = 0;
      _solutionViewLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // _portletThemeLabel
      // 
      _portletThemeLabel.AutoSize = true;
      _portletThemeLabel.Dock = DockStyle.Fill;
      _portletThemeLabel.Location = new System.Drawing.Point(7, 36);
      _portletThemeLabel.Name = "_portletThemeLabel";
      _portletThemeLabel.Size = new System.Drawing.Size(1, 28);
      _portletThemeLabel.TabIndex = 2;
      _portletThemeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // _viewComboBox
      // 
      _viewComboBox.Dock = DockStyle.Fill;
      _viewComboBox.Location = new System.Drawing.Point(13, 11);
      _viewComboBox.Name = "_viewComboBox";
      _viewComboBox.Size = new System.Drawing.Size(311, 21);
      _viewComboBox.TabIndex = 1;
      // 
      // _themeComboBox
      // 
      _themeComboBox.Dock = DockStyle.Fill;
      _themeComboBox.Location = new System.Drawing.Point(13, 39);
      _themeComboBox.Name = "_themeComboBox";
      _themeComboBox.Size = new System.Drawing.Size(311, 21);
      _themeComboBox.TabIndex = 3;
      // 
      // tableLayoutPanel1
      // 
      tableLayoutPanel1.ColumnCount = 4;
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
      tableLayoutPanel1.Controls.Add(_solutionViewLabel, 1, 1);
      tableLayoutPanel1.Controls.Add(_themeComboBox, 2, 2);
      tableLayoutPanel1.Controls.Add(_portletThemeLabel, 1, 2);
      tableLayoutPanel1.Controls.Add(_viewComboBox, 2, 1);
      tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 4);
      tableLayoutPanel1.Dock = DockStyle.Fill;
      tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      tableLayoutPanel1.RowCount = 5;
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
      tableLayoutPanel1.Size = new System.Drawing.Size(331, 91);
      tableLayoutPanel1.TabIndex = 0;
      // 
      // flowLayoutPanel1
      // 
      flowLayoutPanel1.AutoSize = true;
      flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tableLayoutPanel1.SetColumnSpan(flowLayoutPanel1, 2);
      flowLayoutPanel1.Controls.Add(_cancelButton);
      flowLayoutPanel1.Controls.Add(_okButton);
      flowLayoutPanel1.Dock = DockStyle.Fill;
      flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
      flowLayoutPanel1.Location = new System.Drawing.Point(4, 63);
      flowLayoutPanel1.Margin = new Padding(0);
      flowLayoutPanel1.Name = "flowLayoutPanel1";
      flowLayoutPanel1.Size = new System.Drawing.Size(323, 28);
      flowLayoutPanel1.TabIndex = 4;
      // 
      // SolutionsPortletOptionsForm
      // 
      AcceptButton = _okButton;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = _cancelButton;
      ClientSize = new System.Drawing.Size(331, 95);
      Controls.Add(tableLayoutPanel1);
      MaximizeBox = false;
      MinimizeBox = false;
      MinimumSize = new System.Drawing.Size(347, 133);
      Name = "SolutionsPortletOptionsForm";
      Padding = new Padding(0, 0, 0, 4);
      SizeGripStyle = SizeGripStyle.Hide;
      StartPosition = FormStartPosition.CenterParent;
      Controls.SetChildIndex(tableLayoutPanel1, 0);
      tableLayoutPanel1.ResumeLayout(false);
      tableLayoutPanel1.PerformLayout();
      flowLayoutPanel1.ResumeLayout(false);
      flowLayoutPanel1.PerformLayout();
      ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private Button _okButton;
    private Button _cancelButton;
    private Label _solutionViewLabel;
    private Label _portletThemeLabel;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor _viewComboBox;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor _themeComboBox;
    private TableLayoutPanel tableLayoutPanel1;
    private FlowLayoutPanel flowLayoutPanel1;

    #endregion
  }
}
