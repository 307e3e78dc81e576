using System.IO;
using System.Web;

namespace DraleRen
{
    /// <summary>
    /// Content type sent with an uploaded file, chosen from its file name's extension.
    /// </summary>
    public static class MimeMappingHelper
    {
        public static string GetMimeMapping(string filePath)
        {
            return MimeMapping.GetMimeMapping(Path.GetFileName(filePath));
        }
    }
}
