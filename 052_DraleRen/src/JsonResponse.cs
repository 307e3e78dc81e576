/*
 * Plain data classes with public get/set properties: a response envelope with version, id and
 * typed Data; an existence result; and a copy request naming a destination container and a name.
 */
namespace DraleRen
{
    class JsonResponse<T>
    {
        public string ApiVersion { get; set; }
        public T Data { get; set; }
        public string Id { get; set; }
    }

    public class ExistsJson
    {
        public bool Exists { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
    }

    class CopyRequest
    {
        public string DestinationContainerId { get; set; }
        public string DestinationContainerType { get; set; }
        public string Name { get; set; }
    }
}
