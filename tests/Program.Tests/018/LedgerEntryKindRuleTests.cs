/*
 * Checks the ledger entry module's sign rules, its posting decision and its full validation on
 * hand-built DataSets, using an in-memory data service, along with conversions of custom field
 * text. Each ledger test installs the memory service first and adds a require_receipt_approval
 * column to the firm row. Only then does it build the module, whose constructor takes that service
 * and a FirmSettings built from it.
 */
using System;
using System.Data;
using Program.Tests.P059;
using TelveTro.Common.License;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Xunit;

namespace Program.Tests.P018
{
    public class LedgerEntryKindRuleTests
    {
        /// <summary>
        /// A check with a positive amount and a service charge with a negative one each break the
        /// sign rule for their type. ValidateAmount is expected to set the matching localized
        /// message as the amount column error. The check is still expected to post when
        /// ShouldPostLedgerEntry gets false.
        /// </summary>
        [Fact]
        public void ChecksAndServiceChargesTakeTheirSignAndApprovalRules()
        {
            var memory = MemoryDataService.Install();
            var firm = memory.Tables.Tables[FirmEntity._TableName];
            // Both the column default and the existing firm row are set to false, so any firm row
            // added later also reads false.
            firm.Columns.Add("require_receipt_approval", typeof(bool)).DefaultValue = false;
            firm.Rows[0]["require_receipt_approval"] = false;
            var data = new DataSet();
            var entries = data.Tables.Add("Ledger_Entry");
            entries.Columns.Add("ledger_entry_type_KEY", typeof(int));
            entries.Columns.Add("amount", typeof(decimal));
            var module = new LedgerEntry(data, memory.Service, new FirmSettings(memory.Service));

            // Rows.Add fills values in column order: the type key first, then the amount.
            var check = entries.Rows.Add((int)LedgerEntryType.Check, 25m);
            var serviceCharge = entries.Rows.Add((int)LedgerEntryType.ServiceCharge, -5m);
            module.ValidateAmount(check);
            module.ValidateAmount(serviceCharge);

            Assert.Equal(PracticeSchemaStrings.LedgerEntry_AmountMustBeLessThanOrEqualToZero(memory.Language), check.GetColumnError("amount"));
            Assert.Equal(PracticeSchemaStrings.LedgerEntry_AmountMustBeGreaterThanOrEqualToZero(memory.Language), serviceCharge.GetColumnError("amount"));
            Assert.True(module.ShouldPostLedgerEntry(check, false));
        }

        /// <summary>
        /// A receipt row with every column it uses filled and a negative amount is expected to pass
        /// DataValidation, with a license holding one practice product entry installed on the
        /// memory service.
        /// </summary>
        [Fact]
        public void APostedReceiptWithTheRightSignPassesValidation()
        {
            var memory = MemoryDataService.Install();
            memory.License = new PracticeLicenseData(new[] { new ProductInformation(PracticeProductInformation.PracticeProductCode, "Practice", new sbyte[] { 1, 2, 3, 4, 5, 6, 7 }, true, null) });
            var firm = memory.Tables.Tables[FirmEntity._TableName];
            firm.Columns.Add("require_receipt_approval", typeof(bool));
            firm.Rows[0]["require_receipt_approval"] = false;
            var data = new DataSet();
            var entries = data.Tables.Add("Ledger_Entry");
            // The columns are added in the exact order the Rows.Add call below fills them: five
            // int keys, four dates, three strings, then the amount.
            foreach (var c in new[] { "bank_account_KEY", "ledger_entry_type_KEY", "client_KEY", "approved__staff_KEY", "posted__staff_KEY" })
                entries.Columns.Add(c, typeof(int));
            foreach (var c in new[] { "control_date", "entry_date", "approved_date", "posted_date" })
                entries.Columns.Add(c, typeof(DateTime));
            foreach (var c in new[] { "reference", "comments", "internal_comments" })
                entries.Columns.Add(c, typeof(string));
            entries.Columns.Add("amount", typeof(decimal));
            var module = new LedgerEntry(data, memory.Service, new FirmSettings(memory.Service));
            var day = new DateTime(2024, 5, 2);

            // Traced through that column order: bank account 1, the receipt type, client 7,
            // approver and poster staff 1, the same day in all four date columns, reference
            // "1001", two empty comments, and -25 as the amount.
            var receipt = entries.Rows.Add(1, (int)LedgerEntryType.Receipt, 7, 1, 1, day, day, day, day, "1001", "", "", -25m);

            Assert.True(module.DataValidation(receipt));
        }

        /// <summary>
        /// Stored custom-field text is expected to convert by field type to a bool, a decimal and
        /// an int key. A staff list value goes back to text as "7", so "7" to 7 and back
        /// round-trips.
        /// </summary>
        [Fact]
        public void CheckBoxNumberAndStaffCustomFieldsConvertTheirStoredText()
        {
            Assert.Equal(true, ModelBaseWithCustomFields.ToEditorObject("True", CustomFieldType.CheckBox));
            Assert.Equal(12.5m, ModelBaseWithCustomFields.ToEditorObject("12.5", CustomFieldType.Number));
            Assert.Equal(7, ModelBaseWithCustomFields.ToEditorObject("7", CustomFieldType.StaffList));
            Assert.Equal("7", ModelBaseWithCustomFields.ToOwnerString(7, CustomFieldType.StaffList, 0));
        }
    }
}
