/*
 * Drives the add, edit, save, undo and delete cycle of a setup item and tracks whether it has
 * unsaved changes. Each public command runs in a fixed order. First comes a cancellable "-ing"
 * event, then the protected virtual hooks that derived presenters override to do the real work.
 * After that the shared state flags are set or cleared, OnEditStateChanged is told, and a
 * past-tense event fires. Add first calls Save(true) so pending changes are resolved before a new
 * item starts, and Save falls back to Undo when there is nothing to save or the user answers No.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
	public class SetupBasePresenter : PresenterBase
	{
		[Category("Property Changed")]
		public event EventHandler IsDirtyChanged;

		bool _addingItem;

		[Category("Data")]
		[Bindable(false)]
		[Browsable(false)]
		[DefaultValue(false)]
		[Description("Gets a value indicating if the current item is a new item that has never been saved.")]
		public bool AddingItem
		{
			get { return _addingItem; }
		}

		[Category("Data")]
		[Bindable(false)]
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Gets a value indicating if the current item is an existing item that is being edited.")]
		public bool EditingItem
		{
			get { return _inEdit; }
		}

		[Category("Data")]
		[Bindable(false)]
		[Browsable(false)]
		[DefaultValue(false)]
		[Description("Gets a value indicating if Add() is currently executing.")]
		public bool InAdd
		{
			get { return _inAdd; }
		}

		[Category("Data")]
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Gets a value indicating if there are any changes that need to be saved.")]
		public bool IsDirty
		{
			get { return _isDirty; }
		}

		/// <summary>
		/// The base version shows nothing and returns None. In Save, a None answer matches neither
		/// Yes nor No, so a prompted save of a dirty item returns false until a derived class shows
		/// a real box.
		/// </summary>
		protected virtual DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
		{
			return DialogResult.None;
		}

		protected virtual void OnAdding(CancelEventArgs e)
		{
			if (Adding != null)
				Adding(this, e);
		}

		[Category("Data")]
		public event CancelEventHandler Adding;

		protected virtual void OnAdded(EventArgs e)
		{
			if (Added != null)
				Added(this, e);
		}

		[Category("Data")]
		public event EventHandler Added;

		protected virtual void OnDeleted(EventArgs e)
		{
			if (Deleted != null)
				Deleted(this, e);
		}

		[Category("Data")]
		public event EventHandler Deleted;

		protected virtual void OnSaving(CancelEventArgs e)
		{
			if (Saving != null)
				Saving(this, e);
		}

		[Category("Data")]
		public event CancelEventHandler Saving;

		protected virtual void OnSaved(EventArgs e)
		{
			if (Saved != null)
				Saved(this, e);
		}

		[Category("Data")]
		public event EventHandler Saved;

		protected virtual void OnUndoing(CancelEventArgs e)
		{
			if (Undoing != null)
				Undoing(this, e);
		}

		[Category("Data")]
		public event CancelEventHandler Undoing;

		protected virtual void OnUndone(EventArgs e)
		{
			if (Undone != null)
				Undone(this, e);
		}

		[Category("Data")]
		public event EventHandler Undone;

		private bool _inAdd;
		
		private bool _inEdit;

		private bool _inUndo;

		bool _isDirty;

		protected virtual void OnIsDirtyChanged(EventArgs e)
		{
			if (IsDirtyChanged != null)
				IsDirtyChanged(this, e);
		}

		protected virtual bool OnCancelCurrentEdit()
		{
			return true;
		}

		protected virtual bool OnEndCurrentEdit()
		{
			return true;
		}

		protected virtual bool OnAdd()
		{
			return true;
		}

		/// <summary>
		/// Returns true only when the pending item was resolved, no Adding handler cancelled, and
		/// OnAdd succeeded. _inAdd stays true for the whole call, including the nested Save, and
		/// the finally resets it even if a hook throws.
		/// </summary>
		public bool Add()
		{
			_inAdd = true;
			try
			{
				// With nothing dirty, Save(true) goes to Undo, so a clean item is discarded rather
				// than saved before the new one starts.
				if (Save(true))
				{
					CancelEventArgs e = new CancelEventArgs();
					OnAdding(e);
					if (!e.Cancel && OnAdd())
					{
						// Marks the item as new so that a later Save(false) still saves it even
						// when it is not dirty.
						_addingItem = true;
						OnEditStateChanged(true);
						OnAdded(EventArgs.Empty);
						return true;
					}
				}
				return false;
			}
			finally
			{
				_inAdd = false;
			}
		}

		public bool CancelCurrentEdit()
		{
			return OnCancelCurrentEdit();
		}

		protected virtual bool OnBeforeDelete()
		{
			return true;
		}

		protected virtual bool OnDelete()
		{
			return true;
		}

		/// <summary>
		/// A veto from OnBeforeDelete or a failing OnDelete shows the failure prompt, while a
		/// declined confirmation returns false without any message. Passing false skips the
		/// confirmation entirely.
		/// </summary>
		public bool Delete(bool showConfirmationPrompt)
		{
			if (OnBeforeDelete())
			{
				if (!showConfirmationPrompt || OnShowDeletePrompt())
				{
					if (OnDelete())
					{
						OnEditStateChanged(false);
						OnDeleted(EventArgs.Empty);
						return true;
					}
					else
						ShowMessageBox(OnGetDeleteFailurePrompt(), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				}
			}
			else
				ShowMessageBox(OnGetDeleteFailurePrompt(), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
			return false;
		}

		protected virtual bool OnEdit()
		{
			return true;
		}

		protected virtual void OnEditStateChanged(bool enabled)
		{
		}

		/// <summary>
		/// Sets _inEdit only when OnEdit agrees; a successful Save or Undo clears it again.
		/// </summary>
		public bool Edit()
		{
			if (OnEdit())
			{
				_inEdit = true;
				OnEditStateChanged(true);
				return true;
			}
			return false;
		}

		public bool EndCurrentEdit()
		{
			return OnEndCurrentEdit();
		}

		protected virtual string OnGetDeleteFailurePrompt()
		{
			return ControlStrings.SetupView_DeleteFailedGenericPrompt;
		}

		protected virtual string OnGetSavePrompt()
		{
			return ControlStrings.SetupView_SaveConfirmationGenericPrompt;
		}

		protected virtual string OnGetItemIdentifier()
		{
			return string.Empty;
		}

		protected virtual string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
		{
			return ControlStrings.SetupView_UnableToSavePrompt;
		}

		protected virtual bool OnSave()
		{
			return true;
		}

		protected virtual bool OnShowDeletePrompt()
		{
			return ShowMessageBox(ControlStrings.SetupView_DeleteConfirmationGenericPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes;
		}

		/// <summary>
		/// Example: Save(true) on a clean new item evaluates false || (true &amp;&amp; false), so
		/// it skips saving and undoes the item. Save(false) on the same item evaluates true and
		/// saves without asking, since result keeps its Yes default. A Yes answer runs
		/// EndCurrentEdit, the Saving event and OnSave in that order, stopping at the first
		/// refusal. No undoes, and Cancel returns false and leaves all state as it was.
		/// </summary>
		public bool Save(bool showConfirmationPrompt)
		{
			DialogResult result = DialogResult.Yes;
			if (IsDirty || (AddingItem && !showConfirmationPrompt))
			{
				if (showConfirmationPrompt)
					result = ShowMessageBox(OnGetSavePrompt(), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				if (result == DialogResult.Yes)
				{
					if (EndCurrentEdit())
					{
						CancelEventArgs e = new CancelEventArgs();
						OnSaving(e);
						if (!e.Cancel)
						{
							if (OnSave())
							{
								// Flags are cleared only after OnSave succeeds, so a failed save
								// keeps the item in add or edit state for another try.
								_addingItem = false;
								_inEdit = false;
								OnEditStateChanged(false);
								OnSaved(EventArgs.Empty);
								return true;
							}
							else
							{
								string prompt = OnGetSaveFailurePrompt(showConfirmationPrompt);
								//Translate all prompt text for correct
								//multi-lingual support (even if no translations actually
								//exist in the glossary for the current language).
								prompt = GlossaryTerms.Instance.Translate(prompt);
								//Don't display alert if no prompt text exists
								//(i.e. OnGetSaveFailurePrompt() returns an empty string), since
								//if we are here it means the save action has failed, and the
								//lack of a prompt here may mean that the method actually called
								//ShowMessageBox() itself to display the error message.
								if (prompt.Length > 0)
									ShowMessageBox(prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
							}
						}
					}
				}
				else if (result == DialogResult.No)
					return Undo();
			}
			else
				return Undo();
			return false;
		}

		protected virtual bool OnUndo()
		{
			return true;
		}

		/// <summary>
		/// _inUndo makes a nested Undo, for example one called from a hook or handler, return true
		/// at once instead of re-running the cycle; the finally clears the guard even when a hook
		/// throws. The checks short-circuit, so OnUndo runs only when Undoing was not cancelled and
		/// CancelCurrentEdit succeeded.
		/// </summary>
		public bool Undo()
		{
			if (_inUndo)
				return true;
			try
			{
				_inUndo = true;
				CancelEventArgs e = new CancelEventArgs();
				OnUndoing(e);
				if (!e.Cancel && CancelCurrentEdit() && OnUndo())
				{
					_addingItem = false;
					_inEdit = false;
					OnEditStateChanged(false);
					OnUndone(EventArgs.Empty);
					return true;
				}
			}
			finally
			{
				_inUndo = false;
			}
			return false;
		}

		/// <summary>
		/// Raises IsDirtyChanged only on a real change, so repeated calls with the same value are
		/// silent.
		/// </summary>
		internal void SetDirty(bool value)
		{
			if (value != IsDirty)
			{
				_isDirty = value;
				OnIsDirtyChanged(EventArgs.Empty);
			}
		}
	}
}
