/*
 * A WinForms user control that holds one button filling the control. The button shows an "on" or
 * "off" icon according to Recurring. Clicks are passed outward through OnButtonClick. The tooltip
 * text is applied only when PerformTranslation runs. Both icons are loaded once in the
 * constructor, after the designer code has created the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Practice.Images;
using DefaultValueAttribute = System.ComponentModel.DefaultValueAttribute;
using Form = System.Windows.Forms.Form;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public class ScheduleItemRecurrenceButton : UserControl, ITranslator, IScheduleItemRecurrenceButton
    {
        #region Fields

        /// <summary>
        /// Loaded once and swapped in by the Recurring setter; they are not reloaded per toggle.
        /// </summary>
        private readonly Image _imageOff;
        private readonly Image _imageOn;
        private bool _recurring;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _recurrenceButton;
        private System.Windows.Forms.ToolTip _toolTip;
        /// <summary>
        /// Raised with the inner button, not this control, as sender.
        /// </summary>
        public event EventHandler<EventArgs> OnButtonClick;

        #endregion

        #region Constructors

        public ScheduleItemRecurrenceButton()
        {
            InitializeComponent();
            // Must run after InitializeComponent, since the button has to exist before its Image
            // can be set.
            _imageOff = Loader.LoadImage("recurrence-off24", ImageTypes.SmallIcon);
            _imageOn = Loader.LoadImage("recurrence-on24", ImageTypes.SmallIcon);
            // Starts on the "off" icon to match Recurring's default of false.
            _recurrenceButton.Image = _imageOff;
        }

        #endregion

        #region Properties

        [DefaultValue(false)]
        public bool Recurring
        {
            get => _recurring;
            // Only the flag and the icon change; setting the property does not raise
            // OnButtonClick.
            set
            {
                _recurring = value;
                _recurrenceButton.Image = (_recurring) ? _imageOn : _imageOff;
            }
        }

        #endregion

        #region Methods

        private void _recurrenceButton_Click(object sender, EventArgs e)
        {
            // The null check lets clicks happen safely when no handler is attached.
            if (OnButtonClick != null)
                OnButtonClick(sender, e);
        }

        public void PerformTranslation()
        {
            // Until this runs, the button has no tooltip text, because the designer code sets
            // none.
            _toolTip.SetToolTip(_recurrenceButton, SetupStrings.ScheduleItemRecurrenceButton_RecurrenceButtonToolTipText);
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the tooltip, so disposing it releases the tooltip as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._recurrenceButton = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _recurrenceButton
            // 
            this._recurrenceButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._recurrenceButton.ImageKey = "recurrence-off24.png";
            this._recurrenceButton.Location = new System.Drawing.Point(0, 0);
            this._recurrenceButton.Margin = new System.Windows.Forms.Padding(0);
            this._recurrenceButton.Name = "_recurrenceButton";
            this._recurrenceButton.Size = new System.Drawing.Size(54, 48);
            this._recurrenceButton.TabIndex = 0;
            this._recurrenceButton.UseVisualStyleBackColor = true;
            this._recurrenceButton.Click += new System.EventHandler(this._recurrenceButton_Click);
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 5000;
            this._toolTip.InitialDelay = 500;
            this._toolTip.ReshowDelay = 500;
            // 
            // ScheduleItemRecurrenceButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._recurrenceButton);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ScheduleItemRecurrenceButton";
            this.Size = new System.Drawing.Size(54, 48);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Explicit implementation so the presenter can reach the hosting form through the
        /// interface.
        /// </summary>
        Form IScheduleItemRecurrenceButton.FindForm()
        {
            return this.FindForm();
        }
        #endregion
    }
}
