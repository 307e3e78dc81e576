/*
 * Checks that a SectionData for the practice client section takes a City value while that field is
 * still empty, then reports the value, the field as holding data and the section as changed.
 */
using TelveTro.Common.Datasharing;
using TelveTro.Practice.Datasharing;
using Xunit;

namespace Program.Tests.P033
{
    public class SectionDataTests
    {
        [Fact]
        public void APartnerCanSetATextFieldThatHasNoValueYet()
        {
            var section = new SectionData(Sections.PracticeClient.SectionInfo, "C1", "Smith", 1, "123-45-6789", string.Empty);
            object city = "Springfield";

            // setFieldData takes its value by ref, so the text is held in an object local.
            Assert.True(section.setFieldData("City", ref city));
            Assert.Equal("Springfield", section.getFieldData("City"));
            Assert.True(section.HasData(Sections.PracticeClient.City));
            Assert.True(section.DataHasChanged);
        }
    }
}
