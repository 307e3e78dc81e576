/*
 * Draws an eight-dot busy ring into a new 30×30 bitmap for each frame and shows it in a docked
 * PictureBox. A 100 ms timer advances which dot is dark, so one full turn takes about 800 ms. The
 * timer runs only while the control is visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.ProgressDialog
{
	/// <summary>
	/// A small busy animation: a ring of dots drawn into the PictureBox named "_pictureBox" (callers
	/// copy its Image), one dot lit after another while the control is visible.
	/// </summary>
	public class Throbber : UserControl
	{
		private const int Dots = 8;
		private readonly PictureBox _pictureBox = new PictureBox { Name = "_pictureBox", Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage };
		private readonly Timer _timer = new Timer { Interval = 100 };
		private int _step;

		public Throbber()
		{
			Size = new Size(30, 30);
			Controls.Add(_pictureBox);
			_timer.Tick += (s, e) => { _step = (_step + 1) % Dots; DrawFrame(); };
			DrawFrame();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			_timer.Enabled = Visible;
		}

		private void DrawFrame()
		{
			var image = new Bitmap(30, 30);
			using (var g = Graphics.FromImage(image))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				for (var i = 0; i < Dots; i++)
				{
					// Dot i sits on a radius-10 circle around (15, 15). Because y points down, i =
					// 2 gives (15, 25), the bottom dot, so the dark dot moves clockwise.
					var angle = 2 * Math.PI * i / Dots;
					var x = 15 + (float)(10 * Math.Cos(angle));
					var y = 15 + (float)(10 * Math.Sin(angle));
					using (var brush = new SolidBrush(i == _step ? Color.DimGray : Color.LightGray))
						g.FillEllipse(brush, x - 3, y - 3, 6, 6);
				}
			}
			// The new bitmap is assigned before the old one is disposed, so the PictureBox never
			// shows a disposed image.
			var old = _pictureBox.Image;
			_pictureBox.Image = image;
			old?.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_timer.Dispose();
				_pictureBox.Image?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
