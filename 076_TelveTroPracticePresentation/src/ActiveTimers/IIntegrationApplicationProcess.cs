/*
 * Exposes the display name of the application an integration targets.
 */
namespace TelveTro.Practice.Presentation.ActiveTimers {
    public interface IIntegrationApplicationProcess {
        string IntegrationApplicationName { get; }
    }
}
