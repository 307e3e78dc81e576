/*
 * Exposes a report Shape's appearance settings to the designer's property grid. Colours, line
 * style and shape style forward straight to the Shape. LineWeight and RoundingRadius are rounded
 * on read and passed through DesignerLayout helpers on write.
 */
using System.Drawing;
using System.ComponentModel;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerControlShape : DesignerControl
    {
        /// <summary>
        /// Typed reference to the Shape also handed to the base constructor, so these properties
        /// edit the same object the base class manages.
        /// </summary>
        private readonly Shape _arShape;

        internal DesignerControlShape(Shape arShape, ReportControl csShape, LayoutDesigner layoutDesigner)
            : base(arShape, csShape, layoutDesigner)
        {
            _arShape = arShape;
        }

        /// <summary>
        /// Alpha 0 makes the default fill transparent, while LineColor below defaults to opaque
        /// black.
        /// </summary>
        [DefaultValue(typeof(Color), "0, 255, 255, 255")]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_BackColor_Shape")]
        [DesignDisplayName("DisplayName_BackColor")]
        public Color BackColor
        {
            get { return _arShape.BackColor; }
            set { _arShape.BackColor = value; }
        }

        [DefaultValue(typeof(Color), "255, 0, 0, 0")]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineColor_Shape")]
        [DesignDisplayName("DisplayName_LineColor")]
        public Color LineColor
        {
            get { return _arShape.LineColor; }
            set { _arShape.LineColor = value; }
        }

        [DefaultValue(LineStyle.Solid)]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineStyle_Shape")]
        [DesignDisplayName("DisplayName_LineStyle")]
        public LineStyle LineStyle
        {
            get { return _arShape.LineStyle; }
            set { _arShape.LineStyle = value; }
        }

        [DefaultValue(1f)]
        [TypeConverter(typeof(DesignerFloatTypeConverter))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_LineWeight_Shape")]
        [DesignDisplayName("DisplayName_LineWeight")]
        public float LineWeight
        {
            get { return CustomReportLayout.FloatRound4(_arShape.LineWeight); }
            // Uses the shared line-weight helper; the Picture control applies the same helper but
            // defaults to 0 rather than 1.
            set { _arShape.LineWeight = DesignerLayout.FloatRound4LineWeight(value); }
        }

        [DefaultValue(10f)]
        [TypeConverter(typeof(DesignerFloatTypeConverter))]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_RoundingRadius_Shape")]
        [DesignDisplayName("DisplayName_RoundingRadius")]
        public float RoundingRadius
        {
            get { return CustomReportLayout.FloatRound4(_arShape.RoundingRadius); }
            // Passes 0 and 100 as limits to DesignerLayout.FloatRound4 before storing the radius,
            // and the getter rounds what the Shape holds.
            set { _arShape.RoundingRadius = DesignerLayout.FloatRound4(value, 0f, 100f); }
        }

        /// <summary>
        /// The rounding radius only affects rounded shape styles; Rectangle is the default style
        /// the grid compares against.
        /// </summary>
        [DefaultValue(ShapeType.Rectangle)]
        [DesignCategory("Category_Appearance")]
        [DesignDescription("Description_Appearance_Style_Shape")]
        [DesignDisplayName("DisplayName_Style")]
        public ShapeType Style
        {
            get { return _arShape.Style; }
            set { _arShape.Style = value; }
        }
    }
}
