using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.File
{
	public partial class DeleteFirmForm : JalsaLiaForm
	{
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._ubtnOK = new System.Windows.Forms.Button();
            this._ubtnCancel = new System.Windows.Forms.Button();
            this._ulblInstructions = new TelveTro.Common.Controls.CaptionLabel();
            this._ulblName = new TelveTro.Common.Controls.CaptionLabel();
            this._utxtedFirmDatabaseName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._utxtedFirmDatabaseName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).BeginInit();
            this._tableLayoutPanel1.SuspendLayout();
            this._flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ubtnOK
            // 
            this._ubtnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._ubtnOK.AutoSize = true;
            this._ubtnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._ubtnOK.Location = new System.Drawing.Point(3, 3);
            this._ubtnOK.MinimumSize = new System.Drawing.Size(75, 0);
            this._ubtnOK.Name = "_ubtnOK";
            this._ubtnOK.Size = new System.Drawing.Size(75, 23);
            this._ubtnOK.TabIndex = 0;
            this._ubtnOK.Click += new System.EventHandler(this._ubtnOK_Click);
            // 
            // _ubtnCancel
            // 
            this._ubtnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._ubtnCancel.AutoSize = true;
            this._ubtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._ubtnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._ubtnCancel.Location = new System.Drawing.Point(84, 3);
            this._ubtnCancel.MinimumSize = new System.Drawing.Size(75, 0);
            this._ubtnCancel.Name = "_ubtnCancel";
            this._ubtnCancel.Size = new System.Drawing.Size(75, 23);
            this._ubtnCancel.TabIndex = 1;
            // 
            // _ulblInstructions
            // 
            this._ulblInstructions.AutoSize = true;
            this._ulblInstructions.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ulblInstructions.Location = new System.Drawing.Point(74, 8);
            this._ulblInstructions.Name = "_ulblInstructions";
            this._ulblInstructions.Size = new System.Drawing.Size(361, 28);
            this._ulblInstructions.TabIndex = 0;
            // 
            // _ulblName
            // 
            this._ulblName.AutoSize = true;
            this._ulblName.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ulblName.Location = new System.Drawing.Point(11, 36);
            this._ulblName.Name = "_ulblName";
            this._ulblName.Size = new System.Drawing.Size(57, 28);
            this._ulblName.TabIndex = 1;
            // 
            // _utxtedFirmDatabaseName
            // 
            this._utxtedFirmDatabaseName.Dock = System.Windows.Forms.DockStyle.Fill;
            this._utxtedFirmDatabaseName.Location = new System.Drawing.Point(74, 39);
            this._utxtedFirmDatabaseName.MaxLength = 30;
            this._utxtedFirmDatabaseName.Name = "_utxtedFirmDatabaseName";
            this._utxtedFirmDatabaseName.ReadOnly = true;
            this._utxtedFirmDatabaseName.Size = new System.Drawing.Size(361, 21);
            this._utxtedFirmDatabaseName.TabIndex = 2;
            // 
            // _errorProvider1
            // 
            this._errorProvider1.ContainerControl = this;
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel1.ColumnCount = 4;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel1.Controls.Add(this._ulblName, 1, 2);
            this._tableLayoutPanel1.Controls.Add(this._ulblInstructions, 2, 1);
            this._tableLayoutPanel1.Controls.Add(this._utxtedFirmDatabaseName, 2, 2);
            this._tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this._tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 4;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(450, 75);
            this._tableLayoutPanel1.TabIndex = 0;
            // 
            // _flowLayoutPanel1
            // 
            this._flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanel1.AutoSize = true;
            this._flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanel1.Controls.Add(this._ubtnCancel);
            this._flowLayoutPanel1.Controls.Add(this._ubtnOK);
            this._flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel1.Location = new System.Drawing.Point(276, 79);
            this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
            this._flowLayoutPanel1.Size = new System.Drawing.Size(162, 29);
            this._flowLayoutPanel1.TabIndex = 1;
            // 
            // DeleteFirmForm
            // 
            this.AcceptButton = this._ubtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._ubtnCancel;
            this.ClientSize = new System.Drawing.Size(450, 115);
            this.Controls.Add(this._flowLayoutPanel1);
            this.Controls.Add(this._tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 175);
            this.MinimizeBox = false;
            this.Name = "DeleteFirmForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._tableLayoutPanel1, 0);
            this.Controls.SetChildIndex(this._flowLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this._utxtedFirmDatabaseName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).EndInit();
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            this._flowLayoutPanel1.ResumeLayout(false);
            this._flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#region Control Declarations

    private System.Windows.Forms.Button _ubtnOK;
    private System.Windows.Forms.Button _ubtnCancel;
    private TelveTro.Common.Controls.CaptionLabel _ulblName;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _utxtedFirmDatabaseName;
    private TelveTro.Common.Controls.CaptionLabel _ulblInstructions;
    private System.Windows.Forms.ErrorProvider _errorProvider1;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
    private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel1;
    private System.ComponentModel.IContainer components;
		#endregion
	}
}
