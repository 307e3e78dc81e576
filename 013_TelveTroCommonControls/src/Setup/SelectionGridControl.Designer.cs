using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Formatter = TelveTro.Common.Formatter;

namespace TelveTro.Common.Controls.Setup
{
	public partial class SelectionGridControl : UserControl, ISequencerList, ITranslator
	{
		private readonly ArrayList _history = new ArrayList();
		private bool _isNew;
		private string _primaryColumn = "";
		private bool _dataSourceChanging;
		private bool textRemoved;
		private string previousText = "";
		private bool _positionDelayTimerOff;

		protected System.Windows.Forms.Panel listPanel;
		protected System.Windows.Forms.TableLayoutPanel listTopPanel;
		protected System.Windows.Forms.Panel listCenterPanel;
		protected NaturalOrderGrid listUltraGrid;
		private CaptionLabel _searchLabel;
		private UltraTextEditor _searchUltraTextEditor;
		private Timer _searchTimer;
		private Timer _positionDelayTimer;
		private IContainer components;

		#region Constructor(s) and Destructor

		public SelectionGridControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Override Methods

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (listUltraGrid.ActiveRow != null)
			{
				listUltraGrid.ActiveRow.Selected = true;
			}
		}

		#endregion

		#region Public Properties

		public object Current
		{
			get
			{
				var bm = BindingContext[DataSource, DataMember];
				if (bm.Position >= 0)
				{
					return bm.Current;
				}
				return null;
			}
		}

		public object DataSource
		{
			get
			{
				return listUltraGrid.DataSource;
			}
			set
			{
				if (listUltraGrid.DataSource != value)
				{
					_dataSourceChanging = true;
					listUltraGrid.DataSource = value;
					_dataSourceChanging = false;
				}
			}
		}

		public string DataMember
		{
			get
			{
				return listUltraGrid.DataMember;
			}
			set
			{
				listUltraGrid.DataMember = value;
			}
		}

		/// <summary>
		/// The primary column to be searched against.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[Description("The primary column to be searched against.")]
		public string PrimaryColumn
		{
			get { return _primaryColumn; }
			set
			{
				_primaryColumn = value;
			}
		}

		/// <summary>
		/// The delay before changing to a new row if LoadOnActivate is true.
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		[DefaultValue(500)]
		[Description("The delay before changing to a new row if LoadOnActivate is true.")]
		public int PositionDelay
		{
			get
			{
				if (_positionDelayTimerOff)
				{
					return 0;
				}
				return _positionDelayTimer.Interval;
			}
			set
			{
				_positionDelayTimerOff = (value <= 0);
				if (!_positionDelayTimerOff)
				{
					_positionDelayTimer.Interval = value;
				}
			}
		}

		public UltraGrid UltraGrid
		{
			get
			{
				return listUltraGrid;
			}
		}

		public bool HasItems
		{
			get { return listUltraGrid != null && listUltraGrid.Rows.Count > 0; }
		}

		#endregion

		#region Public Methods

		public void AddNew()
		{
			_isNew = true;
			listUltraGrid.ActiveRow = null;
			if (listUltraGrid.ActiveRow == null)
			{
				BindingContext[DataSource, DataMember].AddNew();
			}
		}

		public void CancelCurrentEdit()
		{
			BindingContext[DataSource, DataMember].CancelCurrentEdit();
			if (_isNew)
			{
				NavigateBack();
			}
			_isNew = false;
		}

		public void NavigateBack()
		{
			while (_history.Count > 0)
			{
				var row = (UltraGridRow)_history[_history.Count - 1];
				_history.RemoveAt(_history.Count - 1);

				if (listUltraGrid.Rows.Contains(row))
				{
					row.Activate();
					return;
				}
			}

			if (listUltraGrid.Rows.Count > 0)
			{
				listUltraGrid.Rows[0].Activate();
			}
		}

		public void EndCurrentEdit()
		{
			BindingContext[DataSource, DataMember].EndCurrentEdit();
			_isNew = false;
		}

		public void PerformTranslation()
		{
			_searchLabel.Text = ControlStrings.SelectionGridControl_Search_Label;
		}

		public event EventHandler CurrentChanged;
		public event CancelEventHandler CurrentChanging;
		public event DoubleClickRowEventHandler DoubleClickRow;

		protected virtual void OnCurrentChanged(EventArgs e)
		{
			if (CurrentChanged != null)
			{
				CurrentChanged(this, e);
			}
		}

		protected virtual void OnCurrentChanging(CancelEventArgs e)
		{
			if (CurrentChanging != null)
			{
				CurrentChanging(this, e);
			}
		}

		protected virtual void OnDoubleClickRow(DoubleClickRowEventArgs e)
		{
			if (DoubleClickRow != null)
			{
				DoubleClickRow(this, e);
			}
		}

		#endregion

		#region Private Event Handlers

		private void listUltraGrid_AfterRowActivate(object sender, EventArgs e)
		{
			if (listUltraGrid.ActiveRow != null)
			{
				if (!_dataSourceChanging)
				{
					listUltraGrid.ActiveRow.Selected = true;
				}
				_history.Add(listUltraGrid.ActiveRow);
			}

			if(PositionDelay <= 0)
			{
				OnCurrentChanged(e);
				return;
			}
			_positionDelayTimer.Stop();
			_positionDelayTimer.Start();
		}

		private void listUltraGrid_BeforeRowDeactivate(object sender, CancelEventArgs e)
		{
			OnCurrentChanging(e);
		}

		private void listUltraGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			if (e.Row != null)
			{
				if (_positionDelayTimer.Enabled)
				{
					_positionDelayTimer.Stop();
					OnCurrentChanged(EventArgs.Empty);
				}
				e.Row.Activate();
				if (e.Row.IsActiveRow)
				{
					e.Row.Selected = true;
					OnDoubleClickRow(e);
				}
			}
		}

		private void Search_KeyDown(object sender, KeyEventArgs e)
		{
			CheckForRemovedText(e.KeyCode);
			_searchTimer.Enabled = true;
			_searchTimer.Stop();
			_searchTimer.Start();
		}


		private void SearchTimer_Tick(object sender, EventArgs e)
		{
			_searchTimer.Enabled = false;
			AutoComplete();
		}

		#endregion

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			listPanel = new System.Windows.Forms.Panel();
			listCenterPanel = new System.Windows.Forms.Panel();
			listUltraGrid = new NaturalOrderGrid();
			listTopPanel = new System.Windows.Forms.TableLayoutPanel();
			_searchUltraTextEditor = new UltraTextEditor();
			_searchLabel = new CaptionLabel();
			_searchTimer = new Timer(components);
            this._positionDelayTimer = new System.Windows.Forms.Timer(this.components);
            this.listPanel.SuspendLayout();
            this.listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listUltraGrid)).BeginInit();
            this.listTopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._searchUltraTextEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // listPanel
            // 
            this.listPanel.Controls.Add(this.listCenterPanel);
            this.listPanel.Controls.Add(this.listTopPanel);
            this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPanel.Location = new System.Drawing.Point(0, 0);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(256, 464);
            this.listPanel.TabIndex = 2;
            this.listPanel.TabStop = false;
            // 
            // listCenterPanel
            // 
            this.listCenterPanel.Controls.Add(this.listUltraGrid);
            this.listCenterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listCenterPanel.Location = new System.Drawing.Point(0, 32);
            this.listCenterPanel.Name = "listCenterPanel";
            this.listCenterPanel.Size = new System.Drawing.Size(256, 432);
            this.listCenterPanel.TabIndex = 2;
            this.listCenterPanel.TabStop = false;
            // 
            // listUltraGrid
            // 
            this.listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this.listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.listUltraGrid.DisplayLayout.Override.NullText = "";
            this.listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this.listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.listUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listUltraGrid.Location = new System.Drawing.Point(0, 0);
            this.listUltraGrid.Name = "listUltraGrid";
            this.listUltraGrid.Size = new System.Drawing.Size(256, 432);
            this.listUltraGrid.TabIndex = 0;
            this.listUltraGrid.AfterRowActivate += new System.EventHandler(this.listUltraGrid_AfterRowActivate);
            this.listUltraGrid.BeforeRowDeactivate += new System.ComponentModel.CancelEventHandler(this.listUltraGrid_BeforeRowDeactivate);
            this.listUltraGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.listUltraGrid_DoubleClickRow);
            // 
            // listTopPanel
            // 
            this.listTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.listTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.listTopPanel.Controls.Add(this._searchLabel, 0, 0);
            this.listTopPanel.Controls.Add(this._searchUltraTextEditor, 1, 0);
            this.listTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.listTopPanel.Location = new System.Drawing.Point(0, 0);
            this.listTopPanel.Name = "listTopPanel";
            this.listTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.listTopPanel.Size = new System.Drawing.Size(256, 28);
            this.listTopPanel.TabIndex = 1;
            this.listTopPanel.TabStop = false;
            // 
            // _searchUltraTextEditor
            // 
            this._searchUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._searchUltraTextEditor.Location = new System.Drawing.Point(48, 4);
            this._searchUltraTextEditor.Name = "_searchUltraTextEditor";
            this._searchUltraTextEditor.Size = new System.Drawing.Size(204, 21);
            this._searchUltraTextEditor.TabIndex = 1;
            this._searchUltraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Search_KeyDown);
            // 
            // _searchLabel
            // 
            this._searchLabel.AutoSize = true;
            this._searchLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._searchLabel.Name = "_searchLabel";
            this._searchLabel.Size = new System.Drawing.Size(44, 23);
            this._searchLabel.TabIndex = 0;
            this._searchLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _searchTimer
            // 
            this._searchTimer.Tick += new System.EventHandler(this.SearchTimer_Tick);
            // 
            // _positionDelayTimer
            // 
            this._positionDelayTimer.Interval = 500;
            this._positionDelayTimer.Tick += new System.EventHandler(this._positionDelayTimer_Tick);
            // 
            // SelectionGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listPanel);
            this.Name = "SelectionGridControl";
            this.Size = new System.Drawing.Size(256, 464);
            this.listPanel.ResumeLayout(false);
            this.listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.listUltraGrid)).EndInit();
            this.listTopPanel.ResumeLayout(false);
            this.listTopPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._searchUltraTextEditor)).EndInit();
            this.ResumeLayout(false);
		}
	}
}
