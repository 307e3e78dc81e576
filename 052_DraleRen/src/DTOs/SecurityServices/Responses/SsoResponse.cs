namespace DraleRen.DTOs.SecurityServices.Responses
{
    /// <summary>
    /// Reply of "/v1/sso". No caller reads its fields, so none are declared.
    /// </summary>
    public class SsoResponse
    {
    }
}
