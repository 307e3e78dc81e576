/*
 * Custom drawing for Infragistics split and dropdown buttons. GetPhasesToFilter asks for a
 * callback after the borders of both split parts and after the pre-appearance text of
 * image-and-text text elements. DrawElement suppresses that text by returning true. After the
 * borders it paints the button again: toolbar style with a forced mouse-over state for the
 * Standard style, or otherwise a push button with the control's text on top.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using static Infragistics.Win.XPThemes;

namespace TelveTro.Common.Controls.Grid
{
	internal class DropdownButtonDrawFilter : IUIElementDrawFilter
	{
		public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
		{
			if (drawParams.Element is SplitButtonUIElement || drawParams.Element is SplitButtonDropDownUIElement)
			{
				return DrawPhase.AfterDrawBorders;
			}
			if (drawParams.Element is ImageAndTextUIElement.ImageAndTextDependentTextUIElement)
			{
				return DrawPhase.AfterDrawPreAppearanceText;
			}
			return DrawPhase.None;
		}

		public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
		{
			if (DrawPhase.AfterDrawPreAppearanceText == drawPhase)
			{
				return true;
			}
			if (DrawPhase.AfterDrawBorders == drawPhase)
			{
				ButtonUIElementBase buttonUIElementBase = drawParams.Element as ButtonUIElementBase;
				if (buttonUIElementBase != null)
				{
					// The filter must be installed on an UltraDropDownButton, or this cast throws.
					UltraDropDownButton ultraDropDownButton = (UltraDropDownButton) drawParams.ControlElement.Control;
					UIElementButtonState buttonState = buttonUIElementBase.ButtonState;
					if (ultraDropDownButton.Style == SplitButtonDisplayStyle.Standard)
					{
						// Finds the other half of the split button; if either half is pressed,
						// returning false keeps the default pressed look.
						ButtonUIElementBase buttonUIElementBase2 = drawParams.Element.Parent.GetDescendant(drawParams.Element is SplitButtonUIElement ? typeof (SplitButtonDropDownUIElement) : typeof (SplitButtonUIElement)) as ButtonUIElementBase;
						if (buttonUIElementBase.IsMouseDown || (buttonUIElementBase2 != null && buttonUIElementBase2.IsMouseDown))
						{
							return false;
						}
						buttonState |= UIElementButtonState.MouseOver;
						ToolBar.DrawToolbarButton(true, drawParams.Element is SplitButtonDropDownUIElement, buttonState, ref drawParams, drawParams.Element.Rect, drawParams.InvalidRect);
					}
					else
					{
						// Drawn as focused while the control has focus or its dropdown is open.
						Button.DrawPushButton(ref drawParams, drawParams.Element.Rect, drawParams.InvalidRect, buttonState, ultraDropDownButton.Focused || ultraDropDownButton.IsDroppedDown);
						drawParams.DrawString(drawParams.Element.Rect, ultraDropDownButton.Text, false, false);
					}
				}
			}
			return false;
		}
	}
}
