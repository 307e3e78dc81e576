/*
 * Tests the time and expense entry model. Each test builds the entry grid's DataSet in memory with
 * a staff member, two rate tables, a client, an engagement and an activity, then wraps a new
 * sheet-entry row in the model against an opened Firm. Setting rate, price, units or hours on the
 * model recomputes the calculated and shown amounts, and Validate marks column errors on the
 * underlying row. The tests trace markup, cent and whole-unit rounding, overrides, privileges and
 * effective dates through those values.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P037
{
    /// <summary>
    /// Tests in one named collection run one after another, never in parallel, so tests sharing
    /// this collection do not overlap.
    /// </summary>
    [Collection("037 firm")]
    public class EntryTests
    {
        /// <summary>The entry grid's DataSet with staff 7, client 3, engagement 1 (markup 1.10) and activity 2 of the method given, and one new entry for them.</summary>
        private static TimeEntry_SheetEntryModel Entry(Firm firm, ActivityMethod method, bool roundExtension = false)
        {
            var data = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
            Firm.Add(data.Tables["Staff"], ("staff_KEY", 7), ("staff_id", "JS"), ("staff_level_KEY", (int)StaffStatus.Active));
            // Rate tables from 1 January (rate 21: 100.00) and from 1 March (rate 22: 125.50).
            Firm.Add(data.Tables["Staff_Rate_Table"], ("staff_rate_table_KEY", 11), ("staff_KEY", 7), ("effective_date", new DateTime(2024, 1, 1)), ("hourly_cost", 35m));
            Firm.Add(data.Tables["Staff_Rate_Table"], ("staff_rate_table_KEY", 12), ("staff_KEY", 7), ("effective_date", new DateTime(2024, 3, 1)), ("hourly_cost", 40m));
            // Billing rates point at a rate table by staff_rate_table_KEY, so choosing rate 22
            // selects the later table, whose hourly cost is 40.
            Firm.Add(data.Tables["Staff_Billing_Rate"], ("staff_billing_rate_KEY", 21), ("staff_rate_table_KEY", 11), ("billable_rate", 100m));
            Firm.Add(data.Tables["Staff_Billing_Rate"], ("staff_billing_rate_KEY", 22), ("staff_rate_table_KEY", 12), ("billable_rate", 125.50m));
            Firm.Add(data.Tables["Client"], ("client_KEY", 3), ("client_id", "ACME"), ("client_class_KEY", (int)ClientClass.Client));
            Firm.Add(data.Tables["Engagement"], ("engagement_KEY", 1), ("client_KEY", 3), ("markup_factor", 1.10m), ("engagement_status_KEY", (int)EngagementStatus.Active));
            Firm.Add(data.Tables["Activity"], ("activity_KEY", 2), ("activity_method_KEY", (int)method), ("round_extension", roundExtension),
                ("activity_class_KEY", (int)ActivityClass.Billable));
            // amount_is_overridden starts false, so Amount tracks the model's own calculation
            // until a user types one.
            var row = Firm.Add(data.Tables["Sheet_Entry"], ("sheet_entry_KEY", -1), ("staff_KEY", 7), ("client_KEY", 3), ("engagement_KEY", 1), ("activity_KEY", 2),
                ("sheet_date", new DateTime(2024, 3, 4)), ("entry_date", new DateTime(2024, 3, 4)), ("amount_is_overridden", false),
                ("sheet_entry_type_KEY", (int)SheetEntryType.Standard));
            return new TimeEntry_SheetEntryModel(row, firm.Service) { RegisterForFieldChanges = true };
        }

        [Fact]
        public void TheEntryGridPricesHoursAtTheRateWithTheEngagementMarkupToTheCent()
        {
            var firm = new Firm("Practice_ab12");
            firm.Open();
            var entry = Entry(firm, ActivityMethod.Time);

            entry.StaffBillingRateKEY = 22;
            // Choosing a billing rate copies its billable rate into UnitPrice and its table's
            // hourly cost into UnitCost.
            Assert.Equal(125.50m, entry.UnitPrice);
            Assert.Equal(40m, entry.UnitCost);
            entry.Hours = 3.25m;

            // 125.50 x 3.25 = 407.875; x 1.10 = 448.6625.
            Assert.Equal(448.66m, entry.CalculatedAmount);
            // Not overridden, so Amount equals the calculated value rounded to the cent.
            Assert.Equal(448.66m, entry.Amount);
            Assert.True(entry.Validate());
        }

        [Fact]
        public void ARoundedActivityRoundsToWholeUnitsAndAnAmountTypedByTheUserIsKept()
        {
            var firm = new Firm("Practice_ab12");
            firm.Open();
            var entry = Entry(firm, ActivityMethod.Time, roundExtension: true);
            entry.UnitPrice = 100m;
            entry.Hours = 2.55m;   // 255 x 1.10 = 280.5, rounded half away from zero
            Assert.Equal(281m, entry.Amount);

            // Typing an amount sets the override; after that, changing hours updates only
            // CalculatedAmount: 1 x 100 x 1.10 = 110, while Amount stays 300.
            entry.Amount = 300m;
            entry.Hours = 1m;
            Assert.Equal(110m, entry.CalculatedAmount);
            Assert.Equal(300m, entry.Amount);
            Assert.True(entry.AmountIsOverridden);
        }

        [Fact]
        public void AnExpenseTakesNoMarkupAndItsAmountIsShownToStaffWhoMayNotSeeWipAmounts()
        {
            // Both entries below share this firm and privilege setting, so only the activity
            // method differs between them.
            var firm = new Firm("Practice_ab12", Privileges.CSP_Data_TEEntry_WIPAmount_View);
            firm.Open();
            var expense = Entry(firm, ActivityMethod.Expense);
            expense.UnitPrice = 12.345m;
            expense.Units = 3m;
            Assert.Equal(37.04m, expense.Amount);   // 37.035, no markup

            var time = Entry(firm, ActivityMethod.Time);
            time.UnitPrice = 10m;
            time.Units = 1m;
            // For the time entry, Amount reads as null, while CalculatedAmount still holds 10 x 1
            // x 1.10 = 11.
            Assert.Null(time.Amount);
            Assert.Equal(11m, time.CalculatedAmount);
        }

        [Fact]
        public void AnEntryWithARateNotYetInEffectUnitsAndAmountOfOppositeSignsOrNegativeTimeWithoutTheRoleIsRejected()
        {
            var firm = new Firm("Practice_ab12", Privileges.CSP_Data_TEEntry_NegWIP);
            firm.Open();
            var entry = Entry(firm, ActivityMethod.Time);
            entry.StaffBillingRateKEY = 22;   // from the table in effect from 1 March
            entry.Hours = 1m;
            // An entry date before the chosen rate's table takes effect fails validation, and the
            // error lands on staff_KEY, not on a rate column.
            entry.EntryDate = new DateTime(2024, 2, 15);
            Assert.False(entry.Validate());
            Assert.Equal(new[] { "staff_KEY" }, entry.DataSourceRow.GetColumnsInError().Select(c => c.ColumnName));
            entry.StaffBillingRateKEY = 21;
            // The billing rate of the earlier table is already in effect on that date, which
            // clears the error.
            Assert.True(entry.Validate());

            entry = Entry(firm, ActivityMethod.Time);
            entry.UnitPrice = 50m;
            entry.Units = -2m;
            entry.Amount = 150m;
            // -2 units against a positive amount of 150 break the sign rule, reported on the
            // amount column.
            Assert.False(entry.Validate());
            Assert.Equal(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_UnitsAndAmountMustBeBothNegativeOrPositiveError,
                entry.DataSourceRow.GetColumnError("amount"));

            // -2 hours at no charge: the signs agree, but negative time needs a role this user lacks.
            entry.Amount = 0m;
            Assert.False(entry.Validate());
            // Once the signs agree, the amount error is cleared and the privilege error is set on
            // units instead.
            Assert.Equal(string.Empty, entry.DataSourceRow.GetColumnError("amount"));
            Assert.Equal(TimeAndExpenseEntryStrings.TimeEntry_SheetEntryModel_InsufficientPrivilegesToEnterNegativeWipError,
                entry.DataSourceRow.GetColumnError("units"));
        }

        [Fact]
        public void ATaskAddedUnderAProjectIsTheModelThatHoldsItsNewRow()
        {
            var firm = new Firm("Practice_ab12");
            firm.Open();
            var data = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
            var project = new TimeEntry_ProjectModel(Firm.Add(data.Tables["Project"], ("project_KEY", 4)), firm.Service);

            // AddNew creates the row in the DataSet's Task table and returns the model wrapping
            // it, with the parent project's key filled in.
            var task = project.TaskView.AddNew();

            // Single also proves that exactly one Task row was added.
            Assert.Same(data.Tables["Task"].Rows.Cast<DataRow>().Single(), task.DataSourceRow);
            Assert.Equal(4, task.ProjectKEY);
        }
    }
}
