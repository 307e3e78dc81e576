/*
 * Contract for user preferences, read through properties, reloaded with Refresh, restored with
 * Reset and observed through the UserPreferencesChanged event.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Common.Services
{
   public interface IUserPreferencesService
   {
      event UserPreferencesChangedEventHandler UserPreferencesChanged;
      bool EnterAsTab { get; }
      bool UseAlternateRowColor { get; set; }
      string StartupWindow { get; }
      void Refresh();
      void Reset();
      /// <summary>
      /// The order parameter is typed as any Enum, so callers can pass values from their own enum
      /// types.
      /// </summary>
      void RegisterStartupWindows(String commandName, String menuText, String uiExtensionSite, Enum order);
      IList<System.Collections.Generic.KeyValuePair<string, string>> GetStartupWindows();
   }

   public delegate void UserPreferencesChangedEventHandler(object sender, EventArgs e);
}
