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
                var node = tree.Nodes["System_Formatted_Numbers"].Nodes["System Formatted Numbers Number Format(System Formatted Numbers)"];
                Assert.Equal(CustomFormulaDataType.String, node.Tag);
            }
        }
    }
}
