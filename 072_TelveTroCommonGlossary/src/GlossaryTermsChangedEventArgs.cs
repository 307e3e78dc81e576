// Missing from the tree: written from this program's calls.
using System;

namespace TelveTro.Common.Glossary
{
    /// <summary>Raised by <see cref="GlossaryTerms.GlossaryTermsChanged"/> when the terms, their language or the default-terms choice change.</summary>
    public class GlossaryTermsChangedEventArgs : EventArgs
    {
    }
}
