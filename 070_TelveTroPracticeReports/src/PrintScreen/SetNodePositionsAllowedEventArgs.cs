namespace TelveTro.Practice.Reports.PrintScreen {
    using Infragistics.Win.UltraWinTree;

    /// <summary>
    /// Provides data for a SetNodePositionsAllowed event.
    /// </summary>
    internal class SetNodePositionsAllowedEventArgs : System.EventArgs {
        #region Constructors

        /// <summary>
        /// Creates a <see cref="SetNodePositionsAllowedEventArgs" />.
        /// </summary>
        /// <param name="node">The tree node that is the target of a drag and drop over operation.</param>
        internal SetNodePositionsAllowedEventArgs(UltraTreeNode node) {
            // The node is fixed here because its setter is private, while handlers may still
            // change PositionsAllowed.
            this.Node = node;
            // Every drop position starts out allowed, so an event handler must clear the positions
            // it wants to forbid.
            this.PositionsAllowed = DropLinePositions.All;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The tree node that is the target of a drag and drop over operation.
        /// </summary>
        internal UltraTreeNode Node { get; private set; }

        /// <summary>
        /// Indicates which positions are allowed relative to the node.
        /// </summary>
        internal DropLinePositions PositionsAllowed { get; set; }

        #endregion
    }
}
