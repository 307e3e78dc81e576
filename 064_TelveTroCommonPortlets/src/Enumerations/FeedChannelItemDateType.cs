/*
 * Date buckets for feed items, Future through Older; zero is None.
 */
namespace TelveTro.Common.Portlets.Enumerations
{
    public enum FeedChannelItemDateType
    {
        None = 0,
        Future = 1,
        Today = 2,
        LastSevenDays = 3,
        Older = 4,
    }
}
