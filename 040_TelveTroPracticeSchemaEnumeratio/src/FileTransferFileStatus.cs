/*
 * Implicit values continue after aliases: Canceled follows PendingUploading (2), so Canceled and
 * Error are 3.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum FileTransferFileStatus
    {
        Uploaded = 0,
        Downloaded,
        Expired,
        PendingUploading = Expired,
        Canceled,
        Error = Canceled,
    }
}
