/*
 * PictureBox that, when NoDistort is on and SizeMode is StretchImage, draws the image itself. The
 * image is scaled to fit the client area with its aspect ratio kept, and centered. In every other
 * case painting falls through to the normal PictureBox behavior.
 */
namespace TelveTro.Common.Controls.IUI
{
   using System;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// A PictureBox that can scale it's image.
   /// </summary>
   public class PictureBoxPlus : PictureBox
   {
      private bool noDistort = false;

      public bool NoDistort
      {
         get
         {
            return this.noDistort;
         }
         set
         {
            if (this.noDistort != value)
            {
               this.noDistort = value;
               // Repaints only when the value actually changes.
               this.Invalidate();
            }
         }
      }

      protected override void OnPaint( PaintEventArgs e ) 
      {
         if (this.Image != null && this.noDistort && this.SizeMode == PictureBoxSizeMode.StretchImage)
         {
            this.ScaleImageIsotropically(
               e.Graphics, 
               this.Image, 
               this.ClientRectangle);
         }
         else
         {
            base.OnPaint(e);
         }
      }

      private void ScaleImageIsotropically(Graphics grfx, Image image, Rectangle rect)
      {
         // The size is taken in inches (pixels divided by DPI), so the image's stored resolution
         // shapes the proportions. For example, 200x100 px at 100 DPI is 2x1 inches. In a 400x400
         // rectangle the factors are 200 and 400, so the smaller, 200, is used. The image is drawn
         // 400x200 at a vertical offset of 100.
         SizeF diSizeOrg = new SizeF(image.Width / image.HorizontalResolution,
                                   image.Height / image.VerticalResolution);

         // Get the factor (using whichever dimension gives a smaller image).
         float factor = Math.Min(rect.Width / diSizeOrg.Width,
                                 rect.Height / diSizeOrg.Height);

         // To get the new width and height, just multiply.
         diSizeOrg.Width *= factor;
         diSizeOrg.Height *= factor;

         // Center.
         grfx.DrawImage(image, rect.X + (rect.Width - diSizeOrg.Width) / 2,
            rect.Y + (rect.Height - diSizeOrg.Height) / 2, diSizeOrg.Width,
            diSizeOrg.Height);
      }
   }
}
