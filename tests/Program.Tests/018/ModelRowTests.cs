/*
 * Three tests build DataTables by hand with the columns the table-module models read, wrap rows in
 * those models and check their computed values, with no database server involved. The first
 * applies one cent to an invoice that carries two tax lines and checks which line gets it under
 * both insertion orders. The second puts four links in a group and checks which ones count as
 * accessible and invokable. The third reads and writes a template's target-complete month through
 * property descriptors.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using Program.Tests.P059;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Xunit;

namespace Program.Tests.P018
{
    /// <summary>The table modules' models over rows shaped as the program loads them (no server).</summary>
    public class ModelRowTests
    {
        [Fact]
        public void ACentOfRoundingIsSettledOnTheSameTaxLineWhateverTheirOrder()
        {
            // The same scenario runs twice, with the tax lines added in opposite orders, and both
            // passes expect authority 1 to get the cent. The result therefore must not depend on
            // the order of Details.
            foreach (var order in new[] { new[] { 1, 2 }, new[] { 2, 1 } })
            {
                // Installed again on each pass, and the invoice and both tax lines take this
                // pass's memory.Service.
                var memory = MemoryDataService.Install();
                var entries = new DataTable("Ledger_Entry");
                entries.Columns.Add("live_open_amount", typeof(decimal));
                entries.Columns.Add("ledger_entry_type_KEY", typeof(int));
                var applications = new DataTable("Ledger_Entry_Application");
                applications.Columns.Add("applied_amount", typeof(decimal));
                // The entry row has 2.00 open and is of type Invoice, and its application row
                // starts with 0 applied.
                var invoice = new LedgerEntryApplicationModel(applications.Rows.Add(0m), entries.Rows.Add(2m, (int)LedgerEntryType.Invoice), null, memory.Service);

                // Two taxing authorities on one sheet entry, each with 1.00 of tax open.
                var taxes = new DataTable("Billing_Decision_Taxing_Authority");
                taxes.Columns.Add("sheet_entry_KEY", typeof(int));
                taxes.Columns.Add("taxing_authority_KEY", typeof(int));
                taxes.Columns.Add("sheet_entry_type_KEY", typeof(int));
                taxes.Columns.Add("amount", typeof(decimal));
                taxes.Columns.Add("amount_collected", typeof(decimal));
                var collections = new DataTable("Billing_Decision_Tax_Collection");
                collections.Columns.Add("sheet_entry_KEY", typeof(int));
                collections.Columns.Add("taxing_authority_KEY", typeof(int));
                collections.Columns.Add("amount_collected", typeof(decimal));
                // Keyed on sheet entry plus authority, so each authority gets its own collection
                // row for sheet entry 7. Adding the same pair twice would throw a
                // ConstraintException.
                collections.PrimaryKey = new[] { collections.Columns[0], collections.Columns[1] };
                var parentCollection = new DataTable("Billing_Decision_Collection").Rows.Add();
                // Keyed by authority number so the asserts find each line whatever the order. Each
                // tax row is for sheet entry 7 and is Standard, with 1.00 of tax and 0 collected.
                var lines = order.ToDictionary(authority => authority, authority => new DetailTaxModel(invoice,
                    taxes.Rows.Add(7, authority, (int)SheetEntryType.Standard, 1m, 0m), collections.Rows.Add(7, authority, 0m), parentCollection, 1m, memory.Service));
                // This insertion order is the only thing that differs between the two passes.
                foreach (var authority in order)
                    invoice.Details.Add(lines[authority]);

                // A single cent cannot be split between two lines, so exactly one line must take
                // it.
                invoice.AppliedAmount = 0.01m;

                Assert.Equal(0.01m, lines[1].AppliedAmount);
                Assert.Equal(0m, lines[2].AppliedAmount);
            }
        }

        /// <summary>
        /// Of four targets, the URI, the existing temp file and the temp folder are expected to be
        /// accessible and invokable, and the missing file is not.
        /// </summary>
        [Fact]
        public void WebAddressesCanBeOpenedAndFilesOnlyWhenTheyExist()
        {
            MemoryDataService.Install();
            var data = new DataSet();
            LinksControlData.AddInteractionLinkMissingSchema(data);
            var group = ClientSetupTests.Row(data.Tables[PracticeSchemaTables.LinkGroup], ("link_group_KEY", 1), ("description", "Docs"));
            // GetTempFileName creates an empty file on disk, so this target exists, and the
            // finally block deletes it.
            var file = Path.GetTempFileName();
            try
            {
                // The third target is the same file path with ".missing" appended, so no file
                // exists there.
                var targets = new (LinkType Type, string Target)[]
                {
                    (LinkType.Uri, "http://example.com/page"),
                    (LinkType.FileSystemFile, file),
                    (LinkType.FileSystemFile, file + ".missing"),
                    (LinkType.FileSystemFolder, Path.GetTempPath()),
                };
                // Link keys run from 10 to 13 and sort from 0 to 3, following the array index, so
                // the asserted arrays are read in the order of targets.
                for (int i = 0; i < targets.Length; i++)
                    ClientSetupTests.Row(data.Tables[PracticeSchemaTables.Link], ("link_KEY", 10 + i), ("link_group_KEY", 1),
                        ("link_type_KEY", (int)targets[i].Type), ("target", targets[i].Target), ("description", "Link " + i), ("sort", i));

                var links = new LinkGroupModel(group).Links;

                Assert.Equal(new[] { true, true, false, true }, links.Select(l => l.Accessible));
                Assert.Equal(new[] { true, true, false, true }, links.Select(l => l.Invokable));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TemplatesReadAndWriteTheTargetCompleteMonthAsAMonthNumber()
        {
            var data = new DataSet();
            // Project template 5 holds month 3, and task template 8 holds month 4.
            ClientSetupTests.Row(ProjectTemplateEntity.Instance.FillSchema(data, false), (ProjectTemplateEntity.ProjectTemplateKey, 5), (ProjectTemplateEntity.TargetCompleteMonth, 3));
            ClientSetupTests.Row(TaskTemplateEntity.Instance.FillSchema(data, false), (TaskTemplateEntity.TaskTemplateKey, 8), (TaskTemplateEntity.TargetCompleteMonth, 4));
            var project = new ProjectTemplateModel();
            project.BindData(data, 5);
            var task = new TaskTemplateModel();
            task.BindData(data, 8);

            // Read through the property descriptors, as the setup screens' bindings read the models.
            PropertyDescriptor Month(object model) => TypeDescriptor.GetProperties(model)[ProjectTemplateModel.TargetCompleteMonthPropertyName];
            // Month looks up both models under ProjectTemplateModel's property name, so the task
            // model must expose its property under that same name.
            Assert.Equal(3, Month(project).GetValue(project));
            Assert.Equal(4, Month(task).GetValue(task));

            // A set through the descriptor must reach the row itself. The task table holds only
            // template 8, so that row is Rows[0].
            Month(task).SetValue(task, 6);
            Assert.Equal(6, data.Tables[TaskTemplateEntity._TableName].Rows[0][TaskTemplateEntity.TargetCompleteMonth]);
        }
    }
}
