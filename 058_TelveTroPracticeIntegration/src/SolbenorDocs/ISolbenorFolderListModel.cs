namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// Where the files exported under <see cref="Id"/> go: the client's storage, two folder levels and the file name.
    /// </summary>
    public interface ISolbenorFolderListModel
    {
        int Id { get; }
        string ClientName { get; }
        string ClientId { get; }
        string Folder1Name { get; }
        string Folder2Name { get; }
        string FileName { get; }
    }
}
