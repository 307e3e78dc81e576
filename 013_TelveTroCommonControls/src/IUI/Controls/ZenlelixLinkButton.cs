using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace TelveTro.Common.Controls.IUI.Controls
{
    /// <summary>
    /// Link button for screens derived from ScreenBase. It raises LinkClicked with LinkReference
    /// and LinkInfo, or it can point at the parent screen's previous screen when
    /// LinkToPreviousScreen is set.
    /// </summary>
    public class ZenlelixLinkButton : Infragistics.Win.Misc.UltraButton, IScreenLink, IScreenControl, ISupportInitialize
    {
        private LinkEventHandler LinkClickedEvent;

        private event System.EventHandler BeforeClickEvent;

        /// <summary>
        /// Raised by when the button is clicked before any processing happens in the Click event.
        /// </summary>
        /// <remarks>You should only raise this event is you do not want to let the CAB link handle
        /// the linking process when this button is clicked.</remarks>
        public event EventHandler BeforeClick
        {
            add { this.BeforeClickEvent += value; }
            remove { this.BeforeClickEvent -= value; }
        }

        /// <summary>
        /// Raised when this button is clicked by the user.
        /// </summary>
        /// <remarks>You should only raise this event if you plan on supplying the CAB link with your own
        /// LinkInfo.  You should never raise this event if the LinkToPreviousScreen property is set to True.</remarks>
        public event LinkEventHandler LinkClicked
        {
            add { this.LinkClickedEvent += value; }
            remove { this.LinkClickedEvent -= value; }
        }

        [Description("The class name of the screen that this link points to.")]
        [Category("Behavior")]
        public Type LinkReference
        {
            get { return this.linkReference; }
            set { this.linkReference = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object LinkInfo
        {
            get { return this.linkInfo; }
            set { this.linkInfo = value; }
        }

        [Description("Indicates whether or not this button should automatically link to the previous screen.  If this property is set to false, you will have to set the LinkReference and LinkInfo on your own.")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool LinkToPreviousScreen
        {
            get { return this.linkToPreviousScreen; }
            set
            {
                this.linkToPreviousScreen = value;
                // During BeginInit/EndInit the parent is not final yet, so the check waits until
                // EndInit.
                if (!this.initializing)
                    CheckLinkToPreviousScreen();
                // This runs even while initializing, but only at run time and only once a parent
                // screen is known; SetupLinkReference reads ParentScreen.PreviousScreen, so it
                // needs a non-null ParentScreen.
                if (!ZenlelixEnvironment.InVisualStudio && this.ParentScreen != null)
                    SetupLinkReference();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ScreenBase ParentScreen
        {
            get { return this.parentScreen; }
            set { this.parentScreen = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ScreenContainerPanel ScreenContainer
        {
            get { return this.screenContainer; }
            set
            {
                //If the controller has already been set, and it is not the same, then make sure we
                //aren't registered for events anymore.
                if (this.screenContainer != null && !ReferenceEquals(this.screenContainer, value))
                    this.screenContainer.ScreenChanged -= new System.EventHandler(ScreenContainer_ScreenChanged);

                //If the value passed in is not null and either the controller is null or unequal to value
                //then make sure we're hooked to the appropriate events
                if (value != null && !ReferenceEquals(this.screenContainer, value))
                    value.ScreenChanged += new System.EventHandler(ScreenContainer_ScreenChanged);

                this.screenContainer = value;
            }
        }

        /// <summary>
        /// Constructor which allows for the <code>IContainer</code> to be
        /// specified.
        /// </summary>
        /// <param name="container">The <code>IContainer</code> (usually from the parent
        /// control)</param>
        public ZenlelixLinkButton(IContainer container)
            : base()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public ZenlelixLinkButton()
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            this.Click += new EventHandler(ZenlelixLinkButton_Click);
            this.ParentChanged += new EventHandler(ZenlelixLinkButton_ParentChanged);
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
        #endregion

        /// <summary>
        /// Walks up the Parent chain and returns the nearest ScreenBase ancestor, or null when
        /// there is none. The control passed in is itself never tested.
        /// </summary>
        ScreenBase FindParentScreen(Control c)
        {
            if (c.Parent == null)
                return null;
            else if (c.Parent is ScreenBase)
                return (ScreenBase)c.Parent;
            else
                return FindParentScreen(c.Parent);
        }
        /// <summary>
        /// ParentChanged fires during designer setup as well, so it is ignored until EndInit finds
        /// the parent screen.
        /// </summary>
        private void ZenlelixLinkButton_ParentChanged(object sender, EventArgs e)
        {
            if (this.initializing)
                return;

            if (this.Parent != null)
            {
                this.ParentScreen = FindParentScreen(this);
                CheckLinkToPreviousScreen();
            }
            else
                this.ParentScreen = null;
        }

        /// <summary>
        /// BeforeClick always fires, even with no LinkReference. LinkClicked fires only when
        /// LinkReference is set.
        /// </summary>
        private void ZenlelixLinkButton_Click(object sender, EventArgs e)
        {
            if (BeforeClickEvent != null)
                this.BeforeClickEvent(this, new System.EventArgs());

            if (this.LinkReference == null)
                return;

            if (this.LinkClickedEvent != null)
                this.LinkClickedEvent((IScreenLink)sender, new LinkEventArgs(this.LinkReference, this.LinkInfo));
        }

        /// <summary>
        /// Only the container's switch to this button's own screen refreshes the link, so the
        /// previous-screen target follows whichever screen came before it most recently.
        /// </summary>
        private void ScreenContainer_ScreenChanged(object sender, EventArgs e)
        {
            if (ReferenceEquals(((ScreenContainerPanel)sender).CurrentScreen, this.ParentScreen))
                SetupLinkReference();
        }

        /// <summary>
        /// With no previous screen, or with LinkToPreviousScreen off, the current LinkReference and
        /// LinkInfo are left unchanged.
        /// </summary>
        private void SetupLinkReference()
        {
            if (this.linkToPreviousScreen && this.ParentScreen.PreviousScreen != null)
            {
                this.LinkReference = this.ParentScreen.PreviousScreen.GetType();
                this.LinkInfo = this.ParentScreen.PreviousScreen.LinkInfo;
            }
        }

        /// <summary>
        /// Reports whether the given container has a handler subscribed to LinkClicked, matching it
        /// by delegate target.
        /// </summary>
        public bool IsRegisteredTo(ScreenContainerPanel controller)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");
            if (this.LinkClickedEvent == null)
                return false;
            foreach (Delegate d in this.LinkClickedEvent.GetInvocationList())
            {
                if (ReferenceEquals(d.Target, controller))
                    return true;
            }
            return false;
        }

        #region ISupportInitialize interface implementation

        /// <summary>
        /// When a previous-screen link was requested but no ScreenBase ancestor exists, the user is
        /// warned and the flag is cleared directly, without going back through the property setter.
        /// </summary>
        private void CheckLinkToPreviousScreen()
        {
            if (this.Parent == null)
                return;
            if (this.LinkToPreviousScreen && this.ParentScreen == null)
            {
                System.Windows.Forms.MessageBox.Show("This property cannot be used because the parent screen control must be derived from ScreenBase or one of its derivatives.", "ZenlelixLinkButton");
                this.linkToPreviousScreen = false;
            }
        }

        public void BeginInit()
        {
            this.initializing = true;
        }

        /// <summary>
        /// Once initialization ends the parent is fixed, so ParentScreen and the previous-screen
        /// check are resolved here.
        /// </summary>
        public void EndInit()
        {
            this.initializing = false;
            if (this.Parent != null)
            {
                this.ParentScreen = FindParentScreen(this);
                CheckLinkToPreviousScreen();
            }
        }

        #endregion
        #region Fields
        private Type linkReference;
        private object linkInfo;
        private bool linkToPreviousScreen;
        private ScreenBase parentScreen;
        private ScreenContainerPanel screenContainer;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        bool initializing;
        #endregion
    }
}
