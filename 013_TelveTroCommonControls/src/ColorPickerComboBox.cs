/*
 * Shows named colors in a drop-down list, each item drawn as a bordered swatch followed by the
 * color name. The items are plain color-name strings: FillList builds them from ColorSet when
 * EndInit runs, OnDrawItem turns each string back into a Color to paint it, and SelectedColor
 * converts the selected string the same way. The list is built only in EndInit, so ColorSet must
 * be set before that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// This control derives from combo box, and displays color items based on the passed in
    /// ColorSetStyle. 
    /// </summary>
    public class ColorPickerComboBox : ComboBox, ISupportInitialize
    {

        #region Constants
        /// <summary>
        /// Item layout in pixels: the swatch sits 4 from the left and 2 below the item top and is
        /// 23 wide, and the text starts at 4 + 23 + 2 = 29.
        /// </summary>
        private const int RECTCOLOR_LEFT = 4;
        private const int RECTCOLOR_TOP = 2;
        private const int RECTCOLOR_WIDTH = 23;
        private const int RECTTEXT_MARGIN = 2;
        private const int RECTTEXT_LEFT = RECTCOLOR_LEFT + RECTCOLOR_WIDTH + RECTTEXT_MARGIN;
        #endregion

        #region Fields
        private System.ComponentModel.Container components;
        /// <summary>
        /// Read only by FillList, so setting it after EndInit changes nothing on screen until the
        /// list is rebuilt.
        /// </summary>
        private ColorSetStyle colorSet;

        #endregion

        #region Proties
        [Category("Colors")]
        [Description("The color set to show in the combo box.")]
        [DefaultValue(ColorSetStyle.AllWebColors)]
        public ColorSetStyle ColorSet {
            get { return this.colorSet; }
            set { this.colorSet = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Color SelectedColor
        {
            // Converts the selected name string back to a Color; with nothing selected it returns
            // Color.Empty instead of casting a null item.
            get
            {
                if (SelectedItem == null)
                {
                    return System.Drawing.Color.Empty;
                }

                return Color.FromName((string)SelectedItem);
            }
            set
            {
                // Selects the item whose text equals the color's Name, so a color built from ARGB
                // values, whose Name is a hex string, matches none of the listed names.
                SelectedItem = value.Name;
            }
        }
        #endregion

        #region Construction
        public ColorPickerComboBox (System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();

        }

        public ColorPickerComboBox() {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();
        }

        /// <summary>
        /// OwnerDrawFixed routes every item's painting through OnDrawItem, and DropDownList limits
        /// the selection to the list's name strings.
        /// </summary>
        private void InitializeComponent() {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        #endregion

        #region Interface Implementations
        public void BeginInit()
        {
            return;
        }
        /// <summary>
        /// The list is filled here and not in the constructor, so designer-set properties such as
        /// ColorSet are already applied when FillList reads them.
        /// </summary>
        public void EndInit()
        {
            FillList();
        }
        #endregion

        #region Overridden Method
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            Color col = Color.Empty;
            int cleft = RECTCOLOR_LEFT;

            // The background is drawn for every state, including combined states such as Selected
            // with Focus.
            e.DrawBackground();

            // Only try to fill the rectangle if there is an item to draw
            if (e.Index == -1)
            {
                // Index -1 means there is no item to paint, so only the background is drawn.
                base.OnDrawItem(e);
                return;
            }

            // Fill the color rectangle
            col = Color.FromName ((string)Items[e.Index]);
            // The swatch leaves 2 pixels above and below: with ItemHeight 16 it is 16 - 4 = 12
            // pixels tall.
            g.FillRectangle(
                new SolidBrush(col), cleft,
                e.Bounds.Top+RECTCOLOR_TOP, RECTCOLOR_WIDTH, this.ItemHeight-(2*RECTCOLOR_TOP));

            // Draw our own border around this rectangle
            g.DrawRectangle (
                Pens.Black, cleft, e.Bounds.Top+RECTCOLOR_TOP, RECTCOLOR_WIDTH, this.ItemHeight-(2*RECTCOLOR_TOP));

            // Now draw the text
            g.DrawString(col.Name, e.Font, new SolidBrush(base.ForeColor),
                new Rectangle(RECTTEXT_LEFT, e.Bounds.Top+( RECTTEXT_MARGIN/2), e.Bounds.Width-RECTTEXT_LEFT, ItemHeight));
            base.OnDrawItem(e);
        }
        #endregion

        #region Disposal (and finalization)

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

        #endregion
        #region Support Methods
        private void FillList()
        {
            // When that environment flag is true the list is left exactly as it was, even if
            // empty.
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }
            // Clearing first makes repeated EndInit calls rebuild the list instead of appending
            // duplicates.
            Items.Clear();

            switch (this.ColorSet)
            {
                case ColorSetStyle.AllWebColors:
                    Array all = Enum.GetNames (typeof(KnownColor));
                    Array webOnly = Array.CreateInstance (typeof (String), all.Length-27); // Total colors - 27 non-standard

                    Array.Copy (all, 27, webOnly, 0, webOnly.Length); // Copy only standard colors
                    // After the first 27 names in enum order are skipped, any name that still
                    // resolves to a system color is dropped as well.
                    webOnly = webOnly.Cast<string>().Where(n => !Color.FromName(n).IsSystemColor).ToArray();
                    // Sorting by hue groups similar colors together in the drop-down instead of
                    // keeping the enum's declaration order.
                    Array.Sort (webOnly, new ColorSortByHSB());

                    for (int i=0; i<webOnly.Length; i++)
                    {
                        this.Items.Add (webOnly.GetValue(i));
                    }
                    break;
                case ColorSetStyle.Standard16Colors:
                    this.Items.AddRange (new object[] {
                    "Black", "Maroon", "Green", "Olive", "Navy", "Purple", "Teal", "Gray",
                    "Silver", "Red", "Lime", "Yellow", "Blue", "Fuchsia", "Aqua", "White"});
                    break;
                default:
                    // Any ColorSet value other than the two handled cases throws here, leaving the
                    // list empty.
                    throw new NotImplementedException();

            }
            // Both handled cases add at least one name, so selecting index 0 leaves SelectedColor
            // non-empty right after filling.
            this.SelectedIndex = 0;
        }
        #endregion

        #region Helper Classes

        /// <summary>
        /// Compares two color-name strings by hue, then saturation, then brightness, each
        /// ascending. Example: Red has hue 0 and Green hue 120, so Red comes first; a gray has hue
        /// 0 and saturation 0, so it sorts before Red.
        /// </summary>
        internal class ColorSortByHSB : IComparer
        {

            #region IComparer Members

            public int Compare(object x, object y)
            {
                if (y.Equals(x))
                    return 0;

                Color xcolor = Color.FromName((string)x);
                Color ycolor = Color.FromName((string)y);

                float h1, h2;

                float s1 = xcolor.GetSaturation();
                float s2 = ycolor.GetSaturation();

                h1 = xcolor.GetHue();
                h2 = ycolor.GetHue();

                float b1 = xcolor.GetBrightness();
                float b2 = ycolor.GetBrightness();

                if (h1 < h2)
                    return -1;
                if (h1 > h2)
                    return +1;

                if (s1 < s2)
                    return -1;
                if (s1 > s2)
                    return +1;

                if (b1 < b2)
                    return -1;
                if (b1 > b2)
                    return +1;

                return 0;
            }


            #endregion
        }
        #endregion
    }
}
