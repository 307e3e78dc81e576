/*
 * A modal dialog for editing one schedule entry for a staff member. The static Show builds the
 * form, calls LoadData to fetch a ScheduleEntryFormModel, and only opens the dialog if that model
 * exists. OnLoad then binds the controls to the model and makes the fields read-only when the
 * current user may not edit that staff member's calendar. OK sends the model's table to the data
 * service and closes only if the save reports no errors. The open-schedule-item button opens the
 * linked item, then reloads and rebinds the model, or cancels if the entry is gone. LoadData must
 * run before the form loads, because OnLoad and CreateBindings read _model.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public partial class ScheduleEntryForm : JalsaLiaForm
    {
        /// <summary>
        /// Kept from LoadData so the OK handler can save through the same service.
        /// </summary>
        private ICommonDataService _dataService;
        /// <summary>
        /// Null until LoadData succeeds, and null again after a failed reload; CreateBindings,
        /// OnLoad and UpdateSet all read it.
        /// </summary>
        private ScheduleEntryFormModel _model;

        public ScheduleEntryForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// show the page dialog
        /// </summary>
        /// <returns> true for OK, false for cancel </returns> 
        public static bool Show([CanBeNull] Form owner, [NotNull] ICommonDataService dataService
            , int scheduleEntryKey, int scheduleItemKey)
        {
            // The using block disposes the form on both paths, including the early return when
            // loading fails.
            using (var form = new ScheduleEntryForm() { Owner = owner })
            {
                // Loading happens before ShowDialog so that OnLoad already has a model; on failure
                // the dialog is never shown and the caller gets false.
                if (!form.LoadData(dataService, scheduleEntryKey, scheduleItemKey))
                {
                    return false; //we can get here if something got deleted out from under us before we got a chance to show
                }
                return form.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// returns a dataset pre-loaded with the schema and any updated changes
        /// </summary>
        [NotNull]
        public DataSet UpdateSet
        {
            get
            {
                // A fresh DataSet gets the schedule entry schema first, so the merged table takes
                // that structure; Merge then copies in the whole table that holds the model's row,
                // with its pending changes.
                var updateSet = new DataSet() { Locale = CultureInfo.InvariantCulture };
                ScheduleEntryEntity.Instance.FillSchema(updateSet, false);
                updateSet.Merge(_model.DataRowScheduleEntry.Table);

                return updateSet;
            }
        }

        /// <summary>
        /// populate the form with dataset
        /// </summary>
        public bool LoadData([NotNull] ICommonDataService dataService, int scheduleEntryKey, int scheduleItemKey)
        {
            _dataService = dataService;
            // Returns null when the entry or its item can no longer be found.
            _model = ScheduleEntryFormModel.GetScheduleEntryFormData(dataService, scheduleEntryKey, scheduleItemKey);
            if (_model == null)
            {
                //Record deleted by another process
                MessageBox.Show(
                    Owner,
                    GlossaryTerms.Instance.Translate(Strings.ScheduleEntryForm_CalendarEntryMessage),
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                // The caller must not show the form when this returns false.
                return false; //data unavailable
            }
            return true; //data loaded
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // In the designer there is no model to bind, so setup stops here.
            if (DesignMode)
            {
                return;
            }

            CreateBindings();

            // Edit rights are checked per staff key; the OK and open-item buttons stay active
            // either way.
            bool staffCanEdit = CalendarSecurityHelper.CanEdit(_model.StaffKey);
            _startDateTimeEditor.ReadOnly = !staffCanEdit;
            _endDateTimeEditor.ReadOnly = !staffCanEdit;
            _isLooselyScheduleCheckbox.Enabled = staffCanEdit;
            _scheduledHoursEditBox.ReadOnly = !staffCanEdit;
        }

        private void CreateBindings()
        {
            _openScheduleItemButton.Text = StringFormatter.Format(Strings.ScheduleEntryForm_OpenButtonString, new[] { _model.ScheduleItemTypeDescription });

            _scheduleItemHeading.Text = _model.ScheduleItemTypeDescription;
            _staffStaticLabel.Text = GlossaryTerms.Instance.Translate(DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Schedule_Entry", (string)ScheduleEntryEntity.StaffKey));

            // CreateBindings runs again after the schedule item is reopened. Adding a second
            // binding to the same property throws, so old bindings to the previous model object
            // are removed first.
            foreach (Control control in _tableLayoutPanelSchEntry.Controls)
            {
                control.DataBindings.Clear();
            }

            _scheduleItemLabel.DataBindings.Add("Text", _model, "ScheduleItemDescription", false, DataSourceUpdateMode.OnPropertyChanged);
            _startDateTimeEditor.DataBindings.Add("Value", _model, "StartLocal", false, DataSourceUpdateMode.OnPropertyChanged);
            _endDateTimeEditor.DataBindings.Add("Value", _model, "EndLocal", false, DataSourceUpdateMode.OnPropertyChanged);
            // With formatting on, a null hours value is shown as 0.0 instead of blank.
            _remainingHoursLabel.DataBindings.Add("Text", _model, "RemainingHours", true, DataSourceUpdateMode.OnPropertyChanged, 0.0m);
            _otherScheduledHoursLabel.DataBindings.Add("Text", _model, "OtherScheduledHours", true, DataSourceUpdateMode.OnPropertyChanged, 0.0m);
            _totalScheduledHours.DataBindings.Add("Text", _model, "TotalScheduledHours", true, DataSourceUpdateMode.OnPropertyChanged, 0.0m);
            _unscheduledHoursLabel.DataBindings.Add("Text", _model, "UnscheduledHours", true, DataSourceUpdateMode.OnPropertyChanged, 0.0m);
            _scheduledHoursEditBox.DataBindings.Add("Text", _model, "ScheduledHours", true, DataSourceUpdateMode.OnPropertyChanged, 0.0m);
            // The editable box and this read-only box share one property, so typing hours updates
            // the "to go" figure at once.
            _scheduledHoursToGoEditBox.DataBindings.Add("Text", _model, "ScheduledHours", true, DataSourceUpdateMode.OnPropertyChanged, 0.0m);
            // The hours box is enabled only while the loosely-scheduled checkbox is checked.
            _scheduledHoursEditBox.DataBindings.Add("Enabled", _isLooselyScheduleCheckbox, "Checked", true, DataSourceUpdateMode.OnPropertyChanged, 0.0m);
            _staffDescriptionLabel.DataBindings.Add("Text", _model, "StaffIdAndDescription", false, DataSourceUpdateMode.OnPropertyChanged);
            _isLooselyScheduleCheckbox.DataBindings.Add("Checked", _model, "IsLooselyScheduled", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            // Errors come back on the rows of the returned DataSet rather than as an exception.
            var resultDataSet = _dataService.Update(UpdateSet);
            if (resultDataSet.HasErrors)
            {
                var errors = DataSetTools.GetAllErrors(resultDataSet);
                // Only the first error is reported: Item1 is its row, used for the table caption,
                // and Item3 is the message text.
                var firstError = errors.FirstOrDefault();
                DataRow dataRow = firstError.Item1;
                string entityCaption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, dataRow.Table.TableName);
                string message = StringFormatter.Format(Strings.ScheduleEntryForm_AlertMessage, new[] { entityCaption, Environment.NewLine, firstError.Item3 });

                MessageBox.Show(Owner, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The dialog stays open so the user can correct the entry and press OK again.
                return;
            }

            // The OK button has no DialogResult of its own, so the form closes only here, after a
            // save without errors.
            DialogResult = DialogResult.OK;
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void _openScheduleItemButton_Click(object sender, EventArgs e)
        {
            // The wait cursor stays until the item form returns and any reload finishes.
            Cursor = Cursors.WaitCursor;
            var args = new OpenScheduleItemArgs
                           {
                               ScheduleItemType = _model.ScheduleItemType,
                               ScheduleItemKey = _model.ScheduleItemKey
                           };
            // Only a non-null result from the item form leads to a reload, because changes to the
            // item can alter the hours shown here.
            if (null != SchedulingItemForm.OpenScheduleItem(FindForm(), args))
            {
                // LoadData replaces _model with a new object, so the controls must be bound again
                // to it.
                if (LoadData(_model.DataService, _model.ScheduleEntryKey, _model.ScheduleItemKey))
                {
                    CreateBindings();
                }
                else
                {
                    //There was delete somewhere else so we need to close out
                    DialogResult = DialogResult.Cancel;
                }
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Sets every caption from resources for the current UI culture; the staff caption is set
        /// again by CreateBindings from entity metadata.
        /// </summary>
        public override void PerformTranslation()
        {
            CultureInfo culture = Formatter.CurrentUICulture;
            Text = Strings.ScheduleEntryForm_PageTitle;
            _descriptionStaticLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Schedule_Item", (string)ScheduleItemEntity.Description);
            _staffStaticLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
            _scheduleEntryHeading.Text = Strings.ScheduleEntryForm_ScheduleEntryHeading;
            _isLooselyScheduleCheckbox.Text = Strings.ScheduleEntryForm_LooselySchedule;
            _remainingHoursStaticLabel.Text = Strings.ScheduleEntryForm_RemainingHours;
            _startStaticLabel.Text = Strings.ScheduleEntryForm_ScheduleEntryStartTime;
            _otherScheduledHoursStaticLabel.Text = Strings.ScheduleEntryForm_OtherScheduledHours;
            _endStaticLabel.Text = Strings.ScheduleEntryForm_ScheduleEntryEndTime;
            _scheduledHoursToGoStaticLabel.Text = Strings.ScheduleEntryForm_ScheduledHoursToGo;
            _scheduleForStaticLabel.Text = Strings.ScheduleEntryForm_Schedulefor;
            _totalScheduledHoursStaticLabel.Text = Strings.ScheduleEntryForm_TotalScheduled;
            _minuSignLabel.Text = Strings.ScheduleEntryForm_minusSign;
            _unscheduledHoursStaticLabel.Text = Strings.ScheduleEntryForm_UnscheduledHours;
            _equalsLabel.Text = Strings.ScheduleEntryForm_Equalsign;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }
    }
}
