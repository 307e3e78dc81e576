/*
 * Holds the name and bounding rectangle of an element placed on a composed document and routes
 * every geometry change through one setter. Each property setter calls SetBounds with the part it
 * changes; SetBounds clamps negative sizes to zero and applies the change. If the rectangle
 * differs, it reports any height change to the subclass through ProcessHeightChange and asks the
 * owning document to repaint the new bounds. Subclasses supply the Document and the height-change
 * handling.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	public abstract class DocumentControlBase
	{
		private string _name;
		private RectangleF _bounds;

		public abstract IDocument Document { get; }

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Only Bounds carries the geometry in XML serialization; the XmlIgnore'd properties below
		/// read and write parts of it.
		/// </summary>
		public RectangleF Bounds
		{
			get { return _bounds; }
			set { SetBounds(value.X, value.Y, value.Width, value.Height, BoundsSpecified.All); }
		}

		[XmlIgnore]
		public float Top
		{
			get { return _bounds.Top; }
			set { SetBounds(_bounds.Left, value, _bounds.Width, _bounds.Height, BoundsSpecified.Y); }
		}

		[XmlIgnore]
		public float Left
		{
			get { return _bounds.Left; }
			set { SetBounds(value, _bounds.Y, _bounds.Width, _bounds.Height, BoundsSpecified.X); }
		}

		[XmlIgnore]
		public float Bottom
		{
			get { return _bounds.Bottom; }
			// Bottom and Right are set through the size: Y=10 and Bottom=40 give Height 30, while
			// Bottom=5 gives -5, which SetBounds clamps to 0.
			set { SetBounds(_bounds.X, _bounds.Y, _bounds.Width, value - _bounds.Y, BoundsSpecified.Height); }
		}

		[XmlIgnore]
		public float Right
		{
			get { return _bounds.Right; }
			set { SetBounds(_bounds.X, _bounds.Y, value - _bounds.X, _bounds.Height, BoundsSpecified.Width); }
		}

		[XmlIgnore]
		public float Height
		{
			get { return _bounds.Height; }
			set { SetBounds(_bounds.X, _bounds.Y, _bounds.Width, value, BoundsSpecified.Height); }
		}

		[XmlIgnore]
		public float Width
		{
			get { return _bounds.Width; }
			set { SetBounds(_bounds.X, _bounds.Y, value, _bounds.Height, BoundsSpecified.Width); }
		}

		[XmlIgnore]
		public PointF Location
		{
			get { return _bounds.Location; }
			set { SetBounds(value.X, value.Y, _bounds.Width, _bounds.Height, BoundsSpecified.Location); }
		}

		[XmlIgnore]
		public SizeF Size
		{
			get { return _bounds.Size; }
			set { SetBounds(_bounds.X, _bounds.Y, value.Width, value.Height, BoundsSpecified.Size); }
		}

		/// <summary>
		/// When false, bounds changes skip repainting but still report height changes.
		/// </summary>
		private bool _allowInvalidate = true;

		protected bool AllowInvalidate
		{
			get { return _allowInvalidate; }
			set { _allowInvalidate = value; }
		}

		protected abstract void ProcessHeightChange(float change);

		protected virtual void Invalidate()
		{
			if (AllowInvalidate && Document != null)
				Document.Invalidate(_bounds);
		}

		/// <summary>
		/// A change from zero height is not reported, so the first sizing of an empty element, e.g.
		/// 0 to 20, does not call ProcessHeightChange, while 20 to 35 reports +15.
		/// </summary>
		private void ProcessIfHeightChanged(float oldHeight, float newHeight)
		{
			var deltaHeight = newHeight - oldHeight;
			if (!(oldHeight.Equals(0.0f)) &&
				!(deltaHeight.Equals(0.0f)))
			{
				ProcessHeightChange(deltaHeight);
			}
		}

		/// <summary>
		/// Bypasses SetBounds, so no height change is reported and nothing is invalidated; with the
		/// zero-height rule, the next height set is not reported either.
		/// </summary>
		protected void ZeroHeight()
		{
			// do not use Height property, it'll apply the assumptions ["resizable height"]
			_bounds.Height = 0.0f;
		}

		private void SetBounds(float x, float y, float width, float height, BoundsSpecified boundsSpecified)
		{
			var oldRect = new RectangleF(_bounds.Location, _bounds.Size);

			if(height < 0.0f)
				height = 0.0f;
			if (width < 0.0f)
				width = 0.0f;

			switch (boundsSpecified)
			{
				case BoundsSpecified.All:
					_bounds = new RectangleF(x, y, width, height);
					break;
				case BoundsSpecified.Size:
					_bounds.Size = new SizeF(width, height);
					break;
				case BoundsSpecified.Width:
					_bounds.Width = width;
					break;
				case BoundsSpecified.Height:
					_bounds.Height = height;
					break;
				case BoundsSpecified.Location:
					_bounds.Location = new PointF(x, y);
					break;
				case BoundsSpecified.X:
					_bounds.Location = new PointF(x, _bounds.Y);
					break;
				case BoundsSpecified.Y:
					_bounds.Location = new PointF(_bounds.X, y);
					break;
			}

			// Only a real change triggers work; setting the same value again does nothing.
			if (!oldRect.X.Equals(_bounds.X) ||
				!oldRect.Y.Equals(_bounds.Y) ||
					!oldRect.Width.Equals(_bounds.Width) ||
						!oldRect.Height.Equals(_bounds.Height))
			{
				// The clamped requested height equals the new height whenever the height is set,
				// and the unchanged height for the other cases, so only real height changes give a
				// non-zero delta.
				ProcessIfHeightChanged(oldRect.Height, height);
				Invalidate();
			}
		}

		/// <summary>
		/// None matches no case in SetBounds, so it would leave the bounds unchanged.
		/// </summary>
		private enum BoundsSpecified
		{
			All = 0,
			Height = 1,
			Location = 2,
			None = 3,
			Size = 4,
			Width = 5,
			X = 6,
			Y = 7,
		}
	}	
}
