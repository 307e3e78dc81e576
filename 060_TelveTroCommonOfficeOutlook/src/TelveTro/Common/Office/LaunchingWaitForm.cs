/*
 * Shows a centered wait dialog, titled with a launching message, that closes itself on a timer.
 * Setting WaitTicks above zero starts the timer with that many milliseconds; zero or less stops
 * it. The tick handler is attached only in OnLoad, so the form can close itself only after it has
 * been shown.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common.ProgressDialog;

namespace TelveTro.Common.Office {

    public class LaunchingWaitForm : ProgressIndicatorDialog {

        private int _waitTicks;
        private Container components;

        private Timer tickTimer = new Timer();

        public LaunchingWaitForm() : base(null)  {
            InitializeComponent();
        }

        protected override void Dispose(Boolean disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(370, 120);
            Name = "LaunchingWaitForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = OfficeStrings.LaunchingWaitForm_LaunchingMessage;
        }

        public int WaitTicks {
            get { return _waitTicks; }
            set {
                // The value is stored even when it is zero or negative, so the getter returns
                // exactly what was last set.
                _waitTicks = value;
                if (_waitTicks > 0) {
                    tickTimer.Interval = _waitTicks;
                    tickTimer.Start();
                }
                else {
                    tickTimer.Stop();
                }
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Ticks that arrive before the form loads have no handler; the first tick after this
            // closes the form.
            tickTimer.Tick += tickTimer_Tick;
        }

        private void tickTimer_Tick(object sender, EventArgs e) {
            Close();
        }
    }
}
