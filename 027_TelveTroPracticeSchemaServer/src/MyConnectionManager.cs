/*
 * Exposes one shared ConnectionManager instance, created once, through the IConnectionManager
 * interface.
 */
using TelveTro.PracticeSchema.Online;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server
{
    internal static class MyConnectionManager
    {
        [NotNull]
        internal static readonly IConnectionManager Instance = new ConnectionManager();
    }
}
