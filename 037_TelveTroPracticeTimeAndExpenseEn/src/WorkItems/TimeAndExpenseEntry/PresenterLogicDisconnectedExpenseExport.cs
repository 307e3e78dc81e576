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
using Activity = TelveTro.Practice.TimeAndExpenseEntry.Models.Activity;
using Client = TelveTro.Practice.TimeAndExpenseEntry.Models.Client;
using Engagement = TelveTro.Practice.TimeAndExpenseEntry.Models.Engagement;
using Project = TelveTro.Practice.TimeAndExpenseEntry.Models.Project;
using StaffAccess = TelveTro.Practice.TimeAndExpenseEntry.Models.StaffAccess;
using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
