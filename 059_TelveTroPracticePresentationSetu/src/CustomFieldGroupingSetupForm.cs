/*
 * Shows a dialog for editing the grouping of one custom field, hosting a single grouping setup
 * control that fills the form. The constructor wires the control's close and dirty events, turns
 * off add, edit and delete when read-only, and docks its list pane. OnLoad then hands over the
 * data set and field key. On closing, the control saves, and a failed save keeps the dialog open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;


namespace TelveTro.Practice.Presentation.Setup
{
  [RememberSizeAndLocation()]
  public class CustomFieldGroupingSetupForm : JalsaLiaForm
  {
    private Container components = null;
    private CustomFieldGroupingSetupControl _customFieldGroupingSetupControl;
    private readonly DataSet _dataSource;
    private readonly int _customFieldKey;

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
    {
      this._customFieldGroupingSetupControl = new CustomFieldGroupingSetupControl();
      this.SuspendLayout();
      // 
      // _customFieldGroupingSetupControl
      // 
      this._customFieldGroupingSetupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
      this._customFieldGroupingSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._customFieldGroupingSetupControl.DoneButtonVisible = false;
      this._customFieldGroupingSetupControl.Location = new System.Drawing.Point(0, 0);
      this._customFieldGroupingSetupControl.Name = "_customFieldGroupingSetupControl";
      this._customFieldGroupingSetupControl.Size = new System.Drawing.Size(830, 438);
      this._customFieldGroupingSetupControl.TabIndex = 0;
      // 
      // CustomFieldGroupingSetupForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(830, 438);
      this.Controls.Add(this._customFieldGroupingSetupControl);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CustomFieldGroupingSetupForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Controls.SetChildIndex(this._customFieldGroupingSetupControl, 0);
      this.ResumeLayout(false);

    }
		#endregion

    public CustomFieldGroupingSetupForm(DataSet dataSource, int customFieldKey, bool readOnly) : base()
    { 
      InitializeComponent();
      // A close request from inside the control goes through Close, so the save-on-closing path
      // below runs too.
      _customFieldGroupingSetupControl.Close += _customFieldGroupingSetupControl_Close;
      _customFieldGroupingSetupControl.IsDirtyChanged += _customFieldGroupingSetupControl_IsDirtyChanged;
      _dataSource = dataSource;
      _customFieldKey = customFieldKey;
      _customFieldGroupingSetupControl.AllowAdd = !readOnly;
      _customFieldGroupingSetupControl.AllowEdit = !readOnly;
      _customFieldGroupingSetupControl.AllowDelete = !readOnly;
      // Left is the fallback when no main form exists; otherwise the list pane follows the main
      // form's current list pane side.
      DockStyle listDockStyle = DockStyle.Left;
      if (MainForm.CurrentMainForm != null)
      {
        listDockStyle = MainForm.CurrentMainForm.CurrentListPaneDockStyle();
      }
      _customFieldGroupingSetupControl.DockListPaneAtNewPosition(listDockStyle, true);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The designer hides the Done button, so it is only shown once the form is loading.
      _customFieldGroupingSetupControl.DoneButtonVisible = true;
      _customFieldGroupingSetupControl.Datasource = _dataSource;
      _customFieldGroupingSetupControl.CustomFieldKey = _customFieldKey;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      // The save is skipped if a base handler already cancelled the close.
      if (!e.Cancel)
      {
        if (_customFieldGroupingSetupControl.Save(true))
        {
          // A result set earlier is kept; otherwise a successful save reports OK.
          if (this.DialogResult == DialogResult.None)
          {
            this.DialogResult = DialogResult.OK;
          }
        }
        else
        {
          // If Save returns false, the close is cancelled and the dialog stays open.
          e.Cancel = true;
        }
      }
    }

    private void _customFieldGroupingSetupControl_IsDirtyChanged(object sender, EventArgs e)
    {
      // Copies the control's dirty flag to the form whenever it changes.
      IsDirty = _customFieldGroupingSetupControl.IsDirty;
    }

    private void _customFieldGroupingSetupControl_Close(object sender, EventArgs e)
    {
      Close();
    }

    public override void PerformTranslation()
    {
      base.PerformTranslation();
      this.Text = SetupStrings.CustomFieldGroupingSetupForm_FormTitleText;
    }
  }
}
