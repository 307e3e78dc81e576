// Stand-in for the missing StaffAdjustmentAllocationForm, written from this program's calls
// (DetailBillingViewBase): picks the staff member who receives the moved adjustments.
using System.Data;
using System.Windows.Forms;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public class StaffAdjustmentAllocationForm : Form
    {
        private readonly ComboBox _staff = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };

        public StaffAdjustmentAllocationForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog; MinimizeBox = MaximizeBox = false; StartPosition = FormStartPosition.CenterParent;
            Height = 130;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { cancel, ok, _staff });
            AcceptButton = ok; CancelButton = cancel;
        }

        /// <summary>Staff list (staff_KEY, staff_id) shown for choosing; set before ShowDialog.</summary>
        public DataTable StaffTable
        {
            set { _staff.DisplayMember = "staff_id"; _staff.ValueMember = "staff_KEY"; _staff.DataSource = value; }
        }

        /// <summary>The chosen staff member, or null when none is chosen.</summary>
        public int? StaffKEY => _staff.SelectedValue is int key ? key : (int?)null;
    }
}
