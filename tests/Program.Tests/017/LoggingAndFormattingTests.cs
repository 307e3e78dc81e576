/*
 * Tests the logger's text sink and switch level, decimal and integer formatting styles, SSN and
 * tax number formatting, and DataSet error listing and row lookup. It shares a collection with
 * ConfigurationTests, so the two classes do not run in parallel.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using TelveTro.Common;
using TelveTro.Common.Log;
using Xunit;

namespace Program.Tests.P017
{
    [Collection("P017 statics")]
    public class LoggingAndFormattingTests
    {
        /// <summary>
        /// Invariant format with a dollar sign; negative currency pattern 0 wraps negative amounts
        /// in parentheses, so -1234.5 becomes ($1,234.50).
        /// </summary>
        private static NumberFormatInfo Dollars()
        {
            var format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            format.CurrencySymbol = "$";
            format.CurrencyNegativePattern = 0;
            return format;
        }

        [Fact]
        public void AnErrorGoesToTheTextLogWithItsUserButAWarningOnlyOnceTheSwitchAllowsIt()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            Logger.AddSink(new TextLogWriter(file));
            Logger.SetUser("ann");
            // The inner exception's message is expected in the log alongside the outer one.
            Logger.Error(new InvalidOperationException("outer", new IOException("disk full")));
            // This warning is logged before the switch is raised to Warning and must not reach the
            // file.
            Logger.Warning("first warning");
            Logger.RefreshSwitch(new System.Diagnostics.TraceSwitch("t", "t") { Level = System.Diagnostics.TraceLevel.Warning });
            Logger.Warning("second warning");

            string text = File.ReadAllText(file);
            Assert.Contains("User[ann]", text);
            Assert.Contains("ERROR: ", text);
            Assert.Contains("outer", text);
            Assert.Contains("disk full", text);
            Assert.DoesNotContain("first warning", text);
            Assert.Contains("WARNING: second warning", text);
        }

        [Fact]
        public void NumbersAreFormattedInTheStyleTheCallerAsksFor()
        {
            var dollars = Dollars();
            Assert.Equal("($1,234.50)", (-1234.5m).Format(NumberStyle.Currency, dollars));
            // Turning symbols off drops the dollar sign but keeps the parentheses of the negative
            // pattern.
            Assert.Equal("(1,234.50)", (-1234.5m).Format(NumberStyle.Currency, dollars, useSymbols: false));
            // With one decimal place, 12.5 stays 12.5 and is not multiplied by 100; a space comes
            // before the sign.
            Assert.Equal("12.5 %", 12.5m.Format(NumberStyle.PercentFormat, dollars, 1));
            Assert.Equal("1,234,567", 1234567.FormatInteger(dollars));
            Assert.Equal(string.Empty, ((decimal?)null).FormatCurrency(dollars));
            // A null format info is expected to throw NullReferenceException.
            Assert.Throws<NullReferenceException>(() => 1m.FormatNumber(null));
        }

        [Fact]
        public void ASocialSecurityNumberIsFormattedOnLeavingAndAShortOneIsRefused()
        {
            BrandManager.Register("CS", CommonStrings.ResourceManager);
            var formatter = new CommonTextFormatter { Format = FormatType.Ssn, LanguageProvider = new LanguageProvider(() => CultureInfo.InvariantCulture) };
            // Nine digits gain dashes after the third and fifth: 123456789 becomes 123-45-6789.
            Assert.Equal("123-45-6789", formatter.FormatText("123456789", true));
            Assert.True(formatter.IsValid("123-45-6789", true));
            Assert.False(formatter.IsValid("12345", true));
            // The five-digit entry fails, and the error text shows the expected mask.
            Assert.Contains("###-##-####", formatter.FormatErrorText);
        }

        [Fact]
        public void ATaxNumberLeftAfterOneDigitIsKeptAsTyped()
        {
            BrandManager.Register("CS", CommonStrings.ResourceManager);
            var formatter = new CommonTextFormatter { Format = FormatType.SsnOrEin, LanguageProvider = new LanguageProvider(() => CultureInfo.InvariantCulture) };
            // A single digit comes back unchanged from the SsnOrEin format.
            Assert.Equal("1", formatter.FormatText("1", true));
        }

        [Fact]
        public void DataSetErrorsAreListedByTableAndColumn()
        {
            var dataSet = new DataSet();
            var clients = dataSet.Tables.Add("Client");
            clients.Columns.Add("client_key", typeof(int));
            clients.Columns.Add("name", typeof(string));
            clients.PrimaryKey = new[] { clients.Columns[0] };
            var row = clients.Rows.Add(7, "Ann");
            row.RowError = "Not saved.";
            row.SetColumnError("name", "Too long.");

            // A row error is listed with its table name. A column error also names the column and
            // wraps its text in [Error: ...]. The entries are joined by Environment.NewLine.
            Assert.Equal("[Table: Client] Not saved." + Environment.NewLine + "[Table: Client] [Column: name] [Error: Too long.]",
                DataSetTools.GetConcatenatedErrors(dataSet));
            Assert.Same(row, DataSetTools.FindRow(dataSet, "Client", "client_key", 7));
            // A table name not present in the DataSet gives ArgumentException.
            Assert.Throws<ArgumentException>(() => DataSetTools.FindRow(dataSet, "Staff", "staff_key", 7));
        }
    }
}
