/*
 * A text editor used as an editable value in multi-edit forms through IValueControl; its explicit
 * interface members forward Value, Text and the ValueChanged, Leave and KeyUp events to the
 * editor's own members. SaveValues copies the value into a hashtable under KeyName. When AllowNull
 * is false, an empty value is saved as an empty string instead of null.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Controls
{
    public class TextValueControl : UltraTextEditor, IValueControl, IMultiEditControl
    {
        private string _keyName;
        /// <summary>
        /// Defaults to true, so a null Value is stored as null unless a constructor or the property
        /// turns this off.
        /// </summary>
        private bool _allowNull = true;

        public TextValueControl(string keyName = null)
        {
            _keyName = keyName;
        }

        public TextValueControl(int maxLength, string keyName = null, bool allowNull = true)
        {
            _keyName = keyName;
            MaxLength = maxLength;
            _allowNull = allowNull;
        }

        public bool AllowNull
        {
            get { return _allowNull; }
            set { _allowNull = value; }
        }

        public string KeyName
        {
            get { return _keyName; }
            set { _keyName = value; }
        }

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
            get { return Text; }
        }

        public bool SaveValues(Hashtable ht)
        {
            if (!string.IsNullOrEmpty(_keyName))
            {
                object value;
                // Example: with AllowNull false and no value entered, the hashtable receives ""
                // rather than null.
                if ((Value == null) && !_allowNull)
                {
                    value = string.Empty;
                }
                else
                {
                    value = Value;
                }

                // Hashtable.Add throws if another control has already stored a value under the
                // same key name.
                ht.Add(_keyName, value);
                return true;
            }

            // No key name means nothing is saved, and false tells the caller so.
            return false;
        }

        /// <summary>
        /// The interface events subscribe directly to the editor's own events, so handlers added
        /// through IValueControl receive the editor's notifications.
        /// </summary>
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
    }
}
