/*
 * A drop-down list that serves as a single filter value through IValueControl, with string values
 * turned into integers before they are stored.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Common.Controls.Filters
{
    public class FilterSingleValueControl : CommonDropDownList, IValueControl
    {
        public FilterSingleValueControl()
        {
            AllowPopupMenu = false;
        }

        #region Implementation of IValueControl
        /// <summary>
        /// These explicit implementations pass handlers straight to the inherited events, so
        /// IValueControl subscribers get the events the control itself raises.
        /// </summary>
        event EventHandler IValueControl.ValueChanged
        {
            add => ValueChanged += value;
            remove => ValueChanged -= value;
        }

        event KeyEventHandler IValueControl.KeyUp
        {
            add => KeyUp += value;
            remove => KeyUp -= value;
        }

        event EventHandler IValueControl.Leave
        {
            add => Leave += value;
            remove => Leave -= value;
        }

        object IValueControl.Value
        {
            get => base.Value;
            set
            {
                // A string is parsed as an integer in Formatter.CurrentCulture; text that fails to
                // parse, such as "12a", leaves the current value unchanged.
                if (value is string)
                {
                    if (int.TryParse((string)value, NumberStyles.Integer, Formatter.CurrentCulture, out var number))
                    {
                        base.Value = number;
                    }
                }
                else
                {
                    base.Value = value;
                }
            }
        }
        #endregion

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                // Text that leaves Value null raises no user-changed notification.
                if (base.Value != null)
                {
                    FireUserChangedValue();
                }
            }
        }
    }
}
