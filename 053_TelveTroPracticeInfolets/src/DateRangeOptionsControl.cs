/*
 * Wraps a single DateRangeControl that fills the whole user control, exposes it through
 * DateRangeControl and forwards translation to it; both share a 537-pixel width and zero margin.
 */
namespace TelveTro.Practice.Infolets
{
    public class DateRangeOptionsControl
         : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private TelveTro.Practice.Controls.DateRangeControl _dateRangeControl;

        public DateRangeOptionsControl()
        {
            InitializeComponent();
        }

        public TelveTro.Practice.Controls.DateRangeControl DateRangeControl
        {
            // Returns the inner control itself, so callers configure and read the range directly
            // on it.
            get { return _dateRangeControl; }
        }

        public void PerformTranslation()
        {
            _dateRangeControl.PerformTranslation();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._dateRangeControl = new TelveTro.Practice.Controls.DateRangeControl();
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeControl)).BeginInit();
            this.SuspendLayout();
            // 
            // _dateRangeControl
            // 
            this._dateRangeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateRangeControl.Location = new System.Drawing.Point(0, 0);
            this._dateRangeControl.Margin = new System.Windows.Forms.Padding(0);
            this._dateRangeControl.MinimumSize = new System.Drawing.Size(537, 21);
            this._dateRangeControl.Name = "_dateRangeControl";
            this._dateRangeControl.Size = new System.Drawing.Size(537, 27);
            this._dateRangeControl.TabIndex = 0;
            // 
            // DateRangeOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dateRangeControl);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DateRangeOptionsControl";
            this.Size = new System.Drawing.Size(537, 27);
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
