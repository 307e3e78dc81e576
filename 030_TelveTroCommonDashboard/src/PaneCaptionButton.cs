/*
 * Adds an options toggle button to the caption of docked panes that host a portlet.
 * PaneCaptionButtonFilter is an Infragistics creation filter: after a pane caption builds its
 * children, it places a FilterButtonUIElement just before the existing caption buttons, wires its
 * click to flip the portlet's OptionsVisible and attaches a tooltip. On each appearance pass the
 * button asks the filter's GetFilterImage for its image, so the arrow follows the current
 * OptionsVisible state. The filter owns the two loaded images and releases them in Dispose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using JetBrains.Annotations;

namespace TelveTro.Common.Dashboard {
  /// <summary>
  /// Filled by FilterButtonUIElement.OnClick from the control hosted in the clicked pane.
  /// </summary>
  public sealed class PaneCaptionButtonClickedEventArgs : EventArgs {
    [NotNull]
    public IPortlet Portlet { get; set; }
  }

  [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "This is a UIElementCreationFilter from Infragistics; The inheritance depth is already defined in the framework.")]
  internal class PaneCaptionButtonFilter : IUIElementCreationFilter, IDisposable {
    [NotNull]
    private readonly Image _filterUpImage;
    [NotNull]
    private readonly Image _filterDownImage;
    private bool _disposed;

    public PaneCaptionButtonFilter() {
      _filterDownImage = ResourceLoader.LoadImage("window_down16");
      _filterUpImage = ResourceLoader.LoadImage("window_up16");
    }

    /// <summary>
    /// Returning false lets the default child elements be created, so the caption buttons already
    /// exist when AfterCreateChildElements measures them.
    /// </summary>
    public bool BeforeCreateChildElements(UIElement parent) {
      return false;
    }

    public void AfterCreateChildElements(UIElement parent) {
      var pane = parent as PaneCaptionUIElement;

      if (pane == null) {
        return;
      }

      // Only panes whose control is a portlet with OptionsAvailable set get the extra button;
      // other panes keep their default caption.
      IPortlet portlet = FilterButtonUIElement.GetPortlet(parent);

      if (portlet == null || !portlet.OptionsAvailable) {
        return;
      }

      var filterUIElement = new FilterButtonUIElement(parent, GetFilterImage) { Rect = GetFilterButtonLocation(parent) };

      // The handler toggles the portlet taken from the click args, which is looked up again at
      // click time rather than the one captured here.
      filterUIElement.Clicked += (sender, args) => args.Portlet.OptionsVisible = !args.Portlet.OptionsVisible;

      filterUIElement.ToolTipItem = new PaneCaptionButtonToolTip { Portlet = portlet };

      pane.ChildElements.Add(filterUIElement);
    }

    /// <summary>
    /// Finds the leftmost edge of the caption buttons (horizontal caption) or their topmost edge
    /// (vertical caption), and places a square of one button size just before it. Example: a 200x20
    /// caption with buttons at X 160 and 180 and an inner height of 18 gives the rectangle (142, 0,
    /// 18, 18).
    /// </summary>
    private static Rectangle GetFilterButtonLocation([NotNull] UIElement parent) {
      var lowestButtonLocation = new Point {
        X = int.MaxValue,
        Y = int.MaxValue
      };

      bool horizontal = parent.Rect.Width > parent.Rect.Height;

      foreach (UIElement element in parent.ChildElements) {
        var closeButtonUIElement = element as PaneCaptionButtonUIElement;
        if (closeButtonUIElement == null) {
          continue;
        }

        if (horizontal) {
          if (lowestButtonLocation.X > closeButtonUIElement.Rect.X) {
            lowestButtonLocation.X = closeButtonUIElement.Rect.X;
          }
        } else {
          if (lowestButtonLocation.Y > closeButtonUIElement.Rect.Y) {
            lowestButtonLocation.Y = closeButtonUIElement.Rect.Y;
          }
        }
      }

      //// Set height for this button the same as the other ones (height = width of parent wo borders).  

      int height = Math.Min(parent.RectInsideBorders.Height, parent.RectInsideBorders.Width);

      if (horizontal) {
        lowestButtonLocation.X -= height;
        lowestButtonLocation.Y = 0;
      } else {
        lowestButtonLocation.X = 0;
        lowestButtonLocation.Y -= height;
      }

      return new Rectangle(lowestButtonLocation.X, lowestButtonLocation.Y, height, height);
    }

    /// <summary>
    /// Returns the down image while the options are hidden and the up image while they are shown.
    /// </summary>
    [CanBeNull, SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "<Pending>")]
    private Image GetFilterImage([NotNull] IPortlet portlet) {

      if (!portlet.OptionsVisible) {
        return _filterDownImage;
      }

      return _filterUpImage;
    }

    /// <summary>
    /// Guarded by _disposed, so repeated calls release the images only once.
    /// </summary>
    public void Dispose() {
      if (_disposed) {
        return;
      }

      _filterDownImage.Dispose();
      _filterUpImage.Dispose();

      _disposed = true;
    }
  }

  /// <summary>
  /// Caption button that paints only the image supplied by the delegate, and raises Clicked with
  /// the pane's portlet.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "This is a ButtonUIElementBase from Infragistics; The inheritance depth is already defined in the framework.")]
  internal class FilterButtonUIElement : ButtonUIElementBase {
    public event EventHandler<PaneCaptionButtonClickedEventArgs> Clicked;
    [NotNull]
    private readonly Func<IPortlet, Image> _getImageDelegate;

    public FilterButtonUIElement([NotNull] UIElement parent, [NotNull] Func<IPortlet, Image> getImageDelegate)
      : base(parent) {
      _getImageDelegate = getImageDelegate;
    }

    /// <summary>
    /// Draws just the icon and returns true to report the element as drawn.
    /// </summary>
    protected override bool DrawTheme(ref UIElementDrawParams drawParams) {
      DrawButtonIcon(drawParams, drawParams.AppearanceData.Image as Image);

      return true;
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1062:Validate arguments of public methods", Justification = "<Pending>")]
    private void DrawButtonIcon([NotNull] UIElementDrawParams drawParams, [CanBeNull] Image image) {

      if (image != null) {
        drawParams.DrawImage(image, RectInsideButtonBorders, true, null);
      }
    }

    protected override void DrawImage(ref UIElementDrawParams drawParams) {
      base.DrawImage(ref drawParams);

      DrawButtonIcon(drawParams, drawParams.AppearanceData.Image as Image);
    }

    /// <summary>
    /// Looks up the hosting pane's portlet on every appearance pass, so the image matches
    /// OptionsVisible at paint time; without a portlet the base appearance is kept.
    /// </summary>
    protected override void InitAppearance(ref AppearanceData appearanceData, ref AppearancePropFlags requestedProps) {
      base.InitAppearance(ref appearanceData, ref requestedProps);

      var pane = GetContext(typeof(DockableControlPane)) as DockableControlPane;

      var portlet = pane?.Control as IPortlet;

      if (portlet == null) {
        return;
      }

      appearanceData.Image = _getImageDelegate(portlet);
    }


    /// <summary>
    /// The portlet is looked up only when a handler is subscribed.
    /// </summary>
    protected override void OnClick() {
      if (Clicked != null) {
        var portlet = GetPortlet(this);

        Clicked(this, new PaneCaptionButtonClickedEventArgs { Portlet = portlet });
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1062:Validate arguments of public methods", Justification = "<Pending>")]
    [CanBeNull]
    public static IPortlet GetPortlet([NotNull] UIElement element) {
      if (!(element.GetContext(typeof(DockableControlPane)) is DockableControlPane pane)) {
        return null;
      }

      if (!(pane.Control is IPortlet portlet)) {
        return null;
      }

      return portlet;
    }
  }

  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This class should not have its suffix changed because it is a UI element and will be easier to maintain under the proper naming convention.")]
  internal class PaneCaptionButtonToolTip : IToolTipItem {
    /// <summary>
    /// The text is chosen when the tooltip is shown: hide or show according to OptionsVisible, or a
    /// combined text when no portlet is set.
    /// </summary>
    public ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault) {
      return new ToolTipInfo(mousePosition) {
        ToolTipText = Portlet == null ? DashboardStrings.PaneCaptionButtonToolTip_ShowOrHideOptions : Portlet.OptionsVisible ? DashboardStrings.PaneCaptionButtonToolTip_HideOptions : DashboardStrings.PaneCaptionButtonToolTip_ShowOptions
      };
    }

    public IPortlet Portlet { get; set; }
  }
}
