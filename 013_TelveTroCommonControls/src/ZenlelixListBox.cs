/*
 * A ListBox that paints its own items, so that odd-indexed rows can take the Control system color
 * when AlternatingBackColors is on. The constructor switches to owner-drawn fixed mode. OnDrawItem
 * then picks the colors: selection highlight first, then alternation, then grey text when
 * disabled. It fills the row, draws the item's ToString text with optional tab stops, and adds the
 * focus rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace TelveTro.Common.Controls
{
    public class ZenlelixListBox : ListBox
    {
        private bool alternatingBackColors = true;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        [Category("Appearance"),DefaultValue(true), Description("Indicates whether we will show alternating BackColors in the listbox.")]
        public bool AlternatingBackColors
        {
            get { return alternatingBackColors; }
            set { alternatingBackColors = value; }
        }

        /// <summary>
        /// Hides the base DrawMode only to declare OwnerDrawFixed as its designer default, matching
        /// what InitializeComponent sets. Get and set still go to the base.
        /// </summary>
        [DefaultValue(DrawMode.OwnerDrawFixed)]
        public new DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set { base.DrawMode = value; }
        }

        public ZenlelixListBox(IContainer container)        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        public ZenlelixListBox()
        {         

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Custom Code
        
        private void InitializeComponent()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem( System.Windows.Forms.DrawItemEventArgs e ) 
        {
            Color backColor = this.BackColor;
            Color foreColor = this.ForeColor;

            e.DrawBackground();

            // Index -1 comes when there is no item to draw. Both this and an index past the end
            // get only the background, which keeps the Items lookup below in range for these
            // cases.
            if (e.Index >= this.Items.Count || e.Index == -1) {
                base.OnDrawItem(e);
                return ;
            }

            // Selection wins over alternation, so a selected odd row shows the highlight colors.
            // With SelectionMode.None the selected state is ignored.
            if (this.SelectionMode != SelectionMode.None && (e.State & DrawItemState.Selected) == DrawItemState.Selected ) 
            {
                backColor = SystemColors.Highlight;
                foreColor = SystemColors.HighlightText;
            } 
            else if (e.Index % 2 == 1 && this.AlternatingBackColors) 
            {
                backColor = SystemColors.Control;
            }

            if (!this.Enabled) 
            {
                foreColor = SystemColors.GrayText;
            }

            StringFormat stringFormat = new StringFormat();
            try
            {
                if (UseTabStops)
                {
                    // Tab stops scale with the font height. For a font 13 pixels high, tabWidth is
                    // 46.8. The remainder of -15 has a magnitude below that, so the first stop is
                    // 31.8 and the other 14 stops are 46.8 each.
                    float tabWidth = 3.60F * this.Font.Height;
                    float tab = 0.0F;
                    float[] tabStops = new float[15];

                    float remainder = -15.0F;
                    for(int i=1 ; i<tabStops.Length; i++)
                        tabStops[i] = tabWidth;
                        
                    if (Math.Abs(remainder) < tabWidth)
                        tabStops[0] = tabWidth + remainder;
                    else
                        tabStops[0] = tabWidth;

                    stringFormat.SetTabStops(tab, tabStops);
                }

                if (this.RightToLeft == RightToLeft.Yes) 
                    stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                stringFormat.FormatFlags |= StringFormatFlags.NoWrap;

                // Filling with the chosen color paints over the default background drawn above, so
                // the alternation and highlight colors show.
                using (Brush brush = new SolidBrush(backColor))
                {
                    e.Graphics.FillRectangle(brush , e.Bounds);
                }

                using (Brush brush = new SolidBrush(foreColor))
                {
                    e.Graphics.DrawString(this.Items[e.Index].ToString(), this.Font, brush, e.Bounds, stringFormat);
                }
            }
            finally
            {
                stringFormat.Dispose();
            }

            // The focus rectangle is drawn only when the item has focus and the system is not
            // asking to hide focus cues.
            if ((e.State & DrawItemState.Focus) == DrawItemState.Focus && (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect) 
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds, foreColor, backColor);
            }

            base.OnDrawItem(e);
        }
        #endregion
    }
}
