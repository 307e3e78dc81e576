using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace TelveTro.Common.Controls.IUI.Controls
{
	/// <summary>
	/// ItemList is a class for managing lists of controls. This control currently only automangages the vertical positions of child items, so best results are in 
	/// list where all items either stretch the width of the parent item or are aligned to the left top, center, or right.
	/// </summary>
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
	public class ItemList : System.Windows.Forms.UserControl, IScreenControl, System.ComponentModel.ISupportInitialize
	{

		private int itemSpacing = -2;
		private int padding = 10;
		private bool autoArrange = true;
		private System.Collections.Hashtable internalOrdering = new System.Collections.Hashtable();
		private System.Collections.ArrayList internalControlList = new System.Collections.ArrayList();
		private System.ComponentModel.Container components = null;
		private ScreenContainerPanel screenContainer;
		private DefaultItemAlignmentStyle defaultItemAlignment;
		private bool autoVSize;
		private bool initializing;
		private bool doingArrangeItems;
		private bool arrangingSuspended;

		/// <summary>
		/// Get or set the ScreenContainer of this screen element.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScreenContainerPanel ScreenContainer
		{
			get { return this.screenContainer; }
			set { this.screenContainer = value; }
		}

		/// <summary>
		/// Indicates how muny units we should we insert/remove between items in the list.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Indicates how muny units we should we insert/remove between items in the list.")]
		[System.ComponentModel.DefaultValue(-2)]
		public int ItemSpacing
		{
			get {
				return this.itemSpacing;
			}
			set {
				this.itemSpacing = value;
				ArrangeItems();
			}
		}


		/// <summary>
		/// The amount of space between the border and the items.
		/// </summary>
		[System.ComponentModel.DefaultValue(10)]
		[System.ComponentModel.Category("Appearance")]
		[Description("The amount of space between the border and the items.")]
		public int Padding
		{
			get {
				return padding;
			}
			set {
				if (value < 0) {
					value = 0;
				}
				this.padding = value;
				ArrangeItems();
			}
		}


		/// <summary>
		/// The default alignment for all non-IItemListItem objects.
		/// </summary>
		[System.ComponentModel.DefaultValue(DefaultItemAlignmentStyle.Left)]
		[Category("Behavior")]
		[Description("The default alignment for all non-IItemListItem objects.")]
		public DefaultItemAlignmentStyle DefaultItemAlignment
		{
			get {
				return this.defaultItemAlignment;
			}
			set {
				this.defaultItemAlignment = value;
				AssignInternalOrdering();
				ArrangeItems();
			}
		}


		/// <summary>
		/// Indicates whether this control will resize vertically so that it is just big enough to contain the items.
		/// </summary>
		[Category("Behavior")]
		[Description("Indicates whether this control will resize vertically so that it is just big enough to contain the items.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool AutoVSize
		{
			get {
				return autoVSize;
			}
			set {
				this.autoVSize = value;
				if (autoVSize) {
					ArrangeItems();
				}
			}
		}


		/// <summary>
		/// Indicates whether the items in the list will be auto-arranged.
		/// </summary>
		[Category("Behavior")]
		[Description("Indicates whether the items in the list will be auto-arranged.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool AutoArrange
		{
			get {
				return autoArrange;
			}
			set {
				this.autoArrange = value;
				if (autoArrange) {
					AssignInternalOrdering();
					ArrangeItems();
				}
			}
		}


		/// <summary>
		/// A hashtable mapping the GetHashCodes of controls to the vertical order in which they should appear in the list.
		/// </summary>
		internal System.Collections.Hashtable InternalOrdering
		{
			get { 
				return this.internalOrdering;
			}
		}


		/// <summary>
		/// Create a new list control.
		/// </summary>
		public ItemList()
		{
			//
			// Required by the Windows Form Designer
			//
			InitializeComponent();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required by designer support - do not modify
		/// the following method
		/// </summary>
		private void InitializeComponent()
		{
			Name = "ItemList";
			Size = new Size(196, 72);
			DockChanged += NeedToInvalidate;
			LocationChanged += Control_LocationChanged;
			Load += ItemList_Load;
			SizeChanged += Control_SizeChanged;
		}

		#endregion


		/// <summary>
		/// Arrange the controls in the list one above the other, according to their alignment.
		/// </summary>
		private void ArrangeItems()
		{
			// do not proceed if we are supposed to not be auto-arranging
			if (doingArrangeItems || (!AutoArrange) || initializing || arrangingSuspended) {
				// Reentry guard. Moving children raises LocationChanged and SizeChanged, and both
				// of those call back into this method.
				return;
			}

			doingArrangeItems = true;

			// Arranges from a snapshot of the stored order, so any layout events raised while
			// moving controls cannot change the list being walked.
			System.Collections.ArrayList controlList = new System.Collections.ArrayList(internalControlList);

			// create nextTops for each of our aligments
			int padding = Padding;

			// Each alignment column keeps its own running top. Left, center and right items
			// therefore stack on their own and can sit side by side at the same height.
			int defaultAlignNextTop;
			int centerAlignNextTop;
			int rightAlignNextTop;
			rightAlignNextTop = padding;
			defaultAlignNextTop = padding;
			centerAlignNextTop = padding;

			for (int i = 0; i < controlList.Count; i++)
			{
				System.Windows.Forms.Control c = (System.Windows.Forms.Control)controlList[i];
				int xPos = 0;
				int advance = c.Visible ? c.Size.Height + ItemSpacing : 0;

				DefaultItemAlignmentStyle alignment = DefaultItemAlignment;

				if (c is IItemListItem) {
					// determine the intrinsic alignment of this item
					switch ( ( ((c as IItemListItem).Alignment)) )
					{
						case ItemAlignmentStyle.Default:
							alignment = DefaultItemAlignment;
							break;
						case ItemAlignmentStyle.Left:
							alignment = DefaultItemAlignmentStyle.Left;
							break;
						case ItemAlignmentStyle.Center:
							alignment = DefaultItemAlignmentStyle.Center;
							break;
						case ItemAlignmentStyle.Right:
							alignment = DefaultItemAlignmentStyle.Right;
							break;
						default:
							break;
					}
				} else {
					alignment = DefaultItemAlignment;
				}

				switch (alignment)
				{
					case DefaultItemAlignmentStyle.Left: {
						xPos = Padding;
						c.Location = new Point(xPos, defaultAlignNextTop);
						// A negative ItemSpacing overlaps neighbours. With the default of -2, a
						// 20-high item at top 10 puts the next item at 28.
						defaultAlignNextTop += advance;
						break;
					}
					case DefaultItemAlignmentStyle.Center: {
						// Centers on the control's full width, so Padding is ignored here. Width
						// 196 and a child width of 50 give x = 98 - 25 = 73.
						xPos = this.Size.Width / 2 - c.Size.Width / 2;
						c.Location = new Point(xPos, centerAlignNextTop);
						centerAlignNextTop += advance;
						break;
					}
					case DefaultItemAlignmentStyle.Right: {
						// Width 196, Padding 10 and a child width of 50 give x = 136.
						xPos = this.Size.Width - Padding - c.Size.Width;
						c.Location = new Point(xPos, rightAlignNextTop);
						rightAlignNextTop += advance;
						break;
					}
				}

				// Tab order follows the arranged order. Every child is made a tab stop, whatever
				// it was set to before.
				c.TabIndex = i;
				c.TabStop = true;
			} //for

			// The running tops already include one leading Padding and one trailing ItemSpacing.
			// The height adds Padding twice more on top of the tallest column.
			if (!TelveTro.Common.ZenlelixEnvironment.InVisualStudio && AutoVSize) {
				int maxVEdgeValue = Math.Max(defaultAlignNextTop, Math.Max(centerAlignNextTop, rightAlignNextTop));
				// Resizing raises SizeChanged on this control, which calls ArrangeItems again. The
				// doingArrangeItems flag, still set at this point, stops that from recursing.
				this.Size = new Size(this.Size.Width, maxVEdgeValue + Padding * 2);
			}

			doingArrangeItems = false;
		}


		/// <summary>
		/// Create the hashtable mapping GetHashCodes of controls to the vertical order in which they should appear in the list.
		/// </summary>
		private void AssignInternalOrdering()
		{
			// Do not bother assigning the internal ordering if we are initializing or not auto-arranging
			if (initializing || (!AutoArrange) || (arrangingSuspended)) {
				return;
			}

			// copy the controls into a new arraylist
			System.Collections.ArrayList controlList = new System.Collections.ArrayList(this.Controls);

			// sort the controls based on the vertical ordering it would appear: later we will need to refer to this
			// original order based on the hash times
			controlList.Sort(new ItemListVLocationSorter(this, false));

			// assign a key for the control's GetHashCode as the numeric index of the item
			internalControlList.Clear();
			for (int n = 0; n < controlList.Count; n++) {
				// Keys are hash codes, so entries for removed controls are never cleared and stay
				// in the table.
				internalOrdering[controlList[n].GetHashCode()] = n;
				internalControlList.Add(controlList[n]);
			}
		}


		/// <summary>
		/// Suspend the arranging of items.
		/// <seealso cref="ResumeArranging"  />
		/// </summary>
		public void SuspendArranging()
		{
			arrangingSuspended = true;
		}


		/// <summary>
		/// Resume the arranging of items.
		/// <seealso cref="SuspendArranging"  />
		/// </summary>
		public void ResumeArranging()
		{
			this.arrangingSuspended = false;
			AssignInternalOrdering();
			ArrangeItems();
		}


		/// <summary>
		/// Add a control to the top of the list.
		/// </summary>
		/// <param name="c"></param>
		public void AddToTop(System.Windows.Forms.Control c)
		{
			if (AutoArrange) {
				// int.MinValue sorts this control ahead of every sibling before the arrange moves
				// it to the top of its column.
				c.Location = new Point(0, int.MinValue);
			} else {
				c.Location = new Point(0, 0);
			}
            Controls.Add(c);
		}


		/// <summary>
		/// Add a control to the bottom of the list.
		/// </summary>
		/// <param name="c"></param>
		public void AddToBottom(System.Windows.Forms.Control c)
		{
			if (AutoArrange) {
				// int.MaxValue sorts this control last, and the arrange then pulls it up to the
				// bottom of its column.
				c.Location = new Point(0, int.MaxValue);
			} else {
                c.Location = new Point(0, Size.Height - c.Size.Height);
			}
            Controls.Add(c);
		}


		/// <summary>
		/// Insert an item at a given index in the vertical order, where 0 would be the top control, and the highest value 
		/// would be the bottom.
		/// </summary>
		public void InsertItem(int index, System.Windows.Forms.Control c)
		{
			// Index 0 or below goes to the top, and an index of Count or more goes to the bottom.
			// This covers an empty list and keeps the lookup below in range.
			if (index <= 0) {
				AddToTop(c);
				return;
			};

			if (index >= Controls.Count) {
				AddToBottom(c);
				return;
			}

			// the order is taken from the current child controls, sorted the same way as the internal order list,
			// so positing by control index is an effective setup
			System.Collections.ArrayList orderedControls = new System.Collections.ArrayList(this.Controls);
			orderedControls.Sort(new ItemListVLocationSorter(this, false));
			Control beforeMe = orderedControls[index] as Control;
            // One pixel above the current holder of the index makes the sort place the new control
            // just before it.
            c.Location = new Point(0, beforeMe.Location.Y - 1);
            Controls.Add(c);
		}


		// attach to the LocationChanged and SizeChanged events for all newly added controls
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);

			// These handlers are never detached in OnControlRemoved, so a control removed from
			// here still triggers a rearrange when it moves.
			e.Control.LocationChanged += Control_LocationChanged;
			if (e.Control is IItemListItem) {
				((IItemListItem)e.Control).AlignmentChanged += IItemListItem_AlignmentChanged;
			}
			e.Control.SizeChanged += Control_SizeChanged;
			e.Control.VisibleChanged += Control_VisibleChanged;

			AssignInternalOrdering();
			ArrangeItems();
		}


		// update the internal ordering anytime the controls in our list are removed
		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);

			AssignInternalOrdering();
			ArrangeItems();
		}


		// arrange our controls once we are loaded and ready to paint
		private void ItemList_Load(object sender, System.EventArgs e)
		{
			ArrangeItems();
		}


		/// <summary>
		/// Anytime a control whose LocationChanged event we are subscribed to gets moved, rearrange the controls in the list.
		/// </summary>
		private void Control_LocationChanged(object sender, System.EventArgs e)
		{
			// A move that the arrange made itself must not re-sort the list. Only moves made from
			// outside rebuild the order, for example when a control is dragged.
			if (!doingArrangeItems) {
				AssignInternalOrdering();
			}
			ArrangeItems();
		}


		/// <summary>
		/// Anytime a control whose SizeChanged event we are subscribed to gets resized, rearrange the controls in the list.
		/// </summary>
		private void Control_SizeChanged(object sender, System.EventArgs e)
		{
			ArrangeItems();
			NeedToInvalidate(sender, e);
		}


		/// <summary>
		/// Rearrange control when they are hidden or shown.
		/// </summary>
		private void Control_VisibleChanged(object sender, System.EventArgs e)
		{
			ArrangeItems();
		}


		/// <summary>
		/// Rearrange the controls when the alignment of an item changes.
		/// </summary>
		private void IItemListItem_AlignmentChanged(object sender, System.EventArgs e)
		{
			ArrangeItems();
		}


		/// <summary>
		/// Invalidate the control so that it is repainted.
		/// </summary>
		private void NeedToInvalidate(object sender, System.EventArgs e)
		{
			// Only repaints in the designer, where OnPaint draws the border.
			if (TelveTro.Common.ZenlelixEnvironment.InVisualStudio) {
				Invalidate();
			}
		}


		/// <summary>
		/// Paint a highly visual border around the outside of the control for easy identification at design time.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (TelveTro.Common.ZenlelixEnvironment.InVisualStudio) {
				SolidBrush blackBrush = new SolidBrush(Color.Black);
				Pen drawPen = new Pen(blackBrush, 2);
				try
				{
					e.Graphics.DrawLine(drawPen, new Point(0, 0), new Point(this.Size.Width, 0));
					e.Graphics.DrawLine(drawPen, new Point(this.Size.Width, 0), new Point(this.Size.Width, this.Size.Height));
					e.Graphics.DrawLine(drawPen, new Point(this.Size.Width, this.Size.Height), new Point(0, this.Size.Height));
					e.Graphics.DrawLine(drawPen, new Point(0, this.Size.Height), new Point(0, 0));
				}
				finally
				{
					if (blackBrush != null) blackBrush.Dispose();
					if (drawPen != null) drawPen.Dispose();
				}
			}
			base.OnPaint(e);
		}

		#region ISupportInitialize interface
		public void BeginInit()
		{
			// While initializing, both ordering and arranging are skipped, so designer-set
			// locations are all applied before the first sort.
			this.initializing = true;
		}


		public void EndInit()
		{
			this.initializing = false;
			// The order has to be rebuilt before arranging, because ArrangeItems only walks
			// internalControlList.
			AssignInternalOrdering();
			ArrangeItems();
		}
		#endregion
	}

	/// <summary>
	/// A custom sorter for vertically listed items based on internal GetHashCode ordering assigned in an ItemList.
	/// </summary>
	internal class ItemListVLocationSorter : System.Collections.IComparer
	{

		private ItemList itemList;
		private bool sortByInternalOrdering;

		public ItemList ItemList {
			get { return this.itemList; }
			set { this.itemList = value; }
		}
		public bool SortByInternalOrdering {
			get { return this.sortByInternalOrdering; }
			set { this.sortByInternalOrdering = value; }
		}


		public ItemListVLocationSorter()
		{

		}


		public ItemListVLocationSorter(ItemList itemList, bool sortByInternalOrdering)
		{
			ItemList = itemList;
			SortByInternalOrdering = sortByInternalOrdering;
		}


		int System.Collections.IComparer.Compare(object x, object y)
		{
			int result = 0;
			if (ItemList == null) {
				return 0;
			}

			if (SortByInternalOrdering) {
				// sort by the internal ordering of the item list
				return (int)ItemList.InternalOrdering[x.GetHashCode()] - (int)ItemList.InternalOrdering[y.GetHashCode()];
			}


			Control leftControl = x as Control;
			Control rightControl = y as Control;

			// determine the intrinsic alignment of this item
			int leftAlign = 0;
			int rightAlign = 0;
			if (leftControl is IItemListItem) {
				leftAlign = (int)((IItemListItem)leftControl).Alignment;
			} else {
				leftAlign = (int)ItemList.DefaultItemAlignment;
			}

			if (y is IItemListItem) {
				rightAlign = (int)((IItemListItem)rightControl).Alignment;
			} else {
				rightAlign = (int)ItemList.DefaultItemAlignment;
			}

			// Compares the enum's numeric values. The ItemAlignmentStyle and
			// DefaultItemAlignmentStyle enums are mixed, so their ordinals decide the column
			// order.
			result = leftAlign - rightAlign;

			if (result == 0) {
				// Comparing Y values also handles the int.MinValue and int.MaxValue positions
				// set by AddToTop and AddToBottom.
				result = leftControl.Location.Y.CompareTo(rightControl.Location.Y);
			}

			return result;
		}

	}
} // TelveTro.Common.Controls.IUI.Controls
