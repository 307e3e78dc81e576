/*
 * Casing choices for text: Lower, Normal or Upper.
 */
namespace TelveTro.PracticeSchema.TableModules {
    public enum CharacterCasing {
        Lower,
        Normal,
        Upper
    }
}
