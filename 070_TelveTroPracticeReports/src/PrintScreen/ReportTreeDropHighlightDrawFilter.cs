/*
 * Draws drag-and-drop feedback on an Infragistics UltraTree, which it joins as the draw filter in
 * its constructor. For a drop onto a node it recolors that node's text, and for a drop above or
 * below it draws a line with end ticks. Callers pass the cursor position to SetDropHighlightNode,
 * which picks above, on or below using an edge band, stores the node and position, and invalidates
 * the tree only when they change. The callback given at construction is asked on each draw which
 * positions the current node accepts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Reports.PrintScreen {

    /// <summary> Draws a line indicating the drop position when an UltraTreeNode is being dragged over a valid drop target </summary>
    internal class ReportTreeDropHighlightDrawFilter : IUIElementDrawFilter {
        private readonly UltraTree _ultraTree;
        /// <summary>
        /// Called on every DrawElement pass to fill PositionsAllowed for the highlighted node.
        /// </summary>
        private readonly EventHandler<SetNodePositionsAllowedEventArgs> _setNodePositionsAllowed;
        private UltraTreeNode _dropHighlightNode;
        private DropLinePositions _dropLinePosition;
        private readonly int _dropLineWidth;
        private readonly Color _dropHighlightBackColor;
        private readonly Color _dropHighlightForeColor;
        private readonly Color _dropLineColor;
        /// <summary>
        /// Zero until SetEdgeSensitivity runs, and zero makes SetDropHighlightNode use a third of
        /// the node height instead.
        /// </summary>
        private int _edgeSensitivity;

        internal ReportTreeDropHighlightDrawFilter(UltraTree ultraTree, EventHandler<SetNodePositionsAllowedEventArgs> setNodePositionsAllowed) {
            this._ultraTree = ultraTree;
            this._setNodePositionsAllowed = setNodePositionsAllowed;
            this._dropLinePosition = DropLinePositions.None;
            this._dropLineWidth = 2;
            this._dropHighlightBackColor = SystemColors.Highlight;
            this._dropHighlightForeColor = SystemColors.HighlightText;
            this._dropLineColor = SystemColors.ControlText;
            // Once this is set, the tree calls DrawElement for the phases that GetPhasesToFilter
            // returns.
            this._ultraTree.DrawFilter = this;
        }

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams) =>
            DrawPhase.BeforeDrawElement | DrawPhase.AfterDrawElement;

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams) {
            // Every branch returns false, so the tree still does its default drawing and this
            // filter only changes colors or draws on top.
            if (this._dropHighlightNode == null || this._dropLinePosition == DropLinePositions.None) {
                return false;
            }

            var args = new SetNodePositionsAllowedEventArgs(this._dropHighlightNode);

            this._setNodePositionsAllowed(this, args);

            // Positions are flags, so the AND is zero when the current position is not one of the
            // allowed ones.
            if ((args.PositionsAllowed & this._dropLinePosition) == 0) {
                return false;
            }

            switch (drawPhase) {
            case DrawPhase.BeforeDrawElement:
                // Only the text element of the highlighted node gets the highlight colors, set
                // before it is drawn so the text paints inverted.
                if ((this._dropLinePosition & DropLinePositions.OnNode) > 0 && drawParams.Element.GetType() == typeof(NodeTextUIElement)) {
                    var node = (UltraTreeNode)drawParams.Element.GetContext(typeof(UltraTreeNode));
                    if (node == this._dropHighlightNode) {
                        drawParams.AppearanceData.BackColor = this._dropHighlightBackColor;
                        drawParams.AppearanceData.ForeColor = this._dropHighlightForeColor;
                    }
                }
                break;
            case DrawPhase.AfterDrawElement:
                // The line is drawn after the whole tree element, over it, from the node's
                // selectable area to the tree's right edge.
                if ((this._dropLinePosition & (DropLinePositions.AboveNode | DropLinePositions.BelowNode)) > 0 &&
                    drawParams.Element.GetType() == typeof(UltraTreeUIElement)) {
                    var pen = new Pen(this._dropLineColor, this._dropLineWidth);
                    var nodeSelectableAreaUIElement = (NodeSelectableAreaUIElement)drawParams.Element.GetDescendant(typeof(NodeSelectableAreaUIElement), this._dropHighlightNode);
                    // No element comes back when the node is not laid out in view, so there is
                    // nothing to place the line against.
                    if (nodeSelectableAreaUIElement == null) {
                        pen.Dispose();
                        break;
                    }
                    var tree = (UltraTree)nodeSelectableAreaUIElement.GetContext(typeof(UltraTree));
                    int left = nodeSelectableAreaUIElement.Rect.Left;
                    int right = tree.DisplayRectangle.Right;
                    int y;
                    if ((this._dropLinePosition & DropLinePositions.AboveNode) > 0) {
                        y = this._dropHighlightNode.Bounds.Top;
                    }
                    else {
                        y = this._dropHighlightNode.Bounds.Bottom;
                    }
                    drawParams.Graphics.DrawLine(pen,
                        left,
                        y,
                        right,
                        y);
                    // Short vertical ticks at each end: with y = 40 the outer tick runs from 37 to
                    // 42 and the inner from 38 to 41.
                    pen.Width = 1F;
                    drawParams.Graphics.DrawLine(pen, left, y - 3, left, y + 2);
                    drawParams.Graphics.DrawLine(pen, left + 1, y - 2, left + 1, y + 1);
                    drawParams.Graphics.DrawLine(pen, right, y - 3, right, y + 2);
                    drawParams.Graphics.DrawLine(pen, right - 1, y - 2, right - 1, y + 1);
                }
                break;
            }

            return false;
        }

        internal UltraTreeNode DropHighlightNode => this._dropHighlightNode;

        internal DropLinePositions DropLinePosition => this._dropLinePosition;

        internal void ClearDropHighlight() {
            this.SetDropHighlightNode(null, DropLinePositions.None);
        }

        internal void SetDropHighlightNode(UltraTreeNode node, Point point) {
            DropLinePositions dropLinePosition;
            if (node == null) {
                // A null node stores All, but DrawElement draws nothing while the node is null.
                dropLinePosition = DropLinePositions.All;
            }
            else {
                int edgeSensitivity = this._edgeSensitivity;
                if (edgeSensitivity == 0) {
                    // For example, an 18-pixel node gives a band of 6: points less than 6 below
                    // its top mean above, points less than 6 above its bottom mean below, and the
                    // rest mean on.
                    edgeSensitivity = node.Bounds.Height / 3;
                }
                if (point.Y < node.Bounds.Top + edgeSensitivity) {
                    dropLinePosition = DropLinePositions.AboveNode;
                }
                else if (point.Y > node.Bounds.Bottom - edgeSensitivity) {
                    dropLinePosition = DropLinePositions.BelowNode;
                }
                else {
                    dropLinePosition = DropLinePositions.OnNode;
                }
            }
            this.SetDropHighlightNode(node, dropLinePosition);
        }

        internal void SetEdgeSensitivity(UltraTreeNode node, bool isDropping) {
            if (isDropping && node.Selected) {
                // With half the height, only the exact middle row counts as on the node, so almost
                // every point is above or below.
                this._edgeSensitivity = node.Bounds.Height / 3;
            }
            else {
                this._edgeSensitivity = node.Bounds.Height / 2;
            }
        }

        private void SetDropHighlightNode(UltraTreeNode node, DropLinePositions dropLinePosition) {
            bool dropHighlightChanged = false;
            // Invalidating only on a change keeps repeated drag-over calls for the same target
            // from repainting the tree.
            if (this._dropHighlightNode == null) {
                dropHighlightChanged = node != null;
            }
            else if (this._dropHighlightNode != node || this._dropLinePosition != dropLinePosition) {
                dropHighlightChanged = true;
            }
            this._dropHighlightNode = node;
            this._dropLinePosition = dropLinePosition;
            if (dropHighlightChanged) {
                this._ultraTree.Invalidate();
            }
        }
    }
}
