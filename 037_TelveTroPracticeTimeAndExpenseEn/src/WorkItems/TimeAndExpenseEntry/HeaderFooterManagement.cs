using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
