using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using JetBrains.Annotations;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.Practice.AppCommon;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
