/*
 * Exposes a read/write flag that suspends an object's dirty state.
 */
namespace TelveTro.Practice.Core.Facade
{
    public interface ISupportsIsDirtySuspended
    {
        bool IsDirtySuspended { get; set; }
    }
}
