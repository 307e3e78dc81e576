/*
 * Supplies a grid or search-box context menu with Add, Edit and Delete items. Each item passes the
 * current key value to an OnTheFlyStarter built from a caller-supplied screen delegate. When the
 * menu opens, the base class fills PopupValue and PopupText and then calls PerformSecurity. Here
 * PerformSecurity enables an item only when the delegate is set, that item's Allow flag is on and,
 * for Edit and Delete, the key value is an int. A clicked item runs the matching starter call,
 * stores any result in ResultValue and raises the matching base event.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

#endregion

namespace TelveTro.Common.Controls.Grid {
	public class OnTheFlyContextMenuStrip : OnTheFlyContextMenuStripBase {
		/// <summary>
		///     Container for holding components.
		/// </summary>
		private IContainer _components;
		private ContextMenuStrip _contextMenuStrip;
		private bool _allowAdd = true;
		private bool _allowDelete = true;
		private bool _allowEdit = true;
		private OnTheFlyStarter.CreateScreenDelegate _createEntryScreenDelegate;
		private ToolStripMenuItem _addEntryToolStripMenuItem;
		private ToolStripMenuItem _deleteEntryToolStripMenuItem;
		private ToolStripMenuItem _editEntryToolStripMenuItem;
		private bool _requirePopupValueOnAdd;
		#region Methods

		#region Constructors

		/// <summary>
		/// Registering the designer-built strip as InternalContextMenuStrip hooks its Opening and
		/// Opened events and lets the UltraGrid and ValueControl setters pass their check, so it
		/// must come before either is assigned.
		/// </summary>
		public OnTheFlyContextMenuStrip() {
			InitializeComponent();
			InternalContextMenuStrip = _contextMenuStrip;
			OnTheFlyStrings = new OnTheFlyStrings();
		}

		#endregion

		/// <summary>
		/// Copies the settings that drive the menu into a fresh instance with its own strip; the
		/// copy is attached to no grid or value control until UltraGrid or ValueControl is set on
		/// it.
		/// </summary>
		public OnTheFlyContextMenuStrip Clone() {
			var clone = new OnTheFlyContextMenuStrip {
				AllowAdd = AllowAdd,
				AllowDelete = AllowDelete,
				AllowDrop = AllowDrop,
				AllowEdit = AllowEdit,
				CreateEntryScreenDelegate = CreateEntryScreenDelegate,
				KeyMember = KeyMember,
				OnTheFlyStrings = OnTheFlyStrings
			};
			return clone;
		}

		/// <summary>
		/// Passes PopupText, which the base fills only when the value control held null or DBNull,
		/// so Add can start from typed text. AddItemCalled is raised even when the delegate is null
		/// or adding is off.
		/// </summary>
		protected virtual void AddEntry(OnTheFlyStarter.CreateScreenDelegate createScreenDelegate) {
			if (createScreenDelegate != null && _allowAdd) {
				var ots = new OnTheFlyStarter(createScreenDelegate);
				ResultValue = ots.AddOnTheFly(this, KeyMember, PopupText);
			}
			OnAddItemCalled();
		}

		/// <summary>
		/// ResultValue takes the popup key only when the starter returns true; otherwise it keeps
		/// the null set by PrepareContextMenu when the menu opened. EditItemCalled fires either
		/// way.
		/// </summary>
		protected virtual void EditEntry(OnTheFlyStarter.CreateScreenDelegate createScreenDelegate) {
			if (createScreenDelegate != null && _allowEdit) {
				var ots = new OnTheFlyStarter(createScreenDelegate);
				if (ots.EditOnTheFly(this, KeyMember, PopupValue)) {
					ResultValue = PopupValue;
				}
			}
			OnEditItemCalled();
		}

		/// <summary>
		/// Same pattern as EditEntry: only a true result from the starter puts the popup key into
		/// ResultValue.
		/// </summary>
		protected virtual void DeleteEntry(OnTheFlyStarter.CreateScreenDelegate createScreenDelegate) {
			if (createScreenDelegate != null && _allowDelete) {
				var ots = new OnTheFlyStarter(createScreenDelegate);
				if (ots.DeleteOnTheFly(this, KeyMember, PopupValue)) {
					ResultValue = PopupValue;
				}
			}
			OnDeleteItemCalled();
		}

		#region Properties

		/// <summary>
		/// While this delegate is null, PerformSecurity disables all three items.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OnTheFlyStarter.CreateScreenDelegate CreateEntryScreenDelegate {
			get {
				return _createEntryScreenDelegate;
			}
			set {
				_createEntryScreenDelegate = value;
			}
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Determines if new items can be added.")]
		public bool AllowAdd {
			get {
				return _allowAdd;
			}
			set {
				_allowAdd = value;
			}
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Determines if items can be edited.")]
		public bool AllowEdit {
			get {
				return _allowEdit;
			}
			set {
				_allowEdit = value;
			}
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Determines if items can be deleted.")]
		public bool AllowDelete {
			get {
				return _allowDelete;
			}
			set {
				_allowDelete = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OnTheFlyStrings OnTheFlyStrings { get; set; }

		/// <summary>
		/// When true, Add also requires the popup value to be an int, the same test Edit and Delete
		/// always apply.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Determines a popup value is required for adding an item.")]
		public bool RequirePopupValueOnAdd {
			get {
				return _requirePopupValueOnAdd;
			}
			set {
				_requirePopupValueOnAdd = value;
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

		/// <summary>
		/// The base call runs first because it resets the popup state and calls PerformSecurity.
		/// The captions are then read from OnTheFlyStrings, which must be non-null, and they are
		/// set even in read-only mode.
		/// </summary>
		public override void PrepareContextMenu(UltraGridCell cell) {
			base.PrepareContextMenu(cell);
			_addEntryToolStripMenuItem.Text = OnTheFlyStrings.AddMenuItemText();
			_editEntryToolStripMenuItem.Text = OnTheFlyStrings.EditMenuItemText();
			_deleteEntryToolStripMenuItem.Text = OnTheFlyStrings.DeleteMenuItemText();
		}

		protected override void PerformSecurity() {
			base.PerformSecurity();
			// Example: with the delegate set, all Allow flags on and PopupValue null from a row
			// with no key, only Add is enabled when RequirePopupValueOnAdd is false. When it is
			// true, no item is enabled, so the base Opening handler cancels the menu.
			_addEntryToolStripMenuItem.Enabled = _createEntryScreenDelegate != null && _allowAdd && (!_requirePopupValueOnAdd || PopupValue is int);
			_editEntryToolStripMenuItem.Enabled = _createEntryScreenDelegate != null && _allowEdit && PopupValue is int;
			_deleteEntryToolStripMenuItem.Enabled = _createEntryScreenDelegate != null && _allowDelete && PopupValue is int;
		}

		#endregion

		#region Event Handling

		private void _addEntryToolStripMenuItem_Click(object sender, EventArgs e) {
			AddEntry(_createEntryScreenDelegate);
		}

		private void _editEntryToolStripMenuItem_Click(object sender, EventArgs e) {
			EditEntry(_createEntryScreenDelegate);
		}

		private void _deleteEntryToolStripMenuItem_Click(object sender, EventArgs e) {
			DeleteEntry(_createEntryScreenDelegate);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			_components = new Container();
			_contextMenuStrip = new ContextMenuStrip(_components);
			_addEntryToolStripMenuItem = new ToolStripMenuItem();
			_editEntryToolStripMenuItem = new ToolStripMenuItem();
			_deleteEntryToolStripMenuItem = new ToolStripMenuItem();
			_contextMenuStrip.SuspendLayout();
			SuspendLayout();

			//
			// _contextMenuStrip
			//
			_contextMenuStrip.Items.AddRange(new ToolStripItem[] { _addEntryToolStripMenuItem, _editEntryToolStripMenuItem, _deleteEntryToolStripMenuItem });
			_contextMenuStrip.Name = "_contextMenuStrip";
			_contextMenuStrip.RenderMode = ToolStripRenderMode.System;
			_contextMenuStrip.ShowImageMargin = false;
			_contextMenuStrip.Size = new System.Drawing.Size(128, 92);

			//
			// _addEntryToolStripMenuItem
			//
			_addEntryToolStripMenuItem.Name = "_addEntryToolStripMenuItem";
			_addEntryToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
			_addEntryToolStripMenuItem.Click += _addEntryToolStripMenuItem_Click;

			//
			// _editEntryToolStripMenuItem
			//
			_editEntryToolStripMenuItem.Name = "_editEntryToolStripMenuItem";
			_editEntryToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
			_editEntryToolStripMenuItem.Click += _editEntryToolStripMenuItem_Click;

			//
			// _deleteEntryToolStripMenuItem
			//
			_deleteEntryToolStripMenuItem.Name = "_deleteEntryToolStripMenuItem";
			_deleteEntryToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
			_deleteEntryToolStripMenuItem.Click += _deleteEntryToolStripMenuItem_Click;

			//
			// OnTheFlyContextMenuStrip
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "OnTheFlyContextMenuStrip";
			_contextMenuStrip.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
