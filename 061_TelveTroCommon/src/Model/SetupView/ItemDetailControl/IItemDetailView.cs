/*
 * Item detail view contract: raises loading and dirty-flag events, takes a write-only
 * dirty-on-change setting, updates its enabled state, and clears or shows errors overall or for
 * the active tab.
 */
using System;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Model.SetupView.ItemDetailControl
{
    public interface IItemDetailView
    {
        event EventHandler Loading;
        event EventHandler<DataEventArgs<bool>> SetDirtyFlag;

        bool SetDirtyFlagOnControlValueChange { set; }

        void UpdateViewEnabledState(bool enabled, bool handlingPageUpDownFeature);
        void ClearErrorProviders();
        bool ShowErrors();
        bool ShowErrorsInActiveTab();
    }
}
