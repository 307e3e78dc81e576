/*
 * Main application form that makes itself the static current main form and tracks the controls
 * placed inside it. Its ControlAdded and ControlRemoved handlers walk each added or removed
 * subtree. They give INeedsMainForm controls a back-reference, keep a list of
 * ScreenContainerPanels, and relay each panel's Activated and Deactivated as form-level events.
 * All of this is skipped while running in the designer. The form also exposes its closing state,
 * can treat Enter as Tab, and sends F1 help to a ZenlelixHelp provider.
 */
namespace TelveTro.Common.Controls.IUI
{
   using System;
   using System.Collections;
   using System.ComponentModel;
   using System.Diagnostics;
   using System.Drawing;
   using System.Windows.Forms;
   using System.Security.Permissions;

   /// <summary>
   /// This class represents the main form of a Windows Forms application that uses <b>IUI</b>.
   /// </summary>
   /// <seealso cref="ScreenBase"/>
   /// <seealso cref="ScreenContainerPanel"/>
   public class MainForm : Form, IMainForm
   {
      #region Variables
      private IContainer components;
      /// <summary>
      /// Static, so it is shared by every MainForm. Each constructor overwrites it, and the most
      /// recently constructed form wins.
      /// </summary>
      private static MainForm _currentMainForm;
      protected MenuLinkManager menuLinkManager;
      /// <summary>
      /// Panels in registration order. RegisterControls appends to it and UnregisterControls
      /// removes from it.
      /// </summary>
      private readonly ArrayList screenContainers = new ArrayList();
      /// <summary>
      /// True only between OnClosing and OnClosed, and reset to false when a Closing handler
      /// cancels.
      /// </summary>
      private bool isClosing = false;
      private bool isClosed = false;
      private bool isDoneInitializing = false;
      #endregion

      #region Constructors
      public MainForm()
      {
         CurrentMainForm = this;
         if (!ZenlelixEnvironment.InVisualStudio)
         {
            // The handler raises DoneInitializing again, and the IsDoneInitializing check at its
            // start stops that re-raise from recursing.
            this.DoneInitializing += new EventHandler(this.derivedClass_DoneInitializing);
         }
         // These are hooked in the base constructor, so controls added later by a derived form's
         // own initialization, which runs after this constructor, are registered.
         this.ControlAdded += new ControlEventHandler(this.HandleControlAdded);
         this.ControlRemoved += new ControlEventHandler(this.HandleControlRemoved);

         InitializeComponent();
      }
      #endregion

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.menuLinkManager = new MenuLinkManager( this.components );
         this.menuLinkManager.LinkInfo = null;
         this.menuLinkManager.LinkReference = null;
         this.menuLinkManager.ScreenContainer = null;

         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
         this.ClientSize = new System.Drawing.Size(292, 273);
         this.Name = "MainForm";
         this.Text = "MainForm";
      }

      #region Properties
      public static MainForm CurrentMainForm
      {
         [DebuggerStepThrough]
         get
         {
            return _currentMainForm;
         }
         set
         {
            _currentMainForm = value;
         }
      }

      /// <summary>
      /// This property can be used to get a reference to all screen 
      /// containers in the form.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public ScreenContainerPanel[] ScreenContainers
      {
         [DebuggerStepThrough]
         get
         {
            // Returns a new array on each call, so changing it does not change the registered
            // list.
            return (ScreenContainerPanel[])screenContainers.ToArray(typeof(ScreenContainerPanel));
         }
      }
      
      /// <summary>
      /// This property can be used to get a reference to all currently
      /// active screen containers in the form.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public ScreenContainerPanel[] ActiveScreenContainers
      {
         get
         {
            // Filters by IsActive at the time of the call. For example, three registered panels
            // with one active give a one-element array.
            ArrayList ar = new ArrayList();
            foreach (ScreenContainerPanel panel in screenContainers)
            {
               if ( panel.IsActive )
               {
                  ar.Add(panel);
               }
            }
            return (ScreenContainerPanel[])ar.ToArray(typeof(ScreenContainerPanel));
         }
      }

      [CLSCompliant(false)]
      public MenuLinkManager MenuLinkManager
      {
         [DebuggerStepThrough]
         get { return this.menuLinkManager; }
         set { this.menuLinkManager = value; }
      }

      public bool IsClosing
      {
         [DebuggerStepThrough]
         get{ return this.isClosing; }
      }

      public bool IsClosed
      {
         [DebuggerStepThrough]
         get{ return this.isClosed; }
      }

      /// <summary>
      /// Indicates whether any controls that need to be initialized before they are used
      /// report that they have done so.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool IsDoneInitializing
      {
         [DebuggerStepThrough]
         get { return this.isDoneInitializing; }
         set { this.isDoneInitializing = value; }
      }
      #endregion

      #region Events

      public event EventHandler DoneInitializing;

      public event ScreenContainerPanelEventHandler ScreenContainerPanelAdded;

      public event ScreenContainerPanelEventHandler ScreenContainerPanelRemoved;

      public event ScreenContainerPanelEventHandler ScreenContainerPanelActivated;

      public event ScreenContainerPanelEventHandler ScreenContainerPanelDeactivated;

      #endregion

      #region Public Methods
      /// <summary>
      /// Used by ListControls to determine what the DockStyle of the controls should be.
      /// </summary>
      /// <returns>A DockStyle member.</returns>
      public virtual DockStyle CurrentListPaneDockStyle()
      {
         // The base form reports None; derived forms override this to lay out list controls
         // differently.
         return DockStyle.None;
      }

      /// <summary>
      /// Recursively checks each ancestor, starting with the control's parent; the control itself
      /// is never tested. For a textbox in a panel in a MainForm, the textbox's parent is the
      /// panel, so the method recurses with the panel, whose parent is the MainForm, which is
      /// returned. Null is returned when the walk reaches the top-level control without finding a
      /// MainForm, but a top-level MainForm is caught by the first test.
      /// </summary>
      public static MainForm GetMyMainForm( Control c )
      {
         if (c.Parent is MainForm)
         {
            return c.Parent as MainForm;
         }
         else if (c.Parent == c.TopLevelControl)
         {
            return null;
         }
         return GetMyMainForm(c.Parent);
      }
      #endregion

      #region Overrides
      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
            if(components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
      }

      protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
      {
         // Set before the base call so Closing handlers already see IsClosing as true.
         this.isClosing = true;
         base.OnClosing(e);
         if (e.Cancel)
         {
            isClosing = false;
         }
      }

      protected override void OnClosed(EventArgs e)
      {
         // Once closed, the form counts as closed rather than closing.
         this.isClosing = false;
         this.isClosed = true;
         base.OnClosed(e);
      }
      #endregion
      
      #region Private Methods
      private void HandleControlAdded(object sender, ControlEventArgs e)
      {
         if (!ZenlelixEnvironment.InVisualStudio)
         {
            this.RegisterControls(e.Control);
         }
      }

      private void HandleControlRemoved(object sender, ControlEventArgs e)
      {
         if (!ZenlelixEnvironment.InVisualStudio)
         {
            this.UnregisterControls(e.Control);
         }
      }

      /// <summary>
      /// For a panel, this subscribes the relay handlers, appends the panel to the list without
      /// checking for an existing entry, and raises ScreenContainerPanelAdded.
      /// </summary>
      private void RegisterControls(Control c)
      {
         // do additional work for certain types of controls
         INeedsMainForm ineedsmainform = c as INeedsMainForm;
         if (ineedsmainform != null) 
         {
            ineedsmainform.MainForm = this;
         }

         if (c is ScreenContainerPanel)
         {
            ScreenContainerPanel panel = c as ScreenContainerPanel;
            panel.Activated += new EventHandler(ScreenContainerPanel_Activated);
            panel.Deactivated += new EventHandler(ScreenContainerPanel_Deactivated);
            this.screenContainers.Add(panel);

            if (this.ScreenContainerPanelAdded != null)
            {
               this.ScreenContainerPanelAdded(this, new ScreenContainerPanelEventArgs(panel));
            }
         }


         // Hooking every descendant's own add and remove events lets a control added later
         // anywhere below also pass through HandleControlAdded. The recursion then covers the
         // children already present.
         c.ControlAdded += new ControlEventHandler(this.HandleControlAdded);
         c.ControlRemoved += new ControlEventHandler(this.HandleControlRemoved);       
         foreach (Control control in c.Controls)
         {
            this.RegisterControls(control);
         }
      }

      /// <summary>
      /// Mirror of RegisterControls: it clears the back-reference to null, unhooks the panel and
      /// control events, and recurses through the subtree.
      /// </summary>
      private void UnregisterControls(Control c)
      {
         // do additional work for certain types of controls
         INeedsMainForm ineedsmainform = c as INeedsMainForm;
         if ( ineedsmainform != null ) 
         {
            ineedsmainform.MainForm = null;
         }

         if (c is ScreenContainerPanel)
         {
            ScreenContainerPanel panel = c as ScreenContainerPanel;
            panel.Activated -= new EventHandler(this.ScreenContainerPanel_Activated);
            panel.Deactivated -= new EventHandler(this.ScreenContainerPanel_Deactivated);
            // ArrayList.Remove drops only the first matching entry and does nothing if the panel
            // is absent.
            this.screenContainers.Remove(panel);

            if (this.ScreenContainerPanelRemoved != null)
            {
               this.ScreenContainerPanelRemoved(this, new ScreenContainerPanelEventArgs(panel));
            }
         }

         c.ControlAdded -= new ControlEventHandler(this.HandleControlAdded);
         c.ControlRemoved -= new ControlEventHandler(this.HandleControlRemoved);
         foreach (Control control in c.Controls)
         {
            this.UnregisterControls(control);
         }
      }

      private void derivedClass_DoneInitializing(object sender, EventArgs e)
      {
         // Makes the handler run its body once: later raises return at once.
         if (this.IsDoneInitializing)
         {
            return;
         }
         this.IsDoneInitializing = true;
         
         if( this.DoneInitializing != null )
         {
            this.DoneInitializing(this, new EventArgs());
         }
      }

      private void ScreenContainerPanel_Activated(object sender, EventArgs e)
      {
         // The panel is forwarded in the event args, and the form becomes the sender of the
         // relayed event.
         ScreenContainerPanel panel = sender as ScreenContainerPanel;
         if (this.ScreenContainerPanelActivated != null)
         {
            this.ScreenContainerPanelActivated(this, new ScreenContainerPanelEventArgs(panel));
         }
      }

      private void ScreenContainerPanel_Deactivated(object sender, EventArgs e)
      {
         ScreenContainerPanel panel = sender as ScreenContainerPanel;
         if (this.ScreenContainerPanelDeactivated != null)
         {
            this.ScreenContainerPanelDeactivated(this, new ScreenContainerPanelEventArgs(panel));
         }
      }
      #endregion

   #region XKey Processing
      /// <summary>
      /// Indicates whether the Enter key will work like the Tab key.
      /// </summary>
      [DefaultValue(false)]
      [Category("Behavior")]
      [Description("Indicates whether the Enter key will work like the Tab key.")]
      public bool EnterAsTab
      {
         [DebuggerStepThrough]
         get { return enterAsTab; }
         set { enterAsTab = value; }
      }
      /// <summary>
      /// Static, so setting EnterAsTab on any MainForm changes it for every instance.
      /// </summary>
      private static bool enterAsTab = false;

      /// <inheritdoc />
      protected override void OnHelpRequested(HelpEventArgs hevent)
      {
         if (this.HelpProvider != null)
         {
            // Marking the event handled before the base call means HelpRequested subscribers see
            // it as already handled.
            hevent.Handled = true;
            this.HelpProvider.RequestHelp();
         }
         base.OnHelpRequested(hevent);
      }

      [UIPermission( SecurityAction.LinkDemand, Window=UIPermissionWindow.AllWindows )]
      protected override bool ProcessDialogKey(Keys keyData)
      {
         // Enter moves focus forward like Tab, using tab stops only, nested controls and
         // wrap-around. Buttons are excluded, so Enter on a button keeps its default behavior.
         if (this.EnterAsTab && keyData == Keys.Enter)
         {
            Control control = this.ActiveControl;
            // Descends through nested ContainerControls to the innermost focused control, stopping
            // at a non-container or a container with no children.
            while (control != null && control.HasChildren && control is ContainerControl)
            {
               control = ((ContainerControl)control).ActiveControl;
            }
            if (control != null && !(control is Button))
            {
               return base.SelectNextControl(control, true, true, true, true);
            }
         }
         return base.ProcessDialogKey(keyData);
      }

      /// <summary>
      /// This property can be used to return a ZenlelixHelp object for the
      /// form.
      /// </summary>
      /// <returns>The ZenlelixHelp object, or null if none is defined.</returns>
      protected virtual ZenlelixHelp HelpProvider
      {
         [System.Diagnostics.DebuggerStepThrough]
         get
         {
            // Derived forms can override this to supply a different provider, or null to leave F1
            // to the default handling.
            return ZenlelixHelp.Default;
         }
      }
      #endregion
   }
}
