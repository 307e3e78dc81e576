/*
 * On-the-fly operation kinds; None is 0, so the default means none.
 */
namespace TelveTro.Common.Constants
{
    public enum OnTheFlyOperations
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Delete = 3,
        Store = 4
    }
}
