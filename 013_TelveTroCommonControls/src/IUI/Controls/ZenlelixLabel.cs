/*
 * Extends Label so it can fill its background with a two-color linear gradient and size itself to
 * its measured text when AutoSize is on. Text, font and AutoSize changes, and gaining a parent,
 * each re-measure the text through DoAutoSize. Alignment and AlignmentChanged report the item-list
 * alignment and take no part in the sizing or painting here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace TelveTro.Common.Controls.IUI.Controls
{
	public class ZenlelixLabel : System.Windows.Forms.Label, IItemListItem
	{
		private System.ComponentModel.Container components = null;
		private GradientStyle backGradientStyle;
		private ItemAlignmentStyle alignment;
		private System.Drawing.Color backColor2 = System.Drawing.SystemColors.Control;

		[DefaultValue(true)]
		public new bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
			}
		}

		/// <summary>
		/// The second color of the gradient if style other than none is used.
		/// </summary>
		[Category("Appearance")]
		[Description("The second background color used to draw a gradient.")]
		public Color BackColor2
		{
			get
			{
				return this.backColor2;
			}
			set
			{
				backColor2 = value;
				// Repainting is skipped when no gradient is drawn, because BackColor2 is then
				// unused.
				if (BackGradientStyle != GradientStyle.None)
					Invalidate();
			}
		}
		/// <summary>
		/// ShouldSerializeBackColor2 and ResetBackColor2 follow the WinForms designer pattern: the
		/// value is written to designer code, and offered for reset, only when it differs from
		/// SystemColors.Control.
		/// </summary>
		public bool ShouldSerializeBackColor2()
		{
			return backColor2 != SystemColors.Control;
		}
		public void ResetBackColor2()
		{
			backColor2 = SystemColors.Control;
		}

		/// <summary>
		/// The direction of the gradient.  If None, no gradient will be drawn.
		/// </summary>
		[DefaultValue(GradientStyle.None)]
		[Category("Appearance")]
		[Description("The direction of the gradient.")]
		public GradientStyle BackGradientStyle
		{
			get
			{
				return backGradientStyle;
			}
			set
			{
				backGradientStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates the alignment of the item in an item list.
		/// </summary>
		[DefaultValue(ItemAlignmentStyle.Default)]
		public ItemAlignmentStyle Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				alignment = value;
				if (AlignmentChanged != null)
					AlignmentChanged(this, new EventArgs());
			}
		}
		public event System.EventHandler AlignmentChanged;

		public ZenlelixLabel(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// InitializeComponent sets AutoSize before hooking AutoSizeChanged, so construction itself
		/// does not measure text; the first measurement comes with the first text, font or parent
		/// change.
		/// </summary>
		public ZenlelixLabel()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoSize = true;
			this.Size = new System.Drawing.Size(0, 16);
			this.FontChanged += new EventHandler(ZenlelixLabel_FontChanged);
			this.AutoSizeChanged += new EventHandler(ZenlelixLabel_AutoSizeChanged);
			this.TextChanged += new EventHandler(ZenlelixLabel_TextChanged);
			this.ParentChanged +=new EventHandler(ZenlelixLabel_ParentChanged);
		}

		/// <summary>
		/// GradientStyle.None and any unmatched value map to Horizontal; OnPaint calls this only
		/// when the style is not None.
		/// </summary>
		public LinearGradientMode GradientStyleToLinearGradientMode(GradientStyle style)
		{
			switch (style)
			{
				case GradientStyle.Horizontal:
					return LinearGradientMode.Horizontal;
				case GradientStyle.Vertical:
					return LinearGradientMode.Vertical;
				case GradientStyle.BackwardDiagonal:
					return LinearGradientMode.BackwardDiagonal;
				case GradientStyle.ForwardDiagonal:
					return LinearGradientMode.ForwardDiagonal;
			}
			return LinearGradientMode.Horizontal;
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			if (BackGradientStyle != GradientStyle.None)
			{
				Rectangle gradBounds = new Rectangle(0, 0, Width, Height);
				LinearGradientBrush brush = new LinearGradientBrush(gradBounds, BackColor, BackColor2, GradientStyleToLinearGradientMode(BackGradientStyle));
				// The gradient covers the whole client area before base.OnPaint runs, so the text
				// is drawn on top of it; the brush is disposed even if filling throws.
				try { e.Graphics.FillRectangle(brush, gradBounds); }
				finally { brush.Dispose(); }
			}
			base.OnPaint (e);
		}

		private void ZenlelixLabel_TextChanged(object sender, System.EventArgs e)
		{
			DoAutoSize();
		}

		private void ZenlelixLabel_FontChanged(object sender, System.EventArgs e)
		{
			DoAutoSize();
		}

		private void ZenlelixLabel_AutoSizeChanged(object sender, System.EventArgs e)
		{
			DoAutoSize();
		}

		private void ZenlelixLabel_ParentChanged(object sender, System.EventArgs e)
		{
			if (Parent != null)
				DoAutoSize();
		}

		private void DoAutoSize()
		{
			if (AutoSize)
			{
				// Reading Handle creates the window handle if it does not exist yet, so measuring
				// can force handle creation.
				Graphics g = Graphics.FromHwnd(Handle);
				SizeF textSize = g.MeasureString(Text, Font);
				g.Dispose();
				// to keep from the dinky ... issue
				textSize.Width = (int)textSize.Width + 1;
				textSize.Height = (int)textSize.Height + 1;
				Size = textSize.ToSize();
			}
		}
	}
}
