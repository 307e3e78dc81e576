using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTabs;
using Infragistics.Win.ImageAndTextUIElement;

namespace TelveTro.Common.Dashboard
{
	/// <summary>
	/// Creation filter that turns each tab image element into a close button. Default child
	/// creation runs first, and the replacement happens afterwards in AfterCreateChildElements.
	/// </summary>
	internal class TabControlCloseButtonCreationFilter : IUIElementCreationFilter
	{

		#region Fields

		/// <summary>
		/// Holds a reference to the UltraTabControl passed in on the constructor.
		/// </summary>
		private UltraTabControl _tabControl;

		#endregion // Fields


		#region Constructor

		/// <summary>
		/// Initializes a new 'TabControlCloseButtonCreationFilter' object.
		/// </summary>
		/// <param name="tabControl">The 'UltraTabControl' that will have a 'TabCloseButtonUIElement' added to it.</param>
		public TabControlCloseButtonCreationFilter(UltraTabControl tabControl)
		{
			// The tab control is read only for its TabOrientation when swapping elements.
			_tabControl = tabControl;
		}

		#endregion // Constructor


		#region Methods

		#region SwapChildElementsVertically

		/// <summary>
		/// Deterimines how to swap the positioning of the items based on the 'TabOrientation' and swaps them accordingly.
		/// </summary>
		/// <param name="pe">The 'UIElement' that will be swaped.</param>
		/// <param name="startIndex">The index of the 'UIElement' being swapped.</param>
		private void SwapChildElementsVertically(UIElement pe, int startIndex)
		{
			// The parent needs at least startIndex + 2 children, or the indexer throws. Nothing
			// moves unless the second of the pair is an ImageAndTextDependentTextUIElement.
			UIElement peA = pe.ChildElements[startIndex];
			UIElement closeButton = pe.ChildElements[startIndex + 1];

			// SWAPPING THE ELEMENTS
			if (closeButton as ImageAndTextDependentTextUIElement != null)
			{
				Rectangle imageRect = new Rectangle();
				Rectangle textRect = new Rectangle();

				switch (_tabControl.TabOrientation)
				{
					// On horizontal tabs the second element takes the first's left edge, and the
					// first shifts right by the second's width. For example, peA.X = 10 with a
					// closeButton width of 16 gives closeButton.X = 10 and peA.X = 26.
					case TabOrientation.Default:
					case TabOrientation.TopLeft:
					case TabOrientation.TopRight:
					case TabOrientation.BottomLeft:
					case TabOrientation.BottomRight:
						imageRect = new Rectangle(peA.Rect.X,
													closeButton.Rect.Y,
													closeButton.Rect.Width,
													closeButton.Rect.Height);

						textRect = new Rectangle(peA.Rect.X + closeButton.Rect.Width,
													peA.Rect.Y,
													peA.Rect.Width,
													peA.Rect.Height);

						// Set the new rectangles.
						peA.Rect = textRect;
						closeButton.Rect = imageRect;

						// Reverse the list so that the 'TabCloseButtonUIElement' get the mouse messages first.
						pe.ChildElements.Reverse(startIndex, 2);

						break;
					// On left-side tabs the first element moves to the second's top, and the
					// second drops below it by the first's height.
					case TabOrientation.LeftTop:
					case TabOrientation.LeftBottom:
						textRect = new Rectangle(peA.Rect.X,
													closeButton.Rect.Y,
													peA.Rect.Width,
													peA.Rect.Height);

						imageRect = new Rectangle(closeButton.Rect.X,
													closeButton.Rect.Y + peA.Rect.Height,
													closeButton.Rect.Width,
													closeButton.Rect.Height);

						// Set the new rectangles.
						peA.Rect = textRect;
						closeButton.Rect = imageRect;

						// Reverse the list so that the 'TabCloseButtonUIElement' get the mouse messages first.
						pe.ChildElements.Reverse(startIndex, 2);

						break;
					// On right-side tabs the second element moves up to the first's top, and the
					// first drops by the second's height.
					case TabOrientation.RightTop:
					case TabOrientation.RightBottom:
						imageRect = new Rectangle(closeButton.Rect.X,
													peA.Rect.Y,
													closeButton.Rect.Width,
													closeButton.Rect.Height);

						textRect = new Rectangle(peA.Rect.X,
													peA.Rect.Y + closeButton.Rect.Height,
													peA.Rect.Width,
													peA.Rect.Height);

						// Set the new rectangles.
						peA.Rect = textRect;
						closeButton.Rect = imageRect;

						// Reverse the list so that the 'TabCloseButtonUIElement' get the mouse messages first.
						pe.ChildElements.Reverse(startIndex, 2);

						break;
					// Any other orientation leaves both elements and their order unchanged.
					default:
						break;
				}
			}
		}

		#endregion // SwapChildElementsVertically


		#region IUIElementCreationFilter interface

		#region AfterCreateChildElements

		/// <summary>
		/// Called after 'UIElement's child elements are created.
		/// </summary>
		/// <param name="parent">The 'UIElement' whose child elements were created.</param>
		public void AfterCreateChildElements(UIElement parent)
		{
			// Every ImageAndTextDependentImageUIElement this filter sees is replaced, and its
			// parent is expected to be non-null. The close button takes over the image's
			// rectangle, so it sits where the tab image was.
			if (parent as ImageAndTextDependentImageUIElement != null)
			{
				ImageAndTextDependentImageUIElement img = parent as ImageAndTextDependentImageUIElement;
				UIElement pi = img.Parent;

				NewTabCloseButtonUIElement closeButton = new NewTabCloseButtonUIElement(pi);
				closeButton.Rect = img.Rect;
				// The image is removed before the insert so the parent never holds both. Index 0
				// puts the close button ahead of its siblings.
				pi.ChildElements.Remove(img);
				pi.ChildElements.Insert(0, closeButton);

				// Invalidate so the new element is painted in place of the image.
				closeButton.Invalidate();
			}
		}

		#endregion // AfterCreateChildElements


		#region BeforeCreateChildElements

		/// <summary>
		/// Called before 'UIElement's child elements are created.
		/// </summary>
		/// <param name="parent">The 'UIElement' whose child elements are about to be created.</param>
		/// <returns>True to prevent the child elements from being created, False otherwise.</returns>
		public bool BeforeCreateChildElements(UIElement parent)
		{
			// False lets the default child elements be created; they are altered only after
			// creation.
			return false;
		}

		#endregion // BeforeCreateChildElements

		#endregion // IUIElementCreationFilter Interface Methods

		#endregion // Methods
	}
}
