/*
 * Wraps a drop-down calendar so a form can treat it as a generic value control and collect its
 * date into a Hashtable under KeyName. The explicit IValueControl members forward to the
 * calendar's own Value, Text and events. SaveValues writes an entry only after a key has been
 * assigned.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Represents a single dateTime value.
    /// </summary>
    public class DateValueControl : DropDownCalendar, IValueControl, IMultiEditControl
    {
        #region Fields (1) 

        /// <summary>
        /// Key that SaveValues stores the date under. It stays null after the parameterless
        /// constructor until KeyName is set.
        /// </summary>
        private string _keyName;

        #endregion Fields 

        #region Constructors (2) 

        public DateValueControl()
        {
        }

        public DateValueControl(string keyName)
        {
            _keyName = keyName;
        }

        #endregion Constructors 

        #region Properties (4) 

        public string KeyName
        {
            get { return _keyName; }
            set { _keyName = value; }
        }

        #endregion Properties 

        #region Methods (1) 

        // Public Methods (1) 

        public bool SaveValues(Hashtable ht)
        {
            // A null or empty key writes nothing and returns false. A key that is already in ht
            // makes Hashtable.Add throw, and this method does not catch that exception.
            if (!string.IsNullOrEmpty(_keyName)) {
                ht.Add(_keyName, Value);
                return true;
            }

            return false;
        }

        #endregion Methods 

        #region IValueControl interface Members

        /// <summary>
        /// These members are explicit, so callers reach them only through IValueControl. Each one
        /// passes straight through to the inherited member of the same name.
        /// </summary>
        object IValueControl.Value
        {
            get { return Value; }
            set { Value = value; }
        }

        string IValueControl.Text
        {
            get { return Text; }
            set { Text = value; }
        }

        public string TextForLabel
        {
            get { return Text;  }
        }

        event EventHandler IValueControl.ValueChanged
        {
            add { ValueChanged += value; }
            remove { ValueChanged -= value; }
        }

        event EventHandler IValueControl.Leave
        {
            add { Leave += value; }
            remove { Leave -= value; }
        }

        event KeyEventHandler IValueControl.KeyUp
        {
            add { KeyUp += value; }
            remove { KeyUp -= value; }
        }

        #endregion
    }
}
