using System.Windows.Forms;

namespace TelveTro.Practice.Controls.VariableText
{
    /// <summary>
    /// Lists the &lt;&lt;name&gt;&gt; prompts of a text and lets the user type a value for each;
    /// EvaluatedText is the text with every prompt replaced.
    /// </summary>
    public class DefineTextPromptForm : Form
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AutoGenerateColumns = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private TextWithPrompts _textWithPrompts = new TextWithPrompts(string.Empty);

        public DefineTextPromptForm()
        {
            Text = ControlStrings.DefineTextPromptForm_Title;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            Width = 420;
            Height = 300;
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = ControlStrings.DefineTextPromptForm_PromptColumnHeaderCaption, ReadOnly = true });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Text", HeaderText = ControlStrings.DefineTextPromptForm_TextColumnHeaderCaption });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The text with its prompts; setting it lists the prompts afresh.</summary>
        public string OriginalText
        {
            get { return _textWithPrompts.Text; }
            set
            {
                _textWithPrompts = new TextWithPrompts(value ?? string.Empty);
                _grid.DataSource = _textWithPrompts.Prompts;
            }
        }

        public bool HasPrompts
        {
            get { return _textWithPrompts.Prompts.Count > 0; }
        }

        /// <summary>The text with every prompt replaced by the value typed for it.</summary>
        public string EvaluatedText
        {
            get
            {
                _grid.EndEdit();
                return _textWithPrompts.EvaluatedText;
            }
        }
    }
}
