// Missing from the tree: written from this program's calls. The dialog that hosts FilterSetupControl.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.Filters {
    /// <summary>Lists and edits the saved filters of one filter type in a dialog.</summary>
    public class FilterSetupForm : JalsaLiaForm {
        private readonly FilterSetupControl _filterSetupControl;

        public FilterSetupForm(int filterType) {
            _filterSetupControl = new FilterSetupControl(filterType) { Dock = DockStyle.Fill };
            _filterSetupControl.RowDeleting += (s, e) => { if (RowDeleting != null) RowDeleting(this, e); };
            _filterSetupControl.Close += (s, e) => Close();
            _filterSetupControl.TextChanged += (s, e) => Text = _filterSetupControl.Text;
            Text = _filterSetupControl.Text;
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Controls.Add(_filterSetupControl);
        }

        /// <summary>Raised before a saved filter is deleted.</summary>
        public event DataRowChangeEventHandler RowDeleting;

        /// <summary>True when a filter was saved or deleted while the dialog was open.</summary>
        public bool Modified {
            get { return _filterSetupControl.Modified; }
        }
    }
}
