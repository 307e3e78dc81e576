namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// The answer when a document of the same name is already stored: replace it, store the new one under a
    /// free numbered name, or leave the stored one as it is.
    /// </summary>
    public enum DraleRenFileConflictAction
    {
        Replace,
        Rename,
        Skip,
    }
}
