using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Common.Controls.SelectIndustryCode
{
    /// <summary>
    /// Filter value control for a client's industry code (up to six characters), with an optional
    /// description shown beside the code.
    /// </summary>
    public class FilterIndustryCodeValueControl : UserControl, IValueControlEx
    {
        /// <summary>Industry codes are limited to 6 characters (Client.industry_code).</summary>
        public const int MaxCodeLength = 6;

        private readonly UltraTextEditorValueControl _codeEditor;
        private readonly Label _descriptionLabel;
        private bool _showDescription = true;

        public FilterIndustryCodeValueControl()
        {
            _codeEditor = new UltraTextEditorValueControl { MaxLength = MaxCodeLength, Dock = DockStyle.Left, Width = 60 };
            _descriptionLabel = new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(_descriptionLabel);
            Controls.Add(_codeEditor);
            _codeEditor.ValueChanged += (s, e) => OnValueChanged(e);
            _codeEditor.UserChangedValue += (s, e) => UserChangedValue?.Invoke(this, e);
            _codeEditor.KeyUp += (s, e) => OnKeyUp(e);
            _codeEditor.Leave += (s, e) => OnLeave(e);
            ShowDescription = true;
        }

        public event EventHandler ValueChanged;
        public event EventHandler UserChangedValue;

        /// <summary>Whether the description beside the code is shown; without it the code box fills the control.</summary>
        public bool ShowDescription
        {
            get { return _showDescription; }
            set
            {
                _showDescription = value;
                _descriptionLabel.Visible = value;
                _codeEditor.Dock = value ? DockStyle.Left : DockStyle.Fill;
            }
        }

        /// <summary>The description shown beside the code.</summary>
        public string Description
        {
            get { return _descriptionLabel.Text; }
            set { _descriptionLabel.Text = value; }
        }

        /// <summary>The code as typed (trimmed); null when empty.</summary>
        public object Value
        {
            get
            {
                string code = (_codeEditor.Text ?? string.Empty).Trim();
                return code.Length == 0 ? null : code;
            }
            set { _codeEditor.Text = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value); }
        }

        public override string Text
        {
            get { return _codeEditor.Text; }
            set { _codeEditor.Text = value; }
        }

        public string TextForLabel
        {
            get { return ShowDescription && !string.IsNullOrEmpty(Description) ? Text + " " + Description : Text; }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }
    }
}
