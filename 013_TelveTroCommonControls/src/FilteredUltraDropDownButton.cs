/*
 * Customizes how the Infragistics split drop-down button paints by installing a private draw
 * filter that repaints both split parts right after their back color. When the button is neither
 * dropped down nor hovered, the filter draws the parts in the XPThemes toolbar button style.
 * SimulateUltraButton is optional and turns on a second layer: gradient highlights and outer
 * borders so the two parts look like one framed button. It also nudges Top and Height whenever
 * themes switch on or off. Call it once the control has its final position, since it records Top
 * and Height as the baseline for those nudges.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;

namespace TelveTro.Common.Controls
{
    public class FilteredUltraDropDownButton : UltraDropDownButton
    {
        /// <summary>
        /// Top as recorded by SimulateUltraButton; theme changes offset from this baseline rather
        /// than from the current Top, so repeated theme switches do not pile up shifts.
        /// </summary>
        private int _originalTop;
        /// <summary>
        /// Height baseline recorded by SimulateUltraButton, used the same way as _originalTop.
        /// </summary>
        private int _originalHeight;
        /// <summary>
        /// One filter per button; the outer class switches simulation on through the filter's
        /// internal flag.
        /// </summary>
        private readonly DropdownButtonDrawFilter _dropdownButtonDrawFilter = new DropdownButtonDrawFilter();

        /// <summary>Initializes a new instance of an UltraDropDownButton</summary>
        public FilteredUltraDropDownButton()
        {
            // Every paint passes through the filter from construction on, but the simulated look
            // stays off until SimulateUltraButton sets the flag.
            DrawFilter = _dropdownButtonDrawFilter;
        }

        /// <summary>
        /// Records the baseline, applies the offset for the current theme at once, then subscribes
        /// so later switches reapply it. Example: Top 10 and Height 24 become 11 and 22 while
        /// themes are active, and return to 10 and 24 when they are turned off.
        /// </summary>
        public void SimulateUltraButton()
        {
            _originalTop = Top;
            _originalHeight = Height;

            XPThemes_ThemeChanged(this, new EventArgs());
            XPThemes.ThemeChanged += XPThemes_ThemeChanged;

            // This flag also tells Dispose whether there is a ThemeChanged subscription to remove.
            _dropdownButtonDrawFilter._simulateUltraButton = true;
        }

        protected override void Dispose(bool disposing)
        {
            // ThemeChanged is reached through the type, so it is static and its handler keeps this
            // control reachable until it is removed here.
            if (disposing && _dropdownButtonDrawFilter._simulateUltraButton) XPThemes.ThemeChanged -= XPThemes_ThemeChanged;

            base.Dispose(disposing);
        }

        private void XPThemes_ThemeChanged(object sender, EventArgs e)
        {
            bool themesActive = XPThemes.IsThemeActive;
            Top = _originalTop + (themesActive ? 1 : 0);
            Height = _originalHeight - (themesActive ? 2 : 0);
        }

        /// <summary>
        /// Paints the split parts on top of their back color and then lets normal drawing continue.
        /// </summary>
        private class DropdownButtonDrawFilter : IUIElementDrawFilter
        {
            /// <summary>
            /// Off by default; only the outer SimulateUltraButton sets it.
            /// </summary>
            internal bool _simulateUltraButton = false;

            /// <summary>
            /// Only the main split part and the drop-down part ask for the AfterDrawBackColor
            /// phase; every other element draws without the filter.
            /// </summary>
            public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
            {
                if (drawParams.Element is Infragistics.Win.Misc.SplitButtonUIElement
                    || drawParams.Element is SplitButtonDropDownUIElement)
                {
                    return DrawPhase.AfterDrawBackColor;
                }

                return DrawPhase.None;
            }

            /// <summary>
            /// Returns false in every case so that the default drawing still runs after the custom
            /// painting.
            /// </summary>
            public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
            {
                // The only phase GetPhasesToFilter requests, so other phases pass straight
                // through.
                if (DrawPhase.AfterDrawBackColor == drawPhase)
                {
                    ButtonUIElementBase button = drawParams.Element as ButtonUIElementBase;
                    if (null != button)
                    {
                        UltraDropDownButton owner = button.Control as UltraDropDownButton;

                        // In Split style the two parts act as separate buttons; in other styles
                        // the whole element is treated as one toolbar button.
                        bool splitButtonDropDownRight = (owner.Style == SplitButtonDisplayStyle.Split);

                        // A local copy; adding HotTracked below changes only what is passed to the
                        // themed draw, not the element's own state.
                        UIElementButtonState state = button.ButtonState;

                        //Make minor changes if we are not dropping down and not mouse over
                        if (!owner.IsDroppedDown
                            && !button.IsMouseOver)
                        {
                            bool drawButton = true;

                            if (splitButtonDropDownRight)
                            {
                                //If only one of the two parts of the split button is pressed, add a flag to the hot state to force a draw in "raised" state
                                ButtonUIElementBase siblingButton = drawParams.Element.Parent.GetDescendant((drawParams.Element is SplitButtonUIElement) ?
                                                                                                             typeof(SplitButtonDropDownUIElement) :
                                                                                                             typeof(SplitButtonUIElement)) as ButtonUIElementBase;

                                // With neither part pressed, HotTracked makes the themed draw show
                                // a raised button. If either part is pressed, the themed draw is
                                // skipped.
                                if (!button.IsMouseDown && !siblingButton.IsMouseDown)
                                {
                                    state |= UIElementButtonState.HotTracked;
                                }
                                else
                                {
                                    drawButton = false;
                                }
                            }

                            // The second argument is true for a non-split button and for the
                            // drop-down part of a split button, and false for the main part of a
                            // split button.
                            if (drawButton)
                            {
                                //Have XPThemes draw the button style
                                XPThemes.ToolBar.DrawToolbarButton(splitButtonDropDownRight,
                                                                   !splitButtonDropDownRight || (drawParams.Element is SplitButtonDropDownUIElement),
                                                                   state,
                                                                   ref drawParams,
                                                                   drawParams.Element.Rect,
                                                                   drawParams.InvalidRect);
                            }
                        }

                        // Runs for every filtered element, hovered or not, so the simulated look
                        // is painted over whatever was drawn above.
                        SimulateUltraButton(ref drawParams, button);
                    }
                }

                // False keeps the default drawing for this phase.
                return false;
            }


            /// <summary>
            /// When the flag is set and either part is enabled, the main part gets a gradient while
            /// either part is hovered or pressed, or a lighter gradient while either part has
            /// focus. Both parts then draw their top, bottom and outer-side borders.
            /// </summary>
            private void SimulateUltraButton(ref UIElementDrawParams drawParams, ButtonUIElementBase buttonElement)
            {
                if (_simulateUltraButton)
                {
                    bool isDropDownSide = buttonElement is SplitButtonDropDownUIElement;
                    ButtonUIElementBase siblingButton = drawParams.Element.Parent.GetDescendant(isDropDownSide
                            ? typeof(Infragistics.Win.Misc.SplitButtonUIElement)
                            : typeof(SplitButtonDropDownUIElement)) as ButtonUIElementBase;
                    var thisControl = buttonElement.Control;
                    var siblingControl = siblingButton.Control;
                    // If both parts are disabled, nothing is added to the default drawing.
                    if ((thisControl.Enabled || siblingControl.Enabled))
                    {
                        // Highlights go only on the main part; the drop-down side gets just its
                        // borders.
                        if (!isDropDownSide)
                        {
                            if (buttonElement.IsMouseOver ||
                                siblingButton.IsMouseOver ||
                                buttonElement.IsMouseDownAndOver ||
                                siblingButton.IsMouseDownAndOver)
                            {
                                // Draw the same gradient used by Office 2003 menus
                                DrawHighlightRectangles(ref drawParams, Office2003Colors.OutlookNavPaneSelectedGroupHeaderGradientLight,
                                                        Office2003Colors.OutlookNavPaneSelectedGroupHeaderGradientDark);
                            }
                            else if (thisControl.Focused || siblingControl.Focused)
                            {
                                // Draw the same gradient used by Office 2003 menu strip
                                DrawHighlightRectangles(ref drawParams, Office2003Colors.MainMenuBarGradientLight,
                                                        Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight);
                            }
                        }

                        // Each part draws its top and bottom border plus its outer side
                        // (the right one for the drop down button, the left one for the other button).
                        Border3DSide borders = Border3DSide.Top | Border3DSide.Bottom | (isDropDownSide ? Border3DSide.Right : Border3DSide.Left);

                        // Set the color of the border
                        drawParams.AppearanceData.BorderColor = Office2003Colors.OutlookNavPaneBorder;

                        // Use the UIElementBorderStyle.Raised style to support the drawing
                        // of the 3D sides represented by the Border3DSide enum.
                        drawParams.DrawBorders(UIElementBorderStyle.Raised, borders);
                    }
                }
            }

            /// <summary>
            /// Paints a gradient inset 1 px on each side, then a solid ControlLight fill inset 3
            /// px, leaving a 2 px gradient ring around the button.
            /// </summary>
            private static void DrawHighlightRectangles(ref UIElementDrawParams drawParams, Color backColor, Color backColor2)
            {
                // Draw a border rectangle with a Gradient
                DrawRectangle(ref drawParams, backColor, backColor2, GradientStyle.Vertical, 2);

                // Draw a solid color border
                DrawRectangle(ref drawParams, SystemColors.ControlLight, SystemColors.ControlLight, GradientStyle.Default, 6);
            }

            /// <summary>
            /// adjustSize is the total shrink, split evenly between the two sides. Example: Rect
            /// (0,0,80,24) with adjustSize 2 gives (1,1,78,22), and with 6 gives (3,3,74,18).
            /// </summary>
            private static void DrawRectangle(ref UIElementDrawParams drawParams, Color backColor, Color backColor2, GradientStyle gradientStyle, int adjustSize)
            {
                // Use the provide colors to background gradient of the button rectangle.
                drawParams.AppearanceData.BackColor = backColor;
                // These writes go into drawParams by reference, so the later steps in the same
                // DrawElement, such as DrawBorders, see the changed appearance.
                drawParams.AppearanceData.BackColor2 = backColor2;
                drawParams.AppearanceData.BackGradientStyle = gradientStyle;

                Rectangle buttonRect = new Rectangle(
                    drawParams.Element.Rect.X + (adjustSize / 2),
                    drawParams.Element.Rect.Y + (adjustSize / 2),
                    drawParams.Element.Rect.Width - adjustSize,
                    drawParams.Element.Rect.Height - adjustSize);

                // Draw the back color using the modified appearance.
                drawParams.DrawBackColor(ref drawParams.AppearanceData, buttonRect, drawParams.Element.Rect, true);
            }
        }
    }
}
