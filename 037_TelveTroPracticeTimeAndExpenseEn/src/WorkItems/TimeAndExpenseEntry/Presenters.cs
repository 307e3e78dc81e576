using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
}
