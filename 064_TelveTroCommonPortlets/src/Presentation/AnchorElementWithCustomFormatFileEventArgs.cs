using System;

using JetBrains.Annotations;

namespace TelveTro.Common.Portlets.Presentation
{
   /// <summary>
   /// Provides a generic class containing event data for anchor elements
   /// to be studied by listeners for the custom format file path requested
   /// for the element.
   /// </summary>
   /// 
   /// <remarks>
   /// Imagine having an extension in your file that returns the path to 
   /// the proper "processor.exe" to handle the file. This class can be
   /// used to store the return "processor.exe" path after examining
   /// the file path for the custom format.
   /// </remarks>
   public class AnchorElementWithCustomFormatFileEventArgs : EventArgs
   {
      /// <summary>
      /// Writable so a listener can swap in the path of a handler program for other listeners and
      /// the raiser to read.
      /// </summary>
      private string _hrefFilePath;

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="AnchorElementWithCustomFormatFileEventArgs"/> class.
      /// </summary>
      /// <param name="hrefFilePath">The href file path.</param>
      public AnchorElementWithCustomFormatFileEventArgs(string hrefFilePath)
         : this(hrefFilePath, null) {}

      /// <summary>
      /// Initializes a new instance of the <see cref="AnchorElementWithCustomFormatFileEventArgs"/> class.
      /// </summary>
      /// <param name="hrefFilePath">The href file path.</param>
      /// <param name="Id">The Id.</param>
      public AnchorElementWithCustomFormatFileEventArgs(string hrefFilePath, [CanBeNull] string Id)
      {
         // The path is stored as given, with no null check.
         _hrefFilePath = hrefFilePath;
         // The parameter shares the property name, so this qualifier is needed to reach the
         // property instead of the parameter.
         this.Id = Id;
      }

      #endregion // Constructors
      #region Properties

      /// <summary>
      /// Returns/sets the path to the file for the anchor element.
      /// </summary>
      public string HrefFilePath
      {
         get { return _hrefFilePath; }
         // Listeners can overwrite the path; whoever raised the event reads the value back after
         // the handlers have run.
         set { _hrefFilePath = value; }
      }

      /// <summary>
      /// Set only through the constructor; it stays null when the single-argument constructor is
      /// used.
      /// </summary>
      [CanBeNull]
      public string Id { get; private set; }

      #endregion // Properties
   }
}
