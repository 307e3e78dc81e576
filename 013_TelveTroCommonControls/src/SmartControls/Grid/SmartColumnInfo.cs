// Missing from the tree: written from this program's calls (SmartGridBase, SmartPanelDesigner, 059, 063).
using System;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.SmartControls.Combo;

namespace TelveTro.Common.Controls.SmartControls.Grid
{
    /// <summary>
    /// The drop-down kind of one smart grid column, found by the column's key (band key + column key,
    /// as SmartGridBase.GenerateKeyValue makes it).
    /// </summary>
    [Serializable]
    public class SmartColumnInfo
    {
        public string gcKey;
        public Enum ddType;

        public SmartColumnInfo() : this(DropDownListManagerBase.DefinedLists.None)
        {
        }

        public SmartColumnInfo(Enum ddType) : this(ddType, String.Empty)
        {
        }

        public SmartColumnInfo(Enum ddType, string gcKey)
        {
            this.ddType = ddType;
            this.gcKey = gcKey ?? String.Empty;
        }

        public SmartColumnInfo(UltraGridColumn gc) : this(DropDownListManagerBase.DefinedLists.None, SmartGridBase.GenerateKeyValue(gc))
        {
        }

        public override string ToString()
        {
            return gcKey;
        }
    }
}
