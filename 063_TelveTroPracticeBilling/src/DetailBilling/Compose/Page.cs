/*
 * Represents one page of a composed document as a bitmap of its content area plus the page frame
 * drawn around it. Positions are in document units, which are multiplied by the page's dpi to get
 * pixels, and CreateGraphics, Draw and GetImageClip move between those two spaces. Content is
 * painted through CreateGraphics into a white bitmap that is created on first use.
 * UsedContentBoundsInDocument records how much of the content area is filled. In a scroll layout,
 * pages not placed at the document origin lose their top margin so that stacked pages join without
 * a gap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TelveTro.Practice.Presentation.View;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{

	//----------------------------------------------------------------------------
	internal class Page : DocumentControlBase, IDisposable
	{
		private bool _disposed;
		private Bitmap _image;
		private readonly Dpi _dpi;
		private RectangleF _usedContentBoundsInDocument;
		private RectangleF _contentBoundsInDocument;
		private readonly IDocument _document;
		/// <summary>
		/// When true, page height, content position and the top of the frame change for pages not
		/// placed at the document origin.
		/// </summary>
		private readonly bool _usedInScrollLayout;

		//----------------------------------------------------------------------------
		public Page(IDocument document, PointF locationInDocument, Dpi dpi)
			: this(document, locationInDocument, dpi, false)
		{
		}

		//----------------------------------------------------------------------------
		public Page(IDocument document, PointF locationInDocument, Dpi dpi, bool usedInScrollLayout)
		{
			_usedInScrollLayout = usedInScrollLayout;
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}

			if (dpi.IsEmpty)
			{
				throw new ArgumentException("dpi.IsEmpty");
			}

			AllowInvalidate = false;

			_document = document;
			_dpi = dpi;
			ResetLocationInDocument(locationInDocument);
		}

		//----------------------------------------------------------------------------
		#region	IDisposable Impementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Guards against a second Dispose; the finalizer path, with disposing false, only
			// marks the page disposed and leaves the bitmap alone.
			if(_disposed)
			{
				return;	
			}

			if(disposing)
			{
				if (_image != null) _image.Dispose();
			}

			_disposed = true;
		}

		~Page()
		{
			Dispose(false);
		}
		#endregion	

		//----------------------------------------------------------------------------
		public RectangleF ContentBounds
		{
			get
			{
				float relativeTop = 0f;
				// In a scroll layout, a page whose content starts away from the document origin
				// places its content directly at its top edge; otherwise the top margin applies.
				// For example, margins Left 1 and Top 0.5 on a page at Location (0, 11) outside a
				// scroll layout put the content at (1, 11.5).
				if(_usedInScrollLayout)
				{
					if(ContentBoundsInDocument.Location.IsEmpty == false)
					{
						relativeTop = 0f;
					}
					else
					{
						relativeTop = Document.PageMargins.Top;
					}
				}else
				{
					relativeTop = Document.PageMargins.Top;
				}
				PointF locationInBounds = Location + new SizeF(Document.PageMargins.Left, relativeTop);
				return new RectangleF(locationInBounds, ContentBoundsInDocument.Size);
			}
		}

		//----------------------------------------------------------------------------
		public RectangleF UsedContentBounds
		{
			get { return new RectangleF(ContentBounds.Location, UsedContentBoundsInDocument.Size); }
		}

		//----------------------------------------------------------------------------
		public RectangleF ContentBoundsInDocument
		{
			get { return _contentBoundsInDocument; }
		}

		//----------------------------------------------------------------------------
		public RectangleF UsedContentBoundsInDocument
		{
			get { return _usedContentBoundsInDocument; }
			set
			{
				if (!ContentBoundsInDocument.Contains(value))
				{
					_usedContentBoundsInDocument = _contentBoundsInDocument;
				}

				_usedContentBoundsInDocument = value;
			}
		}

		//----------------------------------------------------------------------------
		public override IDocument Document
		{
			get { return _document; }
		}

		//----------------------------------------------------------------------------
		public void Draw(Graphics g)
		{
			DrawMargins(g);
			DrawBorders(g);

			// Margins and border are drawn in the caller's units; the state is saved before
			// switching to pixels, so the finally block restores the caller's unit and transform.
			GraphicsState originalState = g.Save();
			try
			{
				g.PageUnit = GraphicsUnit.Pixel;

				// The existing offset is in document units, so it is read, the transform is reset
				// and the offset is reapplied scaled by dpi. An offset of 0.5 at 96 dpi becomes 48
				// pixels.
				float newX = g.Transform.OffsetX;
				float newY = g.Transform.OffsetY;

				g.ResetTransform();

				g.TranslateTransform(newX*_dpi.X, newY*_dpi.Y);

				RectangleF bounds = ContentBounds;
				Rectangle targetBounds = new Rectangle(GetDisplayUnitPoint(bounds.Location), GetDisplayUnitSize(bounds.Size));
				g.Clip = new Region(targetBounds);
				g.DrawImageUnscaled(Image, Rectangle.Round(g.Clip.GetBounds(g)).Location);
			}
			finally
			{
				g.Restore(originalState);
			}
		}

		//----------------------------------------------------------------------------
		public Graphics CreateGraphics()
		{
			// Callers draw in document coordinates: inch page units plus a translation by minus
			// the content origin put the content's top-left at pixel (0, 0) of the bitmap. The
			// caller disposes the returned Graphics.
			Graphics g = Graphics.FromImage(Image);
			g.PageUnit = GraphicsUnit.Inch;
			g.TranslateTransform(-_contentBoundsInDocument.X, -_contentBoundsInDocument.Y);

			return g;
		}

		//----------------------------------------------------------------------------
		public Bitmap GetImageClip(RectangleF rectangleInDocument)
		{
			// Returns null when the request is empty or misses the used part of the page;
			// otherwise returns a new bitmap that the caller owns.
			if (rectangleInDocument.IsEmpty)
				return null;

			RectangleF intersection = RectangleF.Intersect(rectangleInDocument, UsedContentBoundsInDocument);
			if (intersection.IsEmpty)
				return null;

			// The rectangle is offset to the content origin and scaled with ceilings. With content
			// at (0, 10), a request at (0, 10.5) sized 2 by 1, inside the used area and at 96 dpi,
			// copies source pixels from (0, 48) sized 192 by 96.
			Rectangle imageUnits = new Rectangle(GetDisplayUnitPoint(intersection.Location - new SizeF(ContentBoundsInDocument.Location)), GetDisplayUnitSize(intersection.Size));
			Bitmap clip = new Bitmap(imageUnits.Width, imageUnits.Height);
			using (Graphics g=Graphics.FromImage(clip))
			{
				g.DrawImage(Image, new Rectangle(Point.Empty, imageUnits.Size), imageUnits, GraphicsUnit.Pixel);
			}

			return clip;
		}

		//----------------------------------------------------------------------------
		#region Content Bounds Transforms

		internal bool UsedContentBoundsInDocumentContainsPoint(PointF pt)
		{
			// RectangleF.Contains excludes the right and bottom edges, so a point whose X or Y
			// equals any edge of the used area is also accepted.
			RectangleF rect = UsedContentBoundsInDocument;
			if( rect.Contains(pt) == false
				//hack to make last few lines of panel clickable
				&& !(rect.Left.Equals(pt.X) || rect.Right.Equals(pt.X) || rect.Top.Equals(pt.Y) || rect.Bottom.Equals(pt.Y)))
			{
				return false;
			}
			
			return true;
		}

		//----------------------------------------------------------------------------
		public PointF DocumentToBoundsPoint(PointF pt)
		{
			// Maps a document point to view coordinates by moving it from the content origin in
			// the document to ContentBounds; points outside the used area return PointF.Empty.
			if (UsedContentBoundsInDocumentContainsPoint(pt))
			{
				return (pt - new SizeF(ContentBoundsInDocument.Location)) + new SizeF(ContentBounds.Location);
			}

			return PointF.Empty;
		}

		//----------------------------------------------------------------------------
		public PointF BoundsToDocumentPoint(PointF pt)
		{
			// Inverse of DocumentToBoundsPoint, but tested against the whole content area rather
			// than the used part; points outside it return PointF.Empty.
			RectangleF contentBounds = ContentBounds;
			if (contentBounds.Contains(pt))
			{
				return (pt - new SizeF(contentBounds.Location)) + new SizeF(ContentBoundsInDocument.Location);
			}

			return PointF.Empty;
		}
		#endregion

		//----------------------------------------------------------------------------
		public void ClearUnusedContentBounds()
		{
			// Strip below the used area down to the content height: with content 9 high and 6.5
			// used from y 0, this clears y 6.5 to 9 in white.
			RectangleF toClear = new RectangleF(_usedContentBoundsInDocument.Left, _usedContentBoundsInDocument.Bottom,
				_contentBoundsInDocument.Width, _contentBoundsInDocument.Height - _usedContentBoundsInDocument.Height);
			
			if (!toClear.IsEmpty)
			{
				using (Graphics g = CreateGraphics())
				{
					g.FillRectangle(Brushes.White, toClear);
				}
			}
		}

		//----------------------------------------------------------------------------
		public void ResetLocationInDocument(PointF newLocationInDocument)
		{
			// Order matters: SetSize picks the page height from the new location, then the used
			// area is emptied, then the content rectangle is placed at the new location.
			SetSize(newLocationInDocument);

			_usedContentBoundsInDocument = RectangleF.Empty;

			SetContentBoundsInDocument(newLocationInDocument);
		}

		//----------------------------------------------------------------------------
		public void ShrinkToFitUsedContentBounds()
		{
			// Height and content rectangle both lose the unused height, and the content size
			// becomes the used size; nothing changes unless the used height is smaller.
			float shrinkage = _contentBoundsInDocument.Height - _usedContentBoundsInDocument.Height;
			if (shrinkage > 0)
			{
				Height = Height - shrinkage;
				_contentBoundsInDocument = new RectangleF(_contentBoundsInDocument.Location, _usedContentBoundsInDocument.Size);
			}
		}

		//----------------------------------------------------------------------------
		protected override void ProcessHeightChange(float change)
		{
			// suppress base behavior
		}

		//----------------------------------------------------------------------------
		private Bitmap Image
		{
			get
			{
				if (_image == null)
				{
					CreateImage();
				}

				return _image;
			}
		}

		//----------------------------------------------------------------------------
		private void CreateImage()
		{
			if (Document != null)
			{
				if (_image != null)
				{
					_image.Dispose();
				}

				// Sized from ContentBounds: 6.5 by 9 units at 96 dpi gives a white bitmap of 624
				// by 864 pixels.
				Size size = GetDisplayUnitSize(ContentBounds.Size);
				_image = new Bitmap(size.Width, size.Height);
				using (Graphics g = Graphics.FromImage(_image))
				{
					g.Clear(Color.White);
				}
			}
		}


		//----------------------------------------------------------------------------
		private void DrawMargins(Graphics g)
		{
			GraphicsPath maskInside = new GraphicsPath();
			RectangleF topMargin = new RectangleF(Location.X, Location.Y,
						Width, Document.PageMargins.Top);
			RectangleF leftMargin = new RectangleF(Location.X, Location.Y + Document.PageMargins.Top,
				Document.PageMargins.Left, Height - Document.PageMargins.Top - Document.PageMargins.Bottom);
			RectangleF rightMargin = new RectangleF(Location.X + Width - Document.PageMargins.Right,
				Location.Y + Document.PageMargins.Top, Document.PageMargins.Right, Height - Document.PageMargins.Top - Document.PageMargins.Bottom);
			RectangleF bottomMargin = new RectangleF(Location.X, Location.Y + Height - Document.PageMargins.Bottom,
						Width, Document.PageMargins.Bottom);
			if(_usedInScrollLayout)
			{
				if(UsedContentBoundsInDocument.Location.IsEmpty == false)
				{
					//don't draw top margin
					maskInside.AddRectangles(new RectangleF[] {leftMargin,
						rightMargin, bottomMargin});
				}else
				{
					maskInside.AddRectangles(new RectangleF[] {leftMargin, topMargin,
						rightMargin, bottomMargin});
				}
			}else
			{
				//draw normally if not used in scroll layout
				maskInside.AddRectangles(new RectangleF[] {leftMargin, topMargin,
					rightMargin, bottomMargin});
			}
			g.FillPath(Brushes.White, maskInside);

			// Tweak for anti-aliasing bug
			RectangleF borderLayoutBounds = RectangleF.Inflate(ContentBounds, - 1 / _dpi.X, - 1 / _dpi.Y);
			// The rectangle is inset by one pixel and stroked two pixels wide in white; at 96 dpi
			// that is 1/96 and 2/96 units.
			g.DrawRectangle(new Pen(Color.White, 2/_dpi.X), borderLayoutBounds.X, borderLayoutBounds.Y, borderLayoutBounds.Width, borderLayoutBounds.Height);
		}

		//----------------------------------------------------------------------------
		private void DrawBorders(Graphics g)
		{
			GraphicsPath maskInside = new GraphicsPath();
			// Outlines the page with three fixed segments plus a closing one along y = Top; in a
			// scroll layout, that closing segment is left off for pages whose used content does
			// not start at the origin.
			PointF bottomLeft = new PointF (Left, Top);
			PointF topLeft = new PointF (Left, Bottom);
			PointF topRight = new PointF (Right, Bottom);
			PointF bottomRight = new PointF (Right, Top);
			maskInside.AddLine(bottomLeft, topLeft);
			maskInside.AddLine(topLeft, topRight);
			maskInside.AddLine(topRight, bottomRight);
            if(_usedInScrollLayout == false || UsedContentBoundsInDocument.Location.IsEmpty == true)
            {
				maskInside.AddLine(bottomRight, bottomLeft);
			}
			// Correct for line width
            using (Pen borderPen = new Pen(Color.Black, 0.25f / 24))
            {
                g.DrawPath(borderPen, maskInside);
            }

            GraphicsPath dropShadow = new GraphicsPath();

			// The shadow runs along the right and bottom edges, offset by 0.020833333 (1/48) and
			// 0.03125 (1/32) units, which is 2 and 3 pixels at 96 dpi.
			PointF newTopRight = new PointF(Right + 0.020833333f, Top + 0.03125f);
			PointF newBottomLeft = new PointF(Left + 0.03125f, Bottom + 0.020833333f);
			PointF newBottomRight = new PointF(Right + 0.020833333f, Bottom + 0.020833333f);

			dropShadow.AddLine(newTopRight, newBottomRight);
			dropShadow.AddLine(newBottomRight, newBottomLeft);

			Color darkAppWorkSpace = ControlPaint.Dark(SystemColors.AppWorkspace);
			Color shadowColor = Color.FromArgb(128, darkAppWorkSpace);

            using (Pen shadowPen = new Pen(shadowColor, 0.75f / 24))
				g.DrawPath(shadowPen, dropShadow);
		}

		//----------------------------------------------------------------------------
		private void SetSize(PointF locationInDocument)
		{
			// An empty location marks the first page, which keeps the full page height.
			if(_usedInScrollLayout && locationInDocument.IsEmpty == false)
			{
				//for scroll layout, don't add the PageMargins.Top to the size for every
				//page but the first because we don't want the margins between the pages
				Size = new SizeF(Document.PageSize.Width, Document.PageSize.Height - Document.PageMargins.Top);
			}else
			{
				Size = Document.PageSize;
			}
		}

		//----------------------------------------------------------------------------
		private void SetContentBoundsInDocument(PointF locationInDocument)
		{
			// Content size is the page size minus the margins: an 8.5 by 11 page with 1-unit
			// margins gives 6.5 by 9, even when a scroll layout has shortened the page itself.
			float width = Document.PageSize.Width - Document.PageMargins.Left - Document.PageMargins.Right;
			float height = Document.PageSize.Height - Document.PageMargins.Top - Document.PageMargins.Bottom;
			_contentBoundsInDocument = new RectangleF(locationInDocument, new SizeF(width, height));
		}

		//----------------------------------------------------------------------------
		#region Display Unit Conversions

		private Point GetDisplayUnitPoint(PointF pt)
		{ return new Point((int)Math.Ceiling(pt.X * _dpi.X), (int)Math.Ceiling(pt.Y * _dpi.Y)); }

		/// <summary>
		/// Both conversions multiply by dpi and round up, so any fraction of a pixel counts as a
		/// whole one: 0.01 units at 96 dpi is 0.96, which gives 1.
		/// </summary>
		private Size GetDisplayUnitSize(SizeF size)
		{ return new Size((int)Math.Ceiling(size.Width * _dpi.X), (int)Math.Ceiling(size.Height * _dpi.Y)); }

		#endregion
	}

}
