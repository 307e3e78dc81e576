/*
 * A dialog that holds a single CheckSelectionScreen filling its client area and exposes it through
 * CheckSelectionScreen so callers can set data before showing it. The constructor builds the
 * controls and then forwards the form's Closing event to the screen. PerformTranslation sets the
 * caption and raises the form's minimum width so the screen's own minimum width fits inside the
 * client area.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    [NoZenlelixHelp("Handled by Screen")]
    public class CheckSelectionForm : JalsaLiaForm
    {
        private CheckSelectionScreen _appliedAmountsScreen;
        private Container components;

        public CheckSelectionForm()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Must follow InitializeComponent, since the screen field is null until that call
            // creates it.
            Closing += _appliedAmountsScreen.ParentFormClosing;
        }
        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = Strings.CheckSelectionScreen_ACHCheckSelection;
            // Size.Width minus ClientSize.Width is the width of the frame around the client area;
            // a screen minimum of 500 with Size 551 and ClientSize 535 gives 516. The checked
            // block throws OverflowException instead of wrapping.
            int sizeWidth = checked(_appliedAmountsScreen.MinimumSize.Width + Size.Width - ClientSize.Width);
            // Only the width changes; the minimum height set in InitializeComponent is kept.
            MinimumSize = new Size(sizeWidth, MinimumSize.Height);
        }
        public CheckSelectionScreen CheckSelectionScreen { get { return _appliedAmountsScreen; } }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void InitializeComponent()
        {
            _appliedAmountsScreen = new CheckSelectionScreen { BackColor = SystemColors.Control, Dock = DockStyle.Fill, Location = new Point(0, 0), Name = "_appliedAmountsScreen", Size = new Size(535, 382), TabIndex = 0 };
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(535, 382);
            Controls.Add(_appliedAmountsScreen);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(0, 420);
            Name = "CheckSelectionForm";
            StartPosition = FormStartPosition.CenterParent;
            Controls.SetChildIndex(_appliedAmountsScreen, 0);
            ResumeLayout(false);
        }
        #endregion Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
