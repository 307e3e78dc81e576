/*
 * Exposes one read-only flag, EnterAsTab, to implementers' callers.
 */
namespace TelveTro.Common.Settings
{
    public interface IEnterAsTabProvider
    {
        bool EnterAsTab { get; }
    }
}
