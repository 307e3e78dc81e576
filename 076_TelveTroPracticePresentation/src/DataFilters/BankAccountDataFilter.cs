/*
 * Maps bank account values through the shared base filter, using the bank account key,
 * "Bank_Account" and the id field.
 */
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.DataFilters {
    public class BankAccountDataFilter : DataFilterBase {
        public BankAccountDataFilter() : base(BankAccountEntity.BankAccountKey, "Bank_Account", BankAccountEntity.BankAccountId) {
        }
    }
}
