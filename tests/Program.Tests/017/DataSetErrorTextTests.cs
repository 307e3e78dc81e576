/*
 * Checks that an empty DataSet, which has no row errors, yields a message made of a fixed prefix
 * and the action text passed in.
 */
using System.Data;
using System.Globalization;
using TelveTro.Common;
using Xunit;

namespace Program.Tests.P017
{
    public class DataSetErrorTextTests
    {
        [Fact]
        public void ASaveWithNoRowErrorSaysWhatFailed()
        {
            Assert.Equal("Error attempting to save the firm", DataSetTools.GetErrorMessage(new DataSet(), "save the firm", CultureInfo.InvariantCulture));
        }
    }
}
