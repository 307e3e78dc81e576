/*
 * Mutable holder that pairs display text with a target screen type and the link-info object to
 * pass to that screen. The three-argument constructor stores its values through the property
 * setters. No value is validated, so any of them may be null.
 */
namespace TelveTro.Common.Controls.IUI
{
   using System;

   /// <summary>
   /// Information about a link.
   /// </summary>
   public class LinkData
   {
      private string linkText;
      private Type linkReference;
      private object linkInfo;

      #region Properties
      public string LinkText
      {
         get { return this.linkText; }
         set { this.linkText = value; }
      }

      public Type LinkReference
      {
         get { return this.linkReference; }
         set { this.linkReference = value; }
      }

      public object LinkInfo
      {
         get { return this.linkInfo; }
         set { this.linkInfo = value; }
      }
      #endregion

      #region Constructors
      public LinkData()
      {
      }

      public LinkData( string linkText, Type linkReference, object linkInfo )
      {
         this.LinkText = linkText;
         this.LinkReference = linkReference;
         this.LinkInfo = linkInfo;
      }
      #endregion
   }
}
