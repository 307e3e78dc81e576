/*
 * Runs the column rule descriptors of several table modules against single rows of throwaway
 * DataTables, so validation is checked without a server. Row builds a table whose one column is
 * named and defaulted like the descriptor's entity column, with a caption that error messages can
 * quote. Each test then calls Validate with the same en-US culture for both culture arguments and
 * reads the column error the rule set.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P018
{
    /// <summary>The table modules' column rules, run on plain DataSets (no server).</summary>
    public class TableModuleRuleTests
    {
        /// <summary>
        /// One fixed culture keeps the localized messages compared in the assertions the same on
        /// any machine.
        /// </summary>
        private static readonly CultureInfo Lang = CultureInfo.GetCultureInfo("en-US");

        /// <summary>An added row of a one-column table shaped like the entity's column.</summary>
        private static DataRow Row(DataColumnDescriptor d, Type type, object value)
        {
            var table = new DataTable("T");
            var column = table.Columns.Add(d.ColumnName, type);
            // A known caption lets the tests check that a message names the column, as the
            // required-field and length tests below do.
            column.Caption = "Caption of " + d.ColumnName;
            // A null descriptor default is stored as DBNull, so the column still has an explicit
            // empty default.
            column.DefaultValue = d.DefaultValue ?? DBNull.Value;
            var row = table.NewRow();
            // A null value is written as DBNull, so passing null or a null default gives the rule
            // a missing value to catch.
            row[column] = value ?? DBNull.Value;
            // The row is added to its table before it is returned, so the rule sees it in the
            // Added state.
            table.Rows.Add(row);
            return row;
        }

        private static string Error(DataRow row, DataColumnDescriptor d) => row.GetColumnError(d.ColumnName);

        [Fact]
        public void ClientIdIsRequiredAlphanumericAndUpperCased()
        {
            // Validate returns false on failure and records the error on the row. On success it
            // writes the value back in upper case, so abc12 becomes ABC12.
            var rule = Client.ClientIdColumnDescriptor;
            var d = rule.EntityColumnDescriptor;
            var valid = Row(d, typeof(string), "abc12");
            Assert.True(rule.Validate(valid, Lang, Lang));
            Assert.Equal("ABC12", valid[d.ColumnName]);

            // Passing the descriptor's default as the value leaves the row unfilled. The expected
            // message is the required-field format with the caption as its argument.
            var missing = Row(d, typeof(string), d.DefaultValue);
            Assert.False(rule.Validate(missing, Lang, Lang));
            Assert.Equal(string.Format(PracticeSchemaStrings.ColumnDescriptorBase_FieldRequiredError(Lang), "Caption of " + d.ColumnName), Error(missing, d));

            // The hyphen makes the text not alphanumeric, so the rule must refuse it and set some
            // error.
            var symbols = Row(d, typeof(string), "AB-1");
            Assert.False(rule.Validate(symbols, Lang, Lang));
            Assert.NotEmpty(Error(symbols, d));
        }

        [Fact]
        public void ClientBillingEmailMustBeAnAddressList()
        {
            var table = new DataTable("Client");
            table.Columns.Add("billing_email_recipients", typeof(string));
            // A string of two addresses separated by a semicolon and a space is expected to pass.
            // ValidateEmail is static and takes the row, the column name and the culture.
            var good = table.Rows.Add("a@example.com; b@example.org");
            var bad = table.Rows.Add("not an address");

            Client.ValidateEmail(good, "billing_email_recipients", Lang);
            Client.ValidateEmail(bad, "billing_email_recipients", Lang);

            // GetColumnError returns an empty string, not null, when no error is set on the
            // column.
            Assert.Equal("", good.GetColumnError("billing_email_recipients"));
            Assert.Equal(PracticeSchemaStrings.Client_EmailFormatError(Lang), bad.GetColumnError("billing_email_recipients"));
        }

        [Fact]
        public void StaffIdIsRequiredAndLimitedToItsColumnLength()
        {
            var rule = Staff.StaffIdColumnDescriptor;
            var d = rule.EntityColumnDescriptor;
            Assert.True(rule.Validate(Row(d, typeof(string), "JS1"), Lang, Lang));

            // Precision is used as the maximum length, so a string one character longer than it
            // must fail.
            var tooLong = Row(d, typeof(string), new string('A', d.Precision + 1));
            Assert.False(rule.Validate(tooLong, Lang, Lang));
            // The length error is expected to quote the caption that Row set.
            Assert.Contains("Caption of " + d.ColumnName, Error(tooLong, d));

            Assert.False(rule.Validate(Row(d, typeof(string), d.DefaultValue), Lang, Lang));
        }

        [Fact]
        public void ProjectBudgetedHoursCannotBeNegative()
        {
            var rule = ScheduleItem.BudgetedHoursColumnDescriptor;
            var d = rule.EntityColumnDescriptor;
            Assert.True(rule.Validate(Row(d, typeof(decimal), 2.5m), Lang, Lang));

            // -1 is below zero and must fail, while the 2.5 above passes.
            var negative = Row(d, typeof(decimal), -1m);
            Assert.False(rule.Validate(negative, Lang, Lang));
            Assert.NotEmpty(Error(negative, d));
        }

        [Fact]
        public void TimeEntryNeedsASheetDateInRange()
        {
            var rule = SheetEntry.SheetDateColumnDescriptor;
            var d = rule.EntityColumnDescriptor;
            Assert.True(rule.Validate(Row(d, typeof(DateTime), new DateTime(2024, 3, 15)), Lang, Lang));

            // Row turns null into DBNull, so the sheet date is missing.
            var missing = Row(d, typeof(DateTime), null);
            Assert.False(rule.Validate(missing, Lang, Lang));
            Assert.NotEmpty(Error(missing, d));

            // A date this far in the past is expected to fall outside the allowed range.
            var ancient = Row(d, typeof(DateTime), new DateTime(1800, 1, 1));
            Assert.False(rule.Validate(ancient, Lang, Lang));
            Assert.NotEmpty(Error(ancient, d));
        }

        [Fact]
        public void InvoiceReferenceAcceptsTextUpToItsLength()
        {
            var rule = Invoice.ReferenceColumnDescriptor;
            var d = rule.EntityColumnDescriptor;
            Assert.True(rule.Validate(Row(d, typeof(string), "PO 1234"), Lang, Lang));

            // Precision + 1 characters exceed the column length by exactly one.
            var tooLong = Row(d, typeof(string), new string('x', d.Precision + 1));
            Assert.False(rule.Validate(tooLong, Lang, Lang));
            Assert.NotEmpty(Error(tooLong, d));
        }
    }
}
