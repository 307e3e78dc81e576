/*
 * Taxes export per taxing authority (1) or summarized (2).
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum GLEntryExportTaxBasis
    {
        TaxingAuthorities = 1,
        Summarize = 2
    }
}
