/*
 * Combines process control and integration name with a settable client identifier.
 */
namespace TelveTro.Practice.Presentation.ActiveTimers
{
    public interface ITelveTroProcess : IExternalProcess, IIntegrationApplicationProcess
    {
        string ClientId { get; set; }
    }
}
