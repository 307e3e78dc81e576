using System;

namespace TelveTro.Common.Portlets.Presentation
{
   /// <summary>
   /// Provides a generic class containing event address bar entry data.
   /// </summary>
   public class AddressBarEntryEventArgs : EventArgs
   {
      /// <summary>
      /// Set once in the constructor, because the property has no setter.
      /// </summary>
      private string _addressBarEntry;

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="AddressBarEntryEventArgs"/> class.
      /// </summary>
      /// <param name="addressBarEntry">The address bar entry.</param>
      public AddressBarEntryEventArgs(string addressBarEntry)
      {
         // Stored as given, so null or empty text reaches handlers unchanged.
         _addressBarEntry = addressBarEntry;
      }

      #endregion // Constructors
      #region Properties

      /// <summary>
      /// Returns the address bar entry.
      /// </summary>
      public string AddressBarEntry
      {
         get { return _addressBarEntry; }
      }

      #endregion // Properties
   }
}
