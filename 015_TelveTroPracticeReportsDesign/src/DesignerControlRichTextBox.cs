/*
 * Exposes a fixed set of a rich text report control's settings to the layout designer's property
 * grid by forwarding each property straight to the wrapped ActiveReports RichTextBox, so edits in
 * the grid land on the report control itself.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Design;
using DataDynamics.ActiveReports.Document;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>
    /// Property-grid wrapper for a rich text control; the base class gets the same pair of controls
    /// and the designer, and this class adds only the rich-text-specific properties.
    /// </summary>
    internal class DesignerControlRichTextBox : DesignerControl
    {
        /// <summary>
        /// Kept as the concrete RichTextBox so the properties below can reach its members without
        /// casting.
        /// </summary>
        private readonly RichTextBox _arRichTextBox;

        internal DesignerControlRichTextBox(RichTextBox arRichTextBox, ReportControl csRichTextBox, LayoutDesigner layoutDesigner) : base(arRichTextBox, csRichTextBox, layoutDesigner)
        {
            _arRichTextBox = arRichTextBox;
        }

        #region Properties

        /// <summary>
        /// Each property below has no state of its own: reading and writing go directly to the
        /// wrapped control, and the DefaultValue attribute is what the property grid compares
        /// against to decide whether a value counts as changed.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 255, 255, 255")]
        [DesignCategory("Category_Appearance"), DesignDescription("Description_Appearance_BackColor_RichTextBox", null), DesignDisplayName("DisplayName_BackColor")]
        public Color BackColor
        {
            get => _arRichTextBox.BackColor;
            set => _arRichTextBox.BackColor = value;
        }

        [DefaultValue(true)]
        [DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_CanGrow_Control", null), DesignDisplayName("DisplayName_CanGrow")]
        public bool CanGrow
        {
            get => _arRichTextBox.CanGrow;
            set => _arRichTextBox.CanGrow = value;
        }

        [DefaultValue(false)]
        [DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_CanShrink_Control", null), DesignDisplayName("DisplayName_CanShrink")]
        public bool CanShrink
        {
            get => _arRichTextBox.CanShrink;
            set => _arRichTextBox.CanShrink = value;
        }

        /// <summary>
        /// The DefaultValue of 0 is the value the grid treats as unchanged for this property.
        /// </summary>
        [DefaultValue(0)]
        [DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_MaxLength_RichTextBox", null), DesignDisplayName("DisplayName_MaxLength")]
        public int MaxLength
        {
            get => _arRichTextBox.MaxLength;
            set => _arRichTextBox.MaxLength = value;
        }

        [DefaultValue(true)]
        [DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_MultiLine_RichTextBox", null), DesignDisplayName("DisplayName_MultiLine")]
        public bool MultiLine
        {
            // The designer name MultiLine maps onto the control's Multiline member.
            get => _arRichTextBox.Multiline;
            set => _arRichTextBox.Multiline = value;
        }

        #endregion
    }
}
