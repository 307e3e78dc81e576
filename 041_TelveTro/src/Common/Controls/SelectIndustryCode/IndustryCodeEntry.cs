using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Common.Controls.SelectIndustryCode
{
    /// <summary>
    /// Entry of a client's industry code (up to six characters), with an optional description
    /// shown beside the code. IndustryCode is the bindable value; an empty entry is DBNull.
    /// </summary>
    public class IndustryCodeEntry : UserControl
    {
        private readonly UltraTextEditor _codeEditor;
        private readonly Label _descriptionLabel;
        private bool _showDescription = true;

        public IndustryCodeEntry()
        {
            _codeEditor = new UltraTextEditor { MaxLength = FilterIndustryCodeValueControl.MaxCodeLength, Dock = DockStyle.Left, Width = 60 };
            _descriptionLabel = new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(_descriptionLabel);
            Controls.Add(_codeEditor);
            _codeEditor.ValueChanged += (s, e) => OnIndustryCodeChanged(e);
            ShowDescription = true;
        }

        /// <summary>Occurs when the code changes; data binding listens to it.</summary>
        public event EventHandler IndustryCodeChanged;

        /// <summary>Gets or sets the code; empty text reads as DBNull.</summary>
        [Bindable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object IndustryCode
        {
            get
            {
                string code = (_codeEditor.Text ?? string.Empty).Trim();
                return code.Length == 0 ? DBNull.Value : code;
            }
            set { _codeEditor.Text = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value); }
        }

        /// <summary>Whether the description beside the code is shown; without it the code box fills the control.</summary>
        [DefaultValue(true)]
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

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _codeEditor.ReadOnly; }
            set { _codeEditor.ReadOnly = value; }
        }

        protected virtual void OnIndustryCodeChanged(EventArgs e)
        {
            IndustryCodeChanged?.Invoke(this, e);
        }
    }
}
