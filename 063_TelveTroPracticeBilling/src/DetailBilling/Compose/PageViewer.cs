/*
 * Shows a document as a vertical stack of pages in a scrolling WinForms control and lets the user
 * select sections and fields, ask for context menus and drag a selected group to a new place.
 * Coordinates live in three spaces: client pixels from the mouse, viewer inches on the drawing
 * surface (PageUnit is Inch), and document coordinates that each Page maps to and from its own
 * place in the viewer. OpenDocument binds a document, measures every section and triggers a first
 * invalidation. From then on the document's DocumentInvalidated event drives
 * DrawInvalidatedRectangle, which flows sections onto pages, draws the affected ones, rebuilds the
 * error region and lays the pages out again. OnPaint draws the visible pages and then overlays
 * selection, error and drag cues. SetFieldRenderer must be called before OpenDocument, and
 * DraggingState and RenderingResources hold the drag in progress and the cached DPI-sized pens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal class PageViewer : UserControl
    {
        /// <summary>
        /// Pages in display order; page number N sits at index N-1, and DrawInvalidatedRectangle
        /// reuses, appends and trims entries as sections flow from page to page.
        /// </summary>
        private readonly List<Page> _pages = new List<Page>();
        /// <summary>
        /// Measures fields and renders them to bitmaps; OpenDocument returns without doing anything
        /// while this is null.
        /// </summary>
        private FieldRenderer _fieldRenderer;
        /// <summary>
        /// Screen resolution read from the control's Graphics when a document is bound; every
        /// pixel-to-inch conversion below divides by it and every inch-to-pixel conversion
        /// multiplies by it.
        /// </summary>
        private Dpi _dpi;
        /// <summary>
        /// Lazily built pens and brushes whose widths depend on the DPI; the Dpi property setter
        /// keeps its resolution in step.
        /// </summary>
        private RenderingResources _renderingResources = new RenderingResources();
        private IDocument _document;
        /// <summary>
        /// Replaced in the constructor by an instance that can call DocumentToViewerPoint, which it
        /// needs to decide whether a drop lands above or below a group.
        /// </summary>
        private DraggingState _draggingState;
        /// <summary>
        /// Highlight area of the selected group in viewer inches: the group's rectangle with every
        /// field rectangle cut out, so the fields are not tinted.
        /// </summary>
        private Region _selectionRegion = new Region();
        /// <summary>
        /// Area in viewer inches tinted for sections with errors; rebuilt on each invalidation,
        /// with fields cut out like the selection region.
        /// </summary>
        private Region _errorRegion = new Region();
        /// <summary>
        /// Padding in inches added on every side of the page area for the scroll extent, and around
        /// rectangles scrolled into view; UsePortletMode sets it to zero.
        /// </summary>
        private SizeF _scrollMargin = new SizeF(0.25f, 0.25f);
        /// <summary>
        /// Width is the smallest left offset allowed when pages are centred; height is the vertical
        /// gap between stacked pages, both in inches.
        /// </summary>
        private SizeF _pageLayoutMargin = new SizeF(0.25f, 0);
        private bool _readOnly;
        /// <summary>
        /// When true, pages are stacked by the height of their used content rather than their full
        /// page height, and the last of several pages is shrunk to its content.
        /// </summary>
        private bool _useScrollLayout = true;
        /// <summary>
        /// Union of the selected group's drawable section bounds in document coordinates; while it
        /// is empty no drag can start.
        /// </summary>
        private RectangleF _selectionBounds;
        /// <summary>
        /// Square grab handle at the top-left corner of the selection outline, in viewer inches; a
        /// mouse press inside it starts a drag instead of selecting.
        /// </summary>
        private RectangleF _draggingGrabHandleBounds;
        private IContainer components;

        public PageViewer()
        {
            InitializeComponent();

            if (!DesignMode)
            {
                // Owner-drawn, double-buffered painting; together with the empty OnPaintBackground
                // the whole client area is drawn in one pass by OnPaint.
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }

            // The drag state gets this viewer's document-to-viewer mapping so it can place the
            // group's header and footer on screen when comparing them with the pointer.
            _draggingState = new DraggingState(DocumentToViewerPoint);
        }

        public event EventHandler<FieldSelectedEventArgs> FieldSelected;
        public event EventHandler<SectionSelectedEventArgs> SectionSelected;
        public event EventHandler<SectionContextMenuRequestedEventArgs> SectionContextMenuRequested;
        public event EventHandler<FieldContextMenuRequestedEventArgs> FieldContextMenuRequested;
        public event EventHandler<SectionDragDropEventArgs> SectionDragDrop;
        public event EventHandler DragDropBegin;
        public event EventHandler DragDropEnd;

        /// <summary>
        /// Fill colour of the error region, applied by DrawErrorCues through a clip so only the
        /// region itself is tinted.
        /// </summary>
        public static Color ErrorBackgroundColor
        {
            get { return Color.Khaki; }
        }

        public Dpi Dpi
        {
            get { return _dpi; }
            // Forwarding the value lets the rendering resources discard pens whose widths were
            // computed for the old resolution.
            private set
            {
                _dpi = value;
                _renderingResources.Dpi = value;
            }
        }

        /// <summary>
        /// When set, mouse moves no longer switch to the move cursor over the grab handle and a
        /// click focuses the control; selection, context menus and the drag started in OnMouseDown
        /// still run.
        /// </summary>
        [DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// A null document or a missing field renderer makes this a no-op, so SetFieldRenderer has
        /// to be called first; binding happens only for a new document, but measuring and layout
        /// run every time.
        /// </summary>
        public void OpenDocument(IDocument document)
        {
            if (document == null || _fieldRenderer == null)
            {
                return;
            }

            InitializeViewerForDocument(document);
            DrawInitialDocument();
        }

        /// <summary>
        /// Unhooks from the document's invalidation event, frees the cached pens and brushes and
        /// disposes every page; the selection and error regions keep their last contents.
        /// </summary>
        public void CloseDocument()
        {
            if (_document != null)
            {
                _document.DocumentInvalidated -= Document_DocumentInvalidated;
                _document = null;
            }

            _renderingResources.FreeResources();
            DisposePages();
        }

        public Point GetFieldLocation(DocumentField field)
        {
            // The page-mapped location is in inches; it is turned into whole pixels, rounded up,
            // and then shifted by AutoScrollPosition, which is zero or negative once scrolled, so
            // the result is in client pixels. A field on no page maps to (0,0) and yields just the
            // scroll offset.
            Point loc = GetDisplayUnitPoint(GetFieldLocationInPages(field));
            loc.Offset(AutoScrollPosition);

            return loc;
        }

        public void SetFieldRenderer(FieldRenderer renderer)
        {
            _fieldRenderer = renderer;
        }

        public void ScrollFieldIntoView(DocumentField field)
        {
            // The field's document location is mapped to viewer inches and paired with its size;
            // ScrollRectangleIntoView then adds the scroll margin and scrolls the least needed.
            PointF loc = DocumentToViewerPoint(field.LocationInDocument);

            ScrollRectangleIntoView(new RectangleF(loc, field.Size));
        }

        /// <summary>
        /// Computes the selection outline, grab handle and highlight region for every drawable
        /// section of the group and repaints; a null node clears the selection bounds and region.
        /// </summary>
        public void SelectGroupNode(DocumentGroupNode node)
        {
            if (node == null)
            {
                _selectionBounds = RectangleF.Empty;
                _selectionRegion.MakeEmpty();
                return;
            }

            RectangleF bounds = RectangleF.Empty;
            List<DocumentSection> sections = node.ContainedSections;

            // Only visible, non-empty sections count, and the first one seeds the bounds directly,
            // because a union with RectangleF.Empty would stretch the result to include the
            // origin.
            foreach (DocumentSection section in sections)
            {
                if (!AllowDrawingOfSection(section))
                {
                    continue;
                }

                if (bounds.IsEmpty)
                {
                    bounds = section.Bounds;
                }
                else
                {
                    bounds = RectangleF.Union(bounds, section.Bounds);
                }
            }

            _selectionBounds = bounds;

            // this is the size of the handle in inches
            float handleWidth = 16.0f / _dpi.X;
            // The handle is 16 pixels square expressed in inches, e.g. 16 / 96 ≈ 0.167 inch at 96
            // DPI. The outline then starts half a handle width left of the group and is widened by
            // the same amount, so its right edge stays on the group's right edge, and it is grown
            // by one pixel on every side to leave room for the pen.
            float handleHeight = 16.0f / _dpi.Y;

            // this is the stroke rectangle that will be used for selection, in inches
            var strokeRectangle = new RectangleF(DocumentToViewerPoint(bounds.Location) - new SizeF(handleWidth / 2, 0), bounds.Size + new SizeF(handleWidth / 2, 0.0f));

            // inflate to allow for pen width
            strokeRectangle.Inflate(new SizeF(1 / _dpi.X, 1 / _dpi.Y));

            // the bounds of the drag handle, in inches
            PointF dragHandleLocation = strokeRectangle.Location - new SizeF(handleWidth / 2, handleHeight / 2);
            // The handle square is centred on the outline's top-left corner, so half of it lies
            // outside the outline to the left and above.
            _draggingGrabHandleBounds = new RectangleF(dragHandleLocation, new SizeF(handleWidth, handleHeight));

            // The region is rebuilt from scratch: the whole outline, then minus each field of the
            // group's sections, so only the space around fields gets the highlight tint.
            _selectionRegion.MakeEmpty();
            _selectionRegion.Union(strokeRectangle);
            ExcludeFieldsInSectionsFromRegion(sections, _selectionRegion);

            Invalidate();
        }

        /// <summary>
        /// Lets another control forward wheel input here, so this viewer scrolls as if the wheel
        /// event were its own.
        /// </summary>
        internal void DoMouseWheelMove(MouseEventArgs mouseEventArgs)
        {
            OnMouseWheel(mouseEventArgs);
        }

        /// <summary>
        /// Drops the scroll padding and the gaps between pages; the new values take effect at the
        /// next LayoutPages or SetAutoScrollMinSize.
        /// </summary>
        internal void UsePortletMode()
        {
            _scrollMargin = new SizeF(0.0f, 0.0f);
            _pageLayoutMargin = new SizeF(0.0f, 0.0f);
        }

        #region Overrides

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode == false && _fieldRenderer != null)
            {
                // Here the renderer only measures fields and produces bitmaps, so it is hidden at
                // run time instead of being shown as a control.
                _fieldRenderer.Visible = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The container isolates the unit, transform and clip changes below, so base.OnPaint
            // and Paint handlers get an unchanged Graphics.
            GraphicsContainer container = e.Graphics.BeginContainer();

            try
            {
                e.Graphics.Clear(BackColor);
                // Inches as page unit let page bounds and cue rectangles, which are all kept in
                // inches, be drawn without conversion.
                e.Graphics.PageUnit = GraphicsUnit.Inch;

                if (_document == null || _pages.Count == 0)
                {
                    return;
                }

                // translate drawing surface to the scroll position
                PointF scrollPos = GetPageUnitPoint(AutoScrollPosition);
                // AutoScrollPosition is negative once scrolled, so translating by it moves content
                // up and left; e.g. 192 pixels scrolled down at 96 DPI gives a translation of -2
                // inches.
                e.Graphics.TranslateTransform(scrollPos.X, scrollPos.Y);
                // The clip is the client area in translated space: it starts at the scrolled-to
                // point and covers the client size in inches, so ClipBounds below is the visible
                // part of the page area.
                e.Graphics.Clip = new Region(new RectangleF(new PointF(-scrollPos.X, -scrollPos.Y), GetPageUnitSize(ClientRectangle.Size)));

                // draw content
                foreach (Page page in _pages)
                {
                    // Pages wholly outside the visible area are skipped, which keeps painting cost
                    // to the pages on screen.
                    if (!e.Graphics.ClipBounds.IntersectsWith(page.Bounds))
                    {
                        continue;
                    }

                    page.Draw(e.Graphics);
                }

                // draw cues
                DrawCues(e.Graphics);
            }
            finally
            {
                // Ending the container in finally restores the Graphics state even when there is
                // no document and the method returns early.
                e.Graphics.EndContainer(container);
            }

            // Called after the container is closed, so Paint subscribers draw in plain pixel
            // coordinates.
            base.OnPaint(e);
        }

        /// <summary>
        /// Not calling the base method skips the default background erase; OnPaint clears with
        /// BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // all painting occurs in OnPaint()
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_readOnly)
            {
                base.OnMouseMove(e);
                return;
            }

            // Client pixels become viewer inches by removing the scroll offset; e.g. mouse at
            // (10,10) with AutoScrollPosition (0,-96) gives (10,106) pixels, which at 96 DPI is
            // about (0.10,1.10) inches, then tested against the handle square.
            if (_draggingGrabHandleBounds.Contains(GetPageUnitPoint(e.Location - new Size(AutoScrollPosition))))
            {
                Cursor = Cursors.SizeAll;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// A press outside the grab handle selects; a primary-button press inside it starts a drag
        /// that blocks in DoDragDrop until the drop ends or is cancelled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            DocumentSection hitSection;
            DocumentSection hitGrabHandleSection;
            DocumentField hitField;

            HitTestDocument(e.Location, out hitSection, out hitGrabHandleSection, out hitField);

            // Without a grab-handle hit, the field event is raised before the section is selected
            // and its event raised, and base.OnMouseDown is not called on this path.
            if (hitGrabHandleSection == null)
            {
                if (hitField != null)
                {
                    OnFieldSelected(new FieldSelectedEventArgs(hitField));
                }

                if (hitSection != null)
                {
                    SelectGroupNode(hitSection.GroupNode);
                    OnSectionSelected(new SectionSelectedEventArgs(hitSection));
                }
                return;
            }

            hitSection = hitGrabHandleSection;

            // The primary button follows the system's swapped-buttons setting, so it is the
            // physical right button when the buttons are swapped.
            if (e.Button == GetPrimaryMouseButton()) //Left mouse button.
            {
                // A drag needs a current selection and the press to fall inside the handle square
                // again, after the same pixel-to-inch conversion used by OnMouseMove.
                if (hitField == null && !_selectionBounds.IsEmpty &&
                    _draggingGrabHandleBounds.Contains(GetPageUnitPoint(e.Location - new Size(AutoScrollPosition))))
                {
                    Cursor cursor = Cursor;

                    try
                    {
                        // BeginDrag stores the offset between the press and the selection's
                        // top-left in viewer inches, so the ghost image keeps the point the user
                        // grabbed.
                        _draggingState.BeginDrag(hitSection, DocumentToViewerPoint(_selectionBounds.Location), GetPageUnitPoint(e.Location - new Size(AutoScrollPosition)));
                        Cursor = Cursors.SizeAll;

                        // obtain data to be dragged and draw "ghost image" of the data
                        List<Page> pages = GetPagesIntersectingRectangle(_selectionBounds);

                        // The ghost image is assembled from the page image clips that cover the
                        // selection; with no intersecting page no image is built and only the
                        // dashed border is drawn while dragging.
                        if (pages.Count > 0)
                        {
                            // create precisely sized bitmap to draw ghost image
                            Size dragImageSize = GetDisplayUnitSize(_selectionBounds.Size);
                            // The bitmap size is the selection size in whole pixels, rounded up,
                            // so the clips fit without scaling.
                            _draggingState.DragImage = new Bitmap(dragImageSize.Width, dragImageSize.Height);
                            using (Graphics g = Graphics.FromImage(_draggingState.DragImage))
                            {
                                g.SmoothingMode = SmoothingMode.HighSpeed;
                                Point dstClip = Point.Empty;

                                foreach (Page page in pages)
                                {
                                    Bitmap bitmap = page.GetImageClip(_selectionBounds);

                                    if (bitmap != null)
                                    {
                                        g.DrawImageUnscaled(bitmap, dstClip);
                                        // Each clip is placed directly below the previous one,
                                        // stacking the parts of a selection that spans several
                                        // pages.
                                        dstClip += new Size(0, bitmap.Height);
                                    }
                                }
                            }
                        }

                        OnDragDropBegin(new EventArgs());
                        // DoDragDrop blocks while the drag runs; this control's OnDragOver,
                        // OnQueryContinueDrag and OnDragDrop are called during it, with the
                        // section itself as the drag data.
                        DoDragDrop(hitSection, DragDropEffects.Copy | DragDropEffects.Move);
                    }
                    finally
                    {
                        // While the pointer is outside the control no drag-over repaints happen
                        // here, so the last drawn cues would stay on screen without this repaint.
                        if (_draggingState.OutOfBounds)
                        {
                            Invalidate();
                        }

                        // EndDrag clears the whole drag state and disposes the ghost bitmap; being
                        // in finally, it also runs when a drop handler throws.
                        _draggingState.EndDrag();
                        Cursor = cursor;
                        OnDragDropEnd(new EventArgs());
                    }
                }
            }
            else if (e.Button == GetSecondaryMouseButton() && hitField != null) //Right mouse button.
            {
                OnFieldContextMenuRequested(new FieldContextMenuRequestedEventArgs(hitField, e.Location));
            }

            base.OnMouseDown(e);
        }

        protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
            // Turning off default cursors keeps the cursors set in OnQueryContinueDrag and
            // OnDragOver visible during the drag.
            gfbevent.UseDefaultCursors = false;
            base.OnGiveFeedback(gfbevent);
        }

        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            // maintain drag operation when mouse is outside of drag source control
            Point loc = PointToScreen(Location);
            // A screen rectangle of the control's size, checked against the screen-space
            // MousePosition; once the pointer leaves it, the drag is marked out of bounds and the
            // no-drop cursor is shown.
            Rectangle cliBounds = new Rectangle(loc, Bounds.Size);

            if (!cliBounds.Contains(MousePosition))
            {
                _draggingState.OutOfBounds = true;
                Cursor = Cursors.No;
            }

            base.OnQueryContinueDrag(qcdevent);
        }

        /// <summary>
        /// Each drag-over clears the out-of-bounds flag, moves the ghost, picks a drop target,
        /// scrolls near the edges and repaints; the effect stays Move unless a valid target is
        /// under the pointer, then it is Copy.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            _draggingState.OutOfBounds = false;
            Cursor = Cursors.SizeAll;
            drgevent.Effect = DragDropEffects.Move;

            Point mousePosition = PointToClient(new Point(drgevent.X, drgevent.Y));

            // Screen pixels to client pixels, then inches, then viewer inches with the scroll
            // offset removed, the same space as the selection offset stored by BeginDrag.
            _draggingState.DragLocation = ClientToViewerPoint(GetPageUnitPoint(mousePosition));

            DocumentSection hitSection;
            DocumentField hitField;
            HitTestDocument(mousePosition, out hitSection, out hitField);

            // A section that is not a valid target leaves the previous DropTarget in place; the
            // setter also ignores a section equal to the current target.
            if (hitSection != null && _draggingState.SectionCanBeDropTarget(hitSection))
            {
                _draggingState.DropTarget = hitSection;
                drgevent.Effect = DragDropEffects.Copy;
            }

            DateTime now = DateTime.Now;

            // The first drag-over only records a time stamp; later ones scroll near the border
            // when the elapsed-time check passes and then record the new time.
            if (_draggingState.LastDragOverScrollTime.HasValue)
            {
                if ((now - _draggingState.LastDragOverScrollTime.Value).Milliseconds > 1)
                {
                    ScrollIfNearBorder(mousePosition);
                    _draggingState.LastDragOverScrollTime = now;
                }
            }
            else
            {
                _draggingState.LastDragOverScrollTime = now;
            }

            // Repainting on every drag-over redraws the ghost at the new pointer position and the
            // insertion line for the current target.
            Invalidate();

            base.OnDragOver(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // Only drags started by this viewer have a DragSource, so data dropped from elsewhere
            // is ignored apart from the base handling.
            if (_draggingState.DragSource != null)
            {
                if (_draggingState.DropTarget != null)
                {
                    // For container targets the flag is inverted before it is passed on: a
                    // Group-type container reports false and passes true, any other container
                    // reports true and passes false; sibling targets pass the above/below choice
                    // from the pointer as is.
                    bool insertAboveTarget = _draggingState.DropTargetIsContainer ? !_draggingState.InsertAboveTarget
                                                                                              : _draggingState.InsertAboveTarget;

                    OnSectionDragDrop(new SectionDragDropEventArgs(_draggingState.DragSource,
                                                                   _draggingState.DropTarget,
                                                                   insertAboveTarget));
                }

                Invalidate();
            }

            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// A right-click on a section outside its fields asks for the section menu, and one on a
        /// field asks for the field menu; the buttons honour the swapped-buttons setting.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == GetSecondaryMouseButton()) //Right mouse button.
            {
                DocumentSection section;
                DocumentField field;
                HitTestDocument(e.Location, out section, out field);

                if (section != null && field == null)
                {
                    OnSectionContextMenuRequested(new SectionContextMenuRequestedEventArgs(section, e.Location));
                }
                else if (field != null)
                {
                    OnFieldContextMenuRequested(new FieldContextMenuRequestedEventArgs(field, e.Location));
                }
            }

            // Read-only mode still takes focus on click, so keyboard and wheel input go to this
            // viewer.
            if (ReadOnly)
            {
                Focus();
            }

            base.OnMouseClick(e);
        }

        #endregion

        #region Protected

        /// <summary>
        /// Each raiser below calls its event only when handlers exist; being virtual, a derived
        /// class can act before or instead of raising.
        /// </summary>
        protected virtual void OnFieldSelected(FieldSelectedEventArgs e)
        {
            if (FieldSelected != null)
            {
                FieldSelected(this, e);
            }
        }

        protected virtual void OnSectionSelected(SectionSelectedEventArgs e)
        {
            if (SectionSelected != null)
            {
                SectionSelected(this, e);
            }
        }

        protected virtual void OnSectionContextMenuRequested(SectionContextMenuRequestedEventArgs e)
        {
            if (SectionContextMenuRequested != null)
            {
                SectionContextMenuRequested(this, e);
            }
        }

        protected virtual void OnFieldContextMenuRequested(FieldContextMenuRequestedEventArgs e)
        {
            if (FieldContextMenuRequested != null)
            {
                FieldContextMenuRequested(this, e);
            }
        }

        protected virtual void OnSectionDragDrop(SectionDragDropEventArgs e)
        {
            if (SectionDragDrop != null)
            {
                SectionDragDrop(this, e);
            }
        }

        /// <summary>
        /// Copying the delegate to a local before the null check means a handler removed between
        /// the check and the call cannot cause a null call.
        /// </summary>
        protected virtual void OnDragDropBegin(EventArgs e)
        {
            EventHandler handler = DragDropBegin;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDragDropEnd(EventArgs e)
        {
            EventHandler handler = DragDropEnd;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        private void InitializeViewerForDocument(IDocument document)
        {
            // Binding happens only when the document differs by reference; reopening the same
            // document keeps the pages, DPI, selection and error region.
            if (((_document == null) ? (document != null) : (!ReferenceEquals(_document, document))))
            {
                if (_document != null)
                {
                    _document.DocumentInvalidated -= Document_DocumentInvalidated;
                }

                _document = document;
                // From here on every DocumentInvalidated raised by the document reflows and
                // redraws pages through DrawInvalidatedRectangle.
                _document.DocumentInvalidated += Document_DocumentInvalidated;

                using (Graphics g = CreateGraphics())
                {
                    // The resolution comes from a Graphics of this control, so all inch and pixel
                    // conversions match the screen it draws on.
                    Dpi = new Dpi(g.DpiX, g.DpiY);
                }

                // The renderer gets the same DPI, so the bitmaps it produces line up with the
                // pixel positions computed here.
                _fieldRenderer.Dpi = _dpi;

                DisposePages();

                // ensure at least one page is created
                var page = new Page(document, new PointF(), Dpi);
                // One page at the document origin ensures that scroll sizing and painting have a
                // page to work with before any reflow.
                _pages.Add(page);

                SetAutoScrollMinSize();
                // A new document starts with no selection and no error tint.
                SelectGroupNode(null);
                _errorRegion.MakeEmpty();
            }
        }

        private void DrawInitialDocument()
        {
            // All pages are discarded; GetFirstPage and the reflow in DrawInvalidatedRectangle
            // create them again as needed.
            DisposePages();

            // Measuring runs inside BeginInit and EndInit on the document, and the nested finally
            // blocks ensure EndInit and EndUpdate run even if sizing or layout throws.
            _document.BeginInit();

            RectangleF usedBounds = RectangleF.Empty;

            try
            {
                // Every drawable section has its fields measured by the renderer, and the union of
                // their bounds becomes the area invalidated at the end.
                foreach (DocumentSection section in _document.Sections)
                {
                    if (!AllowDrawingOfSection(section))
                    {
                        continue;
                    }

                    SizeSection(section);
                    usedBounds = RectangleF.Union(usedBounds, section.Bounds);
                }
            }
            finally
            {
                _document.EndInit();

                _document.BeginUpdate();
                try
                {
                    // Layout runs inside BeginUpdate and EndUpdate, after all fields have been
                    // measured.
                    _document.PerformLayout();
                }
                finally
                {
                    _document.EndUpdate();

                    // With no drawable section the union stays empty, so the first page's content
                    // area is used; since pages were disposed above, GetFirstPage creates a new
                    // page here.
                    if (usedBounds.IsEmpty)
                    {
                        usedBounds = GetFirstPage().ContentBounds;
                    }

                    // The document is invalidated over the measured area; the viewer redraws in
                    // response to the document's DocumentInvalidated event.
                    _document.Invalidate(usedBounds);
                }
            }
        }

        /// <summary>
        /// Null, hidden and zero-sized sections are left out of drawing, pagination, selection
        /// bounds and region building.
        /// </summary>
        private static bool AllowDrawingOfSection(DocumentSection section)
        {
            if (section == null)
            {
                return false;
            }

            if (!section.Visible)
            {
                return false;
            }

            if (section.Bounds.IsEmpty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reflows every drawable section onto pages, draws the ones inside the invalidated
        /// rectangle, trims unused pages, lays pages out again and rebuilds the error region. An
        /// empty rectangle returns at once without any reflow.
        /// </summary>
        private void DrawInvalidatedRectangle(RectangleF invalidated)
        {
            if (invalidated.IsEmpty)
            {
                return;
            }

            // Page numbers are 1-based; the first page is reused or created with its document
            // location reset to the origin.
            int pageNumber = 1;

            // get first page
            Page page = GetFirstPage();
            Graphics g = page.CreateGraphics();
            // Holds the union of section bounds placed on the current page. E.g. with a 10-inch
            // content area and 4-inch sections at y=0, 4 and 8, the third union reaches 12 inches
            // and no longer fits, so page 2 starts at the third section with only its bounds.
            RectangleF subtotalUsedBounds = RectangleF.Empty;

            DocumentSection firstError = null;
            DocumentSection lastError = null;

            try
            {
                foreach (DocumentSection section in _document.Sections)
                {
                    if (!AllowDrawingOfSection(section))
                    {
                        continue;
                    }

                    // increment the bounds of this page
                    subtotalUsedBounds = RectangleF.Union(subtotalUsedBounds, section.Bounds);

                    // determine if the section still fits on the existing page
                    if (!page.ContentBoundsInDocument.Contains(subtotalUsedBounds))
                    {
                        /* need to have a new page, so release graphics and
                         * ..current page (the remaining part of which will be
                         * ..the next page, if it doesn't already exist)
                         */

                        page.ClearUnusedContentBounds();
                        // The current page's Graphics is released before moving on, since each
                        // page hands out its own.
                        if (g != null)
                        {
                            g.Dispose();
                        }

                        // switch to next page and re-initialize state
                        page = GetPage(++pageNumber, section.Location);
                        // The next page is either an existing one moved to the section's location
                        // in the document or a newly appended page, and gets a fresh Graphics.
                        g = page.CreateGraphics();
                        // The new page's running union starts from the section that did not fit on
                        // the previous page.
                        subtotalUsedBounds = section.Bounds;
                    }

                    // Updated after each section, so when the loop moves on the page's used area
                    // is exactly the union of the sections placed on it.
                    page.UsedContentBoundsInDocument = subtotalUsedBounds;
                    
                    // if section is affected then draw it
                    if (invalidated.IntersectsWith(section.Bounds))
                    {
                        // Sections outside the invalidated rectangle are still counted for
                        // pagination but are not drawn again.
                        DrawSection(g, section);
                    }

                    // Error sections are tracked in document order; only the first and the last
                    // are kept.
                    if(section.HasErrors)
                    {
                        if(firstError == null)
                        {
                            firstError = section;
                        }

                        lastError = section;
                    }
                }
            }
            finally
            {
                // With several pages the last one is shrunk to its used content; a single page
                // keeps its full size.
                if (_useScrollLayout && pageNumber > 1)
                {
                    page.ShrinkToFitUsedContentBounds();
                }

                if (page != null)
                {
                    page.ClearUnusedContentBounds();
                }
                
                if (g != null)
                {
                    g.Dispose();
                }
            }

            // see if there are pages that were getting used before that
            // ..should be removed
            if (_pages.Count > pageNumber)
            {
                // Pages numbered above the last one used are disposed and removed; e.g. 4 pages
                // before and 2 now remove indexes 2 and 3.
                List<Page> toDispose = _pages.GetRange(pageNumber, _pages.Count - pageNumber);
                foreach (Page doomed in toDispose)
                {
                    doomed.Dispose();
                }
                _pages.RemoveRange(pageNumber, _pages.Count - pageNumber);
            }

            // Layout runs after the page list is final, so positions and the scroll extent match
            // the new page count.
            LayoutPages();

            _errorRegion.MakeEmpty();

            // The error area spans from the header of the first error section's group to the
            // footer of the last one's group, including every section in between.
            if(firstError != null && lastError != null)
            {
                int firstIndex = firstError.GroupNode.Header.GetIndex();
                int lastIndex = lastError.GroupNode.Footer.GetIndex();
                // Header and footer indexes give an inclusive range; e.g. header at index 5 and
                // footer at index 9 select 9 - 5 + 1 = 5 sections, indexes 5 to 9.
                List<DocumentSection> errors = _document.Sections.GetRange(firstIndex, lastIndex - firstIndex + 1);
                
                foreach(DocumentSection error in errors)
                {
                    if (AllowDrawingOfSection(error))
                    {
                        // Each drawable section in the range adds its rectangle, mapped from
                        // document to viewer inches, to the error region.
                        _errorRegion.Union(new RectangleF(DocumentToViewerPoint(error.Location), error.Size));
                    }
                }

                ExcludeFieldsInSectionsFromRegion(errors, _errorRegion);
            }

            // A hidden viewer skips the repaint request; the region and pages are still up to date
            // for its next paint.
            if(Visible)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Draws one field as a bitmap made by the renderer; fields with empty bounds are skipped,
        /// and the bitmap is disposed once drawn.
        /// </summary>
        private void DrawField(Graphics g, DocumentField field)
        {
            if (field == null || field.Bounds.IsEmpty)
            {
                return;
            }

            // load field content to renderer
            _fieldRenderer.LoadField(field);

            using (Bitmap bitmap = _fieldRenderer.GetBitmap())
            {
                // prepare graphics for pixel-unit drawing
                GraphicsState gs = g.Save();

                try
                {
                    // Pixel units let the bitmap be drawn 1:1 with DrawImageUnscaled.
                    g.PageUnit = GraphicsUnit.Pixel;

                    // get scroll position and remove it from transform matrix
                    float scrollX = g.Transform.OffsetX;
                    // Any translation already on the Graphics is in inches; it is reapplied in
                    // pixels, e.g. an offset of -2 inches at 96 DPI becomes -192 pixels.
                    float scrollY = g.Transform.OffsetY;
                    g.ResetTransform();
                    g.TranslateTransform(scrollX * _dpi.X, scrollY * _dpi.Y);

                    // The destination is the field's document location converted to whole pixels,
                    // rounded up.
                    g.DrawImageUnscaled(bitmap, GetDisplayUnitPoint(field.LocationInDocument));
                }
                finally
                {
                    g.Restore(gs);
                }
            }
        }

        private void SizeField(DocumentField field)
        {
            if (field == null || field.Bounds.IsEmpty)
            {
                return;
            }

            // load field content to renderer
            _fieldRenderer.LoadField(field);

            // The renderer is loaded with the field and then asked to measure and size it; fields
            // with empty bounds are skipped.
            _fieldRenderer.MeasureAndSize();
        }

        private void SizeSection(DocumentSection section)
        {
            if (section == null || section.Bounds.IsEmpty)
            {
                return;
            }

            // A text-area section sizes only its single text-area field; other sections size each
            // visible field.
            if(section.IsTextArea)
            {
                SizeField(section.TextAreaField);
                return;
            }

            foreach (DocumentField field in section.Fields)
            {
                if (!field.Visible)
                {
                    continue;
                }

                SizeField(field);
            }
        }

        private void DrawSection(Graphics g, DocumentSection section)
        {
            if (section == null || section.Bounds.IsEmpty)
            {
                return;
            }

            Color color;

            // Sections without a real background colour, either Transparent or Empty, are filled
            // white.
            if (section.BackColor == Color.Transparent || section.BackColor == Color.Empty)
            {
                color = Color.White;
            }
            else
            {
                color = section.BackColor;
            }

            g.FillRectangle(new SolidBrush(color), section.Bounds);

            // As with sizing, a text-area section draws only its text-area field, and other
            // sections draw each visible field over the fill.
            if(section.IsTextArea)
            {
                DrawField(g, section.TextAreaField);
                return;
            }

            foreach (DocumentField field in section.Fields)
            {
                if (!field.Visible)
                {
                    continue;
                }

                DrawField(g, field);
            }
        }

        private void DrawCues(Graphics g)
        {
            // The selection and error tints are drawn first; then either the drag cues while a
            // drag runs, or the dashed borders and grab handle when none is running.
            DrawSelectionCues(g);
            DrawErrorCues(g);

            if (_draggingState.IsDragging)
            {
                DrawDragDropCues(g);
            }
            else
            {
                DrawNonDraggingSelectionCues(g);
                DrawNonDraggingErrorCues(g);
            }
        }

        private void DrawNonDraggingErrorCues(Graphics g)
        {
            // The dashed error border follows the bounds of the error region cut to the visible
            // area, so a partly scrolled-off region gets its border along the visible edge.
            var bounds = RectangleF.Intersect(g.ClipBounds, _errorRegion.GetBounds(g));

            if(bounds.IsEmpty)
            {
                return;
            }

            g.DrawRectangle(_renderingResources.ErrorBorderPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        private void DrawNonDraggingSelectionCues(Graphics g)
        {
            // The outline and grab handle follow the bounds of the selection region; an empty
            // region means nothing is selected and nothing is drawn.
            RectangleF strokeRectangle = _selectionRegion.GetBounds(g);

            if (strokeRectangle.IsEmpty)
            {
                return;
            }

            g.DrawRectangle(_renderingResources.SelectionBorderPen, strokeRectangle.X, strokeRectangle.Y, strokeRectangle.Width, strokeRectangle.Height);

            GraphicsState gs = g.Save();

            try
            {
                // The handle is drawn in pixels; the inch translation on the Graphics is turned
                // into pixels the same way as in DrawField.
                g.PageUnit = GraphicsUnit.Pixel;

                // get scroll position and remove it from transform matrix
                float scrollX = g.Transform.OffsetX;
                float scrollY = g.Transform.OffsetY;
                g.ResetTransform();
                g.TranslateTransform(scrollX * _dpi.X, scrollY * _dpi.Y);

                // draw the grab handle for the dragging state
                var grabHandleSize = new Size(16, 16);
                // The 16-pixel handle is centred on the region's top-left corner by stepping back
                // 8 pixels in each direction.
                Point grabHandleLocation = GetDisplayUnitPoint(strokeRectangle.Location) - new Size(8, 8);
                
                ControlPaint.DrawContainerGrabHandle(g, new Rectangle(grabHandleLocation, grabHandleSize));
            }
            finally
            {
                g.Restore(gs);
            }
        }

        private void DrawDragDropCues(Graphics g)
        {
            // Drag cues need both a selection and a running drag.
            if (_selectionBounds.IsEmpty ||
                !_draggingState.IsDragging)
            {
                return;
            }

            // Order matters: the outline at the source comes first, then the ghost image, then the
            // insertion line on top.
            DrawDragSourceOriginalBounds(g);

            DrawDraggedContent(g);

            DrawDropTargetCues(g);
        }

        private void DrawErrorCues(Graphics g)
        {
            // The region is used as the clip and its clip bounds are filled, so only the region's
            // own shape, with field holes, gets the tint; the previous clip is restored
            // afterwards.
            if(_errorRegion.IsEmpty(g))
            {
                return;
            }

            using (var brush = new SolidBrush(ErrorBackgroundColor))
            {
                Region clip = g.Clip;

                try
                {
                    g.Clip = _errorRegion;
                    g.FillRectangle(brush, g.ClipBounds);
                }
                finally
                {
                    g.Clip = clip;
                }
            }
        }

        private void DrawSelectionCues(Graphics g)
        {
            // Fills the selection region with the highlight colour at alpha 64 of 255, so content
            // under it shows through.
            if (_selectionRegion.IsEmpty(g))
            {
                return;
            }

            RectangleF strokeRectangle = _selectionRegion.GetBounds(g);
            RectangleF errorRectangle = _errorRegion.GetBounds(g);

            using (Region selectionRegion = _selectionRegion.Clone())
            {
                // Where the selection overlaps the error area, strips about five pixels wide at
                // the selection's left and right edges are removed from _errorRegion itself, and
                // the overlap is removed from a copy of the selection region, so the two tints do
                // not stack. The changes to _errorRegion last until DrawInvalidatedRectangle
                // rebuilds it.
                if (strokeRectangle.IntersectsWith(errorRectangle))
                {
                    _errorRegion.Exclude(new RectangleF(strokeRectangle.X, errorRectangle.Y, 5/_dpi.Y, errorRectangle.Height));
                    _errorRegion.Exclude(new RectangleF(strokeRectangle.Right - 5/_dpi.Y, errorRectangle.Y, 5/_dpi.Y, errorRectangle.Height));

                    errorRectangle = _errorRegion.GetBounds(g);

                    selectionRegion.Exclude(RectangleF.Intersect(strokeRectangle, errorRectangle));
                }

                using (var brush = new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)))
                {
                    Region clip = g.Clip;

                    try
                    {
                        g.Clip = selectionRegion;
                        g.FillRectangle(brush, g.ClipBounds);
                    }
                    finally
                    {
                        g.Clip = clip;
                    }
                }
            }
        }

        private void DrawDropTargetCues(Graphics g)
        {
            // The insertion line needs a drop target that belongs to a group.
            if (_draggingState.DropTarget == null || _draggingState.DropTarget.GroupNode == null)
            {
                return;
            }

            // determine insertion point "target" of drop
            float insertPointY;
            // A container target gets the line at its own top or bottom; otherwise the line goes
            // at the top of the target group's header or the bottom of its footer, depending on
            // InsertAboveTarget.
            if (_draggingState.DropTargetIsContainer)
            {
                if (_draggingState.InsertAboveTarget)
                {
                    insertPointY = DocumentToViewerPoint(_draggingState.DropTarget.Location).Y;
                }
                else
                {
                    insertPointY = DocumentToViewerPoint(_draggingState.DropTarget.Location).Y + _draggingState.DropTarget.Height;
                }
            }
            else
            {
                if (_draggingState.InsertAboveTarget)
                {
                    insertPointY = DocumentToViewerPoint(_draggingState.DropTarget.GroupNode.Header.Location).Y;
                }
                else
                {
                    insertPointY = DocumentToViewerPoint(_draggingState.DropTarget.GroupNode.Footer.Location).Y + _draggingState.DropTarget.GroupNode.Footer.Height;
                }
            }

            PointF sourceLoc = DocumentToViewerPoint(_draggingState.DragSource.Location);
            // The line runs across the drag source's width, starting at the source's left edge in
            // viewer inches.
            var insertPoints = new[] { new PointF(sourceLoc.X, insertPointY), new PointF(sourceLoc.X + _draggingState.DragSource.Width, insertPointY) };

            // draw insertion point "cue"
            g.DrawLine(_renderingResources.DropTargetInsertCuePen, insertPoints[0], insertPoints[1]);

            // draw arrow head on both sides
            var relativeLoc = new SizeF(20/g.DpiX, 0);
            // Arrow segments 20 pixels long extend outward from both ends; their arrow caps sit at
            // the ends of the line and point toward it.
            g.DrawLine(_renderingResources.DropTargetInsertCueLeftArrowPen, insertPoints[0] - relativeLoc, insertPoints[0]);
            g.DrawLine(_renderingResources.DropTargetInsertCueRightArrowPen, insertPoints[1], insertPoints[1] + relativeLoc);
        }

        private void DrawDraggedContent(Graphics g)
        {
            // clip drag image to keep it from dislocating when dragging near
            // borders of the drawing surface
            RectangleF clippedBounds = RectangleF.Intersect(g.ClipBounds,
                                                            new RectangleF(_draggingState.DragLocation - _draggingState.SelectionOffset, _selectionBounds.Size));

            // The ghost rectangle is the pointer minus the grab offset, so it keeps the grab
            // point; e.g. grabbed 0.5 inch right of the left edge with the pointer at x = 3.0 puts
            // the ghost at x = 2.5. It is then cut to the visible area.
            if (!clippedBounds.IsEmpty)
            {
                if (_draggingState.DragImage != null)
                {
                    // draw ghost image of content for better drag&drop feel
                    var ghostImageMaxtrixData = new[]
                        {
                            new[] {1f, 0, 0, 0, 0},
                            new[] {0, 1f, 0, 0, 0},
                            new[] {0, 0, 1f, 0, 0},
                            new[] {0, 0, 0, 0.75f, 0},
                            new[] {0, 0, 0, 0, 1f}
                        };

                    // The colour matrix keeps red, green and blue and scales alpha to 0.75, so the
                    // ghost is drawn partly transparent.
                    using (var ghostImageAttributes = new ImageAttributes())
                    {
                        ghostImageAttributes.SetColorMatrix(new ColorMatrix(ghostImageMaxtrixData),
                                                            ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                        // The ghost is drawn from the clipped rectangle's top-left, converted to
                        // whole pixels.
                        var ghostImageLocation = GetDisplayUnitPoint(clippedBounds.Location);

                        // draw ghost image
                        GraphicsState gs = g.Save();

                        try
                        {
                            g.PageUnit = GraphicsUnit.Pixel;

                            // remove scroll position from transform matrix
                            g.ResetTransform();
                            // The inch translation is replaced by the scroll offset in pixels,
                            // which matches the translation OnPaint applies in inches.
                            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);

                            g.DrawImage(_draggingState.DragImage,
                                        new Rectangle(ghostImageLocation.X, ghostImageLocation.Y,
                                                      _draggingState.DragImage.Width,
                                                      _draggingState.DragImage.Height), 0, 0,
                                        _draggingState.DragImage.Width, _draggingState.DragImage.Height,
                                        GraphicsUnit.Pixel, ghostImageAttributes);
                        }
                        finally
                        {
                            // After the ghost is drawn in pixels, the state is restored and the
                            // dashed border is drawn in inches around the clipped rectangle.
                            g.Restore(gs);
                        }
                    }
                }

                // draw drag border
                g.DrawRectangle(_renderingResources.DragImageBorderPen, clippedBounds.X, clippedBounds.Y, clippedBounds.Width, clippedBounds.Height);
            }
        }

        private void DrawDragSourceOriginalBounds(Graphics g)
        {
            // Marks where the dragged group was taken from, cut to the visible area.
            RectangleF bounds = RectangleF.Intersect(g.ClipBounds,
                                                     new RectangleF(DocumentToViewerPoint(_selectionBounds.Location),
                                                                    _selectionBounds.Size));

            if (!bounds.IsEmpty)
            {
                // draw rect around source bounds
                var l = new RectangleF(bounds.Location, new SizeF(0.125f, bounds.Height));
                // Two shadow strips 1/8 inch thick run along the left edge and along the top edge
                // of the source area.
                var r = new RectangleF(bounds.Location, new SizeF(bounds.Width, 0.125f));
                LinearGradientBrush lBrush;
                LinearGradientBrush rBrush;

                // GDI+ throws OutOfMemoryException when a gradient brush gets a rectangle with
                // zero width or height, so in that case the shadow and border are skipped.
                try
                {
                    lBrush = _renderingResources.GetDragSourceOriginalVShadowBrush(l);
                    rBrush = _renderingResources.GetDragSourceOriginalHShadowBrush(r);
                }
                catch (System.OutOfMemoryException)
                {
                    return;
                }

                // create nonlinear shading for drop shadow
                var shadowPattern = new Blend
                                        {
                                            Positions = new[] { 0.0f, 0.25f, 0.5f, 0.75f, 1.0f },
                                            Factors = new[] { 0.0f, 0.70f, 0.80f, 0.90f, 1.0f }
                                        };

                // The blend ramps quickly to 70 percent by a quarter of the strip and then rises
                // slowly to full, giving a soft edge.
                lBrush.Blend = shadowPattern;
                rBrush.Blend = shadowPattern;

                g.FillRectangle(lBrush, l);
                g.FillRectangle(rBrush, r);

                // A one-pixel border in the workspace colour outlines the original area over the
                // shadows.
                g.DrawRectangle(_renderingResources.DragSourceOriginalBorderPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }

        private void LayoutPages()
        {
            // Pages are centred: half the client width in inches minus half the page width, but
            // never less than the layout margin. E.g. 960 pixels at 96 DPI is 5 inches; an
            // 8.5-inch page gives 5 - 4.25 = 0.75; 672 pixels gives a negative value and the
            // 0.25-inch margin is used. A zero page width keeps the client centre.
            float x = (ClientRectangle.Width / 2.0f) / _dpi.X;

            if (_document.PageSize.Width > 0)
            {
                x = System.Math.Max(_pageLayoutMargin.Width, x - _document.PageSize.Width / 2.0f);
            }

            // The first page starts below the top scroll margin.
            float y = _scrollMargin.Height;

            foreach (Page page in _pages)
            {
                page.Location = new PointF(x, y);
                if (_useScrollLayout)
                {
                    // In scroll layout the next page starts after the used content: its offset
                    // inside the page plus its height plus the gap, so blank space below the
                    // content is not shown.
                    float relativeContentY = page.UsedContentBounds.Y - page.Bounds.Location.Y;
                    y += relativeContentY + page.UsedContentBounds.Height + _pageLayoutMargin.Height;
                }
                else
                {
                    y += page.Height + _pageLayoutMargin.Height; 
                }
            }

            // The scroll extent is recomputed from the new page positions.
            SetAutoScrollMinSize();
        }

        private Page GetFirstPage()
        {
            return GetPage(1, PointF.Empty);
        }

        /// <summary>
        /// Page numbers are 1-based and below 1 give null. An existing page is moved to the new
        /// document location; otherwise a page is appended, so callers ask for numbers in sequence,
        /// as DrawInvalidatedRectangle does.
        /// </summary>
        private Page GetPage(int pageNumber, PointF locationInDocument)
        {
            if (pageNumber < 1)
            {
                return null;
            }

            if(pageNumber - 1 < _pages.Count)
            {
                Page page = _pages[pageNumber - 1];
                page.ResetLocationInDocument(locationInDocument);
                return page;
            }

            return CreatePage(locationInDocument);
        }

        /// <summary>
        /// Pages whose used content, in document coordinates, overlaps the rectangle, in page
        /// order; an empty rectangle gives an empty list.
        /// </summary>
        private List<Page> GetPagesIntersectingRectangle(RectangleF rectangleInDocument)
        {
            var pages = new List<Page>();

            if (!rectangleInDocument.IsEmpty)
            {
                foreach (Page page in _pages)
                {
                    if (page.UsedContentBoundsInDocument.IntersectsWith(rectangleInDocument))
                    {
                        pages.Add(page);
                    }
                }
            }
            return pages;
        }

        private Page CreatePage(PointF locationInDocument)
        {
            var page = new Page(_document, locationInDocument, _dpi, _useScrollLayout);
            _pages.Add(page);

            return page;
        }

        /// <summary>
        /// The first page whose used content overlaps the field maps the field's location to viewer
        /// inches; if none does, (0,0) is returned.
        /// </summary>
        private PointF GetFieldLocationInPages(DocumentField field)
        {
            RectangleF fieldBoundsInDocument = field.BoundsInDocument;

            foreach (Page page in _pages)
            {
                if (page.UsedContentBoundsInDocument.IntersectsWith(fieldBoundsInDocument))
                {
                    return page.DocumentToBoundsPoint(field.LocationInDocument);
                }
            }
            return PointF.Empty;
        }

        /// <summary>
        /// The first page whose used content holds the point maps it into viewer inches; a point on
        /// no page maps to (0,0), which callers cannot tell from the origin.
        /// </summary>
        private PointF DocumentToViewerPoint(PointF pt)
        {
            foreach (Page page in _pages)
            {
                if (page.UsedContentBoundsInDocumentContainsPoint(pt))
                {
                    return page.DocumentToBoundsPoint(pt);
                }
            }
            return PointF.Empty;
        }

        private PointF ViewerToDocumentPoint(PointF pt)
        {
            return ViewerWithMarginToDocumentPoint(pt, SizeF.Empty);
        }

        /// <summary>
        /// Maps viewer inches to document coordinates through the first page whose used content
        /// holds the point, returning (0,0) when none does. With a margin, a point just outside a
        /// page is first pulled one pixel inside the nearest edge.
        /// </summary>
        private PointF ViewerWithMarginToDocumentPoint(PointF pt, SizeF margin)
        {
            foreach (Page page in _pages)
            {
                if (!margin.IsEmpty)
                {
                    RectangleF boundsWithMargin = page.UsedContentBounds;
                    boundsWithMargin.Inflate(margin);

                    // E.g. a 1-inch margin with content starting at x = 1.0 moves a point at x =
                    // 0.4 to 1.0 + 1/96 at 96 DPI, so clicks in the page margin still reach the
                    // section.
                    if (!page.UsedContentBounds.Contains(pt) && boundsWithMargin.Contains(pt))
                    {
                        float normalizedX = pt.X;
                        if (pt.X < page.UsedContentBounds.Left)
                        {
                            normalizedX = page.UsedContentBounds.Left + 1 / _dpi.X;
                        }
                        else if (pt.X > page.UsedContentBounds.Right)
                        {
                            normalizedX = page.UsedContentBounds.Right - 1 / _dpi.X;
                        }

                        float normalizedY = pt.Y;
                        if (pt.Y < page.UsedContentBounds.Top)
                        {
                            normalizedY = page.UsedContentBounds.Top + 1 / _dpi.Y;
                        }
                        else if (pt.Y > page.UsedContentBounds.Bottom)
                        {
                            normalizedY = page.UsedContentBounds.Bottom - 1 / _dpi.Y;
                        }

                        pt = new PointF(normalizedX, normalizedY);
                    }
                }

                if (page.UsedContentBounds.Contains(pt))
                {
                    return page.BoundsToDocumentPoint(pt);
                }
            }
            return PointF.Empty;
        }

        private PointF ClientToViewerPoint(PointF pt)
        {
            // Subtracting the negative scroll offset adds the scrolled distance, turning client
            // inches into positions within the page area.
            return (pt - GetPageUnitSize(new Size(AutoScrollPosition)));
        }

        private void SetAutoScrollMinSize()
        {
            // Starting from an empty rectangle, the union also takes in the origin, so the scroll
            // area always reaches back to (0,0).
            RectangleF bounds = RectangleF.Empty;

            foreach (Page page in _pages)
            {
                bounds = RectangleF.Union(bounds, page.Bounds);
            }

            // The margin is added on every side, so the total grows by twice the margin in each
            // direction.
            bounds.Inflate(_scrollMargin);

            AutoScrollMinSize = GetDisplayUnitSize(bounds.Size);
        }

        private void ScrollRectangleIntoView(RectangleF rect)
        {
            // The visible part of the page area in inches: the scrolled distance is
            // -AutoScrollPosition, and the size is the client size.
            var viewerClientBounds = new RectangleF(GetPageUnitPoint(-AutoScrollPosition.X, -AutoScrollPosition.Y), GetPageUnitSize(ClientRectangle.Size));
            float deltaX = 0;
            float deltaY = 0;

            rect.Inflate(_scrollMargin);

            // Each delta is the smallest shift that brings the padded rectangle inside the visible
            // area; when it is larger than the view, the left or top edge takes priority.
            if (rect.X < viewerClientBounds.Left)
            {
                deltaX = rect.Left - viewerClientBounds.Left;
            }
            else if (rect.Right > viewerClientBounds.Right)
            {
                deltaX = rect.Right - viewerClientBounds.Right;
            }

            if (rect.Top < viewerClientBounds.Top)
            {
                deltaY = rect.Top - viewerClientBounds.Top;
            }
            else if (rect.Bottom > viewerClientBounds.Bottom)
            {
                deltaY = rect.Bottom - viewerClientBounds.Bottom;
            }

            // Because AutoScrollPosition is negative, the new position adds the negated deltas;
            // e.g. a padded bottom at 12 inches with the view ending at 10 gives deltaY 2, an
            // offset of -192 pixels at 96 DPI, scrolling 192 pixels down.
            Size viewerSbOffset = GetDisplayUnitSize(new SizeF(-deltaX, -deltaY));
            Point viewerSbPos = AutoScrollPosition + viewerSbOffset;

            SetDisplayRectLocation(viewerSbPos.X, viewerSbPos.Y);

            // The scrollbars are updated only when the position actually moved; the control is
            // repainted either way.
            if (!viewerSbOffset.Equals(Size.Empty))
            {
                AdjustFormScrollbars(true);
            }

            Invalidate();
        }

        /// <summary>
        /// Runs only for disposing calls; each resource is disposed once and its field set to null
        /// so a later call skips it.
        /// </summary>
        private void CustomDispose(bool disposing)
        {
            if (disposing)
            {
                DisposePages();

                if (_draggingState != null)
                {
                    _draggingState.Dispose();
                    _draggingState = null;
                }

                if (_renderingResources != null)
                {
                    _renderingResources.Dispose();
                    _renderingResources = null;
                }

                if (_selectionRegion != null)
                {
                    _selectionRegion.Dispose();
                    _selectionRegion = null;
                }

                if (_errorRegion != null)
                {
                    _errorRegion.Dispose();
                    _errorRegion = null;
                }
            }
        }

        /// <summary>
        /// Every page is disposed before the list is cleared, so the pages' drawing resources are
        /// released along with the list.
        /// </summary>
        private void DisposePages()
        {
            if (_pages.Count <= 0)
            {
                return;
            }

            foreach (Page disposePage in _pages)
            {
                if (disposePage != null)
                {
                    disposePage.Dispose();
                }
            }

            _pages.Clear();
        }

        /// <summary>
        /// Cuts field rectangles, mapped to viewer inches, out of the region; a text-area section
        /// cuts its one field, and decimal-alignment fields with no plain text are left in the
        /// region.
        /// </summary>
        private void ExcludeFieldsInSectionsFromRegion(IEnumerable<DocumentSection> sections, Region region)
        {
            foreach (DocumentSection section in sections)
            {
                if (!AllowDrawingOfSection(section))
                {
                    continue;
                }

                if (section.IsTextArea)
                {
                    region.Exclude(new RectangleF(DocumentToViewerPoint(section.TextAreaField.LocationInDocument), section.TextAreaField.Size));
                }
                else
                {
                    foreach (DocumentField field in section.Fields)
                    {
                        if (field.IsForAlignDecimalsSupport && string.IsNullOrEmpty(field.PlainText))
                        {
                            continue;
                        }

                        region.Exclude(new RectangleF(DocumentToViewerPoint(field.LocationInDocument), field.Size));
                    }
                }
            }
        }

        /// <summary>
        /// Determines the section and field at the specified point.
        /// </summary>
        /// <param name="hitPt">The hit point in display-coordinates.</param>
        /// <param name="hitSection">A reference to the hit section.</param>
        /// <param name="hitField">A reference to the hit field.</param>
        private void HitTestDocument(Point hitPt, out DocumentSection hitSection, out DocumentField hitField)
        {
            // The grab-handle result is discarded, so this overload reports only plain section and
            // field hits.
            DocumentSection dummy;
            HitTestDocument(hitPt, out hitSection, out dummy, out hitField);
        }

        /// <summary>
        /// Determines the section, drag section, and field at the specified point.
        /// </summary>
        /// <param name="hitPt">The hit point in display-coordinates.</param>
        /// <param name="hitSection">A reference to the hit section.</param>
        /// <param name="hitGrabHandleSection">A reference to the hit grab handle section.</param>
        /// <param name="hitField">A reference to the hit field.</param>
        private void HitTestDocument(Point hitPt, out DocumentSection hitSection, out DocumentSection hitGrabHandleSection, out DocumentField hitField)
        {
            // All outputs start null, so every early return reports no hit.
            hitSection = null;
            hitField = null;
            hitGrabHandleSection = null;

            if (_document == null)
            {
                return;
            }

            // hitPt default measurements are in pixels, must normalize to 
            // inches
            PointF normalized = ClientToViewerPoint(GetPageUnitPoint(hitPt));

            // find the field in the document that has been hit, if any:
            bool dragHit = _draggingGrabHandleBounds.Contains(normalized);

            // Field hits use the exact point, while section hits allow the page's left margin so
            // the area to the left of the content still selects a section.
            PointF hitPtInDocument;
            PointF hitPtForSectionInDocument;

            if (dragHit)
            {
                // A handle hit tests the point two pixels right of the handle's bottom-right
                // corner instead, so the section next to the handle is the one found.
                hitPtInDocument = ViewerToDocumentPoint(_draggingGrabHandleBounds.Location + _draggingGrabHandleBounds.Size + new SizeF(2 / _dpi.X, 0.0f)); 
                hitPtForSectionInDocument = hitPtInDocument;
            }
            else
            {
                hitPtInDocument = ViewerToDocumentPoint(normalized);
                hitPtForSectionInDocument = ViewerWithMarginToDocumentPoint(normalized, new SizeF(_document.PageMargins.Left, 0));
            }

            // When neither mapping finds a page there is nothing to hit; a point that maps to the
            // document origin is treated the same way.
            if (hitPtInDocument.IsEmpty && hitPtForSectionInDocument.IsEmpty)
            {
                return;
            }

            // Sections are tested in document order and the first visible one containing the point
            // wins; only visibility is checked here, not empty bounds.
            foreach (DocumentSection section in _document.Sections)
            {
                if (!section.Visible)
                {
                    continue;
                }

                if (section.Bounds.Contains(hitPtForSectionInDocument))
                {
                    // On a handle hit only the grab-handle section is reported; the plain section
                    // and field outputs stay null.
                    if (dragHit)
                    {
                        hitGrabHandleSection = section;
                        return;
                    }

                    hitSection = section;

                    if(section.IsTextArea)
                    {
                        // The text-area field counts as hit only when the point needed no margin
                        // adjustment, i.e. both mappings agree.
                        if(hitPtInDocument == hitPtForSectionInDocument)
                        {
                            hitField = section.TextAreaField;
                        }

                        return;
                    }

                    foreach (DocumentField field in section.Fields)
                    {
                        // Hidden fields and decimal-alignment fields can never be hit.
                        if (!field.Visible || field.IsForAlignDecimalsSupport)
                        {
                            continue;
                        }

                        // The field rectangle is built from its document location and size, the
                        // same space as the mapped hit point.
                        var fieldBounds = new RectangleF(field.LocationInDocument, field.Size);
                        
                        if (fieldBounds.Contains(hitPtInDocument))
                        {
                            hitField = field;
                            return;
                        }
                    }

                    // if here, the user is pointing to the section outside of
                    // the field bounds; the section is hit but no field
                    return;
                }
            }
        }

        private void ScrollIfNearBorder(Point mousePt)
        {
            Rectangle overscrollRect = ClientRectangle;
            // The auto-scroll band is 0.5 inch inside each client edge, converted to whole pixels.
            Size margin = GetDisplayUnitSize(new SizeF(0.5f, 0.5f));
            overscrollRect.Inflate(-1 * margin.Width, -1 * margin.Height);

            // Scrolling happens only while the pointer is inside the client area but within that
            // band; one direction is handled per call, checked top, bottom, left, then right.
            if (ClientRectangle.Contains(mousePt) && !overscrollRect.Contains(mousePt))
            {
                Size dspSizeOveraddScroll = Size.Empty;

                if (mousePt.Y < margin.Height)
                {
                    // Speed grows near the edge: the factor is the band width divided by the
                    // distance to the edge, rounded up; e.g. a 48-pixel band with the pointer 12
                    // pixels from the top gives 4 small steps.
                    int factor = (int)System.Math.Ceiling(margin.Height / (float)mousePt.Y);
                    dspSizeOveraddScroll.Height = factor * VerticalScroll.SmallChange;
                }
                else if (mousePt.Y > ClientRectangle.Bottom - margin.Height)
                {
                    int factor = (int)System.Math.Ceiling(margin.Height / (float)(ClientRectangle.Bottom - mousePt.Y));
                    dspSizeOveraddScroll.Height = -1 * factor * VerticalScroll.SmallChange;
                }
                else if (mousePt.X < margin.Width)
                {
                    int factor = (int)System.Math.Ceiling(margin.Width / (float)mousePt.X);
                    dspSizeOveraddScroll.Width = factor * HorizontalScroll.SmallChange;
                }
                else if (mousePt.X > ClientRectangle.Right - margin.Width)
                {
                    int factor = (int)System.Math.Ceiling(margin.Width / (float)(ClientRectangle.Right - mousePt.X));
                    dspSizeOveraddScroll.Width = -1 * factor * HorizontalScroll.SmallChange;
                }

                // Adding a positive amount to the negative scroll position moves toward the top or
                // left, and a negative one moves down or right.
                Point dspLocOveraddScroll = AutoScrollPosition + dspSizeOveraddScroll;

                SetDisplayRectLocation(dspLocOveraddScroll.X, dspLocOveraddScroll.Y);
                AdjustFormScrollbars(true);
                // Raising Scroll lets listeners react to scrolling done during a drag, as they
                // would to scrollbar input.
                OnScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
            }
        }

        /// <summary>
        /// Honours the system's swapped-buttons setting; GetSecondaryMouseButton below returns the
        /// other button.
        /// </summary>
        private static MouseButtons GetPrimaryMouseButton()
        {
            if (!SystemInformation.MouseButtonsSwapped)
                return MouseButtons.Left;
            else
                return MouseButtons.Right;
        }

        private static MouseButtons GetSecondaryMouseButton()
        {
            if (!SystemInformation.MouseButtonsSwapped)
                return MouseButtons.Right;
            else
                return MouseButtons.Left;
        }

        /// <summary>
        /// Pixels to inches; e.g. 192 pixels at 96 DPI is 2 inches.
        /// </summary>
        private PointF GetPageUnitPoint(int x, int y)
        {
            return new PointF(x/Dpi.X, y/Dpi.Y);
        }

        private PointF GetPageUnitPoint(Point pt)
        {
            return new PointF(pt.X/Dpi.X, pt.Y/Dpi.Y);
        }

        private SizeF GetPageUnitSize(Size size)
        {
            return new SizeF(size.Width/Dpi.X, size.Height/Dpi.Y);
        }

        /// <summary>
        /// Inches to whole pixels, rounded up; e.g. 1.01 inches at 96 DPI is 96.96 pixels, which
        /// becomes 97.
        /// </summary>
        private Point GetDisplayUnitPoint(PointF pt)
        {
            return new Point((int)System.Math.Ceiling(pt.X * _dpi.X), (int)System.Math.Ceiling(pt.Y * _dpi.Y));
        }

        private Size GetDisplayUnitSize(SizeF size)
        {
            return new Size((int)System.Math.Ceiling(size.Width * _dpi.X), (int)System.Math.Ceiling(size.Height * _dpi.Y));
        }

        /// <summary>
        /// Every invalidation raised by the bound document reflows and redraws the pages for the
        /// given rectangle.
        /// </summary>
        private void Document_DocumentInvalidated(object sender, DocumentInvalidatedEventArgs e)
        {
            DrawInvalidatedRectangle(e.InvalidatedRectangle);
        }

        /// <summary>
        /// Designer components are disposed first, then the viewer's own pages, drag state, pens
        /// and regions, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            CustomDispose(disposing);
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoScroll is enabled so that the AutoScrollMinSize computed from the page layout drives
        /// the scrollbars.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = SystemColors.AppWorkspace;
            Name = "PageViewer";
            Size = new Size(150, 118);
            ResumeLayout(false);
        }

        /// <summary>
        /// Holds the drag in progress: source section, drop target, ghost image, pointer location
        /// and grab offset; EndDrag resets all of it, and being a Component it can be disposed with
        /// the viewer.
        /// </summary>
        private class DraggingState : Component
        {
            private DocumentSection _dragSource;
            private DocumentSection _dropTarget;
            private bool _dropTargetIsContainer;
            private Bitmap _dragImage;
            private PointF _dragLocation;
            private DateTime? _lastDragOverScrollTime;
            private SizeF _selectionOffset;
            private bool _isDragging;
            private bool _outOfBounds;
            private readonly DocumentToDrawingSurfacePointDelegate _documentToDrawingSurface;

            private DraggingState()
            {
            }

            /// <summary>
            /// The mapping delegate is required, since above/below decisions place the target group
            /// on the viewer surface through it.
            /// </summary>
            public DraggingState(DocumentToDrawingSurfacePointDelegate dlg)
            {
                if(dlg == null)
                {
                    throw new System.ArgumentNullException("dlg");
                }

                _documentToDrawingSurface = dlg;
            }

            public DocumentSection DragSource
            {
                get { return _dragSource; }
            }

            public DocumentSection DropTarget
            {
                get { return _dropTarget; }
                // Setting the current target again is ignored. A new target is accepted only if
                // its group can parent the source group, or its group's parent can;
                // DropTargetIsContainer is true in the first case.
                set
                {
                    if(_dropTarget != null && _dropTarget.Equals(value))
                    {
                        return;
                    }

                    if(SectionCanBeSourceParent(value) == false)
                    {
                        if(SectionCanBeSourceSibling(value) == false)
                        {
                            return;
                        }
                    }
                    
                    _dropTarget = value;
                    _dropTargetIsContainer = SectionCanBeSourceParent(value);
                }
            }

            public bool IsDragging
            {
                get { return _isDragging; }
            }

            public PointF DragLocation
            {
                get { return _dragLocation; }
                set { _dragLocation = value; }
            }

            public Bitmap DragImage
            {
                get { return _dragImage; }
                set { _dragImage = value; }
            }

            public SizeF SelectionOffset
            {
                get { return _selectionOffset; }
            }

            public DateTime? LastDragOverScrollTime
            {
                get { return _lastDragOverScrollTime; }
                set { _lastDragOverScrollTime = value; }
            }

            public bool DropTargetIsContainer
            {
                get { return _dropTargetIsContainer; }
            }

            public bool OutOfBounds
            {
                get { return _outOfBounds; }
                set { _outOfBounds = value; }
            }

            /// <summary>
            /// Computed on each read from the current pointer location, so it follows the pointer
            /// during the drag.
            /// </summary>
            public bool InsertAboveTarget
            {
                get { return GetInsertAboveTarget(); }
            }

            public void BeginDrag(DocumentSection source, PointF sourceLoction, PointF dragLocation)
            {
                // Any earlier drag is cleared first, which also disposes an old ghost image.
                EndDrag();
                _dragSource = source;
                _dragLocation = dragLocation;
                // Offset from the selection's top-left to the pointer; e.g. selection at (1.0,2.0)
                // and pointer at (1.5,2.2) gives (0.5,0.2).
                _selectionOffset = new SizeF(dragLocation) - new SizeF(sourceLoction);
                _isDragging = true;
            }

            public void EndDrag()
            {
                _isDragging = false;
                _outOfBounds = false;
                _dropTargetIsContainer = false;
                _dragSource = null;
                _dropTarget = null;
                _lastDragOverScrollTime = null;
                _selectionOffset = SizeF.Empty;
                _dragLocation = PointF.Empty;

                if (_dragImage != null)
                {
                    _dragImage.Dispose();
                    _dragImage = null;
                }
            }

            /// <summary>
            /// A section is a valid target if it is the current target, or it can be the source's
            /// parent, or its group's parent can parent the source.
            /// </summary>
            public bool SectionCanBeDropTarget(DocumentSection section)
            {
                return section.Equals(_dropTarget) || SectionCanBeSourceSibling(section) || SectionCanBeSourceParent(section);
            }
            
            protected override void Dispose(bool disposing)
            {
                if (disposing && _dragImage != null)
                {
                    _dragImage.Dispose();
                }

                base.Dispose(disposing);
            }

            private bool SectionCanBeSourceSibling(DocumentSection section)
            {
                return section != null && DragSource != null && section.GroupNode.Parent.CanParent(DragSource.GroupNode);
            }

            private bool SectionCanBeSourceParent(DocumentSection section)
            {
                return section != null && DragSource != null && section.GroupNode.CanParent(DragSource.GroupNode);
            }

            /// <summary>
            /// A container target is above unless it is of Group type. Otherwise the pointer is
            /// compared with the middle of the target group, from its header's top to its footer's
            /// bottom.
            /// </summary>
            private bool GetInsertAboveTarget()
            {
                if(DropTargetIsContainer)
                {
                    if(DropTarget.Type == DocumentSectionType.Group)
                    {
                        return false;
                    }
                    
                    return true;
                }

                PointF headerLoc = _documentToDrawingSurface(DropTarget.GroupNode.Header.Location);
                float footerY = _documentToDrawingSurface(DropTarget.GroupNode.Footer.Location).Y + DropTarget.GroupNode.Footer.Height;
                // Despite its name this holds the full span; half of it is added to the header's
                // top. E.g. header at 2.0 and footer bottom at 4.0 give a threshold of 3.0, so a
                // pointer at 3.2 means below.
                float middleY = (footerY - headerLoc.Y);

                if(DragLocation.Y > (headerLoc.Y + (middleY/2)))
                {
                    return false;
                }

                return true;
            }

            public delegate PointF DocumentToDrawingSurfacePointDelegate(PointF documentPoint);
        }

        /// <summary>
        /// Caches pens and gradient brushes; pen widths are in inches, so 1 / DPI draws one pixel
        /// wide on the inch-unit surface.
        /// </summary>
        private class RenderingResources : Component
        {
            private Dpi _dpi;
            private SolidBrush _highlightBrush;
            private SolidBrush _dropTargetHighlightBrush;
            private Pen _dragSourceOriginalBorderPen;
            private Pen _dragImageBorderPen;
            private Pen _selectionBorderPen;
            private Pen _errorBorderPen;
            private Pen _dropTargetInsertCuePen;
            private Pen _dropTargetInsertCueLeftArrowPen;
            private Pen _dropTargetInsertCueRightArrowPen;
            private LinearGradientBrush _dragSourceOriginalHShadowBrush;
            private LinearGradientBrush _dragSourceOriginalVShadowBrush;

            public Dpi Dpi
            {
                get { return _dpi; }
                // The value is stored and the DPI-dependent pens are dropped only when both X and
                // Y differ from the stored ones; the pens are built again on their next access.
                set
                {
                    if (!_dpi.X.Equals(value.X) && !_dpi.Y.Equals(value.Y))
                    {
                        _dpi = value;
                        FreeDpiDependantResources();
                    }
                }
            }

            public Pen DragSourceOriginalBorderPen
            {
                get
                {
                    if (_dragSourceOriginalBorderPen == null)
                    {
                        var penWidth = (1 / _dpi.X);
                        _dragSourceOriginalBorderPen = new Pen(SystemColors.AppWorkspace, penWidth);
                    }

                    return _dragSourceOriginalBorderPen;
                }
            }

            public Pen DragImageBorderPen
            {
                get
                {
                    if (_dragImageBorderPen == null)
                    {
                        var penWidth = (1 / _dpi.X);
                        _dragImageBorderPen = new Pen(SystemColors.ControlDarkDark, penWidth) { DashPattern = new[] { penWidth, penWidth } };
                    }

                    return _dragImageBorderPen;
                }
            }

            public Pen SelectionBorderPen
            {
                get
                {
                    if (_selectionBorderPen == null)
                    {
                        var penWidth = (1 / _dpi.X);
                        var xDashWidth = (1 / _dpi.Y);
                        var yDashWidth = (1 / _dpi.Y);
                        _selectionBorderPen = new Pen(Color.Blue, penWidth) { DashPattern = new[] { xDashWidth, yDashWidth } };
                    }

                    return _selectionBorderPen;
                }
            }

            public Pen ErrorBorderPen
            {
                get
                {
                    if(_errorBorderPen == null)
                    {
                        var penWidth = (1 / _dpi.X);
                        var xDashWidth = (1 / _dpi.Y);
                        var yDashWidth = (1 / _dpi.Y);
                        _errorBorderPen = new Pen(Color.Orange, penWidth) { DashPattern = new[] { xDashWidth, yDashWidth } };
                    }

                    return _errorBorderPen;
                }
            }

            public Pen DropTargetInsertCuePen
            {
                get
                {
                    if (_dropTargetInsertCuePen == null)
                    {
                        // The insertion line is three pixels thick.
                        _dropTargetInsertCuePen = new Pen(Color.Black, 3 / _dpi.Y);
                    }

                    return _dropTargetInsertCuePen;
                }
            }

            public Pen DropTargetInsertCueLeftArrowPen
            {
                get
                {
                    if (_dropTargetInsertCueLeftArrowPen == null)
                    {
                        // The arrow pens are clones of the insertion pen, one with a filled arrow
                        // cap at its end and one at its start, so both arrows point toward the
                        // line.
                        _dropTargetInsertCueLeftArrowPen = (Pen)DropTargetInsertCuePen.Clone();
                        _dropTargetInsertCueLeftArrowPen.StartCap = LineCap.NoAnchor;
                        _dropTargetInsertCueLeftArrowPen.CustomEndCap = new AdjustableArrowCap(4, 4, true);
                    }

                    return _dropTargetInsertCueLeftArrowPen;
                }
            }

            public Pen DropTargetInsertCueRightArrowPen
            {
                get
                {
                    if (_dropTargetInsertCueRightArrowPen == null)
                    {
                        _dropTargetInsertCueRightArrowPen = (Pen)DropTargetInsertCuePen.Clone();
                        _dropTargetInsertCueRightArrowPen.EndCap = LineCap.NoAnchor;
                        _dropTargetInsertCueRightArrowPen.CustomStartCap = new AdjustableArrowCap(4, 4, true);
                    }

                    return _dropTargetInsertCueRightArrowPen;
                }
            }

            /// <summary>
            /// The brush is kept for one rectangle and rebuilt, disposing the old one, whenever
            /// another rectangle is asked for; its gradient fades from the workspace colour to
            /// transparent top to bottom.
            /// </summary>
            public LinearGradientBrush GetDragSourceOriginalHShadowBrush(RectangleF rect)
            {
                if (_dragSourceOriginalHShadowBrush == null || !_dragSourceOriginalHShadowBrush.Rectangle.Equals(rect))
                {
                    if (_dragSourceOriginalHShadowBrush != null)
                    {
                        _dragSourceOriginalHShadowBrush.Dispose();
                    }

                    _dragSourceOriginalHShadowBrush = new LinearGradientBrush(rect, SystemColors.AppWorkspace, Color.Transparent, LinearGradientMode.Vertical);
                }

                return _dragSourceOriginalHShadowBrush;
            }

            /// <summary>
            /// Same caching as the horizontal brush, but the gradient fades left to right for the
            /// left-edge strip.
            /// </summary>
            public LinearGradientBrush GetDragSourceOriginalVShadowBrush(RectangleF rect)
            {
                if (_dragSourceOriginalVShadowBrush == null || !_dragSourceOriginalVShadowBrush.Rectangle.Equals(rect))
                {
                    if (_dragSourceOriginalVShadowBrush != null)
                    {
                        _dragSourceOriginalVShadowBrush.Dispose();
                    }

                    _dragSourceOriginalVShadowBrush = new LinearGradientBrush(rect, SystemColors.AppWorkspace, Color.Transparent, LinearGradientMode.Horizontal);
                }

                return _dragSourceOriginalVShadowBrush;
            }

            public void FreeResources()
            {
                // Frees the DPI-dependent pens and then the brushes; any later access builds them
                // again.
                FreeDpiDependantResources();

                if (_highlightBrush != null)
                {
                    _highlightBrush.Dispose();
                    _highlightBrush = null;
                }

                if (_dropTargetHighlightBrush != null)
                {
                    _dropTargetHighlightBrush.Dispose();
                    _dropTargetHighlightBrush = null;
                }

                if (_dragSourceOriginalHShadowBrush != null)
                {
                    _dragSourceOriginalHShadowBrush.Dispose();
                    _dragSourceOriginalHShadowBrush = null;
                }

                if (_dragSourceOriginalVShadowBrush != null)
                {
                    _dragSourceOriginalVShadowBrush.Dispose();
                    _dragSourceOriginalVShadowBrush = null;
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    FreeResources();
                }

                base.Dispose(disposing);
            }

            /// <summary>
            /// Frees the pens whose widths come from the DPI; the shadow brushes depend on
            /// rectangles and are freed only by FreeResources.
            /// </summary>
            private void FreeDpiDependantResources()
            {
                if (_dragImageBorderPen != null)
                {
                    _dragImageBorderPen.Dispose();
                    _dragImageBorderPen = null;
                }

                if (_selectionBorderPen != null)
                {
                    _selectionBorderPen.Dispose();
                    _selectionBorderPen = null;
                }

                if (_errorBorderPen != null)
                {
                    _errorBorderPen.Dispose();
                    _errorBorderPen = null;
                }

                if (_dragSourceOriginalBorderPen != null)
                {
                    _dragSourceOriginalBorderPen.Dispose();
                    _dragSourceOriginalBorderPen = null;
                }

                if (_dropTargetInsertCueLeftArrowPen != null)
                {
                    _dropTargetInsertCueLeftArrowPen.Dispose();
                    _dropTargetInsertCueLeftArrowPen = null;
                }

                if (_dropTargetInsertCuePen != null)
                {
                    _dropTargetInsertCuePen.Dispose();
                    _dropTargetInsertCuePen = null;
                }

                if (_dropTargetInsertCueRightArrowPen != null)
                {
                    _dropTargetInsertCueRightArrowPen.Dispose();
                    _dropTargetInsertCueRightArrowPen = null;
                }
            }
        }
    }
}
