using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using JetBrains.Annotations;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.Services;
using TelveTro.Common.WebService;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
