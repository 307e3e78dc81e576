using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Asks which record the values of the current one are copied to (or merged into). The caller
    /// puts the list to choose from in the form with DisplayListControl; after an OK result,
    /// SelectedKey holds the key chosen in that list.
    /// </summary>
    public class CopyDataForm : JalsaLiaForm
    {
        private readonly TableLayoutPanel _tableLayoutPanel;
        private readonly Label _fromLabel;
        private readonly Label _fromDescriptionLabel;
        private readonly Label _toLabel;
        private readonly Button _okButton;
        private readonly Button _cancelButton;
        private Control _listControl;
        private bool _isMerge;

        public CopyDataForm()
        {
            _fromLabel = new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = Strings.CopyDataForm_From };
            _fromDescriptionLabel = new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = Strings.CopyDataForm_TextHere };
            _toLabel = new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = Strings.CopyDataForm_To };
            _okButton = new Button { AutoSize = true, Text = Strings.CopyDataForm_CopyNow };
            _okButton.Click += OkButton_Click;
            _cancelButton = new Button { AutoSize = true, Text = "Cancel", DialogResult = DialogResult.Cancel };

            var buttonPanel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttonPanel.Controls.Add(_cancelButton);
            buttonPanel.Controls.Add(_okButton);

            _tableLayoutPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new Padding(8) };
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Controls.Add(_fromLabel, 0, 0);
            _tableLayoutPanel.Controls.Add(_fromDescriptionLabel, 1, 0);
            _tableLayoutPanel.Controls.Add(_toLabel, 0, 1);
            _tableLayoutPanel.Controls.Add(buttonPanel, 0, 2);
            _tableLayoutPanel.SetColumnSpan(buttonPanel, 2);

            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(460, 130);
            Controls.Add(_tableLayoutPanel);
        }

        /// <summary>The caption of the form.</summary>
        public string FormCaption
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>The record the values come from, as shown to the user.</summary>
        public string CopyFromDescription
        {
            get { return _fromDescriptionLabel.Text; }
            set { _fromDescriptionLabel.Text = value; }
        }

        /// <summary>When set, the label of the list; otherwise the standard "Copy To:" text.</summary>
        public Func<string> GetToLabelText { get; set; }

        /// <summary>A merge asks its own confirmation and names its button "Merge Now".</summary>
        public bool IsMerge
        {
            get { return _isMerge; }
            set
            {
                _isMerge = value;
                _okButton.Text = value ? Strings.CopyDataForm_MergeNow : Strings.CopyDataForm_CopyNow;
            }
        }

        /// <summary>
        /// The key chosen in the list control: the key of a search text box, the value of any other
        /// value control. Null when nothing (or no whole number) is chosen.
        /// </summary>
        public int? SelectedKey
        {
            get
            {
                object key = null;
                if (_listControl is SearchUltraTextEditor searchTextBox)
                {
                    key = searchTextBox.Key;
                }
                else if (_listControl is IValueControl valueControl)
                {
                    key = valueControl.Value;
                }

                return key is int ? (int)key : (int?)null;
            }
        }

        /// <summary>Puts the control to choose the other record from beside the "to" label.</summary>
        public void DisplayListControl(Control listControl)
        {
            if (_listControl != null)
            {
                _tableLayoutPanel.Controls.Remove(_listControl);
            }

            _listControl = listControl;
            if (listControl != null)
            {
                listControl.Dock = DockStyle.Fill;
                _tableLayoutPanel.Controls.Add(listControl, 1, 1);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (GetToLabelText != null)
            {
                _toLabel.Text = GetToLabelText();
            }

            _listControl?.Select();
        }

        /// <summary>
        /// With nothing chosen the form stays open; otherwise the user confirms the copy or merge
        /// before the form closes with OK.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (SelectedKey == null)
            {
                _listControl?.Select();
                return;
            }

            var confirm = MessageBox.Show(this,
                IsMerge ? Strings.CopyDataForm_IsMerge_Confirm : Strings.CopyDataForm_NotIsMerge_Confirm,
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (confirm == DialogResult.Yes)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
