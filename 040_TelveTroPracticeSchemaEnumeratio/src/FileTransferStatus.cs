/*
 * Transfer states 0 to 4; Canceled follows Deleted, an alias of 3, so it is 4.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum FileTransferStatus
    {
        WaitingForFiles = 0,
        ReadyForDownload,
        Complete,
        Expired = 3,
        Deleted = Expired,
        Canceled,
    }
}
