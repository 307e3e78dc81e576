/*
 * Carries the outcome of a save as a success flag and warning text.
 */
namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    internal class SaveResults
    {
        public bool Success { get; set; }
        public string Warnings { get; set; }
    }
}
