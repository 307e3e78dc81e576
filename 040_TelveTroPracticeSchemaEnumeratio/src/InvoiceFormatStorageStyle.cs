/*
 * Storage styles 1 to 3; NvarcharMax aliases NotStored, and VarbinaryMax and CompressedXml alias
 * CompressedDocumentData.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum InvoiceFormatStorageStyle
    {
        Unknown = 1,
        NotStored = 2,
        NvarcharMax = NotStored,
        CompressedDocumentData = 3,
        VarbinaryMax = CompressedDocumentData,
        CompressedXml = CompressedDocumentData,
    }
}
