namespace TelveTro.Common.Controls.IUI
{
   using System;
   using System.Collections;
   using System.ComponentModel;
   using System.Windows.Forms;

   /// <summary>
   /// This class is used to bind menu items to links.
   /// </summary>
   [ProvideProperty("LinkReference", typeof(MenuItem))]
   [ProvideProperty("LinkInfo", typeof(MenuItem))]
   public class MenuLinkManager : Component, IExtenderProvider, IScreenLink, IScreenControl
   {
      // Keyed by the MenuItem's hash code, not the MenuItem object itself.
      private readonly System.Collections.Hashtable linkReferenceMap = new Hashtable();
      private readonly System.Collections.Hashtable linkInfoMap = new Hashtable();

      #region Constructors

      public MenuLinkManager(System.ComponentModel.IContainer container)
      {
         // The container is not checked for null; passing null throws.
         container.Add(this);

         this.InitializeComponent();
      }

      public MenuLinkManager()
      {
         this.InitializeComponent();
      }

      private System.ComponentModel.Container components;

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
      }

      #endregion

      #region IExtenderProvider Member

      public bool CanExtend(object extendee)
      {
         // A menu item can only contain link information, or
         // another menu item.
         if (extendee is MenuItem)
         {
            return true;
         }
         return false;
      }

      #endregion

      #region Public Methods
      /// <summary>
      ///    Determine if this panel has previously registered as a link
      ///    controller.
      /// </summary>
      /// <param name="controller">The link controller to check for.</param>
      /// <returns>True if this panel is a link controller.</returns>
      public bool IsRegisteredTo(ScreenContainerPanel controller)
      {
         if (controller == null)
         {
            throw new ArgumentNullException("controller");
         }

         // True only when a handler of LinkClicked has the controller as its target.
         if (this.LinkClicked == null)
         {
            return false;
         }
         
         foreach (Delegate d in this.LinkClicked.GetInvocationList())
         {
            if (d.Target == controller)
            {
               return true;
            }
         }
         return false;
      }
      #endregion
      
      #region Protected Methods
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

      #region Event Handlers
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:MethodsDeclaredOnVisibleTypesMustBeReachableFromAncestors")]
      private void menuItem_Click(System.Object sender, System.EventArgs e)
      {
         MenuItem item = (MenuItem)sender;
         Type classType = null;
         object linkInfo = null;

         // The hash is boxed to an object key; lookups must use the same boxed int form.
         object itemHashCode = item.GetHashCode();

         if (this.linkReferenceMap.ContainsKey(itemHashCode))
         {
            classType = (Type)this.linkReferenceMap[itemHashCode];
         }
         if (this.linkInfoMap.ContainsKey(itemHashCode))
         {
            linkInfo = this.linkInfoMap[itemHashCode];
         }

         // A menu item with only LinkInfo set and no screen type raises nothing.
         if (classType != null && this.LinkClicked != null)
         {
            this.LinkClicked(this, new LinkEventArgs(classType, linkInfo));
         }
      }
      #endregion
      
   #region Properties
      #region LinkReference property
      /// <summary>
      /// The class name of the screen that this link points to.
      /// </summary>
      [Category("Behavior")]
      [Description("The class name of the screen that this link points to.")]
      public string GetLinkReference(MenuItem menuItem)
      {
         if (menuItem == null)
         {
            throw new ArgumentNullException("menuItem");
         }

         object itemHashCode = menuItem.GetHashCode();
         if (this.linkReferenceMap.ContainsKey(itemHashCode))
         {
            Type linkType = this.linkReferenceMap[itemHashCode] as Type;
            if (linkType != null)
            {
               return linkType.FullName;
            }
         }
         // Returns an empty string for a missing or null reference, never null.
         return "";
      }

      /// <summary>
      /// The class name of the screen that this link points to.
      /// </summary>
      [Category("Behavior")]
      [Description("The class name of the screen that this link points to.")]
      public void SetLinkReference(MenuItem menuItem, Type value)
      {
         if (menuItem == null)
         {
            throw new ArgumentNullException("menuItem");
         }
         
         object itemHashCode = menuItem.GetHashCode();
         // Click is hooked only on the first set for a given key, so setting a reference again
         // never adds a second handler. Setting null keeps the handler, but clicks then raise
         // nothing.
         if (!this.linkReferenceMap.ContainsKey(itemHashCode))
         {
            menuItem.Click += new EventHandler(this.menuItem_Click);
         }
         this.linkReferenceMap[itemHashCode] = value;
      }
      #endregion
      
      #region Not really supported properties
      /// <summary>
      /// Not supported by this implementation.
      /// </summary>
      [Browsable(false)]
      public Type LinkReference
      {
         get { return null; }
         set { }
      }
      #endregion
      #endregion
      
   #region LinkInfo property
      #region LinkInfo property
      /// <summary>
      /// LinkInfo object associated with the reference.
      /// </summary>
      [Browsable(false)]
      public object GetLinkInfo(MenuItem menuItem)
      {
         if (menuItem == null)
         {
            throw new ArgumentNullException("menuItem");
         }

         object itemHashCode = menuItem.GetHashCode();
         if (this.linkInfoMap.ContainsKey(itemHashCode))
         {
            return this.linkInfoMap[itemHashCode];
         }
         return null;
      }

      /// <summary>
      /// LinkInfo object associated with the reference.
      /// </summary>
      [Browsable(false)]
      public void SetLinkInfo(MenuItem menuItem, object value)
      {
         if (menuItem == null)
         {
            throw new ArgumentNullException("menuItem");
         }

         object itemHashCode = menuItem.GetHashCode();
         // Setting LinkInfo alone does not hook Click; only SetLinkReference does.
         this.linkInfoMap[itemHashCode] = value;
      }
      #endregion

      #region Not really supported properties
      /// <summary>
      /// Not supported by this implementation.
      /// </summary>
      [Browsable(false)]
      public object LinkInfo
      {
         get { return null; }
         set { }
      }
      #endregion
      #endregion

      #region Not really supported properties
      /// <summary>
      /// Not supported by this implementation.
      /// </summary>
      [Browsable(false)]
      public ScreenContainerPanel ScreenContainer
      {
         get { return null; }
         set { }
      }
      #endregion

   #region Events and Event Handlers

      /// <summary>
      /// This event is raised for menu items that are associated with a link in the
      /// MenuLinkManager.
      /// </summary>
      public event LinkEventHandler LinkClicked;

   #endregion
   }
}
