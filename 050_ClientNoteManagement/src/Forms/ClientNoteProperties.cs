/*
 * A fixed dialog that lists a client note's history entries, one line per entry, and closes on OK.
 * At construction it is translated into the given UI culture when that differs from the thread's,
 * by reapplying resources to every control.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using ClientNoteManagement.DataManagement;
using System.Diagnostics.CodeAnalysis;

namespace ClientNoteManagement.Forms
{
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
  public class ClientNoteProperties : Form
  {
    private ClientNote _clientNote = null;
    private GroupBox _grpHistory;
    private Button _btnOK;
    private ListBox _lstHistory;
    private IContainer components = null;

    public ClientNoteProperties(CultureInfo uiCulture)
      : base()
    {
      InitializeComponent();
      PerformTranslation(uiCulture);
    }

    /// <summary>
    /// Setting the note appends each history item's text to the list without clearing it, so
    /// assigning twice shows the entries twice. A null note throws when its History is read.
    /// </summary>
    public ClientNote ClientNote
    {
      get { return _clientNote; }
      set
      {
        _clientNote = value;
        foreach (ClientNoteHistoryItem item in _clientNote.History)
        {
          _lstHistory.Items.Add(item.ToString());
        }
      }
    }

    private void _btnOK_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Applies resources keyed by each control's Name, depth first through the child controls.
    /// </summary>
    private void recursePerformTranslation(ComponentResourceManager resources, CultureInfo uiCulture, Control parentControl)
    {
      resources.ApplyResources(parentControl, parentControl.Name, uiCulture);
      foreach (Control childControl in parentControl.Controls)
      {
        recursePerformTranslation(resources, uiCulture, childControl);
      }
    }

    private void PerformTranslation(CultureInfo uiCulture)
    {
      // When the thread already runs in this culture, the resources applied in InitializeComponent
      // are left as they are.
      if (Thread.CurrentThread.CurrentUICulture.Name == uiCulture.Name)
        return;
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ClientNoteProperties));
      recursePerformTranslation(resources, uiCulture, this);
      // The form's own resources are stored under "$this" rather than its Name, so they get a
      // separate call after the recursive pass.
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

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ClientNoteProperties));
      this._grpHistory = new GroupBox();
      this._lstHistory = new ListBox();
      this._btnOK = new Button();
      this._grpHistory.SuspendLayout();
      this.SuspendLayout();
      // 
      // _grpHistory
      // 
      resources.ApplyResources(this._grpHistory, "_grpHistory");
      this._grpHistory.Controls.Add(this._lstHistory);
      this._grpHistory.Name = "_grpHistory";
      this._grpHistory.TabStop = false;
      // 
      // _lstHistory
      // 
      resources.ApplyResources(this._lstHistory, "_lstHistory");
      this._lstHistory.FormattingEnabled = true;
      this._lstHistory.Name = "_lstHistory";
      // 
      // _btnOK
      // 
      resources.ApplyResources(this._btnOK, "_btnOK");
      this._btnOK.Name = "_btnOK";
      this._btnOK.UseVisualStyleBackColor = true;
      this._btnOK.Click += new EventHandler(this._btnOK_Click);
      // 
      // ClientNoteProperties
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._btnOK);
      this.Controls.Add(this._grpHistory);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ClientNoteProperties";
      this._grpHistory.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
