/*
 * Checks the message of a canceled database update. For a set kind, it is that kind's fixed text
 * followed by AdditionalErrorText. For Custom, it is the text given to the constructor, read
 * through GetMessage with the invariant culture.
 */
using System;
using System.Globalization;
using TelveTro.Common.SchemaUpdateTools;
using Xunit;

namespace Program.Tests.P077
{
    public class SchemaUpdateToolsTests
    {
        [Fact]
        public void ACanceledUpdateExplainsItselfByKindWithTheTextItCarries()
        {
            var noPlan = new DatabaseUpdateCanceledException { Kind = DatabaseUpdateCanceledExceptionKind.PlanNotFound, AdditionalErrorText = "3001.0.1" };
            var columns = new DatabaseUpdateCanceledException { Kind = DatabaseUpdateCanceledExceptionKind.WhiteSpaceError, AdditionalErrorText = "Client.name" };

            // The plan-not-found text and the extra text are joined by a single space.
            Assert.Equal("No update plan could be found for this database. 3001.0.1", noPlan.Message);
            Assert.EndsWith(": Client.name", columns.Message);
        }

        [Fact]
        public void ACustomCancellationKeepsTheMessageItWasGiven()
        {
            var custom = new DatabaseUpdateCanceledException("The server is being restarted.") { Kind = DatabaseUpdateCanceledExceptionKind.Custom };

            Assert.Equal("The server is being restarted.", custom.GetMessage(CultureInfo.InvariantCulture));
        }
    }
}
