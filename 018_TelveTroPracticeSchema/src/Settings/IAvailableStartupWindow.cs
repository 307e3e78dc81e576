/*
 * A startup window choice with a key, a description and an availability flag.
 */
namespace TelveTro.PracticeSchema.Settings {
    public interface IAvailableStartupWindow {
        string Key { get; }

        string Description { get; }

        bool IsAvailable { get; }
    }
}
