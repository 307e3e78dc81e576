/*
 * A dialog that maintains one custom field list. It loads the list's DataView from
 * CustomFieldviewManager and edits a copy of its table through a CustomFieldviewDetail placed in a
 * SetupView. The sequencer's dirty flag is mirrored to the form, Done closes it, and Enter keeps
 * the view in add mode and refreshes the manager's values.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;

namespace TelveTro.Common.CustomFieldview {
	
  [ZenlelixHelp( @"Setup\csh_customfieldviewmaintenance.htm")]
  internal class CustomFieldviewMaintenance : JalsaLiaForm {
    private Container components;
    private string _listName;

    public CustomFieldviewMaintenance(CustomFieldview customFieldview) {
      if (customFieldview == null) {
        throw new ArgumentNullException("customFieldview");
      }

      InitializeComponent();

      // An empty display name falls back to the list name for the title.
      string title = customFieldview.ListDisplayName.Length > 0?customFieldview.ListDisplayName:customFieldview.ListName;
      Text = title;
      this._listName = customFieldview.ListName;

      try {
        view = (DataView) CustomFieldviewManager.Instance.GetList(_listName);
        // Editing a copy keeps grid edits away from the manager's table; changes reach the manager
        // only through the detail's Add, Replace and Remove calls.
        view = view.Table.Copy().DefaultView;
        view.AllowNew = true;
        _setupView.EditSequencer.IsDirtyChanged += new EventHandler(EditSequencer_IsDirtyChanged);
        CustomFieldviewDetail detail = new CustomFieldviewDetail();
        _setupView.SequencerDetail = detail;

        _setupView.Text = title;
        _setupView.EditSequencer.ItemTypeName = title;
        // BindingContext is set before DataSource, because DataBind uses it.
        detail.BindingContext = BindingContext;
        detail.ListName = customFieldview.ListName;
        detail.ListDisplayName = title;
        detail.DataSource = view;
        detail.MaxLength = customFieldview.MaxLength;
      } catch (CustomFieldviewProviderException ex) {
        MessageBox.Show(ParentForm, ex.Message, BrandManager.GetProductName(Formatter.CurrentUICulture));
        // The error is shown, then rethrown, so the dialog is never created.
        throw;
      }

    }

    

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region ITranslator members
    public override void PerformTranslation() {
      base.PerformTranslation ();

      // The form is widened to at least the SetupView's preferred width, and that size is fixed as
      // the minimum. For example, Width 600 and preferred width 650 give 650.
      int preferredWidth = Math.Max(Width, _setupView.PreferredWidth);

      MinimumSize = new System.Drawing.Size(preferredWidth, Height);
      Size = this.MinimumSize;
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
			this._setupView = new TelveTro.Common.Controls.Setup.SetupView();
			this.SuspendLayout();
			// 
			// _setupView
			// 
			this._setupView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._setupView.Location = new System.Drawing.Point(0, 0);
			this._setupView.Name = "_setupView";
			this._setupView.Padding = new System.Windows.Forms.Padding(4, 4, 4, 0);
			this._setupView.Size = new System.Drawing.Size(600, 278);
			this._setupView.TabIndex = 0;
			this._setupView.Done += new System.EventHandler(this._setupView_Done);
			this._setupView.EnterButtonPressed += new System.EventHandler(this._setupView_EnterButtonPressed);
			// 
			// CustomFieldviewMaintenance
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(600, 278);
			this.Controls.Add(this._setupView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomFieldviewMaintenance";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

    }
		#endregion

    private DataView view;
    private TelveTro.Common.Controls.Setup.SetupView _setupView;

    private void _setupView_Done(object sender, EventArgs e) {
      Close();
    }

    private void EditSequencer_IsDirtyChanged(object sender, EventArgs e) {
      this.IsDirty = _setupView.EditSequencer.IsDirty;
    }

    private void _setupView_EnterButtonPressed(object sender, EventArgs e) {
      _setupView.RemainInAddMode();

      CustomFieldviewManager.Instance.RefreshValues(_listName);
    }
  }
}
