/*
 * Opens a setup control in its own form so that a list item can be added, edited, viewed or
 * deleted from somewhere else. CreateOnTheFlyForm builds the screen, either from a delegate or by
 * reflection, finds its IOnTheFlyControl child and wraps it in a JalsaLiaForm. The actual AddItem,
 * LoadItem, Edit or Delete call runs in an Activated handler that unsubscribes itself, so it runs
 * once per form. Modal calls read the outcome after ShowDialog returns and then dispose the
 * control and the form. Modeless forms stay alive in a static dictionary until
 * OnTheFlyForm_Closing saves the control and removes them. The instance fields pass state from
 * each public call to its handler, and every call overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Common.Controls
{
	public class OnTheFlyStarter
	{
    #region Private Fields (10)

    /// <summary>
    /// Holds only modeless forms and is shared by every starter. Edit and view forms are keyed by
    /// the item's int value, and add forms by negative keys, so a second edit of the same value can
    /// find the open form.
    /// </summary>
    private static readonly Dictionary<int, JalsaLiaForm> _formCollection = new Dictionary<int, JalsaLiaForm>();
    /// <summary>
    /// Starts at 0 and is decremented before each modeless add, so the first add is stored under -1
    /// and the next under -2. It is never reset.
    /// </summary>
    private static int _addKey;
    private IAddOnTheFlyData _addOnTheFlyData;
    private OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;
    /// <summary>
    /// Set by EditOnTheFly, ViewOnTheFly and DeleteOnTheFly for the Activated handler to load. A
    /// handler sets it to null when Edit() or Delete(true) returns true, and the modal caller turns
    /// that null into its return value.
    /// </summary>
    private object _itemValue;
    private string _newItem;
    /// <summary>
    /// Assigned by CreateOnTheFlyForm. It is disposed and set to null after modal use and after a
    /// failed load, but left in place for a modeless form.
    /// </summary>
    private IOnTheFlyControl _onTheFlySetupControl;
    private System.Type _onTheFlyControlType;
    /// <summary>
    /// Chooses between ShowDialog and Show, and also controls the form's minimize box and taskbar
    /// button.
    /// </summary>
    private bool _modal;
    private string _valueMember;

    #endregion Private Fields

    #region Public Constructors (4)

    /// <summary>
    /// The type is instantiated by its FullName from its own assembly, so it needs a parameterless
    /// constructor and must be a Control.
    /// </summary>
    public OnTheFlyStarter(bool modal, System.Type onTheFlyControlType)
		{
			_modal = modal;
			_onTheFlyControlType = onTheFlyControlType;
		}

		public OnTheFlyStarter(System.Type onTheFlyControlType) : this(true, onTheFlyControlType)
		{
		}

		public OnTheFlyStarter(CreateScreenDelegate createOnTheFlyScreenDelegate) : this(true, createOnTheFlyScreenDelegate)
		{
		}

		/// <summary>
		/// When a delegate is set, CreateOnTheFlyForm uses it in preference to OnTheFlyControlType.
		/// </summary>
		public OnTheFlyStarter(bool modal, CreateScreenDelegate createOnTheFlyScreenDelegate)
		{
			_modal = modal;
			_createOnTheFlyScreenDelegate = createOnTheFlyScreenDelegate;
		}

    #endregion Public Constructors

    #region Public Events (2)

    /// <summary>
    /// Raised once per created form, after the setup control is found but before the list pane is
    /// docked and the form is built.
    /// </summary>
    public event OnTheFlyControlCreatedEventHandler OnTheFlyControlCreated;

		/// <summary>
		/// Raised by the Activated handlers after they have done their work. DeleteActivated raises
		/// it only when the item loaded.
		/// </summary>
		public event OnTheFlyControlCreatedEventHandler OnTheFlyControlActivated;

    #endregion Public Events

    #region Public Delegates (1)

    /// <summary>
    /// CreateOnTheFlyForm always passes null. The returned control must hold an IOnTheFlyControl as
    /// a direct child.
    /// </summary>
    public delegate Control CreateScreenDelegate(object startingClass);

    #endregion Public Delegates

    #region Public Properties (4)

    public bool Modal
		{
			get
			{
				return _modal;
			}
			set
			{
				_modal = value;
			}
		}

		public System.Type OnTheFlyControlType
		{
			get
			{
				return _onTheFlyControlType;
			}
			set
			{
				_onTheFlyControlType = value;
			}
		}

		public CreateScreenDelegate CreateOnTheFlyScreenDelegate
		{
			get
			{
				return _createOnTheFlyScreenDelegate;
			}
			set
			{
				_createOnTheFlyScreenDelegate = value;
			}
		}

    /// <summary>
    /// Only EditOnTheFly writes this, copying it from a FilterSetupControl.
    /// </summary>
    [UsedImplicitly]
    public bool Modified { get; set; }

    #endregion Public Properties

    #region Public Methods (7)

    /// <summary>
    /// Closes the first remaining form on each pass, and uses a new enumerator each time because a
    /// successful close removes its entry. If an entry survives its Close, for example because Save
    /// failed and the close was cancelled, the loop stops instead of retrying forever. It returns
    /// true only when the dictionary is empty.
    /// </summary>
    public static bool CloseAllForms()
    {
      while (_formCollection.Count > 0)
      {
        var first = _formCollection.GetEnumerator();
        first.MoveNext();
        first.Current.Value.Close();
        if (_formCollection.ContainsKey(first.Current.Key))
        {
          break;
        }
      }
      return _formCollection.Count <= 0;
    }

    public object AddOnTheFly(IWin32Window owner, string valueMember, string newItem)
		{
			return this.AddOnTheFly(owner, valueMember, newItem, null);
		}

		/// <summary>
		/// Keeps newItem and the data for AddActivated. In modal use it returns the value read
		/// under valueMember after the dialog closes, or null when valueMember is empty. In
		/// modeless use it always returns null.
		/// </summary>
		public object AddOnTheFly(IWin32Window owner, string valueMember, string newItem, IAddOnTheFlyData addOnTheFlyData)
		{
			object setupValue = null;
			_newItem = newItem;
			_addOnTheFlyData = addOnTheFlyData;
			JalsaLiaForm setupForm = CreateOnTheFlyForm(owner);
			setupForm.Activated += AddActivated;
			// CreateOnTheFlyForm has already received the original owner, so AdoptiveParent is the
			// control itself. Only ShowDialog gets the control's containing form.
			Control ctrl = owner as Control;
      if (ctrl != null)
			{
				owner = ctrl.FindForm();
			}
			if (_modal)
			{
				setupForm.ShowDialog(owner);
				if (!string.IsNullOrEmpty(valueMember))
				{
					setupValue = _onTheFlySetupControl.GetCurrentValueFromList(valueMember);
				}
				_newItem = null;
				_onTheFlySetupControl.Dispose();
				_onTheFlySetupControl = null;
				setupForm.Dispose();
			}
			else
			{
        _formCollection.Add( _addKey -= 1, setupForm); // Create a negative number so that the key doesn't conflict with an edit
				setupForm.Show();
			}
			return setupValue;
		}

		public bool EditOnTheFly(IWin32Window owner, string valueMember, object itemValue)
		{
			bool cancel = false;
			// Only int values are checked for an open form. A modeless form that already exists is
			// brought forward and no second form is created.
			if (itemValue is int && _formCollection.ContainsKey((int) itemValue))
			{
				_formCollection[(int)itemValue].Activate();
				return false;
			}
			_valueMember = valueMember;
			_itemValue = itemValue;
			JalsaLiaForm setupForm = CreateOnTheFlyForm(owner);
			bool bLoadItem = true;
			// A control without a list loads the item now. A control with a list loads it later in
			// EditActivated, once the form is active.
			if (!_onTheFlySetupControl.HasList)
			{
				bLoadItem = _onTheFlySetupControl.LoadItem(valueMember, (int)itemValue);
			}
			if (bLoadItem)
			{
				setupForm.Activated += EditActivated;

				if (_modal)
				{
					setupForm.ShowDialog(owner);
					// Returns true only when EditActivated cleared _itemValue, which happens when
					// Edit() returned true.
					cancel = _itemValue == null;
				}
				else
				{
					_formCollection.Add((int) itemValue, setupForm);
					setupForm.Show();
				}
			}
			// In modeless use this is read right after Show, before the user has changed anything.
			FilterSetupControl filterSetupControl = _onTheFlySetupControl as FilterSetupControl;
			if (filterSetupControl != null)
				Modified = filterSetupControl.Modified;
			// A failed load or a finished modal dialog releases everything. A modeless form keeps
			// its control alive until it closes.
			if (!bLoadItem || _modal)
			{
				_valueMember = null;
				_itemValue = null;
				_onTheFlySetupControl.Dispose();
				_onTheFlySetupControl = null;
				setupForm.Dispose();
			}
			return cancel;
		}

		/// <summary>
		/// Follows the same path as EditOnTheFly but uses ViewActivated, which never clears
		/// _itemValue, and it does not copy Modified.
		/// </summary>
		public bool ViewOnTheFly(IWin32Window owner, string valueMember, object itemValue)
		{
			bool cancel = false;
			if (itemValue is int && _formCollection.ContainsKey((int) itemValue))
			{
				_formCollection[(int) itemValue].Activate();
				return false;
			}
			_valueMember = valueMember;
			_itemValue = itemValue;
			JalsaLiaForm setupForm = CreateOnTheFlyForm(owner);
			bool bLoadItem = true;
			if (!_onTheFlySetupControl.HasList)
			{
				bLoadItem = _onTheFlySetupControl.LoadItem(valueMember, (int) itemValue);
			}
			if (bLoadItem)
			{
				setupForm.Activated += ViewActivated;

				if (_modal)
				{
					setupForm.ShowDialog(owner);
					cancel = _itemValue == null;
				}
				else
				{
					_formCollection.Add((int) itemValue, setupForm);
					setupForm.Show();
				}
			}
			if (!bLoadItem || _modal)
			{
				_valueMember = null;
				_itemValue = null;
				_onTheFlySetupControl.Dispose();
				_onTheFlySetupControl = null;
				setupForm.Dispose();
			}
			return cancel;
		}

		/// <summary>
		/// Unlike edit and view, this does not look for an open form, and it disposes everything
		/// whatever the mode.
		/// </summary>
		public bool DeleteOnTheFly(IWin32Window owner, string valueMember, object itemValue)
		{
			bool cancel = false;
			_valueMember = valueMember;
			_itemValue = itemValue;
			JalsaLiaForm setupForm = CreateOnTheFlyForm(owner);
			bool bLoadItem = true;
			if (!_onTheFlySetupControl.HasList)
			{
				bLoadItem = _onTheFlySetupControl.LoadItem(valueMember, (int) itemValue);
			}
			if (bLoadItem)
			{
				setupForm.Activated += DeleteActivated;

				if (_modal)
				{
					setupForm.ShowDialog(owner);
					cancel = _itemValue == null;
				}
				else
				{
					// In modeless use the form is never shown. The item is loaded when the control
					// has a list, then deleted through Delete(false), and the form is disposed
					// below.
					bool bLoadItem2 = true;
					if (_onTheFlySetupControl.HasList)
					{
						bLoadItem2 = _onTheFlySetupControl.LoadItem(_valueMember, (int) _itemValue);
					}
					if (bLoadItem2)
					{
						_onTheFlySetupControl.Delete(false);
					}
				}
			}
			_valueMember = null;
			_itemValue = null;
			_onTheFlySetupControl.Dispose();
			_onTheFlySetupControl = null;
			setupForm.Dispose();

			return cancel;
		}

		/// <summary>
		/// Looks only at direct children and returns the first IOnTheFlyControl it finds, or null
		/// if there is none.
		/// </summary>
		public static IOnTheFlyControl FindSetupControl(Control onTheFlySetupScreen)
		{
			foreach (Control ctrl in onTheFlySetupScreen.Controls)
			{
				if (ctrl is IOnTheFlyControl)
				{
					return ctrl as IOnTheFlyControl;
				}
			}
			return null;
		}
    #endregion Public Methods

    #region Private Delegates (1)

    /// <summary>
    /// Lets UpdateFormText queue the update with BeginInvoke.
    /// </summary>
    private delegate void UpdateFormTextDelegate(IOnTheFlyControl setupControl);

    #endregion Private Delegates

    #region Private Methods (12)

    private void OnControlCreated(IOnTheFlyControl onTheFlyControl)
		{
      // Skips raising the event when nothing is subscribed.
      if (OnTheFlyControlCreated != null)
			{
        OnTheFlyControlCreated(this, new OnTheFlyControlCreatedEventArgs(onTheFlyControl));
			}
		}

		private void OnControlActivated(IOnTheFlyControl onTheFlyControl)
		{
      if (OnTheFlyControlActivated != null)
			{
        OnTheFlyControlActivated(this, new OnTheFlyControlCreatedEventArgs(onTheFlyControl));
			}
		}

		/// <summary>
		/// The reflection path stores any exception so it becomes the inner exception of the
		/// NotImplementedException thrown when no control results. It also throws when the screen
		/// holds no setup control. The form starts at the control's current size, which is also its
		/// minimum size.
		/// </summary>
		private JalsaLiaForm CreateOnTheFlyForm(IWin32Window owner)
		{
			Exception exc = null;
			Control ctrl = null;
      if (_createOnTheFlyScreenDelegate != null)
			{
        ctrl = _createOnTheFlyScreenDelegate(null);
			}
      else if (_onTheFlyControlType != null)
			{
        Assembly assy = Assembly.GetAssembly(_onTheFlyControlType);
				try
				{
          ctrl = assy.CreateInstance(_onTheFlyControlType.FullName) as Control;
				}
				catch (Exception eExc)
				{
					exc = eExc;
				}
			}
			if (ctrl == null)
			{
        throw new NotImplementedException(StringFormatter.Format("Could not create setup screen {0}.", _onTheFlyControlType.FullName), exc);
			}
			_onTheFlySetupControl = FindSetupControl(ctrl);
			if (_onTheFlySetupControl == null)
			{
        throw new NotImplementedException(StringFormatter.Format("Could not find setup control {0}.", _onTheFlyControlType.FullName), exc);
			}
			FilterSetupControl oSetupControl = _onTheFlySetupControl as FilterSetupControl;
			if (oSetupControl != null)
				oSetupControl.AdoptiveParent = owner as Control;
			// Subscribers see the control before its list pane is docked and before it is placed
			// in the form.
			OnControlCreated(_onTheFlySetupControl);
			// Find out where to put the list
			var lpPosition = MainForm.CurrentMainForm == null ? DockStyle.Left : MainForm.CurrentMainForm.CurrentListPaneDockStyle();
			// Falls back to Left when there is no current main form.
			_onTheFlySetupControl.DockListPaneAtNewPosition(lpPosition, true);
			_onTheFlySetupControl.DoneButtonVisible = true;
			ctrl.Dock = DockStyle.Fill;
			// The name is built from the control's type name, for example
			// OnTheFlyForm.CustomerSetup.
			var rv = new JalsaLiaForm
			{
				Name = "OnTheFlyForm." + ctrl.GetType().Name,
				MinimizeBox = !_modal,
				MaximizeBox = false,
				StartPosition = FormStartPosition.CenterParent,
				ShowInTaskbar = !_modal,
				Text = ctrl.Text,
				ClientSize = ctrl.Size,
				MinimumSize = ctrl.Size,
				Controls =
				{
					ctrl
				},
				PreferredSizeControl = ctrl
			};
			// The Closing handler saves the control and removes the form from _formCollection. The
			// Close and TextChanged handlers hide the form and copy its title and dirty state.
			rv.Closing += OnTheFlyForm_Closing;
			_onTheFlySetupControl.Close += OnTheFlySetupControl_Close;
			_onTheFlySetupControl.TextChanged += OnTheFlySetupControl_TextChanged;
			return rv;
		}

		/// <summary>
		/// Unsubscribing on the first activation keeps a later reactivation from adding a second
		/// new item.
		/// </summary>
		private void AddActivated(object sender, EventArgs e)
		{
			MultimonitorTools.AdjustFormSizeToScreen(sender as Form);
			((Form) sender).Activated -= this.AddActivated;
			_onTheFlySetupControl.AddItem(_newItem);
			if (_addOnTheFlyData != null)
				_onTheFlySetupControl.SetData(_addOnTheFlyData);
			this.OnControlActivated(_onTheFlySetupControl);
		}

		private void EditActivated(object sender, EventArgs e)
		{
			MultimonitorTools.AdjustFormSizeToScreen(sender as Form);
			((Form) sender).Activated -= this.EditActivated;
			bool bLoadItem = true;
			// This is the loading step that EditOnTheFly skipped for controls with a list.
			if (_onTheFlySetupControl.HasList)
			{
				bLoadItem = _onTheFlySetupControl.LoadItem(_valueMember, (int)_itemValue);
			}
			if (bLoadItem)
			{
				if (_onTheFlySetupControl.Edit())
				{
					_itemValue = null;
				}
			}
			else
			{
				// A failed load ends the dialog with Cancel when modal, and closes the form when
				// modeless.
				if (_modal)
				{
					((Form)sender).DialogResult = DialogResult.Cancel;
				}
				else
				{
					((Form)sender).Close();
				}
			}
			this.OnControlActivated(_onTheFlySetupControl);
		}

		private void ViewActivated(object sender, EventArgs e)
		{
			MultimonitorTools.AdjustFormSizeToScreen(sender as Form);
			((Form) sender).Activated -= this.ViewActivated;
			if (_onTheFlySetupControl.HasList)
			{
				_onTheFlySetupControl.LoadItem(_valueMember, (int) _itemValue);
			}
			this.OnControlActivated(_onTheFlySetupControl);
		}

		/// <summary>
		/// This only runs for modal deletes, because a modeless DeleteOnTheFly never shows its
		/// form.
		/// </summary>
		private void DeleteActivated(object sender, EventArgs e)
		{
			MultimonitorTools.AdjustFormSizeToScreen(sender as Form);
			((Form) sender).Activated -= this.DeleteActivated;
			bool bLoadItem = true;
			if (_onTheFlySetupControl.HasList)
			{
				bLoadItem = _onTheFlySetupControl.LoadItem(_valueMember, (int) _itemValue);
			}
			if (bLoadItem)
			{
				if (_onTheFlySetupControl.Delete(true))
				{
					_itemValue = null;
				}
				// Setting DialogResult ends the dialog straight after the delete, so
				// OnTheFlyForm_Closing still runs its Save(true).
				if (_modal)
				{
					((Form) sender).DialogResult = DialogResult.OK;
				}
			    this.OnControlActivated(_onTheFlySetupControl);
        }
			else
			{
				((Form) sender).DialogResult = DialogResult.Cancel;
			}
		}

		private void OnTheFlyForm_Closing(object sender, CancelEventArgs e)
		{
			// A close that another handler has already cancelled is left alone.
			if (e.Cancel)
				return;
			// try to save
			e.Cancel = !_onTheFlySetupControl.Save(true);
			// Removal is by reference, and the loop breaks right after Remove so the enumerator is
			// never advanced over the changed dictionary. Modal forms have no entry, so nothing is
			// removed for them.
			if (!e.Cancel)
			{
				foreach (KeyValuePair<int, JalsaLiaForm> kvp in _formCollection)
				{
					if (kvp.Value.Equals(sender))
					{
						_formCollection.Remove(kvp.Key);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Hides the form instead of closing it, so for a modeless form Closing is not raised and
		/// its entry stays in _formCollection.
		/// </summary>
		private static void OnTheFlySetupControl_Close(object sender, EventArgs e)
		{
			((IOnTheFlyControl)sender).FindForm().Hide();
		}

		private static void OnTheFlySetupControl_TextChanged(object sender, EventArgs e)
		{
			// The sender is the setup control itself, which is why it can be cast through Control.
			UpdateFormText((IOnTheFlyControl)(Control)sender);
		}

		/// <summary>
		/// A control that is missing or hidden updates at once. A visible one queues the update on
		/// its UI thread.
		/// </summary>
		public static void UpdateFormText(IOnTheFlyControl setupControl)
		{
      Control ctrl = setupControl as Control;
      if (ctrl == null || !ctrl.Visible)
			{
				UpdateFormTextHandler(setupControl);
			}
			else // Use BeginInvoke because this causes a lot of re-painting
			{
				((Control)setupControl).BeginInvoke(new UpdateFormTextDelegate(UpdateFormTextHandler), setupControl);
			}
		}
		
		private static void UpdateFormTextHandler(IOnTheFlyControl setupControl)
		{
			// Assumes the host form is a JalsaLiaForm; any other form throws InvalidCastException.
			JalsaLiaForm form = (JalsaLiaForm)setupControl.FindForm();
			// Copies both the title and the dirty flag from the setup control to its form.
			form.Text = setupControl.Text;
			form.IsDirty = setupControl.IsDirty;
		}

		#endregion Private Methods
	}

	/// <summary>
	/// Carries the setup control to handlers of both OnTheFlyControlCreated and
	/// OnTheFlyControlActivated.
	/// </summary>
	public class OnTheFlyControlCreatedEventArgs : EventArgs
	{
    #region Private Fields (1)

    private IOnTheFlyControl _onTheFlyControl;

    #endregion Private Fields

    #region Public Constructors (1)

    public OnTheFlyControlCreatedEventArgs(IOnTheFlyControl onTheFlyControl)
		{
			_onTheFlyControl = onTheFlyControl;
		}

    #endregion Public Constructors

    #region Public Properties (1)

    public IOnTheFlyControl OnTheFlyControl
		{
			get
			{
				return _onTheFlyControl;
			}
			set
			{
				_onTheFlyControl = value;
			}
		}

    #endregion Public Properties
  }
}
