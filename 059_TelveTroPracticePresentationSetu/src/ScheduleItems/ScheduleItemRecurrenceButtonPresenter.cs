/*
 * The presenter ties the recurrence button view to a schedule-item model. It keeps the button's
 * on/off state in line with the Schedule_Item_Series row that the model's key points to. On a
 * click, it opens a recurrence dialog on a copy of that row. If the model has no series, a row is
 * created and keyed before the dialog opens. If that row is still Added with RecurrenceMethod None
 * after the dialog closes, it is removed again. Changes reach the model's DataSet only through a
 * validated Save.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    internal class ScheduleItemRecurrenceButtonPresenter
    {
        #region Fields

        private readonly IDataService _dataService;
        private readonly IScheduleItemRecurrenceButton _view;
        /// <summary>
        /// When true, the dialog gets no Save handler, so edits made in it are never merged back.
        /// </summary>
        private readonly bool _readOnly;
        private readonly ScheduleItemGroupModel _model;

        #endregion

        #region Constructors

        public ScheduleItemRecurrenceButtonPresenter(IDataService dataService, IScheduleItemRecurrenceButton view,
            bool readOnly, ScheduleItemGroupModel model)
        {
            this._dataService = dataService;
            this._view = view;
            // Removing before adding leaves at most one subscription of this presenter's handler.
            _view.OnButtonClick -= _view_OnButtonClick;
            _view.OnButtonClick += _view_OnButtonClick;
            this._readOnly = readOnly;
            this._model = model;
            // Sets the button state from the current data as soon as the presenter exists.
            UpdateRecurrenceButton();
        }

        #endregion

        #region Properties

        internal bool Recurring => _view.Recurring;

        #endregion

        #region Methods

        private void _view_OnButtonClick(object sender, EventArgs e)
        {
            ShowRecurrenceDialog();
        }


        internal void ShowRecurrenceDialog()
        {
            // Without a model row there is no DataSet to work in. In that case the method does
            // nothing, and the button is not refreshed either.
            if (_model == null || _model.DataSourceRow == null) return;
            var supportsGenerationOnCompletion = ScheduleItemTypes.SupportsGenerationOnCompletion(_model.ScheduleItemType);
            var originalDataSet = _model.DataSourceRow.Table.DataSet;
            var originalScheduleItemTable = originalDataSet.Tables["Schedule_Item"];
            var originalScheduleItemSeriesTable = originalDataSet.Tables["Schedule_Item_Series"];
            if (originalScheduleItemSeriesTable == null || originalScheduleItemTable == null) return;
            var scheduleItemSeriesKey = _model.ScheduleItemSeriesKey;
            DataRow originalScheduleItemSeriesRow;
            
            // When there is no series yet, a new row is built with a freshly allocated key, zeroed
            // target days and months, and RecurrenceMethod None. It is added to the table and its
            // key is stored on the model before the dialog opens, so the dialog always edits a
            // keyed row.
            if (scheduleItemSeriesKey == null)
            {
                originalScheduleItemSeriesRow = originalScheduleItemSeriesTable.NewRow();
                scheduleItemSeriesKey = _dataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);
                originalScheduleItemSeriesRow[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = scheduleItemSeriesKey;
                originalScheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetStartDay] = 0;
                originalScheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetStartMonth] = 0;
                originalScheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetCompleteDay] = 0;
                originalScheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetCompleteMonth] = 0;
                originalScheduleItemSeriesRow.SetField(ScheduleItemSeriesEntity.RecurrenceMethodKey,
                    RecurrenceMethod.None);
                // Types that cannot generate on completion get a generation method of None. The
                // other types leave that column as the row's default.
                if (!supportsGenerationOnCompletion)
                {
                    originalScheduleItemSeriesRow.SetField(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, RecurrenceGenerationMethod.None);
                }
                originalScheduleItemSeriesTable.Rows.Add(originalScheduleItemSeriesRow);
                _model.ScheduleItemSeriesKey = scheduleItemSeriesKey;
            }
            else
            {
                // Find uses the table's primary key. If no row matches, no dialog is shown, but
                // the button is still refreshed below.
                originalScheduleItemSeriesRow = originalScheduleItemSeriesTable.Rows.Find(scheduleItemSeriesKey);
            }

            if (originalScheduleItemSeriesRow != null)
            {
                var isAllDayEvent = _model.IsAllDayEvent;
                ShowRecurrenceDialog(
                    _view.FindForm(),
                    _readOnly,
                    _dataService,
                    originalDataSet,
                    originalScheduleItemSeriesRow,
                    _model.ClientKey,
                    ScheduleItemDateInfo.ToInclusive(_model.ScheduleItemModel.CurrentDueDateExclusiveLocal, isAllDayEvent),
                    supportsGenerationOnCompletion);
                // A row that is still Added and whose method is None counts as never set up. This
                // covers both a cancelled dialog and one saved with no recurrence. Deleting the
                // row and clearing the key keeps an empty series out of the data.
                if (originalScheduleItemSeriesRow.RowState == DataRowState.Added
                    && originalScheduleItemSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey) == RecurrenceMethod.None)
                {
                    _model.ScheduleItemSeriesKey = null;
                    originalScheduleItemSeriesRow.Delete();
                }
            }

            UpdateRecurrenceButton();
        }

        /// <summary>
        /// Runs the dialog on a private copy of the series row. Closing without a successful Save
        /// therefore leaves the original untouched.
        /// </summary>
        static void ShowRecurrenceDialog(
            Form parentForm,
            bool readOnly,
            IDataService dataService,
            DataSet originalDataSet,
            DataRow originalScheduleItemSeriesRow,
            int? clientKey,
            DateTime? currentDueDate,
            bool supportsGenerationOnCompletion)
        {
            var scheduleItemSeriesDataSet = ScheduleItemSeriesEntity.Instance.GetEmpty();
            // The empty typed DataSet receives the single row, so Rows[0] is the copy.
            scheduleItemSeriesDataSet.Merge(new [] { originalScheduleItemSeriesRow });
            var scheduleItemSeriesRow = scheduleItemSeriesDataSet.Tables[0].Rows[0];
            DateTime? minDueDate;
            DateTime? maxDueDate;
            int fiscalYearEnd;
            ScheduleItemUtilities.GetMinMaxDueDateAndFiscalYearEnd(dataService, originalDataSet,
                scheduleItemSeriesRow.Field<int?>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey),
                clientKey, out minDueDate, out maxDueDate, out fiscalYearEnd);

            // The reference date is the later of the current due date and either the max due date
            // or, when that is null, today. For example, with no max due date and a current due
            // date after today, the current due date is used.
            var today = maxDueDate ?? DateTime.Today;
            if (currentDueDate != null && currentDueDate.Value > today)
            {
                today = currentDueDate.Value;
            }
            var model = new ScheduleItemSeriesViewModel(readOnly, minDueDate, today, fiscalYearEnd,
                scheduleItemSeriesRow) { SupportsGenerationOnCompletion = supportsGenerationOnCompletion };

            using (var form = new RecurrenceScheduleItemSetupForm())
            {
                form.SetDataBinding(model);

                if (!readOnly)
                {
                    form.Save += (sender2, e2) =>
                    {
                        var startTargetDateMethodKey = scheduleItemSeriesRow[ScheduleItemSeriesEntity.StartTargetDateMethodKey];
                        var completeTargetDateMethodKey = scheduleItemSeriesRow[ScheduleItemSeriesEntity.CompleteTargetDateMethodKey];
                        // Differing start and complete target-date methods trigger a warning. If
                        // the user declines, the save is cancelled and the dialog stays open.
                        if (!startTargetDateMethodKey.Equals(completeTargetDateMethodKey))
                        {
                            e2.Cancel = !ProjectTargetDatesDialogs.ShowConflictingScheduleItemSeriesDateMethodsWarningDialog(parentForm);
                        }

                        if (e2.Cancel) return;

                        // Clearing old errors first means GetFirstRowError reports only what this
                        // validation found.
                        DataSetTools.ClearErrors(scheduleItemSeriesDataSet);
                        var scheduleItemSeries = new ScheduleItemSeries(scheduleItemSeriesDataSet,
                            dataService);
                        if (!scheduleItemSeries.DataValidation())
                        {
                            var firstError = DataSetTools.GetFirstRowError(scheduleItemSeriesDataSet);
                            if (!string.IsNullOrEmpty(firstError))
                            {
                                MessageBox.Show(parentForm,
                                    GlossaryTerms.Instance.Translate(firstError),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.OK);
                            }
                            // Cancelling keeps the dialog open so the user can fix the error, even
                            // when no error text was found.
                            e2.Cancel = true;
                            return;
                        }

                        // Merging the validated copy writes its values back onto the original
                        // series row, matched by primary key.
                        originalScheduleItemSeriesRow.Table.DataSet.Merge(scheduleItemSeriesDataSet);
                    };
                }
                form.ShowDialog(parentForm);
            }
        }

        /// <summary>
        /// The button shows recurring only if the series row exists, its method is not None, and
        /// its recurrence rule is non-empty. Any missing model, table, key or row gives false.
        /// </summary>
        private void UpdateRecurrenceButton()
        {
            var recurring = false;
            if (_model != null && _model.DataSourceRow != null)
            {
                var scheduleItemSeriesKey = _model.ScheduleItemSeriesKey;
                var dataSet = _model.DataSourceRow.Table.DataSet;
                var scheduleItemSeriesTable = dataSet.Tables["Schedule_Item_Series"];
                if (scheduleItemSeriesTable != null && scheduleItemSeriesKey != null)
                {
                    var scheduleItemSeriesRow = scheduleItemSeriesTable.Rows.Find(scheduleItemSeriesKey.Value);
                    recurring = scheduleItemSeriesRow != null
                              && scheduleItemSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey) != RecurrenceMethod.None
                              && !string.IsNullOrEmpty(
                                  scheduleItemSeriesRow.Field<String>(ScheduleItemSeriesEntity.RecurrenceRule));
                }
            }
            _view.Recurring = recurring;
        }
        #endregion
    }
}
