/*
 * Builds a list editor with a check box and fills its dropdown from ListFacade's copy of the named
 * list, optionally narrowed by a DataView row filter. The value member comes from the list
 * entity's primary key name, and the display member is the description column.
 */
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using System.Data;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class CheckedListFieldItem : ListFieldItem
    {
        private readonly bool isChecked;
        private readonly string rowFilter;

        public CheckedListFieldItem(string displayName, string columnName, string tableName, string listName, string listValueMember,
                             bool allowBlank, bool checkedValue, string rowFilter) : base(displayName, columnName, tableName, listName, listValueMember, allowBlank)
        {
            isChecked = checkedValue;
            this.rowFilter = rowFilter;
        }

        public override Control GetEditControl()
        {
            // The entity is looked up only to read its primary key name for ValueMember below.
            ServiceManager.CurrentDataService.TryGetEntity(ListName, out IEntity listEntity);

            var control = new ListWithCheckboxControl(ColumnName);
            control.Checked = isChecked;

            SingleValueControl dropdown = control.ListControl;

            dropdown.InitializeLayout +=
                new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(ComboInitializeLayout);
            // A null or empty filter binds the facade and the loaded data member directly.
            // Otherwise the loaded table is wrapped in an unsorted DataView over current rows with
            // the filter applied.
            if (string.IsNullOrEmpty(rowFilter))
            {
                dropdown.SetDataBinding(ListFacade.Instance,
                    ListFacade.Instance.LoadList(ListName, true));
            }
            else
            {
                string dataMember = ListFacade.Instance.LoadList(ListName, true);
                DataView dv = new DataView(ListFacade.Instance.Tables[dataMember], rowFilter, string.Empty, DataViewRowState.CurrentRows);
                dropdown.SetDataBinding(dv, string.Empty);
            }

            dropdown.ValueMember = listEntity.PrimaryKeyName;
            dropdown.DisplayMember = "description";
            if (AllowBlank)
            {
                dropdown.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDown;
            }
            else
            {
                dropdown.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
                // Without blanks the style forbids free entry, so the first visible row is
                // selected when the list has any rows.
                if (dropdown.Rows.VisibleRowCount > 0)
                {
                    dropdown.Rows.GetRowAtVisibleIndex(0).Selected = true;
                }
            }
            control.Tag = this;
            return control;
        }
    }
}
