using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using Infragistics.Win;
using System.Diagnostics;
using System.Xml.XPath;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using SortOrder = Infragistics.Win.UltraWinGrid.SortOrder;
using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
