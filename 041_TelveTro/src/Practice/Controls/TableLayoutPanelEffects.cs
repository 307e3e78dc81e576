/*
 * Extension methods that collapse a TableLayoutPanel row by hiding every control in it, removing
 * them from tab order, and setting the row height to zero.
 */
using JetBrains.Annotations;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls
{
    public static class TableLayoutPanelEffects
    {
        public static void HideRow(this TableLayoutPanel tableLayoutPanel, [NotNull] Control control)
        {
            tableLayoutPanel.HideRow(tableLayoutPanel.GetRow(control));
        }

        public static void HideRow(this TableLayoutPanel tableLayoutPanel, int rowIndex)
        {
            for(int i = 0, n = tableLayoutPanel.ColumnCount; i < n; i++)
            {
                var control = tableLayoutPanel.GetControlFromPosition(i, rowIndex);
                if(control != null)
                {
                    control.Visible = false;
                    control.TabStop = false;
                }
            }

            // Replaces the existing style, so RowStyles must already contain an entry at rowIndex.
            tableLayoutPanel.RowStyles[rowIndex] = new RowStyle(SizeType.Absolute, 0);
        }
    }
}
