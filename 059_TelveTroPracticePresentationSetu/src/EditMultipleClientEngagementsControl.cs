// Missing project class, written from its callers (EditMultipleClientsScreen, IEditMultipleClientEngagementView,
// EditMultipleClientEngagementsPresenter): the wizard page that lists the engagements of the chosen clients
// (SystemFilter) with a check box each; the ticked engagement keys go on to the field edit page.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    public class EditMultipleClientEngagementsControl : UserControl, IEditMultipleClientEngagementView
    {
        private readonly CheckedListBox _engagementsListBox = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        private IDataService _dataService;

        public EditMultipleClientEngagementsControl()
        {
            Controls.Add(_engagementsListBox);
            // ItemCheck fires before the check state changes, so the event is raised once it has.
            _engagementsListBox.ItemCheck += (s, e) => BeginInvokeIfCreated(() => SelectionChanged?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler SelectionChanged;

        /// <summary>Restricts the engagements listed (by client); null lists none.</summary>
        public Expression SystemFilter { get; set; }

        public IDataService DataService => _dataService;

        public int SelectedCount => _engagementsListBox.CheckedItems.Count;

        public List<int> SelectedEngagementKeys => _engagementsListBox.CheckedItems.Cast<EngagementItem>().Select(i => i.Key).ToList();

        public void Initialize(IDataService dataService, Expression systemFilter)
        {
            _dataService = dataService;
            SystemFilter = systemFilter;
        }

        /// <summary>Shows the rows of an engagement table (key, client id and description columns), none ticked.</summary>
        public void SetDataBinding(object datasource)
        {
            _engagementsListBox.Items.Clear();
            if (datasource is DataTable table)
            {
                foreach (DataRow row in table.Rows)
                {
                    var clientId = table.Columns.Contains("client__client_id") ? row["client__client_id"] + " - " : string.Empty;
                    _engagementsListBox.Items.Add(new EngagementItem((int)row[(string)EngagementEntity.EngagementKey], clientId + row[(string)EngagementEntity.Description]));
                }
            }
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetSelected(IEnumerable<int> engagementKeys)
        {
            var keys = new HashSet<int>(engagementKeys);
            for (var i = 0; i < _engagementsListBox.Items.Count; i++)
                _engagementsListBox.SetItemChecked(i, keys.Contains(((EngagementItem)_engagementsListBox.Items[i]).Key));
        }

        public void ClearSelection()
        {
            foreach (int index in _engagementsListBox.CheckedIndices.Cast<int>().ToArray())
                _engagementsListBox.SetItemChecked(index, false);
        }

        private void BeginInvokeIfCreated(Action action)
        {
            if (IsHandleCreated) BeginInvoke(action); else action();
        }

        private sealed class EngagementItem
        {
            public EngagementItem(int key, string text) { Key = key; Text = text; }
            public int Key { get; }
            public string Text { get; }
            public override string ToString() => Text;
        }
    }
}
