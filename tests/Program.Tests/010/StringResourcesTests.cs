/*
 * Checks that the generated string classes read texts from their embedded resources. Also checks
 * that ResourceManagers gives an empty placeholder manager for an unknown name; its lookups return
 * null instead of throwing.
 */
using System.Globalization;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.Resources.Reports;
using Xunit;

namespace Program.Tests.P010
{
    public class StringResourcesTests
    {
        [Fact]
        public void StringsClassesReadTheirEmbeddedTexts()
        {
            Assert.Equal("Phone", VariableStrings.DataOutput_Phone(CultureInfo.InvariantCulture));
            Assert.False(string.IsNullOrEmpty(TelveTro.Practice.Resources.Strings.CalendarScreenTimelineHeader_IntervalLabel));
            // createIfNotExists true loads the invariant set, and tryParents false stops any
            // fallback to another culture.
            Assert.NotNull(TelveTro.Common.Glossary.GlossaryStrings.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false));
        }

        [Fact]
        public void AMissingResourceSetFallsBackToTheEmptyPlaceholder()
        {
            var manager = ResourceManagers.GetManager("Captions.NoSuchTable");
            Assert.Null(manager.GetString("Anything"));
            // Looking up by type reaches the same "Phone" text as the generated accessor.
            Assert.Equal("Phone", ResourceManagers.GetManagerForType(typeof(VariableStrings)).GetString("DataOutput_Phone"));
        }
    }
}
