/*
 * Address button modes; the configuration shows a refresh image only for Refresh.
 */
namespace TelveTro.Common.Portlets.Enumerations
{
    public enum AddressBarEntryState
    {
        None = 0,
        Refresh = 1,
        Go = 2,
    }
}
