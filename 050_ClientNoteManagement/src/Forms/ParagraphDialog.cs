/*
 * A fixed dialog that edits paragraph indentation and alignment. Callers set LeftOffset,
 * RightOffset, FirstLine and HorizontalAlignment before showing it, then read them back after an
 * OK result. Every value passes straight through the spin boxes and radio buttons, which hold the
 * state. Translation into a given UI culture happens once, in the constructor.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace ClientNoteManagement.Forms
{
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
  public class ParagraphDialog : Form
  {
    private GroupBox _grpIndentation;
    private NumericUpDown _nudFirstLineIndent;
    private NumericUpDown _nudRightIndent;
    private NumericUpDown _nudLeftIndent;
    private Label _lblFirstLineIndentation;
    private Label _lblRightIndentation;
    private Label _lblLeftIndentation;
    private GroupBox _grpAlignment;
    private RadioButton _btnCenterAlign;
    private RadioButton _btnLeftAlign;
    private Button _btnOK;
    private Button _btnCancel;
    private IContainer components = null;

    public ParagraphDialog(CultureInfo uiCulture)
      : base()
    {
      InitializeComponent();
      PerformTranslation(uiCulture);
    }

    /// <summary>
    /// Converts between float and the spin box's decimal. NumericUpDown throws on set if the value
    /// falls outside the control's Minimum and Maximum.
    /// </summary>
    public float LeftOffset
    {
      get { return (float)_nudLeftIndent.Value; }
      set { _nudLeftIndent.Value = (decimal)value; }
    }

    public float RightOffset
    {
      get { return (float)_nudRightIndent.Value; }
      set { _nudRightIndent.Value = (decimal)value; }
    }

    public float FirstLine
    {
      get { return (float)_nudFirstLineIndent.Value; }
      set { _nudFirstLineIndent.Value = (decimal)value; }
    }

    /// <summary>
    /// Only Left and Center are handled. The getter returns Left when neither button is checked,
    /// and the setter leaves the buttons unchanged for any other value.
    /// </summary>
    public HorizontalAlignment HorizontalAlignment
    {
      get
      {
        if (_btnLeftAlign.Checked)
          return HorizontalAlignment.Left;
        else if (_btnCenterAlign.Checked)
          return HorizontalAlignment.Center;
        else
          return HorizontalAlignment.Left;
      }
      set
      {
        if (value == HorizontalAlignment.Left)
          _btnLeftAlign.Checked = true;
        else if (value == HorizontalAlignment.Center)
          _btnCenterAlign.Checked = true;
      }
    }

    /// <summary>
    /// Setting DialogResult before closing lets ShowDialog callers tell OK apart from Cancel.
    /// </summary>
    private void _btnOK_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    private void _btnCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void recursePerformTranslation(ComponentResourceManager resources, CultureInfo uiCulture, Control parentControl)
    {
      resources.ApplyResources(parentControl, parentControl.Name, uiCulture);
      foreach (Control childControl in parentControl.Controls)
      {
        recursePerformTranslation(resources, uiCulture, childControl);
      }
    }

    /// <summary>
    /// Skipped when the thread's UI culture name already matches. Otherwise every control, and then
    /// the form through "$this", takes its resources in that culture.
    /// </summary>
    private void PerformTranslation(CultureInfo uiCulture)
    {
      if (Thread.CurrentThread.CurrentUICulture.Name == uiCulture.Name)
        return;
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ParagraphDialog));
      recursePerformTranslation(resources, uiCulture, this);
      resources.ApplyResources(this, "$this", uiCulture);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// All three indent spin boxes show one decimal place and share the same step and Maximum. Only
    /// the first-line box is given a Minimum, so the left and right boxes keep the NumericUpDown
    /// default minimum of zero. The Cancel button is also the form's CancelButton, so Escape closes
    /// the dialog with Cancel.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ParagraphDialog));
      this._grpIndentation = new GroupBox();
      this._nudFirstLineIndent = new NumericUpDown();
      this._nudRightIndent = new NumericUpDown();
      this._nudLeftIndent = new NumericUpDown();
      this._lblFirstLineIndentation = new Label();
      this._lblRightIndentation = new Label();
      this._lblLeftIndentation = new Label();
      this._grpAlignment = new GroupBox();
      this._btnCenterAlign = new RadioButton();
      this._btnLeftAlign = new RadioButton();
      this._btnOK = new Button();
      this._btnCancel = new Button();
      this._grpIndentation.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._nudFirstLineIndent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._nudRightIndent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._nudLeftIndent)).BeginInit();
      this._grpAlignment.SuspendLayout();
      this.SuspendLayout();
      // 
      // _grpIndentation
      // 
      resources.ApplyResources(this._grpIndentation, "_grpIndentation");
      this._grpIndentation.Controls.Add(this._nudFirstLineIndent);
      this._grpIndentation.Controls.Add(this._nudRightIndent);
      this._grpIndentation.Controls.Add(this._nudLeftIndent);
      this._grpIndentation.Controls.Add(this._lblFirstLineIndentation);
      this._grpIndentation.Controls.Add(this._lblRightIndentation);
      this._grpIndentation.Controls.Add(this._lblLeftIndentation);
      this._grpIndentation.Name = "_grpIndentation";
      this._grpIndentation.TabStop = false;
      // 
      // _nudFirstLineIndent
      // 
      resources.ApplyResources(this._nudFirstLineIndent, "_nudFirstLineIndent");
      this._nudFirstLineIndent.DecimalPlaces = 1;
      this._nudFirstLineIndent.Increment = new Decimal(new int[] {
            1,
            0,
            0,
            65536});
      this._nudFirstLineIndent.Maximum = new Decimal(new int[] {
            75,
            0,
            0,
            65536});
      this._nudFirstLineIndent.Minimum = new Decimal(new int[] {
            75,
            0,
            0,
            -2147418112});
      this._nudFirstLineIndent.Name = "_nudFirstLineIndent";
      // 
      // _nudRightIndent
      // 
      resources.ApplyResources(this._nudRightIndent, "_nudRightIndent");
      this._nudRightIndent.DecimalPlaces = 1;
      this._nudRightIndent.Increment = new Decimal(new int[] {
            1,
            0,
            0,
            65536});
      this._nudRightIndent.Maximum = new Decimal(new int[] {
            75,
            0,
            0,
            65536});
      this._nudRightIndent.Name = "_nudRightIndent";
      // 
      // _nudLeftIndent
      // 
      resources.ApplyResources(this._nudLeftIndent, "_nudLeftIndent");
      this._nudLeftIndent.DecimalPlaces = 1;
      this._nudLeftIndent.Increment = new Decimal(new int[] {
            1,
            0,
            0,
            65536});
      this._nudLeftIndent.Maximum = new Decimal(new int[] {
            75,
            0,
            0,
            65536});
      this._nudLeftIndent.Name = "_nudLeftIndent";
      // 
      // _lblFirstLineIndentation
      // 
      resources.ApplyResources(this._lblFirstLineIndentation, "_lblFirstLineIndentation");
      this._lblFirstLineIndentation.Name = "_lblFirstLineIndentation";
      // 
      // _lblRightIndentation
      // 
      resources.ApplyResources(this._lblRightIndentation, "_lblRightIndentation");
      this._lblRightIndentation.Name = "_lblRightIndentation";
      // 
      // _lblLeftIndentation
      // 
      resources.ApplyResources(this._lblLeftIndentation, "_lblLeftIndentation");
      this._lblLeftIndentation.Name = "_lblLeftIndentation";
      // 
      // _grpAlignment
      // 
      resources.ApplyResources(this._grpAlignment, "_grpAlignment");
      this._grpAlignment.Controls.Add(this._btnCenterAlign);
      this._grpAlignment.Controls.Add(this._btnLeftAlign);
      this._grpAlignment.Name = "_grpAlignment";
      this._grpAlignment.TabStop = false;
      // 
      // _btnCenterAlign
      // 
      resources.ApplyResources(this._btnCenterAlign, "_btnCenterAlign");
      this._btnCenterAlign.Name = "_btnCenterAlign";
      this._btnCenterAlign.TabStop = true;
      this._btnCenterAlign.UseVisualStyleBackColor = true;
      // 
      // _btnLeftAlign
      // 
      resources.ApplyResources(this._btnLeftAlign, "_btnLeftAlign");
      this._btnLeftAlign.Name = "_btnLeftAlign";
      this._btnLeftAlign.TabStop = true;
      this._btnLeftAlign.UseVisualStyleBackColor = true;
      // 
      // _btnOK
      // 
      resources.ApplyResources(this._btnOK, "_btnOK");
      this._btnOK.Name = "_btnOK";
      this._btnOK.UseVisualStyleBackColor = true;
      this._btnOK.Click += new EventHandler(this._btnOK_Click);
      // 
      // _btnCancel
      // 
      resources.ApplyResources(this._btnCancel, "_btnCancel");
      this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._btnCancel.Name = "_btnCancel";
      this._btnCancel.UseVisualStyleBackColor = true;
      this._btnCancel.Click += new EventHandler(this._btnCancel_Click);
      // 
      // ParagraphDialog
      // 
      this.AcceptButton = this._btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._btnCancel;
      this.Controls.Add(this._btnCancel);
      this.Controls.Add(this._btnOK);
      this.Controls.Add(this._grpAlignment);
      this.Controls.Add(this._grpIndentation);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ParagraphDialog";
      this._grpIndentation.ResumeLayout(false);
      this._grpIndentation.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._nudFirstLineIndent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._nudRightIndent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._nudLeftIndent)).EndInit();
      this._grpAlignment.ResumeLayout(false);
      this._grpAlignment.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
