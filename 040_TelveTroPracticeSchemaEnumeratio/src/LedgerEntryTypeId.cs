/*
 * Short codes numbered implicitly 1 to 13, from INV to CNA in declaration order.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum LedgerEntryTypeId
    {
        INV = 1,
        SC,
        DM,
        CHK,
        CM,
        NSF,
        WO,
        CA,
        CC,
        CCR,
        ACH,
        PWO,
        CNA
    }
}
