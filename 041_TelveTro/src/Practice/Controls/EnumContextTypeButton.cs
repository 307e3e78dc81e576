using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// A context menu button whose items are the values of an enumeration, shown by their
    /// translated descriptions; Value is the selected enumeration value.
    /// </summary>
    public class EnumContextTypeButton : ContextMenuButtonWithTableLayout
    {
        private Enum[] _enumItems = new Enum[0];

        /// <summary>
        /// Occurs when the selected value changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Gets or sets the enumeration values offered, in menu order.
        /// </summary>
        [Browsable(true)]
        public IEnumerable<Enum> EnumItems
        {
            get { return _enumItems; }
            set
            {
                _enumItems = value == null ? new Enum[0] : value.ToArray();
                Items = _enumItems.Select(e => e.GetTranslatedEnumDescription()).ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the selected enumeration value; null when nothing is selected. A value may
        /// also be given as its number.
        /// </summary>
        [Bindable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return Index < _enumItems.Length ? _enumItems[Index] : null; }
            set
            {
                if (value == null || value == DBNull.Value)
                    return;
                int number = Convert.ToInt32(value);
                for (int i = 0; i < _enumItems.Length; i++)
                {
                    if (Convert.ToInt32(_enumItems[i]) == number)
                    {
                        Index = i;
                        return;
                    }
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }
    }
}
