using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.IUI
{
    public class ScreenBase : ScreenControlBase
    {
        #region Fields (private instance)
        private Container components = null;

        /// <summary>True if the ShowScreen() event handler was called. False if the handler wasn't called.</summary>
        private bool showScreenCalled = false;
        
        private bool screenChangingCalled = false;

        /// <summary>True iff the Change() event handler was called. False if the handler wasn't called.</summary>
        private bool screenChangeCalled = false;

        /// <summary>True iff the Closing() event handler was called. False if the handler wasn't called.</summary>
        private bool closingCalled = false;

        /// <summary>True iff the Closed() event handler was called. False if the handler wasn't called.</summary>
        private bool closedCalled = false;

        /// <summary>True iff the OnAfterClosing() event handler was called. False if the handler wasn't called.</summary>
        private bool afterClosingCalled = false;

        /// <summary>Contains information required to connect to this screen in the screen container.</summary>
        private object linkInfo = null;

        /// <summary>True iff this screen has been shown at least once.</summary>
        private bool hasBeenDisplayed = false;

        /// <summary>True iff the screen's whole closing process is still in progress.</summary>
        private bool isClosing = false;

        /// <summary>True iff the screen's whole closing process completed.</summary>
        private bool isClosed = false;

        private bool isDirty;

        #endregion

        #region Instance Constructor

        protected ScreenBase()
        {
            InitializeComponent();
        }

        #endregion

        #region Designer Code

        private void InitializeComponent()
        {
            this.Name = "ScreenBase";
        }

        #endregion

        #region Instance Properties

        public virtual bool ScreenHasListPane
        {
            get
            {
                return false;
            }
        }
        public virtual string ScreenTitle
        {
            get
            {
                return "";
            }
        }
        [Browsable(false)]
        public bool CanAddToRecentLocations
        {
            get
            {
                // Attributes are inherited, so a screen without its own ScreenAttribute uses the
                // nearest base class's attribute. The first attribute found decides, and a type
                // with none gives false.
                foreach (Attribute attr in GetType().GetCustomAttributes(typeof(ScreenAttribute), true))
                {
                    if (attr is ScreenAttribute)
                    {
                        return ((ScreenAttribute)attr).CanAddToRecentLocations;
                    }
                }
                return false;
            }
        }
        [Browsable(false)]
        public bool CanAddToFavorites
        {
            get
            {
                // This reads CanAddToRecentLocations from the attribute.
                foreach (Attribute attr in GetType().GetCustomAttributes(typeof(ScreenAttribute), true))
                {
                    if (attr is ScreenAttribute)
                    {
                        return ((ScreenAttribute)attr).CanAddToRecentLocations;
                    }
                }
                return false;
            }
        }

        /// <summary>The screen its container showed before this one (null for the first); set by ScreenContainerPanel.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScreenBase PreviousScreen { get; internal set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object LinkInfo
        {
            get
            {
                return linkInfo;
            }
            set
            {
                // An invalid value never reaches this branch, because ValidateLinkInfo throws
                // instead of returning false, so the screen keeps its previous LinkInfo when
                // validation fails.
                if (!ValidateLinkInfo(value))
                {
                    linkInfo = null;
                }
                else
                {
                    linkInfo = value;
                }
            }
        }

        [Browsable(false)]
        public bool HasBeenDisplayed
        {
            get
            {
                return hasBeenDisplayed;
            }
        }

        [Browsable(false)]
        public bool IsCurrentScreen
        {
            get
            {
                if (ScreenContainer.CurrentScreen == null)
                {
                    return false;
                }
                // Compares instances, so this is false when a different instance of the same
                // screen class is current.
                return object.ReferenceEquals(ScreenContainer.CurrentScreen, this);
            }
        }

        public bool IsClosing
        {
            get
            {
                return isClosing;
            }
        }

        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
        }

        [Browsable(false)]
        protected bool IsDirty
        {
            get { return isDirty; }
            set { isDirty = value; }
        }
        #endregion
        #region Events
        /// <summary>Fires when this screen has been assigned to a screen container's pane.</summary>
        public event ScreenEventHandler ShowScreen;

        /// <summary>Fires when this screen has been assigned to, and displayed in, a screen container's pane.</summary>
        public event ScreenEventHandler ScreenVisible;

        public event ScreenChangingEventHandler ScreenChanging;

        /// <summary>Fires when the screen shown in the screen container has changed.</summary>
        public event ScreenChangeEventHandler ScreenChange;

        /// <summary>Fires when this screen has been instructed to close. It can optionally set the Cancel property on the event
        /// parameter to True to cancel the closing operation.</summary>
        public event CancelEventHandler Closing;

        /// <summary>Fires after the close process has completed.</summary>
        public event EventHandler Closed;

        /// <summary>This event fires after the Closing event, if closing was not cancelled.
        /// This event is not exposed externally because its intended for use only by the ScreenContainer we are associated with.</summary>
        internal event CancelEventHandler AfterClosing;

        #endregion
        #region Static Methods

        /// <summary>Returns the screen which contains this control, or null if this control is not contained in a screen.</summary>
        /// <param name="c">The control to search for the containing screen.</param>
        public static ScreenBase GetContainingScreen(Control c)
        {
            if (c.Parent is ScreenBase)
            {
                return c.Parent as ScreenBase;
            }
            else if (c.Parent == c.TopLevelControl || c.Parent == null)
            {
                return null;
            }
            else
            {
                return GetContainingScreen(c.Parent);
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>Closes the screen.</summary>
        public bool Close()
        {
            //cancel event arguments
            CancelEventArgs e = new CancelEventArgs();

            //call closing event
            DoClosing(e);

            //if closing was cancelled, return false
            if (e.Cancel)
            {
                return false;
            }

            DoClosed();
            return true;
        }

        public virtual void FinishFormInitialization()
        {
        }
        
        public virtual void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize)
        {
        }
        
        #endregion

        #region Private Methods

        /// <summary>Validates LinkInfo to ensure it matches the expected typle for the screen.</summary>
        internal bool ValidateLinkInfo(object linkInfo)
        {
            //get all attributes of our screen class
            object[] attrs = GetType().GetCustomAttributes(typeof(ScreenAttribute), true);
            
            //check the LinkInfo against each screen attribute
            foreach (ScreenAttribute attr in attrs)
            {
                //get the type of LinkInfo expected
                Type t = attr.LinkInfoType;

                //get a description of the LinkInfo expected
                string LinkInfoDescription = attr.LinkInfoDescription;

                //if the LinkInfo is null
                if (linkInfo == null)
                {
                    //if type is not allowed to be null, throw exception
                    if (!attr.LinkInfoCanBeNull)
                    {
                        throw new InvalidLinkInfoException(this, linkInfo, "LinkInfo parameter cannot be null.");
                    }
                    else
                    {
                        //return
                        return true;
                    }
                }

                //if the expected type is null, its VALID
                //if the object is of the right type or derived from the right type, its VALID
                if (t == null || linkInfo.GetType() == t || linkInfo.GetType().IsSubclassOf(t))
                {
                    //return
                    return true;
                }
            }

            //throw an exception with an appropriate message
            throw new InvalidLinkInfoException(this, linkInfo, "Invalid type for LinkInfo property.");
        }

        /// <summary>
        /// Clears the dirty flag before the screen's own OnShowScreen runs, so edits made while the
        /// screen initializes still mark it dirty.
        /// </summary>
        internal void DoShowScreen()
        {
            IsDirty = false;
            // The flag is reset before every call so that a flag left set by an earlier call
            // cannot hide an override that skips the base implementation.
            showScreenCalled = false;
            OnShowScreen();
            //if developers didn't take care to call base class, let them know about it
            if (!showScreenCalled)
            {
                throw new InvalidOperationException("Base classes that override OnShowScreen() must call the base class implementation of the function.");
            }

            // Set only after OnShowScreen and the base-call check both succeed; if either throws,
            // the screen still counts as never displayed.
            hasBeenDisplayed = true;
        }

        internal void DoScreenVisible()
        {
            OnScreenVisible();
        }

        internal void DoScreenChanging(ScreenChangingEventArgs e)
        {
            screenChangingCalled = false;
            OnScreenChanging(e);
            //if developers didn't take care to call base class, let them know about it
            if (!screenChangingCalled)
            {
                throw new InvalidOperationException("Base classes that override OnScreenChanging() must call the base class implementation of the function.");
            }
        }

        /// <summary>Executes the ScreenChange event.</summary>
        /// <param name="e">The arguments associated with this event.</param>
        internal void DoScreenChange(ScreenChangeEventArgs e)
        {
            screenChangeCalled = false;
            OnScreenChange(e);
            //if developers didn't take care to call base class, let them know about it
            if (!screenChangeCalled)
            {
                throw new InvalidOperationException("Base classes that override OnScreenChange() must call the base class implementation of the function.");
            }
        }

        /// <summary>Executes the Closing event.</summary>
        /// <param name="e">The arguments associated with this event. Cancel is set if a close request has been refused.</param>
        internal void DoClosing(CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            isClosing = true;
                        
            //raise the closing event
            closingCalled = false;
            OnClosing(e);

            //if developers didn't take care to call base class, let them know about it
            if (!closingCalled)
            {
                throw new InvalidOperationException("Derived classes that override OnClosing() must call the base class implementation of the function.");   
            }

            //if event args dictate cancellation, stop here
            if (e.Cancel)
            {
                isClosing = false;
                return;
            }
     
            //raise the afterclosing event
            afterClosingCalled = false;
            // AfterClosing runs only after every Closing handler has accepted the close, so the
            // container's own cleanup never sees a close that gets cancelled.
            OnAfterClosing(e);

            //if developers didn't take care to call base class, let them know about it
            if (!afterClosingCalled)
            {
                throw new InvalidOperationException("Derived classes that override OnAfterClosing() must call the base class implementation of the function.");
            }

            isClosing = false;
        }

        /// <summary>Executes the Closed event.</summary>
        internal void DoClosed()
        {
            //raise the closed event
            closedCalled = false;

            // Create a new EventArgs object where no custom values are set.
            EventArgs args = new EventArgs();
            OnClosed(args);
            
            //if developers didn't take care to call base class, let them know about it
            if (!closedCalled)
            {
                throw new InvalidOperationException("Derived classes that override OnClosed() must call the base class implementation of the function.");
            }


            isClosed = true;
        }

        #endregion
        #region Instance Methods (virtual)

        /// <summary>Called when this screen has been assigned to a screen container's pane. You should override this method within your derived screen class
        /// to initialize your screen, without anything that will slow down loading or might not work before the form is actually shown.</summary>
        protected virtual void OnShowScreen()
        {
            if (ShowScreen != null)
            {
                ShowScreen(this, new ScreenEventArgs(this));
            }
            showScreenCalled = true;
        }

        /// <summary>Called after this screen has been assigned to a screen container's pane and has been displayed. In this method, you can do things that are 
        /// too slow or rely on specific behavior that might not work while the form is being loaded. </summary>
        protected virtual void OnScreenVisible()
        {
            if (ScreenVisible != null)
            {
                ScreenVisible(this, new ScreenEventArgs(this));
            }
        }

        /// <summary>Called before the screen shown in the screen container changes. The change can be cancelled through the event arguments.</summary>
        protected virtual void OnScreenChanging(ScreenChangingEventArgs e)
        {
            //call the delegates
            if (ScreenChanging != null)
            {
                ScreenChanging(this, e);
            }
            screenChangingCalled = true;
        }

        /// <summary>Called after the screen shown in the screen container has changed.</summary>
        protected virtual void OnScreenChange(ScreenChangeEventArgs e)
        {
            //call the delegates
            if (ScreenChange != null)
            {
                ScreenChange(this, e);
            }
            screenChangeCalled = true;
        }

        /// <summary>Called when this screen is closing. Override this event to provide any functionality you need to prepare this screen to be unloaded.</summary>
        protected virtual void OnClosing(CancelEventArgs e)
        {
            closingCalled = true;
            if (e.Cancel)
            {
                return;
            }

            //call the delegate to do other things if this closing event was raised
            if (Closing != null)
            {
                Closing(this, e);
            }
        }

        /// <summary>This method is called after this screen has been closed. You can override this event to provide 
        /// any additional actions you wish to exectue after closing a screen.</summary>
        protected virtual void OnClosed(EventArgs e)
        {
            //call the delegate to do other things if this closed event was raised
            if (Closed != null)
            {
                Closed(this, e);
            }
            // Set after the handlers run; if a handler throws, DoClosed reports the exception from
            // the handler and not the missing base call.
            closedCalled = true;
        }

        protected internal virtual void OnAfterClosing(CancelEventArgs e)
        {
            // The flag is set before the cancel check for the same reason as in OnClosing.
            afterClosingCalled = true;
            if (e.Cancel)
            {
                return;
            }

            //call the delegate to do other things if this closing event was raised
            if (AfterClosing != null)
            {
                AfterClosing(this, e);
            }
        }

        #endregion
        #region Public Members (virtual)

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region DATA BINDING MONITORING FOR CHANGES

        protected void ClearDataBindings()
        {
            ClearControlDataBindings(this);
        }
        /// <summary>
        /// Clears bindings on the control and on all of its descendants, depth first.
        /// </summary>
        protected void ClearControlDataBindings(Control c)
        {
            c.DataBindings.Clear();
            foreach (Control x in c.Controls)
            {
                ClearControlDataBindings(x);
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps each control subscribed once, so calling
        /// this again on the same tree does not add duplicate handlers.
        /// </summary>
        protected void MonitorForChanges(Control c)
        {
            //for controls with a Text Property, monitor it for change
            c.TextChanged -= new EventHandler(MonitoredControlChanged);
            c.TextChanged += new EventHandler(MonitoredControlChanged);
            foreach (Control x in c.Controls)
            {
                MonitorForChanges(x);
            }            
        }

        protected void StopMonitoringForChanges(Control c)
        {
            //stop monitoring
            c.TextChanged -= MonitoredControlChanged;
            foreach (Control x in c.Controls)
            {
                StopMonitoringForChanges(x);
            }
        }

        /// <summary>
        /// Any text change marks the screen dirty, including changes made by code or data binding
        /// after the screen is shown.
        /// </summary>
        private void MonitoredControlChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }
        #endregion
    }	
}
