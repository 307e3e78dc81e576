using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using System.Diagnostics;
using System.Drawing.Printing;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Practice.AppCommon;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Core.Facade;
using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
