/*
 * Checks that an active filter chosen for a list survives the refresh that runs when the filter
 * itself is saved. The manager singleton is cleared before and after the test so no earlier state
 * leaks in. An in-memory data service captures the saved updates so the test can read them back.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using TelveTro.Practice.Controls.Filters;
using Xunit;

namespace Program.Tests.P041
{
    public class ActiveFilterTests
    {
        [Fact]
        public void AFilterChosenForAListIsStillSavedAfterAnotherFilterIsSaved()
        {
            // Installs the in-memory data service whose Updates list records each dataset sent for
            // saving.
            var memory = P059.MemoryDataService.Install();
            ActiveFilterManager.ClearInstance();
            var manager = ActiveFilterManager.Instance;
            try
            {
                // Marks filter 12 as the active filter for the Client list.
                manager.UpdateActiveFilter(12, "Client", "DropDown", true);
                // Saving filter 12 in the filter screen refreshes the active filters that use it.
                typeof(ActiveFilterManager).GetMethod("RefreshActiveFilters", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { 12 });
                manager.SaveActiveFilters();

                // Exactly one update holding exactly one Active_Filter row must be saved.
                var saved = Assert.Single(memory.Updates).Tables["Active_Filter"].Rows.Cast<DataRow>().Single();
                // The row is still new after the refresh, so saving inserts it.
                Assert.Equal(DataRowState.Added, saved.RowState);
                Assert.Equal(12, saved["filter_KEY"]);
            }
            finally
            {
                ActiveFilterManager.ClearInstance();
            }
        }
    }
}
