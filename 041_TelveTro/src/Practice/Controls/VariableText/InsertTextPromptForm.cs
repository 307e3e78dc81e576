using System.Windows.Forms;

namespace TelveTro.Practice.Controls.VariableText
{
    /// <summary>Asks for the name of a text prompt and gives it as a placeholder, e.g. "&lt;&lt;Year&gt;&gt;".</summary>
    public class InsertTextPromptForm : Form
    {
        private readonly TextBox _nameTextBox = new TextBox { Width = 240 };
        private readonly ErrorProvider _errorProvider = new ErrorProvider();

        public InsertTextPromptForm()
        {
            Text = ControlStrings.InsertTextPromptForm_Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = ControlStrings.InsertTextPromptForm_InsertTextPromptLabelText, AutoSize = true });
            layout.Controls.Add(_nameTextBox);
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            layout.Controls.Add(buttons);
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The prompt name typed, trimmed.</summary>
        public string PromptName
        {
            get { return _nameTextBox.Text.Trim(); }
            set { _nameTextBox.Text = value; }
        }

        /// <summary>The placeholder to insert; empty when no name was typed.</summary>
        public string PromptText
        {
            get { return PromptName.Length == 0 ? string.Empty : TextPrompt.FormatAsPrompt(PromptName); }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A name may not hold the placeholder markers, or the text could not be parsed back.
            if (DialogResult == DialogResult.OK && (PromptName.Length == 0 || PromptName.Contains("<<") || PromptName.Contains(">>")))
            {
                _errorProvider.SetError(_nameTextBox, ControlStrings.InsertTextPromptForm_EnterTextPromptValuePrompt);
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }
}
