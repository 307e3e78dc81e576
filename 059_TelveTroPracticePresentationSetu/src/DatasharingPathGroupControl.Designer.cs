using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
namespace TelveTro.Practice.Presentation.Setup {
	partial class DatasharingPathGroupControl {
		//****************************************************************

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		//------------------------

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be 
		/// disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//****************************************************************
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			_datasharingPathDropDownList = new CommonPreferenceCombo();
			_datasharingPathLabel = new CaptionLabel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(_datasharingPathDropDownList)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _datasharingPathDropDownList
			// 
			this._datasharingPathDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			this._datasharingPathDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._datasharingPathDropDownList.Location = new System.Drawing.Point(100, 3);
			this._datasharingPathDropDownList.Name = "_datasharingPathDropDownList";
			this._datasharingPathDropDownList.Size = new System.Drawing.Size(512, 22);
			this._datasharingPathDropDownList.TabIndex = 1;
			// 
			// _datasharingPathLabel
			// 
			this._datasharingPathLabel.AutoSize = true;
			this._datasharingPathLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._datasharingPathLabel.Location = new System.Drawing.Point(3, 0);
			this._datasharingPathLabel.Name = "_datasharingPathLabel";
			this._datasharingPathLabel.Size = new System.Drawing.Size(91, 35);
			this._datasharingPathLabel.TabIndex = 0;
			this._datasharingPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._datasharingPathLabel.AddColon = true;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this._datasharingPathLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._datasharingPathDropDownList, 1, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(615, 35);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// DatasharingPathGroupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "DatasharingPathGroupControl";
			this.Size = new System.Drawing.Size(615, 35);
			((System.ComponentModel.ISupportInitialize)(_datasharingPathDropDownList)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		//****************************************************************

		//----------
		private CommonPreferenceCombo _datasharingPathDropDownList;
		private CaptionLabel _datasharingPathLabel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		//----------

		//****************************************************************
	}
}
