using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.DoubleList
{
	/// <summary>
	/// Controller class for the DoubleListBox user control.
	/// </summary>
	public class DoubleListBoxController : DoubleListControllerBase
	{
		private System.ComponentModel.Container components;
		private ListBox leftListBox;
		private ListBox rightListBox;
		private EventHandler leftListBoxSelectedIndexChangedHandler;
		private EventHandler leftListBoxDoubleClickHandler;
		private EventHandler rightListBoxSelectedIndexChangedHandler;
		private EventHandler rightListBoxDoubleClickHandler;

		#region Properties

		/// <summary>
		/// Gets or sets the left list.
		/// </summary>
		[Category("Controls")]
		[Description("The left list box in the double list control.")]
		public ListBox LeftListBox
		{
			get { return this.leftListBox; }
			set
			{
				// Both sides may not share one ListBox. Such an assignment shows a message and
				// leaves the current box in place.
				if (value != null && value == this.rightListBox)
				{
					MessageBox.Show("That ListBox is selected as the RightListBox.");
					return;
				}

				// Handlers come off the old box first, so a replaced box no longer drives this
				// controller.
				if (this.leftListBox != null)
				{
					// Remove Event Handlers.
					this.leftListBox.SelectedIndexChanged -=
						this.leftListBoxSelectedIndexChangedHandler;
					this.leftListBox.DoubleClick -=
						this.leftListBoxDoubleClickHandler;
				}

				this.leftListBox = value;

				// Set Buttons
				this.EnableButtons();

				// Add new event handlers.
				if (this.leftListBox != null)
				{
					this.leftListBox.SelectedIndexChanged +=
						this.leftListBoxSelectedIndexChangedHandler;
					this.leftListBox.DoubleClick += 
						this.leftListBoxDoubleClickHandler;
				}
			}
		}

		/// <summary>
		/// Gets or sets the right list.
		/// </summary>
		[Category("Controls")]
		[Description("The right list box in the double list control.")]
		public ListBox RightListBox
		{
			get { return this.rightListBox; }
			set
			{
				if (value != null && value == this.leftListBox)
				{
					MessageBox.Show("That ListBox is selected as the LeftListBox.");
					return;
				}

				if (this.rightListBox != null)
				{
					// Remove Event Handlers
					this.rightListBox.SelectedIndexChanged -= 
						this.rightListBoxSelectedIndexChangedHandler;
					this.rightListBox.DoubleClick -= 
						this.rightListBoxDoubleClickHandler;
				}

				this.rightListBox = value;

				// Set Buttons
				this.EnableButtons();

				// Add new event handlers.
				if (this.rightListBox != null)
				{
					this.rightListBox.SelectedIndexChanged +=
						this.rightListBoxSelectedIndexChangedHandler;
					this.rightListBox.DoubleClick +=
						this.rightListBoxDoubleClickHandler;
				}
			}
		}

		#endregion

		#region Construction & Destruction

		/// <summary>
		/// Constructor
		/// </summary>
		public DoubleListBoxController(IContainer container)
		{
			// The delegates are kept in fields so the setters add and remove the very same
			// instances.
			this.leftListBoxSelectedIndexChangedHandler = 
				new EventHandler(this.leftListBox_SelectedIndexChanged);
			this.leftListBoxDoubleClickHandler = 
				new EventHandler(this.leftListBox_DoubleClick);

			this.rightListBoxSelectedIndexChangedHandler =
				new EventHandler(this.rightListBox_SelectedIndexChanged);
			this.rightListBoxDoubleClickHandler =
				new EventHandler(this.rightListBox_DoubleClick);

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			container.Add(this);

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			this.InitializeComponent();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DoubleListBoxController()
		{
			// Same delegates as the other constructor, but this instance is not added to any
			// container.
			this.leftListBoxSelectedIndexChangedHandler = 
				new EventHandler(this.leftListBox_SelectedIndexChanged);
			this.leftListBoxDoubleClickHandler = 
				new EventHandler(this.leftListBox_DoubleClick);

			this.rightListBoxSelectedIndexChangedHandler =
				new EventHandler(this.rightListBox_SelectedIndexChanged);
			this.rightListBoxDoubleClickHandler =
				new EventHandler(this.rightListBox_DoubleClick);

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			this.InitializeComponent();
		}

		#region IDisposable Members

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				// NOTE: Do not dispose the listboxes.  They are not ours to dispose.
				if (this.components != null)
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
		}

		#endregion

		#region ListBox Event Handlers

		private void leftListBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			this.EnableButtons();
		}

		private void rightListBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			this.EnableButtons();
		}

		/// <summary>
		/// Double-Click event for the left list box.
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">EventArgs</param>
		private void leftListBox_DoubleClick( object sender, EventArgs e )
		{
			// Only perform operation if an item was actually double-clicked.
			if (this.leftListBox.SelectedItem != null)
			{
				// A double-click moves the whole selection, not only the clicked item.
				this.OnMoveItemsRight(new MoveItemsEventArgs());
			}
		}

		/// <summary>
		/// Double-Click event for the right list box.
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">EventArgs</param>
		private void rightListBox_DoubleClick( object sender, EventArgs e )
		{
			// Only perform operation if an item was actually double-clicked.
			if (this.rightListBox.SelectedItem != null)
			{
				this.OnMoveItemsLeft(new MoveItemsEventArgs());
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Moves the selected items to the left list box.
		/// </summary>
		/// <param name="e">MoveItemsEventArgs</param>
		protected override void OnMoveItemsLeft( MoveItemsEventArgs e )
		{
			if (this.DisableAll)
				return;

			int selectedIndex = this.rightListBox.SelectedIndex;
			if (this.leftListBox.DataSource == null)
			{
				// NOTE:  We create an intermediary arraylist because removal must take place
				//		  from the end of the Selected items collection.
				ArrayList selected = new ArrayList(this.rightListBox.SelectedItems);
				e.ItemsToMove = new ArrayList(selected);

				this.leftListBox.Items.AddRange(selected.ToArray());

				for (int i=this.rightListBox.SelectedIndices.Count-1;i>=0;i--)
				{
					this.rightListBox.Items.RemoveAt(this.rightListBox.SelectedIndices[i]);
				}
			}
			else if (this.leftListBox.DataSource is IList)
			{
				foreach (object item in this.rightListBox.SelectedItems)
				{
					e.ItemsToMove.Add(item);
					((IList)this.leftListBox.DataSource).Add(item);
				}

				for (int i=this.rightListBox.SelectedIndices.Count-1;i>=0;i--)
					this.rightListBox.Items.RemoveAt(this.rightListBox.SelectedIndices[i]);
			}
			else
			{
				throw new NotSupportedException("Unsupported DataSource type.");
			}

			if (selectedIndex >= this.rightListBox.Items.Count)
				this.rightListBox.SelectedIndex = this.rightListBox.Items.Count - 1;
			else
				this.rightListBox.SelectedIndex = selectedIndex;

			// Set the status of the buttons.
			this.EnableButtons();

			base.OnMoveItemsLeft( e );
		}

		/// <summary>
		/// Moves the selected items to the right list box.
		/// </summary>
		/// <param name="e">MoveItemsEventArgs</param>
		protected override void OnMoveItemsRight( MoveItemsEventArgs e )
		{
			// A disabled controller moves nothing and skips the base call.
			if (this.DisableAll)
				return;

			// SelectedIndex is the lowest selected index, or -1 with no selection. It decides what
			// stays selected afterwards.
			int selectedIndex = this.leftListBox.SelectedIndex;
			if (this.leftListBox.DataSource == null)
			{
				// NOTE:  We create an intermediary arraylist because removal must take place
				//		  from the end of the Selected items collection.
				ArrayList selected = new ArrayList(this.leftListBox.SelectedItems);
				e.ItemsToMove = new ArrayList(selected);

				this.rightListBox.Items.AddRange(selected.ToArray());

				// Removal runs from the highest selected index down, so earlier removals do not
				// shift the rest. With indices 1 and 3, removing 1 first would move the item at 3
				// to index 2.
				for (int i=this.leftListBox.SelectedIndices.Count-1;i>=0;i--)
				{
					this.leftListBox.Items.RemoveAt(this.leftListBox.SelectedIndices[i]);
				}
			}
			else if (this.leftListBox.DataSource is IList)
			{
				// NOTE:  We create an intermediary arraylist because removal must take place
				//		  from the end of the Selected items collection.
				ArrayList selected = new ArrayList(this.leftListBox.SelectedItems);
				e.ItemsToMove = new ArrayList(selected);

				this.rightListBox.Items.AddRange(selected.ToArray());

				for (int i=this.leftListBox.SelectedIndices.Count-1;i>=0;i--)
					((IList)this.leftListBox.DataSource).RemoveAt(this.leftListBox.SelectedIndices[i]);
			}
			else
			{
				throw new NotSupportedException("Unsupported DataSource type.");
			}

			// The selection stays at the same position, or moves to the last item when that
			// position is gone. With 5 items, index 3 selected and 2 moved out, 3 items remain and
			// index 2 is selected. An emptied list gets -1, which clears the selection.
			if (selectedIndex >= this.leftListBox.Items.Count)
				this.leftListBox.SelectedIndex = this.leftListBox.Items.Count - 1;
			else
				this.leftListBox.SelectedIndex = selectedIndex;

			// Set the status of the buttons.
			this.EnableButtons();

			// Called after the move, so anything it triggers sees the updated lists and a filled
			// ItemsToMove.
			base.OnMoveItemsRight( e );
		}

		/// <summary>
		/// Moves all the items to the left list box.
		/// </summary>
		/// <param name="e">MoveItemsEventArgs</param>
		protected override void OnMoveAllItemsLeft( MoveItemsEventArgs e )
		{
			if (this.DisableAll)
				return;

			if (this.leftListBox.DataSource == null)
			{
				this.leftListBox.Items.AddRange(this.rightListBox.Items);
				e.ItemsToMove = new ArrayList(this.rightListBox.Items);
			}
			else if (this.leftListBox.DataSource is IList)
			{
				foreach (object item in this.rightListBox.Items)
				{
					// Null entries are neither added to the data source nor reported, yet the
					// Clear below still drops them from the right box.
					if (item == null)
						continue;

					e.ItemsToMove.Add(item);
					((IList)this.leftListBox.DataSource).Add(item);
				}
			}
			else
			{
				throw new NotSupportedException("Unsupported DataSource type.");
			}

			// This runs only when nothing above threw, so an unsupported DataSource leaves the
			// right box intact.
			this.rightListBox.Items.Clear();

			// Set the status of the buttons.
			this.EnableButtons();

			base.OnMoveAllItemsLeft( e );
		}

		/// <summary>
		/// Moves all the items to the right list box.
		/// </summary>
		/// <param name="e">MoveItemsEventArgs</param>
		protected override void OnMoveAllItemsRight( MoveItemsEventArgs e )
		{
			if (this.DisableAll)
				return;

			this.rightListBox.Items.AddRange(this.leftListBox.Items);
			// ItemsToMove is copied before the left side is cleared, so it keeps the moved
			// entries.
			e.ItemsToMove = new ArrayList(this.leftListBox.Items);

			if (this.leftListBox.DataSource == null)
			{
				this.leftListBox.Items.Clear();
			}
			else if (this.leftListBox.DataSource is IList)
			{
				((IList)this.leftListBox.DataSource).Clear();
			}
			else
			{
				throw new NotSupportedException("Unsupported DataSource type.");
			}

			// Set the status of the buttons.
			this.EnableButtons();

			base.OnMoveAllItemsRight( e );
		}

		/// <summary>
		/// Enables or disables the control buttons depending on the state of the form.
		/// </summary>
		public override void EnableButtons()
		{
			// In the designer the buttons keep their designed state unless DisableAll is set,
			// which still turns them all off.
			if (ZenlelixEnvironment.InVisualStudio && !this.DisableAll)
			{
				return;
			}
			
			// Select and Remove need a selected item on their side, while Select All and Remove
			// All need only a non-empty side. Every button is off while DisableAll is set or
			// either box is missing.
			if (this.SelectButton != null)
				this.SelectButton.Enabled = (!this.DisableAll &&
					this.leftListBox != null && 
					this.rightListBox != null &&
					this.leftListBox.Items.Count > 0 && 
					this.leftListBox.SelectedItem != null);

			if (this.SelectAllButton != null)
				this.SelectAllButton.Enabled = (!this.DisableAll &&
					this.leftListBox != null && 
					this.rightListBox != null && 
					this.leftListBox.Items.Count > 0);

			if (this.RemoveButton != null)
				this.RemoveButton.Enabled = (!this.DisableAll &&
					this.leftListBox != null && 
					this.rightListBox != null && 
					this.rightListBox.Items.Count > 0 && 
					this.rightListBox.SelectedItem != null);
			
			if (this.RemoveAllButton != null)
				this.RemoveAllButton.Enabled = (!this.DisableAll &&
					this.leftListBox != null &&
					this.rightListBox != null &&
					this.rightListBox.Items.Count > 0);
		}

		#endregion
	}
}
