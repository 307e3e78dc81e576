namespace TelveTro.Practice.AppCommon.Constants
{
    /// <summary>
    /// Constants file for the work space names on App.Commom screens
    /// </summary>
    public static class WorkspaceNames
    {
        /// <summary>
        /// Gets presenter name for detail workspace
        /// </summary>
        /// <value>Constant value as string </value>
        public const string DetailWorkspace = "detailWorkspace";
        /// <summary>
        /// Gets presenter name for window workspace
        /// </summary>
        /// <value>Constant value as string </value>
        public const string WindowWorkspace = "commonWindowWorkspace";
        /// <summary>
        /// Gets presenter name for primary workspace with edit criteria view
        /// </summary>
        /// <value>Constant value as string </value>
        public const string PrimaryPresenter = "PrimaryPresenter";
    }
}
