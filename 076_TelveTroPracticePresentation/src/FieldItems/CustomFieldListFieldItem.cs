/*
 * Builds a dropdown over the custom grouping list for this item's table, with add, edit and delete
 * turned off. On layout initialization it filters the dropdown to the rows for one custom field
 * key.
 */
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class CustomFieldListFieldItem : FieldItem
    {
        private readonly int _customFieldKey;

        public CustomFieldListFieldItem(string displayName, string columnName, string tableName, int customFieldKey)
            : base(displayName, columnName, tableName)
        {
            _customFieldKey = customFieldKey;
        }

        public override Control GetEditControl()
        {
            // For example, a TableName of Client gives the list name Custom_Grouping.Client.
            string listName = "Custom_Grouping." + TableName;

            var listControl = new CommonDropDownList();
            // Subscribed before Configure, so the filter is added whenever the layout is
            // initialized, including any initialization that Configure causes.
            listControl.InitializeLayout += listControl_InitializeLayout;
            DropDownListManagerBase.Instance.Configure(listControl, listName, true, null);
            listControl.AllowAdd = false;
            listControl.AllowEdit = false;
            listControl.AllowDelete = false;

            listControl.Tag = this;
            return listControl;
        }

        private void listControl_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            ColumnFilter customFieldKeyFilter = e.Layout.Bands[0].ColumnFilters[CustomFieldEntity.CustomFieldKey];
            FilterCondition customFieldKeyCondition = customFieldKeyFilter.FilterConditions.Add(FilterComparisionOperator.Equals, _customFieldKey);
            // The condition is tagged with a fixed marker string, as
            // CreateStaffQualificationsDropDown also does with its filter.
            customFieldKeyCondition.Tag = "SYSTEM_CUSTOMFIELDKEY";
        }
    }
}
