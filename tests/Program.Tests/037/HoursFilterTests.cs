using Infragistics.Win;
using TelveTro.Common;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P037
{
    [Collection("037 firm")]
    public class HoursFilterTests
    {
        [Fact]
        public void StaffWhoEnterMinutesTypeWholeMinutesWhileTheEntryKeepsHoursToTheCent()
        {
            var firm = new Firm("Practice_ab12");
            firm.Preferences(("entry__time_style_KEY", (int)TimeStyle.Minutes), ("entry_implied_decimal", false));
            firm.Open();
            // The units column of the time grid, as the entry grid sets it up.
            ActivityMethod? method = ActivityMethod.Time;
            var units = new TimeImpliedDecimalDataFilter(SheetEntryEntity.UnitsColumnDescriptor.Scale, NumberStyle.Number, true, cell => method);
            object Convert(ConversionDirection direction, object value) =>
                units.Convert(new EditorDataFilterConvertArgs(null, direction, value, typeof(object), null));

            Assert.Equal(0.33m, Convert(ConversionDirection.DisplayToEditor, "20"));
            Assert.Equal(1.25m, Convert(ConversionDirection.DisplayToEditor, "75"));
            Assert.Equal("75", Convert(ConversionDirection.EditorToDisplay, 1.25m));
            Assert.Equal("20", Convert(ConversionDirection.EditorToDisplay, 0.33m));   // 19.8 minutes shown whole

            // Expense units are not time: typed with the two decimal places implied, as every number in the grid.
            method = ActivityMethod.Expense;
            Assert.Equal(20.50m, Convert(ConversionDirection.DisplayToEditor, "2050"));
            Assert.Equal(20.5m, Convert(ConversionDirection.DisplayToEditor, "20.5"));
        }
    }
}
