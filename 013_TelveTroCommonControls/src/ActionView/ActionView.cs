/*
 * Hosts three deck workspaces stacked in a one-column table under a bold header label docked at
 * the top. The top and bottom rows start at zero percent height, so only the middle detail
 * workspace shows until PrepareTopView or PrepareBottomView switches the row to AutoSize and the
 * base class sets that workspace's height. The overridden properties hand the designer-created
 * controls to ActionViewBase, whose logic reaches the controls only through those virtual
 * properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Model.Controls;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace TelveTro.Common.Controls.ActionView
{
	[SmartPart]
	public class ActionView : ActionViewBase
	{
		#region Constructors
		public ActionView()
		{
			InitializeComponent();
		}
		#endregion
		
		#region Methods
		public override void PrepareTopView(Size largestViewExtents)
		{
			// Row 0 holds the top workspace; at zero percent it stays collapsed, so it must become
			// AutoSize before the base call sets its height or the new height would not show.
			_tableLayoutPanel.RowStyles[0].SizeType = SizeType.AutoSize;
			base.PrepareTopView(largestViewExtents);
		}

		public override void PrepareBottomView(Size largestViewExtents)
		{
			// Row 2 holds the bottom workspace and needs the same switch as row 0.
			_tableLayoutPanel.RowStyles[2].SizeType = SizeType.AutoSize;
			base.PrepareBottomView(largestViewExtents);
		}
		#endregion

		#region Properties
		public override string Title
		{
			get { return _viewDockTextLabel.Text; }
			set
			{
				// A null or empty title hides the label, so it takes no space above the table.
				_viewDockTextLabel.Visible = (string.IsNullOrEmpty(value) == false);
				_viewDockTextLabel.Text = value;
			}
		}

		/// <summary>
		/// These overrides let base-class code such as OnSearchFilterHeightChanged act on the
		/// workspaces created here instead of the base's null auto-properties.
		/// </summary>
		public override CommonDeckWorkspace TopDeckWorkspace
		{
			get { return _topDeckWorkspace; }
			set { _topDeckWorkspace = value; }
		}

		public override CommonDeckWorkspace BottomDeckWorkspace
		{
			get { return _bottomDeckWorkspace; }
			set { _bottomDeckWorkspace = value; }
		}

		public override OutlookNavPaneHeaderLabel ViewDockTextLabel
		{
			get { return _viewDockTextLabel; }
			set { _viewDockTextLabel = value; }
		}
		#endregion

		#region Component Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private TableLayoutPanel _tableLayoutPanel;
		private OutlookNavPaneHeaderLabel _viewDockTextLabel;
		[CLSCompliant(false)]
		protected CommonDeckWorkspace _topDeckWorkspace;
		[CLSCompliant(false)]
		protected CommonDeckWorkspace _detailWorkspace;
		[CLSCompliant(false)]
		protected CommonDeckWorkspace _bottomDeckWorkspace;

		private void InitializeComponent()
		{
			_tableLayoutPanel = new TableLayoutPanel();
			_topDeckWorkspace = new CommonDeckWorkspace();
			_detailWorkspace = new CommonDeckWorkspace();
			_bottomDeckWorkspace = new CommonDeckWorkspace();
			_viewDockTextLabel = new OutlookNavPaneHeaderLabel();
			_tableLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.ColumnCount = 1;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_tableLayoutPanel.Controls.Add(_topDeckWorkspace, 0, 0);
			_tableLayoutPanel.Controls.Add(_detailWorkspace, 0, 1);
			_tableLayoutPanel.Controls.Add(_bottomDeckWorkspace, 0, 2);
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.Location = new Point(0, 26);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.RowCount = 3;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 0F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 0F));
			_tableLayoutPanel.Size = new Size(592, 438);
			_tableLayoutPanel.TabIndex = 0;
			// 
			// _topDeckWorkspace
			// 
			_topDeckWorkspace.CurrentSmartPart = null;
			_topDeckWorkspace.Dock = DockStyle.Fill;
			_topDeckWorkspace.Location = new Point(3, 3);
			_topDeckWorkspace.Name = "_topDeckWorkspace";
			_topDeckWorkspace.Size = new Size(586, 1);
			_topDeckWorkspace.TabIndex = 1;
			_topDeckWorkspace.TabStop = false;
			_topDeckWorkspace.Text = "DetailWorkspace";
			// 
			// _detailWorkspace
			// 
			_detailWorkspace.CurrentSmartPart = null;
			_detailWorkspace.Dock = DockStyle.Fill;
			_detailWorkspace.Location = new Point(3, 4);
			_detailWorkspace.Margin = new Padding(3, 4, 3, 3);
			_detailWorkspace.Name = "_detailWorkspace";
			_detailWorkspace.Size = new Size(586, 431);
			_detailWorkspace.TabIndex = 2;
			_detailWorkspace.TabStop = false;
			_detailWorkspace.Text = "DetailWorkspace";
			// 
			// _bottomDeckWorkspace
			// 
			_bottomDeckWorkspace.CurrentSmartPart = null;
			_bottomDeckWorkspace.Dock = DockStyle.Fill;
			_bottomDeckWorkspace.Location = new Point(3, 441);
			_bottomDeckWorkspace.Name = "_bottomDeckWorkspace";
			_bottomDeckWorkspace.Size = new Size(586, 1);
			_bottomDeckWorkspace.TabIndex = 3;
			_bottomDeckWorkspace.TabStop = false;
			_bottomDeckWorkspace.Text = "DetailWorkspace";
			// 
			// _viewDockTextLabel
			// 
			_viewDockTextLabel.Dock = DockStyle.Top;
			_viewDockTextLabel.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			_viewDockTextLabel.ForeColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			_viewDockTextLabel.Location = new Point(0, 0);
			_viewDockTextLabel.Margin = new Padding(0);
			_viewDockTextLabel.Name = "_viewDockTextLabel";
			_viewDockTextLabel.Size = new Size(592, 26);
			_viewDockTextLabel.TabIndex = 0;
			_viewDockTextLabel.TabStop = false;
			// 
			// ActionView
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_tableLayoutPanel);
			Controls.Add(_viewDockTextLabel);
			Name = "ActionView";
			_tableLayoutPanel.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
	}
}
