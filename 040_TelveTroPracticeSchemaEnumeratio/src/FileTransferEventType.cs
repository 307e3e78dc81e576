/*
 * File transfer events numbered from FolderCreated at 0 to 8; zero is also the default value.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum FileTransferEventType
    {
        FolderCreated = 0,
        FileCreated = 1,
        Downloaded = 2,
        SignatureRequestAccepted = 3,
        SignatureRequestRejected = 4,
        Expired = 5,
        Deleted = 6,
        Emailed = 7,
        FileRequestReady = 8,
    }
}
