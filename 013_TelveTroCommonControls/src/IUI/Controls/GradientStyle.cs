using System.Windows.Forms;

namespace TelveTro.Common.Controls.IUI.Controls {
    /// <summary>
    /// None is 0, the value of an unset field. Per their docs, Vertical and Horizontal color the
    /// text itself, while the two diagonal styles color the surrounding rectangle.
    /// </summary>
    public enum GradientStyle {
        None,

        /// <summary>
        /// The text is drawn in a vertical gradient from top to bottom
        /// using the colors specified for LeftGradientColor and RightGradientColor
        /// or Color1 and Color2.  The text color is not affected.
        /// </summary>
        Vertical,

        /// <summary>
        /// The text is drawn in a horizontal gradient from left to right
        /// using the colors specified for LeftGradientColor and RightGradientColor
        /// or Color1 and Color2.  The text color is not affected.
        /// </summary>
        Horizontal,

        /// <summary>
        /// The text is drawn in a rectangle that has a gradient colored
        /// interior resulting in the color of the rectangle's that surround the
        /// text.
        /// </summary>
        ForwardDiagonal,

        /// <summary>
        /// The text is drawn in a rectangle that has a gradient colored
        /// interior resulting in the color of the rectangle's that surround the
        /// text.
        /// </summary>
        BackwardDiagonal,
    }

}
