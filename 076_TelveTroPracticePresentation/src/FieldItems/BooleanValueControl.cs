// Missing class (no such control in the tree), written from BooleanFieldItem: a check box whose state a multi-edit save writes.
using System.Collections;
using System.Windows.Forms;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class BooleanValueControl : CheckBox, IMultiEditControl
    {
        private readonly string _columnNameKey;

        public BooleanValueControl(string columnNameKey) { _columnNameKey = columnNameKey; }

        /// <summary>Adds the column with the ticked state; false when the key is missing or already added.</summary>
        public bool SaveValues(Hashtable ht)
        {
            if (string.IsNullOrEmpty(_columnNameKey) || ht.ContainsKey(_columnNameKey))
                return false;
            ht.Add(_columnNameKey, Checked);
            return true;
        }
    }
}
