/*
 * Provides an abstract WinForms base view that puts a context list (a grid of records) in a docked
 * pane on the left and a detail panel on the right, with Enter, Cancel and Done buttons. Clicks on
 * the list's Add, Edit and Delete buttons and on the commit buttons are re-raised as this view's
 * own events, so a presenter can react without touching the controls. Before the list moves to
 * another row, the list's presenter is asked whether the current record may be left, and a refusal
 * cancels the move. UpdateViewState switches between browsing the list and editing the detail. The
 * list filter is stored here, so it can be set before any data is bound.
 */
#region

using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls.UserControl;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using System.Data;
using Infragistics.Practices.CompositeUI.WinForms;

#endregion

namespace TelveTro.Practice.AppCommon.ContextView {
	/// <summary>
	/// Subclasses supply DetailWorkspace, which SelectFirstTab and SelectFirstControl use to find
	/// the detail controls.
	/// </summary>
	[SmartPart]
	[System.CLSCompliant(false)]
	public abstract class ContextView : BaseView, IContextView, IBaseView, ISaveableView {
		#region Public Members

		/// <summary>
		/// Events
		/// </summary>
		public event EventHandler OnAdd;

		public event EventHandler OnEdit;
		public event EventHandler OnDelete;
		public event EventHandler OnEnter;
		public event EventHandler OnCancel;
		public event EventHandler OnDone;
		public event EventHandler OnLoad;
		/// <summary>
		/// Relayed from the list's own OnContextListKeyUpdate through
		/// dataGridView1_SelectionChanged.
		/// </summary>
		public event NavigationHandler OnContextListKeyUpdate;

		/// <summary>
		/// Both sort events are re-raised with this view as the sender rather than the list.
		/// </summary>
		public event BeforeSortChangeEventHandler BeforeSortChange;
		public event BandEventHandler AfterSortChange;


		/// <summary>
		/// Presenter to use for the Context List.
		/// </summary>
		public ContextListPresenterBase ContextListPresenter {
			// Write-only, but OkayToLeaveCurrentRecord reads the presenter back from the list to
			// decide whether a row change is allowed.
			set { _contextList.Presenter = value; }
		}


		/// <summary>
		/// The data set to use for the context list.
		/// </summary>
		public DataSet ContextListDataSet {
			set {
				// The bound table is the presenter's PrimaryTableName when Presenter is a
				// ContextPresenter; otherwise it is the data set's first table.
				ContextPresenter p = Presenter as ContextPresenter;
				if (p != null) {
					_contextList.GridBindingSource.DataMember = value.Tables[p.PrimaryTableName].TableName;
				}
				else { _contextList.GridBindingSource.DataMember = value.Tables[0].TableName; }
				// Reapplies the stored filter, so a filter set before any data set was bound still
				// takes effect here.
				_contextList.GridBindingSource.Filter = _contextListFilter;
				_contextList.GridBindingSource.DataSource = value;

			}

			

		}


		/// <summary>
		/// Filter to use when filtering the Context List
		/// </summary>
		public string ContextListFilter {
			get { return _contextListFilter; }
			set {
				_contextListFilter = value;
				// Before a data source is bound, the value is only kept for the ContextListDataSet
				// setter to apply.
				if (_contextList.GridBindingSource.DataSource != null) {
					_contextList.GridBindingSource.Filter = value;
				}
			}
		}


		/// <summary>
		/// Returns the value of the key column.  If nothing is selected then a null is returned.
		/// </summary>
		/// <param name="keyColumnName"></param>
		/// <returns></returns>
		public object GetActiveKey(string keyColumnName) {
			return GetActiveKey(keyColumnName, false);
		}

		public object GetActiveKey(string keyColumnName, bool currentlyInAddMode) {
			// With no selected grid row the result is null, even in add mode.
			if (_contextList._smartGrid.Selected.Rows.Count == 0) {
				return null;
			}

			object c = _contextList.GridBindingSource.Current;
			if (currentlyInAddMode) // This means that the current pointer should be set to the new row.
			{
				// In add mode the new row is taken to be the last item in the binding source; with
				// 5 items that is index 4.
				c = _contextList.GridBindingSource[_contextList.GridBindingSource.Count - 1];
			}
			var rowView = (DataRowView) c;
			if (rowView == null) {
				return null;
			}
			return rowView[keyColumnName];
		}


		public bool SelectListItem(string fieldName, object key) {
			return _contextList.SelectItem(fieldName, key);
		}

		public void ShowDoneButton(bool show, bool alwaysEnabled) {
			// The flag only takes effect at the next UpdateViewState call, which is where Done's
			// Enabled state is set.
			_alwaysEnableDoneButton = alwaysEnabled;
			_done.Visible = show;
		}

		public void PrepareAddListItem() {
			_contextList.AddMode();
		}

		public void CancelListItem() {
			_contextList.Cancel();
		}

		public SmartUserControl SmartPart {
			get { return this; }
		}


		/// <summary>
		/// enable true means edit mode: detail controls, Enter and Cancel are enabled and the list
		/// buttons are disabled. False reverses this.
		/// </summary>
		public void UpdateViewState(bool enable) {
			UpdateControlState(this, _detailPanel, enable);
			_contextList.EnableButtons = !enable;
			_enter.Enabled = enable;
			_cancel.Enabled = enable;

			if (_alwaysEnableDoneButton) {
				_done.Enabled = true;
			}
			else { _done.Enabled = enable; }
			if (enable) {
				// In edit mode the Enter key presses Enter; while browsing it presses the list's
				// Add button.
				AcceptButton = _enter;
			}
			else {
				AcceptButton = _contextList._add;
			}
		}


		public string ContextListName {
			// Pane 0 of dock area 0 is the pane that InitializeComponent builds around
			// _contextList.
			set { _dockWorkspace.DockAreas[0].Panes[0].Text = value; } //This was as designed.
		}


		public bool OkayToLeaveCurrentRecord() {
			//Get the presenter and call our save.

			ContextListPresenterBase clp = _contextList.Presenter as ContextListPresenterBase;
			// Without a ContextListPresenterBase there is nothing to check, so leaving the record
			// is always allowed.
			if (clp == null) {
				return true;
			}
			return clp.OkayToMoveToNewRow();
		}


		public void ManualSort(string fieldName) {
			ManualSort(fieldName, false);
		}


		public void ManualSort(string fieldName, bool descending) {
			_contextList.ManualSort(fieldName, descending);
		}


		public void SetToFirstItemInList() {
			_contextList.SetToFirstItemInList();
		}

		public void SelectFirstTab() {
			// Only tabbed detail workspaces are switched; other workspace types are left as they
			// are.
			var tabWorkspace = DetailWorkspace as TabWorkspace;
			if (tabWorkspace != null) {
				tabWorkspace.SelectTab(0);
			}
		}

		public void SelectFirstControl() {
			var activeSmartPart = DetailWorkspace.ActiveSmartPart as Control;
			Control firstControl = FirstControlInTabOrder(activeSmartPart);
			if (firstControl != null) {
				firstControl.Select();
				var firstControlBase = firstControl as TextBoxBase;
				// Selecting all the text in a text box lets the user's first keystroke replace the
				// old value.
				if (firstControlBase != null) {
					firstControlBase.SelectAll();
				}
			}
		}

		#endregion Public Members

		/// <summary>
		/// Workspace that shows the detail of the selected record.
		/// </summary>
		protected abstract IWorkspace DetailWorkspace { get; }

		#region Constructor

		protected ContextView() {
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// Lets Escape trigger the Cancel button. The Enter, Cancel, Done and Load handlers are
			// wired in InitializeComponent; only the list's events are wired here.
			CancelButton = _cancel;

			_contextList._add.Click += Add_Click;
			_contextList._delete.Click += _delete_Click;
			_contextList._edit.Click += _edit_Click;
			_contextList.OnContextListKeyUpdate += dataGridView1_SelectionChanged;
			_contextList.OnBeforeContextListRowChange += _contextList_OnBeforeContextListRowChange;
			_contextList.BeforeSortChange += _contextList_BeforeSortChange;
			_contextList.AfterSortChange += _contextList_AfterSortChange;
		}

		#endregion Constructor

		#region Event Handling

		private void _enter_Click(object sender, EventArgs e) {
			if (OnEnter != null) {
				// Focus moves to the grid before Enter's subscribers run, and only when there is a
				// subscriber.
				_contextList._smartGrid.Focus();
				OnEnter(sender, e); // Raise Event
			}
		}

		private void _cancel_Click(object sender, EventArgs e) {
			if (OnCancel != null) {
				OnCancel(sender, e); // Raise Event
				// Here the grid gets focus after the subscribers have run.
				_contextList._smartGrid.Focus();
			}
		}

		private void _done_Click(object sender, EventArgs e) {
			if (OnDone != null) {
				OnDone(sender, e); // Raise Event
			}
		}

		private void _edit_Click(object sender, EventArgs e) {
			if (OnEdit != null) {
				OnEdit(sender, e); // Raise Event
			}
			// The first detail control is focused even when nothing handles OnEdit.
			SelectFirstControl();
		}

		private void _delete_Click(object sender, EventArgs e) {
			if (OnDelete != null) {
				OnDelete(sender, e); // Raise Event
			}
		}


		private void Add_Click(object sender, EventArgs e) {
			if (OnAdd != null) {
				OnAdd(sender, e); // Raise Event
			}
			// Switching to the first tab before focusing ensures the focused control is on the tab
			// the user sees first.
			SelectFirstTab();
			SelectFirstControl();
		}

		/// <summary>
		/// Returns the first control in tab order.
		/// </summary>
		/// <param name="parentControl">Parent control where the search should begin.</param>
		/// <returns>First control in TabOrder.</returns>
		private static Control FirstControlInTabOrder(Control parentControl) {
			// A control with no children is returned as is; this ends the recursion below.
			if (parentControl.Controls.Count == 0) {
				return parentControl;
			}
			Control firstControl = parentControl.GetNextControl(null, true);
			Control nextControl = parentControl.GetNextControl(firstControl, true);
			// Walks forward through the tab order until a TabStop control is found; if none is
			// found, the first control in tab order is kept.
			while (!firstControl.TabStop && nextControl != null) {
				if (nextControl.TabStop) {
					firstControl = nextControl;
				}
				nextControl = parentControl.GetNextControl(nextControl, true);
			}
			// A container that cannot take focus itself is searched again for its own first child
			// in tab order.
			if (!firstControl.CanSelect) {
				firstControl = FirstControlInTabOrder(firstControl);
			}

			return firstControl;
		}


		private void dataGridView1_SelectionChanged(object sender) {
			if (OnContextListKeyUpdate != null) {
				OnContextListKeyUpdate(sender); // Raise Event
			}
		}


		private void ContextView_Load(object sender, EventArgs e) {
			if (OnLoad != null) {
				OnLoad(sender, e); // Raise Event
			}
		}


		private void _contextList_OnBeforeContextListRowChange(object sender, System.ComponentModel.CancelEventArgs e) {
			// Keeps a cancel that another handler already set; otherwise a false answer from the
			// presenter keeps the list on the current row.
			e.Cancel = e.Cancel || !OkayToLeaveCurrentRecord();
		}


		private void _contextList_BeforeSortChange(object sender, BeforeSortChangeEventArgs e) {
			if (BeforeSortChange != null) {
				BeforeSortChange(this, e);
			}
		}

		private void _contextList_AfterSortChange(object sender, BandEventArgs e) {
			if (AfterSortChange != null) {
				AfterSortChange(this, e);
			}
		}

		#endregion Event Handling

		/// <summary>
		/// For ISaveableView, saving means passing the same presenter check as leaving the current
		/// record.
		/// </summary>
		public bool SaveRecord() {
			return OkayToLeaveCurrentRecord();
		}

		#region Private Members

		/// <summary>
		/// Applied by the ContextListDataSet setter whenever a data set is bound.
		/// </summary>
		private string _contextListFilter;
		private bool _alwaysEnableDoneButton;

		#endregion

		#region Windows Form Designer

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		protected UltraDockWorkspace _dockWorkspace;
		protected AutoHideControl _ContextControlAutoHideControl;
		protected UnpinnedTabArea _ContextControlUnpinnedTabAreaTop;
		protected UnpinnedTabArea _ContextControlUnpinnedTabAreaBottom;
		protected UnpinnedTabArea _ContextControlUnpinnedTabAreaLeft;
		protected UnpinnedTabArea _ContextControlUnpinnedTabAreaRight;


		protected WindowDockingArea windowDockingArea1;
		protected DockableWindow dockableWindow1;
		protected Panel _detailPanel;
		protected Button _done;
		public Button _cancel;
		protected Button _enter;
		public ContextList _contextList;
		protected FlowLayoutPanel _commitmentPanel;
		protected Panel _bottomDetailPanel;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Builds the layout: _contextList sits in a left dock pane without a close button, and the
		/// detail panel fills the rest, with the commit buttons at its bottom right in
		/// right-to-left order.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("a32ca3c2-3f3b-4e18-ab7f-3cc0cfe18404"));
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new DockableControlPane(new System.Guid("16cd2f54-3675-4db9-9c1f-aa1624a56528"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("a32ca3c2-3f3b-4e18-ab7f-3cc0cfe18404"), -1);
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			this._contextList = new TelveTro.Practice.AppCommon.ContextView.ContextList();
			this._commitmentPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._done = new System.Windows.Forms.Button();
			this._cancel = new System.Windows.Forms.Button();
			this._enter = new System.Windows.Forms.Button();
			this._dockWorkspace = new Infragistics.Practices.CompositeUI.WinForms.UltraDockWorkspace(this.components);
			this._ContextControlUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._ContextControlUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._ContextControlUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._ContextControlUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._ContextControlAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
			this._detailPanel = new System.Windows.Forms.Panel();
			this._bottomDetailPanel = new System.Windows.Forms.Panel();
			this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this._commitmentPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._dockWorkspace)).BeginInit();
			this._detailPanel.SuspendLayout();
			this._bottomDetailPanel.SuspendLayout();
			this.windowDockingArea1.SuspendLayout();
			this.dockableWindow1.SuspendLayout();
			this.SuspendLayout();
			// 
			// smartPanelControl
			// 
			this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
			this.smartPanelControl.Location = new System.Drawing.Point(217, 0);
			this.smartPanelControl.Size = new System.Drawing.Size(375, 464);
			// 
			// _contextList
			// 
			this._contextList.BackColor = System.Drawing.SystemColors.Control;
			this._contextList.CausesValidation = false;
			this._contextList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._contextList.Location = new System.Drawing.Point(0, 23);
			this._contextList.Name = "_contextList";
			this._contextList.Presenter = null;
			this._contextList.ShowSmartGridsDisabledNonEditMode = false;
			this._contextList.Size = new System.Drawing.Size(212, 441);
			this._contextList.TabIndex = 0;
			// 
			// _commitmentPanel
			// 
			this._commitmentPanel.Controls.Add(this._done);
			this._commitmentPanel.Controls.Add(this._cancel);
			this._commitmentPanel.Controls.Add(this._enter);
			this._commitmentPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this._commitmentPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._commitmentPanel.Location = new System.Drawing.Point(128, 0);
			this._commitmentPanel.Name = "_commitmentPanel";
			this._commitmentPanel.Size = new System.Drawing.Size(247, 30);
			this._commitmentPanel.TabIndex = 0;
			// 
			// _done
			// 
			this._done.AutoSize = true;
			this._done.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._done.Location = new System.Drawing.Point(169, 3);
			this._done.MinimumSize = new System.Drawing.Size(75, 23);
			this._done.Name = "_done";
			this._done.Size = new System.Drawing.Size(75, 23);
			this._done.Visible = false;
			this._done.TabIndex = 2;
			this._done.UseVisualStyleBackColor = false;
			this._done.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._done.Click += new System.EventHandler(this._done_Click);
			// 
			// _cancel
			// 
			this._cancel.AutoSize = true;
			this._cancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cancel.CausesValidation = false;
			this._cancel.Location = new System.Drawing.Point(88, 3);
			this._cancel.MinimumSize = new System.Drawing.Size(75, 23);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 23);
			this._cancel.UseVisualStyleBackColor = false;
			this._cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancel.TabIndex = 1;
			this._cancel.Click += new System.EventHandler(this._cancel_Click);
			// 
			// _enter
			// 
			this._enter.AutoSize = true;
			this._enter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._enter.Location = new System.Drawing.Point(7, 3);
			this._enter.MinimumSize = new System.Drawing.Size(75, 23);
			this._enter.Name = "_enter";
			this._enter.Size = new System.Drawing.Size(75, 23);
			this._enter.TabIndex = 0;
			this._enter.UseVisualStyleBackColor = false;
			this._enter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._enter.Click += new System.EventHandler(this._enter_Click);
			// 
			// _dockWorkspace
			// 
			this._dockWorkspace.AnimationEnabled = false;
			this._dockWorkspace.AnimationSpeed = Infragistics.Win.UltraWinDock.AnimationSpeed.FastSpeed;
			this._dockWorkspace.BorderStyleSplitterBars = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance8.BackColor = System.Drawing.SystemColors.ControlDark;
			appearance8.FontData.BoldAsString = "True";
			appearance8.FontData.SizeInPoints = 12F;
			appearance8.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this._dockWorkspace.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
			this._dockWorkspace.DefaultPaneSettings.CaptionAppearance = appearance8;
			dockableControlPane1.Control = this._contextList;
			dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(137, 39, 213, 360);
			dockableControlPane1.Size = new System.Drawing.Size(100, 100);
			dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
			dockAreaPane1.Size = new System.Drawing.Size(212, 464);
			dockAreaPane1.TextTab = "";
			this._dockWorkspace.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
			this._dockWorkspace.HostControl = this;
			this._dockWorkspace.ShowCloseButton = false;
			this._dockWorkspace.ShowDisabledButtons = false;
			appearance11.BackColor = System.Drawing.Color.Transparent;
			this._dockWorkspace.SplitterBarAppearance = appearance11;
			// 
			// _ContextControlUnpinnedTabAreaLeft
			// 
			this._ContextControlUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this._ContextControlUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._ContextControlUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
			this._ContextControlUnpinnedTabAreaLeft.Name = "_ContextControlUnpinnedTabAreaLeft";
			this._ContextControlUnpinnedTabAreaLeft.Owner = this._dockWorkspace;
			this._ContextControlUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 464);
			this._ContextControlUnpinnedTabAreaLeft.TabIndex = 5;
			this._ContextControlUnpinnedTabAreaLeft.TabStop = false;
			// 
			// _ContextControlUnpinnedTabAreaRight
			// 
			this._ContextControlUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
			this._ContextControlUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._ContextControlUnpinnedTabAreaRight.Location = new System.Drawing.Point(592, 0);
			this._ContextControlUnpinnedTabAreaRight.Name = "_ContextControlUnpinnedTabAreaRight";
			this._ContextControlUnpinnedTabAreaRight.Owner = this._dockWorkspace;
			this._ContextControlUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 464);
			this._ContextControlUnpinnedTabAreaRight.TabIndex = 6;
			this._ContextControlUnpinnedTabAreaRight.TabStop = false;
			// 
			// _ContextControlUnpinnedTabAreaTop
			// 
			this._ContextControlUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
			this._ContextControlUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._ContextControlUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
			this._ContextControlUnpinnedTabAreaTop.Name = "_ContextControlUnpinnedTabAreaTop";
			this._ContextControlUnpinnedTabAreaTop.Owner = this._dockWorkspace;
			this._ContextControlUnpinnedTabAreaTop.Size = new System.Drawing.Size(592, 0);
			this._ContextControlUnpinnedTabAreaTop.TabIndex = 7;
			this._ContextControlUnpinnedTabAreaTop.TabStop = false;
			// 
			// _ContextControlUnpinnedTabAreaBottom
			// 
			this._ContextControlUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._ContextControlUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._ContextControlUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 464);
			this._ContextControlUnpinnedTabAreaBottom.Name = "_ContextControlUnpinnedTabAreaBottom";
			this._ContextControlUnpinnedTabAreaBottom.Owner = this._dockWorkspace;
			this._ContextControlUnpinnedTabAreaBottom.Size = new System.Drawing.Size(592, 0);
			this._ContextControlUnpinnedTabAreaBottom.TabIndex = 8;
			this._ContextControlUnpinnedTabAreaBottom.TabStop = false;
			// 
			// _ContextControlAutoHideControl
			// 
			this._ContextControlAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._ContextControlAutoHideControl.Location = new System.Drawing.Point(0, 0);
			this._ContextControlAutoHideControl.Name = "_ContextControlAutoHideControl";
			this._ContextControlAutoHideControl.Owner = this._dockWorkspace;
			this._ContextControlAutoHideControl.Size = new System.Drawing.Size(0, 0);
			this._ContextControlAutoHideControl.TabIndex = 13;
			// 
			// _detailPanel
			// 
			this._detailPanel.Controls.Add(this._bottomDetailPanel);
			this._detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._detailPanel.Location = new System.Drawing.Point(217, 0);
			this._detailPanel.Name = "_detailPanel";
			this._detailPanel.Size = new System.Drawing.Size(375, 464);
			this._detailPanel.TabIndex = 1;
			// 
			// _bottomDetailPanel
			// 
			this._bottomDetailPanel.Controls.Add(this._commitmentPanel);
			this._bottomDetailPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._bottomDetailPanel.Location = new System.Drawing.Point(0, 434);
			this._bottomDetailPanel.Name = "_bottomDetailPanel";
			this._bottomDetailPanel.Size = new System.Drawing.Size(375, 30);
			this._bottomDetailPanel.TabIndex = 1;
			// 
			// windowDockingArea1
			// 
			this.windowDockingArea1.Controls.Add(this.dockableWindow1);
			this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
			this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea1.Location = new System.Drawing.Point(0, 0);
			this.windowDockingArea1.Name = "windowDockingArea1";
			this.windowDockingArea1.Owner = this._dockWorkspace;
			this.windowDockingArea1.Size = new System.Drawing.Size(217, 464);
			this.windowDockingArea1.TabIndex = 0;
			// 
			// dockableWindow1
			// 
			this.dockableWindow1.Controls.Add(this._contextList);
			this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow1.Name = "dockableWindow1";
			this.dockableWindow1.Owner = this._dockWorkspace;
			this.dockableWindow1.Size = new System.Drawing.Size(212, 464);
			this.dockableWindow1.TabIndex = 14;
			// 
			// ContextView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._ContextControlAutoHideControl);
			this.Controls.Add(this._detailPanel);
			this.Controls.Add(this._ContextControlUnpinnedTabAreaLeft);
			this.Controls.Add(this._ContextControlUnpinnedTabAreaTop);
			this.Controls.Add(this._ContextControlUnpinnedTabAreaBottom);
			this.Controls.Add(this._ContextControlUnpinnedTabAreaRight);
			this.Controls.Add(this.windowDockingArea1);
			this.Name = "ContextView";
			this.Size = new System.Drawing.Size(592, 464);
			this.Load += new System.EventHandler(this.ContextView_Load);
			this.Controls.SetChildIndex(this.windowDockingArea1, 0);
			this.Controls.SetChildIndex(this._ContextControlUnpinnedTabAreaRight, 0);
			this.Controls.SetChildIndex(this._ContextControlUnpinnedTabAreaBottom, 0);
			this.Controls.SetChildIndex(this._ContextControlUnpinnedTabAreaTop, 0);
			this.Controls.SetChildIndex(this._ContextControlUnpinnedTabAreaLeft, 0);
			this.Controls.SetChildIndex(this._detailPanel, 0);
			this.Controls.SetChildIndex(this.smartPanelControl, 0);
			this.Controls.SetChildIndex(this._ContextControlAutoHideControl, 0);
			this._commitmentPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._dockWorkspace)).EndInit();
			this._detailPanel.ResumeLayout(false);
			this._bottomDetailPanel.ResumeLayout(false);
			this.windowDockingArea1.ResumeLayout(false);
			this.dockableWindow1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Sets the base class property through the interface.
		/// </summary>
		bool IBaseView.ShowSmartGridsDisabledNonEditMode {
			set {
				// The interface setter forwards to the base class property of the same name.
				ShowSmartGridsDisabledNonEditMode = value;
			}
		}
	}
}
