/*
 * A toolbar font list for the report designer that lets a rich text box leave its design-time mode
 * while this tool is being edited. It does this through a RichTextUtility kept in a field. Update
 * creates that helper or refreshes its text box, and Clear detaches the helper and drops the
 * reference.
 */
namespace TelveTro.Practice.Controls
{
    using System;
    using System.Runtime.Serialization;
    using Infragistics.Win.UltraWinToolbars;
    using JetBrains.Annotations;

    [Serializable]
    public class ReportDesignerFontListTool : FontListTool
    {
        private RichTextUtility _utility;

        public ReportDesignerFontListTool(string key)
            : base(key)
        {
        }

        protected ReportDesignerFontListTool(SerializationInfo info,
                                             StreamingContext context)
            : base(info, context)
        {
        }

        public void Update([CanBeNull]
                           object richTextBoxInEditMode,
                           [NotNull]
                           Func<object, bool, bool> setRichTextDesignTimeIsActive)
        {
            _utility = RichTextUtility.Update(_utility, this, richTextBoxInEditMode, setRichTextDesignTimeIsActive);
        }

        public void Clear()
        {
            _utility = RichTextUtility.Clear(_utility);
        }
    }
}
