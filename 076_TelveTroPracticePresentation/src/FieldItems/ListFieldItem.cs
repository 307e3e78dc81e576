using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.FieldItems {
    /// <summary>
    /// FieldItem class for fields which require a list selection from the user.
    /// </summary>
    public class ListFieldItem : FieldItem {
        /// <summary>
        /// Optional hook consulted before the default list binding; when it is null or declines,
        /// the combo falls back to loading ListName from ListFacade.
        /// </summary>
        private IListFieldControlInitializer _listControlInitializer;

        /// <summary>
        /// Gets the name of the list..
        /// </summary>
        /// <value>The name of the list.</value>
        protected string ListName { get; set; }

        /// <summary>
        /// Gets the list value member.
        /// </summary>
        /// <value>The list value member.</value>
        protected string ListValueMember { get; set; }

        /// <summary>
        /// Gets the display member.
        /// </summary>
        /// <value>The display member.</value>
        protected string DisplayMember { get; set; }

        /// <summary>
        /// Gets a value indicating whether [allow blank].
        /// </summary>
        /// <value><c>true</c> if [allow blank]; otherwise, <c>false</c>.</value>
        protected bool AllowBlank { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListFieldItem"/> class.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="listName">Name of the list.</param>
        /// <param name="listValueMember">The list value member.</param>
        /// <param name="allowBlank">if set to <c>true</c> [allow blank].</param>
        public ListFieldItem(string displayName, string columnName, string tableName, string listName, string listValueMember, bool allowBlank) : base(displayName, columnName, tableName) {
            // ListName is used both as the entity name for the primary key lookup and as the list
            // to load, so it must name a known entity.
            ListName = listName;
            ListValueMember = listValueMember;
            AllowBlank = allowBlank;
            // The display column is fixed to "description" here; ComboInitializeLayout shows only
            // this column and the id column.
            DisplayMember = "description";
        }

        public IListFieldControlInitializer ListControlInitializer
        {
            get { return _listControlInitializer; }
            set { _listControlInitializer = value; }
        }

        /// <summary>
        /// Gets the edit control.
        /// </summary>
        /// <returns></returns>
        public override Control GetEditControl() {
            IEntity entity;
            // The TryGetEntity result is not checked; entity is dereferenced below only on the
            // fallback path, so a failed lookup surfaces there.
            ServiceManager.CurrentDataService.TryGetEntity(ListName, out entity);

            var control = new SingleValueControl(ColumnName);

            // The initializer gets the first chance to set up the control; returning false means
            // it did not, and the default binding runs instead.
            if (_listControlInitializer == null || !_listControlInitializer.InitializeListControl(control, this))
            {
                control.InitializeLayout += ComboInitializeLayout;
                // The binding must be set before ValueMember and DisplayMember so those names
                // resolve against the loaded list's columns.
                control.SetDataBinding(ListFacade.Instance, ListFacade.Instance.LoadList(ListName, true));
                control.ValueMember = entity.PrimaryKeyName;
                control.DisplayMember = "description";
            }

            // With blanks allowed the user may type or clear the value, which maps to DBNull;
            // otherwise only list entries can be chosen.
            if(AllowBlank) {
                control.DropDownStyle = UltraComboStyle.DropDown;
                control.NullValue = DBNull.Value;
            } else {
                control.DropDownStyle = UltraComboStyle.DropDownList;
                // Without blanks the first visible row is preselected so the field never starts
                // empty; an empty list leaves nothing selected.
                if(control.Rows.VisibleRowCount > 0) {
                    control.Rows.GetRowAtVisibleIndex(0).Selected = true;
                }
            }
            // Tag links the control back to its field item so later code can find the item from
            // the control.
            control.Tag = this;

            return control;
        }

        /// <summary>
        /// COMBOs the initialize layout.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
        protected virtual void ComboInitializeLayout(object sender, InitializeLayoutEventArgs e) {
            // Only the display column and the id column derived from ListName stay visible; every
            // other list column is hidden.
            string idColumn = StringTools.GetIdColumnNameFromTableName(ListName);
            UltraGridBand band = e.Layout.Bands[0];
            int visibleColumnCount = 0;

            foreach(UltraGridColumn column in band.Columns) {
                if(column.Key != DisplayMember && column.Key != idColumn) {
                    column.Hidden = true;
                } else {
                    column.Hidden = false;
                    visibleColumnCount += 1;

                    // The description column gets the localized entity caption; the id column gets
                    // a generic header.
                    if(column.Key == "description") {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, ListName, column.Key);
                    } else {
                        column.Header.Caption = ControlStrings.ListFieldItem_IDColumnHeader;
                    }

                    if(DisplayMember == column.Key) {
                        column.SortIndicator = SortIndicator.Ascending;
                    }
                }
            }
            // With a single visible column a header adds nothing, so it is hidden.
            if(visibleColumnCount == 1) {
                band.ColHeadersVisible = false;
            }
        }
    }
}
