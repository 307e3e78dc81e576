/*
 * Each test opens a test firm with the needed tables, shows a setup control on a form and works
 * through it. The first two tests add a row with Add and fill it through the control's current
 * row. They then check, with Save(false), that the firm's last update holds exactly that row. The
 * third test seeds a template with one task template and checks that the task grid lists it.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P059
{
    /// <summary>An item added on its setup screen and saved reaches the firm.</summary>
    [Collection("037 firm")]
    public class AddSetupItemTests
    {
        /// <summary>
        /// Add must report success; the new row is then read from the control's private item
        /// binding manager, whose current item is that row.
        /// </summary>
        private static DataRowView Add(SetupControl control)
        {
            Assert.True(control.Add());
            return (DataRowView)((BindingManagerBase)control.GetType().GetField("_itemBindingManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control)).Current;
        }

        [Fact]
        public void ATaxAreaIsSavedWithItsDescription()
        {
            var firm = ListItemTrackingTests.Firm();
            // The tax area table is added to the firm's tables before the control is built.
            TaxAreaEntity.Instance.FillSchema(firm.Tables, false);
            using (var form = new Form())
            {
                var control = Brand.With(() => new TaxAreaControl());
                form.Controls.Add(control);
                ListItemTrackingTests.Show(form);

                Add(control)[TaxAreaEntity.Description] = "Metro";
                Assert.True(control.Save(false));

                // Single also checks that the update held exactly one tax area row.
                var saved = firm.Updates.Last().Tables[TaxAreaEntity._TableName].Rows.Cast<DataRow>().Single();
                Assert.Equal("Metro", saved[TaxAreaEntity.Description]);
            }
        }

        [Fact]
        public void AProjectTemplateIsSavedWithItsId()
        {
            var firm = ListItemTrackingTests.Firm();
            ProjectTemplateEntity.Instance.FillSchema(firm.Tables, false);
            ((TelveTro.Common.DataService.ServiceLocator)firm.Service.Services).Register<System.IFormatProvider>(_ => System.Globalization.CultureInfo.InvariantCulture);   // as the firm logon registers it
            using (var form = new Form())
            {
                var control = Brand.With(() => new ProjectTemplateSetupControl());
                form.Controls.Add(control);
                ListItemTrackingTests.Show(form);

                var added = Add(control);
                added[ProjectTemplateEntity.ProjectTemplateId] = "AUDIT";
                added[ProjectTemplateEntity.Description] = "Audit";
                added[ProjectTemplateEntity.EngagementTemplateKey] = 1;
                // All three values are filled in before the save, though only the ID is asserted
                // afterwards.
                Assert.True(control.Save(false));

                var saved = firm.Updates.Last().Tables[ProjectTemplateEntity._TableName].Rows.Cast<DataRow>().Single();
                Assert.Equal("AUDIT", saved[ProjectTemplateEntity.ProjectTemplateId]);
            }
        }

        [Fact]
        public void AProjectTemplateShowsItsTaskTemplates()
        {
            var firm = ListItemTrackingTests.Firm();
            // Template 5 and task template 1, which points at it by key, form the one parent and
            // child pair the grid should show.
            P037.Firm.Add(ProjectTemplateEntity.Instance.FillSchema(firm.Tables, false), (ProjectTemplateEntity.ProjectTemplateKey, 5), (ProjectTemplateEntity.ProjectTemplateId, "AUDIT"));
            P037.Firm.Add(ScheduleItemSeriesEntity.Instance.FillSchema(firm.Tables, false));   // the template's series (key 0)
            P037.Firm.Add(TaskTemplateEntity.Instance.FillSchema(firm.Tables, false), (TaskTemplateEntity.TaskTemplateKey, 1), (TaskTemplateEntity.ProjectTemplateKey, 5));
            using (var form = new Form())
            {
                var control = Brand.With(() => new ProjectTemplateSetupControl());
                form.Controls.Add(control);
                ListItemTrackingTests.Show(form);

                var grid = (Infragistics.Win.UltraWinGrid.UltraGridBase)control.Controls.Find("_taskTemplateGrid", true).Single();
                // The grid row's list object is a row view of the task template table; exactly one
                // row, with key 1, is expected.
                Assert.Equal(1, ((DataRowView)grid.Rows.Single().ListObject)[TaskTemplateEntity.TaskTemplateKey]);
            }
        }
    }
}
