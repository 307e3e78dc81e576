using System;

using TelveTro.Common.Portlets.Enumerations;

namespace TelveTro.Common.Portlets.Presentation
{
   /// <summary>
   /// Provides a generic class containing event address bar entry state data.
   /// </summary>
   public class AddressBarEntryStateEventArgs : EventArgs
   {
      /// <summary>
      /// Set once in the constructor so every handler sees the same state.
      /// </summary>
      private AddressBarEntryState _entryState;

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="AddressBarEntryStateEventArgs"/> class.
      /// </summary>
      /// <param name="entryState">State of the entry.</param>
      public AddressBarEntryStateEventArgs(AddressBarEntryState entryState)
      {
         // Any value of the enum is accepted, including values with no name.
         _entryState = entryState;
      }

      #endregion // Constructors
      #region Properties

      /// <summary>
      /// Returns the address bar entry state.
      /// </summary>
      public AddressBarEntryState EntryState
      {
         get { return _entryState; }
      }

      #endregion // Properties
   }
}
