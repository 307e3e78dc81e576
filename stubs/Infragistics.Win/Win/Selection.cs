// Stand-in for the outside grid-toolkit library (Infragistics.Win selection, tooltips, renderers; not served by any registry): written from this program's calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>Something a selection manager can select (a day, a row, a cell...).</summary>
    public interface ISelectableItem
    {
        bool IsSelectable { get; }
        bool IsSelected { get; }
        bool IsDraggable { get; }
        bool IsTabStop { get; }
    }
    /// <summary>How mouse and keys turn into selections.</summary>
    public interface ISelectionStrategy
    {
        bool IsMultiSelect { get; }
        bool IsSingleSelect { get; }
    }
    /// <summary>A mouse message handed to a selection manager.</summary>
    public struct MouseMessageInfo
    {
        public MouseButtons Button;
        public Point Point;
        public int Clicks;
    }
    /// <summary>Implemented by controls that manage a selection of items.</summary>
    public interface ISelectionManager
    {
        bool ActivateItem(ISelectableItem item);
        bool SelectItem(ISelectableItem item, bool clearExistingSelection);
        bool UnselectItem(ISelectableItem item, bool clearExistingSelection);
        bool SelectRange(ISelectableItem item, bool clearExistingSelection);
        bool UnselectRange(ISelectableItem item, bool clearExistingSelection);
        void SetPivotItem(ISelectableItem item, bool isRangeSelect);
        ISelectableItem GetPivotItem(ISelectableItem item);
        void OnMouseUp(ref MouseMessageInfo msginfo);
        bool IsMaxSelectedItemsExceeded(ISelectableItem item);
        void ClearInitialSelection();
        void SetInitialSelection(ISelectableItem item);
        ISelectionStrategy GetSelectionStrategy(ISelectableItem item);
        bool IsItemSelectableWithCurrentSelection(ISelectableItem item);
        Control GetControl();
        ISelectableItem ItemNearestPoint(Point point, ISelectableItem item);
        void DoDragScrollVertical(int timerInterval);
        void DoDragScrollHorizontal(int timerInterval);
        bool DoesDragNeedScrollVertical(Point mouseLoc, ref int timerInterval);
        bool DoesDragNeedScrollHorizontal(Point mouseLoc, ref int timerInterval);
        void EnterSnakingMode(ISelectableItem item);
        void TranslateItem(ref ISelectableItem item);
        bool OnDragStart(ISelectableItem item, Point mousePosition);
        void OnDragMove(ref MouseMessageInfo msginfo);
        void OnDragEnd(bool cancelled);
    }

    /// <summary>What a tooltip shows at a point.</summary>
    public class ToolTipInfo
    {
        public ToolTipInfo(Point location) { Location = location; }
        public Point Location { get; set; }
        public string ToolTipText { get; set; }
        public string Title { get; set; }
        public ToolTipImage ToolTipImage { get; set; }
        public Appearance Appearance { get; set; }
        public int AutoPopDelay { get; set; }
    }
    /// <summary>An element that supplies its own tooltip.</summary>
    public interface IToolTipItem
    {
        ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault);
    }

    /// <summary>Renders an image value (e.g. in grid cells); the data filter turns the value into the image.</summary>
    public class EmbeddableImageRenderer : EmbeddableEditorBase
    {
        public EmbeddableImageRenderer() { }
        public EmbeddableImageRenderer(EmbeddableEditorOwnerBase defaultOwner) : base(defaultOwner) { }
        public Infragistics.Win.UltraWinEditors.ScaleImage ScaleImage { get; set; }
        public bool DrawBorderShadow { get; set; }
        public Image DefaultImage { get; set; }
    }
    /// <summary>The check-box editor (grid cells showing booleans).</summary>
    public class CheckEditor : EmbeddableEditorBase
    {
        public CheckEditor() { }
        public CheckEditor(EmbeddableEditorOwnerBase defaultOwner) : base(defaultOwner) { }
        public CheckState CheckState { get; set; }
        public bool ThreeState { get; set; }
        public bool Checked => CheckState == CheckState.Checked;
    }
}
