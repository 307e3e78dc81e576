/*
 * Offers a fixed set of items in a dropdown. The array given at construction is copied into one
 * ArrayList that every created combo binds to, showing each item's Text and storing its Value.
 */
using TelveTro.Practice.Controls;
using Infragistics.Win.UltraWinGrid;
using System.Collections;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class ExtensionFieldItem : FieldItem
    {
        private const string DisplayMember = "Text";
        private readonly ArrayList _extList = new ArrayList();

        public ExtensionFieldItem(string displayName, string columnName, string tableName, object[] list)
            : base(displayName, columnName, tableName)
        {
            _extList.AddRange(list);
        }

        public override Control GetEditControl()
        {
            var combo = new SingleValueControl(ColumnName)
            {
                DropDownStyle = UltraComboStyle.DropDownList
            };

            combo.InitializeLayout += combo_InitializeLayout;

            combo.DataSource = _extList;
            combo.DisplayMember = DisplayMember;
            combo.ValueMember = "Value";

            // With the DropDownList style nothing can be typed, so the first row is preselected
            // when the list is not empty.
            if (combo.Rows.Count > 0)
            {
                combo.Rows[0].Selected = true;
            }

            combo.Tag = this;
            return combo;
        }

        private static void combo_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Only the first band is handled. Headers are hidden, and every column except Text is
            // hidden, so an item with Text and Value members shows just its text.
            UltraGridBand band = e.Layout.Bands[0];
            band.ColHeadersVisible = false;
            foreach (UltraGridColumn column in band.Columns)
            {
                if (column.Key != DisplayMember)
                {
                    column.Hidden = true;
                }
                else
                {
                    column.Hidden = false;
                }
            }
        }
    }
}
