// Missing from the tree: written from this program's calls (DropDownListManagerBase.DropDownList_ChangeFilter).
using System;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Controls.Filters {
    /// <summary>
    /// Lets the user pick the active filter of a drop-down list among the saved filters of its type,
    /// or none; FilterSelectionClose reports the choice when the dialog closes.
    /// </summary>
    public class FilterSelectionForm : JalsaLiaForm {
        /// <summary>
        /// Each list entry pairs a filter id with its shown text; the list box displays ToString,
        /// so only the description appears.
        /// </summary>
        private sealed class Item {
            public int FilterId;
            public string Text;
            public override string ToString() { return Text; }
        }

        private readonly int _filterType;
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public event EventHandler<FilterSelectionCloseArgs> FilterSelectionClose;

        public FilterSelectionForm(string listName, int activeFilterId) {
            _filterType = CommonServiceManager.ActiveFilterManager.ConvertFilterListNameToID(listName);
            // The first entry, id -1 with empty text, stands for no filter, so choosing it reports
            // -1.
            _list.Items.Add(new Item { FilterId = -1, Text = String.Empty });
            var data = new FilterConfigurationDataSet();
            // Every opening reloads all saved filters into a new data set; only those whose type
            // matches the list are kept, sorted by description.
            new FilterProvider(CommonServiceManager.CurrentDataService).RefreshFilter(data);
            foreach (var row in data.Filter.Where(r => r.FilterTypeID == _filterType).OrderBy(r => r.Description))
                _list.Items.Add(new Item { FilterId = row.FilterID, Text = row.Description });
            // Preselects the active filter; an id not in the list falls back to the no-filter
            // entry, and -1 itself selects that entry.
            _list.SelectedItem = _list.Items.Cast<Item>().FirstOrDefault(i => i.FilterId == activeFilterId) ?? _list.Items[0];
            // Setting DialogResult on a modal dialog closes it, so a double-click acts like OK.
            _list.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };

            var ok = new Button { Text = ControlStrings.Dialog_OK_Button, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = ControlStrings.Dialog_Cancel_Button, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Width = 320;
            Height = 360;
        }

        /// <summary>
        /// The base handler runs before the choice is reported.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e) {
            base.OnFormClosed(e);
            var item = _list.SelectedItem as Item;
            var handler = FilterSelectionClose;
            // IsCancelled is true for every result but OK, closing by the title bar included; with
            // nothing selected the id reported is -1.
            if (handler != null)
                handler(this, new FilterSelectionCloseArgs(DialogResult != DialogResult.OK, item == null ? -1 : item.FilterId, _filterType));
        }
    }
}
