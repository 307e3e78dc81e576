using System.Windows.Forms;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
