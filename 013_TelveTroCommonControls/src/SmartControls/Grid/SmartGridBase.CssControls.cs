// Missing from the tree: SmartGridBase.CreateCSSControlsForGrid, written from its caller. With
// AllowCSSControlsToBeCreated the column's data type alone chooses its editor: a calendar for dates and a
// currency calculator for decimals; other columns keep the grid's own editor.
namespace TelveTro.Common.Controls.SmartControls.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using TelveTro.Common.Controls.SmartControls.Combo;
    using Infragistics.Win.UltraWinGrid;

    public partial class SmartGridBase
    {
        private void CreateCSSControlsForGrid(IDictionary<string, KeyValuePair<SmartComboBase, SmartComboBase>> bandsSmartCombos,
            UltraGridColumn gc, Control.ControlCollection controlCollection)
        {
            Type type = System.Nullable.GetUnderlyingType(gc.DataType) ?? gc.DataType;
            if (type == typeof(DateTime))
                CreateDropDownCalendarForGrid(gc, controlCollection);
            else if (type == typeof(decimal))
                controlCollection.Add(CreateSmartCalculatorForGrid(gc, ImpliedDecimalType.Rate));
        }
    }
}
