/*
 * Names three value lists: months as numbers, months as names, days.
 */
namespace TelveTro.Practice.Controls.Extensions
{
    public enum ValueListItemName
    {
        MonthsAsInt,
        MonthsAsNames,
        Days
    }
}
