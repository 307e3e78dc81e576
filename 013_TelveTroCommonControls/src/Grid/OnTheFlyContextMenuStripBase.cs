/*
 * Ties one ContextMenuStrip to an UltraGrid or a SearchUltraTextEditor and captures the key value
 * the menu should act on. KeyMember and InternalContextMenuStrip must be set before UltraGrid or
 * ValueControl, or those setters throw. A right mouse-down on the grid first fixes the row
 * selection. Then, as the strip opens, PrepareContextMenu reads the key under the cursor or from
 * the value control and calls the PerformTranslation and PerformSecurity hooks. The menu is
 * cancelled if no item is enabled, and disabled items are hidden. Derived classes act on
 * PopupValue, set ResultValue and raise the Add, Edit and Delete events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid {
	public class OnTheFlyContextMenuStripBase : UserControl, IOnTheFlyContextMenuStrip{
		/// <summary>
		///     Context menu strip associated with this control.
		/// </summary>
		private ContextMenuStrip _contextMenuStrip;

		/// <summary>
		///     Container for holding components.
		/// </summary>
		private IContainer _components;

		/// <summary>
		/// Filled from the value control's text only when its value is null or DBNull; otherwise it
		/// is empty after each PrepareContextMenu.
		/// </summary>
		private string _popupText;
		/// <summary>
		/// Holds the KeyMember cell of the row under the cursor, or the value control's Value; it
		/// is null when neither yields one.
		/// </summary>
		private object _popupValue;
		private object _resultValue;
		private bool _readOnly;
		private UltraGrid _ultraGrid;
		private SearchUltraTextEditor _valueControl;
		private string _keyMember;

		public event EventHandler AddItemCalled;
		public event EventHandler EditItemCalled;
		public event EventHandler DeleteItemCalled;

		#region Methods

		#region Constructors

		public OnTheFlyContextMenuStripBase() {
			InitializeComponent();
		}

		#endregion

		/// <summary>
		/// The cell argument is not read here; the row comes from the cursor position. Each call
		/// clears all three values first, so a result from an earlier menu never carries into the
		/// next one.
		/// </summary>
		public virtual void PrepareContextMenu(UltraGridCell cell) {
			_popupValue = null;
			_popupText = string.Empty;
			_resultValue = null;
			if (ReadOnly != true) {
				UIElement element = null;
				if (_ultraGrid != null) {
					element = ((IUltraControlElement)_ultraGrid).MainUIElement.ElementFromPoint(_ultraGrid.PointToClient(Cursor.Position));
				}
				if (element != null) {
					var row = element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
					if (row != null) {
						_popupValue = row.Cells[_keyMember].Value;
					}
				}
				else if (_valueControl != null) {
					var control = (IValueControl)_valueControl;
					_popupValue = control.Value;
					if ((_popupValue == null) || _popupValue.Equals(DBNull.Value)) {
						_popupText = control.Text;
					}
				}
				PerformTranslation();
				PerformSecurity();
			}
		}

		/// <summary>
		/// Example: right-clicking an unselected row, or one of several selected rows, leaves
		/// exactly that row selected. Right-clicking the only selected row leaves the selection as
		/// is. A group-by row or an area outside any row clears the selection. ActiveRow is then
		/// set to whatever row was found, possibly null.
		/// </summary>
		private static void RightClickSelectRow(UltraGrid grid, Point point) {
			if (grid != null) {
				UltraGridRow row = null;
				var element = grid.DisplayLayout.UIElement.ElementFromPoint(point);
				if (element != null) {
					row = (UltraGridRow)element.GetContext(typeof(UltraGridRow));
					if ((row == null) || row.IsGroupByRow) {
						grid.Selected.Rows.Clear();
					}
					else if ((row.Selected == false) || (grid.Selected.Rows.Count > 1)) {
						grid.Selected.Rows.Clear();
						row.Selected = true;
					}
				}
				else {
					grid.Selected.Rows.Clear();
				}
				grid.ActiveRow = row;
			}
		}

		protected virtual void PerformTranslation() {
		}

		protected virtual void PerformSecurity() {
		}

		/// <summary>
		/// The handler is copied to a local so an unsubscribe between the null check and the call
		/// cannot leave a null delegate to invoke.
		/// </summary>
		protected virtual void OnAddItemCalled() {
			var addItem = AddItemCalled;
			if (addItem != null) {
				addItem(this, EventArgs.Empty);
			}
		}

		protected virtual void OnEditItemCalled() {
			var editItem = EditItemCalled;
			if (editItem != null) {
				editItem(this, EventArgs.Empty);
			}
		}

		protected virtual void OnDeleteItemCalled() {
			var deleteItem = DeleteItemCalled;
			if (deleteItem != null) {
				deleteItem(this, EventArgs.Empty);
			}
		}

		#region Properties

		[Category("Data")]
		[DefaultValue(null)]
		[Description("This identifies the column that is associated with the key.")]
		public string KeyMember {
			get {
				return _keyMember;
			}
			set {
				_keyMember = value;
			}
		}

		/// <summary>
		/// When true, PrepareContextMenu skips the lookup and PerformSecurity, and the Opening
		/// handler always cancels the menu.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Determines if in read only mode.")]
		public bool ReadOnly {
			get {
				return _readOnly;
			}
			set {
				if (value != _readOnly) {
					_readOnly = value;
				}
			}
		}

		/// <summary>
		/// Detaches the mouse handler and menu from any previous grid before attaching to the new
		/// one, so swapping grids leaves no stale right-click handler; assigning null only
		/// detaches.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UltraGrid UltraGrid {
			get {
				return _ultraGrid;
			}
			set {
				if (string.IsNullOrEmpty(_keyMember)) {
					throw new InvalidOperationException("Key member must be specified before this method is called.");
				}
				if (_contextMenuStrip == null) {
					throw new InvalidOperationException("InternalContextMenuStrip must be specified before this method is called.");
				}
				if (_ultraGrid != null) {
					_ultraGrid.MouseDown -= UltraGrid_MouseDown;
					_ultraGrid.ContextMenuStrip = null;
				}
				_ultraGrid = value;
				if (_ultraGrid != null) {
					_ultraGrid.MouseDown += UltraGrid_MouseDown;
					_ultraGrid.ContextMenuStrip = _contextMenuStrip;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SearchUltraTextEditor ValueControl {
			get {
				return _valueControl;
			}
			set {
				if (string.IsNullOrEmpty(_keyMember)) {
					throw new InvalidOperationException("Key member must be specified before this method is called.");
				}
				if (_contextMenuStrip == null) {
					throw new InvalidOperationException("InternalContextMenuStrip must be specified before this method is called.");
				}
				if (_valueControl != null) {
					_valueControl.ContextMenuStrip = null;
				}
				_valueControl = value;
				if (_valueControl != null) {
					_valueControl.ContextMenuStrip = _contextMenuStrip;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string PopupText {
			get {
				return _popupText;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object PopupValue {
			get {
				return _popupValue;
			}
			protected set {
				_popupValue = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ResultValue {
			get {
				return _resultValue;
			}
			protected set {
				_resultValue = value;
			}
		}

		/// <summary>
		/// Moves the Opening and Opened handlers from the old strip to the new one. UltraGrid and
		/// ValueControl attach whichever strip is current when they are assigned, so replacing it
		/// later does not reach controls already attached.
		/// </summary>
		protected ContextMenuStrip InternalContextMenuStrip {
			get {
				return _contextMenuStrip;
			}
			set {
				if (_contextMenuStrip != null) {
					_contextMenuStrip.Opened -= _contextMenuStrip_Opened;
					_contextMenuStrip.Opening -= _contextMenuStrip_Opening;
				}
				_contextMenuStrip = value;
				if (_contextMenuStrip != null) {
					_contextMenuStrip.Opened += _contextMenuStrip_Opened;
					_contextMenuStrip.Opening += _contextMenuStrip_Opening;
				}
			}
		}

		#endregion

		#endregion

		#region Base Method Overrides

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (_components != null) {
					_components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Event Handling

		private void UltraGrid_MouseDown(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				RightClickSelectRow(sender as UltraGrid, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Recomputes the popup state on every opening. Every item in the strip must be a
		/// ToolStripMenuItem, because the loop casts each one.
		/// </summary>
		private void _contextMenuStrip_Opening(object sender, CancelEventArgs e) {
			PrepareContextMenu(null);
			var cancel = true;
			if (_readOnly == false) {
				foreach (ToolStripMenuItem item in _contextMenuStrip.Items) {
					if (item.Enabled) {
						cancel = false;
						break;
					}
				}
			}
			e.Cancel = cancel;
		}

		/// <summary>
		/// Hiding each disabled item after opening leaves only the actions PerformSecurity allowed.
		/// Visibility is recomputed from the Enabled flags on every opening.
		/// </summary>
		private void _contextMenuStrip_Opened(object sender, EventArgs e) {
			foreach (var item in _contextMenuStrip.Items) {
				var toolStripItem = (ToolStripMenuItem)item;
				toolStripItem.Visible = toolStripItem.Enabled;
			}
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			_components = new Container();
			SuspendLayout();

			//
			// OnTheFlyContextMenuBase
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "OnTheFlyContextMenuBase";
			ResumeLayout(false);
		}

		#endregion
	}
}
