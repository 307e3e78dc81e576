namespace TelveTro.PracticeSchema.Server
{
    public sealed partial class SecurityService
    {
    }
}
