using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
	/// <summary>
	/// Borderless form shaped to the non-key pixels of its background image. It can be dragged with
	/// the left mouse button.
	/// </summary>
	public class IrregularForm : TelveTro.Common.Controls.JalsaLiaForm
	{
		
		bool _HasLoaded;
		bool _mouseButtonDown;
		
		int _mouseDownPositionX;
		int _mouseDownPositionY;
        

		public IrregularForm()
		{
			InitializeComponent();
		}

        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(184, 160);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "IrregularForm";
            this.TransparencyKey = System.Drawing.SystemColors.Control;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
			// The region is first built on load. Image changes rebuild it only after that.
			ProcessBitmapForTransparency();
			_HasLoaded = true;
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
			if (_HasLoaded)
			{
				ProcessBitmapForTransparency();
			}
			
            base.OnBackgroundImageChanged(e);
		}

        protected override void OnMouseDown(MouseEventArgs e)
        {
			// The press point is stored for any button, but only the left button starts a drag.
			_mouseDownPositionX = e.X;
			_mouseDownPositionY = e.Y;
			
			
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				_mouseButtonDown = true;
			}
			
            base.OnMouseDown (e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
			if (_mouseButtonDown)
			{
				// Moving by the cursor's offset from the press point keeps that point under the
				// cursor. For example, a press at (10,10) and a move to (15,12) shift the form by
				// 5 and 2.
				Location = new Point(Location.X + (e.X - _mouseDownPositionX),Location.Y + (e.Y - _mouseDownPositionY));
			}
            base.OnMouseMove (e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				_mouseButtonDown = false;
			}

            base.OnMouseUp (e);
        }

		/* PRIVATE METHODS */
		/// <summary>
		/// taken from sample code by MS on MSDN.
		/// </summary>
		private void ProcessBitmapForTransparency()
		{
			// then there is nothing to set.  It is assumed this is just to "set" things up
			if (BackgroundImage == null)
			{
				return;
			}
						
			// Each row is scanned, and every run of non-key pixels becomes a 1-pixel-tall
			// rectangle added to the region.
			int bitmapHeightMinus1 = BackgroundImage.Height-1;
			int bitmapWidthMinus1 = BackgroundImage.Width-1;
		
			Region rgn = new Region(new Rectangle(0,0,0,0));
		
			// This loop is an example of how to find adjacent pixels that 
			// aren't transparent that make up a single horizontal line. 
			// Each time one is found, a rectangle-by-rectangle painting 
			// is applied until the entire form is painted.
			int i;
			for (i=0; i <= bitmapHeightMinus1; ++i)
			{
				// Initialize left edge variable.
				int leftEdge = -1;
				int j;
				for (j=0; j <= bitmapWidthMinus1; ++j)
				{
					// When found, designate the start of the set
					if (j == bitmapWidthMinus1)
					{
						
						if (leftEdge != -1)
						{
							int rightEdge = j;
							// Create a region the width of the area found,
							// and Union it to the form.
							Region rectRgn = new Region(new Rectangle(leftEdge,i,rightEdge-leftEdge,1));
							rgn.Union(rectRgn);
						}
					}
					else
					{
						// examine the pixel to determine transparency
						// This still assumes that some level of transparency is a full match
						// and if it is, then the Region is adjusted.
						Color pixel = ((Bitmap)BackgroundImage).GetPixel(j,i);
						if ((pixel.R == TransparencyKey.R) && (pixel.G == TransparencyKey.G) && (pixel.B == TransparencyKey.B))
						{
							if (pixel.R == TransparencyKey.R)
							{
								if (pixel.G == TransparencyKey.G)
								{
									if (pixel.B == TransparencyKey.B)
									{
										// transparent|| has the key.  if there was a corresponding left edge
										// then create the region. This preparse so that when we are creating the 
										// rectangle we can assume one edge is already known and is not transparent
										if (leftEdge != -1)
										{
											int rightEdge = j;
					
											// Pass the region the width of the area found,
											// and set up the final region through a union
											Region rectRgn = new Region(new Rectangle(leftEdge,i,rightEdge-leftEdge,1));
											rgn.Union(rectRgn);

											// get the region ready for the possibility of more edges
											leftEdge = -1;
										}
									}
								}
							}

					
						}
						else
						{
							// this is not transparent so we can prepare for an edge finish.
							if (leftEdge == -1)
							{
								leftEdge = j;
							}
							
						}
					}
					
					
				}
			}
		
			// Set the form's size to the size of the background bitmap
			Height = BackgroundImage.Height;
			// The form takes the image's size so the region lines up with the picture.
			Width = BackgroundImage.Width;
			
			// Set the form's window region to the region we made
			Region = rgn.Clone();
		}
    }
}
