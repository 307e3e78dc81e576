using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinMaskedEdit;
using TelveTro.Practice.Core.Facade;
using System.Diagnostics;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
