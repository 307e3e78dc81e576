// Missing from the tree: written from this program's calls (CommonGridCellEditorInitiliazer).
namespace TelveTro.Common.Controls.SmartControls
{
    /// <summary>A grid row's model that says how its amount is scaled, so the row gets the matching calculator editor.</summary>
    public interface IModelWithImpliedDecimal
    {
        ImpliedDecimalType ImpliedDecimal { get; }
    }
}
