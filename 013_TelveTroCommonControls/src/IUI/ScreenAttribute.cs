namespace TelveTro.Common.Controls.IUI 
{
   using System;

   /// <summary>
   /// Attribute that you need to set on a Screen derived class to properly
   /// declare various aspects of the screen.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, 
      AllowMultiple = false, 
      Inherited = true)]
   public class ScreenAttribute : Attribute
   {
      /// <summary>
      /// Metadata for a screen class. Only one per class; derived screens inherit it unless they
      /// declare their own.
      /// </summary>
      private readonly string screenTitle;
      private readonly Type linkInfoType;
      private readonly string linkInfoDescription;
      private readonly bool linkInfoCanBeNull;
      private readonly bool canAddToRecentLocations;
      private readonly bool canAddToFavorites;
      /// <summary>
      /// Not set by either constructor, so it is false unless set as a named argument.
      /// </summary>
      private bool closeOnScreenChange;

      /// <summary>
      ///    Title of the screen that will be displayed.
      /// </summary>
      public string ScreenTitle
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.screenTitle; }
      }

      /// <summary>
      ///    The Type of LinkInfo that this screen expects to be passed in.
      /// </summary>
      public Type LinkInfoType
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.linkInfoType; }
      }

      /// <summary>
      ///    A _short_ description that should help users understand how to fill this
      ///    LinkInfo. For example, "A Substation object".
      /// </summary>
      public string LinkInfoDescription
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.linkInfoDescription; }
      }

      /// <summary>
      ///    Indicates whether the screen can accept a null value for LinkInfo.
      /// </summary>
      public bool LinkInfoCanBeNull
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.linkInfoCanBeNull; }
      }

      /// <summary>
      ///    Can this screen be added to the Recent Locations list?
      /// </summary>
      public bool CanAddToRecentLocations
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.canAddToRecentLocations; }
      }

      /// <summary>
      ///    Can this screen be added to the Favorites list?
      /// </summary>
      public bool CanAddToFavorites
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.canAddToFavorites; }
      }

      /// <summary>
      ///    Indicates if the screen should close when the user selects another screen
      ///    from the menu system or Navigation Pane.
      /// </summary>
      public bool CloseOnScreenChange
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.closeOnScreenChange; }
         set { this.closeOnScreenChange = value; }
      }

      /// <summary>
      ///    Returns the ScreenAttribute object from a Screen-derived class.
      /// </summary>
      /// <param name="type">The Type that has a ScreenAttribute object.</param>
      /// <returns>The ScreenAttribute object or null.</returns>
      public static ScreenAttribute GetFromType(Type type)
      {
         // Like InvalidLinkInfoException, inherit=true: a derived screen without its own
         // attribute gets the one declared on its nearest attributed base screen.
         object[] attributes = type.GetCustomAttributes(typeof(ScreenAttribute), true);
         if (attributes.Length > 0)
         {
            return (ScreenAttribute)attributes[0];
         }
         return null;
      }

      /// <remarks>The named flags (destroyable .. isNoNeedToActivateOthers) are accepted as the screens give them; this container reads none of them.</remarks>
      public ScreenAttribute(
         string screenTitle,
         Type linkInfoType,
         string linkInfoDescription = "",
         bool linkInfoCanBeNull = false,
         bool canAddToRecentLocations = true,
         bool canAddToFavorites = true,
         bool destroyable = true, bool loadOnStart = false, bool forceTranslationOnEveryActivation = false,
         bool isRadioButtonMenuScreen = false, bool isNoNeedToActivateOthers = false)
      {
         this.screenTitle = screenTitle;
         this.linkInfoType = linkInfoType;
         this.linkInfoDescription = linkInfoDescription;
         this.linkInfoCanBeNull = linkInfoCanBeNull;
         this.canAddToRecentLocations = canAddToRecentLocations;
         this.canAddToFavorites = canAddToFavorites;
      }

      /// <summary>
      /// Title and description default to empty strings.
      /// </summary>
      public ScreenAttribute(
         Type linkInfoType,
         bool linkInfoCanBeNull,
         bool canAddToRecentLocations = true,
         bool canAddToFavorites = true) : this(
         string.Empty, 
         linkInfoType, 
         string.Empty, 
         linkInfoCanBeNull, 
         canAddToRecentLocations, 
         canAddToFavorites)
      {
      }
   }
}
