using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Shows a project's or task's remaining-hours entries (the budget, the time entered and the manual
    /// adjustments, each with its running balance) in a dialog. Adjustments added, changed or deleted
    /// there go into the model's own data set; OK keeps them and sets the model's remaining hours to the
    /// last balance, Cancel puts the entries back as they were.
    /// </summary>
    internal class BudgetRemainingEntryPresenter
    {
        private const string EntryTableName = "Schedule_Item_Budget_Remaining_Entry";

        private readonly ProjectTaskModel _model;
        private readonly ICommonDataService _dataService;
        private readonly DataTable _entryTable;
        private readonly BudgetRemainingEntryView _view;

        private BudgetRemainingEntryPresenter(ProjectTaskModel model, BudgetRemainingEntryView view, bool readOnly)
        {
            _model = model;
            _dataService = model.DataService;
            _entryTable = model.DataSourceRow.Table.DataSet.Tables[EntryTableName];
            _view = view;
            _view.ReadOnly = readOnly;
            _view.LoadView += View_LoadView;
            _view.AddingNewEntry += View_AddingNewEntry;
            _view.CancelEntryUpdate += View_CancelEntryUpdate;
            _view.RowsDeleting += View_RowsDeleting;
        }

        /// <summary>
        /// The entries must already be in the model's data set (ScheduleItemBudgetRemainingEntryModel.LoadRemainingEntries).
        /// </summary>
        public static void ShowForm(IWin32Window owner, ProjectTaskModel model, bool readOnly)
        {
            using (var view = new BudgetRemainingEntryView { Dock = DockStyle.Fill })
            using (var form = new Form())
            {
                var presenter = new BudgetRemainingEntryPresenter(model, view, readOnly);
                // The copy keeps row states and original values, so Cancel can restore them.
                DataTable originalEntries = presenter._entryTable.Copy();

                var okButton = new Button { Text = Strings.OK, DialogResult = DialogResult.OK, Enabled = !readOnly };
                var cancelButton = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
                var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                buttonPanel.Controls.Add(cancelButton);
                buttonPanel.Controls.Add(okButton);

                form.Name = "BudgetRemainingEntryForm";
                form.Text = Strings.BudgetRemainingEntryForm_FormTitlebarText;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                form.Size = new Size(640, 420);
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;
                form.Controls.Add(view);
                form.Controls.Add(buttonPanel);
                form.Shown += (sender, e) => view.SetInitialFocus();
                form.FormClosing += presenter.Form_FormClosing;

                if (form.ShowDialog(owner) == DialogResult.OK)
                {
                    presenter.ApplyRemainingHours();
                }
                else
                {
                    presenter.RestoreEntries(originalEntries);
                }
            }
        }

        private void View_LoadView(object sender, EventArgs e)
        {
            _view.DataModels = ScheduleItemBudgetRemainingEntryModel.CreateEntryModels(_dataService, _entryTable.DataSet, _model.ScheduleItemKey, _model.BudgetedHours);
        }

        /// <summary>
        /// A new adjustment dated today follows the last entry in the running balance.
        /// </summary>
        private void View_AddingNewEntry(object sender, AddingNewEventArgs e)
        {
            var models = _view.DataModels;
            DataRow dataRow = _entryTable.NewRow();
            dataRow[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey] = _dataService.AllocateUniqueIdentifier(ScheduleItemBudgetRemainingEntryEntity.Instance);
            dataRow[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey] = _model.ScheduleItemKey;
            dataRow[ScheduleItemBudgetRemainingEntryEntity.UpdateStaffId] = _dataService.Authorization.StaffId;
            dataRow[ScheduleItemBudgetRemainingEntryEntity.EntryDate] = DateTime.Today;
            _entryTable.Rows.Add(dataRow);

            e.NewObject = new ScheduleItemBudgetRemainingEntryModel(_dataService, models.Count > 0 ? models[models.Count - 1] : null)
            {
                DataSourceRow = dataRow
            };
        }

        /// <summary>
        /// A cancelled new row takes its data row out of the table again.
        /// </summary>
        private void View_CancelEntryUpdate(object sender, ModelEventArgs<ScheduleItemBudgetRemainingEntryModel> e)
        {
            if (e.IsAddNewModel == true && e.Model?.DataSourceRow != null && e.Model.DataSourceRow.RowState == DataRowState.Added)
            {
                e.Model.DataSourceRow.Delete();
            }
        }

        private void View_RowsDeleting(object sender, BeforeRowsDeletedEventArgs e)
        {
            foreach (UltraGridRow row in e.Rows)
            {
                // The budget head and entered time have no row of their own to delete.
                if (row.ListObject is ScheduleItemBudgetRemainingEntryModel model && model.DataSourceRow != null && !model.SheetEntryKey.HasValue)
                {
                    model.DataSourceRow.Delete();
                }
            }
        }

        /// <summary>
        /// OK closes only when every entry is valid.
        /// </summary>
        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            var form = (Form)sender;
            if (form.DialogResult != DialogResult.OK)
                return;

            if (_view.DataModels.Any(model => !model.Validate()))
            {
                MessageBox.Show(form, SetupStrings.BudgetRemainingEntryPresenter_SaveValidationErrorMessage,
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The last running balance is the remaining hours; as the entries already add up to it, setting it
        /// writes no further entry.
        /// </summary>
        private void ApplyRemainingHours()
        {
            var models = _view.DataModels;
            decimal? balance = models.Count > 0 ? models[models.Count - 1].RunningBalance : null;
            _model.RemainingHours = balance ?? _model.BudgetedHours;
        }

        private void RestoreEntries(DataTable originalEntries)
        {
            _entryTable.BeginLoadData();
            _entryTable.Clear();
            _entryTable.Merge(originalEntries, false);
            _entryTable.EndLoadData();
        }
    }
}
