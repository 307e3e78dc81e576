namespace DraleRen.DocumentsServices.Constants
{
    /// <summary>
    ///     String constants used for identifying from what magic endpoint to request Contents from.
    /// </summary>
    public class ContainerType
    {
        /// <summary>
        /// Path segment text for the folders endpoint; matches the text on
        /// DataRoomContainerTypes.Folders.
        /// </summary>
        public const string Folders = "folders";

        /// <summary>
        /// Path segment text for the projects endpoint, passed by Projects.GetChildren.
        /// </summary>
        public const string Projects = "projects";
    }
}
