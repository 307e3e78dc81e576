/*
 * A fixed-size modal dialog that edits the summary settings of an ActiveReports text box. The
 * constructor only stores the text box. OnLoad fills the embedded panel from it and sizes the
 * dialog to the panel and buttons. OK copies the panel's values back into the text box, while
 * Cancel closes without writing anything.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using StaticStrings = TelveTro.Practice.Resources.Strings;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.Design
	{
	internal class DesignerSummaryPropertyForm : JalsaLiaForm
		{
		private readonly TextBox _arTextBox;
		private CaptionLabel _descriptionLabel;
		private DesignerSummaryPropertyPanel _summaryPropertyPanel;
		private FlowLayoutPanel _buttonLayoutPanel;
		private Button _okButton;
		private Button _cancelButton;

		#region Windows Form Designer generated code

		private void InitializeComponent()
			{
			_descriptionLabel = new CaptionLabel();
			_summaryPropertyPanel = new DesignerSummaryPropertyPanel();
			_buttonLayoutPanel = new FlowLayoutPanel();
			_okButton = new Button();
			_cancelButton = new Button();
			_buttonLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _descriptionLabel
			// 
			_descriptionLabel.AddColon = false;
			_descriptionLabel.Dock = DockStyle.Top;
			_descriptionLabel.Location = new System.Drawing.Point(0, 0);
			_descriptionLabel.Margin = new Padding(0);
			_descriptionLabel.Name = "_descriptionLabel";
			_descriptionLabel.Padding = new Padding(8, 8, 8, 0);
			_descriptionLabel.Size = new System.Drawing.Size(640, 32);
			_descriptionLabel.TabIndex = 0;
			// 
			// _summaryPropertyPanel
			// 
			_summaryPropertyPanel.AutoSize = true;
			_summaryPropertyPanel.Dock = DockStyle.Fill;
			_summaryPropertyPanel.Location = new System.Drawing.Point(0, 32);
			_summaryPropertyPanel.Name = "_summaryPropertyPanel";
			_summaryPropertyPanel.Padding = new Padding(8);
			_summaryPropertyPanel.Size = new System.Drawing.Size(640, 128);
			_summaryPropertyPanel.TabIndex = 1;
			// 
			// _buttonLayoutPanel
			// 
			_buttonLayoutPanel.Controls.Add(_cancelButton);
			_buttonLayoutPanel.Controls.Add(_okButton);
			_buttonLayoutPanel.Dock = DockStyle.Bottom;
			_buttonLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
			_buttonLayoutPanel.Location = new System.Drawing.Point(0, 160);
			_buttonLayoutPanel.Margin = new Padding(0);
			_buttonLayoutPanel.Name = "_buttonLayoutPanel";
			_buttonLayoutPanel.Padding = new Padding(0, 4, 4, 4);
			_buttonLayoutPanel.Size = new System.Drawing.Size(640, 40);
			_buttonLayoutPanel.TabIndex = 2;
			// 
			// _okButton
			// 
			_okButton.AutoSize = true;
			_okButton.DialogResult = DialogResult.OK;
			_okButton.FlatStyle = FlatStyle.System;
			_okButton.Location = new System.Drawing.Point(474, 8);
			_okButton.Margin = new Padding(4);
			_okButton.Name = "_okButton";
			_okButton.Size = new System.Drawing.Size(75, 23);
			_okButton.TabIndex = 0;
			_okButton.Click += OKButton_Click;
			// 
			// _cancelButton
			// 
			_cancelButton.AutoSize = true;
			_cancelButton.DialogResult = DialogResult.Cancel;
			_cancelButton.FlatStyle = FlatStyle.System;
			_cancelButton.Location = new System.Drawing.Point(557, 8);
			_cancelButton.Margin = new Padding(4);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new System.Drawing.Size(75, 23);
			_cancelButton.TabIndex = 1;
			// 
			// DesignerSummaryPropertyForm
			// 
			AcceptButton = _okButton;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			CancelButton = _cancelButton;
			ClientSize = new System.Drawing.Size(640, 200);
			Controls.Add(_summaryPropertyPanel);
			Controls.Add(_buttonLayoutPanel);
			Controls.Add(_descriptionLabel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DesignerSummaryPropertyForm";
			StartPosition = FormStartPosition.CenterParent;
			Controls.SetChildIndex(_descriptionLabel, 0);
			Controls.SetChildIndex(_buttonLayoutPanel, 0);
			Controls.SetChildIndex(_summaryPropertyPanel, 0);
			_buttonLayoutPanel.ResumeLayout(false);
			_buttonLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
			}

		#endregion

		#region Constructors

		#region DesignerSummaryPropertyForm

		internal DesignerSummaryPropertyForm(TextBox arTextBox)
			{
			_arTextBox = arTextBox;
			InitializeComponent();
			}

		#endregion

		#endregion

		#region Method Overrides

		#region OnLoad

		protected override void OnLoad(EventArgs e)
			{
			base.OnLoad(e);

			// In the designer there is no report text box, so panel initialization and
			// display-dependent sizing are skipped.
			if (DesignMode) return;

			_summaryPropertyPanel.Initialize(_arTextBox);
			this.AdjustFixedDialogDimensionsPerDisplayDevice(_summaryPropertyPanel.TableLayoutPanel, _buttonLayoutPanel, CenterToParent);
			}

		#endregion

		#endregion

		#region Public Methods

		#region PerformTranslation

		public override void PerformTranslation()
			{
			base.PerformTranslation();

			Text = DesignStrings.FormulaEditor_SummaryProperties;
			_descriptionLabel.Text = DesignStrings.SummaryPropertyForm_Instructions;
			_okButton.Text = StaticStrings.OK;
			_cancelButton.Text = StaticStrings.Cancel;

			// After the captions change length, the dialog width is recalculated from the panel's
			// table.
			this.AdjustWidthPerTableLayoutPanel(_summaryPropertyPanel.TableLayoutPanel);
			}

		#endregion

		#endregion

		#region Private Events

		#region OKButton_Click

		private void OKButton_Click(object sender, EventArgs e)
			{
			// Function, running and type are read through the panel's NotNull accessors, while the
			// group is copied as Group.
			_arTextBox.SummaryFunc = _summaryPropertyPanel.FunctionNotNull;
			_arTextBox.SummaryGroup = _summaryPropertyPanel.Group;
			_arTextBox.SummaryRunning = _summaryPropertyPanel.RunningNotNull;
			_arTextBox.SummaryType = _summaryPropertyPanel.TypeNotNull;
			DialogResult = DialogResult.OK;
			}

		#endregion

		#endregion
		}
	}
