using System.Data;
using Program.Tests.P059;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Xunit;

namespace Program.Tests.P018
{
    public class LedgerEntryKindRuleTests
    {
        [Fact]
        public void ChecksAndServiceChargesTakeTheirSignAndApprovalRules()
        {
            var memory = MemoryDataService.Install();
            var firm = memory.Tables.Tables[FirmEntity._TableName];
            firm.Columns.Add("require_receipt_approval", typeof(bool)).DefaultValue = false;
            firm.Rows[0]["require_receipt_approval"] = false;
            var data = new DataSet();
            var entries = data.Tables.Add("Ledger_Entry");
            entries.Columns.Add("ledger_entry_type_KEY", typeof(int));
            entries.Columns.Add("amount", typeof(decimal));
            var module = new LedgerEntry(data, memory.Service, new FirmSettings(memory.Service));

            var check = entries.Rows.Add((int)LedgerEntryType.Check, 25m);
            var serviceCharge = entries.Rows.Add((int)LedgerEntryType.ServiceCharge, -5m);
            module.ValidateAmount(check);
            module.ValidateAmount(serviceCharge);

            Assert.Equal(PracticeSchemaStrings.LedgerEntry_AmountMustBeLessThanOrEqualToZero(memory.Language), check.GetColumnError("amount"));
            Assert.Equal(PracticeSchemaStrings.LedgerEntry_AmountMustBeGreaterThanOrEqualToZero(memory.Language), serviceCharge.GetColumnError("amount"));
            Assert.True(module.ShouldPostLedgerEntry(check, false));
        }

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
