/*
 * Exposes the line settings of a report Line to the layout designer's property grid. Each property
 * reads and writes the wrapped Line directly, so edits take effect on the report object at once.
 * LineWeight is the only property that transforms values, rounding both ways.
 */
using System.Drawing;
using System.ComponentModel;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerControlLine : DesignerControl
    {
        /// <summary>
        /// Same object passed to the base constructor, kept here typed as Line so the properties
        /// can reach its line members without casting.
        /// </summary>
        private readonly Line _arLine;

        internal DesignerControlLine(Line arLine, ReportControl csLine, LayoutDesigner layoutDesigner)
            : base(arLine, csLine, layoutDesigner)
        {
            _arLine = arLine;
        }

        /// <summary>
        /// The four-part colour string is read as alpha, red, green, blue, so the default is opaque
        /// black; the property grid shows values that differ from it in bold and can reset to it.
        /// </summary>
        [DefaultValue(typeof(Color), "255, 0, 0, 0")]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineColor_Line")]
        [DesignDisplayName("DisplayName_LineColor")]
        public Color LineColor
        {
            get { return _arLine.LineColor; }
            set { _arLine.LineColor = value; }
        }

        [DefaultValue(LineStyle.Solid)]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineStyle_Line")]
        [DesignDisplayName("DisplayName_LineStyle")]
        public LineStyle LineStyle
        {
            get { return _arLine.LineStyle; }
            set { _arLine.LineStyle = value; }
        }

        [TypeConverter(typeof(DesignerFloatTypeConverter))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineWeight_Line")]
        [DesignDisplayName("DisplayName_LineWeight")]
        public float LineWeight
        {
            get { return CustomReportLayout.FloatRound4(_arLine.LineWeight); }
            // Reads go through CustomReportLayout.FloatRound4 but writes go through
            // DesignerLayout.FloatRound4 with 0 and 99 as limits, so a typed value is kept within
            // that span before it reaches the Line.
            set { _arLine.LineWeight = DesignerLayout.FloatRound4(value, 0f, 99f); }
        }
    }
}
