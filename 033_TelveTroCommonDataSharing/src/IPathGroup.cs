/*
 * Exposes a read-only set of per-application paths plus a description; every member is annotated
 * as possibly null, so callers must check each one before use.
 */
namespace TelveTro.Common.Datasharing
{
    using JetBrains.Annotations;

    public interface IPathGroup
    {
        [CanBeNull]
        string PracticePath { get; }
        [CanBeNull]
        string UltraTaxPath { get; }
        [CanBeNull]
        string AccountingPath { get; }
        [CanBeNull]
        string AcsPath { get; }
        [CanBeNull]
        string SbprPath { get; }
        [CanBeNull]
        string FileCabinetPath { get; }
        [CanBeNull]
        string FixedAssetsPath { get; }
        [CanBeNull]
        string SolbenorPath { get; }
        [CanBeNull]
        string Description { get; }
    }
}
