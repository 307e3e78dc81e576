/*
 * Turns chart controls into XML strings and back, and keeps the chart settings, per-series values
 * and layout checks that go with them. Serialize hides the control's Tag in a temporary series,
 * writes the chart's XML and strips every GUID id and reference-id, so saved text does not depend
 * on generated GUIDs. Deserialize does the reverse: it loads embedded chart XML when given a
 * resource file name, puts fresh GUIDs back by string edits, reads the chart, moves the hidden
 * series' value back into Tag, loads resources and validates the chart. Both GUID passes rely on
 * the exact element order and layout the chart library writes, and throw InvalidOperationException
 * when the text does not match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using DataDynamics.ActiveReports.Chart.Graphics;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.CustomLayout
{
    public static class CustomChartControl
    {
        /// <summary>
        /// Text inside default series names; Default swaps it for the localized amount name.
        /// </summary>
        public const string DefaultSeriesName = "Series";
        public const string DefaultTitleName = "Title";
        /// <summary>
        /// Keys into a series' Properties bag. ChartControlTag is also the name of the hidden
        /// series that carries the control's Tag through Serialize and Deserialize.
        /// </summary>
        private const string ChartControlTag = "ChartControlTag__A269976C_FF86_45F9_9002_F422883840FA";
        private const string ChartSeriesAmount = "ChartSeriesAmount__A269976C_FF86_45F9_9002_F422883840FA";
        private const string ChartSeriesFormula = "ChartSeriesFormula__A269976C_FF86_45F9_9002_F422883840FA";
        private const string ChartSeriesTextResource = "ChartSeriesTextResource__A269976C_FF86_45F9_9002_F422883840FA";
        /// <summary>
        /// Length of a GUID in its default hyphenated text form: 32 hex digits plus 4 hyphens.
        /// </summary>
        private const int GuidFormatLength = 36;
        /// <summary>
        /// Characters skipped after an id GUID, the closing quote and the next character, so that
        /// the following text must start with '&lt;'.
        /// </summary>
        private const int GuidQuoteLength = 2;

        [CanBeNull]
        internal static string GetAmountFieldName([NotNull] this Series series)
        {
            return (string)series.Properties[ChartSeriesAmount];
        }

        internal static void SetAmountFieldName([NotNull] this Series series, [NotNull] string amountFieldName)
        {
            series.Properties[ChartSeriesAmount] = amountFieldName;
        }

        /// <summary>
        /// Returns an empty string when no formula was ever stored, so callers never get null.
        /// </summary>
        [NotNull]
        public static string GetFormula([NotNull] this Series series)
        {
            object obj = series.Properties[ChartSeriesFormula];

            if (obj == null)
            {
                return string.Empty;
            }

            return (string)obj;
        }

        /// <summary>
        /// Stores the formula and also adds the group levels of its aggregate functions to the
        /// options' AggregateFunctionGroupLevelList, so the options must belong to this series'
        /// chart.
        /// </summary>
        public static void SetFormula([NotNull] this Series series, [NotNull] string formula,
            [NotNull] ChartControlOptions chartControlOptions, [NotNull] PracticeReportFormulaEngine formulaEngine)
        {
            series.Properties[ChartSeriesFormula] = formula;
            formulaEngine.BuildAggregateFunctionGroupLevelList(formula, chartControlOptions.AggregateFunctionGroupLevelList);
        }

        /// <summary>
        /// Returns null for both a missing value and the empty string SetTextResource stores for
        /// null, so a null round-trips as null.
        /// </summary>
        [CanBeNull]
        public static string GetTextResource([NotNull] this Series series)
        {
            string result = series.Properties[ChartSeriesTextResource] as string;

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return null;
        }

        public static void SetTextResource([NotNull] this Series series, [CanBeNull] string textResource)
        {
            series.Properties[ChartSeriesTextResource] = textResource ?? string.Empty;
        }

        /// <summary>
        /// An empty series list falls back to the Area chart type for the hidden series.
        /// </summary>
        [NotNull]
        public static string Serialize([NotNull] SharpGraph sharpGraph)
        {
            ChartType type = sharpGraph.Series.Count == 0 ? ChartType.Area : sharpGraph.Series[0].Type;

            Series serializedChartSeries = new Series
                {
                    Name = ChartControlTag,
                    Type = type,
                };

            // Add additional settings to chart and store in properties.
            serializedChartSeries.Properties[ChartControlTag] = sharpGraph.Tag;

            // The hidden series is added only for the write and removed in finally, so the graph
            // is left as it was even if writing or GUID removal throws.
            try
            {
                sharpGraph.Series.Add(serializedChartSeries);

                XmlDocument xmlDocument = new XmlDocument();
                // WriteXml fills this detached "chart" element, and its OuterXml becomes the saved
                // text.
                XmlElement rootElement = xmlDocument.CreateElement("chart");
                sharpGraph.WriteXml(rootElement);

                return RemoveReferenceGuids(rootElement.OuterXml);
            }
            finally
            {
                sharpGraph.Series.Remove(serializedChartSeries);
            }
        }

        public static void SaveXml([NotNull] string chart, [NotNull] string ownerTableName, [NotNull] string description)
        {
            if (!PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Accepts either chart XML or the file name of a chart embedded as a resource under the
        /// ".Charts." sub-namespace beside ReportFactories. A null languageInfo means the current
        /// UI culture.
        /// </summary>
        [NotNull]
        public static ChartControl Deserialize([NotNull] string chart, CultureInfo languageInfo = null)
        {
            if (CustomReportLayout.StringAppearsToBeAnXmlFileName(chart))
            {
                Type type = typeof(ReportFactories);

                using (Stream stream = type.Assembly.GetManifestResourceStream(type.Namespace + ".Charts." + chart))
                {
                    if (stream == null)
                    {
                        throw new InvalidOperationException(
                            StringFormatter.Format(
                                DoNotTranslate.ErrorFormat_MissingStandardChartResource,
                                chart));
                    }

                    // Whitespace is dropped so the read XML has no text between elements, which
                    // the GUID restore code needs because it requires each cut point to start with
                    // '<'.
                    XmlReaderSettings xmlSettings = new XmlReaderSettings { IgnoreWhitespace = true };

                    using (XmlReader reader = XmlReader.Create(stream, xmlSettings))
                    {
                        reader.MoveToContent();
                        chart = reader.ReadOuterXml();
                    }
                }
            }

            // Ids must be back in place before ReadXml, because series link to their chart area,
            // axes and legend through the reference-id values.
            chart = RestoreReferenceGuids(chart);

            ChartControl chartControl = new ChartControl();
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(chart);
            chartControl.SharpGraph().ReadXml(xmlDocument.DocumentElement);

            // Reset tag property and clean up Series list.
            Series serializedChartSeries = chartControl.Series[ChartControlTag];

            chartControl.Tag = serializedChartSeries.Properties[ChartControlTag];
            chartControl.Series.Remove(serializedChartSeries);

            // Resources are loaded before validation, so a chart that fails validation still
            // throws after its texts were set.
            CustomReportLayoutUpdater.LoadedChartResources(chartControl, languageInfo ?? Formatter.CurrentUICulture);
            ValidateChartAreaAndLegendReferences(chartControl);
            return chartControl;
        }

        [NotNull]
        internal static ChartControl DeserializeToEnglish([NotNull] string chart)
        {
            return Deserialize(chart, new CultureInfo("en-US"));
        }

        /// <summary>
        /// Names titles still called "header" and "footer" with their localized names, then
        /// rebuilds the text-resource keys by matching the current texts against the en-US layout
        /// strings and stores the new options in Tag.
        /// </summary>
        public static void LayoutUpdate_2013_1_0_15([NotNull] ChartControl chartControl, [NotNull] CultureInfo languageInfo)
        {
            Title titleHeader = chartControl.Titles["header"];
            if (titleHeader != null)
            {
                titleHeader.Name = ReportStrings.ChartControl_DefaultTitleName_Header;
            }

            Title titleFooter = chartControl.Titles["footer"];
            if (titleFooter != null)
            {
                titleFooter.Name = ReportStrings.ChartControl_DefaultTitleName_Footer;
            }

            ChartControlOptions chartControlOptions = ChartControlOptions.Deserialize(chartControl);
            chartControl.Tag = UpdateTextResources(chartControlOptions, chartControl.Series, chartControl.Legends[0], chartControl.Titles, new CultureInfo("en-US"));

            // Resources are reloaded here only for a chart not placed in a section.
            if (chartControl.Section() == null)
            {
                CustomReportLayoutUpdater.LoadedChartResources(chartControl, languageInfo);
            }
        }

        /// <summary>
        /// Maps each shown text back to its resource key. Series are matched by name; the options
        /// list gets the legend header first, then each title in collection order, with null where
        /// no resource matches. ToDictionary throws ArgumentException if two resource keys share
        /// the same text.
        /// </summary>
        public static string UpdateTextResources([NotNull] ChartControlOptions chartControlOptions, [NotNull] SeriesCollection seriesCollection,
            [NotNull] Legend legend, [NotNull] TitlesCollection titlesCollection, [NotNull] CultureInfo languageInfo)
        {
            Dictionary<string, string> textToResource = ReportUtility.GetResourceSet("Reports.LayoutStrings", languageInfo)
                .Cast<DictionaryEntry>()
                .ToDictionary(entry => (string)entry.Value, entry => (string)entry.Key);

            foreach (Series series in seriesCollection)
            {
                // A name with no match stores an empty string, which GetTextResource reads back as
                // null.
                series.SetTextResource(GetTextResource(series.Name, textToResource));
            }

            chartControlOptions.TextResourceList = new List<string>
                {
                    GetTextResource(legend.Header.Text, textToResource)
                };
            foreach (Title title in titlesCollection)
            {
                chartControlOptions.TextResourceList.Add(GetTextResource(title.Text, textToResource));
            }

            return chartControlOptions.Serialize();
        }

        /// <summary>
        /// Starts from the options stored in Tag, or new ones when Tag is null. It always sets the
        /// group level and clears the aggregate list, so SetFormula calls must follow to refill it.
        /// </summary>
        [NotNull]
        public static ChartControlOptions GetChartControlOptions([NotNull] ChartControl chartControl, [CanBeNull] Section section,
            [NotNull] PracticeReportMinimalEngine formulaEngine)
        {
            ChartControlOptions chartControlOptions = chartControl.Tag == null ? new ChartControlOptions() : ChartControlOptions.Deserialize(chartControl);

            // A chart with no section is treated as group level 0 before adjustment.
            int groupLevel = section == null ? 0 : section.GroupLevel();
            chartControlOptions.GroupLevel = ChartControlOptions.AdjustGroupLevel(groupLevel, formulaEngine);
            chartControlOptions.AggregateFunctionGroupLevelList = new List<int>();
            return chartControlOptions;
        }

        [NotNull]
        public static ChartControl CreateDefaultChart([NotNull] PracticeReportMinimalEngine formulaEngine)
        {
            ChartControl chartControl = new ChartControl();
            chartControl.CreateDefaultChart(null);
            Default(chartControl, formulaEngine);
            return chartControl;
        }

        /// <summary>
        /// Must run only once, on a chart whose Tag is still null, or it throws. It stores default
        /// options in Tag and applies the default fonts, legend header, axis settings and title
        /// texts.
        /// </summary>
        public static void Default([NotNull] ChartControl chartControl, [NotNull] PracticeReportMinimalEngine formulaEngine)
        {
            if (chartControl.Tag != null)
            {
                throw new InvalidOperationException();
            }

            chartControl.Tag = GetChartControlOptions(chartControl, chartControl.Section(), formulaEngine).Serialize();

            chartControl.Backdrop.Style = BackdropStyle.None;

            foreach (Series series in chartControl.Series)
            {
                // For example "Series1" becomes the localized amount name followed by "1".
                series.Name = series.Name.Replace(DefaultSeriesName, ReportStrings.ChartControl_DefaultSeriesName_Amount);
            }

            Font textFont = new Font("Tahoma", 8.0F);

            chartControl.SharpGraph().Font = textFont;

            Legend legend = chartControl.Legends[0];
            legend.Header.Text = ReportUtility.GetLayoutStringResource("Header_Legend");
            legend.Header.Font.Font = textFont;
            legend.Footer.Font.Font = textFont;
            legend.LabelsFont.Font = textFont;

            // Only the first chart area's axes get cleared titles and the default font.
            foreach (Axis axis in chartControl.ChartAreas[0].Axes)
            {
                axis.Title = string.Empty;
                axis.TitleFont.Font = textFont;
                axis.LabelFont.Font = textFont;
            }

            // All titles are hidden. Those named "header" or "footer" are renamed to localized
            // names and given default text, and the header gets a 14-point underlined font instead
            // of the 8-point one.
            foreach (Title title in chartControl.Titles)
            {
                title.Visible = false;
                title.Font.Font = textFont;
                if (title.Name == "header")
                {
                    title.Font.Font = new Font("Tahoma", 14.0F, FontStyle.Underline);
                    title.Name = ReportStrings.ChartControl_DefaultTitleName_Header;
                    title.Text = ReportStrings.ChartControl_DefaultTitleText_Header;
                }
                if (title.Name == "footer")
                {
                    title.Name = ReportStrings.ChartControl_DefaultTitleName_Footer;
                    title.Text = ReportStrings.ChartControl_DefaultTitleText_Footer;
                }
            }
        }

        public static void ValidateLayoutSection([NotNull] CustomReportLayout customLayout, [NotNull] Section section)
        {
            if (ChartsNotAllowed(customLayout, section))
            {
                throw new NotSupportedException();
            }
        }

        public static bool ChartsNotAllowed([NotNull] CustomReportLayout customLayout, [NotNull] Section section)
        {
            return ChartsNotAllowedMessage(customLayout, section) != null;
        }

        /// <summary>
        /// Returns the first reason a chart cannot go into this section, checked in this order:
        /// subreport, detail section, then a grouping section (group level not 0) of an invoice or
        /// statement report. Returns null when a chart is allowed.
        /// </summary>
        public static string ChartsNotAllowedMessage([NotNull] CustomReportLayout customLayout, [NotNull] Section section)
        {
            if (customLayout.IsSubReport)
            {
                return ReportStrings.Error_ChartsCannotBeAddedToSubreports;
            }

            if (section is Detail)
            {
                return ReportStrings.Error_ChartsCannotBeAddedToTheDetailSection;
            }

            if (ReportDefinition.IsInvoiceOrStatement(customLayout.ReportType) && section.GroupLevel() != 0)
            {
                return ReportStrings.Error_ChartsCannotBeAddedToTheInvStmtGroupingSections;
            }

            return null;
        }

        /// <summary>
        /// Applies the GUID removal to every chart control in a whole layout, then checks the whole
        /// layout, not just the charts, for leftover id or reference-id attributes.
        /// </summary>
        public static string RemoveReferenceGuidsFromActiveReportLayout([NotNull] string layout)
        {
            layout = ProcessReferenceGuidsForActiveReportLayout(layout, RemoveReferenceGuids);

            VerifyIdPropertiesDoNotExist(layout);

            return layout;
        }

        public static string RestoreReferenceGuidsForActiveReportLayout([NotNull] string layout)
        {
            return ProcessReferenceGuidsForActiveReportLayout(layout, RestoreReferenceGuids);
        }

        /// <summary>
        /// Checks every chart control in every section of the report, and throws on the first bad
        /// one.
        /// </summary>
        public static void ValidateChartAreaAndLegendReferences([NotNull] DataDynamics.ActiveReports.ActiveReport report)
        {
            foreach (ChartControl chartControl in report.Sections.Cast<Section>().SelectMany(section => section.Controls.OfType<ChartControl>()))
            {
                ValidateChartAreaAndLegendReferences(chartControl);
            }
        }

        [NotNull]
        internal static ChartControl Clone([NotNull] ChartControl chartControl)
        {
            // Tag and position are copied directly. The graph itself is copied through a binary
            // save into a memory stream, rewound to 0 before loading.
            ChartControl clone = new ChartControl
                {
                    Tag = chartControl.Tag,
                    Left = chartControl.Left,
                    Width = chartControl.Width,
                    Top = chartControl.Top,
                    Height = chartControl.Height,
                };

            MemoryStream toMemoryStream = new MemoryStream();
            chartControl.SharpGraph().QuickSave(new BinaryWriter(toMemoryStream));
            toMemoryStream.Position = 0;
            clone.SharpGraph().QuickLoad(new BinaryReader(toMemoryStream));

            return clone;
        }

        /// <summary>
        /// Returns null when the text has no resource entry.
        /// </summary>
        private static string GetTextResource(string oldText, Dictionary<string, string> textToResource)
        {
            string result;
            textToResource.TryGetValue(oldText, out result);
            return result;
        }

        /// <summary>
        /// Each chart node runs from the chart control's start tag to the first "&lt;/Control&gt;"
        /// after it. The text before it is copied unchanged, the node is transformed, and the
        /// search goes on from the node's end. Whatever follows the last chart is appended as is.
        /// </summary>
        private static string ProcessReferenceGuidsForActiveReportLayout([NotNull] string layout, [NotNull] Func<string, string> processReferenceGuids)
        {
            const string xmlChartNode = "<Control Type=\"AR.ChartControl\"";
            const string xmlChartNodeEnd = "</Control>";

            StringBuilder sb = new StringBuilder();

            for (; ; )
            {
                int startIndex = layout.IndexOf(xmlChartNode, StringComparison.Ordinal);
                if (startIndex == -1)
                {
                    break;
                }

                int charNodeEndIndex = layout.IndexOf(xmlChartNodeEnd, startIndex, StringComparison.Ordinal) + xmlChartNodeEnd.Length;

                sb.Append(layout.Substring(0, startIndex));

                string chartNode = layout.Substring(startIndex, charNodeEndIndex - startIndex);
                sb.Append(processReferenceGuids(chartNode));

                // Throws if the text right after "</Control>" does not start with '<'.
                MoveToNextXmlElement(ref layout, charNodeEndIndex);
            }

            layout = sb.Append(layout).ToString();
            return layout;
        }

        /// <summary>
        /// Walks a cursor (subChart) forward through the elements in the order the chart library
        /// writes them: one chart area, all axes, legend, header, footer, all series, all titles.
        /// Each id GUID found is removed everywhere in chart, which also empties every reference-id
        /// using it.
        /// </summary>
        private static string RemoveReferenceGuids(string chart)
        {
            string subChart = chart;

            RemoveReferenceGuid(ref chart, ref subChart, "<ChartArea id=\"");
            RemoveReferenceGuids(ref chart, ref subChart, "<Axis id=\"");
            RemoveReferenceGuid(ref chart, ref subChart, "<Legend id=\"");
            RemoveReferenceGuid(ref chart, ref subChart, "<Header id=\"");
            RemoveReferenceGuid(ref chart, ref subChart, "<Footer id=\"");
            RemoveReferenceGuids(ref chart, ref subChart, "<Series id=\"");
            RemoveReferenceGuids(ref chart, ref subChart, "<Title id=\"");

            // The GUID removal leaves attributes such as id="" and reference-id="". For example,
            // <Legend id="G"> becomes <Legend>, and <Legend reference-id="G" /> becomes <Legend
            // />.
            chart = chart.Replace(" id=\"\"", string.Empty).Replace(" reference-id=\"\"", string.Empty);

            // Any id left over, such as one on an element out of the expected order, makes this
            // throw.
            VerifyIdPropertiesDoNotExist(chart);

            return chart;
        }

        private static void RemoveReferenceGuids(ref string chart, ref string subChart, string guidNode)
        {
            while (RemoveReferenceGuid(ref chart, ref subChart, guidNode))
            {
            }
        }

        /// <summary>
        /// Returns false when the element is not found after the cursor. Otherwise it takes the 36
        /// characters after id=", removes them from the whole chart, and moves the cursor past the
        /// GUID, its quote and the next character. This throws unless an element start follows, so
        /// id must be the element's last attribute.
        /// </summary>
        private static bool RemoveReferenceGuid(ref string chart, ref string subChart, string guidNode)
        {
            int guidStartIndex = subChart.IndexOf(guidNode, StringComparison.Ordinal);
            if (guidStartIndex == -1)
            {
                return false;
            }

            guidStartIndex += guidNode.Length;

            string guid = subChart.Substring(guidStartIndex, GuidFormatLength);

            chart = chart.Replace(guid, string.Empty);

            MoveToNextXmlElement(ref subChart, guidStartIndex + GuidFormatLength + GuidQuoteLength);

            return true;
        }

        /// <summary>
        /// The check that the new position is an element start is what catches text that does not
        /// match the expected layout.
        /// </summary>
        private static void MoveToNextXmlElement(ref string subString, int startIndex)
        {
            subString = subString.Substring(startIndex);

            if (subString[0] != '<')
            {
                throw new InvalidOperationException();
            }
        }

        private static void VerifyIdPropertiesDoNotExist(string resultString)
        {
            if (resultString.Contains(" id=\"") || resultString.Contains(" reference-id=\""))
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gives the first targetNode after the cursor an id attribute, copying everything up to
        /// stopNode into sb, and moves chart to stopNode. It returns 1 if found and 0 if not. For
        /// example, "&lt;Legend&gt;" becomes "&lt;Legend id=\"GUID\"&gt;", which is 42 characters
        /// longer (5 + 36 + 1).
        /// </summary>
        private static int RestoreReferenceGuid(ref string chart, StringBuilder sb, Guid newGuid, string targetNode, string stopNode)
        {
            int itemIndex = chart.IndexOf(targetNode, StringComparison.Ordinal);
            if (itemIndex == -1)
            {
                return 0;
            }

            int stopIndex = chart.IndexOf(stopNode, itemIndex, StringComparison.Ordinal);

            sb.Append(chart.Substring(0, itemIndex));

            string itemString = chart.Substring(itemIndex, stopIndex - itemIndex);
            sb.Append(itemString.Replace(targetNode, targetNode.Replace(">", " id=\"" + newGuid + "\">")));

            MoveToNextXmlElement(ref chart, stopIndex);

            return 1;
        }

        /// <summary>
        /// Copies up to and including the collection's start tag, then adds ids to each targetNode
        /// in turn until none is left, and returns how many were tagged. A null list means a fresh
        /// GUID for each item.
        /// </summary>
        private static int RestoreReferenceGuids(ref string chart, StringBuilder sb, List<Guid> newGuids, string targetNode, string stopNode, string collectionNode)
        {
            int collectionIndex = chart.IndexOf(collectionNode, StringComparison.Ordinal) + collectionNode.Length;

            sb.Append(chart.Substring(0, collectionIndex));

            MoveToNextXmlElement(ref chart, collectionIndex);

            int count = 0;
            for (int index = 0; ; index++)
            {
                // The index is read once more for the last, failing probe, so a list must hold one
                // more GUID than the number of items. Six entries therefore cover five axes.
                Guid restoredGuid = newGuids == null ? Guid.NewGuid() : newGuids[index];
                if (RestoreReferenceGuid(ref chart, sb, restoredGuid, targetNode, stopNode) == 0)
                {
                    break;
                }

                count++;
            }

            return count;
        }

        /// <summary>
        /// Gives ids back to the elements in the same order RemoveReferenceGuids takes them off,
        /// then fills the empty references so they point at the new chart area, axes and legend.
        /// Axis GUIDs at positions 0 and 2 become the X and Y axes, matching the axis positions
        /// ValidateChartAreaAndLegendReferences expects.
        /// </summary>
        private static string RestoreReferenceGuids(string chart)
        {
            Guid newChartAreaGuid = Guid.NewGuid();
            Guid newXAxisGuid = Guid.NewGuid();
            Guid newYAxisGuid = Guid.NewGuid();
            Guid newLegendGuid = Guid.NewGuid();
            List<Guid> newAxisTitleGuids = new List<Guid> { newXAxisGuid, Guid.NewGuid(), newYAxisGuid, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };

            int length = chart.Length;
            StringBuilder sb = new StringBuilder();

            int count = 0;
            count += RestoreReferenceGuid(ref chart, sb, newChartAreaGuid, "<ChartArea>", "<Axes>");
            count += RestoreReferenceGuids(ref chart, sb, newAxisTitleGuids, "<Axis>", "</Axis>", "<Axes>");
            count += RestoreReferenceGuid(ref chart, sb, newLegendGuid, "<Legend>", "<Header>");
            count += RestoreReferenceGuid(ref chart, sb, Guid.NewGuid(), "<Header>", "<Footer>");
            count += RestoreReferenceGuid(ref chart, sb, Guid.NewGuid(), "<Footer>", "</Legend>");
            // For Series, the collection tag and the item tag are both "<Series>". The first one
            // is the wrapper and is skipped, so only the inner ones get ids.
            int seriesCount = RestoreReferenceGuids(ref chart, sb, null, "<Series>", "</Series>", "<Series>");
            count += RestoreReferenceGuids(ref chart, sb, null, "<Title>", "</Title>", "<Titles>");
            count += seriesCount;

            chart = sb.Append(chart).ToString();

            int oldDockAreaCount = chart.Contains("<DockArea />") ? 1 : 0;
            // Each series is expected to hold four empty references: chart area, X axis, Y axis
            // and legend.
            int oldSeriesCount = seriesCount * 4;

            chart = chart
                .Replace("<DockArea />", "<DockArea reference-id=\"" + newChartAreaGuid + "\" />")
                .Replace("<ChartArea />", "<ChartArea reference-id=\"" + newChartAreaGuid + "\" />")
                .Replace("<AxisX />", "<AxisX reference-id=\"" + newXAxisGuid + "\" />")
                .Replace("<AxisY />", "<AxisY reference-id=\"" + newYAxisGuid + "\" />")
                .Replace("<Legend />", "<Legend reference-id=\"" + newLegendGuid + "\" />");

            // Length check. Each id adds 42 characters, and each reference-id adds 52 (15 for '
            // reference-id="', 36 for the GUID, 1 for the closing quote). For example, one series
            // with a dock area and 12 ids must grow by 12×42 + (1 + 4)×52 = 764 characters. Any
            // other count of references, such as a second dock area, makes it throw.
            if (chart.Length != length + (count * 42) + ((oldDockAreaCount + oldSeriesCount) * 52))
            {
                throw new InvalidOperationException();
            }

            return chart;
        }

        /// <summary>
        /// Requires exactly one chart area, one legend and five axes, with the X and Y axes at
        /// positions 0 and 2. The legend must be docked in that area, and every series must point
        /// at that area, legend and pair of axes.
        /// </summary>
        private static void ValidateChartAreaAndLegendReferences([NotNull] ChartControl chartControl)
        {
            if (chartControl.ChartAreas.Count != 1 || chartControl.Legends.Count != 1 || chartControl.ChartAreas[0].Axes.Count != 5)
            {
                throw new InvalidOperationException("invalid chart");
            }

            ChartArea defaultArea = chartControl.ChartAreas[0];
            Legend defaultLegend = chartControl.Legends[0];
            AxisBase axisX = defaultArea.Axes[0];
            AxisBase axisY = defaultArea.Axes[2];
            if (axisX.Name != "AxisX" || axisY.Name != "AxisY")
            {
                throw new InvalidOperationException("invalid axis");
            }

            if (defaultLegend.DockArea != defaultArea)
            {
                throw new InvalidOperationException("invalid dock area");
            }

            if (chartControl.Series.Cast<Series>().Any(series => series.ChartArea != defaultArea || series.Legend != defaultLegend || series.AxisX != axisX || series.AxisY != axisY))
            {
                throw new InvalidOperationException("invalid series");
            }
        }
    }
}
