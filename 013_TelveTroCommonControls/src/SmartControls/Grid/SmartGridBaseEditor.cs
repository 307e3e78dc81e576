// Missing from the tree: written from this program's calls (the designer editor of SmartGridBase.SmartColumns).
using System;
using System.ComponentModel.Design;

namespace TelveTro.Common.Controls.SmartControls.Grid
{
    /// <summary>Edits the smart column list of a grid in the designer.</summary>
    public class SmartGridBaseEditor : CollectionEditor
    {
        public SmartGridBaseEditor(Type type) : base(type)
        {
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(SmartColumnInfo);
        }
    }
}
