namespace DraleRen.DTOs.DocumentsServices.Responses
{
    /// <summary>
    /// A stored file's metadata; Name is the stored document's name, used as the file name on
    /// download.
    /// </summary>
    public class Document : Item
    {
        public Document()
        {
            ItemType = "document";
        }
    }
}
