// Missing class (no such control in the tree), written from CheckedDelegateFieldItem and like ListWithCheckboxControl:
// a check box before another edit control, which is enabled and saved only while the box is ticked.
using System.Collections;
using System.Windows.Forms;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class ControlWithCheckboxControl : UserControl, IMultiEditControl
    {
        private readonly string _columnNameKey;
        private readonly CheckBox _checkBox = new CheckBox { Dock = DockStyle.Left, AutoSize = true };

        public ControlWithCheckboxControl(string columnNameKey, Control control)
        {
            _columnNameKey = columnNameKey;
            EditControl = control;
            control.Dock = DockStyle.Fill;
            control.Enabled = false;
            Height = control.Height;
            Controls.Add(control);
            Controls.Add(_checkBox);
            _checkBox.CheckedChanged += (s, e) => control.Enabled = _checkBox.Checked;
        }

        public Control EditControl { get; }

        public bool Checked
        {
            get { return _checkBox.Checked; }
            set { _checkBox.Checked = value; }
        }

        /// <summary>Ticked: the inner control saves its value; unticked: the column is added with null (clear it).</summary>
        public bool SaveValues(Hashtable ht)
        {
            if (Checked)
                return EditControl is IMultiEditControl inner && inner.SaveValues(ht);
            if (string.IsNullOrEmpty(_columnNameKey) || ht.ContainsKey(_columnNameKey))
                return false;
            ht.Add(_columnNameKey, null);
            return true;
        }
    }
}
