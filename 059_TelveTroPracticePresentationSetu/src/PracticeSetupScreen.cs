using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Setup
{
    [NoZenlelixHelp("Handed by derived classes.")]
    public partial class PracticeSetupScreen : ApplicationScreenBase
    {

        /// <summary>
        /// A dragable window within the setup screen containing a list of possible setup objects
        /// </summary>
        public override bool ScreenHasListPane
        {
            // True only when the double setup control exists and reports a list pane; it falls
            // back to the cached-list control when the double setup control is null.
            get
            {
                DoubleSetupControl doubleSetupControl = ScreensDoubleSetupControl();
                if (doubleSetupControl != null)
                {
                    return doubleSetupControl.ScreenHasListPane;

                }
                DoubleSetupControlWithCachedList doubleSetupControlWithCachedList =
                    ScreensDoubleSetupControlWithCachedList();
                return (doubleSetupControlWithCachedList != null) && (doubleSetupControlWithCachedList.ScreenHasListPane);
            }
        }

        #region Constructor(s)
        public PracticeSetupScreen()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }


        #endregion

        #region Protected methods

        /// <summary>
        /// Must be provided by child classes.
        /// </summary>

        protected virtual ISetupScreenControl SetupScreenControl
        {
            // Throwing rather than returning null makes a missing override fail at the first use
            // instead of later with a null reference.
            get { throw new ApplicationException("Child did not override SetupScreenControl property."); }
        }


        /// <summary>
        /// Notify when control is changed.
        /// </summary>
        /// <param name="e">Control changed event arguments</param>
        protected void OnSetupScreenControlChanged(EventArgs e)
        {
            // Starts change tracking on the current control; it is called at the start of each
            // show.
            MonitorForChanges((Control)SetupScreenControl);
        }

        /// <summary>
        /// Notify when control is changing.
        /// </summary>
        /// <param name="e">Control changing event arguments</param>
        protected void OnSetupScreenControlChanging(EventArgs e)
        {
            // Stops change tracking before leaving; it is called only after a save succeeded.
            StopMonitoringForChanges((Control)SetupScreenControl);
        }


        #endregion

        public override void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize)
        {
            {
                // The double setup control takes priority; the cached-list control is only tried
                // when this returns null.
                DoubleSetupControl doubleSetupControl = ScreensDoubleSetupControl();
                if (doubleSetupControl != null)
                {
                    doubleSetupControl.DockListPaneAtNewPosition(newPosition, bForceResize);
                    return;
                }
            }

            {
                DoubleSetupControlWithCachedList doubleSetupControlWithCachedList =
                    ScreensDoubleSetupControlWithCachedList();
                if (doubleSetupControlWithCachedList != null)
                {
                    doubleSetupControlWithCachedList.DockListPaneAtNewPosition(newPosition, bForceResize);
                }
            }
        }
        /// <summary>
        /// final initialization of derived class for reflection loading of setup screens. Called by the form
        /// instance after the form has been loaded.
        /// </summary>
        public override void FinishFormInitialization()
        {
            // give the form instance a reference to itself
            DoubleSetupControl doubleSetupControl = ScreensDoubleSetupControl();
            // Exactly one control gets the back reference; Dispose clears it in the same priority
            // order.
            if (doubleSetupControl != null)
            {
                doubleSetupControl.ControlsScreenBase = this;
                return;
            }

            DoubleSetupControlWithCachedList doubleSetupControlWithCachedList =
                ScreensDoubleSetupControlWithCachedList();
            if (doubleSetupControlWithCachedList != null)
            {
                doubleSetupControlWithCachedList.ControlsScreenBase = this;
            }
        }

        public override void RefreshData()
        {
            SetupScreenControl.RefreshData();
        }

        protected override void OnShowScreen()
        {
            // Change tracking starts before refresh so that changes made while loading are also
            // seen.
            OnSetupScreenControlChanged(EventArgs.Empty);

            ScreenAttribute screenAttribute = TelveTro.Common.Controls.IUI.ScreenAttribute.GetFromType(GetType());
            // Screens marked CloseOnScreenChange skip this refresh; screens without the attribute
            // always refresh.
            if (screenAttribute == null || !screenAttribute.CloseOnScreenChange)
            {
                SetupScreenControl.RefreshData();
            }

            // Pass in any private and/or selection information.
            SetupLinkInfo setupLinkInfo = LinkInfo as SetupLinkInfo;
            if (setupLinkInfo != null)
            {
                // The selection is applied after the refresh so the reload does not replace it.
                SetupScreenControl.SetLinkInfo(setupLinkInfo);
            }

            base.OnShowScreen();
        }

        protected override void OnScreenChanging(ScreenChangingEventArgs e)
        {
            // Saving runs before anything else, and a failed or declined save cancels the screen
            // change and keeps monitoring active.
            e.Cancel = !SetupScreenControl.Save(true);

            // Get any private and/or selection information.
            if (!e.Cancel)
            {
                SetupLinkInfo setupLinkInfo = LinkInfo as SetupLinkInfo;
                if (setupLinkInfo != null)
                {
                    // The current selection is copied out only after a successful save, so the
                    // next screen receives it.
                    SetupScreenControl.GetLinkInfo(setupLinkInfo);
                }
                OnSetupScreenControlChanging(EventArgs.Empty);
            }

            base.OnScreenChanging(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                // Skipped in design mode, where the derived control may not be available; Dispose
                // removes these same handlers.
                SetupScreenControl.TextChanged += new EventHandler(SetupScreenControl_TextChanged);
                SetupScreenControl.IsDirtyChanged += new EventHandler(SetupScreenControl_IsDirtyChanged);
            }
        }

        /// <summary>
        /// Returns the preferred size. Used by setup screen sizing routines that fit the setup screen information
        /// To a preferred size to match the content.
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // assume there is a delta offset between the screen and the content control
            Size deltaSize = Size - SetupScreenControl.Size;

            // get the preferred size based upon our setupscreencontrol
            Size preferredContentSize = SetupScreenControl.GetPreferredSize(proposedSize);

            // sum the packed preferred size with the delta size
            return new Size(preferredContentSize.Width + deltaSize.Width, preferredContentSize.Height + deltaSize.Height);

        }

        /// <summary>
        /// Returns the child's DoubleSetupControl
        /// </summary>
        public virtual DoubleSetupControl ScreensDoubleSetupControl()
        {
            // Every derived screen must override this, even if only to return null, because
            // Dispose and other members call it.
            throw new NotImplementedException("ScreenDoubleSetupControl must be implemented");
        }

        /// <summary>
        /// Returns the child's SetupScreenControlWith Cached List
        /// </summary>
        public virtual DoubleSetupControlWithCachedList
            ScreensDoubleSetupControlWithCachedList()
        {
            // Null by default, so only screens that override it use the cached-list path.
            return null;
        }


        /// <summary>
        /// Sync control's dirty state to screen dirty state.
        /// </summary>
        /// <param name="sender">Owner of event</param>
        /// <param name="e">Empty event arguments</param>
        private void SetupScreenControl_IsDirtyChanged(object sender, EventArgs e)
        {
            // Keeps the screen's dirty flag equal to the control's; the control's state is the one
            // that counts.
            SetDirty(SetupScreenControl.IsDirty);
        }

        private void SetupScreenControl_TextChanged(object sender, EventArgs e)
        {
            // The screen caption follows the control's text.
            Text = SetupScreenControl.Text;
        }



    }
}
