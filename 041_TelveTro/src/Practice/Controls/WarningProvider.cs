/*
 * Shows validation warnings as both the provider's icon and a warning tooltip on the control; the
 * tooltip opens at once when the control is visible and no other tooltip is open. An empty message
 * removes the tooltip. The base SetError still runs, so the icon text is translated as in
 * PracticeErrorProvider, while the tooltip shows the message as given.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolTip;

namespace TelveTro.Practice.Controls
{
    public class WarningProvider : PracticeErrorProvider
    {
        /// <summary>
        /// Owned by this provider and disposed with it.
        /// </summary>
        private readonly UltraToolTipManager _toolTipManager = new UltraToolTipManager();

        public WarningProvider()
        {
            InitializeComponent();
            _toolTipManager.AutoPopDelay = 10000; // 10 seconds
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the icon loaded from
        /// resources in InitializeComponent is the one used.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Icon Icon {
            get { return base.Icon; }
            set { base.Icon = value; }
        }

        public override void SetError(Control control, string value)
        {
            // Uses the default warning title from the control strings.
            SetError(control, value, ControlStrings.WarningProvider_ValidationWarningDefaultToolTipTitle);
        }

        public void SetError(Control control, string value, string toolTipTitle)
        {
            if (string.IsNullOrEmpty(value))
            {
                // An empty or null message removes the control's tooltip.
                _toolTipManager.SetUltraToolTip(control, null);
            }
            else
            {
                UltraToolTipInfo warningTip = new UltraToolTipInfo(value, ToolTipImage.Warning, toolTipTitle, DefaultableBoolean.True);
                _toolTipManager.SetUltraToolTip(control, warningTip);

                if (control.Visible && !_toolTipManager.IsToolTipVisible())
                {
                    // Deferred with BeginInvoke so the tooltip is shown after the current message
                    // finishes, on the control's UI thread.
                    control.BeginInvoke(
                    new Action(() =>
                    {
                        // The tooltip may have been cleared before the deferred call runs, so it
                        // is checked again.
                        if (_toolTipManager.GetUltraToolTip(control) != null)
                        {
                            Rectangle controlScreenRectangle = control.RectangleToScreen(control.ClientRectangle);
                            if (controlScreenRectangle.Contains(Cursor.Position))
                            {
                                _toolTipManager.ShowToolTip(control);
                            }
                            else
                            {
                                // Centre of the control on screen; e.g. a client rectangle at
                                // (100, 200) on screen, 80 wide and 20 high, gives (140, 210).
                                Point p = new Point(controlScreenRectangle.X + control.Width / 2, controlScreenRectangle.Y + control.Height / 2);
                                _toolTipManager.ShowToolTip(control, p);
                            }
                        }
                    }));
                }
            }

            base.SetError(control, value);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarningProvider));
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        /// <summary>
        /// Disposes the tooltip manager after the base provider has been disposed, only when called
        /// from Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _toolTipManager.Dispose();
            }
        }
    }
}
