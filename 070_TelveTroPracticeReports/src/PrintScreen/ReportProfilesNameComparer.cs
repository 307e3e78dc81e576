namespace TelveTro.Practice.Reports.PrintScreen {
    using System.Collections;
    using TelveTro.Common;

    /// <summary>
    /// A comparer that sorts tree profile nodes in a culture-specific manner, except that the Most Recently
    /// Printed node sorts before any other node and always appears first.
    /// </summary>
    internal class ReportProfilesNameComparer : IComparer {
        #region IComparer methods

        /// <summary>
        /// Compares two tree nodes in a culture-specific manner, except that the Most Recently Printed
        /// node sorts before any other node and always appears first.
        /// </summary>
        /// <param name="x">The first node to compare.</param>
        /// <param name="y">The second node to compare.</param>
        /// <returns>A signed integer indicating whether the left node is less than, equal to, or greater than the right
        /// node.</returns>
        public int Compare(object x, object y) {
            // The cast throws InvalidCastException if the tree holds anything other than
            // UltraTreeNode, and a null key reaches the comparisons below unchanged.
            string leftKey = ((Infragistics.Win.UltraWinTree.UltraTreeNode)x).Key;
            string rightKey = ((Infragistics.Win.UltraWinTree.UltraTreeNode)y).Key;

            // If both nodes are the Most Recently Printed node they are considered equivalent for sorting purposes but this
            // is not an expected situation.
            bool leftIsMruNode = StringOrdinal.EqualsIgnoreCase(leftKey, "Most Recently Printed");
            // The check ignores case, so a node keyed "most recently printed" is also pinned to
            // the top.
            bool rightIsMruNode = StringOrdinal.EqualsIgnoreCase(rightKey, "Most Recently Printed");
            if (leftIsMruNode && rightIsMruNode) {
                return 0;
            } else if (leftIsMruNode) {
                // A negative result places the left node first, keeping the Most Recently Printed
                // node ahead of every other key.
                return -1;
            } else if (rightIsMruNode) {
                return 1;
            } else {
                // Culture-aware ordering can differ between machines with different regional
                // settings, so node order is not fixed across users.
                return CurrentCulture.Compare(leftKey, rightKey);
            }
        }

        #endregion
    }
}
