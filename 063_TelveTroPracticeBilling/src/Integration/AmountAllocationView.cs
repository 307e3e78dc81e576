// Stand-in for the missing AmountAllocationView, written from this program's calls (IntegrationInvoiceView,
// IntegrationInvoicePresenter, InvoiceGenerator): chooses how integrated invoice amounts are allocated.
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Billing.Integration
{
    public class AmountAllocationView : UserControl, IAmountAllocationView
    {
        private readonly ComboBox _method = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly CheckBox _createLink = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        /// <summary>
        /// These keys live only in fields; each setter raises InfoChanged, even when the value is
        /// unchanged.
        /// </summary>
        private int? _staffKey, _engagementTemplateKey, _projectTemplateKey, _activityKey;

        /// <summary>Whether file cabinet links may be made at all; off until a file cabinet location is known.</summary>
        public static bool AllowCreateLinkToFileCabinet { get; set; }

        public AmountAllocationView()
        {
            // The combo lists every AmountAllocationMethod value.
            _method.DataSource = Enum.GetValues(typeof(AmountAllocationMethod));
            _createLink.Text = BillingStrings.AmountAllocationView_CreateLinksToUltraTaxCSInvoicesInFileCabinetCSLabel;
            // The checkbox's visibility follows the static flag only at construction, while
            // CreateLinkToFileCabinet reads the flag again on each call.
            _createLink.Visible = AllowCreateLinkToFileCabinet;
            // Added in reverse order of display, because docking runs from the last control back
            // to the first: the label is on top, then the method list, then the checkbox.
            Controls.Add(_createLink);
            Controls.Add(_method);
            Controls.Add(new Label { Text = BillingStrings.AmountAllocationView_AllocateInvoiceAmountsByLabel, Dock = DockStyle.Top, AutoSize = true });
            _method.SelectedIndexChanged += (s, e) => OnInfoChanged();
            _createLink.CheckedChanged += (s, e) => OnInfoChanged();
        }

        public event EventHandler InfoChanged;

        /// <summary>
        /// Builds a new snapshot from the current values on every read, so later edits don't change
        /// one already taken.
        /// </summary>
        public AmountAllocationInfo Info => new AmountAllocationInfo(Method, EngagementTemplateKey, ProjectTemplateKey, ActivityKey, StaffKey);
        /// <summary>
        /// Falls back to None when nothing is selected.
        /// </summary>
        public AmountAllocationMethod Method => _method.SelectedItem is AmountAllocationMethod m ? m : AmountAllocationMethod.None;
        public int? StaffKey { get => _staffKey; set { _staffKey = value; OnInfoChanged(); } }
        public int? EngagementTemplateKey { get => _engagementTemplateKey; set { _engagementTemplateKey = value; OnInfoChanged(); } }
        public int? ProjectTemplateKey { get => _projectTemplateKey; set { _projectTemplateKey = value; OnInfoChanged(); } }
        public int? ActivityKey { get => _activityKey; set { _activityKey = value; OnInfoChanged(); } }
        /// <summary>
        /// True only while the static flag allows links and the box is checked.
        /// </summary>
        public bool CreateLinkToFileCabinet => AllowCreateLinkToFileCabinet && _createLink.Checked;
        /// <summary>
        /// Setting the location raises no InfoChanged.
        /// </summary>
        public string FileCabinetDataLocation { get; set; }

        private void OnInfoChanged() => InfoChanged?.Invoke(this, EventArgs.Empty);
    }
}
