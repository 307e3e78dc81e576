/*
 * Lists the four review operations that can be applied to ledger entries.
 */
namespace TelveTro.Practice.Core.Facade
{
    public enum ReviewLedgerEntryAction
    {
        ApproveLedgerEntries,
        PostLedgerEntries,
        UnapproveLedgerEntries,
        UnpostLedgerEntries,
    }
}
