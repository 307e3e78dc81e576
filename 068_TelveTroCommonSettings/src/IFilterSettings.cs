/*
 * Contract to save and restore FilterSettings, plus a Current value that is annotated as never
 * null.
 */
using TelveTro.Common.Settings.Client;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings
{
    public interface IFilterSettings
    {
        void Save(FilterSettings filterSetting);

        FilterSettings Restore();

        [NotNull]
        FilterSettings Current { get; }
    }
}
