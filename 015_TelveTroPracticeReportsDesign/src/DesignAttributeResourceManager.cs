/*
 * Turns resource keys into display strings for the design attributes. It reads them from the
 * AttributeStrings resource set beside this type, through a DecoratingResourceManager created on
 * first use and shared by all calls. GetString creates that manager, and
 * GetAttributeStringResource relies on it already existing, so lookups must go through GetString.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using TelveTro.Common;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
    public static class DesignAttributeResourceManager
    {
        [SuppressMessage("Microsoft.Globalization", "CA1303:Literals Passed As Localized Parameters")]
        private static string GetAttributeStringResource(string resourceName)
        {
            // Uses Formatter.CurrentUICulture, so a missing, empty or whitespace-only entry throws
            // InvalidOperationException instead of leaving a blank label.
            string stringValue = _decoratingResourceManager.GetString(resourceName, Formatter.CurrentUICulture);
            if (string.IsNullOrWhiteSpace(stringValue)) throw new InvalidOperationException();
            return stringValue;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Literals Passed As Localized Parameters")]
        internal static string GetString(string resourceName, string resourceAppend = "")
        {
            if (_decoratingResourceManager == null)
            {
                var referenceType = typeof(DesignAttributeResourceManager);
                // The base name is this type's namespace plus .AttributeStrings, and it is loaded
                // from this assembly.
                _decoratingResourceManager = new DecoratingResourceManager(referenceType.Namespace + ".AttributeStrings", referenceType.Assembly);
            }

            string localString = GetAttributeStringResource(resourceName);
            // resourceAppend must not be null. Keys starting with DisplayName_Summary, compared
            // ordinally, join the two texts as "A - B", and every other key uses two spaces, as "A
            // B".
            if (resourceAppend.Length > 0)
            {
                localString += (StringOrdinal.StartsWith(resourceName, "DisplayName_Summary") ? " - " : "  ") + GetAttributeStringResource(resourceAppend);
            }

            return localString;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider")]
        public static void TestPropertyGrid([NotNull] PracticeReportMinimalEngine formulaEngine)
        {
            // A hook that only hands the engine on to LayoutDesigner.
            LayoutDesigner.TestPropertyGrid(formulaEngine);
        }

        /// <summary>
        /// Stays null until the first GetString call.
        /// </summary>
        private static DecoratingResourceManager _decoratingResourceManager;
    }
}
