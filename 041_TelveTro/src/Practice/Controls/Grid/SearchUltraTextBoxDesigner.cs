using System.Windows.Forms.Design;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Designer of the entity search boxes: a search box is one text line high, so the designer
    /// lets only its width be dragged.
    /// </summary>
    public class SearchUltraTextBoxDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get { return base.SelectionRules & ~(SelectionRules.TopSizeable | SelectionRules.BottomSizeable); }
        }
    }
}
