// Missing from the tree: written from this program's calls (DoubleListBase, DoubleListBoxController).
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.DoubleList
{
	/// <summary>
	/// Moves items between the two sides of a double list: raises the move events and marks the
	/// list dirty after each move. Derived controllers do the moving and enable the buttons.
	/// </summary>
	public abstract class DoubleListControllerBase : Component
	{
		private bool _isDirty;

		public event EventHandler DirtyChanged;
		public event MoveItemsEventHandler MoveItemsLeft;
		public event MoveItemsEventHandler MoveAllItemsLeft;
		public event MoveItemsEventHandler MoveItemsRight;
		public event MoveItemsEventHandler MoveAllItemsRight;

		/// <summary>The double list control that owns this controller.</summary>
		[Browsable(false)]
		public Control ParentControl { get; set; }

		private Button _selectButton, _selectAllButton, _removeButton, _removeAllButton;

		/// <summary>Moves the selected items to the right.</summary>
		public Button SelectButton
		{
			get { return _selectButton; }
			set { Hook(ref _selectButton, value, SelectButton_Click); }
		}

		/// <summary>Moves all items to the right.</summary>
		public Button SelectAllButton
		{
			get { return _selectAllButton; }
			set { Hook(ref _selectAllButton, value, SelectAllButton_Click); }
		}

		/// <summary>Moves the selected items to the left.</summary>
		public Button RemoveButton
		{
			get { return _removeButton; }
			set { Hook(ref _removeButton, value, RemoveButton_Click); }
		}

		/// <summary>Moves all items to the left.</summary>
		public Button RemoveAllButton
		{
			get { return _removeAllButton; }
			set { Hook(ref _removeAllButton, value, RemoveAllButton_Click); }
		}

		private void Hook(ref Button field, Button value, EventHandler click)
		{
			if (field != null) field.Click -= click;
			field = value;
			if (field != null) field.Click += click;
		}

		private void SelectButton_Click(object sender, EventArgs e) { OnMoveItemsRight(new MoveItemsEventArgs()); }
		private void SelectAllButton_Click(object sender, EventArgs e) { OnMoveAllItemsRight(new MoveItemsEventArgs()); }
		private void RemoveButton_Click(object sender, EventArgs e) { OnMoveItemsLeft(new MoveItemsEventArgs()); }
		private void RemoveAllButton_Click(object sender, EventArgs e) { OnMoveAllItemsLeft(new MoveItemsEventArgs()); }

		/// <summary>True disables every button and move.</summary>
		[DefaultValue(false)]
		public bool DisableAll { get; set; }

		[Browsable(false)]
		public bool IsDirty
		{
			get { return _isDirty; }
			set
			{
				if (_isDirty == value) return;
				_isDirty = value;
				if (DirtyChanged != null) DirtyChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Enables or disables the buttons from the state of the lists.</summary>
		public abstract void EnableButtons();

		protected virtual void OnMoveItemsLeft(MoveItemsEventArgs e)
		{
			IsDirty = true;
			if (MoveItemsLeft != null) MoveItemsLeft(this, e);
		}

		protected virtual void OnMoveAllItemsLeft(MoveItemsEventArgs e)
		{
			IsDirty = true;
			if (MoveAllItemsLeft != null) MoveAllItemsLeft(this, e);
		}

		protected virtual void OnMoveItemsRight(MoveItemsEventArgs e)
		{
			IsDirty = true;
			if (MoveItemsRight != null) MoveItemsRight(this, e);
		}

		protected virtual void OnMoveAllItemsRight(MoveItemsEventArgs e)
		{
			IsDirty = true;
			if (MoveAllItemsRight != null) MoveAllItemsRight(this, e);
		}
	}
}
