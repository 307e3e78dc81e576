/*
 * Drop-down of the twelve month names in the current culture. Its value is the month number 1 to
 * 12, which SaveValues stores into a Hashtable under a key. Items are rebuilt when the control is
 * created, which clears them, so the Value setter remembers the chosen index in
 * cachedSelectedIndex and OnCreateControl applies it again. PerformTranslation renames the items
 * and keeps their numbers.
 */
using System;
using System.Collections;
using System.Globalization;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class MonthDropDownControl : UltraComboEditor, TelveTro.Common.Controls.IValueControl, IMultiEditControl, ITranslator
    {

        #region Fields (2)

        /// <summary>
        /// Zero-based index last set through IValueControl.Value. It is null until then, in which
        /// case creation selects index 11, the twelfth item.
        /// </summary>
        private int? cachedSelectedIndex;

        private string keyName = String.Empty;

        #endregion Fields

        #region Constructors (1)

        public MonthDropDownControl(string keyName)
        {
            this.keyName = keyName;
        }

        #endregion Constructors

        #region Methods (8)

        // Protected Methods (1) 

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            // The items are filled here, not in the constructor, and must exist before
            // SelectedIndex is set two lines below.
            InitListItems(Items);
            MaxDropDownItems = 12;
            SelectedIndex = cachedSelectedIndex ?? 11;
            Nullable = false;
        }

        // Public Methods (2) 

        public string KeyName
        {
            get { return keyName; }
            set { keyName = value; }
        }

        public void PerformTranslation()
        {
            DateTimeFormatInfo info = Common.Formatter.CurrentCulture.DateTimeFormat;

            foreach (ValueListItem item in Items) {
                // The cast relies on DataValue holding the int month number added by
                // InitListItems.
                item.DisplayText = info.GetMonthName((int)item.DataValue);
            }
        }

        /// <summary>
        /// Initializes the list items to contain the Month names.
        /// </summary>
        static void InitListItems(ValueListItemsCollection items)
        {
            DateTimeFormatInfo info = Common.Formatter.CurrentCulture.DateTimeFormat;

            items.Clear();

            // Month numbers 1 to 12 become the data values in order, so an item's index equals its
            // month minus one.
            for (int i = 1; i <= 12; i++) {
                items.Add(i, info.GetMonthName(i));
            }
        }

        #endregion Methods

        #region IValueControl interface Members

        string TelveTro.Common.Controls.IValueControl.Text
        {
            // The getter returns the control's Value as invariant text. The setter parses through
            // the Value setter; for example "3" selects the item at index 2.
            get { return Convert.ToString(Value, CultureInfo.InvariantCulture); }
            set { ((TelveTro.Common.Controls.IValueControl)this).Value = value; }
        }

        /// <summary>
        /// Gets/Sets the index value.  This function does not really correspond to the actual month.
        /// </summary>
        object TelveTro.Common.Controls.IValueControl.Value
        {
            get { return SelectedItem.DataValue; }
            set
            {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                // Anything Convert.ToInt32 accepts is taken, such as the string "12". Numbers
                // outside 1 to 12 throw before the selection changes.
                int month = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                if (month < 1 || month > 12) {
                    throw new ArgumentOutOfRangeException("value", "Must be between 1 and 12");
                }

                cachedSelectedIndex = month - 1;
                SelectedIndex = (int)cachedSelectedIndex;
            }
        }

        public string TextForLabel
        {
            get { return SelectedText; }
        }

        event EventHandler TelveTro.Common.Controls.IValueControl.ValueChanged
        {
            add { ValueChanged += value; }
            remove { ValueChanged -= value; }
        }

        event EventHandler TelveTro.Common.Controls.IValueControl.Leave
        {
            add { Leave += value; }
            remove { Leave -= value; }
        }

        event System.Windows.Forms.KeyEventHandler TelveTro.Common.Controls.IValueControl.KeyUp
        {
            add { KeyUp += value; }
            remove { KeyUp -= value; }
        }

        #endregion

        #region IMultiEditControl interface Members

        public bool SaveValues(Hashtable ht)
        {
            bool saveSuccess = false;
            
            try {
                // With no selected item, SelectedItem is null and the dereference throws. That
                // case, a null key or a duplicate key are all swallowed and return false.
                ht.Add(keyName, SelectedItem.DataValue);
                saveSuccess = true;
            }
            catch {
            }

            return saveSuccess;
        }

        #endregion
    }
}
