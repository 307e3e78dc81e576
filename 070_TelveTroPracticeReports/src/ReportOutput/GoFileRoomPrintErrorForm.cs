using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Practice.Reports.ReportOutput
{
    /// <summary>
    /// Lists the reports that could not be printed to the filing service, one message per report,
    /// after a print run; the user closes it with OK.
    /// </summary>
    internal class GoFileRoomPrintErrorForm : Form
    {
        private readonly TextBox _errorsTextBox;

        public GoFileRoomPrintErrorForm()
        {
            Text = ReportUtility.BrandGoFileRoom;
            ClientSize = new Size(560, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            _errorsTextBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
            Controls.Add(_errorsTextBox);
            Controls.Add(okButton);
            AcceptButton = okButton;
            CancelButton = okButton;
        }

        public IEnumerable<string> Errors
        {
            get { return _errorsTextBox.Lines; }
            set { _errorsTextBox.Text = string.Join("\r\n\r\n", (value ?? Enumerable.Empty<string>()).ToArray()); }
        }
    }
}
