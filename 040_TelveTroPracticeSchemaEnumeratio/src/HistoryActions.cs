/*
 * History action bit flags that combine with |, e.g. Created | Modified is 3.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    using System;

    [Flags]
    public enum HistoryActions
    {
        Created = 1,
        Modified = 2,
        Deleted = 4,
        Current = 8,
    }
}
