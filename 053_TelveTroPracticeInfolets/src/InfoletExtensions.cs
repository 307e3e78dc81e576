using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// The portlets call these helpers of the screen container and table modules in extension form;
    /// each passes straight on to the helper (their classes are not static, so can hold no extensions).
    /// </summary>
    internal static class InfoletExtensions
    {
        [CanBeNull]
        public static ScreenContainerPanel GetMyScreenContainer([NotNull] this Control control)
        {
            return ScreenContainerPanel.GetMyScreenContainer(control);
        }

        public static IEnumerable<int> VisibleCustomFieldKeys([NotNull] this IEnumerable<string> visibleColumnNames)
        {
            return CustomFieldValueQueryReference.VisibleCustomFieldKeys(visibleColumnNames);
        }

        public static void AddLocalTimeColumn([NotNull] this DataColumn existingUtcColumn, [NotNull] DataColumn existingIsAllDayEventColumn, [NotNull] string newColumnName)
        {
            ScheduleItemDateInfo.AddLocalTimeColumn(existingUtcColumn, existingIsAllDayEventColumn, newColumnName);
        }
    }
}
