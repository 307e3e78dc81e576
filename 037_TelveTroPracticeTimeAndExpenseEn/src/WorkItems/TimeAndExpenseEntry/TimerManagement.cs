using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using Infragistics.Win;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
