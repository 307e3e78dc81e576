/*
 * Drives a course selection form by listening to its events and filling it with schedule items,
 * then reselecting a remembered key. Load, date range changes, show-all changes and every
 * successful add, edit or delete all go through FillDatasource. FillDatasource queries the data
 * service and restores the selection from _defaultScheduleItemKey. The view must be assigned
 * before its Load fires, because every handler reads it. _loadingData keeps the selection changes
 * caused by rebinding from overwriting the remembered key.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.PracticeSchema;
using Fields = TelveTro.PracticeSchema.Fields;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class EducationCourseSelectionPresenter
    {
        private EducationCourseSelectionForm _educationCourseSelectionView;
        private readonly IDataService _dataService;
        /// <summary>
        /// Holds the course to reselect after each refill; the query also always includes this
        /// course, regardless of the date range.
        /// </summary>
        private int? _defaultScheduleItemKey;
        private readonly int _staffKey;
        /// <summary>
        /// True only while FillDatasource is rebinding the view.
        /// </summary>
        private bool _loadingData;

        public EducationCourseSelectionPresenter(int? defaultScheduleItemKey, int staffKey)
        {
            _dataService = ServiceManager.CurrentDataService;
            _defaultScheduleItemKey = defaultScheduleItemKey;
            _staffKey = staffKey;
        }

        public EducationCourseSelectionForm EducationCourseSelectionView
        {
            get
            {
                return _educationCourseSelectionView;
            }
            set
            {
                // Detaches from the previous view before attaching to the new one, so a replaced
                // view no longer triggers refills; assigning null only detaches.
                if (_educationCourseSelectionView != null)
                {
                    _educationCourseSelectionView.Load -= _eductionCourseSelectionView_Load;
                    _educationCourseSelectionView.DateRangeValueChanged -= _eductionCourseSelectionView_DateRangeValueChanged;
                    _educationCourseSelectionView.SelectedCourseChanged -= _eductionCourseSelectionView_SelectedCourseChanged;
                    _educationCourseSelectionView.AddEducationCourseMenuClicked -= _educationCourseSelectionView_AddEducationCourseMenuClicked;
                    _educationCourseSelectionView.EditEducationCourseMenuClicked -= _educationCourseSelectionView_EditEducationCourseMenuClicked;
                    _educationCourseSelectionView.DeleteEducationCourseMenuClicked -= _educationCourseSelectionView_DeleteEducationCourseMenuClicked;
                    _educationCourseSelectionView.ShowAllCoursesChanged -= _educationCourseSelectionView_ShowAllCoursesChanged;
                }

                _educationCourseSelectionView = value;

                if (_educationCourseSelectionView != null)
                {
                    _educationCourseSelectionView.Load += _eductionCourseSelectionView_Load;
                    _educationCourseSelectionView.DateRangeValueChanged += _eductionCourseSelectionView_DateRangeValueChanged;
                    _educationCourseSelectionView.SelectedCourseChanged += _eductionCourseSelectionView_SelectedCourseChanged;
                    _educationCourseSelectionView.AddEducationCourseMenuClicked += _educationCourseSelectionView_AddEducationCourseMenuClicked;
                    _educationCourseSelectionView.EditEducationCourseMenuClicked += _educationCourseSelectionView_EditEducationCourseMenuClicked;
                    _educationCourseSelectionView.DeleteEducationCourseMenuClicked += _educationCourseSelectionView_DeleteEducationCourseMenuClicked;
                    _educationCourseSelectionView.ShowAllCoursesChanged += _educationCourseSelectionView_ShowAllCoursesChanged;
                }
            }
        }

        private void _educationCourseSelectionView_DeleteEducationCourseMenuClicked(object sender, EventArgs e)
        {
            // Without the delete privilege, the menu click is silently ignored; a missing
            // selection is also ignored.
            if (_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Delete) == false)
            {
                return;
            }
            if (_educationCourseSelectionView.SelectedScheduleItemKey == null)
            {
                return;
            }
            var args = new OpenScheduleItemArgs
                           {
                               ScheduleItemKey = _educationCourseSelectionView.SelectedScheduleItemKey,
                               OpenMode = SchedulingItemForm.OpenMode.Delete
                           };
            // The list is reloaded only when OpenEducationCourse returns non-null; any other
            // result leaves the grid as it was.
            if (EducationCoursePresenter.OpenEducationCourse(_educationCourseSelectionView, args) != null)
            {
                FillDatasource();
            }
        }

        private void _educationCourseSelectionView_EditEducationCourseMenuClicked(object sender, EventArgs e)
        {
            if (_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Edit) == false)
            {
                return;
            }
            if (_educationCourseSelectionView.SelectedScheduleItemKey == null)
            {
                return;
            }
            var args = new OpenScheduleItemArgs
                           {
                               ScheduleItemKey = _educationCourseSelectionView.SelectedScheduleItemKey,
                               OpenMode = SchedulingItemForm.OpenMode.Edit
                           };
            if (EducationCoursePresenter.OpenEducationCourse(_educationCourseSelectionView, args) != null)
            {
                FillDatasource();
            }
        }

        private void _educationCourseSelectionView_AddEducationCourseMenuClicked(object sender, EventArgs e)
        {
            // Adding needs no selected course, only the add privilege.
            if (_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_StaffMan_Add) == false)
            {
                return;
            }
            var args = new OpenScheduleItemArgs
                           {
                               OpenMode = SchedulingItemForm.OpenMode.Add
                           };
            if (EducationCoursePresenter.OpenEducationCourse(_educationCourseSelectionView, args) != null)
            {
                FillDatasource();
            }
        }

        private void _eductionCourseSelectionView_SelectedCourseChanged(object sender, EventArgs e)
        {
            // Selection changes raised by FillDatasource's own rebinding are skipped; only user
            // choices update the remembered key used by later refills.
            if (!_loadingData)
            {
                _defaultScheduleItemKey = _educationCourseSelectionView.SelectedScheduleItemKey;
            }
        }

        private void _educationCourseSelectionView_ShowAllCoursesChanged(object sender, EventArgs e)
        {
            FillDatasource();
        }

        private void _eductionCourseSelectionView_DateRangeValueChanged(object sender, EventArgs e)
        {
            FillDatasource();
        }

        private void _eductionCourseSelectionView_Load(object sender, EventArgs e)
        {
            FillDatasource();
        }

        private void FillDatasource()
        {
            // The flag is set before binding, because replacing the datasource can raise
            // SelectedCourseChanged before the remembered key is restored.
            _loadingData = true;
            _educationCourseSelectionView.Datasource = LoadEducationCourse();
            _educationCourseSelectionView.SelectedScheduleItemKey = _defaultScheduleItemKey;
            _loadingData = false;
        }

        public DataTable LoadEducationCourse()
        {
            // With a default key, the query keeps that one course; with none, this clause is null.
            Expression restrictExpression =
                _defaultScheduleItemKey.HasValue
                    ? Fields.ScheduleItemKey == _defaultScheduleItemKey.Value
                    : null;

            var range = new DateTimeRange(DateRange.FromInclusive(_educationCourseSelectionView.FromFilterDate, _educationCourseSelectionView.ToFilterDate));

            Expression assignedCoursesRestrictExpression = null;
            // When only assigned courses are wanted, items are limited to keys that have an
            // assignment row for this staff member.
            if (_educationCourseSelectionView.ShowOnlyAssignedCourses)
            {
                assignedCoursesRestrictExpression =
                    Fields.ScheduleItemKey.In(
                         Entities.ScheduleItemAssignment.Restrict(Fields.StaffKey == _staffKey).DropAllBut(
                             Fields.ScheduleItemKey));
            }

            // C# gives & higher precedence than |, so the restriction reads: the remembered course
            // OR (items within the range AND assigned items). The remembered course therefore
            // shows even when it falls outside the range. The two joins add the delivery format
            // and sponsor descriptions under renamed columns, so they don't clash with the item's
            // own Description.
            Expression query =
                Entities.ScheduleItem.DropAllBut(
                    Fields.ScheduleItemKey,
                    Fields.ScheduleItemKey,
                    Fields.EducationSponsorKey,
                    Fields.EducationDeliveryFormatKey,
                    Fields.ScheduleItemKey,
                    Fields.TargetStartDateUtc,
                    Fields.TargetCompleteDateExclusiveUtc,
                    Fields.Description,
                    Fields.BudgetedHours,
                    Fields.IsAllDayEvent)
                    .Restrict(restrictExpression
                              | Fields.ScheduleItemKey.In(Entities.ScheduleItemWithinRange(DateTime.Now, range).DropAllBut(Fields.ScheduleItemKey))
                              & assignedCoursesRestrictExpression)
                    .Join(Entities.EducationDeliveryFormat.DropAllBut(
                    Fields.EducationDeliveryFormatKey,
                    Fields.Description).Rename(Fields.Description, new FieldReference("DeliveryFormatDescription")),
                    Fields.EducationDeliveryFormatKey)
                    .Join(Entities.EducationSponsor.DropAllBut(Fields.EducationSponsorKey, Fields.Description).Rename(Fields.Description, new FieldReference("EducationSponsorDescription")),
                    Fields.EducationSponsorKey);

            DataTable dataTable = _dataService.QueryTable(query);

            // The query returns UTC columns; they are replaced with local-time columns before the
            // table reaches the view.
            ConvertDatesToLocalTime(dataTable);
   
            return dataTable;
        }

        /// <summary>
        /// Create Local Time for Display
        /// </summary>
        /// <param name="dataTable"></param>
        private static void ConvertDatesToLocalTime(DataTable dataTable)
        {
            // New columns are added before the loop fills them; the query result must not already
            // contain these names.
            dataTable.Columns.Add("TargetStartDateLocal", typeof (DateTime));
            dataTable.Columns.Add("TargetCompleteDateExclusiveLocal", typeof (DateTime));

            foreach (DataRow dataRow in dataTable.Rows)
            {
                // The cast requires IsAllDayEvent to be non-null in every row; a DBNull value
                // would throw here.
                bool isAllDayEvent = (bool) dataRow[ScheduleItemEntity.IsAllDayEvent];

                // as DateTime? turns DBNull into null, and that null is passed to ToLocal
                // unchanged.
                DateTime? startDateUtc = dataRow[ScheduleItemEntity.TargetStartDateUtc] as DateTime?;
                dataRow["TargetStartDateLocal"] =
                    PracticeSchema.TableModules.ScheduleItemDateInfo.ToLocal(startDateUtc, isAllDayEvent);

                DateTime? completeDateExclusiveUtc =
                    dataRow[ScheduleItemEntity.TargetCompleteDateExclusiveUtc] as DateTime?;
                dataRow["TargetCompleteDateExclusiveLocal"] =
                    PracticeSchema.TableModules.ScheduleItemDateInfo.ToLocal(completeDateExclusiveUtc, isAllDayEvent);
            }

            // The UTC columns are dropped after conversion, so the view sees only the local dates.
            dataTable.Columns.Remove(ScheduleItemEntity.TargetStartDateUtc);
            dataTable.Columns.Remove(ScheduleItemEntity.TargetCompleteDateExclusiveUtc);
        }
    }
}
