namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Unknown is 1, not 0.
    /// </summary>
    public enum InvoiceFormatStorageStyle
    {
        Unknown = 1,
        NvarcharMax = NotStored,
        NotStored = 2,
        CompressedXml = CompressedDocumentData,
        CompressedDocumentData = 3,
        VarbinaryMax = CompressedDocumentData,
    }
}
