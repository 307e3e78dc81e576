/*
 * Sort order values numbered from 1, so the default 0 matches no named member.
 */
namespace TelveTro.Common.Settings.Client
{
    public enum SortDirection
    {
        Ascending = 1,
        Descending = 2,
        None = 3
    }
}
