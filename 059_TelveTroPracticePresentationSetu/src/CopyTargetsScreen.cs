/*
 * User control that pairs a staff search box with a staff target grid. It passes each search box
 * value change on as its own StaffValueChanged event, which the presenter handles. StaffKey
 * exposes the chosen staff as a nullable int. ReadOnly switches the control's edit mode.
 * Translation sets the label text from resources and forwards to both child controls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.PracticeSchema;


namespace TelveTro.Practice.Presentation.Setup
{
    public partial class CopyTargetsScreen : ApplicationScreenBase
    {
        /// <summary>
        /// Raised on every value change of the search box, including when the selection is cleared.
        /// </summary>
        public event EventHandler<EventArgs> StaffValueChanged;
        bool _readOnly = false;

        public CopyTargetsScreen()
        {
            InitializeComponent();
        }

        public string StaffID
        {
            get
            {
                return _staffSearchTextBox.Text;
            }
        }

        public int? StaffKey
        {
            get
            {
                // Both a missing key and a database null count as no selection.
                if (_staffSearchTextBox.Key == null || _staffSearchTextBox.Key == DBNull.Value)
                    return null;

                // Any other Key value is unboxed as int, so it must hold a boxed int.
                return (int)_staffSearchTextBox.Key;
            }
        }

        /// <summary>
        /// This property controls whether the user interface is editable or display only.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // Each assignment calls SetEditMode, even when the value does not change.
                _readOnly = value;
                OnReadOnlyChanged();
            }
        }

        public StaffTargetView StaffTargetView
        {
            get
            {
                return staffTargetView1;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public DataTable StaffData { get; set; }

        private void OnReadOnlyChanged()
        {
            this.SetEditMode(_readOnly);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad: the search box offers only active staff and allows no add,
            // edit or delete.
            _staffSearchTextBox.FilterActiveOnly = true;
            _staffSearchTextBox.AllowAdd = false;
            _staffSearchTextBox.AllowEdit = false;
            _staffSearchTextBox.AllowDelete = false;
            // The target grid's menu is hidden as well.
            staffTargetView1.HideGridMenu = true;
        }

        private void _staffSearchTextBox_ValueChanged(object sender, EventArgs e)
        {
            OnStaffValueChanged();           
        }

        protected virtual void OnStaffValueChanged()
        {
            // Raised only when a handler is attached.
            if (StaffValueChanged != null)
            {
                StaffValueChanged(this, EventArgs.Empty);
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            // The label text comes from the resource strings here instead of from the designer.
            _copyTargetsLabel.Text = Strings.CopyTargetsScreen_CopyTargetsLabel;
            staffTargetView1.PerformTranslation();
            _staffSearchTextBox.PerformTranslation();
        }
    }
}
