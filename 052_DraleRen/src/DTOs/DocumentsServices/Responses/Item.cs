namespace DraleRen.DTOs.DocumentsServices.Responses
{
    /// <summary>
    /// One entry of a container's children: a document, folder or project, told apart by ItemType.
    /// </summary>
    public class Item : IDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ItemType { get; set; }
    }
}
