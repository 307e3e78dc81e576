using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace TelveTro.Common.Controls.DoubleList {
	/// <summary>
	/// User control that allows the user to select items from one list and move it to another list.
	/// </summary>
	public class DoubleListBase : System.Windows.Forms.UserControl,
		ISupportInitialize
	{
		private System.ComponentModel.IContainer	components;
		protected Button	btnSelect;
		protected Button	btnSelectAll;
		protected Button	btnRemove;
		protected Button	btnRemoveAll;

		private bool disableAll;
		private ButtonLocationStyle buttonLocation;

		private bool isDirty;

		/// <summary>
		/// These are raised only when the matching controller events are forwarded. The sender is
		/// the controller, not this control.
		/// </summary>
		public event MoveItemsEventHandler	MoveItemsLeft;
		public event MoveItemsEventHandler	MoveAllItemsLeft;
		public event MoveItemsEventHandler	MoveItemsRight;
		public event MoveItemsEventHandler	MoveAllItemsRight;

		public event EventHandler			DirtyChanged;
		public event EventHandler			DisableAllChanged;

		#region Properties

		/// <summary>
		/// Gets the Select button in the DoubleList.
		/// </summary>
		[Category("Controls")]
		[Description("The Select button in the double list control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button SelectButton
		{
			get { return this.btnSelect; }
		}

		/// <summary>
		/// Gets the Select All button in the DoubleList.
		/// </summary>
		[Category("Controls")]
		[Description("The Select All button in the double list control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button SelectAllButton
		{
			get { return this.btnSelectAll; }
		}

		/// <summary>
		/// Gets the Remove button in the DoubleList.
		/// </summary>
		[Category("Controls")]
		[Description("The Remove button in the double list control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button RemoveButton
		{
			get { return this.btnRemove; }
		}

		/// <summary>
		/// Gets the Remove All button in the DoubleList.
		/// </summary>
		[Category("Controls")]
		[Description("The Remove All button in the double list control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Button RemoveAllButton
		{
			get { return this.btnRemoveAll; }
		}
		
		/// <summary>
		/// Gets or sets whether the controller can function, or all buttons are disabled.
		/// </summary>
		[Category("Behavior")]
		[Description("When this is true, all buttons controlled by this controller will be disabled.")]
		[DefaultValue(false)]
		public bool DisableAll
		{
			get { return this.disableAll; }
			set
			{
				// The event fires on every assignment, even when the value is unchanged. This
				// property does not itself touch the buttons.
				this.disableAll = value;

				if (this.DisableAllChanged != null)
					this.DisableAllChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Indicates if the buttons will located at the side of the double list.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates if the buttons will located between the list boxes or under them.")]
		public ButtonLocationStyle ButtonLocation
		{
			get { return this.buttonLocation; }
			set
			{
				this.buttonLocation = value;
				// The value is stored before layout runs, so an unsupported style is kept even
				// though ResizeItems then throws.
				this.ResizeItems();
			}
		}

		/// <summary>
		/// Gets or Sets the flag to set the dirty bit.
		/// </summary>
		[Browsable(false)]
		public bool IsDirty
		{
			get { return this.isDirty; }
			set
			{
				// DirtyChanged fires on every assignment, including one that keeps the same value.
				this.isDirty = value;

				if (this.DirtyChanged != null)
					this.DirtyChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets the left box.
		/// </summary>
		/// <exception cref="NotImplementedException">When this base property is accessed directly.</exception>
		[Browsable(false)]
		virtual protected Control LeftBox
		{
			get
			{
				// Outside the designer the base property throws, so every derived class must
				// override LeftBox, RightBox and Controller. A bare DoubleListBase fails as soon
				// as it is resized.
				if (!ZenlelixEnvironment.InVisualStudio)
					throw new NotImplementedException("Classes derived from DoubleListBase must override the LeftBox property.");
				return null;
			}
		}

		/// <summary>
		/// Gets the right box.
		/// </summary>
		/// <exception cref="NotImplementedException">When this base property is accessed directly.</exception>
		[Browsable(false)]
		virtual protected Control RightBox
		{
			get
			{
				if (!ZenlelixEnvironment.InVisualStudio)
					throw new NotImplementedException("Classes derived from DoubleListBase must override the RightBox property.");
				return null;
			}
		}

		/// <summary>
		/// Gets the controller for this double list control.
		/// </summary>
		/// <exception cref="NotImplementedException">When this base property is accessed directly.</exception>
		[Browsable(false)]
		virtual protected DoubleListControllerBase Controller
		{
			get
			{
				if (!ZenlelixEnvironment.InVisualStudio)
					throw new NotImplementedException("Classes derived from DoubleListBase must override the Controller property.");
				return null;
			}
		}

		#endregion

		#region Construction & Destruction

		/// <summary>
		/// Constructor
		/// </summary>
		public DoubleListBase()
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
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnRemoveAll = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnSelect
			// 
			this.btnSelect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSelect.Location = new System.Drawing.Point(168, 220);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(92, 23);
			this.btnSelect.TabIndex = 2;
			this.btnSelect.Text = "&Select >";
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSelectAll.Location = new System.Drawing.Point(72, 220);
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Size = new System.Drawing.Size(92, 23);
			this.btnSelectAll.TabIndex = 3;
			this.btnSelectAll.Text = "Se&lect All >>";
			// 
			// btnRemove
			// 
			this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemove.Location = new System.Drawing.Point(264, 220);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(92, 23);
			this.btnRemove.TabIndex = 4;
			this.btnRemove.Text = "< &Remove";
			// 
			// btnRemoveAll
			// 
			this.btnRemoveAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemoveAll.Location = new System.Drawing.Point(356, 220);
			this.btnRemoveAll.Name = "btnRemoveAll";
			this.btnRemoveAll.Size = new System.Drawing.Size(92, 23);
			this.btnRemoveAll.TabIndex = 5;
			this.btnRemoveAll.Text = "<< Re&move All";
			// 
			// DoubleListBase (user control)
			// 
			this.Controls.Add(this.btnRemoveAll);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.btnSelect);
			this.Name = "DoubleListBase";
			this.Size = new System.Drawing.Size(480, 250);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Overridden to fix sizes of controls.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnSizeChanged( EventArgs e )
		{
			this.ResizeItems();
			base.OnSizeChanged( e );
		}

		/// <summary>
		/// Ovverriden to size items correctly.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad( EventArgs e )
		{
			// Layout runs before the handlers are attached. Controller events are forwarded only
			// from this point on, so moves raised before Load never reach this control's
			// subscribers.
			this.ResizeItems();

			if (this.Controller != null)
			{
				// Set status of buttons.
				this.Controller.EnableButtons();

				// Add event handlers.
				this.Controller.DirtyChanged += new EventHandler(Controller_DirtyChanged);
				this.Controller.MoveItemsLeft += new MoveItemsEventHandler(Controller_MoveItemsLeft);
				this.Controller.MoveAllItemsLeft += new MoveItemsEventHandler(Controller_MoveAllItemsLeft);
				this.Controller.MoveItemsRight += new MoveItemsEventHandler(Controller_MoveItemsRight);
				this.Controller.MoveAllItemsRight += new MoveItemsEventHandler(Controller_MoveAllItemsRight);
			}

			base.OnLoad( e );
		}

		/// <summary>
		/// Re-Sizes the items in the double list control.
		/// </summary>
		protected void ResizeItems()
		{
			// The base constructor sets Size before a derived class has created its boxes, so
			// OnSizeChanged reaches here while the overridden LeftBox and RightBox still return
			// null. This check makes that early call do nothing.
			if (this.LeftBox == null || this.RightBox == null) return;

			if (this.buttonLocation == ButtonLocationStyle.Middle)
			{
				// Resize left listbox.
				this.LeftBox.Location = new Point(0,0);
				// 108 leaves a middle column of 8 px margin, a 92 px button and 8 px. At 480 x 250
				// each box is 186 wide and the right one starts at x = 294. With an odd width the
				// spare pixel stays unused on the right.
				this.LeftBox.Size = new Size((this.Size.Width - 108) / 2, this.Size.Height);

				// Resize the right listbox.
				this.RightBox.Location = new Point(this.LeftBox.Size.Width + 108, 0);
				this.RightBox.Size = new Size(this.LeftBox.Size.Width, this.LeftBox.Size.Height);

				// Move buttons.
				this.btnSelect.Location = new Point(this.LeftBox.Size.Width + 8, (this.Size.Height - 131) / 2);
				this.btnSelectAll.Location = new Point(this.btnSelect.Location.X, this.btnSelect.Location.Y + 32);
				this.btnRemove.Location = new Point(this.btnSelectAll.Location.X, this.btnSelectAll.Location.Y + 44);
				this.btnRemoveAll.Location = new Point(this.btnRemove.Location.X, this.btnRemove.Location.Y + 32);
			}
			else if (this.buttonLocation == ButtonLocationStyle.Bottom)
			{
				// Resize the left listbox.
				this.LeftBox.Location = new Point(0,0);
				// 30 px are taken from the height for the button row, which starts 8 px below the
				// boxes. At 480 x 250 each box is 236 x 220 and the right one starts at x = 244.
				this.LeftBox.Size = new Size((this.Size.Width - 8) / 2, this.Size.Height - 30);

				// Resize the right listbox.
				this.RightBox.Location = new Point(this.LeftBox.Size.Width + 8, 0);
				this.RightBox.Size = new Size(this.LeftBox.Size.Width, this.LeftBox.Size.Height);

				// Move buttons.
				this.btnSelect.Location = new Point((this.Size.Width - 380) / 2, this.LeftBox.Size.Height + 8);
				this.btnSelectAll.Location = new Point(this.btnSelect.Location.X + 96, this.btnSelect.Location.Y);
				this.btnRemove.Location = new Point(this.btnSelectAll.Location.X + 98, this.btnSelectAll.Location.Y);
				this.btnRemoveAll.Location = new Point(this.btnRemove.Location.X + 96, this.btnRemove.Location.Y);
			}
			else
				throw new NotImplementedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "ButtonLocation '{0}' not implemented.", this.buttonLocation.ToString())); 
		}

		#region ISupportInitialize Members

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			// Assign the parent control for the controller.
			this.Controller.ParentControl = this;
		}

		#endregion

		#region Controller Events

		private void Controller_DirtyChanged( object sender, EventArgs e )
		{
			// This mirrors the controller's flag, so subscribers to this control see the
			// controller's state.
			this.IsDirty = this.Controller.IsDirty;
		}

		private void Controller_MoveItemsLeft( object sender, MoveItemsEventArgs e )
		{
			if (this.MoveItemsLeft != null)
				this.MoveItemsLeft(sender, e);
		}

		private void Controller_MoveAllItemsLeft( object sender, MoveItemsEventArgs e )
		{
			if (this.MoveAllItemsLeft != null)
				this.MoveAllItemsLeft(sender, e);
		}

		private void Controller_MoveItemsRight( object sender, MoveItemsEventArgs e )
		{
			if (this.MoveItemsRight != null)
				this.MoveItemsRight(sender, e);
		}

		private void Controller_MoveAllItemsRight( object sender, MoveItemsEventArgs e )
		{
			if (this.MoveAllItemsRight != null)
				this.MoveAllItemsRight(sender, e);
		}

		#endregion
	}
}
