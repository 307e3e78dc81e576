using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public class EditMultipleStaffAssignmentControl : UserControl, IMultiEditControl
    {
        private System.ComponentModel.IContainer components;
        private LinkedMultiSelectionControl _linkedMultiSelectionControl;

        public EditMultipleStaffAssignmentControl()
        {
            InitializeComponent();
            _linkedMultiSelectionControl.OnTheFlyStrings = new StaffOnTheFlyStrings();
        }

        private string ColumnName { get; set; }

        public bool SaveValues(Hashtable ht)
        {
            if (!_linkedMultiSelectionControl.ValidateControl())
                return false;

            var selectedValues = _linkedMultiSelectionControl.GetSelectedValues;
            var primaryAssignmentKey = _linkedMultiSelectionControl.PrimaryAssignmentKey;
            if (primaryAssignmentKey == null && selectedValues.Count ==1)
                primaryAssignmentKey = selectedValues.First();

            ht.Add(ColumnName, new Tuple<IEnumerable<int>, int?> (selectedValues, primaryAssignmentKey));

            return true;

        }

        public static Control CreateMultipleStaffSelectionControl(string columnName)
        {
            var sc = new EditMultipleStaffAssignmentControl {ColumnName = columnName};

            var base_DataSet = new DataSet {Locale = CultureInfo.InvariantCulture};
            ScheduleItemAssignmentEntity.Instance.FillSchema(base_DataSet, false);

            sc._linkedMultiSelectionControl.BindData(base_DataSet, "Schedule_Item_Assignment",
                StaffEntity.Instance, StaffEntity.StaffKeyColumnDescriptor, StaffEntity.StaffIdColumnDescriptor,
                StaffEntity.DescriptionColumnDescriptor, ScheduleItemAssignmentEntity.ScheduleItemKey,
                ScheduleItemAssignmentEntity.StaffKey, new StaffAutoCompleter());

            // Parent Key must be set after bind data
            sc._linkedMultiSelectionControl.ParentPrimaryKey = 1; // just has to be a non-zero value

            // Perform translation
            sc._linkedMultiSelectionControl.PerformTranslation();

            return sc;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _linkedMultiSelectionControl = new LinkedMultiSelectionControl();
            SuspendLayout();
            // 
            // _linkedMultiSelectionControl
            // 
            _linkedMultiSelectionControl.AllowAdd = false;
            _linkedMultiSelectionControl.AllowDelete = false;
            _linkedMultiSelectionControl.AllowEdit = false;
            _linkedMultiSelectionControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _linkedMultiSelectionControl.HasPrimaryAssignment = true;
            _linkedMultiSelectionControl.Location = new System.Drawing.Point(0, 0);
            _linkedMultiSelectionControl.Margin = new System.Windows.Forms.Padding(0);
            _linkedMultiSelectionControl.Name = "_linkedMultiSelectionControl";
            _linkedMultiSelectionControl.OnlyAllowOneSelection = false;
            _linkedMultiSelectionControl.Size = new System.Drawing.Size(433, 49);
            _linkedMultiSelectionControl.TabIndex = 0;
            // 
            // EditMultipleStaffAssignmentControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_linkedMultiSelectionControl);
            Name = "EditMultipleStaffAssignmentControl";
            Size = new System.Drawing.Size(433, 49);
            ResumeLayout(false);
        }
    }


}
