using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Infragistics.Shared;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.IUI
{
    /// <summary>
    /// The Infragistics controls allow you to translate default 
    /// localized names to something else via custom strings.
    /// </summary>
    public static class InfragisticsStringTranslator
    {
        /// <summary>
        /// Applies custom built strings for infragistics controls.
        /// </summary>
        public static void CustomizeStrings(CultureInfo currentCulture, bool decorateStrings, string decoratingPrefix = null, string decoratingSuffix = null)
        {
            // Each name is both the assembly name used to load the Infragistics resources class
            // and the source for the two resource names built below.
            var dllFileNames = new[]
                {
                    "Infragistics4.Shared.v11.2",
                    "Infragistics4.Win.Misc.v11.2",
                    "Infragistics4.Win.v11.2",
                    "Infragistics4.Win.UltraWinDataSource.v11.2",
                    "Infragistics4.Win.UltraWinDock.v11.2",
                    "Infragistics4.Win.UltraWinEditors.v11.2",
                    "Infragistics4.Win.UltraWinExplorerBar.v11.2",
                    "Infragistics4.Win.UltraWinGrid.v11.2",
                    "Infragistics4.Win.UltraWinSchedule.v11.2",
                    "Infragistics4.Win.UltraWinStatusBar.v11.2",
                    "Infragistics4.Win.UltraWinTabbedMdi.v11.2",
                    "Infragistics4.Win.UltraWinTabControl.v11.2",
                    "Infragistics4.Win.UltraWinToolbars.v11.2",
                    "Infragistics4.Win.UltraWinTree.v11.2"
                };

            foreach (var dllFileName in dllFileNames)
            {
                // Example: "Infragistics4.Win.v11.2" becomes the embedded resource
                // "TelveTro.Common.Controls.InfragisticsStrings.Infragistics.Win".
                var translationsResourcePath = dllFileName.Replace("Infragistics4", "TelveTro.Common.Controls.InfragisticsStrings.Infragistics").Replace(".v11.2", string.Empty);

                // Example: "Infragistics4.Win.v11.2" becomes the class name
                // "Infragistics.Win.Resources".
                var embeddedResourceName = dllFileName.Replace("Infragistics4", "Infragistics").Replace("v11.2", "Resources");

                LoadStrings(dllFileName, translationsResourcePath, embeddedResourceName, decorateStrings, decoratingPrefix, decoratingSuffix, currentCulture);
            }
        }

        /// <summary>
        /// Parameter names are shifted relative to the caller: the second argument is the
        /// translations resource path and the third is the resources class name.
        /// </summary>
        private static void LoadStrings([NotNull] string dllFileName, [NotNull] string embeddedResourceName, [NotNull] string resourcesClassTypeName,
                                        bool decorateStrings, string decoratingPrefix, string decoratingSuffix,
                                        CultureInfo currentCulture)
        {
            var resourceManager = new ResourceManager(embeddedResourceName, Assembly.GetExecutingAssembly());
            var resourceCustomizer = GetResourceCustomizer(resourcesClassTypeName, dllFileName);

            // With createIfNotExists and tryParents true, a missing culture falls back through
            // parent cultures to the neutral resources.
            var customStringsEnumerator = resourceManager.GetResourceSet(currentCulture, true, true).GetEnumerator();
            while (customStringsEnumerator.MoveNext())
            {
                var key = customStringsEnumerator.Key as string;
                var val = customStringsEnumerator.Value as string;

                // Blank keys or values are skipped so Infragistics keeps its own default text for
                // them.
                if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(val))
                    continue;

                // NOTE: specialized logic for debugging purposes. Prepend and append each string with a special character to make
                //       it easy to visually differentiate localized strings from non-translated untranslatable strings at runtime.
                //       Obviously, this is for debugging purposes only, and only works for ASCII charset, for the obvious reason.
                var localizedString = decorateStrings ? (decoratingPrefix ?? "i ") + val + (decoratingSuffix ?? " i") : val;

                resourceCustomizer.SetCustomizedString(key, localizedString);
            }
        }

        /// <summary>
        /// Gets the Infragistics resource customizer. See http://infragistics.com/help/ip/win/WindowsForms/T_Infragistics.Shared.ResourceCustomizer.htm
        /// </summary>
        /// <param name="infragisticsResourcesClassFullTypeName">Full name of the Infragistics resources class.</param>
        /// <param name="dllFileName">Name of the DLL file that contains the resources.</param>
        /// <returns>Infragistics resource customizer</returns>
        [CanBeNull]
        private static ResourceCustomizer GetResourceCustomizer([NotNull] string infragisticsResourcesClassFullTypeName, [NotNull] string dllFileName)
        {
            // The type name is qualified with the assembly name so Type.GetType can find it
            // outside the executing assembly.
            return (Type.GetType(StringFormatter.Format("{0}, {1}", infragisticsResourcesClassFullTypeName, dllFileName))).InvokeMember(
                "Customizer",
                BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty,
                null, null, null, CultureInfo.InvariantCulture
            ) as ResourceCustomizer;
        }
    }
}
