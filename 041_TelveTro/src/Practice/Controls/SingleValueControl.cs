/*
 * A drop-down list used as an editable value in multi-edit forms through IValueControl; it has no
 * popup menu. Reading the value returns NullValue when nothing is selected. SaveValues copies the
 * value into a hashtable under KeyName.
 */
using System;
using System.Collections;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class SingleValueControl : CommonDropDownList, IValueControl, IMultiEditControl
    {
        private string _keyName;
        private object _nullValue;

        public SingleValueControl()
        {
            AllowPopupMenu = false;
        }

        public SingleValueControl(string keyName)
        {
            _keyName = keyName;
            AllowPopupMenu = false;
        }

        public object NullValue
        {
            get { return _nullValue; }
            set { _nullValue = value; }
        }

        public string KeyName
        {
            get { return _keyName; }
            set { _keyName = value; }
        }

        object IValueControl.Value
        {
            // When the base Value is null, NullValue is returned, which is itself null unless it
            // has been set.
            get { return base.Value ?? _nullValue; }
            set
            {
                // A string is parsed as Int32 using the formatter's current culture, e.g. "42"
                // becomes 42; other values are passed through unchanged.
                if (value.GetType().Equals(typeof(string)))
                    base.Value = Convert.ToInt32((string)value, Formatter.CurrentCulture);
                else
                    base.Value = value;
            }
        }

        string IValueControl.Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        public bool SaveValues(Hashtable ht)
        {
            // Without a key name nothing is stored and false is returned. Hashtable.Add throws if
            // the key is already present.
            if (!string.IsNullOrEmpty(_keyName))
            {
                ht.Add(_keyName, ((IValueControl)this).Value);
                return true;
            }
            return false;
        }
    }
}
