/*
 * Provides the setup screen for education accountancy types using a general grouping setup
 * control. The constructor binds that control to the type business entity, and the key property
 * narrows its list to one education accountancy. The same control is returned by both accessors
 * the base screen uses.
 */
using System;
using System.ComponentModel;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;


namespace TelveTro.Practice.Presentation.Setup
{
  [Screen("Education Accountancy Type Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
  public class EducationAccountancyTypeSetupScreen : PracticeSetupScreen
  {
    private GroupingSetupControl _setupControl;
    /// <summary>
    /// Stays 0 until the setter runs, and until then the list has no filter, because the designer
    /// sets the filter to null.
    /// </summary>
    private int _educationAccountancyKey = 0;
    private IContainer components=null;

    public EducationAccountancyTypeSetupScreen()
      : base()
    {
      // required for design support
      InitializeComponent();
      // The entity is set after InitializeComponent, because the designer code resets
      // BusinessEntity to null.
      _setupControl.BusinessEntity = EducationAccountancyTypeEntity.Instance;
    }

    public int EducationAccountancyKey
    {
      get { return _educationAccountancyKey; }
      set
      {
        _educationAccountancyKey = value;
        // Each assignment replaces the list filter with an equality match on the new key, for
        // example key 5 keeps only rows whose key column equals 5.
        _setupControl.ListFilterCondition = new FilterCondition(new UltraGridColumn(EducationAccountancyCategoryEntity.EducationAccountancyKey), FilterComparisionOperator.Equals, _educationAccountancyKey);
      }
    }

    public override DoubleSetupControl ScreensDoubleSetupControl() { return _setupControl; }

    protected override ISetupScreenControl SetupScreenControl
    {
      get { return _setupControl; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components!=null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this._setupControl = new TelveTro.Practice.Presentation.Setup.GroupingSetupControl();
      this.SuspendLayout();
      // 
      // _setupControl
      // 
      this._setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
      this._setupControl.BusinessEntity = null;
      this._setupControl.ControlsScreenBase = null;
      this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._setupControl.DoneButtonVisible = false;
      this._setupControl.ListDockText = "";
      this._setupControl.ListFilterCondition = null;
      this._setupControl.ListName = "";
      this._setupControl.Location = new System.Drawing.Point(0, 0);
      this._setupControl.Name = "_setupControl";
      this._setupControl.ShowListName = true;
      this._setupControl.Size = new System.Drawing.Size(786, 458);
      this._setupControl.TabIndex = 0;
      // 
      // EducationAccountancyTypeSetupScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._setupControl);
      this.Name = "EducationAccountancyTypeSetupScreen";
      this.ResumeLayout(false);

    }
  }
}
