/*
 * Serializable exception that records which screen type rejected a link-info object, and the
 * object itself. Only the two constructors taking a ScreenBase fill those fields; the other public
 * constructors leave both null. DetailedErrorMessage combines them with the screen's
 * ScreenAttribute to describe what the screen expected. GetObjectData writes the two values under
 * fixed names, and the private constructor reads them back under the same names.
 */
namespace TelveTro.Common.Controls.IUI
{
   using System;
   using System.Globalization;
   using System.Runtime.Serialization;
   using System.Security.Permissions;

   /// <summary>
   /// The exception that is thrown when a LinkInfo object passed to ScreenBase does not contain appropriate information.
   /// </summary>
   [Serializable]
   public sealed class InvalidLinkInfoException : ApplicationException
   {
      /// <summary>
      /// Holds the runtime type of the screen, not the screen instance, so the exception keeps no
      /// reference to the control itself.
      /// </summary>
      readonly Type screenType;
      readonly object linkInfo;

      public Type ScreenType 
      { 
         get { return screenType; } 
      }

      public object LinkInfo 
      { 
         get { return linkInfo; } 
      }

      public string DetailedErrorMessage
      {
         get
         {
            // With no screen type, as after the message-only constructors, there is nothing to
            // describe and an empty string is returned.
            if (ScreenType == null)
            {
               return "";
            }
            // Inherit is true, so a screen that has no attribute of its own reports the one
            // declared on an attributed base screen class.
            object[] attributes = ScreenType.GetCustomAttributes(typeof(ScreenAttribute), true);
            if (attributes.Length == 0)
            {
               return "";
            }

            // ScreenAttribute is declared AllowMultiple = false, so the first entry is the only
            // one that can be present.
            ScreenAttribute attrib = attributes[0] as ScreenAttribute;
            // The invariant culture keeps the text the same on every locale. For example, a
            // LinkInfo of the int 5 yields "Parameter type: System.Int32" and "Parameter value:
            // 5". A null LinkInfo yields "null" on both lines.
            return String.Format(
               CultureInfo.InvariantCulture,
               "Screen: {0}\r\n" +
               "Parameter type: {1}\r\n" +
               "Parameter value: {2}\r\n" +
               "Expected LinkInfo type: {3}\r\n" +
               "Description of LinkInfo: {4}",
               ScreenType,
               LinkInfo == null ? "null" : LinkInfo.GetType().ToString(),
               LinkInfo == null ? "null" : LinkInfo.ToString(),
               attrib.LinkInfoType == null ? "null" : attrib.LinkInfoType.ToString(),
               attrib.LinkInfoDescription);
         }
      }

      #region Constructors
      public InvalidLinkInfoException() : base() { }

      public InvalidLinkInfoException(string message) : base(message) { }

      public InvalidLinkInfoException(string message, Exception innerException) : base(message, innerException) { }

      public InvalidLinkInfoException(ScreenBase screen, object linkInfo, string message) : base(message)
      {
         this.screenType = screen.GetType();
         this.linkInfo = linkInfo;
      }

      public InvalidLinkInfoException(ScreenBase screen, object linkInfo, string message, Exception innerException) : base(message, innerException)
      {
         this.screenType = screen.GetType();
         this.linkInfo = linkInfo;
      }

      private InvalidLinkInfoException(SerializationInfo info, StreamingContext context) : base(info, context)
      {
         // The keys must match the names written in GetObjectData, or the fields come back unset
         // after deserialization.
         this.screenType = (Type) info.GetValue("ScreenType", typeof(Type));
         this.linkInfo = info.GetValue("LinkInfo", typeof(object));
      }
      #endregion

      /// <summary>
      /// Sets the SerializationInfo object with all the data necessary to deserialize the exception.
      /// </summary>
      /// <param name="info">SerializationInfo object.</param>
      /// <param name="context">StreamingContext object.</param>
      [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         info.AddValue("ScreenType", this.ScreenType);
         info.AddValue("LinkInfo", this.LinkInfo);
         // The base call adds the standard exception data, such as the message and inner
         // exception, after the two custom values.
         base.GetObjectData(info, context);
      }
   }
}
