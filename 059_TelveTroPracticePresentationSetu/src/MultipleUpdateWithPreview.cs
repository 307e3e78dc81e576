// Missing project class, written from its callers (IMultipleUpdateView and the edit-multiple presenters,
// EditMultipleClientsScreen/EditMultipleStaffScreen, MultipleUpdateForm, 063 EditMultipleInvoicePresenter):
// the field rows to update above a preview grid of the records they change; with AllowRemove, selected
// preview entries can be dropped (F8 or the context menu) through the presenter.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// The field-row editor sits above a preview grid. The Presenter property connects the view to
    /// the logic: removals and update processing go through it.
    /// </summary>
    public class MultipleUpdateWithPreview : SmartUserControl, IMultipleUpdateView, ITranslator
    {
        private readonly Label _captionLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 20, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
        private readonly MultipleUpdateControl _updateControl = new MultipleUpdateControl { Dock = DockStyle.Top, Height = 130 };
        private readonly Panel _gridHeaderPanel = new Panel { Dock = DockStyle.Top, Height = 20 };
        private readonly Label _gridLabel = new Label { Dock = DockStyle.Left, AutoSize = true };
        private readonly Label _rightLabel = new Label { Dock = DockStyle.Right, AutoSize = true };
        private readonly Label _limitWarningLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 18, ForeColor = Color.DarkRed, Visible = false };
        private readonly UltraGrid _previewGrid = new UltraGrid { Dock = DockStyle.Fill };
        private readonly Label _instructionsLabel = new Label { Dock = DockStyle.Bottom, AutoSize = false, Height = 32 };
        private readonly ContextMenuStrip _gridMenu = new ContextMenuStrip();
        private readonly ToolStripMenuItem _removeMenuItem = new ToolStripMenuItem();
        private bool _allowRemove = true;
        /// <summary>
        /// Nesting depth of BeginBusyState calls. Only the change from 0 to 1 and back to 0 alters
        /// the cursor and the editor's Enabled state.
        /// </summary>
        private int _busyCount;

        public MultipleUpdateWithPreview()
        {
            _gridHeaderPanel.Controls.AddRange(new Control[] { _gridLabel, _rightLabel });
            // Docking is applied from the end of this collection first. The result from top to
            // bottom is caption, update control, grid header, limit warning, then the grid filling
            // the rest, with the instructions at the bottom.
            Controls.AddRange(new Control[] { _previewGrid, _limitWarningLabel, _gridHeaderPanel, _updateControl, _captionLabel, _instructionsLabel });
            _gridMenu.Items.Add(_removeMenuItem);
            // Attached from the start because _allowRemove defaults to true. AllowRemove's setter
            // detaches it again.
            _previewGrid.ContextMenuStrip = _gridMenu;
            _removeMenuItem.Click += (s, e) => RemoveSelectedEntries();
            // F8 also checks AllowRemove, because the check sits inside RemoveSelectedEntries and
            // not here.
            _previewGrid.KeyDown += (s, e) => { if (e.KeyCode == Keys.F8) RemoveSelectedEntries(); };
            PerformTranslation();
        }

        public IMultipleUpdatePresenter Presenter { get; set; }

        public SmartUserControl SmartPart => this;

        /// <summary>
        /// The setter ignores its value; the member exists to satisfy the interface.
        /// </summary>
        public bool ShowSmartGridsDisabledNonEditMode { set { } }

        public string Caption
        {
            get => _captionLabel.Text;
            set => _captionLabel.Text = value;
        }

        public string GridLabelText
        {
            get => _gridLabel.Text;
            set => _gridLabel.Text = value;
        }

        public string RightLabelText
        {
            get => _rightLabel.Text;
            set => _rightLabel.Text = value;
        }

        /// <summary>Whether entries can be removed from the preview (the instructions show only then).</summary>
        public bool AllowRemove
        {
            get => _allowRemove;
            // Clearing this removes the right-click path and hides the instructions. F8 is still
            // wired, but RemoveSelectedEntries then returns at once.
            set
            {
                _allowRemove = value;
                _instructionsLabel.Visible = value;
                _previewGrid.ContextMenuStrip = value ? _gridMenu : null;
            }
        }

        public object PreviewDataSource
        {
            get => _previewGrid.DataSource;
            set => _previewGrid.DataSource = value;
        }

        public UltraGrid PreviewGrid => _previewGrid;

        public MultipleUpdateControl UpdateControl => _updateControl;

        public Hashtable FieldUpdateValues => _updateControl.FieldUpdateValues;

        public void SetFieldItems(List<FieldItem> fieldItems, FieldItem defaultFieldItem) => _updateControl.SetFieldItems(fieldItems, defaultFieldItem);

        public void CloseForm(DialogResult result)
        {
            // Returns null while the control is not hosted in a form, and then the call does
            // nothing.
            var form = FindForm();
            if (form != null)
            {
                form.DialogResult = result;
                form.Close();
            }
        }

        public void BeginBusyState()
        {
            // Example: Begin, Begin, End leaves the count at 1, so the control stays busy; the
            // second End restores the cursor and re-enables the editor.
            if (_busyCount++ == 0)
            {
                Cursor = Cursors.WaitCursor;
                _updateControl.Enabled = false;
            }
        }

        public void EndBusyState()
        {
            // The guard keeps an unmatched End from taking the count below zero, which would leave
            // the next Begin unable to show the busy state.
            if (_busyCount > 0 && --_busyCount == 0)
            {
                Cursor = Cursors.Default;
                _updateControl.Enabled = true;
            }
        }

        /// <summary>
        /// Yes/No question captioned with the product name for the current UI culture; the caller
        /// checks for DialogResult.Yes.
        /// </summary>
        public DialogResult DisplayUpdateConfirmation(string message) =>
            MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        /// <summary>Shows (or with both texts empty hides) the warning that only part of the selection was loaded.</summary>
        public void SetResultLimitWarningText(string leftText, string rightText)
        {
            // Empty and null parts are dropped before joining. For example, ("A", null) gives "A";
            // ("A", "B") gives "A  B"; (null, "") gives "", which hides the label.
            _limitWarningLabel.Text = string.Join("  ", new[] { leftText, rightText }.Where(t => !string.IsNullOrEmpty(t)));
            _limitWarningLabel.Visible = _limitWarningLabel.Text.Length > 0;
        }

        /// <summary>Lets the field rows be built again for the next data source.</summary>
        public void ResetInitialization() => _updateControl.IsDataSourceSet = false;

        public void PerformTranslation()
        {
            _removeMenuItem.Text = Strings.MultipleUpdateWithPreview_ContextMenu_RemoveSelectedEntries;
            _instructionsLabel.Text = Strings.MultipleUpdateWithPreview_Instructions;
        }

        private void RemoveSelectedEntries()
        {
            if (!_allowRemove || Presenter == null) return;
            // The selection is copied to an array first, so the loop does not enumerate the live
            // selection while the presenter removes items. Each removal passes the bound record
            // (ListObject), not the grid row.
            foreach (var row in _previewGrid.Selected.Rows.Cast<UltraGridRow>().ToArray())
                Presenter.RemoveItem(row.ListObject);
        }
    }
}
