/*
 * A fixed dialog for editing a list of tab stop positions. Callers fill TabStops, and the user
 * then adds values typed into the text box, deletes the selected value or clears all. Callers read
 * TabStops back after an OK result. The list box items are the only store of the values, held as
 * boxed floats, and each change recomputes whether Clear All is enabled.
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
  public class TabStopDialog : Form
  {
    private Label _lblInstructions;
    private GroupBox groupBox1;
    private ListBox _lbTabStops;
    private TextBox _txtTabStop;
    private Button _btnClearAll;
    private Button _btnAdd;
    private Button _btnDelete;
    private Button _btnOK;
    private Button _btnCancel;    
    private IContainer components = null;

    public TabStopDialog(CultureInfo uiCulture)
      : base()
    {
      InitializeComponent();
      PerformTranslation(uiCulture);
    }

    /// <summary>
    /// Items are returned in list order. Each one is a float, because both the setter and the Add
    /// button insert only floats.
    /// </summary>
    public float[] TabStops
    {
      get 
      {
        float[] tabStops = new float[_lbTabStops.Items.Count];
        int i = 0;
        foreach (float f in _lbTabStops.Items)
        {
          tabStops[i++] = f;
        }
        return tabStops;
      }

      // Values are appended to the existing items, so setting twice keeps the first set as well; a
      // null array throws in the foreach.
      set
      {
        foreach (float tabStop in value)
        {
          _lbTabStops.Items.Add(tabStop);
        }
        // Clear All is enabled only while the list holds at least one item.
        _btnClearAll.Enabled = _lbTabStops.Items.Count == 0 ? false : true;
      }
    }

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

    private void _lbTabStops_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Delete is enabled only while an item is selected, since SelectedIndex is -1 when nothing
      // is.
      _btnDelete.Enabled = _lbTabStops.SelectedIndex == -1 ? false : true;
    }

    /// <summary>
    /// Empty text, or text that does not parse as a double in the current culture, is ignored and
    /// left in the box. A valid entry is stored as a float and the box is emptied. Duplicate values
    /// are accepted, and values keep the order in which they were typed.
    /// </summary>
    private void _btnAdd_Click(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(_txtTabStop.Text) == false)
      {
        float tabStop = 0;
        double tryTabStop = 0;
        if (double.TryParse(_txtTabStop.Text, out tryTabStop))
        {
          tabStop = (float)tryTabStop;
          _lbTabStops.Items.Add(tabStop);
          _btnClearAll.Enabled = _lbTabStops.Items.Count == 0 ? false : true;
          _txtTabStop.Text = "";
        }
      }
    }

    private void _btnDelete_Click(object sender, EventArgs e)
    {
      // Guards against a click while nothing is selected, because RemoveAt(-1) would throw.
      if (_lbTabStops.SelectedIndex == -1)
        return;
      _lbTabStops.Items.RemoveAt(_lbTabStops.SelectedIndex);
      _btnClearAll.Enabled = _lbTabStops.Items.Count == 0 ? false : true;
    }

    private void _btnClearAll_Click(object sender, EventArgs e)
    {
      // After clearing, the recomputed flag disables Clear All itself.
      _lbTabStops.Items.Clear();
      _btnClearAll.Enabled = _lbTabStops.Items.Count == 0 ? false : true;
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
    /// Skipped when the thread's UI culture name already matches. Otherwise resources are applied
    /// to each control by Name, then to the form under "$this".
    /// </summary>
    private void PerformTranslation(CultureInfo uiCulture)
    {
      if (Thread.CurrentThread.CurrentUICulture.Name == uiCulture.Name)
        return;
      ComponentResourceManager resources = new ComponentResourceManager(typeof(TabStopDialog));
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
    /// The list box formats each float item with "N2", so 1.5 shows as 1.50 while the stored value
    /// keeps its full precision.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(TabStopDialog));
      this._lblInstructions = new Label();
      this.groupBox1 = new GroupBox();
      this._lbTabStops = new ListBox();
      this._txtTabStop = new TextBox();
      this._btnClearAll = new Button();
      this._btnAdd = new Button();
      this._btnDelete = new Button();
      this._btnOK = new Button();
      this._btnCancel = new Button();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _lblInstructions
      // 
      resources.ApplyResources(this._lblInstructions, "_lblInstructions");
      this._lblInstructions.Name = "_lblInstructions";
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this._lbTabStops);
      this.groupBox1.Controls.Add(this._txtTabStop);
      this.groupBox1.Controls.Add(this._btnClearAll);
      this.groupBox1.Controls.Add(this._btnAdd);
      this.groupBox1.Controls.Add(this._btnDelete);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // _lbTabStops
      // 
      resources.ApplyResources(this._lbTabStops, "_lbTabStops");
      this._lbTabStops.FormatString = "N2";
      this._lbTabStops.FormattingEnabled = true;
      this._lbTabStops.Name = "_lbTabStops";
      this._lbTabStops.SelectedIndexChanged += new EventHandler(this._lbTabStops_SelectedIndexChanged);
      // 
      // _txtTabStop
      // 
      resources.ApplyResources(this._txtTabStop, "_txtTabStop");
      this._txtTabStop.Name = "_txtTabStop";
      // 
      // _btnClearAll
      // 
      resources.ApplyResources(this._btnClearAll, "_btnClearAll");
      this._btnClearAll.Name = "_btnClearAll";
      this._btnClearAll.UseVisualStyleBackColor = true;
      this._btnClearAll.Click += new EventHandler(this._btnClearAll_Click);
      // 
      // _btnAdd
      // 
      resources.ApplyResources(this._btnAdd, "_btnAdd");
      this._btnAdd.Name = "_btnAdd";
      this._btnAdd.UseVisualStyleBackColor = true;
      this._btnAdd.Click += new EventHandler(this._btnAdd_Click);
      // 
      // _btnDelete
      // 
      resources.ApplyResources(this._btnDelete, "_btnDelete");
      this._btnDelete.Name = "_btnDelete";
      this._btnDelete.UseVisualStyleBackColor = true;
      this._btnDelete.Click += new EventHandler(this._btnDelete_Click);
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
      this._btnCancel.Name = "_btnCancel";
      this._btnCancel.UseVisualStyleBackColor = true;
      this._btnCancel.Click += new EventHandler(this._btnCancel_Click);
      // 
      // TabStopDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._btnCancel);
      this.Controls.Add(this._btnOK);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this._lblInstructions);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TabStopDialog";
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
