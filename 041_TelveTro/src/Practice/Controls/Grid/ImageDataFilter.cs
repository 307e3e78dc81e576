namespace TelveTro.Practice.Controls.Grid
{
    using System;
    using System.Drawing;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;

    /// <summary>
    /// Translates a value to an image.
    /// </summary>
    public class ImageDataFilter : IEditorDataFilter
    {
        private readonly Func<object, Image> _imageResolver;
        /// <summary>
        /// Creates an instance of the <see cref="ImageDataFilter"/> class.
        /// </summary>
        /// <param name="imageResolver">
        /// The method to use to resolve an image
        /// </param>
        /// <remarks>
        /// <para>The <paramref name="imageResolver"/> returns the image to show for a value.  Group-by rows are not translated.</para>
        /// </remarks>
        public ImageDataFilter(Func<object, Image> imageResolver)
        {
            _imageResolver = imageResolver;
        }

        /// <summary>
        /// Conversion happens when the display value is required.
        /// </summary>
        /// <param name="conversionArgs">The arguments used for the conversion.</param>
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            // Only the editor-to-display direction is replaced by an image, so the stored value is
            // left unchanged and group-by rows keep their own text. Any other direction or context
            // hands the value back as is.
            if ((conversionArgs.Direction == ConversionDirection.EditorToDisplay) && (!(conversionArgs.Context is UltraGridGroupByRow)))
            {
                conversionArgs.Handled = true;
                // The resolver's result is returned even when it is null. Because Handled is
                // already set, the grid gets no image and not the raw value.
                var image = _imageResolver(conversionArgs.Value);
                return image;
            }

            return conversionArgs.Value;
        }
    }
}
