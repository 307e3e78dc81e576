using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// SetupControl encapsulates the model and controller components of a setup control pane. It is meant to be
    /// embedded inside of a SetupScreen and to handle all the view-related duties for the control. Every derived
    /// control should be defined to return as optimal a middle tier object as needed for interfacing with the
    /// database.
    /// </summary>
    public class SetupControl : System.Windows.Forms.UserControl, ISingleFilterControlUser
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SetupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SetupControl";
            this.ResumeLayout(false);

		}
		#endregion

        #region Fields        
        /// <summary>
        /// An array list of the binding managers. The derived class adds data bindings items to this array list
        /// ensuring that the change notifications are sent appropriately
        /// </summary>
        protected System.Collections.ArrayList DataBindingManagers = new System.Collections.ArrayList();
        
        /// <summary>
        /// An array list of the binding managers. The derived class adds binding list items to this array list
        /// ensuring that the change notifications are sent appropriately
        /// </summary>
        protected System.Collections.ArrayList ListBindingManagers = new System.Collections.ArrayList();

        private bool _addingItem = false;
        private bool _inAdd = false;
        private bool _inEdit = false;
        private bool _isDirty = false;
        private string _itemTableName = "";
        /// <summary>
        /// Static, so one WorkItem is shared by every SetupControl instance. Setting it from one
        /// screen affects all of them.
        /// </summary>
        private static WorkItem _workItem;
        private bool _inUndo = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Default Ctor
        /// </summary>
		public SetupControl() 
		{
            this.InitializeComponent();
            // The filter hook is wired only at run time, so the designer never runs
            // ConfigureFilterControl.
            if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                SingleFilterControlAction = ConfigureFilterControl;
            }
        }

        #endregion Constructors

        /// <summary>
        /// WorkItem for creating CommandRoutingStates & ActiveSessions
        /// </summary>
        public static WorkItem WorkItem
        {
            get { return _workItem; }
            set { _workItem = value; }
        }

        #region Public Properties

        /// <summary>
        /// Provides an indicator if a save is currently required or not.
        /// </summary>
        [Category("Data")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Gets a value indicating if there are any changes that need to be saved.")]
        public bool IsDirty
        {
            get {return _isDirty;}
        }

        /// <summary>
        /// Provides an indicator if the current object is new and has never been saved.
        /// </summary>
        [Category("Data")]
        [Bindable(false)]
        [Browsable(false)]
        [DefaultValue(false)]
        [Description("Gets a value indicating if the current item is a new item that has never been saved.")]
        public bool AddingItem
        {
            get {return _addingItem;}
        }

        [Category("Data")]
        [Bindable(false)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Gets a value indicating if the current item is an existing item that is being edited.")]
        public bool EditingItem
        {
            get {return _inEdit;}
        }

        /// <summary>
        /// Provides an indicator if the current object is in the process of being added
        /// </summary>
        [Category("Data")]
        [Bindable(false)]
        [Browsable(false)]
        [DefaultValue(false)]
        [Description("Gets a value indicating if Add() is currently executing.")]
        public bool InAdd
        {
            get {return _inAdd;}
        }

        public string ItemTableName
        {
            get { return _itemTableName; }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Every assignment passes through the dirty indicator. Setting Text to its own
                // value therefore re-applies the marker after IsDirty changes.
                value = ApplicationScreenBase.UpdateDirtyIndicator(value, IsDirty);                
                // TextChanged is raised only when the decorated text actually differs.
                if (base.Text != value)
                {
                    base.Text = value;
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        #endregion Public Properties

        #region Events
        /// <summary>
        /// Fired when the Text of this control changed.
        /// </summary>
        [Category("Property Changed")]
        public event EventHandler TextChanged;

        /// <summary>
        /// Fired when the Dirty status of this control changed. This is mainly used by SetupScreen to change
        /// the screen title with the dirty marker.
        /// </summary>
        [Category("Property Changed")]
        public event EventHandler IsDirtyChanged;

        /// <summary>
        /// Fired just before the Add() method is called. Event handlers can prevent the addition operation
        /// from succeeding.
        /// </summary>
        [Category("Data")]
        public event System.ComponentModel.CancelEventHandler Adding;
              
        /// <summary>
        /// Fired after a user has requested a new item be added, and the item has been created.
        /// </summary>
        [Category("Data")]
        public event System.EventHandler Added;

        /// <summary>
        /// Fired after the Delete() method has successfully passed and the item is no longer in the data store.
        /// </summary>
        [Category("Data")]
        public event System.EventHandler Deleted;

        /// <summary>
        /// Fired just before the Save() method is called. Event handlers can prevent the save operation from
        /// succeeding.
        /// </summary>
        [Category("Data")]
        public event System.ComponentModel.CancelEventHandler Saving;

        /// <summary>
        /// Fired after the Save() method has successfully passed and data has been inserted/updated into the
        /// data store.
        /// </summary>
        [Category("Data")]
        public event System.EventHandler Saved;

        /// <summary>
        /// Fired just before the Undo() method is called. Event handlers can prevent the save operation from
        /// succeeding.
        /// </summary>
        [Category("Data")]
        public event System.ComponentModel.CancelEventHandler Undoing;

        /// <summary>
        /// Fired after the Undo() method has successfully passed and data has been restored to a printing point.
        /// </summary>
        [Category("Data")]
        public event System.EventHandler Undone;
        #endregion Events

        #region Public Methods
        /// <summary>
        /// Performs the action of canceling the current edit of the item being populated by the screen.
        /// </summary>
        public bool CancelCurrentEdit()
        {
            {
                return OnCancelCurrentEdit();
            }
        }

        /// <summary>
        /// Performs the action of ending the current edit of the item being populated by the screen.
        /// </summary>
        public bool EndCurrentEdit()
        {
            {
                return OnEndCurrentEdit();
            }
        }

        /// <summary>
        /// Performs the action of adding a new item to the database to be populated by the screen.
        /// </summary>
        public bool Add()
        {
            // Kept true for the whole operation, including the save prompt, so that hooks can tell
            // the call comes from Add. It is reset in finally, even on an exception.
            _inAdd = true;
            try
            {
                // if the data for the current item is dirty, then we need to send a save notification to the derived
                // class before adding a new item.
                if(Save(true))
                {
                    // now that the item has been added, we need to fire our events to
                    // let others know of our action
                    System.ComponentModel.CancelEventArgs cea = new System.ComponentModel.CancelEventArgs();
                    OnAdding(cea);
                    if(!cea.Cancel)
                    {
                        if (OnAdd())
                        {
                            // Set only after OnAdd succeeds, so a cancelled or failed add leaves
                            // AddingItem unchanged.
                            _addingItem = true;
                            OnEditStateChanged(true);
                            OnAdded(System.EventArgs.Empty);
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
        /// Performs the action of editing an item being populated by the screen.
        /// </summary>
        public bool Edit()
        {
            // Editing state is entered only when OnEdit succeeds, which by default means the
            // current row validates.
            if(OnEdit())
            {
                _inEdit = true;
                OnEditStateChanged(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs the action of deleting the item being populated by the screen. If showConfirmationPrompt
        /// is true, then the user will see a confirmation prompt asking if they are sure.
        /// </summary>
        public virtual bool Delete(bool showConfirmationPrompt)
        {
            if(OnBeforeDelete())
            {
                // With no prompt requested the delete proceeds directly. A declined prompt returns
                // false without showing the failure message.
                if((!showConfirmationPrompt) || (OnShowDeletePrompt()))
                {
                    if(OnDelete())
                    {
                        OnEditStateChanged(false);
                        OnDeleted(System.EventArgs.Empty);
                        return true;
                    }
                    // Failed
                    MessageBox.Show(FindForm(), OnGetDeleteFailurePrompt(), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            return false;
        }

        /// <summary>
        /// Performs the action of saving changes being made to the item being populated by the screen. If the
        /// showConfirmationPrompt is true, the user will be presented with Yes, No and Cancel options.
        /// </summary>
        public bool Save(bool showConfirmationPrompt)
        {
            DialogResult result = DialogResult.Yes;
            
            // The save runs when there are unsaved changes, or when a new item is being added and
            // no prompt was asked for. In every other case the pending state is undone instead, so
            // a clean, non-new item still returns the result of Undo.
            if((IsDirty) || ((AddingItem) && // if we are adding a new item...
                             (!showConfirmationPrompt))) // ...but don't prompt, then continue with the save.
            {
                // show the Yes, No, Cancel prompt if this user has made changes and they are not
                // expecting an error to be thrown if there were no changes
                if(showConfirmationPrompt)
                {
                    // The answer decides what happens next. Yes saves, No undoes the changes, and
                    // Cancel skips both branches and falls through to return false, so callers
                    // such as Add stop.
                    result = MessageBox.Show(this, OnGetSavePrompt(), BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }

                if(result == DialogResult.Yes)
                {
                    // Bound edits are committed first so that Saving handlers and OnSave see the
                    // values the user typed.
                    if(this.EndCurrentEdit())
                    {
                        System.ComponentModel.CancelEventArgs cea = new System.ComponentModel.CancelEventArgs();
                        OnSaving(cea);
                        if(!cea.Cancel)
                        {
                            if(OnSave())
                            {
                                // The derived hook runs while AddingItem and EditingItem still
                                // show the state that was just saved. Both flags are cleared only
                                // after it returns.
                                OnSaveSucceeded();
                                _addingItem = false;
                                _inEdit = false;
                                OnEditStateChanged(false);
                                OnSaved(System.EventArgs.Empty);
                                return true;
                            }
                            else
                            {
                                var resultMessage = OnGetSaveFailurePrompt(showConfirmationPrompt);
                                // A derived class can return an empty message to suppress the
                                // failure dialog. The length is checked after the glossary
                                // translation, not before.
                                resultMessage = TelveTro.Common.Glossary.GlossaryTerms.Instance.Translate(resultMessage);
                                if (resultMessage.Length > 0)
                                {
                                    MessageBox.Show(FindForm(), resultMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                    }
                }
                // If they said no to the prompt, then undo the current changes
                else if(result == DialogResult.No)
                {
                    // Answering No discards the changes, and the result of that undo is returned.
                    // So Add and CopyItem still go ahead after a successful discard.
                    return Undo();
                }
            }
            else
            {
                // This branch is also reached with a prompt when the item is new but clean. In
                // that case the unsaved new item is discarded rather than saved.
                return Undo();
            }
            
            return false;
        }

        /// <summary>
        /// Event to trigger once a record is successfully saved/updated,
        /// utilized currently for system gen # additional actions & Undos
        /// </summary>
        protected virtual void OnSaveSucceeded()
        {
        }

        /// <summary>
        /// Performs the action of undoing any changes that have been made but not committed to the database to the
        /// item being populated by the screen.
        /// </summary>
        public bool Undo()
        {
            // Guards against re-entry, for example an Undoing or Undone handler that calls Save or
            // Undo again. A nested call reports success without repeating the work.
            if (_inUndo)
            {
                return true;
            }

            try
            {
                _inUndo = true;

                CancelEventArgs cea = new CancelEventArgs();
                OnUndoing(cea);
                if (!cea.Cancel)
                {
                    // OnUndo is called only after the bound edits were cancelled successfully. The
                    // flags are reset only when both succeed.
                    if ((CancelCurrentEdit()) &&
                        (OnUndo()))
                    {
                        _addingItem = false;
                        _inEdit = false;
                        OnEditStateChanged(false);
                        OnUndone(EventArgs.Empty);
                        return true;
                    }
                }
            }
            finally
            {
                // Cleared in finally so that an exception thrown from a handler or hook cannot
                // leave every later Undo as a silent no-op.
                _inUndo = false;                
            }
            return false;
        }

        /// <summary>
        /// Returns true if "ancestor" is an ancestor of "descedent"; otherwise, returns false
        /// </summary>
        /// <param name="ancestor">Parent</param>
        /// <param name="descendent">Child</param>
        /// <returns></returns>
        public bool IsDescendent(Control ancestor, Control descendent)
        {
            // A null descendent gives false. The walk starts at the parent, so a control is never
            // its own descendent.
            if (descendent != null)
            {
                Control parent = descendent.Parent;

                while (parent != null)
                {
                    if (parent == ancestor)
                    {
                        return true;
                    }

                    parent = parent.Parent;
                }
            }

            return false;
        }

        /// <summary>
        /// Will find the control in the main that occurs right after the start control and follows the
        /// tab order. If there is no control, it will use the last tabstop, which would be the start control
        /// </summary>
        /// <param name="mainControl">Contains all the tabstops</param>
        /// <param name="startControl">The starting point of the control</param>
        /// <returns></returns>
        public Control FindNextTabStop([NotNull]Control mainControl, [NotNull]Control startControl)
        {
            // Walks forward through the tab order of mainControl and returns the first control
            // with TabStop set.
            Control tempControl = startControl;

            do
            {
                if (tempControl != null)
                {
                    tempControl = mainControl.GetNextControl(tempControl, true); //true retrieves the next tabstop

                    if (tempControl != null && tempControl.TabStop)
                    {
                        return tempControl;
                    }
                }
            } while (tempControl != null && tempControl != startControl);

            return startControl; //nothing found, use start control
        }
        #endregion Public Methods

        #region Virtual Methods
        /// <summary>
        /// Called by the Adding event just before the Add() method is called. Virtual to allow derived classes
        /// to slip into the sequence of notification.
        /// </summary>
        protected virtual void OnAdding(System.ComponentModel.CancelEventArgs e)
        {
            if(Adding != null)
                Adding(this, e);
        }

        /// <summary>
        /// Called by the Added event after a user has requested a new item be added, and the item has been created.
        /// Virtual to allow derived classes to slip into the sequence of notification.
        /// </summary>
        protected virtual void OnAdded(System.EventArgs e)
        {
            if(Added != null)
                Added(this, e);
        }

        /// <summary>
        /// Called by the Deleted event after the Delete() method has successfully passed and the item is no longer
        /// in the data store. Virtual to allow derived classes * to slip into the sequence of notification.
        /// </summary>
        protected virtual void OnDeleted(System.EventArgs e)
        {
            if(Deleted != null)
                Deleted(this, e);
        }

        /// <summary>
        /// Called by the Saving event just before the Save() method is called. Virtual to allow derived classes
        /// to slip into the sequence of notification.
        /// </summary>
        protected virtual void OnSaving(System.ComponentModel.CancelEventArgs e)
        {
            if(Saving != null)
                Saving(this, e);
        }

        /// <summary>
        /// Called by the Saved event after the Save() method has successfully passed and data has been inserted/updated
        /// into * the data store. Virtual to allow derived classes to slip into the sequence of notification.
        /// </summary>
        protected virtual void OnSaved(System.EventArgs e)
        {
            if(Saved != null)
                Saved(this, e);
        }

        /// <summary>
        /// Called by the Undoing event just before the Undo() method is called. Virtual to allow derived classes
        /// to slip into the sequence of notification.
        /// </summary>
        protected virtual void OnUndoing(System.ComponentModel.CancelEventArgs e)
        {
            if(Undoing != null)
                Undoing(this, e);
        }

        /// <summary>
        /// Called by the Undone event after the Undo() method has successfully passed and data has been restored to a
        /// printing point. Virtual to allow derived * classes to slip into the sequence of notification.
        /// </summary>
        protected virtual void OnUndone(System.EventArgs e)
        {
            if(Undone != null)
                Undone(this, e);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Handles the OnLoad control event.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // Update global state for each command dependency for this component (based on enableOnLoad flag)
            OnEditStateChanged(false);

            base.OnLoad(e);
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Sets the IsDirty flag to the new value and fires the IsDirty event.
        /// </summary>
        /// <param name="value">New Value to set IsDirty flag to.</param>
        protected void SetDirty(bool value)
        {
            // Nothing is raised when the value is unchanged, so repeated calls with the same value
            // cause no extra title updates.
            if(value != this.IsDirty)
            {
                _isDirty = value;
                OnIsDirtyChanged(EventArgs.Empty);
            }
        }

        protected void SetItemTableName(string value)
        {
            // Null is rejected so that ItemTableName is never null; it starts as an empty string.
            if(value == null)
                throw new ArgumentNullException("value");
            if(value != this.ItemTableName)
            {
                _itemTableName = value;
            }
        }
        #endregion Protected Methods

        #region Virtual Protected Methods
        /// <summary>
        /// Called when the Dirty status of this control changed. This is mainly used by SetupScreen to change the
        /// screen title with the dirty marker.
        /// </summary>
        protected override void OnTextChanged(System.EventArgs e)
        {
            if (TextChanged != null)
                TextChanged(this, e);
        }
        /// <summary>
        /// Called when the IsDirty status of this control changed. This is mainly used by SetupScreen to change the
        /// screen title with the dirty marker.
        /// </summary>
        protected virtual void OnIsDirtyChanged(EventArgs e)
        {
            // Update the screen title bar to show dirty indicator as we've changed the dirty flag
            this.Text = this.Text;
            if(IsDirtyChanged != null)
                IsDirtyChanged(this, e);
            
        }

        /// <summary>
        /// Performs the specific actions of canceling a current edit of the item being populated by the screen
        /// and should be implemented by each derivation of this class.
        /// </summary>
        protected virtual bool OnCancelCurrentEdit()
        {
            // Both sets of binding managers are cancelled on undo. Ending an edit, below, commits
            // only DataBindingManagers.
            foreach(System.Windows.Forms.BindingManagerBase bmb in this.DataBindingManagers)
            {
                bmb.CancelCurrentEdit();
            }

            foreach(System.Windows.Forms.BindingManagerBase bmb in this.ListBindingManagers)
            {
                bmb.CancelCurrentEdit();
            }
            return true;
        }

        /// <summary>
        /// Performs the specific actions of ending a current edit of the item being populated by the screen
        /// and should be implemented by each derivation of this class.
        /// </summary>
        protected virtual bool OnEndCurrentEdit()
        {
            // Only single-item bindings are committed here. List bindings in ListBindingManagers
            // are left as they are.
            foreach(System.Windows.Forms.BindingManagerBase bmb in this.DataBindingManagers)
            {
                bmb.EndCurrentEdit();
            }
            return true;
        }

        /// <summary>
        /// Begins the process of adding a new item to the database to be populated by the screen. The derived
        /// class should implement this
        /// </summary>
        protected virtual bool OnAdd()
        {
            // New rows are added to the list bindings before the item bindings.
            foreach(System.Windows.Forms.BindingManagerBase bmb in this.ListBindingManagers)
            {
                bmb.AddNew();
            }

            foreach(System.Windows.Forms.BindingManagerBase bmb in this.DataBindingManagers)
            {
                bmb.AddNew();
            }

            return true;
        }

        /// <summary>
        /// Performs the specific actions of initializing an existing item being edited by the screen
        /// and should be implemented by each derivation of this class.
        /// </summary>
        protected virtual bool OnEdit()
        {
            if(!OnValidateCurrentRow())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The derived class should implement this to change control states based on
        /// whether an item is being edited or being added. This is how a control knows
        /// to show/hide Save and Cancel buttons
        /// </summary>
        protected virtual void OnEditStateChanged(bool enabled)
        {
            return;
        }

        /// <summary>
        /// Performs the actions that are required before an item is deleted. This allows the
        /// derived class an opportunity to stop the delete from happening should some other condition
        /// prevent the removal form occurring.
        /// </summary>
        protected virtual bool OnBeforeDelete()
        {
            return true;
        }

        /// <summary>
        /// Performs the specific actions of deleting the item being populated by the screen
        /// and should be implemented by each derivation of this class.
        /// </summary>
        protected virtual bool OnDelete()
        {
            return true;
        }

        /// <summary>
        /// Provides an opportunity for the derived class to validate the current row before attempting
        /// an operation against the data. For example, the superclass uses this to validate that a Row
        /// can be deleted (such as anti-mailbag controls) or saved.
        /// </summary>
        protected virtual bool OnValidateCurrentRow()
        {
            return true;
        }

        /// <summary>
        /// Performs the specific actions of * undoing any changes that have been made but not committed to the database
        /// * to the item being populated by the screen and should be implemented by each derivation of this class.
        /// </summary>
        protected virtual bool OnUndo()
        {
            return true;
        }

        /// <summary>
        /// The derived class should implement this to handle saving of control
        /// </summary>
        protected virtual bool OnSave()
        {
            return true;
        }

        /// <summary>
        /// Shows a delete confirmation prompt, if the user answers no, then OnDelete() is not called. Calls
        /// OnGetDeletePrompt() to determine what prompt is shown.
        /// </summary>
        protected virtual bool OnShowDeletePrompt()
        {
            // Row validation runs before the prompt is shown. An invalid row is refused without
            // asking the user.
            if(!OnValidateCurrentRow())
            {
                return false;
            }

            // The second button, No, is the default, so pressing Enter does not delete.
            return (MessageBox.Show(this.FindForm(), OnGetDeletePrompt(), BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes);
        }

        /// <summary>
        /// Returns the translated string to use when prompting the users to to confirm that they want to
        /// delete a selected item. This method is called from a generic delete confirmation method in this class.
        /// </summary>
        protected virtual string OnGetDeletePrompt()
        {
            return ControlStrings.SetupView_DeleteConfirmationGenericPrompt;
        }

        /// <summary>
        /// Returns the translated string to use when the attempt to delete an item from the data store fails.
        /// This method is called from the delete() method in this class.
        /// </summary>
        protected virtual string OnGetDeleteFailurePrompt()
        {
            return ControlStrings.SetupView_DeleteFailedGenericPrompt;
        }
        /// <summary>
        /// Returns the translated string to use when prompting the users to to confirm that they want to save
        /// changes made to an item. This method is called from a generic delete confirmation method in this class.
        /// </summary>
        protected virtual string OnGetSavePrompt()
        {
            return ControlStrings.SetupView_SaveConfirmationGenericPrompt;
        }

        protected virtual string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            return ControlStrings.SetupView_UnableToSavePrompt;
        }

        #endregion Virtual Protected Methods

        #region composite ui methods
        /// <summary>
        /// Method that is thrown when an item is added via drag and drop of an existing item. The DoCopy then needs
        /// to be overridden, provide a copy of its self
        /// </summary>
        /// <returns></returns>
        public bool CopyItem()
        {
            // Follows Add up to the Adding event, then only marks the item as new. It does not
            // call OnAdd, OnEditStateChanged or the Added event.
            _inAdd = true;
            try
            {
                // if the data for the current item is dirty, then we need to send a save notification to the derived
                // class before adding a new item.
                if (Save(true))
                {
                    // now that the item has been added, we need to fire our events to
                    // let others know of our action
                    CancelEventArgs cea = new CancelEventArgs();
                    OnAdding(cea);
                    if (!cea.Cancel)
                    {                        
                        _addingItem = true;                        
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
        #endregion composite ui methods

        #region ISingleFilterControlUser Implementation
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<Control> SingleFilterControlAction { get; set; }

        protected virtual void ConfigureFilterControl(Control control)
        {
        }
        #endregion ISingleFilterControlUser
    }
}
