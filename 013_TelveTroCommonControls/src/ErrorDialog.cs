// Missing from the tree: written from this program's calls (007 PracticeStart's last-chance error handler).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Tells the user that an error occurred, shows its details and offers to mail the log files
    /// (EmailClick; the caller sends them) to the given address.
    /// </summary>
    public class ErrorDialog : JalsaLiaForm
    {
        public event EventHandler EmailClick;

        public ErrorDialog(string errorDetails, string emailName, string emailAddress, string subject, string userText, bool needToClose)
        {
            Text = subject;
            ClientSize = new Size(560, 380);
            StartPosition = FormStartPosition.CenterScreen;
            var message = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 64, Padding = new Padding(8),
                Text = ControlStrings.ErrorDialog_Sorry + Environment.NewLine + userText + (needToClose ? Environment.NewLine + ControlStrings.ErrorDialog_NeedToClose : String.Empty) };
            var details = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Text = errorDetails ?? String.Empty };
            var send = new Button { Text = ControlStrings.ErrorDialog_SendLogFiles, AutoSize = true, Enabled = !String.IsNullOrEmpty(emailAddress) };
            var close = new Button { Text = ControlStrings.ErrorDialog_Close, AutoSize = true, DialogResult = DialogResult.Cancel };
            send.Click += (s, e) => { if (EmailClick != null) EmailClick(this, EventArgs.Empty); };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(close);
            buttons.Controls.Add(send);
            Controls.Add(details);
            Controls.Add(message);
            Controls.Add(buttons);
            CancelButton = close;
        }
    }
}
