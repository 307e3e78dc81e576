// Missing from the tree: written from this program's calls.
using System;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.Controls.SmartControls {
    /// <summary>What a SmartPanel passes on to the user control that hosts it.</summary>
    public interface ISmartUserControl {
        void HandleUserPreferencesChanged(object sender, EventArgs e);
        void HandleGlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e);
    }
}
