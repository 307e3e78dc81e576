using System;
using System.Windows.Forms;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Filter value control for a custom value kept as a check box: Value is true when checked,
    /// false when not.
    /// </summary>
    public class CheckedValueControl : CheckBox, IValueControlEx
    {
        public CheckedValueControl()
        {
            AutoSize = false;
        }

        public event EventHandler ValueChanged;
        public event EventHandler UserChangedValue;

        /// <summary>The width that shows the box and its caption.</summary>
        public int PreferredWidth
        {
            get { return GetPreferredSize(System.Drawing.Size.Empty).Width; }
        }

        public object Value
        {
            get { return Checked; }
            set { Checked = value != null && value != DBNull.Value && Convert.ToBoolean(value); }
        }

        public string TextForLabel
        {
            get { return Checked.ToString(); }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ValueChanged?.Invoke(this, e);
            if (Focused)
                UserChangedValue?.Invoke(this, e);
        }
    }
}
