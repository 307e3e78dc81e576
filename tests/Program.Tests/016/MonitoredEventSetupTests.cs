/*
 * Ticks four notification checkboxes on the monitored event setup facade and prepares the update.
 * It then looks up the saved rows by event type, class and, where needed, property through
 * MonitoredEvent.GetMonitoredEventRows, and expects exactly one row for each kind.
 */
using System.Data;
using Program.Tests.P059;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P016
{
    public class MonitoredEventSetupTests
    {
        /// <summary>The events the setup screen saves are the ones the server's notifiers look up.</summary>
        [Fact]
        public void SavedNotificationsAreFoundUnderTheKindsTheServerLooksUp()
        {
            // The in-memory data service is installed before the facade is built. Both event
            // schemas are then filled into the facade's DataSource so PrepareUpdate has tables to
            // write rows into.
            MemoryDataService.Install();
            var facade = new MonitoredEventSetupFacade();
            MonitoredEventEntity.Instance.FillSchema(facade.DataSource, false);
            MonitoredEventActionEntity.Instance.FillSchema(facade.DataSource, false);
            facade.ProjectAssignedStaffChangedData.Checkbox = true;
            facade.TaskIsReadyData.Checkbox = true;
            facade.PhoneMessageData.Checkbox = true;
            facade.BenefitTimeUsedChangedData.Checkbox = true;

            facade.PrepareUpdate();

            DataSet saved = facade.DataSource;
            Assert.Single(MonitoredEvent.GetMonitoredEventRows(saved, EventType.PropertyChanged, EventClassType.Project, EventClassPropertyType.AssignedStaff));
            Assert.Single(MonitoredEvent.GetMonitoredEventRows(saved, EventType.Ready, EventClassType.Complete));
            Assert.Single(MonitoredEvent.GetMonitoredEventRows(saved, EventType.IncomingContact, EventClassType.Interaction));
            Assert.Single(MonitoredEvent.GetMonitoredEventRows(saved, EventType.TimeUsed, EventClassType.Benefit_Record_Changed));
        }
    }
}
