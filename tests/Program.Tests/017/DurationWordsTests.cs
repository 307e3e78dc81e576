/*
 * Formats two hours as words in US English, then parses the same words back to a TimeSpan, so both
 * directions are checked to agree.
 */
using System;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.CLDR;
using Xunit;

namespace Program.Tests.P017
{
    public class DurationWordsTests
    {
        [Fact]
        public void ADurationReadsInWordsAndParsesBack()
        {
            var english = CultureInfo.GetCultureInfo("en-US");

            Assert.Equal("2 hours", TimeSpan.FromHours(2).GetDurationInWords(english));
            Assert.Equal(TimeSpan.FromHours(2), new CLDRUnitParser(english).ConvertTextToDuration("2 hours"));
        }
    }
}
