/*
 * Checks the system formulas tree that the report designer's drag-and-drop panel builds through
 * its private LoadSystemFormulas, called with null and false. A node's Tag holds the data type
 * applied on drop, and its DataKey holds the formula text inserted.
 */
using System.Reflection;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P015
{
    public class SystemFormulaTreeTests
    {
        [Fact]
        public void AFormattedNumberNodeIsTypedAsText()
        {
            // The formula editor loads its system formulas tree this way; a node's Tag is the type applied on drop.
            using (var tree = new DesignerDragDropTreePanel())
            {
                typeof(DesignerDragDropTreePanel).GetMethod("LoadSystemFormulas", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tree, new object[] { null, false });
                // Nodes are looked up by key: first the group key, then the formula's full key.
                var node = tree.Nodes["System_Formatted_Numbers"].Nodes["System Formatted Numbers Number Format(System Formatted Numbers)"];
                // A formatted number is text, so its node is typed String rather than as a number.
                Assert.Equal(CustomFormulaDataType.String, node.Tag);
            }
        }

        [Fact]
        public void TheDateFormatSampleShowsADateAndTheDateTimeFormatSampleADateAndTime()
        {
            using (var tree = new DesignerDragDropTreePanel())
            {
                typeof(DesignerDragDropTreePanel).GetMethod("LoadSystemFormulas", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tree, new object[] { null, false });
                var dates = tree.Nodes["System_Formatted_Dates"].Nodes;
                // The node's DataKey is the formula dropped into the report.
                Assert.Equal("[Date Format(Report Date, RegionalLongDate)]", dates["System Formatted Dates Date Format(System Formatted Dates)"].DataKey);
                // The date-time sample differs from the date sample only in the format name passed
                // with Report Date.
                Assert.Equal("[Date Format(Report Date, RegionalShortDateLongTime)]", dates["System Formatted Dates Date Time Format(System Formatted Dates)"].DataKey);
            }
        }
    }
}
