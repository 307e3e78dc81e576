/*
 * Hosts a workspace control of type TWorkspace inside the DetailPanel inherited from SimpleView.
 * InitializeComponent creates the workspace, docks it to fill the panel, names it
 * "detailWorkspace" and moves it to the front of the panel's child order.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
namespace TelveTro.Practice.AppCommon.SimpleView
{              
    public class GenericSimpleControl<TWorkspace> : SimpleView
        where TWorkspace : Control, IWorkspace, new()
    {
        private System.ComponentModel.IContainer components;
        private TWorkspace detailWorkspace;

        public GenericSimpleControl()
        {
            InitializeComponent();
        }

        public GenericSimpleControl(string detailWorkspaceName)
            : this()
        {
            // Chaining to this() runs InitializeComponent first, so detailWorkspace already exists
            // here; the name given replaces the default "detailWorkspace".
            this.detailWorkspace.Name = detailWorkspaceName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.detailWorkspace = new TWorkspace();
            this.SuspendLayout();
            // 
            // detailWorkspace
            // 
            this.detailWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailWorkspace.Location = new System.Drawing.Point(217, 0);
            this.detailWorkspace.Name = "detailWorkspace";
            this.detailWorkspace.Size = new System.Drawing.Size(375, 464);
            this.detailWorkspace.TabIndex = 16;
            // 
            // GenericSimpleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DetailPanel.Controls.Add(this.detailWorkspace);
            this.DetailPanel.Controls.SetChildIndex(this.detailWorkspace, 0);
            this.Name = "GenericSimpleControl";
            this.ResumeLayout(false);

        }
    }
}
