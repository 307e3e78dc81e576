/*
 * Holds the toolbar manager handed in at construction and a list of report IDs for the
 * custom-format link feature.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Reports.Design
{
    public class CustomFormatLinkInfo
    {
        public CustomFormatLinkInfo(UltraToolbarsManager toolbarsManager)
        {
            ToolbarsManager = toolbarsManager;
        }

        #region Properties
        internal UltraToolbarsManager ToolbarsManager { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until something assigns it.
        /// </summary>
        internal List<Guid> LoadedReports { get; set; }
        #endregion
    }
}
