/*
 * Tests the default invoice reference number presenter through its private InitializeForm and
 * SerializeLayout, called by reflection. It reads a layout into the form and reparses what the
 * form writes back. It also checks the sort comparer of the VAT period list on a bare grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("059 data service")]
    public class FirmSetupTests
    {
        private static DefaultInvoiceReferenceNumberForm Load(string layout)
        {
            var presenter = new DefaultInvoiceReferenceNumberPresenter();
            var form = Brand.With(() => new DefaultInvoiceReferenceNumberForm());
            // InitializeForm fills the given form from the layout string, which may be null.
            typeof(DefaultInvoiceReferenceNumberPresenter).GetMethod("InitializeForm", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(presenter, new object[] { form, layout });
            return form;
        }

        private static string Saved(DefaultInvoiceReferenceNumberForm form) =>
            (string)typeof(DefaultInvoiceReferenceNumberPresenter).GetMethod("SerializeLayout", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { form });

        [Fact]
        public void TheInvoiceReferenceLayoutShowsItsSampleAndIsSavedAsItWasRead()
        {
            MemoryDataService.Install();
            // The separator and values are percent-encoded, with %20 standing for a space, so the
            // separator reads " - " as asserted below.
            const string layout = "<L><Separator>%20-%20</Separator>" +
                "<Item><Key>10</Key><Value>INV%20A</Value></Item><Item><Key>6</Key></Item><Item><Key>9</Key><Value>yyyyMM</Value></Item></L>";
            using (var form = Load(layout))
            {
                // The sample joins the three items in order with the separator: the first item's
                // value, <Inv#> for the item with no value, and a date in the yyyyMM format.
                Assert.Equal("INV A - <Inv#> - 202403", form.SampleText);
                Assert.False(form.IsDirty);

                var saved = Firm.ParseInvoiceReferenceNumberLayout(Saved(form));
                Assert.Equal(" - ", saved.Separator);
                // The round trip is checked by reparsing both strings, so the fields must match
                // while the exact text may differ.
                Assert.Equal(Firm.ParseInvoiceReferenceNumberLayout(layout).LayoutFields.ToList(), saved.LayoutFields.ToList());
            }
        }

        [Fact]
        public void AnEmptyLayoutStartsWithTheInvoiceNumberAlone()
        {
            MemoryDataService.Install();
            using (var form = Load(null))
            {
                // With no layout, the form starts from a single invoice number field, so the
                // sample shows the placeholder alone.
                Assert.Equal("<Inv#>", form.SampleText);
                var saved = Firm.ParseInvoiceReferenceNumberLayout(Saved(form));
                Assert.Equal(InvoiceReferenceNumberType.InvoiceNumber, Assert.Single(saved.LayoutFields).Key);
                Assert.Equal("", saved.Separator);
            }
        }

        [Fact]
        public void VatPeriodsSortByEndDateWithTheOpenPeriodFirst()
        {
            // The invariant locale keeps the table's culture-dependent behaviour the same on any
            // machine.
            var periods = new DataTable { Locale = System.Globalization.CultureInfo.InvariantCulture };
            periods.Columns.Add("start_date", typeof(DateTime));
            periods.Columns.Add("end_date", typeof(DateTime));
            // The open period has a null end date and starts after the closed one.
            periods.Rows.Add(new DateTime(2024, 4, 1), null);
            periods.Rows.Add(new DateTime(2024, 1, 1), new DateTime(2024, 3, 31));
            using (var form = new Form())
            {
                var grid = new UltraGrid();
                form.Controls.Add(grid);
                form.Show();
                // Binding creates the band's columns, which the next lines look up by name.
                grid.DataSource = periods;
                // The comparer the VAT period list puts on its start and end date columns.
                var endDate = grid.DisplayLayout.Bands[0].Columns["end_date"];
                // The nested comparer is private, so it is created through its non-public
                // constructor, hence the true argument.
                endDate.SortComparer = (IComparer)Activator.CreateInstance(typeof(GarrirelVatPeriodsControl).GetNestedType("DateSortComparer", BindingFlags.NonPublic), true);
                endDate.SortIndicator = SortIndicator.Ascending;

                // Under the ascending indicator, the row with the null end date comes first, ahead
                // of the closed period.
                Assert.Equal(new DateTime?[] { null, new DateTime(2024, 3, 31) }, grid.Rows.Select(r => r.Cells["end_date"].Value as DateTime?));
            }
        }
    }
}
