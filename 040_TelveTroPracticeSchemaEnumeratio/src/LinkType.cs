namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// This enum has no explicit numbers, so it starts at 0 with FileSystemFile.
    /// </summary>
    public enum LinkType
    {
        FileSystemFile,
        FileSystemFolder,
        Uri,
        Interaction,
        FileCabinetDocument,
        GoFileRoomDocument,
        StagedAttachment = FileSystemFile,
        GoFileFolderAttachment = GoFileRoomDocument,
    }
}
