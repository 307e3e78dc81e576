/*
 * Signature states numbered 1 to 5 implicitly: Required 2, Rejected 3, Signed 4, Cancelled 5.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum FileTransferFileSignatureStatus
    {
        NotRequired = 1,
        Required,
        Rejected,
        Signed,
        Cancelled
    }
}
