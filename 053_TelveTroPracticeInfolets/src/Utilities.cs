/*
 * Static helpers shared by dashboard portlets. They round-trip data sets through XML and restore
 * saved date range options. They also query entry date bounds, open Outlook items, narrow reports
 * to the clients a saved filter selects, and build and retitle menus and pane captions. The class
 * holds no state of its own: data flows in through parameters and out through return values, out
 * parameters or the controls passed in. The one link between calls is the Tag property.
 * ToContextMenuStrip and CreateShowHideOptionsMenuItem store the source MenuItem or portlet there,
 * and the translation methods later read it back to refresh the text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Dashboard;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.Common.Office;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Integration;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.View;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
    internal static class Utilities
    {
        [NotNull]
        public static string ToXmlString([NotNull] DataSet dataSet)
        {
            if (dataSet == null)
            {
                throw new ArgumentNullException("dataSet");
            }

            // The writer uses the invariant culture, so the text does not depend on the user's
            // regional settings.
            var writer = new StringWriter(CultureInfo.InvariantCulture);
            // WriteSchema embeds the schema with the data, so FromXmlString can rebuild the tables
            // and column types rather than inferring everything as strings.
            dataSet.WriteXml(writer, XmlWriteMode.WriteSchema);

            return writer.ToString();
        }

        [CanBeNull]
        public static DataSet FromXmlString([NotNull] string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            // The invariant locale matches the culture ToXmlString wrote with, so a string from
            // ToXmlString reads back the same on any machine.
            var dataSet = new DataSet
                {
                    Locale = CultureInfo.InvariantCulture,
                };
            // Malformed text throws from ReadXml; nothing here catches it.
            dataSet.ReadXml(new StringReader(xml));
            return dataSet;
        }

        public static void DeserializeDateOptionsControl(
            [NotNull] DateRangeOptionsControl control,
            [NotNull] string state,
            [NotNull] string portletOptionTagName)
        {
            // Used whenever the saved state is missing, has no matching element, is not valid XML,
            // or cannot be restored.
            var defaultDateData = new DateRangeControlData(
                beginDate: FirmSettings.Instance.PeriodBeginDate,
                endDate: FirmSettings.Instance.PeriodEndDate,
                namedDateRange: NamedDateRange.PreviousCalendarYear,
                weekEndsOn: DayOfWeek.Friday);

            // Null or empty state means nothing was saved yet, so the defaults apply without
            // parsing.
            if (string.IsNullOrEmpty(state))
            {
                control.DateRangeControl.Value = defaultDateData;
                return;
            }

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(state);
                // The tag can appear anywhere in the document; only the first match is used.
                var nodes = doc.GetElementsByTagName(portletOptionTagName);
                if (nodes.Count > 0)
                {
                    // RestoreFrom receives the element's inner XML, not the element itself. A null
                    // result falls back to the defaults.
                    control.DateRangeControl.Value = DateRangeControlData.RestoreFrom(nodes[0].InnerXml) ?? defaultDateData;
                }
                else
                {
                    control.DateRangeControl.Value = defaultDateData;
                }
            }
            catch (XmlException)
            {
                control.DateRangeControl.Value = defaultDateData;
            }
        }

        /// <summary>
        /// Returns true whenever the query yields a row, even if both aggregates are null. In that
        /// case both out values stay DateTime.MinValue, so callers must check the dates as well as
        /// the return value.
        /// </summary>
        public static bool GetMinMaxEntryDates(DateTime sheetDate, int staffKey, out DateTime minEntryDate, out DateTime maxEntryDate)
        {
            // Out parameters must be assigned on every path, so MinValue doubles as the "no date"
            // marker for both bounds.
            minEntryDate = DateTime.MinValue;
            maxEntryDate = DateTime.MinValue;

            var minDateField = new FieldReference("minEntryDate");
            var maxDateField = new FieldReference("maxEntryDate");

            // Selects this staff member's entries on the given sheet date, keeps only EntryDate,
            // and collapses them into one row holding its minimum and maximum under the two names
            // defined above.
            var getDatesExpression =
                Entities.SheetEntry
                    .Restrict(
                        Fields.StaffKey == staffKey
                        & Fields.SheetDate == sheetDate)
                .DropAllBut(Fields.EntryDate)
                .SummarizeBy(
                    minDateField.DefinedAs(Expression.Min(Fields.EntryDate)),
                    maxDateField.DefinedAs(Expression.Max(Fields.EntryDate)));
            var resultDataRow = ServiceManager.CurrentDataService.QueryRow(getDatesExpression);
            if (resultDataRow != null)
            {
                // A null aggregate leaves the MinValue marker in place instead of failing the
                // cast.
                if (!resultDataRow.IsNull(minDateField.Name))
                {
                    minEntryDate = (DateTime)resultDataRow[minDateField.Name];
                }
                if (!resultDataRow.IsNull(maxDateField.Name))
                {
                    maxEntryDate = (DateTime)resultDataRow[maxDateField.Name];
                }

                return true;
            }

            return false;
        }

        public static void OpenItem(DataRow outlookDataRow, [CanBeNull] IWin32Window owner)
        {
            // Both the entry id and store id columns must exist; the row is ignored otherwise, and
            // a null row is ignored too.
            if (outlookDataRow != null
                && outlookDataRow.Table.Columns.Contains(MailSchema.AllMailTable.EntryID)
                && outlookDataRow.Table.Columns.Contains(MailSchema.AllMailTable.StoreID))
            {
                var entryId = outlookDataRow[MailSchema.AllMailTable.EntryID] as string;
                var storeId = outlookDataRow[MailSchema.AllMailTable.StoreID] as string;
                // StartDate is optional. A missing column or a DBNull value both yield null,
                // because "as" does not throw on a failed conversion.
                var startDate = outlookDataRow.Table.Columns.Contains("StartDate") ? outlookDataRow["StartDate"] as DateTime? : null;
                // Empty ids are treated like missing ones, and nothing is opened.
                if (!string.IsNullOrEmpty(entryId) && !string.IsNullOrEmpty(storeId))
                {
                    try
                    {
                        // The result is cast with "as", so an object that is not an Item gives
                        // null and is skipped. The using block disposes the item after it has been
                        // displayed.
                        using (var item = OutlookManager.Instance.MapiNamespace.GetItemFromID(entryId, storeId) as Item)
                        {
                            if (item != null)
                            {
                                OutlookManager.DisplayItem(owner, item, startDate);
                            }
                        }
                    }
                    catch (OutlookComWrapperException ex)
                    {
                        Logger.Warning(ex);
                        OutlookErrorForm.Show(owner, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the firm setup screen.
        /// </summary>
        /// <param name="invoker">The invoker.</param>
        /// <param name="tab">The tab.</param>
        public static void OpenFirmSetupScreen([NotNull] Control invoker, FirmSetupControlTab tab)
        {
            // Without the firm view privilege the call does nothing and gives the user no message.
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Firm_View))
            {
                var linkData = new SetupLinkInfo
                {
                    InitialItemKey = FirmSettings.Instance.ZenlelixFirmId,
                    TabSelectedIndex = (int)tab
                };

                PortletBase.ShowScreen(invoker, "FirmSetupScreen", "TelveTro.Practice.Presentation.Setup", linkData);
            }
        }

        internal static void ApplyFirmFilterToReport(
            [NotNull] ReportSourceData sourceData,
            [NotNull] ICommonDataService dataService,
            [NotNull] FilterConfigurationDataSet filterConfigurationDataSet,
            int filterId,
            [NotNull] string filterFormula)
        {
            // An unknown filter id leaves the report unchanged.
            var filter = filterConfigurationDataSet.Filter.FindByFilterID(filterId);
            if (filter != null)
            {
                var filterExpression = dataService.FilterToExpression(filter);
                // Runs the saved filter as a query and keeps only the key column of the matching
                // clients.
                var clientKeyTable =
                    dataService.QueryTable(
                        "Client",
                        Entities.Client
                        .Restrict(Fields.ClientKey.In(filterExpression))
                        .DropAllBut(Fields.ClientKey));
                // When no client matches, no key filter is added and the report keeps its other
                // restrictions only.
                if (clientKeyTable.Rows.Count > 0)
                {
                    var commaDelimitedList = ToCommaDelimitedList(clientKeyTable);
                    sourceData.AddFilterForKeys(filterFormula, commaDelimitedList);
                }
            }
        }

        /// <summary>
        /// Builds the key list from the client key column; each value must unbox as int. For rows
        /// with keys 3, 7 and 12 the result is "3, 7, 12". The separator is skipped after the last
        /// row by comparing the running index with Count - 1. An empty table yields an empty
        /// builder.
        /// </summary>
        [NotNull]
        private static StringBuilder ToCommaDelimitedList([NotNull] DataTable clientKeyTable)
        {
            var sb = new StringBuilder();
            var rowNum = 0;
            foreach (DataRow row in clientKeyTable.Rows)
            {
                sb.Append((int)row[Fields.ClientKey.ToString()]);
                if (rowNum != clientKeyTable.Rows.Count - 1)
                {
                    sb.Append(", ");
                }
                rowNum++;
            }
            return sb;
        }

        /// <summary>
        /// Passes the old and new column as a two-element array, in that order, to the array
        /// overload of Rename.
        /// </summary>
        internal static Expression Rename(this Expression existingExpression, FieldReference existingColumn, string newColumnName)
            =>
                existingExpression.Rename(
                    new[]
                    {
                        existingColumn,
                        new FieldReference(newColumnName)
                    });

        /// <summary>
        /// Wraps each column name in a FieldReference so callers can pass plain strings; an empty
        /// list is passed through unchanged.
        /// </summary>
        internal static Expression DropAllBut(this Expression existingExpression, params string[] columnNames)
        {
            var columnReferences = new List<FieldReference>(columnNames.Length);
            foreach (var name in columnNames)
            {
                columnReferences.Add(new FieldReference(name));
            }

            return existingExpression.DropAllBut(columnReferences);
        }

        [NotNull]
        internal static Expression Extend(
            [NotNull] this Expression existingExpression,
            [NotNull] string newColumnName,
            [CanBeNull] Expression newColumnDefinition)
        {
            return existingExpression.Extend(new FieldReference(newColumnName), newColumnDefinition);
        }

        /// <summary>
        /// Returns default(TValue) when the row is not bound to a DataRowView or the column holds
        /// DBNull. Otherwise it reads through the grid cell, and the direct cast requires the exact
        /// boxed type: asking for long on an int column throws InvalidCastException.
        /// </summary>
        internal static TValue GetRowValue<TValue>([NotNull] this UltraGridRow row, [NotNull] string columnName)
        {
            var rowView = row.ListObject as DataRowView;
            if (rowView != null && rowView.Row != null && !rowView.Row.IsNull(columnName))
            {
                return (TValue)row.Cells[columnName].Value;
            }

            return default(TValue);
        }

        internal static void RefreshScheduleItemPortlets(DashboardScreenBaseCore dashboard)
        {
            // Dashboards that are not tabbed practice dashboards are left alone.
            if (dashboard is PracticeTabbedDashboardScreenBase tabbedDashboard)
            {
                tabbedDashboard.RefreshPortlets(
                    new[]
                    {
                        typeof(WorkQueuePortlet),
                        typeof(ScheduleItemsPortlet),
                        typeof(SchedulePortlet),
                        typeof(Project.ProjectPortlet),
                        typeof(Project.TaskPortlet)
                    });
            }
        }

        /// <summary>
        /// Converts only the top-level items of the menu; each item's text is copied once, at
        /// conversion time.
        /// </summary>
        [NotNull]
        internal static ContextMenuStrip ToContextMenuStrip([NotNull] ContextMenu contextMenu)
        {
            var cms = new ContextMenuStrip();
            foreach (MenuItem menuItem in contextMenu.MenuItems)
            {
                ToolStripItem item;
                // A MenuItem whose text is a single dash is the old-style separator.
                if (menuItem.Text == "-")
                {
                    item = new ToolStripSeparator();
                }
                else
                {
                    // The Tag keeps the source MenuItem so that clicks and later translation can
                    // reach it.
                    item = new ToolStripMenuItem(menuItem.Text) { Tag = menuItem };
                    // Clicking forwards to the original item's PerformClick, so the existing
                    // handlers run unchanged.
                    item.Click += (sender, args) => ((MenuItem)((ToolStripMenuItem)sender).Tag).PerformClick();
                }
                cms.Items.Add(item);
            }

            return cms;
        }

        /// <summary>
        /// Re-copies text from each item's source MenuItem, for use after the MenuItems have been
        /// re-translated. Separators and items whose Tag is not a MenuItem keep their text.
        /// </summary>
        internal static void PerformTranslationContextMenuStrip([CanBeNull] ContextMenuStrip menuStrip)
        {
            if (menuStrip == null)
            {
                return;
            }
            foreach (var item in menuStrip.Items)
            {
                var toolStripItem = item as ToolStripMenuItem;

                if (toolStripItem != null)
                {
                    var menuItem = toolStripItem.Tag as MenuItem;
                    if (menuItem != null)
                    {
                        toolStripItem.Text = menuItem.Text;
                    }
                }
            }
        }

        internal static void InitializeWebBrowserContextMenuStrip(
            [NotNull] WebBrowser browser,
            [NotNull] ContextMenu dashboardContextMenu)
        {
            // Turns off the browser's built-in menu so that only the strip built here appears.
            browser.IsWebBrowserContextMenuEnabled = false;
            browser.ContextMenuStrip = ToContextMenuStrip(dashboardContextMenu);
            browser.ContextMenuStrip.ShowImageMargin = false;
            var back = new ToolStripMenuItem(PortletStrings.PortletWebBrowser_Back);
            back.Click += (sender, args) => browser.GoBack();
            var forward = new ToolStripMenuItem(PortletStrings.PortletWebBrowser_Forward);
            forward.Click += (sender, args) => browser.GoForward();
            var refresh = new ToolStripMenuItem(PortletStrings.PortletWebBrowser_Refresh);
            refresh.Click += (sender, args) => browser.Refresh();
            var print = new ToolStripMenuItem(PortletStrings.PortletWebBrowser_Print);
            print.Click += (sender, args) => browser.ShowPrintDialog();
            var printPreview = new ToolStripMenuItem(PortletStrings.PortletWebBrowser_PrintPreview);
            printPreview.Click += (sender, args) => browser.ShowPrintPreviewDialog();
            // Runs on every open. The back and forward entries follow the browser's current
            // history, and all five labels are re-read from the resource strings so a language
            // change takes effect without rebuilding the menu.
            browser.ContextMenuStrip.Opening += (sender, cancelEventArgs) =>
            {
                back.Enabled = browser.CanGoBack;
                forward.Enabled = browser.CanGoForward;
                back.Text = PortletStrings.PortletWebBrowser_Back;
                forward.Text = PortletStrings.PortletWebBrowser_Forward;
                refresh.Text = PortletStrings.PortletWebBrowser_Refresh;
                print.Text = PortletStrings.PortletWebBrowser_Print;
                printPreview.Text = PortletStrings.PortletWebBrowser_PrintPreview;
            };
            // Each entry is inserted at index 0, so the array is in reverse display order. The
            // menu ends up as back, forward, print, print preview, refresh and a separator,
            // followed by the dashboard items.
            ToolStripItem[] items = { new ToolStripSeparator(), refresh, printPreview, print, forward, back };
            foreach (var item in items)
            {
                browser.ContextMenuStrip.Items.Insert(0, item);
            }
        }

        [NotNull]
        public static MenuItem CreatePrintGridMenuItem([NotNull] this UltraGrid grid)
        {
            // Clicking opens a print preview of the grid covering all row property categories.
            return new MenuItem(PortletStrings.Portlet_Print_Grid_Menu_Item, (sender, eventArgs) => grid.PrintPreviewSafely(RowPropertyCategories.All));
        }

        /// <summary>
        /// The portlet is kept in the item's Tag, which PerformTranslationOnMenuItems later casts
        /// back to PortletBase.
        /// </summary>
        [NotNull]
        public static MenuItem CreateShowHideOptionsMenuItem([NotNull] PortletBase portlet)
        {
            var item = new MenuItem(PortletStrings.Portlet_Show_Options_Context_Menu_Item) { Tag = portlet };
            // Toggles visibility, switches the label between Show and Hide, and invalidates the
            // pane element and its children so the pane redraws.
            item.Click += (sender, args) =>
            {
                var p = (PortletBase)item.Tag;
                p.OptionsVisible = !p.OptionsVisible;
                item.Text = p.OptionsVisible ? PortletStrings.Portlet_Hide_Options_Context_Menu_Item : PortletStrings.Portlet_Show_Options_Context_Menu_Item;
                p.Pane.Element.Invalidate(true);
            };
            // Keeps the label in step when options visibility changes by some other route. Because
            // the portlet's event now holds the item, the item lives as long as the portlet.
            portlet.OptionsVisibleChanged += (sender, args) =>
            {
                var p = (PortletBase)item.Tag;
                item.Text = p.OptionsVisible ? PortletStrings.Portlet_Hide_Options_Context_Menu_Item : PortletStrings.Portlet_Show_Options_Context_Menu_Item;
            };

            return item;
        }

        /// <summary>
        /// Call after a language change. The showOptions item must carry a PortletBase in its Tag,
        /// as items from CreateShowHideOptionsMenuItem do, or the cast throws.
        /// </summary>
        public static void PerformTranslationOnMenuItems([CanBeNull] this MenuItem printGrid, [CanBeNull] MenuItem showOptions = null)
        {
            if (printGrid != null)
            {
                printGrid.Text = PortletStrings.Portlet_Print_Grid_Menu_Item;
            }
            if (showOptions != null)
            {
                var showOptionsText = PortletStrings.Portlet_Show_Options_Context_Menu_Item;
                var hideOptionsText = PortletStrings.Portlet_Hide_Options_Context_Menu_Item;
                var showOptionsButton = (PortletBase)showOptions.Tag;
                // The label reflects the current state: Hide while options are visible, Show while
                // hidden.
                showOptions.Text = showOptionsButton.OptionsVisible ? hideOptionsText : showOptionsText;
            }
        }

        /// <summary>
        /// The key includes the active tab text, so the same portlet on different tabs stores
        /// separate grid settings. With dashboard "Home", tab "Main" and portlet "Tasks", the
        /// placeholders give "Home.Main Tab.Tasks".
        /// </summary>
        [NotNull]
        public static string GenerateGridSettingsKey([CanBeNull] TabbedDashboardScreenBase dashboard, [NotNull] string portletName)
        {
            // Fallbacks used when there is no dashboard or its name or tab text is null; an empty
            // name is kept as it is.
            var dashboardName = "Unknown Dashboard";
            var dashboardTabName = "Unknown Tab";
            if (dashboard != null)
            {
                if (dashboard.Name != null)
                {
                    dashboardName = dashboard.Name;
                }
                if (dashboard.ActiveTabText != null)
                {
                    dashboardTabName = dashboard.ActiveTabText;
                }
            }
            return StringFormatter.Format("{0}.{1} Tab.{2}", dashboardName, dashboardTabName, portletName);
        }

        /// <summary>
        /// Selects one caption style from three flags. A filter counts only when its description is
        /// non-empty, and a search only when the search text is non-empty. A date range counts
        /// whenever it is not null.
        /// </summary>
        internal static void UpdatePaneText(
            [NotNull] DockableControlPane pane,
            [CanBeNull] string portletName,
            [CanBeNull] string filterDescription,
            [CanBeNull] ApplyFilterEventArgs filterEventArgs,
            [CanBeNull] DateRangeControlData dateRange = null)
        {
            var hasDateRange = dateRange != null;
            var hasFilter = !string.IsNullOrEmpty(filterDescription);
            // With no event arguments there is no search, so the search flag is false.
            var searchText = filterEventArgs == null ? null : filterEventArgs.Search;
            var hasControlFilterActive = !string.IsNullOrEmpty(searchText);
            // Each branch covers one combination of the three flags and returns, so at most one
            // helper writes the pane.
            if (!hasFilter && !hasControlFilterActive && !hasDateRange)
            {
                UpdatePaneTextDefault(portletName, pane);
                return;
            }

            // For example, an empty filter description, no search and a non-null range select the
            // date-range-only caption.
            if (!hasFilter && !hasControlFilterActive && hasDateRange)
            {
                UpdatePaneTextDateRangeOnly(portletName, pane, dateRange);
                return;
            }

            if (!hasFilter && hasControlFilterActive && !hasDateRange)
            {
                UpdatePaneTextSearchOnly(portletName, pane, searchText);
                return;
            }

            if (!hasFilter && hasControlFilterActive && hasDateRange)
            {
                UpdatePaneTextSearchAndDateRange(portletName, pane, dateRange, searchText);
                return;
            }

            if (hasFilter && !hasControlFilterActive && !hasDateRange)
            {
                UpdatePaneTextFilterOnly(portletName, pane, filterDescription);
                return;
            }

            if (hasFilter && !hasControlFilterActive && hasDateRange)
            {
                UpdatePaneTextFilterAndDate(portletName, pane, filterDescription, dateRange);
                return;
            }

            if (hasFilter && hasControlFilterActive && !hasDateRange)
            {
                UpdatePaneTextSearchAndFilter(portletName, pane, filterDescription, searchText);
                return;
            }

            if (hasFilter && hasControlFilterActive && hasDateRange)
            {
                UpdatePaneTextFilterAndDate(portletName, pane, filterDescription, dateRange);
            }
        }

        /// <summary>
        /// The title marks the pane as filtered; the filter description appears only in the
        /// tooltip.
        /// </summary>
        private static void UpdatePaneTextFilterOnly(string portletName, DockableControlPane pane, string filterDescription)
        {
            pane.Text = StringFormatter.Format(PortletStrings.PortletTitleWhenFiltered, portletName);
            pane.ToolTipCaption = StringFormatter.Format(PortletStrings.PortletToolTipWhenFiltered, portletName, filterDescription);
        }

        /// <summary>
        /// With nothing active, the title and tooltip are both just the portlet name.
        /// </summary>
        private static void UpdatePaneTextDefault(string portletName, DockableControlPane pane)
        {
            pane.Text = portletName;
            pane.ToolTipCaption = portletName;
        }

        /// <summary>
        /// The title uses the range's short description and the tooltip its medium description.
        /// </summary>
        private static void UpdatePaneTextDateRangeOnly(string portletName, DockableControlPane pane, DateRangeControlData dateRange)
        {
            pane.Text = StringFormatter.Format(PortletStrings.PortletTitleWhenFilteredByDateRange, portletName, dateRange.ShortDescription);
            pane.ToolTipCaption = StringFormatter.Format(PortletStrings.PortletTitleTooltipWhenFilteredByDateRange, portletName, dateRange.MediumDescription);
        }

        /// <summary>
        /// The tooltip receives the search text before the filter description, matching the
        /// resource string's placeholder order.
        /// </summary>
        private static void UpdatePaneTextSearchAndFilter(string portletName, DockableControlPane pane, string filterDescription, string searchText)
        {
            pane.Text = StringFormatter.Format(PortletStrings.PortletTitleWhenSearchAndFilterActive, portletName);
            pane.ToolTipCaption = StringFormatter.Format(PortletStrings.PortletTitleToolTipWhenSearchAndFilterActive, portletName, searchText, filterDescription);
        }

        /// <summary>
        /// The title only marks the search as active; the search text itself appears in the
        /// tooltip.
        /// </summary>
        private static void UpdatePaneTextSearchOnly(string portletName, DockableControlPane pane, string searchText)
        {
            pane.Text = StringFormatter.Format(PortletStrings.PortletTitleWhenSearchActive, portletName);
            pane.ToolTipCaption = StringFormatter.Format(PortletStrings.PortletTitleToolTipWhenSearchActive, portletName, searchText);
        }

        /// <summary>
        /// The title shows the short range description. The tooltip shows the medium description
        /// followed by the search text.
        /// </summary>
        private static void UpdatePaneTextSearchAndDateRange(string portletName, DockableControlPane pane, DateRangeControlData dateRange, string searchText)
        {
            pane.Text = StringFormatter.Format(PortletStrings.PortletStrings_PortletTitleWithDateRangeAndSearchActive, portletName, dateRange.ShortDescription);
            pane.ToolTipCaption = StringFormatter.Format(PortletStrings.PortletTitleToolTipWithDateRangeAndSearchActive, portletName, dateRange.MediumDescription, searchText);
        }

        /// <summary>
        /// The tooltip combines the range's short description with the filter description; the
        /// title carries only the portlet name.
        /// </summary>
        private static void UpdatePaneTextFilterAndDate(string portletName, DockableControlPane pane, string filterDescription, DateRangeControlData dateRange)
        {
            pane.Text = StringFormatter.Format(PortletStrings.PortletTitleWhenFilterAtive, portletName);
            pane.ToolTipCaption = StringFormatter.Format(PortletStrings.PortletTitleToolTipWhenFilterActive, portletName, dateRange.ShortDescription, filterDescription);
        }
    }
}
