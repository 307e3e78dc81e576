/*
 * Tests staff setup models and screens: the benefit recurrence control and its saved text, and
 * benefit entry hours and date rules. It also covers supervisor lookup, reassigning schedule items
 * and assignments, week entries without a schedule, accruable benefit bands, and edits to several
 * staff benefits at once. Controls are driven by setting private fields found by reflection.
 * memory.Scalar sets the single value the models get back from the data service, as the 0.5 hours
 * factor and the empty effective date show, and memory.Updates holds what was sent to be saved.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("059 data service")]
    public class StaffSetupTests
    {
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void AnAccruableBenefitRecursOnTheLastDayOfTheMonthOrOnTheStaffAnniversary()
        {
            MemoryDataService.Install();
            using (var form = new Form())
            {
                var control = new BenefitRecurrenceControl();
                form.Controls.Add(control);
                form.Show();
                int changes = 0;
                // Each of the three settings below raises ValueChanged once, hence the count of 3.
                control.ValueChanged += (s, e) => changes++;

                Field<ComboBox>(control, "_recursComboBox").SelectedValue = RecurrenceType.Monthly;
                Field<NumericUpDown>(control, "_dayNumericUpDown").Value = 31;
                Field<NumericUpDown>(control, "_intervalNumericUpDown").Value = 2;

                Assert.Equal(3, changes);
                Assert.Equal(RecurrenceType.Monthly, control.SelectedRecurrenceType);
                var monthly = new BenefitRecurrence { Value = control.Value };
                Assert.Equal(2, monthly.Recurrences[0].Interval);
                // Day 31 in a monthly recurrence every two months marks the end of the month.
                Assert.True(monthly.IsEndOfMonth);
                monthly.FirstInstance(new DateTime(2024, 2, 10), false, out var due, out _);
                // Starting from the tenth of a leap-year February, the first instance falls on
                // that month's last day, the 29th.
                Assert.Equal(new DateTime(2024, 2, 29), due);

                // The saved text shown again gives back the same choices (the last day as 31).
                var shown = new BenefitRecurrenceControl { Value = control.Value };
                form.Controls.Add(shown);
                Assert.Equal(31m, Field<NumericUpDown>(shown, "_dayNumericUpDown").Value);
                Assert.Equal(2m, Field<NumericUpDown>(shown, "_intervalNumericUpDown").Value);

                // Switching to accruable yearly with the anniversary option set moves the first
                // instance to the staff anniversary's month and day within the start year.
                Field<ComboBox>(control, "_recursComboBox").SelectedValue = RecurrenceType.AccruableYearly;
                Field<RadioButton>(control, "_anniversaryRadioButton").Checked = true;
                var yearly = new BenefitRecurrence { Value = control.Value, StaffAnniversary = new DateTime(2019, 6, 15) };
                Assert.Equal(RecurrenceType.AccruableYearly, yearly.RecurrenceType);
                yearly.FirstInstance(new DateTime(2024, 1, 1), false, out due, out _);
                Assert.Equal(new DateTime(2024, 6, 15), due);
            }
        }

        /// <summary>
        /// Builds a model over a new row of the Staff_Benefit_Entry schema. Every non-nullable
        /// column still DBNull gets an empty string or the type's default value, so the row can be
        /// added and the model's own rules decide each test. The row is handed back so tests can
        /// read its column errors.
        /// </summary>
        private static StaffBenefitEntryModel Entry(MemoryDataService memory, out DataRow row)
        {
            var table = StaffBenefitEntryModel.FillSchema().Tables["Staff_Benefit_Entry"];
            row = table.NewRow();
            foreach (DataColumn c in table.Columns)
                if (!c.AllowDBNull && row[c] == DBNull.Value)
                    row[c] = c.DataType == typeof(string) ? (object)string.Empty : Activator.CreateInstance(c.DataType);
            table.Rows.Add(row);
            return new StaffBenefitEntryModel { DataSourceRow = row, DataService = memory.Service };
        }

        [Fact]
        public void UsedHoursAreNegativeEarnedHoursTakeTheDateFactorAndEntriesMustFollowTheEffectiveDate()
        {
            var memory = MemoryDataService.Install();
            // The test expects earned hours to be multiplied by this 0.5, so 8 entered gives 4.
            memory.Scalar = 0.5m;
            var entry = Entry(memory, out var row);
            entry.BenefitEntryTypeKey = (int)BenefitEntryType.Used;
            entry.HoursEntered = 8m;
            Assert.Equal(-8m, entry.HoursEntered);
            // With the Used type, entering 8 stores -8 in both HoursEntered and Hours.
            Assert.Equal(-8m, entry.Hours);

            entry.BenefitEntryTypeKey = (int)BenefitEntryType.Earned;
            Assert.Equal(8m, entry.HoursEntered);
            // Switching to Earned turns the entered hours back to 8, and Hours becomes 8 × 0.5 =
            // 4.
            Assert.Equal(4m, entry.Hours);
            Assert.True(entry.Validate());

            entry.SheetDate = entry.EntryDate = new DateTime(2024, 2, 1);
            Assert.True(StaffBenefitEntryModel.ValidateBenefitEntryDates(entry, new DateTime(2024, 1, 1)));
            // Both dates are the first of February. They pass against an effective date in January
            // and fail against one in March, with an error that mentions the effective date.
            Assert.False(StaffBenefitEntryModel.ValidateBenefitEntryDates(entry, new DateTime(2024, 3, 1)));
            Assert.Contains("effective", entry.Error, StringComparison.OrdinalIgnoreCase);

            // Prior-year entries must lie in the firm's benefit year (2024 here).
            entry.ClearErrors();
            Assert.True(entry.ValidateBenefitEntryDates(BenefitSelectionType.PriorYear));
            // An entry date in the following year falls outside that benefit year and is refused.
            entry.EntryDate = new DateTime(2025, 1, 2);
            Assert.False(entry.ValidateBenefitEntryDates(BenefitSelectionType.PriorYear));
            Assert.NotEmpty(entry.Error);
        }

        [Fact]
        public void AnEntryWithoutATypeOrWithHoursOfTheWrongSignIsRefused()
        {
            var entry = Entry(MemoryDataService.Install(), out var row);
            // With no entry type chosen, Validate fails and puts its error on the type column.
            Assert.False(entry.Validate());
            Assert.NotEmpty(row.GetColumnError(StaffBenefitEntryEntity.BenefitEntryTypeKey));

            entry.ClearErrors();
            row[StaffBenefitEntryEntity.BenefitEntryTypeKey] = (int)BenefitEntryType.Hour;
            row[StaffBenefitEntryEntity.HoursEntered] = 3m;
            Assert.False(entry.Validate());
            // A positive 3 hours with the Hour type is refused. The model's Error text is the same
            // string as the column error on HoursEntered.
            Assert.Equal(entry.Error, row.GetColumnError(StaffBenefitEntryEntity.HoursEntered));
        }

        [Fact]
        public void AStaffMemberWhoseSupervisorIsNoLongerThereShowsNoSupervisor()
        {
            var memory = MemoryDataService.Install();
            var staff = new DataSet { Locale = CultureInfo.InvariantCulture }.Tables.Add("Staff");
            staff.Columns.Add("staff_KEY", typeof(int));
            staff.Columns.Add("description", typeof(string));
            staff.Columns.Add("supervisor__staff_KEY", typeof(int));
            var row = staff.Rows.Add(1, "Ann", 7);

            // Supervisor key 7 matches no row in the Staff table, so the description comes back
            // empty.
            Assert.Equal(string.Empty, new StaffModel(row, memory.Service).SupervisorDescription);
        }

        [Fact]
        public void ABenefitWhoseEffectiveDateIsEmptyIsReportedAsAnErrorOnTheEntry()
        {
            var memory = MemoryDataService.Install();
            memory.Scalar = DBNull.Value;
            var entry = Entry(memory, out _);
            // DBNull as the scalar gives no effective date, so the overload that asks the data
            // service fails and records an error on the entry.
            Assert.False(StaffBenefitEntryModel.ValidateBenefitEntryDates(entry, memory.Service));
            Assert.NotEmpty(entry.Error);
        }

        [Fact]
        public void ReassigningAnItemToAStaffMemberKeepsTheirAssignmentsToOtherItems()
        {
            var memory = MemoryDataService.Install();
            var table = ScheduleItemAssignmentEntity.Instance.FillSchema(memory.Tables, false);
            foreach (var (key, item) in new[] { (1, 10), (2, 20) })
                ClientSetupTests.Row(table, (ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey, key),
                    (ScheduleItemAssignmentEntity.ScheduleItemKey, item), (ScheduleItemAssignmentEntity.StaffKey, 5));
            // Accepting changes makes both rows unchanged, so only the reassignment's own edits
            // reach the update.
            table.AcceptChanges();

            // Reassigning item 10 to the staff member who already holds it returns null.
            Assert.Null(new AssignmentsData(memory.Service).Reassign(10, 5));

            var saved = memory.Updates.Single().Tables[table.TableName];
            Assert.Single(saved.Select(ScheduleItemAssignmentEntity.ScheduleItemKey + " = 20"));
            // Exactly one update was sent. In it, item 20 still has its row, and item 10's row
            // carries assignment key 1000.
            Assert.Equal(1000, saved.Select(ScheduleItemAssignmentEntity.ScheduleItemKey + " = 10").Single()[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey]);
        }

        [Fact]
        public void AnUnrankedAssignmentGivenTheLastRankGoesJustAboveTheLastRankedOne()
        {
            var staff = new StaffTileModel(5, "Staff");
            AssignmentModel Add(int key, int? rank)
            {
                var assignment = new AssignmentModel(key, "Item", staff, key) { UserRank = rank };
                staff.Assignments.Add(assignment);
                return assignment;
            }
            var first = Add(1, 1);
            var second = Add(2, 2);
            var added = Add(3, null);

            // Ranks 1 and 2 exist and the third is unranked. Moving the third to rank 2 puts it at
            // 2 and pushes the one there down to 3, while the first keeps 1.
            added.ModifyRank(2);

            Assert.Equal(new int?[] { 1, 2, 3 }, new[] { first.UserRank, added.UserRank, second.UserRank });
        }

        [Fact]
        public void ReassigningAnAssignmentMovesItsHoursToTheOtherStaffTile()
        {
            TelveTro.PracticeSchema.Settings.FirmSettings.Refresh(MemoryDataService.Install().Service);
            var from = new StaffTileModel(5, "Ann");
            var to = new StaffTileModel(6, "Bob");
            var moved = new AssignmentModel(10, "Item", from, 1) { AssignedHoursCore = 8m };
            from.Assignments.Add(moved);
            from.Assignments.Add(new AssignmentModel(20, "Item", from, 2) { AssignedHoursCore = 3m });

            // The first tile held 8 and 3 hours. Moving the 8-hour assignment leaves it with 3 and
            // gives the second tile 8.
            StaffTileModel.Reassign(from, to, moved, null);

            Assert.Equal(3m, from.AssignedHours);
            Assert.Equal(8m, to.AssignedHours);
        }

        [Fact]
        public void AnUnscheduledWeekEntryWithEmptyScheduleColumnsLoadsAsUnscheduled()
        {
            var data = new DataTable();
            data.Columns.Add(ScheduleEntryEntity.StaffKey, typeof(int));
            data.Columns.Add(ScheduleItemEntity.ScheduleItemKey, typeof(int));
            data.Columns.Add(Fields.ScheduleEntryKey.Name, typeof(int));
            data.Columns.Add(Fields.ScheduleEntryScheduled.Name, typeof(int));
            data.Columns.Add(Fields.ScheduleEntryStartUtc.Name, typeof(DateTime));
            data.Columns.Add(Fields.ScheduleEntryEndUtc.Name, typeof(DateTime));
            // Only the staff and schedule item keys are given; the entry key, scheduled flag and
            // start and end columns stay DBNull.
            data.Rows.Add(5, 10);

            // CreateEntryModels must read those DBNull columns as a null key, null hours and an
            // unscheduled entry.
            var entry = GroupByWeekData.CreateEntryModels(data).Single();

            Assert.Null(entry.ScheduleEntryKey);
            Assert.Null(entry.ScheduledHours);
            Assert.False(entry.IsScheduled);
        }

        [Fact]
        public void ChoosingFixedHoursOverMonthBandsDeletesTheBandsForTheSave()
        {
            MemoryDataService.Install();
            var source = new ActivitySetupFacade();
            ClientSetupTests.Row(source.Tables["Benefit"], ("benefit_KEY", 1));
            var bands = source.Tables["Accruable_Benefit_Allowance_By_Month"];
            ClientSetupTests.Row(bands, ("accruable_benefit_allowance_by_month_KEY", 11), ("benefit_KEY", 1), ("from_month", 0), ("to_month", 12), ("allowance", 8m));
            // Benefit 1 has two bands: months 0 to 12 at 8 hours, and month 13 onward at 16.
            // Accepting changes makes both look as if read from the database.
            ClientSetupTests.Row(bands, ("accruable_benefit_allowance_by_month_KEY", 12), ("benefit_KEY", 1), ("from_month", 13), ("to_month", int.MaxValue), ("allowance", 16m));
            source.AcceptChanges();

            using (var form = new Form())
            {
                var screen = new AccruableBenefitsSetupScreen { BenefitKey = 1 };
                form.Controls.Add(screen);
                screen.SetDataBinding(source);
                form.Show();
                // Fixed hours is chosen by checking the private editor, then the private Save is
                // called by reflection.
                Field<Infragistics.Win.UltraWinEditors.UltraCheckEditor>(screen, "_fixedHoursRadioButton").Checked = true;
                typeof(AccruableBenefitsSetupScreen).GetMethod("Save", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);

                // The bands read from the database stay as deleted rows, so the save removes them there.
                var saved = screen.ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"];
                Assert.Equal(new object[] { 11, 12 }, saved.Select("", "", DataViewRowState.Deleted)
                    .Select(r => r["accruable_benefit_allowance_by_month_KEY", DataRowVersion.Original]));
                // Select with no arguments skips deleted rows, so exactly one current band is
                // left, starting at month 0.
                Assert.Equal(0, saved.Select().Single()["from_month"]);
            }
        }

        [Fact]
        public void RetryingAManualAdjustmentAfterAFailedAttemptSavesItOnce()
        {
            MemoryDataService.Install();
            var data = StaffBenefitModel.FillSchema();
            var row = ClientSetupTests.Row(data.Tables["Staff_Benefit"], ("staff_benefit_KEY", 1), (BenefitEntity.BenefitTypeKey, 2));
            data.AcceptChanges();
            var benefits = new TelveTro.Common.Models.ModelList<StaffBenefitModel> { new StaffBenefitModel { DataSourceRow = row } };

            // Clearing the effective date of an active benefit is refused; the retry without it goes through.
            Assert.False(EditMultipleStaffBenefitsPresenter.ProcessUpdates(
                new System.Collections.Hashtable { ["active"] = true, ["effective_date"] = null, ["Hours"] = 8m }, benefits));
            // The first call clears the effective date of an active benefit and is refused; the
            // second call, without that change, is accepted.
            Assert.True(EditMultipleStaffBenefitsPresenter.ProcessUpdates(
                new System.Collections.Hashtable { ["active"] = true, ["Hours"] = 8m }, benefits));
            // Exactly one added entry exists, holding the 8 hours, so the refused call left no
            // entry behind.
            Assert.Equal(8m, data.Tables["Staff_Benefit_Entry"].Select("", "", DataViewRowState.Added).Single()[StaffBenefitEntryEntity.HoursEntered]);
        }
    }
}
