using System.Windows.Forms;
using System.Xml.Serialization;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.AppCommon;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
