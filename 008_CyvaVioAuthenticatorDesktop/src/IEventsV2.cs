/*
 * Extends the Events callbacks with one notification that carries an updated UDS long token.
 */
namespace CyvaVio.Authenticator.Desktop
{
public interface IEventsV2 : Events
{
    void UDSLongTokenUpdated(string UDSLongToken);
}
}
