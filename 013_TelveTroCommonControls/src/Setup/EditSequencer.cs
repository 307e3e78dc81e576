using System;
using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.Model;

namespace TelveTro.Common.Controls.Setup
{
	/// <summary>
	/// Runs the add, edit, load, save, delete and undo sequence of a setup view.
	/// </summary>
	public class EditSequencer : System.ComponentModel.Component
	{
		private bool _embedded;
		private bool _allowAdd = true;
		private bool _allowEdit = true;
		private bool _allowDelete = true;
		private bool _isDirty;
		private bool _isNew;
		private bool _isEdit;
		private bool _inAdd;
		private System.ComponentModel.Container components;

		private object _value;

		public EditSequencer(System.ComponentModel.IContainer container)
		{
			// Registering with the container means the component is disposed together with its
			// container.
			container.Add(this);
			InitializeComponent();
		}
		public EditSequencer() 
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Gets or sets a value indicating if this setup view is embedded in another setup view.
		/// </summary>
		[DefaultValue(false), Bindable(true), Browsable(true), Category("Behavior"), Description("Set to true if this setup view is embedded in another setup view.")]
		public bool Embedded
		{
			get
			{
				return _embedded;
			}
			set
			{
				_embedded = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PerformAdd() method is allowed.
		/// </summary>
		[DefaultValue(true), Bindable(true), Browsable(true), Category("Data"), Description("Gets or sets a value indicating if the PerformAdd() method is allowed.")]
		public bool AllowAdd
		{
			get
			{
				return _allowAdd;			
			}
			set
			{
				// Events are raised only when the value really changes, so setting the same value
				// again is silent. The same holds for the other flag setters.
				if (value != _allowAdd)
				{
					_allowAdd = value;
					OnAllowAddChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating if the PerformEdit() method is allowed.
		/// </summary>
		[DefaultValue(true), Bindable(true), Browsable(true), Category("Data"), Description("Gets or sets a value indicating if the PerformEdit() method is allowed.")]
		public bool AllowEdit
		{
			get
			{
				return _allowEdit;
			}
			set
			{
				if (value != _allowEdit)
				{
					_allowEdit = value;
					OnAllowEditChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating if the PerformDelete() method is allowed.
		/// </summary>
		[DefaultValue(true), Bindable(true), Browsable(true), Category("Data"), Description("Gets or sets a value indicating if the PerformDelete() method is allowed.")]
		public bool AllowDelete
		{
			get
			{
				return _allowDelete;
			}
			set
			{
				if (value != _allowDelete)
				{
					_allowDelete = value;
					OnAllowDeleteChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating if PerformAdd() is currently executing.
		/// </summary>
		[DefaultValue(false), Bindable(false), Browsable(false), Category("Data"), Description("Gets a value indicating if PerformAdd() is currently executing.")]
		public bool InAdd
		{
			get
			{
				return _inAdd;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating if there are any changes that need to be saved.
		/// </summary>
		[DefaultValue(false), Bindable(true), Browsable(true), Category("Data"), Description("Gets or sets a value indicating if there are any changes that need to be saved.")]
		public bool IsDirty
		{
			get
			{
				return _isDirty;
			}
			set
			{
				if (value != _isDirty)
				{
					_isDirty = value;
					OnIsDirtyChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Gets a value indicating if the current item is a new or existing item that is being edited.
		/// </summary>
		[DefaultValue(false), Bindable(true), Browsable(true), Category("Data"), Description("Gets a value indicating if the current item is a new or existing item that is being edited.")]
		public bool IsEdit
		{
			get
			{
				return _isEdit;
			}
		}
		/// <summary>
		/// This is the only path that changes IsEdit, so IsEditChanged and PropertyChanged always
		/// follow a real change.
		/// </summary>
		protected void SetIsEdit(bool value)
		{
			if (_isEdit != value)
			{
				_isEdit = value;
				OnIsEditChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Gets a value indicating if the current item is a new item that has never been saved.
		/// </summary>
		[DefaultValue(false), Bindable(true), Browsable(true), Category("Data"), Description("Gets a value indicating if the current item is a new item that has never been saved.")]
		public bool IsNew
		{
			get
			{
				return _isNew;
			}
		}
		/// <summary>
		/// This is the only path that changes IsNew. Like SetIsEdit, it raises events only on a
		/// real change.
		/// </summary>
		protected void SetIsNew(bool value)
		{
			if (_isNew != value)
			{
				_isNew = value;
				OnIsNewChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the value of the current item.
		/// </summary>
		[DefaultValue(null), Bindable(true), Browsable(true), Category("Data"), Description("Gets or sets the value of the current item.")]
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// This compares object references. Two boxed copies of the same number count as
				// different and raise ValueChanged, while loading the same instance again raises
				// nothing.
				if (value != _value)
				{
					_value = value;
					OnValueChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the parent to be used when showing messages.
		/// </summary>
		protected IWin32Window FindParent()
		{
			// The owner window comes from the container when that is a control. Otherwise it comes
			// from the target of the Prompt delegate, which for several handlers is the last one
			// added. A static handler or a non-control target gives a null owner.
			Control owner = Container as Control;

			if (owner == null && Prompt != null)
				owner = Prompt.Target as Control;

			return (owner == null)? null : owner.FindForm();
		}
		/// <summary>
		/// Shows a message to the user.
		/// </summary>
		protected DialogResult ShowPrompt(EditSequencerPromptReason reason, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			EditSequencerPromptEventArgs e = new EditSequencerPromptEventArgs(FindParent(), BrandManager.GetProductName(Formatter.CurrentUICulture), buttons, icon, reason);
			OnPrompt(e);
			// Prompt handlers may set the text, or answer by setting Result themselves. The
			// message is shown only when there is text and no handler has already given a result.
			// With empty text and no handler result, None is returned, which callers treat as
			// neither Yes nor No.
			if (e.Text.Length > 0 && e.Result == DialogResult.None)
			{
				e.Show();
				return e.Result;
			}

			return e.Result;
		}

		/// <summary>
		/// Cancels changes that are pending, but haven't been committed to the object.
		/// </summary>
		public bool PerformCancelPendingEdits()
		{
			EditSequencerCancelEventArgs e = new EditSequencerCancelEventArgs(EditSequencerAction.CancelPendingEdits);
			OnCancelPendingEdits(e);
			return !e.Cancel;
		}

		/// <summary>
		/// Executes the add action.
		/// </summary>
		public bool PerformAdd(string newItem)
		{
			// PerformAdd must not run inside itself, for example from an Adding or Add handler.
			// The flag is cleared in the finally block, so an exception from a handler does not
			// leave InAdd stuck at true.
			if (_inAdd)
				throw new ApplicationException("PerformAdd cannot be called while PerformAdd is already executing.");

			_inAdd = true;
			try
			{
				// The current item is saved first, with a prompt. If the user cancels, or the save
				// or undo fails, no add takes place and false is returned.
				if (PerformSave(true))
				{
					EditSequencerCancelEventArgs addingArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Adding);
					OnAdding(addingArgs);
					if (!addingArgs.Cancel)
					{
						// The Add event receives load arguments that carry newItem, so handlers
						// can read it through Value.
						EditSequencerLoadEventArgs addArgs = new EditSequencerLoadEventArgs(EditSequencerAction.Add, newItem);
						OnAdd(addArgs);
						if (!addArgs.Cancel)
						{
							// Only IsNew is set here. IsEdit keeps whatever value it had before
							// the add.
							SetIsNew(true);

							OnAdded(new EditSequencerEventArgs(EditSequencerAction.Added));
							return true;
						}
					}
				}
				return false;
			}
			finally
			{
				_inAdd = false;
			}
		}

		/// <summary>
		/// Executes the delete action.
		/// </summary>
		public bool PerformDelete(bool showConfirmationPrompt)
		{
			EditSequencerCancelEventArgs deletingArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Deleting);
			OnDeleting(deletingArgs);
			if (!deletingArgs.Cancel)
			{
				// The delete confirmation is requested when showConfirmationPrompt is true, even
				// for embedded views. Any answer other than Yes returns
				// false silently.
				if (!showConfirmationPrompt || ShowPrompt(EditSequencerPromptReason.DeleteConfirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					EditSequencerCancelEventArgs deleteArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Delete);
					OnDelete(deleteArgs);
					if (!deleteArgs.Cancel)
					{
						// Both flags are cleared before Deleted is raised, so Deleted handlers see
						// the view as out of edit mode.
						SetIsNew(false);
						SetIsEdit(false);
						OnDeleted(new EditSequencerEventArgs(EditSequencerAction.Deleted));

						if (Embedded)
							PerformEdit();

						return true;
					}
					else
						ShowPrompt(EditSequencerPromptReason.DeleteFailed, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			else
				ShowPrompt(EditSequencerPromptReason.DeleteCanceled, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

			return false;
		}
		/// <summary>
		/// Executes the edit action.
		/// </summary>
		public bool PerformEdit()
		{
			EditSequencerCancelEventArgs editingArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Editing);
			OnEditing(editingArgs);
			if (!editingArgs.Cancel)
			{
				EditSequencerCancelEventArgs editArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Edit);
				OnEdit(editArgs);
				if (!editArgs.Cancel)
				{
					SetIsEdit(true);
					OnEdited(new EditSequencerEventArgs(EditSequencerAction.Edited));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Completes changes that have begun.
		/// </summary>
		public bool PerformEndPendingEdits()
		{
			EditSequencerCancelEventArgs e = new EditSequencerCancelEventArgs(EditSequencerAction.EndPendingEdits);
			OnEndPendingEdits(e);
			return !e.Cancel;
		}

		/// <summary>
		/// Executes the load action.
		/// </summary>
		public bool PerformLoad(object value)
		{
			// Pending changes to the current item are settled, with a prompt, before another value
			// is loaded. false leaves Value as it is.
			if (PerformSave(true))
			{
				EditSequencerLoadEventArgs args = new EditSequencerLoadEventArgs(EditSequencerAction.Loading, value);

				OnLoading(args);
				if (!args.Cancel)
				{
					// A fresh argument object is used, so a Cancel flag set during Loading cannot
					// carry over to Load.
					args = new EditSequencerLoadEventArgs(EditSequencerAction.Load, value);
					OnLoad(args);
					if (!args.Cancel)
					{
						// Value changes only after both Loading and Load pass. It is set before
						// Loaded is raised, so Loaded handlers read the new value.
						Value = value;
						OnLoaded(new EditSequencerEventArgs(EditSequencerAction.Loaded));
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Executes the save action.
		/// </summary>
		public bool PerformSave(bool showConfirmationPrompt)
		{
			DialogResult dialogResult = DialogResult.Yes;

			// Runs when there are unsaved changes, or when the item is new and the caller asked
			// for no prompt. A new but clean item with the prompt requested goes to the else
			// branch instead and is undone, not saved. For example, IsNew true, IsDirty false and
			// showConfirmationPrompt true reach PerformUndo.
			if (IsDirty || (IsNew && !showConfirmationPrompt))
			{
				// Embedded views never ask. dialogResult keeps its Yes default, so they save
				// straight away.
				if (showConfirmationPrompt && !Embedded)
					dialogResult = ShowPrompt(EditSequencerPromptReason.SaveConfirmation, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				if (dialogResult == DialogResult.Yes)
				{
					// Pending edits are committed before Saving is raised, so save handlers see
					// the final values. If this step is canceled, the save stops and no message is
					// shown.
					if (PerformEndPendingEdits())
					{
						EditSequencerCancelEventArgs savingArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Saving);
						OnSaving(savingArgs);
						if (!savingArgs.Cancel)
						{
							EditSequencerCancelEventArgs saveArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Save);
							OnSave(saveArgs);

							if (!saveArgs.Cancel)
							{
								SetIsNew(false);
								SetIsEdit(false);
								OnSaved(new EditSequencerEventArgs(EditSequencerAction.Saved));

								// Embedded views go back into edit mode right after a save, delete
								// or undo, so they stay editable. That PerformEdit result is not
								// passed to the caller.
								if (Embedded)
									PerformEdit();

								return true;
							}
							else
								ShowPrompt(EditSequencerPromptReason.SaveFailed, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
				}
				else if (dialogResult == DialogResult.No)
				{
					// "No" discards the changes through the undo sequence. The caller goes on only
					// if that undo is not canceled.
					return PerformUndo();
				}
				else
					return false;
			}
			else
				return !IsEdit && !IsNew || PerformUndo();
			
			// Reached when EndPendingEdits, Saving or Save is canceled. Only a canceled Save shows
			// the SaveFailed message.
			return false;
		}

		/// <summary>
		/// Executes the undo action.
		/// </summary>
		public bool PerformUndo()
		{
			EditSequencerCancelEventArgs undoingArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Undoing);
			OnUndoing(undoingArgs);
			if (!undoingArgs.Cancel)
			{
				// The result decides whether Undo runs. A canceled CancelPendingEdits stops the
				// undo and returns false.
				if (PerformCancelPendingEdits())	// Do ending edits, but prevent commit.
				{
					EditSequencerCancelEventArgs undoArgs = new EditSequencerCancelEventArgs(EditSequencerAction.Undo);
					OnUndo(undoArgs);
					if (!undoArgs.Cancel)
					{
						// Undone is raised before IsNew and IsEdit are cleared. Undone handlers
						// still see the flags as they were before the undo.
						OnUndone(new EditSequencerEventArgs(EditSequencerAction.Undone));

						SetIsNew(false);
						SetIsEdit(false);

						if (Embedded)
							PerformEdit();

						return true;
					}
				}
			}
			return false;
		}

		#region Add Events and Triggers

		/// <summary>
		/// Fires when the PerformAdd() method is invoked.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Add;
		/// <summary>
		/// Triggers the Add event.
		/// </summary>
		protected virtual void OnAdd(EditSequencerCancelEventArgs e)
		{
			if (Add != null)
				Add(this, e);
		}

		/// <summary>
		/// Fires after the PerformAdd() method completes.
		/// </summary>
		[Category("Data")]
		public event EditSequencerEventHandler Added;
		/// <summary>
		/// Triggers the Added event.
		/// </summary>
		protected virtual void OnAdded(EditSequencerEventArgs e)
		{
			if (Added != null)
				Added(this, e);
		}

		/// <summary>
		/// Fires before the PerformAdd() method executes.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Adding;
		/// <summary>
		/// Triggers the Adding event.
		/// </summary>
		protected virtual void OnAdding(EditSequencerCancelEventArgs e)
		{
			if (Adding != null)
				Adding(this, e);
		}

		#endregion

		#region AllowAdd Events and Triggers

		/// <summary>
		/// Fires whenever the AllowAdd property's value changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler AllowAddChanged;
		/// <summary>
		/// Triggers the AllowAddChanged event.
		/// </summary>
		protected virtual void OnAllowAddChanged(EventArgs e)
		{
			if (AllowAddChanged != null)
				AllowAddChanged(this, e);

			// The specific change event is raised first, then the general PropertyChanged event
			// with the property name used by data binding.
			OnPropertyChanged(new PropertyChangedEventArgs("AllowAdd"));
		}

		#endregion

		#region AllowEdit Events and Triggers
	
		/// <summary>
		/// Fires whenever the AllowEdit property's value changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler AllowEditChanged;
		/// <summary>
		/// Triggers the AllowEditChanged event.
		/// </summary>
		protected virtual void OnAllowEditChanged(EventArgs e)
		{
			if (AllowEditChanged != null)
				AllowEditChanged(this, e);

			OnPropertyChanged(new PropertyChangedEventArgs("AllowEdit"));
		}

		#endregion
		#region AllowDelete Events and Triggers

		/// <summary>
		/// Fires whenever the AllowDelete property's value changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler AllowDeleteChanged;
		/// <summary>
		/// Triggers the AllowDeleteChanged event.
		/// </summary>
		protected virtual void OnAllowDeleteChanged(EventArgs e)
		{
			if (AllowDeleteChanged != null)
				AllowDeleteChanged(this, e);
	
			OnPropertyChanged(new PropertyChangedEventArgs("AllowDelete"));
		}

		#endregion
		#region CancelPendingEdits Events and Triggers

		/// <summary>
		/// Fires when the PerformCancelPendingEdits() method is invoked.
		/// </summary>
		[Category("Object Transactions")]
		public event EditSequencerCancelEventHandler CancelPendingEdits;
		/// <summary>
		/// Triggers the CancelPendingEdits event.
		/// </summary>
		protected virtual void OnCancelPendingEdits(EditSequencerCancelEventArgs e)
		{
			if (CancelPendingEdits != null)
				CancelPendingEdits(this, e);
		}
		#endregion

		#region Delete Events and Triggers

		/// <summary>
		/// Fires when the PerformDelete() method is invoked.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Delete;
		/// <summary>
		/// Triggers the Delete event.
		/// </summary>
		protected virtual void OnDelete(EditSequencerCancelEventArgs e)
		{
			if (Delete != null)
				Delete(this, e);
		}

		/// <summary>
		/// Fires after the PerformDelete() method completes.
		/// </summary>
		[Category("Data")]
		public event EditSequencerEventHandler Deleted;
		/// <summary>
		/// Triggers the Deleted event.
		/// </summary>
		protected virtual void OnDeleted(EditSequencerEventArgs e)
		{
			if (Deleted != null)
				Deleted(this, e);
		}

		/// <summary>
		/// Fires before the PerformDelete() method has completed.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Deleting;
		/// <summary>
		/// Triggers the Deleting event.
		/// </summary>
		protected virtual void OnDeleting(EditSequencerCancelEventArgs e)
		{
			if (Deleting != null)
				Deleting(this, e);
		}

		#endregion
		#region Edit Events and Triggers

		/// <summary>
		/// Fires when the PerformEdit() method has been invoked.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Edit;
		/// <summary>
		/// Triggers the Edit event.
		/// </summary>
		protected virtual void OnEdit(EditSequencerCancelEventArgs e)
		{
			if (Edit != null)
				Edit(this, e);
		}

		/// <summary>
		/// Fires after the PerformEdit() method has completed.
		/// </summary>
		[Category("Data")]
		public event EditSequencerEventHandler Edited;
		/// <summary>
		/// Triggers the Edited event.
		/// </summary>
		protected virtual void OnEdited(EditSequencerEventArgs e)
		{
			if (Edited != null)
				Edited(this, e);
		}

		/// <summary>
		/// Fires before the PerformEdit() method has completed.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Editing;
		/// <summary>
		/// Triggers the Editing event.
		/// </summary>
		protected virtual void OnEditing(EditSequencerCancelEventArgs e)
		{
			if (Editing != null)
				Editing(this, e);
		}

		#endregion
		#region EndPendingEdits Events and Triggers

		/// <summary>
		/// Fires when the PerformEndPendingEdits() method is invoked.
		/// </summary>
		[Category("Object Transactions")]
		public event EditSequencerCancelEventHandler EndPendingEdits;
		/// <summary>
		/// Triggers the EndPendingEdits event.
		/// </summary>
		protected virtual void OnEndPendingEdits(EditSequencerCancelEventArgs e)
		{
			if (EndPendingEdits != null)
				EndPendingEdits(this, e);
		}

		#endregion
		#region IsDirty Events and Triggers

		/// <summary>
		/// Fires whenever the IsDirty property's value changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler IsDirtyChanged;
		/// <summary>
		/// Triggers the IsDirtyChanged event.
		/// </summary>
		protected virtual void OnIsDirtyChanged(EventArgs e)
		{
			if (IsDirtyChanged != null)
				IsDirtyChanged(this, e);

			OnPropertyChanged(new PropertyChangedEventArgs("IsDirty"));
		}

		#endregion
		#region IsEdit Events and Triggers

		/// <summary>
		/// Fires whenever the IsEdit property's value changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler IsEditChanged;
		/// <summary>
		/// Triggers the IsEditChanged event.
		/// </summary>
		protected virtual void OnIsEditChanged(EventArgs e)
		{
			if (IsEditChanged != null)
				IsEditChanged(this, e);

			OnPropertyChanged(new PropertyChangedEventArgs("IsEdit"));
		}

		#endregion
		#region IsNew Events and Triggers

		/// <summary>
		/// Fires whenever the IsNew property's value changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler IsNewChanged;
		/// <summary>
		/// Triggers the IsNewChanged event.
		/// </summary>
		protected virtual void OnIsNewChanged(EventArgs e)
		{
			if (IsNewChanged != null)
				IsNewChanged(this, e);

			OnPropertyChanged(new PropertyChangedEventArgs("IsNew"));
		}

		#endregion

		#region Load Events and Triggers

		/// <summary>
		/// Fires when the PerformLoad() method loads the value.
		/// </summary>
		[Category("Data")]
		public event EditSequencerLoadEventHandler Load;
		/// <summary>
		/// Triggers the Load event.
		/// </summary>
		protected virtual void OnLoad(EditSequencerLoadEventArgs e)
		{
			if (Load != null)
				Load(this, e);
		}

		/// <summary>
		/// Fires after the PerformLoad() method has executed.
		/// </summary>
		[Category("Data")]
		public event EditSequencerEventHandler Loaded;
		/// <summary>
		/// Triggers the Loaded event.
		/// </summary>
		protected virtual void OnLoaded(EditSequencerEventArgs e)
		{
			if (Loaded != null)
				Loaded(this, e);
		}

		/// <summary>
		/// Fires before the PerformLoad() method loads the value.
		/// </summary>
		[Category("Data")]
		public event EditSequencerLoadEventHandler Loading;
		/// <summary>
		/// Triggers the Loading event.
		/// </summary>
		protected virtual void OnLoading(EditSequencerLoadEventArgs e)
		{
			if (Loading != null)
				Loading(this, e);
		}

		#endregion
		#region Prompt Events and Triggers

		/// <summary>
		/// Fires when a prompt is requested.
		/// </summary>
		[Category("Data")]
		public event EditSequencerPromptEventHandler Prompt;
		/// <summary>
		/// Triggers the Prompt event.
		/// </summary>
		protected virtual void OnPrompt(EditSequencerPromptEventArgs e)
		{
			if (Prompt != null)
				Prompt(this, e);
		}

		#endregion
		#region Property Changed Events and Triggers

		/// <summary>
		/// Fires whenever the value of any property changes.
		/// </summary>
		[Category("Property Changed")]
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Triggers the PropertyChanged event.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		#endregion

		#region Save Events and Triggers

		/// <summary>
		/// Fires when the PerformSave() method is invoked.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Save;
		/// <summary>
		/// Triggers the Save event.
		/// </summary>
		protected virtual void OnSave(EditSequencerCancelEventArgs e)
		{
			if (Save != null)
				Save(this, e);
		}

		/// <summary>
		/// Fires after the PerformSave() method completes.
		/// </summary>
		[Category("Data")]
		public event EditSequencerEventHandler Saved;
		/// <summary>
		/// Triggers the Saved event.
		/// </summary>
		protected virtual void OnSaved(EditSequencerEventArgs e)
		{
			if (Saved != null)
				Saved(this, e);
		}

		/// <summary>
		/// Fires before the PerformSave() method has completed.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Saving;
		/// <summary>
		/// Triggers the Saving event.
		/// </summary>
		protected virtual void OnSaving(EditSequencerCancelEventArgs e)
		{
			if (Saving != null)
				Saving(this, e);
		}

		#endregion
		#region Undo Events and Triggers

		/// <summary>
		/// Fires when the PerformUndo() method is invoked.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Undo;
		/// <summary>
		/// Triggers the Undo event.
		/// </summary>
		protected virtual void OnUndo(EditSequencerCancelEventArgs e)
		{
			if (Undo != null)
				Undo(this, e);
		}

		/// <summary>
		/// Fires before the PerformUndo() method has completed.
		/// </summary>
		[Category("Data")]
		public event EditSequencerCancelEventHandler Undoing;
		/// <summary>
		/// Triggers the Undoing event.
		/// </summary>
		protected virtual void OnUndoing(EditSequencerCancelEventArgs e)
		{
			if (Undoing != null)
				Undoing(this, e);
		}

		/// <summary>
		/// Fires after the PerformUndo() method completes.
		/// </summary>
		[Category("Data")]
		public event EditSequencerEventHandler Undone;
		/// <summary>
		/// Triggers the Undone event.
		/// </summary>
		protected virtual void OnUndone(EditSequencerEventArgs e)
		{
			if (Undone != null)
				Undone(this, e);
		}

		#endregion

		#region Value Events and Triggers

		/// <summary>
		/// Fires whenever the Value property's value changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler ValueChanged;
		/// <summary>
		/// Triggers the ValueChanged event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);

			OnPropertyChanged(new PropertyChangedEventArgs("Value"));
		}

		#endregion
	}
	/// <summary>
	/// Contains information for the EditSequencerCancel event.
	/// </summary>
	public class EditSequencerCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		private readonly EditSequencerAction _action;
		/// <summary>
		/// Arguments start uncanceled, so an action goes ahead unless a handler sets Cancel.
		/// </summary>
		public EditSequencerCancelEventArgs(EditSequencerAction action) : this(action, false) { }
		public EditSequencerCancelEventArgs(EditSequencerAction action, bool cancel) : base(cancel)
		{
			_action = action;
		}

		public EditSequencerAction Action
		{
			get
			{
				return _action;
			}
		}
	}
	/// <summary>
	/// Contains information for the EditSequencer event.
	/// </summary>
	public class EditSequencerEventArgs : EventArgs
	{
		private readonly EditSequencerAction _action;
		public EditSequencerEventArgs(EditSequencerAction action)
		{
			_action = action;
		}

		public EditSequencerAction Action
		{
			get
			{
				return _action;
			}
		}
	}
	/// <summary>
	/// Contains information for the EditSequencerLoad event.
	/// </summary>
	public class EditSequencerLoadEventArgs : EditSequencerCancelEventArgs
	{
		private readonly object _value;
		/// <summary>
		/// Without an explicit cancel value, the arguments start uncanceled.
		/// </summary>
		public EditSequencerLoadEventArgs(EditSequencerAction action, object value) : this(action, value, false) { }
		public EditSequencerLoadEventArgs(EditSequencerAction action, object value, bool cancel) : base(action, cancel)
		{
			_value = value;
		}
        /// <summary>
        /// This leaves Value null, for actions that carry no item.
        /// </summary>
        public EditSequencerLoadEventArgs(EditSequencerAction action) : this(action, null, false) { }

		public object Value
		{
			get
			{
				return _value;
			}
		}
	}
	/// <summary>
	/// Contains information for the EditSequencerPrompt event.
	/// </summary>
	public class EditSequencerPromptEventArgs : PromptEventArgs
	{
		private readonly EditSequencerPromptReason _reason;
		/// <summary>
		/// The message text starts empty. A Prompt handler must supply it, or nothing is shown.
		/// </summary>
		public EditSequencerPromptEventArgs(IWin32Window owner, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, EditSequencerPromptReason reason) : base(owner, "", caption, buttons)
		{
			_reason = reason;
			Icon = icon;
			// Every reason currently gets the first button as the default.
			switch (reason)
			{
				case EditSequencerPromptReason.SaveConfirmation:
					DefaultButton = MessageBoxDefaultButton.Button1;
					break;
				default:
					DefaultButton = MessageBoxDefaultButton.Button1;
					break;
			}
		}

		public EditSequencerPromptReason Reason
		{
			get
			{
				return _reason;
			}
		}
	}
	public class IdentifyEventArgs : EventArgs
	{
		private string _identity;

		public IdentifyEventArgs(string identity)
		{
			Identity = identity;
		}
		public IdentifyEventArgs() : this("")
		{
		}

		public string Identity
		{
			get
			{
				return _identity;
			}
			set
			{
				_identity = value;
			}
		}

		/// <summary>
		/// This returns Identity as it is, so it returns null if Identity was set to null.
		/// </summary>
		public override string ToString()
		{
			return Identity;
		}
	}
}
