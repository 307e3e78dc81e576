using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using Ookii.Dialogs.WinForms;

namespace TelveTro.Practice.Presentation.File
{
	[NoZenlelixHelpAttribute("No help needed per TC")]
	[RememberSizeAndLocation]
	public partial class DataServerDirectoryBrowser : JalsaLiaForm
	{
		private System.ComponentModel.IContainer components;
		private readonly string _formTitle;
		private readonly bool _showFiles;
		private System.Windows.Forms.TreeView _treeView1;
		private System.Windows.Forms.Button _button1;
		private System.Windows.Forms.Button _button2;
		private System.Windows.Forms.ImageList _imageList;
		
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataServerDirectoryBrowser));
            this._treeView1 = new System.Windows.Forms.TreeView();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this._button1 = new System.Windows.Forms.Button();
            this._button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _treeView1
            // 
            this._treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._treeView1.ImageIndex = 0;
            this._treeView1.ImageList = this._imageList;
            this._treeView1.Location = new System.Drawing.Point(8, 8);
            this._treeView1.Name = "_treeView1";
            this._treeView1.SelectedImageIndex = 0;
            this._treeView1.Size = new System.Drawing.Size(316, 236);
            this._treeView1.TabIndex = 0;
            this._treeView1.BeforeExpand += this.TreeViewBeforeExpand;
            // 
            // _imageList
            // 
            this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList.Images.SetKeyName(0, "");
            this._imageList.Images.SetKeyName(1, "");
            this._imageList.Images.SetKeyName(2, "");
            // 
            // _button1
            // 
            this._button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._button1.Location = new System.Drawing.Point(172, 252);
            this._button1.Name = "_button1";
            this._button1.Size = new System.Drawing.Size(75, 23);
            this._button1.TabIndex = 1;
            this._button1.Click += this.ButtonClick;
            // 
            // _button2
            // 
            this._button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._button2.Location = new System.Drawing.Point(252, 252);
            this._button2.Name = "_button2";
            this._button2.Size = new System.Drawing.Size(75, 23);
            this._button2.TabIndex = 2;
            // 
            // DataServerDirectoryBrowser
            // 
            this.AcceptButton = this._button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button2;
            this.ClientSize = new System.Drawing.Size(336, 286);
            this.Controls.Add(this._button2);
            this.Controls.Add(this._button1);
            this.Controls.Add(this._treeView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataServerDirectoryBrowser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._treeView1, 0);
            this.Controls.SetChildIndex(this._button1, 0);
            this.Controls.SetChildIndex(this._button2, 0);
            this.ResumeLayout(false);
        }
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
