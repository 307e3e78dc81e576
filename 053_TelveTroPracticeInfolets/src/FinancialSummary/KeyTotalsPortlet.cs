/*
 * Shows a grid of produced, adjusted, invoiced, realization and collected totals for today, the
 * current period, the current year and the prior year, read from the result set held by
 * FinancialSummaryByDateFacade.Instance. RefreshData sets the captions, hides the amount labels
 * behind a throbber and asks the facade to refresh. The facade's Completed event redraws every
 * cell from its result set, while Failed and Cancelled leave the amounts hidden. The portlet
 * subscribes to these events in its constructor and unsubscribes in Dispose. Instance_Completed
 * does not check the request id, so it redraws from whatever the facade currently holds.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Log;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Formatter = TelveTro.Common.Formatter;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
	/// <summary>
	/// Represents a dashboard portlet designed to display the key totals for today, the current period, year to date
	/// and prior year to date (produced, adjusted, invoiced, realization and collected)
	/// </summary>
	[Portlet]
	public class KeyTotalsPortlet : ClientPortletBase
	{
		private System.ComponentModel.Container components;
		private CaptionLabel _collectedLabel;
		private CaptionLabel _productionLabel;
		private CaptionLabel _billingsLabel;
		private CaptionLabel _todayHeaderLabel;
		private CaptionLabel _ytdHeaderLabel;
		private CaptionLabel _realizationLabel;
		private Label _billingsTodayAmountLabel;
		private Label _productionTodayAmountLabel;
		private Label _collectionsTodayAmountLabel;
		private Label _billingsYtdAmountLabel;
		private Label _productionYtdAmountLabel;
		private Label _collectionsYtdAmountLabel;
		private CaptionLabel _ptdHeaderLabel;
		private Label _billingsPtdAmountLabel;
		private Label _productionPtdAmountLabel;
		private CaptionLabel _adjustedLabel;
		private Label _adjustedYtdAmountLabel;
		private Label _adjustedPtdAmountLabel;
		private Label _adjustedTodayAmountLabel;
		private Label _collectionsPtdAmountLabel;
		private Label _adjustedPriorYtdAmountLabel;
		private CaptionLabel _priorYtdHeaderLabel;
		private Label _collectionsPriorYtdAmountLabel;
		private Label _billingsPriorYtdAmountLabel;
		private Label _productionPriorYtdAmountLabel;
		private Label _realizationPriorYtdAmountLabel;
		private Label _realizationYtdAmountLabel;
		private Label _realizationTodayAmountLabel;
		private Label _realizationPtdAmountLabel;
		private TableLayoutPanel _tableLayoutPanel;
		/// <summary>
		/// Set once Dispose has run, so a second Dispose call does not unsubscribe or dispose
		/// components again.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				// Event handlers and components are released only on an explicit Dispose, not on
				// the finalizer path, where other objects may already be finalized.
				if (disposing)
				{
					// Removes the three handlers added in the constructor; otherwise the facade's
					// events would still call into this disposed portlet.
					FinancialSummaryByDateFacade.Instance.Completed -= Instance_Completed;
					FinancialSummaryByDateFacade.Instance.Cancelled -= Instance_Cancelled;
					FinancialSummaryByDateFacade.Instance.Failed -= Instance_Failed;
					if (components != null)
					{
						components.Dispose();
					}
				}
				_disposed = true;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_collectedLabel = new CaptionLabel();
			_productionLabel = new CaptionLabel();
			_billingsLabel = new CaptionLabel();
			_todayHeaderLabel = new CaptionLabel();
			_ptdHeaderLabel = new CaptionLabel();
			_ytdHeaderLabel = new CaptionLabel();
			_billingsTodayAmountLabel = new Label();
			_productionTodayAmountLabel = new Label();
			_collectionsTodayAmountLabel = new Label();
			_billingsPtdAmountLabel = new Label();
			_productionPtdAmountLabel = new Label();
			_collectionsPtdAmountLabel = new Label();
			_billingsYtdAmountLabel = new Label();
			_productionYtdAmountLabel = new Label();
			_collectionsYtdAmountLabel = new Label();
			_adjustedLabel = new CaptionLabel();
			_adjustedYtdAmountLabel = new Label();
			_adjustedPtdAmountLabel = new Label();
			_adjustedTodayAmountLabel = new Label();
			_adjustedPriorYtdAmountLabel = new Label();
			_priorYtdHeaderLabel = new CaptionLabel();
			_collectionsPriorYtdAmountLabel = new Label();
			_billingsPriorYtdAmountLabel = new Label();
			_productionPriorYtdAmountLabel = new Label();
			_realizationPriorYtdAmountLabel = new Label();
			_realizationYtdAmountLabel = new Label();
			_realizationTodayAmountLabel = new Label();
			_realizationPtdAmountLabel = new Label();
			_realizationLabel = new CaptionLabel();
			_tableLayoutPanel = new TableLayoutPanel();
			_tableLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _collectedLabel
			// 
			_collectedLabel.AutoSize = true;
			_collectedLabel.Dock = DockStyle.Fill;
			_collectedLabel.Location = new System.Drawing.Point(3, 126);
			_collectedLabel.Name = "_collectedLabel";
			_collectedLabel.Size = new System.Drawing.Size(89, 25);
			_collectedLabel.TabIndex = 0;
			// 
			// _productionLabel
			// 
			_productionLabel.AutoSize = true;
			_productionLabel.Dock = DockStyle.Fill;
			_productionLabel.Location = new System.Drawing.Point(3, 26);
			_productionLabel.Name = "_productionLabel";
			_productionLabel.Size = new System.Drawing.Size(89, 25);
			_productionLabel.TabIndex = 1;
			// 
			// _billingsLabel
			// 
			_billingsLabel.AutoSize = true;
			_billingsLabel.Dock = DockStyle.Fill;
			_billingsLabel.Location = new System.Drawing.Point(3, 76);
			_billingsLabel.Name = "_billingsLabel";
			_billingsLabel.Size = new System.Drawing.Size(89, 25);
			_billingsLabel.TabIndex = 2;
			// 
			// _todayHeaderLabel
			// 
			_todayHeaderLabel.AddColon = false;
			_todayHeaderLabel.AutoSize = true;
			_todayHeaderLabel.Dock = DockStyle.Fill;
			_todayHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
			_todayHeaderLabel.Location = new System.Drawing.Point(98, 0);
			_todayHeaderLabel.MinimumSize = new System.Drawing.Size(0, 18);
			_todayHeaderLabel.Name = "_todayHeaderLabel";
			_todayHeaderLabel.Size = new System.Drawing.Size(100, 25);
			_todayHeaderLabel.TabIndex = 3;
			_todayHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ptdHeaderLabel
			// 
			_ptdHeaderLabel.AddColon = false;
			_ptdHeaderLabel.AutoSize = true;
			_ptdHeaderLabel.Dock = DockStyle.Fill;
			_ptdHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
			_ptdHeaderLabel.Location = new System.Drawing.Point(204, 0);
			_ptdHeaderLabel.MinimumSize = new System.Drawing.Size(0, 18);
			_ptdHeaderLabel.Name = "_ptdHeaderLabel";
			_ptdHeaderLabel.Size = new System.Drawing.Size(89, 25);
			_ptdHeaderLabel.TabIndex = 4;
			_ptdHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _ytdHeaderLabel
			// 
			_ytdHeaderLabel.AddColon = false;
			_ytdHeaderLabel.AutoSize = true;
			_ytdHeaderLabel.Dock = DockStyle.Fill;
			_ytdHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
			_ytdHeaderLabel.Location = new System.Drawing.Point(299, 0);
			_ytdHeaderLabel.MinimumSize = new System.Drawing.Size(0, 18);
			_ytdHeaderLabel.Name = "_ytdHeaderLabel";
			_ytdHeaderLabel.Size = new System.Drawing.Size(88, 25);
			_ytdHeaderLabel.TabIndex = 5;
			_ytdHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _billingsTodayAmountLabel
			// 
			_billingsTodayAmountLabel.AutoSize = true;
			_billingsTodayAmountLabel.Dock = DockStyle.Fill;
			_billingsTodayAmountLabel.Location = new System.Drawing.Point(98, 76);
			_billingsTodayAmountLabel.Name = "_billingsTodayAmountLabel";
			_billingsTodayAmountLabel.Size = new System.Drawing.Size(100, 25);
			_billingsTodayAmountLabel.TabIndex = 8;
			_billingsTodayAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _productionTodayAmountLabel
			// 
			_productionTodayAmountLabel.AutoSize = true;
			_productionTodayAmountLabel.Dock = DockStyle.Fill;
			_productionTodayAmountLabel.Location = new System.Drawing.Point(98, 26);
			_productionTodayAmountLabel.Name = "_productionTodayAmountLabel";
			_productionTodayAmountLabel.Size = new System.Drawing.Size(100, 25);
			_productionTodayAmountLabel.TabIndex = 7;
			_productionTodayAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _collectionsTodayAmountLabel
			// 
			_collectionsTodayAmountLabel.AutoSize = true;
			_collectionsTodayAmountLabel.Dock = DockStyle.Fill;
			_collectionsTodayAmountLabel.Location = new System.Drawing.Point(98, 126);
			_collectionsTodayAmountLabel.Name = "_collectionsTodayAmountLabel";
			_collectionsTodayAmountLabel.Size = new System.Drawing.Size(100, 25);
			_collectionsTodayAmountLabel.TabIndex = 6;
			_collectionsTodayAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _billingsPtdAmountLabel
			// 
			_billingsPtdAmountLabel.AutoSize = true;
			_billingsPtdAmountLabel.Dock = DockStyle.Fill;
			_billingsPtdAmountLabel.Location = new System.Drawing.Point(204, 76);
			_billingsPtdAmountLabel.Name = "_billingsPtdAmountLabel";
			_billingsPtdAmountLabel.Size = new System.Drawing.Size(89, 25);
			_billingsPtdAmountLabel.TabIndex = 11;
			_billingsPtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _productionPtdAmountLabel
			// 
			_productionPtdAmountLabel.AutoSize = true;
			_productionPtdAmountLabel.Dock = DockStyle.Fill;
			_productionPtdAmountLabel.Location = new System.Drawing.Point(204, 26);
			_productionPtdAmountLabel.Name = "_productionPtdAmountLabel";
			_productionPtdAmountLabel.Size = new System.Drawing.Size(89, 25);
			_productionPtdAmountLabel.TabIndex = 10;
			_productionPtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _collectionsPtdAmountLabel
			// 
			_collectionsPtdAmountLabel.AutoSize = true;
			_collectionsPtdAmountLabel.Dock = DockStyle.Fill;
			_collectionsPtdAmountLabel.Location = new System.Drawing.Point(204, 126);
			_collectionsPtdAmountLabel.Name = "_collectionsPtdAmountLabel";
			_collectionsPtdAmountLabel.Size = new System.Drawing.Size(89, 25);
			_collectionsPtdAmountLabel.TabIndex = 9;
			_collectionsPtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _billingsYtdAmountLabel
			// 
			_billingsYtdAmountLabel.AutoSize = true;
			_billingsYtdAmountLabel.Dock = DockStyle.Fill;
			_billingsYtdAmountLabel.Location = new System.Drawing.Point(299, 76);
			_billingsYtdAmountLabel.Name = "_billingsYtdAmountLabel";
			_billingsYtdAmountLabel.Size = new System.Drawing.Size(88, 25);
			_billingsYtdAmountLabel.TabIndex = 14;
			_billingsYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _productionYtdAmountLabel
			// 
			_productionYtdAmountLabel.AutoSize = true;
			_productionYtdAmountLabel.Dock = DockStyle.Fill;
			_productionYtdAmountLabel.Location = new System.Drawing.Point(299, 26);
			_productionYtdAmountLabel.Name = "_productionYtdAmountLabel";
			_productionYtdAmountLabel.Size = new System.Drawing.Size(88, 25);
			_productionYtdAmountLabel.TabIndex = 13;
			_productionYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _collectionsYtdAmountLabel
			// 
			_collectionsYtdAmountLabel.AutoSize = true;
			_collectionsYtdAmountLabel.Dock = DockStyle.Fill;
			_collectionsYtdAmountLabel.Location = new System.Drawing.Point(299, 126);
			_collectionsYtdAmountLabel.Name = "_collectionsYtdAmountLabel";
			_collectionsYtdAmountLabel.Size = new System.Drawing.Size(88, 25);
			_collectionsYtdAmountLabel.TabIndex = 12;
			_collectionsYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _adjustedLabel
			// 
			_adjustedLabel.AutoSize = true;
			_adjustedLabel.Dock = DockStyle.Fill;
			_adjustedLabel.Location = new System.Drawing.Point(3, 51);
			_adjustedLabel.Name = "_adjustedLabel";
			_adjustedLabel.Size = new System.Drawing.Size(89, 25);
			_adjustedLabel.TabIndex = 15;
			// 
			// _adjustedYtdAmountLabel
			// 
			_adjustedYtdAmountLabel.AutoSize = true;
			_adjustedYtdAmountLabel.Dock = DockStyle.Fill;
			_adjustedYtdAmountLabel.Location = new System.Drawing.Point(299, 51);
			_adjustedYtdAmountLabel.Name = "_adjustedYtdAmountLabel";
			_adjustedYtdAmountLabel.Size = new System.Drawing.Size(88, 25);
			_adjustedYtdAmountLabel.TabIndex = 18;
			_adjustedYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _adjustedPtdAmountLabel
			// 
			_adjustedPtdAmountLabel.AutoSize = true;
			_adjustedPtdAmountLabel.Dock = DockStyle.Fill;
			_adjustedPtdAmountLabel.Location = new System.Drawing.Point(204, 51);
			_adjustedPtdAmountLabel.Name = "_adjustedPtdAmountLabel";
			_adjustedPtdAmountLabel.Size = new System.Drawing.Size(89, 25);
			_adjustedPtdAmountLabel.TabIndex = 17;
			_adjustedPtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _adjustedTodayAmountLabel
			// 
			_adjustedTodayAmountLabel.AutoSize = true;
			_adjustedTodayAmountLabel.Dock = DockStyle.Fill;
			_adjustedTodayAmountLabel.Location = new System.Drawing.Point(98, 51);
			_adjustedTodayAmountLabel.Name = "_adjustedTodayAmountLabel";
			_adjustedTodayAmountLabel.Size = new System.Drawing.Size(100, 25);
			_adjustedTodayAmountLabel.TabIndex = 16;
			_adjustedTodayAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _adjustedPriorYtdAmountLabel
			// 
			_adjustedPriorYtdAmountLabel.AutoSize = true;
			_adjustedPriorYtdAmountLabel.Dock = DockStyle.Fill;
			_adjustedPriorYtdAmountLabel.Location = new System.Drawing.Point(393, 51);
			_adjustedPriorYtdAmountLabel.Name = "_adjustedPriorYtdAmountLabel";
			_adjustedPriorYtdAmountLabel.Size = new System.Drawing.Size(110, 25);
			_adjustedPriorYtdAmountLabel.TabIndex = 23;
			_adjustedPriorYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _priorYtdHeaderLabel
			// 
			_priorYtdHeaderLabel.AddColon = false;
			_priorYtdHeaderLabel.AutoSize = true;
			_priorYtdHeaderLabel.Dock = DockStyle.Fill;
			_priorYtdHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
			_priorYtdHeaderLabel.Location = new System.Drawing.Point(393, 0);
			_priorYtdHeaderLabel.MinimumSize = new System.Drawing.Size(0, 18);
			_priorYtdHeaderLabel.Name = "_priorYtdHeaderLabel";
			_priorYtdHeaderLabel.Size = new System.Drawing.Size(110, 25);
			_priorYtdHeaderLabel.TabIndex = 19;
			_priorYtdHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _collectionsPriorYtdAmountLabel
			// 
			_collectionsPriorYtdAmountLabel.AutoSize = true;
			_collectionsPriorYtdAmountLabel.Dock = DockStyle.Fill;
			_collectionsPriorYtdAmountLabel.Location = new System.Drawing.Point(393, 126);
			_collectionsPriorYtdAmountLabel.Name = "_collectionsPriorYtdAmountLabel";
			_collectionsPriorYtdAmountLabel.Size = new System.Drawing.Size(110, 25);
			_collectionsPriorYtdAmountLabel.TabIndex = 20;
			_collectionsPriorYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _billingsPriorYtdAmountLabel
			// 
			_billingsPriorYtdAmountLabel.AutoSize = true;
			_billingsPriorYtdAmountLabel.Dock = DockStyle.Fill;
			_billingsPriorYtdAmountLabel.Location = new System.Drawing.Point(393, 76);
			_billingsPriorYtdAmountLabel.Name = "_billingsPriorYtdAmountLabel";
			_billingsPriorYtdAmountLabel.Size = new System.Drawing.Size(110, 25);
			_billingsPriorYtdAmountLabel.TabIndex = 22;
			_billingsPriorYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _productionPriorYtdAmountLabel
			// 
			_productionPriorYtdAmountLabel.AutoSize = true;
			_productionPriorYtdAmountLabel.Dock = DockStyle.Fill;
			_productionPriorYtdAmountLabel.Location = new System.Drawing.Point(393, 26);
			_productionPriorYtdAmountLabel.Name = "_productionPriorYtdAmountLabel";
			_productionPriorYtdAmountLabel.Size = new System.Drawing.Size(110, 25);
			_productionPriorYtdAmountLabel.TabIndex = 21;
			_productionPriorYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _realizationPriorYtdAmountLabel
			// 
			_realizationPriorYtdAmountLabel.AutoSize = true;
			_realizationPriorYtdAmountLabel.Dock = DockStyle.Fill;
			_realizationPriorYtdAmountLabel.Location = new System.Drawing.Point(393, 101);
			_realizationPriorYtdAmountLabel.Name = "_realizationPriorYtdAmountLabel";
			_realizationPriorYtdAmountLabel.Size = new System.Drawing.Size(110, 25);
			_realizationPriorYtdAmountLabel.TabIndex = 28;
			_realizationPriorYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _realizationYtdAmountLabel
			// 
			_realizationYtdAmountLabel.AutoSize = true;
			_realizationYtdAmountLabel.Dock = DockStyle.Fill;
			_realizationYtdAmountLabel.Location = new System.Drawing.Point(299, 101);
			_realizationYtdAmountLabel.Name = "_realizationYtdAmountLabel";
			_realizationYtdAmountLabel.Size = new System.Drawing.Size(88, 25);
			_realizationYtdAmountLabel.TabIndex = 27;
			_realizationYtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _realizationTodayAmountLabel
			// 
			_realizationTodayAmountLabel.AutoSize = true;
			_realizationTodayAmountLabel.Dock = DockStyle.Fill;
			_realizationTodayAmountLabel.Location = new System.Drawing.Point(98, 101);
			_realizationTodayAmountLabel.Name = "_realizationTodayAmountLabel";
			_realizationTodayAmountLabel.Size = new System.Drawing.Size(100, 25);
			_realizationTodayAmountLabel.TabIndex = 25;
			_realizationTodayAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _realizationPtdAmountLabel
			// 
			_realizationPtdAmountLabel.AutoSize = true;
			_realizationPtdAmountLabel.Dock = DockStyle.Fill;
			_realizationPtdAmountLabel.Location = new System.Drawing.Point(204, 101);
			_realizationPtdAmountLabel.Name = "_realizationPtdAmountLabel";
			_realizationPtdAmountLabel.Size = new System.Drawing.Size(89, 25);
			_realizationPtdAmountLabel.TabIndex = 26;
			_realizationPtdAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _realizationLabel
			// 
			_realizationLabel.AutoSize = true;
			_realizationLabel.Dock = DockStyle.Fill;
			_realizationLabel.Location = new System.Drawing.Point(3, 101);
			_realizationLabel.Name = "_realizationLabel";
			_realizationLabel.Size = new System.Drawing.Size(89, 25);
			_realizationLabel.TabIndex = 24;
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.AutoSize = true;
			_tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_tableLayoutPanel.ColumnCount = 6;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 1F));
			_tableLayoutPanel.Controls.Add(_productionLabel, 0, 2);
			_tableLayoutPanel.Controls.Add(_collectionsPriorYtdAmountLabel, 4, 6);
			_tableLayoutPanel.Controls.Add(_realizationPriorYtdAmountLabel, 4, 5);
			_tableLayoutPanel.Controls.Add(_productionTodayAmountLabel, 1, 2);
			_tableLayoutPanel.Controls.Add(_realizationYtdAmountLabel, 3, 5);
			_tableLayoutPanel.Controls.Add(_realizationPtdAmountLabel, 2, 5);
			_tableLayoutPanel.Controls.Add(_realizationTodayAmountLabel, 1, 5);
			_tableLayoutPanel.Controls.Add(_collectionsYtdAmountLabel, 3, 6);
			_tableLayoutPanel.Controls.Add(_realizationLabel, 0, 5);
			_tableLayoutPanel.Controls.Add(_adjustedYtdAmountLabel, 3, 3);
			_tableLayoutPanel.Controls.Add(_billingsYtdAmountLabel, 3, 4);
			_tableLayoutPanel.Controls.Add(_adjustedTodayAmountLabel, 1, 3);
			_tableLayoutPanel.Controls.Add(_billingsTodayAmountLabel, 1, 4);
			_tableLayoutPanel.Controls.Add(_adjustedLabel, 0, 3);
			_tableLayoutPanel.Controls.Add(_billingsLabel, 0, 4);
			_tableLayoutPanel.Controls.Add(_collectedLabel, 0, 6);
			_tableLayoutPanel.Controls.Add(_adjustedPtdAmountLabel, 2, 3);
			_tableLayoutPanel.Controls.Add(_collectionsTodayAmountLabel, 1, 6);
			_tableLayoutPanel.Controls.Add(_productionPtdAmountLabel, 2, 2);
			_tableLayoutPanel.Controls.Add(_billingsPtdAmountLabel, 2, 4);
			_tableLayoutPanel.Controls.Add(_collectionsPtdAmountLabel, 2, 6);
			_tableLayoutPanel.Controls.Add(_productionYtdAmountLabel, 3, 2);
			_tableLayoutPanel.Controls.Add(_ptdHeaderLabel, 2, 0);
			_tableLayoutPanel.Controls.Add(_todayHeaderLabel, 1, 0);
			_tableLayoutPanel.Controls.Add(_billingsPriorYtdAmountLabel, 4, 4);
			_tableLayoutPanel.Controls.Add(_ytdHeaderLabel, 3, 0);
			_tableLayoutPanel.Controls.Add(_priorYtdHeaderLabel, 4, 0);
			_tableLayoutPanel.Controls.Add(_adjustedPriorYtdAmountLabel, 4, 3);
			_tableLayoutPanel.Controls.Add(_productionPriorYtdAmountLabel, 4, 2);
			_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.RowCount = 8;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
			_tableLayoutPanel.Size = new System.Drawing.Size(507, 152);
			_tableLayoutPanel.TabIndex = 29;
			_tableLayoutPanel.Resize += _tableLayoutPanel_Resize;
			// 
			// KeyTotalsPortlet
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Window;
			Controls.Add(_tableLayoutPanel);
			Name = "KeyTotalsPortlet";
			Size = new System.Drawing.Size(717, 431);
			Controls.SetChildIndex(_tableLayoutPanel, 0);
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();

		}
		#endregion

		public KeyTotalsPortlet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Subscribing after InitializeComponent means a handler can only run once every label
			// it writes to exists.
			FinancialSummaryByDateFacade.Instance.Completed += Instance_Completed;
			FinancialSummaryByDateFacade.Instance.Cancelled += Instance_Cancelled;
			FinancialSummaryByDateFacade.Instance.Failed += Instance_Failed;
		}

		/// <summary>
		/// Provides the translated name of the Key Totals portlet.
		/// </summary>
		public static string PortletName => global::TelveTro.Practice.Resources.Strings.KeyTotalsPortlet_PortletName;

		private void Instance_Failed(object sender, ThreadExceptionEventArgs e)
		{
			// Hides the amounts so that no figures from an earlier load stay on screen with a
			// failed request.
			Logger.Error(e.Exception);
			LabelsVisible(false);
			ThrobberVisible = false;
		}

		private void Instance_Cancelled(object sender, EventArgs e)
		{
			LabelsVisible(false);
			ThrobberVisible = false;
		}

		private void Instance_Completed(object sender, EventArgs e)
		{
			// The facade has finished, so its result set can be read and the amount labels shown.
			UpdateDisplay(true);
		}

		private void _tableLayoutPanel_Resize(object sender, EventArgs e)
		{
			// The table auto-sizes with GrowAndShrink, and copying its size here makes the portlet
			// scroll when it is smaller than the grid.
			AutoScrollMinSize = _tableLayoutPanel.Size;
		}

		public override void PerformTranslation()
		{
			// Captions are set again on each refresh, so a culture change takes effect at the next
			// refresh.
			base.PerformTranslation();
			_productionLabel.Text = Strings.KeyTotalsPortlet_Produced;
			_adjustedLabel.Text = Strings.KeyTotalsPortlet_Adjusted;
			_billingsLabel.Text = Strings.KeyTotalsPortlet_Invoiced;
			_collectedLabel.Text = Strings.KeyTotalsPortlet_Collected;
			// The amounts are formatted without a percent symbol, so the culture's symbol is
			// placed into the realization caption instead.
			_realizationLabel.Text = StringFormatter.Format(Strings.KeyTotalsPortlet_RealizationPercentage,
				Formatter.CurrentCulture.NumberFormat.PercentSymbol);
			_todayHeaderLabel.Text = Strings.KeyTotalsPortlet_Today;
			_ptdHeaderLabel.Text = Strings.KeyTotalsPortlet_PTD;
			_ytdHeaderLabel.Text = Strings.KeyTotalsPortlet_YTD;
			_priorYtdHeaderLabel.Text = Strings.KeyTotalsPortlet_Prior_YTD;
		}

		public static bool IsAvailable => true;

		public static Hashtable ContextPrivileges
		{
			get
			{
				// Maps each dashboard context key, Client or Firm, to the privilege the portlet
				// needs in that context.
				var privileges = new Hashtable();
				privileges["Client"] = Privileges.CSP_View_ClientDash_KeyTotals;
				privileges["Firm"] = Privileges.CSP_View_FirmDash_KeyTotals;
				return privileges;
			}
		}

		public override void RefreshData()
		{
			// Each parameterless refresh gets a new request id.
			RefreshData(Guid.NewGuid());
		}

		public override void RefreshData(Guid requestId)
		{
			// Exits in the designer so that no settings or facade are touched at design time.
			if (DesignMode) return;
			CheckForDisposal();
			PerformTranslation();
			// Hides the amounts and shows the throbber before the request starts, and
			// Instance_Completed later reverses this.
			UpdateDisplay(false);
			FinancialSummaryByDateFacade.RefreshData(Dashboard, ClientKey, requestId);
		}

		private void LabelsVisible(bool visible)
		{
			// Toggles every control in the table that is a System.Windows.Forms.Label or derives
			// from it, and leaves other controls unchanged.
			foreach (Control control in _tableLayoutPanel.Controls)
			{
				if (control is System.Windows.Forms.Label label)
				{
					label.Visible = visible;
				}
			}
		}

		private static DateTime GetYtdLowerDate()
		{
			return FirmSettings.Instance.YearBeginDate;
		}

		private static DateTime GetPriorYtdLowerDate()
		{
			// Takes the same month and day one year earlier. AddYears turns 29 February into 28
			// February when the earlier year is not a leap year.
			return FirmSettings.Instance.YearBeginDate.AddYears(-1);
		}

		/// <summary>
		/// This method and GetRangeDescription together identify one row in the result set, so both
		/// must handle the same DateRange members.
		/// </summary>
		private static DateTime GetLowerDate(DateRange dateRange)
		{
			switch (dateRange)
			{
				case DateRange.Today:
					// Uses the local date at the moment of the call, so a redraw after midnight
					// looks for the new day's row.
					return DateTime.Today;
				case DateRange.CurrentPeriod:
					return FirmSettings.Instance.PeriodBeginDate;
				case DateRange.CurrentYear:
					return GetYtdLowerDate();
				case DateRange.PriorYear:
					return GetPriorYtdLowerDate();
				default:
					throw new ArgumentException(Strings.KeyTotalsPortlet_DateRangeNotSupported);
			}
		}

		/// <summary>
		/// The returned strings are compared literally with the RangeDescription column, so they
		/// must match the stored values exactly and are not translated.
		/// </summary>
		private static string GetRangeDescription(DateRange dateRange)
		{
			switch (dateRange)
			{
				case DateRange.Today:
					return "today";
				case DateRange.CurrentPeriod:
					return "period";
				case DateRange.CurrentYear:
					return "current year to period";
				case DateRange.PriorYear:
					return "prior year to period";
				default:
					throw new ArgumentException("Date range is not supported.");
			}
		}

		private static decimal GetValue(DateRange dateRange, string amountType)
		{
			// Selects rows from the facade's first table where LowerDate equals the range's lower
			// date and RangeDescription equals its description. DataSetExpressionFormatter formats
			// the column names and values into the filter.
			var selectedRows = FinancialSummaryByDateFacade.Instance.ResutSet.Tables[0]
				.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
					FinancialSummaryEntity.LowerDate, GetLowerDate(dateRange),
					FinancialSummaryEntity.RangeDescription, GetRangeDescription(dateRange)));
			// A range with no matching row shows as zero rather than failing.
			if (selectedRows.Length == 0)
				return decimal.Zero;

			// If several rows match, only the first one is used.
			var row = selectedRows[0];
			object value = row[amountType];

			// If the value is null, return zero.
			return (value == DBNull.Value) ? decimal.Zero : (decimal)value;
		}

		private void UpdateDisplay(bool showLabels)
		{
			if (DesignMode) return;

			// Passing false is the loading state and passing true is the loaded state. Only the
			// loaded state reads the result set, which is why it is reached from
			// Instance_Completed.
			if (showLabels == false)
			{
				LabelsVisible(false);
				ThrobberVisible = true;
			}
			else
			{
				ThrobberVisible = false;
				// Fills all twenty cells, five measures over four ranges. Each cell runs its own
				// filtered Select on the result set.
				_productionTodayAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.Today, FinancialSummaryEntity.ProducedAmount), Formatter.CurrentCulture);
				_productionPtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentPeriod, FinancialSummaryEntity.ProducedAmount), Formatter.CurrentCulture);
				_productionYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentYear, FinancialSummaryEntity.ProducedAmount), Formatter.CurrentCulture);
				_productionPriorYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.PriorYear, FinancialSummaryEntity.ProducedAmount), Formatter.CurrentCulture);

				_billingsTodayAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.Today, FinancialSummaryEntity.InvoicedAmount), Formatter.CurrentCulture);
				_billingsPtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentPeriod, FinancialSummaryEntity.InvoicedAmount), Formatter.CurrentCulture);
				_billingsYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentYear, FinancialSummaryEntity.InvoicedAmount), Formatter.CurrentCulture);
				_billingsPriorYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.PriorYear, FinancialSummaryEntity.InvoicedAmount), Formatter.CurrentCulture);

				_collectionsTodayAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.Today, FinancialSummaryEntity.CollectedAmount), Formatter.CurrentCulture);
				_collectionsPtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentPeriod, FinancialSummaryEntity.CollectedAmount), Formatter.CurrentCulture);
				_collectionsYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentYear, FinancialSummaryEntity.CollectedAmount), Formatter.CurrentCulture);
				_collectionsPriorYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.PriorYear, FinancialSummaryEntity.CollectedAmount), Formatter.CurrentCulture);

				_adjustedTodayAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.Today, FinancialSummaryEntity.AdjustedAmount), Formatter.CurrentCulture);
				_adjustedPtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentPeriod, FinancialSummaryEntity.AdjustedAmount), Formatter.CurrentCulture);
				_adjustedYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.CurrentYear, FinancialSummaryEntity.AdjustedAmount), Formatter.CurrentCulture);
				_adjustedPriorYtdAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(
					GetValue(DateRange.PriorYear, FinancialSummaryEntity.AdjustedAmount), Formatter.CurrentCulture);

				// The stored realization value is divided by 100 before formatting, so 87.5 is
				// passed to the formatter as 0.875.
				_realizationTodayAmountLabel.Text = Formatter.FormatPercentWithoutSymbol(
					GetValue(DateRange.Today, FinancialSummaryEntity.RealizedAmount) / 100, Formatter.CurrentCulture, 2);
				_realizationPtdAmountLabel.Text = Formatter.FormatPercentWithoutSymbol(
					GetValue(DateRange.CurrentPeriod, FinancialSummaryEntity.RealizedAmount) / 100, Formatter.CurrentCulture, 2);
				_realizationYtdAmountLabel.Text = Formatter.FormatPercentWithoutSymbol(
					GetValue(DateRange.CurrentYear, FinancialSummaryEntity.RealizedAmount) / 100, Formatter.CurrentCulture, 2);
				_realizationPriorYtdAmountLabel.Text = Formatter.FormatPercentWithoutSymbol(
					GetValue(DateRange.PriorYear, FinancialSummaryEntity.RealizedAmount) / 100, Formatter.CurrentCulture, 2);

				// The labels become visible only after every text has been set, so no partly
				// filled grid is shown.
				LabelsVisible(true);
			}
		}

		/// <summary>
		/// Each member needs a case in both GetLowerDate and GetRangeDescription. A new member
		/// without them makes GetValue throw ArgumentException.
		/// </summary>
		private enum DateRange
		{
			Today,
			CurrentPeriod,
			CurrentYear,
			PriorYear,
		}
	}
}
