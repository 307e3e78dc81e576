using System.Linq;
using System.Reflection;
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
            const string layout = "<L><Separator>%20-%20</Separator>" +
                "<Item><Key>10</Key><Value>INV%20A</Value></Item><Item><Key>6</Key></Item><Item><Key>9</Key><Value>yyyyMM</Value></Item></L>";
            using (var form = Load(layout))
            {
                Assert.Equal("INV A - <Inv#> - 202403", form.SampleText);
                Assert.False(form.IsDirty);

                var saved = Firm.ParseInvoiceReferenceNumberLayout(Saved(form));
                Assert.Equal(" - ", saved.Separator);
                Assert.Equal(Firm.ParseInvoiceReferenceNumberLayout(layout).LayoutFields.ToList(), saved.LayoutFields.ToList());
            }
        }

        [Fact]
        public void AnEmptyLayoutStartsWithTheInvoiceNumberAlone()
        {
            MemoryDataService.Install();
            using (var form = Load(null))
            {
                Assert.Equal("<Inv#>", form.SampleText);
                var saved = Firm.ParseInvoiceReferenceNumberLayout(Saved(form));
                Assert.Equal(InvoiceReferenceNumberType.InvoiceNumber, Assert.Single(saved.LayoutFields).Key);
                Assert.Equal("", saved.Separator);
            }
        }
    }
}
