namespace DraleRen.DTOs.SecurityServices.Responses
{
    /// <summary>
    /// Reply of "/v1/sessions": the signed-in user's id (PrismGuid) and the session id; an empty
    /// PrismGuid means the token is not valid.
    /// </summary>
    public class SecurityResponse
    {
        public string PrismGuid { get; set; }

        public string SessionId { get; set; }
    }
}
