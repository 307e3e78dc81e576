/*
 * Edits the firm's index mapping in a dialog with one tab for printed reports and one for invoices
 * and statements. The constructor reads the stored firm configuration once and splits it into XML
 * for each context plus an always-display flag. Both mapping controls fetch their starting XML
 * back through GetSerializedData. On OK, a tab whose control has loaded supplies its edited XML,
 * and a tab that never loaded keeps the XML read at startup. The result is packed into one XML
 * document on the firm row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
	public class GoFileRoomSetupForm : JalsaLiaForm
	{
		/// <summary>
		/// These three values are unpacked in the constructor; they stay null, null and false when
		/// the firm has no stored configuration.
		/// </summary>
		private readonly string _reportsXml;
		private readonly string _invoiceStatementsXml;
		private readonly bool _alwaysDisplayGfrDialogForReports;
		/// <summary>
		/// Set only by the controls' Load events, which pick between a control's live XML and the
		/// XML unpacked at startup when saving.
		/// </summary>
		private bool _invoicesStatementsTabPageLoaded;
		private bool _reportsTabPageLoaded;

		private IContainer components;
		private Button _cancelButton;
		private Button _okButton;
		private GoFileRoomMappingUserControl _reportsMappingControl;
		private TabControl _tabControl;
		private TabPage _reportsTabPage;
		private TabPage _invoicesStatementsTabPage;
		private GoFileRoomMappingUserControl _invoicesStatementsMappingControl;
		private CheckBox _alwaysShowCheckbox;
		private TableLayoutPanel _reportsMappingControltablelayout;
		private TableLayoutPanel _goFileRoomtablelayout;
		private FlowLayoutPanel _goFileRoomflowlayoutpanel;

		public GoFileRoomSetupForm()
		{
			InitializeComponent();

			_reportsMappingControl.MappingContext = MappingContext.PrintReports;
			_reportsMappingControl.GetSerializedDataMethod = GetSerializedData;
			_invoicesStatementsMappingControl.MappingContext = MappingContext.PrintInvoices;
			_invoicesStatementsMappingControl.GetSerializedDataMethod = GetSerializedData;

			if (!DesignMode)
			{
                var mappingXml = (string)ServiceManager.CurrentDataService.QueryScalar(Entities.Firm.DropAllBut(Fields.GofileroomConfiguration));
                if (!string.IsNullOrEmpty(mappingXml))
                {
                    Utilities.UnpackMappingXml(mappingXml, out _reportsXml, out _invoiceStatementsXml, out _alwaysDisplayGfrDialogForReports);
				}

				// Reflects the stored flag, or false when nothing was stored.
				_alwaysShowCheckbox.Checked = _alwaysDisplayGfrDialogForReports;
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_reportsMappingControl.PerformTranslation();
			_invoicesStatementsMappingControl.PerformTranslation();
			_okButton.Text = Strings.OK;
			_cancelButton.Text = Strings.Cancel;
			_reportsTabPage.Text = SetupStrings.GoFileRoomSetupForm_Reports;
			_alwaysShowCheckbox.Text = StringFormatter.Format(SetupStrings.GoFileRoomSetupForm_Always_display_GoFileRoom_print_indexing_dialog, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
			_invoicesStatementsTabPage.Text = SetupStrings.GoFileRoomSetupForm_Invoices_Statements;
			Text = StringFormatter.Format(SetupStrings.GoFileRoomSetupForm_GoFileRoom_Index_Mapping, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
		}

		/// <summary>
		/// Builds one table with a row per context, in the order reports then invoices. Only the
		/// reports row carries the checkbox value; the invoices row always stores false. The schema
		/// is written as well, so the Boolean column type survives a later read.
		/// </summary>
		private static string ToXml(string reportsMappingXml, string invoicesStatementsMappingXml, bool alwaysDisplay)
		{
			var ds = new DataSet { Locale = CultureInfo.InvariantCulture };
			var dt = ds.Tables.Add("GoFileRoomIndexMapping");
			dt.Columns.Add("Context");
			dt.Columns.Add("Data");
			dt.Columns.Add("AlwaysDisplayGfrDialog", typeof(bool));
			dt.Rows.Add("PrintReports", reportsMappingXml, alwaysDisplay);
			dt.Rows.Add("PrintInvoicesAndStatements", invoicesStatementsMappingXml, false);
			var ms = new MemoryStream();
			ds.WriteXml(ms, XmlWriteMode.WriteSchema);
			// ToArray copies only the bytes actually written, not the stream's spare capacity.
			var bytes = ms.ToArray();
			return Encoding.UTF8.GetString(bytes);
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			// Takes the first Firm row as the firm's record and overwrites only its configuration
			// column.
			var ds = ServiceManager.CurrentDataService.Get("Firm");
			var dr = ds.Tables["Firm"].Rows[0];
			dr["gofileroom_configuration"] = ToXml(_reportsTabPageLoaded ? _reportsMappingControl.ToXml() : _reportsXml, _invoicesStatementsTabPageLoaded ? _invoicesStatementsMappingControl.ToXml() : _invoiceStatementsXml, _alwaysShowCheckbox.Checked);
			if (ServiceManager.CurrentDataService.Update(ds).HasErrors)
			{
				MessageBox.Show(SetupStrings.GoFileRoomSetupForm_Save_Error);
				// A failed update still closes the dialog, with Cancel, so the caller sees nothing
				// was saved.
				DialogResult = DialogResult.Cancel;
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private void _cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Used by both mapping controls. Returns the unpacked XML for the given context, which may
		/// be null, and an empty string for any other context.
		/// </summary>
		public string GetSerializedData(MappingContext mappingContext)
		{
			switch (mappingContext)
			{
				case MappingContext.PrintReports:
					return _reportsXml;
				case MappingContext.PrintInvoices:
					return _invoiceStatementsXml;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Load marks the control as used, so OK saves its XML rather than the stored copy.
		/// </summary>
		private void _reportsMappingControl_Load(object sender, EventArgs e)
		{
			_reportsTabPageLoaded = true;
		}

		private void _invoicesStatementsMappingControl_Load(object sender, EventArgs e)
		{
			_invoicesStatementsTabPageLoaded = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The button panel flows right to left, so Cancel, added first, sits rightmost.
		/// AcceptButton and CancelButton bind Enter and Esc to the two buttons.
		/// </summary>
		private void InitializeComponent()
		{
			_cancelButton = new Button();
			_okButton = new Button();
			_tabControl = new TabControl();
			_reportsTabPage = new TabPage();
			_reportsMappingControltablelayout = new TableLayoutPanel();
			_alwaysShowCheckbox = new CheckBox();
			_invoicesStatementsTabPage = new TabPage();
			_goFileRoomtablelayout = new TableLayoutPanel();
			_goFileRoomflowlayoutpanel = new FlowLayoutPanel();
			_reportsMappingControl = new GoFileRoomMappingUserControl();
			_invoicesStatementsMappingControl = new GoFileRoomMappingUserControl();
			_tabControl.SuspendLayout();
			_reportsTabPage.SuspendLayout();
			_reportsMappingControltablelayout.SuspendLayout();
			_invoicesStatementsTabPage.SuspendLayout();
			_goFileRoomtablelayout.SuspendLayout();
			_goFileRoomflowlayoutpanel.SuspendLayout();
			SuspendLayout();
			//
			// _cancelButton
			//
			_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_cancelButton.AutoSize = true;
			_cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_cancelButton.DialogResult = DialogResult.Cancel;
			_cancelButton.Location = new Point(698, 3);
			_cancelButton.Margin = new Padding(3, 3, 1, 3);
			_cancelButton.MinimumSize = new Size(75, 23);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new Size(75, 23);
			_cancelButton.TabIndex = 1;
			_cancelButton.UseVisualStyleBackColor = true;
			_cancelButton.Click += _cancelButton_Click;
			//
			// _okButton
			//
			_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_okButton.AutoSize = true;
			_okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_okButton.Location = new Point(617, 3);
			_okButton.MinimumSize = new Size(75, 23);
			_okButton.Name = "_okButton";
			_okButton.Size = new Size(75, 23);
			_okButton.TabIndex = 0;
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += _okButton_Click;
			//
			// _tabControl
			//
			_tabControl.Controls.Add(_reportsTabPage);
			_tabControl.Controls.Add(_invoicesStatementsTabPage);
			_tabControl.Dock = DockStyle.Fill;
			_tabControl.Location = new Point(11, 11);
			_tabControl.Margin = new Padding(3, 3, 0, 3);
			_tabControl.Name = "_tabControl";
			_tabControl.Padding = new Point(3, 3);
			_tabControl.SelectedIndex = 0;
			_tabControl.Size = new Size(774, 365);
			_tabControl.TabIndex = 0;
			//
			// _reportsTabPage
			//
			_reportsTabPage.Controls.Add(_reportsMappingControltablelayout);
			_reportsTabPage.Location = new Point(4, 22);
			_reportsTabPage.Margin = new Padding(3, 3, 0, 3);
			_reportsTabPage.Name = "_reportsTabPage";
			_reportsTabPage.Padding = new Padding(0, 3, 0, 6);
			_reportsTabPage.Size = new Size(766, 339);
			_reportsTabPage.TabIndex = 0;
			_reportsTabPage.UseVisualStyleBackColor = true;
			//
			// _reportsMappingControltablelayout
			//
			_reportsMappingControltablelayout.ColumnCount = 1;
			_reportsMappingControltablelayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_reportsMappingControltablelayout.Controls.Add(_alwaysShowCheckbox, 0, 1);
			_reportsMappingControltablelayout.Controls.Add(_reportsMappingControl, 0, 0);
			_reportsMappingControltablelayout.Dock = DockStyle.Fill;
			_reportsMappingControltablelayout.Location = new Point(0, 3);
			_reportsMappingControltablelayout.Name = "_reportsMappingControltablelayout";
			_reportsMappingControltablelayout.RowCount = 2;
			_reportsMappingControltablelayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			_reportsMappingControltablelayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			_reportsMappingControltablelayout.Size = new Size(766, 330);
			_reportsMappingControltablelayout.TabIndex = 2;
			//
			// _alwaysShowCheckbox
			//
			_alwaysShowCheckbox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			_alwaysShowCheckbox.AutoSize = true;
			_alwaysShowCheckbox.Location = new Point(3, 313);
			_alwaysShowCheckbox.Name = "_alwaysShowCheckbox";
			_alwaysShowCheckbox.Size = new Size(15, 14);
			_alwaysShowCheckbox.TabIndex = 1;
			_alwaysShowCheckbox.UseVisualStyleBackColor = true;
			//
			// _invoicesStatementsTabPage
			//
			_invoicesStatementsTabPage.Controls.Add(_invoicesStatementsMappingControl);
			_invoicesStatementsTabPage.Location = new Point(4, 22);
			_invoicesStatementsTabPage.Margin = new Padding(3, 3, 0, 3);
			_invoicesStatementsTabPage.Name = "_invoicesStatementsTabPage";
			_invoicesStatementsTabPage.Padding = new Padding(0, 3, 0, 3);
			_invoicesStatementsTabPage.Size = new Size(766, 339);
			_invoicesStatementsTabPage.TabIndex = 1;
			_invoicesStatementsTabPage.UseVisualStyleBackColor = true;
			//
			// _goFileRoomtablelayout
			//
			_goFileRoomtablelayout.ColumnCount = 3;
			_goFileRoomtablelayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
			_goFileRoomtablelayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_goFileRoomtablelayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
			_goFileRoomtablelayout.Controls.Add(_tabControl, 1, 1);
			_goFileRoomtablelayout.Controls.Add(_goFileRoomflowlayoutpanel, 1, 2);
			_goFileRoomtablelayout.Dock = DockStyle.Fill;
			_goFileRoomtablelayout.Location = new Point(0, 0);
			_goFileRoomtablelayout.Margin = new Padding(0);
			_goFileRoomtablelayout.Name = "_goFileRoomtablelayout";
			_goFileRoomtablelayout.RowCount = 4;
			_goFileRoomtablelayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
			_goFileRoomtablelayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			_goFileRoomtablelayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
			_goFileRoomtablelayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
			_goFileRoomtablelayout.Size = new Size(793, 419);
			_goFileRoomtablelayout.TabIndex = 0;
			//
			// _goFileRoomflowlayoutpanel
			//
			_goFileRoomflowlayoutpanel.AutoSize = true;
			_goFileRoomflowlayoutpanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_goFileRoomflowlayoutpanel.Controls.Add(_cancelButton);
			_goFileRoomflowlayoutpanel.Controls.Add(_okButton);
			_goFileRoomflowlayoutpanel.Dock = DockStyle.Bottom;
			_goFileRoomflowlayoutpanel.FlowDirection = FlowDirection.RightToLeft;
			_goFileRoomflowlayoutpanel.Location = new Point(11, 382);
			_goFileRoomflowlayoutpanel.Margin = new Padding(3, 3, 0, 3);
			_goFileRoomflowlayoutpanel.Name = "_goFileRoomflowlayoutpanel";
			_goFileRoomflowlayoutpanel.Size = new Size(774, 26);
			_goFileRoomflowlayoutpanel.TabIndex = 1;
			//
			// _reportsMappingControl
			//
			_reportsMappingControl.Dock = DockStyle.Fill;
			_reportsMappingControl.Location = new Point(0, 0);
			_reportsMappingControl.Margin = new Padding(0);
			_reportsMappingControl.Name = "_reportsMappingControl";
			_reportsMappingControl.Size = new Size(766, 302);
			_reportsMappingControl.TabIndex = 0;
			_reportsMappingControl.Load += _reportsMappingControl_Load;
			//
			// _invoicesStatementsMappingControl
			//
			_invoicesStatementsMappingControl.Dock = DockStyle.Fill;
			_invoicesStatementsMappingControl.Location = new Point(0, 3);
			_invoicesStatementsMappingControl.Margin = new Padding(0);
			_invoicesStatementsMappingControl.Name = "_invoicesStatementsMappingControl";
			_invoicesStatementsMappingControl.Size = new Size(766, 333);
			_invoicesStatementsMappingControl.TabIndex = 0;
			_invoicesStatementsMappingControl.Load += _invoicesStatementsMappingControl_Load;
			//
			// GoFileRoomSetupForm
			//
			AcceptButton = _okButton;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			ClientSize = new Size(793, 419);
			Controls.Add(_goFileRoomtablelayout);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(534, 453);
			Name = "GoFileRoomSetupForm";
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.CenterParent;
			Controls.SetChildIndex(_goFileRoomtablelayout, 0);
			_tabControl.ResumeLayout(false);
			_reportsTabPage.ResumeLayout(false);
			_reportsMappingControltablelayout.ResumeLayout(false);
			_reportsMappingControltablelayout.PerformLayout();
			_invoicesStatementsTabPage.ResumeLayout(false);
			_goFileRoomtablelayout.ResumeLayout(false);
			_goFileRoomtablelayout.PerformLayout();
			_goFileRoomflowlayoutpanel.ResumeLayout(false);
			_goFileRoomflowlayoutpanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
