namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// This enum has no explicit numbers, so it starts at 0 with FileSystemFile.
    /// </summary>
    public enum LinkType
    {
        StagedAttachment = FileSystemFile,
        FileSystemFile = 0,
        FileSystemFolder,
        Uri,
        Interaction,
        FileCabinetDocument,
        GoFileRoomDocument,
        GoFileFolderAttachment = GoFileRoomDocument,
    }
}
