// Missing from the tree (with the Caption* controls): written from this program's calls.
using System;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.Controls
{
    /// <summary>The shared rule of the caption controls: glossary tokens replaced, and a colon added on request.</summary>
    internal static class CaptionText
    {
        public static string Translate(string caption, bool addColon)
        {
            string text = GlossaryTerms.Instance.Translate(caption ?? String.Empty);
            if (addColon && text.Length > 0 && !text.EndsWith(":", StringComparison.Ordinal)) text += ":";
            return text;
        }

        /// <summary>Keeps a caption control's text in step with the glossary until the control is disposed.</summary>
        public static void Follow(System.Windows.Forms.Control control, ITranslator translator)
        {
            EventHandler<GlossaryTermsChangedEventArgs> changed = (s, e) =>
            {
                if (control.IsDisposed) return;
                if (control.IsHandleCreated && control.InvokeRequired) control.BeginInvoke(new Action(translator.PerformTranslation));
                else translator.PerformTranslation();
            };
            GlossaryTerms.Instance.GlossaryTermsChanged += changed;
            control.Disposed += (s, e) => GlossaryTerms.Instance.GlossaryTermsChanged -= changed;
        }
    }
}
