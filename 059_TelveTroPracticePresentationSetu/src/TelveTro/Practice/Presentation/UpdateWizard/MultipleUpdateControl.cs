/*
 * Manages a vertical list of rows, each choosing one field and an edit control for it, for
 * multiple-field updates. Rows are held in fieldUpdateRowControls, whose order is the display
 * order; UpdateDisplay positions them and enables their add and remove buttons. Rows are built
 * only once field items have been supplied and IsDataSourceSet is true. Selecting a field whose
 * item lists parent fields inserts rows for those parents ahead of it. Removing or reselecting a
 * row removes rows that depend on the old field. A field's choice list excludes fields already
 * chosen in other rows, unless a field is marked AlwaysAvailable. FieldUpdateValues collects all
 * rows' values into one Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class MultipleUpdateControl : UserControl
    {
        /// <summary>
        /// Decides where a new row goes when an add button is clicked: at the end of the list, or
        /// just after the clicked row.
        /// </summary>
        private AddMode addMode;
        /// <summary>
        /// The ordered list of row controls. When UpdateDisplay redraws, it adds rows to Controls
        /// in this order.
        /// </summary>
        private readonly ArrayList fieldUpdateRowControls = new ArrayList();
        private List<FieldItem> fieldList = new List<FieldItem>();
        private FieldItem _defaultFieldItem;
        /// <summary>
        /// The gap in pixels around and between rows, and the left margin. Default 8.
        /// </summary>
        private int rowSpacing = 8;
        /// <summary>
        /// Set while a combo box's items are being rebuilt, so the SelectionChanged caused by
        /// clearing the items is ignored.
        /// </summary>
        private bool updatingLists;

        public event EventHandler<EventArgs> UpdateControlSelectionChanged;
        public event EventHandler<EventArgs> UpdateControlAdded;
        public event EventHandler<EventArgs> UpdateControlRemoved;
        public event EventHandler<CancelEventArgs> EditControlValidating;

        public MultipleUpdateControl()
        {
            InitializeComponent();
        }

        public object[] SelectedUpdateControls
        {
            get
            {
                if (fieldUpdateRowControls == null)
                {
                    return null;
                }

                return fieldUpdateRowControls.ToArray();
            }
        }

        [Browsable(false)]
        public Hashtable FieldUpdateValues
        {
            get
            {
                // Every row writes into this one shared table through FillValues.
                var hashTable = new Hashtable(fieldUpdateRowControls.Count);
                foreach (MultipleUpdateFieldControl control in fieldUpdateRowControls)
                {
                    // A row's old error is cleared before it is checked again.
                    errorProvider1.SetError(control, string.Empty);
                    bool success = control.FillValues(hashTable);
                    if (!success)
                    {
                        // Stops at the first row that fails: that row is marked and null is
                        // returned, and rows after it are not checked or cleared.
                        errorProvider1.SetError(control, Strings.MultipleUpdateControl_NotValidForSelectedField);
                        return null;
                    }
                }

                return hashTable;
            }
        }

        public void SetFieldItems([NotNull] List<FieldItem> fieldItems, [CanBeNull] FieldItem defaultFieldItem)
        {
            // The list is stored as given, not copied. The rebuild below only happens if
            // IsDataSourceSet is already true.
            fieldList = fieldItems;
            _defaultFieldItem = defaultFieldItem;
            InitUpdateControls();
        }

        private bool _isDataSourceSet;

        [DefaultValue(false)]
        [Browsable(false)]
        public bool IsDataSourceSet
        {
            get { return _isDataSourceSet; }
            set
            {
                // Only a change from false to true triggers a rebuild. Because SetFieldItems also
                // rebuilds, the two can be set in either order.
                if (_isDataSourceSet != value)
                {
                    _isDataSourceSet = value;
                    if (_isDataSourceSet)
                    {
                        InitUpdateControls();
                    }
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(8)]
        public int RowSpacing
        {
            get { return rowSpacing; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException(Strings.MultipleUpdateControl_RowSpacingSizeAlert, nameof(value));
                }

                if (rowSpacing != value)
                {
                    rowSpacing = value;

                    // Rows are only moved, not re-added to Controls, because their set is
                    // unchanged.
                    BeginUpdate();
                    UpdateDisplay(false);
                    EndUpdate();
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(AddMode.Append)]
        public AddMode AddNewMode
        {
            get { return addMode; }
            set { addMode = value; }
        }

        public MultipleUpdateFieldControl AddField(int index)
        {
            MultipleUpdateFieldControl newControl = CreateNewControl();

            BeginUpdate();

            // An index of -1 appends the row and adds it to Controls at once. Any other index
            // inserts the row after the given row but leaves it out of Controls, so the caller
            // must call UpdateDisplay(true).
            if (index == -1)
            {
                fieldUpdateRowControls.Add(newControl);
                Controls.Add(newControl);
            }
            else
            {
                fieldUpdateRowControls.Insert(index + 1, newControl);
            }

            EndUpdate();

            return newControl;
        }

        private void InitUpdateControls()
        {
            if (fieldList.Count > 0 && IsDataSourceSet)
            {
                // Every existing child control is disposed and removed, and the rows are rebuilt
                // from scratch.
                fieldUpdateRowControls.Clear();
                foreach (Control item in Controls)
                {
                    item.Dispose();
                }

                Controls.Clear();
                multipleUpdateFieldControl1 = null;

                if (fieldUpdateRowControls.Count == 0)
                {
                    multipleUpdateFieldControl1 = CreateNewControl();
                    fieldUpdateRowControls.Add(multipleUpdateFieldControl1);
                    multipleUpdateFieldControl1.FieldsComboBox.SelectedIndex = 0;
                }
                else
                {
                    multipleUpdateFieldControl1 = (MultipleUpdateFieldControl)fieldUpdateRowControls[0];
                }

                // With a default field, the first row is locked to that field with its combo
                // disabled, and a second, free row is added straight away.
                if (_defaultFieldItem != null)
                {
                    multipleUpdateFieldControl1.FieldsComboBox.Enabled = false;
                    multipleUpdateFieldControl1.FieldsComboBox.SelectedIndex = fieldList.IndexOf(_defaultFieldItem);
                    fieldUpdateRowControls.Add(CreateNewControl());
                }

                // Redraw is needed because Controls was just cleared.
                UpdateDisplay(true);
            }
        }

        public void UpdateDisplay(bool redraw)
        {
            if (redraw)
            {
                Controls.Clear();
            }

            // Layout example: rowSpacing 8 with rows 24 high puts the rows at y 8 and 40; pos ends
            // at 64, so Height becomes 65.
            int y = rowSpacing;
            // This is the row count. Add stays enabled while there are fewer rows than fields:
            // with 3 fields, 2 rows can still add and 3 rows cannot.
            int addButtonEnabledCount = fieldUpdateRowControls.Count;

            int pos = 0;
            foreach (MultipleUpdateFieldControl updateControl in fieldUpdateRowControls)
            {
                if (redraw)
                {
                    Controls.Add(updateControl);
                }

                // Every row except the locked default row gets a remove button.
                if (_defaultFieldItem == null || updateControl != multipleUpdateFieldControl1)
                {
                    updateControl.RemoveButtonEnabled = true;
                }

                updateControl.AddButtonEnabled = addButtonEnabledCount < fieldList.Count;
                updateControl.Location = new Point(rowSpacing, y);
                pos = updateControl.Location.Y + updateControl.Height;
                y += (updateControl.Height + rowSpacing);
            }

            Height = pos + 1;

            UpdateFieldControlWidth();

            // A single remaining row cannot be removed, so the list never becomes empty through
            // the UI.
            if (addButtonEnabledCount == 1)
            {
                ((MultipleUpdateFieldControl)fieldUpdateRowControls[0]).RemoveButtonEnabled = false;
            }
        }

        private void BeginUpdate()
        {
            SuspendLayout();
        }

        private void EndUpdate()
        {
            ResumeLayout();
        }

        public void UpdateFieldControlWidth()
        {
            foreach (MultipleUpdateFieldControl multipleUpdateFieldControl in fieldUpdateRowControls)
            {
                // Row width is the client width less both margins and 10. For example, 520 − 16 −
                // 10 gives 494.
                multipleUpdateFieldControl.Width = ClientSize.Width - rowSpacing * 2 - 10;
            }
        }

        private ArrayList GetAvailableFieldsList()
        {
            // The method starts with every field, then removes each field whose ColumnName matches
            // a selection in any row, including the asking row's own selection.
            var availableFields = new ArrayList(fieldList.Count);
            availableFields.AddRange(fieldList);

            foreach (MultipleUpdateFieldControl multipleUpdateFieldControl in fieldUpdateRowControls)
            {
                var selectedFieldItem = multipleUpdateFieldControl.FieldsComboBox.SelectedItem as FieldItem;
                // Fields marked AlwaysAvailable stay selectable in any number of rows.
                if (selectedFieldItem != null && !selectedFieldItem.AlwaysAvailable)
                {
                    foreach (FieldItem fieldItem in fieldList)
                    {
                        if (fieldItem != null && selectedFieldItem.ColumnName == fieldItem.ColumnName)
                        {
                            availableFields.Remove(fieldItem);
                        }
                    }
                }
            }

            return availableFields;
        }

        private void UpdateAvailableFieldsList(MultipleUpdateFieldControl control)
        {
            // The flag is reset in finally, so an exception cannot leave selection handling
            // switched off.
            updatingLists = true;
            try
            {
                ArrayList availableFields = GetAvailableFieldsList();

                object selectedItemObj = control.FieldsComboBox.SelectedItem;

                control.FieldsComboBox.Items.Clear();
                control.FieldsComboBox.Items.AddRange(availableFields.ToArray());

                // The row's own field was removed by GetAvailableFieldsList, so it is put back at
                // the top and selected again.
                if (selectedItemObj != null)
                {
                    control.FieldsComboBox.Items.Insert(0, selectedItemObj);
                    control.FieldsComboBox.SelectedItem = selectedItemObj;
                }
            }
            finally
            {
                updatingLists = false;
            }
        }

        private void multipleUpdateFieldControl_AddField(object sender, EventArgs e)
        {
            // In Insert mode a click on a middle row places the new row after it. For example,
            // with rows [A,B,C] a click on B puts the new row at index 2.
            int lastClickedControlIndex = fieldUpdateRowControls.IndexOf(sender);

            bool isTheLastControl = (lastClickedControlIndex == fieldUpdateRowControls.Count - 1);
            bool shouldAppendNewControl = (addMode == AddMode.Append || isTheLastControl);

            if (shouldAppendNewControl)
            {
                lastClickedControlIndex = -1;
            }

            MultipleUpdateFieldControl newControl = AddField(lastClickedControlIndex);

            // Inserted rows are not in Controls yet, so redraw only when the row was inserted
            // rather than appended.
            UpdateDisplay(lastClickedControlIndex != -1);

            newControl.Focus();

            if (UpdateControlAdded != null)
            {
                UpdateControlAdded(this, new EventArgs());
            }
        }

        public void RemoveField(MultipleUpdateFieldControl multipleUpdateFieldControl)
        {
            BeginUpdate();

            try
            {
                // Rows that depend on this row's field are removed before the row itself.
                RemoveChildFieldItems(multipleUpdateFieldControl.FieldsComboBox.SelectedItem as FieldItem, multipleUpdateFieldControl);

                Controls.Remove(multipleUpdateFieldControl);
                fieldUpdateRowControls.Remove(multipleUpdateFieldControl);
                UpdateDisplay(false);
            }
            finally
            {
                EndUpdate();
            }
        }

        private MultipleUpdateFieldControl CreateNewControl()
        {
            // The new row offers only the fields not yet taken and selects the first one, so at
            // least one field must still be available.
            var multipleUpdateFieldControl = new MultipleUpdateFieldControl();
            multipleUpdateFieldControl.FieldsComboBox.Items.AddRange(GetAvailableFieldsList().ToArray());
            multipleUpdateFieldControl.FieldsComboBox.SelectedIndex = 0;
            multipleUpdateFieldControl.SelectionChanged += multipleUpdateFieldControl_SelectionChanged;
            multipleUpdateFieldControl.AddField += multipleUpdateFieldControl_AddField;
            multipleUpdateFieldControl.RemoveField += multipleUpdateFieldControl_RemoveField;
            multipleUpdateFieldControl.GotFocus += multipleUpdateFieldControl_GotFocus;
            multipleUpdateFieldControl.EditControlValidating += multipleUpdateFieldControl_EditControlValidating;
            // The value key and edit control start out matching that first field.
            var fieldItem = (FieldItem)multipleUpdateFieldControl.FieldsComboBox.SelectedItem;
            multipleUpdateFieldControl.ValueKeyName = fieldItem.ColumnName;
            multipleUpdateFieldControl.EditControl = fieldItem.GetEditControl();
            multipleUpdateFieldControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            multipleUpdateFieldControl.PerformTranslation();
            return multipleUpdateFieldControl;
        }

        private void multipleUpdateFieldControl_RemoveField(object sender, EventArgs e)
        {
            var multipleUpdateFieldControl = sender as MultipleUpdateFieldControl;
            // The position is taken before removal so that focus can move to the row that takes
            // its place.
            int index = fieldUpdateRowControls.IndexOf(multipleUpdateFieldControl);
            RemoveField(multipleUpdateFieldControl);
            // The row is disposed only after it has left both Controls and the row list.
            multipleUpdateFieldControl.Dispose();

            // Removing a row together with its child rows can leave none; a new row is added
            // then, so at least one row always remains.
            if (fieldUpdateRowControls.Count == 0)
            {
                AddField(-1);
                UpdateDisplay(false);
            }

            // For example, removing the last of [A,B,C] (index 2) leaves 2 rows, so focus goes to
            // B, the new last row.
            if (index < fieldUpdateRowControls.Count)
            {
                ((MultipleUpdateFieldControl)fieldUpdateRowControls[index]).Focus();
            }
            else
            {
                ((MultipleUpdateFieldControl)fieldUpdateRowControls[fieldUpdateRowControls.Count - 1]).Focus();
            }

            if (UpdateControlRemoved != null)
            {
                UpdateControlRemoved(this, new EventArgs());
            }
        }

        private void RemoveChildFieldItems(FieldItem parentFieldItem, MultipleUpdateFieldControl currentControl)
        {
            if (parentFieldItem == null) return;

            bool childrenRemoved = false;
            // Finds the other rows whose selected field lists parentFieldItem among its
            // ParentFieldItems.
            var childControls = from control in fieldUpdateRowControls.Cast<MultipleUpdateFieldControl>()
                                let field = control.FieldsComboBox.SelectedItem as FieldItem
                                where control != currentControl
                                    && field != null
                                    && field.ParentFieldItems != null
                                    && field.ParentFieldItems.Contains(parentFieldItem)
                                select control;

            // The query is lazy, so ToArray takes a snapshot first. Removing items from the
            // ArrayList while the query was still reading it would throw.
            foreach (var childControl in childControls.ToArray())
            {
                childrenRemoved = true;
                int childIndex = fieldUpdateRowControls.IndexOf(childControl);
                Controls.Remove(childControl);
                fieldUpdateRowControls.RemoveAt(childIndex);
            }

            // Update available fields if children were removed
            if (childrenRemoved)
            {
                UpdateAvailableFieldsList(currentControl);
            }
        }

        /// <summary>
        /// The first row. UpdateDisplay uses it to recognise the locked default-field row.
        /// </summary>
        private MultipleUpdateFieldControl multipleUpdateFieldControl1;

        private void multipleUpdateFieldControl_SelectionChanged(object sender, EventArgs e)
        {
            // Selection changes caused by rebuilding the combo box items are ignored.
            if (updatingLists)
            {
                return;
            }

            bool parentFieldItemAdded = false;

            var currentControl = sender as MultipleUpdateFieldControl;
            var newFieldItem = currentControl.FieldsComboBox.SelectedItem as FieldItem;
            Control newControl = null;

            BeginUpdate();

            try
            {
                // Rows added for the previously selected field's parents are removed first.
                RemoveChildFieldItems(currentControl.PreviousFieldItem, currentControl);

                if (newFieldItem.ParentFieldItems != null && newFieldItem.ParentFieldItems.Any())
                {
                    int index = fieldUpdateRowControls.IndexOf(currentControl);
                    var copy = GetAvailableFieldsList();

                    foreach (FieldItem parentItem in newFieldItem.ParentFieldItems)
                    {
                        // A parent field gets a row only if no row has already chosen it.
                        if (copy.Contains(parentItem))
                        {
                            var parentControl = CreateNewControl();
                            parentControl.FieldsComboBox.SelectedItem = parentItem;
                            parentControl.ValueKeyName = parentItem.ColumnName;
                            parentControl.EditControl = parentItem.GetEditControl();
                            // The index advances after each insert, so parent rows appear in their
                            // listed order ahead of the current row. For example, with the current
                            // row at index 1 and parents P1 and P2, the order becomes P1 at 1, P2
                            // at 2 and the current row at 3.
                            fieldUpdateRowControls.Insert(index++, parentControl);
                            parentFieldItemAdded = true;

                            if (newControl == null)
                            {
                                newControl = parentControl;
                            }
                        }
                    }
                }

                currentControl.ValueKeyName = newFieldItem.ColumnName;
                currentControl.EditControl = newFieldItem.GetEditControl();
                errorProvider1.SetError(currentControl, string.Empty);
                // Inserted parent rows are not in Controls yet, so redraw happens only when some
                // were added.
                UpdateDisplay(parentFieldItemAdded);
            }
            finally
            {
                EndUpdate();
            }

            // Focus goes to the first parent row that was inserted, if any.
            if (newControl != null)
            {
                newControl.Focus();
            }

            if (UpdateControlSelectionChanged != null)
            {
                UpdateControlSelectionChanged(this, new EventArgs());
            }
        }

        private void multipleUpdateFieldControl_GotFocus(object sender, EventArgs e)
        {
            var control = sender as MultipleUpdateFieldControl;
            if (control == null)
            {
                throw new ArgumentException(Strings.MultipleUpdateControl_GotFocusArgumentException);
            }

            // Each time a row gains focus, its choices are refreshed so that fields picked in
            // other rows since then are left out.
            UpdateAvailableFieldsList(control);
        }

        private void multipleUpdateFieldControl_EditControlValidating(object sender, CancelEventArgs e)
        {
            if (EditControlValidating != null)
            {
                // The row's CancelEventArgs are passed on with this control as sender, so a
                // handler that sets Cancel affects the row's validation.
                EditControlValidating(this, e);
            }
        }
    }
}
