/*
 * Header bar with a caption on the left and the current long date on the right. The date is set
 * when the control loads or when RefreshData is called, and the height stays fixed to the date
 * label's height.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TelveTro.Common.Dashboard {
  public partial class DashboardHeaderControl : UserControl {
    public DashboardHeaderControl() {
      InitializeComponent();
      // A width of zero leaves the width unlimited, so only the height is capped.
      MaximumSize = new System.Drawing.Size(0, _dateLabel.Height);
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      RefreshData();
    }

    protected override void OnResize(EventArgs e) {
      base.OnResize(e);

      Height = _dateLabel.Height;
    }

    public override string Text {
      get {
        return _textLabel.Text;
      }
      set {
        _textLabel.Text = value;
      }
    }

    public void RefreshData() {
      _dateLabel.Text = DateTime.Now.ToString("D", Formatter.CurrentCulture);
    }
  }
}
