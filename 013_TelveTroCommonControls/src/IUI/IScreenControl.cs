namespace TelveTro.Common.Controls.IUI {
    /// <summary>
    /// Interface to allow servers of the IUI architecture to find controllers
    /// </summary>
    public interface IScreenControl {
        /// <summary>
        /// The ScreeContainer object that is the overall manager of the control
        /// </summary>
        ScreenContainerPanel ScreenContainer {
            // IScreenLink inherits this property, so every link also carries its container.
            get;
            set;
        }
    }
}
