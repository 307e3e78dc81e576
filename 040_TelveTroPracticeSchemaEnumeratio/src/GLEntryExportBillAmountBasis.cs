/*
 * Bill amounts export by activity, by engagement or summarized, numbered 1 to 3.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum GLEntryExportBillAmountBasis
    {
        Activity = 1,
        Engagement = 2,
        Summarize = 3
    }
}
