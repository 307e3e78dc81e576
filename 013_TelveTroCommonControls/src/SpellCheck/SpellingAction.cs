// Missing from the tree: written from this program's calls (SpellingChangeEventArgs).
namespace TelveTro.Common.Controls.SpellCheck
{
    /// <summary>What the spelling checker does with a suspected word.</summary>
    public enum SpellingAction
    {
        Change,
        ChangeAll,
        Ignore,
        IgnoreAll,
    }
}
