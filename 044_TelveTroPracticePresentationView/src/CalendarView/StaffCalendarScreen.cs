/*
 * Concrete staff calendar screen, registered through the Screen attribute with
 * CalendarViewLinkInfo as its link type. All staff loading, selection and Outlook behaviour comes
 * from StaffCalendarBaseScreen. This class adds only designer setup and disposal of its own
 * components field, which it disposes before calling the base Dispose.
 */
#region

using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common.Controls.IUI;

#endregion

namespace TelveTro.Practice.Presentation.View.CalendarView
{
  [Screen(typeof (CalendarViewLinkInfo), false, true, true)]
  public class StaffCalendarScreen : StaffCalendarBaseScreen
  {
    private IContainer components = null;

    #region Startup and Shutdown

    public StaffCalendarScreen()
    {
      InitializeComponent();
    }

    #region Dispose+Generated Code

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // StaffCalendarScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "StaffCalendarScreen";
      this.ResumeLayout(false);
    }

    #endregion

    #endregion

    #endregion
  }
}
