/*
 * Resolves a piece of text for the given culture.
 */
using System.Globalization;

namespace TelveTro.PracticeSchema {
    internal interface ILanguageResolver {
        string ResolveText( CultureInfo langaugeInfo );
    }
}
