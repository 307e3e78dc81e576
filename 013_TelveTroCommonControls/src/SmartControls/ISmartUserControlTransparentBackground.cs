// Missing from the tree: written from this program's calls.
namespace TelveTro.Common.Controls.SmartControls {
    /// <summary>A control that makes its background transparent when a workspace shows it.</summary>
    public interface ISmartUserControlTransparentBackground {
        void SetBackColorToTransparent();
    }
}
