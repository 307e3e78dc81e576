/*
 * Shows a resizable dialog listing every portlet in ListItems as a checkbox row. A row starts
 * ticked when SelectedItems holds the same object or one with the same PortletType and
 * DisplayName. Setting either property rebuilds the whole list, so both can be set in any order.
 * Both OK and the three custom-portlet menu items copy the ticked rows into a new SelectedItems
 * list. The menu items also record the chosen action and row description, then close the form with
 * OK. Cancel leaves SelectedItems as it was. The menu is attached only while
 * IsCustomPortletDelegate is set.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.Dashboard
{
    /// <summary>
    /// Lets the user tick the portlets (PortletData) shown on a dashboard. Custom portlets can be
    /// added, edited or deleted from the list's menu: the choice closes the form with OK and is read
    /// from CustomPortletAction and CustomPortletDescription.
    /// </summary>
    public class AddPortletForm : JalsaLiaForm
    {
        /// <summary>
        /// The label is docked at the top above the list; its text stays empty unless the
        /// custom-portlet menu is available.
        /// </summary>
        private readonly Label _instructionLabel = new Label { Dock = DockStyle.Top, Height = 32 };
        /// <summary>
        /// CheckOnClick lets one click tick a row. IntegralHeight off lets the list fill the docked
        /// space exactly instead of snapping to whole rows.
        /// </summary>
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        /// <summary>
        /// The button's DialogResult ends a modal showing with OK, and its Click handler in the
        /// constructor copies the ticks first.
        /// </summary>
        private readonly Button _okButton = new Button { DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        private readonly Button _cancelButton = new Button { DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        /// <summary>
        /// This menu is attached to the list only while IsCustomPortletDelegate is non-null.
        /// </summary>
        private readonly ContextMenuStrip _menu = new ContextMenuStrip();
        private readonly ToolStripMenuItem _addItem = new ToolStripMenuItem(), _editItem = new ToolStripMenuItem(), _deleteItem = new ToolStripMenuItem();
        /// <summary>
        /// Never null: the setter swaps a null value for an empty list before FillList enumerates
        /// it.
        /// </summary>
        private ArrayList _listItems = new ArrayList();
        /// <summary>
        /// Reassigned only by the OK handler and CloseWith, never changed in place, so Cancel keeps
        /// the list the caller passed in.
        /// </summary>
        private ArrayList _selectedItems = new ArrayList();

        public AddPortletForm()
        {
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            // With a 295-pixel client width, Cancel ends at 287, leaving an 8-pixel margin; the
            // right/bottom anchors keep both buttons in that corner on resize.
            _okButton.SetBounds(130, 6, 75, 23);
            _cancelButton.SetBounds(212, 6, 75, 23);
            buttons.Controls.AddRange(new Control[] { _okButton, _cancelButton });
            // The Fill control comes first so that docking lays it out last, giving it whatever
            // space the top label and bottom panel leave.
            Controls.AddRange(new Control[] { _list, _instructionLabel, buttons });
            ClientSize = new System.Drawing.Size(295, 320);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = MaximizeBox = false;
            // Enter acts as OK and Escape as Cancel.
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            _menu.Items.AddRange(new ToolStripItem[] { _addItem, _editItem, _deleteItem });
            // Add is not about an existing row, so no description is passed.
            _addItem.Click += (s, e) => CloseWith(EditSequencerAction.Add, string.Empty);
            // MenuDescription is read at click time, so it names the row selected by the
            // right-click handler below.
            _editItem.Click += (s, e) => CloseWith(EditSequencerAction.Edit, MenuDescription);
            _deleteItem.Click += (s, e) => CloseWith(EditSequencerAction.Delete, MenuDescription);
            // Opening decides, each time the menu opens, whether Edit and Delete apply to the
            // selected row.
            _menu.Opening += Menu_Opening;
            // A right-click does not select by itself, so this selects the row under the pointer
            // before the menu opens. On empty space IndexFromPoint gives -1 and the earlier
            // selection stays.
            _list.MouseDown += (s, e) => { if (e.Button == MouseButtons.Right) { int i = _list.IndexFromPoint(e.Location); if (i >= 0) _list.SelectedIndex = i; } };
            // Copies the ticks into SelectedItems before the dialog closes.
            _okButton.Click += (s, e) => _selectedItems = CheckedData();
        }

        /// <summary>All portlets the user may choose from.</summary>
        public ArrayList ListItems
        {
            get { return _listItems; }
            set { _listItems = value ?? new ArrayList(); FillList(); }
        }

        /// <summary>The portlets ticked; set before showing, read after OK.</summary>
        public ArrayList SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value ?? new ArrayList(); FillList(); }
        }

        /// <summary>Tells whether a display name is a custom portlet; when null the custom-portlet menu is off.</summary>
        public IsCustomPortletDelegate IsCustomPortletDelegate
        {
            get { return _isCustomPortletDelegate; }
            // Attaching or detaching the menu here is the only switch for the custom-portlet
            // actions. PerformTranslation also reads this delegate to choose the instruction text.
            set { _isCustomPortletDelegate = value; _list.ContextMenuStrip = value != null ? _menu : null; }
        }
        private IsCustomPortletDelegate _isCustomPortletDelegate;

        /// <summary>The custom-portlet request chosen from the menu, or None.</summary>
        public EditSequencerAction CustomPortletAction { get; private set; } = EditSequencerAction.None;

        /// <summary>The description of the custom portlet the request is for (empty for Add).</summary>
        public string CustomPortletDescription { get; private set; } = string.Empty;

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = DashboardStrings.AddPortlet_SelectPortletsText;
            // The instruction text appears only when the right-click menu exists.
            _instructionLabel.Text = IsCustomPortletDelegate != null ? DashboardStrings.AddPortlet_InstructionLabel : string.Empty;
            _okButton.Text = ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = ControlStrings.Dialog_Cancel_Button;
            _addItem.Text = DashboardStrings.AddPortlet_AddCustomPortletMenuItem;
            _editItem.Text = DashboardStrings.AddPortlet_EditCustomPortletMenuItem;
            _deleteItem.Text = DashboardStrings.AddPortlet_DeleteCustomPortletMenuItem;
        }

        private void FillList()
        {
            // The list is rebuilt from scratch, so any ticks the user made are lost when ListItems
            // or SelectedItems is set again.
            _list.Items.Clear();
            foreach (PortletData data in _listItems)
            {
                _list.Items.Add(new Entry(data), IsSelected(data));
            }
        }

        private bool IsSelected(PortletData data)
        {
            foreach (PortletData selected in _selectedItems)
            {
                // Matching by type and name also ticks a PortletData that is a different object
                // with equal values. For example, a selected item with the same PortletType and
                // DisplayName as a list item ticks that row.
                if (ReferenceEquals(selected, data) || (selected.PortletType == data.PortletType && selected.DisplayName == data.DisplayName))
                    return true;
            }
            return false;
        }

        private ArrayList CheckedData()
        {
            var result = new ArrayList();
            // CheckedItems follows list order, so the result is ordered like ListItems, not like
            // the earlier selection.
            foreach (Entry entry in _list.CheckedItems)
                result.Add(entry.Data);
            return result;
        }

        private string MenuDescription
        {
            // Gives the untranslated DisplayName, which is what the delegate and the caller
            // compare against; it is empty when no row is selected.
            get { return _list.SelectedItem is Entry entry ? entry.Data.DisplayName : string.Empty; }
        }

        private void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Add stays enabled at all times. Edit and Delete need a selected row whose
            // untranslated name the delegate reports as custom.
            bool custom = _list.SelectedItem is Entry entry && IsCustomPortletDelegate != null && IsCustomPortletDelegate(entry.Data.DisplayName);
            _editItem.Enabled = _deleteItem.Enabled = custom;
        }

        private void CloseWith(EditSequencerAction action, string description)
        {
            // The ticks are kept even when leaving through the menu, so the caller can restore
            // them after handling the custom action.
            _selectedItems = CheckedData();
            CustomPortletAction = action;
            CustomPortletDescription = description;
            // Setting DialogResult before Close makes the caller see OK for every menu action.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>A list row: the portlet shown by its translated display name.</summary>
        private sealed class Entry
        {
            public Entry(PortletData data) { Data = data; }
            public PortletData Data { get; }
            /// <summary>
            /// The name is translated on each call, while Data keeps the raw name that the delegate
            /// and MenuDescription use.
            /// </summary>
            public override string ToString() { return GlossaryTerms.Instance.Translate(Data.DisplayName); }
        }
    }
}
