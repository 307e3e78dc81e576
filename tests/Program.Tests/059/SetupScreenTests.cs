/*
 * Tests two setup screens driven through private members: the portal actions button's mobile menu
 * item, and the task setup screen moving from one task to another. The task test first builds
 * enough in-memory state for the screen to bind: an authorization answer, firm settings, schema
 * tables, the filter manager and facade rows. All of it is set up before BindData is called.
 */
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls.Filters;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("059 data service")]
    public class SetupScreenTests
    {
        /// <summary>
        /// Reads a private instance field by name from the object's run-time type. A wrong name
        /// makes GetField return null, so the call then throws.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void AHandledMobilePortalItemShowsItsStateAndRaisesItsClick()
        {
            using (var button = new PortalActionsButton())
            {
                int clicks = 0;
                button.EnableMobileCSClick += (s, e) => clicks++;
                // Initialize runs inside Brand.With. With false, true and a name, the mobile item
                // is expected to be visible and checked, with that name in its caption.
                Brand.With(() => { button.Initialize(false, true, "Ann"); return button; });

                var menu = (PopupMenuTool)Field<UltraToolbarsManager>(button, "_toolbarsManager").Tools["FindPortalButtonMenu"];
                var mobile = (StateButtonTool)menu.Tools["MobileCSEnabled"];
                Assert.True(mobile.SharedProps.Visible);
                Assert.True(mobile.Checked);
                Assert.Contains("Ann", mobile.SharedProps.Caption);

                // The private click handler is called directly with the mobile tool, and
                // EnableMobileCSClick must be raised exactly once.
                typeof(PortalActionsButton).GetMethod("_toolbarsManager_ToolClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(button, new object[] { null, new ToolClickEventArgs(mobile) });
                Assert.Equal(1, clicks);
            }
        }

        [Fact]
        public void AScreenShowingOneTaskOpensAnotherTask()
        {
            var memory = MemoryDataService.Install();
            // The authorization answer also calls Privileges.Initialize before returning a token
            // built from fixed test values.
            memory.Answers["get_Authorization"] = call =>
            {
                Privileges.Initialize();
                return new TelveTro.Common.Security.AuthorizationToken(System.Guid.Empty, 1, System.Guid.Empty, "ADMIN", "host", new string('1', 4096), "test", "test", System.DateTime.Now, "1", 1, "Firm", "0", "0", false, false);
            };
            TelveTro.PracticeSchema.Settings.FirmSettings.Refresh(memory.Service);
            LastTableModificationEntity.Instance.FillSchema(memory.Tables, false);
            // A Filter_Type table with only a key column and a list name column is added to
            // memory.Tables by hand.
            var filterTypes = memory.Tables.Tables.Add("Filter_Type");
            filterTypes.Columns.Add("filter_type_KEY", typeof(int));
            filterTypes.Columns.Add("list_name");
            ListFacade.Instance.ClearAllTables();
            CommonServiceManager.Initialize(ActiveFilterManager.Instance);
            var facade = new TaskSetupFacade();
            facade.Initialize();
            foreach (var key in new[] { 1, 2 })
            {
                ClientSetupTests.Row(facade.Tables[ScheduleItemEntity._TableName], (ScheduleItemEntity.ScheduleItemKey, key));
                // Each task row points at the schedule item with the same key, with "Other" as its
                // solution type and empty target and completion event.
                ClientSetupTests.Row(facade.Tables[TaskEntity._TableName], (TaskEntity.TaskKey, key), (TaskEntity.ScheduleItemKey, key),
                    (TaskEntity.SolutionTypeName, "Other"), (TaskEntity.Target, ""), (TaskEntity.CompletionEvent, ""));
            }

            using (var form = new Form())
            {
                var screen = Brand.With(() => new TaskSetupScreen());
                form.Controls.Add(screen);
                screen.BindData(facade, TaskEntity._TableName);
                screen.TaskKey = 1;
                // Setting TaskKey a second time is the case under test. After the move from 1 to
                // 2, the model must hold key 2 and the description box must still be bound to that
                // same model object.
                screen.TaskKey = 2;

                Assert.Equal(2, screen.TaskModel.TaskKey);
                Assert.Same(screen.TaskModel, Field<Control>(screen, "_descriptionTextBox").DataBindings["Text"].DataSource);
            }
        }
    }
}
