/*
 * Contract for a keyed grid that saves by property id, allows a null column and layout, and
 * restores into bands.
 */
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings
{
    public interface IGridSettings
    {
        string Key { get; }

        void Save(PropertyIds propertyId, [CanBeNull] UltraGridColumn column, [CanBeNull] UltraGridLayout layout);

        void Restore(BandsCollection bands);
    }
}
