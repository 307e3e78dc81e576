/*
 * Wraps a calculator drop-down as a value control that writes its number into a Hashtable under a
 * key name, and forwards the value-changed, leave and key-up events to the interface's explicit
 * events.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;

namespace TelveTro.Practice.Controls
{
    public class CalculatorValueControl : SmartCalculatorDropDown, IValueControl, IMultiEditControl
    {
        private readonly bool _canBeNull;
        private string _keyName = string.Empty;

        public CalculatorValueControl(string keyName, bool canBeNull)
        {
            _keyName = keyName;
            _canBeNull = canBeNull;
            CalculatorDropDownStyle = CalculatorDropDownStyle.CalculatorCustomEditAllowTyping;
        }

        #region IValueControl Members
        public string KeyName
        {
            get { return _keyName; }
            set { _keyName = value; }
        }

        public string TextForLabel
        {
            get { return Text; }
        }

        /// <summary>
        /// Returns false without writing when the key name is null or empty, or when a non-null
        /// Value yields no DecimalValue; otherwise it adds exactly one entry and returns true.
        /// Hashtable.Add throws if the key is already present, so calling this twice on the same
        /// table fails.
        /// </summary>
        public bool SaveValues(Hashtable ht)
        {
            if (!string.IsNullOrEmpty(_keyName))
            {
                // With canBeNull an empty control stores null; without it an empty control stores
                // 0 instead, so callers never see null in that case.
                if (_canBeNull && Value == null)
                {
                    ht.Add(_keyName, null);
                }
                else
                {
                    decimal? calcValue = DecimalValue;
                    if (Value == null)
                    {
                        calcValue = default(decimal);
                    }
                    else if (calcValue == null)
                    {
                        return false;
                    }
                    ht.Add(_keyName, calcValue.Value);
                }
                return true;
            }
            return false;
        }
        #endregion

        #region IValueControl Members
        /// <summary>
        /// Subscriptions pass straight through to the control's own events of the same name.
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
        event System.Windows.Forms.KeyEventHandler IValueControl.KeyUp
        {
            add { KeyUp += value; }
            remove { KeyUp -= value; }
        }
        #endregion
    }
}
