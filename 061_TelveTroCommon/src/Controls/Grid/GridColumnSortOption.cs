/*
 * Lists the sort behaviours a grid column can be given.
 */
namespace TelveTro.Common.Controls.Grid
{
    public enum GridColumnSortOption
    {
        Normal, 
        NaturalOrder, 
        Nothing,
        IgnoreNullsWithFallback,
        SortWithDuplicated
    }
}
