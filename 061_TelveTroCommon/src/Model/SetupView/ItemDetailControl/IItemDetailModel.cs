/*
 * Item detail model contract: a settable enable-state callback, a dirty-on-change switch and a
 * dirty flag setter.
 */
using System;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Model.SetupView.ItemDetailControl
{
    public interface IItemDetailModel
    {
        Action<bool, bool> UpdateViewEnabledState { get; set; }
        bool SetDirtyOnControlValueChanged { get; set; }
        void SetDirtyFlag(bool dirty);
    }
}
