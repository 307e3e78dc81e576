/*
 * Checks that the dashboard layout dialog passes its layout type down to its search box as the
 * filter key, and that text typed into that box becomes a trimmed layout description. The
 * constructor installs the in-memory data service and a string source before any dialog is built.
 */
using System.Linq;
using System.Windows.Forms;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.View;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P044
{
    public class DashboardLayoutTests
    {
        /// <summary>
        /// Answers every string lookup with the very name that was asked for.
        /// </summary>
        private sealed class NamedBrand : System.Resources.ResourceManager
        {
            public override string GetString(string name, System.Globalization.CultureInfo culture) => name;
        }

        public DashboardLayoutTests()
        {
            Program.Tests.P059.MemoryDataService.Install();
            // Registers only when no resource manager is set yet, so one registered earlier in the
            // run is kept.
            if (TelveTro.Common.BrandManager.ResourceManager == null) TelveTro.Common.BrandManager.Register("CS", new NamedBrand());
        }

        /// <summary>
        /// Looks only at the form's children and grandchildren; Single throws if the search box is
        /// absent at that depth or appears twice.
        /// </summary>
        private static DashboardLayoutSearchTextBox SearchBox(Control form) =>
            form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<DashboardLayoutSearchTextBox>().Single();

        [Fact]
        public void TheLayoutDialogListsOnlyTheLayoutsOfTheDashboardsType()
        {
            using (var dialog = P059.Brand.With(() => new DashboardLayoutForm { DashboardLayoutType = (int)DashboardLayoutType.Client }))
            {
                Assert.Equal((int)DashboardLayoutType.Client, SearchBox(dialog).FilterDashboardLayoutTypeKey);
                Assert.Equal((int)DashboardLayoutType.Client, dialog.DashboardLayoutType);
            }
        }

        [Fact]
        public void ANewLayoutNameIsTakenWithoutTheSpacesAroundIt()
        {
            using (var dialog = P059.Brand.With(() => new DashboardLayoutForm { AllowUnmatchedText = true }))
            {
                // Spaces on both sides are dropped: "  Month end  " gives "Month end".
                SearchBox(dialog).Text = "  Month end  ";
                Assert.True(dialog.AllowUnmatchedText);
                Assert.Equal("Month end", dialog.LayoutDescription);
            }
        }
    }
}
