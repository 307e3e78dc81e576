/*
 * Loads a standard chart definition by file name under the en-US culture. It checks that the
 * series come back, in order, with the formula text expected for each.
 */
using System.Globalization;
using System.Linq;
using DataDynamics.ActiveReports.Chart;
using TelveTro.Practice.Reports.CustomLayout;
using Xunit;

namespace Program.Tests.P070
{
    public class StandardChartTests
    {
        [Fact]
        public void AStandardChartLoadsWithTheFormulasOfItsSeries()
        {
            var chart = CustomChartControl.Deserialize("Client_KeyTotals.xml", CultureInfo.GetCultureInfo("en-US"));

            Assert.Equal(new[] { "[AR Aging(Key(Client), Minimum Date, Report Date)]", "[Client WIP Aging(Client, Minimum Date, Report Date)]" },
                chart.Series.Cast<Series>().Select(series => series.GetFormula()));
        }
    }
}
