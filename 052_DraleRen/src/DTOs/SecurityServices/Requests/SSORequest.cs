namespace DraleRen.DTOs.SecurityServices.Requests
{
    /// <summary>
    /// Body of the "/v1/sso" call: the path the session token opens, and the calling vertical.
    /// </summary>
    public class SSORequest
    {
        public string Path { get; set; }

        public string Vertical { get; set; }
    }
}
