/*
 * Loads the brand's image resource set once, chosen by BrandManager.BrandId, then returns named
 * objects from it for a requested culture.
 */
using System.Globalization;
using System.Reflection;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation
{
    /// <summary>
    /// Provides access to resources containing images
    /// </summary>
    public static class ImageManager
    {
        [NotNull]
        private static readonly System.Resources.ResourceManager _resourceManager;

        #region Constructors (1)

        /// <summary>
        /// Runs once before first use. Two known brand ids each map to their own resource base
        /// name, and any other id falls back to the third.
        /// </summary>
        static ImageManager()
        {
            switch (BrandManager.BrandId)
            {
                case "DPM":
                    _resourceManager = new System.Resources.ResourceManager("TelveTro.Practice.Presentation.DigitaPMBrandImages", Assembly.GetExecutingAssembly());
                    return;
                case "DT":
                    _resourceManager = new System.Resources.ResourceManager("TelveTro.Practice.Presentation.DTPracticeBrandImages", Assembly.GetExecutingAssembly());
                    return;
                default:
                    _resourceManager = new System.Resources.ResourceManager("TelveTro.Practice.Presentation.PracticeCSBrandImages", Assembly.GetExecutingAssembly());
                    return;
            }
        }
        #endregion Constructors

        #region Methods (1)

        // Public Methods (1) 

        /// <summary>
        /// Gets an image by name, for the language passed in.
        /// </summary>
        [CanBeNull]
        public static object GetObject([NotNull] string name, [NotNull] CultureInfo language)
        {
            // ResourceManager falls back from the given culture through its parents to the neutral
            // resources, and returns null when no resource has this name.
            return _resourceManager.GetObject(name, language);
        }

        #endregion Methods
    }
}
