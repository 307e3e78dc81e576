using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Log;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Collections.Generic;
using JetBrains.Annotations;


namespace TelveTro.Common.Controls.IUI
{
	/// <summary>
	/// A ScreenContainerPanel is where one or more ScreenBase objects are shown.
	/// </summary>
	public sealed class ScreenContainerPanel : UserControl, ISupportInitialize, INeedsMainForm
	{
		#region Private Fields

		private System.ComponentModel.IContainer components;
		private bool initializing;//	We never reach DoneInitializing in Visual Studio, so we need to set controls to Visible = false in here too.
		PictureBoxPlus backgroundPictureBox;
		bool updatingHistory;
		bool activating;
		bool deactivating;
		bool recoveringShowScreen;
		ScreenCollection screens;
		Type homeScreen;
		ScreenBase currentScreen;
		HistoryItemCollection backHistory = new HistoryItemCollection();
		HistoryItemCollection forwardHistory = new HistoryItemCollection();
		List<Type> recentLocations;
		bool recordRecentLocations = true;
		MainForm mainForm;
		bool isActive;
		bool activateOnLoad = true;
		bool allowedToChangeScreenVisibility = true;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for ScreenContainerPanel.
		/// </summary>
		public ScreenContainerPanel()
		{
			recentLocations = new List<Type>();

			// The screen collection is built only outside the designer, so Screens stays null at
			// design time and anything reading it there must allow for that.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				LoadScreenList();
			}

			// The ControlAdded check is hooked after InitializeComponent so the background picture
			// box added there is not rejected as a non-screen control.
			InitializeComponent();

			if (!ZenlelixEnvironment.InVisualStudio)
			{
				ControlAdded += new ControlEventHandler(ScreenContainerPanel_ControlAdded);
			}
		}

		private void InitializeComponent()
		{
			this.backgroundPictureBox = new TelveTro.Common.Controls.IUI.PictureBoxPlus();
			this.SuspendLayout();
			// 
			// backgroundPictureBox
			// 
			this.backgroundPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.backgroundPictureBox.Location = new System.Drawing.Point(0, 0);
			this.backgroundPictureBox.Name = "backgroundPictureBox";
			this.backgroundPictureBox.Size = new System.Drawing.Size(596, 380);
			this.backgroundPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.backgroundPictureBox.TabIndex = 0;
			this.backgroundPictureBox.TabStop = false;
			// 
			// ScreenContainerPanel
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.backgroundPictureBox);
			this.Name = "ScreenContainerPanel";
			this.Size = new System.Drawing.Size(596, 380);
			this.VisibleChanged += new System.EventHandler(this.ScreenContainerPanel_VisibleChanged);
			this.ResumeLayout(false);

		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns the collection of Screens contained within this panel.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScreenCollection Screens
		{
			get { return screens; }
		}

		/// <summary>
		/// Gets or sets the home screen for this panel.
		/// </summary>
		[Category("Behavior")]
		[Description("The screen that will be displayed when the form is created or when the Home() function is called.  If HomeScreen is not defined, the form will show a blank screen when the form is loaded.")]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Type HomeScreen
		{
			get { return homeScreen; }
			set { homeScreen = value; }
		}

		/// <summary>
		/// Gets or sets the main form hosting this panel.  The panel follows the form's initialization and closing.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MainForm MainForm
		{
			get { return mainForm; }
			set
			{
				// Handlers are detached from the previous form first, so reassigning MainForm
				// never leaves the panel answering two forms' DoneInitializing or Closing.
				if (mainForm != null)
				{
					mainForm.DoneInitializing -= new EventHandler(MainForm_DoneInitializing);
					mainForm.Closing -= new CancelEventHandler(MainForm_Closing);
				}

				mainForm = value;

				if (mainForm != null)
				{
					mainForm.DoneInitializing += new EventHandler(MainForm_DoneInitializing);
					mainForm.Closing += new CancelEventHandler(MainForm_Closing);
				}
			}
		}

		/// <summary>
		/// Indicates whether this panel is currently activated.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsActive
		{
			get { return isActive; }
		}

		/// <summary>
		/// Indicates that this panel will automatically activate when it loads.
		/// </summary>
		[Category("Behavior")]
		[Description("Indicates that this ScreenContainerPanel will automatically activate when it loads.")]
		[DefaultValue(true)]
		public bool ActivateOnLoad
		{
			get { return activateOnLoad; }
			set { activateOnLoad = value; }
		}

		/// <summary>
		/// Indicates whether the panel is running inside Visual Studio.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool DesignMode
		{
			get { return ZenlelixEnvironment.InVisualStudio; }
		}

		/// <summary>
		/// This method returns the ScreenContainerPanel that contains the control.
		/// </summary>
		public static ScreenContainerPanel GetMyScreenContainer(Control c)
		{
			// Walks up the parent chain and stops at the top-level control, returning null when no
			// ancestor is a ScreenContainerPanel; a control whose Parent is null fails here, since
			// the recursion then receives null.
			if (c.Parent is ScreenContainerPanel)
			{
				return c.Parent as ScreenContainerPanel;
			}
			if (c.Parent == c.TopLevelControl)
			{
				return null;
			}

			return GetMyScreenContainer(c.Parent);
		}

		/// <summary>
		/// This function returns the current screen being displayed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScreenBase CurrentScreen
		{
			get { return currentScreen; }
		}

		/// <summary>
		/// Activates this panel.
		/// </summary>
		public void Activate()
		{
			// The activating flag is set before the visibility change so
			// ScreenContainerPanel_VisibleChanged does not call Activate again; it stays true if
			// either check below throws.
			activating = true;

			if ((MainForm == null) || (!MainForm.IsDoneInitializing))
			{
				throw new InvalidOperationException("ScreenContainerPanel cannot activate until the MainForm is done initializing.");
			}
			if (IsActive)
			{
				throw new InvalidOperationException("Cannot activate a panel that is already activated.");
			}
			// isActive is set before Visible becomes true, so the VisibleChanged handler already
			// sees the panel as active.
			isActive = true;

			if (!Visible)
			{
				Visible = true;
			}

			if (Activated != null)
				Activated(this, EventArgs.Empty);

			activating = false;
		}

		/// <summary>
		/// Deactivates this screen container.
		/// </summary>
		public void Deactivate()
		{
			// The deactivating flag keeps the Visible = false below from re-entering Deactivate
			// through ScreenContainerPanel_VisibleChanged.
			deactivating = true;
			if (!IsActive)
			{
				throw new InvalidOperationException("Cannot deactivate a panel that is already deactivated.");
			}

			if (Visible)
			{
				Visible = false;
			}

			// isActive is cleared only after the panel is hidden, so the VisibleChanged handler
			// still sees it as active during the hide.
			isActive = false;

			if (Deactivated != null)
				Deactivated(this, EventArgs.Empty);

			deactivating = false;
		}

		/// <summary>
		/// This very important method hooks up event handlers for all the controls so the screen container can properly update itself.
		/// </summary>
		/// <param name="comp">The component to register with this screen container.  If it does not contain any
		/// other controls (i.e. it is not a Control or a ContainerControl) then it will be registered by itself,
		/// otherwise all the controls contained within it will also be registered recursively.</param>
		public void RegisterControls(Component comp)
		{
			//	Special case!
			//	We encountered a child screencontainerpanel in our tree.  We won't register it because
			//the child screencontainerpanel's register controls will be/was called separately.
			//	Note:  This could happen if a screencontainerpanel is dynamically added to the
			//form later, after registercontrols has been called on this one.  In that case, when
			//that panel is added, it will call registercontrols before or as it is initialized.
			//This panel's register controls may also be called on the new panel later, as a result
			//of the event added below.
			//	Another strange special case also exists where a screencontainerpanel could be
			//indirectly referenced by this panel, but not be added to this panel's Controls
			//collection, I think.  In either case, the screencontainerpanel will be properly
			//registered by its own registercontrols.  This panel's registercontrols will be
			//called on the other panel later too.
			if ((comp is ScreenContainerPanel) && (comp != this) && (comp is Control))
			{
				// Another panel inside this one registers its own tree, so its links must not also
				// reach this panel's HandleLinkClicked.
				return;
			}

			if (comp is IScreenLink)
			{
				((IScreenLink) comp).LinkClicked += new LinkEventHandler(HandleLinkClicked);
			}
			if (comp is IScreenControl)
			{
				((IScreenControl) comp).ScreenContainer = this;
			}
			// Hooking ControlAdded and ControlRemoved on every registered control keeps controls
			// added or removed later in sync without another full pass.
			if (comp is Control)
			{
				(comp as Control).ControlAdded += new ControlEventHandler(this.HandleControlAdded);
					//	Handle adding controls at run-time into a control that is already being tracked by the screen container.
				(comp as Control).ControlRemoved += new ControlEventHandler(this.HandleControlRemoved);
					//	Remove any controls that are removed from the control tree.
				foreach (Control c in (comp as Control).Controls)
				{
					RegisterControls(c);
				}
			}
		}

		/// <summary>
		/// This method attempts to be the reverse of RegisterControls(), so the screen container is no longer watching events
		/// of the specified control and all child controls.
		/// </summary>
		/// <param name="comp">The component to unregister from this screen container.</param>
		public void UnregisterControls(Component comp)
		{
			// Each unsubscribe must build the same handler as RegisterControls so the delegates
			// compare equal and are actually removed.
			if (comp is IScreenLink)
			{
				((IScreenLink) comp).LinkClicked -= new LinkEventHandler(HandleLinkClicked);
			}
			if (comp is IScreenControl)
			{
				((IScreenControl) comp).ScreenContainer = null;
			}
			if (comp is Control)
			{
				(comp as Control).ControlAdded -= new ControlEventHandler(this.HandleControlAdded);
				(comp as Control).ControlRemoved -= new ControlEventHandler(this.HandleControlRemoved);
				foreach (Control c in (comp as Control).Controls)
				{
					UnregisterControls(c);
				}
			}
		}

		/// <summary>
		/// Event that is fired after any CurrentScreen has been closed but prior to any new
		/// CurrentScreen being shown.
		/// </summary>
		public event EventHandler ScreenChanged;

		/// <summary>
		/// Event that is fired just before a new screen is about to be shown.  This is the moment to decide
		/// if an operation that could be dangerous to the CurrentScreen should be allowed to continue or
		/// should be cancelled.
		/// </summary>
		public event ScreenChangingEventHandler ScreenChanging;

		/// <summary>
		/// Event called when a new screen is about to be shown.
		/// </summary>
		public event ScreenChangeEventHandler ScreenChange;

		/// <summary>
		/// Called when this panel is activated.
		/// </summary>
		public event EventHandler Activated;

		/// <summary>
		/// Called when this panel is deactivated.
		/// </summary>
		public event EventHandler Deactivated;

		/// <summary>
		/// Called when the screen container is about to show a new screen, or if anything
		/// else happens that might cause any dialog boxes displayed by its screens
		/// to have to close, immediately.
		/// </summary>
		public event EventHandler ChildDialogsNeedToClose;

		/// <summary>
		/// Called whenever the history of this object changes.
		/// </summary>
		public event EventHandler HistoryChanged;

		/// <summary>
		/// This function is used to display a screen in the containing screen container.
		/// </summary>
		/// <param name="invoker">The control invoking this method call.  This is the control that will
		/// be used to determine the containing screen container.</param>
		/// <param name="screenTypeName">The name of the Type of the screen being displayed.</param>
		/// <param name="screenAssemblyName">The name of the assembly that holds the screen type.</param>
		/// <param name="linkInfo">Additional information about how to display the screen, in a
		/// type-unsafe manner.</param>
		public static void ShowScreen(Control invoker, string screenTypeName, string screenAssemblyName, object linkInfo)
		{
			if (invoker == null)
			{
				throw new ArgumentNullException("invoker");
			}

			if (String.IsNullOrEmpty(screenTypeName))
			{
				throw new ArgumentException("Parameter must be a valid string.", "screenTypeName");
			}

			if (String.IsNullOrEmpty(screenAssemblyName))
			{
				throw new ArgumentException("Parameter must be a valid string.", "screenAssemblyName");
			}

			Assembly screenAssembly = null;
			try
			{
				// Only SecurityException is caught here; other load failures, such as a missing
				// assembly, propagate to the caller.
				screenAssembly = Assembly.Load(screenAssemblyName);
			}
			catch (System.Security.SecurityException ex)
			{
				Logger.Warning("Could not load assembly " + screenAssemblyName + " to find Type " + screenTypeName);
				Logger.Error(ex);

				return;
			}

			// Types are matched by simple name only, so the first type in the assembly with that
			// name wins whatever its namespace, and no match does nothing at all.
			foreach (Type t in screenAssembly.GetTypes())
			{
				if (t.Name == screenTypeName)
				{
					// GetMyScreenContainer returns null when the invoker is not inside a panel,
					// and the call on the next line then throws.
					ScreenContainerPanel c = GetMyScreenContainer(invoker);
					c.DoLink(t, linkInfo);
					return;
				}
			}
		}

		/// <summary>
		/// This method shows a screen and adds it to the running history.  No special additional information
		/// is passed regarding how the screen should be shown.  This method is equivalent to telling a hyperlink
		/// control to jump to a new screen.
		/// </summary>
		/// <param name="screen">The screen to show.</param>
		/// <param name="linkInfo">Additional link information.</param>
		public void DoLink(ScreenBase screen, object linkInfo)
		{
			DoLink(screen.GetType(), linkInfo);
		}

		/// <summary>
		/// This method shows a screen and adds it to the running history.  No special additional information
		/// is passed regarding how the screen should be shown.  This method is equivalent to telling a hyperlink
		/// control to jump to a new screen.
		/// </summary>
		/// <param name="screenType">The type of screen to show.</param>
		/// <param name="linkInfo">Additional link information.</param>
		public void DoLink(Type screenType, object linkInfo)
		{
			// The history entry is captured before the switch because DoShowScreen replaces
			// CurrentScreen.
			ScreenBase oldScreen = CurrentScreen;
			HistoryItem newHistoryItem = null;
			if (oldScreen != null)
			{
				newHistoryItem = new HistoryItem(oldScreen.GetType(), oldScreen.ScreenTitle, oldScreen.LinkInfo);
			}

			// On a refused or failed switch the method returns before touching history, so back,
			// forward and recent lists stay as they were.
			if (!DoShowScreen(screenType, linkInfo))
			{
				return;
			}

			// DoShowScreen has already found or created and shown the screen, so this lookup
			// normally finds it; the CreateScreen fallback runs only when it does not.
			ScreenBase newScreen = Screens[screenType];
			if (newScreen == null)
			{
				newScreen = CreateScreen(screenType);
			}

			// A new link starts a fresh branch: the old screen goes to the front of back history
			// and forward history is dropped, as in a browser.
			if (oldScreen != null)
			{
				BackHistory.Insert(0, newHistoryItem);
				ForwardHistory.Clear();
				OnHistoryChanged();
			}

			// Recent locations hold each type once, most recent first; for example A, B, C after
			// visiting B becomes B, A, C.
			if (newScreen.CanAddToRecentLocations)
			{
				if (RecentLocations.Contains(newScreen.GetType()))
				{
					RecentLocations.Remove(newScreen.GetType());
				}

				RecentLocations.Insert(0, newScreen.GetType());
			}
		}

		/// <summary>
		/// This function displays the previous screen in the back history.
		/// </summary>
		public void Back()
		{
			Back(1);
		}

		/// <summary>
		/// This function displays the screen in the back history of this screen, where the first
		/// preceding screen is index 1. The current screen is index 0.
		/// </summary>
		public void Back(int howMany)
		{
			// Navigation during a history move is ignored, so a screen that triggers Back or
			// Forward while being shown cannot corrupt the two lists.
			if (updatingHistory)
			{
				return;
			}

			updatingHistory = true;
			try
			{
				if (howMany < 1)
				{
					throw new ArgumentOutOfRangeException("howMany", howMany, "Invalid number of screens to go back to.");
				}

				// Asking to go back further than history allows is silently ignored rather than
				// treated as an error.
				if (BackHistory.Count < howMany)
				{
					return;
				}

				// With no current screen there is nothing to add to forward history.
				ScreenBase oldScreen = CurrentScreen;
				HistoryItem oldHistoryItem = (oldScreen != null) ? new HistoryItem(oldScreen.GetType(), oldScreen.ScreenTitle, oldScreen.LinkInfo) : null;

				// Index howMany - 1 is the target: Back(1) uses BackHistory[0], the screen shown
				// just before this one.
				HistoryItem newScreenItem = BackHistory[howMany - 1];
				if (!DoShowScreen(newScreenItem.ScreenType, newScreenItem.LinkInfo))
				{
					return;
				}

				//	Move all the items in the back history to
				//the forward history, inclusive.
				for (int i = 0; i < howMany; i++)
				{
					if (i == 0)
					{
						if (oldHistoryItem != null)
						{
							ForwardHistory.Insert(0, oldHistoryItem);
						}
					}
					else
					{
						ForwardHistory.Insert(0, BackHistory[0]);
						BackHistory.RemoveAt(0);
					}
				}

				//	Remove the preceding item from back history, since it is now
				//the current item.
				BackHistory.RemoveAt(0);

				OnHistoryChanged();
			}
			finally
			{
				updatingHistory = false;
			}
		}

		/// <summary>
		/// This method displays the next screen in the forward history.
		/// </summary>
		public void Forward()
		{
			Forward(1);
		}

		/// <summary>
		/// This method moves this forward a certain number of links and displays the necessary screen.
		/// </summary>
		/// <param name="howMany">The number of forward links to move through.</param>
		public void Forward(int howMany)
		{
			if (updatingHistory)
			{
				return;
			}

			updatingHistory = true;
			try
			{
				if (howMany < 1)
				{
					throw new ArgumentOutOfRangeException("howMany", howMany, "Invalid number of screens to go forward to.");
				}

				// Asking to go forward further than history allows is silently ignored.
				if (ForwardHistory.Count < howMany)
				{
					return;
				}

				ScreenBase oldScreen = CurrentScreen;
				HistoryItem oldHistoryItem = (oldScreen != null) ? new HistoryItem(oldScreen.GetType(), oldScreen.ScreenTitle, oldScreen.LinkInfo) : null;

				HistoryItem newScreenItem = ForwardHistory[howMany - 1];
				if (!DoShowScreen(newScreenItem.ScreenType, newScreenItem.LinkInfo))
				{
					return;
				}

				//	Move all the items in the forward history to
				//the back history, inclusive.
				for (int i = 0; i < howMany; i++)
				{
					if (i == 0)
					{
						if (oldHistoryItem != null)
						{
							BackHistory.Insert(0, oldHistoryItem);
						}
					}
					else
					{
						BackHistory.Insert(0, ForwardHistory[0]);
						ForwardHistory.RemoveAt(0);
					}
				}

				//	Remove the following item from forward history, since it is now
				//the current item.
				ForwardHistory.RemoveAt(0);

				OnHistoryChanged();
			}
			finally
			{
				updatingHistory = false;
			}
		}

		/// <summary>
		/// This method jumps to the designated home screen, HomeScreen.
		/// </summary>
		public void Home()
		{
			// With HomeScreen unset this reaches DoShowScreen with a null type and throws
			// ArgumentNullException.
			DoLink(HomeScreen, null);
		}

		/// <summary>
		/// Refreshes the current screen, clearing the screen and redisplaying it.
		/// </summary>
		public void RefreshScreen()
		{
			if (CurrentScreen != null)
			{
				// Showing the current type again keeps it visible, because HidePreviousScreen
				// hides only a screen of a different type, and leaves history untouched.
				DoShowScreen(CurrentScreen.GetType(), CurrentScreen.LinkInfo);
			}
		}

		/// <summary>
		/// This method creates a screen but does not display it.
		/// </summary>
		/// <param name="screenType">The type of screen to create.</param>
		[SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "I brilliantly used type-unsafe reflection in order to create these objects, and generic methods require type safety.  Hopefully anyone using this will follow the naming conventions for their BIA form types.  This also handles assembly names ugly lol.")]
		public ScreenBase CreateScreen(Type screenType)
		{
			if (screenType == null)
			{
				throw new ArgumentNullException("screenType");
			}

			// Every screen gets the three handlers, so ScreenBase_Closed can later detach them and
			// dispose the screen.
			ScreenBase screen = Screens.CreateScreen(screenType);

			screen.VisibleChanged += new EventHandler(ScreenBase_VisibleChanged);
			screen.AfterClosing += new CancelEventHandler(ScreenBase_AfterClosing);
			screen.Closed += new EventHandler(ScreenBase_Closed);

			return screen;
		}

		/// <summary>
		/// This method closes a given screen, if it exists.
		/// </summary>
		/// <param name="screen">The screen to close.</param>
		/// <returns>True if the specified screen was closed, false if the user cancelled the operation.</returns>
		public bool CloseScreen(ScreenBase screen)
		{
			if (screen == null)
			{
				throw new ArgumentNullException("screen");
			}

			// Only the instance held by the collection may be closed this way, which catches stale
			// references to an earlier instance of the same type.
			if (screen != Screens[screen.GetType()])
			{
				throw new InvalidOperationException("This instance of this screen does not match the screen in our list of screens.");
			}

			if (screen.Close())
			{
				// AfterClosing and Closed stay attached because ScreenBase_Closed detaches them
				// itself when the close completes.
				screen.VisibleChanged -= new EventHandler(ScreenBase_VisibleChanged);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This method closes a given screen, if it exists.
		/// </summary>
		/// <param name="screenType">The screen type to close.</param>
		/// <returns>True if the specified screen was closed, false if the user cancelled the operation.</returns>
		public bool CloseScreen(Type screenType)
		{
			if (screenType == null)
			{
				throw new ArgumentNullException("screenType");
			}

			ScreenBase screen = Screens[screenType];
			// A type with no created screen gives null here, and CloseScreen then throws
			// ArgumentNullException.
			return CloseScreen(screen);
		}

		/// <summary>
		/// This method performs the DoClosing and DoClosed events in the proper order over all the controls in the
		/// ScreenContainer object.
		/// </summary>
		/// <returns>False if the user or code cancelled the close.  True if all the screens were closed OK.</returns>
		public bool CloseAllScreens()
		{
			//	Close all the child screens first
			for (int i = Screens.Count - 1; i >= 0; i--)
			{
				ScreenBase s = Screens[i].Screen;
				if (s != null)
				{
					if (!s.IsCurrentScreen)
					{
						CancelEventArgs e = new CancelEventArgs();
						s.DoClosing(e);
						if (e.Cancel)
							return false;
					}
				}
			}

			//	We'll clear the current screen's data
			if (CurrentScreen != null)
			{
				CancelEventArgs e = new CancelEventArgs();
				CurrentScreen.DoClosing(e);
				if (e.Cancel)
					return false;
			}

			// History is cleared only once every screen has agreed, since entries would point at
			// screens about to be closed.
			ClearHistory();

			//	Close all the child screens first
			for (int i = Screens.Count - 1; i >= 0; i--)
			{
				ScreenBase s = Screens[i].Screen;
				if (s != null)
				{
					if (!s.IsCurrentScreen)
					{
						s.DoClosed();
					}
				}
			}

			if (CurrentScreen != null)
			{
				CurrentScreen.DoClosed();
			}

			return true;
		}

		/// <summary>
		/// This method closes all apparent child dialogs of this screen container, including child screens.
		/// </summary>
		public void CloseChildDialogs()
		{
			if (ChildDialogsNeedToClose != null)
			{
				Delegate[] dels = ChildDialogsNeedToClose.GetInvocationList();
				object[] args = new object[] { this, EventArgs.Empty };
				// Handlers run in reverse subscription order, so dialogs opened later close before
				// those opened earlier.
				for (int i = dels.Length - 1; i >= 0; i--)
				{
					Delegate del = dels[i];
					// Invoking through reflection wraps any handler exception in
					// TargetInvocationException.
					del.Method.Invoke(del.Target, args);
				}
			}
		}

		/// <summary>
		/// This method clears all the history of this screen container.
		/// </summary>
		public void ClearHistory()
		{
			BackHistory.Clear();
			ForwardHistory.Clear();
			OnHistoryChanged();
		}

		/// <summary>
		/// Removes a single item from the back history.
		/// </summary>
		/// <param name="itemToRemove">The history item to remove.</param>
		public void RemoveBackHistoryItem(HistoryItem itemToRemove)
		{
			// Removing an item that is absent changes nothing but still raises HistoryChanged.
			BackHistory.Remove(itemToRemove);
			OnHistoryChanged();
		}

		/// <summary>
		/// Removes a single item from the forward history.
		/// </summary>
		/// <param name="itemToRemove">The history item to remove.</param>
		public void RemoveForwardHistoryItem(HistoryItem itemToRemove)
		{
			ForwardHistory.Remove(itemToRemove);
			OnHistoryChanged();
		}

		/// <summary>
		/// This property returns the back history of this screen container.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HistoryItemCollection BackHistory
		{
			get { return backHistory; }
		}

		/// <summary>
		/// This property returns the forward history of this screen container.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HistoryItemCollection ForwardHistory
		{
			get { return forwardHistory; }
		}

		/// <summary>
		/// Indicates whether a list of recently viewed screens will be saved.
		/// </summary>
		[Category("Behavior")]
		[Description("Indicates whether a list of recently viewed screens will be saved.")]
		[DefaultValue(true)]
		public bool RecordRecentLocations
		{
			get { return recordRecentLocations; }
			set { recordRecentLocations = value; }
		}

		/// <summary>
		/// A list of all the locations recently viewed by this screen container.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Type> RecentLocations
		{
			get { return recentLocations; }
			set { recentLocations = value; }
		}

		#endregion

		#region ISupportInitialize Members

		/// <summary>
		/// This method used to tell this ScreenContainerPanel that we are in its initialization phase, which allows it to add child screens
		/// without checks breaking up the addition.
		/// </summary>
		public void BeginInit()
		{
			initializing = true;
		}

		/// <summary>
		/// This method tells this ScreenContainerPanel that initialization is complete.
		/// </summary>
		public void EndInit()
		{
			initializing = false;
		}

		#endregion

		#region Events and Overrides

		/// <summary>
		/// Called to dispose of resources held by this object.
		/// </summary>
		/// <param name="disposing">True if this object is being disposed, false otherwise.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Causes an event to be fired indicating that our history has changed.
		/// </summary>
		private void OnHistoryChanged()
		{
			if (HistoryChanged != null)
			{
				HistoryChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Non-Public Methods

		private void HandleRecoverableShowScreenErrors()
		{
			// History is dropped because entries may lead back to the screen that just failed.
			BackHistory.Clear();
			ForwardHistory.Clear();

			if (recoveringShowScreen)
			{
				//	A screen shown during recovery failed as well, so no further screen is tried.
			}
			else if (HomeScreen != null)
			{
				// Falls back to home, then to redisplaying the current screen; with neither, the
				// screen stays as it is and the caller sees false.
				recoveringShowScreen = true;
				try
				{
					DoShowScreen(HomeScreen);
				}
				finally
				{
					recoveringShowScreen = false;
				}
			}
			else if (CurrentScreen != null)
			{
				RefreshScreen();
			}
			//	Else we have no choice but to let the calling procedure handle the problem.  It could simply display an error message and do nothing.
			OnHistoryChanged();
		}

		/// <summary>
		/// This method builds the list of screens that are stored within this container.  It must be called only
		/// at run-time.
		/// </summary>
		private void LoadScreenList()
		{
			screens = new ScreenCollection();
			Screens.ScreenContainer = this;
		}

		/// <summary>
		/// Returns or sets the background image for this panel.  The image is actually
		/// displayed in a PictureBox and stretched to fit the size of the panel.
		/// </summary>
		public override Image BackgroundImage
		{
			get
			{
				return backgroundPictureBox.Image;
			}
			set
			{
				backgroundPictureBox.Image = value;
			}
		}

		/// <summary>
		/// This property determines whether the background image will stretch or be skewed when displayed.  It is
		/// loaded into a picturebox.
		/// </summary>
		public PictureBoxSizeMode BackgroundImageSizeMode
		{
			get
			{
				return backgroundPictureBox.SizeMode;
			}
			set
			{
				backgroundPictureBox.SizeMode = value;
			}
		}

		/// <summary>
		/// Determines whether images, such as the background image, will have their aspect ratio retained.
		/// </summary>
		public bool BackgroundImageNoDistort
		{
			get
			{
				return backgroundPictureBox.NoDistort;
			}
			set
			{
				backgroundPictureBox.NoDistort = value;
			}
		}

		private void HandleLinkClicked(object sender, LinkEventArgs e)
		{
			if (IsActive)
			{
				if (e.LinkReference != null)
				{
					DoLink(e.LinkReference, e.LinkInfo);
				}
			}
		}

		private void HandleControlAdded(object sender, ControlEventArgs e)
		{
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				RegisterControls(e.Control);
			}
		}

		private void HandleControlRemoved(object sender, ControlEventArgs e)
		{
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				UnregisterControls(e.Control);
			}
		}

		/// <summary>
		/// Attempts to display a screen, overriding the current screen.
		/// </summary>
		/// <param name="t">The type of screen to display.</param>
		/// <returns>True if the screen appeared successfully, false otherwise.</returns>
		private bool DoShowScreen(Type t)
		{
			if (t == null)
				throw new ArgumentNullException("t");

			return DoShowScreen(t, null);
		}

		/// <summary>
		/// Attempts to display a screen, overriding the current screen.
		/// </summary>
		/// <param name="linkInfo">General-purpose linking information that is passed along to the displayed screen.</param>
		/// <param name="t">The type of screen to display.</param>
		/// <returns>True if the screen appeared successfully, false otherwise.</returns>
		private bool DoShowScreen(Type t, object linkInfo)
		{
			if (t == null)
				throw new ArgumentNullException("t");

			//	Save off and restore the cursor for busy processing here only
			Cursor tempCursor = Cursor.Current;
			// The cursor is restored in the outer finally, so every exit, including the early
			// returns, puts it back.
			Cursor.Current = Cursors.WaitCursor;

			//	Process this work within a try/finally block to reset the cursor before
			//leaving anywhere within this method
			try
			{
				//	Find or create the screen
				ScreenBase s = Screens[t];
				if (s == null)
				{
					s = CreateScreen(t);
				}

				// A screen may reject the link data before anything changes; the current screen
				// then stays untouched and open dialogs stay open.
				if (!s.ValidateLinkInfo(linkInfo))
				{
					return false;
				}

				// Dialogs are closed before the change is proposed so they cannot act on a screen
				// about to be replaced.
				CloseChildDialogs();

				//	Get permission to change screens
				if (!DoScreenChanging(s))
					return false;

				// LinkInfo is set only after the old screen has agreed to the change, so a refused
				// switch leaves the new screen's data as it was.
				s.LinkInfo = linkInfo;

				try
				{
					//	Add the screen to our screen collection
					if (!Contains(s))
					{
						AddScreen(s);
					}

					//	Allow the screen display change to take place
					allowedToChangeScreenVisibility = false;
					s.DoShowScreen();
					allowedToChangeScreenVisibility = true;

					s.Dock = DockStyle.Fill;
					s.Visible = true;
					s.BringToFront();
					s.Select();

					//	Save off the current screen before doing anything else
					HidePreviousScreen(s);
					ScreenBase oldScreen = CurrentScreen;
					if (oldScreen != s) s.PreviousScreen = oldScreen;
					// currentScreen changes before DoScreenVisible and ScreenChanged so their
					// handlers see the new screen as current.
					currentScreen = s;

					//	Do post-screen-changing processing, notifying the display change (technically it already happened in DoShowScreen)
					allowedToChangeScreenVisibility = false;
					s.DoScreenVisible();

					if (ScreenChanged != null)
					{
						ScreenChanged(this, EventArgs.Empty);
					}
					allowedToChangeScreenVisibility = true;

					if (oldScreen != null)
					{
						//	If the previous screen was meant to close carry out that command
						if (oldScreen.GetType() != t)
						{
							ScreenAttribute att = ScreenAttribute.GetFromType(oldScreen.GetType());
							if (att != null)
							{
								if (att.CloseOnScreenChange)
								{
									oldScreen.Close();
								}
							}
						}
					}
				}
				catch (RecoverableShowScreenException ex)
				{
					// This call only touches the exception; recovery does not depend on it.
					ex.ToString();
					//	Fix the situation
					HandleRecoverableShowScreenErrors();

					return false;
				}
				finally
				{
					// Resets the flag even when an unexpected exception leaves this method, so
					// screens are not stuck in the restricted state.
					allowedToChangeScreenVisibility = true;
				}

				return true;
			}
			finally
			{
				//	Reset the cursor
				Cursor.Current = tempCursor;
			}
		}

		/// <summary>
		/// Called before a new screen is shown.
		/// </summary>
		/// <param name="newScreen">The screen that is about to be shown.</param>
		/// <returns>True if the current screen consents to allowing the change in screen, false otherwise.</returns>
		[SuppressMessage("Microsoft.Design", "CA1804:RemoveUnusedLocals", MessageId = "newScreen")]
		private bool DoScreenChanging(ScreenBase newScreen)
		{
			//	Fire events
			if (!this.Validate())
			{
				return false;
			}

			ScreenBase oldScreen = CurrentScreen;
			ScreenChangingEventArgs screenChangingArgs = new ScreenChangingEventArgs(oldScreen);

			try
			{
				allowedToChangeScreenVisibility = false;
				// With no current screen there is nothing to ask, so the change is always allowed.
				if (oldScreen != null)
				{
					if (ScreenChanging != null)
					{
						ScreenChanging(this, screenChangingArgs);
					}
					// Listeners on the panel are asked before the screen, and once one cancels the
					// screen itself is not asked.
					if (!screenChangingArgs.Cancel)
					{
						oldScreen.DoScreenChanging(screenChangingArgs);
					}

					// ScreenChange fires only when no one cancelled, so it means the change will
					// go ahead.
					if (!screenChangingArgs.Cancel)
					{
						ScreenChangeEventArgs screenChangeArgs = new ScreenChangeEventArgs(oldScreen, newScreen);
						if (ScreenChange != null)
						{
							ScreenChange(this, screenChangeArgs);
						}
						oldScreen.DoScreenChange(screenChangeArgs);
					}
				}
			}
			finally
			{
				allowedToChangeScreenVisibility = true;
			}

			if (screenChangingArgs.Cancel)
			{
				return false;
			}

			return true;
		}
		private void HidePreviousScreen(ScreenBase newScreen)
		{
			ScreenBase currentScreen = CurrentScreen;
			if (currentScreen != null)
			{
				// A null new screen, as when the current screen closes, always hides it; the same
				// type is left visible because it is being shown again.
				if ((newScreen == null) || (currentScreen.GetType() != newScreen.GetType()))
				{
					currentScreen.Visible = false;
				}
			}
		}

		private void AddScreen(ScreenBase screen)
		{
			Controls.Add(screen);
		}

		private void RemoveScreen(ScreenBase screen)
		{
			Controls.Remove(screen);
		}

		/// <summary>
		/// Event called when a new control is added.  This method ensures the added control is a ScreenBase object, since
		/// it is unexpected and unnatural to have controls that are not ScreenBase objects contained in a ScreenContainerPanel.
		/// This is important because we need to correlate screens with ScreenContainerPanel objects in order to give ScreenBase
		/// objects the ability to SwitchToLinkedScreen and get parentage information.
		/// </summary>
		/// <param name="sender">The control that raised the event.</param>
		/// <param name="e">The window control event arguments.</param>
		private void ScreenContainerPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			// Screens added during BeginInit and EndInit skip the checks below.
			if (initializing)
			{
				return;
			}

			if (ZenlelixEnvironment.InVisualStudio)
			{
				MessageBox.Show("Controls cannot be added to the ScreenContainerPanel at design-time.", nameof(ScreenContainerPanel));
				// At design time the added control is taken back out with a message instead of an
				// exception, so the designer keeps working.
				Controls.Remove(e.Control);
				return;
			}

			// Any non-screen control added at run time throws; the checks above are the only
			// exemptions.
			if (!(e.Control is ScreenBase))
			{
				throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Only ScreenBase objects can be added to a ScreenContainerPanel.\r\nYou tried to add a {0}.", e.Control.GetType().FullName));
			}
		}

		/// <summary>
		/// This method activates this screen container panel and optionally displays the default screen, only after
		/// the form is done initializing, which is probably after the constructor.  The user can choose to show a
		/// default screen either way, but it is important not to do it in the constructor.
		/// </summary>
		private void MainForm_DoneInitializing(object sender, EventArgs e)
		{
			if (ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}

			//	Hook up our events to show screens
			RegisterControls(MainForm);
			if (MainForm.MenuLinkManager != null)
			{
				RegisterControls(MainForm.MenuLinkManager);
			}

			if (ActivateOnLoad)
			{
				// Activate throws if the panel is already active, so this assumes nothing
				// activated it earlier.
				Activate();

				// The home screen is shown only on the first activation with no screen present,
				// and does not enter history.
				if ((CurrentScreen == null) && (HomeScreen != null))
				{
					DoShowScreen(HomeScreen);
				}
			}
		}

		/// <summary>
		/// This method is viciously reactive to the Visible property changing, and it will change
		/// the IsActive property so that we keep the IsActive and Visible properties synchronized wherever possible.
		/// </summary>
		private void ScreenContainerPanel_VisibleChanged(object sender, EventArgs e)
		{
			if (ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}

			// Before the form finishes initializing, visibility changes do not activate or
			// deactivate the panel.
			if ((MainForm != null) && (MainForm.IsDoneInitializing))//	This is a condition because all our auto-activation and deactivation takes place
				//after the MainForm is done initializing.
			{
				if (!activating && !deactivating)//	Just make sure that we aren't loading the form right now.
				{
					if (Visible)
					{
						if (!IsActive)
						{
							Activate();
						}
					}
					else
					{
						if (IsActive)
						{
							Deactivate();
						}
					}
				}
			}
		}

		/// <summary>
		/// This method is viciously reactive to the form closing.  It gives screens a chance to cancel the close, and it also
		/// attempts to close all the screens in the screencontainerpanel if the close hasn't been cancelled yet.  Now panels can delete
		/// data and the like.
		/// </summary>
		private void MainForm_Closing(object sender, CancelEventArgs e)
		{
			// A close already cancelled elsewhere must not make screens run their closing steps.
			if (e.Cancel)
			{
				return;
			}

			if (CurrentScreen != null)
			{
				if (!CloseAllScreens())
				{
					// A screen that refuses to close keeps the whole form open.
					e.Cancel = true;
					return;
				}
			}

			if (IsActive)
			{
				Deactivate();
			}
		}

		/// <summary>
		/// This method reacts to screens changing their Visibility property.
		/// </summary>
		private void ScreenBase_VisibleChanged(object sender, EventArgs e)
		{
			if (!allowedToChangeScreenVisibility)
			{
				ScreenBase s = (ScreenBase) sender;
			}
		}

		/// <summary>
		/// This method gives screens a chance to cancel their own closing, and it lets the screencontainerpanel
		/// take apart and dispose of screens that don't get vetoed.
		/// </summary>
		private void ScreenBase_AfterClosing(object sender, CancelEventArgs e)
		{
			if (e.Cancel)
			{
				return;
			}

			ScreenBase s = (ScreenBase) sender;
			// Closing the current screen is a screen change with no new screen, so the panel's
			// change events get a chance to veto it too.
			if (s.IsCurrentScreen)
			{
				if (!DoScreenChanging(null))
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// This method takes a screen apart and disposes of it.
		/// </summary>
		private void ScreenBase_Closed(object sender, EventArgs e)
		{
			ScreenBase s = (ScreenBase) sender;

			// The closing current screen is hidden and cleared so CurrentScreen never refers to a
			// disposed screen.
			if (s.IsCurrentScreen)
			{
				HidePreviousScreen(null);
				currentScreen = null;
			}

			RemoveScreen(s);

			// Handlers are detached before Dispose so a disposed screen can no longer reach this
			// panel.
			s.VisibleChanged -= new EventHandler(ScreenBase_VisibleChanged);
			s.AfterClosing -= new CancelEventHandler(ScreenBase_AfterClosing);
			s.Closed -= new EventHandler(ScreenBase_Closed);

			s.Dispose();
		}
		#endregion
	}

	/// <summary>
	/// Event arguments for events that provide only a reference to the ScreenContainerPanel
	/// that fired the event.
	/// </summary>
	public class ScreenContainerPanelEventArgs : EventArgs 
	{
		private readonly ScreenContainerPanel screenContainerPanel;

		/// <summary>
		/// The ScreenContainerPanel that fired the event.
		/// </summary>
		public ScreenContainerPanel ScreenContainerPanel
		{
			get { return screenContainerPanel; }
		}

		/// <summary>
		/// Constructor for ScreenContainerPanelEventArgs.
		/// </summary>
		public ScreenContainerPanelEventArgs()
		{
		}

		/// <summary>
		/// Constructor for ScreenContainerPanelEventArgs
		/// </summary>
		/// <param name="panel">The ScreenContainerPanel that fired the event.</param>
		public ScreenContainerPanelEventArgs(ScreenContainerPanel panel)
		{
			screenContainerPanel = panel;
		}
	}
}
