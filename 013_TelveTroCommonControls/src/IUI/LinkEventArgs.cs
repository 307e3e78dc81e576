namespace TelveTro.Common.Controls.IUI
{
   using System;

   /// <summary>
   /// An event for general controls that is raised when the user clicks on a link.
   /// </summary>
   public class LinkEventArgs : EventArgs
   {
      /// <summary>
      /// Immutable once built, so handlers all see the same target screen and context.
      /// </summary>
      private readonly Type linkReference;
      private readonly object linkInfo;

      public Type LinkReference
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.linkReference; }
      }

      public object LinkInfo
      {
         [System.Diagnostics.DebuggerStepThrough]
         get { return this.linkInfo; }
      }
      
      #region Constructors
      /// <summary>
      /// Class Constructor
      /// </summary>
      public LinkEventArgs() : this( null, null )
      {
      }

      /// <summary>
      /// Class Constructor
      /// </summary>
      /// <param name="classType">
      /// The Type of the class
      /// </param>
      public LinkEventArgs(Type classType) : this( classType, null )
      {
      }

      /// <summary>
      /// Class Constructor
      /// </summary>
      /// <param name="classType">
      /// The Type of the class
      /// </param>
      /// <param name="linkInfo">
      /// An object containing additional linking information
      /// </param>
      public LinkEventArgs(Type classType, object linkInfo)
      {
         this.linkReference = classType;
         this.linkInfo = linkInfo;
      }
      #endregion
   }
}
