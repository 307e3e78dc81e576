using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Model.SetupView.EnterCancelControl;

namespace TelveTro.Common.Controls.SetupView.EnterCancelControl
{
	partial class EnterCancelView
	{
        /// <summary>
        /// The child components collection.
        /// </summary>
		private IContainer components = null;

		#region Component Designer generated code

		//>>>Variables

		/// <summary>
		/// Required designer variable.
		/// </summary>
		public Button cancelButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        public Button enterButton;
        private BindingSource iEnterCancelBindingSource;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        public Button doneButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        public FlowLayoutPanel flowLayoutPanel1;

		//<<<Variables

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.enterButton = new System.Windows.Forms.Button();
			this.iEnterCancelBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.cancelButton = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.doneButton = new System.Windows.Forms.Button();
			this.smartPanelControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.iEnterCancelBindingSource)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// smartPanelControl
			// 
			this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
			this.smartPanelControl.Controls.Add(this.flowLayoutPanel1);
			this.smartPanelControl.Size = new System.Drawing.Size(246, 33);
			// 
			// enterButton
			// 
			this.enterButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.enterButton.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.iEnterCancelBindingSource, "CanSave", true));
            this.enterButton.DataBindings.Add(new System.Windows.Forms.Binding("TabStop", this.iEnterCancelBindingSource, "CanAnythingBeDone", true));
            this.enterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.enterButton.Location = new System.Drawing.Point(6, 3);
			this.enterButton.Name = "enterButton";
			this.enterButton.Size = new System.Drawing.Size(75, 23);
			this.enterButton.TabIndex = 0;
			this.enterButton.Text = "E&nter";
			this.enterButton.UseVisualStyleBackColor = true;
			this.enterButton.Click += new System.EventHandler(this._enter_Click);
			// 
			// iEnterCancelBindingSource
			// 
			this.iEnterCancelBindingSource.DataSource = typeof(IEnterCancelModel);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.iEnterCancelBindingSource, "CanCancel", true));
            this.cancelButton.DataBindings.Add(new System.Windows.Forms.Binding("TabStop", this.iEnterCancelBindingSource, "CanAnythingBeDone", true));
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(87, 3);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "&Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this._cancel_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.doneButton);
			this.flowLayoutPanel1.Controls.Add(this.cancelButton);
			this.flowLayoutPanel1.Controls.Add(this.enterButton);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(246, 33);
			this.flowLayoutPanel1.TabIndex = 2;
			// 
			// doneButton
			// 
            this.doneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.doneButton.Location = new System.Drawing.Point(168, 3);
			this.doneButton.Name = "doneButton";
			this.doneButton.Size = new System.Drawing.Size(75, 23);
			this.doneButton.TabIndex = 2;
			this.doneButton.Text = "&Done";
			this.doneButton.UseVisualStyleBackColor = true;
			this.doneButton.Visible = false;
			this.doneButton.Click += new System.EventHandler(this._done_Click);
			// 
			// EnterCancelView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "EnterCancelView";
			this.Size = new System.Drawing.Size(246, 33);
			this.smartPanelControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.iEnterCancelBindingSource)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion //Component Designer generated code
	}
}
