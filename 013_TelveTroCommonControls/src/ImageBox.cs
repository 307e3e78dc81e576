using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
	/// <summary>
	/// Control that keeps its picture box centred and sized to the image's aspect ratio.
	/// </summary>
	public class ImageBox : UserControl
	{
		private AutoPictureBox _pictureBox;

		private System.ComponentModel.Container components;

		public ImageBox()
		{
			InitializeComponent();
		}

        private void InitializeComponent()
        {
            this._pictureBox = new TelveTro.Common.Controls.AutoPictureBox();
            this.SuspendLayout();
            // 
            // _pictureBox
            // 
            this._pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureBox.Location = new System.Drawing.Point(0, 0);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(114, 146);
            this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._pictureBox.TabIndex = 0;
            this._pictureBox.TabStop = false;
            this._pictureBox.Click += new System.EventHandler(this._pictureBox_Click);
            // 
            // ImageBox
            // 
            this.Controls.Add(this._pictureBox);
            this.Name = "ImageBox";
            this.Size = new System.Drawing.Size(112, 144);
            this.ResumeLayout(false);

        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            //adjust the picture so it has the same aspect as the original image
            ResizePicture();
        }

        /// <summary>
        /// Setting a new image fits the picture box again.
        /// </summary>
        public Image Image { get { return _pictureBox.Image; } set { _pictureBox.Image = value; ResizePicture(); } }

        public BorderStyle BorderStyle { get { return _pictureBox.BorderStyle; } set { _pictureBox.BorderStyle = value; } }

        //picture should always be the same aspect ratio as the original image
        private void ResizePicture()
        {
            // Without an image, the picture box fills the control.
            if (_pictureBox.Image == null)
            {
                _pictureBox.Bounds = new Rectangle(0, 0, Size.Width, Size.Height);
                return;
            }
            // Both candidate sizes are computed and the one that fits is kept, using integer
            // division. For example, a 120x90 box and a 400x200 image give newWidth 180, which is
            // too wide. That yields 120x60 at (0,15).
            int newWidth = Size.Height * _pictureBox.Image.Width / _pictureBox.Image.Height;
            int newHeight = Size.Width * _pictureBox.Image.Height / _pictureBox.Image.Width;
            //this conditional fixed a bug where the image wasn't anchored correctly in the box. Not sure why this wasn't the default case, since it was this
            //way originally, but my original image aspect ratio is 4:3, which apparently is the aspect ratio of the imagebox, so the the conditional was getting
            //flipped over so I changes the default and else as outlined below, I'm putting in the comments in case we need to revert back at a later date.
            if (newWidth <= Size.Width)
            {
                newHeight = Size.Height;
            }
            else
            {
                newWidth = Size.Width;
            }
            _pictureBox.Bounds = new Rectangle((Size.Width - newWidth) / 2, (Size.Height - newHeight) / 2, newWidth, newHeight);
        }

        /// <summary>
        /// Forwards the picture box click so it raises this control's Click.
        /// </summary>
        private void _pictureBox_Click(object sender, System.EventArgs e)
        {
            OnClick(e);
        }
    }
}
