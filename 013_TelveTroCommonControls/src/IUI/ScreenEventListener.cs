using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

namespace TelveTro.Common.Controls.IUI
{
	/// <summary>
	/// This class is an easy way to hook up a control (i.e. a second-level command) to screen events.  It abstracts away
	/// the tricky process of finding the screen and dealing with screens that might not already be properly added to their
	/// screen container.
	/// </summary>
	public sealed class ScreenEventListener
	{
		private readonly Control control;
		ScreenBase screen;
		private readonly ArrayList knownParents = new ArrayList();

		/// <summary>
		/// This constructor creates a new ScreenEventListener object on the specified control.  Once the constructor is called,
		/// events will start firing when the specified control is added to a screen object, which is not the same as being added
		/// to a ScreenContainerPanel.  This alleviates the classic order-of-assignment problem with using PageContext objects
		/// - that is, assigning objects to PageContext objects often occurs before the controls are actually added to any container.
		/// This happens now because ScreenBase objects, which are a required part of hooking up to events here, already have automatic
		/// container support.
		/// </summary>
		/// <param name="control">The control to hook up to any containing screen objects.</param>
		public ScreenEventListener(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			this.control = control;

			// When the control is already inside a screen, events are hooked at once and
			// ScreenFound fires during the constructor, before any caller could subscribe.
			ScreenBase s = ScreenBase.GetContainingScreen(control);
			if (s != null)
			{
				screen = s;
				TieUpEvents();
				OnScreenFound(new ScreenEventArgs(s));

				return;
			}

			// Otherwise every ancestor's ParentChanged is watched, because the screen may be
			// attached at any level above the control later.
			RegisterParentChanged(control);
		}

		private void control_ParentChanged(object sender, System.EventArgs e)
		{
			Control c = (Control) sender;

			if (c.Parent != null)
			{
				// The search starts from the watched control, not the sender, since the sender may
				// be any ancestor that just moved.
				ScreenBase s = ScreenBase.GetContainingScreen(this.Control);
				if (s != null)
				{
					screen = s;
					TieUpEvents();
					OnScreenFound(new ScreenEventArgs(s));
					return;
				}

				// Newly reached ancestors are watched too, so a chain built bottom up is still
				// followed to the screen.
				RegisterParentChanged(c.Parent);
			}
		}

		private void RegisterParentChanged(Control c)
		{
			// knownParents stops duplicate subscriptions when the same ancestor is reached more
			// than once.
			if(!knownParents.Contains(c))
			{
				c.ParentChanged += new System.EventHandler(control_ParentChanged);
				knownParents.Add(c);
			}
			if (c.Parent != null)
			{
				RegisterParentChanged(c.Parent);
			}
		}

		private void TieUpEvents()
		{
			// Once found, the screen's events are attached and nothing here detaches them.
			Screen.ShowScreen += new ScreenEventHandler(Screen_ShowScreen);
			Screen.ScreenChanging += new ScreenChangingEventHandler(Screen_ScreenChanging);
			Screen.ScreenChange += new ScreenChangeEventHandler(Screen_ScreenChange);
			Screen.Closing += new CancelEventHandler(Screen_Closing);
			Screen.Closed += new EventHandler(Screen_Closed);
		}

		/// <summary>
		/// The control that this ScreenEventListener watches for events (passed in through the 
		/// constructor).
		/// </summary>
		public Control Control
		{
			get { return control; }
		}

		/// <summary>
		/// The screen that this control is hooked up to (the screen that contains the control).  This property may
		/// return null if the control is not contained within a screen.  For this reason, it's better to use the
		/// constructor and other events to get the screen.
		/// </summary>
		public ScreenBase Screen
		{
			get { return screen; }
		}

		private bool VerifyScreen()
		{
			// Events from a screen the control no longer sits in are dropped, as after it moves to
			// another screen.
			if(Screen!=ScreenBase.GetContainingScreen(this.Control))
			{
				return false;
			}
			return true;
		}

		private void Screen_ShowScreen(object sender, ScreenEventArgs e)
		{
			if(!VerifyScreen())
			{
				return;
			}
			if (ShowScreen != null)
			{
				ShowScreen(sender, e);
			}
		}

		/// <summary>
		/// Event that is fired when the containing screen is shown.
		/// </summary>
		public event ScreenEventHandler ShowScreen;

		private void Screen_ScreenChanging(object sender, ScreenChangingEventArgs e)
		{
			if(!VerifyScreen())
			{
				return;
			}
			if (ScreenChanging != null)
			{
				ScreenChanging(sender, e);
			}
		}

		public event ScreenChangingEventHandler ScreenChanging;

		private void Screen_ScreenChange(object sender, ScreenChangeEventArgs e)
		{
			if(!VerifyScreen())
			{
				return;
			}
			if (ScreenChange != null)
			{
				ScreenChange(sender, e);
			}
		}

		/// <summary>
		/// Event called when a screen is about to be removed from view, but the control has not yet finished
		/// closing.
		/// </summary>
		public event ScreenChangeEventHandler ScreenChange;

		private void Screen_Closing(object sender, CancelEventArgs e)
		{
			if(!VerifyScreen())
			{
				return;
			}
			if (Closing != null)
			{
				Closing(sender, e);
			}
		}

		/// <summary>
		/// Called when a screen is about to close.
		/// </summary>
		public event CancelEventHandler Closing;

		private void Screen_Closed(object sender, EventArgs e)
		{
			if(!VerifyScreen())
			{
				return;
			}
			if (Closed != null)
			{
				Closed(sender, e);
			}
		}

		/// <summary>
		/// Called when a screen is unseated from its container and cannot be displayed anymore.
		/// </summary>
		public event EventHandler Closed;

		private void OnScreenFound(ScreenEventArgs e)
		{
			if (ScreenFound != null)
			{
				ScreenFound(this, e);
			}
		}

		/// <summary>
		/// Called when the containing screen is found.
		/// </summary>
		public event ScreenEventHandler ScreenFound;
	}
}
