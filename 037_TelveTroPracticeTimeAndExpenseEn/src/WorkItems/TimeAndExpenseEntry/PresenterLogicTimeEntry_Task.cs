using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Utilities;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Components;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinMaskedEdit;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls.Masking;
using System.Diagnostics;
using Activity = TelveTro.Practice.TimeAndExpenseEntry.Models.Activity;
using Client = TelveTro.Practice.TimeAndExpenseEntry.Models.Client;
using Engagement = TelveTro.Practice.TimeAndExpenseEntry.Models.Engagement;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
