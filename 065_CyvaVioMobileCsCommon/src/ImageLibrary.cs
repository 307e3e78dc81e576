/*
 * Scales an image to fit inside a box while keeping its aspect ratio, and returns a new thumbnail
 * image.
 */
using System;
using System.Drawing;

namespace CyvaVio.MobileCs.Common
{
    public static class ImageLibrary
    {
        public static Image ResizeImage(Image sourceImage, Size size)
        {
            sourceImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            sourceImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            int width = size.Width;
            // Integer division truncates. Example: 400x200 into 100x100 gives 100x50. For 200x400,
            // height 200 exceeds 100, so the result is 50x100.
            int height = ((sourceImage.Height * size.Width) / sourceImage.Width);

            if (height > size.Height)
            {
                width = ((sourceImage.Width * size.Height) / sourceImage.Height);
                height = size.Height;
            }

            return sourceImage.GetThumbnailImage(width, height, null, IntPtr.Zero);
        }
    }
}
