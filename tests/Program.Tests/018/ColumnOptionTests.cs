/*
 * Creates new rows through the program's own model and facade code over in-memory data, then
 * checks which columns receive values and which stay null.
 */
using System;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Xunit;

namespace Program.Tests.P018
{
    /// <summary>New rows of the in-memory firm, made as the program makes them, against the entities' column options.</summary>
    public class ColumnOptionTests
    {
        [Fact]
        public void AddScheduleItemMakesItsRowWithTheColumnsItLeavesUnset()
        {
            // The same in-memory Service is used for the schema fill and the row creation, so the
            // created row lands in the filled DataSet.
            var service = P059.MemoryDataService.Install().Service;
            var dataSet = ScheduledPhoneCallModel.FillSchema(service);

            ScheduledPhoneCallModel.Create(service, dataSet, 7);

            var row = dataSet.Tables[ScheduleItemEntity._TableName].Rows[0];
            Assert.Equal((int)ScheduleItemType.ScheduledPhoneCall, row[ScheduleItemEntity.ScheduleItemTypeKey.ColumnName]);
            // The row is typed as a scheduled phone call, while the client key, which Create
            // leaves unset, stays DBNull.
            Assert.True(row.IsNull(ScheduleItemEntity.ClientKey.ColumnName));
        }

        [Fact]
        public void ChangePeriodsAddsAPeriod()
        {
            // The firm is opened before the facade is constructed, so FirmDateFacade is built
            // against the opened firm.
            new P037.Firm("Firm").Open();
            var facade = new FirmDateFacade();

            FirmDateFacade.AddNewEndingDate(facade.FirmDateTable, FirmDateType.Period, new DateTime(2024, 4, 30));

            var row = facade.FirmDateTable.Rows[0];
            Assert.Equal(new DateTime(2024, 4, 30), row[FirmDateEntity.EndingDate.ColumnName]);
            // The new period row gets its ending date, and its RowVersion stays null.
            Assert.True(row.IsNull(FirmDateEntity.RowVersion.ColumnName));
        }
    }
}
