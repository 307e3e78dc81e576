namespace TelveTro.Common.Controls.IUI
{
   using System;
   using System.ComponentModel;
   using System.Diagnostics;
   using System.Windows.Forms;
   
   /// <summary>
   /// A child form that may close based on what's happening in a ScreenContainerPanel
   /// </summary>
   public class LinkForm : JalsaLiaForm
   {
      /// <summary>
      /// Child dialog tied to a ScreenContainerPanel: it closes itself when the panel asks child
      /// dialogs to close, unless CloseOnScreenChange is off or a BeforeAutoClosing handler
      /// cancels.
      /// </summary>
      private System.ComponentModel.Container components;
      private ScreenContainerPanel screenContainer;

      /// <summary>
      /// The ScreenContainer that this form listens to.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public ScreenContainerPanel ScreenContainer 
      { 
         get { return this.screenContainer; }

         set 
         {
            // Only an active panel can be attached; null is allowed and detaches the form.
            if( value != null && value.IsActive == false )
            {
               throw new InvalidOperationException( "Panel must be active." );
            }

            // Unregister from the old panel first so one form is never hooked to two panels and no
            // handler is left on a panel that outlives the form.
            if (this.screenContainer != null)
            {
               this.screenContainer.UnregisterControls(this);
               this.screenContainer.ChildDialogsNeedToClose 
                  -= new EventHandler(this.screenContainer_ChildDialogsNeedToClose);
            }
            
            this.screenContainer = value;

            if (this.screenContainer != null)
            {
               this.screenContainer.RegisterControls(this);
               this.screenContainer.ChildDialogsNeedToClose 
                  += new EventHandler(this.screenContainer_ChildDialogsNeedToClose);
            }
         }
      }

      /// <summary>
      /// Indicates whether this form should automatically close if the screen changes while it is open.
      /// </summary>
      [DefaultValue(true)]
      [Category("Behavior")]
      [Description("Indicates whether this form should automatically close if the screen changes while it is open.")]
      public bool CloseOnScreenChange
      {
         [DebuggerStepThrough]
         get { return this.closeOnScreenChange; }
         set { this.closeOnScreenChange = value; }
      }
      private bool closeOnScreenChange = true;
  
      public event CancelEventHandler BeforeAutoClosing;

      /// <summary>
      /// Class Constructor
      /// </summary>
      public LinkForm()
      {
         InitializeComponent();
      }


      /// <summary>
      ///    Constructor that allows you to set the link container that this link
      ///    form will use for spawning other screens.
      /// </summary>
      /// <param name="panel"></param>
      /// <exception cref="ArgumentNullException">If you pass in a null panel.</exception>
      protected LinkForm(ScreenContainerPanel panel)
      {
         if( panel == null )
         {
            throw new ArgumentNullException("panel", "You must pass in a valid ScreenContainerPanel.");
         }

         this.ScreenContainer = panel;
         this.InitializeComponent();
      }

      private void InitializeComponent()
      {
         //
         // LinkForm
         //
         this.components = new System.ComponentModel.Container();
      }

      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
            if( components != null )
            {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
      }

      protected override void OnLoad(EventArgs e)
      {
         //If we are not in VS.NET, we better have a valid screen container, if 
         // this form will automatically close.
         if (!ZenlelixEnvironment.InVisualStudio && 
            this.CloseOnScreenChange && 
            this.ScreenContainer == null )
         {
            throw new InvalidOperationException(
               "LinkForm.ScreenContainer cannot be null if CloseOnScreenChange is enabled.");
         }

         base.OnLoad(e);
      }

      protected override void OnClosed(EventArgs e)
      {
         // Detaching here removes the event handler, so a closed form is not kept alive by the
         // panel.
         this.ScreenContainer = null; //Unregister all handlers.
         base.OnClosed(e);
      }

      protected virtual void OnBeforeAutoClosing(CancelEventArgs e)
      {
         if(this.BeforeAutoClosing != null)
         {
            this.BeforeAutoClosing(this, e);
         }
      }
      
      private void screenContainer_ChildDialogsNeedToClose(object sender, EventArgs e)
      {
         if (this.CloseOnScreenChange)
         {
            CancelEventArgs ce = new CancelEventArgs();
            this.OnBeforeAutoClosing(ce);
            
            // Visible is set to false after Close so the form is hidden even if the close does not
            // finish.
            if (!ce.Cancel)
            {
               this.Close();
               this.Visible = false;
            }
         }
      }
   }
}
