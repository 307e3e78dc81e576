/*
 * Shows the target ranges of one selected staff member in a display-only grid, and builds new
 * target range rows that copy those targets to other staff. Setting CopyStaffRateView hooks this
 * presenter to the screen's StaffValueChanged event. Each later staff change reads the screen's
 * StaffKey and fills a DataSet with that staff's target ranges, rate table and billing rate rows.
 * It then rebinds the grid's model list to the target range rows. CopyStaffTargets is static and
 * only builds rows in memory, leaving saving to the caller.
 */
using TelveTro.PracticeSchema;
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.Models;
using TelveTro.Common.DataService;
using System.Collections;
using System.Globalization;

namespace TelveTro.Practice.Presentation.Setup
{
    public class CopyStaffTargetsPresenter
    {
        /// <summary>
        /// Screen currently driven by this presenter; it is replaced, and its event unhooked,
        /// through the CopyStaffRateView setter.
        /// </summary>
        private CopyTargetsScreen _copyTargetsScreen;
        private readonly IDataService _dataService;

        public CopyStaffTargetsPresenter()
        {
            // Taken once from ServiceManager at construction and used by every later load.
            _dataService = ServiceManager.CurrentDataService;
        }

        public CopyTargetsScreen CopyStaffRateView
        {
            get
            {
                return _copyTargetsScreen;
            }
            set
            {
                // Unhooks the previous screen first, so a screen that has been replaced can no
                // longer trigger loads here.
                if (_copyTargetsScreen != null)
                {
                    _copyTargetsScreen.StaffValueChanged -= new EventHandler<EventArgs>(_copyTargetsScreen_StaffValueChanged);
                }
                _copyTargetsScreen = value;
                // The value must not be null, because its StaffTargetView is used straight away.
                _copyTargetsScreen.StaffTargetView.AllowAdd = false;
                _copyTargetsScreen.StaffTargetView.AllowEdit = false;
                _copyTargetsScreen.StaffTargetView.WeekdayDetailHidden = true;
                _copyTargetsScreen.StaffValueChanged += new EventHandler<EventArgs>(_copyTargetsScreen_StaffValueChanged);
            }
        }

        void _copyTargetsScreen_StaffValueChanged(object sender, EventArgs e)
        {
            // When no staff is selected (Key null or DBNull), nothing is loaded and the grid keeps
            // its previous rows.
            if (_copyTargetsScreen.StaffKey != null)
            {
                DataSet fromData = StaffTargetRangeModel.FillSchema(_dataService);
                // Rate table and billing rate schemas go into a second DataSet, which is later
                // merged into fromData.
                DataSet copyFromData = new DataSet() { Locale = CultureInfo.InvariantCulture };

                StaffRateTableEntity.Instance.FillSchema(copyFromData, false);
                StaffBillingRateEntity.Instance.FillSchema(copyFromData, false);

                EntityTools.AddRelations(_dataService, copyFromData);

                ICommonDataAdapter da2 = _dataService.CreateDataAdapter(fromData, "Staff_Target_Range");
                ICommonDataAdapter da3 = _dataService.CreateDataAdapter(copyFromData, "Staff_Rate_Table");

                // Both fills are filtered to the same staff key, so every loaded row belongs to
                // the selected staff.
                da2.Fill(fromData, Fields.StaffKey == _copyTargetsScreen.StaffKey.Value);
                da3.Fill(copyFromData, Fields.StaffKey == _copyTargetsScreen.StaffKey.Value);

                // After the merge, the rate rows sit in the same DataSet as the target range rows.
                fromData.Merge(copyFromData);

                ModelList<StaffTargetRangeModel> staffRates = CopyStaffRateView.StaffTargetView.DataSource;
                // An existing bound list is cleared and refilled in place, and a new list is made
                // only when the view has none.
                if (staffRates != null)
                {
                    staffRates.Clear();
                }
                else
                {
                    staffRates = new ModelList<StaffTargetRangeModel>();
                }

                foreach (DataRow row in fromData.Tables["Staff_Target_Range"].Rows)
                {
                    // Each model wraps one loaded DataRow through DataSourceRow.
                    staffRates.Add(new StaffTargetRangeModel(_dataService) { DataSourceRow = row });
                }
                // Assigns the list back, so a newly created list becomes bound as well.
                CopyStaffRateView.StaffTargetView.DataSource = staffRates;
            }
        }

        /// <summary>
        /// Returns one new Staff_Target_Range row for each pair of source target and target staff
        /// key, skipping pairs where the key is the target's own staff. Example: 2 targets both
        /// owned by staff 5, with keys {5, 7, 9}, give 4 rows.
        /// </summary>
        public static DataSet CopyStaffTargets(ModelList<StaffTargetRangeModel> sourceTargets, IEnumerable targetStaffKeys, ICommonDataService dataService)
        {
            const int wholePercent = 100;

            DataSet staffForTargets = new DataSet() { Locale=CultureInfo.InvariantCulture };
            StaffTargetRangeEntity.Instance.FillSchema(staffForTargets, false);
            EntityTools.AddRelations(dataService, staffForTargets);

            foreach (StaffTargetRangeModel staffTarget in sourceTargets)
            {
                foreach (int staffKey in targetStaffKeys)
                {
                    // Copying a target onto the staff it already belongs to is skipped.
                    if (staffKey == staffTarget.StaffKey) continue;

                    DataRow staffTargetRow = staffForTargets.Tables["Staff_Target_Range"].NewRow();

                    // One identifier is allocated per created row, so every pair uses one call to
                    // the data service.
                    int staffTargetKey = dataService.AllocateUniqueIdentifier(StaffTargetRangeEntity.Instance);

                    //basic fields
                    staffTargetRow[StaffTargetRangeEntity.StaffTargetRangeKey] = staffTargetKey;
                    staffTargetRow[StaffTargetRangeEntity.StaffKey] = staffKey;

                    staffTargetRow[StaffTargetRangeEntity.LowerDateInclusive] = staffTarget.LowerDate;
                    staffTargetRow[StaffTargetRangeEntity.EndingDate] = staffTarget.UpperDate;
                    // The exclusive bound is the day after UpperDate, for example an UpperDate of
                    // 31 March gives 1 April.
                    staffTargetRow[StaffTargetRangeEntity.UpperDateExclusive] = staffTarget.UpperDate.AddDays(1);

                    // The row holds the model's BillablePercent divided by wholePercent (100).
                    staffTargetRow[StaffTargetRangeEntity.BillablePercent] = staffTarget.BillablePercent / wholePercent; //decimal number of the percent
                    staffTargetRow[StaffTargetRangeEntity.BillableAmount] = staffTarget.BillableAmount;
                    staffTargetRow[StaffTargetRangeEntity.BillingRateTypeKey] = staffTarget.BillingRateTypeKey;

                    staffTargetRow[StaffTargetRangeEntity.TargetHoursSunday] = staffTarget.SundayTargetHours;
                    staffTargetRow[StaffTargetRangeEntity.TargetHoursMonday] = staffTarget.MondayTargetHours;
                    staffTargetRow[StaffTargetRangeEntity.TargetHoursTuesday] = staffTarget.TuesdayTargetHours;
                    staffTargetRow[StaffTargetRangeEntity.TargetHoursWednesday] = staffTarget.WednesdayTargetHours;
                    staffTargetRow[StaffTargetRangeEntity.TargetHoursThursday] = staffTarget.ThursdayTargetHours;
                    staffTargetRow[StaffTargetRangeEntity.TargetHoursFriday] = staffTarget.FridayTargetHours;
                    staffTargetRow[StaffTargetRangeEntity.TargetHoursSaturday] = staffTarget.SaturdayTargetHours;

                    // Rows are only added to the in-memory table and are not written through
                    // dataService here.
                    staffForTargets.Tables["Staff_Target_Range"].Rows.Add(staffTargetRow);
                }
            }

            return staffForTargets;
        }
    }
}
