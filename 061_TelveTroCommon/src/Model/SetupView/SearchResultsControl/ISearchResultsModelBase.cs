namespace TelveTro.Common.Model.SetupView.SearchResultsControl
{
    /// <summary>
    /// Defines a base interface for search results model classes that need minimal semantics, such as the 
    /// <see cref="SingleObjectSearchResultsModel"/>.
    /// </summary>
    /// <remarks>
    /// This interface is designed as an interface because many of the derived search results model have 
    /// nothing in common except for the comments attribute on the interact with from the setup item
    /// descriptor.
    /// </remarks>
    public interface ISearchResultsModelBase
    {
        /// <summary>
        /// Typed as object so each model can use its own key type; callers must cast to the type
        /// the model stores.
        /// </summary>
        object CurrentSelectionKey { get; set; }
    }
}
