/*
 * Supplies the base double-list control with its concrete parts: two ZenlelixListBox controls and
 * a DoubleListBoxController, exposed through the LeftBox, RightBox and Controller overrides.
 * InitializeComponent hands the controller both list boxes and the four inherited buttons, so the
 * controller moves items and enables buttons while the base class lays the boxes out and relays
 * the controller's move and dirty events.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;


namespace TelveTro.Common.Controls.DoubleList
{
	/// <summary>
	/// User control that allows the user to select items from one ListBox and move it to another ListBox.
	/// </summary>
	public class DoubleListBox : DoubleListBase
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Built with this.components, which the controller's constructor adds itself to, so
		/// disposing that container also disposes the controller.
		/// </summary>
		private DoubleListBoxController doubleListBoxController;
		private ZenlelixListBox leftListBox;
		private ZenlelixListBox rightListBox;

		#region Properties

		/// <summary>
		/// Gets the left list box.
		/// </summary>
		[Category("Controls")]
		[Description("The left list box in the double list control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ZenlelixListBox LeftListBox
		{
			get { return this.leftListBox; }
		}

		/// <summary>
		/// Gets the right list box.
		/// </summary>
		[Category("Controls")]
		[Description("The right list box in the double list control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ZenlelixListBox RightListBox
		{
			get { return this.rightListBox; }
		}

		override protected Control LeftBox
		{
			get
			{
				return this.leftListBox;
			}
		}

		override protected Control RightBox
		{
			get
			{
				return this.rightListBox;
			}
		}

		/// <summary>
		/// Base OnLoad and EndInit reach the controller only through this override; the base
		/// version throws outside Visual Studio.
		/// </summary>
		override protected DoubleListControllerBase Controller
		{
			get
			{
				return this.doubleListBoxController;
			}
		}

		#endregion

		#region Construction & Destruction

		/// <summary>
		/// Constructor
		/// </summary>
		public DoubleListBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region IDisposable Members

		protected override void Dispose( bool disposing )
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.leftListBox = new ZenlelixListBox(this.components);
			this.rightListBox = new ZenlelixListBox(this.components);
			this.doubleListBoxController = new DoubleListBoxController(this.components);
			this.SuspendLayout();
			// 
			// btnSelect
			// 
			this.btnSelect.Name = "btnSelect";
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.Name = "btnSelectAll";
			// 
			// btnRemove
			// 
			this.btnRemove.Name = "btnRemove";
			// 
			// btnRemoveAll
			// 
			this.btnRemoveAll.Name = "btnRemoveAll";
			// 
			// leftListBox
			// 
			this.leftListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.leftListBox.Location = new System.Drawing.Point(16, 12);
			this.leftListBox.Name = "leftListBox";
			this.leftListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.leftListBox.Size = new System.Drawing.Size(168, 173);
			this.leftListBox.TabIndex = 6;
			// 
			// rightListBox
			// 
			this.rightListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.rightListBox.Location = new System.Drawing.Point(268, 12);
			this.rightListBox.Name = "rightListBox";
			this.rightListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.rightListBox.Size = new System.Drawing.Size(188, 173);
			this.rightListBox.Sorted = true;
			this.rightListBox.TabIndex = 7;
			// 
			// doubleListBoxController
			// 
			this.doubleListBoxController.LeftListBox = this.leftListBox;
			this.doubleListBoxController.RemoveAllButton = this.btnRemoveAll;
			this.doubleListBoxController.RemoveButton = this.btnRemove;
			this.doubleListBoxController.RightListBox = this.rightListBox;
			this.doubleListBoxController.SelectAllButton = this.btnSelectAll;
			this.doubleListBoxController.SelectButton = this.btnSelect;
			// 
			// DoubleListBox
			// 
			this.Controls.Add(this.rightListBox);
			this.Controls.Add(this.leftListBox);
			this.Name = "DoubleListBox";
			this.RemoveAllButton.Name = "btnRemoveAll";
			this.RemoveButton.Name = "btnRemove";
			this.SelectAllButton.Name = "btnSelectAll";
			this.SelectButton.Name = "btnSelect";
			this.Controls.SetChildIndex(this.btnSelect, 0);
			this.Controls.SetChildIndex(this.btnSelectAll, 0);
			this.Controls.SetChildIndex(this.btnRemove, 0);
			this.Controls.SetChildIndex(this.btnRemoveAll, 0);
			this.Controls.SetChildIndex(this.leftListBox, 0);
			this.Controls.SetChildIndex(this.rightListBox, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
