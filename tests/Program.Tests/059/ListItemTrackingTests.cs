/*
 * Checks that setup controls open on the right row of their list. Firm builds the test firm used
 * by these and other setup tests, with the filter tables the controls read and the filter manager
 * registered. Show displays a form and turns any exception its screen raises while loading into a
 * failure of the calling test.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P059
{
    /// <summary>Setup screens open on the current row of their list, or on none.</summary>
    [Collection("037 firm")]
    public class ListItemTrackingTests
    {
        /// <summary>
        /// Reads a private instance field by name from the object's own runtime type.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// Returns the opened firm, so callers can still add schemas and rows before any control is
        /// built.
        /// </summary>
        internal static P037.Firm Firm()
        {
            var firm = new P037.Firm("Practice_ab12");
            // These tables are added to the firm's schema before Open, together with a two-column
            // Filter_Type table built by hand.
            LastTableModificationEntity.Instance.FillSchema(firm.Tables, false);
            ActiveFilterEntity.Instance.FillSchema(firm.Tables, false);
            var filterTypes = firm.Tables.Tables.Add("Filter_Type");
            filterTypes.Columns.Add("filter_type_KEY", typeof(int));
            filterTypes.Columns.Add("list_name");
            ListFacade.Instance.ClearAllTables();
            firm.Open();
            CommonServiceManager.Initialize(ActiveFilterManager.Instance);
            return firm;
        }

        /// <summary>Shows the form and throws what its screen threw while opening; left unhandled, Mono
        /// prints it and quits the thread's message loops, which ends a later test's modal dialog.</summary>
        internal static void Show(Form form)
        {
            Exception thrown = null;
            // Only the first exception is kept; later ones raised during the same show are
            // dropped.
            ThreadExceptionEventHandler keep = (s, e) => thrown = thrown ?? e.Exception;
            Application.ThreadException += keep;
            // The handler is removed in the finally block, before any rethrow, so it never catches
            // exceptions from later tests.
            try { form.Show(); }
            finally { Application.ThreadException -= keep; }
            // ExceptionDispatchInfo rethrows the captured exception with its original stack trace
            // rather than starting a new one here.
            if (thrown != null) ExceptionDispatchInfo.Capture(thrown).Throw();
        }

        [Fact]
        public void AGroupingListWithARowOpensOnThatRow()
        {
            var firm = Firm();
            // One department, with key 4, is the only row the grouping list can open on.
            P037.Firm.Add(DepartmentEntity.Instance.FillSchema(firm.Tables, false), ("department_KEY", 4), ("department_id", "TAX"), ("description", "Tax"));
            using (var form = new Form())
            {
                var control = Brand.With(() => new GroupingSetupControl());
                form.Controls.Add(control);
                Show(form);
                // The entity is given only after the form is shown, and the control must then move
                // to the department row.
                control.BusinessEntity = DepartmentEntity.Instance;

                Assert.Equal(4, Field<ComboBox>(control, "_keyComboBox").SelectedValue);
                Assert.Equal("Tax", ((DataRowView)Field<BindingManagerBase>(control, "_itemBindingManager").Current)["description"]);
            }
        }

        [Fact]
        public void SecurityGroupsOpenOnTheFirstGroup()
        {
            var firm = Firm();
            P037.Firm.Add(SecurityGroupEntity.Instance.FillSchema(firm.Tables, false), ("security_group_KEY", 3), ("description", "Partners"));
            // The privileges the group's tree shows hang its report categories under Print Reports.
            P037.Firm.Add(PrivilegeEntity.Instance.FillSchema(firm.Tables, false), ("privilege_KEY", 50), ("tree_level", 1), ("sort_hierarchy", "00050"));
            P037.Firm.Add(ReportCategoryEntity.Instance.FillSchema(firm.Tables, false), ("report_category_KEY", 1), ("description", "Clients"));
            // The remaining privilege and report tables are added with no rows.
            foreach (var entity in new EntityBase[] { PrivilegeDependencyEntity.Instance, ReportDefinitionEntity.Instance, ReportDefinitionPrivilegeDependencyEntity.Instance, ReportDefinitionSecurityGroupEntity.Instance })
                entity.FillSchema(firm.Tables, false);
            using (var form = new Form())
            {
                var control = Brand.With(() => new SecurityGroupSetupControl());
                form.Controls.Add(control);
                Show(form);

                // Without any entity being set, the control selects the first and only group,
                // which has key 3.
                Assert.Equal(3, Field<ComboBox>(control, "_keyComboBox").SelectedValue);
                Assert.Equal("Partners", ((DataRowView)Field<BindingManagerBase>(control, "_itemBindingManager").Current)["description"]);
            }
        }

        [Fact]
        public void EngagementTemplatesOpenWhenThereIsNoneYet()
        {
            var firm = Firm();
            EngagementTemplateEntity.Instance.FillSchema(firm.Tables, false);
            using (var form = new Form())
            {
                var control = Brand.With(() => new EngagementTemplateSetupControl());
                form.Controls.Add(control);
                Show(form);
                // With an empty engagement template table, refreshing must leave the binding
                // manager with no items, and Show must not have thrown.
                control.RefreshData();

                Assert.Equal(0, Field<BindingManagerBase>(control, "_itemEngagementBindingManager").Count);
            }
        }
    }
}
