/*
 * Link kinds 0 to 5 by implicit numbering; StagedAttachment shares 0 and GoFileFolderAttachment
 * shares 5.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum LinkType
    {
        FileSystemFile = 0,
        StagedAttachment = FileSystemFile,
        FileSystemFolder,
        Uri,
        Interaction,
        FileCabinetDocument,
        GoFileRoomDocument,
        GoFileFolderAttachment = GoFileRoomDocument,
    }
}
