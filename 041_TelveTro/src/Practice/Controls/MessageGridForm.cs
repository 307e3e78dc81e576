/*
 * Shows an optional message above a read-only grid bound to a DataTable. Buttons and a context
 * menu copy the rows to the clipboard, print the grid, and expand or collapse grouped rows. The
 * constructor only stores the table, and OnLoad binds it. GridInitializeLayout and
 * GridInitializeRow forward handlers straight to the grid, so handlers added before loading are
 * attached when the binding runs. The OK button serves as both accept and cancel button, so Enter
 * and Escape both close the form with DialogResult.OK.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using ColumnStyle = System.Windows.Forms.ColumnStyle;

using Infragistics.Win.UltraWinGrid;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Resources;
using TelveTro.Common;

namespace TelveTro.Practice.Controls
{
	[RememberSizeAndLocation]
	public class MessageGridForm : JalsaLiaForm
	{
		public MessageGridForm(string message, DataTable gridTable)
		{
			InitializeComponent();
			// A null or empty message hides the label instead of leaving a blank line.
			if (String.IsNullOrEmpty(message))
			{
				_label.Visible = false;
			}
			else
			{
				_label.Text = message;
			}
			_gridTable = gridTable;
			AcceptButton = _okButton;
			CancelButton = _okButton;

		}
		/// <summary>
		/// This event is fired when the grid on the MessageForm is initializing the layout.
		/// This can be used to personalize the look of the grid 
		/// </summary>
		public event InitializeLayoutEventHandler GridInitializeLayout
		{
			add { _grid.InitializeLayout += value; }
			remove { _grid.InitializeLayout -= value; }
		}
		/// <summary>
		/// This event is fired when the grid on the MessageForm is initializing a row.
		/// This can be used to personalize the appearance of each row in the grid
		/// </summary>
		public event InitializeRowEventHandler GridInitializeRow
		{
			add { _grid.InitializeRow += value; }
			remove { _grid.InitializeRow -= value; }
		}

		#region Private Data Members

		private readonly DataTable _gridTable;
		#endregion
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_grid.DataSource = _gridTable;
		}

		/// <summary>
		/// Rows come from the DataTable in its own order, not the grid's display order, while
		/// columns follow the first band's order. Hidden columns are skipped except group-by
		/// columns, which stay in the output. Cells are tab-separated, one line per row, formatted
		/// with Formatter.CurrentCulture: a row with Name A and Count 3 gives "A", a tab, then "3".
		/// Each copied column key must name a table column, or the row indexer throws. An empty
		/// table leaves the clipboard untouched.
		/// </summary>
		private void CopyToClipboard()
		{
			var sb = new StringBuilder();
			foreach (DataRow dataRow in _gridTable.Rows)
			{
				var appended = false;
				foreach (var column in _grid.DisplayLayout.Bands[0].Columns)
				{
					if (column.Hidden && !column.IsGroupByColumn)
						continue;
					if (appended) sb.Append("\t");
					sb.Append(Convert.ToString(dataRow[column.Key], Formatter.CurrentCulture));
					appended = true;
				}
				sb.AppendLine();
			}
			var text = sb.ToString();
			if (!String.IsNullOrEmpty(text))
			{
				this.SetClipboardData(text);
			}
		}

		private void PrintGrid()
		{
			_grid.PrintPreviewSafely(RowPropertyCategories.All);
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void _copyButton_Click(object sender, EventArgs e)
		{
			CopyToClipboard();
		}

		private void _contextMenu_Popup(object sender, EventArgs e)
		{
			// Top-level rows are group-by rows only when the grid is grouped, so expand and
			// collapse are enabled just then; an empty grid disables both.
			bool groupOption = ((_grid.Rows.Count > 0) && _grid.Rows[0].IsGroupByRow);

			_expandMenuItem.Enabled = groupOption;
			_collapseMenuItem.Enabled = groupOption;
		}

		private void _printGridButton_Click(object sender, EventArgs e)
		{
			PrintGrid();
		}

		private void _printMenuItem_Click(object sender, EventArgs e)
		{
			PrintGrid();
		}

		private void _copyMenuItem_Click(object sender, EventArgs e)
		{
			CopyToClipboard();
		}

		private void _collapseMenuItem_Click(object sender, EventArgs e)
		{
			_grid.Rows.CollapseAll(true);
		}

		private void _expandMenuItem_Click(object sender, EventArgs e)
		{
			_grid.Rows.ExpandAll(true);
		}

		/// <summary>
		/// The menu items and buttons get no text in the designer, so their captions come only from
		/// here.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_okButton.Text = Strings.OK;
			_printGridButton.Text = ControlStrings.MessageGridForm_PrintGridButtontext;
			_copyButton.Text = ControlStrings.MessageGridForm_CopyButtonText;
			_expandMenuItem.Text = ControlStrings.MessageGridForm_ExpandAllMenuItemText;
			_collapseMenuItem.Text = ControlStrings.MessageGridForm_CollapseAllMenuItemText;
			_copyMenuItem.Text = ControlStrings.MessageGridForm_CopyMenuItemText;
			_printMenuItem.Text = ControlStrings.MessageGridForm_PrintGridMenuItemText;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private CommonAccessGrid _grid;
		private Button _copyButton;
		private CaptionLabel _label;
		private Button _okButton;
		private Button _printGridButton;
		private ContextMenu _contextMenu;
		private MenuItem _copyMenuItem;
		private MenuItem _printMenuItem;
		private MenuItem _expandMenuItem;
		private MenuItem _collapseMenuItem;
		private MenuItem _separatorMenuItem;
		private TableLayoutPanel tableLayoutPanel1;
		private FlowLayoutPanel flowLayoutPanel2;
		private FlowLayoutPanel flowLayoutPanel1;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			_grid = new CommonAccessGrid();
			_contextMenu = new ContextMenu();
			_expandMenuItem = new MenuItem();
			_collapseMenuItem = new MenuItem();
			_separatorMenuItem = new MenuItem();
			_copyMenuItem = new MenuItem();
			_printMenuItem = new MenuItem();
			_printGridButton = new Button();
			_okButton = new Button();
			_copyButton = new Button();
			_label = new CaptionLabel();
			tableLayoutPanel1 = new TableLayoutPanel();
			flowLayoutPanel2 = new FlowLayoutPanel();
			flowLayoutPanel1 = new FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(_grid)).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			flowLayoutPanel2.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// _grid
			// 
			tableLayoutPanel1.SetColumnSpan(_grid, 2);
			_grid.ContextMenu = _contextMenu;
			_grid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			_grid.DisplayLayout.MaxColScrollRegions = 1;
			_grid.DisplayLayout.MaxRowScrollRegions = 1;
			_grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			_grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			_grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			_grid.DisplayLayout.Override.RowAlternateAppearance = appearance2;
			appearance1.BackColor = System.Drawing.SystemColors.Control;
			_grid.DisplayLayout.Override.RowAppearance = appearance1;
			_grid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
			_grid.Dock = DockStyle.Fill;
			_grid.Location = new System.Drawing.Point(11, 31);
			_grid.Name = "_grid";
			_grid.ReadOnlyTemplateOnBottom = true;
			_grid.Size = new System.Drawing.Size(844, 264);
			_grid.TabIndex = 2;
			// 
			// _contextMenu
			// 
			_contextMenu.MenuItems.AddRange(new MenuItem[] {
				_expandMenuItem,
				_collapseMenuItem,
				_separatorMenuItem,
				_copyMenuItem,
				_printMenuItem});
			_contextMenu.Popup += _contextMenu_Popup;
			// 
			// _expandMenuItem
			// 
			_expandMenuItem.Index = 0;
			_expandMenuItem.Click += _expandMenuItem_Click;
			// 
			// _collapseMenuItem
			// 
			_collapseMenuItem.Index = 1;
			_collapseMenuItem.Click += _collapseMenuItem_Click;
			// 
			// _separatorMenuItem
			// 
			_separatorMenuItem.Index = 2;
			_separatorMenuItem.Text = "-";
			// 
			// _copyMenuItem
			// 
			_copyMenuItem.Index = 3;
			_copyMenuItem.Click += _copyMenuItem_Click;
			// 
			// _printMenuItem
			// 
			_printMenuItem.Index = 4;
			_printMenuItem.Click += _printMenuItem_Click;
			// 
			// _printGridButton
			// 
			_printGridButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_printGridButton.AutoSize = true;
			_printGridButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_printGridButton.Location = new System.Drawing.Point(124, 3);
			_printGridButton.MinimumSize = new System.Drawing.Size(75, 23);
			_printGridButton.Name = "_printGridButton";
			_printGridButton.Size = new System.Drawing.Size(75, 23);
			_printGridButton.TabIndex = 3;
			_printGridButton.UseVisualStyleBackColor = true;
			_printGridButton.Click += _printGridButton_Click;
			// 
			// _okButton
			// 
			_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			_okButton.AutoSize = true;
			_okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_okButton.Location = new System.Drawing.Point(345, 3);
			_okButton.Margin = new Padding(3, 3, 2, 3);
			_okButton.MinimumSize = new System.Drawing.Size(75, 23);
			_okButton.Name = "_okButton";
			_okButton.Size = new System.Drawing.Size(75, 23);
			_okButton.TabIndex = 1;
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += _okButton_Click;
			// 
			// _copyButton
			// 
			_copyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_copyButton.AutoSize = true;
			_copyButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_copyButton.Location = new System.Drawing.Point(2, 3);
			_copyButton.Margin = new Padding(2, 3, 3, 3);
			_copyButton.MinimumSize = new System.Drawing.Size(116, 23);
			_copyButton.Name = "_copyButton";
			_copyButton.Size = new System.Drawing.Size(116, 23);
			_copyButton.TabIndex = 2;
			_copyButton.UseVisualStyleBackColor = true;
			_copyButton.Click += _copyButton_Click;
			// 
			// _label
			// 
			appearance2.TextHAlignAsString = "Left";
			appearance2.TextVAlignAsString = "Middle";
			_label.AutoSize = true;
			tableLayoutPanel1.SetColumnSpan(_label, 2);
			_label.Dock = DockStyle.Fill;
			_label.Location = new System.Drawing.Point(9, 11);
			_label.Margin = new Padding(1, 3, 3, 3);
			_label.Name = "_label";
			_label.Size = new System.Drawing.Size(846, 14);
			_label.TabIndex = 1;
			_label.AddColon = false;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 4;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 9F));
			tableLayoutPanel1.Controls.Add(flowLayoutPanel2, 1, 4);
			tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 2, 4);
			tableLayoutPanel1.Controls.Add(_label, 1, 1);
			tableLayoutPanel1.Controls.Add(_grid, 1, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 6;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
			tableLayoutPanel1.Size = new System.Drawing.Size(867, 342);
			tableLayoutPanel1.TabIndex = 5;
			// 
			// flowLayoutPanel2
			// 
			flowLayoutPanel2.AutoSize = true;
			flowLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowLayoutPanel2.Controls.Add(_copyButton);
			flowLayoutPanel2.Controls.Add(_printGridButton);
			flowLayoutPanel2.Dock = DockStyle.Fill;
			flowLayoutPanel2.Location = new System.Drawing.Point(8, 303);
			flowLayoutPanel2.Margin = new Padding(0, 1, 3, 3);
			flowLayoutPanel2.Name = "flowLayoutPanel2";
			flowLayoutPanel2.Size = new System.Drawing.Size(422, 30);
			flowLayoutPanel2.TabIndex = 7;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.AutoSize = true;
			flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			flowLayoutPanel1.Controls.Add(_okButton);
			flowLayoutPanel1.Dock = DockStyle.Fill;
			flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanel1.Location = new System.Drawing.Point(436, 303);
			flowLayoutPanel1.Margin = new Padding(3, 1, 0, 3);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new System.Drawing.Size(422, 30);
			flowLayoutPanel1.TabIndex = 6;
			// 
			// MessageGridForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(867, 342);
			Controls.Add(tableLayoutPanel1);
			MinimumSize = new System.Drawing.Size(883, 380);
			Name = "MessageGridForm";
			StartPosition = FormStartPosition.CenterParent;
			Controls.SetChildIndex(tableLayoutPanel1, 0);
			((System.ComponentModel.ISupportInitialize)(_grid)).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			flowLayoutPanel2.ResumeLayout(false);
			flowLayoutPanel2.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
