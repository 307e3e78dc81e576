/*
 * Checks that UserCustomOptionsCollection keeps one entry per name, and that setting an existing
 * name through the indexer replaces that entry at its position.
 */
using System.Linq;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using Xunit;

namespace Program.Tests.P078
{
    public class UserCustomOptionsTests
    {
        [Fact]
        public void AnOptionSetByNameIsListedOnceInItsPlace()
        {
            var options = new UserCustomOptionsCollection();
            options.Add(new UserCustomOption { Name = "PrintCharts" });
            options["ShowPageHeaderDate"] = new UserCustomOption { Name = "ShowPageHeaderDate" };
            var charts = new UserCustomOption { Name = "PrintCharts", Value = "True" };
            // PrintCharts already sits at index 0, so this replaces it there. ShowPageHeaderDate,
            // set under a new name, was appended after it.
            options["PrintCharts"] = charts;

            Assert.Equal(new[] { "PrintCharts", "ShowPageHeaderDate" }, options.Cast<UserCustomOption>().Select(o => o.Name));
            Assert.Same(charts, options[0]);
        }
    }
}
