/*
 * Send (0, the default) or FileRequest (1).
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum FileTransferType
    {
        Send = 0,
        FileRequest = 1
    }
}
