/*
 * Checks that the monitored event saved by the event setup for an exceeded client A/R limit is the
 * one the server-side constraint finds when it schedules a recorded event. The firm's schema gets
 * the monitored event tables before it opens, and the rows the setup prepares are merged into the
 * firm's tables. The constraint's static method is then invoked by reflection on a context built
 * without its constructor.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Server.TableModules;
using Xunit;

namespace Program.Tests.P073
{
    public class ArLimitNotificationTests
    {
        [Fact]
        public void TheArLimitEventSetUpIsTheOneTheConstraintLooksUp()
        {
            var firm = new P037.Firm("T");
            MonitoredEventEntity.Instance.FillSchema(firm.Tables, false);
            MonitoredEventActionEntity.Instance.FillSchema(firm.Tables, false);
            firm.Open();
            var setup = new MonitoredEventSetupFacade();
            setup.Load();
            setup.ClientARLimitExceededChangedData.Checkbox = true;
            setup.ClientARLimitExceededChangedData.Partner = true;
            setup.PrepareUpdate();   // the rows the setup's save sends
            firm.Tables.Merge(setup.DataSource);

            // A client passing its limit runs this check; it finds the event to record by the class it loads.
            var context = (ServerTableModuleContext)FormatterServices.GetUninitializedObject(typeof(ServerTableModuleContext));
            typeof(ServerTableModuleContext).GetProperty("DataService", typeof(IDataService)).SetValue(context, firm.Service);
            typeof(ServerTableModuleContext).Assembly.GetType("TelveTro.PracticeSchema.Server.TableModules.Constraints.ArLimitExceededNotificationConstraints")
                .GetMethod("ScheduleRecordedEvent").Invoke(null, new object[] { context, new DataSet() });

            var loaded = context.MonitoredEvents.Tables[MonitoredEventEntity._TableName];
            // Assert.Single requires exactly one loaded event row, and its key must match the
            // first row of the firm's event table.
            Assert.Equal(firm.Tables.Tables[MonitoredEventEntity._TableName].Rows[0][MonitoredEventEntity.MonitoredEventKey], Assert.Single(loaded.Rows.Cast<DataRow>())[MonitoredEventEntity.MonitoredEventKey]);
        }
    }
}
