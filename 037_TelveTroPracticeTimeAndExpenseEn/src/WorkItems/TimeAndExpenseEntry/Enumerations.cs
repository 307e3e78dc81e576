using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
