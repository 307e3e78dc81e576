/*
 * Delegate for import events, passing ImportedEventArgs to subscribers.
 */
namespace TelveTro.Practice.Integration
{
    public delegate void ImportedEventHandler(object sender, ImportedEventArgs e);
}
