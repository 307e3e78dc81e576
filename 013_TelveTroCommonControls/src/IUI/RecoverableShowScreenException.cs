/*
 * Serializable exception that describes a failed screen change by the type being left, the type
 * being shown, and the link-info object passed along. Only the two detailed constructors set
 * these; the others leave all three null. GetObjectData and the private deserialization
 * constructor carry the values across serialization under the same fixed names.
 */
namespace TelveTro.Common.Controls.IUI
{
   using System;
   using System.Runtime.Serialization;
   using System.Security.Permissions;

   /// <summary>
   /// The exception that is thrown when showing a screen fails in a way that can be recovered from.
   /// </summary>
   [Serializable]
   public sealed class RecoverableShowScreenException : ApplicationException
   {
      /// <summary>
      /// The screen type shown before the failed change; callers may pass null.
      /// </summary>
      private readonly Type oldScreen;
      private readonly Type newScreen;
      private readonly object linkInfo;

      public Type OldScreen 
      { 
         get { return this.oldScreen; } 
      }

      public Type NewScreen 
      { 
         get { return this.newScreen; } 
      }

      public object LinkInfo 
      { 
         get { return this.linkInfo; } 
      }

      #region Constructors
      public RecoverableShowScreenException() : base() { }

      public RecoverableShowScreenException(string message) : base(message) { }

      public RecoverableShowScreenException(string message, Exception innerException) : base(message, innerException) { }

      /// <summary>
      /// Values are stored as given, without validation.
      /// </summary>
      public RecoverableShowScreenException(Type oldScreen, Type newScreen, object linkInfo, string message)
         : base(message)
      {
         this.oldScreen = oldScreen;
         this.newScreen = newScreen;
         this.linkInfo = linkInfo;
      }

      public RecoverableShowScreenException(Type oldScreen, Type newScreen, object linkInfo, string message, Exception innerException)
         : base(message, innerException)
      {
         this.oldScreen = oldScreen;
         this.newScreen = newScreen;
         this.linkInfo = linkInfo;
      }

      private RecoverableShowScreenException(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
         // The key names must match those written in GetObjectData; a mismatch leaves the fields
         // unset after deserialization.
         this.oldScreen = (Type) info.GetValue("OldScreen", typeof(Type));
         this.newScreen = (Type) info.GetValue("NewScreen", typeof(Type));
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
         info.AddValue("OldScreen", this.OldScreen);
         info.AddValue("NewScreen", this.NewScreen);
         info.AddValue("LinkInfo", this.LinkInfo);
         // The base call adds the standard exception data, such as the message and inner
         // exception, after the three custom values.
         base.GetObjectData(info, context);
      }
   }
}
