/*
 * Asks whether folders with the listed names exist inside a given container.
 */
using System.Collections.Generic;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class FolderExistsRequest
    {
        public string ContainerId { get; set; }
        public string ContainerType { get; set; }
        public List<string> FolderNames { get; set; }
    }
}
